/*
 * Ends a run, pauses and resumes play, moves into and out of the bonus stage, and animates the
 * per-character result panel. Finish picks a dialog from the saved rank and EXE pair, and each
 * path starts FinishGoToWork, either directly or through the callback given to the dialog. Pause
 * and PauseCancel pass control back and forth through BackKeyControl entries, Time.timeScale and
 * the EventSystem. After a cancel, PauseCancelCountDown is the only code here that restores time
 * scale 1 and movement. BonusStage handles both directions with one flag, and the saved user X
 * position and the spawned sidewalk pieces tie entry to exit. AngelResult reads the per-character
 * distances and stage lengths, and registers OK on the back key when it ends.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GoToWorkManager : MonoBehaviour
{ 
    /// <summary>
    /// Silences all audio sources first. Only when jo_ResultData exists, has it_Result and that
    /// value is 1 does it consult the rank and EXE chain below; every other case starts the result
    /// coroutine at once. When a dialog opens, the results wait until the dialog invokes the
    /// callback it was given.
    /// </summary>
    public void Finish()//종료
    {
        

        audioControl.RemoveSourceAll();
        // ContainsKey is tested before the cast so a result object without it_Result does not
        // throw; a missing object or key is treated as not 1.
        if (jo_ResultData != null && jo_ResultData.ContainsKey("it_Result") && (int)jo_ResultData["it_Result"] == 1)
        {//패배
            // Exact-match table on rank and EXE. Each matching pair plays the Main BGM and opens
            // one dialog whose sort and index depend on the pair, e.g. rank 1 with EXE 200 gives
            // State2 and 1. Values in between, such as rank 1 with EXE 150, match nothing and fall
            // through. getUserDevilkingData() is called again for every test, so each condition
            // reads the current saved values.
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State2, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State2, false, 1,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State2, false, 2,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }

            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State3, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State6, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State6, false, 2,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State7, false, 1,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }

            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 1,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 2,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 4,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 5,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 6,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }

            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State11, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State12, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State14, false, 2,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State14, false, 3,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State14, false, 4,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }

            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 1,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 2,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
            {
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 12,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            
            else if (stageData.it_GameSort == 1 && (saveData.getUserDevilkingData().it_UserDevilkingRank != 2 || saveData.getUserDevilkingData().it_UserDevilkingEXE != 0))
            {//아스모데우스 특수처리
                audioControl.PlayBGM(Params.AudioClip.Main);
                GameObject go = Instantiate(oj_Dialog) as GameObject;
                // The quiz dialog is kept in the dc_Quiz field instead of a local, so the instance
                // stays reachable from the class after Finish returns.
                dc_Quiz = go.GetComponent<DialogControl>();
                dc_Quiz.SetData(DialogControl.DialogSort.AsmodeusQuiz, false, 0,
                    delegate ()
                    {
                        StartCoroutine("FinishGoToWork");
                    }
                );
            }
            else
            {
                // No table entry and no quiz: the results start straight away, with no Main BGM
                // played.
                StartCoroutine("FinishGoToWork");
            }

            
        }
        else
        {//패배가 아니라면

            StartCoroutine("FinishGoToWork");//게임 결과
        }

       
    }

    /// <summary>
    /// Time.timeScale is global and persists across a scene load, so it is reset to 1 here.
    /// Otherwise, leaving from the pause screen, where Pause set it to 0, would freeze the loaded
    /// Main2 scene.
    /// </summary>
    public void OnClickFinish()//종료 버튼 이벤트
    {
        audioControl.PlayButtonClick();
        Time.timeScale = 1;
        SceneManager.LoadScene("Main2");
    }

    public void PauseRun()//일시정지에서 실행으로
    {
        // Ignored unless bl_Run is set, and BonusStage clears that flag during its transition. The
        // last back-key entry is removed before Pause adds its own, so toggling through these
        // buttons swaps the top entry instead of stacking one per press.
        if (bl_Run)
        {
            audioControl.PlayButtonClick();
            BackKeyControl.RemoveLastClose();
            Pause();
        }
    }

    /// <summary>
    /// Freezes scaled time, shows the pause panel, hides the pause button and countdown, and
    /// disables movement. It saves the current base clip in audioClip so the countdown can restart
    /// it. Stopping PauseCancelCountDown by name works because it was started by name, so a pause
    /// mid-countdown cancels the step that would restore time and movement. Input is turned back on
    /// because PauseCancel turned it off.
    /// </summary>
    public void Pause()//일시정지 버튼
    {
        BackKeyControl.AddClose(
            delegate ()
            {
                PauseCancel();
            }
        );
        Time.timeScale = 0;
        go_PauseRun.SetActive(true);
        go_Pause.SetActive(false);
        im_CountDown.gameObject.SetActive(false);
        setEnableMoveUp(false);
        setEnableMoveDown(false);
        audioClip = audioControl.getBaseAudioClip();
        audioControl.StopBase();
        audioControl.StopSub();
        StopCoroutine("PauseCancelCountDown");
        eventSystem.enabled = true;
    }

    /// <summary>
    /// Mirror of PauseRun: the same bl_Run gate and back-key swap, then it resumes through
    /// PauseCancel.
    /// </summary>
    public void PauseRunCancel()//실행에서 일시정지로
    {
        if (bl_Run)
        {
            audioControl.PlayButtonClick();
            BackKeyControl.RemoveLastClose();
            PauseCancel();
        }
    }

    /// <summary>
    /// Does not restore time itself; it hides the pause panel and hands the resume to the countdown
    /// coroutine. Registering Pause on the back key lets the countdown be interrupted.
    /// </summary>
    public void PauseCancel()//일시정지 취소
    {
        BackKeyControl.AddClose(
            delegate ()
            {
                Pause();
            }
        );
        go_PauseRun.SetActive(false);
        // StartCoroutine runs the coroutine up to its first yield immediately, so the first
        // countdown number is already showing before input is disabled.
        StartCoroutine("PauseCancelCountDown");
        // Input is turned off for the whole countdown and turned back on at its last step, or when a pause stops it.
        eventSystem.enabled = false;
    }

    /// <summary>
    /// Runs while Time.timeScale is 0, so it waits with WaitForSecondsRealtime; a scaled
    /// WaitForSeconds would never finish. Steps i = 1, 2 and 3 show one number per second, and at i
    /// = 4, about three seconds in, the game resumes.
    /// </summary>
    IEnumerator PauseCancelCountDown()//일시정지 종료 카운트다운
    {
        im_CountDown.gameObject.SetActive(true);
        bool bl_CountDownSound = false;
        // Reset to scale 1 on every run because the final step leaves the image at scale 2.
        im_CountDown.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        for (int i = 1; i < 5; i++)
        {
            if (i == 4)
            {
                im_CountDown.GetComponent<RectTransform>().localScale = new Vector2(2, 2);
                // Restarts the clip that Pause saved, then undoes everything Pause changed: input,
                // the pause button, time scale and both move directions.
                audioControl.PlayBGM(audioClip);
                im_CountDown.gameObject.SetActive(false);
                eventSystem.enabled = true;
                go_Pause.SetActive(true);
                Time.timeScale = 1;
                setEnableMoveUp(true);
                setEnableMoveDown(true);
            }
            else
            {
                // The countdown sound starts on the second number, not the first.
                if (i == 2 && !bl_CountDownSound)
                {
                    bl_CountDownSound = true;
                    audioControl.SubPlayEffectSound(Params.AudioClip.CountDown);
                }
                // 4 - i maps steps 1, 2 and 3 to sprites named 3, 2 and 1; if the load returns
                // nothing of type Sprite, the as cast yields null.
                im_CountDown.sprite = Resources.Load("Images/UIs/Icons/" + (4 - i), typeof(Sprite)) as Sprite;//이미지 교체
            }
            // After resuming, the loop still waits one more real second before the coroutine ends.
            // A Pause during that second only stops this final wait.
            yield return new WaitForSecondsRealtime(1);
        }
    }

   
    /// <summary>
    /// Handles both directions: bl_In true enters the bonus stage and false leaves it. Running and
    /// movement stay off for the whole transition, which is two scaled half-second waits plus one
    /// frame, and come back only at the end.
    /// </summary>
    IEnumerator BonusStage(bool bl_In)//보너스 스테이지
    {
        bl_Run = false;
        setEnableMoveUp(false);
        setEnableMoveDown(false);

        if (!bl_In)
        {//보너스 스테이지 처리
            // Leaving marks the bonus as over: bl_Bonus is cleared and bl_BonusFinish records that
            // the bonus finished.
            bl_Bonus = false;
            bl_BonusFinish = true;
        }

        userControl.StopRandomBox();
        // The argument grows with stage and map count, e.g. stage 2 with it_MapCount 3 gives 2 * 3
        // * 20 = 120.
        userControl.Stop(it_CurrentStage * stageData.it_MapCount * 20f);
        am_UI.SetTrigger("UIBonusIn");
        // Waits half a second of scaled time after the UIBonusIn trigger before the swap below. In
        // the swap, boss grounds, boss buildings, bonus items and the bonus money text are shown
        // only in the bonus, and every other listed object only outside it.
        yield return new WaitForSeconds(0.5f);
        tf_Backgrounds.gameObject.SetActive(!bl_In);
        tf_Buildings.gameObject.SetActive(!bl_In);
        tf_BossBuildings.gameObject.SetActive(bl_In);
        tf_Cars.gameObject.SetActive(!bl_In);
        tf_Characters.gameObject.SetActive(!bl_In);
        tf_Colleagues.gameObject.SetActive(!bl_In);
        tf_Foregrounds.gameObject.SetActive(!bl_In);
        tf_Grounds.gameObject.SetActive(!bl_In);
        tf_BossGrounds.gameObject.SetActive(bl_In);
        tf_Items.gameObject.SetActive(!bl_In);
        tf_Obstacles.gameObject.SetActive(!bl_In);
        tf_LineIndicators.gameObject.SetActive(!bl_In);
        go_Map.SetActive(!bl_In);
        tf_BonusItems.gameObject.SetActive(bl_In);
        tf_Skill.gameObject.SetActive(!bl_In);
        tx_BonusMoney.gameObject.SetActive(bl_In);
        tx_Combo.gameObject.SetActive(!bl_In);

        if (bl_In)
        {//보너스 처리
            // Weather effects are switched off for the bonus, with fl_WindSpeed held at 0; the
            // exit path restarts them.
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
                fl_WindSpeed = 0;
            }
            tf_GetBonusList.gameObject.SetActive(false);
            fl_NextBonusManholeXPos = 0;
            // The user's X position is saved before ChangeMapPos(0) moves it, and the exit path
            // restores it from fl_BonusOriginUserXPos.
            fl_BonusOriginUserXPos = userControl.getXPos();
            userControl.ChangeMapPos(0);
            BonusTimeChange();
            go_Fever.SetActive(false);
            // Lays six sidewalk pieces under tf_BossGrounds at x = 0, 20, 40, 60, 80 and 100, with
            // z 7.3.
            for (int i = 0; i < 6; i++)
            {
                GameObject go = Instantiate(oj_BonusSideWalk) as GameObject;
                go.transform.SetParent(tf_BossGrounds);
                go.transform.localPosition = new Vector3(i * 20 + 0, 0, 7.3f);
            }
            // The bonus money text starts at 0, between the localized prefix and unit words.
            tx_BonusMoney.text = Language.getWord(Language.Scene.GoToWork, "BONUS ") + 0 + Language.getWord(Language.Scene.GoToWork, "만");
        }
        else
        {
            // Rain comes back only when the current stage is not SubWay, while wind comes back on
            // any stage.
            if (weatherSort == Params.WeatherSort.Rain && en_StageList[it_CurrentStage] != Params.Stage.SubWay)
            {
                go_Rain.SetActive(true);
                StartCoroutine("RainCircleControl");
            }
            else if (weatherSort == Params.WeatherSort.Wind)
            {
                go_Wind.SetActive(true);
                rt_Wind.gameObject.SetActive(true);
                StartCoroutine("WindControl");
            }
            userControl.ChangeMapPos(fl_BonusOriginUserXPos);
            // The fever object comes back only if fl_FeverCount is at least 100.
            if (fl_FeverCount >= 100)
            {
                go_Fever.SetActive(true);
            }
            // RemoveChild is applied to each bonus-only parent, the same parents that the entry
            // path fills, including the sidewalk pieces.
            RemoveChild(tf_BossGrounds);
            RemoveChild(tf_BossBuildings);
            RemoveChild(tf_BonusItems);
        }
        
        // Waits one frame after the swap before the BGM change and the UIBonusInFinish trigger.
        yield return null;
        if (bl_In)
        {
            audioControl.PlayBGM(Params.AudioClip.PlayOverTime);
        }
        else
        {
            audioControl.PlayBGM(Params.AudioClip.Play);
        }
        am_UI.SetTrigger("UIBonusInFinish");
        yield return new WaitForSeconds(0.5f);
        if (bl_In)
        {
            // The tutorial dialog appears only while PlayerPrefs lacks BonusStageTutorial, and its
            // callback sets that key, so later entries take the else branch. Until the callback
            // runs, bl_Run, movement and bl_Bonus stay off.
            if (!UnityEngine.PlayerPrefs.HasKey("BonusStageTutorial"))
            {
                GameObject go = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                go.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.BonusStage, false, 0,
                    delegate ()
                    {
                        bl_Run = true; 
                        goToWorkManager.setEnableMoveUp(true);
                        goToWorkManager.setEnableMoveDown(true);
                        PlayerPrefs.SetInt("BonusStageTutorial", 1);
                        bl_Bonus = true;
                        userControl.RunFever();
                    }
                );
            }
            else
            {
                // Same start as the tutorial callback, without the dialog.
                bl_Run = true;
                setEnableMoveUp(true);
                setEnableMoveDown(true);
                bl_Bonus = true;
                userControl.RunFever();
            }
        }
        else
        {
            bl_Run = true;
            setEnableMoveUp(true);
            setEnableMoveDown(true);
            // Leaving resumes with RunMiniFever, and FeverFull receives whether the fever count is
            // at least 100.
            userControl.RunMiniFever();
            userControl.FeverFull(fl_FeverCount >= 100);
        }
    }

    /// <summary>
    /// Animates the result panel by counting up each character's distance in 30 steps of about 1/30
    /// s. Each step moves that character's marker and the shared fill bar and updates the floor,
    /// distance and boss-count text. The total run time is about one second per character plus the
    /// fixed waits.
    /// </summary>
    IEnumerator AngelResult()//천사 결과
    {

        // The text starts at floor 1, 0 m and 0 bosses before the panel trigger fires.
        tf_AngelResult.GetChild(2).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}층, {1}m\r\n보스 처치 {2}"), 1, 0, 0);
        am_UI.SetTrigger("UIResultAngel");
        yield return new WaitForSeconds(0.8f);
        float fl_TotalDistance = 0;

        // The sum of all characters' distances scales every marker position and fill amount, so
        // each ratio runs from 0 to 1.
        foreach (float fl_Distance in ht_ChrDistanceList.Values)
        {
            fl_TotalDistance += fl_Distance;
        }

        int it_Floor = 1;

        float fl_AllDistance = 0;
        // Characters are processed in ja_ChrOrderList order. Marker i is child 1 + i of child 1,
        // after the fill image at child 0.
        for (int i = 0; i < stageData.ja_ChrOrderList.Length; i++)
        {
            tf_AngelResult.GetChild(1).GetChild(1 + i).gameObject.SetActive(true);
            float fl_Distance = 0;
            for (int j = 0; j < 30; j++)
            {
                // Each step adds a thirtieth of the character's distance to both its own count and
                // the running total. After 30 steps the running total equals the sum so far, up to
                // float rounding.
                fl_Distance += ((float)ht_ChrDistanceList[stageData.ja_ChrOrderList[i].it_ChrIdx] / 30);
                fl_AllDistance += ((float)ht_ChrDistanceList[stageData.ja_ChrOrderList[i].it_ChrIdx] / 30);

                // Floor search: stage lengths are added until the running total is below the
                // cumulative length, and the floor is that stage's one-based index. With lengths
                // 100 and 150, a total of 120 gives floor 2 and a total of exactly 100 also gives
                // floor 2. A total of 300 passes both stages, and the check below adds one for
                // floor 3.
                float fl_AllStageDistance = 0;
                for (int k = 0; k < al_StageDistanceList.Count; k++)
                {
                    fl_AllStageDistance += (float)al_StageDistanceList[k];
                    it_Floor = k + 1;
                    if (fl_AllDistance < fl_AllStageDistance)
                    {
                        break;
                    }
                }
                
                // The test is strictly greater, so a total exactly equal to the summed stage
                // lengths stays on the last stage.
                if(fl_AllDistance > fl_AllStageDistance)
                {
                    it_Floor += 1;
                }

                tf_AngelResult.GetChild(1).GetChild(1 + i).GetChild(0).GetComponent<Text>().text = Util.getFloatNumber(fl_Distance, 1) + "m";
                // Maps the running ratio from 0..1 to an x position from -500 to 500.
                tf_AngelResult.GetChild(1).GetChild(1 + i).localPosition = new Vector2(fl_AllDistance / fl_TotalDistance * 1000 - 500, 0);
                tf_AngelResult.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = fl_AllDistance / fl_TotalDistance;
                // The boss count is (floor - 1) / 5 in integer math: floors 1 to 5 give 0 and
                // floor 11 gives 2.
                tf_AngelResult.GetChild(2).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}층, {1}m\r\n보스 처치 {2}"), it_Floor, Util.getFloatNumber(fl_AllDistance, 1), (it_Floor - 1) / 5);

                // This wait is scaled, so the count-up slows or stops if Time.timeScale changes.
                yield return new WaitForSeconds(0.033333333f);
            }
            // After the 30 steps, the label is replaced with the exact stored distance, removing
            // the rounding accumulated from the summed thirtieths.
            tf_AngelResult.GetChild(1).GetChild(1 + i).GetChild(0).GetComponent<Text>().text = Util.getFloatNumber((float)ht_ChrDistanceList[stageData.ja_ChrOrderList[i].it_ChrIdx], 1) + "m";
        }
        // The final text uses the exact total, while the floor and boss count come from the loop's
        // last step.
        tf_AngelResult.GetChild(2).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.GoToWork, "{0}층, {1}m\r\n보스 처치 {2}"), it_Floor, Util.getFloatNumber(fl_TotalDistance, 1), (it_Floor - 1) / 5);

        // Child ja_ChrOrderList.Length is the last character's marker; it is pinned to the right
        // end and the bar is set full.
        tf_AngelResult.GetChild(1).GetChild(stageData.ja_ChrOrderList.Length).localPosition = new Vector2(500, 0);
        tf_AngelResult.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1;
        yield return new WaitForSeconds(0.2f);
        am_UI.SetTrigger("UIResultAngelFinish");
        yield return new WaitForSeconds(0.5f);
        // The back key is registered only after the finish animation, so OK cannot be reached
        // through it earlier.
        BackKeyControl.AddClose(
                delegate ()
                {
                    OK();
                }
        );
    }
}
