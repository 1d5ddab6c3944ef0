// Stands in for the game's server: the work run — starting it (GoToWork, GoToWorkNPC: the StageData the
// client hands to the GoToWork scene), its result (GoToWorkResult_v5) and the quiz after a boss run
// (QuizAnswer). Figures the client shows are taken from it (pay, difficulty, the 4th run of a company
// is a boss run, fatigue gate 90); the rest are plain choices, named below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Endpoints
	{
		// Each user's runs started and not yet posted (by st_SecretKey) and the quiz a boss win opened.
		static readonly ConditionalWeakTable<User, RunBook> ht_RunBook = new ConditionalWeakTable<User, RunBook>();
		const int it_RunFatigue = 10;       // a run's fatigue (the taxi shows +5; the client allows a run up to 90)
		// a run: 80 s for three stages of 4 map pieces (80 units; a new devil king runs about 4 units a second)
		const float fl_StartTime = 80f;
		const int it_MapCount = 4;
		static readonly int[] it_NPCMoneyList = { 100, 200, 300, 400, 500, 600 };   // Params.it_NPCMoneyList (만)
		const int it_ConquerorBuff = 10;    // % of every run while the conqueror's buff hour runs (a plain choice)

		#region G. Going to work
		/// <summary>A run for one of the user's companies: it_ComChr 0 the devil king, 1/2 the character in that
		/// slot; pay as PrepareToWork shows it (hard ×1.5, stage level 100/60/35/20 %).</summary>
		public static Reply GoToWork(Req r)
		{
			JObject jo_Com = ComList(r.Data).FirstOrDefault(j => (int)j["it_ComIdx"] == r.I("it_ComIdx")) as JObject;
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists");
			int it_ComChr = r.I("it_ComChr"), it_StageLevel = Math.Max(0, r.I("it_StageLevel", -1)), it_Hard = r.I("it_HardMode");
			int it_UserChrIdx = it_ComChr == 1 || it_ComChr == 2 ? (int)(jo_Com["it_ComChr" + it_ComChr] ?? -1) : -1;
			if ((int)jo_Com["it_ComSort"] == -1) return NPCRun(r, it_UserChrIdx, it_Hard);
			long lg_Money = (long)((long)jo_Com["lg_ComPay"] * (it_Hard == 1 ? 1.5f : 1f));
			lg_Money = (long)(lg_Money * new[] { 1f, 0.6f, 0.35f, 0.2f }[Math.Min(it_StageLevel, 3)]);
			long lg_Size = (long)jo_Com["lg_ComCurrentSize"], lg_Max = Math.Max(1, (long)jo_Com["lg_ComMaxSize"]);
			int it_Level = (int)jo_Com["it_ComLevel"], it_Min = 40 + it_Level * 2, it_Max = 80 + it_Level * 4;
			int it_Difficulty = (lg_Size < lg_Max ? (int)(it_Min + (it_Max - it_Min) * lg_Size / lg_Max) : it_Max) - it_StageLevel * 20;
			int it_PlayCount = (int)(jo_Com["it_ComPlayCount"] ?? 0);
			Reply reply = StartRun(r, it_UserChrIdx, (int)jo_Com["it_ComIdx"], lg_Money, it_Difficulty, it_PlayCount % 4 == 3, it_PlayCount / 4, it_Hard);
			if (reply.Code != Codes.OK) return reply;
			JArray ja_Buff = new JArray();
			JObject jo_Chr = UserChr(r.Data, it_UserChrIdx);
			if (jo_Chr != null) ja_Buff.Add(new JObject(new JProperty("it_UserChrIdx", it_UserChrIdx), new JProperty("it_UserChrBuffCount", jo_Chr["it_UserChrBuffCount"] ?? 0)));
			return reply.Add("it_ComIdx", (int)jo_Com["it_ComIdx"]).Add("it_BonusTime", 10).Add("ja_UserChrBuffCountList", ja_Buff);
		}

		/// <summary>A run for the story company (devil king below CEO); the run that fills the EXE bar
		/// (promotion) is a boss run.</summary>
		public static Reply GoToWorkNPC(Req r) { return NPCRun(r, -1, 0); }

		/// <summary>The story company (it_ComIdx -1, it_ComSort -1 in the user's company list) pays
		/// Params.it_NPCMoneyList[rank] (hard ×1.5) at a difficulty by rank, as PrepareToWork shows them.</summary>
		static Reply NPCRun(Req r, int it_UserChrIdx, int it_Hard)
		{
			int it_Rank = (int)State.Num(r.Data, "it_UserDevilkingRank"), it_EXE = (int)State.Num(r.Data, "it_UserDevilkingEXE");
			int it_Difficulty = it_Rank == 0 ? 0 : new[] { 0, 15, 27, 42, 57, 72 }[Math.Min(Math.Max(it_Rank, 0), 5)] + it_EXE / 100 * 3;
			bool bl_Boss = it_Rank >= 1 && it_EXE + 100 >= Bar(r.Data);
			long lg_Money = (long)(it_NPCMoneyList[Math.Min(Math.Max(it_Rank, 0), 5)] * (it_Hard == 1 ? 1.5f : 1f));
			// the promotion boss of each rank is the one whose speech BossControl.InitialSpeach and the story's
			// dialogs pair with it: rank 1 Dragon, 2 Beelzebub, 3 Poseidon, 4 Guardian, 5 Domperignon (Params.Boss)
			Reply reply = StartRun(r, it_UserChrIdx, -1, lg_Money, it_Difficulty, bl_Boss, new[] { 0, 4, 1, 2, 3, 5 }[Math.Min(Math.Max(it_Rank, 0), 5)], it_Hard);
			return reply.Code != Codes.OK ? reply : reply.Add("it_ComIdx", -1).Add("it_BonusTime", 10).Add("ja_UserChrBuffCountList", new JArray());
		}

		/// <summary>Fatigue (recovered as the client counts it: 10 per full 6 minutes) above 90 answers LACK;
		/// else the fatigue of a run is taken and the stage and runner are handed out under a new key.</summary>
		static Reply StartRun(Req r, int it_UserChrIdx, int it_ComIdx, long lg_Money, int it_Difficulty, bool bl_Boss, int it_BossNum, int it_Hard)
		{
			int it_Fatigue = (int)State.Num(r.Data, "it_UserFatigue");
			it_Fatigue = Math.Max(0, it_Fatigue - (int)Math.Max(0, (DateTime.UtcNow - State.Date(r.Data, "dt_UserFatigueTime")).TotalMinutes / 6) * 10);
			if (it_Fatigue > 90) return new Reply(Codes.LACK, "UserFatigue Lack");
			State.Put(r.Data, "it_UserFatigue", Math.Min(100, it_Fatigue + it_RunFatigue));
			State.Put(r.Data, "dt_UserFatigueTime", State.Now());
			it_Difficulty = Math.Max(1, it_Difficulty);
			// bosses of a work run: Params.Boss 0-5 (the Angel ones are the angel company's); a company's in turn
			int it_BossSort = bl_Boss ? ((it_BossNum % 6) + 6) % 6 : -1;
			string st_SecretKey = Guid.NewGuid().ToString("N");
			ht_RunBook.GetOrCreateValue(r.user).ht_Run[st_SecretKey] = JObject.FromObject(new
			{
				it_ComIdx, it_UserChrIdx, it_GameSort = bl_Boss ? 1 : 0, it_BossSort, lg_Money, it_Difficulty, it_Hard
			});
			Reply reply = Copy(new Reply(), r.Data, "it_UserFatigue", "dt_UserFatigueTime")
				.Add("it_UserChrIdx", it_UserChrIdx).Add("st_SecretKey", st_SecretKey).Add("lg_Money", lg_Money)
				.Add("it_Difficulty", it_Difficulty).Add("it_GameSort", bl_Boss ? 1 : 0).Add("it_BossSort", it_BossSort)
				// people gap by the client's MoveStage formula
				.Add("fl_StartTime", fl_StartTime).Add("it_MapCount", it_MapCount).Add("fl_PeopleGap", 15f - (it_Difficulty - 1) / 25f)
				.Add("it_ConstructionCount", Math.Min(3, it_Difficulty / 30)).Add("it_CatCount", Math.Min(3, it_Difficulty / 40))
				// two time machines, the first at 70 units, then 80 on; one item box to pick up
				.Add("it_TimeMachineCount", 2).Add("fl_FirstTimeMachinePosX", 70f).Add("fl_TimeMachineGap", 80f).Add("it_GetItem", 1)
				.Add("it_UserTimeMachineCount", State.ShopCount(r.Data, it_ShopTimeMachineTicket));
			JObject jo_Chr = UserChr(r.Data, it_UserChrIdx);
			if (jo_Chr == null)
			{
				JObject jo_Weapon = Weapon(r.Data, (int)State.Num(r.Data, "it_UserDevilkingWeaponIdx"));
				return reply.Add("it_UserSkillIdx", State.Num(r.Data, "it_UserDevilkingUseSkillIdx"))
					.Add("it_UserMaxSpeed", DevilkingStat(r, "MaxSpeed", true)).Add("it_UserAccel", DevilkingStat(r, "Accel", true))
					.Add("it_UserMana", DevilkingStat(r, "Mana", true)).Add("it_UserAvoid", DevilkingStat(r, "Avoid", true))
					.Add("it_UserFury", DevilkingStat(r, "Fury", false) + WeaponStat(jo_Weapon, "Fury")).Add("it_UserLucky", DevilkingStat(r, "Lucky", false) + WeaponStat(jo_Weapon, "Lucky"))
					.Add("it_UserStrength", DevilkingStat(r, "Strength", false) + WeaponStat(jo_Weapon, "Strength")).Add("it_UserPower", DevilkingStat(r, "Power", false) + WeaponStat(jo_Weapon, "Power"));
			}
			JObject jo_ChrWeapon = Weapon(r.Data, (int)(jo_Chr["it_UserChrWeaponIdx"] ?? -1));
			Func<string, int> Chr = st => (int)(jo_Chr["it_Chr" + st] ?? 0) + (int)(jo_Chr["it_UserChrAdd" + st] ?? 0);
			return reply.Add("it_UserSkillIdx", (int)(jo_Chr["it_ChrSkillIdx"] ?? 0))
				.Add("it_UserMaxSpeed", Chr("MaxSpeed")).Add("it_UserAccel", Chr("Accel")).Add("it_UserMana", Chr("Mana")).Add("it_UserAvoid", Chr("Avoid"))
				.Add("it_UserFury", Chr("Fury") + WeaponStat(jo_ChrWeapon, "Fury")).Add("it_UserLucky", Chr("Lucky") + WeaponStat(jo_ChrWeapon, "Lucky"))
				.Add("it_UserStrength", Chr("Strength") + WeaponStat(jo_ChrWeapon, "Strength")).Add("it_UserPower", Chr("Power") + WeaponStat(jo_ChrWeapon, "Power"));
		}
		#endregion

		#region I. The run scene
		/// <summary>The result of a run started under st_SecretKey (ERROR for an unknown or used key). Time machine
		/// tickets used are taken (NOT_EXISTS when none is left). A run with time left (the time given —
		/// 80 s and 10 s for each time machine picked up, ticket or ad — less fl_Time) is a win: pay times the
		/// buffs the result screen adds (combo rank ×5 %, the staff's levels and special buffs, the cooperation, the company
		/// booster +100 %, the conqueror's and the event buff),
		/// the bonus letters' money (pay × it_Bonus %, as the run shows it), 1 % of pay a second left, the
		/// item boxes picked up, company growth, devil-king EXE (+100; the bar full is a promotion, or fame
		/// for a CEO), the runner's career, daily mission counts; a boss win opens one quiz.</summary>
		public static Reply GoToWorkResult_v5(Req r)
		{
			RunBook book = ht_RunBook.GetOrCreateValue(r.user);
			JObject jo_Run, d = r.Data;
			if (!book.ht_Run.TryGetValue(r.S("st_SecretKey") ?? "", out jo_Run)) return new Reply(Codes.ERROR, "SecretKey Not Exists");
			book.ht_Run.Remove(r.S("st_SecretKey"));
			int it_ComIdx = (int)jo_Run["it_ComIdx"];
			JObject jo_Com = ComList(d).FirstOrDefault(j => (int)j["it_ComIdx"] == it_ComIdx) as JObject;
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists");
			bool bl_Ticket = r.S("it_UserTimeMachineUse") == "1";
			int it_Ticket = State.ShopCount(d, it_ShopTimeMachineTicket);
			if (bl_Ticket && it_Ticket <= 0) return new Reply(Codes.NOT_EXISTS, "TimeMachineTicket Not Exists");
			if (bl_Ticket) State.SetShopCount(d, it_ShopTimeMachineTicket, --it_Ticket);
			float fl_Given = fl_StartTime + 10 * (r.I("it_TimeMachineCount") + (bl_Ticket ? 1 : 0) + (r.S("it_ADTimeMachineUse") == "1" ? 1 : 0));
			float fl_LeftTime = Math.Max(0f, fl_Given - r.F("fl_Time"));
			Reply reply = new Reply().Add("it_ComIdx", it_ComIdx).Add("it_UserTimeMachineCount", it_Ticket);
			if (fl_LeftTime < 0.01f) return reply.Add("it_Result", 0);

			int it_Hard = (int)jo_Run["it_Hard"], it_UserChrIdx = (int)jo_Run["it_UserChrIdx"], it_Combo = r.I("it_ComboCount");
			long lg_Money = (long)jo_Run["lg_Money"];
			bool bl_Own = (int)jo_Com["it_ComSort"] != -1;
			// the combo rank as the result screen counts it from the gauge (steps 5, 10, 15 …), D 0 … SS 5
			int it_ComboRank = 0;
			for (float fl_Sum = 0; fl_Sum + (it_ComboRank + 1) * 5 <= r.F("fl_ComboGage") && it_ComboRank < 5; it_ComboRank++, fl_Sum += it_ComboRank * 5) { }
			// none of the buffs below within 24 h of a time-zone change: the conqueror's while any user's RuleTheWorldBoost_v2
			// hour runs, the user's work buff mails (event sort 4, sub sort "0") that run now, the company's cooperation
			DateTime dt_Now = DateTime.UtcNow;
			bool bl_BuffOn = !TimeZoneLocked(d);
			int it_RuleTheWorldBuff = bl_BuffOn && r.state.al_User.Any(u => dt_Now - State.Date(u.jo_Data, "dt_RuleTheWorldBuffTime") < TimeSpan.FromHours(1)) ? it_ConquerorBuff : 0;
			int it_EventBuff = !bl_BuffOn ? 0 : EventArray(d).OfType<JObject>().Where(j => (int)j["it_EventSort"] == 4 && (string)j["st_EventSubSort"] == "0"
				&& State.Date(j, "dt_EventStartTime") <= dt_Now && dt_Now <= State.Date(j, "dt_EventFinishTime")).Sum(j => int.Parse((string)j["st_EventSubCount"]));
			float fl_Buff = it_ComboRank * 5 + it_RuleTheWorldBuff + it_EventBuff;
			int it_GrowBuff = 0;
			JArray ja_Buff = new JArray();
			reply.Add("it_Result", 1).Add("fl_ComboBoost", (float)(it_ComboRank * 5)).Add("it_RuleTheWorldBuff", it_RuleTheWorldBuff).Add("it_EventBuff", it_EventBuff);
			if (it_ComIdx != -1)
			{
				JObject[] jo_Staff = new[] { "it_ComChr1", "it_ComChr2" }.Select(k => UserChr(d, (int)(jo_Com[k] ?? -1))).Where(j => j != null).ToArray();
				int it_LevelSum = jo_Staff.Sum(j => (int)(j["it_UserChrLevel"] ?? 0)), it_ChrBuff = 0;
				// a staff member's special buff (Chr2 shows factor × career): Dracula's pay +level %, the zombie's
				// run reward +2·level % (both in the salary buff), the human friend's company growth +level %; each
				// spends one of its stacks
				foreach (JObject jo in jo_Staff.Where(j => (int)(j["it_UserChrBuffCount"] ?? 0) > 0 && (int)j["it_ChrIdx"] <= 2))
				{
					int it_Level = (int)(jo["it_UserChrLevel"] ?? 0), it_Sort = (int)jo["it_ChrIdx"];
					if (it_Sort == 1) it_GrowBuff += it_Level;
					else it_ChrBuff += (it_Sort == 2 ? 2 : 1) * it_Level;
					jo["it_UserChrBuffCount"] = (int)jo["it_UserChrBuffCount"] - 1;
					ja_Buff.Add(new JObject(new JProperty("it_UserChrIdx", jo["it_UserChrIdx"]), new JProperty("it_UserChrBuffCount", jo["it_UserChrBuffCount"])));
				}
				bool bl_Boost = State.Date(jo_Com, "dt_ComBoostTime").AddMinutes(30) >= DateTime.UtcNow;
				// the partner's fame and the buff ComEdit shows for it: (partner − own fame)·2 + 20, held to 1..40
				JToken jt_Co = bl_BuffOn ? (State.Get(d, "ja_CooperationList") as JArray)?.FirstOrDefault(j => (int)j["it_ComIdx"] == it_ComIdx) : null;
				int it_CoFame = jt_Co == null ? 0 : (int)jt_Co["it_UserDevilkingFame"];
				int it_CoBoost = jt_Co == null ? 0 : Math.Clamp((it_CoFame - (int)State.Num(d, "it_UserDevilkingFame")) * 2 + 20, 1, 40);
				fl_Buff += it_LevelSum + it_ChrBuff + it_CoBoost + (bl_Boost ? 100 : 0);
				reply.Add("it_ComChrLevelSum", it_LevelSum).Add("it_ComChrBuff", it_ChrBuff).Add("it_CooperationFame", it_CoFame).Add("it_CooperationBoost", it_CoBoost).Add("it_ComBoost", bl_Boost ? 1 : 0);
			}
			long lg_Bonus = lg_Money * r.I("it_Bonus") / 100, lg_LeftTimeMoney = (long)(lg_Money * fl_LeftTime / 100f);
			State.AddNum(d, "lg_UserMoney", (long)(lg_Money * (1 + fl_Buff * 0.01f)) + lg_Bonus + lg_LeftTimeMoney);

			// company growth: 10 points (15 hard) of its size (more with the human friend's buff), times the buffs;
			// the story company does not grow
			int it_AddComExe = it_Hard == 1 ? 15 : 10;
			long lg_Max = Math.Max(1, (long)jo_Com["lg_ComMaxSize"]);
			float fl_ComGrow = it_AddComExe * (100 + it_GrowBuff) / 100f / lg_Max;
			if (bl_Own) jo_Com["lg_ComCurrentSize"] = Math.Min(lg_Max, (long)jo_Com["lg_ComCurrentSize"] + (long)(fl_ComGrow * lg_Max * (100 + fl_Buff) / 100));
			jo_Com["it_ComPlayCount"] = (int)(jo_Com["it_ComPlayCount"] ?? 0) + 1;

			// items picked up (at most the run's one box): skin piece, PVE ticket or devil gold (box codes 0-2)
			JArray ja_Item = new JArray();
			for (int i = 0; i < Math.Min(1, r.I("it_GetItemCount")); i++)
			{
				int it_Code = new Random().Next(3);
				Grant(r, new[] { 2, 3, 1 }[it_Code], 1);
				ja_Item.Add(it_Code);
			}

			reply.Add("it_UserGoToWorkHard", it_Hard).Add("it_AddComExe", it_AddComExe).Add("fl_LeftTime", fl_LeftTime).Add("lg_ComMoney", lg_Money)
				.Add("lg_UserBonusMoney", lg_Bonus).Add("fl_ComGrow", bl_Own ? fl_ComGrow : 0f).Add("lg_LeftTimeMoney", lg_LeftTimeMoney)
				.Add("ja_UserGetItemList", ja_Item).Add("it_AddUserDevilkingEXE", 100).Add("it_DevilkingMaxEXE", State.Num(d, "it_UserDevilkingMaxEXE"));
			Promote(r, reply);

			// a new day (Korean time) starts the daily missions over, as DailyMission does
			MissionDay(d, reply);
			State.AddNum(d, "it_UserDailyMissionRun", 1);
			State.Put(d, "it_UserDailyMissionCombo", Math.Max(State.Num(d, "it_UserDailyMissionCombo"), it_Combo));
			if ((int)jo_Run["it_BossSort"] == 5) State.AddNum(d, "it_UserDomperignonCount", 1);
			State.AddNum(d, "it_UserComRunCount", 1);
			JObject jo_Chr = UserChr(d, it_UserChrIdx);
			if (jo_Chr != null)
			{
				Career(jo_Chr, it_AddComExe * 10);
				reply.Add("it_UserChrRunCount", jo_Chr["it_UserChrRunCount"]).Add("it_UserChrLevel", jo_Chr["it_UserChrLevel"])
					.Add("it_UserChrExe", jo_Chr["it_UserChrExe"]).Add("dt_UserChrRefreshTime", jo_Chr["dt_UserChrRefreshTime"]);
			}
			if (State.Num(d, "it_UserTutorialWatch") == 1)
			{
				State.Put(d, "it_UserTutorialWatch", 2);
				reply.Add("it_UserTutorialWatch", 2);
			}
			if ((int)jo_Run["it_GameSort"] == 1) book.bl_Quiz = true;
			return Copy(reply, d, "it_UserDailyMissionRun", "it_UserDailyMissionCombo", "it_UserDomperignonCount", "lg_UserMoney", "it_UserSkinPiece",
					"it_UserPVETicket", "it_UserDevilGold", "it_UserAngelEvidence", "it_UserDevilkingEXE", "it_UserComRunCount")
				.Add("ja_UserChrBuffCountList", ja_Buff).Add("lg_ComCurrentSize", jo_Com["lg_ComCurrentSize"]).Add("lg_ComPay", jo_Com["lg_ComPay"])
				.Add("it_ComPlayCount", jo_Com["it_ComPlayCount"]).Add("it_UserChrIdx", it_UserChrIdx);
		}

		/// <summary>The quiz a boss win opens, answered right (DialogControl posts only a right answer): a shop
		/// item of sorts 0-3 or money (sort 4: the pay of the story company's rank), once. ALREADY for a quiz
		/// answered before, NOT_EXISTS when no boss win left one open.</summary>
		public static Reply QuizAnswer(Req r)
		{
			RunBook book = ht_RunBook.GetOrCreateValue(r.user);
			if (book.hs_QuizAnswered.Contains(r.I("it_QuizIdx"))) return new Reply(Codes.ALREADY, "Quiz Already");
			if (!book.bl_Quiz) return new Reply(Codes.NOT_EXISTS, "Quiz Not Exists");
			book.bl_Quiz = false;
			book.hs_QuizAnswered.Add(r.I("it_QuizIdx"));
			int it_Sort = new Random().Next(5), it_Count = 0;
			// reward sorts 0-3: Reinforce, MemoryInitialize, ComBoost, FatigueRecovery (Params.ShopSort 1, 2, 4, 0)
			if (it_Sort < 4) Grant(r, 10 + new[] { 1, 2, 4, 0 }[it_Sort], 1);
			else Grant(r, 0, it_Count = it_NPCMoneyList[Math.Min(Math.Max((int)State.Num(r.Data, "it_UserDevilkingRank"), 0), 5)]);
			long lg_Quiz = State.AddNum(r.Data, "it_UserQuizCount", 1);
			return new Reply().Add("it_QuizRewardSort", it_Sort).Add("it_QuizRewardCount", it_Count).Add("it_UserQuizCount", lg_Quiz);
		}
		#endregion

		#region run helpers
		class RunBook
		{
			public Dictionary<string, JObject> ht_Run = new Dictionary<string, JObject>();
			public bool bl_Quiz;
			public HashSet<int> hs_QuizAnswered = new HashSet<int>();
		}

		// EXE needed for the next rank (ranks 0-5; the story's dialogs sit at these EXE steps); a CEO's fame step
		static readonly int[] it_MaxEXEList = { 100, 400, 800, 800, 800, 900 };
		const int it_FameEXE = 1000, it_RunLevelUpDevilGold = 10;

		// The EXE at which a devil king below CEO is promoted; rank 5 stops at 800, where the story has him
		// found a company (ComMake makes him CEO).
		static int Bar(JObject d)
		{
			return State.Num(d, "it_UserDevilkingRank") == 5 ? 800 : (int)State.Num(d, "it_UserDevilkingMaxEXE");
		}

		/// <summary>+100 EXE; a full bar makes the next rank with +5 speed, acceleration and mana and +1 avoid,
		/// or, for a CEO, one more fame; either gives devil gold.</summary>
		static void Promote(Req r, Reply reply)
		{
			JObject d = r.Data;
			int it_Rank = (int)State.Num(d, "it_UserDevilkingRank"), it_Max = it_Rank == -1 ? (int)State.Num(d, "it_UserDevilkingMaxEXE") : Bar(d);
			long lg_EXE = State.AddNum(d, "it_UserDevilkingEXE", 100);
			if (it_Rank == 5) State.Put(d, "it_UserDevilkingEXE", lg_EXE = Math.Min(lg_EXE, 800));
			// as the result screen does at rank 5 / 800 EXE: the story company is left, the next company is his own
			if (it_Rank == 5 && lg_EXE == 800) foreach (JToken jt in ComList(d).Where(j => (int)j["it_ComSort"] == -1).ToList()) jt.Remove();
			reply.Add("it_UserDevilkingLevelUp", lg_EXE >= it_Max && it_Rank != 5 ? 1 : 0);
			if (lg_EXE < it_Max || it_Rank == 5) return;
			State.AddNum(d, "it_UserDevilGold", it_RunLevelUpDevilGold);
			if (it_Rank == -1)
			{
				State.Put(d, "it_UserDevilkingEXE", lg_EXE - it_Max);
				State.AddNum(d, "it_UserDevilkingFame", 1);
				State.Put(d, "it_UserDevilkingMaxEXE", it_FameEXE);
				Copy(reply, d, "it_UserDevilkingFame", "it_UserDevilkingMaxEXE");
			}
			else
			{
				State.Put(d, "it_UserDevilkingRank", ++it_Rank);
				State.Put(d, "it_UserDevilkingEXE", 0);
				State.Put(d, "it_UserDevilkingMaxEXE", it_MaxEXEList[it_Rank]);
				foreach (string st in new[] { "MaxSpeed", "Accel", "Mana" }) State.AddNum(d, "it_UserDevilking" + st, 5);
				State.AddNum(d, "it_UserDevilkingAvoid", 1);
				Copy(reply, d, "it_UserDevilkingRank", "it_UserDevilkingMaxEXE", "it_UserDevilkingMaxSpeed", "it_UserDevilkingAccel", "it_UserDevilkingMana", "it_UserDevilkingAvoid");
			}
			Copy(reply, d, "it_UserDevilkingEXE").Add("it_LevelUpDevilGold", it_RunLevelUpDevilGold);
		}

		/// <summary>A character's career: EXE fades 100 per 3 hours since dt_UserChrRefreshTime (down a level, not
		/// below levels 1, 4, 8), as the result screen counts it; then the run's EXE, a level each level × 400.</summary>
		static void Career(JObject jo_Chr, int it_AddExe)
		{
			int it_Level = (int)(jo_Chr["it_UserChrLevel"] ?? 1);
			int it_Exe = (int)(jo_Chr["it_UserChrExe"] ?? 0) - (int)((DateTime.UtcNow - State.Date(jo_Chr, "dt_UserChrRefreshTime")).TotalMilliseconds / 10800000) * 100;
			if (it_Exe < 0 && (it_Level == 1 || it_Level == 4 || it_Level == 8)) it_Exe = 0;
			while (it_Exe < 0)
			{
				it_Level--;
				it_Exe += it_Level * 400;
				if (it_Exe < 0 && (it_Level == 1 || it_Level == 4 || it_Level == 8)) it_Exe = 0;
			}
			it_Exe += it_AddExe;
			while (it_Exe >= it_Level * 400) it_Exe -= it_Level++ * 400;
			jo_Chr["it_UserChrLevel"] = it_Level;
			jo_Chr["it_UserChrExe"] = it_Exe;
			jo_Chr["it_UserChrRunCount"] = (int)(jo_Chr["it_UserChrRunCount"] ?? 0) + 1;
			jo_Chr["dt_UserChrRefreshTime"] = State.Now();
		}

		const int it_ShopTimeMachineTicket = 3;    // Params.ShopSort.TimeMachineTicket

		static JArray ComList(JObject jo_Data) { return State.List(jo_Data, "ja_ComList"); }

		static JObject UserChr(JObject jo_Data, int it_UserChrIdx)
		{
			if (it_UserChrIdx < 0) return null;
			return (State.Get(jo_Data, "ja_UserChrList") as JArray)?.FirstOrDefault(j => (int?)j["it_UserChrIdx"] == it_UserChrIdx) as JObject;
		}

		static int WeaponStat(JObject jo_Weapon, string st_Stat) { return jo_Weapon == null ? 0 : (int)(jo_Weapon["it_Weapon" + st_Stat] ?? 0); }

		static int DevilkingStat(Req r, string st_Stat, bool bl_Add)
		{
			return (int)State.Num(r.Data, "it_UserDevilking" + st_Stat) + (bl_Add ? (int)State.Num(r.Data, "it_UserDevilkingAdd" + st_Stat) : 0);
		}
		#endregion
	}
}
