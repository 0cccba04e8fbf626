/*
 * Shows the details of one nation skill in a popup. SetData looks up the skill's design record by
 * its server id and fills the name, the current-level and max-level effect texts, the line tag,
 * the equip-limit badge and the equipped nation, then picks which action buttons show. The open
 * mode that SetData stores decides what OnOffButtons does, so SetData must run before the buttons
 * are laid out or clicked. InitLink creates a single skill icon under m_tfSkillRoot the first time
 * it is needed and reuses it on later calls. The equip, release, level-up and merge handlers pass
 * that icon to the skill-manage scene only when it is the current scene, and all five click
 * handlers then close the popup with CloseStart.
 */
using UnityEngine;

public class FMNationSkillInfoPopup : MBPopupLayer
{
    /// <summary>
    /// Where the popup was opened from. OnOffButtons has cases only for Shop and SkillManage, so in
    /// Filter mode it leaves the button states unchanged.
    /// </summary>
    public enum eOpenArea
    {
        OpenArea_Shop = 0,
        OpenArea_SkillManage,
        Filter,
    }

    /// <summary>
    /// Joins MBResConst.UI_POPUP_PATH and the prefab name without adding any separator between
    /// them.
    /// </summary>
    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "SkillInfoPopup");

    [Header("[FMNationSkillInfoPopup]")]
    public UILabel m_lbTitle;
    public UILabel m_lbTitleShadow;
    public UILabel m_lbSkillName;
    public UILabel m_lbSkillText;
    public UILabel m_lbMaxTitle;
    public UILabel m_lbMaxText;
    public GameObject m_goMaxTitle;

    public UIButton m_btnSell;
    public UIButton m_btnSellOff;
    public UIButton m_btnEquip;
    public UIButton m_btnRelease;
    public UIButton m_btnLevelUp;
    public UIButton m_btnMerge;
    public UIButton m_btnLevelUpOff;

    public GameObject m_goCountryEmpty;
    public GameObject m_goCountry;
    public UISprite   m_sprFlag;
    public UILabel    m_lbNationName;

    [Header("[상점에서 사용]")]
    public UIButton m_btnOK;

    [Header("[프리팹]")]
    public Transform m_tfSkillRoot;
    public GameObject m_objSkill;
    /// <summary>
    /// Stays null until InitLink first runs, and SetData calls InitLink before it uses this field.
    /// </summary>
    private FMShopSkillListItem m_elSkill;
    public GameObject m_objLineTag;
    public UILabel m_labelLineTag;

    public GameObject m_objEquipLimit;
    public UILabel m_labelEquipLimit;

    /// <summary>
    /// Holds SkillManage until SetData overwrites it with the caller's open type.
    /// </summary>
    private FMNationSkillInfoPopup.eOpenArea m_eOpen = FMNationSkillInfoPopup.eOpenArea.OpenArea_SkillManage;

    /// <summary>
    /// Builds the icon only while m_elSkill is null, so repeated SetData calls reuse one icon
    /// instead of stacking copies under the root.
    /// </summary>
    public void InitLink()
    {
        if (null == m_elSkill)
        {
            GameObject objSkill = GameObject.Instantiate(m_objSkill);
            // Assigning transform.parent keeps the world position, so the scale and local position
            // are reset afterwards to place the icon at the root's origin.
            objSkill.transform.parent = m_tfSkillRoot;
            objSkill.transform.localScale = Vector3.one;
            objSkill.transform.localPosition = Vector3.zero;

            m_elSkill = objSkill.GetComponent<FMShopSkillListItem>();

            // The 101 depth offset is applied only when no offset exists yet, so it does not grow
            // each time the icon is set up.
            if (m_elSkill.GetAddDepth() == 0)
            {
                m_elSkill.AddDepth(101);
            }
        }
    }

    public void SetData(FMNationSkillServerData inputData, FMNationSkillInfoPopup.eOpenArea openType)
    {
        Debug.Log1("SetData");
        // Every text and limit below comes from this record, so the server id must exist in the
        // design data.
        FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(inputData.id);

        m_eOpen = openType;

        // The string "0" in description_6 means there is no line tag. In that case the tag is
        // hidden and, further down, the equip-limit badge sits at x 20 instead of 200.
        if ("0" == designData.description_6)
        {
            if (m_objLineTag != null)
            {
                m_objLineTag.SetActive(false);
            }
        }
        else
        {
            if (m_objLineTag != null)
            {
                m_objLineTag.SetActive(true);
            }

            if (m_labelLineTag != null)
            {
                m_labelLineTag.text = designData.description_6; ;
            }
        }

        // 장착가능수량
        if (m_objEquipLimit != null)
        {
            if ("0" == designData.description_6)
            {
                m_objEquipLimit.transform.localPosition = new Vector3(20, 26, 0);
            }
            else
            {
                m_objEquipLimit.transform.localPosition = new Vector3(200, 26, 0);
            }

            // The badge shows only when deck_limit is positive; at 0 or below it is hidden, but
            // its label is still formatted.
            if (0 < designData.deck_limit)
            {
                m_objEquipLimit.SetActive(true);
            }
            else
            {
                m_objEquipLimit.SetActive(false);
            }
        }

        if (m_labelEquipLimit != null)
        {
            // The {0} in menu_landmark_skill_limit receives deck_limit, so a limit of 3 puts 3
            // into the text.
            MBUtil.SetTextLabel(m_labelEquipLimit.gameObject, string.Format(MBText.menu_landmark_skill_limit, designData.deck_limit));
        }

        // Effect value for the same variety and grade at the current level, and on the next line
        // at max_level. These values fill the {0} in description and description_3.
        int nGradeLv = MBDesignData.GetSkillActivePctData(designData.skill_variety, inputData.grade, inputData.level);
        int nMaxGradeLv = MBDesignData.GetSkillActivePctData(designData.skill_variety, inputData.grade, designData.max_level);

        m_lbSkillName.text = designData.name;
        m_lbSkillText.text = string.Format(designData.description, nGradeLv);

        // A skill whose max_level and basic_max_level are both 0 cannot be upgraded. The max title
        // is hidden, the cannot-upgrade text is shown and only the disabled level-up button stays
        // visible.
        if (designData.max_level == 0 && designData.basic_max_level == 0)
        {
            m_goMaxTitle.SetActive(false);
            m_lbMaxTitle.text = string.Empty;
            m_lbMaxText.text = MBText.menu_skill_popup_cant_upgrade;
            AllOffButtons();
        }
        else
        {
            m_goMaxTitle.SetActive(true);
            // With max_level 5, the title starts with MAX+5.
            m_lbMaxTitle.text = string.Format("MAX+{0}강화시", designData.max_level);
            m_lbMaxText.text = string.Format(designData.description_3, nMaxGradeLv);
            // The first flag is true when deck_nation_code is nonzero. The second is true once
            // level reaches max_level; for example, level 5 with max_level 5 shows merge instead
            // of level-up in skill-manage mode.
            OnOffButtons((0 != inputData.deck_nation_code), (designData.max_level <= inputData.level));
        }

        //현재 아이템 생성
        InitLink();

        // A deck_nation_code of 0 means no nation, so the empty slot shows and the name is
        // cleared. Any other value is cast to MB_NATION to get the flag sprite and the name.
        if (0 == inputData.deck_nation_code)
        {
            m_goCountryEmpty.SetActive(true);
            m_goCountry.SetActive(false);
            m_lbNationName.text = string.Empty;
        }
        else
        {
            m_goCountryEmpty.SetActive(false);
            m_goCountry.SetActive(true);
            m_sprFlag.spriteName = MBNationData.GetNationSpriteName((MB_NATION)inputData.deck_nation_code);
            m_lbNationName.text = MBNationData.GetNationName((MB_NATION)inputData.deck_nation_code);
        }

        // Runs after InitLink, so m_elSkill exists even on the first SetData call.
        m_elSkill.SetData_NoFlag(FMShopSkillListItem.eViewType.ViewType_Normal, inputData, null, false, 0.83f);
    }

    /// <summary>
    /// Hides every action button, including OK, and shows only m_btnLevelUpOff. OnOffButtons never
    /// changes m_btnLevelUpOff.
    /// </summary>
    public void AllOffButtons()
    {
        m_btnSell.gameObject.SetActive(false);
        m_btnSellOff.gameObject.SetActive(false);
        m_btnEquip.gameObject.SetActive(false);
        m_btnRelease.gameObject.SetActive(false);
        m_btnLevelUp.gameObject.SetActive(false);
        m_btnMerge.gameObject.SetActive(false);
        m_btnOK.gameObject.SetActive(false);

        m_btnLevelUpOff.gameObject.SetActive(true);
    }

    // 공개운영 권역에 따라 버튼 정리
    public void OnOffButtons(bool isEquip, bool isMaxLv)
    {
        // Shop mode shows only OK. SkillManage shows level-up below max level and merge at max
        // level, never both. Filter matches no case.
        switch (m_eOpen)
        {
            case FMNationSkillInfoPopup.eOpenArea.OpenArea_Shop:
                {
                    m_btnSell.gameObject.SetActive(false);
                    m_btnSellOff.gameObject.SetActive(false);
                    m_btnEquip.gameObject.SetActive(false);
                    m_btnRelease.gameObject.SetActive(false);
                    m_btnLevelUp.gameObject.SetActive(false);
                    m_btnMerge.gameObject.SetActive(false);
                    m_btnOK.gameObject.SetActive(true);
                }
                break;

            case FMNationSkillInfoPopup.eOpenArea.OpenArea_SkillManage:
                {
                    m_btnSell.gameObject.SetActive(false);
                    m_btnSellOff.gameObject.SetActive(false);
                    m_btnEquip.gameObject.SetActive(false);
                    m_btnRelease.gameObject.SetActive(false);
                    m_btnLevelUp.gameObject.SetActive(!isMaxLv);
                    m_btnMerge.gameObject.SetActive(isMaxLv);
                    m_btnOK.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Calls into the scene only when the current state is the nation-skill manage scene and also
    /// casts to Scene300SkillManage. In any other scene the click only closes the popup.
    /// </summary>
    public void OnClickedEquip()
    {
        MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();
        if (null != sceneState && MB_SCENE._300_NATION_SKILL_MANAGE == sceneState.m_eScene)
        {
            Scene300SkillManage SkillManageScene = sceneState as Scene300SkillManage;

            if (null != SkillManageScene)
            {
                SkillManageScene.OnClickedEquipSkill(m_elSkill);
            }
        }

        // Runs whether or not the scene was found.
        CloseStart();
    }

    /// <summary>
    /// Same scene check as OnClickedEquip; it forwards the icon to the release handler.
    /// </summary>
    public void OnClickedRelease()
    {
        MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();
        if (null != sceneState && MB_SCENE._300_NATION_SKILL_MANAGE == sceneState.m_eScene)
        {
            Scene300SkillManage SkillManageScene = sceneState as Scene300SkillManage;

            if (null != SkillManageScene)
            {
                SkillManageScene.OnClickedReleaseSkill(m_elSkill);
            }
        }

        CloseStart();
    }

    public void OnClickedLevelUp()
    {
        MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();
        if (null != sceneState && MB_SCENE._300_NATION_SKILL_MANAGE == sceneState.m_eScene)
        {
            Scene300SkillManage SkillManageScene = sceneState as Scene300SkillManage;

            if (null != SkillManageScene)
            {
                SkillManageScene.OnClickedGoLevelUp(m_elSkill);
            }
        }

        CloseStart();
    }

    public void OnClickedMerge()
    {
        MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();
        if (null != sceneState && MB_SCENE._300_NATION_SKILL_MANAGE == sceneState.m_eScene)
        {
            Scene300SkillManage SkillManageScene = sceneState as Scene300SkillManage;

            if (null != SkillManageScene)
            {
                SkillManageScene.OnClickedGoMerge(m_elSkill);
            }
        }

        CloseStart();
    }

    public void OnClickedSell()
    {
        MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();
        if (null != sceneState && MB_SCENE._300_NATION_SKILL_MANAGE == sceneState.m_eScene)
        {
            Scene300SkillManage SkillManageScene = sceneState as Scene300SkillManage;

            if (null != SkillManageScene)
            {
            }
        }

        CloseStart();
    }
}
