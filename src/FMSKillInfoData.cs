/*
 * Keeps two in-memory tables for skills: activation counts keyed by land and item, and disable
 * records keyed by chessman order and land. Instance() creates the shared object on first use.
 * Each Init method must run before its Add method, because Add uses the list directly; Init also
 * empties an existing list, so new records replace the old set.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMSKillInfoData : Singleton<FMSKillInfoData>
{
	public class FMMySkillActiveInfo
	{
		public int m_nLandId;
		public int m_nItemId;
		public int m_nActiveCnt;
	}

	public class FMSkillDisableInfo
	{
		public MB_CHESSMAN m_eOrder;
		public int m_nLandId;
		public int m_nItemId;
		public int m_nRemainTurn;
		public int m_nReason;
	}

	static FMSKillInfoData _instance	= null;

	public List<FMMySkillActiveInfo> m_listMySkillActiveInfo;
	public List<FMSkillDisableInfo>	m_listSkillDisableInfo;

	private FMSKillInfoData ()
	{

	}

	public static FMSKillInfoData Instance ()
	{
		if (_instance == null) {
			_instance = new FMSKillInfoData ();
		}
		return _instance;
	}

	public void InitMySKillActiveInfo()
	{
		if (m_listMySkillActiveInfo == null)
			m_listMySkillActiveInfo = new List<FMMySkillActiveInfo> ();
		else
			m_listMySkillActiveInfo.Clear ();
	}

	/// <summary>
	/// Duplicates are not merged; lookups see only the earliest record for a land and item pair.
	/// </summary>
	public void AddMySKillActiveInfo(int _nLandId, int _nItemId, int _nActiveCnt)
	{
		FMMySkillActiveInfo info = new FMMySkillActiveInfo ();
		info.m_nLandId = _nLandId;
		info.m_nItemId = _nItemId;
		info.m_nActiveCnt = _nActiveCnt;
		m_listMySkillActiveInfo.Add (info);
	}

	/// <summary>
	/// With no list, an empty list or no match, the result is 1; with records (3,7,2) and (3,7,5),
	/// land 3 and item 7 give 2.
	/// </summary>
	public int GetMySkillActiveCnt(int _nLandId, int _nItemId)
	{
		if (m_listMySkillActiveInfo == null || m_listMySkillActiveInfo.Count == 0)
			return 1;
		int val_answer = 1;
		for (int i = 0; i < m_listMySkillActiveInfo.Count; i ++) {
			if (m_listMySkillActiveInfo [i].m_nLandId == _nLandId && m_listMySkillActiveInfo [i].m_nItemId == _nItemId) {
				val_answer = m_listMySkillActiveInfo [i].m_nActiveCnt;
				break;
			}
		}
		return val_answer;
	}

	public void InitDisSKillInfo()
	{
		if (m_listSkillDisableInfo == null)
			m_listSkillDisableInfo = new List<FMSkillDisableInfo> ();
		else
			m_listSkillDisableInfo.Clear ();
	}

	public void AddDisSkillInfo(MB_CHESSMAN _eOrder, int _nLandId, int _nItemId, int _nRemainturn, int _nReason)
	{
		FMSkillDisableInfo info = new FMSkillDisableInfo ();
		info.m_eOrder 		= _eOrder;
		info.m_nLandId 		= _nLandId;
		info.m_nItemId 		= _nItemId;
		info.m_nRemainTurn 	= _nRemainturn;
		info.m_nReason 		= _nReason;

		m_listSkillDisableInfo.Add (info);
	}

	/// <summary>
	/// Returns null only if the table was never initialised; otherwise a new list, possibly empty,
	/// with every record matching both order and land.
	/// </summary>
	public List<FMSkillDisableInfo> GetDisSKillInfobyLandId(int _landid, MB_CHESSMAN _eOrder)
	{
		List<FMSkillDisableInfo> lisRet = new List<FMSkillDisableInfo> ();

		if (m_listSkillDisableInfo == null)
			return null;

		for (int i = 0; i < m_listSkillDisableInfo.Count; i ++) {
			if (m_listSkillDisableInfo [i].m_eOrder == _eOrder && m_listSkillDisableInfo [i].m_nLandId == _landid)
				lisRet.Add (m_listSkillDisableInfo [i]);
		}

		return lisRet;
	}
}
