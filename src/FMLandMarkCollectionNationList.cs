/*
 * Builds the scrolling list of nations for one line, with one optimized-grid cell per nation, each
 * tall enough for that nation's landmark cards in rows of five. InitNationList sorts every card
 * list, indexes the lists by enumeration order in m_cardDic and resizes the grid to match. The
 * grid later calls OnElementDetailUpdate with that index to fill a cell. SelectNation springs the
 * scroll panel to a height computed from counts supplied by the nation selector.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMLandMarkCollectionNationList : MonoBehaviour
{
    public UIScrollView NationScroll;
    public MBGridOptimized NationGrid;
    /// <summary>
    /// Maps a grid element index to the sorted card list of the nation at that position.
    /// </summary>
    private Dictionary<int, List<MBCard>> m_cardDic = new Dictionary<int, List<MBCard>>();
    private Dictionary<MB_NATION, List<MBCard>> m_nationDic = new Dictionary<MB_NATION, List<MBCard>>();
    public void InitNationList(Dictionary<MB_NATION, List<MBCard>> _nationDic)
    {
        m_nationDic = _nationDic;
        m_cardDic.Clear();
        int tempIndex = 0;
        foreach (var dic in _nationDic)
        {
            dic.Value.Sort(LandMarkSort);
            m_cardDic.Add(tempIndex, dic.Value);
            tempIndex++;
        }
        this.NationGrid.OnElementDetailUpdate = OnElementDetailUpdate;
        if (this.NationGrid.Elements.Count == 0 || this.NationGrid.Elements.Count < _nationDic.Count)
        {
            for (int i = 0; i < _nationDic.Count; i++)
            {

                // Extra cell height is 350 per row beyond the first; e.g. 12 cards give ceil(2.4)
                // = 3 rows and 700 extra, while 0 cards still count as one row and add nothing.
                int nRowCnt = Mathf.CeilToInt(m_cardDic[i].Count / 5.0f);
                if (nRowCnt == 0) { nRowCnt = 1; }
                if (i < this.NationGrid.Elements.Count)
                {
                    this.NationGrid.SetObject(i, 0, i, 350 * (nRowCnt - 1));
                }
                else
                {
                    this.NationGrid.InsertObject(i, 0, false, 350 * (nRowCnt - 1));
                }
            }
        }
        else if (this.NationGrid.Elements.Count == _nationDic.Count)
        {
            for (int i = 0; i < _nationDic.Count; i++)
            {
                int nRowCnt = Mathf.CeilToInt(m_cardDic[i].Count / 5.0f);
                if (nRowCnt == 0) { nRowCnt = 1; }
                this.NationGrid.SetObject(i, 0, i, 0);
                this.NationGrid.ApplyCellSize(i, 0, i, 350 * (nRowCnt - 1));
            }
        }
        else if (this.NationGrid.Elements.Count > _nationDic.Count)
        {
            for (int i = 0; i < this.NationGrid.Elements.Count; i++)
            {
                if (i > _nationDic.Count - 1)
                {
                    // Removing shifts later elements down, so the index is stepped back and the
                    // loop re-checks against the shrunken Count until only _nationDic.Count
                    // elements remain.
                    this.NationGrid.RemoveObject(i, true);
                    i--;
                    continue;
                }

                int nRowCnt = Mathf.CeilToInt(m_cardDic[i].Count / 5.0f);
                if (nRowCnt == 0) { nRowCnt = 1; }
                this.NationGrid.SetObject(i, 0, i, 0);
                this.NationGrid.ApplyCellSize(i, 0, i, 350 * (nRowCnt - 1));
            }
        }
        this.NationGrid.RefreshScrollElement();
        this.NationGrid.resetPosAll();
        this.NationScroll.ResetPosition();
    }

    public void SelectNation(bool _bLastItem, int _nMultiply, int _nOffset)
    {
        if (_bLastItem)
        {
            // For the last nation, the view is first dragged to the end before the spring target
            // is set.
            NationScroll.SetDragAmountWithSpirinPanel(0, 1, false);
            // Example: multiply 6 and offset 3 give 430*6 - 72*3 = 2364, so a target that is not
            // the last lands at y = 2364 + 388 = 2752.
            int nHeight = 430 * _nMultiply - (72 * _nOffset);
            var vecTarget = this.NationScroll.panel.cachedTransform.localPosition;
            if (m_nationDic.Count < _nMultiply)
            {
                vecTarget.y = nHeight - 58;
            }
            else
            {
                vecTarget.y = nHeight;
            }
            SpringPanel.Begin(this.NationScroll.panel.cachedGameObject, vecTarget, 8f);
        }
        else
        {
            int nHeight = 430 * _nMultiply - (72 * _nOffset);
            var vecTarget = this.NationScroll.panel.cachedTransform.localPosition;
            vecTarget.y = nHeight + 388;
            SpringPanel.Begin(this.NationScroll.panel.cachedGameObject, vecTarget, 8f);
        }
    }

    void OnElementDetailUpdate(int _nInfoIndex, int _nType, GameObject _obj, int _nObjIndex)
    {
        _obj.GetComponent<FMLandMarkCollectionNationListItem>().InitListItem(_nInfoIndex, m_cardDic[_nInfoIndex]);
    }
    /// <summary>
    /// Orders cards descending by m_nExpType, then m_eMaxGrade, then m_dDefaultPrice; each
    /// comparison is negated to reverse the order.
    /// </summary>
    private int LandMarkSort(MBCard c1, MBCard c2)
    {
        int result = c1.m_nExpType.CompareTo(c2.m_nExpType);
        if (result == 0)
        {
            result = c1.m_eMaxGrade.CompareTo(c2.m_eMaxGrade);
            if (result == 0)
            {
                return -c1.m_dDefaultPrice.CompareTo(c2.m_dDefaultPrice);
            }
            else
                return -result;
        }
        else
            return -result;
    }
}
