// Stands in for the game's server: the devil army of Chr2 (recruit missions, reinforcing and its reset,
// skins, the characters' special buff) and the weapons (equip, reinforce, compose, decompose). Costs,
// rates and mission goals are the ones the Chr2 screen shows; character -1 is the devil king.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Endpoints
	{
		// Recruit mission goals per character, as Chr2 lists them (Params.getChrActiveCountList).
		static readonly int[][] it_ChrActiveCountList = {
			new[] { 1, 1 }, new[] { 1, 2, 1 }, new[] { 3, 3, 2 }, new[] { 5, 3, 1 }, new[] { 7, 3, 1 }, new[] { 10, 5, 1 }, new[] { 12, 30, 3 }
		};
		// Each character's own skill (Params.getChrSkillContent); reinforcing adds sort + 1 to the four stats.
		static readonly int[] it_ChrSkillIdxList = { 1, 3, 4, 5, 6, 8, 7, 9 };
		const int it_MaxReinforceCount = 5;
		static readonly string[] st_AddStatList = { "MaxSpeed", "Accel", "Mana", "Avoid" };

		/// <summary>The roll of a chance in percent (reinforcing); tests may replace it to fix an outcome.</summary>
		public static Func<int, bool> fn_Roll = it_Percent => Random.Shared.Next(100) < it_Percent;

		#region D. Characters
		/// <summary>Claims recruit mission it_ChrActiveIdx of it_ChrIdx when its goal is met (progress counted as
		/// Chr2 counts it); the last mission recruits the character.</summary>
		public static Reply ChrActive_v2(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1), it_ActiveIdx = r.I("it_ChrActiveIdx", -1);
			if (it_ChrIdx < 0 || it_ChrIdx >= it_ChrActiveCountList.Length || it_ActiveIdx < 0 || it_ActiveIdx >= it_ChrActiveCountList[it_ChrIdx].Length)
			{
				return new Reply(Codes.NOT_EXISTS, "ChrActive Not Exists");
			}
			JObject jo_Chr = ChrData(r.Data, it_ChrIdx);
			if (jo_Chr != null && (int)jo_Chr["it_UserChrActive" + (it_ActiveIdx + 1)] == 1) return new Reply(Codes.ALREADY, "ChrActive Already");
			if (MissionCount(r.Data, it_ChrIdx, it_ActiveIdx) < it_ChrActiveCountList[it_ChrIdx][it_ActiveIdx]) return new Reply(Codes.LACK, "ChrActive Lack");
			if (jo_Chr == null) jo_Chr = NewChr(r.Data, it_ChrIdx);
			jo_Chr["it_UserChrActive" + (it_ActiveIdx + 1)] = 1;
			bool bl_All = Enumerable.Range(1, it_ChrActiveCountList[it_ChrIdx].Length).All(i => (int)jo_Chr["it_UserChrActive" + i] == 1);
			jo_Chr["it_UserChrActive"] = bl_All ? 1 : 0;
			if (bl_All) jo_Chr["dt_UserChrRefreshTime"] = State.Now();
			return new Reply().Add("jo_UserChrData", jo_Chr).Add("it_ChrIdx", it_ChrIdx).Add("it_ChrActiveIdx", it_ActiveIdx).Add("it_UserChrActive", (int)jo_Chr["it_UserChrActive"]);
		}

		/// <summary>One reinforcement of sort 0-2: costs 200/400/800 × 3^(tries used) money and one try; succeeds at
		/// 80/40/20 %, or 100/80/40 % with a booster (used up), and then adds sort + 1 to the four stats. A protect
		/// (used up) keeps the try on a failure.</summary>
		public static Reply ChrReinforce_v3(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1), it_Sort = r.I("it_ReinforceSort");
			bool bl_Booster = r.I("it_ShopItemUse") == 1, bl_Protect = r.I("it_ProtectUse") == 1;
			JObject jo = Owner(r, it_ChrIdx);
			if (jo == null || it_Sort < 0 || it_Sort > 2) return new Reply(Codes.NOT_EXISTS, "Chr Not Exists");
			string st_Pre = it_ChrIdx == -1 ? "it_UserDevilking" : "it_UserChr";
			int it_Count = (int)State.Num(jo, st_Pre + "ReinforceCount");
			if (it_Count <= 0) return new Reply(Codes.NOT_EXISTS, "ReinforceCount Not Exists").Add("it_ChrIdx", it_ChrIdx).Add("it_UserChrReinforceCount", it_Count);
			int it_Booster = State.ShopCount(r.Data, 1);
			if (bl_Booster && it_Booster <= 0) return new Reply(Codes.NOT_EXISTS, "UserShop Not Exists");
			if (bl_Protect && State.Num(r.Data, "it_UserReinforceProtect") <= 0) return new Reply(Codes.NOT_EXISTS, "Protect Not Exists");
			long lg_Cost = (long)((200 << it_Sort) * Math.Pow(3, MaxReinforce(jo, it_ChrIdx) - it_Count));
			if (State.Num(r.Data, "lg_UserMoney") < lg_Cost) return Copy(new Reply(Codes.NOT_EXISTS, "Money Not Exists"), r.Data, "lg_UserMoney");

			State.AddNum(r.Data, "lg_UserMoney", -lg_Cost);
			if (bl_Protect) State.AddNum(r.Data, "it_UserReinforceProtect", -1);
			Reply reply = new Reply().Add("it_ChrIdx", it_ChrIdx);
			if (bl_Booster)
			{
				State.SetShopCount(r.Data, 1, it_Booster - 1);
				reply.Add("it_ShopIdx", 1).Add("it_ShopCount", it_Booster - 1);
			}
			bool bl_Success = fn_Roll((bl_Booster ? new[] { 100, 80, 40 } : new[] { 80, 40, 20 })[it_Sort]);
			if (bl_Success || !bl_Protect) jo[st_Pre + "ReinforceCount"] = it_Count - 1;
			if (bl_Success)
			{
				foreach (string st_Stat in st_AddStatList) reply.Add("it_Add" + st_Stat, State.AddNum(jo, st_Pre + "Add" + st_Stat, it_Sort + 1));
			}
			reply.Add("it_ReinforceSuccess", bl_Success ? 1 : 0).Add("it_ReinforceCount", (int)State.Num(jo, st_Pre + "ReinforceCount"));
			return Copy(reply, r.Data, "lg_UserMoney", "it_UserReinforceProtect");
		}

		/// <summary>Uses one reinforcement reset (shop item 2): tries back to the full 5, added stats zeroed.</summary>
		public static Reply ChrInitialize_v2(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1);
			JObject jo = Owner(r, it_ChrIdx);
			if (jo == null) return new Reply(Codes.NOT_EXISTS, "Chr Not Exists");
			string st_Pre = it_ChrIdx == -1 ? "it_UserDevilking" : "it_UserChr";
			int it_Item = State.ShopCount(r.Data, 2), it_Max = MaxReinforce(jo, it_ChrIdx);
			if (it_Item <= 0) return new Reply(Codes.NOT_EXISTS, "UserShop Not Exists");
			if (State.Num(jo, st_Pre + "ReinforceCount") >= it_Max) return new Reply(Codes.FULL, "Reinforce Not Exists").Add("it_ChrIdx", it_ChrIdx).Add("it_ReinforceCount", (int)State.Num(jo, st_Pre + "ReinforceCount"));
			jo[st_Pre + "ReinforceCount"] = it_Max;
			foreach (string st_Stat in st_AddStatList) jo[st_Pre + "Add" + st_Stat] = 0;
			State.SetShopCount(r.Data, 2, it_Item - 1);
			return new Reply().Add("it_ChrIdx", it_ChrIdx).Add("it_ReinforceCount", it_Max).Add("it_ShopIdx", 2).Add("it_ShopCount", it_Item - 1);
		}

		/// <summary>Wears an owned skin (skin 0 is always owned).</summary>
		public static Reply SkinSelect(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1), it_SkinIdx = r.I("it_SkinIdx");
			JObject jo = Owner(r, it_ChrIdx);
			JArray ja_Skin = State.Get(r.Data, "ja_UserSkinList") as JArray;
			bool bl_Owned = it_SkinIdx == 0 || (ja_Skin != null && ja_Skin.Any(j => (int)j == SkinShopIdx(it_ChrIdx, it_SkinIdx)));
			if (jo == null || !bl_Owned) return new Reply(Codes.NOT_EXISTS, "Skin Not Exists");
			jo[it_ChrIdx == -1 ? "it_UserDevilkingSkinIdx" : "it_UserChrSkinIdx"] = it_SkinIdx;
			return new Reply().Add("it_ChrIdx", it_ChrIdx).Add("it_SkinIdx", it_SkinIdx);
		}

		/// <summary>Buys a skin of the skin table with devil gold (it_UserShopSort 0) or skin pieces (1, the table's
		/// it_ShopMoney), inside its sale window when it has one.</summary>
		public static Reply SkinBuy(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1), it_ShopIdx = SkinShopIdx(it_ChrIdx, r.I("it_SkinIdx"));
			bool bl_Gold = r.I("it_UserShopSort") == 0;
			JArray ja_Table = State.Get(r.Data, "ja_DataSkinList") as JArray;
			JObject jo_Skin = ja_Table == null ? null : ja_Table.FirstOrDefault(j => (int)j["it_ShopIdx"] == it_ShopIdx) as JObject;
			int it_Price = jo_Skin == null ? -1 : (int)jo_Skin[bl_Gold ? "it_ShopDevilGold" : "it_ShopMoney"];
			DateTime dt_Now = DateTime.UtcNow;
			if (it_Price < 0 || (jo_Skin.Value<string>("dt_ShopBuyStart") != null
				&& (State.Date(jo_Skin, "dt_ShopBuyStart") > dt_Now || State.Date(jo_Skin, "dt_ShopBuyFinish") < dt_Now)))
			{
				return new Reply(Codes.FAIL, "SkinBuy Not Now");
			}
			JArray ja_Skin = State.List(r.Data, "ja_UserSkinList");
			if (ja_Skin.Any(j => (int)j == it_ShopIdx)) return new Reply(Codes.ALREADY, "Skin Already");
			string st_Key = bl_Gold ? "it_UserDevilGold" : "it_UserSkinPiece";
			if (State.Num(r.Data, st_Key) < it_Price) return Copy(new Reply(Codes.LACK, "Asset Lack"), r.Data, st_Key);
			State.AddNum(r.Data, st_Key, -it_Price);
			ja_Skin.Add(it_ShopIdx);
			return Copy(new Reply(), r.Data, "it_UserDevilGold", "it_UserSkinPiece").Add("it_ShopIdx", it_ShopIdx);
		}

		/// <summary>Stacks one special buff (up to 99) once 30 minutes have passed since the last, settling the
		/// experience that has decayed since the last refresh (100 per 3 h, floors at levels 1, 4, 8). it_TimeMachineUse:
		/// 0 after an ad, 1 spends a time-machine ticket (shop item 3), 2 during the ad-free pass.</summary>
		public static Reply ChrBuffReceive(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1), it_Use = r.I("it_TimeMachineUse");
			JObject jo = ChrData(r.Data, it_ChrIdx);
			if (jo == null || (int)jo["it_UserChrActive"] != 1) return new Reply(Codes.NOT_EXISTS, "Chr Not Exists").Add("it_TimeMachineUse", -1);
			DateTime dt_Now = DateTime.UtcNow;
			if (State.Date(jo, "dt_UserChrBuffTime").AddMinutes(30) > dt_Now) return new Reply(Codes.LACK, "ChrBuff Lack");
			int it_Ticket = State.ShopCount(r.Data, 3);
			if ((it_Use == 1 && it_Ticket <= 0) || (it_Use == 2 && State.Date(r.Data, "dt_UserADFreeFinishTime") < dt_Now))
			{
				return new Reply(Codes.NOT_EXISTS, it_Use == 1 ? "TimeMachineTicket Not Exists" : "ADFree Not Exists").Add("it_TimeMachineUse", it_Use);
			}
			Reply reply = new Reply();
			if (it_Use == 1)
			{
				State.SetShopCount(r.Data, 3, it_Ticket - 1);
				reply.Add("it_UserTimeMachineCount", it_Ticket - 1);
			}
			int it_Level = (int)jo["it_UserChrLevel"], it_Exe = (int)jo["it_UserChrExe"] - (int)((dt_Now - State.Date(jo, "dt_UserChrRefreshTime")).TotalHours / 3) * 100;
			while (it_Exe < 0)
			{
				if (it_Level == 1 || it_Level == 4 || it_Level == 8) it_Exe = 0;
				else it_Exe += --it_Level * 400;
			}
			jo["it_UserChrLevel"] = it_Level;
			jo["it_UserChrExe"] = it_Exe;
			jo["dt_UserChrRefreshTime"] = jo["dt_UserChrBuffTime"] = State.Now();
			jo["it_UserChrBuffCount"] = Math.Min(99, (int)jo["it_UserChrBuffCount"] + 1);
			reply.Add("it_ChrIdx", it_ChrIdx);
			return Copy(reply, jo, "it_UserChrBuffCount", "dt_UserChrBuffTime", "it_UserChrLevel", "it_UserChrExe", "dt_UserChrRefreshTime");
		}
		#endregion

		#region D. Weapons
		/// <summary>Equips a weapon; the one the character wore before is destroyed (it_RemoveWeaponIdx, -1 none).</summary>
		public static Reply WeaponSelect(Req r)
		{
			int it_ChrIdx = r.I("it_ChrIdx", -1), it_WeaponIdx = r.I("it_WeaponIdx", -1);
			JObject jo = Owner(r, it_ChrIdx), jo_Weapon = Weapon(r.Data, it_WeaponIdx);
			if (jo == null || jo_Weapon == null) return new Reply(Codes.NOT_EXISTS, "Weapon Not Exists");
			string st_Key = it_ChrIdx == -1 ? "it_UserDevilkingWeaponIdx" : "it_UserChrWeaponIdx";
			int it_Remove = (int)State.Num(jo, st_Key);
			if (it_Remove == it_WeaponIdx || Weapon(r.Data, it_Remove) == null) it_Remove = -1;
			else Weapons(r.Data).Remove(Weapon(r.Data, it_Remove));
			Unequip(r.Data, jo_Weapon);
			jo[st_Key] = it_WeaponIdx;
			jo_Weapon["it_WeaponSelect"] = it_ChrIdx;
			return new Reply().Add("it_ChrIdx", it_ChrIdx).Add("it_WeaponIdx", it_WeaponIdx).Add("it_RemoveWeaponIdx", it_Remove);
		}

		/// <summary>One level (up to +3) at 80/60/40/20 % by rank; materials (Chr2's cost table) and (rank+1)·200
		/// money are spent either way.</summary>
		public static Reply WeaponReinforce(Req r)
		{
			int it_WeaponIdx = r.I("it_WeaponIdx", -1);
			JObject jo_Weapon = Weapon(r.Data, it_WeaponIdx);
			if (jo_Weapon == null) return new Reply(Codes.NOT_EXISTS, "Weapon Not Exists");
			int it_Rank = (int)jo_Weapon["it_WeaponRank"], it_Level = (int)jo_Weapon["it_WeaponLevel"];
			if (it_Level >= 3) return new Reply(Codes.ALREADY, "WeaponLevel Already");
			JArray ja_Material = (JArray)State.Get(r.Data, "ja_UserMaterialList");
			int[,] it_Cost = MaterialTable(jo_Weapon, 5, it_Rank * 3 + it_Level + 1);
			long lg_Money = (it_Rank + 1) * 200;
			if (State.Num(r.Data, "lg_UserMoney") < lg_Money || !HasMaterials(ja_Material, it_Cost)) return new Reply(Codes.LACK, "Material Lack");
			AddMaterials(ja_Material, it_Cost, -1);
			State.AddNum(r.Data, "lg_UserMoney", -lg_Money);
			Reply reply = Copy(new Reply(), r.Data, "lg_UserMoney", "ja_UserMaterialList");
			if (!fn_Roll(80 - it_Rank * 20)) return reply;
			jo_Weapon["it_WeaponLevel"] = it_Level + 1;
			return Copy(reply.Add("jo_WeaponData", jo_Weapon).Add("it_WeaponIdx", it_WeaponIdx), r.Data, "st_NotifWeaponList");
		}

		/// <summary>Three +3 weapons of one rank (below 3) become one new weapon of the next rank for (rank+2)·200
		/// money; the characters who wore them are listed in ja_ChrRemoveWeaponList.</summary>
		public static Reply WeaponCompose_v2(Req r)
		{
			JObject[] jo_List = new[] { 1, 2, 3 }.Select(i => Weapon(r.Data, r.I("it_WeaponIdx" + i, -1))).ToArray();
			if (jo_List.Any(j => j == null) || jo_List.Distinct().Count() < 3) return new Reply(Codes.NOT_EXISTS, "Weapon Not Exists");
			int it_Rank = (int)jo_List[0]["it_WeaponRank"];
			if (it_Rank >= 3 || jo_List.Any(j => (int)j["it_WeaponLevel"] != 3 || (int)j["it_WeaponRank"] != it_Rank)) return new Reply(Codes.LACK, "Weapon Lack");
			long lg_Money = (it_Rank + 2) * 200;
			if (State.Num(r.Data, "lg_UserMoney") < lg_Money) return new Reply(Codes.LACK, "Money Lack");
			State.AddNum(r.Data, "lg_UserMoney", -lg_Money);
			JArray ja_Remove = new JArray();
			foreach (JObject jo_Weapon in jo_List)
			{
				if ((int)jo_Weapon["it_WeaponSelect"] != -2) ja_Remove.Add((int)jo_Weapon["it_WeaponSelect"]);
				Unequip(r.Data, jo_Weapon);
				Weapons(r.Data).Remove(jo_Weapon);
			}
			Grant(r, 200 + (it_Rank + 1) * 10 + (int)jo_List[0]["it_WeaponStatOrder"] % 10, 1);
			JObject jo_New = (JObject)Weapons(r.Data).Last();
			jo_New["it_WeaponStatOrder"] = jo_List[0]["it_WeaponStatOrder"];
			return Copy(new Reply(), r.Data, "lg_UserMoney", "ja_WeaponList", "st_NotifWeaponList").Add("ja_ChrRemoveWeaponList", ja_Remove);
		}

		/// <summary>Destroys a weapon for the materials Chr2 shows (its cost table at 3 per step).</summary>
		public static Reply WeaponDecompose(Req r)
		{
			int it_WeaponIdx = r.I("it_WeaponIdx", -1);
			JObject jo_Weapon = Weapon(r.Data, it_WeaponIdx);
			if (jo_Weapon == null) return new Reply(Codes.NOT_EXISTS, "Weapon Not Exists");
			AddMaterials((JArray)State.Get(r.Data, "ja_UserMaterialList"), MaterialTable(jo_Weapon, 3, 0), 1);
			Unequip(r.Data, jo_Weapon);
			Weapons(r.Data).Remove(jo_Weapon);
			return Copy(new Reply().Add("it_WeaponIdx", it_WeaponIdx), r.Data, "ja_UserMaterialList");
		}
		#endregion

		#region helpers (characters and weapons)
		static JObject ChrData(JObject jo_Data, int it_ChrIdx)
		{
			JArray ja = State.Get(jo_Data, "ja_UserChrList") as JArray;
			return ja == null ? null : ja.FirstOrDefault(j => (int)j["it_ChrIdx"] == it_ChrIdx) as JObject;
		}

		/// <summary>Where a character's values live: the user data for the devil king (-1), else its record
		/// while recruited; null otherwise.</summary>
		static JObject Owner(Req r, int it_ChrIdx)
		{
			if (it_ChrIdx == -1) return r.Data;
			JObject jo = ChrData(r.Data, it_ChrIdx);
			return jo != null && (int)jo["it_UserChrActive"] == 1 ? jo : null;
		}

		static int MaxReinforce(JObject jo, int it_ChrIdx)
		{
			return it_ChrIdx == -1 ? it_MaxReinforceCount : (int)jo["it_ChrMaxReinforceCount"];
		}

		/// <summary>A record for a character not yet recruited: level 1, all tries, the devil king's base stats.</summary>
		static JObject NewChr(JObject jo_Data, int it_ChrIdx)
		{
			JArray ja = State.List(jo_Data, "ja_UserChrList");
			JObject jo = JObject.FromObject(new
			{
				it_UserChrIdx = ja.Select(j => (int)j["it_UserChrIdx"]).DefaultIfEmpty(0).Max() + 1, it_ChrIdx, it_UserChrActive = 0,
				it_UserChrActive1 = 0, it_UserChrActive2 = 0, it_UserChrActive3 = 0, it_UserChrLevel = 1, it_UserChrExe = 0, it_UserChrSkinIdx = 0,
				it_UserChrWeaponIdx = -1, it_UserChrReinforceCount = it_MaxReinforceCount, it_UserChrAddMaxSpeed = 0, it_UserChrAddAccel = 0,
				it_UserChrAddMana = 0, it_UserChrAddAvoid = 0, it_UserChrBuffCount = 0, dt_UserChrBuffTime = "", dt_UserChrRefreshTime = State.Now(),
				it_UserChrRunCount = 0, it_ChrSkillIdx = it_ChrSkillIdxList[it_ChrIdx], it_ChrMaxReinforceCount = it_MaxReinforceCount
			});
			foreach (string st_Stat in new[] { "MaxSpeed", "Accel", "Mana", "Avoid", "Fury", "Lucky", "Strength", "Power" })
			{
				jo["it_Chr" + st_Stat] = State.Num(jo_Data, "it_UserDevilking" + st_Stat);
			}
			ja.Add(jo);
			return jo;
		}

		/// <summary>Progress of a recruit mission, counted from the same data as ChrManager.setMission.</summary>
		static long MissionCount(JObject d, int it_ChrIdx, int i)
		{
			long lg_Fame = State.Num(d, "it_UserDevilkingFame");
			JArray ja_Com = State.Get(d, "ja_ComList") as JArray ?? new JArray();
			bool bl_Today = State.Date(d, "dt_UserDailyMissionTime").AddHours(9).Date == DateTime.UtcNow.AddHours(9).Date;
			switch (it_ChrIdx * 10 + i)
			{
				case 0:
					long lg_Rank = State.Num(d, "it_UserDevilkingRank");
					return lg_Rank == -1 || lg_Rank > 2 || (lg_Rank == 2 && State.Num(d, "it_UserDevilkingEXE") >= 600) ? 1 : 0;
				case 1:
					JObject jo_Dracula = ChrData(d, 0);
					return jo_Dracula != null && (int)jo_Dracula["it_UserChrActive1"] == 1 && State.Num(d, "lg_UserMoney") >= 4000 ? 1 : 0;
				case 10: return State.Num(d, "it_UserComCount");
				case 12: return State.Num(d, "it_UserRuleTheWorldCount");
				case 21: return bl_Today ? State.Num(d, "it_UserDailyMissionPVE") : 0;
				case 22: case 41: return ja_Com.Count;
				case 31: return bl_Today ? State.Num(d, "it_UserDailyMissionInsentive") : 0;
				case 32: return State.Num(d, "it_UserComSellMaxLevel") >= 7 ? 1 : 0;
				case 42: return State.Num(d, "it_UserDomperignonCount");
				case 51:
					JObject jo_Domperignon = ChrData(d, 4);
					return jo_Domperignon == null ? 0 : (int)jo_Domperignon["it_UserChrLevel"];
				case 52: return State.Num(d, "it_UserRuleTheWorldMaxRank") > 1 ? 1 : 0;
				case 61: return ja_Com.Sum(j => (int?)j["it_ComLevel"] ?? 0);
				case 62: return Weapons(d).Count(j => (int)j["it_WeaponRank"] * 10 + (int)j["it_WeaponLevel"] >= 2);
				default: return lg_Fame;
			}
		}

		static int SkinShopIdx(int it_ChrIdx, int it_SkinIdx) { return (it_ChrIdx + 11) * 100 + it_SkinIdx; }

		static JArray Weapons(JObject jo_Data) { return State.List(jo_Data, "ja_WeaponList"); }

		static JObject Weapon(JObject jo_Data, int it_WeaponIdx)
		{
			return Weapons(jo_Data).FirstOrDefault(j => (int)j["it_WeaponIdx"] == it_WeaponIdx) as JObject;
		}

		/// <summary>Frees the slot of whoever wears this weapon (-1 the devil king, else a character).</summary>
		static void Unequip(JObject jo_Data, JObject jo_Weapon)
		{
			int it_Select = (int)jo_Weapon["it_WeaponSelect"];
			if (it_Select == -1) State.Put(jo_Data, "it_UserDevilkingWeaponIdx", -1);
			else if (ChrData(jo_Data, it_Select) != null) ChrData(jo_Data, it_Select)["it_UserChrWeaponIdx"] = -1;
			jo_Weapon["it_WeaponSelect"] = -2;
		}

		/// <summary>Chr2's material amounts for a weapon, rows up to its rank: (1 + (digit j of the stat order - (i+1))·4
		/// + level)·it_Step, at least it_Min.</summary>
		static int[,] MaterialTable(JObject jo_Weapon, int it_Step, int it_Min)
		{
			int it_Rank = (int)jo_Weapon["it_WeaponRank"], it_Level = (int)jo_Weapon["it_WeaponLevel"], it_Order = (int)jo_Weapon["it_WeaponStatOrder"];
			int[,] it_Table = new int[4, 4];
			for (int i = 0; i <= it_Rank && i < 4; i++)
			{
				for (int j = 0; j < 4; j++) it_Table[i, j] = Math.Max(it_Min, (1 + (it_Order / (int)Math.Pow(10, j) % 10 - (i + 1)) * 4 + it_Level) * it_Step);
			}
			return it_Table;
		}

		static bool HasMaterials(JArray ja_Material, int[,] it_Table)
		{
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) if ((int)ja_Material[i][j] < it_Table[i, j]) return false;
			return true;
		}

		static void AddMaterials(JArray ja_Material, int[,] it_Table, int it_Sign)
		{
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) ja_Material[i][j] = (int)ja_Material[i][j] + it_Sign * it_Table[i, j];
		}
		#endregion
	}
}
