// Jobs J66-J77 (shared/jobs.md): the Profile, RuleTheWorld and Friend scenes from the player's start,
// two or three players on one server stand-in (each with its own data folder).
using System;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Drives a scripted game client through the profile, world-conquest investment and friend scenes
/// against one in-process server, then checks both the printed screen dumps and each player's JSON
/// data on the server. Player gives each player a fresh device folder and seeds their money and
/// rank under the server state's lock. As points the Game at one of those folders and runs a guest
/// login followed by the given steps, so several players can take turns on the same Game. Then
/// flattens loose steps and step arrays into one script. Most tests split a run's output on a
/// "scene: X" marker and read element n as the n-th dump taken in that scene, so the order of
/// "screen" steps fixes which index each assertion reads.
/// </summary>
public class SocialJobTests
{
	/// <summary>
	/// Each argument that is a string becomes a one-element array and each string[] is taken as it
	/// is, in order; any other argument type throws an InvalidCastException. For example, Then("a",
	/// new[] { "b", "c" }) gives { "a", "b", "c" }.
	/// </summary>
	static string[] Then(params object[] parts)
	{
		return parts.SelectMany(p => p is string ? new[] { (string)p } : (string[])p).ToArray();
	}

	/// <summary>
	/// As puts this guest login in front of every script, so each run starts from the loading
	/// screen and no script passed to As may log in again.
	/// </summary>
	static readonly string[] Login = { "call LoadingManager.OnClickLoginGuest", "wait 1" };

	/// <summary>
	/// Loads the named scene from the main menu and adds a one-unit wait, so the steps that follow
	/// run in the loaded scene.
	/// </summary>
	static string[] Open(string st_Scene) { return new[] { "call MainManager.OnClickSceneLoad " + st_Scene, "wait 1" }; }

	/// <summary>
	/// Turns each CRLF into a backslash followed by n, which is how the dumps print multi-line
	/// text; a lone "\n" is left unchanged. For example, "a\r\nb" becomes a, backslash, n, b.
	/// </summary>
	static string Text(string st) { return st.Replace("\r\n", "\\n"); }

	// A player signed up on a device of their own; a CEO (rank -1) with money unless told otherwise.
	static User Player(Game g, string st_Name, out string st_Device, long lg_Money = 2000, bool bl_Ceo = true)
	{
		// A new device is created first, so the DataDir read next is this player's own folder; the
		// caller keeps it and hands it back to As.
		g.NewDevice();
		st_Device = g.DataDir;
		User user = g.NewPlayer(st_Name);
		// Writes to the shared server state are made under its lock, as every test here does.
		lock (g.Server.State)
		{
			State.Put(user.jo_Data, "lg_UserMoney", lg_Money);
			if (bl_Ceo) State.Put(user.jo_Data, "it_UserDevilkingRank", -1);
		}
		return user;
	}

	static string As(Game g, string st_Device, params object[] parts)
	{
		// DataDir stays set after the run, so a later g.Run call without As goes on using this
		// device.
		g.DataDir = st_Device;
		return g.Run(Then(Login, Then(parts)));
	}

	#region Profile
	/// <summary>
	/// Seeds usable skill 2 and a pending medal notice, picks skill 1 and then skill 2 with a dump
	/// after each, opens the rank, info, leadership and fame views for a third dump, and goes back;
	/// the final "scene" step prints the scene reached, which must be Main2.
	/// </summary>
	[Fact]
	public void J66_J69_SkillChoiceAndProfileDetails()
	{
		using Game g = new Game();
		User user = Player(g, "Lucifer", out string a);
		lock (g.Server.State)
		{
			State.Put(user.jo_Data, "it_UserDevilkingUsableSkillIdx", 2);
			State.Put(user.jo_Data, "st_NotifDevilkingMedalIdxList", "13");
		}
		string st_Out = As(g, a, Open("Profile"), "call ProfileManager.OnClickDevilkingSkill 1", "wait 1", "screen",
			"call ProfileManager.OnClickDevilkingSkill 2", "wait 1", "screen",
			"call ProfileManager.OnClickRank", "call ProfileManager.OnClickInfo", "call ProfileManager.OnClickLeaderShip", "call ProfileManager.OnClickFame", "screen",
			"call ProfileManager.OnClickBack", "wait 1", "scene");
		// Elements 1 to 3 are the three dumps in order; element 0 is everything before the first
		// one.
		string[] st_Screen = st_Out.Split("scene: Profile");
		Assert.Contains("ProfileManager/tx_SkillContent = \"" + Text(Params.getDevilkingSkillContent(1)) + "\"", st_Screen[1]);
		Assert.Contains("ProfileManager/tx_SkillContent = \"" + Text(Params.getDevilkingSkillContent(2)) + "\"", st_Screen[2]);
		Assert.Contains("[panel] ProfileManager/go_Rank", st_Screen[3]);
		Assert.Contains("[panel] ProfileManager/go_Info", st_Screen[3]);
		Assert.Contains("[panel] ProfileManager/go_LeaderShip", st_Screen[3]);
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"명성 설명\"", st_Screen[3]);
		Assert.EndsWith("Main2", st_Out.Trim());
		// Skill 2 was chosen last, so it is the value the server ends up storing.
		Assert.Equal(2, State.Num(user.jo_Data, "it_UserDevilkingUseSkillIdx"));
		// the medal notice shown on Profile is cleared on the server
		Assert.Equal("", (string)State.Get(user.jo_Data, "st_NotifDevilkingMedalIdxList"));
	}

	/// <summary>
	/// With 35 company runs, achievement 13 can be claimed but 15 cannot. Clicking row 13 claims it
	/// once, so the first dump shows the reward popup; the later calls for 13 and 15 both fail, and
	/// the second dump shows the refusal popup.
	/// </summary>
	[Fact]
	public void J67_AchievementRewardOnceAndOnlyWhenReached()
	{
		using Game g = new Game();
		User user = Player(g, "Mammon", out string a, 500);
		lock (g.Server.State) State.Put(user.jo_Data, "it_UserComRunCount", 35);
		string st_Out = As(g, a, Open("Profile"), "call ProfileManager.OnClickAchieve", "wait 1",
			"click ProfileManager/go_Achieve/tf_Content/Child13/Child3", "wait 1", "screen", "call PopupControl.Close", "wait 1",
			"call ProfileManager.OnClickAchieveReward 13", "wait 1", "call ProfileManager.OnClickAchieveReward 15", "wait 1", "screen");
		string[] st_Screen = st_Out.Split("scene: Profile");
		Assert.Contains("UI/Popup(Clone)/tx_Content = \"보상\\n100 만\"", st_Screen[1]);
		// (the rows are drawn again in their moved order, so the claimed one is found by its text)
		Assert.Contains("/Child3/Child0 = \"보상 완료\"", st_Screen[1]);
		// claiming again pays nothing; an unreached one (50 runs) is refused
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"업적 부족\"", st_Screen[2]);
		// Only the one successful claim is recorded, and only its 100 is paid, so the money goes
		// from 500 to 600.
		Assert.Equal("13", (string)State.Get(user.jo_Data, "st_UserAchieveList"));
		Assert.Equal(600, State.Num(user.jo_Data, "lg_UserMoney"));
	}

	/// <summary>
	/// Starts at zero money so each credit can be read directly, then claims achievement 50
	/// followed by 23, with one dump after each reward popup.
	/// </summary>
	[Fact]
	public void J67_RewardsOfEachKindAreGranted()
	{
		using Game g = new Game();
		User user = Player(g, "Belphegor", out string a, 0);
		lock (g.Server.State)
		{
			State.Put(user.jo_Data, "it_UserQuizCount", 10);       // 50: 20 devil gold and 100 money
			State.Put(user.jo_Data, "it_UserDevilkingFame", 5);    // 23: three of shop item 6
		}
		string st_Out = As(g, a, Open("Profile"), "call ProfileManager.OnClickAchieveReward 50", "wait 1", "screen", "call PopupControl.Close", "wait 1",
			"call ProfileManager.OnClickAchieveReward 23", "wait 1", "screen");
		string[] st_Screen = st_Out.Split("scene: Profile");
		Assert.Contains("tx_Content = \"보상\\n100 만\\n마계석20개\"", st_Screen[1]);
		Assert.Contains("tx_Content = \"보상\\n" + Params.getShopName((Params.ShopSort)6) + " 3개\"", st_Screen[2]);
		// Achievement 50 credits 20 devil gold; achievement 23 adds three of shop item 6, counted
		// with ShopCount.
		Assert.Equal(20, State.Num(user.jo_Data, "it_UserDevilGold"));
		Assert.Equal(3, State.ShopCount(user.jo_Data, 6));
		// Claims are recorded in the order they are made and joined with commas.
		Assert.Equal("50,23", (string)State.Get(user.jo_Data, "st_UserAchieveList"));
	}

	/// <summary>
	/// The first player signs up through the Google Play sign-in path rather than through Player,
	/// and is then found on the server by the name entered. Syncing lists each claimed achievement
	/// as completed. A guest made with Player instead gets a popup, no sync lines, and is sent back
	/// to the Loading scene after confirming.
	/// </summary>
	[Fact]
	public void J68_AchievementsSyncToPlayGamesOnlyWhenSignedIn()
	{
		using Game g = new Game();
		g.Run("call LoadingManager.OnClickAgree", "wait 1", "call LoadingManager.OnClickGPGSLogin", "wait 2", "set LoadingManager.tx_DevilkingName.text Astaroth",
			"call LoadingManager.OnClickDuplicateCheck", "wait 1", "call LoadingManager.OnClickDevilkingNameSet", "wait 1", "call IntroManager.OnClickIntroSkip", "wait 1");
		User user = g.Server.State.ByName("Astaroth");
		lock (g.Server.State) State.Put(user.jo_Data, "st_UserAchieveList", "13,14");
		// Run is called directly rather than through As, so no guest login is put in front and the
		// signed-in device stays in use.
		string st_Out = g.Run(Then("wait 3", Open("Profile"), "call ProfileManager.OnClickAchieveGooglePlay", "wait 1"));
		Assert.Contains("[achievements] achievement_13 completed, achievement_14 completed", st_Out);

		// Player calls NewDevice, so the guest gets its own folder, separate from the signed-in
		// device.
		User guest = Player(g, "Paimon", out string b);
		string st_Guest = As(g, b, Open("Profile"), "call ProfileManager.OnClickAchieveGooglePlay", "wait 1", "screen", "call PopupControl.OnClickAction", "wait 1", "scene");
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"구글 플레이\"", st_Guest);
		Assert.DoesNotContain("[achievements]", st_Guest);
		Assert.EndsWith("Loading", st_Guest.Trim());
	}
	#endregion

	#region RuleTheWorld
	/// <summary>
	/// Opens the investment view, confirms the investment at the share currently selected, and
	/// waits four units.
	/// </summary>
	static readonly string[] Invest = { "call RuleTheWorldManager.OnClickApproval", "call RuleTheWorldManager.OnClickApprovalAdd", "wait 4" };

	[Fact]
	public void J70_InvestInTwoRegionsAsCeoOnly()
	{
		using Game g = new Game();
		User user = Player(g, "Baal", out string a);
		// Asia at 50 % (1000): 500 experience of 100, then 200 → two fame levels; the Middle East at 10 % of the rest
		string st_Out = As(g, a, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 0", "wait 1", "call RuleTheWorldManager.OnClickApprovalChange",
			"call RuleTheWorldManager.OnClickApprovalChange", Invest, "call RuleTheWorldAreaControl.AddFame", "wait 2", "screen",
			"call RuleTheWorldAreaControl.OnClickLevelUpConfirm", "call RuleTheWorldAreaControl.Finish", "call RuleTheWorldAreaControl.CloseResult",
			"call RuleTheWorldManager.OnClickAreaClose", "wait 1", "call RuleTheWorldManager.OnClickArea 3", "wait 1", Invest, "screen");
		string[] st_Screen = st_Out.Split("scene: RuleTheWorld");
		Assert.Contains("ruleTheWorldAreaControl/tx_ApprovalMoney = \"투자 금액 1,000만\"", st_Screen[1]);
		Assert.Contains("ruleTheWorldAreaControl/tx_UserDevilkingFame = \"마왕 명성 2\"", st_Screen[1]);
		Assert.Contains("RuleTheWorldManager/tx_AreaPosition = \"1위\"", st_Screen[1]);
		Assert.Contains("RuleTheWorldManager/tx_AllPosition = \"세계정복률 <size=60>1위</size>\"", st_Screen[1]);
		Assert.Contains("ruleTheWorldAreaControl/tx_ApprovalMoney = \"투자 금액 100만\"", st_Screen[2]);
		Assert.Contains("ruleTheWorldAreaControl/tx_NewPosition = \"중동 점유율 증가\\n100.0%\"", st_Screen[2]);
		// 2000 minus 1000 for Asia minus 100 for the Middle East leaves 900; each of the two
		// investments adds one to the count.
		Assert.Equal(900, State.Num(user.jo_Data, "lg_UserMoney"));
		Assert.Equal(2, State.Num(user.jo_Data, "it_UserDevilkingFame"));
		Assert.Equal(2, State.Num(user.jo_Data, "it_UserRuleTheWorldCount"));
		Assert.Equal(20, State.Num(user.jo_Data, "it_UserDevilGold"));

		// before becoming CEO the region shows the rank panel, and the server refuses an investment
		User clerk = Player(g, "Agares", out string b, 1000, false);
		// The clerk was made with bl_Ceo false, so no rank was written; the first dump shows the
		// rank panel and the second shows the refusal text.
		string st_Clerk = As(g, b, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 0", "wait 1", "screen",
			"call RuleTheWorldManager.OnClickApprovalAdd", "wait 1", "screen");
		string[] st_ClerkScreen = st_Clerk.Split("scene: RuleTheWorld");
		Assert.Contains("[panel] RuleTheWorldManager/go_Rank", st_ClerkScreen[1]);
		Assert.Contains("UI/Popup(Clone)/tx_Content = \"" + Text("대표가 되기 전에는\r\n투자하실 수 없습니다") + "\"", st_ClerkScreen[2]);
		// The refused investment leaves the clerk's 1000 untouched.
		Assert.Equal(1000, State.Num(clerk.jo_Data, "lg_UserMoney"));
	}

	/// <summary>
	/// Both players invest in region 0 at the default share, and the second player starts with five
	/// times the money. The first player's view of region 0 then places them second, and region 5,
	/// which nobody invested in, reads 100 %.
	/// </summary>
	[Fact]
	public void J70_RegionPlacesFollowEveryonesInvestment()
	{
		using Game g = new Game();
		Player(g, "Vassago", out string a, 1000);
		Player(g, "Gusion", out string b, 5000);
		As(g, a, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 0", "wait 1", Invest);
		As(g, b, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 0", "wait 1", Invest);
		// the first investor is now second in Asia and in the world; an untouched region reads 100 %
		string st_Out = As(g, a, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 0", "wait 1", "screen",
			"call RuleTheWorldManager.OnClickAreaClose", "wait 1", "call RuleTheWorldManager.OnClickArea 5", "wait 1", "screen");
		string[] st_Screen = st_Out.Split("scene: RuleTheWorld");
		Assert.Contains("RuleTheWorldManager/tx_AreaPosition = \"2위\"", st_Screen[1]);
		Assert.Contains("RuleTheWorldManager/tx_AllPosition = \"세계정복률 <size=60>2위</size>\"", st_Screen[1]);
		Assert.Contains("RuleTheWorldManager/tx_AreaPosition = \"100<size=100>%</size>\"", st_Screen[2]);
	}

	/// <summary>
	/// The two players invest in different regions, so in the world ranking the richer one is first
	/// and the other second. Opening entry 0 shows that first player's page. OnClickChange switches
	/// to the friends-only ranking, where the first player has no friends, so only they appear and
	/// second place stays empty.
	/// </summary>
	[Fact]
	public void J71_J73_WorldRankingAndAPlayersPage()
	{
		using Game g = new Game();
		Player(g, "Sitri", out string a, 1000);
		Player(g, "Beleth", out string b, 5000);
		As(g, a, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 0", "wait 1", Invest);
		As(g, b, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 1", "wait 1", Invest);
		string st_Out = As(g, a, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickRanking", "wait 1", "screen",
			"call RuleTheWorldManager.OnClickVeiwing 0", "wait 1", "screen", "call FriendMainControl.OnClickBack", "wait 1",
			"call RuleTheWorldManager.OnClickChange", "wait 1", "screen");
		string[] st_Screen = st_Out.Split("scene: RuleTheWorld");
		Assert.Contains("RuleTheWorldManager/tx_MyPosition = \"2위\"", st_Screen[1]);
		// The top-three display puts first place at Child2 and second at Child1.
		Assert.Contains("rt_TopRankList/Child2/Child0 = \"1위\\nBeleth\"", st_Screen[1]);
		Assert.Contains("rt_TopRankList/Child1/Child0 = \"2위\\nSitri\"", st_Screen[1]);
		Assert.Contains("RankItem(Clone)/tx_Name = \"Sitri\"", st_Screen[1]);
		// the first place's page: rank, devil points and a request button
		Assert.Contains("UI/FriendMain(Clone)/tx_UserDevilkingName = \"Beleth\"", st_Screen[2]);
		Assert.Contains("UI/FriendMain(Clone)/tx_Position = \"상위 1위\"", st_Screen[2]);
		Assert.Contains("UI/FriendMain(Clone)/bt_FriendRequest/Child0 = \"친구 요청\"", st_Screen[2]);
		// among friends only the player stands
		Assert.Contains("RuleTheWorldManager/tx_Label = \"친구 전체 순위\"", st_Screen[3]);
		Assert.Contains("rt_TopRankList/Child2/Child0 = \"1위\\nSitri\"", st_Screen[3]);
		Assert.Contains("rt_TopRankList/Child1/Child0 = \"2위 미정\"", st_Screen[3]);
		Assert.Contains("RankItem(Clone)/tx_Name = \"Sitri\"", st_Screen[3]);
		Assert.DoesNotContain("RankItem(Clone)/tx_Name = \"Beleth\"", st_Screen[3]);
	}

	/// <summary>
	/// Both players invest in region 2 and the week is then forced over, so the next login shows
	/// the weekly result panel along with its reward button. Collecting the reward grants one
	/// Reinforce item, which is shop index 1.
	/// </summary>
	[Fact]
	public void J72_WeeklyResultIsShownAndRewardedOnce()
	{
		using Game g = new Game();
		User user = Player(g, "Zepar", out string a, 1000);
		User furfur = Player(g, "Furfur", out string b, 100);
		As(g, a, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 2", "wait 1", Invest);
		As(g, b, Open("RuleTheWorld"), "call RuleTheWorldManager.OnClickArea 2", "wait 1", Invest);
		// Moves the social week's start back seven days under the lock, so the next run treats the
		// week as finished.
		lock (g.Server.State) Endpoints.Social(g.Server.State).dt_WeekBegin -= TimeSpan.FromDays(7);
		string st_Out = As(g, a, Open("RuleTheWorld"), "screen", "call RuleTheWorldManager.OnClickRankingRewardClose", "wait 1", "screen",
			"call RuleTheWorldManager.OnClickGetReward", "wait 1");
		string[] st_Screen = st_Out.Split("scene: RuleTheWorld");
		Assert.Contains("[panel] RuleTheWorldManager/go_RankingReward", st_Screen[1]);
		Assert.Contains(Text("<size=50><color=#eba93f>Zepar</color> 마왕이\r\n세계를 정복하였습니다</size>"), st_Screen[1]);
		Assert.Contains(Text("Zepar 마왕님은\r\n1 등을 하셨습니다"), st_Screen[1]);
		Assert.Contains("RuleTheWorldManager/tx_RankingRewardButton = \"보상 받기\"", st_Screen[1]);
		Assert.Contains("RuleTheWorldManager/tx_AllPosition = \"세계정복률 <size=60>투자 전</size>\"", st_Screen[1]);
		Assert.Contains("BoxRare(Clone)/tx_Item = \"" + Params.getShopName(Params.ShopSort.Reinforce) + " 1개\"", st_Screen[2]);
		Assert.Equal(1, State.ShopCount(user.jo_Data, 1));
		Assert.Equal(10, State.Num(user.jo_Data, "it_UserRuleTheWorldMaxRank"));
		// The win is counted once for the first-place player.
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserRuleTheWorldWinCount"));

		// the second place reads its place; neither sees the result twice
		string st_Second = As(g, b, Open("RuleTheWorld"), "screen");
		Assert.Contains(Text("Furfur 마왕님은\r\n2 등을 하셨습니다"), st_Second);
		// the winner may use the conqueror's buff now (J17)
		string[] st_Again = As(g, a, "screen", "call MainManager.OnClickRuleTheWorldBoost", "call PopupControl.OnClickAction", "wait 1", Open("RuleTheWorld"), "screen").Split("scene: RuleTheWorld");
		Assert.Contains("[button] MainManager/go_RuleTheWorldBuff", st_Again[0]);
		Assert.DoesNotContain("go_RankingReward", st_Again[1]);
		// The count is still 1, so the weekly reward was not granted again.
		Assert.Equal(1, State.ShopCount(user.jo_Data, 1));
		Assert.NotEqual(DateTime.MinValue, State.Date(user.jo_Data, "dt_RuleTheWorldBuffTime"));
		// Second place is stored for Furfur as the previous rank.
		Assert.Equal(2, State.Num(furfur.jo_Data, "it_PreUserRank"));
	}
	#endregion

	#region Friend
	/// <summary>
	/// Same steps as Open("Friend").
	/// </summary>
	static readonly string[] FriendScene = { "call MainManager.OnClickSceneLoad Friend", "wait 1" };

	static string[] Find(string st_Name)
	{
		// Opens the search tab, types the name into the search field and runs the search; the
		// matching row is then used by FriendFindItemControl calls.
		return new[] { "call FriendManager.OnClickList FriendFind", "set FriendManager.tx_FindName.text " + st_Name, "call FriendManager.OnClickFind", "wait 1" };
	}

	/// <summary>
	/// One player sends friend requests to two others: Belial accepts the request from the received
	/// list and Mammon rejects it. The sender's list then holds only Belial, flagged as new.
	/// </summary>
	[Fact]
	public void J74_J75_RequestsAcceptedAndRejected()
	{
		using Game g = new Game();
		User lucifer = Player(g, "Lucifer", out string a);
		User belial = Player(g, "Belial", out string b);
		User mammon = Player(g, "Mammon", out string c);
		As(g, a, FriendScene, Find("Belial"), "call FriendFindItemControl.OnClickFriendReq", "wait 1", Find("Mammon"), "call FriendFindItemControl.OnClickFriendReq", "wait 1");

		// Belial accepts from the request list, Mammon rejects
		string st_B = As(g, b, FriendScene, "call FriendManager.OnClickList FriendReceiveList", "wait 1", "screen",
			"call FriendReceiveItemControl.OnClickFriendAccept", "wait 1", "call FriendManager.OnClickList FriendList", "wait 1", "screen");
		string[] st_BScreen = st_B.Split("scene: Friend");
		Assert.Contains("FriendReceiveItem(Clone)/tx_Name = \"Lucifer\"", st_BScreen[1]);
		Assert.Contains("[panel] FriendManager/tf_FriendReceiveList/FriendReceiveItem(Clone)/go_New", st_BScreen[1]);
		Assert.Contains("FriendItem(Clone)/tx_Name = \"Lucifer\"", st_BScreen[2]);
		string st_C = As(g, c, FriendScene, "call FriendManager.OnClickList FriendReceiveList", "wait 1", "call FriendReceiveItemControl.OnClickFriendReject", "wait 1", "screen");
		// After the rejection the request is gone from Mammon's received list.
		Assert.DoesNotContain("FriendReceiveItem(Clone)", st_C);

		// Lucifer's list: Belial, new; Mammon may be asked again
		string st_A = As(g, a, FriendScene, "screen", Find("Mammon"), "call FriendFindItemControl.OnClickShowing", "wait 1", "screen");
		string[] st_AScreen = st_A.Split("scene: Friend");
		Assert.Contains("FriendItem(Clone)/tx_Name = \"Belial\"", st_AScreen[1]);
		Assert.Contains("[panel] FriendManager/tf_FriendList/FriendItem(Clone)/go_New", st_AScreen[1]);
		Assert.DoesNotContain("Mammon", st_AScreen[1]);
		// Mammon's page again offers the request button, so the rejection left no pending request
		// behind.
		Assert.Contains("UI/FriendMain(Clone)/bt_FriendRequest/Child0 = \"친구 요청\"", st_AScreen[2]);
		Assert.Equal(1, State.Num(lucifer.jo_Data, "it_UserFriendCount"));
		Assert.Equal(1, State.Num(belial.jo_Data, "it_UserFriendCount"));
		// Friend counts change on both sides of an accepted request and stay zero after a
		// rejection.
		Assert.Equal(0, State.Num(mammon.jo_Data, "it_UserFriendCount"));
	}

	/// <summary>
	/// While Paimon's receive flag is 0, a request from the player's page is refused with a popup
	/// and the button stays unchanged. With the flag set to 1, the request goes through and the
	/// button shows it as pending. Paimon then presses the request button on Astaroth's search row,
	/// which makes the two friends.
	/// </summary>
	[Fact]
	public void J74_RequestRefusedWhenOffAndAnsweredFromTheSearch()
	{
		using Game g = new Game();
		Player(g, "Astaroth", out string a);
		User paimon = Player(g, "Paimon", out string b);
		lock (g.Server.State) State.Put(paimon.jo_Data, "it_UserFriendReceive", 0);
		string st_A = As(g, a, FriendScene, Find("Paimon"), "call FriendFindItemControl.OnClickShowing", "wait 1", "call FriendMainControl.OnClickFriendRequest", "wait 1", "screen");
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"친구 요청 불가\"", st_A);
		Assert.Contains("UI/FriendMain(Clone)/bt_FriendRequest/Child0 = \"친구 요청\"", st_A);

		// once requests are on again: asked from the page; the asked player answers from the search (accept)
		lock (g.Server.State) State.Put(paimon.jo_Data, "it_UserFriendReceive", 1);
		st_A = As(g, a, FriendScene, Find("Paimon"), "call FriendFindItemControl.OnClickShowing", "wait 1", "call FriendMainControl.OnClickFriendRequest", "wait 1", "screen");
		Assert.Contains("UI/FriendMain(Clone)/bt_FriendRequest/Child0 = \"친구 요청 중\"", st_A);
		string st_B = As(g, b, FriendScene, Find("Astaroth"), "call FriendFindItemControl.OnClickFriendReq", "wait 1", "call FriendManager.OnClickList FriendList", "wait 1", "screen");
		Assert.Contains("FriendItem(Clone)/tx_Name = \"Astaroth\"", st_B);
		Assert.Equal(1, State.Num(paimon.jo_Data, "it_UserFriendCount"));
	}

	/// <summary>
	/// The request must be sent before the accept step runs, because the accept step acts on the
	/// first row of the received list.
	/// </summary>
	static void Befriend(Game g, string a, string b, string st_NameB)
	{
		As(g, a, FriendScene, Find(st_NameB), "call FriendFindItemControl.OnClickFriendReq", "wait 1");
		As(g, b, FriendScene, "call FriendManager.OnClickList FriendReceiveList", "wait 1", "call FriendReceiveItemControl.OnClickFriendAccept", "wait 1");
	}

	/// <summary>
	/// After befriending, the friend's page shows the already-friends label and the character view
	/// shows their name. Removing the friend in edit mode clears the list and resets both friend
	/// counts to zero. Agares's own list is empty too.
	/// </summary>
	[Fact]
	public void J73_J76_FriendsPageThenRemoved()
	{
		using Game g = new Game();
		User bael = Player(g, "Bael", out string a);
		User agares = Player(g, "Agares", out string b);
		Befriend(g, a, b, "Agares");
		string st_A = As(g, a, FriendScene, "call FriendItemControl.OnClickShowing", "wait 1", "screen", "call FriendMainControl.OnClickFriendChr", "wait 1", "screen",
			"call FriendManager.OnClickEdit", "call FriendItemControl.OnClickRemove", "wait 1", "screen");
		string[] st_Screen = st_A.Split("scene: Friend");
		Assert.Contains("UI/FriendMain(Clone)/tx_UserDevilkingName = \"Agares\"", st_Screen[1]);
		Assert.Contains("UI/FriendMain(Clone)/bt_FriendRequest/Child0 = \"내 친구!\"", st_Screen[1]);
		Assert.Contains("FriendChr(Clone)/tx_Name = \"Agares\"", st_Screen[2]);
		Assert.DoesNotContain("FriendItem(Clone)", st_Screen[3]);
		Assert.Equal(0, State.Num(bael.jo_Data, "it_UserFriendCount"));
		Assert.Equal(0, State.Num(agares.jo_Data, "it_UserFriendCount"));
		Assert.DoesNotContain("FriendItem(Clone)", As(g, b, FriendScene, "screen"));
	}

	/// <summary>
	/// Each player is seeded with one company, indexes 7 and 9 in areas 1 and 2, so their partner
	/// links can be told apart later.
	/// </summary>
	[Fact]
	public void J77_CooperationAskedInspectedRejectedThenAccepted()
	{
		using Game g = new Game();
		User vassago = Player(g, "Vassago", out string a);
		User sitri = Player(g, "Sitri", out string b);
		lock (g.Server.State)
		{
			State.Put(vassago.jo_Data, "ja_ComList", JArray.Parse("[{\"it_ComIdx\":7,\"it_ComPos\":0,\"st_ComName\":\"Hellfire\",\"it_ComArea\":1,\"it_ComLevel\":3,\"lg_ComCurrentSize\":10,\"lg_ComMaxSize\":100,\"it_ComChr1\":-1,\"it_ComChr2\":-1}]"));
			State.Put(sitri.jo_Data, "ja_ComList", JArray.Parse("[{\"it_ComIdx\":9,\"it_ComPos\":0,\"st_ComName\":\"Brimstone\",\"it_ComArea\":2,\"it_ComLevel\":2,\"lg_ComCurrentSize\":10,\"lg_ComMaxSize\":100,\"it_ComChr1\":-1,\"it_ComChr2\":-1}]"));
		}
		Befriend(g, a, b, "Sitri");
		// Sends a cooperation request, confirms it in the popup, then closes the popup that
		// follows.
		string[] st_Ask = { "call FriendItemControl.OnClickCooperationReq", "wait 1", "call PopupControl.OnClickAction", "wait 1", "call PopupControl.Close", "wait 1" };
		// Pressing the request again while it is waiting opens the received cooperation list; the
		// "scene" step's output puts the scene name on a line of its own.
		string st_A = As(g, a, FriendScene, st_Ask, "screen", "call FriendItemControl.OnClickCooperationReq", "wait 1", "scene", "screen");
		Assert.Contains("FriendItem(Clone)/go_CooperationReq/Child0 = \"협력 대기\"", st_A);
		// Everything after the bare "Friend" line printed by "scene" comes from the final dump.
		Assert.Contains("[panel] FriendManager/go_CooperationReceiveList", st_A.Split("\nFriend\n")[1]);

		// a push of the request opens the cooperation list; looking at the companies, then rejecting (confirmed)
		string st_B = As(g, b, "push it_PushSort=-1 st_Sort=CooperationRequest st_NotifComCooperationReqList=1 title=Cooperation body=Vassago", "wait 1",
			"call PushControl.OnClickAction", "wait 1", "screen", "call CooperationItemControl.OnClickShowing", "wait 1", "screen",
			"call FriendComControl.OnClickBack", "wait 1", "call CooperationItemControl.OnClickReject", "wait 1", "screen", "call PopupControl.OnClickAction", "wait 1", "screen");
		string[] st_Screen = st_B.Split("scene: Friend");
		Assert.Contains("[panel] FriendManager/go_CooperationReceiveList", st_Screen[1]);
		Assert.Contains("CooperationItem(Clone)/tx_Name = \"Vassago\"", st_Screen[1]);
		Assert.Contains("[panel] FriendManager/tf_CooperationList/CooperationItem(Clone)/go_Accept", st_Screen[1]);
		Assert.Contains("FriendCom(Clone)/tf_CurrentCom/Child1 = \"[<color=#FEB030FF>유럽</color>] Hellfire\"", st_Screen[2]);
		Assert.Contains("FriendCom(Clone)/tf_CurrentCom/Child7/Child0 = \"협력 수락 대기\"", st_Screen[2]);
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"협력 거절\"", st_Screen[3]);
		Assert.Contains("CooperationItem(Clone)", st_Screen[3]);
		Assert.DoesNotContain("CooperationItem(Clone)", st_Screen[4]);

		// asked again and accepted: both companies get their partner
		As(g, a, FriendScene, st_Ask);
		string st_Accept = As(g, b, FriendScene, "call FriendManager.OnClickList CooperationReceiveList", "wait 1", "call CooperationItemControl.OnClickAccept", "wait 1", "screen");
		Assert.Contains("CooperationItem(Clone)/tx_Cooperation = \"협력 중\"", st_Accept);
		// Each side's entry pairs the partner's name with the holder's own company index: 9 for
		// Sitri and 7 for Vassago.
		Assert.Equal("Vassago", (string)((JArray)State.Get(sitri.jo_Data, "ja_CooperationList"))[0]["st_UserDevilkingName"]);
		Assert.Equal(9, (int)((JArray)State.Get(sitri.jo_Data, "ja_CooperationList"))[0]["it_ComIdx"]);
		Assert.Equal("Sitri", (string)((JArray)State.Get(vassago.jo_Data, "ja_CooperationList"))[0]["st_UserDevilkingName"]);
		Assert.Equal(7, (int)((JArray)State.Get(vassago.jo_Data, "ja_CooperationList"))[0]["it_ComIdx"]);

		// removing the friend ends the cooperation on both sides
		string st_Removed = As(g, a, FriendScene, "call FriendManager.OnClickEdit", "call FriendItemControl.OnClickRemove", "wait 1",
			"call FriendManager.OnClickBack", "wait 1", Open("ComEdit"), "screen");
		Assert.Contains("scene: ComEdit", st_Removed);
		Assert.DoesNotContain("Sitri", st_Removed.Split("scene: ComEdit")[1]);
		Assert.Empty((JArray)State.Get(sitri.jo_Data, "ja_CooperationList"));
		Assert.Empty((JArray)State.Get(vassago.jo_Data, "ja_CooperationList"));
	}
	#endregion
}
