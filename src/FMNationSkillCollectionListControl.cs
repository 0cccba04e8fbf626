/*
 * Drives the scrolling list in the nation skill collection popup. InitSkillList builds one entry
 * per grade of every open design skill, groups the entries by grade and fills the optimized grid.
 * The grid calls back into OnElementDetailUpdate to fill each visible element from
 * m_showSkillList. Grade toggles rebuild m_showSkillList from the grade groups, and RefreshList
 * redraws the grid and shows the first entry in the popup's view panel. The selected grid object
 * index is shared by SelectSkill, the element callback and RefreshList to place the yellow
 * highlight.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMNationSkillCollectionListControl : MonoBehaviour
{
    public UILabel GradeSelectBtnTitle;

    public MBGridOptimized SkillGrid;
    public UIScrollView SkillScroll;

    public List<UILabel> ToggleTitleList = new List<UILabel>();

    public GameObject SortSetObj;

    private int m_nSelectedObjIndex = -1;

    private bool m_bListInit = false;
    private bool m_bToggleInit = false;

    private List<FMNationSkillServerData> m_skillCollectionList = new List<FMNationSkillServerData>();
    private List<FMNationSkillServerData> m_showSkillList= new List<FMNationSkillServerData>();
    private Dictionary<int, List<FMNationSkillServerData>> m_gradeSortDic = new Dictionary<int, List<FMNationSkillServerData>>();
    
    public void InitSkillList()
    {
        SetString();
        SetSkillCollectionList();

        SkillGrid.OnElementDetailUpdate = OnElementDetailUpdate;

        // The row count comes from m_skillCollectionList, while elements are filled from
        // m_showSkillList. After SetSkillCollectionList both hold the same entries in a different
        // order.
        for (int i = 0; i < m_skillCollectionList.Count; i++)
        {
            SkillGrid.InsertObject(i, 0);
            SkillGrid.SetObject(i, 0, i);
        }

        SkillGrid.resetPosAll();
        SkillScroll.ResetPosition();
    }

    public void RefreshList()
    {
        SkillGrid.RemoveAll();

        // Relies on the collection popup being the top popup. The shown list must be non-empty,
        // because its first entry is shown in the view panel and selected.
        FMNationSkillCollectionPopup popup = MBPopupLayer.GetTopPopup() as FMNationSkillCollectionPopup;
        FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(m_showSkillList[0].id);
        popup.ViewControl.InitSkillView(designData, m_showSkillList[0]);
        m_nSelectedObjIndex = 0;

        for (int i = 0; i < m_showSkillList.Count; i++)
        {
            SkillGrid.InsertObject(i, 0);
            SkillGrid.SetObject(i, 0, i);
        }

        SkillGrid.RefreshScrollElement();
        SkillGrid.resetPosAll();
        SkillScroll.ResetPosition();
        // Scrolling turns on only above 12 entries: 12 entries stay fixed and 13 can scroll.
        SkillScroll.enabled = m_showSkillList.Count > 12;

    }

    public void SelectSkill(int _nObjIndex)
    {
        // Only clears the old highlight. The element callback sets the new one when it redraws the
        // object matching the stored index.
        if(m_nSelectedObjIndex > -1 && SkillGrid.Elements[m_nSelectedObjIndex].gameObject != null)
        {
            SkillGrid.Elements[m_nSelectedObjIndex].gameObject.GetComponent<FMShopSkillListItem>().m_goSelect_Yellow.SetActive(false);
        }

        m_nSelectedObjIndex = _nObjIndex;
    }

    public void OnValueChange(bool _bValue, int _nButtonIndex)
    {
        // Calls are ignored until one arrives for button index 2. That call is ignored too, and
        // only later changes rebuild the list.
        if (m_bToggleInit == false)
        {
            if (_nButtonIndex == 2)
            {
                m_bToggleInit = true;
            }

            return;
        }

        m_showSkillList.Clear();

        if (_nButtonIndex == 0)
        {
            GradeSelectBtnTitle.text = MBText.menu_skill_grade_0;

            foreach (var item in m_gradeSortDic)
            {
                m_showSkillList.AddRange(item.Value);
            }
        }
        else if (_nButtonIndex > 0)
        {
            // Buttons 5, 4 and 3 each show the single grade of the same number, while button 2
            // combines grades 1 and 2.
            if (_nButtonIndex == 5)
            {
                GradeSelectBtnTitle.text = MBText.menu_skill_grade_1;
                m_showSkillList.AddRange(m_gradeSortDic[_nButtonIndex]);
            }
            else if (_nButtonIndex == 4)
            {
                GradeSelectBtnTitle.text = MBText.menu_skill_grade_2;
                m_showSkillList.AddRange(m_gradeSortDic[_nButtonIndex]);
            }
            else if (_nButtonIndex == 3)
            {
                GradeSelectBtnTitle.text = MBText.menu_skill_grade_3;
                m_showSkillList.AddRange(m_gradeSortDic[_nButtonIndex]);
            }
            else if (_nButtonIndex == 2)
            {
                GradeSelectBtnTitle.text = MBText.menu_skill_grade_4;
                m_showSkillList.AddRange(m_gradeSortDic[1]);
                m_showSkillList.AddRange(m_gradeSortDic[2]);
            }
        }
        
        // Reversing puts the last added entries first. For button 2, grade 2 entries come first in
        // reverse order, then grade 1.
        m_showSkillList.Reverse();

        // Only a toggle turning on redraws the grid, but the list is rebuilt and the menu closed
        // for either value.
        if (_bValue == true)
        {
            RefreshList();
        }

        SortSetObj.SetActive(false);
    }

    public void OnClickGradeSelectMenu()
    {
        SortSetObj.SetActive(!SortSetObj.activeSelf);
    }

    private void SetSkillCollectionList()
    {
        m_skillCollectionList.Clear();

        for (int i = 0; i < MBDesignData.m_listNationSkillDesignData.Count; i++)
        {
            // Each grade from start_grade to max_grade inclusive becomes one entry, e.g. start 2
            // and max 4 give grades 2, 3 and 4. Skills whose is_open is not 1 add none.
            for (int j = MBDesignData.m_listNationSkillDesignData[i].start_grade; j <= MBDesignData.m_listNationSkillDesignData[i].max_grade; j++)
            {
                FMNationSkillServerData skillData = new FMNationSkillServerData();
                skillData.id = MBDesignData.m_listNationSkillDesignData[i].id;
                skillData.grade = j;

                if (MBDesignData.m_listNationSkillDesignData[i].is_open == 1)
                {
                    m_skillCollectionList.Add(skillData);
                    SetGradeSort(skillData.grade, skillData);
                }
            }
        }


        // The initial view holds every grade group, reversed in the same way as the all-grades
        // toggle.
        foreach (var item in m_gradeSortDic)
        {
            m_showSkillList.AddRange(item.Value);
        }

        m_showSkillList.Reverse();
    }

    private void SetGradeSort(int _nGrade, FMNationSkillServerData _data)
    {
        if(m_gradeSortDic.ContainsKey(_nGrade) == false)
        {
            m_gradeSortDic.Add(_nGrade, new List<FMNationSkillServerData>());
            m_gradeSortDic[_nGrade].Add(_data);
        }
        else
        {
            m_gradeSortDic[_nGrade].Add(_data);
        }
    }

    /// <summary>
    /// Grid fill callback: _nInfoIndex picks the data entry, and _nObjIndex is the grid object used
    /// for selection and click handling.
    /// </summary>
    private void OnElementDetailUpdate(int _nInfoIndex, int _nType, GameObject _obj, int _nObjIndex)
    {
        FMShopSkillListItem skillItem = _obj.GetComponent<FMShopSkillListItem>();
        skillItem.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, m_showSkillList[_nInfoIndex], null, false, 0.9f);
        skillItem.ObjIndex = _nObjIndex;
        EventDelegate.Set(_obj.GetComponent<UIButton>().onClick, skillItem.OnClickedNationSkillCollectionElement);

        bool bHave = MBUserInfo.Instance.HasSkill(skillItem.GetSkillData().id, skillItem.GetSkillData().grade);
        bool bEquip = MBUserInfo.Instance.IsEquipSkill(skillItem.GetSkillData().id, skillItem.GetSkillData().grade);
        
        // The status shows if the skill is owned or equipped. Equipped takes precedence, giving
        // the yellow colour and use text over the white have text.
        skillItem.CollectionStatObj.SetActive(bHave || bEquip == true);

        if(skillItem.CollectionStatObj.activeSelf == true)
        {
            skillItem.CollectionDesc.color = bEquip ? MBUtil.ColorBy256(255, 226, 32, 255) : Color.white;
            skillItem.CollectionDesc.text = bEquip ? MBText.menu_skill_use : MBText.menu_skill_have;
        }

        skillItem.m_goSelect_Yellow.SetActive(m_nSelectedObjIndex == _nObjIndex);
        skillItem.m_goSelect_Yellow.GetComponent<UISprite>().color = MBUtil.ColorBy256(139, 228, 0, 255);

        // The first time entry 0 is drawn it is clicked in code, so the view panel starts with
        // that skill. m_bListInit makes this happen only once.
        if (m_bListInit == false && _nInfoIndex == 0)
        {
            skillItem.OnClickedNationSkillCollectionElement();
            m_bListInit = true;
        }
    }

    private void SetString()
    {
        GradeSelectBtnTitle.text = MBText.menu_skill_grade_0;

        ToggleTitleList[0].text = MBText.menu_skill_grade_0;
        ToggleTitleList[1].text = MBText.menu_skill_grade_1;
        ToggleTitleList[2].text = MBText.menu_skill_grade_2;
        ToggleTitleList[3].text = MBText.menu_skill_grade_3;
        ToggleTitleList[4].text = MBText.menu_skill_grade_4;
    }
}
