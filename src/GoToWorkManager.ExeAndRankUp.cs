/*
 * Runs the result screen after a work run and the in-run skill effects. EXEGageUp reads the server
 * result held in jo_ResultData, copies its values into saveData, and animates the company and
 * character bars under tf_ResultNew in timed steps. A rank change starts RankUp alongside it, and
 * a fame change opens the level-up panel directly. Either way, the screen then waits for
 * LevelUpConfirm before running Confirm. When nothing levels up, EXEGageUp ends with the same coin
 * and back-key steps that Confirm runs. SkillEffect applies a skill index to every child of
 * tf_Characters, picking targets by component type and by x distance from userControl.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

public partial class GoToWorkManager : MonoBehaviour {
    #region Declare
    /// <summary>
    /// Static reference to a GoToWorkManager. It starts null until something assigns it.
    /// </summary>
    public static GoToWorkManager goToWorkManager = null;
    #endregion

    #region EXE Gage Up
    /// <summary>
    /// Coroutine that drives the result screen from jo_ResultData. It runs in this order: animate
    /// the bars, handle a rank or fame change, replay the character's experience decay and gain,
    /// show the company-growth popup and skin reward, then close out. bl_LevelUp records whether a
    /// level-up panel was opened. When it was, the closing steps wait for LevelUpConfirm.
    /// </summary>
    IEnumerator EXEGageUp() {
        bool bl_LevelUp = false;

        // A one-second pause before any bar moves.
        yield return new WaitForSeconds(1);
        
        // Con를 업데이트해줌.
        if((int)jo_ResultData["it_Result"] == 1) {
            // Work below runs only when it_Result is 1. Any other result skips straight to the
            // closing steps, because bl_LevelUp stays false.
            saveData.getUserData().it_UserComRunCount = (int)jo_ResultData["it_UserComRunCount"];

            // The animation starts from whatever fill the bars show now. Child 3 is the company
            // bar and child 4 the character bar.
            float fl_ComCurrentEXE = tf_ResultNew.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount;
            float fl_ChrCurrentEXE = tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount;
            float fl_ChrNextEXE = 0f;
            float fl_ComNextEXE = 0f;

            // When the server flags a level-up, the target is a full bar, and the bar is later
            // reset to 0 for the new level. Otherwise the target is the EXE/MaxEXE ratio already
            // in saveData.
            fl_ChrNextEXE = (int)jo_ResultData["it_UserDevilkingLevelUp"] == 1 ? 1 : (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;
            // An it_ComIdx of -1 leaves the company target at 0. That also keeps the growth check
            // further down from looking up company -1.
            if((int)jo_ResultData["it_ComIdx"] != -1) {
                fl_ComNextEXE = (float)saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).lg_ComCurrentSize / saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).lg_ComMaxSize;
            }

            #region Update UI from Current EXE to Next EXE

            // The bars move in (int)(0.5 / fixedDeltaTime) + 1 steps, each fixedDeltaTime long.
            // With fixedDeltaTime 0.02 that is 26 steps (i from 0 to 25), covering 0.04 of the gap
            // per step, so the bars reach the target at i = 25 after about half a second.
            for(int i = 0; i < (int)(0.5f / Time.fixedDeltaTime) + 1; i++) {
                tf_ResultNew.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount = fl_ComCurrentEXE + (fl_ComNextEXE - fl_ComCurrentEXE) * Time.fixedDeltaTime * 2 * i;
                tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = fl_ChrCurrentEXE + (fl_ChrNextEXE - fl_ChrCurrentEXE) * Time.fixedDeltaTime * 2 * i;
                yield return new WaitForSeconds(Time.fixedDeltaTime);
            }
            // Sets the exact targets, since float steps and other fixedDeltaTime values may not
            // land on them.
            tf_ResultNew.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount = fl_ComNextEXE;
            tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = fl_ChrNextEXE;

            #endregion

            // 나락으로 경험치가 떨어졌을 경우. ComList를 초기화시킴.
            if(saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 800) {
                // When rank is 5 and EXE is exactly 800, the saved company list is replaced with
                // an empty JSON array.
                saveData.setComList("[]");
            }

            #region User Level Up

            JToken jt_UserDevilkingRank, jt_UserDevilkingFame;
            // A level-up is either a rank change or a fame change. Either key in the result marks
            // bl_LevelUp, which hands the closing steps to LevelUpConfirm.
            if(jo_ResultData.TryGetValue("it_UserDevilkingRank", out jt_UserDevilkingRank) || jo_ResultData.TryGetValue("it_UserDevilkingFame", out jt_UserDevilkingFame)) {
                bl_LevelUp = true;

                // A rank change takes priority. When both keys are present, only the rank branch
                // runs and the fame value is not stored.
                if(jo_ResultData.TryGetValue("it_UserDevilkingRank", out jt_UserDevilkingRank)) {
                    saveData.getUserDevilkingData().it_UserDevilkingRank = (int)jt_UserDevilkingRank;
                    saveData.getUserDevilkingData().it_UserDevilkingMaxEXE = (int)jo_ResultData["it_UserDevilkingMaxEXE"];

                    // RankUp runs alongside this coroutine and reads the rank just stored. It
                    // opens the level-up panel after about two seconds and registers the back key
                    // to LevelUpConfirm.
                    StartCoroutine("RankUp");
                    yield return new WaitForSeconds(0.05f);
                    #region Update Male Major Rank
                    // The short wait lets the bar sit full before it is emptied for the new rank
                    // and relabelled with the rank's name.
                    tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = 0;
                    tf_ResultNew.GetChild(4).GetChild(1).GetComponent<Text>().text = Params.getUserDevilkingRank(saveData.getUserDevilkingData().it_UserDevilkingRank);

                    // it_ChrSkin을 갱신해줌.
                    if(saveData.getUserDevilkingData().it_UserDevilkingRank == -1) {
                        // The skin id follows the new rank. -1 gives 1000, 0 gives 1001, any other
                        // value below 3 gives 1002, 3 gives 1003, and anything above 3 gives 1004.
                        tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1000);
                    }
                    else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 0) {
                        tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1001);
                    }
                    else if(saveData.getUserDevilkingData().it_UserDevilkingRank < 3) {
                        tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1002);
                    }
                    else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 3) {
                        tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1003);
                    }
                    else {
                        tf_ResultNew.GetChild(1).GetComponent<Animator>().SetInteger("it_ChrSkin", 1004);
                    }
                    #endregion
                    // A rank change also brings new values for the four stats, copied straight
                    // from the result.
                    saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed = (int)jo_ResultData["it_UserDevilkingMaxSpeed"];
                    saveData.getUserDevilkingData().it_UserDevilkingAccel = (int)jo_ResultData["it_UserDevilkingAccel"];
                    saveData.getUserDevilkingData().it_UserDevilkingMana = (int)jo_ResultData["it_UserDevilkingMana"];
                    saveData.getUserDevilkingData().it_UserDevilkingAvoid = (int)jo_ResultData["it_UserDevilkingAvoid"];
                }
                else if(jo_ResultData.TryGetValue("it_UserDevilkingFame", out jt_UserDevilkingFame)) {
                    // The fame branch stores fame and the new max EXE, then opens the level-up
                    // panel itself instead of going through RankUp.
                    saveData.getUserDevilkingData().it_UserDevilkingFame = (int)jt_UserDevilkingFame;
                    saveData.getUserDevilkingData().it_UserDevilkingMaxEXE = (int)jo_ResultData["it_UserDevilkingMaxEXE"];

                    yield return new WaitForSeconds(0.05f);
                    #region Update Male Major Rank
                    tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = 0;
                    tf_ResultNew.GetChild(4).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "명성 ") + saveData.getUserDevilkingData().it_UserDevilkingFame;
                    #endregion

                    audioControl.SubPlayEffectSound(Params.AudioClip.LevelUp);
                    audioControl.setSubLoop(false);
                    go_LevelUp.SetActive(true);
                    go_LevelUp.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마계석 ") + (int)jo_ResultData["it_LevelUpDevilGold"] + Language.getWord(Language.Scene.GoToWork, "개");
                    // The unlock icon is the company image for the new fame value, loaded from
                    // Resources through Params.getComPath.
                    go_LevelUp.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(saveData.getUserDevilkingData().it_UserDevilkingFame), typeof(Sprite)) as Sprite;
                    go_LevelUp.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 레벨 ") + saveData.getUserDevilkingData().it_UserDevilkingFame + Language.getWord(Language.Scene.GoToWork, " 개방!");
                    go_LevelUp.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "명성 UP!");
                    go_LevelUpFlower.SetActive(true);
                    go_LevelUpFlower.GetComponent<ParticleSystem>().Play(true);
                    // Closing the panel with the back key runs LevelUpConfirm, the same as the
                    // panel's button.
                    BackKeyControl.AddClose(new BackKeyControl.Close(() => { LevelUpConfirm(); }));
                }
            }

            #endregion

            // The rank and fame animations get time to play before the character bar is reused.
            yield return new WaitForSeconds(0.8f);

            #region Character Level Up

            // An it_UserChrIdx of -1 means there is no character to update, so this section is
            // skipped.
            if((int)jo_ResultData["it_UserChrIdx"] != -1) {
                SaveData.UserChrData userChrData = saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]);
                // The time since the character's last refresh sets how much experience has decayed
                // before this run.
                TimeSpan ts_TimeDiff = Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime);
                // Decay is 100 experience for each full 10,800,000 ms (three hours). For example,
                // 7 hours gives (int)(25,200,000 / 10,800,000) = 2, so 200.
                int it_ReduceExe = (int)(ts_TimeDiff.TotalMilliseconds / 10800000) * 100;
                
                int it_UserChrLevel = userChrData.it_UserChrLevel;
                int it_UserChrExe = userChrData.it_UserChrExe - it_ReduceExe;

                // Levels 1, 4 and 8 are floors. At those levels, negative experience clamps to 0
                // rather than dropping a level.
                if(it_UserChrExe < 0) {
                    if(it_UserChrLevel == 1 || it_UserChrLevel == 4 || it_UserChrLevel == 8) {
                        it_UserChrExe = 0;
                    }
                }

                // Each level n holds n * 400 experience. The loop drops levels until the remainder
                // is non-negative, stopping at the next floor level. For example, level 3 with 100
                // experience and 500 decay gives -400, then level 2 with -400 + 800 = 400.
                while(it_UserChrExe < 0) {
                    it_UserChrLevel--;
                    it_UserChrExe += it_UserChrLevel * 400;
                    if(it_UserChrExe < 0) {
                        if(it_UserChrLevel == 1 || it_UserChrLevel == 4 || it_UserChrLevel == 8) {
                            it_UserChrExe = 0;
                        }
                    }
                }

                // The bar first shows the decayed state, so the player sees where the character
                // stood before this run's gain.
                tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = it_UserChrExe / (float)(it_UserChrLevel * 400);
                tf_ResultNew.GetChild(4).GetChild(1).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_ChrIdx) + Language.getWord(Language.Scene.GoToWork, " 경력 ") + it_UserChrLevel;

                fl_ChrCurrentEXE = tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount;

                // When the server level matches the decayed level, the bar animates to the
                // server's experience. A different level means the character crossed a level, so
                // the bar fills completely.
                if(it_UserChrLevel == (int)jo_ResultData["it_UserChrLevel"]) {
                    fl_ChrNextEXE = (int)jo_ResultData["it_UserChrExe"] / (float)(it_UserChrLevel * 400);
                }
                else {
                    fl_ChrNextEXE = 1;
                }

                // The server's level, experience and refresh time replace the saved ones only
                // after the decayed start has been computed from the old values.
                saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_UserChrLevel = (int)jo_ResultData["it_UserChrLevel"];
                saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_UserChrExe = (int)jo_ResultData["it_UserChrExe"];
                saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).dt_UserChrRefreshTime = (string)jo_ResultData["dt_UserChrRefreshTime"];

                // The same half-second stepped animation as the bars above, applied to the
                // character bar only.
                for(int i = 0; i < (int)(0.5f / Time.fixedDeltaTime) + 1; i++) {
                    tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = fl_ChrCurrentEXE + (fl_ChrNextEXE - fl_ChrCurrentEXE) * Time.fixedDeltaTime * 2 * i;
                    yield return new WaitForSeconds(Time.fixedDeltaTime);
                }
                tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = fl_ChrNextEXE;

                // A full target bar is emptied and relabelled with the saved level. This also
                // happens when the server experience exactly equals level * 400 at an unchanged
                // level.
                if(fl_ChrNextEXE == 1) {
                    yield return new WaitForSeconds(0.05f);
                    #region Update Male Major Rank
                    tf_ResultNew.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = 0;
                    tf_ResultNew.GetChild(4).GetChild(1).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_ChrIdx) + Language.getWord(Language.Scene.GoToWork, " 경력 ") + saveData.getUserChrDataByUserChrIdx((int)jo_ResultData["it_UserChrIdx"]).it_UserChrLevel;
                    #endregion
                }
            }

            #endregion

            #region Finish Com

            // The growth popup appears only at rank -1, and only when this run took the company
            // bar from below full to exactly full.
            if(saveData.getUserDevilkingData().it_UserDevilkingRank == -1 && fl_ComCurrentEXE != 1 && fl_ComNextEXE == 1) {
                // Companies at level 30 get no growth popup.
                if(saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).it_ComLevel != 30) {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "성장 완료"), Language.getWord(Language.Scene.GoToWork, "<size=50>회사 이름 : ") + saveData.getComDataByComIdx((int)jo_ResultData["it_ComIdx"]).st_ComName + Language.getWord(Language.Scene.GoToWork, "</size>\r\n회사의 성장이 최대치가 됐어요!"), Language.getWord(Language.Scene.GoToWork, "확인"));
                }
            }

            #endregion

            JToken jt_ShopIdx;
            // An it_ShopIdx in the result grants that skin through saveData.addSkin.
            if(jo_ResultData.TryGetValue("it_ShopIdx", out jt_ShopIdx)) {
                int it_ShopIdx = (int)jt_ShopIdx;

                #region Add Skin

                // Update Skin.
                saveData.addSkin(it_ShopIdx);

                #endregion

                #region EasterEgg

                // Shop index 1502 also shows a NoClose popup announcing the easter-egg skin.
                if (it_ShopIdx == 1502) {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "이스터 에그"), Language.getWord(Language.Scene.GoToWork, "돔페리뇽의 이스터에그 스킨을 얻었어요!"), Language.getWord(Language.Scene.GoToWork, "확인"));
                }

                #endregion
            }
        }

        // Without a level-up, the closing steps run here right away. They match Confirm: the UI
        // confirm trigger, the purchase sound, a 0.6 s wait, back key bound to OK, then the coin
        // rain.
        if(!bl_LevelUp) {
            am_UI.SetTrigger("UIResultNewConfirm");
            audioControl.SubPlayEffectSound(Params.AudioClip.Purchase);

            yield return new WaitForSeconds(0.6f);
            BackKeyControl.AddClose(new BackKeyControl.Close(() => { OK(); }));

            audioControl.SubPlayEffectSound(Params.AudioClip.CoinRain);
            go_Coin.SetActive(true);
        }
    }

    /// <summary>
    /// Coroutine started by EXEGageUp on a rank change. It slides the rank gauge icon from the
    /// previous rank's spot to the new one, then opens the level-up panel with the unlock for that
    /// rank.
    /// </summary>
    IEnumerator RankUp() {
        // The icon sits at (rank - 1) * 198.5 / 6 - 223 on x and (rank - 1) * 369.6 / 6 - 173 on
        // y, so each rank moves it about 33.08 to the right and 61.6 up. For rank 3 that starts at
        // about (-156.83, -49.8).
        rt_LevelupGageIcon.anchoredPosition = new Vector2((saveData.getUserDevilkingData().it_UserDevilkingRank - 1) * 198.5f / 6 - 223, (saveData.getUserDevilkingData().it_UserDevilkingRank - 1) * 369.6f / 6 - 173);
        go_LevelupGage.SetActive(true);

        yield return new WaitForSeconds(1);
        // Starting at i = 1, each step adds fixedDeltaTime / 0.5 of one rank step. With
        // fixedDeltaTime 0.02, i ends at 25 and the fraction reaches 1.0, one full rank further
        // on.
        for(int i = 1; i < (int)(0.5f / Time.fixedDeltaTime) + 1; i++) {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            rt_LevelupGageIcon.anchoredPosition = new Vector2((saveData.getUserDevilkingData().it_UserDevilkingRank - 1 + Time.fixedDeltaTime / 0.5f * i) * 198.5f / 6 - 223, (saveData.getUserDevilkingData().it_UserDevilkingRank - 1 + Time.fixedDeltaTime / 0.5f * i) * 369.6f / 6 - 173);
        }

        yield return new WaitForSeconds(0.5f);
        audioControl.SubPlayEffectSound(Params.AudioClip.LevelUp);
        audioControl.setSubLoop(false);
        go_LevelUp.SetActive(true);
        // The gold reward count comes from it_LevelUpDevilGold in the same result object EXEGageUp
        // reads.
        go_LevelUp.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마계석 ") + ((int)jo_ResultData["it_LevelUpDevilGold"]).ToString() + Language.getWord(Language.Scene.GoToWork, "개");

        // An unlock icon and text appear only when the new rank is 1 to 4 and EXE is exactly 0.
        // Each of those ranks has its own sprite path.
        if(saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0) {
            go_LevelUp.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/Chr", typeof(Sprite)) as Sprite;
            go_LevelUp.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "마왕군 개방!");
        }
        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0) {
            go_LevelUp.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/Com", typeof(Sprite)) as Sprite;
            go_LevelUp.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "회사 관리 개방!");
        }
        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0) {
            go_LevelUp.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/PrepareToPVE", typeof(Sprite)) as Sprite;
            go_LevelUp.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "경쟁전 및 스킬 개방!");
        }
        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0) {
            go_LevelUp.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load("Images/UIs/SkillIcons/2", typeof(Sprite)) as Sprite;
            go_LevelUp.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "스킬 개방!");
        }
        else {
            // In every other case the icon child is hidden.
            go_LevelUp.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        }

        go_LevelUp.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "승진!");
        go_LevelUpFlower.SetActive(true);
        go_LevelUpFlower.GetComponent<ParticleSystem>().Play(true);
        // The back key is bound to LevelUpConfirm only now, after the panel is filled in.
        BackKeyControl.AddClose(new BackKeyControl.Close(() => { LevelUpConfirm(); }));

        yield return new WaitForSeconds(0.5f);
        // Half a second after the panel opens, the gauge gets its Disappear trigger.
        go_LevelupGage.GetComponent<Animator>().SetTrigger("Disappear");
    }

    /// <summary>
    /// Button handler for the level-up panel. It plays the click sound and removes the last
    /// back-key close before confirming, so the close registered when the panel opened is not left
    /// behind.
    /// </summary>
    public void OnClickLevelUpConfirm() {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        LevelUpConfirm();
    }

    /// <summary>
    /// Shared by the button and the back key. It plays the panel's Finish trigger and starts
    /// Confirm by name.
    /// </summary>
    public void LevelUpConfirm() {
        go_LevelUp.GetComponent<Animator>().SetTrigger("Finish");
        StartCoroutine("Confirm");
    }

    /// <summary>
    /// Closing steps after a level-up panel. The 0.6 s wait comes before the back key is bound to
    /// OK, so OK cannot fire until the confirm transition has had that time.
    /// </summary>
    IEnumerator Confirm() {
        am_UI.SetTrigger("UIResultNewConfirm");
        audioControl.SubPlayEffectSound(Params.AudioClip.Purchase);

        yield return new WaitForSeconds(0.6f);
        BackKeyControl.AddClose(new BackKeyControl.Close(() => { OK(); }));

        audioControl.SubPlayEffectSound(Params.AudioClip.CoinRain);
        go_Coin.SetActive(true);
    }

    /// <summary>
    /// After four seconds, shows a NoClose popup reporting the saved fame value and the
    /// it_LevelUpDevilGold reward from jo_ResultData.
    /// </summary>
    IEnumerator LevelUpDevilGold() {
        yield return new WaitForSeconds(4);
        GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.GoToWork, "명성 업"), string.Format(Language.getWord(Language.Scene.GoToWork, "명성이 {0} 되었습니다!\r\n보상 : 마계석 "), saveData.getUserDevilkingData().it_UserDevilkingFame) + ((int)jo_ResultData["it_LevelUpDevilGold"]).ToString() + Language.getWord(Language.Scene.GoToWork, "개"), Language.getWord(Language.Scene.GoToWork, "확인"));
    }

    /// 캐릭터와 스킬의 충돌 판정 함수.
    void SkillEffect(int it_SkillIdx, int it_EffectState) {
        // Indexes 1 and 5 have empty branches. Indexes not listed here, and it_EffectState, change
        // nothing in this method.
        if(it_SkillIdx == 1) {
        }
        // 안젤리카.
        else if(it_SkillIdx == 2) {
            // Index 2 hits every child with no range check. A child carrying both components gets
            // both the knockback of 2 and Crash.
            for(int i = 0; i < tf_Characters.childCount; i++) {
                PeopleControl peopleControl = tf_Characters.GetChild(i).GetComponent<PeopleControl>();
                if(peopleControl != null) {
                    peopleControl.KnockBack(2);
                }
                MonsterControl monsterControl = tf_Characters.GetChild(i).GetComponent<MonsterControl>();
                if(monsterControl != null) {
                    monsterControl.Crash();
                }
            }
        }
        else if(it_SkillIdx == 5) {
        }
        // 비전.
        else if(it_SkillIdx == 6) {
            for(int i = 0; i < tf_Characters.childCount; i++) {
                PeopleControl peopleControl = tf_Characters.GetChild(i).GetComponent<PeopleControl>();
                // Index 6 hits objects from 5 units behind to 12 units ahead of userControl on
                // local x. For PeopleControl, only the listed people sorts count. A person of
                // another sort falls through to the monster and angel checks.
                if(peopleControl != null && (peopleControl.getPeopleSort() == Params.PeopleSort.Man || peopleControl.getPeopleSort() == Params.PeopleSort.Bycicle || peopleControl.getPeopleSort() == Params.PeopleSort.Slime || peopleControl.getPeopleSort() == Params.PeopleSort.WelshCorgi || peopleControl.getPeopleSort() == Params.PeopleSort.Giraffe || peopleControl.getPeopleSort() == Params.PeopleSort.Elephant || peopleControl.getPeopleSort() == Params.PeopleSort.Drunk) && peopleControl.transform.localPosition.x >= userControl.transform.localPosition.x - 5 && peopleControl.transform.localPosition.x <= userControl.transform.localPosition.x + 12) {
                    GameObject go = Instantiate(oj_Skill6Effect) as GameObject;
                    // The effect's animation follows the current character's skin index. Skin 2
                    // triggers Legend and skin 3 triggers Legend2.
                    if(saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx == 2) {
                        go.GetComponent<Animator>().SetTrigger("Legend");
                    }
                    if(saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx == 3) {
                        go.GetComponent<Animator>().SetTrigger("Legend2");
                    }
                    peopleControl.setSkillMove(go);
                    // The continue gives each child at most one effect, even if it carries several
                    // control components.
                    continue;
                }
                MonsterControl monsterControl = tf_Characters.GetChild(i).GetComponent<MonsterControl>();
                if(monsterControl != null && monsterControl.transform.localPosition.x >= userControl.transform.localPosition.x - 5 && monsterControl.transform.localPosition.x <= userControl.transform.localPosition.x + 12) {
                    GameObject go = Instantiate(oj_Skill6Effect) as GameObject;
                    if(saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx == 2) {
                        go.GetComponent<Animator>().SetTrigger("Legend");
                    }
                    if(saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx == 3) {
                        go.GetComponent<Animator>().SetTrigger("Legend2");
                    }
                    monsterControl.setSkillMove(go);
                    continue;
                }
                AngelControl angelControl = tf_Characters.GetChild(i).GetComponent<AngelControl>();
                if(angelControl != null && angelControl.transform.localPosition.x >= userControl.transform.localPosition.x - 5 && angelControl.transform.localPosition.x <= userControl.transform.localPosition.x + 12) {
                    GameObject go = Instantiate(oj_Skill6Effect) as GameObject;
                    if(saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx == 2) {
                        go.GetComponent<Animator>().SetTrigger("Legend");
                    }
                    if(saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx == 3) {
                        go.GetComponent<Animator>().SetTrigger("Legend2");
                    }
                    angelControl.setSkillMove(go);
                    continue;
                }
            }
        }
        else if(it_SkillIdx == 7) {
            for(int i = 0; i < tf_Characters.childCount; i++) {
                PeopleControl peopleControl = tf_Characters.GetChild(i).GetComponent<PeopleControl>();
                // Index 7 uses a narrower window of 5 units either side, and skips anything whose
                // skill is already set, so repeated calls do not stack effects on one target.
                if(peopleControl != null && !peopleControl.isSkillSet() && peopleControl.transform.localPosition.x >= userControl.transform.localPosition.x - 5 && peopleControl.transform.localPosition.x <= userControl.transform.localPosition.x + 5) {
                    GameObject go = Instantiate(oj_Skill7Effect) as GameObject;
                    go.GetComponent<Animator>().SetTrigger("Attack");
                    peopleControl.setSkill(go);
                    continue;
                }
                MonsterControl monsterControl = tf_Characters.GetChild(i).GetComponent<MonsterControl>();
                if(monsterControl != null && !monsterControl.isSkillSet() && monsterControl.transform.localPosition.x >= userControl.transform.localPosition.x - 5 && monsterControl.transform.localPosition.x <= userControl.transform.localPosition.x + 5) {
                    GameObject go = Instantiate(oj_Skill7Effect) as GameObject;
                    go.GetComponent<Animator>().SetTrigger("Attack");
                    monsterControl.setSkill(go);
                    continue;
                }
                AngelControl angelControl = tf_Characters.GetChild(i).GetComponent<AngelControl>();
                if(angelControl != null && !angelControl.isSkillSet() && angelControl.transform.localPosition.x >= userControl.transform.localPosition.x - 5 && angelControl.transform.localPosition.x <= userControl.transform.localPosition.x + 5) {
                    GameObject go = Instantiate(oj_Skill7Effect) as GameObject;
                    go.GetComponent<Animator>().SetTrigger("Attack");
                    angelControl.setSkill(go);
                }
            }
        }
        // 브레스.
        else if(it_SkillIdx == 8) {
            // Index 8 first calls setEnableSkill(true), then checks userControl.isSkillEnable to
            // choose which message to show.
            setEnableSkill(true);
            
            // When the skill is enabled, the skill button switches to the sprite at the skill path
            // plus "-1" and shows the breath-used text. Otherwise the same label shows the
            // mana-lack text with its Lack animation.
            if(userControl.isSkillEnable()) {
                im_Skill.sprite = Resources.Load(Params.getSkillPath(stageData.it_UserSkillIdx, saveData.getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_UserChrSkinIdx) + "-1", typeof(Sprite)) as Sprite;
                go_ManaLack.SetActive(true);
                go_ManaLack.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "브레스 사용!");
            }
            else {
                go_ManaLack.SetActive(true);
                go_ManaLack.GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "브레스\r\n마나 부족");
                go_ManaLack.GetComponent<Animator>().SetTrigger("Lack");
            }
        }
    }
    #endregion
}
