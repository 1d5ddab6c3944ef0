/*
 * Fills one friend-ranking row from a JSON object, hiding go_Showing when the row's user index
 * matches the local user. it_Sort 0 shows the raw devil score, and any other value shows growth as
 * a percentage.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankFriendItem :  MonoBehaviour {
	public GameObject go_Showing;

	public Text tx_Name;
	public Text tx_Grow;

	private WWWHelper wwwHelper;
	private JObject jo_RankData;
	private SaveData saveData;
	// Use this for initialization
	void Start () {
		Language.changeWords(Language.Scene.Prefabs, transform);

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
		if (it_Sort == 0) {
			tx_Grow.text = jo_RankData ["it_UserDevilScore"].ToString ();
		} else {
			// fl_UserGrow is treated as a fraction, so 0.1234 becomes "12.3%" with one decimal
			// place.
			tx_Grow.text = string.Format ("{0:f1}", (double)jo_RankData ["fl_UserGrow"] * 100) + "%";
		}
	}
}
