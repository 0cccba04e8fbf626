/*
 * Builds a nation skill icon from several overlays: a usable marker, a disabled-skill marker with
 * its remaining turn count, grade and plus markers, and a level label. SetNationIcon first hides
 * the use and disable markers, then handles one of three cases: a land-info popup showing another
 * player's skill, a popup showing the local player's skill, or the non-popup view. For another
 * player's skill, use state comes from the passed active count; for the local player's, it comes
 * from FMSKillInfoData. Disable state always comes from FMSKillInfoData for the land and a
 * chess-man order. OffSkillUse hides the use and disable markers without touching anything else.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMNationIconSkill : MonoBehaviour 
{
    public List<GameObject> m_listobjGrade;
    public List<GameObject> m_listobjPlus;
    public UILabel m_labelLev;
    public UISprite m_imgIcon;

    public GameObject m_objSkillUse;
    public GameObject m_objSkillGun;
    public UILabel m_labelRemainTurn;

    public void OffSkillUse()
    {
        if (m_objSkillUse != null)
        {
            m_objSkillUse.SetActive(false);
        }
        if (m_objSkillGun != null)
        {
            m_objSkillGun.SetActive(false);
        }
    }

    public void SetNationIcon(int _nGrade, int _Lev, string strImgName, int nActiveCnt, int nItemId = 0, int nLandId = 0,
                                bool bLandinfoPopup = false, PopupLandInfo.FM_SkillState skillState = PopupLandInfo.FM_SkillState.MySkill)
    {
        if(m_objSkillUse != null)
        {
            m_objSkillUse.SetActive(false);
        }
        if (m_objSkillGun != null)
        {
            m_objSkillGun.SetActive(false);
        }

        if (bLandinfoPopup)
        {
            // For another player's skill, the caller's nActiveCnt decides the marker: a positive
            // count hides the usable marker, and zero or negative shows it.
            if (skillState == PopupLandInfo.FM_SkillState.OtherSKill) 
            {
                if (nActiveCnt > 0) // 버프 사용중
                {
                    if (m_objSkillUse != null)
                    {
                        m_objSkillUse.SetActive(false);
                    }
                }
                else
                {
                    if (m_objSkillUse != null)
                    {
                        m_objSkillUse.SetActive(true);
                    }
                }

                MBLand land = MBLandManager.Instance().GetLandById(nLandId);
                // Disable info is looked up by the land's owner rather than the local user. This
                // happens only when the land exists and its owner is neither NULL nor MAX;
                // otherwise the disable marker stays hidden.
                if (land != null && land.e_Owner != MB_CHESSMAN.NULL && land.e_Owner != MB_CHESSMAN.MAX)
                {
                    List<FMSKillInfoData.FMSkillDisableInfo> listDisableData = FMSKillInfoData.Instance().GetDisSKillInfobyLandId(nLandId, land.e_Owner);
                    if (listDisableData != null && listDisableData.Count > 0)
                    {
                        if (m_objSkillGun != null)
                        {
                            m_objSkillGun.SetActive(true);
                        }

                        if (m_labelRemainTurn != null)
                        {
                            // Only the first entry of the disable list is shown. A positive
                            // remaining turn count is formatted through
                            // MBText.ingame_play_turn_count, and zero or less hides the label
                            // instead.
                            if (listDisableData[0].m_nRemainTurn > 0)
                            {
                                m_labelRemainTurn.text = string.Format(MBText.ingame_play_turn_count, listDisableData[0].m_nRemainTurn);
                            }
                            else
                            {
                                m_labelRemainTurn.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            else
            {
                // For the local player's skill, disable info is keyed by the local user's order.
                // The usable marker depends on GetMySkillActiveCnt for this land and item, not on
                // nActiveCnt.
                MB_CHESSMAN charOrder = MBChessManManager.Instance().GetLocalUser().e_Order;
                List<FMSKillInfoData.FMSkillDisableInfo> listDisableData = FMSKillInfoData.Instance().GetDisSKillInfobyLandId(nLandId, charOrder);
                if (listDisableData != null && listDisableData.Count > 0)
                {
                    if (m_objSkillGun != null)
                    {
                        m_objSkillGun.SetActive(true);
                    }

                    if (m_labelRemainTurn != null)
                    {
                        if (listDisableData[0].m_nRemainTurn > 0)
                        {
                            m_labelRemainTurn.text = string.Format(MBText.ingame_play_turn_count, listDisableData[0].m_nRemainTurn);
                        }
                        else
                        {
                            m_labelRemainTurn.gameObject.SetActive(false);
                        }
                    }
                }

                int nSkillActiveIdx = FMSKillInfoData.Instance().GetMySkillActiveCnt(nLandId, nItemId);
                if (nSkillActiveIdx > 0) // 버프 사용중
                {
                    if (m_objSkillUse != null)
                    {
                        m_objSkillUse.SetActive(false);
                    }
                }
                else
                {
                    if (m_objSkillUse != null)
                    {
                        m_objSkillUse.SetActive(true);
                    }
                }
            }
        }
        else
        {
            // Outside the popup, the same two lookups as the local-player popup case run in the
            // opposite order. The result is the same because each lookup sets a separate marker.
            int nSkillActiveIdx = FMSKillInfoData.Instance().GetMySkillActiveCnt(nLandId, nItemId);
            if(nSkillActiveIdx > 0) // 버프 사용중
            {
                if(m_objSkillUse != null)
                {
                    m_objSkillUse.SetActive(false);
                }
            }
            else
            {
                if (m_objSkillUse != null)
                {
                    m_objSkillUse.SetActive(true);
                }
            }

            MB_CHESSMAN charOrder = MBChessManManager.Instance().GetLocalUser().e_Order;
            List<FMSKillInfoData.FMSkillDisableInfo> listDisableData = FMSKillInfoData.Instance().GetDisSKillInfobyLandId(nLandId, charOrder);
            if (listDisableData != null && listDisableData.Count > 0)
            {
                if (m_objSkillGun != null)
                {
                    m_objSkillGun.SetActive(true);
                }

                if (m_labelRemainTurn != null)
                {
                    if (listDisableData[0].m_nRemainTurn > 0)
                    {
                        m_labelRemainTurn.text = string.Format(MBText.ingame_play_turn_count, listDisableData[0].m_nRemainTurn);
                    }
                    else
                    {
                        m_labelRemainTurn.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        // Grade markers are reset and chosen after the skill-state part, the same way for every
        // caller. Both lists must be assigned, since they are iterated without a null check.
        for (int i = 0; i < m_listobjGrade.Count; i++)
        {
            m_listobjGrade[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_listobjPlus.Count; i++)
        {
            m_listobjPlus[i].gameObject.SetActive(false);
        }

        int nGradeNum = 0;
        int nPlusNum = -1;

        // Same mapping as the value icon: for example, REWARDGRADE_III turns on m_listobjGrade[2]
        // and m_listobjPlus[0]. An unmatched grade shows grade 0 with no plus marker.
        switch (_nGrade)
        {
            case (int)CONST.REWARDGRADE.REWARDGRADE_V:
                nPlusNum = 1;
                nGradeNum = 3;
                break;
            case (int)CONST.REWARDGRADE.REWARDGRADE_IV:
                nGradeNum = 3;
                break;
            case (int)CONST.REWARDGRADE.REWARDGRADE_III:
                nPlusNum = 0;
                nGradeNum = 2;
                break;
            case (int)CONST.REWARDGRADE.REWARDGRADE_II:
                nGradeNum = 2;
                break;
            case (int)CONST.REWARDGRADE.REWARDGRADE_I:
                nGradeNum = 1;
                break;
            case (int)CONST.REWARDGRADE.REWARDGRADE_BASIC:
                nGradeNum = 0;
                break;
        }
        if (nPlusNum >= 0 && nPlusNum < m_listobjPlus.Count)
        {
            m_listobjPlus[nPlusNum].SetActive(true);
        }

        if (nGradeNum >= 0 && nGradeNum < m_listobjGrade.Count)
        {
            m_listobjGrade[nGradeNum].SetActive(true);
        }
        // A level of 3 shows "+3", while zero or negative hides the label. m_labelLev is used
        // without a null check, so it must be assigned.
        if (_Lev > 0)
        {
            m_labelLev.text = string.Format("+{0}", _Lev);
            m_labelLev.gameObject.SetActive(true);
        }
        else
        {
            m_labelLev.gameObject.SetActive(false);
        }

        if (m_imgIcon != null)
        {
            // The sprite name is used as given, with no "_mini" or competition suffix, unlike the
            // value icon.
            m_imgIcon.spriteName = strImgName;
        }
    }
}
