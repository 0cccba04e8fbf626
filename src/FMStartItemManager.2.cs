/*
 * Keeps one shared instance that holds the start-item entries shown by the ready-item popup, the
 * id of the chosen item, the label that shows that item's name, and the tutorial and rematch flags
 * the popup reads and writes. FMStartItemPopup.SetData fills the list and label, then calls
 * SetItemId and SetSelectStartitem to settle on a chosen item. The other methods pass one call on
 * to every entry in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMStartItemManager
{
	/// <summary>
	/// Created on the first call to Instance() and then reused, so every caller shares the same
	/// list and flags.
	/// </summary>
	private static FMStartItemManager ms_instance = null;

    /// <summary>
    /// Filled by FMStartItemPopup.SetData; the loops here use it without a null check, so SetData
    /// must run first.
    /// </summary>
    public List<FMStartItem> m_listStartItem;
    public UILabel m_labelItemInfo = null;

    /// <summary>
    /// 0 means nothing is chosen; any other value is an item id, compared against GetItemId() and
    /// m_shopItem.nItem1ID.
    /// </summary>
    public int m_nSelectItem = 0;

    public bool IsTutorial = false;
    /// <summary>
    /// -1 outside the tutorial; the popup steps it from 1 to 4, and while it is above 0 the close
    /// button does nothing.
    /// </summary>
    public int TutoIdx = -1;

    public bool IsReMatch = false;
    /// <summary>
    /// Set from outside; the rematch countdown reads it every half second, stops without sending,
    /// and resets it to false.
    /// </summary>
    public bool StopStartItemSelect = false;

    public static FMStartItemManager Instance()
    {
        if (ms_instance == null)
        {
            ms_instance = new FMStartItemManager();
        }
        return ms_instance;
    }

    public void ClearConRuby()
    {
        for( int i=0; i<m_listStartItem.Count; i++)
        {
            m_listStartItem[i].ClearConRuby();
        }
    }

    /// <summary>
    /// Returns true at the first entry whose CheckBuyFail() is true; an empty list gives false.
    /// </summary>
    public bool CheckCashOutItem()
    {
        for (int i = 0; i < m_listStartItem.Count; i++)
        {
            if (m_listStartItem[i].CheckBuyFail())
                return true;
        }
        return false;
    }

    public void SetCashOutItem()
    {
        for (int i = 0; i < m_listStartItem.Count; i++)
        {
            m_listStartItem[i].SetCashOutItem();
        }
    }

    /// <summary>
    /// With nothing chosen, takes the first entry in list order whose id is FREE_DICE_1, LIGHTNING
    /// or FREE_DICE_2, so list order decides and not branch order: for the list [LIGHTNING,
    /// FREE_DICE_1], LIGHTNING wins. If no entry matches, m_nSelectItem keeps its old value.
    /// </summary>
    public void SetSelectStartitem()
    { 
        if(m_nSelectItem == 0)
        {
            for (int i = 0; i < m_listStartItem.Count; i++)
            {
                if (m_listStartItem[i].GetItemId() == MBConst.ITEM_FREE_DICE_1)
                {
                    m_nSelectItem = MBConst.ITEM_FREE_DICE_1;
                    m_listStartItem[i].SetCheckVisible(true);
                    break;
                }
                else if(m_listStartItem[i].GetItemId() == MBConst.ITEM_LIGHTNING)
                {
                    m_nSelectItem = MBConst.ITEM_LIGHTNING;
                    m_listStartItem[i].SetCheckVisible(true);
                    break;
                }
                else if(m_listStartItem[i].GetItemId() == MBConst.ITEM_FREE_DICE_2)
                {
                    m_nSelectItem = MBConst.ITEM_FREE_DICE_2;
                    m_listStartItem[i].SetCheckVisible(true);
                    break;
                }
            }
        }
        else
        {
            // A chosen id that is no longer in the list falls through to the same fallback search
            // below.
            bool bCheck = false;
            for (int i = 0; i < m_listStartItem.Count; i++)
            {
                if (m_listStartItem[i].GetItemId() == m_nSelectItem)
                {
                    bCheck = true;
                    m_listStartItem[i].SetCheckVisible(true);
                    break;
                }
            }
            if( bCheck == false )
            {
                for (int i = 0; i < m_listStartItem.Count; i++)
                {
                    if (m_listStartItem[i].GetItemId() == MBConst.ITEM_FREE_DICE_1)
                    {
                        m_nSelectItem = MBConst.ITEM_FREE_DICE_1;
                        m_listStartItem[i].SetCheckVisible(true);
                        break;
                    }
                    else if(m_listStartItem[i].GetItemId() == MBConst.ITEM_LIGHTNING)
                    {
                        m_nSelectItem = MBConst.ITEM_LIGHTNING;
                        m_listStartItem[i].SetCheckVisible(true);
                        break;
                    }
                    else if(m_listStartItem[i].GetItemId() == MBConst.ITEM_FREE_DICE_2)
                    {
                        m_nSelectItem = MBConst.ITEM_FREE_DICE_2;
                        m_listStartItem[i].SetCheckVisible(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the id without checking that it is in the list; each entry with that id writes its
    /// name to the label, so the last match wins, and the label is left alone when none match.
    /// </summary>
    public void SetItemId(int _nItemId)
    {
        m_nSelectItem = _nItemId;
       
        for (int i = 0; i < m_listStartItem.Count; i++)
        {
            if (m_listStartItem[i].m_shopItem.nItem1ID == m_nSelectItem)
            {
                if (m_labelItemInfo != null)
                    m_labelItemInfo.text = m_listStartItem[i].m_shopItem.strItemName;         
            }
        }
    }
}
