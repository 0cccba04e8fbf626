/*
 * Drives a two-tab friend popup: tab 0 lists social friends who can be invited plus invite
 * rewards, and tab 1 lists pending friend requests and recommended or searched players. Start
 * wires each MBGridOptimized row callback, picks the first tab, and launches RequestInviteInfo,
 * which chains invitation events, joiners and the invitable-friend request. Row callbacks read
 * shared lists, either fields here or lists on MBUserInfo.Instance, so each list must be filled
 * before its grid gets InsertObject calls. Invites run from the checkbox selection through
 * SendKakaoInviteMessage to a server log and a result popup, and close is blocked while an
 * invitable-friend request is in flight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Kakaogame.SDK;

public class PopUpInviteFriends : MBPopupLayer
{
	[Header("PopUpInviteFriends")]
	public UILabel m_labelInvitedSendCnt;																				// 친구초대 보낸수.
	public UILabel m_labelInvitedAcceptCnt;																             // 친구초대 수락수.
	public UILabel m_lFriendCount;
	public UILabel m_labelPendingNumber;
	public UILabel m_lbTodayInviteCount;
	public UILabel m_lbTodayInviteCountOff;
	public UILabel m_lbInvitedAcceptCnt_tooltip;
	public UILabel EmoticonEventDate;                                                                                   // 이벤트 Text

	public UISprite m_sprRefreshRecommendFriendsBtnIcon;																// 추천친구 새로고침 버튼 이미지

	public UIInput m_uiInputText;
	public UIButton m_btnRefreshRecommendFriends;																		// 추천친구 새로고침

	public UIScrollView m_rewardScrollView;																				// 초대보상.
	public UIScrollView m_friendScrollView;																				// 초대친구.	

	public UIScrollView m_InvitabelAcceptFriendsScrollView;																// 수락한친구 Scrollview

	public GameObject m_objFriendCount;
	public GameObject m_objPopup;
	public GameObject m_InvitabelFriendsEmpty;
	public GameObject m_InvitabelFriendsScrollView;
	public GameObject m_pendingEmpty;
	public GameObject m_pendingScrollView;
	public GameObject m_bg;
	public GameObject m_goInviteTip;																					// 초대버튼 위에 뜨던 설명 툴팁.
	public GameObject m_goSendInviteBtnOff;																				// 초대메시지보내기 버튼 비활성화.
	public GameObject m_goSendInviteBtnOff2;																			//수신비활성화 시 버튼 비활성화.
	public GameObject m_goInviteInfoRoot;																				//InviteInfo.
	public GameObject m_goInvitedAcceptInfoBtnOn;																	// 수락한 친구가 있을때 보이는 버튼.
	public GameObject m_goInvitedAcceptInfoBtnOff;																	// 수락한 친구가 없을떄 보이는 버튼.
	public GameObject m_goInvitedAcceptInfoPopup;																	// 수락한 친구 팝업.
	public GameObject BubbleObj;																						// 선택한 말풍선.
	public GameObject EmoticonEventObj;                                                                                 // 이벤트 보류 처리.

	public MBUiTab m_tabObj;
	public MBUISelector m_UISelector;
	/// <summary>
	/// Resource path under which this popup is loaded; static, so it is shared across every
	/// instance.
	/// </summary>
	public static string StateName = MBResConst.BUNDLE_INGAME_CONST_PATH + "PopUpInviteFriends";

	public MBGridOptimized m_RewardGrid;
	public MBGridOptimized m_InvitabelFriendsGrid;
	public MBGridOptimized m_RecommendFriendsGrid;
	public MBGridOptimized m_PendingFriendsGrid;
	public MBGridOptimized m_InvitabelAcceptFriendsGrid;		

	public static string NONEPROFILE = MBResConst.BACK_IMG_PATH + "default_profile_user";
	/// <summary>
	/// Static and never changed in this class; -1 reads as no tab chosen.
	/// </summary>
	public static int startTabIndex = -1;

	/// <summary>
	/// Counters for SendGiftAll: requests started against response callbacks received, compared in
	/// RefreshFriendListAll.
	/// </summary>
	int m_sendGiftCnt;
	int m_sendGiftSuccessCnt;
	/// <summary>
	/// Stays -1 unless SetData sets it before Start runs, and Start picks the opening tab from it.
	/// </summary>
	int m_page = -1;
	/// <summary>
	/// Starts true, so only the first tab selection after opening makes the friend-request-list and
	/// invite-info server calls; both tab coroutines then set it false.
	/// </summary>
	bool m_isRefresh = true;

	List<SocialUser> m_invitableFriends = new List<SocialUser>();
	/// <summary>
	/// Friends ticked for invitation; SetCheckBox caps its size at m_today_available_invite_cnt,
	/// and SetInvitableFriends empties it on every rebuild.
	/// </summary>
	List<SocialUser> m_selectFriends = new List<SocialUser>();
	List<SocialUser> m_invitedAcceptFriends = new List<SocialUser>();                                                   // 초대를 수락한 친구(보상 받기전까지)

	/// <summary>
	/// Static, so the remaining count carries over to later instances of the popup; the invite
	/// response lowers it by the server's reward_cnt.
	/// </summary>
	public static int m_today_available_invite_cnt = 0;																// 오늘 보낼 수 있는 남은 초대 횟수.
	public static List<MBInviteReward> m_inviteReward = new List<MBInviteReward>();				// 초대 보상 리스트.

	/// <summary>
	/// Realtime of the last invite log request; together with m_bSendInviteFriends it keeps
	/// sendCallback from starting a second request within one second.
	/// </summary>
	float m_fSendInviteTime;
	/// <summary>
	/// Time of the last tap on a pending row's accept or reject button, shared by both buttons of
	/// every row for the 0.2 second double-tap guard.
	/// </summary>
	float realtimeSinceStartupLast;
	bool m_bSendInviteFriends = false;
	/// <summary>
	/// True from the start of Recursive_RequestInvitableFriends until one of its two callbacks
	/// runs; while set, RemovePopup and CloseStart return without closing.
	/// </summary>
	bool m_isInvitableFriendsReq = false;

	/// <summary>
	/// Last rows whose big profile was opened, kept so CloseOpenBigProfile can close them when
	/// another opens or the tab changes.
	/// </summary>
	InviteFriendElement m_recomentFriendsElement;
	InviteFriendElement m_pendingFriendsElement;

	/// <summary>
	/// Popup most recently pushed from here; CloseStart closes it first when it is still active in
	/// the hierarchy, so a back press dismisses it before the main popup.
	/// </summary>
	MBPopupLayer m_systemPopup;

	public MBPopupLayer SystemPopup { set { m_systemPopup = value; } }

	protected override void Start()
	{
		base.Start();

		// Clears the cached recommendations, so the first SetRecommendFriends after opening always
		// asks the server for a new list.
		MBUserInfo.Instance.listRecommendFriends.Clear();

		m_labelInvitedSendCnt.text = "0";
		m_labelInvitedAcceptCnt.text = "0";

		m_objPopup.SetActive(true);

		// Reward
		m_RewardGrid.OnElementUpdate = updateReward;
		m_RewardGrid.OnSteadyElementUpdate = updateSteadyReward;

		// InvitabelFriends
		m_InvitabelFriendsGrid.OnElementUpdate = updateInvitableFriend;

		// InvitedAcceptFriends
		m_InvitabelAcceptFriendsGrid.OnElementUpdate = updateInvitedAcceptFriend;                                                       // 수락한 친구

		// PendingUser
		m_PendingFriendsGrid.OnElementUpdate = updatePendingFriend;

		// RecommendFrineds
		m_RecommendFriendsGrid.OnElementUpdate = updateRecommendFriend;

		// Subscribes to friend-count changes; OnDestroy removes the handler, so a destroyed popup
		// is not called back.
		MBUserInfo.Instance.iFriendCount.m_onChangeDelegate += RefreshFriendCount;
		
		// Applies the current value once, since the delegate only fires on later changes.
		RefreshFriendCount(MBUserInfo.Instance.iFriendCount.Val);

		m_btnRefreshRecommendFriends.enabled = true;
		m_btnRefreshRecommendFriends.tweenTarget.GetComponent<UISprite>().color = Color.white;
		m_sprRefreshRecommendFriendsBtnIcon.color = Color.white;

		// With no page from SetData, opens on the invite tab when the social account is connected
		// and on the search tab otherwise.
		if(m_page < 0)
		{
	        m_tabObj.Set(Kakao3.IS_SNS_CONNECT ? 0 : 1, false);
        }
		else
		{
			m_tabObj.Set(m_page, false);
		}
		m_goInviteTip.SetActive(false);

		// Set is called with false and the tab is then loaded by hand here; OnSelectTab starts the
		// matching data coroutine.
		OnSelectTab(m_tabObj);

		StartCoroutine(RefreshInviteInfoRoot());                                                    //InviteInfoRootText !

		m_goInvitedAcceptInfoBtnOn.SetActive(false);                                                // 초대수락 버튼.
		m_goInvitedAcceptInfoBtnOff.SetActive(false);
		m_goInvitedAcceptInfoPopup.SetActive(false);                                                // 초대수락 팝업.

		// Runs after the tab setup above, so the grids already have their row callbacks when the
		// invitable list arrives.
		StartCoroutine(RequestInviteInfo());

		m_bSendInviteFriends = false;
		m_fSendInviteTime = 0;
	}

	/// <summary>
	/// Waits one frame, loads invitation events, then joiners, then the invitable friends, with
	/// each step started only from the previous step's success callback.
	/// </summary>
	IEnumerator RequestInviteInfo()
	{
		yield return null;

		Debug.Log("RequestInviteInfo(), start");

		// 참여한 이벤트 목록 로드 후 참여자 수 확인
		Kakao3.LoadInvitationEvents(() =>
		{
			Debug.Log("RequestInviteInfo(), LoadInvitationEvents succeeded");

			// 초대 수락한 친구 정보 갱신
			Kakao3.LoadInvitationJoiners(() =>
			{
				Debug.Log("RequestInviteInfo(), LoadInvitationJoiners succeeded");

				// The accept count shown comes from Kakao3's joiner total loaded just before.
				m_labelInvitedAcceptCnt.text = Kakao3.m_nTotalJoinerCount.ToString();
				if (KakaoFriends.Instance.AcceptListFail == true)
				{
					// 초대 수락한 친구리스트를 불러오지 못한 경우 버튼을 노출하지 않는다.
					m_goInvitedAcceptInfoBtnOn.SetActive(false);
					m_goInvitedAcceptInfoBtnOff.SetActive(false);
				}
				else
				{
					// Exactly one of the two buttons shows: On when at least one friend has
					// joined, Off when the total is 0.
					m_goInvitedAcceptInfoBtnOn.SetActive(Kakao3.m_nTotalJoinerCount > 0);
					m_goInvitedAcceptInfoBtnOff.SetActive(!(Kakao3.m_nTotalJoinerCount > 0));
				}

				StartCoroutine(Recursive_RequestInvitableFriends(true));                                                                            // 초대 친구 불러오기 RequestInvitableFriends.

			},
			(int error) =>
			{
				// Error 7202 ends here without a popup and without starting the invitable-friend
				// request.
				if (error == 7202)
				{
					// 호출이 너무 잦습니다. 팝업을 띄우지 않는다.
					return;
				}

				// For any other error the invitable list is still loaded, but only after the user
				// presses OK on the error popup.
				MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format("수락한 친구 정보를 불러오지 못했어요.({0})", error.ToString()), false);
				popup.m_onBtn0 = () =>
				{
					StartCoroutine(Recursive_RequestInvitableFriends(true));                                                                            // 초대 친구 불러오기 RequestInvitableFriends.
				};
			});

		}
		);
	}

	/// <summary>
	/// Marks a request as in flight, shows an auto-closing notice, waits 0.5 seconds, then asks
	/// SocialExtension for invitable friends; bInit is passed through and the two callbacks differ
	/// in how they refill the grid.
	/// </summary>
	IEnumerator Recursive_RequestInvitableFriends(bool bInit)
	{
		m_isInvitableFriendsReq = true;
		MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, "친구목록을 조회 중 입니다.", true, 2.5f);

		yield return new WaitForSeconds(0.5f); // 상점 팝업 뜨는 시간을 벌어줌

		SocialExtension.Instance.RequestInvitableFriends(
		bInit,

		() =>
		{
			// Rebuilds the whole grid from the refreshed list.
			m_invitableFriends = SocialExtension.Instance.GetInvitableFriends(null);
			Debug.Log("RequestInviteInfo(), RequestInvitableFriends succeeded, m_invitableFriends.Count: " + m_invitableFriends.Count);
			SetInvitableFriends();
			m_isInvitableFriendsReq = false;

		},

		() =>
		{
			m_invitableFriends = SocialExtension.Instance.GetInvitableFriends(null);
			Debug.Log("RequestInviteInfo(), RequestInvitableFriends succeeded, m_invitableFriends.Count: " + m_invitableFriends.Count);

			// Page 1 rebuilds the grid; later pages only append the rows past the earlier pages,
			// e.g. page 3 with a limit of 50 starts at row (3-1)*50 = 100.
			if (Kakao3.m_invitablepage == 1)
			{
				SetInvitableFriends();
			}
			else
			{
				ReSetInvitableFriendsList((Kakao3.m_invitablepage - 1) * Kakao3.m_invitableLimit);
			}

			m_isInvitableFriendsReq = false;
		});

		yield break;
	}

	/// <summary>
	/// Deactivates and reactivates m_goInviteInfoRoot across two end-of-frame waits, so its
	/// children run OnDisable and OnEnable again after the first frame has been drawn.
	/// </summary>
	IEnumerator RefreshInviteInfoRoot()
	{
		yield return new WaitForEndOfFrame();

		m_goInviteInfoRoot.SetActive(false);

		yield return new WaitForEndOfFrame();

		m_goInviteInfoRoot.SetActive(true);
	}

	public void RemoveImmediate()
	{
		RemovePopup();
	}

	/// <summary>
	/// Both RemovePopup and CloseStart refuse to close while the invitable-friend request is
	/// pending, so its callbacks never run against a removed popup.
	/// </summary>
	protected override void RemovePopup()
	{
		if (m_isInvitableFriendsReq)
		{
			return;
		}

		base.RemovePopup();
	}

	/// <summary>
	/// Must be called before Start runs, because Start reads m_page once to choose the first tab.
	/// </summary>
	public void SetData(int page, System.Action callback)
	{
		m_page = page;
		CloseCallback = callback;
	}

	public override void CloseStart()
	{
		if (m_isInvitableFriendsReq)
		{
			return;
		}

		// A lucky-box event popup already loaded is turned back on and reinitialised whenever
		// close is attempted.
		string strLuckyBoxEvent = string.Format("{0}Popup_Event_07", MBResConst.UI_POPUP_PATH);
		FMLuckyBoxEventPopup kLuckyBoxEventPopup = MBUIStateManager.Instance.GetLoadedPopup(strLuckyBoxEvent) as FMLuckyBoxEventPopup;
		if (null != kLuckyBoxEventPopup)
		{
			kLuckyBoxEventPopup.gameObject.SetActive(true);

			kLuckyBoxEventPopup.InitLuckyBox();
		}

		// An active system popup is closed instead of this one, so a close request first dismisses
		// the dialog on top.
		if (null != m_systemPopup && m_systemPopup.gameObject.activeInHierarchy == true)
			m_systemPopup.CloseStart();
		else
			base.CloseStart();
	}

	//Scroll init 일어나면서 ScrollView멈춰있는거 Dragging이 풀려서 review 하도록.
	void OnEnable()
	{
		// Each scroll view is null-checked because OnEnable can run before the inspector
		// references are relied on elsewhere.
		if (m_rewardScrollView != null)
		{
			m_rewardScrollView.ResetPosition();
		}
		if (m_friendScrollView != null)
		{
			m_friendScrollView.ResetPosition();
		}

		if (null != m_InvitabelAcceptFriendsScrollView)										// 수락한 친구
		{
			m_InvitabelAcceptFriendsScrollView.ResetPosition();
		}
	}

	void OnDisable()
	{
		// Returns the main menu lobby to its normal state whenever this popup is disabled,
		// including on close.
		var scene010 = MBUtil.GetScene010MainMenu();
		if (scene010 != null)
		{
			scene010.RankingObj.SetActive(true);
			scene010.EnableLobby();
			scene010.DestroyScreenShot();
		}
	}

	protected override void OnDestroy()
	{
		MBUserInfo.Instance.iFriendCount.m_onChangeDelegate -= RefreshFriendCount;
	}

	// Reward
	void SetRewards()
	{
		// Clears the grid and inserts one row per reward, passing the reward Type as the row type;
		// rows are drawn later by updateReward.
		m_RewardGrid.RemoveAll();

		for (int i = 0; i < m_inviteReward.Count; i++)
		{
			m_RewardGrid.InsertObject(i, m_inviteReward[i].Type, false, 0f);
		}

		m_RewardGrid.SetScroll();
		m_RewardGrid.resetPosAll();

		m_rewardScrollView.ResetPosition();
	}

	/// <summary>
	/// nAddFlag is the number of rows already in the grid; only indexes from nAddFlag up to the
	/// list end are inserted, e.g. 130 friends with nAddFlag 100 inserts rows 100 to 129, and
	/// nothing is inserted when the list is not longer than nAddFlag.
	/// </summary>
	void ReSetInvitableFriendsList( int nAddFlag )
	{
		int kRemainNum = ( m_invitableFriends.Count - nAddFlag );
		if ( kRemainNum > 0 )
		{
			for ( int k = 0; k < kRemainNum; k++ )
			{
				m_InvitabelFriendsGrid.InsertObject(k + nAddFlag, 0, true, 0f);
			}
		}
	}

	void SetInvitableFriends()
	{
		m_labelInvitedSendCnt.text = MBUserInfo.Instance.iCountInvite.Val.ToString();
		m_labelInvitedAcceptCnt.text = Kakao3.m_nTotalJoinerCount.ToString();

		// Clearing the selection here means every rebuild drops any ticked friends, and the bubble
		// is hidden at the end to match.
		m_selectFriends.Clear();

		m_InvitabelFriendsGrid.RemoveAll();

		for ( int i = 0; i < m_invitableFriends.Count; i++ )
		{
			m_InvitabelFriendsGrid.InsertObject(i, 0, true, 0f);
		}

		m_InvitabelFriendsGrid.SetScroll();
		m_friendScrollView.ResetPosition();
		m_InvitabelFriendsGrid.resetPosAll();

		// An empty list shows the empty placeholder and hides the background and the scroll view;
		// a non-empty list does the reverse.
		m_InvitabelFriendsEmpty.SetActive(m_invitableFriends.Count == 0);
		m_bg.SetActive( !(m_invitableFriends.Count == 0) );
		m_InvitabelFriendsScrollView.SetActive( !(m_invitableFriends.Count == 0) );

		// Shows invites used today out of the daily maximum: if the maximum were 20 and 15 were
		// still available, both labels would read "5/20".
		m_lbTodayInviteCount.text = m_lbTodayInviteCountOff.text = string.Format("{0}/{1}", (MBConst.MAX_DAYINVITECOUNT - m_today_available_invite_cnt), MBConst.MAX_DAYINVITECOUNT);

		// Off2 shows when no friend in the list accepts messages, including an empty list;
		// otherwise Off shows only when no invites remain for today.
		if ( isAllowedMessageFromInvitableFriends(m_invitableFriends) == true )
		{
			if ( m_today_available_invite_cnt <= 0 )
			{
				m_goSendInviteBtnOff.SetActive( true );
				m_goSendInviteBtnOff2.SetActive(false);
			}
			else
			{
				m_goSendInviteBtnOff.SetActive( false );
				m_goSendInviteBtnOff2.SetActive(false);
			}
		}
		else
		{
			m_goSendInviteBtnOff.SetActive( false );
			m_goSendInviteBtnOff2.SetActive( true );
		}
		
		BubbleObj.SetActive(false);                                                         //Selected Bubble
	}

	/// <summary>
	/// Invite rows are rebuilt only when the current login is social; the selector is switched to
	/// UI 0 in either case.
	/// </summary>
	void SetInviteScroll()
	{
		m_UISelector.SetActiveUI(0);
		if (MBUserInfo.Instance.IsCurrentSocialLogin())
		{
			m_UISelector.SetActiveUI(0);
			SetInvitableFriends();
		}
	}

	// Reward
	// index : row
	// obj : row object
	void updateReward(int index, int type, GameObject obj)
	{
		if(m_inviteReward.Count <= index)
		{
			return;
		}

		MBInviteReward kReward = m_inviteReward[index];
		MBUIBinder kBinder = obj.GetComponent<MBUIBinder>();
		if (kBinder == null) {
			return;
		}

		UILabel kTitleLabel = kBinder.GetUI(0).GetComponent<UILabel>();
		// Types 0 to 3 pick the title; type 0 formats in the required friend count and type 3 also
		// tints sprite 4 and enables sprite 5.
		if (kReward.Type == 0)
			kTitleLabel.text = string.Format(MBText.text_friend_reward_invite, kReward.FriendCount);
		else if (kReward.Type == 1)
			kTitleLabel.text = MBText.text_friend_reward_accept;
		else if (kReward.Type == 2)
		{
			kTitleLabel.text = MBText.text_friend_reward_Gift;
		}
		else if (kReward.Type == 3)
		{
			kTitleLabel.text = MBText.text_friend_reward_Gift;
			kBinder.GetUI(4).GetComponent<UISprite>().color = MBUtil.ColorBy256(65f, 182f, 199f, 255.0f);
			kBinder.GetUI(5).GetComponent<UISprite>().enabled = true; 
		}

		UILabel kDescLabel = kBinder.GetUI(3).GetComponent<UILabel>();
		// Type 1 appends a second sentence formatted with Kakao3.m_nMaxHostRewardCount after the
		// reward item text.
		if (kReward.Type == 1)
		{
			string kString = MBUtil.GetStringByRewardItem((MB_SHOP_TYPE_ITEM)kReward.RewardType, kReward.RewardAmount, false);
			string kString2 = string.Format(MBText.text_friend_reward_50, Kakao3.m_nMaxHostRewardCount);
			kDescLabel.text = string.Format("{0}{1}", kString, kString2);
		}
		else
		{
			kDescLabel.text = MBUtil.GetStringByRewardItem((MB_SHOP_TYPE_ITEM)kReward.RewardType, kReward.RewardAmount, false);
		}

		UISprite kImgSprite = kBinder.GetUI(1).GetComponent<UISprite>();
		string kImageName = string.Empty;
		// The icon name stays empty when the reward type has no item info entry, which leaves the
		// sprite blank.
		if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey(kReward.RewardType) == true)
		{
			FMItemTypeInfo kItemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[kReward.RewardType];
			if (kItemTypeInfo != null)
			{
				kImageName = FMPackageIconData.GetIconSpriteNameById(kItemTypeInfo.nIconID);
			}
		}
		kImgSprite.spriteName = kImageName;

		GameObject m_goImage = kBinder.GetUI(1);
		GameObject m_goCheckMark = kBinder.GetUI(2);

		if (kReward.Type == 0)
		{
			// Type 0 is reached once invites sent reach the requirement, e.g. FriendCount 10 with
			// 12 invites sent swaps the icon for the check mark.
			bool bAchieve = kReward.FriendCount <= MBUserInfo.Instance.iCountInvite.Val;
			m_goImage.SetActive(!bAchieve);
			m_goCheckMark.SetActive(bAchieve);
		}
		else if (kReward.Type == 1)
		{
			// Type 1 is reached only when the host reward count is positive and joiners have
			// reached it, e.g. a count of 5 with 5 joiners is achieved, while a count of 0 is
			// never achieved.
			bool bAchieve = (Kakao3.m_nMaxHostRewardCount > 0) ? Kakao3.m_nMaxHostRewardCount <= Kakao3.m_nTotalJoinerCount : false;
			m_goImage.SetActive(!bAchieve);
			m_goCheckMark.SetActive(bAchieve);
		}
		else
		{
			// Other reward types always show the icon and never the check mark.
			m_goImage.SetActive(true);
			m_goCheckMark.SetActive(false);
		}
	}

	void updateSteadyReward(int index, int type, GameObject obj)
	{
	}

	/// <summary>
	/// Binds one invitable friend to a reused row: profile image, name, tick state from
	/// m_selectFriends, and tags; indexes past the list end are ignored.
	/// </summary>
	void updateInvitableFriend(int index, int type, GameObject obj)
	{
		if ( m_invitableFriends.Count <= index )
		{
			return;
		}

		SocialUser user = m_invitableFriends[index];
		SelectInviteFriendElement element = obj.GetComponent<SelectInviteFriendElement>();
		element.SocialUserInfo = user;

		string imageUrl = user.ImageURL;
		Debug.Log(string.Format("updateInvitableFriend, intdex:{0}, NickName:{1}, url:{2}", index, user.NickName, imageUrl));

		element.m_downLoader.RequestProfileFromURLOrCache(element.m_profileTex, 128, 128, TextureFormat.RGB565, imageUrl);


		element.m_favoriteFrame.SetActive(false);                                               // 보류 필드 삭제.

		element.m_check.enabled = m_selectFriends.Contains(user);
		element.m_nameLabel.text = user.NickName;

		// The recommend flag from the SDK profile takes priority over the SocialUser flag; in
		// either case a friend already invited never shows the recommend tag.
		Kakaogame.SDK.KGKakaoProfile profile = KakaoFriends.Instance.GetInvitableFriend(user);
		if (profile != null)
		{
			element.m_goRecommendTag.SetActive(profile.isRecommended && !user.isInvitedFriend);
		}
		else
		{
			element.m_goRecommendTag.SetActive(user.isRecommendFriend && !user.isInvitedFriend);
		}

		// The block marker shows for friends who do not accept messages.
		element.m_goMessageBlockTag.enabled = !user.isAllowedMessage;
		element.m_goInviteEndTag.SetActive( user.isInvitedFriend );

		// Replaces rather than adds the click handler, so a recycled row never holds a handler
		// from an earlier binding.
		EventDelegate.Set( element.FriendButton.onClick, element.OnClickInviteSelect );
	}

	/// <summary>
	/// Binds a friend who accepted an invite; all selection and tag markers are forced off, since
	/// these rows are for display only.
	/// </summary>
	void updateInvitedAcceptFriend ( int index, int type, GameObject obj )
	{
		if ( m_invitedAcceptFriends.Count <= index ) return;

		SocialUser user = m_invitedAcceptFriends[index];
		SelectInviteFriendElement element = obj.GetComponent<SelectInviteFriendElement>();

		string imageUrl = user.ImageURL;
		Debug.Log(string.Format("updateInvitedAcceptFriend, intdex:{0}, NickName:{1}, url:{2}", index, user.NickName, imageUrl));

		element.m_downLoader.RequestProfileFromURLOrCache(element.m_profileTex, 128, 128, TextureFormat.RGB565, imageUrl);

		element.m_favoriteFrame.SetActive(false);                                               // 보류 필드 삭제.

		element.m_check.enabled = false;                                                        // 수락한 친구는 체크박스 없음
		element.m_nameLabel.text = user.NickName;

		element.m_goRecommendTag.SetActive(false);
		element.m_goMessageBlockTag.enabled = false;
		element.m_goInviteEndTag.SetActive(false);

		// Sets an empty handler for the invite animation's finish, replacing any handler a reused
		// row carried.
		EventDelegate.Set(element.m_inviteAni.onFinished, () => {});
	}

	/// <summary>
	/// Waits ten seconds, then toggles the friend's selection once through SetCheckBox.
	/// </summary>
	IEnumerator RefreshButton(UISprite checkMark, SocialUser user)
	{
		yield return new WaitForSeconds(10f);
		SetCheckBox(checkMark, user);
	}

	/// <summary>
	/// Toggles a friend's selection: a selected friend is removed, while an unselected friend is
	/// added only if invites remain today and the selection is below that number, e.g. with 3
	/// remaining and 3 selected a fourth tap shows the limit popup.
	/// </summary>
	public void SetCheckBox(UISprite checkMark, SocialUser user)
	{
		if (m_selectFriends.Contains(user))
		{
			m_selectFriends.Remove(user);
			checkMark.enabled = false;
		}
		else
		{
			if (m_today_available_invite_cnt > 0)
			{
				if (m_selectFriends.Count < m_today_available_invite_cnt)
				{
					m_selectFriends.Add(user);
					checkMark.enabled = true;
				}
				else
				{
					m_systemPopup = MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.popup_max_msg_invite, true, 2.5f);
				}
			}
			else
			{
				m_systemPopup = MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.errormsg_kakao_32, true, 2.5f);
			}
		}

		// The bubble shows the selected count and hides when nothing is selected.
		if (m_selectFriends.Count > 0)
		{
			BubbleObj.SetActive(true);                                                                  //Selected Bubble

			BubbleObj.GetComponentInChildren<UILabel>().text = string.Format(MBText.text_friend_Selected_txt, m_selectFriends.Count.ToString());
		}
		else
		{
			BubbleObj.SetActive(false);                                                                 //Selected Bubble
		}
	}

	/// <summary>
	/// Loads only the profile picture of an invitable friend, with the default profile as the
	/// fallback, into binder slot 1.
	/// </summary>
	void updateSteadyInvitableFriend(int index, int type, GameObject obj)
	{
		if(m_invitableFriends.Count <= index)
		{
			return;
		}

		SocialUser user = m_invitableFriends[index];
		MBUIBinder kBinder = obj.GetComponent<MBUIBinder>();
		if (kBinder == null) {
			return;
		}
		UITexture kProfileTexture = kBinder.GetUI(1).GetComponent<UITexture>();

		string imageUrl = user.ImageURL;
		MBImageDownload.Instance.RequestProfileFromURLOrCache(kProfileTexture, 128, 128, TextureFormat.RGB565, imageUrl, MBImageDownload.Instance.GetDefaultProfile());
	}

	/// <summary>
	/// Builds a confirmation naming the first selected friend, adding the count of others when
	/// there are several, e.g. 3 selected passes the first nickname and 2; OK sends the invites.
	/// </summary>
	public void OnClickedInvite()
	{
		if(m_selectFriends.Count == 0)
		{
			return;
		}

		string text = string.Empty;
		if(m_selectFriends.Count == 1)
		{
			text = string.Format(MBText.popup_sns_msg_invite, m_selectFriends[0].NickName);
		}
		else
		{
			text = string.Format(MBText.popup_sns_msg_invite_others, m_selectFriends[0].NickName, m_selectFriends.Count - 1);
		}

		MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_sns_title_invite, text);
		popup.m_onBtn1 = () => { };
		popup.m_onBtn0 = () =>
		{
			SendKakaoInviteMessage();
		};

		m_systemPopup = popup;
	}

	void SendKakaoInviteMessage()
	{
		// An event ID of 0 shows a popup and sends nothing.
		if (Kakao3.m_nInvitationEventID == 0)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "친구 초대 메시지를 보낼 수 없습니다.");
			return;
		}

		// The result lists are static on SocialExtension; they are created if missing and emptied
		// so each batch is judged on its own results.
		if (SocialExtension.m_sendSuccessList == null) SocialExtension.m_sendSuccessList = new List<SocialUser>();
		if (SocialExtension.m_sendFailList1 == null) SocialExtension.m_sendFailList1 = new List<SocialUser>();
		if (SocialExtension.m_sendFailList2 == null) SocialExtension.m_sendFailList2 = new List<SocialUser>();
		if (SocialExtension.m_sendFailList3 == null) SocialExtension.m_sendFailList3 = new List<SocialUser>();
		if (SocialExtension.m_sendFailList4 == null) SocialExtension.m_sendFailList4 = new List<SocialUser>();

		SocialExtension.m_sendSuccessList.Clear();
		SocialExtension.m_sendFailList1.Clear();
		SocialExtension.m_sendFailList2.Clear();
		SocialExtension.m_sendFailList3.Clear();
		SocialExtension.m_sendFailList4.Clear();

		// Passed to every SendInviteMessage call; when any success is listed, the flag and the
		// one-second window keep later calls from starting a second log request while one is
		// pending or just started.
		Action sendCallback = () =>
		{
			if (SocialExtension.m_sendSuccessList.Count > 0)
			{
				if (m_bSendInviteFriends == false && Time.realtimeSinceStartup > m_fSendInviteTime + 1.0f)
				{
					NetResponse resCheck = new NetResponse
					(
						(ret) =>
						{
							if (ret.isSuccess())
							{
								// reward_cnt from the server lowers today's remaining invites and
								// triggers the mail refresh only when it is above 0.
								int nRewardCnt = Convert.ToInt32(ret.retdata["reward_cnt"]);

								string msg = GetInviteResMsg();
								MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sns_title_invite, msg, true);
								popup.m_onBtn0 = () =>
								{
									if (nRewardCnt > 0)
									{
										MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.achievement_reward_desc, true, 2.5f);

										m_today_available_invite_cnt -= nRewardCnt;

										MBUserInfo.Instance.MailAdd();
									}

									// Marks each invited friend in the local list before the grid
									// rebuild, so their rows show the invite-ended tag.
									for(int i = 0; i < SocialExtension.m_sendSuccessList.Count; i++)
									{
										SetInvitableList_InvitedEnd( SocialExtension.m_sendSuccessList[i] );
									}

									SetInvitableFriends();
									SetRewards();

									m_tabObj.Set(0, false);
									OnSelectTab(m_tabObj);

									if (SocialExtension.Instance.IsSendEmiticon)
									{
										SocialExtension.Instance.IsEmoticonReward = true;
										MBBasicBtn1Popup popup2 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.event_201712_popup_text2, true);
										popup2.m_onBtn0 = () => { EmoticonEventObj.SetActive(false); };
									}

									string strLuckyBoxEvent = string.Format("{0}Popup_Event_07", MBResConst.UI_POPUP_PATH);
									FMLuckyBoxEventPopup kLuckyBoxEventPopup = MBUIStateManager.Instance.GetLoadedPopup(strLuckyBoxEvent) as FMLuckyBoxEventPopup;
									if (null != kLuckyBoxEventPopup)
									{
										// The lucky-box key count grows by the same reward count,
										// then the open lucky-box popup redraws it.
										SocialExtension.Instance.LuckyBoxKeyCount = SocialExtension.Instance.LuckyBoxKeyCount + nRewardCnt;
										kLuckyBoxEventPopup.EventInfo.RefreshKeyBoxCount();
									}
								};
							}

							// Runs whether or not the log request succeeded, clearing the waiting
							// indicator and the in-flight flag so later invites can log again.
							MBGlobal.Instance().m_MainFrame.PopWaiting();
							m_bSendInviteFriends = false;

							BubbleObj.SetActive(false);                                             //SendSelectCheerFriends Reward.
						}
					);

					// Runs on the main frame, so the request coroutine keeps running even if this
					// popup's object is disabled.
					MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLogForInvite(SocialExtension.m_sendSuccessList, resCheck));
					MBGlobal.Instance().m_MainFrame.PushWaiting();

					m_bSendInviteFriends = true;
					m_fSendInviteTime = Time.realtimeSinceStartup;
				}
			}
			else
			{
				// With no success at all, no server log is sent and only the result message is
				// shown.
				string msg = GetInviteResMsg();
				MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sns_title_invite, msg, true);
				popup.m_onBtn0 = () => { };
			}
		};

		// Tells Kakao3 how many messages this batch holds before any are sent.
		Kakao3.m_nInvitedFriend = m_selectFriends.Count;
		for (int i = 0; i < m_selectFriends.Count; ++i)
		{
			Kakao3.SendInviteMessage( m_selectFriends[i], sendCallback );
			Debug.Log(string.Format("OnClickedInvite(), Kakao3.SendInvite:{0}", m_selectFriends[i].NickName));
		}
	}

	/// <summary>
	/// Chooses the result text from the batch lists: successes against failures, where fail list 1
	/// has its own messages and lists 2 to 4 are counted together in temp for the multi-failure
	/// texts.
	/// </summary>
	string GetInviteResMsg()
	{
		string kMsg = string.Empty;

		// temp counts failures outside list 1, e.g. list 2 with 1 and list 4 with 2 gives 3.
		int temp = SocialExtension.m_sendFailList2.Count + SocialExtension.m_sendFailList3.Count + SocialExtension.m_sendFailList4.Count;

		if(SocialExtension.m_sendSuccessList.Count > 0 && SocialExtension.m_sendFailList1.Count == 0 && SocialExtension.m_sendFailList2.Count == 0 && SocialExtension.m_sendFailList3.Count == 0 && SocialExtension.m_sendFailList4.Count == 0)
		{
			if(SocialExtension.m_sendSuccessList.Count == 1)
			{
				// 전송한 모든 친구에게 보냈으며 단수.
				kMsg = string.Format(MBText.popup_sns_msg_invite_success, SocialExtension.m_sendSuccessList[0].NickName);
			}
			else
			{
				// 전송한 모든 친구에게 보냈으며 복수.
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_success, SocialExtension.m_sendSuccessList[0].NickName, SocialExtension.m_sendSuccessList.Count - 1);
			}
		}
		else if(SocialExtension.m_sendSuccessList.Count == 0 && (SocialExtension.m_sendFailList1.Count + SocialExtension.m_sendFailList2.Count + SocialExtension.m_sendFailList3.Count + SocialExtension.m_sendFailList4.Count) > 0)
		{
			// A single failure picks its text by list: 1 uses the general fail text, 2 the daily
			// limit text, 3 the monthly text with the name, and 4 the other-fail text.
			if ( (SocialExtension.m_sendFailList1.Count + SocialExtension.m_sendFailList2.Count + SocialExtension.m_sendFailList3.Count + SocialExtension.m_sendFailList4.Count) == 1 )
			{
				// 전송한 모든 친구에게 보내기를 시도조차 실패했으며 단수.

				if(SocialExtension.m_sendFailList1.Count == 1)
				{
					kMsg = string.Format(MBText.popup_sns_msg_invite_fail, SocialExtension.m_sendFailList1[0].NickName);
				}
				else if ( SocialExtension.m_sendFailList2.Count == 1 ) 
				{
					//오늘 초대 가능 한도 초과
					kMsg = MBText.popup_max_msg_invite;
				}
				else if ( SocialExtension.m_sendFailList3.Count == 1 )
				{
					//당월 초대 가능 한도 초과
					kMsg = string.Format(MBText.popup_max_msg_invite_month, SocialExtension.m_sendFailList3[0].NickName);
				}
				else
				{
					//기타
					kMsg = string.Format(MBText.popup_sns_msg_invite_fail2, SocialExtension.m_sendFailList4[0].NickName);
				}
			}
			else
			{
				// 전송한 모든 친구에게 보내기를 시도조차 실패했으며 복수.
				if ( temp > 0 )
				{
					// Several failures with any outside list 1 report the total of all lists, e.g.
					// 2 in list 1 plus temp 1 gives 3.
					kMsg = string.Format(MBText.popup_sns_msg_invite_others_multi_fail4, temp + SocialExtension.m_sendFailList1.Count);
				}
				else
				{
					kMsg = string.Format(MBText.popup_sns_msg_invite_others_fail4, SocialExtension.m_sendFailList1.Count);
				}
			}
		}
		else if(SocialExtension.m_sendSuccessList.Count == 1 && SocialExtension.m_sendFailList1.Count + SocialExtension.m_sendFailList2.Count + SocialExtension.m_sendFailList3.Count + SocialExtension.m_sendFailList4.Count == 1)
		{
			if ( temp > 0 )
			{
				//보낸 친구는 단수이고 보내지 못한 친구도 단수.
				string str = string.Empty;
				// Only one list holds the single failure here, so at most one of these checks sets
				// the name.
				if ( SocialExtension.m_sendFailList2.Count > 0 )
				{
					str = SocialExtension.m_sendFailList2[0].NickName;
				}
				if ( SocialExtension.m_sendFailList3.Count > 0 )
				{
					str = SocialExtension.m_sendFailList3[0].NickName;
				}
				if ( SocialExtension.m_sendFailList4.Count > 0 )
				{
					str = SocialExtension.m_sendFailList4[0].NickName;
				}

				kMsg = string.Format(MBText.popup_sns_msg_invite_others_multi_fail5, SocialExtension.m_sendSuccessList[0].NickName, str);

			}
			else
			{
				//보낸 친구는 단수이고 보내지 못한 친구도 단수.
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_fail5, SocialExtension.m_sendSuccessList[0].NickName, SocialExtension.m_sendFailList1[0].NickName);
			}
		}
		else if(SocialExtension.m_sendSuccessList.Count == 1 && SocialExtension.m_sendFailList1.Count + SocialExtension.m_sendFailList2.Count + SocialExtension.m_sendFailList3.Count + SocialExtension.m_sendFailList4.Count > 1)
		{
			//보낸 친구는 단수이고 보내지 못한 친구가 복수.
			if (temp > 0)
			{
				// One success and several failures: the count passed is all failures, whether temp
				// counts them or list 1 alone does.
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_multi_fail2, SocialExtension.m_sendSuccessList[0].NickName, temp + SocialExtension.m_sendFailList1.Count);
			}
			else
			{
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_fail2, SocialExtension.m_sendSuccessList[0].NickName, SocialExtension.m_sendFailList1.Count);
			}
		}
		else if(SocialExtension.m_sendSuccessList.Count > 1 && SocialExtension.m_sendFailList1.Count + SocialExtension.m_sendFailList2.Count + SocialExtension.m_sendFailList3.Count + SocialExtension.m_sendFailList4.Count == 1)
		{
			if (temp > 0)
			{
				//보낸 친구는 복수이고 보내지 못한 친구는 단수.
				string str = string.Empty;
				if (SocialExtension.m_sendFailList2.Count > 0)
				{
					str = SocialExtension.m_sendFailList2[0].NickName;
				}
				if (SocialExtension.m_sendFailList3.Count > 0)
				{
					str = SocialExtension.m_sendFailList3[0].NickName;
				}
				if (SocialExtension.m_sendFailList4.Count > 0)
				{
					str = SocialExtension.m_sendFailList4[0].NickName;
				}

				// Several successes and one failure: this text gets the full success count, while
				// the list-1 text below gets successes minus one.
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_multi_fail, SocialExtension.m_sendSuccessList[0].NickName, SocialExtension.m_sendSuccessList.Count, str);
			}
			else
			{
				//보낸 친구는 복수이고 보내지 못한 친구는 단수.
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_fail, SocialExtension.m_sendSuccessList[0].NickName, SocialExtension.m_sendSuccessList.Count - 1, SocialExtension.m_sendFailList1[0].NickName);
			}
		}
		else
		{
			// Reached for several successes with several failures, and also when both lists are
			// empty, in which case the indexing of the first success gets no element.
			if (temp > 0)
			{
				//보낸 친구와 보내지 못한 친구가 모두 복수.
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_multi_fail3, SocialExtension.m_sendSuccessList[0].NickName, SocialExtension.m_sendSuccessList.Count - 1, temp + SocialExtension.m_sendFailList1.Count);

			}
			else
			{
				//보낸 친구와 보내지 못한 친구가 모두 복수.
				kMsg = string.Format(MBText.popup_sns_msg_invite_others_fail3, SocialExtension.m_sendSuccessList[0].NickName, SocialExtension.m_sendSuccessList.Count - 1, SocialExtension.m_sendFailList1.Count);
			}
		}

		return kMsg;
	}

	/// <summary>
	/// Marks the first entry with the same service user ID as invited; other entries are left
	/// unchanged.
	/// </summary>
	void SetInvitableList_InvitedEnd(SocialUser user)
	{
		for(int i = 0; i < m_invitableFriends.Count; i++)
		{
			if(user.kserviceUserId == m_invitableFriends[i].kserviceUserId)
			{
				m_invitableFriends[i].isInvitedFriend = true;
				break;
			}
		}
	}

	/// <summary>
	/// Requests the social friend list from the server only when no game friends are cached, then
	/// runs RefreshFriendList in either case.
	/// </summary>
	void SetFriendList()
	{
		if (MBUserInfo.Instance.listGameFriends.Count == 0)
		{
			NetResponse resCheck = new NetResponse( ( ret ) =>
			{
				RefreshFriendList();
			});
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends, resCheck));
		}
		else
		{
			RefreshFriendList();
		}
	}

	void RefreshFriendList()
	{
	}

	// UI
	void updateFriendSlot(int index, int type, GameObject obj)
	{
		if(MBUserInfo.Instance.listGameFriends.Count <= index)
		{
			return;
		}

		MBFriendInfo friendInfo = MBUserInfo.Instance.listGameFriends[index];
		MBUIBinder kBinder = obj.GetComponent<MBUIBinder>();

		if (kBinder == null || friendInfo == null)
		{
			return;
		}

		UIButton m_goSlot = kBinder.GetUI(0).GetComponent<UIButton>();
		UITexture m_tTexture = kBinder.GetUI(1).GetComponent<UITexture>();
		if (friendInfo.ProfileURL != null)
			MBImageDownload.Instance.SetProfileFromCache( m_tTexture, friendInfo.ProfileURL, MBImageDownload.Instance.GetDefaultProfile() );
		else
			m_tTexture.mainTexture = MBUtil.LoadTexture(NONEPROFILE);

		kBinder.GetUI(3).GetComponent<UILabel>().text = friendInfo.strNickname;
		m_goSlot.gameObject.SetActive(true);
		
		long kTs = friendInfo.lSendEnergyTimeStamp;
		DateTime kFromDateTime = MBUtil.ToDateTimeFromEpoch(kTs).ToLocalTime();
		DateTime kNowDateTime = MBUtil.ToDateTimeFromNow().ToLocalTime();

		// Sending is enabled when nothing has been sent yet (timestamp 0), or when the last send
		// was on a different date. Both dates are compared in local time.
		if (kTs == 0 || kFromDateTime.Date != kNowDateTime.Date)
		{
			m_goSlot.enabled = true;
			MBNGUIUtil.SetColorRecursive(m_goSlot.transform, new Color(1.0f, 1.0f, 1.0f, 1.0f));
			// The handler captures this friendInfo, index and row so SendGift can redraw the same
			// slot after the server answers.
			MBNGUIUtil.SetButtonCallbackSafe( m_goSlot, () => {

				MBSoundManager.Instance().PlayOneShot("send_friendpoint", 1f);

				SendGift(friendInfo, index, obj);
			});
		}
		else
		{
			m_goSlot.enabled = false;
			// A greyed slot is also disabled, so it ignores taps until the local date changes.
			MBNGUIUtil.SetColorRecursive(m_goSlot.transform, new Color(0.5f, 0.5f, 0.5f, 1.0f));
		}
	}

	/// <summary>
	/// Looks up the friend in the leaderboard ranks by social user ID; the given_check_type sent is
	/// 1 only when found there and the friend accepts messages, otherwise 0.
	/// </summary>
	void SendGift(MBFriendInfo friendInfo, int index, GameObject obj)
	{
		MBFriendInfo kInfo = null;

		if (LeaderBoardForKakao.FriendRanks != null && friendInfo.socialInfo != null)
		{
			// 여기서 찾을 수 있을 경우 랭킹에 있는 소셜 정보를 적용.
			kInfo = LeaderBoardForKakao.FriendRanks.Find(
				(friend) =>
				{
					return (friend.socialInfo != null) && (friend.socialInfo.UserID == friendInfo.socialInfo.UserID);
				});
		}

		int kRewardTargetCheck = (kInfo != null && friendInfo.socialInfo != null && friendInfo.socialInfo.isAllowedMessage == true ? 1 : 0);              // 선물보내기 버튼을 누른 상황에서 항상 체크.

		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLog(friendInfo, MB_SNS_MESSAGE_TYPE.SEND, kRewardTargetCheck/*given_check_type*/, new NetResponse(
			(logResponse) =>
			{
				// Redraws the slot only on success and while the row object still exists.
				if (logResponse.isSuccess() && obj != null)
				{
					updateFriendSlot(index, 0, obj);
				}
			}
		)));
	}

	/// <summary>
	/// Starts one send request for each game friend whose timestamp is not past the current Unix
	/// time, counting requests started and responses received.
	/// </summary>
	public void SendGiftAll()
	{
		m_sendGiftCnt = m_sendGiftSuccessCnt = 0;

		for(int i = 0; i < MBUserInfo.Instance.listGameFriends.Count; i++)
		{
			MBFriendInfo friendInfo = MBUserInfo.Instance.listGameFriends[i];
			long kTs = friendInfo.lSendEnergyTimeStamp;

			if(kTs <= MBUtil.UnixTimeNow())
			{
				m_sendGiftCnt++;
				StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLog(friendInfo, MB_SNS_MESSAGE_TYPE.SEND/*given_check_type*/, 0, new NetResponse(
					(logResponse) =>
					{
						m_sendGiftSuccessCnt++;
					}
				)));
			}
		}

		StartCoroutine(RefreshFriendListAll());
	}

	/// <summary>
	/// Compares the two counters once, when it starts.
	/// </summary>
	IEnumerator RefreshFriendListAll()
	{
		if (m_sendGiftCnt == m_sendGiftSuccessCnt)
		{
			RefreshFriendList();
		}
		else
			yield return null;
	}

	// UI
	void updateSteadyFriendSlot(int index, int type, GameObject obj)
	{
		if(MBUserInfo.Instance.listGameFriends.Count <= index)
		{
			return;
		}

		MBFriendInfo friendInfo = MBUserInfo.Instance.listGameFriends[index];
		MBUIBinder kBinder = obj.GetComponent<MBUIBinder>();

		if (kBinder == null || friendInfo == null)
		{
			return;
		}

		UITexture m_tTexture = kBinder.GetUI(1).GetComponent<UITexture>();
		if (friendInfo.ProfileURL != null)
			MBImageDownload.Instance.RequestProfileFromURLOrCache(m_tTexture, 128, 128, TextureFormat.RGB565, friendInfo.ProfileURL, MBImageDownload.Instance.GetDefaultProfile());
		else
			m_tTexture.mainTexture = MBUtil.LoadTexture(NONEPROFILE);
	}

	// UI
	IEnumerator SetRecommendFriends()
	{
		yield return new WaitForEndOfFrame();

		if (MBUserInfo.Instance.listRecommendFriends.Count == 0)
		{
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendRecommend(new NetResponse(
			(result) =>
			{
				if (result.isSuccess())
				{
					RefreshRecommendFriends();
				}
			})));
		}
		else
		{
			RefreshRecommendFriends();
		}
	}

	/// <summary>
	/// Rebuilds the recommend grid with one row per cached recommendation; rows are drawn by
	/// updateRecommendFriend.
	/// </summary>
	void RefreshRecommendFriends()
	{
		m_RecommendFriendsGrid.RemoveAll();

		for (int i = 0; i < MBUserInfo.Instance.listRecommendFriends.Count; i++)
		{
			m_RecommendFriendsGrid.InsertObject(i, 0, false, 0f);
		}

		m_RecommendFriendsGrid.resetPosAll();
		m_RecommendFriendsGrid.SetScroll();
	}

	/// <summary>
	/// Starts the refresh and greys out the button; co_RefreshRecommendFriends turns it back on
	/// five seconds later.
	/// </summary>
	public void OnClickedRefreshRecommendFriends()
	{
		StartCoroutine(co_RefreshRecommendFriends());

		m_btnRefreshRecommendFriends.enabled = false;
		m_btnRefreshRecommendFriends.tweenTarget.GetComponent<UISprite>().color = Color.gray;
		if(null != m_sprRefreshRecommendFriendsBtnIcon)
		{
			m_sprRefreshRecommendFriendsBtnIcon.color = Color.gray; 
		}
	}


	IEnumerator co_RefreshRecommendFriends()
	{
		yield return new WaitForEndOfFrame();

		// Clearing first means the grid is rebuilt only from the new server list on success; a
		// failed request leaves the grid as it was.
		MBUserInfo.Instance.listRecommendFriends.Clear();
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendRecommend(new NetResponse(
			(result) =>
			{
				if (result.isSuccess())
				{
					RefreshRecommendFriends();
				}
			})));

		// The button comes back after five seconds whether or not the response has arrived.
		yield return new WaitForSeconds(5.0f);

		m_btnRefreshRecommendFriends.enabled = true;
		m_btnRefreshRecommendFriends.tweenTarget.GetComponent<UISprite>().color = Color.white;
		if(null != m_sprRefreshRecommendFriendsBtnIcon)
		{
			m_sprRefreshRecommendFriendsBtnIcon.color = Color.white;
		}
	}

	public void OnClickedSearchFriend()
	{
		// The trimmed text is written back to the input, so the later checks and the server search
		// use the trimmed value.
		m_uiInputText.value = m_uiInputText.value.Trim();

		// Searching for your own nickname is refused, comparing case-insensitively.
		if (m_uiInputText.value.ToLower().Equals(MBUserInfo.Instance.strNickname.ToLower()))
		{
			m_systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, MBText.popup_friend_Search_my_name, 2, 34);
			return;
		}
		if (!MBUtil.CheckNameLength(m_uiInputText.value))
		{
			m_systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, MBText.popup_input_text_error_message_novalue, 2, 34);
			return;
		}
		if (!MBUtil.CheckNameBanned(m_uiInputText.value))
		{
			m_systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, MBText.popup_input_text_error_message_banned, 2, 34);
			return;
		}

		MBFriendInfo findFriend = null;
		// A match among the cached recommendations, ignoring case and skipping null nicknames,
		// replaces the list with that one player and skips the server search.
		foreach (MBFriendInfo friendInfo in MBUserInfo.Instance.listRecommendFriends)
		{
			if (friendInfo.strNickname == null)
				continue;
			if (friendInfo.strNickname.ToLower().Equals(m_uiInputText.value.ToLower()))
			{
				findFriend = friendInfo;
				break;
			}
		}

		if (findFriend != null)
		{
			MBUserInfo.Instance.listRecommendFriends.Clear();
			MBUserInfo.Instance.listRecommendFriends.Add(findFriend);
			RefreshRecommendFriends();

			return;
		}
		else
		{
			Container<MBFriendInfo> infoFriend = new Container<MBFriendInfo>();
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendSearch(m_uiInputText.value, infoFriend, new NetResponse((result) =>
			{
				if (result.isSuccess())
				{
					// A successful search with no contents means no such player, and a popup shows
					// the searched name.
					if (infoFriend.contents == null)
					{
						m_systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, string.Format(MBText.popup_friendsearch_nouser_msg, m_uiInputText.value), 2, 34);
					}
					else
					{
						bool isAlreadyFriend = false;
						// Checks by UID whether the found player is already a game friend before
						// offering them.
						foreach (MBFriendInfo friendInfo in MBUserInfo.Instance.listGameFriends)
						{
							if (friendInfo.strUID.Equals(infoFriend.contents.strUID))
							{
								isAlreadyFriend = true;
								break;
							}
						}

						if (isAlreadyFriend)
						{
							m_systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, string.Format(MBText.popup_friendsearch_aready_friend, infoFriend.contents.strNickname), 2, 34);
						}
						else
						{
							// The found player becomes the only recommendation, and
							// SetRecommendFriends draws it without a new fetch because the list is
							// no longer empty.
							MBUserInfo.Instance.listRecommendFriends.Clear();
							MBUserInfo.Instance.listRecommendFriends.Add(infoFriend.contents);

							StartCoroutine(SetRecommendFriends());
						}
					}
				}
			})));
		}
	}

	// PendingFriends
	void updatePendingFriend(int index, int type, GameObject obj)
	{
		if(MBUserInfo.Instance.listPendingFriends.Count <= index)
		{
			return;
		}

		MBFriendInfo friendInfo = MBUserInfo.Instance.listPendingFriends[index];
		InviteFriendElement element = obj.GetComponent<InviteFriendElement>();
		// Seconds left out of three days since the request, e.g. a request 1 day old gives 259200
		// - 86400 = 172800.
		long kExpireDay = 3 * 24 * 60 * 60 - (MBUtil.UnixTimeNow() - friendInfo.lFriendRequestTimeStamp);
		// A request timestamp of 0 shows "-" in place of a time.
		string kNoticeString = friendInfo.lFriendRequestTimeStamp == 0 ? "-" : MBUtil.TimestampToLangStr( kExpireDay, false, true, false);
		element.SetData(
			friendInfo,
			string.Format("{0} {1}", MBText.text_friend_delete_time, kNoticeString),
			()=>{
				CloseOpenBigProfile();
				m_pendingFriendsElement = element;
			});

		MBGlobal.Instance().DelayFunc(0, () =>
			{
				MBNGUIUtil.SetButtonCallback(element.OkBtn, () => {
					// A tap within 0.2 seconds of the last accept or reject tap on any row is
					// dropped, and it still resets the timer, so rapid repeated taps keep being
					// dropped.
					if ( Time.realtimeSinceStartup - realtimeSinceStartupLast < 0.2f )
					{
					    realtimeSinceStartupLast = Time.realtimeSinceStartup;
					    return;
					}
					realtimeSinceStartupLast = Time.realtimeSinceStartup;

					Container<bool> isSuccess = new Container<bool>();
					MBUtil.AddFriendRequestOrAccept(
						friendInfo.strUID,
						friendInfo.strNickname,
						MBNetworkHTTP.FRIEND_ACTION_TYPE.ACCEPT,
						false,
						(success, openPopup) => 
						{
							if(success)
							{
								// On success the friend leaves the pending list and the grid is
								// rebuilt; the friend count is then set from the pending count.
								MBUserInfo.Instance.listPendingFriends.Remove(friendInfo);
								StartCoroutine(SetPendingFriends());
								MBUserInfo.Instance.iFriendCount.Val = MBUserInfo.Instance.listPendingFriends.Count;
								// The friend ranking takes the new friend in, as on the friend count push.
								MBUserInfo.Instance.NeedToSynRankingFriend = 1;
							}
							m_systemPopup = openPopup;
						}
					);
				});

				MBNGUIUtil.SetButtonCallback(element.CancelBtn, () => {
					if (Time.realtimeSinceStartup - realtimeSinceStartupLast < 0.2f)
					{
						realtimeSinceStartupLast = Time.realtimeSinceStartup;
						return;
					}
					realtimeSinceStartupLast = Time.realtimeSinceStartup;

					// Reject has no success check; when the response callback runs, the friend is
					// removed from the pending list and the grid is rebuilt.
					StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendAction(friendInfo.strUID, MBNetworkHTTP.FRIEND_ACTION_TYPE.REJECT, null, new NetResponse((reuslt) => {
						MBUserInfo.Instance.listPendingFriends.Remove(friendInfo);
						StartCoroutine(SetPendingFriends());
						MBUserInfo.Instance.iFriendCount.Val = MBUserInfo.Instance.listPendingFriends.Count;
					})));
				});
			});
	}

	/// <summary>
	/// Closes the big profile on the last pending row and the last recommended row, if any.
	/// </summary>
	void CloseOpenBigProfile()
	{
		if (m_pendingFriendsElement != null)
		{
			m_pendingFriendsElement.CloseBigProfile();
		}

		if (m_recomentFriendsElement != null)
		{
			m_recomentFriendsElement.CloseBigProfile();
		}
	}

	// UI
	IEnumerator SetPendingFriends()
	{
		yield return new WaitForEndOfFrame();

		m_PendingFriendsGrid.RemoveAll();

        if (MBUserInfo.Instance.listPendingFriends.Count > 1)
        {
            MBUserInfo.Instance.listPendingFriends.Sort(
                (MBFriendInfo obj_1, MBFriendInfo obj_2) =>
                {
                    return obj_1.lFriendRequestTimeStamp.CompareTo(obj_2.lFriendRequestTimeStamp);             // 기존에 사용하던 MBFriendInfo 정렬 방식 적용
                }
            );
        }

		for (int i = 0; i < MBUserInfo.Instance.listPendingFriends.Count; i++)
		{
			m_PendingFriendsGrid.InsertObject(i, 0, false, 0f);
		}

		m_PendingFriendsGrid.resetPosAll();
		m_PendingFriendsGrid.SetScroll();

		m_pendingEmpty.SetActive(MBUserInfo.Instance.listPendingFriends.Count == 0);

		// The scroll view is turned on one more frame later and only when requests exist; an empty
		// list leaves its state unchanged.
		if(MBUserInfo.Instance.listPendingFriends.Count != 0)
		{
			yield return new WaitForEndOfFrame();
			m_pendingScrollView.SetActive(!(MBUserInfo.Instance.listPendingFriends.Count == 0));
		}

		// Resets the accept and reject button animations on every row to their first frame, so
		// recycled rows do not keep a half-played animation.
		for (int i = 0; i < m_PendingFriendsGrid.Elements.Count; i++)
		{
			RewindButtonAni_PendingFriendsElement(m_PendingFriendsGrid.Elements[i].gameObject, "ButtonAcept/Animation");
			RewindButtonAni_PendingFriendsElement(m_PendingFriendsGrid.Elements[i].gameObject, "ButtonRefuse/Animation");
		}
	}

	void RewindButtonAni_PendingFriendsElement(GameObject goElementRoot, string strButtonAniObjectPath)
	{
		if (null != goElementRoot)
		{
			Transform kTransformButtonAniObject = goElementRoot.transform.Find(strButtonAniObjectPath);
			if (null != kTransformButtonAniObject)
			{
				Animation kAni_ButtonAniObject = kTransformButtonAniObject.GetComponent<Animation>();
				if (null != kAni_ButtonAniObject)
				{
					// Samples the clip at time 0 on the object, which sets its pose without
					// playing it; a missing child path or component is skipped.
					kAni_ButtonAniObject.clip.SampleAnimation(kTransformButtonAniObject.gameObject, 0.0f);
				}
			}
		}
	}

	// PendingFriends
	void updatePendingFriendProfile(int index, int type, GameObject obj)
	{
		MBUIBinder kBinder = obj.GetComponent<MBUIBinder>();
		if (index >= MBUserInfo.Instance.listPendingFriends.Count) {
			return;
		}
		if (kBinder == null) {
			return;
		}
		UITexture kProfileTexture = kBinder.GetUI(0).GetComponent<UITexture>();

		string imageURL = MBUserInfo.Instance.listPendingFriends[index].ProfileURL;
		MBImageDownload.Instance.RequestProfileFromURLOrCache(kProfileTexture, 128, 128, TextureFormat.RGB565, imageURL, MBImageDownload.Instance.GetDefaultProfile());
	}

	// RecommendFriends
	void updateRecommendFriend(int index, int type, GameObject obj)
	{
		if(MBUserInfo.Instance.listRecommendFriends.Count <= index)
		{
			return;
		}

		MBFriendInfo friendInfo = MBUserInfo.Instance.listRecommendFriends[index];

		InviteFriendElement element = obj.GetComponent<InviteFriendElement>();
		// Shows time since the player's last login; a login timestamp of 0 shows "-".
		string kNoticeString = friendInfo.lLastLoginTimeStamp == 0 ? "-" : MBUtil.TimestampToLangStr(MBUtil.UnixTimeNow() - friendInfo.lLastLoginTimeStamp, false, true, false);
		element.SetData(
			friendInfo,
			string.Format("{0} {1}", MBText.text_friend_timeout, kNoticeString),
			() =>
			{
				CloseOpenBigProfile();
				m_recomentFriendsElement = element;
			});

		MBGlobal.Instance().DelayFunc(0, () => {
			MBNGUIUtil.SetButtonCallback(element.OkBtn, () => {

				MBUtil.AddFriendRequestOrAccept(
					friendInfo.strUID,
					friendInfo.strNickname,
					MBNetworkHTTP.FRIEND_ACTION_TYPE.REQUEST,
					false,
					(success, openPopup) =>
					{
						// A successful friend request removes the player from the recommendations
						// and redraws the list, without a fetch unless it is now empty.
						if(success)
						{
							MBUserInfo.Instance.listRecommendFriends.Remove(friendInfo);
							StartCoroutine(SetRecommendFriends());
						}
						m_systemPopup = openPopup;
					});
			});
		});
	}

	public void OnTextChange() { }
	public void OnTextSubmit() { }

	/// <summary>
	/// The badge hides at 0 or below and shows "50+" above 50; the pending label caps at 50, e.g. n
	/// = 73 gives "50+" and "(50/50)", and n = 12 gives "12" and "(12/50)".
	/// </summary>
	void RefreshFriendCount(int n)
	{
		if (n > 0)
		{
			m_objFriendCount.SetActive(true);
			if (n > 50)
				m_lFriendCount.text = "50+";
			else
				m_lFriendCount.text = n.ToString();
		}
		else
		{
			m_objFriendCount.SetActive(false);
		}

		if (n > 50)
			n = 50;

		m_labelPendingNumber.text = "(" + n + "/50)";
	}

	/// <summary>
	/// Closes open big profiles, switches the visible panel to the tab, and starts that tab's
	/// loader; tab 0 also shows the invite tip and tab 1 hides the tip and the accepted-friends
	/// popup.
	/// </summary>
	public void OnSelectTab(MBUiTab tab)
	{
		CloseOpenBigProfile();
		m_UISelector.SetActiveUI(tab.SelectIndex);
		switch (tab.SelectIndex)
		{
			case 0:
				StartCoroutine(SetInviteFriends());

				if (m_goInviteTip)
				{
					m_goInviteTip.SetActive(true);                                                      //InviteTooltip.
				}
				break;

			case 1:
				StartCoroutine(SetSearchFriends());
				if (m_goInviteTip)
				{
					m_goInviteTip.SetActive(false);
				}

				if(null != m_goInvitedAcceptInfoPopup)
				{
					m_goInvitedAcceptInfoPopup.SetActive(false);                            // 초대 수락 팝업 비활성화
				}
				break;
		}
	}

	/// <summary>
	/// On the first tab load, waits for the friend-request list and the invite info, even when a
	/// call fails, then sets the emoticon event banner; every call then rebuilds the rewards and
	/// invite rows.
	/// </summary>
	IEnumerator SetInviteFriends()
	{
		bool bRequestList = true;

		if (m_isRefresh)
		{
			// 항상 요청
			yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendRequestList(1, 100, null ));
			// 위의 과정에서 통신콜에러가 나더라도 아래 진행.
			yield return null;

            //중요 친구리스트 받아짐. 
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriendInviteInfo(null));

			m_isRefresh = false;

            EmoticonEventObj.SetActive(SocialExtension.Instance.IsEmoticonEvent && !SocialExtension.Instance.IsEmoticonReward);

            // The second SetActive decides the final state: with bRequestList true, the banner
            // shows exactly when IsKaKaoEventTime reports the lobby emoticon event as running.
            EmoticonEventObj.SetActive(MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_emoticon) == bRequestList);

            if (EmoticonEventObj.activeSelf)                                                                                                    // 유효성이 검증되면 갱신
            {
                StringBuilder kStringBuilder = new StringBuilder();

                DateTime kDateTime_Start = SocialExtension.Instance.EmoticonStartDate;
                DateTime kDateTime_End = SocialExtension.Instance.EmoticonEndDate;

                // Month and day print without padding and minutes with two digits, e.g. a start on
                // month 12, day 5 at 9:05 prints "12/5" then "9:05".
                kStringBuilder.AppendFormat("[315082]기간 : {0}/{1}  [3d5a89]{2}:{3:d2}[-] ~ {4}/{5}  [3d5a89]{6}:{7:d2}", 
                                            kDateTime_Start.Month, 
                                            kDateTime_Start.Day, 
                                            kDateTime_Start.Hour,
                                            kDateTime_Start.Minute,
                                            kDateTime_End.Month,
                                            kDateTime_End.Day,
                                            kDateTime_End.Hour,
                                            kDateTime_End.Minute);

                EmoticonEventDate.text = kStringBuilder.ToString();
            }
        }

        SetRewards();
        SetInviteScroll();
	}

	/// <summary>
	/// Fetches the same data as the invite tab on the first load only, then rebuilds both the
	/// pending and the recommend lists.
	/// </summary>
	IEnumerator SetSearchFriends()
	{
		if (m_isRefresh)
		{
			yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendRequestList(1, 100, null));
			yield return null;
			yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriendInviteInfo(null));
		}

		m_isRefresh = false;

		StartCoroutine(SetPendingFriends());
		StartCoroutine(SetRecommendFriends());
	}

	/// <summary>
	/// Returns true at the first friend who accepts messages; an empty list returns false.
	/// </summary>
	bool isAllowedMessageFromInvitableFriends( List<SocialUser> invitableFriends )
	{
		 for (int i = 0; i < invitableFriends.Count; i++)
		{
			if( invitableFriends[i].isAllowedMessage == true )
			{
				return true;            // 메시지를 허용한 친구가 한명이라도 나오면 즉시 true 해버림.
			}
		}

		return false;
	}

	public void OnClickedInvitedAcceptFriendsInfo()
	{
		OpenInvitedAcceptFriendsPopup();
	}

	public void OnClickedInvitedAcceptFriendsInfoClose()
	{
		if (null != m_goInvitedAcceptInfoPopup)
		{
			m_goInvitedAcceptInfoPopup.SetActive(false);
		}
	}

	//Open InvitedAcceptFriends Popup.
	void OpenInvitedAcceptFriendsPopup()
	{
	    if (KakaoFriends.Instance.AcceptListFail == true)                                   // 초대 수락 친구 불러오기 실패 할 시.
	    {
	        return;
	    }
	
	    if (null != m_goInvitedAcceptInfoPopup && m_goInvitedAcceptInfoPopup.activeInHierarchy == true)
	    {
	        return;
	    }
	
	    if (null != m_goInvitedAcceptInfoPopup)
	    {
	        m_goInvitedAcceptInfoPopup.SetActive(true);
	    }
	
	    m_lbInvitedAcceptCnt_tooltip.text = string.Format(MBText.text_friend_count, Kakao3.m_nTotalJoinerCount.ToString());
	
		// 초대 수락한 인원 재지정
		m_invitedAcceptFriends = SocialExtension.Instance.InvitedAcceptFriends;
	
	    m_InvitabelAcceptFriendsGrid.RemoveAll();
	
	    for (int i = 0; i < m_invitedAcceptFriends.Count; i++)
	    {
	        m_InvitabelAcceptFriendsGrid.InsertObject(i, 0, true, 0f);
	    }
	
	    m_InvitabelAcceptFriendsGrid.SetScroll();
	    m_InvitabelAcceptFriendsScrollView.ResetPosition();
	    m_InvitabelAcceptFriendsGrid.resetPosAll();
	}

	/// <summary>
	/// Hides only the event banner; the rest of the popup stays open.
	/// </summary>
	public void OnClickEventClose()
	{
		EmoticonEventObj.SetActive(false);
	}
}
