/*
 * Plain data holders for one stage. StageData carries the stage setup, the player's stats, the
 * opponents in ja_YourList and a character order list. YourData holds one opponent's fields, and
 * ChrOrderData holds one character's stats. The only logic is getYourData, a linear search by user
 * index.
 */
using UnityEngine;

public class StageData {
    public string st_SecretKey;

    public int it_GameSort;
    /// <summary>
    /// Starts at -1, as do it_UserChrIdx, it_ComIdx and it_CatchUserChrIdx, while the other integer
    /// fields start at 0.
    /// </summary>
    public int it_BossSort = -1;
    public int it_WeatherSort;
    public long lg_Money;
    public int it_Difficulty;
    public float fl_PeopleGap;
    public int it_ConstructionCount;
    public int it_CatCount;
    public int it_TimeMachineCount;
    public float fl_FirstTimeMachinePosX;
    public float fl_TimeMachineGap;

    public int it_UserSkillIdx;
    public int it_UserChrIdx = -1;
    public int it_UserMaxSpeed;
    public int it_UserAccel;
    public int it_UserMana;
    public int it_UserAvoid;
    public int it_UserFury;
    public int it_UserLucky;
    public int it_UserStrength;
    public int it_UserPower;
    public int it_GetItem;

    public YourData[] ja_YourList;

    public int it_ComIdx = -1;

    public int it_AngelComArea;
    public int it_UserTimeMachineCount;

    public ChrOrderData[] ja_ChrOrderList;
    public int it_ChrOrder;

    public int it_CatchUserChrIdx = -1;

    /// <summary>
    /// Start values kept unless code assigns others.
    /// </summary>
    public float fl_StartTime = 60.0f;
    public int it_BonusTime = 10;
    public int it_MapCount = 25;

    /// <summary>
    /// Returns the first opponent whose it_YourUserIdx matches, or null when none does; with
    /// duplicate indices the earlier entry wins. ja_YourList must be assigned before this is
    /// called, because the loop reads its Length.
    /// </summary>
    public YourData getYourData(int it_UserIdx)
    {
        for (int i = 0; i < ja_YourList.Length; i++)
        {
            if (ja_YourList[i].it_YourUserIdx == it_UserIdx)
            {
                return ja_YourList[i];
            }
        }
        return null;
    }
}

public class YourData
{
    public int it_YourUserIdx;
    public int it_YourDevilkingRank;
    public int it_YourDevilkingFame;
    public int it_YourChrIdx;
    public int ti_YourSkillIdx;
    public string st_YourDevilkingName = string.Empty;
    public int it_YourMaxSpeed;
    public int it_YourAddMaxSpeed;
    public int it_YourAccel;
    public int it_YourMana;
    public int it_YourAvoid;
    public int it_YourFury;
    public int it_YourStrength;
    public int it_YourSkinIdx;
    public int it_YourDevilRank;
    public double db_YourDevilPoint;
    public string st_YourPVEData = string.Empty;
}

public class ChrOrderData
{
    public int it_UserChrIdx;
    public int it_ChrIdx;
    public int it_ChrSkillIdx;
    public int it_ChrMaxSpeed;
    public int it_ChrAccel;
    public int it_ChrMana;
    public int it_ChrAvoid;
    public int it_ChrFury;
    public int it_ChrLucky;
    public int it_ChrStrength;
    public int it_ChrPower;
}
