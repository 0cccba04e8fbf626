/*
 * Holds one card grade's level table: experience thresholds, a price per level, a second price
 * list read from "GL_price_data", and a base price range. Missing keys leave their fields at 0 or
 * their lists empty, and a missing max_level becomes int.MaxValue. The price lookups return 0
 * instead of throwing when a level is past the list.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MBDataLv
{
    public MB_CARD_GRADE m_eGrade;
    public int m_nMaxLv;
    public int m_priceBonus;
    public int m_basePriceMin;
    public int m_basePriceMax;
    public List<int> m_listExp = new List<int>();
    public List<int> m_listPrice = new List<int>();
    public List<int> m_listSpeicalPrice = new List<int>();   // 13차 - 특수한 가격 정책 기능 추가

    public MBDataLv(JSONNode jsonData)
    {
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

        if (null != jsonData["min_price"])
        {
            m_basePriceMin = jsonData["min_price"].AsInt;
        }
        if (null != jsonData["max_price"])
        {
            m_basePriceMax = jsonData["max_price"].AsInt;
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

        if (null != jsonData["GL_price_data"])
        {
            int nCount = jsonData["GL_price_data"].Count;

            // The special prices are kept in a separate list, index by index, like price_data; no
            // getter for them appears here.
            for (int i = 0; i < nCount; ++i)
                m_listSpeicalPrice.Add(jsonData["GL_price_data"][i].AsInt);
        }
    }

    /// <summary>
    /// Returns the price at index lv+1, or 0 when that index is past the price list or the level
    /// cap.
    /// </summary>
    public int GetPriceToNext(int lv)
    {
        if ((lv + 1) >= m_listPrice.Count)
            return 0;

        if ((lv + 1) >= m_nMaxLv)
            return 0;

        return m_listPrice[lv + 1];
    }

    /// <summary>
    /// Unlike the experience lookups, a level past the list gives 0 instead of the last entry, and
    /// the level cap is not checked.
    /// </summary>
    public int GetPrice(int lv)
    {
        if (lv >= m_listPrice.Count)
            return 0;
        return m_listPrice[lv];
    }
}
