/*
 * Holds the player's data as parsed from server JSON with Newtonsoft.Json, in one lazily created
 * instance. setAllUserData fills everything from the full loading payload: the two user classes
 * come from the same top-level object, and the nested lists and tables are pulled out by key.
 * Later replies either replace a whole list or merge fields into the existing object with
 * PopulateObject, which keeps references held by callers pointing at current data. Lookups go
 * through find, which returns null when the list or the item is missing. Shop and skin price
 * lookups return a placeholder priced -1 rather than null.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The player's data as the server sent it (Loading_v3 Data, then the parts later replies hand
/// in). One instance for the whole game; the getters return the live objects, so callers change
/// them in place.
/// </summary>
public class SaveData
{
	#region Data Classes

	/// <summary>
	/// Filled by field name from the top-level loading object; keys that are absent keep their
	/// defaults (0 or null), and keys meant for other classes are ignored.
	/// </summary>
	public class UserData
	{
		public int it_UserIdx;
		public string st_UserId;
		public long lg_UserMoney;
		public long lg_UserRank;
		public float fl_UserPosition;
		public int it_PreUserRank;
		public int it_UserDevilGold;
		public int it_UserSkinPiece;
		public int it_UserPVETicket;
		public int it_UserAngelEvidence;
		public int it_UserReinforceProtect;
		public int it_UserTaxiTicket;
		public int it_UserFatigue;
		public string dt_UserFatigueTime;
		public int it_UserTutorialWatch;
		public int it_UserArea;
		public int it_UserTimeZone;
		public string dt_TimeZoneChangeTime;
		public int it_UserChrMain;
		public int it_UserAccountLink;
		public int it_UserFriendReceive;
		public int it_UserFriendCount;
		public string st_UserAchieveList;
		public int it_UserDevilRank;
		public double db_UserDevilPoint;
		public string dt_UserPVETime;
		public string dt_UserADFreeFinishTime;
		public string dt_RuleTheWorldBuffTime;
		public string dt_UserCardTime;
		public int it_UserCardMoneyCount;
		public string dt_UserDailyMissionTime;
		public int it_UserDailyMissionRun;
		public int it_UserDailyMissionCombo;
		public int it_UserDailyMissionPVE;
		public int it_UserDailyMissionRuleTheWorld;
		public int it_UserDailyMissionInsentive;
		public int it_UserDailyMissionIdx;
		public int it_UserLeaderShip;
		public int it_UserLeaderShipExe;
		public int it_UserLeaderShipMaxExe;
		public int it_UserComCount;
		public int it_UserComMaxLevel;
		public int it_UserComRunCount;
		public int it_UserComSellCount;
		public int it_UserComSellMaxLevel;
		public int it_UserComLevel30Count;
		public int it_UserDomperignonCount;
		public int it_UserQuizCount;
		public int it_UserRuleTheWorldCount;
		public int it_UserRuleTheWorldMaxRank;
		public int it_UserRuleTheWorldWinCount;
		public int it_UserGoToAngelMaxFloor;
		public float fl_UserGoToAngelMaxDistance;
		public string dt_UserFacebookSyncTime;
		public string dt_UserTwitterSyncTime;
		public int it_UserFacebookUpload;
		public int it_UserTwitterUpload;
		public int it_ADMob;
		public int it_ADColony;
		public int it_UnityADs;

		/// <summary>
		/// These arrays can be null when the server omits them; the lookups below go through find,
		/// which handles a null list.
		/// </summary>
		public ComData[] ja_ComList;
		public CooperationData[] ja_CooperationList;
		public UserCardData[] ja_UserCardList;
		public UserChrData[] ja_UserChrList;
		// [등급][종류] 재료 개수
		public int[][] ja_UserMaterialList;
		public WeaponData[] ja_WeaponList;
		public TimeEventData[] ja_TimeEventList;
		public RankData[] ja_RankList;
		// 0번은 마왕, i번은 ChrSort i-1
		public UserChrRankData[] ja_UserChrRankList;
	}

	/// <summary>
	/// Read from the same JSON object as UserData, so each of the two classes takes only the fields
	/// whose names it declares.
	/// </summary>
	public class UserDevilkingData
	{
		public string st_UserDevilkingName;
		// 스토리 중 0~5, 이후 -1
		public int it_UserDevilkingRank;
		public int it_UserDevilkingEXE;
		public int it_UserDevilkingMaxEXE;
		public int it_UserDevilkingFame;
		public int it_UserDevilkingSkinIdx;
		public int it_UserDevilkingUseSkillIdx;
		public int it_UserDevilkingUsableSkillIdx;
		public int it_UserDevilkingWeaponIdx;
		public int it_UserDevilkingReinforceCount;
		public int it_UserDevilkingMaxSpeed;
		public int it_UserDevilkingAccel;
		public int it_UserDevilkingMana;
		public int it_UserDevilkingAvoid;
		public int it_UserDevilkingFury;
		public int it_UserDevilkingLucky;
		public int it_UserDevilkingStrength;
		public int it_UserDevilkingPower;
		public int it_UserDevilkingAddMaxSpeed;
		public int it_UserDevilkingAddAccel;
		public int it_UserDevilkingAddMana;
		public int it_UserDevilkingAddAvoid;
	}

	/// <summary>
	/// addUserChrData matches incoming data to an existing entry by it_UserChrIdx first, then by
	/// it_ChrIdx.
	/// </summary>
	public class UserChrData
	{
		public int it_UserChrIdx;
		public int it_ChrIdx;
		public int it_UserChrActive;
		public int it_UserChrActive1;
		public int it_UserChrActive2;
		public int it_UserChrActive3;
		public int it_UserChrLevel;
		public int it_UserChrExe;
		public int it_UserChrSkinIdx;
		public int it_UserChrWeaponIdx;
		public int it_UserChrReinforceCount;
		public int it_UserChrAddMaxSpeed;
		public int it_UserChrAddAccel;
		public int it_UserChrAddMana;
		public int it_UserChrAddAvoid;
		public int it_UserChrBuffCount;
		public string dt_UserChrBuffTime;
		public string dt_UserChrRefreshTime;
		public int it_UserChrRunCount;
		public int it_ChrMaxSpeed;
		public int it_ChrAccel;
		public int it_ChrMana;
		public int it_ChrAvoid;
		public int it_ChrFury;
		public int it_ChrLucky;
		public int it_ChrStrength;
		public int it_ChrPower;
		public int it_ChrSkillIdx;
		public int it_ChrMaxReinforceCount;
	}

	public class ComData
	{
		public int it_ComIdx;
		// 회사 자리 (0~)
		public int it_ComPos;
		public string st_ComName;
		public int it_ComArea;
		public int it_ComSort;
		public int it_ComLevel;
		public long lg_ComCurrentSize;
		public long lg_ComMaxSize;
		public long lg_ComPay;
		public long lg_ComUpgradeMoney;
		public int it_ComPlayCount;
		public int it_ComChr1;
		public int it_ComChr2;
		public string dt_ComBoostTime;
		public string dt_ComRefreshTime;
	}

	/// <summary>
	/// setNotifData merges partial replies into this object, so fields not sent keep their last
	/// values.
	/// </summary>
	public class NotifData
	{
		public int it_NotifChrPresentCount;
		public int it_NotifChrRefreshCount;
		public int it_NotifChrReinforceCount;
		public int it_NotifComBoostCount;
		public int it_NotifDevilkingSkillIdx;
		public int it_NotifFatigueRecoveryCount;
		public string dt_NotifRankingReward;
		public string st_NotifComCooperationReqList;
		public string st_NotifComFullIdxList;
		public string st_NotifDevilkingMedalIdxList;
		public string st_NotifFriendList;
		public string st_NotifFriendReqList;
		public string st_NotifShopIdxList;
		public string st_NotifWeaponList;
	}

	/// <summary>
	/// it_WeaponIdx is the key used by getWeaponData, setWeaponData and removeWeaponData.
	/// </summary>
	public class WeaponData
	{
		public int it_WeaponIdx;
		public int it_WeaponRank;
		public int it_WeaponLevel;
		public int it_WeaponStatOrder;
		public int it_WeaponFury;
		public int it_WeaponLucky;
		public int it_WeaponStrength;
		public int it_WeaponPower;
		// -2 없음, -1 마왕, 그 외 캐릭터
		public int it_WeaponSelect;
	}

	public class EventData
	{
		public int it_EventSort;
		public string st_EventTitle;
		public string st_EventMessage;
		public string dt_EventStartTime;
		public string dt_EventFinishTime;
		public string st_EventSubSort;
		public string st_EventSubCount;
	}

	public class TimeEventData
	{
		public int it_TimeEventSort;
		public string st_TimeEventContent;
		public string st_TimeEventPeriod;
		public string st_TimeEventURL;
	}

	public class UserCardData
	{
		// 카드 자리 (0~5)
		public int it_CardPos;
		public int it_CardRank;
		public int it_CardItemSort;
		public int it_CardItemCount;
	}

	/// <summary>
	/// getDataShop returns a placeholder with both prices -1 for a ShopSort that has no row in the
	/// server table.
	/// </summary>
	public class DataShop
	{
		// Params.ShopSort
		public int it_ShopIdx;
		public int it_ShopMoney;
		public int it_ShopDevilGold;
		public int it_ShopSale;
		public string dt_ShopSaleStart;
		public string dt_ShopSaleFinish;
	}

	public class DataSkin
	{
		// 스킨 상점 번호 (Params.getSkinIdx)
		public int it_ShopIdx;
		// -1 구매 불가
		public int it_ShopMoney;
		public int it_ShopDevilGold;
		// null 이면 기간 제한 없음
		public string dt_ShopBuyStart;
		public string dt_ShopBuyFinish;
	}

	public class DataExchange
	{
		public int it_DevilGold;
		public int it_DevilGoldSale;
		public string dt_DevilGoldSaleStart;
		public string dt_DevilGoldSaleFinish;

		// 푸시 알림의 할인 상품 이름 (예: "마계석 60개")
		public override string ToString()
		{
			// With it_DevilGold 60 this builds "마계석" + " " + 60 + "개", which gives "마계석 60개",
			// because Language.getWord returns its key.
			return Language.getWord(Language.Scene.Prefabs, "마계석") + " " + it_DevilGold + Language.getWord(Language.Scene.Prefabs, "개");
		}
	}

	public class CooperationData
	{
		public int it_ComIdx;
		public string st_UserDevilkingName;
		public int it_UserDevilkingFame;
	}

	public class UserChrRankData
	{
		public double db_UserChrDevilPoint;
		public int it_UserChrDevilRank;
	}

	public class RankData
	{
		public double db_RankPoint;
		public float fl_RankRatio;
	}

	#endregion

	#region Fields

	static SaveData saveData;

	// 날짜 문자열("yyyy-MM-dd HH:mm:ss")을 그대로 문자열로 받는다.
	static readonly JsonSerializerSettings js_Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
	/// <summary>
	/// Built from the same settings, so ToObject calls through toData also keep date strings
	/// unparsed, matching fromJson.
	/// </summary>
	static readonly JsonSerializer js_Serializer = JsonSerializer.Create(js_Settings);

	/// <summary>
	/// Cached copy of the token stored in PlayerPrefs under "st_UserToken".
	/// </summary>
	string st_UserToken;

	/// <summary>
	/// The empty defaults let getters return non-null objects before setAllUserData runs; their
	/// arrays stay null until loaded.
	/// </summary>
	UserData userData = new UserData();
	UserDevilkingData userDevilkingData = new UserDevilkingData();
	NotifData notifData = new NotifData();
	EventData[] ja_EventList = new EventData[0];

	// 상점 번호 → 보유 개수
	Hashtable ht_UserShopCount = new Hashtable();
	// 보유 스킨의 상점 번호
	ArrayList al_UserSkinList = new ArrayList();

	/// <summary>
	/// Empty until loading; getDataExchange indexes ja_DataExchangeList directly, so it throws on
	/// any call before setAllUserData.
	/// </summary>
	DataShop[] ja_DataShopList = new DataShop[0];
	DataSkin[] ja_DataSkinList = new DataSkin[0];
	DataExchange[] ja_DataExchangeList = new DataExchange[0];

	#endregion

	/// <summary>
	/// The first call creates the instance; every later call returns that same object, so all data
	/// lives in one place.
	/// </summary>
	public static SaveData Instance()
	{
		if (saveData == null)
		{
			saveData = new SaveData();
		}
		return saveData;
	}

	/// <summary>
	/// Passes js_Settings so "yyyy-MM-dd HH:mm:ss" values land in string fields unchanged.
	/// </summary>
	static T fromJson<T>(string st_Json)
	{
		return JsonConvert.DeserializeObject<T>(st_Json, js_Settings);
	}

	// 목록에서 조건에 맞는 첫 항목 (목록이 없거나 없으면 null)
	static T find<T>(T[] ja_List, System.Predicate<T> match) where T : class
	{
		return ja_List == null ? null : System.Array.Find(ja_List, match);
	}

	/// <summary>
	/// Returns default(T) when the key is missing or holds JSON null; callers pair it with ?? to
	/// substitute empty objects or arrays.
	/// </summary>
	static T toData<T>(JObject jo_Data, string st_Key)
	{
		JToken jt_Value;
		return jo_Data.TryGetValue(st_Key, out jt_Value) && jt_Value.Type != JTokenType.Null ? jt_Value.ToObject<T>(js_Serializer) : default(T);
	}

	#region Token

	/// <summary>
	/// Also written to PlayerPrefs so getUserToken can recover it after the app restarts.
	/// </summary>
	public void setUserToken(string st_Token)
	{
		st_UserToken = st_Token;
		PlayerPrefs.SetString("st_UserToken", st_Token);
	}

	public string getUserToken()
	{
		// An empty cache falls back to PlayerPrefs with an empty-string default; while nothing is
		// stored, each call reads PlayerPrefs again.
		if (string.IsNullOrEmpty(st_UserToken))
		{
			st_UserToken = PlayerPrefs.GetString("st_UserToken", string.Empty);
		}
		return st_UserToken;
	}

	#endregion

	#region All User Data

	// Loading_v3 의 Data 전체: UserData 와 UserDevilkingData 의 필드가 최상위에 있고,
	// jo_NotifData, ja_EventList, ja_UserShopList, ja_UserSkinList, ja_DataShopList, ja_DataSkinList, ja_DataExchangeList 가 함께 온다.
	public void setAllUserData(string st_Json)
	{
		// Parsed once into a JObject so the same tree can be mapped onto several classes and
		// searched by key.
		JObject jo_Data = fromJson<JObject>(st_Json);

		// Replaces the old objects outright, so references taken from earlier getUserData or
		// getUserDevilkingData calls no longer see updates.
		userData = jo_Data.ToObject<UserData>(js_Serializer);
		userDevilkingData = jo_Data.ToObject<UserDevilkingData>(js_Serializer);
		// A missing or null jo_NotifData still yields an object, so getNotifData stays non-null
		// after loading.
		notifData = toData<NotifData>(jo_Data, "jo_NotifData") ?? new NotifData();
		ja_EventList = toData<EventData[]>(jo_Data, "ja_EventList") ?? new EventData[0];

		// Rebuilt from scratch so counts from an earlier load do not linger.
		ht_UserShopCount = new Hashtable();
		JArray ja_UserShopList = toData<JArray>(jo_Data, "ja_UserShopList");
		if (ja_UserShopList != null)
		{
			for (int i = 0; i < ja_UserShopList.Count; i++)
			{
				// Each row maps it_ShopIdx to it_ShopCount; for example
				// {"it_ShopIdx":6,"it_ShopCount":2} makes getUserShopCount(ShopSort.PVETicket)
				// return 2. A repeated index keeps the later row's count.
				ht_UserShopCount[(int)ja_UserShopList[i]["it_ShopIdx"]] = (int)ja_UserShopList[i]["it_ShopCount"];
			}
		}

		// Holds boxed ints; ArrayList.Contains compares them by value, so addSkin and isExistSkin
		// work with plain int arguments.
		al_UserSkinList = new ArrayList();
		int[] it_UserSkinList = toData<int[]>(jo_Data, "ja_UserSkinList");
		if (it_UserSkinList != null)
		{
			al_UserSkinList.AddRange(it_UserSkinList);
		}

		// Missing tables become empty arrays, which find treats as having no match.
		ja_DataShopList = toData<DataShop[]>(jo_Data, "ja_DataShopList") ?? new DataShop[0];
		ja_DataSkinList = toData<DataSkin[]>(jo_Data, "ja_DataSkinList") ?? new DataSkin[0];
		ja_DataExchangeList = toData<DataExchange[]>(jo_Data, "ja_DataExchangeList") ?? new DataExchange[0];
	}

	/// <summary>
	/// Returns the live object; changes made by callers are seen by every other reader.
	/// </summary>
	public UserData getUserData()
	{
		return userData;
	}

	public UserDevilkingData getUserDevilkingData()
	{
		return userDevilkingData;
	}

	public NotifData getNotifData()
	{
		return notifData;
	}

	// 받은 필드만 덮어쓴다 (참조는 그대로).
	public void setNotifData(string st_Json)
	{
		// Keys absent from st_Json leave the current values as they are.
		JsonConvert.PopulateObject(st_Json, notifData, js_Settings);
	}

	#endregion

	#region Chr

	public bool hasUserChrDataByChrIdx(Params.ChrSort chrSort)
	{
		return getUserChrDataByChrIdx(chrSort) != null;
	}

	/// <summary>
	/// Returns null when the player does not own that character or the list was never loaded.
	/// </summary>
	public UserChrData getUserChrDataByChrIdx(Params.ChrSort chrSort)
	{
		return find(userData.ja_UserChrList, x => x.it_ChrIdx == (int)chrSort);
	}

	public bool hasUserChrDataByUserChrIdx(int it_UserChrIdx)
	{
		return getUserChrDataByUserChrIdx(it_UserChrIdx) != null;
	}

	public UserChrData getUserChrDataByUserChrIdx(int it_UserChrIdx)
	{
		return find(userData.ja_UserChrList, x => x.it_UserChrIdx == it_UserChrIdx);
	}

	// 이미 있는 캐릭터(같은 it_UserChrIdx 또는 it_ChrIdx)면 갱신, 없으면 추가
	public void addUserChrData(string st_Json)
	{
		// Parsed in full first only to read its two index fields for matching.
		UserChrData userChrData = fromJson<UserChrData>(st_Json);
		// Matching falls back to it_ChrIdx so an entry still merges when the incoming
		// it_UserChrIdx does not match an existing one.
		UserChrData tmp_UserChrData = getUserChrDataByUserChrIdx(userChrData.it_UserChrIdx) ?? getUserChrDataByChrIdx((Params.ChrSort)userChrData.it_ChrIdx);
		if (tmp_UserChrData != null)
		{
			// Merging into the existing entry keeps references to it valid; the parsed copy is
			// dropped.
			JsonConvert.PopulateObject(st_Json, tmp_UserChrData, js_Settings);
			return;
		}
		// Arrays have a fixed size, so the list is copied, extended and turned back into a new
		// array; callers holding the old array do not see the new character.
		List<UserChrData> list = userData.ja_UserChrList == null ? new List<UserChrData>() : new List<UserChrData>(userData.ja_UserChrList);
		list.Add(userChrData);
		userData.ja_UserChrList = list.ToArray();
	}

	#endregion

	#region Weapon

	public WeaponData getWeaponData(int it_WeaponIdx)
	{
		return find(userData.ja_WeaponList, x => x.it_WeaponIdx == it_WeaponIdx);
	}

	public void setWeaponList(string st_Json)
	{
		// Replaces the whole list; the JSON must hold every weapon, since any not listed
		// disappear.
		userData.ja_WeaponList = fromJson<WeaponData[]>(st_Json);
	}

	public void setWeaponData(int it_WeaponIdx, string st_Json)
	{
		WeaponData weaponData = getWeaponData(it_WeaponIdx);
		if (weaponData != null)
		{
			JsonConvert.PopulateObject(st_Json, weaponData, js_Settings);
			return;
		}
		weaponData = fromJson<WeaponData>(st_Json);
		// The index comes from the argument, so the new entry can be found by it even when the
		// JSON omits it_WeaponIdx; for example setWeaponData(7, "{\"it_WeaponLevel\":2}") with no
		// weapon 7 appends one with index 7 and level 2.
		weaponData.it_WeaponIdx = it_WeaponIdx;
		List<WeaponData> list = userData.ja_WeaponList == null ? new List<WeaponData>() : new List<WeaponData>(userData.ja_WeaponList);
		list.Add(weaponData);
		userData.ja_WeaponList = list.ToArray();
	}

	public void removeWeaponData(int it_WeaponIdx)
	{
		if (userData.ja_WeaponList != null)
		{
			// Keeps every other weapon and drops each entry with that index; an unknown index
			// leaves the contents unchanged but still replaces the array reference.
			userData.ja_WeaponList = System.Array.FindAll(userData.ja_WeaponList, w => w.it_WeaponIdx != it_WeaponIdx);
		}
	}

	public void setUserMaterialList(string st_Json)
	{
		// Indexed [rank][kind], the same split Params.getMaterialPath makes from a material
		// number.
		userData.ja_UserMaterialList = fromJson<int[][]>(st_Json);
	}

	#endregion

	#region Com

	public ComData[] getComList()
	{
		// May be null before loading or when the server sent no companies.
		return userData.ja_ComList;
	}

	public void setComList(string st_Json)
	{
		userData.ja_ComList = fromJson<ComData[]>(st_Json);
	}

	public ComData getComDataByComIdx(int it_ComIdx)
	{
		return find(userData.ja_ComList, x => x.it_ComIdx == it_ComIdx);
	}

	public bool hasComDataByComPos(int it_ComPos)
	{
		return getComDataByComPos(it_ComPos) != null;
	}

	public ComData getComDataByComPos(int it_ComPos)
	{
		// it_ComPos is the company's slot; null means the slot is empty.
		return find(userData.ja_ComList, x => x.it_ComPos == it_ComPos);
	}

	public void removeComData(int it_ComIdx)
	{
		if (userData.ja_ComList != null)
		{
			// Drops each company with that index; the array is replaced, not edited.
			userData.ja_ComList = System.Array.FindAll(userData.ja_ComList, c => c.it_ComIdx != it_ComIdx);
		}
	}

	public void setCooperationList(string st_Json)
	{
		userData.ja_CooperationList = fromJson<CooperationData[]>(st_Json);
	}

	public CooperationData getCooperationData(int it_ComIdx)
	{
		return find(userData.ja_CooperationList, x => x.it_ComIdx == it_ComIdx);
	}

	// 협력 해제 푸시: 그 마왕과의 협력을 모두 지운다.
	public void removeCooperationData(string st_UserDevilkingName)
	{
		if (userData.ja_CooperationList != null)
		{
			// Matches by name, so every company cooperating with that devil king is removed in one
			// call.
			userData.ja_CooperationList = System.Array.FindAll(userData.ja_CooperationList, c => c.st_UserDevilkingName != st_UserDevilkingName);
		}
	}

	#endregion

	#region Event, Card

	public EventData[] getEventList()
	{
		return ja_EventList;
	}

	public EventData getEventData(int it_Index)
	{
		// Indexes the array directly; it_Index must lie within getEventList().Length.
		return ja_EventList[it_Index];
	}

	public void setEventList(string st_Json)
	{
		ja_EventList = fromJson<EventData[]>(st_Json);
	}

	public void setUserCardList(string st_Json)
	{
		userData.ja_UserCardList = fromJson<UserCardData[]>(st_Json);
	}

	public UserCardData getUserCardData(int it_CardPos)
	{
		// Slots are 0 to 5; null when no card sits at that position or the list is missing.
		return find(userData.ja_UserCardList, x => x.it_CardPos == it_CardPos);
	}

	#endregion

	#region Shop

	public int getUserShopCount(Params.ShopSort shopSort)
	{
		return getUserShopCount((int)shopSort);
	}

	public int getUserShopCount(int it_ShopIdx)
	{
		// Products never bought, or not in the loaded list, count as 0 rather than throwing.
		return ht_UserShopCount.ContainsKey(it_ShopIdx) ? (int)ht_UserShopCount[it_ShopIdx] : 0;
	}

	public void setUserShopCount(Params.ShopSort shopSort, int it_Count)
	{
		// Overwrites the stored count with the new total; it does not add to it.
		ht_UserShopCount[(int)shopSort] = it_Count;
	}

	public DataShop getDataShop(Params.ShopSort shopSort)
	{
		// 표에 없는 상품은 팔지 않는다.
		return find(ja_DataShopList, x => x.it_ShopIdx == (int)shopSort) ?? new DataShop { it_ShopIdx = (int)shopSort, it_ShopMoney = -1, it_ShopDevilGold = -1 };
	}

	// ja_DataExchangeList[i] 가 Params.Exchange i
	public DataExchange getDataExchange(Params.Exchange exchange)
	{
		// Relies on the server sending exchange rows in Exchange order, 0 to 4.
		return ja_DataExchangeList[(int)exchange];
	}

	#endregion

	#region Skin

	// 스킨 상점 번호 (Params.getSkinIdx, 예: 1105)
	public void addSkin(int it_ShopIdx)
	{
		// Adding the same shop number twice keeps a single entry.
		if (!al_UserSkinList.Contains(it_ShopIdx))
		{
			al_UserSkinList.Add(it_ShopIdx);
		}
	}

	// 0번 스킨은 기본 스킨이라 항상 보유
	public bool isExistSkin(int it_ChrIdx, int it_SkinIdx)
	{
		// For example character 0 with skin 5 checks shop number (0 + 11) * 100 + 5 = 1105.
		return it_SkinIdx == 0 || al_UserSkinList.Contains(Params.getSkinIdx(it_ChrIdx, it_SkinIdx));
	}

	public int getBoughtSkinCount(int it_ChrIdx)
	{
		int it_Count = 0;
		// Counts skins 0 through the last index inclusive, and skin 0 always counts; for character
		// 0 (last index 5) owning only 1102 the result is 2.
		for (int i = 0; i <= Params.getSkinMaxIdx(it_ChrIdx); i++)
		{
			if (isExistSkin(it_ChrIdx, i))
			{
				it_Count++;
			}
		}
		return it_Count;
	}

	public DataSkin getDataSkin(int it_ChrIdx, int it_SkinIdx)
	{
		// Uses the same shop number that isExistSkin checks, so ownership and price line up.
		int it_ShopIdx = Params.getSkinIdx(it_ChrIdx, it_SkinIdx);
		// 표에 없는 스킨은 팔지 않는다.
		return find(ja_DataSkinList, x => x.it_ShopIdx == it_ShopIdx) ?? new DataSkin { it_ShopIdx = it_ShopIdx, it_ShopMoney = -1, it_ShopDevilGold = -1 };
	}

	#endregion
}
