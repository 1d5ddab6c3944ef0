/*
 * Drives one row of the friends list. setData stores the friend record, its source (game, Facebook
 * or Twitter), the comma-separated notification indexes and two callbacks, then calls Refresh,
 * which redraws the name, icon, fame and cooperation button from the record and the edit flag.
 * setEdit switches the row between normal mode (view and cooperation buttons) and edit mode
 * (remove button only). Clicks either post to the server through WWWHelper or hand control back to
 * the owner through the callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendItemControl : MonoBehaviour
{
    public delegate void ChangeToCooperation();
    public enum FriendSort
    {
        Game = 0, Facebook, Twitter
    }
    /// <summary>
    /// Receives the row's user index and devil king name when cooperation has not been requested
    /// yet.
    /// </summary>
    public delegate void OnRequest(int it_UserIdx, string st_UserDevilkingName);

    public GameObject go_New;
    public Image im_UserPic;
    public GameObject go_Showing;
    public GameObject go_CooperationReq;
    public GameObject go_Remove;
    public GameObject go_Cooperation;
    public Text tx_Name;
    public Text tx_Fame;

    int it_ChrIdx;
    WWWHelper wwwHelper;
    bool bl_Edit = false;
    JObject jo_FriendData;
    ChangeToCooperation changeToCooperation;
    FriendSort friendSort;
    AudioControl audioControl;
    Coroutine ct_UserPicLoad;
    bool bl_LoadComplete;
    OnRequest onRequest;

    // Use this for initialization
    void Start()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);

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

        wwwHelper = WWWHelper.Instance;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void setData(JObject jo_FriendData, FriendSort friendSort, string st_NotifList, ChangeToCooperation changeToCooperation, OnRequest onRequest)
    {
        // The badge is reset first so a reused row does not keep an old badge; only Game friends
        // can show it.
        go_New.SetActive(false);
        if(friendSort == FriendSort.Game)
        {
            // st_NotifList must not be null; string.Empty means no notifications. For example
            // "12,40" with it_FriendIdx 40 turns the badge on at the second entry.
            if(st_NotifList != string.Empty)
            {
                string[] st_NotifIdxList = st_NotifList.Split(',');
                for (int i = 0; i < st_NotifIdxList.Length; i++)
                {
                    // The match is an exact string comparison, so an entry with a surrounding
                    // space would not match.
                    if (st_NotifIdxList[i] == jo_FriendData["it_FriendIdx"].ToString())
                    {
                        go_New.SetActive(true);
                        break;
                    }
                }
            }
        }
        this.jo_FriendData = jo_FriendData;
        this.friendSort = friendSort;
        this.changeToCooperation = changeToCooperation;
        this.onRequest = onRequest;

        // Refresh reads the fields assigned just above, so they must be set before it runs.
        Refresh();
    }

    /// <summary>
    /// Calls Refresh, so setData must already have supplied jo_FriendData.
    /// </summary>
    public void setEdit(bool bl_Edit)
    {
        this.bl_Edit = bl_Edit;

        Refresh();
    }

    public void Refresh()
    {
        // The presence of st_UserPicPath picks the name field: st_UserName if it is there,
        // otherwise st_UserDevilkingName. The icon is the same in both cases.
        if (jo_FriendData.TryGetValue("st_UserPicPath", out JToken jtResult) == true)
        {
            tx_Name.text = jo_FriendData["st_UserName"].ToString();
            im_UserPic.sprite = Resources.Load(Params.getChrIconPath((int)jo_FriendData["it_UserChrMain"], (int)jo_FriendData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
        }
        else
        {
            tx_Name.text = jo_FriendData["st_UserDevilkingName"].ToString();
            im_UserPic.sprite = Resources.Load(Params.getChrIconPath((int)jo_FriendData["it_UserChrMain"], (int)jo_FriendData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
        }

        // Edit mode hides the view and cooperation buttons and shows remove; go_Cooperation is
        // hidden here and shown again only for cooperation state 1.
        go_Showing.SetActive(!bl_Edit);
        go_CooperationReq.SetActive(!bl_Edit);
        go_Remove.SetActive(bl_Edit);
        go_Cooperation.SetActive(false);
        // Cooperation state -1 means none, 0 means pending, with it_RequestFrom 0 or 1 choosing
        // the label, and 1 means active; it_RequestFrom is read only for state 0, and any other
        // state keeps the previous label.
        if ((int)jo_FriendData["it_CooperationState"] == -1)
        {
            go_CooperationReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "협력 요청");
        }
        else if ((int)jo_FriendData["it_CooperationState"] == 0 && (int)jo_FriendData["it_RequestFrom"] == 0)    //응답 대기 중
        {
            go_CooperationReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "협력 대기");
        }
        else if ((int)jo_FriendData["it_CooperationState"] == 0 && (int)jo_FriendData["it_RequestFrom"] == 1)    //응답 대기 중
        {
            go_CooperationReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "협력 확인");
        }
        else if ((int)jo_FriendData["it_CooperationState"] == 1)    //협력 중
        {
            go_Cooperation.SetActive(true);
            go_CooperationReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "협력 중");
        }

        tx_Fame.text = Language.getWord(Language.Scene.Prefabs, "마왕 명성 ") + (int)jo_FriendData["it_UserDevilkingFame"];
    }

    private void OnBecameVisible()
    {
    }

    private void OnBecameInvisible()
    {
        if (ct_UserPicLoad != null)
        {
            StopCoroutine(ct_UserPicLoad);
        }
    }

    IEnumerator UserPicLoad()
    {
        Texture2D texture = new Texture2D(50, 50, TextureFormat.DXT1, false);

        WWW www = new WWW((string)jo_FriendData["st_UserPicPath"]);
        yield return www;
        www.LoadImageIntoTexture(texture);

        Rect rect = new Rect(0, 0, texture.width, texture.height);
        Sprite sp_UserPic = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100);

        im_UserPic.sprite = sp_UserPic;

        bl_LoadComplete = true;
    }

    public void OnClickShowing()
    {
        audioControl.PlayButtonClick();

        WWWForm www_form = new WWWForm();
        www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

        wwwHelper.post("FriendData", null, true, www_form);
    }

    /// <summary>
    /// State -1 asks the owner to send a request through onRequest; pending and active states both
    /// call changeToCooperation. Neither callback is null-checked, so setData must supply both.
    /// </summary>
    public void OnClickCooperationReq()
    {
        if ((int)jo_FriendData["it_CooperationState"] == -1)
        {
            onRequest((int)jo_FriendData["it_UserIdx"], jo_FriendData["st_UserDevilkingName"].ToString());
        }
        else
        {
            changeToCooperation();
        }
    }

    public void OnClickRemove()
    {
        audioControl.PlayButtonClick();

        // Game friends are removed by friend index; Facebook and Twitter friends are hidden by
        // user index, with it_FriendSort 0 and 1 respectively, one less than their FriendSort
        // values 1 and 2.
        if(friendSort == FriendSort.Game)
        {
            WWWForm www_form = new WWWForm();
            www_form.AddField("it_FriendIdx", jo_FriendData["it_FriendIdx"] + "");

            wwwHelper.post("FriendRemove", null, true, www_form);
        }
        else if (friendSort == FriendSort.Facebook)
        {
            WWWForm www_form = new WWWForm();
            www_form.AddField("it_FriendSort", 0);
            www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

            wwwHelper.post("FriendHide", null, true, www_form);
        }
        else if (friendSort == FriendSort.Twitter)
        {
            WWWForm www_form = new WWWForm();
            www_form.AddField("it_FriendSort", 1);
            www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

            wwwHelper.post("FriendHide", null, true, www_form);
        }
    }
}
