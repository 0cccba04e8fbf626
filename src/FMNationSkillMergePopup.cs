/*
 * Shows a merged skill's name, its icon and its description_3 text, filled with the effect value
 * at the skill's grade and level, and closes when OK is clicked.
 */
using UnityEngine;

public class FMNationSkillMergePopup : MBPopupLayer
{
    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_SkillMerge");

    [Header("[FMNationSkillMergePopup]")]
    public UILabel m_lbName;
    public UILabel m_lbSkillDesc;

    [Header("[프리팹]")]
    public Transform m_rootSkillIcon;
    public GameObject m_prefabSkillIcon;

    private FMShopSkillListItem m_elSkill;

    /// <summary>
    /// Creates the icon under m_rootSkillIcon only once. SetData calls this before it uses
    /// m_elSkill, so the first call works without any earlier setup.
    /// </summary>
    public void InitLink()
    {
        if( null == m_elSkill )
        {
            GameObject SkillIcon = GameObject.Instantiate(m_prefabSkillIcon);
            SkillIcon.transform.parent = m_rootSkillIcon;
            SkillIcon.transform.localScale = Vector3.one;
            SkillIcon.transform.localPosition = Vector3.zero;
            
            m_elSkill = SkillIcon.GetComponent<FMShopSkillListItem>();
        }
    }

    public void SetData(FMNationSkillServerData inputData)
    {
        FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(inputData.id);

        m_lbName.text = designData.name;

        int nGradeLv = MBDesignData.GetSkillActivePctData(designData.skill_variety, inputData.grade, inputData.level);
        // The {0} in description_3 receives the effect value for the skill's variety, grade and
        // level.
        m_lbSkillDesc.text = string.Format( designData.description_3, nGradeLv );

        InitLink();

        m_elSkill.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, inputData, null, false, 1.2f);
    }

    public void OnClickedOK()
    {
        CloseStart();
    }
}
