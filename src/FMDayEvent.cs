/*
 * Keeps a process-wide list of day events sent by the server, each with a type code, a value, an
 * availability flag and start and end times in Unix-epoch seconds. It answers which events and
 * shop sales are active at the moment. Callers build an FMDayEvent from raw server fields and
 * register it through AddDayEvent, which keeps at most one entry per type. The static lookups scan
 * that list and rely on IsAvaible, which combines the flag with the current local time, so an
 * event can become active or inactive without being re-added. Shop checks use a shop item id
 * derived once in the constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FMDayEvent
{
	// 서버에서 내려주는 이벤트 타입들!!
	public enum DAY_EVENT_TYPE
	{
		/// <summary>
		/// The numbers match the server's type field. The constructor casts any int, so a code not
		/// listed here still creates an event, but none of the named checks below look for it.
		/// </summary>
		EVENT_KON		= 01,	// 일일 콘 충전
		EVENT_EXP		= 02,	// 일일 경혐치 충전
		EVENT_TICKET	= 03,	// 일일 티켓 충전
		EVENT_FRI		= 04,	// 일일 우정치 충전

		EVENT_CON2000_ITEMID_10001 = 05,		// 콘2000
		EVENT_CON10000_ITEMID_10002 = 06,		// 콘10000
		EVENT_CON20000_ITEMID_10003 = 07,		// 콘20000
		EVENT_CON60000_ITEMID_10004 = 08,		// 콘60000
		EVENT_CON10000_ITEMID_10005 = 09,		// 월간콘
		EVENT_RUBY50_ITEMID_20001 = 10,		// 루비50
		EVENT_RUBY100_ITEMID_20002 = 11,		// 루비100
		EVENT_RUBY200_ITEMID_20003 = 12,		// 루비200
		EVENT_RUBY500_ITEMID_20004 = 13,		// 루비500
		EVENT_RUBY1000_ITEMID_20005 = 14,		// 루비1000
		EVENT_RUBY10_ITEMID_20006	= 15,		// 데이루비

		EVENT_KON_SOLOPLAY_2		= 16,	// 2인플레이 마리이상 이벤트 콘
		EVENT_KON_SOLOPLAY_3		= 17,	// 3인플레이 마리이상 이벤트 콘
		EVENT_KON_TEAMPLAY_4		= 18,	// 4인플레이 마리이상 이벤트 콘
		EVENT_KON_TEAMPLAY_COUPLE	= 19,	// 커플플레이 마리이상 이벤트 콘

		EVENT_EXP_SOLOPLAY_2		= 20,	// 2인플레이 마리이상 이벤트 경혐치
		EVENT_EXP_SOLOPLAY_3		= 21,	// 3인플레이 마리이상 이벤트 경혐치
		EVENT_EXP_TEAMPLAY_4		= 22,	// 4인플레이 마리이상 이벤트 경혐치
		EVENT_EXP_TEAMPLAY_COUPLE	= 23,	// 커플플레이 마리이상 이벤트 경혐치

		EVENT_CR_PACK_60001			= 24,	// 콘 우정일자 패키지
		EVENT_CR_PACK_60101			= 25,	// 루비 우정일자 패키지

		EVENT_BD_PACK_70001			= 26,	// 콘 건물 패키지
		EVENT_BD_PACK_70101			= 27,	// 루비 건물 패키지

		EVENT_FRIENDS_LVUP_C		= 28,	// 일반강화 
		EVENT_FRIENDS_LVUP_B		= 29,	// 특별강화  
		EVENT_FRIENDS_LVUP_A		= 30,	// 찬스강화(코코)
		EVENT_FRIENDS_LVUP_A_P		= 31,	// 찬스강화(라바)
		EVENT_FRIENDS_LVUP_S		= 32,	// 하이퍼찬스강화(코코)
		EVENT_FRIENDS_LVUP_S_P		= 33,	// 하이퍼찬스강화(라바)

		EVENT_KON_SPEED_SOLOPLAY_2		= 34,	// 2인플레이 마리이상 이벤트(스피드전 콘)
		EVENT_KON_SPEED_SOLOPLAY_3		= 35,	// 3인플레이 마리이상 이벤트(스피드전 콘)
		EVENT_KON_SPEED_TEAMPLAY_4		= 36,	// 4인플레이 마리이상 이벤트(스피드전 콘)
		EVENT_KON_SPEED_TEAMPLAY_COUPLE	= 37,	// 커플플레이 마리이상 이벤트(스피드전 콘)

		EVENT_EXP_SPEED_SOLOPLAY_2		= 38,	// 2인플레이 마리이상 이벤트(스피드전 경험치)
		EVENT_EXP_SPEED_SOLOPLAY_3		= 39,	// 3인플레이 마리이상 이벤트(스피드전 경험치)
		EVENT_EXP_SPEED_TEAMPLAY_4		= 40,	// 4인플레이 마리이상 이벤트(스피드전 경험치)
		EVENT_EXP_SPEED_TEAMPLAY_COUPLE = 41,	// 커플플레이 마리이상 이벤트(스피드전 경험치)

		EVENT_SALE_SKILL_BOX_PACK_14002	= 42,	// 노말 스킬 박스 패키지
		EVENT_SALE_SKILL_BOX_PACK_14003	= 43,	// 프리미엄 스킬 박스 패키지

		EVENT_BD_PACK_70102 = 81,				// 건물 한정 패키지 콘
	}

	private int m_id;
	/// <summary>
	/// Shared by all instances and filled only by AddDayEvent. Lookups return the first match,
	/// which is the only entry for its type because AddDayEvent replaces duplicates.
	/// </summary>
	private static List<FMDayEvent> m_dayEvents = new List<FMDayEvent>();
	private DAY_EVENT_TYPE m_unit_type;
	private int m_value;
	private bool m_is_avaible;
	/// <summary>
	/// Unix-epoch seconds, converted by GetDateTime only when availability is checked.
	/// </summary>
	private double m_start_date;
	private double m_end_date;
	/// <summary>
	/// Zero unless the type maps to a shop item. For example, type 7 gives 10003 and type 24 gives
	/// 60001.
	/// </summary>
	private int m_nShopItemId;
	/// <summary>
	/// Return value of IsAvaibleShopEvent, telling which currency's sale events are active.
	/// </summary>
	public enum FM_ShopEventType
	{
		Con,
		Ruby,
		Both,
		None,
	};

	public FMDayEvent(int id, int type, int value, bool isAvaible, double startDate, double EndDate)
	{
		m_id = id;
		m_unit_type = (DAY_EVENT_TYPE)type;
		m_value = value;
		m_is_avaible = isAvaible;
		m_start_date = startDate;
		m_end_date = EndDate;
		m_nShopItemId = 0;
		// Codes 5 to 15 map one to one to shop items 10001–10005 and 20001–20006.
		if (type >= 5 && type <= 15)
		{
			switch (m_unit_type)
			{
				case DAY_EVENT_TYPE.EVENT_CON2000_ITEMID_10001: m_nShopItemId = 10001; break;
				case DAY_EVENT_TYPE.EVENT_CON10000_ITEMID_10002: m_nShopItemId = 10002; break;
				case DAY_EVENT_TYPE.EVENT_CON20000_ITEMID_10003: m_nShopItemId = 10003; break;
				case DAY_EVENT_TYPE.EVENT_CON60000_ITEMID_10004: m_nShopItemId = 10004; break;
				case DAY_EVENT_TYPE.EVENT_CON10000_ITEMID_10005: m_nShopItemId = 10005; break;
				case DAY_EVENT_TYPE.EVENT_RUBY50_ITEMID_20001: m_nShopItemId = 20001; break;
				case DAY_EVENT_TYPE.EVENT_RUBY100_ITEMID_20002: m_nShopItemId = 20002; break;
				case DAY_EVENT_TYPE.EVENT_RUBY200_ITEMID_20003: m_nShopItemId = 20003; break;
				case DAY_EVENT_TYPE.EVENT_RUBY500_ITEMID_20004: m_nShopItemId = 20004; break;
				case DAY_EVENT_TYPE.EVENT_RUBY1000_ITEMID_20005: m_nShopItemId = 20005; break;
				case DAY_EVENT_TYPE.EVENT_RUBY10_ITEMID_20006: m_nShopItemId = 20006; break;
			}
		}
		
		// Package and skill box codes are mapped on their own, outside the 5–15 range. Codes such
		// as 1–4 or 16–23 keep shop id 0.
		switch (m_unit_type)
		{
			case DAY_EVENT_TYPE.EVENT_CR_PACK_60001:						m_nShopItemId = 60001;			break;		// 콘 우정일자 패키지
			case DAY_EVENT_TYPE.EVENT_CR_PACK_60101:						m_nShopItemId = 60101;			break;		// 루비 우정일자 패키지
			case DAY_EVENT_TYPE.EVENT_BD_PACK_70001:						m_nShopItemId = 70001;			break;		// 콘 건물 패키지
			case DAY_EVENT_TYPE.EVENT_BD_PACK_70101:						m_nShopItemId = 70101;			break;		// 루비 건물 패키지
			case DAY_EVENT_TYPE.EVENT_SALE_SKILL_BOX_PACK_14002:			m_nShopItemId = 14002;			break;		// 일반 스킬 박스 패키지
			case DAY_EVENT_TYPE.EVENT_SALE_SKILL_BOX_PACK_14003:			m_nShopItemId = 14003;			break;		// 프리미엄 스킬 박스 패키지
			case DAY_EVENT_TYPE.EVENT_BD_PACK_70102:						m_nShopItemId = 70102;			break;		// 건물 한정판 패키지
		}
	}

	public int Value
	{
		get { return m_value; }
	}

	public static FMDayEvent GetDayEvent(DAY_EVENT_TYPE type)
	{
		for (int i = 0; i < m_dayEvents.Count; ++i)
		{
			if (m_dayEvents[i].m_unit_type == type)
			{
				return m_dayEvents[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Events without a shop item carry id 0, so a lookup for 0 returns the first such event rather
	/// than null.
	/// </summary>
	public static FMDayEvent GetDayEventByShopId(int _ShopId)
	{
		for (int i = 0; i < m_dayEvents.Count; ++i)
		{
			if (m_dayEvents[i].m_nShopItemId == _ShopId)
			{
				return m_dayEvents[i];
			}
		}

		return null;
	}
	
	/// <summary>
	/// Only currently available events count: ids 10001–10005 mark a Con sale and 20001–20006 a
	/// ruby sale. An active 20003 alone yields Ruby, adding an active 10001 yields Both, and no
	/// active ones yield None.
	/// </summary>
	public static FM_ShopEventType IsAvaibleShopEvent()
	{
		bool isAvaibleCon = false;
		bool isAvaibleRuby = false;
		FM_ShopEventType type = FM_ShopEventType.None;

		for (int i = 0; i < m_dayEvents.Count; ++i)
		{
			if (m_dayEvents[i].IsAvaible() == false)
				continue;

			if(m_dayEvents[i].m_nShopItemId > 10000 && m_dayEvents[i].m_nShopItemId < 10006 )
				isAvaibleCon = true;
			if(m_dayEvents[i].m_nShopItemId > 20000 && m_dayEvents[i].m_nShopItemId < 20007 )
				isAvaibleRuby = true;
		}

		if (isAvaibleCon && isAvaibleRuby)
			type = FM_ShopEventType.Both;
		else if (isAvaibleCon == false && isAvaibleRuby == false)
			type = FM_ShopEventType.None;
		else if (isAvaibleCon == true)
			type = FM_ShopEventType.Con;
		else
			type = FM_ShopEventType.Ruby;

		return type;
	}

	/// <summary>
	/// This and each following shop check look up one fixed package type. The result is true only
	/// if that event exists and IsAvaible passes, so a missing event counts as unavailable.
	/// </summary>
	public static bool isAvalibleNormalCharShop() 
	{
		FMDayEvent myevent = GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_CR_PACK_60001);
		if( myevent != null )
		{
			if( myevent.IsAvaible() )
				return true;
		}
		return false;
	}

	public static bool isAvaliblePrimiumCharShop() 
	{
		FMDayEvent myevent = GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_CR_PACK_60101);
		if( myevent != null )
		{
			if( myevent.IsAvaible() )
				return true;
		}
		return false;
	}

	public static bool isAvalibleNormalBuildingShop() 
	{
		FMDayEvent myevent = GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_BD_PACK_70001);
		if( myevent != null )
		{
			if( myevent.IsAvaible() )
				return true;
		}
		return false;
	}

	public static bool isAvaliblePrimiumBuildingShop() 
	{
		FMDayEvent myevent = GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_BD_PACK_70101);
		if( myevent != null )
		{
			if( myevent.IsAvaible() )
				return true;
		}
		return false;
	}

	public static bool isAvalibleLuxuryBuildingShop()
	{
		FMDayEvent myevent = GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_BD_PACK_70102);
		if (myevent != null)
		{
			if (myevent.IsAvaible())
				return true;
		}
		return false;
	}

	public static bool isAvalibleNormalSkillShop() 
	{
		FMDayEvent myevent = GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_SALE_SKILL_BOX_PACK_14002);
		if( myevent != null )
		{
			if( myevent.IsAvaible() )
				return true;
		}
		return false;
	}

	public static bool isAvaliblePrimiumSkillShop() 
	{
		FMDayEvent myevent = GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_SALE_SKILL_BOX_PACK_14003);
		if( myevent != null )
		{
			if( myevent.IsAvaible() )
				return true;
		}
		return false;
	}

	/// <summary>
	/// True if any of the eight Con bonus types, normal or speed, is registered and available. The
	/// break in the first loop does not skip the second loop, which still runs.
	/// </summary>
	public static bool IsAvalibleConEvent()
	{
		bool isAvaible = false;

		// Each loop checks four consecutive codes from the named start: here 16–19, then 34–37.
		for(int i = (int)DAY_EVENT_TYPE.EVENT_KON_SOLOPLAY_2; i < (int)DAY_EVENT_TYPE.EVENT_KON_SOLOPLAY_2+4; ++i)
		{
			FMDayEvent myevent = GetDayEvent((FMDayEvent.DAY_EVENT_TYPE)i);
			if( myevent != null )
			{
				if( myevent.IsAvaible() )
				{
					isAvaible = true;
					break;
				}
			}
		}

		for(int i = (int)DAY_EVENT_TYPE.EVENT_KON_SPEED_SOLOPLAY_2; i < (int)DAY_EVENT_TYPE.EVENT_KON_SPEED_SOLOPLAY_2+4; ++i)
		{
			FMDayEvent myevent = GetDayEvent((FMDayEvent.DAY_EVENT_TYPE)i);
			if( myevent != null )
			{
				if( myevent.IsAvaible() )
				{
					isAvaible = true;
					break;
				}
			}
		}


		return isAvaible;
	}

	public static bool  IsAvalibleExpEvent()
	{
		bool isAvaible = false;
		
		// Checks codes 20–23, then 38–41. All are scanned without stopping early, which gives the
		// same result as breaking on the first hit.
		for(int i = (int)DAY_EVENT_TYPE.EVENT_EXP_SOLOPLAY_2; i < (int)DAY_EVENT_TYPE.EVENT_EXP_SOLOPLAY_2+4; ++i)
		{
			FMDayEvent myevent = GetDayEvent((FMDayEvent.DAY_EVENT_TYPE)i);
			if( myevent != null )
			{
				if( myevent.IsAvaible() )
					isAvaible = true;
			}	
		}

		for(int i = (int)DAY_EVENT_TYPE.EVENT_EXP_SPEED_SOLOPLAY_2; i < (int)DAY_EVENT_TYPE.EVENT_EXP_SPEED_SOLOPLAY_2+4; ++i)
		{
			FMDayEvent myevent = GetDayEvent((FMDayEvent.DAY_EVENT_TYPE)i);
			if( myevent != null )
			{
				if( myevent.IsAvaible() )
					isAvaible = true;
			}
		}

		return isAvaible;
	}

	/// <summary>
	/// Replaces any existing event of the same type instead of adding a second one, so re-sent
	/// server data updates the entry. The new event goes to the end of the list.
	/// </summary>
	public static void AddDayEvent(FMDayEvent dayEvent)
	{
		FMDayEvent myEvent = GetDayEvent(dayEvent.m_unit_type);
		if (myEvent != null)
		{
			FMDayEvent.m_dayEvents.Remove(myEvent);
		}

		FMDayEvent.m_dayEvents.Add(dayEvent);
	}

	public bool IsAvaible()
	{
		// Active when the flag is set and start <= now < end. The start instant counts as active
		// and the end instant does not, and both sides are compared in local time.
		if(m_is_avaible && GetDateTime(m_start_date) <= System.DateTime.Now && GetDateTime(m_end_date) > System.DateTime.Now)
			return true;
		return false;
	}

	public static DateTime GetDateTime(double timestamp)
	{
		// The epoch DateTime has an unspecified kind, which ToLocalTime treats as UTC. Timestamp 0
		// therefore becomes the epoch in the device's local zone, which matches DateTime.Now in
		// IsAvaible.
		return new DateTime(1970, 1, 1, 0,0,0,0).AddSeconds(timestamp).ToLocalTime();
	}
	
	//일루 업 이벤트.
	public static bool IsAvalibleFriendsLvUpEvent()
	{
		// Any currently available event with a code from 28 to 33 makes this true; the enum
		// comparison uses the underlying numbers.
		for (int i = 0; i < m_dayEvents.Count; ++i)
		{
			if (m_dayEvents[i].IsAvaible() == false)
				continue;
			
			if (m_dayEvents[i].m_unit_type >= DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_C 
				&& m_dayEvents[i].m_unit_type <= DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_S_P)
			{
				return true;
			}
		}
		return false;
	}

}
