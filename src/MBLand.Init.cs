/*
 * Prepares one board land tile and resets it between games. Awake parses the land's id from the
 * object name, caches direction, line, scale and positions, picks the tile child, sets edge-land
 * sprites, registers with MBLandManager and leaves the object inactive; Init repeats this and then
 * calls ReInitData. InitData and ReInitData reactivate the land, clear owner, level, prices,
 * buildings and cards, and reload land data by id. They then set up shared travel or prison props
 * for edge lands, or the name, price and scrolling price objects for other lands, and finish with
 * SetBoardName. The remaining methods return rotations and label offsets chosen by id or
 * direction.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MBLand : MonoBehaviour {

    // 초기셋팅용
    public void ReInitData()
    {
        // The buff id list is created on first use and emptied afterwards, so it is never null
        // after this call.
        if (m_listCardBuffId == null)
            m_listCardBuffId = new List<int>();
        else
            m_listCardBuffId.Clear();

        // Init deactivates the object just before calling here, so this line is what shows the
        // land again.
        this.gameObject.SetActive(true);
        m_eOwner = MB_CHESSMAN.NULL;
        m_dPrevMultiplyValue = 0.0d;
        e_Level = MB_LAND_LEVEL.LEVEL_0;
        AttemptLandPosState(MB_LAND_POS_STATE.GO_NONE);

        // All price and multiplier values go back to zero so no earlier game's toll values survive
        // the reset.
        f_PriceTimer = 0.0f;
        d_PriceCurrent = 0.0d;
        d_PriceStart = 0.0d;
        m_nOlympicMultiplyValue = 0.0d;
        m_dSellPrice = 0;
        m_dTransferMoney = 0;
        m_dOlympicPirce = 0;
        m_dTotalMultiplePrice = 0;

        // The board-over object copies this land's local position and rotation under the scene's
        // shared board-over root and takes that root's layer. It is also the parent for the
        // balloon and prison props below.
        if (m_objBoardOver == null)
        {
            m_objBoardOver = new GameObject(name);
            m_objBoardOver.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objBoardOver.transform;
            m_objBoardOver.layer = MBGamePlayManager.Instance().m_SceneGame.m_objBoardOver.layer;
            m_objBoardOver.transform.localPosition = this.transform.localPosition;
            m_objBoardOver.transform.localRotation = this.transform.localRotation;
            m_objBoardOver.transform.localScale = Vector3.one;
        }

        if (l_Building == null)
            l_Building = new List<MBBuilding>();

        if (l_CardList == null)
            l_CardList = new List<MBInfoCard>();


        // Takes the first entry, removes it and passes it to MBBuilding.Destroy until the list is
        // empty, so every building from the previous game is dropped before InitBuildingPosition
        // resets placement.
        while (l_Building.Count > 0)
        {
            MBBuilding data = l_Building[0];
            l_Building.Remove(data);
            MBBuilding.Destroy(data);
        }
        InitBuildingPosition();


        // The loop runs Count times and always removes index 0, which leaves the list empty; the
        // card objects are only dropped from the list here, not destroyed.
        if (l_CardList.Count > 0)
        {
            for (int i = l_CardList.Count - 1; i >= 0; i--)
            {
                l_CardList.RemoveAt(0);
            }
        }

        // 텍스쳐 갱신
        if (obj_TileCurrent != null)
            SetTileObjColor(Color.white);

        #region 땅 데이터 업데이트하기
        // Loads this land's data by id; m_objLandData, used by the type checks below and by
        // SetBoardName, depends on this call coming first.
        SetLandData(m_nID);

        // Edge lands get no name or price labels; both fields are nulled so later code treats them
        // as absent.
        if (MBLandManager.Instance().IsEdgeLand(n_Id) == true) //* 모서리는 안한다. 계약조건도 x 별도 팝업으로 나온다.
        {
            m_objName = null;
            m_objPrice = null;

            // 여행 비행기 특별 관리 수동으로 붙여준다.
            if (m_objLandData != null)
            {
                // The travel balloon is a single object stored on MBLandManager, so only the first
                // travel land reset while it is null builds it, and later resets keep it. Its
                // Animator, FMTravelAni script and basket are found by child path under Root.
                if (m_objLandData.e_Type == MB_LAND_TYPE.TRAVEL)
                {
                    if (MBLandManager.Instance().m_objAirBalloon == null)
                    {
                        Debug.LogError("====================================");
                        MBLandManager.Instance().m_objAirBalloon = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "EventLand_travel", m_objBoardOver, true, 1);
                        MBLandManager.Instance().m_aniAirBalloon = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root").GetComponent<Animator>();
                        MBLandManager.Instance().m_ScriptAirBalloon = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root").GetComponent<FMTravelAni>();
                        MBLandManager.Instance().m_objBasket = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root/basket").gameObject;
                    }
                }
                else if (m_objLandData.e_Type == MB_LAND_TYPE.PRISON)
                {
                    // The prison prop is also shared through MBLandManager and built once,
                    // parented to this land's board-over object.
                    if (MBLandManager.Instance().m_objPrison == null)
                    {
                        MBLandManager.Instance().m_objPrison = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "EventLand_prison", m_objBoardOver, true, 1);
                        if (MBLandManager.Instance().m_objPrison != null)
                        {
                            MBLandManager.Instance().m_aniPrison = MBLandManager.Instance().m_objPrison.transform.Find("Root").GetComponent<Animator>();

                            // When m_bLastPang is set at build time, the prison starts on its
                            // limit animation.
                            if (MBGamePlayManager.Instance().m_bLastPang == true) 
                            {
                                if(MBLandManager.Instance().m_aniPrison != null)
                                {
                                    MBLandManager.Instance().m_aniPrison.Play("EventLand_Prison_limit_ani");
                                }
                            }

                            // Hands the Root/number sprite to the manager and sets the prison
                            // count to 0, so the counter starts cleared whenever the prop is
                            // created.
                            MBLandManager.Instance().SetTextPrisonCnt(MBLandManager.Instance().m_objPrison.transform.Find("Root/number").GetComponent<UISprite>());

                            MBLandManager.Instance().SetPrisonCnt(0);
                        }
                    }
                }
            }
        } //* 모서리예외
        else
        {
            // Scans direct children by exact name: '_Name' is cached and shown, 'Price' is cached
            // with its label font size set to 40, and all other children are skipped.
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                if (this.transform.GetChild(i).name.Equals("_Name"))
                {
                    m_objName = this.transform.GetChild(i).gameObject;
                    m_objName.SetActive(true);
                }
                else if (this.transform.GetChild(i).name.Equals("Price"))
                {
                    m_objPrice = this.transform.GetChild(i).gameObject;
                    m_objPrice.transform.GetComponent<UILabel>().fontSize = 40;


                    if(m_objPrice != null)
                    {
                        // In competition mode the price label of land 31 is hidden; every other
                        // land keeps it visible.
                        if (n_Id == 31 && MBGlobal.Instance().IsCompetition == true)
                        {
                            m_objPrice.SetActive(false);
                        }
                    }

                }
                else
                {
                    continue;
                }
            }
            #region 스크롤뷰 통행료 가격
            // The Board_Price prefab is loaded under this land once and reused on later resets,
            // together with its FMPassagePriceAni script.
            if (m_objScrollViewPrice == null)
            {
                m_objScrollViewPrice = (MBUtil.LoadPrefabInitTransform(string.Format("{0}Board_Price", MBResConst.IN_GAME_PREFAB_PATH), this.gameObject));
                m_priceAniScript = m_objScrollViewPrice.transform.GetComponent<FMPassagePriceAni>();
            }

            // The popup starts hidden on every reset. It is then moved out from under the land to
            // the scene's price root, or to the scene object when that root is null.
            m_objScrollViewPrice.SetActive(false);

            if (MBGamePlayManager.Instance().m_SceneGame.m_objBoardPriceRoot != null)
            {
                m_objScrollViewPrice.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objBoardPriceRoot.transform;
            }
            else
            {
                m_objScrollViewPrice.transform.parent = MBGamePlayManager.Instance().m_SceneGame.transform;
            }

            // Placed at the world position of the Price label found above, so it overlays that
            // label.
            m_objScrollViewPrice.transform.position = m_objPrice.transform.position;

            if (m_emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
            {
                m_objScrollViewPrice.transform.eulerAngles = new Vector3(m_objPrice.transform.eulerAngles.x * MBGlobal.Instance().v_MainRootScale.x, m_objPrice.transform.eulerAngles.y, m_objPrice.transform.eulerAngles.z);
            }
            else
            {
                m_objScrollViewPrice.transform.eulerAngles = new Vector3((m_objPrice.transform.eulerAngles.x - 360) * MBGlobal.Instance().v_MainRootScale.x, m_objPrice.transform.eulerAngles.y, m_objPrice.transform.eulerAngles.z);
            }

            // Forces a uniform scale equal to the current x scale, so y and z follow x.
            m_objScrollViewPrice.transform.localScale = new Vector3(m_objScrollViewPrice.transform.localScale.x, m_objScrollViewPrice.transform.localScale.x, m_objScrollViewPrice.transform.localScale.x);

            // The name carries the land id, e.g. ScrollViewPrice_12, so each land's popup can be
            // told apart under the shared root.
            m_objScrollViewPrice.name = string.Format("ScrollViewPrice_{0}", m_nID);
            #endregion
        }

        // Lands that are not edge lands refresh their name text only when land data exists, switch
        // to tile ID_1 and show the name.
        if (!MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            if (m_objLandData != null)
                UINameStringUpdate();// 땅이름

            ChangeTile(MB_LAND_TILE.ID_1);
            UINameEnable(true);
        }

        // Resets the tile colour and name timer, marks the land opened but not landed, and clears
        // the open type, leaving a fresh unowned land.
        ChangeLandTileColor(MBColor.Land());
        f_objNameTimer = 0.0f;

        bln_OpenLanded = false;
        bln_Opened = true;

        e_OpenType = MB_LAND_OPEN_TYPE.NULL;
        #endregion
        // Runs last because it needs m_objLandData and the cached name object set above.
        SetBoardName();
    }

    // 초기셋팅용
    public void InitData()
    {
        if (m_listCardBuffId == null)
            m_listCardBuffId = new List<int>();
        else
            m_listCardBuffId.Clear();

        this.gameObject.SetActive(true);
        m_eOwner = MB_CHESSMAN.NULL;
        m_dPrevMultiplyValue = 0.0d;
        e_Level = MB_LAND_LEVEL.LEVEL_0;
        AttemptLandPosState(MB_LAND_POS_STATE.GO_NONE);

        f_PriceTimer = 0.0f;
        d_PriceCurrent = 0.0d;
        d_PriceStart = 0.0d;
        m_nOlympicMultiplyValue = 0.0d;
        m_dSellPrice = 0;
        m_dOlympicPirce = 0;
        m_dTotalMultiplePrice = 0;

        m_objBoardOver = new GameObject(name);
        m_objBoardOver.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objBoardOver.transform;
        m_objBoardOver.layer = MBGamePlayManager.Instance().m_SceneGame.m_objBoardOver.layer;
        m_objBoardOver.transform.localPosition = this.transform.localPosition;
        m_objBoardOver.transform.localRotation = this.transform.localRotation;
        m_objBoardOver.transform.localScale = Vector3.one;

        if (l_Building == null)
            l_Building = new List<MBBuilding>();

        if (l_CardList == null)
            l_CardList = new List<MBInfoCard>();


        while (l_Building.Count > 0)
        {
            MBBuilding data = l_Building[0];
            l_Building.Remove(data);
            MBBuilding.Destroy(data);
        }
        InitBuildingPosition();


        if (l_CardList.Count > 0)
        {
            for (int i = l_CardList.Count - 1; i >= 0; i--)
            {
                l_CardList.RemoveAt(0);
            }
        }

        // 텍스쳐 갱신
        if (obj_TileCurrent != null)
            SetTileObjColor(Color.white);

        #region 땅 데이터 업데이트하기
        SetLandData(m_nID);
        // Depth for this land's widgets, read once here and used at the end for the tile, name and
        // price depths.
        int nDepth = System.Convert.ToInt32(MBLandManager.Instance().GetLandDepth(n_Id));
        if (MBLandManager.Instance().IsEdgeLand(n_Id) == true) //* 모서리는 안한다. 계약조건도 x 별도 팝업으로 나온다.
        {
            m_objName = null;
            m_objPrice = null;

            // 여행 비행기 특별 관리 수동으로 붙여준다.
            if (m_objLandData != null)
            {
                if (m_objLandData.e_Type == MB_LAND_TYPE.TRAVEL)
                {
                    if (MBLandManager.Instance().m_objAirBalloon == null)
                    {
                        MBLandManager.Instance().m_objAirBalloon = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "EventLand_travel", m_objBoardOver, true, 1);
                        MBLandManager.Instance().m_aniAirBalloon = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root").GetComponent<Animator>();
                        MBLandManager.Instance().m_ScriptAirBalloon = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root").GetComponent<FMTravelAni>();
                        MBLandManager.Instance().m_objBasket = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root/basket").gameObject;
                    }
                }
                else if (m_objLandData.e_Type == MB_LAND_TYPE.PRISON)
                {
                    // Same shared prison setup as in ReInitData, without the m_bLastPang animation
                    // check.
                    if (MBLandManager.Instance().m_objPrison == null)
                    {
                        MBLandManager.Instance().m_objPrison = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "EventLand_prison", m_objBoardOver, true, 1);
                        if (MBLandManager.Instance().m_objPrison != null)
                        {
                            MBLandManager.Instance().m_aniPrison = MBLandManager.Instance().m_objPrison.transform.Find("Root").GetComponent<Animator>();
                        }
                        MBLandManager.Instance().SetTextPrisonCnt(MBLandManager.Instance().m_objPrison.transform.Find("Root/number").GetComponent<UISprite>());
                        MBLandManager.Instance().SetPrisonCnt(0);
                    }
                }
            }
        } //* 모서리예외
        else
        {
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                if (this.transform.GetChild(i).name.Equals("_Name"))
                {
                    m_objName = this.transform.GetChild(i).gameObject;
                    m_objName.SetActive(true);
                }
                else if (this.transform.GetChild(i).name.Equals("Price"))
                {
                    m_objPrice = this.transform.GetChild(i).gameObject;
                    m_objPrice.transform.GetComponent<UILabel>().fontSize = 40;

                    if (m_objPrice != null)
                    {
                        if (n_Id == 31 && MBGlobal.Instance().IsCompetition == true)
                        {
                            m_objPrice.SetActive(false);
                        }
                    }
                }
                else
                {
                    continue;
                }
            }
            #region 스크롤뷰 통행료 가격
            if (m_objScrollViewPrice == null)
            {
                m_objScrollViewPrice = (MBUtil.LoadPrefabInitTransform(string.Format("{0}Board_Price", MBResConst.IN_GAME_PREFAB_PATH), this.gameObject));
                m_priceAniScript = m_objScrollViewPrice.transform.GetComponent<FMPassagePriceAni>();
            }

            m_objScrollViewPrice.SetActive(false);

            if (MBGamePlayManager.Instance().m_SceneGame.m_objBoardPriceRoot != null)
            {
                m_objScrollViewPrice.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objBoardPriceRoot.transform;
            }
            else
            {
                m_objScrollViewPrice.transform.parent = MBGamePlayManager.Instance().m_SceneGame.transform;
            }

            m_objScrollViewPrice.transform.position = m_objPrice.transform.position;

            if (m_emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
            {
                m_objScrollViewPrice.transform.eulerAngles = new Vector3(m_objPrice.transform.eulerAngles.x * MBGlobal.Instance().v_MainRootScale.x, m_objPrice.transform.eulerAngles.y, m_objPrice.transform.eulerAngles.z);
            }
            else
            {
                m_objScrollViewPrice.transform.eulerAngles = new Vector3((m_objPrice.transform.eulerAngles.x - 360) * MBGlobal.Instance().v_MainRootScale.x, m_objPrice.transform.eulerAngles.y, m_objPrice.transform.eulerAngles.z);
            }

            m_objScrollViewPrice.transform.localScale = new Vector3(m_objScrollViewPrice.transform.localScale.x, m_objScrollViewPrice.transform.localScale.x, m_objScrollViewPrice.transform.localScale.x);
            m_objScrollViewPrice.name = string.Format("ScrollViewPrice_{0}", m_nID);
            #endregion
        }
        // Name and price colours are applied for edge and other lands alike; for edge lands the
        // name and price fields were nulled above.
        UINameColor(MBColor.LandName(this, true));
        UINameEnable(true);
        UIPriceColor(MBColor.GetPriceColor(false), MBColor.GetPriceOutLineColor(false));

        // The check-red parent is looked up by name under the scene's chessman-over root, and the
        // marker prefab is loaded into it only while this land's marker is null.
        GameObject objCheckRedParent = MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver.transform.Find("BoardCheckRed").gameObject;
        if (objCheckRedParent == null) return;
        if (m_objCheckRed == null)
        {
            m_objCheckRed = MBUtil.LoadPrefabOrigTransform(string.Format("{0}check red2", MBResConst.IN_GAME_PREFAB_PATH), objCheckRedParent, true, 1);
        }

        // 위치 잡아주기 
        Vector3 pos = Vector3.zero;
        // The marker position starts from the scaled board position stored by Awake or Init, then
        // gets a per-line offset. For example, (200, -300, 0) on LINE_1 becomes (183.25, -267.6,
        // 0). LINE_2 adds 50 to y, LINE_3 adds 43 and LINE_4 adds 48.
        pos = v_OrigAssignPos;
        switch (emLandLine)
        {
            case MB_LAND_LINE.LINE_1:
                pos = new Vector3(pos.x - 16.75f, pos.y + 32.4f, pos.z);
                break;
            case MB_LAND_LINE.LINE_2:
                pos = new Vector3(pos.x + 0, pos.y + 30f + 20f, pos.z);
                break;
            case MB_LAND_LINE.LINE_3:
                pos = new Vector3(pos.x + 0, pos.y + 43f, pos.z);
                break;
            case MB_LAND_LINE.LINE_4:
                pos = new Vector3(pos.x + 0, pos.y + 28f + 20f, pos.z);
                break;
        }

        // Lands 0, 8, 16 and 24 discard the line offset and use fixed x and y, keeping only the
        // computed z.
        if (n_Id == 0)
        {
            pos = new Vector3(0, -382.6f, pos.z);
        }
        else if (n_Id == 8)
        {
            pos = new Vector3(-724, 21.4f, pos.z);
        }
        else if (n_Id == 16)
        {
            pos = new Vector3(0, 383.4f, pos.z);
        }
        else if (n_Id == 24)
        {
            pos = new Vector3(721.0f, 12.4f, pos.z);
        }


        m_objCheckRed.transform.localPosition = pos;
        m_objCheckRed.transform.localScale = Vector3.one;
        m_objCheckRed.name = "checkred_" + n_Id;
        // The Shadow and 'point red1' children are cached on the land so the marker parts can be
        // reached later without another search.
        m_objCheckShadow = m_objCheckRed.transform.Find("Shadow").gameObject;
        m_objCheckBone = m_objCheckRed.transform.Find("point red1").gameObject;

        // A Balloon_1 prefab is loaded under the same parent, placed 47 units above the check
        // marker at z 0, and then hidden.
        m_objStartSelect = MBUtil.LoadPrefabOrigTransform(string.Format("{0}{1}", MBResConst.IN_GAME_PREFAB_PATH, "Balloon_1"), objCheckRedParent, true, 1);
        m_objStartSelect.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
        m_objStartSelect.transform.localPosition = new Vector3(m_objCheckRed.transform.localPosition.x, m_objCheckRed.transform.localPosition.y + 47, 0);
        m_objStartSelect.SetActive(false);

        CheckRedEnable(false, true, false);

        if (!MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            if (m_objLandData != null)
                UINameStringUpdate();// 땅이름

            ChangeTile(MB_LAND_TILE.ID_1);
            UINameEnable(true);
        }
        // Tile, name and price depths all derive from the land depth; name and price are offset
        // from it by LAND_NAME_IMG_DEPTH and LAND_PRICE_IMG_DEPTH.
        SetTileDepth(nDepth);
        MBWidgetUtil.SetDepth(m_objName, nDepth + MBConst.LAND_NAME_IMG_DEPTH);
        MBWidgetUtil.SetDepth(m_objPrice, nDepth + MBConst.LAND_PRICE_IMG_DEPTH);

        ChangeLandTileColor(MBColor.Land());
        f_objNameTimer = 0.0f;

        bln_OpenLanded = false;
        bln_Opened = true;

        e_OpenType = MB_LAND_OPEN_TYPE.NULL;
        #endregion
        SetBoardName();
    }

    #region 땅이름 인덱스연결
    /// <summary>
    /// Edge lands return at once. Otherwise the name sprite comes from the land data's name index;
    /// e.g. index 7 gives sprite 'a7'. The '_Name' child is looked up when not cached, and on a
    /// restarted game DefaultLand runs after the sprite is set.
    /// </summary>
    private void SetBoardName()
    {
        if (MBLandManager.Instance().IsEdgeLand(n_Id) == true)
        { return; }

        string strName = string.Format("a{0}", m_objLandData.n_nameIndex);
        if (m_objName == null)
        {
            m_objName = this.transform.Find("_Name").gameObject;
        }
        m_objName.GetComponent<UISprite>().spriteName = strName;
        if (MBGlobal.Instance().ReGameStart == true) // 기본 텍스트
            DefaultLand();
    }
    #endregion

    /// <summary>
    /// Repeats the Awake setup (id, direction, line, scale, positions, tile sprites, building
    /// slots) without creating nation skill data or registering with MBLandManager, then hands over
    /// to ReInitData. The object is deactivated here and reactivated by ReInitData.
    /// </summary>
    public void Init()
    {
        // The id is the number after the first underscore of the object name, e.g. 'Land_12' gives
        // 12. A name without an underscore, or with a non-numeric part there, throws.
        m_nID = System.Convert.ToInt32(this.gameObject.name.Split('_')[1]);
        m_emLandDirection = GetLandDirection(n_Id);
        m_emLandLine = GetLandLine(n_Id);
        v_OrgScale = this.transform.localScale;
        v_OrgPos = transform.localPosition;
        // Stores the local position with x and y scaled by the main root scale and z unchanged;
        // e.g. (100, 50, 0) with scale (0.5, 0.5) gives (50, 25, 0). InitData builds the check
        // marker position from this value.
        v_OrigAssignPos = new Vector3(transform.localPosition.x * MBGlobal.Instance().v_MainRootScale.x, transform.localPosition.y * MBGlobal.Instance().v_MainRootScale.y, transform.localPosition.z);

        m_eMissonOrder = MB_CHESSMAN.NULL;

        m_bGoldKeyLand = false;
        m_bGoldSlot = false;
        AttemptLandPosState(MB_LAND_POS_STATE.GO_NONE);
        if (!MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                // Every child whose name contains 'Tile' overwrites obj_TileCurrent, so the last
                // such child in hierarchy order is kept.
                if (this.transform.GetChild(i).name.Contains("Tile"))
                {
                    obj_TileCurrent = this.transform.GetChild(i).gameObject;
                }
            }
        }
        //* 모서리예외
        else
        {
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                if (this.transform.GetChild(i).name.Contains("Tile"))
                {
                    // Channel image index 6 is treated as 1. The land id then picks the second
                    // number, 1 to 4 for ids 0, 8, 16 and 24, so id 16 on channel 3 gets
                    // 'event_back3_3'.
                    int nBackIdx = MBGamePlayManager.Instance().GetChannelImgIdx();
                    obj_TileCurrent = this.transform.GetChild(i).gameObject;
                    if (nBackIdx == 6)
                        nBackIdx = 1;

                    int nIdx = 1;
                    switch (n_Id) // 예외땅전처리
                    {
                        case 0: nIdx = 1; break;
                        case 8: nIdx = 2; break;
                        case 16: nIdx = 3; break;
                        case 24: nIdx = 4; break;
                    }

                    GameObject island = this.transform.GetChild(i).gameObject;
                    UISprite _islandSprite = island.GetComponent<UISprite>();
                    if (_islandSprite != null)
                    {
                        _islandSprite.spriteName = "event_back" + nBackIdx + "_" + nIdx;
                    }

                    // Ids 24, 8 and 0 then replace that name with fixed sprites, so only id 16
                    // keeps the channel-based background.
                    if (n_Id == 24)
                    {
                        _islandSprite.spriteName = "event_land_1_4_1";
                    }
                    else if (n_Id == 8)
                    {
                        _islandSprite.spriteName = "event_land_1_2_1";
                    }
                    else if (n_Id == 0)
                    {
                        _islandSprite.spriteName = "event_land_1_1_1";
                    }
                }
            }
        }
        // Land 16 also shows its Tile_roof child with a fixed sprite and a 125 by 167 size.
        if (n_Id == 16)
        {
            UISprite objRoofTile = this.gameObject.transform.Find("Tile_roof").GetComponent<UISprite>();
            if (objRoofTile != null)
            {
                objRoofTile.spriteName = "event_land_1_3_5_stone";
                objRoofTile.gameObject.SetActive(true);
                objRoofTile.width = 125;  // 예외 땅
                objRoofTile.height = 167;
            }
        }

        // Rebuilt from empty with one true entry per building slot up to LAND_BUILDING_NUMBER_MAX,
        // so repeated calls do not grow the list.
        m_listUseLandPosIdx.Clear();
        for (int i = 0; i < MBConst.LAND_BUILDING_NUMBER_MAX; ++i)
        {
            m_listUseLandPosIdx.Add(true);
        }

        this.gameObject.SetActive(false);

        ReInitData();
    }

    /// <summary>
    /// Setup when the object is created. It does the same caching and sprite work as Init, ensures
    /// the nation skill data exists, registers the land with MBLandManager and resets tutorial
    /// state. It does not call InitData or ReInitData.
    /// </summary>
    private void Awake()
    {
        if (m_nationSkillData == null)
            m_nationSkillData = new LandNationSkillData();
        m_nID = System.Convert.ToInt32(this.gameObject.name.Split('_')[1]);
        m_emLandDirection = GetLandDirection(n_Id);
        m_emLandLine = GetLandLine(n_Id);
        v_OrgScale = this.transform.localScale;

        v_OrgPos = transform.localPosition;
        m_eMissonOrder = MB_CHESSMAN.NULL;


        m_bGoldKeyLand = false;
        m_bGoldSlot = false;
        AttemptLandPosState(MB_LAND_POS_STATE.GO_NONE);
        if (!MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                if (this.transform.GetChild(i).name.Contains("Tile"))
                {
                    obj_TileCurrent = this.transform.GetChild(i).gameObject;
                }

            }
        }
        else // 예외 땅
        {
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                if (this.transform.GetChild(i).name.Contains("Tile"))
                {
                    int nBackIdx = MBGamePlayManager.Instance().GetChannelImgIdx();

                    obj_TileCurrent = this.transform.GetChild(i).gameObject;
                    if (nBackIdx == 6)
                        nBackIdx = 1;

                    int nIdx = 1;
                    switch (n_Id) // 예외땅전처리
                    {
                        case 0: nIdx = 1; break;
                        case 8: nIdx = 2; break;
                        case 16: nIdx = 3; break;
                        case 24: nIdx = 4; break;
                    }

                    GameObject island = this.transform.GetChild(i).gameObject;
                    UISprite _islandSprite = island.GetComponent<UISprite>();
                    if (_islandSprite != null)
                    {
                        _islandSprite.spriteName = "event_back" + nBackIdx + "_" + nIdx;
                    }

                    if (n_Id == 24)
                    {
                        _islandSprite.spriteName = "event_land_1_4_1";
                    }
                    else if (n_Id == 8)
                    {
                        _islandSprite.spriteName = "event_land_1_2_1";
                    }
                    else if (n_Id == 0)
                    {
                        _islandSprite.spriteName = "event_land_1_1_1";
                    }
                }
            }
        }

        // fYAdress adds nothing to y while it stays 0, so the result matches the value Init
        // computes.
        float fYAdress = 0f;

        v_OrigAssignPos = new Vector3(transform.localPosition.x * MBGlobal.Instance().v_MainRootScale.x, transform.localPosition.y * MBGlobal.Instance().v_MainRootScale.y + fYAdress, transform.localPosition.z);

        if (n_Id == 16)
        {
            UISprite objRoofTile = this.gameObject.transform.Find("Tile_roof").GetComponent<UISprite>();
            if (objRoofTile != null)
            {
                objRoofTile.spriteName = "event_land_1_3_5_stone";
                objRoofTile.gameObject.SetActive(true);
                objRoofTile.width = 125;  // 예외 땅
                objRoofTile.height = 167;
            }
        }

        m_listUseLandPosIdx.Clear();
        for (int i = 0; i < MBConst.LAND_BUILDING_NUMBER_MAX; ++i)
        {
            m_listUseLandPosIdx.Add(true);
        }

        // The land is left inactive, and MBLandManager receives it through Add while it is hidden.
        this.gameObject.SetActive(false);

        MBLandManager.Instance().Add(this);
        InitTutoData();
    }

    /// <summary>
    /// Zeroes the open and tutorial timers, clears the tutorial start flag and sets the tutorial
    /// type to Max.
    /// </summary>
    private void InitTutoData()
    {
        m_fOpenTime = 0.0f;
        m_fTutoTouchDelay = 0f;
        fTutoDeltaTime = 0f;
        m_eventTutoStart = false;
        m_eventTutoType = FM_EVENT_TUTORIAL.Max;

    }

    /// <summary>
    /// Clears and drops the polygon object, then passes this land to Release.
    /// </summary>
    private void OnDestroy()
    {
        if (obj_Polygon != null)
        {
            obj_Polygon.clear();
            obj_Polygon = null;
        }
        Release(this);
    }

    /// <summary>
    /// The yaw alternates by id range: 0–7 and 16–23 give 45 degrees, while 8–15 and every other id
    /// (24 and up, or negative) give -30.
    /// </summary>
    public Quaternion GetTravelChessManDirection() // 여행 기구 애니매이션 관련
    {
        if (n_Id >= 0 && n_Id < 8)
            return Quaternion.Euler(0f, 45f, 0f);
        else if (n_Id >= 8 && n_Id < 16)
            return Quaternion.Euler(0f, -30f, 0f);
        else if (n_Id >= 16 && n_Id < 24)
            return Quaternion.Euler(0f, 45f, 0f);
        return Quaternion.Euler(0f, -30f, 0f);
    }

    /// <summary>
    /// Returns one of four fixed rotations by id range: 0–7, 8–15, 16–23, and anything else. For
    /// example, id 10 falls in the second range and gets (14.47, -131.84, 15.35).
    /// </summary>
    public Quaternion GetChessManDirection()
    {
        if (n_Id >= 0 && n_Id < 8)
        {
            return Quaternion.Euler(14.85f, 134.22f, -14.98f);
        }
        else if (n_Id >= 8 && n_Id < 16)
        {
            return Quaternion.Euler(14.47f, -131.84f, 15.35f);
        }
        else if (n_Id >= 16 && n_Id < 24)
        {
            return Quaternion.Euler(-14.85f, -45.77f, 14.98f);
        }

        return Quaternion.Euler(-14.47f, 48.15f, -15.35f);
    }

    /// <summary>
    /// Ranges 8–15 and 16–23 share one rotation, and 0–7 shares its rotation with ids outside 0–23.
    /// </summary>
    public Quaternion GetChessManStayDirection() // 머무는 캐릭터 조절용 랜드 z축 회전
    {
        if (n_Id >= 0 && n_Id < 8)
        {
            return Quaternion.Euler(8f, -117f, 15f);
        }
        else if (n_Id >= 8 && n_Id < 16)
        {
            return Quaternion.Euler(12.2f, -160.7f, -2.4f);
        }
        else if (n_Id >= 16 && n_Id < 24)
        {
            return Quaternion.Euler(12.2f, -160.7f, -2.4f);
        }
        return Quaternion.Euler(8f, -117f, 15f);
    }

    /// <summary>
    /// The name label offset is mirrored by direction: right-line lands get (-14, 9, 0) and all
    /// others get (11, 8, 0).
    /// </summary>
    public Vector3 GetLocalPosName()
    {
        if (emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
        {
            return new Vector3(-14, 9, 0);
        }
        else
        {
            return new Vector3(11, 8, 0);
        }
    }

    /// <summary>
    /// The price label offset follows the same rule: (-55, -11, 0) for right-line lands and (49,
    /// -14, 0) otherwise.
    /// </summary>
    public Vector3 GetLocalPosPrice()
    {
        if (emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
        {
            return new Vector3(-55, -11, 0);
        }
        else
        {
            return new Vector3(49, -14, 0);
        }
    }
}
