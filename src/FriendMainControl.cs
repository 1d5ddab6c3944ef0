/*
 * Shows another user's full-screen profile panel. Start registers Back for the back key, switches
 * the main camera to orthographic, attaches the panel under the "UI" object and subscribes to
 * WWWHelper's responses; OnDestroy removes that subscription. setData fills the rank, points,
 * displayed character and friend-request button from a JSON record, and stores the camera mode
 * that Back restores before it destroys the panel. The sub-screen buttons hide this panel and open
 * the profile, character or com prefab with this GameObject and the same record. Friend request
 * results come back through OnHttpRequest.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendMainControl : MonoBehaviour
{
    public GameObject go_DevilPosition;
    public Text tx_UserDevilkingName;
    public Text tx_Position;
    public Text tx_DevilPoint;
    public Button bt_FriendRequest;
    public Image im_Devilking;
    public Image im_DevilPosition;

    AudioControl audioControl;
    JObject jo_FriendData;
    WWWHelper wwwHelper;
    /// <summary>
    /// Camera orthographic value that Back restores; it is false until setData sets it.
    /// </summary>
    bool bl_OrthographicFinish = false;

    // Use this for initialization
    void Start()
    {
        // OnClickBack removes this entry with RemoveLastClose before calling Back, because closing
        // with the button does not go through the back key.
        BackKeyControl.AddClose(delegate {
            Back();
        });

        Language.changeWords(Language.Scene.Main, transform);

        GameObject.Find("Main Camera").GetComponent<Camera>().orthographic = true;

        //audioControl 초기화
        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        if (go_Audio == null)
        {
            go_Audio = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Audio"));
            audioControl = go_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else
        {
            audioControl = go_Audio.GetComponent<AudioControl>();
        }

        // SetParent keeps the world position by default, which changes local values, so position,
        // scale and rotation are reset; zero offsets make the rect fill its anchor area.
        transform.SetParent(GameObject.Find("UI").transform);
        transform.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        transform.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        transform.GetComponent<RectTransform>().localRotation = Quaternion.identity;

        wwwHelper = WWWHelper.Instance;
        // Removed in OnDestroy so the singleton does not keep calling a destroyed panel.
        wwwHelper.OnHttpRequest += OnHttpRequest;
    }

    private void OnDestroy()
    {
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(JObject jo_FriendData, bool bl_OrthographicFinish)
    {
        this.jo_FriendData = jo_FriendData;
        this.bl_OrthographicFinish = bl_OrthographicFinish;

        //마왕 기본 정보
        tx_UserDevilkingName.text = (string)jo_FriendData["jo_UserDevilkingData"]["st_UserDevilkingName"];

        // Rank takes priority and is zero-based, e.g. lg_UserRank 4 shows 5. Otherwise
        // fl_UserPosition is a fraction: 0.0523 times 100 gives 5.23, formatted to one decimal by
        // Util.getFloatNumber. If both are -1, a fallback label is shown.
        if ((long)jo_FriendData["lg_UserRank"] != -1 || (float)jo_FriendData["fl_UserPosition"] != -1)
        {
            if ((long)jo_FriendData["lg_UserRank"] != -1)
            {
                tx_Position.text = Language.getWord(Language.Scene.Main, "상위 ") + ((long)jo_FriendData["lg_UserRank"] + 1) + Language.getWord(Language.Scene.Main, "위");
            }
            else
            {
                tx_Position.text = Language.getWord(Language.Scene.Main, "상위 ") + Util.getFloatNumber((float)jo_FriendData["fl_UserPosition"] * 100, 1) + "%";
            }
        }
        else
        {
            tx_Position.text = Language.getWord(Language.Scene.Main, "투자 전");
        }

        // The icon is loaded even for rank -1; Params decides the path in that case.
        im_DevilPosition.sprite = Resources.Load(Params.getDevilRankIconPath((int)jo_FriendData["it_UserDevilRank"]), typeof(Sprite)) as Sprite;

        if ((int)jo_FriendData["it_UserDevilRank"] != -1)
        {
            // The double is cut to an int, e.g. 152.9 points shows 152.
            tx_DevilPoint.text = (int)(double)jo_FriendData["db_UserDevilPoint"] + Language.getWord(Language.Scene.Main, "점");
        }
        else
        {
            tx_DevilPoint.text = Language.getWord(Language.Scene.Main, "참가 전");
        }

        //가지고 있는 캐릭터 중 하나 보여주기
        if ((int)jo_FriendData["it_UserChrMain"] == -1)
        {
            if ((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingRank"] == -1)
            {
                im_Devilking.sprite = Resources.Load(Params.getSkinPath(-1, (int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingSkinIdx"]), typeof(Sprite)) as Sprite;
            }
            else
            {
                im_Devilking.sprite = Resources.Load(Params.getDevilkingPath((int)jo_FriendData["jo_UserDevilkingData"]["it_UserDevilkingRank"]), typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            im_Devilking.sprite = Resources.Load(Params.getSkinPath((int)jo_FriendData["it_UserChrMain"], (int)jo_FriendData["jo_UserChrList"][(int)jo_FriendData["it_UserChrMain"] + ""]["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
        }

        // Only state -1 leaves the button clickable; 0 disables it with a label chosen by
        // it_FriendRequestFrom, 1 disables it; other values keep the prefab's button.
        if ((int)jo_FriendData["it_FriendState"] == -1) //친구요청
        {
            bt_FriendRequest.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "친구 요청");
            bt_FriendRequest.interactable = true;
        }
        else if ((int)jo_FriendData["it_FriendState"] == 0) //응답 대기
        {
            bt_FriendRequest.interactable = false;
            //친구 요청을 넣은 사람
            if ((int)jo_FriendData["it_FriendRequestFrom"] == 0)
            {
                bt_FriendRequest.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "친구 요청 중");
            }
            //친구 요청이 들어온 사람
            else
            {
                bt_FriendRequest.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "친구 수락 대기");
            }
        }
        else if ((int)jo_FriendData["it_FriendState"] == 1) //친구 수락
        {
            bt_FriendRequest.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "내 친구!");
            bt_FriendRequest.interactable = false;
        }
    }

    public void OnClickBack()
    {
        audioControl.PlayButtonClick();
        BackKeyControl.RemoveLastClose();
        Back();
    }

    /// <summary>
    /// Runs from both the back key and OnClickBack; the camera must be restored before the panel is
    /// destroyed.
    /// </summary>
    public void Back()
    {
        GameObject.Find("Main Camera").GetComponent<Camera>().orthographic = bl_OrthographicFinish;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Posts only in state -1; the button is updated later, when OnHttpRequest handles the
    /// response.
    /// </summary>
    public void OnClickFriendRequest()
    {
        if ((int)jo_FriendData["it_FriendState"] == -1)
        {
            WWWForm www_form = new WWWForm();
            www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

            wwwHelper.post("FriendRequest", null, true, www_form);
        }
    }

    public void OnClickFriendProfile()
    {
        audioControl.PlayButtonClick();
        // The panel is deactivated rather than destroyed, so its response subscription stays
        // active and the camera is not restored.
        this.gameObject.SetActive(false);

        GameObject go_FriendProfile = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/FriendProfile"));
        go_FriendProfile.GetComponentInChildren<FriendProfileControl>().setData(this.gameObject, jo_FriendData, GameObject.Find("Main Camera").GetComponent<Camera>());
    }

    public void OnClickFriendChr()
    {
        audioControl.PlayButtonClick();
        this.gameObject.SetActive(false);

        GameObject go_FriendChr = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/FriendChr"));
        go_FriendChr.GetComponentInChildren<FriendChrControl>().setData(this.gameObject, jo_FriendData, GameObject.Find("Main Camera").GetComponent<Camera>());
    }

    public void OnClickFriendCom()
    {
        audioControl.PlayButtonClick();
        this.gameObject.SetActive(false);

        GameObject go_FriendCom = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/FriendCom"));
        go_FriendCom.GetComponentInChildren<FriendComControl>().setData(this.gameObject, jo_FriendData);
    }

    /// <summary>
    /// WWWHelper calls this for every finished request, so the handler filters on the key; any
    /// "FriendRequest" response, including one posted by a list row, updates this panel's button.
    /// </summary>
    private void OnHttpRequest(string st_Url, UnityEngine.Networking.UnityWebRequest unityWebRequest)
    {
        if (st_Url == "FriendRequest")
        {
            // JObject.Parse throws if the body is not JSON.
            JObject jo_ResponseData = JObject.Parse(unityWebRequest.downloadHandler.text);

            // OK shows the pending label, ALREADY the friend label, FAIL opens a popup that cannot
            // be dismissed by closing; any other code changes nothing.
            if (jo_ResponseData["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                bt_FriendRequest.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "친구 요청 중");

                bt_FriendRequest.interactable = false;
            }
            else if (jo_ResponseData["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                bt_FriendRequest.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "내 친구!");
                bt_FriendRequest.interactable = false;
            }
            else if (jo_ResponseData["Header"]["Code"].ToString() == WWWHelper.FAIL)
            {
                GameObject go_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Popup"));
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "친구 요청 불가"), Language.getWord(Language.Scene.Prefabs, "상대방의 '친구 요청 받기'가\r\n비활성화 되어있습니다"), Language.getWord(Language.Scene.Prefabs, "확인"));
            }
        }
    }
}
