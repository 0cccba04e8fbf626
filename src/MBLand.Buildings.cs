/*
 * Runs the buildings, price effects and name animation of one board land. A per-frame timer fades
 * the land tile and the owner name in and out. Price setters play rising or falling money effects.
 * Buildings are kept in l_Building. SortBuilding orders them by card base price, groups them by
 * footprint and lays them out largest first on a square grid of cells in m_listUseLandPosIdx,
 * where true means free. Placement only ever marks cells as used, so InitBuildingPosition must
 * reset the grid before each layout pass. Card info is merged into l_CardList with one count per
 * matching id, level and grade.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/**
 * @class  MBLand
 * @date   2014/10/12
 * @brief  Land Class
 */
public partial class MBLand : MonoBehaviour
{
    //! @brief Update Updates owner name.
    /* 
    @return void
    */
    void UpdateLandName()
    {
        // While the game shows the open-land presentation, the name animation is frozen and its
        // timer does not advance.
        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.SHOW_OPEN_LAND)
            return;

        // No need to check if timer is not on
        if (f_objNameTimer <= 0f) return;

        // Apply switching animation only to buildable land
        if (e_OpenType != MB_LAND_OPEN_TYPE.BUY) return;

        // Progress of the timer
        f_objNameTimer += Time.deltaTime;

        // Switch land name
        if (f_objNameTimer >= MBConst.LAND_NAME_ANI_TIME)
        {
            // In competition mode, a tax-refund land takes its shown owner from TaxOrder before
            // the owner check below, so it follows the owned branch whenever TaxOrder is set.
            if (MBGlobal.Instance().IsCompetition && e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
            {
                m_eOwner = TaxOrder;
            }
            // The animation has two halves of LAND_NAME_ANI_TIME each. The first half fades the
            // old tile out (the else branch below). The second half fades the owner tile and name
            // in, or fades the tile out further when there is no owner.
            if (m_eOwner != MB_CHESSMAN.NULL)
            {
                // Switch Card
                if (f_objNameTimer - Time.deltaTime <= MBConst.LAND_NAME_ANI_TIME)
                {
                    // The previous frame's timer is the current value minus deltaTime. The test is
                    // true only on the first frame past the threshold, so the tile swap and the
                    // name text refresh happen once per animation.
                    ChangeTile(MBLandManager.Instance().GetLandTile(this));
                    UINameStringUpdate();
                }
                // Name appear
                float f_Alpha = (f_objNameTimer - MBConst.LAND_NAME_ANI_TIME) / MBConst.LAND_NAME_ANI_TIME;
                // Maps timer values from 1x to 2x ANI_TIME onto alpha 0 to 1. For example, with
                // ANI_TIME 0.5 and a timer of 0.75, alpha is (0.75 - 0.5) / 0.5 = 0.5.
                ChangeLandTileColor(new Color(1f, 1f, 1f, f_Alpha));
                UINameAlpha(f_Alpha);
                UIPriceAlpha(f_Alpha);

                // Ani End
                if (f_objNameTimer >= MBConst.LAND_NAME_ANI_TIME * 2f)
                {
                    // At 2x ANI_TIME the tile, name and price snap to full opacity. Resetting the
                    // timer to 0 stops the animation on the next frame through the check above.
                    ChangeLandTileColor(Color.white);
                    UINameAlphaDefault();
                    UIPriceAlpha(1f);
                    f_objNameTimer = 0f;
                }
            }
            else
            {
                // Name not appear
                Color normalColor = MBColor.Land();

                // With no owner, the same second-half progress fades the current tile from opaque
                // toward clear while the name alpha rises.
                float f_Alpha = (f_objNameTimer - MBConst.LAND_NAME_ANI_TIME) / MBConst.LAND_NAME_ANI_TIME;
                MBWidgetUtil.SetAlpha(obj_TileCurrent, 1f - f_Alpha);

                UINameAlpha(f_Alpha);

                // switching tile if compe, taxrefund
                if (MBGlobal.Instance().IsCompetition && e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
                {
                    // In this branch the tile is re-fetched and changed on every frame of the
                    // second half, not just once.
                    ChangeTile(MBLandManager.Instance().GetLandTile(this));
                }

                // Ani End
                if (f_objNameTimer >= MBConst.LAND_NAME_ANI_TIME * 2f)
                {
                    // Ending the ownerless animation restores the standard land color from
                    // MBColor.Land and stops the timer.
                    ChangeLandTileColor(normalColor);
                    f_objNameTimer = 0f;
                }
            }
        }
        // switching a land name
        else
        {
            // First half: tile alpha falls linearly from 1 to 0 as the timer goes from 0 to
            // ANI_TIME. For example, a timer of 0.25 with ANI_TIME 0.5 gives alpha 0.5.
            MBWidgetUtil.SetAlpha(obj_TileCurrent, 1f - f_objNameTimer / MBConst.LAND_NAME_ANI_TIME);
        }
    }


    /// <summary>
    /// 3rd competition.
    /// </summary>
    /// <param name="price"></param>
    public void SetOlympicPrice(double price)
    {
        // Stores the price as given. GetOlympicPrice returns it unchanged, with no effect or
        // check.
        m_dOlympicPirce = price;
    }
    public double GetOlympicPrice()
    {
        return m_dOlympicPirce;
    }

    /// <summary>
    /// Read by SetTotalMultiplePrice. When set, the next non-login price update on a land that kept
    /// its owner plays the down-price effect and clears the flag.
    /// </summary>
    public bool IsDownMultyEffect{
        get {
            return m_bDownMultyEffect; 
        }
        set { 
            m_bDownMultyEffect = value; 
        }
    }

    /// <summary>
    /// When set, the next non-login price update on a land that kept its owner plays the rental
    /// effect regardless of the price comparison, then clears the flag.
    /// </summary>
    public bool IsUpMultyEffect{
        get {
            return m_bUpMultyEffect;
        }
        set { 
            m_bUpMultyEffect=value; 
        }
    } 

    /// <summary>
    /// Set total multiple price ( all building price )
    /// </summary>
    /// <param name="price">Price.</param>
    public void SetTotalMultiplePrice(double price, bool bDirectLogin = false)
    {
        // Edge lands return at once. No effect plays, the stored price stays, and LandChangeOwner
        // is not cleared.
        if (MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            return;
        }
        // On direct login no effect plays; the price is simply stored at the end.
        if (!bDirectLogin)
        {
            // Right after an owner change, any price above 1 plays the rental effect. The up and
            // down flags are left as they are in this case.
            if (LandChangeOwner)
            {
                if (price > 1)
                {
                    PlayRentalEffect();
                }
            }
            else
            {

                // Otherwise the rental effect plays if the up flag is set, or if the price rose
                // and is above 1. For example, stored 2 and new 3 plays it; stored 2 and new 1
                // does not.
                if (this.IsUpMultyEffect)
                {
                    PlayRentalEffect();
                    this.IsUpMultyEffect = false;
                }
                else if (m_dTotalMultiplePrice < price && price > 1)
                {
                    PlayRentalEffect();
                }
                // During a mission, a positive buff count adds a down effect and a positive multy
                // count adds a rental effect. The rental effect can therefore play twice in one
                // call.
                if(MBGamePlayManager.Instance().IsMissionPlaying)
                {
                    if(m_nSPMissionBuff > 0)
                    {
                        PlayDownPriceEffect();
                    }
                    if(m_nSPMissionMulty > 0)
                    {
                        PlayRentalEffect();
                    }
                }

                // The down flag is checked after the rental effects, so both kinds of effect can
                // play in one update.
                if (IsDownMultyEffect)
                {
                    IsDownMultyEffect = false;
                    PlayDownPriceEffect();
                }
            }
        }

        // The new price is stored and LandChangeOwner is cleared on every non-edge call, including
        // direct login.
        m_dTotalMultiplePrice = price;
        LandChangeOwner = false;
    }

    public double GetTotalMultiplePrice()
    {
        return m_dTotalMultiplePrice;
    }

    /// <summary>
    /// Update the land price.
    /// </summary>
    private void UpdateLandPrice()
    {
        // The price text is refreshed on each update only while m_priceAniPlay is set.
        if (m_priceAniPlay)
        {
            UIPriceStringUpdate();
        }
    }

    /// <summary>
    /// Buster Effects
    /// </summary>
    public void BusterEffect( )
    {
        // Spawns an effect from m_MoneyEffect3 on this land with zero offset. A null result means
        // no effect object was produced, and the method ends.
        Vector3 vec = Vector3.zero; 
        GameObject tileObj = MBGamePlayManager.Instance().m_SceneGame.m_MoneyEffect3.SetEffect(this.gameObject, vec);
        if (tileObj == null)
        {
            return;
        }
        // The same local position is set whichever line the land is on. The effect is then moved
        // under m_objChessManOver.
        tileObj.transform.localPosition = new Vector3(-8.1f, -13.9f, 0f);
        if (m_emLandLine == MB_LAND_LINE.LINE_1 || m_emLandLine == MB_LAND_LINE.LINE_3)
        {
            tileObj.transform.localPosition = new Vector3(-8.1f, -13.9f, 0f);
        }
        else
        {
            tileObj.transform.localPosition = new Vector3(-8.1f, -13.9f, 0f);
        }
        MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, tileObj, true);
    }

    public void PlayRentalEffect()
    {
        // Returns without effect when the game manager, its scene or the effect source is missing,
        // so a call outside a running game scene does nothing.
        if(MBGamePlayManager.Instance() == null 
            || null == MBGamePlayManager.Instance().m_SceneGame
            || MBGamePlayManager.Instance().m_SceneGame.m_MoneyEffect3 == null)
        {
            return;
        }
        GameObject tileObj = MBGamePlayManager.Instance().m_SceneGame.m_MoneyEffect3.SetEffect(this.gameObject, Vector3.zero);
        if (tileObj == null)
        {
            return;
        }
        tileObj.name = "Price Up";
        tileObj.transform.localScale = Vector3.one;
        // Both branches place the effect 33 units above the land, so the result is the same for
        // every line.
        if (m_emLandLine == MB_LAND_LINE.LINE_1 || m_emLandLine == MB_LAND_LINE.LINE_3)
        {
            tileObj.transform.localPosition = new Vector3(0f, 33f, 0f);
        }
        else
        {
            tileObj.transform.localPosition = new Vector3(0f, 33f, 0f);
        }
		// If the overlay parent is missing, the effect stays under whatever parent SetEffect gave
		// it.
		if(null != MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver)
		{
	        MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, tileObj, true);
		}
    }

    public void PlayDownPriceEffect()
    {
        // Mirrors PlayRentalEffect but draws from m_MoneyEffect4 and names the object "Price
        // Down".
        Debug.Log1("PlayDownPriceEffect");
        if(MBGamePlayManager.Instance() == null
            || null == MBGamePlayManager.Instance().m_SceneGame
            || MBGamePlayManager.Instance().m_SceneGame.m_MoneyEffect4 == null)
        {
            return;
        }
        GameObject tileObj = MBGamePlayManager.Instance().m_SceneGame.m_MoneyEffect4.SetEffect(this.gameObject, Vector3.zero);
        if (tileObj == null)
        {
            return;
        }
        tileObj.name = "Price Down";
        tileObj.transform.localScale = Vector3.one;
        if (m_emLandLine == MB_LAND_LINE.LINE_1 || m_emLandLine == MB_LAND_LINE.LINE_3)
        {
            tileObj.transform.localPosition = new Vector3(0f, 33f, 0f);
        }
        else
        {
            tileObj.transform.localPosition = new Vector3(0f, 33f, 0f);
        }
		if(null != MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver)
		{
        	MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, tileObj, true);
		}
    }

    /// <summary>
    /// Update the card building.
    /// </summary>
    private void UpdateCardBuilding()
    {
        // Entries with no building, root or root object are skipped. The loop stops at the first
        // building whose Update returns true, so later buildings are not updated in that frame.
        for (int i = 0; i < l_Building.Count; i++)
        {
            if (l_Building[i] == null || l_Building[i].m_buildingRoot == null || l_Building[i].m_buildingRoot.objRoot == null)
                continue;
            //! Update
            if (l_Building[i].Update())
            {
                break;
            }
        }
    }

    private void UpdateShowChessManArrow()
    {
        // Only during the in-game tutorial, the arrow on the current chessman is shown or hidden
        // to match m_nRankArrow. Outside the tutorial, arrows are not touched.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
            if (chessMan != null)
            {
                if (MBGamePlayManager.Instance().m_nRankArrow)
                {
                    chessMan.ShowChessmanArrow(true);
                }
                else
                {
                    chessMan.ShowChessmanArrow(false);
                }
            }
        }
    }

    /// <summary>
    /// Gets the chess man over lap direction.
    /// </summary>
    /// <returns>The chess man over lap direction.</returns>
    public Vector2 GetChessManOverLapDirection()
    {
        // Edge lands return (-1, 0). Ids 0 to 7 and 16 to 23 return (1, 1), and every other id
        // returns (-1, 1). For example, id 10 gives (-1, 1) and id 20 gives (1, 1).
        if (MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            return new Vector2(-1, 0);
        }

        if ((n_Id >= 0 && n_Id < 8) || (n_Id >= 16 && n_Id < 24))
        {
            return new Vector2(1, 1);
        }
        return new Vector2(-1, 1);
    }

    /// <summary>
    /// Gets the card building order in layer mim.
    /// </summary>
    /// <returns>The card building order in layer mim.</returns>
    public int GetCardBuildingOrderInLayerMin()
    {
        // Starts from a large sentinel and keeps the smallest building depth. If no building has
        // an objBuilding, 9999999 is returned unchanged.
        int nMin = 9999999;
        for (int i = 0; i < l_Building.Count; i++)
        {
            MBBuilding kBuilding = l_Building[i];
            if (kBuilding != null && kBuilding.m_buildingRoot != null && kBuilding.m_buildingRoot.objBuilding != null)
            {
                if (nMin > MBWidgetUtil.GetDepth(kBuilding.m_buildingRoot.objBuilding.gameObject))
                {
                    nMin = MBWidgetUtil.GetDepth(kBuilding.m_buildingRoot.objBuilding.gameObject);
                }
            }
        }
        return nMin;
    }

    /// <summary>
    /// Gets the card building order in layer max.
    /// </summary>
    /// <returns>The card building order in layer max.</returns>
    public int GetCardBuildingOrderInLayerMax()
    {
        // Starts from a large negative sentinel and keeps the largest building depth. If no
        // building has an objBuilding, -9999999 is returned.
        int nMax = -9999999;
        for (int i = 0; i < l_Building.Count; i++)
        {
            MBBuilding kBuilding = l_Building[i];
            if (kBuilding != null && kBuilding.m_buildingRoot != null && kBuilding.m_buildingRoot.objBuilding != null)
            {
                if (nMax < MBWidgetUtil.GetDepth(kBuilding.m_buildingRoot.objBuilding.gameObject))
                {
                    nMax = MBWidgetUtil.GetDepth(kBuilding.m_buildingRoot.objBuilding.gameObject);
                }
            }
        }
        return nMax;
    }

    public void InitBuildingPosition()
    {
        // Marks every grid cell free without changing the number of cells.
        for(int i = 0; i < m_listUseLandPosIdx.Count; i++)
        {
            m_listUseLandPosIdx[i] = true;
        }
    }

    public int IsUseLandMaxIndex()
    {
        // Returns the highest index of a used (false) cell. If no cell is used, it returns 0, the
        // same as when only cell 0 is used.
        int nMax = 0;
        for(int i = 0; i < m_listUseLandPosIdx.Count; i++)
        {
            if(m_listUseLandPosIdx[i] == false)
            {
                if(nMax < i)
                {
                    nMax = i;
                }
            }
        }
        return nMax;
    }

    public bool IsPlayBuildingAni()
    {
        // True while any building is in the SHOW_AREA state.
        for(int i = 0; i <l_Building.Count; i++)
        {
            if(l_Building[i].e_State == MB_BUILDING_STATE.SHOW_AREA)
            {
                return true;
            }
        }
        return false;
    }

    #region Property Interface
    public void AddBuildingCard(MBBuilding obj_Src, bool bDirectLogin = false)
    {

        // Adds one building, then lays out all buildings again through SortBuilding.
        AddBuildingCardData(obj_Src);
        SortBuilding(bDirectLogin);
    }

    public void AddBuildingCards(List<MBBuilding> list_Src)
    {
        // Adds buildings without sorting or placing them. SortBuilding has to run afterwards for
        // them to get grid cells.
        for (int i = 0; i < list_Src.Count; i++)
        {
            AddBuildingCardData(list_Src[i]);
        }
    }

    private void AddBuildingCardData(MBBuilding obj_Src)
    {

        l_Building.Add(obj_Src);
    }

    public void AddCardList(MBInfoCard curCard)
    {
        // A card with the same id, level and grade as an entry already in the list increments that
        // entry's m_nMultyCount and is not added. Otherwise it is added with a count of 1. An
        // empty list behaves the same as finding no match.
        if (l_CardList.Count > 0)
        {
            bool isCustomized = false;
            int index = 0;
            for (int i = 0; i < l_CardList.Count; i++)
            {
                if (curCard.m_nId == l_CardList[i].m_nId && curCard.m_nLevel == l_CardList[i].m_nLevel && curCard.grade == l_CardList[i].grade)
                { 
                    isCustomized = true;
                    index = i;
                    break;
                }
            }
            if (isCustomized)
            {
                l_CardList[index].m_nMultyCount++;
            }
            else
            {
                curCard.m_nMultyCount = 1;
                l_CardList.Add(curCard);
            }
        }
        else
        {
            curCard.m_nMultyCount = 1;
            l_CardList.Add(curCard);
        }
    }

    public void CompareCardList(List<MBInfoCard> cardList)
    {
        // Adopts the given list object itself, not a copy, so later AddCardList or RemoveCardList
        // calls also change the caller's list.
        l_CardList.Clear();
        l_CardList = cardList;
    }

    public void RemoveCardList()
    {
        // Empties the card list; the list object itself is kept.
        l_CardList.Clear();
    }

    /// <summary>
    /// Simples the roulette building.
    /// </summary>
    /// <param name="e_Order">E_ order.</param>
    public void SimpleRouletteBuilding(MB_CHESSMAN e_Order)
    {
		// Hands this land and the order to the static MBBuilding.SimpleRouletteBuilding.
		MBBuilding.SimpleRouletteBuilding(this, e_Order);
    }

    /// <summary>
    /// Builds a card building and optionally sorts the buildings.
    /// </summary>
    public void BuildCardBuilding(MBInfoCard infoCard, MB_CHESSMAN e_Order, bool isSortBuilding = true)
    {
        // Creates one building through CreateMultiBuilding. Passing false for sorting lets several
        // builds be laid out together by one later SortBuilding call.
        MBBuilding.CreateMultiBuilding(this, infoCard, e_Order, 1, true);
        if (isSortBuilding)
        {
            SortBuilding(false);
        }
    }

    /// <summary>
    /// Creates the event building.
    /// </summary>
    public void CreateEventBuilding()
    {
		// Hands this land to the static MBBuilding.CreateEventBuilding.
		MBBuilding.CreateEventBuilding(this);
    }

    public void DestroyAllBuilding()
    {
        // Destroys each building through MBBuilding.Destroy, then empties the list and frees every
        // grid cell.
        for (int i = 0; i < l_Building.Count; i++)
        {
            MBBuilding.Destroy(l_Building[i]);
        }
        l_Building.Clear();       
        InitBuildingPosition();
    }

    /// <summary>
    /// Directs the load set name position.
    /// </summary>
    public void DirectLoadSetNamePos()
    {
        // if exist land_name object 
        if (m_objName != null)
        {
            // building has
            if (e_Owner != MB_CHESSMAN.NULL || this.IsFestivalLand() || l_Building.Count > 0)
                SetNamePos(false);
            else
                SetNamePos(true);
        }
    }

    /// <summary>
    /// Sorts the building.
    /// </summary>
    /// <param name="bDirectLogin">If set to <c>true</c> b direct login.</param>
    public void SortBuilding(bool bDirectLogin = false)
    {
        // The grid is reset first so layout starts from an empty land. An empty building list
        // returns with every cell free.
        InitBuildingPosition();
        if (l_Building.Count <= 0)
            return;
        // Sorts by card base price, highest first. A pair where either side has no card compares
        // equal. For example, prices 300, 100 and 200 become 300, 200, 100.
        l_Building.Sort(
            delegate (MBBuilding x, MBBuilding y)
        {
            if (x.m_infoCard != null && y.m_infoCard != null)
            {
                if (x.m_infoCard.m_basePrice == y.m_infoCard.m_basePrice) return 0;
                else if (x.m_infoCard.m_basePrice > y.m_infoCard.m_basePrice) return -1;
                else return 1;
            }
            return 0;
        });

        // Every building is first un-hidden. Completed buildings show their root and the rest hide
        // it. Positioning below may hide them again.
        for (int i = 0; i < l_Building.Count; i++)
        {
            l_Building[i].isHideMode = false;
            if (l_Building[i].e_State == MB_BUILDING_STATE.COMPLETED)
            {
                l_Building[i].ShowBuildingRoot(true);
            }
            else
            {
                l_Building[i].ShowBuildingRoot(false);
            }
        }

        // Groups buildings into five dictionaries by casting 0 to 4 to MB_BUILDING_STANDARD. The
        // calls below treat index 4 as 6X6, 2 as 6X3, 3 as 3X6, 1 as 3X3 and 0 as 2X2.
        List<Dictionary<int, MBBuilding>> listDicBuildings = new List<Dictionary<int, MBBuilding>>();
        for (int iMaxCnt = 5, iCnt = 0; iCnt < iMaxCnt; ++iCnt)
        {
            Dictionary<int, MBBuilding> tmpBuildings = GetDicBuilding((MB_BUILDING_STANDARD)iCnt, l_Building);
            listDicBuildings.Add(tmpBuildings);
        }

        // In price order, the first building whose card has m_sorting above 0 and is not in the
        // DOWN state is switched to the 6X6 standard. Its card id becomes the selected id; 0 means
        // none was found.
        int nNewBuildingId = 0;
        for (int i = 0; i < l_Building.Count; i++)
        {
            if (l_Building[i].m_infoCard != null && l_Building[i].m_infoCard.GetCard() != null)
            {
                if (l_Building[i].m_infoCard.GetCard().m_sorting > 0)
                {
                    if (l_Building[i].e_State == MB_BUILDING_STATE.DOWN)
                    {
                        continue;
                    }
                    nNewBuildingId = l_Building[i].m_infoCard.GetCard().m_nId;
                    l_Building[i].e_buildStandard = MB_BUILDING_STANDARD.ST_6X6;
                    break;
                }
            }
        }

        // Groups are placed from the largest footprint to the smallest, so big buildings claim
        // cells before smaller ones fill the grid.
        BuildingListPositioning(MB_BUILDING_STANDARD.ST_6X6, listDicBuildings[4], bDirectLogin, nNewBuildingId);
        BuildingListPositioning(MB_BUILDING_STANDARD.ST_6X3, listDicBuildings[2], bDirectLogin, nNewBuildingId);
        BuildingListPositioning(MB_BUILDING_STANDARD.ST_3X6, listDicBuildings[3], bDirectLogin, nNewBuildingId);
        BuildingListPositioning(MB_BUILDING_STANDARD.ST_3X3, listDicBuildings[1], bDirectLogin, nNewBuildingId);
        BuildingListPositioning(MB_BUILDING_STANDARD.ST_2X2, listDicBuildings[0], bDirectLogin, nNewBuildingId);
    }

    private bool BuildingListPositioning(MB_BUILDING_STANDARD sizeType, Dictionary<int, MBBuilding> dicBuilding, bool bDirectLogin = false, int _nNewbuildingId = 0)
    {
        // An empty group returns false without touching the grid.
        if (dicBuilding.Count <= 0)
        {
            return false;
        }
        // In debug log mode, builds a text map of the grid with o for free and x for used, adding
        // a line break after every sixth cell.
        if (MBBuildSetting.IS_DEBUG_LOG_MODE)
        {
            string str = "Before Build\n";
            for (int i = 0; i < m_listUseLandPosIdx.Count; i++)
            {
                str += m_listUseLandPosIdx[i] == true ? "o" : "x";
                if (i != 0 && (i + 1) % 6 == 0)
                {
                    str += "\n";
                }
            }
        }

        List<int> listAvailableIndexs = null;
        int nCnt = 0;
        foreach (KeyValuePair<int, MBBuilding> kvp in dicBuilding)
        {
            // A card with image type colorNotUse sets bColorMode. It is passed as bNewBuilding to
            // BuildingPositioning, which then centres the building on the whole land.
            bool bColorMode = false;
            if (kvp.Value.m_infoCard != null && kvp.Value.m_infoCard.GetCard() != null &&
                kvp.Value.m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
            {
                bColorMode = true;
            }


            // A building whose standard differs from this group's size is hidden and skipped.
            if (kvp.Value.e_buildStandard != sizeType)
            {
                kvp.Value.isHideMode = true;
                kvp.Value.ShowBuildingRoot(false);
                continue;
            }
            else
            {
                // While a building id is selected, any building of this size whose card has a
                // different id is hidden, so only the selected card is laid out. A building with
                // no card, or no card data, is still placed.
                if (_nNewbuildingId != 0)
                {
                    if (kvp.Value.m_infoCard != null && kvp.Value.m_infoCard.GetCard() != null)
                    {
                        if (kvp.Value.m_infoCard.GetCard().m_nId != _nNewbuildingId)
                        {
                            kvp.Value.isHideMode = true;
                            kvp.Value.ShowBuildingRoot(false);
                            continue;
                        }
                    }
                }

                // Candidate cells are recomputed for each building, because earlier placements in
                // this loop have marked cells used. With no candidate the building is hidden, but
                // its root is only hidden explicitly when it is completed.
                listAvailableIndexs = GetBuildingAreaIndex(sizeType);
                if (listAvailableIndexs.Count <= 0)
                {
                    kvp.Value.isHideMode = true;
                    if (kvp.Value.e_State == MB_BUILDING_STATE.COMPLETED)
                    {
                        kvp.Value.ShowBuildingRoot(false);
                    }
                    continue;
                }
            }
            // Candidates are tried in ascending index order. The first successful placement
            // un-hides the building, counts it and stops trying.
            for (int i = 0; i < listAvailableIndexs.Count; ++i)
            {
                int nPosIndex = listAvailableIndexs[i];
                if (true == BuildingPositioning(kvp.Value, nPosIndex, bDirectLogin, bColorMode))
                {
                    kvp.Value.isHideMode = false;
                    if (kvp.Value.e_State == MB_BUILDING_STATE.COMPLETED)
                    {
                        kvp.Value.ShowBuildingRoot(true);
                    }

                    ++nCnt;
                    // null log
                    if (kvp.Value.m_buildingRoot == null)
                    {
                        // After a placement, a missing root is only logged. A root with no objRoot
                        // is reloaded through LoadRoot and shown again if the building is
                        // completed.
                        Debug.LogRed("###[BuildingRoot] Not Create." + kvp.Value.e_State.ToString());
                    }
                    else if (kvp.Value.m_buildingRoot.objRoot == null)
                    {
                        Debug.LogRed("###[BuildingRoot] objRoot is Null." + kvp.Value.e_State.ToString());
                        kvp.Value.m_buildingRoot.LoadRoot(this, true);
                        if (kvp.Value.e_State == MB_BUILDING_STATE.COMPLETED)
                        {
                            kvp.Value.ShowBuildingRoot(true);
                        }
                    }
                    break;
                }
                else
                {
                    // If the last candidate also fails, the building is hidden. The continue only
                    // ends the inner loop.
                    if (i == listAvailableIndexs.Count - 1)
                    {
                        kvp.Value.isHideMode = true;
                        if (kvp.Value.e_State == MB_BUILDING_STATE.COMPLETED)
                        {
                            kvp.Value.ShowBuildingRoot(false);
                        }
                        continue;
                    }
                }
            }
        }
        if (MBBuildSetting.IS_DEBUG_LOG_MODE)
        {
            string str = "After Build\n";
            for (int i = 0; i < m_listUseLandPosIdx.Count; i++)
            {
                str += m_listUseLandPosIdx[i] == true ? "o" : "x";
                if (i != 0 && (i + 1) % 6 == 0)
                {
                    str += "\n";
                }
            }
        }
        // True when at least one building in this group was placed.
        return nCnt > 0;
    }

    private bool BuildingPositioning(MBBuilding curBuilding, int posIndex, bool bDirectLogin = false, bool bNewBuilding = false)
    {
        // Returns false, with the grid unchanged, for a null building, an index past the grid or a
        // start cell already used. Only the start cell is checked here; the rest of the area is
        // checked by CheckBuildingArea through GetBuildingAreaIndex.
        if (curBuilding == null)
        {
            return false;
        }
        if (m_listUseLandPosIdx.Count <= posIndex || m_listUseLandPosIdx[posIndex] == false)
        {
            return false;
        }
        int nGroundDepth = MBWidgetUtil.GetDepth(obj_TileCurrent);
        int dstIndex = 0;
        // nSqrt is the side length of the square grid, the rounded square root of
        // LAND_BUILDING_NUMBER_MAX. For example, a maximum of 36 gives 6.
        int nSqrt = Convert.ToInt32(Mathf.Sqrt(Convert.ToSingle(MBConst.LAND_BUILDING_NUMBER_MAX)));
        switch (curBuilding.e_buildStandard)
        {
            case MB_BUILDING_STANDARD.ST_6X6:
                // A 6X6 building marks every cell used, whatever posIndex is.
                EnableAreaIndex(0, m_listUseLandPosIdx.Count - 1);
                dstIndex = posIndex;
                break;
            case MB_BUILDING_STANDARD.ST_6X3:
                // Marks nSqrt * 3 cells in a row, which is three full grid rows. For example, with
                // nSqrt 6 and posIndex 0, cells 0 to 17 are marked.
                EnableAreaIndex(posIndex, posIndex + nSqrt * 3 - 1);
                dstIndex = posIndex;
                break;
            case MB_BUILDING_STANDARD.ST_3X6:
                // Marks three cells in each of six consecutive rows. For example, with nSqrt 6 and
                // posIndex 0: 0-2, 6-8, 12-14, 18-20, 24-26, 30-32.
                EnableAreaIndex(posIndex, posIndex + 3 - 1);
                EnableAreaIndex(posIndex + nSqrt, posIndex + nSqrt + 3 - 1);
                EnableAreaIndex(posIndex + nSqrt * 2, posIndex + nSqrt * 2 + 3 - 1);
                EnableAreaIndex(posIndex + nSqrt * 3, posIndex + nSqrt * 3 + 3 - 1);
                EnableAreaIndex(posIndex + nSqrt * 4, posIndex + nSqrt * 4 + 3 - 1);
                EnableAreaIndex(posIndex + nSqrt * 5, posIndex + nSqrt * 5 + 3 - 1);
                dstIndex = posIndex;
                break;
            case MB_BUILDING_STANDARD.ST_3X3:
                // Marks a 3 by 3 block. For example, with nSqrt 6 and posIndex 3: cells 3-5, 9-11
                // and 15-17.
                EnableAreaIndex(posIndex, posIndex + 3 - 1);
                EnableAreaIndex(posIndex + nSqrt, posIndex + nSqrt + 3 - 1);
                EnableAreaIndex(posIndex + nSqrt * 2, posIndex + nSqrt * 2 + 3 - 1);
                dstIndex = posIndex;
                break;
            case MB_BUILDING_STANDARD.ST_2X2:
                // Marks a 2 by 2 block. For example, with nSqrt 6 and posIndex 7: cells 7, 8, 13
                // and 14.
                EnableAreaIndex(posIndex, posIndex + 1);
                EnableAreaIndex(posIndex + nSqrt, posIndex + nSqrt + 1);
                dstIndex = posIndex;
                break;
            case MB_BUILDING_STANDARD.NULL:
                // A NULL or unknown standard logs an error and marks no cells, but placement still
                // goes on with dstIndex 0.
                Debug.LogError("### BuildingType is Null.");
                break;
            default:
                Debug.LogError("### BuildingType is Null.");
                break;
        }
        Vector3 vStartPos;
        // The on-screen step per cell is 11 by 6 when the grid is 6 wide, and 22 by 12 otherwise.
        Vector2 vSizeRate = new Vector2(22f, 12f);
        if (nSqrt == 6)
        {
            vSizeRate = new Vector2(11f, 6f);
        }

        // The start position depends on the land direction and on whether the footprint spans a
        // full six-cell side (6X6, 3X6 or 6X3).
        if (this.emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
        {
            vStartPos = new Vector3(31f, 29f, 0f);//계산 시작 위치
            if (curBuilding.e_buildStandard != MB_BUILDING_STANDARD.ST_6X6
                && curBuilding.e_buildStandard != MB_BUILDING_STANDARD.ST_3X6
                && curBuilding.e_buildStandard != MB_BUILDING_STANDARD.ST_6X3)
            {
                vStartPos = new Vector3(29f, 46f, 0f);
            }
        }
        else
        {
            vStartPos = new Vector3(-25f, 33f, 0f);
            if (curBuilding.e_buildStandard != MB_BUILDING_STANDARD.ST_6X6
                && curBuilding.e_buildStandard != MB_BUILDING_STANDARD.ST_3X6
                && curBuilding.e_buildStandard != MB_BUILDING_STANDARD.ST_6X3)
            {
                vStartPos = new Vector3(-30f, 43f, 0f);
            }
        }
        // The building's position is the average of the positions of the cells it covers. A 6X6
        // building averages only the four corner cells.
        Vector3 vOut = Vector3.zero;
        switch (curBuilding.e_buildStandard)
        {
            case MB_BUILDING_STANDARD.ST_6X6:
                vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(0), vSizeRate);
                vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(nSqrt - 1), vSizeRate);
                vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition((nSqrt - 1) * nSqrt), vSizeRate);
                vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(nSqrt * nSqrt - 1), vSizeRate);
                vOut /= 4;
                break;
            case MB_BUILDING_STANDARD.ST_6X3:
                {
                    // Averages the 18 cells of six columns across three rows starting at dstIndex.
                    for (int i = 0; i < 6; i++)
                    {
                        vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + i), vSizeRate);
                        vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + i + nSqrt), vSizeRate);
                        vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + i + nSqrt * 2), vSizeRate);
                    }
                    vOut /= 18;
                }
                break;
            case MB_BUILDING_STANDARD.ST_3X6:
                {
                    // Averages the 18 cells of three columns across six rows starting at dstIndex.
                    for (int i = 0; i < 6; i++)
                    {
                        vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt * i), vSizeRate);
                        vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + 1 + nSqrt * i), vSizeRate);
                        vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + 2 + nSqrt * i), vSizeRate);
                    }
                    vOut /= 18;
                }
                break;
            case MB_BUILDING_STANDARD.ST_3X3:
                {
                    // Averages the nine cells of the 3 by 3 block starting at dstIndex.
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + 1), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + 2), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt + 1), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt + 2), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt * 2), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt * 2 + 1), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt * 2 + 2), vSizeRate);
                    vOut /= 9;
                }
                break;
            case MB_BUILDING_STANDARD.ST_2X2:
                {
                    // Averages the four cells of the 2 by 2 block starting at dstIndex.
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + 1), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt), vSizeRate);
                    vOut += GetBulidingLocalPosition(vStartPos, GetBuildingBasicPosition(dstIndex + nSqrt + 1), vSizeRate);
                    vOut /= 4;
                }
                break;
            case MB_BUILDING_STANDARD.NULL:
                Debug.LogError("### BuildingType is Null.");
                break;
            default:
                Debug.LogError("### BuildingType is Null.");
                break;
        }
        if(bNewBuilding)
        {
            vOut = GetBulidingLocalPosition(
                        vStartPos,
                        GetBuildingBasicPosition(0),
                        vSizeRate);
            vOut +=
                GetBulidingLocalPosition(
                    vStartPos,
                    GetBuildingBasicPosition(nSqrt - 1),
                    vSizeRate);
            vOut +=
                GetBulidingLocalPosition(
                    vStartPos,
                    GetBuildingBasicPosition((nSqrt - 1) * nSqrt),
                    vSizeRate);
            vOut +=
                GetBulidingLocalPosition(
                    vStartPos,
                    GetBuildingBasicPosition(nSqrt * nSqrt - 1),
                    vSizeRate);
            vOut /= 4;
            if (GetLandLine(n_Id) == MB_LAND_LINE.LINE_2)
            {
                vOut += new Vector3(0f, -5f, 0f);
            }
            else if (GetLandLine(n_Id) == MB_LAND_LINE.LINE_4)
            {
                vOut += new Vector3(0f, -5f, 0f);
            }
        }
        // Bank
        if (this.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
        {
            // Bank, tax-payment and tax-refund lands use fixed positions that override every
            // result above.
            vOut = new Vector3(-45.5f, 8.9f, 0f);
        }
        // taxpament
        else if (this.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT)
        {
            vOut = new Vector3(51.3f, 12.8f, 0f);
        }
        // taxrefund
        else if (this.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
        {
            vOut = new Vector3(42.7f, 6.1f, 0f);
        }

        //depth 
        int nGroundIndexDepth = Convert.ToInt32(MBLandManager.Instance().GetLandDepth(n_Id));
        // The position is applied, and the sorting order comes from the start cell, the ground
        // tile depth and this land's depth from MBLandManager.
        curBuilding.SetPostion(vOut);

        curBuilding.SetSortingOrder(GetBuildingBasicDepth(dstIndex, nGroundDepth, 1, this.emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT), nGroundIndexDepth);
        curBuilding.isHideMode = false;

        // On direct login the root is shown at once, whatever the building's state.
        if (bDirectLogin)
        {

            curBuilding.ShowBuildingRoot(true);
        }
        Debug.LogRed(string.Format("### Building Positioning!:{0}", curBuilding.e_buildStandard.ToString()));
        return true;
    }

    private void EnableAreaIndex(int nStart, int nEnd)
    {
        // Marks cells from nStart to nEnd inclusive as used, stopping at the end of the list. If
        // nStart is greater than nEnd, only nStart is marked; if nStart is past the list, nothing
        // is marked.
        for (int i = nStart; i < m_listUseLandPosIdx.Count; i++)
        {
            m_listUseLandPosIdx[i] = false;
            if (i >= nEnd)
                break;
        }
    }

    private Vector3 GetBulidingLocalPosition(Vector3 start, Vector2 indexPos, Vector2 size)
    {
        //인덱스에 의한 포지션 오프셋을 구하기 위한 연산
        if (this.emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
            return new Vector3(start.x - (indexPos.x * size.x) + (indexPos.y * size.x)
                    , start.y - (indexPos.x * size.y) - (indexPos.y * size.y), start.z);

        // Isometric offset: an x step moves right and a y step moves left, and both move down.
        // LINE_RIGHT mirrors the horizontal signs. For example, start (-30, 43), cell (1, 0) and
        // size (11, 6) give (-19, 37).
        return new Vector3(start.x + (indexPos.x * size.x) - (indexPos.y * size.x)
                    , start.y - (indexPos.x * size.y) - (indexPos.y * size.y), start.z);
    }

    private List<int> GetBuildingAreaIndex(MB_BUILDING_STANDARD sizeType)
    {
        // Collects, in ascending order, every cell index that CheckBuildingArea accepts for this
        // size. The list is empty when nothing fits.
        List<int> listAvailableIndexs = new List<int>();
        listAvailableIndexs.Clear();
        for (int i = 0; i < m_listUseLandPosIdx.Count; ++i)
        {
            if (CheckBuildingArea(i, sizeType))
            {
                listAvailableIndexs.Add(i);
            }
        }
        return listAvailableIndexs;
    }
    #endregion
}
