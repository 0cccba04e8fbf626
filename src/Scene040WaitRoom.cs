/*
 * Runs the pre-match waiting room for both play types, rank and normal, and reads which one
 * applies from FMMatchingInfo. Start resets widgets, may launch a tutorial and calls
 * NetChannelData; once design data arrives over HTTP, Init calls SettingUi, whose fixed sequence
 * of steps fills the shared state (WaitPlayType, m_eUserType, m_nSlotCnt, m_myWaitUi and the slot
 * list m_listRankWaitUi) that later steps and button handlers read. The start button works as a
 * small state machine: CheckStartBtnSetting, MatchingViewOnOff or OnclickedStart choose
 * eStartBtnType, and only SetStartBtn draws it. Starting a game goes through the start-item popup
 * into GameStart, which either sends a TCP packet on the open connection or runs ReceiveServerInfo
 * to poll for a room server, connect, and let a connect-check coroutine send the room request.
 * Season-point gains are animated by iTween callbacks that share two sets of base, destination and
 * maximum fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SampleClassLibrary;

/// <summary>
/// Scene state for the waiting room. Start and OnClickedBackKey override MBSceneUIState members.
/// Many handlers below read m_myWaitUi or the slot list without building them, so they expect
/// SettingUi to have run at least once.
/// </summary>
public class Scene040WaitRoom : MBSceneUIState
{
    /// <summary>
    /// Anchored containers for the screen edges and centre. m_widgetCENTER is the parent for the
    /// guide, tutorial, game-setting, invite, rating and start-item popups this class loads, and
    /// OnclickedAnchor calls ResetAnchors on these widgets.
    /// </summary>
    [HeaderAttribute("[Anchor]")]
    public UIWidget m_widgetLT;
    public UIWidget m_widgetTOP;
    public UIWidget m_widgetRT;

    public UIWidget m_widgetRight;

    public UIWidget m_widgetRB;
    public UIWidget m_widgetBottom;
    public UIWidget m_widgetLB;

    public UIWidget m_widgetLEFT;

    public UIWidget m_widgetCENTER;

    [HeaderAttribute("[WaitRoomUi]")]
    public List<FMWaitCharacterUi> m_listRankWaitUi;
    [HideInInspector]
    public FMWaitCharacterUi m_myWaitUi;
    /// <summary>
    /// Instance of the game-setting prefab. LoadMatchUi creates it lazily the first time, and later
    /// calls toggle it. MatchingViewOnOff and ClosePopup hide it, and OffMacthSettingUi does too.
    /// </summary>
    GameObject m_objMatchUi;
    [HideInInspector]
    public string m_strInviteUid;

    /// <summary>
    /// Set by OnClickedBackKey before any of its early returns, so OnDisable can tell that the
    /// scene is being left through the back key and call MoveContentsScene(false).
    /// </summary>
    bool m_bUseBackKey = false;

    /// <summary>
    /// Each value selects which of the three start-button objects SetStartBtn shows and which
    /// sprite it puts on it. Cancel shows only the cancel object.
    /// </summary>
    public enum FM_StartBtnState
    {
        StartEnable,
        StartDisable,
        ReadyEnable,
        RaadyDiable,
        Cancel,
    };

    public enum FM_Friend_Type
    {
        kNone,
        kMe,
        kFriend,
        kKakaoFriend,
        kNoFriend,
        kSendRequest,
    };

    public class FriendUserInfo
    {
        public FM_Friend_Type m_eType;
        public MBChessMan m_chessman;
    }

    /// <summary>
    /// Current start-button state. It defaults to ReadyEnable until CheckStartBtnSetting first
    /// computes it. MatchingViewOnOff and the tutorial branch of OnclickedStart also overwrite it,
    /// and every writer follows up with SetStartBtn.
    /// </summary>
    FM_StartBtnState eStartBtnType = FM_StartBtnState.ReadyEnable;

    /// <summary>
    /// Slot the invite popup targets. LoadInvitePopup stores 1 in rank play and the tapped wait
    /// position in normal play, then passes it to PushInviteFriendFromWaitRoomPopup_New.
    /// </summary>
    public int InviteSlot
    {
        get { return nInviteSlot; }
        set { nInviteSlot = value; }
    }

    int nInviteSlot;

    /// <summary>
    /// CoInviteCheckConnect clears this flag after it runs the pending rank invite action.
    /// </summary>
    public bool IsInviting
    {
        get { return m_bInviting; }
        set { m_bInviting = value; }
    }

    bool m_bInviting;

    /// <summary>
    /// Cached invite popup. ViewInvitePopup pushes a new one only while this is null, and
    /// ClosePopup calls CloseStart on it when present.
    /// </summary>
    private MBSelectInviteFriendPopup invitePopup;

    public enum FM_WAIT_PLAY_TYPE
    {
        Null,
        Normal,
        Rank,
    };

    /// <summary>
    /// Starts as Null until SettingUi copies FMMatchingInfo.m_eMatchType into it. Code that runs
    /// before SettingUi, such as Start and NextTutorial, reads FMMatchingInfo directly.
    /// </summary>
    public FM_WAIT_PLAY_TYPE m_eWaitPlayType = FM_WAIT_PLAY_TYPE.Null;
    public FM_WAIT_PLAY_TYPE WaitPlayType
    {
        get { return m_eWaitPlayType; }
        set { m_eWaitPlayType = value; }
    }

    public enum FM_WAIT_USER_TYPE
    {
        Null = 0,
        Guest = 1,
        Owner = 2,
    };

    public enum FM_WAIT_ROOM_TYPE
    {
        TYPE_NULL = -1,
        Single = 1,
        Team = 2,
    };

    /// <summary>
    /// SettingUi first copies this from FMMatchingInfo, and SetGamePlaySetting reads that value.
    /// LoadWaitUI then overwrites it. In rank play each listed user's type is assigned in turn, so
    /// later empty slots get the last listed user's type. In normal play only the local user's room
    /// entry sets it.
    /// </summary>
    private FM_WAIT_USER_TYPE m_eUserType;
    private FM_WAIT_ROOM_TYPE m_eRoomType;
    /// <summary>
    /// Number of visible slots. SetWaitSlot recomputes it as 1 by default, 2 in rank play when
    /// exactly two users are listed, or the network player number in normal play while connected
    /// with room entries. SetScoreUpEffect can also set it to 2. CheckStartBtnSetting and
    /// MatchingViewOnOff branch on whether it equals 2.
    /// </summary>
    int m_nSlotCnt = 2;

    List<Coroutine> m_listCoTimer;
    List<bool> m_bcoTimerArr;
    int m_nMode;
    List<int> m_listMoneyCheck;
    /// <summary>
    /// Component on m_objMatchUi. Its null state is what LoadMatchUi uses to decide between
    /// instantiating the prefab and toggling the existing one.
    /// </summary>
    FMMatchSelectManager m_matchselect;

    public enum FM_WAIT_PLAY_MODE
    {
        PlayerCnt,
        PlayMode,
        PlayMoney,
    };

    /// <summary>
    /// Sizes and places the two setting-button sprites for the screen's aspect ratio. At 2:1 or
    /// wider the width scales with aspect/2. For example, 2160x1080 gives aspect 2.0, dom2 1.0 and
    /// width 180, while anything narrower uses a fixed 150. The positions written afterwards are
    /// the same in both cases. SettingUi calls this 0.1 s late through DelayFunc.
    /// </summary>
    private void SetAspectratio()
    {
        float aspect = (float)Screen.width / (float)Screen.height;

        if (aspect >= 2.0f)
        {
            float dom2 = aspect / 2.0f;

            m_sprsettingBtn.width = (int)(180 * dom2);
            m_sprsettingOffBtn.width = (int)(180 * dom2);
        }
        else
        {
            m_sprsettingOffBtn.width = 150;
            m_sprsettingBtn.width = 150;
        }

        m_objBtnSetting.transform.localPosition = new Vector3(-324, 0, 0);
        m_objOffBtnSetting.transform.localPosition = new Vector3(-324, 0, 0);

        m_sprsettingBtn.transform.localPosition = new Vector3(530, 5, 0);
        m_sprsettingOffBtn.transform.localPosition = new Vector3(530, 5, 0);
    }

    [HideInInspector]
    private bool m_bReadyItemShow;
    public bool IsReadyItemShow
    {
        get { return m_bReadyItemShow; }
        set { m_bReadyItemShow = value; }
    }

    /// <summary>
    /// Shown by OnclickedInviteFriend when the user tries to invite while matching is in progress.
    /// It uses the auto-closing popup variant.
    /// </summary>
    public void WarringPopup()
    {
        MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.waiting_room_match_cannot);
    }

    public void OnclickedPopupRatingOn()
    {
        // Kept so that ClosePopup can close the rating popup later.
        m_popupRating = MBUIStateManager.Instance.PushPopupRating(m_widgetCENTER.transform);
    }

    public void OnclickedPopupMoneyShop()
    {
        StartCoroutine(CoOpenMoneyShop());
    }

    /// <summary>
    /// Blocks touch on the main frame, waits for the user-info HTTP request to finish so the money
    /// shown is current, refreshes it, and only then opens the money shop. The shop popup is stored
    /// on MBTopInfomation as its refill popup.
    /// </summary>
    IEnumerator CoOpenMoneyShop()
    {
        if (MBGlobal.Instance().m_MainFrame != null)
        {
            MBGlobal.Instance().m_MainFrame.EnableTouch(false);
        }

        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo());
        MBTopInfomation.Instance.RefreshMoney();

        MBTopInfomation.Instance.RefillPopup = MBUIStateManager.Instance.PushPopupMoneyShop();
    }

    /// <summary>
    /// True when Start opened the refill flow because money was below GAME_PLAY_MIN_MONEY, or when
    /// it was set through IsRefillPopup. SettingSeasonGradeEffect skips the season-pass guide popup
    /// while it is set, so the two popups do not stack.
    /// </summary>
    bool m_bRefillPopup;
    public bool IsRefillPopup
    {
        set
        {
            m_bRefillPopup = value;
        }
    }

    /// <summary>
    /// Shows the reward badge with the remaining count only when RemainReward is above zero. The
    /// grade sprite is only shown in rank play. At the beginner tutorial's Ready step it uses a
    /// fixed beginner sprite. Otherwise it uses the icon of the first tier in the current tier
    /// group.
    /// </summary>
    private void SettingSeasonGrade()
    {
        int nRewardPassCnt = MBUserInfo.Instance.SeasonPass.RemainReward;
        if (nRewardPassCnt > 0)
        {
            if (m_objSeasonRewardIcon != null)
                m_objSeasonRewardIcon.SetActive(true);
            if (m_labelSeasonRewardCnt != null)
                m_labelSeasonRewardCnt.text = MBUserInfo.Instance.SeasonPass.RemainReward.ToString();
        }
        else
        {
            if (m_objSeasonRewardIcon != null)
                m_objSeasonRewardIcon.SetActive(false);
        }

        if (FMMatchingInfo.Instance().m_eMatchType == FM_WAIT_PLAY_TYPE.Rank)
        {
            if(m_sprSeasonGrade != null)
            {
                m_sprSeasonGrade.gameObject.SetActive(true);
                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
                    m_sprSeasonGrade.spriteName = "grade_01_beginner_s";
                else
                    m_sprSeasonGrade.spriteName = MBUserInfo.Instance.SeasonPass.GetCurrentTierGroup()[0].GetGradeIconName();
            }
        }
    }

    /// <summary>
    /// Puts the screen into a neutral state before data arrives. It hides both backgrounds, the
    /// mission panel, every slot, the matching view, the touch background, all three start buttons
    /// and the guest setting panel. It also creates the money dictionary if needed and empties it.
    /// Later setup then turns on only what the current mode needs.
    /// </summary>
    public void StartSetting()
    {
        if (m_objBgFriendly != null)
            m_objBgFriendly.SetActive(false);
        if (m_objBgRank != null)
            m_objBgRank.SetActive(false);

        if (m_objmission != null)
            m_objmission.gameObject.SetActive(false);

        if (m_dicUserMoney == null)
        {
            m_dicUserMoney = new Dictionary<MB_CHESSMAN, double>();
        }
        m_dicUserMoney.Clear();

        for (int cnt = 0; cnt < m_listRankWaitUi.Count; cnt++)
        {
            if (m_listRankWaitUi[cnt] != null && m_listRankWaitUi[cnt].gameObject != null)
            {
                m_listRankWaitUi[cnt].gameObject.SetActive(false);
            }
        }

        if (m_objMatchingView != null)
            m_objMatchingView.gameObject.SetActive(false);

        if (m_objTouchBackground != null)
            m_objTouchBackground.gameObject.SetActive(false);

        if (m_objStartBtnOn != null)
            m_objStartBtnOn.SetActive(false);

        if (m_objStartBtnOff != null)
            m_objStartBtnOff.SetActive(false);

        if (m_objStartBtnCancel != null)
            m_objStartBtnCancel.SetActive(false);


        if (m_objGuestInfiSetting != null)
            m_objGuestInfiSetting.gameObject.SetActive(false);
    }


    /// <summary>
    /// Applies a signed change to the remaining reward count. For example, a count of 2 with
    /// _nValue -2 gives 0, which hides the badge and leaves the label untouched. The label is only
    /// rewritten while the badge is active. Both the badge and the label must be assigned.
    /// </summary>
    public void RefreshPassRewardCount(int _nValue)
    {
        MBUserInfo.Instance.SeasonPass.RemainReward += _nValue;
        m_objSeasonRewardIcon.SetActive(MBUserInfo.Instance.SeasonPass.RemainReward > 0);

        if (m_objSeasonRewardIcon.activeSelf)
            m_labelSeasonRewardCnt.text = MBUserInfo.Instance.SeasonPass.RemainReward.ToString();
    }

    /// <summary>
    /// Routes a chat balloon to the first slot whose uid matches the balloon's uid. If no slot
    /// matches, the balloon is dropped.
    /// </summary>
    public void SetChatting(FMChatBalloon emoBalloon)
    {
        for (int i = 0; i < m_listRankWaitUi.Count; i++)
        {
            if (m_listRankWaitUi[i].m_strUid == emoBalloon.StrUid)
            {
                m_listRankWaitUi[i].SetObjChatting(emoBalloon);
                break;
            }
        }
    }


    /// <summary>
    /// Returns the first slot, in list order and whether active or not, whose wait position differs
    /// from the local user's. It does this only in rank play. It returns null in normal play or
    /// before m_myWaitUi is assigned.
    /// </summary>
    public FMWaitCharacterUi GetOtherCharUi()
    {
        if (m_myWaitUi == null)
            return null;

        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            for (int i = 0; i < m_listRankWaitUi.Count; i++)
            {
                if (m_myWaitUi.m_waitPos != m_listRankWaitUi[i].m_waitPos)
                    return m_listRankWaitUi[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The lookups below scan the slot list in order and return the first match. The miss values
    /// differ: null for slot objects, -1 for a position and string.Empty for a uid.
    /// </summary>
    public GameObject GetChatObjParent(int _waitPos)
    {
        for (int i = 0; i < m_listRankWaitUi.Count; i++)
        {
            if (m_listRankWaitUi[i].m_waitPos == _waitPos)
                return m_listRankWaitUi[i].gameObject;
        }

        return null;
    }

    public FMWaitCharacterUi GetWaitCharUiByWaitPos(int _waitpos)
    {
        for (int i = 0; i < m_listRankWaitUi.Count; i++)
        {
            if (m_listRankWaitUi[i].m_waitPos == _waitpos)
                return m_listRankWaitUi[i];
        }

        return null;
    }

    public int GetWaitposByUid(string _uid)
    {
        int nWaitpos = -1;
        for (int i = 0; i < m_listRankWaitUi.Count; i++)
        {
            if (m_listRankWaitUi[i].m_strUid == _uid)
            {
                nWaitpos = m_listRankWaitUi[i].m_waitPos;
                break;
            }
        }
        return nWaitpos;
    }

    public string GetChatObjUid(int _waitPos)
    {
        for (int i = 0; i < m_listRankWaitUi.Count; i++)
        {
            if (m_listRankWaitUi[i].m_waitPos == _waitPos)
                return m_listRankWaitUi[i].m_strUid;
        }

        return string.Empty;
    }

    int nChangeFromWaitPos = -1;
    int nChangeToWaitPos = -1;
    /// <summary>
    /// Asks the server over TCP to move the local user to the given wait position. The second
    /// argument is always 0 here.
    /// </summary>
    public void StartChangePos(int _nWaitPos)
    {
        MBNetworkTCP.SendChangeTeam(_nWaitPos, 0);
    }

    /// <summary>
    /// Forwards received profile data to the first non-null slot whose uid matches. Other slots are
    /// left alone.
    /// </summary>
    public void RecvUserInfoWaitRoom(Popup_UserInfo.UserInfo userInfo)
    {
        for (int i = 0; i < m_listRankWaitUi.Count; i++)
        {
            if (m_listRankWaitUi[i] != null && m_listRankWaitUi[i].m_strUid == userInfo.strUID)
            {
                m_listRankWaitUi[i].RecvUserInfoWaitRoom(userInfo);
                break;
            }
        }
    }

    /// <summary>
    /// Closes the function-button panel on the first slot that has it open, and stops there. At
    /// most one panel is closed per call.
    /// </summary>
    public void AllDestoryfucnBtn()
    {
        if (m_listRankWaitUi != null && m_listRankWaitUi.Count > 0)
        {
            for (int i = 0; i < m_listRankWaitUi.Count; i++)
            {
                if (m_listRankWaitUi[i].FuctionBtnOnOff)
                {
                    m_listRankWaitUi[i].DestroyfucnBtn();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Background tap handler with two modes chosen by bChangeMode. Normally it closes the first
    /// open function-button panel. In change mode it hides every slot's change marker and resets
    /// both change positions to -1.
    /// </summary>
    public void OnclickedBackroundTouch()
    {
        if (bChangeMode == false)
        {
            if (m_listRankWaitUi != null && m_listRankWaitUi.Count > 0)
            {
                for (int i = 0; i < m_listRankWaitUi.Count; i++)
                {
                    if (m_listRankWaitUi[i].FuctionBtnOnOff)
                    {
                        m_listRankWaitUi[i].DestroyfucnBtn();
                        break;
                    }
                }
            }
        }
        else
        {
            if (m_listRankWaitUi != null && m_listRankWaitUi.Count > 0)
            {
                for (int i = 0; i < m_listRankWaitUi.Count; i++)
                {
                    if (m_listRankWaitUi[i].m_objChange != null)
                        m_listRankWaitUi[i].m_objChange.gameObject.SetActive(false);
                }
            }

            nChangeFromWaitPos = -1;
            nChangeToWaitPos = -1;
        }

    }

    public void SetAlphaBackGround(float _alpha)
    {
        if (m_objTouchBackground != null)
            m_objTouchBackground.alpha = _alpha;
    }

    public void SetVisibleBackGround(bool bVisible)
    {
        if (m_objTouchBackground != null)
            m_objTouchBackground.gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// Picks the default normal-play money channel, but only while offline and while MoneyIdx is
    /// still -1. Any open INF channel sets the no-limit flag. Each open non-INF channel overwrites
    /// MoneyIdx, so the last one wins. For example, channels [open, open, open INF] give MoneyIdx 1
    /// and no-limit true. LoadInfiMoney runs whenever the method is offline.
    /// </summary>
    public void SetMatchNormalInfoData()
    {
        var listChannel = FMMatchingInfo.Instance().GetChannelListByMode((int)MBGamePlayManager.MODE_PLAY.NORMAL_MODE);
        if (!MBNetworkTcpManager.Instance().IsConnected())
        {
            if (FMGamePlayInfoFriendly.Instance().MoneyIdx == -1)
            {
                for (int i = 0; i < listChannel.Count; i++)
                {
                    bool bOpen = false;
                    if (listChannel[i].m_nEnterChannel == 1)
                        bOpen = true;

                    if (bOpen && listChannel[i].m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
                    {
                        FMGamePlayInfoFriendly.Instance().IsNolimitMoney = true;
                    }

                    if (bOpen && listChannel[i].m_eMoneyType != FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
                    {
                        FMGamePlayInfoFriendly.Instance().MoneyIdx = i;
                    }
                }
            }


            FMGamePlayInfoFriendly.Instance().LoadInfiMoney();
        }
    }

    /// <summary>
    /// Rebuilds the rank money-channel list while offline from the per-channel flags returned by
    /// LoadFileMoneyLev. That array is indexed by channel position, so it needs an entry for every
    /// channel.
    /// </summary>
    public void SetMatchRankInfoData()
    {
        var listChannel = FMMatchingInfo.Instance().GetChannelListByMode((int)MBGamePlayManager.MODE_PLAY.NORMAL_MODE);
        if (!MBNetworkTcpManager.Instance().IsConnected())
        {
            FMGamePlayInfoRank.Instance().IsNolimitMoney = false;
            bool[] bMonerList = FMGamePlayInfoRank.Instance().LoadFileMoneyLev();
            FMGamePlayInfoRank.Instance().ClearMoneyList();
            for (int i = 0; i < listChannel.Count; i++)
            {
                bool bOpen = false;
                if (listChannel[i].m_nEnterChannel == 1)
                    bOpen = true;

                // A flagged, open INF channel replaces everything gathered so far and ends the
                // scan. For example, flagged open channels [non-INF, INF] first add 0 and then
                // reset the list to [1].
                if (bOpen && listChannel[i].m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF && bMonerList[i])
                {
                    FMGamePlayInfoRank.Instance().ClearMoneyList();
                    FMGamePlayInfoRank.Instance().AddMoneyList(i);
                    break;
                }

                if (bOpen && listChannel[i].m_eMoneyType != FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF && bMonerList[i])
                {
                    FMGamePlayInfoRank.Instance().AddMoneyList(i);
                }
            }

            // If no channel qualified, channel 0 is used so the list is never left empty.
            if (FMGamePlayInfoRank.Instance().GetMoneyChannelIdList().Count == 0)
            {
                FMGamePlayInfoRank.Instance().AddMoneyList(0);
            }

            FMGamePlayInfoRank.Instance().LoadInfiMoney();
        }
    }

    /// <summary>
    /// Shows the game-setting panel with edit rights only for the owner. At this point in
    /// SettingUi, m_eUserType still holds the value copied from FMMatchingInfo. Rank play also runs
    /// the channel event check.
    /// </summary>
    public void SetGamePlaySetting()
    {
        bool bHaveAuthority = m_eUserType == FM_WAIT_USER_TYPE.Owner ? true : false;
        if (m_gameSetting != null)
        {
            m_gameSetting.gameObject.SetActive(true);
            m_gameSetting.SetData(bHaveAuthority);

            if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
            {
                m_gameSetting.SetChannelEventCheck();
            }
        }
    }

    /// <summary>
    /// Completion callback of the tier-crossing tween. It swaps in the second field set (the new
    /// tier), empties the slider, plays the score effect, and starts a one-second tween from 0 to 1
    /// that drives UpdateProgress again. It registers no completion callback, so the chain ends
    /// here.
    /// </summary>
    private void CompleteProgress()
    {
        nBase = nBase2;
        nDestination = nDestination2;
        nMaxValue = nMaxValue2;

        if (m_sliderScore != null)
        {
            m_sliderScore.value = 0.0f;
        }

        if(m_scoreEffectAni != null)
            m_scoreEffectAni.Play("WaitRoom_ScoreEffect_ani");

        iTween.ValueTo(
           gameObject,
           iTween.Hash(
               "from", 0,
               "to", 1,
               "easetype", iTween.EaseType.linear,
               "onupdate", "UpdateProgress",
               "time", 1
               ));
    }

    /// <summary>
    /// Applies the grade icon that SetScoreProgressBarEffect stored in m_strChangeGrade. That
    /// string is only filled when a tier change was detected.
    /// </summary>
    public void ChangeSeasonGradeIcon()
    {
        Debug.Log1("ChangeSeasonGradeIcon");
        if (m_sprSeasonGrade != null)
        {
            Debug.Log1("ChangeSeasonGradeIcon2");
            m_sprSeasonGrade.spriteName = m_strChangeGrade;
        }
    }
    /// <summary>
    /// Tween update callback that maps the tween value onto the active field set. For example, base
    /// 30, destination 80, max 100 and value 0.5 give nDis 50 and nCurrent 25, so the label shows
    /// 55/100 and the slider 0.55. The int cast truncates, so the label moves in whole points.
    /// </summary>
    private void UpdateProgress(float _fValue)
    {
        int nDis = nDestination - nBase;
        int nCurrent = (int)(nDis * _fValue);

        if (m_labelSeasonPass != null)
        {
            m_labelSeasonPass.text = string.Format("{0}/{1}", (nCurrent + nBase), nMaxValue);
        }

        if (m_sliderScore != null)
        {
            m_sliderScore.value = (float)(nCurrent + nBase) / (float)nMaxValue;
        }
    }

    /// <summary>
    /// Field set read by UpdateProgress during the current tween.
    /// </summary>
    int nBase;
    int nDestination;
    int nMaxValue;

    /// <summary>
    /// Values for the new tier, held back until CompleteProgress copies them into the first set.
    /// </summary>
    int nBase2;
    int nDestination2;
    int nMaxValue2;

    string m_strChangeGrade;

    public UISlider m_sliderScore;

    public Animator m_scoreEffectAni;

    /// <summary>
    /// Animates the score bar from the last known season points to the current points. It does
    /// nothing when the two are equal. When the tier changes, the first tween fills the old tier
    /// and its completion callback, CompleteProgress, plays the new tier. Otherwise a single tween
    /// moves within the tier. The gauge sound plays in both cases.
    /// </summary>
    public void SetScoreProgressBarEffect()
    {
        SeasonPassInfo season = MBUserInfo.Instance.SeasonPass;
        int curTotalScore = season.UserTotalPoint;
        int lastTotalScore = MBUserInfo.Instance.nLastSeasonPoint;

        if (curTotalScore == lastTotalScore)
            return;

        SeasonTierInfo curTierInfo = MBUserInfo.Instance.SeasonPass.GetTierBaseInfoByPoint(curTotalScore);
        SeasonTierInfo curTierInfo2 = MBUserInfo.Instance.SeasonPass.GetTierMaxInfoByPoint(curTotalScore);


        SeasonTierInfo lasttierInfo = MBUserInfo.Instance.SeasonPass.GetTierBaseInfoByPoint(lastTotalScore);
        SeasonTierInfo lasttierInfo2 = MBUserInfo.Instance.SeasonPass.GetTierMaxInfoByPoint(lastTotalScore);

        if (curTierInfo.TierID != lasttierInfo.TierID)
        {
            bool bTierBase = MBUserInfo.Instance.SeasonPass.IsTierBasebyPoint(lastTotalScore);
            // With a tier-base score the old tier is animated on absolute points: from the last
            // score to the old tier's max score. Otherwise it is animated on offsets from the old
            // tier's base.
            if (bTierBase)
            {
                int _nbase = lastTotalScore;
                int _ndestination = lasttierInfo2.Score;
                nBase = _nbase;
                nDestination = _ndestination;
                nMaxValue = _ndestination;

                int nCurBasePoint = curTotalScore - curTierInfo.Score;
                int nCurMaxPoint = curTierInfo2.Score - curTierInfo.Score;

                nBase2 = 0;
                nDestination2 = nCurBasePoint;
                nMaxValue2 = nCurMaxPoint;
                m_strChangeGrade = curTierInfo.GetGradeIconName();

            }
            else
            {
                // Offset example: last 120 in a tier based at 100 with max 200, and current 230 in
                // a tier based at 200 with max 300. The first tween goes 20 to 100 of 100, and the
                // second goes 0 to 30 of 100.
                int _nbase = lastTotalScore - lasttierInfo.Score;
                int _ndestination = lasttierInfo2.Score - lasttierInfo.Score;
                nBase = _nbase;
                nDestination = _ndestination;
                nMaxValue = _ndestination;

                int nCurBasePoint = curTotalScore - curTierInfo.Score;
                int nCurMaxPoint = curTierInfo2.Score - curTierInfo.Score;

                nBase2 = 0;
                nDestination2 = nCurBasePoint;
                nMaxValue2 = nCurMaxPoint;
                m_strChangeGrade = curTierInfo.GetGradeIconName();
            }

            iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 0,
                "to", 1,
                "easetype", iTween.EaseType.linear,
                "onupdate", "UpdateProgress",
                "oncomplete", "CompleteProgress",
                "time", 0.7f
                ));
        }
        else
        {
            int _nbase = 0;
            int _ndestination = 0;
            int _nMaxValue = 0;
            // Within one tier, the tier-base check is made on the current score, and the bar runs
            // either on absolute points up to the tier max or on offsets from each score's own
            // tier base.
            bool bTierBase = MBUserInfo.Instance.SeasonPass.IsTierBasebyPoint(curTotalScore);
            if (bTierBase)
            {
                _nbase = lastTotalScore;
                _ndestination = curTotalScore;
                _nMaxValue = curTierInfo2.Score;
            }
            else
            {
                _nbase = lastTotalScore - lasttierInfo.Score;
                _ndestination = curTotalScore - curTierInfo.Score;
                _nMaxValue = curTierInfo2.Score - curTierInfo.Score;
            }
            
            nBase = _nbase;
            nDestination = _ndestination;
            nMaxValue = _nMaxValue;
            iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 0,
                "to", 1,
                "easetype", iTween.EaseType.linear,
                "onupdate", "UpdateProgress",
                "time", 0.7f
                ));
        }
        MBSoundManager.Instance().PlayOneEffect("score_gauge");
    }


    /// <summary>
    /// Draws the bar statically, without animation. It finds the tier group the current score sits
    /// in and the score that ends it, then shows the offset as label and slider value, and
    /// refreshes the rating label.
    /// </summary>
    public void SetSeasonPoint()
    {
        SeasonPassInfo season = MBUserInfo.Instance.SeasonPass;
        int curTotalScore = season.UserTotalPoint;
        SeasonTierInfo curTierInfo2;

        curTierInfo2 = new SeasonTierInfo();

        // curTotalScore > curTierInfo[0.score] 인 tierGroup중 가장 큰 tierGroup idx를 택하면 tier를 찾기 쉬움

        List<SeasonTierInfo> curTierInfo = new List<SeasonTierInfo>();
        Dictionary<int, List<SeasonTierInfo>> tierGroups = season.SeasonTierGroupDic;
        int count = 0;
        // Every group whose first score is at or below the current score replaces curTierInfo, so
        // the last matching group in enumeration order wins. That order is expected to be
        // ascending by score.
        foreach (var tierGroup in tierGroups)
        {
            if (tierGroup.Value[0].Score <= curTotalScore)
            {
                curTierInfo.Clear();
                curTierInfo.AddRange(tierGroup.Value);
                // count only grows on matching groups, so this branch is taken only when every
                // group has matched. The end point is then that group's last tier. Otherwise it is
                // the first tier of the next existing key.
                if (count == tierGroups.Count - 1)
                {
                    curTierInfo2 = tierGroup.Value[tierGroup.Value.Count - 1];
                }
                else
                {
                    var next_key = tierGroup.Key + 1;
                    while (!tierGroups.ContainsKey(next_key))
                        next_key++;

                    curTierInfo2 = tierGroups[next_key][0];
                }
                count++;
            }
        }

        // Below the first group, group 0 is used with a freshly constructed SeasonTierInfo in
        // front as the base, and the end point is group 1's first tier. The same blank base is
        // inserted when group 0 itself matched.
        if (curTierInfo.Count == 0)
        {
            curTierInfo.AddRange(tierGroups[0]);
            curTierInfo.Insert(0, new SeasonTierInfo());
            curTierInfo2 = tierGroups[1][0];
        }
        else if (curTierInfo.Count > 0)
        {
            if (curTierInfo[0].GroupIndex == 0)
                curTierInfo.Insert(0, new SeasonTierInfo());
        }

        // Example: a group based at 100, the next group starting at 250 and 175 points give 75/150
        // and a slider value of 0.5.
        int nCurBasePoint = curTotalScore - curTierInfo[0].Score;
        int nCurMaxPoint = curTierInfo2.Score - curTierInfo[0].Score;

        if (m_sliderScore != null)
            m_sliderScore.value = (float)nCurBasePoint / (float)nCurMaxPoint;

        if (m_labelSeasonPass != null)
            m_labelSeasonPass.text = string.Format("{0}/{1}", nCurBasePoint, nCurMaxPoint);

        if(m_labelRating != null)
            m_labelRating.text = MBUserInfo.Instance.ratingmatchingpt.ToString();
    }

    /// <summary>
    /// Schedules one flying score icon. Its target is the sum (not the average) of the
    /// localPositions of all score anchor objects, lowered by 44. Copy i spawns after 0.025*i + 0.1
    /// s, so copy 0 spawns at 0.1 s and copy 29 at 0.825 s. Each copy starts ±20 to ±70 units from
    /// the template on each axis.
    /// </summary>
    private void CopyEffect(GameObject objScoreEffect, int i, int nMaxCnt)
    {
        Vector3 vObjPos = Vector3.zero;

        if (m_listObjScorePos != null)
        {
            for (int j = 0; j < m_listObjScorePos.Count; j++)
            {
                vObjPos += m_listObjScorePos[j].transform.localPosition;
            }
        }

        vObjPos.y -= 44.0f;

        float fMakeTime = (0.025f * i) + 0.1f;
        MBGlobal.Instance().DelayFunc(fMakeTime, () =>
        {
            // Range(0, 2) on ints returns 0 or 1, which picks the sign. The float range 2 to 7,
            // scaled by 10, gives the distance.
            int nPX = UnityEngine.Random.Range(0, 2);
            float fXValue = UnityEngine.Random.Range(2.0f, 7.0f);
            int nXDow = (nPX == 0) ? -1 : 1;
            fXValue *= 10.0f * nXDow;

            int nPY = UnityEngine.Random.Range(0, 2);
            int nYDow = (nPY == 0) ? -1 : 1;
            float fYValue = UnityEngine.Random.Range(2.0f, 7.0f);
            fYValue *= 10.0f * nYDow;

            GameObject objEffect = MBUtil.CopyObj(objScoreEffect, transform);
            if (objEffect != null)
            {
                objEffect.gameObject.SetActive(true);
                MBUtil.SetLayerIncludeChild(objEffect, (int)MB_LAYER.UI_WAITROOM_SCOREEFFECT);

                Vector3 objParent = objScoreEffect.transform.localPosition;
                Vector3 vDestination = new Vector3(objParent.x + fXValue, objParent.y + fYValue, 0);

                objEffect.transform.localPosition = vDestination;

                var scripts = objEffect.GetComponent<FMScoreEffect>();

                scripts.SetPos(vDestination);
                scripts.SetDestination(vObjPos);

                scripts.DelayStart(i, fMakeTime);
            }
        });

        // Each call schedules the template's destruction after 0.05*nMaxCnt + 0.3 s. That is 1.8 s
        // for 30 copies, later than the last spawn, so no copy is made from a destroyed template.
        MBGlobal.Instance().DelayFunc((0.05f * nMaxCnt) + 0.1f + 0.2f, () =>
        {
            if (objScoreEffect != null)
            {
                GameObject.Destroy(objScoreEffect);
            }
        });
    }

    [HeaderAttribute("[ScoreEffect]")]
    public List<GameObject> m_listObjScorePos;
    /// <summary>
    /// Plays the score-gain effect on the local user's slot. It spawns up to 30 icon copies (for
    /// example, a gain of 45 spawns 30, and a gain of 0 or less spawns none), shows the old tier
    /// and score at once, and after one second calls SetScoreProgressBarEffect to animate to the
    /// new total. It also floats a "+gain" text.
    /// </summary>
    private void SetScoreUpEffect()
    {
        Vector3 vObjPos = Vector3.zero;
        if (m_myWaitUi != null)
        {
            vObjPos = m_myWaitUi.transform.localPosition;
        }

        GameObject objIcon = MBUtil.LoadPrefabOrigTransform(MBResConst.BUNDLE_PREFAB_PATH + "ScoreEffect_icon", gameObject, true, 1);

        SeasonPassInfo season = MBUserInfo.Instance.SeasonPass;
        int curTotalScore = season.UserTotalPoint;
        int lastTotalScore = MBUserInfo.Instance.nLastSeasonPoint;
        int nUP = curTotalScore - lastTotalScore;

        // The template stays inactive. It only serves as the source for CopyEffect's copies.
        if (objIcon != null)
        {
            objIcon.SetActive(false);
            objIcon.transform.localPosition = vObjPos;

            MBUtil.SetLayerIncludeChild(objIcon, (int)MB_LAYER.UI_WAITROOM_SCOREEFFECT);

            int nMaxCnt = nUP;
            if (nMaxCnt > 30)
                nMaxCnt = 30;

            for (int i = 0; i < nMaxCnt; i++)
            {
                CopyEffect(objIcon, i, nMaxCnt);
            }
        }

        if (m_labelRating != null)
            m_labelRating.text = MBUserInfo.Instance.ratingmatchingpt.ToString();

        SeasonTierInfo lastTierInfo = MBUserInfo.Instance.SeasonPass.GetTierBaseInfoByPoint(lastTotalScore);
        SeasonTierInfo lastTierInfo2 = MBUserInfo.Instance.SeasonPass.GetTierMaxInfoByPoint(lastTotalScore);
        int nLastBasePoint = 0;
        int nLastMaxPoint = 0;
        bool bTierBase = MBUserInfo.Instance.SeasonPass.IsTierBasebyPoint(lastTotalScore);
        if (bTierBase)
        {
            nLastBasePoint = lastTotalScore;
            nLastMaxPoint = lastTierInfo2.Score;
        }
        else
        {
            nLastBasePoint = lastTotalScore - lastTierInfo.Score;
            nLastMaxPoint = lastTierInfo2.Score - lastTierInfo.Score;
        }

        if (m_sprSeasonGrade != null)
            m_sprSeasonGrade.spriteName = lastTierInfo.GetGradeIconName();

        if (m_labelSeasonPass != null)
            m_labelSeasonPass.text = string.Format("{0}/{1}", nLastBasePoint, nLastMaxPoint);

        if (m_sliderScore != null)
            m_sliderScore.value = (float)nLastBasePoint / (float)nLastMaxPoint;

        MBGlobal.Instance().DelayFunc(1.0f, () =>
        {
            SetScoreProgressBarEffect();
        });

        GameObject objText = MBUtil.LoadPrefabOrigTransform(MBResConst.BUNDLE_PREFAB_PATH + "ScoreEffect_text", gameObject, true, 1);
        MBUtil.SetLayerIncludeChild(objText, (int)MB_LAYER.UI_WAITROOM_SCOREEFFECT);
        if (objText != null)
        {
            objText.transform.localPosition = vObjPos;
            FMScoreText scripts = objText.GetComponent<FMScoreText>();

            if (scripts != null)
            {
                string strText = string.Format("+{0}", nUP);
                scripts.SetText(strText);
            }

            List<FMMatchingInfo.FMMatchUserInfo> listUsers = FMMatchingInfo.Instance().GetListUserInfo();

            // Despite its name, the flag is true when the user list is null or empty. The slot
            // count is raised to 2 only for exactly two listed users.
            bool bNotEmpty = false;
            if (listUsers == null)
                bNotEmpty = true;
            else if (listUsers.Count == 0)
                bNotEmpty = true;

            if (!bNotEmpty && listUsers != null && listUsers.Count == 2)
            {
                m_nSlotCnt = 2;
            }
        }
    }

    /// <summary>
    /// Chooses between the animated and the static season display. The animation runs only when the
    /// change flag is set and the points really differ. Otherwise the last-point snapshot is reset
    /// to 0. Both paths clear the flag, so the animation plays once per change.
    /// </summary>
    private void SettingSeasonGradeEffect()
    {
        SeasonPassInfo season = MBUserInfo.Instance.SeasonPass;
        int curTotalScore = season.UserTotalPoint;
        int lastTotalScore = MBUserInfo.Instance.nLastSeasonPoint;

        bool bUpScore = false;
        if (MBUserInfo.Instance.bChangeSeasonPoint && curTotalScore != lastTotalScore)
        {
            bUpScore = true;
            MBUserInfo.Instance.bChangeSeasonPoint = false;
        }
        else
        {
            MBUserInfo.Instance.nLastSeasonPoint = 0;
            MBUserInfo.Instance.bChangeSeasonPoint = false;
        }

        // When animating, the grade-up popup is delayed 3 s so it follows the score animation. In
        // the static path the coroutine still waits 0.3 s.
        if (bUpScore)
        {
            MBGlobal.Instance().DelayFunc(3.0f, () =>
            {
                StartCoroutine(CoOpenGradeUpPopup());
            });

            SetScoreUpEffect();
        }
        else
        {
            StartCoroutine(CoOpenGradeUpPopup());
            SetSeasonPoint();
        }

        // The season-pass guide appears unless a tutorial or the refill flow is active. It needs
        // either the newbie flag set to 1, or a saved month different from the current month while
        // the user has no pass ticket. A saved 0, the default, never equals a month 1 to 12.
        if (!m_bEventTutorial && !m_bRefillPopup)
        {
            int nNewbieCheck = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID("NewbieSeasonPassGuideView"), 0);
            int nLastGuideViewMonth = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID("LastSeasonPassGuideViewMonth"), 0);
            
            if ((nLastGuideViewMonth != DateTime.Now.Month && !MBUserInfo.Instance.SeasonPass.HasPassTicket) || nNewbieCheck == 1)
            {
                MBUIStateManager.Instance.PushSeasonPassGuidePopup(transform);
            }
        }

        // Cleared here, so the tutorial suppression only affects the first SettingUi after Start.
        m_bEventTutorial = false;
    }

    /// <summary>
    /// Switches the rank-only widgets (season info, season pass, missions, rank background) on or
    /// off for the play type and loads that mode's money-channel data. In rank play the mission
    /// panel is initialised after the channel list is rebuilt.
    /// </summary>
    public void FileSetting()
    {
        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            if (m_objSeasonInfoBtn != null)
                m_objSeasonInfoBtn.SetActive(true);
            if (m_objSeasonPass != null)
                m_objSeasonPass.SetActive(true);
            if (m_objmission != null)
                m_objmission.gameObject.SetActive(true);

            SetMatchRankInfoData();

            if (m_objmission != null)
                m_objmission.Init();
            if (m_objBgRank != null)
                m_objBgRank.SetActive(true);
        }
        else
        {
            if (m_objSeasonInfoBtn != null)
                m_objSeasonInfoBtn.SetActive(false);
            if (m_objSeasonPass != null)
                m_objSeasonPass.SetActive(false);
            if (m_objmission != null)
                m_objmission.gameObject.SetActive(false);

            SetMatchNormalInfoData();

            if (m_objBgFriendly != null)
                m_objBgFriendly.SetActive(true);
        }
    }

    [HeaderAttribute("[GameMode]")]
    public FMSettingInfo m_gameSetting;

    public UIButton OriginModeGuideButton;
    public UIButton SpeedModeGuideButton;

    [HeaderAttribute("[Mission]")]
    public FMWaitRoomMission m_objmission;

    [HeaderAttribute("[Bg]")]
    public GameObject m_objBgFriendly;
    public GameObject m_objBgRank;

    [HeaderAttribute("[Matching]")]
    public FMWaitRoomMatching m_objMatchingView;
    public UISprite m_objTouchBackground;
    public GameObject m_objSeasonPass;
    public GameObject m_objSeasonInfoBtn;
    public UILabel m_labelSeasonPass;

    public UILabel m_labelRating;

    [HeaderAttribute("[StartBtn]")]
    public GameObject m_objStartBtnOn;
    public UISprite m_sprStartBtnOn;
    public GameObject m_objStartBtnOff;
    public UISprite m_sprStartBtnOff;
    public GameObject m_objStartBtnCancel;
    public GameObject m_objTutoStartBtn;

    [HeaderAttribute("[Chatting]")]
    public FMChat m_chatting;
    public GameObject m_objChat;
    public UISprite m_sprChat;
    public BoxCollider m_boxChat;

    [HideInInspector]
    public bool m_bStartItemBuying;
    public GameObject m_objInviteFriend;
    public GameObject m_objTeamBtn;
    public GameObject m_objFriendInfo;

    public FMMatchToolTipManager m_objToolTip;


    public FMGuestInfiSetting m_objGuestInfiSetting;

    public GameObject m_objSeasonRewardIcon;
    public UILabel m_labelSeasonRewardCnt;
    public UISprite m_sprSeasonGrade;

    [HeaderAttribute("[Aspectratio]")]
    public UISprite m_sprLeftBg;
    public UISprite m_sprRightBg;
    public UISprite m_sprScoreGage;
    public UISprite m_sprScoreGageBg;
    public UISprite m_sprScoreBg;
    public UISprite m_sprsettingBtn;
    public UISprite m_sprsettingOffBtn;
    public GameObject m_objBtnSetting;
    public GameObject m_objOffBtnSetting;

    /// <summary>
    /// False until the first ChattingSet call. That call performs the full chat Set, and later
    /// calls only update the wait position and team.
    /// </summary>
    bool bChatSet;

    /// <summary>
    /// Keeps the chat widget in line with the local slot. The position update is checked before the
    /// first-time setup, so the first call does only the setup and not both. Afterwards every slot
    /// re-checks its emoticon position.
    /// </summary>
    private void ChattingSet()
    {
        if (bChatSet && m_myWaitUi != null)
        {
            Debug.Log1(" m_myWaitUi.m_eTeam  : " + m_myWaitUi.m_eTeam);

            MB_TEAM myTeam = m_myWaitUi.m_eTeam;
            m_chatting.SetWaitPos(m_myWaitUi.m_waitPos, myTeam);
        }

        if (m_chatting != null && bChatSet == false)
        {
            bChatSet = true;

            int nWaitPos = 0;
            int nCharIdx = 0;
            if (m_myWaitUi != null)
            {
                nWaitPos = m_myWaitUi.m_waitPos;
                nCharIdx = m_myWaitUi.m_charIdx;
                MB_TEAM myTeam = m_myWaitUi.m_eTeam;
                m_chatting.Set(nCharIdx, nWaitPos, myTeam);
            }
        }

        if (m_chatting != null)
        {
            bChangeEmoTicon = true;

            for (int i = 0; i < m_listRankWaitUi.Count; i++)
            {
                m_listRankWaitUi[i].CheckPosEmoticon();
            }
        }
    }

    [HideInInspector]
    public bool bChangeEmoTicon;

    private void CloseGuestAddBtn()
    {
        if (m_myWaitUi.WaitUserType == FM_WAIT_USER_TYPE.Guest)
        {
            for (int i = 0; i < m_listRankWaitUi.Count; i++)
            {
                if (m_myWaitUi.m_waitPos != m_listRankWaitUi[i].m_waitPos)
                {
                    m_listRankWaitUi[i].SetAddBtn(false);
                }
            }
        }
    }

    /// <summary>
    /// Inviting is refused while matching is in progress. Otherwise the invite flow starts for slot
    /// 0.
    /// </summary>
    public void OnclickedInviteFriend()
    {
        if (IsMatchStarting)
        {
            WarringPopup();
        }
        else
        {
            LoadInvitePopup(0);
        }
    }

    [HideInInspector]
    public Popup_UserInfo m_userInfoPopup;

    /// <summary>
    /// Turns an invite rejection code into popup text. Codes 3, 4 and 8 have fixed texts. The other
    /// known codes and unknown codes use the recommend flag to pick between a recommend and a
    /// normal wording. Code 7 without recommend falls back to the same text as an unknown code.
    /// </summary>
    public void CancelInviteFriendFromListner(string uid, int rejectType, bool recommend = false)
    {
        string message = string.Empty;

        switch (rejectType)
        {
            case 0:
            case 1:
                if (recommend)
                {
                    message = MBText.waitroom_invite_reject;
                }
                else
                {
                    message = MBText.waitroom_invite_normal_reject;
                }
                break;
            case 2:
                if (recommend)
                {
                    message = MBText.waitroom_invite_error_ingame;
                }
                else
                {
                    message = MBText.waitroom_invite_error_normal_ingame;
                }
                break;
            case 3:
                message = MBText.waitroom_invite_off_tuto;
                break;
            case 4:
                message = MBText.waitroom_invite_off_profile;
                break;
            case 5:
                if (recommend)
                {
                    message = MBText.waitroom_invite_reject;
                }
                else
                {
                    message = MBText.waitroom_invite_normal_reject;
                }
                break;
            case 6:
                if (recommend)
                {
                    message = MBText.waitroom_invite_reject;
                }
                else
                {
                    message = MBText.waitroom_invite_normal_reject;
                }
                break;
            case 7:
                if (recommend)
                {
                    message = MBText.waitroom_invite_reject;
                }
                else
                {
                    message = MBText.waitroom_invite_normal_9999;
                }
                break;
            case 8:
                message = MBText.waitroom_invite_error_competition_matching;
                break;
            default:
                if (recommend)
                {
                    message = MBText.waitroom_invite_reject;
                }
                else
                {
                    message = MBText.waitroom_invite_normal_9999;
                }
                break;
        }

        MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, message, 2, 34, false, true);
    }


    public void PlayToolTip(FMMatchToolTipManager.FMToolTip _eType, string _strNick)
    {
        m_objToolTip.MakeToolTip(m_objToolTip.gameObject, _eType, _strNick);
    }

    /// <summary>
    /// Activates the tooltip layer and consumes the room-info-changed flag. Only the owner then
    /// gets the game-money tooltip, and the flag is cleared for every user type.
    /// </summary>
    private void SetToolTip()
    {
        m_objToolTip.gameObject.SetActive(true);
        if (FMMatchingInfo.Instance().IsChangeRoomInfo)
        {
            FMMatchingInfo.Instance().IsChangeRoomInfo = false;
            if (m_myWaitUi.WaitUserType == FM_WAIT_USER_TYPE.Owner)
            {
                PlayToolTip(FMMatchToolTipManager.FMToolTip.GameMoney, string.Empty);
            }
        }
    }

    /// <summary>
    /// Owners never see the guest setting panel, so it is hidden for them.
    /// </summary>
    private void SetRefreshBtn()
    {
        if (m_myWaitUi.WaitUserType == FM_WAIT_USER_TYPE.Owner)
        {
            m_objGuestInfiSetting.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes whatever popups are open before the room is rebuilt. If the store's system popup is
    /// open, it is closed and the method returns early, leaving the match UI, pass popup and rating
    /// popup as they were.
    /// </summary>
    private void ClosePopup()
    {
        Debug.Log1("m_chatting.m_objBackGround : " + m_chatting.m_objBackGround);

        if (invitePopup != null)
        {
            invitePopup.CloseStart();
        }

        if (MBTopInfomation.Instance.m_userInfo != null && MBTopInfomation.Instance.m_userInfo.gameObject.activeInHierarchy)
        {
            MBTopInfomation.Instance.m_userInfo.CloseStart();
        }

        if (m_userInfoPopup != null && m_userInfoPopup.IsOpen())
        {
            m_userInfoPopup.CloseStart();
        }

        var shoppopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
        if (null != shoppopup && shoppopup.gameObject.activeInHierarchy)
        {
            shoppopup.OnClickedBackKey();
        }

        if (Scene400Store1.m_systemPopup != null && Scene400Store1.m_systemPopup.gameObject.activeInHierarchy)
        {
            Scene400Store1.m_systemPopup.CloseStart();
            return;
        }

        if (m_objMatchUi != null && m_objMatchUi.activeInHierarchy)
        {
            m_objMatchUi.SetActive(false);
        }

        if (m_passPop != null)
        {
            m_passPop.CloseStart();
        }

        if(m_popupRating != null)
        {
            m_popupRating.CloseStart();
        }
    }

    [HideInInspector]
    public bool IsReadyStateChange;

    /// <summary>
    /// Rebuilds the whole room view. Play type and user type are read first because most steps
    /// branch on them. SetWaitSlot must precede LoadWaitUI, which skips inactive slots. LoadWaitUI
    /// must precede the start-button, chat, invite, tooltip and refresh steps, which read
    /// m_myWaitUi.
    /// </summary>
    public void SettingUi(bool bInvite = false)
    {
        WaitPlayType = FMMatchingInfo.Instance().m_eMatchType;
        m_eUserType = FMMatchingInfo.Instance().m_eWaitUserType;

        MBGlobal.Instance().DelayFunc(0.1f, () =>
        {
            SetAspectratio();
        });

        if (m_objFriendInfo != null)
            m_objFriendInfo.SetActive(false);

        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Normal && m_objFriendInfo != null)
            m_objFriendInfo.SetActive(true);

        if (!IsReadyStateChange)
            ClosePopup();

        SettingSeasonGrade();
        FileSetting();
        SetGamePlaySetting();
        SetWaitSlot();
        LoadWaitUI(bInvite);
        CheckStartBtnSetting();
        ChattingSet();
        SetChattingIcon();
        SetInviteBtn();
        SetToolTip();
        SetRefreshBtn();

        // If a rebuild happens while matching is flagged, the matching view is switched off, which
        // also resets IsMatchStarting and the start button.
        if (IsMatchStarting)
            MatchingViewOnOff(false);

        IsReadyStateChange = false;

        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
            SettingSeasonGradeEffect();

        Debug.Log1("m_myWaitUi.transform.localPosition" + m_myWaitUi.transform.localPosition);
    }

    /// <summary>
    /// Fetches server design data before building the room, so channel and tier data are present.
    /// On failure the only way out is a popup whose OK button returns to the main menu.
    /// </summary>
    public void NetChannelData(bool bInvite = false)
    {
        StartCoroutine(MBNetworkHTTP.Instance().RequestFuncServerDesignDataV2(new NetResponse((result) =>
        {
            if (result.isSuccess())
            {
                Init(bInvite);
            }
            else
            {
                MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "정보를 받을수 없습니다 다시 시도해주세요!!");
                popup.m_onBtn0 = () =>
                {
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
                };
            }
        })));
    }

    /// <summary>
    /// Restores the top bar's back button and then builds the room.
    /// </summary>
    private void Init(bool bInvite = false)
    {
        if (MBTopInfomation.Instance != null)
            MBTopInfomation.Instance.SetBackButton();

        SettingUi(bInvite);
    }

    [HideInInspector]
    public bool bChangeMode;

    /// <summary>
    /// Beginner guide instance. ChangeLayerTuto uses it and OnclickedStart destroys it.
    /// </summary>
    GameObject objEventGuide;
    /// <summary>
    /// Set by Start while a beginner or rank tutorial runs. It suppresses the season-pass guide
    /// once and is cleared in SettingSeasonGradeEffect.
    /// </summary>
    bool m_bEventTutorial;
    GameObject m_objTutorial;
    FMTutorialGuide m_tutoguide;
    FMMenuTutorial m_beginTuto;
    /// <summary>
    /// Handle of UpdateTimer, kept so OnclickedStart can stop it.
    /// </summary>
    Coroutine m_coTutoUpdate;

    /// <summary>
    /// Only acts when the guide exists. With true it turns on the tutorial start button and
    /// re-parents m_objStartBtnOn together with the guide object. With false it uses m_widgetRight
    /// instead and hides the tutorial start button.
    /// </summary>
    public void ChangeLayerTuto(bool bChange)
    {
        if (objEventGuide != null)
        {
            if (bChange)
            {
                if (m_objTutoStartBtn != null)
                    m_objTutoStartBtn.SetActive(true);

                MBUtil.ChangeParent(objEventGuide, m_objStartBtnOn, true);
            }
            else
            {
                if(m_widgetRight != null)
                {
                    if (m_objTutoStartBtn != null)
                        m_objTutoStartBtn.SetActive(false);

                    MBUtil.ChangeParent(m_widgetRight.gameObject, m_objStartBtnOn, true);
                }
            }
        }
    }

    /// <summary>
    /// Loads the beginner guide under the centre widget, puts it on the popup layer, and points its
    /// balloon at the start button with a close time of 0.
    /// </summary>
    private void BeginnerGuide()
    {
        objEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "FMMenuTutoGuide_190611", m_widgetCENTER.gameObject);

        MBUtil.SetLayerIncludeChild(objEventGuide, (int)MB_LAYER.UI_POPUP);

        m_beginTuto = objEventGuide.GetComponent<FMMenuTutorial>();
        float fAutoCloseTime = 0f;

        m_beginTuto.SetAutoNextStep(FM_MENU_TUTOBALLOON.Scene040_1, EventTutoBalloonType.RightDown, m_objStartBtnOn, new Vector3(200.0f, 180.0f), MBText.tutorial_force_season_start_btn, true, true, 0.0f, UIBasicSprite.Flip.Horizontally, fAutoCloseTime, false, null, new Vector3(-9, -179, 0));
    }

    /// <summary>
    /// The chat icon stays visible, but chat is enabled (icon on, collider on) only in a
    /// four-player rank room with exactly two listed users, or in normal play with more than one
    /// connected player. Offline normal play counts as one player.
    /// </summary>
    private void SetChattingIcon()
    {
        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            int type = 1;

            List<FMMatchingInfo.FMMatchUserInfo> listUsers = FMMatchingInfo.Instance().GetListUserInfo();
            bool bNotEmpty = false;
            if (listUsers == null)
                bNotEmpty = true;
            else if (listUsers.Count == 0)
                bNotEmpty = true;
            if (!bNotEmpty && listUsers != null && listUsers.Count == 2)
            {
                type = 2;
            }

            int _nRoomIdx = FMGamePlayInfoRank.Instance().PlayIdx;
            int nPlayerCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(_nRoomIdx);

            if (type == 1 && nPlayerCnt == 4)
            {
                m_sprChat.spriteName = "icon_chatting_off";
                m_boxChat.enabled = false;
                m_objChat.SetActive(true);
            }
            else if (type == 2 && nPlayerCnt == 4)
            {
                m_objChat.SetActive(true);
                m_sprChat.spriteName = "icon_chatting";
                m_boxChat.enabled = true;
            }
            else
            {
                m_objChat.SetActive(true);
                m_sprChat.spriteName = "icon_chatting_off";
                m_boxChat.enabled = false;
            }
        }
        else
        {
            int _nRoomIdx = FMGamePlayInfoFriendly.Instance().PlayerIdx;

            int nPlayerCnt = 1;
            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                nPlayerCnt = MBGamePlayManager.Instance().m_nNetworkPlayerNumber;
            }

            if (nPlayerCnt == 1)
            {
                m_objChat.SetActive(true);

                m_sprChat.spriteName = "icon_chatting_off";
                m_boxChat.enabled = false;
            }
            else
            {
                m_objChat.SetActive(true);

                m_sprChat.spriteName = "icon_chatting";
                m_boxChat.enabled = true;
            }
        }
    }

    /// <summary>
    /// Only the owner may see the invite button. In rank play it is hidden for a four-player room
    /// that already lists two users. In normal play it is hidden at four players or once the owner
    /// is ready. Guests never see it.
    /// </summary>
    private void SetInviteBtn()
    {
        if (m_objInviteFriend != null && m_myWaitUi != null)
        {
            if (m_myWaitUi.WaitUserType == FM_WAIT_USER_TYPE.Owner)
            {
                if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
                {
                    int type = 1;

                    List<FMMatchingInfo.FMMatchUserInfo> listUsers = FMMatchingInfo.Instance().GetListUserInfo();
                    bool bNotEmpty = false;
                    if (listUsers == null)
                        bNotEmpty = true;
                    else if (listUsers.Count == 0)
                        bNotEmpty = true;

                    if (!bNotEmpty && listUsers != null && listUsers.Count == 2)
                    {
                        type = 2;
                    }

                    int _nRoomIdx = FMGamePlayInfoRank.Instance().PlayIdx;
                    int nPlayerCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(_nRoomIdx);

                    if (type == 2 && nPlayerCnt == 4)
                    {
                        m_objInviteFriend.SetActive(false);
                    }
                    else
                    {
                        m_objInviteFriend.SetActive(true);
                    }
                }
                else
                {
                    int _nRoomIdx = FMGamePlayInfoFriendly.Instance().PlayerIdx;

                    int nPlayerCnt = 1;
                    if (MBNetworkTcpManager.Instance().IsConnected())
                    {
                        nPlayerCnt = MBGamePlayManager.Instance().m_nNetworkPlayerNumber;
                    }

                    if (nPlayerCnt == 4)
                    {
                        if (m_objInviteFriend != null)
                            m_objInviteFriend.SetActive(false);
                    }
                    else
                    {
                        if (m_objInviteFriend != null)
                            m_objInviteFriend.SetActive(true);
                    }

                    if (m_myWaitUi != null && m_myWaitUi.IsReady())
                        m_objInviteFriend.SetActive(false);
                }
            }
            else
            {
                m_objInviteFriend.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides all three button objects first, so only the one matching eStartBtnType is shown
    /// afterwards.
    /// </summary>
    private void SetStartBtn()
    {
        if (m_objStartBtnOn != null)
            m_objStartBtnOn.SetActive(false);
        if (m_objStartBtnOff != null)
            m_objStartBtnOff.SetActive(false);
        if (m_objStartBtnCancel != null)
            m_objStartBtnCancel.SetActive(false);

        switch (eStartBtnType)
        {
            case FM_StartBtnState.StartEnable:
                if (m_objStartBtnOn != null)
                    m_objStartBtnOn.SetActive(true);

                if (m_sprStartBtnOn != null)
                {
                    m_sprStartBtnOn.gameObject.SetActive(true);
                    m_sprStartBtnOn.spriteName = "txt_start";
                }

                break;
            case FM_StartBtnState.StartDisable:
                if (m_objStartBtnOff != null)
                    m_objStartBtnOff.SetActive(true);
                if (m_sprStartBtnOff != null)
                {
                    m_sprStartBtnOff.gameObject.SetActive(true);
                    m_sprStartBtnOff.spriteName = "txt_start_off";
                }

                break;
            case FM_StartBtnState.ReadyEnable:
                if (m_objStartBtnOn != null)
                    m_objStartBtnOn.SetActive(true);
                if (m_sprStartBtnOn != null)
                {
                    m_sprStartBtnOn.gameObject.SetActive(true);
                    m_sprStartBtnOn.spriteName = "txt_ready";
                }

                break;
            case FM_StartBtnState.RaadyDiable:
                if (m_objStartBtnOff != null)
                    m_objStartBtnOff.SetActive(true);
                if (m_sprStartBtnOff != null)
                {
                    m_sprStartBtnOff.gameObject.SetActive(true);
                    m_sprStartBtnOff.spriteName = "txt_ready_off";
                }

                break;
            case FM_StartBtnState.Cancel:
                if (m_objStartBtnCancel != null)
                    m_objStartBtnCancel.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Decides the start-button state. The beginner tutorial always gets Start. Money below channel
    /// 0's minimum gives a disabled variant. Rank play with enough money needs at least one open
    /// channel in its money list, then gives Cancel while matching, Start for a solo player, and
    /// Ready or Cancel by ready state for a party.
    /// </summary>
    public void CheckStartBtnSetting()
    {
        double money = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;

        FMMatchingInfo.FMChannelDesignData _data = FMMatchingInfo.Instance().GetChannelInfobyIdx(0);

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            eStartBtnType = FM_StartBtnState.StartEnable;
            SetStartBtn();
            return;
        }

        if (money < _data.m_minMoney)
        {
            if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
            {
                if (m_nSlotCnt == 2)
                {
                    if (IsRankSoloPlayer())
                    {
                        eStartBtnType = FM_StartBtnState.StartDisable;
                    }
                    else
                    {
                        eStartBtnType = FM_StartBtnState.RaadyDiable;
                    }
                }
                else
                {
                    eStartBtnType = FM_StartBtnState.StartDisable;
                }
            }
            else
            {
                eStartBtnType = FM_StartBtnState.RaadyDiable;
            }
        }
        else
        {
            if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
            {
                bool bEnable = false;
                List<int> ListIdx = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList();
                if (ListIdx != null && ListIdx.Count > 0)
                {
                    for (int i = 0; i < ListIdx.Count; i++)
                    {
                        FMMatchingInfo.FMChannelDesignData data = FMMatchingInfo.Instance().GetChannelInfobyIdx(ListIdx[i]);
                        if (data.m_nEnterChannel == 1)
                        {
                            bEnable = true;
                        }
                    }
                }

                if (bEnable == false)
                {
                    if (m_nSlotCnt == 2)
                    {
                        if (IsRankSoloPlayer())
                        {
                            eStartBtnType = FM_StartBtnState.StartDisable;
                        }
                        else
                        {
                            eStartBtnType = FM_StartBtnState.RaadyDiable;
                        }
                    }
                    else
                    {
                        eStartBtnType = FM_StartBtnState.StartDisable;
                    }
                }
                else if (IsMatchStarting)
                {
                    eStartBtnType = FM_StartBtnState.Cancel;
                }
                else
                {
                    if (m_nSlotCnt == 2)
                    {
                        if (IsRankSoloPlayer())
                        {
                            eStartBtnType = FM_StartBtnState.StartEnable;
                        }
                        else
                        {
                            if (m_myWaitUi != null && m_myWaitUi.IsReady())
                            {
                                eStartBtnType = FM_StartBtnState.Cancel;
                            }
                            else
                            {
                                eStartBtnType = FM_StartBtnState.ReadyEnable;
                            }
                        }
                    }
                    else
                    {
                        if (m_myWaitUi != null && m_myWaitUi.IsReady())
                        {
                            eStartBtnType = FM_StartBtnState.Cancel;
                        }
                        else
                        {
                            eStartBtnType = FM_StartBtnState.StartEnable;
                        }
                    }
                }
            }
            else
            {
                // Normal play allows Ready only when the room-entry count equals the slot count.
                // For example, two slots, two entries and not ready give ReadyEnable, and a ready
                // user gets Cancel.
                if (MBChessManManager.Instance().l_ChessManRoomInfo == null)
                {
                    eStartBtnType = FM_StartBtnState.RaadyDiable;
                }
                else if (m_nSlotCnt == MBChessManManager.Instance().l_ChessManRoomInfo.Count)
                {
                    if (m_myWaitUi != null && m_myWaitUi.IsReady())
                    {
                        eStartBtnType = FM_StartBtnState.Cancel;
                    }
                    else
                    {
                        eStartBtnType = FM_StartBtnState.ReadyEnable;
                    }
                }
                else
                {
                    eStartBtnType = FM_StartBtnState.RaadyDiable;
                }
            }
        }
        SetStartBtn();
    }

    /// <summary>
    /// True when the user list is null, empty or holds one user, which means the local user is
    /// queuing alone.
    /// </summary>
    private bool IsRankSoloPlayer()
    {
        List<FMMatchingInfo.FMMatchUserInfo> listUsers = FMMatchingInfo.Instance().GetListUserInfo();
        bool bNotEmpty = false;
        if (listUsers == null)
            bNotEmpty = true;
        else if (listUsers.Count == 0)
            bNotEmpty = true;
        else if (listUsers.Count == 1)
            bNotEmpty = true;

        return bNotEmpty;
    }

    /// <summary>
    /// Computes the slot count and the play type, then shows and places the slots. A four-player
    /// channel selects TEAM play. The team layout is used only in normal play, because bTeam is
    /// never set in the rank branch.
    /// </summary>
    private void SetWaitSlot()
    {
        m_nSlotCnt = 1;

        bool bTeam = false;
        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            List<FMMatchingInfo.FMMatchUserInfo> listUsers = FMMatchingInfo.Instance().GetListUserInfo();

            bool bNotEmpty = false;

            if (listUsers == null)
            {
                bNotEmpty = true;
            }
            else if (listUsers.Count == 0)
            {
                bNotEmpty = true;
            }

            if (!bNotEmpty && listUsers != null && listUsers.Count == 2)
            {
                m_nSlotCnt = 2;
            }

            Debug.Log1("FMGamePlayInfoRank.Instance().PlayIdx : " + FMGamePlayInfoRank.Instance().PlayIdx);

            int nPlayIdx = FMGamePlayInfoRank.Instance().PlayIdx;
            Debug.Log1("nPlayerIdx" + nPlayIdx);
            int nPlayerCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(nPlayIdx);

            Debug.Log1("nPlayerCnt" + nPlayerCnt);

            if (nPlayerCnt == 4)
            {
                MBGamePlayManager.Instance().SetPlayType(MB_TYPE_PLAY.TEAM);
            }
            else
            {
                MBGamePlayManager.Instance().SetPlayType(MB_TYPE_PLAY.SINGLE);
            }
        }
        else
        {
            int _nRoomIdx = FMGamePlayInfoFriendly.Instance().PlayerIdx;

            int nPlayerCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(_nRoomIdx);

            if (nPlayerCnt == 4)
            {
                bTeam = true;
            }

            if (bTeam)
            {
                MBGamePlayManager.Instance().SetPlayType(MB_TYPE_PLAY.TEAM);
            }
            else
            {
                MBGamePlayManager.Instance().SetPlayType(MB_TYPE_PLAY.SINGLE);
            }

            List<MBChessManRoomInfo> infoList = MBChessManManager.Instance().l_ChessManRoomInfo;

            bool bNotEmpty = false;
            if (infoList == null)
                bNotEmpty = true;
            else if (infoList.Count == 0)
                bNotEmpty = true;
            else
            {
                if (MBNetworkTcpManager.Instance().IsConnected())
                {
                    m_nSlotCnt = MBGamePlayManager.Instance().m_nNetworkPlayerNumber;
                }
            }
        }

        if (m_listRankWaitUi == null)
            return;

        for (int cnt = 0; cnt < m_listRankWaitUi.Count; cnt++)
        {
            if (m_listRankWaitUi[cnt] != null && m_listRankWaitUi[cnt].gameObject != null)
            {
                m_listRankWaitUi[cnt].gameObject.SetActive(false);
            }
        }

        // Only the first m_nSlotCnt slots can be shown, and each only when its wait position
        // equals its index.
        for (int cnt = 0; cnt < m_nSlotCnt; cnt++)
        {
            if (m_listRankWaitUi[cnt] != null && m_listRankWaitUi[cnt].m_waitPos == cnt && m_listRankWaitUi[cnt].gameObject != null)
            {
                m_listRankWaitUi[cnt].gameObject.SetActive(true);
            }
        }

        if (bTeam)
        {
            if (m_nSlotCnt > 1)
            {
                if (m_objTeamBtn != null)
                    m_objTeamBtn.SetActive(true);
            }
            else
            {
                if (m_objTeamBtn != null)
                    m_objTeamBtn.SetActive(false);
            }

            // Team layout example: three slots are placed at -675, 275 and -315, and the team
            // button appears because more than one slot is used.
            switch (m_nSlotCnt)
            {
                case 1:
                    if(m_listRankWaitUi[0] != null)
                        m_listRankWaitUi[0].transform.localPosition = new Vector3(0f, 0f, 0f);
                    break;
                case 2:
                    if (m_listRankWaitUi[0] != null)
                        m_listRankWaitUi[0].transform.localPosition = new Vector3(-315, 0f, 0f);
                    if (m_listRankWaitUi[1] != null)
                        m_listRankWaitUi[1].transform.localPosition = new Vector3(275, 0f, 0f);
                    break;
                case 3:
                    if (m_listRankWaitUi[0] != null)
                        m_listRankWaitUi[0].transform.localPosition = new Vector3(-675, 0f, 0f);
                    if (m_listRankWaitUi[1] != null)
                        m_listRankWaitUi[1].transform.localPosition = new Vector3(275, 0f, 0f);
                    if (m_listRankWaitUi[2] != null)
                        m_listRankWaitUi[2].transform.localPosition = new Vector3(-315, 0f, 0f);
                    break;
                case 4:
                    if (m_listRankWaitUi[0] != null)
                        m_listRankWaitUi[0].transform.localPosition = new Vector3(-675, 0f, 0f);
                    if (m_listRankWaitUi[1] != null)
                        m_listRankWaitUi[1].transform.localPosition = new Vector3(275, 0f, 0f);
                    if (m_listRankWaitUi[2] != null)
                        m_listRankWaitUi[2].transform.localPosition = new Vector3(-315, 0f, 0f);
                    if (m_listRankWaitUi[3] != null)
                        m_listRankWaitUi[3].transform.localPosition = new Vector3(635, 0f, 0f);
                    break;
            }
        }
        else
        {
            if (m_objTeamBtn != null)
                m_objTeamBtn.SetActive(false);

            // The non-team layout has no case for four slots, so those slots keep their previous
            // positions.
            switch (m_nSlotCnt)
            {
                case 1:
                    if (m_listRankWaitUi[0] != null)
                        m_listRankWaitUi[0].transform.localPosition = new Vector3(0f, 0f, 0f);
                    break;
                case 2:
                    if (m_listRankWaitUi[0] != null)
                        m_listRankWaitUi[0].transform.localPosition = new Vector3(-245, 0f, 0f);
                    if (m_listRankWaitUi[1] != null)
                        m_listRankWaitUi[1].transform.localPosition = new Vector3(215, 0f, 0f);
                    break;
                case 3:
                    if (m_listRankWaitUi[0] != null)
                        m_listRankWaitUi[0].transform.localPosition = new Vector3(-475, 0f, 0f);
                    if (m_listRankWaitUi[1] != null)
                        m_listRankWaitUi[1].transform.localPosition = new Vector3(0, 0f, 0f);
                    if (m_listRankWaitUi[2] != null)
                        m_listRankWaitUi[2].transform.localPosition = new Vector3(475, 0f, 0f);
                    break;
            }
        }
    }

    /// <summary>
    /// Written only by MatchingViewOnOff. It blocks invites, the match UI, and the back key while
    /// matching runs.
    /// </summary>
    public bool IsMatchStarting
    {
        get { return bMatchstart; }
        set { bMatchstart = value; }
    }
    bool bMatchstart = false;

    /// <summary>
    /// Starts play once the start-item popup completes. In rank play the player count comes from
    /// member design data, with 2 when the index is out of range. A four-player room that is
    /// connected with two users sends match-ready on the open connection. Every other rank case
    /// goes through ReceiveServerInfo. In normal play a ready packet is sent only while connected.
    /// </summary>
    public void GameStart()
    {
        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            int _nRoomIdx = FMGamePlayInfoRank.Instance().PlayIdx;
            int nPlayerCnt = 2;
            if (_nRoomIdx < FMMatchingInfo.Instance().m_listMemberDesignData.Count)
            {
                nPlayerCnt = FMMatchingInfo.Instance().m_listMemberDesignData[_nRoomIdx].m_nPlayerCnt;
            }

            if (nPlayerCnt == 4)
            {
                if (MBNetworkTcpManager.Instance().IsConnected() && FMMatchingInfo.Instance().GetUserCnt(WaitPlayType) == 2)
                {
                    MBNetworkTCP.SendMatchReady();
                }
                else
                {
                    StartCoroutine(ReceiveServerInfo());
                }
            }
            else
            {
                StartCoroutine(ReceiveServerInfo());
            }
        }
        else
        {
            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                MBNetworkTCP.SendReadyState(true);
            }
        }
    }
    /// <summary>
    /// Drops any pending start-item cost, then backs out. Rank play cancels matching if it is
    /// running, and otherwise sends the match-ready packet, the same one the pause handler uses to
    /// drop a ready rank user. Normal play sends ready false.
    /// </summary>
    public void OnclickedCancel()
    {
        FMStartItemManager.Instance().ClearConRuby();

        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            if (IsMatchStarting)
            {
                MBNetworkTCP.SendMatchingCancel();
            }
            else
            {
                MBNetworkTCP.SendMatchReady();
            }
        }
        else
        {
            MBNetworkTCP.SendReadyState(false);
        }
    }
    /// <summary>
    /// Explains why the start button is disabled. Low money opens the refill flow. In rank play
    /// bEnable here means some listed channel requires more money than the user has, which leads to
    /// a popup whose OK also opens refill.
    /// </summary>
    public void OnclickedDisable()
    {
        Debug.Log1("OnclickedDisable");

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
            return;

        double money = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
        FMMatchingInfo.FMChannelDesignData _data = FMMatchingInfo.Instance().GetChannelInfobyIdx(0);

        if (money < _data.m_minMoney)
        {
            MBTopInfomation.Instance.onClickedRefillMoney();
        }
        else
        {
            if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
            {
                bool bEnable = false;
                List<int> ListIdx = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList();
                if (ListIdx != null && ListIdx.Count > 0)
                {
                    for (int i = 0; i < ListIdx.Count; i++)
                    {
                        FMMatchingInfo.FMChannelDesignData data = FMMatchingInfo.Instance().GetChannelInfobyIdx(ListIdx[i]);
                        if (data.m_minMoney > money)
                        {
                            bEnable = true;
                            break;
                        }
                    }
                }

                if (bEnable)
                {
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.invite_room_join_fail_text6);
                    popup.m_onBtn0 = () =>
                    {
                        MBTopInfomation.Instance.onClickedRefillMoney();
                    };
                }
                else
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.invite_room_join_fail_text7);
                }
            }
        }
    }

    private void OnDisable()
    {
        FMStartItemManager.Instance().ClearConRuby();

        if (m_bUseBackKey)
            MBTopInfomation.Instance.MoveContentsScene(false);
    }
    /// <summary>
    /// During the beginner tutorial it stops the clock, timer and guide, opens the start-item popup
    /// with GameStart as its callback, and forces the button to StartDisable so it cannot be
    /// pressed again. Outside the tutorial the buying flag blocks repeated taps.
    /// </summary>
    public void OnclickedStart()
    {
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            if (m_beginTuto != null)
                m_beginTuto.SetClockVisible(false);

            if(m_coTutoUpdate != null)
            {
                StopCoroutine(m_coTutoUpdate);
                m_coTutoUpdate = null;
            }

            FMUtil.Instance().ForceStopTimer(FMUtil.FM_TIMER_TYPE.Etc);

            ChangeLayerTuto(false);

            m_bStartItemBuying = true;

            Action action = () =>
            {
                GameStart();
            };

            IsReadyItemShow = true;

            MBTopInfomation.Instance.RightPanelChange(true);
            m_startitemPopup = MBUIStateManager.Instance.PushStartItemPopup(m_widgetCENTER.transform, false, action);

            if (objEventGuide != null)
                GameObject.Destroy(objEventGuide);

            eStartBtnType = FM_StartBtnState.StartDisable;
            SetStartBtn();

            if (MBTopInfomation.Instance != null)
                MBTopInfomation.Instance.SetBackButton(false);
        }
        else
        {
            if (m_bStartItemBuying)
                return;

            m_bStartItemBuying = true;

            Action action = () =>
            {
                GameStart();
            };

            IsReadyItemShow = true;

            MBTopInfomation.Instance.RightPanelChange(true);
            m_startitemPopup = MBUIStateManager.Instance.PushStartItemPopup(m_widgetCENTER.transform, false, action);
        }
    }
    FMStartItemPopup m_startitemPopup;

    /// <summary>
    /// Back-key precedence: exit prompts during tutorials, then closing chat, then ignoring the key
    /// while matching, then closing the user-info popup, then hiding the match selector. Only if
    /// none of these apply does it disconnect and return to the main menu.
    /// </summary>
    public override void OnClickedBackKey()
    {
        base.OnClickedBackKey();
        m_bUseBackKey = true;

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
            // The exit prompt gets a high panel depth and sorting order so it is drawn above
            // tutorial overlays.
            popup.transform.GetComponent<UIPanel>().depth = 5000;
            popup.transform.GetComponent<UIPanel>().sortingOrder = 12;
            popup.m_onBtn0 = () =>
            {
                Application.Quit();
            };
            return;
        }

        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            if ((int)MBUserInfo.Instance.CurrentTutoState == 0 || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.WaitRoomRankGameSetting)
            {
                MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
                popup.transform.GetComponent<UIPanel>().depth = 5000;
                popup.transform.GetComponent<UIPanel>().sortingOrder = 12;
                popup.m_onBtn0 = () =>
                {
                    Application.Quit();
                };
                return;
            }
        }
        else
        {
            if (MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyDefault || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyGameSetting)
            {
                MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
                popup.transform.GetComponent<UIPanel>().depth = 5000;
                popup.transform.GetComponent<UIPanel>().sortingOrder = 12;
                popup.m_onBtn0 = () =>
                {
                    Application.Quit();
                };
                return;
            }
        }

        if (m_chatting.m_objBackGround.activeInHierarchy)
        {
            m_chatting.Open(false);
        }
        else if (IsMatchStarting)
        {
            return;
        }
        else
        {
            if (m_userInfoPopup != null && m_userInfoPopup.IsOpen())
            {
                m_userInfoPopup.CloseStart();
            }
            else
            {
                // Pending TCP time checks are dropped before either hiding the selector or
                // leaving, so none fire after the user backs out.
                MBNetworkTcpManager.Instance().RemoveAllTimeCheck();

                if (m_matchselect != null && m_matchselect.gameObject.activeInHierarchy)
                {
                    m_matchselect.gameObject.SetActive(false);
                }
                else
                {
                    if (MBNetworkTcpManager.Instance().IsConnected())
                    {
                        MBNetworkTcpManager.Instance().Init();
                        MBNetworkTcpManager.Instance().Disconnect();
                    }

                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
                    MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
                    // 로비로 이동할때 컨텐츠 이동도 같이처리함
                    Scene010MainMenu mainCS = MBUtil.GetScene010MainMenu();
                    if (mainCS != null)
                    {
                        mainCS.RankingObj.SetActive(true);
                        mainCS.EnableLobby();
                    }

                }
            }
        }
    }

    /// <summary>
    /// Drops any TCP connection and asks the HTTP API where to connect. A tcp_type of alive room
    /// restarts the game unless the title scene is current. A tcp_type of no room starts polling.
    /// Any other tcp_type connects with Connection(0) and starts a connect check, the invite
    /// variant when m_inviteAction is set.
    /// </summary>
    public IEnumerator ReceiveServerInfo()
    {
        if (MBNetworkTcpManager.Instance().IsConnected())
        {
            MBNetworkTcpManager.Instance().Disconnect();
        }

        bool bHaveLastGame = false;
        bool bNoHaveRoom = false;
        bool bFindRoomFail = false;

        bool bRetry = false;
        int nRetryCnt = 0;
        int nTcpType = 0;

        // The first request is awaited to completion before polling, so the flags are settled when
        // the loop checks bNoHaveRoom.
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRoomServerInfoS2(new NetResponse((result) =>
        {
            if (result.isSuccess())
            {
                if (result.retdata["tcp_type"] != null)
                {
                    nTcpType = result.retdata["tcp_type"].AsInt;
                }

                // tcp 타입 서버에게 받은 값이 1이면 진행중인 게임이 있다..
                if (nTcpType == (int)MBConst.JOINROOM_PACKEY_TYPE.TYPE_ALIVE_ROOM_FOUND)
                {
                    bHaveLastGame = true;
                }
                else
                {
                    bHaveLastGame = false;
                }

                if (nTcpType == (int)MBConst.JOINROOM_PACKEY_TYPE.TYPE_NO_ROOM_FOUND)
                {
                    bNoHaveRoom = true;
                }
                else
                {
                    bNoHaveRoom = false;
                }
            }
            else
            {
                bNoHaveRoom = false;
                bFindRoomFail = true;
                Debug.LogError("ServerInfo Receive Fail");
            }
        })));

        Coroutine co_serverInfo = null;
        bool bStopCoroutine = false;

        long WebStartTime = DateTime.Now.Ticks;
        // Polling keeps at most one request in flight: bRetry stays true until a response re-arms
        // it. After issuing a request while still without a room it waits one second. Each
        // response restarts the timeout clock.
        while (bNoHaveRoom)
        {
            if (!bRetry)
            {
                bRetry = true;
                co_serverInfo = StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRoomServerInfoS2(new NetResponse((result2) =>
                {
                    if (!bStopCoroutine)
                    {
                        if (result2.isSuccess())
                        {
                            nTcpType = result2.retdata["tcp_type"].AsInt;
                            if (nTcpType == (int)MBConst.JOINROOM_PACKEY_TYPE.TYPE_ALIVE_ROOM_FOUND)
                            {
                                bHaveLastGame = true;
                            }
                            else
                            {
                                bHaveLastGame = false;
                            }

                            if (nTcpType == (int)MBConst.JOINROOM_PACKEY_TYPE.TYPE_NO_ROOM_FOUND)
                            {
                                bNoHaveRoom = true;
                            }
                            else
                            {
                                bNoHaveRoom = false;
                            }

                            nRetryCnt++;

                            WebStartTime = DateTime.Now.Ticks;
                            // Only retry responses are counted, and the fourth one ends polling as
                            // a failure whatever its tcp_type.
                            if (nRetryCnt > 3)
                            {
                                bFindRoomFail = true;
                                bNoHaveRoom = false;
                            }
                            else
                            {
                                bRetry = false;
                            }
                        }
                        else
                        {
                            bNoHaveRoom = false;
                            bFindRoomFail = true;
                            Debug.LogError("ServerInfo Receive Fail");
                        }
                    }
                })));

                if (bNoHaveRoom)
                {
                    yield return new WaitForSeconds(1.0f);
                }

            }
            else if ((DateTime.Now.Ticks - WebStartTime) > (MBConst.JOINROOM_PACKEY_DELAY * (float)System.TimeSpan.TicksPerSecond))
            {
                bNoHaveRoom = false;
                bHaveLastGame = false;
                bFindRoomFail = true;
                if (co_serverInfo != null && !bStopCoroutine)
                {
                    StopCoroutine(co_serverInfo);
                    bStopCoroutine = true;
                }
            }
            else
            {
                yield return null;
            }
        }

        if (bHaveLastGame)
        {
            MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
            if (MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._002_TITLE)
            {
                MBUtil.RestartGame();
            }
        }

        if (bFindRoomFail)
        {
            MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_error_no_room, MBText.popup_error_no_room);
        }
        else if (bHaveLastGame == false && bNoHaveRoom == false)
        {
            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                MBNetworkTcpManager.Instance().Disconnect();
                MBNetworkTcpManager.Instance().Init();
            }

            MBNetworkTcpManager.Instance().Connection(0);

            if (m_inviteAction != null)
            {
                if (m_coInviteCheck != null)
                {
                    StopCoroutine(m_coInviteCheck);
                    m_coInviteCheck = null;
                }

                m_coInviteCheck = StartCoroutine(CoInviteCheckConnect());
            }
            else
            {
                if (m_coConnectCheck != null)
                {
                    StopCoroutine(m_coConnectCheck);
                    m_coConnectCheck = null;
                }

                m_coConnectCheck = StartCoroutine(CoCheckConnect());
            }
        }
        else
        {
            MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_error_no_room, MBText.popup_error_no_room);
        }
    }

    /// <summary>
    /// Ends the invite cooldown after five seconds. m_coInvite holds this coroutine itself, so
    /// stopping it ends the loop. Within the cooldown, LoadInvitePopup skips the HTTP friend
    /// refresh.
    /// </summary>
    public IEnumerator CoInviteCoolCheck()
    {
        while (m_bInviteCool)
        {
            yield return new WaitForSeconds(5.0f);
            m_bInviteCool = false;
            if (m_coInvite != null)
                StopCoroutine(m_coInvite);
            m_coInvite = null;
        }
    }

    /// <summary>
    /// Polls every 0.1 s for up to 301 checks, about 30 s, until TCP is connected. The loop also
    /// ends on timeout, so the connection is checked again below. Rank play then runs and clears
    /// the invite action; normal play sends the friendly-room request.
    /// </summary>
    public IEnumerator CoInviteCheckConnect()
    {
        int nCnt = 0;
        bool bConnect = false;
        while (!bConnect)
        {
            yield return new WaitForSeconds(0.1f);
            nCnt++;

            if (nCnt > 300 || MBNetworkTcpManager.Instance().IsConnected())
            {
                bConnect = true;
            }
        }

        // m_coInviteCheck is this coroutine's own handle from ReceiveServerInfo. Clearing it lets
        // a later ReceiveServerInfo start a fresh check.
        if (bConnect && m_coInviteCheck != null)
        {
            StopCoroutine(m_coInviteCheck);
            m_coInviteCheck = null;

            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                if (m_inviteAction != null)
                {
                    if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
                    {
                        m_inviteAction();
                        IsInviting = false;
                        m_inviteAction = null;
                    }
                    else
                    {
                        MBNetworkTCP.SendFriendlyRoom();
                    }
                }
                else
                {
                    Debug.LogError("Not InviteaCtion");
                    MBNetworkTcpManager.Instance().Disconnect();
                    MBNetworkTcpManager.Instance().Init();
                }
            }
            else
            {
                Debug.LogError("Not coruntin");

                MBNetworkTcpManager.Instance().Disconnect();
                MBNetworkTcpManager.Instance().Init();
            }
        }

    }

    /// <summary>
    /// Switches the matching view and everything tied to it. All of this, including
    /// IsMatchStarting, changes only when the matching view exists. While matching, the ping
    /// duration drops from 8 to 5, the back button is hidden, the match UI is closed, and game
    /// settings are locked.
    /// </summary>
    public void MatchingViewOnOff(bool _bEnable, int _matchAvgSec = 0)
    {
        if (m_objMatchingView != null)
        {
            IsMatchStarting = _bEnable;

            if (IsMatchStarting)
                MBConst.NETWORK_TCP_PING_DURATION = 5;
            else
                MBConst.NETWORK_TCP_PING_DURATION = 8;

            if (MBTopInfomation.Instance != null)
                MBTopInfomation.Instance.SetBackButton(!IsMatchStarting);

            if (IsMatchStarting)
            {
                if (m_objMatchUi != null && m_objMatchUi.activeInHierarchy)
                    m_objMatchUi.SetActive(false);
            }

            if (m_gameSetting != null)
                m_gameSetting.SetBtn(!IsMatchStarting);

            if (_bEnable)
            {
                MBSoundManager.Instance().PlayOneEffect("match_start");

                m_objMatchingView.gameObject.SetActive(true);
                m_objMatchingView.StartTimer(_matchAvgSec);
                if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Ready)
                {
                    eStartBtnType = FM_StartBtnState.Cancel;
                    SetStartBtn();
                }
            }
            else
            {
                // When matching ends with two slots, more than one user gives Ready and a solo
                // user gives Start. With any other slot count, rank play gets Start and normal
                // play gets Ready.
                if (m_nSlotCnt == 2)
                {
                    int count = FMMatchingInfo.Instance().GetUserCnt(WaitPlayType);

                    if (count > 1)
                    {
                        eStartBtnType = FM_StartBtnState.ReadyEnable;
                    }
                    else
                    {
                        eStartBtnType = FM_StartBtnState.StartEnable;
                    }
                    SetStartBtn();
                }
                else
                {
                    if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
                    {
                        eStartBtnType = FM_StartBtnState.StartEnable;
                    }
                    else
                    {
                        eStartBtnType = FM_StartBtnState.ReadyEnable;
                    }

                    SetStartBtn();
                }

                m_objMatchingView.StopTimer();
                m_objMatchingView.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same wait-for-connection loop as the invite variant. Once connected it sends the
    /// matching-room request in rank play or the friendly-room request in normal play. If it is
    /// still offline after the timeout, it disconnects and re-initialises the TCP manager.
    /// </summary>
    public IEnumerator CoCheckConnect()
    {
        int nCnt = 0;
        bool bConnect = false;
        while (!bConnect)
        {
            yield return new WaitForSeconds(0.1f);
            nCnt++;

            if (nCnt > 300 || MBNetworkTcpManager.Instance().IsConnected())
            {
                bConnect = true;
            }
        }

        if (bConnect && m_coConnectCheck != null)
        {
            StopCoroutine(m_coConnectCheck);
            m_coConnectCheck = null;
            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
                {
                    MBNetworkTCP.SendMatchingRoom();
                }
                else
                {
                    MBNetworkTCP.SendFriendlyRoom();
                }
            }
            else
            {
                MBNetworkTcpManager.Instance().Disconnect();
                MBNetworkTcpManager.Instance().Init();
            }
        }
    }

    /// <summary>
    /// Handles of the running connect checks. A new check stops the previous one, so only one sends
    /// a room request.
    /// </summary>
    Coroutine m_coConnectCheck;
    Coroutine m_coInviteCheck;
    Coroutine m_coToolTip;

    /// <summary>
    /// Waits 0.3 s and then shows the grade-up popup only when a grade-up is flagged and no such
    /// popup is held. The held reference is cleared through SeasonGrareUpPopup.
    /// </summary>
    private IEnumerator CoOpenGradeUpPopup()
    {
        yield return new WaitForSeconds(0.3f);

        if (MBUserInfo.Instance.SeasonPass.IsGradeUp && m_seasonGradeUpPopup == null)
        {
            m_seasonGradeUpPopup = MBUIStateManager.Instance.PushSeasonGradeUpPopup(transform);
        }
    }

    public FMSeasonPassPopup PassPopup
    {
        get { return m_passPop; }
        set { m_passPop = value; }
    }
    FMSeasonPassPopup m_passPop;
    public FMSeasonGradeUpPopup SeasonGrareUpPopup
    {
        get { return m_seasonGradeUpPopup; }
        set { m_seasonGradeUpPopup = value; }
    }
    FMSeasonGradeUpPopup m_seasonGradeUpPopup;
    public FMSeasonPassBuyPopup PassBuyPopup
    {
        set { m_passBuyPopup = value; }
    }
    FMSeasonPassBuyPopup m_passBuyPopup;

    bool m_bOpenSeasonRewardPopup = false;
    public bool IsOpenSeasonRewardPopup
    {
        get { return m_bOpenSeasonRewardPopup; }
        set { m_bOpenSeasonRewardPopup = value; }
    }

    private FMPopupRating m_popupRating;

    /// <summary>
    /// On resume, a ping is sent if still connected. On pause, matching is cancelled (except in the
    /// beginner tutorial), and a ready user is set back to not ready by the mode's own packet. This
    /// keeps a backgrounded client from being matched or held ready.
    /// </summary>
    public void OnApplicationPause(bool bPause)
    {
        if (!bPause)
        {
            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                MBNetworkTCP.SendPing();
                Debug.Log1("connect");
            }
            else
            {
                Debug.Log1("disconnect");
            }

        }
        else
        {
            if (IsMatchStarting)
            {
                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
                    return;

                if (MBNetworkTcpManager.Instance().IsConnected())
                    MBNetworkTCP.SendMatchingCancel();
            }
            else if (m_myWaitUi.IsReady())
            {
                if(FMMatchingInfo.Instance().m_eMatchType == FM_WAIT_PLAY_TYPE.Normal)
                {
                    MBNetworkTCP.SendReadyState(false);
                }
                else
                {
                    MBNetworkTCP.SendMatchReady();
                }
            }
        }
    }

    public Dictionary<MB_CHESSMAN, double> m_dicUserMoney;

    /// <summary>
    /// With no game friends, only an info popup appears. While offline the friendly invite list is
    /// cleared before the popup opens. A new popup is pushed only when none is cached.
    /// </summary>
    public void ViewInvitePopup()
    {
        if (MBUserInfo.Instance.listGameFriends.Count == 0)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, MBText.make_room_invite_not_have_friend);
            return;
        }

        if (invitePopup == null)
        {
            if (!MBNetworkTcpManager.Instance().IsConnected())
            {
                FMGamePlayInfoFriendly.Instance().ClearInviteList();
            }

            invitePopup = MBUIStateManager.Instance.PushInviteFriendFromWaitRoomPopup_New(InviteSlot, m_widgetCENTER.gameObject, WaitPlayType);
        }
    }

    /// <summary>
    /// True during the invite cooldown. While it is set, LoadInvitePopup opens the popup without
    /// refreshing friends over HTTP.
    /// </summary>
    bool m_bInviteCool = false;
    Coroutine m_coInvite;

    /// <summary>
    /// Pending invite work. When set, ReceiveServerInfo uses the invite connect check, and in rank
    /// play that check runs and clears it once connected.
    /// </summary>
    public Action m_inviteAction;

    private FMWaitCharacterUi GetWaitSlotInfoByIdx(int _idx)
    {
        for (int i = 0; i < m_listRankWaitUi.Count; i++)
        {
            if (m_listRankWaitUi[i].m_waitPos == _idx)
                return m_listRankWaitUi[i];
        }

        return null;
    }

    /// <summary>
    /// The first call within a cooldown refreshes friends over HTTP, starts the five-second
    /// cooldown in the callback, and then opens the popup. Calls made during the cooldown open the
    /// popup directly.
    /// </summary>
    public void LoadInvitePopup(int _waitPos)
    {
        if (!m_bInviteCool)
        {
            m_bInviteCool = true;
            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriendAtWaitRoom(() =>
            {
                m_coInvite = StartCoroutine(CoInviteCoolCheck());
                InviteSlot = WaitPlayType == FM_WAIT_PLAY_TYPE.Rank ? 1 : _waitPos;
                ViewInvitePopup();
            }));
        }
        else
        {
            InviteSlot = WaitPlayType == FM_WAIT_PLAY_TYPE.Rank ? 1 : _waitPos;
            ViewInvitePopup();
        }
    }

    /// <summary>
    /// Fills each slot with user data. It returns early without a selected character or slot list.
    /// Inactive slots are always reset with user type Null. With no listed users, slot 0 gets the
    /// local user's character, dice and money and becomes m_myWaitUi, and the other active slots
    /// are emptied.
    /// </summary>
    public void LoadWaitUI(bool _bInvite)
    {
        if (MBUserInfo.Instance.usingCharacter == null)
            return;

        MBCharacterData charData = null;
        if (MBUserInfo.Instance.usingCharacter != null)
            charData = MBUserInfo.Instance.usingCharacter.GetCharacterData();

        MBDiceData diceData = null;
        if (MBUserInfo.Instance.usingDice != null)
            diceData = MBUserInfo.Instance.usingDice.GetDiceData();

        if (m_listRankWaitUi == null)
            return;

        if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
        {
            List<FMMatchingInfo.FMMatchUserInfo> listUsers = FMMatchingInfo.Instance().GetListUserInfo();
            bool bEmpty = false;
            if (listUsers == null)
                bEmpty = true;
            else if (listUsers.Count == 0)
                bEmpty = true;

            if (bEmpty)
            {
                for (int i = 0; i < m_listRankWaitUi.Count; i++)
                {
                    FMWaitCharacterUi waitUi = m_listRankWaitUi[i];
                    if (!waitUi.gameObject.activeInHierarchy)
                    {
                        waitUi.InitData(WaitPlayType, FM_WAIT_USER_TYPE.Null, false);
                        continue;
                    }

                    waitUi.InitData(WaitPlayType, FM_WAIT_USER_TYPE.Owner, true);
                    if (i == 0)
                    {
                        waitUi.CheckCharDice(charData.m_nId, diceData.m_nId, _bInvite, false);
                        m_myWaitUi = waitUi;
                        double money = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
                        waitUi.SetUserInfo(MBUserInfo.Instance.strNickname, money, MBUserInfo.Instance.ratingmatchingpt, true, false, MBUserInfo.Instance.strUID, MB_TEAM.NULL);
                        waitUi.SetBoxCollider(true);
                    }
                    else
                    {
                        waitUi.DisableUserInfo();
                        waitUi.CheckCharDice(-1, -1, _bInvite, false);
                        waitUi.SetBoxCollider(false);
                    }
                }
            }
            else
            {
                // In rank play slot i shows listed user i, where a user type of 1 means owner. The
                // collider is enabled only when a character id is present. Active slots beyond the
                // list are emptied.
                for (int i = 0; i < m_listRankWaitUi.Count; i++)
                {
                    FMWaitCharacterUi waitUi = m_listRankWaitUi[i];
                    if (!waitUi.gameObject.activeInHierarchy)
                    {
                        waitUi.InitData(WaitPlayType, FM_WAIT_USER_TYPE.Null, false);
                    }
                    else if (i < listUsers.Count)
                    {
                        FMMatchingInfo.FMMatchUserInfo user = listUsers[i];
                        m_eUserType = user.m_nUserType == 1 ? FM_WAIT_USER_TYPE.Owner : FM_WAIT_USER_TYPE.Guest;

                        bool bMe = user.m_strUid == MBUserInfo.Instance.strUID;
                        if (bMe)
                            m_myWaitUi = waitUi;

                        waitUi.InitData(WaitPlayType, m_eUserType, bMe);
                        waitUi.CheckCharDice(user.m_nCharId, user.m_nDiceid, _bInvite, false);
                        waitUi.SetBoxCollider(user.m_nCharId != -1);

                        bool bOwner = user.m_nUserType == 1;
                        waitUi.SetUserInfo(user.m_strNickName, user.m_dMoney, user.m_nRating, bOwner, user.m_bReady, user.m_strUid, MB_TEAM.NULL);
                    }
                    else
                    {
                        waitUi.InitData(WaitPlayType, m_eUserType, false);
                        waitUi.DisableUserInfo();
                        waitUi.CheckCharDice(-1, -1, _bInvite, false);
                        waitUi.SetBoxCollider(false);
                    }
                }
            }
        }
        else
        {
            List<MBChessManRoomInfo> infoList = MBChessManManager.Instance().l_ChessManRoomInfo;
            bool bEmpty = false;
            if (infoList == null)
                bEmpty = true;
            else if (infoList.Count == 0)
                bEmpty = true;

            if (bEmpty)
            {
                for (int i = 0; i < m_listRankWaitUi.Count; i++)
                {
                    FMWaitCharacterUi waitUi = m_listRankWaitUi[i];
                    if (!waitUi.gameObject.activeInHierarchy)
                    {
                        waitUi.InitData(WaitPlayType, FM_WAIT_USER_TYPE.Null, false);
                        continue;
                    }

                    waitUi.InitData(WaitPlayType, FM_WAIT_USER_TYPE.Owner, true);
                    if (i == 0)
                    {
                        m_myWaitUi = waitUi;
                        waitUi.CheckCharDice(charData.m_nId, diceData.m_nId, _bInvite, false);
                        double money = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
                        waitUi.SetUserInfo(MBUserInfo.Instance.strNickname, money, MBUserInfo.Instance.ratingmatchingpt, true, false, MBUserInfo.Instance.strUID, MB_TEAM.NULL);
                        waitUi.SetBoxCollider(true);
                    }
                    else
                    {
                        waitUi.DisableUserInfo();
                        waitUi.CheckCharDice(-1, -1, _bInvite, false);
                        waitUi.SetBoxCollider(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_listRankWaitUi.Count; i++)
                {
                    FMWaitCharacterUi waitUi = m_listRankWaitUi[i];
                    if (!waitUi.gameObject.activeInHierarchy)
                    {
                        waitUi.InitData(WaitPlayType, FM_WAIT_USER_TYPE.Null, false);
                        continue;
                    }

                    // In normal play the room entry is found by byWaitPosition equal to the slot
                    // index. Rating is always shown as 0. An entry with character index -1 keeps
                    // its data but has its info hidden and collider disabled.
                    MBChessManRoomInfo roomInfo = null;
                    for (int j = 0; j < infoList.Count; j++)
                    {
                        if (infoList[j].byWaitPosition == i)
                        {
                            roomInfo = infoList[j];
                            break;
                        }
                    }

                    if (roomInfo != null)
                    {
                        bool bOwner = roomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER;
                        FM_WAIT_USER_TYPE userType = bOwner ? FM_WAIT_USER_TYPE.Owner : FM_WAIT_USER_TYPE.Guest;
                        if (MBUserInfo.Instance.strUID == roomInfo.str_uid)
                            m_eUserType = userType;

                        bool bMe = roomInfo.str_uid == MBUserInfo.Instance.strUID;
                        int nCharIdx = roomInfo.nCharacterIndex;
                        int nDiceIdx = roomInfo.nDiceIndex;

                        if (bMe)
                            m_myWaitUi = waitUi;

                        waitUi.InitData(WaitPlayType, userType, bMe);
                        waitUi.CheckCharDice(nCharIdx, nDiceIdx, false, false);

                        bool bReady = roomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY;
                        waitUi.SetUserInfo(roomInfo.str_UserName, roomInfo.dGame_Money, 0, bOwner, bReady, roomInfo.str_uid, roomInfo.e_TeamType);
                        waitUi.SetBoxCollider(nCharIdx != -1);

                        if (nCharIdx == -1)
                            waitUi.DisableUserInfo();
                    }
                    else
                    {
                        waitUi.InitData(WaitPlayType, m_eUserType, false);
                        waitUi.DisableUserInfo();
                        waitUi.CheckCharDice(-1, -1, false, false);
                        waitUi.SetBoxCollider(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tutorial step counter. NextTutorial increments it before dispatching, so the first step
    /// shown is 1.
    /// </summary>
    int m_nTutorialIdx = 0;

    /// <summary>
    /// Rank tutorial steps 1 to 8. Each balloon's callback advances to the next step. Step 1 also
    /// advances after 2 s on its own. Step 8 destroys the overlay, saves the rank tutorial as done,
    /// sets the state to Max and opens the season-pass guide.
    /// </summary>
    private void RankEventTutorial()
    {
        string strEvent = "Tutorial_balloon";

        if (m_objTutorial == null)
        {
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + strEvent, m_widgetCENTER.gameObject);

            MBUtil.SetLayerIncludeChild(m_objTutorial, (int)MB_LAYER.UI_POPUP);

            if (m_objTutorial != null)
                m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
        }

        Vector3 goalPos = new Vector3(100, 100, 100);
        Vector3 startPos = new Vector3(100, 100, 100);

        System.Action nextEvent = () =>
        {
            NextTutorial();
        };

        switch (m_nTutorialIdx)
        {
            case 1:
                goalPos = new Vector3(0, 0, 0);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Title, goalPos, false, startPos, MBText.event_season_main_title, nextEvent);
                m_tutoguide.SetBg(true);
                MBGlobal.Instance().DelayFunc(2.0f, () =>
                {
                    NextTutorial();
                });
                break;
            case 2:
                goalPos = new Vector3(-218.0f, 7, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Right, m_sprsettingBtn.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, goalPos, false, startPos, MBText.event_season_main_step1_tch, nextEvent);
                break;
            case 3:
                goalPos = new Vector3(168, 182, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.RightDown, m_gameSetting.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, goalPos, false, startPos, MBText.event_season_main_step2_tch, nextEvent);
                break;
            case 4:
                goalPos = new Vector3(168, 182, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.RightDown, m_gameSetting.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, goalPos, false, startPos, MBText.event_season_main_step4_tch, nextEvent);
                break;
            case 5:

                goalPos = new Vector3(742, 75, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Left, m_sprSeasonGrade.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, goalPos, false, startPos, MBText.event_season_main_step5_tch, nextEvent);
                break;
            case 6:
                goalPos = new Vector3(632, 57, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Left, m_sprSeasonGrade.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, goalPos, false, startPos, MBText.event_season_main_step3_tch, nextEvent);
                break;
            case 7:
                goalPos = new Vector3(632, 24, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Left, m_sprSeasonGrade.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, goalPos, false, startPos, MBText.event_season_main_step4_end, nextEvent, true, true);
                break;
            case 8:
                if (m_objTutorial != null)
                {
                    GameObject.Destroy(m_objTutorial);
                }

                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.WaitRoomRankDefault, -1);
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                StartCoroutine(CoOpenSeasonPassGuide());
                break;
        }
    }

    /// <summary>
    /// Friendly tutorial steps 1 to 5, built the same way as the rank tutorial. Step 4 points at
    /// the invite button, and step 5 removes the overlay and saves the friendly tutorial as done.
    /// </summary>
    private void FriendlyEvent()
    {
        string strEvent = "Tutorial_balloon";

        if (m_objTutorial == null)
        {
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + strEvent, m_widgetCENTER.gameObject);

            MBUtil.SetLayerIncludeChild(m_objTutorial, (int)MB_LAYER.UI_POPUP);

            if (m_objTutorial != null)
                m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
        }

        Vector3 goalPos = new Vector3(100, 100, 100);
        Vector3 startPos = new Vector3(100, 100, 100);

        System.Action nextEvent = () =>
        {
            NextTutorial();
        };

        switch (m_nTutorialIdx)
        {
            case 1:
                goalPos = new Vector3(0, 0, 0);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Title, goalPos, false, startPos, MBText.event_friend_main_title, nextEvent);
                m_tutoguide.SetBg(true);
                MBGlobal.Instance().DelayFunc(2.0f, () =>
                {
                    NextTutorial();
                });
                break;
            case 2:
                goalPos = new Vector3(-218.0f, 7, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Right, m_sprsettingBtn.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, goalPos, false, startPos, MBText.event_friend_main_step1_tch, nextEvent);
                break;
            case 3:
                goalPos = new Vector3(-32, 144, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.RightDown, m_gameSetting.gameObject, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, goalPos, false, startPos, MBText.event_friend_main_step2_tch, nextEvent);
                break;
            case 4:
                goalPos = new Vector3(-253, -25, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Right, m_objInviteFriend, true);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, goalPos, false, startPos, MBText.event_friend_main_step3_tch, nextEvent);
                break;

            case 5:
                if (m_objTutorial != null)
                {
                    GameObject.Destroy(m_objTutorial);
                }

                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyDefault, -1);
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;

                break;
        }
    }

    /// <summary>
    /// Advances the tutorial. It branches on FMMatchingInfo instead of WaitPlayType because Start
    /// calls it before SettingUi has set WaitPlayType.
    /// </summary>
    public void NextTutorial()
    {
        m_nTutorialIdx++;

        if (FMMatchingInfo.Instance().m_eMatchType == FM_WAIT_PLAY_TYPE.Normal)
            FriendlyEvent();
        else
            RankEventTutorial();
    }

    /// <summary>
    /// Zeroes the pending start-item costs and refreshes the top bar's diamond and gold counts.
    /// </summary>
    public void RefreshConRuby()
    {
        FMStartItemManager.Instance().StartItemPriceRuby = 0;
        FMStartItemManager.Instance().StartItemPriceCon = 0;
        MBTopInfomation.Instance.RefreshDiamond(MBUserInfo.Instance.nDiamond.Val);
        MBTopInfomation.Instance.RefreshGold(MBUserInfo.Instance.nGold.Val);
    }

    /// <summary>
    /// The int cast truncates the remaining time. For example, 3.7 s shows 3, and 0.9 s becomes 0,
    /// which starts the game automatically.
    /// </summary>
    public void UpdateClockCheck(double _dUpdateTime)
    {
        int nRemainTime = (int)_dUpdateTime;
        if (nRemainTime <= 0)
        {
            OnclickedStart();
        }
        else if (m_beginTuto != null)
        {
            m_beginTuto.SetClockText(nRemainTime.ToString());
        }
    }

    /// <summary>
    /// After seven real-time seconds, unaffected by timeScale, it shows the guide clock and starts
    /// the Etc timer, whose ticks feed UpdateClockCheck.
    /// </summary>
    private IEnumerator UpdateTimer()
    {
        yield return new WaitForSecondsRealtime(7.0f);

        if (m_beginTuto != null)
            m_beginTuto.SetClockVisible(true);

        FMUtil.Instance().AddTimer(FMUtil.FM_TIMER_TYPE.Etc, MBConst.EVENT_GUIDE_REMAINTIME, (double _remainTime) =>
        {
            UpdateClockCheck(_remainTime);
        });
    }

    /// <summary>
    /// Entry point. It plays the menu music if not already playing, resets start-item prices, and
    /// starts the beginner or first-visit tutorials. It then resets the widgets, opens refill if
    /// money is too low, and requests design data last, so the room is built after these resets.
    /// </summary>
    protected override void Start()
    {
        if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_main_menu")
            MBSoundManager.Instance().PlayBGMInitailSound("BGM_main_menu", 0.4f);

        RefreshConRuby();

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            m_bEventTutorial = true;
            m_coTutoUpdate = StartCoroutine(UpdateTimer());
            BeginnerGuide();
        }

        // The first-visit tutorials only start outside the beginner step and while not connected,
        // which excludes rebuilds during an active room.
        if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Ready && !MBNetworkTcpManager.Instance().IsConnected())
        {
            if (FMMatchingInfo.Instance().m_eMatchType == FM_WAIT_PLAY_TYPE.Normal)
            {
                if (!MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyDefault))
                {
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyDefault;
                    NextTutorial();
                }
            }
            else if (!MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.WaitRoomRankDefault))
            {
                m_bEventTutorial = true;
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.WaitRoomRankDefault;
                NextTutorial();
            }
        }

        StartSetting();

        double money = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
        if (money < MBConst.GAME_PLAY_MIN_MONEY)
        {
            MBTopInfomation.Instance.onClickedRefillMoney();
            m_bRefillPopup = true;
        }

        if (MBMissionTickerManager.s_ShowGoAchievement_Waitroom)
            MBMissionTickerManager.Instance.ShowGoAchievement();

        MBTopInfomation.Instance.MoveContentsScene(true);
        NetChannelData();
    }

    public void OffMacthSettingUi()
    {
        if (m_objMatchUi != null)
            m_objMatchUi.gameObject.SetActive(false);
    }

    /// <summary>
    /// Guests toggle their setting panel, and only when the unlimited money option is open for the
    /// mode. Owners get the game-setting prefab, which is created on first use and initialised for
    /// the play type, then toggled afterwards with its data and type refreshed before it is shown.
    /// </summary>
    private void LoadMatchUi()
    {
        if (m_myWaitUi.WaitUserType == FM_WAIT_USER_TYPE.Guest)
        {
            bool bEnable = false;

            if (WaitPlayType == FM_WAIT_PLAY_TYPE.Rank)
            {
                bEnable = FMGamePlayInfoRank.Instance().IsOpenInfi();
            }
            else
            {
                bEnable = FMGamePlayInfoFriendly.Instance().IsOpenInfi();
            }

            if (m_objGuestInfiSetting != null && bEnable)
            {
                if (m_objGuestInfiSetting.gameObject.activeInHierarchy)
                {
                    m_objGuestInfiSetting.gameObject.SetActive(false);
                }
                else
                {
                    m_objGuestInfiSetting.Init();
                    m_objGuestInfiSetting.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (m_matchselect == null)
            {
                string prefebname = "Popup_GameSetting_190619";
                m_objMatchUi = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_PREFAB_PATH + prefebname, m_widgetCENTER.gameObject);
                m_objMatchUi.transform.localScale = Vector3.one;
                MBUtil.SetLayerIncludeChild(m_objMatchUi, (int)MB_LAYER.UI_POPUP);
                m_matchselect = m_objMatchUi.GetComponent<FMMatchSelectManager>();
                m_matchselect.Init(WaitPlayType);
            }
            else
            {
                if (m_objMatchUi.activeInHierarchy)
                {
                    m_objMatchUi.SetActive(false);
                }
                else
                {
                    if (m_matchselect != null)
                    {
                        m_matchselect.SetDataUI();
                    }
                    m_objMatchUi.SetActive(true);

                    m_matchselect.SetWaitRoomType(WaitPlayType);
                }
            }
        }
    }

    /// <summary>
    /// Sends the pass purchase over HTTP and handles success only. The ticket flag is always set on
    /// success. With the pass popup open it refreshes the popup and closes its buy popup. Otherwise
    /// it shows last season's rewards if there are any, plus a success popup whose OK button opens
    /// the season pass.
    /// </summary>
    public void RequestSeasonPassBuyItem(MBShopItem item, IAPReceipt info = null, System.Action<NetResponse> onResult = null)
    {
        bool isFree = item.isFreePack;
        BuyItemResponse onresp = new BuyItemResponse();
        onresp.onDone = (result) =>
        {
            if (result.isSuccess())
            {
                if (m_passPop != null)
                {
                    MBUserInfo.Instance.SeasonPass.HasPassTicket = true;

                    // 시즌패스 프리패스권 구매완료
                    m_passPop.InitSeasonPass(false);
                    if (m_passPop.PassBuyPopup != null)
                    {
                        m_passPop.PassBuyPopup.OnClickClose();
                    }

                    string strContent = string.Format(MBText.popup_shop_package_success_title, item.sName);
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, strContent);
                }
                else
                {
                    MBUserInfo.Instance.SeasonPass.HasPassTicket = true;

                    if (MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic != null
                        && MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic.Count > 0)
                    {
                        MBUIStateManager.Instance.PushSeasonRewardPopup(gameObject.transform);
                    }

                    string strContent = string.Format(MBText.popup_shop_package_success_title, item.sName);
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, strContent);

                    popup.m_onBtn0 = () =>
                    {
                        OnClickSeasonPass();
                    };
                }
            }
        };

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, onresp, false));
    }

    /// <summary>
    /// Ignored during the beginner Ready step and while matching runs.
    /// </summary>
    public void OnClickedLoadMatchUi()
    {
        if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Ready)
        {
            if (!IsMatchStarting)
            {
                LoadMatchUi();
            }
        }
    }

    public void OnclickedAnchor()
    {
        m_widgetLT.ResetAnchors();
        m_widgetTOP.ResetAnchors();
        m_widgetRT.ResetAnchors();
        m_widgetRight.ResetAnchors();
        m_widgetBottom.ResetAnchors();
        m_widgetLB.ResetAnchors();
        m_widgetLEFT.ResetAnchors();
        m_widgetCENTER.ResetAnchors();
    }

    /// <summary>
    /// Purchasing is initialised only in builds without a free shop. The popup is stored so that
    /// ClosePopup and RequestSeasonPassBuyItem can reach it.
    /// </summary>
    public void OnClickSeasonPass()
    {
        if (!MBBuildSetting.IS_FREE_SHOP)
            FMIAPManager.Instance().InitializePurchasing();

        m_passPop = MBUIStateManager.Instance.PushPopupSeasonPass(transform, false);
    }

    /// <summary>
    /// Each guide button's active state is flipped on its own, so the two stay in the same relative
    /// state.
    /// </summary>
    public void OnClickModeGuide()
    {
        OriginModeGuideButton.gameObject.SetActive(!OriginModeGuideButton.gameObject.activeSelf);
        SpeedModeGuideButton.gameObject.SetActive(!SpeedModeGuideButton.gameObject.activeSelf);
    }

    public void OnClickOriginModeGuide()
    {
        MBUIStateManager.Instance.PushMatchGuidePopup(this.gameObject.transform, true);
    }

    public void OnClickSpeedModeGuide()
    {
        MBUIStateManager.Instance.PushMatchGuidePopup(this.gameObject.transform, false);
    }

    /// <summary>
    /// Collects every pass-reward tier at or below the current score in each group whose first tier
    /// has been reached, and shows the grade-up pass guide only if at least one was found.
    /// </summary>
    public void OnClickDebug1()
    {
        Dictionary<int, List<SeasonTierInfo>> tierGroups = MBUserInfo.Instance.SeasonPass.SeasonTierGroupDic;
        int curTotalScore = MBUserInfo.Instance.SeasonPass.UserTotalPoint;

        List<SeasonTierInfo> lsGradeUpReward = new List<SeasonTierInfo>();
        foreach (var tierGroup in tierGroups)
        {
            if (curTotalScore >= tierGroup.Value[0].Score)
            {
                for (int i = 0; i < tierGroup.Value.Count; i++)
                {
                    if (curTotalScore >= tierGroup.Value[i].Score)
                    {
                        if (tierGroup.Value[i].IsPassReward)
                        {
                            lsGradeUpReward.Add(tierGroup.Value[i]);
                        }
                    }
                }
            }
        }

        if (lsGradeUpReward.Count > 0)
        {
            MBUIStateManager.Instance.PushSeasonGradeUpPassGuidePopup(this.gameObject.transform, lsGradeUpReward);
        }
    }

    public void OnClickDebug2()
    {
        MBUIStateManager.Instance.PushSeasonPassGuidePopup(transform);
    }

    /// <summary>
    /// Waits one frame and then applies the same guide rule as SettingSeasonGradeEffect: the newbie
    /// flag, or a new month without a pass ticket.
    /// </summary>
    private IEnumerator CoOpenSeasonPassGuide()
    {
        yield return new WaitForEndOfFrame();
        int nNewbieCheck = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID("NewbieSeasonPassGuideView"), 0);
        int nLastGuideViewMonth = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID("LastSeasonPassGuideViewMonth"), 0);

        if ((nLastGuideViewMonth != DateTime.Now.Month && !MBUserInfo.Instance.SeasonPass.HasPassTicket) || nNewbieCheck == 1)
        {
            MBUIStateManager.Instance.PushSeasonPassGuidePopup(transform);
        }
    }

    /// <summary>
    /// Text shown in the debug panel's fields. OnGUI parses each non-empty one into the matching
    /// integer below.
    /// </summary>
    string strMaxTurn = "15";
    string strGoldKey = "7";
    string strDiceCheat = "1";
    string strBDSkill = "1";
    string strRoomItem = "5";
    string strMissionId = "0";
    string strSPMissionId = "0";
    string strNorMissionTurn = "0";
    string strSkillIdx = "0";
    string strSPMissionTurn = "0";
    string strLucky = "0";
    string strLoginTime = "2018.01.01";

    int m_cheatMaxTurn = 20;
    int m_cheatGoldKey;
    bool m_cheatIsAi;
    int m_cheatBuildSkill = 1;
    int m_cheatRoomItem;
    int m_cheatMissionId;
    int m_cheatSPMissionId;
    int m_cheatSPMissionTurn;
    int m_cheatNorMissionTurn;
    int m_cheatSkillId;
    int m_cheatLucky;
    int m_cheatBuilding;
    bool bCheatView = true;

    /// <summary>
    /// Debug panel, drawn only while bCheatView and the global cheat flag are both set. Label and
    /// field pairs run in two columns 150 apart and move down 50 per row. Each edit is parsed into
    /// its integer field on every GUI pass.
    /// </summary>
    public void OnGUI()
    {
        if (bCheatView == false)
            return;

        if (MBGlobal.Instance().m_bCheat)
        {
            Rect kRect = new Rect(MBConst.GAME_WIDTH - 200.0f, MBConst.GAME_HEIGHT - 100.0f, 100.0f, 100.0f);
            kRect.y += 200.0f;
            GUI.contentColor = Color.white;

            kRect = new Rect(0, 100, 100f, 50f);
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(kRect), "Turn");
            kRect.y += 50f;
            GUI.contentColor = Color.white;
            strMaxTurn = MBGUI.TextArea(kRect, strMaxTurn);
            if (strMaxTurn != null && strMaxTurn.Length > 0)
                m_cheatMaxTurn = int.Parse(strMaxTurn);

            kRect.x = 150;
            kRect.y -= 50f;
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(kRect), "GoldKey");
            kRect.y += 50f;
            GUI.contentColor = Color.white;
            strGoldKey = MBGUI.TextArea(kRect, strGoldKey);
            if (strGoldKey != null && strGoldKey.Length > 0)
                m_cheatGoldKey = int.Parse(strGoldKey);

            kRect.x = 0;
            kRect.y += 50f;
            kRect.width = 150;
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(kRect), "RoomItem");
            kRect.y += 50f;
            kRect.width = 100;
            GUI.contentColor = Color.white;
            strRoomItem = MBGUI.TextArea(kRect, strRoomItem);
            if (strRoomItem != null && strRoomItem.Length > 0)
                m_cheatRoomItem = int.Parse(strRoomItem);

            kRect.x = 150;
            kRect.y -= 50f;
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(kRect), "Dice");
            kRect.y += 50f;
            GUI.contentColor = Color.white;
            strDiceCheat = MBGUI.TextArea(kRect, strDiceCheat);
            if (strDiceCheat != null && strDiceCheat.Length > 0)
                m_cheatBuildSkill = int.Parse(strDiceCheat);


            kRect.x = 0;
            kRect.y += 50f;
            GUI.contentColor = Color.black;
            kRect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(kRect), "MissionId");
            kRect.y += 50f;
            kRect.width = 100;
            GUI.contentColor = Color.white;
            strMissionId = MBGUI.TextArea(kRect, strMissionId);
            if (strMissionId != null && strMissionId.Length > 0)
                m_cheatMissionId = int.Parse(strMissionId);

            kRect.x = 150;
            kRect.y -= 50f;
            GUI.contentColor = Color.black;
            kRect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(kRect), "SPMissionId");
            GUI.contentColor = Color.white;
            kRect.y += 50f;
            kRect.width = 100;
            strSPMissionId = MBGUI.TextArea(kRect, strSPMissionId);
            if (strSPMissionId != null && strSPMissionId.Length > 0)
                m_cheatSPMissionId = int.Parse(strSPMissionId);


            kRect.x = 0;
            kRect.y += 50f;
            GUI.contentColor = Color.black;
            kRect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(kRect), "MissionTurn");
            kRect.y += 50f;
            kRect.width = 100;
            GUI.contentColor = Color.white;
            strNorMissionTurn = MBGUI.TextArea(kRect, strNorMissionTurn);
            if (strNorMissionTurn != null && strNorMissionTurn.Length > 0)
                m_cheatNorMissionTurn = int.Parse(strNorMissionTurn);


            kRect.x = 150;
            kRect.y -= 50f;
            GUI.contentColor = Color.black;
            kRect.width = 200;
            GUI.Label(MBUtil.GetResizedRect(kRect), "SPMissionTurn");
            kRect.y += 50f;
            kRect.width = 100;
            GUI.contentColor = Color.white;
            strSPMissionTurn = MBGUI.TextArea(kRect, strSPMissionTurn);
            if (strSPMissionTurn != null && strSPMissionTurn.Length > 0)
                m_cheatSPMissionTurn = int.Parse(strSPMissionTurn);

            kRect.x = 0;
            kRect.y += 50f;
            GUI.contentColor = Color.black;
            kRect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(kRect), "SKillIdx");
            kRect.y += 50f;
            kRect.width = 100;
            GUI.contentColor = Color.white;
            strSkillIdx = MBGUI.TextArea(kRect, strSkillIdx);
            if (strSkillIdx != null && strSkillIdx.Length > 0)
                m_cheatSkillId = int.Parse(strSkillIdx);


            kRect.x = 150;
            kRect.y -= 50f;
            GUI.contentColor = Color.black;
            kRect.width = 200;
            GUI.Label(MBUtil.GetResizedRect(kRect), "LuckyIdx");
            kRect.y += 50f;
            kRect.width = 100;
            GUI.contentColor = Color.white;
            strLucky = MBGUI.TextArea(kRect, strLucky);
            if (strLucky != null && strLucky.Length > 0)
                m_cheatLucky = int.Parse(strLucky);

            kRect.x = 0;
            kRect.y += 80f;
            kRect.width = 200;
            GUI.contentColor = Color.black;
            // Both buttons copy the fields into a 14-byte array, mark cheats on and store the
            // array globally. The two arrays differ only at index 6. VIEW OFF hides the panel for
            // the rest of this component's life.
            if (GUI.Button(MBUtil.GetResizedRect(kRect), "CHEAT Me"))
            {
                byte[] cheat = new byte[14];
                cheat[0] = (byte)m_cheatMaxTurn;
                cheat[1] = (byte)(m_cheatGoldKey + 1);
                cheat[2] = (byte)m_cheatBuildSkill;
                if (m_cheatIsAi)
                {
                    cheat[3] = 1;
                }
                else
                {
                    cheat[3] = 0;
                }
                cheat[4] = (byte)m_cheatRoomItem; // 아이템 강제 세팅
                cheat[5] = (byte)m_cheatMissionId;
                cheat[6] = 0;   // 나만
                cheat[7] = (byte)m_cheatBuilding;
                cheat[8] = (byte)m_cheatSPMissionId;
                cheat[9] = (byte)m_cheatNorMissionTurn;
                cheat[10] = (byte)m_cheatSPMissionTurn;
                cheat[11] = (byte)m_cheatSkillId;
                cheat[12] = 0;
                cheat[13] = (byte)m_cheatLucky;

                MBGamePlayManager.Instance().IsCheatOn = true;
                MBGlobal.Instance().cheatbyte_data = cheat;
            }
            kRect.y += 80.0f;
            if (GUI.Button(MBUtil.GetResizedRect(kRect), "CHEAT All"))
            {
                byte[] cheat = new byte[14];
                cheat[0] = (byte)m_cheatMaxTurn;
                cheat[1] = (byte)(m_cheatGoldKey + 1);
                cheat[2] = (byte)m_cheatBuildSkill;
                if (m_cheatIsAi)
                {
                    cheat[3] = 1;
                }
                else
                {
                    cheat[3] = 0;
                }
                cheat[4] = (byte)m_cheatRoomItem;
                cheat[5] = (byte)m_cheatMissionId;
                cheat[6] = 1;
                cheat[7] = (byte)m_cheatBuilding;
                cheat[8] = (byte)m_cheatSPMissionId;
                cheat[9] = (byte)m_cheatNorMissionTurn;
                cheat[10] = (byte)m_cheatSPMissionTurn;
                cheat[11] = (byte)m_cheatSkillId;
                cheat[12] = 0;
                cheat[13] = (byte)m_cheatLucky;

                MBGamePlayManager.Instance().IsCheatOn = true;
                MBGlobal.Instance().cheatbyte_data = cheat;
            }
            kRect.y += 80.0f;
            if (GUI.Button(MBUtil.GetResizedRect(kRect), "VIEW OFF"))
            {
                bCheatView = false;
            }

            kRect.y += 80.0f;
            if (GUI.Button(MBUtil.GetResizedRect(kRect), "Clicked Chat"))
            {
            }
        }
    }
}
