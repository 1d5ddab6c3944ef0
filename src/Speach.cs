/*
 * Supplies random speech-bubble lines. One overload picks by character kind and movement state;
 * the other picks by boss and whether this is the opening line. Lines come from fixed string
 * arrays, and UnityEngine.Random.Range with integer bounds excludes its upper bound, so every pick
 * is a valid index. A kind or boss that is not handled yields string.Empty.
 */
using UnityEngine;

public class Speach {
    /// <summary>
    /// Walk-state lines for the devil king; \r\n breaks a bubble into several text lines.
    /// </summary>
    private string[] st_DevilkingNormalSpeachList = { "아오... 지각이네", "비켜 인간~!", "택시를 타야하나?", "지금 몇시지??", "부장놈...\r\n어제 보낸 보낸 기획서는\r\n읽어봤을라나..", "이번에도 승진 못하면\r\n어떡하지 ㄷㄷ", "마왕 친구들\r\n보고싶다", "이번에 월급받으면\r\n아버님 내복 하나\r\n사드려야지", "출근길은 항상\r\n왜 이 모양이야ㅡㅡ", "나 마왕인데...", "회사 때려치울까??", "오늘도 지각하면\r\n벌금이 ㅠㅜ", "다 어딘가로\r\n사라졌으면 좋겠다", "지하철 시간\r\n다 되가는데!!", "아슬아슬하네", "비켜 비켜 !!!", "궁시렁 궁시렁...", "오늘 따라 사람이 많네", "빌어 먹을 세상", "으... 황사", "내가 이 회사 사장되면\r\n자율근무제로 바꿀거야" };
    /// <summary>
    /// Used for every devil king state other than Walk.
    /// </summary>
    private string[] st_DevilkingFeverSpeachList = { "비켜 미개한 것들!!", "이 몸이\r\n지각을 해야겠느냐!!", "비키지 않으면\r\n죽이겠다!!" };

    private string[] st_DraculaNormalSpeachList = { "잠시만요...", "지... 지나가겠습니다!", "수혈팩도 다 떨어져가네...", "(피가 맛있어 보이는 분이다)", "교회가 너무 많아", "오늘 점심은 갈릭파스타?", "으잉 ㅜㅜ", "관이 무거워 ㅜ" };
    private string[] st_DraculaFeverSpeachList = { "비켜요오오오오옷!!!", "기분 최고다!!!" };

    private string[] st_HumanFriendNormalSpeachList = { "인간계에 마물들이 너무 많잖나?", "비켜주세요!", "마왕이라면서 왜 이렇게 할 수 있는게 없는거야...", "오늘 끝나고 철수씨랑 게임 한 판 해야겠다", "아이구 몸살 나겠다", "으아 커피가 너무 뜨거워!", "백수 생활이 그립다", "이 회사는 참...\r\n내가 없으면 안돌아 간다니까" };
    private string[] st_HumanFriendFeverSpeachList = { "으아아아아!!!", "잠시만요!!!" };

    private string[] st_ButlerNormalSpeachList = { "거기 신사분\r\n잠시만 비켜주시겠어요?", "주인님...\r\n야채도 드셔야 할텐데...", "내가 가스 불\r\n끄고 나왔었나??", "천리마 마트\r\n할인이던데", "잘 좀 컨트롤 해보세요", "오늘은 날씨가\r\n너무 좋네요~", "안경 좀 닦아야 겠어요", "우리 마왕님\r\n잘 부탁합니다", "매너가 사람을 만든다\r\n좋은 말이죠" };
    private string[] st_ButlerFeverSpeachList = { "빛으로 널 심판하리라", "그 분이 보고 계신다" };

    private string[] st_ZombieNormalSpeachList = { "...", "하...", "생선은 싫다", "비켜", "더워", "(다시 인간이 되고 싶어)", "팔이 아프다", "...귀찮아..." };
    /// <summary>
    /// Only one entry, so Range(0, 1) always returns index 0.
    /// </summary>
    private string[] st_ZombieFeverSpeachList = { "마왕 자식\r\n이런 일을 시키다니" };

    private string[] st_DragonNormalSpeachList = { "미천한 마계 것들", "내가 마왕 따위와\r\n일을 하다니", "귀여운 인간들", "어머!\r\n저 목걸이 이쁘네", "인간들은 건들지 마", "어이!!\r\n거기 변태 돼지!" };
    /// <summary>
    /// Only one entry, so this line is chosen every time.
    /// </summary>
    private string[] st_DragonFeverSpeachList = { "인간 건들지 말랬지!!!" };

    /// <summary>
    /// Opening line shared by all four handled bosses.
    /// </summary>
    private string st_SuperiorInitalSpeach = "너가 승진을\r\n하겠다고???";
    /// <summary>
    /// Follow-up lines, also shared by all four bosses.
    /// </summary>
    private string[] st_SuperiorSpeachList = { "이것들 정리해 와!!!", "너까짓게??", "이거나 받아랏", "넌 지각이야", "꿈도 꾸지마!!!" };

    /// <summary>
    /// Walk picks from a kind's normal list; any other state picks from its fever list. For
    /// example, the devil king's normal list has 21 lines, so Range(0, 21) returns 0 to 20. Kinds
    /// outside the six handled return an empty string, and callers may get an empty bubble.
    /// </summary>
    public string getSpeach(Params.UserSort userSort, Params.UnitState unitState)
    {
        string st_Speach = string.Empty;
        if (userSort == Params.UserSort.Devilking)
        {
            if (unitState == Params.UnitState.Walk)
                st_Speach = st_DevilkingNormalSpeachList[UnityEngine.Random.Range(0, st_DevilkingNormalSpeachList.Length)];
            else
                st_Speach = st_DevilkingFeverSpeachList[UnityEngine.Random.Range(0, st_DevilkingFeverSpeachList.Length)];
        }
        else if (userSort == Params.UserSort.Dracula)
        {
            if (unitState == Params.UnitState.Walk)
                st_Speach = st_DraculaNormalSpeachList[UnityEngine.Random.Range(0, st_DraculaNormalSpeachList.Length)];
            else
                st_Speach = st_DraculaFeverSpeachList[UnityEngine.Random.Range(0, st_DraculaFeverSpeachList.Length)];
        }
        else if (userSort == Params.UserSort.HumanFriend)
        {
            if (unitState == Params.UnitState.Walk)
                st_Speach = st_HumanFriendNormalSpeachList[UnityEngine.Random.Range(0, st_HumanFriendNormalSpeachList.Length)];
            else
                st_Speach = st_HumanFriendFeverSpeachList[UnityEngine.Random.Range(0, st_HumanFriendFeverSpeachList.Length)];
        }
        else if (userSort == Params.UserSort.Zombie)
        {
            if (unitState == Params.UnitState.Walk)
                st_Speach = st_ZombieNormalSpeachList[UnityEngine.Random.Range(0, st_ZombieNormalSpeachList.Length)];
            else
                st_Speach = st_ZombieFeverSpeachList[UnityEngine.Random.Range(0, st_ZombieFeverSpeachList.Length)];
        }
        else if (userSort == Params.UserSort.Butler)
        {
            if (unitState == Params.UnitState.Walk)
                st_Speach = st_ButlerNormalSpeachList[UnityEngine.Random.Range(0, st_ButlerNormalSpeachList.Length)];
            else
                st_Speach = st_ButlerFeverSpeachList[UnityEngine.Random.Range(0, st_ButlerFeverSpeachList.Length)];
        }
        else if (userSort == Params.UserSort.Dragon)
        {
            if (unitState == Params.UnitState.Walk)
                st_Speach = st_DragonNormalSpeachList[UnityEngine.Random.Range(0, st_DragonNormalSpeachList.Length)];
            else
                st_Speach = st_DragonFeverSpeachList[UnityEngine.Random.Range(0, st_DragonFeverSpeachList.Length)];
        }
        return st_Speach;
    }

    /// <summary>
    /// All four handled bosses read the same two sources, so they give the same kind of result. A
    /// true bl_Initlal returns the fixed opening line; otherwise one of the five follow-ups is
    /// picked at random. Any other boss returns string.Empty.
    /// </summary>
    public string getSpeach(Params.Boss boss, bool bl_Initlal)
    {
        string st_Speach = string.Empty;
        if (boss == Params.Boss.Plant)
        {
            if (bl_Initlal)
                st_Speach = st_SuperiorInitalSpeach;
            else
                st_Speach = st_SuperiorSpeachList[UnityEngine.Random.Range(0, st_SuperiorSpeachList.Length)];
        }
        else if (boss == Params.Boss.Beelzebub)
        {
            if (bl_Initlal)
                st_Speach = st_SuperiorInitalSpeach;
            else
                st_Speach = st_SuperiorSpeachList[UnityEngine.Random.Range(0, st_SuperiorSpeachList.Length)];
        }
        else if (boss == Params.Boss.Poseidon)
        {
            if (bl_Initlal)
                st_Speach = st_SuperiorInitalSpeach;
            else
                st_Speach = st_SuperiorSpeachList[UnityEngine.Random.Range(0, st_SuperiorSpeachList.Length)];
        }
        else if (boss == Params.Boss.Guardian)
        {
            if (bl_Initlal)
                st_Speach = st_SuperiorInitalSpeach;
            else
                st_Speach = st_SuperiorSpeachList[UnityEngine.Random.Range(0, st_SuperiorSpeachList.Length)];
        }
        return st_Speach;
    }
}
