/*
 * Shows one nation skill bonus as an icon. SetNationIcon clears every grade and plus marker and
 * turns on the ones that match the reward grade. It then fills the value label from the skill's
 * design text and sets a mini sprite, with an extra suffix in competition mode. Because it resets
 * everything first, the same widget can be reused by calling it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMNationApplyIcon : MonoBehaviour 
{
    public List<GameObject> m_listobjGrade;
    public List<GameObject> m_listobjPlus;
    public UILabel m_labeValue;
    public UISprite m_imgIcon;

    public void SetNationIcon(int _nGrade, int nSkillId, string strImgName, int nValue, int nValue2)
    {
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

        switch(_nGrade)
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

        if(nPlusNum >= 0 && nPlusNum < m_listobjPlus.Count)
        {
            m_listobjPlus[nPlusNum].SetActive(true);
        }

        if (nGradeNum >= 0 && nGradeNum < m_listobjGrade.Count)
        {
            m_listobjGrade[nGradeNum].SetActive(true);
        }

        FMNationSkillDesignData pNationData = MBDesignData.GetNationSkillData(nSkillId);
        if (pNationData != null)
        {
            // When nValue2 is positive it becomes argument {0} and nValue becomes {1} of the
            // description_5 format; otherwise nValue alone is {0}. If no design data is found, the
            // label keeps its previous text.
            if (nValue2 > 0)
            {
                m_labeValue.text = string.Format(pNationData.description_5, nValue2, nValue);
            }
            else
            {
                m_labeValue.text = string.Format(pNationData.description_5, nValue);
            }
        }
        

        if (m_imgIcon != null)
        {
            // For example "abc" becomes "abc_mini". In competition mode, a name containing either
            // marker substring then gets "_cpoint" appended after that.
            string _stripgname =  string.Format("{0}_mini", strImgName);
            m_imgIcon.spriteName = _stripgname;

            if (MBGlobal.Instance().IsCompetition)
            {
                if (m_imgIcon.spriteName.Contains("icon_bonus_") || m_imgIcon.spriteName.Contains("icon_over_toll_"))
                {
                    m_imgIcon.spriteName = string.Format("{0}_cpoint", m_imgIcon.spriteName);
                }
            }
        }
    }
}
