/*
 * Schedules, cancels and restores Android local notifications. Each eType value serves two roles:
 * it is the numeric notification ID, and its name is the key under which the scheduled time is
 * saved in EncryptedPlayerPrefs. The entry points SetDayPush, SetRubyForAMonth, SetRankingPush and
 * AddReturnEventLocalNoti work out target times from the static configuration fields and pass them
 * to AddLocalNotification. AddLocalNotification moves early-morning times to 08:00 local, saves
 * the time, and sends the alert only when the player's notification setting is on.
 * RevivalLocalNotification later reads those saved times back and re-sends the future, active ones
 * without saving them again. GetTitle and GetBody build the text from the same static
 * configuration, selected by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationManager
{
    /// <summary>
    /// Unit for the numeric offset taken by the AddLocalNotification overload that schedules
    /// relative to now.
    /// </summary>
    public enum eTimeType
    {
        kSeconds,
        kMinutes,
        kDays
    }

    /// <summary>
    /// Each value is cast to int and used as the notification ID for sending and cancelling. Its
    /// member name, via ToString("g"), forms the save key, so renaming a member orphans any time
    /// already saved under the old name.
    /// </summary>
    public enum eType
    {
        k3Days = 1000,			//1000 ~
        k7Days = 1001,			//1000 ~

        // 동시에는 있을 수 없지만, 여러개를 동시에 처리할 경우 ID가 중복될 수 있음
        // 이 때문에 ID 범위를 명확히 지정하여 ID가 겹치는 것을 방지한다.
        kRubyForAMonth_1 = 3000, kRubyForAMonth_2, kRubyForAMonth_3, kRubyForAMonth_4, kRubyForAMonth_5,
        /// <summary>
        /// The thirty daily IDs run from 3000 to 3029, so GetBody derives the day number from the
        /// value and SetRubyForAMonth walks them as a contiguous integer range.
        /// </summary>
        kRubyForAMonth_6, kRubyForAMonth_7, kRubyForAMonth_8, kRubyForAMonth_9, kRubyForAMonth_10,
        kRubyForAMonth_11, kRubyForAMonth_12, kRubyForAMonth_13, kRubyForAMonth_14, kRubyForAMonth_15,
        kRubyForAMonth_16, kRubyForAMonth_17, kRubyForAMonth_18, kRubyForAMonth_19, kRubyForAMonth_20,
        kRubyForAMonth_21, kRubyForAMonth_22, kRubyForAMonth_23, kRubyForAMonth_24, kRubyForAMonth_25,
        kRubyForAMonth_26, kRubyForAMonth_27, kRubyForAMonth_28, kRubyForAMonth_29, kRubyForAMonth_30,

        /// <summary>
        /// Each weekly ranking block holds three consecutive IDs: the base week, then _w2, _w3 and
        /// _w4 three apart. The _wN names must stay exactly "{base}_w{N}" because
        /// AddLocalNotificationForRank, CancelLocalNotificationForRank and RevivalLocalNotification
        /// rebuild them with Enum.Parse.
        /// </summary>
        kRankingUpdate_before = 4000, kRankingUpdate_after0, kRankingUpdate_after1,
        kRankingUpdate_before_w2 = 4003, kRankingUpdate_after0_w2, kRankingUpdate_after1_w2,
        kRankingUpdate_before_w3 = 4006, kRankingUpdate_after0_w3, kRankingUpdate_after1_w3,
        kRankingUpdate_before_w4 = 4009, kRankingUpdate_after0_w4, kRankingUpdate_after1_w4,

        /// <summary>
        /// Second ranking family, the same layout offset to 5000 so its IDs cannot collide with the
        /// 4000 block.
        /// </summary>
        kRankingUpdate_before2 = 5000, kRankingUpdate_after2_0, kRankingUpdate_after2_1,
        kRankingUpdate_before2_w2 = 5003, kRankingUpdate_after2_0_w2, kRankingUpdate_after2_1_w2,
        kRankingUpdate_before2_w3 = 5006, kRankingUpdate_after2_0_w3, kRankingUpdate_after2_1_w3,
        kRankingUpdate_before2_w4 = 5009, kRankingUpdate_after2_0_w4, kRankingUpdate_after2_1_w4,


        /// <summary>
        /// Eight return-event IDs from 5100 to 5107, in pairs per day: _1 is the even ID and _2 the
        /// odd one. AddReturnEventLocalNoti and CancelReturnEventNight compute them as 5100 + (day
        /// - 2) * 2 (+1), so this order must not change.
        /// </summary>
        kReturnEvent2Day_1 = 5100, kReturnEvent2Day_2,
        kReturnEvent3Day_1, kReturnEvent3Day_2,
        kReturnEvent4Day_1, kReturnEvent4Day_2,
        kReturnEvent5Day_1, kReturnEvent5Day_2,

        kTest = 10000,
        kTest_MultiLine = 10001,

        /// <summary>
        /// Adventure alerts use 20000 plus an adventure index. AddLocalNotification recognises this
        /// block by dividing the value by 10000 and recovers the index by subtracting 20000.
        /// </summary>
        kAdventureNoti = 20000,
    }
    /// <summary>
    /// Static configuration objects that the scheduling methods read for text, active flags, times
    /// and countdowns. This class reads them but never assigns new objects to them.
    /// </summary>
    public static LocalNotiInfoAfterDay m_3DayNoti = new LocalNotiInfoAfterDay();
    public static LocalNotiInfoAfterDay m_7DayNoti = new LocalNotiInfoAfterDay();
    public static LocalNotiInfo AdventureNoti = new LocalNotiInfo();
    public static LocalNotiInfoRubyForAMonth m_rubyForAMonthNoti = new LocalNotiInfoRubyForAMonth();
    public static LocalNotiInfoRankingUpdate m_rankingUpdateBefore = new LocalNotiInfoRankingUpdate();
    public static LocalNotiInfoRankingUpdate m_rankingUpdateBefore2 = new LocalNotiInfoRankingUpdate();
    /// <summary>
    /// Ranking "after" configs are addressed by list position. Index 0 drives the after0 IDs and
    /// index 1 the after1 IDs, and every access first checks Count.
    /// </summary>
    public static List<LocalNotiInfoRankingUpdate> m_rankingUpdateAfter = new List<LocalNotiInfoRankingUpdate>();
    public static List<LocalNotiInfoRankingUpdate> m_rankingUpdateAfter2 = new List<LocalNotiInfoRankingUpdate>();
    /// <summary>
    /// Return-event configs keyed by the strings produced in GetValueReturnEvent, such as "2_after"
    /// or "5_night".
    /// </summary>
    public static Dictionary<string, LocalNotiInfoRubyForAMonth> m_returnEvent = new Dictionary<string, LocalNotiInfoRubyForAMonth>();

    public static bool m_isRegisterReturnEvent = false;

    #region NOTI_DATA_SAVE
    /// <summary>
    /// Stores the scheduled time as text under the per-type key. AddLocalNotification calls this
    /// after its 08:00 adjustment, so the saved value is the time actually requested.
    /// </summary>
    private static void Save(LocalNotificationManager.eType type, DateTime dateTime)
    {
        EncryptedPlayerPrefs.SetString(MBSettingData.GetStringWithUID(type.ToString("g")), dateTime.ToString());
    }

    /// <summary>
    /// Returns the saved time for a type, or 1970-01-01 when nothing is stored. The "0" default is
    /// the not-saved marker, and the 1970 result makes every later "is it still in the future"
    /// check treat the type as past.
    /// </summary>
    private static DateTime Read(LocalNotificationManager.eType type)
    {
        string strRead = EncryptedPlayerPrefs.GetString(MBSettingData.GetStringWithUID(type.ToString("g")), "0");
        if (strRead.Equals("0"))
        {
            return new DateTime(1970, 1, 1, 0, 0, 0);
        }

        // Parsing the text written by Save relies on the same culture format being used for both
        // writing and reading.
        DateTime dt = DateTime.Parse(strRead);
        // Rebuilds the value with DateTimeKind.Utc and whole seconds so that later ToLocalTime
        // calls convert it as UTC rather than treating it as already local.
        return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, DateTimeKind.Utc);
    }

    /// <summary>
    /// Uses the same key and "0" default as Read, so it is true exactly when Read would return a
    /// real saved time.
    /// </summary>
    private static bool IsContain(LocalNotificationManager.eType type)
    {
        string strRead = EncryptedPlayerPrefs.GetString(MBSettingData.GetStringWithUID(type.ToString("g")), "0");
        if (strRead.Equals("0"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes only the saved time; any pending alert with this ID is cancelled separately by the
    /// caller.
    /// </summary>
    private static void DeleteSaveData(LocalNotificationManager.eType type)
    {
        if (IsContain(type) == true)
        {
            EncryptedPlayerPrefs.DeleteKey(MBSettingData.GetStringWithUID(type.ToString("g")));
        }
    }
    #endregion


    //리얼타임에서 현재의 시간을 구함
    public static void AddLocalNotification(LocalNotificationManager.eType type, LocalNotificationManager.eTimeType timeType, double m)
    {
        //현재 시간을 구함
        DateTime dateTime = MBUtil.ToDateTimeFromNow();
        // Adds m in the chosen unit to the current time. For example, kSeconds with m = 259200
        // gives now plus three days. The default branch returns without scheduling.
        switch (timeType)
        {
            case LocalNotificationManager.eTimeType.kDays:
                dateTime = dateTime.AddDays(m);
                break;
            case LocalNotificationManager.eTimeType.kMinutes:
                dateTime = dateTime.AddMinutes(m);
                break;
            case LocalNotificationManager.eTimeType.kSeconds:
                dateTime = dateTime.AddSeconds(m);
                break;
            default:
                return;
        }

        AddLocalNotification(type, dateTime);
    }

    /// <summary>
    /// Schedules a four-week series: the base type at time, then base_w2, base_w3 and base_w4 at
    /// time + 7, + 14 and + 21 days. Only the six ranking base types have matching _wN members; for
    /// any other type Enum.Parse throws an ArgumentException.
    /// </summary>
    public static void AddLocalNotificationForRank(LocalNotificationManager.eType type, DateTime time)
    {
        eType afterType = type;
        DateTime afterDate = time;
        int afterWeek = 1;

        // Each of the four calls passes through AddLocalNotification separately, so each week gets
        // its own early-morning adjustment, save and cancel-before-send.
        AddLocalNotification(type, time);

        for (int i = 2; i < 5; i++)
        {
            // For kRankingUpdate_after0 with i = 3 the parsed name is "kRankingUpdate_after0_w3",
            // which is ID 4007.
            afterType = (eType)Enum.Parse(typeof(eType), string.Format("{0}_w{1}", type.ToString(), i));
            afterDate = time.AddDays(7 * afterWeek);

            AddLocalNotification(afterType, afterDate);

            afterWeek++;
        }
    }

    /// <summary>
    /// Central scheduler. It clamps the time, cancels any pending alert with the same ID, saves the
    /// time, builds the text, and sends only when the player has notifications enabled. The save
    /// happens even when sending is disabled, so RevivalLocalNotification can still find the time.
    /// </summary>
    public static void AddLocalNotification(LocalNotificationManager.eType type, DateTime time)
    {
        // The hour test must use local wall-clock time, so the UTC-based input is converted first
        // and converted back only when changed.
        DateTime t = time.ToLocalTime();

        // Local 로 변환하였을 때 0시 ~ 8시인 경우 8시로 변경하자!
        if (0 <= t.Hour && t.Hour < 8)
        {
            // Times from 00:00 to 07:59 local are moved to 08:00:00 the same day. For example,
            // 03:25:40 becomes 08:25:40 after adding 5 hours, 08:00:40 after removing 25 minutes,
            // and 08:00:00 after removing 40 seconds. Times at 08:00 or later are left as given.
            t = t.AddHours(8 - t.Hour);
            t = t.AddMinutes(-t.Minute);
            t = t.AddSeconds(-t.Second);
            time = t.ToUniversalTime();
        }

        // Cancelling first replaces an earlier schedule for this ID rather than leaving two alerts
        // pending.
        CancelLocalNotification(type);
        Save(type, time);

        string title = string.Empty;
        string message = string.Empty;

        // Divides the ID by 10000 to pick its block. For example, 20003 gives 2 (adventure), 3005
        // gives 0 and 10001 gives 1. Only block 2 takes the adventure text path.
        int types = (int)((int)type * .0001f);

        if (types == 2)
        {
            title = MBText.adventure_localpush_title;
            // The adventure index is the ID minus 20000, so ID 20003 looks up adventure 3 and puts
            // its Title into the description format.
            AdventureInfo adv = FMAdventureData.GetAdventureInfoByAdvIndex((int)(type - 20000));
            message = string.Format(MBText.adventure_localpush_desc, adv.Title);
        }
        else
        {
            title = GetTitle(type);
            message = GetBody(type);
        }

        if (MBGlobal.Instance().SettingData.m_bNotification == true)
        {
            // The delay is the target time minus now. Each schedule passes the same grey colour
            // and flags, and the ID is the enum value, so the same type always replaces its
            // previous alert.
            LocalNotification.SendNotificationAndroid((int)type, title, message, (time - MBUtil.ToDateTimeFromNow()), new Color32(117, 117, 117, 255), true, true, true, string.Empty);
        }
    }

    /// <summary>
    /// Re-sends a previously saved time for RevivalLocalNotification. Unlike AddLocalNotification
    /// it does not cancel, does not save and does not apply the 08:00 adjustment, because the saved
    /// time was already adjusted when it was first scheduled.
    /// </summary>
    private static void LoadLocalNotification(LocalNotificationManager.eType type, DateTime retainTime)
    {
        string title = GetTitle(type);
        string message = GetBody(type);
        DateTime t = retainTime;

        if (MBGlobal.Instance().SettingData.m_bNotification == true)
        {
            LocalNotification.SendNotificationAndroid((int)type, title, message, (t - MBUtil.ToDateTimeFromNow()), new Color32(117, 117, 117, 255), true, true, true, string.Empty);
        }
    }

    /// <summary>
    /// Picks the title for a type from the matching configuration. Ranking "after" and return-event
    /// types return an empty string when their config entry is missing. Any type not listed,
    /// including adventure IDs, falls back to the three-days title text.
    /// </summary>
    public static string GetTitle(LocalNotificationManager.eType type)
    {
        switch (type)
        {
            case LocalNotificationManager.eType.k3Days:
                return m_3DayNoti.m_title;
            case LocalNotificationManager.eType.k7Days:
                return m_7DayNoti.m_title;
            case LocalNotificationManager.eType.kRubyForAMonth_1:
            case LocalNotificationManager.eType.kRubyForAMonth_2:
            case LocalNotificationManager.eType.kRubyForAMonth_3:
            case LocalNotificationManager.eType.kRubyForAMonth_4:
            case LocalNotificationManager.eType.kRubyForAMonth_5:
            case LocalNotificationManager.eType.kRubyForAMonth_6:
            case LocalNotificationManager.eType.kRubyForAMonth_7:
            case LocalNotificationManager.eType.kRubyForAMonth_8:
            case LocalNotificationManager.eType.kRubyForAMonth_9:
            case LocalNotificationManager.eType.kRubyForAMonth_10:
            case LocalNotificationManager.eType.kRubyForAMonth_11:
            case LocalNotificationManager.eType.kRubyForAMonth_12:
            case LocalNotificationManager.eType.kRubyForAMonth_13:
            case LocalNotificationManager.eType.kRubyForAMonth_14:
            case LocalNotificationManager.eType.kRubyForAMonth_15:
            case LocalNotificationManager.eType.kRubyForAMonth_16:
            case LocalNotificationManager.eType.kRubyForAMonth_17:
            case LocalNotificationManager.eType.kRubyForAMonth_18:
            case LocalNotificationManager.eType.kRubyForAMonth_19:
            case LocalNotificationManager.eType.kRubyForAMonth_20:
            case LocalNotificationManager.eType.kRubyForAMonth_21:
            case LocalNotificationManager.eType.kRubyForAMonth_22:
            case LocalNotificationManager.eType.kRubyForAMonth_23:
            case LocalNotificationManager.eType.kRubyForAMonth_24:
            case LocalNotificationManager.eType.kRubyForAMonth_25:
            case LocalNotificationManager.eType.kRubyForAMonth_26:
            case LocalNotificationManager.eType.kRubyForAMonth_27:
            case LocalNotificationManager.eType.kRubyForAMonth_28:
            case LocalNotificationManager.eType.kRubyForAMonth_29:
            case LocalNotificationManager.eType.kRubyForAMonth_30:
                return m_rubyForAMonthNoti.m_title;
            case LocalNotificationManager.eType.kRankingUpdate_before:
            case LocalNotificationManager.eType.kRankingUpdate_before_w2:
            case LocalNotificationManager.eType.kRankingUpdate_before_w3:
            case LocalNotificationManager.eType.kRankingUpdate_before_w4:
                return m_rankingUpdateBefore.m_title;
            case LocalNotificationManager.eType.kRankingUpdate_after0:
            case LocalNotificationManager.eType.kRankingUpdate_after0_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after0_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after0_w4:
                // Both the after0 IDs and the after1 IDs use the same guard pattern, so a list
                // with a single entry gives empty titles for every after1 week.
                if (m_rankingUpdateAfter.Count > 0)
                {
                    return m_rankingUpdateAfter[0].m_title;
                }
                else
                {
                    return string.Empty;
                }
            case LocalNotificationManager.eType.kRankingUpdate_after1:
            case LocalNotificationManager.eType.kRankingUpdate_after1_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after1_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after1_w4:
                if (m_rankingUpdateAfter.Count > 1)
                {
                    return m_rankingUpdateAfter[1].m_title;
                }
                else
                {
                    return string.Empty;
                }
            case LocalNotificationManager.eType.kRankingUpdate_before2:
            case LocalNotificationManager.eType.kRankingUpdate_before2_w2:
            case LocalNotificationManager.eType.kRankingUpdate_before2_w3:
            case LocalNotificationManager.eType.kRankingUpdate_before2_w4:
                return m_rankingUpdateBefore2.m_title;
            case LocalNotificationManager.eType.kRankingUpdate_after2_0:
            case LocalNotificationManager.eType.kRankingUpdate_after2_0_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after2_0_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after2_0_w4:
                if (m_rankingUpdateAfter2.Count > 0)
                {
                    return m_rankingUpdateAfter2[0].m_title;
                }
                else
                {
                    return string.Empty;
                }
            case LocalNotificationManager.eType.kRankingUpdate_after2_1:
            case LocalNotificationManager.eType.kRankingUpdate_after2_1_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after2_1_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after2_1_w4:
                if (m_rankingUpdateAfter2.Count > 1)
                {
                    return m_rankingUpdateAfter2[1].m_title;
                }
                else
                {
                    return string.Empty;
                }
            case LocalNotificationManager.eType.kReturnEvent2Day_1:
            case LocalNotificationManager.eType.kReturnEvent2Day_2:
            case LocalNotificationManager.eType.kReturnEvent3Day_1:
            case LocalNotificationManager.eType.kReturnEvent3Day_2:
            case LocalNotificationManager.eType.kReturnEvent4Day_1:
            case LocalNotificationManager.eType.kReturnEvent4Day_2:
            case LocalNotificationManager.eType.kReturnEvent5Day_1:
            case LocalNotificationManager.eType.kReturnEvent5Day_2:
                // The return-event title comes from the dictionary entry that GetValueReturnEvent
                // selects, or is empty when no entry exists for that day and slot.
                LocalNotiInfoRubyForAMonth notiInfo1 = GetValueReturnEvent(type);
                if (notiInfo1 == null)
                {
                    return string.Empty;
                }

                return notiInfo1.m_title;
            case LocalNotificationManager.eType.kTest:
                return "로컬 푸시 테스트";
            case LocalNotificationManager.eType.kTest_MultiLine:
                return "로컬 푸시 멀티라인 테스트";
            default:
                return MBText.notification_3_days_title;
        }
    }

    /// <summary>
    /// Builds the body text, mostly as the player's nickname followed by "님, " and the configured
    /// description. Unlisted types return an empty string.
    /// </summary>
    private static string GetBody(LocalNotificationManager.eType type)
    {
        switch (type)
        {
            case LocalNotificationManager.eType.k3Days:
                return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_3DayNoti.m_desc);
            case LocalNotificationManager.eType.k7Days:
                return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_7DayNoti.m_desc);
            case LocalNotificationManager.eType.kRubyForAMonth_1:
            case LocalNotificationManager.eType.kRubyForAMonth_2:
            case LocalNotificationManager.eType.kRubyForAMonth_3:
            case LocalNotificationManager.eType.kRubyForAMonth_4:
            case LocalNotificationManager.eType.kRubyForAMonth_5:
            case LocalNotificationManager.eType.kRubyForAMonth_6:
            case LocalNotificationManager.eType.kRubyForAMonth_7:
            case LocalNotificationManager.eType.kRubyForAMonth_8:
            case LocalNotificationManager.eType.kRubyForAMonth_9:
            case LocalNotificationManager.eType.kRubyForAMonth_10:
            case LocalNotificationManager.eType.kRubyForAMonth_11:
            case LocalNotificationManager.eType.kRubyForAMonth_12:
            case LocalNotificationManager.eType.kRubyForAMonth_13:
            case LocalNotificationManager.eType.kRubyForAMonth_14:
            case LocalNotificationManager.eType.kRubyForAMonth_15:
            case LocalNotificationManager.eType.kRubyForAMonth_16:
            case LocalNotificationManager.eType.kRubyForAMonth_17:
            case LocalNotificationManager.eType.kRubyForAMonth_18:
            case LocalNotificationManager.eType.kRubyForAMonth_19:
            case LocalNotificationManager.eType.kRubyForAMonth_20:
            case LocalNotificationManager.eType.kRubyForAMonth_21:
            case LocalNotificationManager.eType.kRubyForAMonth_22:
            case LocalNotificationManager.eType.kRubyForAMonth_23:
            case LocalNotificationManager.eType.kRubyForAMonth_24:
            case LocalNotificationManager.eType.kRubyForAMonth_25:
            case LocalNotificationManager.eType.kRubyForAMonth_26:
            case LocalNotificationManager.eType.kRubyForAMonth_27:
            case LocalNotificationManager.eType.kRubyForAMonth_28:
            case LocalNotificationManager.eType.kRubyForAMonth_29:
            case LocalNotificationManager.eType.kRubyForAMonth_30:
                // Appends the day number, computed as the ID minus 3000 plus 1. For example,
                // kRubyForAMonth_1 (3000) shows day 1 and kRubyForAMonth_30 (3029) shows day 30.
                return string.Format("{0}님, {1} ({2}일차)", MBUserInfo.Instance.strNickname, m_rubyForAMonthNoti.m_desc, (int)type - 3000 + 1);

            case LocalNotificationManager.eType.kRankingUpdate_before:
            case LocalNotificationManager.eType.kRankingUpdate_before_w2:
            case LocalNotificationManager.eType.kRankingUpdate_before_w3:
            case LocalNotificationManager.eType.kRankingUpdate_before_w4:
                return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_rankingUpdateBefore.m_desc);
            case LocalNotificationManager.eType.kRankingUpdate_after0:
            case LocalNotificationManager.eType.kRankingUpdate_after0_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after0_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after0_w4:
                if (m_rankingUpdateAfter.Count > 0)
                {
                    return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_rankingUpdateAfter[0].m_desc);
                }
                else
                {
                    return string.Empty;
                }
            case LocalNotificationManager.eType.kRankingUpdate_after1:
            case LocalNotificationManager.eType.kRankingUpdate_after1_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after1_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after1_w4:
                if (m_rankingUpdateAfter.Count > 1)
                {
                    return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_rankingUpdateAfter[1].m_desc);
                }
                else
                {
                    return string.Empty;
                }

            case LocalNotificationManager.eType.kRankingUpdate_before2:
            case LocalNotificationManager.eType.kRankingUpdate_before2_w2:
            case LocalNotificationManager.eType.kRankingUpdate_before2_w3:
            case LocalNotificationManager.eType.kRankingUpdate_before2_w4:
                return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_rankingUpdateBefore2.m_desc);
            case LocalNotificationManager.eType.kRankingUpdate_after2_0:
            case LocalNotificationManager.eType.kRankingUpdate_after2_0_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after2_0_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after2_0_w4:
                if (m_rankingUpdateAfter2.Count > 0)
                {
                    return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_rankingUpdateAfter2[0].m_desc);
                }
                else
                {
                    return string.Empty;
                }
            case LocalNotificationManager.eType.kRankingUpdate_after2_1:
            case LocalNotificationManager.eType.kRankingUpdate_after2_1_w2:
            case LocalNotificationManager.eType.kRankingUpdate_after2_1_w3:
            case LocalNotificationManager.eType.kRankingUpdate_after2_1_w4:
                if (m_rankingUpdateAfter2.Count > 1)
                {
                    return string.Format("{0}님, {1}", MBUserInfo.Instance.strNickname, m_rankingUpdateAfter2[1].m_desc);
                }
                else
                {
                    return string.Empty;
                }

            // For these five return-event types the configured description is itself a format
            // string, and the nickname fills its {0} placeholder.
            case LocalNotificationManager.eType.kReturnEvent2Day_1:
            case LocalNotificationManager.eType.kReturnEvent2Day_2:
            case LocalNotificationManager.eType.kReturnEvent3Day_2:
            case LocalNotificationManager.eType.kReturnEvent4Day_2:
            case LocalNotificationManager.eType.kReturnEvent5Day_2:
                LocalNotiInfoRubyForAMonth notiInfo1 = GetValueReturnEvent(type);
                if (notiInfo1 == null)
                {
                    return string.Empty;
                }
                return string.Format(notiInfo1.m_desc, MBUserInfo.Instance.strNickname);
            // For these three types the configured description is used as-is, with no nickname
            // inserted.
            case LocalNotificationManager.eType.kReturnEvent3Day_1:
            case LocalNotificationManager.eType.kReturnEvent4Day_1:
            case LocalNotificationManager.eType.kReturnEvent5Day_1:
                LocalNotiInfoRubyForAMonth notiInfo2 = GetValueReturnEvent(type);
                if (notiInfo2 == null)
                {
                    return string.Empty;
                }
                return notiInfo2.m_desc;

            case LocalNotificationManager.eType.kTest:
                return "로컬 푸시 테스트 중입니당.";
            case LocalNotificationManager.eType.kTest_MultiLine:
                return "로컬 푸시 멀티라인 테스트 중입니당."
                    + "로컬 푸시 멀티라인 테스트 중입니당."
                    + "로컬 푸시 멀티라인 테스트 중입니당."
                    + "로컬 푸시 멀티라인 테스트 중입니당."
                    + "로컬 푸시 멀티라인 테스트 중입니당.";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Restores pending alerts from saved times, for example after the platform's pending alerts
    /// are cleared. A saved time is re-sent only if it is later than now and its configuration is
    /// active. Ranking after-types also need their list entry to exist. The order is: day pushes,
    /// the 30 monthly IDs, the six ranking bases, their _w2 to _w4 copies, then the eight
    /// return-event IDs. Adventure IDs are not restored here.
    /// </summary>
    public static void RevivalLocalNotification()
    {
        Debug.Log("RevivalLocalNotification()");

        // A single now value is used for every comparison below, so each check in this pass
        // measures against the same instant.
        DateTime dt = Read(eType.k3Days);
        DateTime now = MBUtil.ToDateTimeFromNow();

        if (DateTime.Compare(dt, now) > 0 && m_3DayNoti.m_active)
        {
            LoadLocalNotification(eType.k3Days, dt);
        }

        dt = Read(eType.k7Days);

        if (DateTime.Compare(dt, now) > 0 && m_7DayNoti.m_active)
        {
            LoadLocalNotification(eType.k7Days, dt);
        }

        // Walks the monthly IDs as a numeric range, which depends on kRubyForAMonth_1 through _30
        // being consecutive.
        for (eType type = eType.kRubyForAMonth_1; type <= eType.kRubyForAMonth_30; type++)
        {
            dt = Read(type);

            if (DateTime.Compare(dt, now) > 0 && m_rubyForAMonthNoti.m_active)
            {
                LoadLocalNotification(type, dt);
            }
        }

        dt = Read(eType.kRankingUpdate_before);

        if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateBefore.m_active)
        {
            LoadLocalNotification(eType.kRankingUpdate_before, dt);
        }

        dt = Read(eType.kRankingUpdate_after0);

        if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter.Count > 0 && m_rankingUpdateAfter[0].m_active)
        {
            LoadLocalNotification(eType.kRankingUpdate_after0, dt);
        }

        dt = Read(eType.kRankingUpdate_after1);

        if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter.Count > 1 && m_rankingUpdateAfter[1].m_active)
        {
            LoadLocalNotification(eType.kRankingUpdate_after1, dt);
        }

        dt = Read(eType.kRankingUpdate_before2);

        if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateBefore2.m_active)
        {
            LoadLocalNotification(eType.kRankingUpdate_before2, dt);
        }

        dt = Read(eType.kRankingUpdate_after2_0);

        if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter2.Count > 0 && m_rankingUpdateAfter2[0].m_active)
        {
            LoadLocalNotification(eType.kRankingUpdate_after2_0, dt);
        }

        dt = Read(eType.kRankingUpdate_after2_1);

        if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter2.Count > 1 && m_rankingUpdateAfter2[1].m_active)
        {
            LoadLocalNotification(eType.kRankingUpdate_after2_1, dt);
        }

        // Rebuilds the weekly copy names for weeks 2 to 4 and checks each against the same config
        // as its base type.
        for (int n = 2; n < 5; n++)
        {
            eType type = (eType)Enum.Parse(typeof(eType), string.Format("kRankingUpdate_before_w{0}", n));

            dt = Read(type);

            if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateBefore.m_active)
            {
                LoadLocalNotification(type, dt);
            }

            type = (eType)Enum.Parse(typeof(eType), string.Format("kRankingUpdate_after0_w{0}", n));

            dt = Read(type);

            if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter.Count > 0 && m_rankingUpdateAfter[0].m_active)
            {
                LoadLocalNotification(type, dt);
            }

            type = (eType)Enum.Parse(typeof(eType), string.Format("kRankingUpdate_after1_w{0}", n));

            dt = Read(type);

            if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter.Count > 1 && m_rankingUpdateAfter[1].m_active)
            {
                LoadLocalNotification(type, dt);
            }

            type = (eType)Enum.Parse(typeof(eType), string.Format("kRankingUpdate_before2_w{0}", n));

            dt = Read(type);

            if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateBefore2.m_active)
            {
                LoadLocalNotification(type, dt);
            }

            type = (eType)Enum.Parse(typeof(eType), string.Format("kRankingUpdate_after2_0_w{0}", n));

            dt = Read(type);

            if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter2.Count > 0 && m_rankingUpdateAfter2[0].m_active)
            {
                LoadLocalNotification(type, dt);
            }

            type = (eType)Enum.Parse(typeof(eType), string.Format("kRankingUpdate_after2_1_w{0}", n));

            dt = Read(type);

            if (DateTime.Compare(dt, now) > 0 && m_rankingUpdateAfter2.Count > 1 && m_rankingUpdateAfter2[1].m_active)
            {
                LoadLocalNotification(type, dt);
            }
        }

        // Walks 5100 to 5107. A missing dictionary entry counts the same as an inactive one.
        for (eType n = eType.kReturnEvent2Day_1; n <= eType.kReturnEvent5Day_2; n++)
        {
            dt = Read(n);

            LocalNotiInfoRubyForAMonth notiInfo = GetValueReturnEvent(n);

            if (DateTime.Compare(dt, now) > 0 && notiInfo != null && notiInfo.m_active)
            {
                LoadLocalNotification(n, dt);
            }
        }
    }

    /// <summary>
    /// Cancels only the pending alert. The saved time stays, so RevivalLocalNotification can
    /// schedule it again while it is still future and active; CancelLocalNotificationWithSaveData
    /// also removes the saved time.
    /// </summary>
    public static void CancelLocalNotification(LocalNotificationManager.eType type)
    {
        LocalNotification.CancelNotification((int)type);
    }

    /// <summary>
    /// Cancels the base ID and its _w2 to _w4 copies, so it has the same naming requirement as
    /// AddLocalNotificationForRank.
    /// </summary>
    public static void CancelLocalNotificationForRank(LocalNotificationManager.eType type)
    {
        eType afterType = type;

        CancelLocalNotification(type);

        for (int i = 2; i < 5; i++)
        {
            afterType = (eType)Enum.Parse(typeof(eType), string.Format("{0}_w{1}", type.ToString(), i));

            CancelLocalNotification(afterType);
        }
    }

    public static void CancelLocalNotificationWithSaveData(LocalNotificationManager.eType type)
    {
        CancelLocalNotification(type);
        DeleteSaveData(type);
    }

    /// <summary>
    /// Clears through the notification plugin without touching saved times, so
    /// RevivalLocalNotification can bring back any future ones.
    /// </summary>
    public static void ClearLocalNotification()
    {
        Debug.Log("ClearLocalNotification()");

        LocalNotification.ClearNotifications();
    }

    /// <summary>
    /// Schedules one alert per remaining monthly bonus day, or removes all thirty alerts and their
    /// saved times when there is no history, the config is inactive or notifications are off.
    /// </summary>
    public static void SetRubyForAMonth()
    {
        if (0 < MBGlobal.Instance().mListMonthlyItemHistory.Count &&
            m_rubyForAMonthNoti.m_active &&
            MBGlobal.Instance().SettingData.m_bNotification)
        {
            FMMonthlyItemHistory monthlyData = MBGlobal.Instance().mListMonthlyItemHistory[0];

            int nCount = 0;
            DateTime now = MBUtil.ToDateTimeFromNow();

            // Uses the last nBonusRemainCnt IDs, with the earliest counting as today. For example,
            // 5 remaining runs i from 3025 to 3029, kRubyForAMonth_26 to _30, at today through
            // today plus 4. A count of 0 or less starts past 3029 and schedules nothing.
            for (int i = (int)eType.kRubyForAMonth_30 - monthlyData.nBonusRemainCnt + 1; i <= (int)eType.kRubyForAMonth_30; i++)
            {
                // With more than 30 remaining, the start falls below 3000 and those IDs are
                // skipped. Because continue skips nCount++, with 32 remaining IDs 2998 and 2999
                // are skipped and ID 3000 still lands on today.
                if (i < (int)eType.kRubyForAMonth_1 || i > (int)eType.kRubyForAMonth_30) continue;

                DateTime retainTime = MBUtil.ToDateTimeFromNow();
                retainTime = retainTime.AddDays(nCount);

                DateTime bonusGetTime = MBUtil.ToDateTimeFromEpoch(monthlyData.lBonusGetTime).ToLocalTime();
                // Compares calendar dates in local time: if the bonus was already claimed on the
                // date of this slot, no alert is set for it.
                if (0 < monthlyData.lBonusGetTime &&
                    bonusGetTime.Date == retainTime.ToLocalTime().Date)
                {
                    //오늘 보상을 받으셨다면 푸쉬 알림을 설정하지 않아요.
                }
                else
                {
                    // An hour of 0 in the config means no alert is scheduled for any day, not an
                    // alert at midnight.
                    if (m_rubyForAMonthNoti != null && m_rubyForAMonthNoti.m_settimeHour != 0)
                    {
                        retainTime = SetHourMinute(retainTime, m_rubyForAMonthNoti.m_settimeHour, m_rubyForAMonthNoti.m_settimeMinute);

                        // Drops a slot whose configured time has already passed. For example,
                        // today's 09:00 slot is not scheduled when it is already 10:00.
                        if (retainTime > now)
                        {
                            AddLocalNotification((eType)i, retainTime);
                        }
                    }
                }

                // The day offset advances even for a skipped slot, so later IDs stay on their own
                // dates.
                nCount++;
            }
        }
        else
        {
            for (eType type = eType.kRubyForAMonth_1; type <= eType.kRubyForAMonth_30; type++)
            {
                CancelLocalNotificationWithSaveData(type);
            }
        }
    }

    /// <summary>
    /// Cancels and deletes any monthly alert whose saved date, in local time, matches the local
    /// date of the last bonus claim. It is meant to be called after a claim so that day's reminder
    /// does not fire.
    /// </summary>
    public static void CancelTodayRubyForAMonth()
    {
        if (0 < MBGlobal.Instance().mListMonthlyItemHistory.Count)
        {
            FMMonthlyItemHistory monthlyData = MBGlobal.Instance().mListMonthlyItemHistory[0];

            DateTime bonusGetTime = MBUtil.ToDateTimeFromEpoch(monthlyData.lBonusGetTime).ToLocalTime();

            for (eType type = eType.kRubyForAMonth_1; type <= eType.kRubyForAMonth_30; type++)
            {
                DateTime retain = Read(type).ToLocalTime();

                if (0 < monthlyData.lBonusGetTime &&
                    bonusGetTime.Year == retain.Year &&
                    bonusGetTime.Month == retain.Month &&
                    bonusGetTime.Day == retain.Day)//오늘 푸쉬인 경우
                {
                    CancelLocalNotificationWithSaveData(type);
                }
            }
        }
    }

    /// <summary>
    /// Sets the three-day and seven-day reminders as countdowns in seconds from now, or cancels
    /// them when inactive or when notifications are off. The saved time is left in place either
    /// way.
    /// </summary>
    public static void SetDayPush()
    {
        if (m_3DayNoti.m_active &&
            MBGlobal.Instance().SettingData.m_bNotification)
        {
            AddLocalNotification(LocalNotificationManager.eType.k3Days, LocalNotificationManager.eTimeType.kSeconds, m_3DayNoti.m_countdown);
        }
        else
        {
            CancelLocalNotification(LocalNotificationManager.eType.k3Days);
        }

        if (m_7DayNoti.m_active &&
            MBGlobal.Instance().SettingData.m_bNotification)
        {
            AddLocalNotification(LocalNotificationManager.eType.k7Days, LocalNotificationManager.eTimeType.kSeconds, m_7DayNoti.m_countdown);
        }
        else
        {
            CancelLocalNotification(LocalNotificationManager.eType.k7Days);
        }
    }

    /// <summary>
    /// For each of the six ranking configs it computes the next matching weekday and time with
    /// random jitter, then schedules a four-week series or cancels it. At the end it may suppress
    /// the second family's first week.
    /// </summary>
    public static void SetRankingPush()
    {
        DateTime nowTime = MBUtil.ToDateTimeFromNow();

        DateTime before = new DateTime();

        DateTime afterTwo = new DateTime();


        // The time is computed even when the config is inactive, and each GetDateTime call adds
        // its own random jitter.
        DateTime tempTime = GetDateTime(m_rankingUpdateBefore.m_dayOfWeek, m_rankingUpdateBefore.m_settimeHour, m_rankingUpdateBefore.m_settimeMinute, m_rankingUpdateBefore.m_rndInterval);
        if (m_rankingUpdateBefore.m_active &&
            MBGlobal.Instance().SettingData.m_bNotification)
        {
            AddLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_before, tempTime);
        }
        else
        {
            CancelLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_before);
        }

        tempTime = GetDateTime(m_rankingUpdateBefore2.m_dayOfWeek, m_rankingUpdateBefore2.m_settimeHour, m_rankingUpdateBefore2.m_settimeMinute, m_rankingUpdateBefore2.m_rndInterval);
        if (m_rankingUpdateBefore2.m_active &&
            MBGlobal.Instance().SettingData.m_bNotification)
        {
            AddLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_before2, tempTime);
        }
        else
        {
            CancelLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_before2);
        }

        if (m_rankingUpdateAfter.Count > 0)
        {
            tempTime = GetDateTime(m_rankingUpdateAfter[0].m_dayOfWeek, m_rankingUpdateAfter[0].m_settimeHour, m_rankingUpdateAfter[0].m_settimeMinute, m_rankingUpdateAfter[0].m_rndInterval);
            // The same weekday and time without jitter, kept for the comparison with the second
            // family at the end.
            before = GetDateTime(m_rankingUpdateAfter[0].m_dayOfWeek, m_rankingUpdateAfter[0].m_settimeHour, m_rankingUpdateAfter[0].m_settimeMinute, 0);

            if (m_rankingUpdateAfter[0].m_active &&
                MBGlobal.Instance().SettingData.m_bNotification)
            {
                AddLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after0, tempTime);
            }
            else
            {
                CancelLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after0);
            }
        }

        if (m_rankingUpdateAfter.Count > 1)
        {
            tempTime = GetDateTime(m_rankingUpdateAfter[1].m_dayOfWeek, m_rankingUpdateAfter[1].m_settimeHour, m_rankingUpdateAfter[1].m_settimeMinute, m_rankingUpdateAfter[1].m_rndInterval);

            if (m_rankingUpdateAfter[1].m_active &&
                MBGlobal.Instance().SettingData.m_bNotification)
            {
                AddLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after1, tempTime);
            }
            else
            {
                CancelLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after1);
            }
        }

        if (m_rankingUpdateAfter2.Count > 0)
        {
            tempTime = GetDateTime(m_rankingUpdateAfter2[0].m_dayOfWeek, m_rankingUpdateAfter2[0].m_settimeHour, m_rankingUpdateAfter2[0].m_settimeMinute, m_rankingUpdateAfter2[0].m_rndInterval);
            // The unjittered next time of the second family's first entry, compared against before
            // below.
            afterTwo = GetDateTime(m_rankingUpdateAfter2[0].m_dayOfWeek, m_rankingUpdateAfter2[0].m_settimeHour, m_rankingUpdateAfter2[0].m_settimeMinute, 0);

            if (m_rankingUpdateAfter2[0].m_active &&
                MBGlobal.Instance().SettingData.m_bNotification)
            {
                AddLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after2_0, tempTime);
            }
            else
            {
                CancelLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after2_0);
            }
        }

        if (m_rankingUpdateAfter2.Count > 1)
        {
            tempTime = GetDateTime(m_rankingUpdateAfter2[1].m_dayOfWeek, m_rankingUpdateAfter2[1].m_settimeHour, m_rankingUpdateAfter2[1].m_settimeMinute, m_rankingUpdateAfter2[1].m_rndInterval);

            if (m_rankingUpdateAfter2[1].m_active &&
                MBGlobal.Instance().SettingData.m_bNotification)
            {
                AddLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after2_1, tempTime);
            }
            else
            {
                CancelLocalNotificationForRank(LocalNotificationManager.eType.kRankingUpdate_after2_1);
            }
        }

        // If the second family's next time falls before the first family's, only the first-week
        // IDs of after2_0 and after2_1 are cancelled; their _w2 to _w4 copies and saved times
        // stay. When the first list is empty, before stays at DateTime's default minimum, so this
        // never triggers.
        if (m_rankingUpdateAfter2.Count > 0 && afterTwo.CompareTo(before) < 0)
        {
            CancelLocalNotification(LocalNotificationManager.eType.kRankingUpdate_after2_0);
            CancelLocalNotification(LocalNotificationManager.eType.kRankingUpdate_after2_1);
        }
    }

    /// <summary>
    /// Replaces all return-event alerts for a player currently on curDay. All eight are first
    /// cancelled and their saved times deleted, then if notifications are on, each later day from 2
    /// to 5 gets its _1 and _2 alert at the configured times plus random seconds.
    /// </summary>
    public static void AddReturnEventLocalNoti(int curDay)
    {
        for (eType type = eType.kReturnEvent2Day_1; type <= eType.kReturnEvent5Day_2; type++)
        {
            CancelLocalNotificationWithSaveData(type);
        }

        if (!MBGlobal.Instance().SettingData.m_bNotification) return;

        for (int i = 2; i <= 5; i++)
        {
            // Days up to and including curDay are skipped. For example, curDay 3 schedules only
            // days 4 and 5.
            if (i <= curDay) continue;

            // Computes the _1 ID by arithmetic on the enum. With curDay 3, day 4 gives 5104
            // (kReturnEvent4Day_1), one day ahead, and day 5 gives 5106, two days ahead.
            LocalNotificationManager.eType type = (LocalNotificationManager.eType)5100 + (i - 2) * 2;

            LocalNotiInfoRubyForAMonth notiInfo = GetValueReturnEvent(type);
            DateTime retainTime = MBUtil.ToDateTimeFromNow();
            retainTime = retainTime.AddDays(i - curDay);

            if (notiInfo != null && notiInfo.m_active)
            {
                retainTime = SetHourMinute(retainTime, notiInfo.m_settimeHour, notiInfo.m_settimeMinute);
                // Random.Range with int arguments excludes the upper bound, so the jitter is from
                // 0 to m_rndInterval - 1 seconds.
                retainTime = retainTime.AddSeconds(UnityEngine.Random.Range(0, notiInfo.m_rndInterval));

                AddLocalNotification(type, retainTime);
            }

            // The odd ID for the same day, for example 5105 for day 4. It reuses retainTime, and
            // SetHourMinute then replaces that time's hour, minute and second with the _2 config's
            // values.
            type = (LocalNotificationManager.eType)5100 + (i - 2) * 2 + 1;
            notiInfo = GetValueReturnEvent(type);

            if (notiInfo != null && notiInfo.m_active)
            {
                retainTime = SetHourMinute(retainTime, notiInfo.m_settimeHour, notiInfo.m_settimeMinute);
                retainTime = retainTime.AddSeconds(UnityEngine.Random.Range(0, notiInfo.m_rndInterval));

                AddLocalNotification(type, retainTime);
            }
        }
    }

    /// <summary>
    /// Maps each of the eight return-event types to its dictionary key, with the day number
    /// followed by "_after" for _1 or "_night" for _2. It returns the stored config, or null when
    /// the key is absent. Only these eight types get a key.
    /// </summary>
    private static LocalNotiInfoRubyForAMonth GetValueReturnEvent(LocalNotificationManager.eType type)
    {
        LocalNotiInfoRubyForAMonth notiInfo = null;

        string key = string.Empty;

        switch (type)
        {
            case eType.kReturnEvent2Day_1:
                key = "2_after";
                break;
            case eType.kReturnEvent2Day_2:
                key = "2_night";
                break;
            case eType.kReturnEvent3Day_1:
                key = "3_after";
                break;
            case eType.kReturnEvent3Day_2:
                key = "3_night";
                break;
            case eType.kReturnEvent4Day_1:
                key = "4_after";
                break;
            case eType.kReturnEvent4Day_2:
                key = "4_night";
                break;
            case eType.kReturnEvent5Day_1:
                key = "5_after";
                break;
            case eType.kReturnEvent5Day_2:
                key = "5_night";
                break;
        }

        if (m_returnEvent.ContainsKey(key))
        {
            return m_returnEvent[key];
        }

        return notiInfo;
    }

    /// <summary>
    /// Cancels only that day's _2 pending alert, computed as 5100 + (curDay - 2) * 2 + 1. For
    /// example, curDay 4 gives 5105. Saved data is kept, and the formula matches real members only
    /// for curDay 2 to 5.
    /// </summary>
    public static void CancelReturnEventNight(int curDay)
    {
        eType type = (LocalNotificationManager.eType)(5100 + (curDay - 2) * 2 + 1);
        CancelLocalNotification(type);
    }

    /// <summary>
    /// Finds the next local occurrence of the given weekday and time, adds random seconds, and
    /// returns the result in UTC.
    /// </summary>
    private static DateTime GetDateTime(DayOfWeek day, double hour, double minute, int rndInterval)
    {
        DateTime retain = MBUtil.ToDateTimeFromNow().ToLocalTime();
        DayOfWeek init = retain.DayOfWeek;

        // Days ahead to the target weekday, wrapped into 0 to 6. For example, from Friday (5) to
        // Monday (1) gives -4, and adding 7 makes it 3 days ahead.
        double dayLength = (int)day - (int)init;

        if (0 == dayLength)
        {
        }
        else if (0 < dayLength)
        {
            retain = retain.AddDays(dayLength);
        }
        else
        {
            dayLength += 7;
            retain = retain.AddDays(dayLength);
        }

        retain = SetHourMinute(retain, hour, minute);

        DateTime now = MBUtil.ToDateTimeFromNow();

        // The same weekday whose time has already passed today moves to next week, so the result
        // is always after now before jitter is added.
        if (retain < now)
        {
            retain = retain.AddDays(7);
        }

        retain = retain.AddSeconds(UnityEngine.Random.Range(0, rndInterval));

        return retain.ToUniversalTime();
    }

    /// <summary>
    /// Sets the local hour and minute and zeroes the seconds, keeping the date, and returns the
    /// result in UTC. For example, local 14:37:22 with hour 21 and minute 5 becomes 21:37:22, then
    /// 21:05:22, then 21:05:00.
    /// </summary>
    private static DateTime SetHourMinute(DateTime time, double hour, double minute)
    {
        DateTime retain = time.ToLocalTime();

        retain = retain.AddHours(hour - retain.Hour);
        retain = retain.AddMinutes(minute - retain.Minute);
        retain = retain.AddSeconds(-retain.Second);

        time = retain.ToUniversalTime();

        return time;
    }
}
