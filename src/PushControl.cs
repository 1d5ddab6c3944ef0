/*
 * Shows a push-notification popup whose layout depends on a numeric sort code. setData parents the
 * popup, resets its layout, then turns on the widgets for that sort and fills them from
 * comma-separated sub-sort and sub-count lists plus a start and finish time. The caller registers
 * handlers with setOnClickAction and setOnClickClose. The two button methods play a click sound,
 * run the stored handler if one is set, and then fire the popup animator's "Finish" trigger. Awake
 * must run before setData or the click methods, because it resolves the shared audioControl they
 * all use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PushControl : MonoBehaviour {

	/// <summary>
	/// Turned on only by sort 1.
	/// </summary>
	public GameObject gl_Flower;

	public Animator am_Popup;
	public Text tx_PushTitle;
	public Text tx_PushMessage;
	public Text tx_PushMessage2;
	/// <summary>
	/// Holds the joined shop or exchange percentage list for sorts 2 and 3.
	/// </summary>
	public Text tx_PushSale;
	/// <summary>
	/// Holds the buff line that only sort 4 fills.
	/// </summary>
	public Text tx_PushBuff;
	public Text tx_Action;
	public Text tx_PushTime;
	/// <summary>
	/// Parent that receives one instantiated reward icon per sub-sort entry in sort 1.
	/// </summary>
	public Transform tf_PushItem;
	public Button bt_Action;
	public Button bt_Close;

	private AudioControl audioControl;

	public Action OnActionClick;
	public Action OnCloseClick;
	private UnityEngine.Object oj_PushItem2;



	void Awake() {
		Language.changeWords(Language.Scene.Prefabs, transform);

		// Reuses an audio object already in the scene under Unity's clone name, and instantiates
		// the prefab only when none is found.
		GameObject go_Audio = GameObject.Find("Audio(Clone)");
		if (go_Audio == null) {
			go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
			audioControl = go_Audio.GetComponent<AudioControl> ();
		} else {
			audioControl = go_Audio.GetComponent<AudioControl> ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Close() {
		Destroy(gameObject);
	}

	public void setOnClickAction(Action action) {
		// Clearing first means the popup keeps only the latest handler, and passing null removes
		// it.
		OnActionClick = null;
		OnActionClick += action;
	}

	public void setOnClickClose(Action close) {
		OnCloseClick = null;
		OnCloseClick += close;
	}

	public void OnClickAction() {
		audioControl.PlayButtonClick ();
		// The handler is optional, so the trigger still fires when none was registered.
		if (OnActionClick != null) {
			OnActionClick ();
		}
		am_Popup.SetTrigger ("Finish");
	}

	public void OnClickClose() {
		audioControl.PlayButtonClick ();
		if (OnCloseClick != null) {
			OnCloseClick ();
		}
		am_Popup.SetTrigger ("Finish");
	}

	public void setData(Transform tf_Parent, int it_PushSort, string st_PushTitle, string st_PushMessage, string st_PushSubSort, string st_PushSubCount, string st_PushStartTime, string st_PushFinishTime) {
		audioControl.SubPlayEffectSound(Params.AudioClip.LevelUp);
		// SetParent keeps world scale and position by default, so scale, position, rotation and
		// offsets are reset afterwards. Zeroed offsets put the rect's edges on its anchors.
		transform.SetParent (tf_Parent);
		GetComponent<RectTransform> ().offsetMin = new Vector2 (0, 0);
		GetComponent<RectTransform> ().offsetMax = new Vector2 (0, 0);
		GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		transform.localPosition = new Vector3(0, 0, 0);
		transform.localRotation = Quaternion.identity;

		tx_PushTitle.text = st_PushTitle;

		// Sort -1 skips date parsing entirely and leaves the close button visible.
		if (it_PushSort == -1) {
			tx_PushMessage.gameObject.SetActive (true);
			tx_PushMessage.text = st_PushMessage;
			tx_Action.text = Language.getWord (Language.Scene.Prefabs, "친구 창으로 이동");
			bt_Close.gameObject.SetActive (true);
		} else {
			// Dates are parsed for every sort other than -1, including sort 0, which never
			// displays them.
			DateTime dt_StartTime = Util.getParsedDate (st_PushStartTime);
			DateTime dt_FinishTime = Util.getParsedDate (st_PushFinishTime);
			if (it_PushSort == 0) {
				tx_PushMessage.gameObject.SetActive (true);
				tx_PushMessage.text = st_PushMessage;
				tx_Action.text = Language.getWord (Language.Scene.Prefabs, "확인");
				// Sort 0 hides the close button, so the action button is the only way out.
				bt_Close.gameObject.SetActive (false);
			} else if (it_PushSort == 1) {
				gl_Flower.SetActive (true);
				tx_PushMessage2.gameObject.SetActive (true);
				tx_PushMessage2.text = st_PushMessage;
				tf_PushItem.gameObject.SetActive (true);
				oj_PushItem2 = Resources.Load ("Prefabs/UIs/PushItem2");
				// The count list is indexed by the same position as the sort list, so it needs at
				// least as many entries, and every sort entry must parse as an int.
				string[] psa_PushSubSort = st_PushSubSort.Split (',');
				string[] psa_PushSubCount = st_PushSubCount.Split (',');
				for (int i = 0; i < psa_PushSubSort.Length; i++) {
					GameObject go_PushItem2 = Instantiate (oj_PushItem2) as GameObject;
					go_PushItem2.transform.SetParent (tf_PushItem);
					go_PushItem2.transform.localScale = new Vector3 (1, 1, 1);
					// Spaces icons 120 apart and centred on zero; for three items, i = 0, 1, 2
					// gives x = -120, 0, 120.
					go_PushItem2.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (i * 120 - (psa_PushSubSort.Length - 1) * 60, 0);
					int it_ItemSort = int.Parse (psa_PushSubSort [i]);
					go_PushItem2.transform.GetComponent<Image> ().sprite = Resources.Load (Params.getAchievePath (it_ItemSort, 0), typeof(Sprite)) as Sprite;
					// Values 0 to 3 pick a fixed label; sort 0 also passes its count through
					// long.Parse and Util.getUnitNumber. Values 4 to 9 or below 0 leave the icon's
					// child text as the prefab set it.
					if (it_ItemSort == 0) {
						go_PushItem2.transform.GetChild (0).GetComponent<Text> ().text = Language.getWord (Language.Scene.Prefabs, "재산") + "\r\n" + Util.getUnitNumber (long.Parse (psa_PushSubCount [i])) + Language.getWord (Language.Scene.Prefabs, "만");
					} else if (it_ItemSort == 1) {
						go_PushItem2.transform.GetChild (0).GetComponent<Text> ().text = Language.getWord (Language.Scene.Prefabs, "마계석") + "\r\n" + psa_PushSubCount [i] + Language.getWord (Language.Scene.Prefabs, "개");
					} else if (it_ItemSort == 2) {
						go_PushItem2.transform.GetChild (0).GetComponent<Text> ().text = Language.getWord (Language.Scene.Prefabs, "스킨 조각") + "\r\n" + psa_PushSubCount [i] + Language.getWord (Language.Scene.Prefabs, "개");
					} else if (it_ItemSort == 3) {
						go_PushItem2.transform.GetChild (0).GetComponent<Text> ().text = Language.getWord (Language.Scene.Prefabs, "경쟁전 티켓") + "\r\n" + psa_PushSubCount [i] + Language.getWord (Language.Scene.Prefabs, "개");
					} else if (it_ItemSort >= 10) {
						// Only the last digit selects the shop name, so 13 reads as ShopSort 3.
						go_PushItem2.transform.GetChild (0).GetComponent<Text> ().text = Params.getShopName ((Params.ShopSort)(it_ItemSort % 10)) + "\r\n" + psa_PushSubCount [i] + Language.getWord (Language.Scene.Prefabs, "개");
					}
				}
				tx_PushTime.gameObject.SetActive (true);
				// The localized strings are used as DateTime format patterns, so their
				// translations must remain valid format strings.
				tx_PushTime.text = dt_StartTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm부터")) + " " + dt_FinishTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm까지"));
				tx_Action.text = Language.getWord (Language.Scene.Prefabs, "아이템 받으러 이동");
				bt_Close.gameObject.SetActive (true);
			} else if (it_PushSort == 2) {
				tx_PushMessage2.gameObject.SetActive (true);
				tx_PushMessage2.text = st_PushMessage;
				tx_PushSale.gameObject.SetActive (true);
				string st_ShopName = string.Empty;
				string[] psa_PushSubSort = st_PushSubSort.Split (',');
				string[] psa_PushSubCount = st_PushSubCount.Split (',');
				// Builds "name count%" pairs joined by commas; for sub-sort "1,3" and count
				// "10,20" the result is "<shop 1> 10%, <shop 3> 20%".
				for (int i = 0; i < psa_PushSubSort.Length; i++) {
					if (i != 0) {
						st_ShopName += ", ";
					}
					st_ShopName += Params.getShopName ((Params.ShopSort)int.Parse (psa_PushSubSort [i]));
					st_ShopName += " " + psa_PushSubCount [i] + "%";
				}
				tx_PushSale.text = st_ShopName;
				tx_PushTime.gameObject.SetActive (true);
				tx_PushTime.text = dt_StartTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm부터")) + " " + dt_FinishTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm까지"));
				tx_Action.text = Language.getWord (Language.Scene.Prefabs, "게임 다시 시작");
				// Sorts 2 to 4 turn the action button on explicitly, while the other sorts rely on
				// its state in the prefab.
				bt_Action.gameObject.SetActive (true);
				bt_Close.gameObject.SetActive (true);
			} else if (it_PushSort == 3) {
				tx_PushMessage2.gameObject.SetActive (true);
				tx_PushMessage2.text = st_PushMessage;
				tx_PushSale.gameObject.SetActive (true);
				string st_ExchangeName = string.Empty;
				string[] psa_PushSubSort = st_PushSubSort.Split (',');
				string[] psa_PushSubCount = st_PushSubCount.Split (',');
				for (int i = 0; i < psa_PushSubSort.Length; i++) {
					if (i != 0) {
						st_ExchangeName += ", ";
					}
					// Same joining as sort 2, but each name comes from SaveData's exchange data
					// instead of the shop names.
					st_ExchangeName += SaveData.Instance().getDataExchange ((Params.Exchange)int.Parse (psa_PushSubSort [i]));
					st_ExchangeName += " " + psa_PushSubCount [i] + "%";
				}
				tx_PushSale.text = st_ExchangeName;
				tx_PushTime.gameObject.SetActive (true);
				tx_PushTime.text = dt_StartTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm부터")) + " " + dt_FinishTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm까지"));
				tx_Action.text = Language.getWord (Language.Scene.Prefabs, "게임 다시 시작");
				bt_Action.gameObject.SetActive (true);
				bt_Close.gameObject.SetActive (true);
			} else if (it_PushSort == 4) {
				tx_PushMessage2.gameObject.SetActive (true);
				tx_PushMessage2.text = st_PushMessage;
				tx_PushBuff.gameObject.SetActive (true);
				tx_Action.text = Language.getWord (Language.Scene.Prefabs, "확인");
				bt_Close.gameObject.SetActive (false);
				// The sub-sort is compared as a whole string, not split, so only "0", "1" or "2"
				// set the buff text. The raw sub-count is appended before the percent sign.
				if (st_PushSubSort == "0") {
					tx_PushBuff.text = Language.getWord (Language.Scene.Prefabs, "회사 출근 버프 ") + st_PushSubCount + "%";
				} 
				if (st_PushSubSort == "1") {
					tx_PushBuff.text = Language.getWord (Language.Scene.Prefabs, "세계 정복 버프 ") + st_PushSubCount + "%";
				}
				if (st_PushSubSort == "2") {
					tx_PushBuff.text = Language.getWord (Language.Scene.Prefabs, "정복자 버프 ") + st_PushSubCount + "%";
				}
				tx_PushTime.gameObject.SetActive (true);
				tx_PushTime.text = dt_StartTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm부터")) + " " + dt_FinishTime.ToString (Language.getWord (Language.Scene.Prefabs, "MM/dd HH:mm까지"));
				bt_Action.gameObject.SetActive (true);
			}
		}
	}
}
