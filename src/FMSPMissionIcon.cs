/*
 * Drives a mission marker on the board: a main star icon plus a row of two or three sub-icon slots
 * that light up in a player's colour once that player claims them. Init stores the success type
 * and owner count and hides both slot rows. For the Visit type it also shows the row that matches
 * the count and builds m_listIconInfo from that row's sprites. AddSubIcon claims a slot for a
 * chessman order, OffSubIcon frees slots, ChangeMainIcon recolours the star, and SetDepth shifts
 * every sprite by the land's mission depth. Only Init creates m_listIconInfo, so it must run
 * before AddSubIcon or OffSubIcon.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FMSPMissionIcon : MonoBehaviour
{
    public UISprite m_mainIcon;
    public UISprite m_mainIconArrow;

    public GameObject m_objSubIconParentTwo;
    public GameObject m_objSubIconParentThree;
    public List<UISprite> m_listSubIconTwo;
    public List<UISprite> m_listSubIconThree;

    public UISprite m_spriteTwoBg;
    public UISprite m_spriteThreeBg;

    private FMSpecialMission.FM_MissonSuccessType eSuccessType;
    private int nCntOwner;
    /// <summary>
    /// One entry per usable slot, in slot order; AddSubIcon indexes it directly by slot number, and
    /// an owner of MB_CHESSMAN.NULL marks a free slot.
    /// </summary>
    private List<FMSPIconInfo> m_listIconInfo;

    /// <summary>
    /// Adds the offset instead of setting it, so each call stacks: a sprite at depth 5 with offset
    /// 10 becomes 15, and a second call makes it 25. The float depth is truncated by the int cast,
    /// so 10.7 adds 10.
    /// </summary>
    public void SetDepth(int nLandId)
    {
        // depth 계싼 및 적용
        float depth = MBLandManager.Instance().GetMissionDepth(nLandId);
        if (m_mainIcon != null)
        {
            m_mainIcon.depth += (int)depth;
        }
        if (m_mainIconArrow != null)
        {
            m_mainIconArrow.depth += (int)depth;
        }
        if (m_listSubIconTwo != null)
        {
            for (int i = 0; i < m_listSubIconTwo.Count; i++)
            {
                UISprite spr = m_listSubIconTwo[i];
                spr.depth += (int)depth;
            }
        }
        if (m_listSubIconThree != null)
        {
            for (int i = 0; i < m_listSubIconThree.Count; i++)
            {
                UISprite spr = m_listSubIconThree[i];
                spr.depth += (int)depth;
            }
        }
        if (m_spriteTwoBg != null)
        {
            m_spriteTwoBg.depth += (int)depth;
            // Only direct children of the background are shifted, and children without a UISprite
            // are skipped.
            for (int i = 0; i < m_spriteTwoBg.transform.childCount; ++i)
            {
                Transform child = m_spriteTwoBg.transform.GetChild(i);
                if (child != null)
                {
                    UISprite spr = m_spriteTwoBg.transform.GetChild(i).GetComponent<UISprite>();
                    if (spr != null)
                        spr.depth += (int)depth;
                }
            }
        }
        if (m_spriteThreeBg != null)
        {
            m_spriteThreeBg.depth += (int)depth;
            for (int i = 0; i < m_spriteThreeBg.transform.childCount; ++i)
            {
                Transform child = m_spriteThreeBg.transform.GetChild(i);
                if (child != null)
                {
                    UISprite spr = m_spriteThreeBg.transform.GetChild(i).GetComponent<UISprite>();
                    if (spr != null)
                        spr.depth += (int)depth;
                }
            }
        }
    }

    public void Init(FMSpecialMission.FM_MissonSuccessType eType, int _nCntOwner)
    {
        eSuccessType = eType;
        nCntOwner = _nCntOwner;

        // 부가 아이콘 부모
        if(m_objSubIconParentTwo != null)
        {
            // Both rows are hidden first so that a repeated Init leaves only the row matching the
            // new count visible.
            m_objSubIconParentTwo.gameObject.SetActive(false);
        }
        if (m_objSubIconParentThree != null)
        {
            m_objSubIconParentThree.gameObject.SetActive(false);
        }
        
        switch (eSuccessType)
        {
            case FMSpecialMission.FM_MissonSuccessType.Visit:
                {
                    // The list is reused and cleared so a repeated Init does not append a second
                    // set of slots.
                    if (m_listIconInfo == null)
                        m_listIconInfo = new List<FMSPIconInfo>();
                    else
                        m_listIconInfo.Clear();

                    // Every slot sprite starts hidden; AddSubIcon shows them one at a time as
                    // owners are assigned.
                    for (int i = 0; i < m_listSubIconTwo.Count; ++i)
                    {
                        m_listSubIconTwo[i].gameObject.SetActive(false);
                    }
                    for (int i = 0; i < m_listSubIconThree.Count; ++i)
                    {
                        m_listSubIconThree[i].gameObject.SetActive(false);
                    }

                    // Any count other than 2 or 3 leaves the list empty, so every later AddSubIcon
                    // falls through to the error log.
                    switch (nCntOwner)
                    {
                        case 2:
                            {
                                if (m_objSubIconParentTwo != null)
                                {
                                    m_objSubIconParentTwo.gameObject.SetActive(true);
                                }

                                // Entries are capped by the sprite list length, so a count of 3
                                // with only two sprites in the list yields two slots.
                                for (int i = 0; i < nCntOwner; ++i)
                                {
                                    if (i < m_listSubIconTwo.Count)
                                    {
                                        FMSPIconInfo subIcon = new FMSPIconInfo();
                                        subIcon.m_subIconSprite = m_listSubIconTwo[i];
                                        subIcon.e_owner = MB_CHESSMAN.NULL;
                                        m_listIconInfo.Add(subIcon);
                                    }
                                }
                            }
                            break;
                        case 3:
                            {
                                if (m_objSubIconParentThree != null)
                                {
                                    m_objSubIconParentThree.gameObject.SetActive(true);
                                }

                                for (int i = 0; i < nCntOwner; ++i)
                                {
                                    if (i < m_listSubIconThree.Count)
                                    {
                                        FMSPIconInfo subIcon = new FMSPIconInfo();
                                        subIcon.m_subIconSprite = m_listSubIconThree[i];
                                        subIcon.e_owner = MB_CHESSMAN.NULL;
                                        m_listIconInfo.Add(subIcon);
                                    }
                                }
                            }
                            break;

                    }
                }
                break;
        }
    }

    /// <summary>
    /// The default state uses the plain sprite names; otherwise the colour is appended, e.g.
    /// strColor "blue" gives "mission_star_icon1_blue" and "mission_star_icon2_blue".
    /// </summary>
    public void ChangeMainIcon(bool bDefault, string strColor)
    {
        if (bDefault == true)
        {
            m_mainIcon.spriteName = string.Format("mission_star_icon1");
            m_mainIconArrow.spriteName = string.Format("mission_star_icon2");
        }
        else
        {
            m_mainIcon.spriteName = string.Format("mission_star_icon1_{0}", strColor);
            m_mainIconArrow.spriteName = string.Format("mission_star_icon2_{0}", strColor);
        }
    }

    // 부가 아이콘
    public void OffSubIcon(List<int> _listOrder)
    {
        // Each int is cast to MB_CHESSMAN and compared against every slot. A match is decided by
        // MBUtil.IsSameTeam, not by equality, so one order can free more than one slot.
        for (int i = 0; i < _listOrder.Count; ++i)
        {
            for (int j = 0; j < m_listIconInfo.Count; ++j)
            {
                // FMSPIconInfo is a class, so changing iconinfo here updates the entry stored in
                // the list.
                FMSPIconInfo iconinfo = m_listIconInfo[j];
                if (MBUtil.IsSameTeam((MB_CHESSMAN)_listOrder[i],iconinfo.e_owner))
                {
                    iconinfo.m_subIconSprite.gameObject.SetActive(false);
                    iconinfo.e_owner = MB_CHESSMAN.NULL;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when a slot already belongs to the same team as _order, and then changes
    /// nothing. A false result does not mean a slot was filled, because an invalid slot index only
    /// logs an error.
    /// </summary>
    public bool AddSubIcon(MB_CHESSMAN _order)
    {
        bool bAlreadyAssigned = false;

        for (int i = 0; i < m_listIconInfo.Count; ++i)
        {
            FMSPIconInfo iconinfo = m_listIconInfo[i];
            if (MBUtil.IsSameTeam(_order, iconinfo.e_owner))
            {
                bAlreadyAssigned = true;
            }
        }

        // 중복되지 않은 경우 추가
        if (bAlreadyAssigned == false)
        {
            int nSlotIdx = -1;
            MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(_order);
            // In team play the slot is chosen by side: TEAM_A_1 or TEAM_A_2 take slot 0, and every
            // other team takes slot 1.
            if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                if (chessman.e_Team == MB_TEAM.TEAM_A_1 || chessman.e_Team == MB_TEAM.TEAM_A_2)
                    nSlotIdx = 0;
                else
                    nSlotIdx = 1;
            }
            else
            {
                // Otherwise the slot comes from the player's wait position. When exactly two
                // chessmen are present it is remapped through MBUtil.GetSlotIdx, and anything
                // above 2 is rejected as -1.
                int nPos = MBUtil.GetWaitPosition(chessman.nUserInfoIndex);
                nSlotIdx = nPos;
                if (MBChessManManager.Instance().GetChessManCnt() == 2 &&
                    MBChessManManager.Instance().GetChessManCnt() == 2)
                {
                    nSlotIdx = MBUtil.GetSlotIdx(nPos);
                }
                if (nSlotIdx > 2)
                {
                    nSlotIdx = -1;
                }
            }
            // Bounds are checked against the slots Init actually built. For example, index 2 on a
            // two-slot marker goes to the error branch.
            if (nSlotIdx != -1 && nSlotIdx >= 0 && nSlotIdx < m_listIconInfo.Count)
            {
                m_listIconInfo[nSlotIdx].e_owner = _order;
                m_listIconInfo[nSlotIdx].m_subIconSprite.gameObject.SetActive(true);
                string strColor = string.Empty;
                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                {
                    strColor = MBUtil.GetUserTeamColorName(chessman.e_Team);
                }
                else
                {
                    strColor = MBUtil.GetUserColorName(chessman.nUserInfoIndex);
                }
                // The slot sprite becomes "mission_star_icon3_" followed by the team colour name
                // in team play, or the user colour name otherwise.
                m_listIconInfo[nSlotIdx].m_subIconSprite.spriteName = string.Format("mission_star_icon3_{0}", strColor);
            }
            else
            {
                // 이런경우가 있으면 슬롯수 확인해서 잘못된 케이스 일거니 텍스트 찍어두기
                Debug.LogError("nSlotIdx Error : " + nSlotIdx);
            }
        }
        return bAlreadyAssigned;
    }

    /// <summary>
    /// Pairs one slot sprite with the chessman order that currently holds it.
    /// </summary>
    public class FMSPIconInfo
    {
        public UISprite m_subIconSprite;
        public MB_CHESSMAN e_owner;
    }
}
