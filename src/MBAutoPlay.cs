/*
 * Drives a player's pending popup choice, either automatically or by handing it back to the
 * player. SetAutoData arms one action of a given MB_AUTOPLAYTYPE for a chessman, and SetInfoData
 * supplies the integer parameters that say what to pick. Update, called each frame, then takes one
 * of two paths. While the local user is on auto play, it advances the action one timed step at a
 * time through PlayStep(true); otherwise it calls PlayStep(false) once, so the popup's buttons are
 * enabled for manual input. Most step methods are small state machines on nActionStep: wait, show
 * or send the choice, confirm, then ActionEnd; SendEchoTimeOverSelect instead resolves the pending
 * choice in one call, and ServerReceive pauses timed steps while a server echo is awaited.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBAutoPlay
{
    /// <summary>
    /// Chessman whose turn the pending action belongs to; its e_Order is sent in several server
    /// echoes, and ActionEnd sets it back to null.
    /// </summary>
    private MBChessMan curChessman;
    /// <summary>
    /// Which popup choice is pending; it picks the branch in PlayStep and SendEchoTimeOverSelect,
    /// and the NULL value set by ActionEnd matches none of their cases.
    /// </summary>
    public MB_AUTOPLAYTYPE m_eAutoType;
    /// <summary>
    /// Current state of the step machine: SetAutoData sets it to 0, step methods advance it, and
    /// ExchangeStep and KingKongStep clamp it to 4 and 2.
    /// </summary>
    public int nActionStep;
    /// <summary>
    /// Seconds gathered in Update since the last step fired; a step fires once this exceeds
    /// fGoalTime.
    /// </summary>
    private float fTime;
    /// <summary>
    /// Integer choice parameters read by the step methods; each index means something different per
    /// m_eAutoType, for example [0] is a yes/no flag for LAST_PANG but a land id for
    /// NATION_SKILL_SELECT.
    /// </summary>
    private List<int> m_l_nParams;
    private List<float> m_l_fParams;
    private List<double> m_l_dParams;
    /// <summary>
    /// True means no action is pending; it starts true, so Update does nothing until SetAutoData
    /// arms an action.
    /// </summary>
    private bool m_bActionFinished = true;
    /// <summary>
    /// When true, Update enters its timing block even when it is not the local player's turn.
    /// </summary>
    private bool m_bCompulsion = false;
    /// <summary>
    /// Delay before the next timed step: step methods set 0.5 or 1 second, ActionEnd restores 1,
    /// and SendEchoTimeOverSelect can raise it to 5.
    /// </summary>
    private float fGoalTime = 1f;
    /// <summary>
    /// While true, Update keeps counting time but fires no step; it is set after the pre-select
    /// echoes in ExchangeStep and KingKongStep, and cleared by SetAutoData or the public setter.
    /// </summary>
    private bool bServerReceive = false;
    /// <summary>
    /// Makes manual mode call PlayStep(false) only once; SetAutoData and every auto-play frame
    /// clear it.
    /// </summary>
    private bool m_IsLoopCheck =false;

    public MBAutoPlay()
    {
    }

    /// <summary>
    /// Creates the shared instance on first use and returns that same object on every later call.
    /// </summary>
    public static MBAutoPlay Instance()
    {
        if (_instance == null)
        {
            _instance = new MBAutoPlay();
        }
        return _instance;
    }

    /// <summary>
    /// The setter is public, so code outside this class can clear the pause that ExchangeStep and
    /// KingKongStep set and let Update continue.
    /// </summary>
    public bool ServerReceive { set { bServerReceive = value; } get { return bServerReceive; } }

    /// <summary>
    /// Returns m_bActionFinished, so it is true when no action is pending, including before the
    /// first SetAutoData.
    /// </summary>
    public bool IsAction() { return m_bActionFinished; }

    /// <summary>
    /// Setting true stops Update and PlayStep from acting; setting false resumes the armed action
    /// from its current step and timer, without resetting them.
    /// </summary>
    public void SetActionFinished(bool bActive) { m_bActionFinished = bActive; }

    /// <summary>
    /// Arms a new action. Call this before SetInfoData: the lists are cleared in place here, so
    /// parameters handed in beforehand would be emptied, since SetInfoData keeps the caller's list
    /// objects rather than copies.
    /// </summary>
    public void SetAutoData(MB_AUTOPLAYTYPE _type, MBChessMan _chessman, bool _bCompulsion = false)
    {
        fTime = 0;
        m_eAutoType = _type;
        nActionStep = 0;
        curChessman = _chessman;
        m_bActionFinished = false;
        // A new action gets one fresh PlayStep(false) in manual mode.
        IsLoopCheck = false;

        // Clear empties whichever list object is held, including a list a caller passed in earlier
        // through SetInfoData.
        if (m_l_nParams == null)
        {
            m_l_nParams = new List<int>();
        }
        else { m_l_nParams.Clear(); }
        if (m_l_fParams == null)
        {
            m_l_fParams = new List<float>();
        }
        else { m_l_fParams.Clear(); }
        if (m_l_dParams == null)
        {
            m_l_dParams = new List<double>();
        }
        else { m_l_dParams.Clear(); }
        m_bCompulsion = _bCompulsion;

        // Any server-wait pause left from the previous action is dropped.
        ServerReceive = false;
    }

    /// <summary>
    /// Stores the given list references, not copies; a null argument keeps the current list. Later
    /// SetChangeParam calls or SetAutoData clears therefore change the caller's list too.
    /// </summary>
    public void SetInfoData(List<int> _l_nParams = null, List<float> _l_fParams = null, List<double> _l_dParams = null)
    {
        if (_l_nParams != null) { m_l_nParams = _l_nParams; }
        if (_l_fParams != null) { m_l_fParams = _l_fParams; }
        if (_l_dParams != null) { m_l_dParams = _l_dParams; }
    }
    /// <summary>
    /// Overwrites one integer parameter; an idx at or beyond Count only logs an error, and nothing
    /// happens before the first SetAutoData because the list is still null.
    /// </summary>
    public void SetChangeParam(int idx, int value)
    {
        if (m_l_nParams != null)
        {
            if (m_l_nParams.Count > idx) m_l_nParams[idx] = value;
            else Debug.LogError("error IDx");
        }
    }
    /// <summary>
    /// Lets outside code move the step machine; ExchangeStep's step 2 never advances nActionStep on
    /// its own.
    /// </summary>
    public void SetStep(int _nStep) { nActionStep = _nStep; }
    
    /// <summary>
    /// Runs one step of the armed action. With bAuto true, it calls the matching step method; with
    /// false, it hands the popup back to the player by re-enabling its buttons, doing nothing if
    /// that popup is not open.
    /// </summary>
    public void PlayStep(bool bAuto)
    {
        // Returns early once ActionEnd has run or before any action is armed, which also stops the
        // m_bCompulsion path in Update after the action is finished.
        if (m_bActionFinished) { return; }
        // Resetting the timer here as well as in Update means the next delay is measured from this
        // call.
        fTime = 0f;
        switch (m_eAutoType)
        {
            case MB_AUTOPLAYTYPE.GOLDKEY_EXCHANGE:
                if(bAuto)
                    ExchangeStep();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
                    if (popup != null)
                    {
                        popup.GoldKeyBtnActive(true, MB_AUTOPLAYTYPE.NULL);
                    }
                }
                break;
            // KINGKONG and LANDBUYSALE share KingKongStep and the GOLDKEY_INFO popup; the festival
            // case below also uses KingKongStep but re-enables its own popup and passes its own
            // type instead of NULL.
            case MB_AUTOPLAYTYPE.GOLDKEY_KINGKONG:
            case MB_AUTOPLAYTYPE.GOLDKEY_LANDBUYSALE:
                    if(bAuto)
                         KingKongStep();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
                    if (popup != null)
                    {
                        popup.GoldKeyBtnActive(true, MB_AUTOPLAYTYPE.NULL);
                    }
                }
                break; 
            case MB_AUTOPLAYTYPE.GOLDKEY_MOVE_FESTIVAL_SELECT:
                if (bAuto)
                    KingKongStep();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT);
                    if (popup != null)
                    {
                        popup.GoldKeyBtnActive(true, m_eAutoType);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.GOLDKEY_PASSAGE_FREE:
                if(bAuto)
                    PassageFree();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT);
                    if (popup != null)
                    {
                        // The free-pass buttons belong to an FMFreePassPopup component on the
                        // popup object, not to MBInGamePopupUi itself.
                        FMFreePassPopup pop = popup.transform.GetComponent<FMFreePassPopup>();
                        pop.SetBtnActive(true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.BUY_NO_ONWER:
                if(bAuto)
                    NoOwnerBuy();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.BUY_LAND);
                    if (popup != null)
                    {
                        // This case and the two after it re-enable their buttons through
                        // NoOwnerBtn with true; their step methods call it with false on each auto
                        // step.
                        popup.NoOwnerBtn(m_eAutoType, true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.OTHERS_TO_MINE_SELECTING:
                if(bAuto)
                    OtherToMine();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.TRANSFER_SELECT);
                    if (popup != null)
                    {
                        popup.NoOwnerBtn(m_eAutoType, true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.PRISON_SELECT:
                if (bAuto)
                    PrisionSelect();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.PRISON_SELECT);
                    if (popup != null)
                    {
                        popup.NoOwnerBtn(m_eAutoType, true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.TRAVEL_SELECT:
                if (bAuto)
                    TravelSelect();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.TRAVEL_SELECT);
                    if (popup != null)
                    {
                        // Manual mode passes 0 where TravelSelect passes 1; the start, speed and
                        // mission cases use the same 0/1 pairing.
                        popup.TravelBtnSetting(0);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.SPEED:
                if (bAuto)
                    SpeedSelect();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.SPEED_SELECT);
                    if (popup != null)
                    {
                        popup.SpeedBtnSetting(0, false);
                        // Once step 0 has passed, the speed already held in m_l_nParams[0] is
                        // shown again, so the player sees it when taking over.
                        if(nActionStep >0)
                            popup.PopupSetting(popup.m_eType, m_l_nParams[0],true,true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.SPECIAL_MISSION:
                if (bAuto)
                    SPMissionSelect();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.SPMISSION_SELECT);
                    if (popup != null)
                    {
                        popup.SPMissionBtnSetting(0, false);
                        // Only at step 1 is the mission in m_l_nParams[1] shown again; by step 2,
                        // SPMissionSelect has already shown it and sent it.
                        if (nActionStep == 1)
                            popup.PopupSetting(popup.m_eType, m_l_nParams[1], true, true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.START_SELECT:
                if(bAuto)
                    StartSelect();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.START_SELECT);
                    if (popup != null)
                    {
                        popup.StartBtnSetting(0);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.LADDER_GAME:
                // The ladder game has no manual branch, so nothing is re-enabled outside auto
                // play.
                if(bAuto)
                    LadderGame();
                break;
            case MB_AUTOPLAYTYPE.LAST_PANG:
                if (bAuto)
                    LastPang();
                else
                {
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LAST_PANG);
                    if (popup != null)
                    {
                        Popup_LastPang pop = popup.GetComponent<Popup_LastPang>();
                        if (pop != null)
                        {
                            pop.SetBtn(true);
                        }
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.COUPLE_PAYFOR_SELECTING:
                if(bAuto)
                    AngelSelect();
                // Unlike the other cases, this lookup runs in both modes, after AngelSelect in
                // auto mode, and bAuto itself is passed to SetBtn.
                MBInGamePopupUi ui = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.ANGEL_SELECTING_HELPER);
                if (ui != null)
                {
                    FMAngelPopup pop = ui.GetComponent<FMAngelPopup>();
                    if(pop != null)
                        pop.SetBtn(bAuto);
                }
                break;
            case MB_AUTOPLAYTYPE.NATION_SKILL_SELECT:
                // This case and the three after it fetch the popup first, so if it is missing
                // neither the auto step nor the button change happens; in auto mode they disable
                // the buttons before stepping.
                MBInGamePopupUi popUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT);
                if (popUI!=null)
                {
                    FMPopupNationSelect pop = popUI.transform.GetComponent<FMPopupNationSelect>();
                    if (bAuto)
                    {
                        pop.SetBtnEnable(false);
                        NationSelect();
                    }
                    else
                    {
                        pop.SetBtnEnable(true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.NATION_SKILL_SELECT_V2:
                MBInGamePopupUi popUIV2 = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT_V2);
                if (popUIV2 != null)
                {
                    FMSkillSelect pop = popUIV2.transform.GetComponent<FMSkillSelect>();
                    if (bAuto)
                    {
                        pop.ActiveBtn(false);
                        NationSelectV2();
                    }
                    else
                    {
                        pop.ActiveBtn(true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.GOLDKEY_SELECTING:
                MBInGamePopupUi goldKeyPopUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_SELECT);
                if (goldKeyPopUI != null)
                {
                    FMGoldKeySelect pop = goldKeyPopUI.transform.GetComponent<FMGoldKeySelect>();
                    if (bAuto)
                    {
                        pop.SetBtnEnable(false);
                        GoldkeySelect();
                    }
                    else
                    {
                        pop.SetBtnEnable(true);
                    }
                }
                break;
            case MB_AUTOPLAYTYPE.LUCKEY_SELECTING:
                MBInGamePopupUi luckyPopUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LUCKY_SELECT);
                if (luckyPopUI != null)
                {
                    FMLuckySelect pop = luckyPopUI.transform.GetComponent<FMLuckySelect>();
                    if (bAuto)
                    {
                        pop.SetBtnEnable(false);
                        LuckySelect();
                    }
                    else
                    {
                        pop.SetBtnEnable(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Three timed calls finish a start selection. Step 0 only waits 0.5 s, so the popup is seen;
    /// step 1 shows the choice in m_l_nParams[0] and waits again; step 2 presses button 3 and ends
    /// the action. Nothing happens if the START_SELECT popup is not open.
    /// </summary>
    public void StartSelect()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.START_SELECT);
        if (popup == null) { return; }

        popup.StartBtnSetting(1);
        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                popup.PopupSetting(popup.m_eType, m_l_nParams[0], true, true);
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 2:
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
        }
    }

    /// <summary>
    /// Step 0 waits 0.5 s. Step 1 answers from m_l_nParams[0], where 0 cancels and any other value
    /// confirms, then ends the action. If the popup or its Popup_LastPang component is missing,
    /// nothing happens and the step does not advance.
    /// </summary>
    public void LastPang()
    {
        float fViewTime = 0.5f;
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LAST_PANG);
        if (popup != null)
        {
            Popup_LastPang pop = popup.GetComponent<Popup_LastPang>();
            if (pop != null)
            {
                pop.SetBtn(false);
                switch (nActionStep)
                {
                    case 0:
                        nActionStep++;
                        fGoalTime = fViewTime;
                        break;
                    case 1:
                        if(m_l_nParams[0] == 0)//no
                            pop.OnClickedCancle();
                        else                  //yes
                            pop.OnClickedOK();
                        ActionEnd();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same two-step shape as LastPang. Here m_l_nParams[0] equal to 0 presses button 1, and any
    /// other value presses button 2.
    /// </summary>
    public void AngelSelect()
    {
        float fViewTime = 0.5f;
        MBInGamePopupUi ui = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.ANGEL_SELECTING_HELPER);
        if(ui != null)
        {
            FMAngelPopup pop = ui.GetComponent<FMAngelPopup>();
            if(pop != null)
            {
                switch (nActionStep)
                {
                    case 0:
                        nActionStep++;
                        fGoalTime = fViewTime;
                        break;
                    case 1:
                        if(m_l_nParams[0] == 0)
                            pop.OnClickedBtn_1();      //yes
                        else
                            pop.OnClickedBtn_2();       //no
                        ActionEnd();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// No waiting step: the first auto tick times the ladder popup out, ends the action and sends
    /// the online auto-play echo. If the popup is not open, nothing happens and the action stays
    /// armed, so the next tick tries again.
    /// </summary>
    public void LadderGame()
    {
        MBInGamePopupUi ladderUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME);
        if (ladderUI != null)
        {
            Debug.LogRed("# LadderGame TimeOut!!");
            ladderUI.GetComponent<Popup_LadderGameWnd>().TimeOut();
            // ActionEnd is reached through Instance(), which for the shared instance is this same
            // object.
            Instance().ActionEnd();

            MBNetworkTCP.Send_RoomEcho_OnlineAutoPlay();
        }

    }

    /// <summary>
    /// m_l_nParams[0] is the accept flag (0 cancels), and [1] and [2] are passed unchanged to the
    /// server. Accepting takes three timed calls: wait, send the pre-select echo, then send the
    /// final select echo and end. A cancel at step 1 presses cancel without advancing the step or
    /// calling ActionEnd here.
    /// </summary>
    public void GoldkeySelect()
    {
        MBInGamePopupUi popUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_SELECT);
        if (popUI != null)
        {
            float fViewTime = 0.5f;
            FMGoldKeySelect pop = popUI.transform.GetComponent<FMGoldKeySelect>();
            switch (nActionStep)
            {
                case 0:
                    nActionStep++;
                    fGoalTime = fViewTime;
                    break;
                case 1:
                    if (m_l_nParams[0] == 0)
                    {
                        pop.OnClickedGoldKeyCancel();
                    }
                    else
                    {
                        // The pre-select echo uses the same [1] and [2] that step 2 sends again in
                        // the final select echo.
                        MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(m_l_nParams[1], curChessman.e_Order, 1, m_l_nParams[2], 0, 0);
                        nActionStep++;
                        fGoalTime = fViewTime;
                    }
                    break;
                case 2:
                    if (m_l_nParams[0] == 0)
                    {
                        pop.OnClickedGoldKeyCancel();
                    }
                    else
                    {
                        MBNetworkTCP.Send_RoomEcho_GoldKeySelect((int)curChessman.e_Order, m_l_nParams[1], 1, m_l_nParams[2]);
                    }
                    ActionEnd();
                    break;
            }
        }
    }

    /// <summary>
    /// Like GoldkeySelect, with one shortcut: when m_l_nParams[3] is 1, step 1 sends the lucky
    /// select echo at once and ends, skipping the pre-select. Otherwise the pre-select echo is sent
    /// with last argument 1 where GoldkeySelect passes 0, and step 2 sends the final select.
    /// </summary>
    public void LuckySelect()
    {
        MBInGamePopupUi popUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LUCKY_SELECT);
        if (popUI != null)
        {
            float fViewTime = 0.5f;
            FMLuckySelect pop = popUI.transform.GetComponent<FMLuckySelect>();
            switch (nActionStep)
            {
                case 0:
                    nActionStep++;
                    fGoalTime = fViewTime;
                    break;
                case 1:
                    if (m_l_nParams[0] == 0)
                    {
                        pop.OnClickedLuckyCancel();
                    }
                    else
                    {
                        if (m_l_nParams[3] == 1)
                        {
                            MBNetworkTCP.Send_RoomEcho_LuckySelect((int)curChessman.e_Order, m_l_nParams[1], 1, m_l_nParams[2]);
                            ActionEnd();
                        }
                        else
                        {
                            MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(m_l_nParams[1], curChessman.e_Order, 1, m_l_nParams[2], 0, 1);
                            nActionStep++;
                            fGoalTime = fViewTime;
                        }

                    }
                    break;
                case 2:
                    if (m_l_nParams[0] == 0)
                    {
                        pop.OnClickedLuckyCancel();
                    }
                    else
                    {
                        MBNetworkTCP.Send_RoomEcho_LuckySelect((int)curChessman.e_Order, m_l_nParams[1], 1, m_l_nParams[2]);
                    }
                    ActionEnd();
                    break;
            }
        }
    }
    
    /// <summary>
    /// m_l_nParams[0] is the accept flag, [1] picks which of two step sequences runs, [2] is an
    /// MB_CHESSMAN order cast from int, and [3] goes into the skill echo. The echo carries the
    /// current chessman from MBGamePlayManager rather than curChessman.
    /// </summary>
    public void NationSelectV2()
    {
        MBInGamePopupUi popUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT_V2);
        if (popUI != null)
        {
            FMSkillSelect pop = popUI.transform.GetComponent<FMSkillSelect>();
            float fViewTime = 0.5f;

            // With [1] equal to 50026, the skill is sent at step 1; with 50024, an extra step
            // first shows the target's user info. Any other value matches neither branch, so the
            // call does nothing.
            if (m_l_nParams[1] == 50026)
            {
                switch (nActionStep)
                {
                    case 0:
                        nActionStep++;
                        fGoalTime = fViewTime;
                        break;
                    case 1:
                        if (m_l_nParams[0] == 0)
                        {
                            pop.OnClickedCancel();
                        }
                        else
                        {
                            MBNetworkTCP.Send_RoomEcho_SKillSelectV2(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, 1, (MB_CHESSMAN)m_l_nParams[2],m_l_nParams[3]);
                        }
                        ActionEnd();
                        break;
                }
            }
            else if (m_l_nParams[1] == 50024)
            {
                switch (nActionStep)
                {
                    case 0:
                        nActionStep++;
                        fGoalTime = fViewTime;
                        break;
                    case 1:
                        if (m_l_nParams[0] == 0)
                        {
                            pop.OnClickedCancel();
                        }
                        else
                        {
                            // The target is looked up by the order in m_l_nParams[2]; its user
                            // info stays shown for one 0.5 s step before step 2 sends the same
                            // echo as the other branch.
                            MBChessMan target = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)m_l_nParams[2]);
                            target.obj_UserInfo.ShowUserinfo();

                            nActionStep++;
                            fGoalTime = fViewTime;
                        }
                        break;
                    case 2:
                        if (m_l_nParams[0] == 0)
                        {
                            pop.OnClickedCancel();
                        }
                        else
                        {
                            MBNetworkTCP.Send_RoomEcho_SKillSelectV2(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, 1, (MB_CHESSMAN)m_l_nParams[2],m_l_nParams[3]);
                        }
                        ActionEnd();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// m_l_nParams[0] is a land id and [1] the accept flag (0 cancels). On accept, step 1
    /// highlights that land and puts the popup in its Select state, and step 2 confirms; each step
    /// waits 0.5 s.
    /// </summary>
    public void NationSelect()
    {
        MBInGamePopupUi popUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT);
        if(popUI != null)
        {
            FMPopupNationSelect pop = popUI.transform.GetComponent<FMPopupNationSelect>();
            float fViewTime = 0.5f;
            switch (nActionStep)
            {
                case 0:
                    nActionStep++;
                    fGoalTime = fViewTime;
                    break;
                case 1:
                    if (m_l_nParams[1] == 0)
                    {
                        pop.OnclickedCancel();
                        ActionEnd();
                    }
                    else
                    {
                        // Every land is reset first, so that after CheckRedEnable(true, ...) on
                        // the chosen land, only that land is left marked.
                        List<MBLand> l_land = MBLandManager.Instance().GetLandList();
                        for(int i=0; i<l_land.Count; i++)
                        {
                            l_land[i].CheckRedEnable(false, true, false);
                        }
                        MBLand land = MBLandManager.Instance().GetLandById(m_l_nParams[0]);
                        land.CheckRedEnable(true, false, false);
                        pop.SetPopupState(FMPopupNationSelect.FM_NationSelectState.Select, m_l_nParams[0]);
                    }
                    nActionStep++;
                    fGoalTime = fViewTime;
                    break;
                case 2:
                    if (m_l_nParams[1] == 0)
                    {
                        pop.OnclickedCancel();
                    }
                    else
                    {
                        pop.OnclickedConfirm();
                    }
                    ActionEnd();
                    break;
            }
        }
    }

    /// <summary>
    /// Step 1 sends the speed in m_l_nParams[0] to the server, with the order cast to a byte, and
    /// shows it in the popup. Step 2 presses button 3 and ends. This sequence has no decline path,
    /// while the SPEED time-out branch checks m_l_nParams[1].
    /// </summary>
    public void SpeedSelect()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.SPEED_SELECT);
        if (popup == null) { return; }

        popup.SpeedBtnSetting(1, false);
        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                MBNetworkTCP.SendSpeedSelect(PACKET_ECHO_TYPE.SPEED_SELECT, (byte)curChessman.e_Order, m_l_nParams[0]);
                popup.PopupSetting(popup.m_eType, m_l_nParams[0], true, true);
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 2:
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
        }
    }

    /// <summary>
    /// Same sequence as SpeedSelect, but the mission value is read from m_l_nParams[1]; [0] is used
    /// only by the time-out branch.
    /// </summary>
    public void SPMissionSelect()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.SPMISSION_SELECT);
        if (popup == null) { return; }

        popup.SPMissionBtnSetting(1, false);
        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                MBNetworkTCP.SendSPMissionSelect(PACKET_ECHO_TYPE.SPMISSION_SELECT, (byte)curChessman.e_Order, m_l_nParams[1]);
                popup.PopupSetting(popup.m_eType, m_l_nParams[1], true, true);
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 2:
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
        }
    }

    /// <summary>
    /// m_l_nParams[1] equal to 1 accepts, and [0] is the destination; any other value of [1]
    /// presses button 1 at step 1 and ends. Accepting shows the destination, waits 0.5 s, then
    /// presses button 3.
    /// </summary>
    public void TravelSelect()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.TRAVEL_SELECT);
        if (popup == null) { return; }

        popup.TravelBtnSetting(1);
        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                if (m_l_nParams[1] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                }
                else
                {
                    popup.PopupSetting(popup.m_eType, m_l_nParams[0], true, true);
                    nActionStep++;
                    fGoalTime = fViewTime;
                }
                break;
            case 2:
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
        }
    }

    /// <summary>
    /// m_l_nParams[0] of 0, 1 or 2 presses button 1, 2 or 3; any other value presses nothing, but
    /// the action is still ended.
    /// </summary>
    public void PrisionSelect()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.PRISON_SELECT);
        if (popup == null) { return; }
        popup.NoOwnerBtn(m_eAutoType, false);

        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                if (m_l_nParams[0] == 0)
                    popup.OnClickedBtn_1();
                else if (m_l_nParams[0] == 1)
                    popup.OnClickedBtn_2();
                else if (m_l_nParams[0] == 2)
                    popup.OnClickedBtn_3();
                ActionEnd();
                break;
        }
    }

    /// <summary>
    /// m_l_nParams[0] equal to 1 presses button 2; every other value, including 0, presses button
    /// 1.
    /// </summary>
    public void OtherToMine()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.TRANSFER_SELECT);
        if (popup == null) { return; }
        popup.NoOwnerBtn(m_eAutoType, false);

        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                if (m_l_nParams[0] == 1)
                    popup.OnClickedBtn_2();
                else
                    popup.OnClickedBtn_1();
                ActionEnd();
                break;
        }
    }
    /// <summary>
    /// The mapping is the reverse of OtherToMine: m_l_nParams[0] equal to 1 presses button 1, and
    /// anything else presses button 2.
    /// </summary>
    public void NoOwnerBuy()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.BUY_LAND);
        if (popup == null) { return; }
        popup.NoOwnerBtn(m_eAutoType, false);

        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                if (m_l_nParams[0] == 1)
                    popup.OnClickedBtn_1();
                else
                    popup.OnClickedBtn_2();
                ActionEnd();
                break;
        }
    }

    /// <summary>
    /// m_l_nParams[0] picks the option: 0 pays money, 1 uses the gold key free pass, and any other
    /// value uses the start free pass. Only step 1 acts; step 0 waits 0.5 s.
    /// </summary>
    public void PassageFree()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT);
        if (popup == null) { return; }

        FMFreePassPopup pop = popup.transform.GetComponent<FMFreePassPopup>();
        pop.SetBtnActive(false);

        float fViewTime = 0.5f;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                if(m_l_nParams[0] == 0)
                    pop.OnClickedMoney();
                else if(m_l_nParams[0] == 1)
                    pop.OnClickedGoldKeyFree();
                else
                    pop.OnClickedStartFree();
                ActionEnd();
                break;
        }
    }
    
    /// <summary>
    /// A gold key exchange picks two lands in turn. m_l_nParams[2] equal to 1 accepts, [0] is the
    /// first pick and [1] the second. Accepted, it runs: wait 1 s, send the first pre-select and
    /// pause for the server, press button 3, send the second pre-select and pause again, then fill
    /// in both picks and confirm. Any step reached with [2] not 1 presses button 1 and ends.
    /// </summary>
    public void ExchangeStep()
    {
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
        if (popup == null) { return; }
        popup.SetGoldKeyPopupBtn(1, false);
        float fViewTime = 1f;
        // Steps above 4, such as a value set through SetStep or the public field, are handled as
        // the final step.
        if (nActionStep > 4)
            nActionStep = 4;
        switch (nActionStep)
        {
            case 0:
                nActionStep++;
                fGoalTime = fViewTime;
                break;
            case 1:
                if(m_l_nParams[2] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                }
                else
                {
                    // 황금열쇠
                    MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(7, curChessman.e_Order, 1, m_l_nParams[0], 0, 0);
                    nActionStep++;
                    fGoalTime = fViewTime;
                    // Update fires no further step while this is true, so step 2 waits until
                    // SetAutoData or the ServerReceive setter clears it.
                    ServerReceive = true;
                }
                break;
            case 2:
                if (m_l_nParams[2] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                }
                else
                {
                    // Step 2 presses button 3 and re-arms the delay, but leaves nActionStep at 2.
                    // Reaching step 3 depends on SetStep or the public field; until then, each
                    // timed tick repeats this press.
                    popup.OnClickedBtn_3();
                    fGoalTime = fViewTime;
                }
                break;
            case 3:
                if (m_l_nParams[2] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                }
                else
                {
                    // The second pre-select sends the second pick with 1 as its fifth argument,
                    // where the first sent 0, then pauses for the server again.
                    MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(7, curChessman.e_Order, 1, m_l_nParams[1], 1, 0);
                    nActionStep++;
                    fGoalTime = fViewTime;
                    ServerReceive = true;
                }
                break;
            case 4:
                if (m_l_nParams[2] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                }
                else
                {
                    Debug.Log1("m_l_nParams[1]"+ m_l_nParams[1]);
                    Debug.Log1("m_l_nParams[2]"+ m_l_nParams[2]);
                    MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
                    // A pick stored on the chessman wins over the parameter. With
                    // m_nGoldKeyClickId 0 and m_l_nParams[0] 12, m_nTempGoldKeyValue becomes 12;
                    // with m_nGoldKeyClickId 5, it becomes 5. The second pick comes the same way
                    // from m_nGoldKeyClickId2 or [1].
                    if (chessMan.m_nGoldKeyClickId == 0)
                        chessMan.m_nTempGoldKeyValue = m_l_nParams[0];
                    else
                        chessMan.m_nTempGoldKeyValue = chessMan.m_nGoldKeyClickId;

                    if (chessMan.m_nGoldKeyClickId2 == 0)
                        popup.nClickId = m_l_nParams[1];
                    else
                        popup.nClickId = chessMan.m_nGoldKeyClickId2;
                    popup.OnClickedBtn_3();
                    ActionEnd();
                }
                break;
        }
    }

    /// <summary>
    /// Serves three gold key types. The popup is GOLDKEY_MOVE_FESTIVAL_SELECT for the festival type
    /// and GOLDKEY_INFO otherwise; m_l_nParams[0] is the chosen target, and for the land and
    /// festival types [1] equal to 1 accepts. The sequence is: wait, send a pre-select echo and
    /// pause for the server, then set nClickId, press button 3 and end.
    /// </summary>
    public void KingKongStep()
    {
        MBInGamePopupUi popup;
        if (m_eAutoType == MB_AUTOPLAYTYPE.GOLDKEY_MOVE_FESTIVAL_SELECT)
            popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT);
        else
            popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
        if (popup == null) { return; }
        popup.SetGoldKeyPopupBtn(1, false);
        float fViewTime = 0.5f;
        // Steps beyond 2 are clamped to the final confirm step.
        if (nActionStep > 2)
            nActionStep = 2;
        switch (nActionStep)
        {
            case 0:
                // Only the land buy/sale type can decline as early as step 0; the festival type
                // declines at step 1, and KINGKONG has no decline path.
                if (m_eAutoType == MB_AUTOPLAYTYPE.GOLDKEY_LANDBUYSALE)
                {
                    if (m_l_nParams[1] != 1)
                    {
                        popup.OnClickedBtn_1();
                        ActionEnd();
                    }
                    else
                    {
                        nActionStep++;
                        fGoalTime = fViewTime;
                    }
                }
                else
                {
                    nActionStep++;
                    fGoalTime = fViewTime;
                }
                break;
            case 1:
                if (m_eAutoType == MB_AUTOPLAYTYPE.GOLDKEY_KINGKONG)
                {
                    // The first argument differs per type (23, 9 or 2) and is passed through
                    // unchanged; the target from m_l_nParams[0] follows the chessman's order.
                    MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(23, curChessman.e_Order, 1, m_l_nParams[0], 0, 0);
                }
                else if (m_eAutoType == MB_AUTOPLAYTYPE.GOLDKEY_LANDBUYSALE)
                {
                    if (m_l_nParams[1] != 1)
                    {
                        popup.OnClickedBtn_1();
                        ActionEnd();
                        return;
                    }
                    MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(9, curChessman.e_Order, 1, m_l_nParams[0], 0, 0);
                }
                else if (m_eAutoType == MB_AUTOPLAYTYPE.GOLDKEY_MOVE_FESTIVAL_SELECT)
                {
                    if (m_l_nParams[1] != 1)
                    {
                        popup.OnClickedBtn_1();
                        ActionEnd();
                        return;
                    }
                    MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(2, curChessman.e_Order, 1, m_l_nParams[0], 0, 0);
                }
                nActionStep++;
                fGoalTime = fViewTime;
                // Shared tail for all three types: the step advances and Update pauses until
                // ServerReceive is cleared.
                ServerReceive = true;
                break;
            case 2:
                // The target comes from m_l_nParams[0] directly, without the chessman click-id
                // override that SendEchoTimeOverSelect applies.
                popup.nClickId = m_l_nParams[0];
                popup.OnClickedBtn_3();
                fGoalTime = fViewTime;
                ActionEnd();
                break;
        }
    }

    public void SetGoalTime(float fTime) { fGoalTime = fTime; }

    /// <summary>
    /// Returns to the idle state: timer 0, delay 1 s, type NULL, step 0, chessman null, finished
    /// true. The parameter lists, ServerReceive, m_bCompulsion and IsLoopCheck keep their values
    /// until the next SetAutoData.
    /// </summary>
    public void ActionEnd()
    {
        fTime = 0f;
        fGoalTime = 1f;
        m_eAutoType = MB_AUTOPLAYTYPE.NULL;
        nActionStep = 0;
        curChessman = null;
        m_bActionFinished = true;
    }
    
    /// <summary>
    /// Forces the pending choice through in one call, ignoring nActionStep and the timer, and uses
    /// the same parameters the step methods read. Does nothing if no action is armed. Most branches
    /// end with ActionEnd, but the gold key exchange branch can leave the action running.
    /// </summary>
    public void SendEchoTimeOverSelect()
    { 
        if (m_bActionFinished) { return; }

       MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        bool bLocalUserCheck = true;
        // During an exchange whose chessman is still at gold key step 0, the local-user cleanup
        // below is skipped.
        if (m_eAutoType == MB_AUTOPLAYTYPE.GOLDKEY_EXCHANGE && chessMan.m_nGoldKeyStep == 0)
            bLocalUserCheck = false;
        // The land blocks are reset and the remaining build info handled only when the current
        // chessman is the local user.
        if (MBChessManManager.Instance().e_LocalUserOrder == chessMan.e_Order
            && bLocalUserCheck)
        {
            MBLandManager.Instance().ChangeBlockToNormal();
            MBPopupManager.Instance().RemainBuildInfo();
        }

        // This GOLDKEY_INFO lookup serves the exchange branch; the other branches fetch the popup
        // they need themselves.
        MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
        switch (m_eAutoType)
        {
            case MB_AUTOPLAYTYPE.GOLDKEY_EXCHANGE:
                // An exchange not accepted ([2] not 1) presses button 1 and ends, as in
                // ExchangeStep.
                if(m_l_nParams[2] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                }
                else if (chessMan.m_nGoldKeyStep == 0)
                {
                    // At gold key step 0, only the first pick is confirmed: the chessman's stored
                    // click id wins over m_l_nParams[0].
                    if (chessMan.m_nGoldKeyClickId == 0)
                        popup.nClickId = m_l_nParams[0];
                    else
                        popup.nClickId = chessMan.m_nGoldKeyClickId;
                    // Net effect of these three lines: the action stays pending and fGoalTime
                    // becomes 5, so Update fires no further step until fTime exceeds 5 seconds.
                    m_bActionFinished = true;
                    SetGoalTime(5f);
                    m_bActionFinished = false;
                    popup.OnClickedBtn_3();

                    // The land under the first pick gets MakeMyEffect(-1) after the confirm press.
                    MBLand land = MBLandManager.Instance().GetLandById(popup.nClickId);
                    land.MakeMyEffect(-1);
                }
                else
                {
                    // Past step 0, the chessman is marked as being on gold key step 1 and both
                    // picks are filled in as in ExchangeStep's last step; the action is not ended
                    // here.
                    chessMan.m_nGoldKeyStep = 1;
                    if (chessMan.m_nGoldKeyClickId == 0)
                        chessMan.m_nTempGoldKeyValue = m_l_nParams[0];
                    else
                        chessMan.m_nTempGoldKeyValue = chessMan.m_nGoldKeyClickId;

                    if (chessMan.m_nGoldKeyClickId2 == 0)
                        popup.nClickId = m_l_nParams[1];
                    else
                        popup.nClickId = chessMan.m_nGoldKeyClickId2;
                    popup.OnClickedBtn_3();
                }
                break;
            // KINGKONG has no decline check: it always confirms the pick from m_nGoldKeyClickId,
            // or from m_l_nParams[0] when that id is 0.
            case MB_AUTOPLAYTYPE.GOLDKEY_KINGKONG:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
                if (chessMan.m_nGoldKeyClickId == 0)
                    popup.nClickId = m_l_nParams[0];
                else
                    popup.nClickId = chessMan.m_nGoldKeyClickId;
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
            // The land buy/sale and festival branches decline when m_l_nParams[1] is not 1;
            // otherwise they confirm the pick, chosen the same way as for KINGKONG.
            case MB_AUTOPLAYTYPE.GOLDKEY_LANDBUYSALE:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO);
                if (m_l_nParams[1] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                    return;
                }
                if (chessMan.m_nGoldKeyClickId == 0)
                    popup.nClickId = m_l_nParams[0];
                else
                    popup.nClickId = chessMan.m_nGoldKeyClickId;
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
            case MB_AUTOPLAYTYPE.GOLDKEY_MOVE_FESTIVAL_SELECT:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT);
                if (m_l_nParams[1] != 1)
                {
                    popup.OnClickedBtn_1();
                    ActionEnd();
                    return;
                }
                if (chessMan.m_nGoldKeyClickId == 0)
                    popup.nClickId = m_l_nParams[0];
                else
                    popup.nClickId = chessMan.m_nGoldKeyClickId;
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
            // Same option mapping as PassageFree; the action ends only if the popup is open.
            case MB_AUTOPLAYTYPE.GOLDKEY_PASSAGE_FREE:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT);
                if (popup != null)
                {
                    FMFreePassPopup pop = popup.transform.GetComponent<FMFreePassPopup>();
                    if (m_l_nParams[0] == 0)
                        pop.OnClickedMoney();
                    else if (m_l_nParams[0] == 1)
                        pop.OnClickedGoldKeyFree();
                    else
                        pop.OnClickedStartFree();
                    ActionEnd();
                }
                break;
            // This branch and the next two repeat the button mappings of NoOwnerBuy, OtherToMine
            // and PrisionSelect.
            case MB_AUTOPLAYTYPE.BUY_NO_ONWER:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.BUY_LAND);
                if (m_l_nParams[0] == 1)
                    popup.OnClickedBtn_1();
                else
                    popup.OnClickedBtn_2();
                ActionEnd();
                break;
            case MB_AUTOPLAYTYPE.OTHERS_TO_MINE_SELECTING:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.TRANSFER_SELECT);
                if (m_l_nParams[0] == 1)
                    popup.OnClickedBtn_2();
                else
                    popup.OnClickedBtn_1();
                ActionEnd();
                break;
            case MB_AUTOPLAYTYPE.PRISON_SELECT:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.PRISON_SELECT);
                if (m_l_nParams[0] == 0)
                    popup.OnClickedBtn_1();
                else if (m_l_nParams[0] == 1)
                    popup.OnClickedBtn_2();
                else if (m_l_nParams[0] == 2)
                    popup.OnClickedBtn_3();
                ActionEnd();
                break;
            // Accepting sets nClickId to the destination before pressing button 3, instead of the
            // PopupSetting display used in TravelSelect.
            case MB_AUTOPLAYTYPE.TRAVEL_SELECT:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.TRAVEL_SELECT);
                if (m_l_nParams[1] != 1)
                {
                    popup.OnClickedBtn_1();
                }
                else
                {
                    popup.nClickId = m_l_nParams[0];
                    popup.OnClickedBtn_3();
                }
                    
                ActionEnd();
                break;
            // Accepting sends the speed through Send_RoomEcho_SpeedSelect with the current
            // chessman's order, not the SendSpeedSelect call that SpeedSelect uses, and presses no
            // confirm button.
            case MB_AUTOPLAYTYPE.SPEED:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.SPEED_SELECT);
                if (m_l_nParams[1] != 1)
                {
                    popup.OnClickedBtn_1();
                }
                else
                {
                    popup.nClickId = m_l_nParams[0];
                    MBNetworkTCP.Send_RoomEcho_SpeedSelect(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, 1, m_l_nParams[0]);
                }
                    
                ActionEnd();
                break;
            // The land id is written to the popup before the choice. [1] equal to 0 cancels and 1
            // confirms; any other value presses nothing but still ends the action.
            case MB_AUTOPLAYTYPE.NATION_SKILL_SELECT:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT);
                if(popup != null)
                {
                    FMPopupNationSelect pop = popup.transform.GetComponent<FMPopupNationSelect>();
                    pop.SetLandId(m_l_nParams[0]);
                    if (m_l_nParams[1] == 0)
                    {
                        pop.OnclickedCancel();
                    }
                    else if(m_l_nParams[1] == 1)
                    {
                        pop.OnclickedConfirm();
                    }
                    ActionEnd();
                }
                break;
            // Sends m_l_nParams[0] and [1] together in one mission echo, whereas SPMissionSelect
            // sends only [1].
            case MB_AUTOPLAYTYPE.SPECIAL_MISSION:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.SPMISSION_SELECT);
                popup.nClickId = m_l_nParams[1];
                MBNetworkTCP.Send_RoomEcho_SPMissionSelect(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, m_l_nParams[0], m_l_nParams[1]);
                ActionEnd();
                break;
            case MB_AUTOPLAYTYPE.START_SELECT:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.START_SELECT);
                popup.nClickId = m_l_nParams[0];
                popup.OnClickedBtn_3();
                ActionEnd();
                break;
            // Unlike LadderGame, the online auto-play echo is sent and the action ended even when
            // the ladder popup is not open.
            case MB_AUTOPLAYTYPE.LADDER_GAME:
                popup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME);
                if (popup != null)
                {
                    popup.GetComponent<Popup_LadderGameWnd>().TimeOut();
                }
                MBNetworkTCP.Send_RoomEcho_OnlineAutoPlay();
                ActionEnd();
                break;
            // This branch and the angel branch mirror the final step of their step methods; the
            // action ends whenever the popup exists, even if its component is missing.
            case MB_AUTOPLAYTYPE.LAST_PANG:
                MBInGamePopupUi lastpang = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LAST_PANG);
                if (lastpang != null)
                {
                    Popup_LastPang high = lastpang.GetComponent<Popup_LastPang>();
                    if (high != null)
                    {
                        if (m_l_nParams[0] == 0)//no
                            high.OnClickedCancle();
                        else                  //yes
                            high.OnClickedOK();
                    }
                    ActionEnd();
                }
                break;
            case MB_AUTOPLAYTYPE.COUPLE_PAYFOR_SELECTING:
                MBInGamePopupUi ui = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.ANGEL_SELECTING_HELPER);
                if (ui != null)
                {
                    FMAngelPopup pop = ui.GetComponent<FMAngelPopup>();
                    if (pop != null)
                    {
                        if(m_l_nParams[0] == 0)
                            pop.OnClickedBtn_1();      //yes
                        else
                            pop.OnClickedBtn_2();       //no
                    }
                    ActionEnd();
                }
                break;
            // Here the skill echo is sent for any m_l_nParams[1], without the 50026/50024 split
            // that NationSelectV2 makes.
            case MB_AUTOPLAYTYPE.NATION_SKILL_SELECT_V2:
                MBInGamePopupUi popUIV2 = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT_V2);
                if (popUIV2 != null)
                {
                    FMSkillSelect pop = popUIV2.transform.GetComponent<FMSkillSelect>();
                    if (m_l_nParams[0] == 0)
                    {
                        pop.OnClickedCancel();
                    }
                    else
                    {
                        MBNetworkTCP.Send_RoomEcho_SKillSelectV2(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, 1, (MB_CHESSMAN)m_l_nParams[2],m_l_nParams[3]);
                    }
                    ActionEnd();
                }
                break;
            // This branch and the lucky branch skip the pre-select echo and send the final select
            // echo straight away.
            case MB_AUTOPLAYTYPE.GOLDKEY_SELECTING:
                MBInGamePopupUi goldKeyPopUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.GOLDKEY_SELECT);
                if (goldKeyPopUI != null)
                {
                    FMGoldKeySelect pop = goldKeyPopUI.transform.GetComponent<FMGoldKeySelect>();
                    if (m_l_nParams[0] == 0)
                    {
                        pop.OnClickedGoldKeyCancel();
                    }
                    else
                    {
                        MBNetworkTCP.Send_RoomEcho_GoldKeySelect((int)curChessman.e_Order, m_l_nParams[1], 1, m_l_nParams[2]);
                    }
                    ActionEnd();
                }
                break;
            case MB_AUTOPLAYTYPE.LUCKEY_SELECTING:
                MBInGamePopupUi luckyPopUI = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LUCKY_SELECT);
                if (luckyPopUI != null)
                {
                    FMLuckySelect pop = luckyPopUI.transform.GetComponent<FMLuckySelect>();
                    if (m_l_nParams[0] == 0)
                    {
                        pop.OnClickedLuckyCancel();
                    }
                    else
                    {
                        MBNetworkTCP.Send_RoomEcho_LuckySelect((int)curChessman.e_Order, m_l_nParams[1], 1, m_l_nParams[2]);
                    }
                    ActionEnd();
                }
                break;
        }
    }

    /// <summary>
    /// Private flag wrapper; true means manual mode has already called PlayStep(false) for this
    /// action.
    /// </summary>
    bool IsLoopCheck
    {
        set
        {
            m_IsLoopCheck = value;
        }
        get
        {
            return m_IsLoopCheck;
        }
    }
    
    /// <summary>
    /// Because the class is not a MonoBehaviour, Unity does not call this itself; its owner must
    /// call it every frame for the timer to advance. The local user's IsAutoPlay decides between
    /// timed auto steps and a single manual hand-back.
    /// </summary>
    public void Update()
    {
        // && binds tighter than ||, so this reads (!finished && my turn) || m_bCompulsion. With
        // compulsion set, the block runs even off-turn or after ActionEnd, and PlayStep's own
        // finished check then stops it.
        if (!m_bActionFinished && MBGamePlayManager.Instance().IsMyTurn() || m_bCompulsion)
        {
            if (MBChessManManager.Instance().GetLocalUser() != null)
            {
                if (MBChessManManager.Instance().GetLocalUser().IsAutoPlay)
                {
                    // Clearing the flag on every auto frame means a later switch back to manual
                    // hands the buttons back again.
                    IsLoopCheck = false;
                    // Example: at 60 frames per second with fGoalTime 0.5, fTime passes 0.5 after
                    // roughly 31 frames; the step then fires and fTime starts again from 0.
                    fTime += Time.deltaTime;
                    if (fGoalTime < fTime && !ServerReceive)
                    {
                        fTime = 0f;
                        PlayStep(true);
                    }
                }
                else
                {
                    // Runs once per switch to manual: the timer resets, the delay returns to 1 s
                    // and the buttons are handed back through PlayStep(false).
                    if (!IsLoopCheck)
                    {
                        IsLoopCheck = true;
                        fTime = 0f;
                        fGoalTime = 1f;
                        PlayStep(false);
                    }
                        
                }
            }
        }
    }
    /// <summary>
    /// Shared instance, created on the first Instance() call; because it is public, other code can
    /// also read or replace it directly.
    /// </summary>
    public static MBAutoPlay _instance = null;
}
