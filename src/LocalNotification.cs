/*
 * Defines notification setting types and an in-memory schedule of local notifications keyed by id.
 * The LocalNotiInfo classes carry a title, text and random interval, and subclasses add a
 * countdown, an hour and minute, or a day of week. LocalNotification keeps its schedule in a
 * static dictionary that lives as long as the process. Sending, cancelling and clearing only edit
 * that dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalNotiInfo {
	public bool m_active;
	public string m_title;
	public string m_desc;
	public int m_rndInterval;
}
public class LocalNotiInfoAfterDay : LocalNotiInfo {
	public double m_countdown;
}
public class LocalNotiInfoRubyForAMonth : LocalNotiInfo {
	public double m_settimeHour;
	public double m_settimeMinute;
}
public class LocalNotiInfoRankingUpdate : LocalNotiInfoRubyForAMonth {
	public DayOfWeek m_dayOfWeek;
}
public class LocalNotiInfoReturnEventInfo {
	public int m_rndInterval;
	public int m_settimeHour;
	public int m_settimeMinute;
}

/// <summary>
/// Local notifications of the device. Each id holds at most one scheduled notification: sending
/// again replaces it, cancelling drops it. The device shows a notification when its time comes.
/// </summary>
public class LocalNotification
{
	public class Notification
	{
		public int			id;
		public string		title;
		public string		message;
		public DateTime		fireTime;
		public Color32		bgColor;
		public bool			sound;
		public bool			vibrate;
		public bool			lights;
		public string		bigIcon;
	}

	static Dictionary<int, Notification> s_dicScheduled = new Dictionary<int, Notification>();

	/// <summary>
	/// The notifications waiting for their time, as the device's settings list them.
	/// </summary>
	public static List<Notification> Scheduled
	{
		// Each read builds a new list, so changing the list leaves the schedule unchanged, though
		// it holds the same Notification objects.
		get { return new List<Notification>(s_dicScheduled.Values); }
	}

	/// <summary>
	/// delay counts from now; a delay already past fires at once.
	/// </summary>
	public static void SendNotificationAndroid(int id, string title, string message, TimeSpan delay, Color32 bgColor,
	                                           bool sound, bool vibrate, bool lights, string bigIcon)
	{
		Notification noti = new Notification();
		noti.id			= id;
		noti.title		= title;
		noti.message	= message;
		// A delay of minus five minutes gives a fireTime of now, while a delay of two hours gives
		// now plus two hours.
		noti.fireTime	= DateTime.Now + (delay < TimeSpan.Zero ? TimeSpan.Zero : delay);
		noti.bgColor	= bgColor;
		noti.sound		= sound;
		noti.vibrate	= vibrate;
		noti.lights		= lights;
		noti.bigIcon	= bigIcon;

		// The indexer write means a repeated id overwrites the old entry instead of throwing.
		s_dicScheduled[id] = noti;
	}

	public static void CancelNotification(int id)
	{
		s_dicScheduled.Remove(id);
	}

	public static void ClearNotifications()
	{
		s_dicScheduled.Clear();
	}
}
