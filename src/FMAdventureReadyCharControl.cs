/*
 * Shows the scrolling list of characters that can be sent on an adventure and tracks which
 * inventory IDs are selected. InitCharacter resets FMAdventureData's duplicate and recommend
 * flags, rebuilds its character list, marks recommendations from the adventure's bonus list and
 * fills the grid. RefreshList rebuilds the grid after each selection change. MBGridOptimized calls
 * OnElementDetailUpdate to bind a row's data, and a row is shown as used when its ID is in
 * m_selectedInvenIDList.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMAdventureReadyCharControl : MonoBehaviour
{
    public UISprite             Background;
    public MBGridOptimized      CharacterGrid;
    public UIScrollView         CharacterScrollView;
    public GameObject           EmptyObj;

    /// <summary>
    /// Inventory IDs picked for the adventure. SelectCharacter never adds the same ID twice.
    /// </summary>
    private List<long>          m_selectedInvenIDList = new List<long>();
    private List<AdventureBonusInfo> m_bonusInfo = new List<AdventureBonusInfo>();
    public List<AdventureBonusInfo> BonusInfo
    {
        get { return m_bonusInfo; }
    }

    public void InitCharacter(List<AdventureBonusInfo> _stBonusInfoList)
    {
        // With no characters, only the empty notice shows and the background takes the taller 398
        // height. The FMAdventureData resets below are skipped in that case.
        if (FMAdventureData.CharacterDataList.Count == 0)
        {
            EmptyObj.SetActive(true);
            CharacterScrollView.gameObject.SetActive(false);
            Background.height = 398;
            return;
        }
        EmptyObj.SetActive(false);
        CharacterScrollView.gameObject.SetActive(true);
        Background.height = 234;

        FMAdventureData.ResetDuplicate();
        FMAdventureData.ResetRecommend();
        FMAdventureData.RefreshCharacterList();

        // Each bonus entry marks matching characters as recommended before the grid binds any
        // rows.
        for (int i = 0; i < _stBonusInfoList.Count; i++)
        {
            FMAdventureData.CheckRecommend(_stBonusInfoList[i].BonusType, _stBonusInfoList[i].BonusInfo);
        }

        CharacterGrid.OnElementDetailUpdate = this.OnElementDetailUpdate;
        // Existing grid elements are reused through SetObject and new ones are inserted for the
        // rest. For example, 12 characters with 8 existing elements update 8 and insert 4.
        for (int i = 0; i < FMAdventureData.CharacterDataList.Count; i++)
        {
            if (i < CharacterGrid.Elements.Count)
            {
                CharacterGrid.SetObject(i, 0, i, 0.0f);
            }
            else
            {
                CharacterGrid.InsertObject(i, 0, i, false);
            }
        }
        CharacterGrid.resetPosAll();
        CharacterScrollView.ResetPosition();
    }

    /// <summary>
    /// Passing false keeps the scroll position; SelectCharacter and DeselectCharacter do this so
    /// the list does not jump back after a tap.
    /// </summary>
    public void RefreshList(bool _bRefreshScroll = true)
    {
        FMAdventureData.RefreshCharacterList();
        CharacterGrid.RemoveAll();
        CharacterGrid.OnElementDetailUpdate = this.OnElementDetailUpdate;
        for (int i = 0; i < FMAdventureData.CharacterDataList.Count; i++)
        {
            if (i < CharacterGrid.Elements.Count)
            {
                CharacterGrid.SetObject(i, 0, i, 0.0f);
            }
            else
            {
                CharacterGrid.InsertObject(i, 0, i, false);
            }
        }
        CharacterGrid.RefreshScrollElement();
        if (_bRefreshScroll)
        {
            CharacterGrid.resetPosAll();
            CharacterScrollView.ResetPosition();
        }
        // Unlike InitCharacter, the empty case here only toggles the notice; the background height
        // and scroll view stay as they were.
        EmptyObj.SetActive(FMAdventureData.CharacterDataList.Count == 0);
    }

    public bool IsSelect(long _lInvenID)
    {
        return m_selectedInvenIDList.Contains(_lInvenID);
    }
    public void SelectCharacter(long _lInvenID)
    {
        if (m_selectedInvenIDList.Contains(_lInvenID) == false)
        {
            m_selectedInvenIDList.Add(_lInvenID);
        }
        RefreshList(false);
    }
    public void DeselectCharacter(long _lInvenID, int _nType)
    {
        // An ID that was not selected returns at once, without touching icons, duplicate flags or
        // the list.
        if (m_selectedInvenIDList.Contains(_lInvenID))
        {
            m_selectedInvenIDList.Remove(_lInvenID);
        }
        else
        {
            return;
        }

        // Clears the used mark on the icon holding this ID, skipping elements that have no
        // GameObject.
        for (int i = 0; i < CharacterGrid.Elements.Count; i++)
        {
            if (CharacterGrid.Elements[i].gameObject == null)
                continue;

            CharacterIcon _itemSelected = CharacterGrid.Elements[i].gameObject.GetComponent<CharacterIcon>();
            if (_itemSelected.ID == _lInvenID)
            {
                _itemSelected.SetUsedAdventure(false);
                break;
            }
        }

        // Clears the equip-duplicate flag for this character type before the list is redrawn.
        FMAdventureData.SetEquipDuplicate(_nType, false);
        RefreshList(false);
    }

    // 동료팩 버튼
    public void OnClickBuyFriends()
    {
        // Closes the adventure popup before opening the character pack.
        base.gameObject.GetComponentInParent<FMAdventurePopup>().OnClickClose();
        MBTopInfomation.Instance.OnClickedBtnCharacterPack(false);
    }

    private void OnElementDetailUpdate(int _nIndex, int _nType, GameObject _obj, int _nObjIndex)
    {
        _obj.GetComponent<CharacterIcon>().SetCharacterInScroll(FMAdventureData.CharacterDataList[_nIndex], 0.85f, true);
        _obj.GetComponent<CharacterIcon>().SetUsedAdventure(m_selectedInvenIDList.Contains(FMAdventureData.CharacterDataList[_nIndex].m_i64InvenId));

        // An element that already has a click handler keeps it, so the handler is attached only
        // the first time the element is bound.
        if (_obj.GetComponent<UIButton>().onClick.Count == 0)
        {
            EventDelegate.Set(_obj.GetComponent<UIButton>().onClick, _obj.GetComponent<CharacterIcon>().OnClickSelectCharacter);
        }
    }
}
