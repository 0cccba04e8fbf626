/*
 * Holds the labels, grid, scroll view and empty-state object for an adventure character picker,
 * plus the list of inventory IDs currently chosen.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMAdventureCharControl : MonoBehaviour
{
    public UILabel EmptyDesctiption;
    public UILabel BuyFriendsBtnTitle;

    public MBGridOptimized CharacterGrid;
    public UIScrollView CharacterScrollView;
    public GameObject EmptyObj;

    List<long> m_selectedInvenIDList = new List<long>();    // 현재 선택한 캐릭터 리스트
    /// <summary>
    /// Returns the field itself, not a copy, so a caller that adds or removes IDs changes this
    /// control's selection directly.
    /// </summary>
    public List<long> SelectedInvenIDList
    {
        get { return m_selectedInvenIDList; }
    }

    public void InitAdventureCharacter()
    {
    }

    public void RefreshList(bool _bRefreshScroll = true)
    {
    }

    public void SelectCharacter(long _lInvenID)
    {
    }

    public void DeselectCharacter(long _lInvenID)
    {
    }

    void OnElementDetailUpdate(int _nIndex, int _nType, GameObject _obj, int _nObjIndex)
    {
    }

    void SetString()
    {
    }
}
