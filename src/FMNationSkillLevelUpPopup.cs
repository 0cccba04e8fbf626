/*
 * Shows the result of a skill level-up attempt, with one panel for success and one for failure.
 * SetData fills both panels from the design record, uses InitLink to create one icon under each
 * root the first time, activates the panel that matches the result and plays the matching sound.
 * On success the shared descriptions use the value at level minus one and m_lbSkillLvDesc uses the
 * value at level; on failure both use level.
 */
using UnityEngine;

public class FMNationSkillLevelUpPopup : MBPopupLayer {

    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_SkillLevelUp");

    [Header("[FMNationSkillLevelUpPopup]")]
    public GameObject m_goSuccess;
    public GameObject m_goFailed;

    [Header("[성공팝업]")]
    public UILabel m_lbName_01;
    public UILabel m_lbSkillDesc_01;
    public UILabel m_lbSkillLvDesc;

    [Header("[실패팝업]")]
    public UILabel m_lbName_02;
    public UILabel m_lbSkillDesc_02;

    [Header("[프리팹]")]
    public Transform m_rootSkillIcon_01;
    public Transform m_rootSkillIcon_02;
    public GameObject m_prefabSkillIcon;

    private FMShopSkillListItem m_elSkill_01;
    private FMShopSkillListItem m_elSkill_02;

    /// <summary>
    /// Each icon is created once, so repeated SetData calls reuse the same two icons.
    /// </summary>
    public void InitLink()
    {
        if (null == m_elSkill_01)
        {
            GameObject SkillIcon = GameObject.Instantiate(m_prefabSkillIcon);
            SkillIcon.transform.parent = m_rootSkillIcon_01;
            SkillIcon.transform.localScale = Vector3.one;
            SkillIcon.transform.localPosition = Vector3.zero;

            m_elSkill_01 = SkillIcon.GetComponent<FMShopSkillListItem>();
        }

        if (null == m_elSkill_02)
        {
            GameObject SkillIcon = GameObject.Instantiate(m_prefabSkillIcon);
            SkillIcon.transform.parent = m_rootSkillIcon_02;
            SkillIcon.transform.localScale = Vector3.one;
            SkillIcon.transform.localPosition = Vector3.zero;

            m_elSkill_02 = SkillIcon.GetComponent<FMShopSkillListItem>();
        }
    }

    public void SetData(FMNationSkillServerData inputData, bool bSuccess)
    {
        FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(inputData.id);

        m_lbName_01.text = designData.name;
        m_lbName_02.text = designData.name;

        // For example, a success at level 4 shows the level-3 value in both panel descriptions and
        // the level-4 value in m_lbSkillLvDesc.
        int nGradeLv = MBDesignData.GetSkillActivePctData(designData.skill_variety, inputData.grade, bSuccess ? inputData.level - 1 : inputData.level);
        m_lbSkillDesc_01.text = string.Format(designData.description_3, nGradeLv);
        m_lbSkillDesc_02.text = string.Format(designData.description_3, nGradeLv);

        int nMaxGradeLv = MBDesignData.GetSkillActivePctData(designData.skill_variety, inputData.grade, inputData.level);
        m_lbSkillLvDesc.text = string.Format(designData.description_3, nMaxGradeLv);

        // Runs before the icons are used, so both exist even on the first call.
        InitLink();

        m_goSuccess.SetActive(bSuccess);
        m_goFailed.SetActive(!bSuccess);

        // Both icons get the same skill data and the same 1.2 factor.
        m_elSkill_01.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, inputData, null, false, 1.2f);
        m_elSkill_02.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, inputData, null, false, 1.2f);
        
        // The sound follows the same flag that picked the visible panel.
        if (bSuccess)
        {
            MBSoundManager.Instance().PlayOneShot("skill_upgrade_success");
        }
        else
        {
            MBSoundManager.Instance().PlayOneShot("skill_upgrade_fail");
        }
    }

    public void OnClickedOK()
    {
        CloseStart();
    }
}
