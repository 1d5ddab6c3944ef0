// Stands in for the game's server: company management (ComEdit) and the taxi commute
// (PrepareToWork). Companies live in the user's ja_ComList (shape of SaveData.ComData), slots 0..3.
// Level scale of the stand-in (the client shows no table): a level-L company is worth up to 1,000·L,
// pays 100·L and costs 3,000·L to upgrade; founding costs 3,000 (as the client checks).
using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Endpoints
	{
		// Params.ShopSort values these endpoints use; it_TaxiTicketMax caps the tickets incentives hand out.
		const int it_ShopComBoost = 4, it_ShopComMove = 5, it_ChrDragon = 5;
		const int it_ComMakeMoney = 3000, it_ComMaxLevel = 30, it_TaxiTicketMax = 3, it_LevelUpDevilGold = 50;

		/// <summary>Taxi rides started (st_SecretKey → user, company) until their result is asked for.</summary>
		static readonly ConcurrentDictionary<string, Tuple<User, int>> ht_TaxiRide = new ConcurrentDictionary<string, Tuple<User, int>>();

		#region F. Company management
		/// <summary>Founds a level-1 company in slot it_ComPos. The rank-5 / 800 EXE founding is free and
		/// promotes the devil king to CEO (rank -1); a CEO pays 3,000.</summary>
		public static Reply ComMake(Req r)
		{
			JArray ja_Com = ComList(r.Data);
			int it_ComPos = r.I("it_ComPos");
			bool bl_Promotion = State.Num(r.Data, "it_UserDevilkingRank") == 5 && State.Num(r.Data, "it_UserDevilkingEXE") == 800;
			if (ja_Com.Count >= 4 || it_ComPos < 0 || it_ComPos > 3 || ja_Com.Any(j => (int)j["it_ComPos"] == it_ComPos))
			{
				return new Reply(Codes.FULL, "Com Full").Add("ja_ComList", ja_Com.DeepClone());
			}
			if (!bl_Promotion && State.Num(r.Data, "it_UserDevilkingRank") != -1) return new Reply(Codes.ERROR, "DevilkingRank Not Match");
			if (!bl_Promotion && State.Num(r.Data, "lg_UserMoney") < it_ComMakeMoney) return Copy(new Reply(Codes.NOT_EXISTS, "Money Not Exists"), r.Data, "lg_UserMoney");
			if (!bl_Promotion) State.AddNum(r.Data, "lg_UserMoney", -it_ComMakeMoney);

			// a new index each founding (it_UserComCount counts them), so a sold company's index is not reused
			int it_ComIdx = (int)Math.Max(State.Num(r.Data, "it_UserComCount"), ja_Com.Select(j => (int)j["it_ComIdx"]).DefaultIfEmpty(0).Max()) + 1;
			JObject jo_Com = new JObject
			{
				["it_ComIdx"] = it_ComIdx, ["it_ComPos"] = it_ComPos, ["st_ComName"] = r.S("st_ComName") ?? "", ["it_ComArea"] = r.I("it_ComArea"),
				["it_ComSort"] = r.I("it_ComSort"), ["lg_ComCurrentSize"] = 0L, ["it_ComPlayCount"] = 0, ["it_ComChr1"] = -1, ["it_ComChr2"] = -1,
				["dt_ComBoostTime"] = "", ["dt_ComRefreshTime"] = State.Now()
			};
			SetComLevel(jo_Com, 1);
			ja_Com.Add(jo_Com);
			State.AddNum(r.Data, "it_UserComCount", 1);
			State.Put(r.Data, "it_UserComMaxLevel", Math.Max(1, State.Num(r.Data, "it_UserComMaxLevel")));

			Reply reply = new Reply();
			if (bl_Promotion)
			{
				State.Put(r.Data, "it_UserDevilkingRank", -1);
				State.Put(r.Data, "it_UserDevilkingEXE", 0);
				State.Put(r.Data, "it_UserTutorialWatch", 16);
				State.AddNum(r.Data, "it_UserDevilGold", it_LevelUpDevilGold);
				Copy(reply, r.Data, "it_UserTutorialWatch", "it_UserDevilkingRank", "it_UserDevilkingEXE", "it_UserDevilkingMaxEXE", "it_UserDevilGold")
					.Add("it_LevelUpDevilGold", it_LevelUpDevilGold);
			}
			return Copy(reply, r.Data, "lg_UserMoney").Add("ja_ComList", ja_Com.DeepClone());
		}

		public static Reply ComUpgrade(Req r)
		{
			JObject jo_Com = ComData(r.Data, r.I("it_ComIdx"));
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists").Add("it_ComIdx", r.I("it_ComIdx"));
			if (State.Num(r.Data, "lg_UserMoney") < (long)jo_Com["lg_ComUpgradeMoney"]) return Copy(new Reply(Codes.NOT_EXISTS, "Money Not Exists"), r.Data, "lg_UserMoney");
			if ((int)jo_Com["it_ComSort"] != 0 || (int)jo_Com["it_ComLevel"] >= it_ComMaxLevel) return new Reply(Codes.ERROR, "Com Not Upgradable");

			State.AddNum(r.Data, "lg_UserMoney", -(long)jo_Com["lg_ComUpgradeMoney"]);
			int it_Level = (int)jo_Com["it_ComLevel"] + 1;
			SetComLevel(jo_Com, it_Level);
			jo_Com["it_ComPlayCount"] = 0;
			State.Put(r.Data, "it_UserComMaxLevel", Math.Max(it_Level, State.Num(r.Data, "it_UserComMaxLevel")));
			if (it_Level == it_ComMaxLevel) State.AddNum(r.Data, "it_UserComLevel30Count", 1);
			return Copy(Copy(new Reply(), jo_Com, "it_ComIdx", "it_ComLevel", "lg_ComMaxSize", "lg_ComCurrentSize", "lg_ComPay", "lg_ComUpgradeMoney"),
				r.Data, "lg_UserMoney");
		}

		/// <summary>Sells a company the player founded for its value (+ skin pieces from level 15 as the client
		/// shows); leadership EXE grows by 10 per company level, 100 per leadership level.</summary>
		public static Reply ComSell_v3(Req r)
		{
			JObject jo_Com = ComData(r.Data, r.I("it_ComIdx"));
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists").Add("it_ComIdx", r.I("it_ComIdx"));
			if (ComList(r.Data).Count < 2) return new Reply(Codes.FAIL, "Com Last");
			if ((int)jo_Com["it_ComSort"] != 0 || (long)jo_Com["lg_ComCurrentSize"] == 0) return new Reply(Codes.ERROR, "Com Not Sellable");

			int it_Level = (int)jo_Com["it_ComLevel"];
			jo_Com.Remove();
			State.AddNum(r.Data, "lg_UserMoney", (long)jo_Com["lg_ComCurrentSize"]);
			State.AddNum(r.Data, "it_UserSkinPiece", Math.Max(0, it_Level - 14));
			State.AddNum(r.Data, "it_UserComSellCount", 1);
			State.Put(r.Data, "it_UserComSellMaxLevel", Math.Max(it_Level, State.Num(r.Data, "it_UserComSellMaxLevel")));
			long lg_Exe = State.AddNum(r.Data, "it_UserLeaderShipExe", it_Level * 10);
			while (lg_Exe >= State.Num(r.Data, "it_UserLeaderShipMaxExe"))
			{
				lg_Exe = State.AddNum(r.Data, "it_UserLeaderShipExe", -State.Num(r.Data, "it_UserLeaderShipMaxExe"));
				State.Put(r.Data, "it_UserLeaderShipMaxExe", State.AddNum(r.Data, "it_UserLeaderShip", 1) * 100);
			}
			return Copy(new Reply().Add("it_ComIdx", r.I("it_ComIdx")), r.Data, "lg_UserMoney", "it_UserSkinPiece", "it_UserComSellCount",
				"it_UserComSellMaxLevel", "it_UserLeaderShip", "it_UserLeaderShipExe", "it_UserLeaderShipMaxExe");
		}

		public static Reply ComMove(Req r)
		{
			JObject jo_Com = ComData(r.Data, r.I("it_ComIdx"));
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists").Add("it_ComIdx", r.I("it_ComIdx"));
			int it_Count = State.ShopCount(r.Data, it_ShopComMove);
			if (it_Count < 1) return new Reply(Codes.NOT_EXISTS, "UserShop Not Exists");
			if ((int)jo_Com["it_ComSort"] != 0 || r.I("it_ComArea") < 0 || r.I("it_ComArea") > 6 || r.I("it_ComArea") == (int)jo_Com["it_ComArea"])
			{
				return new Reply(Codes.ERROR, "ComArea Not Valid");
			}
			State.SetShopCount(r.Data, it_ShopComMove, it_Count - 1);
			jo_Com["it_ComArea"] = r.I("it_ComArea");
			return Copy(new Reply(), jo_Com, "it_ComIdx", "it_ComArea").Add("it_ShopCount", it_Count - 1);
		}

		/// <summary>A booster runs 30 minutes from now (boosters do not stack: a new one restarts the time).</summary>
		public static Reply ComBoost(Req r)
		{
			JObject jo_Com = ComData(r.Data, r.I("it_ComIdx"));
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists").Add("it_ComIdx", r.I("it_ComIdx"));
			int it_Count = State.ShopCount(r.Data, it_ShopComBoost);
			if (it_Count < 1) return new Reply(Codes.NOT_EXISTS, "UserShop Not Exists");
			State.SetShopCount(r.Data, it_ShopComBoost, it_Count - 1);
			jo_Com["dt_ComBoostTime"] = State.Now();
			return Copy(new Reply(), jo_Com, "it_ComIdx", "dt_ComBoostTime").Add("it_ShopCount", it_Count - 1);
		}

		/// <summary>The incentive: the company's pay, once per 30 minutes from dt_ComRefreshTime, less a minute per
		/// level of an assigned Dragon with buff charges (the Dragon spends one). A company the player founded
		/// also grows by a tenth of its maximum (double while boosted) and gives a taxi ticket up to 3.
		/// it_TimeMachineUse: 0 an ad was watched, 1 spends a time-machine ticket, 2 the ad-free pass.</summary>
		public static Reply ComInsentive_v4(Req r)
		{
			int it_Use = r.I("it_TimeMachineUse");
			JObject jo_Com = ComData(r.Data, r.I("it_ComIdx"));
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists").Add("it_TimeMachineUse", -1);
			int it_Ticket = State.ShopCount(r.Data, it_ShopTimeMachineTicket);
			if (it_Use == 1 && it_Ticket < 1) return new Reply(Codes.NOT_EXISTS, "TimeMachineTicket Not Exists").Add("it_TimeMachineUse", 1);
			if (it_Use == 2 && State.Date(r.Data, "dt_UserADFreeFinishTime") < DateTime.UtcNow) return new Reply(Codes.NOT_EXISTS, "ADFree Not Exists").Add("it_TimeMachineUse", 2);

			JObject[] jo_DragonList = new[] { (int)jo_Com["it_ComChr1"], (int)jo_Com["it_ComChr2"] }.Select(i => UserChr(r.Data, i))
				.Where(j => j != null && (int)j["it_ChrIdx"] == it_ChrDragon && (int)j["it_UserChrBuffCount"] > 0).ToArray();
			int it_RefreshTime = 30 - jo_DragonList.Sum(j => (int)j["it_UserChrLevel"]);
			if (State.Date(jo_Com, "dt_ComRefreshTime").AddMinutes(it_RefreshTime) > DateTime.UtcNow) return new Reply(Codes.LACK, "ComRefreshTime Lack");

			JArray ja_Buff = new JArray();
			foreach (JObject jo_Chr in jo_DragonList)
			{
				jo_Chr["it_UserChrBuffCount"] = (int)jo_Chr["it_UserChrBuffCount"] - 1;
				ja_Buff.Add(new JObject { ["it_UserChrIdx"] = jo_Chr["it_UserChrIdx"], ["it_UserChrBuffCount"] = jo_Chr["it_UserChrBuffCount"] });
			}

			Reply reply = new Reply();
			MissionDay(r.Data, reply);
			State.AddNum(r.Data, "it_UserDailyMissionInsentive", 1);
			if (it_Use == 1) State.SetShopCount(r.Data, it_ShopTimeMachineTicket, it_Ticket - 1);
			long lg_Incentive = (long)jo_Com["lg_ComPay"];
			State.AddNum(r.Data, "lg_UserMoney", lg_Incentive);
			jo_Com["dt_ComRefreshTime"] = State.Now();
			if ((int)jo_Com["it_ComSort"] == 0)
			{
				bool bl_Boost = State.Date(jo_Com, "dt_ComBoostTime").AddMinutes(30) >= DateTime.UtcNow;
				jo_Com["lg_ComCurrentSize"] = Math.Min((long)jo_Com["lg_ComMaxSize"], (long)jo_Com["lg_ComCurrentSize"] + (long)jo_Com["lg_ComMaxSize"] / 10 * (bl_Boost ? 2 : 1));
				int it_NewTaxiTicket = State.Num(r.Data, "it_UserTaxiTicket") < it_TaxiTicketMax ? 1 : 0;
				State.AddNum(r.Data, "it_UserTaxiTicket", it_NewTaxiTicket);
				Copy(reply.Add("it_NewTaxiTicket", it_NewTaxiTicket), jo_Com, "lg_ComCurrentSize");
				Copy(reply, r.Data, "it_UserTaxiTicket");
			}
			if (it_Use == 1) reply.Add("it_UserTimeMachineCount", it_Ticket - 1);
			return Copy(Copy(reply, jo_Com, "it_ComIdx", "dt_ComRefreshTime"), r.Data, "it_UserDailyMissionInsentive", "lg_UserMoney")
				.Add("lg_ComIncentive", lg_Incentive).Add("ja_UserChrBuffCountList", ja_Buff);
		}

		/// <summary>Puts character it_UserChrIdx into slot it_ComChr (1/2) of the company, taking it out of the
		/// company it was in; -1 dismisses the slot's character for 3 % of the company value.</summary>
		public static Reply ComChrSet(Req r)
		{
			JObject jo_Com = ComData(r.Data, r.I("it_ComIdx"));
			int it_ComChr = r.I("it_ComChr"), it_UserChrIdx = r.I("it_UserChrIdx", -1);
			string st_Slot = "it_ComChr" + it_ComChr;
			if (jo_Com == null || (it_ComChr != 1 && it_ComChr != 2)) return new Reply(Codes.NOT_EXISTS, "Com Not Exists");
			Reply reply = new Reply();
			if (it_UserChrIdx == -1)
			{
				long lg_Severance = 3 * (long)jo_Com["lg_ComCurrentSize"] / 100;
				if (State.Num(r.Data, "lg_UserMoney") <= lg_Severance) return Copy(new Reply(Codes.LACK, "Money Lack"), r.Data, "lg_UserMoney");
				State.AddNum(r.Data, "lg_UserMoney", -lg_Severance);
			}
			else
			{
				JObject jo_Chr = UserChr(r.Data, it_UserChrIdx);
				if (jo_Chr == null || (int)jo_Chr["it_UserChrActive"] != 1) return new Reply(Codes.NOT_EXISTS, "Chr Not Exists");
				if ((int)jo_Com[st_Slot] != -1) return new Reply(Codes.ALREADY, "ComChr Already");
				foreach (JObject jo_Before in ComList(r.Data).Cast<JObject>())
				{
					for (int i = 1; i <= 2; i++)
					{
						if ((int)jo_Before["it_ComChr" + i] != it_UserChrIdx) continue;
						jo_Before["it_ComChr" + i] = -1;
						reply.Add("it_ComChrBefore", i).Add("it_ComIdxBefore", jo_Before["it_ComIdx"]);
					}
				}
			}
			jo_Com[st_Slot] = it_UserChrIdx;
			return reply.Add("it_ComChr", it_ComChr).Add("it_ComIdx", jo_Com["it_ComIdx"]).Add("it_UserChrIdx", it_UserChrIdx);
		}

		/// <summary>Handled by ComEdit but posted nowhere: the cooperating devil king of each company, keyed by it_ComIdx.</summary>
		public static Reply CooperationList(Req r)
		{
			JObject jo = new JObject();
			foreach (JToken jt in (State.Get(r.Data, "ja_CooperationList") as JArray ?? new JArray())) jo[(string)jt["it_ComIdx"]] = jt.DeepClone();
			return new Reply().Add("jo_CooperationList", jo);
		}
		#endregion

		#region G. Going to work by taxi
		/// <summary>A CEO's ride to one of the companies they founded: a taxi ticket and 5 fatigue (after the
		/// client's recovery of 10 per 6 minutes); FULL when that would pass 100.</summary>
		public static Reply GoToWorkTaxi(Req r)
		{
			JObject jo_Com = ComData(r.Data, r.I("it_ComIdx"));
			if (jo_Com == null) return new Reply(Codes.NOT_EXISTS, "Com Not Exists");
			if (State.Num(r.Data, "it_UserDevilkingRank") != -1 || (int)jo_Com["it_ComSort"] != 0) return new Reply(Codes.ERROR, "ComSort Not Match");
			if (State.Num(r.Data, "it_UserTaxiTicket") < 1) return Copy(new Reply(Codes.LACK, "TaxiTicket Lack"), r.Data, "it_UserTaxiTicket");
			long lg_Fatigue = Math.Max(0, State.Num(r.Data, "it_UserFatigue")
				- (long)Math.Max(0, (DateTime.UtcNow - State.Date(r.Data, "dt_UserFatigueTime")).TotalMinutes / 6) * 10);
			if (lg_Fatigue + 5 > 100) return Copy(new Reply(Codes.FULL, "UserFatigue Full"), r.Data, "it_UserFatigue", "dt_UserFatigueTime");

			State.AddNum(r.Data, "it_UserTaxiTicket", -1);
			State.Put(r.Data, "it_UserFatigue", lg_Fatigue + 5);
			State.Put(r.Data, "dt_UserFatigueTime", State.Now());
			string st_SecretKey = Guid.NewGuid().ToString("N");
			ht_TaxiRide[st_SecretKey] = Tuple.Create(r.user, (int)jo_Com["it_ComIdx"]);
			return Copy(new Reply().Add("st_SecretKey", st_SecretKey).Add("it_ComIdx", jo_Com["it_ComIdx"]), r.Data,
				"it_UserTaxiTicket", "it_UserFatigue", "dt_UserFatigueTime");
		}

		/// <summary>The ride's end (the client waits its 120 s): the company's pay; a key not handed out to this
		/// user, or already used, is an unverified run.</summary>
		public static Reply GoToWorkResultTaxi(Req r)
		{
			Tuple<User, int> ride;
			if (!ht_TaxiRide.TryGetValue(r.S("st_SecretKey") ?? "", out ride) || ride.Item1 != r.user) return new Reply(Codes.ERROR, "SecretKey Not Match");
			ht_TaxiRide.TryRemove(r.S("st_SecretKey"), out ride);
			JObject jo_Com = ComData(r.Data, ride.Item2);
			if (jo_Com == null) return new Reply(Codes.ERROR, "Com Not Exists");
			State.AddNum(r.Data, "lg_UserMoney", (long)jo_Com["lg_ComPay"]);
			State.AddNum(r.Data, "it_UserComRunCount", 1);
			return Copy(new Reply().Add("it_ComIdx", ride.Item2).Add("lg_ComMoney", jo_Com["lg_ComPay"]).Add("it_GetItem", -1), r.Data, "lg_UserMoney");
		}
		#endregion

		#region company helpers
		static JObject ComData(JObject jo_Data, int it_ComIdx) { return ComList(jo_Data).FirstOrDefault(j => (int)j["it_ComIdx"] == it_ComIdx) as JObject; }

		static void SetComLevel(JObject jo_Com, int it_Level)
		{
			jo_Com["it_ComLevel"] = it_Level;
			jo_Com["lg_ComMaxSize"] = 1000L * it_Level;
			jo_Com["lg_ComPay"] = 100L * it_Level;
			jo_Com["lg_ComUpgradeMoney"] = 3000L * it_Level;
		}
		#endregion
	}
}
