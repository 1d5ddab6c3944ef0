/*
 * Fills one ranking row with a name and a localized fame label, hiding go_Showing for the local
 * user's own row. Clicking the row posts that user's index to the "FriendData" request. Start
 * resolves audioControl and wwwHelper, and setData stores the row JSON, so OnClickShowing needs
 * both to have run first.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankItemControl :  MonoBehaviour {
	public GameObject go_Showing;

	public Text tx_Name;
	public Text tx_Fame;

	private WWWHelper wwwHelper;
	private JObject jo_RankData;
	private SaveData saveData;
	private AudioControl audioControl;

	// Use this for initialization
	void Start () {
		Language.changeWords(Language.Scene.Prefabs, transform);

		GameObject go_Audio = GameObject.Find("Audio(Clone)");
		if (go_Audio == null) {
			go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
			audioControl = go_Audio.GetComponent<AudioControl> ();
			// Only a newly created audio object is passed to DontDestory; one found by name is
			// used as is.
			audioControl.DontDestory ();
		} else {
			audioControl = go_Audio.GetComponent<AudioControl> ();
		}

		wwwHelper = WWWHelper.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setData(JObject jo_RankData, int it_Sort) {
		this.jo_RankData = jo_RankData;
		if (SaveData.Instance ().getUserData ().it_UserIdx == (int)jo_RankData ["it_UserIdx"]) {
			go_Showing.SetActive (false);
		}
		tx_Name.text = jo_RankData ["st_UserDevilkingName"].ToString ();
		// The fame value is cast to int before being appended to the localized prefix.
		tx_Fame.text = Language.getWord (Language.Scene.Prefabs, "마왕 명성 ") + (int)jo_RankData ["it_UserDevilkingFame"];
	}

	public void OnClickShowing() {
		audioControl.PlayButtonClick ();
		WWWForm wwwForm = new WWWForm ();
		// Concatenating an empty string turns the JSON index into the string that AddField needs.
		wwwForm.AddField ("it_UserIdx", jo_RankData ["it_UserIdx"] + string.Empty);
		wwwHelper.post ("FriendData", null, true, wwwForm);
	}
}
