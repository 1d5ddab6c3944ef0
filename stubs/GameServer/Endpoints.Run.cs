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
		// Runs started and not yet posted, by st_SecretKey (one user's runs on that user).
		static readonly ConditionalWeakTable<User, Dictionary<string, JObject>> ht_RunList = new ConditionalWeakTable<User, Dictionary<string, JObject>>();
		const int it_RunFatigue = 10;       // a run's fatigue (the taxi shows +5; the client allows a run up to 90)
		static readonly int[] it_NPCMoneyList = { 100, 200, 300, 400, 500, 600 };   // Params.it_NPCMoneyList (만)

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
			bool bl_Boss = it_Rank >= 1 && it_EXE + 100 >= State.Num(r.Data, "it_UserDevilkingMaxEXE");
			long lg_Money = (long)(it_NPCMoneyList[Math.Min(Math.Max(it_Rank, 0), 5)] * (it_Hard == 1 ? 1.5f : 1f));
			Reply reply = StartRun(r, it_UserChrIdx, -1, lg_Money, it_Difficulty, bl_Boss, it_Rank - 1, it_Hard);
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
			// bosses of a work run: Params.Boss 0-5 (the Angel ones are the angel company's), in turn
			int it_BossSort = bl_Boss ? ((it_BossNum % 6) + 6) % 6 : -1;
			string st_SecretKey = Guid.NewGuid().ToString("N");
			ht_RunList.GetOrCreateValue(r.user)[st_SecretKey] = JObject.FromObject(new
			{
				it_ComIdx, it_UserChrIdx, it_GameSort = bl_Boss ? 1 : 0, it_BossSort, lg_Money, it_Difficulty, it_Hard
			});
			Reply reply = Copy(new Reply(), r.Data, "it_UserFatigue", "dt_UserFatigueTime")
				.Add("it_UserChrIdx", it_UserChrIdx).Add("st_SecretKey", st_SecretKey).Add("lg_Money", lg_Money)
				.Add("it_Difficulty", it_Difficulty).Add("it_GameSort", bl_Boss ? 1 : 0).Add("it_BossSort", it_BossSort)
				// a run: 60 s, 25 map pieces a stage (StageData's defaults); people gap by the client's MoveStage formula
				.Add("fl_StartTime", 60f).Add("it_MapCount", 25).Add("fl_PeopleGap", 15f - (it_Difficulty - 1) / 25f)
				.Add("it_ConstructionCount", Math.Min(3, it_Difficulty / 30)).Add("it_CatCount", Math.Min(3, it_Difficulty / 40))
				// two time machines, the first at 200 units, then every 500; one item box to pick up
				.Add("it_TimeMachineCount", 2).Add("fl_FirstTimeMachinePosX", 200f).Add("fl_TimeMachineGap", 500f).Add("it_GetItem", 1)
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

		#region run helpers
		const int it_ShopTimeMachineTicket = 3;    // Params.ShopSort.TimeMachineTicket

		static JArray ComList(JObject jo_Data)
		{
			JArray ja = State.Get(jo_Data, "ja_ComList") as JArray;
			if (ja == null) State.Put(jo_Data, "ja_ComList", ja = new JArray());
			return ja;
		}

		static JObject UserChr(JObject jo_Data, int it_UserChrIdx)
		{
			if (it_UserChrIdx < 0) return null;
			return (State.Get(jo_Data, "ja_UserChrList") as JArray)?.FirstOrDefault(j => (int?)j["it_UserChrIdx"] == it_UserChrIdx) as JObject;
		}

		static JObject Weapon(JObject jo_Data, int it_WeaponIdx)
		{
			if (it_WeaponIdx < 0) return null;
			return (State.Get(jo_Data, "ja_WeaponList") as JArray)?.FirstOrDefault(j => (int?)j["it_WeaponIdx"] == it_WeaponIdx) as JObject;
		}

		static int WeaponStat(JObject jo_Weapon, string st_Stat) { return jo_Weapon == null ? 0 : (int)(jo_Weapon["it_Weapon" + st_Stat] ?? 0); }

		static int DevilkingStat(Req r, string st_Stat, bool bl_Add)
		{
			return (int)State.Num(r.Data, "it_UserDevilking" + st_Stat) + (bl_Add ? (int)State.Num(r.Data, "it_UserDevilkingAdd" + st_Stat) : 0);
		}
		#endregion
	}
}
