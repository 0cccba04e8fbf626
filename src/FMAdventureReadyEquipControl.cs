/*
 * Manages the ready popup's slots for chosen characters and shows the resulting success rate.
 * SelectCharacter fills the lowest free slot, loading a card icon prefab when the slot has none,
 * and DeselectCharacter empties the slot holding a given inventory ID. Both keep
 * FMAdventureData.TempInvenIDList in step, recompute the rate and set the parent
 * FMAdventureReadyPopup's start button. The rate is the summed grade/level and condition bonuses
 * of the listed characters over the adventure's RequiredPoint. InitReadyEquip must run first so
 * that m_adventureInfo holds the adventure being prepared.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMAdventureReadyEquipControl : MonoBehaviour
{
    public UILabel          EquipDesc;
    public UILabel          SuccessRate;
    public UIProgressBar    RateProg;
    public FMAdventureRewardItemInfo RewardItem;
    public List<Transform>  CharParentList = new List<Transform>();
    private AdventureInfo   m_adventureInfo = new AdventureInfo();
    /// <summary>
    /// Icons counted as placed characters. IsFull, IsDuplicate, GetStartCharIndex and the rate all
    /// read this list.
    /// </summary>
    List<CharacterIcon>     m_charIconList = new List<CharacterIcon>();

    public void InitReadyEquip(AdventureInfo _stInfo)
    {
        m_adventureInfo = _stInfo;

        // Only the first entry of ShowingRewardDic is displayed; the loop breaks after it.
        foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> _pair in _stInfo.ShowingRewardDic)
        {
            RewardItem.InitAdventureRewardItem(_pair.Key, _pair.Value);
            break;
        }

        // Clears the shared temporary ID list so that IDs recorded by earlier calls are dropped.
        FMAdventureData.TempInvenIDList.Clear();

        EquipDesc.enabled = true;
        SuccessRate.text = string.Empty;
        RateProg.value = 0f;
    }

    /// <summary>
    /// Returns the inventory IDs of listed icons that hold character data, in list order.
    /// </summary>
    public List<long> GetStartCharIndex()
    {
        List<long> nIndexList = new List<long>();

        for (int i = 0; i < m_charIconList.Count; i++)
        {
            if (m_charIconList[i].CharacterCardInfo != null)
            {
                nIndexList.Add(m_charIconList[i].ID);
            }
        }
        return nIndexList;
    }

    public void SelectCharacter(MBInfoCharacterData _charData)
    {
        // Walks the slots in order. A slot without an icon gets a fresh hidden card prefab, and
        // the first inactive icon receives the character, so it lands in the lowest free slot.
        for (int i = 0; i < CharParentList.Count; i++)
        {
            CharacterIcon _charIcon = CharParentList[i].GetComponentInChildren<CharacterIcon>();
            if (_charIcon == null)
            {
                string _strPath = string.Format("{0}{1}", MBResConst.UI_PREFAB_PATH, "N_CardCharacter_Small_0518");
                _charIcon = MBUtil.LoadPrefabOrigTransform(_strPath, CharParentList[i].gameObject).GetComponent<CharacterIcon>();
                _charIcon.gameObject.SetActive(false);

                m_charIconList.Add(_charIcon);
            }

            if (_charIcon != null)
            {
                if (_charIcon.gameObject.activeSelf)
                    continue;

                _charIcon.gameObject.SetActive(true);
                _charIcon.SetCharacterInScroll(_charData, 0.85f, true, true);
                _charIcon.CloseBT(true);
                // The icon stores its slot index, and its click handler, attached only once, calls
                // OnClickUnselectCharacter.
                _charIcon.AdventureEquipIndex = i;
                if (_charIcon.GetComponent<UIButton>().onClick.Count == 0)
                {
                    EventDelegate.Set(_charIcon.GetComponent<UIButton>().onClick, _charIcon.OnClickUnselectCharacter);
                }

                break;
            }
        }

        // Records the pick in FMAdventureData and marks its type as equipped before the rate and
        // the start button are refreshed.
        FMAdventureData.TempInvenIDList.Add(_charData.m_i64InvenId);
        FMAdventureData.SetEquipDuplicate(_charData.m_objChar.m_nType, true);
        RefreshSucceccRate();
        base.gameObject.GetComponentInParent<FMAdventureReadyPopup>().SetStartButtonState(m_charIconList.Count > 0);
    }

    public MBInfoCharacterData DeselectCharacter(MBInfoCharacterData _charData)
    {
        for (int i = 0; i < CharParentList.Count; i++)
        {
            CharacterIcon _charIcon = CharParentList[i].GetComponentInChildren<CharacterIcon>();
            if (_charIcon == null)
            {   
                continue;
            }

            // The matching icon leaves the list and is cleared and hidden, but it stays in its
            // slot, so a later SelectCharacter reuses it instead of loading a new prefab.
            if (_charIcon.ID == _charData.m_i64InvenId)
            {
                m_charIconList.Remove(_charIcon);
                _charIcon.CloseBT(false);
                _charIcon.ResetCharacterData();
                _charIcon.gameObject.SetActive(false);
                break;
            }
        }

        FMAdventureData.TempInvenIDList.Remove(_charData.m_i64InvenId);
        RefreshSucceccRate();
        base.gameObject.GetComponentInParent<FMAdventureReadyPopup>().SetStartButtonState(m_charIconList.Count > 0);

        return _charData;
    }

    public bool IsFull()
    {
        // Uses exact equality with CharacterMaxCount; for example, 3 listed icons with a maximum
        // of 3 count as full.
        return m_charIconList.Count == m_adventureInfo.CharacterMaxCount;
    }

    /// <summary>
    /// True when any listed icon already holds a character of the given type.
    /// </summary>
    public bool IsDuplicate(int _nType)
    {
        for (int i = 0; i < m_charIconList.Count; i++)
        {
            if (m_charIconList[i].CharacterCardInfo.m_objChar.m_nType == _nType)
            {
                return true;
            }
        }
        return false;
    }

    private void RefreshSucceccRate()
    {
        // Sums both bonuses over every listed icon; for example, grade/level 30 and condition 15
        // give 45 points.
        int _nGradeLevelPoint = 0;
        int _nConditionPoint = 0;
        for (int i = 0; i < m_charIconList.Count; i++)
        {
            MBInfoCharacterData _info = m_charIconList[i].CharacterCardInfo;
            _nGradeLevelPoint += FMAdventureData.GetGradeLevelBonus(_info.m_objChar.m_eGrade, _info.m_nLevel);
            _nConditionPoint += FMAdventureData.GetConditionBonus(m_adventureInfo.AdventureIdx, _info);
        }

        SetSuccessRate(_nGradeLevelPoint + _nConditionPoint);
    }

    private void SetSuccessRate(int _nPoint)
    {
        // The description shows only at zero points and the rate label only above zero. Example:
        // 45 points against RequiredPoint 60 gives 0.75 and is shown as 75, while 90 points gives
        // 1.5, is clamped to 1 and is shown as 100.
        EquipDesc.enabled = _nPoint == 0;
        SuccessRate.enabled = (_nPoint > 0);
        float _fSuccessRate = (float)_nPoint / m_adventureInfo.RequiredPoint;
        if (_fSuccessRate > 1.0f)
        {
            _fSuccessRate = 1.0f;
        }
        RateProg.value = _fSuccessRate;
        int _nRate = Mathf.FloorToInt(_fSuccessRate * 100f);
        SuccessRate.text = string.Format(MBText.adventure_success, _nRate);
    }
}
