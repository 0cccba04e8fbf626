/*
 * Shows a skill balloon during play that stays until its animation finishes. Init fills the title
 * and text from one of three sources chosen by the show type: fixed character skill texts, six
 * numbered lucky-land texts, or nation skill design data. SetPos parents the balloon, picks which
 * arrow and icon to show, plays the left or right animation and starts DestroyCheck. It should run
 * after Init because it reads the skill index that Init stores. DestroyCheck polls the animator
 * and calls the completion callback once the animation is nearly done.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Skill Balloon in game
/// </summary>
public class FMSkillBalloon : MonoBehaviour
{
    public UILabel m_labelTitle;
    public UILabel m_labelContents;
    public UISprite m_spriteProfile;
    /// <summary>
    /// Init hides this warning marker and shows it again only for the Lucky and nation show types
    /// when _bWarring is true.
    /// </summary>
    public GameObject m_objWarring;
    public Animator m_aniMator;
    /// <summary>
    /// Stored by SetPos and invoked once by DestroyCheck.
    /// </summary>
    System.Action m_completeAction;
    /// <summary>
    /// Saved by Init and read by SetPos to look up the nation skill icon.
    /// </summary>
    private int m_nSkillIdx;
    /// <summary>
    /// Shown only for the Lucky show type.
    /// </summary>
    public GameObject m_objLuckIcon;

    /// <summary>
    /// nBuildingSkill is a lucky skill number 1 to 6 for Lucky, a nation skill index for the other
    /// non-character type, and only stored for Character. skillExp fills the money placeholder of
    /// the building-up texts, and m_bExpire swaps the nation description for its expired text.
    /// </summary>
    public void Init(FMSKillBalloonManager.BalloonShowType eShowType, FMSKillBalloonManager.BalloonSkillType eSkill, int nBuildingSkill, bool m_bExpire, int skillExp = 0, bool _bWarring = false)
    {
        m_nSkillIdx = nBuildingSkill;
        if (m_objWarring != null)
        {
            m_objWarring.SetActive(false);
        }
        if (eShowType == FMSKillBalloonManager.BalloonShowType.Character)
        {
            if (m_labelTitle != null)
            {
                // Skill types with no case leave the title unchanged.
                switch (eSkill)
                {
                    case FMSKillBalloonManager.BalloonSkillType.Bankrupt:
                        m_labelTitle.text = MBText.char_stat_name_10;
                        break;
                    case FMSKillBalloonManager.BalloonSkillType.MyBuildingUp:
                        m_labelTitle.text = MBText.char_stat_name_15;
                        break;
                    case FMSKillBalloonManager.BalloonSkillType.AllyBuildingUp:
                        m_labelTitle.text = MBText.char_stat_name_19;
                        break;

                }
            }
            if (m_labelContents != null)
            {
                switch (eSkill)
                {
                    case FMSKillBalloonManager.BalloonSkillType.Bankrupt:
                        m_labelContents.text = MBText.char_stat_substance_10;
                        break;
                    case FMSKillBalloonManager.BalloonSkillType.MyBuildingUp:
                        // skillExp goes into the text only when the user has a character in use;
                        // otherwise the skill name is repeated as the text.
                        if (MBUserInfo.Instance.usingCharacter != null)
                        {
                            m_labelContents.text = string.Format(MBText.char_nation_money, skillExp);
                        }
                        else
                        {
                            m_labelContents.text = MBText.char_stat_name_15;
                        }

                        break;
                    case FMSKillBalloonManager.BalloonSkillType.AllyBuildingUp:
                        if (MBUserInfo.Instance.usingCharacter != null)
                        {
                            m_labelContents.text = string.Format(MBText.char_alliance_money_1, skillExp);

                        }
                        else
                        {
                            m_labelContents.text = MBText.char_stat_name_19;
                        }
                        break;
                }

            }
        }
        else if (eShowType == FMSKillBalloonManager.BalloonShowType.Lucky)
        {
            if (m_objWarring != null && _bWarring)
            {
                m_objWarring.SetActive(true);
            }
            string name = string.Empty;
            string description = string.Empty;
            // Numbers outside 1 to 6 leave both strings empty, so the labels are cleared.
            switch (nBuildingSkill)
            {
                case 1:
                    name = MBText.land_lucky_skill_name_1;
                    description = MBText.land_lucky_skill_text_1;
                    break;
                case 2:
                    name = MBText.land_lucky_skill_name_2;
                    description = MBText.land_lucky_skill_text_2;
                    break;
                case 3:
                    name = MBText.land_lucky_skill_name_3;
                    description = MBText.land_lucky_skill_text_3;
                    break;
                case 4:
                    name = MBText.land_lucky_skill_name_4;
                    description = MBText.land_lucky_skill_text_4;
                    break;
                case 5:
                    name = MBText.land_lucky_skill_name_5;
                    description = MBText.land_lucky_skill_text_5;
                    break;
                case 6:
                    name = MBText.land_lucky_skill_name_6;
                    description = MBText.land_lucky_skill_text_6;
                    break;
            }
            if (m_labelTitle != null)
            {
                m_labelTitle.text = name;
            }
            if (m_labelContents != null)
            {
                m_labelContents.text = description;
            }
        }
        else
        {
            if (m_objWarring != null && _bWarring)
            {
                m_objWarring.SetActive(true);
            }
            // A missing design entry leaves both labels unchanged.
            FMNationSkillDesignData skillData = MBDesignData.GetNationSkillData(nBuildingSkill);
            if (m_labelTitle != null && skillData != null)
            {
                m_labelTitle.text = skillData.name;
            }
            if (m_labelContents != null && skillData != null)
            {
                // The first description is formatted with the value 1 as its only argument.
                string skillDescription = string.Format(skillData.description_1, 1);
                if (m_bExpire)
                {
                    // Expired skills use description_7 without formatting.
                    skillDescription = skillData.description_7;
                }
                m_labelContents.text = skillDescription;
            }
        }


    }

    /// <summary>
    /// Parents the balloon under the given transform, moves it and its children to the P2DEx layer,
    /// and sets its local position and unit scale. Both arrows and the lucky icon are hidden first,
    /// so only the one for the current show type ends up visible.
    /// </summary>
    public void SetPos(Transform parent, Vector3 vPos, MBChessMan _chessman, bool bLeft, System.Action _completeAction, FMSKillBalloonManager.BalloonShowType eShowType)
    {
        m_completeAction = _completeAction;
        // 플레이어 자식으로 처리 
        this.gameObject.transform.parent = parent;
        MBUtil.SetLayerIncludeChild(this.gameObject, (int)MBUtil.Layer.P2DEx);
        this.gameObject.transform.localPosition = vPos;
        this.gameObject.transform.localScale = Vector3.one;


        if (m_objLuckIcon != null)
        {
            m_objLuckIcon.SetActive(false);
        }


        // Found by path under Root; a missing child is skipped.
        Transform charArrow = this.transform.Find("Root/Bg_Arrow");
        if (charArrow != null)
        {
            charArrow.gameObject.SetActive(false);
        }

        Transform skillarrow = this.transform.Find("Root/Bg_Arrow_1");
        if (skillarrow != null)
        {
            skillarrow.gameObject.SetActive(false);
        }

        if (eShowType == FMSKillBalloonManager.BalloonShowType.Character)
        {
            // The profile arrow appears only when both the sprite and the chess man exist, and the
            // sprite then takes the character's thumbnail.
            if (m_spriteProfile != null && _chessman != null)
            {
                if (charArrow != null)
                {
                    charArrow.gameObject.SetActive(true);
                }

                m_spriteProfile.gameObject.SetActive(true);
                m_spriteProfile.spriteName = _chessman.CharacterData.m_strThumbFile;
            }
        }
        else if (eShowType == FMSKillBalloonManager.BalloonShowType.Lucky)
        {
            if (m_objLuckIcon != null)
            {
                m_objLuckIcon.SetActive(true);
            }
        }
        else
        {
            // Uses the index saved in Init, so an unknown index shows no arrow or icon.
            FMNationSkillDesignData skillData = MBDesignData.GetNationSkillData(m_nSkillIdx);
            if (skillData != null)
            {
                if (skillarrow != null)
                {
                    skillarrow.gameObject.SetActive(true);
                }

                m_spriteProfile.gameObject.SetActive(false);

                Transform skillIcon = this.transform.Find("Root/Bg_Arrow_1/Skill");
                if (skillIcon != null)
                {
                    var spr = skillIcon.GetComponent<UISprite>();
                    if (spr != null)
                    {
                        spr.gameObject.SetActive(true);
                        spr.spriteName = skillData.img_num;

                        // In competition mode, bonus and over-toll icons switch to their "_cpoint"
                        // variants, e.g. "icon_bonus_3" becomes "icon_bonus_3_cpoint".
                        if (MBGlobal.Instance().IsCompetition)
                        {
                            if (spr.spriteName.Contains("icon_bonus_") ||
                                 spr.spriteName.Contains("icon_over_toll_"))
                            {
                                spr.spriteName = string.Format("{0}_cpoint", spr.spriteName);
                            }
                        }
                    }
                }
            }
        }

        // Activated only after its content is set and before the animation starts.
        this.gameObject.SetActive(true);



        // bLeft picks the left- or right-facing animation state.
        if (bLeft == true)
        {
            m_aniMator.Play("CharSkillBalloon_ani_L");
        }
        else
        {
            m_aniMator.Play("CharSkillBalloon_ani_R");
        }

        // Started on the main frame's coroutine host, so the polling does not depend on this
        // balloon's own active state.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(DestroyCheck());
    }

    /// <summary>
    /// Checks layer 0 every 0.1 s; once the normalized time reaches 0.99, the callback runs once
    /// and the loop ends. The balloon is not destroyed here, so its removal is left to the
    /// callback.
    /// </summary>
    IEnumerator DestroyCheck()
    {
        bool bCompleteAni = false;
        while (bCompleteAni == false)
        {
            // normalizedTime counts loops, so 0.99 means 99% of the first playthrough; later loops
            // with values above 1 also pass.
            if (m_aniMator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f)
            {
                m_completeAction();
                bCompleteAni = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
