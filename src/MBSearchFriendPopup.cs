/*
 * Shows a friend search popup with two scrolling grids, pending requests and recommended users,
 * both backed by lists on MBUserInfo. The grids hold only row indices. Their update callbacks read
 * the user list at that index to fill each row and attach button actions, and a separate steady
 * callback loads the profile image. Accepting, refusing, requesting and searching change the
 * shared lists and then rebuild the matching grid. Start subscribes to two count-change delegates,
 * and OnDestroy removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MBSearchFriendPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_SearchFriend");

	public MBGridOptimized m_RecommendFriendsGrid;
	public MBGridOptimized m_PendingFriendsGrid;

	public UIInput m_uiInputText;
	public UILabel m_labelPendingNumber;
	private string inputText = string.Empty;

	List<SocialUser> m_listInvite = new List<SocialUser>();

	/// <summary>
	/// Time of the last accept or refuse tap. Both buttons on every pending row share it for the
	/// 0.2-second tap filter.
	/// </summary>
	public float realtimeSinceStartupLast = 0;


	void OnEnable()
	{
	}

	protected override void Start()
	{
		base.Start();
		// Subscriptions are removed in OnDestroy. Each refresh also runs once with the current
		// value, so the label is set before any change arrives.
		MBUserInfo.Instance.iCountInvite.m_onChangeDelegate += RefreshInviteCount;
		RefreshInviteCount(MBUserInfo.Instance.iCountInvite.Val);

		// Grid callbacks are assigned before SetPendingFriends and SetRecommendFriends insert rows
		// below.
		m_PendingFriendsGrid.OnElementUpdate = updatePendingFriend;
		m_PendingFriendsGrid.OnSteadyElementUpdate = updatePendingFriendProfile;
		m_RecommendFriendsGrid.OnElementUpdate = updateRecommendFriend;
		m_RecommendFriendsGrid.OnSteadyElementUpdate = updateRecommendFriendProfile;

		MBUserInfo.Instance.iFriendCount.m_onChangeDelegate += RefreshFriendCount;
		RefreshFriendCount(MBUserInfo.Instance.iFriendCount.Val);
	
		SetPendingFriends();
		SetRecommendFriends();

	}


	void OnDestroy()
	{
		MBUserInfo.Instance.iCountInvite.m_onChangeDelegate -= RefreshInviteCount;
		MBUserInfo.Instance.iFriendCount.m_onChangeDelegate -= RefreshFriendCount;
	}
	
	void OnResultEventQueue()
	{
		MBSceneManager.Instance().PushCachedScene();
	}

	/// <summary>
	/// Clamps at 99, so 120 shows as (99/99).
	/// </summary>
	void RefreshFriendCount(int n)
	{
		if (n > 99)
			n = 99;

		m_labelPendingNumber.text = "(" + n + "/99)";
	}

	void RefreshFriendMissionCount(int n)
	{
	}

	void RefreshInviteCount(int n)
	{
	}

	/// <summary>
	/// Rebuilds the grid with one index per pending friend, then resets positions and scrolls to
	/// the top. updatePendingFriend fills each row from its index.
	/// </summary>
	void SetPendingFriends()
	{
		m_PendingFriendsGrid.RemoveAll();
		
		int i = 0;
		
		foreach (MBFriendInfo subinfo in MBUserInfo.Instance.listPendingFriends)
		{
			m_PendingFriendsGrid.InsertObject(i++);
		}
		
		m_PendingFriendsGrid.resetPosAll();
		m_PendingFriendsGrid.SetScroll(0);
	}

	void RefreshRecommendFriends()
	{
		m_RecommendFriendsGrid.RemoveAll();
		
		int i = 0;
		
		foreach (MBFriendInfo subinfo in MBUserInfo.Instance.listRecommendFriends)
		{
			m_RecommendFriendsGrid.InsertObject(i++);
		}
		
		m_RecommendFriendsGrid.resetPosAll();
		m_RecommendFriendsGrid.SetScroll(0);
	}

	/// <summary>
	/// Asks the server for recommendations only when the local list is empty, and redraws on
	/// success. Otherwise it redraws from the existing list.
	/// </summary>
	void SetRecommendFriends()
	{
		if (MBUserInfo.Instance.listRecommendFriends.Count == 0)
		{
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendRecommend(new NetResponse((result) =>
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


	//--------------------------------------------------
	// RecommendFriend Gird

	void updateRecommendFriend(int index, int type, GameObject obj)
	{
		// A row whose index has no matching entry is left as it is.
		if (MBUserInfo.Instance.listRecommendFriends.Count <= index)
			return;

		MBFriendInfo friendInfo = MBUserInfo.Instance.listRecommendFriends[index];
		MBUIBinder ui = obj.GetComponent<MBUIBinder>();
		// Binder slots 0 to 4 hold the profile texture, character thumbnail, nickname, last-login
		// label and request button.
		UITexture profile = ui.GetUI(0).GetComponent<UITexture>();
		UISprite thumb = ui.GetUI(1).GetComponent<UISprite>();
		UILabel nick = ui.GetUI(2).GetComponent<UILabel>();
		UILabel loginTime = ui.GetUI(3).GetComponent<UILabel>();
		UIButton btnRequest = ui.GetUI(4).GetComponent<UIButton>();
		
		MBImageDownload.Instance.SetProfileFromCache(profile, friendInfo.ProfileURL,
		                                             MBImageDownload.Instance.GetDefaultProfile());
		thumb.spriteName = (friendInfo.usingCharacter != null) ? friendInfo.usingCharacter.GetCharacterData().m_strThumbFile : string.Empty;
		nick.text = friendInfo.strNickname;
		// A zero timestamp shows "-". Otherwise the label shows the time since the last login.
		loginTime.text = friendInfo.lLastLoginTimeStamp == 0 ? "-" : MBUtil.TimestampToLangStr((MBUtil.UnixTimeNow() - friendInfo.lLastLoginTimeStamp));

		// The button callback is attached through DelayFunc with zero delay. It captures this
		// row's friendInfo, so a successful request removes that user and redraws the list.
		MBGlobal.Instance().DelayFunc(0.0f, () =>
		{
			MBNGUIUtil.SetButtonCallback(btnRequest, () =>
			{
				MBUtil.AddFriendRequestOrAccept(friendInfo.strUID, friendInfo.strNickname, MBNetworkHTTP.FRIEND_ACTION_TYPE.REQUEST, false, (bool success, MBPopupLayer openPopup) =>
				{
					if (success)
					{
						MBUserInfo.Instance.listRecommendFriends.Remove(friendInfo);
						SetRecommendFriends();
					}
				});
			});
		});
	}

	//--------------------------------------------------
	// PendingFriend Gird

	void updatePendingFriend(int index, int type, GameObject obj)
	{
		// A row whose index has no matching entry is left as it is.
		if (MBUserInfo.Instance.listPendingFriends.Count <= index)
			return;
		
		MBFriendInfo friendInfo = MBUserInfo.Instance.listPendingFriends[index];

		
		MBUIBinder ui = obj.GetComponent<MBUIBinder>();
		UITexture profile = ui.GetUI(0).GetComponent<UITexture>();
		UISprite thumb = ui.GetUI(1).GetComponent<UISprite>();
		UILabel nick = ui.GetUI(2).GetComponent<UILabel>();
		UILabel loginTime = ui.GetUI(3).GetComponent<UILabel>();
		UIButton btnAccept = ui.GetUI(4).GetComponent<UIButton>();
		UIButton btnRefuse = ui.GetUI(5).GetComponent<UIButton>();
		
		MBImageDownload.Instance.SetProfileFromCache(profile, friendInfo.ProfileURL,
		                                             MBImageDownload.Instance.GetDefaultProfile());
		thumb.spriteName = (friendInfo.usingCharacter != null) ? friendInfo.usingCharacter.GetCharacterData().m_strThumbFile : string.Empty;
		nick.text = friendInfo.strNickname;
		loginTime.text = friendInfo.lLastLoginTimeStamp == 0 ? "-" : MBUtil.TimestampToLangStr((MBUtil.UnixTimeNow() - friendInfo.lLastLoginTimeStamp));

		MBGlobal.Instance().DelayFunc(0.0f, () =>
		{
			MBNGUIUtil.SetButtonCallback(btnAccept, () =>
			{
				// A tap less than 0.2 seconds after the previous accept or refuse tap is dropped,
				// and it still moves the window forward. For example, with taps at 1.0, 1.1 and
				// 1.25, only the first passes.
				if(UnityEngine.Time.realtimeSinceStartup - realtimeSinceStartupLast < 0.2f)
				{
					realtimeSinceStartupLast = UnityEngine.Time.realtimeSinceStartup;
					return;
				}
				realtimeSinceStartupLast = UnityEngine.Time.realtimeSinceStartup;

				// On success, the user leaves the pending list, the grid is rebuilt and
				// iFriendCount is set to the pending list's count.
				MBUtil.AddFriendRequestOrAccept(friendInfo.strUID, friendInfo.strNickname, MBNetworkHTTP.FRIEND_ACTION_TYPE.ACCEPT, false, (bool success, MBPopupLayer openPopup) =>
				{
					if(success)
					{
						MBUserInfo.Instance.listPendingFriends.Remove(friendInfo);
						SetPendingFriends();
						MBUserInfo.Instance.iFriendCount.Val = MBUserInfo.Instance.listPendingFriends.Count;
					}
				});
			});
			
			MBNGUIUtil.SetButtonCallback(btnRefuse, () =>
			{
				if(UnityEngine.Time.realtimeSinceStartup - realtimeSinceStartupLast < 0.2f)
				{
					realtimeSinceStartupLast = UnityEngine.Time.realtimeSinceStartup;
					return;
				}
				realtimeSinceStartupLast = UnityEngine.Time.realtimeSinceStartup;

				// The response handler removes the user and rebuilds the grid without checking the
				// result.
				StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendAction(friendInfo.strUID, MBNetworkHTTP.FRIEND_ACTION_TYPE.REJECT, null, new NetResponse((reuslt) =>
				                                                                                                                                                   {
					MBUserInfo.Instance.listPendingFriends.Remove(friendInfo);
					SetPendingFriends();
					MBUserInfo.Instance.iFriendCount.Val = MBUserInfo.Instance.listPendingFriends.Count;
				
				})));
			});
		});
	}

	public void OnClickedSearchFriend()
	{
		// The length and banned-word checks come first. After them, a recommended user whose
		// nickname matches exactly moves to the top with no server request.
		if (!MBUtil.CheckNameLength(inputText))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, MBText.popup_input_text_error_message_novalue);
			return;
		}
		
		if (!MBUtil.CheckNameBanned(inputText))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, MBText.popup_input_text_error_message_banned);
			return;
		}

		foreach(MBFriendInfo subinfo in MBUserInfo.Instance.listRecommendFriends)
		{
			if(subinfo.strNickname.Equals(inputText))
			{
				// The return right after the list is changed stops the foreach before it
				// enumerates again.
				MBUserInfo.Instance.listRecommendFriends.Remove(subinfo);
				MBUserInfo.Instance.listRecommendFriends.Insert(0, subinfo);
				RefreshRecommendFriends();
				return;
			}			
		}
		
		Container<MBFriendInfo> infoFriend = new Container<MBFriendInfo>();
		// The request fills infoFriend. Null contents on success mean no user was found.
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendSearch(inputText, infoFriend, new NetResponse((result) =>
			{
				if(result.isSuccess())
				{
					if(infoFriend.contents == null)
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, 
						                                               string.Format(MBText.popup_friendsearch_nouser_msg, inputText));
						return;
					}
					
					// A found user already in the recommend list is matched by UID and moved to
					// the top. A user already in listGameFriends gets a notice instead. Any other
					// user is inserted first, and since the list is then non-empty,
					// SetRecommendFriends redraws without a server call.
					foreach(MBFriendInfo subinfo in MBUserInfo.Instance.listRecommendFriends)
					{
						if(subinfo.strUID.Equals(infoFriend.contents.strUID))
						{
							MBUserInfo.Instance.listRecommendFriends.Remove(subinfo);
							MBUserInfo.Instance.listRecommendFriends.Insert(0, subinfo);
							RefreshRecommendFriends();
							return;
						}			
					}
					
					bool isFriend = false;
					foreach(MBFriendInfo subinfo in MBUserInfo.Instance.listGameFriends)
					{
						if(subinfo.strUID.Equals(infoFriend.contents.strUID))
						{
							isFriend = true;							
							break;
						}			
					}
					
					if(isFriend)
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendsearch_title, 	string.Format(MBText.popup_friendsearch_aready_friend, infoFriend.contents.strNickname));
					}
					else
					{
						MBUserInfo.Instance.listRecommendFriends.Insert(0, infoFriend.contents);
						SetRecommendFriends();
					}
				}
				
			})));
	}

	/// <summary>
	/// Loads a 128x128 RGB565 profile image into binder slot 1, from the image URL at this index of
	/// m_listInvite.
	/// </summary>
	void updateSnsFriendProfile(int index, int type, GameObject obj)
	{
		MBUIBinder ui = obj.GetComponent<MBUIBinder>();
		if (index >= m_listInvite.Count)
			return;
		
		if (ui == null)
			return;
		
		UITexture profile = ui.GetUI(1).GetComponent<UITexture>();
		string sFBID = m_listInvite[index].ImageURL;


		MBImageDownload.Instance.RequestProfileFromURLOrCache(profile, 128, 128, TextureFormat.RGB565,
		                                                      sFBID, MBImageDownload.Instance.GetDefaultProfile());


	}

	/// <summary>
	/// The steady callback requests the profile by URL or cache at 128x128 RGB565, while
	/// updatePendingFriend only sets it from the cache with a default.
	/// </summary>
	void updatePendingFriendProfile(int index, int type, GameObject obj)
	{
		MBUIBinder ui = obj.GetComponent<MBUIBinder>();
		
		if (index >= MBUserInfo.Instance.listPendingFriends.Count)
			return;
		
		if (ui == null)
			return;
		
		UITexture profile = ui.GetUI(0).GetComponent<UITexture>();

		string sFBID = MBUserInfo.Instance.listPendingFriends[index].ProfileURL;

		MBImageDownload.Instance.RequestProfileFromURLOrCache(profile, 128, 128, TextureFormat.RGB565,
		                                                      sFBID, MBImageDownload.Instance.GetDefaultProfile());
	}

	/// <summary>
	/// Does the same as updatePendingFriendProfile, for the recommend list.
	/// </summary>
	void updateRecommendFriendProfile(int index, int type, GameObject obj)
	{
		MBUIBinder ui = obj.GetComponent<MBUIBinder>();
		
		if (index >= MBUserInfo.Instance.listRecommendFriends.Count)
			return;
		
		if (ui == null)
			return;
		
		UITexture profile = ui.GetUI(0).GetComponent<UITexture>();
		
		string sFBID = MBUserInfo.Instance.listRecommendFriends[index].ProfileURL;
		
		MBImageDownload.Instance.RequestProfileFromURLOrCache(profile, 128, 128, TextureFormat.RGB565,
		                                                      sFBID, MBImageDownload.Instance.GetDefaultProfile());
	}

	/// <summary>
	/// Both input handlers copy the field into inputText, which OnClickedSearchFriend reads.
	/// </summary>
	public void OnTextChange()
	{
		inputText = m_uiInputText.value;
	}
	public void OnTextSubmit()
	{
		inputText = m_uiInputText.value;
	}
}
