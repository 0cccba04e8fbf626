/*
 * Places the chess pieces that stand on one board land and dresses that land for events and sales.
 * Callers change m_listOnChessMan first, and UpdateCharacterPos then reads it. The list index of
 * each piece picks its slot. The slot offset is applied either to v_OrigAssignPos or, on typed
 * edge lands, to a fixed table of absolute coordinates. Its depth is the land Z from MBLandManager
 * plus a per-slot offset. The same layout is repeated in UpdateStartCharacterPos, which favours
 * the current-turn piece, and in GetUpdateCharacterPos, which only computes a slot. The remaining
 * methods load festival and event prefabs, map tile ids to land data indexes, and reset buildings,
 * info cards and ownership when land is sold or turned neutral.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MBLand : MonoBehaviour
{
    public void SubEventLandSetting(bool bMakeEffect)
    {
        // The effect is built at most once per land: while m_objSubEvent is set, later calls do
        // nothing.
        if (m_objSubEvent != null) return;
            
        string effectBox = "Tile_Event_Buff_2";
        Vector3 localPos = new Vector3(-89, 68);

        // Lands on LINE_1 and LINE_3 use the Buff_1 prefab at (88, 53). Every other line keeps the
        // Buff_2 prefab at (-89, 68).
        if (emLandLine == MB_LAND_LINE.LINE_1 || emLandLine == MB_LAND_LINE.LINE_3)
        {
            effectBox = "Tile_Event_Buff_1";
            localPos = new Vector3(88, 53);
        }


        m_objSubEvent = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + effectBox, this.gameObject);
        if(m_objSubEvent != null)
        {
            Animator fAni = m_objSubEvent.GetComponent<Animator>();
            // Rebind resets the animator to its default state before it is enabled, so a reused
            // effect object does not resume a stale state.
            fAni.Rebind();
            
            fAni.enabled = true;

            string strAni = string.Empty;            

            strAni = "Loop";

            Debug.Log1("strAni : " + strAni);

            // The Loop trigger is set only when bMakeEffect is false. When it is true, no trigger
            // is set and the animator runs from the default state that Rebind restored.
            if (bMakeEffect == false)
                fAni.SetTrigger(strAni);

            // The offset is applied after loading and is local to this land's GameObject, which
            // was passed as the parent.
            m_objSubEvent.transform.localPosition = localPos;
        }
    }

    public void MainEventLandSetting()
    {
        // Nothing happens unless the festival object already exists. For a plain land, only the
        // Event child's depth is changed.
        if (m_objFestival != null)
        {
            Transform festivalCon = m_objFestival.transform.Find("Festival_outline/Festival_icon3");
            Transform con = festivalCon.Find("Con");
            Transform ev = festivalCon.Find("Event");

            // The Event child gets a depth one below MBConst.LAND_FESTIVAL_IMG_DEPTH, so it sorts
            // beneath widgets at the festival image depth.
            if(ev != null)
                MBWidgetUtil.SetDepth(ev.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 1);

            // Main and multi event places swap the visible child from Con to Event.
            if (EventLandType == FM_EVENTLAND_TYPE.MainEventPlace || EventLandType == FM_EVENTLAND_TYPE.MultyEventPlace)
            {
                if (con != null)
                    con.gameObject.SetActive(false);
                if (ev != null)
                    ev.gameObject.SetActive(true);


                // The tile sprite is replaced only on lands with no owner, so an owned tile keeps
                // its owner's look.
                if(obj_TileCurrent != null && m_eOwner == MB_CHESSMAN.NULL)
                {
                    string strAtlasName = "ingame_board";

                    UISprite widget = obj_TileCurrent.transform.GetComponent<UISprite>();

                    // The board atlas is loaded only when the sprite uses a different atlas. If
                    // that load returns null, the sprite name is still set, but on the old atlas.
                    if(widget.atlas.name != strAtlasName)
                    {
                        GameObject goAtlas = MBUtil.LoadPrefabOrigTransform(MBResConst.INGAME_ATLASES_PATH + strAtlasName, null, true, 2);

                        if(goAtlas != null)
                        {
                            widget.atlas = goAtlas.GetComponent<UIAtlas>();
                        }
                    }

                    widget.spriteName = "tile_event_2";
                }                
            }
        }
    }

    public void AllRemoveChessman()
    {
        // This only empties the occupancy list. No piece is moved, so later layouts start from
        // zero pieces.
        m_listOnChessMan.Clear();        
    }

    public void SpeedAddChessman(MBChessMan chessman)
    {
        if (chessman != null)
        {
            // The arriving piece is counted before the layout runs, so the others move aside for
            // it. Because it is passed as otherChessman, UpdateCharacterPos skips it and leaves
            // its own position to the caller.
            m_listOnChessMan.Add(chessman.e_Order);
            UpdateCharacterPos(chessman);
        }
    }

    public void AddOnChessMan(MB_CHESSMAN eOrder)
    {
        // The list accepts the same order more than once. Every piece is then re-laid out for the
        // new count.
        m_listOnChessMan.Add(eOrder);

        UpdateCharacterPos();
    }

    public void RemoveOnChessMan(MB_CHESSMAN eOrder)
    {
        // List.Remove drops only the first matching entry. The remaining pieces are re-laid out,
        // so a departure can shift their slots.
        m_listOnChessMan.Remove(eOrder);

        UpdateCharacterPos();
    }

    /// <summary>
    /// 주사위의 말위치 정보를 위해 땅의 원래 스크린 좌표에 자신의 Z값을 더한 위치 정보를 리턴하도록 한다.
    /// </summary>
    public Vector3 GetCharacterBoardPos()
    {
        // The layout base point supplies x and y, and z comes from the land manager. The same land
        // Z is used by every layout method below.
        Vector3 ret = v_OrigAssignPos;
        float fLandZ = MBLandManager.Instance().GetLandPosZ(n_Id);

        return new Vector3(ret.x, ret.y, fLandZ);
    }

    public void DestrotLinkText()
    {
        if (objLinkText != null)
            Destroy(objLinkText);
    }
    public void MakeLinkText(Vector3 vPos)
    {
        // The text is parented to the game scene's chessman-over layer, not to this land. Each
        // call replaces the stored objLinkText reference.
        objLinkText = MBUtil.LoadPrefabOrigTransform(string.Format("{0}LinkText", MBResConst.IN_GAME_PREFAB_PATH), MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver);

        Animator aniTemp = objLinkText.transform.Find("Root").GetComponent<Animator>();

        MBChessMan chessman = MBGamePlayManager.Instance().GetCurrentChessMan();
        // A local user's piece plays LinkText_1_ani and any other user type plays LinkText_2_ani.
        // With no current chessman, no animation is started.
        if (chessman != null)
        {
            if (chessman.e_UserType == MB_USER_TYPE.LOCAL)
            {
                if(aniTemp != null)
                    aniTemp.Play("LinkText_1_ani");
            }
            else
            {
                if (aniTemp != null)
                    aniTemp.Play("LinkText_2_ani");
            }
        }

        // The height is capped at 480: a vPos.y of 600 places the text at 480, while 300 is kept
        // as is.
        float yPos = Mathf.Min(480, vPos.y);

        if (objLinkText != null)
            objLinkText.transform.localPosition = new Vector3(vPos.x, yPos, vPos.z);
    }    

    public void ShowSubEventText()
    {
        // Every building root is hidden while the text appears. Entries with a missing root are
        // skipped.
        for (int i = 0; i < l_Building.Count; i++)
        {
            if (l_Building[i].m_buildingRoot != null && l_Building[i].m_buildingRoot.objRoot != null)
                l_Building[i].m_buildingRoot.objRoot.SetActive(false);
        }

        // The delay helper only forwards to MBGlobal.DelayFunc. The callback re-shows the same
        // roots about one second later, and it re-reads l_Building at that moment.
        Action<float, Action> OnShowBuilding = (delay, call) => MBGlobal.Instance().DelayFunc(delay, call);

        OnShowBuilding(1f, () =>
        {
            for (int i = 0; i < l_Building.Count; i++)
            {
                if (l_Building[i].m_buildingRoot != null && l_Building[i].m_buildingRoot.objRoot != null)
                    l_Building[i].m_buildingRoot.objRoot.SetActive(true);
            }
        });

        string strPrefabName = "festival_worldcup_2";      

        // The prefab choice follows the board line: LINE_1 and LINE_3 get festival_worldcup_1, all
        // others get festival_worldcup_2.
        if (emLandLine == MB_LAND_LINE.LINE_1 || emLandLine == MB_LAND_LINE.LINE_3)
        {
            strPrefabName = "festival_worldcup_1";
        }
     
        // This shares m_objFestivalText with ShowFestivalText, so whichever of the two runs last
        // owns the reference.
        m_objFestivalText = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + strPrefabName, m_objBoardOver);

        if (m_objFestivalText == null)
        {
            Debug.LogError("not found festivalText prefab.");
            return;
        }

        m_objFestivalText.SetActive(true);
    }

    public void ShowFestivalText()
    {
        string strPrefabName = "FestivalText";

        // There are four possible prefabs, chosen by competition mode and by board line. LINE_1
        // and LINE_3 use the "2" variants.
        if (MBGlobal.Instance().IsCompetition)
        {
            strPrefabName = "FestivalText_competition";
            if (emLandLine == MB_LAND_LINE.LINE_1 || emLandLine == MB_LAND_LINE.LINE_3)
            {
                strPrefabName = "FestivalText2_competition";
            }
        }
        else
        {
            strPrefabName = "FestivalText";
            if (emLandLine == MB_LAND_LINE.LINE_1 || emLandLine == MB_LAND_LINE.LINE_3)
            {
                strPrefabName = "FestivalText2";
            }
        }

        m_objFestivalText = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + strPrefabName, m_objBoardOver);

        if (m_objFestivalText == null)
        {
            Debug.LogError("not found festivalText prefab.");
            return;
        }

        m_objFestivalText.SetActive(true);

        // Main and multi event places also reveal the event sprite nested inside the text. If that
        // path is absent, it is skipped quietly.
        if(EventLandType == FM_EVENTLAND_TYPE.MainEventPlace || EventLandType == FM_EVENTLAND_TYPE.MultyEventPlace)
        {
            Transform evObj = m_objFestivalText.transform.Find("Null/Sprite_festtival_text_1/Sprite_festival_event");
            if (evObj != null)
                evObj.gameObject.SetActive(true);
        }
    }

    public Vector3 SetEdgeCharacterPos(int nCount, MB_LAND_TYPE landType, int nIdx, float fCurLandZ)
    {
        // Coordinates here are absolute board positions with fCurLandZ as z. They are not relative
        // to v_OrigAssignPos. Only PRISON, OLYMPIC and TRAVEL with 1 to 4 pieces get a slot; any
        // other case returns Vector3.zero.
        Vector3 vRevisePos = Vector3.zero;

        switch(landType)
        {
            case MB_LAND_TYPE.PRISON:
                // Each larger count keeps the earlier slots and adds one. With 3 pieces, index 0
                // is at (-767, -37), index 1 at (-705, -37) and index 2 at (-815, -10), so earlier
                // pieces stay put when another arrives.
                if(nCount == 1)
                {
                    vRevisePos = new Vector3(-767, -37, fCurLandZ);
                }
                else if(nCount == 2)
                {
                    if (nIdx == 1)
                        vRevisePos = new Vector3(-705, -37, fCurLandZ);
                    else
                        vRevisePos = new Vector3(-767, -37, fCurLandZ);
                }
                else if(nCount == 3)
                {
                    if (nIdx == 2)
                        vRevisePos = new Vector3(-815, -10, fCurLandZ);
                    else if (nIdx == 1)
                        vRevisePos = new Vector3(-705, -37, fCurLandZ);
                    else
                        vRevisePos = new Vector3(-767, -37, fCurLandZ);
                }
                else if(nCount == 4)
                {
                    if (nIdx == 3)
                        vRevisePos = new Vector3(-665, -10, fCurLandZ);
                    else if (nIdx == 2)
                        vRevisePos = new Vector3(-815, -10, fCurLandZ);
                    else if (nIdx == 1)
                        vRevisePos = new Vector3(-705, -37, fCurLandZ);
                    else
                        vRevisePos = new Vector3(-767, -37, fCurLandZ);
                }
                break;

            case MB_LAND_TYPE.OLYMPIC:
                // The OLYMPIC slots sit near the top of the board. The 3rd and 4th pieces are
                // raised to y 340 and 334, behind the first two at y 307.
                if (nCount == 1)
                {
                    vRevisePos = new Vector3(-31, 307, fCurLandZ);
                }
                else if (nCount == 2)
                {
                    if (nIdx == 1)
                        vRevisePos = new Vector3(31, 307, fCurLandZ);
                    else
                        vRevisePos = new Vector3(-31, 307, fCurLandZ);
                }
                else if (nCount == 3)
                {
                    if (nIdx == 2)
                        vRevisePos = new Vector3(-84, 340, fCurLandZ);
                    else if (nIdx == 1)
                        vRevisePos = new Vector3(31, 307, fCurLandZ);
                    else
                        vRevisePos = new Vector3(-31, 307, fCurLandZ);
                }
                else if (nCount == 4)
                {
                    if (nIdx == 3)
                        vRevisePos = new Vector3(81, 334, fCurLandZ);
                    else if (nIdx == 2)
                        vRevisePos = new Vector3(-84, 340, fCurLandZ);
                    else if (nIdx == 1)
                        vRevisePos = new Vector3(31, 307, fCurLandZ);
                    else
                        vRevisePos = new Vector3(-31, 307, fCurLandZ);
                }
                break;

            case MB_LAND_TYPE.TRAVEL:
                // TRAVEL slots follow the same scheme. Index 0 is at x 689, index 1 at x 769, and
                // the third and fourth pieces go to the flanks at y -40.
                if (nCount == 1)
                {
                    vRevisePos = new Vector3(689, -72, fCurLandZ);
                }
                else if (nCount == 2)
                {
                    if (nIdx == 1)
                        vRevisePos = new Vector3(769, -72, fCurLandZ);
                    else
                        vRevisePos = new Vector3(689, -72, fCurLandZ);
                }
                else if (nCount == 3)
                {
                    if (nIdx == 2)
                        vRevisePos = new Vector3(630, -40, fCurLandZ);
                    else if (nIdx == 1)
                        vRevisePos = new Vector3(769, -72, fCurLandZ);
                    else
                        vRevisePos = new Vector3(689, -72, fCurLandZ);
                }
                else if (nCount == 4)
                {
                    if (nIdx == 3)
                        vRevisePos = new Vector3(822, -40, fCurLandZ);
                    else if (nIdx == 2)
                        vRevisePos = new Vector3(630, -40, fCurLandZ);
                    else if (nIdx == 1)
                        vRevisePos = new Vector3(769, -72, fCurLandZ);
                    else
                        vRevisePos = new Vector3(689, -72, fCurLandZ);
                }
                break;
        }

        return vRevisePos;
    }

    public float GetZdepth(int nCount, MB_LAND_TYPE landType, int nIdx)
    {
        // landType does not change the result. The offset depends only on the slot index, which
        // keeps one value whatever the count: index 0 is -34, index 1 is 17, index 2 is 27 and
        // index 3 is 82. A lone piece gets 0.
        float offsetZ = 0;

        if (nCount == 2)
        {
            if (nIdx == 1)
                offsetZ = 17f;
            else
                offsetZ = -34f;
        }
        else if (nCount == 3)
        {
            if (nIdx == 2)
                offsetZ = 27f;
            else if (nIdx == 1)
                offsetZ = 17f;
            else
                offsetZ = -34f;
        }
        else if (nCount == 4)
        {
            if (nIdx == 3)
                offsetZ = 82f;
            else if (nIdx == 2)
                offsetZ = 27f;
            else if (nIdx == 1)
                offsetZ = 17f;
            else
                offsetZ = -34f;
        }

        return offsetZ;
    }

    /// <summary>
    /// 시작 경험치 말 배치.
    /// </summary>
    public void UpdateStartCharacterPos()
    {
        // The piece whose turn it is gets the front slot. The other pieces fill the remaining
        // slots in list order. An empty land returns at once.
        int nCount = m_listOnChessMan.Count;

        if (nCount == 0)
            return;

        MBChessMan chessman = null;
        float offsetZ = 0;
        Vector3 vRevisePos = Vector3.zero;


        Vector3 v3FirstPos = v_OrigAssignPos;

        // OLYMPIC lands and lands without a type lower the base point by 40. For example, a base y
        // of 200 becomes 160.
        if (m_objLandData.e_Type == MB_LAND_TYPE.OLYMPIC || m_objLandData.e_Type == MB_LAND_TYPE.NULL)
            v3FirstPos.y = v3FirstPos.y - 40;


        float fCurLandZ = MBLandManager.Instance().GetLandPosZ(n_Id);

        int nTargetIdx = -1;
        bool isTarget = false;
        int curCount = 0;

        MBChessMan tagetChessman = MBGamePlayManager.Instance().GetCurrentChessMan();

        // The error is only logged. Without a current chessman no piece counts as the target, and
        // every piece falls to the non-target branches.
        if (tagetChessman == null)
            Debug.LogError("tagetChessman Null");

        for (int i = 0; i < nCount; i++)
        {
            chessman = MBChessManManager.Instance().GetChessManByOrder(m_listOnChessMan[i]);

            if (tagetChessman != null)
            {
                // isTarget is recomputed for each piece, so it holds only for the piece being
                // placed in this pass.
                if (tagetChessman.e_Order == chessman.e_Order)
                {
                    isTarget = true;
                    nTargetIdx = i;
                }
                else
                {
                    isTarget = false;
                }
            }

            // curCount is the piece's rank among non-target pieces. It drops by one once the
            // target has been passed. With 3 pieces and the target at index 1, index 0 has
            // curCount 0, index 1 is the target, and index 2 has curCount 1.
            curCount = i;

            if (nTargetIdx != -1)
            {
                if (nTargetIdx < i)
                    curCount = i - 1;
            }

            // Typed edge lands ignore the target rule and use the absolute table by list index.
            if (MBLandManager.Instance().IsEdgeLand(n_Id) && m_objLandData.e_Type != MB_LAND_TYPE.NULL)
            {
                vRevisePos = SetEdgeCharacterPos(nCount, m_objLandData.e_Type, i, fCurLandZ);
                offsetZ = GetZdepth(nCount, m_objLandData.e_Type, i);
            }
            else
            {
                if (nCount == 1)
                {
                    vRevisePos = new Vector3(v3FirstPos.x, v3FirstPos.y, fCurLandZ);
                }
                else if (nCount == 2)
                {
                    if (isTarget)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 46, v3FirstPos.y - 4, fCurLandZ);
                        offsetZ = -13f;
                    }
                    else
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 35, v3FirstPos.y + 3, fCurLandZ);
                        offsetZ = 10f;
                    }
                }
                else if (nCount == 3)
                {
                    if (isTarget)
                    {
                        // For example, with 3 pieces and the target at index 0, the target goes to
                        // (x-3, y-9) with offset -22. Index 1 (curCount 0) goes to (x+30, y+11)
                        // with 27, and index 2 (curCount 1) goes to (x-56, y+8) with 17.
                        vRevisePos = new Vector3(v3FirstPos.x - 3, v3FirstPos.y - 9, fCurLandZ);
                        offsetZ = -22f;                        
                    }
                    else
                    {
                        if (curCount == 1)
                        {
                            vRevisePos = new Vector3(v3FirstPos.x - 56, v3FirstPos.y + 8, fCurLandZ);
                            offsetZ = 17f;
                        }
                        else if (curCount == 0)
                        {
                            vRevisePos = new Vector3(v3FirstPos.x + 30, v3FirstPos.y + 11, fCurLandZ);
                            offsetZ = 27f;
                        }
                    }
                }
                else if (nCount == 4)
                {
                    if (isTarget)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 2, v3FirstPos.y - 10, fCurLandZ);
                        offsetZ = -34f;
                    }
                    else
                    {
                        if (curCount == 0)
                        {
                            vRevisePos = new Vector3(v3FirstPos.x + 30, v3FirstPos.y + 8, fCurLandZ);
                            offsetZ = 21f;
                        }
                        else if (curCount == 1)
                        {
                            vRevisePos = new Vector3(v3FirstPos.x - 56, v3FirstPos.y + 5, fCurLandZ);
                            offsetZ = 25f;
                        }
                        else if (curCount == 2)
                        {
                            vRevisePos = new Vector3(v3FirstPos.x + 20, v3FirstPos.y + 25, fCurLandZ);
                            offsetZ = 82f;
                        }
                    }
                }
            }

            // On PRISON lands the depth offset is scaled by 0.7 and raised by 130. Together with
            // the shared -50 below, slot offset -34 ends as -23.8 + 130 - 50 = 56.2.
            if (m_objLandData.e_Type == MB_LAND_TYPE.PRISON)
            {
                offsetZ *= 0.7f;
                offsetZ += 130;
            }

            // Every land shifts the offset by -50. On an ordinary land, a slot offset of 27 puts
            // the piece at land Z - 23.
            offsetZ -= 50.0f;

            vRevisePos.z += offsetZ;

            // Any running tween on the piece is stopped before its position is set, so the tween
            // cannot move it away from the new slot.
            iTween.Stop(chessman.gameObject);
            chessman.gameObject.transform.localPosition = vRevisePos;
            // The land-skill icon is moved to the same final position, z included.
            chessman.SetLandSKillIconPos(vRevisePos);
        }

        return;
    }

    public List<MB_CHESSMAN> GetListOnChessman()
    {
        // This is the same list instance this land modifies, not a copy. Changes made through it
        // skip the relayout that AddOnChessMan and RemoveOnChessMan perform.
        return m_listOnChessMan;
    }

    /// <summary>
    /// 셔플을 위해서 땅위에 있는 말들의 위치를 업데이트함.
    /// </summary>
    public Vector3 GetUpdateCharacterPos(MBChessMan _targetChessman)
    {
        // The slot math matches UpdateCharacterPos, but no piece is moved; only their tweens are
        // stopped. The result is the final slot of _targetChessman, or Vector3.zero if the land is
        // empty or the target is not on it.
        int nCount = m_listOnChessMan.Count;
        if (nCount == 0)
            return Vector3.zero;

        MBChessMan chessman = null;
        float offsetZ = 0;
        Vector3 vRevisePos = Vector3.zero;
        Vector3 v3FirstPos = v_OrigAssignPos;
        Vector3 v3ResultPos = Vector3.zero;

        if (m_objLandData.e_Type == MB_LAND_TYPE.OLYMPIC || m_objLandData.e_Type == MB_LAND_TYPE.NULL)
            v3FirstPos.y = v3FirstPos.y - 40;

        float fCurLandZ = MBLandManager.Instance().GetLandPosZ(n_Id);

        // Every piece's slot is computed even though only one is returned, so the tween on each
        // piece on the land is stopped.
        for (int i = 0; i < nCount; i++)
        {
            chessman = MBChessManManager.Instance().GetChessManByOrder(m_listOnChessMan[i]);

            if (MBLandManager.Instance().IsEdgeLand(n_Id) && m_objLandData.e_Type != MB_LAND_TYPE.NULL)
            {
                vRevisePos = SetEdgeCharacterPos(nCount, m_objLandData.e_Type, i, fCurLandZ);
                offsetZ = GetZdepth(nCount, m_objLandData.e_Type, i);
            }
            else
            {
                if (nCount == 1)
                {
                    vRevisePos = new Vector3(v3FirstPos.x, v3FirstPos.y, fCurLandZ);
                }
                else if (nCount == 2)
                {
                    // These slots depend only on the list index and not on whose turn it is. This
                    // is where they differ from UpdateStartCharacterPos.
                    if (i == 1)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 46, v3FirstPos.y - 4, fCurLandZ);
                        offsetZ = -13;
                    }
                    else
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 35, v3FirstPos.y + 3, fCurLandZ);
                        offsetZ = 10;
                    }
                }
                else if (nCount == 3)
                {
                    if (i == 2)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 3, v3FirstPos.y - 6, fCurLandZ);
                        offsetZ = -22;                        
                    }
                    else if(i == 1)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 56, v3FirstPos.y + 5, fCurLandZ);
                        offsetZ = 17;
                    }
                    else
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 30, v3FirstPos.y + 8, fCurLandZ);
                        offsetZ = 27;
                    }
                }
                else if (nCount == 4)
                {
                    if (i == 3)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 2, v3FirstPos.y - 10, fCurLandZ);
                        offsetZ = -34;
                    }
                    else if (i == 2)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 20, v3FirstPos.y + 25, fCurLandZ);
                        offsetZ = 82;
                    }
                    else if (i == 1)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 56, v3FirstPos.y + 5, fCurLandZ);
                        offsetZ = 17;
                    }
                    else
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 30, v3FirstPos.y + 8, fCurLandZ);
                        offsetZ = 27;
                    }
                }
            }

            if (m_objLandData.e_Type == MB_LAND_TYPE.PRISON)
            {
                offsetZ *= 0.7f;
                offsetZ += 130;
            }

            offsetZ -= 50.0f;

            vRevisePos.z += offsetZ;

            iTween.Stop(chessman.gameObject);

            if(_targetChessman.e_Order == chessman.e_Order)
            {
                v3ResultPos = vRevisePos;
            }
        }

        return v3ResultPos;
    }

    /// <summary>
    /// 말을 땅위에 배치함
    /// </summary>
    private void UpdateCharacterPos(MBChessMan otherChessman = null)
    {
        // Slots come from the list index, and nCount includes any skipped piece. A piece added
        // through SpeedAddChessman therefore keeps its slot reserved while the others move around
        // it.
        int nCount = m_listOnChessMan.Count;
        if (nCount == 0)
            return;

        MBChessMan chessman = null;
        float offsetZ = 0;
        Vector3 vRevisePos = Vector3.zero;
        Vector3 v3FirstPos = v_OrigAssignPos;

        if (m_objLandData.e_Type == MB_LAND_TYPE.OLYMPIC || m_objLandData.e_Type == MB_LAND_TYPE.NULL)
            v3FirstPos.y = v3FirstPos.y - 40;

        float fCurLandZ = MBLandManager.Instance().GetLandPosZ(n_Id);

        for (int i = 0; i < nCount; i++)
        {
            chessman = MBChessManManager.Instance().GetChessManByOrder(m_listOnChessMan[i]);

            // The piece matching otherChessman keeps its current position, its running tween and
            // its skill icon position.
            if (otherChessman != null)
            {
                if (otherChessman.e_Order == chessman.e_Order)
                    continue;
            }


            if (MBLandManager.Instance().IsEdgeLand(n_Id) && m_objLandData.e_Type != MB_LAND_TYPE.NULL)
            {
                vRevisePos = SetEdgeCharacterPos(nCount, m_objLandData.e_Type, i, fCurLandZ);
                offsetZ = GetZdepth(nCount, m_objLandData.e_Type, i);                
            }
            else
            {

                if (nCount == 1)
                {
                    vRevisePos = new Vector3(v3FirstPos.x, v3FirstPos.y, fCurLandZ);
                }
                else if (nCount == 2)
                {
                    // With 2 pieces, index 0 goes to (x+35, y+3) at land Z + 10 - 50 = land Z -
                    // 40. Index 1 goes to (x-46, y-4) at land Z - 13 - 50 = land Z - 63, which
                    // places it in front.
                    if (i == 1)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 46, v3FirstPos.y - 4, fCurLandZ);
                        offsetZ = -13;
                    }
                    else
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 35, v3FirstPos.y + 3, fCurLandZ);
                        offsetZ = 10;
                    }
                }
                else if (nCount == 3)
                {
                    if (i == 2)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 3, v3FirstPos.y - 6, fCurLandZ);
                        offsetZ = -22;
                    }
                    else if (i == 1)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 56, v3FirstPos.y + 5, fCurLandZ);
                        offsetZ = 17;
                    }
                    else
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 30, v3FirstPos.y + 8, fCurLandZ);
                        offsetZ = 27;
                    }
                }
                else if (nCount == 4)
                {
                    // With 4 pieces, index 3 sits lowest on screen with the smallest offset, -34.
                    // Index 2 sits highest at y+25 with the largest, 82.
                    if (i == 3)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 2, v3FirstPos.y - 10, fCurLandZ);
                        offsetZ = -34;
                    }
                    else if (i == 2)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 20, v3FirstPos.y + 25, fCurLandZ);
                        offsetZ = 82;
                    }
                    else if (i == 1)
                    {
                        vRevisePos = new Vector3(v3FirstPos.x - 56, v3FirstPos.y + 5, fCurLandZ);
                        offsetZ = 17;
                    }
                    else
                    {
                        vRevisePos = new Vector3(v3FirstPos.x + 30, v3FirstPos.y + 8, fCurLandZ);
                        offsetZ = 27;
                    }
                }
            }

            if (m_objLandData.e_Type == MB_LAND_TYPE.PRISON)
            {
                offsetZ *= 0.7f;
                offsetZ += 130;
            }

            offsetZ -= 50.0f;

            vRevisePos.z += offsetZ;

            iTween.Stop(chessman.gameObject);
            chessman.gameObject.transform.localPosition = vRevisePos;
            chessman.SetLandSKillIconPos(vRevisePos);


        }
        return;
    }

	public int GetLandDataIdInEdgeLand()
    {
        // Corner tiles 0, 8, 16 and 24 are mapped to land data indexes. Size 9 keeps the id. Size
        // 8 gives 0, 7, 14 and 21. Any other size gives 0, 6, 12 and 18. Any non-corner id falls
        // through to 0.
        if (MBConst.BOARD_SIZE == 9)
        {
            return n_Id;
        }
        else if (MBConst.BOARD_SIZE == 8)
        {
            switch (n_Id)
            {
            case 0:
                return 0;

            case 8:
                return 7;

            case 16:
                return 14;

            case 24:
                return 21;
            }
        }
        else
        {
            switch (n_Id)
            {
            case 0:
                return 0;

            case 8:
                return 6;

            case 16:
                return 12;

            case 24:
                return 18;
            }
        }

        return 0;
    }

    public int GetLandDataIdInNormalLand()
    {
        // Size 9 keeps the id. Size 8 subtracts 0, 1, 2 or 3 depending on which 8-tile side the id
        // lies on, so tile 10 becomes 9. Other sizes subtract 0, 2, 4 or 6, so tile 10 becomes 8.
        if (MBConst.BOARD_SIZE == 9)
        {
            return n_Id;
        }
        else if (MBConst.BOARD_SIZE == 8)
        {
            if (n_Id > 0 && n_Id < 8)
            {
                return n_Id;
            }
            else if (n_Id > 8 && n_Id < 16)
            {
                return n_Id - 1;
            }
            else if (n_Id > 16 && n_Id < 24)
            {
                return n_Id - 2;
            }
            else	// (n_Id > 24 && n_Id < 32)
            {
                return n_Id - 3;
            }
        }
        else
        {
            if (n_Id > 0 && n_Id < 8)
            {								// 1 ~ 7 : 그대로
                return n_Id;
            }
            else if (n_Id > 8 && n_Id < 16)
            {								// 1 ~ 6 : 2를 뺌
                return n_Id - 2;
            }
            else if (n_Id > 16 && n_Id < 24)
            {								// 1 ~ 4 : 4을 뺌
                return n_Id - 4;
            }
            else	// (n_Id > 24 && n_Id < 32)
            {								// 1 ~ 2 : 6을 뺌
                return n_Id - 6;
            }
        }
    }

    public void SetLandData(int nDataIndex)
    {
        // The index is stored first, and it then selects the manager's record.
        n_LandDataIdx = nDataIndex;

        // The MBLandData object is created once and reused. Later calls copy new data into the
        // same instance.
        if(m_objLandData == null)
        {
            m_objLandData = new MBLandData();
        }

        m_objLandData.CopyData(MBLandManager.Instance().GetLandDataByID(n_LandDataIdx));

        // The copy is flagged as assigned to a land once it has been filled.
        m_objLandData.bln_AssignedToLand = true;

        // The log shows the nation's name when one is set. Otherwise it prints the null nation
        // reference.
        if(obj_LandData.m_objNation != null)
        {
            Debug.LogWarning("---------- SetLandData : " + obj_LandData.str_Name + " : : " + obj_LandData.m_objNation.m_strName);
        }
        else
        {
            Debug.LogWarning("---------- SetLandData : " + obj_LandData.str_Name + " : : " + obj_LandData.m_objNation);
        }
    }

    public void RemoveCardBuilding(MBBuilding obj_Building)
    {
        // Only the first matching reference is removed and destroyed. The loop stops right away
        // because the list was just changed.
        for (int i = 0; i < l_Building.Count; i++)
        {
            if (l_Building[i] == obj_Building)
            {
                l_Building.Remove(obj_Building);
                MBBuilding.Destroy(obj_Building);
                break;
            }
        }
    }

    /// <summary>
    /// 팔레스타인 건물 정리를 위해서 존재한다..
    /// </summary>
    public void ChangeBuildingTobila()
    {
        // 빌드타입이 1인게 빌라임.
        int nBuildingType = 1;
        MBCard card = null;
        // The first card in the global card list with this land's nation and building type 1 is
        // chosen.
        for (int i = 0; i < MBCard.s_listCard.Count; i++)
        {
            if (this.obj_LandData.m_objNation.m_eNation == MBCard.s_listCard[i].m_objNation.m_eNation &&
                    MBCard.s_listCard[i].m_nBuildingType == nBuildingType)
            {
                card = MBCard.s_listCard[i];
                break;
            }
        }

        // Every building is switched to type 1 with a 2x2 footprint and redrawn before the sort.
        // SortBuilding then works on the new types.
        for (int i = 0; i < l_Building.Count; i++)
        {
            this.l_Building[i].m_nbuildType = nBuildingType;
            this.l_Building[i].e_buildStandard = MB_BUILDING_STANDARD.ST_2X2;
            this.l_Building[i].ChangeBuildingImg();
        }

        SortBuilding(false);

        // If no matching card exists, the info cards are left bound to their old card.
        if (card != null)
        {
            ChangeCardList(card);
        }
    }

    /// <summary>
    /// 땅 주인이 바뀜에 따라 정보 카드를 바꿔줌.
    /// </summary>
    public void ChangeCardList(MBCard curCard)
    {
        // Each info card is rebound to curCard, reset to level 0, and repriced from the card's
        // default price.
        if (l_CardList.Count > 0)
        {
            for (int i = 0; i < l_CardList.Count; i++)
            {
                MBInfoCard tempInfoCard = l_CardList[i];

                tempInfoCard.m_objCard = curCard;
                tempInfoCard.m_nLevel = 0;
                tempInfoCard.m_basePrice = curCard.m_dDefaultPrice;
            }
        }
    }

    /// <summary>
    /// 중립지역으로 돌림
    /// </summary>
    public void NeutralZone()
    {
        // 기본 땅 상태로 돌림.
        for(int i = 0; i < l_Building.Count; i++)
        {
            // Both owner fields are cleared so the building no longer counts for any chessman.
            l_Building[i].m_eOwner = MB_CHESSMAN.NULL;
            l_Building[i].m_eOwnerCurrent = MB_CHESSMAN.NULL;

            UISprite sprite = l_Building[i].m_buildingRoot.objBuilding;
            if (sprite != null)
            {
                // Stage 별로 빌딩 네이밍이 달라서 이렇게 한다.
                // 서커스는 랜드타입이 TRAVEL 인데도 Normal, Round, Long 이 섞여있어서 구분해준다.

                if (l_Building[i].m_infoCard != null)
                {
                    // Color-use images lose their last character before "grey" is added, so a name
                    // "house_r" becomes "house_grey". Other images get "_grey" added, so "house"
                    // becomes "house_grey".
                    if (l_Building[i].m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorUse)
                    {
                        sprite.spriteName = sprite.spriteName.Remove(sprite.spriteName.Length - 1) + "grey";
                    }
                    else
                    {
                        sprite.spriteName = sprite.spriteName + "_grey";
                    }
                }
                else
                {
                    // Without an info card, the name is treated like the color-use case: its last
                    // character is dropped before "grey" is appended.
                    sprite.spriteName = sprite.spriteName.Remove(sprite.spriteName.Length - 1) + "grey";
                }
            }               
        }
    }

    /// <summary>
    /// 건물 파괴.
    /// </summary>
    public void DestoryBuilding()
    {
    }

    /// <summary>
    /// 세일일 경우
    /// </summary>
    public void DefaultLand()
    {
        // Bank lands skip lowering buildings and removing cards. Every land still loses its owner,
        // is marked SELL, hides its price UI and plays the sell sound. Unlike SellLand, this path
        // does not reset building positions or turn buildings grey.
        bool isRemain = true;

        if (e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
        {
            isRemain = false;
        }

        if (isRemain)
        {
            for (int i = 0; i < l_Building.Count; i++)
            {
                l_Building[i].ChangeBuildingState(MB_BUILDING_STATE.DOWN);
            }

            RemoveCardList();
            SetNamePos(true);
        }

        ChangeOwner(MB_CHESSMAN.NULL, false, false);
        e_OpenType = MB_LAND_OPEN_TYPE.SELL;        

        UIPriceEnable(false);
        
        MBSoundManager.Instance().PlayOneShot("sell_building", 1.0f);
    }

    /// <summary>
    /// 땅을판다는 것은 소유주의 재물을 건물근처에 넣는다는 것이다.
    /// 건물 움직이지 않고 정보창만 사라지고 땅이미지 중립으로 돌림
    /// </summary>
    public void SellLand(bool isRemain = false, bool bActionSkip = false, bool bForce = false)
    {
        // 땅에 정보 카드 내림.
        if (e_LandEventType == MB_LAND_EVENT_TYPE.BANK ||
            e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT)
        {
            // Bank and tax-payment lands never keep buildings, whatever the caller passed.
            isRemain = false;
        }

        // Kept buildings are lowered, their cards removed and their positions reset. Buildings
        // that are not kept are greyed through NeutralZone after the owner is cleared.
        if (isRemain)
        {
            for (int i = 0; i < l_Building.Count; i++)
            {
                l_Building[i].ChangeBuildingState(MB_BUILDING_STATE.DOWN);
            }

            RemoveCardList();
            InitBuildingPosition();
            SetNamePos(true);
        }

        // bForce is passed through only to ChangeOwner. The other two ChangeOwner arguments are
        // fixed at false.
        ChangeOwner(MB_CHESSMAN.NULL, false, bForce);
        e_OpenType = MB_LAND_OPEN_TYPE.SELL;        

        if(isRemain == false)
        {
            NeutralZone();
        }

        UIPriceEnable(false);

        MBSoundManager.Instance().PlayOneShot("sell_building", 1.0f);
    }

    /// <summary>
    /// 세일을 한번이라도 해본적이 있다.
    /// </summary>
    public void SetSellPrice(double value)
    {
        // The stored value is returned as is by GetSellPrice. Nothing here resets it.
        m_dSellPrice = value;
    }

    /// <summary>
    /// 땅을 판 기록이 있는지 체크하기 때문에 있다.
    /// </summary>
    public double GetSellPrice()
    {
        return m_dSellPrice;
    }
}
