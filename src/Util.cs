using System;
using System.Globalization;

/// <summary>
/// 공통 유틸 : 시간, 숫자 표시.
/// 서버의 날짜 문자열은 "yyyy-MM-dd HH:mm:ss" (UTC). getParsedDate 는 기기 시간(NowTime)으로,
/// getParsedKoreaDate 는 한국 시간(UTC+9, KoreaNowTime)으로 바꿔서 돌려준다.
/// 빈 문자열이나 null 은 DateTime.MinValue (아주 오래 전) 이다.
/// </summary>
public static class Util
{
	#region 시간
	private const string st_DateFormat = "yyyy-MM-dd HH:mm:ss";
	private static readonly TimeSpan ts_Korea = TimeSpan.FromHours(9);

	public static DateTime NowTime()
	{
		return DateTime.Now;
	}

	public static DateTime KoreaNowTime()
	{
		return DateTime.SpecifyKind(DateTime.UtcNow + ts_Korea, DateTimeKind.Unspecified);
	}

	public static long currentTimeMillis()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary> 서버 UTC 문자열 → 기기 시간 </summary>
	public static DateTime getParsedDate(string dt_Date)
	{
		DateTime dt_Utc;
		if (!parseUtc(dt_Date, out dt_Utc))
			return DateTime.MinValue;
		return dt_Utc.ToLocalTime();
	}

	/// <summary> 서버 UTC 문자열 → 한국 시간 </summary>
	public static DateTime getParsedKoreaDate(string dt_Date)
	{
		DateTime dt_Utc;
		if (!parseUtc(dt_Date, out dt_Utc))
			return DateTime.MinValue;
		return DateTime.SpecifyKind(dt_Utc + ts_Korea, DateTimeKind.Unspecified);
	}

	/// <summary> UTC 시간 → 한국 시간 </summary>
	public static DateTime ChageTime(DateTime dt_Utc)
	{
		return DateTime.SpecifyKind(dt_Utc + ts_Korea, DateTimeKind.Unspecified);
	}

	/// <summary> 지금부터 dt_Target 까지 남은 시간 "HH:mm:ss" (시는 24 를 넘을 수 있다, 지났으면 00:00:00) </summary>
	public static string getRemainTime(DateTime dt_Target)
	{
		TimeSpan ts_Remain = dt_Target - NowTime();
		if (ts_Remain < TimeSpan.Zero)
			ts_Remain = TimeSpan.Zero;
		long lg_Seconds = (long)Math.Ceiling(ts_Remain.TotalSeconds);
		return string.Format("{0:00}:{1:00}:{2:00}", lg_Seconds / 3600, lg_Seconds / 60 % 60, lg_Seconds % 60);
	}

	private static bool parseUtc(string dt_Date, out DateTime dt_Utc)
	{
		dt_Utc = DateTime.MinValue;
		if (string.IsNullOrEmpty(dt_Date))
			return false;
		DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
		return DateTime.TryParseExact(dt_Date, st_DateFormat, CultureInfo.InvariantCulture, styles, out dt_Utc)
			|| DateTime.TryParse(dt_Date, CultureInfo.InvariantCulture, styles, out dt_Utc);
	}
	#endregion

	#region 숫자
	/// <summary> 세 자리마다 쉼표 : 1234567 → "1,234,567" </summary>
	public static string getUnitNumber(long lg_Number)
	{
		return lg_Number.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	/// <summary> 소수점 아래 it_Digits 자리 : (12.345f, 1) → "12.3" </summary>
	public static string getFloatNumber(float fl_Number, int it_Digits)
	{
		return fl_Number.ToString("F" + it_Digits, CultureInfo.InvariantCulture);
	}
	#endregion
}
