/*
 * One row in a list of incoming friend requests. setData shows or hides the "new" badge, loads the
 * portrait, name and fame, and keeps the JSON object. The three click handlers play a click sound
 * and post that friend's or user's index through WWWHelper. They need both Start, which caches the
 * helper and the audio component, and setData to have run.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendReceiveItemControl : MonoBehaviour
{

    public GameObject go_New;
    public Image im_UserPic;
    public Text tx_Name;
    public Text tx_Fame;

    /// <summary>
    /// Not read or written in the shown code.
    /// </summary>
    int it_ChrIdx;

    WWWHelper wwwHelper;
    bool bl_Edit;
    JObject jo_FriendData;
    private AudioControl audioControl;
    // Use this for initialization
    void Start()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);

        wwwHelper = WWWHelper.Instance;
        GameObject temp = GameObject.Find("Audio(Clone)");
        if (temp == null)
        {
            temp = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = temp.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else audioControl = temp.GetComponent<AudioControl>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(string st_NotifList, JObject jo_FriendData)
    {
        go_New.SetActive(false);
        // The badge shows only if the comma-separated list has an entry exactly equal to this
        // row's it_FriendIdx string. Example: "12,40" with friend index 40 turns it on, while "12,
        // 40" would not.
        if (st_NotifList != string.Empty)
        {
            string[] test = st_NotifList.Split(',');
            for (int i = 0; i < test.Length; ++i)
            {
                if (test[i] == jo_FriendData["it_FriendIdx"].ToString())
                {
                    go_New.SetActive(true);
                    break;
                }
            }
        }

        this.jo_FriendData = jo_FriendData;
        // The portrait is chosen by the friend's main character index and skin index.
        im_UserPic.sprite = Resources.Load(Params.getChrIconPath((int)jo_FriendData["it_UserChrMain"], (int)jo_FriendData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
        tx_Name.text = jo_FriendData["st_UserDevilkingName"].ToString();
        tx_Fame.text = Language.getWord(Language.Scene.Prefabs, "마왕 명성 ") + (int)jo_FriendData["it_UserDevilkingFame"];

    }

    public void OnClickShowing()
    {
        audioControl.PlayButtonClick();
        WWWForm form = new WWWForm();
        // Viewing posts it_UserIdx to "FriendData", while accept and reject post it_FriendIdx.
        form.AddField("it_UserIdx", jo_FriendData["it_UserIdx"] + "");
        wwwHelper.post("FriendData", null, true, form);
    }
    public void OnClickFriendAccept()
    {
        audioControl.PlayButtonClick();
        WWWForm form = new WWWForm();
        form.AddField("it_FriendIdx", jo_FriendData["it_FriendIdx"] + "");
        wwwHelper.post("FriendAccept", null, true, form);
    }
    public void OnClickFriendReject()
    {
        audioControl.PlayButtonClick();
        WWWForm form = new WWWForm();
        form.AddField("it_FriendIdx", jo_FriendData["it_FriendIdx"] + "");
        wwwHelper.post("FriendReject", null, true, form);
    }
}
