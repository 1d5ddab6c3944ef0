// Stands in for the game's server: its in-memory store (users by token and by player id, each
// user's data cloned from NewUser.json) and the helpers that read and write that data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class User
	{
		public int it_UserIdx;
		public string st_UserToken, st_UserPlayerId, st_UserFCMToken;
		public int it_LoginSort;            // 1 Google Play, 2 guest (what Login_v4 answers)
		public bool bl_SignedOut;           // withdrawn: Login_v4 answers SIGN_OUT
		public bool bl_TermChanged;         // terms changed: Login_v4 answers TERM_CHECK until it_TermAgree=1
		public JObject jo_Data;             // the Loading_v3 Data of this user
		public HashSet<string> hs_UsedCoupon = new HashSet<string>();
		public string Name { get { return (string)State.Get(jo_Data, "st_UserDevilkingName") ?? ""; } }
	}

	public class State
	{
		public const string st_DateFormat = "yyyy-MM-dd HH:mm:ss";
		public JObject jo_Template;
		public List<User> al_User = new List<User>();
		public Dictionary<string, User> ht_UserByToken = new Dictionary<string, User>();
		public Dictionary<string, User> ht_UserByPlayerId = new Dictionary<string, User>();
		/// <summary>Coupon number → {st_EventSubSort, st_EventSubCount} (reward codes as in the mailbox).</summary>
		public Dictionary<string, JObject> ht_Coupon = new Dictionary<string, JObject>();
		public HashSet<string> hs_Receipt = new HashSet<string>();
		// Params.ShopSort values the server must know; reward codes 10-19 are shop items ShopSort (code % 10).
		public int it_ShopFatigueRecovery = 0, it_ShopADFreePass = 9, it_ShopNameChange = 7;

		public State(string st_TemplateJson) { jo_Template = JObject.Parse(st_TemplateJson); }

		public User ByToken(string st_Token)
		{
			User user; return st_Token != null && ht_UserByToken.TryGetValue(st_Token, out user) ? user : null;
		}
		public User ByPlayerId(string st_PlayerId)
		{
			User user; return st_PlayerId != null && ht_UserByPlayerId.TryGetValue(st_PlayerId, out user) ? user : null;
		}
		/// <summary>The user (not withdrawn) holding this devil-king name, or null.</summary>
		public User ByName(string st_Name) { return al_User.FirstOrDefault(u => !u.bl_SignedOut && u.Name == st_Name); }

		public User AddUser(string st_PlayerId)
		{
			User user = new User { it_UserIdx = al_User.Count + 1, st_UserToken = Guid.NewGuid().ToString("N"), jo_Data = (JObject)jo_Template.DeepClone() };
			user.st_UserPlayerId = string.IsNullOrEmpty(st_PlayerId) ? "guest-" + Guid.NewGuid().ToString("N") : st_PlayerId;
			user.it_LoginSort = string.IsNullOrEmpty(st_PlayerId) ? 2 : 1;
			user.jo_Data["it_UserIdx"] = user.it_UserIdx;
			user.jo_Data["st_UserId"] = user.st_UserPlayerId;
			al_User.Add(user);
			ht_UserByToken[user.st_UserToken] = user;
			ht_UserByPlayerId[user.st_UserPlayerId] = user;
			return user;
		}

		public void SetPlayerId(User user, string st_PlayerId)
		{
			ht_UserByPlayerId.Remove(user.st_UserPlayerId);
			user.st_UserPlayerId = st_PlayerId;
			user.jo_Data["st_UserId"] = st_PlayerId;
			ht_UserByPlayerId[st_PlayerId] = user;
		}

		#region data helpers
		// A key lives at the top of the user data, or inside one of its sub-objects (e.g. jo_NotifData).
		public static JObject Owner(JObject jo_Data, string st_Key)
		{
			if (jo_Data.ContainsKey(st_Key)) return jo_Data;
			foreach (JProperty jp in jo_Data.Properties())
			{
				if (jp.Value is JObject && ((JObject)jp.Value).ContainsKey(st_Key)) return (JObject)jp.Value;
			}
			return jo_Data;
		}
		public static JToken Get(JObject jo_Data, string st_Key) { return Owner(jo_Data, st_Key)[st_Key]; }
		public static void Put(JObject jo_Data, string st_Key, JToken jt_Value) { Owner(jo_Data, st_Key)[st_Key] = jt_Value; }
		public static long Num(JObject jo_Data, string st_Key)
		{
			JToken jt = Get(jo_Data, st_Key);
			double db_Value;
			return jt == null || !double.TryParse(jt.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out db_Value) ? 0 : (long)db_Value;
		}
		public static long AddNum(JObject jo_Data, string st_Key, long lg_Add)
		{
			long lg_Value = Num(jo_Data, st_Key) + lg_Add;
			Put(jo_Data, st_Key, lg_Value);
			return lg_Value;
		}

		/// <summary>The list under that key, made empty first where the data has none.</summary>
		public static JArray List(JObject jo_Data, string st_Key)
		{
			JArray ja = Get(jo_Data, st_Key) as JArray;
			if (ja == null) Put(jo_Data, st_Key, ja = new JArray());
			return ja;
		}

		public static JArray ShopList(JObject jo_Data) { return List(jo_Data, "ja_UserShopList"); }
		public static int ShopCount(JObject jo_Data, int it_ShopIdx)
		{
			JToken jt = ShopList(jo_Data).FirstOrDefault(j => (int)j["it_ShopIdx"] == it_ShopIdx);
			return jt == null ? 0 : (int)jt["it_ShopCount"];
		}
		public static void SetShopCount(JObject jo_Data, int it_ShopIdx, int it_Count)
		{
			JArray ja = ShopList(jo_Data);
			JToken jt = ja.FirstOrDefault(j => (int)j["it_ShopIdx"] == it_ShopIdx);
			if (jt == null) ja.Add(new JObject(new JProperty("it_ShopIdx", it_ShopIdx), new JProperty("it_ShopCount", it_Count)));
			else jt["it_ShopCount"] = it_Count;
		}

		/// <summary>An entry of a table the client shows (shop prices, exchange): the first array or
		/// keyed object in the data whose entries carry st_Field, picked by st_IdxKey or position.</summary>
		public static JObject TableEntry(JObject jo_Data, string st_Field, string st_IdxKey, int it_Idx)
		{
			foreach (JProperty jp in jo_Data.Properties())
			{
				List<JToken> al = jp.Value is JArray ? jp.Value.ToList() : jp.Value is JObject ? ((JObject)jp.Value).Properties().Select(p => p.Value).ToList() : null;
				if (al == null || !al.Any(j => j is JObject && ((JObject)j).ContainsKey(st_Field))) continue;
				JToken jt = al.FirstOrDefault(j => j[st_IdxKey] != null && (int)j[st_IdxKey] == it_Idx);
				if (jt == null && jp.Value is JObject) jt = jp.Value[it_Idx.ToString()];
				if (jt == null && jp.Value is JArray && it_Idx >= 0 && it_Idx < al.Count) jt = al[it_Idx];
				return jt as JObject;
			}
			return null;
		}

		public static string Now() { return DateTime.UtcNow.ToString(st_DateFormat, CultureInfo.InvariantCulture); }
		public static DateTime Date(JObject jo_Data, string st_Key)
		{
			DateTime dt;
			return DateTime.TryParse((string)Get(jo_Data, st_Key) ?? "", CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out dt) ? dt : DateTime.MinValue;
		}
		#endregion
	}
}
