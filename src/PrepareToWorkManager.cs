/*
 * Runs a screen where the player swipes through a row of company cards, picks a stage step and a
 * mode, and starts a run, a taxi ride or an item use by posting requests through WWWHelper. Start
 * builds the cards from SaveData, wires the drag callbacks of sr_ComList and starts three
 * coroutines: ComTimer and FatigueTime restart themselves every second, and MoveComList restarts
 * each frame until the card row reaches its target. The centred card index it_ComPos and the stage
 * step it_StageLevel are the state most handlers read; MoveComList resets the step on every
 * arrival, and ChangeStageLevel advances it and redraws the card pay labels through setComList.
 * Every server reply comes back through OnHttpRequest, which branches on the request name, writes
 * results into SaveData and either redraws this screen or hands a StageData to the GoToWork scene.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class PrepareToWorkManager : MonoBehaviour
{
    /// <summary>
    /// Parent that OnClickShop and the ComBoost shortage popup attach the shop under, and where
    /// ChangeStageLevel returns bt_StageLevel after it has been moved under go_Block.
    /// </summary>
    public RectTransform rt_Background;
    /// <summary>
    /// Root of the localized UI; its sizeDelta.x and localScale.x also feed the horizontal offset
    /// that setColor and the card scaling measure distance from.
    /// </summary>
    public RectTransform rt_UI;

    /// <summary>
    /// One card per company position. Index i lines up with SaveData company position i and with
    /// im_NavigationList[i]. setComList reaches the card's parts only by child index 0 to 7, so the
    /// child order of each card is part of the contract with this code.
    /// </summary>
    public Transform[] tf_ComList;
    /// <summary>
    /// Slot 0 shows the devilking and slots 1 and 2 show the company's two characters. ClickCom
    /// addresses children 0 to 5 of each slot by index.
    /// </summary>
    public Transform[] tf_ChrList;

    /// <summary>
    /// Shown in the com-fail and it_UserTutorialWatch paths of Start, together with one control
    /// reparented under it. ChangeStageLevel undoes this for bt_StageLevel by moving it back to
    /// rt_Background and hiding the block.
    /// </summary>
    public GameObject go_Block;
    public GameObject go_Left;
    public GameObject go_Right;
    public GameObject go_ChrSelect;
    public GameObject go_ModeSelect;

    /// <summary>
    /// Scroll view whose content is tf_ComListContent. Its begin-drag, drag and end-drag callbacks
    /// set in Start stop the timers, track the drag direction and pick the card to snap to.
    /// </summary>
    public MyScrollRect sr_ComList;
    /// <summary>
    /// Its local x is the scroll position that MoveComList animates. Card n rests at x = -320 * n,
    /// so card 0 is at 0 and card 2 at -640.
    /// </summary>
    public Transform tf_ComListContent;
    public Transform tf_GoToWork;
    /// <summary>
    /// Children 0 to 3 are the round markers and child 4 is the boss marker. Start and MoveComList
    /// switch between the two sets from the company's it_ComPlayCount.
    /// </summary>
    public Transform tf_BossStageList;
    /// <summary>
    /// Taxi panel addressed by child index. Child 1 holds the progress fill and the moving icon,
    /// child 2 the riding text, child 3 the result texts, child 4 the ticket count, and child 5 the
    /// fatigue gauge (fill, label, countdown, recovery item count).
    /// </summary>
    public Transform tf_Taxi;

    public Button bt_GoToWork;
    public Button bt_ComBoost;
    public Button bt_StageLevel;
    public Button bt_Taxi;

    /// <summary>
    /// One dot per card position. MoveComList gives the dot whose index equals it_ComPos the Round2
    /// sprite and every other dot the Round1 sprite.
    /// </summary>
    public Image[] im_NavigationList;
    public Image im_GoToWork;
    public Image im_Mode;

    public Text tx_StageLevel;
    public Text tx_StageLevelMoney;
    public Text tx_TaxiTicket;
    public Text tx_Level;

    SaveData saveData;
    WWWHelper wwwHelper;

    /// <summary>
    /// Zero-based index of the centred card and the SaveData company position that all handlers act
    /// on. It stays in step with the scroll target fl_MoveEndPosX = -320 * it_ComPos.
    /// </summary>
    int it_ComPos;
    /// <summary>
    /// Character slot chosen in the picker. OnClickChrSelect stores it, and OnClickMode later sends
    /// it as it_ComChr.
    /// </summary>
    int it_ChrPos;
    /// <summary>
    /// Looked up by company position in OnClickGoToWork to find the chosen character for that card.
    /// </summary>
    Hashtable ht_SelectedChr = new Hashtable();
    /// <summary>
    /// Fatigue after subtracting the recovery earned since dt_UserFatigueTime, recomputed by
    /// FatigueTime every second and by the FatigueRecovery and GoToWorkTaxi replies. Any value
    /// above 90 blocks every go-to-work path in this class.
    /// </summary>
    int it_UserFatigue = 100;
    /// <summary>
    /// -1 means no step has been chosen yet. Steps 0 to 3 scale the shown pay to 100%, 60%, 35% and
    /// 20%, and lower the shown stage level by 20 per step. The value is sent as it_StageLevel with
    /// each GoToWork request.
    /// </summary>
    int it_StageLevel = -1;
    /// <summary>
    /// Filled from the GoToWorkTaxi reply and sent back unchanged by TaxiMove in the
    /// GoToWorkResultTaxi request.
    /// </summary>
    string st_SecretKey = string.Empty;

    AudioControl audioControl;

    /// <summary>
    /// Counts the frames of the current snap animation. Each frame moves 2 px more than the one
    /// before, so the end-drag handler resets it to 0 to make every snap start slowly.
    /// </summary>
    int it_MoveCount;
    /// <summary>
    /// Last non-zero direction of the drag, -1 or +1, or 0 if the content never moved. The end-drag
    /// handler uses it to round the resting card forward, backward or to the nearest card.
    /// </summary>
    int it_MoveSign;
    /// <summary>
    /// Local x that MoveComList animates tf_ComListContent towards. It is always a multiple of 320
    /// at or below 0 when it is set from it_ComPos.
    /// </summary>
    float fl_MoveEndPosX;
    /// <summary>
    /// Content x seen at the previous drag callback, so that each callback can compare against it
    /// to get the drag direction.
    /// </summary>
    float fl_DragPosX;

    /// <summary>
    /// Shop prefab loaded once in Start and instantiated on each shop open.
    /// </summary>
    UnityEngine.Object oj_Shop;
    /// <summary>
    /// Handle of the running TaxiMove coroutine. TaxiClose reads a non-null value as a ride in
    /// progress and asks for confirmation before stopping it; the GoToWorkResultTaxi reply sets it
    /// back to null.
    /// </summary>
    Coroutine ct_TaxiMove;

    /// <summary>
    /// Plays the click, drops the last registered back-key close action, then loads Main2, the same
    /// scene the back-key action registered in Start loads.
    /// </summary>
    public void OnClickBack()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();
        ClickBack();
    }

    public void ClickBack()
    {
        SceneManager.LoadScene("Main2");
    }

    /// <summary>
    /// Sets up the screen in a fixed order. It restores the card position, loads shared services,
    /// builds the cards, sets the stage step and button states, wires the scroll callbacks, applies
    /// the mode sprites, and then starts MoveComList, the initial colouring and ComTimer. SaveData
    /// must be assigned before setComList, and wwwHelper before any request can be posted.
    /// </summary>
    void Start()
    {
        // Clears back-key actions left by the previous screen, then registers a single base action
        // that returns to Main2.
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(() =>
        {
            ClickBack();
        });

        Language.changeWords(Language.Scene.PrepareToWork, rt_UI);

        saveData = SaveData.Instance();

        // Restores the card last used for a successful GoToWork, which the GoToWork reply saves
        // under it_PrepareComPos. If that position no longer holds a company, the screen falls
        // back to card 0.
        it_ComPos = PlayerPrefs.GetInt("it_PrepareComPos", 0);

        if (!saveData.hasComDataByComPos(it_ComPos))
            it_ComPos = 0;

        // Runs only for devilking rank -1 with a company at the restored position. A per-company
        // PlayerPrefs value of 2 opens the ComFail dialog once: its callback shows the block with
        // the stage-level button under it and sets the value to -1, so later visits skip the
        // dialog.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 && saveData.getComDataByComPos(it_ComPos) != null)
        {
            int result = PlayerPrefs.GetInt("Com" + saveData.getComDataByComPos(it_ComPos).it_ComIdx, 0);
            if (result == 2)
            {
                GameObject goDialog = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Dialog"));
                goDialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.ComFail, true, 0, () =>
                {
                    go_Block.SetActive(true);
                    bt_StageLevel.transform.SetParent(go_Block.transform);
                    PlayerPrefs.SetInt("Com" + saveData.getComDataByComPos(it_ComPos).it_ComIdx, -1);
                });
            }
        }

        // Sets the snap target to the restored card so that the MoveComList started at the end of
        // Start glides the row there. For example, position 2 gives -640.
        fl_MoveEndPosX = it_ComPos * -320f;

        oj_Shop = Resources.Load("Prefabs/UIs/Shop2");

        // Reuses the audio object a previous scene left alive, found by the name Unity gives an
        // instantiated clone. Otherwise it creates the object and marks it to persist through
        // DontDestory.
        GameObject goAudio = GameObject.Find("Audio(Clone)");
        if (goAudio == null)
        {
            goAudio = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Audio"));
            audioControl = goAudio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        } else
        {
            audioControl = goAudio.GetComponent<AudioControl>();
        }

        // Restarts the main BGM only when a different base clip is playing, so the music continues
        // across screens that share it.
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Main)
            audioControl.PlayBGM(Params.AudioClip.Main);

        wwwHelper = WWWHelper.Instance;
        // Subscribes to the shared helper's reply event. OnDestroy removes the same handler.
        wwwHelper.OnHttpRequest += OnHttpRequest;

        setComList();

        // it_UserTutorialWatch 1 shows the block straight away with the go-to-work area under it.
        // The exact rank 2, EXE 500, watch 6 case does the same only after the State6 dialog is
        // closed.
        if (saveData.getUserData().it_UserTutorialWatch == 1)
        {
            go_Block.SetActive(true);
            tf_GoToWork.SetParent(go_Block.transform);
        } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500 && saveData.getUserData().it_UserTutorialWatch == 6)
        {
            GameObject goDialog = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Dialog"));
            goDialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State6, true, 1, () =>
            {
                go_Block.SetActive(true);
                tf_GoToWork.SetParent(go_Block.transform);
            });
        }

        // it_StageLevel is still -1 here, so this moves it to step 0 for a sort-0 company, or sets
        // the fixed labels for other cases.
        ChangeStageLevel();

        if (saveData.hasComDataByComPos(it_ComPos))
        {
            bt_GoToWork.interactable = true;

            //! 회사 부스터 사용 가능 여부
            DateTime dt_Com = Util.getParsedDate(saveData.getComDataByComPos(it_ComPos).dt_ComBoostTime);
            // The boost counts as active until 30 minutes after dt_ComBoostTime. For example, a
            // boost at 10:00 checked at 10:20 shows a 10-minute countdown and disables the button,
            // while at 10:31 the button is enabled again.
            if (dt_Com + TimeSpan.FromMinutes(30) >= Util.NowTime())
            {
                bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>부스터 사용</size>\r\n<color=#b6ff00>남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getComDataByComPos(it_ComPos).dt_ComBoostTime) + TimeSpan.FromMinutes(30)) + "</color>";
                bt_ComBoost.interactable = false;
            }
            else
            {
                bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>회사 부스터\r\n사용 전</size>");
                bt_ComBoost.interactable = true;
            }

            //! 보스 스테이지 체크
            if (saveData.getComDataByComPos(it_ComPos).it_ComPlayCount % 4 == 3)
            {
                // Every fourth run, that is play counts 3, 7, 11 and so on where count % 4 == 3,
                // hides all four round markers and shows only the boss marker at child 4.
                for (int i = 0; i < 4; i++)
                {
                    tf_BossStageList.GetChild(i).gameObject.SetActive(false);
                }

                tf_BossStageList.GetChild(4).gameObject.SetActive(true);
            }
            else
            {
                // Otherwise the first count % 4 markers are filled. For example, a play count of 6
                // gives 6 % 4 = 2, so markers 0 and 1 get Round2 and marker 2 gets Round1. Marker
                // 3 is only re-enabled and keeps its sprite.
                for (int i = 0; i < 4; i++)
                {
                    tf_BossStageList.GetChild(i).gameObject.SetActive(true);

                    if (i < 3)
                    {
                        if (i < saveData.getComDataByComPos(it_ComPos).it_ComPlayCount % 4)
                        {
                            tf_BossStageList.GetChild(i).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round2", typeof(Sprite));
                        } else
                        {
                            tf_BossStageList.GetChild(i).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round1", typeof(Sprite));
                        }
                    }
                }

                tf_BossStageList.GetChild(4).gameObject.SetActive(false);
            }
        }
        else
        {
            // With no company at this position, the boost label is blanked, all rounds are shown
            // unfilled, and the go-to-work and stage-level buttons are disabled.
            bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
            bt_ComBoost.interactable = false;

            for (int i = 0; i < 4; i++)
            {
                tf_BossStageList.GetChild(i).gameObject.SetActive(true);

                if (i < 3)
                {
                    tf_BossStageList.GetChild(i).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round1", typeof(Sprite));
                }
            }

            tf_BossStageList.GetChild(4).gameObject.SetActive(false);

            bt_GoToWork.interactable = false;
            bt_StageLevel.interactable = false;
        }

        // Shows the number of ComBoost items owned. OnClickShop and the ComBoost reply refresh the
        // same label.
        bt_ComBoost.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;

        // Left right 오프셋
        sr_ComList.transform.GetChild(0).GetChild(0).GetComponent<HorizontalLayoutGroup>().padding.right = (int)(rt_UI.sizeDelta.x - 570);

        // Horizontal shift applied to each card's world x so that the centred card measures near
        // 0. For example, a UI width of 1080 at scale 1 gives (540 - 400) * 1 = 140.
        int it_OffSet = (int)(((rt_UI.sizeDelta.x / 2 - 400) * rt_UI.localScale.x));

        // Recomputed on every scroll change. Cards within 300 units of centre shrink linearly from
        // 1.0 to 0.8; for example, a distance of 150 gives 1 - 0.2 * 150 / 300 = 0.9. Cards
        // farther away stay at 0.8, which matches the formula at exactly 300, so the size has no
        // jump.
        sr_ComList.onValueChanged.AddListener((Vector2 a) =>
        {
            for (int i = 0; i < tf_ComList.Length; i++)
            {
                if (Math.Abs(tf_ComList[i].position.x + it_OffSet) < 300)
                {
                    tf_ComList[i].localScale = new Vector3(1.0f - 0.2f * Math.Abs(tf_ComList[i].position.x + it_OffSet) / 300.0f, 1.0f - 0.2f * Math.Abs(tf_ComList[i].position.x + it_OffSet) / 300.0f, 1.0f);
                }
                else
                {
                    tf_ComList[i].localScale = new Vector3(0.8f, 0.8f, 1.0f);
                }

                // Darkens each card and its texts by the same centre distance used for the scale,
                // so a card fades as it moves away from the centre.
                setColor(saveData.getComDataByComPos(i), tf_ComList[i], (tf_ComList[i].position.x + it_OffSet));
            }
        });

        // While the row is being dragged, no card counts as selected. This disables the three
        // buttons and stops the boost timer and any running snap, so neither writes to the button
        // or the content during the drag.
        sr_ComList.setOnBeginDragListener(() =>
        {
            bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
            bt_GoToWork.interactable = false;
            bt_ComBoost.interactable = false;
            bt_StageLevel.interactable = false;

            StopCoroutine("ComTimer");
            StopCoroutine("MoveComList");
        });

        sr_ComList.setOnDragListener(() =>
        {
            // Only non-zero moves update the direction, so a drag that rests before release keeps
            // the last real direction instead of resetting it to 0.
            if (Math.Sign(tf_ComListContent.localPosition.x - fl_DragPosX) != 0)
                it_MoveSign = Math.Sign(tf_ComListContent.localPosition.x - fl_DragPosX);

            fl_DragPosX = tf_ComListContent.localPosition.x;
        });

        sr_ComList.setOnEndDragListener(() =>
        {
            it_MoveCount = 0;
            float fl_T = tf_ComListContent.localPosition.x;

            // Picks the integer card offset from the release x, with fl_T = -500 as the example.
            // Sign 0 rounds to the nearest card: (int)(-3.125) - (int)(-1.5625) = -3 - (-1) = -2,
            // so the row rests at -640. Sign -1 moves one card past the truncated value:
            // (int)(-1.56) - 1 = -2. Sign +1 keeps the truncated value, -1, so the row rests at
            // -320.
            if (it_MoveSign == 0)
            {
                it_ComPos = ((int)(fl_T / 160f) - (int)(fl_T / 320f));
            } else if (it_MoveSign == -1)
            {
                it_ComPos = ((int)(fl_T / 320f) - 1);
            }
            else
            {
                it_ComPos = ((int)(fl_T / 320f));
            }

            // Clamps below the last card. With 5 cards the smallest offset is 1 - 5 = -4, so the
            // row cannot rest at or beyond x = -1280 - 320.
            if (it_ComPos < (1 - tf_ComList.Length))
            {
                it_ComPos = (1 - tf_ComList.Length);
            }

            // The target x keeps the negative offset, while the position index is its absolute
            // value. For example, an offset of -2 gives a target x of -640 and it_ComPos 2.
            fl_MoveEndPosX = it_ComPos * 320f;
            it_ComPos = Math.Abs(it_ComPos);

            StartCoroutine("MoveComList");
        });

        StartCoroutine("FatigueTime");

        // it_Mode 1 selects the GoToWorkStart2, ModeHard and GoToWork2 sprites; any other value,
        // including an unset key that reads 0, selects the set ending in 1.
        if (PlayerPrefs.GetInt("it_Mode") == 1)
        {
            im_GoToWork.sprite = (Sprite)Resources.Load("Images/UIs/Button/GoToWorkStart2", typeof(Sprite));
            im_Mode.sprite = (Sprite)Resources.Load("Images/UIs/Button/ModeHard", typeof(Sprite));

            for (int i = 0; i < tf_ComList.Length; i++)
            {
                tf_ComList[i].GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Background/GoToWork2", typeof(Sprite));
            }
        }
        else
        {
            im_GoToWork.sprite = (Sprite)Resources.Load("Images/UIs/Button/GoToWorkStart1", typeof(Sprite));
            im_Mode.sprite = (Sprite)Resources.Load("Images/UIs/Button/ModeNormal", typeof(Sprite));

            for (int i = 0; i < tf_ComList.Length; i++)
            {
                tf_ComList[i].GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Background/GoToWork1", typeof(Sprite));
            }
        }

        StartCoroutine("MoveComList");

        // Gives each card an initial shade before any scroll event, using i * 280 as its distance
        // from centre. Card 0 therefore starts at full brightness.
        for (var i = 0; i < tf_ComList.Length; i++)
        {
            setColor(saveData.getComDataByComPos(i), tf_ComList[i], i * 280);
        }


        StartCoroutine("ComTimer");
    }

    /// <summary>
    /// Refreshes the boost text and button state for the centred company once per second, then
    /// restarts itself by name. Because it is started by name, StopCoroutine("ComTimer") ends the
    /// chain; the begin-drag handler and OnClickUseComBoost rely on this.
    /// </summary>
    IEnumerator ComTimer()
    {
        yield return new WaitForSeconds(1);

        if (saveData.hasComDataByComPos(it_ComPos))
        {
            var comData = saveData.getComDataByComPos(it_ComPos);

            // While the button is disabled and now falls between dt_ComBoostTime and 30 minutes
            // after it, the countdown text is rewritten. In every other case the idle text is
            // shown and the button is re-enabled, so the button re-enables itself about one second
            // after a boost expires.
            if (bt_ComBoost.interactable == false && Util.getParsedDate(comData.dt_ComBoostTime) <= Util.NowTime() && Util.getParsedDate(comData.dt_ComBoostTime) + TimeSpan.FromMinutes(30) >= Util.NowTime())
            {
                bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>부스터 사용</size>\r\n<color=#b6ff00>남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(comData.dt_ComBoostTime) + TimeSpan.FromMinutes(30)) + "</color>";
            }
            else
            {
                bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>회사 부스터\r\n사용 전</size>");
                bt_ComBoost.interactable = true;
            }
        }

        StartCoroutine("ComTimer");     
    }

    /// <summary>
    /// Animates the 120-second taxi ride one step per second, then asks the server for the result.
    /// The coroutine handle is kept in ct_TaxiMove so that TaxiClose or the result reply can stop
    /// it.
    /// </summary>
    IEnumerator TaxiMove()
    {
        // Keeps the device screen on for the whole ride, because the progress only advances while
        // this coroutine runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        for (int i = 0; i < 120; i++)
        {
            // At step i, the fill is i / 120 and the icon x runs from -400 to 400. For example, i
            // = 60 gives a fill of 0.5, x = 800 * 0.5 - 400 = 0, and 60 seconds shown as
            // remaining.
            tf_Taxi.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = i / 120.0f;
            tf_Taxi.GetChild(1).GetChild(1).GetComponent<RectTransform>().localPosition = new Vector2(800 * i / 120.0f - 400, 0);
            tf_Taxi.GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "남은 시간 ") + (120 - i) + Language.getWord(Language.Scene.PrepareToWork, "초");

            yield return new WaitForSeconds(1);
        }

        // Sets the bar, icon and timer to their end state, because the loop's last step is i =
        // 119, which leaves the fill at 119 / 120.
        tf_Taxi.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
        tf_Taxi.GetChild(1).GetChild(1).GetComponent<RectTransform>().localPosition = new Vector2(400f, 0);
        tf_Taxi.GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "남은 시간 ") + "0" + Language.getWord(Language.Scene.PrepareToWork, "초");

        // SleepTimeout.NeverSleep is -1, so this sets -2, the value of SleepTimeout.SystemSetting,
        // which hands screen dimming back to the device setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep - 1;

        // Sends the key received in the GoToWorkTaxi reply. The GoToWorkResultTaxi branch of
        // OnHttpRequest shows the outcome and clears ct_TaxiMove.
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("st_SecretKey", st_SecretKey);
        wwwHelper.post("GoToWorkResultTaxi", null, true, wwwForm);
    }

    /// <summary>
    /// Shades a card subtree by its distance fl_XPos from centre, recursing into every child with
    /// the same distance. Images are grey-scaled from 1.0 at distance 0 down to 0.1 at 500 or more.
    /// Texts are first tinted by how the shown pay compares with the base pay, then multiplied by
    /// the same factor, so pay colours stay in line with setComList.
    /// </summary>
    void setColor(SaveData.ComData comData, Transform tf_Com, float fl_XPos)
    {
        var f_Depth = 1.0f - fl_XPos * fl_XPos / 800 / 1000;
        if (f_Depth < 0.3f)
        {
            f_Depth = 0.3f;
        }

        f_Depth = 1.0f;

        if (tf_Com.GetComponent<Image>() != null)
        {
            if (Math.Abs(fl_XPos) < 500.0f)
            {
                // The brightness factor is 1 - 0.9 * |x| / 500. For example, x = 250 gives 0.55 on
                // each RGB channel, and the 0.1 floor beyond 500 matches the formula's value at
                // exactly 500.
                tf_Com.GetComponent<Image>().color = new Color(1.0f - 0.9f * Math.Abs(fl_XPos) / 500.0f, 1.0f - 0.9f * Math.Abs(fl_XPos) / 500.0f, 1.0f - 0.9f * Math.Abs(fl_XPos) / 500.0f, f_Depth);
            }
            else
            {
                tf_Com.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, f_Depth);
            }
        }
        else if (tf_Com.GetComponent<Text>() != null)
        {
            var color = new Color();

            // Only a text containing the localized pay unit word gets a pay tint. Card names,
            // levels and texts on an empty card (null comData) stay white before dimming.
            if (comData != null)
            {
                if (tf_Com.GetComponent<Text>().text.Contains(Language.getWord(Language.Scene.PrepareToWork, "만")))
                {
                    // Recomputes the shown pay exactly as setComList does, casting to long after
                    // each factor. For example, a base of 1000 in mode 1 at step 2 gives 1500 and
                    // then 525, which is below 1000, so the text is tinted orange; mode 1 at step
                    // 0 gives 1500, above 1000, so it is tinted red.
                    var lg_ComPay = comData.lg_ComPay;

                    if (PlayerPrefs.GetInt("it_Mode") == 1)
                    {
                        lg_ComPay = (long)(lg_ComPay * 1.5f);
                    }

                    // 난이도 0 100 / 1 60 / 2 35 / 3 20
                    if (it_StageLevel == 1)
                    {
                        lg_ComPay = (long)(lg_ComPay * 0.6f);
                    }
                    else if (it_StageLevel == 2)
                    {
                        lg_ComPay = (long)(lg_ComPay * 0.35f);
                    }
                    else if (it_StageLevel == 3)
                    {
                        lg_ComPay = (long)(lg_ComPay * 0.2f);
                    }

                    if (lg_ComPay < comData.lg_ComPay)
                    {
                        color = (Color32)new Color32(255, 163, 28, 255);
                    }
                    else if (lg_ComPay > comData.lg_ComPay)
                    {
                        color = (Color32)new Color32(255, 49, 93, 255);
                    }
                    else
                    {
                        color = Color.white;
                    }
                }
                else
                {
                    color = Color.white;
                }
            }
            else
            {
                color = Color.white;
            }

            // Multiplies the tint by the same distance factor used for images, so a red or orange
            // pay text darkens in step with its card.
            if (Math.Abs(fl_XPos) < 500.0f)
            {
                tf_Com.GetComponent<Text>().color = new Color(color.r * (1.0f - 0.9f * Math.Abs(fl_XPos) / 500.0f), color.g * (1.0f - 0.9f * Math.Abs(fl_XPos) / 500.0f), color.b * (1.0f - 0.9f * Math.Abs(fl_XPos) / 500.0f), f_Depth);
            }
            else
            {
                tf_Com.GetComponent<Text>().color = new Color(color.r * 0.1f, color.g * 0.1f, color.b * 0.1f, f_Depth);
            }
        }

        // The same distance is passed down, so every descendant of a card shares one shade. Nested
        // parts need no separate position lookup.
        if (tf_Com.childCount > 0)
        {
            for (int i = 0; i < tf_Com.childCount; i++)
            {
                setColor(comData, tf_Com.GetChild(i), fl_XPos);
            }
        }
    }

    /// <summary>
    /// Eases tf_ComListContent towards fl_MoveEndPosX, moving 2 * it_MoveCount px per frame, so n
    /// frames cover n(n+1) px. From 0 to -320 this takes 18 frames, reaching -342, after which the
    /// position is snapped to exactly -320. On arrival it redraws everything that depends on
    /// it_ComPos; otherwise it waits one frame and starts itself again.
    /// </summary>
    IEnumerator MoveComList()
    {
        // The sign is 0 when the content already sits on the target, for example on a Start with
        // no move needed. The arrival branch then runs on the first frame.
        int it_Sign = Math.Sign(fl_MoveEndPosX - tf_ComListContent.localPosition.x);
        it_MoveCount++;

        tf_ComListContent.localPosition = new Vector3(tf_ComListContent.localPosition.x + it_Sign * it_MoveCount * 2, tf_ComListContent.localPosition.y);

        // Arrival means the target was passed in the direction of travel, or no move was needed.
        // The overshoot is corrected by the snap below.
        if ((it_Sign == -1 && tf_ComListContent.localPosition.x < fl_MoveEndPosX) || it_Sign == 0 || (it_Sign == 1 && tf_ComListContent.localPosition.x > fl_MoveEndPosX))
        {
            // Resetting to -1 makes the following ChangeStageLevel land on step 0, so every newly
            // centred company starts at full pay.
            it_StageLevel = -1;
            ChangeStageLevel();

            tf_ComListContent.localPosition = new Vector3(fl_MoveEndPosX, tf_ComListContent.localPosition.y);

            for (int i = 0; i < im_NavigationList.Length; i++)
            {
                if (i == it_ComPos)
                {
                    im_NavigationList[i].sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round2", typeof(Sprite));
                }
                else
                {
                    im_NavigationList[i].sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round1", typeof(Sprite));
                }
            }

            // The same company-dependent button, boost and round-marker setup as in Start, now for
            // the card just reached.
            if (saveData.hasComDataByComPos(it_ComPos))
            {
                bt_GoToWork.interactable = true;

                // Restarts the boost countdown that the begin-drag handler stopped.
                StartCoroutine("ComTimer");

                //! 회사 부스터 사용 가능 여부
                DateTime dt_Com = Util.getParsedDate(saveData.getComDataByComPos(it_ComPos).dt_ComBoostTime);
                if (dt_Com + TimeSpan.FromMinutes(30) >= Util.NowTime())
                {
                    bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>부스터 사용</size>\r\n<color=#b6ff00>남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getComDataByComPos(it_ComPos).dt_ComBoostTime) + TimeSpan.FromMinutes(30)) + "</color>";
                    bt_ComBoost.interactable = false;
                }
                else
                {
                    bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>회사 부스터\r\n사용 전</size>");
                    bt_ComBoost.interactable = true;
                }

                //! 보스 스테이지 체크
                if (saveData.getComDataByComPos(it_ComPos).it_ComPlayCount % 4 == 3)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        tf_BossStageList.GetChild(i).gameObject.SetActive(false);
                    }

                    tf_BossStageList.GetChild(4).gameObject.SetActive(true);
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        tf_BossStageList.GetChild(i).gameObject.SetActive(true);

                        if (i < 3)
                        {
                            if (i < saveData.getComDataByComPos(it_ComPos).it_ComPlayCount % 4)
                            {
                                tf_BossStageList.GetChild(i).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round2", typeof(Sprite));
                            }
                            else
                            {
                                tf_BossStageList.GetChild(i).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round1", typeof(Sprite));
                            }
                        }
                    }

                    tf_BossStageList.GetChild(4).gameObject.SetActive(false);
                }
            }
            else
            {
                // An empty card shows unfilled rounds and disables go-to-work. The boost and
                // stage-level buttons stay as the begin-drag handler left them, which is disabled.
                for (int i = 0; i < 4; i++)
                {
                    tf_BossStageList.GetChild(i).gameObject.SetActive(true);

                    if (i < 3)
                    {
                        tf_BossStageList.GetChild(i).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Icons/Round1", typeof(Sprite));
                    }
                }

                tf_BossStageList.GetChild(4).gameObject.SetActive(false);

                bt_GoToWork.interactable = false;
            }
        }
        else
        {
            // Waits one frame, then continues the animation in a fresh coroutine started by name,
            // so StopCoroutine("MoveComList") in the begin-drag handler can cancel it.
            yield return null;

            StartCoroutine("MoveComList");
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Rebuilds the fatigue gauge from SaveData once per second. Each full 6 minutes (360000 ms)
    /// since dt_UserFatigueTime removes 10 points, and the gauge shows the time left until the next
    /// 10 points.
    /// </summary>
    IEnumerator FatigueTime()
    {
        it_UserFatigue = saveData.getUserData().it_UserFatigue;
        DateTime dt_UserFatigueTime = Util.getParsedDate(saveData.getUserData().dt_UserFatigueTime);

        // Example: a stored value of 80 with 14 minutes elapsed gives 840000 / 360000 = 2.33,
        // truncated to 2, so 20 points are removed and the value shown is 60. Any value at or
        // below 0 is clamped to 0 and the countdown is blanked.
        int it_UserFatigueRefresh = ((int)((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds / 360000.0f)) * 10;

        it_UserFatigue -= it_UserFatigueRefresh;

        if (it_UserFatigue <= 0)
        {
            it_UserFatigue = 0;
            tf_Taxi.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = 0.0f;
            tf_Taxi.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + "0/100";
            tf_Taxi.GetChild(5).GetChild(2).GetComponent<Text>().text = string.Empty;
        }
        else
        {
            // The time to the next step is the unused part of the current 6-minute block. With
            // 840000 ms elapsed, 840000 % 360000 = 120000, so 240000 ms remain.
            int it_Time = (int)(360000 - ((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds % 360000));
            tf_Taxi.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = (it_UserFatigue / 100.0f);
            tf_Taxi.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + it_UserFatigue + "/100";
            // Times above one minute show minutes and seconds, so 240000 shows 4 minutes 0
            // seconds. Anything up to 60000 shows seconds only, so 45000 shows 45 seconds.
            tf_Taxi.GetChild(5).GetChild(2).GetComponent<Text>().text = it_Time > 60000 ? it_Time / 1000 / 60 + Language.getWord(Language.Scene.PrepareToWork, "분 ") + (it_Time / 1000 % 60) + Language.getWord(Language.Scene.PrepareToWork, "초") : (it_Time / 1000) + Language.getWord(Language.Scene.PrepareToWork, "초");
        }

        yield return new WaitForSeconds(1);

        StartCoroutine("FatigueTime");
    }

    void OnDestroy()
    {
        // Removes the handler added in Start, so the shared WWWHelper.Instance stops calling this
        // object once it is destroyed.
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    /// <summary>
    /// Redraws every card from SaveData and the current mode and stage step. A filled position gets
    /// its boost badge, level sprite, name, area, level bar, pay and two character icons, then
    /// setColor; an empty position hides everything except the name text. It is called after mode
    /// changes, step changes and ComBoost replies, so the pay labels always match it_StageLevel.
    /// </summary>
    public void setComList()
    {
        for (int i = 0; i < tf_ComList.Length; i++)
        {
            if (PlayerPrefs.GetInt("it_Mode") == 1)
            {
                tf_ComList[i].GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Background/GoToWork2", typeof(Sprite));
            }
            else
            {
                tf_ComList[i].GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/Background/GoToWork1", typeof(Sprite));
            }

            if (saveData.hasComDataByComPos(i))
            {
                SaveData.ComData comData = saveData.getComDataByComPos(i);

                //! 회사 부스터 사용 가능 여부
                DateTime dt_Com = Util.getParsedDate(comData.dt_ComBoostTime);
                // Child 0 marks a card whose boost is still within its 30-minute window, using the
                // same test as the boost button.
                if (dt_Com + TimeSpan.FromMinutes(30) >= Util.NowTime())
                {
                    tf_ComList[i].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    tf_ComList[i].GetChild(0).gameObject.SetActive(false);
                }

                // Children 1 and 3 to 7 are re-shown because the empty-card branch hides them.
                // Child 2, the name, is never hidden.
                tf_ComList[i].GetChild(1).gameObject.SetActive(true);
                tf_ComList[i].GetChild(3).gameObject.SetActive(true);
                tf_ComList[i].GetChild(4).gameObject.SetActive(true);
                tf_ComList[i].GetChild(5).gameObject.SetActive(true);
                tf_ComList[i].GetChild(6).gameObject.SetActive(true);
                tf_ComList[i].GetChild(7).gameObject.SetActive(true);

                tf_ComList[i].GetChild(1).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getComPath(comData.it_ComLevel), typeof(Sprite));

                // Sort -1 companies get a fixed localized name instead of st_ComName. They also
                // use the NPC pay path below.
                if (comData.it_ComSort == -1)
                {
                    tf_ComList[i].GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "박봉기업");
                }
                else
                {
                    tf_ComList[i].GetChild(2).GetComponent<Text>().text = comData.st_ComName;
                }

                // Area codes 0 to 6 each select a localized label. Any other code leaves child 3
                // with whatever text it had before.
                switch (comData.it_ComArea)
                {
                    case 0:
                        tf_ComList[i].GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "[아시아]");
                        break;

                    case 1:
                        tf_ComList[i].GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "[유럽]");
                        break;

                    case 2:
                        tf_ComList[i].GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "[아프리카]");
                        break;

                    case 3:
                        tf_ComList[i].GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "[중동]");
                        break;

                    case 4:
                        tf_ComList[i].GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "[북아메리카]");
                        break;

                    case 5:
                        tf_ComList[i].GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "[남아메리카]");
                        break;

                    case 6:
                        tf_ComList[i].GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "[오세아니아]");
                        break;
                }

                tf_ComList[i].GetChild(4).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "레벨 ") + comData.it_ComLevel;

                // The float casts keep the ratio fractional. For example, a size of 30 out of 120
                // fills the bar to 0.25 instead of truncating to 0.
                tf_ComList[i].GetChild(4).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (float)comData.lg_ComCurrentSize / (float)comData.lg_ComMaxSize;

                // Sort -1 pay comes from Params.it_NPCMoneyList, indexed by devilking rank, and
                // ignores the stage step. Mode 1 multiplies it by 1.5 and colours it red;
                // otherwise it is coloured orange.
                if (comData.it_ComSort == -1)
                {
                    if (PlayerPrefs.GetInt("it_Mode") == 1)
                    {
                        tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber((long)(Params.it_NPCMoneyList[saveData.getUserDevilkingData().it_UserDevilkingRank] * 1.5f)) + Language.getWord(Language.Scene.PrepareToWork, "만");
                        tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().color = (Color32)new Color32(255, 49, 93, 255);
                    } else
                    {
                        tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(Params.it_NPCMoneyList[saveData.getUserDevilkingData().it_UserDevilkingRank]) + Language.getWord(Language.Scene.PrepareToWork, "만");
                        tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().color = (Color32)new Color32(255, 163, 28, 255);
                    }
                }
                else
                {
                    // Pay is scaled first by mode (×1.5 for mode 1), then by step (0.6, 0.35 or
                    // 0.2 for steps 1 to 3), truncating to long after each factor. Steps -1 and 0
                    // leave it unchanged.
                    var lg_ComPay = comData.lg_ComPay;

                    if (PlayerPrefs.GetInt("it_Mode") == 1)
                    {
                        lg_ComPay = (long)(lg_ComPay * 1.5f);
                    }

                    // 난이도 0 100 / 1 60 / 2 35 / 3 20
                    if (it_StageLevel == 1)
                    {
                        lg_ComPay = (long)(lg_ComPay * 0.6f);
                    }
                    else if (it_StageLevel == 2)
                    {
                        lg_ComPay = (long)(lg_ComPay * 0.35f);
                    }
                    else if (it_StageLevel == 3)
                    {
                        lg_ComPay = (long)(lg_ComPay * 0.2f);
                    }

                    tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(lg_ComPay) + Language.getWord(Language.Scene.PrepareToWork, "만");

                    // Orange marks pay below the base, red marks pay above it, and white marks no
                    // change. setColor applies the same three colours to the same text.
                    if (lg_ComPay < comData.lg_ComPay)
                    {
                        tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().color = (Color32)new Color32(255, 163, 28, 255);
                    }
                    else if (lg_ComPay > comData.lg_ComPay)
                    {
                        tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().color = (Color32)new Color32(255, 49, 93, 255);
                    }
                    else
                    {
                        tf_ComList[i].GetChild(5).GetChild(0).GetComponent<Text>().color = Color.white;
                    }
                }

                // -1 marks an empty character slot, which shows the Blank icon and hides the buff
                // badge. A filled slot looks up the character record twice and shows its skin icon
                // and buff count.
                if (comData.it_ComChr1 == -1)
                {
                    tf_ComList[i].GetChild(6).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/CharacterMiniIcons/Blank", typeof(Sprite));
                    tf_ComList[i].GetChild(6).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    tf_ComList[i].GetChild(6).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getMiniIconPath(saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrSkinIdx), typeof(Sprite));
                    tf_ComList[i].GetChild(6).GetChild(0).GetChild(0).gameObject.SetActive(true);
                    tf_ComList[i].GetChild(6).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrBuffCount + string.Empty;
                }

                if (comData.it_ComChr2 == -1)
                {
                    tf_ComList[i].GetChild(7).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/CharacterMiniIcons/Blank", typeof(Sprite));
                    tf_ComList[i].GetChild(7).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    tf_ComList[i].GetChild(7).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getMiniIconPath(saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrSkinIdx), typeof(Sprite));
                    tf_ComList[i].GetChild(7).GetChild(0).GetChild(0).gameObject.SetActive(true);
                    tf_ComList[i].GetChild(7).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrBuffCount + string.Empty;
                }

                // Same centre offset as in Start, so freshly drawn cards get the same shading as
                // the scroll listener would give them.
                int it_OffSet = (int)(((rt_UI.sizeDelta.x / 2 - 400) * rt_UI.localScale.x));
                setColor(comData, tf_ComList[i], (tf_ComList[i].position.x + it_OffSet));
            }
            else
            {
                // Hides every part of an empty position and puts the localized no-company text
                // into the name field.
                tf_ComList[i].GetChild(0).gameObject.SetActive(false);
                tf_ComList[i].GetChild(1).gameObject.SetActive(false);
                tf_ComList[i].GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "회사 설립 전");
                tf_ComList[i].GetChild(3).gameObject.SetActive(false);
                tf_ComList[i].GetChild(4).gameObject.SetActive(false);
                tf_ComList[i].GetChild(5).gameObject.SetActive(false);
                tf_ComList[i].GetChild(6).gameObject.SetActive(false);
                tf_ComList[i].GetChild(7).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flips it_Mode between 0 and 1, where an unset key reads 0 so the first press selects 1. It
    /// then swaps the two button sprites and redraws every card, which re-skins the backgrounds and
    /// recomputes all pay labels.
    /// </summary>
    public void OnClickModeChange()
    {
        audioControl.PlayButtonClick();

        PlayerPrefs.SetInt("it_Mode", PlayerPrefs.GetInt("it_Mode") == 1 ? 0 : 1);

        if (PlayerPrefs.GetInt("it_Mode") == 1)
        {
            im_GoToWork.sprite = (Sprite)Resources.Load("Images/UIs/Button/GoToWorkStart2", typeof(Sprite));
            im_Mode.sprite = (Sprite)Resources.Load("Images/UIs/Button/ModeHard", typeof(Sprite));
        }
        else
        {
            im_GoToWork.sprite = (Sprite)Resources.Load("Images/UIs/Button/GoToWorkStart1", typeof(Sprite));
            im_Mode.sprite = (Sprite)Resources.Load("Images/UIs/Button/ModeNormal", typeof(Sprite));
        }

        setComList();
    }

    /// <summary>
    /// Requires a company at it_ComPos, because the lookup is used without a check. Level 5 gives
    /// 40 + 10 = 50.
    /// </summary>
    public int getMinDifficulty()
    {
        return 40 + saveData.getComDataByComPos(it_ComPos).it_ComLevel * 2;
    }

    /// <summary>
    /// Same precondition as getMinDifficulty. Level 5 gives 80 + 20 = 100.
    /// </summary>
    public int getMaxDifficulty()
    {
        return 80 + saveData.getComDataByComPos(it_ComPos).it_ComLevel * 4;
    }

    /// <summary>
    /// For devilking rank -1, the difficulty rises linearly from the minimum to the maximum with
    /// company growth, capped at the maximum once the current size reaches the maximum size. For
    /// any other rank it comes from a fixed table keyed by rank plus 3 points per full 100 EXE.
    /// </summary>
    public int getDifficulty()
    {
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
        {
            if (saveData.getComDataByComPos(it_ComPos).lg_ComCurrentSize < saveData.getComDataByComPos(it_ComPos).lg_ComMaxSize)
            {
                // Multiplies before dividing in long integer arithmetic. For example, level 5 with
                // a size of 30 out of 120 gives 50 + 50 * 30 / 120 = 50 + 1500 / 120 = 50 + 12 =
                // 62.
                return (int)(getMinDifficulty() + (getMaxDifficulty() - getMinDifficulty()) * saveData.getComDataByComPos(it_ComPos).lg_ComCurrentSize / saveData.getComDataByComPos(it_ComPos).lg_ComMaxSize);
            } else
            {
                return getMaxDifficulty();
            }
        } else
        {
            // EXE / 100 uses integer division, so rank 2 with EXE 350 gives 27 + 3 * 3 = 36. Rank
            // 0 is always 0, and ranks not listed (5 and above, or negative values other than -1)
            // use the base of 72.
            switch (saveData.getUserDevilkingData().it_UserDevilkingRank)
            {
                case 0:
                    return 0;

                case 1:
                    return 15 + saveData.getUserDevilkingData().it_UserDevilkingEXE / 100 * 3;

                case 2:
                    return 27 + saveData.getUserDevilkingData().it_UserDevilkingEXE / 100 * 3;

                case 3:
                    return 42 + saveData.getUserDevilkingData().it_UserDevilkingEXE / 100 * 3;

                case 4:
                    return 57 + saveData.getUserDevilkingData().it_UserDevilkingEXE / 100 * 3;

                default:
                    return 72 + saveData.getUserDevilkingData().it_UserDevilkingEXE / 100 * 3;
            }
        }
    }

    public void OnClickLevelChange()
    {
        audioControl.PlayButtonClick();
        ChangeStageLevel();
    }

    /// <summary>
    /// Advances the stage step for sort-0 companies, cycling 0 → 1 → 2 → 3 → 0 and skipping steps
    /// that would leave the shown level at 0 or below. It then updates both labels and redraws the
    /// cards. Sort -1 companies and empty positions get fixed labels with the button disabled, and
    /// the step is left untouched.
    /// </summary>
    public void ChangeStageLevel()
    {
        if (saveData.hasComDataByComPos(it_ComPos) && saveData.getComDataByComPos(it_ComPos).it_ComSort == 0)
        {
            // Undoes the com-fail setup from Start. If the button had been moved under the block,
            // it goes back to rt_Background and the block is hidden.
            if (bt_StageLevel.transform.parent == go_Block.transform)
            {
                bt_StageLevel.transform.SetParent(rt_Background);
                go_Block.SetActive(false);
            }

            bt_StageLevel.interactable = true;

            // Coming from -1, the first call lands on step 0; after step 3 it wraps to 0.
            it_StageLevel++;

            if (it_StageLevel > 3)
            {
                it_StageLevel = 0;
            }

            // Each step lowers the shown level by 20. For example, a difficulty of 36 gives 36 at
            // step 0 and 16 at step 1; step 2 would give -4, so the check below sends the next
            // press back to step 0.
            var it_LevelDifficultyCheck = getDifficulty() - it_StageLevel * 20;

            if (it_StageLevel == 0)
            {
                tx_StageLevelMoney.text = string.Format(Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 선택\r\n최대 월급의 {0}"), "100%");
            }
            else if (it_StageLevel == 1)
            {
                tx_StageLevelMoney.text = string.Format(Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 선택\r\n최대 월급의 {0}"), "60%");
            }
            else if (it_StageLevel == 2)
            {
                tx_StageLevelMoney.text = string.Format(Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 선택\r\n최대 월급의 {0}"), "35%");
            }
            else if (it_StageLevel == 3)
            {
                tx_StageLevelMoney.text = string.Format(Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 선택\r\n최대 월급의 {0}"), "20%");
            }

            tx_StageLevel.text = Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 ") + it_LevelDifficultyCheck;

            // A step above 0 that would bring the shown level to 0 or below is skipped. The level resets
            // to -1 and the method calls itself to wrap round to step 0.
            if (it_LevelDifficultyCheck <= 0 && it_StageLevel != 0)
            {
                it_StageLevel = -1;
                ChangeStageLevel();
            }
            else
            {
                // Redraws the cards so that the pay labels reflect the new step's factor.
                setComList();
            }
        }
        else if (saveData.hasComDataByComPos(it_ComPos) && saveData.getComDataByComPos(it_ComPos).it_ComSort == -1)
        {
            // Sort -1 companies always run at 100% with a fixed label, so the step button is
            // disabled.
            bt_StageLevel.interactable = false;
            tx_StageLevelMoney.text = string.Format(Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 선택\r\n최대 월급의 {0}"), "100%");
            tx_StageLevel.text = Language.getWord(Language.Scene.PrepareToWork, "돔페리뇽의 회사");
        }
        else
        {
            bt_StageLevel.interactable = false;
            tx_StageLevelMoney.text = string.Format(Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 선택\r\n최대 월급의 {0}"), "100%");
            tx_StageLevel.text = Language.getWord(Language.Scene.PrepareToWork, "회사 설립 전");
        }
    }

    /// <summary>
    /// Without a ComBoost item, offers the shop. With one, asks for confirmation for the centred
    /// company and then posts ComBoost with its it_ComIdx; the reply is handled in the ComBoost
    /// branch of OnHttpRequest.
    /// </summary>
    public void OnClickUseComBoost()
    {
        audioControl.PlayButtonClick();

        if (saveData.getUserShopCount(Params.ShopSort.ComBoost) < 1)
        {
            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "회사 부스터"), Language.getWord(Language.Scene.PrepareToWork, "회사 부스터가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                OnClickShop();
            });
        } else
        {
            // Captures the company when the popup opens, so the request targets that company even
            // if the row is swiped before the confirmation.
            var comData = saveData.getComDataByComPos(it_ComPos);

            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "회사 부스터"), "<size=60>" + comData.st_ComName + Language.getWord(Language.Scene.PrepareToWork, "</size>\r\n회사 부스터를 적용하여\r\n회사를 빨리 성장 시킬건가요?\r\n<size=30>(회사 부스터는 중첩되지 않습니다)</size>"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                // Stops the countdown while the request is pending. The ComBoost OK reply starts
                // ComTimer again after SaveData holds the new boost time.
                StopCoroutine("ComTimer");

                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);

                wwwHelper.post("ComBoost", null, true, wwwForm);
            });
        }
    }

    /// <summary>
    /// Opens a new shop from the prefab cached in Start. Its change callback refreshes both item
    /// counters shown on this screen, the ComBoost count and the FatigueRecovery count on the taxi
    /// panel.
    /// </summary>
    public void OnClickShop()
    {
        audioControl.PlayButtonClick();

        GameObject goShop = (GameObject)Instantiate(oj_Shop);
        goShop.GetComponent<ShopControl>().setParent(rt_Background);
        goShop.GetComponent<ShopControl>().setOnShopItemChange(() =>
        {
            bt_ComBoost.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;
            tf_Taxi.GetChild(5).GetChild(3).GetComponent<Text>().text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);
        });
    }

    /// <summary>
    /// Needs a company at it_ComPos for the request. With no taxi ticket left locally, the request
    /// is skipped and a popup offers to go to the ComEdit scene.
    /// </summary>
    public void OnClickTaxi()
    {
        audioControl.PlayButtonClick();

        if (saveData.getUserData().it_UserTaxiTicket > 0)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_ComIdx", saveData.getComDataByComPos(it_ComPos).it_ComIdx);

            wwwHelper.post("GoToWorkTaxi", null, true, wwwForm);
        }
        else
        {
            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "택시 이용권"), Language.getWord(Language.Scene.PrepareToWork, "택시 이용권이 부족해요!\r\n택시 이용권은 회사 인센티브 받기를 통해\r\n얻으실 수 있습니다\r\n회사 관리 탭으로 이동할까요?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                SceneManager.LoadScene("ComEdit");
            });
        }
    }

    public void OnClickTaxiClose()
    {
        audioControl.PlayButtonClick();

        TaxiClose();
    }

    /// <summary>
    /// When a ride is running (ct_TaxiMove not null), this registers itself again as a back-key
    /// close action and asks before stopping. Confirming restores 60 fps, drops the last back-key
    /// action, hides the panel and stops the coroutine. With no ride, the panel closes at once with
    /// the same frame rate and back-key cleanup.
    /// </summary>
    public void TaxiClose()
    {
        if (ct_TaxiMove != null)
        {
            BackKeyControl.AddClose(() =>
            {
                TaxiClose();
            });
            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "택시 출근"), Language.getWord(Language.Scene.PrepareToWork, "택시를 타고 출근 중입니다\r\n사용한 택시 이용권은 되돌려 받지 못해요\r\n출근을 중지하시겠어요?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                Application.targetFrameRate = 60;
                BackKeyControl.RemoveLastClose();
                tf_Taxi.gameObject.SetActive(false);
                StopCoroutine(ct_TaxiMove);
            });
        } else
        {
            Application.targetFrameRate = 60;
            BackKeyControl.RemoveLastClose();
            tf_Taxi.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Posts FatigueRecovery only when fatigue is above 0 and an item is owned. Each other case
    /// shows a popup instead: no items offers the shop, and zero fatigue only informs.
    /// </summary>
    public void OnClickFatigueRecovery()
    {
        audioControl.PlayButtonClick();

        if (it_UserFatigue > 0)
        {
            if (saveData.getUserShopCount(Params.ShopSort.FatigueRecovery) > 0)
            {
                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 회복제"), Language.getWord(Language.Scene.PrepareToWork, "피로 회복제를 사용하시겠습니까?\r\n마왕의 피로도가 30 줄어듭니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                {
                    wwwHelper.post("FatigueRecovery", null, true, null);
                });
            }
            else
            {
                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 회복제"), Language.getWord(Language.Scene.PrepareToWork, "피로 회복제가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                {
                    OnClickShop();
                });
            }
        }
        else
        {
            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 회복제"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 0 입니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true for rank 2 with EXE 500 and
    /// it_UserTutorialWatch 6, or for rank 3, 4 or 5 with EXE exactly 400. In those states the run
    /// starts at once with it_ComChr 0 and the character picker is skipped; any other state toggles
    /// the picker.
    /// </summary>
    public void OnClickCom()
    {
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500 && saveData.getUserData().it_UserTutorialWatch == 6 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400) || (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400) || (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400))
        {
            // The same fatigue cap as the other go-to-work paths. Above 90 only a popup is shown
            // and nothing is posted.
            if (it_UserFatigue > 90)
            {
                audioControl.PlayButtonClick();

                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 최대치"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                return;
            }

            audioControl.PlayEffectSound(Params.AudioClip.GoToWorkClick);

            WWWForm www = new WWWForm();
            www.AddField("it_ComIdx", saveData.getComDataByComPos(it_ComPos).it_ComIdx);
            www.AddField("it_ComChr", 0);
            www.AddField("it_HardMode", PlayerPrefs.GetInt("it_Mode"));
            www.AddField("it_StageLevel", it_StageLevel);

            wwwHelper.post("GoToWork", null, true, www);
        }
        else
        {
            audioControl.PlayButtonClick();

            // Keeps the back-key stack paired with the picker. Opening the picker pushes an action
            // that closes it again, and closing it by this button pops that action. ClickCom
            // itself does the toggle.
            if (go_ChrSelect.activeSelf == false)
            {
                BackKeyControl.AddClose(() =>
                {
                    ClickCom();
                });
            }
            else
            {
                BackKeyControl.RemoveLastClose();
            }

            ClickCom();
        }
    }

    /// <summary>
    /// Toggles the character picker. Opening it fills slot 0 with the devilking and slots 1 and 2
    /// with the company's characters, each with level, speed and fury coloured against the
    /// recommended values for the current stage level. Closing it only fires the Animator's Finish
    /// trigger.
    /// </summary>
    public void ClickCom()
    {
        if (go_ChrSelect.activeSelf == false)
        {
            go_ChrSelect.SetActive(true);

            var comData = saveData.getComDataByComPos(it_ComPos);

            // Step -1 counts as step 0 here. For example, a difficulty of 62 at step 1 gives 62 -
            // 20 = 42.
            var it_DifficultyCheck = getDifficulty() - (it_StageLevel == -1 ? 0 : it_StageLevel * 20);

            // Recommended speed is (int)(20 + (d - 1) / 3f) and fever is d / 15 * 2 in integer
            // arithmetic. For d = 42 this gives (int)(33.67) = 33 and 2 * 2 = 4.
            tx_Level.text = Language.getWord(Language.Scene.PrepareToWork, "스테이지 레벨 ") + "<size=45>" + it_DifficultyCheck + Language.getWord(Language.Scene.PrepareToWork, "</size> - 적정 최고속도 <size=45>") + (int)(20 + (it_DifficultyCheck - 1) / 3f) + Language.getWord(Language.Scene.PrepareToWork, "</size> 피버 <size=45>") + (it_DifficultyCheck / 15 * 2) + "</size>";

            if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
            {
                tf_ChrList[0].GetChild(0).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getDevilkingIconPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite));
            } else
            {
                tf_ChrList[0].GetChild(0).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getChrIconPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite));
            }
            tf_ChrList[0].GetChild(1).GetComponent<Text>().text = saveData.getUserDevilkingData().st_UserDevilkingName;

            tf_ChrList[0].GetChild(2).GetChild(0).GetComponent<Text>().text = saveData.getUserDevilkingData().it_UserDevilkingFame + string.Empty;

            // The three tests each write a colour tag, and the line after them appends the value
            // and the closing tag. Above the recommended speed is orange, equal is white, below is
            // red.
            if (saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed > (int)(20 + (it_DifficultyCheck - 1) / 3f))
                tf_ChrList[0].GetChild(3).GetChild(0).GetComponent<Text>().text = "<color=#FFA31C>";

            if (saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed == (int)(20 + (it_DifficultyCheck - 1) / 3f))
                tf_ChrList[0].GetChild(3).GetChild(0).GetComponent<Text>().text = "<color=white>";

            if (saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed < (int)(20 + (it_DifficultyCheck - 1) / 3f))
                tf_ChrList[0].GetChild(3).GetChild(0).GetComponent<Text>().text = "<color=red>";

            tf_ChrList[0].GetChild(3).GetChild(0).GetComponent<Text>().text += (saveData.getUserDevilkingData().it_UserDevilkingMaxSpeed + saveData.getUserDevilkingData().it_UserDevilkingAddMaxSpeed) + "</color>";

            // Without an equipped weapon, fury is the devilking's own value. With one, the
            // weapon's it_WeaponFury is added before the comparison against the fever value.
            if (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx) == null)
            {
                if (saveData.getUserDevilkingData().it_UserDevilkingFury > it_DifficultyCheck / 15 * 2)
                    tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=#FFA31C>";

                if (saveData.getUserDevilkingData().it_UserDevilkingFury == it_DifficultyCheck / 15 * 2)
                    tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=white>";

                if (saveData.getUserDevilkingData().it_UserDevilkingFury < it_DifficultyCheck / 15 * 2)
                    tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=red>";

                tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text += saveData.getUserDevilkingData().it_UserDevilkingFury + "</color>";
            } else
            {
                if ((saveData.getUserDevilkingData().it_UserDevilkingFury + (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponFury)) > it_DifficultyCheck / 15 * 2)
                    tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=#FFA31C>";

                if ((saveData.getUserDevilkingData().it_UserDevilkingFury + (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponFury)) == it_DifficultyCheck / 15 * 2)
                    tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=white>";

                if ((saveData.getUserDevilkingData().it_UserDevilkingFury + (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponFury)) < it_DifficultyCheck / 15 * 2)
                    tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=red>";

                tf_ChrList[0].GetChild(4).GetChild(0).GetComponent<Text>().text += (saveData.getUserDevilkingData().it_UserDevilkingFury + (saveData.getWeaponData(saveData.getUserDevilkingData().it_UserDevilkingWeaponIdx).it_WeaponFury)) + "</color>";
            }

            // Slot 1 reads it_ComChr1 and slot 2 reads it_ComChr2. -1 leaves the slot blank with
            // its stat parts hidden.
            for (int i = 1; i < 3; i++)
            {
                int chr_idx = -1;

                if (i == 1)
                    chr_idx = comData.it_ComChr1;

                if (i == 2)
                    chr_idx = comData.it_ComChr2;

                if (chr_idx != -1)
                {
                    var chrData = saveData.getUserChrDataByUserChrIdx(chr_idx);

                    TimeSpan ts_Refresh = Util.NowTime() - Util.getParsedDate(chrData.dt_UserChrRefreshTime);
                    // Experience lost since dt_UserChrRefreshTime is 100 per 3 hours (10,800,000
                    // ms), counted fractionally before the cast. For example, 1.5 hours elapsed
                    // gives 0.5 * 100 = 50.
                    int it_Refresh = (int)(ts_Refresh.TotalMilliseconds / (108 * 100 * 1000) * 100);

                    var it_UserChrLevel = chrData.it_UserChrLevel;
                    var it_UserChrExe = chrData.it_UserChrExe - it_Refresh;

                    // Levels 1, 4 and 8 act as floors: a negative experience at one of those
                    // levels becomes 0, so the displayed level never drops below it.
                    if (it_UserChrExe < 0)
                    {
                        if (it_UserChrLevel == 1 || it_UserChrLevel == 4 || it_UserChrLevel == 8)
                            it_UserChrExe = 0;
                    }

                    // Each level lost adds back the new level times 400. For example, level 5 with
                    // 10 experience losing 50 drops to level 4 with -40 + 1600 = 1560, while level
                    // 4 in the same case stays at 4 with 0. Only the display uses these values;
                    // SaveData is not changed.
                    while (it_UserChrExe < 0)
                    {
                        it_UserChrLevel--;
                        it_UserChrExe += it_UserChrLevel * 400;

                        if (it_UserChrExe < 0)
                        {
                            if (it_UserChrLevel == 1 || it_UserChrLevel == 4 || it_UserChrLevel == 8)
                                it_UserChrExe = 0;
                        }
                    }

                    tf_ChrList[i].GetChild(0).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getChrIconPath(chrData.it_ChrIdx, chrData.it_UserChrSkinIdx), typeof(Sprite));
                    tf_ChrList[i].GetChild(1).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)chrData.it_ChrIdx);

                    tf_ChrList[i].GetChild(2).gameObject.SetActive(true);
                    tf_ChrList[i].GetChild(3).gameObject.SetActive(true);
                    tf_ChrList[i].GetChild(4).gameObject.SetActive(true);
                    tf_ChrList[i].GetChild(5).gameObject.SetActive(true);

                    tf_ChrList[i].GetChild(2).GetChild(0).GetComponent<Text>().text = it_UserChrLevel + string.Empty;

                    if (chrData.it_ChrMaxSpeed + chrData.it_UserChrAddMaxSpeed > (int)(20 + (it_DifficultyCheck - 1) / 3f))
                        tf_ChrList[i].GetChild(3).GetChild(0).GetComponent<Text>().text = "<color=#FFA31C>";

                    if (chrData.it_ChrMaxSpeed + chrData.it_UserChrAddMaxSpeed == (int)(20 + (it_DifficultyCheck - 1) / 3f))
                        tf_ChrList[i].GetChild(3).GetChild(0).GetComponent<Text>().text = "<color=white>";

                    if (chrData.it_ChrMaxSpeed + chrData.it_UserChrAddMaxSpeed < (int)(20 + (it_DifficultyCheck - 1) / 3f))
                        tf_ChrList[i].GetChild(3).GetChild(0).GetComponent<Text>().text = "<color=red>";

                    tf_ChrList[i].GetChild(3).GetChild(0).GetComponent<Text>().text += (chrData.it_ChrMaxSpeed + chrData.it_UserChrAddMaxSpeed) + "</color>";

                    if (saveData.getWeaponData(chrData.it_UserChrWeaponIdx) == null)
                    {
                        if (chrData.it_ChrFury > it_DifficultyCheck / 15 * 2)
                            tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=#FFA31C>";

                        if (chrData.it_ChrFury == it_DifficultyCheck / 15 * 2)
                            tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=white>";

                        if (chrData.it_ChrFury < it_DifficultyCheck / 15 * 2)
                            tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=red>";

                        tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text += chrData.it_ChrFury + "</color>";
                    } else
                    {
                        if ((chrData.it_ChrFury + (saveData.getWeaponData(chrData.it_UserChrWeaponIdx).it_WeaponFury)) > it_DifficultyCheck / 15 * 2)
                            tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=#FFA31C>";

                        if ((chrData.it_ChrFury + (saveData.getWeaponData(chrData.it_UserChrWeaponIdx).it_WeaponFury)) == it_DifficultyCheck / 15 * 2)
                            tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=white>";

                        if ((chrData.it_ChrFury + (saveData.getWeaponData(chrData.it_UserChrWeaponIdx).it_WeaponFury)) < it_DifficultyCheck / 15 * 2)
                            tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text = "<color=red>";

                        tf_ChrList[i].GetChild(4).GetChild(0).GetComponent<Text>().text += (chrData.it_ChrFury + (saveData.getWeaponData(chrData.it_UserChrWeaponIdx).it_WeaponFury)) + "</color>";
                    }
                } else
                {
                    tf_ChrList[i].GetChild(0).GetComponent<Image>().sprite = (Sprite)Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite));
                    tf_ChrList[i].GetChild(1).GetComponent<Text>().text = string.Empty;

                    tf_ChrList[i].GetChild(2).gameObject.SetActive(false);
                    tf_ChrList[i].GetChild(3).gameObject.SetActive(false);
                    tf_ChrList[i].GetChild(4).gameObject.SetActive(false);
                    tf_ChrList[i].GetChild(5).gameObject.SetActive(false);
                }
            }

            tx_TaxiTicket.text = string.Empty + saveData.getUserData().it_UserTaxiTicket;

            // The taxi button works only for devilking rank -1; every other rank gets a disabled
            // button with a localized notice.
            bt_Taxi.interactable = (saveData.getUserDevilkingData().it_UserDevilkingRank == -1);
            bt_Taxi.transform.GetChild(0).GetComponent<Text>().text = saveData.getUserDevilkingData().it_UserDevilkingRank == -1 ? Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + "+5" : Language.getWord(Language.Scene.PrepareToWork, "대표부터 이용가능");

        }
        else
        {
            // Closing is left to the picker's Animator, triggered with Finish; go_ChrSelect is not
            // deactivated here.
            go_ChrSelect.GetComponent<Animator>().SetTrigger("Finish");
        }
    }

    /// <summary>
    /// Stores the chosen slot, then applies the fatigue cap and the weapon cap before posting
    /// GoToWork with the current mode and step. The weapon cap asks for confirmation instead of
    /// refusing.
    /// </summary>
    public void OnClickChrSelect(int it_ChrPos)
    {
        this.it_ChrPos = it_ChrPos;

        if (it_UserFatigue > 90)
        {
            audioControl.PlayButtonClick();

            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 최대치"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            return;
        }

        // At 20 or more weapons the run can still start, but only after the popup is confirmed.
        // Its callback posts the same form as the path below.
        if (saveData.getUserData().ja_WeaponList.Length >= 20)
        {
            audioControl.PlayButtonClick();

            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "무기 최대량"), Language.getWord(Language.Scene.PrepareToWork, "무기의 수가 최대치에요!\r\n새로운 무기를 얻을 수 없습니다\r\n출근하시겠습니까?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
            {
                audioControl.PlayEffectSound(Params.AudioClip.GoToWorkClick);

                WWWForm www = new WWWForm();
                www.AddField("it_ComIdx", saveData.getComDataByComPos(it_ComPos).it_ComIdx);
                www.AddField("it_ComChr", it_ChrPos + string.Empty);
                www.AddField("it_HardMode", PlayerPrefs.GetInt("it_Mode"));
                www.AddField("it_StageLevel", it_StageLevel);

                wwwHelper.post("GoToWork", null, true, www);
            });
            return;
        }

        audioControl.PlayEffectSound(Params.AudioClip.GoToWorkClick);

        WWWForm www2 = new WWWForm();
        www2.AddField("it_ComIdx", saveData.getComDataByComPos(it_ComPos).it_ComIdx);
        www2.AddField("it_ComChr", it_ChrPos + string.Empty);
        www2.AddField("it_HardMode", PlayerPrefs.GetInt("it_Mode"));
        www2.AddField("it_StageLevel", it_StageLevel);

        wwwHelper.post("GoToWork", null, true, www2);
    }

    /// <summary>
    /// Starts a run with an explicit mode instead of the saved it_Mode, reusing the slot stored by
    /// the last OnClickChrSelect. The fatigue cap applies first.
    /// </summary>
    public void OnClickMode(int it_Mode)
    {
        if (it_UserFatigue > 90)
        {
            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 최대치"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            return;
        }

        WWWForm www = new WWWForm();
        www.AddField("it_ComIdx", saveData.getComDataByComPos(it_ComPos).it_ComIdx);
        www.AddField("it_ComChr", it_ChrPos + string.Empty);
        www.AddField("it_HardMode", it_Mode);
        www.AddField("it_StageLevel", it_StageLevel);

        wwwHelper.post("GoToWork", null, true, www);
    }

    public void OnClickCloseMode()
    {
        go_ModeSelect.SetActive(false);
    }

    /// <summary>
    /// The parameter shadows the field, so this handler uses the card index it is given rather than
    /// it_ComPos. Rank -1 posts GoToWork with the character stored for that index, and other ranks
    /// post GoToWorkNPC.
    /// </summary>
    public void OnClickGoToWork(int it_ComPos)
    {
        audioControl.PlayButtonClick();

        if (it_UserFatigue <= 90)
        {
            //! 마왕인 경우
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            {
                // No entry for this index means no character has been chosen for it, so a popup
                // asks for one and nothing is posted.
                if (ht_SelectedChr.ContainsKey(it_ComPos))
                {
                    WWWForm www = new WWWForm();
                    www.AddField("it_ComIdx", saveData.getComDataByComPos(it_ComPos).it_ComIdx);
                    www.AddField("it_ComChr", (int)ht_SelectedChr[it_ComPos]);
                    www.AddField("it_StageLevel", it_StageLevel);

                    wwwHelper.post("GoToWork", null, true, www);
                } else
                {
                    GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                    goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "출근자 선택"), Language.getWord(Language.Scene.PrepareToWork, "출근 할 마왕군을\r\n선택하세요!"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                }
            } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300 && saveData.getUserData().it_UserTutorialWatch == 5)
            {
                GameObject goDialog = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Dialog"));
                goDialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State5, true, () =>
                {
                    wwwHelper.post("GoToWorkNPC", null, true, null);
                });
            }
            else
            {
                wwwHelper.post("GoToWorkNPC", null, true, null);
            }
        }
        else
        {
            GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
            goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 최대치"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
        }
    }

    /// <summary>
    /// Handles every reply posted from this screen. The body is parsed as JSON with a Header.Code
    /// compared against WWWHelper constants and a Data object. Each branch is keyed by the request
    /// name passed to post and updates SaveData and the matching UI; the GoToWork and GoToWorkNPC
    /// successes leave the scene.
    /// </summary>
    void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        // The whole body is parsed before the name is checked, so every reply must be valid JSON
        // even when no branch here matches its name.
        var jsonList = JObject.Parse(unityWebRequest.downloadHandler.text);

        if (st_Url == "TutorialWatch")
        {
            if (jsonList["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                saveData.getUserData().it_UserTutorialWatch = (int)(jsonList["Data"]["it_UserTutorialWatch"]);
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
            }
        } else if (st_Url == "ComBoost")
        {
            if (jsonList["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Writes the new boost time into the company named by the reply's it_ComIdx, which
                // may differ from the centred card if the row was swiped, and stores the remaining
                // item count.
                saveData.getComDataByComIdx((int)jsonList["Data"]["it_ComIdx"]).dt_ComBoostTime = (string)jsonList["Data"]["dt_ComBoostTime"];
                saveData.setUserShopCount(Params.ShopSort.ComBoost, (int)jsonList["Data"]["it_ShopCount"]);

                bt_ComBoost.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;

                // Redraws the badges, restarts the countdown stopped in OnClickUseComBoost, and
                // then sets the boost button from the new time so it updates without waiting a
                // second.
                setComList();
                StartCoroutine("ComTimer");

                if (saveData.hasComDataByComPos(it_ComPos))
                {
                    //! 회사 부스터 사용 가능 여부
                    DateTime dt_Com = Util.getParsedDate(saveData.getComDataByComPos(it_ComPos).dt_ComBoostTime);
                    if (dt_Com + TimeSpan.FromMinutes(30) >= Util.NowTime())
                    {
                        bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>부스터 사용</size>\r\n<color=#b6ff00>남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(saveData.getComDataByComPos(it_ComPos).dt_ComBoostTime) + TimeSpan.FromMinutes(30)) + "</color>";
                        bt_ComBoost.interactable = false;
                    } else
                    {
                        bt_ComBoost.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "<size=35>회사 부스터\r\n사용 전</size>");
                        bt_ComBoost.interactable = true;
                    }
                }
            } else if (jsonList["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // A missing company is removed locally and the cards are redrawn. A missing item
                // zeroes the local count and offers a shop whose callback refreshes only the
                // ComBoost counter.
                if (jsonList["Header"]["Message"].ToString() == "Com Not Exists")
                {
                    saveData.removeComData((int)jsonList["Data"]["it_ComIdx"]);
                    setComList();
                } else if (jsonList["Header"]["Message"].ToString() == "UserShop Not Exists")
                {
                    saveData.setUserShopCount(Params.ShopSort.ComBoost, 0);

                    GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                    goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "회사 부스터"), Language.getWord(Language.Scene.PrepareToWork, "회사 부스터가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                    goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                    {
                        audioControl.PlayButtonClick();

                        GameObject goShop = (GameObject)Instantiate(oj_Shop);
                        goShop.GetComponent<ShopControl>().setParent(rt_Background);
                        goShop.GetComponent<ShopControl>().setOnShopItemChange(() =>
                        {
                            bt_ComBoost.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;
                        });
                    });
                }
            }
        } else if (st_Url == "GoToWorkNPC")
        {
            if (jsonList["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Stores the fatigue and time returned by the server, so the next FatigueTime tick
                // and the next visit start from them.
                saveData.getUserData().it_UserFatigue = (int)jsonList["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jsonList["Data"]["dt_UserFatigueTime"];

                StageData stageData = new StageData();
                stageData.it_UserChrIdx = (int)jsonList["Data"]["it_UserChrIdx"];

                JToken outToken;
                // A newly caught character arrives as a full record, which is added to SaveData
                // before its index is taken. Otherwise only an index may be present, and with
                // neither the field keeps its default.
                if (((JObject)jsonList["Data"]).TryGetValue("jo_CatchUserChrData", out outToken))
                {
                    saveData.addUserChrData(outToken + string.Empty);

                    stageData.it_CatchUserChrIdx = (int)(outToken)["it_UserChrIdx"];
                }
                else
                {
                    JToken outToken2;
                    if (((JObject)jsonList["Data"]).TryGetValue("it_CatchUserChrIdx", out outToken2))
                    {
                        stageData.it_CatchUserChrIdx = (int)outToken2;
                    }
                }

                stageData.st_SecretKey = (jsonList["Data"]["st_SecretKey"]).ToString();

                stageData.lg_Money = (long)jsonList["Data"]["lg_Money"];
                stageData.it_Difficulty = (int)jsonList["Data"]["it_Difficulty"];
                stageData.it_GameSort = (int)jsonList["Data"]["it_GameSort"];

                // it_BossSort is read only for game sort 1, so other game sorts need not send it.
                if (stageData.it_GameSort == 1)
                {
                    stageData.it_BossSort = (int)jsonList["Data"]["it_BossSort"];
                }

                stageData.fl_StartTime = (float)jsonList["Data"]["fl_StartTime"];
                stageData.it_MapCount = (int)jsonList["Data"]["it_MapCount"];
                stageData.fl_PeopleGap = (float)jsonList["Data"]["fl_PeopleGap"];
                stageData.it_ConstructionCount = (int)jsonList["Data"]["it_ConstructionCount"];
                stageData.it_CatCount = (int)jsonList["Data"]["it_CatCount"];
                stageData.it_TimeMachineCount = (int)jsonList["Data"]["it_TimeMachineCount"];
                stageData.fl_FirstTimeMachinePosX = (float)jsonList["Data"]["fl_FirstTimeMachinePosX"];
                stageData.fl_TimeMachineGap = (float)jsonList["Data"]["fl_TimeMachineGap"];

                stageData.it_UserSkillIdx = (int)jsonList["Data"]["it_UserSkillIdx"];
                stageData.it_UserMaxSpeed = (int)jsonList["Data"]["it_UserMaxSpeed"];
                stageData.it_UserAccel = (int)jsonList["Data"]["it_UserAccel"];
                stageData.it_UserMana = (int)jsonList["Data"]["it_UserMana"];
                stageData.it_UserAvoid = (int)jsonList["Data"]["it_UserAvoid"];
                stageData.it_UserFury = (int)jsonList["Data"]["it_UserFury"];
                stageData.it_UserLucky = (int)jsonList["Data"]["it_UserLucky"];
                stageData.it_UserStrength = (int)jsonList["Data"]["it_UserStrength"];
                stageData.it_UserPower = (int)jsonList["Data"]["it_UserPower"];
                stageData.it_GetItem = (int)jsonList["Data"]["it_GetItem"];
                stageData.it_UserTimeMachineCount = (int)jsonList["Data"]["it_UserTimeMachineCount"];

                // Clears earlier scene payloads before storing this one under StageData, which the
                // GoToWork scene is given to read.
                SceneTransport.Initialize();
                SceneTransport.setObject("StageData", stageData);

                SceneManager.LoadScene("GoToWork");
            } else if (jsonList["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                // ALREADY only updates the stored money. The screen stays as it is and no popup is
                // shown.
                saveData.getUserData().lg_UserMoney = (long)jsonList["Data"]["lg_UserMoney"];
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로도 최대"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            }
        } else if (st_Url == "GoToWork")
        {
            if (jsonList["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Saves the card index so that Start on the next visit restores this card.
                PlayerPrefs.SetInt("it_PrepareComPos", it_ComPos);

                saveData.getUserData().it_UserFatigue = (int)jsonList["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jsonList["Data"]["dt_UserFatigueTime"];

                StageData stageData = new StageData();
                stageData.it_UserChrIdx = (int)jsonList["Data"]["it_UserChrIdx"];

                JToken outToken;
                if (((JObject)jsonList["Data"]).TryGetValue("jo_CatchUserChrData", out outToken))
                {
                    saveData.addUserChrData(outToken + string.Empty);

                    stageData.it_CatchUserChrIdx = (int)(outToken)["it_UserChrIdx"];
                } else
                {
                    JToken outToken2;
                    if (((JObject)jsonList["Data"]).TryGetValue("it_CatchUserChrIdx", out outToken2))
                    {
                        stageData.it_CatchUserChrIdx = (int)outToken2;
                    }
                }

                stageData.st_SecretKey = (jsonList["Data"]["st_SecretKey"]).ToString();

                stageData.it_ComIdx = (int)jsonList["Data"]["it_ComIdx"];
                stageData.lg_Money = (long)jsonList["Data"]["lg_Money"];
                stageData.it_Difficulty = (int)jsonList["Data"]["it_Difficulty"];

                stageData.it_GameSort = (int)jsonList["Data"]["it_GameSort"];

                if (stageData.it_GameSort == 1)
                {
                    stageData.it_BossSort = (int)jsonList["Data"]["it_BossSort"];
                }

                stageData.fl_StartTime = (float)jsonList["Data"]["fl_StartTime"];
                stageData.it_BonusTime = (int)jsonList["Data"]["it_BonusTime"];
                stageData.it_MapCount = (int)jsonList["Data"]["it_MapCount"];
                stageData.fl_PeopleGap = (float)jsonList["Data"]["fl_PeopleGap"];
                stageData.it_ConstructionCount = (int)jsonList["Data"]["it_ConstructionCount"];
                stageData.it_CatCount = (int)jsonList["Data"]["it_CatCount"];
                stageData.it_TimeMachineCount = (int)jsonList["Data"]["it_TimeMachineCount"];
                stageData.fl_FirstTimeMachinePosX = (float)jsonList["Data"]["fl_FirstTimeMachinePosX"];
                stageData.fl_TimeMachineGap = (float)jsonList["Data"]["fl_TimeMachineGap"];

                stageData.it_UserSkillIdx = (int)jsonList["Data"]["it_UserSkillIdx"];
                stageData.it_UserMaxSpeed = (int)jsonList["Data"]["it_UserMaxSpeed"];
                stageData.it_UserAccel = (int)jsonList["Data"]["it_UserAccel"];
                stageData.it_UserMana = (int)jsonList["Data"]["it_UserMana"];
                stageData.it_UserAvoid = (int)jsonList["Data"]["it_UserAvoid"];
                stageData.it_UserFury = (int)jsonList["Data"]["it_UserFury"];
                stageData.it_UserLucky = (int)jsonList["Data"]["it_UserLucky"];
                stageData.it_UserStrength = (int)jsonList["Data"]["it_UserStrength"];
                stageData.it_UserPower = (int)jsonList["Data"]["it_UserPower"];
                stageData.it_GetItem = (int)jsonList["Data"]["it_GetItem"];
                stageData.it_UserTimeMachineCount = (int)jsonList["Data"]["it_UserTimeMachineCount"];

                // Applies each returned buff count to the matching character record, so the card
                // badges show the new counts on the next redraw.
                JArray outJArray = (JArray)jsonList["Data"]["ja_UserChrBuffCountList"];
                for (int i = 0; i < outJArray.Count; i++)
                {
                    saveData.getUserChrDataByUserChrIdx((int)(outJArray[i])["it_UserChrIdx"]).it_UserChrBuffCount = (int)(outJArray[i])["it_UserChrBuffCount"];
                }

                SceneTransport.Initialize();
                SceneTransport.setObject("StageData", stageData);

                SceneManager.LoadScene("GoToWork");
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                saveData.getUserData().lg_UserMoney = (long)jsonList["Data"]["lg_UserMoney"];
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로도 최대"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            }
        } else if (st_Url == "GoToWorkTaxi")
        {
            if (jsonList["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Stores the new ticket count, fatigue and run key, then recomputes the gauge with
                // the same 6-minute rule as FatigueTime so the panel opens with current numbers.
                saveData.getUserData().it_UserTaxiTicket = (int)jsonList["Data"]["it_UserTaxiTicket"];
                saveData.getUserData().it_UserFatigue = (int)jsonList["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jsonList["Data"]["dt_UserFatigueTime"];
                st_SecretKey = (string)jsonList["Data"]["st_SecretKey"];

                it_UserFatigue = saveData.getUserData().it_UserFatigue;
                DateTime dt_UserFatigueTime = Util.getParsedDate(saveData.getUserData().dt_UserFatigueTime);

                tf_Taxi.GetChild(5).GetChild(3).GetComponent<Text>().text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);

                int it_UserFatigueRefresh = ((int)((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds / 360000.0f)) * 10;

                it_UserFatigue -= it_UserFatigueRefresh;

                if (it_UserFatigue <= 0)
                {
                    it_UserFatigue = 0;
                    tf_Taxi.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = 0.0f;
                    tf_Taxi.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + "0/100";
                    tf_Taxi.GetChild(5).GetChild(2).GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    int it_Time = (int)(360000 - ((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds % 360000));
                    tf_Taxi.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = (it_UserFatigue / 100.0f);
                    tf_Taxi.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + it_UserFatigue + "/100";
                    tf_Taxi.GetChild(5).GetChild(2).GetComponent<Text>().text = it_Time > 60000 ? it_Time / 1000 / 60 + Language.getWord(Language.Scene.PrepareToWork, "분 ") + (it_Time / 1000 % 60) + Language.getWord(Language.Scene.PrepareToWork, "초") : (it_Time / 1000) + Language.getWord(Language.Scene.PrepareToWork, "초");
                }
                // Drops the frame rate while the panel is open; both TaxiClose paths set it back
                // to 60. The back-key action added here lets the back key call TaxiClose.
                Application.targetFrameRate = 30;
                BackKeyControl.AddClose(() =>
                {
                    TaxiClose();
                });
                tf_Taxi.gameObject.SetActive(true);
                tf_Taxi.GetChild(4).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "남은 택시 이용권 ") + saveData.getUserData().it_UserTaxiTicket + Language.getWord(Language.Scene.PrepareToWork, "개");
                tx_TaxiTicket.text = string.Empty + saveData.getUserData().it_UserTaxiTicket;
                tf_Taxi.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 0.0f;
                tf_Taxi.GetChild(1).GetChild(1).GetComponent<Animator>().SetTrigger("Move");
                tf_Taxi.GetChild(1).GetChild(1).GetComponent<RectTransform>().localPosition = new Vector2(-400, 0);
                // The candidates for the icon are -1 (the devilking) plus each assigned
                // character's it_ChrIdx. Random.Range with int arguments excludes the upper bound,
                // so with both slots filled each of the three has a 1 in 3 chance.
                ArrayList list = new ArrayList();
                list.Add(-1);

                if (saveData.getComDataByComIdx((int)jsonList["Data"]["it_ComIdx"]).it_ComChr1 != -1)
                {
                    list.Add(saveData.getUserChrDataByUserChrIdx(saveData.getComDataByComIdx((int)jsonList["Data"]["it_ComIdx"]).it_ComChr1).it_ChrIdx);
                }

                if (saveData.getComDataByComIdx((int)jsonList["Data"]["it_ComIdx"]).it_ComChr2 != -1)
                {
                    list.Add(saveData.getUserChrDataByUserChrIdx(saveData.getComDataByComIdx((int)jsonList["Data"]["it_ComIdx"]).it_ComChr2).it_ChrIdx);
                }

                int it_ChrIdx = (int)list[UnityEngine.Random.Range(0, list.Count)];

                if (it_ChrIdx == -1)
                {
                    // -1 takes the devilking's skin, and any other index takes that character's
                    // skin found by character type.
                    tf_Taxi.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getMiniIconPath(it_ChrIdx, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite));
                } else
                {
                    tf_Taxi.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite = (Sprite)Resources.Load(Params.getMiniIconPath(it_ChrIdx, saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrSkinIdx), typeof(Sprite));
                }

                tf_Taxi.GetChild(2).gameObject.SetActive(true);
                tf_Taxi.GetChild(2).GetComponent<Text>().text = saveData.getComDataByComIdx((int)jsonList["Data"]["it_ComIdx"]).st_ComName + Language.getWord(Language.Scene.PrepareToWork, "\r\n회사 출근 중");
                tf_Taxi.GetChild(3).gameObject.SetActive(false);
                // Keeping the handle lets TaxiClose detect a ride in progress and stop it.
                ct_TaxiMove = StartCoroutine("TaxiMove");
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.FULL)
            {
                // FULL saves the fatigue values sent by the server and offers the shop; the ride
                // does not start.
                saveData.getUserData().it_UserFatigue = (int)jsonList["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jsonList["Data"]["dt_UserFatigueTime"];

                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로도 최대"), Language.getWord(Language.Scene.PrepareToWork, "마왕은 너무 피곤합니다\r\n더 달릴 수가 없습니다\r\n상점으로 이동할까요?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                {
                    OnClickShop();
                });
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                // LACK syncs the ticket count from the server and offers the ComEdit scene, the
                // same as the local check in OnClickTaxi.
                saveData.getUserData().it_UserTaxiTicket = (int)jsonList["Data"]["it_UserTaxiTicket"];

                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "택시 이용권"), Language.getWord(Language.Scene.PrepareToWork, "택시 이용권이 부족해요!\r\n택시 이용권은 회사 인센티브 받기를 통해\r\n얻으실 수 있습니다\r\n회사 관리 탭으로 이동할까요?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                {
                    SceneManager.LoadScene("ComEdit");
                });
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.ERROR)
            {
                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "택시 출근"), Language.getWord(Language.Scene.PrepareToWork, "마왕이 대표인 회사만 가능합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "택시 출근"), Language.getWord(Language.Scene.PrepareToWork, "회사가 확인되지 않습니다\r\n게임을 재시작합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                {
                    SceneManager.LoadScene("Loading");
                });
            }
        }else if (st_Url == "GoToWorkResultTaxi")
        {
            if (jsonList["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                saveData.getUserData().lg_UserMoney = (long)jsonList["Data"]["lg_UserMoney"];

                // Forces the finished state of the bar and icon whatever step TaxiMove had
                // reached, then swaps the riding text for the result texts.
                tf_Taxi.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
                tf_Taxi.GetChild(1).GetChild(1).GetComponent<Animator>().SetTrigger("Stop");
                tf_Taxi.GetChild(1).GetChild(1).GetComponent<RectTransform>().localPosition = new Vector2(400f, 0);
                tf_Taxi.GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "회사 도착!");
                tf_Taxi.GetChild(2).gameObject.SetActive(false);
                tf_Taxi.GetChild(3).gameObject.SetActive(true);
                tf_Taxi.GetChild(3).GetChild(0).GetComponent<Text>().text = saveData.getComDataByComIdx((int)jsonList["Data"]["it_ComIdx"]).st_ComName + Language.getWord(Language.Scene.PrepareToWork, " 출근 완료!");
                tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "재산 +") + Util.getUnitNumber((long)jsonList["Data"]["lg_ComMoney"]) + Language.getWord(Language.Scene.PrepareToWork, "만");

                if ((int)jsonList["Data"]["it_GetItem"] != -1)
                {
                    // The material list and weapon list are replaced only when the reply includes
                    // them. The three counters below are read on every reply that has an item.
                    JToken outToken;
                    if (((JObject)jsonList["Data"]).TryGetValue("ja_UserMaterialList", out outToken))
                    {
                        saveData.setUserMaterialList((jsonList["Data"]["ja_UserMaterialList"]).ToString());
                    }

                    JToken outToken2;
                    if (((JObject)jsonList["Data"]).TryGetValue("ja_WeaponList", out outToken2))
                    {
                        saveData.setWeaponList((jsonList["Data"]["ja_WeaponList"]).ToString());
                        saveData.getNotifData().st_NotifWeaponList = (jsonList["Data"]["st_NotifWeaponList"]).ToString();
                    }

                    saveData.getUserData().it_UserSkinPiece = (int)jsonList["Data"]["it_UserSkinPiece"];
                    saveData.getUserData().it_UserPVETicket = (int)jsonList["Data"]["it_UserPVETicket"];
                    saveData.getUserData().it_UserDevilGold = (int)jsonList["Data"]["it_UserDevilGold"];

                    if ((int)jsonList["Data"]["it_GetItem"] == 0)
                    {
                        tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n스킨 조각 획득!");
                    }
                    else if ((int)jsonList["Data"]["it_GetItem"] == 1)
                    {
                        tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n경쟁전 티켓 획득!");
                    }
                    else if ((int)jsonList["Data"]["it_GetItem"] == 2)
                    {
                        tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n마계석 획득!");
                    }
                    else if ((int)jsonList["Data"]["it_GetItem"] / 100 == 1)
                    {
                        if ((int)jsonList["Data"]["it_GetItem"] % 100 / 10 == 0)
                        {
                            tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n일반 재료 획득!");
                        } else if ((int)jsonList["Data"]["it_GetItem"] % 100 / 10 == 1)
                        {
                            tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n고급 재료 획득!");
                        }
                    }
                    else if ((int)jsonList["Data"]["it_GetItem"] / 100 == 2)
                    {
                        if ((int)jsonList["Data"]["it_GetItem"] % 100 / 10 == 0)
                        {
                            tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n일반 무기 획득!");
                        }
                        else if ((int)jsonList["Data"]["it_GetItem"] % 100 / 10 == 1)
                        {
                            tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n고급 무기 획득!");
                        }
                    }
                }
                else
                {
                    tf_Taxi.GetChild(3).GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "\r\n획득 아이템 없음");
                }
                // Clearing the handle makes a later TaxiClose take the path without confirmation,
                // which closes the panel at once.
                StopCoroutine(ct_TaxiMove);
                ct_TaxiMove = null;
            } else if (jsonList["Header"]["Code"].ToString() == WWWHelper.ERROR)
            {
                GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "택시 출근"), Language.getWord(Language.Scene.PrepareToWork, "확인되지 않은 달리기 입니다\r\n게임을 다시 시작합니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                {
                    SceneManager.LoadScene("Loading");
                });
            }
        } else if (st_Url == "FatigueRecovery")
        {
            if (jsonList["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                audioControl.SubPlayEffectSound(Params.AudioClip.GageFill);

                // Stores the reduced fatigue and the item count returned, then rebuilds the gauge
                // with the same 6-minute rule as FatigueTime, so the gauge updates without waiting
                // for the next tick.
                saveData.getUserData().it_UserFatigue = (int)jsonList["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jsonList["Data"]["dt_UserFatigueTime"];
                saveData.setUserShopCount(Params.ShopSort.FatigueRecovery, (int)jsonList["Data"]["it_ShopCount"]);

                tf_Taxi.GetChild(5).GetChild(3).GetComponent<Text>().text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);

                it_UserFatigue = saveData.getUserData().it_UserFatigue;
                DateTime dt_UserFatigueTime = Util.getParsedDate(saveData.getUserData().dt_UserFatigueTime);

                int it_UserFatigueRefresh = ((int)((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds / 360000.0f)) * 10;

                it_UserFatigue -= it_UserFatigueRefresh;

                if (it_UserFatigue <= 0)
                {
                    it_UserFatigue = 0;
                    tf_Taxi.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = 0.0f;
                    tf_Taxi.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + "0/100";
                    tf_Taxi.GetChild(5).GetChild(2).GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    int it_Time = (int)(360000 - ((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds % 360000));
                    tf_Taxi.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = (it_UserFatigue / 100.0f);
                    tf_Taxi.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + it_UserFatigue + "/100";
                    tf_Taxi.GetChild(5).GetChild(2).GetComponent<Text>().text = it_Time > 60000 ? it_Time / 1000 / 60 + Language.getWord(Language.Scene.PrepareToWork, "분 ") + (it_Time / 1000 % 60) + Language.getWord(Language.Scene.PrepareToWork, "초") : (it_Time / 1000) + Language.getWord(Language.Scene.PrepareToWork, "초");
                }
            }
            else if (jsonList["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // The two server messages are handled differently. No fatigue left zeroes both the
                // stored and cached values and the gauge; no item left zeroes the local item count
                // and offers the shop.
                if (jsonList["Header"]["Message"].ToString() == "UserFatigue Not Exists")
                {
                    saveData.getUserData().it_UserFatigue = 0;
                    it_UserFatigue = 0;
                    tf_Taxi.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = 0.0f;
                    tf_Taxi.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.PrepareToWork, "피로도 ") + "0/100";
                    tf_Taxi.GetChild(5).GetChild(2).GetComponent<Text>().text = string.Empty;

                    GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                    goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 회복제"), Language.getWord(Language.Scene.PrepareToWork, "마왕의 피로도가 이미 0 입니다"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                }
                else if (jsonList["Header"]["Message"].ToString() == "FatigueRecovery Not Exists")
                {
                    saveData.setUserShopCount(Params.ShopSort.FatigueRecovery, 0);

                    tf_Taxi.GetChild(5).GetChild(3).GetComponent<Text>().text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);

                    GameObject goPopup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                    goPopup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.PrepareToWork, "피로 회복제"), Language.getWord(Language.Scene.PrepareToWork, "피로 회복제가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.PrepareToWork, "확인"));
                    goPopup.GetComponent<PopupControl>().setOnClickAction(() =>
                    {
                        OnClickShop();
                    });
                }
            }
        }
    }
}
