/*
 * Fills a scrolling grid of character icons for a collection screen and filters it by grade.
 * InitCollectionList sorts characters into grade buckets in m_gradeSortDic and copies them all
 * into m_showCharacterList, which the grid reads through OnElementDetailUpdate when it draws an
 * element. Grade toggles call OnValueChange, which rebuilds m_showCharacterList from the buckets
 * and calls RefreshList to refill the grid and show the first character in the top popup.
 * m_nSelectedObjIndex is shared by SelectCharacter, RefreshList and the element update to decide
 * which icon is highlighted.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMFriendsCollectionListControl : MonoBehaviour
{
    public UILabel GradeSelectBtnTitle;
    public MBGridOptimized CharacterGrid;
    public UIScrollView CharacterScrollView;
    public GameObject SortSetObj;

    public List<UILabel> ToggleTitleList = new List<UILabel>(); //0 : 노브랜드, 1 : 브론즈, 2 : 실버, 3 : 골드, 4 : 다이아
    public List<UIToggle> ToggleList = new List<UIToggle>();

    /// <summary>
    /// Object index of the highlighted icon; -1 means none.
    /// </summary>
    int m_nSelectedObjIndex = -1;

    List<MBCharacterData> m_showCharacterList = new List<MBCharacterData>();
    Dictionary<MB_CARD_GRADE, List<MBCharacterData>> m_gradeSortDic = new Dictionary<MB_CARD_GRADE, List<MBCharacterData>>();

    bool m_bToggleInit = false;
    bool m_bPopupInit = false;

    /// <summary>
    /// Appends to both collections without clearing them, so a second call would list every
    /// character twice.
    /// </summary>
    public void InitCollectionList(List<MBCharacterData> _characterDataList)
    {
        for (int i = 0; i < _characterDataList.Count; ++i)
        {
            // Grades above LV_2 keep their own bucket, and grades below LV_3 are grouped into the
            // LV_3 bucket. Every character still enters the full list.
            if (_characterDataList[i].m_eGrade > MB_CARD_GRADE.LV_2)
            {
                SetGradeSort(_characterDataList[i].m_eGrade, _characterDataList[i]);
            }
            else if(_characterDataList[i].m_eGrade < MB_CARD_GRADE.LV_3)
            {
                SetGradeSort(MB_CARD_GRADE.LV_3, _characterDataList[i]);
            }

            m_showCharacterList.Add(_characterDataList[i]);
        }

        CharacterGrid.OnElementDetailUpdate = OnElementDetailUpdate;
        for (int i = 0; i < m_showCharacterList.Count; i++)
        {
            CharacterGrid.InsertObject(i);
            CharacterGrid.SetObject(i, 0, i);
        }
        CharacterGrid.resetPosAll();
        CharacterScrollView.ResetPosition();

        SetString();
    }

    /// <summary>
    /// Expects a non-empty m_showCharacterList and a Popup_FriendsCollection as the top popup. The
    /// first character is shown in that popup, and the selection moves to index 0 before the grid
    /// is refilled.
    /// </summary>
    public void RefreshList()
    {
        CharacterGrid.RemoveAll();
        Popup_FriendsCollection popup_FriendsCollection = MBPopupLayer.GetTopPopup() as Popup_FriendsCollection;
        popup_FriendsCollection.ViewControl.RefreshView(m_showCharacterList[0]);
        m_nSelectedObjIndex = 0;

        for (int i = 0; i < m_showCharacterList.Count; i++)
        {
            CharacterGrid.InsertObject(i);
            CharacterGrid.SetObject(i, 0, i);
        }

        CharacterGrid.RefreshScrollElement();
        CharacterGrid.resetPosAll();
        CharacterScrollView.ResetPosition();
    }

    //선택된 캐릭터 아이콘 하이라이드 표시
    public void SelectCharacter(int _nObjIndex)
    {
        if (m_nSelectedObjIndex > -1 && CharacterGrid.Elements.Count > m_nSelectedObjIndex)
        {
            if (CharacterGrid.Elements[m_nSelectedObjIndex].gameObject != null)
            {
                CharacterGrid.Elements[m_nSelectedObjIndex].gameObject.GetComponent<CharacterIcon>().m_selectMain.SetActive(false);
            }
        }
        m_nSelectedObjIndex = _nObjIndex;
    }

    public void OnClickGradeSelectMenu()
    {
        SortSetObj.SetActive(!SortSetObj.activeSelf);
    }

    public void OnValueChange(bool _bValue, int _nButtonIndex)
    {
        // Calls are dropped until one comes while UIToggle.current is the fifth toggle. That call
        // is dropped too but sets m_bToggleInit, so only later calls filter the list.
        if(m_bToggleInit == false)
        {
            if (UIToggle.current == ToggleList[4])
            {
                m_bToggleInit = true;
            }

            return;
        }

        m_showCharacterList.Clear();

        if (_nButtonIndex == 0)
        {
            GradeSelectBtnTitle.text = MBText.friends_grade_0;

            // Index 0 shows all buckets joined in the dictionary's enumeration order.
            Dictionary<MB_CARD_GRADE, List<MBCharacterData>>.Enumerator gradeEtor = m_gradeSortDic.GetEnumerator();
            while (gradeEtor.MoveNext())
            {
                m_showCharacterList.AddRange(gradeEtor.Current.Value);
            }
        }
        else if (_nButtonIndex > 0)
        {
            // Button indices run opposite to ToggleTitleList: button 5 takes friends_grade_1 and
            // button 2 takes friends_grade_4, while button 1 leaves the title unchanged.
            if (_nButtonIndex == 5)
            {
                GradeSelectBtnTitle.text = MBText.friends_grade_1;
            }
            else if (_nButtonIndex == 4)
            {
                GradeSelectBtnTitle.text = MBText.friends_grade_2;
            }
            else if (_nButtonIndex == 3)
            {
                GradeSelectBtnTitle.text = MBText.friends_grade_3;
            }
            else if (_nButtonIndex == 2)
            {
                GradeSelectBtnTitle.text = MBText.friends_grade_4;
            }

            // The button index is cast to a grade; a grade with no bucket throws
            // KeyNotFoundException.
            m_showCharacterList.AddRange(m_gradeSortDic[(MB_CARD_GRADE)_nButtonIndex]);
        }

        // The list is rebuilt on every call, but the grid is refilled only for the toggle that
        // turns on.
        if(_bValue == true)
        {
            RefreshList();
        }

        SortSetObj.SetActive(false);
    }

    void SetGradeSort(MB_CARD_GRADE _eGrade, MBCharacterData _data)
    {
        if (m_gradeSortDic.ContainsKey(_eGrade) == false)
        {
            m_gradeSortDic.Add(_eGrade, new List<MBCharacterData>());
            m_gradeSortDic[_eGrade].Add(_data);
        }
        else
        {
            m_gradeSortDic[_eGrade].Add(_data);
        }
    }

    /// <summary>
    /// _nIndex picks the character from m_showCharacterList, while _nObjIndex identifies the reused
    /// icon object and is the value the selection is compared against.
    /// </summary>
    private void OnElementDetailUpdate(int _nIndex, int _nType, GameObject _obj, int _nObjIndex)
    {
        CharacterIcon characterIcon = _obj.GetComponent<CharacterIcon>();
        characterIcon.SetCharacter(m_showCharacterList[_nIndex]);
        characterIcon.ObjIndex = _nObjIndex;
        // The click handler is bound only when the button has none, so a reused icon does not
        // collect duplicate handlers.
        if (_obj.GetComponent<UIButton>().onClick.Count == 0) EventDelegate.Set(_obj.GetComponent<UIButton>().onClick, characterIcon.OnClickCharCollection);
        
        bool isHaveCharacter = MBUserInfo.Instance.HasCharacter(m_showCharacterList[_nIndex].m_nId);
        characterIcon.CollectionStateObj.SetActive(isHaveCharacter);
        // Owned characters get a status label: the character currently in use shows friends_use in
        // a custom tint, and others show friends_have in white.
        if(characterIcon.CollectionStateObj.activeSelf == true)
        {
			if (MBUserInfo.Instance.usingCharacter.m_nId == m_showCharacterList[_nIndex].m_nId)
            {
                characterIcon.CollectionDesc.text = MBText.friends_use;
                characterIcon.CollectionDesc.color = MBUtil.ColorBy256(255, 226, 32, 255);
            }
            else
            {
                characterIcon.CollectionDesc.text = MBText.friends_have;
                characterIcon.CollectionDesc.color = Color.white;
            }
        }
        characterIcon.m_selectMain.SetActive(m_nSelectedObjIndex == _nObjIndex);
        characterIcon.m_selectMain.GetComponent<UISprite>().color = MBUtil.ColorBy256(139, 228, 0, 255);

        // The first time the element for list index 0 is drawn, its click handler is invoked once
        // as if clicked; m_bPopupInit stops any repeat.
        if(m_bPopupInit == false)
        {
            if(_nIndex == 0)
            {
                characterIcon.OnClickCharCollection();
                m_bPopupInit = true;
            }
        }
    }

    /// <summary>
    /// Resets the dropdown title to the all-grades text, together with the five toggle captions.
    /// </summary>
    void SetString()
    {
        GradeSelectBtnTitle.text = MBText.friends_grade_0;

        ToggleTitleList[0].text = MBText.friends_grade_0;
        ToggleTitleList[1].text = MBText.friends_grade_1;
        ToggleTitleList[2].text = MBText.friends_grade_2;
        ToggleTitleList[3].text = MBText.friends_grade_3;
        ToggleTitleList[4].text = MBText.friends_grade_4;
    }
}
