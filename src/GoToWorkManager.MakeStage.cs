/*
 * Builds one stage of the run as a Unity coroutine. It first moves the player, enemies and the
 * dracula control to the new map and clears old objects through RemoveAll. It then places items
 * and picks a special area, then lays ground tiles, backgrounds, buildings and obstacles according
 * to gameSort and the current entry of en_StageList. Every map tile is 20 units wide, so a stage
 * is it_MapCount * 20 long, and run-wide positions are made stage-local by subtracting
 * it_CurrentStage times that length. It ends by setting night lighting and the camera limit, then
 * either plays the next-stage-out animation after one second or starts the tutorial or the
 * StageLevel coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public partial class GoToWorkManager : MonoBehaviour
{
    /// <summary>
    /// Started as a coroutine; its only yield is the one-second wait in the bl_Start branch, so
    /// everything before that wait runs in a single frame.
    /// </summary>
    private System.Collections.IEnumerator MakeStage()
    {
        // The player and the other units are repositioned before any stage object is built; the
        // enemy array and dracula are skipped when null, but the array's elements are not
        // null-checked.
        userControl.ChangeMapPos(0);
        if (EnermyControlList != null)
        {
            for (int i = 0; i < EnermyControlList.Length; ++i)
            {
                EnermyControlList[i].ChangeMapPos();
            }
        }
        if (draculaControl != null)
        {
            draculaControl.ChangeMapPos();
        }
        UserMapPos();
        // Only the FallingRock stage turns on rock crashing for the player, restarts
        // fl_BeforeRockPos at 0 and shows rt_MapEnermy; every other stage hides rt_MapEnermy.
        if (en_StageList[it_CurrentStage] == Params.Stage.FallingRock)
        {
            userControl.setRockCrash(true);
            fl_BeforeRockPos = 0;
            rt_MapEnermy.gameObject.SetActive(true);
        }
        else
        {
            rt_MapEnermy.gameObject.SetActive(false);
        }
        // RemoveAll runs before any Instantiate below, so nothing this method creates can be among
        // what it clears.
        RemoveAll();

        if (gameSort == Params.GameSort.StageMode || gameSort == Params.GameSort.Boss)
        {
            // Time machines are spaced along the whole run, and stage n owns the half-open range
            // [n*len, (n+1)*len). With it_MapCount 10 (len 200), stage 1 takes positions 200 up to
            // 399.9, and a machine at 250 is placed at local x 50. The position and the remaining
            // count are fields, so whatever is left over carries into the next stage.
            while (fl_TimeMachineXPos >= it_CurrentStage * stageData.it_MapCount * 20f && fl_TimeMachineXPos < (it_CurrentStage + 1) * stageData.it_MapCount * 20f && stageData.it_TimeMachineCount > 0)
            {
                GameObject go = Instantiate(oj_TimeMachine, tf_Items) as GameObject;
                go.GetComponent<TimeMachineControl>().setData(it_CurrentStage, fl_TimeMachineXPos - (it_CurrentStage * stageData.it_MapCount * 20f), 1, delegate (int it_Index, GameObject go_This)
                {
                    it_TimeMachineCount += 1;
                    fl_Time += 10f;
                });
                stageData.it_TimeMachineCount -= 1;
                fl_TimeMachineXPos += stageData.fl_TimeMachineGap;
            } //시간머신
            // In the tutorial, one manhole item at local x 35 replaces everything in the else
            // branch: the random boxes, the get-items, the bonuses, the tunnel, the pigeon and the
            // area choice.
            if (it_UserTutorialWatch == 1)
            {
                GameObject go = Instantiate(oj_Manhole, tf_Items) as GameObject;
                go.GetComponent<ManholeControl>().setManholeSort(ManholeControl.ManholeSort.Item);
                go.GetComponent<ManholeControl>().setData(35f, 1);
            }
            else
            {
                GameObject go = Instantiate(oj_RandomBox, tf_Items) as GameObject;
                // Two random boxes sit at 25% and 75% of the stage length, which is 50 and 150
                // when it_MapCount is 10. The int Random.Range excludes its upper bound, so the
                // sort is 0–3 and the lane is 0–2.
                go.GetComponent<RandomBoxControl>().setData((RandomBoxControl.RandomBoxSort)UnityEngine.Random.Range(0, 4), stageData.it_MapCount * 20f * 0.25f, UnityEngine.Random.Range(0, 3));
                go = Instantiate(oj_RandomBox, tf_Items) as GameObject;
                go.GetComponent<RandomBoxControl>().setData((RandomBoxControl.RandomBoxSort)UnityEngine.Random.Range(0, 4), stageData.it_MapCount * 20f * 0.75f, UnityEngine.Random.Range(0, 3));
                // Unlike the time-machine check, both bounds here are inclusive. A get-item
                // position is converted to local x in the same way.
                for (int i = 0; i < fl_GetItemPosList.Length; ++i)
                {
                    if (fl_GetItemPosList[i] >= it_CurrentStage * stageData.it_MapCount * 20f && fl_GetItemPosList[i] <= (it_CurrentStage + 1) * stageData.it_MapCount * 20f)
                    {
                        go = Instantiate(oj_GetItem, tf_Items) as GameObject;
                        go.GetComponent<GetItemControl>().setData(fl_GetItemPosList[i] - (it_CurrentStage * stageData.it_MapCount * 20f), UnityEngine.Random.Range(0, 3));
                    }
                }
                // No bonus is placed once bl_BonusFinish is set, and none on stage 2 of Boss mode.
                if (!bl_BonusFinish)
                {
                    if(gameSort != Params.GameSort.Boss || it_CurrentStage != 2)
                    {
                        // Boss mode stage 0 always gets two bonuses. StageMode stage 1 gets two
                        // only when Random.Range(0, 5) returns 4, which is one chance in five.
                        int it_BonusCount = 1;
                        if (gameSort == Params.GameSort.Boss && it_CurrentStage == 0)
                        {
                            it_BonusCount = 2;
                        }
                        else if (gameSort == Params.GameSort.StageMode && it_CurrentStage == 1)
                        {
                            it_BonusCount = UnityEngine.Random.Range(0, 5) < 4 ? 1 : 2;
                        }
                        go = Instantiate(oj_Bonus, tf_Items) as GameObject;
                        if (it_BonusCount == 1)
                        {
                            // A single bonus lands anywhere from 10 to len - 50. The float
                            // Random.Range includes its upper bound.
                            go.GetComponent<BonusControl>().setData(UnityEngine.Random.Range(10f, stageData.it_MapCount * 20f - 50f), UnityEngine.Random.Range(0, 3));
                        }
                        else
                        {
                            // With two bonuses, the first is kept in the first half of that range
                            // and the second in [half + 5, len - 30]. For len 200 this gives 10–75
                            // and 80–170, so the two never overlap.
                            go.GetComponent<BonusControl>().setData(UnityEngine.Random.Range(10f, (stageData.it_MapCount * 20f - 50f) / 2f), UnityEngine.Random.Range(0, 3));
                        }
                        if (it_BonusCount == 2)
                        {
                            go_SecondBonus = Instantiate(oj_Bonus, tf_Items) as GameObject;
                            go_SecondBonus.GetComponent<BonusControl>().setData(UnityEngine.Random.Range((stageData.it_MapCount * 20f - 50f) / 2f + 5f, stageData.it_MapCount * 20f - 30f), UnityEngine.Random.Range(0, 3));
                        }
                        else
                        {
                            // Clearing go_SecondBonus when only one bonus exists keeps an earlier
                            // stage's reference from being used for this stage.
                            go_SecondBonus = null;
                        }
                    }                    
                }
                // The tunnel and the pigeon appear only on the stage indices chosen in
                // it_TunnelMapPos and it_PigeonMapPos. Their X values are passed as they are, with
                // no stage offset subtracted.
                if (it_CurrentStage == it_TunnelMapPos)
                {
                    go = Instantiate(oj_Tunnel, tf_Items) as GameObject;
                    go.GetComponent<TunnelControl>().setData(fl_TunnelXPos, UnityEngine.Random.Range(0, 3));
                }
                if (it_CurrentStage == it_PigeonMapPos)
                {
                    go = Instantiate(oj_Pigeon, tf_Items) as GameObject;
                    go.GetComponent<PigeonControl>().setData(fl_PigeonXPos, UnityEngine.Random.Range(0, 3));
                }
                // CurrentAreaSort and areaSort are separate fields; only CurrentAreaSort is reset
                // here.
                CurrentAreaSort = Params.AreaSort.Normal;
                if (it_UserTutorialWatch != 1 && gameSort != Params.GameSort.Boss && gameSort != Params.GameSort.Versus)
                {
                    // Construction and Zoo stages pick from a copy of al_DiffAreaList that has
                    // every RushHour entry removed.
                    if (en_StageList[it_CurrentStage] == Params.Stage.Construction || en_StageList[it_CurrentStage] == Params.Stage.Zoo)
                    {
                        ArrayList al_DiffAreaListClone = new ArrayList();
                        for (int i = 0; i < al_DiffAreaList.Count; ++i)
                        {
                            if ((Params.AreaSort)al_DiffAreaList[i] != Params.AreaSort.RushHour)
                            {
                                al_DiffAreaListClone.Add((Params.AreaSort)al_DiffAreaList[i]);                                
                            }
                        }
                        areaSort = (Params.AreaSort)al_DiffAreaListClone[UnityEngine.Random.Range(0, al_DiffAreaListClone.Count)];
                    }
                    else
                    {
                        // Range(-1, Count) yields -1 through Count-1, and both -1 and 0 map to
                        // index 0. With three entries, index 0 comes up 2 times in 4 and the
                        // others 1 in 4 each.
                        int it_AreaIndex = UnityEngine.Random.Range(-1, al_DiffAreaList.Count);
                        areaSort = (Params.AreaSort)(it_AreaIndex < 1 ? al_DiffAreaList[0] : al_DiffAreaList[it_AreaIndex]);
                    }
                    // On the first stage, devilking rank 2 with EXE exactly 400 forces the Hentai
                    // area, and EXE exactly 600 forces RushHour, overriding the random choice.
                    if (it_CurrentStage == 0 && saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
                    {
                        areaSort = Params.AreaSort.Hentai;
                    }
                    if (it_CurrentStage == 0 && saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
                    {
                        areaSort = Params.AreaSort.RushHour;
                    }
                    if (areaSort != Params.AreaSort.Normal)
                    {
                        // A special area starts between half the stage and 40 units before its
                        // end. The integer division it_MapCount / 2 truncates, so 11 maps give a
                        // 100–180 range. Obstacle placement below treats [fl_AreaPos, fl_AreaPos +
                        // 40] as the area.
                        fl_AreaPos = UnityEngine.Random.Range(stageData.it_MapCount / 2 * 20f, stageData.it_MapCount * 20f - 40f);
                        // Only Hentai and RushHour set warning text, through Language.getWord with
                        // scene-keyed strings.
                        switch (areaSort)
                        {
                            case Params.AreaSort.Hentai:
                                tx_AreaWarning.text = Language.getWord(Language.Scene.GoToWork, "변태 출몰 지역");
                                break;
                            case Params.AreaSort.RushHour:
                                tx_AreaWarning.text = Language.getWord(Language.Scene.GoToWork, "인구 밀집 지역");
                                break;
                        }
                    }
                }
                else
                {
                    areaSort = Params.AreaSort.Normal;
                }
            }
        }        

        // In AngelCom mode, every difficulty that is a multiple of 5 is a boss stage.
        if (gameSort == Params.GameSort.AngelCom)
        {
            if (stageData.it_Difficulty % 5 == 0)
            {
                bl_BossStageStart = false;
                go_Paper.SetActive(false);
                go_Wind.SetActive(false);
                rt_Wind.gameObject.SetActive(false);
                // The string form of StopCoroutine matches the StartCoroutine("WindControl") call
                // used elsewhere in this method.
                StopCoroutine("WindControl");
                // it_MapCount + 1 tiles are laid so the ground reaches one tile past the stage end
                // at len.
                for (int i = 0; i < stageData.it_MapCount + 1; ++i)
                {
                    GameObject go = Instantiate(oj_AngelBossHallway, tf_Grounds) as GameObject;
                    go.transform.localPosition = new Vector3(i * 20f, 0, 7.3f);
                }
                go_AngelBackground.SetActive(true);
                Params.Boss en_BossSort = Params.Boss.AngelTurtle;
                // (difficulty / 5) % 3 picks the boss. Difficulty 5 gives 1 (AngelTurtle), 10
                // gives 2 (AngelBeelzebub) and 15 gives 0 (AngelGuardian).
                if (((int)stageData.it_Difficulty / 5) % 3 == 1)
                {
                    en_BossSort = Params.Boss.AngelTurtle;
                }
                else if (((int)stageData.it_Difficulty / 5) % 3 == 2)
                {
                    en_BossSort = Params.Boss.AngelBeelzebub;
                }
                else if (((int)stageData.it_Difficulty / 5) % 3 == 0)
                {
                    en_BossSort = Params.Boss.AngelGuardian;
                }
                GameObject go_Boss = (GameObject)Instantiate(Resources.Load(Params.getBossPath(en_BossSort)), tf_Units);
                bossControl = go_Boss.GetComponent<BossControl>();
                // The boss is given it_BossHP and tf_Projectile. Its two callbacks send trigger
                // strings to CameraControl and UIControl.
                bossControl.setData(false, en_BossSort, it_BossHP, 20f, 20f, true, tf_Projectile, delegate (string st_Trigger)
                {
                    CameraControl(st_Trigger);
                }, delegate (string st_Trigger)
                {
                    UIControl(st_Trigger);
                }, null);
                im_BossHPImage.sprite = (Sprite)Resources.Load(Params.getBossHPPath(en_BossSort), typeof(Sprite));
            }
            else
            {
                // After a boss stage, the leftover boss is destroyed and the map HP animator gets
                // its "Initial" trigger.
                if (bossControl != null)
                {
                    GameObject.Destroy(bossControl.gameObject);
                    bossControl = null;
                    am_MapHP.SetTrigger("Initial");
                }
                // The same (difficulty / 5) % 3 value picks the theme. Theme 1 shows paper and
                // theme 2 starts the wind coroutine.
                int it_AngelIndex = ((int)stageData.it_Difficulty / 5) % 3;
                go_Paper.SetActive(it_AngelIndex == 1);
                if (it_AngelIndex == 2)
                {
                    go_Wind.SetActive(true);
                    rt_Wind.gameObject.SetActive(true);
                    StartCoroutine("WindControl");
                }
                for (int i = 0; i < stageData.it_MapCount + 1; ++i)
                {
                    // Themes 0 and 2 use hallway prefabs 0–1, and theme 1 uses prefabs 2–3, so
                    // oj_AngelHallwayList needs at least four entries.
                    GameObject go = Instantiate(oj_AngelHallwayList[UnityEngine.Random.Range((it_AngelIndex % 2) * 2, ((it_AngelIndex % 2) + 1) * 2)], tf_Grounds) as GameObject;
                    go.transform.localPosition = new Vector3(i * 20f, 0, 7.3f);
                }
                go_AngelBackground.SetActive(false);
                float perPos = -10f;
                int it_BuildingLayer = 0;
                // Objects are laid from x = -10 until the cursor passes len + 10.
                while (perPos < 20f * (stageData.it_MapCount + 0.5f))
                {
                    float it_Gap = (float)UnityEngine.Random.Range(2, 4);
                    int it_ObjectIndex = UnityEngine.Random.Range(0, 4);
                    // Indices 0–2 are shared by all themes; a roll of 3 becomes 3, 4 or 5 by
                    // theme, so the last slot is theme-specific.
                    if (it_ObjectIndex == 3)
                    {
                        if (it_AngelIndex == 0)
                        {
                            it_ObjectIndex = 3;
                        }
                        else if (it_AngelIndex == 1)
                        {
                            it_ObjectIndex = 4;
                        }
                        else if (it_AngelIndex == 2)
                        {
                            it_ObjectIndex = 5;
                        }
                    }
                    GameObject go = Instantiate(oj_AngelComObjectList[it_ObjectIndex], tf_Buildings) as GameObject;
                    // Each object is centred half its listed size plus a 2–3 unit gap past the
                    // cursor. The cursor then advances by the object's scale X, half its size and
                    // the gap.
                    go.transform.localPosition = new Vector3(perPos + (Params.fl_AngleComObjectSizeList[it_ObjectIndex] / 2f) + it_Gap, 0f, 9.8f);
                    perPos += (go.transform.localScale.x + (Params.fl_AngleComObjectSizeList[it_ObjectIndex] / 2f)) + it_Gap;
                    // Each later object gets a lower sortingOrder, so it is drawn behind the
                    // earlier ones where they overlap.
                    go.transform.GetComponent<SpriteRenderer>().sortingOrder = -it_BuildingLayer;
                    it_BuildingLayer++;
                }
            }
            fl_CameraFinishXPos = stageData.it_MapCount * 20f - 3.5f;
        }
        else
        {
            // School, FallingRock, Construction and Zoo are road stages; Boss mode stage 2 on them
            // becomes the boss arena.
            if (en_StageList[it_CurrentStage] == Params.Stage.School || en_StageList[it_CurrentStage] == Params.Stage.FallingRock || en_StageList[it_CurrentStage] == Params.Stage.Construction || en_StageList[it_CurrentStage] == Params.Stage.Zoo)
            {
                if (gameSort == Params.GameSort.Boss && it_CurrentStage == 2)
                {
                    // Rain and wind effects are stopped and the wind speed is zeroed for the
                    // arena.
                    if (weatherSort == Params.WeatherSort.Rain)
                    {
                        go_Rain.SetActive(false);
                        StopCoroutine("RainCircleControl");
                    }
                    else if (weatherSort == Params.WeatherSort.Wind)
                    {
                        go_Wind.SetActive(false);
                        rt_Wind.gameObject.SetActive(false);
                        StopCoroutine("WindControl");
                        fl_WindSpeed = 0f;
                    }
                    bl_BossStageStart = false;
                    // bossControl is reactivated here rather than created, so it must already
                    // exist.
                    bossControl.gameObject.SetActive(true);
                    // Only two street tiles and backgrounds, at x 0 and 20, are laid in front of
                    // the arena.
                    for (int i = 0; i < 2; ++i)
                    {
                        GameObject go = Instantiate(oj_SideWalk, tf_Grounds) as GameObject;
                        go.transform.localPosition = new Vector3(i * 20f, 0, 7.3f);
                        GameObject go2 = Instantiate(oj_Background, tf_Backgrounds) as GameObject;
                        go2.transform.localPosition = new Vector3(i * 20f, 0, 7.3f);
                    }

                    float fl_PerPos = -10f;
                    int it_Layer = 0;
                    int it_Index = -1;
                    // Street buildings fill up to 20 * 3.5 = 70 units.
                    while (fl_PerPos < 20f * (3 + 0.5f))
                    {
                        // Every index except the previous one is a candidate, so the same building
                        // never appears twice in a row. The first pass starts from -1, so all
                        // indices qualify.
                        ArrayList al_NewIndexList = new ArrayList();
                        for (int i = 0; i < oj_BuildingList.Length; ++i)
                        {
                            if (i != it_Index)
                            {
                                al_NewIndexList.Add(i);
                            }
                        }
                        it_Index = (int)al_NewIndexList[UnityEngine.Random.Range(0, al_NewIndexList.Count)];
                        float[] fl_BuildingSizeList = null;
                        if (roadSort == Params.RoadSort.Country)
                        {
                            fl_BuildingSizeList = Params.fl_CountryBuildingSizeList;
                        }
                        else
                        {
                            fl_BuildingSizeList = Params.fl_BuildingSizeList;
                        }
                        GameObject go = Instantiate(oj_BuildingList[it_Index], tf_Buildings) as GameObject;
                        // The building's centre is the cursor plus half its size, and the next
                        // cursor is its right edge minus 1, so neighbours overlap by one unit.
                        // With cursor -10 and size 12, the centre is -4 and the next cursor is 1.
                        go.transform.localPosition = new Vector3(fl_PerPos + (fl_BuildingSizeList[it_Index] / 2f) + (gameSort == Params.GameSort.Versus ? UnityEngine.Random.Range(3f, 5f) : 0f), 0f, 9.3f);
                        fl_PerPos = go.transform.localPosition.x + (fl_BuildingSizeList[it_Index] / 2f) - 1f;
                        go.transform.GetComponent<SpriteRenderer>().sortingOrder = -it_Layer;
                        it_Layer += 1;
                    }    
                    // The arena floor has its own tile set under tf_BossGrounds and spans the full
                    // stage.
                    for (int i = 0; i < stageData.it_MapCount + 1; ++i)
                    {
                        GameObject go = Instantiate(oj_BossSideWalk, tf_BossGrounds) as GameObject;
                        go.transform.localPosition = new Vector3(i * 20f, 0f, 7.3f);
                    }

                    fl_PerPos = -10f;
                    it_Layer = 0;
                    it_Index = -1;
                    while (fl_PerPos < 20f * (stageData.it_MapCount + 0.5f))
                    {
                        ArrayList al_NewIndexList = new ArrayList();
                        for (int i = 0; i < oj_BossBuildingList.Length; ++i)
                        {
                            if (i != it_Index)
                            {
                                al_NewIndexList.Add(i);
                            }
                        }
                        it_Index = (int)al_NewIndexList[UnityEngine.Random.Range(0, al_NewIndexList.Count)];
                        int it_Gap = UnityEngine.Random.Range(2, 4);
                        GameObject go = Instantiate(oj_BossBuildingList[it_Index], tf_BossBuildings) as GameObject;
                        // Arena buildings are offset by their full listed size plus an integer gap
                        // of 2 or 3. The cursor advances by scale X, that size and the gap.
                        go.transform.localPosition = new Vector3(fl_PerPos + (Params.fl_BossBuildingSizeList[it_Index]) + it_Gap, 0, 9.3f);
                        fl_PerPos += (go.transform.localScale.x + (Params.fl_BossBuildingSizeList[it_Index])) + it_Gap;
                        go.transform.GetComponent<SpriteRenderer>().sortingOrder = -it_Layer;
                        it_Layer += 1;
                    } //건물
                }
                else
                {
                    if (weatherSort == Params.WeatherSort.Rain)
                    {
                        go_Rain.SetActive(true);
                        StartCoroutine("RainCircleControl");
                    }
                    // FallingRock gets -1, so no ground tile matches and there is no crosswalk.
                    // Other stages pick tile 1 to it_MapCount-1, never the first or the last.
                    int it_CrossWalkMapIndex = en_StageList[it_CurrentStage] == Params.Stage.FallingRock ? -1 : UnityEngine.Random.Range(1, stageData.it_MapCount);
                    int it_Construction = stageData.it_ConstructionCount;
                    int it_Cat = stageData.it_CatCount;
                    if (gameSort == Params.GameSort.Versus)
                    {
                        for (int i = 0; i < stageData.it_MapCount + 1; ++i)
                        {
                            GameObject go = Instantiate(oj_MonsterGroup, tf_MonsterGroups) as GameObject;
                            // Each monster group gets a random animator trigger named "0", "1" or
                            // "2", and groups are spaced 15 units apart.
                            go.GetComponent<Animator>().SetTrigger(UnityEngine.Random.Range(0, 3) + "");
                            go.transform.localPosition = new Vector3(i * 15f, 0, 9f);
                        }
                    }
                    else if (gameSort == Params.GameSort.StageMode || gameSort == Params.GameSort.Boss)
                    {
                        // A subway exit is placed at the start when the previous stage was SubWay.
                        if (it_CurrentStage > 0 && en_StageList[it_CurrentStage - 1] == Params.Stage.SubWay)
                        {
                            GameObject go = Instantiate(oj_SubwayOut, tf_Buildings) as GameObject;
                            go.transform.localPosition = new Vector3(-2.4f, go.transform.localPosition.y, go.transform.localPosition.z);
                        }
                        // Stage 2 and the tutorial end at the company entrance. Otherwise a subway
                        // entrance follows when the next stage is SubWay.
                        if (it_CurrentStage == 2 || it_UserTutorialWatch == 1)
                        {
                            GameObject go = Instantiate(oj_BBCompanyIn, tf_Buildings) as GameObject;
                            go.transform.localPosition = new Vector3(stageData.it_MapCount * 20f + 1.2f, go.transform.localPosition.y, go.transform.localPosition.z);
                        }
                        else if (it_CurrentStage < en_StageList.Length - 1)
                        {
                            if (en_StageList[it_CurrentStage + 1] == Params.Stage.SubWay)
                            {
                                GameObject go = Instantiate(oj_SubwayIn, tf_Buildings) as GameObject;
                                go.transform.localPosition = new Vector3(stageData.it_MapCount * 20f + 2f, go.transform.localPosition.y, go.transform.localPosition.z);
                            }
                        }
                        if(en_StageList[it_CurrentStage] == Params.Stage.FallingRock && en_StageList[it_CurrentStage] == Params.Stage.Construction)
                        {
                            it_CrossWalkMapIndex = stageData.it_MapCount;
                            it_Construction = 0;
                            it_Cat = 0;
                        }
                    }
                    ArrayList al_ConstructionPosList = new ArrayList();
                    if (it_Construction > 0)
                    {
                        // Construction obstacles need devilking rank -1 or above 3, or rank 3 with
                        // at least 200 EXE.
                        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 3 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE >= 200))
                        {
                            for (int i = 0; i < it_Construction; ++i)
                            {
                                // Obstacle i is drawn from its own slice [(i+1)/(n+1),
                                // (i+2)/(n+1)], so positions rise with i. For n = 2 the slices are
                                // [1/3, 2/3] and [2/3, 1].
                                float fl_Per = UnityEngine.Random.Range((i + 1) / (it_Construction + 1f), (i + 2) / (it_Construction + 1f));
                                // The fraction is scaled over (it_MapCount - 3) * 20. Values at or
                                // past the crosswalk's share get 40 added to jump it. With
                                // it_MapCount 10 and the crosswalk on tile 4, the threshold is
                                // 3/7; 0.3 maps to 42, and 0.5 maps to 70 + 40 = 110. With no
                                // crosswalk, the threshold is negative and 40 is always added.
                                float fl_Pos = fl_Per < (it_CrossWalkMapIndex - 1) / (stageData.it_MapCount - 3f) ? (stageData.it_MapCount - 3f) * 20f * fl_Per : (stageData.it_MapCount - 3f) * 20f * fl_Per + 40f;
                                // Obstacles that would fall inside the 40-unit special area are
                                // dropped and not moved.
                                if (areaSort == Params.AreaSort.Normal || (areaSort != Params.AreaSort.Normal && (fl_Pos < fl_AreaPos || fl_Pos > (fl_AreaPos + 40f))))
                                {
                                    GameObject go = Instantiate(oj_ConstructionObstacle, tf_Obstacles) as GameObject;
                                    go.transform.localPosition = new Vector3(fl_Pos, 0.01f, Params.fl_ConstructionObstacleZPosList[UnityEngine.Random.Range(0, 3)]);
                                    // The positions are kept in ascending order for the
                                    // construction backdrops placed among the buildings below.
                                    al_ConstructionPosList.Add(fl_Pos);
                                    // Only the first obstacle ever seen is recorded, since the
                                    // field is set only while it is null.
                                    if (tf_FirstConstructionObstacle == null)
                                    {
                                        tf_FirstConstructionObstacle = go.transform;
                                    }
                                }
                            }
                        }
                    } //공사장 배치
                    if (it_Cat > 0)
                    {
                        // Cats use the same rank rule but need 400 EXE at rank 3, and their
                        // positions are computed in the same way as the construction obstacles.
                        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || saveData.getUserDevilkingData().it_UserDevilkingRank > 3 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE >= 400))
                        {
                            for (int i = 0; i < it_Cat; ++i)
                            {
                                float fl_Per = UnityEngine.Random.Range((i + 1) / (it_Cat + 1f), (i + 2) / (it_Cat + 1f));
                                float fl_Pos = fl_Per < (it_CrossWalkMapIndex - 1) / (stageData.it_MapCount - 3f) ? (stageData.it_MapCount - 3f) * 20f * fl_Per : (stageData.it_MapCount - 3f) * 20f * fl_Per + 40f;
                                if (areaSort == Params.AreaSort.Normal || (areaSort != Params.AreaSort.Normal && (fl_Pos < fl_AreaPos || fl_Pos > (fl_AreaPos + 40f))))
                                {
                                    GameObject go = Instantiate(oj_CatObstacle, tf_Obstacles) as GameObject;
                                    // The position goes to the CatObstacleControl on the first
                                    // child; the instantiated root is not moved here.
                                    go.transform.GetChild(0).GetComponent<CatObstacleControl>().setData(fl_Pos);
                                    if (tf_FirstCat == null)
                                    {
                                        tf_FirstCat = go.transform;
                                    }
                                }
                            }
                        }
                    }
                    for (int i = 0; i < stageData.it_MapCount + 1; ++i)
                    {
                        GameObject go;
                        if (i == it_CrossWalkMapIndex)
                        {
                            go = Instantiate(oj_CrossWalk, tf_Grounds) as GameObject;
                        }
                        else if (en_StageList[it_CurrentStage] == Params.Stage.FallingRock)
                        {
                            go = Instantiate(oj_SideWalk2, tf_Grounds) as GameObject;
                        }
                        else
                        {
                            go = Instantiate(oj_SideWalk, tf_Grounds) as GameObject;
                        }
                        go.transform.localPosition = new Vector3(i * 20f, 0, 7.3f);
                        // Backgrounds cover only the first (it_MapCount + 1) / 2 + 1 tiles. For
                        // it_MapCount 10 that is tiles 0–5.
                        if (i < (stageData.it_MapCount + 1) / 2 + 1)
                        {
                            GameObject go2 = Instantiate(oj_Background, tf_Backgrounds) as GameObject;
                            go2.transform.localPosition = new Vector3(i * 20f, 0, 7.3f);
                        }
                    } //도로, 보도블록
                    float perPos = -10f;
                    int it_BuildingLayer = 0;
                    int it_Index = -1;
                    int it_ConstructionIndex = 0;
                    float[] fl_BuildingSizeList = null;
                    if (roadSort == Params.RoadSort.Country)
                    {
                        fl_BuildingSizeList = Params.fl_CountryBuildingSizeList;
                    }
                    else
                    {
                        fl_BuildingSizeList = Params.fl_BuildingSizeList;
                    }
                    while (perPos < 20f * (stageData.it_MapCount + 0.5f))
                    {
                        ArrayList al_NewIndexList = new ArrayList();
                        for (int i = 0; i < oj_BuildingList.Length; ++i)
                        {
                            if (i != it_Index)
                            {
                                al_NewIndexList.Add(i);
                            }
                        }
                        it_Index = (int)al_NewIndexList[UnityEngine.Random.Range(0, al_NewIndexList.Count)];
                        // This runs when the chosen building would overlap the crosswalk span
                        // [20*(c-0.5), 20*(c+0.5)]. With c = 4 that span is 70–90, so at cursor 62
                        // any size above 8 overlaps. With c = -1 the span lies left of -10, so the
                        // check never fires.
                        if (perPos + fl_BuildingSizeList[it_Index] > 20f * (it_CrossWalkMapIndex - 0.5f) && perPos < 20f * (it_CrossWalkMapIndex + 0.5f))
                        {
                            bool bl_Pass = false;
                            // The scan takes the first other building that still ends before the
                            // crosswalk, allowing 5 more units in Versus. When none fits, the
                            // cursor jumps past the crosswalk.
                            for (int i = 0; i < fl_BuildingSizeList.Length; ++i)
                            {
                                if (perPos + fl_BuildingSizeList[i] + (gameSort == Params.GameSort.Versus ? 5f : 0f) <= 20f * (it_CrossWalkMapIndex - 0.5f) && it_Index != i)
                                {
                                    bl_Pass = true;
                                    it_Index = i;
                                    break;
                                }
                            }
                            if (!bl_Pass)
                            {
                                perPos = 20f * (it_CrossWalkMapIndex + 0.5f);
                            }   
                        }                        
                        GameObject go = Instantiate(oj_BuildingList[it_Index], tf_Buildings) as GameObject;
                        // Versus adds a random 3–5 unit spacing; the right edge minus 1 becomes
                        // the next cursor.
                        go.transform.localPosition = new Vector3(perPos + (fl_BuildingSizeList[it_Index] / 2f) + (gameSort == Params.GameSort.Versus ? UnityEngine.Random.Range(3f, 5f) : 0f), 0f, 9.3f);
                        perPos = go.transform.localPosition.x + (fl_BuildingSizeList[it_Index] / 2f) - 1f;
                        go.transform.GetComponent<SpriteRenderer>().sortingOrder = - it_BuildingLayer;
                        it_BuildingLayer += 1;
                        // A 14.9-wide construction backdrop is inserted on Normal roads when the
                        // next recorded obstacle position lies within [cursor, cursor + 14.9].
                        // Each recorded position is used at most once, in order.
                        if (roadSort == Params.RoadSort.Normal && it_Construction > 0 && it_ConstructionIndex < al_ConstructionPosList.Count && (float)al_ConstructionPosList[it_ConstructionIndex] >= perPos && (float)al_ConstructionPosList[it_ConstructionIndex] <= perPos + 14.9f)
                        {
                            GameObject go2 = Instantiate(oj_Construction, tf_Buildings) as GameObject;
                            go2.transform.localPosition = new Vector3(perPos + (14.9f / 2f) + (gameSort == Params.GameSort.Versus ? UnityEngine.Random.Range(2f, 5f) : 0f), 0f, 9.3f);
                            perPos = go2.transform.localPosition.x + (14.9f / 2f) - 1f;
                            go2.transform.GetComponent<SpriteRenderer>().sortingOrder = -it_BuildingLayer;
                            it_BuildingLayer += 1;
                            it_ConstructionIndex += 1;
                        }
                    }
                }                
            }
            else if (en_StageList[it_CurrentStage] == Params.Stage.SubWay)
            {
                if (weatherSort == Params.WeatherSort.Rain)
                {
                    go_Rain.SetActive(false);
                    StopCoroutine("RainCircleControl");
                }
                // After the barrier is parented to tf_Buildings, its local X is set to 2.5 past
                // the stage end; its local Y and Z are left as they are.
                GameObject go2 = Instantiate(oj_TicketBarrier) as GameObject;
                go2.transform.SetParent(tf_Buildings);
                go2.transform.localPosition = new Vector3(stageData.it_MapCount * 20f + 2.5f, go2.transform.localPosition.y, go2.transform.localPosition.z);
                for (int i = 0; i < stageData.it_MapCount + 1; ++i)
                {
                    GameObject go = Instantiate(oj_SubwayWalk, tf_Grounds) as GameObject;
                    go.transform.localPosition = new Vector3(i * 20f, 0, 7.3f);
                }
                // Columns stand every 17 units from x 17 while i < len / 17. With len 200 that is
                // columns 1–11, from 17 to 187.
                for (int i = 1; i < stageData.it_MapCount * 20f / 17; ++i)
                {
                    GameObject go = Instantiate(oj_Column, tf_Obstacles) as GameObject;
                    int it_Index = UnityEngine.Random.Range(0, 3);
                    // The random lane chooses both the Z position (0.3 in front of the lane's Z)
                    // and the matching "Line" sorting layer.
                    go.transform.localPosition = new Vector3(i * 17f, 0f, Params.fl_ZPosList[it_Index] - 0.3f);
                    go.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Index;
                    go.GetComponent<SpriteRenderer>().sortingOrder = 500;
                }
            }
        }
        // At night, road stages turn the sun off and the night light on. The subway keeps the sun
        // and has no night light even at night.
        SunLight.gameObject.SetActive(!(bl_Night && en_StageList[it_CurrentStage] != Params.Stage.SubWay));
        tf_NightLight.gameObject.SetActive(bl_Night && en_StageList[it_CurrentStage] != Params.Stage.SubWay);
        if (bl_Night)
        {
            // The three night-light children are reset to x 0, 20 and 40.
            tf_NightLight.GetChild(0).localPosition = new Vector3(0f, tf_NightLight.GetChild(0).localPosition.y, tf_NightLight.GetChild(0).localPosition.z);
            tf_NightLight.GetChild(1).localPosition = new Vector3(20f, tf_NightLight.GetChild(1).localPosition.y, tf_NightLight.GetChild(1).localPosition.z);
            tf_NightLight.GetChild(2).localPosition = new Vector3(40f, tf_NightLight.GetChild(2).localPosition.y, tf_NightLight.GetChild(2).localPosition.z);
        }

        // The camera finish point is 3.5 units before the stage end.
        fl_CameraFinishXPos = stageData.it_MapCount * 20f - 3.5f;
        // bl_Start marks a stage change during a run rather than the first build.
        if (bl_Start)
        {
            // A nonzero fl_NextMonholeXPos carries a run-wide manhole into this stage, converted
            // to local X, on a random lane.
            if (fl_NextMonholeXPos != 0)
            {
                GameObject go = Instantiate(oj_Manhole, tf_Items) as GameObject;
                go.GetComponent<ManholeControl>().setData(fl_NextMonholeXPos - (it_CurrentStage * stageData.it_MapCount * 20f), UnityEngine.Random.Range(0, Params.fl_ZPosList.Length));
            }
            CameraControl();
            // The out animation starts one second after the stage is built. An AngelCom boss stage
            // uses its own trigger.
            yield return new WaitForSeconds(1f);
            if (gameSort == Params.GameSort.AngelCom && stageData.it_Difficulty % 5 == 0)
            {
                am_NextStage.SetTrigger("AngelNextStageOut");                
            }
            else
            {
                am_NextStage.SetTrigger("NextStageOut");                
            }
        }
        else
        {
            CameraControl();
            // On the first build, the tutorial starts the BGM and enables fever and skill but not
            // moving up or down. Otherwise the StageLevel coroutine starts.
            if (it_UserTutorialWatch == 1)
            {
                audioControl.PlayBGM(Params.AudioClip.Play);
                Tutorial1Person();
                setEnableFever(true);
                setEnableSkill(true);
                setEnableMoveUp(false);
                setEnableMoveDown(false);
            }
            else
            {
                StartCoroutine("StageLevel");
            }            
        }
        // The loading screen is hidden last. On a stage change this happens after the one-second
        // wait, and on the first build in the same frame.
        if (go_Loading.activeSelf)
        {
            go_Loading.SetActive(false);
        }
    }
}
