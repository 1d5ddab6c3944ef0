/*
 * Runs the loading scene's startup flow. It covers agreement to the terms, push-token
 * registration, login as a guest or through Google Play Games, name registration, and the final
 * data load that picks the next scene. Start chooses the entry path, and OnTokenReceived and the
 * login buttons lead to StartLogin. Every server reply comes back through OnHttpRequest, which
 * branches on the request name and the header code to post the next request or open a panel. A
 * successful Login_v4 leads to Loading_v3, whose reply stores all user data, updates push topic
 * subscriptions and loads Main2 or Intro. Static fields keep the push token, the player id and the
 * state across reloads of this scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using Firebase.Messaging;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class LoadingManager : MonoBehaviour
{
	/// <summary>
	/// Static, so the token survives reloads of this scene. While it is null, Start and
	/// OnClickAgree wait for a token event before logging in.
	/// </summary>
	private static string st_UserFCMToken = null;
	/// <summary>
	/// Google Play Games user id, set after a successful Authenticate. Once set, LoginGPGS and
	/// OnClickPlay send it directly instead of authenticating again.
	/// </summary>
	public static string st_UserPlayerId;

	public Transform tf_UI;
	public GameObject go_SignUp;
	public GameObject go_Login;
	public GameObject go_DevilkingNameSet;
	public GameObject go_Dark;
	public GameObject go_TermChange;
	public GameObject go_SignOut;
	public Button bt_NameSet;
	public Text tx_Loading;
	public Text tx_DuplicateName;
	public Text tx_DevilkingName;
	public Text tx_OpenBeta;
	public Text tx_UserDevilkingName;
	public Text tx_SignOutReason;
	public Text tx_SignUp;
	public Text tx_Login;
	public Text tx_AccountLink;
	public Text tx_NameCount;
	public Image im_Loading;
	public Image im_GameLogo;
	public Image im_AccountLink;
	public GameObject go_NaverCafe;

	private WWWHelper wwwHelper;

	private AudioControl audioControl;

	/// <summary>
	/// Progress marker for the login flow. Only OnTokenReceived reads it, and it acts only in
	/// FCMRegistration.
	/// </summary>
	private enum State
	{
		Start,
		FCMRegistration,
		GooglePlayLogin,
		Login,
		Loading
	}

	/// <summary>
	/// Static, so the value carries over when this scene is loaded again.
	/// </summary>
	private static State currentState = State.Start;

	/// <summary>
	/// Read from PlayerPrefs in Awake. A value of 0 makes Start show the terms panel before
	/// anything else.
	/// </summary>
	private int it_UserAgree = 0;
	/// <summary>
	/// Width of the entered name as counted in Update. Both name buttons reject 0 and anything
	/// above 12.
	/// </summary>
	private int it_NameCount = 0;

	/// <summary>
	/// Login path used by StartLogin: 0 or 2 shows the login panel, and 1 signs in with Google Play
	/// Games after a one-second wait. The Login_v4 reply overwrites the saved value.
	/// </summary>
	private int it_LoginSort = 0;
	/// <summary>
	/// Player id saved from a sign-up reply under the key st_UserPlayerId. Guest login and
	/// OnClickPlay send it only when it is non-empty.
	/// </summary>
	private string st_DGGUserPlayerId;

	#region Awake
	void Awake()
	{
		SceneTransport.setInt("it_NoText", 0);

		Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

		// These PlayerPrefs values are read here, before Start uses them to pick the entry path.
		it_LoginSort = PlayerPrefs.GetInt("it_LoginSort", 0);
		st_DGGUserPlayerId = PlayerPrefs.GetString("st_UserPlayerId", null);
		it_UserAgree = PlayerPrefs.GetInt("it_UserAgree", 0);

		tx_SignUp.text = Language.getWord(Language.Scene.Loading, 25);
		tx_Login.text = Language.getWord(Language.Scene.Loading, 61);
		tx_AccountLink.text = Language.getWord(Language.Scene.Loading, 64);
		im_AccountLink.sprite = Resources.Load("Images/UIs/Icons/GooglePlayIcon", typeof(Sprite)) as Sprite;

		// Play Games is set up with the default configuration and made the active social platform,
		// which is what Social.localUser.Authenticate in LoginGPGS goes through.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		// Any existing session is signed out, so LoginGPGS always starts from a signed-out state
		// in this run.
		if (PlayGamesPlatform.Instance.IsAuthenticated())
		{
			PlayGamesPlatform.Instance.SignOut();
		}
	}
	#endregion

	#region Start
	void Start()
	{
		Language.changeWords(Language.Scene.Loading, tf_UI);
		tx_OpenBeta.text = "v1.0.19";

		// The audio and back-key objects survive scene loads and are created only when no instance
		// is found, so reloading this scene does not duplicate them.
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

		// The loading music is restarted only when a different track is playing, so a reload does
		// not cut it off.
		if (audioControl.getBaseAudioClip() != Params.AudioClip.Loading)
		{
			audioControl.PlayBGM(Params.AudioClip.Loading);
		}

		GameObject go_BackKey = GameObject.Find("BackKey(Clone)");
		if (go_BackKey == null)
		{
			go_BackKey = Instantiate(Resources.Load("Prefabs/UIs/BackKey")) as GameObject;
			DontDestroyOnLoad(go_BackKey);
		}

		wwwHelper = WWWHelper.Instance;
		// All server replies for this scene arrive in OnHttpRequest. OnDestroy removes this
		// handler again.
		wwwHelper.OnHttpRequest += OnHttpRequest;

		// Clears a push payload that OnMessageReceived stored earlier.
		if (PlayerPrefs.HasKey("st_PushData"))
		{
			PlayerPrefs.DeleteKey("st_PushData");
		}

		#region 서비스 이용약관에 동의하지 않은 경우
		// There are four entry paths. If the terms are not agreed, the sign-up panel is shown and
		// the flow waits for OnClickAgree. In the editor, a fixed token is stored and Loading_v3
		// is posted directly, skipping FCM and login. With no push token yet, login waits for
		// OnTokenReceived. With a token already known from an earlier pass, StartLogin runs at
		// once.
		if (it_UserAgree == 0)
		{
			go_Dark.SetActive(true);
			go_SignUp.SetActive(true);
			setLoadingBar(Language.getWord(Language.Scene.Loading, 27), 0f);
		}
		else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			PlayerPrefs.SetString("st_UserToken", "YOUR_EDITOR_USER_TOKEN");

			WWWForm form = new WWWForm();
			form.AddField("it_UserDevice", (int)Params.Device.Android + "");
			wwwHelper.post("Loading_v3", null, true, form);
			setLoadingBar(Language.getWord(Language.Scene.Loading, 28), 0.8f);
		}
		else if (st_UserFCMToken == null)
		{
			setLoadingBar(Language.getWord(Language.Scene.Loading, 29), 0.1f);

			currentState = State.FCMRegistration;

			FirebaseMessaging.TokenReceived += OnTokenReceived;
		}
		else
		{
			setLoadingBar(Language.getWord(Language.Scene.Loading, 29), 0.1f);
			StartCoroutine("StartLogin");
		}
		#endregion
	}
	#endregion

	#region OnClickAgree()
	/// <summary>
	/// Saves the agreement so later launches skip the panel, then continues to the token wait or to
	/// StartLogin.
	/// </summary>
	public void OnClickAgree()
	{
		PlayerPrefs.SetInt("it_UserAgree", 1);
		go_Dark.SetActive(false);
		go_SignUp.SetActive(false);

		if (st_UserFCMToken == null)
		{
			setLoadingBar(Language.getWord(Language.Scene.Loading, 29), 0.1f);

			currentState = State.FCMRegistration;

			FirebaseMessaging.TokenReceived += OnTokenReceived;
		}
		else
		{
			StartCoroutine("StartLogin");
		}
	}
	#endregion

	#region OnClickDisagree()
	/// <summary>
	/// Shows a popup without a close option whose button quits the application.
	/// </summary>
	public void OnClickDisagree()
	{
		GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
		go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
			GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 30), Language.getWord(Language.Scene.Loading, 31), Language.getWord(Language.Scene.Loading, 30));
		go_Popup.GetComponent<PopupControl>().setOnClickAction(() => {
			Application.Quit();
		});
	}
	#endregion

	#region OnClickSignUp()
	/// <summary>
	/// Posts Signup with the Google Play id, the push token, the fixed version number 121 and the
	/// device type.
	/// </summary>
	public void OnClickSignUp()
	{
		audioControl.PlayButtonClick();

		WWWForm form = new WWWForm();
		form.AddField("st_UserPlayerId", st_UserPlayerId);
		form.AddField("st_UserFCMToken", st_UserFCMToken);
		form.AddField("it_UserVersion", 121 + "");
		form.AddField("it_UserDevice", (int)Params.Device.Android + "");
		wwwHelper.post("Signup", null, false, form);
	}
	#endregion

	#region OnTokenReceived
	/// <summary>
	/// Tokens outside FCMRegistration are ignored, and the handler removes itself after the first
	/// one, so a later token refresh does not start a second login. It also starts listening for
	/// messages and leaves the Area0 and Area1 topics before login begins.
	/// </summary>
	public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
	{
		if (currentState == State.FCMRegistration)
		{
			FirebaseMessaging.TokenReceived -= OnTokenReceived;
			FirebaseMessaging.MessageReceived += OnMessageReceived;

			FirebaseMessaging.Unsubscribe("/topics/Area0");
			FirebaseMessaging.Unsubscribe("/topics/Area1");

			st_UserFCMToken = token.Token;

			StartCoroutine("StartLogin");
		}
	}
	#endregion

	#region StartLogin()
	/// <summary>
	/// Runs as a coroutine so the Play Games path can wait one second before signing in. Values of
	/// it_LoginSort other than 0, 1 or 2 do nothing here.
	/// </summary>
	IEnumerator StartLogin()
	{
		if (it_LoginSort == 0 || it_LoginSort == 2)
		{
			setLoadingBar("", 0.2f);
			go_Login.SetActive(true);
		}
		else if (it_LoginSort == 1)
		{
			yield return new WaitForSeconds(1);
			LoginGPGS();
		}
	}
	#endregion

	#region OnClickLoginGuest()
	public void OnClickLoginGuest()
	{
		audioControl.PlayButtonClick();

		go_Login.SetActive(false);
		LoginGuest();
	}

	/// <summary>
	/// Posts Login_v4 with no player id unless one was saved from a sign-up reply. The reply is
	/// handled in OnHttpRequest, where TERM_CHECK opens the terms panel whose play button resends
	/// with it_TermAgree 1.
	/// </summary>
	public void LoginGuest()
	{

		setLoadingBar(Language.getWord(Language.Scene.Loading, 32), 0.4f);

		currentState = State.Login;

		WWWForm form = new WWWForm();
		if (st_DGGUserPlayerId != null && st_DGGUserPlayerId != "")
		{
			form.AddField("st_UserPlayerId", st_DGGUserPlayerId);
		}
		form.AddField("st_UserFCMToken", st_UserFCMToken);
		form.AddField("it_UserVersion", 121 + "");
		form.AddField("it_TermAgree", "0");
		form.AddField("it_UserArea", Language.getSystemLanguage() + "");
		// The time zone is sent in quarter hours: the UTC offset in milliseconds divided by 15
		// minutes. UTC+9 gives 32,400,000 / 15 / 60,000 = 36, UTC+5:30 gives 22, and UTC−3 gives
		// −12. The int cast truncates toward zero.
		int it_UnixDt = (int)(System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalMilliseconds / 15 / 60000);
		form.AddField("it_UserTimeZone", it_UnixDt + "");
		form.AddField("it_UserDevice", (int)Params.Device.Android + "");
		wwwHelper.post("Login_v4", null, false, form);
	}
	#endregion

	#region OnClickGPGSLogin()
	/// <summary>
	/// Sets it_LoginSort to 1 for this run only. PlayerPrefs is written once authentication
	/// succeeds or fails.
	/// </summary>
	public void OnClickGPGSLogin()
	{
		audioControl.PlayButtonClick();

		go_Login.SetActive(false);
		setLoadingBar(Language.getWord(Language.Scene.Loading, 33), 0.3f);
		it_LoginSort = 1;
		StartCoroutine("StartLogin");
	}

	/// <summary>
	/// With an id from an earlier authentication, posts Login_v4 at once. Otherwise it
	/// authenticates first and posts the same form from the callback.
	/// </summary>
	public void LoginGPGS()
	{
		if (st_UserPlayerId != null)
		{
			setLoadingBar(Language.getWord(Language.Scene.Loading, 32), 0.4f);
			currentState = State.Login;

			WWWForm form = new WWWForm();
			form.AddField("st_UserPlayerId", st_UserPlayerId);
			form.AddField("st_UserFCMToken", st_UserFCMToken);
			form.AddField("it_UserVersion", 121 + "");
			form.AddField("it_TermAgree", "0");
			form.AddField("it_UserArea", Language.getSystemLanguage() + "");
			int it_UnixDt = (int)(System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalMilliseconds / 15 / 60000);
			form.AddField("it_UserTimeZone", it_UnixDt + "");
			form.AddField("it_UserDevice", (int)Params.Device.Android + "");
			wwwHelper.post("Login_v4", null, false, form);
		}
		else
		{
			setLoadingBar(Language.getWord(Language.Scene.Loading, 33), 0.3f);
			currentState = State.GooglePlayLogin;

			// On success, stores the Play Games id and saves login sort 1, so StartLogin signs in
			// automatically on the next launch. On failure, saves 0 and shows a popup whose button
			// falls back to the login panel and whose close button quits.
			Social.localUser.Authenticate((bool success, string st_Error) =>
			{
				if (success)
				{
					setLoadingBar(Language.getWord(Language.Scene.Loading, 32), 0.4f);
					currentState = State.Login;
					st_UserPlayerId = PlayGamesPlatform.Instance.GetUserId();

					WWWForm form = new WWWForm();
					form.AddField("st_UserPlayerId", st_UserPlayerId);
					form.AddField("st_UserFCMToken", st_UserFCMToken);
					form.AddField("it_UserVersion", 121 + "");
					form.AddField("it_TermAgree", "0");
					form.AddField("it_UserArea", Language.getSystemLanguage() + "");
					int it_UnixDt = (int)(System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalMilliseconds / 15 / 60000);
					form.AddField("it_UserTimeZone", it_UnixDt + "");
					form.AddField("it_UserDevice", (int)Params.Device.Android + "");
					wwwHelper.post("Login_v4", null, false, form);

					PlayerPrefs.SetInt("it_LoginSort", 1);
				}
				else
				{
					GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
					go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All,
						GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 35), Language.getWord(Language.Scene.Loading, 36), Language.getWord(Language.Scene.Loading, 37));
					go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
					{
						it_LoginSort = 0;
						StartCoroutine("StartLogin");
					});
					go_Popup.GetComponent<PopupControl>().setOnClickClose(() =>
					{
						Application.Quit();
					});

					PlayerPrefs.SetInt("it_LoginSort", 0);
				}
			});
		}
	}
	#endregion


	#region OnMessageReceived()
	/// <summary>
	/// The raw payload is saved for every message, then handling stops while GoToWork is the active
	/// scene. The active-scene checks below show that this also runs while other scenes are active.
	/// </summary>
	public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
	{
		PlayerPrefs.SetString("st_PushData", e.Message.RawData);

		if (SceneManager.GetActiveScene().name == "GoToWork")
		{
			return;
		}

		// An it_PushSort of "-1" updates SaveData from the payload. CooperationAccept only sets a
		// refresh flag and CooperationDisconnect removes an entry. A popup then leads to the
		// Friend scene. Any other sort refreshes the event list when Main2 is active and shows a
		// popup that carries the sub sort, the count and the time window.
		if (e.Message.Data.Keys.Contains("it_PushSort"))
		{
			if (e.Message.Data["it_PushSort"] == "-1")
			{
				if (e.Message.Data["st_Sort"] == "FriendRequest")
				{
					SaveData.Instance().getNotifData().st_NotifFriendReqList = e.Message.Data["st_NotifFriendReqList"];
				}
				else if (e.Message.Data["st_Sort"] == "FriendAccept")
				{
					SaveData.Instance().getNotifData().st_NotifFriendList = e.Message.Data["st_NotifFriendList"];
				}
				else if (e.Message.Data["st_Sort"] == "CooperationRequest")
				{
					SaveData.Instance().getNotifData().st_NotifComCooperationReqList = e.Message.Data["st_NotifComCooperationReqList"];
				}
				else if (e.Message.Data["st_Sort"] == "CooperationAccept")
				{
					PlayerPrefs.SetInt("it_CooperationRefresh", 1);
				}
				else if (e.Message.Data["st_Sort"] == "CooperationDisconnect")
				{
					SaveData.Instance().removeCooperationData(e.Message.Data["st_UserDevilkingName"]);
				}

				// Popups are shown only when the stored rank value is non-zero. The data updates
				// above happen in either case.
				if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank != 0)
				{
					GameObject go_Push = Instantiate(Resources.Load("Prefabs/UIs/Push")) as GameObject;
					go_Push.GetComponent<PushControl>().setData(GameObject.Find("UI").transform, -1, e.Message.Notification.Title,
						e.Message.Notification.Body + Language.getWord(Language.Scene.Loading, 59), "", "", "", "");
					go_Push.GetComponent<PushControl>().setOnClickAction(() =>
					{
						SceneTransport.Initialize();
						// CooperationAccept and CooperationDisconnect set no st_Start value, so
						// Friend opens right after SceneTransport.Initialize with nothing set.
						if (e.Message.Data["st_Sort"] == "FriendRequest")
						{
							SceneTransport.setString("st_Start", "FriendReceiveList");
						}
						else if (e.Message.Data["st_Sort"] == "FriendAccept")
						{
							SceneTransport.setString("st_Start", "FriendList");
						}
						else if (e.Message.Data["st_Sort"] == "CooperationRequest")
						{
							SceneTransport.setString("st_Start", "CooperationReceiveList");
						}
						SceneManager.LoadScene("Friend");
					});
				}
			}
			else
			{
				if (SceneManager.GetActiveScene().name == "Main2")
				{
					MainManager.mainManager.setEventList();
				}

				if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank != 0)
				{
					GameObject go_Push = Instantiate(Resources.Load("Prefabs/UIs/Push")) as GameObject;
					// int.Parse throws if it_PushSort is not numeric.
					go_Push.GetComponent<PushControl>().setData(GameObject.Find("UI").transform, int.Parse(e.Message.Data["it_PushSort"]), e.Message.Notification.Title,
						e.Message.Notification.Body, e.Message.Data["st_PushSubSort"], e.Message.Data["st_PushSubCount"],
						e.Message.Data["dt_PushStartTime"], e.Message.Data["dt_PushFinishTime"]);
					// A sort "1" push opens Main2 unless Main2 is already active. Sorts "2" and
					// "3" reload this loading scene.
					go_Push.GetComponent<PushControl>().setOnClickAction(() =>
					{
						// A sort "1" push opens Main2 unless Main2 is already active. Sorts "2" and
						// "3" reload this loading scene.
						if (e.Message.Data["it_PushSort"] == "1")
						{
							if (SceneManager.GetActiveScene().name != "Main2")
							{
								SceneManager.LoadScene("Main2");
							}
						}
						else if (e.Message.Data["it_PushSort"] == "2" || e.Message.Data["it_PushSort"] == "3")
						{
							SceneManager.LoadScene("Loading");
						}
					});
				}
			}
		}
	}
	#endregion

	#region Update()
	/// <summary>
	/// Recomputes the name width every frame. Characters in the OtherLetter category, such as
	/// Hangul syllables and CJK ideographs, count 2, and all others count 1. For example, "Abc"
	/// gives 3, and two Hangul syllables plus "A" give 5. The limit of 12 allows six such letters
	/// or twelve Latin ones.
	/// </summary>
	void Update()
	{
		int it_ReTextByte = 0;
		for (int i = 0; i < tx_DevilkingName.text.Length; i++)
		{
			if (char.GetUnicodeCategory(tx_DevilkingName.text[i]) == System.Globalization.UnicodeCategory.OtherLetter)
			{
				it_ReTextByte += 2;
			}
			else
			{
				it_ReTextByte++;
			}
		}

		if (it_ReTextByte == 0)
		{
			tx_NameCount.text = "";
		}
		else
		{
			tx_NameCount.text = "" + it_ReTextByte;
		}
		it_NameCount = it_ReTextByte;
	}
	#endregion

	#region OnDestroy()
	/// <summary>
	/// Removes the handler added in Start, so replies that arrive after this object is destroyed
	/// are not delivered to it.
	/// </summary>
	void OnDestroy()
	{
		wwwHelper.OnHttpRequest -= OnHttpRequest;
	}
	#endregion


	#region OnClickFacebookSync()
	public void OnClickFacebookSync()
	{
	}
	#endregion

	#region OnClickTwitterSync()
	public void OnClickTwitterSync()
	{
	}
	#endregion

	#region OnClickDuplicateCheck()
	/// <summary>
	/// Same validation as OnClickDevilkingNameSet: an empty or whitespace-only name, or a width
	/// over 12, gets a popup instead of a request. An OK reply enables the set button.
	/// </summary>
	public void OnClickDuplicateCheck()
	{
		audioControl.PlayButtonClick();

		if (tx_DevilkingName.text.Trim().Length == 0 || it_NameCount == 0)
		{
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
				GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 39), Language.getWord(Language.Scene.Loading, 40), Language.getWord(Language.Scene.Loading, 37));
		}
		else if (it_NameCount > 12)
		{
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
				GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 39), Language.getWord(Language.Scene.Loading, 41), Language.getWord(Language.Scene.Loading, 37));
		}
		else
		{
			WWWForm form = new WWWForm();
			form.AddField("st_UserDevilkingName", tx_DevilkingName.text);
			wwwHelper.post("DuplicateCheck", null, true, form);
		}
	}
	#endregion

	#region OnClickDevilkingNameSet()
	/// <summary>
	/// The set button is enabled only by an OK from DuplicateCheck. The server can still answer
	/// DUPLICATED, which disables it again, while an OK posts Loading_v3.
	/// </summary>
	public void OnClickDevilkingNameSet()
	{
		audioControl.PlayButtonClick();

		if (tx_DevilkingName.text.Trim().Length == 0 || it_NameCount == 0)
		{
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
				GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 39), Language.getWord(Language.Scene.Loading, 40), Language.getWord(Language.Scene.Loading, 37));
		}
		else if (it_NameCount > 12)
		{
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
				GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 39), Language.getWord(Language.Scene.Loading, 41), Language.getWord(Language.Scene.Loading, 37));
		}
		else
		{
			go_Dark.SetActive(false);
			WWWForm form = new WWWForm();
			form.AddField("st_UserDevilkingName", tx_DevilkingName.text);
			wwwHelper.post("DevilkingNameSet", null, true, form);
		}
	}
	#endregion

	#region OnClickTerms()
	/// <summary>
	/// Opens an external page and leaves the scene as it is.
	/// </summary>
	public void OnClickTerms()
	{
		audioControl.PlayButtonClick();

		Application.OpenURL("https://docs.example/terms-of-service");
	}
	#endregion

	#region OnClickInfo()
	public void OnClickInfo()
	{
		audioControl.PlayButtonClick();

		Application.OpenURL("https://docs.example/privacy-policy");
	}
	#endregion

	#region OnClickPlay()
	/// <summary>
	/// Resends Login_v4 with it_TermAgree 1 after the terms change. It prefers the Play Games id,
	/// then the saved sign-up id, and otherwise sends no id.
	/// </summary>
	public void OnClickPlay()
	{
		audioControl.PlayButtonClick();

		go_TermChange.SetActive(false);

		WWWForm form = new WWWForm();
		if (st_UserPlayerId != null)
		{
			form.AddField("st_UserPlayerId", st_UserPlayerId);
		}
		else if (st_DGGUserPlayerId != null && st_DGGUserPlayerId != "")
		{
			form.AddField("st_UserPlayerId", st_DGGUserPlayerId);
		}
		form.AddField("st_UserFCMToken", st_UserFCMToken);
		form.AddField("it_UserVersion", 121 + "");
		form.AddField("it_TermAgree", "1");
		form.AddField("it_UserArea", Language.getSystemLanguage() + "");
		int it_UnixDt = (int)(System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalMilliseconds / 15 / 60000);
		form.AddField("it_UserTimeZone", it_UnixDt + "");
		form.AddField("it_UserDevice", (int)Params.Device.Android + "");
		wwwHelper.post("Login_v4", null, false, form);
	}
	#endregion

	#region  OnClickSignOut()
	/// <summary>
	/// The sign-out panel replaces the terms-change panel, and OnClickSignOutClose swaps them back.
	/// </summary>
	public void OnClickSignOut()
	{
		audioControl.PlayButtonClick();

		go_SignOut.SetActive(true);
		go_TermChange.SetActive(false);
	}

	public void OnClickSignOutClose()
	{
		audioControl.PlayButtonClick();

		go_SignOut.SetActive(false);
		go_TermChange.SetActive(true);
	}

	/// <summary>
	/// Requires both a name and a reason. SignOut is posted only when the confirmation popup's
	/// button is pressed, and an OK reply leads to a popup that quits.
	/// </summary>
	public void OnClickSignOutConfirm()
	{
		audioControl.PlayButtonClick();

		if (tx_UserDevilkingName.text.Length == 0)
		{
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
				GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 42), Language.getWord(Language.Scene.Loading, 43), Language.getWord(Language.Scene.Loading, 37));
		}
		else if (tx_SignOutReason.text.Length == 0)
		{
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
				GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 42), Language.getWord(Language.Scene.Loading, 44), Language.getWord(Language.Scene.Loading, 37));
		}
		else
		{
			GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
			go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.All,
				GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 42), Language.getWord(Language.Scene.Loading, 45), Language.getWord(Language.Scene.Loading, 37));
			go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
			{
				WWWForm form = new WWWForm();
				form.AddField("st_UserDevilkingName", tx_UserDevilkingName.text);
				form.AddField("st_SignOutReason", tx_SignOutReason.text);
				wwwHelper.post("SignOut", null, true, form);
			});
		}
	}
	#endregion

	#region WWWHelper에서 넘어오는 데이터 처리.
	/// <summary>
	/// Every reply is parsed as JSON with Header.Code and optional Data, and codes without a branch
	/// are ignored. A body that is not JSON makes JObject.Parse throw.
	/// </summary>
	public void OnHttpRequest(string st_Url, UnityWebRequest unityWebRequest)
	{
		if (st_Url == "Login_v4")
		{
			JObject job = JObject.Parse(unityWebRequest.downloadHandler.text);
			if (job["Header"]["Code"].ToString().Equals(WWWHelper.OK))
			{
				SaveData.Instance().setUserToken(job["Data"]["st_UserToken"].ToString());

				// The server value replaces the login path saved after authentication, so
				// StartLogin follows it on the next launch.
				PlayerPrefs.SetInt("it_LoginSort", (int)job["Data"]["it_LoginSort"]);

				WWWForm form = new WWWForm();
				form.AddField("it_UserDevice", (int)Params.Device.Android + "");
				wwwHelper.post("Loading_v3", null, true, form);
				setLoadingBar(Language.getWord(Language.Scene.Loading, 46), 0.6f);
				currentState = State.Loading;
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.TERM_CHECK))
			{
				SaveData.Instance().setUserToken(job["Data"]["st_UserToken"].ToString());
				go_TermChange.SetActive(true);
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.SIGN_UP))
			{
				// Stores the token and, if present, the player id for guest logins in later runs.
				// It then opens the name panel, whose flow ends with Loading_v3.
				SaveData.Instance().setUserToken(job["Data"]["st_UserToken"].ToString());

				JToken jt;
				if (((JObject)job["Data"]).TryGetValue("st_UserPlayerId", out jt))
				{
					PlayerPrefs.SetString("st_UserPlayerId", (string)jt);
				}

				go_Dark.SetActive(true);
				go_SignUp.SetActive(false);
				go_DevilkingNameSet.SetActive(true);
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.SIGN_OUT))
			{
				GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
				go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
					GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 47), Language.getWord(Language.Scene.Loading, 48), Language.getWord(Language.Scene.Loading, 30));
				go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
				{
					Application.Quit();
				});
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.DUPLICATED))
			{
				// A DUPLICATED reply offers a popup that reloads the loading scene.
				GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
				go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
					GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 49), Language.getWord(Language.Scene.Loading, 50), Language.getWord(Language.Scene.Loading, 51));
				go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
				{
					SceneManager.LoadScene("Loading");
				});
			}
		}
		else if (st_Url == "DuplicateCheck")
		{
			JObject job = JObject.Parse(unityWebRequest.downloadHandler.text);
			if (job["Header"]["Code"].ToString().Equals(WWWHelper.OK))
			{
				tx_DuplicateName.text = Language.getWord(Language.Scene.Loading, 52);
				bt_NameSet.interactable = true;
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.DUPLICATED))
			{
				tx_DuplicateName.text = Language.getWord(Language.Scene.Loading, 53);
				bt_NameSet.interactable = false;
			}
		}
		else if (st_Url == "DevilkingNameSet")
		{
			JObject job = JObject.Parse(unityWebRequest.downloadHandler.text);
			if (job["Header"]["Code"].ToString().Equals(WWWHelper.OK))
			{
				WWWForm form = new WWWForm();
				form.AddField("it_UserDevice", (int)Params.Device.Android + "");
				wwwHelper.post("Loading_v3", null, true, form);
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.DUPLICATED))
			{
				tx_DuplicateName.text = Language.getWord(Language.Scene.Loading, 53);
				bt_NameSet.interactable = false;
			}
		}
		else if (st_Url == "Loading_v3")
		{
			JObject job = JObject.Parse(unityWebRequest.downloadHandler.text);
			if (job["Header"]["Code"].ToString().Equals(WWWHelper.OK))
			{
				// An OVERTIME_TOKEN subcode carries a replacement token in SubMessage, which is
				// stored before the user data.
				if (job["Header"]["SubCode"].ToString().Equals(WWWHelper.OVERTIME_TOKEN))
				{
					SaveData.Instance().setUserToken(job["Header"]["SubMessage"].ToString());
				}

				SaveData.Instance().setAllUserData(job["Data"].ToString());

				PlayerPrefs.SetInt("it_UserArea", SaveData.Instance().getUserData().it_UserArea);

				// The topic name joins area and time zone from the loaded data, so area 1 and time
				// zone 36 give /topics/Area1_36. If a different topic is stored, the old one is
				// left and the new one stored. If nothing is stored, every area and time-zone
				// combination except the current one is left. The current topic is subscribed in
				// every case.
				string st_UnsubscribeTopic = PlayerPrefs.GetString("st_SubscribeTopic", "");
				string st_SubscribeTopic = "/topics/Area" + SaveData.Instance().getUserData().it_UserArea + "_" + SaveData.Instance().getUserData().it_UserTimeZone;

				if (st_UnsubscribeTopic != "" && st_UnsubscribeTopic != st_SubscribeTopic)
				{
					FirebaseMessaging.Unsubscribe(st_UnsubscribeTopic);
					PlayerPrefs.SetString("st_SubscribeTopic", st_SubscribeTopic);
				}
				else if (st_UnsubscribeTopic == "")
				{
					for (int i = 0; i < Language.it_AreaCount; i++)
					{
						for (int j = 0; j < Params.it_TimeZoneList.Length; j++)
						{
							if (i != SaveData.Instance().getUserData().it_UserArea || Params.it_TimeZoneList[j] != SaveData.Instance().getUserData().it_UserTimeZone)
							{
								FirebaseMessaging.Unsubscribe("/topics/" + "Area" + i + "_" + Params.it_TimeZoneList[j]);
							}
						}
					}
				}
				FirebaseMessaging.Subscribe(st_SubscribeTopic);

				setLoadingBar(Language.getWord(Language.Scene.Loading, 54), 1);
				tx_Loading.text = Language.getWord(Language.Scene.Loading, 55);

				JToken jt;
				// Attendance values are passed to the next scene only when the reply contains
				// it_UserAttendanceIdx.
				if (((JObject)job["Data"]).TryGetValue("it_UserAttendanceIdx", out jt))
				{
					SceneTransport.Initialize();

					SceneTransport.setInt("it_UserAttendanceIdx", (int)jt);
					SceneTransport.setInt("it_AttendanceMonth", (int)job["Data"]["it_AttendanceMonth"]);
					SceneTransport.setString("st_AttendanceSort", (string)job["Data"]["st_AttendanceSort"]);
					SceneTransport.setString("st_AttendanceCount", (string)job["Data"]["st_AttendanceCount"]);
				}

				SceneTransport.setInt("it_TimeEventEnable", 1);
				// A non-zero tutorial flag goes to Main2, and zero goes to Intro.
				if ((int)job["Data"]["it_UserTutorialWatch"] != 0)
				{
					SceneManager.LoadScene("Main2");
				}
				else
				{
					SceneManager.LoadScene("Intro");
				}
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.NOT_EXISTS))
			{
				// NOT_EXISTS opens the name panel so a name can be registered before loading
				// again.
				go_Dark.SetActive(true);
				go_DevilkingNameSet.SetActive(true);
			}
		}
		else if (st_Url == "SignOut")
		{
			JObject job = JObject.Parse(unityWebRequest.downloadHandler.text);
			if (job["Header"]["Code"].ToString().Equals(WWWHelper.OK))
			{
				GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
				go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
					GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 42), Language.getWord(Language.Scene.Loading, 56), Language.getWord(Language.Scene.Loading, 37));
				go_Popup.GetComponent<PopupControl>().setOnClickAction(() =>
				{
					Application.Quit();
				});
			}
			else if (job["Header"]["Code"].ToString().Equals(WWWHelper.FAIL))
			{
				GameObject go_Popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
				go_Popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose,
					GameObject.Find("UI").transform, Language.getWord(Language.Scene.Loading, 42), Language.getWord(Language.Scene.Loading, 57), Language.getWord(Language.Scene.Loading, 37));
			}
		}
	}
	#endregion

	#region OnValueChangedDevilkingName()
	/// <summary>
	/// Any edit invalidates the previous duplicate check, so the set button stays disabled until
	/// another DuplicateCheck returns OK.
	/// </summary>
	public void OnValueChangedDevilkingName()
	{
		tx_DuplicateName.text = Language.getWord(Language.Scene.Loading, 58);
		bt_NameSet.interactable = false;
	}
	#endregion

	#region setLoadingBar()
	/// <summary>
	/// Sets the status text and the bar fill, which the flow raises from 0.1 up to 1. Only one
	/// fixed literal triggers the Active animation, and every other text triggers Initial.
	/// go_NaverCafe is hidden on every call.
	/// </summary>
	public void setLoadingBar(string st_Text, float fl_FillAmount)
	{
		tx_Loading.text = st_Text;

		if (st_Text == "화면을 터치하여 로그인")
		{
			tx_Loading.GetComponent<Animator>().SetTrigger("Active");
		}
		else
		{
			tx_Loading.GetComponent<Animator>().SetTrigger("Initial");
		}
		im_Loading.fillAmount = fl_FillAmount;

		go_NaverCafe.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Opens an external page and then quits the application immediately.
	/// </summary>
	public void OnClickNaverCafe()
	{
		Application.OpenURL("https://community.example/board/19");
		Application.Quit();
	}
}
