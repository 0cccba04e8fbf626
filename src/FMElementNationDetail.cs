/*
 * Shows the detail of one nation skill slot in one of three states: a mounted skill with name,
 * formatted description and release button, an empty slot, or a locked slot. Each state setter
 * clears the labels it does not use, makes sure the icon exists through InitLink, picks a
 * background through SetBg and puts the icon into the matching view. The click helpers wire NGUI
 * callbacks with one bound argument, for the whole row and for the release button.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMElementNationDetail : MonoBehaviour
{
    public List<GameObject> m_listBg;
    public UILabel m_lbText;
    public UILabel m_lbName;
    public UILabel m_lbDesc;
    public GameObject m_objSkill;

    private FMShopSkillListItem m_elSkill;
    public UIButton m_btnRelease;

    private int m_nSkillType = -1;

    /// <summary>
    /// Instantiates the icon once as a child of this object, 190 units left of its centre, and
    /// keeps it for all later state changes.
    /// </summary>
    public void InitLink()
    {
        if (m_elSkill == null)
        {
            GameObject objSkill = Instantiate(m_objSkill);
            objSkill.transform.parent = transform;
            objSkill.transform.localScale = Vector3.one;
            objSkill.transform.localPosition = new Vector3(-190, 0, 0);
            m_elSkill = objSkill.GetComponent<FMShopSkillListItem>();

            m_elSkill.gameObject.SetActive(true);

        }
    }

    public void SetData(FMNationSkillServerData inputData)
    {
        FMNationSkillDesignData nationSkillData = MBDesignData.GetNationSkillData(inputData.id);

        m_lbText.text = string.Empty;
        m_lbName.text = nationSkillData.name;
        // The description is a format string whose placeholder takes the active percentage
        // computed from the skill's variety, grade and level.
        m_lbDesc.text = string.Format(nationSkillData.description, MBDesignData.GetSkillActivePctData(nationSkillData.skill_variety, inputData.grade, inputData.level));

        InitLink();
        FMNationSkillDesignData sctData = MBDesignData.GetNationSkillData(inputData.id);
        SetBg(sctData.skill_type);
        m_elSkill.SetData_NoFlag(FMShopSkillListItem.eViewType.ViewType_Normal, inputData, null, false, 0.8f);

        // Only the mounted state shows the release button; the empty and locked states hide it.
        m_btnRelease.gameObject.SetActive(true);
    }

    public FMShopSkillListItem GetSkillIcon()
    {
        return m_elSkill;
    }

    public void SetData_NoneSkill(string text)
    {
        m_lbText.text = MBText.menu_skill_tap_skill_mount_empty;
        m_lbName.text = string.Empty;
        m_lbDesc.text = string.Empty;

        InitLink();
        SetBg(-1);


        m_elSkill.SetData_NoFlag(FMShopSkillListItem.eViewType.ViewType_Empty, null, null, false, 0.8f);

        m_btnRelease.gameObject.SetActive(false);
    }

    public void SetData_Lock(string text)
    {
        m_lbText.text = "슬롯이 잠겨있습니다.";
        m_lbName.text = string.Empty;
        m_lbDesc.text = string.Empty;

        InitLink();
        SetBg(-1);

        m_elSkill.SetData_NoFlag(FMShopSkillListItem.eViewType.ViewType_Lock, null, null, false, 0.8f);

        m_btnRelease.gameObject.SetActive(false);
    }

    public void AddOnClickEvent_ButtonRelease(MonoBehaviour target, string method, object value, System.Type type)
    {
        // Clearing first keeps exactly one handler. The target method must take a parameter,
        // because the delegate's first parameter is replaced with the given value and expected
        // type.
        m_btnRelease.onClick.Clear();
        EventDelegate ed = new EventDelegate(target, method);
        EventDelegate.Parameter pram = new EventDelegate.Parameter();
        pram.value = value;
        pram.expectedType = type;
        ed.parameters[0] = pram;
        EventDelegate.Add(m_btnRelease.onClick, ed);
    }

    public void AddOnClickEvent(MonoBehaviour target, string method, object value, System.Type type)
    {
        UIButton button = this.GetComponent<UIButton>();
        button.onClick.Clear();
        EventDelegate ed = new EventDelegate(target, method);
        EventDelegate.Parameter pram = new EventDelegate.Parameter();
        pram.value = value;
        pram.expectedType = type;
        ed.parameters[0] = pram;
        EventDelegate.Add(button.onClick, ed);
    }

    public void DeleteClickEvent()
    {
        UIButton button = this.GetComponent<UIButton>();
        button.onClick.Clear();
        m_btnRelease.onClick.Clear();
    }

    public void SetWidgetDepth(int depth)
    {
        UIWidget widget = this.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.depth = depth;
        }
    }

    public void SetBg(int skill_type)
    {
        // Caches the last type so repeated calls skip re-toggling. Because the cache starts at -1,
        // a first call with -1 returns without changing any background.
        if (m_nSkillType == skill_type)
            return;

        m_nSkillType = skill_type;

        // Exactly one background is active: type 0 shows index 1, type 1 index 2, type 2 index 3,
        // and any other value index 0.
        if (skill_type == 0)
        {
            for (int i = 0; i < m_listBg.Count; i++)
            {
                m_listBg[i].SetActive(i == 1);
            }
        }
        else if(skill_type == 1)
        {
            for (int i = 0; i < m_listBg.Count; i++)
            {
                m_listBg[i].SetActive(i == 2);
            }
        }
        else if (skill_type == 2)
        {
            for (int i = 0; i < m_listBg.Count; i++)
            {
                m_listBg[i].SetActive(i == 3);
            }
        }
        else
        {
            for (int i = 0; i < m_listBg.Count; i++)
            {
                m_listBg[i].SetActive(i == 0);
            }
        }
    }
}
