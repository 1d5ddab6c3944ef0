using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Words shown on screen. The game's text is written in Korean and that text is the key. No
/// translation table exists in the game's code, so every area is shown the Korean key; the
/// numbered words (Loading scene) come from the table below.
/// </summary>
public static class Language
{
	#region Enums

	public enum Scene { Loading, Intro, Main, Chr, Com, PrepareToWork, PrepareToPVE, PrepareToAngel, GoToWork, Profile, RuleTheWorld, RuleTheWorldUI, Dialog, Speach, Prefabs }

	// 서버 it_UserArea, MainManager.st_AreaList 순서 (한국어, 영어, 중국어 번체)
	public enum UserArea { Korea = 0, English = 1, ChineseTraditional = 2 }

	public static readonly int it_AreaCount = 3;

	#endregion

	#region 지역

	// 기기 언어의 지역 번호. 한국어와 중국어 (번체) 외에는 영어.
	public static int getSystemLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Korean: return (int)UserArea.Korea;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseTraditional: return (int)UserArea.ChineseTraditional;
			default: return (int)UserArea.English;
		}
	}

	// 사용자가 고른 지역. 불러온 사용자 정보의 it_UserArea 를 LoadingManager 와 MainManager 가 PlayerPrefs 에 남긴다.
	public static int getUserArea()
	{
		return PlayerPrefs.GetInt("it_UserArea", getSystemLanguage());
	}

	#endregion

	#region 단어

	public static string getWord(Scene scene, string st_Key)
	{
		return st_Key ?? string.Empty;
	}

	// 번호로 찾는 단어 (로딩 화면)
	static readonly Dictionary<int, string> dc_LoadingWordList = new Dictionary<int, string>
	{
		{ 25, "서비스 이용약관과 개인정보 처리방침에\r\n동의해 주세요" },
		{ 27, "이용약관 동의를 기다리는 중" },
		{ 28, "데이터를 불러오는 중..." },
		{ 29, "서버에 연결하는 중..." },
		{ 30, "게임 종료" },
		{ 31, "이용약관에 동의하지 않으면\r\n게임을 이용할 수 없습니다" },
		{ 32, "로그인 중..." },
		{ 33, "구글 플레이 로그인 중..." },
		{ 34, "화면을 터치하여 로그인" },
		{ 35, "로그인 실패" },
		{ 36, "구글 플레이 로그인에 실패했습니다\r\n다시 시도하시겠습니까?" },
		{ 37, "확인" },
		{ 39, "마왕 이름" },
		{ 40, "마왕 이름을 입력해 주세요" },
		{ 41, "마왕 이름은 한글 6자, 영문 12자까지\r\n쓸 수 있습니다" },
		{ 42, "회원 탈퇴" },
		{ 43, "마왕 이름을 입력해 주세요" },
		{ 44, "탈퇴 사유를 입력해 주세요" },
		{ 45, "정말 탈퇴하시겠습니까?\r\n모든 데이터가 지워지며 되돌릴 수 없습니다" },
		{ 46, "마왕 정보를 불러오는 중..." },
		{ 47, "탈퇴한 계정" },
		{ 48, "탈퇴한 계정입니다\r\n게임을 종료합니다" },
		{ 49, "중복 로그인" },
		{ 50, "다른 기기에서 로그인했습니다\r\n다시 로그인합니다" },
		{ 51, "다시 로그인" },
		{ 52, "사용할 수 있는 이름입니다" },
		{ 53, "이미 사용 중인 이름입니다" },
		{ 54, "로딩 완료!" },
		{ 55, "출근 준비 완료!" },
		{ 56, "탈퇴가 완료되었습니다\r\n게임을 종료합니다" },
		{ 57, "마왕 이름이 일치하지 않습니다" },
		{ 58, "중복 확인" },
		{ 59, "\r\n(누르면 친구 화면으로 이동합니다)" },
		{ 61, "게스트 로그인" },
		{ 64, "구글 플레이 로그인" }
	};

	public static string getWord(Scene scene, int it_Key)
	{
		string st_Word;
		return dc_LoadingWordList.TryGetValue(it_Key, out st_Word) ? getWord(scene, st_Word) : it_Key.ToString();
	}

	// 아래에 있는 모든 Text (꺼진 것 포함) 의 글을 현재 지역의 단어로 바꾼다.
	public static void changeWords(Scene scene, Transform transform)
	{
		foreach (Text text in transform.GetComponentsInChildren<Text>(true))
		{
			text.text = getWord(scene, text.text);
		}
	}

	#endregion
}
