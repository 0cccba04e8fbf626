/*
 * Drives a mission marker on a board land: a main star icon, plus a row of two or three visit
 * slots that show which player or team has visited. SetDepth shifts every sprite's draw depth by
 * the land's mission depth. Init chooses the slot row for visit missions and builds
 * m_listIconInfo, which pairs each slot sprite with its current owner. AddSubIcon claims a slot
 * for a player, and OffSubIcon frees slots by team. Both use m_listIconInfo, so Init must run
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FMCompetitionMissionIcon : MonoBehaviour
{
    public UISprite m_mainIcon;
    public UISprite m_mainIconArrow;

    //subIcon
    public GameObject m_objSubIconParentTwo;
    public GameObject m_objSubIconParentThree;

    public List<UISprite> m_listSubIconTwo;
    public List<UISprite> m_listSubIconThree;

    public UISprite m_spriteTwoBg;
    public UISprite m_spriteThreeBg;

    private FMCompetitionMission.FM_MissonSuccessType eSuccessType;

    /// <summary>
    /// The number of visit slots asked for. Only 2 and 3 build any slots.
    /// </summary>
    private int nCntOwner;

    public class FMSPIconInfo
    {
        public UISprite m_subIconSprite;
        public MB_CHESSMAN e_owner;
    }

    /// <summary>
    /// One entry per active visit slot, in sprite list order. An owner of MB_CHESSMAN.NULL marks a
    /// free slot.
    /// </summary>
    private List<FMSPIconInfo> m_listIconInfo;
    
    /// <summary>
    /// Adds the land's mission depth, truncated to int, to the current depth of every sprite,
    /// including the direct child sprites of both backgrounds. Because it adds rather than sets, a
    /// second call doubles the offset. For example, 12.7 adds 12 each time.
    /// </summary>
    public void SetDepth(int nLandId)
    {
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

            for (int i = 0; i < m_spriteTwoBg.transform.childCount; i++)
            {
                Transform childTrans = m_spriteTwoBg.transform.GetChild(i);
                if (childTrans != null)
                {
                    UISprite spr = m_spriteTwoBg.transform.GetChild(i).GetComponent<UISprite>();
                    if (spr != null)
                    {
                        spr.depth += (int)depth;
                    }
                }
            }
        }


        if (m_spriteThreeBg != null)
        {
            m_spriteThreeBg.depth += (int)depth;
            for (int i = 0; i < m_spriteThreeBg.transform.childCount; i++)
            {
                Transform childTrans = m_spriteThreeBg.transform.GetChild(i);
                if (childTrans != null)
                {
                    UISprite spr = m_spriteThreeBg.transform.GetChild(i).GetComponent<UISprite>();
                    if (spr != null)
                    {
                        spr.depth += (int)depth;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Both slot rows are hidden first. Only visit missions rebuild the slot list and show a row,
    /// so other mission types keep the list they had before.
    /// </summary>
    public void Init(FMCompetitionMission.FM_MissonSuccessType eType, int _nCntOwner)
    {
        eSuccessType = eType;
        nCntOwner = _nCntOwner;

        if (m_objSubIconParentTwo != null)
        {
            m_objSubIconParentTwo.gameObject.SetActive(false);
        }

        if (m_objSubIconParentThree != null)
        {
            m_objSubIconParentThree.gameObject.SetActive(false);
        }

        if (eSuccessType == FMCompetitionMission.FM_MissonSuccessType.Visit)
        {
            if (m_listIconInfo == null)
            {
                m_listIconInfo = new List<FMSPIconInfo>();
            }
            else
            {
                m_listIconInfo.Clear();
            }

            //하위 다 끄기.
            for (int i = 0; i < m_listSubIconTwo.Count; i++)
            {
                m_listSubIconTwo[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < m_listSubIconThree.Count; i++)
            {
                m_listSubIconThree[i].gameObject.SetActive(false);
            }

            // A count of 2 or 3 picks the matching row, with one free slot per sprite up to the
            // list's length. Any other count leaves the list empty, so AddSubIcon later logs an
            // error.
            switch (nCntOwner)
            {
                case 2:
                    if (m_objSubIconParentTwo != null)
                    {
                        m_objSubIconParentTwo.gameObject.SetActive(true);
                    }
                    for (int i = 0; i < nCntOwner; i++)
                    {
                        if (i < m_listSubIconTwo.Count)
                        {
                            FMSPIconInfo info = new FMSPIconInfo();
                            info.m_subIconSprite = m_listSubIconTwo[i];
                            info.e_owner = MB_CHESSMAN.NULL;
                            m_listIconInfo.Add(info);
                        }
                    }

                    break;
                case 3:
                    if (m_objSubIconParentThree != null)
                    {
                        m_objSubIconParentThree.gameObject.SetActive(true);
                    }
                    for (int i = 0; i < nCntOwner; i++)
                    {
                        if (i < m_listSubIconThree.Count)
                        {
                            FMSPIconInfo info = new FMSPIconInfo();
                            info.m_subIconSprite = m_listSubIconThree[i];
                            info.e_owner = MB_CHESSMAN.NULL;
                            m_listIconInfo.Add(info);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The default look uses the fixed base sprite names. Otherwise "_" and the color name are
    /// appended to both names, and the sprites must exist under those names.
    /// </summary>
    public void ChangeMainIcon(bool bDefault, string strColor)
    {
        if (bDefault == true)
        {
            m_mainIcon.spriteName = string.Format("mission_star_icon1", 0 );
            m_mainIconArrow.spriteName = string.Format("mission_star_icon2", 0 );
        }
        else
        {
            m_mainIcon.spriteName = string.Format("mission_star_icon1_{0}", strColor);
            m_mainIconArrow.spriteName = string.Format("mission_star_icon2_{0}", strColor);
        }
    }
    
    //반대 팀의 아이콘을 끈다. 
    public void OffSubIcon(List<int> _listOrder)
    {
        // Every slot whose owner is on the same team as a listed order is hidden and marked free
        // again.
        for(int i = 0; i < _listOrder.Count; i++)
        {
            for (int j = 0; j < m_listIconInfo.Count; j++)
            {
                FMSPIconInfo iconInfo = m_listIconInfo[j];
                if( MBUtil.IsSameTeam((MB_CHESSMAN)_listOrder[i], iconInfo.e_owner ) )
                {
                    iconInfo.m_subIconSprite.gameObject.SetActive(false);
                    iconInfo.e_owner = MB_CHESSMAN.NULL;
                }
            }
        }
    }

    /// <summary>
    /// Returns true, changing nothing, when a slot is already held by the same team as _order.
    /// Otherwise it picks a slot, claims it, shows it in the player's or team's color, and returns
    /// false. It also returns false when no valid slot is found, after logging the error.
    /// </summary>
    public bool AddSubIcon( MB_CHESSMAN _order )
    {
        bool bAlreadyVisit = false;

        for (int i = 0; i < m_listIconInfo.Count; i++)
        {
            FMSPIconInfo iconInfo = m_listIconInfo[i];
            if (MBUtil.IsSameTeam(_order, iconInfo.e_owner))
            {
                bAlreadyVisit = true;
            }
        }

        if (bAlreadyVisit == false)
        {
            int nSlotIdx = -1;
            MBChessMan showChessMan = MBChessManManager.Instance().GetChessManByOrder(_order);

            // In team play, slot 0 is for team A (TEAM_A_1 or TEAM_A_2) and slot 1 for every other
            // team.
            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                if (showChessMan.e_Team == MB_TEAM.TEAM_A_1 
                    || showChessMan.e_Team == MB_TEAM.TEAM_A_2)
                {
                    nSlotIdx = 0;
                }
                else
                {
                    nSlotIdx = 1;
                }
            }
            else
            {
                int nWaitPosition = MBUtil.GetWaitPosition(showChessMan.nUserInfoIndex);
                nSlotIdx = nWaitPosition;
                // Outside team play, the slot is the player's wait position. With exactly two
                // chessmen that position is remapped through GetSlotIdx, and anything above 2 is
                // rejected as -1.
                if (MBChessManManager.Instance().GetChessManCnt() == 2)
                {
                    nSlotIdx = MBUtil.GetSlotIdx(nWaitPosition);
                }

                if (nSlotIdx > 2)
                {
                    nSlotIdx = -1;
                }
            }

            // The slot must also exist in m_listIconInfo. For example, slot 2 with a two-slot row
            // fails and only logs an error.
            if (nSlotIdx != -1 && nSlotIdx >= 0 && nSlotIdx < m_listIconInfo.Count)
            {
                FMSPIconInfo iconInfo = m_listIconInfo[nSlotIdx];
                m_listIconInfo[nSlotIdx].e_owner = _order;
                m_listIconInfo[nSlotIdx].m_subIconSprite.gameObject.SetActive(true);

                string strColor = string.Empty;
                // The color suffix comes from the team in team play and from the player's user
                // info index otherwise.
                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                {
                    strColor = MBUtil.GetUserTeamColorName(showChessMan.e_Team);
                }
                else
                {
                    strColor = MBUtil.GetUserColorName(showChessMan.nUserInfoIndex);
                }
                m_listIconInfo[nSlotIdx].m_subIconSprite.spriteName = string.Format("mission_star_icon3_{0}", strColor);
            }
            else
            {
                Debug.LogError("nSlotIdx Error : " + nSlotIdx);
            }

        }

        return bAlreadyVisit;
    }
}
