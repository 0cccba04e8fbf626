/*
 * Runs the single-player in-game tutorial and builds its fixed data. TutoChangeGameState records
 * the new state, resets the shared timer f_StateTimer and runs that state's one-time entry work.
 * TutoUpdate runs each frame: it first fires any pending delayed action, then moves timed states
 * forward through ChangeGameState or SetNextTutorialIndex. Setup helpers fill in the tutorial's
 * room info, land events, card dictionary and slot reel entries before play. Nested types hold
 * data for results, slot reels, board key markers and angel help.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public partial class MBGamePlayManager
{
    /// <summary>
    /// Static, so the flag belongs to the type and keeps its value across manager instances and
    /// scene loads.
    /// </summary>
    public static bool m_bExitGameScene = false;

    // MOVING: the current chess man moves by its count.
    private void StartMoving(MB_GAME_ACTION startType)
    {
        // Does nothing to the chess man when there is no current one; the dice button is still
        // disabled.
        MBChessMan c = GetCurrentChessMan();
        if (c != null)
        {
            c.MoveToLandByNumber(c.m_nMoveCount, startType);
            // Zeroing the count after the move starts means a second entry into MOVING will not
            // replay the same steps.
            c.m_nMoveCount = 0;
        }
        if (obj_GameDiceButton != null)
        {
            obj_GameDiceButton.Enable(false, false);
        }
    }

    /// <summary>
    /// Entry handler for tutorial states. Only states that need setup do work here; per-frame
    /// progress for timed states happens in TutoUpdate.
    /// </summary>
    private void TutoChangeGameState(MB_GAME_STATE e_srcState, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        Debug.Log1("--------- TutoChangeGameState : " + e_srcState + " : TutorialIndex : " + m_tutoInfo.nTutorialIndex + " time : "+Time.realtimeSinceStartup);

        // The state is set and the timer cleared before the switch, so TutoUpdate timers such as
        // the 1-second SCENE_LOAD wait or the 2-second CARD_RESULT_FINISHED wait always count from
        // zero in the new state.
        e_GameState = e_srcState;
        f_StateTimer = 0;
        switch (e_srcState)
        {
            case MB_GAME_STATE.NULL:
                break;
            case MB_GAME_STATE.SCENE_LOAD:
                if (GetObjCameraGame() != null)
                {
                    GetObjCameraGame().Enable(false);
                }
                // This must run before the festival loop: SetTutorialLandInfo gives lands 22 and
                // 30 the FESTIVAL event type, so the loop then opens exactly those festivals.
                SetTutorialLandInfo();
                foreach (MBLand p in MBLandManager.Instance().l_Land)
                {
                    if (p.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
                    {
                        p.SetLandOpenFestival();
                    }
                }
                MBChessManManager.Instance().LoadInGameChessMan();
                break;
            case MB_GAME_STATE.READY:
                // Game data setup is passed to the global DelayFunc instead of being run inline
                // here.
                MBGlobal.Instance().DelayFunc(InitGameDatas(MB_GAME_STATE.READY, true));
                break;
            case MB_GAME_STATE.DICE_PRESSED:
                // The focus highlight is hidden only when a tutorial manager exists. The dice
                // button is turned off either way so it can't be pressed twice.
                if( null != m_objTutorialManager )
                {
                    m_objTutorialManager.m_obj_TargetFocus.SetActive(false);
                }
                
                obj_GameDiceButton.Enable(false, false);
                // DICE_ROLL is queued only on the local player's turn with a live chess man.
                // Otherwise the press changes nothing beyond hiding the UI.
                if (GetCurrentChessMan() != null && IsMyTurn())
                {
                    AddGameTutorialAction(MB_GAME_ACTION.DICE_ROLL);
                }
                break;
            case MB_GAME_STATE.GAME_START:
                EnableLandDest(false);
                e_ChessManCurrent = MB_CHESSMAN.NULL;
                break;
            case MB_GAME_STATE.SHOW_OPEN_LAND:
                break;
            case MB_GAME_STATE.SCENE_LOAD_FINISHED:
                // Waits one second after loading ends, then starts the tutorial script at step 0.
                MBGlobal.Instance().DelayFunc(1.0f, () =>
                {
                    SetNextTutorialIndex(0);
                });
                break;
            case MB_GAME_STATE.DICE:
                {
                    MBChessMan c = GetCurrentChessMan();
                    StartDiceFlow();
                    if (IsMyTurn())
                    {
                        // On the local turn the prison dice count is reset to -1 unless the piece
                        // stands on a TRAVEL land, or on a PRISON land with a count above 0. For
                        // example, on PRISON with 2 the count stays 2, and on a plain land it
                        // becomes -1. The -1 matters later: DICE_ROLL shows the UI dice only while
                        // this value is below 0.
                        if (c.GetCurrentLand().obj_LandData.e_Type != MB_LAND_TYPE.TRAVEL)
                        {
                            if (!(c.GetCurrentLand().obj_LandData.e_Type == MB_LAND_TYPE.PRISON && c.GetPrisonDiceNum() > 0))
                            {
                                c.SetPrisonDiceNum(-1);
                            }
                        }
                    }
                    else
                    {
                        // On the opponent's turn the dice UI is hidden and DICE_ROLL is queued at
                        // once, so the AI rolls with no input.
                        obj_Dice.PlayDiceUIAni(false);
                        AddGameTutorialAction(MB_GAME_ACTION.DICE_ROLL);
                    }                
                }
                break;            
            case MB_GAME_STATE.DICE_ROLL:
                break;
            case MB_GAME_STATE.MOVING:
                StartMoving(startType);
                break;
            case MB_GAME_STATE.SHOW_ROULETTE_CARD:
                break;
            case MB_GAME_STATE.DICE_START:
                // Only the local turn moves on to DICE from here. On other turns the state stays
                // DICE_START until something else changes it.
                if (IsMyTurn())
                {
                    ChangeGameState(MB_GAME_STATE.DICE, MB_GAME_ACTION.NONE);
                }
                break;
            case MB_GAME_STATE.CARD_RESULT:
                {
                    // The UI and 3D dice are hidden and the button disabled before the card is
                    // shown, so no dice remain on screen over the card.
                    obj_Dice.PlayDiceUIAni(false);
                    Hide3DDice();   // ui주사위 등장 시 3d 주사위 숨기기
                    obj_GameDiceButton.Enable(false, false);
                    GetCurrentChessMan().SetAniState(MB_CHESSMAN_ANI_STATE.GOOD, true, true);
                    // Only the local player's (ORDER_0) selected roulette card is hidden. The UI
                    // card is shown for every player.
                    if (GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
                    {
                        m_SelectRouletteCard.HideCard();
                    }

                    m_objCardUi.ShowUICard();
                }
                break;
            case MB_GAME_STATE.CARD_RESULT_FINISHED:
                {
                    m_objCardUi.SetCurrentEnableFalse();

                    // The timer is cleared again here because TutoUpdate counts 2 seconds from
                    // this point before moving to TURN_OVER.
                    f_StateTimer = 0;
                    AddGameTutorialAction(MB_GAME_ACTION.LAND_INFO_UPDATE);
                }
                break;
            case MB_GAME_STATE.TURN_OVER:
                // The remaining turn count drops only when the local player's turn ends, so one
                // full round costs one turn.
                if (GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
                {
                    m_nCurTurn--;
                }
                if (null != m_objTutorialManager)
                {
                    // The on-screen remaining turns are updated only while a tutorial manager
                    // exists. The script is then restarted at step 0 for the next turn.
                    Instance().m_SceneGame.SetRemainTurn(m_nCurTurn);
                }
                SetNextTutorialIndex(0);
                break;
            case MB_GAME_STATE.SHOW_ROULETTE:
                // 카드 구성
                m_listHandDeckInfo.Clear();
                for( int i = 0; i < 3; ++i )
                {
                    setTutoSlotCard(i+1);
                }

                // Only the local player with the NORMAL roulette type gets the full roulette.
                // Every other case, including all opponent turns, uses the simple roulette.
                if (GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0 )
                {
                    if( Instance().m_eRouletteType == MB_ROULETTE_TYPE.NORMAL )
                    {
                        SetRouletteState(true);
                    }
                    else
                    {
                        StartSimpleRoulette(true);
                    }
                }
                else
                {
                    StartSimpleRoulette(true);
                }
                break;
            case MB_GAME_STATE.RESULT:
                {
                    Hide3DDice();
                    obj_GameDiceButton.Enable(false, false);
                    obj_Dice.PlayDiceUIAni(false);
                }
                break;
            case MB_GAME_STATE.PRICE_RISE_EFFECT:   // 땅치기 이펙트
                MBLandManager.Instance().ChangeLandColorExceptBirghtLand(false);
                break;
        }
    }

    /// <summary>
    /// Stores a single callback and replaces any one already pending. It runs only after bAction is
    /// set elsewhere.
    /// </summary>
    public void SetDelayAction(Action _DelayAction)
    {
        DelayAction = _DelayAction;
    }

    /// <summary>
    /// Runs the stored callback once, then clears both the callback and the flag so it cannot fire
    /// again. DelayAction must be set before bAction goes true, because Invoke is called on it
    /// directly.
    /// </summary>
    private void ActionCheckDelay()
    {
        if (bAction)
        {
            DelayAction.Invoke();
            DelayAction = null;
            bAction = false;
        }
    }

    /// <summary>
    /// Per-frame driver for the tutorial state machine. Only SCENE_LOAD, SHOW_OPEN_LAND, DICE,
    /// DICE_ROLL and CARD_RESULT_FINISHED do timed work here.
    /// </summary>
    private void TutoUpdate()
    {
        // The delayed action runs before the state switch, so anything it changes is seen by this
        // same frame's state handling.
        ActionCheckDelay();
        float f_dt = Time.deltaTime;
        switch (e_GameState)
        {
            case MB_GAME_STATE.NULL:
                break;
            case MB_GAME_STATE.SCENE_LOAD:
                if (GetObjCameraGame() != null)
                {
                    // The game camera is forced off every frame while loading, not just once on
                    // entry.
                    GetObjCameraGame().Enable(false);
                }
                // The timer grows only after all game scene parts are loaded and the current scene
                // is _013_GAME. The 1-second wait before READY therefore counts from the end of
                // loading.
                if (IsGameSceneAllLoaded() && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
                {
                    f_StateTimer += f_dt;
                    if (f_StateTimer >= 1f)
                    {
                        ChangeGameState(MB_GAME_STATE.READY, MB_GAME_ACTION.NONE);
                    }
                }
                break;
            case MB_GAME_STATE.SHOW_OPEN_LAND:
                // The loop runs backward so that RemoveAt(i) does not shift entries that have not
                // been visited yet.
                for (int i = l_LandOpened.Count - 1; i >= 0; --i)
                {
                    MBLand land = l_LandOpened[i];
                    if (land != null)
                    {
                        land.f_objNameTimer = MBConst.SHOW_OPEN_LAND_TIME;
                        land.bln_Opened = true;
                        // Lands with a multiple value of 0 are opened at once and dropped from the
                        // list. With SetTutorialLandInfo that is every land except 22 and 30, so
                        // only the festival lands stay for the staged reveal below.
                        if(land.m_nOriginalMultipleValue == 0)
                        {
                            land.e_OpenType = MB_LAND_OPEN_TYPE.START_OPEN;
                            l_LandOpened.RemoveAt( i );
                        }

                        // 랜드에 따른 케이스 이펙트 처리 조건
                        if (land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
                        {
                            land.CreateEventBuilding();
                        }                            
                        else if (land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT)
                        {
                            land.CreateEventBuilding();
                        }
                        else if (land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
                        {
                            land.CreateEventBuilding();
                        }
                    }
                }
                // The counter moves up one per frame. While it is still negative, the rest of the
                // frame's handling is skipped, which gives a frame delay before the reveal.
                n_ShowOpenLandNumber++;
                if (n_ShowOpenLandNumber < 0)
                    return;

                // One remaining land is marked opened per frame. For example, with 2 lands left
                // and the counter starting at -1: frame 1 shows land 0, frame 2 shows land 1, and
                // frame 3 reaches 2 and finishes. The loop above runs on every one of these
                // frames, so it keeps resetting the name timer of the lands still in the list.
                if (n_ShowOpenLandNumber < l_LandOpened.Count)
                {
                    MBLand land = l_LandOpened[n_ShowOpenLandNumber];
                    if (land != null)
                    {
                        land.bln_Opened = true;
                    }
                }

                else
                {
                    // Once the reveal is done, the camera is sent back, the block colors are
                    // restored and loading is marked finished. That state's entry then starts the
                    // script after 1 second.
                    SetCombackCamera(1.6f);
                    MBLandManager.Instance().ChangeBlockToNormal();
                    ChangeGameState(MB_GAME_STATE.SCENE_LOAD_FINISHED, MB_GAME_ACTION.NONE);
                }
                break;
            case MB_GAME_STATE.DICE:
                // The time spent in DICE is tracked, but no move to another state happens here.
                f_StateTimer += f_dt;
                break;  
            case MB_GAME_STATE.DICE_ROLL:
                {
                    MBChessMan c = GetCurrentChessMan();
                    f_StateTimer += f_dt;
                    // After the roll animation plus the UI display time, the UI dice is stopped
                    // and the script moves to its next step.
                    if (f_StateTimer >= MBConst.DICE_ROLL_TIME + MBConst.DICE_ROLL_SHOW_UI_TIME)
                    {
                        obj_Dice.PlayDiceUIAni(false);
                        SetNextTutorialIndex(0);
                    }
                    else
                    {
                        // Between DICE_ROLL_TIME and the end, the UI dice animation starts only
                        // for non-prison rolls (prison dice count below 0). The IsPlaying check
                        // stops it from restarting every frame.
                        if (f_StateTimer >= MBConst.DICE_ROLL_TIME && c.GetPrisonDiceNum() < 0 &&
                            obj_Dice.IsPlaying() == false )
                        {
                            obj_Dice.PlayDiceUIAni(true);
                        }
                    }
                }
                break;
            case MB_GAME_STATE.CARD_RESULT_FINISHED:
                {
                    f_StateTimer += f_dt;
                    if (f_StateTimer >= 2f)
                    {
                        ChangeGameState( MB_GAME_STATE.TURN_OVER, MB_GAME_ACTION.NONE );
                    }
                }
                break;
        }

        // The land manager is updated only in the olympic, travel and start selection states.
        // Popups are updated every frame.
        if( MB_GAME_STATE.OLYMPIC_SELECT == e_GameState ||
            MB_GAME_STATE.TRAVEL_SELECT == e_GameState ||
            MB_GAME_STATE.START_SELECT == e_GameState )
        {
            MBLandManager.Instance().Update();
        }
        MBPopupManager.Instance().Update();       
    }

    /// <summary>
    /// Builds a fixed room for the tutorial, with 2 players by default. Slot 0 is the local user,
    /// with their character, nation, nickname and ORDER_0. Every other slot is an AI with a fixed
    /// character index, nation 1, a stock name and ORDER_1. Each slot uses the user's dice and
    /// level, a start dice of 4 and a total money of 0. l_ChessManRoomInfo must hold at least
    /// playerNum entries after the two init calls.
    /// </summary>
    private void SetTutorialRoomInfo(int playerNum = 2)
    {
        MBChessManManager.Instance().InitRoomInfo();
        MBChessManManager.Instance().SetRoomInfoNumber(playerNum);
        Instance().m_nNetworkPlayerNumber = playerNum;

        for (int i = 0; i < playerNum; ++i)
        {
            bool isLocalPlayer = (i == 0);

            MBChessManManager.Instance().l_ChessManRoomInfo[i].nCharacterIndex = isLocalPlayer ? MBUserInfo.Instance.usingCharacter.m_nId : 61067;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].byNation = isLocalPlayer ? (byte)MBUserInfo.Instance.usingCharacter.m_eNation : (byte)1;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].bAI = !isLocalPlayer;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].nStartDice = 4;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].str_UserName = isLocalPlayer ? MBUserInfo.Instance.strNickname : MBText.game_PlayerName_1;
            // The local player and the AI start with different fixed cash amounts.
            MBChessManManager.Instance().l_ChessManRoomInfo[i].dCash = isLocalPlayer ? 4998610000d : 2250000d;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].dTotalMoney = 0;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].eOrder = isLocalPlayer ? MB_CHESSMAN.ORDER_0 : MB_CHESSMAN.ORDER_1;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].nDiceIndex = MBUserInfo.Instance.usingDice.m_dataId;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].byDiceLevel = (byte)MBUserInfo.Instance.usingDice.m_nLevel;
        }

        MBChessManManager.Instance().SetLocalUserOrder(MB_CHESSMAN.ORDER_0);
        Instance().SetPlayType(MB_TYPE_PLAY.SINGLE);
    }

    /// <summary>
    /// Builds the card list from the first three slot entries. Any slot whose card id is 0 or less
    /// is skipped, and order is kept. For example, ids [5, 0, 7] give two entries, for cards 5 and
    /// 7. Both m_cardIdArr and m_cardGradeArr must hold at least 3 items.
    /// </summary>
    public List<MBInfoCard> GetTutoCardList()
    {
        List<MBInfoCard> slotCardList = new List<MBInfoCard>();

        if (m_slotDataArr.m_cardIdArr[0] > 0)
        {
            MBCard card = GetCardInfoByIdx(m_slotDataArr.m_cardIdArr[0]);
            MBInfoCard info = GetInfoCard(card, m_slotDataArr.m_cardGradeArr[0]);
            slotCardList.Add(info);
        }
        if (m_slotDataArr.m_cardIdArr[1] > 0)
        {
            MBCard card = GetCardInfoByIdx(m_slotDataArr.m_cardIdArr[1]);
            MBInfoCard info = GetInfoCard(card, m_slotDataArr.m_cardGradeArr[1]);
            slotCardList.Add(info);
        }
        if (m_slotDataArr.m_cardIdArr[2] > 0)
        {
            MBCard card = GetCardInfoByIdx(m_slotDataArr.m_cardIdArr[2]);
            MBInfoCard info = GetInfoCard(card, m_slotDataArr.m_cardGradeArr[2]);
            slotCardList.Add(info);
        }

        return slotCardList;
    }

    #region REQUEST 직접넣어주기
    /// <summary>
    /// Rebuilds the tutorial card dictionary from every entry in MBCard.s_listCard, one MBInfoCard
    /// per card id. Dictionary.Add throws if s_listCard holds the same id twice.
    /// </summary>
    public void RequestFuncTutorialDeck()
    {
        MBTutorialManager.Instance().m_dicTutorialCard.Clear();

        for (int i = 0; i < MBCard.s_listCard.Count; i++)
        {
            MBCard tmpCard = MBCard.s_listCard[i];
            MBInfoCard tmp_Card = new MBInfoCard( tmpCard.m_nId );

            if (tmpCard.m_nId == 84199)
            {
                Debug.Log1("카드있다??"); 
            }

            tmp_Card.m_basePrice = tmpCard.m_dDefaultPrice;       //카드 기본 가격
            // Every tutorial card gets the same fixed chance flag and a multiplier of 2. The
            // roulette start button type is taken from the card's building type.
            tmp_Card.m_blnChanceCard = 2;                   // 기회 농장 or 단지구분
            tmp_Card.m_nMultyCount = 2;              // 배수 2, 3, 5
            tmp_Card.m_nRouletteStartBtnType = tmpCard.m_nBuildingType;   // 별장, 단지, 호델, 랜드마크, 잭팟전용 구분 즉 버튼 구분

            tmp_Card.m_objCard = tmpCard;
            // When the user owns the card, its inventory id is copied and ExInfoAdd is called. If
            // the user owns several entries with the same id, the last one's inventory id wins and
            // ExInfoAdd runs once per match.
            for (int j = 0; j < MBUserInfo.Instance.listCard.Count; j++)
            {
                MBInfoCard info = MBUserInfo.Instance.listCard[j];
                if (info.m_nId == tmp_Card.m_nId)
                {
                    tmp_Card.m_i64InvenId = info.m_i64InvenId;
                    MBCharacterInfoPopupUpdate.ExInfoAdd(tmp_Card);
                }

            }

            MBTutorialManager.Instance().m_dicTutorialCard.Add( tmpCard.m_nId, tmp_Card );
        }
        
    }

    /// <summary>
    /// Four lists that are filled side by side. ListClear empties all of them but keeps the same
    /// list instances.
    /// </summary>
    public class BurstData
    {
        public List<int> idx;
        public List<double> transValue;
        public List<double> passValue;
        public List<double> multyPrice;

        public BurstData()
        {
            idx = new List<int>();
            transValue = new List<double>();
            passValue = new List<double>();
            multyPrice = new List<double>();
        }

        public void ListClear()
        {
            idx.Clear();
            transValue.Clear();
            passValue.Clear();
            multyPrice.Clear();
        }
    }
    #endregion

    #region TUTORIAL LAND INFO

        /// <summary>
        /// Sets up every land block for the tutorial by index. Each land loads its data, sets its
        /// passage money to its buy price, and is added to the opened-land list, which
        /// SHOW_OPEN_LAND later filters. Lands 22 and 30 get multiple value 1 and the FESTIVAL
        /// event, and all others get 0. Lands 4, 12, 20, 28 and 31 get tax, bank, refund, bank and
        /// share events.
        /// </summary>
        void SetTutorialLandInfo()
        {
            // The opened list is reset first so lands from an earlier setup are not added twice.
            MBGamePlayManager.Instance().InitLandOpendList();
            int nLandNum = MBLandManager.Instance().GetLandBlockNumber();
            MBLand land = null;
            for (int i = 0; i < nLandNum; ++i)
            {
                land = MBLandManager.Instance().l_Land[i];
                land.SetLandData(land.n_Id);
                land.SetPassageMoney(land.obj_LandData.d_PriceBuy, true);
                if (land.n_Id == 22 || land.n_Id == 30)
                {
                    land.m_nOriginalMultipleValue = 1;
                    land.SetLandEventType((int)MB_LAND_EVENT_TYPE.FESTIVAL);
                }
                else
                {
                    land.m_nOriginalMultipleValue = 0;
                }
                if (land.n_Id == 4)
                {
                    land.SetLandEventType((int)MB_LAND_EVENT_TYPE.TAXPAMENT);
                }
                else if (land.n_Id == 12)
                {
                    land.SetLandEventType((int)MB_LAND_EVENT_TYPE.BANK);
                }
                else if (land.n_Id == 20)
                {
                    land.SetLandEventType((int)MB_LAND_EVENT_TYPE.TAXREFUND);
                }
                else if (land.n_Id == 28)
                {
                    land.SetLandEventType((int)MB_LAND_EVENT_TYPE.BANK);
                }
                else if (land.n_Id == 31)
                {
                    land.SetLandEventType((int)MB_LAND_EVENT_TYPE.SHARE);
                }
                MBGamePlayManager.Instance().AddLandOpenedList(land);
            }
        }
        #endregion

    #region Tutorial_Slot_Data
        /// <summary>
        /// Builds the tutorial deck locally through RequestFuncTutorialDeck.
        /// </summary>
        private void SetTutorialCardInfo()
        {
            RequestFuncTutorialDeck();
        }

        /// <summary>
        /// Does nothing outside the in-game tutorial. Otherwise it leaves exactly one key,
        /// "normal", holding 13 reel entries in a fixed order.
        /// </summary>
        private void SetTutorialSlotData()
        {
            if (MBTutorialManager.Instance().IsIngameTutorial)
            {
                #region 슬롯 릴 데이타 설정
                if (Instance().m_dicSlotData == null)
                {
                    Instance().m_dicSlotData = new Dictionary<string, List<MBSlotReelData>>();
                }
                else
                {
                    // Clearing before Add prevents a duplicate-key exception when this is called
                    // again.
                    Instance().m_dicSlotData.Clear();
                }
                Instance().m_dicSlotData.Add("normal", new List<MBSlotReelData>());

                AddTutorialSlotData(MB_SLOT_REEL_TYPE.VILLA_CARD, 0);
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.BD_CARD, 0);
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.HOTEL_CARD, 0);
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.LANDMARK_CARD, 0);
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.USER_CARD, 0);
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.CHANCE_CARD, 0);
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.MULTY_VALUE_CARD, 2);			//x2
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.MULTY_VALUE_CARD, 3);			//x3
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.MULTY_VALUE_CARD, 5);			//x5
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.GOLD_CARD, 10);		//10만
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.GOLD_CARD, 30);		//30만
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.GOLD_CARD, 50);		//50만
                AddTutorialSlotData(MB_SLOT_REEL_TYPE.GOLD_CARD, 100);	//100만
                #endregion
            }
        }

        /// <summary>
        /// Appends to the "normal" list. The indexer throws if SetTutorialSlotData has not created
        /// that key first.
        /// </summary>
        private void AddTutorialSlotData(MB_SLOT_REEL_TYPE eType, int nValue)
        {
            MBSlotReelData tutorial_slot_data = new MBSlotReelData();
            tutorial_slot_data.eType = eType;
            tutorial_slot_data.nValue = nValue;
            Instance().m_dicSlotData["normal"].Add(tutorial_slot_data);
        }
        #endregion

    private static void CloseTravelLimitPopup()
    {
        // Returns the camera with the same 1.6-second value used when the open-land reveal ends,
        // then removes the travel limit popup with no delay.
        Instance().SetCombackCamera(1.6f);
        MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.TRAVEL_LIMIT, 0f);
    }

    /// <summary>
    /// Shows the skill popup (argument 3) for every chess man whose ally-building-up skill is
    /// active. Null entries are skipped.
    /// </summary>
    private static void ShowAllyBuildingUpSkillPopups()
    {
        if (MBChessManManager.Instance().GetChessManList() != null)
        {
            for (int i = 0; i < MBChessManManager.Instance().GetChessManList().Count; i++)
            {
                MBChessMan chessMan = MBChessManManager.Instance().GetChessManList()[i];
                if (chessMan != null && chessMan.IsCharSkillAction_My_Ally_BuildingUp())
                {
                    chessMan.SkillUpPopup(3, null);
                }
            }
        }
    }

    private static void ChangeStateToResult()
    {
        Instance().ChangeGameState(MB_GAME_STATE.RESULT, MB_GAME_ACTION.NONE);
    }

    private static void PlayAngerVoice()
    {
        MBSoundManager.Instance().PlayOneVoice("nar_anger", false, null, 1f, true);
    }

    private static void PlayMonopolyDangerEffect()
    {
        MBSoundManager.Instance().PlayOneEffect("danger_monopoly", false, null, 1f);
    }

    private static void CloseAngelSelectPopup()
    {
        MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.ANGEL_SELECT, 0f);
    }

    /// <summary>
    /// Clears the check arrow on every land in the manager's list.
    /// </summary>
    private static void RemoveAllCheckArrows()
    {
        List<MBLand> lands = MBLandManager.Instance().GetLandList();
        for (int i = 0; i < lands.Count; i++)
        {
            lands[i].RemoveCheckArrow();
        }
    }

    /// <summary>
    /// The defaults (land -1, an empty card info, order NULL) mark the info as not yet filled in.
    /// </summary>
    public class MissionBuildInfo
    {
        public int landId;
        public MBInfoCard cardInfo;
        public MB_CHESSMAN eOrder;

        public MissionBuildInfo()
        {
            landId = -1;
            cardInfo = new MBInfoCard();
            eOrder = MB_CHESSMAN.NULL;
        }
    }
    #region 프리통신 구조체
    /// <summary>
    /// Plain holder for a friendly match result. SetData sets all seven fields in one call.
    /// </summary>
    public class FMResultFriendly
    {
        public int m_nWin;
        public int m_nDefaultTax;
        public int m_nSaleTax;
        public int m_nFinalTax;
        public double m_dTotalMoney;
        public int m_callByExit;
        public int m_nRoomserverKick;

        public FMResultFriendly()
        {

        }
        public void SetData(int _nWin, int _nDefaultTax, int _nSaleTax, int _nFinalTax, double _dTotalMoney, int _nCallbyExit, int _m_nRoomserverKick)
        {
            m_nWin = _nWin;
            m_nDefaultTax = _nDefaultTax;
            m_nSaleTax = _nSaleTax;
            m_nFinalTax = _nFinalTax;
            m_dTotalMoney = _dTotalMoney;
            m_callByExit = _nCallbyExit;
            m_nRoomserverKick = _m_nRoomserverKick;
        }
    }

    /// <summary>
    /// Holder for a ranked result. SetData keeps the caller's score list object itself, so later
    /// changes to that list show up here.
    /// </summary>
    public class FMResultRank
    {
        public int m_nOrder;
        public int m_nWin;
        public int m_nRank;
        public int m_nTotalExp;
        public int m_nTotalCon;
        public int m_nDiceSkillConPer;
        public int m_nDiceSkillExpPer;
        public int m_nGoldEvent;
        public int m_nExpEvent;
        public int m_nDefaultTax;
        public int m_nSaleTax;
        public int m_nFinalTax;
        public double m_dTotalMoney;
        public int m_nRewardRemainBoxCnt;
        public int m_nIsVip;
        public double m_dVIPGoldMulty;
        public int m_nIsBDPack;
        public int m_nRoomServerKick;
        public int m_nCallByExit;
        public List<FMScoreData> m_listScoreData;
        public int m_nWintype;
        public int m_nRankScore;
        public bool m_bScoreSeasonBonus;
        public bool m_bScoreChannelBonus;

        public FMResultRank()
        {

        }

        public void SetData(int _nOrder, int _nWin, int _nRank, int _nTotalExp, int _nTotalCon, int _nDiceSkillConPer, int _nDiceSkillExpPer,
                                int _nGoldEvent, int _nExpEvent, int _nDefaultTax, int _nSaleTax, int _nFinalTax, double _dTotalMoney, int _nRewardRemainBoxCnt, int _nisVip, double _dVipGoldMulty,
                                int _nIsBDPack, int _nRoomServerKick, int _nCallByExit, List<FMScoreData> _listScoreData, int _nWintype, int _nRankScore, bool _bScoreSeasonBonus, bool _bChannelBonus)
        {
            m_nOrder = _nOrder;
            m_nWin = _nWin;
            m_nRank = _nRank;
            m_nTotalExp = _nTotalExp;
            m_nTotalCon = _nTotalCon;
            m_nDiceSkillConPer = _nDiceSkillConPer;
            m_nDiceSkillExpPer = _nDiceSkillExpPer;
            m_nGoldEvent = _nGoldEvent;
            m_nExpEvent = _nExpEvent;
            m_nDefaultTax = _nDefaultTax;
            m_nSaleTax = _nSaleTax;
            m_nFinalTax = _nFinalTax;
            m_dTotalMoney = _dTotalMoney;
            m_nRewardRemainBoxCnt = _nRewardRemainBoxCnt;
            m_nIsVip = _nisVip;
            m_dVIPGoldMulty = _dVipGoldMulty;
            m_nIsBDPack = _nIsBDPack;
            m_nRoomServerKick = _nRoomServerKick;
            m_nCallByExit = _nCallByExit;
            m_listScoreData = _listScoreData;
            m_nWintype = _nWintype;
            m_nRankScore = _nRankScore;
            m_bScoreSeasonBonus = _bScoreSeasonBonus;
            m_bScoreChannelBonus = _bChannelBonus;
        }

    }

    /// <summary>
    /// Reel data per slot line for one chess man order and land. Init brings the values back to
    /// their defaults (order -1) and empties the dictionary, keeping the same instance.
    /// </summary>
    public class FMSlotReelData
    {
        public int m_nOrder;
        public int m_nLandId;
        public bool m_bSuperSlot;
        public Dictionary<int/*Line*/, List<MBSlotReelData>> m_listLineReeldata;


        public FMSlotReelData()
        {
            Init();
        }

        public void Init()
        {
            m_nOrder = -1;
            m_nLandId = 0;
            m_bSuperSlot = false;
            if (m_listLineReeldata == null)
            {
                m_listLineReeldata = new Dictionary<int/*Line*/, List<MBSlotReelData>>();
            }
            m_listLineReeldata.Clear();
        }

        public void SetData(int _nOrder, int _nLandId, bool _bSuper)
        {
            m_nOrder = _nOrder;
            m_nLandId = _nLandId;
            m_bSuperSlot = _bSuper;
        }

        /// <summary>
        /// Copies each reel entry's type, value and grade into new objects, so later changes to the
        /// caller's list do not reach this data. Adding the same slot number twice throws unless
        /// Init runs in between.
        /// </summary>
        public void AddLineReelData(int _nSlotNum, List<MBSlotReelData> _listReelData)
        {
            List<MBSlotReelData> tempReelData = new List<MBSlotReelData>();
            for (int i = 0; i < _listReelData.Count; ++i)
            {
                MBSlotReelData tempdata = new MBSlotReelData();
                tempdata.eType = _listReelData[i].eType;
                tempdata.nValue = _listReelData[i].nValue;
                tempdata.nGrade = _listReelData[i].nGrade;

                tempReelData.Add(tempdata);
            }

            m_listLineReeldata.Add(_nSlotNum, tempReelData);
        }
    }
    #endregion


    /// <summary>
    /// A value type, so calling its setters on a copy (for example one read from a list) changes
    /// only that copy. DestoryObj destroys the object but leaves the field still pointing at it.
    /// </summary>
    public struct GoldKeyStruct
    {
        public int nIdx;
        public int nLandNum;
        public GameObject goldkeyObj;

        public void SetBase()
        {
            nIdx = 0;
            nLandNum = 0;
            goldkeyObj = null;
        }
        public void SetGameObject(GameObject _obj)
        {
            goldkeyObj = _obj;
        }

        public GameObject GetGameObject()
        {
            return goldkeyObj;
        }

        public void SetLandNum(int _landNum)
        {
            nLandNum = _landNum;
        }


        public int GetLandNum()
        {
            return nLandNum;
        }

        public void DestoryObj()
        {
            GameObject.Destroy(goldkeyObj);
        }
    }
    /// <summary>
    /// SetGameObject needs a non-null object and stores its local position at the moment it is set.
    /// </summary>
    public struct MissionKeyStruct
    {
        public int nIdx;
        public int nLandNum;

        public GameObject objMissionkey;
        public Vector3 vPos;

        public void SetBase()
        {
            nIdx = 0;
            nLandNum = 0;
            objMissionkey = null;
            vPos = Vector3.zero;
        }
        public void SetGameObject(GameObject _obj)
        {
            objMissionkey = _obj;
            vPos = objMissionkey.transform.localPosition;
        }

        public GameObject GetGameObject()
        {
            return objMissionkey;
        }

        public void SetLandNum(int _landNum)
        {
            nLandNum = _landNum;
        }


        public int GetLandNum()
        {
            return nLandNum;
        }

        /// <summary>
        /// Finds the icon and arrow sprites at fixed child paths and sets both sprite names from
        /// the tile colour. It does nothing when no object is set.
        /// </summary>
        public void SetChangeTexture(MB_LAND_TILE eColorId)
        {
            if (objMissionkey != null)
            {
                UISprite Files = objMissionkey.transform.Find("Mission_icon/mission_icon").GetComponent<UISprite>();
                UISprite Filesarrow = objMissionkey.transform.Find("Mission_icon/mission_icon_arrow").GetComponent<UISprite>();

                string strSpriteName = MBUtil.GetMissionSpriteName(eColorId);
                string arrowSpriteName = MBUtil.GetMissionArrowName(eColorId);
                Files.spriteName = strSpriteName;
                Filesarrow.spriteName = arrowSpriteName;
            }
        }

        public void DestoryObj()
        {
            if (objMissionkey != null)
            {
                MBUtil.DestroyObject(objMissionkey);
            }
        }
    }
    
    /// <summary>
    /// Same layout as GoldKeyStruct. As a struct, changes made through its methods affect only the
    /// copy they are called on.
    /// </summary>
    public struct SuperKeyStruct
    {
        public int nIdx;
        public int nLandNum;
        public GameObject superkeyObj;

        public void SetBase()
        {
            nIdx = 0;
            nLandNum = 0;
            superkeyObj = null;
        }
        public void SetGameObject(GameObject _obj)
        {
            superkeyObj = _obj;
        }

        public GameObject GetGameObject()
        {
            return superkeyObj;
        }

        public void SetLandNum(int _landNum)
        {
            nLandNum = _landNum;
        }


        public int GetLandNum()
        {
            return nLandNum;
        }

        public void DestoryObj()
        {
            GameObject.Destroy(superkeyObj);
        }
    }

    /// <summary>
    /// Same behavior as MissionKeyStruct: the position is stored on set, the sprites are set by
    /// tile colour, and the object is destroyed only when present.
    /// </summary>
    public struct SPMissionKey
    {
        public int nIdx;
        public int nLandNum;

        public GameObject objMissionkey;
        public Vector3 vPos;

        public void SetBase()
        {
            nIdx = 0;
            nLandNum = 0;
            objMissionkey = null;
            vPos = Vector3.zero;
        }
        public void SetGameObject(GameObject _obj)
        {
            objMissionkey = _obj;
            vPos = objMissionkey.transform.localPosition;
        }

        public GameObject GetGameObject()
        {
            return objMissionkey;
        }

        public void SetLandNum(int _landNum)
        {
            nLandNum = _landNum;
        }


        public int GetLandNum()
        {
            return nLandNum;
        }

        public void SetChangeTexture(MB_LAND_TILE eColorId)
        {
            if (objMissionkey != null)
            {
                UISprite Files = objMissionkey.transform.Find("Mission_icon/mission_icon").GetComponent<UISprite>();
                UISprite Filesarrow = objMissionkey.transform.Find("Mission_icon/mission_icon_arrow").GetComponent<UISprite>();

                string strSpriteName = MBUtil.GetMissionSpriteName(eColorId);
                string arrowSpriteName = MBUtil.GetMissionArrowName(eColorId);

                Files.spriteName = strSpriteName;
                Filesarrow.spriteName = arrowSpriteName;
            }
        }

        public void DestoryObj()
        {
            if (objMissionkey != null)
            {
                MBUtil.DestroyObject(objMissionkey);
            }
        }
    }

    /// <summary>
    /// Angel help state between a payer and a helper. The constructor leaves default values. init()
    /// sets the same zeros and nulls except m_strPayMoney, which becomes an empty string instead of
    /// null.
    /// </summary>
    public class Angeldata
    {
        public bool m_bAngelHelp; //엔젤도움 유무
        public MBChessMan m_angelPayer; //엔젤도움 받는 플레이어
        public MBChessMan m_angelHelper; // 엔젤도움 주는 플레이어 
        public int m_nAngelReson; // 엔젤사용이유 (통행료구매 및 통행료 몰수)
        public int m_nAngleHelpCnt; //엔젤도움 성공횟수
        public float m_fAngleMultyValue; // 엔젤 배수값
        public string m_strPayMoney; // 지불해야할 돈 -- 통행료 및 통행료 몰수때 지불해야할 돈(-)
        public double m_dAngelPayMoney; // 지불해야하는 돈 최종
        public double m_dAddMoney; // 통행료 지불금액 또는 몰수 금액

        public Angeldata()
        {

        }
        public void init()
        {
            m_bAngelHelp = false;
            m_angelPayer = null;
            m_angelHelper = null;
            m_nAngelReson = 0;
            m_nAngleHelpCnt = 0;
            m_strPayMoney = string.Empty;
            m_dAddMoney = 0;
            m_fAngleMultyValue = 0;
            m_dAngelPayMoney = 0;
        }

    }

    /// <summary>
    /// The constructor creates no lists, so every list is null until it is assigned.
    /// GetTutoCardList reads the first three items of m_cardIdArr and m_cardGradeArr.
    /// </summary>
    public class SlotData
    {
        public List<int> m_cardIdArr;
        public List<int> m_cardGradeArr;
        public List<int> m_slotSelectArr;

        public List<int> m_slotResultCardIdArr;
        public List<int> m_slotResultCardGradeArr;

        public SlotData()
        {

        }
    }
}
