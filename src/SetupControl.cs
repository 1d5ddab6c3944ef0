/*
 * Drives the settings panel. On start it reads the saved music, effect-sound, alarm, move-right,
 * quality, friend-receive and account-link values, then paints each toggle and the account button
 * to match. Each click handler flips one value, stores it through Setup, QualitySettings or the
 * server, and repaints its toggle through setToggle. Friend receive and account link are not
 * changed locally on click. They are posted through the shared WWWHelper and applied only when
 * OnHttpRequest sees the matching reply, which it can receive from Start until OnDestroy.
 */
using GooglePlayGames;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SetupControl : MonoBehaviour {

    /// <summary>
    /// Each toggle root needs at least four children: 0 and 1 are the on and off graphics, and 2
    /// and 3 carry Text whose colors setToggle swaps.
    /// </summary>
    public Transform tf_BGM, tf_EffectSound, tf_Alarm, tf_FriendReceive, tf_Quality, tf_MoveRight;

    /// <summary>
    /// Account button: child 0 holds the icon Image and child 1 the label Text.
    /// </summary>
    public GameObject go_LogOut;

    AudioControl audioControl;
    SaveData saveData;

    WWWHelper wwwHelper;

    // Use this for initialization
    void Start () {
        saveData = SaveData.Instance();
        wwwHelper = WWWHelper.Instance;
        // Every request made through the shared helper raises this event, so OnHttpRequest has to
        // filter by URL.
        wwwHelper.OnHttpRequest += OnHttpRequest;

        setToggle(tf_BGM, Setup.getBGM());
        setToggle(tf_EffectSound, Setup.getEffectSound());
        setToggle(tf_Alarm, Setup.getAlarm());
        // This needs saveData, so it must run after the assignment above; a server value of 1
        // means on.
        setToggle(tf_FriendReceive, (saveData.getUserData().it_UserFriendReceive == 1));
        setToggle(tf_MoveRight, Setup.getMoveRight());
        setToggle(tf_Quality, QualitySettings.GetQualityLevel() == 0);

        go_LogOut.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/GooglePlayIcon", typeof(Sprite)) as Sprite;

        // Only 1 and 0 set a label; any other value leaves the prefab's own text.
        if (saveData.getUserData().it_UserAccountLink == 1)
        {
            go_LogOut.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "구글플레이 로그아웃");
        }
        else if(saveData.getUserData().it_UserAccountLink == 0)
        {
            go_LogOut.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "구글플레이 연동");
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnDestroy()
    {
        // Without this, the shared helper would keep calling into a destroyed component.
        wwwHelper.OnHttpRequest -= OnHttpRequest;
    }

    public void Close()
    {
        // This only deactivates the panel, so the HTTP subscription stays live while it is hidden.
        this.gameObject.SetActive(false);
    }


    /** 사운드 OFF/ON 함수 **/

    public void OnClickBGM()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        bool bl_State = !Setup.getBGM();

        Setup.setBGM(bl_State);

        setToggle(tf_BGM, bl_State);

        // Turning music on restarts the main-scene clip; turning it off calls StopBase.
        if (bl_State == true)
        {
            GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayBGM(Params.AudioClip.Main);
        }
        else
        {
            GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().StopBase();
        }
    }

    public void OnClickEffectSound()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        bool bl_State = !Setup.getEffectSound();

        Setup.setEffectSound(bl_State);

        setToggle(tf_EffectSound, bl_State);
    }

    public void OnClickAlarm()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        bool bl_State = !Setup.getAlarm();

        Setup.setAlarm(bl_State);

        setToggle(tf_Alarm, bl_State);
    }

    public void OnClickMoveRight()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        bool bl_State = !Setup.getMoveRight();

        Setup.setMoveRight(bl_State);

        setToggle(tf_MoveRight, bl_State);
    }

    public void OnClickLogOut()
    {
        // A linked account (1) gets a confirm popup before sign-out. An unlinked one (0) goes
        // straight to linking, without the click sound. Other values do nothing.
        if (saveData.getUserData().it_UserAccountLink == 1)
        {
            GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

            GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;

            go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, Language.getWord(Language.Scene.Main, "로그아웃")),
                Language.getWord(Language.Scene.Main, "구글플레이를 로그아웃 하실 건가요?"), Language.getWord(Language.Scene.Main, "확인"));
            go_Popup.GetComponent<PopupControl>().setOnClickAction(delegate {
                // Clears the cached player id and stores login sort 0 before reloading the Loading
                // scene.
                LoadingManager.st_UserPlayerId = null;
                PlayGamesPlatform.Instance.SignOut();
                PlayerPrefs.SetInt("it_LoginSort", 0);
                SceneManager.LoadScene("Loading");
            });
        } else if (saveData.getUserData().it_UserAccountLink == 0)
        {
            LoginGPGS();
        }
    }

    public void OnClickFriendReject()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        // No form is sent and the toggle is not flipped here; the new value comes back in the
        // reply and is applied in OnHttpRequest.
        wwwHelper.post("FriendReceiveSet", null, true, null);
    }

    public void OnClickQuality()
    {
        GameObject.Find("Audio(Clone)").GetComponent<AudioControl>().PlayButtonClick();

        // On means quality level 0. For example, at level 0 the state becomes false and level 1 is
        // set; at level 1 or 2 it becomes true and level 0 is set.
        bool bl_State = !(QualitySettings.GetQualityLevel() == 0);

        QualitySettings.SetQualityLevel((bl_State == true ? 0 : 1));

        setToggle(tf_Quality, bl_State);
    }

    /// <summary>
    /// For on, it shows child 0 and darkens label 2; for off, it shows child 1 and darkens label 3.
    /// The other label goes gray in each case.
    /// </summary>
    public void setToggle(Transform tf_Toggle, bool bl_State)
    {
        if (bl_State == true)
        {
            tf_Toggle.transform.GetChild(0).gameObject.SetActive(true);
            tf_Toggle.transform.GetChild(1).gameObject.SetActive(false);
            tf_Toggle.transform.GetChild(2).GetComponent<Text>().color = Color.black;
            tf_Toggle.transform.GetChild(3).GetComponent<Text>().color = Color.gray;
        }
        else
        {
            tf_Toggle.transform.GetChild(0).gameObject.SetActive(false);
            tf_Toggle.transform.GetChild(1).gameObject.SetActive(true);
            tf_Toggle.transform.GetChild(2).GetComponent<Text>().color = Color.gray;
            tf_Toggle.transform.GetChild(3).GetComponent<Text>().color = Color.black;
        }
    }

    public void LoginGPGS()
    {
        // The link request is sent only from this callback, and only after authentication reports
        // success.
        Social.localUser.Authenticate((bool success, string st_Error) =>
        {
            if (success)
            {
                string userId = PlayGamesPlatform.Instance.GetUserId();

                WWWForm wwwForm = new WWWForm();
                wwwForm.AddField("st_UserPlayerId", userId);
                // Sends the Play Games id to the server; the local link flag changes only when the
                // AccountLink reply is OK.
                wwwHelper.post("AccountLink", null, true, wwwForm);
            }
            else
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;

                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Main, "로그인 실패"),
                    Language.getWord(Language.Scene.Main, "구글 플레이 로그인이\n도중에 중단되었습니다"), Language.getWord(Language.Scene.Main, "확인"));
            }
        });
    }

    void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
    {
        // Every reply body is parsed as JSON with a Header.Code, whatever its URL.
        JObject jObject = JObject.Parse(unityWebRequest.downloadHandler.text);

        if (st_Url == "FriendReceiveSet" && jObject["Header"]["Code"].ToString() == WWWHelper.OK)
        {
            saveData.getUserData().it_UserFriendReceive = (int)jObject["Data"]["it_UserFriendReceive"];

            setToggle(tf_FriendReceive, saveData.getUserData().it_UserFriendReceive == 1);
        }
        
        if (st_Url == "AccountLink")
        {
            if (jObject["Header"]["Code"].ToString() == WWWHelper.OK)
            {
                // This is set before the label check below, so that check always picks the
                // sign-out label.
                saveData.getUserData().it_UserAccountLink = 1;
                PlayerPrefs.SetInt("it_LoginSort", 1);

                go_LogOut.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load("Images/UIs/Icons/GooglePlayIcon", typeof(Sprite)) as Sprite;

                if (saveData.getUserData().it_UserAccountLink == 1)
                {
                    go_LogOut.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "구글플레이 로그아웃");
                }
                else if (saveData.getUserData().it_UserAccountLink == 0)
                {
                    go_LogOut.transform.GetChild(1).GetComponent<Text>().text = Language.getWord(Language.Scene.Main, "구글플레이 연동");
                }
            }
            else if (jObject["Header"]["Code"].ToString() == WWWHelper.DUPLICATED)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, "연동 실패")
                    , Language.getWord(Language.Scene.Loading, "이미 가입한 Google Play 계정입니다"), Language.getWord(Language.Scene.Loading, "확인"));

                PlayGamesPlatform.Instance.SignOut();
            }
            else if (jObject["Header"]["Code"].ToString() == WWWHelper.ALREADY)
            {
                GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, "연동 실패")
                    , Language.getWord(Language.Scene.Loading, "이미 가입한 Google Play 계정입니다"), Language.getWord(Language.Scene.Loading, "확인"));

                PlayGamesPlatform.Instance.SignOut();
            }
        }
    }
}
