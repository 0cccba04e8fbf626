/*
 * Holds one grade's level table. exp_data gives the total experience needed to reach each level,
 * indexed from level 0, and price_data gives a price per level. max_level caps the levels that
 * count; when it is absent the cap is int.MaxValue, so only the list length limits lookups. Levels
 * are zero-based throughout.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MBDataCharacterLevel
{
    public int m_nGrade;
    public int m_nMaxLv;
    public int m_priceBonus;
    public List<int> m_listExp = new List<int>();
    public List<int> m_listPrice = new List<int>();

    public MBDataCharacterLevel(JSONNode jsonData)
    {
        if (null != jsonData["grade"])
        {
            // The grade is stored zero-based: a JSON grade of 1 becomes 0.
            m_nGrade = jsonData["grade"].AsInt - 1;
        }

        if (null != jsonData["max_level"])
        {
            m_nMaxLv = jsonData["max_level"].AsInt;
        }
        else
        {
            // With no max_level, int.MaxValue leaves the list length as the only cap.
            m_nMaxLv = int.MaxValue;
        }

        if (null != jsonData["exp_data"])
        {
            int nCount = jsonData["exp_data"].Count;

            for (int i = 0; i < nCount; ++i)
                m_listExp.Add(jsonData["exp_data"][i].AsInt);
        }

        if (null != jsonData["price_data"])
        {
            int nCount = jsonData["price_data"].Count;

            for (int i = 0; i < nCount; ++i)
                m_listPrice.Add(jsonData["price_data"][i].AsInt);
        }
    }

    /// <summary>
    /// The level is clamped to the list and the cap. For example, with thresholds [0,100,250] and
    /// cap 2, level 5 returns 250 (the last entry), and level 2 returns entry 2, which is also 250.
    /// </summary>
    public int GetExp(int lv)
    {
        if (lv >= m_listExp.Count)
            return m_listExp[m_listExp.Count - 1];

        if (lv >= m_nMaxLv)
        {
            if (m_nMaxLv >= m_listExp.Count)
                return m_listExp[m_listExp.Count - 1];

            return m_listExp[m_nMaxLv];
        }

        return m_listExp[lv];
    }

    /// <summary>
    /// 현재 레벨 ~ 다음 레벨까지 '순수' 게이지 길이대비, 내가얼마나 찼는지 테스트용으로 만든 함수.
    /// </summary>
    public int GetExpCurToNext(int lv)
    {
        // Gives the experience between the current and the next threshold. With [0,100,250] and
        // level 1, it returns 250 - 100 = 150. It returns 0 at the top level, or when a level
        // above 0 has a threshold of 0.
        int nToNextExp = GetExpToNext(lv);
        if (nToNextExp == 0)
            return 0;

        int nCurExp = GetExp(lv);
        if (nCurExp == 0 && lv != 0) // 레벨이 1이상이면서 경험치가 0인 경우는 에러임
            return 0;

        return nToNextExp - nCurExp;
    }

    public int GetTotalExpToMaxLv(int exp)
    {
		// Uses the threshold of the highest capped level. With cap 3, [0,100,250] and exp 120, it
		// returns 250 - 120 = 130. With no cap, GetExp clamps to the last entry.
		int nMaxLv = m_nMaxLv - 1;
        int nMaxexp = GetExp(nMaxLv);
        return nMaxexp - exp;
    }

    /// <summary>
    /// Returns the threshold of level lv+1, or 0 when that level is past the list or the cap.
    /// </summary>
    public int GetExpToNext(int lv)
    {
        if ((lv + 1) >= m_listExp.Count)
            return 0;

        if ((lv + 1) >= m_nMaxLv)
            return 0;

        return m_listExp[lv + 1];
    }

    /// <summary>
    /// Returns the highest level whose threshold is at most exp, e.g. thresholds [0,100,250] with
    /// exp 120 give level 1. The search starts at the lower of m_nMaxLv and the exp count.
    /// </summary>
    public int GetLevel(int exp)
    {
        for (int i = (System.Math.Min(m_nMaxLv, m_listExp.Count) - 1); i >= 0; --i)
        {
            if (exp >= m_listExp[i])
                return i;
        }

        return 0;
    }

    /// <summary>
    /// Returns the price stored for level lv+1, or 0 when that entry is past the list or the cap.
    /// </summary>
    public int GetPriceToNext(int lv)
    {
        if ((lv + 1) >= m_listPrice.Count)
            return 0;

        if ((lv + 1) >= m_nMaxLv)
            return 0;

        return m_listPrice[lv + 1];
    }
}
