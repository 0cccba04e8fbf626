/*
 * Wraps the Kakao game SDK for the rest of the game: session start and resume, login and logout,
 * friend lists, KakaoTalk messages, support and promotion views, push settings and remote app
 * options. Init starts the session, sets STATE and IsSNSConnect, then calls SetInfoDesk, which
 * copies app options into server URLs, local-notification settings, event tables and shop event
 * windows. CheckLogin later reads STATE to route the caller. All state is static and shared,
 * including guest identity strings, friend lists, invitation counters and popup flags; Logout and
 * ClearAllData reset most of it. Deep links returned by any support, promotion or web view all go
 * through DeepLink, and server pushes arrive through OnlinePushListener once
 * RegisterOnlinePushListener has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;


using Kakaogame.SDK;
using Kakaogame.SDK.Kakao;
using KGBase = Kakaogame.Base;

/// <summary>
/// Every member shown here is static, so callers use the type name and never need an instance.
/// Coroutines are started on MBGlobal's main frame rather than on this component.
/// </summary>
internal class Kakao3 : MonoBehaviour
{
	/// <summary>
	/// Both URLs stay empty until SetInfoDesk runs inside a successful KGSession.Start callback. In
	/// dev builds they come from the "_dev" option keys; otherwise they come from the SDK's own
	/// address properties.
	/// </summary>
	public static string SERVER_URL { get { return m_serverUrl; } }
	public static string CDN_URL { get { return m_cdnUrl; } }
    
    private static string m_serverUrl = string.Empty;
    private static string m_cdnUrl = string.Empty;

    /// <summary>
    /// Set true by a successful Login or by CheckLogin when STATE is kSuccess. Set false only by a
    /// successful Logout.
    /// </summary>
    private static bool IsLoggedin = false;
    /// <summary>
    /// CheckPermission clears this flag, and its callback sets it back to true whatever the
    /// outcome. It therefore means "the request has finished", not "permission was granted".
    /// </summary>
    private static bool IsPermissionReq = false;
	public static bool IsLoggedIn() 
	{ 
		return IsLoggedin; 
	}
	public static bool IsPermissionREQ() 
	{ 
		return IsPermissionReq; 
	}


	/// <summary>
	/// These URLs are filled from app options by SetInfoDesk on each successful session start.
	/// Until then they are empty strings.
	/// </summary>
	private static string webview_community_url = string.Empty; //카카오 개발자 센터에 등록된 Webview URL
	public static string CommunityUrl { get { return webview_community_url; } }
	private static string webview_competition_rule_url = string.Empty;
	public static string CompetitionRuleUrl { get { return webview_competition_rule_url; } }
	private static string webview_gameguide_url = string.Empty;
	public static string GameGuideUrl { get { return webview_gameguide_url; } }
	private static string webview_rankguide_url = string.Empty;
	public static string RankGuideUrl { get { return webview_rankguide_url; } }
	private static string webview_landmarkguide_url = string.Empty;
	public static string LandmarkGuideUrl { get { return webview_landmarkguide_url; } }

    /// <summary>
    /// Holds 60 until SetInfoDesk overwrites it from the option value. Convert.ToSingle returns 0
    /// for a null string and throws on text that is not a number.
    /// </summary>
    private static float fail_matching_time = 60.0f;
	public static float FailMatchingTime { get { return fail_matching_time; } }

    /// <summary>
    /// A snapshot taken in SetInfoDesk. nChannelVersion_server re-reads the option on each access,
    /// so the two can differ if the option value changes after the snapshot.
    /// </summary>
    private static int channel_version = 0;
	public static int nChannelVersion_local { get { return channel_version; } }
	/// <summary>
	/// Reads the option fresh on every get. Convert.ToInt32 turns a null value into 0 and throws
	/// FormatException on text that is not a number.
	/// </summary>
	public static int nChannelVersion_server
	{
		get
		{
			//10.DEV|15.REAL
			if(MBBuildSetting.DEV_SETTING)
			{
				string strChannelVersion = KGAppOption.GetValue("channel_version_dev");
				return Convert.ToInt32(strChannelVersion);
			}
			else
			{
				string strChannelVersion = KGAppOption.GetValue("channel_version");
				return Convert.ToInt32(strChannelVersion);
			}
		}
	}

	/// <summary>
	/// kNone is the value before any Start result arrives. kSuccess means an authorized session,
	/// guest or SNS. kAuthorizedFail covers an unauthorized start or a completed logout. kStartFail
	/// covers Start errors other than the three network codes.
	/// </summary>
	public enum eDortelixState
	{
		kNone = 0,
		kSuccess,
		kAuthorizedFail,
		kStartFail
	}

	private static eDortelixState			m_state = eDortelixState.kNone;
	public static eDortelixState STATE
	{
		get { return m_state; }
		// Every assignment is logged to the device log, including one that sets the same value
		// again.
		set
		{
			m_state = value;
			Debug.DeviceLog("eDortelixState: " + m_state.ToString());
		}
	}
	/// <summary>
	/// Becomes true only in a successful Start callback, whether or not the session is authorized.
	/// It stays false while Start keeps failing.
	/// </summary>
	private static bool m_isReady = false;
	public static bool IsReady { get { return m_isReady; } }
	
	/// <summary>
	/// Assigned by Init and by Login. Friend loading, game messages, invitations and the community
	/// view all do nothing, or complete at once, when this is false.
	/// </summary>
	private static bool IsSNSConnect = false; //게스트 Login: false, SNS(Kakao) Login: true
	public static bool IS_SNS_CONNECT { get { return IsSNSConnect; } }
	/// <summary>
	/// Copied from KGAppOption.isInReview in SetInfoDesk. It is false before the first successful
	/// start.
	/// </summary>
	private static bool s_isInReview = false;
	public static bool isInReview { get { return s_isInReview; } }

	/// <summary>
	/// These are message-template IDs passed as the group or template argument to
	/// SendNewGameMessage and SendNewInviteMessage.
	/// </summary>
	private const string INVITE = "8342"; //친구 초대
	private const string GAME_TICKET = "8347"; //하트 보내주기
	private const string GAME_BOAST = "8346"; //자랑하기 메시지
	private const string GAME_COMEBACK = "8343"; //게임으로 돌아오기
	private const string MAGIC_BEAD = "15928";

	/// <summary>
	/// Filled by RefreshShopEventLandmark and RefreshShopEventFriends. When an option is absent or
	/// fails to parse, the previous values stay in place; before the first fill they hold
	/// default(DateTime) and null.
	/// </summary>
	public static DateTime shop_event_premium_friends_start;
	public static DateTime shop_event_premium_friends_end;
	public static string shop_event_premium_friends_title;
	public static DateTime shop_event_premium_landmark_start;
	public static DateTime shop_event_premium_landmark_end;
	public static string shop_event_premium_landmark_title;
	public static DateTime shop_event_luxury_landmark_start;
	public static DateTime shop_event_luxury_landmark_end;
	public static string shop_event_luxury_landmark_title;

	/// <summary>
	/// Auth failures restart the game straight away. Any other failure shows a one-button popup
	/// whose OK button schedules co_OnAppResume, which calls this method again after a short delay.
	/// The retry count lives in m_nResume.
	/// </summary>
	public static void OnAppResumed()
	{
        Debug.Log1("kakao3 - KGSession.Resume(), start");
        KGSession.Resume(delegate (KGBase.KGApiResult result) 
        {
            if (result.isSuccess)
            {
                Debug.Log("kakao3 - KGSession.Resume(), success");
            }
            else
            {
                if (result.code == KGResultCode.AuthFailure || result.code == KGResultCode.IdpAuthFailure)
                {
                    MBUtil.RestartGame();
                }
                else
                {
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "카카오 게임 서비스 연결에 실패했습니다.\n확인을 누르면 재시도 합니다.", DIALOG_BUTTON_VERSION.YELLOW_1_BUTTON, 34, false, true, false);
                    popup.m_onBtn0 = delegate ()
                    {
                        // Any pending retry is stopped before a new one starts, so at most one
                        // delayed resume is queued even if several failure popups are confirmed.
                        if(m_coResume != null)
                        {
                            MBGlobal.Instance().m_MainFrame.StopCoroutine(m_coResume);
                        }

                        m_coResume = MBGlobal.Instance().m_MainFrame.StartCoroutine(co_OnAppResume(0.3f));
                    };
                }
                Debug.Log("kakao3 - KGSession.Resume(), fail, result code:" + result.code);
            }
        });
    }

    /// <summary>
    /// m_nResume counts retries across repeated failures. It is reset to 0 only when it reaches 3
    /// and the game restarts.
    /// </summary>
    private static Coroutine m_coResume = null;
    private static int m_nResume = 0;
    /// <summary>
    /// Trace: the first failure and OK make m_nResume 1 and resume again. A second failure and OK
    /// make it 2 and resume again. A third failure and OK make it 3, which resets it and calls
    /// MBUtil.RestartGame. Two extra resume attempts therefore happen before the restart.
    /// </summary>
    private static IEnumerator co_OnAppResume(float delay)
    {
        yield return new WaitForSeconds(delay);

        m_nResume++;
        if(m_nResume >= 3)
        {
            m_nResume = 0;
            MBUtil.RestartGame();
        }
        else
        {
            OnAppResumed();
        }
    }

    public static void OnAppPaused()
	{
        // The pause result is ignored. Only the call itself is logged.
        KGSession.Pause(delegate (KGBase.KGApiResult result) 
        {
        });
        Debug.Log1("kakao3 - KGSession.Pause()");
	}

	/// <summary>
	/// Requests the three Android permissions through the SDK's own popup, with no parent and an
	/// empty description. The callback only logs the result, so grant or denial changes no state
	/// here other than IsPermissionReq.
	/// </summary>
	public static void CheckPermission()
    {
		IsPermissionReq = false;
        List<string> permissions = new List<string>
        {
            "android.permission.READ_EXTERNAL_STORAGE",
            "android.permission.WRITE_EXTERNAL_STORAGE",
            "android.permission.READ_PHONE_STATE"
        };
        string description = string.Empty;

        KGApplication.RequestPermissionsWithDescriptionPopup(null, permissions, description, delegate (KGBase.KGApiResult result, bool granted) 
		{
            if (result.isSuccess)
            {
                if (granted) {
                }
                UnityEngine.Debug.Log(string.Format("# RequestPermissionsWithDescriptionPopup: Success! Granted:{0}", granted));
            }
            else
            {
                if (result.code == KGResultCode.InvalidParameter) { }

                UnityEngine.Debug.Log(string.Format("# RequestPermissionsWithDescriptionPopup: {0}", result.code.ToString()));
            }
			IsPermissionReq = true;
		});
	}

	/// <summary>
	/// Holds one open or closed flag per popup key. IsOpenPopup reports false for keys never
	/// written, and WriteOnOffPopup inserts or overwrites. Init clears all entries; ShowCS uses the
	/// key "ShowCS".
	/// </summary>
	private static Dictionary<string, bool> m_IsOpenKakaoPopup = new Dictionary<string, bool>();
	public static bool IsOpenPopup(string key)
	{
		if (m_IsOpenKakaoPopup.ContainsKey(key))
		{
			return m_IsOpenKakaoPopup[key];
		}
		return false;
	}
	public static void WriteOnOffPopup(string key, bool on)
	{
		if (m_IsOpenKakaoPopup.ContainsKey(key))
		{
			m_IsOpenKakaoPopup[key] = on;
		}
		else
		{
			m_IsOpenKakaoPopup.Add(key, on);
		}
	}

	/// <summary>
	/// The whole flow runs in the KGSession.Start callback. Success leads to authorized or
	/// unauthorized handling, then m_isReady and SetInfoDesk. A network failure shows a retry popup
	/// that calls Init again. Any other error sets kStartFail and shows an error popup.
	/// </summary>
	public static void Init()
    {
        m_IsOpenKakaoPopup.Clear ();
		KGSession.Start(delegate (KGBase.KGApiResult result, bool isAuthorized)
        {
			if (result.isSuccess) 
			{
				if (isAuthorized)
                {
					// Only the guest branch below keeps playerid and accToken. They are stored in
					// the s_strGuest fields, which LocalUser reads later.
					string playerid = KGLocalPlayer.currentPlayer.playerId;
					string accToken = KGSession.accessToken;
					KGIdpProfile idpProfile = KGLocalPlayer.currentPlayer.idpProfile;
                    if (idpProfile != null)
					{
						string idpAccToken = idpProfile.idpAccessToken;
						// The session counts as SNS when the profile's idpCode string differs from
						// the name of KGIdpCodeNone. Both branches then set STATE to kSuccess.
						IsSNSConnect = idpProfile.idpCode == KGIdpCode.KGIdpCodeNone.ToString() ? false : true;
						if (IsSNSConnect)
						{
							STATE = eDortelixState.kSuccess;
						}
						else
						{
                            STATE = eDortelixState.kSuccess;
                            s_strGuestPlayerID = playerid;
                            s_strGuestIdpUserID = idpProfile.idpUserId;
                            s_strGuestAccessToken = accToken;
						}
                    }
                    else
                    {
                        // With no IDP profile, STATE is not changed here. It becomes
                        // kAuthorizedFail only after the user presses OK and Logout succeeds; if
                        // logout fails, STATE keeps its previous value.
                        MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "카카오 정보를 정상적으로\\n불러오지 못하였습니다.", DIALOG_BUTTON_VERSION.YELLOW_1_BUTTON, 34, false, false, false);
                        popup.m_onBtn0 = delegate ()
                        {
                            Logout(() => 
							{
                                STATE = eDortelixState.kAuthorizedFail;
                            }, (status, message) => 
							{
                                Debug.Log1("kakao3 - KGSession.Start(), Guest AoutoLogout fail, status:" + status + ", message:" + message);
							});
						};
                    }
					// This runs for every authorized start, including the missing-profile case
					// above. It records the current UTC time at hour granularity as
					// "lastLoginTime" and sends a Singular "Login" event.
					long lastLoginHour = MBUtil.ConvertDateToUnixTime_hh(DateTime.UtcNow);
                    LeaderBoardForKakao.SetInfo("lastLoginTime", lastLoginHour.ToString());
					Debug.Log(string.Format("lastLoginHour : {0} Date : {1}", lastLoginHour, MBUtil.ConvertDateToUnixTime_hh(lastLoginHour).ToString()));
					SingularSDK.Event("Login");
				}
				else
				{
					STATE = eDortelixState.kAuthorizedFail;
                }
				// Authorized and unauthorized successful starts both reach here. Remote options
				// are therefore loaded even when the player still has to log in.
				m_isReady = true;
				
				SetInfoDesk();
			}
			else
			{
				// For these three network codes STATE is left unchanged. m_isInitErrorPopup is
				// true while the popup is shown. Init returns before its callback runs, so the
				// flag is cleared right after the retry is sent, not when the retry finishes.
				if (result.code == KGResultCode.NetworkFailure ||
						result.code == KGResultCode.ServerTimeout ||
						result.code == KGResultCode.ServerConnectionFailed)
				{
					m_isInitErrorPopup = true;
					string msg = string.Format("로그인을 위한 네트워크 연결에 실패했습니다.({0})", result.code.ToString());
					MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, msg, DIALOG_BUTTON_VERSION.YELLOW_1_BUTTON, 34, false, false, false);
					popup.m_onBtn0 = delegate ()
					{
						Init();
						m_isInitErrorPopup = false;
					};
				}
				else
				{
					// Result code 7202 sets MBUserInfo.m_is7202 and shows a popup with no button
					// handler. Every other code shows the error with its code appended, and OK
					// restarts the game.
					STATE = eDortelixState.kStartFail;
					if(result.code == 7202)
                    {
                        MBUserInfo.Instance.m_is7202 = true;
                        MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.sdk_error_7202, DIALOG_BUTTON_VERSION.YELLOW_1_BUTTON, 34);
                    }
                    else
                    { 

                        string msg = string.Format("{0}({1})", MBText.popup_facebook_error_msg, result.code.ToString());
                        MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, msg, DIALOG_BUTTON_VERSION.YELLOW_1_BUTTON, 34, false, false, false);
                        popup.m_onBtn0 = delegate ()
                        {
                            MBUtil.RestartGame();
                        };
                    }
                }
				Debug.Log1("kakao3 - KGSession.Start(), fail:" + result.code.ToString());
			}
		});
	}

	/// <summary>
	/// isConnectKakao picks the KakaoTalk IDP or a guest login. On success the identity is stored
	/// in the s_strGuest fields whatever the IDP, and IsLoggedin and IsSNSConnect are set before
	/// success() runs.
	/// </summary>
	public static void Login(bool isConnectKakao, Action success, Action<string, string> fail)
    {
		Debug.Log("kakao3 - KGSessionForCustomUI.Login()");
        KGIdpCode idpCode = isConnectKakao? KGIdpCode.KGIdpCodeKakaotalk : KGIdpCode.KGIdpCodeNone;
        KGSessionForCustomUI.Login(idpCode, delegate (KGBase.KGApiResult result)
        {
            if (result.isSuccess)
            {
                string playerid = KGLocalPlayer.currentPlayer.playerId;
                string accToken = KGSession.accessToken;
                KGIdpProfile idpProfile = KGLocalPlayer.currentPlayer.idpProfile;
                Debug.Log("kakao3 - playerId:" + playerid + "\n");
                Debug.Log("kakao3 - accessToken:" + (string.IsNullOrEmpty(accToken) ? "(none)" : "(set)") + "\n");
                Debug.Log("kakao3 - idpProfile:" + idpProfile + "\n");
                s_strGuestPlayerID = playerid;
                s_strGuestAccessToken = accToken;

                if (idpProfile != null)
                {
                    s_strGuestIdpUserID = idpProfile.idpUserId;
                    string idpAccToken = idpProfile.idpAccessToken;
                }
                IsLoggedin = true;
				// A null profile counts as a guest here. Init, by contrast, shows a popup when the
				// profile is null.
				IsSNSConnect = (idpProfile == null || idpProfile.idpCode == KGIdpCode.KGIdpCodeNone.ToString()) ? false : true;
				success();
            }
            else
            {
                // UserCanceled calls neither callback. Every other failure code calls fail with
                // the code's name and description. The waiting indicator is popped on all failures
                // but not on success.
                if (result.code == KGResultCode.NetworkFailure ||
						result.code == KGResultCode.ServerTimeout ||
						result.code == KGResultCode.ServerConnectionFailed)
				{
					fail(result.code.ToString(), result.description);
				}
				else if (result.code == KGResultCode.Forbidden)
				{
					fail(result.code.ToString(), result.description); 
				}
				else if (result.code == KGResultCode.UserCanceled)
				{
					
				}
				else
				{
					fail(result.code.ToString(), result.description);
				}
                MBGlobal.Instance().m_MainFrame.PopWaiting();
                Debug.DeviceLog("kakao3 Login Failed, result code : " + result.code +"\n");
            }
        });
	}

	/// <summary>
	/// Connects the current session to the KakaoTalk IDP. The waiting indicator is popped first in
	/// every outcome, and success() runs only when the connect succeeds. IsSNSConnect is not
	/// updated here.
	/// </summary>
	public static void SwitchAccountKakao(Action success)
    {
        KGIdpCode idpCode = KGIdpCode.KGIdpCodeKakaotalk;
		KGSessionForCustomUI.Connect(idpCode, delegate (KGBase.KGApiResult result)
        {
			MBGlobal.Instance().m_MainFrame.PopWaiting();
            if (result.isSuccess)
            {
				success();
                Debug.DeviceLog("kakao3 - KGSessionForCustomUI.Connect(), succeess:" + result.code.ToString());
            }
            else
            {
                // A cancelled connect stays silent. An IDP account already in use gets its own
                // message, and all other codes show a generic failure with the code appended.
                if (result.code == KGResultCode.UserCanceled) {
                    
                }
                else if(result.code == KGResultCode.AlreadyUsedIDPAccount)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.popup_kakao_login_fail, true);
				}
                else
                {
                    string msg = string.Format("{0}({1})", MBText.popup_kakao_login_fail2, result.code.ToString());
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, msg, true);
                    Debug.DeviceLog("kakao3 SwitchAccountKakao Failed, result code : " + result.code +"\n");
                }
            }
        });
	}

    /// <summary>
    /// On success the steps run in a fixed order: flags, then success(), then the clearing of
    /// lists, friends and social user. The success callback therefore still sees the old friend
    /// data. s_bOnceRegisterOnlinePushListerner is reset so the push listener can be registered
    /// again after the next login.
    /// </summary>
    public static void Logout(Action success, Action<string, string> fail)
    {
        KGSessionForCustomUI.Logout(delegate (KGBase.KGApiResult result)
        {
            if (result.isSuccess)
            {
                IsLoggedin = false;

                STATE = eDortelixState.kAuthorizedFail;
                success();

                ClearAllData();

                KakaoFriends.Instance.clearFriends();
                SocialExtension.Instance.ClearAllFriendsData();

                MBUserInfo.Instance.SetSocialUser(null);

                MBMainFrame.s_bRestartKakaoLogin = true;
                s_bOnceRegisterOnlinePushListerner = false;
            }
            else
            {
                fail(result.code.ToString(), result.description);
            }
        });
    }

	/// <summary>
	/// A thin wrapper: success or fail is called according to result.isSuccess, and the result code
	/// is discarded.
	/// </summary>
	public static void Unregister(Action success, Action fail)
    {
        KGSessionForCustomUI.Unregister(delegate (KGBase.KGApiResult result)
        {
            if (result.isSuccess)
            {
                success();
            }
            else
            {
                fail();
            }
        });
    }

    /// <summary>
    /// For SNS sessions the local user is built from the current player's profile, cast to
    /// KGKakaoProfile. For guests it is built from the stored guest strings, which stay empty if
    /// neither Init nor Login filled them, or after ClearAllData.
    /// </summary>
    public static void LocalUser(Action complete, Action<string, string> error)
    {
		Debug.DeviceLog("kakao3 LocalUser() - "+IsSNSConnect.ToString());
        if (IsSNSConnect)
        {
            KGLocalPlayer localPly = KGLocalPlayer.currentPlayer;
            if (localPly == null)
            {
				// SNS 서버로 다시 로그인.
                Debug.DeviceLog("kakao3 LocalUser(), localPlyer == null");
                error("LocalUser없음", "LocalUser == null");
            }
            else
            {
                Debug.DeviceLog("kakao3 LocalUser(), localPlyerNickName:" + ((KGKakaoProfile)localPly.idpProfile).nickname);
                KakaoLocalUser.Instance.setLocalUserFromJSON_V2((KGKakaoProfile)localPly.idpProfile, KGSession.accessToken);
                complete();
            }
        }
        else
        {
			// 게스트 모드로 로그인.
            KakaoLocalUser.Instance.setLocalUserFromJSON(s_strGuestPlayerID, s_strGuestIdpUserID, s_strGuestAccessToken);
            complete();
        }
    }

	/// <summary>
	/// Passes straight through to LeaderBoardForKakao, which calls OnComplet.
	/// </summary>
	public static void RequestFriendsRankings(List<string> playerIds, Action OnComplet)
	{
		LeaderBoardForKakao.GetFriendsRankings(playerIds, OnComplet);
	}

	/// <summary>
	/// m_invitablepage is the next page index for invitable-friend paging, and m_invitableLimit is
	/// the page size. m_nInvitedFriend is the number of invite replies still pending;
	/// SendInviteMessage decrements it and fires onDone once it reaches 0 or less.
	/// </summary>
	private static List<KGKakaoProfile> m_listInvitableFriends = new List<KGKakaoProfile>();
    private static List<KGKakaoProfile> m_listRecommendInvitableFriends = new List<KGKakaoProfile>();
	private static List<KGPlayer> m_listGameFriends = new List<KGPlayer>();
	public static int m_invitablepage = 0;
	public static int m_invitableLimit = 300;
    public static int m_nInvitedFriend = 0;
	private static string s_strGuestPlayerID = string.Empty;
    private static string s_strGuestIdpUserID = string.Empty;
    private static string s_strGuestAccessToken = string.Empty;

	/// <summary>
	/// Clears all three lists and the page index, then loads only game friends. The game-friend
	/// list is cleared before AddRange, so repeated calls do not duplicate entries.
	/// </summary>
	public static void Friends(Action complete, Action<string, string> error)
    {
        Debug.Log("kakao3 - Friends()");
		m_listInvitableFriends.Clear();
		m_listRecommendInvitableFriends.Clear();
		m_listGameFriends.Clear();
		m_invitablepage = 0;
		RequesetGameFriendsList(complete, error);
    }

	/// <summary>
	/// With bInit true, paging restarts from page 0 on an empty list. With bInit false, paging
	/// continues from m_invitablepage and the new pages are appended to what is already there.
	/// </summary>
	public static void InvitableFriends(bool bInit, Action complete, Action not_complete, Action<string, string> error)
    {
        Debug.Log("kakao3 - InvitableFriends()");
		if(bInit)
        {
			m_listRecommendInvitableFriends.Clear();
			m_invitablepage = 0;
		}
		
		RequestRecommendFriendsList(complete, not_complete, error);
	}

	public static string GetKakaoPlayerId()
	{
		// Reads currentPlayer without a null check, so a session must already exist when this is
		// called.
		return KGLocalPlayer.currentPlayer.playerId;
	}

    /// <summary>
    /// Fetches one page at offset m_invitablepage times limit and appends it. A full page triggers
    /// the next page recursively; a short page publishes the list and completes. With a limit of
    /// 300 and 420 friends: page 0 returns 300 and recurses, page 1 returns 120, which is below
    /// 300, so the list is published. With exactly 600 friends, a third call returns 0 and then
    /// completes.
    /// </summary>
    private static void RequestRecommendFriendsList(Action complete, Action not_complete, Action<string, string> error)
    {
        Debug.Log("kakao3 - RequestRecommendFriendsList()");
        if (IsSNSConnect)
        {
			int limit = m_invitableLimit;
            int offset = m_invitablepage * limit;
            Debug.Log("kakao3 - KGKakaoProfile.LoadRecommendedInvitableFriendProfiles()");
			KGKakaoProfile.LoadInvitableFriendProfiles(2000, offset, limit, delegate (KGBase.KGApiResult result, int totalCount, List<KGKakaoProfile> idpProfiles)
            {
                if (result.isSuccess)
                {
                    int count = totalCount;
					m_listRecommendInvitableFriends.AddRange(idpProfiles);

                    Debug.Log("kakao3 - KGKakaoProfile.LoadRecommendedInvitableFriendProfiles() Success, invitable friend count: "+count + ", page: "+m_invitablepage + ", m_listRecommendInvitableFriends.Count: "+m_listRecommendInvitableFriends.Count);
					
					m_invitablepage++;
					if (idpProfiles.Count < limit)
					{
						KakaoFriends.Instance.SetInvitableFriends (m_listRecommendInvitableFriends);
						complete();
					}
					else
					{
						RequestRecommendFriendsList(complete, not_complete, error);
					}
                }
                else if (result.code == 7202)
				{
					complete();
				}
                else
                {
                    error(result.code.ToString(), result.description);
                    Debug.Log("kakao3 - KGKakaoProfile.LoadRecommendedInvitableFriendProfiles() Failed, result code: "+ result.code);
                }
            });
        }
        else
        {
            complete();
        }
    }

	/// <summary>
	/// Loads all friend players in one call, appends them to m_listGameFriends and hands the list
	/// to KakaoFriends. Guests complete at once.
	/// </summary>
	private static void RequesetGameFriendsList(Action complete, Action<string, string> error)
    {
        Debug.Log("kakao3 - RequesetGameFriendsList()");
        if (IsSNSConnect)
        {
            Debug.Log("kakao3 - KGPlayer.LoadFriendPlayers()");
            KGPlayer.LoadFriendPlayers(delegate (KGBase.KGApiResult result, List<KGPlayer> players)
            {
                if (result.isSuccess)
                {
                    //kernel firends 업데이트.
					Debug.Log("kakao3 - KGPlayer.LoadFriendPlayers() Success, game friend count: " + players.Count);
					m_listGameFriends.AddRange(players);
					KakaoFriends.Instance.SetGameFriends(m_listGameFriends);

                    complete();
                }
                else
                {
                    error(result.code.ToString(), result.description);
                    Debug.Log("kakao3 - KGPlayer.LoadFriendPlayers() Failed, result code: " + result.code);
                }
            });
        }
		else
		{
			complete();
		}
	}
    
    //친구초대
	public static void SendInvite(SocialUser friend, Action onDone = null)
    {
		
    }


    // 게임 관련 메시지
    public enum eGameMsg
    {
        GameMsg_Ticket = 0,
        GameMsg_Boast = 1,
        GameMsg_ComeBack = 2,
		GameMsg_MagicBead = 3,
	}

    /// <summary>
    /// Does nothing for guests. The friend must resolve to a game-friend profile in KakaoFriends,
    /// and a current player must exist. The send result is only logged.
    /// </summary>
    public static void SendGameMessage(eGameMsg gameMsgType, SocialUser friend, Action successFunc = null)
    {
        if (IsSNSConnect)
        {
            KGKakaoProfile kakaoProfile = KakaoFriends.Instance.GetGameFriend(friend);
            if (kakaoProfile == null)
            {
                Debug.LogError("kakao3 - SendGameMessage(), null == kakaoProfile");
                return;
            }
            KGLocalPlayer localPly = KGLocalPlayer.currentPlayer;
            if (localPly == null)
            {
                Debug.LogError("kakao3 - SendGameMessage(), localPlyer == null");
                return;
            }
            // Each enum value maps to one template constant. A value outside the four known ones
            // logs an error and sends nothing.
            string msgGroupID = string.Empty;
            if (gameMsgType == eGameMsg.GameMsg_Ticket)
            {
                msgGroupID = GAME_TICKET;//체력 선물하기
            }
            else if (gameMsgType == eGameMsg.GameMsg_Boast)
            {
                msgGroupID = GAME_BOAST;//자랑하기
            }
            else if (gameMsgType == eGameMsg.GameMsg_ComeBack)
            {
                msgGroupID = GAME_COMEBACK;//게임으로 돌아오기
            }
			else if(gameMsgType == eGameMsg.GameMsg_MagicBead)
			{
				msgGroupID = MAGIC_BEAD;
			}
			else
			{
				Debug.LogError("kakao3 - SendGameMessage(), Invalid GameMsgType: "+gameMsgType);
                return;
			}
			// The sender nickname is read by casting the local player's profile to KGKakaoProfile.
			// The other exec parameters are fixed literals.
			string sender_name = ((KGKakaoProfile)localPly.idpProfile).nickname;
            // 메세지 전송
            Dictionary<string, object> dicExecParam = new Dictionary<string, object>{
                { "msg", "새로운 연결, 새로운 세상" },
                { "iphoneMarketParam", "test" },
                { "iphoneExecParam", "test" },
                { "sender_name", sender_name } };
            KGKakaoTalkMessage.SendNewGameMessage(kakaoProfile, msgGroupID, dicExecParam, delegate (KGBase.KGApiResult result) {
                if (result.isSuccess)
                {
                    Debug.Log("kakao3 - SendGameMessage() Success\n");
                }
                else
                {
                    Debug.Log("kakao3 - SendGameMessage() Fail, code: "+result.code);
                }
            });
        }
    }

	/// <summary>
	/// A deep link is handled only when the view succeeded and returned a non-empty URL. complet
	/// runs after that in every case, success or not.
	/// </summary>
	public static void ShowNoticeView(Action complet = null)
    {
		KGSupport.ShowNoticeView(delegate (KGBase.KGApiResult result, string deepLinkUrl)
        {
			if(result.isSuccess && !string.IsNullOrEmpty(deepLinkUrl))
            {
				DeepLink(deepLinkUrl);
			}
			if(complet != null)
            {
				complet();
			}
		});
	}

	public static void ShowCS()
    {
		// The "ShowCS" flag is true from the moment the view opens until its callback runs, so
		// IsOpenPopup("ShowCS") reports the view as open.
		WriteOnOffPopup("ShowCS", true);
		KGSupport.ShowCSView(delegate (KGBase.KGApiResult result, string deepLinkUrl)
		{
			if (result.isSuccess && !string.IsNullOrEmpty(deepLinkUrl))
			{
				DeepLink(deepLinkUrl);
			}
			WriteOnOffPopup("ShowCS", false);
		});
	}

	public static void ShowCommunity()
    {
		// Guests get a not-supported popup and the community view is never opened.
		if(!IS_SNS_CONNECT)
        {
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.option_guest_community_notsupport, DIALOG_BUTTON_VERSION.YELLOW_1_BUTTON, 34, false, false, false);
			return;
		}
		
		KGSupport.ShowCommunityView(delegate (KGBase.KGApiResult result, string deepLinkUrl)
		{
			if(result.isSuccess && !string.IsNullOrEmpty(deepLinkUrl))
            {
				DeepLink(deepLinkUrl);
			}
		});
	}

	public static void ShowBuyAgreemnet()
    {
		// This goes through ShowInAppWebView, so it is subject to the same 1.5-second open
		// throttle.
		ShowInAppWebView("http://www.kakao.com/helps?category=198&device=488&locale=ko&service=4&articleId=1073189980&page=1");
	}

	/// <summary>
	/// Agreement and privacy both open the same customer-service view as ShowCS.
	/// </summary>
	public static void ShowAgreement()
    {
		ShowCS();
	}

	public static void ShowPrivacy()
    {
		ShowCS();
	}

	public static void ShowEventView(Action complet)
    {
		// The event key is the fixed literal "eventKey". complet runs whether or not the view
		// succeeded.
		string eventKey = "eventKey";
		KGSupport.ShowEventView(eventKey, delegate (KGBase.KGApiResult result, string deepLinkUrl)
		{
			if (result.isSuccess && !string.IsNullOrEmpty(deepLinkUrl))
			{
				DeepLink(deepLinkUrl);
			}
			if (complet != null)
			{
				complet();
			}
		});
	}

    public static void DeepLink(string link_url)
    {
        string header = "kakaogamelink://";
        int index = link_url.IndexOf(header);
        string url = link_url;
        if(index >= 0)
        {
            url = link_url.Remove(0, index + header.Length);
        }
		
        Debug.Log(string.Format("{0} DeepLink ==>> {1}", link_url, url));

        // root is the current scene's UIRoot, replaced by the special root when the main menu is
        // showing. It stays null when there is no current scene and is passed as the parent to the
        // gift and mission popups.
        MBSceneUIState currentScene = MBSceneManager.Instance().GetCurrentSceneState();
        Transform root = null;
        if(currentScene != null)
        {
            root = currentScene.GetComponentInChildren<UIRoot>().transform;
            if (currentScene.m_eScene == MB_SCENE._010_MAIN_MENU)
			{
                root = MBUtil.GetScene010UIRoot();
            }
        }

		switch (url)
        {
			// All five shop keywords call the top-bar handlers with true, the same handlers the
			// shop buttons use.
			case "ShopLandmark":
			{
				MBTopInfomation.Instance.OnClickedBtnBuildingPack(true);
			}
            break;
			case "ShopFriends":
			{
				MBTopInfomation.Instance.OnClickedBtnCharacterPack(true);
			}
            break;
			case "ShopGold":
			{
				MBTopInfomation.Instance.OnClickedBtnGold(true);
			}
            break;
            case "ShopGem": 
			{
				MBTopInfomation.Instance.OnClickedBtnDiamond(true);
			}
            break;
			case "ShopPackage":
			{
				MBTopInfomation.Instance.OnClickedBtnPackage(true);
			}
			break;
            case "FriendPointReward": 
			{
                MBUIStateManager.Instance.PushGiftPopup(root, true);
            }
            break;
			// The four mission keywords open the same popup with a different tab type, and each is
			// flagged as coming from a deep link.
			case "DailyAchievement": 
			{
				MBUIStateManager.Instance.PushPopupTodayMission(false, (int)FMCommonRule.TodayMissionPopupType.EVERY, parent: root, bDeepLink: true);
            }
            break;
			case "WeeklyAchievement":
			{
				MBUIStateManager.Instance.PushPopupTodayMission(false, (int)FMCommonRule.TodayMissionPopupType.EVERY_WEEK, parent: root, bDeepLink: true);
			}
			break;
            case "Achivement": 
            {
				MBUIStateManager.Instance.PushPopupTodayMission(false, (int)FMCommonRule.TodayMissionPopupType.ACHIVEMENT, parent: root, bDeepLink: true);
            }
            break;
            case "DailyBonus": 
			{
                MBUIStateManager.Instance.PushPopupTodayMission(false, (int)FMCommonRule.TodayMissionPopupType.DAYLIMISSION, parent: root, bDeepLink: true);
            }
            break;
            case "SelectChannel":
			{
				MBSceneUIState currentState = MBSceneManager.Instance().GetCurrentSceneState();
				if (currentState != null)
				{
					Scene010MainMenu nowScene = currentState as Scene010MainMenu;
					// The link only acts when the current scene is the main menu.
					if (nowScene != null)
					{
						nowScene.OnClickedGameStart();
					}
				}
				break;
			}
			case "FriendsManage":
			{
				// Dictionary.Add throws on a key that is already present, so following one of
				// these three links twice only works if the entry has been removed in between.
				MBGlobal.Instance().m_dicMissionLink.Add(MissionSceneLink.Frineds, true);
				MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
			}
			break;
			case "FriendsLevelup":
			{
				MBGlobal.Instance().m_dicMissionLink.Add(MissionSceneLink.FrinedsEnhancement, true);
				MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
			}
			break;
			case "FriendsGradeup":
			{
				MBGlobal.Instance().m_dicMissionLink.Add(MissionSceneLink.FrinedsSynthesis, true);
				MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
			}
			break;
			
			case "DiceManage":
			{
                MBSceneManager.Instance().AddScene(MB_SCENE._200_DICE_MANAGE);
            }
            break;
			case "LandmarkManage": 
			{
                MBSceneManager.Instance().AddScene(MB_SCENE._021_CARD_DECK);
            }
            break;
            case "InviteFriend":
            {
                // This assumes the main menu scene object is available from MBUtil.
                MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends((int)FMPopupSupportFriends.eTYPE.SEND, null, true);
            }
            break;
            case "FriendRequest":
            {
                MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends((int)FMPopupSupportFriends.eTYPE.REQUEST, null, true);
            }
            break;
			case "ShopSkill":
			{
				MBTopInfomation.Instance.OnClickedBtnSkillPack(true);
			}
			break;
			default:
			{
				Debug.DeviceLog("Application.OpenURL: " + url + "\n");
				Application.OpenURL("http://" + url);
			}
			break;
        }
    }

	public static void ShowStartingPromotionPopups ()
	{
		// Only forwards to ShowStartingPromotionPopups2.
		ShowStartingPromotionPopups2 ();
	}

	public static void ShowStartingPromotionPopups2 ()
	{
		// Deep links from starting or ending promotion popups go through DeepLink like those from
		// other SDK views.
		KGPromotion.ShowStartingPromotionPopups (delegate(KGBase.KGApiResult result, string deepLinkUrl)
		{
			if (result.isSuccess && !string.IsNullOrEmpty (deepLinkUrl))
			{
				DeepLink (deepLinkUrl);
			}
		});
	}

	public static void ShowEndingPromotionPopups ()
	{
		KGPromotion.ShowEndingPromotionPopups (delegate(KGBase.KGApiResult result, string deepLinkUrl)
		{
			if (result.isSuccess && !string.IsNullOrEmpty (deepLinkUrl))
			{
				DeepLink (deepLinkUrl);
			}
		});
	}

	/// <summary>
	/// These two fields throttle in-app web views. m_openWebViewTime records the last open that was
	/// let through, and starts at DateTime.MinValue, so the first call always opens.
	/// </summary>
	private static DateTime m_openWebViewTime;
	private static bool m_isPossibleOpenWebView = true;

	/// <summary>
	/// Trace: an open at t=0 sets the flag false. A call at t=1.0 gives an elapsed 1.0, not over
	/// 1.5, so it is ignored. A call at t=2.0 gives an elapsed 2.0, so the flag resets and the view
	/// opens. Ignored calls do not move the timestamp.
	/// </summary>
	public static void ShowInAppWebView(string url)
    {
        //killbug [EN-4516] [char] 시너지 캐릭터 설명(캐릭) 버튼 연타 시 게임 튕김
        if ((DateTime.Now - m_openWebViewTime).TotalSeconds > 1.5)
		{
			m_isPossibleOpenWebView = true;
		}
		
		if (!m_isPossibleOpenWebView)
		{
			return;
		}
		
		m_isPossibleOpenWebView = false;
		m_openWebViewTime = DateTime.Now;
		KGSupport.ShowInAppWebView(url, delegate (KGBase.KGApiResult result, string deepLinkUrl)
		{
			if (result.isSuccess && !string.IsNullOrEmpty(deepLinkUrl))
			{
				DeepLink(deepLinkUrl);
			}
		});
	}

	public static bool isAllowedMessage()
	{
		// Returns false when there is no current player. Otherwise the profile is cast to
		// KGKakaoProfile, which assumes an SNS session.
		KGLocalPlayer localPly = KGLocalPlayer.currentPlayer;
		if(localPly != null)
		{
            KGKakaoProfile idpProfile = (KGKakaoProfile)localPly.idpProfile;
			return idpProfile.isAllowedMessage;
		}
		return false;
	}

	public static void ShowMessageBlockDialog(Action<bool> cb)
    {
		// cb runs only when the settings view succeeds. On failure the caller gets no callback at
		// all.
		KGKakaoTalkMessage.ShowAllowMessageSettingView(delegate (KGBase.KGApiResult result, bool isAllowed) 
		{
			if(result.isSuccess)
            {
				cb(isAllowed);

			}
            else
            {
            }
		});
	}

    /// <summary>
    /// The option key is the enum name, with "_dev" appended in dev builds. For example,
    /// lobby_event_icon_priority becomes "lobby_event_icon_priority_dev".
    /// </summary>
    public static string GetKakaoEvent(eKaKaoEventType eEvent)
    {
		string strMsg = eEvent.ToString();

        //10.DEV|15.REAL
        if (MBBuildSetting.DEV_SETTING)
        {
			strMsg = string.Format("{0}{1}", strMsg, "_dev");
		}
		
		string data = KGAppOption.GetValue(strMsg);
		return data;
    }

	/// <summary>
	/// resultAction runs only on success. A failure shows a popup whose button does nothing, and
	/// the caller is not told.
	/// </summary>
	public static void PostBadge(string badgeId, string title, string subTitle, Dictionary<string, string> badgeImages, Dictionary<string, string> execParams, string webUrl, Dictionary<string, string> extras, Action resultAction = null)
	{
		KGKakaoTalkProfileHome.PostBadge(badgeId, title, subTitle, badgeImages, execParams, webUrl, extras, delegate (KGBase.KGApiResult result)
		{
			if (result.isSuccess)
			{
				if (resultAction != null)
				{
					resultAction();
				}
			}
			else
			{
				MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(null, MBText.event_badge_add_fail, DIALOG_BUTTON_VERSION.YELLOW_1_BUTTON, 34);
				popup.m_onBtn0 = delegate()
				{
				};
			}
		});
	}

	/// <summary>
	/// Makes sure KGSession gets the push listener only once. Logout sets it back to false.
	/// </summary>
	public static bool s_bOnceRegisterOnlinePushListerner = false;

	/// <summary>
	/// Runs on every successful Start. It reads every remote option for the current build, dev or
	/// real, into static state across this class, LocalNotificationManager, FMCoupleGuide and the
	/// event classes. Any malformed number in a present option makes int.Parse throw, and the rest
	/// of the method does not run.
	/// </summary>
	private static void SetInfoDesk()
	{
		JSONClass monthObject = null;
		JSONClass threeDayObject = null;
		JSONClass sevenDayObject = null;
		JSONClass rankingAfterObject = null;
		JSONClass rankingAfterObject2 = null;
		JSONClass rankingAfterObject3 = null;
		JSONClass rankingAfterObject4 = null;
		JSONClass coupleObject = null;
		JSONClass eventObject = null;
		JSONClass returnObject = null;
		JSONClass adventureObject = null;

		s_isInReview = KGAppOption.isInReview;

		//10.DEV|15.REAL
        if (MBBuildSetting.DEV_SETTING)
        {
            m_serverUrl = KGAppOption.GetValue("gameServerAddr_dev");
            m_cdnUrl = KGAppOption.GetValue("cdnAddr_dev");

            // These two conversions run before any JSON option is read. A non-numeric value here
            // stops the whole refresh, including the web-view URLs.
            fail_matching_time = System.Convert.ToSingle(KGAppOption.GetValue("fail_matching_time_dev"));
			channel_version = Convert.ToInt32(KGAppOption.GetValue("channel_version_dev"));
			monthObject = GetJson(KGAppOption.GetValue("localpush_month_dev"));
			threeDayObject = GetJson(KGAppOption.GetValue("localpush_3_day_dev"));
			sevenDayObject = GetJson(KGAppOption.GetValue("localpush_7_day_dev"));
			rankingAfterObject = GetJson(KGAppOption.GetValue("localpush_rank_after_dev"));
			rankingAfterObject2 = GetJson(KGAppOption.GetValue("localpush_rank_after2_dev"));
			rankingAfterObject3 = GetJson(KGAppOption.GetValue("localpush_rank_before_dev"));
			rankingAfterObject4 = GetJson(KGAppOption.GetValue("localpush_rank_before2_dev"));
			coupleObject = GetJson(KGAppOption.GetValue("open_couple_guide_dev"));
			eventObject = GetJson(KGAppOption.GetValue("char_dice_set_event_dev"));
			adventureObject = GetJson(KGAppOption.GetValue("localpush_adventure_dev"));
			returnObject = GetJson(KGAppOption.GetValue("localpush_return_event_dev"));
		}
        else
        {
            m_serverUrl = KGAppOption.gameServerAddress;
            m_cdnUrl = KGAppOption.cdnAddress;
			
            fail_matching_time = System.Convert.ToSingle(KGAppOption.GetValue("fail_matching_time"));
			channel_version = Convert.ToInt32(KGAppOption.GetValue("channel_version"));
			monthObject = GetJson(KGAppOption.GetValue("localpush_month"));
			threeDayObject = GetJson(KGAppOption.GetValue("localpush_3_day"));
			sevenDayObject = GetJson(KGAppOption.GetValue("localpush_7_day"));
			rankingAfterObject = GetJson(KGAppOption.GetValue("localpush_rank_after"));
			rankingAfterObject2 = GetJson(KGAppOption.GetValue("localpush_rank_after2"));
			rankingAfterObject3 = GetJson(KGAppOption.GetValue("localpush_rank_before"));
			rankingAfterObject4 = GetJson(KGAppOption.GetValue("localpush_rank_before2"));
			coupleObject = GetJson(KGAppOption.GetValue("open_couple_guide"));
			eventObject = GetJson(KGAppOption.GetValue("char_dice_set_event"));
			adventureObject = GetJson(KGAppOption.GetValue("localpush_adventure"));
			returnObject = GetJson(KGAppOption.GetValue("localpush_return_event"));
		}

		//웹뷰 URL
        webview_community_url = KGAppOption.GetValue("webview_cafe_url");
        webview_gameguide_url = KGAppOption.GetValue("webview_gameguide_url");
        webview_rankguide_url = KGAppOption.GetValue("webview_rankguide_url");
		webview_landmarkguide_url = KGAppOption.GetValue("webview_landmarkguide_url");
		webview_competition_rule_url = KGAppOption.GetValue("webview_competition_rule_url");

		string time;
		string[] settimes;
		string OnString;

		// A notification is active only when "active" is exactly "on". Any other value turns it
		// off. When the option is missing or fails to parse, only m_active is cleared and the
		// other fields keep their previous values.
		if(threeDayObject != null)
		{
			OnString = (string)threeDayObject["active"];
			LocalNotificationManager.m_3DayNoti.m_active = OnString == "on" ? true : false;
			LocalNotificationManager.m_3DayNoti.m_countdown 
				= int.Parse((string)threeDayObject["countdown"]);
			LocalNotificationManager.m_3DayNoti.m_title = (string)threeDayObject["title"];
			LocalNotificationManager.m_3DayNoti.m_desc = (string)threeDayObject["desc"];
		}
		else
		{
			LocalNotificationManager.m_3DayNoti.m_active = false;
		}

		if(sevenDayObject != null)
		{
			OnString = (string)sevenDayObject["active"];
			LocalNotificationManager.m_7DayNoti.m_active = OnString == "on" ? true : false;
			LocalNotificationManager.m_7DayNoti.m_countdown
				= int.Parse((string)sevenDayObject["countdown"]);
			LocalNotificationManager.m_7DayNoti.m_title = (string)sevenDayObject["title"];
			LocalNotificationManager.m_7DayNoti.m_desc = (string)sevenDayObject["desc"];
		}
		else
		{
			LocalNotificationManager.m_7DayNoti.m_active = false;
		}

		// Only the on/off switch is read for the adventure notification; no time or text comes
		// from the option.
		if(adventureObject != null)
		{
			OnString = (string)adventureObject["active"];
			LocalNotificationManager.AdventureNoti.m_active = OnString == "on" ? true : false;
		}
		else
		{
			LocalNotificationManager.AdventureNoti.m_active = false;
		}

		if (monthObject != null)
		{
			// "settime" is hour and minute joined by an underscore: "21_30" gives hour 21 and
			// minute 30. A value of "21" sets only the hour, and the minute keeps its previous
			// value.
			time = (string)monthObject["settime"];
			settimes = time.Split('_');
			OnString = (string)monthObject["active"];
			LocalNotificationManager.m_rubyForAMonthNoti.m_active = OnString == "on" ? true : false;
			if (settimes.Length > 0)
			{
				LocalNotificationManager.m_rubyForAMonthNoti.m_settimeHour = int.Parse(settimes[0]);
			}
			if (settimes.Length > 1)
			{
				LocalNotificationManager.m_rubyForAMonthNoti.m_settimeMinute = int.Parse(settimes[1]);
			}
			LocalNotificationManager.m_rubyForAMonthNoti.m_title = (string)monthObject["title"];
			LocalNotificationManager.m_rubyForAMonthNoti.m_desc = (string)monthObject["desc"];
		}
		else
		{
			LocalNotificationManager.m_rubyForAMonthNoti.m_active = false;
		}
        //rankingUpdateBefore
        if (rankingAfterObject3 != null)
        {
            time = (string)rankingAfterObject3["settime"];
            settimes = time.Split('_');
            OnString = (string)rankingAfterObject3["active"];
			LocalNotificationManager.m_rankingUpdateBefore.m_active = OnString == "on" ? true : false;
			// "setday" must be a lower-case English day name. Anything else falls back to Sunday
			// in GetDayOfWeek.
			LocalNotificationManager.m_rankingUpdateBefore.m_dayOfWeek = GetDayOfWeek((string)rankingAfterObject3["setday"]);
			if (settimes.Length > 0)
			{
				LocalNotificationManager.m_rankingUpdateBefore.m_settimeHour = int.Parse(settimes[0]);
			}
			if (settimes.Length > 1)
			{
				LocalNotificationManager.m_rankingUpdateBefore.m_settimeMinute = int.Parse(settimes[1]);
			}
			LocalNotificationManager.m_rankingUpdateBefore.m_title = (string)rankingAfterObject3["title"];
			LocalNotificationManager.m_rankingUpdateBefore.m_desc = (string)rankingAfterObject3["desc"];
            // rndInterval is required whenever this option is present, because int.Parse fails on
            // a missing or non-numeric value.
            LocalNotificationManager.m_rankingUpdateBefore.m_rndInterval = int.Parse((string)rankingAfterObject3["rndInterval"]);
        }
        else
        {
            LocalNotificationManager.m_rankingUpdateBefore.m_active = false;
        }

        //rankingUpdateBefore2
        if (rankingAfterObject4 != null)
        {
            time = (string)rankingAfterObject4["settime"];
            settimes = time.Split('_');
            OnString = (string)rankingAfterObject4["active"];
            LocalNotificationManager.m_rankingUpdateBefore2.m_active = OnString == "on" ? true : false;
            LocalNotificationManager.m_rankingUpdateBefore2.m_dayOfWeek = GetDayOfWeek((string)rankingAfterObject4["setday"]);
            if (settimes.Length > 0)
            {
                LocalNotificationManager.m_rankingUpdateBefore2.m_settimeHour = int.Parse(settimes[0]);
            }
            if (settimes.Length > 1)
            {
                LocalNotificationManager.m_rankingUpdateBefore2.m_settimeMinute = int.Parse(settimes[1]);
            }
            LocalNotificationManager.m_rankingUpdateBefore2.m_title = (string)rankingAfterObject4["title"];
            LocalNotificationManager.m_rankingUpdateBefore2.m_desc = (string)rankingAfterObject4["desc"];
            LocalNotificationManager.m_rankingUpdateBefore2.m_rndInterval = int.Parse((string)rankingAfterObject4["rndInterval"]);
        }
        else
        {
            LocalNotificationManager.m_rankingUpdateBefore2.m_active = false;
        }
        //rankingUpdateAfter
        if (rankingAfterObject != null)
		{
			// The list is cleared and rebuilt from "EventList", one entry per element. Each entry
			// uses the same settime, setday and rndInterval rules as the single ranking
			// notifications above.
			JSONArray array = rankingAfterObject["EventList"].AsArray;
			LocalNotificationManager.m_rankingUpdateAfter.Clear();
            for (int i = 0; i < array.Count; ++i)
            {
                LocalNotiInfoRankingUpdate info = new LocalNotiInfoRankingUpdate();
                time = (string)array[i]["settime"];
                settimes = time.Split('_');
                OnString = (string)array[i]["active"];
                info.m_active = OnString == "on" ? true : false;

                info.m_dayOfWeek = GetDayOfWeek((string)array[i]["setday"]);

                if (settimes.Length > 0)
                {
                    info.m_settimeHour = int.Parse(settimes[0]);
                }
                if (settimes.Length > 1)
                {
                    info.m_settimeMinute = int.Parse(settimes[1]);
                }

                info.m_title = (string)array[i]["title"];
                info.m_desc = (string)array[i]["desc"];
                info.m_rndInterval = int.Parse((string)array[i]["rndInterval"]);

                LocalNotificationManager.m_rankingUpdateAfter.Add(info);
            }

        }
        else
        {
            LocalNotificationManager.m_rankingUpdateAfter.Clear();
        }
        // This follows the same rebuild as m_rankingUpdateAfter, but from the second option, into
        // m_rankingUpdateAfter2.
        if (rankingAfterObject2 != null)
        {
            JSONArray array = rankingAfterObject2["EventList"].AsArray;
            LocalNotificationManager.m_rankingUpdateAfter2.Clear();
            for (int i = 0; i < array.Count; ++i)
            {
                LocalNotiInfoRankingUpdate info = new LocalNotiInfoRankingUpdate();
                time = (string)array[i]["settime"];
                settimes = time.Split('_');
                OnString = (string)array[i]["active"];
                info.m_active = OnString == "on" ? true : false;

                info.m_dayOfWeek = GetDayOfWeek((string)array[i]["setday"]);

                if (settimes.Length > 0)
                {
                    info.m_settimeHour = int.Parse(settimes[0]);
                }
                if (settimes.Length > 1)
                {
                    info.m_settimeMinute = int.Parse(settimes[1]);
                }

                info.m_title = (string)array[i]["title"];
                info.m_desc = (string)array[i]["desc"];
                info.m_rndInterval = int.Parse((string)array[i]["rndInterval"]);

                LocalNotificationManager.m_rankingUpdateAfter2.Add(info);

            }
        }
        else
        {
            LocalNotificationManager.m_rankingUpdateAfter2.Clear();
        }

        if (coupleObject != null)
		{
			// The start and end times are five underscore-separated numbers: year, month, day,
			// hour and minute. Seconds are always 0, and the result is local time. Fewer than five
			// parts makes the indexing throw.
			time = (string)coupleObject["starttime"];
			settimes = time.Split('_');
			FMCoupleGuide.m_start = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
			
			time = (string)coupleObject["endTime"];
			settimes = time.Split('_');
			FMCoupleGuide.m_end = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
		}
		else
		{
			// Without the option, both ends become default(DateTime), giving an empty window at
			// year 1.
			FMCoupleGuide.m_start = new DateTime();
			FMCoupleGuide.m_end = new DateTime();
		}
		
		// The alert texts and event lists are cleared and rebuilt only when the option is present.
		// If it is absent, the previous contents of both stay.
		if (eventObject != null)
		{
			FMCharDiceEventAlert.Clear();
			int textIdx = 0;
			string title = string.Empty;
			string subTitle = string.Empty;
			JSONArray array = eventObject["SettextList"].AsArray;
			for (int i = 0; i < array.Count; ++i)
			{
				textIdx = array[i]["idx"].AsInt;
				title = (string)array[i]["title"];
				subTitle = (string)array[i]["subtitle"];
				FMCharDiceEventAlert charEventAlert = new FMCharDiceEventAlert(textIdx, title, subTitle);
				
				FMCharDiceEventAlert.Add(charEventAlert);
			}
			
			FMCharDiceEvent.Clear();
			array = eventObject["SetEventList"].AsArray;
			DateTime startTime;
			DateTime endTime;
			int charIdx = 0;
			int eventdice = 0;
			string text = string.Empty;
			for(int i = 0; i < array.Count; ++i)
			{
				textIdx = array[i]["textBalloon"].AsInt;
				
				time = (string)array[i]["starttime"];
				settimes = time.Split('_');
				startTime = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
				time = (string)array[i]["endTime"];
				settimes = time.Split('_');
				endTime = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
				
				charIdx = array[i]["char"].AsInt;
				eventdice = array[i]["dice"].AsInt;
				
				// The JSON key is read exactly as spelled here, so the option must use the same
				// spelling.
				JSONArray funcArray = array[i]["funtion"].AsArray;
				
				Dictionary<int, int> spellDic = new Dictionary<int, int>();
				Dictionary<int, int> charDic = new Dictionary<int, int>();
                // Entries with an empty type are skipped. Type "char" goes into charDic and every
                // other type into spellDic, keyed by skillIdx. A repeated skillIdx within one
                // dictionary makes Add throw.
                for (int j = 0; j < funcArray.Count; ++j)
                {
                    string type = funcArray[j]["type"];
                    if (string.IsNullOrEmpty(type))
                    {
                        continue;
                    }

                    int nSkillIdx = funcArray[j]["skillIdx"].AsInt;
                    if (type == "char")
                    {
                        charDic.Add(nSkillIdx, funcArray[j]["value"].AsInt);
                    }
                    else
                    {
                        spellDic.Add(nSkillIdx, funcArray[j]["value"].AsInt);
                    }
                }

                text = (string)array[i]["popup"];
				
				FMCharDiceEvent eventChar = new FMCharDiceEvent (textIdx, charIdx, eventdice, startTime, endTime, text, spellDic, charDic);
				FMCharDiceEvent.Add(eventChar);
			}
		}

		if(returnObject != null)
		{
			// bPushActive defaults to false and becomes true only when "Pushactive" is exactly
			// "on". Every return-event entry gets this one shared flag.
			bool bPushActive = false;
			Dictionary<string, LocalNotiInfoReturnEventInfo> timedics = new Dictionary<string, LocalNotiInfoReturnEventInfo>();

			string tempActive = (string)returnObject["Pushactive"];
			if (string.IsNullOrEmpty(tempActive) == false)
			{
				bPushActive = tempActive == "on" ? true : false;
			}
			
			// The first pass builds a map from timetype to time and interval. A null or missing
			// settime leaves hour and minute at the info's defaults. A repeated timetype makes Add
			// throw.
			JSONArray array = returnObject["SettimeList"].AsArray;
			for (int i = 0; i < array.Count; ++i)
			{
				if(array[i] == null)
				{
					continue;
				}
				string timetype = (string)array[i]["timetype"];
				time = (string)array[i]["settime"];
				settimes = null;
				if (time != null)
				{
					settimes = time.Split('_');
				}

				LocalNotiInfoReturnEventInfo info = new LocalNotiInfoReturnEventInfo();

				if (settimes != null && settimes.Length > 0)
				{
					info.m_settimeHour = int.Parse(settimes[0]);
				}
				if (settimes != null && settimes.Length > 1)
				{
					info.m_settimeMinute = int.Parse(settimes[1]);
				}


				tempActive = (string)array[i]["rndInterval"];
				if(string.IsNullOrEmpty(tempActive) == false)
				{
					info.m_rndInterval = int.Parse(tempActive);
				}
				timedics.Add(timetype, info);
			}

			// The second pass builds the entries, keyed as day and timetype joined by "_": day "3"
			// with timetype "night" gives "3_night". Each timetype must exist in SettimeList, or
			// the lookup throws KeyNotFoundException. A repeated day and timetype pair makes Add
			// throw.
			array = returnObject["EventList"].AsArray;
			LocalNotificationManager.m_returnEvent.Clear();
			for (int i = 0; i < array.Count; ++i)
			{
				LocalNotiInfoRubyForAMonth info = new LocalNotiInfoRubyForAMonth();
				
				string timetype = (string)array[i]["timetype"];
				string day = (string)array[i]["day"];
				info.m_title = (string)array[i]["title"];
				info.m_desc = (string)array[i]["desc"];

				info.m_active = bPushActive;				
				info.m_rndInterval = timedics[timetype].m_rndInterval;
				info.m_settimeHour = timedics[timetype].m_settimeHour;
				info.m_settimeMinute = timedics[timetype].m_settimeMinute;
				
				LocalNotificationManager.m_returnEvent.Add(string.Format("{0}_{1}", day, timetype), info);
			}
		}
		RefreshShopEventLandmarkFriends ();  //백그라운드로 갔다 왔을 때도 KakaoEvent 정보 갱신.
		
		// These random-item info URLs have no dev variants and stay empty strings until the first
		// successful start.
		m_urlRandomItemInfo = KGAppOption.GetValue("random_item_info");
		m_urlRandomItemInfo_package = KGAppOption.GetValue("random_item_info_package");
		m_urlRandomItemInfo_event = KGAppOption.GetValue("random_item_info_event");
		m_urlRandomItemInfo_skill = KGAppOption.GetValue("random_item_info_skill");
		


		Debug.Log("kakao3 - isInReview:" + s_isInReview);
		{
			// Both addresses are logged on every refresh, whether or not the review flag is set.
			Debug.Log("kakao3 - review gameServerAddress:" + m_serverUrl);
			Debug.Log("kakao3 - review cdnAddress:" + m_cdnUrl);
		}
	}
	
	/// <summary>
	/// Reads the season-effect option for the current build and passes it to FMBGEffect. cb runs
	/// only when the option parses; otherwise nothing happens and cb is never called.
	/// </summary>
	public static void SetSeasonEff (Action cb)
	{
		JSONClass effectList = null;
		//10.DEV|15.REAL
		if (MBBuildSetting.DEV_SETTING)
		{
			effectList = GetJson(KGAppOption.GetValue("season_effect_dev"));
		}
		else
		{
			effectList = GetJson(KGAppOption.GetValue("season_effect"));
		}
		
		if (effectList != null)
		{
			FMBGEffect.SetJsonData (effectList);
			
			if(cb != null)
			{
  				cb();
			}
		}
    }

	/// <summary>
	/// Compares against each enum name in lower case: "monday" returns Monday. "Monday", an empty
	/// string or null matches nothing and returns Sunday.
	/// </summary>
	private static DayOfWeek GetDayOfWeek(string setday)
	{
		foreach (DayOfWeek dayOfWeek in Enum.GetValues(typeof(DayOfWeek)))
		{
			if (setday == dayOfWeek.ToString().ToLower())
			{
				return dayOfWeek;
			}
		}
		return DayOfWeek.Sunday;
	}

	private static JSONClass GetJson(string contents)
	{
		// Remote option values come HTML-escaped, so &quot; is turned back into a quote before
		// parsing. A null value gives null, which every caller treats as the feature being off or
		// unset.
		if (contents == null)
			return null;

		string StrData = contents.Replace("&quot;", "\"");
		JSONNode Json1 = JSONNode.Parse(StrData);
		if (Json1 == null)
			return null;
		return Json1.AsObject;
	}

	public static void SetPushEnableState(KGPushOptionWrapper pushWrapper, bool enabled, Action successCB, Action failFuc)
	{
		// Calls whichever of successCB or failFuc matches the result, and skips a callback that is
		// null.
		bool bEnable = enabled;
        KGPush.EnablePush(pushWrapper.pushType, bEnable, delegate (KGBase.KGApiResult result)
        {
            if (result.isSuccess)
            {   
				if(successCB != null)
				{
					successCB();
				}
				else
				{
					return;
				}
            }
            else
            {
				if(failFuc != null)
				{
					failFuc();
				}
			}
        });
	}

	public static bool PushEnableState(KGPushOptionWrapper pushWrapper)
	{
		// Reads the SDK's current enable flag for this wrapper's push type directly, with no
		// network call.
		return KGPush.IsEnablePush(pushWrapper.pushType);
	}

	/// <summary>
	/// strProfileUrl is reset to null, then set to the thumbnail for SNS users or to empty for
	/// guests and missing players. A social user is created only when none exists yet, so an
	/// existing one keeps its earlier data. The thumbnail URL is also saved in encrypted prefs
	/// under a per-user key.
	/// </summary>
	public static void GetKakaoTalkProfile()
	{
		MBUserInfo.Instance.strProfileUrl = null;
		KGLocalPlayer localPly = KGLocalPlayer.currentPlayer;
		if(IsSNSConnect)
        {
			if(localPly == null)
			{
				MBUserInfo.Instance.strProfileUrl = string.Empty;
			}
			else
			{
				KGKakaoProfile idpProfile = (KGKakaoProfile)localPly.idpProfile;
				// 재로그인후 다시 임시닉네임사용되는 버그 FIX( idpProfile.thumbnailImageUrl) -> thumbnailImageUrl)
				MBUserInfo.Instance.KakaoPlayerID = localPly.playerId;

				if(MBUserInfo.Instance.socialInfo == null)
				{
					MBUserInfo.Instance.SetSocialUser(new SocialUser(SocialType.Kakao, string.Empty, string.Empty, idpProfile.thumbnailImageUrl, idpProfile.isAllowedMessage, idpProfile.isRecommended));
				}
				
				MBUserInfo.Instance.strProfileUrl = idpProfile.thumbnailImageUrl;
				EncryptedPlayerPrefs.SetString(MBSettingData.GetStringWithUID("ProfileURL"), idpProfile.thumbnailImageUrl);
			}
        }
        else
		{
			if(localPly == null)
			{
				MBUserInfo.Instance.strProfileUrl = string.Empty;
			}
			else
			{
				MBUserInfo.Instance.KakaoPlayerID = localPly.playerId;
				MBUserInfo.Instance.strProfileUrl = string.Empty;
			}
		}
	}

	// OnlinePush / OnMatch 를 서버와의 연결에 상관 없이 계속 받을 수 있게 등록해 놓는 메쏘드,
	// login 에 등록하는 방식은 사용하지 않았음. ㅠㅠ
	public static void RegisterOnlinePushListener()
	{
		// Registers only while the flag is false. A second call does nothing until Logout clears
		// the flag.
		if(!s_bOnceRegisterOnlinePushListerner)
		{
			s_bOnceRegisterOnlinePushListerner = true;
			KGSession.RegisterOnlinePushListener(OnlinePushListener);
			Debug.Log("kakao3 - RegisterOnlinePushListener");

		}
	}

	// OnlinePush / OnMatch 들을 더 이상 등록해 놓지 않는 메쏘드.
	public static void UnregisterOnlinePushListener()
	{
		// The once-flag is not reset here, so RegisterOnlinePushListener will not register again
		// until Logout clears it.
		KGSession.UnregisterOnlinePushListener(OnlinePushListener);
		Debug.Log("kakao3 - UnregisterOnlinePushListener");
	}

    //KGSocial.OnlinePushListener
    // UnityEvent0 에서 리스너 사용 했었는데 리눅스에서 On 이 안불리는 경우가 있어서 전체 수정...
    public static void OnlinePushListener(Dictionary<string, object> dicData)
 	{
        Debug.Log1("kakao3 - OnlinePushListener start");
        eOnlinePushType type = GetOnlinePushType(dicData);
        Debug.Log1("type" + type);
        switch (type)
        {
            case eOnlinePushType.InGameInvite:
			{
                // Invites are dropped while the game scene is active.
                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME) //IPGM
                {
                    return;
                }

                Action complet = delegate ()
                {
                    MBEventQueueIngameInvite.InGameInviteS2(new MBIngameInviteData(
                        Convert.ToString(Get(dicData, "uid")), Convert.ToInt32(Get(dicData, "index")), Convert.ToInt32(Get(dicData, "lv"))
                        , Convert.ToInt32(Get(dicData, "max")), Convert.ToInt32(Get(dicData, "type")), Convert.ToString(Get(dicData, "nick"))
                        , Convert.ToString(Get(dicData, "from_servername")), Convert.ToString(Get(dicData, "from_ip")), Convert.ToString(Get(dicData, "from_port"))
                        , Convert.ToString(Get(dicData, "from_uid")), Convert.ToInt32(Get(dicData, "is_couple_game"))
						, Convert.ToInt32(Get(dicData, "game_mode"))));
                };

                // If the local game-friend list is empty, SNS friends are fetched over HTTP first,
                // and the invite is handed on only when that request succeeds. A failed fetch
                // drops the invite silently.
                if (MBUserInfo.Instance.listGameFriends.Count == 0)
                {
                    NetResponse callback = new NetResponse((NetResponse result) => {
                        if(result.isSuccess())
                        {
							complet();
						}
					});
                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends, callback));
                }
                else
                {
                    complet();
                }


                break;
            }
            case eOnlinePushType.InGameInviteReject:
            {
                // In waiting room 040 a cancel is also sent over TCP, carrying the invitee's wait
                // position truncated to a byte, before the scene is updated. In waiting room 012
                // only the scene is updated.
                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
                {
                    Scene040WaitRoom scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene040WaitRoom;

                    string friend_uid = Convert.ToString(Get(dicData, "friend_uid"));
                    int rejectType = Convert.ToInt32(Get(dicData, "reject_type"));

                    int invteUserId = FMGamePlayInfoFriendly.Instance().GetInvteUserIdBywaitPos(friend_uid);

                    MBNetworkTCP.SendCancelInviteWaitingRoom(friend_uid, (byte)invteUserId);

                    scene.CancelInviteFriendFromListner(friend_uid, rejectType, false);
                }

                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
                {
                    Scene012WaitRoom scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
                    if (scene != null)
                    {
                        string friend_uid = Convert.ToString(Get(dicData, "friend_uid"));
                        int rejectType = Convert.ToInt32(Get(dicData, "reject_type"));
                        Debug.Log(string.Format("kakao3 - OnlinePushListener, InGameInviteReject uid:{0} rejectType:{1}", friend_uid, rejectType));

                        scene.CancelInviteFriendFromListner(friend_uid, rejectType, false);
                    }
                }
                break;
            }

            case eOnlinePushType.FriendRequestCnt:
            {
                MBUserInfo.Instance.iFriendMenuCount.Val = Convert.ToInt32(Get(dicData, "friend_req_cnt"));
                break;
            }
            case eOnlinePushType.FriendCount:
            {
                string Uid = Convert.ToString(Get(dicData, "sns_uid"));
                string userKey = Convert.ToString(Get(dicData, "uid"));
                string nickname = Convert.ToString(Get(dicData, "nickname"));
                long score = Convert.ToInt64(Get(dicData, "score"));
                string profile_url = Convert.ToString(Get(dicData, "profile_url"));
                int level = Convert.ToInt32(Get(dicData, "level"));

                // These three timestamps go through long.Parse. A missing field becomes an empty
                // string and makes the parse throw, so the push must include all three.
                long energy_send_time = long.Parse(Convert.ToString(Get(dicData, "energy_send_time")));
                long help_send_time = long.Parse(Convert.ToString(Get(dicData, "help_send_time")));
                long wake_send_time = long.Parse(Convert.ToString(Get(dicData, "wake_send_time")));

                bool dormant = Convert.ToBoolean(Get(dicData, "dormant"));
                int newFriendCount = Convert.ToInt32(Get(dicData, "friend_cnt"));
                Debug.Log(string.Format("kakao3 - OnlinePushListener, friendCnt:{0}, NewfriendCnt:{1}", MBUserInfo.Instance.friendCnt, newFriendCount));
                // Trace with a local count of 10: a push count of 11 adds the friend, stores 11
                // and flags a ranking sync. A count of 9 removes the friend, stores 9 and flags a
                // sync. A count of 10 still tries to remove the friend but changes neither the
                // count nor the flag.
                if (MBUserInfo.Instance.friendCnt < newFriendCount)
                {
                    AddGameFriend(Uid, userKey, nickname, score, profile_url, level, energy_send_time, help_send_time, wake_send_time, dormant);
                }
                else
                {
                    RemoveGameFriend(userKey);
                }
                if(MBUserInfo.Instance.friendCnt != newFriendCount)
                {
                    MBUserInfo.Instance.friendCnt = newFriendCount;
                    MBUserInfo.Instance.NeedToSynRankingFriend = 1;
                }

				if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
                {
                    Scene010MainMenu scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
                    if (scene != null && scene.m_viewRank != null)
                    {
						MBGlobal.Instance().m_MainFrame.StartCoroutine(scene.m_viewRank.ResetRankFriend());
                    }
                }
                break;
            }

        }
        Debug.Log("kakao3 - OnlinePushListener end");
    }
    private enum eOnlinePushType
    {
        None = 0,
        InGameInvite,               // 게임 초대
        InGameInviteReject,         // 게임 초대 거절
        FriendRequestCnt,           // 친구 요청 수
        FriendCount,                // 친구 수
        CoupleInvite,               // 매칭 게임 초대(커플)
        CoupleInviteReject,         // 매칭 게임 초대 거절(커플)
    }

    /// <summary>
    /// Stops at the first "push_type" key. Its value is compared to each known string with Equals,
    /// so it must be a string with that exact text. An unknown value, or no such key at all, gives
    /// None.
    /// </summary>
    private static eOnlinePushType GetOnlinePushType(Dictionary<string, object> dicData)
    {
        foreach (KeyValuePair<string, object> item in dicData)
        {
            if (item.Key.Equals("push_type"))
            {
                if (item.Value.Equals("game_room_invite"))
                {
                    return eOnlinePushType.InGameInvite;
                }
                else if (item.Value.Equals("game_room_invite_reject"))
                {
                    return eOnlinePushType.InGameInviteReject;
                }
                else if (item.Value.Equals("friend_request"))
                {
                    return eOnlinePushType.FriendRequestCnt;
                }
                else if (item.Value.Equals("friend_accept"))
                {
                    return eOnlinePushType.FriendCount;
                }
                else if (item.Value.Equals("couple_room_invite"))
                {
                    return eOnlinePushType.CoupleInvite;
                }
                else if (item.Value.Equals("couple_room_invite_reject"))
                {
                    return eOnlinePushType.CoupleInviteReject;
                }

                return eOnlinePushType.None;
            }
        }
        return eOnlinePushType.None;
    }

    /// <summary>
    /// Returns null for a missing key instead of throwing, and Convert then turns that null into 0
    /// or an empty string.
    /// </summary>
    private static object Get(Dictionary<string, object> dicData, string key)
    {
        if (dicData.ContainsKey(key))
        {
            return dicData[key];
        }
        return null;
    }

    /// <summary>
    /// The friend's social profile is copied from the first in-game SNS friend whose UserID matches
    /// sns_uid, if there is one. The uid's pending friend-request record is removed before the
    /// checks. A friend with an empty uid, or one already in listGameFriends, is not added.
    /// </summary>
    private static void AddGameFriend(string sns_uid, string uid, string nickname, double score, string profile_url, int level, long energy_send_time, long help_send_time, long wake_send_time, bool dormant)
    {
        MBFriendInfo userInfo = new MBFriendInfo();
        string Uid = sns_uid;
        List<SocialUser> friends = SocialExtension.Instance.IngameSocialFriends;
        foreach(SocialUser friend in friends)
        {
            if(friend.UserID.Equals(Uid))
            {
                userInfo.SetSocialUser(friend);
                break;
            }
        }

        userInfo.strUID = uid;

        MBUserInfo.Instance.friendRequestTimeRecord.Remove(userInfo.strUID);

        if (string.IsNullOrEmpty(userInfo.strUID))
        {
            return;
        }

        MBFriendInfo findInfo = MBUserInfo.Instance.listGameFriends.Find(obj => obj.strUID.Equals(userInfo.strUID));
        if (findInfo != null)
        {
            return;
        }

        userInfo.strNickname = nickname;
        userInfo.dScore = score;
        userInfo.strProfileUrl = profile_url;
        userInfo.nLevel.Val = level;

        userInfo.lSendEnergyTimeStamp = energy_send_time;
        userInfo.lSendHelpTimeStamp = help_send_time;
        userInfo.lSendWakeTimeStamp = wake_send_time;
        userInfo.bDormant = dormant;

        if(!MBUserInfo.Instance.HasFriend(userInfo.strUID))
        {
            MBUserInfo.Instance.listGameFriends.Add(userInfo);
            Debug.Log(string.Format("kakao3 - AddGameFriend, nickname:{0}", userInfo.strNickname));
        }
    }

    /// <summary>
    /// Removes only the first entry with a matching uid. A missing uid just logs.
    /// </summary>
    private static void RemoveGameFriend(string uid)
    {
        int index = -1;
        for (int i = 0; i < MBUserInfo.Instance.listGameFriends.Count; ++i)
        {
            if (MBUserInfo.Instance.listGameFriends[i].strUID.Equals(uid))
            {
                index = i;
                break;
            }
        }

        if (index >= 0)
        {
            Debug.Log(string.Format("kakao3 - RemoveGameFriend, nickname:{0}", MBUserInfo.Instance.listGameFriends[index].strNickname));
            MBUserInfo.Instance.listGameFriends.RemoveAt(index);
        }
        else
        {
            Debug.Log(string.Format("kakao3 - RemoveGameFriend, can not find uid:{0}", uid));
        }
    }

    /// <summary>
    /// kNone and kStartFail both go to fail. Calling this before Init's callback has run therefore
    /// reports failure, not success. Null callbacks are skipped.
    /// </summary>
    public static void CheckLogin(Action success, Action authorizedFail, Action fail)
	{
		Debug.DeviceLog("kakao3 CheckLogin(), LoginState:" + STATE);
		switch (STATE)
		{
		case eDortelixState.kSuccess:
			{
				IsLoggedin = true;
				if(success != null)
				{
					success();    
				}
				break;
			}
		case eDortelixState.kAuthorizedFail:
			{
				if(authorizedFail != null)
				{
					authorizedFail();
				}
				break;
			}
		default:
			{
				if(fail != null)
				{
					fail();
				}
				break;
			}
		}
	}

	/// <summary>
	/// 0 means no invitation event is active. LoadInvitationEvents sets this, and SendInviteMessage
	/// refuses to send while it is 0.
	/// </summary>
	public static int m_nInvitationEventID = 0;     //초대 이벤트 id
    public static int m_nTotalJoinerCount = 0;      //지금까지 수락한 친구 수(리셀할때 누르고 나오면 리셋)
    public static int m_nMaxHostRewardCount = 0;    //하루에 받을 수 있는 최대 보상 수
    public static bool m_isInitErrorPopup = false;  //kakao init 팝업이 떠있을때는 true

    /// <summary>
    /// The event ID and joiner count are reset first, then the first event whose window contains
    /// the current time is picked. m_nMaxHostRewardCount is not reset, so it keeps its old value
    /// when no event matches. onDone runs only if the invite-friends popup is open; guests always
    /// get onDone.
    /// </summary>
    public static void LoadInvitationEvents(Action onDone)
    {
        Debug.Log("kakao3 - LoadInvitationEvents Start");

        m_nInvitationEventID = 0;
        m_nTotalJoinerCount = 0;

        if (IsSNSConnect)
		{
			KGKakaoInvitationEvent.LoadInvitationEvents(delegate (KGBase.KGApiResult result, List<KGKakaoInvitationEvent> events)
			{
				if (result.isSuccess)
				{
                    Debug.Log(string.Format("kakao3 - LoadInvitationEvents Success, event count:{0}", events.Count));
					foreach(KGKakaoInvitationEvent kInvitationEvent in events)
					{
						int eventID = kInvitationEvent.eventId;
						bool isEventCardEnabled = kInvitationEvent.isEventCardEnabled;
						long startTime = kInvitationEvent.startTime;
						long finishTime = kInvitationEvent.finishTime;
						int maxHostRewardCount = kInvitationEvent.maxHostRewardCount;
						string hostRewardCode = kInvitationEvent.hostRewardCode;
						string joinRewardCode = kInvitationEvent.joinRewardCode;
						string invitationUrl = kInvitationEvent.invitationUrl;
						int totalJoinerCount = kInvitationEvent.totalJoinerCount;


                        Debug.Log(string.Format("kakao3 - LoadInvitationEvents Success, eventID:{0}, startTime:{1}, endTime:{2}, maxHostRewardCount:{3}, hostRewardCode:{4}, joinerRewardCode:{5}, totalJoinerCount:{6}, isEventCardEnabled:{7}, invitationUrl:{8}"
						                          , eventID, startTime, finishTime, maxHostRewardCount, hostRewardCode, joinRewardCode, totalJoinerCount, isEventCardEnabled, invitationUrl));

                        // SDK times are in milliseconds and are truncated to seconds: 1999 ms
                        // becomes 1 s. The window includes its start and excludes its end.
                        long sTime = (long)(startTime * 0.001);
                        long fTime = (long)(finishTime * 0.001);
                        long curTime = MBUtil.UnixTimeNow();

                        if (sTime <= curTime && curTime < fTime)
                        {
                            m_nInvitationEventID = eventID;
                            m_nMaxHostRewardCount = maxHostRewardCount;
                            Debug.Log(string.Format("kakao3 - LoadInvitationEvents Success, Set Event ID:{0}", m_nInvitationEventID));
                            break;
                        }
					}

                    if(MBUIStateManager.Instance.isOpenPopupInviteFriends())
                    {
						if (onDone != null)
						{
							onDone();
						}
					}
				}
                else if (MBUIStateManager.Instance.isOpenPopupInviteFriends())
				{
                    Debug.Log("kakao3 - LoadInvitationEvents Fail, code: "+result.code);
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format("친구 초대 이벤트 정보와 수락한 친구 정보를 가져오지 못했어요.({0})",result.code.ToString()), true);
                }
			});
        }
		else
		{
			if (onDone != null)
			{
				onDone();
			}
		}
    }

    /// <summary>
    /// Uses the current m_nInvitationEventID, so it must run after LoadInvitationEvents. Both
    /// accepted-friend lists are cleared and rebuilt. Callbacks run only while the invite-friends
    /// popup is open.
    /// </summary>
    public static void LoadInvitationJoiners(Action onDone, Action<int> onFailed)
    {
        Debug.Log("kakao3 - LoadInvitationJoiners Start");
        if(IsSNSConnect)
		{
            KGKakaoInvitationJoiner.LoadInvitationJoiners(m_nInvitationEventID, delegate (KGBase.KGApiResult result, List<KGKakaoInvitationJoiner> joiners)
            {
				if (result.isSuccess)
				{
                    Debug.Log("kakao3 - LoadInvitationJoiners Success");
                    // The count includes every joiner entry returned. With 5 entries of which one
                    // is null, the count is 5, 4 friends are added and AcceptListFail becomes
                    // true.
                    m_nTotalJoinerCount = joiners == null? 0 : joiners.Count;
                    KakaoFriends.Instance.clearinvitedAcceptFriends();
                    SocialExtension.Instance.InvitedAcceptFriends.Clear();
                    //KGKakaoInvitationEvent event < KGKakaoInvitationJoiner joiner << KGPlayer player << KGProfile profile
                    foreach (KGKakaoInvitationJoiner joiner in joiners)
                    {
                        if(joiner == null)
                        {
                            KakaoFriends.Instance.AcceptListFail = true;
                            continue;
                        }
                        KGPlayer player = joiner.player;
                        if(player == null || player.playerId == null)
                        {
							KakaoFriends.Instance.AcceptListFail = true;
							continue;
                        }
                        KakaoFriends.Instance.SetInvitedAcceptFriends(joiner.player);
					}
                    foreach(KakaoFriends.Friend friend in KakaoFriends.Instance.invitedAcceptFriends)
                    {
                        SocialUser user = SocialUser.CreateKakaoFriend(friend);
                        SocialExtension.Instance.InvitedAcceptFriends.Add(user);
                    }

                    if (MBUIStateManager.Instance.isOpenPopupInviteFriends())
                    {
						if (onDone != null)
						{
							onDone();
						}
					}
				}
				else
				{
                    Debug.Log(string.Format("kakao3 - LoadInvitationJoiners Fail, code:{0}", result.code));
                    if (MBUIStateManager.Instance.isOpenPopupInviteFriends())
                    {
						if (onFailed != null)
						{
							onFailed(result.code);
						}
					}
				}
			});
        }
        else
		{
			if (onDone != null)
			{
				onDone();
			}
		}
    }

    /// <summary>
    /// Each reply decrements m_nInvitedFriend and sorts the friend into one success list or one of
    /// four failure lists by result code. The early returns for no event, a guest session or a
    /// missing profile send nothing and do not decrement the counter.
    /// </summary>
    public static void SendInviteMessage(SocialUser friend, Action onDone)
    {
		if(m_nInvitationEventID == 0)
		{
			Debug.LogError("kakao3 - SendInviteMessage, can not found event id");
			return;
		}

		if (IsSNSConnect)
        {
			KGKakaoProfile kakaoProfile = KakaoFriends.Instance.GetInvitableFriend(friend);
            if (kakaoProfile == null)
            {
                Debug.LogError("kakao3 - SendInviteMessage Fail, null == kakaoProfile\n");
                return;
            }
            KGLocalPlayer localPly = KGLocalPlayer.currentPlayer;
            if (localPly == null)
            {
                Debug.LogError("kakao3 - SendInviteMessage(), localPlyer == null");
                return;
            }
			// The current invitation event ID goes into the exec parameters, so each invite is
			// tied to the event picked by LoadInvitationEvents.
			string sender_name = ((KGKakaoProfile)localPly.idpProfile).nickname;
			//invitation_event_id 포함해서 인빛카을 보낸다
			Dictionary<string, object> dicExecParam = new Dictionary<string, object>{
				{ "name", "별명" },
				{ "iphoneMarketParam", "test" },
				{ "iphoneExecParam", "test" },
				{ "sender_name", sender_name },
				{ "invitation_event_id", m_nInvitationEventID } };
			KGKakaoTalkMessage.SendNewInviteMessage(kakaoProfile, INVITE, dicExecParam, delegate (KGBase.KGApiResult result)
            {
				m_nInvitedFriend--;
                if (result.isSuccess)
                {
                    LogDataForKakao logData = new LogDataForKakao();
                    logData.label = friend.socialType.ToString();
                    LogForKakao.SendActionLog(LogForKakao.eActionLog.social_invite, logData);
                    
                    Debug.Log("kakao3 - SendInviteMessage Success\n");
                    // The shared result lists are created on first use and are only ever appended
                    // to here.
                    if(SocialExtension.m_sendSuccessList == null)
                    {
                        SocialExtension.m_sendSuccessList = new List<SocialUser>();
                    }
                    SocialExtension.m_sendSuccessList.Add(friend);
                }
                else
                {
                    if(result.code == KGResultCode.MessageSettingDisabled)
                    {
						if(SocialExtension.m_sendFailList1 == null)
                        {
                            SocialExtension.m_sendFailList1 = new List<SocialUser>();
                        }
                        SocialExtension.m_sendFailList1.Add(friend); 
                        Debug.Log("kakao3 - SendInviteMessage Fail, code: " + result.code);
                    }
                    else if(result.code == KGResultCode.ExceedDailyUsage)
                    {
						if (SocialExtension.m_sendFailList2 == null)
						{
							SocialExtension.m_sendFailList2 = new List<SocialUser>();
						}
						SocialExtension.m_sendFailList2.Add(friend);
						Debug.Log("kakao3 - SendInviteMessage Fail, code: " + result.code);
					}
					else if (result.code == KGResultCode.ExceedMonthlyUsage)
					{
						if (SocialExtension.m_sendFailList3 == null)
						{
							SocialExtension.m_sendFailList3 = new List<SocialUser>();
						}
						SocialExtension.m_sendFailList3.Add(friend);
						Debug.Log("kakao3 - SendInviteMessage Fail, code: " + result.code);
					}
					else
					{
						if (SocialExtension.m_sendFailList4 == null)
						{
							SocialExtension.m_sendFailList4 = new List<SocialUser>();
						}
						SocialExtension.m_sendFailList4.Add(friend);
						Debug.Log("kakao3 - SendInviteMessage Fail, code: " + result.code);
					}
                }
                // Trace: a caller sets m_nInvitedFriend to 3 and sends three invites. The replies
                // bring it to 2, 1 and 0, and onDone runs once, on the third reply. Left at 0, the
                // counter goes negative and onDone runs after every reply.
                if(m_nInvitedFriend <= 0)
                {
                    if(onDone != null)
                    {
						onDone();
					}
				}
            });
        }
    }

    /// <summary>
    /// Resets friend lists, paging, guest identity and invitation counters. STATE, IsSNSConnect,
    /// IsLoggedin and the option-derived values are not touched here.
    /// </summary>
    public static void ClearAllData()
    {
        m_listInvitableFriends.Clear();
        m_listRecommendInvitableFriends.Clear();
        m_listGameFriends.Clear();

        m_invitablepage = 0;
        m_nInvitedFriend = 0;

		s_strGuestPlayerID = string.Empty;
        s_strGuestIdpUserID = string.Empty;
        s_strGuestAccessToken = string.Empty;

		m_nInvitationEventID = 0;
        m_nTotalJoinerCount = 0;
        m_nMaxHostRewardCount = 0;
    }

	public static string m_urlRandomItemInfo = string.Empty;            //랜덤박스 뽑기 추첨내역 JSON 출력 페이지 URL
	public static string m_urlRandomItemInfo_package = string.Empty;    //팩 랜덤박스 뽑기 추첨내역 JSON 출력 페이지 URL
	public static string m_urlRandomItemInfo_event = string.Empty;      //이벤트 랜덤박스 뽑기 추첨내역 JSON 출력 페이지 URL
	public static string m_urlRandomItemInfo_skill = string.Empty;      //스킬 랜덤박스 뽑기 추첨내역 JSON 출력 페이지 URL
	
	/// <summary>
	/// SetInfoDesk calls this on every successful start, so shop event windows are re-read from
	/// options each time.
	/// </summary>
	public static void RefreshShopEventLandmarkFriends ()
	{
		RefreshShopEventLandmark ();
		RefreshShopEventFriends ();
		RefreshShopEventSkill ();
	}

	/// <summary>
	/// The premium and luxury windows are read from separate options. Each is updated only when its
	/// own option parses, and otherwise keeps its previous start, end and title.
	/// </summary>
	public static void RefreshShopEventLandmark ()
	{
		JSONClass premiumEventKakaoOption = null;
		//10.DEV|15.REAL
		if (MBBuildSetting.DEV_SETTING)
		{
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_premium_landmark_v2_dev"));
		}
		else
		{
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_premium_landmark_v2"));
		}
		
		string time;
		string[] settimes;
		
		if (premiumEventKakaoOption != null)
		{
			// The times use the same five-part underscore format as the other option dates and are
			// built as local times.
			time = (string)premiumEventKakaoOption["starttime"];
			settimes = time.Split('_');
			shop_event_premium_landmark_start = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
			
			time = (string)premiumEventKakaoOption["endTime"];
			settimes = time.Split('_');
			shop_event_premium_landmark_end = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
			shop_event_premium_landmark_title = (string)premiumEventKakaoOption["title"];
		}
		//10.DEV|15.REAL
		if (MBBuildSetting.DEV_SETTING)
		{
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_luxury_landmark_v2_dev"));
		}
		else
		{
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_luxury_landmark_v2"));
		}
		if (premiumEventKakaoOption != null)
		{
			time = (string)premiumEventKakaoOption["starttime"];
			settimes = time.Split('_');
			shop_event_luxury_landmark_start = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
			
			time = (string)premiumEventKakaoOption["endTime"];
			settimes = time.Split('_');
			shop_event_luxury_landmark_end = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
			shop_event_luxury_landmark_title = (string)premiumEventKakaoOption["title"];
		}
	}
	
	public static void RefreshShopEventFriends ()
	{
		JSONClass premiumEventKakaoOption = null;
		//10.DEV|15.REAL
		if (MBBuildSetting.DEV_SETTING)
		{			
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_premium_friends_v2_dev"));
		}
		else
		{
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_premium_friends_v2"));
		}
		
		// The premium-friends window and title are overwritten only when the option parses.
		if (premiumEventKakaoOption != null)
		{
			string time = (string)premiumEventKakaoOption["starttime"];
			string[] settimes = time.Split('_');
			shop_event_premium_friends_start = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
			
			time = (string)premiumEventKakaoOption["endTime"];
			settimes = time.Split('_');
			shop_event_premium_friends_end = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
			shop_event_premium_friends_title = (string)premiumEventKakaoOption["title"];
		}
	}

	/// <summary>
	/// Rebuilt by RefreshShopEventSkill. It keeps its previous entries when the option or its list
	/// is absent.
	/// </summary>
	public static List<ShopEventPremiumSkill> shop_event_premium_skill_list = new List<ShopEventPremiumSkill>();
	public class ShopEventPremiumSkill
	{
		public DateTime start;
		public DateTime end;
		public string title;
		/// <summary>
		/// setproduct is the product ID that GetKakaoEventForSkillShop matches against.
		/// </summary>
		public int setproduct;
	}

	public static void RefreshShopEventSkill()
    {
		JSONClass premiumEventKakaoOption = null;
        //10.DEV|15.REAL
        if (MBBuildSetting.DEV_SETTING)
        {
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_premium_skill_dev"));
		}
		else
		{
			premiumEventKakaoOption = GetJson(KGAppOption.GetValue("shop_event_premium_skill"));
		}

		// The list is cleared only after "ShopEventList" is found. A missing list therefore keeps
		// the old entries rather than emptying them.
		if (premiumEventKakaoOption != null)
		{
			if(premiumEventKakaoOption["ShopEventList"] != null)
            {
				JSONArray array = premiumEventKakaoOption["ShopEventList"].AsArray;
				shop_event_premium_skill_list.Clear();
				for (int i = 0; i < array.Count; ++i)
				{
					ShopEventPremiumSkill eventSkill = new ShopEventPremiumSkill();
					string time = (string)array[i]["starttime"];
					string[] settimes = time.Split('_');
					eventSkill.start = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);

					time = (string)array[i]["endTime"];
					settimes = time.Split('_');
					eventSkill.end = new DateTime(int.Parse(settimes[0]), int.Parse(settimes[1]), int.Parse(settimes[2]), int.Parse(settimes[3]), int.Parse(settimes[4]), 0, DateTimeKind.Local);
					eventSkill.title = (string)array[i]["title"];
					eventSkill.setproduct = array[i]["setproduct"].AsInt;

					shop_event_premium_skill_list.Add(eventSkill);
				}
			}
		}
	}

	/// <summary>
	/// Both bounds are strict, so a time exactly at a window's start or end does not count. Returns
	/// true as soon as any window contains now.
	/// </summary>
	public static bool IsKaKaoEventTimeForSkillShop(DateTime now)
	{
		if(shop_event_premium_skill_list.Count > 0)
        {
			for (int i = 0; i < shop_event_premium_skill_list.Count; ++i)
			{
				if (now > shop_event_premium_skill_list[i].start
					&& now < shop_event_premium_skill_list[i].end)
				{
					return true;
				}
			}
		}

		return false;
	}

	//자유권 이벤트 기간안에 속해 있다면 이벤트 클래스 반환해 주기 {시작, 끝, 이벤트명, item id}
	public static ShopEventPremiumSkill GetKakaoEventForSkillShop(int nID)
    {
		if (shop_event_premium_skill_list.Count > 0)
		{
			for (int i = 0; i < shop_event_premium_skill_list.Count; ++i)
			{
				if (nID == shop_event_premium_skill_list[i].setproduct)
				{
					return shop_event_premium_skill_list[i];
				}
			}
		}
		return null;
	}

    public static void InvitationShowShareView()
    {
        // The share and reward view results are ignored, so callers are never told whether the
        // view opened.
        KGInvitation.ShowShareView(delegate (KGBase.KGApiResult result)
        {
			// nothing
		});
    }

    public static void InvitationShowRewardView()
    {
        KGInvitation.ShowRewardView(delegate (KGBase.KGApiResult result)
        {
			// nothing
		});
    }

	/// <summary>
	/// A null badge object returns false without calling the SDK. Otherwise the badge is shown or
	/// hidden from hasNewBadge, even when the request failed.
	/// </summary>
	public static void InvitationLoadBadgeInfo(GameObject newBadge, Action<bool> complet)
	{
		if(newBadge == null)
		{
			if(complet != null)
			{
				complet(false);
			}
			return;
		}

		KGInvitation.LoadBadgeInfo(delegate (KGBase.KGApiResult result, bool hasNewBadge)
		{
			if(hasNewBadge)
			{
				newBadge.SetActive(true);
			}
			else
			{
				newBadge.SetActive(false);
			}

            if (complet != null)
            {
                complet(hasNewBadge);
            }
        });
	}

    /// <summary>
    /// Returns null when the option does not parse and an empty list when the option is empty.
    /// Names are returned in first-seen order without repeats: A, B, A gives A, B.
    /// </summary>
    public static List<string> GetEventIconPriority()
    {
        List<string> eventList = new List<string>();
        string strData = GetKakaoEvent(eKaKaoEventType.lobby_event_icon_priority);
        if (string.IsNullOrEmpty(strData) == false)
        {
            // Here &quot; is removed rather than turned back into a quote, so this option's value
            // must parse as JSON with its quotes stripped out.
            string headerData = strData.Replace("&quot;", string.Empty);
            if (JSONNode.Parse(headerData) == null)
                return null;
            JSONClass Json1 = JSONNode.Parse(headerData).AsObject;

            JSONArray array = Json1["lobby_event_icon_priority"].AsArray;
            for (int i = 0; i < array.Count; ++i)
            {
                JSONNode node = array[i];
                string name = (string)node["name"];
                if(eventList.Contains(name) == false)
                {
                    eventList.Add(name);
                }
            }
        }
        return eventList;
    }
}
