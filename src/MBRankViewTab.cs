/*
 * Runs the ranking tab, which shows either the friend ranking (tab 0) or the top-ranker list (tab
 * 1) in an optimized scrolling grid. Network coroutines refresh the data, and SetRankView rebuilds
 * the view: it clears the grid, builds m_ListRank, creates one grid element per list entry and
 * registers UpdateRankElement as the grid's per-element callback, which fills each cell from
 * m_ListRank by the same index. Start registers the friend-point listener and starts the first
 * load. Update polls every frame: it redraws the reset countdown once per second and starts a
 * friend resync when the shared NeedToSynRankingFriend flag asks for one. m_myRankIdx,
 * m_isFriendList and the selected index link list building, scrolling and the user-info popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MBRankViewTab : MonoBehaviour {

    // 랭킹.
	public MBGridOptimized m_gridRanking;
    public UIScrollView m_scrollRanking;
    public TweenScale m_RankTabMoveTween = null;        // 랭킹, 보드 바에 애니메이션

    // SNS 가입 유도 레이어
    public GameObject m_LayerSocial;
    public MBUiTab m_uiTabRank;

    // 우정포인트
    public MBUIBinder m_UiBinderFriendPoint;
    public UILabel m_RankResetTime;

    // 랭킹 탭 번호.
    [HideInInspector] public int currentTabIndex = 0;

    /// <summary>
    /// Drives the slide-in animation of invite rows: while updateType is INSERT_ANI each
    /// SetInviteBT call uses iAniCount to stagger its tween delay.
    /// </summary>
    private class RankAniInfo
    {
        public enum GridUpdateType
        {
            NONE = 0,
            INSERT_ANI,
        }

        public GridUpdateType updateType;
        /// <summary>
        /// Incremented once per animated invite row, so the rows start 0.1 s, 0.2 s, 0.3 s ...
        /// after the grid fills.
        /// </summary>
        public int iAniCount = 0;

        public RankAniInfo() { }

        /// <summary>
        /// Resetting the counter with the type restarts the stagger at 0.1 s for every rebuilt
        /// view.
        /// </summary>
        public void SetType(GridUpdateType type)
        {
            updateType = type; iAniCount = 0;
        }
    }

	// 랭킹 리스트.
	public List<MBFriendInfo> ListRank { get { return m_ListRank; } }
	/// <summary>
	/// Entries in display order; index i is grid element i. In friend mode it may hold placeholder
	/// entries with strUID "-2"; in world mode index 0 is always the current user.
	/// </summary>
	private List<MBFriendInfo> m_ListRank = new List<MBFriendInfo>();
    /// <summary>
    /// Friends who played this week; SetRankFriend sorts them by score and numbers them before they
    /// go into m_ListRank.
    /// </summary>
    private List<MBFriendInfo> m_ListRankBuff = new List<MBFriendInfo>();
    /// <summary>
    /// Friends with no score this week and a usable nickname; they follow the scored friends in
    /// m_ListRank.
    /// </summary>
    private List<MBFriendInfo> m_ListRankNoScore = new List<MBFriendInfo>();
    /// <summary>
    /// -1 means no row is selected; SetSelectRankElement ignores values at or past the list end.
    /// </summary>
    private int _selectedRankIndex = -1;
    private RankAniInfo _gridRankingInfo = new RankAniInfo();

    // 랭킹 UI정보창.
    [HideInInspector]
    public Popup_UserInfo m_userInfo;
    public UILabel m_myScore;

    GameObject m_MyRankObj = null;
	/// <summary>
	/// Index of the current user in m_ListRank, used to scroll the grid to the user's own row.
	/// </summary>
	private int m_myRankIdx = 0;
    private bool m_isUp = false;
    /// <summary>
    /// True after SetRankFriend and false after SetRankWorld; it chooses the cell layout in
    /// UpdateRankElementUserInfo and tells ResetRank which view to rebuild.
    /// </summary>
    private bool m_isFriendList = false;
    private bool hasDummyInfo = false;
    private MBRankReward curRankReward;

    // 카카오 이벤트 기간중에는 이벤트로 대치.
    public bool m_isKakaoEventTimeForEvent = false;
    public KakaoOptionParam m_kakaoOptionParamEvent;

	/// <summary>
	/// Setup order matters: the listener is registered before the first friend-point refresh, and
	/// the friend request starts before OnInit draws the view from whatever data is already
	/// present.
	/// </summary>
	void Start()
	{
        if (MBGlobal.Instance().m_MainFrame == null)    // OnDestroy() 또는 InitMenu()타이밍에 실행되는 버그 방지
            return;

		// 랭킹 뷰 정보.
        m_LayerSocial.SetActive(false);

        // OnInit below switches the tab to index 0 again before the first view is built.
        m_uiTabRank.Set(1, false);

        // 데이터 리스너 등록
        MBUserInfo.Instance.nFriendPoint.m_onChangeDelegate += RefreshFriendPoint;

        // 우정포인트 갱신 -> 콜백 등록 이후에 실행
        RefreshFriendPoint(MBUserInfo.Instance.nFriendPoint.Val);

        UpdateRankResetTime();

        // Uses the cooldown, so reopening the tab within the cooldown window shows cached data and
        // does not send another request.
        StartCoroutine(ResetRankFriend(true));

        OnInit();

        // Stays false until the first drag of the scroll view seen in Update.
        mIsArrowReady = false;

        // Update kakao local data.
        LeaderBoardForKakao.SetInfo("nickName", MBUserInfo.Instance.strNickname);
        LeaderBoardForKakao.SetInfo("profileURL", MBUserInfo.Instance.ProfileURL);
        LeaderBoardForKakao.SetInfo("profileOption", MBGlobal.Instance().SettingData.m_bIsOpenProfile == true ? "1" : "0");        

        // 카카오 친구, 월드 랭킹 불러옴 (월드 탭은 TopRankers를 보여줌)
        LeaderBoardForKakao.GetFriendsRank();
        LeaderBoardForKakao.GetTopRank();
	}

    /// <summary>
    /// Whole seconds of real time; the reset label is only redrawn when this value changes, e.g.
    /// from 12.9 to 13.0.
    /// </summary>
    int tick = 0;
    public void Update()
    {
        if (tick != (int)Time.realtimeSinceStartup)
        {
            tick = (int)Time.realtimeSinceStartup;
            UpdateRankResetTime();
        }

        // 1 asks for a resync. ResetRankFriend sets the flag to 2 before its first yield, so later
        // frames do not start a second coroutine while the request is in flight.
        if (MBUserInfo.Instance.NeedToSynRankingFriend == 1)
        {
            StartCoroutine(ResetRankFriend());
        }

        if (!mIsArrowReady && m_scrollRanking.isDragging)
        {
            mIsArrowReady = true;
        }
    }

    /// <summary>
    /// Friend tab jumps to the user's own row; any other tab goes back to the top of the list.
    /// </summary>
    public void CenterMyRanking()
    {
        if (m_uiTabRank.SelectIndex == 0)
        {
            m_gridRanking.SetScroll(m_myRankIdx);
        }
        else
        {
            m_gridRanking.ScrollView.ResetPosition();
        }
    }

    // 랭킹 요청.
    public IEnumerator ResetRankFriend(bool bUseCoolTime = false)
    {
        // With the cooldown, a previous request at time T blocks new requests until Time.time
        // exceeds T plus COOTIME_REQUESTFRIENDSLISTWORLD; a stored time of 0 means no request yet.
        float fCurTime = Time.time;
        // 쿨타임, 딜레이 설정
        if ( bUseCoolTime == true )
        {
            if (MBMainFrame.s_fRequestFuncFriendsListWorldTime == 0f || fCurTime > MBMainFrame.s_fRequestFuncFriendsListWorldTime + MBConst.COOTIME_REQUESTFRIENDSLISTWORLD)
            {
                MBMainFrame.s_fRequestFuncFriendsListWorldTime = fCurTime;
            }
            else
            {
                yield break;
            }
        }
        else
        {
            // A forced request still records its time, so the next cooled request measures from
            // it.
            MBMainFrame.s_fRequestFuncFriendsListWorldTime = fCurTime;
        }

        MBUserInfo.Instance.NeedToSynRankingFriend = 2;

        MBUserInfo.Instance.m_detailInfo = null;

        // The request runs on the main frame's coroutine runner, and the view is redrawn only
        // after it finishes.
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendsListWorld());

        RefreshRankView();

        // Set back to 0 only after the redraw, so Update cannot start another sync in between.
        MBUserInfo.Instance.NeedToSynRankingFriend = 0;
    }

    void OnLevelWasActivated(MB_SCENE scene)
    {
    }

    /// <summary>
    /// Shows the seconds left until rankResetTime. Once that time has passed, the label is pinned
    /// at zero and one full ranking reload starts.
    /// </summary>
    public void UpdateRankResetTime()
    {
        long rankResetTimeout = MBGlobal.Instance().rankResetTime - MBUtil.UnixTimeNow();
        
        // api 호출이 늦게와서 0초 이하로 떨어질때 다시 랭킹 정보 요청
        if (rankResetTimeout < 0)
        {
            rankResetTimeout = 0;
            // Update calls this every second, so the flag keeps a negative countdown from starting
            // a new ResetRank each second until the reload ends.
            if (getRankInfo == false)
            {
                getRankInfo = true;
                StartCoroutine(ResetRank());
            }
        }

        m_RankResetTime.text = MBUtil.TimestampToLangStr(rankResetTimeout, true, true);
    }

    private bool getRankInfo = false;
    /// <summary>
    /// Reloads user info, week time and SNS friends in that order, then rebuilds the view that was
    /// shown last. The world data is fetched again only when the friend list was not on screen.
    /// </summary>
    public IEnumerator ResetRank()
    {
        MBUserInfo.Instance.m_detailInfo = null;

        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo());
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncWeekTime());

        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends));

        // m_isFriendList records the view built last, not the tab selected now.
        if (m_isFriendList == false)
        {
            yield return StartCoroutine(MBRankingWorld.RequestHttp(this));
            SetRankView(1);
        }
        else
        {
            SetRankView(0);
        }

        getRankInfo = false;
    }

    /// <summary>
    /// Removes the callback from the user-info singleton so friend-point changes no longer reach
    /// this component once it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        UnsetUserData();
    }

    // 생성시 동기화.
    public void OnInit()
    {
        if (MBGlobal.Instance().m_MainFrame == null)    // OnDestroy() 또는 InitMenu()타이밍에 실행되는 버그 방지
            return;

		// A popup left open from an earlier visit is hidden before the view is rebuilt.
		if (m_userInfo != null) m_userInfo.gameObject.SetActive(false);

        // Always opens on the friend tab, so the next line builds the friend ranking.
        m_uiTabRank.Set(0, false);

        SetRankView(m_uiTabRank.SelectIndex);

		RefreshFriendPoint(MBUserInfo.Instance.nFriendPoint.Val);
	}

    // SNS 친구 선물 보내기에 따른 UI 변경.
    public void RefreshRankView_Ticket(string socialUserID)
    {
        // Walks the live grid elements and disables the send button on the first cell whose social
        // user ID matches. Cells without a game object, an ElementRankUser or user info are
        // skipped.
        for (int index = 0; index < m_gridRanking.Elements.Count; index++)
        {
            GameObject obj = m_gridRanking.Elements[index].gameObject;
            if (obj == null)
            {
                continue;
            }

            ElementRankUser element = obj.GetComponent<ElementRankUser>();
            if (element == null || element.GetUserInfo() == null)
            {
                continue;
            }

            if (element.GetUserInfo().socialInfo != null && element.GetUserInfo().socialInfo.UserID  == socialUserID)
            {
                element.SetSendBT(ElementRankUser.eGiftState.kDisable);
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds whichever tab is selected from the current data and refreshes the friend-point
    /// display.
    /// </summary>
    public void RefreshRankView()
    {
        // 랭킹 view 갱신
        SetRankView(m_uiTabRank.SelectIndex);
        
        RefreshFriendPoint(MBUserInfo.Instance.nFriendPoint.Val);
    }

    public void OnClickedFriendPoint()
    {
        MBUIStateManager.Instance.PushGiftPopup(MBUtil.GetScene010UIRoot());
    }



    // 데이터 동기화 해제.
    void UnsetUserData()
    {
        // Pairs with the subscription made in Start.
        MBUserInfo.Instance.nFriendPoint.m_onChangeDelegate -= RefreshFriendPoint;
    }

    /// <summary>
    /// 우정포인트 정보 갱신
    /// </summary>
    void RefreshFriendPoint(int nPoint)
    {
        // A zero maximum would break both the modulo and the slider ratio below, so the display is
        // left unchanged.
        if (MBDesignData.friendPointMax == 0)
            return;

        // Keeps only the progress toward the next box, e.g. 250 points with a maximum of 100
        // becomes 50, shown as "50/100" with the slider at 0.5.
        nPoint %= MBDesignData.friendPointMax;

        // Number of boxes the point cap allows, e.g. 1000 / 100 = 10. Once nGiftBox reaches it,
        // label 0 is blanked and label 2 shows the max-count text.
        int nCurBoxCount = MBGlobal.Instance().m_fp_point_max / MBGlobal.Instance().m_fp_point_box;
        if (nCurBoxCount <= MBUserInfo.Instance.nGiftBox)
        {
            m_UiBinderFriendPoint.GetUI<Transform>(0).GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            m_UiBinderFriendPoint.GetUI<Transform>(0).GetComponent<UILabel>().text = nPoint.ToString() + "/" + MBDesignData.friendPointMax.ToString();
        }

        // 우정포인트가 0일 때 프로그래스 바가 보이지 않도록 처리
        if (nPoint == 0)
        {
            // Binder slot 1 is the progress bar object; slot 0 is the point label and slot 2 the
            // box label.
            m_UiBinderFriendPoint.GetUI<Transform>(1).gameObject.SetActive(false);
        }
        else
        {
            m_UiBinderFriendPoint.GetUI<Transform>(1).gameObject.SetActive(true);
            m_UiBinderFriendPoint.GetUI<Transform>(1).GetComponent<UISlider>().value = (float)nPoint / (float)MBDesignData.friendPointMax;
        }

        if (nCurBoxCount <= MBUserInfo.Instance.nGiftBox)
        {
            m_UiBinderFriendPoint.GetUI<Transform>(2).GetComponent<UILabel>().text = MBText.giftbox_getFP_max_count;
        }
        else
        {
            m_UiBinderFriendPoint.GetUI<Transform>(2).GetComponent<UILabel>().text = string.Format("{0}개", MBUserInfo.Instance.nGiftBox);
        }
    }
    
    /// <summary>
    /// Central rebuild used by both tabs and by every refresh path. It resets the selection, popup
    /// and grid before filling in the chosen ranking, then sets the user's own score label.
    /// </summary>
    public void SetRankView(int index)
    {
        mIsArrowReady = false;

        currentTabIndex = index;

        // Closing and clearing first keeps stale rows, selections and grid callbacks from the
        // previous tab out of the new view.
        CloseUserInfoView();
        RankViewClear();

        switch (index)
        {
            case 0:
                // The result becomes bOnlyMyInfo, which makes CoGridPosition keep the current
                // scroll position instead of jumping to the user's row.
                bool isGetSocial = SetSocialView(true);
                SetRank(MBUserInfo.Instance.listGameFriends, isFriendList: true, bOnlyMyInfo: isGetSocial, isCenter: true);
                break;
            
            case 1:
                SetTopRanking();
                break;
        }

        // Not playing this week takes precedence over any stored score. Exact zero and scores of
        // magnitude 10,000 or more are formatted unchanged, e.g. 5,000 shows as 1 and -3,000 as
        // -1.
        if (MBUserInfo.Instance.bPlayThisWeek == false)
        {
            m_myScore.text = MBText.rankingboard_rank_No_score_text;
        }
        else if (MBUserInfo.Instance.dScore < 10000 && MBUserInfo.Instance.dScore > 0)
        {
            m_myScore.text = MBUtil.GetMoneyStringTwoLayer(1);     // 10,000원 이하인 경우 1원으로 표시
        }
        else if (MBUserInfo.Instance.dScore > -10000 && MBUserInfo.Instance.dScore < 0)
        {
            m_myScore.text = MBUtil.GetMoneyStringTwoLayer(-1);    // -10,000원 이상인 경우 -1원으로 표시 
        }
        else
        {
            m_myScore.text = MBUtil.GetMoneyStringTwoLayer(MBUserInfo.Instance.dScore);
        }
    }

    // 랭킹 클리어.
    void RankViewClear()
    {
        // The callbacks are cleared so the grid cannot call back into rows of the list being
        // rebuilt.
        m_ListRank.Clear();

        m_gridRanking.RemoveAll();
        m_gridRanking.ResetViewElements();

        m_gridRanking.OnElementUpdate = null;
        m_gridRanking.OnSteadyElementUpdate = null;
    }

    /// <summary>
    /// Returns true without touching the layer when the server friend list is missing. Otherwise
    /// the login layer shows only when it was requested, the friend list is empty and no social
    /// login is active; e.g. (true, 0 friends, logged out) shows it and returns true.
    /// </summary>
    private bool SetSocialView(bool bVisible)
	{
        if (LeaderBoardForKakao.FriendRanksGameServer == null)
        {
            return true;
        }
		else
        {
			if (bVisible && LeaderBoardForKakao.FriendRanksGameServer.Count == 0)
			{
				bVisible = true;
			}
			else
			{
				bVisible = false;
			}

			if (MBUserInfo.Instance.IsCurrentSocialLogin() == true)
				bVisible = false;

			// 친구게임 로그인 레이어 보이기.
			m_LayerSocial.SetActive(bVisible == true);

			// 버튼에도 이벤트 처리.
			if (bVisible == true)
				SocialExtension.SetLoginBT(m_LayerSocial);

			return bVisible;
		}
	}

    /// <summary>
    /// Reset on every rebuild and set once the user first drags the list.
    /// </summary>
    private bool mIsArrowReady = false;
    private int rebuildGameRecordPanel = 0;

    /// <summary>
    /// Builds the world list. With isCenter, entries whose strUID has fewer than two characters are
    /// dropped. The rest are sorted by SortByFriendRanking, and the current user is put at index 0.
    /// </summary>
    void SetRankWorld(List<MBFriendInfo> listUsers, bool bOnlyMyInfo = false, bool isCenter = true)
    {
        m_isFriendList = false;
        hasDummyInfo = false;

        _gridRankingInfo.SetType(RankAniInfo.GridUpdateType.INSERT_ANI);

        // Only cells filled during the first 0.1 s use the slide-in animation; later refreshes
        // place rows directly.
        MBGlobal.Instance().DelayFunc(0.1f, () => { _gridRankingInfo.SetType(RankAniInfo.GridUpdateType.NONE); });

        MBUserInfo mbMe = MBUserInfo.Instance;

        MBRankingWorld.Sort();

        m_ListRank.Clear();

        for (int i = 0; i < listUsers.Count; i++)
        {
            MBFriendInfo friend = listUsers[i];
            // For example, a strUID of "7" is skipped while "-2" or longer IDs are kept.
            // SetTopRanking passes isCenter false, so the filter does not apply there.
            if (isCenter && friend.strUID.Length < 2)
            {
                continue;
            }
            
            m_ListRank.Add(friend);
        }

        m_ListRank.Sort(SortByFriendRanking);
        // Inserted after sorting, so the user's own row leads the list regardless of score.
        m_ListRank.Insert(0, MBUserInfo.Instance);

		m_gridRanking.OnElementUpdate = UpdateRankElement;

        // 내 정보는 맨 앞에 있도록 함. 
        int index = 0;
        // Both branches insert the same element type, so the grid gets exactly one element per
        // list entry. m_myRankIdx ends at the last entry IsMe accepts and keeps its old value if
        // none matches.
        foreach (MBFriendInfo user in m_ListRank)
        {
            if (IsMe(user))
            {
                m_gridRanking.InsertObject(m_gridRanking.m_objElements.Count, 0);
            }
            else
            {
                m_gridRanking.InsertObject(m_gridRanking.m_objElements.Count, 0);
            }

            if (IsMe(user))
            {
                m_myRankIdx = index;
            }

            index++;
        }

        // Positions are reset and the scroll set before the visible cells are redrawn, either at
        // the user's row or at the top.
        if (isCenter == true)
        {
            // 꾸물거리는 현상 방지를 위해서 스크롤 위치 세팅후
            // 다시 콜백 호출.
            m_gridRanking.resetPosAll();
            m_gridRanking.SetScroll(m_myRankIdx);

            m_gridRanking.UpdateViewingElements();
        }
        else
        {
            m_gridRanking.resetPosAll();
            m_gridRanking.ScrollView.ResetPosition();

            m_gridRanking.UpdateViewingElements();
        }
        // Scrolling is only enabled for more than two rows.
        m_scrollRanking.enabled = m_ListRank.Count > 2;
    }

    /// <summary>
    /// Builds the friend ranking. Server entries take online status from the game-friend list and
    /// are split into scored and unscored friends, with the current user added once. The scored
    /// list is ranked, m_ListRank is concatenated, and grid elements are reused, added or removed
    /// to match it.
    /// </summary>
    public void SetRankFriend(List<MBFriendInfo> listUsers, bool bOnlyMyInfo = false)
    {
        SetWorldRankingBT(false);

        // 친구순위 페이지에서 사용을 위한 소셜 아이콘 이벤트, 소셜 데이터 정보수신.
        m_isKakaoEventTimeForEvent = MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.social_Event_Icon);
        m_kakaoOptionParamEvent = MBUtil.GetKakaoParamsForEvent(eKaKaoEventType.social_Event_Icon);

        m_isFriendList = true;
        hasDummyInfo = false;

        // 랭킹페이지 보여질때 항상 내 정보보이게...
        _gridRankingInfo.SetType(RankAniInfo.GridUpdateType.INSERT_ANI);

        MBGlobal.Instance().DelayFunc(0.1f, () => { _gridRankingInfo.SetType(RankAniInfo.GridUpdateType.NONE); });

        MBUserInfo mbMe = MBUserInfo.Instance;

        // The shared friend ranking store is refilled from the caller's list before any sorting.
        MBRankingFriend.Clear();
        MBRankingFriend.AddRange(listUsers);

        MBRankingFriend.Sort();

        m_ListRank.Clear();
        m_ListRankBuff.Clear();
        m_ListRankNoScore.Clear();

		if (LeaderBoardForKakao.FriendRanksGameServer != null)
        {
            // 추가 한 번더 체크.
            // SDK, 게임 쿼리 포함 될때의 버퍼의 하트정보(sp두 개)와 이전 하트정보(sp 하나)가 포함 되어있을 경우
            // 이전 하트정보를 갱신 시키기 위해 추가.
            foreach (var user in LeaderBoardForKakao.FriendRanksGameServer)
            {
                MBFriendInfo buffUser = user.Value;
                // Matched by strUID against the game-friend list, a linear search for each server
                // entry.
                MBFriendInfo finder = MBUserInfo.Instance.listGameFriends.Find(a => a.strUID == buffUser.strUID);

                if (finder != null)
                {
                    // Only a non-offline status is copied, so an offline entry in the game-friend
                    // list never overwrites the server's status.
                    if (finder.online_location != eGAME_ONLINE_LOCATION.SERVICE_OFFLINE)
                    {
                        buffUser.online_location = finder.online_location;
                    }
                }
            }

            foreach (var user in LeaderBoardForKakao.FriendRanksGameServer)
            {
                MBFriendInfo buffUser = user.Value;

				if (buffUser.bPlayThisWeek == true)
				{
					m_ListRankBuff.Add(buffUser);
				}
                else
                { 
					// The social nickname is preferred; unscored friends still without a nickname
					// are left out of the view.
					if (buffUser.socialInfo != null && string.IsNullOrEmpty(buffUser.socialInfo.NickName) == false)
					{
						buffUser.strNickname = buffUser.socialInfo.NickName;
					}

					if (string.IsNullOrEmpty(buffUser.strNickname) == false)
					{
						m_ListRankNoScore.Add(buffUser);
					}
                }
            }
			// Order: the user first, then the most recent login, then the name; see
			// SortByNoScoreFriends.
			m_ListRankNoScore.Sort(SortByNoScoreFriends);
        }

        if (mbMe != null)
        {
            if (mbMe.bPlayThisWeek == true)
            {
                // IsContainMyInfo stops the user from appearing twice when the server list already
                // contains them.
                if (LeaderBoardForKakao.IsContainMyInfo(m_ListRankBuff) == false)
                {
                    m_ListRankBuff.Add(mbMe);
                }
            }
			else
            {
                if (LeaderBoardForKakao.IsContainMyInfo(m_ListRankNoScore) == false)	// 우선 순위 이유로
				{
					// The list is not sorted again after this insert, so the user stays at the
					// front of the unscored group.
					m_ListRankNoScore.Insert(0, mbMe);
				}
            }
        }

		m_ListRankBuff.Sort(SortByFriendRanking);
        // Ranks ties equally, e.g. scores 500, 500, 300 get ranks 1, 1, 3.
        SetRankNumbering(true, m_ListRankBuff);

		m_gridRanking.OnElementUpdate = UpdateRankElement;

        // The shared buffer mirrors the ranked scored friends only; unscored friends and
        // placeholders are not added.
        LeaderBoardForKakao.FriendRanksGameServerBuffer.Clear();

        foreach (MBFriendInfo user in m_ListRankBuff)
        {
            m_ListRank.Add(user);
            LeaderBoardForKakao.FriendRanksGameServerBuffer.Add(user);
            // Without an SNS connection a placeholder with strUID "-2" follows the user's row; the
            // grid loop below recognizes it by that ID.
            if (IsMe(user) == true && Kakao3.IS_SNS_CONNECT == false)
            {
                MBFriendInfo userDummy = new MBFriendInfo();
                userDummy.strUID = "-2";
                userDummy.dScore = double.MaxValue;      // 차이가 표현되도록 수정.

                m_ListRank.Add(userDummy);

				hasDummyInfo = true;
            }
        }

        foreach (MBFriendInfo user in m_ListRankNoScore)
        {
            m_ListRank.Add(user);

            if (IsMe(user) == true && Kakao3.IS_SNS_CONNECT == false)
            {
                MBFriendInfo userDummy = new MBFriendInfo();
                userDummy.strUID = "-2";
                userDummy.dScore = double.MaxValue;      // 차이가 표현되도록 수정.

				m_ListRank.Add(userDummy);

				hasDummyInfo = true;
            }
        }

        // Element i is kept in step with m_ListRank[i]. Placeholders are appended with type 1;
        // other rows reuse an existing element through SetObject or insert a new one at that
        // index.
        for (int index = 0; index < m_ListRank.Count; index++)
        {
            if (m_ListRank[index].strUID.Equals("-2"))
            {
                m_gridRanking.InsertObject(m_gridRanking.m_objElements.Count, 1);
            }
            else
            {
                if (index < m_gridRanking.Elements.Count)
                {
                    m_gridRanking.SetObject(index, 0, index);            // 각 오브젝트의 엘리먼트 정보가 적용된다.
                }
                else
                {
                    m_gridRanking.InsertObject(index, 0, true);   // 필요한 만큼만....
                }
            }

            if (IsMe(m_ListRank[index]))
            {
                m_myRankIdx = index;
            }
        }

        // 불필요 오브젝트 삭제
        int totalCount = m_gridRanking.Elements.Count;
        // Walks down from the last element and removes each one past the list end, e.g. 12
        // elements and 9 entries remove indices 11, 10 and 9. Going backwards keeps the remaining
        // indices valid.
        while (totalCount-- > 0)
        {
            if (totalCount > m_ListRank.Count - 1)
            {
                m_gridRanking.RemoveObject(totalCount, true);
            }
        }

		m_gridRanking.RefreshScrollElement();    // 갱신

        // bOnlyMyInfo true keeps the user's current scroll position instead of jumping to their
        // own row.
        StartCoroutine(CoGridPosition(!bOnlyMyInfo));
    }

    IEnumerator CoGridPosition(bool bResetScroll)
    {
        // Positioning waits until the end of the frame, after this frame's element inserts and
        // removals.
        yield return new WaitForEndOfFrame();

        m_gridRanking.resetPosAll();

        if (bResetScroll == true)
        {
            m_gridRanking.SetScroll(m_myRankIdx);
        }
        else
        {
            m_gridRanking.SetScroll(m_gridRanking.GetCurrentIndex());
        }

        m_gridRanking.UpdateViewingElements();

        m_scrollRanking.enabled = m_ListRank.Count > 2;
    }

    /// <summary>
    /// Standard competition ranking over a list already sorted by score: equal scores share a rank,
    /// and the next different score takes its position number. For example, 500, 500, 300, 200
    /// gives 1, 1, 3, 4. Global ranking starts from the first entry's nGlobalRankingCurrent instead
    /// of 1.
    /// </summary>
    private void SetRankNumbering(bool isFriendRanking, List<MBFriendInfo> rankList)
    {
        if (rankList.Count < 1)
            return;
            
        int currentRank = isFriendRanking == true ? 1 : (int)rankList[0].nGlobalRankingCurrent;
        int rankNumber = currentRank;
        for (int i = 0; i < rankList.Count; i++)
        {
            if (i > 0)
            {
                if (rankList[i].dScore != rankList[i - 1].dScore)
                    currentRank = rankNumber;
            }
            rankNumber++;

            if (isFriendRanking == true)
            {
                rankList[i].nFriendRanking = currentRank;
            }
            else
            {
                rankList[i].nGlobalRanking = rankList[i].nGlobalRankingCurrent = (long)currentRank;
            }
        }
    }
    
    /// <summary>
    /// Nulls sort last. When neither entry played this week, the user comes first and the others
    /// follow in descending nickname order. Any other pair, including a played/unplayed pair, is
    /// ordered by descending score.
    /// </summary>
    int SortByFriendRanking(MBFriendInfo obj_1, MBFriendInfo obj_2)
    {
        int com = 0;

        if (obj_1 == null && obj_2 == null)
        {
            // 같다.
            com = 0;
        }
        else if (obj_1 == null && obj_2 != null)
        {
            // 변경 필요.
            com = 1;
        }
        else if (obj_1 != null && obj_2 == null)
        {
            // 그대로.
            com = -1;
        }
        else if (obj_1.bPlayThisWeek == false && obj_2.bPlayThisWeek == false)
        {
            if (IsMe(obj_1) == true && IsMe(obj_2) == false)
            {
                com = -1;
            }
            else if (IsMe(obj_1) == false && IsMe(obj_2) == true)
            {
                com = 1;
            }
            else if (IsMe(obj_1) == true && IsMe(obj_2) == true)
            {
                return 0;
            }
            else
            {
                // The operands are swapped, so nicknames sort in descending order.
                com = obj_2.strNickname.CompareTo(obj_1.strNickname);
            }
        }
        else
        {
            // Descending score, e.g. 500 is placed before 300.
            com = obj_2.dScore.CompareTo(obj_1.dScore);
        }

        return com;
    }

    /// <summary>
    /// Orders unscored friends: nulls last, the user first, then by a recency bucket, then by name
    /// through MBUtil.CompareFriendName.
    /// </summary>
    int SortByNoScoreFriends(MBFriendInfo obj_1, MBFriendInfo obj_2)
    {
        if (obj_1 == null && obj_2 == null)
        {
            // 같다.
            return 0;
        }
        else if (obj_1 == null && obj_2 != null)
        {
            // 변경 필요.
            return 1;
        }
        else if (obj_1 != null && obj_2 == null)
        {
            // 그대로.
            return -1;
        }

        // 나를 먼저, 그 다음은 마지막 접속 경과시간이 적은 순서
        if (IsMe(obj_1) == true && IsMe(obj_2) == false)
        {
            return -1;
        }
        else if (IsMe(obj_1) == false && IsMe(obj_2) == true)
        {
            return 1;
        }
        else if (IsMe(obj_1) == true && IsMe(obj_2) == true)
        {
            return 0;
        }
        else
        {
            if (string.IsNullOrEmpty(obj_1.strLastLoginTime) && string.IsNullOrEmpty(obj_2.strLastLoginTime))
            {
                return MBUtil.CompareFriendName(obj_1, obj_2);
            }

            // Both login times are parsed only after the both-empty case returns; if just one is
            // empty it counts as 0, and a non-numeric value is passed to Convert.ToInt64.
            long obj_1_last_login_time = string.IsNullOrEmpty(obj_1.strLastLoginTime) ? 0 : Convert.ToInt64(obj_1.strLastLoginTime);
            long obj_2_last_login_time = string.IsNullOrEmpty(obj_2.strLastLoginTime) ? 0 : Convert.ToInt64(obj_2.strLastLoginTime);

            // The gaps are compared with multiples of 24 and 168, so this value and the login
            // times are treated as hour counts.
            long curUtcTime = MBUtil.ConvertDateToUnixTime_hh(DateTime.UtcNow);

            

            int obj_1_Rank = 0;
            int obj_2_Rank = 0;

            // Buckets by gap: more than 4, 3, 2 or 1 weeks give 99, 89, 79 or 69. A gap over 24 up
            // to 168 gives the day difference clamped to 1..6, e.g. 80 hours gives 3. A gap of 24
            // or less gives 0 on the same calendar day and 1 otherwise. An empty login time parses
            // as 0 and lands in 99.
            if (curUtcTime - obj_1_last_login_time > 168 * 4)
            {
                obj_1_Rank = 99;
            }
            else if (curUtcTime - obj_1_last_login_time > 168 * 3)
            {
                obj_1_Rank = 89;
            }
            else if (curUtcTime - obj_1_last_login_time > 168 * 2)
            {
                obj_1_Rank = 79;
            }
            else if (curUtcTime - obj_1_last_login_time > 168)
            {
                obj_1_Rank = 69;
            }
            else if (curUtcTime - obj_1_last_login_time > 24)
            {
                DateTime finishDate = MBUtil.ConvertDateToUnixTime_hh(curUtcTime);
                DateTime startDate = MBUtil.ConvertDateToUnixTime_hh(obj_1_last_login_time);

                TimeSpan TS = finishDate - startDate;

                int days = TS.Days;

                if (days > 6)
                {
                    days = 6;
                }

                if (days > 1)
                {
                    obj_1_Rank = days;
                }
                else
                {
                    obj_1_Rank = 1;
                }
            }
            else
            {
                DateTime finishDate = MBUtil.ConvertDateToUnixTime_hh(curUtcTime);
                DateTime startDate = MBUtil.ConvertDateToUnixTime_hh(obj_1_last_login_time);

                if (finishDate.Day == startDate.Day)
                {
                    obj_1_Rank = 0;
                }
                else 
                {
                    obj_1_Rank = 1;
                }
            }

            if (curUtcTime - obj_2_last_login_time > 168 * 4)
            {
                obj_2_Rank = 99;
            }
            else if (curUtcTime - obj_2_last_login_time > 168 * 3)
            {
                obj_2_Rank = 89;
            }
            else if (curUtcTime - obj_2_last_login_time > 168 * 2)
            {
                obj_2_Rank = 79;
            }
            else if (curUtcTime - obj_2_last_login_time > 168)
            {
                obj_2_Rank = 69;
            }
            else if (curUtcTime - obj_2_last_login_time > 24)
            {
                DateTime finishDate = MBUtil.ConvertDateToUnixTime_hh(curUtcTime);
                DateTime startDate = MBUtil.ConvertDateToUnixTime_hh(obj_2_last_login_time);

                TimeSpan TS = finishDate - startDate;

                int days = TS.Days;

                if (days > 6)
                {
                    days = 6;
                }

                if (days > 1)
                {
                    obj_2_Rank = days;
                }
                else
                {
                    obj_2_Rank = 1;
                }
            }
            else
            {
                DateTime finishDate = MBUtil.ConvertDateToUnixTime_hh(curUtcTime);
                DateTime startDate = MBUtil.ConvertDateToUnixTime_hh(obj_2_last_login_time);

                if (finishDate.Day == startDate.Day)
                {
                    obj_2_Rank = 0;
                }
                else
                {
                    obj_2_Rank = 1;
                }
            }


            // A lower bucket means a more recent login and sorts first; equal buckets fall back to
            // the name.
            if (obj_1_Rank > obj_2_Rank)
            {
                return 1;
            }
            else if (obj_1_Rank < obj_2_Rank)
            {
                return -1;
            }

            return MBUtil.CompareFriendName(obj_1, obj_2);
        }
    }

    /// <summary>
    /// 해당 유저가 나인지 여부.
    /// </summary>
    /// <param name="userInfo"></param>
    /// <returns></returns>
    static bool IsMe(MBFriendInfo userInfo)
    {
        // Matches by social player ID against the local user. Any entry without social info or
        // with an empty ID on either side counts as not the user.
        if (userInfo.socialInfo == null)
            return false;

		if (KakaoLocalUser.Instance == null || string.IsNullOrEmpty(KakaoLocalUser.Instance.nzPlayerId) || string.IsNullOrEmpty(userInfo.socialInfo.NzPlayerId)) 
		{
			return false;
		}

		return userInfo.socialInfo.NzPlayerId.Equals(KakaoLocalUser.Instance.nzPlayerId);
    }

    /// <summary>
    /// Dispatches to the friend or world builder; bOnlyMyInfo only affects the friend path.
    /// </summary>
    void SetRank(List<MBFriendInfo> listUsers, bool isFriendList = false, bool bOnlyMyInfo = false, bool isCenter = true)
    {
        if (isFriendList == true)
        {
            SetRankFriend(listUsers, bOnlyMyInfo);
            return;
        }
        else
        {
            SetRankWorld(listUsers, bOnlyMyInfo, isCenter);
            return;
        }
    }

	// 나의 정보보기.
	public void OpenMyInfoView()
	{
		OpenUserInfoView(MBUserInfo.Instance, true);
    }

    /// <summary>
    /// 랭킹 유저 정보창 오픈.
    /// </summary>
    public void OpenUserInfoView(MBFriendInfo user, bool isMe)
    {
        // Entries without a UID cannot be looked up, so nothing opens for them.
        if (user.strUID == null)
            return;

        // The popup is created once. Its close callback hides it and, only while this tab is
        // active in the hierarchy, clears the selection and redraws the rows.
        if (m_userInfo == null)
        {
            m_userInfo = LoadUserInfoPopup(()=>{
                if (m_userInfo != null)
                    m_userInfo.gameObject.SetActive(false);

                if (gameObject.activeInHierarchy == true)
				{
					SetSelectRankElement(-1);
					m_gridRanking.RefreshScrollElement();
				}
            });
        }

        // The last argument tells the request whether the friend tab is selected.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendUserInfoInMenu(user, m_userInfo, null, isMe, m_uiTabRank.SelectIndex == 0));
	}

	public void CloseVIPInfo()
	{
		m_gridRanking.RefreshScrollElement();
	}

	/// <summary>
	/// 유저 정보창을 닫는다
	/// </summary>
	public void CloseUserInfoView()
    {
		// Clears the selection and redraws rows so no cell keeps a selected look.
		if (m_userInfo != null) m_userInfo.gameObject.SetActive(false);

		SetSelectRankElement(-1);
		m_gridRanking.RefreshScrollElement();
	}

    void SetUserInfoViewMe(float delay)
    {
        MBGlobal.Instance().DelayFunc(delay, () => SetUserInfoViewMe());
    }

    void SetUserInfoViewMe()
    {
    }

    /// <summary>
    /// Loads the popup prefab, attaches the close callback and returns it inactive. Null is
    /// returned when the prefab has no Popup_UserInfo component.
    /// </summary>
    public static Popup_UserInfo LoadUserInfoPopup(System.Action cb)
    {
        Popup_UserInfo ret = null;

        GameObject objRet = MBUtil.LoadPrefabOrigTransform(Popup_UserInfo.StateName_01);
        objRet.transform.localPosition = Vector3.zero;

        if (objRet == null)
            return null;
        
        ret = objRet.GetComponent<Popup_UserInfo>();

        if (ret == null)
            return null;

        ret.CloseCallback = cb;
        objRet.SetActive(false);

        return ret;
    }

    public void UserInfoPopupAniFinished()
    {
        // With no selected row, every live cell hides the object in its binder slot 5.
        if (_selectedRankIndex == -1)
        {
            for (int i = 0; i < m_gridRanking.Elements.Count; i++)
            {
                if (m_gridRanking.Elements[i].gameObject == null)
                {
                    continue;
                }

                GameObject button = m_gridRanking.Elements[i].gameObject.GetComponent<MBUIBinder>().GetUI<Transform>(5).gameObject;
                button.SetActive(false);
            }
        }
    }


    void SetSelectRankElement(int index)
    {
        // Indices at or past the list end are ignored; -1 clears the selection.
        if (index >= m_ListRank.Count) return;

        _selectedRankIndex = index;
    }

    /// <summary>
    /// Type 2 is the invite row, type 1 (the SNS login row) gets no user data, and any other type
    /// is a user row filled in friend or world style.
    /// </summary>
    void UpdateRankElementUserInfo(int index, int type, GameObject obj, MBFriendInfo userInfo, bool enableRewardInfo = false)
    {
        if (obj == null || userInfo == null)
        {
            return;
        }

        if (type == 2)
        {
            // 친구 초대하기.
            SetInviteBT(obj);
        }
        else if (type == 1)
        {
            // 게임서버 랭킹 첫번째 버튼은 처리하지 않음.
        }
        else
        {
            ElementRankUser element = obj.GetComponent<ElementRankUser>();

			if (m_isFriendList == true)
            {
				element.SetFriendRank(userInfo, () =>
                {
					OpenUserInfoView(userInfo, MBUserInfo.Instance.isMe(userInfo));
				});
				if (element.m_btnSend != null)
				{
					// EventDelegate.Set replaces earlier handlers, so a reused cell does not
					// collect send actions for earlier users.
					EventDelegate.Set(element.m_btnSend.onClick, () => SendEnergy(userInfo, index, obj));
				}
            }
            else
            {
				element.SetWorldRank(userInfo, () =>
                {
					OpenUserInfoView(userInfo, MBUserInfo.Instance.isMe(userInfo));
				});
            }

            // The current user is found by strUID here, not through IsMe.
            if (userInfo.strUID == MBUserInfo.Instance.strUID)
            {
                m_MyRankObj = obj;
                obj.name = "Me";
            }
            else
            {
                obj.name = "Friend";
                
                if (index < m_myRankIdx)
                {
                    m_isUp = true;
                }
                else
                {
                    m_isUp = false;
                }
            }
        }

        if (index > m_myRankIdx)
        {
            m_isUp = true;
        }
        else
        {
            m_isUp = false;
        }
    }

    /// <summary>
    /// Hooks the social login button inside the row. During the insert window the row slides in
    /// from x = 1200 over 0.3 s with a delay of 0.1 + n × 0.1 s; otherwise it snaps to its place
    /// and any existing tween jumps to its end.
    /// </summary>
    void SetInviteBT(GameObject obj)
    {
        // 초대문구 삽입.
        GameObject invite = MBUtil.GetChildByName(obj, "layerSocialLogin");
        if (invite != null)
        {
            SocialExtension.SetLoginBT(invite);
        }

        if (_gridRankingInfo.updateType == RankAniInfo.GridUpdateType.INSERT_ANI)
        {
            GameObject Btn = obj.transform.GetChild(0).gameObject;
            Btn.transform.localPosition = new Vector3(1200, 0, 0);
            TweenPosition tween = TweenPosition.Begin(Btn, 0.3f, Vector3.zero);
            
            tween.delay = 0.1f + (_gridRankingInfo.iAniCount++) * 0.1f;
            tween.method = UITweener.Method.EaseOut;
            tween.tweenFactor = 0;
            tween.PlayForward();
        }
        else
        {
            GameObject Btn = obj.transform.GetChild(0).gameObject;
            Btn.transform.localPosition = new Vector3(0, 0, 0);
            TweenPosition tween = Btn.GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.tweenFactor = 1.0f;
                tween.PlayForward();
            }
        }
    }

    /// <summary>
    /// Only acts in world mode. Type 0 shows the icon for the first world reward's item type and
    /// opens the reward board on click; type 1 hides the reward button.
    /// </summary>
    void SetBTIcon(MBUIBinder binder, int type)
    {
        GameObject btIcon = binder.GetUI<Transform>((int)RANK_UI_NUM.RANK_REWARD_BUTTON).gameObject;
        if (m_isFriendList == true || btIcon == null)
            return;

        if (type == 0)
        {
            if (btIcon != null)
            {
                MBUISelector uiSelector = MBUtil.GetRewardIconSelector(btIcon);
                if (uiSelector != null)
                {
                    uiSelector.SetActiveUI(MBUtil.GetUINumByRewardType(MBRankRewardData.s_listWorldRankRewards[0].reward.itemType));
                }
            }

			UIButton btn = binder.GetUI<UIButton>((int)RANK_UI_NUM.RANK_REWARD_BUTTON);
			if (btn != null)
			{
				btn.gameObject.SetActive(true);

				EventDelegate.Callback _callback = delegate ()
				{
					MBUIStateManager.Instance.PushRankingRewardBoardPopup();
				};

				MBNGUIUtil.SetButtonCallback(btn, _callback);
			}
            
		}
		else if (type == 1)
        {
			btIcon.SetActive(false);
        }
	}

    // 깨우기 보내기.
    void SendWake(MBFriendInfo userInfo, int index, GameObject obj)
    {
        // On success the same cell is refilled through UpdateRankElement from the list entry at
        // that index.
        StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLog(userInfo, MB_SNS_MESSAGE_TYPE.WAKE, 0, new NetResponse(logResponse => 
        {
            if (logResponse.isSuccess())
            {
                UpdateRankElement(index, 0, obj);
            }
        })));
    }

    // 에너지 보내기.
    void SendEnergy(MBFriendInfo userInfo, int index, GameObject obj)
    {
        // Same flow as SendWake, using the SEND message type.
        StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLog(userInfo, MB_SNS_MESSAGE_TYPE.SEND, 0, new NetResponse(logResponse => 
        {
            if (logResponse.isSuccess())
            {
                UpdateRankElement(index, 0, obj);
            }
        })));
    }


    /// <summary>
    /// Grid callback for a cell. Indices past the list end are ignored, a missing nickname is
    /// filled from the friend rank data, and type 1 cells get the SNS login click handler.
    /// </summary>
    void UpdateRankElement(int index, int type, GameObject obj)
    {
		if (m_ListRank.Count <= index) return;

        MBFriendInfo userInfo = m_ListRank[index];

		if (IsMe(userInfo) == false && userInfo != null)
		{
			if (userInfo.strNickname == null || userInfo.strNickname.Length == 0)
			{
				// 닉네임 보정.
				MBFriendInfo user = LeaderBoardForKakao.GetFriendInFriendRank(userInfo);
				if (user != null)
				{
					userInfo.strNickname = user.socialInfo.NickName;
				}
			}
		}

		// 친구초대.
		if (type == 1)
		{
			EventDelegate.Set(obj.GetComponent<UIButton>().onClick, OnClickedButtonSNSLogin);           // 버튼 세팅.
		}

        UpdateRankElementUserInfo(index, type, obj, userInfo);
    }

	// 이미지 표시.
	void UpdateRankElementImageUserInfo(int index, int type, GameObject obj, MBFriendInfo userInfo)
	{
		// Only user rows have profiles; the invite and login row types are skipped.
		ElementRankUser element = obj.GetComponent<ElementRankUser>();
		if (element == null) return;

		if ( type == 2 || type == 1 )
		{
			return;
		}

        element.UpdateProfile();
	}

	void UpdateRankElementImage(int index, int type, GameObject obj)
	{
		// Out-of-range indices are ignored, so stale grid callbacks cannot read past the list.
		if(index >= 0 && index < m_ListRank.Count)
		{
			MBFriendInfo userInfo = m_ListRank[index];
			UpdateRankElementImageUserInfo(index, type, obj, userInfo);
		}
	}

	public void OnClickedCloseInfo()
	{
		// The index is captured first because CloseUserInfoView resets the selection to -1. The
		// delayed call then scrolls back to the row that was open.
		int selectIndex = this._selectedRankIndex;
		MBGlobal.Instance().DelayFunc(0.0f, () => { m_gridRanking.SetScroll(selectIndex, true, true); });
        CloseUserInfoView();
    }

    //Select Tab함수
    public void OnRankSelect(MBUiTab tab)
    {
        // An empty friend list on the friend tab first requests SNS friends. The view is built in
        // onDone whatever the request returned.
        if (tab.SelectIndex == 0 && MBUserInfo.Instance.listGameFriends.Count == 0)
        {
            NetResponse resultWithSocialProvider = new NetResponse();
            resultWithSocialProvider.onDone = (result) =>
            {
                RankSelectResult(tab.SelectIndex);
            };
            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends, resultWithSocialProvider));
        }
        else
        {
            RankSelectResult(tab.SelectIndex);
        }
    }

    public void RankSelectResult(int index)
    {
        // Clears the main menu's pending objects before the tab is redrawn.
        MBUtil.GetScene010MainMenu().ClearBadObj();
        SetRankView(index);
    }

    public void OnClickedToggleWorldRanking()
    {
    }


    // SNS 로그인 시도.
    public void OnClickedButtonSNSLogin()
    {
		// Only starts a login when no SNS connection exists.
		if (Kakao3.IS_SNS_CONNECT == false)
        {
            MBGlobal.Instance().m_MainFrame.RestartKakaoLogin();
        }
    }

    // SNS 친구 초대 하기.
    public void OnClickedInviteFriend()
    {
    }

	public void OnClickedLogin()
	{
		// After the login flow the login button is wired again if the connection is still missing.
		if (Kakao3.IS_SNS_CONNECT == false)
		{
			StartCoroutine(MBNetworkHTTP.Instance().ProcessSNSLoginOnMainMenu(SocialExtension.BASE_SOCIAL_TYPE, () => 
			{
				SetSnsOption();
			}));
		}
	}

	void SetSnsOption()
	{
		if (Kakao3.IS_SNS_CONNECT == false)
		{
            SocialExtension.SetLoginBT(m_LayerSocial);
		}
 	}

    /// <summary>
    /// Hides the social layer (when server friend data exists) and shows the top rankers with no
    /// UID filter, scrolled to the top.
    /// </summary>
    public void SetTopRanking()
    {
        CloseUserInfoView();
        RankViewClear();

		SetSocialView(false);

        SetRank(LeaderBoardForKakao.TopRankers, isFriendList: false, bOnlyMyInfo: false, isCenter: false);
    }

    public void SetWorldRankingWithMe()
    {
        // Rebuilds the top-ranker tab through the common SetRankView path.
        SetRankView(1);
    }

    public void SetWorldRankingBT(bool visible)
    {
    }
}
