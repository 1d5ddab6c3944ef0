/*
 * Shows a friend's companies as a four-slot carousel and lets the player page through them.
 * setData must run first: it stores the friend's JSON (companies keyed by position, characters,
 * cooperation partners, friend and cooperation request state) and draws the company at position 0
 * into the current panel. A left or right click fills the spare panel with the neighbouring
 * company, moves it_ComPos and fires the matching Animator trigger on tf_Com, with the arrows and
 * function button disabled. FinishChange then re-enables the arrows, hides the one at either end
 * and redraws the current panel for the new position. Back reopens the friend screen and destroys
 * the background.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

/// <summary>
/// Both company panels share one child layout, read from the indices used below: 0 company image, 1
/// area and name text, 2 and 3 the two character slots, 4 level text, 5 value gauge (fill image at
/// 0, text at 1), 6 partner slot, and 7 whose first child holds the state label.
/// </summary>
public class FriendComControl : MonoBehaviour
{
    /// <summary>
    /// Root whose texts Start passes to the language table for the Com scene.
    /// </summary>
    public Transform tf_UI;
    /// <summary>
    /// Holds the Animator that receives the "Left" and "Right" triggers when the carousel moves.
    /// </summary>
    public Transform tf_Com;
    /// <summary>
    /// Panel that setCurrentCom fills for the company at it_ComPos.
    /// </summary>
    public Transform tf_CurrentCom;
    /// <summary>
    /// Spare panel that setNextCom fills with the neighbouring company before the slide animation
    /// starts.
    /// </summary>
    public Transform tf_NextCom;
    /// <summary>
    /// Reparented under the "UI" object in Start and destroyed by Back.
    /// </summary>
    public GameObject go_Backgournd;
    /// <summary>
    /// Left arrow: FinishChange hides it at position 0 and shows it elsewhere.
    /// </summary>
    public GameObject go_Left;
    /// <summary>
    /// Right arrow: setData shows it, and FinishChange hides it at position 3.
    /// </summary>
    public GameObject go_Right;
    /// <summary>
    /// Disabled while a slide runs and whenever the current position has no company.
    /// </summary>
    public Button bt_Function;
    /// <summary>
    /// Friend screen passed to setData, reactivated by Back.
    /// </summary>
    private GameObject go_FriendMain;

    /// <summary>
    /// Carousel position from 0 to 3, also the key into jo_ComList; it starts at 0, so setData
    /// draws the first slot.
    /// </summary>
    private int it_ComPos;
    /// <summary>
    /// -1 shows the need-a-friend label and skips reading it_FriendRequestFrom, 0 shows a
    /// pending-friend label, and any other value leaves the cooperation label in place.
    /// </summary>
    private int it_FriendState;
    /// <summary>
    /// Read only when it_FriendState is not -1; with state 0, a value of 0 and a value of 1 pick
    /// different pending labels, and other values change nothing.
    /// </summary>
    private int it_FriendRequestFrom;

    /// <summary>
    /// Companies keyed by carousel position as a string ("0" to "3"); a missing key draws that slot
    /// as not yet founded.
    /// </summary>
    private JObject jo_ComList;
    /// <summary>
    /// Characters keyed by character index as a string; every index a company assigns must have an
    /// entry, or the level and skin lookups fail.
    /// </summary>
    private JObject jo_UserChrList;
    /// <summary>
    /// Stays null when setData finds no "jo_CooperationState"; only its it_RequestFrom is read.
    /// </summary>
    private JObject jo_CooperationState;
    /// <summary>
    /// Entries matched to companies by it_ComIdx, each giving a partner name and fame.
    /// </summary>
    private JArray ja_CooperationList;
    private int it_SelectComIdx;
    private int it_ComChr;

    /// <summary>
    /// Rank taken from the friend data and used to pick the partner-slot icon.
    /// </summary>
    private int it_DevilkingRank;
    /// <summary>
    /// Friend's own fame, subtracted from a partner's fame in the fame buff formula.
    /// </summary>
    private int it_DevilkingFame;

    AudioControl audioControl;

    /// <summary>
    /// Runs before any click, so audioControl is set before the click handlers use it.
    /// </summary>
    void Start()
    {
        // Pushes Back onto the back-key stack; OnClickBack removes the last entry itself before
        // calling Back.
        BackKeyControl.AddClose(() => { Back(); });

        Language.changeWords(Language.Scene.Com, tf_UI);

        // Reuses an audio object already in the scene by its clone name, and creates one from the
        // prefab only when none exists.
        GameObject tf_AudioGo = GameObject.Find("Audio(Clone)");
        if (tf_AudioGo == null)
        {

            tf_AudioGo = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = tf_AudioGo.GetComponent<AudioControl>();

            // Only a newly created audio object is kept across scene loads; a found one is used as
            // it is.
            audioControl.DontDestory();

        }
        else
        {
            audioControl = tf_AudioGo.GetComponent<AudioControl>();
        }

        // Moves the background under the shared "UI" object, then zeroes the offsets and resets
        // position, scale and rotation, so it fills its new parent when its anchors stretch.
        go_Backgournd.transform.SetParent(GameObject.Find("UI").transform);
        go_Backgournd.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        go_Backgournd.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        go_Backgournd.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        go_Backgournd.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        go_Backgournd.GetComponent<RectTransform>().localRotation = Quaternion.identity;
    }
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Must run before any other method that reads the JSON fields, since jo_ComList,
    /// jo_UserChrList and ja_CooperationList are null until it does.
    /// </summary>
    public void setData(GameObject go_FriendMain, JObject jo_FriendData)
    {
        this.go_FriendMain = go_FriendMain;

        // Casts fail if "jo_UserDevilkingData" or either field is missing; no fallback is used
        // here.
        it_DevilkingRank = (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingRank"];
        it_DevilkingFame = (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingFame"];

        jo_ComList = (JObject)jo_FriendData["jo_ComList"];
        jo_UserChrList = (JObject)jo_FriendData["jo_UserChrList"];

        JToken jt_CooperationList;
        // A missing cooperation list becomes an empty array, so the partner loops in both draw
        // methods can run without a null check.
        if (jo_FriendData.TryGetValue("ja_CooperationList", out jt_CooperationList))
        {
            ja_CooperationList = (JArray)jt_CooperationList;
        }
        else
        {
            ja_CooperationList = new JArray();
        }

        JToken jt_CooperationState;
        // With no "jo_CooperationState" key the field keeps its earlier value, which is null
        // unless setData ran before.
        if (jo_FriendData.TryGetValue("jo_CooperationState", out jt_CooperationState))
        {
            jo_CooperationState = (JObject)jt_CooperationState;
        }

        // "it_FriendRequestFrom" is required only when the state is not -1.
        it_FriendState = (int)jo_FriendData["it_FriendState"];
        if(it_FriendState != -1)
        {
            it_FriendRequestFrom = (int)jo_FriendData["it_FriendRequestFrom"];
        }

        // Only the right arrow is turned on, because the carousel starts at position 0 and there
        // is nothing to its left.
        go_Right.SetActive(true);

        // Draws position 0 straight away; later redraws happen in FinishChange.
        setCurrentCom();
    }

    /// <summary>
    /// Button handler: plays the click and pops the back-key entry added in Start, so the stack
    /// does not keep a callback for a closed screen.
    /// </summary>
    public void OnClickBack()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();

        Back();
    }
    /// <summary>
    /// Also the back-key callback; it does not pop the stack itself.
    /// </summary>
    public void Back()
    {
        // The friend screen is shown again before the background is destroyed.
        go_FriendMain.SetActive(true);
        Destroy(go_Backgournd);

    }

    /// <summary>
    /// Redraws every element of tf_CurrentCom from the company at it_ComPos, or blanks it and greys
    /// the image when no company is stored there; both branches set every child, so nothing from
    /// the previous company stays visible.
    /// </summary>
    public void setCurrentCom()
    {
        JToken jt_CurrentCom;
        // The position is turned into a string key; for example position 2 looks up "2".
        if (jo_ComList.TryGetValue(it_ComPos + "", out jt_CurrentCom))
        {
            JObject jo_ComInfo = (JObject)jt_CurrentCom;

            // Resets the tint to white, undoing the grey set in the not-founded branch.
            tf_CurrentCom.GetChild(0).GetComponent<Image>().color = Color.white;
            tf_CurrentCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath((int)jo_ComInfo["it_ComLevel"]), typeof(Sprite)) as Sprite;
            // Re-shows the value gauge container.
            tf_CurrentCom.GetChild(5).gameObject.SetActive(true);

            // Re-enabled here because the click handlers turn it off during a slide and the empty
            // branch keeps it off.
            bt_Function.interactable = true;
            // Builds "[area] name" with the area in a coloured rich-text tag; an area not in the
            // switch leaves empty brackets before the name.
            tf_CurrentCom.GetChild(1).GetComponent<Text>().text = "[<color=#FEB030FF>";
            switch ((int)jo_ComInfo["it_ComArea"])
            {
                case (int)Params.Area.Asia:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아시아");
                    break;
                case (int)Params.Area.Europe:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "유럽");
                    break;
                case (int)Params.Area.Afriga:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아프리카");
                    break;
                case (int)Params.Area.MiddleEast:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "중동");
                    break;
                case (int)Params.Area.NorthAmerica:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "북아메리카");
                    break;
                case (int)Params.Area.SouthAmerica:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "남아메리카");
                    break;
                case (int)Params.Area.Oceania:
                    tf_CurrentCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "오세아니아");
                    break;
            }
            tf_CurrentCom.GetChild(1).GetComponent<Text>().text += "</color>] ";
            tf_CurrentCom.GetChild(1).GetComponent<Text>().text += (string)jo_ComInfo["st_ComName"];

            // -1 marks an empty character slot, drawn with the unselected background and blank
            // icon.
            if ((int)jo_ComInfo["it_ComChrIdx1"] == -1)
            {
                tf_CurrentCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_CurrentCom.GetChild(2).GetChild(3).GetComponent<Text>().text = "";
                tf_CurrentCom.GetChild(2).GetChild(4).GetComponent<Text>().text = "";
            }
            else
            {
                tf_CurrentCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                // Icon path comes from the character index plus that character's skin index in
                // jo_UserChrList, looked up by the index as a string.
                tf_CurrentCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath((int)jo_ComInfo["it_ComChrIdx1"], (int)jo_UserChrList[jo_ComInfo["it_ComChrIdx1"] + ""]["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx1"]]["it_UserChrLevel"];
                tf_CurrentCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx1"]);
                // The buff percentage shown is the character's level itself, so a level 7
                // character reads 7%.
                tf_CurrentCom.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx1"]]["it_UserChrLevel"] + "%";
                tf_CurrentCom.GetChild(2).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx1"], (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx1"]]["it_UserChrLevel"]);
            }

            if ((int)jo_ComInfo["it_ComChrIdx2"] == -1)
            {
                tf_CurrentCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_CurrentCom.GetChild(3).GetChild(3).GetComponent<Text>().text = "";
                tf_CurrentCom.GetChild(3).GetChild(4).GetComponent<Text>().text = "";
            }
            else
            {
                tf_CurrentCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath((int)jo_ComInfo["it_ComChrIdx2"], (int)jo_UserChrList[jo_ComInfo["it_ComChrIdx2"] + ""]["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx2"]]["it_UserChrLevel"];
                tf_CurrentCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx2"]);
                tf_CurrentCom.GetChild(3).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력 버프") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx2"]]["it_UserChrLevel"] + "%";
                tf_CurrentCom.GetChild(3).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx2"], (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx2"]]["it_UserChrLevel"]);
            }            

            // The lookup key ends with a space so the number follows it directly.
            tf_CurrentCom.GetChild(4).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 레벨 ") + (int)jo_ComInfo["it_ComLevel"];

            // Both sizes go through Util.getUnitNumber and are joined with translated pieces, the
            // last one placed after the maximum.
            tf_CurrentCom.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 가치 현재 ") + Util.getUnitNumber((int)jo_ComInfo["lg_ComCurrentSize"]) + Language.getWord(Language.Scene.Com, " / 최대 ") + Util.getUnitNumber((int)jo_ComInfo["lg_ComMaxSize"]) + Language.getWord(Language.Scene.Com, "만");
            // Fill is current over maximum as floats; for example 300 and 1200 give 0.25, a
            // quarter-filled gauge.
            tf_CurrentCom.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = (float)((int)jo_ComInfo["lg_ComCurrentSize"]) / (float)((int)jo_ComInfo["lg_ComMaxSize"]);

            // -1 means no partner found; a partner entry whose fame is itself -1 would also be
            // drawn as no partner.
            string st_UserDevilkingName = "";
            int it_UserDevilkingFame = -1;

            // Finds the cooperation entry whose it_ComIdx matches this company; only the first
            // match is used. setData stores an empty list when "ja_CooperationList" is missing, so
            // every company is then drawn without a partner.
            for (int i = 0; i < ja_CooperationList.Count; i++)
            {
                if ((int)jo_ComInfo["it_ComIdx"] == (int)ja_CooperationList[i]["it_ComIdx"])
                {
                    st_UserDevilkingName = (string)ja_CooperationList[i]["st_UserDevilkingName"];
                    it_UserDevilkingFame = (int)ja_CooperationList[i]["it_UserDevilkingFame"];
                    break;
                }
            }

            if (it_UserDevilkingFame != -1)
            {
                // The icon comes from it_DevilkingRank stored by setData, while the fame and name
                // come from the matched entry.
                tf_CurrentCom.GetChild(6).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getDevilkingIconPath(it_DevilkingRank), typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(6).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_CurrentCom.GetChild(6).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "명성 ") + it_UserDevilkingFame;
                tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().color = Color.black;
                tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().text = st_UserDevilkingName;
                tf_CurrentCom.GetChild(6).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "명성 버프");
                // Twice the fame gap plus 20, clamped to 1 through 40. Partner 15 and own 10 give
                // 30%; partner 25 and own 10 give 50, capped at 40; partner 0 and own 15 give -10,
                // raised to 1.
                int it_FameBuff = ((it_UserDevilkingFame - it_DevilkingFame) * 2) + 20;
                if (it_FameBuff > 40)
                    it_FameBuff = 40;
                else if (it_FameBuff < 1)
                    it_FameBuff = 1;

                tf_CurrentCom.GetChild(6).GetChild(3).GetComponent<Text>().text = it_FameBuff + "%";
            }
            else
            {
                // No partner: blank icon, fame badge hidden, white placeholder text and empty buff
                // texts.
                tf_CurrentCom.GetChild(6).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_CurrentCom.GetChild(6).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().color = Color.white;
                tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력회사\r\n\r\n선택 전");
                tf_CurrentCom.GetChild(6).GetChild(2).GetComponent<Text>().text = "";
                tf_CurrentCom.GetChild(6).GetChild(3).GetComponent<Text>().text = "";
            }

            // The cooperation label is set first, from who sent the request (0 or otherwise) or
            // the proposal label when there is no state, so the friend checks below can overwrite
            // it.
            if (jo_CooperationState != null)
            {
                if ((int)jo_CooperationState["it_RequestFrom"] == 0)
                {
                    tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력 요청 중");
                }
                else
                {
                    tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력 수락 대기");
                }
            }
            else
            {
                tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력 제안");
            }

            // Friend status overrides the cooperation label: a pending request (state 0 with
            // direction 0 or 1) or no friendship (-1) replaces it.
            if (it_FriendState == 0)
            {
                if (it_FriendRequestFrom == 0)
                {
                    tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "친구 요청 중");
                }
                else if(it_FriendRequestFrom == 1)
                {
                    tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "친구 수락 대기");
                }
            }
            else if(it_FriendState == -1)
            {
                tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "친구 필요");
            }
        }
        else
        {
            // Empty slot: the state label shows the not-founded key and the function button is
            // disabled.
            tf_CurrentCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 설립 전");

            bt_Function.interactable = false;

            // The level 0 company image is greyed to 0.3 of full brightness; the founded branch
            // resets this to white.
            tf_CurrentCom.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
            tf_CurrentCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(0), typeof(Sprite)) as Sprite;
            // The name text shows a not-founded label here, while setNextCom leaves it empty for
            // the same case.
            tf_CurrentCom.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "설립 전");
            tf_CurrentCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(2).GetChild(2).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(2).GetChild(3).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(2).GetChild(4).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(3).GetChild(2).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(3).GetChild(3).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(3).GetChild(4).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(4).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(5).GetChild(1).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = 0;
            tf_CurrentCom.GetChild(6).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_CurrentCom.GetChild(6).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_CurrentCom.GetChild(6).GetChild(1).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(6).GetChild(2).GetComponent<Text>().text = "";
            tf_CurrentCom.GetChild(6).GetChild(3).GetComponent<Text>().text = "";
        }
    }

    /// <summary>
    /// Fills tf_NextCom for the company at it_ComPos + it_Direction, with the same steps as
    /// setCurrentCom. Callers run it before changing it_ComPos, and it never touches bt_Function.
    /// From position 1 with direction -1 it reads key "0".
    /// </summary>
    public void setNextCom(int it_Direction)
    {
        JToken jt_NextCom;
        // The sum is not range checked; a key missing from jo_ComList, for example "-1" or "4",
        // takes the empty branch.
        if (jo_ComList.TryGetValue((it_ComPos + it_Direction) + "", out jt_NextCom))
        {
            JObject jo_ComInfo = (JObject)jt_NextCom;

            // Set first, then overwritten further down by the cooperation and friend checks.
            tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력 제안");
            // White undoes the grey tint a previous empty draw may have left on this reused panel.
            tf_NextCom.GetChild(0).GetComponent<Image>().color = Color.white;
            tf_NextCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath((int)jo_ComInfo["it_ComLevel"]), typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(5).gameObject.SetActive(true);
            // Same "[area] name" assembly as the current panel; an unknown area leaves empty
            // brackets.
            tf_NextCom.GetChild(1).GetComponent<Text>().text = "[<color=#FEB030FF>";
            switch ((int)jo_ComInfo["it_ComArea"])
            {
                case (int)Params.Area.Asia:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아시아");
                    break;
                case (int)Params.Area.Europe:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "유럽");
                    break;
                case (int)Params.Area.Afriga:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "아프리카");
                    break;
                case (int)Params.Area.MiddleEast:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "중동");
                    break;
                case (int)Params.Area.NorthAmerica:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "북아메리카");
                    break;
                case (int)Params.Area.SouthAmerica:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "남아메리카");
                    break;
                case (int)Params.Area.Oceania:
                    tf_NextCom.GetChild(1).GetComponent<Text>().text += Language.getWord(Language.Scene.Com, "오세아니아");
                    break;
            }
            tf_NextCom.GetChild(1).GetComponent<Text>().text += "</color>] ";
            tf_NextCom.GetChild(1).GetComponent<Text>().text += (string)jo_ComInfo["st_ComName"];

            // -1 marks an empty character slot, as in setCurrentCom.
            if ((int)jo_ComInfo["it_ComChrIdx1"] == -1)
            {
                tf_NextCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_NextCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_NextCom.GetChild(2).GetChild(3).GetComponent<Text>().text = "";
                tf_NextCom.GetChild(2).GetChild(4).GetComponent<Text>().text = "";
            }
            else
            {
                tf_NextCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath((int)jo_ComInfo["it_ComChrIdx1"], (int)jo_UserChrList[jo_ComInfo["it_ComChrIdx1"] + ""]["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_NextCom.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx1"]]["it_UserChrLevel"];
                tf_NextCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx1"]);
                // Uses a different lookup key from the current panel's buff label, though the
                // number is again the character's level followed by %.
                tf_NextCom.GetChild(2).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "추가 부스터") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx1"]]["it_UserChrLevel"] + "%";
                tf_NextCom.GetChild(2).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx1"], (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx1"]]["it_UserChrLevel"]);
            }

            if ((int)jo_ComInfo["it_ComChrIdx2"] == -1)
            {
                tf_NextCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_NextCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.white;
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "마왕군\r\n\r\n선택 전");
                tf_NextCom.GetChild(3).GetChild(3).GetComponent<Text>().text = "";
                tf_NextCom.GetChild(3).GetChild(4).GetComponent<Text>().text = "";
            }
            else
            {
                tf_NextCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrSelect", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getChrIconPath((int)jo_ComInfo["it_ComChrIdx2"], (int)jo_UserChrList[jo_ComInfo["it_ComChrIdx2"] + ""]["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_NextCom.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "경력") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx2"]]["it_UserChrLevel"];
                tf_NextCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().color = Color.black;
                tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().text = Params.getChrName((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx2"]);
                tf_NextCom.GetChild(3).GetChild(3).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "추가 부스터") + " " + (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx2"]]["it_UserChrLevel"] + "%";
                tf_NextCom.GetChild(3).GetChild(4).GetComponent<Text>().text = Params.getChrBuffCom((Params.ChrSort)(int)jo_ComInfo["it_ComChrIdx2"], (int)jo_UserChrList[(string)jo_ComInfo["it_ComChrIdx2"]]["it_UserChrLevel"]);
            }

            // Level text, gauge text and fill are worked out as in setCurrentCom; 300 of 1200
            // again fills a quarter.
            tf_NextCom.GetChild(4).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 레벨 ") + (int)jo_ComInfo["it_ComLevel"];
            tf_NextCom.GetChild(5).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 가치 현재 ") + Util.getUnitNumber((int)jo_ComInfo["lg_ComCurrentSize"]) + Language.getWord(Language.Scene.Com, " / 최대 ") + Util.getUnitNumber((int)jo_ComInfo["lg_ComMaxSize"]) + Language.getWord(Language.Scene.Com, "만");
            tf_NextCom.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = (float)((int)jo_ComInfo["lg_ComCurrentSize"]) / (float)((int)jo_ComInfo["lg_ComMaxSize"]);

            string st_UserDevilkingName = "";
            int it_UserDevilkingFame = -1;

            // Takes the first cooperation entry whose it_ComIdx matches this company, with -1 fame
            // meaning none, as on the current panel.
            for (int i = 0; i < ja_CooperationList.Count; i++)
            {
                if ((int)jo_ComInfo["it_ComIdx"] == (int)ja_CooperationList[i]["it_ComIdx"])
                {
                    st_UserDevilkingName = (string)ja_CooperationList[i]["st_UserDevilkingName"];
                    it_UserDevilkingFame = (int)ja_CooperationList[i]["it_UserDevilkingFame"];
                    break;
                }
            }

            if (it_UserDevilkingFame != -1)
            {
                tf_NextCom.GetChild(6).GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getDevilkingIconPath(it_DevilkingRank), typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(6).GetChild(0).GetChild(0).gameObject.SetActive(true);
                tf_NextCom.GetChild(6).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "명성 ") + it_UserDevilkingFame;
                tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().color = Color.black;
                tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().text = st_UserDevilkingName;
                tf_NextCom.GetChild(6).GetChild(2).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "명성 버프");
                // Same clamp to 1 through 40: a partner 3 above the friend's fame gives 26%.
                int it_FameBuff = ((it_UserDevilkingFame - it_DevilkingFame) * 2) + 20;
                if (it_FameBuff > 40)
                    it_FameBuff = 40;
                else if (it_FameBuff < 1)
                    it_FameBuff = 1;

                tf_NextCom.GetChild(6).GetChild(3).GetComponent<Text>().text = it_FameBuff + "%";
            }
            else
            {
                tf_NextCom.GetChild(6).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
                tf_NextCom.GetChild(6).GetChild(0).GetChild(0).gameObject.SetActive(false);
                tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().color = Color.white;
                tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력회사\r\n\r\n선택 전");
                tf_NextCom.GetChild(6).GetChild(2).GetComponent<Text>().text = "";
                tf_NextCom.GetChild(6).GetChild(3).GetComponent<Text>().text = "";
            }


            // Cooperation label from the request direction, or the proposal label when there is no
            // state.
            if(jo_CooperationState != null)
            {
                if ((int)jo_CooperationState["it_RequestFrom"] == 0)
                {
                    tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력 요청 중");
                }
                else
                {
                    tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력 수락 대기");
                }
            }
            else
            {
                tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "협력 제안");
            }

            // Friend status overrides the cooperation label, as on the current panel.
            if (it_FriendState == 0)
            {
                if (it_FriendRequestFrom == 0)
                {
                    tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "친구 요청 중");
                }
                else if (it_FriendRequestFrom == 1)
                {
                    tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "친구 수락 대기");
                }
            }
            else if (it_FriendState == -1)
            {
                tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "친구 필요");
            }
        }
        else
        {
            // Empty neighbour: greyed level 0 image, blanked slots and texts, and an empty name,
            // with no change to bt_Function.
            tf_NextCom.GetChild(7).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Com, "회사 설립 전");
            tf_NextCom.GetChild(0).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
            tf_NextCom.GetChild(0).GetComponent<Image>().sprite = Resources.Load(Params.getComPath(0), typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(1).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(2).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_NextCom.GetChild(2).GetChild(1).gameObject.SetActive(false);
            tf_NextCom.GetChild(2).GetChild(2).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(2).GetChild(3).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(2).GetChild(4).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(3).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Background/ComChrNoSelect", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(3).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_NextCom.GetChild(3).GetChild(1).gameObject.SetActive(false);
            tf_NextCom.GetChild(3).GetChild(2).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(3).GetChild(3).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(3).GetChild(4).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(4).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(5).GetChild(1).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(5).GetChild(0).GetComponent<Image>().fillAmount = 0;
            tf_NextCom.GetChild(6).GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/CharacterIcons/Blank", typeof(Sprite)) as Sprite;
            tf_NextCom.GetChild(6).GetChild(0).GetChild(0).gameObject.SetActive(false);
            tf_NextCom.GetChild(6).GetChild(1).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(6).GetChild(2).GetComponent<Text>().text = "";
            tf_NextCom.GetChild(6).GetChild(3).GetComponent<Text>().text = "";
        }
    }

    /// <summary>
    /// Ignored at position 0. Otherwise it locks the arrows and function button, prepares the left
    /// neighbour, then moves and animates.
    /// </summary>
    public void OnClickLeft()
    {
        audioControl.PlayButtonClick();

        // Keeps the position from going below 0; the arrow is also hidden there by FinishChange.
        if (it_ComPos != 0)
        {
            go_Left.GetComponent<Button>().interactable = false;
            go_Right.GetComponent<Button>().interactable = false;            
            bt_Function.interactable = false;

            // Must run before the decrement, because setNextCom adds the direction to the current
            // it_ComPos.
            setNextCom(-1);
            it_ComPos--;
            // The buttons stay locked until FinishChange runs.
            tf_Com.GetComponent<Animator>().SetTrigger("Left");

        }
    }
    /// <summary>
    /// Ignored at position 3, the last of the four slots. Otherwise it mirrors OnClickLeft in the
    /// other direction.
    /// </summary>
    public void OnClickRight()
    {
        audioControl.PlayButtonClick();

        // Keeps the position from going past 3; FinishChange also hides the right arrow there.
        if (it_ComPos != 3)
        {
            go_Left.GetComponent<Button>().interactable = false;
            go_Right.GetComponent<Button>().interactable = false;            
            bt_Function.interactable = false;

            // Called while it_ComPos is still the old value, so it reads the slot one to the
            // right.
            setNextCom(1);
            it_ComPos++;
            tf_Com.GetComponent<Animator>().SetTrigger("Right");

        }
    }

    /// <summary>
    /// Ends a slide. It unlocks both arrows and hides the one that points past either end. The
    /// redraw at the end turns bt_Function back on only when the new position has a company.
    /// </summary>
    public void FinishChange()
    {
        go_Left.GetComponent<Button>().interactable = true;
        go_Right.GetComponent<Button>().interactable = true;

        // Position 0 hides the left arrow, 3 hides the right arrow, and 1 or 2 shows both.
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

        // Copies the new position's company into the current panel, which also sets bt_Function.
        setCurrentCom();
    }
}
