// Jobs J46-J55 (shared/jobs.md): the ComEdit and PrepareToWork scenes from the player's start, against
// the server stand-in. The player is given rank, money, items, characters and companies through the
// server's user data, as the game's server would hold them.
using System;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Xunit tests that each build a fresh Game, seed one player's user data under a lock on
/// g.Server.State, and drive the client with a script through g.Run. Each test then checks both the
/// returned text and the user data the server keeps. g.Run returns "screen" dumps and scene names
/// as text, so the asserts search that text for UI paths with their quoted labels.
/// </summary>
public class ComJobTests
{
	/// <summary>
	/// Looks up a word in the Com scene table and turns each CRLF into the two characters backslash
	/// and n, the form in which the asserted text shows line breaks; without the Replace,
	/// multi-line words would never match.
	/// </summary>
	static string Com(string st_Key) { return Language.getWord(Language.Scene.Com, st_Key).Replace("\r\n", "\\n"); }
	/// <summary>
	/// Same lookup as Com but in the PrepareToWork table; J49_J50 also uses it for a company name
	/// shown in ComEdit.
	/// </summary>
	static string Work(string st_Key) { return Language.getWord(Language.Scene.PrepareToWork, st_Key).Replace("\r\n", "\\n"); }

	/// <summary>
	/// Logs in as a guest and opens ComEdit, waiting a second after each step. Every ComEdit script
	/// starts with it, so each run begins at the player's start.
	/// </summary>
	static readonly string[] ToComEdit = { "call LoadingManager.OnClickLoginGuest", "wait 1", "call MainManager.OnClickSceneLoad ComEdit", "wait 1" };
	/// <summary>
	/// Same start as ToComEdit, but it opens the PrepareToWork scene instead.
	/// </summary>
	static readonly string[] ToPrepareToWork = { "call LoadingManager.OnClickLoginGuest", "wait 1", "call MainManager.OnClickSceneLoad PrepareToWork", "wait 1" };
	/// <summary>
	/// Shows the next company slot in ComEdit. With N companies, N slides reach the empty slot
	/// where founding happens, so tests with two companies use Slide twice.
	/// </summary>
	static readonly string[] Slide = { "call ComEditManager.OnClickRight", "call ComEditManager.FinishChange" };

	/// <summary>
	/// Joins the script pieces in the order given into one command array. For example,
	/// Then(ToComEdit, Slide) yields six commands.
	/// </summary>
	static string[] Then(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

	/// <summary>
	/// Builds one company entry. Max size, pay and upgrade cost scale with level: at level 6, max
	/// is 6,000, pay is 600 and the upgrade costs 18,000. Character slots of -1 are empty, and an
	/// empty boost time means no boost is running. it_Sort defaults to 0; J49_J50 passes -1 for
	/// companies the devil king did not found.
	/// </summary>
	static JObject Company(int it_ComIdx, int it_ComPos, string st_Name, int it_Level, long lg_Size, int it_Sort = 0)
	{
		// FromObject takes the JSON keys from the anonymous members, and shorthand members such as
		// it_ComIdx take the parameter name as the key. Renaming those parameters would therefore
		// rename the keys that the scenes and ComOf read.
		return JObject.FromObject(new
		{
			it_ComIdx, it_ComPos, st_ComName = st_Name, it_ComArea = 0, it_ComSort = it_Sort, it_ComLevel = it_Level, lg_ComCurrentSize = lg_Size,
			lg_ComMaxSize = 1000L * it_Level, lg_ComPay = 100L * it_Level, lg_ComUpgradeMoney = 3000L * it_Level, it_ComPlayCount = 0, it_ComChr1 = -1,
			it_ComChr2 = -1, dt_ComBoostTime = "", dt_ComRefreshTime = "2025-01-01 00:00:00"
		});
	}

	/// <summary>
	/// Builds one owned character. it_UserChrIdx is the id that a company's it_ComChr1/it_ComChr2
	/// slots hold, and it_ChrIdx is the kind. The buff count starts at 2, which the dragon test
	/// expects to drop to 1.
	/// </summary>
	static JObject Chr(int it_UserChrIdx, int it_ChrIdx, int it_Level)
	{
		// As in Company, the shorthand members become keys named after the parameters.
		return JObject.FromObject(new
		{
			it_UserChrIdx, it_ChrIdx, it_UserChrActive = 1, it_UserChrLevel = it_Level, it_UserChrExe = 0, it_UserChrSkinIdx = 0, it_UserChrWeaponIdx = -1,
			it_UserChrBuffCount = 2, dt_UserChrBuffTime = "", dt_UserChrRefreshTime = State.Now(), it_ChrMaxSpeed = 25, it_ChrAccel = 20, it_ChrMana = 20,
			it_ChrFury = 2, it_ChrLucky = 1
		});
	}

	/// <summary>A devil king of that rank (-1 CEO) past the tutorial, with money, fame 5 and the companies given.</summary>
	static User Player(Game g, string st_Name, int it_Rank, long lg_Money, params JObject[] jo_ComList)
	{
		// NewPlayer makes the account; the fields set below then override its defaults.
		User user = g.NewPlayer(st_Name);
		// Every write to user data in this file takes this same lock, here and through Put and the
		// direct edits in the tests.
		lock (g.Server.State)
		{
			State.Put(user.jo_Data, "it_UserDevilkingRank", it_Rank);
			// A value of 20 marks the tutorial as watched. J47 lowers it to 15 to see founding
			// move it to 16.
			State.Put(user.jo_Data, "it_UserTutorialWatch", 20);
			State.Put(user.jo_Data, "it_UserDevilkingFame", 5);
			State.Put(user.jo_Data, "lg_UserMoney", lg_Money);
			// The count is kept equal to the list length; with no companies passed, both are zero.
			State.Put(user.jo_Data, "it_UserComCount", jo_ComList.Length);
			State.Put(user.jo_Data, "ja_ComList", new JArray(jo_ComList));
		}
		return user;
	}

	/// <summary>
	/// Finds a company by its it_ComPos field, not by its array index. It returns null when no
	/// entry has that position, which is how J49 checks a sale. Every element must be a JObject or
	/// the Cast throws.
	/// </summary>
	static JObject ComOf(User user, int it_ComPos) { return ((JArray)State.Get(user.jo_Data, "ja_ComList")).Cast<JObject>().FirstOrDefault(j => (int)j["it_ComPos"] == it_ComPos); }

	/// <summary>
	/// Writes one field of the user data while holding the server state lock.
	/// </summary>
	static void Put(Game g, User user, string st_Key, JToken jt) { lock (g.Server.State) State.Put(user.jo_Data, st_Key, jt); }

	/// <summary>
	/// A cooperation push, then in ComEdit: view value, upgrade, move to the empty slot, found
	/// "Abyss" in the next area, and leave.
	/// </summary>
	[Fact]
	public void J46_J47_J48_BrowseFoundAndUpgrade()
	{
		using Game g = new Game();
		// Money 10,000 and one full level-1 company (current 1,000 of max 1,000).
		User user = Player(g, "Lucifer", -1, 10000, Company(1, 0, "Hell Inc", 1, 1000));
		// The boost notification count is set here so the push path can be seen clearing it
		// (asserted 0 below).
		Put(g, user, "it_NotifComBoostCount", 1);
		// One cooperation partner with fame 12 on company 1, whose name the screen must show.
		Put(g, user, "ja_CooperationList", JArray.Parse("[{\"it_ComIdx\": 1, \"st_UserDevilkingName\": \"Astaroth\", \"it_UserDevilkingFame\": 12}]"));
		// a friend accepted cooperation (push): ComEdit reloads the cooperation list
		string st_Coop = g.Run("call LoadingManager.OnClickLoginGuest", "wait 1", "push it_PushSort=-1 st_Sort=CooperationAccept title=Coop body=Yes", "wait 1",
			"call MainManager.OnClickSceneLoad ComEdit", "wait 1", "screen", "call ComEditManager.OnClickCooperation", "call PopupControl.OnClickAction", "wait 1", "scene");
		Assert.Contains("tf_CurrentCom/Child7/Child1 = \"Astaroth\"", st_Coop);
		Assert.Contains("tf_CurrentCom/Child7/Child3 = \"34%\"", st_Coop);
		// The script ends with "scene", so the last word of the output is the scene reached, here
		// Friend.
		Assert.EndsWith("Friend", st_Coop.Trim());
		Assert.DoesNotContain("[exception]", st_Coop);
		Assert.Equal(0, State.Num(user.jo_Data, "it_NotifComBoostCount"));

		string st_Out = g.Run(Then(ToComEdit, new[] { "screen", "call ComEditManager.OnClickFunction", "screen", "call PopupControl.OnClickAction", "wait 1", "screen",
			"call PopupControl.Close" }, Slide, new[] { "screen", "call ComEditManager.OnClickFunction", "set ComEditManager.if_ComName.text Abyss", "call ComEditManager.OnClickAreaRight",
			"call ComEditManager.OnClickComMake", "wait 1", "screen", "call ComEditManager.OnClickBack", "wait 1", "scene" }));
		// Each "screen" command opens with "scene: ComEdit", so index 0 is the text before the
		// first dump and index k is the k-th dump. The five dumps are: start, upgrade prompt,
		// upgrade done, empty slot, founded company.
		string[] st_Screens = st_Out.Split("scene: ComEdit");
		// The level-1 company with size 1,000 shows 1,000 of 1,000, each followed by the unit word
		// from the table.
		Assert.Contains("tf_CurrentCom/Child6/Child1 = \"" + Com("회사 가치 현재 ") + "1,000" + Com("만") + Com(" / 최대 ") + "1,000" + Com("만") + "\"", st_Screens[1]);
		Assert.Contains("tf_CurrentCom/Child5 = \"" + Com("회사 레벨 ") + "1\"", st_Screens[1]);
		// The upgrade prompt shows the cost 3,000 × level 1.
		Assert.Contains("3,000" + Com("만"), st_Screens[2]);
		Assert.Contains("/tx_Content = \"" + Com("업그레이드 완료!\r\n회사 레벨 ") + "2\"", st_Screens[3]);
		Assert.Contains("tf_CurrentCom/Child11/Child0 = \"" + Com("회사 설립") + "\"", st_Screens[4]);
		// One OnClickAreaRight from the starting area gives this area label, with Abyss after it.
		Assert.Contains("tf_CurrentCom/Child1 = \"[<color=#FEB030FF>" + Com("유럽") + "</color>] Abyss\"", st_Screens[5]);
		// Back from ComEdit lands in Main2.
		Assert.EndsWith("Main2", st_Out.Trim());

		Assert.Equal(2, (int)ComOf(user, 0)["it_ComLevel"]);
		Assert.Equal("Abyss", (string)ComOf(user, 1)["st_ComName"]);
		// 10,000 minus 3,000 for the upgrade and 3,000 for founding leaves 4,000.
		Assert.Equal(10000 - 3000 - 3000, State.Num(user.jo_Data, "lg_UserMoney"));
	}

	/// <summary>
	/// With 3,500 money and a level-6 company: an 18,000 upgrade is refused, a blank name and a
	/// nine-character Hangul name are refused, and "Abyss" is founded in the starting area.
	/// </summary>
	[Fact]
	public void J47_J48_FoundingAndUpgradeChecks()
	{
		using Game g = new Game();
		User user = Player(g, "Mammon", -1, 3500, Company(1, 0, "Hell Inc", 6, 6000));
		string st_Out = g.Run(Then(ToComEdit,
			// upgrade: 18,000 needed; then fame 5 is below level 7
			new[] { "call ComEditManager.OnClickFunction", "screen", "call PopupControl.Close" }, Slide,
			new[] { "call ComEditManager.OnClickFunction", "set ComEditManager.if_ComName.text  ", "call ComEditManager.OnClickComMake", "screen", "call PopupControl.Close",
				"set ComEditManager.if_ComName.text 마왕상사마왕상사마", "wait 1", "call ComEditManager.OnClickComMake", "screen", "call PopupControl.Close",
				"set ComEditManager.if_ComName.text Abyss", "call ComEditManager.OnClickComMake", "wait 1", "screen" }));
		// The dumps are: refused upgrade, blank name, long name, founded company.
		string[] st_Screens = st_Out.Split("scene: ComEdit");
		// The refusal shows the player's money, 3,500.
		Assert.Contains(Com("현재 가지고 있는 재산이 부족해요ㅜ\r\n내 재산 : ") + "3,500", st_Screens[1]);
		Assert.Contains("/tx_Content = \"" + Com("설립할 회사 이름을 입력해 주세요") + "\"", st_Screens[2]);
		Assert.Contains("/tx_Content = \"" + Com("설립할 회사 이름이 너무 길어요!\r\n최대 16글자까지 가능합니다") + "\"", st_Screens[3]);
		Assert.Contains("tf_CurrentCom/Child1 = \"[<color=#FEB030FF>" + Com("아시아") + "</color>] Abyss\"", st_Screens[4]);
		// 3,500 minus the 3,000 founding cost leaves 500.
		Assert.Equal(500, State.Num(user.jo_Data, "lg_UserMoney"));

		// money below 3,000; fame below the next level
		Put(g, user, "lg_UserMoney", 2999);
		// Fame 3 is lower than the level the company would upgrade to, which is 7.
		Put(g, user, "it_UserDevilkingFame", 3);
		// The upgrade cost drops to 1,000, under the 2,999 held, so the refusal below comes from
		// fame and not from money.
		lock (g.Server.State) ComOf(user, 0)["lg_ComUpgradeMoney"] = 1000;
		// Two slides pass both companies to the empty slot, where founding "Third" needs 3,000 but
		// only 2,999 is held.
		string st_Poor = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickFunction", "screen", "call PopupControl.Close" }, Slide, Slide,
			new[] { "call ComEditManager.OnClickFunction", "set ComEditManager.if_ComName.text Third", "call ComEditManager.OnClickComMake", "wait 1", "screen" }));
		Assert.Contains(Com("마왕 명성보다 높은 레벨의 회사로\r\n업그레이드 할 수 없어요\r\n내 명성 : ") + "3", st_Poor);
		Assert.Contains("/tx_Content = \"" + Com("회사 설립을 위한 돈이 부족합니다\r\n회사 설립 비용 3,000만") + "\"", st_Poor);
		// Both refusals leave the two companies unchanged.
		Assert.Equal(2, ((JArray)State.Get(user.jo_Data, "ja_ComList")).Count);

		// below CEO: no founding, no upgrade
		Put(g, user, "it_UserDevilkingRank", 3);
		// At rank 3 (below CEO) both the upgrade and the founding buttons only show a message
		// naming the rank.
		string st_Rank = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickFunction", "screen", "call PopupControl.Close" }, Slide, Slide,
			new[] { "call ComEditManager.OnClickFunction", "screen" }));
		Assert.Contains(Com("회사 업그레이드는 대표부터 가능해요!\r\n내 직급 : ") + Params.getUserDevilkingRank(3), st_Rank);
		Assert.Contains(Com("회사 설립은 대표부터 가능해요!\r\n내 직급 : ") + Params.getUserDevilkingRank(3), st_Rank);
	}

	/// <summary>
	/// A rank-5 player with 800 EXE and no money founds a first company; the level-up panel shows,
	/// the rank becomes -1 and tutorial 15 advances to 16.
	/// </summary>
	[Fact]
	public void J47_FoundingAtRankFiveWith800ExePromotesToCeo()
	{
		using Game g = new Game();
		// With no companies, ComEdit opens on the empty slot, so OnClickFunction founds a company
		// without any Slide.
		User user = Player(g, "Belial", 5, 0);
		Put(g, user, "it_UserDevilkingEXE", 800);
		Put(g, user, "it_UserTutorialWatch", 15);
		string st_Out = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickFunction", "set ComEditManager.if_ComName.text First", "call ComEditManager.OnClickComMake",
			"wait 1", "screen" }));
		// Dumps list shown panels as "[panel] path"; this one is the level-up panel.
		Assert.Contains("[panel] ComEditManager/go_LevelUp", st_Out);
		Assert.Contains("= \"" + Com("세계정복 개방!") + "\"", st_Out);
		Assert.Contains("= \"" + Com("마계석 ") + "50" + Com("개") + "\"", st_Out);
		Assert.Equal(-1, State.Num(user.jo_Data, "it_UserDevilkingRank"));
		Assert.Equal(16, State.Num(user.jo_Data, "it_UserTutorialWatch"));
		Assert.Equal("First", (string)ComOf(user, 0)["st_ComName"]);
	}

	/// <summary>
	/// Sells the level-16 company worth 5,000, then tries the level-1 company worth 0.
	/// </summary>
	[Fact]
	public void J49_SellACompanyForItsValueAndLeadership()
	{
		using Game g = new Game();
		// Money 100 plus the 5,000 value gives the 5,100 asserted below.
		User user = Player(g, "Baal", -1, 100, Company(1, 0, "Big", 16, 5000), Company(2, 1, "Small", 1, 0));
		string st_Out = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickComSell", "screen", "call PopupControl.OnClickAction", "wait 1", "screen", "call PopupControl.Close" },
			Slide, new[] { "call ComEditManager.OnClickComSell", "screen" }));
		// The dumps are: sale prompt with rewards, sale result, refusal for zero value.
		string[] st_Screens = st_Out.Split("scene: ComEdit");
		Assert.Contains(Com("만\r\n스킨 조각 : ") + "2" + Com("개 획득</color>\r\n회사를 매각하시겠습니까?"), st_Screens[1]);
		Assert.Contains(Com("리더십이 올랐습니다!\r\n리더십 : <color=#FEB030FF>") + "2", st_Screens[2]);
		Assert.Contains("/tx_Content = \"" + Com("회사 가치가 0인 회사는\r\n매각할 수 없습니다!") + "\"", st_Screens[3]);
		// The sold company at position 0 is gone, so ComOf returns null.
		Assert.Null(ComOf(user, 0));
		Assert.Equal(5100, State.Num(user.jo_Data, "lg_UserMoney"));
		Assert.Equal(2, State.Num(user.jo_Data, "it_UserSkinPiece"));
		Assert.Equal(2, State.Num(user.jo_Data, "it_UserLeaderShip"));
		// The sale raises leadership to 2, with 60 leadership EXE.
		Assert.Equal(60, State.Num(user.jo_Data, "it_UserLeaderShipExe"));
	}

	/// <summary>
	/// Selling the only company is refused. Below CEO, companies with sort -1 can be neither sold
	/// nor moved.
	/// </summary>
	[Fact]
	public void J49_J50_LastOrOthersCompanyIsNotSoldOrMoved()
	{
		using Game g = new Game();
		// One company only: the sale is refused before any prompt.
		User user = Player(g, "Astaroth", -1, 100, Company(1, 0, "Only", 1, 500));
		string st_Last = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickComSell", "screen" }));
		Assert.Contains("/tx_Content = \"" + Com("마지막 회사는 매각할 수 없습니다") + "\"", st_Last);

		// a company the devil king did not found (below CEO, his employer's)
		Put(g, user, "it_UserDevilkingRank", 3);
		// Two unnamed companies with sort -1. The list is replaced directly, so it_UserComCount
		// stays at 1 from Player.
		Put(g, user, "ja_ComList", new JArray(Company(1, 0, "", 1, 500, -1), Company(2, 1, "", 1, 500, -1)));
		string st_Other = g.Run(Then(ToComEdit, new[] { "screen", "call ComEditManager.OnClickComSell", "screen", "call PopupControl.Close",
			"call ComEditManager.OnClickUseComMove", "screen" }));
		// An empty company name is shown with this word from the PrepareToWork table.
		Assert.Contains("] " + Work("박봉기업") + "\"", st_Other);
		Assert.Contains(Com("마왕이 설립한 회사만 매각 가능해요"), st_Other);
		Assert.Contains(Com("마왕이 설립한 회사만\r\n회사 이전이 가능해요"), st_Other);
		// Neither refusal touched the list.
		Assert.Equal(2, ((JArray)State.Get(user.jo_Data, "ja_ComList")).Count);
	}

	/// <summary>
	/// Moves a company: with no area picked it asks for a region, two steps right lead to area 2,
	/// and a second use finds no move items left.
	/// </summary>
	[Fact]
	public void J50_MoveACompanyToAnotherRegion()
	{
		using Game g = new Game();
		User user = Player(g, "Lilith", -1, 100, Company(1, 0, "Hell Inc", 1, 0));
		// One company-move item in the shop counts.
		lock (g.Server.State) State.SetShopCount(user.jo_Data, (int)Params.ShopSort.ComMove, 1);
		string st_Out = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickUseComMove", "call ComEditManager.OnClickComMove", "screen", "call PopupControl.Close",
			"call ComEditManager.OnClickAreaRight", "call ComEditManager.OnClickAreaRight", "call ComEditManager.OnClickComMove", "wait 1", "screen",
			"call ComEditManager.OnClickUseComMove", "screen" }));
		// The dumps are: no region picked, moved company, out of items.
		string[] st_Screens = st_Out.Split("scene: ComEdit");
		Assert.Contains("/tx_Content = \"" + Com("새로운 지역을 선택해주세요") + "\"", st_Screens[1]);
		Assert.Contains("tf_CurrentCom/Child1 = \"[<color=#FEB030FF>" + Com("아프리카") + "</color>] Hell Inc\"", st_Screens[2]);
		// The single move item is spent, so the count shown is 0.
		Assert.Contains("ComEditManager/tx_ComMoveCount = \"0\"", st_Screens[2]);
		Assert.Contains(Com("회사 이전 아이템이 부족합니다\r\n상점으로 이동하시겠습니까?"), st_Screens[3]);
		Assert.Equal(2, (int)ComOf(user, 0)["it_ComArea"]);
		Assert.Equal(0, State.ShopCount(user.jo_Data, (int)Params.ShopSort.ComMove));
	}

	/// <summary>
	/// Boosts the first company in ComEdit, fails on the second with no boosts left, then boosts
	/// again from PrepareToWork.
	/// </summary>
	[Fact]
	public void J51_BoostACompanyInComEditAndPrepareToWork()
	{
		using Game g = new Game();
		User user = Player(g, "Asmodeus", -1, 100, Company(1, 0, "Hell Inc", 1, 0), Company(2, 1, "Abyss", 1, 0));
		lock (g.Server.State) State.SetShopCount(user.jo_Data, (int)Params.ShopSort.ComBoost, 1);
		// Boost the first company, then slide and try the second with the count now 0.
		string st_Com = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickUseComBoost", "call PopupControl.OnClickAction", "call PopupControl.Close", "wait 1", "screen" },
			Slide, new[] { "call ComEditManager.OnClickUseComBoost", "screen" }));
		// A running boost shows a remaining time starting with "00:".
		Assert.Contains("tf_CurrentCom/Child4/Child0 = \"" + Com("남은 시간\r\n") + "00:", st_Com);
		Assert.Contains("ComEditManager/tx_ComBoostCount = \"0\"", st_Com);
		Assert.Contains(Com("회사 부스터가 부족합니다\r\n상점으로 이동하시겠습니까?"), st_Com);
		// The boost time is stamped on the company.
		Assert.NotEqual("", (string)ComOf(user, 0)["dt_ComBoostTime"]);

		lock (g.Server.State)
		{
			State.SetShopCount(user.jo_Data, (int)Params.ShopSort.ComBoost, 2);
			// Clearing the time makes the first company boostable again for the PrepareToWork run.
			ComOf(user, 0)["dt_ComBoostTime"] = "";
		}
		string st_Work = g.Run(Then(ToPrepareToWork, new[] { "call PrepareToWorkManager.OnClickUseComBoost", "call PopupControl.OnClickAction", "wait 1", "screen" }));
		Assert.Contains("PrepareToWorkManager/bt_ComBoost/Child1 = \"" + Work("<size=35>부스터 사용</size>\r\n<color=#b6ff00>남은 시간\r\n") + "00:", st_Work);
		// Two boosts minus the one used leaves 1 on the button.
		Assert.Contains("PrepareToWorkManager/bt_ComBoost/Child0/Child0 = \"1\"", st_Work);
	}

	/// <summary>
	/// Incentive by watching an ad, the wait after it, a time-machine ticket, then no ticket.
	/// </summary>
	[Fact]
	public void J52_IncentiveByAdTicketAndAdFreePass()
	{
		using Game g = new Game();
		// The level-1 company pays 100, so each incentive adds 100 to money and 100 to company
		// value.
		User user = Player(g, "Belphegor", -1, 100, Company(1, 0, "Hell Inc", 1, 0));
		lock (g.Server.State) State.SetShopCount(user.jo_Data, (int)Params.ShopSort.TimeMachineTicket, 1);
		// OnClickAction watches the ad; three seconds pass before the result dump.
		string st_Ad = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickInsentive", "screen", "call PopupControl.OnClickAction", "call PopupControl.Close", "wait 3", "screen" }));
		string[] st_Screens = st_Ad.Split("scene: ComEdit");
		Assert.Contains("/tx_Content = \"" + Com("광고를 보고 인센티브를 받을까요?\r\n<size=25>(마왕의 회사일 때만 회사 가치가 올라요)</size>") + "\"", st_Screens[1]);
		Assert.Contains(Com("인센티브 ") + "100" + Com("만\r\n회사 가치 ") + "100" + Com("만\r\n택시 이용권 ") + "1" + Com("개 획득!"), st_Screens[2]);
		// 100 held plus 100 incentive makes 200.
		Assert.Equal(200, State.Num(user.jo_Data, "lg_UserMoney"));
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserTaxiTicket"));

		// the next one waits 30 minutes: the button does nothing; the ad-free pass goes to the server, which says not yet
		Put(g, user, "dt_UserADFreeFinishTime", DateTime.UtcNow.AddDays(1).ToString(State.st_DateFormat));
		// While the wait runs, the incentive slot shows a remaining time and the click is answered
		// with a not-yet message.
		string st_Wait = g.Run(Then(ToComEdit, new[] { "screen", "call ComEditManager.OnClickInsentive", "wait 1", "screen" }));
		Assert.Contains("tf_CurrentCom/Child12/Child0 = \"" + Com("남은 시간\r\n") + "00:", st_Wait);
		Assert.Contains(Com("아직 인센티브를 받을 수 있는\r\n시간이 아니에요"), st_Wait);

		// a time-machine ticket, then none left
		Put(g, user, "dt_UserADFreeFinishTime", "");
		// An old refresh time puts the company past its wait again.
		lock (g.Server.State) ComOf(user, 0)["dt_ComRefreshTime"] = "2025-01-01 00:00:00";
		// OnClickAction2 pays with a time-machine ticket instead of an ad.
		string st_Ticket = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickInsentive", "call PopupControl.OnClickAction2", "call PopupControl.Close", "wait 1", "screen",
			"call PopupControl.Close" }));
		// The second incentive raises the company value from 100 to 200.
		Assert.Contains(Com("인센티브 ") + "100" + Com("만\r\n회사 가치 ") + "200", st_Ticket);
		Assert.Equal(0, State.ShopCount(user.jo_Data, (int)Params.ShopSort.TimeMachineTicket));
		// The wait is reset again, but no ticket is left, so the shop prompt appears.
		lock (g.Server.State) ComOf(user, 0)["dt_ComRefreshTime"] = "2025-01-01 00:00:00";
		string st_None = g.Run(Then(ToComEdit, new[] { "call ComEditManager.OnClickInsentive", "call PopupControl.OnClickAction2", "wait 1", "screen" }));
		Assert.Contains(Com("타임머신 티켓이 부족해요\r\n상점으로 이동하시겠습니까?"), st_None);
		// Two incentives were granted, one by ad and one by ticket.
		Assert.Equal(2, State.Num(user.jo_Data, "it_UserDailyMissionInsentive"));
	}

	/// <summary>
	/// A dragon in the company shortens the incentive wait, so a refresh made 27 minutes ago is
	/// already enough.
	/// </summary>
	[Fact]
	public void J52_DragonShortensTheWaitAndSpendsACharge()
	{
		using Game g = new Game();
		JObject jo_Com = Company(1, 0, "Hell Inc", 1, 0);
		// The slot holds it_UserChrIdx 7, which matches the Chr entry below.
		jo_Com["it_ComChr1"] = 7;
		// UTC now minus 27 minutes, in the format the state uses. The message below shows 4
		// minutes off, leaving 26 of the 30-minute wait, which the 27 minutes passed cover.
		jo_Com["dt_ComRefreshTime"] = DateTime.UtcNow.AddMinutes(-27).ToString(State.st_DateFormat);
		User user = Player(g, "Leviathan", -1, 100, jo_Com);
		Put(g, user, "ja_UserChrList", new JArray(Chr(7, (int)Params.ChrSort.Dragon, 4)));
		string st_Out = g.Run(Then(ToComEdit, new[] { "screen", "call ComEditManager.OnClickInsentive", "call PopupControl.OnClickAction", "call PopupControl.Close", "wait 3", "screen" }));
		Assert.Contains(Com("인센티브 대기 시간 -{0}분").Replace("{0}", "4"), st_Out);
		Assert.Contains(Com("<size=40>인센티브를 받았습니다~!</size>"), st_Out);
		// Using the dragon spends one of its two buff charges.
		Assert.Equal(1, (int)((JArray)State.Get(user.jo_Data, "ja_UserChrList"))[0]["it_UserChrBuffCount"]);
	}

	/// <summary>
	/// Assigns Dragon, dismisses it for severance, then moves Dracula from the first company to the
	/// second; severance above the player's money is refused.
	/// </summary>
	[Fact]
	public void J53_AssignAndDismissACharacter()
	{
		using Game g = new Game();
		User user = Player(g, "Beelzebub", -1, 100, Company(1, 0, "Hell Inc", 1, 1000), Company(2, 1, "Abyss", 1, 0));
		// Two owned characters: Dragon with id 7 at level 4, Dracula with id 8 at level 1.
		Put(g, user, "ja_UserChrList", new JArray(Chr(7, (int)Params.ChrSort.Dragon, 4), Chr(8, (int)Params.ChrSort.Dracula, 1)));
		// The ChrSelect and ComChrSet arguments are passed through as written. The same two calls
		// on a filled slot ask for severance instead of assigning.
		string st_Out = g.Run(Then(ToComEdit, new[] { "call ComEditManager.ChrSelect 1", "call ComEditManager.ComChrSet 5", "wait 1", "screen",
			"call ComEditManager.ChrSelect 1", "call ComEditManager.ComChrSet 5", "screen", "call PopupControl.OnClickAction", "call PopupControl.Close", "wait 1", "screen",
			"call ComEditManager.ChrSelect 2", "call ComEditManager.ComChrSet 0", "wait 1" }, Slide, new[] { "call ComEditManager.ChrSelect 2", "call ComEditManager.ComChrSet 0",
			"wait 1", "screen" }));
		// The dumps are: Dragon assigned, severance prompt, slot emptied, Dracula in the second
		// company.
		string[] st_Screens = st_Out.Split("scene: ComEdit");
		Assert.Contains("tf_CurrentCom/Child2/Child2 = \"" + Params.getChrName(Params.ChrSort.Dragon) + "\"", st_Screens[1]);
		// Dismissing Dragon from this level-1 company costs 30.
		Assert.Contains(Com("마왕군에게 퇴직금을 주어야 해요~!\r\n퇴직금 ") + "30" + Com("만"), st_Screens[2]);
		Assert.Contains("tf_CurrentCom/Child2/Child2 = \"" + Com("마왕군\r\n\r\n선택 전") + "\"", st_Screens[3]);
		Assert.Contains("tf_CurrentCom/Child3/Child2 = \"" + Params.getChrName(Params.ChrSort.Dracula) + "\"", st_Screens[4]);
		// Dracula moved from the first company to the second
		Assert.Equal(-1, (int)ComOf(user, 0)["it_ComChr1"]);
		Assert.Equal(-1, (int)ComOf(user, 0)["it_ComChr2"]);
		Assert.Equal(8, (int)ComOf(user, 1)["it_ComChr2"]);
		// 100 minus 30 severance leaves 70; Dracula's move cost nothing.
		Assert.Equal(70, State.Num(user.jo_Data, "lg_UserMoney"));

		// severance above the money: refused on the client
		JObject jo_Rich = Company(1, 0, "Hell Inc", 10, 10000);
		jo_Rich["it_ComChr1"] = 7;
		Put(g, user, "ja_ComList", new JArray(jo_Rich));
		string st_Poor = g.Run(Then(ToComEdit, new[] { "call ComEditManager.ChrSelect 1", "call ComEditManager.ComChrSet 5", "screen" }));
		// The refusal shows the 70 held; the slot keeps id 7.
		Assert.Contains(Com("마왕군에게 퇴직금을 줄\r\n재산이 부족하네요...\r\n현재 재산 ") + "70", st_Poor);
		Assert.Equal(7, (int)ComOf(user, 0)["it_ComChr1"]);
	}

	/// <summary>
	/// Starts a drag, moves the company list content 100 to the left, ends the drag and waits two
	/// seconds, so PrepareToWork settles on the next company.
	/// </summary>
	static readonly string[] SwipeToNext = { "call MyScrollRect.OnBeginDrag null", "set PrepareToWorkManager.tf_ComListContent.localPosition -100,0,0",
		"call MyScrollRect.OnDrag null", "call MyScrollRect.OnEndDrag null", "wait 2" };

	/// <summary>
	/// Picks the second company, switches mode and level, views the runners, goes to work, and
	/// later reopens on that company.
	/// </summary>
	[Fact]
	public void J54_PickCompanyModeLevelAndRunnerThenGoToWork()
	{
		using Game g = new Game();
		// Company 2 at position 1 with Dragon (id 7) in its first slot.
		JObject jo_Com = Company(2, 1, "Abyss", 1, 0);
		jo_Com["it_ComChr1"] = 7;
		User user = Player(g, "Azazel", -1, 100, Company(1, 0, "Hell Inc", 1, 1000), jo_Com);
		Put(g, user, "ja_UserChrList", new JArray(Chr(7, (int)Params.ChrSort.Dragon, 4)));
		string st_Out = g.Run(Then(ToPrepareToWork, new[] { "screen" }, SwipeToNext, new[] { "call PrepareToWorkManager.OnClickModeChange",
			"call PrepareToWorkManager.OnClickLevelChange", "screen", "call PrepareToWorkManager.OnClickCom", "wait 1", "screen",
			"call PrepareToWorkManager.OnClickChrSelect 1", "wait 2", "scene" }));
		string[] st_Screens = st_Out.Split("scene: PrepareToWork");
		// The first company (value 1,000) shows stage level 84.
		Assert.Contains("PrepareToWorkManager/tx_StageLevel = \"" + Work("스테이지 레벨 ") + "84\"", st_Screens[1]);
		// the second company (value 0: level 42), hard mode (×1.5) at 60 %: 90만 and level 22
		Assert.Contains("PrepareToWorkManager/tx_StageLevel = \"" + Work("스테이지 레벨 ") + "22\"", st_Screens[2]);
		// The pay of 100 × 1.5 × 0.6 gives the 90 shown.
		Assert.Contains("PrepareToWorkManager/tf_ComList_1/Child5/Child0 = \"90" + Work("만") + "\"", st_Screens[2]);
		Assert.Contains("PrepareToWorkManager/tf_ChrList_1/Child1 = \"" + Params.getChrName(Params.ChrSort.Dragon) + "\"", st_Screens[3]);
		Assert.EndsWith("GoToWork", st_Out.Trim());
		// Going to work adds fatigue.
		Assert.True(State.Num(user.jo_Data, "it_UserFatigue") > 0);

		// the next visit opens on the company of the last run
		string st_Back = g.Run(Then(ToPrepareToWork, new[] { "screen" }));
		// Stage level 42 is the second company's level at its starting settings.
		Assert.Contains("PrepareToWorkManager/tx_StageLevel = \"" + Work("스테이지 레벨 ") + "42\"", st_Back);
	}

	/// <summary>
	/// Below CEO, the story company's run starts directly. As CEO: too tired, go-to-work asks for a
	/// runner, and a full weapon list asks before starting.
	/// </summary>
	[Fact]
	public void J54_GoToWorkChecks()
	{
		using Game g = new Game();
		// NewPlayer without Player, so no companies or money are set here.
		User user = g.NewPlayer("Paimon");
		Put(g, user, "it_UserDevilkingRank", 2);
		Put(g, user, "it_UserTutorialWatch", 20);
		// below CEO: the story company's run
		string st_Npc = g.Run(Then(ToPrepareToWork, new[] { "screen", "call PrepareToWorkManager.OnClickGoToWork 0", "wait 2", "scene" }));
		// Below CEO, the stage label shows the story company's name word.
		Assert.Contains("PrepareToWorkManager/tx_StageLevel = \"" + Work("돔페리뇽의 회사") + "\"", st_Npc);
		Assert.EndsWith("GoToWork", st_Npc.Trim());

		// too tired; 20 weapons ask first; the CEO's own go-to-work button always asks for a runner
		Put(g, user, "it_UserDevilkingRank", -1);
		Put(g, user, "ja_ComList", new JArray(Company(1, 0, "Hell Inc", 1, 0)));
		// Fatigue 95 is stamped with the current time.
		Put(g, user, "it_UserFatigue", 95);
		Put(g, user, "dt_UserFatigueTime", State.Now());
		// Twenty weapon entries with it_WeaponSelect -2 fill the weapon list.
		Put(g, user, "ja_WeaponList", new JArray(Enumerable.Range(0, 20).Select(i => JObject.FromObject(new { it_WeaponIdx = i, it_WeaponRank = 0, it_WeaponLevel = 0,
			it_WeaponStatOrder = 0, it_WeaponFury = 0, it_WeaponLucky = 0, it_WeaponStrength = 0, it_WeaponPower = 0, it_WeaponSelect = -2 }))));
		string st_Tired = g.Run(Then(ToPrepareToWork, new[] { "call PrepareToWorkManager.OnClickCom", "call PrepareToWorkManager.OnClickChrSelect 0", "screen" }));
		// At fatigue 95 the runner pick is refused.
		Assert.Contains(Work("마왕의 피로도가 최대치에요\r\n피로도는 메인화면에서 확인 가능합니다"), st_Tired);
		Put(g, user, "it_UserFatigue", 0);
		// With fatigue 0: the go-to-work button asks for a runner, and the runner pick warns about
		// the full weapon list; accepting it goes to work.
		string st_Full = g.Run(Then(ToPrepareToWork, new[] { "call PrepareToWorkManager.OnClickGoToWork 0", "screen", "call PopupControl.OnClickAction",
			"call PopupControl.Close", "call PrepareToWorkManager.OnClickCom", "call PrepareToWorkManager.OnClickChrSelect 0", "screen", "call PopupControl.OnClickAction", "wait 2", "scene" }));
		Assert.Contains(Work("출근 할 마왕군을\r\n선택하세요!"), st_Full);
		Assert.Contains(Work("무기의 수가 최대치에요!\r\n새로운 무기를 얻을 수 없습니다\r\n출근하시겠습니까?"), st_Full);
		Assert.EndsWith("GoToWork", st_Full.Trim());
	}

	/// <summary>
	/// A taxi ride works the level-2 company for 120 seconds; closing early is refused, and a
	/// second ride finds no ticket.
	/// </summary>
	[Fact]
	public void J55_TaxiRideWorksTheCompanyIn120Seconds()
	{
		using Game g = new Game();
		User user = Player(g, "Moloch", -1, 100, Company(1, 0, "Hell Inc", 2, 0));
		Put(g, user, "it_UserTaxiTicket", 1);
		string st_Out = g.Run(Then(ToPrepareToWork, new[] { "call PrepareToWorkManager.OnClickCom", "call PrepareToWorkManager.OnClickTaxi", "wait 1", "screen",
			"call PrepareToWorkManager.OnClickTaxiClose", "screen", "call PopupControl.OnClickClose", "call PopupControl.Close", "wait 120", "screen", "call PrepareToWorkManager.OnClickTaxiClose",
			"call PrepareToWorkManager.OnClickTaxi", "screen", "call PopupControl.OnClickAction", "wait 1", "scene" }));
		// The dumps are: riding, early close refused, ride done, no ticket.
		string[] st_Screens = st_Out.Split("scene: PrepareToWork");
		Assert.Contains("tf_Taxi/Child2 = \"Hell Inc" + Work("\r\n회사 출근 중") + "\"", st_Screens[1]);
		// The ride shows fatigue 5 of 100.
		Assert.Contains("tf_Taxi/Child5/Child1 = \"" + Work("피로도 ") + "5/100\"", st_Screens[1]);
		Assert.Contains(Work("택시를 타고 출근 중입니다"), st_Screens[2]);
		Assert.Contains("tf_Taxi/Child3/Child0 = \"Hell Inc" + Work(" 출근 완료!") + "\"", st_Screens[3]);
		// Pay 100 × level 2 = 200 earned, and no items.
		Assert.Contains("tf_Taxi/Child3/Child1 = \"" + Work("재산 +") + "200" + Work("만") + Work("\r\n획득 아이템 없음") + "\"", st_Screens[3]);
		Assert.Contains(Work("택시 이용권이 부족해요!"), st_Screens[4]);
		// Accepting the no-ticket prompt leaves PrepareToWork for ComEdit.
		Assert.EndsWith("ComEdit", st_Out.Trim());
		// 100 plus 200 makes 300, and the one ticket is spent.
		Assert.Equal(300, State.Num(user.jo_Data, "lg_UserMoney"));
		Assert.Equal(0, State.Num(user.jo_Data, "it_UserTaxiTicket"));
	}

	/// <summary>
	/// At fatigue 98 the taxi is refused; no taxi panel is shown and no ticket is spent.
	/// </summary>
	[Fact]
	public void J55_TaxiRefusedWhenTooTired()
	{
		using Game g = new Game();
		User user = Player(g, "Mephisto", -1, 100, Company(1, 0, "Hell Inc", 1, 0));
		Put(g, user, "it_UserTaxiTicket", 2);
		Put(g, user, "it_UserFatigue", 98);
		Put(g, user, "dt_UserFatigueTime", State.Now());
		string st_Out = g.Run(Then(ToPrepareToWork, new[] { "call PrepareToWorkManager.OnClickCom", "call PrepareToWorkManager.OnClickTaxi", "wait 1", "screen" }));
		Assert.Contains(Work("마왕은 너무 피곤합니다\r\n더 달릴 수가 없습니다\r\n상점으로 이동할까요?"), st_Out);
		Assert.DoesNotContain("tf_Taxi/Child2", st_Out);
		// Both tickets remain.
		Assert.Equal(2, State.Num(user.jo_Data, "it_UserTaxiTicket"));
	}
}
