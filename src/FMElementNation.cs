/*
 * Shows one nation entry: its flag, its name, a highlighted line marker for its group, and a small
 * icon for the nation's first active skill slot. SetData drives everything: it stores the nation
 * code, recolours the lines, fills the labels, creates the icon through InitLink if needed and
 * fills it from the user's slot list. SettingWidgetX only resizes the base widget and can be
 * called on its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMElementNation : MonoBehaviour
{
    public UISprite m_sprFlag;
    public UILabel m_lbNation;
    private FMShopSkillListItem m_elSkill;
    private MB_NATION m_eNationCode;
    public List<UISprite> m_lines;
    public UILabel m_lbLine;
    public List<GameObject> m_listBg;
    public GameObject m_prefabSkillIconMini;
    public Transform m_rootSkillIcon;

    public UIWidget m_wgBasic;

    /// <summary>
    /// Creates the icon once and reuses it on later calls. It is parented under m_rootSkillIcon and
    /// reset to unit scale at the root's origin.
    /// </summary>
    public void InitLink()
    {
        if (m_elSkill == null)
        {
            GameObject go = Instantiate(m_prefabSkillIconMini);
            go.transform.parent = m_rootSkillIcon;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            m_elSkill = go.GetComponent<FMShopSkillListItem>();

            if (!(m_elSkill.gameObject.activeSelf))
                m_elSkill.gameObject.SetActive(true);
        }
    }

    public void SettingWidgetX(int x)
    {
        // Keeps the current height so only the width changes, e.g. a 300x80 widget with x = 420
        // becomes 420x80.
        int nOriginalSizeY = (int)m_wgBasic.localSize.y;
        MBWidgetUtil.SetDimensionSize(m_wgBasic.gameObject, x, nOriginalSizeY);
    }

    public MB_NATION GetNation()
    {
        return m_eNationCode;
    }

    public void SetData(MB_NATION nationCode, int nIndex, int nCount)
    {
        m_eNationCode = nationCode;
        MBNationData nationData = MBNationData.GetNationData(m_eNationCode);

        // Every line is first reset to the light colour, so a line highlighted for an earlier
        // nation does not stay dark when the group changes.
        for (int i = 0; i < m_lines.Count; i++)
            m_lines[i].color = MBUtil.ColorBy256(212, 234, 252, 255);

        if (nationData != null)
        {
            // Groups map to line indices 0 to 3, so m_lines needs at least four entries. Any other
            // group leaves all lines light and the label unchanged.
            switch (nationData.m_eGroup)
            {
            case MB_NATION_GROUP.FIRST_LINE:
                m_lines[0].color = MBUtil.ColorBy256(34, 81, 132, 255);
                m_lbLine.text = "1";
                break;

            case MB_NATION_GROUP.SECOND_LINE:
                m_lines[1].color = MBUtil.ColorBy256(34, 81, 132, 255);
                m_lbLine.text = "2";
                break;

            case MB_NATION_GROUP.THIRD_LINE:
                m_lines[2].color = MBUtil.ColorBy256(34, 81, 132, 255);
                m_lbLine.text = "3";
                break;

            case MB_NATION_GROUP.FOURTH_LINE:
                m_lines[3].color = MBUtil.ColorBy256(34, 81, 132, 255);
                m_lbLine.text = "4";
                break;
            }
        }

        if (m_sprFlag != null)
            m_sprFlag.spriteName = MBNationData.GetNationSpriteName(m_eNationCode);

        if (m_lbNation != null)
            m_lbNation.text = MBNationData.GetNationName(m_eNationCode);

        InitLink();

        List<FMNationSkillSlotSeverData> listNationSkillSlot = MBUserInfo.Instance.GetNationSkillSlotDataList((int)m_eNationCode);

        // Only the first slot with is_active == 1 is shown, and an item index of 0 means that slot
        // is empty, so it shows the plus view. With no active slot the icon keeps whatever it
        // showed before.
        for (int i = 0; i < listNationSkillSlot.Count; i++)
        {
            if (listNationSkillSlot[i].is_active == 1)
            {

                if (listNationSkillSlot[i].my_nation_item_idx == 0)
                {
                    m_elSkill.SetData(FMShopSkillListItem.eViewType.ViewType_Plus , null);
                }
                else
                {
                    FMNationSkillServerData data = MBUserInfo.Instance.GetNationSkillData(listNationSkillSlot[i].my_nation_item_idx);
                    m_elSkill.SetData(FMShopSkillListItem.eViewType.ViewType_Normal , data);
                }

                break;
            }
        }
    }
}
