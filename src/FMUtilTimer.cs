using System;

/// <summary>
/// Time helpers of FMUtil. Timestamps are Unix seconds (UTC); the game's dates are Korea time
/// (UTC+9).
/// </summary>
public class FMUtilTimer
{
	static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	const double KOREA_UTC_OFFSET_HOURS = 9.0;

	public double UnixTimeNow()
	{
		return (DateTime.UtcNow - s_epoch).TotalSeconds;
	}

	public DateTime KoreaTimeConvertFromUnixTimeStamp(double dTimeStamp)
	{
		DateTime utc = s_epoch.AddSeconds(dTimeStamp);
		return DateTime.SpecifyKind(utc.AddHours(KOREA_UTC_OFFSET_HOURS), DateTimeKind.Unspecified);
	}

	public DateTime GetKoreanDate()
	{
		return KoreaTimeConvertFromUnixTimeStamp(UnixTimeNow());
	}

	/// <summary>
	/// Seconds left as "hh:mm:ss"; hours run past 24 and a negative time shows as 00:00:00.
	/// </summary>
	public string GetRemainTimeString(double dRemainSec)
	{
		long nTotal = (long)Math.Max(0.0, Math.Floor(dRemainSec));
		long nHour = nTotal / 3600;
		long nMin = (nTotal % 3600) / 60;
		long nSec = nTotal % 60;

		return string.Format("{0:D2}:{1:D2}:{2:D2}", nHour, nMin, nSec);
	}
}
