/*
 * Shows the in-game popup for choosing a skill target. InitData stores the caster and the skill
 * index and sets the texts. For skill 50024 it marks each opponent's skill state and shows a
 * direction arrow only for opponents who can still be targeted. Any other index gets the 50026
 * texts and no arrows. Cancel plays a sound, sends a skill-select message and closes the popup,
 * while SetConetensText and ActiveBtn let the caller change the text and the cancel button
 * afterwards.
 */
using UnityEngine;

public class FMSkillSelect : MBInGamePopupUi
{
    [Header("FMSkillSelect")]
    public UILabel m_labelTitle;
    public UILabel m_labelContents;
    public UILabel m_labelCancelBtn;
    public UIButton m_cancelBtn;
    public GameObject m_objArrowParent;
    public GameObject m_objArrowLU;
    public GameObject m_objArrowLD;
    public GameObject m_objArrowRU;

    private int m_nSkillIdx;
    private MB_CHESSMAN m_eOrder;
    private MB_CHESSMAN m_eTargetOrder;

    public void DisableArrow()
    {
        if (m_objArrowParent != null)
        {
            m_objArrowParent.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the contents with the 50024 active text and leaves the cancel label as it is.
    /// </summary>
    public void SetConetensText()
    {
        if (m_labelTitle != null)
        {
            m_labelTitle.text = MBText.ingame_popup_select_skill_50024_title;
        }

        if (m_labelContents != null)
        {
            m_labelContents.text = MBText.ingame_popup_select_skill_50024_active;
        }
    }
    /// <summary>
    /// Stores the caster order and skill index, which OnClickedCancel later sends.
    /// </summary>
    public void InitData(MB_CHESSMAN _eOrder, int _nSkillIdx)
    {
        m_eOrder = _eOrder;
        m_nSkillIdx = _nSkillIdx;
        // 대상선택일 경우
        if (m_labelTitle != null)
        {
            // These 50024 texts are written first and overwritten in the else branch for other
            // skills.
            m_labelTitle.text = MBText.ingame_popup_select_skill_50024_title;
        }
        if (m_labelContents != null)
        {
            m_labelContents.text = MBText.ingame_popup_select_skill_50024_target;
        }

        if (m_labelCancelBtn != null)
        {
            m_labelCancelBtn.text = MBText.ingame_cancel;
        }


        // 같은 팀을 제외한 나머지 배치
        if (m_nSkillIdx == 50024)
        {
            if (m_objArrowParent != null)
            {
                m_objArrowParent.SetActive(true);
            }

            System.Collections.Generic.List<MBChessMan> listChessMan = MBChessManManager.Instance().GetChessManList();
            System.Collections.Generic.List<MBChessMan> listTarget = new System.Collections.Generic.List<MBChessMan>();
            // Opponents are all chess men that IsSameTeam reports as not on the caster's team.
            for (int i = 0; i < listChessMan.Count; ++i)
            {
                if (MBUtil.IsSameTeam(listChessMan[i].e_Order, m_eOrder) == false)
                {
                    listTarget.Add(listChessMan[i]);
                }
            }

            // All three arrows are hidden first, so only arrows for valid targets remain.
            if (m_objArrowLU != null)
            {
                m_objArrowLU.SetActive(false);
            }
            if (m_objArrowLD != null)
            {
                m_objArrowLD.SetActive(false);
            }
            if (m_objArrowRU != null)
            {
                m_objArrowRU.SetActive(false);
            }
            for (int i = 0; i < listTarget.Count; ++i)
            {
                // 국가 스킬 사용 가능여부
                int count = MBLandManager.Instance().GetNationUseSkillCnt(listTarget[i].e_Order);
                // Bankrupt players get the Null state whatever their count; the rest get Default
                // with at least one nation skill use left and None otherwise.
                if (listTarget[i].IsBankrupt == true)
                {
                    listTarget[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Null);
                }
                else if (count > 0)
                {
                    listTarget[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Default);
                }
                else
                {
                    listTarget[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.None);
                }

                // ORDER_0 drives m_objArrowLU, ORDER_3 drives m_objArrowLD and ORDER_2 drives
                // m_objArrowRU; any other slot shows no arrow.
                switch (listTarget[i].e_UserInfoOrder)
                {
                    case MB_CHESSMAN_USERINFO.ORDER_0:
                        {
                            if (m_objArrowLU != null)
                            {
                                m_objArrowLU.SetActive(true);
                            }
                            // The arrow is shown and then hidden again for a bankrupt target or
                            // one whose count is 0.
                            if (listTarget[i].IsBankrupt == true || count == 0)
                            {
                                if (m_objArrowLU != null)
                                {
                                    m_objArrowLU.SetActive(false);
                                }
                            }
                        }
                        break;
                    case MB_CHESSMAN_USERINFO.ORDER_3:
                        {
                            if (m_objArrowLD != null)
                            {
                                m_objArrowLD.SetActive(true);
                            }
                            if (listTarget[i].IsBankrupt == true || count == 0)
                            {
                                if (m_objArrowLD != null)
                                {
                                    m_objArrowLD.SetActive(false);
                                }
                            }
                        }

                        break;
                    case MB_CHESSMAN_USERINFO.ORDER_2:
                        {
                            if (m_objArrowRU != null)
                            {
                                m_objArrowRU.SetActive(true);
                            }
                            if (listTarget[i].IsBankrupt == true || count == 0)
                            {
                                if (m_objArrowRU != null)
                                {
                                    m_objArrowRU.SetActive(false);
                                }
                            }
                        }
                        break;
                }
            }

        }
        else
        {
            if (m_labelTitle != null)
            {
                m_labelTitle.text = MBText.ingame_popup_select_skill_50026_title;
            }
            if (m_labelContents != null)
            {
                m_labelContents.text = MBText.ingame_popup_select_skill_50026_active;
            }


            DisableArrow();
        }
    }

    /// <summary>
    /// Sends the select message with the caster and stored target orders and zero in both numeric
    /// fields, then starts closing the popup.
    /// </summary>
    public void OnClickedCancel()
    {
        MBSoundManager.Instance().PlayOneShot( "touch" , 1.0f );
        MBNetworkTCP.Send_RoomEcho_SKillSelectV2(m_eOrder, 0, m_eTargetOrder, 0); // 스킬날림
        CloseStart();
    }

    /// <summary>
    /// Toggles only the UIButton component, so the button stays visible but stops responding when
    /// bActive is false.
    /// </summary>
    public void ActiveBtn(bool bActive)
    {
        if (m_cancelBtn != null)
        {
            m_cancelBtn.enabled = bActive;
        }
    }
}
