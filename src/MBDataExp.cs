/*
 * Holds an experience table for one type and card grade. exp_data lists the total experience
 * needed for each zero-based level. max_level caps the usable levels and is int.MaxValue when
 * absent. GetExp clamps out-of-range levels, and GetLevel searches the thresholds downward.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MBDataExp
{
    public int m_nType;
    public MB_CARD_GRADE m_eGrade;
    public int m_nMaxLv;
    public List<int> m_listExp = new List<int>();

    public MBDataExp(JSONNode jsonData)
    {
        if (null != jsonData["type"])
        {
            m_nType = jsonData["type"].AsInt;
        }

        if (null != jsonData["grade"])
        {
            // The JSON grade is 1-based, and subtracting 1 maps it onto the zero-based
            // MB_CARD_GRADE.
            m_eGrade = (MB_CARD_GRADE)(jsonData["grade"].AsInt - 1);
        }

        if (null != jsonData["max_level"])
        {
            m_nMaxLv = jsonData["max_level"].AsInt;
        }
        else
        {
            m_nMaxLv = int.MaxValue;
        }

        if (null != jsonData["exp_data"])
        {
            int nCount = jsonData["exp_data"].Count;

            for (int i = 0; i < nCount; ++i)
                m_listExp.Add(jsonData["exp_data"][i].AsInt);
        }
    }

    /// <summary>
    /// Clamps to the last entry, or to the capped entry when lv is at or past m_nMaxLv.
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

    public int GetExpToNext(int lv)
    {
        int nNext = lv + 1;

        // The cap is checked before the list length; either one past the range gives 0.
        if (nNext >= m_nMaxLv)
            return 0;

        if (nNext >= m_listExp.Count)
            return 0;

        return m_listExp[nNext];
    }

    /// <summary>
    /// For thresholds [0,100,250] and exp 99, it returns level 0. Only levels below both the cap
    /// and the list length are checked.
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
}
