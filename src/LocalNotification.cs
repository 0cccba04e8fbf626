using UnityEngine;
using System;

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
