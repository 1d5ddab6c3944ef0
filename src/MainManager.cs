/*
 * Runs the main lobby scene. Start sets up the static instance, the persistent audio object, the
 * WWWHelper response callback and a FatigueTime coroutine that restarts itself every second. It
 * then fills the stat labels, badges, event list, daily missions and main portrait, and runs at
 * most one tutorial or guide step chosen from devilking rank, EXE and it_UserTutorialWatch. It
 * also shows any pending attendance, push or purchase popups. Most button handlers either open a
 * panel or post a request through WWWHelper. A panel open registers a back-key close with
 * BackKeyControl, and its close plays an Animator "Finish" trigger. OnHttpRequest takes the
 * responses by endpoint name, writes them into the SaveData singleton and refreshes the matching
 * UI. State also moves through PlayerPrefs keys and SceneTransport values set by other scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lobby MonoBehaviour. The public fields must be wired to the scene's panels. The private
/// GameObject and Text fields are filled at runtime, either in Start by fixed child paths or by
/// lazy Instantiate calls the first time a popup is needed.
/// </summary>
public class MainManager : MonoBehaviour
{
    public GameObject go_Main;
    public GameObject go_SceneLoading;
    /// <summary>
    /// Public static handle to the lobby controller. Start assigns it to this instance.
    /// </summary>
    public static MainManager mainManager;

    /// <summary>
    /// Badge objects. setNotifNum shows each one while its counter below is non-zero. go_NotifCard,
    /// go_NotifDailyMission, go_NotifEvent and go_NotifEeventRefresh are toggled directly by the
    /// card, mission and event code instead.
    /// </summary>
    public GameObject go_NotifProfile;
    public GameObject go_NotifChr;
    public GameObject go_NotifShop;
    public GameObject go_NotifCom;
    public GameObject go_NotifFriend;
    public GameObject go_NotifFatigueRecovery;
    public GameObject go_NotifRanking;
    public GameObject go_NotifPrepareToGo;
    public GameObject go_NotifEvent;
    public GameObject go_NotifDailyMission;
    public GameObject go_NotifEeventRefresh;
    /// <summary>
    /// Conqueror-buff button, visible only when it_PreUserRank is 1. RuleTheWorldBuffTimeChange
    /// drives its On/Off Animator triggers, its interactable flag and the countdown text in its
    /// first child.
    /// </summary>
    public GameObject go_RuleTheWorldBuff;
    public GameObject go_NotifCard;
    public GameObject go_TimeEvent;
    public GameObject go_OfficialCafe;
    public GameObject go_OfficialCafe2;
    /// <summary>
    /// Time-zone and area picker panel. Its labels show the pending choice held in it_TimeZoneIdx
    /// and it_AreaIdx, not the saved one.
    /// </summary>
    public GameObject go_TimeZoneChange;
    /// <summary>
    /// Placeholder shown by setEventList when the event list has no entries.
    /// </summary>
    public GameObject go_EventEmpty;

    /// <summary>
    /// Main character portrait. Start picks its sprite and shifts offsetMax.y by screen width and
    /// skin. Tutorial dialogs hide it until their callbacks run, and the Speach coroutine disables
    /// or animates its Button.
    /// </summary>
    public GameObject go_MainChr;

    public GameObject go_Setup;
    /// <summary>
    /// Overlay for tutorial and guide steps. A step activates it and reparents one lobby button
    /// under its transform: Chr, Com, Profile, PrepareToWork, PrepareToPVE, PrepareToAngelCom or
    /// RuleTheWorld.
    /// </summary>
    public GameObject go_Block;
    public GameObject go_Chr;
    public GameObject go_Com;
    public GameObject go_PrepareToWork;
    public GameObject go_PrepareToPVE;
    public GameObject go_PrepareToAngelCom;
    public GameObject go_Profile;
    public GameObject go_RuleTheWorld;
    public GameObject go_DevilPosition;
    public GameObject go_CaptureOn;

    public GameObject go_DailyMission;

    public GameObject go_Flower;

    public GameObject go_Event;
    public GameObject go_Story;
    /// <summary>
    /// Rank-required notice. OnClickSceneLoad shows it instead of loading Chr2 at rank 0, or
    /// ComEdit at ranks 0 and 1.
    /// </summary>
    public GameObject go_Rank;
    public GameObject go_Credit;
    public GameObject go_SignOut;
    public GameObject go_QA;
    public GameObject go_Coupon;
    /// <summary>
    /// Lucky-card panel, addressed by child index. Children 0–5 are card slots with CardControl.
    /// Children 6 and 8 swap with the info view at 9. Child 7 holds the countdown Text (child 0)
    /// and the refresh group (child 1), whose nested Text shows the money cost.
    /// </summary>
    public GameObject go_DailyCard;
    /// <summary>
    /// Asset list popup, instantiated under tf_UI on the first OnClickAllAssetlList and reused
    /// after that.
    /// </summary>
    GameObject go_AllAssetList;

    /// <summary>
    /// Mission banner and attendance popup, each created on first need under tf_UI and kept for
    /// reuse. tf_AttendanceList points at the day slots inside the attendance prefab.
    /// </summary>
    GameObject go_Mission;
    GameObject go_Attendance;
    Transform tf_AttendanceList;

    /// <summary>
    /// Money-cost label of the card refresh button. Start finds it by a fixed child path inside
    /// go_DailyCard; the FatigueTime day reset and card refresh handlers rewrite it.
    /// </summary>
    Text tx_CardRefreshMoney;

    Text tx_AttendanceTitle;
    Text tx_MissionChapter;
    Text tx_Mission;

    /// <summary>
    /// Parent transform that shop instances attach to.
    /// </summary>
    public RectTransform rt_Background;
    /// <summary>
    /// Rank marker. Start moves it along a straight track by devilking rank.
    /// </summary>
    public RectTransform rt_RankIcon;

    public Transform tf_UI;
    public Transform tf_EventList;
    public Transform tf_TimeEventList;
    public Text tx_Money;
    public Text tx_Position;
    public Text tx_Fatigue;
    public Text tx_FatigueRecovery;
    public Text tx_FatigueTime;
    public Text tx_DevilGold;
    public Text tx_UserDevilkingName;
    public Text tx_SignOutReason;
    public Text tx_UserDevilPoint;
    public Text tx_CouponNum;
    public Text tx_TimeZone;
    public Text tx_Area;
    public Text tx_UserId;

    public Image im_Fatigue;
    public Image im_DevilPosition;
    public Image im_DailyMissionGage;

    /// <summary>
    /// Seven mission rows, indexed 0–6 in this order: run 10, run 30, combo 10, combo 25, PVE 5,
    /// RuleTheWorld 1, Insentive 10. Child 1 of each row holds a fill Image (child 0) and a
    /// progress Text (child 1).
    /// </summary>
    public Transform[] tf_MissionList;
    /// <summary>
    /// Reward slots counted by completed missions, not by which mission is done. Slot i lights up
    /// once i+1 missions are complete. Its claimed marker shows while i is at most
    /// it_UserDailyMissionIdx.
    /// </summary>
    public Transform[] tf_UserMissionList;
    public Button bt_DailyMissionGet;

    /// <summary>
    /// setEventList enables this button only when at least one event has it_EventSort 1.
    /// </summary>
    public Button bt_EventItemReceive;

    public SceneChangeControl sceneChangeControl;
    /// <summary>
    /// Disabled while a CardSelect_v5 request is in flight so no other UI input is handled. The
    /// CardSelect_v5 response branch enables it again before parsing.
    /// </summary>
    public EventSystem eventSystem;

    public SpeachControl speachControl;

    /// <summary>
    /// Holds the confirm popup most recently created by OnClickRuleTheWorldBoost.
    /// </summary>
    GameObject pp_Quit;

    /// <summary>
    /// Cached SaveData singleton, set in Start. Every handler reads and writes user, notification,
    /// card and event state through it.
    /// </summary>
    SaveData saveData;

    /// <summary>
    /// Badge counters recomputed by setNotif. Only zero versus non-zero matters for display.
    /// </summary>
    int it_NotifProfileNum;
    int it_NotifChrNum;
    int it_NotifShopNum;
    int it_NotifComNum;
    int it_NotifFriendNum;
    int it_NotifFatigueRecoveryNum;
    int it_NotifRankingNum;
    int it_NotifPrepareToGo;

    /// <summary>
    /// Shared HTTP helper. Requests go out through post, and results come back through the
    /// OnHttpRequest event subscribed in Start and removed in OnDestroy.
    /// </summary>
    WWWHelper wwwHelper;

    AudioControl audioControl;

    /// <summary>
    /// Prefabs loaded once in Start and instantiated on demand for the shop, event rows and
    /// time-event rows.
    /// </summary>
    UnityEngine.Object oj_Shop;
    UnityEngine.Object oj_EventItem;
    UnityEngine.Object oj_TimeEventItem;

    /// <summary>
    /// Pending picker state. it_TimeZoneIdx indexes Params.it_TimeZoneList and it_AreaIdx indexes
    /// st_AreaList; only OnClickTimeZoneConfirm sends them to the server.
    /// </summary>
    int it_TimeZoneIdx;
    int it_AreaIdx;

    /// <summary>
    /// Area labels indexed by it_UserArea and shown through Language.getWord. The area arrows wrap
    /// over these three entries.
    /// </summary>
    string[] st_AreaList = { "한국어", "영어", "중국어 (번체)" };

    /// <summary>
    /// Fatigue value last stored by FatigueTimeChange. OnClickFatigueRecovery offers a recovery
    /// item only while this is above zero.
    /// </summary>
    int it_NowUserFatigue;

    /// <summary>
    /// Set when FatigueTime first sees an elapsed card window. It stops FatigueTime from starting
    /// CardRefresh again during this scene's lifetime; the CardRefresh_v3 response starts the
    /// coroutine directly instead.
    /// </summary>
    bool bl_CardRefresh;
    /// <summary>
    /// Guards against repeat card picks. It is set before posting CardSelect_v5 and cleared when
    /// that response arrives.
    /// </summary>
    bool bl_CardSelect;

    private void Awake()
    {
        // Turns back-key handling on in Awake, so it is active before this object's Start clears
        // and rebuilds the close stack.
        BackKeyControl.setEnable(true);
    }

    void Start()
    {
        // Drops close callbacks left on the back-key stack by the previous scene. Panels in this
        // scene push their own with AddClose as they open.
        BackKeyControl.RemoveAllClose();

        // Replaces the texts under tf_UI with their words for the current language.
        Language.changeWords(Language.Scene.Main, this.tf_UI);

        mainManager = this;

        // Loaded once here and reused by OnClickShop, setEventList and OnClickTimeEvent instead of
        // loading on every open.
        oj_Shop = Resources.Load("Prefabs/UIs/Shop2");
        oj_EventItem = Resources.Load("Prefabs/UIs/EventItem");
        oj_TimeEventItem = Resources.Load("Prefabs/UIs/TimeEventItem");

        // Instantiate names the audio prefab's copy "Audio(Clone)", so finding it means an earlier
        // scene already created the persistent player. Otherwise a new one is made and marked to
        // survive scene loads through DontDestory.
        GameObject tmp_Audio = GameObject.Find("Audio(Clone)");
        if (tmp_Audio == null)
        {
            tmp_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = tmp_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();

        } else
        {
            audioControl = tmp_Audio.GetComponent<AudioControl>();
        }

        // The main BGM restarts only if another clip is set or nothing is playing, so coming back
        // to the lobby keeps the running track.
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Main || !audioControl.isBasePlaying())
        {
            audioControl.PlayBGM(Params.AudioClip.Main);
        }

        saveData = SaveData.Instance();

        // Both official-community buttons are shown only for area 0, the first st_AreaList entry.
        go_OfficialCafe.SetActive(saveData.getUserData().it_UserArea == 0);
        go_OfficialCafe2.SetActive(saveData.getUserData().it_UserArea == 0);
        // Fixed child path to the refresh-cost Text inside the card panel. It must match the
        // prefab layout or GetComponent returns null.
        tx_CardRefreshMoney = go_DailyCard.transform.GetChild(7).GetChild(0).GetChild(1).GetChild(2).GetComponent<Text>();

        wwwHelper = WWWHelper.Instance;
        // Subscribes the response handler. OnDestroy removes it so the shared helper stops calling
        // into this scene after it unloads.
        wwwHelper.OnHttpRequest += OnHttpRequest;

        // Started by name. FatigueTime starts a fresh copy of itself after each one-second wait,
        // so this one call keeps the timers, buff state and card countdown running.
        StartCoroutine("FatigueTime");

        // Computes all badges from SaveData notification data and the clock before the rest of the
        // UI is filled.
        setNotif();
        RuleTheWorldBuffTimeChange();

        // Money is shown through Util.getUnitNumber followed by the localized unit word, the same
        // format used everywhere tx_Money is refreshed.
        tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
        // lg_UserRank is zero-based, so rank 0 is shown as 1. Without a rank, fl_UserPosition is a
        // fraction scaled to a percentage with one decimal; for example 0.052 becomes 5.2. A value
        // of -1 for both gives the not-yet-invested text.
        if (saveData.getUserData().lg_UserRank != -1)
        {
            tx_Position.text = Language.getWord(Language.Scene.Main, "상위 ") + (saveData.getUserData().lg_UserRank + 1) + Language.getWord(Language.Scene.Main, "위");
        } else
        {
            if (saveData.getUserData().fl_UserPosition != -1f)
            {
                tx_Position.text = Language.getWord(Language.Scene.Main, "상위 ") + Util.getFloatNumber(saveData.getUserData().fl_UserPosition * 100, 1) + "%";
            } else
            {
                tx_Position.text = Language.getWord(Language.Scene.Main, "투자 전");
            }
            
        }

        // A devil rank of -1 shows the not-joined text; otherwise the devil point is cast to int,
        // dropping any fraction.
        if (saveData.getUserData().it_UserDevilRank == -1)
        {
            tx_UserDevilPoint.text = Language.getWord(Language.Scene.Main, "참가 전");
        } else
        {
            tx_UserDevilPoint.text = (int)saveData.getUserData().db_UserDevilPoint + Language.getWord(Language.Scene.Main, "점");
        }

        // The same it_UserDevilRank, including -1, also picks the devil rank icon through
        // Params.getDevilRankIconPath.
        im_DevilPosition.sprite = Resources.Load(Params.getDevilRankIconPath(saveData.getUserData().it_UserDevilRank), typeof(Sprite)) as Sprite;
        tx_FatigueRecovery.text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);
        tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
        tx_UserId.text = saveData.getUserData().st_UserId;

        setEventList();
        setDailyMission();

        // Rank -1 skips both locks. Rank 0 swaps the Chr button to its locked sprite and shows its
        // child 1, and ranks 0 and 1 do the same for Com. This matches the gates OnClickSceneLoad
        // applies to Chr2 and ComEdit.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
        {
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == 0)
            {
                go_Chr.GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/ChrYet", typeof(Sprite)) as Sprite;
                go_Chr.transform.GetChild(1).gameObject.SetActive(true);
            }

            if (saveData.getUserDevilkingData().it_UserDevilkingRank < 2)
            {
                go_Com.GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/ComYet", typeof(Sprite)) as Sprite;
                go_Com.transform.GetChild(1).gameObject.SetActive(true);
            }
        }

        // The angel-company button keeps its locked sprite unless the Asmodeus character exists
        // and its it_UserChrActive is 1, the same condition OnClickSceneLoad checks.
        if (!saveData.hasUserChrDataByChrIdx(Params.ChrSort.Asmodeus) || saveData.hasUserChrDataByChrIdx(Params.ChrSort.Asmodeus) && saveData.getUserChrDataByChrIdx(Params.ChrSort.Asmodeus).it_UserChrActive != 1)
        {
            go_PrepareToAngelCom.GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/AngelComYet", typeof(Sprite)) as Sprite;
        }

        // Top offset grows with canvas width: 40 units per 158.594 extra width, minus 10. A width
        // of 1280 gives -10, and 1438.594 gives 30. The skin tweaks below add to this base.
        float fl_MainChrBottom = ((tf_UI.GetComponent<RectTransform>().sizeDelta.x - 1280) / 158.594f * 40) - 10;
        go_MainChr.GetComponent<RectTransform>().offsetMax = new Vector2(go_MainChr.GetComponent<RectTransform>().offsetMax.x, fl_MainChrBottom);

        // it_UserChrMain of -1 means no character is chosen. In that case the devilking is shown:
        // rank -1 uses its skin through getSkinPath(-1, skin), and any other rank uses the rank
        // portrait.
        if (saveData.getUserData().it_UserChrMain == -1)
        {
            if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1)
            {
                go_MainChr.GetComponent<Image>().sprite = Resources.Load(Params.getSkinPath(-1, saveData.getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(Sprite)) as Sprite;
                // Skins 12, and 9, 10 and 14, have their own vertical offsets, +20 and +70, on top
                // of the width-based base.
                if (saveData.getUserDevilkingData().it_UserDevilkingSkinIdx == 12)
                {
                    go_MainChr.GetComponent<RectTransform>().offsetMax = new Vector2(go_MainChr.GetComponent<RectTransform>().offsetMax.x, go_MainChr.GetComponent<RectTransform>().offsetMax.y + 20);
                } else if(saveData.getUserDevilkingData().it_UserDevilkingSkinIdx == 9 || saveData.getUserDevilkingData().it_UserDevilkingSkinIdx == 10 || saveData.getUserDevilkingData().it_UserDevilkingSkinIdx == 14)
                {
                    go_MainChr.GetComponent<RectTransform>().offsetMax = new Vector2(go_MainChr.GetComponent<RectTransform>().offsetMax.x, go_MainChr.GetComponent<RectTransform>().offsetMax.y + 70);
                }
            }
            else
            {
                go_MainChr.GetComponent<Image>().sprite = Resources.Load(Params.getDevilkingPath(saveData.getUserDevilkingData().it_UserDevilkingRank), typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            // A chosen character is drawn with its current skin. Params.getMainSkinPivot supplies
            // the horizontal pivot for that character.
            go_MainChr.GetComponent<Image>().sprite = Resources.Load(Params.getSkinPath(saveData.getUserData().it_UserChrMain, saveData.getUserChrDataByChrIdx((Params.ChrSort)saveData.getUserData().it_UserChrMain).it_UserChrSkinIdx), typeof(Sprite)) as Sprite;
            go_MainChr.GetComponent<RectTransform>().pivot = new Vector2(Params.getMainSkinPivot(saveData.getUserData().it_UserChrMain), 0.5f);
            // Dracula skins other than 5 are raised by 70. For characters 3 and 4 the branch below
            // caps the top offset at 0: a positive width-based value is dropped and a negative one
            // kept.
            if (saveData.getUserData().it_UserChrMain == (int)Params.ChrSort.Dracula && saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrSkinIdx != 5)
            {
                go_MainChr.GetComponent<RectTransform>().offsetMax = new Vector2(go_MainChr.GetComponent<RectTransform>().offsetMax.x, go_MainChr.GetComponent<RectTransform>().offsetMax.y + 70);
            } else if(saveData.getUserData().it_UserChrMain == 3 || saveData.getUserData().it_UserChrMain == 4)
            {
                float fl_Bottom = (go_MainChr.GetComponent<RectTransform>().offsetMax.y > 0 ? 0 : go_MainChr.GetComponent<RectTransform>().offsetMax.y);
                go_MainChr.GetComponent<RectTransform>().offsetMax = new Vector2(go_MainChr.GetComponent<RectTransform>().offsetMax.x, fl_Bottom);
            }
        }
        
        // Plays a speech line as soon as the lobby opens, the same as tapping the portrait.
        OnClickMainChr();

        // The rank marker moves linearly with devilking rank, 198.5/6 in x and 369.6/6 in y per
        // step. Rank 0 sits at (-223, -173), rank 6 at (-24.5, 196.6), and rank -1 at about
        // (-256.1, -234.6).
        rt_RankIcon.anchoredPosition = new Vector2((saveData.getUserDevilkingData().it_UserDevilkingRank * 198.5f / 6f) - 223, (saveData.getUserDevilkingData().it_UserDevilkingRank * 369.6f / 6f) - 173);

        // Tutorial and guide chain: the first matching condition wins and the rest are skipped.
        // Each dialog step hides the portrait, and its callback restores it and then highlights a
        // button, shows a chapter banner, or posts TutorialWatch. Steps that show a banner leave
        // their follow-up to OnCLickMission, which re-tests the same rank, EXE and watch values.
        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 0 && saveData.getUserData().it_UserTutorialWatch == 1)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, true, 0, delegate
            {
                go_MainChr.SetActive(true);
                go_Block.SetActive(true);
                go_PrepareToWork.transform.SetParent(go_Block.transform);
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserData().it_UserTutorialWatch == 1)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State1, false, 12, delegate
            {
                go_MainChr.SetActive(true);
                // Chapter banner for rank 1 with watch 1. Tapping it runs OnCLickMission, which
                // for this state highlights the Chr button.
                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "1", Language.getWord(Language.Scene.Main, "세계정복의 시작! 정직원이 되자!"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 && !PlayerPrefs.HasKey("WeaponTutorial"))
        {
            // Keyed on the WeaponTutorial PlayerPrefs flag instead of it_UserTutorialWatch; the
            // callback highlights the Chr button. Any later watch-based branch is skipped while
            // this one matches.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State3, false, 1, delegate
            {
                go_MainChr.SetActive(true);
                go_Block.SetActive(true);
                go_Chr.transform.SetParent(go_Block.transform);
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 2)
        {
            // Rank 2, EXE 0, watch 2: the chapter-complete banner leads OnCLickMission to
            // highlight the Com button.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State2, false, 5, delegate
            {
                go_MainChr.SetActive(true);

                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "1" + Language.getWord(Language.Scene.Main, "완료"), Language.getWord(Language.Scene.Main, "세계정복의 시작! 정직원이 되자!"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 && saveData.getUserData().it_UserTutorialWatch == 3)
        {
            // Rank 2, EXE 100, watch 3: the chapter 2 banner leads OnCLickMission to highlight the
            // Chr button.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State3, false, 1, delegate
            {
                go_MainChr.SetActive(true);

                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "2", Language.getWord(Language.Scene.Main, "뮬랑과의 재회! 뮬랑도 회사에??!!"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200 && saveData.getUserData().it_UserTutorialWatch == 4)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State4, true, 0, delegate
            {
                // Steps 4, 5, 7, 12 and 16 report themselves here with the current counter. The
                // TutorialWatch branch of OnHttpRequest stores whatever value the server returns,
                // and that value decides whether this dialog matches again on the next Start.
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_UserTutorialWatch", 4);
                this.wwwHelper.post("TutorialWatch", null, true, wwwForm);

                go_MainChr.SetActive(true);
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300 && saveData.getUserData().it_UserTutorialWatch == 5)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State5, true, 0, delegate
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_UserTutorialWatch", 5);
                this.wwwHelper.post("TutorialWatch", null, true, wwwForm);

                go_MainChr.SetActive(true);
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600 && saveData.getUserData().it_UserTutorialWatch == 6)
        {
            // Rank 2, EXE 600, watch 6: after the banner, OnCLickMission highlights the Chr
            // button.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State6, false, 3, delegate
            {
                go_MainChr.SetActive(true);
                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "2" + Language.getWord(Language.Scene.Main, "완료"), Language.getWord(Language.Scene.Main, "뮬랑과의 재회! 뮬랑도 회사에??!!"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700 && saveData.getUserData().it_UserTutorialWatch == 7)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State7, false, 2, delegate
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_UserTutorialWatch", 7);
                this.wwwHelper.post("TutorialWatch", null, true, wwwForm);

                go_MainChr.SetActive(true);
            });
        }
        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 8)
        {
            // Rank 3, EXE 0, watch 8: highlights the Profile button directly in the dialog
            // callback, without a banner.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State8, true, 2, delegate
            {
                go_MainChr.SetActive(true);
                go_Block.SetActive(true);
                go_Profile.transform.SetParent(go_Block.transform);
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 9)
        {
            // Rank 3, EXE 0, watch 9: after the chapter 3 banner, OnCLickMission highlights
            // PrepareToPVE.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State9, false, 0, delegate
            {
                go_MainChr.SetActive(true);
                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "3", Language.getWord(Language.Scene.Main, "돔페리뇽의 괴롭힘을 이겨내자!"));
            });
        }
        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 10)
        {
            // Rank 4, EXE 0, watch 10: OnCLickMission posts TutorialWatch 10 and highlights the
            // Profile button once the banner is tapped.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State10, false, 9, delegate
            {
                go_MainChr.SetActive(true);

                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "3" + Language.getWord(Language.Scene.Main, "완료"), Language.getWord(Language.Scene.Main, "돔페리뇽의 괴롭힘을 이겨내자!"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 && saveData.getUserData().it_UserTutorialWatch == 11)
        {
            // Rank 4, EXE 100, watch 11 and the matching banner paths for watch 13 and 14 below
            // only post TutorialWatch from OnCLickMission.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State11, false, 1, delegate
            {
                go_MainChr.SetActive(true);

                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "4", Language.getWord(Language.Scene.Main, "세상의 균형자 드래곤족"));
            });
        }
        else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200 && saveData.getUserData().it_UserTutorialWatch == 12)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State12, false, 1, delegate
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_UserTutorialWatch", 12);
                this.wwwHelper.post("TutorialWatch", null, true, wwwForm);

                go_MainChr.SetActive(true);
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300 && saveData.getUserData().it_UserTutorialWatch == 13)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State13, false, 0, delegate
            {
                go_MainChr.SetActive(true);

                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "4" + Language.getWord(Language.Scene.Main, "완료"), Language.getWord(Language.Scene.Main, "세상의 균형자 드래곤족"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 14)
        {
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State14, false, 6, delegate
            {
                go_MainChr.SetActive(true);

                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "5", Language.getWord(Language.Scene.Main, "돔페리뇽의 진짜 속셈은??!!"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 800 && saveData.getUserData().it_UserTutorialWatch == 15)
        {
            // Rank 5, EXE 800, watch 15: after the chapter 5 complete banner, OnCLickMission
            // highlights the Com button.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State15, false, 15, delegate
            {
                go_MainChr.SetActive(true);

                MissionStart(Language.getWord(Language.Scene.Main, "챕터 ") + "5" + Language.getWord(Language.Scene.Main, "완료"), Language.getWord(Language.Scene.Main, "돔페리뇽의 진짜 속셈은??!!"));
            });
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == -1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 16)
        {
            // Rank -1 with watch 16 posts TutorialWatch 16, then highlights the RuleTheWorld
            // button.
            go_MainChr.SetActive(false);
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.State16, true, 1, delegate
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_UserTutorialWatch", 16);
                this.wwwHelper.post("TutorialWatch", null, true, wwwForm);

                go_MainChr.SetActive(true);
                go_Block.SetActive(true);
                go_RuleTheWorld.transform.SetParent(go_Block.transform);
            });
        }
        else if (saveData.hasUserChrDataByChrIdx(Params.ChrSort.Asmodeus) && saveData.getUserChrDataByChrIdx(Params.ChrSort.Asmodeus).it_UserChrActive == 1 && saveData.getUserData().it_UserTutorialWatch == 17)
        {
            // No dialog for this guide: once Asmodeus is active and watch is 17, the angel-company
            // button is highlighted straight away.
            go_MainChr.SetActive(true);
            go_Block.SetActive(true);
            go_PrepareToAngelCom.transform.SetParent(go_Block.transform);
        }
        else if (saveData.getUserData().lg_UserMoney >= 4000 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.Dracula) && saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive1 == 1 && saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive2 == 0)
        {
            // Guide when money is at least 4000 and Dracula's first active flag is set but the
            // second is not: highlights the Chr button.
            go_MainChr.SetActive(true);
            go_Block.SetActive(true);
            go_Chr.transform.SetParent(go_Block.transform);
        }
        else if (PlayerPrefs.HasKey("DraculaActive"))
        {
            // The DraculaActive and ChrBuff PlayerPrefs flags are read here but not deleted by
            // this method, so their highlight is chosen on every Start while the key exists.
            GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Dracula, true, 2, delegate
            {
                go_Block.SetActive(true);
                go_Com.transform.SetParent(go_Block.transform);
            });
        }
        else if (PlayerPrefs.HasKey("ChrBuff"))
        {
            go_Block.SetActive(true);
            go_Chr.transform.SetParent(go_Block.transform);
        }

        // Asks the server to clear the fatigue-recovery notification. Only an OK response zeroes
        // the local count, in OnHttpRequest's NotifMain branch.
        if(saveData.getNotifData().it_NotifFatigueRecoveryCount > 0)
        {
            wwwHelper.post("NotifMain", null, true, null);
        }

        if (SceneTransport.hasKey("it_TimeEventEnable"))
        {
            // Opens the time-event list automatically at most once per DayOfYear.
            // OnClickTimeEventDayClose stores the day, which suppresses reopening until the day
            // changes; an empty list never opens.
            if (PlayerPrefs.GetInt("it_TimeEventDay", -1) != Util.NowTime().DayOfYear)
            {
                if (saveData.getUserData().ja_TimeEventList.Length > 0)
                {
                    OnClickTimeEvent();
                }
            }
            // Clears the transport data when no attendance payload came with it, so the time-event
            // flag is not read again.
            if(!SceneTransport.hasKey("it_UserAttendanceIdx"))
            {
                SceneTransport.Initialize();
            }
        }

        if (SceneTransport.hasKey("it_UserAttendanceIdx"))
        {
            // Attendance popup for a reward granted before this scene loaded. Its data comes
            // entirely from SceneTransport keys.
            audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
            go_Flower.SetActive(true);

            if (go_Attendance == null)
            {
                // Built once and reused. The close button is wired to OnClickAttendanceClose, and
                // its texts are localized after instantiation.
                go_Attendance = Instantiate(Resources.Load("Prefabs/UIs/Attendance"), tf_UI) as GameObject;
                tf_AttendanceList = go_Attendance.transform.GetChild(0).GetChild(1);
                tx_AttendanceTitle = go_Attendance.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>();
                go_Attendance.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(delegate {
                    OnClickAttendanceClose();
                });

                Language.changeWords(Language.Scene.Main, go_Attendance.transform);
            }

            go_Attendance.SetActive(true);
            go_Attendance.transform.SetAsLastSibling();

            int it_UserAttendanceIdx;
            // Reads the attendance payload: the last claimed day index, a month value, and two
            // comma lists of item codes and counts. The two lists are matched by position, so the
            // count list needs at least as many entries as the code list, and each entry must
            // parse as an int.
            SceneTransport.getInt("it_UserAttendanceIdx", out it_UserAttendanceIdx);

            int it_AttendanceMonth;
            SceneTransport.getInt("it_AttendanceMonth", out it_AttendanceMonth);

            string st_AttendanceSort;
            SceneTransport.getString("st_AttendanceSort", out st_AttendanceSort);

            string st_AttendanceCount;
            SceneTransport.getString("st_AttendanceCount", out st_AttendanceCount);

            string[] st_AttendanceItemList = st_AttendanceSort.Split(',');
            string[] st_AttendanceCountList = st_AttendanceCount.Split(',');

            // Each code fills slot i of tf_AttendanceList. The popup prefab must have at least as
            // many slots as there are codes.
            for (int i = 0; i < st_AttendanceItemList.Length; i++)
            {
                int it_AttendanceSort = int.Parse(st_AttendanceItemList[i]);
                int it_Attendancecount = int.Parse(st_AttendanceCountList[i]);

                // Codes 0 to 3 are fixed currencies with their own labels, each using the
                // achievement icon for that code. Money is formatted with getUnitNumber; the
                // others are plain counts.
                if (it_AttendanceSort == 0)
                {
                    tf_AttendanceList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(int.Parse(st_AttendanceItemList[i]), 0), typeof(Sprite)) as Sprite;
                    tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "재산") + "\r\n" + Util.getUnitNumber(it_Attendancecount) + Language.getWord(Language.Scene.Main, "만");
                }
                else if (it_AttendanceSort == 1)
                {
                    tf_AttendanceList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(int.Parse(st_AttendanceItemList[i]), 0), typeof(Sprite)) as Sprite;
                    tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "마계석") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                }
                else if (it_AttendanceSort == 2)
                {
                    tf_AttendanceList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(int.Parse(st_AttendanceItemList[i]), 0), typeof(Sprite)) as Sprite;
                    tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "스킨 조각") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                }
                else if(it_AttendanceSort == 3)
                {
                    tf_AttendanceList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(int.Parse(st_AttendanceItemList[i]), 0), typeof(Sprite)) as Sprite;
                    tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "경쟁전 티켓") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                }
                else if (it_AttendanceSort / 100 == 0)
                {
                    // Codes 4 to 99 are shop items. The shop sort is the code's last digit, so 12
                    // is shown as ShopSort 2 with its shop name.
                    tf_AttendanceList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getAchievePath(int.Parse(st_AttendanceItemList[i]), 0), typeof(Sprite)) as Sprite;
                    tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Params.getShopName((Params.ShopSort)(it_AttendanceSort % 10)) + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                }
                else if (it_AttendanceSort / 100 == 1)
                {
                    // Codes 100 to 199 are materials. The last two digits pick the material
                    // sprite, and their tens digit picks the grade label; for example 123 gives
                    // material 23, grade 2.
                    int it_MaterialSort = it_AttendanceSort % 100;

                    tf_AttendanceList.GetChild(i).GetComponent<Image>().sprite = Resources.Load(Params.getMaterialPath(it_MaterialSort), typeof(Sprite)) as Sprite;
                    if (it_MaterialSort / 10 == 0)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "일반 재료") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    } else if (it_MaterialSort / 10 == 1)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고급 재료") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    } else if (it_MaterialSort / 10 == 2)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "희귀 재료") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    } else if (it_MaterialSort / 10 == 3)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고대 재료") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    }
                }
                else if (it_AttendanceSort / 100 == 2)
                {
                    // Codes 200 to 299 are weapons. The sprite path joins the two digits as text,
                    // so 205 loads Images/UIs/Weapon/05 with its leading zero kept. The tens digit
                    // selects the grade label.
                    int it_WeaponIdx = it_AttendanceSort % 100;

                    tf_AttendanceList.GetChild(i).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Weapon/" + (it_WeaponIdx / 10) + (it_WeaponIdx % 10), typeof(Sprite)) as Sprite;
                    if (it_WeaponIdx / 10 == 0)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "일반 무기") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    }
                    else if (it_WeaponIdx / 10 == 1)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고급 무기") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    }
                    else if (it_WeaponIdx / 10 == 2)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "희귀 무기") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    }
                    else if (it_WeaponIdx / 10 == 3)
                    {
                        tf_AttendanceList.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "고대 무기") + "\r\n" + it_Attendancecount + Language.getWord(Language.Scene.Main, "개");
                    }
                }

                // Days up to and including the claimed index are dimmed and get the Finish
                // trigger, and later days get Initial. An index of 2 marks days 0, 1 and 2.
                if (i <= it_UserAttendanceIdx)
                {
                    tf_AttendanceList.GetChild(i).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
                    tf_AttendanceList.GetChild(i).GetChild(1).GetComponent<Animator>().SetTrigger("Finish");
                }
                else
                {
                    tf_AttendanceList.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1);
                    tf_AttendanceList.GetChild(i).GetChild(1).GetComponent<Animator>().SetTrigger("Initial");
                }
            }

            // Clears the transport data so the same attendance popup does not show again when the
            // lobby reloads.
            SceneTransport.Initialize();
        }

        if(PlayerPrefs.HasKey("st_PushData"))
        {
            // A stored push message as JSON, with "notification" title and body and a "data"
            // object whose it_PushSort selects the handling below.
            JObject jo_PushData = JObject.Parse(PlayerPrefs.GetString("st_PushData"));
            // Push popups are skipped at devilking rank 0. The key is still deleted below unless
            // the sort is 1.
            if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank != 0)
            {
                GameObject go_Push = Instantiate(Resources.Load("Prefabs/UIs/Push")) as GameObject;
                // Sort -1 is a social push. Confirming clears SceneTransport, stores the Friend
                // scene's starting tab from st_Sort (FriendRequest, FriendAccept or
                // CooperationRequest), then loads the Friend scene.
                if ((int)jo_PushData["data"]["it_PushSort"] == -1)
                {
                    go_Push.GetComponent<PushControl>().setData(GameObject.Find("UI").transform, -1, (string)jo_PushData["notification"]["title"], (string)jo_PushData["notification"]["body"] + Language.getWord(Language.Scene.Main, "\r\n확인하러 가실건가요?"), string.Empty, string.Empty, string.Empty, string.Empty);
                    go_Push.GetComponent<PushControl>().setOnClickAction(delegate {
                        SceneTransport.Initialize();
                        if((string)jo_PushData["data"]["st_Sort"] == "FriendRequest")
                        {
                            SceneTransport.setString("st_Start", "FriendReceiveList");
                        } else if((string)jo_PushData["data"]["st_Sort"] == "FriendAccept")
                        {
                            SceneTransport.setString("st_Start", "FriendList");
                        } else if((string)jo_PushData["data"]["st_Sort"] == "CooperationRequest")
                        {
                            SceneTransport.setString("st_Start", "CooperationReceiveList");
                        }

                        SceneManager.LoadScene("Friend");
                    });

                } else
                {
                    // Other sorts pass sub-sort, count and start/finish times through to
                    // PushControl. Confirming reloads through the Loading scene only for sorts 2
                    // and 3.
                    go_Push.GetComponent<PushControl>().setData(GameObject.Find("UI").transform, (int)jo_PushData["data"]["it_PushSort"], (string)jo_PushData["notification"]["title"], (string)jo_PushData["notification"]["body"], (string)jo_PushData["data"]["st_PushSubSort"], (string)jo_PushData["data"]["st_PushSubCount"], (string)jo_PushData["data"]["dt_PushStartTime"], (string)jo_PushData["data"]["dt_PushFinishTime"]);
                    go_Push.GetComponent<PushControl>().setOnClickAction(delegate {
                        if ((int)jo_PushData["data"]["it_PushSort"] == 2 || (int)jo_PushData["data"]["it_PushSort"] == 3)
                        {
                            SceneManager.LoadScene("Loading");
                        }
                    });
                }
            }

            // Sort 1 keeps its key. setEventList shows the event and refresh badges while the key
            // exists, and a successful EventList response deletes it.
            if ((int)jo_PushData["data"]["it_PushSort"] != 1)
            {
                PlayerPrefs.DeleteKey("st_PushData");
            }
        }

        // it_DevilGoldBuying set to 1 marks a purchase that did not finish. Confirming opens the
        // shop with OnClickChange already applied, and only closing the popup deletes the flag.
        if(PlayerPrefs.HasKey("it_DevilGoldBuying") && PlayerPrefs.GetInt("it_DevilGoldBuying") == 1)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "결제 미완료"), Language.getWord(Language.Scene.Main, "결제가 정상적으로 완료되지 않았나요?\r\n결제 내역을 재확인 할까요?"), Language.getWord(Language.Scene.Main, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                GameObject go_Shop = Instantiate(oj_Shop, rt_Background) as GameObject;
                go_Shop.GetComponent<ShopControl>().OnClickChange();
                go_Shop.GetComponent<ShopControl>().setOnShopItemChange(delegate {
                    tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
                    tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                    tx_FatigueRecovery.text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);
                });
            });
            go_Popup.GetComponent<PopupControl>().setOnClickClose(delegate {
                PlayerPrefs.DeleteKey("it_DevilGoldBuying");
            });
        }
    }

    /// <summary>
    /// Recomputes every badge from SaveData notification data and the current time. Start calls it,
    /// and so do the EventItemReceive, CardSelect_v5 and CouponUse responses.
    /// </summary>
    public void setNotif()
    {
        // Profile count adds three parts. A pending skill adds 1, each entry of the
        // comma-separated medal list adds 1, and pending achievements add 1. For example, a
        // pending skill with medals "3,7" and no achievements gives 3.
        it_NotifProfileNum = (saveData.getNotifData().it_NotifDevilkingSkillIdx == -1 ? 0 : 1) + (saveData.getNotifData().st_NotifDevilkingMedalIdxList == string.Empty ? 0 : saveData.getNotifData().st_NotifDevilkingMedalIdxList.Split(',').Length) + (Params.isAchieveNotif(saveData.getUserData().st_UserAchieveList) ? 1 : 0);
        // Character count adds reinforce, refresh and present counts, plus 1 when a buff is ready
        // (CheckChrBuff) and 1 when there are new weapons.
        it_NotifChrNum = (saveData.getNotifData().it_NotifChrReinforceCount) + (saveData.getNotifData().it_NotifChrRefreshCount) + (saveData.getNotifData().it_NotifChrPresentCount) + (CheckChrBuff() ? 1 : 0) + (saveData.getNotifData().st_NotifWeaponList == string.Empty ? 0 : 1);
        it_NotifShopNum = saveData.getNotifData().st_NotifShopIdxList == string.Empty ? 0 : saveData.getNotifData().st_NotifShopIdxList.Split(',').Length;
        it_NotifComNum = (saveData.getNotifData().it_NotifComBoostCount) + (CheckComInsentive() ? 1 : 0);
        // Friend count is at most 3: one for each non-empty list among cooperation requests,
        // friend requests and friends.
        it_NotifFriendNum = (saveData.getNotifData().st_NotifComCooperationReqList == string.Empty ? 0 : 1) + (saveData.getNotifData().st_NotifFriendReqList == string.Empty ? 0 : 1) + (saveData.getNotifData().st_NotifFriendList == string.Empty ? 0 : 1);
        it_NotifFatigueRecoveryNum = saveData.getNotifData().it_NotifFatigueRecoveryCount;

        DateTime dt_WeekBegin;
        // The ranking week starts Wednesday 04:00. Before that moment, the start goes back to the
        // previous week's Wednesday. Sunday gives 3 − 0 − 7 = −4 days, and Thursday gives 3 − 4 =
        // −1 day.
        if ((int)Util.NowTime().DayOfWeek < (int)DayOfWeek.Wednesday || Util.NowTime().DayOfWeek == DayOfWeek.Wednesday && Util.NowTime().Hour < 4)
        {
            dt_WeekBegin = Util.NowTime().Date.AddDays((int)DayOfWeek.Wednesday - (int)Util.NowTime().DayOfWeek - 7).AddHours(4);
        } else
        {
            dt_WeekBegin = Util.NowTime().Date.AddDays((int)DayOfWeek.Wednesday - (int)Util.NowTime().DayOfWeek).AddHours(4);
        }
        // The ranking badge shows while the last reward time is earlier than this week's start.
        it_NotifRankingNum = Util.getParsedDate(saveData.getNotifData().dt_NotifRankingReward) < dt_WeekBegin ? 1 : 0;
        // Prepare-to-go count is the number of entries in the comma list of full companies.
        it_NotifPrepareToGo = saveData.getNotifData().st_NotifComFullIdxList == string.Empty ? 0 : saveData.getNotifData().st_NotifComFullIdxList.Split(',').Length;

        setNotifNum(go_NotifProfile, it_NotifProfileNum);
        setNotifNum(go_NotifChr, it_NotifChrNum);
        setNotifNum(go_NotifShop, it_NotifShopNum);
        setNotifNum(go_NotifCom, it_NotifComNum);
        setNotifNum(go_NotifFriend, it_NotifFriendNum);
        setNotifNum(go_NotifFatigueRecovery, it_NotifFatigueRecoveryNum);
        setNotifNum(go_NotifRanking, it_NotifRankingNum);
        setNotifNum(go_NotifPrepareToGo, it_NotifPrepareToGo);

        // The loop only checks whether dt_UserCardTime is at least six hours old. For example, a
        // card time of 00:00 makes cards ready from 06:00.
        DateTime dt_CardTime = Util.getParsedDate(saveData.getUserData().dt_UserCardTime);
        bool bl_Ready = false;
        for (DateTime dt_Now = Util.NowTime(); dt_CardTime + new TimeSpan(6, 0, 0) <= dt_Now; dt_CardTime += new TimeSpan(6, 0, 0))
        {
            bl_Ready = true;
        }

        if (bl_Ready)
        {
            go_NotifCard.SetActive(true);


        } else
        {
            // Even inside the current window, the badge stays on until three cards have been
            // picked.
            if (saveData.getUserData().ja_UserCardList.Length < 3)
            {
                go_NotifCard.SetActive(true);
            } else
            {
                go_NotifCard.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the Asmodeus quiz starting at it_Index. It skips entries whose localized text is
    /// empty, wrapping at the end of DialogControl.st_AsmodeusQuizList, and passes the found index
    /// to the dialog.
    /// </summary>
    void Asmodeus(int it_Index)
    {
        while(Language.getWord(Language.Scene.Dialog, DialogControl.st_AsmodeusQuizList[it_Index]) == string.Empty)
        {
            it_Index++;
            if (it_Index >= DialogControl.st_AsmodeusQuizList.Length)
            {
                it_Index = 0;
            }
        }

        GameObject go_Dialog = Instantiate(Resources.Load("Prefabs/UIs/Dialog")) as GameObject;
        go_Dialog.GetComponent<DialogControl>().setQuizIdx(it_Index);
        go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.AsmodeusQuiz, false, 0, delegate {
            // Each closed quiz chains the next index, wrapping to 0 after the last entry.
            Asmodeus((it_Index + 1) % DialogControl.st_AsmodeusQuizList.Length);
        });
    }

    void OnDestroy()
    {
        // Unsubscribes so the shared helper does not call this handler after the scene's object is
        // destroyed.
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    /// <summary>
    /// One-second tick. It refreshes fatigue and buff state, resets daily missions on a day change,
    /// drives the card countdown, then waits one second and starts a new copy of itself by name.
    /// </summary>
    IEnumerator FatigueTime()
    {
        FatigueTimeChange();
        RuleTheWorldBuffTimeChange();
        // Updates only the counter. The Com badge itself changes the next time setNotif runs.
        it_NotifComNum = (saveData.getNotifData().it_NotifComBoostCount) + (CheckComInsentive() ? 1 : 0);
        // When the stored mission day is behind the KoreaNowTime day, setDailyMission clears the
        // counters and stores a new timestamp.
        DateTime dt_UserDailyMissionTime = Util.getParsedKoreaDate(saveData.getUserData().dt_UserDailyMissionTime);
        if (dt_UserDailyMissionTime.Year < Util.KoreaNowTime().Year || dt_UserDailyMissionTime.DayOfYear < Util.KoreaNowTime().DayOfYear)
        {
            setDailyMission();
        }


        // Moves the card time forward in six-hour steps until it passes now. If no step was
        // needed, cards are still current and the countdown below shows the time left.
        DateTime dt_UserCardTime = Util.getParsedDate(saveData.getUserData().dt_UserCardTime);
        bool bl_Refresh = false;
        DateTime dt_Now = Util.NowTime();
        int it_Count = 0;
        while (dt_UserCardTime + new TimeSpan(6, 0, 0) <= dt_Now)
        {
            it_Count++;
            bl_Refresh = true;
            dt_UserCardTime += new TimeSpan(6, 0, 0);
        }


        // Not yet ready: the countdown targets the stored time plus six hours. A card time of
        // 10:00 checked at 14:30 counts down to 16:00.
        if (!bl_Refresh)
        {
            dt_UserCardTime += new TimeSpan(6, 0, 0);
            go_DailyCard.transform.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "다음 럭키카드 까지 남은 시간 : ") + Util.getRemainTime(dt_UserCardTime);
        } else if (bl_Refresh && !bl_CardRefresh)
        {
            // The first elapsed window in this scene starts the clear animation. bl_CardRefresh
            // keeps later ticks from starting it again.
            bl_CardRefresh = true;
            StartCoroutine("CardRefresh");
        }

        // On a new KoreaNowTime calendar day the paid-refresh count goes back to 0 locally, and
        // the cost label shows the base price of 500.
        if (Util.KoreaNowTime().Year != Util.getParsedKoreaDate(saveData.getUserData().dt_UserCardTime).Year || Util.KoreaNowTime().DayOfYear != Util.getParsedKoreaDate(saveData.getUserData().dt_UserCardTime).DayOfYear)
        {
            saveData.getUserData().it_UserCardMoneyCount = 0;
            tx_CardRefreshMoney.text = Language.getWord(Language.Scene.Main, "재산 500만");
        }

        yield return new WaitForSeconds(1);

        StartCoroutine("FatigueTime");
    }

    /// <summary>
    /// Clears the card panel for a new window. If the panel is open it plays the Refresh trigger,
    /// waits a third of a second, then empties all six slots and swaps the footer to the refresh
    /// group. The card badge is turned on in every case.
    /// </summary>
    IEnumerator CardRefresh()
    {
        if (go_DailyCard.activeSelf)
        {
            go_DailyCard.GetComponent<Animator>().SetTrigger("Refresh");

            yield return new WaitForSeconds(0.33333333f);

            for (int i = 0; i < 6; i++)
            {
                go_DailyCard.transform.GetChild(i).GetComponent<CardControl>().setData(null);
            }
            go_DailyCard.transform.GetChild(7).GetChild(1).gameObject.SetActive(true);
            go_DailyCard.transform.GetChild(7).GetChild(0).gameObject.SetActive(false);
        }

        go_NotifCard.SetActive(true);
    }

    /// <summary>
    /// Fatigue drops by 10 for each full six minutes (360000 ms) since dt_UserFatigueTime. Only the
    /// labels and it_NowUserFatigue change; the stored fatigue value is left as it is.
    /// </summary>
    void FatigueTimeChange()
    {
        int it_UserFatigue = saveData.getUserData().it_UserFatigue;
        int it_Diff = 0;

        if (it_UserFatigue != 0)
        {
            DateTime dt_UserFatigueTime = Util.getParsedDate(saveData.getUserData().dt_UserFatigueTime);
            // Whole periods only. A stored 50 with 20 minutes elapsed gives 3 periods, so 30 is
            // removed and 20 is left.
            it_Diff = ((int)((Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds / 360000)) * 10;

            it_UserFatigue -= it_Diff;

            if (it_UserFatigue <= 0)
            {
                it_UserFatigue = 0;
                tx_FatigueTime.text = string.Empty;
                im_Fatigue.fillAmount = 0;
                tx_Fatigue.text = Language.getWord(Language.Scene.Main, "피로도") + " 0/100";
            } else
            {
                // Time until the next drop. With 20 minutes elapsed, 1200000 % 360000 = 120000 ms
                // have passed in the current period, leaving 240000 ms, shown as 4 min 0 s. Under
                // a minute, only seconds are shown.
                int it_UserFatigueTime = (int)(360000 - (Util.NowTime() - dt_UserFatigueTime).TotalMilliseconds % 360000);

                tx_FatigueTime.text = it_UserFatigueTime > 60000 ? (it_UserFatigueTime / 1000 / 60 + Language.getWord(Language.Scene.Main, "분") + " " + (it_UserFatigueTime / 1000 % 60) + Language.getWord(Language.Scene.Main, "초")) : (it_UserFatigueTime / 1000) + Language.getWord(Language.Scene.Main, "초");
                im_Fatigue.fillAmount = (float)it_UserFatigue / 100;
                tx_Fatigue.text = Language.getWord(Language.Scene.Main, "피로도") + " " + it_UserFatigue + "/100";
                it_NowUserFatigue = it_UserFatigue;
            }
        } else
        {
            it_UserFatigue = 0;
            tx_FatigueTime.text = string.Empty;
            im_Fatigue.fillAmount = 0;
            tx_Fatigue.text = Language.getWord(Language.Scene.Main, "피로도") + " 0/100";
            it_NowUserFatigue = it_UserFatigue;
        }
    }

    /// <summary>
    /// Sets the conqueror-buff button's visibility, enabled state and countdown. It runs every
    /// second from FatigueTime and after each RuleTheWorldBoost_v2 response.
    /// </summary>
    void RuleTheWorldBuffTimeChange()
    {
        go_RuleTheWorldBuff.SetActive(saveData.getUserData().it_PreUserRank == 1);

        DateTime dt_Now = Util.NowTime();
        bool bl_Enable = false;

        // A null buff time means the buff was never used, so it counts as available.
        if(saveData.getUserData().dt_RuleTheWorldBuffTime == null)
        {
            bl_Enable = true;
        } else
        {
            DateTime dt_RuleTheWorldBuffTime = Util.getParsedDate(saveData.getUserData().dt_RuleTheWorldBuffTime);

            // A use on an earlier date makes the buff available again.
            if (dt_RuleTheWorldBuffTime.Year < dt_Now.Year || dt_RuleTheWorldBuffTime.DayOfYear < dt_Now.DayOfYear)
            {
                bl_Enable = true;
            }
            else
            {
                DateTime dt_EnableTime = Util.NowTime().Date.AddDays(1).AddHours(8);
                go_RuleTheWorldBuff.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "버프 사용 가능까지\r\n남은 시간 ") + Util.getRemainTime(dt_EnableTime);
            }
        }

        // Even when available, the button is on only from 05:00 to 22:59 local time (hour greater
        // than 4 and less than 23).
        if (dt_Now.Hour > 4 && dt_Now.Hour < 23 && bl_Enable)
        {
            go_RuleTheWorldBuff.GetComponent<Animator>().SetTrigger("On");
            go_RuleTheWorldBuff.GetComponent<Button>().interactable = true;
        } else
        {
            go_RuleTheWorldBuff.GetComponent<Animator>().SetTrigger("Off");
            go_RuleTheWorldBuff.GetComponent<Button>().interactable = false;

            // When disabled, the countdown targets the next 08:00: today's if it is before 08:00,
            // otherwise tomorrow's. At 23:30 it points to 08:00 the next day.
            DateTime dt_EnableTime = Util.NowTime();
            if (dt_EnableTime.Hour < 8)
            {
                dt_EnableTime = dt_EnableTime.Date.AddHours(8);
            } else
            {
                dt_EnableTime = dt_EnableTime.Date.AddDays(1).AddHours(8);
            }

            go_RuleTheWorldBuff.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "버프 사용 가능까지\r\n남은 시간 ") + Util.getRemainTime(dt_EnableTime);
        }
    }

    /// <summary>
    /// True if any company in positions 0–6 was refreshed at least 30 minutes ago. A refresh at
    /// 10:00 counts from 10:30. Stops at the first match.
    /// </summary>
    bool CheckComInsentive()
    {
        bool bl_Insentive = false;

        for(int i = 0; i < 7; i++)
        {
            if (saveData.hasComDataByComPos(i))
            {
                SaveData.ComData comData = saveData.getComDataByComPos(i);
                DateTime dt_Refesh = Util.getParsedDate(comData.dt_ComRefreshTime);
                if(dt_Refesh + TimeSpan.FromMinutes(30) <= Util.NowTime())
                {
                    bl_Insentive = true;
                    break;
                }
            }
        }

        return bl_Insentive;
    }

    /// <summary>
    /// True if any active character's buff time is at least 30 minutes old. The loop casts 0 up to
    /// the enum's name count to ChrSort, so it covers every character only if ChrSort values run
    /// from 0 without gaps.
    /// </summary>
    bool CheckChrBuff()
    {
        bool bl_Buff = false;

        for (int i = 0; i < Enum.GetNames(typeof(Params.ChrSort)).Length; i++)
        {
            if (saveData.hasUserChrDataByChrIdx((Params.ChrSort)i))
            {
                SaveData.UserChrData userChrData = saveData.getUserChrDataByChrIdx((Params.ChrSort)i);
                if(userChrData.it_UserChrActive == 1)
                {
                    DateTime dt_Buff = Util.getParsedDate(userChrData.dt_UserChrBuffTime);
                    if(dt_Buff + TimeSpan.FromMinutes(30) <= Util.NowTime())
                    {
                        bl_Buff = true;
                        break;
                    }
                }
            }
        }

        return bl_Buff;
    }

    void Update()
    {

    }

    /// <summary>
    /// Closes the rank notice with its Finish animation and pops the top back-key close.
    /// </summary>
    public void OnClickRankClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        go_Rank.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// Shows the chapter banner with the given title and subtitle. It is built once under tf_UI,
    /// and its Button is wired to OnCLickMission.
    /// </summary>
    public void MissionStart(string st_MissionCapter, string st_Mssion)
    {
        if (go_Mission == null)
        {
            go_Mission = Instantiate(Resources.Load("Prefabs/UIs/Mission"), tf_UI) as GameObject;
            go_Mission.GetComponent<Button>().onClick.AddListener(delegate
            {
                OnCLickMission();
            });

            Language.changeWords(Language.Scene.Main, go_Mission.transform);
        }

        go_Mission.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = st_MissionCapter;
        go_Mission.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = st_Mssion;

        go_Mission.SetActive(true);
        audioControl.SubPlayEffectSound(Params.AudioClip.LevelUp);
    }

    /// <summary>
    /// Asks for confirmation before using the conqueror buff. Confirming posts
    /// RuleTheWorldBoost_v2, and that response handler shows the result and refreshes the button.
    /// </summary>
    public void OnClickRuleTheWorldBoost()
    {
        audioControl.PlayButtonClick();

        pp_Quit = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        pp_Quit.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "정복자 버프"), Language.getWord(Language.Scene.Main, "지금부터 1시간 동안 모든 마왕에게\r\n정복자 버프를 사용하시겠습니까?\r\n\r\n하루에 한번 8시부터 23시 사이에 사용 가능"), Language.getWord(Language.Scene.Main, "네~!!"));
        pp_Quit.GetComponent<PopupControl>().setOnClickAction(delegate {
            WWWForm wwwForm = new WWWForm();
            wwwHelper.post("RuleTheWorldBoost_v2", null, true, wwwForm);
        });
    }

    /// <summary>
    /// Runs when the chapter banner is tapped. It repeats Start's rank, EXE and watch tests to pick
    /// the next tutorial action. The conditions must stay in step with Start's branches, or a
    /// banner leads nowhere.
    /// </summary>
    public void OnCLickMission()
    {
        audioControl.PlayButtonClick();
        go_Mission.GetComponent<Animator>().SetTrigger("Finish");

        if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserData().it_UserTutorialWatch == 1)
        {
            go_Block.SetActive(true);
            go_Chr.transform.SetParent(go_Block.transform);
        } else if(saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 2)
        {
            go_Block.SetActive(true);
            go_Com.transform.SetParent(go_Block.transform);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 && saveData.getUserData().it_UserTutorialWatch == 3)
        {
            go_Block.SetActive(true);
            go_Chr.transform.SetParent(go_Block.transform);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600 && saveData.getUserData().it_UserTutorialWatch == 6)
        {
            go_Block.SetActive(true);
            go_Chr.transform.SetParent(go_Block.transform);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 9)
        {
            go_Block.SetActive(true);
            go_PrepareToPVE.transform.SetParent(go_Block.transform);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 10)
        {
            // Watch steps 10, 11, 13 and 14 report themselves from here instead of from a dialog
            // callback. Step 10 also highlights the Profile button.
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_UserTutorialWatch", 10);
            wwwHelper.post("TutorialWatch", null, true, wwwForm);

            go_Block.SetActive(true);
            go_Profile.transform.SetParent(go_Block.transform);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100 && saveData.getUserData().it_UserTutorialWatch == 11)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_UserTutorialWatch", 11);
            wwwHelper.post("TutorialWatch", null, true, wwwForm);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300 && saveData.getUserData().it_UserTutorialWatch == 13)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_UserTutorialWatch", 13);
            wwwHelper.post("TutorialWatch", null, true, wwwForm);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0 && saveData.getUserData().it_UserTutorialWatch == 14)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_UserTutorialWatch", 14);
            wwwHelper.post("TutorialWatch", null, true, wwwForm);
        }
        else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 800 && saveData.getUserData().it_UserTutorialWatch == 15)
        {
            go_Block.SetActive(true);
            go_Com.transform.SetParent(go_Block.transform);
        }
    }

    public void OnClickDailyMission()
    {
        audioControl.PlayButtonClick();
        // Panel pattern used from here on: opening pushes a close action with AddClose, and the
        // close button pops it with RemoveLastClose before playing Finish. Keeping the pairs
        // matched keeps the back key closing the right panel.
        BackKeyControl.AddClose(delegate {
            DailyMissionClose();
        });

        go_DailyMission.SetActive(true);
        // Recomputed on open so the rows and reward slots reflect counters changed elsewhere and
        // any day reset.
        setDailyMission();
    }

    public void OnClickDailyMissionClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        DailyMissionClose();
    }

    public void DailyMissionClose()
    {
        go_DailyMission.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// The server decides which rewards are claimable. The DailyMission response branch shows the
    /// result or a shortfall message.
    /// </summary>
    public void OnClickDailyMissionGet()
    {
        audioControl.PlayButtonClick();

        wwwHelper.post("DailyMission", null, true, null);
    }

    public void OnClickTerms()
    {
        audioControl.PlayButtonClick();
        // Opens the terms page in the system browser.
        Application.OpenURL("https://docs.example/terms");
    }

    public void OnClickInfo()
    {
        audioControl.PlayButtonClick();
        Application.OpenURL("https://docs.example/info");
    }

    public void OnClickFacebook()
    {
        audioControl.PlayButtonClick();
        // Opens the official social page in the system browser.
        Application.OpenURL("https://social.example/official");
    }

    public void OnClickNaverCafe()
    {
        audioControl.PlayButtonClick();
        // Opens the official community page in the system browser.
        Application.OpenURL("https://cafe.example/official");
    }

    public void OnClickTimeZoneChange()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            TimeZoneChangeClose();
        });

        // Starts the picker at the saved time zone. If the zone is missing from
        // Params.it_TimeZoneList, the previous index is kept, which is 0 on first use.
        for (int i = 0; i < Params.it_TimeZoneList.Length; i++)
        {
            if(Params.it_TimeZoneList[i] == saveData.getUserData().it_UserTimeZone)
            {
                it_TimeZoneIdx = i;
                break;
            }
        }

        it_AreaIdx = saveData.getUserData().it_UserArea;

        // List values are quarter hours: value / 4 gives the hours, and value % 4 × 15 gives the
        // minutes as an absolute value, zero-padded below 10. For example, 36 becomes "UTC +9:00",
        // 22 becomes "UTC +5:30" and −14 becomes "UTC -3:30".
        tx_TimeZone.text = "UTC " + (Params.it_TimeZoneList[it_TimeZoneIdx] >= 0 ? "+" : string.Empty) + Params.it_TimeZoneList[it_TimeZoneIdx] / 4 + ":" + (Math.Abs(Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15) < 10 ? "0" + Math.Abs((Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15)) : string.Empty + Math.Abs((Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15)));
        tx_Area.text = Language.getWord(Language.Scene.Main, st_AreaList[it_AreaIdx]);

        go_TimeZoneChange.SetActive(true);
    }

    public void OnClickTimeZoneChangeClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        TimeZoneChangeClose();
    }

    public void TimeZoneChangeClose()
    {
        go_TimeZoneChange.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickTimeZoneLeft()
    {
        audioControl.PlayButtonClick();
        // Both arrows wrap around the list.
        it_TimeZoneIdx--;
        if(it_TimeZoneIdx < 0)
        {
            it_TimeZoneIdx = Params.it_TimeZoneList.Length - 1;
        }

        tx_TimeZone.text = "UTC " + (Params.it_TimeZoneList[it_TimeZoneIdx] >= 0 ? "+" : string.Empty) + Params.it_TimeZoneList[it_TimeZoneIdx] / 4 + ":" + (Math.Abs(Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15) < 10 ? "0" + Math.Abs((Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15)) : string.Empty + Math.Abs((Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15)));
    }

    public void OnClickTimeZoneRight()
    {
        audioControl.PlayButtonClick();
        it_TimeZoneIdx++;
        if (it_TimeZoneIdx >= Params.it_TimeZoneList.Length)
        {
            it_TimeZoneIdx = 0;
        }

        tx_TimeZone.text = "UTC " + (Params.it_TimeZoneList[it_TimeZoneIdx] >= 0 ? "+" : string.Empty) + Params.it_TimeZoneList[it_TimeZoneIdx] / 4 + ":" + (Math.Abs(Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15) < 10 ? "0" + Math.Abs((Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15)) : string.Empty + Math.Abs((Params.it_TimeZoneList[it_TimeZoneIdx] % 4 * 15)));
    }

    public void OnClickAreaLeft()
    {
        audioControl.PlayButtonClick();
        it_AreaIdx--;
        if(it_AreaIdx < 0)
        {
            it_AreaIdx = st_AreaList.Length - 1;
        }

        tx_Area.text = Language.getWord(Language.Scene.Main, st_AreaList[it_AreaIdx]);
    }

    public void OnClickAreaRight()
    {
        audioControl.PlayButtonClick();
        it_AreaIdx++;
        if(it_AreaIdx >= st_AreaList.Length)
        {
            it_AreaIdx = 0;
        }

        tx_Area.text = Language.getWord(Language.Scene.Main, st_AreaList[it_AreaIdx]);
    }

    public void OnClickTimeZoneConfirm()
    {
        audioControl.PlayButtonClick();

        // Posts only when the area or time zone changed. Without a change, the panel closes and
        // pops its back-key entry instead.
        if (it_AreaIdx != saveData.getUserData().it_UserArea || Params.it_TimeZoneList[it_TimeZoneIdx] != saveData.getUserData().it_UserTimeZone)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_NewTimeZone", Params.it_TimeZoneList[it_TimeZoneIdx]);
            wwwForm.AddField("it_NewArea", it_AreaIdx);
            wwwHelper.post("TimeZoneChange", null, true, wwwForm);
        } else
        {
            BackKeyControl.RemoveLastClose();

            TimeZoneChangeClose();
        }
    }

    /// <summary>
    /// Resets push topic subscriptions to match the saved area and zone. It unsubscribes from every
    /// other Area{area}_{zone} combination, then subscribes to the current one; area 1 with zone 36
    /// gives "/topics/Area1_36".
    /// </summary>
    public void OnClickCheckPush()
    {
        for (int i = 0; i < Language.it_AreaCount; i++)
        {
            for (int j = 0; j < Params.it_TimeZoneList.Length; j++)
            {
                if (i != SaveData.Instance().getUserData().it_UserArea || Params.it_TimeZoneList[j] != SaveData.Instance().getUserData().it_UserTimeZone)
                {
                    Firebase.Messaging.FirebaseMessaging.Unsubscribe("/topics/Area" + i + "_" + Params.it_TimeZoneList[j]);
                }
            }
        }

        Firebase.Messaging.FirebaseMessaging.Subscribe("/topics/Area" + SaveData.Instance().getUserData().it_UserArea + "_" + SaveData.Instance().getUserData().it_UserTimeZone);

        GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "푸쉬 서버 확인"), Language.getWord(Language.Scene.Main, "완료!!"), Language.getWord(Language.Scene.Main, "확인"));
    }

    /// <summary>
    /// Resets counters on a new day, then redraws the mission rows, overall gauge, reward slots,
    /// get button and badge from SaveData.
    /// </summary>
    public void setDailyMission()
    {
        DateTime dt_UserDailyMissionTime = Util.getParsedKoreaDate(saveData.getUserData().dt_UserDailyMissionTime);
        // A new KoreaNowTime day clears all five counters and the claimed index (-1 means none
        // claimed). It stores the current UTC time as the new mission timestamp.
        if (dt_UserDailyMissionTime.Year < Util.KoreaNowTime().Year || dt_UserDailyMissionTime.DayOfYear < Util.KoreaNowTime().DayOfYear)
        {
            saveData.getUserData().it_UserDailyMissionRun = 0;
            saveData.getUserData().it_UserDailyMissionCombo = 0;
            saveData.getUserData().it_UserDailyMissionPVE = 0;
            saveData.getUserData().it_UserDailyMissionRuleTheWorld = 0;
            saveData.getUserData().it_UserDailyMissionInsentive = 0;

            saveData.getUserData().it_UserDailyMissionIdx = -1;
            saveData.getUserData().dt_UserDailyMissionTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        }

        // Each row's fill is progress divided by its target. Run 15 fills row 0 completely and row
        // 1 to half.
        tf_MissionList[0].GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserData().it_UserDailyMissionRun / 10;
        tf_MissionList[0].GetChild(1).GetChild(1).GetComponent<Text>().text = saveData.getUserData().it_UserDailyMissionRun + " / 10";
        tf_MissionList[1].GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserData().it_UserDailyMissionRun / 30;
        tf_MissionList[1].GetChild(1).GetChild(1).GetComponent<Text>().text = saveData.getUserData().it_UserDailyMissionRun + " / 30";
        tf_MissionList[2].GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserData().it_UserDailyMissionCombo / 10;
        tf_MissionList[2].GetChild(1).GetChild(1).GetComponent<Text>().text = saveData.getUserData().it_UserDailyMissionCombo + " / 10";
        tf_MissionList[3].GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserData().it_UserDailyMissionCombo / 25;
        tf_MissionList[3].GetChild(1).GetChild(1).GetComponent<Text>().text = saveData.getUserData().it_UserDailyMissionCombo + " / 25";
        tf_MissionList[4].GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserData().it_UserDailyMissionPVE / 5;
        tf_MissionList[4].GetChild(1).GetChild(1).GetComponent<Text>().text = saveData.getUserData().it_UserDailyMissionPVE + " / 5";
        // The RuleTheWorld row uses its counter directly as the fill, so 0 is empty and 1 or more
        // is full.
        tf_MissionList[5].GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = saveData.getUserData().it_UserDailyMissionRuleTheWorld;
        tf_MissionList[5].GetChild(1).GetChild(1).GetComponent<Text>().text = saveData.getUserData().it_UserDailyMissionRuleTheWorld + " / 1";
        tf_MissionList[6].GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)saveData.getUserData().it_UserDailyMissionInsentive / 10;
        tf_MissionList[6].GetChild(1).GetChild(1).GetComponent<Text>().text = saveData.getUserData().it_UserDailyMissionInsentive + " / 10";

        // Starts at -1, so after the checks it equals completed missions minus 1. That matches the
        // zero-based slot index of the highest unlocked reward.
        int it_MissionSuccess = -1;
        if (saveData.getUserData().it_UserDailyMissionRun >= 10)
        {
            it_MissionSuccess++;
        }
        if (saveData.getUserData().it_UserDailyMissionRun >= 30)
        {
            it_MissionSuccess++;
        }
        if (saveData.getUserData().it_UserDailyMissionCombo >= 10)
        {
            it_MissionSuccess++;
        }
        if (saveData.getUserData().it_UserDailyMissionCombo >= 25)
        {
            it_MissionSuccess++;
        }
        if (saveData.getUserData().it_UserDailyMissionPVE >= 5)
        {
            it_MissionSuccess++;
        }
        if (saveData.getUserData().it_UserDailyMissionRuleTheWorld >= 1)
        {
            it_MissionSuccess++;
        }
        if (saveData.getUserData().it_UserDailyMissionInsentive >= 10)
        {
            it_MissionSuccess++;
        }
        // The gauge shows completed missions out of seven. For example, run 12 and combo 26
        // complete three missions and fill 3/7.
        im_DailyMissionGage.fillAmount = (it_MissionSuccess + 1) / 7f;

        bool bl_GetNotif = false;
        // Slots with index at most the claimed index show their claimed marker. Slots between the
        // claimed index and the success index are lit and enable the get button. With index 0 and
        // success 2, slots 1 and 2 are lit.
        for (int i = 0; i < tf_UserMissionList.Length; i++)
        {
            tf_UserMissionList[i].GetChild(1).gameObject.SetActive(i <= saveData.getUserData().it_UserDailyMissionIdx);
            if (i <= it_MissionSuccess && i > saveData.getUserData().it_UserDailyMissionIdx)
            {
                tf_UserMissionList[i].GetComponent<Image>().color = new Color(1, 1, 1);
                bl_GetNotif = true;
            }
            else
            {
                tf_UserMissionList[i].GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
            }
        }
        bt_DailyMissionGet.interactable = bl_GetNotif;
        go_NotifDailyMission.SetActive(it_MissionSuccess > saveData.getUserData().it_UserDailyMissionIdx);
    }

    public void OnClickAttendanceClose()
    {
        audioControl.PlayButtonClick();
        go_Attendance.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickSceneLoad(string st_SceneName)
    {
        audioControl.PlayButtonClick();

        // Some scenes are gated: Chr2 needs rank not 0, ComEdit needs rank -1 or at least 2, and
        // PrepareToAngelCom needs an active Asmodeus. Gated requests show a notice or popup
        // instead of loading.
        if (st_SceneName == "Chr2" && saveData.getUserDevilkingData().it_UserDevilkingRank == 0)
        {
            go_Rank.SetActive(true);
        } else if(st_SceneName == "ComEdit" && saveData.getUserDevilkingData().it_UserDevilkingRank != -1 && saveData.getUserDevilkingData().it_UserDevilkingRank < 2)
        {
            go_Rank.SetActive(true);
        } else if (st_SceneName == "PrepareToAngelCom" && (!saveData.hasUserChrDataByChrIdx(Params.ChrSort.Asmodeus) || saveData.hasUserChrDataByChrIdx(Params.ChrSort.Asmodeus) && saveData.getUserChrDataByChrIdx(Params.ChrSort.Asmodeus).it_UserChrActive != 1))
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "마왕군 부족"), Language.getWord(Language.Scene.Main, "아직 모든 마왕군들이 모이지 않았어요!\r\n(아스마다까지 영입해야 이용가능)"), Language.getWord(Language.Scene.Main, "확인"));
        } else
        {
            SceneManager.LoadScene(st_SceneName);
        }
    }

    public void OnClickAllAssetlList()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            AllAssetListClose();
        });

        // Built once under tf_UI; its close button calls OnClickAllAssetListClose. The values are
        // written fresh on every open.
        if (go_AllAssetList == null)
        {
            go_AllAssetList = Instantiate(Resources.Load("Prefabs/UIs/AllAsset"), tf_UI) as GameObject;
            go_AllAssetList.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
            {
                OnClickAllAssetListClose();
            });

            Language.changeWords(Language.Scene.Main, go_AllAssetList.transform);
        }

        go_AllAssetList.SetActive(true);

        go_AllAssetList.transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
        go_AllAssetList.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().it_UserDevilGold) + Language.getWord(Language.Scene.Main, "개");
        go_AllAssetList.transform.GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().it_UserSkinPiece) + Language.getWord(Language.Scene.Main, "개");
        go_AllAssetList.transform.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().it_UserReinforceProtect) + Language.getWord(Language.Scene.Main, "개");
        go_AllAssetList.transform.GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().it_UserTaxiTicket) + Language.getWord(Language.Scene.Main, "개");
        go_AllAssetList.transform.GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserShopCount(Params.ShopSort.TimeMachineTicket)) + Language.getWord(Language.Scene.Main, "개");
        // PVE tickets are shown as the sum of the user field and the shop count.
        go_AllAssetList.transform.GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().it_UserPVETicket + saveData.getUserShopCount(Params.ShopSort.PVETicket)) + Language.getWord(Language.Scene.Main, "개");
        go_AllAssetList.transform.GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().it_UserAngelEvidence) + Language.getWord(Language.Scene.Main, "개");

        // Materials are a 4×4 grid starting at child 10, row i and column j going to child 10 +
        // i×4 + j. For example, i=2, j=3 is child 21.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                go_AllAssetList.transform.GetChild(0).GetChild(10 + i * 4 + j).GetChild(0).GetComponent<Text>().text = Util.getUnitNumber(saveData.getUserData().ja_UserMaterialList[i][j]) + Language.getWord(Language.Scene.Main, "개");
            }
        }
    }

    public void OnClickAllAssetListClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        AllAssetListClose();
    }

    public void AllAssetListClose()
    {
        go_AllAssetList.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickCapture()
    {
        audioControl.PlayButtonClick();

        // Hides the capture button while a capture object exists. The close callback shows it
        // again.
        go_CaptureOn.SetActive(false);
        GameObject go_Capture = Instantiate(Resources.Load("Prefabs/UIs/Capture")) as GameObject;
        go_Capture.GetComponent<CaptureControl>().setOnClose(delegate {
            go_CaptureOn.SetActive(true);
        });
    }

    public void OnClickShop()
    {
        audioControl.PlayButtonClick();

        // Each call makes a new shop under rt_Background. The item-change callback refreshes the
        // money, devil gold and fatigue-recovery labels.
        GameObject go_Shop = Instantiate(oj_Shop) as GameObject;
        go_Shop.GetComponent<ShopControl>().setParent(rt_Background);
        go_Shop.GetComponent<ShopControl>().setOnShopItemChange(delegate {
            tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
            tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
            tx_FatigueRecovery.text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);
        });
    }

    public void OnClickSetup()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            SetupClose();
        });

        go_Setup.SetActive(true);
    }

    public void OnClickSetupClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        SetupClose();
    }

    public void SetupClose()
    {
        go_Setup.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickStory()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            StoryClose();
        });

        go_Story.SetActive(true);

        // Sets which story entries can be replayed. Entries 0–40 follow main progress, entries
        // 41–60 follow character stages, and entries from 61 on follow owned skins.
        for (int i = 0; i < go_Story.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).childCount; i++)
        {
            if (i < 41)
            {
                // The default unlocks every entry. Each known rank and EXE pair below lowers the
                // limit, and any other pair, such as rank -1, keeps everything unlocked.
                int it_Clear = go_Story.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).childCount - 1;

                if (saveData.getUserDevilkingData().it_UserDevilkingRank == 0 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
                {
                    it_Clear = 1;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
                {
                    it_Clear = 2;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
                {
                    it_Clear = 3;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
                {
                    it_Clear = 4;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 1 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
                {
                    it_Clear = 5;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
                {
                    it_Clear = 6;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
                {
                    it_Clear = 8;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
                {
                    it_Clear = 9;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
                {
                    it_Clear = 10;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
                {
                    it_Clear = 10;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500)
                {
                    it_Clear = 11;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
                {
                    // For example, rank 2 with EXE 600 unlocks entries 0 to 14.
                    it_Clear = 14;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 2 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
                {
                    it_Clear = 17;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
                {
                    it_Clear = 18;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
                {
                    it_Clear = 19;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
                {
                    it_Clear = 20;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
                {
                    it_Clear = 21;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
                {
                    it_Clear = 21;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500)
                {
                    it_Clear = 22;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
                {
                    it_Clear = 23;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
                {
                    it_Clear = 24;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
                {
                    it_Clear = 24;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
                {
                    it_Clear = 26;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
                {
                    it_Clear = 28;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
                {
                    it_Clear = 29;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
                {
                    it_Clear = 29;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500)
                {
                    it_Clear = 30;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
                {
                    it_Clear = 31;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 4 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
                {
                    it_Clear = 32;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0)
                {
                    it_Clear = 33;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 100)
                {
                    it_Clear = 34;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 200)
                {
                    it_Clear = 35;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 300)
                {
                    it_Clear = 36;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 400)
                {
                    it_Clear = 36;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 500)
                {
                    it_Clear = 37;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 600)
                {
                    it_Clear = 38;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 700)
                {
                    it_Clear = 39;
                } else if (saveData.getUserDevilkingData().it_UserDevilkingRank == 5 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 800)
                {
                    it_Clear = 40;
                }
                go_Story.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(i).GetChild(1).GetComponent<Button>().interactable = i <= it_Clear;
            } else if (i < 61)
            {
                // Character entries: the first branch whose index bound exceeds i and whose
                // character exists sets a base, and each set stage flag adds 1. Dracula with two
                // flags gives 42, unlocking entries up to 42. Without a matching character the
                // limit stays 0.
                int it_Clear = 0;
                if (i < 43 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.Dracula))
                {
                    it_Clear = 40;
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive1 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive2 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Dracula).it_UserChrActive3 == 1)
                    {
                        it_Clear++;
                    }
                }
                else if (i < 46 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.HumanFriend))
                {
                    it_Clear = 42;
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.HumanFriend).it_UserChrActive1 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.HumanFriend).it_UserChrActive2 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.HumanFriend).it_UserChrActive3 == 1)
                    {
                        it_Clear++;
                    }
                }
                else if (i < 49 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.Zombie))
                {
                    it_Clear = 45;
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Zombie).it_UserChrActive1 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Zombie).it_UserChrActive2 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Zombie).it_UserChrActive3 == 1)
                    {
                        it_Clear++;
                    }
                }
                else if (i < 52 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.Butler))
                {
                    it_Clear = 48;
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Butler).it_UserChrActive1 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Butler).it_UserChrActive2 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Butler).it_UserChrActive3 == 1)
                    {
                        it_Clear++;
                    }
                }
                else if (i < 55 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.Domperignon))
                {
                    it_Clear = 51;
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Domperignon).it_UserChrActive1 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Domperignon).it_UserChrActive2 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Domperignon).it_UserChrActive3 == 1)
                    {
                        it_Clear++;
                    }
                }
                else if (i < 58 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.Dragon))
                {
                    it_Clear = 54;
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Dragon).it_UserChrActive1 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Dragon).it_UserChrActive2 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Dragon).it_UserChrActive3 == 1)
                    {
                        it_Clear++;
                    }
                }
                else if (i < 61 && saveData.hasUserChrDataByChrIdx(Params.ChrSort.Asmodeus))
                {
                    it_Clear = 57;
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Asmodeus).it_UserChrActive1 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Asmodeus).it_UserChrActive2 == 1)
                    {
                        it_Clear++;
                    }
                    if (saveData.getUserChrDataByChrIdx(Params.ChrSort.Asmodeus).it_UserChrActive3 == 1)
                    {
                        it_Clear++;
                    }
                }
                go_Story.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(i).GetChild(1).GetComponent<Button>().interactable = i <= it_Clear;
            } else
            {
                // Entries 61–66 unlock only when the listed character and skin pair is owned,
                // checked through isExistSkin.
                bool bl_Clear = false;
                if(i == 61 && saveData.isExistSkin(-1, 10))
                {
                    bl_Clear = true;
                } else if (i == 62 && saveData.isExistSkin(0, 5))
                {
                    bl_Clear = true;
                } else if (i == 63 && saveData.isExistSkin(1, 2))
                {
                    bl_Clear = true;
                } else if (i == 64 && saveData.isExistSkin(2, 2))
                {
                    bl_Clear = true;
                } else if (i == 65 && saveData.isExistSkin(3, 2))
                {
                    bl_Clear = true;
                } else if (i == 66 && saveData.isExistSkin(3, 3))
                {
                    bl_Clear = true;
                }
                go_Story.transform.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(i).GetChild(1).GetComponent<Button>().interactable = bl_Clear;
            }
        }
    }

    public void OnClickStoryClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        StoryClose();
    }

    public void StoryClose()
    {
        go_Story.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickQA()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            QAClose();
        });

        go_QA.SetActive(true);
    }

    public void OnClickQAClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        QAClose();
    }

    public void QAClose()
    {
        go_QA.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickCoupon()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            CouponClose();
        });

        go_Coupon.SetActive(true);
    }

    public void OnClickCouponClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        CouponClose();
    }

    public void CouponClose()
    {
        go_Coupon.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnCLickCouponUse()
    {
        audioControl.PlayButtonClick();
        // An empty coupon field shows a prompt instead of posting. CouponUse responses are handled
        // in OnHttpRequest.
        if(tx_CouponNum.text.Length == 0)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "쿠폰 사용하기"), Language.getWord(Language.Scene.Main, "쿠폰 번호를 입력해주세요!"), Language.getWord(Language.Scene.Main, "확인"));
        } else
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("st_CouponNum", tx_CouponNum.text);
            wwwHelper.post("CouponUse", null, true, wwwForm);
        }
    }

    public void OnClickSignOut()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            SignOutClose();
        });

        go_SignOut.SetActive(true);
    }

    public void OnClickSignOutClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        SignOutClose();
    }

    public void SignOutClose()
    {
        go_SignOut.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickSignOutConfirm()
    {
        audioControl.PlayButtonClick();
        // Both the devilking name and a reason are required before the final confirmation, which
        // posts SignOut with both values.
        if(tx_UserDevilkingName.text.Length == 0)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "게임 탈퇴"), Language.getWord(Language.Scene.Main, "마왕 이름을 입력해주세요!"), Language.getWord(Language.Scene.Main, "확인"));
        } else if(tx_SignOutReason.text.Length == 0)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "게임 탈퇴"), Language.getWord(Language.Scene.Main, "탈퇴 사유를 입력해주세요!"), Language.getWord(Language.Scene.Main, "확인"));
        } else
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "게임 탈퇴"), Language.getWord(Language.Scene.Main, "정말로 게임을 탈퇴하시겠습니까?"), Language.getWord(Language.Scene.Main, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("st_UserDevilkingName", tx_UserDevilkingName.text);
                wwwForm.AddField("st_SignOutReason", tx_SignOutReason.text);
                wwwHelper.post("SignOut", null, true, wwwForm);
            });
        }
        
    }

    public void OnClickCredit()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            CreditClose();
        });

        go_Credit.SetActive(true);
    }

    public void OnClickCreditClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        CreditClose();
    }

    public void CreditClose()
    {
        go_Credit.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickFatigueRecovery()
    {
        audioControl.PlayButtonClick();
        // Uses the fatigue shown by the last FatigueTimeChange. With an item available, the user
        // confirms a FatigueRecovery post; with none, the popup offers the shop; at zero fatigue
        // there is only a notice.
        if (it_NowUserFatigue > 0)
        {
            if (saveData.getUserShopCount(Params.ShopSort.FatigueRecovery) > 0)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "피로 회복제 사용"), Language.getWord(Language.Scene.Main, "피로 회복제를 사용하시겠습니까?\r\n마왕의 피로도가 30 줄어듭니다"), Language.getWord(Language.Scene.Main, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate{
                    wwwHelper.post("FatigueRecovery", null, true, null);
                });
            } else
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "피로 회복제 부족"), Language.getWord(Language.Scene.Main, "피로 회복제가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Main, "확인"));
                go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                    OnClickShop();
                });
            }
        }
        else
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "마왕 피로도"), Language.getWord(Language.Scene.Main, "마왕의 피로도가 0 입니다"), Language.getWord(Language.Scene.Main, "확인"));
        }
    }

    public void OnClickEvent()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            EventClose();
        });

        go_Event.SetActive(true);
    }

    public void OnClickEventClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        EventClose();
    }

    public void EventClose()
    {
        go_Event.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickEventRefesh()
    {
        // Requests a fresh event list. An OK response deletes the stored push key and rebuilds the
        // list.
        audioControl.PlayButtonClick();
        WWWForm wwwForm = new WWWForm();
        wwwHelper.post("EventList", null, true, wwwForm);
    }

    public void OnClickEventItemReceive()
    {
        audioControl.PlayButtonClick();
        bool bl_Ad = false;
        bool bl_Weapon = false;

        // Scans events of sort 1 for sub-sort 13 and for codes 200–299. Every sub-sort must parse
        // as an int.
        for(int i = 0; i < saveData.getEventList().Length; i++)
        {
            if (saveData.getEventData(i).it_EventSort == 1)
            {
                string[] st_EventSubSort = saveData.getEventData(i).st_EventSubSort.Split(',');
                for (int j = 0; j < st_EventSubSort.Length; j++)
                {
                    if (int.Parse(st_EventSubSort[j]) == 13)
                    {
                        bl_Ad = true;
                    }
                    else if (int.Parse(st_EventSubSort[j]) / 100 == 2)
                    {
                        bl_Weapon = true;
                    }
                }
            }
        }

        // When sub-sort 13 is present, receiving needs a confirmation, and that confirmation posts
        // the request.
        if (bl_Ad)
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "아이템 받기"), Language.getWord(Language.Scene.Main, "광고 프리패스는 수령하면\r\n바로 적용됩니다!\r\n수령하시겠습니까?"), Language.getWord(Language.Scene.Main, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                WWWForm wwwForm = new WWWForm();
                wwwHelper.post("EventItemReceive", null, true, wwwForm);
            });
        }

        // A weapon reward with 20 or more weapons shows a warning. It carries the post action only
        // when no sub-sort 13 popup already does, so at most one popup posts.
        if (bl_Weapon && saveData.getUserData().ja_WeaponList.Length >= 20)
        {
            audioControl.PlayButtonClick();
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "무기 최대량"), Language.getWord(Language.Scene.Main, "무기의 수가 최대치에요!\r\n새로운 무기를 얻을 수 없습니다\r\n수령하시겠습니까?"), Language.getWord(Language.Scene.Main, "확인"));
            if (!bl_Ad)
            {
                go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                    WWWForm wwwForm = new WWWForm();
                    wwwHelper.post("EventItemReceive", null, true, wwwForm);
                });
            }
            
        }

        // Posts right away when neither popup is needed.
        if (!bl_Ad && !(bl_Weapon && saveData.getUserData().ja_WeaponList.Length >= 20))
        {
            WWWForm wwwForm = new WWWForm();
            wwwHelper.post("EventItemReceive", null, true, wwwForm);
        }
    }

    public void setEventList()
    {
        // Destroy takes effect after the current frame, so childCount stays the same during this
        // loop and every old row is removed.
        for(int i = 0; i < tf_EventList.childCount; i++)
        {
            Destroy(tf_EventList.GetChild(i).gameObject);
        }

        bool bl_Ad = false;

        for (int i = 0; i < saveData.getEventList().Length; i++)
        {
            if (saveData.getEventData(i).it_EventSort == 1)
            {
                bl_Ad = true;
            }

            GameObject go_EventItem = Instantiate(oj_EventItem, tf_EventList) as GameObject;
            go_EventItem.GetComponent<EventItemControl>().setData(i);
        }

        // The event badge shows for any event or a pending push; the refresh badge shows only for
        // a pending push.
        go_NotifEvent.SetActive(saveData.getEventList().Length > 0 || PlayerPrefs.HasKey("st_PushData"));
        go_EventEmpty.SetActive(saveData.getEventList().Length == 0);
        go_NotifEeventRefresh.SetActive(PlayerPrefs.HasKey("st_PushData"));
        bt_EventItemReceive.interactable = bl_Ad;
    }

    public void OnClickDailyCard()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.AddClose(delegate {
            DailyCardClose();
        });

        
        // Same six-hour readiness check as setNotif. When ready, every slot is shown empty even if
        // old picks are stored.
        bool bl_Ready = false;
        DateTime dt_CardTime = Util.getParsedDate(saveData.getUserData().dt_UserCardTime);
        for (DateTime dt_Now = Util.NowTime(); dt_CardTime + new TimeSpan(6, 0, 0) <= dt_Now; dt_CardTime += new TimeSpan(6, 0, 0))
        {
            bl_Ready = true;
        }

        for (int i = 0; i < 6; i++)
        {
            SaveData.UserCardData userCardData = saveData.getUserCardData(i);
            if(userCardData == null || bl_Ready)
            {
                go_DailyCard.transform.GetChild(i).GetComponent<CardControl>().setData(null);
            } else
            {
                go_DailyCard.transform.GetChild(i).GetComponent<CardControl>().setData(userCardData);
            }
        }

        // The daily paid-refresh count is reset locally on a new KoreaNowTime day before the price
        // is computed.
        if (Util.KoreaNowTime().Year != Util.getParsedKoreaDate(saveData.getUserData().dt_UserCardTime).Year || Util.KoreaNowTime().DayOfYear != Util.getParsedKoreaDate(saveData.getUserData().dt_UserCardTime).DayOfYear)
        {
            saveData.getUserData().it_UserCardMoneyCount = 0;
        }

        // Money refresh cost doubles with each paid refresh today: 500 × 2^count, so 0 gives 500,
        // 1 gives 1000 and 3 gives 4000.
        long lg_CardRefreshMoney = (long)(500 * Math.Pow(2, saveData.getUserData().it_UserCardMoneyCount));
        tx_CardRefreshMoney.text = Language.getWord(Language.Scene.Main, "재산") + " " + Util.getUnitNumber(lg_CardRefreshMoney) + Language.getWord(Language.Scene.Main, "만");

        // The refresh group shows while cards are ready or fewer than three are picked. Otherwise
        // the countdown shows the stored card time plus six hours; that value is still unmoved
        // because the loop did not run.
        if (bl_Ready || saveData.getUserData().ja_UserCardList.Length < 3)
        {
            go_DailyCard.transform.GetChild(7).GetChild(1).gameObject.SetActive(true);
            go_DailyCard.transform.GetChild(7).GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            go_DailyCard.transform.GetChild(7).GetChild(1).gameObject.SetActive(false);
            go_DailyCard.transform.GetChild(7).GetChild(0).gameObject.SetActive(true);

            dt_CardTime += new TimeSpan(6, 0, 0);
            go_DailyCard.transform.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "다음 럭키카드 까지 남은 시간 : ") + Util.getRemainTime(dt_CardTime);
        }

        go_DailyCard.SetActive(true);
    }

    public void OnClickCardSelect(int it_Position)
    {
        // While a pick is pending, further taps do nothing. Posting disables the EventSystem, and
        // the CardSelect_v5 response enables it again.
        if (!bl_CardSelect)
        {
            audioControl.PlayButtonClick();

            bool bl_Ready = false;
            for (DateTime dt_CardTime = Util.getParsedDate(saveData.getUserData().dt_UserCardTime), dt_Now = Util.NowTime(); dt_CardTime + new TimeSpan(6, 0, 0) <= dt_Now; dt_CardTime += new TimeSpan(6, 0, 0))
            {
                bl_Ready = true;
            }

            // In a new window the pick is posted without local checks, and the server rolls the
            // cards over.
            if (bl_Ready)
            {
                bl_CardSelect = true;
                eventSystem.enabled = false;
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_CardPos", it_Position);
                wwwHelper.post("CardSelect_v5", null, true, wwwForm);
            }
            else
            {
                if (saveData.getUserCardData(it_Position) != null)
                {
                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "카드 선택"), Language.getWord(Language.Scene.Main, "이미 열어본 카드입니다"), Language.getWord(Language.Scene.Main, "확인"));
                }
                else
                {
                    // Within a window, an already opened slot or three picks block the pick. With
                    // 20 or more weapons, the pick needs a confirmation.
                    if (saveData.getUserData().ja_UserCardList.Length > 2)
                    {
                        GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "카드 선택"), Language.getWord(Language.Scene.Main, "이미 3장의 카드를\r\n열어보셨어요!"), Language.getWord(Language.Scene.Main, "확인"));
                    } else
                    {
                        if(saveData.getUserData().ja_WeaponList.Length >= 20)
                        {
                            audioControl.PlayButtonClick();
                            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "무기 최대량"), Language.getWord(Language.Scene.Main, "무기의 수가 최대치에요!\r\n새로운 무기를 얻을 수 없습니다\r\n카드를 뽑겠습니까?"), Language.getWord(Language.Scene.Main, "확인"));
                            go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                                bl_CardSelect = true;
                                eventSystem.enabled = false;
                                WWWForm wwwForm = new WWWForm();
                                wwwForm.AddField("it_CardPos", it_Position);
                                wwwHelper.post("CardSelect_v5", null, true, wwwForm);
                            });
                        } else
                        {
                            bl_CardSelect = true;
                            eventSystem.enabled = false;
                            WWWForm wwwForm = new WWWForm();
                            wwwForm.AddField("it_CardPos", it_Position);
                            wwwHelper.post("CardSelect_v5", null, true, wwwForm);
                        }
                    }
                }
            }
        }
    }

    public void OnClickCardRefresh(int it_RefreshSort)
    {
        audioControl.PlayButtonClick();
        // Resets the paid-refresh count on a new day, then checks funds locally: sort 0 needs 10
        // devil gold, sort 1 needs the doubling money cost.
        if (Util.KoreaNowTime().Year != Util.getParsedKoreaDate(saveData.getUserData().dt_UserCardTime).Year || Util.KoreaNowTime().DayOfYear != Util.getParsedKoreaDate(saveData.getUserData().dt_UserCardTime).DayOfYear)
        {
            saveData.getUserData().it_UserCardMoneyCount = 0;
        }

        // Both the local check and the confirm text use this cost. After a paid refresh, the
        // server's returned count sets the next price.
        long lg_CardRefreshMoney = (long)(500 * Math.Pow(2, saveData.getUserData().it_UserCardMoneyCount));

        if ((it_RefreshSort == 0 && saveData.getUserData().it_UserDevilGold >= 10) || (it_RefreshSort == 1 && saveData.getUserData().lg_UserMoney >= lg_CardRefreshMoney))
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;

            if (it_RefreshSort == 0)
            {
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "즉시 초기화"), Language.getWord(Language.Scene.Main, "마계석 10개\r\n카드 목록을 즉시 초기화 할까요?"), Language.getWord(Language.Scene.Main, "확인"));
            } else
            {
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "즉시 초기화"), Language.getWord(Language.Scene.Main, "재산") + " " + Util.getUnitNumber(lg_CardRefreshMoney) + Language.getWord(Language.Scene.Main, "만\r\n카드 목록을 즉시 초기화 할까요?"), Language.getWord(Language.Scene.Main, "확인"));
            }
            go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("it_RefreshSort", it_RefreshSort);
                wwwHelper.post("CardRefresh_v3", null, true, wwwForm);
            });
        }
        else
        {
            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            if (it_RefreshSort == 0)
            {
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "즉시 초기화"), Language.getWord(Language.Scene.Main, "마계석이 부족합니다!\r\n보유 마계석 : ") + saveData.getUserData().it_UserDevilGold, Language.getWord(Language.Scene.Main, "확인"));
            } else
            {
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "즉시 초기화"), Language.getWord(Language.Scene.Main, "재산 부족합니다!\r\n보유 재산 : ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만"), Language.getWord(Language.Scene.Main, "확인"));
            }
        }
    }

    public void OnClickCardInfo()
    {
        audioControl.PlayButtonClick();
        // Toggles the info view (child 9). Opening pushes a back-key close that calls CardInfo,
        // and closing by button pops it first.
        if (go_DailyCard.transform.GetChild(9).gameObject.activeSelf)
        {
            BackKeyControl.RemoveLastClose();
        } else
        {
            BackKeyControl.AddClose(delegate {
                CardInfo();
            });
        }
        CardInfo();
    }

    /// <summary>
    /// Swaps between the cards and the info view. Opening hides both footer groups. Closing redraws
    /// the slots and footer with the same readiness rules as OnClickDailyCard.
    /// </summary>
    public void CardInfo()
    {

        if (!go_DailyCard.transform.GetChild(9).gameObject.activeSelf)
        {
            go_DailyCard.transform.GetChild(7).GetChild(0).gameObject.SetActive(false);
            go_DailyCard.transform.GetChild(7).GetChild(1).gameObject.SetActive(false);
        } else
        {
            bool bl_Ready = false;
            DateTime dt_CardTime = Util.getParsedDate(saveData.getUserData().dt_UserCardTime);
            for (DateTime dt_Now = Util.NowTime(); dt_CardTime + new TimeSpan(6, 0, 0) <= dt_Now; dt_CardTime += new TimeSpan(6, 0, 0))
            {
                bl_Ready = true;
            }

            for(int i = 0; i < 6; i++)
            {
                SaveData.UserCardData userCardData = saveData.getUserCardData(i);
                if(userCardData == null || bl_Ready)
                {
                    go_DailyCard.transform.GetChild(i).GetComponent<CardControl>().setData(null);
                } else
                {
                    go_DailyCard.transform.GetChild(i).GetComponent<CardControl>().setData(userCardData);
                }
            }

            if (bl_Ready || saveData.getUserData().ja_UserCardList.Length < 3)
            {
                go_DailyCard.transform.GetChild(7).GetChild(1).gameObject.SetActive(true);
                go_DailyCard.transform.GetChild(7).GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                go_DailyCard.transform.GetChild(7).GetChild(1).gameObject.SetActive(false);
                go_DailyCard.transform.GetChild(7).GetChild(0).gameObject.SetActive(true);

                dt_CardTime += new TimeSpan(6, 0, 0);
                go_DailyCard.transform.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "다음 럭키카드 까지 남은 시간 : ") + Util.getRemainTime(dt_CardTime);
            }
        }

        // Children 6 and 8 take the info view's old state before it flips. Opening therefore hides
        // them and shows 9, and closing does the reverse.
        go_DailyCard.transform.GetChild(6).gameObject.SetActive(go_DailyCard.transform.GetChild(9).gameObject.activeSelf);
        go_DailyCard.transform.GetChild(8).gameObject.SetActive(go_DailyCard.transform.GetChild(9).gameObject.activeSelf);
        go_DailyCard.transform.GetChild(9).gameObject.SetActive(!go_DailyCard.transform.GetChild(9).gameObject.activeSelf);
    }

    public void OnClickDailyCardClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        DailyCardClose();
    }

    public void DailyCardClose()
    {
        go_DailyCard.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickTimeEvent()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.AddClose(delegate {
            TimeEventClose();
        });

        // Rebuilds the time-event rows from ja_TimeEventList each time the panel opens.
        for (int i = 0; i < tf_TimeEventList.childCount; i++)
        {
            Destroy(tf_TimeEventList.GetChild(i).gameObject);
        }

        for (int i = 0; i < saveData.getUserData().ja_TimeEventList.Length; i++)
        {
            GameObject go_TimeEventItem = Instantiate(oj_TimeEventItem, tf_TimeEventList) as GameObject;
            go_TimeEventItem.GetComponent<TimeEventItemControl>().setData(saveData.getUserData().ja_TimeEventList[i]);
        }

        go_TimeEvent.SetActive(true);
    }

    public void OnClickTimeEventClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        TimeEventClose();
    }

    public void OnClickTimeEventDayClose()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        TimeEventClose();

        // Records today's DayOfYear so Start does not open the list again until the day changes.
        PlayerPrefs.SetInt("it_TimeEventDay", Util.NowTime().DayOfYear);
    }

    public void TimeEventClose()
    {
        go_TimeEvent.GetComponent<Animator>().SetTrigger("Finish");
    }

    public void OnClickMainChr()
    {
        // SpeachControl.Speach returns whether the portrait should leave after the line. The
        // coroutine uses that result.
        bool bl_Out = speachControl.Speach(saveData.getUserData().it_UserChrMain);
        StartCoroutine(Speach(bl_Out));
    }

    IEnumerator Speach(bool bl_Out)
    {
        // Blocks new taps for two seconds. If the portrait is leaving, the button stays disabled
        // while the Out animation plays; otherwise it is re-enabled.
        go_MainChr.GetComponent<Button>().interactable = false;

        yield return new WaitForSeconds(2f);

        if (bl_Out)
        {
            go_MainChr.GetComponent<Animator>().SetTrigger("Out");
        }
        else
        {
            go_MainChr.GetComponent<Button>().interactable = true;
        }
    }

    public void setNotifNum(GameObject go_Notif, int it_NotifNum)
    {
        // Hidden only at exactly zero; any other count shows the badge.
        go_Notif.SetActive(!(it_NotifNum == 0));
    }

    /// <summary>
    /// Handles every WWWHelper response while the scene is alive, choosing a branch by the endpoint
    /// name given to post. Each branch parses the body as JSON and compares Header.Code with
    /// WWWHelper's constants; unhandled codes change nothing.
    /// </summary>
    void OnHttpRequest(string st_Url, UnityEngine.Networking.UnityWebRequest unityWebRequest)
    {
        if (st_Url == "NotifMain")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // The server has cleared the fatigue-recovery notification, so the local count is
                // zeroed to match.
                saveData.getNotifData().it_NotifFatigueRecoveryCount = 0;
            }
        }
        else if (st_Url == "FatigueRecovery")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                audioControl.SubPlayEffectSound(Params.AudioClip.GageFill);
                // The server returns the new fatigue, its timestamp and the remaining item count.
                // FatigueTimeChange then recalculates the decay from the new timestamp.
                saveData.getUserData().it_UserFatigue = (int)jo_Response["Data"]["it_UserFatigue"];
                saveData.getUserData().dt_UserFatigueTime = (string)jo_Response["Data"]["dt_UserFatigueTime"];

                saveData.setUserShopCount(Params.ShopSort.FatigueRecovery, (int)jo_Response["Data"]["it_ShopCount"]);
                tx_Fatigue.text = Language.getWord(Language.Scene.Main, "피로도") + " " + saveData.getUserData().it_UserFatigue + "/100";
                im_Fatigue.fillAmount = (float)saveData.getUserData().it_UserFatigue / 100;

                tx_FatigueRecovery.text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery) + string.Empty;
                FatigueTimeChange();
            }
            else if (jo_Response["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                // NOT_EXISTS carries two messages: zero fatigue sets the local fatigue to 0, and
                // no items sets the count to 0 and offers the shop.
                if (jo_Response["Header"]["Message"].ToString() == "UserFatigue Not Exists")
                {
                    saveData.getUserData().it_UserFatigue = 0;
                    tx_Fatigue.text = Language.getWord(Language.Scene.Main, "피로도") + " " + saveData.getUserData().it_UserFatigue + "/100";
                    im_Fatigue.fillAmount = (float)saveData.getUserData().it_UserFatigue / 100;
                    FatigueTimeChange();

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "마왕 피로도"), Language.getWord(Language.Scene.Main, "마왕의 피로도가 이미 0 입니다"), Language.getWord(Language.Scene.Main, "확인"));
                } else if (jo_Response["Header"]["Message"].ToString() == "FatigueRecovery Not Exists")
                {
                    saveData.setUserShopCount(Params.ShopSort.FatigueRecovery, 0);

                    tx_FatigueRecovery.text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery) + string.Empty;

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "피로 회복제 부족"), Language.getWord(Language.Scene.Main, "피로 회복제가 부족합니다\r\n상점으로 이동하시겠습니까?"), Language.getWord(Language.Scene.Main, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                        OnClickShop();
                    });
                }
            }
        }
        else if (st_Url == "TutorialWatch")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Stores the server's counter, which decides which tutorial branch matches on the
                // next Start.
                saveData.getUserData().it_UserTutorialWatch = (int)jo_Response["Data"]["it_UserTutorialWatch"];
            }
            else if (jo_Response["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {

            }
        } else if(st_Url == "DailyMission")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if(jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // A returned dt_UserDailyMissionTime means the server rolled the mission day over,
                // so all counters and the timestamp are replaced. The claimed index is written
                // either way.
                if (((JObject)jo_Response["Data"]).TryGetValue("dt_UserDailyMissionTime", out JToken jo_Dt))
                {
                    saveData.getUserData().it_UserDailyMissionRun = (int)jo_Response["Data"]["it_UserDailyMissionRun"];
                    saveData.getUserData().it_UserDailyMissionCombo = (int)jo_Response["Data"]["it_UserDailyMissionCombo"];
                    saveData.getUserData().it_UserDailyMissionPVE = (int)jo_Response["Data"]["it_UserDailyMissionPVE"];
                    saveData.getUserData().it_UserDailyMissionRuleTheWorld = (int)jo_Response["Data"]["it_UserDailyMissionRuleTheWorld"];
                    saveData.getUserData().it_UserDailyMissionInsentive = (int)jo_Response["Data"]["it_UserDailyMissionInsentive"];

                    saveData.getUserData().it_UserDailyMissionIdx = (int)jo_Response["Data"]["it_UserDailyMissionIdx"];
                    saveData.getUserData().dt_UserDailyMissionTime = (string)jo_Response["Data"]["dt_UserDailyMissionTime"];
                }

                saveData.getUserData().it_UserDailyMissionIdx = (int)jo_Response["Data"]["it_UserDailyMissionIdx"];

                // Optional reward fields. Only money has a lobby label to refresh; the PVE ticket
                // and skin piece keys use the jt_ prefix.
                if (((JObject)jo_Response["Data"]).TryGetValue("lg_UserMoney", out JToken jo_UserMoney))
                {
                    saveData.getUserData().lg_UserMoney = (long)jo_UserMoney;
                    tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
                }

                if (((JObject)jo_Response["Data"]).TryGetValue("jt_UserPVETicket", out JToken jo_UserPVETicket))
                {
                    saveData.getUserData().it_UserPVETicket = (int)jo_UserPVETicket;
                }

                if (((JObject)jo_Response["Data"]).TryGetValue("jt_UserSkinPiece", out JToken jo_UserSkinPiece))
                {
                    saveData.getUserData().it_UserSkinPiece = (int)jo_UserSkinPiece;
                }

                audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "일일 미션"), Language.getWord(Language.Scene.Main, "미션 아이템을 모두 받았습니다!"), Language.getWord(Language.Scene.Main, "확인"));
                setDailyMission();
            } else if(jo_Response["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "일일 미션"), Language.getWord(Language.Scene.Main, "달성도가 부족합니다"), Language.getWord(Language.Scene.Main, "확인"));
            }
        } else if(st_Url == "EventList")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // A successful refresh consumes the stored push, so the next setEventList turns
                // the refresh badge off.
                PlayerPrefs.DeleteKey("st_PushData");
                saveData.setEventList(jo_Response["Data"]["ja_EventList"].ToString());
                setEventList();
            }
        } else if(st_Url == "EventItemReceive")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                JObject jo_Data = ((JObject)jo_Response["Data"]);

                // Each reward field is optional and written only when present. Weapons also
                // replace the new-weapon notification list with the server's.
                if (jo_Data.TryGetValue("lg_UserMoney", out JToken jo_UserMoney))
                {
                    SaveData.Instance().getUserData().lg_UserMoney = (long)jo_UserMoney;
                }

                if (jo_Data.TryGetValue("it_UserDevilGold", out JToken jo_UserDevilGold))
                {
                    SaveData.Instance().getUserData().it_UserDevilGold = (int)jo_UserDevilGold;
                }

                if (jo_Data.TryGetValue("it_UserSkinPiece", out JToken jo_UserSkinPiece))
                {
                    SaveData.Instance().getUserData().it_UserSkinPiece = (int)jo_UserSkinPiece;
                }

                if (jo_Data.TryGetValue("it_UserPVETicket", out JToken jo_UserPVETicket))
                {
                    SaveData.Instance().getUserData().it_UserPVETicket = (int)jo_UserPVETicket;
                }

                if (jo_Data.TryGetValue("it_UserAngelEvidence", out JToken jo_UserAngelEvidence))
                {
                    SaveData.Instance().getUserData().it_UserAngelEvidence = (int)jo_UserAngelEvidence;
                }

                if (jo_Data.TryGetValue("ja_UserShopList", out JToken jo_UserShopList))
                {
                    JArray ja_UserShopList = (JArray)jo_UserShopList;
                    for (int i = 0; i < ja_UserShopList.Count; i++)
                    {
                        SaveData.Instance().setUserShopCount((Params.ShopSort)(int)ja_UserShopList[i]["it_ShopIdx"], (int)ja_UserShopList[i]["it_ShopCount"]);
                    }
                }

                if (((JObject)jo_Response["Data"]).TryGetValue("dt_UserADFreeFinishTime", out JToken jo_UserADFreeFinishTime))
                {
                    saveData.getUserData().dt_UserADFreeFinishTime = (string)jo_UserADFreeFinishTime;
                }

                if (jo_Data.TryGetValue("ja_UserMaterialList", out JToken jo_UserMaterialList))
                {
                    SaveData.Instance().setUserMaterialList(jo_UserMaterialList.ToString());
                }

                if (jo_Data.TryGetValue("ja_WeaponList", out JToken jo_WeaponList))
                {
                    SaveData.Instance().setWeaponList(jo_WeaponList.ToString());
                    SaveData.Instance().getNotifData().st_NotifWeaponList = (string)jo_Response["Data"]["st_NotifWeaponList"];
                }

                // Always rebuilds events and badges and refreshes the three top labels after any
                // reward.
                saveData.setEventList(jo_Response["Data"]["ja_EventList"].ToString());
                setEventList();
                setNotif();

                tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
                tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                tx_FatigueRecovery.text = "x "+ saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);

                audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "우편함"), Language.getWord(Language.Scene.Main, "아이템을 모두 받았습니다!"), Language.getWord(Language.Scene.Main, "확인"));
            } else if(jo_Response["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                // LACK means receiving is currently blocked; it shows a notice and leaves state
                // untouched.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "시간대 및 언어"), Language.getWord(Language.Scene.Main, "24시간 동안 우편 아이템, 버프 효과를 받을 수 없습니다"), Language.getWord(Language.Scene.Main, "확인"));
            }
        } else if(st_Url == "RuleTheWorldBoost_v2")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Stores the new use time. Every code path then calls RuleTheWorldBuffTimeChange
                // to update the button.
                saveData.getUserData().dt_RuleTheWorldBuffTime = jo_Response["Data"]["dt_RuleTheWorldBuffTime"].ToString();
                audioControl.SubPlayEffectSound(Params.AudioClip.ItemGet);
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "정복자 버프"), Language.getWord(Language.Scene.Main, "모든 마왕들에게 알림을 보냈습니다!\r\n지금 부터 1시간동안\r\n정복자 버프가 적용됩니다!"), Language.getWord(Language.Scene.Main, "확인"));
            } else if (jo_Response["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "정복자 버프"), Language.getWord(Language.Scene.Main, "아직 사용 시간이 아닙니다"), Language.getWord(Language.Scene.Main, "확인"));
            } else if(jo_Response["Header"]["Code"].ToString() == WWWHelper.ERROR)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "정복자 버프"), Language.getWord(Language.Scene.Main, "지난주 정복자가 아니세요"), Language.getWord(Language.Scene.Main, "확인"));
            }
            RuleTheWorldBuffTimeChange();
        } else if(st_Url == "SignOut")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "게임 탈퇴"), Language.getWord(Language.Scene.Main, "게임을 즐겨주셔서 감사합니다!\r\n다음에 또 뵈어요!"), Language.getWord(Language.Scene.Main, "확인"));
                // After a successful sign-out, confirming the popup quits the application.
                go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                    Application.Quit();
                });
            } else if(jo_Response["Header"]["Code"].ToString() == WWWHelper.FAIL)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "게임 탈퇴"), Language.getWord(Language.Scene.Main, "마왕 이름이 잘못되었습니다"), Language.getWord(Language.Scene.Main, "확인"));
            }
        } else if(st_Url == "CardSelect_v5")
        {
            // Unlocks input before parsing, so every CardSelect_v5 outcome re-enables the
            // EventSystem.
            bl_CardSelect = false;
            eventSystem.enabled = true;

            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                saveData.getUserData().dt_UserCardTime = (string)jo_Response["Data"]["dt_UserCardTime"];
                saveData.setUserCardList(jo_Response["Data"]["ja_UserCardList"].ToString());

                // Reveals the card at the position the server returns, using the card list just
                // stored.
                go_DailyCard.transform.GetChild((int)jo_Response["Data"]["it_CardPos"]).GetComponent<CardControl>().Select(saveData.getUserCardData((int)jo_Response["Data"]["it_CardPos"]));

                // With three cards picked the badge clears and the footer switches to the
                // countdown, whose text the next FatigueTime tick fills in.
                if(saveData.getUserData().ja_UserCardList.Length == 3)
                {
                    go_NotifCard.SetActive(false);
                    go_DailyCard.transform.GetChild(7).GetChild(1).gameObject.SetActive(false);
                    go_DailyCard.transform.GetChild(7).GetChild(0).gameObject.SetActive(true);
                }

                // The else-if chain applies the first reward key it finds, in this order: money,
                // devil gold, skin piece, materials, weapons.
                if (((JObject)jo_Response["Data"]).TryGetValue("lg_UserMoney", out JToken jo_Money))
                {
                    saveData.getUserData().lg_UserMoney = (long)jo_Money;
                    tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
                } else if (((JObject)jo_Response["Data"]).TryGetValue("it_UserDevilGold", out JToken jo_DevilGold))
                {
                    saveData.getUserData().it_UserDevilGold = (int)jo_DevilGold;
                    tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                }
                else if (((JObject)jo_Response["Data"]).TryGetValue("it_UserSkinPiece", out JToken jo_UserSkinPiece))
                {
                    saveData.getUserData().it_UserSkinPiece = (int)jo_UserSkinPiece;
                }
                else if (((JObject)jo_Response["Data"]).TryGetValue("ja_UserMaterialList", out JToken jo_MaterialList)) {
                    saveData.setUserMaterialList(jo_MaterialList.ToString());
                }
                else if (((JObject)jo_Response["Data"]).TryGetValue("ja_WeaponList", out JToken jo_WeaponList))
                {
                    saveData.setWeaponList(jo_WeaponList.ToString());
                    // Appends the new weapon index to the comma list: empty becomes "7", and "7"
                    // becomes "7,12".
                    saveData.getNotifData().st_NotifWeaponList += saveData.getNotifData().st_NotifWeaponList == string.Empty ? string.Empty + (int)jo_Response["Data"]["it_NewWeaponIdx"] : "," + (int)jo_Response["Data"]["it_NewWeaponIdx"];
                }

                setNotif();
            } else if(jo_Response["Header"]["Code"].ToString() == WWWHelper.FULL)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "카드 선택"), Language.getWord(Language.Scene.Main, "이미 3장을 고르셨어요!"), Language.getWord(Language.Scene.Main, "확인"));
            }
        } else if(st_Url == "CardRefresh_v3")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Stores the new card time. A devil gold payment updates the gold label. A money
                // payment updates money and the daily count, then redraws the next price, for
                // example 2000 for count 2.
                saveData.getUserData().dt_UserCardTime = (string)jo_Response["Data"]["dt_UserCardTime"];

                if (((JObject)jo_Response["Data"]).TryGetValue("it_UserDevilGold", out JToken jo_UserDevilGold))
                {
                    saveData.getUserData().it_UserDevilGold = (int)jo_Response["Data"]["it_UserDevilGold"];
                    tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                } else
                {
                    saveData.getUserData().lg_UserMoney = (long)jo_Response["Data"]["lg_UserMoney"];
                    saveData.getUserData().it_UserCardMoneyCount = (int)jo_Response["Data"]["it_UserCardMoneyCount"];
                    tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");

                    long lg_CardRefreshMoney = (long)(500 * Math.Pow(2, saveData.getUserData().it_UserCardMoneyCount));
                    tx_CardRefreshMoney.text = Language.getWord(Language.Scene.Main, "재산") + " " + Util.getUnitNumber(lg_CardRefreshMoney) + Language.getWord(Language.Scene.Main, "만");
                }

                // Empties the local card list before the clear animation, so the slots and
                // readiness follow the new window.
                saveData.setUserCardList("[]");
                StartCoroutine("CardRefresh");
            }
            else if (jo_Response["Header"]["Code"].ToString() == WWWHelper.LACK)
            {
                // LACK returns the actual balance. For devil gold the popup leads to the shop with
                // its currency tab open; for money it shows the balance.
                if (((JObject)jo_Response["Data"]).TryGetValue("it_UserDevilGold", out JToken jo_UserDevilGold))
                {
                    saveData.getUserData().it_UserDevilGold = (int)jo_Response["Data"]["it_UserDevilGold"];
                    tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "즉시 초기화"), Language.getWord(Language.Scene.Main, "마계석이 부족합니다!\r\n마계석을 구매하러 이동하시겠어요?"), Language.getWord(Language.Scene.Main, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                        GameObject go_Shop = Instantiate(oj_Shop) as GameObject;
                        go_Shop.GetComponent<ShopControl>().setParent(rt_Background);
                        go_Shop.GetComponent<ShopControl>().OnClickChange();
                        go_Shop.GetComponent<ShopControl>().setOnShopItemChange(delegate {
                            tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
                            tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                            tx_FatigueRecovery.text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);
                        });
                    });
                }
                else
                {
                    saveData.getUserData().lg_UserMoney = (long)jo_Response["Data"]["lg_UserMoney"];
                    tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "즉시 초기화"), Language.getWord(Language.Scene.Main, "재산 부족합니다!\r\n보유 재산 : ") + Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만"), Language.getWord(Language.Scene.Main, "확인"));
                }
            }
        } else if(st_Url == "CouponUse")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "쿠폰 사용하기"), Language.getWord(Language.Scene.Main, "아이템을 모두 받았습니다!"), Language.getWord(Language.Scene.Main, "확인"));

                // These balance fields are read without a presence check. The item lists, ad-free
                // time, shop counts and notification data below are optional.
                saveData.getUserData().lg_UserMoney = (long)jo_Response["Data"]["lg_UserMoney"];
                tx_Money.text = Util.getUnitNumber(saveData.getUserData().lg_UserMoney) + Language.getWord(Language.Scene.Main, "만");
                saveData.getUserData().it_UserDevilGold = (int)jo_Response["Data"]["it_UserDevilGold"];
                tx_DevilGold.text = "x " + Util.getUnitNumber(saveData.getUserData().it_UserDevilGold);
                saveData.getUserData().it_UserPVETicket = (int)jo_Response["Data"]["it_UserPVETicket"];
                saveData.getUserData().it_UserReinforceProtect = (int)jo_Response["Data"]["it_UserReinforceProtect"];
                saveData.getUserData().it_UserAngelEvidence = (int)jo_Response["Data"]["it_UserAngelEvidence"];
                saveData.getUserData().it_UserSkinPiece = (int)jo_Response["Data"]["it_UserSkinPiece"];

                if (((JObject)jo_Response["Data"]).TryGetValue("dt_UserADFreeFinishTime", out JToken jo_UserADFreeFinishTime))
                {
                    saveData.getUserData().dt_UserADFreeFinishTime = (string)jo_UserADFreeFinishTime;
                }

                if (((JObject)jo_Response["Data"]).TryGetValue("ja_UserMaterialList", out JToken jo_UserMaterialList)) {
                    saveData.setUserMaterialList(jo_UserMaterialList.ToString());
                }

                if (((JObject)jo_Response["Data"]).TryGetValue("ja_WeaponList", out JToken jo_WeaponList)) {
                    saveData.setWeaponList(jo_WeaponList.ToString());
                }

                if (((JObject)jo_Response["Data"]).TryGetValue("ja_UserShopList", out JToken jo_UserShopList))
                {
                    JArray ja_UserShopList = (JArray)jo_UserShopList;
                    for (int i = 0; i < ja_UserShopList.Count; i++)
                    {
                        SaveData.Instance().setUserShopCount((Params.ShopSort)(int)ja_UserShopList[i]["it_ShopIdx"], (int)ja_UserShopList[i]["it_ShopCount"]);
                    }
                    tx_FatigueRecovery.text = "x " + saveData.getUserShopCount(Params.ShopSort.FatigueRecovery);
                }

                if (((JObject)jo_Response["Data"]).TryGetValue("jo_NotifData", out JToken jo_NotifData))
                {
                    saveData.setNotifData(jo_NotifData.ToString());
                    setNotif();
                }
            } else if(jo_Response["Header"]["Code"].ToString() == WWWHelper.DUPLICATED)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "쿠폰 사용하기"), Language.getWord(Language.Scene.Main, "이미 사용한 쿠폰과\r\n같은 종류의 쿠폰입니다!"), Language.getWord(Language.Scene.Main, "확인"));
            } else if (jo_Response["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "쿠폰 사용하기"), Language.getWord(Language.Scene.Main, "이미 사용한 쿠폰입니다!"), Language.getWord(Language.Scene.Main, "확인"));
            } else if(jo_Response["Header"]["Code"].ToString() == WWWHelper.NOT_EXISTS)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "쿠폰 사용하기"), Language.getWord(Language.Scene.Main, "잘못된 쿠폰 번호 입니다\r\n쿠폰 번호를 확인해주세요\r\n(대소문자 확인)"), Language.getWord(Language.Scene.Main, "확인"));
            }
        } else if(st_Url == "TimeZoneChange")
        {
            JObject jo_Response = JObject.Parse(unityWebRequest.downloadHandler.text);
            if (jo_Response["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // The keys present show what changed. Area and zone, area only, or zone only each
                // choose their popup. The area is also saved to PlayerPrefs, and confirming
                // reloads through the Loading scene.
                if(((JObject)jo_Response["Data"]).TryGetValue("it_UserArea", out JToken jo_UserArea) && ((JObject)jo_Response["Data"]).TryGetValue("it_UserTimeZone", out JToken jo_UserTimeZone)) {
                    SaveData.Instance().getUserData().it_UserArea = (int)jo_UserArea;
                    SaveData.Instance().getUserData().it_UserTimeZone = (int)jo_UserTimeZone;
                    SaveData.Instance().getUserData().dt_TimeZoneChangeTime = (string)jo_Response["Data"]["dt_TimeZoneChangeTime"];
                    PlayerPrefs.SetInt("it_UserArea", SaveData.Instance().getUserData().it_UserArea);

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "시간대 및 언어"), Language.getWord(Language.Scene.Main, "시간대 변경 신청 완료!\r\n(24시간 동안 우편 아이템, 버프 효과를 받을 수 없습니다\r\n언어 변경 완료!"), Language.getWord(Language.Scene.Main, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                        SceneManager.LoadScene("Loading");
                    });
                } else if(((JObject)jo_Response["Data"]).TryGetValue("it_UserArea", out jo_UserArea))
                {
                    SaveData.Instance().getUserData().it_UserArea = (int)jo_UserArea;
                    PlayerPrefs.SetInt("it_UserArea", SaveData.Instance().getUserData().it_UserArea);

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "시간대 및 언어"), Language.getWord(Language.Scene.Main, "언어 변경 완료!"), Language.getWord(Language.Scene.Main, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                        SceneManager.LoadScene("Loading");
                    });
                } else if(((JObject)jo_Response["Data"]).TryGetValue("it_UserTimeZone", out jo_UserTimeZone))
                {
                    SaveData.Instance().getUserData().it_UserTimeZone = (int)jo_UserTimeZone;
                    SaveData.Instance().getUserData().dt_TimeZoneChangeTime = (string)jo_Response["Data"]["dt_TimeZoneChangeTime"];

                    GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "시간대 및 언어"), Language.getWord(Language.Scene.Main, "시간대 변경 신청 완료!\r\n(24시간 동안 우편 아이템, 버프 효과를 받을 수 없습니다)"), Language.getWord(Language.Scene.Main, "확인"));
                    go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                        SceneManager.LoadScene("Loading");
                    });
                }
            }
        }
    }

    /// <summary>
    /// Runs an opponent from PVE data and stats, then logs how far it went. It spawns the Enermy
    /// prefab with a YourData built from the arguments and sets GoToWorkManager.bl_Run for the run.
    /// It must be started as a coroutine.
    /// </summary>
    public IEnumerator CalculateDistance(string st_PVEData, int it_MaxSpeed, int it_Accel, int it_Fury, int it_Strength)
    {
        YourData yourData = new YourData();
        yourData.st_YourPVEData = st_PVEData;
        yourData.it_YourMaxSpeed = it_MaxSpeed;
        yourData.it_YourAccel = it_Accel;
        yourData.it_YourFury = it_Fury;
        yourData.it_YourStrength = it_Strength;

        GameObject go_Enermy = Instantiate(Resources.Load("Prefabs/Users/Enermy")) as GameObject;
        go_Enermy.GetComponent<EnermyControl>().setData(yourData);

        GoToWorkManager.bl_Run = true;
        go_Enermy.GetComponent<EnermyControl>().Run();
        // Six 10-second waits give a 60-second run before the flag is cleared and the opponent
        // stopped.
        yield return new WaitForSeconds(10);
        yield return new WaitForSeconds(10);
        yield return new WaitForSeconds(10);
        yield return new WaitForSeconds(10);
        yield return new WaitForSeconds(10);
        yield return new WaitForSeconds(10);
        GoToWorkManager.bl_Run = false;
        go_Enermy.GetComponent<EnermyControl>().Stop(0);

        // The opponent's final x position is logged to three decimals.
        float fl_XPos = go_Enermy.GetComponent<EnermyControl>().getXPos();

        Debug.Log("결과" + Util.getFloatNumber(fl_XPos, 3));
    }
}
