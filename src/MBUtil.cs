using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 공용 유틸.
/// Static helpers shared by every part of the game: the byte packing of the TCP bodies, number,
/// money and time formats, logs and a few flags the room server sets. The other parts live in
/// MBUtil.ObjectsAndResources.cs, MBUtil.ScenesAndColors.cs (scenes, colours and sprite names)
/// and MBUtil.ShopAndCards.cs (shop, inventory, cards, events and friends).
/// </summary>
public static partial class MBUtil
{
	// 방서버 버전 (COMM_CONNECT 응답에서 받는다). 181228, 190125 같은 날짜 숫자로 비교한다.
	public static int RoomSerVersion = 0;

	// 방서버 버전 180309 이상에서 켜지는 신규 기능 (이전땅 연출 스킵 등).
	public static bool AddNewFucntion = false;

	// Sort_Name 이 채우는 정렬된 친구 목록.
	public static List<SocialUser> s_listSocialUserBuffer = new List<SocialUser>();

	// 이름으로 쓰는 레이어 (Unity 레이어 번호). P2DEx : 말 위에 붙는 2D (말 위 카메라)
	public enum Layer
	{
		P2DEx = (int)MB_CAMERA_LAYER.CHESSMAN_OVER,
	}

	#region Byte (TCP body)

	// TCP 바디의 숫자는 네트워크 바이트 순서(big-endian)로 쓰고 읽는다.
	// The read functions advance nOffset past what they read; the write functions return the
	// number of bytes written, so a caller can step its offset with +=.

	public static byte GetUInt8(byte[] byteData, ref int nOffset)
	{
		byte value = byteData[nOffset];
		nOffset += 1;
		return value;
	}

	public static int GetInt32(byte[] byteData, ref int nOffset)
	{
		int value = (byteData[nOffset] << 24) | (byteData[nOffset + 1] << 16) | (byteData[nOffset + 2] << 8) | byteData[nOffset + 3];
		nOffset += 4;
		return value;
	}

	public static long GetInt64(byte[] byteData, ref int nOffset)
	{
		long value = 0;
		for (int i = 0; i < 8; i++)
		{
			value = (value << 8) | byteData[nOffset + i];
		}
		nOffset += 8;
		return value;
	}

	/// <summary>
	/// Reads a fixed-width text field of nLength bytes: UTF-8, padded with NUL bytes. The offset
	/// always moves by the full width.
	/// </summary>
	public static string GetString(byte[] byteData, ref int nOffset, int nLength)
	{
		int nCount = 0;
		while (nCount < nLength && byteData[nOffset + nCount] != 0)
		{
			nCount++;
		}

		string value = Encoding.UTF8.GetString(byteData, nOffset, nCount);
		nOffset += nLength;
		return value;
	}

	public static int WriteData(ref byte[] byteData, int nOffset, byte value)
	{
		byteData[nOffset] = value;
		return 1;
	}

	public static int WriteData(ref byte[] byteData, int nOffset, int value)
	{
		byteData[nOffset]     = (byte)(value >> 24);
		byteData[nOffset + 1] = (byte)(value >> 16);
		byteData[nOffset + 2] = (byte)(value >> 8);
		byteData[nOffset + 3] = (byte)value;
		return 4;
	}

	/// <summary>
	/// Writes the UTF-8 bytes of the text; the caller's buffer is zeroed, so the rest of a fixed
	/// field stays NUL. Text that would run past the end of the buffer is cut there.
	/// </summary>
	public static int WriteData(ref byte[] byteData, int nOffset, string value)
	{
		if (string.IsNullOrEmpty(value))
			return 0;

		byte[] bytes = Encoding.UTF8.GetBytes(value);
		int nCount = Math.Min(bytes.Length, byteData.Length - nOffset);
		Array.Copy(bytes, 0, byteData, nOffset, nCount);
		return nCount;
	}

	/// <summary>
	/// Swaps a value read with BitConverter between host and network byte order. On a big-endian
	/// host the two orders are the same and nothing changes.
	/// </summary>
	public static void ConvertEndian(ref ushort value)
	{
		if (BitConverter.IsLittleEndian)
		{
			value = (ushort)((value >> 8) | (value << 8));
		}
	}

	public static byte[] StrToByteArray(string str)
	{
		return Encoding.UTF8.GetBytes(str);
	}

	public static string ByteArrayToStr(byte[] byteData)
	{
		return Encoding.UTF8.GetString(byteData);
	}

	/// <summary>
	/// Base64 of the text's bytes in the given encoding; UTF-8 when none is given.
	/// </summary>
	public static string Base64Encoding(string str, Encoding encoding)
	{
		if (str == null)
			return string.Empty;

		if (encoding == null)
			encoding = Encoding.UTF8;

		return Convert.ToBase64String(encoding.GetBytes(str));
	}

	#endregion

	#region Number format

	// 돈 단위 : 만, 억, 조
	const double MONEY_TEN_THOUSAND	= 10000.0d;
	const double MONEY_HUNDRED_MILLION	= MONEY_TEN_THOUSAND * MONEY_TEN_THOUSAND;
	const double MONEY_TRILLION		= MONEY_HUNDRED_MILLION * MONEY_TEN_THOUSAND;

	/// <summary>
	/// Money in at most two unit layers (조, 억, 만, then the plain rest), e.g. 325000000 gives
	/// "3억 2500만", 12345 gives "1만 2345" and 1200000000000 gives "1조 2000억". The lower layer is
	/// left out when it is zero, and what lies below it is dropped. Amounts under 10000 are
	/// written as plain numbers with commas.
	/// bSpace puts a space between the two layers.
	/// </summary>
	public static string GetMoneyStringTwoLayer(double dMoney, bool bSpace = true)
	{
		return GetTwoLayerString(dMoney, bSpace);
	}

	/// <summary>
	/// The same two unit layers as GetMoneyStringTwoLayer, for counts that are not money.
	/// </summary>
	public static string GetNumberTwoLayer(double dNumber)
	{
		return GetTwoLayerString(dNumber, true);
	}

	static string GetTwoLayerString(double dValue, bool bSpace)
	{
		string strSign = dValue < 0 ? "-" : string.Empty;
		double dAbs = Math.Truncate(Math.Abs(dValue));

		if (dAbs < MONEY_TEN_THOUSAND)
		{
			return strSign + string.Format("{0:#,0}", dAbs);
		}

		double[] arrUnit = { MONEY_TRILLION, MONEY_HUNDRED_MILLION, MONEY_TEN_THOUSAND };
		string[] arrUnitName = { MBText.game_ThousandMillion, MBText.game_hundredMillion, MBText.game_TenThousand };

		for (int i = 0; i < arrUnit.Length; i++)
		{
			if (dAbs < arrUnit[i])
				continue;

			double dUpper = Math.Truncate(dAbs / arrUnit[i]);
			string strOut = string.Format("{0}{1}{2}", strSign, dUpper, arrUnitName[i]);

			// 아래 단 : 만 아래는 단위 없이
			double dLowerUnit = (i + 1 < arrUnit.Length) ? arrUnit[i + 1] : 1d;
			string strLowerName = (i + 1 < arrUnit.Length) ? arrUnitName[i + 1] : string.Empty;
			double dLower = Math.Truncate((dAbs - dUpper * arrUnit[i]) / dLowerUnit);
			if (dLower > 0)
			{
				strOut += string.Format("{0}{1}{2}", bSpace ? " " : string.Empty, dLower, strLowerName);
			}
			return strOut;
		}

		return strSign + string.Format("{0:#,0}", dAbs);
	}

	// 1234567 -> "1,234,567"
	public static string NumberFormat(long nValue)
	{
		return string.Format("{0:#,0}", nValue);
	}


	public static string GetCommaNumber(long nValue)
	{
		return nValue.ToString("#,0");
	}

	public static string GetCommaNumber(double dValue)
	{
		return Math.Truncate(dValue).ToString("#,0");
	}


	// 보상 수량 : 1500 -> "x1,500"
	public static string NumberXFormat(long nValue)
	{
		return string.Format("x{0:#,0}", nValue);
	}

	// 진행률 : (30, 120) -> "25%"
	public static string GetPerCentByString(int nValue, int nMax)
	{
		if (nMax <= 0)
			return "0%";

		return string.Format("{0}%", (int)((long)nValue * 100 / nMax));
	}

	/// <summary>
	/// Splits money into the bundles drawn on the board: one large bundle per 억 and one small
	/// bundle per 천만 of what is left, e.g. 350000000 gives 3 large and 5 small.
	/// </summary>
	public static void CalcBundleCount(double dMoney, ref int nLargeCount, ref int nSmallCount)
	{
		double dAbs = Math.Abs(dMoney);
		nLargeCount = (int)Math.Truncate(dAbs / MONEY_HUNDRED_MILLION);
		nSmallCount = (int)Math.Truncate((dAbs - nLargeCount * MONEY_HUNDRED_MILLION) / (MONEY_HUNDRED_MILLION / 10));
	}

	/// <summary>
	/// "x,y" or "(x, y)" to a Vector2; parts that do not parse stay 0.
	/// </summary>
	public static Vector2 StringToVector2(string str)
	{
		Vector2 result = Vector2.zero;
		if (string.IsNullOrEmpty(str))
			return result;

		string[] arr = str.Trim('(', ')', ' ').Split(',');
		float fValue;
		if (arr.Length > 0 && float.TryParse(arr[0].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fValue))
			result.x = fValue;
		if (arr.Length > 1 && float.TryParse(arr[1].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fValue))
			result.y = fValue;

		return result;
	}

	/// <summary>
	/// Drops NGUI BBCode tags such as [ff0000], [-], [b] and [/b] from a text.
	/// </summary>
	public static string RemoveBBCode(string str)
	{
		if (string.IsNullOrEmpty(str))
			return str;

		StringBuilder sb = new StringBuilder(str.Length);
		int i = 0;
		while (i < str.Length)
		{
			if (str[i] == '[')
			{
				int end = str.IndexOf(']', i + 1);
				if (end > i && IsBBCode(str.Substring(i + 1, end - i - 1)))
				{
					i = end + 1;
					continue;
				}
			}
			sb.Append(str[i]);
			i++;
		}
		return sb.ToString();
	}

	static bool IsBBCode(string tag)
	{
		if (tag.Length == 0)
			return false;

		if (tag == "-" || tag == "b" || tag == "/b" || tag == "i" || tag == "/i" || tag == "u" || tag == "/u"
			|| tag == "s" || tag == "/s" || tag == "sub" || tag == "/sub" || tag == "sup" || tag == "/sup"
			|| tag == "c" || tag == "/c" || tag == "/url" || tag.StartsWith("url="))
			return true;

		// [rrggbb] 또는 [rrggbbaa]
		if (tag.Length != 6 && tag.Length != 8)
			return false;

		for (int i = 0; i < tag.Length; i++)
		{
			if (Uri.IsHexDigit(tag[i]) == false)
				return false;
		}
		return true;
	}

	#endregion

	#region Time

	static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// 한국 시간 = UTC + 9
	const int KOREA_UTC_OFFSET_HOUR = 9;

	// 현재 유닉스 시간(초)
	public static long UnixTimeNow()
	{
		return (long)(DateTime.UtcNow - EPOCH).TotalSeconds;
	}

	// 현재 시간 (UTC). 화면에는 ToLocalTime() 해서 쓴다.
	public static DateTime ToDateTimeFromNow()
	{
		return DateTime.UtcNow;
	}

	// 유닉스 시간(초) -> DateTime (UTC)
	public static DateTime ToDateTimeFromEpoch(long lUnixTime)
	{
		return EPOCH.AddSeconds(lUnixTime);
	}

	// DateTime -> 유닉스 시간(초)
	public static double ConvertToUnixTimestamp(DateTime date)
	{
		return (date.ToUniversalTime() - EPOCH).TotalSeconds;
	}

	/// <summary>
	/// Hours since the Unix epoch, the unit of the leaderboard's last login time.
	/// </summary>
	public static long ConvertDateToUnixTime_hh(DateTime date)
	{
		return (long)Math.Floor((date.ToUniversalTime() - EPOCH).TotalHours);
	}

	public static DateTime ConvertDateToUnixTime_hh(long lHours)
	{
		return EPOCH.AddHours(lHours);
	}

	/// <summary>
	/// The wall-clock time in Korea for a server time stamp (seconds since the epoch) or for a
	/// DateTime. The result carries no time zone.
	/// </summary>
	public static DateTime ConvertDateToKoreaTime(long lUnixTime)
	{
		return DateTime.SpecifyKind(EPOCH.AddSeconds(lUnixTime).AddHours(KOREA_UTC_OFFSET_HOUR), DateTimeKind.Unspecified);
	}

	public static DateTime ConvertDateToKoreaTime(double dUnixTime)
	{
		return DateTime.SpecifyKind(EPOCH.AddSeconds(dUnixTime).AddHours(KOREA_UTC_OFFSET_HOUR), DateTimeKind.Unspecified);
	}

	public static DateTime ConvertDateToKoreaTime(DateTime date)
	{
		return DateTime.SpecifyKind(date.ToUniversalTime().AddHours(KOREA_UTC_OFFSET_HOUR), DateTimeKind.Unspecified);
	}

	/// <summary>
	/// True while now lies inside the window given in epoch seconds, both ends included.
	/// </summary>
	public static bool IsEventTimeCheck(double dStartTime, double dEndTime)
	{
		double dNow = UnixTimeNow();
		return dStartTime <= dNow && dNow <= dEndTime;
	}

	/// <summary>
	/// A span of seconds in words ("1일 6시간", "25분 10초").
	/// bDay   : days are a unit of their own; otherwise the hours carry them (30시간).
	/// bTwoUnit : the two largest units are shown; otherwise only the largest.
	/// bSecond : seconds are shown; otherwise a span under a minute reads as 1분.
	/// A negative span is shown as zero.
	/// </summary>
	public static string TimestampToLangStr(long lSecond, bool bDay = false, bool bTwoUnit = false, bool bSecond = false)
	{
		if (lSecond < 0)
			lSecond = 0;

		long[] arrValue = new long[4];
		string[] arrUnit = { "일", "시간", "분", "초" };

		long lRemain = lSecond;
		if (bDay)
		{
			arrValue[0] = lRemain / 86400;
			lRemain %= 86400;
		}
		arrValue[1] = lRemain / 3600;
		lRemain %= 3600;
		arrValue[2] = lRemain / 60;
		arrValue[3] = lRemain % 60;

		int nLast = bSecond ? 3 : 2;
		if (bSecond == false && lSecond > 0 && lSecond < 60)
		{
			arrValue[2] = 1;
		}

		int nFirst = -1;
		for (int i = 0; i <= nLast; i++)
		{
			if (arrValue[i] > 0)
			{
				nFirst = i;
				break;
			}
		}

		if (nFirst < 0)
			return string.Format("0{0}", arrUnit[nLast]);

		string strOut = string.Format("{0}{1}", arrValue[nFirst], arrUnit[nFirst]);
		if (bTwoUnit && nFirst < nLast && arrValue[nFirst + 1] > 0)
		{
			strOut += string.Format(" {0}{1}", arrValue[nFirst + 1], arrUnit[nFirst + 1]);
		}
		return strOut;
	}

	// 남은 시간 초 -> "mm:ss"
	public static string TimeSecToString(int nSecond)
	{
		if (nSecond < 0)
			nSecond = 0;

		return string.Format("{0:00}:{1:00}", nSecond / 60, nSecond % 60);
	}

	public static string GetDayOfWeekStr(DayOfWeek dayOfWeek)
	{
		switch (dayOfWeek)
		{
			case DayOfWeek.Monday:		return "월요일";
			case DayOfWeek.Tuesday:		return "화요일";
			case DayOfWeek.Wednesday:	return "수요일";
			case DayOfWeek.Thursday:	return "목요일";
			case DayOfWeek.Friday:		return "금요일";
			case DayOfWeek.Saturday:	return "토요일";
		}
		return "일요일";
	}

	#endregion

	#region Log

	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	// 화면 로그 : 디바이스 로그에도 남긴다.
	public static void LogScreen(object message)
	{
		Debug.DeviceLog(message);
	}

	#endregion

	#region Local keys

	// 유저별 PlayerPrefs 키
	public static string GetLocalKey(string strUID, string strKey)
	{
		return string.Format("{0}_{1}", strUID, strKey);
	}

	/// <summary>
	/// The PlayerPrefs key of a tutorial, tooltip or guide flag for one user. The enum type name is
	/// part of the key, so equal values of different enums do not share a flag.
	/// </summary>
	public static string GetTutorialKey(string strUID, Enum eTutorial)
	{
		return string.Format("{0}_{1}_{2}", strUID, eTutorial.GetType().Name, Convert.ToInt32(eTutorial));
	}

	#endregion
}
