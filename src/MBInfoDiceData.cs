/*
 * Holds one dice and its stat list. The id constructor builds a table-only dice with stats taken
 * from level 0 of its table row. The JSON constructor reads an owned dice, with its inventory id
 * and per-skill stats. The stat list always has TotalDiceSkillCnt entries once it is filled, and
 * it is indexed by MB_DICE_STAT. IsRetain separates owned dice (inventory id 0 or more) from
 * table-only ones, which keep -1.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class MBInfoDiceData
{
	public int m_index;
	public int m_dataId = -1;
	public int m_nLevel;
	public int m_nDeck; // 0 : deck X, 1 ~ : 1 ~ DECK_MAX_COUNT
	public System.Collections.Generic.List<int> m_listStat = new List<int>();
	public long m_i64InvenId = -1;

	public MBDiceData m_objDice;    // 로컬사본

	/// <summary>
	/// 테이블로 만들기.
	/// </summary>
	/// <param name="dataId"></param>
	public MBInfoDiceData(int dataId)
	{
		m_dataId = dataId;

		// Level 0 stats are taken so the dice can be shown even though it is not owned.
		SetStatByLevelTable(0);
	}

	/// <summary>
	/// 회수/업그레이드의 결과때문에 만들어짐.
	/// </summary>
	/// <param name="jsonData"></param>
	public MBInfoDiceData(JSONNode jsonData)
	{
		SetData(jsonData);
	}

	public void SetStatByLevelTable(int lv)
	{
		m_listStat.Clear();
		MBDiceData objDice = GetDiceData();
		
		if (objDice == null)
			return;

		if (lv >= objDice.m_nMaxLV)
		{
			// Levels past the table are clamped to the last level. With m_nMaxLV 5, level 7 reads
			// row 4.
			lv = objDice.m_nMaxLV - 1;
		}

		// If the table has no row for this level, the stat list stays empty.
		if (objDice.m_listStat.Count > lv)
		{	
			var skillcnt = MBGlobal.Instance().TotalDiceSkillCnt;
			// Missing columns are filled with 0, so the list always has the global skill count.
			// For example, with 4 skills and a 3-column row, the fourth stat is 0.
			for (int i = 0; i < skillcnt; ++i)
			{
				if (i < objDice.m_listStat[lv].Count)
				{
					m_listStat.Add(objDice.m_listStat[lv][i]);
				}
				else
				{
					m_listStat.Add(0);
				}
			}
		}
	}

	/// <summary>
	/// 갱신하기.
	/// </summary>
	/// <param name="jsonData"></param>
	public void SetData(JSONNode jsonData, System.Action<double> complet)
	{
		if (jsonData == null)
			return;

		SetData(jsonData);

		//일단 조각갱신.
		double nDicePrice = 0;

		// The price is optional; when it is absent, the callback gets 0.
		if (jsonData["excute_price"] != null)
		{
			nDicePrice = jsonData["excute_price"].AsDouble;
		}

		if(complet != null)
			complet(nDicePrice);
	}

	public void SetData(JSONNode jsonData)
	{
		if (jsonData == null)
			return;

		// The inventory id is read as a string and converted to a 64-bit value.
		m_i64InvenId = System.Convert.ToInt64((string)jsonData["mydice_id"]);
		m_dataId = jsonData["dice_id"].AsInt;
		m_nLevel = jsonData["level"].AsInt;
		m_nDeck = jsonData["deck"].AsInt;
		m_objDice = MBDiceData.GetDiceById_Exception(m_dataId);

		m_listStat.Clear();

		{
			var skillcount = MBGlobal.Instance().TotalDiceSkillCnt;
			
			for (int i = 0; i < skillcount; ++i)
			{
				// Keys are 1-based: with a skill count of 3, this reads skill1, skill2 and skill3
				// into indexes 0 to 2.
				m_listStat.Add(jsonData["skill" + (i + 1).ToString()].AsInt);
			}
		}
	}

	public MBDiceData GetDiceData()
	{
        if (m_objDice == null)
        {
            m_objDice = MBDiceData.GetDiceById_Exception(m_dataId);
        }

        return m_objDice;
	}

    /// <summary>
    /// 실제 데이터가 있는지 : 결과 값 true / 보유하지 않고 인포만 가지고 있는 경우 : false
    /// </summary>
    public bool IsRetain { get { return m_i64InvenId >= 0; } }

    /// <summary>
    /// 최대 레벨 여부
    /// </summary>
    public bool IsLevelMax { get { return m_nLevel >= GetDiceData().m_nMaxLV - 1; } }
    public int LevelMax { get { return GetDiceData().m_nMaxLV; } }

    public int GetStat(MB_DICE_STAT _eDiceStat)
	{
        // Only values strictly between NULL and MAX are valid; anything else is logged and returns
        // 0.
        if (MB_DICE_STAT.NULL >= _eDiceStat || MB_DICE_STAT.MAX <= _eDiceStat)
		{
			Debug.Log5("### Null MB_STAT: " + _eDiceStat);
			return 0;
		}

		if(null == m_listStat || (int)_eDiceStat >= m_listStat.Count)
		{
			Debug.Log5("### Null m_listStat: " + m_listStat.Count);
			return 0;
		}

		return m_listStat[(int)_eDiceStat];
	}

	public int GetMaxData(MB_DICE_STAT _eDiceStat)
	{
		var objDice = MBDiceData.GetDiceById_Exception(m_dataId);

		// Reads the stat from the table's last level row rather than the instance's current level,
		// and returns 0 when that row lacks the column.
		int nLevel = objDice.m_nMaxLV - 1;
		if ((int)_eDiceStat < objDice.m_listStat[nLevel].Count)
			return objDice.m_listStat[nLevel][(int)_eDiceStat];
			
		return 0;
	}
}
