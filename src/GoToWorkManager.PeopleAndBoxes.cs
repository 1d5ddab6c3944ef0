/*
 * Spawns the runner's hazards and characters and runs the reward boxes at the end of a run. Each
 * spawner checks the current stage, area sort and spacing before it creates anything. Spacing is
 * measured from a point 15 units ahead of the player to the last unit spawned, which is kept in a
 * shared field (pc_Before, pc_Bulldozer, pc_Animal, mc_Before, pc_OddPeople). Two coroutines keep
 * spawning background cars. After a run, OK shows the item or advanced boxes. When every box is
 * opened, BoxFinish calls Finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public partial class GoToWorkManager : MonoBehaviour
{
    /// <summary>
    /// Keeps a wall of three rocks moving ahead of the player. fl_BeforeRockPos is the x of the
    /// last wall and fl_BeforeRockTime is when it was made. The crash flag is set once the wall is
    /// more than 3 units ahead of the player. It is cleared once the player is more than 2 units
    /// past it. New walls are made only while the flag is clear.
    /// </summary>
    public void MakeFallingRock()
    {
        if (en_StageList[it_CurrentStage] == Params.Stage.FallingRock)
        {
            // The first branch is tested before the clear branch, so both can never run in one
            // call.
            if (fl_BeforeRockPos - userControl.transform.localPosition.x > 3)
            {
                userControl.setRockCrash(true);
            }
            else if (userControl.isRockCrash() && userControl.transform.localPosition.x - fl_BeforeRockPos > 2)
            {
                userControl.setRockCrash(false);
            }
            else if (!userControl.isRockCrash() && Time.fixedTime - fl_BeforeRockTime > 0.25f)
            {
                // The wall moves forward by the distance covered in 0.25 s at top speed, plus 5%.
                // For example, at max speed 8 it moves 8 × 0.25 × 1.05 = 2.1 units.
                fl_BeforeRockPos += userControl.getMaxSpeed() * 0.25f * 1.05f;

                // Three rocks share the same x and get indices 0, 1 and 2. Each wall therefore
                // covers every index.
                GameObject go_FallingRock = Instantiate(oj_FallingRock, tf_Obstacles) as GameObject;
                go_FallingRock.GetComponent<FallingRockControl>().setData(fl_BeforeRockPos, 0);

                go_FallingRock = Instantiate(oj_FallingRock, tf_Obstacles) as GameObject;
                go_FallingRock.GetComponent<FallingRockControl>().setData(fl_BeforeRockPos, 1);

                go_FallingRock = Instantiate(oj_FallingRock, tf_Obstacles) as GameObject;
                go_FallingRock.GetComponent<FallingRockControl>().setData(fl_BeforeRockPos, 2);

                fl_BeforeRockTime = Time.fixedTime;
            }
        }
    }

    /// <summary>
    /// Spawns ordinary pedestrians on stages other than Construction and Zoo, and never in the
    /// Hentai area. Those cases are covered by MakeBulldozer, MakeAnimal and MakeMonsters.
    /// </summary>
    public void MakePeople()
    {
        if (en_StageList[it_CurrentStage] != Params.Stage.Construction && en_StageList[it_CurrentStage] != Params.Stage.Zoo && CurrentAreaSort != Params.AreaSort.Hentai)
        {
            // A new group is spawned when there is no earlier one, or when the look-ahead point
            // (player x + 15) is past the last pedestrian by more than the stage's fl_PeopleGap.
            // In RushHour the fixed gap is 6.5, which packs pedestrians tighter.
            if (pc_Before == null || (CurrentAreaSort != Params.AreaSort.RushHour && userControl.transform.localPosition.x + 15 - pc_Before.transform.localPosition.x > stageData.fl_PeopleGap) || (CurrentAreaSort == Params.AreaSort.RushHour && userControl.transform.localPosition.x + 15 - pc_Before.transform.localPosition.x > 6.5f))
            {
                // In Versus, no pedestrians spawn close before each multiple of 100 in x. For
                // example, at max speed 8 the limit is 15 / 10.2 × 8 + 20 ≈ 31.76. At x = 75, 100
                // − 75 = 25 is under that limit, so nothing spawns; at x = 50 it does.
                if (gameSort != Params.GameSort.Versus || Mathf.Abs(100 - userControl.transform.localPosition.x % 100) > ((15 / (2.2f + userControl.getMaxSpeed())) * userControl.getMaxSpeed() + 20))
                {
                    int it_Rand = 0;

                    if (CurrentAreaSort == Params.AreaSort.RushHour)
                    {
                        it_Rand = 2;
                    }
                    else
                    {
                        // The integer Random.Range excludes its upper bound, so the result is 1
                        // (one pedestrian) or 2 (a pair). RushHour always makes a pair.
                        it_Rand = Random.Range(1, 3);
                    }

                    if (it_Rand == 1)
                    {
                        // Lane is 0, 1 or 2.
                        var it_LineRand = Random.Range(0, 3);

                        GameObject go_People = Instantiate(oj_PeopleList[Random.Range(0, oj_PeopleList.Length)], tf_Characters) as GameObject;
                        // In Versus every pedestrian is a FemalePrincipal; otherwise it is
                        // NormalPeople. The callbacks pass the unit's fever amount to AddFever and
                        // add 2 to the combo.
                        go_People.GetComponent<PeopleControl>().setData(gameSort == Params.GameSort.Versus ? Params.PeopleSort.FemalePrincipal : Params.PeopleSort.NormalPeople, it_LineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                        go_People.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                        go_People.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                        pc_Before = go_People.GetComponent<PeopleControl>();

                    }
                    else if (it_Rand == 2)
                    {
                        // The first of the pair takes lane 0 or 1. This leaves room for the second
                        // to take a higher lane.
                        var it_LineRand = Random.Range(0, 2);

                        GameObject go_People = Instantiate(oj_PeopleList[Random.Range(0, oj_PeopleList.Length)], tf_Characters) as GameObject;
                        go_People.GetComponent<PeopleControl>().setData(gameSort == Params.GameSort.Versus ? Params.PeopleSort.FemalePrincipal : Params.PeopleSort.NormalPeople, it_LineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                        go_People.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                        go_People.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);

                        // The second lane is strictly above the first. Lane 0 leads to 1 or 2, and
                        // lane 1 leads to 2. The pair never shares a lane, and one lane always
                        // stays free.
                        it_LineRand = Random.Range(it_LineRand + 1, 3);

                        go_People = Instantiate(oj_PeopleList[Random.Range(0, oj_PeopleList.Length)], tf_Characters) as GameObject;
                        go_People.GetComponent<PeopleControl>().setData(gameSort == Params.GameSort.Versus ? Params.PeopleSort.FemalePrincipal : Params.PeopleSort.NormalPeople, it_LineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                        go_People.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                        go_People.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                        // Only the second pedestrian becomes pc_Before, so the next gap is
                        // measured from it.
                        pc_Before = go_People.GetComponent<PeopleControl>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// On Construction stages, spawns a bulldozer in lane 0 or 1. Its spacing is twice the people
    /// gap and is tracked in pc_Bulldozer.
    /// </summary>
    public void MakeBulldozer()
    {
        if (en_StageList[it_CurrentStage] == Params.Stage.Construction)
        {
            if (pc_Bulldozer == null || userControl.transform.localPosition.x + 15 - pc_Bulldozer.transform.localPosition.x > stageData.fl_PeopleGap * 2)
            {
                var it_LineRand = Random.Range(0, 2);
                GameObject go_Bulldozer = Instantiate(oj_Bulldozer, tf_Characters) as GameObject;
                go_Bulldozer.GetComponent<PeopleControl>().setData(Params.PeopleSort.Bulldozer, it_LineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                go_Bulldozer.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                go_Bulldozer.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
                pc_Bulldozer = go_Bulldozer.GetComponent<PeopleControl>();
            }
        }
    }

    /// <summary>
    /// Spawns zoo animals, with spacing of 1.5 × fl_PeopleGap measured from pc_Animal. RushHour
    /// always takes the two-corgi branch.
    /// </summary>
    public void MakeAnimal()
    {
        if (en_StageList[it_CurrentStage] == Params.Stage.Zoo && CurrentAreaSort != Params.AreaSort.Hentai)
        {
            if (pc_Animal == null || userControl.transform.localPosition.x + 15 - pc_Animal.transform.localPosition.x > stageData.fl_PeopleGap * 1.5f)
            {
                var it_Rand = 0;

                if (CurrentAreaSort == Params.AreaSort.RushHour)
                {
                    it_Rand = 2;
                }
                else
                {
                    it_Rand = Random.Range(1, 3);
                }

                if (it_Rand == 1)
                {
                    var it_LineRand = Random.Range(0, 3);
                    // it_AnimalRand is 1 or 2. It selects the prefab in oj_AnimalList and, offset
                    // by 4, the PeopleSort value.
                    var it_AnimalRand = Random.Range(1, 3);

                    GameObject go_People = Instantiate(oj_AnimalList[it_AnimalRand], tf_Characters) as GameObject;
                    go_People.GetComponent<PeopleControl>().setData((Params.PeopleSort)(it_AnimalRand + 4), it_LineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                    go_People.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                    go_People.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);

                    if (it_AnimalRand == 0)
                    {
                        // The target lane is the same lane or the one below, because the upper
                        // bound is exclusive. Lane 0 gives 0, lane 1 gives 0 or 1, and lane 2
                        // gives 1.
                        var it_MovePos = Random.Range((it_LineRand - 1) < 0 ? 0 : it_LineRand - 1, (it_LineRand + 1) > 2 ? 2 : it_LineRand + 1);

                        go_People.GetComponent<PeopleControl>().setMovePos(it_MovePos);
                    }

                    pc_Animal = go_People.GetComponent<PeopleControl>();
                }
                else if (it_Rand == 2)
                {
                    // The corgi branch always uses prefab 0 and sets a move target, chosen by the
                    // same rule as above.
                    var it_LineRand = Random.Range(0, 3);

                    GameObject go_People = Instantiate(oj_AnimalList[0], tf_Characters) as GameObject;
                    go_People.GetComponent<PeopleControl>().setData(Params.PeopleSort.WelshCorgi, it_LineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                    go_People.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                    go_People.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);

                    var it_MovePos = Random.Range((it_LineRand - 1) < 0 ? 0 : it_LineRand - 1, (it_LineRand + 1) > 2 ? 2 : it_LineRand + 1);

                    go_People.GetComponent<PeopleControl>().setMovePos(it_MovePos);

                    pc_Animal = go_People.GetComponent<PeopleControl>();

                    // A second corgi is added unless the first started in lane 2.
                    if(it_LineRand != 2)
                    {
                        // These are the lanes the first corgi neither starts in nor moves into.
                        // Starting at 0 and moving to 0 leaves {1, 2}. Starting at 1 and moving to
                        // 1 leaves {0, 2}. Starting at 1 and moving to 0 leaves {2}.
                        ArrayList it_LineList = new ArrayList();
                        for (int i = 0; i < 3; i++)
                        {
                            if (i != it_LineRand && i != it_MovePos)
                            {
                                it_LineList.Add(i);
                            }
                        }

                        // One candidate lane is chosen at random for the second corgi. It is
                        // removed so that only the other candidate stays as a move target.
                        var it_LastLineRand = (int)it_LineList[Random.Range(0, it_LineList.Count)];
                        it_LineList.Remove(it_LastLineRand);

                        go_People = Instantiate(oj_AnimalList[0], tf_Characters) as GameObject;
                        go_People.GetComponent<PeopleControl>().setData(Params.PeopleSort.WelshCorgi, it_LastLineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                        go_People.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                        go_People.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);

                        // The second corgi moves to the leftover lane on a coin flip, but only if
                        // that lane is next to it. For example, in {0, 2} with 0 chosen, the
                        // distance to 2 is 2, so the corgi stays. In {1, 2} with 1 chosen, it may
                        // move to 2.
                        if (it_LineList.Count == 1 && Random.Range(0, 2) == 1 && Mathf.Abs((int)it_LineList[0] - it_LastLineRand) != 2)
                        {
                            go_People.GetComponent<PeopleControl>().setMovePos((int)it_LineList[0]);

                        }
                        else
                        {
                            // With no adjacent leftover, the move target is its own lane, so it
                            // stays put.
                            go_People.GetComponent<PeopleControl>().setMovePos(it_LastLineRand);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns monsters from mc_Before. The spacing is 15, or 3 in the Hentai area. This check does
    /// not depend on the stage.
    /// </summary>
    public void MakeMonsters()
    {
        if (mc_Before == null || (CurrentAreaSort != Params.AreaSort.Hentai && userControl.transform.localPosition.x + 15 - mc_Before.transform.localPosition.x > 15) || (CurrentAreaSort == Params.AreaSort.Hentai && userControl.transform.localPosition.x + 15 - mc_Before.transform.localPosition.x > 3))
        {
            // Monster index starts at 0. It becomes 0–1 on StreetMarket and 2–3 on SubWay. The
            // Hentai area and any other stage keep 0. The same index picks the prefab and the
            // MonsterSort value.
            var it_LineRand = Random.Range(0, 3);
            var it_MonsterSort = 0;

            if (CurrentAreaSort == Params.AreaSort.Hentai)
            {
                it_MonsterSort = 0;
            }
            else if (en_StageList[it_CurrentStage] == Params.Stage.StreetMarket)
            {
                it_MonsterSort = Random.Range(0, 2);

            }
            else if (en_StageList[it_CurrentStage] == Params.Stage.SubWay)
            {
                it_MonsterSort = Random.Range(2, 4);
            }

            Object oj_Monsters = oj_MonsterList[it_MonsterSort];

            GameObject go_Monster = Instantiate(oj_Monsters, tf_Characters) as GameObject;
            // Unlike the other units, the fever callback also counts monster hits in
            // it_HitMonsterCount.
            go_Monster.GetComponent<MonsterControl>().setData((Params.MonsterSort)it_MonsterSort, it_LineRand, (it_AddFever) => { it_HitMonsterCount++; AddFever(it_AddFever); }, () => { AddCombo(2); });
            go_Monster.GetComponent<MonsterControl>().setMonsterState(Params.UnitState.Normal);
            go_Monster.GetComponent<MonsterControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);
            mc_Before = go_Monster.GetComponent<MonsterControl>();
        }
    }

    /// <summary>
    /// Spawns a single drunk at night or a cyclist by day, positioned relative to the last
    /// pedestrian. It replaces any earlier one.
    /// </summary>
    public void MakeOddPeople()
    {
        float fl_MaxDistance = 0;
        float fl_MaxAdd = 0;
        Params.PeopleSort en_PeopleSort;

        if (bl_Night)
        {
            fl_MaxDistance = 40;
            fl_MaxAdd = 1.2f;
            en_PeopleSort = Params.PeopleSort.Drunk;
        }
        else
        {
            fl_MaxDistance = 40;
            fl_MaxAdd = 6f;
            en_PeopleSort = Params.PeopleSort.Bycicle;
        }

        // Runs only when the save data's devilking rank is -1, above 2, or exactly 2 with at least
        // 200 EXE. Rank 2 at exactly 200 EXE is also the condition for the cyclist dialog in
        // CheckObstacle.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 2 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE >= 200))
        {
            // Needs a dry StreetMarket stage and an existing pedestrian to place relative to.
            if (weatherSort != Params.WeatherSort.Rain && en_StageList[it_CurrentStage] == Params.Stage.StreetMarket && pc_Before != null)
            {
                // After the first one, a replacement spawns only in the Normal area, and only once
                // the look-ahead point is more than 40 past the current odd person.
                if (pc_OddPeople == null || (CurrentAreaSort == Params.AreaSort.Normal && userControl.transform.localPosition.x + 15 - pc_OddPeople.transform.localPosition.x > fl_MaxDistance))
                {
                    float fl_PositionX = pc_Before.transform.localPosition.x;
                    fl_PositionX += stageData.fl_PeopleGap;

                    // The target is one people gap past the last pedestrian. Its offset from the
                    // player (plus half a gap) is scaled by (fl_MaxAdd + speed) / (2.2 + speed).
                    // For example, with the player at 0, pedestrian at 20, gap 10, speed 8 and
                    // fl_MaxAdd 6: (30 − 5) × 14 / 10.2 + 0 ≈ 34.3.
                    float fl_Position = ((fl_PositionX - (userControl.transform.localPosition.x + (stageData.fl_PeopleGap / 2))) * (fl_MaxAdd + userControl.getMaxSpeed()) / (2.2f + userControl.getMaxSpeed())) + userControl.transform.localPosition.x;

                    var it_LineRand = Random.Range(0, 3);

                    GameObject go_People = Instantiate(oj_OddPeople, tf_Characters) as GameObject;
                    go_People.GetComponent<PeopleControl>().setData(en_PeopleSort, fl_Position, it_LineRand, weatherSort, en_StageList[it_CurrentStage], (it_AddFever) => { AddFever(it_AddFever); }, () => { AddCombo(2); });
                    go_People.GetComponent<PeopleControl>().setPeopleState(Params.UnitState.Normal);
                    go_People.GetComponent<PeopleControl>().setLineIndicator(oj_LineIndicator, tf_LineIndicators);

                    // The old odd person is destroyed before the reference is replaced. This
                    // leaves at most one odd person from this method.
                    if (pc_OddPeople != null)
                    {
                        Destroy(pc_OddPeople.gameObject);
                    }

                    pc_OddPeople = go_People.GetComponent<PeopleControl>();

                    // Only the first odd person of the run is kept for the one-time dialog check.
                    if (tf_FirstOddPeople == null)
                    {
                        tf_FirstOddPeople = go_People.transform;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows a one-time tutorial dialog when a tracked unit comes within 8 units ahead of the
    /// player. Each dialog needs an exact rank and EXE value. Because the checks are an else-if
    /// chain, at most one dialog opens per call.
    /// </summary>
    public void CheckObstacle()
    {
        if (tf_FirstOddPeople != null && bl_FirstOddPeople && saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
        {
            // A unit already behind the player also gives a difference under 8, so it triggers
            // too.
            if (tf_FirstOddPeople.localPosition.x - userControl.transform.localPosition.x < 8)
            {
                // The flag is cleared first so the dialog opens only once. Running and lane
                // changes stop until the dialog's close callback turns them back on.
                bl_FirstOddPeople = false;
                bl_Run = false;
                setEnableMoveUp(false);
                setEnableMoveDown(false);

                GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
                go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Bycircle, false, 0, () => { bl_Run = true; setEnableMoveUp(true); setEnableMoveDown(true); });
            }
        }
        else if (tf_FirstConstructionObstacle != null && bl_FirstConstructionObstacle && saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
        {
            if (tf_FirstConstructionObstacle.localPosition.x - userControl.transform.localPosition.x < 8)
            {
                bl_FirstConstructionObstacle = false;
                bl_Run = false;
                setEnableMoveUp(false);
                setEnableMoveDown(false);

                GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
                go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.ConstructionObstacle, false, 0, () => { bl_Run = true; setEnableMoveUp(true); setEnableMoveDown(true); });
            }
        }
        else if (tf_FirstCat != null && bl_FirstCat && saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
        {
            if (tf_FirstCat.localPosition.x - userControl.transform.localPosition.x < 8)
            {
                bl_FirstCat = false;
                bl_Run = false;
                setEnableMoveUp(false);
                setEnableMoveDown(false);

                GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
                go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Cat, false, 0, () => { bl_Run = true; setEnableMoveUp(true); setEnableMoveDown(true); });
            }
        }
    }

    /// <summary>
    /// Waits a random 1–5 seconds, spawns a random car from oj_CarList, then restarts itself by
    /// name. This repeats until the coroutine is stopped or the object is disabled.
    /// </summary>
    private IEnumerator MakeCar()
    {
        yield return new WaitForSeconds(Random.Range(1.0f, 5f));

        GameObject go_Car = Instantiate(oj_CarList[Random.Range(0, oj_CarList.Length)], tf_Cars) as GameObject;
        go_Car.GetComponent<CarControl>().setPos(false);

        StartCoroutine("MakeCar");
    }

    /// <summary>
    /// Same loop as MakeCar, but for small cars, with a 0.5–2.5 second delay and setPos(true).
    /// </summary>
    private IEnumerator MakeSmallCar()
    {
        yield return new WaitForSeconds(Random.Range(0.5f, 2.5f));

        GameObject go_SmallCar = Instantiate(oj_SmallCarList[Random.Range(0, oj_SmallCarList.Length)], tf_Cars) as GameObject;
        go_SmallCar.GetComponent<CarControl>().setPos(true);

        StartCoroutine("MakeSmallCar");
    }

    /// <summary>
    /// Plays the click sound and removes the last close entry from BackKeyControl before continuing
    /// to OK.
    /// </summary>
    public void OnClickOK()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        OK();
    }

    /// <summary>
    /// Chooses at most one reward display. The item list comes first, then the advanced box list;
    /// if both are missing or empty, Finish runs straight away.
    /// </summary>
    public void OK()
    {
        if (jo_ResultData.TryGetValue("ja_UserGetItemList", out JToken _) && ((JArray)jo_ResultData["ja_UserGetItemList"]).Count > 0)
        {
            StartCoroutine("MakeBox");
        }
        else if (jo_ResultData.TryGetValue("ja_AdvancedBoxList", out JToken _) && ((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count > 0)
        {
            StartCoroutine("MakeAdvancedBox");
        }
        else
        {
            Finish();
        }
    }

    /// <summary>
    /// Spawns one box per item, 0.3 s apart. Up to five boxes sit in a single centred row; more are
    /// split into two rows. Each box's open callback counts up, and when the count reaches the
    /// total, BoxFinish starts.
    /// </summary>
    private IEnumerator MakeBox()
    {
        tf_BoxList.gameObject.SetActive(true);
        // The open count is reset here because it is compared against this list's size.
        it_GetItemOpenCount = 0;

        if (((JArray)jo_ResultData["ja_UserGetItemList"]).Count <= 5)
        {
            for (int i = 0; i < ((JArray)jo_ResultData["ja_UserGetItemList"]).Count; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject go_Box = Instantiate(oj_Box, tf_BoxList.GetChild(0)) as GameObject;
                go_Box.GetComponent<BoxControl>().setData((int)jo_ResultData["ja_UserGetItemList"][i], 1, () => { it_GetItemOpenCount++; if (it_GetItemOpenCount == ((JArray)jo_ResultData["ja_UserGetItemList"]).Count) { StartCoroutine("BoxFinish"); } });
                // Boxes are 250 apart and centred on 0. For three boxes, x is −250, 0 and 250 at y
                // −75.
                go_Box.transform.localPosition = new Vector2((-(((JArray)jo_ResultData["ja_UserGetItemList"]).Count - 1) * 125) + (250 * i), -75f);
            }
        }
        else
        {
            // The top row takes the larger half. Seven items give 4 on top and 3 below; six give 3
            // and 3.
            int it_TopCount;
            if (((JArray)jo_ResultData["ja_UserGetItemList"]).Count % 2 == 0)
            {
                it_TopCount = ((JArray)jo_ResultData["ja_UserGetItemList"]).Count / 2;
            }
            else
            {
                it_TopCount = (((JArray)jo_ResultData["ja_UserGetItemList"]).Count / 2) + 1;
            }

            for (int i = 0; i < it_TopCount; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject go_Box = Instantiate(oj_Box, tf_BoxList.GetChild(0)) as GameObject;
                go_Box.GetComponent<BoxControl>().setData((int)jo_ResultData["ja_UserGetItemList"][i], 1, () => { it_GetItemOpenCount++; if (it_GetItemOpenCount == ((JArray)jo_ResultData["ja_UserGetItemList"]).Count) { StartCoroutine("BoxFinish"); } });
                // The top row at y 30 is centred the same way. For four boxes, x is −375, −125,
                // 125 and 375.
                go_Box.transform.localPosition = new Vector2((-(it_TopCount - 1) * 125) + (250 * i), 30);
            }

            for (int i = it_TopCount; i < ((JArray)jo_ResultData["ja_UserGetItemList"]).Count; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject go_Box = Instantiate(oj_Box, tf_BoxList.GetChild(0)) as GameObject;
                go_Box.GetComponent<BoxControl>().setData((int)jo_ResultData["ja_UserGetItemList"][i], 1, () => { it_GetItemOpenCount++; if (it_GetItemOpenCount == ((JArray)jo_ResultData["ja_UserGetItemList"]).Count) { StartCoroutine("BoxFinish"); } });
                // The bottom row at y −150 is centred on its own count. For three boxes, x is
                // −250, 0 and 250.
                go_Box.transform.localPosition = new Vector2(-(((JArray)jo_ResultData["ja_UserGetItemList"]).Count - it_TopCount - 1) * 125 + (250 * (i - it_TopCount)), -150f);
            }
        }

        // Triggered only after every box has been spawned.
        tf_BoxList.GetComponent<Animator>().SetTrigger("ButtonUp");
    }

    /// <summary>
    /// Same layout and open counting as MakeBox. Each entry supplies it_Sort and it_Count instead
    /// of an item id with a count of 1.
    /// </summary>
    private IEnumerator MakeAdvancedBox()
    {
        tf_BoxList.gameObject.SetActive(true);
        it_GetItemOpenCount = 0;

        if (((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count <= 5)
        {
            for (int i = 0; i < ((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject go_Box = Instantiate(oj_Box, tf_BoxList.GetChild(0)) as GameObject;
                go_Box.GetComponent<BoxControl>().setData((int)jo_ResultData["ja_AdvancedBoxList"][i]["it_Sort"], (int)jo_ResultData["ja_AdvancedBoxList"][i]["it_Count"], () => { it_GetItemOpenCount++; if (it_GetItemOpenCount == ((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count) { StartCoroutine("BoxFinish"); } });
                go_Box.transform.localPosition = new Vector2((-(((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count - 1) * 125) + (250 * i), -75f);
            }
        }
        else
        {
            int it_TopCount;
            if (((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count % 2 == 0)
            {
                it_TopCount = ((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count / 2;
            }
            else
            {
                it_TopCount = (((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count / 2) + 1;
            }

            for (int i = 0; i < it_TopCount; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject go_Box = Instantiate(oj_Box, tf_BoxList.GetChild(0)) as GameObject;
                go_Box.GetComponent<BoxControl>().setData((int)jo_ResultData["ja_AdvancedBoxList"][i]["it_Sort"], (int)jo_ResultData["ja_AdvancedBoxList"][i]["it_Count"], () => { it_GetItemOpenCount++; if (it_GetItemOpenCount == ((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count) { StartCoroutine("BoxFinish"); } });
                go_Box.transform.localPosition = new Vector2((-(it_TopCount - 1) * 125) + (250 * i), 30);
            }

            for (int i = it_TopCount; i < ((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count; i++)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject go_Box = Instantiate(oj_Box, tf_BoxList.GetChild(0)) as GameObject;
                go_Box.GetComponent<BoxControl>().setData((int)jo_ResultData["ja_AdvancedBoxList"][i]["it_Sort"], (int)jo_ResultData["ja_AdvancedBoxList"][i]["it_Count"], () => { it_GetItemOpenCount++; if (it_GetItemOpenCount == ((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count) { StartCoroutine("BoxFinish"); } });
                go_Box.transform.localPosition = new Vector2(-(((JArray)jo_ResultData["ja_AdvancedBoxList"]).Count - it_TopCount - 1) * 125 + (250 * (i - it_TopCount)), -150f);
            }
        }

        tf_BoxList.GetComponent<Animator>().SetTrigger("ButtonUp");
    }

    /// <summary>
    /// Plays the result close animation, waits 0.6 s for it, then loads the Main2 scene.
    /// </summary>
    private IEnumerator FinishGoToWork()
    {
        am_UI.SetTrigger("UIResultNewBoxFinish");

        yield return new WaitForSeconds(0.6f);

        SceneManager.LoadScene("Main2");
    }

    /// <summary>
    /// Opens every box spawned so far under the first child of tf_BoxList. Boxes not yet spawned by
    /// the coroutine are not opened.
    /// </summary>
    public void OnClickBoxAllOpen()
    {
        audioControl.PlayButtonClick();

        for (int i = 0; i < tf_BoxList.GetChild(0).childCount; ++i)
        {
            var item = tf_BoxList.GetChild(0).GetChild(i).gameObject;
            item.GetComponent<BoxControl>().OnClickItem();
        }
    }

    /// <summary>
    /// Started once the last box is opened. The 1.8 s delay comes before Finish runs.
    /// </summary>
    public IEnumerator BoxFinish()
    {
        yield return new WaitForSeconds(1.8f);

        Finish();
    }
}
