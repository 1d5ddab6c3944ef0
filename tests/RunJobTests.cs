// Jobs J59, J60, J63, J64, J65 and the runner mechanics R1-R8 (shared/jobs.md): a work run from the
// start scene through PrepareToWork to its result, against the server stand-in. Animation events do
// not run, so the scripts call them as the README says: NextStageControl.CallMakeStage/CallStartRun at
// a stage's end, the boss's BossGroundShow/BossSpeach/TransformFinish/BossRun, UserControl.FinishStun
// after a crash, UserControl.FinishSkill after a skill. The runner's stats come from the user data.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

public class RunJobTests
{
	static readonly string[] ToWork = { "call LoadingManager.OnClickLoginGuest", "wait 1", "call MainManager.OnClickSceneLoad PrepareToWork", "wait 1",
		"call PrepareToWorkManager.OnClickGoToWork 0", "wait 8" };
	static readonly string[] NextStage = { "call NextStageControl.CallMakeStage", "wait 2", "call NextStageControl.CallStartRun" };
	static readonly string[] BossShow = { "call GoToWorkManager.BossGroundShow", "call GoToWorkManager.BossSpeach", "wait 1",
		"call BossControl.TransformFinish", "call GoToWorkManager.BossRun", "call UserControl.FinishStun" };
	static readonly string[] Collect = { "screen", "call GoToWorkManager.OnClickLevelUpConfirm", "wait 3", "call GoToWorkManager.OnClickOK", "wait 2",
		"call GoToWorkManager.OnClickBoxAllOpen", "wait 4" };

	static string[] Then(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

	// Runs on for that many seconds pressing the fever button (it works only on a full gauge) and, on stages with
	// falling rocks, ending the stun as its animation would (then 2 s of invincibility).
	static string[] Keep(int it_Seconds, bool bl_Stun = false)
	{
		return Enumerable.Range(0, it_Seconds / 2).SelectMany(_ => bl_Stun ? new[] { "wait 2", "call UserControl.FinishStun", "call GoToWorkManager.Fever" }
			: new[] { "wait 2", "call GoToWorkManager.Fever" }).ToArray();
	}

	static string Word(string st_Key) { return Language.getWord(Language.Scene.GoToWork, st_Key).Replace("\r\n", "\\n"); }

	/// <summary>A devil king of that rank and EXE (bar it_MaxEXE) past the tutorials, plus the data given.</summary>
	static User Player(Game g, string st_Name, int it_Rank, int it_EXE, int it_MaxEXE, params (string, JToken)[] more)
	{
		User user = g.NewPlayer(st_Name);
		lock (g.Server.State)
		{
			State.Put(user.jo_Data, "it_UserDevilkingRank", it_Rank);
			State.Put(user.jo_Data, "it_UserDevilkingEXE", it_EXE);
			State.Put(user.jo_Data, "it_UserDevilkingMaxEXE", it_MaxEXE);
			State.Put(user.jo_Data, "it_UserTutorialWatch", 20);
			foreach ((string st_Key, JToken jt) in more) State.Put(user.jo_Data, st_Key, jt);
		}
		return user;
	}

	static long Num(Game g, User user, string st_Key) { lock (g.Server.State) return State.Num(user.jo_Data, st_Key); }

	// The number a screen line shows for that path, tags left out: "총 월급 <color=#…>1,209만</color>" → 1209.
	static long Shown(string st_Screen, string st_Path)
	{
		string st_Line = st_Screen.Split('\n').Last(l => l.Contains(st_Path + " = \""));
		return long.Parse(Regex.Match(Regex.Replace(st_Line.Substring(st_Line.IndexOf(" = \"")), "<[^>]+>", ""), @"\d[\d,]*").Value.Replace(",", ""));
	}

	[Fact]
	public void J65_FirstRunIsTheTutorialAndPromotesTheIntern()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Intern");
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserTutorialWatch"));
		string st = g.Run(Then(ToWork, new[] {
			// a lane button does nothing before the tutorial highlights it
			"call GoToWorkManager.OnClickMoveUp", "wait 1", "screen",
			"call GoToWorkManager.OnClickBlockButton", "wait 4", "call GoToWorkManager.OnClickMoveUp", "wait 5",
			"call GoToWorkManager.OnClickMoveDown", "wait 4", "call GoToWorkManager.Skill", "wait 0.5", "call UserControl.FinishSkill", "wait 13",
			"screen", "call GoToWorkManager.Fever", "wait 15" }, Collect, new[] { "screen" }));
		string[] st_Screens = st.Split("scene: ");
		Assert.Contains("GoToWorkManager/tx_Time = \"80 <size=55>00</size>\"", st_Screens[1]);
		Assert.Contains("[panel] GoToWorkManager/go_Fever", st_Screens[2]);
		Assert.Contains(Word("승진!"), st_Screens[3]);
		Assert.Contains("GoToWorkManager/tf_ResultNew/Child5 = \"" + Word("총 월급 "), st_Screens[3]);
		Assert.StartsWith("Main2", st_Screens[4]);
		Assert.Equal(2, Num(g, user, "it_UserTutorialWatch"));
		Assert.Equal(1, Num(g, user, "it_UserDevilkingRank"));
		Assert.Contains("MainManager/tx_Money = \"" + Util.getUnitNumber(Num(g, user, "lg_UserMoney")) + Word("만") + "\"", st_Screens[4]);
		Assert.True(Num(g, user, "lg_UserMoney") > 0);
	}

	[Fact]
	public void J59_WorkRunThroughThreeStagesPaysWhatTheResultShows()
	{
		using Game g = new Game();
		User user = Player(g, "Worker", 1, 0, 400, ("it_UserDevilkingMaxSpeed", 60), ("lg_UserMoney", 1000L));
		string st = g.Run(Then(ToWork, new[] { "call GoToWorkManager.OnClickMoveUp", "wait 2", "call GoToWorkManager.OnClickMoveDown" },
			Keep(48), NextStage, Keep(48), NextStage, Keep(48), Collect, new[] { "screen" }));
		string[] st_Screens = st.Split("scene: ");
		string st_Result = st_Screens[1];
		Assert.Contains(Word("마왕 성장 ") + "25.0000%", st_Result);
		// the combo rank the screen counts from the gauge is the one the salary buff is paid for (5 % a rank)
		string st_Buff = st_Result.Split('\n').First(l => l.Contains("BuffItem(Clone)"));
		int it_Rank = Array.IndexOf(new[] { "D", "C", "B", "A", "S", "SS" }, Regex.Match(st_Buff, "= \"([A-Z]+)").Groups[1].Value);
		Assert.Contains("+" + (it_Rank * 5) + ".0%", st_Buff);
		// pay 200 (rank 1) with the buffs, bonus letters and the time left, as the screen lists them, is what Main2 shows
		long lg_Salary = Shown(st_Result, "tf_ResultNew/Child5"), lg_Bonus = Shown(st_Result, "tf_ResultNew/Child7"), lg_Left = Shown(st_Result, "tf_ResultNew/Child8");
		Assert.Equal((long)(200 * (1 + it_Rank * 5 * 0.01f)), lg_Salary);
		Assert.Equal(1000 + lg_Salary + lg_Bonus + lg_Left, Num(g, user, "lg_UserMoney"));
		Assert.StartsWith("Main2", st_Screens.Last());
		Assert.Contains("MainManager/tx_Money = \"" + Util.getUnitNumber(Num(g, user, "lg_UserMoney")) + Word("만") + "\"", st_Screens.Last());
		Assert.Equal(100, Num(g, user, "it_UserDevilkingEXE"));
		Assert.Equal(1, Num(g, user, "it_UserDailyMissionRun"));
		Assert.Equal(10, Num(g, user, "it_UserFatigue"));
	}

	[Fact]
	public void J59_CompanyRunWithStaffPaysTheirBuffsGrowsTheCompanyAndTheRunnersCareer()
	{
		using Game g = new Game();
		// a CEO's company (pay 500, size 0 of 100) staffed by Dracula (career 3, two buff stacks), who runs it
		JObject jo_Com = JObject.FromObject(new
		{
			it_ComIdx = 1, it_ComPos = 0, st_ComName = "Hell Inc", it_ComArea = 0, it_ComSort = 0, it_ComLevel = 1, lg_ComCurrentSize = 0L, lg_ComMaxSize = 100L,
			lg_ComPay = 500L, lg_ComUpgradeMoney = 3000L, it_ComPlayCount = 0, it_ComChr1 = 0, it_ComChr2 = -1, dt_ComBoostTime = "", dt_ComRefreshTime = State.Now()
		});
		JObject jo_Chr = JObject.FromObject(new
		{
			it_UserChrIdx = 0, it_ChrIdx = 0, it_UserChrActive = 1, it_UserChrLevel = 3, it_UserChrExe = 0, it_UserChrSkinIdx = 0, it_UserChrWeaponIdx = -1,
			it_UserChrBuffCount = 2, dt_UserChrBuffTime = "", dt_UserChrRefreshTime = State.Now(), it_UserChrRunCount = 0, it_ChrMaxSpeed = 60, it_ChrAccel = 40,
			it_ChrMana = 20, it_ChrFury = 1900, it_ChrLucky = 0, it_ChrStrength = 0, it_ChrPower = 0, it_ChrSkillIdx = 1
		});
		// in cooperation with a devil king of fame 5 (+30 %), a work buff mail of 15 % running (and one ended), another
		// user's conqueror buff hour running (+10 %)
		string st_Mail = "{\"it_EventSort\": 4, \"st_EventSubSort\": \"0\", \"st_EventSubCount\": \"15\", \"dt_EventStartTime\": \"2025-01-01 00:00:00\", \"dt_EventFinishTime\": \"";
		JArray ja_Mail = JArray.Parse("[" + st_Mail + "2099-01-01 00:00:00\"}, " + st_Mail + "2025-01-02 00:00:00\"}]");
		User user = Player(g, "Ceo", -1, 0, 1000, ("ja_ComList", new JArray(jo_Com)), ("ja_UserChrList", new JArray(jo_Chr)), ("lg_UserMoney", 1000L),
			("ja_CooperationList", JArray.Parse("[{\"it_ComIdx\": 1, \"st_UserDevilkingName\": \"Astaroth\", \"it_UserDevilkingFame\": 5}]")), ("ja_EventList", ja_Mail));
		lock (g.Server.State) State.Put(g.Server.State.AddUser(null).jo_Data, "dt_RuleTheWorldBuffTime", State.Now());
		string[] ToCom = { "call LoadingManager.OnClickLoginGuest", "wait 1", "call MainManager.OnClickSceneLoad PrepareToWork", "wait 1",
			"call PrepareToWorkManager.OnClickCom", "wait 1", "call PrepareToWorkManager.OnClickChrSelect 1", "wait 8" };
		string st = g.Run(Then(ToCom, Keep(48, true), NextStage, Keep(48, true), NextStage, Keep(48, true), Collect, new[] { "screen" }));
		string st_Result = st.Split("scene: ")[1];
		Assert.Contains("GoToWorkManager/tx_Name = \"" + Params.getChrName(Params.ChrSort.Dracula) + "\"", st_Result);
		Assert.Contains("BuffItem(Clone) = \"" + Word("마왕군 경력 합 ") + "3 +3%\"", st_Result);
		Assert.Contains("BuffItem(Clone) = \"" + Word("마왕군 특수 버프 합 ") + "3%\"", st_Result);
		Assert.Contains("BuffItem(Clone) = \"" + Word("협력 마왕 명성 ") + "5 +30%\"", st_Result);
		Assert.Contains("BuffItem(Clone) = \"" + Word("정복자 버프 +") + "10%\"", st_Result);
		Assert.Contains("BuffItem(Clone) = \"" + Word("이벤트 버프 +") + "15%\"", st_Result);
		Assert.Contains("tf_ResultNew/Child4/Child1 = \"" + Params.getChrName(Params.ChrSort.Dracula) + Word(" 경력 ") + "3\"", st_Result);
		long lg_Salary = Shown(st_Result, "tf_ResultNew/Child5");
		Assert.Equal(1000 + lg_Salary + Shown(st_Result, "tf_ResultNew/Child7") + Shown(st_Result, "tf_ResultNew/Child8"), Num(g, user, "lg_UserMoney"));
		Assert.True(lg_Salary >= 805);
		JObject jo_ComNow = (JObject)((JArray)State.Get(user.jo_Data, "ja_ComList"))[0], jo_ChrNow = (JObject)((JArray)State.Get(user.jo_Data, "ja_UserChrList"))[0];
		Assert.True((long)jo_ComNow["lg_ComCurrentSize"] >= 10);
		Assert.Equal(1, (int)jo_ComNow["it_ComPlayCount"]);
		Assert.Equal(1, (int)jo_ChrNow["it_UserChrBuffCount"]);
		Assert.Equal(1, (int)jo_ChrNow["it_UserChrRunCount"]);
		Assert.Equal(100, (int)jo_ChrNow["it_UserChrExe"]);
		Assert.StartsWith("Main2", st.Split("scene: ").Last());

		// within 24 h of a time-zone change no buff of the hour, the mailbox or the cooperation counts
		lock (g.Server.State) State.Put(user.jo_Data, "dt_TimeZoneChangeTime", State.Now());
		string st_Moved = g.Run(Then(ToCom, Keep(48, true), NextStage, Keep(48, true), NextStage, Keep(48, true), new[] { "screen" })).Split("scene: ")[1];
		Assert.Contains("BuffItem(Clone) = \"" + Word("협력 마왕 명성 ") + "0 +0%\"", st_Moved);
		Assert.DoesNotContain(Word("정복자 버프 +"), st_Moved);
		Assert.DoesNotContain(Word("이벤트 버프 +"), st_Moved);
	}

	[Fact]
	public void J59_BossRunIsWonByRunningIntoTheBossAndItsHpFallsByThePower()
	{
		using Game g = new Game();
		// rank 1 at 300 of 400: the run that fills the bar has the boss (the Dragon, DragonControl) on the third stage
		// (high fury: a long fever carries the runner through a stage of falling rocks)
		User strong = Player(g, "Strong", 1, 300, 400, ("it_UserDevilkingMaxSpeed", 60), ("it_UserDevilkingFury", 1900), ("it_UserDevilkingPower", 400));
		string st_Strong = g.Run(Then(ToWork, Keep(48, true), NextStage, Keep(48, true), NextStage, new[] { "wait 1" }, BossShow,
			new[] { "wait 6", "screen" }, Keep(10, true), Collect, new[] { "screen" }));
		// HP 500 less 100 + power a hit: one hit at power 400
		Assert.Contains("GoToWorkManager/tf_ResultNew/Child5", st_Strong.Split("scene: ")[1]);
		Assert.Contains(Word("승진!"), st_Strong);
		Assert.StartsWith("Main2", st_Strong.Split("scene: ").Last());
		Assert.Equal(2, Num(g, strong, "it_UserDevilkingRank"));
		Assert.Equal(0, Num(g, strong, "it_UserDevilkingEXE"));
		Assert.Equal(65, Num(g, strong, "it_UserDevilkingMaxSpeed"));

		g.NewDevice();
		User weak = Player(g, "Weak", 1, 300, 400, ("it_UserDevilkingMaxSpeed", 60), ("it_UserDevilkingFury", 1900));
		string st_Weak = g.Run(Then(ToWork, Keep(48, true), NextStage, Keep(48, true), NextStage, new[] { "wait 1" }, BossShow,
			new[] { "wait 6", "screen" }, Keep(40, true), new[] { "screen" }));
		// five hits at power 100, the boss knocked 20 units on each time
		Assert.DoesNotContain("GoToWorkManager/tf_ResultNew/Child5", st_Weak.Split("scene: ")[1]);
		Assert.Contains("GoToWorkManager/tf_ResultNew/Child5", st_Weak.Split("scene: ")[2]);
		Assert.Equal(2, Num(g, weak, "it_UserDevilkingRank"));
	}

	[Fact]
	public void J59_J47_TheRunToRankFiveAt800LeavesTheStoryCompanySoTheFoundingMakesACeo()
	{
		using Game g = new Game();
		User user = Player(g, "Founder", 5, 700, 800, ("it_UserDevilkingMaxSpeed", 60), ("it_UserDevilkingFury", 1900), ("it_UserDevilkingPower", 400));
		string st = g.Run(Then(ToWork, Keep(48, true), NextStage, Keep(48, true), NextStage, new[] { "wait 1" }, BossShow, Keep(16, true), new[] { "wait 8" }, Collect,
			new[] { "call DialogControl.OnClickQuizAnswer 2", "wait 2", "call PopupControl.OnClickAction", "wait 3", "call MainManager.OnClickSceneLoad ComEdit", "wait 1", "call ComEditManager.OnClickFunction", "set ComEditManager.if_ComName.text Hellfire",
				"call ComEditManager.OnClickComMake", "wait 1", "scene" }));
		Assert.EndsWith("ComEdit", st.Trim());
		Assert.Equal(-1, Num(g, user, "it_UserDevilkingRank"));
		lock (g.Server.State) Assert.Equal("Hellfire", (string)((JArray)State.Get(user.jo_Data, "ja_ComList")).Single()["st_ComName"]);
	}

	[Fact]
	public void J60_TimeOutOffersTheTimeMachineByAdOrEndsTheRun()
	{
		using Game g = new Game();
		// a slow devil king (0.55 units a second) is out of time in the first stage
		User ad = Player(g, "Late", 1, 0, 400, ("it_UserDevilkingMaxSpeed", -26), ("lg_UserMoney", 1000L));
		string st_Ad = g.Run(Then(ToWork, Keep(84), new[] { "screen", "call PopupControl.OnClickAction", "wait 0.1", "screen" }, Keep(14),
			new[] { "wait 4", "screen" }));
		string[] st_Screens = st_Ad.Split("scene: ");
		Assert.Contains("UI/Popup(Clone)/tx_Content = \"" + Word("광고를 보고 타임머신을 작동시킬까요?") + "\"", st_Screens[1]);
		Assert.Contains("GoToWorkManager/tx_Time = \"0 <size=55>00</size>\"", st_Screens[1]);
		Assert.Contains("[ad]", st_Ad);
		Assert.Matches("GoToWorkManager/tx_Time = \"(9|10) <size", st_Screens[2]);
		// late for work: no pay, back on Main2
		Assert.StartsWith("Main2", st_Screens[3]);
		Assert.Equal(1000, Num(g, ad, "lg_UserMoney"));
		Assert.Equal(0, Num(g, ad, "it_UserDailyMissionRun"));

		g.NewDevice();
		User decline = Player(g, "Later", 1, 0, 400, ("it_UserDevilkingMaxSpeed", -26));
		string st_Decline = g.Run(Then(ToWork, Keep(84), new[] { "call PopupControl.OnClickClose", "wait 4", "scene" }));
		Assert.DoesNotContain("[ad]", st_Decline);
		Assert.EndsWith("Main2", st_Decline.Trim());
		Assert.Equal(0, Num(g, decline, "lg_UserMoney"));
	}

	[Fact]
	public void J60_TheTimeMachineButtonAddsTenSecondsOnceAndTheResultTakesATicket()
	{
		using Game g = new Game();
		User user = Player(g, "Ticket", 1, 0, 400, ("it_UserDevilkingMaxSpeed", -26));
		lock (g.Server.State) State.SetShopCount(user.jo_Data, 3, 1);
		string st = g.Run(Then(ToWork, new[] { "wait 3", "screen", "call GoToWorkManager.OnClickUserTimeMachine", "call GoToWorkManager.OnClickUserTimeMachine",
			"wait 0.1", "screen" }, Keep(96), new[] { "wait 4", "scene" }));
		string[] st_Screens = st.Split("scene: ");
		Func<int, double> Time = i => double.Parse(Regex.Match(st_Screens[i], "tx_Time = \"(\\d+) <size=55>(\\d+)").Result("$1.$2"), System.Globalization.CultureInfo.InvariantCulture);
		// six frames (0.2 s) ran between the two screens
		Assert.InRange(Time(2) - Time(1), 9.7, 9.9);
		Assert.EndsWith("Main2", st.Trim());
		Assert.Equal(0, State.ShopCount(user.jo_Data, 3));

		// without a ticket the server does not take the extension: the run is not counted and the game restarts
		g.NewDevice();
		User none = Player(g, "NoTicket", 1, 0, 400, ("it_UserDevilkingMaxSpeed", -26));
		string st_None = g.Run(Then(ToWork, new[] { "call GoToWorkManager.OnClickUserTimeMachine" }, Keep(100), new[] { "screen", "call PopupControl.OnClickAction", "wait 2", "scene" }));
		Assert.Contains(Word("타임머신 아이템이 확인되지 않습니다\r\n게임을 다시 시작합니다"), st_None);
		Assert.Contains("\nLoading\n", st_None.Replace("\r", ""));
		Assert.Equal(0, Num(g, none, "it_UserDailyMissionRun"));
	}

	[Fact]
	public void J63_PauseFreezesTheClockResumeCountsDownAndAbandonPostsNothing()
	{
		using Game g = new Game();
		User user = Player(g, "Pauser", 1, 0, 400);
		string st = g.Run(Then(ToWork, new[] { "wait 3", "call GoToWorkManager.PauseRun", "wait 1", "screen", "wait 5", "screen",
			"call GoToWorkManager.PauseRunCancel", "wait 1", "screen", "wait 4", "screen", "call GoToWorkManager.PauseRun", "wait 1",
			"call GoToWorkManager.OnClickFinish", "wait 2", "screen" }));
		string[] st_Screens = st.Split("scene: ");
		Func<int, string> Time = i => Regex.Match(st_Screens[i], "tx_Time = \"([^\"]+)\"").Groups[1].Value;
		Assert.Contains("[panel] GoToWorkManager/go_PauseRun", st_Screens[1]);
		Assert.Equal(Time(1), Time(2));
		Assert.DoesNotContain("go_PauseRun", st_Screens[3]);
		Assert.Equal(Time(2), Time(3));
		Assert.NotEqual(Time(3), Time(4));
		Assert.StartsWith("Main2", st_Screens[5]);
		Assert.Equal(0, Num(g, user, "it_UserDailyMissionRun"));
		Assert.Equal(0, Num(g, user, "lg_UserMoney"));
		Assert.Equal(10, Num(g, user, "it_UserFatigue"));
	}

	[Fact]
	public void J64_QuizAfterABossRunIsAnsweredOnce()
	{
		using Game g = new Game();
		// rank 2 at 700 of 800: the boss run promotes to rank 3, then the quiz (question 0, answer 2)
		User user = Player(g, "Quizzer", 2, 700, 800, ("it_UserDevilkingMaxSpeed", 60), ("it_UserDevilkingFury", 1900), ("it_UserDevilkingPower", 400));
		string st = g.Run(Then(ToWork, Keep(48, true), NextStage, Keep(48, true), NextStage, new[] { "wait 1" }, BossShow, Keep(20, true), Collect,
			new[] { "screen", "call DialogControl.OnClickQuizAnswer 2", "wait 2", "screen", "call DialogControl.OnClickQuizAnswer 2", "wait 2", "screen",
			"call PopupControl.OnClickAction", "wait 3", "scene" }));
		string[] st_Screens = st.Split("scene: ");
		Assert.Contains("Dialog(Clone)/tx_Speach = \"" + Language.getWord(Language.Scene.Dialog, DialogControl.st_AsmodeusQuizList[0]) + "\"", st_Screens[2]);
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"" + Word("퀴즈") + "\"", st_Screens[3]);
		Assert.Contains(Word(" 획득!") + "\"", st_Screens[3]);
		Assert.Contains("UI/Popup(Clone)/tx_Content = \"" + Word("이미 퀴즈를 맞추셨어요!") + "\"", st_Screens[4]);
		Assert.EndsWith("Main2", st.Trim());
		Assert.Equal(1, Num(g, user, "it_UserQuizCount"));
		Assert.Equal(3, Num(g, user, "it_UserDevilkingRank"));
	}

	[Fact]
	public void R6_FeverGaugeFillsByFuryAndTheButtonSpendsItOnlyWhenFull()
	{
		using Game g = new Game();
		// passing people and knocking monsters add fever × (1 + fury / 100), up to 100
		User calm = Player(g, "Calm", 1, 0, 400);
		string st_Calm = g.Run(Then(ToWork, new[] { "wait 16", "screen" }));
		Assert.DoesNotContain("[panel] GoToWorkManager/go_FeverFull", st_Calm);

		g.NewDevice();
		User fury = Player(g, "Fury", 1, 0, 400, ("it_UserDevilkingFury", 4900));
		// (pressed again in case the first press fell in a second of invincibility after a bump)
		string st_Fury = g.Run(Then(ToWork, new[] { "wait 16", "screen", "call GoToWorkManager.Fever", "wait 0.6", "call GoToWorkManager.Fever", "wait 0.6",
			"call GoToWorkManager.Fever", "wait 0.1", "screen" }));
		string[] st_Screens = st_Fury.Split("scene: ");
		Assert.Contains("[panel] GoToWorkManager/go_Fever\n", st_Screens[1].Replace("\r", ""));
		Assert.Contains("[panel] GoToWorkManager/go_FeverFull", st_Screens[1]);
		Assert.DoesNotContain("[panel] GoToWorkManager/go_FeverFull", st_Screens[2]);
	}
}
