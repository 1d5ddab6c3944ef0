/*
 * Drives the per-frame camera follow and the progress map UI for a run, and tears down spawned
 * level content. CameraControl() places the camera 2.8 units ahead of the user and clamps it
 * according to the game mode, then moves the backgrounds and lane indicators to match.
 * UserMapPos() turns the user's and enemies' x positions into progress-bar fills and marker
 * offsets. RemoveAll() destroys everything under the content containers and drops cached
 * references so a stage can be rebuilt. Both per-frame methods read shared state such as gameSort,
 * it_CurrentStage, stageData and userControl, so that state must be set before they run.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GoToWorkManager : MonoBehaviour
{     
    private void CameraControl()
    {        
        // The camera leads the user by 2.8 units; the lane indicator uses this unclamped value
        // because it is placed before any clamping below.
        float fl_CameraXPos = go_User.transform.localPosition.x + 2.8f;
        go_LineIndicatorUser.transform.position = new Vector3(fl_CameraXPos, 0.01f, Params.fl_ZPosList[userControl.getZPos()]);

        if (gameSort == Params.GameSort.Single || gameSort == Params.GameSort.Boss)
        {
            // During bonus play the Single/Boss camera is never clamped.
            if (!bl_Bonus) 
            {
                if (gameSort == Params.GameSort.Boss && it_CurrentStage == 2)
                {
                    // In Boss mode stage 2, the camera stops 3.5 units short of the boss instead
                    // of at the finish position.
                    if (go_User.transform.localPosition.x + 2.8f > bossControl.transform.localPosition.x - 3.5f)
                    {
                        fl_CameraXPos = bossControl.transform.localPosition.x - 3.5f;
                    }
                }
                else if (go_User.transform.localPosition.x + 2.8f > fl_CameraFinishXPos)
                {
                    fl_CameraXPos = fl_CameraFinishXPos;
                }
            }
        }
        else if (gameSort == Params.GameSort.Versus)
        {      
            // Versus caps the camera at the next multiple of 100 minus 3.5; at x=250 the cap is
            // 296.5, so from x=293.7 the camera holds there until the user passes 300 and the cap
            // jumps to 396.5.
            if (go_User.transform.localPosition.x + 2.8f > ((int)(go_User.transform.localPosition.x / 100) + 1) * 100 - 3.5f)
            {
                fl_CameraXPos = ((int)(go_User.transform.localPosition.x / 100) + 1) * 100 - 3.5f;
            }
        }
        else if (gameSort == Params.GameSort.AngelCom)
        {
            // The finish clamp takes priority; the boss clamp applies only when the difficulty is
            // a multiple of 5 and the finish has not been reached.
            if (go_User.transform.localPosition.x + 2.8f > fl_CameraFinishXPos)
            {
                fl_CameraXPos = fl_CameraFinishXPos;
            }
            else if ((stageData.it_Difficulty % 5) == 0)
            {
                if (go_User.transform.localPosition.x + 2.8f > bossControl.transform.localPosition.x - 3.5f)
                {
                    fl_CameraXPos = bossControl.transform.localPosition.x - 3.5f;
                }
            }
        }

        go_Camera.transform.position = new Vector3(fl_CameraXPos, go_Camera.transform.position.y, go_Camera.transform.position.z);
        // Backgrounds move at half the camera's x, giving a parallax effect.
        tf_Backgrounds.position = new Vector3(fl_CameraXPos / 2, 0, 0);
        // Lane lists are indexed by the user's current z lane, so the indicator's depth and
        // thickness follow lane changes.
        tf_LineIndicator2.localPosition = new Vector3(fl_CameraXPos, 0.005f, Params.fl_IndicatorZposList[userControl.getZPos()]);
        tf_LineIndicator2.localScale = new Vector3(1.5f, Params.fl_IndicatorScaleList[userControl.getZPos()], 1);
    }

    public void CameraControl(string st_Trigger)
    {
        // Fires a trigger on this object's Animator and does not touch the per-frame follow above.
        GetComponent<Animator>().SetTrigger(st_Trigger);
    }

    private void UIControl(string st_Trigger)
    {
        // Only "BossHP" is handled; any other trigger does nothing.
        if (st_Trigger == "BossHP")
        {
            // The fill is current boss HP over it_BossHP, so 30 of 120 gives 0.25.
            im_BossHPGage.fillAmount = (float)bossControl.getBossHP() / (float)it_BossHP;
        }
    }

    private void RemoveChild(Transform tf_Target)
    {
        // Unity defers Destroy to the end of the frame, so childCount stays constant and the index
        // loop visits every child.
        for (int i = 0; i < tf_Target.childCount; i++)
        {
            Destroy(tf_Target.GetChild(i).gameObject);
        }
    }

    private void RemoveAll()
    {
        pc_Before = null;
        pc_Bulldozer = null;
        pc_OddPeople = null;
        pc_Animal = null;
        mc_Before = null;
        // Stopping by name only affects a coroutine that was started with the string overload of
        // StartCoroutine.
        StopCoroutine("MakeSmallCar");

        RemoveChild(tf_Backgrounds);
        // CameraControl shifts this container for parallax, so it is reset to the origin for the
        // next stage.
        tf_Backgrounds.position = new Vector3(0, 0, 0);
        RemoveChild(tf_Buildings);        
        RemoveChild(tf_Cars);
        RemoveChild(tf_Characters);
        al_RainCirclePoolList = new ArrayList();
        RemoveChild(tf_Foregrounds);
        RemoveChild(tf_Grounds);
        RemoveChild(tf_Obstacles);
        RemoveChild(tf_Items);
        RemoveChild(tf_Colleagues);
        RemoveChild(tf_BossGrounds);
        RemoveChild(tf_BossBuildings);        
        al_TimeMachineList.Clear();

        // Forces a full garbage collection after references to the destroyed content are released.
        System.GC.Collect();
    }

    private void UserMapPos()
    {
        if (gameSort == Params.GameSort.Single || gameSort == Params.GameSort.Boss)
        {
            // In falling-rock stages the enemy marker tracks fl_BeforeRockPos on the same scale as
            // the user.
            if (en_StageList[it_CurrentStage] == Params.Stage.FallingRock)
            {
                rt_MapEnermy.anchoredPosition = new Vector3((fl_BeforeRockPos + it_CurrentStage * stageData.it_MapCount * 20f) / (en_StageList.Length * stageData.it_MapCount * 20f) * go_Map.GetComponent<RectTransform>().rect.width, 0, 0);
            }
            // Progress counts 20 units per map across all stages; with 3 stages, it_MapCount 5 and
            // stage 1, x=50 gives (50+100)/300 = 0.5, so the marker sits at half the map width.
            rt_Map.anchoredPosition = new Vector3((userControl.getXPos() + it_CurrentStage * stageData.it_MapCount * 20f) / (en_StageList.Length * stageData.it_MapCount * 20f) * go_Map.GetComponent<RectTransform>().rect.width, 5, 0);            
            im_MapGage.fillAmount = (userControl.getXPos() + it_CurrentStage * stageData.it_MapCount * 20f) / (en_StageList.Length * stageData.it_MapCount * 20f);
                
        }
        else if (gameSort == Params.GameSort.AngelCom)
        {
            // Progress here covers the current stage only, as x over it_MapCount * 20.
            rt_Map.anchoredPosition = new Vector3(userControl.getXPos() / (stageData.it_MapCount * 20f) * go_Map.GetComponent<RectTransform>().rect.width, 5, 0);
            im_MapGage.fillAmount = userControl.getXPos() / (stageData.it_MapCount * 20f);
        }
        else if (gameSort == Params.GameSort.Versus)
        {
            float fl_MyXPos = userControl.getXPos();

            //남은 거리 계산을 위한 파라미터
            float fl_MaxXPos = fl_MyXPos;
            float fl_MinXPos = fl_MyXPos;
            // -1 and 1 are sentinels meaning no enemy found yet ahead or behind, since real ahead
            // gaps are >= 0 and real behind gaps are <= 0.
            float fl_CurrentNearUser = -1;
            int it_Near = -1;
            float fl_CurrentNearLowerUser = 1;
            int it_NearLower = -1;           

            for (int i = 0; i < EnermyControlList.Length; i++)
            {
                // Min and max span the user and every enemy, giving the range the map is drawn
                // over.
                if (EnermyControlList[i].getXPos() >= fl_MaxXPos)
                {
                    fl_MaxXPos = EnermyControlList[i].getXPos();
                }
                if (EnermyControlList[i].getXPos() <= fl_MinXPos)
                {
                    fl_MinXPos = EnermyControlList[i].getXPos();
                }
                if (EnermyControlList[i].getXPos() >= fl_MyXPos)
                {
                    if (fl_CurrentNearUser == -1 || EnermyControlList[i].getXPos() - fl_MyXPos < fl_CurrentNearUser)
                    {
                        fl_CurrentNearUser = EnermyControlList[i].getXPos() - fl_MyXPos;
                        it_Near = i; 
                        // An enemy chosen as nearest ahead skips the behind check, so one at
                        // exactly the user's x counts as ahead; if it is not the nearest, it can
                        // still be taken as behind.
                        continue;
                    }
                        
                }
                if (EnermyControlList[i].getXPos() <= fl_MyXPos)
                {
                    // Behind gaps are negative, so the larger value is the closer enemy: -2 beats
                    // -7.
                    if (fl_CurrentNearLowerUser == 1 || EnermyControlList[i].getXPos() - fl_MyXPos > fl_CurrentNearLowerUser)
                    {
                        fl_CurrentNearLowerUser = EnermyControlList[i].getXPos() - fl_MyXPos;
                        it_NearLower = i; 
                    }
                }
            }

            // On go_PVEMap, child 0 is the bar, children from 1 are enemy markers and child 5 is
            // the user's marker.
            float fl_Difference = fl_MaxXPos - fl_MinXPos;

            //Map의 Size 조정
            if (Math.Abs(fl_Difference) < 100)
            {
                // Under 100 units of spread the bar uses 8 px per unit and is centred on zero; min
                // 10 and max 60 give a 400 px bar spanning -200 to 200, and a user at 35 sits at
                // 0.
                go_PVEMap.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector3(Math.Abs(fl_Difference) * 8, 15, 0);

                //Map Gage UI Position Control
                go_PVEMap.transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector3((fl_MyXPos - fl_MinXPos) * 8 - fl_Difference * 4, 5, 0);

                for (int i = 0; i < EnermyControlList.Length; i++)
                {
                    //EnermyUI Position Control
                    go_PVEMap.transform.GetChild(1 + i).GetComponent<RectTransform>().anchoredPosition = new Vector3((EnermyControlList[i].getXPos() - fl_MinXPos) * 8 - fl_Difference * 4, 0, 0);
                }                
            }
            else
            {
                // At 100 units or more the bar is fixed at 800 px and positions are scaled to span
                // -400 to 400.
                go_PVEMap.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector3(800, 15, 0);
                //Map Gage UI Position Control
                go_PVEMap.transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector3((fl_MyXPos - fl_MinXPos) / fl_Difference * 800 - 400, 5, 0);

                for (int i = 0; i < EnermyControlList.Length; i++)
                {
                    //EnermyUI Position Control
                    go_PVEMap.transform.GetChild(1 + i).GetComponent<RectTransform>().anchoredPosition = new Vector3((EnermyControlList[i].getXPos() - fl_MinXPos) / fl_Difference * 800 - 400, 0, 0);
                }
            }
            // The text under the user's marker shows the gap to the nearest enemy behind as a
            // negative distance; with no one behind, the sentinel 1 fails this test and the text
            // is cleared.
            if (fl_CurrentNearLowerUser <= 0)
            {
                go_PVEMap.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = Util.getFloatNumber(fl_CurrentNearLowerUser, 2) + "m";
            }
            else
            {
                go_PVEMap.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = string.Empty;
            }

            // The gap ahead goes in child 1; the -1 sentinel leaves it empty.
            if (fl_CurrentNearUser >= 0)
            {
                go_PVEMap.transform.GetChild(5).GetChild(1).GetComponent<Text>().text = Util.getFloatNumber(fl_CurrentNearUser, 2) + "m";
            }
            else
            {
                go_PVEMap.transform.GetChild(5).GetChild(1).GetComponent<Text>().text = string.Empty;
            } 
        }
    }
}
