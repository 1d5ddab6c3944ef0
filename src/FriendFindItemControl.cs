/*
 * Drives one row of the friend-search result list. setData fills the icon, name and fame label
 * from a JSON record and passes its friend-state code to setState, which sets the request button's
 * label and whether it can be clicked. The click handlers post the row's user index through the
 * shared WWWHelper singleton: "FriendData" to open the user, and "FriendRequest" or "FriendAccept"
 * depending on the stored state. setData uses neither audioControl nor wwwHelper, so it can run
 * before Start, but the click handlers need Start to have run.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendFindItemControl : MonoBehaviour
{
    public Image im_UserPic;
    public GameObject go_Showing;
    public GameObject go_FriendReq;
    public Text tx_Name;
    public Text tx_Fame;

    int it_ChrIdx;
    WWWHelper wwwHelper;
    bool bl_Edit = false;
    /// <summary>
    /// Record passed to setData; every click handler reads it, so setData must come before any
    /// click.
    /// </summary>
    JObject jo_FriendData;
    AudioControl audioControl;

    // Use this for initialization
    void Start()
    {
        // Swaps this prefab's static texts for their localized versions from the Prefabs table.
        Language.changeWords(Language.Scene.Prefabs, transform);

        wwwHelper = WWWHelper.Instance;

        //audioControl 초기화
        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        // "Audio(Clone)" is the name Unity gives an instantiated Audio prefab, so finding it
        // reuses the existing instance instead of creating another copy.
        if (go_Audio == null)
        {
            go_Audio = (GameObject)Instantiate(Resources.Load("Prefabs/UIs/Audio"));
            audioControl = go_Audio.GetComponent<AudioControl>();
            // DontDestory is called only on an instance created here; a found instance is used as
            // is.
            audioControl.DontDestory();
        }
        else
        {
            audioControl = go_Audio.GetComponent<AudioControl>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(JObject jo_FriendData)
    {
        this.jo_FriendData = jo_FriendData;

        // The icon path comes from the main character index and its skin index; if no sprite
        // exists at that path, Resources.Load returns null and the image gets no sprite.
        im_UserPic.sprite = Resources.Load(Params.getChrIconPath((int)jo_FriendData["it_UserChrMain"], (int)jo_FriendData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;

        tx_Name.text = jo_FriendData["st_UserDevilkingName"].ToString();

        // Localized prefix followed by the integer fame, e.g. fame 1200 gives the prefix plus
        // "1200".
        tx_Fame.text = Language.getWord(Language.Scene.Prefabs, "마왕 명성 ") + (int)jo_FriendData["it_UserDevilkingFame"];

        // A record with no it_FriendState key is shown as state -1, the same as a user with no
        // request yet.
        if (jo_FriendData.TryGetValue("it_FriendState", out JToken itResult) == true)
        {
            setState((int)jo_FriendData["it_FriendState"]);
        }
        else
        {
            setState(-1);
        }
    }

    public int getUserIdx()
    {
        return (int)jo_FriendData["it_UserIdx"];
    }

    /// <summary>
    /// State -1 and 1 leave the button clickable, 0 and 2 disable it; any other value leaves the
    /// button as it was.
    /// </summary>
    public void setState(int it_FriendState)
    {
        if (it_FriendState == -1)
        {
            go_FriendReq.GetComponent<Button>().interactable = true;
            go_FriendReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "친구 요청");
        }
        else if (it_FriendState == 0)   
        {
            go_FriendReq.GetComponent<Button>().interactable = false;
            go_FriendReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "응답 대기 중");
        }
        else if (it_FriendState == 1)
        {
            go_FriendReq.GetComponent<Button>().interactable = true;
            go_FriendReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "친구 수락");
        }
        else if (it_FriendState == 2)
        {
            go_FriendReq.GetComponent<Button>().interactable = false;
            go_FriendReq.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "친구");
        }
    }

    public void OnClickShowing()
    {
        audioControl.PlayButtonClick();

        WWWForm www_form = new WWWForm();
        // Appending "" turns the JToken into its string form for the form field.
        www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

        wwwHelper.post("FriendData", null, true, www_form);
    }

    public void OnClickFriendReq()
    {
        audioControl.PlayButtonClick();

        // Only a missing key, -1 or 1 posts anything; the stored state and the button are not
        // changed here, so the row stays the same until setData or setState runs again.
        if (jo_FriendData.TryGetValue("it_FriendState", out JToken jtResult) == true)
        {
            if ((int)jo_FriendData["it_FriendState"] == -1)
            {
                WWWForm www_form = new WWWForm();
                www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

                wwwHelper.post("FriendRequest", null, true, www_form);
            }
            else if ((int)jo_FriendData["it_FriendState"] == 1)
            {
                WWWForm www_form = new WWWForm();
                www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

                wwwHelper.post("FriendAccept", null, true, www_form);
            }
        }
        else
        {
            WWWForm www_form = new WWWForm();
            www_form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");

            wwwHelper.post("FriendRequest", null, true, www_form);
        }

    }

}
