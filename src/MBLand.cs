/*
 * Models one board tile: its owner, counters, multipliers, link number and event-tutorial state,
 * plus the overlay prefabs it spawns and removes. Most display methods load a prefab from
 * MBResConst.IN_GAME_PREFAB_PATH under m_objBoardOver and choose a local offset by land line,
 * where LINE_1/LINE_3 differ from the others. Many of them then reparent the object to the scene's
 * chessman overlay. Each creator keeps its object in a field (event ball, skill button, link icon
 * and board, board-skill marker), and the matching remove method reads that field, so removal only
 * acts after creation. Delayed teardown goes through MBGlobal.DelayFunc, which gives
 * out-animations time to play. One tutorial balloon is shared through MBGamePlayManager, and this
 * land holds the click callback and timers for whichever tutorial it opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MBLand : MonoBehaviour
{
    /// <summary>
    /// Backing store for EventLandType; the property reads and writes it with no other logic.
    /// </summary>
    private FM_EVENTLAND_TYPE m_eEventPlace;

    private GameObject objLinkText;

    /// <summary>
    /// Skill button loaded once by SetSkillIconView and reused on later calls; DestroySkillIcon
    /// destroys it and nulls the field, so the next show loads a fresh prefab.
    /// </summary>
    private GameObject m_objSkillIconV2;

    /// <summary>
    /// Event ball shown by SetBallObj(true); SetBallObj(false) schedules its destruction through a
    /// captured copy rather than clearing this field.
    /// </summary>
    private GameObject m_objBallEvent;

    /// <summary>
    /// Holds the last bSet passed to SetBallObj, also exposed through IsEventBallObj.
    /// </summary>
    public bool m_bEventBallObj;

    /// <summary>
    /// Looked up from the ball's "Root" child on the first non-local removal, then kept for later
    /// removals.
    /// </summary>
    public Animator m_aniEventBall;

    /// <summary>
    /// Set to the visibility passed to SetSkillIconView and cleared by DestroySkillIcon.
    /// </summary>
    public bool m_bPossibleSKillSelect;

    public FM_EVENTLAND_TYPE EventLandType
    {
        get
        {
            return this.m_eEventPlace;
        }
        set
        {
            this.m_eEventPlace = value;
        }
    }

    /// <summary>
    /// Requires m_nationSkillData to exist; ClearNationSkill and AddNationSkill are the shown
    /// methods that create it.
    /// </summary>
    public List<LandNationSkillData.NationData> GetNationSkillData()
    {
        return this.m_nationSkillData.GetListNationData();
    }

    /// <summary>
    /// Creates the container on first use, so it also serves as the initializer before any
    /// AddNationSkill.
    /// </summary>
    public void ClearNationSkill()
    {
        if (this.m_nationSkillData == null)
        {
            this.m_nationSkillData = new LandNationSkillData();
        }
        this.m_nationSkillData.ClearItem();
    }

    /// <summary>
    /// Forwards to the container, creating it first if absent; dec defaults to 0.
    /// </summary>
    public void AddNationSkill(int id, int grade, int lev, int nActiveCnt, int dec = 0)
    {
        if (this.m_nationSkillData == null)
        {
            this.m_nationSkillData = new LandNationSkillData();
        }
        this.m_nationSkillData.AddItem(id, grade, lev, nActiveCnt, dec);
    }

    /// <summary>
    /// With bSet true, loads a ball under m_objBoardOver, starts the board image download, applies
    /// mission depth and picks an offset. With bSet false and a ball present, either flies a
    /// separate effect to the user info UI (bLocal) or plays the out-animation, then destroys the
    /// ball. The flag is always updated at the end, including when bSet is false and no ball
    /// exists.
    /// </summary>
    public void SetBallObj(bool bSet, bool bLocal = false)
    {
        if (bSet)
        {
            string path = string.Format("{0}Tile_Event_SoccerBall", MBResConst.IN_GAME_PREFAB_PATH);
            float posZ = MBLandManager.Instance().GetLandPosZ(this.n_Id);
            posZ -= 50f;
            this.m_objBallEvent = MBUtil.LoadPrefabInitTransform(path, this.m_objBoardOver, false);
            this.m_objBallEvent.name = "EventBall";
            // The "Root/icon" texture gets both the downloaded board image and the mission depth.
            Transform transform = this.m_objBallEvent.transform.Find("Root/icon");
            // The same depth goes to the icon and the light texture so both draw on one layer.
            int depth = (int)MBLandManager.Instance().GetMissionDepth(this.n_Id);
            if (transform != null)
            {
                UITexture componentInChildren = transform.GetComponent<UITexture>();
                string boardUrl = FMDropEvent.Instance().GetBoardUrl();
                Debug.Log1("url" + boardUrl);
                // The download only starts for a non-null URL. It runs on the main frame's
                // MonoBehaviour, so its lifetime follows that object, not this land.
                if (boardUrl != null)
                {
                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(componentInChildren, boardUrl, null));
                }
                // Depth is applied even when no URL was returned.
                transform.GetComponent<UITexture>().depth = depth;
            }
            transform = this.m_objBallEvent.transform.Find("Root/Effect/Texture_light");
            if (transform != null)
            {
                transform.GetComponent<UITexture>().depth = depth;
            }
            // Line defaults: LINE_1/LINE_3 use (5, -20); every other line uses (-75, -25).
            float num = (this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3) ? 5 : -75;
            float num2 = (this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3) ? -20 : -25;
            // Non-edge lands with a building or a festival event move to (-20, -35) on
            // LINE_1/LINE_3, else (-55, -33). Edge land 0 uses (-40, -50) and edge lands 16 and 24
            // use (-40, -100). Any other edge id keeps the line defaults.
            if (!MBLandManager.Instance().IsEdgeLand(this.n_Id))
            {
                if (this.l_Building.Count > 0 || this.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
                {
                    num = ((this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3) ? -20 : -55);
                    num2 = ((this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3) ? -35 : -33);
                }
            }
            else if (this.n_Id == 0)
            {
                num = -40f;
                num2 = -50f;
            }
            else if (this.n_Id == 16)
            {
                num = -40f;
                num2 = -100f;
            }
            else if (this.n_Id == 24)
            {
                num = -40f;
                num2 = -100f;
            }
            // Local to m_objBoardOver, with z fixed at 0.
            this.m_objBallEvent.transform.localPosition = new Vector3(num, num2, 0f);
            this.m_objBallEvent.SetActive(true);
        }
        else if (this.m_objBallEvent != null)
        {
            // Local removal spawns a fly-out effect 34 right and 50 up from the ball. After 0.1 s
            // it is reparented to the "UserInfo_right_bottom" UI and tweened over 0.7 s to local
            // (-408.9, -35.9).
            if (bLocal)
            {
                string path2 = string.Format("{0}SoccerBallEffect", MBResConst.IN_GAME_PREFAB_PATH);
                float posZ2 = MBLandManager.Instance().GetLandPosZ(this.n_Id);
                posZ2 -= 50f;
                GameObject objBallEffect = MBUtil.LoadPrefabInitTransform(path2, this.m_objBoardOver, false);
                objBallEffect.name = "EventBallEffect";
                if (objBallEffect != null)
                {
                    Transform transform2 = objBallEffect.transform.Find("spot_light");
                    if (transform2 != null)
                    {
                        UITexture texture = transform2.GetComponent<UITexture>();
                        string boardUrl2 = FMDropEvent.Instance().GetBoardUrl();
                        Debug.Log1("url" + boardUrl2);
                        if (boardUrl2 != null)
                        {
                            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(texture, boardUrl2, null));
                        }
                    }
                }
                Vector3 localPosition = this.m_objBallEvent.transform.localPosition;
                localPosition.x += 34f;
                localPosition.y += 50f;
                objBallEffect.transform.localPosition = localPosition;
                // Fetched now and captured by the delayed callback below.
                GameObject userInfoUI = MBGameUserInfoManager.Instance().GetUserInfoUI("UserInfo_right_bottom");
                MBGlobal.Instance().DelayFunc(0.1f, delegate
                {
                    MBUtil.ChangeParent(userInfoUI, objBallEffect, true);
                    // The price scroll view is moved to layer 10 at the same moment the effect is
                    // reparented.
                    MBUtil.SetLayerIncludeChild(this.m_objScrollViewPrice, 10);
                    iTween.MoveTo(objBallEffect, iTween.Hash(new object[]
                    {
                        "position",
                        new Vector3(-408.9f, -35.9f),
                        "islocal",
                        true,
                        "time",
                        0.7f,
                        "easytype",
                        iTween.EaseType.easeInQuart
                    }));
                });
            }
            else
            {
                // Non-local removal plays the ball's out-animation, looking up the Animator only
                // when none is cached.
                if (this.m_aniEventBall == null)
                {
                    Transform transform3 = this.m_objBallEvent.transform.Find("Root");
                    if (transform3 != null)
                    {
                        this.m_aniEventBall = transform3.GetComponent<Animator>();
                    }
                }
                if (this.m_aniEventBall != null)
                {
                    this.m_aniEventBall.Play("Tile_Event_SoccerBall_out_ani");
                }
            }
            // 0.8 s lets the out-animation play before destruction. The local path uses 0 because
            // the separate effect object carries the visual.
            float time = 0.8f;
            if (bLocal)
            {
                time = 0f;
            }
            GameObject objOldBall = this.m_objBallEvent;
            MBGlobal.Instance().DelayFunc(time, delegate
            {
                // The closure destroys the ball that was current when it was queued, so a ball
                // shown within the delay is left in place.
                UnityEngine.Object.Destroy(objOldBall);
            });
        }
        // Recorded even when nothing was created or destroyed.
        this.m_bEventBallObj = bSet;
    }

    /// <summary>
    /// Same field as m_bEventBallObj, with no extra logic.
    /// </summary>
    public bool IsEventBallObj
    {
        get
        {
            return this.m_bEventBallObj;
        }
        set
        {
            this.m_bEventBallObj = value;
        }
    }

    /// <summary>
    /// Sets owner to NULL, previous multiplier to 1.0, level to LEVEL_0 and original multiple to 0,
    /// after the field initializers below have run.
    /// </summary>
    public MBLand()
    {
        this.m_eOwner = MB_CHESSMAN.NULL;
        this.m_dPrevMultiplyValue = 1.0;
        this.e_Level = MB_LAND_LEVEL.LEVEL_0;
        this.m_nOriginalMultipleValue = 0;
    }

    /// <summary>
    /// The setter refreshes the name color only for a real owner; assigning NULL leaves the
    /// previous color. Writing m_eOwner directly skips the refresh.
    /// </summary>
    public MB_CHESSMAN e_Owner
    {
        get
        {
            return this.m_eOwner;
        }
        set
        {
            this.m_eOwner = value;
            if (this.m_eOwner != MB_CHESSMAN.NULL)
            {
                this.UINameColor(MBColor.LandName(this, false));
            }
        }
    }

    public int n_Id
    {
        get
        {
            return this.m_nID;
        }
    }

    public MBLandData obj_LandData
    {
        get
        {
            return this.m_objLandData;
        }
    }

    /// <summary>
    /// Reads and writes m_eOlyimpicOrder, which starts as NULL.
    /// </summary>
    public MB_CHESSMAN ConOrder
    {
        get
        {
            return this.m_eOlyimpicOrder;
        }
        set
        {
            this.m_eOlyimpicOrder = value;
        }
    }

    public double TotalMultiple
    {
        get
        {
            return this.m_dTotalMultiplePrice;
        }
    }

    public bool GetScrollDark()
    {
        return this.m_bScrollDark;
    }

    public int ComboCnt
    {
        get
        {
            return this.m_nComboCnt;
        }
    }

    public int OlympicCnt
    {
        get
        {
            return this.m_nOlympicCnt;
        }
    }

    public int BurstCnt
    {
        get
        {
            return this.m_nBurstCnt;
        }
    }

    public int VisitCnt
    {
        get
        {
            return this.m_nVisitCnt;
        }
    }

    public int MissionBuff
    {
        get
        {
            return this.m_nMissionBuff;
        }
    }

    public int SPMissionBuff
    {
        get
        {
            return this.m_nSPMissionBuff;
        }
    }

    public int SPMissionMulty
    {
        get
        {
            return this.m_nSPMissionMulty;
        }
    }

    public bool LandChangeOwner
    {
        get
        {
            return this.m_bChangeOwner;
        }
        set
        {
            this.m_bChangeOwner = value;
        }
    }
    public bool DirectLogin
    {
        get
        {
            return this.bDirectLogin;
        }
        set
        {
            this.bDirectLogin = value;
        }
    }
    public bool LandPriceComboAniSkip
    {
        get
        {
            return this.m_bLandPriceComboAniSkip;
        }
        set
        {
            this.m_bLandPriceComboAniSkip = value;
        }
    }

    /// <summary>
    /// While MBGlobal reports a direct login, the getter overwrites the stored flag with false. The
    /// flag stays false afterwards until the setter runs again.
    /// </summary>
    public bool FestivalTileFlag
    {
        get
        {
            if (MBGlobal.Instance().IsDirectLogin)
            {
                this.m_bFestivalTileFlag = false;
            }
            return this.m_bFestivalTileFlag;
        }
        set
        {
            this.m_bFestivalTileFlag = value;
        }
    }

    /// <summary>
    /// -1 means no link. SetLinkLand reads it for the icon and sprite name, and both destroy
    /// methods reset it to -1.
    /// </summary>
    public int LinkNum
    {
        get { return m_nLink; }
        set { m_nLink = value; }
    }

    /// <summary>
    /// Immediate teardown with no animation and no link-state change. It also removes the link
    /// text; DestroyLinkLand does not.
    /// </summary>
    public void DirectDestroyLink()
    {
        if (this.m_objLinkIcon != null)
        {
            UnityEngine.Object.Destroy(this.m_objLinkIcon);
        }
        if (this.m_objLinkBoard != null)
        {
            UnityEngine.Object.Destroy(this.m_objLinkBoard);
        }
        this.LinkNum = -1;
        this.DestrotLinkText();
    }

    /// <summary>
    /// Acts only when an FMLink script was found by SetLinkLand; otherwise nothing happens and
    /// LinkNum keeps its value. It sets the script's Destroy state and plays the board
    /// out-animation, then destroys both objects a second later.
    /// </summary>
    public void DestroyLinkLand()
    {
        if (this.m_scriptLink != null)
        {
            this.m_scriptLink.SetState(FMLink.FM_LINK_State.Destroy);
            if (this.m_aniLinkBoard != null)
            {
                this.m_aniLinkBoard.Play("Com_LinkIcon_Out_ani");
            }
            // The callback reads the link fields when it fires, not when queued, so objects
            // assigned to them within that second are the ones destroyed.
            MBGlobal.Instance().DelayFunc(1f, delegate
            {
                if (this.m_objLinkIcon != null)
                {
                    UnityEngine.Object.Destroy(this.m_objLinkIcon);
                }
                if (this.m_objLinkBoard != null)
                {
                    UnityEngine.Object.Destroy(this.m_objLinkBoard);
                }
                this.LinkNum = -1;
            });
        }
    }

    /// <summary>
    /// Nulling the field makes the next SetSkillIconView(true) load a new prefab instead of reusing
    /// this one.
    /// </summary>
    public void DestroySkillIcon()
    {
        this.m_bPossibleSKillSelect = false;
        if (this.m_objSkillIconV2 != null)
        {
            UnityEngine.Object.Destroy(this.m_objSkillIconV2);
            this.m_objSkillIconV2 = null;
        }
    }

    /// <summary>
    /// One-shot bomb effect: plays the skill sound, sets auto-destroy from the animator's timing
    /// with 50 as the extra argument, and moves the effect to the chessman overlay. Both line
    /// branches use the same (1, 6, 0) offset.
    /// </summary>
    public void SetSkillGunIconEffect()
    {
        string path = string.Format("{0}Board_Skill_bomb_01", MBResConst.IN_GAME_PREFAB_PATH);
        GameObject gameObject = MBUtil.LoadPrefabOrigTransform(path, this.m_objBoardOver, true, 1);
        if (gameObject != null)
        {
            MBSoundManager.Instance().PlayOneEffect("skill_active_50024", false, null, 1f);
            Animator component = gameObject.GetComponent<Animator>();
            MBUtil.AutoDestoryObjbyAniTime(component, gameObject, 50f);
            if (this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3)
            {
                gameObject.transform.localPosition = new Vector3(1f, 6f, 0f);
            }
            else
            {
                gameObject.transform.localPosition = new Vector3(1f, 6f, 0f);
            }
            MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, gameObject, true);
        }
    }

    /// <summary>
    /// Showing loads the button once, at (0, 14) on LINE_1/LINE_3 or (0, 16) otherwise. Every show
    /// calls Init and then fills the icon. With skill data, the image comes from the nation skill
    /// design data. Without it, only non-edge lands whose event type is NULL or FESTIVAL get a
    /// blank SetIcon; other lands keep the Init state. Hiding deactivates the button without
    /// destroying it.
    /// </summary>
    public void SetSkillIconView(bool _bVisible, MBLandManager.NationLandSkillData _skillData = null, MB_CHESSMAN _targetOrder = MB_CHESSMAN.NULL, FMSKillV2.FM_IconState _iconState = FMSKillV2.FM_IconState.None)
    {
        this.m_bPossibleSKillSelect = _bVisible;
        if (_bVisible)
        {
            string path = string.Format("{0}Board_Skill_btn_01", MBResConst.IN_GAME_PREFAB_PATH);
            if (this.m_objSkillIconV2 == null)
            {
                this.m_objSkillIconV2 = MBUtil.LoadPrefabOrigTransform(path, this.m_objBoardOver, true, 1);
                if (this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3)
                {
                    this.m_objSkillIconV2.transform.localPosition = new Vector3(0f, 14f, 0f);
                }
                else
                {
                    this.m_objSkillIconV2.transform.localPosition = new Vector3(0f, 16f, 0f);
                }
                MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, this.m_objSkillIconV2, true);
            }
            FMSKillV2 component = this.m_objSkillIconV2.GetComponent<FMSKillV2>();
            component.Init();
            if (_skillData != null)
            {
                FMNationSkillDesignData nationSkillData = MBDesignData.GetNationSkillData(_skillData.m_nItemId);
                if (_skillData != null && component != null)
                {
                    component.SetIcon(nationSkillData.img_num, this, _skillData, _targetOrder, _iconState);
                }
            }
            else if (!MBLandManager.Instance().IsEdgeLand(this.n_Id))
            {
                if (this.e_LandEventType == MB_LAND_EVENT_TYPE.NULL || this.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
                {
                    if (_skillData == null && component != null)
                    {
                        component.SetIcon(null, null, null, _targetOrder, _iconState);
                    }
                }
            }
            if (this.m_objSkillIconV2 != null)
            {
                this.m_objSkillIconV2.SetActive(true);
            }
        }
        else if (this.m_objSkillIconV2 != null)
        {
            this.m_objSkillIconV2.SetActive(false);
        }
    }

    /// <summary>
    /// LinkNum must be set first, because it selects both the icon and the board sprite. The icon
    /// goes under m_objBoardOver, and the board goes under this land's own GameObject at 1.5 scale.
    /// Both are mirrored on x for LINE_2/LINE_4. bReconnect chooses ReMake over Make.
    /// </summary>
    public void SetLinkLand(bool bReconnect)
    {
        string path = string.Format("{0}Com_LinkIcon", MBResConst.IN_GAME_PREFAB_PATH);
        this.m_objLinkIcon = MBUtil.LoadBuildingSkillObject(path, this.m_objBoardOver, 0f, Vector3.one);
        if (this.m_objLinkIcon != null)
        {
            this.m_scriptLink = this.m_objLinkIcon.GetComponent<FMLink>();
            if (this.emLandLine == MB_LAND_LINE.LINE_2 || this.emLandLine == MB_LAND_LINE.LINE_4)
            {
                this.m_objLinkIcon.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                this.m_objLinkIcon.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            if (this.m_scriptLink != null)
            {
                this.m_scriptLink.SetIcon(this.LinkNum, this.n_Id);
                if (!bReconnect)
                {
                    this.m_scriptLink.SetState(FMLink.FM_LINK_State.Make);
                }
                else
                {
                    this.m_scriptLink.SetState(FMLink.FM_LINK_State.ReMake);
                }
            }
            this.m_objLinkIcon.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        path = string.Format("{0}Com_Linkboard", MBResConst.IN_GAME_PREFAB_PATH);
        this.m_objLinkBoard = MBUtil.LoadBuildingSkillObject(path, base.gameObject, 0f, Vector3.one);
        if (this.m_objLinkBoard != null)
        {
            this.m_aniLinkBoard = this.m_objLinkBoard.transform.GetComponent<Animator>();
        }
        // The board sprite draws 4 above the land depth; for example, a land depth of 10 gives
        // depth 14.
        int depth = (int)MBLandManager.Instance().GetLandDepth(this.m_nID);
        if (this.m_objLinkBoard != null)
        {
            if (this.emLandLine == MB_LAND_LINE.LINE_2 || this.emLandLine == MB_LAND_LINE.LINE_4)
            {
                this.m_objLinkBoard.transform.localScale = new Vector3(-1.5f, 1.5f, 1.5f);
            }
            else
            {
                this.m_objLinkBoard.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            }
            UISprite component = this.m_objLinkBoard.transform.Find("board").GetComponent<UISprite>();
            // For example, LinkNum 3 gives "tile_link_03_1".
            string spriteName = string.Format("tile_link_0{0}_1", this.LinkNum);
            component.spriteName = spriteName;
            component.depth = depth + 4;
        }
    }

    /// <summary>
    /// Only stores the open type; no visuals change here.
    /// </summary>
    public void SetOpenLand(MB_LAND_OPEN_TYPE e_type)
    {
        this.e_OpenType = e_type;
    }

    /// <summary>
    /// Creates the other-card list on first use, then empties it.
    /// </summary>
    public void InitOtherBuffCard()
    {
        if (this.m_listOtherCardBuffId == null)
        {
            this.m_listOtherCardBuffId = new List<int>();
        }
        this.m_listOtherCardBuffId.Clear();
    }

    /// <summary>
    /// Creates the list if needed; duplicate ids are appended again, not merged.
    /// </summary>
    public void AddOtherBuffCard(int nCardId)
    {
        if (this.m_listOtherCardBuffId == null)
        {
            this.m_listOtherCardBuffId = new List<int>();
        }
        this.m_listOtherCardBuffId.Add(nCardId);
    }

    /// <summary>
    /// Requires m_listCardBuffId to exist; unlike the other-card list, it is never created here.
    /// </summary>
    public void BuffInit()
    {
        this.m_listCardBuffId.Clear();
        this.m_bCardBuff = false;
    }

    public bool EventTutoStart
    {
        get
        {
            return this.m_eventTutoStart;
        }
        set
        {
            this.m_eventTutoStart = value;
        }
    }

    /// <summary>
    /// Updates the turn count on the current board-skill marker; does nothing if no marker is held.
    /// </summary>
    public void SetSkillRemainTurn(int nRemainturn)
    {
        if (this.m_objBoardSkill != null)
        {
            FMBoardSkill component = this.m_objBoardSkill.GetComponent<FMBoardSkill>();
            component.SetTurn(nRemainturn);
        }
    }

    /// <summary>
    /// Skill ids 50014 and 50030 use the "Board_Skill_in2" variant; all others use
    /// "Board_Skill_in". The marker sits at (29, -8) on LINE_1/LINE_3, else (2, -7), and moves to
    /// the chessman overlay. If the id has no design data, the icon falls back to "icon_toll_up".
    /// </summary>
    public void AddSkillRemainTurn(int nSKillIdx, int nRemainTurn)
    {
        Debug.Log1("nSKillIdx" + nSKillIdx);
        string path = string.Format("{0}Board_Skill_in", MBResConst.IN_GAME_PREFAB_PATH);
        if (nSKillIdx == 50014 || nSKillIdx == 50030)
        {
            path = string.Format("{0}Board_Skill_in2", MBResConst.IN_GAME_PREFAB_PATH);
        }
        this.m_objBoardSkill = MBUtil.LoadPrefabOrigTransform(path, this.m_objBoardOver, true, 1);
        if (this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3)
        {
            this.m_objBoardSkill.transform.localPosition = new Vector3(29f, -8f, 0f);
        }
        else
        {
            this.m_objBoardSkill.transform.localPosition = new Vector3(2f, -7f, 0f);
        }
        FMBoardSkill component = this.m_objBoardSkill.GetComponent<FMBoardSkill>();
        MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, this.m_objBoardSkill, true);
        FMNationSkillDesignData nationSkillData = MBDesignData.GetNationSkillData(nSKillIdx);
        if (nationSkillData != null)
        {
            component.SetIcon(nationSkillData.img_num, nRemainTurn);
        }
        else
        {
            component.SetIcon("icon_toll_up", nRemainTurn);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame. After that, Unity's overloaded null check
    /// reports the field as null, so SetSkillRemainTurn becomes a no-op.
    /// </summary>
    public void RemoveBoardSkill()
    {
        if (this.m_objBoardSkill != null)
        {
            UnityEngine.Object.Destroy(this.m_objBoardSkill);
        }
    }

    /// <summary>
    /// Removes the held marker, then plays a separate "out" marker at the same line offsets with
    /// turn 0. That object is not kept in any field. An id without design data leaves its icon
    /// unset.
    /// </summary>
    public void RemoveSkillRemainTurn(int nSkillIdx)
    {
        this.RemoveBoardSkill();
        string path = string.Format("{0}Board_Skill_out", MBResConst.IN_GAME_PREFAB_PATH);
        GameObject gameObject = MBUtil.LoadPrefabOrigTransform(path, this.m_objBoardOver, true, 1);
        if (this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3)
        {
            gameObject.transform.localPosition = new Vector3(29f, -8f, 0f);
        }
        else
        {
            gameObject.transform.localPosition = new Vector3(2f, -7f, 0f);
        }
        MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, gameObject, true);
        FMBoardSkill component = gameObject.GetComponent<FMBoardSkill>();
        FMNationSkillDesignData nationSkillData = MBDesignData.GetNationSkillData(nSkillIdx);
        if (nationSkillData != null)
        {
            component.SetIcon(nationSkillData.img_num, 0);
        }
    }

    /// <summary>
    /// The balloon is one object shared through MBGamePlayManager, created under the game UI on the
    /// first call and then only toggled. Showing records Time.time and the tutorial type, then
    /// picks an animation: team tutorials first (with a 1.5 s delta), then gold-key lands, then
    /// normal lands by event type, else by land type. Hiding runs the stored click action once,
    /// zeroes the timers, finishes the game action for team tutorials and resets the type to Max. A
    /// second hide therefore does nothing further.
    /// </summary>
    public void ShowTutorialBalloon(bool bShow, FM_EVENT_TUTORIAL _tutoType = FM_EVENT_TUTORIAL.Max, Action clickAction = null)
    {
        string balloonTutorialType = MBGameDiceButton.GetEventTutorialResName();
        if (MBGamePlayManager.Instance().m_objEventTutorial == null)
        {
            MBGamePlayManager.Instance().m_objEventTutorial = MBUtil.LoadPrefabInitTransform(balloonTutorialType, MBGamePlayManager.Instance().m_SceneGame.m_objGameUI, false);
        }
        GameObject objEventTutorial = MBGamePlayManager.Instance().m_objEventTutorial;
        objEventTutorial.SetActive(bShow);
        // Only arrival and bonus-card tutorials store the callback. A null clickAction leaves any
        // earlier callback in place.
        if (_tutoType == FM_EVENT_TUTORIAL.ConArrival || _tutoType == FM_EVENT_TUTORIAL.LuckArrival || _tutoType == FM_EVENT_TUTORIAL.BonusCard)
        {
            if (clickAction != null)
            {
                this.m_tutoClickAction = clickAction;
            }
        }
        this.EventTutoStart = bShow;
        if (bShow)
        {
            this.m_fOpenTime = Time.time;
            this.m_eventTutoType = _tutoType;
        }
        else
        {
            // Uses the stored type from the matching show, not the _tutoType of this call.
            if (this.m_eventTutoType == FM_EVENT_TUTORIAL.ConArrival || this.m_eventTutoType == FM_EVENT_TUTORIAL.LuckArrival || this.m_eventTutoType == FM_EVENT_TUTORIAL.BonusCard)
            {
                if (this.m_tutoClickAction != null)
                {
                    this.m_tutoClickAction();
                }
                this.m_tutoClickAction = null;
            }
            this.m_fOpenTime = 0f;
            this.m_fTutoTouchDelay = 0f;
            this.fTutoDeltaTime = 0f;
            if (this.m_eventTutoType == FM_EVENT_TUTORIAL.TeamSame || this.m_eventTutoType == FM_EVENT_TUTORIAL.TeamOther)
            {
                MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.NONE);
            }
            this.m_eventTutoType = FM_EVENT_TUTORIAL.Max;
        }
        // Animations play only when showing; hiding just deactivates the object above.
        FMBalloonEventTutorial component = objEventTutorial.GetComponent<FMBalloonEventTutorial>();
        if (component != null && bShow)
        {
            if (_tutoType == FM_EVENT_TUTORIAL.TeamSame || _tutoType == FM_EVENT_TUTORIAL.TeamOther)
            {
                this.fTutoDeltaTime = 1.5f;
                component.PlayAnimSameTeam(this.emLandLine, this, _tutoType);
            }
            else if (this.m_bGoldKeyLand)
            {
                component.PlayAnim(this.emLandLine, this);
            }
            else if (this.obj_LandData.e_Type == MB_LAND_TYPE.NORMAL)
            {
                component.PlayAnim(this.e_LandEventType, 0);
            }
            else
            {
                component.PlayAnim(this.obj_LandData.e_Type, 0);
            }
        }
    }

    private MB_CHESSMAN m_eOlyimpicOrder = MB_CHESSMAN.NULL;

    private List<int> m_listSetSkillID = new List<int>();

    private List<int> m_listSetSkillTurn = new List<int>();

    private List<MB_CHESSMAN> m_listOnChessMan = new List<MB_CHESSMAN>();

    private List<UISprite> m_listAlphaAnim = new List<UISprite>();

    /// <summary>
    /// Starts at 1 and is read through MissionBuff.
    /// </summary>
    private int m_nMissionBuff = 1;

    public MB_CHESSMAN m_eMissonOrder = MB_CHESSMAN.NULL;

    private List<bool> m_listUseLandPosIdx = new List<bool>();

    /// <summary>
    /// Starts true; the FestivalTileFlag getter forces it to false during direct login.
    /// </summary>
    private bool m_bFestivalTileFlag = true;

    /// <summary>
    /// -1 is the "no link" value that both link-destroy methods restore.
    /// </summary>
    private int m_nLink = -1;

    /// <summary>
    /// Max means no tutorial is open; ShowTutorialBalloon resets to it on hide.
    /// </summary>
    public FM_EVENT_TUTORIAL m_eventTutoType = FM_EVENT_TUTORIAL.Max;

    private float m_fPreviewLandmarkAlpha = 1f;

    private float m_nPreviewLandmarkPingpong = 0.1f;

    /// <summary>
    /// Computed per instance from MBConst.TEMP_NGUI_POS; for example, a value of 100 would give
    /// 0.172 × 100 × 1.4 = 24.08.
    /// </summary>
    private readonly float MB_LAND_POS_MIN = 0.172f * MBConst.TEMP_NGUI_POS * 1.4f;

    /// <summary>
    /// Created lazily by ClearNationSkill or AddNationSkill.
    /// </summary>
    public LandNationSkillData m_nationSkillData;

    public bool m_bCombo;

    public bool m_bThreeCombo;

    /// <summary>
    /// Cleared together with m_bCardBuff by BuffInit, which expects the list to exist.
    /// </summary>
    public List<int> m_listCardBuffId;

    public bool m_bCardBuff;

    /// <summary>
    /// Created lazily by InitOtherBuffCard and AddOtherBuffCard.
    /// </summary>
    public List<int> m_listOtherCardBuffId;

    [HideInInspector]
    public double m_dNoOwnerBuyPrice;

    [HideInInspector]
    public double m_dNoOwnerSalePrice;

    /// <summary>
    /// Set to 1.0 in the constructor.
    /// </summary>
    [HideInInspector]
    public double m_dPrevMultiplyValue;

    [HideInInspector]
    public MB_LAND_LEVEL e_Level;

    [HideInInspector]
    public Vector3 v_OrgPos;

    [HideInInspector]
    public Vector3 v_OrigAssignPos;

    [HideInInspector]
    public MB_LAND_POS_STATE e_PosState;

    private MBLandData m_objLandData;

    /// <summary>
    /// SetBallObj checks its count to pick the ball offset on non-edge lands.
    /// </summary>
    [HideInInspector]
    public List<MBBuilding> l_Building;

    [HideInInspector]
    public List<MBInfoCard> l_CardList;

    [HideInInspector]
    public float f_objNameTimer;

    [HideInInspector]
    public Vector3 v_OrgScale;

    [HideInInspector]
    public double d_PriceStart;

    [HideInInspector]
    public double d_PriceCurrent;

    [HideInInspector]
    public float f_PriceTimer;

    [HideInInspector]
    public MBPolygonPoint obj_Polygon;

    [HideInInspector]
    public bool bln_Opened;

    [HideInInspector]
    public bool bln_OpenLanded;

    public MB_LAND_OPEN_TYPE e_OpenType;

    public MB_LAND_SUB_OPEN_TYPE e_SubOpenType;

    public MB_LAND_EVENT_TYPE e_LandEventType;

    [HideInInspector]
    public int n_LandDataIdx;

    private bool bTestOneTime = true;

    [HideInInspector]
    public GameObject obj_TileCurrent;

    [HideInInspector]
    public GameObject m_objCombo;

    [HideInInspector]
    public GameObject m_objThreeCombo;

    private GameObject m_objCombo_Tile;

    [HideInInspector]
    public double m_nOlympicMultiplyValue;

    [HideInInspector]
    public int m_nOriginalMultipleValue;

    private MB_CHESSMAN m_airPortOrder = MB_CHESSMAN.NULL;

    private MB_CHESSMAN m_bankOrder = MB_CHESSMAN.NULL;

    private MB_CHESSMAN m_taxOrder = MB_CHESSMAN.NULL;

    public MB_CHESSMAN m_comboCreateOrder = MB_CHESSMAN.NULL;

    private int m_nID;

    /// <summary>
    /// Public, so a direct write bypasses the name-color refresh done by the e_Owner setter.
    /// </summary>
    public MB_CHESSMAN m_eOwner;

    private double m_dSellPrice;

    private double m_dPassageMoney;

    private double m_dBuildingValue;

    private double m_dTransferMoney;

    private Vector3 m_vComboOrigScale = default(Vector3);

    private double m_dOlympicPirce;

    private double m_dTotalMultiplePrice;

    private GameObject m_objCheckRed;

    private GameObject m_objStartSelect;

    private GameObject m_objCheckShadow;

    private GameObject m_objCheckBone;

    private GameObject m_objName;

    private GameObject m_objPrice;

    private UILabel m_labelPrice;

    private GameObject m_objFestival;

    /// <summary>
    /// The local ball removal moves this object and its children to layer 10.
    /// </summary>
    [HideInInspector]
    public GameObject m_objScrollViewPrice;

    public FMPassagePriceAni m_priceAniScript;

    /// <summary>
    /// Parent for the ball, skill, link icon and board-skill prefabs loaded here.
    /// </summary>
    private GameObject m_objBoardOver;

    private GameObject m_objLandBuff;

    private GameObject m_objSkiiIcon;

    private UISprite m_objSkiiIconImg;

    private UILabel m_objSkillRemainTurn;

    private UILabel m_objSkillValue;

    private GameObject m_objStopSkill;

    private GameObject m_objTrapSkill;

    private GameObject m_objShieldSkill;

    private GameObject m_objMoveSkill;

    private GameObject m_objMagnetSkill;

    private GameObject m_objFestivalText;

    private bool m_bScrollDark;

    public bool m_bFocusLand;

    private int m_nLandMissionIdx;

    private GameObject m_objPreviewLandmark;

    private int m_nComboCnt;

    private int m_nOlympicCnt;

    private int m_nBurstCnt;

    private int m_nVisitCnt;

    private int m_nSPMissionBuff;

    private int m_nSPMissionMulty;

    public int m_nCharAllyNationType;

    public int m_nCharAllyNationExp;

    private bool m_bChangeOwner;

    public bool m_bMission;

    public bool m_bGoldKeyLand;

    public bool m_bGoldSlot;

    public int m_nComboIdx;

    private bool m_bLandPriceComboAniSkip;

    private bool bDirectLogin;

    public bool bBustRent;

    #region Link

    /// <summary>
    /// The icon lives under m_objBoardOver and the board under this land's GameObject; both are
    /// destroyed by either link teardown method.
    /// </summary>
    public GameObject m_objLinkIcon;
    public GameObject m_objLinkBoard;
    /// <summary>
    /// Its presence gates DestroyLinkLand; it stays null when the icon prefab has no FMLink.
    /// </summary>
    public FMLink m_scriptLink;
    public Animator m_aniLinkBoard;
    private int mUpdateFrame = 0;
    #endregion

    /// <summary>
    /// Set to Time.time when a tutorial balloon opens and zeroed when it closes.
    /// </summary>
    private float m_fOpenTime;

    private float m_fTutoTouchDelay;

    /// <summary>
    /// 1.5 for team tutorials; reset to 0 on hide.
    /// </summary>
    private float fTutoDeltaTime;

    private bool m_eventTutoStart;

    /// <summary>
    /// Held from show to hide for arrival and bonus-card tutorials, invoked once on hide, then
    /// cleared.
    /// </summary>
    private Action m_tutoClickAction;

    public COMBO_CREATE_STATE m_emUpdateComboLand;

    private Color m_currentLandColor;

    private MB_LAND_LINE m_emLandLine;

    private MB_LAND_DIRECTION m_emLandDirection;

    public int m_nSkillRemainTurn;

    /// <summary>
    /// Current board-skill marker from AddSkillRemainTurn, read by SetSkillRemainTurn and
    /// RemoveBoardSkill.
    /// </summary>
    private GameObject m_objBoardSkill;

    private GameObject m_objTravelBuff;

    private GameObject sale;

    private Vector3 vWarringStartPos = Vector3.zero;

    private Vector3 vWarringDestination = Vector3.zero;

    private GameObject iTweenObj;

    public GameObject m_objSubEvent;

    [HideInInspector]
    public GameObject m_objSelectArrow;

    [HideInInspector]
    public GameObject m_objSelectBone;

    [HideInInspector]
    public GameObject m_objSelectMine;

    public bool m_bComboWorking;

    public GameObject objAirParentOwner;

    public GameObject objOwnerBank;

    public GameObject objOwnerLucky;

    private bool m_bDownMultyEffect;

    private bool m_bUpMultyEffect;

    public bool m_priceAniPlay;

    private bool bMissionClicked;

    private static Comparison<MBBuilding> bzl;
}
