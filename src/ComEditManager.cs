/*
 * Runs the company screen, which shows one of four company slots (positions 0 to 3) at a time.
 * tf_CurrentCom is drawn from SaveData for it_ComPos. Before a slide, tf_NextCom is filled with
 * the neighbouring slot, and after the slide FinishChange redraws the current panel. Player
 * actions (found, upgrade, sell, boost, move, assign staff, claim incentive) check local data,
 * confirm through popups and post forms through WWWHelper. OnHttpRequest receives the replies,
 * copies the returned values into SaveData and calls setCurrentCom to redraw. The ComTimer
 * coroutine refreshes countdowns and staff career levels once a second, and panels opened here
 * push a close action onto BackKeyControl.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ComEditManager : MonoBehaviour
{
    /// <summary>
    /// Item counters in the top bar. Start, the shop's change callback and the OK replies to
    /// ComBoost and ComMove rewrite them from SaveData's shop counts.
    /// </summary>
    public Text tx_ComBoostCount;
    public Text tx_ComMoveCount;
    /// <summary>
    /// tx_Area belongs to the found panel; tx_MoveArea and tx_MoveCurrentArea belong to the move
    /// panel. Both panels share it_Area, so the area arrow handlers rewrite tx_Area and tx_MoveArea
    /// together. tx_MoveCurrentArea is written once when the move panel opens and keeps the
    /// company's starting area.
    /// </summary>
    public Text tx_Area;
    public Text tx_MoveArea;
    public Text tx_MoveCurrentArea;
    public Text tx_ComMakeLevel;
    /// <summary>
    /// Cost label of the level picker. OnClickLevelLeft and OnClickLevelRight write "-" followed by
    /// ten times it_ComMakeLevel, or a localized not-used text when the level is back at 1.
    /// </summary>
    public Text tx_ComMakeDevilGold;
    /// <summary>
    /// Shows the weighted name width that Update computes each frame. It is blank while the width
    /// is 0.
    /// </summary>
    public Text tx_NameCount;

    /// <summary>
    /// Parent whose Animator plays the "Left" and "Right" slides that bring tf_NextCom into view.
    /// </summary>
    public Transform tf_Com;
    /// <summary>
    /// Panel for the company at it_ComPos, whose children are addressed by index: 0 building image
    /// with three star children, 1 title, 2 and 3 staff slots, 4 boost timer, 5 level text, 6 value
    /// gauge (0 fill, 1 text), 7 partner slot, 8 boost marker, 9 boost button, 10 and 11 action
    /// buttons (11 carries the upgrade or found label), 12 incentive button (0 timer, 1 icon, 2
    /// label), 13 move button. Reordering the prefab's children breaks these lookups.
    /// </summary>
    public Transform tf_CurrentCom;
    /// <summary>
    /// Shares tf_CurrentCom's child layout, except inside child 12: there child 1 is a Text label
    /// and the ready state is shown by swapping the button sprite. setNextCom never changes
    /// interactable flags on this panel.
    /// </summary>
    public Transform tf_NextCom;
    /// <summary>
    /// Root passed to Language.changeWords in Start, and parent of the coin-rain effect in
    /// CoinControl.
    /// </summary>
    public Transform tf_UI;

    /// <summary>
    /// Parent handed to the shop panel opened by OnClickShop.
    /// </summary>
    public RectTransform rt_Background;

    /// <summary>
    /// Staff picker. Its rows sit under child 0/2/0/0, and row i stands for ChrSort i.
    /// </summary>
    public GameObject go_ChrSelect;
    /// <summary>
    /// Slot navigation arrows. FinishChange shows or hides them by position, and OnClickLeft and
    /// OnClickRight make them non-interactable for the length of a slide.
    /// </summary>
    public GameObject go_Left;
    public GameObject go_Right;
    /// <summary>
    /// Area arrows of the move panel. The area handlers also toggle them while the found panel is
    /// in use, because it_Area is shared.
    /// </summary>
    public GameObject go_MoveAreaLeft;
    public GameObject go_MoveAreaRight;
    /// <summary>
    /// Found-company panel. It is opened by OnClickFunction on an empty slot and closed through its
    /// Animator's "Finish" trigger.
    /// </summary>
    public GameObject go_ComMake;
    /// <summary>
    /// Move panel. OnClickUseComMove opens it, and ComMoveClose or an OK ComMove reply closes it
    /// through the "Finish" trigger.
    /// </summary>
    public GameObject go_ComMove;
    public GameObject go_Coin;
    /// <summary>
    /// Tutorial overlay. Start, OnClickFunction, ChrSelect, SelectClose and the ComChrSet reply
    /// show or hide it.
    /// </summary>
    public GameObject go_Block;
    public GameObject go_AreaLeft;
    public GameObject go_AreaRight;
    /// <summary>
    /// Hidden when OnClickFunction dismisses the tutorial block, and shown again after an OK
    /// ComMake reply.
    /// </summary>
    public GameObject go_ComMakeClose;
    /// <summary>
    /// Capture button. OnClickCapture hides it while the capture view is open.
    /// </summary>
    public GameObject go_CaptureOn;
    /// <summary>
    /// Promotion panel. The ComMake reply opens it when founding also completes the tutorial
    /// promotion, and LevelUpConfirm closes it.
    /// </summary>
    public GameObject go_LevelUp;
    /// <summary>
    /// Level picker arrows, hidden at the lower bound of 1 and at the upper bound computed in
    /// OnClickLevelRight.
    /// </summary>
    public GameObject go_ComMakeLevelLeft;
    public GameObject go_ComMakeLevelRight;

    public Button bt_ComBoost;
    /// <summary>
    /// Upgrade or found button. For an existing company, setCurrentCom enables it only when the
    /// company's value has reached its maximum. An OK CooperationList reply enables it
    /// unconditionally.
    /// </summary>
    public Button bt_Function;
    /// <summary>
    /// Made non-interactable and interactable again by the first two ad callbacks from Awake. An OK
    /// incentive reply also re-enables it.
    /// </summary>
    public Button bt_Back;
    public Button bt_ComMake;
    /// <summary>
    /// Staff button that the tutorial branches in Start show or hide against bt_ComMake.
    /// </summary>
    public Button bt_Chr1Select;

    /// <summary>
    /// Name field of the found panel. Update reads its text every frame, and OnClickFunction clears
    /// it when the panel opens.
    /// </summary>
    public InputField if_ComName;

    public ParticleSystem ps_LeveUpFlower;

    /// <summary>
    /// Shared game state. Reads on this screen go through it, and server replies write into it
    /// before the screen is redrawn.
    /// </summary>
    private SaveData saveData;
    private WWWHelper wwwHelper;

    /// <summary>
    /// Slot shown in tf_CurrentCom, kept within 0..3 by OnClickLeft and OnClickRight. It changes
    /// when a slide starts, not when it finishes, so anything that reads it mid-slide already sees
    /// the new slot.
    /// </summary>
    private int it_ComPos;
    /// <summary>
    /// Area picked in whichever panel is open. Opening the found panel resets it to Asia, and
    /// opening the move panel sets it to the company's area. ComMake and ComMove send it as
    /// it_ComArea.
    /// </summary>
    private int it_Area;
    /// <summary>
    /// Weighted width of the typed name, refreshed by Update and checked by OnClickComMake.
    /// </summary>
    private int it_NameCount;
    /// <summary>
    /// Level picker value, from 1 up to half the player's highest company level rounded up.
    /// </summary>
    private int it_ComMakeLevel = 1;

    /// <summary>
    /// Stored from the Data of an OK CooperationList reply.
    /// </summary>
    private JObject jo_CooperationList;

    /// <summary>
    /// Company index and slot number (1 or 2), captured when the picker opens. ComChrSet sends
    /// these values rather than re-reading it_ComPos.
    /// </summary>
    private int it_SelectComIdx;
    private int it_ComChr;

    /// <summary>
    /// Audio controller found or created in Start. Every click handler plays its button sound
    /// through it.
    /// </summary>
    private AudioControl audioControl;

    /// <summary>
    /// Prefabs loaded once in Start and instantiated on demand by OnClickShop and CoinControl.
    /// </summary>
    private Object oj_Shop;
    private Object oj_Coin;

    /// <summary>
    /// Badge flags for the boost and move buttons. Start takes the boost flag from the saved
    /// notification count. When either flag is set, NotifComManage is posted, and its OK reply sets
    /// the saved boost count to 0.
    /// </summary>
    private bool bl_ComBoostNotif;
    private bool bl_ComMoveNotif;

    /// <summary>
    /// Turned back on after an OK incentive reply.
    /// </summary>
    public EventSystem eventSystem;

    private bool bl_ADMobSuccess;

    /// <summary>
    /// Ad controller created in Awake. ShowAD asks it to play an ad.
    /// </summary>
    private ADsControl adsControl;

    /// <summary>
    /// Clears close actions left by an earlier scene and registers Back as the bottom entry, so the
    /// device back key leaves the screen when no panel is open. It then creates the ad controller
    /// under the UI root with four callbacks in the order Initialize takes them. The first two
    /// disable and re-enable the back button. The last two claim the incentive with
    /// it_TimeMachineUse "0": one posts at once, the other posts after the player confirms an
    /// informational popup. Both claims look up the company at it_ComPos when they run, not when
    /// they are registered.
    /// </summary>
    void Awake()
    {
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(delegate
        {
            Back();
        });

        GameObject go_ADs = Instantiate(Resources.Load(Params.st_ADsControl), GameObject.Find("UI").transform) as GameObject;
        adsControl = go_ADs.GetComponent<ADsControl>();
        adsControl.Initialize(ADsControl.ADSort.Incentive, delegate
        {
            bt_Back.interactable = false;
        }, delegate
        {
            bt_Back.interactable = true;
        }, delegate
        {
            // Looked up only when the callback fires, so the claim goes to whichever slot is on
            // screen at that moment.
            SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
            wwwForm.AddField("it_TimeMachineUse", "0");
            wwwHelper.post("ComInsentive_v4", null, true, wwwForm);
        }, delegate
        {
            // Uses Mode.NoClose, so confirming is the only way out of this popup. Confirming posts
            // the same incentive claim as the callback above, also with it_TimeMachineUse "0".
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "대기 중인 광고가 모두 소진되었습니다\r\n인센티브를 바로 받습니다"), Language.getWord(Language.Scene.Com, "확인"));
            popup.GetComponent<PopupControl>().setOnClickAction(delegate
            {
                SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
                wwwForm.AddField("it_TimeMachineUse", "0");
                wwwHelper.post("ComInsentive_v4", null, true, wwwForm);
            });
        });
    }

    // Use this for initialization
    void Start()
    {
        // Setup runs in a fixed order. The UI text is localized first and the audio object is
        // found or created. saveData and wwwHelper are assigned before setCurrentCom and ComTimer
        // use them. The reply handler is subscribed before any post from this method, so the
        // TutorialWatch, NotifComManage and CooperationData replies reach OnHttpRequest.
        Language.changeWords(Language.Scene.Com, tf_UI);

        oj_Coin = Resources.Load("Prefabs/UIs/Coin");
        oj_Shop = Resources.Load("Prefabs/UIs/Shop2");

        // Reuses an audio object kept from an earlier scene. Instantiating the Audio prefab
        // produces an object named "Audio(Clone)", which is the name Find looks for. Only a
        // freshly created object is marked through DontDestory.
        GameObject goAudio = GameObject.Find("Audio(Clone)");
        if (goAudio == null)
        {
            goAudio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;

            audioControl = goAudio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else
        {
            audioControl = goAudio.GetComponent<AudioControl>();
        }
        // Switches to the main BGM only when a different clip is current, so the track isn't
        // restarted when the player arrives from a screen that already plays it.
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Main)
        {
            audioControl.PlayBGM(Params.AudioClip.Main);
        }

        saveData = SaveData.Instance();

        // Badge shown when the saved boost notification count is above 0.
        bl_ComBoostNotif =  saveData.getNotifData().it_NotifComBoostCount > 0;

        wwwHelper = WWWHelper.Instance;
        // The helper is shared, so this handler must be removed again in OnDestroy.
        wwwHelper.OnHttpRequest += OnHttpRequest;

        // Draws slot 0 before the first timer tick, so ComTimer always finds a drawn panel.
        setCurrentCom();

        StartCoroutine("ComTimer");

        // Item counters come from SaveData's local shop counts. The server corrects them in the
        // ComBoost and ComMove replies.
        tx_ComBoostCount.text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;
        tx_ComMoveCount.text = saveData.getUserShopCount(Params.ShopSort.ComMove) + string.Empty;

        // At most one of these tutorial hooks fires, checked in order. Rank 2 with 0 EXE at
        // tutorial step 2 shows dialog State2 and afterwards posts TutorialWatch with step 2. Rank
        // 5 with 800 EXE at step 15 shows State15 and then raises the block with the found button
        // shown and the staff button hidden. Otherwise, a saved DraculaActive key raises the block
        // with the staff button instead, which leads into ChrSelect.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 2)
        {
            GameObject d = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            d.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State2, false, 6, delegate
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_UserTutorialWatch", 2);
                wwwHelper.post("TutorialWatch", null, true, wwwForm);
            });

        }
        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 800 && saveData.getUserData().it_UserTutorialWatch == 15)
        {
            GameObject d = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            d.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 16, delegate
            {
                go_Block.SetActive(true);
                bt_ComMake.gameObject.SetActive(true);
                bt_Chr1Select.gameObject.SetActive(false);
            });
        }
        else if(PlayerPrefs.HasKey("DraculaActive"))
        {
            go_Block.SetActive(true);
            bt_ComMake.gameObject.SetActive(false);
            bt_Chr1Select.gameObject.SetActive(true);
        }

        // Acknowledges the badges to the server. The OK reply sets the saved boost count to 0, so
        // the badge won't come back on the next visit.
        if (bl_ComBoostNotif || bl_ComMoveNotif) wwwHelper.post("NotifComManage", null, true, null);

        // Badges sit at child 2 of the boost button (9) and of the move button (13) on both
        // panels, so they stay visible whichever panel slides in.
        tf_CurrentCom.GetChild(9).GetChild(2).gameObject.SetActive(bl_ComBoostNotif);
        tf_NextCom.GetChild(9).GetChild(2).gameObject.SetActive(bl_ComBoostNotif);
        tf_CurrentCom.GetChild(13).GetChild(2).gameObject.SetActive(bl_ComMoveNotif);
        tf_NextCom.GetChild(13).GetChild(2).gameObject.SetActive(bl_ComMoveNotif);

        // A stored value of 1 asks for fresh partner data. The CooperationData reply deletes the
        // key, stores the list and redraws.
        if (PlayerPrefs.GetInt("it_CooperationRefresh") == 1)
        {
            wwwHelper.post("CooperationData", null, true, null);
        }
    }

    void OnDestroy()
    {
        // WWWHelper.Instance is shared, so the handler is removed here. Without this, later
        // replies would still call into this component after its scene is gone.
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputes the name width every frame. Characters in Unicode category OtherLetter (such
        // as Hangul, CJK ideographs and kana) count 2, and all others count 1. For example, "AB가"
        // is 1 + 1 + 2 = 4. The result drives tx_NameCount and it_NameCount, which OnClickComMake
        // checks against a limit of 16.
        int it_Length = 0;
        for (int i = 0; i < if_ComName.text.Length; i++)
        {
            if (char.GetUnicodeCategory(if_ComName.text[i]) == UnicodeCategory.OtherLetter) it_Length += 2;
            else it_Length++;
        }
        if (it_Length == 0) tx_NameCount.text = string.Empty;
        else tx_NameCount.text = string.Empty + it_Length;
        it_NameCount = it_Length;
    }

    /// <summary>
    /// Refreshes the time-based text of the current panel once a second. After a one-second wait it
    /// updates the boost countdown, the incentive countdown and the two staff career levels for the
    /// company at it_ComPos. It then starts a new copy of itself and ends, which forms the loop.
    /// While the slot is empty nothing is updated, but the loop continues. Each
    /// StartCoroutine("ComTimer") call starts its own chain.
    /// </summary>
    IEnumerator ComTimer()
    {
        yield return new WaitForSeconds(1f);

        if (saveData.hasComDataByComPos(it_ComPos))
        {
            // Data is fetched fresh on every tick, so changes that reply handlers write into
            // SaveData show up on the next second.
            SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

            // A non-interactable button 9 marks a running boost, as set by setCurrentCom. While
            // now lies within 30 minutes after the boost start, the remaining time is shown.
            // Otherwise the timer text, boost marker and button are reset. Example: a boost
            // started at 10:00 shows 18 minutes left at 10:12, and at 10:31 the else branch
            // re-enables the button.
            if (!tf_CurrentCom.GetChild(9).GetComponent<Button>().interactable && Util.getParsedDate(comData.dt_ComBoostTime) <= Util.NowTime() && Util.getParsedDate(comData.dt_ComBoostTime) + new System.TimeSpan(0, 30, 0) >= Util.NowTime())
            {
                tf_CurrentCom.GetChild(4).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(comData.dt_ComBoostTime) + new System.TimeSpan(0, 30, 0));
            }
            else
            {
                tf_CurrentCom.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
                tf_CurrentCom.GetChild(8).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(9).GetComponent<Button>().interactable = true;
            }

            // Incentive cooldown: 30 minutes, minus the Dragon buff from each staff slot that
            // holds a Dragon with a buff count above 0. Example: one such Dragon for which
            // getChrBuffCount gives 5 leaves 25 minutes, and two such Dragons leave 20.
            // setCurrentCom, setNextCom and OnClickInsentive repeat this calculation, and all four
            // copies need to agree for the countdown and the claim check to match.
            int it_RefreshTime = 30;
            if (comData.it_ComChr1 != -1)
            {
                if(saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrLevel);
                }
            }
            if (comData.it_ComChr2 != -1)
            {
                if (saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrLevel);
                }
            }

            // While the incentive button is disabled and the cooldown end is still ahead, the time
            // left is shown and the icon and label are hidden. Otherwise the button is enabled and
            // the claim label and icon are shown.
            if(!tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable && Util.getParsedDate(comData.dt_ComRefreshTime) + new System.TimeSpan(0, it_RefreshTime, 0) >= Util.NowTime())
            {
                tf_CurrentCom.GetChild(12).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(comData.dt_ComRefreshTime) + new System.TimeSpan(0, it_RefreshTime, 0));
                tf_CurrentCom.GetChild(12).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = string.Empty;
            }
            else
            {
                tf_CurrentCom.GetChild(12).GetChild(0).GetComponent<Text>().text = string.Empty;
                tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = true;
                tf_CurrentCom.GetChild(12).GetChild(1).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "인센티브 받기");
            }

            // Career decay. The time since dt_UserChrRefreshTime is turned into points at 100 per
            // 3 hours (10,800,000 ms), or one point per 108 seconds, truncated toward zero. Those
            // points come off the stored EXE. Levels 1, 4 and 8 are floors: at a floor, a negative
            // EXE is clamped to 0 instead of dropping a level.
            if (comData.it_ComChr1 != -1)
            {
                SaveData.UserChrData userChrData = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1);
                System.TimeSpan timeSpan = Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime);

                // Example: level 3 with 100 EXE after 6 hours earns 200 points, leaving EXE at
                // -100. Level 3 is not a floor, so the loop drops to level 2 with -100 + 2 * 400 =
                // 700 EXE, and the panel shows career 2 and a 2% buff.
                int it_Percent = (int)(timeSpan.TotalMilliseconds / 10800000d * 100);
                int it_Level = userChrData.it_UserChrLevel;
                int it_Exe = userChrData.it_UserChrExe - it_Percent;

                if (it_Exe < 0)
                {
                    if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                    {
                        it_Exe = 0;
                    }
                }
                // Each step down adds the new level times 400. Example: level 5 with EXE 50 after
                // 27 hours (900 points) gives -850, then level 4 with -850 + 1600 = 750. A descent
                // stops at the next floor, so the level never goes below 1. Only the displayed
                // level is derived here; SaveData is not changed.
                while (it_Exe < 0)
                {
                    it_Level--;
                    it_Exe += it_Level * 400;

                    if (it_Exe < 0)
                    {
                        if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                        {
                            it_Exe = 0;
                        }
                    }
                }

                // Only the labels that depend on the level are refreshed here. The icon, name and
                // buff count keep what setCurrentCom drew.
                tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 ") + it_Level;
                tf_CurrentCom.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + it_Level + "%";
                tf_CurrentCom.GetChild(2).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx, it_Level);
            }

            // Same decay for staff slot 2, written into child 3.
            if (comData.it_ComChr2 != -1)
            {
                SaveData.UserChrData userChrData = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2);
                System.TimeSpan timeSpan = Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime);

                int it_Percent = (int)(timeSpan.TotalMilliseconds / 10800000d * 100);
                int it_Level = userChrData.it_UserChrLevel;
                int it_Exe = userChrData.it_UserChrExe - it_Percent;

                if (it_Exe < 0)
                {
                    if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                    {
                        it_Exe = 0;
                    }
                }
                while (it_Exe < 0)
                {
                    it_Level--;
                    it_Exe += it_Level * 400;

                    if (it_Exe < 0)
                    {
                        if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                        {
                            it_Exe = 0;
                        }
                    }
                }

                tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 ") + it_Level;
                tf_CurrentCom.GetChild(3).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + it_Level + "%";
                tf_CurrentCom.GetChild(3).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx, it_Level);
            }
        }
        StartCoroutine("ComTimer");
    }

    public void OnClickBack()
    {
        // Same click sound, stack pop and close call as the other on-screen close buttons.
        audioControl.PlayButtonClick();

        // Removes the last registered close action before leaving, which keeps the BackKeyControl
        // stack in step. The device back key reaches Back through the entry Awake registered.
        BackKeyControl.RemoveLastClose();

        Back();
    }

    /// <summary>
    /// Leaves for the Main2 scene. This component is destroyed with the scene, and OnDestroy
    /// unsubscribes the reply handler.
    /// </summary>
    public void Back()
    {
        SceneManager.LoadScene("Main2");
    }

    /// <summary>
    /// Opens the shop over the background. Its item-change callback rewrites both top-bar counters,
    /// so purchases show at once. The counters on buttons 9 and 13 are refreshed at the next
    /// setCurrentCom.
    /// </summary>
    public void OnClickShop()
    {
        audioControl.PlayButtonClick();

        GameObject go_Shop = Instantiate(oj_Shop) as GameObject;
        go_Shop.GetComponent<ShopControl>().setParent(rt_Background);
        go_Shop.GetComponent<ShopControl>().setOnShopItemChange(delegate
        {
            tx_ComBoostCount.text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;
            tx_ComMoveCount.text = saveData.getUserShopCount(Params.ShopSort.ComMove) + string.Empty;
        });
    }

    /// <summary>
    /// With no boost items left, offers to open the shop instead. Otherwise it confirms and posts
    /// ComBoost for the company at it_ComPos. The confirm text names the company, so comData is
    /// read at click time, and the closure posts that same company's index. The reply stores the
    /// new boost start time and item count.
    /// </summary>
    public void OnClickUseComBoost()
    {
        audioControl.PlayButtonClick();

        if (saveData.getUserShopCount(Params.ShopSort.ComBoost) < 1)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 부스터"), Language.getWord(Language.Scene.Com, "회사 부스터가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
            popup.GetComponent<PopupControl>().setOnClickAction(delegate
            {
                OnClickShop();
            });
        }
        else
        {
            SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 부스터"), "<size=60>" + comData.st_ComName + Language.getWord(Language.Scene.Com, "</size>\r\n회사 부스터를 적용하여\r\n회사를 빨리 성장 시킬건가요?\r\n<size=30>(회사 부스터는 중첩되지 않습니다)</size>"), Language.getWord(Language.Scene.Com, "확인"));
            popup.GetComponent<PopupControl>().setOnClickAction(delegate
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
                wwwHelper.post("ComBoost", null, true, wwwForm);
            });
        }
    }

    /// <summary>
    /// Partnerships are handled on the Friend screen. When the slot has a company, confirming the
    /// popup loads that scene. On an empty slot the click only plays the sound.
    /// </summary>
    public void OnClickCooperation()
    {
        audioControl.PlayButtonClick();

        if (saveData.hasComDataByComPos(it_ComPos))
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "협력 회사"), Language.getWord(Language.Scene.Com, "협력은 친구목록에서 가능합니다\r\n친구목록으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
            popup.GetComponent<PopupControl>().setOnClickAction(delegate
            {
                SceneManager.LoadScene("Friend");
            });
        }
    }

    /// <summary>
    /// Redraws tf_CurrentCom from SaveData for the slot at it_ComPos and sets which of its buttons
    /// can be used. An existing company gets its building, stars, title, both staff slots, boost
    /// state, level, value gauge, partner slot, item counts and incentive state. An empty slot is
    /// dimmed and cleared, with only the found button usable. Startup, FinishChange and the reply
    /// handlers that change company data call it, so it has to be safe to run at any moment.
    /// </summary>
    public void setCurrentCom()
    {
        if (saveData.hasComDataByComPos(it_ComPos))
        {
            // The boost button's usability follows whether the slot has a company. It is disabled
            // in the empty branch below.
            bt_ComBoost.interactable = true;

            SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

            tf_CurrentCom.GetChild(2).GetComponent<Button>().interactable = true;
            tf_CurrentCom.GetChild(3).GetComponent<Button>().interactable = true;
            tf_CurrentCom.GetChild(7).GetComponent<Button>().interactable = true;
            // Upgrading needs a full value gauge. For example, 800 of 1000 leaves the button
            // disabled, and 1000 of 1000 enables it.
            bt_Function.interactable = comData.lg_ComCurrentSize == comData.lg_ComMaxSize;
            tf_CurrentCom.GetChild(0).GetComponent<Image>().color = Color.white;

            // Only rank -1 sees a building sprite that depends on the company level. Every other
            // rank gets sprite 7.
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            {
                tf_CurrentCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(comData.it_ComLevel), typeof(Sprite)) as Sprite;
            }
            else
            {
                tf_CurrentCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(7), typeof(Sprite)) as Sprite;
            }
            // Stars cycle every three levels, with (level - 1) % 3 giving the index of the last
            // star shown. Level 1 shows one star, level 5 ((5 - 1) % 3 = 1) shows two, level 6
            // shows three, and level 7 shows one again.
            for (int i = 0; i < 3; i++)
            {
                tf_CurrentCom.GetChild(0).GetChild(i).gameObject.SetActive(i <= (comData.it_ComLevel - 1) % 3);
            }
            tf_CurrentCom.GetChild(5).gameObject.SetActive(true);

            // The title is "[" + area name in orange + "] " + company name. An area value outside
            // the seven cases leaves the brackets empty.
            tf_CurrentCom.GetChild(1).GetComponent<Text>().text = "[<color=#FEB030FF>";
            switch (comData.it_ComArea)
            {
                case (int)Params.ComAreaSort.Asia:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아시아");
                    break;
                case (int)Params.ComAreaSort.Europe:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "유럽");
                    break;
                case (int)Params.ComAreaSort.Africa:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아프리카");
                    break;
                case (int)Params.ComAreaSort.MiddleEast:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "중동");
                    break;
                case (int)Params.ComAreaSort.NorthAmerica:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "북아메리카");
                    break;
                case (int)Params.ComAreaSort.SouthAmerica:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "남아메리카");
                    break;
                case (int)Params.ComAreaSort.Oceania:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "오세아니아");
                    break;
            }
            tf_CurrentCom.GetChild(1).GetComponent<Text>().text += "</color>] ";
            // Companies with it_ComSort -1 show a fixed localized name from the PrepareToWork word
            // table instead of st_ComName.
            if (comData.it_ComSort == -1)
            {
                tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.PrepareToWork, "박봉기업");
            }
            else
            {
                tf_CurrentCom.GetChild(1).GetComponent<Text>().text += comData.st_ComName;
            }

            // Empty staff slot: the not-selected background, a blank icon, badges hidden and the
            // placeholder text in white.
            if (comData.it_ComChr1 == -1)
            {
                tf_CurrentCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_CurrentCom.GetChild(2).GetChild(3).GetComponent<Text>().text = string.Empty;
                tf_CurrentCom.GetChild(2).GetChild(4).GetComponent<Text>().text = string.Empty;
            }
            else
            {
                // Same career decay as in ComTimer. The derived level is only displayed.
                SaveData.UserChrData userChrData = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1);
                System.TimeSpan timeSpan = Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime);

                int it_Percent = (int)(timeSpan.TotalMilliseconds / 10800000d * 100);
                int it_Level = userChrData.it_UserChrLevel;
                int it_Exe = userChrData.it_UserChrExe - it_Percent;

                if (it_Exe < 0)
                {
                    if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                    {
                        it_Exe = 0;
                    }
                }
                while (it_Exe < 0)
                {
                    it_Level--;
                    it_Exe += it_Level * 400;

                    if (it_Exe < 0)
                    {
                        if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                        {
                            it_Exe = 0;
                        }
                    }
                }

                // Filled slot: the character's icon for its skin, the career level, the remaining
                // buff count, the name in black, the career-buff percent (equal to the derived
                // level), and the character-specific buff text for that level.
                tf_CurrentCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 ") + it_Level;
                tf_CurrentCom.GetChild(2).GetChild(1).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrBuffCount;
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx);
                tf_CurrentCom.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + it_Level + "%";
                tf_CurrentCom.GetChild(2).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx, it_Level);
            }

            if (comData.it_ComChr2 == -1)
            {
                tf_CurrentCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_CurrentCom.GetChild(3).GetChild(3).GetComponent<Text>().text = string.Empty;
                tf_CurrentCom.GetChild(3).GetChild(4).GetComponent<Text>().text = string.Empty;
            }
            else
            {
                SaveData.UserChrData userChrData = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2);
                System.TimeSpan timeSpan = Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime);

                int it_Percent = (int)(timeSpan.TotalMilliseconds / 10800000d * 100);
                int it_Level = userChrData.it_UserChrLevel;
                int it_Exe = userChrData.it_UserChrExe - it_Percent;

                if (it_Exe < 0)
                {
                    if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                    {
                        it_Exe = 0;
                    }
                }
                while (it_Exe < 0)
                {
                    it_Level--;
                    it_Exe += it_Level * 400;

                    if (it_Exe < 0)
                    {
                        if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                        {
                            it_Exe = 0;
                        }
                    }
                }

                tf_CurrentCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 ") + it_Level;
                tf_CurrentCom.GetChild(3).GetChild(1).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrBuffCount;
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx);
                tf_CurrentCom.GetChild(3).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + it_Level + "%";
                tf_CurrentCom.GetChild(3).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx, it_Level);
            }

            // A boost lasts 30 minutes from dt_ComBoostTime. Inside that window, the timer panel
            // and marker are shown and button 9 is disabled, which is also the signal ComTimer
            // uses to keep counting down. A start time still in the future counts as no boost.
            System.DateTime dt_BuffTime = Util.getParsedDate(comData.dt_ComBoostTime);
            if (dt_BuffTime <= Util.NowTime() && dt_BuffTime + new System.TimeSpan(0, 30, 0) >= Util.NowTime())
            {
                tf_CurrentCom.GetChild(4).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(4).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(comData.dt_ComBoostTime) + new System.TimeSpan(0, 30, 0));
                tf_CurrentCom.GetChild(8).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(9).GetComponent<Button>().interactable = false;
            }
            else
            {
                tf_CurrentCom.GetChild(4).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(8).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(9).GetComponent<Button>().interactable = true;
            }

            // The company level text is the plain stored level, with no decay.
            tf_CurrentCom.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 레벨 ") + comData.it_ComLevel;
            // Companies with it_ComSort -1 show a fixed notice instead of value figures, but the
            // gauge below is still filled from their value.
            if(comData.it_ComSort == -1)
            {
                tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕의 회사일 때만 회사 가치가 올라요");
            }
            else
            {
                tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 가치 현재 ") + Util.getUnitNumber(comData.lg_ComCurrentSize) + Language.getWord(Language.Scene.Com, "만") + Language.getWord(Language.Scene.Com, " / 최대 ") + Util.getUnitNumber(comData.lg_ComMaxSize) + Language.getWord(Language.Scene.Com, "만");
            }
            // Gauge fill is current / max in float. For example, 250 of 1000 gives 0.25.
            tf_CurrentCom.GetChild(6).GetChild(0).GetComponent<Image>().fillAmount = (float)comData.lg_ComCurrentSize / (float)comData.lg_ComMaxSize;

            // The partner slot is filled only when SaveData has cooperation data for this company
            // index. That data is refreshed by the CooperationData reply.
            if (saveData.getCooperationData(comData.it_ComIdx) != null)
            {
                int it_DevilFame = saveData.getCooperationData(comData.it_ComIdx).it_UserDevilkingFame;

                tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getDevilkingIconPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(7).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(7).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "명성 ") + it_DevilFame;
                tf_CurrentCom.GetChild(7).GetChild(1).GetComponent<Text>().color = Color.black;
                tf_CurrentCom.GetChild(7).GetChild(1).GetComponent<Text>().text = saveData.getCooperationData(comData.it_ComIdx).st_UserDevilkingName;
                tf_CurrentCom.GetChild(7).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "명성 버프");
                // Partner buff: twice the fame difference plus 20, clamped to 1..40. Partner fame
                // 15 against own fame 10 gives 30%. Fame 25 against 5 would give 60 and shows 40%.
                // Fame 5 against 20 would give -10 and shows 1%.
                int it_Buff = (it_DevilFame - saveData.getUserDevilkingData().it_UserDevilkingFame) * 2 + 20;
                if(it_Buff > 40)
                {
                    it_Buff = 40;
                }
                else if(it_Buff < 1)
                {
                    it_Buff = 1;
                }
                tf_CurrentCom.GetChild(7).GetChild(3).GetComponent<Text>().text = it_Buff + "%";
            }
            else
            {
                tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(7).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(7).GetChild(1).GetComponent<Text>().color = Color.white;
                tf_CurrentCom.GetChild(7).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력회사\r\n\r\n선택 전");
                tf_CurrentCom.GetChild(7).GetChild(2).GetComponent<Text>().text = string.Empty;
                tf_CurrentCom.GetChild(7).GetChild(3).GetComponent<Text>().text = string.Empty;
            }

            // The boost item count is also shown on the panel's own boost button.
            tf_CurrentCom.GetChild(9).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;

            tf_CurrentCom.GetChild(10).GetComponent<Button>().interactable = true;
            tf_CurrentCom.GetChild(11).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 업그레이드");

            // Same cooldown calculation as in ComTimer.
            int it_RefreshTime = 30;
            if (comData.it_ComChr1 != -1)
            {
                if (saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrLevel);
                }
            }
            if (comData.it_ComChr2 != -1)
            {
                if (saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrLevel);
                }
            }

            // The claim is ready once the cooldown end is at or before now. Otherwise the button
            // is disabled with a countdown that ComTimer keeps updating every second.
            if (Util.getParsedDate(comData.dt_ComRefreshTime) + new System.TimeSpan(0, it_RefreshTime, 0) <= Util.NowTime())
            {
                tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = true;
                tf_CurrentCom.GetChild(12).GetChild(0).GetComponent<Text>().text = string.Empty;
                tf_CurrentCom.GetChild(12).GetChild(1).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "인센티브 받기");
            }
            else
            {
                tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = false;
                tf_CurrentCom.GetChild(12).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(comData.dt_ComRefreshTime) + new System.TimeSpan(0, it_RefreshTime, 0));
                tf_CurrentCom.GetChild(12).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = string.Empty;
            }

            // The move button is usable whenever a company exists. OnClickUseComMove then checks
            // the company sort and the item count.
            tf_CurrentCom.GetChild(13).GetComponent<Button>().interactable = true;
            tf_CurrentCom.GetChild(13).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComMove) + string.Empty;
            tf_CurrentCom.GetChild(13).GetChild(2).gameObject.SetActive(bl_ComMoveNotif);
        }
        else
        {
            // Empty slot: the boost, staff and partner buttons are disabled, the building is
            // greyed to 0.3, and button 11 is relabelled and left as the only usable action. The
            // item counters are still written so they stay current.
            bt_ComBoost.interactable = false;

            tf_CurrentCom.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
            tf_CurrentCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(0), typeof(Sprite)) as Sprite;
            for (int i = 0; i < 3; i++)
            {
                tf_CurrentCom.GetChild(0).GetChild(i).gameObject.SetActive(false);
            }

            tf_CurrentCom.GetChild(1).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(2).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(2).GetChild(3).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(2).GetChild(4).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(3).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(3).GetChild(3).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(3).GetChild(4).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(4).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(5).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(6).GetChild(0).GetComponent<Image>().fillAmount = 0f;

            tf_CurrentCom.GetChild(7).GetComponent<Button>().interactable = false;

            tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(7).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(7).GetChild(1).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(7).GetChild(2).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(7).GetChild(3).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(9).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(9).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;
            tf_CurrentCom.GetChild(8).gameObject.SetActive(false);

            tf_CurrentCom.GetChild(10).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(11).GetComponent<Button>().interactable = true;
            tf_CurrentCom.GetChild(11).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 설립");
            tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(12).GetChild(0).GetComponent<Text>().text = string.Empty;
            tf_CurrentCom.GetChild(12).GetChild(1).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(13).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(13).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComMove) + string.Empty;
        }
    }

    /// <summary>
    /// Fills tf_NextCom with the company at it_ComPos + it_Direction (-1 or +1). OnClickLeft and
    /// OnClickRight call it before changing it_ComPos, and only with a target inside 0..3. It
    /// follows setCurrentCom's drawing, except that the title always uses st_ComName, no
    /// interactable flags change, and the incentive state is shown by swapping sprites. After the
    /// slide, FinishChange redraws tf_CurrentCom, which replaces this panel as the visible one.
    /// </summary>
    public void setNextCom(int it_Direction)
    {
        if (saveData.hasComDataByComPos(it_ComPos + it_Direction))
        {
            SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos + it_Direction);

            tf_NextCom.GetChild(0).GetComponent<Image>().color = Color.white;
            // Same rank rule for the building sprite as in setCurrentCom.
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            {
                tf_NextCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(comData.it_ComLevel), typeof(Sprite)) as Sprite;
            }
            else
            {
                tf_NextCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(7), typeof(Sprite)) as Sprite;
            }
            // Same star rule as in setCurrentCom: (level - 1) % 3 is the index of the last star
            // shown.
            for (int i = 0; i < 3; i++)
            {
                tf_NextCom.GetChild(0).GetChild(i).gameObject.SetActive(i <= (comData.it_ComLevel - 1) % 3);
            }

            // Same title format as setCurrentCom, but without the fixed name for it_ComSort -1.
            tf_NextCom.GetChild(1).GetComponent<Text>().text = "[<color=#FEB030FF>";
            switch (comData.it_ComArea)
            {
                case (int)Params.ComAreaSort.Asia:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아시아");
                    break;
                case (int)Params.ComAreaSort.Europe:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "유럽");
                    break;
                case (int)Params.ComAreaSort.Africa:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아프리카");
                    break;
                case (int)Params.ComAreaSort.MiddleEast:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "중동");
                    break;
                case (int)Params.ComAreaSort.NorthAmerica:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "북아메리카");
                    break;
                case (int)Params.ComAreaSort.SouthAmerica:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "남아메리카");
                    break;
                case (int)Params.ComAreaSort.Oceania:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "오세아니아");
                    break;
            }
            tf_NextCom.GetChild(1).GetComponent<Text>().text += "</color>] ";
            tf_NextCom.GetChild(1).GetComponent<Text>().text += comData.st_ComName;

            if (comData.it_ComChr1 == -1)
            {
                tf_NextCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_NextCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_NextCom.GetChild(2).GetChild(3).GetComponent<Text>().text = string.Empty;
                tf_NextCom.GetChild(2).GetChild(4).GetComponent<Text>().text = string.Empty;
            }
            else
            {
                // Same career decay as in ComTimer. The result is only displayed.
                SaveData.UserChrData userChrData = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1);
                System.TimeSpan timeSpan = Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime);

                int it_Percent = (int)(timeSpan.TotalMilliseconds / 10800000d * 100);
                int it_Level = userChrData.it_UserChrLevel;
                int it_Exe = userChrData.it_UserChrExe - it_Percent;

                if (it_Exe < 0)
                {
                    if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                    {
                        it_Exe = 0;
                    }
                }
                while (it_Exe < 0)
                {
                    it_Level--;
                    it_Exe += it_Level * 400;

                    if (it_Exe < 0)
                    {
                        if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                        {
                            it_Exe = 0;
                        }
                    }
                }

                tf_NextCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_NextCom.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 ") + it_Level;
                tf_NextCom.GetChild(2).GetChild(1).gameObject.SetActive(true);

                tf_NextCom.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrBuffCount;
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx);
                tf_NextCom.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + it_Level + " %";
                tf_NextCom.GetChild(2).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx, it_Level);
            }

            if (comData.it_ComChr2 == -1)
            {
                tf_NextCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_NextCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_NextCom.GetChild(3).GetChild(3).GetComponent<Text>().text = string.Empty;
                tf_NextCom.GetChild(3).GetChild(4).GetComponent<Text>().text = string.Empty;
            }
            else
            {
                // Same decay for staff slot 2.
                SaveData.UserChrData userChrData = saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2);
                System.TimeSpan timeSpan = Util.NowTime() - Util.getParsedDate(userChrData.dt_UserChrRefreshTime);

                int it_Percent = (int)(timeSpan.TotalMilliseconds / 10800000d * 100);
                int it_Level = userChrData.it_UserChrLevel;
                int it_Exe = userChrData.it_UserChrExe - it_Percent;

                if (it_Exe < 0)
                {
                    if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                    {
                        it_Exe = 0;
                    }
                }
                while (it_Exe < 0)
                {
                    it_Level--;
                    it_Exe += it_Level * 400;

                    if (it_Exe < 0)
                    {
                        if (it_Level == 1 || it_Level == 4 || it_Level == 8)
                        {
                            it_Exe = 0;
                        }
                    }
                }

                tf_NextCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_NextCom.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 ") + it_Level;
                tf_NextCom.GetChild(3).GetChild(1).gameObject.SetActive(true);
                tf_NextCom.GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrBuffCount;
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx);
                tf_NextCom.GetChild(3).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + it_Level + "%";
                tf_NextCom.GetChild(3).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx, it_Level);
            }

            // Boost window as in setCurrentCom. Button 9's interactable flag is left untouched
            // here.
            System.DateTime dt_BuffTime = Util.getParsedDate(comData.dt_ComBoostTime);
            if (dt_BuffTime <= Util.NowTime() && dt_BuffTime + new System.TimeSpan(0, 30, 0) >= Util.NowTime())
            {
                tf_NextCom.GetChild(4).gameObject.SetActive(true);
                tf_NextCom.GetChild(4).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(comData.dt_ComBoostTime) + new System.TimeSpan(0, 30, 0));
                tf_NextCom.GetChild(8).gameObject.SetActive(true);
            }
            else
            {
                tf_NextCom.GetChild(4).gameObject.SetActive(false);
                tf_NextCom.GetChild(8).gameObject.SetActive(false);
            }

            tf_NextCom.GetChild(5).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 레벨 ") + comData.it_ComLevel;

            if (comData.it_ComSort == -1)
            {
                tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕의 회사일 때만 회사 가치가 올라요");
            }
            else
            {
                tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 가치 현재 ") + Util.getUnitNumber(comData.lg_ComCurrentSize) + Language.getWord(Language.Scene.Com, "만") + Language.getWord(Language.Scene.Com, " / 최대 ") + Util.getUnitNumber(comData.lg_ComMaxSize) + Language.getWord(Language.Scene.Com, "만");
            }
            // Gauge fill is current / max, as in setCurrentCom.
            tf_NextCom.GetChild(6).GetChild(0).GetComponent<Image>().fillAmount = (float)comData.lg_ComCurrentSize / (float)comData.lg_ComMaxSize;

            if (saveData.getCooperationData(comData.it_ComIdx) != null)
            {
                int it_DevilFame = saveData.getCooperationData(comData.it_ComIdx).it_UserDevilkingFame;

                tf_NextCom.GetChild(7).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getDevilkingIconPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(7).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_NextCom.GetChild(7).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "명성 ") + it_DevilFame;
                tf_NextCom.GetChild(7).GetChild(1).GetComponent<Text>().color = Color.black;
                tf_NextCom.GetChild(7).GetChild(1).GetComponent<Text>().text = saveData.getCooperationData(comData.it_ComIdx).st_UserDevilkingName;
                tf_NextCom.GetChild(7).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프");
                // Partner buff clamped to 1..40, computed as in setCurrentCom.
                int it_Buff = (it_DevilFame - saveData.getUserDevilkingData().it_UserDevilkingFame) * 2 + 20;
                if (it_Buff > 40)
                {
                    it_Buff = 40;
                }
                else if (it_Buff < 1)
                {
                    it_Buff = 1;
                }
                tf_NextCom.GetChild(7).GetChild(3).GetComponent<Text>().text = it_Buff + "%";
            }
            else {
                tf_NextCom.GetChild(7).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(7).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_NextCom.GetChild(7).GetChild(1).GetComponent<Text>().color = Color.white;
                tf_NextCom.GetChild(7).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력회사\r\n\r\n선택 전");
                tf_NextCom.GetChild(7).GetChild(2).GetComponent<Text>().text = string.Empty;
                tf_NextCom.GetChild(7).GetChild(3).GetComponent<Text>().text = string.Empty;
            }

            tf_NextCom.GetChild(9).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;

            tf_NextCom.GetChild(11).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 업그레이드");

            // Same cooldown calculation as in ComTimer.
            int it_RefreshTime = 30;
            if (comData.it_ComChr1 != -1)
            {
                if (saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrLevel);
                }
            }
            if (comData.it_ComChr2 != -1)
            {
                if (saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrLevel);
                }
            }

            // Here readiness is shown only by the active or disabled sprite and by the label in
            // child 1.
            if (Util.getParsedDate(comData.dt_ComRefreshTime) + new System.TimeSpan(0, it_RefreshTime, 0) <= Util.NowTime())
            {
                tf_NextCom.GetChild(12).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Button/InsentiveActive", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(12).GetChild(0).GetComponent<Text>().text = string.Empty;
                tf_NextCom.GetChild(12).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "인센티브 받기");
            }
            else
            {
                tf_NextCom.GetChild(12).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Button/InsentiveDisable", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(12).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "남은 시간\r\n") + Util.getRemainTime(Util.getParsedDate(comData.dt_ComRefreshTime) + new System.TimeSpan(0, it_RefreshTime, 0));
                tf_NextCom.GetChild(12).GetChild(1).GetComponent<Text>().text = string.Empty;
            }

            tf_NextCom.GetChild(13).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComMove) + string.Empty;
            tf_NextCom.GetChild(13).GetChild(2).gameObject.SetActive(bl_ComMoveNotif);
        }
        else
        {
            // Empty neighbour slot: greyed building and cleared texts, matching setCurrentCom's
            // empty branch but without touching buttons.
            tf_NextCom.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
            tf_NextCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(0), typeof(Sprite)) as Sprite;
            for (int i = 0; i < 3; i++)
            {
                tf_NextCom.GetChild(0).GetChild(i).gameObject.SetActive(false);
            }

            tf_NextCom.GetChild(1).GetComponent<Text>().text = string.Empty;

            tf_NextCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_NextCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
            tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(2).GetChild(3).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(2).GetChild(4).GetComponent<Text>().text = string.Empty;

            tf_NextCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_NextCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
            tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(3).GetChild(3).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(3).GetChild(4).GetComponent<Text>().text = string.Empty;

            tf_NextCom.GetChild(4).gameObject.SetActive(false);
            tf_NextCom.GetChild(5).GetComponent<Text>().text = string.Empty;

            tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(6).GetChild(0).GetComponent<Image>().fillAmount = 0f;

            tf_NextCom.GetChild(7).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(7).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_NextCom.GetChild(7).GetChild(1).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(7).GetChild(2).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(7).GetChild(3).GetComponent<Text>().text = string.Empty;

            tf_NextCom.GetChild(8).gameObject.SetActive(false);
            tf_NextCom.GetChild(9).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;

            tf_NextCom.GetChild(11).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 설립");

            tf_NextCom.GetChild(12).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Button/InsentiveDisable", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(12).GetChild(0).GetComponent<Text>().text = string.Empty;
            tf_NextCom.GetChild(12).GetChild(1).GetComponent<Text>().text = string.Empty;

            tf_NextCom.GetChild(13).GetChild(0).GetChild(0).GetComponent<Text>().text = saveData.getUserShopCount(Params.ShopSort.ComMove) + string.Empty;
        }
    }

    /// <summary>
    /// Handles the incentive button. The value of it_TimeMachineUse tells the three ways of
    /// claiming apart. During an ad-free period, the claim is posted at once with 2. Otherwise, if
    /// the cooldown has passed, a popup offers an ad, whose reward callback from Awake posts 0, or
    /// a time machine ticket, which posts 1 or leads toward the shop when none are left. Before the
    /// cooldown ends the click does nothing. The ad-free path skips the local cooldown test, so the
    /// server's LACK reply covers that case.
    /// </summary>
    public void OnClickInsentive()
    {
        audioControl.PlayButtonClick();

        // Read without a hasComDataByComPos check. setCurrentCom keeps button 12 disabled on an
        // empty slot.
        SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

        if (Util.NowTime() <= Util.getParsedDate(saveData.getUserData().dt_UserADFreeFinishTime))
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
            wwwForm.AddField("it_TimeMachineUse", "2");
            wwwHelper.post("ComInsentive_v4", null, true, wwwForm);
        }
        else {

            int it_RefreshTime = 30;
            if (comData.it_ComChr1 != -1)
            {
                if (saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_UserChrLevel);
                }
            }
            if (comData.it_ComChr2 != -1)
            {
                if (saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx == (int)Params.ChrSort.Dragon && saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrBuffCount > 0)
                {
                    it_RefreshTime -= Params.getChrBuffCount(Params.ChrSort.Dragon, saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_UserChrLevel);
                }
            }

            if (Util.getParsedDate(comData.dt_ComRefreshTime) + new System.TimeSpan(0, it_RefreshTime, 0) <= Util.NowTime())
            {
                // The button is locked and its label cleared while the popup is open, so a second
                // claim can't start. Closing the popup without choosing restores both.
                tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = false;
                tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = string.Empty;

                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.AD, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "광고를 보고 인센티브를 받을까요?\r\n<size=25>(마왕의 회사일 때만 회사 가치가 올라요)</size>"), Language.getWord(Language.Scene.Com, "확인"));
                // Watching an ad goes through adsControl. The claim itself is posted by the reward
                // callback registered in Awake.
                popup.GetComponent<PopupControl>().setOnClickAction(delegate
                {
                    ShowAD();
                });
                popup.GetComponent<PopupControl>().setOnClickAction2(delegate
                {
                    // Checks the local ticket count. If the server finds none, its NOT_EXISTS
                    // reply with it_TimeMachineUse 1 sets the count to 0.
                    if (saveData.getUserShopCount(Params.ShopSort.TimeMachineTicket) > 0)
                    {
                        WWWForm wwwForm = new WWWForm();
                        wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
                        wwwForm.AddField("it_TimeMachineUse", "1");
                        wwwHelper.post("ComInsentive_v4", null, true, wwwForm);
                    }
                    else
                    {
                        GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "타임머신 티켓이 부족해요\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
                        go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate
                        {
                            OnClickShop();
                        });
                    }
                });
                popup.GetComponent<PopupControl>().setOnClickClose(delegate
                {
                    tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = true;
                    tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "인센티브 받기");
                });
            }
        }
    }

    void ShowAD()
    {
        // Plays through the controller created in Awake. Its callbacks handle the back button and
        // the claim.
        adsControl.Show();
    }

    /// <summary>
    /// Hides the capture button while the capture view is open, so it isn't captured or pressed
    /// again. The capture view's close callback shows it again.
    /// </summary>
    public void OnClickCapture()
    {
        audioControl.PlayButtonClick();
        go_CaptureOn.SetActive(false);
        GameObject go_Capture = Instantiate(Resources.Load("Prefabs/UIs/Capture")) as GameObject;
        go_Capture.GetComponent<CaptureControl>().setOnClose(delegate
        {
            go_CaptureOn.SetActive(true);
        });
    }

    /// <summary>
    /// Upgrade or found button. A shown tutorial block is dismissed first. Only rank -1, or the
    /// tutorial state of rank 5 with 800 EXE, may act. Other ranks get an explanatory popup, worded
    /// for upgrading or founding depending on whether the slot has a company.
    /// </summary>
    public void OnClickFunction()
    {
        if (go_Block.activeSelf)
        {
            go_Block.SetActive(false);
            go_ComMakeClose.SetActive(false);
        }
        audioControl.PlayButtonClick();

        if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 || (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 800))
        {
            if (saveData.hasComDataByComPos(it_ComPos))
            {
                SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

                // Checks run in order. First, upgrade money above current money is refused. Then
                // the next level is compared with the player's fame: a level-9 company with fame 9
                // is refused because 10 > 9, and the popup offers to load RuleTheWorld. Passing
                // both shows a confirm that posts ComUpgrade for this company.
                if (comData.lg_ComUpgradeMoney > saveData.getUserData().lg_UserMoney)
                {
                    GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "업그레이드"), Language.getWord(Language.Scene.Com, "현재 가지고 있는 재산이 부족해요ㅜ\r\n내 재산 : ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Com, "만\r\n업그레이드 비용 : ") + Util.getUnitNumber(comData.lg_ComUpgradeMoney) + Language.getWord(Language.Scene.Com, "만"), Language.getWord(Language.Scene.Com, "확인"));
                }
                else if (comData.it_ComLevel + 1 > saveData.getUserDevilkingData().it_UserDevilkingFame)
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "업그레이드"), Language.getWord(Language.Scene.Com, "마왕 명성보다 높은 레벨의 회사로\r\n업그레이드 할 수 없어요\r\n내 명성 : ") + saveData.getUserDevilkingData().it_UserDevilkingFame + Language.getWord(Language.Scene.Com, "\r\n세계정복으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Com, "투자하고 명성 올리기"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate
                    {
                        SceneManager.LoadScene("RuleTheWorld");
                    });
                }
                else
                {
                    GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "업그레이드"), Language.getWord(Language.Scene.Com, "<size=50>회사 이름 : ") + comData.st_ComName + Language.getWord(Language.Scene.Com, "</size>\r\n업그레이드 비용 : ") + Util.getUnitNumber(comData.lg_ComUpgradeMoney) + Language.getWord(Language.Scene.Com, "만"), Language.getWord(Language.Scene.Com, "확인"));
                    popup.GetComponent<PopupControl>().setOnClickAction(delegate
                    {
                        WWWForm wwwForm = new WWWForm();
                        wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
                        wwwHelper.post("ComUpgrade", null, true, wwwForm);
                    });
                }
            }
            else
            {
                // Opens the found panel and pushes a close action. OnClickComMakeClose or an OK
                // ComMake reply pops it again.
                BackKeyControl.AddClose(delegate
                {
                    ComMakeClose();
                });

                if_ComName.text = string.Empty;

                // The found panel always opens on Asia and an empty name. The area arrows are
                // reset to match.
                it_Area = (int)Params.ComAreaSort.Asia;
                go_AreaLeft.SetActive(false);
                go_AreaRight.SetActive(true);
                tx_Area.text = Language.getWord(Language.Scene.Com, "아시아");

                go_ComMake.SetActive(true);

                // In the rank 5, 800 EXE tutorial state, this button inside the panel is disabled.
                go_ComMake.transform.GetChild(0).GetChild(1).GetComponent<Button>().interactable = !(saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 800);
            }
        }
        else if (saveData.hasComDataByComPos(it_ComPos))
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "업그레이드"), Language.getWord(Language.Scene.Com, "회사 업그레이드는 대표부터 가능해요!\r\n내 직급 : ") + Params.getUserDevilkingRank(saveData.getUserDevilkingData().it_UserDevilkingRank), Language.getWord(Language.Scene.Com, "확인"));
        }
        else
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 설립"), Language.getWord(Language.Scene.Com, "회사 설립은 대표부터 가능해요!\r\n내 직급 : ") + Params.getUserDevilkingRank(saveData.getUserDevilkingData().it_UserDevilkingRank), Language.getWord(Language.Scene.Com, "확인"));
        }
    }

    /// <summary>
    /// Validates the found panel and posts ComMake. Checks run in order: a name that is blank after
    /// trimming or has width 0; a width above 16 (nine Hangul letters count 18); and, for rank -1
    /// only, a balance below 3000. Passing all checks posts the slot, area, company sort "0" and
    /// the name as typed, untrimmed.
    /// </summary>
    public void OnClickComMake()
    {
        audioControl.PlayButtonClick();

        if (if_ComName.text.Trim().Length == 0 || it_NameCount == 0)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 설림"), Language.getWord(Language.Scene.Com, "설립할 회사 이름을 입력해 주세요"), Language.getWord(Language.Scene.Com, "확인"));
        }
        else if(it_NameCount > 16)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 설립"), Language.getWord(Language.Scene.Com, "설립할 회사 이름이 너무 길어요!\r\n최대 16글자까지 가능합니다"), Language.getWord(Language.Scene.Com, "확인"));
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 && saveData.getUserData().lg_UserMoney < 3000)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 설립"), Language.getWord(Language.Scene.Com, "회사 설립을 위한 돈이 부족합니다\r\n회사 설립 비용 3,000만"), Language.getWord(Language.Scene.Com, "확인"));
        }
        else
        {
            // The reply carries the new company list. The OK handler closes the panel and redraws
            // the slot from that list.
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_ComPos", it_ComPos + string.Empty);
            wwwForm.AddField("it_ComArea", it_Area + string.Empty);
            wwwForm.AddField("it_ComSort", "0");
            wwwForm.AddField("st_ComName", if_ComName.text + string.Empty);

            wwwHelper.post("ComMake", null, true, wwwForm);
        }
    }

    /// <summary>
    /// Pops the close action that OnClickFunction pushed, then closes the panel.
    /// </summary>
    public void OnClickComMakeClose()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();

        ComMakeClose();
    }

    /// <summary>
    /// Only fires the panel's "Finish" animation trigger. go_ComMake isn't deactivated here, and no
    /// back-key entry is touched, so callers that came from a button pop the entry themselves.
    /// </summary>
    public void ComMakeClose()
    {
        go_ComMake.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// Sells the company at it_ComPos. Companies with it_ComSort -1 and companies worth 0 are
    /// refused. A sale also needs more than one company in the list, a rule the server repeats with
    /// its FAIL reply. Confirming posts ComSell_v3, whose reply removes the company and updates
    /// money, skin pieces and leadership.
    /// </summary>
    public void OnClickComSell()
    {
        audioControl.PlayButtonClick();

        if (saveData.hasComDataByComPos(it_ComPos))
        {
            SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

            if (comData.it_ComSort == -1)
            {
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "마왕이 설립한 회사만 매각 가능해요\r\n<size=35>(회사 설립은 대표부터 가능)</size>"), Language.getWord(Language.Scene.Com, "확인"));
            }
            else if (comData.lg_ComCurrentSize == 0)
            {
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "회사 가치가 0인 회사는\r\n매각할 수 없습니다!"), Language.getWord(Language.Scene.Com, "확인"));
            }
            else if (saveData.getComList().Length > 1)
            {
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                // Level 15 and above yields level - 14 skin pieces, so level 15 gives 1 and level
                // 20 gives 6. Below level 15 the popup states the level-15 condition instead of a
                // count.
                if (comData.it_ComLevel < 15)
                {
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "회사 이름 : ") + comData.st_ComName + Language.getWord(Language.Scene.Com, "\r\n<color=#FEB030FF>회사 가치 : ") + Util.getUnitNumber(comData.lg_ComCurrentSize) + Language.getWord(Language.Scene.Com, "만</color>\r\n<color=red>회사 레벨 15 이상일 때 스킨 조각 획득</color>\r\n회사를 매각하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
                }
                else
                {
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "회사 이름 : ") + comData.st_ComName + Language.getWord(Language.Scene.Com, "\r\n<color=#FEB030FF>회사 가치 : ") + Util.getUnitNumber(comData.lg_ComCurrentSize) + Language.getWord(Language.Scene.Com, "만\r\n스킨 조각 : ") + (comData.it_ComLevel - 14) + Language.getWord(Language.Scene.Com, "개 획득</color>\r\n회사를 매각하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
                }
                popup.GetComponent<PopupControl>().setOnClickAction(delegate
                {
                    WWWForm wwwForm = new WWWForm();
                    wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
                    wwwHelper.post("ComSell_v3", null, true, wwwForm);
                });
            }
            else
            {
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "마지막 회사는 매각할 수 없습니다"), Language.getWord(Language.Scene.Com, "확인"));
            }
        }
    }

    /// <summary>
    /// Steps it_Area one value toward Asia. This relies on ComAreaSort values being consecutive,
    /// with Asia lowest and Oceania highest. The found and move panels share it_Area, so both
    /// panels' arrows and labels change together. Reaching Asia hides the left arrows, and any
    /// other result shows the right arrows. At Asia the click does nothing.
    /// </summary>
    public void OnClickAreaLeft()
    {
        audioControl.PlayButtonClick();

        if (it_Area != (int)Params.ComAreaSort.Asia)
        {
            it_Area--;
            if (it_Area == (int)Params.ComAreaSort.Asia)
            {
                go_AreaLeft.SetActive(false);
                go_MoveAreaLeft.SetActive(false);
            }
            else if (it_Area != (int)Params.ComAreaSort.Oceania)
            {
                go_AreaRight.SetActive(true);
                go_MoveAreaRight.SetActive(true);
            }

            // Both labels are rewritten so whichever panel is open shows the new area.
            switch (it_Area)
            {
                case (int)Params.ComAreaSort.Asia:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "아시아");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "아시아");
                    break;
                case (int)Params.ComAreaSort.Europe:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "유럽");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "유럽");
                    break;
                case (int)Params.ComAreaSort.Africa:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "아프리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "아프리카");
                    break;
                case (int)Params.ComAreaSort.MiddleEast:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "중동");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "중동");
                    break;
                case (int)Params.ComAreaSort.NorthAmerica:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "북아메리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "북아메리카");
                    break;
                case (int)Params.ComAreaSort.SouthAmerica:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "남아메리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "남아메리카");
                    break;
                case (int)Params.ComAreaSort.Oceania:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "오세아니아");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "오세아니아");
                    break;
            }
        }
    }

    /// <summary>
    /// Mirror of OnClickAreaLeft: steps toward Oceania. It hides the right arrows on reaching
    /// Oceania and otherwise shows the left arrows. At Oceania the click does nothing.
    /// </summary>
    public void OnClickAreaRight()
    {
        audioControl.PlayButtonClick();

        if (it_Area != (int)Params.ComAreaSort.Oceania)
        {
            it_Area++;
            if (it_Area == (int)Params.ComAreaSort.Oceania)
            {
                go_AreaRight.SetActive(false);
                go_MoveAreaRight.SetActive(false);
            }
            else if (it_Area != (int)Params.ComAreaSort.Asia)
            {
                go_AreaLeft.SetActive(true);
                go_MoveAreaLeft.SetActive(true);
            }

            // Both labels are rewritten, as in OnClickAreaLeft.
            switch (it_Area)
            {
                case (int)Params.ComAreaSort.Asia:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "아시아");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "아시아");
                    break;
                case (int)Params.ComAreaSort.Europe:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "유럽");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "유럽");
                    break;
                case (int)Params.ComAreaSort.Africa:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "아프리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "아프리카");
                    break;
                case (int)Params.ComAreaSort.MiddleEast:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "중동");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "중동");
                    break;                
                case (int)Params.ComAreaSort.NorthAmerica:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "북아메리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "북아메리카");
                    break;
                case (int)Params.ComAreaSort.SouthAmerica:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "남아메리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "남아메리카");
                    break;
                case (int)Params.ComAreaSort.Oceania:
                    tx_Area.text = Language.getWord(Language.Scene.Com, "오세아니아");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "오세아니아");
                    break;
            }
        }
    }

    /// <summary>
    /// Lowers the level picker, stopping at 1. At 1 the cost label switches to its not-used text
    /// and the left arrow hides. Otherwise the label shows minus ten times the level, so 3 gives
    /// "-30". The right arrow is shown again after any step down.
    /// </summary>
    public void OnClickLevelLeft()
    {
        if (it_ComMakeLevel > 1)
        {
            it_ComMakeLevel = it_ComMakeLevel - 1;

            if (it_ComMakeLevel == 1)
            {
                tx_ComMakeDevilGold.text = Language.getWord(Language.Scene.Com, "사용 안함");
                go_ComMakeLevelLeft.SetActive(false);
            }
            else
            {
                tx_ComMakeDevilGold.text = "-" + it_ComMakeLevel * 10;
            }
            go_ComMakeLevelRight.SetActive(true);
        }
    }

    /// <summary>
    /// The upper bound is half the player's highest company level, rounded up: it_UserComMaxLevel 7
    /// gives 3 + 1 = 4, and 8 gives 4 + 0 = 4. Reaching the bound hides the right arrow. The
    /// ComUpgrade reply can raise it_UserComMaxLevel and with it this bound.
    /// </summary>
    public void OnClickLevelRight()
    {
        if (it_ComMakeLevel < ((saveData.getUserData().it_UserComMaxLevel / 2) + (saveData.getUserData().it_UserComMaxLevel % 2)))
        {
            it_ComMakeLevel = it_ComMakeLevel + 1;

            if (it_ComMakeLevel == ((saveData.getUserData().it_UserComMaxLevel / 2) + (saveData.getUserData().it_UserComMaxLevel % 2)))
            {
                go_ComMakeLevelRight.SetActive(false);
            }
            tx_ComMakeDevilGold.text = "-" + it_ComMakeLevel * 10;
            go_ComMakeLevelLeft.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the move panel for the company at it_ComPos. Companies with it_ComSort -1 can't move.
    /// Without move items, the player is offered the shop. Otherwise a close action is pushed, and
    /// the panel opens on the company's current area.
    /// </summary>
    public void OnClickUseComMove()
    {
        audioControl.PlayButtonClick();

        SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

        if (comData.it_ComSort == -1)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사이전"), Language.getWord(Language.Scene.Com, "마왕이 설립한 회사만\r\n회사 이전이 가능해요\r\n<size=35>(회사 설립은 대표부터 가능)</size>"), Language.getWord(Language.Scene.Com, "확인"));
        }
        else if (saveData.getUserShopCount(Params.ShopSort.ComMove) < 1)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사이전"), Language.getWord(Language.Scene.Com, "회사 이전 아이템이 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
            popup.GetComponent<PopupControl>().setOnClickAction(delegate
            {
                OnClickShop();
            });
        }
        else
        {
            BackKeyControl.AddClose(delegate
            {
                ComMoveClose();
            });

            go_ComMove.SetActive(true);
            // Both arrows are shown first, then the one at an end is hidden: a company in Asia can
            // only move right, and one in Oceania only left.
            go_MoveAreaLeft.SetActive(true);
            go_MoveAreaRight.SetActive(true);

            it_Area = comData.it_ComArea;

            switch (it_Area)
            {
                case (int)Params.ComAreaSort.Asia:
                    go_MoveAreaLeft.SetActive(false);
                    tx_MoveCurrentArea.text = Language.getWord(Language.Scene.Com, "아시아");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "아시아");
                    break;
                case (int)Params.ComAreaSort.Europe:
                    tx_MoveCurrentArea.text = Language.getWord(Language.Scene.Com, "유럽");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "유럽");
                    break;
                case (int)Params.ComAreaSort.Africa:
                    tx_MoveCurrentArea.text = Language.getWord(Language.Scene.Com, "아프리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "아프리카");
                    break;
                case (int)Params.ComAreaSort.MiddleEast:
                    tx_MoveCurrentArea.text = Language.getWord(Language.Scene.Com, "중동");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "중동");
                    break;
                case (int)Params.ComAreaSort.NorthAmerica:
                    tx_MoveCurrentArea.text = Language.getWord(Language.Scene.Com, "북아메리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "북아메리카");
                    break;
                case (int)Params.ComAreaSort.SouthAmerica:
                    tx_MoveCurrentArea.text = Language.getWord(Language.Scene.Com, "남아메리카");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "남아메리카");
                    break;
                case (int)Params.ComAreaSort.Oceania:
                    go_MoveAreaRight.SetActive(false);
                    tx_MoveCurrentArea.text = Language.getWord(Language.Scene.Com, "오세아니아");
                    tx_MoveArea.text = Language.getWord(Language.Scene.Com, "오세아니아");
                    break;
            }
        }
    }

    /// <summary>
    /// Posts the move only when the picked area differs from the company's current area. The OK
    /// reply closes the panel and updates the area and item count.
    /// </summary>
    public void OnClickComMove()
    {
        audioControl.PlayButtonClick();

        SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);

        if (it_Area == comData.it_ComArea)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 이전"), Language.getWord(Language.Scene.Com, "새로운 지역을 선택해주세요"), Language.getWord(Language.Scene.Com, "확인"));
        }
        else {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_ComIdx", comData.it_ComIdx + string.Empty);
            wwwForm.AddField("it_ComArea", it_Area + string.Empty);

            wwwHelper.post("ComMove", null, true, wwwForm);
        }
    }

    public void OnClickComMoveClose()
    {
        audioControl.PlayButtonClick();

        // Pops the close action OnClickUseComMove pushed, then closes the panel.
        BackKeyControl.RemoveLastClose();

        ComMoveClose();
    }

    /// <summary>
    /// Only fires the move panel's "Finish" trigger. Back-key handling is left to the caller.
    /// </summary>
    public void ComMoveClose()
    {
        go_ComMove.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// Opens the staff picker for slot it_ComChr (1 or 2) of the current company. A pending Dracula
    /// tutorial is cleared first: its dialog shows, and afterwards a ChrBuff key is set that
    /// SelectClose and the ComChrSet reply check. With a company present, the picker stores the
    /// slot and company index for ComChrSet, then fills one row per character type with stats and
    /// an action state.
    /// </summary>
    public void ChrSelect(int it_ComChr)
    {
        if (PlayerPrefs.HasKey("DraculaActive"))
        {
            PlayerPrefs.DeleteKey("DraculaActive");
            go_Block.SetActive(false);
            bt_Chr1Select.gameObject.SetActive(false);
            GameObject d = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            d.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Dracula, true, 3, delegate
            {
                PlayerPrefs.SetInt("ChrBuff", 1);
            });
        }

        if (saveData.hasComDataByComPos(it_ComPos))
        {
            audioControl.PlayButtonClick();

            BackKeyControl.AddClose(delegate
            {
                SelectClose();
            });

            go_ChrSelect.SetActive(true);

            this.it_ComChr = it_ComChr;

            Transform tf_UserChrIdxList = go_ChrSelect.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0);
            SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);
            it_SelectComIdx = comData.it_ComIdx;

            // True when the chosen slot is empty. Only then can a character that works nowhere be
            // hired into it.
            bool bl_Final = (it_ComChr == 1 ? comData.it_ComChr1 : comData.it_ComChr2) == -1;

            // Row i is treated as ChrSort i, so the list's child order has to match the enum.
            for (int i = 0; i < tf_UserChrIdxList.childCount; i++)
            {
                Params.ChrSort chrSort = (Params.ChrSort)i;
                // Owned, active characters show level, speed and acceleration as base plus added
                // values. Fury and luck include the equipped weapon's bonus when its weapon data
                // is found.
                if (saveData.hasUserChrDataByChrIdx(chrSort) && saveData.getUserChrDataByChrIdx(chrSort).it_UserChrActive == 1)
                {
                    tf_UserChrIdxList.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath(i, saveData.getUserChrDataByChrIdx(chrSort).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
                    tf_UserChrIdxList.GetChild(i).GetChild(2).GetComponent<Text>().text = Params.getChrName(chrSort);
                    tf_UserChrIdxList.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = saveData.getUserChrDataByChrIdx(chrSort).it_UserChrLevel + string.Empty;
                    tf_UserChrIdxList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = saveData.getUserChrDataByChrIdx(chrSort).it_ChrMaxSpeed + saveData.getUserChrDataByChrIdx(chrSort).it_UserChrAddMaxSpeed + string.Empty;
                    tf_UserChrIdxList.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>().text = saveData.getUserChrDataByChrIdx(chrSort).it_ChrAccel + saveData.getUserChrDataByChrIdx(chrSort).it_UserChrAddAccel + string.Empty;
                    if (saveData.getWeaponData(saveData.getUserChrDataByChrIdx(chrSort).it_UserChrWeaponIdx) == null)
                    {
                        tf_UserChrIdxList.GetChild(i).GetChild(6).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserChrDataByChrIdx(chrSort).it_ChrFury;
                        tf_UserChrIdxList.GetChild(i).GetChild(7).GetChild(0).GetComponent<Text>().text = string.Empty + saveData.getUserChrDataByChrIdx(chrSort).it_ChrLucky;
                    }
                    else
                    {
                        tf_UserChrIdxList.GetChild(i).GetChild(6).GetChild(0).GetComponent<Text>().text = string.Empty + (saveData.getUserChrDataByChrIdx(chrSort).it_ChrFury + saveData.getWeaponData(saveData.getUserChrDataByChrIdx(chrSort).it_UserChrWeaponIdx).it_WeaponFury);
                        tf_UserChrIdxList.GetChild(i).GetChild(7).GetChild(0).GetComponent<Text>().text = string.Empty + (saveData.getUserChrDataByChrIdx(chrSort).it_ChrLucky + saveData.getWeaponData(saveData.getUserChrDataByChrIdx(chrSort).it_UserChrWeaponIdx).it_WeaponLucky);
                    }

                    // Scans company slots 0..3 for one that employs this character, and the first
                    // match decides the row and breaks. In the chosen slot of this company, the
                    // character can be removed. In the other slot of this company, it is a
                    // colleague and locked. In another company, it is locked. A company without
                    // the character sets the hire state from bl_Final without breaking, so that
                    // state stands only when no company employs the character.
                    for (int j = 0; j <= 3; j++)
                    {
                        if (saveData.hasComDataByComPos(j))
                        {
                            SaveData.ComData comInfoData = saveData.getComDataByComPos(j);
                            int chrIdx1 = saveData.hasUserChrDataByUserChrIdx(comInfoData.it_ComChr1) ? saveData.getUserChrDataByUserChrIdx(comInfoData.it_ComChr1).it_ChrIdx : -1;
                            int chrIdx2 = saveData.hasUserChrDataByUserChrIdx(comInfoData.it_ComChr2) ? saveData.getUserChrDataByUserChrIdx(comInfoData.it_ComChr2).it_ChrIdx : -1;
                            if (chrIdx1 == i || chrIdx2 == i)
                            {
                                if (it_ComPos == j)
                                {
                                    if ((it_ComChr == 1 && chrIdx1 == i) || (it_ComChr == 2 && chrIdx2 == i))
                                    {
                                        tf_UserChrIdxList.GetChild(i).GetChild(1).gameObject.SetActive(true);
                                        tf_UserChrIdxList.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "현재 선택");
                                        tf_UserChrIdxList.GetChild(i).GetChild(8).GetComponent<Button>().interactable = true;
                                        tf_UserChrIdxList.GetChild(i).GetChild(8).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사에서 빼기");
                                        break;
                                    }
                                    else {
                                        tf_UserChrIdxList.GetChild(i).GetChild(1).gameObject.SetActive(true);
                                        tf_UserChrIdxList.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 동료");
                                        tf_UserChrIdxList.GetChild(i).GetChild(8).GetComponent<Button>().interactable = false;
                                        tf_UserChrIdxList.GetChild(i).GetChild(8).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "선택 불가");
                                        break;
                                    }
                                }
                                else
                                {
                                    tf_UserChrIdxList.GetChild(i).GetChild(1).gameObject.SetActive(true);
                                    tf_UserChrIdxList.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "다른 회사");
                                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetComponent<Button>().interactable = false;
                                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "선택 불가");
                                    break;
                                }
                            }
                            else
                            {
                                if (bl_Final)
                                {
                                    tf_UserChrIdxList.GetChild(i).GetChild(1).gameObject.SetActive(false);
                                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetComponent<Button>().interactable = true;
                                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 입사");
                                }
                                else
                                {
                                    tf_UserChrIdxList.GetChild(i).GetChild(1).gameObject.SetActive(false);
                                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetComponent<Button>().interactable = false;
                                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "선택 불가");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Unowned or inactive characters get a blank icon, "???" and dashes, and can't
                    // be picked.
                    tf_UserChrIdxList.GetChild(i).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                    tf_UserChrIdxList.GetChild(i).GetChild(1).gameObject.SetActive(false);
                    tf_UserChrIdxList.GetChild(i).GetChild(2).GetComponent<Text>().text = "???";
                    tf_UserChrIdxList.GetChild(i).GetChild(3).GetChild(0).GetComponent<Text>().text = "-";
                    tf_UserChrIdxList.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>().text = "-";
                    tf_UserChrIdxList.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>().text = "-";
                    tf_UserChrIdxList.GetChild(i).GetChild(6).GetChild(0).GetComponent<Text>().text = "-";
                    tf_UserChrIdxList.GetChild(i).GetChild(7).GetChild(0).GetComponent<Text>().text = "-";
                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetComponent<Button>().interactable = false;
                    tf_UserChrIdxList.GetChild(i).GetChild(8).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "선택 불가");
                }
            }
        }
    }

    /// <summary>
    /// Handles a picker row's button. Clicking the character already in the chosen slot removes it,
    /// which costs severance and needs a balance strictly above that amount. Confirming posts
    /// it_UserChrIdx "-1". Any other owned character is posted as the new occupant. The reply names
    /// any slot the character was moved out of, and the handler clears that slot.
    /// </summary>
    public void ComChrSet(int it_ChrIdx)
    {
        audioControl.PlayButtonClick();

        SaveData.ComData comData = saveData.getComDataByComPos(it_ComPos);
        Params.ChrSort chrSort = (Params.ChrSort)it_ChrIdx;

        int chrIdx1 = saveData.hasUserChrDataByUserChrIdx(comData.it_ComChr1) ? saveData.getUserChrDataByUserChrIdx(comData.it_ComChr1).it_ChrIdx : -1;
        int chrIdx2 = saveData.hasUserChrDataByUserChrIdx(comData.it_ComChr2) ? saveData.getUserChrDataByUserChrIdx(comData.it_ComChr2).it_ChrIdx : -1;

        if ((it_ComChr == 1 && chrIdx1 == it_ChrIdx) || (it_ComChr == 2 && chrIdx2 == it_ChrIdx))
        {
            // Severance is 3% of the company's current value in long arithmetic, multiplied before
            // dividing. A value of 50,000 gives 1,500, and a value of 50 gives 150 / 100 = 1.
            long lg_UserMoney = 3 * comData.lg_ComCurrentSize / 100;
            if (saveData.getUserData().lg_UserMoney > lg_UserMoney)
            {
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "퇴직금"), Language.getWord(Language.Scene.Com, "마왕군에게 퇴직금을 주어야 해요~!\r\n퇴직금 ") + Util.getUnitNumber(lg_UserMoney) + Language.getWord(Language.Scene.Com, "만"), Language.getWord(Language.Scene.Com, "확인"));
                popup.GetComponent<PopupControl>().setOnClickAction(delegate
                {
                    WWWForm wwwForm = new WWWForm();
                    wwwForm.AddField("it_ComIdx", it_SelectComIdx + string.Empty);
                    wwwForm.AddField("it_ComChr", it_ComChr + string.Empty);
                    wwwForm.AddField("it_UserChrIdx", "-1");
                    wwwHelper.post("ComChrSet", null, true, wwwForm);
                });
            }
            else
            {
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "퇴직금"), Language.getWord(Language.Scene.Com, "마왕군에게 퇴직금을 줄\r\n재산이 부족하네요...\r\n현재 재산 ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Com, "만\r\n퇴직금 ") + Util.getUnitNumber(lg_UserMoney) + Language.getWord(Language.Scene.Com, "만"), Language.getWord(Language.Scene.Com, "확인"));
            }
        }
        else if (saveData.hasUserChrDataByChrIdx(chrSort))
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_ComIdx", it_SelectComIdx + string.Empty);
            wwwForm.AddField("it_ComChr", it_ComChr + string.Empty);
            // Sends the player's own character record index for this character type, not the type
            // number.
            wwwForm.AddField("it_UserChrIdx", saveData.getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrIdx + string.Empty);
            wwwHelper.post("ComChrSet", null, true, wwwForm);
        }
    }

    public void ChrSelectClose()
    {
        audioControl.PlayButtonClick();

        // Pops the close action ChrSelect pushed, then closes the picker.
        BackKeyControl.RemoveLastClose();

        SelectClose();
    }

    /// <summary>
    /// Fires the picker's "Finish" trigger. Once the Dracula tutorial has set ChrBuff, the block
    /// overlay comes back and the back button is moved under it, so it is drawn with the overlay.
    /// </summary>
    public void SelectClose()
    {
        go_ChrSelect.GetComponent<Animator>().SetTrigger("Finish");

        if (PlayerPrefs.HasKey("ChrBuff"))
        {
            go_Block.SetActive(true);
            bt_Back.transform.SetParent(go_Block.transform);
        }
    }

    /// <summary>
    /// Slides to the previous slot unless already at 0. Navigation and the current panel's buttons
    /// are locked first. Then the neighbour is drawn into tf_NextCom, it_ComPos changes, and the
    /// "Left" animation starts. setNextCom must run before it_ComPos changes, because it adds the
    /// direction to the old position. FinishChange unlocks the buttons and redraws.
    /// </summary>
    public void OnClickLeft()
    {
        audioControl.PlayButtonClick();

        if (it_ComPos != 0)
        {
            go_Left.GetComponent<Button>().interactable = false;
            go_Right.GetComponent<Button>().interactable = false;

            tf_CurrentCom.GetChild(2).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(3).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(7).GetComponent<Button>().interactable = false;

            tf_CurrentCom.GetChild(9).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(10).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(11).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(13).GetComponent<Button>().interactable = false;

            setNextCom(-1);

            it_ComPos = it_ComPos - 1;

            tf_Com.GetComponent<Animator>().SetTrigger("Left");
        }
    }

    /// <summary>
    /// Mirror of OnClickLeft: slides to the next slot unless already at 3, drawing slot it_ComPos +
    /// 1 before the position changes.
    /// </summary>
    public void OnClickRight()
    {
        audioControl.PlayButtonClick();

        if (it_ComPos != 3)
        {
            go_Left.GetComponent<Button>().interactable = false;
            go_Right.GetComponent<Button>().interactable = false;

            tf_CurrentCom.GetChild(2).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(3).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(7).GetComponent<Button>().interactable = false;

            tf_CurrentCom.GetChild(9).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(10).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(11).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(12).GetComponent<Button>().interactable = false;
            tf_CurrentCom.GetChild(12).GetChild(2).GetComponent<Text>().text = string.Empty;

            tf_CurrentCom.GetChild(13).GetComponent<Button>().interactable = false;

            setNextCom(1);

            it_ComPos = it_ComPos + 1;

            tf_Com.GetComponent<Animator>().SetTrigger("Right");
        }
    }

    /// <summary>
    /// Ends a slide. The arrows are shown by position (no left at 0, no right at 3) and made
    /// interactable, and tf_CurrentCom is redrawn for the new it_ComPos. The redraw also restores
    /// the panel buttons that OnClickLeft and OnClickRight disabled.
    /// </summary>
    public void FinishChange()
    {
        if (it_ComPos == 0)
        {
            go_Left.SetActive(false);
            go_Right.SetActive(true);
        }
        else if (it_ComPos == 3)
        {
            go_Left.SetActive(true);
            go_Right.SetActive(false);
        }
        else
        {
            go_Left.SetActive(true);
            go_Right.SetActive(true);
        }
        go_Left.GetComponent<Button>().interactable = true;
        go_Right.GetComponent<Button>().interactable = true;

        setCurrentCom();
    }

    public void OnClickLevelUpConfirm()
    {
        audioControl.PlayButtonClick();

        // Pops the close action that the ComMake reply pushed for the promotion panel.
        BackKeyControl.RemoveLastClose();

        LevelUpConfirm();
    }

    /// <summary>
    /// Closes the promotion panel through its "Finish" trigger, then shows tutorial dialog State16.
    /// </summary>
    public void LevelUpConfirm()
    {
        go_LevelUp.GetComponent<Animator>().SetTrigger("Finish");

        GameObject d = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
        d.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State16, false, 0, null);
    }

    /// <summary>
    /// Receives the WWWHelper replies and branches on the endpoint name; other names are ignored.
    /// Most branches parse the JSON body, compare Header.Code with WWWHelper's constants, copy the
    /// Data fields into SaveData and then redraw. The screen therefore reflects the server's values
    /// rather than local guesses.
    /// </summary>
    private void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        if (st_Url.Equals("TutorialWatch"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // Only the OK reply updates the tutorial step. Other codes leave SaveData
                // unchanged.
                saveData.getUserData().it_UserTutorialWatch = (int)jsonData["Data"]["it_UserTutorialWatch"];
            }
        }
        else if (st_Url.Equals("CooperationData"))
        {
            // Applied without checking Header.Code. The branch deletes the refresh key Start
            // looked at, stores the partner list and redraws the partner slot.
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);

            PlayerPrefs.DeleteKey("it_CooperationRefresh");
            saveData.setCooperationList(jsonData["Data"]["ja_CooperationList"].ToString());
            setCurrentCom();
        }
        else if (st_Url.Equals("CooperationList"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // An OK reply stores the list, enables the function button and the right arrow,
                // redraws, and starts another ComTimer chain.
                jo_CooperationList = (JObject)jsonData["Data"]["jo_CooperationList"];

                bt_Function.interactable = true;

                go_Right.SetActive(true);

                setCurrentCom();
                StartCoroutine("ComTimer");

                // A tutorial hook: rank 5 at step 7 shows dialog State7.
                if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserData().it_UserTutorialWatch == 7)
                {
                    GameObject d = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
                    d.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State7, false, 2, null);
                }

                // Same badge acknowledgement as at the end of Start.
                if (bl_ComBoostNotif || bl_ComMoveNotif) wwwHelper.post("NotifComManage", null, true, null);
            }
        }
        else if (st_Url.Equals("NotifComManage"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                saveData.getNotifData().it_NotifComBoostCount = 0;
            }
        }
        else if (st_Url.Equals("ComMake"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // Pops the close action pushed when the found panel opened, then closes the panel.
                BackKeyControl.RemoveLastClose();

                ComMakeClose();
                go_ComMakeClose.SetActive(true);

                // The reply carries it_UserTutorialWatch only when founding also completes the
                // tutorial promotion. In that case rank, EXE, max EXE and devil gold are copied,
                // and the promotion panel opens with the gold reward and its own back-key entry
                // leading to LevelUpConfirm.
                JToken temp;
                if (((JObject)jsonData["Data"]).TryGetValue("it_UserTutorialWatch", out temp))
                {
                    saveData.getUserData().it_UserTutorialWatch = (int)temp;
                    saveData.getUserDevilkingData().it_UserDevilkingRank = (int)jsonData["Data"]["it_UserDevilkingRank"];
                    saveData.getUserDevilkingData().it_UserDevilkingEXE = (int)jsonData["Data"]["it_UserDevilkingEXE"];
                    saveData.getUserDevilkingData().it_UserDevilkingMaxEXE = (int)jsonData["Data"]["it_UserDevilkingMaxEXE"];
                    saveData.getUserData().it_UserDevilGold = (int)jsonData["Data"]["it_UserDevilGold"];

                    audioControl.SubPlayEffectSound(Params.AudioClip.LevelUp);
                    audioControl.setSubLoop(false);

                    go_LevelUp.SetActive(true);
                    go_LevelUp.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마계석 ") + (int)jsonData["Data"]["it_LevelUpDevilGold"] + Language.getWord(Language.Scene.Com, "개");
                    go_LevelUp.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/RuleTheWorld", typeof(Sprite)) as Sprite;
                    go_LevelUp.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "세계정복 개방!");
                    go_LevelUp.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.GoToWork, "승진!");
                    ps_LeveUpFlower.Play(true);

                    BackKeyControl.AddClose(delegate
                    {
                        LevelUpConfirm();
                    });
                }

                // Money and the company list come from the reply, so the redraw shows the new
                // company in its slot.
                saveData.getUserData().lg_UserMoney = (long)jsonData["Data"]["lg_UserMoney"];
                saveData.setComList(jsonData["Data"]["ja_ComList"].ToString());
                setCurrentCom();

                // The company count is increased locally rather than read from the reply.
                saveData.getUserData().it_UserComCount = saveData.getUserData().it_UserComCount + 1;
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS))
            {
                // NOT_EXISTS here means the balance was too low. Only the money is synced.
                saveData.getUserData().lg_UserMoney = (long)jsonData["Data"]["lg_UserMoney"];
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.FULL))
            {
                // FULL: the company limit was reached. The list is resynced so the slot shows what
                // the server holds.
                saveData.setComList(jsonData["Data"]["ja_ComList"].ToString());
                setCurrentCom();

                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 설립"), Language.getWord(Language.Scene.Com, "설립한 회사가 이미 최대치입니다"), Language.getWord(Language.Scene.Com, "확인"));
            }
        }
        else if (st_Url.Equals("ComSell_v3"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // The sold company is removed before the redraw, so the slot shows as empty and
                // offers founding.
                saveData.removeComData((int)jsonData["Data"]["it_ComIdx"]);
                saveData.getUserData().lg_UserMoney = (long)jsonData["Data"]["lg_UserMoney"];
                saveData.getUserData().it_UserSkinPiece = (int)jsonData["Data"]["it_UserSkinPiece"];

                saveData.getUserData().it_UserComSellCount = (int)jsonData["Data"]["it_UserComSellCount"];
                saveData.getUserData().it_UserComSellMaxLevel = (int)jsonData["Data"]["it_UserComSellMaxLevel"];

                // Compared before overwriting, so the popup can tell whether leadership rose.
                bool bl_CheckLeadership = saveData.getUserData().it_UserLeaderShip != (int)jsonData["Data"]["it_UserLeaderShip"];
                saveData.getUserData().it_UserLeaderShip = (int)jsonData["Data"]["it_UserLeaderShip"];
                saveData.getUserData().it_UserLeaderShipExe = (int)jsonData["Data"]["it_UserLeaderShipExe"];
                saveData.getUserData().it_UserLeaderShipMaxExe = (int)jsonData["Data"]["it_UserLeaderShipMaxExe"];

                setCurrentCom();
                StartCoroutine(CoinControl());

                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                if (bl_CheckLeadership)
                {
                    // Leadership experience is shown as a percentage with two decimal places: 30
                    // of 120 gives 25.
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "리더십이 올랐습니다!\r\n리더십 : <color=#FEB030FF>") + saveData.getUserData().it_UserLeaderShip + Language.getWord(Language.Scene.Com, "</color>\r\n리더십 경험치 : <color=#FEB030FF>") + Util.getFloatNumber((float)saveData.getUserData().it_UserLeaderShipExe / (float)saveData.getUserData().it_UserLeaderShipMaxExe * 100f, 2) + "%</color>", Language.getWord(Language.Scene.Com, "확인"));
                }
                else
                {
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "리더십 : ") + saveData.getUserData().it_UserLeaderShip + Language.getWord(Language.Scene.Com, "\r\n리더십 경험치 : <color=#FEB030FF>") + Util.getFloatNumber((float)saveData.getUserData().it_UserLeaderShipExe / (float)saveData.getUserData().it_UserLeaderShipMaxExe * 100f, 2) + "%</color>", Language.getWord(Language.Scene.Com, "확인"));
                }
            }
            // NOT_EXISTS means the company is already gone on the server, so it is removed locally
            // as well.
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS))
            {
                saveData.removeComData((int)jsonData["Data"]["it_ComIdx"]);
                setCurrentCom();
            }
            // FAIL is the server's last-company rule and shows the same message as the local check
            // in OnClickComSell.
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.FAIL))
            {
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 매각"), Language.getWord(Language.Scene.Com, "마지막 회사는 매각할 수 없습니다"), Language.getWord(Language.Scene.Com, "확인"));
            }
        }
        else if (st_Url.Equals("ComUpgrade"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // The upgraded company's figures are all taken from the reply, looked up by the
                // returned index, and its play count resets to 0.
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComLevel = (int)jsonData["Data"]["it_ComLevel"];
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).lg_ComMaxSize = (long)jsonData["Data"]["lg_ComMaxSize"];
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).lg_ComCurrentSize = (long)jsonData["Data"]["lg_ComCurrentSize"];
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).lg_ComPay = (long)jsonData["Data"]["lg_ComPay"];
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).lg_ComUpgradeMoney = (long)jsonData["Data"]["lg_ComUpgradeMoney"];
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComPlayCount = 0;
                saveData.getUserData().lg_UserMoney = (long)jsonData["Data"]["lg_UserMoney"];

                setCurrentCom();

                audioControl.SubPlayEffectSound(Params.AudioClip.LevelUp);
                ps_LeveUpFlower.Play();

                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "업그레이드"), Language.getWord(Language.Scene.Com, "업그레이드 완료!\r\n회사 레벨 ") + saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComLevel, Language.getWord(Language.Scene.Com, "확인"));
                // Reaching level 30 increments a counter. A new highest level updates
                // it_UserComMaxLevel, which also raises the level picker's upper bound.
                if (saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComLevel == 30)
                {
                    saveData.getUserData().it_UserComLevel30Count++;
                }
                if(saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComLevel > saveData.getUserData().it_UserComMaxLevel)
                {
                    saveData.getUserData().it_UserComMaxLevel = saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComLevel;
                }
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS) && jsonData["Header"]["Message"].ToString().Equals("Com Not Exists"))
            {
                saveData.removeComData((int)jsonData["Data"]["it_ComIdx"]);
                setCurrentCom();
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS) && jsonData["Header"]["Message"].ToString().Equals("Money Not Exists")) {
                saveData.getUserData().lg_UserMoney = (long)jsonData["Data"]["lg_UserMoney"];
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "업그레이드"), Language.getWord(Language.Scene.Com, "회사를 업그레이드 시키기 위한\r\n재산이 부족합니다\r\n현재 재산 : ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Com, "만"), Language.getWord(Language.Scene.Com, "확인"));
            }
        }
        else if (st_Url.Equals("ComBoost"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // The new boost start time is stored. The redraw then starts the 30-minute display
                // with button 9 locked, and ComTimer counts down from there.
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).dt_ComBoostTime = (string)jsonData["Data"]["dt_ComBoostTime"];
                saveData.setUserShopCount(Params.ShopSort.ComBoost, (int)jsonData["Data"]["it_ShopCount"]);

                tx_ComBoostCount.text = saveData.getUserShopCount(Params.ShopSort.ComBoost) + string.Empty;

                setCurrentCom();
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS))
            {
                // NOT_EXISTS has two meanings, told apart by Header.Message.
                if (jsonData["Header"]["Message"].ToString().Equals("Com Not Exists"))
                {
                    saveData.removeComData((int)jsonData["Data"]["it_ComIdx"]);
                    setCurrentCom();
                }
                else if (jsonData["Header"]["Message"].ToString().Equals("UserShop Not Exists"))
                {
                    // The server reports no boost items left, so the local count is set to 0
                    // before the shop is offered.
                    saveData.setUserShopCount(Params.ShopSort.ComBoost, 0);

                    GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 부스터"), Language.getWord(Language.Scene.Com, "회사 부스터가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
                    popup.GetComponent<PopupControl>().setOnClickAction(delegate
                    {
                        OnClickShop();
                    });
                }
            }
        }
        else if (st_Url.Equals("ComMove"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // Pops the move panel's close action before closing it.
                BackKeyControl.RemoveLastClose();

                ComMoveClose();
                // The area and item count come from the reply, looked up by the returned company
                // index.
                saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComArea = (int)jsonData["Data"]["it_ComArea"];
                saveData.setUserShopCount(Params.ShopSort.ComMove, (int)jsonData["Data"]["it_ShopCount"]);

                tx_ComMoveCount.text = saveData.getUserShopCount(Params.ShopSort.ComMove) + string.Empty;

                setCurrentCom();
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS))
            {
                if (jsonData["Header"]["Message"].ToString().Equals("Com Not Exists"))
                {
                    saveData.removeComData((int)jsonData["Data"]["it_ComIdx"]);
                    setCurrentCom();
                }
                else if (jsonData["Header"]["Message"].ToString().Equals("UserShop Not Exists"))
                {
                    // The server reports no move items left, so the local count is set to 0.
                    saveData.setUserShopCount(Params.ShopSort.ComMove, 0);

                    GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "회사 이전"), Language.getWord(Language.Scene.Com, "회사 이전 아이템이 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Com, "확인"));
                    popup.GetComponent<PopupControl>().setOnClickAction(delegate
                    {
                        OnClickShop();
                    });
                }
            }
        }
        else if (st_Url.Equals("ComChrSet"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                // When the character was moved out of another slot, the reply names that slot
                // (it_ComIdxBefore, with it_ComChrBefore 1 or 2), and it is cleared first. The new
                // slot is set afterwards, so if both refer to the same slot, the new value wins. A
                // removal's it_UserChrIdx of -1 simply empties the slot.
                JToken tempBefore;
                if (((JObject)jsonData["Data"]).TryGetValue("it_ComChrBefore", out tempBefore))
                {
                    int it_ComChrBefore = (int)tempBefore;
                    if (it_ComChrBefore == 1)
                    {
                        saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdxBefore"]).it_ComChr1 = -1;
                    }
                    if (it_ComChrBefore == 2)
                    {
                        saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdxBefore"]).it_ComChr2 = -1;
                    }
                }

                int it_ComChr = (int)jsonData["Data"]["it_ComChr"];
                if (it_ComChr == 1)
                {
                    saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComChr1 = (int)jsonData["Data"]["it_UserChrIdx"];
                }
                if (it_ComChr == 2)
                {
                    saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComChr2 = (int)jsonData["Data"]["it_UserChrIdx"];
                }

                // Pops the picker's close action, then closes it and redraws with the new staff.
                BackKeyControl.RemoveLastClose();

                SelectClose();

                setCurrentCom();

                // Repeats the ChrBuff overlay step from SelectClose.
                if (PlayerPrefs.HasKey("ChrBuff"))
                {
                    go_Block.SetActive(true);
                    bt_Back.transform.SetParent(go_Block.transform);
                }
            }
        }
        else if (st_Url.Equals("ComInsentive_v4"))
        {
            JObject jsonData = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.OK))
            {
                JToken temp;

                // Daily mission fields arrive only when the reply includes
                // dt_UserDailyMissionTime. The incentive mission count is always copied.
                if (((JObject)jsonData["Data"]).TryGetValue("dt_UserDailyMissionTime", out temp))
                {
                    saveData.getUserData().dt_UserDailyMissionTime = (string)temp;
                    saveData.getUserData().it_UserDailyMissionRun = (int)jsonData["Data"]["it_UserDailyMissionRun"];
                    saveData.getUserData().it_UserDailyMissionCombo = (int)jsonData["Data"]["it_UserDailyMissionCombo"];
                    saveData.getUserData().it_UserDailyMissionPVE = (int)jsonData["Data"]["it_UserDailyMissionPVE"];
                    saveData.getUserData().it_UserDailyMissionRuleTheWorld = (int)jsonData["Data"]["it_UserDailyMissionRuleTheWorld"];
                    saveData.getUserData().it_UserDailyMissionIdx = (int)jsonData["Data"]["it_UserDailyMissionIdx"];
                }
                saveData.getUserData().it_UserDailyMissionInsentive = (int)jsonData["Data"]["it_UserDailyMissionInsentive"];

                StartCoroutine(CoinControl());

                // Buff counts returned per character overwrite the local ones. A Dragon whose
                // count reaches 0 stops shortening the cooldown in the refresh-time calculations.
                JArray userChrBuffCountList = (JArray)jsonData["Data"]["ja_UserChrBuffCountList"];
                for (int i = 0; i < userChrBuffCountList.Count; i++)
                {
                    saveData.getUserChrDataByUserChrIdx((int)userChrBuffCountList[i]["it_UserChrIdx"]).it_UserChrBuffCount = (int)userChrBuffCountList[i]["it_UserChrBuffCount"];
                }
                saveData.getUserData().lg_UserMoney = (long)jsonData["Data"]["lg_UserMoney"];
                // For companies with it_ComSort 0, the value and taxi tickets also change, and the
                // popup has one wording for tickets gained and another for none. Other companies
                // only get a new refresh time.
                if (saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).it_ComSort == 0)
                {
                    GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    if ((int)jsonData["Data"]["it_NewTaxiTicket"] > 0)
                    {
                        popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "<size=40>인센티브를 받았습니다~!</size>\r\n인센티브 ") + Util.getUnitNumber((long)jsonData["Data"]["lg_ComIncentive"]) + Language.getWord(Language.Scene.Com, "만\r\n회사 가치 ") + Util.getUnitNumber((long)jsonData["Data"]["lg_ComCurrentSize"]) + Language.getWord(Language.Scene.Com, "만\r\n택시 이용권 ") + (int)jsonData["Data"]["it_NewTaxiTicket"] + Language.getWord(Language.Scene.Com, "개 획득!"), Language.getWord(Language.Scene.Com, "확인"));
                    }
                    else
                    {
                        popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "<size=40>인센티브를 받았습니다~!</size>\r\n인센티브 ") + Util.getUnitNumber((long)jsonData["Data"]["lg_ComIncentive"]) + Language.getWord(Language.Scene.Com, " 만\r\n회사 가치 ") + Util.getUnitNumber((long)jsonData["Data"]["lg_ComCurrentSize"]) + Language.getWord(Language.Scene.Com, "만\r\n택시 이용권이 최대량입니다!"), Language.getWord(Language.Scene.Com, "확인"));
                    }
                    saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).dt_ComRefreshTime = (string)jsonData["Data"]["dt_ComRefreshTime"];
                    saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).lg_ComCurrentSize = (long)jsonData["Data"]["lg_ComCurrentSize"];

                    saveData.getUserData().it_UserTaxiTicket = (int)jsonData["Data"]["it_UserTaxiTicket"];
                }
                else
                {
                    GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "<size=40>인센티브를 받았습니다~!</size>\r\n인센티브 ") + Util.getUnitNumber((long)jsonData["Data"]["lg_ComIncentive"]) + Language.getWord(Language.Scene.Com, "만"), Language.getWord(Language.Scene.Com, "확인"));
                    saveData.getComDataByComIdx((int)jsonData["Data"]["it_ComIdx"]).dt_ComRefreshTime = (string)jsonData["Data"]["dt_ComRefreshTime"];
                }

                // The ticket count is present only in some replies, so the local count is set only
                // when it is sent.
                if (((JObject)jsonData["Data"]).TryGetValue("it_UserTimeMachineCount", out temp))
                {
                    saveData.setUserShopCount(Params.ShopSort.TimeMachineTicket, (int)temp);
                }

                setCurrentCom();

                // The redraw starts the new cooldown, and input and the back button are turned
                // back on.
                eventSystem.enabled = true;
                bt_Back.interactable = true;
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.LACK))
            {
                // LACK: the cooldown hasn't passed on the server, which can happen on the ad-free
                // path that skips the local check.
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "아직 인센티브를 받을 수 있는\r\n시간이 아니에요"), Language.getWord(Language.Scene.Com, "확인"));
            }
            else if (jsonData["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS))
            {
                // it_TimeMachineUse echoes how the claim was made. With 1, no tickets remain, so
                // the count is set to 0. With 2, the ad-free period has ended, so its end time is
                // cleared.
                if ((int)jsonData["Data"]["it_TimeMachineUse"] == 1)
                {
                    saveData.setUserShopCount(Params.ShopSort.TimeMachineTicket, 0);

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "타임머신 티켓이 부족해요!"), Language.getWord(Language.Scene.Com, "확인"));
                }
                else if ((int)jsonData["Data"]["it_TimeMachineUse"] == 2)
                {
                    saveData.getUserData().dt_UserADFreeFinishTime = string.Empty;

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Com, "인센티브"), Language.getWord(Language.Scene.Com, "광고 프리패스 기간이\r\n종료되었습니다"), Language.getWord(Language.Scene.Com, "확인"));
                }
            }
        }
    }

    /// <summary>
    /// Reward effect for sales and incentives. It plays a purchase sound, then 0.6 s later a
    /// coin-rain sound, and places the coin prefab at local position (0, -350) under tf_UI. The
    /// coins are destroyed 4 s later, about 4.6 s after the start. It runs as its own coroutine, so
    /// the reply handler continues without waiting.
    /// </summary>
    IEnumerator CoinControl()
    {
        audioControl.SubPlayEffectSound(Params.AudioClip.Purchase);

        yield return new WaitForSeconds(0.6f);

        audioControl.SubPlayEffectSound(Params.AudioClip.CoinRain);

        GameObject go_Coin = Instantiate(oj_Coin) as GameObject;
        go_Coin.transform.SetParent(tf_UI);
        go_Coin.transform.localPosition = new Vector2(0, -350);

        yield return new WaitForSeconds(4f);

        Destroy(go_Coin);
    }
}
