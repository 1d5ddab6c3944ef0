// Stands in for the game's server: the main screen's lucky cards (CardSelect_v5) and the daily
// attendance stamp that Loading_v3 hands to the main screen.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Endpoints
	{
		static readonly Random rd_Card = new Random();

		#region B. Main screen: lucky cards and attendance
		/// <summary>Opens card it_CardPos of the round that began at dt_UserCardTime. A round lasts 6 hours;
		/// the first pick after it ended starts the current one (whole 6-hour steps, as the client counts,
		/// cards cleared). Three open cards answer FULL, an open position ALREADY. The prize is drawn over
		/// what a card face shows: rank 0-3, and money (rank+1)·100만, devil gold (rank+1)·5, skin pieces
		/// rank+1, one material or one weapon of grade = rank. It is added to the user data and returned in
		/// the one field MainManager reads for it; a weapon beyond 20 held is not kept.</summary>
		public static Reply CardSelect_v5(Req r)
		{
			int it_CardPos = r.I("it_CardPos", -1);
			if (it_CardPos < 0 || it_CardPos > 5) return new Reply(Codes.NOT_EXISTS, "Card Not Exists");
			DateTime dt_Card = State.Date(r.Data, "dt_UserCardTime"), dt_Now = DateTime.UtcNow;
			JArray ja_Card = State.Get(r.Data, "ja_UserCardList") as JArray;
			if (ja_Card == null || dt_Card.AddHours(6) <= dt_Now)
			{
				dt_Card = dt_Card.AddHours(6 * Math.Floor((dt_Now - dt_Card).TotalHours / 6));
				State.Put(r.Data, "dt_UserCardTime", dt_Card.ToString(State.st_DateFormat, CultureInfo.InvariantCulture));
				State.Put(r.Data, "ja_UserCardList", ja_Card = new JArray());
			}
			if (ja_Card.Count >= 3) return new Reply(Codes.FULL, "Card Full");
			if (ja_Card.Any(j => (int)j["it_CardPos"] == it_CardPos)) return new Reply(Codes.ALREADY, "Card Already");

			int it_Rank = rd_Card.Next(4), it_Kind = rd_Card.Next(5);
			int it_ItemSort = new[] { 0, 1, 2, 100 + it_Rank * 10 + rd_Card.Next(4), 200 + it_Rank * 10 + rd_Card.Next(4) }[it_Kind];
			int it_ItemCount = new[] { (it_Rank + 1) * 100, (it_Rank + 1) * 5, it_Rank + 1, 1, 1 }[it_Kind];
			ja_Card.Add(JObject.FromObject(new { it_CardPos, it_CardRank = it_Rank, it_CardItemSort = it_ItemSort, it_CardItemCount = it_ItemCount }));

			Reply reply = Copy(new Reply(), r.Data, "dt_UserCardTime", "ja_UserCardList").Add("it_CardPos", it_CardPos);
			JArray ja_Weapon = State.Get(r.Data, "ja_WeaponList") as JArray;
			if (it_Kind == 4 && ja_Weapon != null && ja_Weapon.Count >= 20) return reply;
			Grant(r, it_ItemSort, it_ItemCount);
			reply = Copy(reply, r.Data, new[] { "lg_UserMoney", "it_UserDevilGold", "it_UserSkinPiece", "ja_UserMaterialList", "ja_WeaponList" }[it_Kind]);
			if (it_Kind == 4) reply.Add("it_NewWeaponIdx", ((JArray)State.Get(r.Data, "ja_WeaponList")).Max(j => (int)j["it_WeaponIdx"]));
			return reply;
		}

		/// <summary>Daily attendance, for users whose data holds the month's calendar (st_AttendanceSort and
		/// st_AttendanceCount, parallel lists of reward codes as in the mailbox): the first load of a Korean
		/// day stamps the next slot (a new month starts again at slot 0) and grants it. True when stamped
		/// now: only then does Loading_v3 send it_UserAttendanceIdx, which opens the attendance popup.</summary>
		static bool Attend(Req r)
		{
			string st_Sort = (string)State.Get(r.Data, "st_AttendanceSort");
			DateTime dt_Korea = DateTime.UtcNow.AddHours(9);
			if (string.IsNullOrEmpty(st_Sort) || State.Date(r.Data, "dt_UserAttendanceTime").AddHours(9).Date == dt_Korea.Date) return false;
			int it_Idx = State.Num(r.Data, "it_AttendanceMonth") == dt_Korea.Month ? (int)State.Num(r.Data, "it_UserAttendanceIdx") + 1 : 0;
			string[] st_Count = ((string)State.Get(r.Data, "st_AttendanceCount") ?? "").Split(',');
			if (it_Idx >= st_Sort.Split(',').Length) return false;
			Grant(r, int.Parse(st_Sort.Split(',')[it_Idx]), it_Idx < st_Count.Length ? long.Parse(st_Count[it_Idx]) : 1);
			State.Put(r.Data, "it_AttendanceMonth", dt_Korea.Month);
			State.Put(r.Data, "it_UserAttendanceIdx", it_Idx);
			State.Put(r.Data, "dt_UserAttendanceTime", State.Now());
			return true;
		}
		#endregion
	}
}
