/*
 * Runs a ranking and regional-investment screen, driven mostly by server responses rather than
 * per-frame logic. Start wires back-key handling, audio and prefabs, subscribes to
 * WWWHelper.OnHttpRequest, starts a countdown and posts RankingInitial_v2. OnHttpRequest
 * dispatches each response by its URL name, stores the JSON in fields such as jo_InitialData, the
 * rank lists and ja_RareBoxList, and refreshes the UI through SetInitialData, setData or
 * FundingResult. Choosing an area stores it_Area, builds the investment text with setApproval and
 * animates that area's RectTransform, with the static bl_AreaOn blocking a second open until the
 * close animation ends. Panels push a closer onto BackKeyControl when they open and pop it when a
 * button closes them, so these calls must stay paired.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using System;

/// <summary>
/// Unity calls Start once before the first frame; Update is empty, so all timed behaviour runs
/// through coroutines and HTTP callbacks.
/// </summary>
public class RuleTheWorldManager : MonoBehaviour
{
    /// <summary>
    /// Scene references assigned in the Inspector; the code never looks them up, so each must be
    /// wired in the scene before it is used.
    /// </summary>
    public GameObject go_Reward;
    public GameObject go_Approval;
    public GameObject go_RankingReward;
    public GameObject go_MoneyRain;
    public GameObject go_CaptureOn;
    public GameObject go_Rank;
    public GameObject go_Area;
    public GameObject go_AllRank;
    public RectTransform rt_TopRankList;
    public RectTransform rt_SurroundRankList;
    public Text tx_UserDevilkingFame;
    public Text tx_UserDevilkingFameMoney;
    public Text tx_MyPosition;
    public Text tx_LeftTime;
    public Text tx_MyFame;
    public Text tx_Label;
    public Text tx_ApprovalAdd;
    public Text tx_ApprovalAddFinish;
    public Text tx_AllPosition;
    public Text tx_AreaPosition;
    public Text tx_AreaName;
    public Text tx_RankingReward;
    public Text tx_RankingRewardButton;
    /// <summary>
    /// Indexed by the position of each entry in ja_MyAreaPositionList inside SetInitialData, so it
    /// needs at least as many markers as the server sends entries.
    /// </summary>
    public RectTransform[] rt_AreaPositionList;
    /// <summary>
    /// One RectTransform per area index 0 to 6; the area animations reparent, move, rotate and
    /// scale the entry chosen by it_Area.
    /// </summary>
    public RectTransform[] rt_AreaList;
    /// <summary>
    /// Company icon slots reused by setApproval: the first seven are hidden and then filled in
    /// order, one per company in the selected area.
    /// </summary>
    public RectTransform[] rt_ComList;
    public ScrollRect sr_RankList;
    public Transform tf_UI;
    public Transform tf_RankList;
    public Transform tf_Toggle;
    public Transform tf_MapArea;
    public Transform tf_AreaMap;
    public Transform tf_MapAreaInstance;
    public Transform tf_AreaMapInstance;
    public Transform tf_BoxList;
    public RectTransform rt_RankList;
    public RectTransform rt_FriendDivider;
    public RectTransform rt_FacebookFriendDivider;
    public RectTransform rt_TwitterFriendDivider;
    public RectTransform rt_RankIcon;
    public Animator am_RuleTheWorldUI;
    public Button bt_Approval;
    public Button bt_ApprovalChange;
    public Button bt_AreaClose;
    public Button bt_BoxAllOpen;
    public Image im_UserDevilkingEXE;
    public RuleTheWorldAreaControl ruleTheWorldAreaControl;
    public EventSystem eventSystem;

    /// <summary>
    /// True from the moment OnClickArea opens an area until AreaMoveBack finishes, so clicks on the
    /// map are ignored while an area is open or animating back. Being static, it keeps its value
    /// across scene loads.
    /// </summary>
    public static bool bl_AreaOn = false;

    SaveData saveData;

    WWWHelper wwwHelper;

    /// <summary>
    /// Prefabs loaded once in Start and instantiated many times by setData and MakeBox.
    /// </summary>
    UnityEngine.Object oj_RankItem;
    UnityEngine.Object oj_AreaPeople;
    UnityEngine.Object oj_BoxRare;

    /// <summary>
    /// The Data object of the RankingInitial_v2 response; OnClickArea reads it, so area clicks
    /// depend on that response having arrived, and FundingResult writes new rank values back into
    /// it.
    /// </summary>
    JObject jo_InitialData;
    /// <summary>
    /// Rank lists from the RankingAll response, keyed by the strings "0", "1", "2" and so on; keys
    /// may skip numbers, which getData handles.
    /// </summary>
    JObject jo_TopRankList;
    JObject jo_FriendTopRankList;
    JObject jo_FriendRankList;
    JObject jo_FacebookFriendRankList;
    JObject jo_TwitterFriendRankList;
    /// <summary>
    /// Reward boxes from the initial response, set only when it carries fl_PastMyAllPosition;
    /// MakeBox and OnClickBoxAllOpen compare their counters against its Count.
    /// </summary>
    JArray ja_RareBoxList;

    /// <summary>
    /// Ready-made display strings built in the RankingAll handler; setData picks one according to
    /// state.
    /// </summary>
    string st_UserAllPosition = string.Empty;
    string st_UserFriendPosition = string.Empty;

    AudioControl audioControl;

    /// <summary>
    /// Vertical spacing, in pixels, added below each divider when the friend dividers are
    /// positioned.
    /// </summary>
    int it_Gap = 10;

    /// <summary>
    /// Investment size: 0, 1 and 2 stand for 10%, 30% and 50% of lg_UserMoney.
    /// OnClickApprovalChange cycles it and OnClickArea resets it to 0 whenever an area opens.
    /// </summary>
    int it_ApprovalSort = 0;

    /// <summary>
    /// Selected area index 0 to 6; it selects the localized area name, the row of v3_ComPosList,
    /// the area sent with the investment request and the RectTransform animated on close.
    /// </summary>
    int it_Area;

    /// <summary>
    /// Number of reward boxes opened so far; reset by MakeBox and increased by each box's OnGetItem
    /// callback.
    /// </summary>
    int it_GetItemOpenCount = 0;

    /// <summary>
    /// The player's overall position as a fraction, where -1 means no investment yet.
    /// </summary>
    float fl_UserPosition;

    /// <summary>
    /// Cleared when an investment request is posted and set again only if the server rejects it.
    /// </summary>
    public static bool bl_Back = true;
    /// <summary>
    /// Selects which rank lists setData shows; OnClickChange flips it and rebuilds the list.
    /// </summary>
    enum State
    {
        All,
        Friend
    }
    State state = State.All;

    /// <summary>
    /// Seven rows, one per area index, each holding seven local positions for company icons.
    /// setApproval takes the row by it_Area and the column by the order in which matching companies
    /// are found, so at most seven companies per area can be placed.
    /// </summary>
    Vector3[][] v3_ComPosList = new Vector3[][] {
        new Vector3[]{ new Vector3(69,36), new Vector3(-121,114), new Vector3(161,95), new Vector3(-66,10), new Vector3(20, 112), new Vector3(-241, 29), new Vector3(29, -53)},
        new Vector3[]{ new Vector3(53,51), new Vector3(118,121), new Vector3(-88,76), new Vector3(-211,-65), new Vector3(-185, 64), new Vector3(36, 126), new Vector3(-100, 33)},
        new Vector3[]{ new Vector3(13,10), new Vector3(-206,52), new Vector3(-60,99), new Vector3(118,-45), new Vector3(120, 91), new Vector3(-103, 52), new Vector3(33, -67)},
        new Vector3[]{ new Vector3(-68,-3), new Vector3(174,80), new Vector3(-166,88), new Vector3(120,-46), new Vector3(-36, 103), new Vector3(71, 63), new Vector3(0, -54)},
        new Vector3[]{ new Vector3(-132,23), new Vector3(139,78), new Vector3(-173,132), new Vector3(50,-15), new Vector3(0, 165), new Vector3(-75, 122), new Vector3(-83, -52)},
        new Vector3[]{ new Vector3(-63,7), new Vector3(-166,46), new Vector3(19,82), new Vector3(61,-40), new Vector3(-63, 97), new Vector3(-125, 17), new Vector3(-26, -1)},
        new Vector3[]{ new Vector3(37,23), new Vector3(-129,67), new Vector3(149,38), new Vector3(-200,-30), new Vector3(-202, 40), new Vector3(0, 109), new Vector3(-89, 29)}
    };

    /// <summary>
    /// Pops the top closer first because the button closes this screen itself; leaving the closer
    /// in place would leave it on the BackKeyControl stack.
    /// </summary>
    public void OnClickBack()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();

        Back();
    }

    /// <summary>
    /// Also the closer registered in Start, so the hardware back key and the back button both end
    /// here.
    /// </summary>
    public void Back()
    {
        SceneManager.LoadScene("Main2");
    }

    // Use this for initialization
    void Start()
    {
        // Clears closers left by the previous screen, so the scene-exit closer added next is at
        // the bottom of the stack and runs only when no panel is open.
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(new BackKeyControl.Close(() =>
        {
            Back();
        }));

        Language.changeWords(Language.Scene.RuleTheWorldUI, tf_UI);

        // Reuses the audio object that survives scene loads, found by its clone name; if none
        // exists, one is created and marked with DontDestory so later scenes can find it the same
        // way.
        GameObject go_Audio = GameObject.Find("Audio(Clone)");

        if (go_Audio == null)
        {
            go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = go_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else
        {
            audioControl = go_Audio.GetComponent<AudioControl>();
        }

        // The background track is switched only when a different clip is playing, so re-entering
        // the screen does not restart it.
        if (audioControl.getBaseAudioClip() != Params.AudioClip.Intro)
        {
            audioControl.PlayBGM(Params.AudioClip.Intro);
        }

        // Prefabs loaded once here and instantiated later by setData and MakeBox.
        oj_RankItem = Resources.Load("Prefabs/UIs/RankItem");
        oj_AreaPeople = Resources.Load("Prefabs/UIs/AreaPeople");
        oj_BoxRare = Resources.Load("Prefabs/UIs/BoxRare");

        saveData = SaveData.Instance();

        wwwHelper = WWWHelper.Instance;

        // Paired with the removal in OnDestroy; WWWHelper.Instance outlives this scene, so without
        // the removal it would keep calling into a destroyed manager.
        wwwHelper.OnHttpRequest += OnHttpRequest;

        // Keeps the three friend dividers sticky while the list scrolls, and only in Friend state.
        // The first divider is held at the top of the viewport, and each lower divider sits at its
        // natural place but may neither rise above the divider before it nor fall below the bottom
        // of rt_RankList.
        sr_RankList.onValueChanged.AddListener(delegate (Vector2 a)
        {
            if(state == State.Friend)
            {
                // Content scrolled up by y is offset by -y, so the first divider stays at the
                // viewport top; at rest or overscrolled down it returns to 0.
                if (tf_RankList.localPosition.y > 0)
                {
                    rt_FriendDivider.localPosition = new Vector2(0, -tf_RankList.localPosition.y);
                }
                else
                {
                    rt_FriendDivider.localPosition = new Vector2(0, 0);
                }

                // Natural place of the second divider: below the first divider's height plus the
                // gap and one 75-pixel row per friend. With a 40-pixel divider and four friends it
                // would be -(40+10) - 300 = -350; the clamp then pushes it down if the first
                // divider has scrolled over it.
                rt_FacebookFriendDivider.localPosition = new Vector2(0, -(rt_FriendDivider.rect.height + it_Gap) - 75 * jo_FriendRankList.Count);
                if (rt_FacebookFriendDivider.localPosition.y > rt_FriendDivider.localPosition.y - rt_FriendDivider.rect.height)
                {
                    rt_FacebookFriendDivider.localPosition = new Vector2(rt_FacebookFriendDivider.localPosition.x, rt_FriendDivider.localPosition.y - rt_FriendDivider.rect.height);
                }
                
                // The third divider follows the same rule, counting both earlier divider heights,
                // two gaps and the rows of the first two lists.
                rt_TwitterFriendDivider.localPosition = new Vector2(0, -(rt_FriendDivider.rect.height + it_Gap + rt_FacebookFriendDivider.rect.height + it_Gap) - 75 * (jo_FriendRankList.Count +jo_FacebookFriendRankList.Count));
                if (rt_TwitterFriendDivider.localPosition.y > rt_FacebookFriendDivider.localPosition.y - rt_FacebookFriendDivider.rect.height)
                {
                    rt_TwitterFriendDivider.localPosition = new Vector2(rt_TwitterFriendDivider.localPosition.x, rt_FacebookFriendDivider.localPosition.y - rt_FacebookFriendDivider.rect.height);
                }

                // World-space clamps at the bottom of the viewport: the third divider stops at the
                // bottom edge and the second stops one divider height above it, so both stay
                // visible stacked at the bottom.
                if (rt_FacebookFriendDivider.position.y < rt_RankList.position.y - rt_RankList.rect.height + rt_FacebookFriendDivider.rect.height + rt_TwitterFriendDivider.rect.height)
                {
                    rt_FacebookFriendDivider.position = new Vector3(rt_FacebookFriendDivider.position.x, rt_RankList.position.y - rt_RankList.rect.height + rt_FacebookFriendDivider.rect.height + rt_TwitterFriendDivider.rect.height);
                }

                if (rt_TwitterFriendDivider.position.y < rt_RankList.position.y - rt_RankList.rect.height + rt_TwitterFriendDivider.rect.height)
                {
                    rt_TwitterFriendDivider.position = new Vector3(rt_TwitterFriendDivider.position.x, rt_RankList.position.y - rt_RankList.rect.height + rt_TwitterFriendDivider.rect.height);
                }
            }
        });

        // Started by string name; LeftTime restarts itself by the same name every second.
        StartCoroutine("LeftTime");

        WWWForm wwwForm = new WWWForm();
        // The response is handled in the RankingInitial_v2 branch of OnHttpRequest, which fills
        // jo_InitialData and fires the InitialAppear animation.
        wwwHelper.post("RankingInitial_v2", null, true, wwwForm);

        // The rank icon moves linearly with it_UserDevilkingRank: rank 0 gives (-223, -173) and
        // rank 6 gives (-24.5, 196.6), since x grows by 198.5/6 and y by 369.6/6 per rank.
        rt_RankIcon.anchoredPosition = new Vector2(saveData.getUserDevilkingData().it_UserDevilkingRank * 198.5f / 6 - 223, saveData.getUserDevilkingData().it_UserDevilkingRank * 369.6f / 6 - 173);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows the time left until the next Wednesday at 04:00, measured with Util.NowTime.
    /// </summary>
    IEnumerator LeftTime()
    {
        DateTime dt_NowTime = Util.NowTime();
        // DayOfWeek counts Sunday as 0 and Wednesday as 3. Before Wednesday, or on Wednesday
        // before 04:00, it adds 3 - day days; otherwise 7 - (day - 3). Friday 10:00 adds 5 days,
        // leaving 4 days 18 hours; Wednesday 05:00 adds 7 days; Wednesday 03:00 adds 0 days,
        // leaving one hour.
        DateTime dt_Next = dt_NowTime.Date.AddDays((((int)Util.NowTime().DayOfWeek < (int)DayOfWeek.Wednesday || ((int)Util.NowTime().DayOfWeek == (int)DayOfWeek.Wednesday && Util.NowTime().Hour < 4)) ? (int)DayOfWeek.Wednesday - (int)Util.NowTime().DayOfWeek : 7 - ((int)Util.NowTime().DayOfWeek - (int)DayOfWeek.Wednesday))).AddHours(4);
        TimeSpan ts_Gap = dt_Next - Util.NowTime();

        // With at least one whole day left it shows days and hours; otherwise hours and minutes.
        // Seconds are never shown.
        tx_LeftTime.text = Language.getWord(Language.Scene.RuleTheWorld, "남은 시간 ") + (ts_Gap.Days > 0 ? (ts_Gap.Days + Language.getWord(Language.Scene.RuleTheWorld, "일 ") + ts_Gap.Hours + Language.getWord(Language.Scene.RuleTheWorld, "시간")) : (ts_Gap.Hours + Language.getWord(Language.Scene.RuleTheWorld, "시간") + " " + ts_Gap.Minutes + Language.getWord(Language.Scene.RuleTheWorld, "분")));

        yield return new WaitForSeconds(1);

        // Each tick starts a fresh coroutine instead of looping, so the countdown refreshes once a
        // second until this object is destroyed.
        StartCoroutine("LeftTime");
    }

    /// <summary>
    /// Unsubscribes from the singleton so later responses are not delivered to this destroyed
    /// screen.
    /// </summary>
    private void OnDestroy()
    {
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    /// <summary>
    /// The capture button is hidden while the Capture prefab is open, and the OnClose callback
    /// shows it again when that prefab closes.
    /// </summary>
    public void OnClickCapture()
    {
        audioControl.PlayButtonClick();

        go_CaptureOn.SetActive(false);
        GameObject go_Capture = Instantiate(Resources.Load("Prefabs/UIs/Capture")) as GameObject;
        go_Capture.GetComponent<CaptureControl>().setOnClose(new CaptureControl.OnClose(() => {

            go_CaptureOn.SetActive(true);
        }));
    }

    /// <summary>
    /// The ranking panel is not opened here: the RankingAll handler opens it after the lists are
    /// stored, and pushes its closer there too.
    /// </summary>
    public void OnClickRanking()
    {
        audioControl.PlayButtonClick();

        wwwHelper.post("RankingAll", null, true, null);
    }

    public void OnClickRankingClose()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();

        RankingClose();
    }

    /// <summary>
    /// Only starts the closing animation; OnClickRankingClose pops the closer, while the back key
    /// pops it by running it.
    /// </summary>
    public void RankingClose()
    {
        am_RuleTheWorldUI.SetTrigger("RankingDisappear");
    }

    /// <summary>
    /// it_Position is the top-three slot key (0 to 2), read from the list that matches the current
    /// state. setData hides this button for empty slots and for the player's own entry, and the
    /// FriendData response opens the profile view.
    /// </summary>
    public void OnClickVeiwing(int it_Position)
    {
        audioControl.PlayButtonClick();

        WWWForm wwwForm = new WWWForm();
        if (state == State.All)
        {
            // Concatenating the JToken with an empty string sends its text form as the field
            // value.
            wwwForm.AddField("it_UserIdx", jo_TopRankList["" + it_Position]["it_UserIdx"] + "");
        }
        else
        {
            wwwForm.AddField("it_UserIdx", jo_FriendTopRankList["" + it_Position]["it_UserIdx"] + "");
        }
        wwwHelper.post("FriendData", null, true, wwwForm);
    }

    /// <summary>
    /// Assumes the toggle's children in order: two state images at 0 and 1, then two labels at 2
    /// and 3, where black marks the active label. setData then rebuilds the list for the new state.
    /// </summary>
    public void OnClickChange()
    {
        audioControl.PlayButtonClick();

        if(state == State.All)
        {
            tf_Toggle.transform.GetChild(0).gameObject.SetActive(false);
            tf_Toggle.transform.GetChild(1).gameObject.SetActive(true);
            tf_Toggle.transform.GetChild(2).GetComponent<Text>().color = Color.gray;
            tf_Toggle.transform.GetChild(3).GetComponent<Text>().color = Color.black;

            state = State.Friend;
        }
        else if(state == State.Friend)
        {
            tf_Toggle.transform.GetChild(0).gameObject.SetActive(true);
            tf_Toggle.transform.GetChild(1).gameObject.SetActive(false);
            tf_Toggle.transform.GetChild(2).GetComponent<Text>().color = Color.black;
            tf_Toggle.transform.GetChild(3).GetComponent<Text>().color = Color.gray;

            state = State.All;
        }

        setData();
    }

    /// <summary>
    /// Whether the panel is open is read before the toggle at the end: opening pushes a closer that
    /// hides it, and closing by button pops that closer.
    /// </summary>
    public void OnClickReward()
    {
        audioControl.PlayButtonClick();

        if (!go_Reward.activeSelf)
        {
            BackKeyControl.AddClose(new BackKeyControl.Close(() =>
            {
                go_Reward.SetActive(false);
            }));
        }
        else
        {
            BackKeyControl.RemoveLastClose();
        }

        go_Reward.SetActive(!go_Reward.activeSelf);
    }

    /// <summary>
    /// Posts the reward request with no form data.
    /// </summary>
    public void OnClickGetReward()
    {
        audioControl.PlayButtonClick();

        wwwHelper.post("RankingReward", null, true, null);
    }

    /// <summary>
    /// Builds the investment preview text for it_Area and it_ApprovalSort, lays out the company
    /// icons of that area and adds the bonus from company levels and character buffs.
    /// OnClickApproval repeats the same amount and bonus arithmetic for the confirmation text, so a
    /// change to the formula must be made in both.
    /// </summary>
    public void setApproval()
    {
        string st_Area = string.Empty;
        string st_Percent = string.Empty;
        string st_Count = string.Empty;

        // Area indexes 0 to 6 map to seven localized area names; any other index leaves the name
        // empty.
        switch (it_Area)
        {
            case 0:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "아시아");
                break;
            case 1:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "유럽");
                break;
            case 2:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "아프리카");
                break;
            case 3:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "중동");
                break;
            case 4:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "북아메리카");
                break;
            case 5:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "남아메리카");
                break;
            case 6:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "오세아니아");
                break;
        }

        // The amount is lg_UserMoney times the chosen fraction, computed in float and truncated
        // toward zero: 12345 at 30% gives 3703.5 and shows 3703.
        switch (it_ApprovalSort)
        {
            case 0:
                st_Percent = "10";
                st_Count = Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.1f));
                break;
            case 1:
                st_Percent = "30";
                st_Count = Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.3f));
                break;
            case 2:
                st_Percent = "50";
                st_Count = Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.5f));
                break;
        }

        // The trailing size tag opens smaller text for the bonus lines; the last bonus line closes
        // it.
        tx_ApprovalAdd.text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "<color=#eba93f>{0}</color> 에\r\n재산의 <color=#E52A00>{1}%</color> 인\r\n<color=#eba93f>{2}만</color> 을\r\n투자하시겠습니까?"), st_Area, st_Percent, st_Count) + "<size=34>";

        int it_ComLevel = 0;
        int it_UserChrBuffCount = 0;

        // All seven slots are hidden first, so icons left from a previously viewed area do not
        // stay visible.
        for (int i = 0; i < 7; i++)
        {
            rt_ComList[i].gameObject.SetActive(false);
        }

        // it_Count is the next free icon slot and the column in v3_ComPosList; it grows only for
        // companies in the selected area.
        int it_Count = 0;
        for (int i = 0; i < saveData.getComList().Length; i++)
        {
            // Each company in the area adds its level to the bonus and gets an icon whose sprite
            // depends on its level.
            if (saveData.getComList()[i].it_ComArea == it_Area)
            {
                it_ComLevel += saveData.getComList()[i].it_ComLevel;

                rt_ComList[it_Count].gameObject.SetActive(true);
                rt_ComList[it_Count].localPosition = v3_ComPosList[it_Area][it_Count];
                rt_ComList[it_Count].GetComponent<Image>().sprite = Resources.Load(Params.getComPath(saveData.getComList()[i].it_ComLevel), typeof(Sprite)) as Sprite;

                it_Count++;

                // Each of the company's two character slots counts toward the buff when it is not
                // -1, holds the RuleTheWorld character and still has buff uses left; the bonus
                // added comes from that character's level.
                if (saveData.getComList()[i].it_ComChr1 != -1 && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_ChrIdx == (int)Params.ChrSort.RuleTheWorld && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_UserChrBuffCount > 0)
                {
                    it_UserChrBuffCount += Params.getChrBuffCount((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_UserChrLevel);
                }

                if (saveData.getComList()[i].it_ComChr2 != -1 && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_ChrIdx == (int)Params.ChrSort.RuleTheWorld && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_UserChrBuffCount > 0)
                {
                    it_UserChrBuffCount += Params.getChrBuffCount((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_UserChrLevel);
                }
            }
        }

        // The level total appears twice, as a value and as a percentage bonus: a total of 12 reads
        // 12 followed by +12%.
        tx_ApprovalAdd.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n\r\n지역 회사 레벨 합계 ") + it_ComLevel + "<color=#E52A00>+" + it_ComLevel + "%</color>";

        if (it_UserChrBuffCount > 0)
        {
            tx_ApprovalAdd.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n진선우 특수 버프<color=#E52A00>+") + it_UserChrBuffCount + "%</color>";
        }

        // Bonus = amount × (level total + buff) / 100. With 10000 money at 50%, a level total of
        // 12 and a buff of 3, that is 5000 × 15 / 100 = 750.
        switch (it_ApprovalSort)
        {
            case 0:
                tx_ApprovalAdd.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n보너스 투자 <color=#eba93f>") + Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.1f * (it_ComLevel + it_UserChrBuffCount) / 100)) + Language.getWord(Language.Scene.RuleTheWorld, "만") + "</color></size>";
                break;
            case 1:
                tx_ApprovalAdd.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n보너스 투자 <color=#eba93f>") + Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.3f * (it_ComLevel + it_UserChrBuffCount) / 100)) + Language.getWord(Language.Scene.RuleTheWorld, "만") + "</color></size>";
                break;
            case 2:
                tx_ApprovalAdd.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n보너스 투자 <color=#eba93f>") + Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.5f * (it_ComLevel + it_UserChrBuffCount) / 100)) + Language.getWord(Language.Scene.RuleTheWorld, "만") + "</color></size>";
                break;
        }
    }

    /// <summary>
    /// Fills tx_ApprovalAddFinish with the same figures as setApproval, without the percentage line
    /// or the company icons, then shows the confirmation panel. Its closer is pushed first so the
    /// back key can dismiss it.
    /// </summary>
    public void OnClickApproval()
    {
        audioControl.PlayButtonClick();

        // OnClickApprovalClose and OnClickApprovalAdd both pop this closer.
        BackKeyControl.AddClose(new BackKeyControl.Close(() =>
        {
            ApprovalClose();
        }));

        tx_ApprovalAddFinish.text = string.Empty;

        string st_Area = string.Empty;
        string st_Count = string.Empty;

        switch (it_Area)
        {
            case 0:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "아시아");
                break;
            case 1:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "유럽");
                break;
            case 2:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "아프리카");
                break;
            case 3:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "중동");
                break;
            case 4:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "북아메리카");
                break;
            case 5:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "남아메리카");
                break;
            case 6:
                st_Area = Language.getWord(Language.Scene.RuleTheWorld, "오세아니아");
                break;
        }

        switch (it_ApprovalSort)
        {
            case 0:
                st_Count = Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.1f));
                break;
            case 1:
                st_Count = Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.3f));
                break;
            case 2:
                st_Count = Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.5f));
                break;
        }

        tx_ApprovalAddFinish.text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "<color=#eba93f>{0}</color> 에\r\n<color=#eba93f>{1}만</color> 을\r\n투자하시겠습니까?"), st_Area, st_Count) + "<size=40>";

        // The same totals as in setApproval, recomputed from saveData at the moment of
        // confirmation.
        int it_ComLevel = 0;
        int it_UserChrBuffCount = 0;

        for (int i = 0; i < saveData.getComList().Length; i++)
        {
            if (saveData.getComList()[i].it_ComArea == it_Area)
            {
                it_ComLevel += saveData.getComList()[i].it_ComLevel;

                if (saveData.getComList()[i].it_ComChr1 != -1 && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_ChrIdx == (int)Params.ChrSort.RuleTheWorld && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_UserChrBuffCount > 0)
                {
                    it_UserChrBuffCount += Params.getChrBuffCount((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr1).it_UserChrLevel);
                }

                if (saveData.getComList()[i].it_ComChr2 != -1 && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_ChrIdx == (int)Params.ChrSort.RuleTheWorld && saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_UserChrBuffCount > 0)
                {
                    it_UserChrBuffCount += Params.getChrBuffCount((Params.ChrSort)saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_ChrIdx, saveData.getUserChrDataByUserChrIdx(saveData.getComList()[i].it_ComChr2).it_UserChrLevel);
                }
            }
        }

        tx_ApprovalAddFinish.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n\r\n지역 회사 레벨 합계 ") + it_ComLevel + "<color=#E52A00>+" + it_ComLevel + "%</color>";

        if (it_UserChrBuffCount > 0)
        {
            tx_ApprovalAddFinish.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n진선우 특수 버프<color=#E52A00>+") + it_UserChrBuffCount + "%</color>";
        }

        switch (it_ApprovalSort)
        {
            case 0:
                tx_ApprovalAddFinish.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n보너스 투자 <color=#eba93f>") + Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.1f * (it_ComLevel + it_UserChrBuffCount) / 100)) + Language.getWord(Language.Scene.RuleTheWorld, "만") + "</color></size>";
                break;
            case 1:
                tx_ApprovalAddFinish.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n보너스 투자 <color=#eba93f>") + Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.3f * (it_ComLevel + it_UserChrBuffCount) / 100)) + Language.getWord(Language.Scene.RuleTheWorld, "만") + "</color></size>";
                break;
            case 2:
                tx_ApprovalAddFinish.text += Language.getWord(Language.Scene.RuleTheWorld, "\r\n보너스 투자 <color=#eba93f>") + Util.getUnitNumber((long)(saveData.getUserData().lg_UserMoney * 0.5f * (it_ComLevel + it_UserChrBuffCount) / 100)) + Language.getWord(Language.Scene.RuleTheWorld, "만") + "</color></size>";
                break;
        }

        // The panel is shown only after both texts are complete.
        go_Approval.SetActive(true);
    }

    public void OnClickApprovalClose()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();

        ApprovalClose();
    }

    public void ApprovalClose()
    {
        go_Approval.SetActive(false);
    }

    /// <summary>
    /// Cycles 0, 1, 2 and back to 0, then rebuilds the preview for the new amount.
    /// </summary>
    public void OnClickApprovalChange()
    {
        audioControl.PlayButtonClick();

        it_ApprovalSort++;
        if (it_ApprovalSort > 2)
        {
            it_ApprovalSort = 0;
        }

        setApproval();
    }

    /// <summary>
    /// Locks navigation and the area buttons before posting, so nothing can leave the area or send
    /// a second request while the server answers. The failure branch of OnHttpRequest undoes these
    /// locks.
    /// </summary>
    public void OnClickApprovalAdd()
    {
        BackKeyControl.setEnable(false);
        bl_Back = false;
        // Pops the closer that OnClickApproval pushed for the confirmation panel, which is being
        // hidden here.
        BackKeyControl.RemoveLastClose();

        ApprovalClose();

        audioControl.PlayButtonClick();

        bt_Approval.interactable = false;
        bt_ApprovalChange.interactable = false;
        bt_AreaClose.interactable = false;

        WWWForm wwwForm = new WWWForm();
        // Sends the area and the size index, not an amount; the amount shown to the player is only
        // computed on this side for display.
        wwwForm.AddField("it_ApprovalArea", it_Area + "");
        wwwForm.AddField("it_ApprovalSort", it_ApprovalSort + "");
        wwwHelper.post("RankingApprovalAdd_v2", null, true, wwwForm);
    }

    public void OnClickRankClose()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();

        RankClose();
    }

    public void RankClose()
    {
        go_Rank.GetComponent<Animator>().SetTrigger("Finish");
    }

    /// <summary>
    /// go_Area is always activated. A player whose it_UserDevilkingRank is not -1 gets the rank
    /// panel instead of the area; otherwise the area opens only if none is open or still animating.
    /// </summary>
    public void OnClickArea(int it_Area)
    {
        if (!go_Area.activeSelf)
        {
            go_Area.SetActive(true);
        }

        if (saveData.getUserDevilkingData().it_UserDevilkingRank != -1)
        {
            audioControl.PlayButtonClick();

            BackKeyControl.AddClose(new BackKeyControl.Close(() =>
            {
                RankClose();
            }));

            go_Rank.SetActive(true);
        }
        else if (!bl_AreaOn)
        {
            audioControl.PlayButtonClick();

            BackKeyControl.AddClose(new BackKeyControl.Close(() =>
            {
                AreaClose();
            }));

            // Stored in the field so setApproval, OnClickApproval, the investment request and
            // AreaClose all act on this area.
            this.it_Area = it_Area;

            switch (it_Area)
            {
                case 0:
                    tx_AreaName.text = Language.getWord(Language.Scene.RuleTheWorld, "아시아");
                    break;
                case 1:
                    tx_AreaName.text = Language.getWord(Language.Scene.RuleTheWorld, "유럽");
                    break;
                case 2:
                    tx_AreaName.text = Language.getWord(Language.Scene.RuleTheWorld, "아프리카");
                    break;
                case 3:
                    tx_AreaName.text = Language.getWord(Language.Scene.RuleTheWorld, "중동");
                    break;
                case 4:
                    tx_AreaName.text = Language.getWord(Language.Scene.RuleTheWorld, "북아메리카");
                    break;
                case 5:
                    tx_AreaName.text = Language.getWord(Language.Scene.RuleTheWorld, "남아메리카");
                    break;
                case 6:
                    tx_AreaName.text = Language.getWord(Language.Scene.RuleTheWorld, "오세아니아");
                    break;
            }

            // Ranks are 0-based: a stored rank of 0, 1 or 2 is shown as 1st to 3rd, and -1 means
            // no rank. Everything else is shown as a percentage.
            if ((long)jo_InitialData["ja_MyAreaPositionList"][it_Area]["lg_MyAreaRank"] < 3 && (long)jo_InitialData["ja_MyAreaPositionList"][it_Area]["lg_MyAreaRank"] != -1)
            {
                tx_AreaPosition.text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위"), (long)jo_InitialData["ja_MyAreaPositionList"][it_Area]["lg_MyAreaRank"] + 1);
            }
            else
            {
                // The percentage is formatted with two decimals and split at the '.', so the
                // decimals appear in a different size: 0.1234 gives "12", then ".34", then "%".
                // Exactly "100.00" is shown as plain 100. The split relies on the formatted string
                // containing a '.'.
                string st_Position = Util.getFloatNumber((float)jo_InitialData["ja_MyAreaPositionList"][it_Area]["fl_MyAreaPosition"] * 100, 2);
                string st_PositionFront = st_Position.Substring(0, st_Position.IndexOf('.'));
                string st_PositionRear = st_Position.Substring(st_Position.IndexOf('.'), st_Position.Length - st_Position.IndexOf('.'));
                tx_AreaPosition.text = (st_Position == "100.00" ? "100<size=100>" : st_PositionFront + "<size=100>" + st_PositionRear) + "%</size>";
            }

            tx_UserDevilkingFame.text = Language.getWord(Language.Scene.RuleTheWorld, "마왕 명성 ") + saveData.getUserDevilkingData().it_UserDevilkingFame;
            // The amount needed for the next fame level is twice the missing experience: MaxEXE
            // 500 and EXE 320 give (500 - 320) × 2 = 360.
            tx_UserDevilkingFameMoney.text = Language.getWord(Language.Scene.RuleTheWorld, "다음 명성까지 필요 투자 금액 ") + Util.getUnitNumber((saveData.getUserDevilkingData().it_UserDevilkingMaxEXE - saveData.getUserDevilkingData().it_UserDevilkingEXE) * 2) + Language.getWord(Language.Scene.RuleTheWorld, "만");
            // Both values are cast to float so the fill ratio is fractional rather than integer
            // division.
            im_UserDevilkingEXE.fillAmount = (float)saveData.getUserDevilkingData().it_UserDevilkingEXE / (float)saveData.getUserDevilkingData().it_UserDevilkingMaxEXE;

            audioControl.PlayButtonClick();

            // Every opening starts at the smallest investment size.
            it_ApprovalSort = 0;
            setApproval();

            am_RuleTheWorldUI.SetTrigger("AreaAppear");
            bl_AreaOn = true;
            // The flag is set before the animation starts and cleared only at the end of
            // AreaMoveBack.
            StartCoroutine(AreaMoveFront(it_Area));
        }
    }

    public void OnClickAreaClose()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();

        AreaClose();
    }

    /// <summary>
    /// Animates whichever area was opened last, since it_Area is read from the field.
    /// </summary>
    public void AreaClose()
    {
        am_RuleTheWorldUI.SetTrigger("AreaDisappear");
        StartCoroutine(AreaMoveBack(it_Area));
    }

    /// <summary>
    /// Moves the area from its map place to its close-up place over about 0.4 seconds, in steps of
    /// Time.fixedDeltaTime waited out with WaitForSeconds. Position, Euler angles and scale are
    /// interpolated linearly towards the Params targets, while child 1's text fades from opaque to
    /// clear.
    /// </summary>
    IEnumerator AreaMoveFront(int it_Area)
    {
        // During the animation the area sits under the instance transform, and it moves to
        // tf_AreaMap once the animation ends.
        rt_AreaList[it_Area].SetParent(tf_AreaMapInstance);

        Vector2 v2_InitialPosition = rt_AreaList[it_Area].anchoredPosition;
        Vector3 v3_InitialAngle = rt_AreaList[it_Area].localRotation.eulerAngles;
        Vector3 v3_InitialScale = rt_AreaList[it_Area].localScale;

        // The step count is 0.4 / fixedDeltaTime truncated, plus one; with a 0.02 step that is
        // about twenty steps. The snap after the loop sets the exact end pose however the float
        // division rounds.
        for (int i = 0; i < (int)(0.4f / Time.fixedDeltaTime) + 1; i++)
        {
            // Only the alpha changes, going from 1 down towards 0 as i grows.
            rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color = new Color(rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.r, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.g, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.b, 1 - 1 * Time.fixedDeltaTime / 0.4f * i);

            rt_AreaList[it_Area].anchoredPosition = v2_InitialPosition + (Params.v2_AreaMapList[it_Area] - v2_InitialPosition) * Time.fixedDeltaTime / 0.4f * i;
            rt_AreaList[it_Area].localRotation = Quaternion.Euler(v3_InitialAngle + (Params.v3_AreaMapAngleList[it_Area] - v3_InitialAngle) * Time.fixedDeltaTime / 0.4f * i);
            rt_AreaList[it_Area].localScale = v3_InitialScale + (Params.v3_AreaMapScaleList[it_Area] - v3_InitialScale) * Time.fixedDeltaTime / 0.4f * i;

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // Final parent and exact target values, so the close-up pose does not depend on the loop
        // reaching t = 1.
        rt_AreaList[it_Area].SetParent(tf_AreaMap);

        rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color = new Color(rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.r, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.g, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.b, 0);
        rt_AreaList[it_Area].anchoredPosition = Params.v2_AreaMapList[it_Area];
        rt_AreaList[it_Area].localRotation = Quaternion.Euler(Params.v3_AreaMapAngleList[it_Area]);
        rt_AreaList[it_Area].localScale = Params.v3_AreaMapScaleList[it_Area];
    }

    /// <summary>
    /// The reverse of AreaMoveFront: it animates back to the map place, identity rotation and unit
    /// scale while the label fades in, then clears bl_AreaOn.
    /// </summary>
    IEnumerator AreaMoveBack(int it_Area)
    {
        rt_AreaList[it_Area].SetParent(tf_MapAreaInstance);

        Vector2 v2_InitialPosition = rt_AreaList[it_Area].anchoredPosition;
        Vector3 v3_InitialAngle = rt_AreaList[it_Area].localRotation.eulerAngles;
        // eulerAngles reports angles from 0 to 360, so subtracting 360 from y makes a reported 330
        // become -30 and the rotation back to 0 takes the short way.
        v3_InitialAngle.y -= 360;
        Vector3 v3_InitialScale = rt_AreaList[it_Area].localScale;

        for (int i = 0; i < (int)(0.4f / Time.fixedDeltaTime) + 1; i++)
        {
            rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color = new Color(rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.r, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.g, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.b, 1 * Time.fixedDeltaTime / 0.4f * i);

            rt_AreaList[it_Area].anchoredPosition = v2_InitialPosition + (Params.v2_MapAreaList[it_Area] - v2_InitialPosition) * Time.fixedDeltaTime / 0.4f * i;
            rt_AreaList[it_Area].localRotation = Quaternion.Euler(v3_InitialAngle + (new Vector3(0, 0)  - v3_InitialAngle) * Time.fixedDeltaTime / 0.4f * i);
            rt_AreaList[it_Area].localScale = v3_InitialScale + (new Vector3(1, 1) - v3_InitialScale) * Time.fixedDeltaTime / 0.4f * i;

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        rt_AreaList[it_Area].SetParent(tf_MapArea);

        rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color = new Color(rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.r, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.g, rt_AreaList[it_Area].GetChild(1).GetComponent<Text>().color.b, 1);
        rt_AreaList[it_Area].anchoredPosition = Params.v2_MapAreaList[it_Area];
        rt_AreaList[it_Area].localRotation = Quaternion.Euler(new Vector3(0,0));
        rt_AreaList[it_Area].localScale = new Vector3(1,1,1);
        // Area 3 is moved last among its siblings so it is drawn above them, whichever area was
        // animated.
        rt_AreaList[3].SetAsLastSibling();

        // From here OnClickArea may open an area again.
        bl_AreaOn = false;
    }

    /// <summary>
    /// The box sequence starts only when the initial response supplied at least one reward box.
    /// </summary>
    public void OnClickRankingRewardClose()
    {
        audioControl.PlayButtonClick();

        go_RankingReward.SetActive(false);

        if (ja_RareBoxList != null && ja_RareBoxList.Count > 0)
        {
            StartCoroutine("MakeBox");
        }
    }

    /// <summary>
    /// Rebuilds the ranking panel for the current state: the top-three portraits, then one row per
    /// entry in each list, and in Friend state the three section dividers.
    /// </summary>
    public void setData()
    {
        if (!go_AllRank.activeSelf)
        {
            go_AllRank.SetActive(true);
        }

        // The last three children are the dividers, which the end of this method keeps last, so
        // the loop skips them. Destroy takes effect at the end of the frame, so childCount and the
        // indexes stay stable during the loop.
        for (int i = 0; i < rt_SurroundRankList.childCount - 3; i++)
        {
            Destroy(rt_SurroundRankList.GetChild(i).gameObject);
        }
         
        if (state == State.All)
        {
            tx_Label.text = Language.getWord(Language.Scene.RuleTheWorld, "상위 랭커 30명");

            rt_FriendDivider.gameObject.SetActive(false);
            rt_FacebookFriendDivider.gameObject.SetActive(false);
            rt_TwitterFriendDivider.gameObject.SetActive(false);

            tx_MyPosition.text = st_UserAllPosition;
            tx_MyFame.text = Language.getWord(Language.Scene.RuleTheWorld, "명성\r\n") + saveData.getUserDevilkingData().it_UserDevilkingFame;

            // Slots for rank keys "0" to "2" are filled in reverse child order, so 1st place goes
            // to child 2. A missing key shows the blank sprite, a label for an undecided place and
            // no view button.
            for (int i = 0; i < 3; i++)
            {
                Transform tf_TopRank = rt_TopRankList.GetChild(2 - i);
                if (jo_TopRankList.TryGetValue("" + i, out var na))
                {
                    tf_TopRank.gameObject.SetActive(true);

                    tf_TopRank.GetComponent<Image>().sprite = Resources.Load(Params.getRankingChrPath((int)jo_TopRankList[i + ""]["it_UserChrMain"], (int)jo_TopRankList[i + ""]["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                    tf_TopRank.GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위"), i + 1) + "\r\n" + jo_TopRankList[i + ""]["st_UserDevilkingName"].ToString();
                    // Child 1 is the view button, hidden on the player's own entry.
                    tf_TopRank.GetChild(1).gameObject.SetActive(!((int)jo_TopRankList[i + ""]["it_UserIdx"] == saveData.getUserData().it_UserIdx));
                }
                else
                {
                    tf_TopRank.GetComponent<Image>().sprite = Resources.Load(Params.st_RankingBlankPath, typeof(Sprite)) as Sprite;
                    tf_TopRank.GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위 미정"), i + 1);
                    tf_TopRank.GetChild(1).gameObject.SetActive(false);
                }
            }

            // 75 pixels per row plus a 10-pixel margin: 30 entries need 2260 pixels.
            rt_SurroundRankList.sizeDelta = new Vector2(rt_SurroundRankList.sizeDelta.x, jo_TopRankList.Count * 75 + 10);

            int it_TopIndex = 0;
            int it_IndexGap = 0;

            // Row k spans offsets -80 - 75k to -10 - 75k, so each row is 70 pixels high with a
            // 5-pixel gap: row 0 covers -80 to -10 and row 1 covers -155 to -85.
            for (int i = 0; i < jo_TopRankList.Count; i++)
            {
                GameObject go_RankItem = Instantiate(oj_RankItem) as GameObject;
                go_RankItem.transform.SetParent(rt_SurroundRankList);
                go_RankItem.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                go_RankItem.GetComponent<RectTransform>().offsetMin = new Vector2(7, -80 - 75 * it_TopIndex);
                go_RankItem.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -10 - 75 * it_TopIndex);
                go_RankItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                // Keys may skip numbers, so getData returns the first key at or after i + gap and
                // reports it; gap carries the number skipped so far. With keys "0", "1" and "3",
                // the third lookup asks for 2, finds 3 and sets the gap to 1.
                go_RankItem.GetComponent<RankItemControl>().setData(getData(jo_TopRankList, i + it_IndexGap, out int it_LastIndex), 0);

                it_IndexGap = it_LastIndex - i;

                it_TopIndex++;
            }
        }
        else if(state == State.Friend)
        {
            // Friend view: three lists stacked under their own dividers, each section shifted 50
            // pixels further down to make room for its divider.
            tx_Label.text = Language.getWord(Language.Scene.RuleTheWorld, "친구 전체 순위");

            rt_FriendDivider.gameObject.SetActive(true);
            rt_FacebookFriendDivider.gameObject.SetActive(true);
            rt_TwitterFriendDivider.gameObject.SetActive(true);

            tx_MyPosition.text = st_UserFriendPosition;
            tx_MyFame.text = Language.getWord(Language.Scene.RuleTheWorld, "명성\r\n") + saveData.getUserDevilkingData().it_UserDevilkingFame;

            for (int i = 0; i < 3; i++)
            {
                Transform tf_TopRank = rt_TopRankList.GetChild(2 - i);
                if (jo_FriendTopRankList.TryGetValue("" + i, out var na))
                {
                    tf_TopRank.gameObject.SetActive(true);

                    tf_TopRank.GetComponent<Image>().sprite = Resources.Load(Params.getRankingChrPath((int)jo_FriendTopRankList[i + ""]["it_UserChrMain"], (int)jo_FriendTopRankList[i + ""]["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                    tf_TopRank.GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위"), i + 1) + "\r\n" + jo_FriendTopRankList[i + ""]["st_UserDevilkingName"].ToString();
                    tf_TopRank.GetChild(1).gameObject.SetActive(!((int)jo_FriendTopRankList[i + ""]["it_UserIdx"] == saveData.getUserData().it_UserIdx));
                }
                else
                {
                    tf_TopRank.GetComponent<Image>().sprite = Resources.Load(Params.st_RankingBlankPath, typeof(Sprite)) as Sprite;
                    tf_TopRank.GetChild(0).GetComponent<Text>().text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위 미정"), i + 1);
                    tf_TopRank.GetChild(1).gameObject.SetActive(false);
                }
            }
            
            // 75 pixels per row across all three lists, plus 150 for the three divider spaces,
            // minus 10.
            rt_SurroundRankList.GetComponent<RectTransform>().sizeDelta = new Vector2(rt_SurroundRankList.sizeDelta.x, (jo_FriendRankList.Count + jo_FacebookFriendRankList.Count + jo_TwitterFriendRankList.Count) * 75 + 150 - 10);

            int it_TopIndex = 0;
            int it_IndexGap = 0;

            for (int i = 0; i < jo_FriendRankList.Count; i++)
            {
                GameObject go_RankItem = Instantiate(oj_RankItem) as GameObject;
                go_RankItem.transform.SetParent(rt_SurroundRankList);
                go_RankItem.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                // Friend rows start 40 pixels lower than the rows of the All view, below the first
                // divider.
                go_RankItem.GetComponent<RectTransform>().offsetMin = new Vector2(7, -120 - 75 * it_TopIndex);
                go_RankItem.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -50 - 75 * it_TopIndex);
                go_RankItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                go_RankItem.GetComponent<RankItemControl>().setData(getData(jo_FriendRankList, i + it_IndexGap, out int it_LastIndex), 0);

                it_IndexGap = it_LastIndex - i;

                it_TopIndex++;
            }

            // Row index and key gap restart for each list; the row offsets add the counts of the
            // earlier lists instead.
            it_TopIndex = 0;
            it_IndexGap = 0;

            for (int i = 0; i < jo_FacebookFriendRankList.Count; i++)
            {
                GameObject go_RankItem = Instantiate(oj_RankItem) as GameObject;
                go_RankItem.transform.SetParent(rt_SurroundRankList);
                go_RankItem.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                // The second list's rows follow the friend rows, 50 pixels lower again for the
                // second divider.
                go_RankItem.GetComponent<RectTransform>().offsetMin = new Vector2(7, -170 - 75 * (it_TopIndex + jo_FriendRankList.Count));
                go_RankItem.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -100 - 75 * (it_TopIndex + jo_FriendRankList.Count));
                go_RankItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                go_RankItem.GetComponent<RankItemControl>().setData(getData(jo_FacebookFriendRankList, i + it_IndexGap, out int it_LastIndex), 0);

                it_IndexGap = it_LastIndex - i;

                it_TopIndex++;
            }

            it_TopIndex = 0;
            it_IndexGap = 0;

            for (int i = 0; i < jo_TwitterFriendRankList.Count; i++)
            {
                GameObject go_RankItem = Instantiate(oj_RankItem) as GameObject;
                go_RankItem.transform.SetParent(rt_SurroundRankList);
                go_RankItem.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                // The third list follows both earlier lists, another 50 pixels down for the third
                // divider.
                go_RankItem.GetComponent<RectTransform>().offsetMin = new Vector2(7, -220 - 75 * (it_TopIndex + jo_FriendRankList.Count + jo_FacebookFriendRankList.Count));
                go_RankItem.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -150 - 75 * (it_TopIndex + jo_FriendRankList.Count + jo_FacebookFriendRankList.Count));
                go_RankItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                go_RankItem.GetComponent<RankItemControl>().setData(getData(jo_TwitterFriendRankList, i + it_IndexGap, out int it_LastIndex), 0);

                it_IndexGap = it_LastIndex - i;

                it_TopIndex++;
            }

            // Same divider placement as the scroll listener in Start, so the dividers are right as
            // soon as the list is built, before any scroll event.
            if (tf_RankList.localPosition.y > 0)
            {
                rt_FriendDivider.localPosition = new Vector2(0, -tf_RankList.localPosition.y);
            }
            else
            {
                rt_FriendDivider.localPosition = new Vector2(0, 0);
            }

            rt_FacebookFriendDivider.localPosition = new Vector2(0, -(rt_FriendDivider.rect.height + it_Gap) - 75 * jo_FriendRankList.Count);
            if (rt_FacebookFriendDivider.localPosition.y > rt_FriendDivider.localPosition.y - rt_FriendDivider.rect.height)
            {
                rt_FacebookFriendDivider.localPosition = new Vector2(rt_FacebookFriendDivider.localPosition.x, rt_FriendDivider.localPosition.y - rt_FriendDivider.rect.height);
            }

            rt_TwitterFriendDivider.localPosition = new Vector2(0, -(rt_FriendDivider.rect.height + it_Gap + rt_FacebookFriendDivider.rect.height + it_Gap) - 75 * (jo_FriendRankList.Count + jo_FacebookFriendRankList.Count));
            if (rt_TwitterFriendDivider.localPosition.y > rt_FacebookFriendDivider.localPosition.y - rt_FacebookFriendDivider.rect.height)
            {
                rt_TwitterFriendDivider.localPosition = new Vector2(rt_TwitterFriendDivider.localPosition.x, rt_FacebookFriendDivider.localPosition.y - rt_FacebookFriendDivider.rect.height);
            }

            if (rt_FacebookFriendDivider.position.y < rt_RankList.position.y - rt_RankList.rect.height + rt_FacebookFriendDivider.rect.height + rt_TwitterFriendDivider.rect.height)
            {
                rt_FacebookFriendDivider.position = new Vector3(rt_FacebookFriendDivider.position.x, rt_RankList.position.y - rt_RankList.rect.height + rt_FacebookFriendDivider.rect.height + rt_TwitterFriendDivider.rect.height);
            }

            if (rt_TwitterFriendDivider.position.y < rt_RankList.position.y - rt_RankList.rect.height + rt_TwitterFriendDivider.rect.height)
            {
                rt_TwitterFriendDivider.position = new Vector3(rt_TwitterFriendDivider.position.x, rt_RankList.position.y - rt_RankList.rect.height + rt_TwitterFriendDivider.rect.height);
            }
        }
        // The dividers end up as the last three children in this order, which draws them over the
        // rows and lets the next rebuild skip them.
        rt_FriendDivider.SetAsLastSibling();
        rt_FacebookFriendDivider.SetAsLastSibling();
        rt_TwitterFriendDivider.SetAsLastSibling();
    }

    /// <summary>
    /// Writes the overall result text and scales each area marker from jo_InitialData;
    /// FundingResult calls it again after merging new ranks.
    /// </summary>
    public void SetInitialData()
    {
        // A 0-based overall rank other than -1 is shown as a place; failing that, a position other
        // than -1 is shown as a top percentage; otherwise the not-invested text appears.
        if ((long)jo_InitialData["lg_MyAllRank"] != -1)
        {
            tx_AllPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "세계정복률 <size=60>") + string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위"), (long)jo_InitialData["lg_MyAllRank"] + 1) + "</size>";
        }
        else if ((long)jo_InitialData["fl_MyAllPosition"] != -1)
        {
            // A position of exactly 1 shows 100; anything else is multiplied by 100 with one
            // decimal, so 0.256 shows 25.6.
            tx_AllPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "세계정복률 <size=60>") + Language.getWord(Language.Scene.RuleTheWorld, "상위") + " " + ((float)jo_InitialData["fl_MyAllPosition"] == 1 ? "100" : Util.getFloatNumber((float)jo_InitialData["fl_MyAllPosition"] * 100, 1)) + "%</size>";
        }
        else
        {
            tx_AllPosition.text = Language.getWord(Language.Scene.RuleTheWorld, "세계정복률 <size=60>") + Language.getWord(Language.Scene.RuleTheWorld, "투자 전") + "</size>";
        }

        JArray ja_MyAreaPositionList = (JArray)jo_InitialData["ja_MyAreaPositionList"];

        for (int i = 0; i < ja_MyAreaPositionList.Count; i++)
        {
            // Each area marker is scaled by 1 minus the percentile. A stored -1 (not
            // invested) gives a scale of 0, which hides the marker.
            float fl_Scale = (float)ja_MyAreaPositionList[i]["fl_MyAreaPosition"] == -1 ? 0 : 1 - (float)ja_MyAreaPositionList[i]["fl_MyAreaPosition"];
            rt_AreaPositionList[i].localScale = new Vector2(fl_Scale, fl_Scale);
        }
    }

    /// <summary>
    /// Returns the entry at the first numeric key at or after it_Index and reports that key in
    /// it_LastIndex, recursing once per missing key.
    /// </summary>
    JObject getData(JObject jo_DataList, int it_Index, out int it_LastIndex)
    {
        if(jo_DataList.TryGetValue(it_Index + "", out JToken jt_Data))
        {
            it_LastIndex = it_Index;

            return (JObject)jt_Data;
        }

        // Pre-increment moves past the missing key before the next lookup.
        return getData(jo_DataList, ++it_Index, out it_LastIndex);
    }

    /// <summary>
    /// Plays the money effect for 3.5 seconds, then re-enables the approval buttons and passes the
    /// result to the area view. The investment controls are hidden, the new ranks are merged into
    /// jo_InitialData and the area texts are rebuilt.
    /// </summary>
    IEnumerator FundingResult(JObject jo_Data)
    {
        go_MoneyRain.SetActive(true);

        yield return new WaitForSeconds(3.5f);

        go_MoneyRain.SetActive(false);

        // Paired with the disabling done in OnClickApprovalAdd.
        bt_Approval.interactable = true;
        bt_ApprovalChange.interactable = true;

        ruleTheWorldAreaControl.setData(audioControl, jo_Data);

        tx_ApprovalAdd.gameObject.SetActive(false);
        bt_Approval.gameObject.SetActive(false);
        bt_ApprovalChange.gameObject.SetActive(false);

        // Merging the new ranks into jo_InitialData lets SetInitialData and later area clicks show
        // them without another initial request.
        jo_InitialData["lg_MyAllRank"] = (long)jo_Data["lg_MyAllRank"];
        jo_InitialData["fl_MyAllPosition"] = (float)jo_Data["fl_MyAllPosition"];
        // The entry updated is the one named by the response's it_Area, while the text below reads
        // this.it_Area, which is the area the request sent.
        jo_InitialData["ja_MyAreaPositionList"][(int)jo_Data["it_Area"]]["lg_MyAreaRank"] = (float)jo_Data["lg_MyAreaRank"];
        jo_InitialData["ja_MyAreaPositionList"][(int)jo_Data["it_Area"]]["fl_MyAreaPosition"] = (float)jo_Data["fl_MyAreaPosition"];

        // Same rank-or-percentage rule as in OnClickArea.
        if ((long)jo_InitialData["ja_MyAreaPositionList"][it_Area]["lg_MyAreaRank"] < 3 && (long)jo_InitialData["ja_MyAreaPositionList"][it_Area]["lg_MyAreaRank"] != -1)
        {
            tx_AreaPosition.text = string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위"), (long)jo_InitialData["ja_MyAreaPositionList"][it_Area]["lg_MyAreaRank"] + 1);
        }
        else
        {
            string st_Position = Util.getFloatNumber((float)jo_InitialData["ja_MyAreaPositionList"][it_Area]["fl_MyAreaPosition"] * 100, 2);
            string st_PositionFront = st_Position.Substring(0, st_Position.IndexOf('.'));
            string st_PositionRear = st_Position.Substring(st_Position.IndexOf('.'), st_Position.Length - st_Position.IndexOf('.'));
            tx_AreaPosition.text = (st_Position == "100.00" ? "100<size=100>" : st_PositionFront + "<size=100>" + st_PositionRear) + "%</size>";
        }

        // Refreshes the overall text and marker scales, then the preview with the money left after
        // the investment.
        SetInitialData();
        setApproval();
    }

    /// <summary>
    /// Spawns one reward box every 0.3 seconds. Up to five go in a single centred row at y -75;
    /// more are split into a top row of half the boxes, rounded up, at y 30 and a bottom row at y
    /// -150. When the count of opened boxes reaches the total, BoxFinish runs.
    /// </summary>
    IEnumerator MakeBox()
    {
        tf_BoxList.gameObject.SetActive(true);

        it_GetItemOpenCount = 0;

        // Centred layout, 250 pixels apart: x = -(n - 1) × 125 + 250i, so three boxes sit at -250,
        // 0 and 250.
        if (ja_RareBoxList.Count <= 5)
        {
            for (int i = 0; i < ja_RareBoxList.Count; i++)
            {
                yield return new WaitForSeconds(0.3f);

                GameObject go_BoxRare = Instantiate(oj_BoxRare, tf_BoxList.GetChild(0)) as GameObject;
                // Each box's callback counts one opening; only the callback that brings the count
                // up to the total starts BoxFinish.
                go_BoxRare.GetComponent<BoxControl>().setData((int)ja_RareBoxList[i]["it_Sort"], (int)ja_RareBoxList[i]["it_Count"], new BoxControl.OnGetItem(() => {

                    it_GetItemOpenCount++;

                    if (it_GetItemOpenCount == ja_RareBoxList.Count)
                    {
                        StartCoroutine("BoxFinish");
                    }
                }));
                go_BoxRare.transform.localPosition = new Vector2(-(ja_RareBoxList.Count - 1) * 125 + 250 * i, -75);
            }
        }
        else
        {
            // Seven boxes give a top row of 4 (at -375, -125, 125, 375) and a bottom row of 3 (at
            // -250, 0, 250).
            int it_TopCount = 0;

            if (ja_RareBoxList.Count % 2 == 0)
            {
                it_TopCount = ja_RareBoxList.Count / 2;
            }
            else
            {
                it_TopCount = ja_RareBoxList.Count / 2 + 1;
            }

            for (int i = 0; i < it_TopCount; i++)
            {
                yield return new WaitForSeconds(0.3f);

                GameObject go_BoxRare = Instantiate(oj_BoxRare, tf_BoxList.GetChild(0)) as GameObject;
                go_BoxRare.GetComponent<BoxControl>().setData((int)ja_RareBoxList[i]["it_Sort"], (int)ja_RareBoxList[i]["it_Count"], new BoxControl.OnGetItem(() => {

                    it_GetItemOpenCount++;

                    if (it_GetItemOpenCount == ja_RareBoxList.Count)
                    {
                        bt_BoxAllOpen.interactable = false;
                        StartCoroutine("BoxFinish");
                    }
                }));
                // Same centring formula applied to the top row's own count.
                go_BoxRare.transform.localPosition = new Vector2(-(it_TopCount - 1) * 125 + 250 * i, 30);

            }

            for (int i = it_TopCount; i < ja_RareBoxList.Count; i++)
            {
                yield return new WaitForSeconds(0.3f);

                GameObject go_BoxRare = Instantiate(oj_BoxRare, tf_BoxList.GetChild(0)) as GameObject;
                go_BoxRare.GetComponent<BoxControl>().setData((int)ja_RareBoxList[i]["it_Sort"], (int)ja_RareBoxList[i]["it_Count"], new BoxControl.OnGetItem(() => {

                    it_GetItemOpenCount++;

                    if (it_GetItemOpenCount == ja_RareBoxList.Count)
                    {
                        bt_BoxAllOpen.interactable = false;
                        StartCoroutine("BoxFinish");
                    }
                }));
                // The bottom row is centred on its own count, with its index starting from 0.
                go_BoxRare.transform.localPosition = new Vector2(-(ja_RareBoxList.Count - it_TopCount - 1) * 125 + 250 * (i - it_TopCount), -150);
            }
        }

        // Fired only after every box has been spawned.
        tf_BoxList.GetComponent<Animator>().SetTrigger("ButtonUp");
    }

    /// <summary>
    /// After 1.5 seconds the button is re-enabled and relabelled with the confirm key, and
    /// OnClickBoxAllOpen then closes the box list.
    /// </summary>
    public IEnumerator BoxFinish()
    {
        yield return new WaitForSeconds(1.5f);

        bt_BoxAllOpen.interactable = true;
        bt_BoxAllOpen.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.RuleTheWorld, "확인");
    }

    /// <summary>
    /// Before every box is opened it opens all of them; once every box is opened it hides the box
    /// list.
    /// </summary>
    public void OnClickBoxAllOpen()
    {
        audioControl.PlayButtonClick();

        // Equality with the box count marks every box as opened.
        if (it_GetItemOpenCount == ja_RareBoxList.Count)
        {
            tf_BoxList.gameObject.SetActive(false);
        }
        else
        {
            // Opens each spawned box through its own click handler, so its OnGetItem callback
            // updates the shared count.
            for (int i = 0; i < tf_BoxList.GetChild(0).childCount; i++)
            {
                GameObject go_Item = tf_BoxList.GetChild(0).GetChild(i).gameObject;
                go_Item.GetComponent<BoxControl>().OnClickItem();
            }
        }
    }

    /// <summary>
    /// Handles responses by URL name. Each branch parses the body and acts only when Header.Code
    /// equals WWWHelper.OK; only the investment branch handles other codes.
    /// </summary>
    void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        // Initial data: stores it, shows the overall texts and, when a weekly result notice is
        // present, builds the result panel and applies the rewards.
        if (st_Url == "RankingInitial_v2")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            // Whatever the code, the InitialAppear animation at the end of this branch still
            // fires.
            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                jo_InitialData = (JObject)jo_Json["Data"];
                SetInitialData();

                // The notice timestamp is saved, and the panel announces the top player by the
                // name in st_TopRankUserDevilkingName.
                if (((JObject)jo_Json["Data"]).TryGetValue("dt_NotifRankingReward", out JToken jt_DTNotifRankingReward))
                {
                    saveData.getNotifData().dt_NotifRankingReward = (string)jt_DTNotifRankingReward;

                    go_RankingReward.SetActive(true);

                    tx_RankingReward.text = "<size=50><color=#eba93f>" + (string)jo_Json["Data"]["st_TopRankUserDevilkingName"] + Language.getWord(Language.Scene.RuleTheWorld, "</color> 마왕이\r\n세계를 정복하였습니다</size>\r\n") + Language.getWord(Language.Scene.RuleTheWorld, "이번주 정복자 버프 권한은\r\n") + (string)jo_Json["Data"]["st_TopRankUserDevilkingName"] + Language.getWord(Language.Scene.RuleTheWorld, " 마왕에게 있습니다\r\n\r\n");

                    // Present only when the player has a past position. The stored 0-based rank is
                    // increased by one, so -1 becomes 0 and means unranked; ranked players get the
                    // box message with their place.
                    if (((JObject)jo_Json["Data"]).TryGetValue("fl_PastMyAllPosition", out JToken jt_FLPastMyAllPosition))
                    {
                        ja_RareBoxList = (JArray)jo_Json["Data"]["ja_RareBoxList"];

                        // A past rank of 4 is shown as 5.
                        long lg_PastMyAllRank = (long)jo_Json["Data"]["lg_PastMyAllRank"] + 1;
                        if (lg_PastMyAllRank != 0)
                        {
                            tx_RankingReward.text += saveData.getUserDevilkingData().st_UserDevilkingName + Language.getWord(Language.Scene.RuleTheWorld, " 마왕님은\r\n") + lg_PastMyAllRank + Language.getWord(Language.Scene.RuleTheWorld, " 등을 하셨습니다\r\n보상으로 희귀 상자를 드립니다\r\n") + Language.getWord(Language.Scene.RuleTheWorld, "<size=50><color=#eba93f>희귀 상자 ") + Util.getUnitNumber(ja_RareBoxList.Count) + Language.getWord(Language.Scene.RuleTheWorld, "개") + "</color></size>";

                            tx_RankingRewardButton.text = Language.getWord(Language.Scene.RuleTheWorld, "보상 받기");
                        }
                        else if ((float)jo_Json["Data"]["fl_PastMyAllPosition"] <= 0.9f)
                        {
                            // Unranked players with a past position of 0.9 or less still get
                            // boxes, with the position shown as a percentage to two decimals;
                            // above 0.9 they get the no-reward text and a confirm button.
                            tx_RankingReward.text += saveData.getUserDevilkingData().st_UserDevilkingName + Language.getWord(Language.Scene.RuleTheWorld, " 마왕님은\r\n상위 ") + Util.getFloatNumber((float)jo_Json["Data"]["fl_PastMyAllPosition"] * 100, 2) + Language.getWord(Language.Scene.RuleTheWorld, "%를 하셨습니다\r\n보상으로 희귀 상자를 드립니다\r\n") + Language.getWord(Language.Scene.RuleTheWorld, "<size=50><color=#eba93f>희귀 상자 ") + Util.getUnitNumber(ja_RareBoxList.Count) + Language.getWord(Language.Scene.RuleTheWorld, "개") + "</color></size>";

                            tx_RankingRewardButton.text = Language.getWord(Language.Scene.RuleTheWorld, "보상 받기");
                        }
                        else
                        {
                            tx_RankingReward.text += saveData.getUserDevilkingData().st_UserDevilkingName + Language.getWord(Language.Scene.RuleTheWorld, " 마왕님은\r\n순위권에 들어가지 못하셨군요\r\n아쉽지만 다음 기회에~!");
                            tx_RankingRewardButton.text = Language.getWord(Language.Scene.RuleTheWorld, "확인");
                        }

                        // Shop counts, weapons, reinforce protection and notification data are
                        // replaced from the response; the ad-free time and material list only when
                        // the response carries them.
                        JArray ja_UserShopList = (JArray)jo_Json["Data"]["ja_UserShopList"];
                        for (int i = 0; i < ja_UserShopList.Count; i++)
                        {
                            saveData.setUserShopCount((Params.ShopSort)(int)ja_UserShopList[i]["it_ShopIdx"], (int)ja_UserShopList[i]["it_ShopCount"]);
                        }

                        saveData.setWeaponList(jo_Json["Data"]["ja_WeaponList"].ToString());
                        saveData.getUserData().it_UserReinforceProtect = (int)jo_Json["Data"]["it_UserReinforceProtect"];
                        saveData.setNotifData(jo_Json["Data"]["jo_NotifData"].ToString());

                        if (((JObject)jo_Json["Data"]).TryGetValue("dt_UserADFreeFinishTime", out JToken jt_DTAD))
                        {
                            saveData.getUserData().dt_UserADFreeFinishTime = (string)jt_DTAD;
                        }

                        if (((JObject)jo_Json["Data"]).TryGetValue("ja_UserMaterialList", out JToken jt_MaterialList))
                        {
                            saveData.setUserMaterialList(jt_MaterialList.ToString());
                        }
                    }
                    else
                    {
                        tx_RankingReward.text += saveData.getUserDevilkingData().st_UserDevilkingName + Language.getWord(Language.Scene.RuleTheWorld, " 마왕님은\r\n순위권에 들어가지 못하셨군요\r\n아쉽지만 다음 기회에~!");
                        tx_RankingRewardButton.text = Language.getWord(Language.Scene.RuleTheWorld, "확인");
                    }

                    // Max rank and win count are updated whenever a notice arrives and the fields
                    // are present.
                    if (((JObject)jo_Json["Data"]).TryGetValue("it_UserRuleTheWorldMaxRank", out JToken jt_MaxRank))
                    {
                        saveData.getUserData().it_UserRuleTheWorldMaxRank = (int)jt_MaxRank;
                    }

                    if (((JObject)jo_Json["Data"]).TryGetValue("it_UserRuleTheWorldWinCount", out JToken jt_WinCount))
                    {
                        saveData.getUserData().it_UserRuleTheWorldWinCount = (int)jt_WinCount;
                    }
                }
            }

            // The screen's opening animation waits for this response.
            am_RuleTheWorldUI.SetTrigger("InitialAppear");
        }
        else if (st_Url == "RankingAll")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // Ranking lists: builds the position strings, stores all five lists, rebuilds the
                // panel, then pushes its closer and plays the opening animation.
                fl_UserPosition = (float)jo_Json["Data"]["fl_UserPosition"];

                // A rank other than -1 is shown as a 1-based place; otherwise a position of -1
                // shows the not-invested text, and any other value is shown as a percentage with
                // one decimal.
                st_UserAllPosition = (long)jo_Json["Data"]["lg_UserRank"] != -1 ? string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위"), (long)jo_Json["Data"]["lg_UserRank"] + 1) : (fl_UserPosition == -1 ? Language.getWord(Language.Scene.RuleTheWorld, "투자 전") : Util.getFloatNumber((float)jo_Json["Data"]["fl_UserPosition"] * 100, 1) + "%");
                // Compares against the same localized not-invested word, so the friend text shows
                // not-invested exactly when the overall text does; otherwise it shows the 1-based
                // friend rank.
                st_UserFriendPosition = st_UserAllPosition == Language.getWord(Language.Scene.RuleTheWorld, "투자 전") ? Language.getWord(Language.Scene.RuleTheWorld, "투자 전") : string.Format(Language.getWord(Language.Scene.RuleTheWorld, "{0}위"), (long)jo_Json["Data"]["lg_UserFriendRank"] + 1);
                jo_TopRankList = (JObject)jo_Json["Data"]["jo_TopRankList"];
                jo_FriendTopRankList = (JObject)jo_Json["Data"]["jo_FriendTopRankList"];
                jo_FriendRankList = (JObject)jo_Json["Data"]["jo_FriendRankList"];
                jo_FacebookFriendRankList = (JObject)jo_Json["Data"]["jo_FacebookFriendRankList"];
                jo_TwitterFriendRankList = (JObject)jo_Json["Data"]["jo_TwitterFriendRankList"];

                // The lists are stored above before setData reads them.
                setData();

                // Paired with the pop in OnClickRankingClose.
                BackKeyControl.AddClose(new BackKeyControl.Close(() =>
                {
                    RankingClose();
                }));

                am_RuleTheWorldUI.SetTrigger("RankingAppear");
            }
        }
        else if (st_Url == "RankingApprovalAdd_v2")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            // Investment accepted: the daily mission fields are copied only when the response
            // includes dt_UserDailyMissionTime; money, ranks, play count and each listed
            // character's remaining buff uses are then updated.
            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                if (((JObject)jo_Json["Data"]).TryGetValue("dt_UserDailyMissionTime", out JToken jt_DTUserDailyMissionTime))
                {
                    saveData.getUserData().dt_UserDailyMissionTime = (string)jt_DTUserDailyMissionTime;
                    saveData.getUserData().it_UserDailyMissionRun = (int)jo_Json["Data"]["it_UserDailyMissionRun"];
                    saveData.getUserData().it_UserDailyMissionCombo = (int)jo_Json["Data"]["it_UserDailyMissionCombo"];
                    saveData.getUserData().it_UserDailyMissionPVE = (int)jo_Json["Data"]["it_UserDailyMissionPVE"];
                    saveData.getUserData().it_UserDailyMissionInsentive = (int)jo_Json["Data"]["it_UserDailyMissionInsentive"];
                    saveData.getUserData().it_UserDailyMissionIdx = (int)jo_Json["Data"]["it_UserDailyMissionIdx"];
                }

                // Copied on every accepted investment, unlike the other daily mission fields
                // above.
                saveData.getUserData().it_UserDailyMissionRuleTheWorld = (int)jo_Json["Data"]["it_UserDailyMissionRuleTheWorld"];

                saveData.getUserData().lg_UserMoney = (long)jo_Json["Data"]["lg_UserMoney"];
                saveData.getUserData().lg_UserRank = (long)jo_Json["Data"]["lg_MyAllRank"];
                saveData.getUserData().fl_UserPosition = (float)jo_Json["Data"]["fl_MyAllPosition"];

                saveData.getUserData().it_UserRuleTheWorldCount = (int)jo_Json["Data"]["it_UserRuleTheWorldCount"];

                // Each entry names a character by it_UserChrIdx and sets its remaining buff count,
                // which setApproval reads for the next preview.
                JArray ja_UserChrBuffCountList = (JArray)jo_Json["Data"]["ja_UserChrBuffCountList"];

                for (int i = 0; i < ja_UserChrBuffCountList.Count; i++)
                {
                    saveData.getUserChrDataByUserChrIdx((int)ja_UserChrBuffCountList[i]["it_UserChrIdx"]).it_UserChrBuffCount = (int)ja_UserChrBuffCountList[i]["it_UserChrBuffCount"];
                }

                go_Approval.SetActive(false);

                // Disabling the EventSystem blocks all UI input during the 3.5-second effect in
                // FundingResult.
                eventSystem.enabled = false;
                StartCoroutine(FundingResult((JObject)jo_Json["Data"]));
            }
            else
            {
                // Rejected: the back key, bl_Back, the confirmation panel and all three buttons
                // are restored, and a popup explains the refusal.
                BackKeyControl.setEnable(true);
                bl_Back = true;
                go_Approval.SetActive(true);
                bt_Approval.interactable = true;
                bt_ApprovalChange.interactable = true;
                bt_AreaClose.interactable = true;

                // The popup is parented to the object named "UI" and uses NoClose mode.
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.RuleTheWorld, "투자하기"), Language.getWord(Language.Scene.RuleTheWorld, "대표가 되기 전에는\r\n투자하실 수 없습니다"), Language.getWord(Language.Scene.RuleTheWorld, "확인"));
            }
        }
        else if (st_Url == "FriendData")
        {
            // Profile request from the top-three view button.
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // The profile view is created from its prefab and given the response data, with
                // false as the second argument.
                GameObject go_FriendMain = Instantiate(Resources.Load("Prefabs/UIs/FriendMain")) as GameObject;
                go_FriendMain.GetComponentInChildren<FriendMainControl>().setData((JObject)jo_Json["Data"], false);
            }
        }
    }
}
