/*
 * Represents one owned character: inventory id, definition id, experience, nation, deck, allies
 * and a per-slot stat list. Data arrives from server JSON or by copying another instance. Setting
 * m_nExp re-derives m_nLevel through the definition's level table, which GetCharacterData looks up
 * by m_nId and caches in m_objChar. Stat slots are filled from the JSON skillN keys, from the
 * definition's per-level table, or from the shared rows in MBCharacterData.s_listSkillType matched
 * by type, grade and zero-based index. Static helpers compute expected synthesis experience and
 * material prices, and a shared TimeRecord tracks the "new" tag per inventory id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

//캐릭터 개개인 정보

public class MBInfoCharacterData
{
	/// <summary>
	/// Stays -1 until a constructor or SetData assigns the definition id that GetCharacterData
	/// looks up.
	/// </summary>
	public int m_nId = -1;
	public int m_nLevel;

	public int m_nNationStat;
	public long m_i64InvenId;
	public MB_NATION m_eNation;
	public int m_nReset = 0;
	public int m_isLockMaterial;
	public int m_nDeck = 0;
	public int MaterialType;
	public int MaterialMultiply;
	public TimeSpan MultiplyExposedTime;
	public int CurAdventureIndex;
	public int RecommendCount;

	public bool IsUsedAdventure;
	public bool IsEquipDuplicate;
	public bool IsSaleSelect;

	/// <summary>
	/// Stays null until SetData(JSONNode) creates it; the id and copy constructors never set it.
	/// </summary>
	public List<int> m_listAlly = null;
	public List<int> m_listStat = new List<int>();
	public List<int> UsedAdventureIndexList = new List<int>();

	/// <summary>
	/// Backing field; assign through m_nExp so that m_nLevel is recomputed.
	/// </summary>
	private int _nExp = 0;

	public MBCharacterData m_objChar;

	#region EVENT QUEUE RESULT
	public bool tagEventQueueLevelUp = false;
	public bool tagEventQueueGetExp = false;
	#endregion
  
	public MBInfoCharacterData() { }
	/// <summary>
	/// Exp stays 0, and stats come from level 0 of the definition's table.
	/// </summary>
	public MBInfoCharacterData( int dataId)
	{
		m_nId = dataId;
		SetStatByLevelTable(0);
	}

	public MBInfoCharacterData( JSONNode jsonData)
	{
		SetData(jsonData);
	}

	public MBInfoCharacterData( MBInfoCharacterData toCopy)
	{
		SetData(toCopy);
	}

	/// <summary>
	/// Created lazily by RecordClear or CheckTagsTime. The isNewTag setter uses it without a null
	/// check, so one of those must run before the tag is set.
	/// </summary>
	static TimeRecord _TimeRecordNewTag = null;
	public static void RecordClear()
	{
		if (_TimeRecordNewTag == null)
			_TimeRecordNewTag = new TimeRecord("charNewTagRecord,dat", 12 * 60 * 60);

		// Resets each character's flag field directly rather than through the setter, so no
		// per-entry Remove calls follow the Clear.
		_TimeRecordNewTag.Clear();
		foreach (var _charData in MBUserInfo.Instance.listCharacter)
			_charData._isNewTag = false;
	}

	bool _isNewTag = false;
	public bool isNewTag
	{
		set {
			_isNewTag = value;
			if (value) _TimeRecordNewTag.Record(this.m_i64InvenId.ToString(), MBUserInfo.Instance.loginTime);
			else _TimeRecordNewTag.Remove(this.m_i64InvenId);
		}
		get { 
			return _isNewTag; 
		}
	}

	public void CheckTagsTime()
	{
		if (_TimeRecordNewTag == null)
			_TimeRecordNewTag = new TimeRecord("charNewTagRecord,dat", 12 * 60 * 60);

		// The flag is true only while the record still holds an entry for this inventory id.
		_isNewTag = _TimeRecordNewTag.HasRecord(this.m_i64InvenId);
	}

	public int m_nExp
	{
		get
		{
			return _nExp;
		}
		set
		{
			// Exp is stored first. Level falls back to 0 when the definition or its level table is
			// missing; otherwise it is whatever GetLevel returns for the new total.
			_nExp = value;
			if (GetCharacterData() == null)
			{
				m_nLevel = 0;
				return;
			}

			if (GetCharacterData().GetLVData() == null)
			{
				m_nLevel = 0;
				return;
			}

			if (GetCharacterData().GetLVData().GetLevel(m_nExp) == 0)
			{
				m_nLevel = 0;
			}
			else
			{
				m_nLevel = GetCharacterData().GetLVData().GetLevel(m_nExp);
			}
		}
	}
	/// <summary>
	/// 최대 레벨 도달 여부
	/// </summary>
	public bool IsLevelMax
	{
		// Levels are zero-based and top out at m_nMaxLV - 1; for example, m_nMaxLV 30 makes 29 the
		// maximum.
		get { return m_nLevel >= (GetCharacterData().m_nMaxLV - 1); }
	}

	/// <summary>
	/// 최대 레벨
	/// </summary>
	public int maxLevel
	{
		get { return (GetCharacterData().m_nMaxLV - 1); }
	}

	/// <summary>
	/// The preview gets only id, stats and nation. Its exp stays 0, so its own m_nLevel reads 0,
	/// and the predicted level shows only through its stats.
	/// </summary>
	public MBInfoCharacterData CreateExpectCharacter(int addExp)
	{
		MBInfoCharacterData newData = null;
	  
		int getNextLevel = GetCharacterData().GetLVData().GetLevel(m_nExp + addExp);

		newData = new MBInfoCharacterData(m_nId);
		newData.SetStatByLevelTable(getNextLevel);
	  
		newData.m_eNation = m_eNation;

		return newData;
	}
	  
	public void SetStatByLevelTable(int lv)
	{
		m_listStat.Clear();

		MBCharacterData charData = GetCharacterData();
		// With no definition, the list is left empty.
		if (charData == null)
		{
			Debug.Log5("SetStatByLevelTable: Character Data Null.");
			return;
		}

		 
		// Clamps to the top level; for example, lv 35 with m_nMaxLV 30 becomes 29.
		if (lv >= charData.m_nMaxLV)
			lv = charData.m_nMaxLV - 1;

		Debug.Log5("############### Level:"+lv+" MaxLv:"+charData.m_nMaxLV+" DataCount:"+ charData.m_listStat.Count);

		// Always adds TotalCharSkillCnt entries, using 0 where the table lacks that level row or
		// column.
		for (int j = 0, count = MBGlobal.Instance().TotalCharSkillCnt; j < count; j++)
		{
			if (lv < charData.m_listStat.Count && j < charData.m_listStat[lv].Count)
				m_listStat.Add(charData.m_listStat[lv][j]);
			else
				m_listStat.Add(0);
		}

	}

	public void SetData( JSONNode jsonData)
	{
		if( jsonData == null)
			return;

		m_i64InvenId = Convert.ToInt64(jsonData["mycharacter_id"]);
		m_nId  = jsonData["character_id"].AsInt;
		// The cache is dropped before m_nExp is assigned, so the level is derived from the new
		// id's definition.
		m_objChar = null;

		m_nExp = jsonData["exp"].AsInt;

		m_eNation = (MB_NATION)jsonData["nation"].AsInt;
		m_nNationStat = jsonData["nation_exp"].AsInt;
		m_nReset = jsonData["reset"].AsInt;
		m_nDeck = jsonData["deck"].AsInt;

		// The list is reused across calls and cleared, not replaced.
		if (m_listAlly == null) m_listAlly = new List<int>();
		m_listAlly.Clear();
		if (jsonData["ally"] != null)
		{
			JSONArray list = jsonData["ally"].AsArray;
			for (int j = 0; j < list.Count; j++)
				m_listAlly.Add( list[j].AsInt);
		}
		m_isLockMaterial    = jsonData["is_lock_material"].AsInt;
			
		m_listStat.Clear();
		// Keys skill1..skillN fill slots 0..N-1, and an absent key gives 0.
		for (int j=0 , count = MBGlobal.Instance().TotalCharSkillCnt; j<count; j++)
		{
			if (jsonData["skill"+(j+1).ToString()] != null)
				m_listStat.Add(jsonData["skill"+(j+1).ToString()].AsInt);
			else
				m_listStat.Add(0);
		}

		MaterialType         = jsonData["is_material"].AsInt;
		MaterialMultiply     = jsonData["lvup_buff_constant"].AsInt;
		// Remaining seconds of the level-up buff; GetMultiply reads it.
		MultiplyExposedTime  = TimeSpan.FromSeconds(jsonData["lvup_buff_remain_stmp"].AsDouble);
	}

	/// <summary>
	/// If GetCharById returns null, the lookup is retried on every call.
	/// </summary>
	public MBCharacterData GetCharacterData()
	{
		if( m_objChar == null)
			m_objChar = MBCharacterData.GetCharById( m_nId);
		return m_objChar;
	}

	public void SetData( MBInfoCharacterData toCopy)
	{
		if( toCopy == null)
			return;

		this.m_i64InvenId   = toCopy.m_i64InvenId;
		this.m_nId          = toCopy.m_nId;

		// Assigned through the property so the level is recomputed. The copy covers only these
		// fields, stats and nation; deck, reset, allies and material fields keep their current
		// values.
		this.m_nExp         = toCopy.m_nExp;
		this.m_nNationStat  = toCopy.m_nNationStat;
		this.m_isLockMaterial= toCopy.m_isLockMaterial;

		this.m_listStat.Clear();
		for (int j=0 ; j<toCopy.m_listStat.Count ; j++)
			this.m_listStat.Add( toCopy.m_listStat[j]);

		this.m_eNation = toCopy.m_eNation;
	}

	/// <summary>
	/// Fills 21 slots from s_listSkillType rows whose type and grade match and whose zero-based
	/// index equals the slot. The level is clamped to maxLevel, and the first row long enough wins.
	/// For example, nLevel 50 with maxLevel 29 reads skill_data[29], and slots with no match stay
	/// 0.
	/// </summary>
	public void SetSkillData( int nLevel , int nGrade , int nType)
	{
		int nSetLevel = nLevel;
		if( maxLevel <= nLevel)
			nSetLevel = maxLevel;

		m_listStat.Clear();
		for (int i = 0; i < 21; i++)
			m_listStat.Add(0);

		for (int i = 0; i < m_listStat.Count; i++)
		{
			for (int j = 0; j < MBCharacterData.s_listSkillType.Count; j++)
			{
                MBCharacterSkillType _skillType = MBCharacterData.s_listSkillType[j];

				if( _skillType.skill_idx - 1 != i)   // 스킬 idx가 0번 부터 시작... 
					continue;
				
				if( _skillType.skill_type != nType)
					continue;

				if( _skillType.grade != nGrade)
					continue;
					
                // A row too short for the level is skipped, and the search continues with later
                // rows.
                if (_skillType.skill_data.Count > nSetLevel)
				{
                    m_listStat[i] = _skillType.skill_data[nSetLevel];
					break;
				}
			}
		}
	}

	/// <summary>
	/// The enum's integer value is the slot index. Out-of-range enums or short lists yield 0.
	/// </summary>
	public int GetStat( MB_CHARACTER_STAT eStat)
	{
		if( eStat <= MB_CHARACTER_STAT.NULL || eStat >= MB_CHARACTER_STAT.MAX)
			return 0;

		if( m_listStat == null || ( int)eStat >= m_listStat.Count)
			return 0;

		return m_listStat[(int)eStat];
	}

	/// <summary>
	/// Uses the same matching as SetSkillData, but with the character's own type and grade, and
	/// reads the value at maxLevel from the first long-enough row.
	/// </summary>
	public int GetMaxStat( MB_CHARACTER_STAT eStat)
	{
		if( eStat <= MB_CHARACTER_STAT.NULL || eStat >= MB_CHARACTER_STAT.MAX)
		{
			Debug.LogError( "### MaxStat Error. "+ eStat.ToString());
			return 0;
		}

		for (int j = 0; j < MBCharacterData.s_listSkillType.Count; j++)
		{
            MBCharacterSkillType _skillType = MBCharacterData.s_listSkillType[j];

            if (_skillType.skill_type != GetCharacterData().m_nType)
				continue;
				
            if (_skillType.skill_idx - 1 != (int)(eStat))   // 스킬 idx가 0번 부터 시작... 
				continue;
				
            if (_skillType.grade != GetCharacterData().gradeInt)
				continue;

            if (_skillType.skill_data.Count > maxLevel)
                return _skillType.skill_data[maxLevel];
		}
		return 0;
	}
	/// <summary>
	/// Like GetMaxStat, but at the given level with no clamping; a level past every matching row's
	/// length returns 0.
	/// </summary>
	public int GetStatByLevel( MB_CHARACTER_STAT eStat, int level )
	{
		if( eStat <= MB_CHARACTER_STAT.NULL || eStat >= MB_CHARACTER_STAT.MAX)
		{
			Debug.LogError( "### MaxStat Error. "+ eStat.ToString());
			return 0;
		}

		for (int j = 0; j < MBCharacterData.s_listSkillType.Count; j++)
		{
            MBCharacterSkillType _skillType = MBCharacterData.s_listSkillType[j];

            if (_skillType.skill_type != GetCharacterData().m_nType)
				continue;
				
            if (_skillType.skill_idx - 1 != (int)(eStat))   // 스킬 idx가 0번 부터 시작... 
				continue;
				
            if (_skillType.grade != GetCharacterData().gradeInt)
				continue;

            if (_skillType.skill_data.Count > level)
                return _skillType.skill_data[level];
		}
		return 0;
	}
	public bool IsMaxLevel(int level)
	{
		if (GetCharacterData() != null)
		{
			// Compares against the level table's m_nMaxLv, not the definition's m_nMaxLV that
			// IsLevelMax uses. Returns false when the definition is missing.
			if (level >= GetCharacterData().GetLVData().m_nMaxLv - 1)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 다음 단계 레벨 달성까지 필요한 경험치
	/// </summary>
	public int GetExpToNextLv()
	{
		return GetCharacterData().GetLVData().GetExpToNext( m_nLevel);
	}

	/// <summary>
	/// 현재 레벨에서 다음 레벨까지 필요한 경험치
	/// </summary>
	public int GetExpCurToNextLv()
	{
		return GetCharacterData().GetLVData().GetExpCurToNext( m_nLevel);
	}

	/// <summary>
	/// 현재 레벨에서 최대 레벨까지 필요한 경험치
	/// </summary>
	public int GetExpCurToMaxLv()
	{
		// Passes total exp, not the level.
		return GetCharacterData().GetLVData().GetTotalExpToMaxLv( m_nExp);
	}

	/// <summary>
	/// 현재 레벨
	/// </summary>
	public int GetExpCurentLv()
	{
		return GetCharacterData().GetLVData().GetExp( m_nLevel);
	}

	/// <summary>
	/// 예상 증가 경험치
	/// ■ 예상 증가량 = (합성당할 대상의 카드레벨 + 1)의 4승 + 합성당할 대상의 카드레벨 에 반영된 경험치 총량 * 50%
	/// </summary>
	/// <param name="matrials">합성 하는 대상 카드 리스트</param>
	/// <returns></returns>
	public static int GetExpectAddExp(List<MBInfoCharacterData> matrials, bool _bCalcPrice=false)
	{
		// Each material adds (grade value + 1)^4 plus half its exp, truncated. For example, grade
		// value 2 and exp 101 give 81 + 50 = 131. With a multiplier of 2 this becomes 262, unless
		// _bCalcPrice skips the multiplier.
		int addExp = 0;

		foreach (MBInfoCharacterData data in matrials)
		{
			// 합성당할 대상의 카드레벨
			int cardLevel = ( int)data.GetCharacterData().m_eGrade + 1;
			// 합성당할 대상의 카드레벨에 반영된 경험치 총량
			int exp = data.m_nExp;

            int _AddExp = (int)(exp * 0.5f);
			// 예상 증가량 = (합성당할 대상의 카드레벨+1)의 4승 + 합성당할 대상의 카드레벨에 반영된 경험치 총량*50%
			int expectExp = Convert.ToInt32(Mathf.Pow(Convert.ToSingle(cardLevel), 4)) + _AddExp;
			if (!_bCalcPrice)
				addExp += expectExp * data.GetMultiply();
			else
				addExp += expectExp;
		}
		return addExp;
	}

	/// <summary>
	/// 카드 성장 강화 보석
	/// </summary>
	/// <param name="matrials">합성 하는 대상 카드 리스트</param>
	public int GetGrowthUPPrice(List<MBInfoCharacterData> matrials, int discountRate = 0)
	{
		// Both amounts are scaled by (100 - discountRate) / 100, so a 20% discount takes 80% of
		// them; the cost is capped at what reaching max level needs.
		int maxExp = GetExpCurToMaxLv() * (100-discountRate) / 100;
		int addEXp = GetExpectAddExp(matrials, true) * (100 - discountRate) / 100;
		// Integer division truncates each scaled amount; for example, 131 * 80 / 100 = 104.
		return (addEXp > maxExp) ? maxExp : addEXp;
	}

	/// <summary>
	/// 카드 Grade 비용 확인
	/// </summary>
	/// <param name="grade"></param>
	/// <returns></returns>
	public static int GetGradeUPPrice(MB_CARD_GRADE grade)
	{
		// fixedData에서 가져온다
		return MBDesignData.GetCharacterGradeUp((int)grade);
	}

	/// <summary>
	/// 프리미엄 합성에 필요한 재료를 체크 한다.
	/// </summary>
	/// <param name="matrials"></param>
	/// <returns></returns>
	public static int GetMixUpPremiumPrice(List<MBInfoCharacterData> matrials)
	{
		int price = 10;
		// A flat price of 10 applies only with at least two materials; fewer cost 0.
		if (matrials.Count < 2)
			return 0;

		return price;
	}

	/// <summary>
	/// 프리미엄 합성 등급을 계산한다.
	/// </summary>
	/// <param name="matrials">재료</param>
	/// <returns>다이아 갯수</returns>
	public static int GetMixUPPrice(List<MBInfoCharacterData> matrials)
	{
		int price = 0;
		// Fewer than two materials cost 0. Otherwise per-grade prices are summed, with unlisted
		// grades adding 0; for example, LV_1 + LV_3 gives 1000.
		if (matrials.Count < 2)
			return 0;

		foreach (MBInfoCharacterData data in matrials)
		{
			int igciPrice = 0;
			switch (data.GetCharacterData().m_eGrade)
			{
				case MB_CARD_GRADE.LV_1:
					igciPrice = 300;
					break;

				case MB_CARD_GRADE.LV_2:
					igciPrice = 500;
					break;

				case MB_CARD_GRADE.LV_3:
					igciPrice = 700;
					break;

				case MB_CARD_GRADE.LV_4:
					igciPrice = 1000;
					break;

				case MB_CARD_GRADE.LV_5:
					igciPrice = 2000;
					break;

				case MB_CARD_GRADE.LV_6:
					igciPrice = 3000;
					break;

				default:
					igciPrice = 0;
					break;
			}

			price += igciPrice;
		}

		return price;
	}

	public int GetMultiply()
	{
		// The multiplier applies only while the remaining time is positive. That time is set only
		// by SetData(JSONNode), so it reflects the value at that load.
		return MultiplyExposedTime.TotalSeconds > 0 ? MaterialMultiply : 1;
	}

	/// <summary>
	/// 레벨 업 가능 여부
	/// </summary>
	/// <returns></returns>
	public bool CanLevelUp()
	{
		if (IsLevelMax)
		{
			return false;
		}
		return true;
	}


	/// <summary>
	/// 성장 가그 가능 여부
	/// </summary>
	/// <returns></returns>
	public bool CanGradeUp()
	{
		// 최대 등급 미만
		if( (int)(MBCard.s_OpenGradeMax)-1 <= (int)GetCharacterData().m_eGrade)
			return false;

		// 최대 레벨
		if ( !IsLevelMax)
		{
			return false;
		}
		return true;
	}

	public bool CanGradeUpMaterial(MB_CARD_GRADE eGrade)
	{
		// True only when the definition's grade equals the given grade.
		return ( this.GetCharacterData().m_eGrade == eGrade);
	}
    
}
