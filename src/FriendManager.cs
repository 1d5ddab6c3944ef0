using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

/// <summary>
/// The Friend scene: the friend list, the friend requests received, the cooperation list and the
/// friend search. SceneTransport "st_Start" names the list opened first (FriendList,
/// FriendReceiveList or CooperationReceiveList; the friend list when none is set). Each list is
/// asked from the server under its own name and drawn with the row prefabs, which post the friend
/// and cooperation requests themselves; their replies refresh the list shown.
/// </summary>
public class FriendManager : MonoBehaviour
{
    public GameObject go_FriendList;
    public GameObject go_FriendReceiveList;
    public GameObject go_CooperationReceiveList;
    public GameObject go_FriendFind;
    public Transform tf_UI;
    public Transform tf_FriendList;
    public Transform tf_FriendReceiveList;
    public Transform tf_CooperationList;
    public Transform tf_FriendFindList;
    public Text tx_FindName;

    SaveData saveData;

    WWWHelper wwwHelper;

    AudioControl audioControl;

    UnityEngine.Object oj_FriendItem;
    UnityEngine.Object oj_FriendReceiveItem;
    UnityEngine.Object oj_FriendFindItem;
    UnityEngine.Object oj_CooperationItem;

    // The list shown: FriendList, FriendReceiveList, CooperationReceiveList or FriendFind.
    string st_List = string.Empty;

    bool bl_Edit = false;

    public void OnClickBack()
    {
        audioControl.PlayButtonClick();

        BackKeyControl.RemoveLastClose();

        Back();
    }

    public void Back()
    {
        SceneManager.LoadScene("Main2");
    }

    // Use this for initialization
    void Start()
    {
        BackKeyControl.RemoveAllClose();
        BackKeyControl.AddClose(new BackKeyControl.Close(() =>
        {
            Back();
        }));

        Language.changeWords(Language.Scene.Prefabs, tf_UI);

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

        if (audioControl.getBaseAudioClip() != Params.AudioClip.Main)
        {
            audioControl.PlayBGM(Params.AudioClip.Main);
        }

        oj_FriendItem = Resources.Load("Prefabs/UIs/FriendItem");
        oj_FriendReceiveItem = Resources.Load("Prefabs/UIs/FriendReceiveItem");
        oj_FriendFindItem = Resources.Load("Prefabs/UIs/FriendFindItem");
        oj_CooperationItem = Resources.Load("Prefabs/UIs/CooperationItem");

        saveData = SaveData.Instance();

        wwwHelper = WWWHelper.Instance;

        wwwHelper.OnHttpRequest += OnHttpRequest;

        // A push or Main2's stored push names the list to open; it is used once.
        string st_Start;
        if (!SceneTransport.getString("st_Start", out st_Start))
        {
            st_Start = "FriendList";
        }
        SceneTransport.removeKey("st_Start");

        OpenList(st_Start);
    }

    private void OnDestroy()
    {
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    /// <summary>
    /// Tab buttons: FriendList, FriendReceiveList, CooperationReceiveList or FriendFind.
    /// </summary>
    public void OnClickList(string st_List)
    {
        audioControl.PlayButtonClick();

        OpenList(st_List);
    }

    void OpenList(string st_List)
    {
        this.st_List = st_List;

        go_FriendList.SetActive(st_List == "FriendList");
        go_FriendReceiveList.SetActive(st_List == "FriendReceiveList");
        go_CooperationReceiveList.SetActive(st_List == "CooperationReceiveList");
        go_FriendFind.SetActive(st_List == "FriendFind");

        // Each list is drawn again from the server when it is opened.
        ClearRows(tf_FriendList);
        ClearRows(tf_FriendReceiveList);
        ClearRows(tf_CooperationList);
        ClearRows(tf_FriendFindList);

        Refresh();
    }

    /// <summary>
    /// Asks the server again for the list shown. The search is repeated with the same name.
    /// </summary>
    void Refresh()
    {
        if (st_List == "FriendFind")
        {
            if (tx_FindName.text != string.Empty)
            {
                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("st_UserDevilkingName", tx_FindName.text);
                wwwHelper.post("FriendFind", null, true, wwwForm);
            }
        }
        else
        {
            wwwHelper.post(st_List, null, true, null);
        }
    }

    public void OnClickFind()
    {
        audioControl.PlayButtonClick();

        Refresh();
    }

    /// <summary>
    /// Edit mode swaps each friend row's show and cooperation buttons for its remove button.
    /// </summary>
    public void OnClickEdit()
    {
        audioControl.PlayButtonClick();

        bl_Edit = !bl_Edit;

        for (int i = 0; i < tf_FriendList.childCount; i++)
        {
            tf_FriendList.GetChild(i).GetComponent<FriendItemControl>().setEdit(bl_Edit);
        }
    }

    /// <summary>
    /// Friend row callback: a friend not cooperating yet is asked, after a confirmation.
    /// </summary>
    void CooperationRequest(int it_UserIdx, string st_UserDevilkingName)
    {
        audioControl.PlayButtonClick();

        GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "협력 요청"), st_UserDevilkingName + Language.getWord(Language.Scene.Prefabs, " 마왕에게\r\n협력을 요청할까요?"), Language.getWord(Language.Scene.Prefabs, "확인"));
        popup.GetComponent<PopupControl>().setOnClickAction(() =>
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("it_UserIdx", it_UserIdx + "");
            wwwHelper.post("CooperationRequest", null, true, wwwForm);
        });
    }

    /// <summary>
    /// Friend row callback for a friend already asked or cooperating: the cooperation list opens.
    /// </summary>
    void ChangeToCooperation()
    {
        audioControl.PlayButtonClick();

        OpenList("CooperationReceiveList");
    }

    /// <summary>
    /// Cooperation row callback: accepts the cooperation asked of the player.
    /// </summary>
    void CooperationAccept(int it_CooperationIdx)
    {
        audioControl.PlayButtonClick();

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("it_CooperationIdx", it_CooperationIdx + "");
        wwwHelper.post("CooperationAccept", null, true, wwwForm);
    }

    /// <summary>
    /// Rows of the previous draw are destroyed (at the end of the frame) and the new rows are laid
    /// out 75 apart from the top of the list, as the ranking rows are.
    /// </summary>
    GameObject MakeRow(UnityEngine.Object oj_Item, Transform tf_List, int it_Index)
    {
        GameObject go_Item = Instantiate(oj_Item) as GameObject;
        go_Item.transform.SetParent(tf_List);
        go_Item.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        go_Item.GetComponent<RectTransform>().offsetMin = new Vector2(7, -80 - 75 * it_Index);
        go_Item.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -10 - 75 * it_Index);
        go_Item.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        return go_Item;
    }

    void ClearRows(Transform tf_List)
    {
        for (int i = 0; i < tf_List.childCount; i++)
        {
            Destroy(tf_List.GetChild(i).gameObject);
        }
    }

    void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        if (st_Url == "FriendList")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                ClearRows(tf_FriendList);

                // Friends made since the last look are marked new once; the server clears its list.
                string st_NotifList = (string)jo_Json["Data"]["st_NotifFriendList"];
                saveData.getNotifData().st_NotifFriendList = string.Empty;

                // Game friends, then Facebook and Twitter friends, in FriendItemControl.FriendSort order.
                string[] st_SortList = { "ja_FriendList", "ja_FacebookFriendList", "ja_TwitterFriendList" };
                int it_Index = 0;
                for (int i = 0; i < st_SortList.Length; i++)
                {
                    JArray ja_FriendList = (JArray)jo_Json["Data"][st_SortList[i]];
                    for (int j = 0; j < ja_FriendList.Count; j++)
                    {
                        GameObject go_FriendItem = MakeRow(oj_FriendItem, tf_FriendList, it_Index++);
                        go_FriendItem.GetComponent<FriendItemControl>().setData((JObject)ja_FriendList[j], (FriendItemControl.FriendSort)i, st_NotifList, ChangeToCooperation, CooperationRequest);
                        go_FriendItem.GetComponent<FriendItemControl>().setEdit(bl_Edit);
                    }
                }
            }
        }
        else if (st_Url == "FriendReceiveList")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                ClearRows(tf_FriendReceiveList);

                string st_NotifList = (string)jo_Json["Data"]["st_NotifFriendReqList"];
                saveData.getNotifData().st_NotifFriendReqList = string.Empty;

                JArray ja_FriendReceiveList = (JArray)jo_Json["Data"]["ja_FriendReceiveList"];
                for (int i = 0; i < ja_FriendReceiveList.Count; i++)
                {
                    GameObject go_FriendReceiveItem = MakeRow(oj_FriendReceiveItem, tf_FriendReceiveList, i);
                    go_FriendReceiveItem.GetComponent<FriendReceiveItemControl>().setData(st_NotifList, (JObject)ja_FriendReceiveList[i]);
                }
            }
        }
        else if (st_Url == "CooperationReceiveList")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                ClearRows(tf_CooperationList);

                string st_NotifList = (string)jo_Json["Data"]["st_NotifComCooperationReqList"];
                saveData.getNotifData().st_NotifComCooperationReqList = string.Empty;

                JArray ja_CooperationList = (JArray)jo_Json["Data"]["ja_CooperationList"];
                for (int i = 0; i < ja_CooperationList.Count; i++)
                {
                    GameObject go_CooperationItem = MakeRow(oj_CooperationItem, tf_CooperationList, i);
                    go_CooperationItem.GetComponent<CooperationItemControl>().setData(st_NotifList, (JObject)ja_CooperationList[i], CooperationAccept);
                }
            }
        }
        else if (st_Url == "FriendFind")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                ClearRows(tf_FriendFindList);

                JArray ja_FriendFindList = (JArray)jo_Json["Data"]["ja_FriendFindList"];
                for (int i = 0; i < ja_FriendFindList.Count; i++)
                {
                    GameObject go_FriendFindItem = MakeRow(oj_FriendFindItem, tf_FriendFindList, i);
                    go_FriendFindItem.GetComponent<FriendFindItemControl>().setData((JObject)ja_FriendFindList[i]);
                }
            }
        }
        else if (st_Url == "FriendRequest")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            // An open player page (FriendMainControl) shows the answer itself.
            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.FAIL && FindObjectOfType(typeof(FriendMainControl)) == null)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "친구 요청 불가"), Language.getWord(Language.Scene.Prefabs, "상대방의 '친구 요청 받기'가\r\n비활성화 되어있습니다"), Language.getWord(Language.Scene.Prefabs, "확인"));
            }

            Refresh();
        }
        else if (st_Url == "FriendAccept" || st_Url == "FriendReject" || st_Url == "FriendRemove" || st_Url == "FriendHide")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // The friend count feeds the friends achievement.
                if (((JObject)jo_Json["Data"]).TryGetValue("it_UserFriendCount", out JToken jt_FriendCount))
                {
                    saveData.getUserData().it_UserFriendCount = (int)jt_FriendCount;
                }

                // Removing a friend ends the cooperation with them too, so ComEdit asks for its cooperation data again.
                if (st_Url == "FriendRemove")
                {
                    PlayerPrefs.SetInt("it_CooperationRefresh", 1);
                }

                Refresh();
            }
        }
        else if (st_Url == "CooperationRequest")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                Refresh();
            }
            else
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "협력 요청"), Language.getWord(Language.Scene.Prefabs, "이미 협력을 요청했거나\r\n협력 중인 친구입니다"), Language.getWord(Language.Scene.Prefabs, "확인"));
            }
        }
        else if (st_Url == "CooperationAccept" || st_Url == "CooperationReject")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                if (((JObject)jo_Json["Data"]).TryGetValue("ja_CooperationList", out JToken jt_CooperationList))
                {
                    saveData.setCooperationList(jt_CooperationList.ToString());
                }

                // ComEdit asks for its cooperation data again, as after a cooperation push.
                PlayerPrefs.SetInt("it_CooperationRefresh", 1);

                Refresh();
            }
        }
        else if (st_Url == "FriendData")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                GameObject go_FriendMain = Instantiate(Resources.Load("Prefabs/UIs/FriendMain")) as GameObject;
                go_FriendMain.GetComponentInChildren<FriendMainControl>().setData((JObject)jo_Json["Data"], false);
            }
        }
        else if (st_Url == "CooperationComList")
        {
            JObject jo_Json = JObject.Parse(unityWebRequest.downloadHandler.text);

            if (jo_Json["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // The companies of the cooperating player; closing them shows the list again.
                go_CooperationReceiveList.SetActive(false);

                GameObject go_FriendCom = Instantiate(Resources.Load("Prefabs/UIs/FriendCom")) as GameObject;
                go_FriendCom.GetComponentInChildren<FriendComControl>().setData(go_CooperationReceiveList, (JObject)jo_Json["Data"]);
            }
        }
    }
}
