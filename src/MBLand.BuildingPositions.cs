/*
 * Lays out and checks a land tile's building slots and pieces, builds the tile's touch area,
 * reacts to touches, and shows building-skill icons and effects. Slot checks treat
 * m_listUseLandPosIdx as a square grid whose side, LineCount, is the rounded square root of
 * MBConst.LAND_BUILDING_NUMBER_MAX, and the static position and depth helpers use the same side.
 * Building, bottom and card positions are fixed offsets per land line and level added to the
 * tile's world position. The ID and turn lists, the skill icon and the skill effect objects are
 * shared state: AddSkill, UpdateSkill, RemoveSkill and BuildingSkillUpdate keep the lists and the
 * icon in step. InputLandVertextInfo must run before IsTouched can hit anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class MBLand : MonoBehaviour
{
    //------------------------------------------------------------------------------
    // Private Area...
    //------------------------------------------------------------------------------
    private bool CheckBuildingArea(int index, MB_BUILDING_STANDARD sizeType)// Index는 시작 포지션
    {
        // Side of the square slot grid; Convert.ToInt32 rounds the float root to the nearest
        // integer.
        int LineCount = Convert.ToInt32(Mathf.Sqrt(Convert.ToSingle(MBConst.LAND_BUILDING_NUMBER_MAX)));
        int rowLineIndex = 0;
        int columnLineIndex = 0;

        // A footprint is free only if every slot it covers is true in m_listUseLandPosIdx, and
        // fixed sizes accept only the listed anchor indices; any other anchor returns false
        // without reading the list.
        switch (sizeType)
        {
            case MB_BUILDING_STANDARD.ST_6X6:
                // A 6x6 footprint must start at 0 and ANDs every entry of the list, so it needs
                // the whole grid free; an empty list yields true.
                if (index == 0)
                {
                    bool bCheck = true;
                    for (int j = 0; j < m_listUseLandPosIdx.Count; j++)
                    {
                        bCheck &= m_listUseLandPosIdx[j];
                    }
                    return bCheck;
                }
                else
                    return false;
            case MB_BUILDING_STANDARD.ST_6X3:
                // Six slots across and three rows down. With a LineCount of 6, anchor 18 is row 3,
                // column 0, and its last slot is 18 + 12 + 5 = 35, the final cell of a 36-slot
                // grid.
                if (index == 0 || index == 18)
                {
                    bool bCheck = true;
                    bCheck &= m_listUseLandPosIdx[index];
                    bCheck &= m_listUseLandPosIdx[index + 1];
                    bCheck &= m_listUseLandPosIdx[index + 2];
                    bCheck &= m_listUseLandPosIdx[index + 3];
                    bCheck &= m_listUseLandPosIdx[index + 4];
                    bCheck &= m_listUseLandPosIdx[index + 5];

                    bCheck &= m_listUseLandPosIdx[index + LineCount];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 2];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 3];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 4];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 5];

                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 2];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 3];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 4];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 5];
                    return bCheck;
                }
                else
                    return false;
            case MB_BUILDING_STANDARD.ST_3X6:
                // Three slots across and six rows down; anchors 0 and 3 are the left and right
                // halves of row 0.
                if (index == 0 || index == 3)
                {
                    bool bCheck = true;
                    bCheck &= m_listUseLandPosIdx[index];
                    bCheck &= m_listUseLandPosIdx[index + 1];
                    bCheck &= m_listUseLandPosIdx[index + 2];

                    bCheck &= m_listUseLandPosIdx[index + LineCount];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 2];

                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 2];

                    bCheck &= m_listUseLandPosIdx[index + LineCount * 3];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 3 + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 3 + 2];

                    bCheck &= m_listUseLandPosIdx[index + LineCount * 4];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 4 + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 4 + 2];

                    bCheck &= m_listUseLandPosIdx[index + LineCount * 5];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 5 + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 5 + 2];
                    return bCheck;
                }
                else
                    return false;
            case MB_BUILDING_STANDARD.ST_3X3:
                // Four 3x3 anchors; with a LineCount of 6 they are the top-left corners of the
                // four quadrants (0, 3, 18, 21).
                if (index == 0 || index == 3 || index == 18 || index == 21)
                {
                    bool bCheck = true;

                    bCheck &= m_listUseLandPosIdx[index];
                    bCheck &= m_listUseLandPosIdx[index + 1];
                    bCheck &= m_listUseLandPosIdx[index + 2];

                    bCheck &= m_listUseLandPosIdx[index + LineCount];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 2];

                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount * 2 + 2];
                    return bCheck;
                }
                else
                    return false;
            case MB_BUILDING_STANDARD.ST_2X2:
                // 2x2 may start anywhere except the last row or last column, so index + 1 and
                // index + LineCount stay in the grid. With a LineCount of 6, index 14 is row 2,
                // column 2 and checks slots 14, 15, 20 and 21.
                rowLineIndex = GetRowLineIndex(index, LineCount);
                columnLineIndex = GetColumnLineIndex(index, LineCount);
                if (rowLineIndex != LineCount - 1 && columnLineIndex != LineCount - 1)
                {
                    bool bCheck = true;
                    bCheck &= m_listUseLandPosIdx[index];
                    bCheck &= m_listUseLandPosIdx[index + 1];
                    bCheck &= m_listUseLandPosIdx[index + LineCount];
                    bCheck &= m_listUseLandPosIdx[index + LineCount + 1];
                    return bCheck;
                }
                else
                    return false;
            // NULL and unknown sizes log an error and fall through to the final false.
            case MB_BUILDING_STANDARD.NULL:
            default:
                Debug.LogError("### BuildingType is Null.");
                break;
        }
        return false;
    }

    private int GetRowLineIndex(int index, int lineCount)// 가로축으로 찾는 함수 < index가 lineCount개 만큼 쌓이는 기준 >
    {
        // Integer division gives the row: with a lineCount of 6, index 14 is row 2.
        return index / lineCount;
    }

    private int GetColumnLineIndex(int index, int lineCount)// 세로축으로 찾는 함수 < 나머지 연산자로 lineCount에 존재하지 않는 기준을 구함 > 
    {
        // Remainder gives the column: with a lineCount of 6, index 14 is column 2.
        return index % lineCount;
    }

    /// <summary>
    /// Keys are positions in listBuilding, not building IDs, so each key is unique and Add cannot
    /// throw on a duplicate.
    /// </summary>
    private Dictionary<int, MBBuilding> GetDicBuilding(MB_BUILDING_STANDARD sizeType, List<MBBuilding> listBuilding)
    {
        Dictionary<int, MBBuilding> dicBuilding = new Dictionary<int, MBBuilding>();
        for (int i = 0; i < listBuilding.Count; i++)
        {
            // Buildings in the DOWN state are left out even when their size matches.
            if (listBuilding[i].e_State == MB_BUILDING_STATE.DOWN)
                continue;

            if (listBuilding[i].e_buildStandard == sizeType)
            {
                dicBuilding.Add(i, listBuilding[i]);
            }
        }
        return dicBuilding;
    }

    #region Public Interface
    public double GetPrice()
    {
        return m_objLandData.d_PriceBuy;
    }

    public void SetPassageMoney(double value, bool bAniPlay = true)
    {
        // In competition mode a BANK land keeps its current passage money, and the animation flag
        // is left as it was.
        if (MBGlobal.Instance().IsCompetition && e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
        {
            Debug.Log1("bank");
            return;
        }

        // The stored value feeds both passage-price getters; m_priceAniPlay records whether the
        // change should be animated.
        m_dPassageMoney = value;
        m_priceAniPlay = bAniPlay;
    }

    public double GetLandUIPassagePrice()
    {
        return m_dPassageMoney;
    }

    public double GetLandPassagePrice()
    {
        return m_dPassageMoney;
    }

    public void SetBuildingTotalMoney(double value)
    {
        m_dBuildingValue = value;
    }

    public double GetBuildingTotalMoney()
    {
        return m_dBuildingValue;
    }

    public void SetLandTransferPrice(double price)
    {
        m_dTransferMoney = price;
    }

    public double GetLandTransferPrice()
    {
        return m_dTransferMoney;
    }



    /// <summary>
    /// Returns the world position for a building of the given level: a fixed offset per land line
    /// and level added to transform.position. For example, a LEVEL_2 building on LINE_1 sits at
    /// position + (1.15, 1.05, 0). Non-NORMAL lands, and line or level pairs not listed, fall
    /// through to the bare tile position.
    /// </summary>
    public Vector3 GetBuildingVector(MB_LAND_LEVEL e_Src)
    {
        MB_LAND_LINE emLine = emLandLine;
        Vector3 v_Pos = transform.position;

        switch (m_objLandData.e_Type)
        {
            case MB_LAND_TYPE.NORMAL:
                {
                    if (emLine == MB_LAND_LINE.LINE_1)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(1.5f, 0.65f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(1.15f, 1.05f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(0.7f, 1.74f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(1f, 1.8f, 0f) + v_Pos;
                    }
                    else if (emLine == MB_LAND_LINE.LINE_2)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(0.53f, -0.5f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(0.88f, -0.08f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(1.34f, 0.6f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(0.98f, 0.74f, 0f) + v_Pos;
                    }
                    else if (emLine == MB_LAND_LINE.LINE_3)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(-0.53f, -0.5f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(-0.9f, -0.09f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(-1.36f, 0.59f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(-0.98f, 0.7f, 0f) + v_Pos;
                    }
                    else if (emLine == MB_LAND_LINE.LINE_4)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(-1.47f, 0.62f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(-1.11f, 1.04f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(-0.65f, 1.71f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(-1f, 1.85f, 0f) + v_Pos;
                    }
                }
                break;
        }

        return v_Pos;
    }
    /// <summary>
    /// 해당 땅의 본체에 표시될 건물 이미지의 아랫 부분에 해당하는 포지션 값
    /// </summary>
    public Vector3 GetBuildingBottomVector(MB_LAND_LEVEL e_Src)
    {
        // Same line and level table shape as GetBuildingVector, but with the y offsets of each
        // building's base. LANDMARK bases sit lowest on every line.
        Vector3 v_Pos = transform.position;
        MB_LAND_LINE emLine = emLandLine;

        switch (m_objLandData.e_Type)
        {
            case MB_LAND_TYPE.NORMAL:
                {
                    if (emLine == MB_LAND_LINE.LINE_1)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(1.5f, 0.11f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(1.15f, 0.11f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(0.7f, 0f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(1f, -0.64f, 0f) + v_Pos;

                    }
                    else if (emLine == MB_LAND_LINE.LINE_2)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(0.53f, -1.03f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(0.88f, -1f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(1.34f, -1.15f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(0.98f, -1.75f, 0f) + v_Pos;

                    }
                    else if (emLine == MB_LAND_LINE.LINE_3)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(-0.53f, -1.04f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(-0.9f, -1.03f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(-1.36f, -1.15f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(-0.98f, -1.74f, 0f) + v_Pos;
                    }
                    else if (emLine == MB_LAND_LINE.LINE_4)
                    {
                        if (e_Src == MB_LAND_LEVEL.LEVEL_1)
                            return new Vector3(-1.47f, 0.09f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_2)
                            return new Vector3(-1.11f, 0.1f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LEVEL_3)
                            return new Vector3(-0.65f, -0.05f, 0f) + v_Pos;
                        else if (e_Src == MB_LAND_LEVEL.LANDMARK)
                            return new Vector3(-1f, -0.64f, 0f) + v_Pos;
                    }
                }
                break;
        }

        return v_Pos;
    }
    // Level 속해 있는 카드 건물 순서를 가져온다...
    public int GetCardBuildingOrderInLevel(MBBuilding obj_Src)
    {
        // Counts the non-null buildings of the same level that come before obj_Src in l_Building.
        // For example, with [A lv1, B lv2, C lv1], C gets order 1. If obj_Src is not in the list,
        // the result is the total count of its level.
        int n_Order = 0;
        for (int i = 0; i < l_Building.Count; i++)
        {
            MBBuilding obj_Building = l_Building[i];
            if (obj_Building != null && obj_Building.e_LV == obj_Src.e_LV)
            {
                if (obj_Building == obj_Src)
                    break;
                n_Order++;
            }
        }

        return n_Order;
    }

    public int GetCardBuildingNumberInLevel(MB_CARD_GRADE e_SrcLevel)
    {
        // Counts the non-null entries of l_Building whose e_LV equals the given grade.
        int n_Number = 0;
        for (int i = 0; i < l_Building.Count; i++)
        {
            MBBuilding obj_Building = l_Building[i];
            if (obj_Building != null && obj_Building.e_LV == e_SrcLevel)
                n_Number++;
        }

        return n_Number;
    }

    public bool IsTouched(Vector2 v_Src)
    {
        // Hit test against the polygon built by InputLandVertextInfo; every point there is scaled
        // by the same factor, so v_Src must be in that same space.
        return obj_Polygon.contains(v_Src);
    }

    public void InputLandVertextInfo()
    {
        // The polygon is created once and not cleared here, so each call adds four more points to
        // it.
        if (obj_Polygon == null)
            obj_Polygon = new MBPolygonPoint();

        // Edge lands get a diamond centred on the tile, with a horizontal half-extent of fHeight *
        // 0.5 * v_OrgScale.x and a vertical half-extent of fLength * 0.5 * v_OrgScale.y.
        if (MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            float fLength = 180;
            float fHeight = 270;
            Vector3 v_Pos = transform.localPosition;
            // Only the centre x is multiplied by the main root scale; the points use the raw local
            // y.
            v_Pos.x *= MBGlobal.Instance().v_MainRootScale.x;
            obj_Polygon.addPoint(new Vector2(v_Pos.x, transform.localPosition.y + fLength * 0.5f * v_OrgScale.y) * 0.001851852f);
            obj_Polygon.addPoint(new Vector2(v_Pos.x - fHeight * 0.5f * v_OrgScale.x, transform.localPosition.y) * 0.001851852f);
            obj_Polygon.addPoint(new Vector2(v_Pos.x, transform.localPosition.y - fLength * 0.5f * v_OrgScale.y) * 0.001851852f);
            obj_Polygon.addPoint(new Vector2(v_Pos.x + fHeight * 0.5f * v_OrgScale.x, transform.localPosition.y) * 0.001851852f);
        }
        else
        {
            // Other lands derive a skewed quadrilateral from the tile image size: 45% and 35% of
            // it, each scaled by v_OrgScale, with v_Bound as their difference. For example, a
            // 200x100 image at scale 1 gives ImageSize 90x45, SubSize 70x35 and Bound 20x10.
            Vector2 v_ImageSize = MBWidgetUtil.GetDimensionSize(obj_TileCurrent);
            Vector2 v_SubSize = v_ImageSize;
            v_ImageSize *= 0.45f;
            v_SubSize *= 0.35f;
            v_ImageSize.Scale(v_OrgScale);
            v_SubSize.Scale(v_OrgScale);

            Vector2 v_Pos = new Vector2(transform.localPosition.x, transform.localPosition.y);
            Vector2 v_Bound = v_ImageSize - v_SubSize;

            // Left-facing tiles shift the centre right by Bound.x. With the example sizes the
            // points are (x, y+45), (x-70, y+10), (x+20, y-35) and (x+90, y), relative to the
            // original x.
            if (emLandDirection == MB_LAND_DIRECTION.LINE_LEFT)
            {
                v_Pos.x += v_Bound.x;
                //left
                obj_Polygon.addPoint(new Vector2(v_Pos.x - v_Bound.x, v_Pos.y + v_ImageSize.y) * 0.001851852f);
                obj_Polygon.addPoint(new Vector2(v_Pos.x - v_ImageSize.x, v_Pos.y + v_Bound.y) * 0.001851852f);
                obj_Polygon.addPoint(new Vector2(v_Pos.x, v_Pos.y - v_SubSize.y) * 0.001851852f);
                obj_Polygon.addPoint(new Vector2(v_Pos.x + v_SubSize.x, v_Pos.y) * 0.001851852f);
            }
            else
            {
                // Mirror of the left case: the centre shifts left by Bound.x and the long side
                // extends to the right.
                v_Pos.x -= v_Bound.x;
                obj_Polygon.addPoint(new Vector2(v_Pos.x + v_Bound.x, v_Pos.y + v_ImageSize.y) * 0.001851852f);
                obj_Polygon.addPoint(new Vector2(v_Pos.x - v_SubSize.x, v_Pos.y) * 0.001851852f);
                obj_Polygon.addPoint(new Vector2(v_Pos.x, v_Pos.y - v_SubSize.y) * 0.001851852f);
                obj_Polygon.addPoint(new Vector2(v_Pos.x + v_ImageSize.x, v_Pos.y + v_Bound.y) * 0.001851852f);
            }
        }
    }

    public void Touched(TouchPhase touchType)
    {
        switch (touchType)
        {
            // Press: touches are ignored during LANDITEM_SELECT_V2. If the mission close button
            // was clicked, the press is only marked in bMissionClicked. Otherwise non-edge tiles
            // shrink to 95% as press feedback.
            case TouchPhase.Began:
                {
                    if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.LANDITEM_SELECT_V2)
                        return;
                    if (MBGamePlayManager.Instance().m_bMissionCloseClicked == true)
                    {
                        bMissionClicked = true;
                        return;
                    }
                    if (!MBLandManager.Instance().IsEdgeLand(n_Id))
                    {
                        transform.localScale = v_OrgScale * 0.95f;
                    }
                }
                break;
            case TouchPhase.Moved:
                break;
            // A cancelled touch restores the original scale of non-edge tiles without firing a
            // click.
            case TouchPhase.Canceled:
                {
                    if (!MBLandManager.Instance().IsEdgeLand(n_Id))
                    {
                        transform.localScale = v_OrgScale;
                    }
                }
                break;
            case TouchPhase.Ended:
                {
                    // Release: Clicked() fires only when this touch did not start on the mission
                    // close button. The flag is then reset, so the next touch is handled normally.
                    if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.LANDITEM_SELECT_V2)
                        return;

                    if (!bMissionClicked)
                    {
                        transform.localScale = v_OrgScale;
                        Clicked();
                    }

                    bMissionClicked = false;
                }
                break;

        }
    }

    /// <summary>
    /// Card buildings of each grade start from a fixed offset per line, and each further order step
    /// moves by (±0.36, ±0.19) along the line's direction. For example, on LINE_1 an LV_2 card with
    /// n_OrderLine 2 sits at position + (1.34 - 0.72, 0.92 - 0.38, 0).
    /// </summary>
    public Vector3 GetCardBuildingVector(MB_CARD_GRADE e_SrcLv, int n_OrderLine)
    {
        Vector3 v_Pos = transform.position;
        MB_LAND_LINE emLine = emLandLine;

        switch (m_objLandData.e_Type)
        {
            case MB_LAND_TYPE.NORMAL:
                {
                    if (emLine == MB_LAND_LINE.LINE_1)
                    {
                        float x = -0.36f * n_OrderLine;
                        float y = -0.19f * n_OrderLine;
                        if (e_SrcLv == MB_CARD_GRADE.LV_1)
                            return new Vector3(1.56f + x, 0.58f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_2)
                            return new Vector3(1.34f + x, 0.92f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_3)
                            return new Vector3(1.05f + x, 1.47f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_4)
                            return new Vector3(0.57f + x, 1.00f + y, 0f) + v_Pos;
                    }
                    else if (emLine == MB_LAND_LINE.LINE_2)
                    {
                        float x = -0.36f * n_OrderLine;
                        float y = 0.19f * n_OrderLine;
                        if (e_SrcLv == MB_CARD_GRADE.LV_1)
                            return new Vector3(0.5f + x, -0.55f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_2)
                            return new Vector3(0.75f + x, -0.2f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_3)
                            return new Vector3(1.035f + x, 0.34f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_4)
                            return new Vector3(1.46f + x, 1.02f + y, 0f) + v_Pos;
                    }
                    else if (emLine == MB_LAND_LINE.LINE_3)
                    {
                        float x = 0.36f * n_OrderLine;
                        float y = 0.19f * n_OrderLine;
                        if (e_SrcLv == MB_CARD_GRADE.LV_1)
                            return new Vector3(-0.49f + x, -0.56f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_2)
                            return new Vector3(-0.737f + x, -0.23f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_3)
                            return new Vector3(-1.038f + x, 0.328f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_4)
                            return new Vector3(-1.458f + x, 1.028f + y, 0f) + v_Pos;
                    }
                    else if (emLine == MB_LAND_LINE.LINE_4)
                    {
                        float x = 0.36f * n_OrderLine;
                        float y = -0.19f * n_OrderLine;
                        if (e_SrcLv == MB_CARD_GRADE.LV_1)
                            return new Vector3(-1.57f + x, 0.6f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_2)
                            return new Vector3(-1.34f + x, 0.95f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_3)
                            return new Vector3(-1.06f + x, 1.5f + y, 0f) + v_Pos;
                        else if (e_SrcLv == MB_CARD_GRADE.LV_4)
                            return new Vector3(-0.64f + x, 2.19f + y, 0f) + v_Pos;
                    }
                }
                break;
        }

        return v_Pos;
    }

    /// <summary>
    /// Maps a slot index to (row, column) in the square grid. revert mirrors the column. With a
    /// LineCount of 6, slot 8 gives (1, 2), or (1, 3) when reverted.
    /// </summary>
    public static Vector2 GetBuildingBasicPosition(int orderPlace, bool revert = false)
    {
        int LineCount = Convert.ToInt32(Mathf.Sqrt(Convert.ToSingle(MBConst.LAND_BUILDING_NUMBER_MAX)));
        return new Vector2(orderPlace / LineCount, revert ? (LineCount - 1) - orderPlace % LineCount : orderPlace % LineCount);
    }

    /// <summary>
    /// Depth grows by step per row and step * LineCount per column when right is true; the weights
    /// swap when it is false. With a LineCount of 6, index 8 and step 3, right gives 3 + 36 = 39
    /// and left gives 18 + 6 = 24.
    /// </summary>
    public static int GetBuildingBasicDepth(int index, int defaultDepth, int step = 3, bool right = true)
    {
        int LineCount = Convert.ToInt32(Mathf.Sqrt(Convert.ToSingle(MBConst.LAND_BUILDING_NUMBER_MAX)));
        int startRow = (index / LineCount) * step * (right ? 1 : LineCount);
        int startColumn = (index % LineCount) * step * (right ? LineCount : 1);
        return startRow + startColumn;
    }

    public int GetStartDepthToBuilding()
    {
        int depth = 0;
        int landTypeDepth = MBConst.DEPTH_BO_BUILDING;
        // n_Id modulo 8 sets the per-tile depth step of 40 within a line. For example, n_Id 10
        // gives 2, so LINE_1 gets 280 + DEPTH_BO_BUILDING - 80. A line not listed leaves the depth
        // at 0.
        int m_id = n_Id % 8;

        switch (emLandLine)
        {
            case MB_LAND_LINE.LINE_1:
                depth = 280 + landTypeDepth - m_id * 40;
                break;
            case MB_LAND_LINE.LINE_3:
                depth = landTypeDepth + (m_id * 40);
                break;
            case MB_LAND_LINE.LINE_2:
                depth = 600 + landTypeDepth - m_id * 40;
                break;
            case MB_LAND_LINE.LINE_4:
                depth = 280 + landTypeDepth + m_id * 40;
                break;
        }

        return depth;
    }

    public Vector3 GetCardBuildingVector(MBBuilding obj_Building)
    {
        // Returns the tile's world position, whatever building is passed.
        Vector3 v_Pos = transform.position;

        return v_Pos;
    }

    public List<int> GetRemainTurnArr()
    {
        // Returns the field list itself, so callers see and can change the stored turns.
        return m_listSetSkillTurn;
    }

    public void AddSkill(GAME_SKILL_BUILDING_CARD eSkillIdx, int nRemainTurn, int nValue)
    {
        // Any earlier skill is cleared first, so the ID and turn lists hold one entry after this
        // and only one icon exists.
        RemoveSkill();
        m_listSetSkillID.Add((int)eSkillIdx);
        m_listSetSkillTurn.Add(nRemainTurn);
        AddSkillICon(eSkillIdx, nRemainTurn, nValue);
    }

    public void UpdateSkill(int nRemainTurn)
    {
        // A positive remaining turn count updates the label; zero or less removes the skill, its
        // lists and its icon.
        UpdateSkillIcon(nRemainTurn);

        if (nRemainTurn > 0)
            UpdateSkillIcon(nRemainTurn);
        else
            RemoveSkill();
    }

    public void RemoveSkill()
    {
        // Clears both parallel lists together and destroys the icon object; m_objSkillRemainTurn
        // still holds its last reference.
        m_listSetSkillID.Clear();
        m_listSetSkillTurn.Clear();
        RemoveSkillIcon();
    }

    public void AddSkillICon(GAME_SKILL_BUILDING_CARD eSkillIdx, int nRemainTurn, int nValue)
    {
        // The icon is loaded under m_objBoardOver and placed left or right depending on the land
        // line.
        m_objSkiiIcon = MBUtil.LoadBuildingSkillObject(MBResConst.IN_GAME_PREFAB_PATH + "Building_skill", m_objBoardOver, 0f, Vector3.one);
        Vector3 iconPos = Vector3.one;

        if (emLandLine == MB_LAND_LINE.LINE_1
            || emLandLine == MB_LAND_LINE.LINE_3)
        {
            iconPos = new Vector3(-12, 17, 0);
        }
        else
        {
            iconPos = new Vector3(15, 16, 0);
        }
        m_objSkiiIcon.transform.localPosition = iconPos;



        if (m_objSkiiIcon != null)
        {
            m_objSkiiIconImg = m_objSkiiIcon.GetComponent<UISprite>();

            // All children start hidden, so only the one count label chosen below is shown.
            for (int nIdx = 0; nIdx < m_objSkiiIcon.transform.childCount; nIdx++)
            {
                m_objSkiiIcon.transform.GetChild(nIdx).gameObject.SetActive(false);
            }

            string strFindCountName = string.Empty;
            string strNewName = "icon_building_skill_";

            // The skill picks the sprite suffix and which count label child is used; BLACKOUT uses
            // skill_count_2 and the others listed use skill_count.
            switch (eSkillIdx)
            {
                case GAME_SKILL_BUILDING_CARD.BDSKILL_BLACKOUT:
                    strNewName += "1";
                    strFindCountName = "skill_count_2";
                    break;
                case GAME_SKILL_BUILDING_CARD.BDSKILL_DEFENCE:
                    strNewName += "2";
                    strFindCountName = "skill_count";
                    break;
                case GAME_SKILL_BUILDING_CARD.BDSKILL_WALL:
                    strNewName += "3";
                    strFindCountName = "skill_count";
                    break;
                case GAME_SKILL_BUILDING_CARD.BDSKILL_TEAM_PLUS_ROLL_DICE:
                    strNewName += "4";
                    strFindCountName = "skill_count";
                    break;
                default:
                    break;
            }
            m_objSkiiIconImg.spriteName = strNewName;
            m_objSkillRemainTurn = m_objSkiiIcon.transform.Find(strFindCountName).GetComponent<UILabel>();
            m_objSkillRemainTurn.gameObject.SetActive(true);
            m_objSkillRemainTurn.text = nRemainTurn.ToString();
        }
    }

    public void UpdateSkillIcon(int nRemainTurn)
    {
        // Only the label text changes; the sprite and the icon position stay as set by
        // AddSkillICon.
        if (m_objSkillRemainTurn != null)
        {
            m_objSkillRemainTurn.text = nRemainTurn.ToString();
        }
    }

    public void RemoveSkillIcon()
    {
        UnityEngine.Object.Destroy(m_objSkiiIcon);
    }

    /// <summary>
    /// Keeps only the incoming skills that match one currently set, pairing each with nRemainTurn
    /// at the same index, so nRemainTurn must be at least as long as skillID.
    /// </summary>
    public void BuildingSkillUpdate(int[] skillID, int[] nRemainTurn, bool bDirectLoad = false)
    {
        List<int> listInputSkillID = new List<int>();
        List<int> listInputSkillRemainTurn = new List<int>();

        for (int i = 0; i < skillID.Length; i++)
        {
            for (int j = 0; j < m_listSetSkillID.Count; j++)
            {
                if (skillID[i] == m_listSetSkillID[j])
                {
                    listInputSkillID.Add(skillID[i]);
                    listInputSkillRemainTurn.Add(nRemainTurn[i]);
                }
            }
        }


        // Only the first match's turn count is used; with no match the skill is removed.
        if (listInputSkillID.Count > 0)
        {
            UpdateSkill(listInputSkillRemainTurn[0]);
        }
        else
        {
            RemoveSkill();
        }
    }

    public void SetLandMissionText()
    {
        // The sound plays even when no mission data is found below.
        MBSoundManager.Instance().PlayOneShot("skill_subtitle", 1f);
        //미션효과음 추가

        MBLandMissionData tIngameLandMissionData = GetLandMissionData(GetCurrentLandMissionIndex() - 1);

        // Mission data comes from the current mission index minus one; without data no balloon is
        // shown.
        if (tIngameLandMissionData == null)
        {
            return;
        }

        //Load는 아래와 같이 한다.
        string strMissionBalloon = MBResConst.IN_GAME_PREFAB_PATH + "Mission_Balloon";
        // The balloon is first placed in the land parent's space, 10 units above the tile's
        // original position. Unity's parent setter keeps the world position, so the balloon stays
        // there after moving under the chessman overlay.
        GameObject objMissionBoard = MBUtil.LoadPrefabInitTransform(strMissionBalloon, transform.parent.gameObject);
        objMissionBoard.transform.localPosition = new Vector3(v_OrgPos.x, v_OrgPos.y + 10, v_OrgPos.z);
        GameObject subIcon = objMissionBoard.transform.Find("Name").gameObject;
        UILabel subLabel = subIcon.GetComponent<UILabel>();
        subLabel.text = string.Format(MBText.ingame_building_count, m_nLandMissionIdx);

        objMissionBoard.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver.transform;

        Transform missionIconParent = objMissionBoard.transform.Find("icon1");

        // The icon child whose name equals the mission's nSkillIconID is shown and all others are
        // hidden.
        for (int i = 0; i < missionIconParent.childCount; ++i)
        {
            if (missionIconParent.GetChild(i).name == tIngameLandMissionData.nSkillIconID.ToString())
            {
                missionIconParent.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                missionIconParent.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void ActiveSkill(int skillID, MB_CHESSMAN eOrder)
    {
        //자신 이외의 주인이 스킬을 발동시키면 발동
        if (eOrder != m_eOwner)
        {
            if (skillID == (int)GAME_SKILL_BUILDING_CARD.BDSKILL_SHIELD
                || skillID == (int)GAME_SKILL_BUILDING_CARD.BDSKILL_TRAP
                || skillID == (int)GAME_SKILL_BUILDING_CARD.BDSKILL_MOVE)
            {
                DeactiveSkillObject(skillID, eOrder);
            }
        }

        // The magnet effect is turned off whoever triggers it.
        if (skillID == (int)GAME_SKILL_BUILDING_CARD.BDSKILL_MAGNET)
        {
            DeactiveSkillObject(skillID, MB_CHESSMAN.NULL);
        }
    }

    /// <summary>
    /// 모든 스킬을 비활성화 한다.
    /// </summary>
    private void DeactiveAllSkillObject()
    {
        // Turns off the magnet, shield, trap and move effects.
        DeactiveSkillObject((int)GAME_SKILL_BUILDING_CARD.BDSKILL_MAGNET, MB_CHESSMAN.NULL);
        DeactiveSkillObject((int)GAME_SKILL_BUILDING_CARD.BDSKILL_SHIELD, MB_CHESSMAN.NULL);
        DeactiveSkillObject((int)GAME_SKILL_BUILDING_CARD.BDSKILL_TRAP, MB_CHESSMAN.NULL);
        DeactiveSkillObject((int)GAME_SKILL_BUILDING_CARD.BDSKILL_MOVE, MB_CHESSMAN.NULL);
    }

    /// <summary>
    /// 토지에 스킬이 발동되면 해당 오브젝트를 활성화 한다.
    /// </summary>
    private void ActiveSkillObject(int skillID)
    {
        // The effect scale uses the main root x scale on both x and z, with y kept at 1.
        Vector3 v_LandScale = new Vector3(MBGlobal.Instance().v_MainRootScale.x, 1, MBGlobal.Instance().v_MainRootScale.x);
        string skillObjPath = MBResConst.SKILL_OBJ_PATH;

        // A board size of 7, 8 or 9 adds a board prefix to the effect path; any other size adds
        // none.
        if (MBConst.BOARD_SIZE == 7)
            skillObjPath += "Board_2_";
        if (MBConst.BOARD_SIZE == 8)
            skillObjPath += "Board_3_";
        if (MBConst.BOARD_SIZE == 9)
            skillObjPath += "Board_4_";

        // Every effect is placed at this land's z from MBLandManager and named after the land line
        // number, as in "Bang_" + line + "_Start".
        float posZ = MBLandManager.Instance().GetLandPosZ(n_Id);

        switch ((GAME_SKILL_BUILDING_CARD)skillID)
        {
            case GAME_SKILL_BUILDING_CARD.BDSKILL_SHIELD:
                {
                    // Each effect is loaded only while its field is null, so triggering it again
                    // does not create a duplicate.
                    if (m_objShieldSkill == null)
                        m_objShieldSkill = MBUtil.LoadBuildingSkillObject(skillObjPath + "Bang_" + (int)emLandLine + "_Start",
                                m_objBoardOver, posZ, v_LandScale);
                }
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_TRAP:
                {
                    if (m_objTrapSkill == null)
                        m_objTrapSkill = MBUtil.LoadBuildingSkillObject(skillObjPath + "TRAP_" + (int)emLandLine + "_Start",
                                m_objBoardOver, posZ, v_LandScale);
                }
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_MOVE:
                {
                    if (m_objMoveSkill == null)
                        m_objMoveSkill = MBUtil.LoadBuildingSkillObject(skillObjPath + "Bus_" + (int)emLandLine + "_Start",
                                m_objBoardOver, posZ, v_LandScale);
                }
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_MAGNET:
                {
                    if (m_objMagnetSkill == null)
                    {
                        m_objMagnetSkill =
                            MBUtil.LoadBuildingSkillObject(skillObjPath + "Magnet_" + (int)emLandLine + "_Start",
                                m_objBoardOver, posZ, v_LandScale);

                        // The magnet effect turns itself off after a 2-second delay.
                        MBGlobal.Instance().DelayFunc(2.0f, () =>
                        {
                            DeactiveSkillObject(skillID, MB_CHESSMAN.NULL);
                        });
                    }
                }
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_WALL:
                {
                    if (m_objStopSkill == null)
                    {
                        m_objStopSkill =
                            MBUtil.LoadBuildingSkillObject(skillObjPath + "STOP_" + (int)emLandLine + "_Start",
                                m_objBoardOver, posZ, v_LandScale);
                    }
                }
                break;
        }
    }
    #endregion
}
