// Jobs J1-J8 (shared/jobs.md): the Loading and Intro scenes from the player's start, against the
// server stand-in. Each Run is one launch of the game with the same data folder.
using System.Linq;
using GameServer;
using Xunit;

/// <summary>
/// Drives the Loading and Intro scenes through separate launches of the player process and checks
/// two things: the printed screen dumps and the server's stored user data. Each test builds a Game
/// whose server and data folder last for the test, and every Run is a new launch on the same
/// folder. So what one launch keeps, such as agreed terms or the sign-in kind, decides where the
/// next one starts. Scripts are built from the AgreeAndGuest and Name pieces, joined in order by
/// Then, and assertions match substrings of the combined output and error text.
/// </summary>
public class LoadingJobTests
{
	/// <summary>
	/// Turns CRLF into a literal backslash-n because the screen dump prints newlines inside text in
	/// escaped form, so an expected word must be escaped the same way to match.
	/// </summary>
	static string Word(int it_Key) { return Language.getWord(Language.Scene.Loading, it_Key).Replace("\r\n", "\\n"); }

	/// <summary>
	/// The opening for a fresh data folder: agree to the terms, then sign in as a guest, with a
	/// wait after each click.
	/// </summary>
	static readonly string[] AgreeAndGuest = { "call LoadingManager.OnClickAgree", "wait 1", "call LoadingManager.OnClickLoginGuest", "wait 1" };

	/// <summary>
	/// Types the name, runs the duplicate check and then the name-set click; J2 and J3 show that a
	/// name accepted this way moves the player on to the Intro scene.
	/// </summary>
	static string[] Name(string st_Name)
	{
		return new[] { "set LoadingManager.tx_DevilkingName.text " + st_Name, "call LoadingManager.OnClickDuplicateCheck", "wait 1",
			"call LoadingManager.OnClickDevilkingNameSet", "wait 1" };
	}

	/// <summary>
	/// Flattens the script pieces, keeping their order, into the single command array that Run
	/// writes to the script file.
	/// </summary>
	static string[] Then(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

	[Fact]
	public void J1_TermsAskedOnceAndRefusingQuits()
	{
		using Game g = new Game();
		// On the first launch the dump shows the sign-up panel; refusing opens a popup with word
		// 31, and confirming it ends the process, so the trailing scene command never prints and
		// the output ends at [quit].
		string st_Refuse = g.Run("screen", "call LoadingManager.OnClickDisagree", "screen", "call PopupControl.OnClickAction", "wait 1", "scene");
		Assert.Contains("[panel] LoadingManager/go_SignUp", st_Refuse);
		Assert.Contains("/tx_Content = \"" + Word(31) + "\"", st_Refuse);
		Assert.EndsWith("[quit]", st_Refuse.Trim());

		// A second launch agrees; the third must skip the sign-up panel and show login, which
		// proves the agreement is kept between launches.
		g.Run("call LoadingManager.OnClickAgree", "wait 1");
		string st_Second = g.Run("screen");
		Assert.DoesNotContain("go_SignUp", st_Second);
		Assert.Contains("[panel] LoadingManager/go_Login", st_Second);
	}

	[Fact]
	public void J2_J8_GuestSignsUpWatchesIntroAndComesBackToMain2()
	{
		using Game g = new Game();
		string st_First = g.Run(Then(AgreeAndGuest, new[] { "screen" }, Name("Lucifer"), new[] { "scene", "call IntroManager.ShowDialog 1", "screen",
			"call IntroManager.OnClickIntroSkip", "wait 1", "screen" }));
		Assert.Contains("[panel] LoadingManager/go_DevilkingNameSet", st_First);
		// A bare scene line prints only the scene name, so the check needs the newlines around it;
		// removing CR keeps the check independent of line endings.
		Assert.Contains("\nIntro\n", st_First.Replace("\r", ""));
		Assert.Contains("scene: Main2", st_First);
		Assert.Contains("MainManager/tx_Money = \"0만\"", st_First);
		User user = g.Server.State.ByName("Lucifer");
		// Skipping the intro is recorded on the server as it_UserTutorialWatch = 1, which is why
		// the next launch skips naming and intro.
		Assert.Equal(1, State.Num(user.jo_Data, "it_UserTutorialWatch"));

		// The new money must show on the next launch as 1,234,567 with the unit suffix, while a
		// new account shows 0.
		lock (g.Server.State) State.Put(user.jo_Data, "lg_UserMoney", 1234567L);
		string st_Second = g.Run("call LoadingManager.OnClickLoginGuest", "wait 1", "screen");
		Assert.Contains("scene: Main2", st_Second);
		Assert.Contains("MainManager/tx_Money = \"1,234,567만\"", st_Second);
		Assert.Contains("MainManager/tx_UserId = \"" + user.st_UserPlayerId + "\"", st_Second);
		// A plain guest login on the same folder finds the existing user; Assert.Single shows that
		// no second account was made.
		Assert.Single(g.Server.State.al_User);
	}

	[Fact]
	public void J8_IntroDialogAdvancesTheIntroAnimation()
	{
		using Game g = new Game();
		// Dialog steps 4 and 9 are called with no skip, yet the launch still ends on Main2 and the
		// watch flag is set, so stepping the dialog through completes the intro just as skipping
		// does.
		string st_Out = g.Run(Then(AgreeAndGuest, Name("Belial"), new[] { "call IntroManager.ShowDialog 4", "call IntroManager.ShowDialog 9", "wait 1", "scene" }));
		Assert.EndsWith("Main2", st_Out.Trim());
		Assert.Equal(1, State.Num(g.Server.State.ByName("Belial").jo_Data, "it_UserTutorialWatch"));
	}

	[Fact]
	public void J3_PlayGamesSignInReachesTheNamePanel()
	{
		using Game g = new Game();
		// The GPGS sign-in waits 2 instead of 1 before the dump; the name panel then appears as it
		// does for a guest.
		string st_Out = g.Run(Then(new[] { "call LoadingManager.OnClickAgree", "wait 1", "call LoadingManager.OnClickGPGSLogin", "wait 2", "screen" }, Name("Astaroth"), new[] { "scene" }));
		Assert.Contains("[panel] LoadingManager/go_DevilkingNameSet", st_Out);
		Assert.EndsWith("Intro", st_Out.Trim());
		User user = g.Server.State.ByName("Astaroth");
		// The user is stored under the id the sign-in returned, with it_LoginSort 1 rather than a
		// guest's value.
		Assert.Equal("local-player-1", user.st_UserPlayerId);
		Assert.Equal(1, user.it_LoginSort);

		// The next launch signs in to Play Games by itself.
		Assert.EndsWith("Intro", g.Run("wait 3", "scene").Trim());
		// The automatic sign-in on relaunch reaches Intro again because the intro was never
		// watched, and it must find the same user rather than create one.
		Assert.Single(g.Server.State.al_User);
	}

	[Fact]
	public void J4_NameChecksRefuseEmptyWideAndTakenNames()
	{
		using Game g = new Game();
		g.NewPlayer("Mammon");
		g.NewDevice();
		string st_Out = g.Run(Then(AgreeAndGuest,
			new[] { "set LoadingManager.tx_DevilkingName.text ", "call LoadingManager.OnClickDuplicateCheck", "screen", "call PopupControl.Close", "wait 1" },
			new[] { "set LoadingManager.tx_DevilkingName.text 마왕마왕마왕마", "call LoadingManager.OnClickDevilkingNameSet", "screen", "call PopupControl.Close", "wait 1" },
			new[] { "set LoadingManager.tx_DevilkingName.text Mammon", "call LoadingManager.OnClickDuplicateCheck", "wait 1", "screen" },
			new[] { "set LoadingManager.tx_DevilkingName.text 마왕마왕마왕", "call LoadingManager.OnClickDuplicateCheck", "wait 1", "screen" }));
		// Index 0 is the text before the first dump, so screens 1 to 4 follow the four steps:
		// empty name (word 40), a seven-character wide name refused at set (word 41), the taken
		// name (word 53), and a six-character wide name accepted (word 52) with count 12, since
		// each wide character counts as 2.
		string[] st_Screens = st_Out.Split("scene: Loading");
		Assert.Contains("/tx_Content = \"" + Word(40) + "\"", st_Screens[1]);
		Assert.Contains("/tx_Content = \"" + Word(41) + "\"", st_Screens[2]);
		Assert.Contains("LoadingManager/tx_DuplicateName = \"" + Word(53) + "\"", st_Screens[3]);
		Assert.Contains("LoadingManager/tx_DuplicateName = \"" + Word(52) + "\"", st_Screens[4]);
		Assert.Contains("LoadingManager/tx_NameCount = \"12\"", st_Screens[4]);
	}

	[Fact]
	public void J5_ChangedTermsAreAcceptedBeforePlaying()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Asmodeus");
		user.bl_TermChanged = true;
		string st_Out = g.Run("call LoadingManager.OnClickLoginGuest", "wait 1", "screen", "call LoadingManager.OnClickPlay", "wait 1", "scene");
		Assert.Contains("[panel] LoadingManager/go_TermChange", st_Out);
		Assert.EndsWith("Main2", st_Out.Trim());
		Assert.False(user.bl_TermChanged);
	}

	[Fact]
	public void J6_WithdrawNeedsTheDevilkingName()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Baal");
		// With the terms-changed flag set, login stops on the Loading screen's terms panel (as J5
		// shows), which is where these withdraw controls are used.
		user.bl_TermChanged = true;
		// The name typed before this script is what the withdrawal compares against the user's
		// devil king name.
		string[] st_Withdraw = { "call LoadingManager.OnClickLoginGuest", "wait 1", "call LoadingManager.OnClickSignOut",
			"set LoadingManager.tx_SignOutReason.text bored", "call LoadingManager.OnClickSignOutConfirm", "call PopupControl.OnClickAction", "call PopupControl.Close", "wait 1", "screen" };
		string st_Wrong = g.Run(Then(new[] { "set LoadingManager.tx_UserDevilkingName.text Beel" }, st_Withdraw));
		Assert.Contains("/tx_Content = \"" + Word(57) + "\"", st_Wrong);
		Assert.False(user.bl_SignedOut);

		// With the right name, one more confirm is needed; it quits the process and marks the user
		// as signed out on the server.
		string st_Right = g.Run(Then(new[] { "set LoadingManager.tx_UserDevilkingName.text Baal" }, st_Withdraw, new[] { "call PopupControl.OnClickAction", "wait 1" }));
		Assert.Contains("/tx_Content = \"" + Word(56) + "\"", st_Right);
		Assert.EndsWith("[quit]", st_Right.Trim());
		Assert.True(user.bl_SignedOut);

		string st_Again = g.Run("call LoadingManager.OnClickLoginGuest", "wait 1", "screen");
		// After withdrawal, a guest login on the same folder is stopped with popup word 48 instead
		// of entering the game.
		Assert.Contains("/tx_Content = \"" + Word(48) + "\"", st_Again);
	}

	[Fact]
	public void J7_PushShowsItsPopupAndOpensItsScreen()
	{
		using Game g = new Game();
		User user = g.NewPlayer("Lilith");
		lock (g.Server.State) State.Put(user.jo_Data, "it_UserDevilkingRank", 1);
		// A push line injects a notification as key=value fields; the date fields are passed
		// empty.
		string st_Out = g.Run("call LoadingManager.OnClickLoginGuest", "wait 1",
			"push it_PushSort=1 title=Sale body=Today st_PushSubSort=1 st_PushSubCount=100 dt_PushStartTime= dt_PushFinishTime=", "wait 1", "screen",
			"call PushControl.OnClickAction", "call PushControl.Close", "wait 1", "scene",
			// the stored push shows again when Main2 loads next
			"call MainManager.OnClickSceneLoad Profile", "wait 1", "call ProfileManager.OnClickBack", "wait 1", "screen",
			"push it_PushSort=-1 st_Sort=FriendRequest st_NotifFriendReqList=7 title=Friend body=Request", "wait 1",
			"call MainManager.OnClickSceneLoad Profile", "wait 1", "call ProfileManager.OnClickBack", "wait 1",
			"call PushControl.OnClickAction", "wait 1", "scene");
		Assert.Contains("scene: Main2", st_Out);
		// Splitting on the title gives count + 1 pieces, so 2 means the Sale popup showed twice:
		// once on arrival and again when Main2 loaded after the Profile trip.
		Assert.Equal(2, st_Out.Split("tx_PushTitle = \"Sale\"").Length - 1);
		Assert.Contains("[panel] MainManager/go_NotifEeventRefresh", st_Out);
		Assert.Contains("\nMain2\n", st_Out.Replace("\r", ""));
		// Acting on the friend-request push (sort -1) loads the Friend scene, so that scene name
		// is the last line printed.
		Assert.EndsWith("Friend", st_Out.Trim());
	}
}
