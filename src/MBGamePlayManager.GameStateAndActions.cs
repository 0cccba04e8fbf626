/*
 * Runs the match as a state machine and plays the server's in-game actions on it. ChangeGameState
 * enters a state and does its entry work, and Update does the per-frame work of the current state.
 * Update ends by ticking the land and popup managers and calling UpdateGamePacket, which hands
 * queued network actions one at a time to PlayGameAction. Each PlayGameAction case reads the
 * action's byte payload, changes chess men, lands, money and popups, and then finishes the action
 * at once or leaves it open. An open action is finished by a state timer in Update, a delayed
 * callback or another component. e_GameState, f_StateTimer, m_CurAction and m_PlayedAction are the
 * state these methods share; InitGameDatas is the loading coroutine, and ShowOtherResultCard
 * settles a roulette result with narration and bonus money.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class MBGamePlayManager
{
    /// <summary>
    /// Returns false when no game camera is set. Otherwise it returns what the camera's own
    /// comeback call reports. The 1.6 s default is the duration used by BusterLandUpdate and the
    /// end of the open-land sequence, which call it without an argument.
    /// </summary>
    public bool SetCombackCamera(float fDuration = 1.6f)
    {
        if (obj_CameraGame == null)
            return false;

        return obj_CameraGame.SetComebackCamera(fDuration);
    }

    /// <summary>
    /// The turn count is reset before the remaining turns are set, so the scene starts its count
    /// from nRemainTurn. InitGameDatas calls this on a fresh READY with m_nStartTurn.
    /// </summary>
    public void InitRemainTurn(int nRemainTurn)
    {
        MBGamePlayManager.Instance().m_SceneGame.SetInitTurnCnt();
        MBGamePlayManager.Instance().m_SceneGame.SetRemainTurn(nRemainTurn);
    }

    /// <summary>
    /// Coroutine started by ChangeGameState through MBGlobal.DelayFunc for READY,
    /// DIRECT_SCENE_READY and RECONNECT_LOAD. Each bare yield waits one frame, so the board, the
    /// play data and the network list are set up over several frames. The last block picks the next
    /// step: READY goes to GAME_START, and the other two ask the server for the lands.
    /// </summary>
    private System.Collections.IEnumerator InitGameDatas(MB_GAME_STATE state, bool isTutorial = false)
    {
        // A fresh game and a direct scene entry both rebuild the board and the play data. A
        // reconnect (the branch below) restores the play data with InitReGamePlayData and does not
        // call InitGameBoard.
        if (state == MB_GAME_STATE.READY || state == MB_GAME_STATE.DIRECT_SCENE_READY)
        {
            // Only a fresh READY resets the remaining turn count to the start value; a direct
            // scene entry keeps the count it has.
            if (state == MB_GAME_STATE.READY)
            {
                MBGamePlayManager.Instance().InitRemainTurn(MBGamePlayManager.Instance().m_nStartTurn);
            }
            
            yield return null;
            InitGameBoard();
            yield return null;
            InitGamePlayData();
            yield return null;
            // The user info is sent only outside the in-game tutorial. The coroutine yields on
            // what DelayFunc returns for SendUserInfo before it sets up the network action list.
            if(!MBTutorialManager.Instance().IsIngameTutorial)
                yield return MBGlobal.Instance().DelayFunc(SendUserInfo());
            InitGameNetworkActionList();
            yield return null;
            // Both card UIs start with their before and info views hidden, so neither card shows
            // when play begins.
            m_objCardUi.EnableBefore(false);
            m_objCardUi.EnableInfo(false);
            MBCardGoldkeyUI.Instance().EnableInfo(false);
            MBCardGoldkeyUI.Instance().EnableBefore(false);

            f_PlayTime = 0f;

            // The 3D dice and the dice UI animation are turned off, so no dice from an earlier
            // state stay on screen.
            Hide3DDice();
            obj_Dice.PlayDiceUIAni(false);
            yield return null;
        }
        else if (state == MB_GAME_STATE.RECONNECT_LOAD)
        {
            InitReGamePlayData();
            yield return null;
            if (!MBTutorialManager.Instance().IsIngameTutorial)
                yield return MBGlobal.Instance().DelayFunc(SendUserInfo());
            InitGameNetworkActionList();
            yield return null;
            m_objCardUi.EnableBefore(false);
            m_objCardUi.EnableInfo(false);
            MBCardGoldkeyUI.Instance().EnableInfo(false);
            MBCardGoldkeyUI.Instance().EnableBefore(false);

            f_PlayTime = 0f;

            Hide3DDice();
            obj_Dice.PlayDiceUIAni(false);
            yield return null;
        }

        // The order flags are cleared first, and then GAME_START sets bReadyOrderselect again.
        // IsReceiveOrderInfo stays false until new order info arrives, which the competition path
        // in Update waits for.
        if (state == MB_GAME_STATE.READY)
        {
            this.bReadyOrderselect = false;
            this.IsReceiveOrderInfo = false;

            this.ChangeGameState(MB_GAME_STATE.GAME_START, MB_GAME_ACTION.NONE);

            // isTutorial moves the tutorial to index 0 after GAME_START is entered.
            // ChangeGameState starts this coroutine with the default false.
            if (isTutorial)
            {
                SetNextTutorialIndex(0);
            }

        }
        else if (state == MB_GAME_STATE.RECONNECT_LOAD || state == MB_GAME_STATE.DIRECT_SCENE_READY)
        {
            // A reconnect and a direct scene entry do not go through GAME_START. They ask the
            // server for the full land state instead, and play continues from its reply.
            MBNetworkTCP.SendGameAllLandInfo();
        }
    }

    public void SetActioning(bool _bActioning)
    {
        // bActioning is only stored and read through this pair of methods in this part of the
        // class.
        bActioning = _bActioning;
    }

    public bool GetActioning()
    {
        return bActioning;
    }

    /// <summary>
    /// Called by Update once fShowAnotherCardDelay has passed with m_bOtherRoulette set. In SIMPLE
    /// roulette it builds the current card on the current land and finishes the action. In any
    /// other roulette type it hands over to ShowOtherResultCard with the current action's type, so
    /// m_CurAction must be set in that case.
    /// </summary>
    public void ShowOtherResultCard2()
    {
        if (m_eRouletteType == MB_ROULETTE_TYPE.SIMPLE)
        {
            MBLand curLand = MBLandManager.Instance().GetCurrentLand(true);

            for (int i = 0; i < listRouletteResultCard.Count; i++)
            {
                if (MBUtil.IsBonusANDSuperCard(listRouletteResultCard[i]))
                {
                    // Each bonus or super card overwrites the card UI. The last matching card in
                    // list order becomes GetCurrentCardInfo, which is then built on the land.
                    m_objCardUi.SetCard(m_nCardLand, GetCurrentChessMan().e_Order, listRouletteResultCard[i], false, 0);
                }
            }

            curLand.BuildCardBuilding(m_objCardUi.GetCurrentCardInfo(), GetCurrentChessMan().e_Order, true);
            
            // The action is finished here only outside the in-game tutorial and only while one is
            // current; the tutorial moves on by its own index.
            if (MBTutorialManager.Instance().IsIngameTutorial == false && MBGamePlayManager.Instance().m_CurAction != null)
            {
                MBGamePlayManager.Instance().ActionFinish(m_CurAction.e_Type);
            }
        }
        else
        {
            ShowOtherResultCard(m_CurAction.e_Type);
        }

        
    }


    public void SetTurnBG(bool isOverTime)
    {
        // The overtime flag is only stored in m_bLastPang; nothing else in this method uses it.
        m_bLastPang = isOverTime;
    }
    /// <summary>
    /// Settles a roulette result. SIMPLE roulette only builds the current card. Any other type adds
    /// up the bonus from the selected cells of the three lines and picks a narration tier from the
    /// best card group. It then shows the result card, or pays the bonus and plays the building
    /// outcome on the land. The building skill popup check at the end runs in every case.
    /// </summary>
    public void ShowOtherResultCard(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {


        bool bHaveResource = false;
        // bHaveResource is true when at least one result card is a bonus or super card, a user
        // card or a basic landmark. It decides between the result card path and the
        // bonus-and-building path below.
        for (int i = 0; i < listRouletteResultCard.Count; i++)
        {
            if (MBUtil.IsBonusANDSuperCard(listRouletteResultCard[i]) || MBUtil.IsUserCard(listRouletteResultCard[i]) || MBUtil.IsBasicLandMarkCard(listRouletteResultCard[i]))
            {
                bHaveResource = true;
            }
        }

        bool bisBuildCard = false;

        // Any result card counts as a building result, even one that is not a resource. With an
        // empty list, the path below plays the failure text and the BAD animation.
        if (listRouletteResultCard.Count > 0)
        {
            bisBuildCard = true;
        }

        if (m_eRouletteType == MB_ROULETTE_TYPE.SIMPLE)
        {
            MBLand curLand = MBLandManager.Instance().GetCurrentLand(true);

            curLand.BuildCardBuilding(m_objCardUi.GetCurrentCardInfo(), GetCurrentChessMan().e_Order, true);
        } 
        else
        {
            // Per line, only the first cell with m_bSelect is looked at, and the loop then breaks.
            // The cell is kept only when its type is 11 or 12 and that line's bIsSelectResultCard
            // flag is set. dicRouletteCard must hold the keys "1line", "2line" and "3line", or the
            // indexer throws KeyNotFoundException.
            List<MBSimpleRouletteData> listSelectBonus = new List<MBSimpleRouletteData>();
            for (int i = 0; i < dicRouletteCard["1line"].Count; i++)
            {
                MBSimpleRouletteData data = dicRouletteCard["1line"][i];
                if (data.m_bSelect)
                {
                    if ((data.m_nCardType == 11 || data.m_nCardType == 12) && bIsSelectResultCard[0])
                    {
                        listSelectBonus.Add(data);
                    }

                    break;
                }
            }

            for (int i = 0; i < dicRouletteCard["2line"].Count; i++)
            {
                MBSimpleRouletteData data = dicRouletteCard["2line"][i];
                if (data.m_bSelect)
                {
                    if ((data.m_nCardType == 11 || data.m_nCardType == 12) && bIsSelectResultCard[1])
                    {
                        listSelectBonus.Add(data);
                    }

                    break;
                }
            }

            for (int i = 0; i < dicRouletteCard["3line"].Count; i++)
            {
                MBSimpleRouletteData data = dicRouletteCard["3line"][i];
                if (data.m_bSelect)
                {
                    if ((data.m_nCardType == 11 || data.m_nCardType == 12) && bIsSelectResultCard[2])
                    {
                        listSelectBonus.Add(data);
                    }

                    break;
                }
            }

            // Type 11 values multiply nMulti, and all other kept cells (type 12) add to
            // nBonusValue. Example: kept cells of type 12 value 3, type 12 value 2 and type 11
            // value 2 give 5 × 2 = 10. With only type 11 cells kept, the bonus stays 0 and the
            // multiplier is not used.
            int nBonusValue = 0;
            int nMulti = 1;

            for (int i = 0; i < listSelectBonus.Count; i++)
            {
                if (listSelectBonus[i].m_nCardType == 11)
                {
                    nMulti *= listSelectBonus[i].m_nValue;
                }
                else
                {
                    nBonusValue += listSelectBonus[i].m_nValue;
                }
            }

            if (nBonusValue > 0)
            {
                nBonusValue *= nMulti;
            }

            // With resource cards, the narration tier comes from the highest card group found, and
            // ShowResultCard carries on with the bonus. VILLA and LV_1 are the starting values
            // used when no group test below matches.
            if (bHaveResource)
            {
                MB_CARD_GRADE grade = MB_CARD_GRADE.LV_1;
                MB_CARDGROUP_TYPE group = MB_CARDGROUP_TYPE.VILLA;
                for (int i = 0; i < listRouletteResultCard.Count; i++)
                {
                    // A landmark card sets the group to LANDMARK. A grade of LV_5 or higher is
                    // recorded as LV_6 and ends the scan; a lower grade only raises the running
                    // maximum.
                    if (MBUtil.IsLandMarkCard(listRouletteResultCard[i].m_nId))
                    {
                        group = MB_CARDGROUP_TYPE.LANDMARK;
                        if (listRouletteResultCard[i].grade >= MB_CARD_GRADE.LV_5)
                        {
                            grade = MB_CARD_GRADE.LV_6;
                            break;
                        }
                        else if (listRouletteResultCard[i].grade > grade)
                        {
                            grade = listRouletteResultCard[i].grade;
                        }
                    }
                    // Once a landmark has been seen, later cards are only checked for a landmark
                    // grade. The >= tests that follow treat the enum's numeric order as rank, so a
                    // group at or above BASIC_LANDMARK, or at or above HOTEL, skips the lower
                    // checks.
                    if (group == MB_CARDGROUP_TYPE.LANDMARK)
                    {
                        continue;
                    }

                    if (MBUtil.IsBasicLandMarkCard(listRouletteResultCard[i]))
                    {
                        group = MB_CARDGROUP_TYPE.BASIC_LANDMARK;
                    }
                    if (group >= MB_CARDGROUP_TYPE.BASIC_LANDMARK)
                    {
                        continue;
                    }
                    if (MBUtil.IsHotelCard(listRouletteResultCard[i]))
                    {
                        group = MB_CARDGROUP_TYPE.HOTEL;
                    }
                    if (group >= MB_CARDGROUP_TYPE.HOTEL)
                    {
                        continue;
                    }
                    if (MBUtil.IsBuildingCard(listRouletteResultCard[i]))
                    {
                        group = MB_CARDGROUP_TYPE.BUILDING;
                    }
                }

                // grade can only be LV_5 or above through the LV_6 set in the loop. Example:
                // landmark cards of grades LV_3 and LV_6 play tier 8, and landmark cards of LV_2
                // and LV_3 play tier 7.
                if (group == MB_CARDGROUP_TYPE.LANDMARK)
                {
                    if (grade >= MB_CARD_GRADE.LV_5)
                    {
                        MBSoundManager.Instance().PlayOneVoice("nar_roulett_tier_8", false);
                    }
                    else
                    {
                        MBSoundManager.Instance().PlayOneVoice("nar_roulett_tier_7", false);
                    }
                }
                else if (group == MB_CARDGROUP_TYPE.BASIC_LANDMARK)
                {
                    MBSoundManager.Instance().PlayOneVoice("nar_roulett_tier_6", false);
                }
                else if (group == MB_CARDGROUP_TYPE.HOTEL)
                {
                    MBSoundManager.Instance().PlayOneVoice("nar_roulett_tier_5", false);
                }
                else if (group == MB_CARDGROUP_TYPE.BUILDING)
                {
                    MBSoundManager.Instance().PlayOneVoice("nar_roulett_tier_4", false);
                }
                else
                {
                    // Tier 3 is the fallback when the resource cards matched none of the group
                    // tests, for example a result made only of user cards.
                    MBSoundManager.Instance().PlayOneVoice("nar_roulett_tier_3", false);
                }

                ShowResultCard(nBonusValue, startType);
            }
            else
            {

                // Without resource cards, narration plays only when there are no result cards at
                // all. It plays tier 2 when a bonus was won; otherwise Random.Range(0, 2) returns
                // 0 or 1 and picks tier 0 or tier 1 with even odds.
                if (!bisBuildCard)
                {
                    if (nBonusValue > 0)
                    {
                        MBSoundManager.Instance().PlayOneVoice("nar_roulett_tier_2", false);
                    }
                    else
                    {
                        MBSoundManager.Instance().PlayOneVoice(UnityEngine.Random.Range(0, 2) == 0 ? "nar_roulett_tier_0" : "nar_roulett_tier_1", false);
                    }

                }

                m_SceneGame.SetBlackBgView(false, false);

                MBChessMan curChessMan = GetCurrentChessMan();
                MBLand curLand = MBLandManager.Instance().GetCurrentLand(true);


                // The bonus is paid from MB_CHESSMAN.NULL to the current chess man at 10000 per
                // point. Example: a bonus of 10 pays 100000. The product is computed in int and
                // then widened to double.
                if (nBonusValue > 0)
                {
                    double nMoney = nBonusValue * 10000;

                    Instance().m_SceneGame.m_objMoneyProcess.PayMoney(MB_CHESSMAN.NULL, curChessMan.e_Order, nMoney);
                }


                // The land's simple roulette building plays for the current chess man whether or
                // not any card came out.
                curLand.SimpleRouletteBuilding(GetCurrentChessMan().e_Order);

                // With a bonus paid, the failure text and the chess man animation run 1.0 s later
                // through DelayFunc; without one they run at once in the else branch. The lambda
                // captures curLand, curChessMan and bisBuildCard as they are now.
                if (nBonusValue > 0)
                {
                    MBGlobal.Instance().DelayFunc(1.0f, () => {
                        if (!bisBuildCard)
                        {
                            MBSoundManager.Instance().PlayOneShot("fail_building", 1);

                            // The failure text prefab is put under the chess man overlay, 264
                            // units above the land's local position.
                            Vector3 pos = curLand.transform.localPosition;
                            string path = MBResConst.IN_GAME_PREFAB_PATH + "Text_Landmark_2";
                            GameObject landMsgTxt = MBUtil.LoadPrefabOrigTransform(path, Instance().m_SceneGame.m_objChessManOver, true);
                            landMsgTxt.transform.localPosition = new Vector3(pos.x, pos.y + 264, pos.z);
                        }

                        // The chess man plays BAD when no result card came out and GOOD otherwise.
                        if (!bisBuildCard)
                        {
                            curChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.BAD);
                        }
                        else
                        {
                            curChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
                        }
                    });                    
                }
                else
                {
                    if (!bisBuildCard)
                    {
                        MBSoundManager.Instance().PlayOneShot("fail_building", 1);

                        Vector3 pos = curLand.transform.localPosition;
                        string path = MBResConst.IN_GAME_PREFAB_PATH + "Text_Landmark_2";
                        GameObject landMsgTxt = MBUtil.LoadPrefabOrigTransform(path, Instance().m_SceneGame.m_objChessManOver, true);
                        landMsgTxt.transform.localPosition = new Vector3(pos.x, pos.y + 264, pos.z);
                    }

                    if (!bisBuildCard)
                    {
                        curChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.BAD);
                    }
                    else
                    {
                        curChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
                    }
                }

                // In the in-game tutorial the next tutorial step is started here instead of
                // finishing the action.
                if (MBTutorialManager.Instance().IsIngameTutorial == true)
                {
                    SetNextTutorialIndex(0);
                }

                // The action is finished here only without a bonus, outside the tutorial, with an
                // action current and while the action state is not INGAMEMSSION. When a bonus is
                // paid, this method does not call ActionFinished.
                if (MBTutorialManager.Instance().IsIngameTutorial == false && MBGamePlayManager.Instance().m_CurAction != null && nBonusValue <= 0)
                {
                    if(MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.INGAMEMSSION)
                        ActionFinish(startType);
                }
            }
        }

        // This check runs after every roulette type. A current chess man whose skill raises its
        // own or an ally's buildings gets the skill popup, called with 3 and itself.
        MBChessMan stateCheckChar = GetCurrentChessMan();

        if (stateCheckChar != null && stateCheckChar.IsCharSkillAction_My_Ally_BuildingUp())
        {
            stateCheckChar.SkillUpPopup(3, stateCheckChar);
        }
                
    }

    // 게임 모드 (매칭 디자인 데이터의 mode)
    public enum MODE_PLAY
    {
        /// <summary>
        /// NORMAL_MODE is the only member, so default(MODE_PLAY), which is 0, names no member.
        /// </summary>
        NORMAL_MODE = 1,
    }

    /// <summary>
    /// Enters a game state: the state timer restarts and the entry work of the state runs; the
    /// per-frame work is in Update. The in-game tutorial has its own states (TutoChangeGameState).
    /// </summary>
    public void ChangeGameState(MB_GAME_STATE e_srcState, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        // The tutorial check comes before e_GameState is written, so in the tutorial this method
        // leaves the main state and timer as they are.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            TutoChangeGameState(e_srcState, startType);
            return;
        }

        Debug.Log1("--------- ChangeGameState : " + e_GameState + " -> " + e_srcState + " time : " + Time.realtimeSinceStartup);

        e_GameState = e_srcState;
        // Every entry resets the timer that the timed states in Update count up against, such as
        // DICE_ROLL, SKILL and MISSION_MOVE.
        f_StateTimer = 0;
        switch (e_srcState)
        {
            case MB_GAME_STATE.SCENE_LOAD:
                // The game camera stays off while loading. Update turns it off again each frame in
                // SCENE_LOAD, and the frame counter it counts with starts here at 0.
                if (GetObjCameraGame() != null)
                {
                    GetObjCameraGame().Enable(false);
                }
                n_LoadSceneDummy = 0;
                MBChessManManager.Instance().LoadInGameChessMan();
                break;
            case MB_GAME_STATE.READY:
            case MB_GAME_STATE.DIRECT_SCENE_READY:
            case MB_GAME_STATE.RECONNECT_LOAD:
                // The three loading states share one coroutine, which is given the state so it can
                // pick its branch. The state itself does nothing per frame.
                MBGlobal.Instance().DelayFunc(InitGameDatas(e_srcState));
                break;
            case MB_GAME_STATE.GAME_START:
                // Update starts the order select once every player has loaded.
                EnableLandDest(false);
                // No chess man is current until the order select picks one, and the land
                // destination markers are off.
                e_ChessManCurrent = MB_CHESSMAN.NULL;
                bReadyOrderselect = true;
                // The room learns that this player has loaded; the order select waits for all.
                MBNetworkTCP.Send_RoomEcho_LoadFinished();
                break;
            case MB_GAME_STATE.SHOW_OPEN_LAND:
                // The order select is over here; the lands open once every player has reported.
                MBNetworkTCP.Send_RoomEcho_LandOpenFinished();
                break;
            // Entered from DICE_START by Update when it is the local turn and the dice can be
            // rolled.
            case MB_GAME_STATE.DICE:
                StartDiceFlow();
                break;
            case MB_GAME_STATE.DICE_PRESSED:
                // Once the dice are pressed, the dice button is turned off.
                obj_GameDiceButton.Enable(false, false);
                break;
            case MB_GAME_STATE.MOVING:
                // startType is passed on, so the movement knows which action moved the chess man,
                // for example LAND_ARRIVAL.
                StartMoving(startType);
                break;
            case MB_GAME_STATE.MOVE_FINISHED:
                // The chess man has arrived: the action that moved it is over.
                if (m_CurAction != null)
                    m_CurAction.ActionFinished(startType);
                break;
            case MB_GAME_STATE.RESULT:
                // The result state clears the dice and its button, and the result coroutines
                // started by PlayGameAction show the results.
                Hide3DDice();
                obj_GameDiceButton.Enable(false, false);
                obj_Dice.PlayDiceUIAni(false);
                break;
            case MB_GAME_STATE.PRICE_RISE_EFFECT:   // 땅치기 이펙트
                // BusterLandUpdate enters this state after it marks the bright lands; every other
                // land is recolored here.
                MBLandManager.Instance().ChangeLandColorExceptBirghtLand(false);
                break;
        }
    }

    /// <summary>
    /// The last action handed to PlayGameAction. UpdateGamePacket compares it with m_CurAction, so
    /// each action plays once even when m_CurAction is set from outside this loop.
    /// </summary>
    private MBAction m_PlayedAction;

    /// <summary>
    /// Plays the in-game actions from the server one at a time: the next one becomes the current
    /// action once the current one has finished. An action made current elsewhere (the gold key
    /// card hands on the next one) is played here.
    /// </summary>
    public void UpdateGamePacket()
    {
        // An action made current elsewhere is played on the next call, and nothing is popped in
        // that frame.
        if (m_CurAction != null && m_CurAction != m_PlayedAction)
        {
            m_PlayedAction = m_CurAction;
            PlayGameAction(m_CurAction);
            return;
        }
        // The queue waits while the current action is unfinished. With no current action, or a
        // finished one, the next action is popped. An empty queue leaves everything as is.
        if (m_CurAction != null && m_CurAction.IsFinished() == false)
            return;

        MBAction action = m_ActionListNetwork.PopAction();
        if (action == null)
            return;

        Debug.Log(MBDebug.TEXT_COLOR.BRIGET_BLUE, "+++++++ Play GameNetwork Packet : " + action.e_Type);

        // Both fields are set to the popped action, so the first check does not play it a second
        // time on the next frame. Example: action A pops and plays; while A is unfinished each
        // call returns early; once A finishes, B pops.
        m_CurAction = m_PlayedAction = action;
        // The finished flag is reset before the action plays, because many cases finish it inside
        // PlayGameAction.
        m_CurAction.InitActionFinished();
        PlayGameAction(m_CurAction);
    }

    /// <summary>
    /// Opens the local player's rank result popup (GAME_RESULT_FINISH, and the bankrupt exit's result).
    /// </summary>
    public void OpenRankResult(FMResultRank rankData)
    {
        // The popup prefab is put under the game UI popup root and filled from rankData with the
        // other three arguments at 0. GAME_RESULT_FINISH calls this with the rank data stored by
        // GAME_RESULT_RANK.
        m_objResultPopup = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_POPUP_PATH + "Popup_Result", m_SceneGame.m_objGameUIPopup, true, 1);
        FMResultPopup resultPopup = m_objResultPopup.GetComponent<FMResultPopup>();
        resultPopup.Init();
        resultPopup.SetData(rankData, 0, 0, 0);
    }

    /// <summary>
    /// Plays one action from the server, as AddGameTutorialAction plays the tutorial's. Byte 0 is
    /// the order of the chess man it belongs to. TURN_START [order, prison turns left + 1 (0:
    /// free)] starts the dice step, DICE_ROLL [order, die 1, die 2] shows the dice, LAND_ARRIVAL
    /// [order] moves the chess man
    /// the dice total, LAND_ARRIVAL_NO_OWNER_SELECTING [order, land id] offers the local player the
    /// land to buy, LAND_ARRIVAL_NO_OWNER_SELECT [order, land id, 1: bought] is a player's choice
    /// done, LAND_ARRIVAL_OTHERS_PASSAGE_DIRECT [order, land id, owner, toll (8)] moves the toll to
    /// the owner, TURN_FINISHED [order, remaining turns] ends the turn, GAME_RESULT [count,
    /// then order and rank (1 first) each] ends the game; GAME_RESULT_RANK [order, win, rank, exp
    /// gained (4), con (4), money (8), result type, rank score (4)] gives a player's rank match result,
    /// GAME_RESULT_FRIENDLY [order, win, default tax (4), sale tax (4), final tax (4), money (8), call
    /// by exit, room server kick] a friendly one, and GAME_RESULT_FINISH opens the local player's
    /// result popup (the friendly one after a friendly result); GOLDKEY_START [order, gold key
    /// id] shows the card drawn. The choices of a turn (stubs/GameServer/TurnPlay.cs gives their
    /// layouts): a ..._SELECTING action asks the player whose turn it is (a popup or the lands to
    /// tap), the ..._SELECT action that follows is the choice done (the player's own sent back, or
    /// the AI player's) and plays its result: OPEN_CARD_INFO builds, TRAVEL_SELECT_RESULT and
    /// GOLDKEY_MOVE_SELECT_RESULT move the chess man, BANKRUPT ends a player's game and
    /// USER_CASH_UPDATE [order, cash (8), total (8)] sets its money; GOLDKEY_PREV_SELECT [gold key
    /// id, ...] is a land tapped for a gold key card's choice, shown on the card's popup before
    /// it is confirmed. The in-game events (missions, last pang, ladder game, skills, lucky choice,
    /// fever, card refill, speed choice) are read as the comment of each case gives. The action
    /// finishes when its state does.
    /// </summary>
    private void PlayGameAction(MBAction action)
    {
        // The chess man is taken from the action itself. The cases below read their values from
        // action.byte_Data at fixed offsets or with a running nOffset, and MBUtil's readers
        // advance nOffset past each value.
        MBChessMan chessMan = action.GetCurrentChessMan();
        switch (action.e_Type)
        {
            case MB_GAME_ACTION.TURN_START:
                e_ChessManCurrent = (MB_CHESSMAN)action.byte_Data[0];
                // The stored count is the byte minus 1. Example: 3 stores 2, and 0 (free) stores
                // -1, which DICE_ROLL in Update treats as not in prison because it is at most 0.
                chessMan.SetPrisonDiceNum(action.byte_Data[1] - 1);
                // Every chess man by order from 0 to n_ChessManNumber - 1 has its user info marked
                // as current or not. Missing orders are skipped.
                for (int i = 0; i < n_ChessManNumber; i++)
                {
                    MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
                    if (objChessMan != null)
                        objChessMan.obj_UserInfo.SetCurrent(objChessMan.e_Order == e_ChessManCurrent);
                }
                // The turn start finishes at once. DICE_START in Update then moves to DICE when it
                // is the local turn, the queue is empty and the dice button is off.
                ChangeGameState(MB_GAME_STATE.DICE_START, MB_GAME_ACTION.TURN_START);
                action.ActionFinished(MB_GAME_ACTION.TURN_START);
                break;
            case MB_GAME_ACTION.DICE_ROLL:
                n_Dice[0] = action.byte_Data[1];
                n_Dice[1] = action.byte_Data[2];
                // The move count is the sum of the two dice. Example: bytes 3 and 4 move the chess
                // man 7 lands.
                chessMan.m_nMoveCount = n_Dice[0] + n_Dice[1];
                chessMan.SetDiceNumber(n_Dice[0], n_Dice[1]);
                chessMan.obj_UserInfo.SetTurnGaugeStart(false);
                m_CurrentDice3D = chessMan.Get3DDice();
                // The 3D dice show only when the chess man has one. The DICE_ROLL state in Update
                // finishes this action once the roll and UI times have passed.
                if (m_CurrentDice3D != null)
                    m_CurrentDice3D.ShowDice(GetDice(0), GetDice(1));
                ChangeGameState(MB_GAME_STATE.DICE_ROLL, MB_GAME_ACTION.DICE_ROLL);
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL:
                // The action is not finished here. MOVING starts the move with LAND_ARRIVAL as its
                // start type, and MOVE_FINISHED finishes it.
                ChangeGameState(MB_GAME_STATE.MOVING, MB_GAME_ACTION.LAND_ARRIVAL);
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_NO_OWNER_SELECTING:
                // Only the local player gets the buy popup, priced at the land's price. The action
                // finishes at once whoever is asked, so the queue goes on while the popup waits
                // for a choice.
                if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                {
                    MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[1]);
                    MBPopupManager.Instance().AddPopup_Buy_Land(chessMan, objLand, objLand.GetPrice(), objLand.GetPrice(), 0, 0);
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_NO_OWNER_SELECT:
                // Byte 2 equal to 1 means the land was bought. The land's owner changes and the
                // price leaves the player's cash while the total is passed on unchanged. Example:
                // cash 500000 and price 200000 leave cash 300000.
                if (action.byte_Data[2] == 1)
                {
                    MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[1]);
                    objLand.ChangeOwner(chessMan.e_Order);
                    FMMoneyFlow.Instance().SetMoney(chessMan.e_Order, chessMan.GetMoneyCash() - objLand.GetPrice(), chessMan.GetMoneyTotal(), false);
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_OTHERS_PASSAGE_DIRECT:
                {
                    // nOffset starts at 2, after the order and land id. It reads the owner's order
                    // byte and then the toll. The toll moves from the payer's cash and total to
                    // the owner's. Example: a toll of 50000 lowers the payer's two values by 50000
                    // and raises the owner's by 50000.
                    int nOffset = 2;
                    MBChessMan objOwner = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)MBUtil.GetUInt8(action.byte_Data, ref nOffset));
                    double dToll = MBUtil.GetInt64(action.byte_Data, ref nOffset);
                    FMMoneyFlow.Instance().SetMoney(chessMan.e_Order, chessMan.GetMoneyCash() - dToll, chessMan.GetMoneyTotal() - dToll, false);
                    FMMoneyFlow.Instance().SetMoney(objOwner.e_Order, objOwner.GetMoneyCash() + dToll, objOwner.GetMoneyTotal() + dToll, false);
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_MINE_BUILDING_SELECTING:
                {
                    // The land id is byte 1, and the building price is read from offset 2. The
                    // popup and the selection state are only for the local player; the action
                    // finishes for everyone.
                    int nOffset = 2;
                    MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[1]);
                    double dBuildPrice = MBUtil.GetInt64(action.byte_Data, ref nOffset);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        MBPopupManager.Instance().AddPopup_CardBuildingSelect(chessMan, objLand, objLand.GetPrice(), dBuildPrice, objLand.GetSellPrice());
                        ChangeGameState(MB_GAME_STATE.BUY_CARD_BUILDING_SELECT, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.OPEN_CARD_INFO:
                {
                    // Layout from offset 1: land id, card id (4), level, grade + 1, base price
                    // (8), toll (8). Example: a grade byte of 1 gives the enum value 0.
                    int nOffset = 1;
                    MBLand objLand = MBLandManager.Instance().GetLandById(MBUtil.GetUInt8(action.byte_Data, ref nOffset));
                    MBInfoCard infoCard = new MBInfoCard();
                    infoCard.m_nId = MBUtil.GetInt32(action.byte_Data, ref nOffset);
                    infoCard.m_nLevel = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                    infoCard.grade = (MB_CARD_GRADE)(MBUtil.GetUInt8(action.byte_Data, ref nOffset) - 1);
                    // Base price and total price start equal. The land's sell price then grows by
                    // the base price, and the toll is set through PriceComplete.
                    infoCard.m_basePrice = infoCard.m_totalPrice = MBUtil.GetInt64(action.byte_Data, ref nOffset);
                    double dToll = MBUtil.GetInt64(action.byte_Data, ref nOffset);
                    objLand.BuildCardBuilding(infoCard, chessMan.e_Order, true);
                    objLand.AddCardList(infoCard);
                    objLand.SetSellPrice(objLand.GetSellPrice() + infoCard.m_basePrice);
                    objLand.PriceComplete(dToll);
                    objLand.UIPriceEnable(true);
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_OTHERS_TO_MINE_SELECTING:
                {
                    // The take-over price is stored on both the land and the chess man, and the
                    // sale money is reset to 0. Only the local player gets the transfer popup,
                    // which is told the land id.
                    int nOffset = 2;
                    MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[1]);
                    double dPrice = MBUtil.GetInt64(action.byte_Data, ref nOffset);
                    objLand.SetLandTransferPrice(dPrice);
                    chessMan.SetOtherLandTransferMoney(dPrice);
                    chessMan.SetOtherLandTransSaleMoney(0);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        MBPopupManager.Instance().AddPopup_Transfer(chessMan, objLand).m_nLandId = objLand.n_Id;
                        ChangeGameState(MB_GAME_STATE.TRANSFER_SELECT, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_OTHERS_TO_MINE_SELECT:
                // A take-over pays the owner: the money process finishes the action.
                if (action.byte_Data[1] == 1)
                {
                    // Byte 1 equal to 1 is a take-over of the land in byte 2, and this branch
                    // leaves the action open. Any other value finishes it here.
                    chessMan.TransferLand(MBLandManager.Instance().GetLandById(action.byte_Data[2]));
                    break;
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_OTHERS_SELL_SELECTING:
                {
                    // Layout from offset 2: the money owed to the land's owner (8), loan possible
                    // (1 byte, 1 is yes), loan game money (8), loan gold (4). Only for the local
                    // player are the sellable lands after these read.
                    int nOffset = 2;
                    MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[1]);
                    chessMan.SetMoneyToDeprived(objLand.e_Owner, MBUtil.GetInt64(action.byte_Data, ref nOffset));
                    chessMan.SetLoanAvailable(MBUtil.GetUInt8(action.byte_Data, ref nOffset) == 1);
                    chessMan.SetLoanGameMoney(MBUtil.GetInt64(action.byte_Data, ref nOffset));
                    chessMan.SetLoanUserDataGold(MBUtil.GetInt32(action.byte_Data, ref nOffset));
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        // The lands on sale with their prices: the fewest that cover the toll are picked.
                        chessMan.m_listPossibleIdx.Clear();
                        chessMan.InitLandSellList();
                        int nCount = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        // C# evaluates arguments left to right, so each pair is read as land id
                        // first and then its price. Example: a count of 2 reads two id-and-price
                        // pairs.
                        for (int i = 0; i < nCount; i++)
                            chessMan.AddSellLand(MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetInt64(action.byte_Data, ref nOffset));
                        chessMan.MakeSellLandCheckList();
                        MBLandManager.Instance().ChangeLandColorExceptChessMans(chessMan.e_Order, false);
                        ChangeGameState(MB_GAME_STATE.SELL_OR_FINISH, action.e_Type);
                        MBPopupManager.Instance().AddPopup_SellSelect(chessMan);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_OTHERS_SELL_SELECT:
                // The sell panel is closed and the state cleared. Byte 2 is the count of lands
                // sold and their ids follow from byte 3. Example: bytes [order, x, 2, 7, 12] sell
                // lands 7 and 12.
                chessMan.RemoveSellPanel();
                ChangeGameState(MB_GAME_STATE.NULL);
                for (int i = 0; i < action.byte_Data[2]; i++)
                    MBLandManager.Instance().GetLandById(action.byte_Data[3 + i]).SellLand();
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.BANKRUPT:
                chessMan.RemoveSellPanel();
                MBSoundManager.Instance().PlayOneVoice("nar_bankrupt", true, chessMan, 0.7f);
                // Bankrupt is given the total before SetMoney sets cash and total to 0, so it sees
                // the amount the player had.
                chessMan.Bankrupt(chessMan.GetMoneyTotal());
                FMMoneyFlow.Instance().SetMoney(chessMan.e_Order, 0, 0, false);
                if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.BANKRUPT);
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.USER_CASH_UPDATE:
                {
                    int nOffset = 1;
                    // Cash is read before total, since C# evaluates arguments left to right.
                    FMMoneyFlow.Instance().SetMoney(chessMan.e_Order, MBUtil.GetInt64(action.byte_Data, ref nOffset), MBUtil.GetInt64(action.byte_Data, ref nOffset), false);
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.PRISON_EXIT_SELECTING:
                {
                    int nOffset = 1;
                    // From offset 1: the exit price (8), then the key byte, where any value above
                    // 0 means the player holds a key.
                    chessMan.SetPrisonExitPrice(MBUtil.GetInt64(action.byte_Data, ref nOffset));
                    chessMan.SetHavePrisonExitKey(MBUtil.GetUInt8(action.byte_Data, ref nOffset) > 0, 0);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                        MBPopupManager.Instance().AddPopup_PrisonSelect(chessMan);
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.PRISON_EXIT_SELECT:
                // Byte 2 above 0 is stored as the prison count and 0 stores -1. Byte 1 picks the
                // way out: 0 with a count left shows the failed roll from bytes 3 and 4, and 2
                // uses the key.
                chessMan.SetPrisonDiceNum(action.byte_Data[2] > 0 ? action.byte_Data[2] : -1);
                if (action.byte_Data[1] == 0 && action.byte_Data[2] > 0)
                {
                    // The dice rolled no double: they show and the chess man stays on the island.
                    n_Dice[0] = action.byte_Data[3];
                    n_Dice[1] = action.byte_Data[4];
                    chessMan.SetDiceNumber(n_Dice[0], n_Dice[1]);
                    m_CurrentDice3D = chessMan.Get3DDice();
                    if (m_CurrentDice3D != null)
                        m_CurrentDice3D.ShowDice(GetDice(0), GetDice(1));
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                        MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.PRISON_FAILED);
                }
                if (action.byte_Data[1] == 2)
                {
                    // The key is used: the card shows and finishes the action.
                    MBLandManager.Instance().obj_ChessmanGoldKey = chessMan;
                    // With the key, the chess man is set as the gold key owner and
                    // ActiveGoldKeyUse leaves the action open. Other choices finish it below.
                    ActiveGoldKeyUse(MB_GOLDKEY_TYPE.PRISON_EXIT);
                    break;
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.TRAVEL_SELECTING:
                {
                    // The travel popup is shown to every player. bMine decides whether the buttons
                    // are set up for choosing (0) or for watching (2), and only the local player's
                    // lands are recolored.
                    bool bMine = chessMan.e_UserType == MB_USER_TYPE.LOCAL;
                    IsTravelSelect = bMine;
                    ChangeGameState(MB_GAME_STATE.TRAVEL_SELECT, action.e_Type);
                    if (bMine)
                        MBLandManager.Instance().ChangeLandColorTravel(false);
                    MBInGamePopupUi popup = MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.TRAVEL_SELECT, bMine);
                    if (popup != null)
                        popup.TravelBtnSetting(bMine ? 0 : 2);
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.TRAVEL_SELECT_RESULT:
                // The chosen land id is byte 1. The popup is removed at once, the target is set,
                // and the fly and plane start. LandEventArrival runs 1.8 s later with this
                // action's type.
                IsTravelSelect = false;
                ChangeGameState(MB_GAME_STATE.NULL);
                MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.TRAVEL_SELECT, 0.0f);
                SetTravelLand(chessMan, action.byte_Data[1]);
                FlyStart(chessMan, action.e_Type);
                // The plane lands the chess man; its arrival finishes the action.
                PlaneFly(chessMan, false);
                MBGlobal.Instance().DelayFunc(1.8f, () => chessMan.LandEventArrival(action.e_Type));
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_START_SELECTING:
                // Byte 1 is the count and the land ids follow from byte 2. Example: byte 1 = 3
                // reads bytes 2 to 4 into m_listPossibleIdx.
                chessMan.m_listPossibleIdx.Clear();
                for (int i = 0; i < action.byte_Data[1]; i++)
                    chessMan.m_listPossibleIdx.Add(action.byte_Data[2 + i]);
                if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                {
                    MBLandManager.Instance().ChangeLandColorStartSelect_new(chessMan);
                    ChangeGameState(MB_GAME_STATE.START_SELECT, action.e_Type);
                    MBInGamePopupUi popup = MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.START_SELECT, true);
                    if (popup != null)
                        popup.StartBtnSetting(0);
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_OLYMPIC_SELECTING:
                // The lands to pick are every land this chess man owns, converted to their ids.
                // Only the local player enters the selection state.
                chessMan.m_listPossibleIdx = MBLandManager.Instance().GetChessManLandList(chessMan.e_Order).ConvertAll(land => land.n_Id);
                if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                {
                    MBLandManager.Instance().ChangeLandColorExceptChessMans(chessMan.e_Order, false);
                    ChangeGameState(MB_GAME_STATE.OLYMPIC_SELECT, action.e_Type);
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.LAND_ARRIVAL_OLYMPIC_SELECT:
                {
                    // The land is byte 2 and its new toll is read from offset 3. The board colors
                    // are restored, the state cleared, and the Con animation played for the chess
                    // man before the land's price and effect update.
                    int nOffset = 3;
                    MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[2]);
                    MBLandManager.Instance().ChangeBlockToNormal();
                    ChangeGameState(MB_GAME_STATE.NULL);
                    PlayConAni(chessMan);
                    objLand.PriceComplete(MBUtil.GetInt64(action.byte_Data, ref nOffset));
                    objLand.BusterEffect();
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.GOLDKEY_MOVE_SELECT_RESULT:
                // The card flies the chess man to the land.
                chessMan.PlayChessManFlyToLandv2(MBLandManager.Instance().GetLandById(action.byte_Data[1]));
                // The action finishes after twice MBConst.CHESSMAN_JUMP_ANI_TIME, by which time
                // the fly has played.
                MBGlobal.Instance().DelayFunc(MBConst.CHESSMAN_JUMP_ANI_TIME * 2, () => action.ActionFinished(action.e_Type));
                break;
            case MB_GAME_ACTION.GOLDKEY_FREE_PASSAGE_SELECTING:
                {
                    int nOffset = 2;
                    // The discounted passage amount is read from offset 2 and the chess man is
                    // marked as able to use the pass. The land in byte 1 is shown on the popup of
                    // the local player only.
                    chessMan.PassSaleMoney = MBUtil.GetInt64(action.byte_Data, ref nOffset);
                    chessMan.eGoldKeyFreePassState = MBChessMan.GoldKeyFreePassState.Possible;
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                        MBPopupManager.Instance().AddPopup_GoldKey_Transfer_new(chessMan, MBLandManager.Instance().GetLandById(action.byte_Data[1]));
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.GOLDKEY_FREE_PASSAGE_SELECT:
                // Byte 1 equal to 1 uses the pass, and ActiveGoldKeyUse leaves the action open;
                // any other value finishes it here.
                if (action.byte_Data[1] == 1)
                {
                    // The pass is used: the card shows and finishes the action.
                    MBLandManager.Instance().obj_ChessmanGoldKey = chessMan;
                    ActiveGoldKeyUse(MB_GOLDKEY_TYPE.PASSAGE_FREE);
                    break;
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.GOLDKEY_MOVE_SELECTING:
                // The lands the card may move the chess man to: the local player taps one.
                chessMan.m_listPossibleIdx.Clear();
                for (int i = 0; i < action.byte_Data[1]; i++)
                    chessMan.m_listPossibleIdx.Add(action.byte_Data[2 + i]);
                // The chess man is set as the gold key owner for all players; only the local
                // player gets the recolored board and the GOLDKEY state.
                MBLandManager.Instance().obj_ChessmanGoldKey = chessMan;
                if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                {
                    MBLandManager.Instance().ChangeLandColorExceptChessMans(chessMan.e_Order, false);
                    ChangeGameState(MB_GAME_STATE.GOLDKEY, action.e_Type);
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECTING:
            case MB_GAME_ACTION.GOLDKEY_EXCHANGE_SELECTING:
            case MB_GAME_ACTION.GOLDKEY_KINGKONG_SELECTING:
                {
                    // The card's land choice: the local player taps a land and confirms on the
                    // card's popup, the others wait.
                    bool bMine = chessMan.e_UserType == MB_USER_TYPE.LOCAL;
                    // The buy-sale candidates are cleared for all three cards. Only the buy-sale
                    // card fills them from byte 1 (count) and the ids from byte 2. m_curGoldKey
                    // records which card the land taps are for.
                    MBLandManager.Instance().InitBuySaleLand();
                    if (action.e_Type == MB_GAME_ACTION.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECTING)
                    {
                        for (int i = 0; i < action.byte_Data[1]; i++)
                            MBLandManager.Instance().AddBuySaleLand(action.byte_Data[2 + i]);
                        m_curGoldKey = MB_CURGOLDKEY_TYPE.OTHER_LAND_BUY_SALE;
                    }
                    else
                        m_curGoldKey = action.e_Type == MB_GAME_ACTION.GOLDKEY_EXCHANGE_SELECTING ? MB_CURGOLDKEY_TYPE.GOLDKEY_EXCHANGE_SELECTING : MB_CURGOLDKEY_TYPE.GOLDKEY_KINGKONG_SELECTING;
                    chessMan.m_nGoldKeyStep = 0;
                    MBLandManager.Instance().obj_ChessmanGoldKey = chessMan;
                    if (bMine)
                    {
                        MBLandManager.Instance().ChangeLandColorGoldKeySelect(chessMan.e_Order);
                        ChangeGameState(MB_GAME_STATE.GOLDKEY, action.e_Type);
                    }
                    MBPopupManager.Instance().AddPopup_GoldkeyInfo(bMine);
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.GOLDKEY_SELECTING_NATION:
                {
                    // A land of another's to pick on the board for the card, on its popup.
                    bool bMine = chessMan.e_UserType == MB_USER_TYPE.LOCAL;
                    chessMan.m_listPossibleIdx.Clear();
                    // Byte 2 is the count and the ids follow from byte 3. The land manager gets a
                    // copy of the list, so a later Clear of the chess man's list leaves it as it
                    // is.
                    for (int i = 0; i < action.byte_Data[2]; i++)
                        chessMan.m_listPossibleIdx.Add(action.byte_Data[3 + i]);
                    MBLandManager.Instance().m_listGoldkeySelectPossibleLand = new List<int>(chessMan.m_listPossibleIdx);
                    m_curGoldKey = MB_CURGOLDKEY_TYPE.GOLDKEY_SELECTING;
                    // The select popup opens for every player with the card id from byte 1 and the
                    // chess man's order.
                    MBPopupManager.Instance().AddPopup_GoldkeySelect(bMine, action.byte_Data[1], (int)chessMan.e_Order);
                    if (bMine)
                    {
                        MBLandManager.Instance().ChangeLandColorExceptChessMans(chessMan.e_Order, false);
                        ChangeGameState(MB_GAME_STATE.GOLDKEY_SELECTING_NATION, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.GOLDKEY_PREV_SELECT:
                {
                    // [gold key id, order, 1, land, step, 0]: the land tapped shows on the card's popup;
                    // [lucky id, order, 1, land, option, 1]: the land tapped for the lucky choice.
                    MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[3]);
                    // Byte 5 picks the popup. 1 updates the lucky popup, and otherwise
                    // IsGoldKeySelect on byte 0 chooses the gold key select popup or the gold key
                    // info popup. Each one shows the land from byte 3.
                    if (action.byte_Data[5] == 1)
                        MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LUCKY_SELECT).GetComponent<FMLuckySelect>().SetSelectText(objLand);
                    else if (IsGoldKeySelect(action.byte_Data[0]))
                    {
                        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_SELECT);
                        if (popup != null)
                            popup.GetComponent<FMGoldKeySelect>().SetSelectText(objLand);
                    }
                    else
                    {
                        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
                        if (popup != null)
                            popup.PopupSetting(MB_POPUP_TYPE.GOLDKEY_INFO, objLand.n_Id, true, true);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT:
            case MB_GAME_ACTION.GOLDKEY_EXCHANGE_SELECT:
            case MB_GAME_ACTION.GOLDKEY_KINGKONG_SELECT:
                {
                    // All three results restore the board, close the info popup and clear the gold
                    // key mode and the state before their own effect plays.
                    MBLandManager.Instance().ChangeBlockToNormal();
                    MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO, 0.0f);
                    m_curGoldKey = MB_CURGOLDKEY_TYPE.NULL;
                    ChangeGameState(MB_GAME_STATE.NULL);
                    if (action.e_Type == MB_GAME_ACTION.GOLDKEY_KINGKONG_SELECT)
                    {
                        // The land loses its buildings and its toll falls.
                        int nOffset = 2;
                        MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[1]);
                        objLand.DestroyAllBuilding();
                        objLand.RemoveCardList();
                        objLand.PriceComplete(MBUtil.GetInt64(action.byte_Data, ref nOffset));
                    }
                    else if (action.byte_Data[1] == 1 && action.e_Type == MB_GAME_ACTION.GOLDKEY_EXCHANGE_SELECT)
                    {
                        MBLand objMine = MBLandManager.Instance().GetLandById(action.byte_Data[2]);
                        MBLand objOther = MBLandManager.Instance().GetLandById(action.byte_Data[3]);
                        // The other land's owner is saved before the first ChangeOwner, so the two
                        // owners can swap. Example: mine owned by A and other owned by B end up as
                        // other owned by A and mine owned by B.
                        MB_CHESSMAN eOwner = objOther.e_Owner;
                        objOther.ChangeOwner(chessMan.e_Order);
                        objMine.ChangeOwner(eOwner);
                    }
                    else if (action.byte_Data[1] == 1)
                    {
                        // The purchase pays the owner: the money process finishes the action.
                        int nOffset = 3;
                        MBLand objLand = MBLandManager.Instance().GetLandById(action.byte_Data[2]);
                        objLand.SetLandTransferPrice(MBUtil.GetInt64(action.byte_Data, ref nOffset));
                        chessMan.TransferLand(objLand);
                        break;
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.GOLDKEY_SELECT_NATION:
                // The card's effect on the land finishes the action.
                ChangeGameState(MB_GAME_STATE.NULL);
                // The card id is byte 1 and the land is byte 3. GoldKeySelect plays the card's
                // effect.
                FMGamePlayAction.Instance().GoldKeySelect(chessMan, MBLandManager.Instance().GetLandById(action.byte_Data[3]), action.byte_Data[1]);
                break;
            case MB_GAME_ACTION.GOLDKEY_START:
                // The card is looked up by the id in byte 1. List.Find returns null when no card
                // has that id.
                chessMan.SetGoldKey(MBGoldKey.l_GoldKey.Find(obj => obj.n_Id == action.byte_Data[1]));
                MBLandManager.Instance().obj_ChessmanGoldKey = chessMan;
                MBCardGoldkeyUI.Instance().m_nGoldKeyIdx = action.byte_Data[1];
                MBCardGoldkeyUI.Instance().EnableBefore(true);
                MBCardGoldkeyUI.Instance().EnableInfo(false);
                MBCardGoldkeyUI.Instance().SetCardInfo();
                // The action stays open in the GOLDKEY state, where Update calls the card UI's
                // Update each frame.
                ChangeGameState(MB_GAME_STATE.GOLDKEY, MB_GAME_ACTION.GOLDKEY_START);
                break;
            case MB_GAME_ACTION.TURN_FINISHED:
                // The count comes after each player's turn: the popup shows when it comes down to 5 or 10.
                if (action.byte_Data[1] != m_nCurTurn && (action.byte_Data[1] == 5 || action.byte_Data[1] == 10))
                    MBPopupManager.Instance().AddPopup_RemainTurn(action.byte_Data[1], false, 0);
                // The scene's remaining count is set from byte 1 whether or not the popup showed.
                // The action finishes after TURN_OVER is entered.
                m_SceneGame.SetRemainTurn(action.byte_Data[1]);
                ChangeGameState(MB_GAME_STATE.TURN_OVER, MB_GAME_ACTION.TURN_FINISHED);
                action.ActionFinished(MB_GAME_ACTION.TURN_FINISHED);
                break;
            case MB_GAME_ACTION.GAME_RESULT:
                // Byte 0 is the player count, and each player takes two bytes from byte 1.
                // Example: a count of 2 reads orders at bytes 1 and 3 and ranks at bytes 2 and 4.
                // Rank 1 is stored as order value 0.
                for (int i = 0; i < action.byte_Data[0]; i++)
                {
                    MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)action.byte_Data[1 + i * 2]);
                    int nRank = action.byte_Data[2 + i * 2];
                    objChessMan.SetMyRank((MB_CHESSMAN)(nRank - 1));
                    objChessMan.SetRank(nRank);
                    objChessMan.obj_UserInfo.SetRank(nRank);
                }
                m_SceneGame.SetExitBtn(false);
                ChangeGameState(MB_GAME_STATE.RESULT, MB_GAME_ACTION.GAME_RESULT);
                // The exit button is hidden and the result coroutine is told whether the local
                // player came first, that is whose rank maps to ORDER_0. This action is not
                // finished here.
                MBGlobal.Instance().DelayFunc(FMGamePlayAction.Instance().Result_Normal(eGAME_RESULT_TYPE.GAME_RESULT_TYPE_TURN_END,
                    MBChessManManager.Instance().GetLocalUser().GetMyRank() == MB_CHESSMAN.ORDER_0));
                break;
            case MB_GAME_ACTION.GAME_RESULT_RANK:
                {
                    // Reading starts at offset 0, so the first byte read is the order.
                    int nOffset = 0;
                    FMResultRank rankData = new FMResultRank();
                    rankData.SetData(MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetUInt8(action.byte_Data, ref nOffset),
                        MBUtil.GetInt32(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset), 0, 0, 0, MBUtil.GetInt32(action.byte_Data, ref nOffset), 0, 0, 0, MBUtil.GetInt64(action.byte_Data, ref nOffset),
                        0, 0, 0, 0, 0, 0, new List<FMScoreData>(), MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset), false, false);
                    chessMan.SetMyRank((MB_CHESSMAN)(rankData.m_nRank - 1));
                    chessMan.SetRank(rankData.m_nRank);
                    chessMan.obj_UserInfo.SetRank(rankData.m_nRank);
                    // A rank for another player only updates that player's rank display and
                    // finishes. The local player's data is kept in m_rankResultData for
                    // GAME_RESULT_FINISH, and the rank result coroutine runs with the action still
                    // open.
                    if (chessMan != MBChessManManager.Instance().GetLocalUser())
                    {
                        action.ActionFinished(action.e_Type);
                        break;
                    }
                    m_rankResultData = rankData;
                    m_SceneGame.SetExitBtn(false);
                    ChangeGameState(MB_GAME_STATE.RESULT, MB_GAME_ACTION.GAME_RESULT_RANK);
                    MBGlobal.Instance().DelayFunc(FMGamePlayAction.Instance().Result_Rank(rankData));
                }
                break;
            case MB_GAME_ACTION.GAME_RESULT_FRIENDLY:
                {
                    int nOffset = 1;
                    // Only the local player's friendly result is read and kept; the action
                    // finishes for every player.
                    if (chessMan == MBChessManManager.Instance().GetLocalUser())
                    {
                        m_friendLyResultData = new FMResultFriendly();
                        m_friendLyResultData.SetData(MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset),
                            MBUtil.GetInt32(action.byte_Data, ref nOffset), MBUtil.GetInt64(action.byte_Data, ref nOffset), MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetUInt8(action.byte_Data, ref nOffset));
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            case MB_GAME_ACTION.GAME_RESULT_FINISH:
                // A stored friendly result takes priority and is cleared once shown, so a later
                // finish falls back to the rank popup.
                if (m_friendLyResultData != null)
                {
                    m_objResultPopup = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_POPUP_PATH + "Popup_Result_friendly", m_SceneGame.m_objGameUIPopup, true, 1);
                    FMResultPopupFriendly friendlyPopup = m_objResultPopup.GetComponent<FMResultPopupFriendly>();
                    friendlyPopup.Init();
                    friendlyPopup.SetData(m_friendLyResultData);
                    m_friendLyResultData = null;
                }
                else
                {
                    OpenRankResult(m_rankResultData);
                }
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.GAME_RESULT_COMPETITION:
                // The competition result coroutine gets the whole action and leaves it open here.
                MBGlobal.Instance().DelayFunc(ComGameResult(action));
                break;
            // [order, mission type, mission id, group count, then per group: land and owner (255:
            // none) three times, winner, reward type, reward amount (8)]; the first one sets the
            // scene's mission popup up. The popup ends the action once it has shown.
            case MB_GAME_ACTION.INGAME_MISSION_INFO:
                {
                    int nOffset = 1;
                    // bInit is taken before the list is cleared, so only the first mission info,
                    // with an empty list, builds the popup's main view, nation, title and reward.
                    // The reward comes from group 0, so at least one group must be sent or the
                    // list index throws ArgumentOutOfRangeException.
                    bool bInit = m_listMissionInfoData.Count == 0;
                    m_MissionClass = m_SceneGame.m_objPopupMission.GetComponent<MBInGameMission>();
                    m_MissionClass.m_nCurType = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                    m_MissionClass.m_nMissionId = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                    m_MissionClass.m_nGroupCnt = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                    m_listMissionInfoData.Clear();
                    for (int i = 0; i < m_MissionClass.m_nGroupCnt; i++)
                    {
                        MissionLandInfo info = new MissionLandInfo();
                        info.nGroupId = i;
                        info.nLandId1 = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.nLandOwner1 = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.nLandId2 = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.nLandOwner2 = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.nLandId3 = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.nLandOwner3 = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.nResultOrder = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.nRewardType = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
                        info.dRewardAmount = MBUtil.GetInt64(action.byte_Data, ref nOffset);
                        m_listMissionInfoData.Add(info);
                    }
                    m_MissionClass.m_nRewardType = m_listMissionInfoData[0].nRewardType;
                    m_MissionClass.m_dRewardAmount = m_listMissionInfoData[0].dRewardAmount;
                    if (bInit)
                    {
                        m_MissionClass.SetObjMainMission();
                        m_MissionClass.SetNation();
                        m_MissionClass.SetTitleText();
                        m_MissionClass.SetRewardText();
                    }
                    m_MissionClass.SetContensMissionNew(bInit);
                }
                break;
            // [order, land, mission kind]
            case MB_GAME_ACTION.LAND_MISSION_ACTIVE:
                // The land in byte 1 plays the mission effect for the kind in byte 2, and the
                // action finishes at once.
                MBLandManager.Instance().GetLandById(action.byte_Data[1]).MissionLandEffect(action.byte_Data[2]);
                action.ActionFinished(action.e_Type);
                break;
            // [order, state, count, then per player: order, rank (0: the leader)]; a no ends it with
            // the popup telling it cannot be played.
            case MB_GAME_ACTION.LAST_PANG_STATE:
                {
                    List<Popup_LastPang.LastPangData> listData = new List<Popup_LastPang.LastPangData>();
                    // Byte 2 is the player count, and each player takes two bytes from byte 3.
                    // Example: a count of 3 reads bytes 3 to 8.
                    for (int i = 0; i < action.byte_Data[2]; i++)
                    {
                        Popup_LastPang.LastPangData data = new Popup_LastPang.LastPangData();
                        data.order = (MB_CHESSMAN)action.byte_Data[3 + i * 2];
                        data.rank = (MB_CHESSMAN)action.byte_Data[4 + i * 2];
                        listData.Add(data);
                    }
                    if (action.byte_Data[1] == (byte)eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_NO)
                        MBPopupManager.Instance().AddPopup_End();
                    // The last pang popup returns its show time, and the action finishes after
                    // that delay. When the state byte is LAST_PANG_GAMETYPE_NO, the end popup is
                    // added first.
                    float fDelay = MBPopupManager.Instance().AddPopup_LastPang().GetComponent<Popup_LastPang>().SetLastPangInfo(action.byte_Data[1], listData);
                    MBGlobal.Instance().DelayFunc(fDelay, () => action.ActionFinished(action.e_Type));
                }
                break;
            // [order, then as COMM_RESTART_LADDER_INFO (MBNetworkTCP.OpenLadderGame)]
            case MB_GAME_ACTION.LADDER_GAME_INFO:
                {
                    int nOffset = 1;
                    // OpenLadderGame reads the ladder info from offset 1 and gets a callback that
                    // finishes this action.
                    MBNetworkTCP.OpenLadderGame(action.byte_Data, ref nOffset, () => action.ActionFinished(action.e_Type));
                }
                break;
            // [order, join type, 0: taken (1: no money), line, 1: an AI's]
            case MB_GAME_ACTION.LADDER_GAME_SELECT_FAIL:
                // The ladder popup must be open, because its component is used without a null
                // check.
                MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME).GetComponent<Popup_LadderGameWnd>().OnRcvLadderGameSelectFail(chessMan, action.byte_Data[1], action.byte_Data[2], action.byte_Data[3], action.byte_Data[4] == 1);
                action.ActionFinished(action.e_Type);
                break;
            // [order, join type, 1: an AI's]
            case MB_GAME_ACTION.LADDER_RETRY_SELECT:
                MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME).GetComponent<Popup_LadderGameWnd>().OnRcvLadderRetrySelct(chessMan, action.byte_Data[1], action.byte_Data[2] == 1);
                action.ActionFinished(action.e_Type);
                break;
            // [order, 1: the last round, then the players and lines (MBNetworkTCP.ReadLadderUsers,
            // ReadLadderResults)]; the last round closes the game, paying its winners.
            case MB_GAME_ACTION.LADDER_GAME_RESULT:
                {
                    int nOffset = 2;
                    // Users are read from offset 2 and the results after them. The callback closes
                    // the ladder on the last round before it finishes the action.
                    bool bLast = action.byte_Data[1] == 1;
                    Popup_LadderGameWnd ladder = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME).GetComponent<Popup_LadderGameWnd>();
                    List<Popup_LadderGameWnd.LadderUserData> listUser = MBNetworkTCP.ReadLadderUsers(action.byte_Data, ref nOffset);
                    ladder.StartCoroutine(ladder.OnRcvLadderGameResult(listUser, MBNetworkTCP.ReadLadderResults(action.byte_Data, ref nOffset, new Dictionary<int, int>()), bLast,
                        MBChessManManager.Instance().GetLocalUser().e_Order, () =>
                        {
                            if (bLast)
                                ladder.CloseStart();
                            action.ActionFinished(action.e_Type);
                        }));
                }
                break;
            // [order, building skill id]; the action ends in the SKILL state.
            case MB_GAME_ACTION.BUILD_SKILL:
                // The skill id from byte 1 is kept in m_emCurrentValidSkill. The SKILL state in
                // Update finishes the action after MBConst.SKILL_DELAY_TIME, clears the state and
                // resets the skill.
                m_emCurrentValidSkill = (GAME_SKILL_BUILDING_CARD)action.byte_Data[1];
                MBPopupManager.Instance().AddPopup_Skill(action.byte_Data[1]);
                PlaySkillVoice(chessMan, m_emCurrentValidSkill, true);
                ChangeGameState(MB_GAME_STATE.SKILL, action.e_Type);
                break;
            // [order, building skill]: the player picks another's land for it.
            case MB_GAME_ACTION.BD_SKILL_USER_LAND_SELECTING:
                // The skill is recorded for every player; only the local player gets the select
                // popup, the recolored board and the selecting state.
                m_emCurrentValidSkill = (GAME_SKILL_BUILDING_CARD)action.byte_Data[1];
                if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                {
                    MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.BUILD_SKILL_SELECT);
                    MBLandManager.Instance().ChangeLAndColorBuildSkill(chessMan.e_Order);
                    ChangeGameState(MB_GAME_STATE.BD_SKILL_USER_LAND_SELECTING, action.e_Type);
                }
                action.ActionFinished(action.e_Type);
                break;
            // [order, character skill, experience (4)]
            case MB_GAME_ACTION.USER_SKILL_ACTIVE:
                {
                    int nOffset = 1;
                    // The skill byte is read before the experience (4). The USER_SKILL state in
                    // Update finishes the action on the next update, because its threshold is 0.
                    chessMan.AddCharSkillAction((GAME_SKILL_USER)MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset));
                    ShowAllyBuildingUpSkillPopups();
                    ChangeGameState(MB_GAME_STATE.USER_SKILL, action.e_Type);
                }
                break;
            // [order, nation skill id (4), count, lands the player may pick]
            case MB_GAME_ACTION.LANDITEM_SELECTING:
                {
                    int nOffset = 1;
                    // The nation skill id (4) is read from offset 1, and the pickable lands after
                    // it go to the land manager for all players.
                    int nSkillIdx = MBUtil.GetInt32(action.byte_Data, ref nOffset);
                    MBLandManager.Instance().m_listSkillMovePossibleLand = ReadLandList(action.byte_Data, ref nOffset);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        MBPopupManager.Instance().AddPopup_NationSKillSelect(chessMan, nSkillIdx);
                        MBLandManager.Instance().SetSkillDarkLand();
                        ChangeGameState(MB_GAME_STATE.LANDITEM_SELECT, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            // A choice sent back, the player's or the one the server made when the time ran out,
            // closes its popup: [order, 1: chosen, land, nation skill id (4)], [order, skill, land],
            // [order, 1: chosen, target, land], [order, 1: refill], [order, land].
            case MB_GAME_ACTION.LANDITEM_SELECT:
                // The nation skill select, building skill select and speed select results also
                // restore the board colors. The V2 select and the refill select only close their
                // popups.
                MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT, 0f);
                MBLandManager.Instance().ChangeBlockToNormal();
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.BD_SKILL_USER_LAND_SELECT:
                MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.BUILD_SKILL_SELECT, 0f);
                MBLandManager.Instance().ChangeBlockToNormal();
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.LANDITEM_SELECT_V2:
                MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT_V2, 0f);
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.BUILDING_REFILL_SELECT:
                MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.YES_OR_NO, 0f);
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.SPEED_SELECT:
                MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.SPEED_SELECT, 0f);
                MBLandManager.Instance().ChangeBlockToNormal();
                action.ActionFinished(action.e_Type);
                break;
            case MB_GAME_ACTION.SPECIAL_MISSION_SELECT:
                MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.SPMISSION_SELECT, 0f);
                // The special mission result clears its pickable land list as well as its popup.
                MBLandManager.Instance().ClearListSpeedSelectLand();
                action.ActionFinished(action.e_Type);
                break;
            // [order, nation skill id (4)]
            case MB_GAME_ACTION.LANDITEM_SELECTING_V2:
                {
                    int nOffset = 1;
                    int nSkillIdx = MBUtil.GetInt32(action.byte_Data, ref nOffset);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        MBPopupManager.Instance().AddPopup_Skill_Select(chessMan.e_Order, nSkillIdx);
                        ChangeGameState(MB_GAME_STATE.LANDITEM_SELECT_V2, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            // [order, lucky id, select type, count, lands the player may pick]
            case MB_GAME_ACTION.LUCKY_SELECTING:
                {
                    // nOffset starts at 3, after the order, lucky id and select type. The popup
                    // gets the lucky id (byte 1), the order (byte 0) and the select type (byte 2).
                    int nOffset = 3;
                    MBLandManager.Instance().m_listLuckSelectPossibleLand = ReadLandList(action.byte_Data, ref nOffset);
                    MBPopupManager.Instance().AddPopup_LuckySelect(chessMan.e_UserType == MB_USER_TYPE.LOCAL, action.byte_Data[1], action.byte_Data[0], action.byte_Data[2]);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        MBLandManager.Instance().SetDarkBright(MBLandManager.Instance().m_listLuckSelectPossibleLand);
                        ChangeGameState(MB_GAME_STATE.LUCKY_SELECTING_NATION, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            // [order, lucky id, 1, land]; the lucky play ends the action.
            case MB_GAME_ACTION.LUCKY_SELECT:
                // The lucky id is byte 1 and the land is byte 3. LuckySelect plays and finishes
                // the action.
                FMGamePlayAction.Instance().LuckySelect(chessMan, MBLandManager.Instance().GetLandById(action.byte_Data[3]), action.byte_Data[1]);
                break;
            // [order, lucky id]
            case MB_GAME_ACTION.LUCKY_EFFECT:
                m_SceneGame.PlayLuckySkill(chessMan, action.byte_Data[1]);
                m_SceneGame.PlayLuckyEffect();
                action.ActionFinished(action.e_Type);
                break;
            // [order, reason, added (4), extra (4), total (4)]
            case MB_GAME_ACTION.FEVER_GAUGE:
                {
                    int nOffset = 1;
                    // Reason, added, extra and total are read in that order from offset 1.
                    obj_GameDiceFever.SetFeverGauge(chessMan.e_Order, (eFEVER_GAUGE)MBUtil.GetUInt8(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset),
                        MBUtil.GetInt32(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset));
                    action.ActionFinished(action.e_Type);
                }
                break;
            // [order, 0: used (else the error), total (4)]
            case MB_GAME_ACTION.FEVER_ACTION_RES:
                {
                    int nOffset = 2;
                    // The result byte 1 is passed as is, and the total is read from offset 2.
                    obj_GameDiceFever.SetFeverAction(chessMan.e_Order, action.byte_Data[1], MBUtil.GetInt32(action.byte_Data, ref nOffset));
                    action.ActionFinished(action.e_Type);
                }
                break;
            // [order, state, mission id, success type, 1: the first, focus line, count, then per
            // land: land, count, orders on it; count, reward lands]: the competition's mission, or
            // the speed mode's special mission.
            case MB_GAME_ACTION.COMPETITION_MISSION_INFO:
            case MB_GAME_ACTION.SPECIAL_MISSION_INFO:
                {
                    FMCompetitionMission mission;
                    // Both mission kinds fill an FMCompetitionMission. The one used is also kept
                    // in m_competitionMissionClass or m_SPMissionClass for later actions.
                    if (action.e_Type == MB_GAME_ACTION.COMPETITION_MISSION_INFO)
                        mission = m_competitionMissionClass = m_SceneGame.m_objCompetitionMission.GetComponent<FMCompetitionMission>();
                    else
                        mission = m_SPMissionClass = m_SceneGame.m_objSPMission.GetComponent<FMSpecialMission>();
                    if (action.byte_Data[4] == 1)
                        mission.InitData();
                    // Offset 6 skips the six header bytes read by index in setData. Each land
                    // entry is a land id followed by a land list of orders, and the reward lands
                    // come last.
                    int nOffset = 6;
                    mission.ClearLandInfo();
                    for (int i = MBUtil.GetUInt8(action.byte_Data, ref nOffset); i > 0; i--)
                        mission.AddLandInfo(MBUtil.GetUInt8(action.byte_Data, ref nOffset), ReadLandList(action.byte_Data, ref nOffset));
                    mission.ClearRewardLandInfo();
                    foreach (int nLandId in ReadLandList(action.byte_Data, ref nOffset))
                        mission.AddRewardLandInfo(nLandId);
                    mission.setData(action.byte_Data[1], action.byte_Data[2], action.byte_Data[3], action.byte_Data[4] == 1, action.byte_Data[5]);
                    // A first mission and a success end the action once shown; a renewal at once.
                    if (action.byte_Data[4] == 0 && action.byte_Data[1] != 2)
                        action.ActionFinished(action.e_Type);
                }
                break;
            // [order, count, then per player: order, combos]
            case MB_GAME_ACTION.COMPETITION_MISSION_INFO_COMBO:
                // Each combo info replaces the whole list. Each player takes two bytes from byte
                // 2. m_competitionMissionClass must have been set by an earlier
                // COMPETITION_MISSION_INFO.
                m_listComboMission = new List<FMComboMission>();
                for (int i = 0; i < action.byte_Data[1]; i++)
                {
                    FMComboMission combo = new FMComboMission();
                    combo.eOrder = (MB_CHESSMAN)action.byte_Data[2 + i * 2];
                    combo.nCnt = action.byte_Data[3 + i * 2];
                    m_listComboMission.Add(combo);
                }
                m_competitionMissionClass.SetComboIcon();
                action.ActionFinished(action.e_Type);
                break;
            // [order]
            case MB_GAME_ACTION.BUILDING_REFILL_SELECTING:
                if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    MBPopupManager.Instance().AddPopup_CardRefillSelect();
                action.ActionFinished(action.e_Type);
                break;
            // [order, count, lands the player may pick]
            case MB_GAME_ACTION.SPEED_SELECTING:
                {
                    int nOffset = 1;
                    // The pickable lands go to the land manager for every player; only the local
                    // player gets the popup, the darkened board and the selection state.
                    MBLandManager.Instance().m_listSpeedMovePossibleLand = ReadLandList(action.byte_Data, ref nOffset);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.SPEED_SELECT).SpeedBtnSetting(0);
                        MBLandManager.Instance().SetSpeedDarkLand();
                        ChangeGameState(MB_GAME_STATE.SPEED_SELECT, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            // [order of the teammate asked, reason (0 toll, 1 tax, 2 mission), round, multiplier
            // (tenths), amount (8)]
            case MB_GAME_ACTION.COUPLE_PAYFOR_SELECTING:
                {
                    int nOffset = 4;
                    // The amount is read from offset 4. The multiplier byte is in tenths, so 15
                    // gives 1.5. The round comes from byte 2 and the reason from byte 1.
                    MBPopupManager.Instance().AddPopup_angelSelecting(chessMan, MBUtil.GetInt64(action.byte_Data, ref nOffset), action.byte_Data[2], action.byte_Data[3] / 10f, action.byte_Data[1]);
                    action.ActionFinished(action.e_Type);
                }
                break;
            // [order, 0: pays (1: does not)]
            case MB_GAME_ACTION.COUPLE_PAYFOR_SELECT:
                MBPopupManager.Instance().RemoveAngelSelectPopup();
                action.ActionFinished(action.e_Type);
                break;
            // [order, count, lands the player may pick]
            case MB_GAME_ACTION.SPECIAL_MISSION_SELECTING:
                {
                    int nOffset = 1;
                    // The speed select land list is cleared and filled again with the special
                    // mission's pickable lands for every player.
                    MBLandManager.Instance().ClearListSpeedSelectLand();
                    foreach (int nLandId in ReadLandList(action.byte_Data, ref nOffset))
                        MBLandManager.Instance().AddListSpeedSelectLand(nLandId);
                    if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
                    {
                        MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.SPMISSION_SELECT).SPMissionBtnSetting(0);
                        ChangeGameState(MB_GAME_STATE.SPECIAL_MISSION_SELECT, action.e_Type);
                    }
                    action.ActionFinished(action.e_Type);
                }
                break;
            default:
                // An action this client does not play is passed over.
                action.ActionFinished(action.e_Type);
                break;
        }
    }

    // A count, then as many land ids.
    static List<int> ReadLandList(byte[] data, ref int nOffset)
    {
        // The first byte is the count and each id takes one byte after it. Example: bytes [2, 7,
        // 12] give [7, 12] and advance nOffset by 3. A count of 0 gives an empty list.
        List<int> listLand = new List<int>();
        for (int i = MBUtil.GetUInt8(data, ref nOffset); i > 0; i--)
            listLand.Add(MBUtil.GetUInt8(data, ref nOffset));
        return listLand;
    }

    /// <summary>
    /// Runs each frame. The roulette delay and the popup delay always tick. After that, an active
    /// tutorial manager, the in-game tutorial or a timeScale of 0 or less return before the state
    /// work, and also before the land, popup and packet updates at the end.
    /// </summary>
    public void Update()
    {
        // fDelayTimer counts only while a delay is set. Once it passes the delay with
        // m_bOtherRoulette set, both timers reset and ShowOtherResultCard2 runs once.
        if (fShowAnotherCardDelay > 0.0f)
        {
            fDelayTimer += Time.deltaTime;
            if (fDelayTimer > fShowAnotherCardDelay && m_bOtherRoulette)
            {
                m_bOtherRoulette = false;
                fShowAnotherCardDelay = 0.0f;
                fDelayTimer = 0.0f;
                ShowOtherResultCard2();
            }
        }

        if (bPopupDelay)
        {
            fPopupDelayTimer += Time.deltaTime;

            // The flag clears once the timer passes m_bPopupDelay; fPopupDelayTimer is not reset
            // here.
            if (fPopupDelayTimer > m_bPopupDelay)
            {
                bPopupDelay = false;
            }
        }



        // An active tutorial manager stops the whole update, so no queued action plays until it
        // closes.
        if (null != m_objTutorialManager && m_objTutorialManager.IsActive())
            return;

        // 인게임 튜토리얼 처리
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            TutoUpdate();
            return;
        }

        MBChessMan obj_Chessman;
        if (Time.timeScale <= 0)
            return;

        float fDeltaTime = Time.deltaTime;

        // The building flag uses real time, so it clears after MBConst.BUILDING_SIN_VALUE_MAX
        // seconds even if timeScale changes.
        if (m_bCreateBuilding && Time.realtimeSinceStartup - m_fStartBuildTime > MBConst.BUILDING_SIN_VALUE_MAX)
        {
            m_bCreateBuilding = false;
        }

        switch (e_GameState)
        {
            case MB_GAME_STATE.SCENE_LOAD:
                {
                    if (GetObjCameraGame() != null)
                    {
                        GetObjCameraGame().Enable(false);
                    }

                    // Five frames are counted once every scene part has loaded. Example: the fifth
                    // such frame moves to DIRECT_SCENE_READY on a direct login and to
                    // SCENE_LOAD_FINISHED otherwise.
                    if (IsGameSceneAllLoaded())
                    {
                        n_LoadSceneDummy++;
                        if (n_LoadSceneDummy >= 5)
                        {
                            n_LoadCount = 0;

                            if (MBGlobal.Instance().IsDirectLogin)
                            {
                                Instance().ChangeGameState(MB_GAME_STATE.DIRECT_SCENE_READY, MB_GAME_ACTION.NONE);
                            }
                            else
                            {
                                Instance().ChangeGameState(MB_GAME_STATE.SCENE_LOAD_FINISHED, MB_GAME_ACTION.NONE);
                            }
                        }
                    }
                }
                break;
            case MB_GAME_STATE.DIRECT_SCENE_LOAD:
                break;
            case MB_GAME_STATE.SCENE_LOAD_FINISHED:
                {
                    // Bank levels are set up, and READY starts the loading coroutine in the same
                    // frame.
                    MBEventLand.Instance().InitBankLev();

                    Instance().ChangeGameState(MB_GAME_STATE.READY, MB_GAME_ACTION.NONE);
                }
                break;
            case MB_GAME_STATE.READY:
                break;
            case MB_GAME_STATE.GAME_START:
                f_StateTimer += fDeltaTime;
                // bReadyOrderselect is set on entering GAME_START. When every player has loaded,
                // the waiting text goes away and the order select plays once. In a competition it
                // also waits for IsReceiveOrderInfo.
                if (bReadyOrderselect == true)
                {
                    bLoadFinished = IsLoadFinishedCheck();
                    if (bLoadFinished)
                    {
                        if (Instance().m_SceneGame.m_objWatingText != null)
                        {
                            MBUtil.DestroyObject(Instance().m_SceneGame.m_objWatingText);
                            Instance().m_SceneGame.m_objWatingText = null;
                        }

                        if (MBGlobal.Instance().IsCompetition)
                        {
                            if (Instance().IsReceiveOrderInfo == true)
                            {
                                bReadyOrderselect = false;
                                PlayOrderSelect();

                                Instance().IsReceiveOrderInfo = false;
                            }
                        }
                        else
                        {
                            bReadyOrderselect = false;
                            PlayOrderSelect();
                        }
                    }
                }
                break;
            case MB_GAME_STATE.SHOW_OPEN_LAND:
                // While bGameModeOpen is set, each frame schedules a 0.1 s callback.
                // bBuildEffectAni lets only one of them open the next land, and later callbacks do
                // nothing until the flag is cleared.
                if (bGameModeOpen)
                {
                    MBGlobal.Instance().DelayFunc(0.1f, () => {
                        if(!bBuildEffectAni && m_objTutorialManager != null && m_objTutorialManager.IsActive())
                        {
                            return;
                        }
                        if (!bBuildEffectAni)
                        {
                            bBuildEffectAni = true;
                            // At index 1 with a tutorial manager, the festival tutorial text can
                            // show. The callback then returns with the index unchanged and
                            // bBuildEffectAni still set.
                            if (n_ShowOpenLandNumber == 1 && null != m_objTutorialManager)
                            {
                                if (m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.FESTIVAL, null, true))
                                    return;
                            }
                            n_ShowOpenLandNumber += 1;

                            // A negative index returns here without opening a land.
                            if (n_ShowOpenLandNumber >= 0)
                            { }
                            else    
                                return;

                            // A land inside l_LandOpened is marked opened and its index kept for
                            // the event effects. Bank and festival lands clear bBuildEffectAni at
                            // once, so the next callback opens the next land; festival lands are
                            // also buffered. Other lands keep the flag set.
                            if (n_ShowOpenLandNumber < l_LandOpened.Count)
                            {
                                MBLand landData = l_LandOpened[n_ShowOpenLandNumber];
                                if (landData != null)
                                {
                                    landData.bln_Opened = true;

                                    if (landData.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
                                    {
                                        bBuildEffectAni = false;
                                    }
                                    else if (landData.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
                                    {
                                        bBuildEffectAni = false;
                                        landData.e_OpenType = MB_LAND_OPEN_TYPE.FESTIVAL;
                                        m_listFestivalLandBuf.Add(landData);
                                    }
                                    nEventLandIdxList.Add(n_ShowOpenLandNumber);
                                }
                            }
                            else
                            {
                                // Past the last land, bBuildEffectAni stays set, so only this
                                // callback closes the opening. After 0.1 s the recorded lands play
                                // their event effects, the camera returns, the start is sent and
                                // the state moves to NETWORK_WAIT.
                                MBGlobal.Instance().DelayFunc(0.1f, () => {
                                    for (int i = 0; i < nEventLandIdxList.Count; i++)
                                    {
                                        l_LandOpened[nEventLandIdxList[i]].EventEffect();
                                    }
                                    nEventLandIdxList.Clear();


                                    SetCombackCamera();
                                    MBNetworkTCP.SendIngameStart();

                                    bGameModeOpen = false;

                                    bGameModeDelay = false;

                                    MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NETWORK_WAIT);
                                });
                            }
                        }
                    });
                }
                break;
            case MB_GAME_STATE.DICE_START:
                f_StateTimer += fDeltaTime;

                // DICE is entered only on the local turn, with no queued action and the dice
                // button off.
                if (IsMyTurn())
                {
                    if (MBGamePlayManager.Instance().m_ActionListNetwork.GetActionCount() == 0 && !obj_GameDiceButton.IsEnable())
                    {
                        Instance().ChangeGameState(MB_GAME_STATE.DICE);
                    }
                }
                break;
            case MB_GAME_STATE.GOLDKEY:
                f_StateTimer += fDeltaTime;
                // The gold key card UI is updated only from here, while the state is GOLDKEY.
                MBCardGoldkeyUI.Instance().Update();
                break;
            case MB_GAME_STATE.TURN_OVER:
                break;
            case MB_GAME_STATE.DICE:
                break;
            case MB_GAME_STATE.DICE_PRESSED:
                break;
            case MB_GAME_STATE.DICE_ROLL:
                {
                    f_StateTimer += fDeltaTime;
                    obj_Chessman = GetCurrentChessMan();
                    // 감옥에 갇힌 거 아니면
                    if (obj_Chessman.GetPrisonDiceNum() <= 0 &&
                    f_StateTimer >= MBConst.DICE_ROLL_TIME + MBConst.DICE_ROLL_SHOW_UI_TIME)
                    {
                        if (this.obj_Dice != null && this.obj_Dice.IsPlaying() == false)
                        {
                            obj_Dice.PlayDiceUIAni(false);
                            if (m_CurAction != null && m_CurAction.e_Type == MB_GAME_ACTION.DICE_ROLL)
                            {
                                m_CurAction.ActionFinished(MB_GAME_ACTION.DICE_ROLL, string.Empty);
                            }
                        }
                    }
                }
                break;
            case MB_GAME_STATE.MOVING:
                break;
            case MB_GAME_STATE.MOVE_FINISHED:
                break;
            case MB_GAME_STATE.FINISH:
                break;
            case MB_GAME_STATE.RESULT:
                break;

            case MB_GAME_STATE.BUY_CARD_BUILDING_SELECT:
                {
                    // The selection states only count their time here; their actions already
                    // finished in PlayGameAction.
                    f_StateTimer += fDeltaTime;
                    break;
                }
            case MB_GAME_STATE.BUY_CARD_BUILDING_SELECTING:
                break;

            case MB_GAME_STATE.TRANSFER_SELECT:
                {
                    f_StateTimer += fDeltaTime;

                    break;
                }
            case MB_GAME_STATE.GOLD_KEY_TRANSFER_SELECTING:
                {
                    f_StateTimer += fDeltaTime;

                    break;
                }

            case MB_GAME_STATE.SHOW_ROULETTE_CARD:
                {
                    // On the local turn in SIMPLE roulette, a requested skip of the experience
                    // effect runs once, guarded by bCompleteRoulette.
                    if (IsMyTurn() && m_eRouletteType == MB_ROULETTE_TYPE.SIMPLE)
                    {
                        if(Instance().bExpEffectSkip == true && bCompleteRoulette == false)
                        {
                            bCompleteRoulette = true;
                            SkipExpSetRoulette();
                        }
                    }
                    
                   
                   break;
                }

            case MB_GAME_STATE.CARD_RESULT:
                f_StateTimer += fDeltaTime;
                break;
            case MB_GAME_STATE.CARD_RESULT_FINISHED:
                break;
            case MB_GAME_STATE.NETWORK_WAIT:
                break;
            case MB_GAME_STATE.SKILL:
                f_StateTimer += fDeltaTime;
                // A BUILD_SKILL action finishes after MBConst.SKILL_DELAY_TIME, and the state and
                // current skill are then cleared.
                if (f_StateTimer >= MBConst.SKILL_DELAY_TIME)
                {
                    if (m_CurAction != null && m_CurAction.e_Type == MB_GAME_ACTION.BUILD_SKILL)
                    {
                        m_CurAction.ActionFinished(MB_GAME_ACTION.BUILD_SKILL, string.Empty);
                        MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
                        m_emCurrentValidSkill = GAME_SKILL_BUILDING_CARD.BDSKILL_NULL;
                    }

                }

                break;

            case MB_GAME_STATE.BD_SKILL_MOVE_GOOD:
                f_StateTimer += fDeltaTime;
                // Like SKILL, but the state is left as it is and only the skill is reset before
                // finishing.
                if (f_StateTimer >= MBConst.SKILL_DELAY_TIME)
                {
                    if (m_CurAction != null && m_CurAction.e_Type == MB_GAME_ACTION.BUILD_SKILL)
                    {

                        m_emCurrentValidSkill = GAME_SKILL_BUILDING_CARD.BDSKILL_NULL;
                        m_CurAction.ActionFinished(MB_GAME_ACTION.BUILD_SKILL, string.Empty);
                    }
                }

                break;

            case MB_GAME_STATE.BD_SKILL_MOVE_BAD:
                f_StateTimer += fDeltaTime;
                if (f_StateTimer >= MBConst.SKILL_DELAY_TIME)
                {
                    if (m_CurAction != null && m_CurAction.e_Type == MB_GAME_ACTION.BUILD_SKILL)
                    {
                        m_emCurrentValidSkill = GAME_SKILL_BUILDING_CARD.BDSKILL_NULL;
                        m_CurAction.ActionFinished(MB_GAME_ACTION.BUILD_SKILL, string.Empty);
                    }
                }

                break;

            case MB_GAME_STATE.PRICE_RISE_EFFECT:
                break;

            case MB_GAME_STATE.SKILL_MOVE:
                f_StateTimer += fDeltaTime;
                // Finishes a current BUILD_SKILL_MOVE action after MBConst.SKILL_DELAY_TIME, and
                // leaves the state as it is.
                if (f_StateTimer >= MBConst.SKILL_DELAY_TIME)
                {
                    if (m_CurAction != null && m_CurAction.e_Type == MB_GAME_ACTION.BUILD_SKILL_MOVE)
                    {
                        m_CurAction.ActionFinished(MB_GAME_ACTION.BUILD_SKILL_MOVE, string.Empty);
                    }

                }

                break;

            case MB_GAME_STATE.CHARACTER_BONUS:
                f_StateTimer += fDeltaTime;
                if (f_StateTimer >= MBConst.SKILL_DELAY_TIME)
                {
                    // After MBConst.SKILL_DELAY_TIME, whatever action is current finishes with
                    // NONE and the state clears.
                    if (m_CurAction != null)
                    {
                        m_CurAction.ActionFinished(MB_GAME_ACTION.NONE, string.Empty);
                        ChangeGameState(MB_GAME_STATE.NULL);
                    }

                }

                break;

            case MB_GAME_STATE.USER_SKILL:
                f_StateTimer += fDeltaTime;
                // The threshold is 0, so a current USER_SKILL_ACTIVE action finishes on the first
                // update in this state.
                if (f_StateTimer >= 0f)
                {
                    if (m_CurAction != null && m_CurAction.e_Type == MB_GAME_ACTION.USER_SKILL_ACTIVE)
                    {
                        m_CurAction.ActionFinished(MB_GAME_ACTION.USER_SKILL_ACTIVE, string.Empty);
                        ChangeGameState(MB_GAME_STATE.NULL);
                    }

                }

                break;

            case MB_GAME_STATE.BD_SKILL_MAGNET_ACTIVE:
                f_StateTimer += fDeltaTime;
                if (f_StateTimer >= MBConst.SKILL_DELAY_TIME)
                {
                    if (m_CurAction != null && m_CurAction.e_Type == MB_GAME_ACTION.BD_SKILL_MAGNET_ACTIVE)
                    {
                        m_CurAction.ActionFinished(MB_GAME_ACTION.BD_SKILL_MAGNET_ACTIVE, string.Empty);
                        ChangeGameState(MB_GAME_STATE.NULL);
                    }

                }

                break;

            // After MBConst.PARTS_DELAY_TIME, whatever action is current finishes with NONE and
            // the state clears.
            case MB_GAME_STATE.GET_BUILDING_PARTS:
                f_StateTimer += fDeltaTime;
                if (f_StateTimer >= MBConst.PARTS_DELAY_TIME)
                {
                    if (m_CurAction != null)
                    {
                        m_CurAction.ActionFinished(MB_GAME_ACTION.NONE, string.Empty);
                        ChangeGameState(MB_GAME_STATE.NULL);
                    }

                }
                break;

            case MB_GAME_STATE.MISSION_MOVE:
                {
                    f_StateTimer += fDeltaTime;


                    // Checked every MBConst.UPDATE_TIC_CHECK seconds; the timer restarts at each
                    // check.
                    if (f_StateTimer >= MBConst.UPDATE_TIC_CHECK)
                    {
                        f_StateTimer = 0;

                        // The move is complete only when no chess man that is still in the game
                        // has a mission run going; bankrupt chess men are ignored.
                        bool bCompleteAll = true;
                        List<MBChessMan> chessManList = MBChessManManager.Instance().GetChessManList();
                        for (int i = 0; i < chessManList.Count; i++)
                        {
                            MBChessMan tempMan = chessManList[i];
                            if (tempMan.IsBankrupt == false && tempMan.IsMissionRun == true)
                            {
                                bCompleteAll = false;
                            }
                        }

                        if(bCompleteAll == true)
                        {
                            for (int i = 0; i < chessManList.Count; i++)
                            {
                                MBChessMan tempMan = chessManList[i];                                
                                if (tempMan != null)
                                {
                                    tempMan.m_nMoveCount = 0;
                                }
                            }

                            // Move counts reset and the state clears. The current action finishes
                            // 0.1 s later; the lambda reads m_CurAction when it runs.
                            ChangeGameState(MB_GAME_STATE.NULL);

                            if (m_CurAction != null)
                            {
                                MBGlobal.Instance().DelayFunc(0.1f, () => {
                                    m_CurAction.ActionFinished(MB_GAME_ACTION.SPECIAL_MISSION_ACTION_MOVE, string.Empty);
                                });
                            }
                        }
                    }



                    break;
                }
        }

        // The managers tick after the state work. UpdateGamePacket runs last, so an action
        // finished by a timer above lets the next one pop in the same frame.
        MBLandManager.Instance().Update();
        MBPopupManager.Instance().Update();

        MBGamePlayManager.Instance().UpdateGamePacket();
    }

    /// <summary>
    /// With bBust set, it marks lands for the price rise effect and enters PRICE_RISE_EFFECT.
    /// Without it, it ends the effect: the Con animation flag clears, the camera returns, the board
    /// colors reset and PRICE_RISE_EFFECT_FINISHED is entered.
    /// </summary>
    public void BusterLandUpdate(bool bBust = false, MB_CHESSMAN eChassMan = MB_CHESSMAN.NULL)
    {
        if (bBust)
        {
            // 비교해서 전에 선택된 랜드를 밝게하지 않로록
            MBLandManager.Instance().ClearBrightLand();

            if (eChassMan != MB_CHESSMAN.NULL)
            {
                for (int i = 0; i < MBLandManager.Instance().l_Land.Count; i++)
                {

                    // When MaxMultyOlympic is above 0, a land already at that count is skipped.
                    // Example: with a cap of 3, a land with OlympicCnt 3 is not marked. This cap
                    // applies only when a chess man is given.
                    if (MBGlobal.Instance().MaxMultyOlympic > 0)
                    {
                        if (MBLandManager.Instance().l_Land[i].OlympicCnt >= MBGlobal.Instance().MaxMultyOlympic)
                            continue;
                    }

                    // In team play, lands owned by the chess man's team are marked; otherwise only
                    // the chess man's own lands are.
                    if (MBGamePlayManager.Instance().m_eTypePlay == MB_TYPE_PLAY.TEAM)
                    {
                        if (MBUtil.IsSameTeam(MBLandManager.Instance().l_Land[i].e_Owner, eChassMan))
                        {
                            MBLandManager.Instance().l_Land[i].bBustRent = true;
                            MBLandManager.Instance().AddBirghtLand(MBLandManager.Instance().l_Land[i].n_Id);
                        }
                    }
                    else
                    {
                        if (MBLandManager.Instance().l_Land[i].e_Owner == eChassMan)
                        {
                            MBLandManager.Instance().l_Land[i].bBustRent = true;
                            MBLandManager.Instance().AddBirghtLand(MBLandManager.Instance().l_Land[i].n_Id);
                        }
                    }
                }
            }
            else
            {
                // Without a chess man, every owned land is marked and the Olympic cap is not
                // checked.
                for (int i = 0; i < MBLandManager.Instance().l_Land.Count; i++)
                {
                    if (MBLandManager.Instance().l_Land[i].e_Owner != MB_CHESSMAN.NULL)
                    {
                        MBLandManager.Instance().l_Land[i].bBustRent = true;
                        MBLandManager.Instance().AddBirghtLand(MBLandManager.Instance().l_Land[i].n_Id);
                    }
                }
            }

            Instance().ChangeGameState(MB_GAME_STATE.PRICE_RISE_EFFECT, MB_GAME_ACTION.NONE);
        }
        else
        {
            bConAniPlaying = false;
            MBGamePlayManager.Instance().SetCombackCamera();
            MBLandManager.Instance().ChangeBlockToNormal();
            Instance().ChangeGameState(MB_GAME_STATE.PRICE_RISE_EFFECT_FINISHED, MB_GAME_ACTION.NONE);
        }
    }

    /// <summary>
    /// Undoes PlayConAni. The Con object and its script reference go, the Olympic owner is cleared,
    /// and every child of Board_16 is shown again.
    /// </summary>
    public void DestoryCon()
    {
        if (m_objConFrostbite != null)
        {
            MBUtil.DestroyObject(m_objConFrostbite);
            m_objConFrostbite = null;
            m_ScriptConLand = null;

        }

        MBLandManager.Instance().SetOlympicOwner(MB_CHESSMAN.NULL);

        if (m_SceneGame.m_objBoard4 != null)
        {
            // Board_16 is looked up under the fourth board each call, by the same name PlayConAni
            // uses.
            GameObject objBoard16 = m_SceneGame.m_objBoard4.transform.Find("Board_16").gameObject;

            if (objBoard16 != null)
            {



                for (int i = 0; i < objBoard16.transform.childCount; i++)
                {
                    if (objBoard16.transform.GetChild(i) != null)
                        objBoard16.transform.GetChild(i).gameObject.SetActive(true);
                }

            }
        }
    }

    /// <summary>
    /// Shows the Con on Board_16 for the chess man and records it as the Olympic owner. Every other
    /// child of the board is hidden. The prefab is loaded once and then reused until DestoryCon.
    /// </summary>
    public void PlayConAni(MBChessMan _curChessMan)
    {
        if (_curChessMan == null)
            return;

        string path = string.Format("{0}EventLand_Con", MBResConst.IN_GAME_PREFAB_PATH);

        GameObject objBoard16 = m_SceneGame.m_objBoard4.transform.Find("Board_16").gameObject;

        for (int i = 0; i < objBoard16.transform.childCount; i++)
        {
            // A child with the same name as the loaded Con object stays visible. On the first call
            // nothing is loaded yet, so every child is hidden and the new prefab is then loaded.
            if (m_objConFrostbite != null)
            {
                if (m_objConFrostbite.name == objBoard16.transform.GetChild(i).gameObject.name)
                {
                    continue;
                }
            }


            objBoard16.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (m_objConFrostbite == null)
        {
            m_objConFrostbite = MBUtil.LoadPrefabOrigTransform(path, objBoard16);
            m_ScriptConLand = m_objConFrostbite.GetComponent<FMEventLandCon>();
        }

        FMConAni objConAni = m_objConFrostbite.transform.Find("Root").GetComponent<FMConAni>();

        MBChessMan curChessMan = _curChessMan;

        // The owner mark shows only when IsMissionCon is set; either way it is given the chess
        // man's order.
        if (m_ScriptConLand != null)
        {
            if (IsMissionCon)
                m_ScriptConLand.SetActiveOwner(true, curChessMan.e_Order);
            else
                m_ScriptConLand.SetActiveOwner(false, curChessMan.e_Order);
        }
        

        // The previous owner is read before SetOlympicOwner below replaces it. With no owner the
        // Con is made, and otherwise it changes from the previous owner to this chess man.
        if (MBLandManager.Instance().GetLandOwner() == MB_CHESSMAN.NULL)
            objConAni.MakeCon(curChessMan);
        else
            objConAni.ChangeCon(MBLandManager.Instance().GetLandOwner(), curChessMan);


        MBLandManager.Instance().SetOlympicOwner(curChessMan.e_Order);
    }
}
