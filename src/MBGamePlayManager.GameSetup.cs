/*
 * Keeps the game-session state of the MBGamePlayManager singleton and resets it between games and
 * rounds. Open-channel flags live in two dictionaries, one for normal and one for speed mode, and
 * every lookup reads a missing channel as CLOSE. InitGamePlayManger does a full teardown through
 * the other managers. InitGamePlayData runs InitGameData, rebuilds user-info UI, then places each
 * chessman on its land and restores its gold-key skills from room info; InitReGamePlayData repeats
 * only the per-round resets and that placement. Network actions queue in m_ActionListNetwork, and
 * the dice-flow, turn and board-walking helpers read e_ChessManCurrent and the two-slot n_Dice
 * array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MBGamePlayManager
{
    /// <summary>
    /// Exposes m_bMissionClick under another name; the getter and setter only read and write that
    /// field.
    /// </summary>
    public bool m_bMissionCloseClicked
    {
        get
        {
            return m_bMissionClick;
        }
        set
        {
            m_bMissionClick = value;
        }
    }

    public bool bConAniPlaying
    {
        get
        {
            return m_bConAniPlaying;
        }
        set
        {
            m_bConAniPlaying = value;
        }
    }

    public bool bPrisonAniPlaying
    {
        get
        {
            return m_bPrisonAniPlaying;
        }
        set
        {
            m_bPrisonAniPlaying = value;
        }
    }

    /// <summary>
    /// IsMissionCon and ConMissionOrder are set back to false and MB_CHESSMAN.NULL by both
    /// InitGamePlayManger and InitGameData.
    /// </summary>
    public bool IsMissionCon
    {
        get
        {
            return m_bMissionCon;
        }
        set
        {
            m_bMissionCon = value;
        }
    }

    public MB_CHESSMAN ConMissionOrder
    {
        get
        {
            return m_conMissionOrder;
        }
        set
        {
            m_conMissionOrder = value;
        }
    }

    public bool IsOrderSelectFinished
    {
        get
        {
            return m_bOrderSelectFinished;
        }
        set
        {
            m_bOrderSelectFinished = value;
        }
    }

    /// <summary>
    /// The setter writes and logs only when the value actually changes, so assigning the value
    /// already held does nothing and leaves no log line. Both reset paths assign false here.
    /// </summary>
    public bool IsGamePlayReady
    {
        get
        {
            return this.m_bGamePlayReady;
        }
        set
        {
            if (this.m_bGamePlayReady != value)
            {
                this.m_bGamePlayReady = value;
                Debug.LogWarning(string.Format("################ IsGamePlayReady => {0}", this.m_bGamePlayReady));
                return;
            }
        }
    }

    /// <summary>
    /// GetCurrentChessMan and IsMyTurn read this order. InitReGamePlayData and InitGamePlayData set
    /// it back to MB_CHESSMAN.NULL.
    /// </summary>
    public MB_CHESSMAN e_ChessManCurrent
    {
        get
        {
            return m_eChessManCurrent;
        }
        set
        {
            m_eChessManCurrent = value;
        }
    }

    /// <summary>
    /// GetMultyLandChessman and SetMultyLandChessman read and write the same field through this
    /// property.
    /// </summary>
    public MB_CHESSMAN e_LandChessManCurrent
    {
        get
        {
            return this.m_eLandChessManCurrent;
        }
        set
        {
            this.m_eLandChessManCurrent = value;
        }
    }

    public bool bMissionDirectLogin
    {
        get
        {
            return this.m_bMissionDirectLogin;
        }
        set
        {
            this.m_bMissionDirectLogin = value;
        }
    }

    /// <summary>
    /// InitGameData clears this to false; InitGamePlayManger leaves it unchanged.
    /// </summary>
    public bool IsDisableBank
    {
        get
        {
            return this.m_bDisableBank;
        }
        set
        {
            this.m_bDisableBank = value;
        }
    }

    /// <summary>
    /// Maps the channel type to an image index: PRACTICE, NORMAL and SEVEN give 1, BEGINNER 2,
    /// EXPERT 3, FOUR 4, FIVE 5, SIX 6, and any other value 5. During the in-game tutorial the
    /// result is always 2, so EXPERT in the tutorial returns 2, not 3.
    /// </summary>
    public int GetChannelImgIdx()
    {
        int ret = 1;
        switch (this.m_eTypeChannel)
        {
            case MB_TYPE_CHANNEL.PRACTICE:
            {
                ret = 1;
                break;
            }
            case MB_TYPE_CHANNEL.BEGINNER:
            {
                ret = 2;
                break;
            }
            case MB_TYPE_CHANNEL.NORMAL:
            {
                ret = 1;
                break;
            }
            case MB_TYPE_CHANNEL.EXPERT:
            {
                ret = 3;
                break;
            }
            case MB_TYPE_CHANNEL.FOUR:
            {
                ret = 4;
                break;
            }
            case MB_TYPE_CHANNEL.FIVE:
            {
                ret = 5;
                break;
            }
            case MB_TYPE_CHANNEL.SIX:
            {
                ret = 6;
                break;
            }
            case MB_TYPE_CHANNEL.SEVEN:
            {
                ret = 1;
                break;
            }
            default:
            {
                ret = 5;
                break;
            }
        }
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            ret = 2;
        }
        return ret;
    }

    /// <summary>
    /// After clearing, GetOpenGameMoneyChannel reads CLOSE for every index on the normal side and
    /// GetTopOpenChannel returns 0.
    /// </summary>
    public void ResetOpenChannel()
    {
        this.m_dicOpenChannel.Clear();
    }

    public void ResetOpenChannel_Speed()
    {
        this.m_dicOpenChannel_Speed.Clear();
    }

    /// <summary>
    /// Returns the key of the last entry the enumerator visits whose key is nonzero, below the
    /// dictionary's entry count, and whose value is 1; this is not necessarily the largest such
    /// key. Example: with {1:1, 2:1, 3:0} the count is 3, so keys 1 and 2 pass and key 3 fails on
    /// its value; the result is 2 if 2 is visited after 1. An empty map, or one with no passing
    /// entry, gives 0.
    /// </summary>
    public int GetTopOpenChannel()
    {
        int nTopIdx = 0;
        using (Dictionary<int, int>.Enumerator enumerator = this.m_dicOpenChannel.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, int> data = enumerator.Current;
                if (data.Key != 0 && data.Key < this.m_dicOpenChannel.Count && data.Value == 1)
                {
                    nTopIdx = data.Key;
                }
            }
        }
        return nTopIdx;
    }

    /// <summary>
    /// Same scan as GetTopOpenChannel, but over the speed-mode dictionary and its own count.
    /// </summary>
    public int GetTopOpenChannel_Speed()
    {
        int nTopIdx = 0;
        using (Dictionary<int, int>.Enumerator enumerator = this.m_dicOpenChannel_Speed.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, int> data = enumerator.Current;
                if (data.Key != 0 && data.Key < this.m_dicOpenChannel_Speed.Count && data.Value == 1)
                {
                    nTopIdx = data.Key;
                }
            }
        }
        return nTopIdx;
    }

    /// <summary>
    /// Inserts or overwrites, so calling again for the same index keeps only the last nOpen passed.
    /// </summary>
    public void AddOpenGameMoneyChannel(int channelIdx, int nOpen)
    {
        if (this.m_dicOpenChannel.ContainsKey(channelIdx))
        {
            this.m_dicOpenChannel[channelIdx] = nOpen;
        }
        else
        {
            this.m_dicOpenChannel.Add(channelIdx, nOpen);
        }
    }

    /// <summary>
    /// Speed-mode counterpart of AddOpenGameMoneyChannel, with the same overwrite rule for repeated
    /// indices.
    /// </summary>
    public void AddOpenGameMoneyChannel_Speed(int channelIdx, int nOpen)
    {
        if (this.m_dicOpenChannel_Speed.ContainsKey(channelIdx))
        {
            this.m_dicOpenChannel_Speed[channelIdx] = nOpen;
        }
        else
        {
            this.m_dicOpenChannel_Speed.Add(channelIdx, nOpen);
        }
    }

    /// <summary>
    /// Channels never added read as CLOSE (2). IsSpeed picks which dictionary is consulted.
    /// </summary>
    public int GetOpenGameMoneyChannel(int channelIdx)
    {
        int nOpen = (int)MB_TYPE_GAME_MONEY_CHANNEL.CLOSE;
        if (MBGlobal.Instance().IsSpeed)
        {
            if (this.m_dicOpenChannel_Speed.ContainsKey(channelIdx))
            {
                nOpen = this.m_dicOpenChannel_Speed[channelIdx];
            }
        }
        else if (this.m_dicOpenChannel.ContainsKey(channelIdx))
        {
            nOpen = this.m_dicOpenChannel[channelIdx];
        }
        return nOpen;
    }

    /// <summary>
    /// Same lookup as the overload above, but the caller chooses the dictionary through bSpeed
    /// instead of reading MBGlobal.IsSpeed. Unknown indices still read as CLOSE.
    /// </summary>
    public int GetOpenGameMoneyChannel(int channelIdx, bool bSpeed)
    {
        int nOpen = (int)MB_TYPE_GAME_MONEY_CHANNEL.CLOSE;
        if (bSpeed)
        {
            if (this.m_dicOpenChannel_Speed.ContainsKey(channelIdx))
            {
                nOpen = this.m_dicOpenChannel_Speed[channelIdx];
            }
        }
        else if (this.m_dicOpenChannel.ContainsKey(channelIdx))
        {
            nOpen = this.m_dicOpenChannel[channelIdx];
        }
        return nOpen;
    }

    /// <summary>
    /// Returns -1 whatever the channel dictionaries hold.
    /// </summary>
    public int GetOpenChannelNum()
    {
        int result = -1;
        return result;
    }

    public int OpenChannelLevel
    {
        get
        {
            return this.m_nOpenChannelLv;
        }
        set
        {
            this.m_nOpenChannelLv = value;
        }
    }

    public void SetRefreshUserInfoOff()
    {
        this.m_bRefreshUserInfoOff = true;
    }

    public int GetCurTurn()
    {
        return this.m_nCurTurn;
    }

    /// <summary>
    /// Setting true stamps m_fStartBuildTime with Time.realtimeSinceStartup, and each further true
    /// assignment restamps it. Setting false leaves the stamp as it was. The reset methods write
    /// m_bCreateBuilding directly, which bypasses this setter.
    /// </summary>
    public bool IsCreateBuilding
    {
        get
        {
            return this.m_bCreateBuilding;
        }
        set
        {
            this.m_bCreateBuilding = value;
            if (this.m_bCreateBuilding)
            {
                this.m_fStartBuildTime = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Creates the instance on the first call and returns that same object on every later call.
    /// </summary>
    public static MBGamePlayManager Instance()
    {
        if (MBGamePlayManager._instance == null)
        {
            MBGamePlayManager._instance = new MBGamePlayManager();
        }
        return MBGamePlayManager._instance;
    }

    public bool IsRouletteCardPool()
    {
        return !(this.m_poolRouletteCard == null);
    }

    /// <summary>
    /// Builds the pool lazily. It loads a roulette card prefab under the game scene's card root,
    /// deactivates that template so it stays hidden, and wraps it in a pool parented to the same
    /// root. With no game scene yet, it returns whatever m_poolRouletteCard holds, which is null
    /// before the first build, and tries again on the next call.
    /// </summary>
    public MBGameObjectPool GetRouletteCardPool()
    {
        if (this.m_poolRouletteCard == null && MBGamePlayManager.Instance().m_SceneGame != null)
        {
            GameObject item = MBUtil.LoadCardPrefab<MBRouletteFrame>(MBGamePlayManager.Instance().m_SceneGame.m_objGameCard,true,0,0);
            item.SetActive(false);
            this.m_poolRouletteCard = new MBGameObjectPool(item, 0, null, MBGamePlayManager.Instance().m_SceneGame.m_objGameCard);
        }
        return this.m_poolRouletteCard;
    }

    /// <summary>
    /// Releases the pool and drops the reference, so the next GetRouletteCardPool call builds a
    /// fresh one.
    /// </summary>
    public void InitRouletteCardPool()
    {
        if (this.m_poolRouletteCard != null)
        {
            this.m_poolRouletteCard.Release();
        }
        this.m_poolRouletteCard = null;
    }

    public MBGameUIDice GetObjectDice()
    {
        return this.obj_Dice;
    }

    public void SetObjectDice(MBGameUIDice obj_Scr)
    {
        this.obj_Dice = obj_Scr;
    }

    public MBCameraGame GetObjCameraGame()
    {
        return this.obj_CameraGame;
    }

    public void SetObjCameraGame(MBCameraGame obj_Src)
    {
        this.obj_CameraGame = obj_Src;
    }

    public void SetPlayType(MB_TYPE_PLAY eType)
    {
        this.m_eTypePlay = eType;
    }

    /// <summary>
    /// Indices outside n_Dice return 0 instead of throwing, the same value as an unrolled die.
    /// </summary>
    public int GetDice(int n_srcIdx)
    {
        if (n_srcIdx < 0 || n_srcIdx >= this.n_Dice.Length)
        {
            return 0;
        }
        return this.n_Dice[n_srcIdx];
    }

    /// <summary>
    /// Reads slots 0 and 1 without a bounds check, so n_Dice must hold two entries, as the reset
    /// methods allocate. Example: dice 3 and 4 give 7.
    /// </summary>
    public int GetDiceTotal()
    {
        return this.n_Dice[0] + this.n_Dice[1];
    }

    /// <summary>
    /// Both dice must be nonzero, so the reset state [0,0] is not a double, while [3,3] is.
    /// </summary>
    public bool IsDouble()
    {
        return this.n_Dice[0] != 0 && this.n_Dice[1] != 0 && this.n_Dice[0] == this.n_Dice[1];
    }

    /// <summary>
    /// Drops every queued network action and the action in progress, so nothing from the previous
    /// game gets replayed.
    /// </summary>
    private void InitGameNetworkActionList()
    {
        this.m_ActionListNetwork.ClearAction();
        this.m_CurAction = null;
    }

    /// <summary>
    /// Full teardown before a new game. It resets this manager's lists, pools and dice, calls the
    /// chessman, land and popup managers to reset their own state, and returns the game state to
    /// NULL. Unlike InitGameData, it leaves ForceDiceUi, ClickedGoldKey, ClickedGoldKeyPossible,
    /// bMissionSalay, m_bDisableBank and m_bTravelSelect untouched.
    /// </summary>
    public void InitGamePlayManger()
    {
        this.e_GameState = MB_GAME_STATE.NULL;
        this.InitLandOpendList();
        this.InitRouletteCardPool();
        MBChessManManager.Instance().InitRoomInfo();
        MBChessManManager.Instance().InitTurnFinished();
        MBChessManManager.Instance().ReleaseAll();
        MBLandManager.Instance().InitLandList();
        MBLandManager.Instance().InitLandDataList();
        MBPopupManager.Instance().InitPopupManager();
        this.InitGameNetworkActionList();
        this.OtherMakeBuilding = false;
        // Allocates a fresh two-slot array, which GetDiceTotal and IsDouble need because they
        // index slots 0 and 1 directly.
        this.n_Dice = new int[2];
        this.n_Dice[0] = 0;
        this.n_Dice[1] = 0;
        this.ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
        this.m_blnGameStarted = false;
        this.m_bBankPopupSkip = false;
        this.m_listHandDeckCard.Clear();
        // The list is created on first use and cleared afterwards, so later resets keep the same
        // list object.
        if (this.m_listMissionInfoData == null)
        {
            this.m_listMissionInfoData = new List<MissionLandInfo>();
        }
        else
        {
            this.m_listMissionInfoData.Clear();
        }
        this.m_bMissionInit = true;
        this.m_bMissionChangeMode = false;
        this.m_bMissionDirectLogin = false;
        this.bTransferActionFinished = false;
        if (this.m_listMissionKey == null)
        {
            this.m_listMissionKey = new List<int>();
        }
        else
        {
            this.m_listMissionKey.Clear();
        }
        this.IsGamePlayReady = false;
        this.bHaveSlot = false;
        this.bActioning = false;
        // Resets the order controller and drops the reference, so the next game must assign a new
        // one.
        if (MBGamePlayManager.Instance().m_orderControl != null)
        {
            MBGamePlayManager.Instance().m_orderControl.InitActionControler();
            MBGamePlayManager.Instance().m_orderControl = null;
        }
        // Angeldata is allocated once and then re-initialized on every reset.
        if (this.m_angelData == null)
        {
            this.m_angelData = new MBGamePlayManager.Angeldata();
        }
        this.m_angelData.init();
        this.IsFirstAirPlan = false;
        this.IsFirstSelectDice = false;
        this.m_nSpeedCurCnt = 0;
        this.m_nSpeedTotalCnt = 0;
        Debug.Log("### m_bExitGameScene(0): false");
        m_bExitGameScene = false;
        this.IsMissionPlaying = false;
        this.m_bLastPang = false;
        this.m_conMissionOrder = MB_CHESSMAN.NULL;
        this.IsMissionCon = false;
    }

    /// <summary>
    /// In the in-game tutorial, the turn counts as local whenever the current chessman is ORDER_0.
    /// Otherwise, including the tutorial with another order, it is local only if a local user
    /// exists, has user type LOCAL, and its order equals e_ChessManCurrent; a missing local user
    /// gives false.
    /// </summary>
    public bool IsMyTurn()
    {
        bool result = false;
        if (MBTutorialManager.Instance().IsIngameTutorial && this.GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
        {
            result = true;
        }
        else
        {
            if (MBChessManManager.Instance().GetLocalUser() == null)
            {
                result = false;
            }
            else if (MBChessManManager.Instance().GetLocalUser().e_UserType != MB_USER_TYPE.LOCAL)
            {
                result = false;
            }
            else if (MBChessManManager.Instance().e_LocalUserOrder == MBGamePlayManager.Instance().e_ChessManCurrent)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Logs the action with extra lines for TURN_FINISHED and TURN_START when the action has a
    /// chessman, then appends it to the network queue. With no chessman, only the action type is
    /// logged, but the action is still queued.
    /// </summary>
    public void AddGameNetworkPacket(MBAction action)
    {
        MBChessMan curChessMan = action.GetCurrentChessMan();
        if (curChessMan != null)
        {
			Debug.Log(MBDebug.TEXT_COLOR.BRIGET_BLUE, string.Concat(new object[]
			{
			"+++++++ Add GameNetwork Packet : ",
			action.e_Type,
			" :: ",
			curChessMan.str_Name,
			" :: ",
			curChessMan.e_UserType, " :: ", curChessMan
			}));
        }
        else
        {
            Debug.Log(MBDebug.TEXT_COLOR.BRIGET_BLUE, "+++++++ Add GameNetwork Packet : " + action.e_Type);
        }
        
        if ((curChessMan != null) && (action.e_Type == MB_GAME_ACTION.TURN_FINISHED))
        {
			Debug.Log(MBDebug.TEXT_COLOR.BRIGET_BLUE, string.Concat(new object[]
			{
				"-- TURN_FINISHED  : ",
				curChessMan.str_Name,
				" :: ",
				curChessMan.e_Order,
				" :: ",
				curChessMan
			}));
		}
        else if ((curChessMan != null) && (action.e_Type == MB_GAME_ACTION.TURN_START))
        {
			Debug.Log(MBDebug.TEXT_COLOR.BRIGET_BLUE, string.Concat(new object[]
			{
				"-- TURN_START : ",
				curChessMan.str_Name,
				" :: ",
				curChessMan.e_Order,
				" :: ",
				curChessMan
			}));
		}
        this.m_ActionListNetwork.AddAction(action, false);
    }

    /// <summary>
    /// Per-round reset that keeps the current lists and UI. It clears the turn, dice, price-rise,
    /// monopoly, building and room-ban values, then repositions every chessman, reloads its dice
    /// and restores its gold-key skills. It needs m_SceneGame set and n_Dice already allocated with
    /// two slots, because it does not reallocate it.
    /// </summary>
    public void InitReGamePlayData()
    {
        this.m_lWaitPacketTime = -100L;
        this.e_ChessManCurrent = MB_CHESSMAN.NULL;
        this.n_Dice[0] = 0;
        this.n_Dice[1] = 0;
        this.d_PriceRiseMultipleValue = 0.0;
        this.m_eMonopolyUser = MB_CHESSMAN.NULL;
        this.m_bCreateBuilding = false;
        this.m_SceneGame.SetAutoStateButton(false);
        this.m_bRoomBan = false;
        for (int i = 0; i < this.n_ChessManNumber; i++)
        {
            MBChessMan curChessMan = MBChessManManager.Instance().GetChessManByIndex(i);
            if (curChessMan != null)
            {
                // Chessmen sharing a land fan out by 0.05 times their index along the land's
                // overlap direction. Depth is the base land z minus POS_GAP_Z_CHARACTER times (3
                // minus the order value). Example: index 2 on a land at (10,5) with direction
                // (1,0) gets x = 10 + 0.05*2*1 = 10.1 and y = 5.
                float overlapGap = 0.05f;
                MBLand curLand = curChessMan.GetCurrentLand();
                Vector3 vPos = curLand.transform.localPosition;
                int currentFromStart = i;
                Vector2 v_drct = curLand.GetChessManOverLapDirection();
                curChessMan.transform.localPosition = new Vector3(vPos.x + overlapGap * currentFromStart * v_drct.x, vPos.y + overlapGap * currentFromStart * v_drct.y, MBLandManager.Instance().GetLandPosZ(0) - MBConst.POS_GAP_Z_CHARACTER * (3 - (int)curChessMan.e_Order));
                curChessMan.obj_Shadow.transform.localPosition = new Vector3(0f, 0f, 0f);
                // Dice come from the room-info entry at the same list index as the chessman, while
                // the gold-key loop below matches room info by eOrder instead.
                curChessMan.LoadDice(MBChessManManager.Instance().l_ChessManRoomInfo[i].nDiceIndex, MBChessManManager.Instance().l_ChessManRoomInfo[i].byDiceLevel);
                for (int j = 0; j < MBChessManManager.Instance().l_ChessManRoomInfo.Count; j++)
                {
                    MBChessManRoomInfo roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[j];
                    // Scans every room-info entry for the one whose eOrder matches this chessman.
                    // Key 4 sets PRISONEXIT with reserve icon 101, key 27 sets TRANSFERFREE and
                    // bFreePassTransfer with 103, and key 25 sets DOUBLEDICE and bDoubleDiceNum
                    // with 102. Any other key value is skipped.
                    if (roomInfo.l_goldKeyIdx != null && roomInfo.l_goldKeyIdx.Count > 0 && roomInfo.eOrder == curChessMan.e_Order)
                    {
                        for (int k = 0; k < roomInfo.l_goldKeyIdx.Count; k++)
                        {
                            int num = roomInfo.l_goldKeyIdx[k];
                            if (num == 4)
                            {
                                curChessMan.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.PRISONEXIT] = true;
                                curChessMan.obj_UserInfo.SetPrisonExitReserve(true, 101, false);
                            }
                            else if (num == 27)
                            {
                                curChessMan.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.TRANSFERFREE] = true;
                                curChessMan.bFreePassTransfer = true;
                                curChessMan.obj_UserInfo.SetPrisonExitReserve(true, 103, false);
                            }
                            else if (num == 25)
                            {
                                curChessMan.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE] = true;
                                curChessMan.bDoubleDiceNum = true;
                                curChessMan.obj_UserInfo.SetPrisonExitReserve(true, 102, false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-game flag reset called from InitGamePlayData. It mirrors most of InitGamePlayManger's
    /// list and flag resets. It also clears the gold-key click flags, mission salary, bank, travel
    /// selection and ForceDiceUi, and reallocates n_Dice.
    /// </summary>
    private void InitGameData()
    {
        this.ClickedGoldKey = false;
        MBGamePlayManager.Instance().ClickedGoldKeyPossible = false;
        this.bMissionSalay = false;
        this.m_bDisableBank = false;
        this.m_bTravelSelect = false;
        this.n_Dice = new int[2];
        this.n_Dice[0] = 0;
        this.n_Dice[1] = 0;
        this.m_blnGameStarted = false;
        this.m_bBankPopupSkip = false;
        this.m_listHandDeckCard.Clear();
        if (this.m_listMissionInfoData == null)
        {
            this.m_listMissionInfoData = new List<MissionLandInfo>();
        }
        else
        {
            this.m_listMissionInfoData.Clear();
        }
        this.m_bMissionInit = true;
        this.m_bMissionChangeMode = false;
        this.m_bMissionDirectLogin = false;
        this.bTransferActionFinished = false;
        if (this.m_listMissionKey == null)
        {
            this.m_listMissionKey = new List<int>();
        }
        else
        {
            this.m_listMissionKey.Clear();
        }
        this.IsGamePlayReady = false;
        this.bHaveSlot = false;
        this.bActioning = false;
        if (MBGamePlayManager.Instance().m_orderControl != null)
        {
            MBGamePlayManager.Instance().m_orderControl.InitActionControler();
            MBGamePlayManager.Instance().m_orderControl = null;
        }
        if (this.m_angelData == null)
        {
            this.m_angelData = new MBGamePlayManager.Angeldata();
        }
        this.m_angelData.init();
        this.IsFirstAirPlan = false;
        this.IsFirstSelectDice = false;
        this.m_nSpeedCurCnt = 0;
        this.m_nSpeedTotalCnt = 0;
        Debug.Log("### m_bExitGameScene(1): false");
        m_bExitGameScene = false;
        this.IsMissionPlaying = false;
        this.m_bLastPang = false;
        this.m_conMissionOrder = MB_CHESSMAN.NULL;
        this.IsMissionCon = false;
        this.ForceDiceUi = false;
    }

    /// <summary>
    /// Prepares a new game's play data in this order. First the land-item list, skill info and
    /// InitGameData are reset, followed by the per-round values. The land info and chessman play
    /// data are then rebuilt, and the cards, background and emoticons set up. Each chessman's
    /// user-info UI is reset and the chessman disabled before CreateUserInfo runs. Placement and
    /// gold-key restore come last, after CreateUserInfo.
    /// </summary>
    public void InitGamePlayData()
    {
        if (this.m_listLanditemActiveInfo == null)
        {
            this.m_listLanditemActiveInfo = new List<FMLanditemActiveInfo>();
        }
        else
        {
            this.m_listLanditemActiveInfo.Clear();
        }
        this.OtherMakeBuilding = false;
        FMSKillInfoData.Instance().InitMySKillActiveInfo();
        this.m_nMainSKillIdx = 0;
        this.IsStartPosSound = false;
        this.InitGameData();
        // n_Dice was just reallocated inside InitGameData, so these writes zero the new array.
        this.m_lWaitPacketTime = -100L;
        this.e_ChessManCurrent = MB_CHESSMAN.NULL;
        this.n_Dice[0] = 0;
        this.n_Dice[1] = 0;
        this.d_PriceRiseMultipleValue = 0.0;
        this.m_eMonopolyUser = MB_CHESSMAN.NULL;
        this.m_bCreateBuilding = false;
        this.m_SceneGame.SetAutoStateButton(false);
        this.m_bRoomBan = false;
        MBLandManager.Instance().InitLandListInfo();
        MBChessManManager.Instance().SetPlayData();
        this.InitCardObject();
        this.m_SceneGame.SetBackGround();
        this.m_SceneGame.EmoticonSet();
        // Outside the in-game tutorial, the event tutorial data is loaded and the tutorial object
        // kept hidden; during the tutorial, the object is shown instead.
        if (this.m_objTutorialManager != null)
        {
            if (!MBTutorialManager.Instance().IsIngameTutorial)
            {
                this.m_objTutorialManager.LoadEventTutorialData();
                this.m_objTutorialManager.gameObject.SetActive(false);
            }
            else
            {
                this.m_objTutorialManager.gameObject.SetActive(true);
            }
        }
        for (int j = 0; j < this.n_ChessManNumber; j++)
        {
            MBChessMan chessMan = MBChessManManager.Instance().GetChessManByIndex(j);
            if (chessMan != null)
            {
                chessMan.InitUserInfoUI();
                chessMan.Enable(false);
            }
        }
        MBGameUserInfoManager.Instance().CreateUserInfo();
        for (int i = 0; i < this.n_ChessManNumber; i++)
        {
            MBChessMan curChessMan = MBChessManManager.Instance().GetChessManByIndex(i);
            if (curChessMan != null)
            {
                float overlapGap = 0.05f;
                MBLand curLand = curChessMan.GetCurrentLand();
                Vector3 vPos = curLand.transform.localPosition;
                int currentFromStart = i;
                Vector2 v_drct = curLand.GetChessManOverLapDirection();
                curChessMan.transform.localPosition = new Vector3(vPos.x + overlapGap * currentFromStart * v_drct.x, vPos.y + overlapGap * currentFromStart * v_drct.y, MBLandManager.Instance().GetLandPosZ(0) - MBConst.POS_GAP_Z_CHARACTER * (3 - (int)curChessMan.e_Order));
                curChessMan.obj_Shadow.transform.localPosition = new Vector3(0f, 0f, 0f);
                curChessMan.LoadDice(MBChessManManager.Instance().l_ChessManRoomInfo[i].nDiceIndex, MBChessManManager.Instance().l_ChessManRoomInfo[i].byDiceLevel);
                for (int l = 0; l < MBChessManManager.Instance().l_ChessManRoomInfo.Count; l++)
                {
                    MBChessManRoomInfo roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[l];
                    if (roomInfo.l_goldKeyIdx != null && roomInfo.l_goldKeyIdx.Count > 0 && roomInfo.eOrder == curChessMan.e_Order)
                    {
                        for (int m = 0; m < roomInfo.l_goldKeyIdx.Count; m++)
                        {
                            int num = roomInfo.l_goldKeyIdx[m];
                            if (num == 4)
                            {
                                curChessMan.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.PRISONEXIT] = true;
                                curChessMan.obj_UserInfo.SetPrisonExitReserve(true, 101, false);
                            }
                            else if (num == 27)
                            {
                                curChessMan.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.TRANSFERFREE] = true;
                                curChessMan.bFreePassTransfer = true;
                                curChessMan.obj_UserInfo.SetPrisonExitReserve(true, 103, false);
                            }
                            else if (num == 25)
                            {
                                curChessMan.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE] = true;
                                curChessMan.bDoubleDiceNum = true;
                                curChessMan.obj_UserInfo.SetPrisonExitReserve(true, 102, false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Coroutine, so it must be run through StartCoroutine. It requests user info for one chessman
    /// at a time, by order, and waits frame by frame until that chessman has a using-character set
    /// and at least one landmark counted before moving to the next. There is no timeout: the wait
    /// ends only when both conditions hold.
    /// </summary>
    public IEnumerator SendUserInfo()
    {
        int i = 0;
        while (i < this.n_ChessManNumber)
        {
            MBChessMan curChessMan = MBChessManManager.Instance().GetChessManByIndex(i);
            if (curChessMan != null)
            {
                MBNetworkTCP.SendUserInfo(curChessMan.e_Order);
                while (curChessMan.obj_UserInfo.m_usingCharacter == null || curChessMan.m_nLandMarkTotalCnt < 1)
                {
                    yield return null;
                }
            }
            i++;
        }
        yield break;
    }

    public MBChessMan GetCurrentChessMan()
    {
        return MBChessManManager.Instance().GetChessManByOrder(this.e_ChessManCurrent);
    }

    public MB_CHESSMAN GetMultyLandChessman()
    {
        return this.e_LandChessManCurrent;
    }

    public void SetMultyLandChessman(MB_CHESSMAN _curChessman)
    {
        this.e_LandChessManCurrent = _curChessman;
    }

    /// <summary>
    /// Does nothing when there is no current chessman; otherwise it has the current chessman's land
    /// recompute its character start positions.
    /// </summary>
    public void SetLandChessManSortPos()
    {
        MBChessMan curChessMan = this.GetCurrentChessMan();
        if (curChessMan == null)
        {
            return;
        }
        curChessMan.GetCurrentLand().UpdateStartCharacterPos();
    }

    /// <summary>
    /// Clears bActioning before finishing the current action with stopType and an empty string. If
    /// no action is current, only the flag changes.
    /// </summary>
    public void CurActionFinished(MB_GAME_ACTION stopType = MB_GAME_ACTION.NONE)
    {
        this.bActioning = false;
        if (MBGamePlayManager.Instance().m_CurAction != null)
        {
            MBGamePlayManager.Instance().m_CurAction.ActionFinished(stopType, string.Empty);
        }
    }

    /// <summary>
    /// curChessMan must not be null, since its user type is read first. DEVICE_AI chessmen finish
    /// after a random delay: 1.5 to 3 seconds for the Speed type, 0 to 1 second otherwise. Every
    /// other user type finishes at once, and the computed delay goes unused.
    /// </summary>
    public void SetAiDelayTimeAction(MBChessMan curChessMan, MB_GAME_ACTION stopType = MB_GAME_ACTION.NONE, MBGamePlayManager.FM_AiDelayType eDelayType = MBGamePlayManager.FM_AiDelayType.Default)
    {
        bool bAiChannel = (curChessMan.e_UserType == MB_USER_TYPE.DEVICE_AI) ? true : false;
        float delayTime = 1f;
        if (eDelayType == MBGamePlayManager.FM_AiDelayType.Speed)
        {
            delayTime = UnityEngine.Random.Range(1.5f, 3f);
        }
        else
        {
            delayTime = UnityEngine.Random.Range(0f, 1f);
        }
        if (bAiChannel)
        {
            // The lambda looks up m_CurAction when the delay ends, not when it is scheduled, so it
            // finishes whatever action is current at that moment.
            MBGlobal.Instance().DelayFunc(delayTime, delegate()
            {
                this.bActioning = false;
                if (MBGamePlayManager.Instance().m_CurAction != null)
                {
                    MBGamePlayManager.Instance().m_CurAction.ActionFinished(stopType, string.Empty);
                }
            });
        }
        else
        {
            this.bActioning = false;
            if (MBGamePlayManager.Instance().m_CurAction != null)
            {
                MBGamePlayManager.Instance().m_CurAction.ActionFinished(stopType, string.Empty);
            }
        }
    }

    /// <summary>
    /// True when the current chessman stands on a TRAVEL or PRISON land; false when there is no
    /// current chessman or the land is of any other type.
    /// </summary>
    private bool IsForcePassTurn()
    {
        MBChessMan curChessman = this.GetCurrentChessMan();
        if (curChessman == null)
        {
            return false;
        }
        if (MBLandManager.Instance().GetLandById(curChessman.n_LandId).obj_LandData.e_Type == MB_LAND_TYPE.TRAVEL)
        {
            return true;
        }
        if (MBLandManager.Instance().GetLandById(curChessman.n_LandId).obj_LandData.e_Type == MB_LAND_TYPE.PRISON)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Board size 7 gives 1, 8 gives 0.875, 9 gives 0.8125, and any other size falls back to 1.
    /// </summary>
    public float GetBoardResizedScale()
    {
        switch (MBConst.BOARD_SIZE)
        {
            case 7:
                return 1f;
            case 8:
                return 0.875f;
            case 9:
                return 0.8125f;
        }
        return 1f;
    }

    /// <summary>
    /// Leaves the UI untouched unless it is the local player's turn. Otherwise it hides the 3D
    /// dice, stops the dice UI animation, enables the dice button, hides the emoticon balloon and
    /// starts the dice turn gauge.
    /// </summary>
    public void StartDiceFlowV2(MBChessMan curChessman)
    {
        if (!this.IsMyTurn())
        {
            return;
        }
        this.Hide3DDice();
        this.obj_Dice.PlayDiceUIAni(false);
        this.obj_GameDiceButton.Enable(true, false);
        this.m_SceneGame.EmoticonBalloon = false;
        this.m_SceneGame.HideAutoOffButton(false);
        curChessman.obj_UserInfo.SetTurnGaugeStart(true, MBConst.DICE_ROLL_SELECT_TIME, FM_GAUGE_TYPE.DICE);
    }

    /// <summary>
    /// For a local player outside the first air-plane step, the dice button is enabled on ordinary
    /// lands. On PRISON or TRAVEL lands it is disabled unless ForceDiceUi is set, and that flag is
    /// cleared once used. Example: a local player in prison with GetPrisonDiceNum() at 0 sets
    /// ForceDiceUi, gets the button enabled, and the flag returns to false. During the first
    /// air-plane step the button is left as it was; for non-local players it is disabled.
    /// </summary>
    public void StartDiceFlow()
    {
        MBChessMan curChessMan = this.GetCurrentChessMan();
        this.Hide3DDice();
        this.obj_Dice.PlayDiceUIAni(false);
        if (curChessMan.e_UserType == MB_USER_TYPE.LOCAL)
        {
            if (!MBGamePlayManager.Instance().IsFirstAirPlan)
            {
                MBLand curLand = curChessMan.GetCurrentLand();
                if (curLand != null && (curLand.obj_LandData.e_Type == MB_LAND_TYPE.PRISON || curLand.obj_LandData.e_Type == MB_LAND_TYPE.TRAVEL))
                {
                    if (curLand.obj_LandData.e_Type == MB_LAND_TYPE.PRISON && curChessMan.GetPrisonDiceNum() <= 0)
                    {
                        this.ForceDiceUi = true;
                    }
                    if (this.ForceDiceUi)
                    {
                        this.obj_GameDiceButton.Enable(true, false);
                        this.ForceDiceUi = false;
                    }
                    else
                    {
                        this.obj_GameDiceButton.Enable(false, false);
                    }
                }
                else
                {
                    this.obj_GameDiceButton.Enable(true, false);
                }
                this.m_SceneGame.EmoticonBalloon = false;
            }
            this.m_SceneGame.HideAutoOffButton(false);
        }
        else
        {
            this.obj_GameDiceButton.Enable(false, false);
        }
        // The in-game tutorial skips the turn gauge entirely.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            return;
        }
        this.GetCurrentChessMan().obj_UserInfo.SetTurnGaugeStart(true, MBConst.DICE_ROLL_SELECT_TIME, FM_GAUGE_TYPE.DICE);
    }

    /// <summary>
    /// Prepares the board for play. It clears the bankrupt-exit flag, hides the exit button and
    /// destination marker, and enables the game camera. It then resets the building pool if one
    /// exists and reactivates every land and chessman object.
    /// </summary>
    private void InitGameBoard()
    {
        this.m_bBankruptExit = false;
        MBGamePlayManager.Instance().m_SceneGame.SetExitBtn(false);
        this.EnableLandDest(false);
        this.GetObjCameraGame().Enable(true);
        MBGameObjectPool pool = MBLandManager.Instance().GetBuildingPool();
        if (pool != null)
        {
            Debug.LogRed("### InitGame Pool Init.");
            pool.Init();
        }
        for (int j = 0; j < MBLandManager.Instance().l_Land.Count; j++)
        {
            MBLand curLand = MBLandManager.Instance().l_Land[j];
            if (curLand != null)
            {
                curLand.gameObject.SetActive(true);
            }
        }
        for (int i = 0; i < MBChessManManager.Instance().GetChessManList().Count; i++)
        {
            MBChessMan curChess = MBChessManManager.Instance().GetChessManList()[i];
            if (curChess != null)
            {
                curChess.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// -1 marks that no opened land is being shown. The list is created once and cleared on later
    /// calls.
    /// </summary>
    public void InitLandOpendList()
    {
        this.n_ShowOpenLandNumber = -1;
        if (this.l_LandOpened == null)
        {
            this.l_LandOpened = new List<MBLand>();
        }
        this.l_LandOpened.Clear();
    }

    /// <summary>
    /// Reallocates the array to nKeyNum entries on every call and puts each entry in its base
    /// state.
    /// </summary>
    public void InitMissionKeyList(int nKeyNum)
    {
        this.m_missionkeyStructArr = new MBGamePlayManager.MissionKeyStruct[nKeyNum];
        for (int j = 0; j < this.m_missionkeyStructArr.Length; j++)
        {
            this.m_missionkeyStructArr[j].SetBase();
        }
    }

    /// <summary>
    /// Allocates only when the array is null, so later calls keep the first length and ignore
    /// nKeyNum, and only reset the existing entries to their base state.
    /// </summary>
    public void InitSuperKeyList(int nKeyNum)
    {
        if (this.m_superkeyStructArr == null)
        {
            this.m_superkeyStructArr = new MBGamePlayManager.SuperKeyStruct[nKeyNum];
        }
        for (int i = 0; i < this.m_superkeyStructArr.Length; i++)
        {
            this.m_superkeyStructArr[i].SetBase();
        }
    }

    /// <summary>
    /// Like InitMissionKeyList, this reallocates to nKeyNum entries on every call before resetting
    /// each one.
    /// </summary>
    public void InitSpMissionKeyList(int nKeyNum)
    {
        this.m_SPMissionArr = new MBGamePlayManager.SPMissionKey[nKeyNum];
        for (int j = 0; j < this.m_SPMissionArr.Length; j++)
        {
            this.m_SPMissionArr[j].SetBase();
        }
    }

    /// <summary>
    /// Null lands are ignored. The land's name timer is set to a small positive value before it is
    /// added, and duplicates are not checked, so the same land can appear twice.
    /// </summary>
    public void AddLandOpenedList(MBLand obj_Land)
    {
        if (obj_Land != null)
        {
            obj_Land.f_objNameTimer = 0.0001f;
            this.l_LandOpened.Add(obj_Land);
        }
    }

    /// <summary>
    /// Moves the destination arrow and picks its sprite: "arrow_me_", then the team colour name in
    /// TEAM play or the user colour name by nUserInfoIndex otherwise, then "_fever" or "_new".
    /// Example: outside team play, with colour name C and no fever arrow, the sprite becomes
    /// "arrow_me_C_new". The fever flag on the dice button is consumed here.
    /// </summary>
    public void SetCheckBlue(Vector3 vPos)
    {
        this.m_SceneGame.m_objCheckBlue.transform.localPosition = vPos;
        string strExt = "arrow_me_";
        if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM )
            strExt += MBUtil.GetUserTeamColorName(this.GetCurrentChessMan().e_Team);
        else
            strExt += MBUtil.GetUserColorName(this.GetCurrentChessMan().nUserInfoIndex);
        if (this.obj_GameDiceButton != null && this.obj_GameDiceButton.bFeverArrow)
        {
            strExt += "_fever";
            this.obj_GameDiceButton.bFeverArrow = false;
        }
        else
        {
            strExt += "_new";
        }
        MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, this.m_SceneGame.m_objCheckBlue, true);
        UISprite content = this.m_SceneGame.m_objCheckBlue.transform.Find("arrow_me").GetComponent<UISprite>();
        if (content != null)
        {
            content.spriteName = strExt;
            content.MakePixelPerfect();
        }
        // An x and y of zero is treated as "no destination" and hides the marker; any other
        // position shows it.
        if (vPos.x == 0f && vPos.y == 0f)
        {
            MBGamePlayManager.Instance().EnableLandDest(false);
        }
        else
        {
            MBGamePlayManager.Instance().EnableLandDest(true);
        }
    }

    public void EnableLandDest(bool blnSrc)
    {
        this.m_SceneGame.m_objCheckBlue.SetActive(blnSrc);
    }

    /// <summary>
    /// Walks n_Amount usable lands forward for positive values or backward for negative ones,
    /// skipping ids that IsUseLand rejects. An amount of 0 returns the current land's id. Example:
    /// from 5 with amount 2 and land 6 unusable, the first step goes 6 then 7, the second reaches
    /// 8, and 8 is returned. At least one usable id must exist, or the skip loop never ends.
    /// </summary>
    public int GetLandIdFrom(int n_CurrentLandId, int n_Amount)
    {
        MBLand CurrentLand = MBLandManager.Instance().GetLandById(n_CurrentLandId);
        int nDest = CurrentLand.n_Id;
        if (n_Amount > 0)
        {
            while (n_Amount > 0)
            {
                n_Amount--;
                nDest++;
                // Going forward, the wrap to 0 is checked only inside this skip loop, after an
                // unusable id has been stepped past.
                while (!MBLandManager.Instance().IsUseLand(nDest))
                {
                    nDest++;
                    if (nDest > MBLandManager.Instance().GetLastId())
                    {
                        nDest = 0;
                    }
                }
            }
            return nDest;
        }
        // Going backward, dropping below 0 wraps to GetLastId() both on the main step and inside
        // the skip loop.
        while (n_Amount < 0)
        {
            n_Amount++;
            nDest--;
            if (nDest < 0)
            {
                nDest = MBLandManager.Instance().GetLastId();
            }
            while (!MBLandManager.Instance().IsUseLand(nDest))
            {
                nDest--;
                if (nDest < 0)
                {
                    nDest = MBLandManager.Instance().GetLastId();
                }
            }
        }
        return nDest;
    }

    /// <summary>
    /// A null chessman is ignored. If it holds a gold key, that key is removed from the shared
    /// MBGoldKey list. When blnBoardToNormal is set, the board blocks return to normal only on the
    /// local player's turn and only if the current chessman, which may differ from obj_ChessMan,
    /// still has a gold key. obj_ChessMan.obj_GoldKey itself is not cleared here.
    /// </summary>
    public void GoldKeyUse(MBChessMan obj_ChessMan, bool blnBoardToNormal = true)
    {
        if (obj_ChessMan == null)
        {
            return;
        }
        if (obj_ChessMan.obj_GoldKey != null)
        {
            MBGoldKey.l_GoldKey.Remove(obj_ChessMan.obj_GoldKey);
            if (blnBoardToNormal)
            {
                if (!MBGamePlayManager.Instance().IsMyTurn())
                {
                    return;
                }
                MBChessMan currentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
                MBGoldKey gk = currentChessMan.obj_GoldKey;
                if (gk == null)
                {
                    return;
                }
                MBLandManager.Instance().ChangeBlockToNormal();
            }
        }
    }
}
