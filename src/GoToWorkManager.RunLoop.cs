/*
 * Runs the play phase of a side-scrolling run. MakeUser spawns the player character and hands
 * UserControl callbacks that change this manager's buttons, gauges, combo, bonus and tutorial
 * state. Update redraws gauges and checks taps or clicks against the move buttons each frame.
 * FixedUpdate runs the stage clock and calls the spawners chosen by game sort, stage and the
 * player's x position. The shared flag bl_Run gates most per-frame work; each first-time tutorial
 * dialog clears it and the dialog's close callback sets it again, which pauses timers and spawning
 * while the dialog is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;

using UnityEngine.Purchasing;

public partial class GoToWorkManager : MonoBehaviour {

    /// <summary>
    /// Loads the User prefab under tf_Units and stores it in go_User and userControl. setData gets
    /// eight callbacks, in order: camera trigger, skill effect, button state, crash, unit state,
    /// item pickup, bonus pickup and money pickup. On the character-change path, MakeUser calls
    /// itself, so userControl then points at the new character.
    /// </summary>
    void MakeUser () {
        go_User = Instantiate(Resources.Load("Prefabs/Users/User"), tf_Units) as GameObject;
        userControl = go_User.GetComponent<UserControl>();
        // Keeps the last camera trigger so a character change can undo a zoom-in.
        userControl.setData(this, stageData, (string st_Trigger) => {
            CameraControl(st_Trigger);
            st_CameraTrigger = st_Trigger;
            },
            (int it_SkillIdx, int it_EffectState) => {
                SkillEffect(it_SkillIdx, it_EffectState);
            }, (Params.ButtonActive buttonActive) => {
                // Button-state changes are ignored while tutorial 1 is running or while play is
                // paused.
                if(it_UserTutorialWatch == 1 || !bl_Run)
                    return;

                // Any state except HitRepeat ends a Tunnel angel obstacle and moves the next
                // obstacle position ahead by one max-speed step. Example: with x 50 and max speed
                // 8, a position of 40 becomes 58, but 60 becomes 68.
                if(buttonActive != Params.ButtonActive.HitRepeat && angelObstacleSort == Params.AngelObstacleSort.Tunnel) {
                    angelObstacleSort = Params.AngelObstacleSort.None;
                    if(fl_AngelObstaclePos < userControl.getXPos())
                        fl_AngelObstaclePos = userControl.getXPos() + userControl.getMaxSpeed();
                    else
                        fl_AngelObstaclePos += userControl.getMaxSpeed();
                }

                switch(buttonActive) {
                    // ActiveAll, InactiveAll and ActiveMoveOnly show the same widgets and differ
                    // only in which buttons are enabled. Outside bonus mode, fever appears only
                    // when the count reaches 100, and combo appears only when the gauge is
                    // positive.
                    case Params.ButtonActive.ActiveAll :
                        rt_MoveUp.gameObject.SetActive(true);
                        rt_MoveDown.gameObject.SetActive(true);

                        if(!bl_Bonus) {
                            rt_Skill.gameObject.SetActive(true);
                            if(fl_FeverCount >= 100f)
                                go_Fever.SetActive(true);
                            if(fl_ComboGage > 0f)
                                tx_Combo.gameObject.SetActive(true);
                            go_HitRepeat.SetActive(false);
                            tf_TimingGage.gameObject.SetActive(false);
                        }

                        setEnableMoveUp(true);
                        setEnableMoveDown(true);
                        setEnableSkill(true);

                        // Only for skill index 8, this resets the skill icon to the current skin's
                        // sprite and hides the mana-lack mark.
                        if(stageData.it_UserSkillIdx == 8) {
                            im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.it_UserSkillIdx, saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                            go_ManaLack.SetActive(false);
                        }
                        break;

                    case Params.ButtonActive.InactiveAll :
                        rt_MoveUp.gameObject.SetActive(true);
                        rt_MoveDown.gameObject.SetActive(true);

                        if(!bl_Bonus) {
                            rt_Skill.gameObject.SetActive(true);
                            if(fl_FeverCount >= 100f)
                                go_Fever.SetActive(true);
                            if(fl_ComboGage > 0f)
                                tx_Combo.gameObject.SetActive(true);
                            go_HitRepeat.SetActive(false);
                            tf_TimingGage.gameObject.SetActive(false);
                        }

                        setEnableMoveUp(false);
                        setEnableMoveDown(false);
                        setEnableSkill(false);
                        break;

                    case Params.ButtonActive.ActiveMoveOnly :
                        rt_MoveUp.gameObject.SetActive(true);
                        rt_MoveDown.gameObject.SetActive(true);

                        if(!bl_Bonus) {
                            rt_Skill.gameObject.SetActive(true);
                            if(fl_FeverCount >= 100f)
                                go_Fever.SetActive(true);
                            if(fl_ComboGage > 0f)
                                tx_Combo.gameObject.SetActive(true);
                            go_HitRepeat.SetActive(false);
                            tf_TimingGage.gameObject.SetActive(false);
                        }

                        setEnableMoveUp(true);
                        setEnableMoveDown(true);
                        setEnableSkill(false);
                        break;

                    // The repeated-tap state hides movement and skill and shows the tap panel.
                    // Update keeps refreshing the panel's remaining-time text while it is active.
                    case Params.ButtonActive.HitRepeat :
                        rt_MoveUp.gameObject.SetActive(false);
                        rt_MoveDown.gameObject.SetActive(false);

                        if(!bl_Bonus) {
                            rt_Skill.gameObject.SetActive(false);
                            go_Fever.SetActive(false);
                            if(fl_ComboGage > 0f)
                                tx_Combo.gameObject.SetActive(true);
                            go_HitRepeat.SetActive(true);
                            tf_TimingGage.gameObject.SetActive(false);
                        }

                        setEnableMoveUp(false);
                        setEnableMoveDown(false);
                        setEnableSkill(false);

                        // Shows the remaining skill time to two decimals between the two localized
                        // text pieces.
                        go_HitRepeat.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "<size=75><color=#FEA000>남은 시간 ") + Util.getFloatNumber(userControl.getSkillTime(), 2) + Language.getWord(Language.Scene.GoToWork, "초</color></size>\r\n화면을\r\n마구 터치!");
                        break;

                    case Params.ButtonActive.HitTiming :
                        // Shows the pigeon dialog only the first time. The PlayerPrefs key and the
                        // flag stop it from appearing again.
                        if(!bl_PigeonTutorial) {
                            bl_Run = false;
                            GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Pigeon, false, 0, () => {
                                bl_Run = true;
                                PlayerPrefs.SetInt("PigeonTutorial", 1);
                                bl_PigeonTutorial = true;
                            });
                        }
                        
                        rt_MoveUp.gameObject.SetActive(false);
                        rt_MoveDown.gameObject.SetActive(false);

                        if(!bl_Bonus) {
                            rt_Skill.gameObject.SetActive(false);
                            go_Fever.SetActive(false);
                            tx_Combo.gameObject.SetActive(false);
                            go_HitRepeat.SetActive(false);
                            tf_TimingGage.gameObject.SetActive(true);
                        }

                        setEnableMoveUp(false);
                        setEnableMoveDown(false);
                        setEnableSkill(false);
                        break;

                }
            }, (Params.CrashSort crashSort) =>  {
                // A crash resets the hit count to zero and drops the combo gauge back to the start
                // of the rank below the current one. Rank r needs a total of 5+10+...+5r, and the
                // rank is capped at 5 here.
                it_Combo = 0;

                int it_ComboRank = 0;
                int it_ComboGageSum = 0;
                // Example: a gauge of 17 reaches rank 2 with a sum of 15, because rank 3 would
                // need 30.
                while(it_ComboGageSum + (it_ComboRank + 1) * 5 <= fl_ComboGage && it_ComboRank < 5) {
                    it_ComboRank++;
                    it_ComboGageSum += it_ComboRank * 5;
                }

                // Continuing the example, 15 - 10 = 5, the start of rank 1. A gauge of 7 gives
                // rank 1 and 5 - 5 = 0, so the combo text is hidden.
                fl_ComboGage = it_ComboGageSum - it_ComboRank * 5;

                if(fl_ComboGage == 0) {
                    tx_Combo.gameObject.SetActive(false);
                    tx_Combo.text = string.Empty;
                } else {
                    // StartCoroutine is given the method name as a string, so renaming
                    // ComboTextChange would break this call without a compile error.
                    StartCoroutine("ComboTextChange");
                }

                if(crashSort == Params.CrashSort.Cat)
                    it_CatCrashCount++;
            }, (Params.UnitState unitState) => {
                // The fever effect is visible only while the unit state is Fever.
                go_FeverEffect.SetActive(unitState == Params.UnitState.Fever);
            }, () => {
                // Each item pickup is counted. The first pickup also pauses the run for the
                // item-box tutorial, which is recorded in PlayerPrefs so it appears only once.
                it_GetItemCount++;
                
                if(!bl_RandomBoxTutorial) {
                    bl_Run = false;
                    setEnableMoveUp(false);
                    setEnableMoveDown(false);

                    GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
                    go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.ItemBox, false, 0, () => {
                        bl_Run = true;
                        setEnableMoveUp(true);
                        setEnableMoveDown(true);
                        PlayerPrefs.SetInt("ItemBoxTutorial", 1);
                        bl_RandomBoxTutorial = true;
                    });
                }
            }, (GameObject go_Bonus) => {
                // Marks the bonus slot at the current index before moving the index forward.
                // BonusTextChange then recolors the slots and may spawn the gold goblin.
                it_GetBonusList[it_BonusIndex] = 1;
                BonusTextChange();

                it_BonusIndex++;
                // When the third bonus is taken, the second bonus object is destroyed unless it is
                // the one just picked up.
                if(go_SecondBonus != null && go_SecondBonus != go_Bonus && it_BonusIndex == 3) {
                    Destroy(go_SecondBonus);
                }
            }, (int it_MoneySort) => {
                it_MoneyCount++;
                // Example: lg_Money 5000 after three pickups shows 5000 * 3 / 100 = 150, formatted
                // by getUnitNumber and followed by the localized suffix.
                tx_BonusMoney.text = Language.getWord(Language.Scene.GoToWork, "BONUS ") + Util.getUnitNumber(stageData.lg_Money * it_MoneyCount / 100) + Language.getWord(Language.Scene.GoToWork, "만");
            });
        // The line-indicator setup is on every character created, including each one spawned by
        // the character-change callback.
        userControl.setLineIndicator(oj_LineIndicator, tf_LineIndicators);

        // Only game sort 3 registers the character-change callback, which runs the characters in
        // ja_ChrOrderList one after another.
        if(stageData.it_GameSort == 3)
            userControl.SetOnChangeChr(() => {
                // Records how far the outgoing character ran, keyed by its character index, before
                // it_ChrOrder moves on.
                ht_ChrDistanceList.Add(stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrIdx, userControl.getMoveDistance());
                
                stageData.it_ChrOrder++;
                if(stageData.it_ChrOrder < stageData.ja_ChrOrderList.Length) {
                    // The z position and x position are read from the old character before
                    // MakeUser replaces userControl, and are then applied to the new one.
                    int it_MapPos = userControl.getZPos();
                    // The time limit comes from the new character's strength. Example: a
                    // strength of 50 gives 10 * 150 / 100 = 15 seconds.
                    fl_Time = 10 * (stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrStrength + 100) / 100.0f;
                    ChangeIconList();
                    float fl_XPos = userControl.getXPos();
                    MakeUser();
                    // fl_AngelMakeXPos -1 means no pending position. Otherwise the angel obstacle
                    // is placed one max-speed step past it, using the new character's speed.
                    if(fl_AngelMakeXPos != -1) {
                        angelObstacleSort = Params.AngelObstacleSort.None;
                        fl_AngelObstaclePos = fl_AngelMakeXPos + userControl.getMaxSpeed();
                        fl_AngelMakeXPos = -1;
                    }
                    // Fever carries over to the new character only if the count is exactly 100.
                    if(fl_FeverCount == 100) {
                        userControl.FeverFull(true);
                    }
                    userControl.setZPos(it_MapPos);
                    userControl.ChangeMapPos(fl_XPos);
                    userControl.Run();

                    setEnableMoveUp(true);
                    setEnableMoveDown(true);
                    setEnableSkill(false);

                    // Each new character gets 3 seconds of invincibility and starts with the skill
                    // disabled.
                    userControl.SetInvincibleGet(true);
                    userControl.SetInvincible(3f);

                    if(st_CameraTrigger == "CameraZoomIn")
                        CameraControl("CameraZoomOut");

                    // Clears the countdown flag and resets the time-warning animation, since
                    // fl_Time was just refilled.
                    bl_FinishCountDown = false;
                    am_TimeWarning.SetTrigger("Initial");
                } else {
                    // After the last character, play stops, the player, enemies, dracula and boss
                    // are finished, and the result is posted.
                    bl_Run = false;
                    setEnableMoveUp(false);
                    setEnableMoveDown(false);
                    userControl.Finish();
                    if(EnermyControlList != null) {
                        for(int c = 0; c < EnermyControlList.Length; c++)
                            EnermyControlList[c].Finish();
                    }
                    if(draculaControl != null) {
                        draculaControl.Finish();
                    }
                    if(bossControl != null)
                        bossControl.Stop();
                    FinishButtons();
                    string st_ChrDistanceList = string.Empty;
                    // Builds the distances in run order, separated by commas. Example: 120.5, 80
                    // and 95 become "120.5,80,95".
                    for(int c = 0; c < stageData.ja_ChrOrderList.Length; c++) {
                        if(c != 0) {
                            st_ChrDistanceList += ",";
                        }
                        st_ChrDistanceList += (float)ht_ChrDistanceList[stageData.ja_ChrOrderList[c].it_ChrIdx];
                    }

                    // Sends the difficulty, the distance list and stageData.st_SecretKey to the
                    // GoToAngelComResult endpoint through wwwHelper.
                    WWWForm wf = new WWWForm();
                    wf.AddField("it_MaxStage", stageData.it_Difficulty);
                    wf.AddField("st_UserChrDistanceList", st_ChrDistanceList);
                    wf.AddField("st_UserGoToAngelComKey", stageData.st_SecretKey);
                    wwwHelper.post("GoToAngelComResult", null, true, wf);
                }
            },
            () => {
                // The last callback applies the same pending angel-obstacle placement and resets
                // fl_AngelMakeXPos to -1.
                if(fl_AngelMakeXPos != -1) {
                    angelObstacleSort = Params.AngelObstacleSort.None;
                    fl_AngelObstaclePos = fl_AngelMakeXPos + userControl.getMaxSpeed();
                    fl_AngelMakeXPos = -1;
                }
            });
    }

    /// <summary>
    /// Gauges update only while running. Input is checked every frame even when paused, but it acts
    /// only when bl_MoveUp or bl_MoveDown is set.
    /// </summary>
    void Update () {
        if(bl_Run) {
            if(bl_Night) {
                NightLightControl();
            }
            CameraControl();

            if(userControl.getFeverTime() > 0f) {
                // During fever the gauge shows the remaining fever time over 3; for example, 1.5
                // seconds gives a half bar. Otherwise it shows fever count over 100.
                im_FeveGage.fillAmount = userControl.getFeverTime() / 3f;
            } else {
                im_FeveGage.fillAmount = fl_FeverCount / 100.0f;
            }
            im_ManaGage.fillAmount = userControl.getMana() / 1000f;
            // go_SkillEnable is active whenever the skill cannot be used, so it acts as a cover
            // over the skill button.
            go_SkillEnable.SetActive(!(userControl.isSkillEnable() && bl_Skill));
        }

        // Touch input takes priority. The mouse is checked only when there are no touches.
        if(Input.touchCount > 0) {
            for(int c = 0; c < Input.touchCount; c++) {
                if(Input.GetTouch(c).phase == TouchPhase.Began) {
                    // Converts the touch to viewport coordinates and then scales by v2_ScreenSize,
                    // giving the same units as the button rectangles.
                    Vector2 v2_ClickPos = Camera.main.ScreenToViewportPoint(Input.GetTouch(c).position);
                    v2_ClickPos = new Vector2(v2_ClickPos.x * v2_ScreenSize.x, v2_ClickPos.y * v2_ScreenSize.y);
                    if(bl_MoveUp) {
                        // A hit must be within anchorMin.x times the screen width plus or minus
                        // the button width. Vertically it must be between anchoredPosition.y and
                        // that value plus the height. Both comparisons are strict.
                        if(v2_ClickPos.x < rt_MoveUp.anchorMin.x * v2_ScreenSize.x + rt_MoveUp.sizeDelta.x && v2_ClickPos.x > rt_MoveUp.anchorMin.x * v2_ScreenSize.x - rt_MoveUp.sizeDelta.x) {
                            if(v2_ClickPos.y < rt_MoveUp.anchoredPosition.y + rt_MoveUp.sizeDelta.y && v2_ClickPos.y > rt_MoveUp.anchoredPosition.y) {
                                OnClickMoveUp();
                            }
                        }
                    }
                    if(bl_MoveDown) {
                        if(v2_ClickPos.x < rt_MoveDown.anchorMin.x * v2_ScreenSize.x + rt_MoveDown.sizeDelta.x && v2_ClickPos.x > rt_MoveDown.anchorMin.x * v2_ScreenSize.x - rt_MoveDown.sizeDelta.x) {
                            if(v2_ClickPos.y < rt_MoveDown.anchoredPosition.y + rt_MoveDown.sizeDelta.y && v2_ClickPos.y > rt_MoveDown.anchoredPosition.y) {
                                OnClickMoveDown();
                            }
                        }
                    }
                }
                // This break runs after the first pass, so only touch index 0 is examined in each
                // frame.
                break;
            }
        } else if(Input.GetMouseButtonDown(0)) {
            Vector2 v2_MousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            v2_MousePos = new Vector2(v2_MousePos.x * v2_ScreenSize.x, v2_MousePos.y * v2_ScreenSize.y);
            if(bl_MoveUp) {
                if(v2_MousePos.x < rt_MoveUp.anchorMin.x * v2_ScreenSize.x + rt_MoveUp.sizeDelta.x && v2_MousePos.x > rt_MoveUp.anchorMin.x * v2_ScreenSize.x - rt_MoveUp.sizeDelta.x) {
                    if(v2_MousePos.y < rt_MoveUp.anchoredPosition.y + rt_MoveUp.sizeDelta.y && v2_MousePos.y > rt_MoveUp.anchoredPosition.y) {
                        OnClickMoveUp();
                    }
                }
            }
            if(bl_MoveDown) {
                if(v2_MousePos.x < rt_MoveDown.anchorMin.x * v2_ScreenSize.x + rt_MoveDown.sizeDelta.x && v2_MousePos.x > rt_MoveDown.anchorMin.x * v2_ScreenSize.x - rt_MoveDown.sizeDelta.x) {
                    if(v2_MousePos.y < rt_MoveDown.anchoredPosition.y + rt_MoveDown.sizeDelta.y && v2_MousePos.y > rt_MoveDown.anchoredPosition.y) {
                        OnClickMoveDown();
                    }
                }
            }
        }
        // Refreshes the remaining-time text on the repeated-tap panel every frame while the panel
        // is shown.
        if(go_HitRepeat.activeSelf) {
            go_HitRepeat.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "<size=75><color=#FEA000>남은 시간 ") + Util.getFloatNumber(userControl.getSkillTime(), 2) + Language.getWord(Language.Scene.GoToWork, "초</color></size>\r\n화면을\r\n마구 터치!");
        }
    }

    void FixedUpdate() {
        if(bl_Run) {
            // In bonus mode, only the bonus clock, stage movement, manholes and money run. The
            // bonus clock stops at zero.
            if(bl_Bonus) {
                fl_BonusTime -= Time.fixedDeltaTime;
                if (fl_BonusTime < 0f)
                    fl_BonusTime = 0f;
                MoveStage();
                BonusTimeChange();
                MakeManhole();
                MakeMoney();
            } else {
                // On boss-type stages, the clock starts only after bl_BossStageStart. These are
                // AngelCom at difficulties divisible by 5, and Boss at stage index 2. On other
                // stages the clock pauses while the player is a gold goblin.
                if((gameSort == Params.GameSort.AngelCom && stageData.it_Difficulty % 5 == 0) || (gameSort == Params.GameSort.Boss && it_CurrentStage == 2)) {
                    if(bl_BossStageStart)
                        fl_Time -= Time.fixedDeltaTime;
                } else if(!userControl.isGoldGoblin()) {
                    fl_Time -= Time.fixedDeltaTime;
                }

                if(fl_Time < 0f)
                    fl_Time = 0f;

                // Chooses one spawner set. Tutorial 1 comes first, then AngelCom obstacles, then
                // the monster and people spawners. The map end is it_MapCount * 20. Example: with
                // 10 maps, Normal stops spawning at x 185 and AngelCom at x 190, while Versus
                // never stops.
                if(it_UserTutorialWatch == 1) {
                    Tutorial1();
                } else if(gameSort == Params.GameSort.AngelCom && userControl.getXPos() + 10f < stageData.it_MapCount * 20) {
                    MakeAngelObstacle();
                } else if(gameSort == Params.GameSort.Versus || ((gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss) && userControl.getXPos() + 15f < stageData.it_MapCount * 20)) {
                    MakeMonsters();
                    MakeManhole();
                    // Boss stage index 2 spawns only monsters and manholes. Subway stages and
                    // Versus skip odd people, rocks, bulldozers and animals.
                    if(gameSort != Params.GameSort.Boss || it_CurrentStage != 2) {
                        MakePeople();
                        if(gameSort != Params.GameSort.Versus && en_StageList[it_CurrentStage] != Params.Stage.SubWay) {
                            MakeOddPeople();
                            MakeFallingRock();
                            MakeBulldozer();
                            MakeAnimal();
                        }
                    }
                    CheckObstacle();
                }
                // Each of these steps runs every physics tick while running outside bonus mode,
                // whichever spawner branch was chosen.
                HitTimingMove();
                if(gameSort != Params.GameSort.AngelCom && al_ColleagueList.Count > 0)
                    ColleaguePos();

                if(gameSort == Params.GameSort.Versus) {
                    MakeTunnel();
                    MakePigeon();
                }

                AreaControl();
                UserMapPos();
                // Versus scrolls the stage continuously, while other sorts move through NextStage.
                if(gameSort == Params.GameSort.Versus) {
                    MoveStage();
                } else {
                    NextStage();
                }
                TimeChange();
            }
        }
        // Rain tilt is updated even while paused, as long as a character exists.
        if(weatherSort == Params.WeatherSort.Rain && userControl != null) {
            RainControl();
        }
    }

    /// <summary>
    /// Switches the wind between -3 and 4 every 5 seconds. Any start value other than -3 gives -3
    /// first. Each pass starts a new copy of itself by name, so it runs until stopped by name.
    /// </summary>
    IEnumerator WindControl() {
        fl_WindSpeed = fl_WindSpeed == -3f ? 4f : -3f;
        rt_Wind.sizeDelta = new Vector2(119f, 71f);
        // Negative wind turns the wind graphic 180 degrees around y and plays the Negative
        // animation.
        rt_Wind.localRotation = Quaternion.Euler(0f, fl_WindSpeed < 0 ? 180 : 0, 0f);
        go_Wind.GetComponent<Animator>().SetTrigger(fl_WindSpeed > 0 ? "Positive" : "Negative");
        
        yield return new WaitForSeconds(5f);

        StartCoroutine("WindControl");
    }

    public void RainControl() {
        // Tilts the rain by the angle whose tangent is the horizontal speed divided by 20.
        // Example: a speed of 20 gives 45 degrees, so the x rotation is 45.
        float fl_Angle = (float)(System.Math.Atan((float)(userControl.getCurrentSpeed().x / 20)) / Math.PI * 180d);
        go_Rain.transform.localRotation = Quaternion.Euler(90 - fl_Angle, -90, -90);
    }

    /// <summary>
    /// Places one splash every 0 to 0.05 seconds, restarting itself by name as WindControl does.
    /// </summary>
    IEnumerator RainCircleControl() {
        GameObject go_RainCircle = null;

        Debug.Log(Time.time + " " + al_RainCirclePoolList.Count);

        // Reuses the first pooled splash if the pool has one. This method does not remove it from
        // the list; the list is passed to the splash's setData instead.
        if(al_RainCirclePoolList.Count > 0) {
            go_RainCircle = al_RainCirclePoolList[0] as GameObject;
        } else {
            go_RainCircle = Instantiate(oj_RainCircle, tf_Foregrounds) as GameObject;
        }

        // The integer Random.Range excludes its maximum, so the value passed is 1 or 2.
        go_RainCircle.GetComponent<RainCircleControl>().setData(UnityEngine.Random.Range(1, 3), al_RainCirclePoolList);
        // The splash is placed within 10 units of the camera on x, just above the ground, and 5 to
        // 9 units deep on z.
        go_RainCircle.transform.localPosition = new Vector3(go_Camera.transform.localPosition.x + UnityEngine.Random.Range(-10f, 10f), 0.001f, UnityEngine.Random.Range(5f, 9f));

        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.05f));

        StartCoroutine("RainCircleControl");
    }

    /// <summary>
    /// The special area covers fl_AreaPos through fl_AreaPos + 40, inclusive at both ends. Outside
    /// it, the warning is hidden and CurrentAreaSort is Normal.
    /// </summary>
    public void AreaControl() {
        if(areaSort != Params.AreaSort.Normal && userControl.getXPos() >= fl_AreaPos && userControl.getXPos() <= fl_AreaPos + 40f) {
            // The Hentai tutorial appears only at devilking rank 2 with EXE exactly 400, and only
            // once per bl_AreaTutorial. The warning and the area sort are applied when the dialog
            // closes, since bl_Run stops FixedUpdate from calling this method meanwhile.
            if(areaSort == Params.AreaSort.Hentai && saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400 && !bl_AreaTutorial) {
                bl_AreaTutorial = true;
                bl_Run = false;
                setEnableMoveUp(false);
                setEnableMoveDown(false);
                GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
                go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Hentai, false, 0, () => {
                    bl_Run = true;
                    setEnableMoveUp(true);
                    setEnableMoveDown(true);
                    go_AreaWarning.SetActive(true);
                    CurrentAreaSort = areaSort;
                });
            } else if(areaSort == Params.AreaSort.RushHour && saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600 && !bl_AreaTutorial) {
                bl_AreaTutorial = true;
                bl_Run = false;
                setEnableMoveUp(false);
                setEnableMoveDown(false);
                GameObject go_Dialog = Instantiate(oj_Dialog) as GameObject;
                go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.RushHour, false, 0, () => {
                    bl_Run = true;
                    setEnableMoveUp(true);
                    setEnableMoveDown(true);
                    go_AreaWarning.SetActive(true);
                    CurrentAreaSort = areaSort;
                });
            } else {
                go_AreaWarning.SetActive(true);
                CurrentAreaSort = areaSort;
            }
        } else {
            go_AreaWarning.SetActive(false);
            CurrentAreaSort = Params.AreaSort.Normal;
        }
    }

    /// <summary>
    /// Slot c of tf_GetBonusList shows white when bonus c is collected and grey otherwise. This
    /// needs at least as many children as list entries.
    /// </summary>
    void BonusTextChange() {
        for(int c = 0; c < it_GetBonusList.Length; c++) {
            if(it_GetBonusList[c] == 1) {
                tf_GetBonusList.GetChild(c).GetComponent<Image>().color = Color.white;
            } else {
                tf_GetBonusList.GetChild(c).GetComponent<Image>().color = Color.grey;
            }
        }

        bool bl_BonusGoblin = true;
        for(int c = 0; c < it_GetBonusList.Length; c++)
            if(it_GetBonusList[c] == 0) {
                bl_BonusGoblin = false;
                break;
            }
        
        // When every slot is 1 the first time, the bonus phase is flagged finished, the slots are
        // hidden, and the gold goblin is spawned 7 units ahead of the player. bl_GoldGoblinMake
        // stops a second spawn.
        if(!bl_GoldGoblinMake && bl_BonusGoblin) {
            bl_BonusFinish = true;
            bl_GoldGoblinMake = true;
            tf_GetBonusList.gameObject.SetActive(false);
            GameObject go = Instantiate(oj_GoldGoblin, tf_Items) as GameObject;
            goldGoblinControl = go.GetComponent<GoldGoblinControl>();
            goldGoblinControl.setData(userControl.getXPos() + 7, tf_Items);
        }
    }

    /// <summary>
    /// Uses the same rank rule as the crash callback but caps at 6, which allows SSS.
    /// </summary>
    IEnumerator ComboTextChange() {
        int it_ComboRank = 0;
        int it_ComboGageSum = 0;
        while(it_ComboGageSum + (it_ComboRank + 1) * 5 <= fl_ComboGage && it_ComboRank < 6) {
            it_ComboRank++;
            it_ComboGageSum += it_ComboRank * 5;
        }
        
        // The fill is progress within the current rank. Example: a gauge of 17 is rank 2 with a
        // sum of 15, so (17 - 15) / 15 = 0.13.
        im_ComboGage.fillAmount = (fl_ComboGage - it_ComboGageSum) / (float)((it_ComboRank + 1) * 5);
		tx_Combo.gameObject.SetActive(true);

        string st_ComboRank = "D";
        switch(it_ComboRank) {
            case 0: st_ComboRank = "D"; tx_Combo.color = new Color32(113, 140, 0, 255); break;
            case 1: st_ComboRank = "C"; tx_Combo.color = new Color32(254, 160, 0, 255); break;
            case 2: st_ComboRank = "B"; tx_Combo.color = new Color32(255, 85, 0, 255); break;
            case 3: st_ComboRank = "A"; tx_Combo.color = new Color32(238, 15, 0, 255); break;
            case 4: st_ComboRank = "S"; tx_Combo.color = new Color32(255, 3, 126, 255); break;
            case 5: st_ComboRank = "SS"; tx_Combo.color = new Color32(255, 3, 126, 255); break;
            case 6: st_ComboRank = "SSS"; tx_Combo.color = new Color32(255, 3, 126, 255); break;
        }
        
        // Shows the count at size 100 and the rank at 120. After 0.2 seconds it redraws at 80 and
        // 100, or hides the text if a crash has zeroed the gauge by then.
        StringBuilder st_Combo = new StringBuilder();
        st_Combo.Append("<size=100>");
        st_Combo.Append(it_Combo);
        st_Combo.Append(Language.getWord(Language.Scene.GoToWork, "</size><size=50> 콤보 </size><size="));
        st_Combo.Append(120);
        st_Combo.Append(">");
        st_Combo.Append(st_ComboRank);
        st_Combo.Append("</size>");
        
        tx_Combo.text = st_Combo.ToString();

        yield return new WaitForSeconds(0.2f);

        if(fl_ComboGage == 0f) {
            tx_Combo.gameObject.SetActive(false);
            tx_Combo.text = string.Empty;
		} else {
			st_Combo = new StringBuilder();
			st_Combo.Append("<size=80>");
			st_Combo.Append(it_Combo);
			st_Combo.Append(Language.getWord(Language.Scene.GoToWork, "</size><size=50> 콤보 </size><size="));
			st_Combo.Append(100);
			st_Combo.Append(">");
			st_Combo.Append(st_ComboRank);
			st_Combo.Append("</size>");
			tx_Combo.text = st_Combo.ToString();
		}
    }

    /// <summary>
    /// Formats to two decimals; for example, 3.456 becomes "3.46".
    /// </summary>
    string ChangFloatToTime(float fl_Time) {
        return string.Format("{0:f2}", fl_Time);
    }

    /// <summary>
    /// Same as ChangFloatToTime, with the localized seconds suffix added.
    /// </summary>
    string ChangFloatToTimeString(float fl_Time) {
        return string.Format("{0:f2}", fl_Time) + Language.getWord(Language.Scene.GoToWork, "초");
    }

    void ColleaguePos() {
        // A colleague is due once the player's total distance passes fl_NextColleaguePosX. Total
        // distance is x plus the stage index times it_MapCount * 20.
        if(al_ColleagueList.Count > 0 && fl_NextColleaguePosX - (userControl.getXPos() + it_CurrentStage * stageData.it_MapCount * 20) < 0f) {
            // Versus spaces colleagues 45 units apart and Normal or Boss 30 to 80 apart. Other
            // sorts leave the position unchanged.
            if(gameSort == Params.GameSort.Versus) {
                fl_NextColleaguePosX += 45f;
            } else if(gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss) {
                fl_NextColleaguePosX += UnityEngine.Random.Range(30f, 80f);
            }

            int it_ColleagueIdx = (int)al_ColleagueList[UnityEngine.Random.Range(0, al_ColleagueList.Count)];
            GameObject go = Instantiate(oj_Colleague, tf_Colleagues) as GameObject;
            // Colleague index i becomes UserSort i + 1. Except in Boss, the stage offset is taken
            // off to get a local x. Example: stage 1, 10 maps and a target of 250 give 50.
            go.GetComponent<ColleagueControl>().setData((Params.UserSort)(it_ColleagueIdx + 1), fl_NextColleaguePosX - (gameSort == Params.GameSort.Boss ? 0f : it_CurrentStage * stageData.it_MapCount * 20), UnityEngine.Random.Range(0, 3), (int it_SkillIdx, int it_EffectState) => {
                SkillEffect(it_SkillIdx, it_EffectState);
            });
        }
    }
}
