// Stands in for the game's server: the competitive race (GoToPVE_v2, GoToPVEResult_v2) against
// runs other users recorded on this server, and the angel company tower relay (GoToAngelCom,
// GoToAngelComResult). Races and relays under way are kept by their secret key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Endpoints
	{
		/// <summary>A finished race as later rivals see it: the runner's YourData fields, the distance and the moves.</summary>
		class RaceRecord { public User user; public JObject jo_Your; public float fl_Distance; }

		/// <summary>A race or relay under way (from its start to its posted result).</summary>
		class RaceEntry { public User user; public int it_ChrIdx; public long lg_Prize; public JObject jo_Your; public List<RaceRecord> al_Rival; }

		class RaceBook
		{
			public List<RaceRecord> al_Record = new List<RaceRecord>();
			public Dictionary<string, RaceEntry> ht_Entry = new Dictionary<string, RaceEntry>();
		}

		static readonly ConditionalWeakTable<State, RaceBook> ht_RaceBook = new ConditionalWeakTable<State, RaceBook>();

		// ShopSort.PVETicket; the bets as the client shows them (3 %, 6 %, 10 % of money); a run's fatigue; the tower's clues.
		const int it_ShopPVETicket = 6;
		static readonly int[] it_BetPercentList = { 3, 6, 10 };
		const int it_RaceFatigue = 10, it_AngelEvidenceCost = 10;

		#region H. Competitive race
		/// <summary>Takes a ticket (the free ones first) and the bet, and hands out the stage with four
		/// rivals: other users' latest recorded runs first, then other users who have not raced yet.</summary>
		public static Reply GoToPVE_v2(Req r)
		{
			JObject d = r.Data;
			int it_Batting = r.I("it_PVEBatting", -1), it_UserChrIdx = r.I("it_UserChrIdx", -1);
			JObject jo_Your = RaceRunner(r, it_UserChrIdx);
			if (it_Batting < 0 || it_Batting > 2 || jo_Your == null) return new Reply(Codes.ERROR, "PVE Not Valid");
			long lg_Rank = State.Num(d, "it_UserDevilkingRank");
			if (lg_Rank != -1 && lg_Rank < 3) return new Reply(Codes.FAIL, "DevilkingRank Lack");
			if (RaceFatigue(d) > 80) return new Reply(Codes.NOT_EXISTS, "UserFatigue Max");
			int it_Shop = State.ShopCount(d, it_ShopPVETicket);
			if (State.Num(d, "it_UserPVETicket") + it_Shop <= 0) return new Reply(Codes.LACK, "PVETicket Lack");

			RaceBook book = ht_RaceBook.GetOrCreateValue(r.state);
			List<RaceRecord> al_Rival = book.al_Record.Where(x => x.user != r.user && !x.user.bl_SignedOut)
				.GroupBy(x => x.user).Select(g => g.Last()).OrderByDescending(x => book.al_Record.IndexOf(x)).ToList();
			foreach (User other in r.state.al_User.Where(u => u != r.user && !u.bl_SignedOut && u.Name != "" && al_Rival.All(x => x.user != u)))
			{
				al_Rival.Add(new RaceRecord { user = other, jo_Your = YourData(other, -1, RunnerStats(other.jo_Data, -1)), fl_Distance = 0f });
			}
			if (al_Rival.Count < 4) return new Reply(Codes.NOT_EXISTS, "Rival Not Exists");
			al_Rival = al_Rival.Take(4).ToList();

			if (State.Num(d, "it_UserPVETicket") > 0) State.AddNum(d, "it_UserPVETicket", -1);
			else State.SetShopCount(d, it_ShopPVETicket, --it_Shop);
			long lg_Bet = State.Num(d, "lg_UserMoney") * it_BetPercentList[it_Batting] / 100;
			State.AddNum(d, "lg_UserMoney", -lg_Bet);
			RaceTire(d);

			// The pool: the company levels' first prize the client shows (sum x 400), plus the bet.
			JArray ja_Com = State.Get(d, "ja_ComList") as JArray ?? new JArray();
			string st_Key = Guid.NewGuid().ToString("N");
			book.ht_Entry[st_Key] = new RaceEntry
			{
				user = r.user, it_ChrIdx = (int)jo_Your["it_YourChrIdx"], jo_Your = jo_Your, al_Rival = al_Rival,
				lg_Prize = ja_Com.Sum(c => (long)(c["it_ComLevel"] ?? 0)) * 400 + lg_Bet
			};
			JObject jo_Stats = RunnerStats(d, it_UserChrIdx);
			Reply reply = Copy(new Reply(), d, "it_UserFatigue", "dt_UserFatigueTime", "it_UserPVETicket").Add("it_UserShopPVETicket", it_Shop)
				.Add("st_SecretKey", st_Key).Add("it_GameSort", 2).Add("it_UserChrIdx", it_UserChrIdx)
				.Add("ja_YourList", new JArray(al_Rival.Select(x => x.jo_Your.DeepClone())));
			foreach (JProperty jp in jo_Stats.Properties()) reply.Data[jp.Name] = jp.Value;
			return reply;
		}

		/// <summary>Places the player among the rivals by distance, pays the place's share of the prize,
		/// moves the devil points and keeps the run as a record for later rivals.</summary>
		public static Reply GoToPVEResult_v2(Req r)
		{
			RaceBook book = ht_RaceBook.GetOrCreateValue(r.state);
			RaceEntry entry;
			string st_Key = r.S("st_UserGoToPVEKey") ?? "";
			if (!book.ht_Entry.TryGetValue(st_Key, out entry) || entry.user != r.user || entry.al_Rival == null) return new Reply(Codes.ERROR, "PVE Not Exists");
			book.ht_Entry.Remove(st_Key);
			JObject d = r.Data;
			float fl_Distance = r.F("fl_UserPVEDistance");
			JObject jo_Your = (JObject)entry.jo_Your.DeepClone();
			jo_Your["st_YourPVEData"] = r.S("st_UserPVEData") ?? "";

			// Places: runners of the same distance share one.
			var al_Runner = entry.al_Rival.Select(x => new { idx = x.user.it_UserIdx, fl = x.fl_Distance }).ToList();
			al_Runner.Add(new { idx = r.user.it_UserIdx, fl = fl_Distance });
			JArray ja_Place = new JArray(al_Runner.GroupBy(x => x.fl).OrderByDescending(g => g.Key)
				.Select(g => new JArray(g.Select(x => new JObject(new JProperty("it_UserIdx", x.idx), new JProperty("fl_UserPVEDistance", x.fl))))));
			int it_Result = ja_Place.Select((p, i) => new { p, i }).First(x => x.p.Any(m => (int)m["it_UserIdx"] == r.user.it_UserIdx)).i;
			int it_Behind = al_Runner.Count(x => x.fl < fl_Distance);

			long lg_Prize = entry.lg_Prize;
			// paid as the result screen shows it: the whole prize to the first, then quarters (truncated) down to the fourth
			State.AddNum(d, "lg_UserMoney", it_Result == 0 ? lg_Prize : it_Result < 4 ? lg_Prize / 4 * (4 - it_Result) : 0);

			// Devil points: 100 for each runner left behind; the rank is the last ja_RankList step reached.
			double db_Point = Math.Max(0, (double)(State.Get(d, "db_UserDevilPoint") ?? 0)) + it_Behind * 100;
			State.Put(d, "db_UserDevilPoint", db_Point);
			State.Put(d, "it_UserDevilRank", RaceRank(d, db_Point));
			JObject jo_ChrRank = (JObject)((JArray)State.Get(d, "ja_UserChrRankList"))[entry.it_ChrIdx + 1];
			double db_ChrPoint = Math.Max(0, (double)jo_ChrRank["db_UserChrDevilPoint"]) + it_Behind * 100;
			jo_ChrRank["db_UserChrDevilPoint"] = db_ChrPoint;
			jo_ChrRank["it_UserChrDevilRank"] = RaceRank(d, db_ChrPoint);
			jo_Your["it_YourDevilRank"] = State.Num(d, "it_UserDevilRank");
			jo_Your["db_YourDevilPoint"] = db_Point;
			State.Put(d, "dt_UserPVETime", State.Now());
			book.al_Record.Add(new RaceRecord { user = r.user, jo_Your = jo_Your, fl_Distance = fl_Distance });

			Reply reply = new Reply();
			MissionDay(d, reply);
			State.AddNum(d, "it_UserDailyMissionPVE", 1);
			return Copy(reply, d, "it_UserDailyMissionPVE", "dt_UserPVETime", "db_UserDevilPoint", "it_UserDevilRank", "lg_UserMoney")
				.Add("it_ChrIdx", entry.it_ChrIdx).Add("db_UserChrDevilPoint", db_ChrPoint).Add("it_UserChrDevilRank", jo_ChrRank["it_UserChrDevilRank"])
				.Add("ja_UserPVERankList", ja_Place).Add("it_Result", it_Result).Add("lg_UserGoToPVEMoney", lg_Prize);
		}
		#endregion

		#region H. Angel company tower
		/// <summary>Takes ten angel clues for a relay of eight different owned characters in the order given.</summary>
		public static Reply GoToAngelCom(Req r)
		{
			JObject d = r.Data;
			List<JObject> al_Order = new List<JObject>();
			foreach (string st in (r.S("st_ChrOrderList") ?? "").Split(','))
			{
				int it_ChrIdx;
				if (!int.TryParse(st, NumberStyles.Integer, CultureInfo.InvariantCulture, out it_ChrIdx)) return new Reply(Codes.ERROR, "ChrOrderList Not Valid");
				JObject jo_Chr = it_ChrIdx == -1 ? null : RaceChr(d, "it_ChrIdx", it_ChrIdx);
				if (it_ChrIdx != -1 && jo_Chr == null) return new Reply(Codes.ERROR, "Chr Not Exists");
				JObject jo_Stats = RunnerStats(d, it_ChrIdx == -1 ? -1 : (int)jo_Chr["it_UserChrIdx"]);
				JObject jo_Order = new JObject(new JProperty("it_UserChrIdx", jo_Stats["it_UserChrIdx"]), new JProperty("it_ChrIdx", it_ChrIdx),
					new JProperty("it_ChrSkillIdx", jo_Stats["it_UserSkillIdx"]));
				foreach (string st_Stat in new[] { "MaxSpeed", "Accel", "Mana", "Avoid", "Fury", "Lucky", "Strength", "Power" }) jo_Order["it_Chr" + st_Stat] = jo_Stats["it_User" + st_Stat];
				al_Order.Add(jo_Order);
			}
			if (al_Order.Count != 8 || al_Order.Select(j => (int)j["it_ChrIdx"]).Distinct().Count() != 8) return new Reply(Codes.ERROR, "ChrOrderList Not Valid");
			if (RaceFatigue(d) > 80) return Copy(new Reply(Codes.NOT_EXISTS, "UserFatigue Max"), d, "it_UserFatigue", "dt_UserFatigueTime");
			if (State.Num(d, "it_UserAngelEvidence") < it_AngelEvidenceCost) return Copy(new Reply(Codes.LACK, "AngelEvidence Lack"), d, "it_UserAngelEvidence");

			State.AddNum(d, "it_UserAngelEvidence", -it_AngelEvidenceCost);
			RaceTire(d);
			string st_Key = Guid.NewGuid().ToString("N");
			ht_RaceBook.GetOrCreateValue(r.state).ht_Entry[st_Key] = new RaceEntry { user = r.user };
			JObject jo_First = al_Order[0];
			Reply reply = Copy(new Reply(), d, "it_UserFatigue", "dt_UserFatigueTime", "it_UserAngelEvidence")
				.Add("st_SecretKey", st_Key).Add("ja_ChrOrderList", new JArray(al_Order)).Add("it_ChrOrder", 0).Add("it_UserChrIdx", jo_First["it_UserChrIdx"])
				.Add("it_UserSkillIdx", jo_First["it_ChrSkillIdx"]);
			foreach (string st_Stat in new[] { "MaxSpeed", "Accel", "Mana", "Avoid", "Fury", "Lucky", "Strength", "Power" }) reply.Data["it_User" + st_Stat] = jo_First["it_Chr" + st_Stat];
			return reply;
		}

		/// <summary>Keeps the relay's floor and total distance as the record when it beats the best
		/// (a higher floor, or the same floor farther).</summary>
		public static Reply GoToAngelComResult(Req r)
		{
			RaceBook book = ht_RaceBook.GetOrCreateValue(r.state);
			RaceEntry entry;
			string st_Key = r.S("st_UserGoToAngelComKey") ?? "";
			if (!book.ht_Entry.TryGetValue(st_Key, out entry) || entry.user != r.user || entry.al_Rival != null) return new Reply(Codes.ERROR, "AngelCom Not Exists");
			string[] st_DistanceList = (r.S("st_UserChrDistanceList") ?? "").Split(',');
			if (st_DistanceList.Length != 8) return new Reply(Codes.FAIL, "ChrDistanceList Not Valid");
			book.ht_Entry.Remove(st_Key);
			JObject d = r.Data;
			int it_Floor = r.I("it_MaxStage");
			float fl_Distance = st_DistanceList.Sum(st => { float fl; return float.TryParse(st.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out fl) ? fl : 0f; });

			Reply reply = new Reply();
			long lg_Floor = State.Num(d, "it_UserGoToAngelMaxFloor");
			if (it_Floor > lg_Floor || it_Floor == lg_Floor && fl_Distance > (float)(State.Get(d, "fl_UserGoToAngelMaxDistance") ?? 0f))
			{
				State.Put(d, "it_UserGoToAngelMaxFloor", it_Floor);
				State.Put(d, "fl_UserGoToAngelMaxDistance", fl_Distance);
				Copy(reply, d, "it_UserGoToAngelMaxFloor", "fl_UserGoToAngelMaxDistance");
			}
			return Copy(reply, d, "lg_UserMoney", "ja_UserShopList").Add("jo_NotifData", NotifData(d));
		}
		#endregion

		#region race helpers
		/// <summary>Fatigue now: 10 points off per full 6 minutes since dt_UserFatigueTime (as the client counts), stored.</summary>
		static long RaceFatigue(JObject d)
		{
			long lg_Fatigue = State.Num(d, "it_UserFatigue");
			if (lg_Fatigue <= 0) return 0;
			DateTime dt_Time = State.Date(d, "dt_UserFatigueTime");
			long lg_Step = (long)Math.Max(0, (DateTime.UtcNow - dt_Time).TotalMinutes / 6);
			if (lg_Step == 0) return lg_Fatigue;
			lg_Fatigue = Math.Max(0, lg_Fatigue - lg_Step * 10);
			State.Put(d, "it_UserFatigue", lg_Fatigue);
			State.Put(d, "dt_UserFatigueTime", dt_Time.AddMinutes(lg_Step * 6).ToString(State.st_DateFormat, CultureInfo.InvariantCulture));
			return lg_Fatigue;
		}

		static void RaceTire(JObject d)
		{
			if (State.Num(d, "it_UserFatigue") == 0) State.Put(d, "dt_UserFatigueTime", State.Now());
			State.Put(d, "it_UserFatigue", Math.Min(100, State.Num(d, "it_UserFatigue") + it_RaceFatigue));
		}

		static JObject RaceChr(JObject d, string st_Key, int it_Idx)
		{
			JArray ja = State.Get(d, "ja_UserChrList") as JArray ?? new JArray();
			return ja.OfType<JObject>().FirstOrDefault(j => (int)j[st_Key] == it_Idx && (int)(j["it_UserChrActive"] ?? 0) == 1);
		}

		static long RaceRank(JObject d, double db_Point)
		{
			JArray ja = State.Get(d, "ja_RankList") as JArray ?? new JArray();
			return ja.Select((j, i) => new { p = (double)j["db_RankPoint"], i }).Where(x => x.p <= db_Point).Select(x => (long)x.i).DefaultIfEmpty(-1).Max();
		}

		/// <summary>The runner's StageData fields (it_UserChrIdx, skill, stats with reinforcement and weapon);
		/// -1 is the devil king. Null when the user has no such active character.</summary>
		static JObject RunnerStats(JObject d, int it_UserChrIdx)
		{
			JObject jo = new JObject(new JProperty("it_UserChrIdx", it_UserChrIdx));
			string[] st_StatList = { "MaxSpeed", "Accel", "Mana", "Avoid", "Fury", "Lucky", "Strength", "Power" };
			int it_WeaponIdx;
			if (it_UserChrIdx == -1)
			{
				jo["it_UserSkillIdx"] = State.Num(d, "it_UserDevilkingUseSkillIdx");
				foreach (string st in st_StatList) jo["it_User" + st] = State.Num(d, "it_UserDevilking" + st) + State.Num(d, "it_UserDevilkingAdd" + st);
				it_WeaponIdx = (int)State.Num(d, "it_UserDevilkingWeaponIdx");
			}
			else
			{
				JObject jo_Chr = RaceChr(d, "it_UserChrIdx", it_UserChrIdx);
				if (jo_Chr == null) return null;
				jo["it_UserSkillIdx"] = jo_Chr["it_ChrSkillIdx"] ?? 0;
				foreach (string st in st_StatList) jo["it_User" + st] = State.Num(jo_Chr, "it_Chr" + st) + State.Num(jo_Chr, "it_UserChrAdd" + st);
				it_WeaponIdx = (int)State.Num(jo_Chr, "it_UserChrWeaponIdx");
			}
			JObject jo_Weapon = Weapon(d, it_WeaponIdx);
			if (jo_Weapon != null)
			{
				foreach (string st in new[] { "Fury", "Lucky", "Strength", "Power" }) jo["it_User" + st] = (long)jo["it_User" + st] + State.Num(jo_Weapon, "it_Weapon" + st);
			}
			return jo;
		}

		/// <summary>The runner as a rival (YourData) from its owner's data and its stats.</summary>
		static JObject YourData(User user, int it_ChrIdx, JObject jo_Stats)
		{
			JObject d = user.jo_Data;
			JObject jo_Chr = it_ChrIdx == -1 ? null : RaceChr(d, "it_ChrIdx", it_ChrIdx);
			return new JObject(new JProperty("it_YourUserIdx", user.it_UserIdx), new JProperty("it_YourDevilkingRank", State.Num(d, "it_UserDevilkingRank")),
				new JProperty("it_YourDevilkingFame", State.Num(d, "it_UserDevilkingFame")), new JProperty("it_YourChrIdx", it_ChrIdx),
				new JProperty("ti_YourSkillIdx", jo_Stats["it_UserSkillIdx"]), new JProperty("st_YourDevilkingName", user.Name),
				new JProperty("it_YourMaxSpeed", jo_Stats["it_UserMaxSpeed"]),
				new JProperty("it_YourAddMaxSpeed", jo_Chr == null ? State.Num(d, "it_UserDevilkingAddMaxSpeed") : State.Num(jo_Chr, "it_UserChrAddMaxSpeed")),
				new JProperty("it_YourAccel", jo_Stats["it_UserAccel"]), new JProperty("it_YourMana", jo_Stats["it_UserMana"]),
				new JProperty("it_YourAvoid", jo_Stats["it_UserAvoid"]), new JProperty("it_YourFury", jo_Stats["it_UserFury"]),
				new JProperty("it_YourStrength", jo_Stats["it_UserStrength"]),
				new JProperty("it_YourSkinIdx", jo_Chr == null ? State.Num(d, "it_UserDevilkingSkinIdx") : State.Num(jo_Chr, "it_UserChrSkinIdx")),
				new JProperty("it_YourDevilRank", State.Num(d, "it_UserDevilRank")), new JProperty("db_YourDevilPoint", (double)(State.Get(d, "db_UserDevilPoint") ?? 0)),
				new JProperty("st_YourPVEData", ""));
		}

		static JObject RaceRunner(Req r, int it_UserChrIdx)
		{
			JObject jo_Stats = RunnerStats(r.Data, it_UserChrIdx);
			if (jo_Stats == null) return null;
			int it_ChrIdx = it_UserChrIdx == -1 ? -1 : (int)RaceChr(r.Data, "it_UserChrIdx", it_UserChrIdx)["it_ChrIdx"];
			return YourData(r.user, it_ChrIdx, jo_Stats);
		}
		#endregion
	}
}
