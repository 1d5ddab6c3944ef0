// Rules of the game's own classes that the loading road rests on: the user data handed over by
// Loading_v3, and the date and number forms that the screens show.
using System;
using System.IO;
using Xunit;

public class GameRulesTests
{
	[Fact]
	public void SaveDataLoadsTheServerDataAndUpdatesItInPlace()
	{
		SaveData saveData = SaveData.Instance();
		string st_Data = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "NewUser.json"))
			.Replace("\"lg_UserMoney\": 0", "\"lg_UserMoney\": 5000000000");
		saveData.setAllUserData(st_Data);
		Assert.Equal(5000000000L, saveData.getUserData().lg_UserMoney);
		Assert.Equal(0, saveData.getUserData().it_UserTutorialWatch);
		Assert.Equal(4, saveData.getUserData().ja_UserMaterialList.Length);

		SaveData.NotifData notif = saveData.getNotifData();
		string st_FriendList = notif.st_NotifFriendList;
		saveData.setNotifData("{\"it_NotifChrRefreshCount\":3}");
		Assert.Same(notif, saveData.getNotifData());
		Assert.Equal(3, notif.it_NotifChrRefreshCount);
		Assert.Equal(st_FriendList, notif.st_NotifFriendList);

		saveData.setUserShopCount(Params.ShopSort.FatigueRecovery, 2);
		Assert.Equal(2, saveData.getUserShopCount(Params.ShopSort.FatigueRecovery));
		Assert.Equal(2, saveData.getUserShopCount((int)Params.ShopSort.FatigueRecovery));
	}

	[Fact]
	public void UtilReadsServerDatesAndFormatsNumbers()
	{
		Assert.Equal(DateTime.MinValue, Util.getParsedDate(""));
		Assert.Equal(new DateTime(2025, 1, 1, 9, 30, 0), Util.getParsedKoreaDate("2025-01-01 00:30:00"));
		Assert.Equal(new DateTime(2025, 1, 1, 0, 30, 0, DateTimeKind.Utc), Util.getParsedDate("2025-01-01 00:30:00").ToUniversalTime());
		Assert.Equal("00:00:00", Util.getRemainTime(Util.NowTime().AddMinutes(-5)));
		Assert.Equal("25:00:00", Util.getRemainTime(Util.NowTime().AddHours(25).AddMilliseconds(-300)));
		Assert.Equal("1,234,567", Util.getUnitNumber(1234567));
	}
}
