/*
 * Keeps one shared popup manager for the in-game screen: it loads popup prefabs by type, keeps the
 * loaded ones in m_listPopupUi, and fills each popup's labels, buttons, sprites and tweens for the
 * game event that opened it. Nearly every AddPopup_ method goes through AddGamePopupUi. That
 * method closes conflicting info popups, loads a prefab only when no popup of that type is listed
 * yet, resets button states for auto-play, then enables the popup and plays or skips its opening
 * animation. A newly loaded popup is inserted at index 0 and a reused one can be moved there, so
 * lookups such as GetGamePopupUi and IsLandClickAvailable depend on list order. Network errors
 * wait in m_listNetworkError until Update drains them once per frame, disconnecting TCP and
 * reconnecting or leaving the room by scene, while the end-of-game methods build result rows and
 * animated reward cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class MBPopupManager
{
    /// <summary>
    /// Order of the chessman whose user-info popup was last opened; AddPopup_UserInfo compares it
    /// with the requested order so tapping the same player twice does not rebuild an already
    /// visible popup.
    /// </summary>
    public MB_CHESSMAN m_emUserInfoChessMan = MB_CHESSMAN.NULL;
    /// <summary>
    /// Shared instance, created on the first Instance() call; nothing in this class resets it, so
    /// every later caller gets the same lists and cached popup references.
    /// </summary>
    private static MBPopupManager _instance = null;

    /// <summary>
    /// Balloon queue; UpdateBalloon advances only the entry at index 0 each frame, and
    /// HideOrderBallloon removes entries by chessman order.
    /// </summary>
    public List<MBPopupBalloon> m_listPopupBalloon;
    /// <summary>
    /// Every in-game popup loaded so far, reused by type instead of being reloaded. Index 0 holds
    /// the most recently inserted or promoted popup, which IsLandClickAvailable reads to decide
    /// whether board taps are allowed.
    /// </summary>
    public List<MBInGamePopupUi> m_listPopupUi;
    /// <summary>
    /// Pending network errors. AddPopup_NetworkErrorOtherExit inserts at the front and Update
    /// handles the whole queue in one pass, then clears it.
    /// </summary>
    public List<MBNetworkError> m_listNetworkError;

    /// <summary>
    /// Guard set by Update while it runs its disconnect steps; Update sets it back to false before
    /// those steps finish, so it only blocks re-entry during that call.
    /// </summary>
    public bool m_isSystemPopUpView;
    public bool m_bOnClickedBtn;

    /// <summary>
    /// Popup dimming colour: each RGB channel is 13/255 (about 0.05) and alpha is 217/255 (about
    /// 0.85), a near-black overlay at roughly 85 percent opacity.
    /// </summary>
    public Color m_ColorPopupBG = new Color(13f / 255f, 13f / 255f, 13f / 255f, 217f / 255f);

    public GameObject obj_GuiBack = null;

    /// <summary>
    /// Packet-delay flag, written only through SetPacketDelay and read through IsPacketDelay; the
    /// PACKET_DELAY popup itself is shown or hidden separately by PacketDelayPopup.
    /// </summary>
    private bool m_bShowPacketDelay = false;
    /// <summary>
    /// Reward data read by AddPopup_LackDeckSpace; while it is null that method only resets the
    /// reward popup's buttons and label and shows no storage message.
    /// </summary>
    public GameResultReward m_curGameResultReward = null;
    /// <summary>
    /// Fireworks effect loaded the first time GetResultPop shows a win. AddPopup_GoldReward and
    /// AddPopup_GameReward destroy it when the reward stage starts.
    /// </summary>
    private GameObject m_objFirewarks = null;

    public bool m_bShowWinPopup = false; 
    /// <summary>
    /// Horizontal spacing for three reward cards in AddPopup_GameReward: cards start at x = -500, 0
    /// and 500.
    /// </summary>
    private readonly float CARD_GAP_3 = 500f;
    /// <summary>
    /// Spacing used by ReSelectReward after one card leaves: gap is -300 and move is 600, so the
    /// two remaining cards settle at x = -300 and x = 300.
    /// </summary>
    private readonly float CARD_GAP_2 = 300f;

    /// <summary>
    /// Stored by AddPopup_GameReward and read by AddPopup_LackDeckSpace to decide whether the
    /// reward tutorial steps and finger hint run.
    /// </summary>
    private bool m_bRewardTutorial = false;
    /// <summary>
    /// Bank salary bonus. AddPopup_Salary checks bank ownership only while it is above zero, and
    /// GetPopupInfoText formats it into the BANK_ENTER text.
    /// </summary>
    public double m_dSalaryBonus = 0;
    public double m_dTravelPrice = 0;
    /// <summary>
    /// Amount shown as the prize on the lucky tile in addPopup_EventLandInfo.
    /// </summary>
    public double m_dTaxInven = 0;

    /// <summary>
    /// Last info kind that passed the duplicate check in AddPopup_Info, used to drop a PRISON_INFO
    /// popup that arrives straight after REPEAT_DOUBLE.
    /// </summary>
    MB_POPUP_INFO prevPopup;

    /// <summary>
    /// Component caches taken from the first popup of each type and reused afterwards; this works
    /// because AddGamePopupUi returns the same listed popup object for a type instead of loading a
    /// new one.
    /// </summary>
    public PopupLandInfo m_popupLandInfo;
    private PopupBuyLand m_popupBuyLand;
    private PopupTakeOverLand m_popupTakeOverLand;
    private Popup_UserInfo m_popupUserInfo;
    private FMPopupBank m_popupBank;

    public bool m_bDisConnectPopupView;
    public bool m_bIgnoreErrorPopup;
    /// <summary>
    /// Base delay for every tween in AddPopup_PriseRiseWarning, which resets it to zero each time
    /// before scheduling.
    /// </summary>
    public float m_fRiseDelay;

    /// <summary>
    /// Creates the three lists so every other member can count and index them without null checks;
    /// the fields have no initializers, so each check here finds null.
    /// </summary>
    public MBPopupManager()
    {
        if (m_listPopupBalloon == null)
        {
            m_listPopupBalloon = new List<MBPopupBalloon>();
        }

        if (m_listPopupUi == null)
        {
            m_listPopupUi = new List<MBInGamePopupUi>();
        }

        if (m_listNetworkError == null)
        {
            m_listNetworkError = new List<MBNetworkError>();
        }
    }

    /// <summary>
    /// False until AddPopup_UserInfo has cached a Popup_UserInfo; after that it reports
    /// activeInHierarchy, which is also false while any parent of the popup is inactive.
    /// </summary>
    public bool IsOpenPopupUserInfo
    {
        get
        {
            if (m_popupUserInfo == null)
            {
                return false;
            }

            return m_popupUserInfo.gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// Plain accessor pair over m_bDisConnectPopupView; setting it has no side effects here.
    /// </summary>
    public bool DisconnectPopup
    {
        get { return m_bDisConnectPopupView; }
        set { m_bDisConnectPopupView = value; }
    }

    public void SetRewardSelectType(REWARD_SELECT_TYPE emType)
    {
    }

    public bool IsPacketDelay()
    {
        return m_bShowPacketDelay;
    }

    /// <summary>
    /// Shows or hides the PACKET_DELAY popup through the shared add and remove paths; it does not
    /// touch m_bShowPacketDelay, so callers keep the flag and the popup in step themselves.
    /// </summary>
    public void PacketDelayPopup(bool bValue)
    {
        if (bValue)
        {
            AddGamePopupUi(MB_POPUP_TYPE.PACKET_DELAY);
        }
        else
        {
            RemoveGamePopupUi(MB_POPUP_TYPE.PACKET_DELAY);
        }
    }

    public void SetPacketDelay(bool bValue)
    {
        // Returns early when the value is unchanged, so repeated calls with the same state do
        // nothing.
        if (m_bShowPacketDelay == bValue)
            return;

        m_bShowPacketDelay = bValue;
    }

    /// <summary>
    /// Lazily builds the singleton on first use; the constructor only prepares the empty lists.
    /// </summary>
    public static MBPopupManager Instance()
    {
        if (_instance == null)
        {
            _instance = new MBPopupManager();
        }

        return _instance;
    }

    /// <summary>
    /// Resets the win flag and empties all three lists. The GameObjects behind listed popups and
    /// the cached components (m_popupLandInfo, m_popupBank and the others) are left as they are.
    /// </summary>
    public void InitPopupManager()
    {
        m_bShowWinPopup = false;
        m_listPopupBalloon.Clear();
        m_listPopupUi.Clear();
        m_listNetworkError.Clear();
    }

    ~MBPopupManager()
    {
    }

    public void UpdateBalloon()
    {
        // Only the front balloon is updated each frame, so later balloons wait until the front one
        // leaves the list.
        if (m_listPopupBalloon.Count > 0)
        {
            MBPopupBalloon objBalloon = m_listPopupBalloon[0];
            objBalloon.Update();
        }
    }

    public void HideOrderBallloon(MB_CHESSMAN eOrder)
    {
        // Iterates over an array snapshot so that the loop stays valid if Remove takes balloons
        // out of m_listPopupBalloon during the pass.
        MBPopupBalloon[] copyRemain = m_listPopupBalloon.ToArray();

        for (int n_Index = 0; n_Index < copyRemain.Length; n_Index++)
        {
            // Null entries are skipped; every balloon whose m_eOrder matches is removed, not just
            // the first.
            if (copyRemain[n_Index] == null)
                continue;

            if (copyRemain[n_Index].m_eOrder == eOrder)
            {
                copyRemain[n_Index].Remove();
            }
        }
    }

    /// <summary>
    /// Decides whether AddGamePopupUi may reset a popup's button enabled and colour states; the
    /// land, event-land, bank and block popups return false so their buttons keep the state they
    /// already had.
    /// </summary>
    public bool IsPopupUiBtnSetting(MB_POPUP_TYPE eType)
    {
        bool blnUiBtnSetting = false;

        switch (eType)
        {
            case MB_POPUP_TYPE.LAND_INFO:
            case MB_POPUP_TYPE.EVENT_LAND_INFO:
            case MB_POPUP_TYPE.BANK_POPUP:
            case MB_POPUP_TYPE.BLOCK:
                {
                    /// 이벤트 음성이나 인게임 수신시 중복 팝업창에 버튼 비활성화 처리되는 버그 픽스
                    blnUiBtnSetting = false;
                    break;
                }
            default:
                {
                    blnUiBtnSetting = true;
                    break;
                }
        }

        return blnUiBtnSetting;
    }

    /// <summary>
    /// Sets the UIButton enabled flag on every button of every listed popup, visible or not;
    /// calling it with no argument disables them all.
    /// </summary>
    public void BtnActivation(bool bActive = false)
    {
        for (int i = 0; i < m_listPopupUi.Count; i++)
        {
            UnityEngine.GameObject obj = m_listPopupUi[i].gameObject;

            if (obj != null)
            {
                // Fetches the MBInGamePopupUi again from the GameObject and walks its
                // m_listButton; each button's GameObject must carry a UIButton.
                MBInGamePopupUi ingamePopup = obj.GetComponent<MBInGamePopupUi>();

                for (int j = 0; j < ingamePopup.m_listButton.Count; j++)
                {
                    ingamePopup.m_listButton[j].m_GameObj.GetComponent<UIButton>().enabled = bActive;
                }
            }
        }
    }

    /// <summary>
    /// 인 게임 팝업 Ui를 로드해 반환한다.
    /// </summary>
    private MBInGamePopupUi _LoadGamePopupUi(MB_POPUP_TYPE eType)
    {
        // Resolves the prefab path for the type, which is empty for types without a case in
        // _GetGamePopupUiPath, and instantiates it under the game scene's popup root.
        string strPath = _GetGamePopupUiPath(eType);
        GameObject goParent = MBGamePlayManager.Instance().m_SceneGame.m_objGameUIPopup;
        GameObject goRes = MBUtil.LoadPrefabOrigTransform(strPath, goParent);

        // A failed load and a prefab without an MBInGamePopupUi both log and return null, and
        // AddGamePopupUi then returns null to its caller.
        if (null == goRes)
        {
            Debug.Log("MBPopupManager::LoadGamePopupUi(), null == goRes, eType: " + eType);
            return null;
        }

        MBInGamePopupUi popup = goRes.GetComponent<MBInGamePopupUi>();

        if (null == popup)
        {
            Debug.Log("MBPopupManager::LoadGamePopupUi(), null == InGamePopupUi, eType: " + eType);
            return null;
        }

        return popup;
    }

    /// <summary>
    /// Coroutine variant of _LoadGamePopupUi. It always ends by passing the result to complet,
    /// including null when loading fails or the component is missing, so the callback must handle
    /// null.
    /// </summary>
    private System.Collections.IEnumerator LoadGamePopupUi_Async(MB_POPUP_TYPE eType, Action<MBInGamePopupUi> complet, MonoBehaviour coroutineRoot = null)
    {
        MBInGamePopupUi popup = null;

        string strPath = _GetGamePopupUiPath(eType);
        GameObject goParent = MBGamePlayManager.Instance().m_SceneGame.m_objGameUIPopup;

        GameObject goRes = null;
        // LoadPrefabAsync reports the instance through the lambda, so goRes is only meaningful
        // after this yield returns.
        yield return MBUtil.LoadPrefabAsync(strPath, goParent, true, 1, (go) => goRes = go, coroutineRoot);

        yield return null; // 작업시간 분산 위해 한 프레임 쉬기

        if (null == goRes)
        {
            Debug.Log("MBPopupManager::LoadGamePopupUi(), null == goRes, eType: " + eType);
        }
        else
        {
            MBInGamePopupUi p = goRes.GetComponent<MBInGamePopupUi>();
            if (null == p)
            {
                Debug.Log("MBPopupManager::LoadGamePopupUi(), null == InGamePopupUi, eType: " + eType);
            }
            // p can still be null here after the log, in which case complet receives null.
            popup = p;
        }

        if (null != complet)
        {
            complet(popup);
        }
    }

    /// <summary>
    /// 팝업 타입 enum에 해당하는 팝업 경로를 반환한다.
    /// </summary>
    private string _GetGamePopupUiPath(MB_POPUP_TYPE eType)
    {
        // Maps each popup type to its prefab path. Types with no case, such as WARNING_PRICE_RISE
        // or the RESULT_WIN and RESULT_LOSE types, fall to default and get an empty string.
        switch (eType)
        {
            #region Common
            case MB_POPUP_TYPE.PRISON_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_PrisonSelect";
            case MB_POPUP_TYPE.SELL_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_SellLand";
            case MB_POPUP_TYPE.SELL_SELECT_LACK: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_SellLandLack";
            case MB_POPUP_TYPE.TRAVEL_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_TravelSelect";
            case MB_POPUP_TYPE.REMAIN_TURN: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_BurstMode";
            case MB_POPUP_TYPE.GOLDKEY_INFO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_GoldKeyInfo";
            case MB_POPUP_TYPE.GOLDKEY_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_GoldKeySelect";
            case MB_POPUP_TYPE.LUCKY_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LuckySelect";
            case MB_POPUP_TYPE.TRAVEL_ENTER: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_WorldTour";
            case MB_POPUP_TYPE.BAD_INFO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_TripleDouble";
            case MB_POPUP_TYPE.INFO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_DDisland";
            case MB_POPUP_TYPE.LOAN_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LoanSelect";
            case MB_POPUP_TYPE.NETWORK_DELAY: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_NetworkDelay";
            case MB_POPUP_TYPE.OK: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Ok";
            case MB_POPUP_TYPE.CON_HOUSE_ENTER: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_EventCon";
            case MB_POPUP_TYPE.START_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_StartSelect_new";
            case MB_POPUP_TYPE.PACKET_DELAY: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_PacketDelay";
            case MB_POPUP_TYPE.TARGETUSER_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_TargetUserSelect";
            case MB_POPUP_TYPE.BUILD_SKILL: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_skill";
            case MB_POPUP_TYPE.NATION_SKILL_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_NationSkillSelect_new";
            case MB_POPUP_TYPE.GOLD_REWARD: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_GoldReward";
            case MB_POPUP_TYPE.BANK_ENTER: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_Bank";
            case MB_POPUP_TYPE.NOTICE_LACK_YOURS: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_LackCash";
            case MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_GoldKeyTransferSelect_new";
            case MB_POPUP_TYPE.NOTICE_NO_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_No_Select_Land";
            case MB_POPUP_TYPE.BUILD_SKILL_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_BuildSkill";
            case MB_POPUP_TYPE.NOTICE_GOLD_CARD: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_GoldCard";
            case MB_POPUP_TYPE.START_LOGO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_Start";
            case MB_POPUP_TYPE.MY_TURN_LOGO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_MyTurn";
            case MB_POPUP_TYPE.YES_OR_NO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_MyLand_Build";
            // Three prefab variants exist for this type: the _com prefab in competition mode, the
            // _skill_speed prefab in speed mode, and _skill otherwise. Because AddGamePopupUi
            // reuses an already listed popup, the variant chosen at first load is the one shown
            // later even if the mode flags change.
            case MB_POPUP_TYPE.BUY_LAND:
                if (!MBGlobal.Instance().IsCompetition)
                {
                    if (MBGlobal.Instance().IsSpeed)
                    {
                        return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Buy_Land_skill_speed";
                    }
                    else
                    {
                        return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Buy_Land_skill";
                    }
                }
                else
                {
                    return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Buy_Land_com";
                }
            // Same competition and speed selection as BUY_LAND, applied to the takeover prefabs.
            case MB_POPUP_TYPE.TRANSFER_SELECT:
                if (!MBGlobal.Instance().IsCompetition)
                {
                    if (MBGlobal.Instance().IsSpeed)
                    {
                        return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Takeover_skill_speed";
                    }
                    else
                    {
                        return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Takeover_skill";
                    }
                }
                else
                {
                    return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Takeover_com";
                }
            // Same competition and speed selection, applied to the land-info prefabs.
            case MB_POPUP_TYPE.LAND_INFO:
                if (!MBGlobal.Instance().IsCompetition)
                {
                    if (MBGlobal.Instance().IsSpeed)
                    {
                        return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LandInfo_skill_speed";
                    }
                    else
                    {
                        return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LandInfo_skill";
                    }
                }
                else
                {
                    return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LandInfo_com";
                }

            case MB_POPUP_TYPE.EVENT_LAND_INFO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Event_LandInfo_new";
            case MB_POPUP_TYPE.BANK_POPUP: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Event_Bank";
            case MB_POPUP_TYPE.GAME_REWARD_RESULT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_GameReward";
            case MB_POPUP_TYPE.LADDER_GAME: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LadderGame_new";
            case MB_POPUP_TYPE.PREVIEW_LANDMARK: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_Landmark";
            case MB_POPUP_TYPE.DICE_NUM_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_DiceNumSelect";
            #endregion

            #region Modern
            // This block loads from the UIPopup folder rather than InGame; two types can share a
            // base name across the folders, for example the event-con notice.
            case MB_POPUP_TYPE.PRISON_SUCCESS: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/Popup_PrisonEscape";
            case MB_POPUP_TYPE.TAX_PAYMENT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/Popup_Donation";
            case MB_POPUP_TYPE.CON_HOUSE_BAD: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/popup_Notice_EventCon";
            case MB_POPUP_TYPE.BANKRUPT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/Popup_Bankruptcy";
            case MB_POPUP_TYPE.TAXREFUND: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/popup_Lucky";
            case MB_POPUP_TYPE.BUSTMODE: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/Popup_WorldEconomy";
            case MB_POPUP_TYPE.USER_INFO: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/Popup_UserInfo_0516";
            #endregion

            #region Advance
            case MB_POPUP_TYPE.LAST_PANG: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LastPang";
            case MB_POPUP_TYPE.LAST_PANG_END: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_LastPang_End";
            case MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_GoldkeyMoveFestivalSelect";

            case MB_POPUP_TYPE.LAND_ARRIVAL_DENY: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_DDisland_limit";
            case MB_POPUP_TYPE.MY_TURN_LOGO_LAST: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_MyTurn_Last";
            case MB_POPUP_TYPE.ALREADY_BURST: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_Already_Burst";
            case MB_POPUP_TYPE.MISSON_CON: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_EventCon_Limit";
            case MB_POPUP_TYPE.MISSION_NO_OWNER: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_NoHave";
            case MB_POPUP_TYPE.PRISON_FAILED: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_DDisland_fail";
            #endregion

            #region Angel
            case MB_POPUP_TYPE.ANGEL_SELECTING_OTHER: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/popup_Angel_Toast";
            case MB_POPUP_TYPE.ANGEL_SELECTING_HELPER: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/Popup_Angel";
            case MB_POPUP_TYPE.ANGEL_SELECTING_HELPMAN: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/popup_Notice_danger";
            case MB_POPUP_TYPE.ANGEL_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/popup_Notice_Angel";
            case MB_POPUP_TYPE.ANGEL_NOT_USE: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/popup_Notice_Angel_not";
            case MB_POPUP_TYPE.ANGEL_GIVEUP: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/popup_Notice_Angel_giveup";
            #endregion

            case MB_POPUP_TYPE.BLOCK: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/UIPopup/Popup_Block";
            case MB_POPUP_TYPE.SPEED_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_SpeedSelect";
            case MB_POPUP_TYPE.NATION_SKILL_SELECT_V2: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_SkillSelect";
            case MB_POPUP_TYPE.SPMISSION_SELECT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_SPMissionSelect";
            case MB_POPUP_TYPE.OLYMPIC_MAX: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_EventCon_max";
            case MB_POPUP_TYPE.REASON_OF_END: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/Popup_Notice_result_competition";
            case MB_POPUP_TYPE.LINKMAKE: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_Link";
            case MB_POPUP_TYPE.TRAVEL_LIMIT: return MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/popup_Notice_Travel_limit";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only these eight opening types clear the other info popups; any other type leaves land,
    /// bank, user-info and block popups open beneath it.
    /// </summary>
    public void CheckClosePopup(MB_POPUP_TYPE eType)
    {
        bool blnClose = false;

        if (eType == MB_POPUP_TYPE.LAND_INFO
         || eType == MB_POPUP_TYPE.EVENT_LAND_INFO
         || eType == MB_POPUP_TYPE.BANK_POPUP
         || eType == MB_POPUP_TYPE.USER_INFO
         || eType == MB_POPUP_TYPE.BUY_LAND
         || eType == MB_POPUP_TYPE.TRANSFER_SELECT
         || eType == MB_POPUP_TYPE.PRISON_SELECT
         || eType == MB_POPUP_TYPE.TRAVEL_ENTER)
        {
            blnClose = true;
        }

        if (blnClose)
        {
            CloseSelectPopup(eType);
        }
    }

    /// <summary>
    /// Closes every unfinished LAND_INFO, EVENT_LAND_INFO, BANK_POPUP, USER_INFO or BLOCK popup
    /// whose type differs from eType; with the default NULL it closes all five kinds.
    /// </summary>
    public void CloseSelectPopup(MB_POPUP_TYPE eType = MB_POPUP_TYPE.NULL)
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.LAND_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.EVENT_LAND_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.BANK_POPUP
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.USER_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.BLOCK
             )
            {
                if (m_listPopupUi[n_Index].m_bFinished == false)
                {
                    // Skipping the matching type avoids closing the popup that AddGamePopupUi is
                    // about to reuse, for example when LAND_INFO is opened again for another tile.
                    if (eType != m_listPopupUi[n_Index].m_eType)
                    {
                        m_listPopupUi[n_Index].CloseStart();
                    }
                }
            }
        }

        // 개인별 미션 Popup 을 닫는다.
        if (!MBGlobal.Instance().IsCompetition)
        {
            if (MBGamePlayManager.Instance().m_MissionClass != null)
            {
                MBGamePlayManager.Instance().m_MissionClass.OnclickedMissionOff();
            }
        }
        else
        {
            if (MBGamePlayManager.Instance().m_competitionMissionClass != null)
            {
                MBGamePlayManager.Instance().m_competitionMissionClass.OnclickedMissionOff();
            }
        }
    }

    /// <summary>
    /// True when any land, event-land, bank, user-info or block popup is activeSelf; other popup
    /// types are ignored.
    /// </summary>
    public bool IsPopupOpenByMe()
    {
        if (m_listPopupUi == null)
        {
            return false;
        }

        if (m_listPopupUi.Count <= 0)
        {
            return false;
        }

        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.LAND_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.EVENT_LAND_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.BANK_POPUP
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.USER_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.BLOCK
             )
            {
                if (m_listPopupUi[n_Index].gameObject.activeSelf == true)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the UIPanel alpha of every listed popup except USER_INFO; popups without a UIPanel are
    /// skipped.
    /// </summary>
    public void AlphaInGamePopup(float alpha = 1.0f)
    {
        if (m_listPopupUi == null)
            return;

        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.USER_INFO)
                continue;

            UIPanel objPanel = m_listPopupUi[n_Index].GetComponent<UIPanel>();
            if (objPanel != null)
            {
                objPanel.alpha = alpha;
            }
        }
    }

    /// <summary>
    /// Central open routine. It closes conflicting info popups, loads and registers a popup when
    /// none of this type is listed, then resets the first listed popup of that type, sets
    /// type-specific buttons, enables it, starts or skips its intro, and returns it. It returns
    /// null if loading fails, if bInitSkip is set, or if the popup's GameObject or component is
    /// missing.
    /// </summary>
    public MBInGamePopupUi AddGamePopupUi(MB_POPUP_TYPE eType, bool _bBtnUse = true, bool bClock = true, bool bInitSkip = false)
    {
        // 다른 팝업창들을 닫는다.
        CheckClosePopup(eType);

        // Despite its name, this flag records that a popup of this type is already in the list, so
        // no new prefab is loaded.
        bool blnComeFromPrefab = false;

        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (eType == m_listPopupUi[n_Index].m_eType)
                blnComeFromPrefab = true;
        }

        if (false == blnComeFromPrefab)
        {
            MBInGamePopupUi newPopup = _LoadGamePopupUi(eType);
            if (null == newPopup)
            {
                Debug.LogError("MBPopupManager::AddGamePopuiUi(), null == InGamePopupUi, eType: " + eType);
                return null;
            }

            // Init runs once per loaded popup, and the new popup goes to the front of the list.
            newPopup.Init();
            m_listPopupUi.Insert(0, newPopup);
        }

        // With bInitSkip the popup is loaded and registered but not shown or configured; this
        // preloads a type so a later call only reuses it.
        if (bInitSkip)
            return null;

        // 팝업창을 세팅한다.
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            // Configures only the first listed popup of this type; the method returns from inside
            // the loop.
            if (false == (m_listPopupUi[n_Index].m_eType == eType))
                continue;

            GameObject go = m_listPopupUi[n_Index].gameObject;
            if (go == null)
            {
                Debug.Log4("PopupUI GameObject is Null.");
                // A missing GameObject or component ends the loop, and the method then returns
                // null.
                break;
            }

            MBInGamePopupUi obj_Popup = go.GetComponent<MBInGamePopupUi>();
            if (obj_Popup == null)
            {
                Debug.Log4("PopupUI MBInGamePopupUi is Null.");
                break;
            }

            bool blnCloneExist = false;

            // The popup is re-centred and its first child scaled to zero so that PopupStart can
            // animate it up; types that skip the intro get their root set back to full scale
            // below. The prefab must have at least one child.
            go.transform.localPosition = Vector3.zero;
            go.transform.GetChild(0).localScale = Vector3.zero;

            // 팝업창의 기본 값을 설정한다.
            obj_Popup.m_eMakeType = MB_POPUP_MAKE_TYPE.NON_COPY;
            obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.NULL;
            // Every popup shown through this path is marked as a non-copy coming from a prefab,
            // whether it was just loaded or reused.
            obj_Popup.m_blnFromPrefab = true;

            if (this.IsPopupUiBtnSetting(obj_Popup.m_eType))
            {
                for (int nIndex = 0; nIndex < obj_Popup.m_listButton.Count; nIndex++)
                {
                    // During local auto-play every button is disabled except on the listed types,
                    // such as results, rewards and the selection popups that auto-play still needs
                    // to drive; without auto-play every button is enabled.
                    if (MBChessManManager.Instance().GetLocalUser().IsAutoPlay
                     && obj_Popup.m_eType != MB_POPUP_TYPE.USER_INFO
                     && obj_Popup.m_eType != MB_POPUP_TYPE.GAME_REWARD_RESULT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.RESULT_WIN_2
                     && obj_Popup.m_eType != MB_POPUP_TYPE.RESULT_WIN_3
                     && obj_Popup.m_eType != MB_POPUP_TYPE.RESULT_WIN_4
                     && obj_Popup.m_eType != MB_POPUP_TYPE.TRAVEL_SELECT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.SELL_SELECT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.RESULT_LOSE_2
                     && obj_Popup.m_eType != MB_POPUP_TYPE.RESULT_LOSE_3
                     && obj_Popup.m_eType != MB_POPUP_TYPE.RESULT_LOSE_4
                     && obj_Popup.m_eType != MB_POPUP_TYPE.GOLDKEY_INFO
                     && obj_Popup.m_eType != MB_POPUP_TYPE.LOAN_SELECT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.START_SELECT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.DICE_NUM_SELECT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.LAST_PANG
                     && obj_Popup.m_eType != MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.SPEED_SELECT
                     && obj_Popup.m_eType != MB_POPUP_TYPE.SPMISSION_SELECT
                     )
                    {
                        obj_Popup.m_listButton[nIndex].m_GameObj.GetComponent<UIButton>().enabled = false;
                    }
                    else
                    {
                        obj_Popup.m_listButton[nIndex].m_GameObj.GetComponent<UIButton>().enabled = true;
                    }

                    // Button colour state is reset to Normal so a reused popup does not keep the
                    // pressed or hover tint from its last showing.
                    obj_Popup.m_listButton[nIndex].m_GameObj.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
                }
            }

            // 입력한 특정 창들에 대해서만 설정한다.
            if (obj_Popup.m_eType == MB_POPUP_TYPE.GOLDKEY_INFO || obj_Popup.m_eType == MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT)
            {
                int nSetType = 2;

                if (_bBtnUse == true)
                {
                    nSetType = 0;
                }

                obj_Popup.SetGoldKeyPopupBtn(nSetType);
            }
            else if (obj_Popup.m_eType == MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT) { }
            else if (obj_Popup.m_eType == MB_POPUP_TYPE.BUY_LAND
                  || obj_Popup.m_eType == MB_POPUP_TYPE.TRANSFER_SELECT
                  || obj_Popup.m_eType == MB_POPUP_TYPE.PRISON_SELECT) { }
            else if (obj_Popup.m_eType == MB_POPUP_TYPE.TRAVEL_SELECT)
            {
                int nSetType = 2;

                if (_bBtnUse == true)
                {
                    nSetType = 0;
                }
                obj_Popup.TravelBtnSetting(nSetType);
            }
            else if (obj_Popup.m_eType == MB_POPUP_TYPE.START_SELECT)
            {
                int nSetType = 2;

                if (_bBtnUse == true)
                {
                    nSetType = 0;
                }
                obj_Popup.StartBtnSetting(nSetType);
            }
            else if (obj_Popup.m_eType == MB_POPUP_TYPE.SPEED_SELECT)
            {
                int nSetType = 2;

                if (_bBtnUse == true)
                {
                    nSetType = 0;
                }
                obj_Popup.SpeedBtnSetting(nSetType);
            }
            else if (obj_Popup.m_eType == MB_POPUP_TYPE.SPMISSION_SELECT)
            {
                int nSetType = 2;

                if (_bBtnUse == true)
                {
                    nSetType = 0;
                }
                obj_Popup.SPMissionBtnSetting(nSetType);
            }

            // 팝업창 복사본을 체크한다.
            for (int n_SubIndex = 0; n_SubIndex < m_listPopupUi.Count; n_SubIndex++)
            {
                // 타입이 동일할 경우
                if (!(m_listPopupUi[n_SubIndex].m_eType == obj_Popup.m_eType))
                    continue;

                if (m_listPopupUi[n_SubIndex].m_eMakeType == MB_POPUP_MAKE_TYPE.NON_COPY)
                {
                    blnCloneExist = true;
                    break;
                }
            }

            // 복사본이 존재할 경우
            if (blnCloneExist)
            {
                // Removing and reinserting moves the popup to the front, which
                // IsLandClickAvailable and other front-based checks treat as the current popup.
                m_listPopupUi.Remove(obj_Popup);
                m_listPopupUi.Insert(0, obj_Popup);
                obj_Popup.Enable(true);

                // Intro-skipping types are shown at full scale at once; the rest run their
                // PopupStart animation from the zero scale set above.
                if (obj_Popup.isStartAniSkipType(eType))
                {
                    obj_Popup.m_objRoot.transform.localScale = Vector3.one;
                }
                else
                {
                    obj_Popup.PopupStart();
                }
            }
            else // 복사본이 없을 경우
            {
                obj_Popup.Enable(true);

                if (obj_Popup.isStartAniSkipType(eType))
                {
                    obj_Popup.m_objRoot.transform.localScale = Vector3.one;
                }
                else
                {
                    obj_Popup.PopupStart();
                }
            }

            // Cleared so CloseSelectPopup and AddPopup_UserInfo treat the popup as open again
            // after an earlier close.
            obj_Popup.m_bFinished = false;

            return obj_Popup;
        }

        return null;
    }

    /// <summary>
    /// Starts the close animation on every listed land, event-land, bank or user-info popup,
    /// visible or not.
    /// </summary>
    public void RemoveBuildInfo()
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            MB_POPUP_TYPE eType = m_listPopupUi[n_Index].m_eType;

            if (eType == MB_POPUP_TYPE.EVENT_LAND_INFO
             || eType == MB_POPUP_TYPE.USER_INFO
             || eType == MB_POPUP_TYPE.LAND_INFO
             || eType == MB_POPUP_TYPE.BANK_POPUP)
            {
                m_listPopupUi[n_Index].CloseStart();
            }
        }
    }

    /// <summary>
    /// Inverse of RemoveBuildInfo: starts closing every listed popup except the four info types and
    /// LADDER_GAME.
    /// </summary>
    public void RemainBuildInfo()
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            MB_POPUP_TYPE eType = m_listPopupUi[n_Index].m_eType;

            if (eType != MB_POPUP_TYPE.BANK_POPUP
                && eType != MB_POPUP_TYPE.EVENT_LAND_INFO
                && eType != MB_POPUP_TYPE.USER_INFO
                && eType != MB_POPUP_TYPE.LAND_INFO
                && eType != MB_POPUP_TYPE.LADDER_GAME)
            {
                m_listPopupUi[n_Index].CloseStart();
            }
        }
    }

    /// <summary>
    /// True when any listed popup has activeSelf set; it ignores whether parents are active.
    /// </summary>
    public bool IsOpenPopupUi()
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].gameObject.activeSelf == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Starts closing only popups that are currently active; with _bGameEnd it also hides the
    /// Game_Card object under the game UI.
    /// </summary>
    public void AllRemoveGamePopupUI(bool _bGameEnd = true)
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].gameObject.activeSelf == true)
            {
                m_listPopupUi[n_Index].CloseStart();
            }
        }

        if (_bGameEnd)
        {
            GameObject objCenterCards = MBGamePlayManager.Instance().m_SceneGame.m_objGameUI.transform.Find("Game_Card").gameObject;
            if (objCenterCards != null)
                objCenterCards.SetActive(false);
        }
    }

    /// <summary>
    /// Closes every listed popup except those of popupType. A USER_INFO popup is first closed
    /// without animation and touch under popups is re-enabled, then CloseStart also runs on it.
    /// </summary>
    public void AllRemoveGamePoupUIWithOut(MB_POPUP_TYPE popupType)
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (popupType == m_listPopupUi[n_Index].m_eType)
                continue;

            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.USER_INFO)
            {
                m_listPopupUi[n_Index].CloseAniSkip();
                MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
            }

            m_listPopupUi[n_Index].CloseStart();
        }
    }

    /// <summary>
    /// Types in this set are removed at once with their panel alpha set to zero, instead of playing
    /// the close animation, by RemoveGamePopupUi and RemoveAngelSelectPopup.
    /// </summary>
    public bool ISCloseSkipEtype(MB_POPUP_TYPE eType)
    {
        bool blnCloseSkip = false;

        switch (eType)
        {
            case MB_POPUP_TYPE.LAND_INFO:
            case MB_POPUP_TYPE.EVENT_LAND_INFO:
            case MB_POPUP_TYPE.BANK_POPUP:
                blnCloseSkip = true;
                break;
            default:
                blnCloseSkip = false;
                break;
        }

        return blnCloseSkip;
    }

    /// <summary>
    /// None of the three angel types is in ISCloseSkipEtype's set, so each matching popup goes
    /// through CloseStart.
    /// </summary>
    public void RemoveAngelSelectPopup()
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.ANGEL_SELECTING_HELPER
                || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.ANGEL_SELECTING_OTHER
                || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.ANGEL_SELECTING_HELPMAN)
            {
                if (ISCloseSkipEtype(m_listPopupUi[n_Index].m_eType))
                {
                    UIPanel popupPanel = m_listPopupUi[n_Index].GetComponent<UIPanel>();
                    if (popupPanel != null)
                    {
                        m_listPopupUi[n_Index].Remove();
                        popupPanel.alpha = 0.0f;
                    }
                    else
                    {
                        Debug.LogError("popupPanel Null");
                    }
                }
                else
                {
                    m_listPopupUi[n_Index].CloseStart();
                }
            }
        }
    }

    /// <summary>
    /// Closes every listed popup of eType: land, event-land and bank popups vanish instantly with
    /// alpha zero, while other types animate closed through CloseStart.
    /// </summary>
    public void RemoveGamePopupUi(MB_POPUP_TYPE eType, float fDelayTime = 0.0f)
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == eType)
            {
                if (ISCloseSkipEtype(eType))
                {
                    UIPanel popupPanel = m_listPopupUi[n_Index].GetComponent<UIPanel>();
                    // A popup of an instant-close type without a UIPanel is only logged and left
                    // open.
                    if (popupPanel != null)
                    {
                        m_listPopupUi[n_Index].Remove();
                        popupPanel.alpha = 0.0f;
                    }
                    else
                    {
                        Debug.LogError("popupPanel Null");
                    }
                }
                else
                {
                    m_listPopupUi[n_Index].CloseStart();
                }
            }
        }
    }

    /// <summary>
    /// True when any LAND_INFO popup is active in the hierarchy; the loop does not stop early, but
    /// the result is the same.
    /// </summary>
    public bool IsSkillPopupView()
    {
        bool blnIsSkillPopupView = false;

        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.LAND_INFO
             && m_listPopupUi[n_Index].gameObject.activeInHierarchy)
            {
                blnIsSkillPopupView = true;
            }
        }

        return blnIsSkillPopupView;
    }

    /// <summary>
    /// Returns the first listed land, event-land or bank popup even when it is closed or hidden, or
    /// null when none was ever loaded.
    /// </summary>
    public MBInGamePopupUi GetLandPopup()
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.LAND_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.EVENT_LAND_INFO
             || m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.BANK_POPUP)
            {
                return m_listPopupUi[n_Index];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first listed popup of the type regardless of visibility, so a non-null result
    /// does not mean the popup is on screen.
    /// </summary>
    public MBInGamePopupUi GetGamePopupUi(MB_POPUP_TYPE eType)
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            if (m_listPopupUi[n_Index].m_eType == eType)
            {
                return m_listPopupUi[n_Index];
            }
        }

        return null;
    }

    /// <summary>
    /// Writes the index and type of each listed popup, front first.
    /// </summary>
    public void LogGamePopupUi()
    {
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            Debug.Log4(string.Format("\t[{0}]{1}", n_Index, m_listPopupUi[n_Index].m_eType.ToString()));
        }
    }

    /// <summary>
    /// Opens the user-info popup for the chessman at eOrder unless that same player's popup is
    /// already open and unfinished. usingCharacter, usingDiceData and listBuffCount are not read
    /// here; SetData receives the chessman and null.
    /// </summary>
    public void AddPopup_UserInfo(MB_CHESSMAN eOrder, MBInfoCharacterData usingCharacter, MBInfoDiceData usingDiceData, List<MBInt> listBuffCount)
    {
        bool blnOpen = false;

        // The popup counts as open only when it is unfinished, activeSelf and was opened for the
        // same order; any other state rebuilds it.
        for (int n_Index = 0; n_Index < m_listPopupUi.Count; n_Index++)
        {
            // 타입이 동일할 경우
            if (m_listPopupUi[n_Index].m_eType == MB_POPUP_TYPE.USER_INFO 
             && m_listPopupUi[n_Index].m_bFinished == false 
             && m_listPopupUi[n_Index].gameObject.activeSelf == true 
             && MBPopupManager.Instance().m_emUserInfoChessMan == eOrder)
            {
                blnOpen = true;
                break;
            }
        }

        if (blnOpen)
        {
            return;
        }

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.USER_INFO, true, true, false);
        // Caches the Popup_UserInfo for IsOpenPopupUserInfo; the cast yields null if the returned
        // popup is of another class.
        m_popupUserInfo = obj_Popup as Popup_UserInfo;

        if (obj_Popup == null)
        {
            return;
        }

        // Forces full scale so the popup is shown at its normal size.
        obj_Popup.transform.localScale = Vector3.one;

        // m_emUserInfoChessMan is recorded before SetData, so later duplicate checks see the new
        // order.
        MBPopupManager.Instance().m_emUserInfoChessMan = eOrder;

        MBChessMan chessMan_Player = MBChessManManager.Instance().GetChessManByOrder(eOrder);

        obj_Popup.GetComponent<Popup_UserInfo>().SetData(chessMan_Player, null);

        m_emUserInfoChessMan = eOrder;
    }

    public MBInGamePopupUi AddPopup_LadderGame()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.LADDER_GAME, true, true);

        return obj_Popup;
    }

    /// <summary>
    /// Opens the bank popup and lets FMPopupBank fill itself through SetInfo; the component is
    /// fetched only on the first successful open and reused afterwards.
    /// </summary>
    public void AddPopup_Bank()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.BANK_POPUP, true, true, false);

        if (obj_Popup == null)
        {
            return;
        }

        if (m_popupBank == null)
        {
            m_popupBank = obj_Popup.GetComponent<FMPopupBank>();
        }

        m_popupBank.SetInfo();
    }

    /// <summary>
    /// Opens the last-pang end popup and replaces its Root/Label text; the returned popup is not
    /// null-checked before its transform is used.
    /// </summary>
    public MBInGamePopupUi AddPopup_End()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.LAST_PANG_END, true, true, false);
        Transform objTrans = obj_Popup.transform.Find("Root/Label");
        if (objTrans != null)
        {
            objTrans.GetComponent<UILabel>().text = MBText.ingame_popup_milgi_impossible;
        }
        return obj_Popup;
    }

    public MBInGamePopupUi AddPopup_TravelLimit()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.TRAVEL_LIMIT, true, true, false);
        return obj_Popup;
    }

    /// <summary>
    /// Opens the olympic-max notice and formats its label with the global maximum olympic
    /// multiplier.
    /// </summary>
    public MBInGamePopupUi AddPopup_OlympicMax()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.OLYMPIC_MAX, true, true, false);
        Transform objTrans = obj_Popup.transform.Find("Root/Label");
        if (objTrans != null)
        {
            string stringOle = string.Format(MBText.popup_olympic_max_text, MBGlobal.Instance().MaxMultyOlympic);
            objTrans.GetComponent<UILabel>().text = stringOle;
        }
        return obj_Popup;
    }

    public MBInGamePopupUi AddPopup_ReasonOfEnd()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.REASON_OF_END, true, true, false);

        return obj_Popup;
    }

    /// <summary>
    /// Ends the reason-of-end popup shown for a game result: closes it and finishes the
    /// GAME_RESULT action, so the result flow goes on to the result cards.
    /// </summary>
    public void AddPopup_ResultCard(Popup_ReasonOfEnd popupReason)
    {
        // Closing the reason popup first ensures it is not left on screen over the result cards.
        if (popupReason != null)
            popupReason.CloseStart();

        // With neither a current action nor an in-game tutorial with a tutorial manager, the
        // method only closes the popup and the result flow does not advance from here.
        if (MBGamePlayManager.Instance().m_CurAction != null)
            MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.GAME_RESULT);
        else if (MBTutorialManager.Instance().IsIngameTutorial && MBGamePlayManager.Instance().m_objTutorialManager != null)
        {
            // The tutorial game has no server result: its reward, then on to the menu tutorial.
            MBGamePlayManager.Instance().m_objTutorialManager.GetTutorialRewardCard();
            MBGamePlayManager.Instance().m_objTutorialManager.Skipbtn();
        }
    }

    public MBInGamePopupUi AddPopup_LastPang()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.LAST_PANG, true, true, false);

        return obj_Popup;
    }

    /// <summary>
    /// Builds the event-tile info popup for a special tile: it hides every layout under the root,
    /// shows one layout (type_1, type_2 or type_3) for the map type, and fills its title, distance,
    /// price and sprite.
    /// </summary>
    public void addPopup_EventLandInfo(MBLand objLand, eMAP_TYPE eMapType)
    {
        if (objLand == null)
        {
            return;
        }

        // The distance from the local player's current tile to the clicked tile is computed before
        // the popup opens; a gap of 0 means the player stands on that tile.
        MBChessMan obj_ChessMan = MBChessManManager.Instance().GetChessManByOrder(MBChessManManager.Instance().e_LocalUserOrder);
        MBLand obj_CurrentLand = obj_ChessMan.GetCurrentLand();

        int nGap = MBLandManager.Instance().GetLandGap(obj_CurrentLand.n_Id, objLand.n_Id);

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.EVENT_LAND_INFO, true, true, false);

        if (obj_Popup == null)
        {
            return;
        }

        obj_Popup.m_nLandId = objLand.n_Id;

        double money = 0;

        // Hiding every child first makes sure only the layout chosen by the switch is visible; a
        // map type without a case leaves every layout hidden.
        for (int nIndex = 0; nIndex < obj_Popup.m_objRoot.transform.childCount; nIndex++)
        {
            obj_Popup.m_objRoot.transform.GetChild(nIndex).gameObject.SetActive(false);
        }

        switch (eMapType)
        {
            // 출발지역
            case eMAP_TYPE.TYPE_START:
                {
                    // Start tile: price comes from MBEventLand, and competition mode switches
                    // title, subject and content to their alternative texts.
                    money = MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_START);

                    obj_Popup.m_objRoot.transform.Find("type_1").gameObject.SetActive(true);

                    if (MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_start_title;
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_start_title1;
                    }


                    if (MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_start_title;
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_start_title1;
                    }

                    UILabel edit_2 = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2").GetComponent<UILabel>();
                    UILabel text = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text").GetComponent<UILabel>();
                    UILabel text_me = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text_me").GetComponent<UILabel>();

                    // Distance display: a gap of 0 blanks the number and shows the "my position"
                    // text, while a gap of 3, for example, shows "3" followed by the tile-count
                    // label. The same pattern repeats in each case below.
                    if (nGap == 0)
                    {
                        edit_2.text = string.Empty;
                        text.gameObject.SetActive(false);
                        text_me.text = MBText.popup_land_my_position;
                        text_me.gameObject.SetActive(true);
                    }
                    else
                    {
                        edit_2.text = nGap.ToString();
                        text.gameObject.SetActive(true);
                        text.text = MBText.popup_land_count;
                        text_me.gameObject.SetActive(false);
                    }

                    if (!MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_3").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_start_subject, MBUtil.GetMoneyStringTwoLayer(money, false));
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_3").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_start_subject1, MBUtil.GetMoneyStringTwoLayer(money, false));
                    }

                    if (!MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_start_content;
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_start_content1;
                    }

                    obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_2").gameObject.SetActive(true);
                    obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_down_img";

                    break;
                }
            // 밀림 지역
            case eMAP_TYPE.TYPE_PRISON:
                {
                    money = MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_PRISON);

                    // The full type_3 jail layout is used unless last pang is active outside
                    // competition, in which case a reduced type_1 layout with alternative texts
                    // and no distance is shown.
                    if (!MBGamePlayManager.Instance().m_bLastPang
                        || MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_3").gameObject.SetActive(true);
                        obj_Popup.m_objRoot.transform.Find("type_3/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_jail_title;
                        obj_Popup.m_objRoot.transform.Find("type_3/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_jail_title;

                        UILabel edit_2 = obj_Popup.m_objRoot.transform.Find("type_3/Edit_2").GetComponent<UILabel>();
                        UILabel text = obj_Popup.m_objRoot.transform.Find("type_3/Edit_2/text").GetComponent<UILabel>();
                        UILabel text_me = obj_Popup.m_objRoot.transform.Find("type_3/Edit_2/text_me").GetComponent<UILabel>();

                        if (nGap == 0)
                        {
                            edit_2.text = string.Empty;
                            text.gameObject.SetActive(false);
                            text_me.text = MBText.popup_land_my_position;
                            text_me.gameObject.SetActive(true);
                        }
                        else
                        {
                            edit_2.text = nGap.ToString();
                            text.gameObject.SetActive(true);
                            text.text = MBText.popup_land_count;
                            text_me.gameObject.SetActive(false);
                        }

                        obj_Popup.m_objRoot.transform.Find("type_3/Edit_3").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_jail_subject, MBUtil.GetMoneyStringTwoLayer(money, false));

                        obj_Popup.m_objRoot.transform.Find("type_3/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_jail_content;

                        obj_Popup.m_objRoot.transform.Find("type_3/Pop_Bg_2").gameObject.SetActive(true);
                        obj_Popup.m_objRoot.transform.Find("type_3/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_left_img";


                        //  무조건 표시 항상
                        obj_Popup.m_objRoot.transform.Find("type_3/Pop_Bg_5/Edit_5").GetComponent<UILabel>().text = MBText.popup_land_prison_info_3;
                        // 밀림 체크가 됨
                        obj_Popup.m_objRoot.transform.Find("type_3/Pop_Bg_6/Edit_5").GetComponent<UILabel>().text = MBText.popup_land_prison_info_2;
                        // 투어 카드 체크가 됨
                        obj_Popup.m_objRoot.transform.Find("type_3/Pop_Bg_7/Edit_5").GetComponent<UILabel>().text = MBText.popup_land_prison_info_4;
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1").gameObject.SetActive(true);
                        obj_Popup.m_objRoot.transform.Find("type_1").gameObject.SetActive(true);
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_jail_title;
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_jail_title;

                        obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_left_img";

                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_3").GetComponent<UILabel>().text = MBText.ingame_popup_jail_subject1;
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_jail_content1;
                    }

                    break;
                }
            // 올림픽(컨소시엄)
            case eMAP_TYPE.TYPE_OLYMPIC:
                {
                    obj_Popup.m_objRoot.transform.Find("type_1").gameObject.SetActive(true);

                    // For the olympic tile, money holds a count rather than an amount: the current
                    // olympic count plus one, so after 2 olympics it shows 3, formatted directly
                    // without the money formatter.
                    money = MBLandManager.Instance().m_nOlypicCnt + 1;

                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_bust_title;
                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_bust_title;

                    UILabel edit_2 = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2").GetComponent<UILabel>();
                    UILabel text = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text").GetComponent<UILabel>();
                    UILabel text_me = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text_me").GetComponent<UILabel>();

                    if (nGap == 0)
                    {
                        edit_2.text = string.Empty;
                        text.gameObject.SetActive(false);
                        text_me.text = MBText.popup_land_my_position;
                        text_me.gameObject.SetActive(true);
                    }
                    else
                    {
                        edit_2.text = nGap.ToString();
                        text.gameObject.SetActive(true);
                        text.text = MBText.popup_land_count;
                        text_me.gameObject.SetActive(false);
                    }

                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_3").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_bust_subject, money);
                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_bust_content;

                    obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_2").gameObject.SetActive(true);
                    obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_up_img";

                    break;
                }
            // 관광지역(엠버서더)
            case eMAP_TYPE.TYPE_TRAVEL:
                {
                    // Travel tile: price from MBEventLand, shown in type_1 with the right-side
                    // image.
                    money = MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_TRAVEL);

                    obj_Popup.m_objRoot.transform.Find("type_1").gameObject.SetActive(true);

                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_travel_title;
                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_travel_title;

                    UILabel edit_2 = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2").GetComponent<UILabel>();
                    UILabel text = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text").GetComponent<UILabel>();
                    UILabel text_me = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text_me").GetComponent<UILabel>();


                    if (nGap == 0)
                    {
                        edit_2.text = string.Empty;
                        text.gameObject.SetActive(false);
                        text_me.text = MBText.popup_land_my_position;
                        text_me.gameObject.SetActive(true);
                    }
                    else
                    {
                        edit_2.text = nGap.ToString();
                        text.gameObject.SetActive(true);
                        text.text = MBText.popup_land_count;
                        text_me.gameObject.SetActive(false);
                    }

                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_3").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_travel_subject, MBUtil.GetMoneyStringTwoLayer(money, false));
                    obj_Popup.m_objRoot.transform.Find("type_1/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_travel_content;

                    obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_2").gameObject.SetActive(true);
                    obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_right_img";

                    break;
                }
            // 기부지역
            case eMAP_TYPE.TYPE_GIVE:
                {
                    // Donation tile: uses the type_2 layout, which has no Edit_3 line; the
                    // formatted price goes into the content label instead.
                    money = MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_GIVE);

                    obj_Popup.m_objRoot.transform.Find("type_2").gameObject.SetActive(true);

                    obj_Popup.m_objRoot.transform.Find("type_2/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_donation_title;
                    obj_Popup.m_objRoot.transform.Find("type_2/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_donation_title;

                    UILabel edit_2 = obj_Popup.m_objRoot.transform.Find("type_2/Edit_2").GetComponent<UILabel>();
                    UILabel text = obj_Popup.m_objRoot.transform.Find("type_2/Edit_2/text").GetComponent<UILabel>();
                    UILabel text_me = obj_Popup.m_objRoot.transform.Find("type_2/Edit_2/text_me").GetComponent<UILabel>();

                    if (nGap == 0)
                    {
                        edit_2.text = string.Empty;
                        text.gameObject.SetActive(false);
                        text_me.text = MBText.popup_land_my_position;
                        text_me.gameObject.SetActive(true);
                    }
                    else
                    {
                        edit_2.text = nGap.ToString();
                        text.gameObject.SetActive(true);
                        text.text = MBText.popup_land_count;
                        text_me.gameObject.SetActive(false);
                    }

                    obj_Popup.m_objRoot.transform.Find("type_2/Edit_4").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_donation_content, MBUtil.GetMoneyStringTwoLayer(money, false));

                    obj_Popup.m_objRoot.transform.Find("type_2/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_donation_img";

                    break;
                }
            // 월급지역
            case eMAP_TYPE.TYPE_LUCKY:
                {
                    // The lucky tile shows m_dTaxInven from the shared instance as its amount,
                    // with titles and texts switched by competition mode.
                    money = Instance().m_dTaxInven;

                    obj_Popup.m_objRoot.transform.Find("type_1").gameObject.SetActive(true);
                    if (MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_lucky_title1;
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_lucky_title1;
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_lucky_title2;
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_lucky_title2;
                    }

                    UILabel edit_2 = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2").GetComponent<UILabel>();
                    UILabel text = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text").GetComponent<UILabel>();
                    UILabel text_me = obj_Popup.m_objRoot.transform.Find("type_1/Edit_2/text_me").GetComponent<UILabel>();

                    if (nGap == 0)
                    {
                        edit_2.text = string.Empty;
                        text.gameObject.SetActive(false);
                        text_me.text = MBText.popup_land_my_position;
                        text_me.gameObject.SetActive(true);
                    }
                    else
                    {
                        edit_2.text = nGap.ToString();
                        text.gameObject.SetActive(true);
                        text.text = MBText.popup_land_count;
                        text_me.gameObject.SetActive(false);
                    }

                    if (MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_3").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_lucky_subject1, MBUtil.GetMoneyStringTwoLayer(money, false));
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_lucky_content1;
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_3").GetComponent<UILabel>().text = string.Format(MBText.ingame_popup_lucky_subject, MBUtil.GetMoneyStringTwoLayer(money, false));
                        obj_Popup.m_objRoot.transform.Find("type_1/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_lucky_content2;
                    }

                    obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_2").gameObject.SetActive(true);
                    if (MBGlobal.Instance().IsCompetition)
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_salary_img";
                    }
                    else
                    {
                        obj_Popup.m_objRoot.transform.Find("type_1/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_salary_img";
                    }

                    break;
                }
            // Golden-key tile: type_2 layout with no price, only title, distance and fixed
            // content.
            case eMAP_TYPE.TYPE_GOLDKEY:
                {
                    obj_Popup.m_objRoot.transform.Find("type_2").gameObject.SetActive(true);

                    obj_Popup.m_objRoot.transform.Find("type_2/Edit_1").GetComponent<UILabel>().text = MBText.ingame_popup_goldkey_title;
                    obj_Popup.m_objRoot.transform.Find("type_2/Edit_1/Edit_1_1").GetComponent<UILabel>().text = MBText.ingame_popup_goldkey_title;

                    UILabel edit_2 = obj_Popup.m_objRoot.transform.Find("type_2/Edit_2").GetComponent<UILabel>();
                    UILabel text = obj_Popup.m_objRoot.transform.Find("type_2/Edit_2/text").GetComponent<UILabel>();
                    UILabel text_me = obj_Popup.m_objRoot.transform.Find("type_2/Edit_2/text_me").GetComponent<UILabel>();

                    if (nGap == 0)
                    {
                        edit_2.text = string.Empty;
                        text.gameObject.SetActive(false);
                        text_me.text = MBText.popup_land_my_position;
                        text_me.gameObject.SetActive(true);
                    }
                    else
                    {
                        edit_2.text = nGap.ToString();
                        text.gameObject.SetActive(true);
                        text.text = MBText.popup_land_count;
                        text_me.gameObject.SetActive(false);
                    }

                    obj_Popup.m_objRoot.transform.Find("type_2/Edit_4").GetComponent<UILabel>().text = MBText.ingame_popup_goldkey_content;

                    obj_Popup.m_objRoot.transform.Find("type_2/Pop_Bg_3").GetComponent<UISprite>().spriteName = "PopupLand_goldkey_img";

                    break;
                }
        }
    }

    /// <summary>
    /// Null lands are ignored; any other land goes straight to RecvCommGameLandInfoDetail.
    /// </summary>
    public void AddPopup_LandInfo(MBLand objLand)
    {
        if (objLand == null)
        {
            return;
        }

        RecvCommGameLandInfoDetail(objLand);
    }

    /// <summary>
    /// Opens the land-info popup, remembers the land id on it, and lets PopupLandInfo fill itself.
    /// objLand must be non-null, since its id is read after the popup opens.
    /// </summary>
    public void RecvCommGameLandInfoDetail(MBLand objLand)
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.LAND_INFO, true, true, false);

        if (obj_Popup == null)
        {
            return;
        }

        if (m_popupLandInfo == null)
        {
            m_popupLandInfo = obj_Popup.GetComponent<PopupLandInfo>();
        }

        obj_Popup.m_nLandId = objLand.n_Id;

        m_popupLandInfo.SetInfo(objLand);
    }

    /// <summary>
    /// Adds n_SrcDepth to every UIWidget depth in the subtree, recursively: a widget at depth 10
    /// with an offset of 500 ends at 510. The change accumulates, so a second call on the same tree
    /// adds the offset again.
    /// </summary>
    public void SetCardDepth(GameObject obj_Src, int n_SrcDepth)
    {
        if (obj_Src == null)
            return;

        UIWidget objWidget = obj_Src.GetComponent<UIWidget>();

        if (objWidget != null)
        {
            objWidget.depth = objWidget.depth + n_SrcDepth;
        }

        for (int nIndex = 0; nIndex < obj_Src.transform.childCount; nIndex++)
        {
            SetCardDepth(obj_Src.transform.GetChild(nIndex).gameObject, n_SrcDepth);
        }
    }

    /// <summary>
    /// Opens the link-make popup; the null check only mirrors AddGamePopupUi's own result.
    /// </summary>
    public MBInGamePopupUi AddPopupLinkMake()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.LINKMAKE, true, false, false);

        if (obj_Popup == null)
        {
            return null;
        }

        return obj_Popup;
    }

    /// <summary>
    /// Opens the V2 nation-skill select popup and passes the chessman order and skill id to its
    /// FMSkillSelect when present.
    /// </summary>
    public MBInGamePopupUi AddPopup_Skill_Select(MB_CHESSMAN _eOrder, int _nSkillId)
    {
        MBInGamePopupUi objPopup = AddGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT_V2, true, false);

        if (objPopup == null)
            return null;

        if (objPopup != null)
        {
            FMSkillSelect op = objPopup.GetComponent<FMSkillSelect>();

            if (op != null)
            {
                op.InitData(_eOrder, _nSkillId);
            }
        }
        return objPopup;
    }

    /// <summary>
    /// Opens the buy-land popup for an unowned tile after checking both arguments, sets its
    /// auto-play behaviour, and hands prices, discount and the golden-key-tile flag to the cached
    /// PopupBuyLand.
    /// </summary>
    public MBInGamePopupUi AddPopup_Buy_Land(MBChessMan objChessMan, 
                                             MBLand     objLand, 
                                             double     dLandPrice, 
                                             double     dBuyPrice, 
                                             double     dSalePrice,
                                             int        salePercent)
    {
        if (objChessMan == null || objLand == null)
        {
            return null;
        }

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.BUY_LAND, true, false, false);

        if (obj_Popup == null)
        {
            return null;
        }

        // Registers the auto-play type so that, under auto-play, the popup knows which no-owner
        // action to take.
        obj_Popup.NoOwnerBtn(MB_AUTOPLAYTYPE.BUY_NO_ONWER ,true);
        obj_Popup.m_nLandId = objLand.n_Id;
        
        if (m_popupBuyLand == null)
        {
            m_popupBuyLand = obj_Popup.GetComponent<PopupBuyLand>();
        }

        // IsGoldCardBlock returns false during the in-game tutorial, so the tutorial never shows
        // the golden-key-tile variant.
        m_popupBuyLand.SetInfo(objLand, dLandPrice, dBuyPrice, dSalePrice, IsGoldCardBlock(objLand.n_Id), salePercent);
        
        return obj_Popup;
    }

    /// <summary>
    /// 해당 블록이 골드카드 블록인지 체크한다.
    /// </summary>
    /// <returns>함수 호출시점에 튜토리얼 진행중이라면 false를 반환한다.</returns>
    private bool IsGoldCardBlock(int blockNum)
    {
        if (MBTutorialManager.Instance().IsIngameTutorial)
            return false;

        // An unknown tile id gives false rather than an error.
        MBLand block = MBLandManager.Instance().GetLandById(blockNum);
        if (block == null)
            return false;

        return block.m_bGoldKeyLand;
    }

    /// <summary>
    /// Fills the build-with-card popup: nation sprite and name, build and cancel texts, expected
    /// cost and sale value, then a grid of the player's cards for that nation, or the empty-list
    /// label when there are none.
    /// </summary>
    public void AddPopup_CardBuildingSelect(MBChessMan objChessMan, MBLand objLand, double dLandPrice, double dBuyPrice, double dSalePrice)
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.YES_OR_NO, true);

        if (obj_Popup == null)
        {
            return;
        }

        if (objChessMan == null || objLand == null)
        {
            return;
        }

        // 국가 이미지 
        UISprite objNationSprite = obj_Popup.m_objRoot.transform.Find("NationImg").GetComponent<UISprite>();
        objNationSprite.spriteName = objLand.obj_LandData.m_objNation.m_strSpriteName;

        // 국가 텍스트
        UILabel objNationLabel = obj_Popup.m_objRoot.transform.Find("NationText").GetComponent<UILabel>();
        objNationLabel.text = objLand.obj_LandData.m_objNation.m_strName;

        // 건물 신축 버튼 텍스트 
        UILabel objBuildLabel = obj_Popup.m_objRoot.transform.Find("Btn_1").Find("Edit_1").GetComponent<UILabel>();
        objBuildLabel.text = MBText.popup_build_text;

        // 건물 신축 비용 텍스트 
        UILabel objBuildPriceLabel = obj_Popup.m_objRoot.transform.Find("Btn_1").Find("Edit_2").GetComponent<UILabel>();
        objBuildPriceLabel.text = MBUtil.GetMoneyStringTwoLayer(dBuyPrice, false);

        // 구매 취소 버튼 텍스트 
        UILabel objCancelLabel = obj_Popup.m_objRoot.transform.Find("Btn_2").Find("Edit_1").GetComponent<UILabel>();
        objCancelLabel.text = MBText.button_friend_add_cance;

        // 예상 비용 텍스트 
        UILabel objLandCostLabel = obj_Popup.m_objRoot.transform.Find("LandCost").Find("Text").GetComponent<UILabel>();
        objLandCostLabel.text = MBText.popup_build_cost;

        // 예상 비용 가격
        UILabel objLandCostPriceLabel = obj_Popup.m_objRoot.transform.Find("LandCost").Find("Cost").GetComponent<UILabel>();
        objLandCostPriceLabel.text = MBUtil.GetMoneyStringTwoLayer(dLandPrice, false);

        // 판매 예상 비용 텍스트
        UILabel objLandSaleLabel = obj_Popup.m_objRoot.transform.Find("LandSale").Find("Text").GetComponent<UILabel>();
        objLandSaleLabel.text = MBText.popup_build_cost_sale;

        // 판매 예상 비용 가격 
        UILabel objLandSalePriceLabel = obj_Popup.m_objRoot.transform.Find("LandSale").Find("Cost").GetComponent<UILabel>();
        objLandSalePriceLabel.text = MBUtil.GetMoneyStringTwoLayer(dSalePrice, false);

        GameObject objCardListGrid = obj_Popup.m_objRoot.transform.Find("CardList").Find("CardGrid").gameObject;

        // Clears old card entries from the last child down, so the remaining indices stay valid if
        // destruction detaches children at once.
        for (int n_Index = objCardListGrid.transform.childCount - 1; n_Index >= 0; n_Index--)
        {
            GameObject objChild = objCardListGrid.transform.GetChild(n_Index).gameObject;
            MBUtil.DestroyImmediateObject(objCardListGrid.transform.GetChild(n_Index).gameObject);
        }

        List<MBInfoCard> objCardList = new List<MBInfoCard>();

        // Keeps only cards of the tile's nation whose m_deckNation is above zero.
        for (int n_Index = 0; n_Index < MBUserInfo.Instance.listCard.Count; n_Index++)
        {
            if (MBUserInfo.Instance.listCard[n_Index].nationCode == objLand.obj_LandData.m_objNation.m_eNation && MBUserInfo.Instance.listCard[n_Index].m_deckNation > 0)
            {
                objCardList.Add(MBUserInfo.Instance.listCard[n_Index]);
            }
        }

        for (int n_Index = 0; n_Index < objCardList.Count; n_Index++)
        {
            MBInfoCard objCard = objCardList[n_Index];

            // 카드 정보가 없는 경우 무시합니다.
            if (objCard == null)
                continue;

            // Each card is a roulette frame loaded into the grid; free cards get the NULL grade
            // frame image instead of their grade frame.
            GameObject goRouletteCard = MBUtil.LoadCardPrefab<MBRouletteFrame>(objCardListGrid, true);
            MBRouletteFrame rouletteCard = goRouletteCard.GetComponent<MBRouletteFrame>();
            rouletteCard.SetCard(objCard, 431, false, MB_CardFrame_Type.NULL, 0, MB_CHESSMAN.NULL, false, false);
            if (MBUtil.IsFreeCard(objCard))
            {
                rouletteCard.GetComponent<MBCardFrame2>().SetFrameImage(MB_CARD_GRADE.NULL);
            }
            // Cards are laid out 183 units apart at y -18 and scaled to 0.35: index 0 sits at x 0,
            // index 2 at x 366.
            goRouletteCard.transform.localPosition = new UnityEngine.Vector3(183 * n_Index, -18);
            goRouletteCard.transform.localScale = Vector3.one * 0.35f;
        }

        UILabel objEmptyCardLabel = obj_Popup.m_objRoot.transform.Find("CardList").Find("Text").GetComponent<UILabel>();
        GameObject objScrollGrid = obj_Popup.m_objRoot.transform.Find("CardList").Find("CardGrid").gameObject;
        GameObject objBgGrid = obj_Popup.m_objRoot.transform.Find("CardList").Find("BgGrid").gameObject;

        // The empty-state label replaces both grids when no card objects ended up in the grid.
        if (objCardListGrid.transform.childCount == 0)
        {
            objScrollGrid.SetActive(false);
            objBgGrid.SetActive(false);
            objEmptyCardLabel.gameObject.SetActive(true);
        }
        else
        {
            objScrollGrid.SetActive(true);
            objBgGrid.SetActive(true);
            objEmptyCardLabel.gameObject.SetActive(false);
        }

        obj_Popup.m_listButton[0].EnableButtonColor(true);

        // The sub-type marks this YES_OR_NO popup as a card-building choice so its button handlers
        // can tell it apart from other YES_OR_NO uses.
        obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.CARD_BUILDING_SELECT;
    }

    /// <summary>
    /// Opens the takeover popup after checking both arguments, sets its auto-play behaviour, and
    /// has the cached PopupTakeOverLand fill the rest.
    /// </summary>
    public MBInGamePopupUi AddPopup_Transfer(MBChessMan objChessMan, MBLand objLand)
    {
        if (objChessMan == null || objLand == null)
        {
            return null;
        }

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.TRANSFER_SELECT, true, false, false);

        if (obj_Popup == null)
        {
            return null;
        }

        if (m_popupTakeOverLand == null)
        {
            m_popupTakeOverLand = obj_Popup.GetComponent<PopupTakeOverLand>();
        }

        obj_Popup.NoOwnerBtn(MB_AUTOPLAYTYPE.OTHERS_TO_MINE_SELECTING, true);

        m_popupTakeOverLand.SetInfo(objChessMan, objLand);

        return obj_Popup;
    }

    /// <summary>
    /// Opens the golden-key transfer popup and lets FMFreePassPopup set itself from the chessman;
    /// the land is only null-checked and not used further.
    /// </summary>
    public void AddPopup_GoldKey_Transfer_new(MBChessMan objChessMan, MBLand objLand)
    {
        if (objChessMan == null || objLand == null)
            return;

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT, true, false);

        if (obj_Popup == null)
            return;

        FMFreePassPopup freePopup = obj_Popup.transform.GetComponent<FMFreePassPopup>();

        if (freePopup == null)
            return;

        freePopup.SetData(objChessMan);
    }

    /// <summary>
    /// Fills the golden-key transfer popup directly by child paths. With free passes remaining, the
    /// Main_3 label shows the remaining count and the id and main lines are hidden; otherwise the
    /// regular pass title and card name are shown.
    /// </summary>
    public void AddPopup_GoldKey_Transfer(MBChessMan objChessMan, MBLand objLand)
    {
        if (objChessMan == null || objLand == null)
        {
            return;
        }

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT, true, false, false);

        if (obj_Popup == null)
        {
            return;
        }

        GameObject obj_Title = obj_Popup.transform.Find("Root/Title").gameObject;
        GameObject obj_Id = obj_Popup.transform.Find("Root/Main_1").gameObject;
        GameObject obj_Main = obj_Popup.transform.Find("Root/Main_2").gameObject;

        // Main_3 exists only on some prefabs, so it is looked up optionally; without it the
        // free-pass branch changes nothing.
        Transform tObj_Remain = obj_Popup.transform.Find("Root/Main_3");
        GameObject obj_Remain = null;
        if (tObj_Remain != null)
        {
            obj_Remain = obj_Popup.transform.Find("Root/Main_3").gameObject;
        }

        GameObject obj_Sale = obj_Popup.transform.Find("Root/Pop_Bg_2_1/Info_1").gameObject;
        GameObject obj_SaleValue = obj_Popup.transform.Find("Root/Pop_Bg_2_1/Info_2").gameObject;

        if (objChessMan.FreePassRemainCnt > 0)
        {
            if (obj_Remain != null)
            {
                //인게임 무료 통행 우대권 이벤트시
                if (obj_Title != null)
                {
                    MBNGUIUtil.SetLabelText(obj_Title, MBText.random_item_pass_tile_text);
                }

                obj_Remain.SetActive(true);

                if (obj_Id != null)
                {
                    obj_Id.SetActive(false);
                }

                if (obj_Main != null)
                {
                    obj_Main.SetActive(false);
                }
                string strUse = string.Format(MBText.random_item_pass_use_text, objChessMan.FreePassRemainCnt);
                MBNGUIUtil.SetLabelText(obj_Remain, strUse);
            }
        }
        else
        {
            MBNGUIUtil.SetLabelText(obj_Title, MBText.pass_tile_text);
            MBNGUIUtil.SetLabelText(obj_Id, MBText.pass_card_name_text);

            if (obj_Remain != null)
            {
                obj_Remain.SetActive(false);
            }

            if (obj_Id != null)
            {
                obj_Id.SetActive(true);
            }

            if (obj_Main != null)
            {
                obj_Main.SetActive(true);
            }
        }
        
        //키는 항상 표기
        MBNGUIUtil.SetLabelText(obj_Main, MBText.pass_use_text);
        MBNGUIUtil.SetLabelText(obj_Sale, MBText.passsale_cost_text);
        MBNGUIUtil.SetLabelText(obj_SaleValue, MBUtil.GetMoneyStringTwoLayer(objChessMan.PassSaleMoney, false));
        // The use text goes on button 1's first edit element, and button 0 gets its enabled
        // colour.
        MBNGUIUtil.SetLabelText(obj_Popup.m_listButton[1].m_listEditElement[0].m_GameObj, MBText.pass_usebtn_text);

        obj_Popup.m_listButton[0].EnableButtonColor(true);

        //튜토리얼
        if (null != MBGamePlayManager.Instance().m_objTutorialManager)
        {
            MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.TAKEOVER);
        }
    }

    /// <summary>
    /// Opens the jail choice popup and sets its buttons: button 1 pays to leave, button 2 uses an
    /// exit key, and button 3 replaces button 2 when m_nKindTicket is 2.
    /// </summary>
    public MBInGamePopupUi AddPopup_PrisonSelect(MBChessMan objChessMan)
    {
        if (objChessMan == null)
        {
            return null;
        }

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.PRISON_SELECT, true, false, false);

        if (obj_Popup == null)
        {
            return null;
        }

        // The pay button's second edit element shows the exit price formatted as money.
        MBNGUIUtil.SetLabelText(obj_Popup.m_listButton[1].m_listEditElement[1].m_GameObj, MBUtil.GetMoneyStringTwoLayer(objChessMan.GetPrisonExitPrice(), false));

        GameObject objLock = null;

        // Both lock overlays are optional in the prefab and start hidden; they are switched on
        // below only when a button is blocked.
        Transform objLockTrans = obj_Popup.m_objRoot.transform.Find("lock");

        if( objLockTrans != null )
        {
            objLock = obj_Popup.m_objRoot.transform.Find("lock").gameObject;
        }

        GameObject objLockPass = null;

        objLockTrans = obj_Popup.m_objRoot.transform.Find("lock_1");

        if ( objLockTrans != null )
        {
            objLockPass = obj_Popup.m_objRoot.transform.Find("lock_1").gameObject;

            if (objLockPass != null)
            {
                objLockPass.SetActive(false);
            }
        }

        if (objLock != null)
        {
            objLock.SetActive(false);
        }

        // Paying is blocked when cash is below the exit price or an SP mission jail is pending; in
        // the second case the lock is shown and the flag is cleared, so the block applies to this
        // one popup.
        if (objChessMan.GetMoneyCash() < objChessMan.GetPrisonExitPrice() || MBGamePlayManager.Instance().IsSPMissionPrison)
        {
            if (MBGamePlayManager.Instance().IsSPMissionPrison)
            {
                if (objLock != null)
                {
                    objLock.SetActive(true);
                }

                MBGamePlayManager.Instance().IsSPMissionPrison = false;
            }

            obj_Popup.m_listButton[1].EnableButtonColorForce(false);
            obj_Popup.m_listButton[1].ButtonFixed(true);
        }
        else
        {
            obj_Popup.m_listButton[1].EnableButtonColorForce(true);
            obj_Popup.m_listButton[1].ButtonFixed(false);
        }

        // Without an exit key the key button is fixed and the pass lock shown; with a key it is
        // enabled and the lock hidden.
        if (!objChessMan.IsHavePrisonExitKey())
        {
            obj_Popup.m_listButton[2].ButtonFixed(true);

            if (objLockPass != null)
                objLockPass.SetActive(true);
        }
        else
        {
            obj_Popup.m_listButton[2].EnableButtonColorForce(true);
            obj_Popup.m_listButton[2].ButtonFixed(false);

            if (objLockPass != null)
                objLockPass.SetActive(false);
        }

        if (objChessMan.m_nKindTicket == 2)
        {
            obj_Popup.m_listButton[2].m_GameObj.SetActive(false);
            obj_Popup.m_listButton[3].m_GameObj.SetActive(true);
        }
        else
        {
            obj_Popup.m_listButton[2].m_GameObj.SetActive(true);
            obj_Popup.m_listButton[3].m_GameObj.SetActive(false);
        }
      
        return obj_Popup;
    }

    /// <summary>
    /// Opens the sell-land popup with total sell value, money owed and the shortfall left after
    /// selling the current land, then sets the sell and loan buttons and may start the sell and
    /// loan tutorials.
    /// </summary>
    public void AddPopup_SellSelect(MBChessMan objChessMan)
    {
        if (objChessMan == null)
        {
            return;
        }

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.SELL_SELECT, true, true, false);

        if (obj_Popup == null)
        {
            return;
        }

        double dbSell = objChessMan.GetTotalSellPrice();
        MBNGUIUtil.SetLabelText(obj_Popup.m_listButton[1].m_listEditElement[0].m_GameObj, MBUtil.GetMoneyStringTwoLayer(dbSell, false));
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, MBUtil.GetMoneyStringTwoLayer(objChessMan.GetMoneyToDeprived(), false));
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, MBUtil.GetMoneyStringTwoLayer(objChessMan.GetLackMoneyAfterCurrentLandSell(), false));

        // The loan button follows IsLoanAvailable.
        if (objChessMan.IsLoanAvailable())
        {
            obj_Popup.m_listButton[2].EnableButtonColorForce(true);
            obj_Popup.m_listButton[2].ButtonFixed(false);
        }
        else
        {
            obj_Popup.m_listButton[2].EnableButtonColorForce(false);
            obj_Popup.m_listButton[2].ButtonFixed(true);
        }

        // The sell button stays disabled while a shortfall remains after selling; for example
        // owing 300 with 200 of land value leaves 100 and keeps it locked.
        if (objChessMan.GetLackMoneyAfterCurrentLandSell() > 0)
        {
            obj_Popup.m_listButton[1].EnableButtonColorForce(false);
            obj_Popup.m_listButton[1].ButtonFixed(true);
        }
        else
        {
            obj_Popup.m_listButton[1].EnableButtonColorForce(true);
            obj_Popup.m_listButton[1].ButtonFixed(false);
        }

        // If the sell tutorial is due, it shows first and chains the loan tutorial when it ends;
        // otherwise the loan tutorial shows alone when due.
        if (null != MBGamePlayManager.Instance().m_objTutorialManager && MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorial(EVENT_TUTORIAL_TYPE.SELL))
        {
            MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.SELL, () =>
           {
               MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.LOAN);
           }, true);
        }
        else if (null != MBGamePlayManager.Instance().m_objTutorialManager && MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorial(EVENT_TUTORIAL_TYPE.LOAN))
        {
            MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.LOAN);
        }
    }

    //인게임 중 상대가 신규 엔젤 시스템을 사용할 수 있을때 뜨는 팝업
    //헬퍼가 엔젤을 쓸지 선택
    public void AddPopup_angelSelect(int nReson , double dAddMoney)
    {
        MBInGamePopupUi obj_Popup = null;

        MB_POPUP_TYPE ePopupType = MB_POPUP_TYPE.ANGEL_SELECT;

        // Shows the angel result popup; the bonus block and the description depend on how the
        // local user relates to the angel helper and payer.
        obj_Popup = AddGamePopupUi(ePopupType, true, true, false);

        int nHelperCnt = MBGamePlayManager.Instance().m_angelData.m_nAngleHelpCnt;

        MBChessMan helper = MBChessManManager.Instance().GetLocalUser(); // 헬퍼
        MBChessMan owner = MBGamePlayManager.Instance().m_angelData.m_angelHelper; // 헬퍼의 주인 
        MBChessMan angelPayer = MBGamePlayManager.Instance().m_angelData.m_angelPayer;  //엔젤 비용을 지불 하는 사람

        Transform obj_MultiTrans = null;

        //멀티 타입인가 체크
        if (helper.e_Order != owner.e_Order
                && helper.e_Order != angelPayer.e_Order
                && nHelperCnt > 1)
        {
            obj_MultiTrans = obj_Popup.m_objRoot.transform.Find("bonus");

            if (obj_MultiTrans != null)
            {
                GameObject obj = obj_Popup.m_objRoot.transform.Find("bonus").gameObject;

                if (obj != null)
                {
                    obj.SetActive(true);

                    UISprite objTitle = obj.transform.Find("text_title").GetComponent<UISprite>();
                    // The sprite names are built from the reason and the multiplier, for example
                    // reason 0 gives "txt_angel_bonus_title_0", and a multiplier of 2 gives
                    // "txt_angel_bonus_x2".
                    string titileStr = string.Format("txt_angel_bonus_title_{0}", nReson);                    
                    objTitle.spriteName = titileStr;

                    UISprite objMulti = obj.transform.Find("text_x").GetComponent<UISprite>();
                    titileStr = string.Format("txt_angel_bonus_x{0}", MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                    objMulti.spriteName = titileStr;
                }
            }
        }
        else
        {
            obj_MultiTrans = obj_Popup.m_objRoot.transform.Find("bonus");

            if (obj_MultiTrans != null)
            {
                GameObject obj = obj_Popup.m_objRoot.transform.Find("bonus").gameObject;

                if (obj!=null)
                {
                    obj.SetActive(false);
                }
               
            }
        }

        obj_MultiTrans = obj_Popup.m_objRoot.transform.Find("text/Label");

        //Txt text
        if (obj_MultiTrans != null)
        {
            UILabel desLbel = obj_Popup.m_objRoot.transform.Find("text/Label").GetComponent<UILabel>();
            if (desLbel != null)
            {
                string strTxt = string.Empty;

                // Reason 0 picks the toll texts, 1 the tax texts and 2 the mission texts; within
                // each, the helper, the payer and other users get different wording, and a help
                // count of 1 uses the single-use text. Any other reason leaves the label empty.
                switch (nReson)
                {
                    //통행료인 경우
                    case 0:
                        {
                            if (MBGamePlayManager.Instance().m_angelData.m_angelHelper.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                            {
                                //엔젤 자신인 경우
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_toll_result;
                                }
                                else
                                {
                                    strTxt = string.Format(MBText.ingame_angel_toll_result_multi, MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                                }
                            }
                            else if (MBGamePlayManager.Instance().m_angelData.m_angelPayer.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                            {
                                //엔젤을 고용한 경우
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_toll_result_my_team;
                                }
                                else
                                {
                                    strTxt = string.Format(MBText.ingame_angel_toll_result_my_team_multi, MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                                }
                            }
                            else
                            {
                                //아군이 아닌 상대편 추가 통행료 뜨는 케이스
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_toll_result_other_team_once;
                                }
                                else
                                {
                                    strTxt = string.Format(MBText.ingame_angel_toll_result_other_team, MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                                }

                            }
                        }
                        break;
                    //소비세인경우
                    case 1:
                        {
                            if (MBGamePlayManager.Instance().m_angelData.m_angelHelper.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                            {
                                //엔젤 자신인 경우
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_tax_result;
                                }
                                else
                                {
                                    strTxt = string.Format(MBText.ingame_angel_tax_result_multi, MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                                }

                            }
                            else if (MBGamePlayManager.Instance().m_angelData.m_angelPayer.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                            {
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_tax_result_my_team;
                                }
                                else
                                {
                                    strTxt = string.Format(MBText.ingame_angel_tax_result_my_team_multi, MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                                }


                            }
                            else
                            {
                                //아군이 아닌 상대편 추가 통행료 뜨는 케이스
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_tax_result_other_team_once;
                                }
                                else
                                {
                                    // Here the multi-help tax and mission texts for other users
                                    // are plain strings, while the toll one is formatted with the
                                    // multiplier.
                                    strTxt = MBText.ingame_angel_tax_result_other_team;
                                }

                            }
                        }
                        break;
                    //미션인경우 (한번 더 굴리기)
                    case 2:
                        {
                            if (MBGamePlayManager.Instance().m_angelData.m_angelHelper.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                            {
                                //엔젤 자신인 경우
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_mission_result;
                                }
                                else
                                {
                                    strTxt = string.Format(MBText.ingame_angel_mission_result_multi, MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                                }
                            }
                            else if (MBGamePlayManager.Instance().m_angelData.m_angelPayer.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                            {
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_mission_result_my_team;
                                }
                                else
                                {
                                    strTxt = string.Format(MBText.ingame_angel_mission_result_my_team_multi, MBGamePlayManager.Instance().m_angelData.m_fAngleMultyValue);
                                }

                            }
                            else
                            {
                                //아군이 아닌 상대편 추가 통행료 뜨는 케이스
                                if (nHelperCnt == 1)
                                {
                                    strTxt = MBText.ingame_angel_mission_result_other_team_once;
                                }
                                else
                                {
                                    strTxt = MBText.ingame_angel_mission_result_other_team;
                                }


                            }
                        }
                        break;
                }
    

                desLbel.text = strTxt;
            }
        }



    }

    //헬퍼가 에이젼시를 쓴뒤 주최에게 에이젼시를 쓰는 사람이 누구인지 알림(주최의 팝업 또는 그외의 팀원이 알림을 받음 )
    public void AddPopupAngelWarring(MBChessMan curChessman)
    {
        // Shows who hired the angel. It sets the team-coloured picture and frame, hides both text
        // blocks, then shows text_all for users other than the helper or text_me for the helper.
        MBInGamePopupUi obj_Popup = null;

        MB_POPUP_TYPE ePopupType = MB_POPUP_TYPE.ANGEL_SELECTING_HELPMAN;

        obj_Popup = AddGamePopupUi(ePopupType, true, true, false);

        Transform obj_Trans = obj_Popup.m_objRoot.transform.Find("text/text_all");
        GameObject obj_Bg0 = null;
        GameObject obj_Bg1 = null;

        if (obj_Trans != null)
        {
            obj_Bg0 = obj_Popup.m_objRoot.transform.Find("text/text_all").gameObject;
        }

        obj_Trans = obj_Popup.m_objRoot.transform.Find("text/text_me");

        if (obj_Trans != null)
        {
            obj_Bg1 = obj_Popup.m_objRoot.transform.Find("text/text_me").gameObject;
        }

        //이미지(캐릭터이미지 / 팀 색상)
        obj_Trans = obj_Popup.m_objRoot.transform.Find("pic/Texture_bg");
        if (obj_Trans != null)
        {
            UITexture bg = obj_Popup.m_objRoot.transform.Find("pic/Texture_bg").GetComponent<UITexture>();
            bg.color = MBUtil.GetCoupleBgColorTeam(curChessman.e_Team);
           
            UITexture image = obj_Popup.m_objRoot.transform.Find("pic/Texture_pic").GetComponent<UITexture>();
            image.gameObject.SetActive(true);
            
            //이미지세팅 
            ImageDownloader imageDown = image.GetComponent<ImageDownloader>();
            if (imageDown != null)
            {               
                // The profile picture is requested at 128 by 128 in RGB565, with the default
                // profile passed as the fallback texture.
                imageDown.RequestProfileFromURLOrCache(image.gameObject.GetComponent<UITexture>(), 128, 128, TextureFormat.RGB565, curChessman.m_strUserPicURL, MBImageDownload.Instance.GetDefaultProfile(), false);
            }

            //프레임 세팅

            UISprite frame =  obj_Popup.m_objRoot.transform.Find("pic/Sprite_frame").GetComponent<UISprite>();
            frame.spriteName = MBUtil.GetCoupleCircleColorNameTeam(curChessman.e_Team);

        }

        if (obj_Bg0!=null)
        {
            obj_Bg0.SetActive(false);
        }

        if (obj_Bg1 != null)
        {
            obj_Bg1.gameObject.SetActive(false);
        }


        //주최가 아닌경우 ,
        if (MBGamePlayManager.Instance().m_angelData==null
            || MBGamePlayManager.Instance().m_angelData.m_angelHelper==null)
        {
            return;
        }
        
        if (MBGamePlayManager.Instance().m_angelData.m_angelHelper.e_Order!=MBChessManManager.Instance().e_LocalUserOrder)
        {
            //엔젤을 고용한 사람 또는 엔젤을 고용 팀의 유저가 보는 팝업 ("XX님이 엔젤을 고용하셨습니다!")
            if (obj_Bg0 != null)
            {
                obj_Bg0.SetActive(true);
            }

            // obj_Trans still holds the pic/Texture_bg lookup here, so the name label is filled
            // only when that picture node exists.
            if (obj_Trans != null)
            {
                UILabel uieditName = obj_Popup.m_objRoot.transform.Find("text/text_all/Label_name").GetComponent<UILabel>();
                if (uieditName != null)
                {
                    string strName = string.Empty;
                    //엔젤을 고용한
                    if (MBGamePlayManager.Instance().m_angelData.m_angelPayer.e_Order==MBChessManManager.Instance().e_LocalUserOrder)
                    {
                        strName = MBGamePlayManager.Instance().m_angelData.m_angelPayer.str_Name;
                    }
                    else
                    {
                        strName = MBGamePlayManager.Instance().m_angelData.m_angelHelper.str_Name;
                    }

                    // Names longer than 6 characters are cut and given "...": an 8-letter name
                    // becomes its first 6 letters plus "...".
                    if (strName.Length > 6)
                    {
                        strName = strName.Substring(0,6);
                        strName = string.Format("{0}...", strName);
                    }

                    uieditName.text = strName;
                }

                Color color = new Color(1f, 1f, 1f, 1f);

                // Team colours for the name: the A teams get red and pink tones, the B teams blue
                // tones; any other team keeps white.
                switch (curChessman.e_Team)
                {
                    case MB_TEAM.TEAM_A_1:
                        color = new Color(233 / 255f, 91 / 255f, 89 / 255f, 1f);
                        break;
                    case MB_TEAM.TEAM_A_2:
                        color = new Color(251 / 255f, 116 / 255f, 165 / 255f, 1f);
                        break;
                    case MB_TEAM.TEAM_B_1:
                        color = new Color(78 / 255f, 143 / 255f, 240 / 255f, 1f);
                        break;
                    case MB_TEAM.TEAM_B_2:
                        color = new Color(42 / 255f, 143 / 255f, 240 / 255f, 1f);
                        break;

                }

                uieditName.color = color;
            }

            obj_Trans = obj_Popup.m_objRoot.transform.Find("text/text_all/Label");

            if (obj_Trans != null)
            {
                UILabel uieditDes = obj_Popup.m_objRoot.transform.Find("text/text_all/Label").GetComponent<UILabel>();

                if (uieditDes != null)
                {

                    //엔젤을 고용한 사람 자신의 팀인 경우
                    if (MBGamePlayManager.Instance().m_angelData.m_angelPayer.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                    {                      
                        uieditDes.text = MBText.ingame_angel_konkurs_alert_my_team;
                    }
                    else
                    {                     
                        // 엔젤을 고용한 사람이 상대 팀인 경우
                        uieditDes.text = MBText.ingame_angel_konkurs_alert_other_user;
                    }
                }
            }  


        }
        else
        {
            //엔젤 컨소시엄의 주최의 팝업
            if (obj_Bg1 != null)
            {
                obj_Bg1.SetActive(true);

                UILabel uieditMe = obj_Bg1.GetComponent<UILabel>();
                uieditMe.text = MBText.ingame_angel_konkurs_alert_me;
            }
        }
    }

    //남은 이수나 깃발을 사용할 수 없을때 사용자는 엔젤을 고용할 수 있을 경우 팝업을 띄움
    public void AddPopup_angelNotUse(MBChessMan curChessman, int nRound , float fMulty)
    {
        MBInGamePopupUi obj_Popup = null;

        MB_POPUP_TYPE ePopupType = MB_POPUP_TYPE.ANGEL_NOT_USE;

        obj_Popup = AddGamePopupUi(ePopupType, true, true, false);

        if (ePopupType == MB_POPUP_TYPE.ANGEL_NOT_USE)
        {
            FMAngelNotQualified fmPopupAngelNotQualified = obj_Popup.GetComponent<FMAngelNotQualified>();
            if (fmPopupAngelNotQualified != null)
            {
                fmPopupAngelNotQualified.SetPopupData(curChessman, nRound, fMulty);
            }
        }
    }

    //깃발을 확인후 엔젤을 고용할 수 있으니 할수 있다고 알림
    public void AddPopup_angelGiveUp(MBChessMan curChessman, int nRound, float fMulty)
    {
        MBInGamePopupUi obj_Popup = null;

        MB_POPUP_TYPE ePopupType = MB_POPUP_TYPE.ANGEL_GIVEUP;

        obj_Popup = AddGamePopupUi(ePopupType, true, true, false);

        if (ePopupType == MB_POPUP_TYPE.ANGEL_GIVEUP)
        {
            FMAngelRefuse fmPopupAngelRefuse = obj_Popup.GetComponent<FMAngelRefuse>();
            if (fmPopupAngelRefuse != null)
            {
                fmPopupAngelRefuse.SetPopupData(curChessman, nRound, fMulty);
            }
        }
    }

    //블럭 결과 팝업
    public void AddBlockPopup(MBChessMan _targetChessman)
    {
        MBInGamePopupUi objPopup = null;

        MB_POPUP_TYPE ePopupType = MB_POPUP_TYPE.BLOCK;
        objPopup = AddGamePopupUi(ePopupType);

        if (objPopup != null)
        {
            FMPopupBlock fmPopupBlock = objPopup.GetComponent<FMPopupBlock>();
            if (fmPopupBlock != null)
            {
                fmPopupBlock.SetInfo(_targetChessman);

            }
        }
        else
        {
            Debug.LogError("objPopup Null");
        }
    }

    //신규 엔젤 시스템 선택
    public void AddPopup_angelSelecting(MBChessMan curChessman, double dPrice, int nRound, float fMulty, int nReson)
    {
        MBInGamePopupUi obj_Popup = null;

        MB_POPUP_TYPE ePopupType = MB_POPUP_TYPE.NULL;

        bool blnIsAi = false;

        //상대팀인 경우
        if (curChessman != null && curChessman.e_UserType == MB_USER_TYPE.DEVICE_AI)
        {
            blnIsAi = true;
            ePopupType = MB_POPUP_TYPE.ANGEL_SELECTING_OTHER;
        }
        else
        {
            if (curChessman != null && MBUtil.IsSameTeam(curChessman.e_Order, MBChessManManager.Instance().GetLocalUser().e_Order))
            {
                ePopupType = MB_POPUP_TYPE.ANGEL_SELECTING_HELPER;
            }
            else
            {
                ePopupType = MB_POPUP_TYPE.ANGEL_SELECTING_OTHER;
            }
        }

        obj_Popup = AddGamePopupUi(ePopupType, true, true, false);

        //헬퍼가 선택하는 팝업
        if (ePopupType == MB_POPUP_TYPE.ANGEL_SELECTING_HELPER)
        {
            FMAngelPopup fmPopupAngel = obj_Popup.GetComponent<FMAngelPopup>();
            if (fmPopupAngel != null)
            {
                fmPopupAngel.SetPopupData(dPrice, nRound, fMulty, nReson);
            }
        }
        else if (ePopupType == MB_POPUP_TYPE.ANGEL_SELECTING_OTHER)
        {
            //관전자이거나 상대팀인경우
            Transform obj_Trans = obj_Popup.m_objRoot.transform.Find("Label");

            if (obj_Trans != null)
            {
                UILabel obj_Label = obj_Popup.m_objRoot.transform.Find("Label").GetComponent<UILabel>();

                if (obj_Label != null)
                {
                    string str_Value = string.Empty;

                    // Reason 0, 1 and 2 select toll, tax and mission wording; any other reason
                    // leaves the label empty.
                    switch (nReson)
                    {
                        case 0:
                            if (!blnIsAi)
                            {
                                str_Value = MBText.ingame_angel_toll_otherteam_select;
                            }
                            else
                            {
                                str_Value = MBText.ingame_angel_toll_myteam_select;
                            }
                            break;
                        case 1:
                            if (!blnIsAi)
                            {
                                str_Value = MBText.ingame_angel_tax_otherteam_select;
                            }
                            else
                            {
                                str_Value = MBText.ingame_angel_tax_myteam_select;
                            }
                            break;
                        case 2:
                            if (!blnIsAi)
                            {
                                str_Value = MBText.ingame_angel_mission_otherteam_select;
                            }
                            else
                            {
                                str_Value = MBText.ingame_angel_mission_myteam_select;
                            }
                            break;
                    }

                    obj_Label.text = str_Value;
                }
            }

        }
    }

    /// <summary>
    /// Shows either the burst-mode popup with its multiplier, or the remaining-turn popup with the
    /// 5-turn or 10-turn badge.
    /// </summary>
    public void AddPopup_RemainTurn(int nRemainTurn, bool bBustMode, int nMultyPer)
    {
        MBInGamePopupUi obj_Popup = null;

        if (bBustMode)
        {
            obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.BUSTMODE, true);
            // The multiplier is shown as nMultyPer * 0.01 + 1: 50 percent shows 1.5.
            obj_Popup.m_objRoot.transform.Find("Text1").Find("Edit_2").GetComponent<UILabel>().text = string.Format(MBText.burst_popup_text_1, nMultyPer * 0.01 + 1);
        }
        else
        {
            obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.REMAIN_TURN, true);

            if (obj_Popup == null)
            {
                return;
            }

            // Both badges are hidden first, so a remaining-turn count other than 5 or 10 shows
            // neither.
            obj_Popup.m_objRoot.transform.Find("10turn").gameObject.SetActive(false);
            obj_Popup.m_objRoot.transform.Find("5turn").gameObject.SetActive(false);

            if (nRemainTurn == 5)
            {
                obj_Popup.m_objRoot.transform.Find("5turn").gameObject.SetActive(true);
            }
            else if (nRemainTurn == 10)
            {
                obj_Popup.m_objRoot.transform.Find("10turn").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Places the price-rise warning near a board position, converts it from the board camera to
    /// the UI camera, then runs an iTween sequence that spins and grows it toward a fixed spot on
    /// the left and bobs it once.
    /// </summary>
    public void AddPopup_PriseRiseWarning(int riseValue, Vector3 vPos, bool bStart)
    {
        MBInGamePopupUi objPopup = AddGamePopupUi(MB_POPUP_TYPE.WARNING_PRICE_RISE, true);

        if (objPopup == null)
        {
            return;
        }

        const float INIT_DELAY = 0.0f;
        m_fRiseDelay = INIT_DELAY;

        // x is clamped to the range -830 to 830, and y is raised by 281 times the board scale and
        // capped at 510. With vPos (900, 300) and scale 1 this gives (830, 510), placed at z
        // -1900.
        Vector3 vLoaclPos = new Vector3(Mathf.Min(830, Mathf.Max(-830, vPos.x)), Mathf.Min(510, vPos.y + 281.0f * MBGamePlayManager.Instance().GetBoardResizedScale()), -1900);
        objPopup.transform.localPosition = vLoaclPos;

        // The local position is converted to screen space with the board camera and back to world
        // space with the UI camera, so the popup lines up with the board point on the UI layer.
        Vector3 vScreenPos = new Vector3(objPopup.transform.position.x, objPopup.transform.position.y, 0.0f);
        Vector3 pos = MBGamePlayManager.Instance().GetObjCameraGame().m_BoardCamera.WorldToScreenPoint(vScreenPos);
        Vector3 worldPos = MBGamePlayManager.Instance().GetObjCameraGame().m_UICameara.ScreenToWorldPoint(pos);

        objPopup.transform.position = new UnityEngine.Vector3(worldPos.x, worldPos.y, objPopup.transform.position.z);


        objPopup.transform.localScale = new Vector3(0f, 0f, 0f);
        
        // From 0 to 0.5 s the popup moves to x = -620 times the main root scale while turning
        // through 360 degrees, and it grows from scale 0 to 1 over 1 s.
        Vector3 mTargetPos = new Vector3(-620 * MBGlobal.Instance().v_MainRootScale.x, 0, -1900);
        iTween.ValueTo(objPopup.gameObject, iTween.Hash("from", objPopup.transform.localPosition, "to", mTargetPos, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f, "onupdate", "UpdatePriseRisePos", "delay", m_fRiseDelay));

        iTween.ValueTo(objPopup.gameObject, iTween.Hash("from", 0.0f, "to", 360.0f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f, "onupdate", "UpdatePriseRiseRotate", "delay", m_fRiseDelay));
        iTween.ValueTo(objPopup.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "easetype", iTween.EaseType.easeInOutSine, "time", 1.000f, "onupdate", "UpdatePriseRiseScale", "delay", m_fRiseDelay));

        Vector3 mMoveTargetPos = new Vector3(mTargetPos.x, mTargetPos.y + 50.0f, mTargetPos.z);
        // At 1.0 s it rises 50 units over 0.4 s, then at 1.4 s it returns over another 0.4 s.
        iTween.ValueTo(objPopup.gameObject, iTween.Hash("from", mTargetPos, "to", mMoveTargetPos, "easetype", iTween.EaseType.easeInOutSine, "time", 0.4f, "onupdate", "UpdatePriseRisePos", "delay", m_fRiseDelay + 1.0f));
        iTween.ValueTo(objPopup.gameObject, iTween.Hash("from", mMoveTargetPos, "to", mTargetPos, "easetype", iTween.EaseType.easeInOutSine, "time", 0.4f, "onupdate", "UpdatePriseRisePos", "delay", m_fRiseDelay + 1.0f + 0.4f));

        MBNGUIUtil.SetLabelText(objPopup.m_listElement[0].m_GameObj, MBText.last_boom_msg);
        MBNGUIUtil.SetLabelText(objPopup.m_listElement[1].m_GameObj, riseValue + MBText.price_rise_value);
    }


    /// <summary>
    /// Shows a cash-type balloon over the current chessman after the given delay; it does nothing
    /// when there is no current chessman.
    /// </summary>
    public void AddPopMissionLock(float delay = 0.0f)
    {
        MBChessMan ChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        
        if (ChessMan != null)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(ChessMan.MoneyBalloon.BalloonPopup(MBText.popup_TravelInfoTitle1, MBText.popup_TravelInfoText1, ChessMan.transform.localPosition, MB_MINIBALLOONTYPE.CASH, ChessMan, delay));
        }
    }

    /// <summary>
    /// Shows the shortage-money balloon over the current chessman with the same coroutine pattern.
    /// </summary>
    public void AddPopCashLack(float delay = 0.0f)
    {
        MBChessMan ChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        if (ChessMan != null)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(ChessMan.MoneyBalloon.BalloonPopup(MBText.popup_ShortageMoneyTitle, MBText.popup_ShortageMoneyText, ChessMan.transform.localPosition, MB_MINIBALLOONTYPE.CASH, ChessMan, delay));
        }
    }

    /// <summary>
    /// Maps an info kind to a popup type, drops one known duplicate, opens the popup and writes the
    /// title and text. dValue is not read.
    /// </summary>
    public void AddPopup_Info(MB_POPUP_INFO eInfo, double dValue = 0)
    {
        MBChessMan obj_ChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        // A jail exit by golden key is shown as a jail success, so the title and text below are
        // also the success ones.
        if (eInfo == MB_POPUP_INFO.PRISON_EXIT_BY_GOLDKEY)
        {
            eInfo = MB_POPUP_INFO.PRISON_SUCCESS;
        }

        string strTitle = GetPopupInfoTitle(eInfo);
        string strText = GetPopupInfoText(eInfo);

        MB_POPUP_TYPE ePopupType = MB_POPUP_TYPE.INFO;

        switch (eInfo)
        {
            case MB_POPUP_INFO.TRAVEL_INFO:
                // A human current chessman, meaning any user type except DEVICE_AI, gets the plain INFO
                // popup. An AI chessman, or no current chessman, gets the TRAVEL_ENTER notice.
                if (obj_ChessMan != null && obj_ChessMan.e_UserType != MB_USER_TYPE.DEVICE_AI)
                {
                    ePopupType = MB_POPUP_TYPE.INFO;
                }
                else
                {
                    ePopupType = MB_POPUP_TYPE.TRAVEL_ENTER;
                }
                break;
            case MB_POPUP_INFO.OLYMPIC_SELECTING:
                ePopupType = MB_POPUP_TYPE.CON_HOUSE_ENTER;
                break;
            case MB_POPUP_INFO.PRISON_INFO:
                ePopupType = MB_POPUP_TYPE.INFO;
                break;
            case MB_POPUP_INFO.REPEAT_DOUBLE:
                ePopupType = MB_POPUP_TYPE.BAD_INFO;
                break;
            case MB_POPUP_INFO.BANKRUPT:
                ePopupType = MB_POPUP_TYPE.BANKRUPT;
                break;
            case MB_POPUP_INFO.TAXPAMENT:
                ePopupType = MB_POPUP_TYPE.TAX_PAYMENT;
                break;
            case MB_POPUP_INFO.NOTICE_GOLDCARD:
                ePopupType = MB_POPUP_TYPE.NOTICE_GOLD_CARD;
                break;

            case MB_POPUP_INFO.START_LOGO:
                {
                    // On direct login the start logo is skipped entirely, and prevPopup is left
                    // unchanged.
                    if (MBGlobal.Instance().IsDirectLogin)
                    {
                        return;
                    }

                    ePopupType = MB_POPUP_TYPE.START_LOGO;
                    break;
                }

            // 나의차례인 경우 팝업
            case MB_POPUP_INFO.MY_TURN_LOGO:
                ePopupType = MB_POPUP_TYPE.MY_TURN_LOGO;
                break;

            // 라스트팡시 마지막 타운에 도착했을 때 팝업
            case MB_POPUP_INFO.MY_TURN_LOGO_LAST:
                ePopupType = MB_POPUP_TYPE.MY_TURN_LOGO_LAST;
                break;

            // 라스트팡시 마지막에 도착 지역 거부일 때 (점령만 가능 플래그)
            case MB_POPUP_INFO.LAND_ARRIVAL_DENY:
                ePopupType = MB_POPUP_TYPE.LAND_ARRIVAL_DENY;
                break;

            // 라스트팡시 버스트 할 수 없을 때
            case MB_POPUP_INFO.ALREADY_BURST:
                ePopupType = MB_POPUP_TYPE.ALREADY_BURST;
                break;

            //누구의 재산이 부족할 때 
            case MB_POPUP_INFO.CASH_LACK_MINE:
            case MB_POPUP_INFO.CASH_LACK_YOURS:
                ePopupType = MB_POPUP_TYPE.NOTICE_LACK_YOURS;
                break;
            case MB_POPUP_INFO.BANK_ENTER:
                ePopupType = MB_POPUP_TYPE.BANK_ENTER;
                break;
            // 밀림 성공 팝업
            case MB_POPUP_INFO.PRISON_SUCCESS:
                ePopupType = MB_POPUP_TYPE.PRISON_SUCCESS;
                break;
            case MB_POPUP_INFO.TAXREFUND:
                ePopupType = MB_POPUP_TYPE.TAXREFUND;
                break;

            case MB_POPUP_INFO.NO_OWNER_SELECTING:
                ePopupType = MB_POPUP_TYPE.BUY_LAND;
                break;
            // 선택불가 안내
            case MB_POPUP_INFO.OLYMPIC_IMPOSSIBLE:
            case MB_POPUP_INFO.START_EVENT_IMPOSSIBLE:
            case MB_POPUP_INFO.NO_LAND_TO_EXCHANGE:
            case MB_POPUP_INFO.NO_LAND_TO_BUY:
            case MB_POPUP_INFO.NO_LAND_TO_SELL:
                ePopupType = MB_POPUP_TYPE.NOTICE_NO_SELECT;                
                break;
            case MB_POPUP_INFO.PRISON_FAILED:
                ePopupType = MB_POPUP_TYPE.PRISON_FAILED;
                break;
            case MB_POPUP_INFO.MISSON_CON:
                ePopupType = MB_POPUP_TYPE.MISSON_CON;
                break;
            case MB_POPUP_INFO.MISSION_NO_OWNER:
                ePopupType = MB_POPUP_TYPE.MISSION_NO_OWNER;
                break;

            case MB_POPUP_INFO.OLYMPIC_MAX:
                ePopupType = MB_POPUP_TYPE.OLYMPIC_MAX;
                break;
            case MB_POPUP_INFO.TRAVEL_LIMIT:
                ePopupType = MB_POPUP_TYPE.TRAVEL_LIMIT;
                break;
            case MB_POPUP_INFO.LAST_PANG_END:
                ePopupType = MB_POPUP_TYPE.LAST_PANG_END;
                break;
            default:
                ePopupType = MB_POPUP_TYPE.INFO;
                break;
        }
        //일부 팝업 중복 출력 버그 이슈 #ID1675
        if(prevPopup == MB_POPUP_INFO.REPEAT_DOUBLE && eInfo == MB_POPUP_INFO.PRISON_INFO)
        {
            return;
        }
        prevPopup = eInfo;

        MBInGamePopupUi obj_Popup = AddGamePopupUi(ePopupType, true, true, false);

        if (obj_Popup == null)
        {
            return;
        }

        // Title and text are written only when elements 0 and 1 are text elements, since some
        // mapped prefabs lay out their elements differently.
        if (obj_Popup.IsElementType(MB_POPUP_ELEMENT_TYPE.TEXT, 0))
        {
            MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, strTitle);
        }

        if (obj_Popup.IsElementType(MB_POPUP_ELEMENT_TYPE.TEXT, 1))
        {
            MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, strText);
        }

        // The olympic popup gets its text/Label overwritten with the real olympic count, and INFO
        // and PRISON_FAILED write strText into text/Label as well.
        if (ePopupType == MB_POPUP_TYPE.CON_HOUSE_ENTER)
        {
            ((UILabel)obj_Popup.m_objRoot.transform.Find("text/Label").transform.GetComponent(typeof(UILabel))).text = string.Format(MBText.olympic_popup_text_1, MBLandManager.Instance().RealOlympicCnt);
        }
        else if (ePopupType == MB_POPUP_TYPE.INFO || ePopupType == MB_POPUP_TYPE.PRISON_FAILED)
        {
            ((UILabel)obj_Popup.m_objRoot.transform.Find("text/Label").transform.GetComponent(typeof(UILabel))).text = strText;
        }
    }

    /// <summary>
    /// Plays the salary effects for a chessman: a gold effect and money-flow update for the bonus,
    /// a salary balloon, and a one-time skill bonus text. It returns early when both the bonus and
    /// the other salary are zero.
    /// </summary>
    public void AddPopup_Salary(MBChessMan chessMan)
    {
        if (chessMan.m_dBonusSalary == 0 && chessMan.m_dOtherSalay == 0)
        {
            return;
        }

        if (chessMan != null)
        {
            //최종 인게임의 월급 + 보너스 이펙트
            chessMan.obj_UserInfo.SetGoldEffect(chessMan.m_dBonusSalary);
            // The flow targets are current cash plus bonus and total plus bonus: cash 1000, total
            // 5000 and bonus 200 give 1200 and 5200, and in competition mode the total stays at
            // 5000.
            double coinEffect = chessMan.m_dBonusSalary;
            double currCash = chessMan.GetMoneyCash();
            double compCash = currCash + coinEffect;
            double totalMoneyBefore = chessMan.GetMoneyTotal();
            double compToTal = totalMoneyBefore + coinEffect;

            //종합 경쟁전인 경우 콤마의 이펙트를 제공하지 않기로 스펙정의.
            if (MBGlobal.Instance().IsCompetition)
            {
                compToTal -= coinEffect;
            }

            FMMoneyFlow.Instance().SetSalayMoney(chessMan.e_Order, compCash, compToTal);
        }

        MBLand bank = MBLandManager.Instance().GetBank();

        string text = MBText.ingame_salary;

        if (MBGlobal.Instance().IsCompetition)
        {
            text = MBText.ingame_salary1;

        }

        // Bank ownership is checked by team in team play and by exact order otherwise.
        if (bank != null && Instance().m_dSalaryBonus > 0)
        {
            bool blnBank = false;

            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                if (MBUtil.IsSameTeam(chessMan.e_Order, bank.e_Owner))
                {
                    blnBank = true;
                }
            }
            else
            {
                if (chessMan.e_Order == bank.e_Owner)
                {
                    blnBank = true;
                }
            }

            if (blnBank)
            {
                text = MBText.ingame_salary;

                if (MBGlobal.Instance().IsCompetition)
                {
                    text = MBText.ingame_salary1;
                }
            }
        }


        // The balloon is placed at (0, -390) and shows the bonus amount.
        chessMan.SalaryBalloon.BalloonPopup(text, chessMan.m_dBonusSalary, new Vector3(0, -390, 0), MB_MINIBALLOONTYPE.SALALY, chessMan);

        // A reserved skill salary bonus shows its skill balloon text once, then both reserve
        // fields are cleared so it is not repeated.
        if (chessMan.m_bSkillSalaryBonusReserve)
        {
            if (chessMan.m_nUserSkillType > 0)
            {
                chessMan.SalaryBalloon.SetUserSkillBalloonText(chessMan.m_nUserSkillType, true, 0);
            }

            chessMan.m_bSkillSalaryBonusReserve = false;
            chessMan.m_nUserSkillType = -1;
        }

        // Clears the mission-salary flag after the salary has been shown.
        MBGamePlayManager.Instance().bMissionSalay = false;
    }

    /// <summary>
    /// Opens the build-skill popup and queues the skill id on it; GetComponent is called on
    /// AddGamePopupUi's result directly, so that call must return a popup.
    /// </summary>
    public void AddPopup_Skill(int nSkillID)
    {
        MBInGamePopupSkill ipopupSkill = AddGamePopupUi(MB_POPUP_TYPE.BUILD_SKILL, true).GetComponent<MBInGamePopupSkill>();

        if (ipopupSkill == null)
        {
            return;
        }

        ipopupSkill.AddSkillIndex(nSkillID);
    }

    /// <summary>
    /// Reuses the YES_OR_NO popup with the card-refill sub-type, so its buttons act as a refill
    /// choice.
    /// </summary>
    public void AddPopup_CardRefillSelect()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.YES_OR_NO, true);

        if (obj_Popup == null)
        {
            return;
        }

        obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.CARD_REFILL_SELECT;

        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, MBText.popup_NoCardTitle);
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, MBText.popup_NoCardText + "\n" + MBText.popup_card_refill_text);
    }

    /// <summary>
    /// Reuses the INFO popup and formats the throw-target text with the attacker and target names.
    /// </summary>
    public void AddPopup_ThrowTargetInfo(string strAtkName, string strTargetName)
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.INFO, true);

        if (obj_Popup == null)
        {
            return;
        }

        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, GetPopupInfoTitle(MB_POPUP_INFO.THROW_TARGETING));
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, string.Format(GetPopupInfoText(MB_POPUP_INFO.THROW_TARGETING), strAtkName, strTargetName));
    }

    /// <summary>
    /// Opens the nation-skill popup and gives the chessman and skill index to FMPopupNationSelect;
    /// GetComponent is called on the result directly.
    /// </summary>
    public void AddPopup_NationSKillSelect(MBChessMan chessman, int nSKillIdx)
    {
        FMPopupNationSelect mfPopuSelect = AddGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT, true, true).GetComponent<FMPopupNationSelect>();
        if (mfPopuSelect == null)
        {
            return;
        }

        mfPopuSelect.SetData(chessman, nSKillIdx);
    }

    /// <summary>
    /// Comparison delegate by rank ascending, usable with List.Sort so that the ORDER_0 rank comes
    /// first.
    /// </summary>
    public int ComparePlayer(MBChessMan obj_1, MBChessMan obj_2)
    {
        return obj_1.GetMyRank().CompareTo(obj_2.GetMyRank());
    }

    /// <summary>
    /// Opens the 4-player win or lose result popup, plays its music, loads fireworks once on a win,
    /// then shrinks the background and moves the button for fewer players.
    /// </summary>
    private MBInGamePopupUi GetResultPop(bool isWin)
    {
        MBInGamePopupUi obj_Popup;

        if (isWin)
        {
            obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.RESULT_WIN_4, true, true, false);
            MBSoundManager.Instance().StopBGM();
            MBSoundManager.Instance().PlayOneShot("BGM_result_win");
            MBSoundManager.Instance().PlayOneShot("result_firework");

            if (m_objFirewarks == null)
            {
                m_objFirewarks = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Firewarks_FFFFFF", MBGamePlayManager.Instance().m_SceneGame.gameObject);
            }
        }
        else
        {
            obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.RESULT_LOSE_4, true, true, false);
            MBSoundManager.Instance().StopBGM();
            MBSoundManager.Instance().PlayOneShot("BGM_result_lose");
        }

        UISprite bgList = obj_Popup.transform.Find("Root/Pop_Bg_1").GetComponent<UISprite>();
        // nDif is the number of empty player slots: with 2 players nDif is 2, so the background
        // sits at y = -355 + 134 = -221 with height 676 - 268 = 408.
        int nDif = 4 - MBGamePlayManager.Instance().n_ChessManNumber;
        bgList.transform.localPosition = new Vector3(3, -355 + (67f * nDif));
        bgList.height = 676 - 134 * nDif;

        Transform btnResult = obj_Popup.transform.Find("Root/Btn_1");
        // The result button is kept 90 units below the background's new y.
        btnResult.localPosition = new Vector3(btnResult.localPosition.x, bgList.transform.localPosition.y - 90);

        return obj_Popup;
    }

    /// <summary>
    /// Shows the OK popup with the result-reward sub-type and the expand-failed texts.
    /// </summary>
    public void AddPopup_ExpandFailed()
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.OK, true, true, false);
        obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.RESULT_REWARD;

        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, MBText.reward_lackdeckspace_title);
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, MBText.reward_expand_failed_text);
    }

    /// <summary>
    /// Reports the ticket result over the reward popup: both reward buttons are hidden, then the OK
    /// popup shows success or failure. The GAME_REWARD_RESULT popup must exist.
    /// </summary>
    public void AddPopup_AddTicket(bool bSuccess)
    {
        MBInGamePopupUi obj_ResultPopup = GetGamePopupUi(MB_POPUP_TYPE.GAME_REWARD_RESULT);
        obj_ResultPopup.m_listButton[0].m_GameObj.SetActive(false);
        obj_ResultPopup.m_listButton[1].m_GameObj.SetActive(false);

        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.OK, true, true, false);

        if (bSuccess)
        {
            obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.RESULT_REWARD_ADD_TICKET;

            MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, MBText.reward_title);
            MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, MBText.reward_add_ticket_success_text);

            //체험 이류표의 경우 2초 뒤에 보통 카드 선택 창으로 넘어가도록
            MBGlobal.Instance().DelayFunc(2.0f, () =>
            {
                // After 2 s the reselect runs only if the OK popup still has the add-ticket
                // success sub-type, so a popup that was meanwhile closed or reused does not
                // trigger it.
                MBInGamePopupUi obj_PopupOk = GetGamePopupUi(MB_POPUP_TYPE.OK);

                if (obj_PopupOk != null && obj_PopupOk.m_eSubType == MB_POPUP_SUB_TYPE.RESULT_REWARD_ADD_TICKET)
                {
                    Instance().ReSelectReward();
                    obj_PopupOk.CloseStart();
                }
            });
        }
        else
        {
            // On failure button 0 returns alone at x -50, and the OK popup closes itself after 2
            // s.
            obj_ResultPopup.m_listButton[0].m_GameObj.SetActive(true);
            obj_ResultPopup.m_listButton[1].m_GameObj.SetActive(false);
            Vector3 originPos = obj_ResultPopup.m_listButton[0].m_GameObj.transform.localPosition;
            obj_ResultPopup.m_listButton[0].m_GameObj.transform.localPosition = new Vector3(-50, originPos.y, originPos.z);

            obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.RESULT_REWARD_ADD_TICKET_FAIL;
            MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, MBText.reward_add_ticket_failed_title);
            MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, MBText.reward_add_ticket_failed_text);
            obj_Popup.CloseStartWithDelay(2.0f);
        }
    }

    /// <summary>
    /// Animates the reward cards after a ticket grants another pick: the selected card flies off
    /// the top, and the other cards flip and slide into the two slots at x -300 and 300.
    /// </summary>
    public void ReSelectReward()
    {
        MBInGamePopupUi obj_ResultPopup = GetGamePopupUi(MB_POPUP_TYPE.GAME_REWARD_RESULT);
        
        float gap = -CARD_GAP_2;
        float move = CARD_GAP_2 * 2.0f;

        Vector3 pos = Vector3.zero;
        float destinyX = 0.0f;

        // The shuffle sound plays unless the element list has exactly one entry.
        if (obj_ResultPopup.m_listElement.Count > 0 && obj_ResultPopup.m_listElement.Count != 1)
            MBSoundManager.Instance().PlayOneShotDelay("result_card_3", 0.5f);

        // 선택 보상 카드의 애니메이션을 보여주는 부분
        for (int nIndex = 0; nIndex < obj_ResultPopup.m_listElement.Count; nIndex++)
        {
            // Elements without an MBDeckRouletteCard, such as the label set at index 0 by
            // AddPopup_GameReward, are skipped.
            MBDeckRouletteCard card = obj_ResultPopup.m_listElement[nIndex].m_GameObj.GetComponent<MBDeckRouletteCard>();

            if (card == null)
                continue;

            pos = card.transform.localPosition;

            // The selected card moves to y 1200 in 0.2 s; its x is kept in destinyX for placing
            // the centre card.
            if (card.m_ResultReward.bSelected)
            {
                destinyX = pos.x;
                pos.y = 1200f;
                iTween.MoveTo(card.gameObject, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeInCubic, "time", 0.2f));
                break;
            }
        }

        // 기타 보상 카드의 애니메이션을 보여주는 부분
        for (int nIndex = 0; nIndex < obj_ResultPopup.m_listElement.Count; nIndex++)
        {
            MBDeckRouletteCard card = obj_ResultPopup.m_listElement[nIndex].m_GameObj.GetComponent<MBDeckRouletteCard>();

            if (card == null)
                continue;

            if (card.m_ResultReward.bSelected)
                continue;

            pos = card.transform.localPosition;
            iTween.ValueTo(card.gameObject, iTween.Hash("from", 0.0f, "to", 180.0f, "onupdate", "UpdateCardFlipRotate", "easetype", iTween.EaseType.easeInOutSine, "time", 0.4f));

            // Left cards go to x 300, right cards to -300, and the centre card takes the side
            // opposite the selected card. With cards at -500, 0, 500 and 500 selected, -500 moves
            // to 300 and 0 moves to -300.
            if (pos.x < 0)
            {
                pos.x = gap + move;
                iTween.ValueTo(card.gameObject, iTween.Hash("from", 180.0f, "to", -180.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "UpdateCardRotate", "time", 0.7f, "delay", 0.5f));
            }
            else if (pos.x > 0)
            {
                pos.x = gap;
                iTween.ValueTo(card.gameObject, iTween.Hash("from", -180.0f, "to", 180.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "UpdateCardRotate", "time", 0.7f, "delay", 0.5f));
            }
            else
            {
                iTween.ValueTo(card.gameObject, iTween.Hash("from", -180.0f, "to", 180.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "UpdateCardRotate", "time", 0.7f, "delay", 0.5f));

                if (destinyX < 0)
                {
                    pos.x = gap + move;
                }
                else
                {
                    pos.x = gap;
                }
            }

            // Moves start after 0.5 s, and ShowCardMoveEnd is called on each card when it arrives.
            iTween.MoveTo(card.gameObject, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeInCubic, "time", 0.7f, "delay", 0.5f, "oncomplete", "ShowCardMoveEnd"));
        }
    }

    /// <summary>
    /// Sets the reward popup's buttons after a pick. When the storage space was enough, it shows
    /// the take button and sometimes the retry button; otherwise it shows a storage-full message,
    /// with an expand offer when expansion is possible.
    /// </summary>
    public void AddPopup_LackDeckSpace(bool bRewardSuccess, bool bExpandPossible)
    {
        MBInGamePopupUi rewardPopup = GetGamePopupUi(MB_POPUP_TYPE.GAME_REWARD_RESULT);
        GameResultReward rewardData = m_curGameResultReward;

        // Buttons are hidden and the result label set before the reward-data check, so a null
        // reward still leaves the popup in this state.
        rewardPopup.m_listButton[0].m_GameObj.SetActive(false);
        rewardPopup.m_listButton[1].m_GameObj.SetActive(false);

        MBNGUIUtil.SetLabelText(rewardPopup.m_listElement[0].m_GameObj, MBText.reward_result_text);

        if (rewardData == null)
        {
            return; //서버의 보상데이터가 들어오지 않을 때, 뜨는 팝업은 없다는전제하에
        }

        string strTitle = string.Empty;
        string strText = string.Empty;

        //하우스 이류표가 사용되어 창고가 부족하지 않는 상황
        if (bRewardSuccess)
        {
            MBDeckRouletteCard obj_Card;
            int nSelected = 0;

            //선택한 카드의 여부를 묻는다.
            for (int nIndex = 0; nIndex < rewardPopup.m_listElement.Count; nIndex++)
            {
                obj_Card = rewardPopup.m_listElement[nIndex].m_GameObj.GetComponent<MBDeckRouletteCard>();

                if (obj_Card == null)
                    continue;

                if (obj_Card.m_ResultReward.bSelected)
                {
                    ++nSelected;
                }
            }

            rewardPopup.m_listButton[0].m_GameObj.SetActive(true);

            // The second button appears only when exactly one card is selected and the element
            // list has more than one entry; otherwise button 0 stands alone at x -50.
            if (nSelected == 1 && rewardPopup.m_listElement.Count != 1)
            {
                rewardPopup.m_listButton[1].m_GameObj.SetActive(true);
            }
            else
            {
                rewardPopup.m_listButton[1].m_GameObj.SetActive(false);

                Vector3 originPos = rewardPopup.m_listButton[0].m_GameObj.transform.localPosition;
                rewardPopup.m_listButton[0].m_GameObj.transform.localPosition = new Vector3(-50, originPos.y, originPos.z);
            }

            // In the reward tutorial with one card picked, GETREWARD1 hides both buttons, then 0.5
            // s after its text closes it shows button 1 with a finger at (0, -450); other picks
            // show GETREWARD2.
            if (m_bRewardTutorial)
            {
                if (nSelected == 1)
                {
                    if (null != MBGamePlayManager.Instance().m_objTutorialManager && MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorial(EVENT_TUTORIAL_TYPE.GETREWARD1))
                    {
                        rewardPopup.m_listButton[0].m_GameObj.SetActive(false);
                        rewardPopup.m_listButton[1].m_GameObj.SetActive(false);

                        MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.GETREWARD1, () =>
                        {
                            MBGlobal.Instance().DelayFunc(0.5f, () =>
                            {
                                rewardPopup.m_listButton[1].m_GameObj.SetActive(true);
                                MBGamePlayManager.Instance().m_objTutorialManager.ShowFinger(new Vector2(0, -450));
                            });
                        }, true);
                    }
                    else
                    {
                        rewardPopup.m_listButton[1].m_GameObj.SetActive(true);
                    }
                }
                else
                {
                    if (null != MBGamePlayManager.Instance().m_objTutorialManager)
                    {
                        MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.GETREWARD2, () =>
                        {
                        }, true);
                    }
                }
            }
        }
        else
        {
            rewardPopup.m_listButton[0].m_GameObj.SetActive(true);
            rewardPopup.m_listButton[1].m_GameObj.SetActive(false);
            Vector3 originPos = rewardPopup.m_listButton[0].m_GameObj.transform.localPosition;
            rewardPopup.m_listButton[0].m_GameObj.transform.localPosition = new Vector3(-50, originPos.y, originPos.z);

            strTitle = MBText.reward_lackdeckspace_title;

            // Reward id 30004 selects the character wording; every other id uses the building
            // wording.
            if (rewardData.nDataID == 30004)
            {
                strText = MBText.reward_character_name + " " + MBText.reward_lackdeckspace_text;
            }
            else
            {
                strText = MBText.reward_building_name + " " + MBText.reward_lackdeckspace_text;
            }

            // Without expansion only an OK popup is shown; with it a YES_OR_NO popup appends the
            // expand prompt to the text.
            if (!bExpandPossible)
            {
                MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.OK, true, true, false);
                obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.RESULT_REWARD;

                MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, strTitle);
                MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, strText);
            }
            else
            {
                strText += MBText.reward_expand_text;

                MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.YES_OR_NO, true, true, false);
                obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.RESULT_REWARD;

                MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, strTitle);
                MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, strText);
            }
        }
    }

    /// <summary>
    /// 1회의 오직 최초 1장의 카드만 100% 뽑히고, 그 이후의 사용자의 실수 아닌 이상 한 번만 굴릴 수 있도록 둘의 동작을 구분한다.
    /// </summary>
    public void SelectGameRewardCard(MBDeckRouletteCard selectCard)
    {
        // For each unselected card, the one with nOrder 0 is revealed at the clicked card's place,
        // while the others flip face up without being selected. Then every card that was
        // unselected at the start of the call has its nOrder lowered and is made unclickable. The
        // GAME_REWARD_RESULT popup must exist.
        MBInGamePopupUi obj_ResultPopup = GetGamePopupUi(MB_POPUP_TYPE.GAME_REWARD_RESULT);

        for (int nIndex = 0; nIndex < obj_ResultPopup.m_listElement.Count; nIndex++)
        {
            MBDeckRouletteCard card = obj_ResultPopup.m_listElement[nIndex].m_GameObj.GetComponent<MBDeckRouletteCard>();

            if (card == null)
                continue;

            if (card.m_ResultReward.bSelected)
                continue;

            if (card.m_ResultReward.nOrder == 0)
            {
                if (selectCard != null)
                {
                    // Swapping world positions puts the card that must be revealed where the
                    // player tapped.
                    Vector3 temp = selectCard.transform.position;
                    selectCard.transform.position = card.transform.position;
                    card.transform.position = temp;
                }

                // The reveal flips back from 180 to 0 degrees and scales to 0.9 after 0.5 s, and
                // SelectGameBonusReward runs on the card 1 s later.
                iTween.ValueTo(card.gameObject, iTween.Hash("from", 180.0f, "to", 0.0f, "onupdate", "UpdateCardFlipRotate", "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "delay", 0.5f));
                iTween.ScaleTo(card.gameObject, iTween.Hash("scale", Vector3.one * 0.9f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "delay", 0.5f));
                card.Invoke("SelectGameBonusReward", 1.0f);
                card.m_ResultReward.bSelected = true;

                GameObject selectObject = card.gameObject;

                // Luxury and chance-building cards with a grade above 3 get RewardEffect2 and
                // lower grades get RewardEffect1; all other reward types get RewardEffect1. Each
                // effect loads 0.6 s later.
                if (card.m_ResultReward.emType == MB_REWARD_TYPE.LUXURY_CARD || card.m_ResultReward.emType == MB_REWARD_TYPE.CHANCE_BUILDING)
                {
                    if ((int)card.m_ResultReward.infoCard.grade > 3)
                    {
                        MBGlobal.Instance().DelayFunc(0.6f, () =>
                        {
                            MBUtil.LoadPrefabOrigTransform(MBResConst.effects_common + "/RewardEffect2", selectObject, false, 1);
                        });
                    }
                    else
                    {
                        MBGlobal.Instance().DelayFunc(0.6f, () =>
                        {
                            MBUtil.LoadPrefabOrigTransform(MBResConst.effects_common + "/RewardEffect1", selectObject, false, 1);
                        });
                    }
                }
                else
                {
                    MBGlobal.Instance().DelayFunc(0.6f, () =>
                    {
                        MBUtil.LoadPrefabOrigTransform(MBResConst.effects_common + "/RewardEffect1", selectObject, false, 1);
                    });
                }

                MBSoundManager.Instance().PlayOneShotDelay("result_card_2", 0.3f);

                if (card.m_ResultReward.emType == MB_REWARD_TYPE.LUXURY_CARD || card.m_ResultReward.emType == MB_REWARD_TYPE.CHANCE_BUILDING)
                {
                    MBSoundManager.Instance().PlayOneShotDelay("gameendprize_good", 0.6f);
                }
                else
                {
                    MBSoundManager.Instance().PlayOneShotDelay("gameendprize_bad", 0.6f);
                }
            }
            else
            {
                iTween.ValueTo(card.gameObject, iTween.Hash("from", 180.0f, "to", 0.0f, "onupdate", "UpdateCardFlipRotate", "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "delay", 0.7f));
            }

            // The card just revealed is decremented too, so orders 0, 1, 2 become -1, 0, 1, and
            // the next call reveals the card that was 1.
            card.m_ResultReward.nOrder--;
            card.IsSelectEnable = false;
        }
    }

    /// <summary>
    /// Replaces all popups with the gold reward popup: it drops a gold info frame from y 1200 to 0
    /// in 0.5 s, then after RESULT_SELECT_TIME removes the popup and continues the result event
    /// queue.
    /// </summary>
    public void AddPopup_GoldReward()
    {
        MBChessMan obj_ChessMan = MBChessManManager.Instance().GetChessManByOrder(MBChessManManager.Instance().e_LocalUserOrder);
        SMBChessManEndData chessManData = obj_ChessMan.GetEndData();

        AllRemoveGamePopupUI();
        MBUtil.DestroyImmediateObject(m_objFirewarks);
        MBSoundManager.Instance().StopBGM();

        MBInGamePopupUi objPopup = AddGamePopupUi(MB_POPUP_TYPE.GOLD_REWARD, true);
        objPopup.m_listButton[0].m_GameObj.GetComponent<UIButton>().enabled = true;

        GameObject objectInfo = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_Gold", objPopup.gameObject);
        objectInfo.transform.parent = objPopup.transform;
        objectInfo.layer = objPopup.gameObject.layer;
        objectInfo.transform.localScale = Vector3.one * 0.7f;

        Vector3 pos = new Vector3(0, 1200, 0);

        objectInfo.transform.localPosition = pos;
        objectInfo.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        MBUIBinder objBinder = objectInfo.GetComponent<MBUIBinder>();
        objBinder.GetUI(1).GetComponent<UILabel>().text = MBText.reward_gold_name;
        objBinder.GetUI(2).GetComponent<UILabel>().text = MBText.reward_gold_name + " " + chessManData.GetEarnGoldStr() + " " + MBText.reward_get_text;

        pos.y = 0;
        iTween.MoveTo(objectInfo, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeOutCubic, "time", 0.5f, "delay", 0));

        MBGlobal.Instance().DelayFunc(MBConst.RESULT_SELECT_TIME, () =>
        {
            // The popup is looked up again by type, so the queue continues only if that popup is
            // still listed.
            var ui = GetGamePopupUi(objPopup.m_eType);
            if (ui != null)
            {
                ui.Remove();

                MBGamePlayManager.GameResultEventQueue();
            }
        });
    }

    /// <summary>
    /// Builds the reward-card popup: it creates one face-down card object per reward, drops each
    /// in, flips them, and for several cards swaps the outer cards, recording each card in
    /// m_listElement.
    /// </summary>
    public void AddPopup_GameReward(bool bRewardTutorial, GameResultReward[] resultReward)
    {
        AllRemoveGamePopupUI();
        MBUtil.DestroyImmediateObject(m_objFirewarks);

        m_bRewardTutorial = bRewardTutorial;

        MBSoundManager.Instance().StopBGM();
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.GAME_REWARD_RESULT, true);

        obj_Popup.m_listButton[0].m_GameObj.SetActive(false);
        obj_Popup.m_listButton[1].m_GameObj.SetActive(false);

        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, MBText.reward_card_select_text);

        string strImg;
        GameObject obj;
        GameObject obj_Image;
        MBDeckRouletteCard obj_Card;

        float gap = 0.0f;
        float move = 0.0f;

        // Only three rewards get spacing: gap -500 and move 500 give x -500, 0 and 500. Any other
        // count leaves both at 0, so every card starts at x 0.
        if (resultReward.Length == 3)
        {
            gap = -CARD_GAP_3;
            move = CARD_GAP_3;
        }

        Vector3 pos;
        float delay = 0.0f;
        MB_REWARD_TYPE type = MB_REWARD_TYPE.GOLD;
        int amount = 0;

        float delay_1 = 0.2f * resultReward.Length + 2f + delay;
        // The flip start is fixed at 1.2 s, overriding the value computed just above.
        delay_1 = 1.2f;

        for (int index = 0; index < resultReward.Length; index++)
        {
            obj = new GameObject("rewardCard_" + index);
            obj.transform.parent = obj_Popup.transform;
            obj.layer = obj_Popup.gameObject.layer;
            obj.transform.localScale = Vector3.one * 0.7f;

            pos = new Vector3(gap + (move * index), 1200.0f, 0.0f);

            obj.transform.localPosition = pos;
            // Each card starts 1200 units above the popup, rotated 180 degrees around z, with a
            // Back prefab as its back face.
            obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));

            obj_Card = obj.gameObject.AddComponent<MBDeckRouletteCard>();
            obj_Card.SetBackCard(MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "Back", obj), true);

            UIPanel Panel = obj_Card.m_ObjBackCard.GetComponent<UIPanel>();
            if (Panel != null)
            {
                Panel.depth = 520;
            }

            type = resultReward[index].emType;
            MBInfoCard card = null;

            // Luxury, chance-building and normal rewards show a card frame. Other types show a
            // gold, diamond or energy info frame, with energy used for any type other than gold or
            // diamond, and labels set only for those three.
            if (type == MB_REWARD_TYPE.LUXURY_CARD || type == MB_REWARD_TYPE.CHANCE_BUILDING || type == MB_REWARD_TYPE.NORMAL_CARD)
            {
                card = resultReward[index].infoCard;

                obj_Image = MBUtil.LoadCardPrefab<MBCardFrame2>(obj);
                card.m_blnChanceCard = Convert.ToByte(MBUtil.GetCardInfoBonusNum());

                MBCardFrame2 objFrame = obj_Image.GetComponent<MBCardFrame2>();
                objFrame.SetCard(card, 520, false, MBCardFrame2.eFrameType.Normal);
            }
            else
            {
                amount = resultReward[index].nAmount;

                if (type == MB_REWARD_TYPE.GOLD)
                {
                    strImg = MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_Gold";
                }
                else if (type == MB_REWARD_TYPE.DIAMOND)
                {
                    strImg = MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_Diamond";
                }
                else
                {
                    strImg = MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_Energy";
                }

                obj_Image = MBUtil.LoadPrefabInitTransform(strImg, obj);
                MBUIBinder objBinder = obj_Image.GetComponent<MBUIBinder>();

                if (type == MB_REWARD_TYPE.GOLD)
                {
                    objBinder.GetUI(1).GetComponent<UILabel>().text = MBText.reward_gold_name;
                    objBinder.GetUI(2).GetComponent<UILabel>().text = MBText.reward_gold_name + " " + amount.ToString() + " " + MBText.reward_get_text;
                }
                else if (type == MB_REWARD_TYPE.DIAMOND)
                {
                    objBinder.GetUI(1).GetComponent<UILabel>().text = MBText.reward_diamond_name;
                    objBinder.GetUI(2).GetComponent<UILabel>().text = MBText.reward_diamond_name + " " + amount.ToString() + " " + MBText.reward_get_text;
                }
                else if (type == MB_REWARD_TYPE.ENERGY)
                {
                    objBinder.GetUI(1).GetComponent<UILabel>().text = MBText.reward_energy_name;
                    objBinder.GetUI(2).GetComponent<UILabel>().text = MBText.reward_energy_name + " " + amount.ToString() + " " + MBText.reward_get_text;
                }
            }

            UIPanel Panel_Image = obj_Image.GetComponent<UIPanel>();
            if (Panel_Image != null)
            {
                Panel_Image.depth = 520;
            }

            MBSoundManager.Instance().PlayOneShot("result_card_1");

            // pos.y is set to 0 so each card lands at the popup's centre line.
            pos.y = 0;

            // With several cards, each drops in 0.2 s after the previous one, flips at 1.2 s, and
            // from 1.6 s the left card moves to gap + 2 * move (500) and the right card to gap
            // (-500), swapping the outer cards. The centre card stays at 0.
            if (resultReward.Length != 1)
            {
                obj_Card.SetRewardCard(obj_Image, resultReward[index], false, card, index);
                iTween.MoveTo(obj_Card.gameObject, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeOutCubic, "time", 0.5f, "delay", 0.2f * index));
                iTween.ValueTo(obj_Card.gameObject, iTween.Hash("from", 0.0f, "to", 180.0f, "onupdate", "UpdateCardFlipRotate", "easetype", iTween.EaseType.easeInOutSine, "time", 0.4f, "delay", delay_1));

                if (pos.x < 0)
                {
                    pos.x = gap + move * 2;
                    iTween.ValueTo(obj_Card.gameObject, iTween.Hash("from", 180.0f, "to", -180.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "UpdateCardRotate", "time", 0.7f, "delay", delay_1 + 0.4f));
                }
                else if (pos.x > 0)
                {
                    pos.x = gap;
                    iTween.ValueTo(obj_Card.gameObject, iTween.Hash("from", -180.0f, "to", 180.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "UpdateCardRotate", "time", 0.7f, "delay", delay_1 + 0.4f));
                }
                else
                {
                    pos.x = 0;
                    iTween.ValueTo(obj_Card.gameObject, iTween.Hash("from", -180.0f, "to", 180.0f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "UpdateCardRotate", "time", 0.7f, "delay", delay_1 + 0.4f));
                }

                iTween.MoveTo(obj_Card.gameObject, iTween.Hash("position", pos, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", 0.7f, "delay", delay_1 + 0.4f, "oncomplete", "ShowCardMoveEnd"));
            }
            else
            {
                // A single card is marked through SetRewardCard's flag and only drops in with no
                // flip or swap.
                obj_Card.SetRewardCard(obj_Image, resultReward[index], true, card, index);
                iTween.MoveTo(obj_Card.gameObject, iTween.Hash("position", pos, "islocal", true, "delay", delay, "easetype", iTween.EaseType.easeInOutSine, "time", 0.7f, "oncomplete", "ShowCardMoveEnd"));
            }

            // Cards are added after the text element already at index 0, which is why readers of
            // m_listElement skip elements without a card component.
            obj_Popup.m_listElement.Add(new MBPopupElement(obj));
        }

        if (resultReward.Length != 1)
        {
            MBSoundManager.Instance().PlayOneShotDelay("result_card_3", delay_1 + 0.4f);
        }
        else
        {
            MBSoundManager.Instance().PlayOneShotDelay("shuffle_card", 0.5f + delay);
        }
    }

    /// <summary>
    /// Resolves the chessman for eOrder and fills its result row without the "me" markers.
    /// </summary>
    public void InputResultElement(MB_CHESSMAN eOrder, GameObject objElement)
    {
        MBChessMan obj_ChessMan = MBChessManManager.Instance().GetChessManByOrder(eOrder);
        InputResultElement(obj_ChessMan, objElement);
    }

    /// <summary>
    /// Fills one result row: optional self markers, bankrupt and monopoly badges, profile picture,
    /// then each named child of the row. Children are matched by name, so renaming a prefab child
    /// silently drops its content.
    /// </summary>
    public void InputResultElement(MBChessMan curChessMan, GameObject objElement, bool isMe = false)
    {
        if (objElement == null)
        {
            return;
        }

        SMBChessManEndData chessManData = curChessMan.GetEndData();
        GameObject objChild;

        if (isMe)
        {
            // Single play adds an arrow and a line; other modes add only the line, widened to 2856
            // and placed at y -3.
            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
            {
                MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Me_arrow", objElement);
                MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Line_Me", objElement);
            }
            else
            {
                GameObject me = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Line_Me", objElement);
                me.transform.localPosition = new Vector3(0f, -3.0f);
                me.GetComponent<UISprite>().width = 2856;
            }
        }

        // The bankrupt badge sits at (-153, 26) with depth 1200, so it draws above the row.
        if (chessManData.bEndDataBankrupt)
        {
            objChild = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "bankrupt", objElement);
            objChild.transform.localPosition = new Vector3(-153f, 26f, 0f);

            UISprite spBankrupt = objChild.transform.Find("bankrupt").GetComponent<UISprite>();

            if (spBankrupt != null)
            {
                spBankrupt.depth = 1200;
            }
        }

        // A combo or carnival win adds the monopoly badge, placed at x -650 in single play and
        // -607 otherwise, with its label at depth 1500 over its sprite at 1300.
        if (chessManData.bEndDataCombo || chessManData.bEndDataCarnival)
        {
            objChild = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Monopoly", objElement);

            UILabel victoryTxt = objChild.transform.Find("Label").GetComponent<UILabel>();
            SetVictoryTxt(victoryTxt, chessManData);

            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
            {
                objChild.transform.localPosition = new Vector3(-650f, 90f);
            }
            else
            {
                objChild.transform.localPosition = new Vector3(-607f, 90f);
            }

            victoryTxt.depth = 1500;
            objChild.GetComponent<UISprite>().depth = 1300;
        }

        // A picture is requested only for URLs longer than 2 characters, at 64 by 64 with the
        // default profile as fallback.
        if (curChessMan.m_strUserPicURL != null && curChessMan.m_strUserPicURL.Length > 2)
        {
            MBImageDownload.Instance.RequestProfileFromURLOrCache(objElement.transform.Find("KakaoProfile/Profile").GetComponent<UITexture>(), 64, 64, TextureFormat.RGB565, curChessMan.m_strUserPicURL, MBImageDownload.Instance.GetDefaultProfile());
        }

        for (int n_Index = 0; n_Index < objElement.transform.childCount; n_Index++)
        {
            GameObject objSub = objElement.transform.GetChild(n_Index).gameObject;

			if ((string.Compare(objSub.name, "Edit_1") == 0))
            {
                MBNGUIUtil.SetLabelText(objSub, curChessMan.str_Name);
            }
            else if (string.Compare(objSub.name, "Bg_1") == 0)
            {
				MBNGUIUtil.SetSpriteName (objSub, MBUtil.GetResultWin4Bg_1SpriteName(curChessMan.nUserInfoIndex));
            }
            else if (string.Compare(objSub.name, "Profile_Bg") == 0)
            {
                MBWidgetUtil.SetColor(objSub, MBGlobal.GetProfileBgColor(curChessMan.CharGrade));

                objChild = objSub.transform.GetChild(0).gameObject;
                objChild.GetComponent<UISprite>().spriteName = curChessMan.CharacterData.m_strThumbFile;
            }
             else if (string.Compare(objSub.name, "Round") == 0 && MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                switch (curChessMan.e_Team)
                {
                    case MB_TEAM.TEAM_A_1:
                        objSub.GetComponent<UISprite>().color = new Color(1f, 0.37f, 0.37f);
                        break;
                    case MB_TEAM.TEAM_A_2:
                        objSub.GetComponent<UISprite>().color = new Color(0.68f, 0.25f, 0.45f);
                        break;
                    case MB_TEAM.TEAM_B_1:
                        objSub.GetComponent<UISprite>().color = new Color(0.43f, 0.51f, 1f);
                        break;
                    case MB_TEAM.TEAM_B_2:
                        objSub.GetComponent<UISprite>().color = new Color(0.06f, 0.75f, 0.92f);
                        break;
                }
            } 
			else if (string.Compare(objSub.name, "RankNum_1_win") == 0)
            {
                objSub.SetActive(curChessMan.GetMyRank() == MB_CHESSMAN.ORDER_0);
            }
			else if (string.Compare(objSub.name, "RankNum_2_win") == 0)
            {
                objSub.SetActive(curChessMan.GetMyRank() == MB_CHESSMAN.ORDER_0);
            }
            else if (string.Compare(objSub.name, "RankNum_1") == 0)
            {
                MBNGUIUtil.SetLabelText(objSub, ((int)curChessMan.GetMyRank() + 1).ToString());
                objSub.SetActive(curChessMan.GetMyRank() != MB_CHESSMAN.ORDER_0);
            }
            else if (string.Compare(objSub.name, "RankNum_2") == 0)
            {
                objSub.SetActive(curChessMan.GetMyRank() != MB_CHESSMAN.ORDER_0);
            }
            else if (objSub.name.Equals("friend_button"))
            {
                MBFriendInfo friend = MBUserInfo.Instance.listGameFriends.Find(A => { return A.strUID.Equals(curChessMan.str_uid); });
                objSub.SetActive(!MBUserInfo.Instance.strUID.Equals(curChessMan.str_uid) && friend == null && !MBUserInfo.Instance.friendRequestTimeRecord.HasRecord(curChessMan.str_uid));
                MBNGUIUtil.SetButtonCallback(objSub.GetComponent<UIButton>(), () =>
                {
                    MBUtil.AddFriendRequestOrAccept(curChessMan.str_uid, curChessMan.str_Name, MBNetworkHTTP.FRIEND_ACTION_TYPE.REQUEST, curChessMan.isAi, (success, openPopup) =>
                    {
                        if (success)
                            objSub.SetActive(false);
                    });
                });
            }


            if ((string.Compare(objSub.name, "Edit_3") == 0))
            {
                MBNGUIUtil.SetLabelText(objSub, MBUtil.GetMoneyStringTwoLayer(curChessMan.GetMoneyTotal(), false));
            }

            // Win points and gold are shown normally. When m_bBankruptExit is set and this player
            // did not go bankrupt, the Edit_4 to Edit_7 columns are hidden, Edit_8 is replaced by
            // a Game_play prefab at x 400, and only earned gold stays.
            if (!MBGamePlayManager.Instance().m_bBankruptExit || curChessMan.IsBankrupt)
            {
				if ((string.Compare(objSub.name, "Edit_5") == 0))
                {
                    MBNGUIUtil.SetLabelText(objSub, chessManData.GetWinPointStr());
                }

				if ((string.Compare(objSub.name, "Edit_9") == 0))
                {
                    MBNGUIUtil.SetLabelText(objSub, chessManData.GetEarnGoldStr());
                }
            }
            else if (MBGamePlayManager.Instance().m_bBankruptExit)
            {
				if (string.Compare (objSub.name, "Edit_4") == 0 
					|| string.Compare (objSub.name, "Edit_5") == 0 
					|| string.Compare (objSub.name, "Edit_6") == 0
					|| string.Compare (objSub.name, "Edit_7") == 0) {
					objSub.SetActive (false);
				} 
				else if (string.Compare (objSub.name, "Edit_8") == 0) 
				{
					objSub.SetActive (false);
					GameObject objGameplay = MBUtil.LoadPrefabOrigTransform (MBResConst.IN_GAME_PREFAB_PATH + "Game_play", objElement);
					objGameplay.transform.localPosition = new Vector3 (400f, 0f, 0f);
				} else if (string.Compare (objSub.name, "Edit_9") == 0) {
					MBNGUIUtil.SetLabelText (objSub, chessManData.GetEarnGoldStr ());
				}
            }
        }
    }

    /// <summary>
    /// EndData에 잇는 bool 값에 따른 승리한 타입의 텍스트를 입력한다.
    /// </summary>
    private void SetVictoryTxt(UILabel victoryTxt, SMBChessManEndData endData)
    {
        // Carnival wins take priority over combo when both flags are set.
        if (endData.bEndDataCarnival)
        {
            victoryTxt.text = MBText.result_MonopolyFestival;
        }
        else if (endData.bEndDataCombo)
        {
            victoryTxt.text = MBText.result_MonopolyCombo;
        }
        else 
        {
            victoryTxt.text = string.Empty;
        }
    }

    /// <summary>
    /// Opens the golden-key select popup, then resets FMGoldKeySelect and sets its text for the key
    /// index, turn owner and order.
    /// </summary>
    public void AddPopup_GoldkeySelect(bool _bMyTurn, int _nGoldKeyIdx, int _nOrder)
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.GOLDKEY_SELECT, true, true, false);

        if (obj_Popup == null)
        {
            return;
        }

        FMGoldKeySelect fMGoldKeySelect = obj_Popup.GetComponent<FMGoldKeySelect>();
        fMGoldKeySelect.Init();
        fMGoldKeySelect.SetNorText(_nGoldKeyIdx, _bMyTurn, _nOrder);
    }
    /// <summary>
    /// Same pattern for the lucky select popup, with an extra select-type argument.
    /// </summary>
    public void AddPopup_LuckySelect(bool _bMyTurn, int _nLucky, int _nOrder, int _nSelectType)
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.LUCKY_SELECT, true, true, false);

        if (obj_Popup == null)
        {
            return;
        }

        FMLuckySelect fMGoldKeySelect = obj_Popup.GetComponent<FMLuckySelect>();
        fMGoldKeySelect.Init();
        fMGoldKeySelect.SetNorText(_nLucky, _bMyTurn, _nOrder, _nSelectType);
    }

    /// <summary>
    /// Fills the golden-key info popup for the current key: the normal view for the player who drew
    /// it, or a waiting view with enemy text for others on key types that need a choice. bMe is
    /// also passed as _bBtnUse, so AddGamePopupUi sets the golden-key buttons to mode 0 or 2.
    /// </summary>
    public void AddPopup_GoldkeyInfo(bool bMe = true, bool bClock = true)
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.GOLDKEY_INFO, bMe, bClock, false);

        if (obj_Popup == null)
        {
            return;
        }

        MBGoldKey obj_GoldKey = MBLandManager.Instance().obj_ChessmanGoldKey.obj_GoldKey;

        Transform obj_Root = obj_Popup.transform.Find("Root/NormalPopup");
        Transform obj_Retry = obj_Popup.transform.Find("Root/Retry Waiting");
        UILabel obj_RetryLabel = obj_Popup.transform.Find("Root/Retry Waiting/popupcontent").GetComponent<UILabel>();

        // 골드키 대기 팝업 해제
        obj_Retry.gameObject.SetActive(false);
        obj_Root.gameObject.SetActive(true);

        GameObject objTitle = obj_Root.Find("Edit_1").gameObject;
        MBNGUIUtil.SetLabelText(objTitle, obj_GoldKey.str_Name);

        GameObject objContent = obj_Root.Find("Edit_2").gameObject;

        bool usingGoldKey = bMe ? true : false;

        switch (obj_GoldKey.e_Type)
        {
            case MB_GOLDKEY_TYPE.EXCHANGE:
                {
                    obj_Root.Find("Btn_1").gameObject.SetActive(usingGoldKey);

                    if (bMe)
                    {
                        obj_Root.gameObject.SetActive(true);

                        // The exchange text shown depends on the current golden-key step, which
                        // indexes l_strText.
                        byte bStep = MBLandManager.Instance().obj_ChessmanGoldKey.m_nGoldKeyStep;

                        MBNGUIUtil.SetLabelText(objContent, obj_GoldKey.l_strText[bStep]);
                    }
                    else
                    {
                        obj_Retry.gameObject.SetActive(true);
                        obj_Root.gameObject.SetActive(false);

                        obj_RetryLabel.text = MBText.ingame_popup_enemy_trade_content;
                    }

                    break;
                }
            case MB_GOLDKEY_TYPE.LAND_OPEN:
                {
                    obj_Root.Find("Btn_1").gameObject.SetActive(false);
                    MBNGUIUtil.SetLabelText(objContent, obj_GoldKey.l_strText[0]);

                    break;
                }
            case MB_GOLDKEY_TYPE.OTHERS_LAND_BUY_SALE:
                {
                    obj_Root.Find("Btn_1").gameObject.SetActive(usingGoldKey);

                    if (bMe)
                    {
                        obj_Root.gameObject.SetActive(true);
                        // The discount is shown as an absolute value, so -50 in l_Value[0]
                        // displays as 50.
                        MBNGUIUtil.SetLabelText(objContent, string.Format(obj_GoldKey.l_strText[0], Math.Abs(obj_GoldKey.l_Value[0])));
                    }
                    else
                    {
                        obj_Retry.gameObject.SetActive(true);
                        obj_Root.gameObject.SetActive(false);

                        obj_RetryLabel.text = MBText.ingame_popup_enemy_half_content;
                    }

                    break;
                }
            case MB_GOLDKEY_TYPE.INVITE_MYLAND:
                {
                    obj_Root.Find("Btn_1").gameObject.SetActive(false);
                    MBNGUIUtil.SetLabelText(objContent, obj_GoldKey.l_strText[0]);

                    break;
                }
            case MB_GOLDKEY_TYPE.KINGKONG:
                {
                    obj_Root.Find("Btn_1").gameObject.SetActive(false);

                    if (bMe)
                    {
                        obj_Root.gameObject.SetActive(true);
                        MBNGUIUtil.SetLabelText(objContent, obj_GoldKey.l_strText[0]);
                    }
                    else
                    {
                        obj_Retry.gameObject.SetActive(true);
                        obj_Root.gameObject.SetActive(false);

                        obj_RetryLabel.text = MBText.ingame_popup_enemy_tube_content;
                    }
                    break;
                }
            // Key types without a case keep the normal view with its title and no button.
            default:
                {
                    obj_Root.Find("Btn_1").gameObject.SetActive(false);
                    break;
                }
        }
    }

    /// <summary>
    /// Marks the TCP ping as disconnected and queues an error whose text ends with " (1)"; Update
    /// handles it on its next pass.
    /// </summary>
    public void AddPopup_NetworkErrorOtherExit(string strInputText)
    {
        MBNetworkTcpManager.Instance().m_blnPingDisconnected = true;
        string strText = String.Format(MBText.popup_error_network_other_exit, strInputText);
        m_listNetworkError.Insert(0, new MBNetworkError(MBText.popup_error_network_title, strText + " (1)", true));
    }

    public void AddPopup_NetworkErrorGameServerError(string strInputText)
    {
    }

    /// <summary>
    /// Fills the loan popup with the shortfall and the loan amount in element 1, the user's gold in
    /// element 0, and the gold cost on button 1.
    /// </summary>
    public void AddPopup_Loan(MBChessMan objChessMan)
    {
        MBInGamePopupUi obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.LOAN_SELECT);

        if (obj_Popup == null)
        {
            return;
        }

        double money = objChessMan.GetLackMoney();
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, string.Format(MBText.popup_loan_select_text_3, MBUtil.GetMoneyStringTwoLayer(money, false), MBUtil.GetMoneyStringTwoLayer(objChessMan.GetLoanGameMoney(), false)));
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, objChessMan.m_objUserData.m_nGold.ToString());
        MBNGUIUtil.SetLabelText(obj_Popup.m_listButton[1].m_listEditElement[0].m_GameObj, objChessMan.GetLoanUserDataGold().ToString());
    }

    /// <summary>
    /// Refreshes an open sell popup's amounts and sell button after a sale; the loan button and
    /// tutorial are not changed. It does nothing when no SELL_SELECT popup is listed.
    /// </summary>
    public void UpdatePopup_SellSelectInfo(MBChessMan objChessMan)
    {
        //판매를 클릭했을 때 현재 비용을 업데이트 한다.
        int nIndex;
        double dbSell = 0;
        MBInGamePopupUi obj_Popup = null;

        for (nIndex = 0; nIndex < this.m_listPopupUi.Count; nIndex++)
        {
            if (this.m_listPopupUi[nIndex].m_eType == MB_POPUP_TYPE.SELL_SELECT)
            {
                obj_Popup = this.m_listPopupUi[nIndex];
                break;
            }
        }

        if (obj_Popup == null)
        {
            return;
        }

        dbSell = objChessMan.GetTotalSellPrice();
        MBNGUIUtil.SetLabelText(obj_Popup.m_listButton[1].m_listEditElement[0].m_GameObj, MBUtil.GetMoneyStringTwoLayer(dbSell, false));
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, MBUtil.GetMoneyStringTwoLayer(objChessMan.GetMoneyToDeprived(), false));
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, MBUtil.GetMoneyStringTwoLayer(objChessMan.GetLackMoneyAfterCurrentLandSell(), false));

        if (objChessMan.GetLackMoneyAfterCurrentLandSell() > 0)
        {
            obj_Popup.m_listButton[1].EnableButtonColorForce(false);
            obj_Popup.m_listButton[1].ButtonFixed(true);
        }
        else
        {
            obj_Popup.m_listButton[1].EnableButtonColorForce(true);
            obj_Popup.m_listButton[1].ButtonFixed(false);
        }
    }

    /// <summary>
    /// Board taps are allowed when no listed popup is active. Otherwise they are refused while
    /// network errors are queued, and else decided by the type of the popup at index 0.
    /// </summary>
    public bool IsLandClickAvailable()
    {
        bool blnOk = true;

        for (int nIndex = 0; nIndex < this.m_listPopupUi.Count; nIndex++)
        {
            if (this.m_listPopupUi[nIndex].gameObject.activeSelf)
            {
                blnOk = false;
                break;
            }
        }

        if (blnOk)
        {
            return true;
        }

        if (m_listNetworkError.Count > 0)
        {
            return false;
        }

        // Index 0 is the most recently added or promoted popup; blocking types such as OK,
        // YES_OR_NO and results refuse, while info and selection types allow taps, and unlisted
        // types refuse.
        switch (this.m_listPopupUi[0].m_eType)
        {
            case MB_POPUP_TYPE.OK:
            case MB_POPUP_TYPE.YES_OR_NO:
            case MB_POPUP_TYPE.TRANSFER_SELECT:
            case MB_POPUP_TYPE.PRISON_SELECT:
            case MB_POPUP_TYPE.RESULT_WIN_2:
            case MB_POPUP_TYPE.RESULT_WIN_3:
            case MB_POPUP_TYPE.RESULT_WIN_4:
            case MB_POPUP_TYPE.RESULT_LOSE_2:
            case MB_POPUP_TYPE.RESULT_LOSE_3:
            case MB_POPUP_TYPE.RESULT_LOSE_4:
            case MB_POPUP_TYPE.GAME_REWARD_RESULT:
            case MB_POPUP_TYPE.RESULT_TEAM:
            case MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT:
            case MB_POPUP_TYPE.LADDER_GAME:
                return false;

            case MB_POPUP_TYPE.LAND_INFO:
            case MB_POPUP_TYPE.OLYMPIC_SELECT:
            case MB_POPUP_TYPE.START_SELECT:
            case MB_POPUP_TYPE.TRAVEL_SELECT:
            case MB_POPUP_TYPE.SELL_SELECT:
            case MB_POPUP_TYPE.SELL_SELECT_LACK:
            case MB_POPUP_TYPE.WARNING_LAST_BOOM:
            case MB_POPUP_TYPE.INFO:
            case MB_POPUP_TYPE.GOLDKEY_INFO:
            case MB_POPUP_TYPE.NETWORK_DELAY:
            case MB_POPUP_TYPE.PACKET_DELAY:
            case MB_POPUP_TYPE.USER_INFO:
            case MB_POPUP_TYPE.BUILD_SKILL:
            case MB_POPUP_TYPE.REMAIN_TURN:
            case MB_POPUP_TYPE.EVENT_LAND_INFO:
            case MB_POPUP_TYPE.BUILD_SKILL_SELECT:
            case MB_POPUP_TYPE.DICE_NUM_SELECT:
            case MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT:
            case MB_POPUP_TYPE.BLOCK:
            case MB_POPUP_TYPE.SPEED_SELECT:
            case MB_POPUP_TYPE.SPMISSION_SELECT:
            case MB_POPUP_TYPE.NATION_SKILL_SELECT:
            case MB_POPUP_TYPE.NATION_SKILL_SELECT_V2:
            case MB_POPUP_TYPE.GOLDKEY_SELECT:
            case MB_POPUP_TYPE.LUCKY_SELECT:
            case MB_POPUP_TYPE.BANK_POPUP:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Opens a test OK popup with the TCP-error sub-type. It returns early whenever an OK popup is
    /// listed, visible or not.
    /// </summary>
    public void AddPopup_NetworkErrorTest()
    {
        MBInGamePopupUi obj_Popup = GetGamePopupUi(MB_POPUP_TYPE.OK);
        if (obj_Popup != null)
        {
            return;
        }

        obj_Popup = AddGamePopupUi(MB_POPUP_TYPE.OK, true, true, false);
        if (obj_Popup == null)
        {
            return;
        }
        obj_Popup.m_eSubType = MB_POPUP_SUB_TYPE.NETWORK_TCP_ERROR;
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[0].m_GameObj, "ErrorTest..");
        MBNGUIUtil.SetLabelText(obj_Popup.m_listElement[1].m_GameObj, "ErrorTest..");
    }

    /// <summary>
    /// Per-frame entry. It handles queued network errors once, then updates balloons in the game
    /// scene.
    /// </summary>
    public void Update()
    {
        if (m_listNetworkError.Count > 0)
        {
            if (m_isSystemPopUpView == false)
            {
				// During a game restart queued errors are discarded without disconnecting.
				if (MBGlobal.Instance ().ReGameStart == true) {
					m_listNetworkError.Clear ();

					return;
				}

                Debug.LogError("MBSceneManager.Instance().GetCurrentScene() :" + MBSceneManager.Instance().GetCurrentScene());
                m_isSystemPopUpView = true;

                // The TCP manager is re-initialised, flagged as ping-disconnected and then
                // disconnected; before the game reaches READY the screen also fades in.
                MBNetworkTcpManager.Instance().Init();
                MBNetworkTcpManager.Instance().m_blnPingDisconnected = true;

                if (MBGamePlayManager.Instance().e_GameState <= MB_GAME_STATE.READY)
                {
                    MBGlobal.Instance().StartFadeIn();
                }

                MBNetworkTcpManager.Instance().Disconnect();

                m_isSystemPopUpView = false;

                // In the game scene a disconnect loading popup is shown and a reconnect starts; in
                // the waiting room the room is exited unless channel selection is open.
                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
                {
                    MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.DISCONNECT);
                    MBGamePlayManager.Instance().m_SceneGame.ReConnectGameStart();
                }
                else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
                {
                    Scene012WaitRoom objScene012WaitRoom = MBUtil.GetScene012WaitRoom();

                    if( objScene012WaitRoom.IsOpenSelectChannel() == false )
                        objScene012WaitRoom.RecvExitRoom();
                }

                // The main frame's background and waiting indicator are hidden so that the next
                // screen is not covered.
                if (MBGlobal.Instance().m_MainFrame != null)
                {
                    MBGlobal.Instance().m_MainFrame.ObjBG.gameObject.SetActive(false);
                    MBGlobal.Instance().m_MainFrame.HideWaiting();
                }
            }

            // The whole queue is cleared after one pass, so several errors queued in the same
            // frame are handled once.
            m_listNetworkError.Clear();
        }

        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
        {
            UpdateBalloon();
        }
    }

    private void PopupCB_Null(int windowID)
    {
    }

    /// <summary>
    /// Returns the title for an info kind, or an empty string for kinds without a case. PRISON_INFO
    /// uses the jail text format with the maximum stay count as its title, and PRISON_FAILED reads
    /// the current chessman's jail dice number, so a current chessman must exist.
    /// </summary>
    public static string GetPopupInfoTitle(MB_POPUP_INFO e_Info)
    {
        switch (e_Info)
        {
            case MB_POPUP_INFO.TRANSFERING_LAND:
                return MBText.popup_Transfering;
            case MB_POPUP_INFO.SHORTAGE_MONEY:
                return MBText.popup_ShortageMoneyTitle;
            case MB_POPUP_INFO.BUILDING_MAX:
                return MBText.popup_BuildingMaxTitle;
            case MB_POPUP_INFO.SHORTAGE_MONEY_TRANSFER:
                return MBText.popup_ShortageMoneyTransferTitle;
            case MB_POPUP_INFO.OLYMPIC_IMPOSSIBLE:
                return MBText.popup_OlympicImpossibleTitle;
            case MB_POPUP_INFO.START_EVENT_IMPOSSIBLE:
                return MBText.popup_StartEventImpossibleTitle;
            case MB_POPUP_INFO.LAST_BOOM_EVENT:
                return MBText.popup_LastBoomEventTitle;
            case MB_POPUP_INFO.TRAVEL_INFO:
                return MBText.popup_TravelInfoTitle;
            case MB_POPUP_INFO.PRISON_INFO:
                return string.Format(MBText.popup_PrisonInfoText, MBConst.PRISON_STAY_NUM_MAX);
            case MB_POPUP_INFO.PRISON_FAILED:
                return string.Format(MBText.popup_PrisonFailedText, MBGamePlayManager.Instance().GetCurrentChessMan().GetPrisonDiceNum());
            case MB_POPUP_INFO.PRISON_SUCCESS:
                return MBText.popup_PrisonSuccessText;
            case MB_POPUP_INFO.NO_LAND_TO_OPEN:
                return MBText.popup_NoLandToOpenTitle;
            case MB_POPUP_INFO.NO_LAND_TO_EXCHANGE:
                return MBText.popup_NoLandToExchangeTitle;
            case MB_POPUP_INFO.NO_LAND_TO_BUY:
                return MBText.popup_NoLandToBuyTitle;
            case MB_POPUP_INFO.NO_LAND_TO_SELL:
                return MBText.popup_NoLandToSellTitle;
            case MB_POPUP_INFO.PRISON_EXIT_BY_GOLDKEY:
                return MBText.popup_PrisonInfoTitle;
            case MB_POPUP_INFO.OLYMPIC_SELECTING:
                return MBText.popup_OlympicSelectTitle;
            case MB_POPUP_INFO.START_SELECTING:
                return MBText.popup_StartEventSelecting;
            case MB_POPUP_INFO.TRAVEL_SELECTING:
                return MBText.popup_TravelSelecting;
            case MB_POPUP_INFO.PRISON_SELECTING:
                return MBText.popup_PrisonSelecting;
            case MB_POPUP_INFO.PRISON_EXIT_GOLDKEY_IMPOSSIBLE:
                return MBText.popup_PrisonExitGoldkeyImpossibleTitle;
            case MB_POPUP_INFO.TRANSFER_SELECTING:
                return MBText.popup_TransferSelecting;
            case MB_POPUP_INFO.BUILDING_SELECTING:
                return MBText.popup_BuildingSelecting;
            case MB_POPUP_INFO.SELL_LAND_SELECTING:
                return MBText.popup_SellSelecting;
            case MB_POPUP_INFO.LAND_SELECTING:
                return MBText.popup_LandSelecting;
            case MB_POPUP_INFO.NO_CARD:
                return MBText.popup_NoCardTitle;
            case MB_POPUP_INFO.THROW_SELECTING:
                return MBText.popup_goldkey_throw_selecting;
            case MB_POPUP_INFO.THROW_TARGETING:
                return MBText.throw_building;
            case MB_POPUP_INFO.REPEAT_DOUBLE:
                return MBText.repeat_double_title;
            case MB_POPUP_INFO.CARD_REFILL_NOGOLD:
                return MBText.popup_card_refill_title;
            case MB_POPUP_INFO.CARD_REFILL:
                return MBText.popup_card_refilling;
            case MB_POPUP_INFO.KINGKONG_IMPOSSIBLE:
                return MBText.popup_KingKongImpossibleText;
            //파산 오픈하며 추가
            case MB_POPUP_INFO.BANKRUPT:
                return MBText.popup_property_lack_title;
            //세금납부 안내창
            case MB_POPUP_INFO.TAXPAMENT:
                return MBText.popup_tex_pay_text;
            //세금환급 안내창
            case MB_POPUP_INFO.TAXREFUND:
                return MBText.popup_tex_bonus_title;
            //잔액부족
            case MB_POPUP_INFO.CASH_LACK_MINE:
            case MB_POPUP_INFO.CASH_LACK_YOURS:
                return MBText.popup_no_money;
            // 은행갔을때
            case MB_POPUP_INFO.BANK_ENTER:
                return MBText.popup_bank_title;
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns the body text for an info kind, or an empty string for kinds without a case. Some
    /// entries are formatted with constants or live values.
    /// </summary>
    public static string GetPopupInfoText(MB_POPUP_INFO e_Info)
    {
        switch (e_Info)
        {
            case MB_POPUP_INFO.TRANSFERING_LAND:
                return MBText.popup_Transfering;
            case MB_POPUP_INFO.SHORTAGE_MONEY:
                return MBText.popup_ShortageMoneyText;
            case MB_POPUP_INFO.BUILDING_MAX:
                return string.Format(MBText.popup_BuildingMaxText, MBConst.LAND_BUILDING_NUMBER_MAX);
            case MB_POPUP_INFO.SHORTAGE_MONEY_TRANSFER:
                return MBText.popup_ShortageMoneyTransferText;
            case MB_POPUP_INFO.OLYMPIC_IMPOSSIBLE:
                return MBText.popup_OlympicImpossibleText;
            case MB_POPUP_INFO.START_EVENT_IMPOSSIBLE:
                return MBText.popup_StartEventImpossibleText;
            case MB_POPUP_INFO.LAST_BOOM_EVENT:
                return MBText.popup_LastBoomEventText;
            case MB_POPUP_INFO.TRAVEL_INFO:
                return MBText.popup_TravelInfoText;
            case MB_POPUP_INFO.PRISON_INFO:
                return string.Format(MBText.popup_PrisonInfoText, MBConst.PRISON_STAY_NUM_MAX);
            case MB_POPUP_INFO.PRISON_FAILED:
                // A jail dice number of 0 selects the alternate failure text; otherwise the number
                // is formatted in, for example "2".
                if (MBGamePlayManager.Instance().GetCurrentChessMan().GetPrisonDiceNum() == 0)
                {
                    return string.Format(MBText.popup_PrisonFailedText2);
                }
                else
                {
                    return string.Format(MBText.popup_PrisonFailedText, MBGamePlayManager.Instance().GetCurrentChessMan().GetPrisonDiceNum());
                }
            case MB_POPUP_INFO.PRISON_SUCCESS:
                return MBText.popup_PrisonSuccessText;
            case MB_POPUP_INFO.NO_LAND_TO_OPEN:
                return MBText.popup_NoLandToOpenText;
            case MB_POPUP_INFO.NO_LAND_TO_EXCHANGE:
                return MBText.popup_NoLandToExchangeText;
            case MB_POPUP_INFO.NO_LAND_TO_BUY:
                return MBText.popup_NoLandToBuyText;
            case MB_POPUP_INFO.NO_LAND_TO_SELL:
                return MBText.popup_NoLandToSellText;
            case MB_POPUP_INFO.PRISON_EXIT_BY_GOLDKEY:
                return MBText.popup_ExitPrisonByGoldKeyText;
            case MB_POPUP_INFO.OLYMPIC_SELECTING:
                return MBText.popup_OlympicSelectText;
            case MB_POPUP_INFO.START_SELECTING:
                return MBText.popup_StartEventSelecting;
            case MB_POPUP_INFO.TRAVEL_SELECTING:
                return MBText.popup_TravelSelecting;
            case MB_POPUP_INFO.PRISON_SELECTING:
                return MBText.popup_PrisonSelecting;
            case MB_POPUP_INFO.PRISON_EXIT_GOLDKEY_IMPOSSIBLE:
                return MBText.popup_PrisonExitGoldkeyImpossibleText;
            case MB_POPUP_INFO.TRANSFER_SELECTING:
                return MBText.popup_TransferSelecting;
            case MB_POPUP_INFO.BUILDING_SELECTING:
                return MBText.popup_BuildingSelecting;
            case MB_POPUP_INFO.SELL_LAND_SELECTING:
                return MBText.popup_SellSelecting;
            case MB_POPUP_INFO.LAND_SELECTING:
                return MBText.popup_LandSelecting;
            case MB_POPUP_INFO.NO_CARD:
                return MBText.popup_NoCardText;
            case MB_POPUP_INFO.THROW_SELECTING:
                return MBText.popup_goldkey_throw_selecting;
            case MB_POPUP_INFO.THROW_TARGETING:
                return MBText.popup_goldkey_throw_selectResult;
            case MB_POPUP_INFO.REPEAT_DOUBLE:
                return MBText.repeat_double_msg;
            case MB_POPUP_INFO.CARD_REFILL_NOGOLD:
                return MBText.popup_card_refill_nogold;
            //파산 오픈하며 추가
            case MB_POPUP_INFO.BANKRUPT:
                return MBText.popup_property_lack_text;
            //세금 납부 안내창
            case MB_POPUP_INFO.TAXPAMENT:
                return MBText.popup_tex_pay_text;
            //세금환급 안내창
            case MB_POPUP_INFO.TAXREFUND:
                return MBText.popup_tex_bonus_text;
            //잔액 부족
            case MB_POPUP_INFO.CASH_LACK_MINE:
            case MB_POPUP_INFO.CASH_LACK_YOURS:
                return MBText.popup_no_money;
            // 은행
            case MB_POPUP_INFO.BANK_ENTER:
                // The bank text formats the shared instance's salary bonus as money.
                return string.Format(MBText.popup_bank_text, MBUtil.GetMoneyStringTwoLayer(Instance().m_dSalaryBonus, false));
            default:
                return "";
        }
    }
}

/// <summary>
/// Retry kinds, with NULL first so a default-initialised value is NULL.
/// </summary>
public enum MB_POPUP_RETRY
{
    NULL,
    OLYMPIC,
    START_EVENT,
    PRISON,
    TRAVEL,
    ARRIVAL,
    KINGKONG,
    KINGKONG_EXIT,
    CARD_REFILL,
    CARD_REFILL_NOGOLD,
    BUY_LAND,
    ANGEL
}
