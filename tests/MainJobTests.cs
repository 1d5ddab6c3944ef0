// Jobs J9-J29 (shared/jobs.md): the main screen (Main2) from the player's start, against the server
// stand-in. A player signs up once (g.NewPlayer), the test gives the server's user data what a job
// needs, and each Run is a later launch of the game on the same phone.
using System;
using System.IO;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Drives the Main2 screen through separate launches of the player after one sign-up per test, and
/// checks both the screen dumps and the server's JSON user data. A test seeds user data with Put
/// before a launch, and each screen command then prints a dump headed by the scene line. Splitting
/// the output on "scene: Main2" therefore leaves the login text at index 0 and the dumps at 1, 2
/// and so on, in order. Popup builds the expected popup line with the dump's newline escaping, Ok
/// confirms and closes a popup, and Prefs reads the settings file the player writes in the data
/// folder.
/// </summary>
public class MainJobTests
{
	/// <summary>
	/// For a user who already signed up and watched the intro, a guest login goes straight to
	/// Main2.
	/// </summary>
	static readonly string[] Login = { "call LoadingManager.OnClickLoginGuest", "wait 1" };
	// A popup's confirm button, then the end of its closing animation.
	static readonly string[] Ok = { "call PopupControl.OnClickAction", "call PopupControl.Close", "wait 1" };

	/// <summary>
	/// Takes single commands and command arrays mixed in any order; any other kind of part throws
	/// at the cast.
	/// </summary>
	static string[] Then(params object[] parts) { return parts.SelectMany(p => p is string ? new[] { (string)p } : (string[])p).ToArray(); }

	static void Put(Game g, User user, string st_Key, object ob_Value)
	{
		// JToken.FromObject turns anonymous objects and arrays into JSON objects and arrays; the
		// write is made under the State lock.
		lock (g.Server.State) State.Put(user.jo_Data, st_Key, JToken.FromObject(ob_Value));
	}

	/// <summary>
	/// Used for the dt_ fields that must count as today on the server.
	/// </summary>
	static string Now() { return State.Now(); }

	/// <summary>
	/// Escapes CRLF the way the dump does, so multi-line popup text can be written here as it
	/// appears in the game.
	/// </summary>
	static string Popup(string st_Content) { return "UI/Popup(Clone)/tx_Content = \"" + st_Content.Replace("\r\n", "\\n") + "\""; }

	/// <summary>
	/// Reads the current DataDir, so after NewDevice it reads the new folder's file.
	/// </summary>
	static JObject Prefs(Game g) { return JObject.Parse(File.ReadAllText(Path.Combine(g.DataDir, "playerprefs.json"))); }

	[Fact]
	public void J9_ChapterBannerLeadsToTheNextButton()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Dagon");
		Put(g, user, "it_UserDevilkingRank", 1);
		// Screen 1 is Main2 straight after login and screen 2 follows the mission button; the
		// block panel must appear only after the click.
		string st_Out = g.Run(Then(Login, "screen", "call MainManager.OnCLickMission", "wait 1", "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains("Mission(Clone)/Child0/Child0 = \"챕터 1\"", st_Screens[1]);
		Assert.DoesNotContain("[panel] MainManager/go_Block", st_Screens[1]);
		Assert.Contains("[panel] MainManager/go_Block", st_Screens[2]);
	}

	[Fact]
	public void J10_J11_AttendanceAndNoticesShowOncePerDay()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Paimon");
		// Parallel lists matched by position: slot 0 gives sort 0 count 100 (money), slot 1 gives
		// sort 1 count 5 (devil gold), and slot 2 gives sort 100 count 3 (a material).
		Put(g, user, "st_AttendanceSort", "0,1,100");
		Put(g, user, "st_AttendanceCount", "100,5,3");
		Put(g, user, "ja_TimeEventList", new[] {
			new { it_TimeEventSort = 1, st_TimeEventContent = "Winter event", st_TimeEventPeriod = "12/15-12/31", st_TimeEventURL = "https://event.example/winter" },
			new { it_TimeEventSort = 0, st_TimeEventContent = "Server check", st_TimeEventPeriod = "12/16", st_TimeEventURL = "" } });
		// On the first day the login grants slot 0 only, so money is 100 and the index stays 0;
		// the notices are listed, the linked one opens its URL, and the day-close button hides
		// them.
		string st_First = g.Run(Then(Login, "screen", "call TimeEventItemControl.OnClick", "call AttendanceControl.Close", "call MainManager.OnClickTimeEventDayClose", "wait 1"));
		Assert.Contains("Attendance(Clone)/Child0/Child1/Child0/Child0 = \"재산\\n100만\"", st_First);
		Assert.Contains("Attendance(Clone)/Child0/Child1/Child2/Child0 = \"일반 재료\\n3개\"", st_First);
		Assert.Contains("MainManager/tx_Money = \"100만\"", st_First);
		Assert.Contains("TimeEventItem(Clone)/Child1 = \"Winter event\"", st_First);
		Assert.Contains("TimeEventItem(Clone)/Child0 = \"공지\"", st_First);
		Assert.Contains("[open] https://event.example/winter", st_First);
		Assert.Equal(0, State.Num(user.jo_Data, "it_UserAttendanceIdx"));

		// A second launch on the same day shows neither attendance nor notices, and money stays
		// 100, so slot 0 was not granted twice.
		string st_Second = g.Run(Then(Login, "screen"));
		Assert.DoesNotContain("Attendance(Clone)", st_Second);
		Assert.DoesNotContain("go_TimeEvent", st_Second);
		Assert.Contains("MainManager/tx_Money = \"100만\"", st_Second);

		// The next day stamps slot 1 and grants it.
		Put(g, user, "dt_UserAttendanceTime", DateTime.UtcNow.AddDays(-1).ToString(State.st_DateFormat));
		// Slot 1 is sort 1 count 5, so the dump shows devil gold x 5.
		Assert.Contains("MainManager/tx_DevilGold = \"x 5\"", g.Run(Then(Login, "screen")));
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserAttendanceIdx"));
	}

	[Fact]
	public void J12_DailyMissionClaimsReachedSlotsOnce()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Orobas");
		Put(g, user, "dt_UserDailyMissionTime", Now());
		Put(g, user, "it_UserDailyMissionRun", 12);
		Put(g, user, "it_UserDailyMissionCombo", 10);
		// Run 12 against a target of 10 with today's date reaches slots; the first Get grants
		// everything reached and the second finds nothing left, which proves a claim happens once.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickDailyMission", "screen", "call MainManager.OnClickDailyMissionGet", "wait 1", "screen", Ok,
			"call MainManager.OnClickDailyMissionGet", "wait 1", "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains("tf_MissionList_0/Child1/Child1 = \"12 / 10\"", st_Screens[1]);
		Assert.Contains(Popup("미션 아이템을 모두 받았습니다!"), st_Screens[2]);
		Assert.Contains(Popup("달성도가 부족합니다"), st_Screens[3]);
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserDailyMissionIdx"));
		// two slots reached: 100만 and a race ticket, once
		Assert.Contains("MainManager/tx_Money = \"100만\"", st_Screens[2]);
		Assert.Equal(100, State.Num(user.jo_Data, "lg_UserMoney"));
		Assert.Equal(6, State.Num(user.jo_Data, "it_UserPVETicket"));
	}

	static object Mail(int it_Sort, string st_Title, string st_SubSort, string st_SubCount)
	{
		// Starts now and ends far ahead, so the mail counts as current. Sub sorts and counts are
		// parallel comma lists: "0,1,10" with "300,7,2" means 300 money, 7 devil gold and 2
		// fatigue recovery.
		return new { it_EventSort = it_Sort, st_EventTitle = st_Title, st_EventMessage = "", dt_EventStartTime = Now(), dt_EventFinishTime = "2030-01-01 00:00:00",
			st_EventSubSort = st_SubSort, st_EventSubCount = st_SubCount };
	}

	[Fact]
	public void J13_MailboxItemsAreTakenOnce()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Amon");
		Put(g, user, "ja_EventList", new[] { Mail(0, "Notice", "", ""), Mail(1, "Gift", "0,1,10", "300,7,2"), Mail(1, "Pass", "13", "7") });
		// Receive-all first meets the pass mail (sort 13) and asks for confirmation, so screen 2
		// still shows 0 money; after Ok all item mails are taken in one go.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickEvent", "call MainManager.OnClickEventRefesh", "wait 1", "screen",
			"call MainManager.OnClickEventItemReceive", "wait 1", "screen", Ok, "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains("EventItem(Clone)/tx_Title = \"[아이템] Gift\"", st_Screens[1]);
		Assert.Contains("EventSubItem(Clone)/Child0 = \"재산\\n300만\"", st_Screens[1]);
		// The ad-free pass is taken only once the player confirms.
		Assert.Contains(Popup("광고 프리패스는 수령하면\r\n바로 적용됩니다!\r\n수령하시겠습니까?"), st_Screens[2]);
		Assert.Contains("MainManager/tx_Money = \"0만\"", st_Screens[2]);
		Assert.Contains(Popup("아이템을 모두 받았습니다!"), st_Screens[3]);
		Assert.Contains("MainManager/tx_Money = \"300만\"", st_Screens[3]);
		Assert.Contains("MainManager/tx_DevilGold = \"x 7\"", st_Screens[3]);
		Assert.Contains("MainManager/tx_FatigueRecovery = \"x 2\"", st_Screens[3]);
		Assert.DoesNotContain("[아이템] Gift", st_Screens[3]);
		// Only the notice, a sort-0 mail with no items, is left in the server's list.
		Assert.Equal("Notice", (string)((JArray)State.Get(user.jo_Data, "ja_EventList")).Single()["st_EventTitle"]);
		// The pass count 7 is applied as days, so the ad-free end lands more than six days ahead.
		Assert.True(State.Date(user.jo_Data, "dt_UserADFreeFinishTime") > DateTime.UtcNow.AddDays(6));
	}

	[Fact]
	public void J14_ThreeLuckyCardsARoundAndTheirPrizesAreKept()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Vepar");
		// Picks 0 and 2, then 0 again (refused as already open), then 4, then 5 (refused because
		// three are open); closing and reopening the panel shows that the three open cards are
		// kept.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickDailyCard", "call MainManager.OnClickCardSelect 0", "wait 1", "call MainManager.OnClickCardSelect 2", "wait 1",
			"call MainManager.OnClickCardSelect 0", "wait 1", "screen", "call PopupControl.OnClickClose", "call PopupControl.Close",
			"call MainManager.OnClickCardSelect 4", "wait 1", "call MainManager.OnClickCardSelect 5", "wait 1", "screen", "call PopupControl.OnClickClose", "call PopupControl.Close",
			"call MainManager.OnClickDailyCardClose", "call MainManager.OnClickDailyCard", "wait 1", "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains(Popup("이미 열어본 카드입니다"), st_Screens[1]);
		Assert.Contains(Popup("이미 3장의 카드를\r\n열어보셨어요!"), st_Screens[2]);
		JArray ja_Card = (JArray)State.Get(user.jo_Data, "ja_UserCardList");
		// The server keeps the picks in the order they were made.
		Assert.Equal(new[] { 0, 2, 4 }, ja_Card.Select(j => (int)j["it_CardPos"]));
		foreach (int it_Pos in new[] { 0, 2, 4 }) Assert.Contains("go_DailyCard/Child" + it_Pos + "/tx_ItemName = ", st_Screens[3]);
		Assert.DoesNotContain("go_DailyCard/Child5/tx_ItemName", st_Screens[3]);

		// Each prize is in the user's data, and the screen shows the money.
		int Sum(Func<int, bool> f) { return ja_Card.Where(j => f((int)j["it_CardItemSort"])).Sum(j => (int)j["it_CardItemCount"]); }
		// Prizes are random, so each balance is compared with a sum over the stored cards by item
		// sort: 0 is money, 1 devil gold and 2 skin pieces.
		Assert.Equal(Sum(s => s == 0), State.Num(user.jo_Data, "lg_UserMoney"));
		Assert.Equal(Sum(s => s == 1), State.Num(user.jo_Data, "it_UserDevilGold"));
		Assert.Equal(Sum(s => s == 2), State.Num(user.jo_Data, "it_UserSkinPiece"));
		// Sorts in the 100s are materials, summed over every count in the material list; sorts in
		// the 200s add one weapon entry for each unit of count.
		Assert.Equal(Sum(s => s / 100 == 1), ((JArray)State.Get(user.jo_Data, "ja_UserMaterialList")).SelectMany(j => j).Sum(j => (int)j));
		Assert.Equal(Sum(s => s / 100 == 2), ((JArray)State.Get(user.jo_Data, "ja_WeaponList")).Count);
		// The invariant "#,##0" format matches the dump; for example, 1234 shows as "1,234만".
		Assert.Contains("MainManager/tx_Money = \"" + Sum(s => s == 0).ToString("#,##0", System.Globalization.CultureInfo.InvariantCulture) + "만\"", st_Screens[3]);
	}

	[Fact]
	public void J14_AFourthPickFromAStaleScreenIsRefusedByTheServer()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Gamigin");
		// Three cards of this round were picked elsewhere while this screen still shows the last round.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickDailyCard", "call MainManager.OnClickCardSelect 0", "wait 1", "call MainManager.OnClickCardSelect 1", "wait 1",
			"call MainManager.OnClickCardSelect 2", "wait 1", "set MainManager.saveData.userData.dt_UserCardTime 2025-01-01 00:00:00",
			"call MainManager.OnClickCardSelect 3", "wait 1", "screen"));
		// Setting the client's saved card time to an old date makes the client treat the round as
		// new and send a fourth pick; the server still counts three for today, refuses the pick
		// and keeps three cards.
		Assert.Contains(Popup("이미 3장을 고르셨어요!"), st_Out);
		Assert.Equal(3, ((JArray)State.Get(user.jo_Data, "ja_UserCardList")).Count);
	}

	[Fact]
	public void J15_CardRefreshPaysMoneyThenDoubleOrDevilGold()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Furfur");
		Put(g, user, "lg_UserMoney", 1000);
		Put(g, user, "it_UserDevilGold", 10);
		Put(g, user, "dt_UserCardTime", Now());
		Put(g, user, "ja_UserCardList", new[] { new { it_CardPos = 0, it_CardRank = 1, it_CardItemSort = 2, it_CardItemCount = 2 } });
		// Refresh 1 pays money: the first popup asks 500, and Ok pays it and clears the list
		// (1,000 to 500); the second is refused with 500 held. Refresh 0 pays devil gold: Ok
		// spends all 10, and the next one is refused at 0.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickDailyCard",
			"call MainManager.OnClickCardRefresh 1", "screen", Ok, "wait 1", "screen", "call MainManager.OnClickCardRefresh 1", "wait 1", "screen", "call PopupControl.OnClickAction", "call PopupControl.Close",
			"call MainManager.OnClickCardRefresh 0", Ok, "call MainManager.OnClickCardRefresh 0", "wait 1", "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains(Popup("재산 500만\r\n카드 목록을 즉시 초기화 할까요?"), st_Screens[1]);
		Assert.Contains("go_DailyCard/Child0/tx_ItemName = \"스킨 조각\\n<size=35>2개</size>\"", st_Screens[1]);
		Assert.DoesNotContain("tx_ItemName", st_Screens[2]);
		Assert.Contains("MainManager/tx_Money = \"500만\"", st_Screens[2]);
		Assert.Contains(Popup("재산 부족합니다!\r\n보유 재산 : 500만"), st_Screens[3]);
		Assert.Contains(Popup("마계석이 부족합니다!\r\n보유 마계석 : 0"), st_Screens[4]);
		Assert.Empty((JArray)State.Get(user.jo_Data, "ja_UserCardList"));
		// Only the money refresh that was paid is counted, so the count is 1.
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserCardMoneyCount"));
		Assert.Equal(0, State.Num(user.jo_Data, "it_UserDevilGold"));
		Assert.Equal(500, State.Num(user.jo_Data, "lg_UserMoney"));
	}

	[Fact]
	public void J16_PotionLowersFatigueUntilNoneAreLeft()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Botis");
		Put(g, user, "it_UserFatigue", 50);
		Put(g, user, "dt_UserFatigueTime", Now());
		Put(g, user, "ja_UserShopList", new[] { new { it_ShopIdx = 0, it_ShopCount = 1 } });
		// Fatigue 50 with one potion (shop index 0, count 1): one use drops fatigue to 20 and
		// leaves x 0, and the next press offers to go to the shop.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickFatigueRecovery", Ok, "screen", "call MainManager.OnClickFatigueRecovery", "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains("MainManager/tx_Fatigue = \"피로도 20/100\"", st_Screens[1]);
		Assert.Contains("MainManager/tx_FatigueRecovery = \"x 0\"", st_Screens[1]);
		Assert.Contains(Popup("피로 회복제가 부족합니다\r\n상점으로 이동하시겠습니까?"), st_Screens[2]);
		Assert.Equal(20, State.Num(user.jo_Data, "it_UserFatigue"));

		Put(g, user, "it_UserFatigue", 0);
		// At fatigue 0 the refusal names the zero fatigue rather than the empty potion count.
		Assert.Contains(Popup("마왕의 피로도가 0 입니다"), g.Run(Then(Login, "call MainManager.OnClickFatigueRecovery", "screen")));
	}

	[Fact]
	public void J17_ConquerorBuffOnceADayAndOnlyForTheConqueror()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Zepar");
		// A new user is not last week's conqueror, so there is no buff timer and the press only
		// shows a refusal.
		string st_Not = g.Run(Then(Login, "screen", "call MainManager.OnClickRuleTheWorldBoost", Ok, "screen"));
		Assert.DoesNotContain("go_RuleTheWorldBuff", st_Not.Split("scene: Main2")[1]);
		Assert.Contains(Popup("지난주 정복자가 아니세요"), st_Not);

		Put(g, user, "it_PreUserRank", 1);
		// With it_PreUserRank 1 the first press sends the notice and starts the countdown, a
		// second press is refused as too early, and the buff time is stored on the server.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickRuleTheWorldBoost", Ok, "screen", "call PopupControl.OnClickAction", "call PopupControl.Close",
			"call MainManager.OnClickRuleTheWorldBoost", Ok, "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains(Popup("모든 마왕들에게 알림을 보냈습니다!\r\n지금 부터 1시간동안\r\n정복자 버프가 적용됩니다!"), st_Screens[1]);
		Assert.Contains("MainManager/go_RuleTheWorldBuff/Child0 = \"버프 사용 가능까지\\n남은 시간 ", st_Screens[1]);
		Assert.Contains(Popup("아직 사용 시간이 아닙니다"), st_Screens[2]);
		Assert.NotEqual(DateTime.MinValue, State.Date(user.jo_Data, "dt_RuleTheWorldBuffTime"));
	}

	[Fact]
	public void J18_CouponCodesAreCheckedAndUsedOncePerKind()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Bune");
		// Both codes share the kind "winter", so using one blocks the other.
		g.Server.State.ht_Coupon["WINTER"] = JObject.FromObject(new { st_EventSubSort = "0,1", st_EventSubCount = "200,10", st_CouponKind = "winter" });
		g.Server.State.ht_Coupon["WINTERB"] = JObject.FromObject(new { st_EventSubSort = "1", st_EventSubCount = "5", st_CouponKind = "winter" });
		// Each use ends by confirming and closing its popup, so screens 1 to 5 follow the five
		// codes in order.
		string[] Use(string st_Code) { return new[] { "set MainManager.tx_CouponNum.text " + st_Code, "call MainManager.OnCLickCouponUse", "wait 1", "screen", "call PopupControl.OnClickAction", "call PopupControl.Close" }; }
		// The cases, in order: empty; "winter" (refused, because codes must match in case); WINTER
		// (grants 200 money and 10 devil gold); WINTER again; then WINTERB, of the same kind.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickCoupon", Use(""), Use("winter"), Use("WINTER"), Use("WINTER"), Use("WINTERB")));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains(Popup("쿠폰 번호를 입력해주세요!"), st_Screens[1]);
		Assert.Contains(Popup("잘못된 쿠폰 번호 입니다\r\n쿠폰 번호를 확인해주세요\r\n(대소문자 확인)"), st_Screens[2]);
		Assert.Contains(Popup("아이템을 모두 받았습니다!"), st_Screens[3]);
		Assert.Contains("MainManager/tx_Money = \"200만\"", st_Screens[3]);
		Assert.Contains("MainManager/tx_DevilGold = \"x 10\"", st_Screens[3]);
		Assert.Contains(Popup("이미 사용한 쿠폰입니다!"), st_Screens[4]);
		Assert.Contains(Popup("이미 사용한 쿠폰과\r\n같은 종류의 쿠폰입니다!"), st_Screens[5]);
		// Devil gold stays at 10, so WINTERB's 5 was never granted.
		Assert.Equal(10, State.Num(user.jo_Data, "it_UserDevilGold"));
	}

	[Fact]
	public void J19_TimeZoneChangeReloadsAndLocksMailForADay()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Gusion");
		// The starting zone is kept to prove the confirm changes it.
		long lg_Zone = State.Num(user.jo_Data, "it_UserTimeZone");
		Put(g, user, "ja_EventList", new[] { Mail(1, "Gift", "0", "300") });
		// The first confirm, with nothing changed, reloads Main2 (the bare scene line). Moving
		// zone and area right then switches the language to area 1, and the popup's action leaves
		// for Loading.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickTimeZoneChange", "screen", "call MainManager.OnClickTimeZoneConfirm", "wait 1", "scene",
			"call MainManager.OnClickTimeZoneChange", "call MainManager.OnClickTimeZoneRight", "call MainManager.OnClickAreaRight", "screen",
			"call MainManager.OnClickTimeZoneConfirm", "wait 1", "screen", "call PopupControl.OnClickAction", "wait 1", "scene"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains("MainManager/tx_Area = \"한국어\"", st_Screens[1]);
		Assert.Contains("\nMain2\n", st_Screens[1].Replace("\r", ""));
		Assert.Contains("MainManager/tx_Area = \"영어\"", st_Screens[2]);
		Assert.Contains(Popup("시간대 변경 신청 완료!\r\n(24시간 동안 우편 아이템, 버프 효과를 받을 수 없습니다\r\n언어 변경 완료!"), st_Screens[3]);
		Assert.EndsWith("Loading", st_Out.Trim());
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserArea"));
		Assert.NotEqual(lg_Zone, State.Num(user.jo_Data, "it_UserTimeZone"));
		// The area is stored both on the server and in the phone's prefs.
		Assert.Equal(1, (int)Prefs(g)["it_UserArea"]);

		// For 24 hours after the change, receiving mail is refused and the 300 money is not
		// granted.
		string st_Mail = g.Run(Then(Login, "call MainManager.OnClickEvent", "call MainManager.OnClickEventItemReceive", "wait 1", "screen"));
		Assert.Contains(Popup("24시간 동안 우편 아이템, 버프 효과를 받을 수 없습니다"), st_Mail);
		Assert.Equal(0, State.Num(user.jo_Data, "lg_UserMoney"));
	}

	[Fact]
	public void J20_J23_J24_J25_PushCheckSpeechAssetsLinksAndCapture()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Sitri");
		Put(g, user, "lg_UserMoney", 1234);
		Put(g, user, "it_UserSkinPiece", 3);
		// Screens in order: 1 the push-check popup, 2 the main character's speech, 3 after the
		// asset list and the four info buttons, 4 after the capture press, 5 after a back press.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickCheckPush", "screen", Ok, "call MainManager.OnClickMainChr", "screen",
			"call MainManager.OnClickAllAssetlList", "call MainManager.OnClickQA", "call MainManager.OnClickCredit", "call MainManager.OnClickTerms", "call MainManager.OnClickNaverCafe",
			"screen", "call MainManager.OnClickCapture", "screen", "back", "wait 1", "screen"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains(Popup("완료!!"), st_Screens[1]);
		Assert.Contains("MainManager/speachControl/Child0 = ", st_Screens[2]);
		// 1234 money shows as 1,234 with the money suffix, and 3 skin pieces with the count
		// suffix.
		Assert.Contains("AllAsset(Clone)/Child0/Child2/Child0 = \"1,234만\"", st_Screens[3]);
		Assert.Contains("AllAsset(Clone)/Child0/Child4/Child0 = \"3개\"", st_Screens[3]);
		Assert.Contains("[panel] MainManager/go_QA", st_Screens[3]);
		Assert.Contains("[panel] MainManager/go_Credit", st_Screens[3]);
		Assert.Contains("[open] https://docs.example/terms", st_Out);
		Assert.Contains("[open] https://cafe.example/official", st_Out);
		// The capture press leaves go_CaptureOn out of the dump, and it appears only after back,
		// as in J29.
		Assert.DoesNotContain("go_CaptureOn", st_Screens[4]);
		Assert.Contains("[panel] MainManager/go_CaptureOn", st_Screens[5]);
	}

	[Fact]
	public void J21_J22_StoryReplayAndRankGatedScreens()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Marbas");
		// With a new user's rank, Chr2 opens the rank panel and PrepareToAngelCom is refused.
		// Story replay loads Intro, where dialog 9 returns to Main2. The second replay is skipped,
		// and then PrepareToWork loads.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickSceneLoad Chr2", "screen", "call MainManager.OnClickRankClose",
			"call MainManager.OnClickSceneLoad PrepareToAngelCom", "screen", Ok, "call MainManager.OnClickStory", "call StoryItemControl.OnClickShow", "wait 1", "scene",
			"call IntroManager.ShowDialog 9", "wait 1", "call MainManager.OnClickStory", "call StoryItemControl.OnClickShow", "wait 1", "call IntroManager.OnClickIntroSkip", "wait 1",
			"call MainManager.OnClickSceneLoad PrepareToWork", "wait 1", "scene"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.Contains("[panel] MainManager/go_Rank", st_Screens[1]);
		Assert.Contains(Popup("아직 모든 마왕군들이 모이지 않았어요!\r\n(아스마다까지 영입해야 이용가능)"), st_Screens[2]);
		Assert.Contains("\nIntro\n", st_Screens[2].Replace("\r", ""));
		Assert.EndsWith("PrepareToWork", st_Out.Trim());

		// With rank -1 the ComEdit scene loads.
		Put(g, user, "it_UserDevilkingRank", -1);
		Assert.EndsWith("ComEdit", g.Run(Then(Login, "call MainManager.OnClickSceneLoad ComEdit", "wait 1", "scene")).Trim());
	}

	[Fact]
	public void J26_J27_SettingsAreKeptOnThePhoneAndFriendRequestsOnTheServer()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Ipos");
		// Each click flips one setting: the four sound, alarm and move settings go to prefs as 0,
		// and the friend-reject flag goes to the server as 0.
		g.Run(Then(Login, "call MainManager.OnClickSetup", "call SetupControl.OnClickBGM", "call SetupControl.OnClickEffectSound", "call SetupControl.OnClickAlarm",
			"call SetupControl.OnClickMoveRight", "call SetupControl.OnClickFriendReject", "wait 1"));
		JObject jo_Prefs = Prefs(g);
		foreach (string st_Key in new[] { "bl_BGM", "bl_EffectSound", "bl_Alarm", "bl_MoveRight" }) Assert.Equal(0, (int)jo_Prefs[st_Key]);
		Assert.Equal(0, State.Num(user.jo_Data, "it_UserFriendReceive"));

		// Clicking BGM and friend reject again brings both back to 1, so each click flips the
		// stored value.
		g.Run(Then(Login, "call MainManager.OnClickSetup", "call SetupControl.OnClickBGM", "call SetupControl.OnClickFriendReject", "wait 1"));
		Assert.Equal(1, (int)Prefs(g)["bl_BGM"]);
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserFriendReceive"));
	}

	[Fact]
	public void J28_PlayAccountLinksOnceThenLogsOut()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Aim");
		// For a guest, the logout button links the account to the signed-in player id; the server
		// records the link and prefs switch the login sort to 1.
		g.Run(Then(Login, "call MainManager.OnClickSetup", "call SetupControl.OnClickLogOut", "wait 1"));
		Assert.Equal("local-player-1", user.st_UserPlayerId);
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserAccountLink"));
		Assert.Equal(1, (int)Prefs(g)["it_LoginSort"]);

		// The same Play account on another guest is refused.
		g.NewDevice();
		User other = g.NewPlayer("Naberius");
		// The second device gets the same player id, so the link is refused and the other user
		// stays unlinked.
		string st_Other = g.Run(Then(Login, "call MainManager.OnClickSetup", "call SetupControl.OnClickLogOut", "wait 1", "screen"));
		Assert.Contains(Popup("이미 가입한 Google Play 계정입니다"), st_Other);
		Assert.Equal(0, State.Num(other.jo_Data, "it_UserAccountLink"));
	}

	[Fact]
	public void J28_LinkedPlayerLogsOutToTheLoginScreen()
	{
		using Game g = new Game();
		// Signs up through GPGS instead of NewPlayer, so later launches sign in by themselves
		// after the wait 3.
		g.Run("call LoadingManager.OnClickAgree", "wait 1", "call LoadingManager.OnClickGPGSLogin", "wait 2", "set LoadingManager.tx_DevilkingName.text Glasya",
			"call LoadingManager.OnClickDuplicateCheck", "wait 1", "call LoadingManager.OnClickDevilkingNameSet", "wait 1", "call IntroManager.OnClickIntroSkip", "wait 1");
		// Marking the account as linked makes the logout button ask to sign out instead of
		// linking.
		Put(g, g.Server.State.ByName("Glasya"), "it_UserAccountLink", 1);
		string st_Out = g.Run("wait 3", "call MainManager.OnClickSetup", "call SetupControl.OnClickLogOut", "screen", Ok[0], "wait 1", "scene");
		Assert.Contains(Popup("구글플레이를 로그아웃 하실 건가요?"), st_Out);
		Assert.EndsWith("Loading", st_Out.Trim());
		// Logging out resets the login sort in prefs to 0, the value the next launch starts from.
		Assert.Equal(0, (int)Prefs(g)["it_LoginSort"]);
	}

	[Fact]
	public void J29_BackKeyClosesTheTopPanelThenAsksToQuit()
	{
		using Game g = new Game();
		g.NewPlayer("Valac");
		// After capture and Setup, the first back closes Setup, the second ends capture
		// (go_CaptureOn appears), and the third opens the quit popup, whose action ends the
		// process.
		string st_Out = g.Run(Then(Login, "call MainManager.OnClickCapture", "call MainManager.OnClickSetup", "back", "wait 1", "screen", "back", "wait 1", "screen",
			"back", "wait 1", "screen", "call PopupControl.OnClickAction", "wait 1"));
		string[] st_Screens = st_Out.Split("scene: Main2");
		Assert.DoesNotContain("go_CaptureOn", st_Screens[1]);
		Assert.DoesNotContain("게임 종료", st_Screens[1]);
		Assert.Contains("[panel] MainManager/go_CaptureOn", st_Screens[2]);
		Assert.DoesNotContain("게임 종료", st_Screens[2]);
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"게임 종료\"", st_Screens[3]);
		Assert.EndsWith("[quit]", st_Out.Trim());
	}
}
