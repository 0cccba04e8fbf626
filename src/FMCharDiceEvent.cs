using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character and dice event (app option "char_dice_set_event", "SetEventList"): while it runs, the
/// event character gets CharBuff and the event dice DiceBuff (keys are stat + 1), and using both
/// opens the popup PopUpName once. Only events whose time has come and not passed are found.
/// </summary>
public class FMCharDiceEvent
{
	static List<FMCharDiceEvent> s_listEvent = new List<FMCharDiceEvent>();

	private int m_nTextID;
	private int m_nCharID;
	private int m_nDiceID;
	private DateTime m_startTime;
	private DateTime m_endTime;
	private string m_strPopUpName;
	private Dictionary<int, int> m_dicDiceBuff;
	private Dictionary<int, int> m_dicCharBuff;

	public FMCharDiceEvent(int nTextID, int nCharID, int nDiceID, DateTime startTime, DateTime endTime, string strPopUpName,
	                       Dictionary<int, int> dicDiceBuff, Dictionary<int, int> dicCharBuff)
	{
		m_nTextID = nTextID;
		m_nCharID = nCharID;
		m_nDiceID = nDiceID;
		m_startTime = startTime;
		m_endTime = endTime;
		m_strPopUpName = strPopUpName;
		m_dicDiceBuff = dicDiceBuff ?? new Dictionary<int, int>();
		m_dicCharBuff = dicCharBuff ?? new Dictionary<int, int>();
	}

	/// <summary>
	/// Index of the balloon texts in FMCharDiceEventAlert; 0 means the event has none.
	/// </summary>
	public int TextID
	{
		get { return m_nTextID; }
	}

	public string PopUpName
	{
		get { return m_strPopUpName; }
	}

	public Dictionary<int, int> DiceBuff
	{
		get { return m_dicDiceBuff; }
	}

	public Dictionary<int, int> CharBuff
	{
		get { return m_dicCharBuff; }
	}

	bool IsRunning()
	{
		// The times are local times of the app option, compared like the other Kakao event times.
		DateTime now = MBUtil.ToDateTimeFromNow().ToLocalTime();
		return m_startTime <= now && now <= m_endTime;
	}

	public static void Clear()
	{
		s_listEvent.Clear();
	}

	public static void Add(FMCharDiceEvent eventInfo)
	{
		s_listEvent.Add(eventInfo);
	}

	/// <summary>
	/// The running event for this character and dice together.
	/// </summary>
	public static FMCharDiceEvent GetEventInfo(int nCharID, int nDiceID)
	{
		return s_listEvent.Find(e => e.m_nCharID == nCharID && e.m_nDiceID == nDiceID && e.IsRunning());
	}

	public static FMCharDiceEvent GetEventInfoByCharID(int nCharID)
	{
		return s_listEvent.Find(e => e.m_nCharID == nCharID && e.IsRunning());
	}

	public static FMCharDiceEvent GetEventInfoByDiceID(int nDiceID)
	{
		return s_listEvent.Find(e => e.m_nDiceID == nDiceID && e.IsRunning());
	}

	/// <summary>
	/// Like GetEventInfoByCharID, passing over events without balloon texts.
	/// </summary>
	public static FMCharDiceEvent GetEventInfoByCharIDPassTextIDZero(int nCharID)
	{
		return s_listEvent.Find(e => e.m_nCharID == nCharID && e.m_nTextID != 0 && e.IsRunning());
	}

	public static FMCharDiceEvent GetEventInfoByDiceIDPassTextIDZero(int nDiceID)
	{
		return s_listEvent.Find(e => e.m_nDiceID == nDiceID && e.m_nTextID != 0 && e.IsRunning());
	}

	/// <summary>
	/// Whether the popup of the running event of this character and dice was already shown to this
	/// player.
	/// </summary>
	public static bool IsOpenPopup(int nCharID, int nDiceID)
	{
		return PlayerPrefs.GetInt(GetOpenPopupKey(nCharID, nDiceID), 0) == 1;
	}

	/// <summary>
	/// Records the event popup as shown for the character and dice in use.
	/// </summary>
	public static void SaveOpenPopup()
	{
		int nCharID = MBUserInfo.Instance.usingCharacter.m_nId;
		int nDiceID = MBUserInfo.Instance.usingDice.m_dataId;

		PlayerPrefs.SetInt(GetOpenPopupKey(nCharID, nDiceID), 1);
	}

	// The key carries the start of the running event, so a later event of the same pair shows again.
	static string GetOpenPopupKey(int nCharID, int nDiceID)
	{
		FMCharDiceEvent eventInfo = GetEventInfo(nCharID, nDiceID);
		long nStart = (eventInfo != null) ? eventInfo.m_startTime.Ticks : 0;

		return string.Format("{0}_CharDiceEventPopup_{1}_{2}_{3}", MBUserInfo.Instance.strUID, nCharID, nDiceID, nStart);
	}
}
