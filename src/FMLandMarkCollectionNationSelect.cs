/*
 * Drives line selection for the collection popup and supplies scroll counts for nation jumps.
 * OnClickLine refreshes the shared line toggle item and recomputes per-nation row counts into
 * m_multiplyDic. It then passes that line's nations with their cards, in line order, to the
 * popup's nation list. GetMultiply and GetMultiplyOffset sum those row counts for the nations
 * before a clicked toggle, and SelectNation converts the sums to a scroll height.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMLandMarkCollectionNationSelect : MonoBehaviour
{
    public UIScrollView NationScroll;
    public UITable NationTable;
    public FMLandMarkCollectionLineSetItem LineItem;

    public List<UILabel> LineTogTitleList = new List<UILabel>();

    /// <summary>
    /// Keyed by a nation's position in the current line's list; values are card rows, with the last
    /// nation fixed at 1.
    /// </summary>
    private Dictionary<int, int> m_multiplyDic = new Dictionary<int, int>();

    private Dictionary<MB_NATION_GROUP, List<MB_NATION>> m_lineDic = new Dictionary<MB_NATION_GROUP, List<MB_NATION>>();
    private Dictionary<MB_NATION, List<MBCard>> m_nationDic = new Dictionary<MB_NATION, List<MBCard>>();

    
    public void InitNationSelect(Dictionary<MB_NATION_GROUP, List<MB_NATION>> _lineDic, Dictionary<MB_NATION, List<MBCard>> _nationDic)
    {
        m_lineDic = _lineDic;
        m_nationDic = _nationDic;
        LineItem.InitLineSet(MB_NATION_GROUP.FIRST_LINE, _lineDic[MB_NATION_GROUP.FIRST_LINE]);
        this.OnClickLine(1);
    }

    /// <summary>
    /// Example: with counts {0:1, 1:3, 2:2, 3:1}, button 3 sums 1 + 3 + 2 = 6.
    /// </summary>
    public int GetMultiply(int _nButtonIndex)
    {
        int nMultiply = 0;
        foreach (var item in m_multiplyDic)
        {
            if (item.Key < _nButtonIndex)
            {
                nMultiply += item.Value;
            }
        }
        return nMultiply;
    }
    /// <summary>
    /// Sums the rows beyond the first for earlier nations, each clamped at zero; the same example
    /// gives 0 + 2 + 1 = 3.
    /// </summary>
    public int GetMultiplyOffset(int _nButtonIndex)
    {
        int nMultiply = 0;
        foreach (var item in m_multiplyDic)
        {
            if (item.Key < _nButtonIndex)
            {
                int nMultiOff = item.Value - 1;
                if (nMultiOff < 0) { nMultiOff = 0; }
                nMultiply += nMultiOff;
            }
        }
        return nMultiply;
    }
    /// <summary>
    /// _nLineIndex is cast straight to MB_NATION_GROUP, so it must be a key of m_lineDic.
    /// </summary>
    public void OnClickLine(int _nLineIndex)
    {
        LineItem.InitLineSet((MB_NATION_GROUP)_nLineIndex, m_lineDic[(MB_NATION_GROUP)_nLineIndex]);
        this.SetLineMultiply((MB_NATION_GROUP)_nLineIndex);

        Dictionary<MB_NATION, List<MBCard>> m_sortNationDic = new Dictionary<MB_NATION, List<MBCard>>();
        var nationList = m_lineDic[(MB_NATION_GROUP)_nLineIndex];
        for (int i = 0; i < nationList.Count; i++)
        {
            List<MBCard> cardList = new List<MBCard>();
            if (m_nationDic.TryGetValue(nationList[i], out cardList))
            {
                m_sortNationDic.Add(nationList[i], cardList);
            }
        }

        gameObject.GetComponentInParent<FMLandMarkCollectionPopup>().NationList.InitNationList(m_sortNationDic);
    }

    public void OnValueChangeLine(bool _bValue, int _nButtonIndex)
    {
        // Button indices are 1-based while the label list is 0-based; the label text is rewritten
        // to the index itself.
        this.LineTogTitleList[_nButtonIndex-1].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
        if(_bValue)
        {
            MBUtil.SetTextMultiLabel(this.LineTogTitleList[_nButtonIndex - 1], _nButtonIndex.ToString(), new Color32(255, 255, 255, 255), new Color32(32, 81, 132, 255));
        }
        else
        {
            MBUtil.SetTextMultiLabel(this.LineTogTitleList[_nButtonIndex - 1], _nButtonIndex.ToString(), MBUtil.ColorBy256(32, 81, 132, 255), new Color32(0, 0, 0, 0));
        }       
    }

    public void SetLineMultiply(MB_NATION_GROUP _eGroup)
    {
        this.m_multiplyDic.Clear();
        var natoinList = m_lineDic[_eGroup];
        for (int j = 0; j < natoinList.Count; j++)
        {
            List<MBCard> cardList = new List<MBCard>();
            if (m_nationDic.TryGetValue(natoinList[j], out cardList))
            {
                // Rounds the card count over five up, with a minimum of 1: 12 cards give 2.4,
                // incremented to 3.4 and truncated to 3, while 10 cards give exactly 2.
                float fCnt = cardList.Count / 5.0f;
                if (fCnt <= 1)
                {
                    fCnt = 1.0f;
                }
                else if (fCnt > (int)fCnt)
                {
                    fCnt++;
                }
                if (j == natoinList.Count - 1)
                {
                    fCnt = 1;
                }
                m_multiplyDic.Add(j, (int)fCnt);
            }
        }
    }
}
