/*
 * Fills one cooperation list row from a JSON record and handles its buttons. setData shows a "new"
 * badge if the record's index is in a comma-separated notification list, loads the user's icon,
 * and shows either a status text or accept/reject buttons depending on the record's state. Start
 * localizes the prefab's texts and finds or creates the shared audio object. The click handlers
 * read the record stored by setData, so setData must run first. Accept hands the index to the
 * callback; view and reject post form requests through WWWHelper.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CooperationItemControl : MonoBehaviour {
    // private 변수
    int it_ChrIdx;
    WWWHelper wwwHelper;
    JObject jo_CooperationData;

    [SerializeField]
    public GameObject go_New;

    [SerializeField]
    public Image im_UserPic;

    [SerializeField]
    public GameObject go_Accept;

    [SerializeField]
    public GameObject go_Reject;

    [SerializeField]
    public Text tx_Name;

    [SerializeField]
    public Text tx_Fame;

    [SerializeField]
    public Text tx_Cooperation;

    SaveData saveData;
    AudioControl audioControl;
    public delegate void OnAccept(int it_CooperationIdx);
    OnAccept onAccept;

    void Start () {
        Language.changeWords(Language.Scene.Prefabs, transform);
        wwwHelper = WWWHelper.Instance;
        // 처음이라면
        GameObject audio = GameObject.Find("Audio(Clone)");
        // Unity names an instantiated prefab with a "(Clone)" suffix, so a later row finds the
        // audio object created here instead of making another.
        if (audio == null) {
            audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        // 이미 있다면
        else {
            audioControl = audio.GetComponent<AudioControl>();
        }
    }
	
	void Update () {
		
	}

    /**
       \brief 협력 마왕 정보를 셋팅한다.
       \param string st_NotifList, JObject jo_CooperationData, OnAccept onAccept
    */
    public void setData(string st_NotifList, JObject jo_CooperationData, OnAccept onAccept) {
        // 새로 왔는지 표시
        go_New.SetActive(false);
        // An empty list skips the split. Otherwise, for example, "3,7" with it_CooperationIdx 7
        // turns the badge on; the match compares strings after ToString.
        if (st_NotifList != string.Empty) {
            string[] st_CooperationIdx = st_NotifList.Split(',');
            for (int i = 0; i < st_CooperationIdx.Length; i++) {
                if (st_CooperationIdx[i] == jo_CooperationData["it_CooperationIdx"].ToString()) {
                    go_New.SetActive(true);
                    break;
                }
            }
            
        }
        
        // 스프라이트 이미지를 불러온다.
        saveData = SaveData.Instance();
        this.jo_CooperationData = jo_CooperationData;
        this.onAccept = onAccept;
        im_UserPic.sprite = Resources.Load(Params.getChrIconPath((int)jo_CooperationData["it_UserChrMain"], 
            (int)jo_CooperationData["it_UserChrSkinIdx"]), typeof(Sprite)) as Sprite;
        // 협력 중이면
        if ((int)jo_CooperationData["it_CooperationState"] == 1) {
            go_Accept.SetActive(false);
            go_Reject.SetActive(false);
            tx_Cooperation.gameObject.SetActive(true);
            tx_Cooperation.text = Language.getWord(Language.Scene.Prefabs, "협력 중");
        }
        // 협력 요청 중이면
        else if ((int)jo_CooperationData["it_RequestFrom"] == 0) {
            go_Accept.SetActive(false);
            go_Reject.SetActive(false);
            tx_Cooperation.gameObject.SetActive(true);
            tx_Cooperation.text = Language.getWord(Language.Scene.Prefabs, "협력 요청 중");
        }
        // 내가 받으면
        else if ((int) jo_CooperationData["it_RequestFrom"] == 1) {
            go_Accept.SetActive(true);
            go_Reject.SetActive(true);
            tx_Cooperation.gameObject.SetActive(false);
        }
        tx_Name.text = jo_CooperationData["st_UserDevilkingName"].ToString();
        // The fame number is appended after the localized label, e.g. the label followed by 250.
        tx_Fame.text = Language.getWord(Language.Scene.Prefabs, "마왕 명성 ") + (int)jo_CooperationData["it_UserDevilkingFame"];
    }

    public void OnClickShowing() {
        audioControl.PlayButtonClick();

        WWWForm form = new WWWForm();
        // Concatenating with string.Empty turns each JToken into the string that AddField needs.
        form.AddField("it_UserIdx", jo_CooperationData["it_UserIdx"] + string.Empty);
        form.AddField("it_CooperationIdx", jo_CooperationData["it_CooperationIdx"] + string.Empty);
        wwwHelper.post("CooperationComList", null, true, form);      
    }

    public void OnClickAccept() {
        // Only passes the index to the callback given in setData; this row sends no request
        // itself.
        onAccept((int)jo_CooperationData["it_CooperationIdx"]);
    }

    public void OnClickReject() {
        GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
        popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "협력 거절"), Language.getWord(Language.Scene.Prefabs, "협력 요청을 거절할까요?"),
            Language.getWord(Language.Scene.Prefabs, "확인"));
        // The reject request is sent only when the popup's action runs, not on the reject click
        // itself.
        popup.GetComponent<PopupControl>().setOnClickAction(
            () => {
                audioControl.PlayButtonClick();
                WWWForm form = new WWWForm();
                form.AddField("it_CooperationIdx", jo_CooperationData["it_CooperationIdx"] + string.Empty);
                wwwHelper.post("CooperationReject", null, true, form);
            }
        );
    }
}
