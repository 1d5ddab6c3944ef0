// Stands in for the game's server: achievements, world conquest (weekly investment ranking per region)
// and the friend and cooperation tables between the players of one server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>The friend, cooperation and weekly ranking tables of one server (one State).</summary>
	public class SocialStore
	{
		public class Friend { public int it_FriendIdx, it_FromIdx, it_ToIdx, it_State; }            // it_State 0 asked, 1 friends
		public class Cooperation { public int it_CooperationIdx, it_FromIdx, it_ToIdx, it_State; }  // it_State 0 asked, 1 cooperating
		public List<Friend> al_Friend = new List<Friend>();
		public List<Cooperation> al_Cooperation = new List<Cooperation>();
		public int it_NextIdx = 1;
		/// <summary>This week's investment per user and region; the week began at dt_WeekBegin (UTC).</summary>
		public Dictionary<int, long[]> ht_Approval = new Dictionary<int, long[]>();
		public DateTime dt_WeekBegin = Endpoints.WeekBegin(DateTime.UtcNow);
		/// <summary>The last settled week: its winner and each ranked user's place (0-based) and percentile.</summary>
		public string st_LastTopName;
		public Dictionary<int, Tuple<long, float>> ht_LastResult = new Dictionary<int, Tuple<long, float>>();
	}

	public static partial class Endpoints
	{
		static readonly ConditionalWeakTable<State, SocialStore> ht_Social = new ConditionalWeakTable<State, SocialStore>();
		public static SocialStore Social(State state) { return ht_Social.GetValue(state, s => new SocialStore()); }

		#region E. Profile: achievements
		// The reward of each achievement as ProfileAchieveControl shows it: {kind, amount} (0 money, 1 devil
		// gold, 1x shop item x, 40 skin of that shop index), a second reward where the row shows two.
		static readonly int[][] it_AchieveRewardList = {
			new[]{1,20}, new[]{1,20}, new[]{14,1}, new[]{40,1103}, new[]{40,1104}, new[]{14,1}, new[]{15,1}, new[]{1,15}, new[]{1,30}, new[]{1,60},
			new[]{1,60}, new[]{1,60}, new[]{1,60}, new[]{0,100}, new[]{0,300}, new[]{0,500}, new[]{0,1000}, new[]{0,3000}, new[]{0,5000}, new[]{0,10000},
			new[]{0,30000}, new[]{0,50000}, new[]{0,100000}, new[]{16,3}, new[]{10,2}, new[]{11,1}, new[]{12,1}, new[]{14,1}, new[]{15,1}, new[]{16,1},
			new[]{16,2}, new[]{10,1}, new[]{10,2}, new[]{11,1}, new[]{11,2}, new[]{14,1}, new[]{14,2}, new[]{15,1}, new[]{15,1,14,1}, new[]{40,1014},
			new[]{15,1,14,3}, new[]{40,1011}, new[]{40,1303}, new[]{40,1013}, new[]{11,1}, new[]{11,1}, new[]{11,1}, new[]{11,1,12,1}, new[]{11,2}, new[]{11,2,12,1},
			new[]{1,20,0,100}, new[]{1,20,0,300}, new[]{1,20,0,500}, new[]{1,20,0,1000}, new[]{1,20,0,3000}, new[]{1,20,0,5000}, new[]{1,20,0,10000} };
		// Goals as Params.it_AchieveCountList (what the achievement rows show).
		static readonly int[] it_AchieveCountList = {
			30, 2, 1, 1, 1, 1, 1, 15, 30, 5, 10, 50, 100, 10, 30, 50, 100, 300, 500, 1000, 3000, 5000, 10000, 5, 10, 15, 20, 25, 30,
			1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 2, 3, 5, 10, 1, 1, 1, 1, 1, 1, 10, 30, 50, 100, 300, 500, 1000 };

		/// <summary>Progress of achievement i, counted from the user data as the achievement rows count it.</summary>
		static long AchieveCount(JObject d, int i)
		{
			if (i == 0) return State.Num(d, "it_UserFriendCount");
			if (i == 1) return (((string)State.Get(d, "dt_UserFacebookSyncTime") ?? "") == "" ? 0 : 1) + (((string)State.Get(d, "dt_UserTwitterSyncTime") ?? "") == "" ? 0 : 1);
			if (i == 2) return (State.Get(d, "ja_CooperationList") as JArray)?.Count ?? 0;
			string[] st_Key = { "", "", "", "it_UserFacebookUpload", "it_UserTwitterUpload", "it_UserComCount", "it_UserComSellCount" };
			if (i < 7) return State.Num(d, st_Key[i]);
			if (i < 9) return State.Num(d, "it_UserComMaxLevel");
			if (i < 13) return State.Num(d, "it_UserComLevel30Count");
			if (i < 23) return State.Num(d, "it_UserComRunCount");
			if (i < 29) return State.Num(d, "it_UserDevilkingFame");
			if (i == 29) return State.Num(d, "it_UserRuleTheWorldCount");
			if (i < 40) return State.Num(d, "it_UserRuleTheWorldMaxRank");
			if (i < 44) return State.Num(d, "it_UserRuleTheWorldWinCount");
			if (i < 50) return State.Num(d, "it_UserDevilRank") != -1 && i - 44 <= State.Num(d, "it_UserDevilRank") ? 1 : 0;
			return State.Num(d, "it_UserQuizCount");
		}

		/// <summary>Claims a reached achievement: LACK when not reached, ALREADY when claimed before.</summary>
		public static Reply AchieveReward(Req r)
		{
			int it_Idx = r.I("it_AchieveIdx", -1);
			if (it_Idx < 0 || it_Idx >= it_AchieveCountList.Length) return new Reply(Codes.NOT_EXISTS, "Achieve Not Exists");
			string st_List = (string)State.Get(r.Data, "st_UserAchieveList") ?? "";
			if (st_List.Split(',').Contains(it_Idx.ToString())) return new Reply(Codes.ALREADY, "Achieve Already");
			if (AchieveCount(r.Data, it_Idx) < it_AchieveCountList[it_Idx]) return new Reply(Codes.LACK, "Achieve Lack");
			State.Put(r.Data, "st_UserAchieveList", st_List == "" ? it_Idx.ToString() : st_List + "," + it_Idx);
			Reply reply = Copy(new Reply(), r.Data, "st_UserAchieveList");
			int[] it_Reward = it_AchieveRewardList[it_Idx];
			int it_Shop = 0;
			for (int j = 0; j < it_Reward.Length; j += 2)
			{
				int it_Kind = it_Reward[j], it_Count = it_Reward[j + 1];
				if (it_Kind == 0) reply.Add("lg_UserMoney", State.AddNum(r.Data, "lg_UserMoney", it_Count));
				else if (it_Kind == 1) reply.Add("it_UserDevilGold", State.AddNum(r.Data, "it_UserDevilGold", it_Count));
				else
				{
					int it_ShopIdx = it_Kind == 40 ? it_Count : it_Kind % 10, it_Add = it_Kind == 40 ? 1 : it_Count;
					State.SetShopCount(r.Data, it_ShopIdx, State.ShopCount(r.Data, it_ShopIdx) + it_Add);
					it_Shop++;
					reply.Add("it_Shop" + it_Shop + "Idx", it_ShopIdx).Add("it_Shop" + it_Shop + "Count", it_Add);
				}
			}
			return reply;
		}
		#endregion

		#region J. World conquest
		/// <summary>Start of the ranking week holding t: Wednesday 04:00 Korean time (as the client counts it), in UTC.</summary>
		public static DateTime WeekBegin(DateTime dt_Utc)
		{
			DateTime dt_Korea = dt_Utc.AddHours(9).AddHours(-4);
			return dt_Korea.Date.AddDays(-(((int)dt_Korea.DayOfWeek - (int)DayOfWeek.Wednesday + 7) % 7)).AddHours(4).AddHours(-9);
		}

		/// <summary>When the stored week has ended: ranks it, keeps each user's place and resets the investments.</summary>
		static SocialStore Week(Req r)
		{
			SocialStore s = Social(r.state);
			DateTime dt_Now = WeekBegin(DateTime.UtcNow);
			if (s.dt_WeekBegin >= dt_Now) return s;
			List<int> al_Rank = Ranked(s, null, -1);
			if (al_Rank.Count > 0)
			{
				s.st_LastTopName = ByIdx(r, al_Rank[0]).Name;
				s.ht_LastResult.Clear();
				for (int i = 0; i < al_Rank.Count; i++) s.ht_LastResult[al_Rank[i]] = Tuple.Create((long)i, (i + 1) / (float)al_Rank.Count);
			}
			// each user's place in the settled week (1 the winner, who may use the conqueror's buff; 0 not invested)
			foreach (User u in r.state.al_User) State.Put(u.jo_Data, "it_PreUserRank", al_Rank.IndexOf(u.it_UserIdx) + 1);
			s.ht_Approval.Clear();
			s.dt_WeekBegin = dt_Now;
			return s;
		}

		static User ByIdx(Req r, int it_UserIdx) { return r.state.al_User.FirstOrDefault(u => u.it_UserIdx == it_UserIdx && !u.bl_SignedOut); }

		/// <summary>Users who invested this week (in it_Area, or in all regions for -1), most first; among hs_Only if given.</summary>
		static List<int> Ranked(SocialStore s, HashSet<int> hs_Only, int it_Area)
		{
			return s.ht_Approval.Where(kv => (hs_Only == null || hs_Only.Contains(kv.Key)) && (it_Area < 0 ? kv.Value.Sum() : kv.Value[it_Area]) > 0)
				.OrderByDescending(kv => it_Area < 0 ? kv.Value.Sum() : kv.Value[it_Area]).ThenBy(kv => kv.Key).Select(kv => kv.Key).ToList();
		}

		/// <summary>A user's place (0-based, -1 not invested) and percentile (share of investors at or above, 1 = last).</summary>
		static void Place(SocialStore s, int it_UserIdx, int it_Area, out long lg_Rank, out float fl_Position)
		{
			List<int> al = Ranked(s, null, it_Area);
			lg_Rank = al.IndexOf(it_UserIdx);
			fl_Position = lg_Rank < 0 ? -1 : (lg_Rank + 1) / (float)al.Count;
		}

		static float Share(SocialStore s, int it_UserIdx, int it_Area)
		{
			long lg_All = s.ht_Approval.Values.Sum(a => a[it_Area]);
			return lg_All == 0 || !s.ht_Approval.ContainsKey(it_UserIdx) ? 0 : s.ht_Approval[it_UserIdx][it_Area] / (float)lg_All;
		}

		public static Reply RankingInitial_v2(Req r)
		{
			SocialStore s = Week(r);
			Place(s, r.user.it_UserIdx, -1, out long lg_AllRank, out float fl_AllPosition);
			JArray ja_Area = new JArray();
			for (int i = 0; i < 7; i++)
			{
				Place(s, r.user.it_UserIdx, i, out long lg_AreaRank, out float fl_AreaPosition);
				// a region not invested in counts as the last place (100 %)
				ja_Area.Add(new JObject(new JProperty("lg_MyAreaRank", lg_AreaRank), new JProperty("fl_MyAreaPosition", lg_AreaRank < 0 ? 1f : fl_AreaPosition)));
			}
			Reply reply = new Reply().Add("lg_MyAllRank", lg_AllRank).Add("fl_MyAllPosition", fl_AllPosition).Add("ja_MyAreaPositionList", ja_Area);
			// A settled week not yet reported to this user: its result, and a rare box for a place in the top 90 %.
			if (s.st_LastTopName == null || State.Date(r.Data, "dt_NotifRankingReward") >= s.dt_WeekBegin) return reply;
			State.Put(r.Data, "dt_NotifRankingReward", State.Now());
			reply.Add("dt_NotifRankingReward", State.Get(r.Data, "dt_NotifRankingReward")).Add("st_TopRankUserDevilkingName", s.st_LastTopName);
			if (!s.ht_LastResult.TryGetValue(r.user.it_UserIdx, out Tuple<long, float> tp_Result)) return reply;
			JArray ja_Box = new JArray();
			if (tp_Result.Item1 < 3 || tp_Result.Item2 <= 0.9f)
			{
				// box item 301 (BoxControl: 3xx shop item xx): one reinforcement (shop item 1)
				ja_Box.Add(new JObject(new JProperty("it_Sort", 301), new JProperty("it_Count", 1)));
				State.SetShopCount(r.Data, 1, State.ShopCount(r.Data, 1) + 1);
			}
			// best grade reached (1 top 90 % … 7 top 1 %, 8-10 third to first) and first places in a row
			float[] fl_Grade = { 0.9f, 0.7f, 0.4f, 0.2f, 0.1f, 0.05f, 0.01f };
			int it_Grade = tp_Result.Item1 < 3 ? 10 - (int)tp_Result.Item1 : fl_Grade.Count(f => tp_Result.Item2 <= f);
			State.Put(r.Data, "it_UserRuleTheWorldMaxRank", Math.Max(it_Grade, State.Num(r.Data, "it_UserRuleTheWorldMaxRank")));
			State.Put(r.Data, "it_UserRuleTheWorldWinCount", tp_Result.Item1 == 0 ? State.Num(r.Data, "it_UserRuleTheWorldWinCount") + 1 : 0);
			reply.Add("fl_PastMyAllPosition", tp_Result.Item2).Add("lg_PastMyAllRank", tp_Result.Item1).Add("ja_RareBoxList", ja_Box);
			Copy(reply, r.Data, "ja_UserShopList", "ja_WeaponList", "it_UserReinforceProtect", "ja_UserMaterialList", "it_UserRuleTheWorldMaxRank", "it_UserRuleTheWorldWinCount");
			return reply.Add("jo_NotifData", NotifData(r.Data));
		}

		static JObject RankEntry(User user)
		{
			JObject d = user.jo_Data;
			return new JObject(new JProperty("it_UserIdx", user.it_UserIdx), new JProperty("st_UserDevilkingName", user.Name),
				new JProperty("it_UserDevilkingFame", State.Num(d, "it_UserDevilkingFame")), new JProperty("it_UserChrMain", State.Num(d, "it_UserChrMain")),
				new JProperty("it_UserChrSkinIdx", SkinIdx(d, (int)State.Num(d, "it_UserChrMain"))));
		}

		/// <summary>Skin of the shown character: the devil king's (-1) or that character's.</summary>
		static long SkinIdx(JObject d, int it_ChrIdx)
		{
			if (it_ChrIdx == -1) return State.Num(d, "it_UserDevilkingSkinIdx");
			JToken jt = (State.Get(d, "ja_UserChrList") as JArray)?.FirstOrDefault(j => (int)j["it_ChrIdx"] == it_ChrIdx);
			return jt == null ? 0 : (long)jt["it_UserChrSkinIdx"];
		}

		static JObject Keyed(Req r, IEnumerable<int> al_UserIdx)
		{
			JObject jo = new JObject();
			foreach (int it_UserIdx in al_UserIdx)
			{
				User user = ByIdx(r, it_UserIdx);
				if (user != null) jo[jo.Count.ToString()] = RankEntry(user);
			}
			return jo;
		}

		/// <summary>The top 30 of the world and the ranking among the user and their friends (friends who have not
		/// invested follow the investors).</summary>
		public static Reply RankingAll(Req r)
		{
			SocialStore s = Week(r);
			Place(s, r.user.it_UserIdx, -1, out long lg_Rank, out float fl_Position);
			HashSet<int> hs_Mine = new HashSet<int>(Friends(s, r.user.it_UserIdx, 1).Select(f => Other(f, r.user.it_UserIdx))) { r.user.it_UserIdx };
			List<int> al_Friend = Ranked(s, hs_Mine, -1);
			al_Friend.AddRange(hs_Mine.Where(i => !al_Friend.Contains(i)).OrderBy(i => i));
			return new Reply().Add("fl_UserPosition", fl_Position).Add("lg_UserRank", lg_Rank).Add("lg_UserFriendRank", al_Friend.IndexOf(r.user.it_UserIdx))
				.Add("jo_TopRankList", Keyed(r, Ranked(s, null, -1).Take(30))).Add("jo_FriendTopRankList", Keyed(r, Ranked(s, hs_Mine, -1).Take(3)))
				.Add("jo_FriendRankList", Keyed(r, al_Friend)).Add("jo_FacebookFriendRankList", new JObject()).Add("jo_TwitterFriendRankList", new JObject());
		}

		/// <summary>Invests 10/30/50 % of the money in a region (CEO only, else FAIL); the region's company levels add
		/// that many percent as a bonus; half the sum is fame experience (the client: twice the missing experience
		/// is needed). A fame level-up doubles the experience the next one needs and gives 10 devil gold. The share
		/// change is the user's part of all investment in the region, after minus before.</summary>
		public static Reply RankingApprovalAdd_v2(Req r)
		{
			int it_Area = r.I("it_ApprovalArea", -1), it_Sort = r.I("it_ApprovalSort", -1);
			if (State.Num(r.Data, "it_UserDevilkingRank") != -1) return new Reply(Codes.FAIL, "Devilking Not CEO");
			if (it_Area < 0 || it_Area > 6 || it_Sort < 0 || it_Sort > 2) return new Reply(Codes.NOT_EXISTS, "Approval Not Exists");
			long lg_Money = State.Num(r.Data, "lg_UserMoney") * new[] { 10, 30, 50 }[it_Sort] / 100;
			if (lg_Money <= 0) return new Reply(Codes.LACK, "Money Lack");
			JArray ja_Com = State.Get(r.Data, "ja_ComList") as JArray ?? new JArray();
			long lg_Bonus = lg_Money * ja_Com.Where(j => (int)j["it_ComArea"] == it_Area).Sum(j => (long)j["it_ComLevel"]) / 100;
			SocialStore s = Week(r);
			float fl_OldShare = Share(s, r.user.it_UserIdx, it_Area);
			if (!s.ht_Approval.ContainsKey(r.user.it_UserIdx)) s.ht_Approval[r.user.it_UserIdx] = new long[7];
			s.ht_Approval[r.user.it_UserIdx][it_Area] += lg_Money + lg_Bonus;
			State.AddNum(r.Data, "lg_UserMoney", -lg_Money);

			Reply reply = new Reply();
			MissionDay(r.Data, reply);
			State.AddNum(r.Data, "it_UserDailyMissionRuleTheWorld", 1);
			State.AddNum(r.Data, "it_UserRuleTheWorldCount", 1);

			long lg_MaxExe = Math.Max(1, State.Num(r.Data, "it_UserDevilkingMaxEXE")), lg_AddExe = (lg_Money + lg_Bonus) / 2;
			long lg_Exe = State.Num(r.Data, "it_UserDevilkingEXE") + lg_AddExe;
			int it_LevelUp = 0;
			for (long lg_Max = lg_MaxExe; lg_Exe >= lg_Max; lg_Max *= 2, it_LevelUp++) lg_Exe -= lg_Max;
			State.Put(r.Data, "it_UserDevilkingEXE", lg_Exe);
			State.Put(r.Data, "it_UserDevilkingMaxEXE", lg_MaxExe << it_LevelUp);
			if (it_LevelUp > 0)
			{
				State.AddNum(r.Data, "it_UserDevilkingFame", it_LevelUp);
				State.AddNum(r.Data, "it_UserDevilGold", 10 * it_LevelUp);
				reply.Add("it_LevelUpDevilGold", 10 * it_LevelUp);
				Copy(reply, r.Data, "it_UserDevilkingFame", "it_UserDevilkingMaxEXE", "it_UserDevilkingMaxSpeed", "it_UserDevilkingAccel",
					"it_UserDevilkingMana", "it_UserDevilkingAvoid", "it_UserDevilGold");
			}

			Place(s, r.user.it_UserIdx, -1, out long lg_AllRank, out float fl_AllPosition);
			Place(s, r.user.it_UserIdx, it_Area, out long lg_AreaRank, out float fl_AreaPosition);
			State.Put(r.Data, "lg_UserRank", lg_AllRank);
			State.Put(r.Data, "fl_UserPosition", fl_AllPosition);
			Copy(reply, r.Data, "it_UserDailyMissionRuleTheWorld", "lg_UserMoney", "it_UserRuleTheWorldCount", "it_UserDevilkingEXE");
			return reply.Add("lg_MyAllRank", lg_AllRank).Add("fl_MyAllPosition", fl_AllPosition).Add("ja_UserChrBuffCountList", new JArray())
				.Add("it_Area", it_Area).Add("lg_MyAreaRank", lg_AreaRank).Add("fl_MyAreaPosition", fl_AreaPosition)
				.Add("fl_MyAreaPositionChange", Share(s, r.user.it_UserIdx, it_Area) - fl_OldShare)
				.Add("lg_ApprovalMoney", lg_Money).Add("lg_AddApprovalMoney", lg_Bonus).Add("fl_AddUserDevilkingEXE", lg_AddExe / (float)lg_MaxExe);
		}
		#endregion

		#region K. Friends and cooperation
		static IEnumerable<SocialStore.Friend> Friends(SocialStore s, int it_UserIdx, int it_State)
		{
			return s.al_Friend.Where(f => (f.it_FromIdx == it_UserIdx || f.it_ToIdx == it_UserIdx) && (it_State < 0 || f.it_State == it_State));
		}
		static int Other(SocialStore.Friend f, int it_UserIdx) { return f.it_FromIdx == it_UserIdx ? f.it_ToIdx : f.it_FromIdx; }
		static SocialStore.Friend Between(SocialStore s, int a, int b) { return Friends(s, a, -1).FirstOrDefault(f => Other(f, a) == b); }
		static SocialStore.Cooperation CooperationBetween(SocialStore s, int a, int b)
		{
			return s.al_Cooperation.FirstOrDefault(c => (c.it_FromIdx == a && c.it_ToIdx == b) || (c.it_FromIdx == b && c.it_ToIdx == a));
		}

		static void AddNotif(JObject d, string st_Key, int it_Idx)
		{
			string st = (string)State.Get(d, st_Key) ?? "";
			State.Put(d, st_Key, st == "" ? it_Idx.ToString() : st + "," + it_Idx);
		}
		static void RemoveNotif(JObject d, string st_Key, int it_Idx)
		{
			State.Put(d, st_Key, string.Join(",", ((string)State.Get(d, st_Key) ?? "").Split(',').Where(x => x != "" && x != it_Idx.ToString())));
		}

		/// <summary>A row of the friend lists: the other user as ranking rows show them, plus the relation.</summary>
		static JObject Row(User other, params object[] ob_KeyValue)
		{
			JObject jo = RankEntry(other);
			for (int i = 0; i + 1 < ob_KeyValue.Length; i += 2) jo[(string)ob_KeyValue[i]] = JToken.FromObject(ob_KeyValue[i + 1]);
			return jo;
		}

		/// <summary>Another player's page: profile, characters and companies, and the relation with the asking user.</summary>
		public static Reply FriendData(Req r)
		{
			User other = ByIdx(r, r.I("it_UserIdx", -1));
			if (other == null) return new Reply(Codes.NOT_EXISTS, "User Not Exists");
			SocialStore s = Social(r.state);
			JObject d = other.jo_Data;
			SocialStore.Friend f = Between(s, r.user.it_UserIdx, other.it_UserIdx);
			Reply reply = new Reply().Add("it_UserIdx", other.it_UserIdx).Add("it_FriendState", f == null ? -1 : f.it_State)
				.Add("it_FriendRequestFrom", f == null || f.it_FromIdx == r.user.it_UserIdx ? 0 : 1);
			Copy(reply, d, "lg_UserRank", "fl_UserPosition", "it_UserDevilRank", "db_UserDevilPoint", "it_UserChrMain", "it_UserLeaderShip",
				"it_UserLeaderShipExe", "it_UserLeaderShipMaxExe", "st_UserAchieveList", "ja_CooperationList");
			JArray ja_Weapon = State.Get(d, "ja_WeaponList") as JArray ?? new JArray();
			Func<long, JObject> Weapon = it_WeaponIdx =>
			{
				JToken jt = ja_Weapon.FirstOrDefault(j => (long)j["it_WeaponIdx"] == it_WeaponIdx);
				JObject jo = new JObject(new JProperty("it_WeaponRank", jt == null ? -1 : (int)jt["it_WeaponRank"]));
				foreach (string st in new[] { "it_WeaponStatOrder", "it_WeaponLevel", "it_WeaponFury", "it_WeaponLucky", "it_WeaponStrength", "it_WeaponPower" })
					jo[st] = jt == null ? 0 : (int)jt[st];
				return jo;
			};
			JObject jo_Devilking = Weapon(State.Num(d, "it_UserDevilkingWeaponIdx"));
			jo_Devilking["st_UserDevilkingName"] = other.Name;
			jo_Devilking["it_DevilkingMaxEXE"] = State.Num(d, "it_UserDevilkingMaxEXE");
			foreach (string st in new[] { "Rank", "Fame", "EXE", "SkinIdx", "UseSkillIdx", "UsableSkillIdx", "ReinforceCount", "AddMaxSpeed", "AddAccel", "AddMana", "AddAvoid" })
				jo_Devilking["it_UserDevilking" + st] = State.Num(d, "it_UserDevilking" + st);
			foreach (string st in new[] { "MaxSpeed", "Accel", "Mana", "Avoid", "Fury", "Lucky", "Strength", "Power" })
				jo_Devilking["it_Devilking" + st] = State.Num(d, "it_UserDevilking" + st);
			JObject jo_Chr = new JObject();
			JArray ja_Chr = State.Get(d, "ja_UserChrList") as JArray ?? new JArray();
			foreach (JObject jt in ja_Chr.OfType<JObject>())
			{
				JObject jo = Weapon(jt["it_UserChrWeaponIdx"] == null ? -1 : (long)jt["it_UserChrWeaponIdx"]);
				foreach (JProperty jp in jt.Properties()) if (!jo.ContainsKey(jp.Name)) jo[jp.Name] = jp.Value.DeepClone();
				jo_Chr[(string)jt["it_ChrIdx"]] = jo;
			}
			JObject jo_Com = new JObject();
			foreach (JObject jt in (State.Get(d, "ja_ComList") as JArray ?? new JArray()).OfType<JObject>())
			{
				Func<string, int> ChrIdx = st => { JToken c = ja_Chr.FirstOrDefault(j => jt[st] != null && (int)j["it_UserChrIdx"] == (int)jt[st]); return c == null ? -1 : (int)c["it_ChrIdx"]; };
				jo_Com[(string)jt["it_ComPos"]] = new JObject(new JProperty("it_ComIdx", jt["it_ComIdx"]), new JProperty("it_ComLevel", jt["it_ComLevel"]),
					new JProperty("it_ComArea", jt["it_ComArea"]), new JProperty("st_ComName", jt["st_ComName"]), new JProperty("it_ComChrIdx1", ChrIdx("it_ComChr1")),
					new JProperty("it_ComChrIdx2", ChrIdx("it_ComChr2")), new JProperty("lg_ComCurrentSize", jt["lg_ComCurrentSize"]), new JProperty("lg_ComMaxSize", jt["lg_ComMaxSize"]));
			}
			SocialStore.Cooperation c0 = CooperationBetween(s, r.user.it_UserIdx, other.it_UserIdx);
			if (c0 != null && c0.it_State == 0) reply.Add("jo_CooperationState", new JObject(new JProperty("it_RequestFrom", c0.it_FromIdx == r.user.it_UserIdx ? 0 : 1)));
			return reply.Add("jo_UserDevilkingData", jo_Devilking).Add("jo_UserChrList", jo_Chr).Add("jo_ComList", jo_Com);
		}

		/// <summary>Asks another player for friendship: ALREADY when asked or friends already, FAIL when they take no requests.</summary>
		public static Reply FriendRequest(Req r)
		{
			User other = ByIdx(r, r.I("it_UserIdx", -1));
			if (other == null || other == r.user) return new Reply(Codes.NOT_EXISTS, "User Not Exists");
			SocialStore s = Social(r.state);
			if (Between(s, r.user.it_UserIdx, other.it_UserIdx) != null) return new Reply(Codes.ALREADY, "Friend Already");
			if (State.Num(other.jo_Data, "it_UserFriendReceive") != 1) return new Reply(Codes.FAIL, "FriendReceive Off");
			SocialStore.Friend f = new SocialStore.Friend { it_FriendIdx = s.it_NextIdx++, it_FromIdx = r.user.it_UserIdx, it_ToIdx = other.it_UserIdx };
			s.al_Friend.Add(f);
			AddNotif(other.jo_Data, "st_NotifFriendReqList", f.it_FriendIdx);
			return new Reply();
		}

		/// <summary>A request made to this user, named by it_FriendIdx (request list) or by the asker's it_UserIdx (search).</summary>
		static SocialStore.Friend Received(Req r, SocialStore s)
		{
			int it_FriendIdx = r.I("it_FriendIdx", -1), it_UserIdx = r.I("it_UserIdx", -1);
			return s.al_Friend.FirstOrDefault(f => f.it_State == 0 && f.it_ToIdx == r.user.it_UserIdx && (f.it_FriendIdx == it_FriendIdx || f.it_FromIdx == it_UserIdx));
		}

		public static Reply FriendAccept(Req r)
		{
			SocialStore s = Social(r.state);
			SocialStore.Friend f = Received(r, s);
			if (f == null) return new Reply(Codes.NOT_EXISTS, "Friend Not Exists");
			f.it_State = 1;
			RemoveNotif(r.Data, "st_NotifFriendReqList", f.it_FriendIdx);
			User other = ByIdx(r, f.it_FromIdx);
			State.AddNum(r.Data, "it_UserFriendCount", 1);
			if (other != null)
			{
				State.AddNum(other.jo_Data, "it_UserFriendCount", 1);
				AddNotif(other.jo_Data, "st_NotifFriendList", f.it_FriendIdx);
			}
			return Copy(new Reply(), r.Data, "it_UserFriendCount");
		}

		public static Reply FriendReject(Req r)
		{
			SocialStore s = Social(r.state);
			SocialStore.Friend f = Received(r, s);
			if (f == null) return new Reply(Codes.NOT_EXISTS, "Friend Not Exists");
			s.al_Friend.Remove(f);
			RemoveNotif(r.Data, "st_NotifFriendReqList", f.it_FriendIdx);
			return new Reply();
		}

		/// <summary>Ends a friendship (and the cooperation between the two, if any).</summary>
		public static Reply FriendRemove(Req r)
		{
			SocialStore s = Social(r.state);
			SocialStore.Friend f = Friends(s, r.user.it_UserIdx, 1).FirstOrDefault(x => x.it_FriendIdx == r.I("it_FriendIdx", -1));
			if (f == null) return new Reply(Codes.NOT_EXISTS, "Friend Not Exists");
			s.al_Friend.Remove(f);
			User other = ByIdx(r, Other(f, r.user.it_UserIdx));
			State.AddNum(r.Data, "it_UserFriendCount", -1);
			if (other != null) State.AddNum(other.jo_Data, "it_UserFriendCount", -1);
			SocialStore.Cooperation c = CooperationBetween(s, f.it_FromIdx, f.it_ToIdx);
			if (c != null) EndCooperation(r, s, c);
			return Copy(new Reply(), r.Data, "it_UserFriendCount");
		}

		/// <summary>Hides a social-network friend (it_FriendSort 0 Facebook, 1 Twitter): no social network is linked here,
		/// so those lists are empty and there is nothing to hide.</summary>
		public static Reply FriendHide(Req r) { return new Reply(); }

		/// <summary>The game friends (with the cooperation state between the two) and the new-friend notices, which are
		/// then cleared. No social network is linked here, so its two lists are empty.</summary>
		public static Reply FriendList(Req r)
		{
			SocialStore s = Social(r.state);
			JArray ja = new JArray();
			foreach (SocialStore.Friend f in Friends(s, r.user.it_UserIdx, 1).OrderBy(f => f.it_FriendIdx))
			{
				User other = ByIdx(r, Other(f, r.user.it_UserIdx));
				if (other == null) continue;
				SocialStore.Cooperation c = CooperationBetween(s, r.user.it_UserIdx, other.it_UserIdx);
				ja.Add(Row(other, "it_FriendIdx", f.it_FriendIdx, "it_CooperationState", c == null ? -1 : c.it_State,
					"it_RequestFrom", c == null || c.it_FromIdx == r.user.it_UserIdx ? 0 : 1));
			}
			Reply reply = Copy(new Reply(), r.Data, "st_NotifFriendList").Add("ja_FriendList", ja).Add("ja_FacebookFriendList", new JArray()).Add("ja_TwitterFriendList", new JArray());
			ClearNotif(r, "st_NotifFriendList");
			return reply;
		}

		/// <summary>Friend requests made to this user, and the request notices, which are then cleared.</summary>
		public static Reply FriendReceiveList(Req r)
		{
			SocialStore s = Social(r.state);
			JArray ja = new JArray();
			foreach (SocialStore.Friend f in s.al_Friend.Where(f => f.it_State == 0 && f.it_ToIdx == r.user.it_UserIdx).OrderBy(f => f.it_FriendIdx))
			{
				User other = ByIdx(r, f.it_FromIdx);
				if (other != null) ja.Add(Row(other, "it_FriendIdx", f.it_FriendIdx));
			}
			Reply reply = Copy(new Reply(), r.Data, "st_NotifFriendReqList").Add("ja_FriendReceiveList", ja);
			ClearNotif(r, "st_NotifFriendReqList");
			return reply;
		}

		/// <summary>Players whose devil-king name contains the text, with the relation: -1 none, 0 asked by this user,
		/// 1 asking this user, 2 friends.</summary>
		public static Reply FriendFind(Req r)
		{
			string st_Name = (r.S("st_UserDevilkingName") ?? "").Trim();
			SocialStore s = Social(r.state);
			JArray ja = new JArray();
			foreach (User other in r.state.al_User.Where(u => st_Name != "" && u != r.user && !u.bl_SignedOut && u.Name.Contains(st_Name, StringComparison.OrdinalIgnoreCase)).Take(20))
			{
				SocialStore.Friend f = Between(s, r.user.it_UserIdx, other.it_UserIdx);
				ja.Add(Row(other, "it_FriendState", f == null ? -1 : f.it_State == 1 ? 2 : f.it_FromIdx == r.user.it_UserIdx ? 0 : 1));
			}
			return new Reply().Add("ja_FriendFindList", ja);
		}

		/// <summary>Asks a friend to cooperate: NOT_EXISTS when not friends, ALREADY when asked or cooperating already.</summary>
		public static Reply CooperationRequest(Req r)
		{
			SocialStore s = Social(r.state);
			User other = ByIdx(r, r.I("it_UserIdx", -1));
			SocialStore.Friend f = other == null ? null : Between(s, r.user.it_UserIdx, other.it_UserIdx);
			if (f == null || f.it_State != 1) return new Reply(Codes.NOT_EXISTS, "Friend Not Exists");
			if (CooperationBetween(s, r.user.it_UserIdx, other.it_UserIdx) != null) return new Reply(Codes.ALREADY, "Cooperation Already");
			SocialStore.Cooperation c = new SocialStore.Cooperation { it_CooperationIdx = s.it_NextIdx++, it_FromIdx = r.user.it_UserIdx, it_ToIdx = other.it_UserIdx };
			s.al_Cooperation.Add(c);
			AddNotif(other.jo_Data, "st_NotifComCooperationReqList", c.it_CooperationIdx);
			return new Reply();
		}

		/// <summary>The cooperations asked of, by or held with this user, and the request notices, which are then cleared.</summary>
		public static Reply CooperationReceiveList(Req r)
		{
			SocialStore s = Social(r.state);
			JArray ja = new JArray();
			foreach (SocialStore.Cooperation c in s.al_Cooperation.Where(c => c.it_FromIdx == r.user.it_UserIdx || c.it_ToIdx == r.user.it_UserIdx))
			{
				User other = ByIdx(r, c.it_FromIdx == r.user.it_UserIdx ? c.it_ToIdx : c.it_FromIdx);
				if (other != null) ja.Add(Row(other, "it_CooperationIdx", c.it_CooperationIdx, "it_CooperationState", c.it_State, "it_RequestFrom", c.it_FromIdx == r.user.it_UserIdx ? 0 : 1));
			}
			Reply reply = Copy(new Reply(), r.Data, "st_NotifComCooperationReqList").Add("ja_CooperationList", ja);
			ClearNotif(r, "st_NotifComCooperationReqList");
			return reply;
		}

		static SocialStore.Cooperation Mine(Req r, SocialStore s)
		{
			return s.al_Cooperation.FirstOrDefault(c => c.it_CooperationIdx == r.I("it_CooperationIdx", -1) && (c.it_FromIdx == r.user.it_UserIdx || c.it_ToIdx == r.user.it_UserIdx));
		}

		/// <summary>The asking player's page (as FriendData) for a cooperation, to look at their companies.</summary>
		public static Reply CooperationComList(Req r)
		{
			if (Mine(r, Social(r.state)) == null) return new Reply(Codes.NOT_EXISTS, "Cooperation Not Exists");
			return FriendData(r);
		}

		/// <summary>Accepts a cooperation asked of this user: each side's first company without a partner gets the other
		/// devil king as its partner.</summary>
		public static Reply CooperationAccept(Req r)
		{
			SocialStore s = Social(r.state);
			SocialStore.Cooperation c = Mine(r, s);
			if (c == null || c.it_ToIdx != r.user.it_UserIdx || c.it_State != 0) return new Reply(Codes.NOT_EXISTS, "Cooperation Not Exists");
			c.it_State = 1;
			RemoveNotif(r.Data, "st_NotifComCooperationReqList", c.it_CooperationIdx);
			User other = ByIdx(r, c.it_FromIdx);
			if (other != null)
			{
				Partner(r.Data, other);
				Partner(other.jo_Data, r.user);
			}
			return new Reply().Add("ja_CooperationList", State.Get(r.Data, "ja_CooperationList") ?? new JArray());
		}

		static void Partner(JObject d, User partner)
		{
			JArray ja_Co = State.List(d, "ja_CooperationList");
			JToken jt_Com = (State.Get(d, "ja_ComList") as JArray ?? new JArray()).OrderBy(j => (int)j["it_ComPos"])
				.FirstOrDefault(j => !ja_Co.Any(x => (int)x["it_ComIdx"] == (int)j["it_ComIdx"]));
			if (jt_Com == null) return;
			ja_Co.Add(new JObject(new JProperty("it_ComIdx", jt_Com["it_ComIdx"]), new JProperty("st_UserDevilkingName", partner.Name),
				new JProperty("it_UserDevilkingFame", State.Num(partner.jo_Data, "it_UserDevilkingFame"))));
		}

		static void EndCooperation(Req r, SocialStore s, SocialStore.Cooperation c)
		{
			s.al_Cooperation.Remove(c);
			User from = ByIdx(r, c.it_FromIdx), to = ByIdx(r, c.it_ToIdx);
			if (from == null || to == null) return;
			RemoveNotif(to.jo_Data, "st_NotifComCooperationReqList", c.it_CooperationIdx);
			foreach (Tuple<User, User> tp in new[] { Tuple.Create(from, to), Tuple.Create(to, from) })
			{
				JArray ja_Co = State.Get(tp.Item1.jo_Data, "ja_CooperationList") as JArray;
				if (ja_Co != null) foreach (JToken jt in ja_Co.Where(x => (string)x["st_UserDevilkingName"] == tp.Item2.Name).ToList()) jt.Remove();
			}
		}

		/// <summary>Turns down (or ends) a cooperation of this user.</summary>
		public static Reply CooperationReject(Req r)
		{
			SocialStore s = Social(r.state);
			SocialStore.Cooperation c = Mine(r, s);
			if (c == null) return new Reply(Codes.NOT_EXISTS, "Cooperation Not Exists");
			EndCooperation(r, s, c);
			return new Reply();
		}
		#endregion
	}
}
