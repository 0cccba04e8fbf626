using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 인게임 유저 데이터 들과 게임의 현재 상황 저장
/// </summary>
public class MBInGameUserData
{
	static MBInGameUserData _instance = null;
	/// <summary>
	/// Only the ten event types seeded in AddEvent are keys at first.
	/// </summary>
	private Dictionary<MB_EVENT_TYPE, int> m_eventDict;

	private bool m_bShortRoulette = false;


	public MBInGameUserData()
	{
		m_eventDict = new Dictionary<MB_EVENT_TYPE, int>();
		// AddEvent must run only once, because Dictionary.Add throws on a duplicate key.
		AddEvent();
	}

	/// <summary>
	/// 각 Event별 Call 횟수를 Setting 한다.
	/// </summary>
	public void AddEvent()
	{
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_GOLD, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_EXP, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_FASTIVAL, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_CHARATERBONUS, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_COMBO, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_BUILDINGSKILL, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_CHARANDDICESKILL, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_GOLDKEY, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_AIRPLANEPRICE, 0);
		m_eventDict.Add(MB_EVENT_TYPE.MB_EVENT_PUZZLE, 0);
	}


	/// <summary>
	/// 해당 Event type에 대한 Call 횟수를 반환한다.
	/// </summary>
	/// <param name="eType">Event type</param>
	/// <returns>해당 Event의 Call 횟수</returns>
	public int GetEventValue(MB_EVENT_TYPE eType)
	{
		// A type that was never added or set throws KeyNotFoundException. SetEventValue adds it
		// instead.
		return m_eventDict[eType];
	}


	/// <summary>
	/// 해당 Event type에 대한 Call 횟수를 Setting한다.
	/// </summary>
	/// <param name="eType">Event type</param>
	/// <param name="nValue">Call한 횟수</param>
	public void SetEventValue(MB_EVENT_TYPE eType, int nValue)
	{
		m_eventDict[eType] = nValue;
	}

	// 인스턴스 생성
	public static MBInGameUserData Instance()
	{
		// Created on first use and kept for the rest of the process.
		if( _instance == null ) {
			_instance = new MBInGameUserData();
		}

		return _instance;
	}

	/// <summary>
	/// 숏 플랜 룰렛 
	/// </summary>
	public bool bShortRoulette
	{
		get { return m_bShortRoulette; }
		set { m_bShortRoulette = value; }
	}
}
