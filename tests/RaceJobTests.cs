// Jobs J56, J57, J58, J61, J62 (shared/jobs.md): the competitive race and the angel company tower,
// from the player's start against the server stand-in, and the checks and error branches they rest on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

public class RaceJobTests
{
	static readonly string[] Login = { "call LoadingManager.OnClickLoginGuest", "wait 1" };
	/// <summary>
	/// Guest login, then loading the PrepareToPVE scene; each wait gives the scene load a second to
	/// finish before the next command runs.
	/// </summary>
	static readonly string[] ToPVE = { "call LoadingManager.OnClickLoginGuest", "wait 1", "call MainManager.OnClickSceneLoad PrepareToPVE", "wait 1" };
	static readonly string[] ToAngelCom = { "call LoadingManager.OnClickLoginGuest", "wait 1", "call MainManager.OnClickSceneLoad PrepareToAngelCom", "wait 1" };

	/// <summary>
	/// Joins the command arrays in the order given, so a script can be assembled from shared
	/// prefixes such as ToPVE and test-specific steps.
	/// </summary>
	static string[] Then(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

	/// <summary>
	/// Turns each index into its own Select command, in the order given; the tests pass -1 and 0 to
	/// 6 to fill or leave slots on the tower screen.
	/// </summary>
	static string[] Select(params int[] it_ChrList) { return it_ChrList.Select(i => "call PrepareToAngelComManager.Select " + i).ToArray(); }

	// A devil king of rank 3, past the tutorials, with money, two companies (level sum 5), 20 angel clues and the seven
	// characters up to Asmodeus (max speed 20 + 2 per index, strength 10 + index).
	static User Ready(Game g, string st_Name)
	{
		// Every write to user data below happens under the lock on the server state, which is the
		// same lock the tests take before touching state elsewhere.
		User user = g.NewPlayer(st_Name);
		lock (g.Server.State)
		{
			JObject d = user.jo_Data;
			State.Put(d, "it_UserDevilkingRank", 3);
			State.Put(d, "it_UserDevilkingEXE", 50);
			State.Put(d, "lg_UserMoney", 100000L);
			State.Put(d, "it_UserAngelEvidence", 20);
			State.Put(d, "it_UserTutorialWatch", 18);
			// Two companies with levels 3 and 2 (the level sum of 5), numbered 1 and 2, with both
			// staff slots empty (-1).
			State.Put(d, "ja_ComList", new JArray(new[] { 3, 2 }.Select((lv, i) => JObject.FromObject(new
			{
				it_ComIdx = i + 1, it_ComPos = i, st_ComName = "Com" + i, it_ComArea = 0, it_ComSort = i, it_ComLevel = lv, lg_ComCurrentSize = 0,
				lg_ComMaxSize = 100, lg_ComPay = 10, lg_ComUpgradeMoney = 100, it_ComPlayCount = 0, it_ComChr1 = -1, it_ComChr2 = -1,
				dt_ComBoostTime = "", dt_ComRefreshTime = ""
			}))));
			// Character c runs from 0 to 6: c = 6 gives user index 106, max speed 20 + 12 = 32 and
			// strength 16.
			State.Put(d, "ja_UserChrList", new JArray(Enumerable.Range(0, 7).Select(c => JObject.FromObject(new
			{
				it_UserChrIdx = 100 + c, it_ChrIdx = c, it_UserChrActive = 1, it_UserChrLevel = 1, it_UserChrSkinIdx = 0, it_UserChrWeaponIdx = -1,
				dt_UserChrBuffTime = "", dt_UserChrRefreshTime = "", it_ChrMaxSpeed = 20 + c * 2, it_ChrAccel = 20, it_ChrMana = 20,
				it_ChrStrength = 10 + c, it_ChrSkillIdx = c + 1, it_ChrMaxReinforceCount = 5
			}))));
		}
		return user;
	}

	// Other users on the server who have not raced yet: rivals without a recorded run.
	static void Rivals(Game g, params string[] st_NameList)
	{
		// AddUser(null) creates a user that has only a devil king name and no recorded run; Rival4
		// later shows 0.000m for this reason.
		lock (g.Server.State)
			foreach (string st in st_NameList) State.Put(g.Server.State.AddUser(null).jo_Data, "st_UserDevilkingName", st);
	}

	[Fact]
	public void J56_J61_TwoRacesEachEndInItsPlaceAndPrize()
	{
		using Game g = new Game();
		// Four rivals plus Belial make five racers in the first race.
		Rivals(g, "Rival1", "Rival2", "Rival3", "Rival4");
		User belial = Ready(g, "Belial");
		lock (g.Server.State)
		{
			State.Put(belial.jo_Data, "it_UserDevilkingMaxSpeed", 80);
			// A balance of 100,030 makes the 10 % bet a whole 10,003, which the expected figures
			// below use.
			State.Put(belial.jo_Data, "lg_UserMoney", 100030L);
		}
		// The devil king (max speed 80), the bet left at 10 %: 10,003 of 100,030 staked; pool 5 x 400 + 10,003, all of it to the first.
		string st_First = g.Run(Then(ToPVE, new[] { "screen", "call PrepareToPVEManager.OnClickGoToPVE", "wait 80", "screen", "back", "wait 2", "scene" }));
		Assert.Contains("PrepareToPVEManager/tx_Reward = \"1등 상금 2,000만\"", st_First);
		Assert.Contains("tf_PVEResult/Child0/Child1/Child0 = \"1등\"", st_First);
		Assert.Contains("tf_PVEResult/Child0/Child1/Child1/Child0 = \"1등 상금 <color=#B60400FF>12,003만</color>\"", st_First);
		// 100,030 − 10,003 staked + 12,003 prize = 102,030.
		Assert.Contains("총 재산 <color=#FEB030FF>102,030만</color>", st_First);
		Assert.Contains("Rival4\\n<size=25>0.000m</size>", st_First);
		Assert.EndsWith("Main2", st_First.Trim());
		Assert.Equal(102030, State.Num(belial.jo_Data, "lg_UserMoney"));
		// After one race: four tickets left, 400 devil points and fatigue 10.
		Assert.Equal(4, State.Num(belial.jo_Data, "it_UserPVETicket"));
		Assert.Equal(400, State.Num(belial.jo_Data, "db_UserDevilPoint"));
		Assert.Equal(10, State.Num(belial.jo_Data, "it_UserFatigue"));

		// Another player races Dracula (max speed 10) for 3 %: Belial's recorded run is a rival and
		// beats him, so he takes second place, three quarters of the pool 2,000 + 3,000.
		g.NewDevice();
		User lucifer = Ready(g, "Lucifer");
		// Character index 0 is slowed to max speed 10, so Belial's recorded run (speed 80)
		// finishes ahead of it.
		lock (g.Server.State) ((JArray)State.Get(lucifer.jo_Data, "ja_UserChrList"))[0]["it_ChrMaxSpeed"] = 10;
		// The calls before the first screen are what leave tx_Reward showing 3 %; wait 80 lets the
		// race run to its result.
		string st_Second = g.Run(Then(ToPVE, new[] { "call PrepareToPVEManager.OnClickRight", "call PrepareToPVEManager.FinishChange",
			"call PrepareToPVEManager.OnClickBattingChange", "screen", "call PrepareToPVEManager.OnClickGoToPVE", "wait 80", "screen" }));
		Assert.Contains("PrepareToPVEManager/tx_Reward = \"재산의 3%\"", st_Second);
		Assert.Contains("PrepareToPVEManager/tx_MaxSpeed = \"10\"", st_Second);
		Assert.Contains("GoToWorkManager/tf_YourDataList_0/Child1 = \"Belial\"", st_Second);
		Assert.Contains("tf_PVEResult/Child0/Child0/Child1/Child0/Child0 = \"Belial\\n", st_Second);
		Assert.Contains("tf_PVEResult/Child0/Child1/Child0 = \"2등\"", st_Second);
		Assert.Contains("2등 상금 <color=#B60400FF>3,750만</color>", st_Second);
		Assert.Contains("총 재산 <color=#FEB030FF>100,750만</color>", st_Second);
		// 100,000 − 3,000 staked (3 %) + 3,750 prize (3/4 of 5,000) = 100,750.
		Assert.Equal(100750, State.Num(lucifer.jo_Data, "lg_UserMoney"));
		Assert.Equal(300.0, (double)((JArray)State.Get(lucifer.jo_Data, "ja_UserChrRankList"))[1]["db_UserChrDevilPoint"]);
	}

	[Fact]
	public void J57_RankingRewardAndInfoPanels()
	{
		using Game g = new Game();
		User user = Ready(g, "Mammon");
		lock (g.Server.State)
		{
			// Total points 2,500 and per-character points 1,200 at rank-list index 2, so both show
			// on the ranking panel.
			State.Put(user.jo_Data, "db_UserDevilPoint", 2500.0);
			State.Put(user.jo_Data, "it_UserDevilRank", 2);
			((JArray)State.Get(user.jo_Data, "ja_UserChrRankList"))[2]["db_UserChrDevilPoint"] = 1200.0;
		}
		string st_Out = g.Run(Then(ToPVE, new[] { "call PrepareToPVEManager.OnClickDetail", "screen", "call PrepareToPVEManager.OnClickBack",
			"call PrepareToPVEManager.OnClickRewardList", "call PrepareToPVEManager.OnClickInfo", "screen", "call PrepareToPVEManager.OnClickBack", "wait 1", "scene" }));
		// Index 0 holds the output before the first screen dump; index 1 is the ranking panel and
		// index 2 is the screen after the detail, reward list and info clicks.
		string[] st_Screen = st_Out.Split("scene: ");
		Assert.Contains("[panel] PrepareToPVEManager/go_Ranking", st_Screen[1]);
		Assert.Contains("tx_DevilRankPoint = \"<size=100>전체\\n랭킹\\n</size>2500점\"", st_Screen[1]);
		Assert.Contains("tf_RankList_1/Child0 = \"1000점\\n<size=35>상위 50%</size>\"", st_Screen[1]);
		Assert.Contains("tf_RankList_5/Child0 = \"5000점\\n<size=35>상위 0.5%</size>\"", st_Screen[1]);
		Assert.Contains("tf_UserChrRankList_2/Child0 = \"1200점\"", st_Screen[1]);
		Assert.Contains("tf_UserChrRankList_1/Child0 = \"참가 전\"", st_Screen[1]);
		// Index 8 lies past the seven characters Ready creates, so it carries the not-recruited
		// label; index 1 has no points and shows the not-yet-raced label.
		Assert.Contains("tf_UserChrRankList_8/Child0 = \"영입 전\"", st_Screen[1]);
		Assert.DoesNotContain("go_Detail", st_Screen[1]);
		Assert.DoesNotContain("go_Ranking", st_Screen[2]);
		Assert.Contains("[panel] PrepareToPVEManager/go_Detail", st_Screen[2]);
		Assert.Contains("[panel] PrepareToPVEManager/go_RewardList", st_Screen[2]);
		Assert.Contains("[panel] PrepareToPVEManager/go_PVEInfo", st_Screen[2]);
		Assert.Contains("tx_RewardList = \"2,000만\\n1,500만\\n1,000만\\n500만\\n0만\"", st_Screen[2]);
		Assert.EndsWith("Main2", st_Out.Trim());
	}

	[Fact]
	public void J56_RaceChecksRankFatigueAndTicketBeforeAsking()
	{
		using Game g = new Game();
		Rivals(g, "Rival1", "Rival2", "Rival3", "Rival4");
		User user = Ready(g, "Asmodeus");
		// The same script is rerun from login after each state change, so each check sees a fresh
		// client.
		string[] st_Try = Then(ToPVE, new[] { "call PrepareToPVEManager.OnClickGoToPVE", "wait 1", "screen" });
		// Rank 2 is below the rank 3 the race needs, so the go_Rank panel opens instead of a race.
		lock (g.Server.State) State.Put(user.jo_Data, "it_UserDevilkingRank", 2);
		Assert.Contains("[panel] PrepareToPVEManager/go_Rank", g.Run(st_Try));

		lock (g.Server.State)
		{
			// Rank -1 gets past the rank check, so the fatigue check is the one that fails.
			State.Put(user.jo_Data, "it_UserDevilkingRank", -1);
			State.Put(user.jo_Data, "it_UserFatigue", 90);
			// The fatigue time is stamped now, so no recovery time has passed by the time the
			// check runs.
			State.Put(user.jo_Data, "dt_UserFatigueTime", State.Now());
		}
		Assert.Contains("UI/Popup(Clone)/tx_Title = \"피로 최대치\"", g.Run(st_Try));

		lock (g.Server.State)
		{
			State.Put(user.jo_Data, "it_UserFatigue", 0);
			State.Put(user.jo_Data, "it_UserPVETicket", 0);
		}
		// The popup's action button goes to the shop, hence Shop2(Clone) in the output.
		string st_Out = g.Run(Then(st_Try, new[] { "call PopupControl.OnClickAction", "wait 1", "screen" }));
		Assert.Contains("UI/Popup(Clone)/tx_Content = \"경쟁전티켓이 부족합니다\\n상점으로 이동하시겠습니까?\"", st_Out);
		Assert.Contains("Shop2(Clone)", st_Out);
		// Money and dt_UserPVETime are unchanged, which shows none of the three refusals started a
		// race or took a stake.
		Assert.Equal(100000, State.Num(user.jo_Data, "lg_UserMoney"));
		Assert.Equal("", (string)State.Get(user.jo_Data, "dt_UserPVETime"));
	}

	[Fact]
	public void J58_J62_EightCharacterRelayToItsRecord()
	{
		using Game g = new Game();
		User user = Ready(g, "Lucifer");
		using LivePlayer p = new LivePlayer(g);
		// Only seven slots are filled (index 6 is missing), so the go button opens the
		// not-all-placed popup, and the best record still reads 0.
		string st_Seven = p.Do(Then(ToAngelCom, Select(-1, 0, 1, 2, 3, 4, 5), new[] { "call PrepareToAngelComManager.OnClickGoToAngelCom", "wait 1", "screen" }));
		Assert.Contains("UI/Popup(Clone)/tx_Content = \"아직 마왕군들이\\n모두 배치되지 않았어요!\"", st_Seven);
		Assert.Contains("PrepareToAngelComManager/tx_Max = \"최고기록 <color=#FEB030FF>0층\\n0.0m</color>\"", st_Seven);

		p.Do(Then(Select(6), new[] { "call PrepareToAngelComManager.OnClickGoToAngelCom", "wait 1" }));
		// 20 clues fell to 10, so starting the tower run costs 10.
		Assert.Equal(10, State.Num(user.jo_Data, "it_UserAngelEvidence"));
		string st_Result = p.Relay();
		// The floor number is taken from the result text between the opening quote and the floor
		// character.
		string st_Floor = st_Result.Split("GoToWorkManager/tf_AngelResult/Child2 = \"")[1].Split('층')[0];
		for (int i = 1; i <= 8; i++) Assert.Matches("tf_AngelResult/Child1/Child" + i + "/Child0 = \"[0-9.]+m\"", st_Result);
		// The best record on the result screen is the one from before this run (0).
		Assert.Contains("GoToWorkManager/tf_AngelResult/Child0/Child0 = \"최고기록 - 0층, 0.0m\"", st_Result);
		Assert.Equal(long.Parse(st_Floor), State.Num(user.jo_Data, "it_UserGoToAngelMaxFloor"));
		Assert.EndsWith("Main2", p.Do("wait 3", "back", "wait 2", "scene").Trim());

		// The next visit shows the record kept.
		Assert.Contains("tx_Max = \"최고기록 <color=#FEB030FF>" + st_Floor + "층\\n", p.Do("call MainManager.OnClickSceneLoad PrepareToAngelCom", "wait 1", "screen"));
	}

	[Fact]
	public void J58_ServerRefusesTiredDevilKingAndMissingClues()
	{
		using Game g = new Game();
		User user = Ready(g, "Lucifer");
		// Two dumps close the script: screen for the popup and scene for the scene that is
		// current.
		string[] st_Go = { "call PrepareToAngelComManager.OnClickGoToAngelCom", "wait 1", "screen", "scene" };
		using (LivePlayer p = new LivePlayer(g))
		{
			p.Do(Then(ToAngelCom, Select(-1, 0, 1, 2, 3, 4, 5, 6)));
			// Tired on the server since the screen was opened (another device ran): NOT_EXISTS.
			lock (g.Server.State)
			{
				// Fatigue is raised after the screen opened, so the client did not see it and the
				// server is the one that refuses.
				State.Put(user.jo_Data, "it_UserFatigue", 85);
				State.Put(user.jo_Data, "dt_UserFatigueTime", State.Now());
			}
			string st_Out = p.Do(st_Go);
			Assert.Contains("UI/Popup(Clone)/tx_Title = \"피로 최대치\"", st_Out);
			Assert.EndsWith("PrepareToAngelCom", st_Out.Trim());
		}
		lock (g.Server.State) State.Put(user.jo_Data, "it_UserFatigue", 0);
		using (LivePlayer p = new LivePlayer(g))
		{
			p.Do(ToAngelCom);
			// 9 clues is one short of the 10 a run takes.
			lock (g.Server.State) State.Put(user.jo_Data, "it_UserAngelEvidence", 9);
			string st_Out = p.Do(st_Go);
			Assert.Contains("UI/Popup(Clone)/tx_Content = \"천족의 단서가 부족합니다\"", st_Out);
			Assert.EndsWith("PrepareToAngelCom", st_Out.Trim());
			// The client now knows the clues are short and refuses before asking.
			Assert.Contains("천족의 단서가 부족합니다", p.Do(Then(new[] { "call MainManager.OnClickSceneLoad PrepareToAngelCom" }, st_Go)));
		}
		// The refused attempts leave the clues and the best floor unchanged.
		Assert.Equal(9, State.Num(user.jo_Data, "it_UserAngelEvidence"));
		Assert.Equal(0, State.Num(user.jo_Data, "it_UserGoToAngelMaxFloor"));
	}

	/// <summary>The player driven a line at a time, for the tower relay whose floor banners wait for
	/// their animation events (NextStageControl.CallMakeStage, CallStartRun; in a boss hall then
	/// GoToWorkManager.BossSpeach, BossRun) while the run is stopped.</summary>
	sealed class LivePlayer : IDisposable
	{
		/// <summary>
		/// The child player process; its stdin and stdout carry commands and printed output for the
		/// whole test.
		/// </summary>
		readonly Process p;

		public LivePlayer(Game g)
		{
			// Runs the GamePlayer assembly under dotnet with all three standard streams
			// redirected.
			ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			psi.ArgumentList.Add(typeof(GamePlayer).Assembly.Location);
			psi.Environment["GAME_SERVER_URL"] = g.Server.Url;
			psi.Environment["PLAYER_DATA_DIR"] = g.DataDir;
			psi.Environment["LANG"] = "ko_KR.UTF-8";
			p = Process.Start(psi);
			// Stderr is read and discarded so the child never blocks on a full error pipe.
			p.ErrorDataReceived += (s, e) => { };
			p.BeginErrorReadLine();
		}

		/// <summary>Runs the commands and returns what they printed.</summary>
		public string Do(params string[] commands)
		{
			// mark is not a known command, so the player's error line for it marks where this
			// batch's output ends.
			foreach (string st in commands.Append("mark")) p.StandardInput.WriteLine(st);
			p.StandardInput.Flush();
			List<string> al = new List<string>();
			// Reading also stops on end of stream (null), which happens if the process exits
			// early.
			for (string st = p.StandardOutput.ReadLine(); st != null && st != "[error] unknown command: mark"; st = p.StandardOutput.ReadLine()) al.Add(st);
			return string.Join("\n", al);
		}

		/// <summary>Runs the relay second by second, doing each floor banner's events, until the
		/// result has counted every character; returns that screen.</summary>
		public string Relay()
		{
			// The tx_Time line from the previous second; a repeat of it means the clock has
			// stopped.
			string st_Time = null;
			// At most 300 one-second steps; if no result appears in that time the method returns
			// "".
			for (int i = 0; i < 300; i++)
			{
				string st = Do("wait 1", "screen");
				// Once the result appears, 12 more seconds let it count every character before the
				// screen is taken.
				if (st.Contains("tf_AngelResult")) return Do("wait 12", "screen");
				string st_Now = st.Split('\n').FirstOrDefault(l => l.Contains("tx_Time"));
				// A stopped clock with the floor banner on screen means the run is waiting for the
				// banner's animation events.
				if (st_Now == st_Time && st.Contains("tx_AngelNextStage"))
				{
					Do("call NextStageControl.CallMakeStage", "wait 1", "call NextStageControl.CallStartRun");
					// A boss hall (every fifth floor): the zoom's and the boss's transform's events.
					if (int.Parse(st.Split("tx_AngelNextStage = \"")[1].Split('층')[0].Split(' ')[2]) % 5 == 0)
						Do("wait 1", "call GoToWorkManager.BossSpeach", "wait 2", "call GoToWorkManager.BossRun");
				}
				// This second's clock becomes the reference for the next comparison.
				st_Time = st_Now;
			}
			return "";
		}

		public void Dispose()
		{
			// quit asks the player to exit; if it is still running after 20 s, the whole process
			// tree is killed.
			p.StandardInput.WriteLine("quit");
			p.StandardInput.Close();
			if (!p.WaitForExit(20000)) p.Kill(true);
			p.Dispose();
		}
	}
}
