// Stands in for the game's server: one method per endpoint (named as the client posts it), each
// doing its plain effect on the user's data and answering the codes its client handler tells apart.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Endpoints
	{
		static readonly string[] st_NotifKeyList = {
			"it_NotifChrPresentCount", "it_NotifChrRefreshCount", "it_NotifChrReinforceCount", "it_NotifComBoostCount",
			"it_NotifDevilkingSkillIdx", "it_NotifFatigueRecoveryCount", "dt_NotifRankingReward", "st_NotifComCooperationReqList",
			"st_NotifComFullIdxList", "st_NotifDevilkingMedalIdxList", "st_NotifFriendList", "st_NotifFriendReqList",
			"st_NotifShopIdxList", "st_NotifWeaponList" };

		#region A. Login and loading
		public static Reply Login_v4(Req r)
		{
			string st_PlayerId = r.S("st_UserPlayerId");
			User user = !string.IsNullOrEmpty(st_PlayerId) ? r.state.ByPlayerId(st_PlayerId)
				: r.user;
			if (user == null)
			{
				user = r.state.AddUser(st_PlayerId);
				user.st_UserFCMToken = r.S("st_UserFCMToken");
				State.Put(user.jo_Data, "it_UserArea", r.I("it_UserArea"));
				State.Put(user.jo_Data, "it_UserTimeZone", r.I("it_UserTimeZone"));
				return new Reply(Codes.SIGN_UP).Add("st_UserToken", user.st_UserToken).Add("st_UserPlayerId", user.st_UserPlayerId);
			}
			if (user.bl_SignedOut) return new Reply(Codes.SIGN_OUT, "User Signed Out");
			user.st_UserFCMToken = r.S("st_UserFCMToken") ?? user.st_UserFCMToken;
			if (user.bl_TermChanged && r.I("it_TermAgree") != 1)
			{
				return new Reply(Codes.TERM_CHECK).Add("st_UserToken", user.st_UserToken);
			}
			user.bl_TermChanged = false;
			return new Reply().Add("st_UserToken", user.st_UserToken).Add("it_LoginSort", user.it_LoginSort);
		}

		public static Reply Signup(Req r)
		{
			if (r.state.ByPlayerId(r.S("st_UserPlayerId")) != null) return new Reply(Codes.DUPLICATED, "PlayerId Exists");
			User user = r.state.AddUser(r.S("st_UserPlayerId"));
			user.st_UserFCMToken = r.S("st_UserFCMToken");
			return new Reply().Add("st_UserToken", user.st_UserToken).Add("st_UserPlayerId", user.st_UserPlayerId);
		}

		public static Reply Loading_v3(Req r)
		{
			if (r.user.Name == "") return new Reply(Codes.NOT_EXISTS, "DevilkingName Not Exists");
			bool bl_Attend = Attend(r);
			Reply reply = new Reply { Data = (JObject)r.Data.DeepClone() };
			if (!bl_Attend) reply.Data.Remove("it_UserAttendanceIdx");
			return reply;
		}

		public static Reply DuplicateCheck(Req r)
		{
			User other = r.state.ByName(r.S("st_UserDevilkingName") ?? "");
			return other != null && other != r.user ? new Reply(Codes.DUPLICATED, "DevilkingName Exists") : new Reply();
		}

		public static Reply DevilkingNameSet(Req r)
		{
			Reply reply = DuplicateCheck(r);
			if (reply.Code == Codes.OK) State.Put(r.Data, "st_UserDevilkingName", r.S("st_UserDevilkingName") ?? "");
			return reply;
		}

		public static Reply SignOut(Req r)
		{
			if ((r.S("st_UserDevilkingName") ?? "") != r.user.Name) return new Reply(Codes.FAIL, "DevilkingName Not Match");
			r.user.bl_SignedOut = true;
			return new Reply();
		}

		/// <summary>Stores the step after the one just shown (a null form counts as step 0); a step
		/// already passed answers NOT_EXISTS ("already done").</summary>
		public static Reply TutorialWatch(Req r)
		{
			int it_Step = r.I("it_UserTutorialWatch") + 1;
			if (State.Num(r.Data, "it_UserTutorialWatch") >= it_Step) return new Reply(Codes.NOT_EXISTS, "TutorialWatch Not Exists");
			State.Put(r.Data, "it_UserTutorialWatch", it_Step);
			return new Reply().Add("it_UserTutorialWatch", it_Step);
		}
		#endregion

		#region B. Main screen and settings
		public static Reply NotifMain(Req r) { return ClearNotif(r, "it_NotifFatigueRecoveryCount"); }

		public static Reply FatigueRecovery(Req r)
		{
			int it_Fatigue = (int)State.Num(r.Data, "it_UserFatigue");
			// as the client: 10 points off per full 6 minutes since dt_UserFatigueTime
			if (it_Fatigue != 0)
			{
				it_Fatigue = Math.Max(0, it_Fatigue - (int)Math.Max(0, (DateTime.UtcNow - State.Date(r.Data, "dt_UserFatigueTime")).TotalMinutes / 6) * 10);
			}
			if (it_Fatigue == 0)
			{
				State.Put(r.Data, "it_UserFatigue", 0);
				return new Reply(Codes.NOT_EXISTS, "UserFatigue Not Exists");
			}
			int it_Count = State.ShopCount(r.Data, r.state.it_ShopFatigueRecovery);
			if (it_Count <= 0) return new Reply(Codes.NOT_EXISTS, "FatigueRecovery Not Exists");
			State.SetShopCount(r.Data, r.state.it_ShopFatigueRecovery, it_Count - 1);
			State.Put(r.Data, "it_UserFatigue", Math.Max(0, it_Fatigue - 30));
			State.Put(r.Data, "dt_UserFatigueTime", State.Now());
			return Copy(new Reply(), r.Data, "it_UserFatigue", "dt_UserFatigueTime").Add("it_ShopCount", it_Count - 1);
		}

		// each daily mission slot's reward (a plain choice; the client shows none): {reward code (0 money, 2 skin pieces, 3 PVE tickets), count}
		static readonly int[,] it_DailyMissionRewardList = { { 0, 100 }, { 3, 1 }, { 2, 1 }, { 0, 300 }, { 3, 2 }, { 2, 2 }, { 0, 1000 } };

		/// <summary>Claims the daily mission slots reached (goals as the client shows them) and grants their rewards.</summary>
		public static Reply DailyMission(Req r)
		{
			Reply reply = new Reply();
			MissionDay(r.Data, reply);
			long lg_Run = State.Num(r.Data, "it_UserDailyMissionRun"), lg_Combo = State.Num(r.Data, "it_UserDailyMissionCombo");
			int it_Success = -1 + (lg_Run >= 10 ? 1 : 0) + (lg_Run >= 30 ? 1 : 0) + (lg_Combo >= 10 ? 1 : 0) + (lg_Combo >= 25 ? 1 : 0)
				+ (State.Num(r.Data, "it_UserDailyMissionPVE") >= 5 ? 1 : 0) + (State.Num(r.Data, "it_UserDailyMissionRuleTheWorld") >= 1 ? 1 : 0)
				+ (State.Num(r.Data, "it_UserDailyMissionInsentive") >= 10 ? 1 : 0);
			if (it_Success <= State.Num(r.Data, "it_UserDailyMissionIdx")) return new Reply(Codes.LACK, "DailyMission Lack");
			for (long i = State.Num(r.Data, "it_UserDailyMissionIdx") + 1; i <= it_Success; i++) Grant(r, it_DailyMissionRewardList[i, 0], it_DailyMissionRewardList[i, 1]);
			State.Put(r.Data, "it_UserDailyMissionIdx", it_Success);
			return Copy(reply, r.Data, "lg_UserMoney").Add("it_UserDailyMissionIdx", it_Success)
				.Add("jt_UserPVETicket", State.Num(r.Data, "it_UserPVETicket")).Add("jt_UserSkinPiece", State.Num(r.Data, "it_UserSkinPiece"));
		}

		public static Reply EventList(Req r) { return new Reply().Add("ja_EventList", EventArray(r.Data)); }

		/// <summary>Takes every item mail (event sort 1): grants its rewards and removes it.</summary>
		public static Reply EventItemReceive(Req r)
		{
			if (TimeZoneLocked(r.Data)) return new Reply(Codes.LACK, "TimeZoneChange Lack");
			JArray ja_Event = EventArray(r.Data);
			foreach (JToken jt in ja_Event.Where(j => (int)j["it_EventSort"] == 1).ToList())
			{
				GrantList(r, (string)jt["st_EventSubSort"], (string)jt["st_EventSubCount"]);
				jt.Remove();
			}
			return Copy(new Reply(), r.Data, "lg_UserMoney", "it_UserDevilGold", "it_UserSkinPiece", "it_UserPVETicket", "it_UserAngelEvidence",
				"ja_UserShopList", "dt_UserADFreeFinishTime", "ja_UserMaterialList", "ja_WeaponList", "st_NotifWeaponList").Add("ja_EventList", ja_Event);
		}

		public static Reply RuleTheWorldBoost_v2(Req r)
		{
			if (State.Num(r.Data, "it_PreUserRank") != 1) return new Reply(Codes.ERROR, "PreUserRank Not Match");
			if (State.Date(r.Data, "dt_RuleTheWorldBuffTime").Date == DateTime.UtcNow.Date) return new Reply(Codes.ALREADY, "RuleTheWorldBuff Already");
			State.Put(r.Data, "dt_RuleTheWorldBuffTime", State.Now());
			return Copy(new Reply(), r.Data, "dt_RuleTheWorldBuffTime");
		}

		/// <summary>New card round: sort 0 pays 10 devil gold, sort 1 pays money 500·2^(refreshes today).</summary>
		public static Reply CardRefresh_v3(Req r)
		{
			bool bl_Gold = r.I("it_RefreshSort") == 0;
			if (State.Date(r.Data, "dt_UserCardTime").AddHours(9).Date != DateTime.UtcNow.AddHours(9).Date) State.Put(r.Data, "it_UserCardMoneyCount", 0);
			long lg_Cost = bl_Gold ? 10 : (long)(500 * Math.Pow(2, State.Num(r.Data, "it_UserCardMoneyCount")));
			string st_Key = bl_Gold ? "it_UserDevilGold" : "lg_UserMoney";
			if (State.Num(r.Data, st_Key) < lg_Cost) return Copy(new Reply(Codes.LACK, "Asset Lack"), r.Data, st_Key);
			State.AddNum(r.Data, st_Key, -lg_Cost);
			if (!bl_Gold) State.AddNum(r.Data, "it_UserCardMoneyCount", 1);
			State.Put(r.Data, "ja_UserCardList", new JArray());
			State.Put(r.Data, "dt_UserCardTime", State.Now());
			Reply reply = Copy(new Reply(), r.Data, "dt_UserCardTime", st_Key);
			return bl_Gold ? reply : Copy(reply, r.Data, "it_UserCardMoneyCount");
		}

		public static Reply CouponUse(Req r)
		{
			JObject jo_Coupon, jo_Used;
			string st_CouponNum = r.S("st_CouponNum") ?? "", st_Kind;
			if (!r.state.ht_Coupon.TryGetValue(st_CouponNum, out jo_Coupon)) return new Reply(Codes.NOT_EXISTS, "Coupon Not Exists");
			if (r.user.hs_UsedCoupon.Contains(st_CouponNum)) return new Reply(Codes.ALREADY, "Coupon Already");
			// one coupon of a kind (st_CouponKind) per user
			if ((st_Kind = (string)jo_Coupon["st_CouponKind"]) != null && r.user.hs_UsedCoupon.Any(c => r.state.ht_Coupon.TryGetValue(c, out jo_Used)
				&& (string)jo_Used["st_CouponKind"] == st_Kind)) return new Reply(Codes.DUPLICATED, "Coupon Kind Duplicated");
			r.user.hs_UsedCoupon.Add(st_CouponNum);
			GrantList(r, (string)jo_Coupon["st_EventSubSort"], (string)jo_Coupon["st_EventSubCount"]);
			Reply reply = Copy(new Reply(), r.Data, "lg_UserMoney", "it_UserDevilGold", "it_UserPVETicket", "it_UserReinforceProtect",
				"it_UserAngelEvidence", "it_UserSkinPiece", "dt_UserADFreeFinishTime", "ja_UserMaterialList", "ja_WeaponList", "ja_UserShopList");
			return reply.Add("jo_NotifData", NotifData(r.Data));
		}

		/// <summary>Within 24 h of a time-zone change no mail items or buffs are taken, as the game tells the user.</summary>
		static bool TimeZoneLocked(JObject d) { return DateTime.UtcNow - State.Date(d, "dt_TimeZoneChangeTime") < TimeSpan.FromHours(24); }

		public static Reply TimeZoneChange(Req r)
		{
			Reply reply = new Reply();
			if (r.I("it_NewArea") != State.Num(r.Data, "it_UserArea"))
			{
				State.Put(r.Data, "it_UserArea", r.I("it_NewArea"));
				reply.Add("it_UserArea", r.I("it_NewArea"));
			}
			if (r.I("it_NewTimeZone") != State.Num(r.Data, "it_UserTimeZone"))
			{
				State.Put(r.Data, "it_UserTimeZone", r.I("it_NewTimeZone"));
				State.Put(r.Data, "dt_TimeZoneChangeTime", State.Now());
				Copy(reply, r.Data, "it_UserTimeZone", "dt_TimeZoneChangeTime");
			}
			return reply;
		}

		public static Reply FriendReceiveSet(Req r)
		{
			State.Put(r.Data, "it_UserFriendReceive", State.Num(r.Data, "it_UserFriendReceive") == 1 ? 0 : 1);
			return Copy(new Reply(), r.Data, "it_UserFriendReceive");
		}

		public static Reply AccountLink(Req r)
		{
			string st_PlayerId = r.S("st_UserPlayerId") ?? "";
			User other = r.state.ByPlayerId(st_PlayerId);
			if (st_PlayerId == "" || (other != null && other != r.user)) return new Reply(Codes.DUPLICATED, "PlayerId Exists");
			if (State.Num(r.Data, "it_UserAccountLink") == 1) return new Reply(Codes.ALREADY, "AccountLink Already");
			r.state.SetPlayerId(r.user, st_PlayerId);
			r.user.it_LoginSort = 1;
			State.Put(r.Data, "it_UserAccountLink", 1);
			return new Reply();
		}
		#endregion

		#region C. Shop
		public static Reply NotifShop(Req r) { return ClearNotif(r, "st_NotifShopIdxList"); }

		/// <summary>Buys it_ShopCount of shop item it_ShopIdx with money (sort 0) or devil gold (sort 1) at the
		/// price of the shop table in the user data (sale applied as the client shows it).</summary>
		public static Reply ShopBuy(Req r)
		{
			int it_ShopIdx = r.I("it_ShopIdx"), it_Count = r.I("it_ShopCount"), it_Sort = r.I("it_ShopBuySort");
			long lg_Unit = Price(r.Data, it_ShopIdx, it_Sort == 0 ? "it_ShopMoney" : "it_ShopDevilGold");
			if (lg_Unit < 0 || it_Count < 1) return new Reply(Codes.NOT_EXISTS, "Shop Not Exists");
			string st_Key = it_Sort == 0 ? "lg_UserMoney" : "it_UserDevilGold";
			if (State.Num(r.Data, st_Key) < lg_Unit * it_Count)
			{
				return Copy(new Reply(Codes.NO_REGISTRATION, "Asset Lack"), r.Data, "lg_UserMoney", "it_UserDevilGold")
					.Add("it_ShopBuySort", it_Sort).Add("it_AllShop", lg_Unit * it_Count);
			}
			long lg_Asset = State.AddNum(r.Data, st_Key, -lg_Unit * it_Count);
			// The ad-free pass applies at once (the shop row shows its end time): 7 days a pass, as the packages list it.
			if (it_ShopIdx == r.state.it_ShopADFreePass) Grant(r, 13, 7L * it_Count);
			State.SetShopCount(r.Data, it_ShopIdx, State.ShopCount(r.Data, it_ShopIdx) + it_Count);
			Reply reply = new Reply().Add("it_ShopBuySort", it_Sort).Add("lg_UserAsset", lg_Asset).Add("it_ShopIdx", it_ShopIdx).Add("it_ShopCount", it_Count);
			if (it_ShopIdx == r.state.it_ShopADFreePass) Copy(reply, r.Data, "dt_UserADFreeFinishTime");
			return reply;
		}

		/// <summary>NOT_EXISTS (not bought yet) lets the client start the store purchase.</summary>
		public static Reply CheckPurchase(Req r)
		{
			int it_ShopIdx = r.I("it_ShopIdx");
			return new Reply(State.ShopCount(r.Data, it_ShopIdx) > 0 ? Codes.ALREADY : Codes.NOT_EXISTS, "Purchase Check").Add("it_ShopIdx", it_ShopIdx);
		}

		/// <summary>A store receipt: devil gold packs (exchange table in the user data) or the three packages
		/// (contents as the shop shows them). A receipt seen before answers ALREADY with the same data.</summary>
		public static Reply DevilGoldBuy_v3(Req r)
		{
			string st_Id = r.S("st_DevilGoldId") ?? "", st_Receipt = r.S("st_Receipt") ?? "";
			int it_Idx = Array.IndexOf(new[] { "1000won", "3000won", "10000won", "30000won", "50000won" }, st_Id);
			int it_Package = Array.IndexOf(new[] { "", "newbie_set", "pro_set", "veteran_set" }, st_Id);
			if (it_Idx < 0 && it_Package < 1) return new Reply(Codes.NOT_EXISTS, "DevilGold Not Exists");
			if (st_Receipt == "") return new Reply(Codes.ERROR, "Receipt Not Valid");
			JObject jo_Exchange = State.TableEntry(r.Data, "it_DevilGold", "it_ExchangeIdx", it_Idx);
			if (it_Idx >= 0 && jo_Exchange == null) return new Reply(Codes.NOT_EXISTS, "Exchange Not Exists");
			bool bl_Already = !r.state.hs_Receipt.Add(st_Receipt);
			if (!bl_Already && it_Idx >= 0)
			{
				long lg_Sale = OnSale(jo_Exchange, "it_DevilGoldSale", "dt_DevilGoldSaleStart", "dt_DevilGoldSaleFinish");
				State.AddNum(r.Data, "it_UserDevilGold", (long)((int)jo_Exchange["it_DevilGold"] * (100 + lg_Sale) / 100f));
			}
			else if (!bl_Already)
			{
				int p = it_Package - 1;
				GrantList(r, "2,2" + p + "0,10,11,12,14,13", new[] { 30, 60, 100 }[p] + ",1," + new[] { 5, 10, 15 }[p] + ",5,2,5,7");
				State.AddNum(r.Data, "it_UserReinforceProtect", new[] { 2, 4, 6 }[p]);
				State.SetShopCount(r.Data, 100 + it_Package, 1);
			}
			Reply reply = new Reply(bl_Already ? Codes.ALREADY : Codes.OK, "DevilGold Buy").Add("it_DevilGoldIdx", it_Idx >= 0 ? it_Idx : 100 + it_Package);
			if (it_Idx >= 0) return Copy(reply, r.Data, "it_UserDevilGold");
			return Copy(reply, r.Data, "it_UserSkinPiece", "it_UserReinforceProtect", "dt_UserADFreeFinishTime", "ja_WeaponList", "ja_UserShopList")
				.Add("jo_NotifData", NotifData(r.Data));
		}

		public static Reply DevilkingNameChange(Req r)
		{
			if (DuplicateCheck(r).Code != Codes.OK) return new Reply(Codes.DUPLICATED, "DevilkingName Exists");
			long lg_Price = Price(r.Data, r.state.it_ShopNameChange, "it_ShopDevilGold");
			if (lg_Price < 0 || State.Num(r.Data, "it_UserDevilGold") < lg_Price) return Copy(new Reply(Codes.NOT_EXISTS, "DevilGold Not Exists"), r.Data, "it_UserDevilGold");
			State.AddNum(r.Data, "it_UserDevilGold", -lg_Price);
			State.Put(r.Data, "st_UserDevilkingName", r.S("st_UserDevilkingName") ?? "");
			return Copy(new Reply(), r.Data, "st_UserDevilkingName", "it_UserDevilGold");
		}
		#endregion

		#region D-K. Notices and simple selections
		public static Reply NotifChrManage(Req r) { return ClearNotif(r, "it_NotifChrRefreshCount", "it_NotifChrReinforceCount", "it_NotifChrPresentCount"); }
		public static Reply NotifWeapon(Req r) { return ClearNotif(r, "st_NotifWeaponList"); }
		public static Reply NotifComManage(Req r) { return ClearNotif(r, "it_NotifComBoostCount"); }
		public static Reply NotifDevilkingProfile(Req r) { return ClearNotif(r, "st_NotifDevilkingMedalIdxList", "it_NotifDevilkingSkillIdx"); }
		public static Reply RankingReward(Req r)
		{
			State.Put(r.Data, "dt_NotifRankingReward", State.Now());
			return new Reply();
		}

		public static Reply DevilkingSkillSelect(Req r)
		{
			State.Put(r.Data, "it_UserDevilkingUseSkillIdx", r.I("it_DevilkingSkillIdx"));
			return Copy(new Reply(), r.Data, "it_UserDevilkingUseSkillIdx");
		}

		public static Reply ChrMainSelect(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1);
			JArray ja_Chr = State.Get(r.Data, "ja_UserChrList") as JArray;
			if (it_ChrIdx != -1 && (ja_Chr == null || !ja_Chr.Any(j => (int?)j["it_ChrIdx"] == it_ChrIdx))) return new Reply(Codes.NOT_EXISTS, "Chr Not Exists");
			State.Put(r.Data, "it_UserChrMain", it_ChrIdx);
			return new Reply().Add("it_ChrIdx", it_ChrIdx);
		}

		public static Reply CooperationData(Req r) { return new Reply().Add("ja_CooperationList", State.Get(r.Data, "ja_CooperationList") ?? new JArray()); }
		#endregion

		#region helpers
		static Reply ClearNotif(Req r, params string[] st_KeyList)
		{
			foreach (string st_Key in st_KeyList)
			{
				State.Put(r.Data, st_Key, st_Key.StartsWith("st_") ? (JToken)"" : st_Key == "it_NotifDevilkingSkillIdx" ? -1 : 0);
			}
			return new Reply();
		}

		/// <summary>Copies the keys the user data holds into the reply (values as stored now).</summary>
		static Reply Copy(Reply reply, JObject jo_Data, params string[] st_KeyList)
		{
			foreach (string st_Key in st_KeyList)
			{
				JToken jt = State.Get(jo_Data, st_Key);
				if (jt != null) reply.Data[st_Key] = jt.DeepClone();
			}
			return reply;
		}

		/// <summary>A new Korean day starts the daily missions over; the reply tells the client.</summary>
		static void MissionDay(JObject d, Reply reply)
		{
			if (State.Date(d, "dt_UserDailyMissionTime").AddHours(9).Date >= DateTime.UtcNow.AddHours(9).Date) return;
			foreach (string st in new[] { "Run", "Combo", "PVE", "RuleTheWorld", "Insentive" }) State.Put(d, "it_UserDailyMission" + st, 0);
			State.Put(d, "it_UserDailyMissionIdx", -1);
			State.Put(d, "dt_UserDailyMissionTime", State.Now());
			Copy(reply, d, "dt_UserDailyMissionTime", "it_UserDailyMissionRun", "it_UserDailyMissionCombo", "it_UserDailyMissionPVE",
				"it_UserDailyMissionRuleTheWorld", "it_UserDailyMissionInsentive", "it_UserDailyMissionIdx");
		}

		static JObject NotifData(JObject jo_Data)
		{
			JObject jo = new JObject();
			foreach (string st_Key in st_NotifKeyList) if (State.Get(jo_Data, st_Key) != null) jo[st_Key] = State.Get(jo_Data, st_Key).DeepClone();
			return jo;
		}

		static JArray EventArray(JObject jo_Data) { return State.List(jo_Data, "ja_EventList"); }

		static long OnSale(JObject jo, string st_Sale, string st_Start, string st_Finish)
		{
			DateTime dt_Now = DateTime.UtcNow;
			return jo[st_Sale] != null && State.Date(jo, st_Start) <= dt_Now && State.Date(jo, st_Finish) >= dt_Now ? (long)jo[st_Sale] : 0;
		}

		/// <summary>Unit price of a shop item, -1 when the table lacks it or the item is not sold that way.</summary>
		static long Price(JObject jo_Data, int it_ShopIdx, string st_Field)
		{
			JObject jo = State.TableEntry(jo_Data, "it_ShopSale", "it_ShopIdx", it_ShopIdx);
			if (jo == null || jo[st_Field] == null || (int)jo[st_Field] < 0) return -1;
			long lg_Sale = OnSale(jo, "it_ShopSale", "dt_ShopSaleStart", "dt_ShopSaleFinish");
			return lg_Sale == 0 ? (int)jo[st_Field] : (int)((int)jo[st_Field] * (100 - lg_Sale) / 100f);
		}

		static void GrantList(Req r, string st_SortList, string st_CountList)
		{
			if (string.IsNullOrEmpty(st_SortList)) return;
			string[] st_Sort = st_SortList.Split(','), st_Count = (st_CountList ?? "").Split(',');
			for (int i = 0; i < st_Sort.Length; i++) Grant(r, int.Parse(st_Sort[i]), i < st_Count.Length ? long.Parse(st_Count[i]) : 1);
		}

		/// <summary>A reward by the client's item codes: 0 money, 1 devil gold, 2 skin pieces, 3 PVE tickets,
		/// 13 the ad-free pass (lg_Count days, MainManager tests 13), 1x shop item ShopSort x, 1xx material [tier][kind], 2xx weapon of rank x/10.</summary>
		static void Grant(Req r, int it_Code, long lg_Count)
		{
			JObject d = r.Data;
			if (it_Code < 4) State.AddNum(d, new[] { "lg_UserMoney", "it_UserDevilGold", "it_UserSkinPiece", "it_UserPVETicket" }[it_Code], lg_Count);
			else if (it_Code == 13)
			{
				DateTime dt_From = State.Date(d, "dt_UserADFreeFinishTime");
				State.Put(d, "dt_UserADFreeFinishTime", (dt_From > DateTime.UtcNow ? dt_From : DateTime.UtcNow).AddDays(lg_Count).ToString(State.st_DateFormat, CultureInfo.InvariantCulture));
			}
			else if (it_Code / 10 == 1) State.SetShopCount(d, it_Code % 10, State.ShopCount(d, it_Code % 10) + (int)lg_Count);
			else if (it_Code / 100 == 1 && State.Get(d, "ja_UserMaterialList") is JArray)
			{
				JArray ja_Tier = (JArray)((JArray)State.Get(d, "ja_UserMaterialList"))[it_Code % 100 / 10];
				ja_Tier[it_Code % 10] = (long)ja_Tier[it_Code % 10] + lg_Count;
			}
			else if (it_Code / 100 == 2)
			{
				JArray ja_Weapon = Weapons(d);
				for (int i = 0; i < lg_Count; i++)
				{
					int it_WeaponIdx = ja_Weapon.Select(j => (int)j["it_WeaponIdx"]).DefaultIfEmpty(-1).Max() + 1;
					ja_Weapon.Add(JObject.FromObject(new
					{
						it_WeaponIdx, it_WeaponRank = it_Code % 100 / 10, it_WeaponLevel = 0, it_WeaponStatOrder = it_Code % 10, it_WeaponFury = 0,
						it_WeaponLucky = 0, it_WeaponStrength = 0, it_WeaponPower = 0, it_WeaponSelect = -2
					}));
					string st_Notif = (string)State.Get(d, "st_NotifWeaponList") ?? "";
					State.Put(d, "st_NotifWeaponList", st_Notif == "" ? it_WeaponIdx.ToString() : st_Notif + "," + it_WeaponIdx);
				}
			}
		}
		#endregion
	}
}
