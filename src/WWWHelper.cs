using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 게임 서버 통신 (싱글톤, 씬이 바뀌어도 남는다).
/// post("이름", null, 토큰 여부, 폼) → 폼을 &lt;GAME_SERVER_URL&gt;이름 으로 POST 하고, 응답이 오면
/// OnHttpRequest("이름", 요청) 을 부른다. 구독한 모든 화면이 모든 응답을 받고, 이름으로 걸러 낸다.
/// 네트워크 오류(응답 없음)는 Debug.Log 만 남기고 이벤트를 부르지 않는다 : 핸들러는 모두
/// downloadHandler.text 를 JSON 으로 읽기 때문이다. HTTP 오류는 본문(JSON)이 있으니 그대로 넘긴다.
/// </summary>
public class WWWHelper : MonoBehaviour
{
	#region 응답 코드 (Header.Code / Header.SubCode)
	public const string OK = "OK";
	public const string NOT_EXISTS = "NOT_EXISTS";
	public const string LACK = "LACK";
	public const string ALREADY = "ALREADY";
	public const string DUPLICATED = "DUPLICATED";
	public const string FAIL = "FAIL";
	public const string ERROR = "ERROR";
	public const string FULL = "FULL";
	public const string NO_REGISTRATION = "NO_REGISTRATION";
	public const string TERM_CHECK = "TERM_CHECK";
	public const string SIGN_UP = "SIGN_UP";
	public const string SIGN_OUT = "SIGN_OUT";
	public const string OVERTIME_TOKEN = "OVERTIME_TOKEN";
	#endregion

	public delegate void HttpRequest(string st_Url, UnityWebRequest unityWebRequest);
	public event HttpRequest OnHttpRequest;

	#region 싱글톤
	private static WWWHelper wwwHelper;

	public static WWWHelper Instance
	{
		get
		{
			if (wwwHelper == null)
			{
				GameObject go = GameObject.Find("WWWHelper");
				if (go == null)
				{
					go = new GameObject();
					go.name = "WWWHelper";
				}
				DontDestroyOnLoad(go);
				wwwHelper = go.GetComponent<WWWHelper>();
				if (wwwHelper == null)
					wwwHelper = go.AddComponent(typeof(WWWHelper)) as WWWHelper;
			}
			return wwwHelper;
		}
	}
	#endregion

	#region 통신
	private static readonly string st_ServerUrl = getServerUrl();

	private static string getServerUrl()
	{
		string st_Url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(st_Url))
			st_Url = "http://127.0.0.1:5080/";
		return st_Url.EndsWith("/") ? st_Url : st_Url + "/";
	}

	/// <param name="st_Url">엔드포인트 이름 (예 "Loading_v3"), 응답 때 그대로 돌려준다</param>
	/// <param name="ob_Data">모든 호출이 null 을 넘긴다 : 쓰지 않는다</param>
	/// <param name="bl_Token">true 면 저장된 유저 토큰을 폼 필드 st_UserToken 으로 붙인다 (로그인/가입만 false)</param>
	/// <param name="wwwForm">보낼 폼, null 이면 빈 폼</param>
	public void post(string st_Url, object ob_Data = null, bool bl_Token = true, WWWForm wwwForm = null)
	{
		if (wwwForm == null)
			wwwForm = new WWWForm();
		if (bl_Token)
			wwwForm.AddField("st_UserToken", SaveData.Instance().getUserToken() ?? string.Empty);
		StartCoroutine(Send(st_Url, wwwForm));
	}

	private IEnumerator Send(string st_Url, WWWForm wwwForm)
	{
		UnityWebRequest unityWebRequest = UnityWebRequest.Post(st_ServerUrl + st_Url, wwwForm);
		yield return unityWebRequest.SendWebRequest();

		if (unityWebRequest.isNetworkError)
		{
			Debug.Log("WWWHelper " + st_Url + " : " + unityWebRequest.error);
			yield break;
		}
		if (unityWebRequest.isHttpError)
			Debug.Log("WWWHelper " + st_Url + " : " + unityWebRequest.error);

		if (OnHttpRequest != null)
			OnHttpRequest(st_Url, unityWebRequest);
	}
	#endregion
}
