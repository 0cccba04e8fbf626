using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class MBMainFrame : MonoBehaviour
{
	#region variables

	#region 기본

	public float f_TimeScale;		/// 타임스케일 수치
	private float f_PrevTimeScale;	/// 타임스케일 수치
	private float f_TouchingFPSTime;/// 터치시간 -FPS
	private float f_TouchingExitTime;/// 터치시간 -Exit
	private float f_TouchingLogTime;/// 터치시간 - 로그
	private float fSpeedCheck;		/// 배속 증가 - 1초반복확인용

	private int nResolution_x;
	private int nResolution_y;
	
	public bool bTestScene;

	public UITexture iPhoneXNotch;
	public int TestOrientation;

	[HideInInspector]
	public bool IsNotchTest = false;

	#region Android PerFormance LEVEL
	public AND_PERFORMANCE_LEVEL m_androidPerformanceLevel;
	#endregion

	#region FPS
	private float m_fpsTimeBuffer = 0;
	private int m_nFPS = 0;		/// FRAME
	#endregion
	#region 대기시 연출
	private GameObject m_objWaiting;
	#endregion

	#region 팝업 비왔을때 클릭 막기 레이어
	// 배경 알파 처리용
	private GameObject m_objEmptyPopup;
	#endregion

	#region 로딩팁
	private MBUILoadingTip m_loadingTip;
	private MBPopupLayer m_popupLoading;
	#endregion

	#region 대전시간취소 버튼
	private GameObject m_objJoinCancel;
	#endregion
	#region 팝업 대기( 3초후에 기다림 처리 )
	private int m_nWaitPopupCnt = 0;
	#endregion
	
	// 배경 알파 처리용
	private TweenAlpha m_objBg;
	
	#region 스크린 메시지
	private GameObject m_objScreenText;
	#endregion
	#region 카메라
	private GameObject m_cameraBg;
	
	private Camera m_cameraUi;
	#endregion

	// 앱 종료 시 전역으로 사용할 bool 값 추가
	public static bool s_isAppQuit = false;
	//
	public static bool s_bFadeOutSkip = false;
	public static bool s_bCheckedTransactionRemainGem = false;
	public static bool s_bCheckedTransactionRemainPackage = false;

	//
	public static bool s_bRestartKakaoLogin = false;

	//
	public static float s_fRequestFuncFriendsListWorldTime = 0.0f;

	//
	public static bool s_bSyncMissions = false;

	//
	public static bool s_bIntroSkip = false;

	//
	public static GameObject s_goPopupShopCache = null;
	/// <summary>
	/// 시작하는 씬
	/// 최초 게임시작과 AI에게 졌을 경우 시작하는 씬을 동일하게 관리하기 위한 전역변수
	/// </summary>
	public static MB_SCENE s_StartingScene = MB_SCENE._002_TITLE;
	//
	public static bool m_isSideMenuFirst = true;
	//
	public static bool s_bFabricInitialized = false;
	//
	public static bool s_bGPrestoInitialized = false;
	//
	public static bool s_bShowStartingPromotionPopup = true;
	//
	public static bool s_bAddTickerMission = true;
	//
	public static bool s_bIntroPlayed = true;

	//
	public static float s_fDiceSellPercent;
	public static float s_fDiceSellUpgradePercent;

	public static bool s_bRebuy_Landmark = false;
	public static bool s_bRebuy_Friends = false;
	public static int s_nTodaySendTicketCount = -1;
	public static int s_nUserMaxLevel;

	// 터치 처리 전역 플래그
	public static bool disabledGlobalTouch;
	public static bool skipedOnceTouchForFadeIn;
	public static bool skipedOnceTouchForWaiting;

	#region 게임종료팝업
	[Header("[게임종료팝업]")]
	MBBasicBtn2Popup popupExit;
	#endregion
	#region 팝업 레이어
	public static MBPopupLayer m_curPopUp = null;
	#endregion


	#region 백터치
	public GameObject m_objBackTouch;
	#endregion

	#region 임시용
	[Header("임시용")]
	public GameObject m_objScreenLog;			/// 스크린로그
	public UILabel m_labelLog;					/// 스크린로그 라벨
	public string m_strTextLog;
	#endregion

	
	public float timeScaleEventQueue = 1.0f;	/// 타임스케일 수치
	public float eventQueuePopupDuration = 0.05f;	/// 팝업닫기,다음 이벤트 까지 시간
	public float eventQueuePopupCloseDelay = 0.6f;	/// 팝업 닫기까지의 시간
	public float fMoveSpeed = 1.0f;
	public bool enableBackKey = true;

	private UILabel m_objFps = null; // @@fla
	private UILabel m_lableSlotFps;
	#region BG
	public Color m_ColorPopupBG;
	#endregion
	#region 폰트
	public int n_GUIFontSize;
	#endregion
	#region 윈도우
	public Rect windowRect;
	#endregion
	#region 콘솔
	MBConsole m_Console  = new MBConsole();
	#endregion
	#region 컨피그
	private MBConfig m_Config ;
	#endregion
	#region 설정데이터
	public MBSettingData m_settingData;
	#endregion
	// 해상도 정보
	private ResolutionData deviceData = new ResolutionData();
	// 캐릭터 세이브 경로
	public string szTimeRecordSavePath = string.Empty;

	/// <summary>
	/// GoAchievement
	/// </summary>
	public GameObject m_goGoAchievement;
	public TweenPosition m_twGoAchievement;
	public class ToastAchieveMember
	{
		public UILabel lbTitle;
		public UILabel lbText;

		public UISprite sprApeach;
		public UIPanel panelMuzi;
		public GameObject goAchieve;
		public GameObject goShop;

		public void SetAchievement ()
		{
			sprApeach.gameObject.SetActive (true);
			panelMuzi.gameObject.SetActive (false);
			lbTitle.text = MBText.mission_reward_success_title;
			lbText.text = MBText.mission_reward_success_desc;
			goAchieve.SetActive (true);
			goShop.SetActive (false);
		}
		public void SetDailyBonus ()
		{
			sprApeach.gameObject.SetActive (false);
			panelMuzi.gameObject.SetActive (true);
			lbTitle.text = MBText.shop_Month_List1;
			lbText.text = MBText.mission_reward_success_desc;
			goAchieve.SetActive (false);
			goShop.SetActive (true);
		}
	}

	public class ResolutionData
	{
		public int width;
		public int height;
		public int rate;
		public bool isFullScreen;

		public int _width;
		public int _height;
		public bool _isFullScreen;
	}

	public ToastAchieveMember m_memGoAchievement = null;
	#region 이전 때문에 임시로 처리하는 변수들
	private DateTime m_dtPauseTime;
	#endregion

	#endregion

	#endregion

	public TweenAlpha ObjBG { get { return m_objBg; } }
	public Camera CameraUI { get { return m_cameraUi; } }

	public void ScreenLogView( bool bVisible )
	{
		m_objScreenLog.SetActive( bVisible );
		m_labelLog.text = MBGlobal.Instance().m_strTextLog;
	}

	/// <summary>
	/// 콘피그를 반환한다
	/// </summary>
	public MBConfig Config
	{
		get
		{
			return m_Config;
		}
	}

	Coroutine DelayCorotin;

	#region 네크워크 에러팝업

	[Header("네트워크 에러팝업")]
	public GameObject m_objPopUpNetworkError;
	public UILabel m_labelErrorText;
	
	public GameObject m_objTipParent;
	public UILabel m_labelTip1;
	public UILabel m_labelTip2;

	public UISprite m_imgIcon;
	public UISprite m_imgSubBg;
	public UISprite m_imgBg;

	#endregion

	#region Kakao Logo
	public GameObject m_goKakaoLogo;
	public GameObject m_goKakaoLogo_1280_720;
	public GameObject m_goKakaoLogo_1600_720;
	public GameObject m_goKakaoLogo_iPad_1024_768;
	public GameObject m_goKakaoLogo_iPad_Retina_2048_1536;
	public GameObject m_goKakaoLogo_iPhone_3_5;
	public GameObject m_goKakaoLogo_iPhone_4_0;
	public GameObject m_goKakaoLogo_iPhone_4_7;
	public GameObject m_goKakaoLogo_iPhone_5_5;
	public GameObject m_goKakaoLogo_iPhone_X;
	public AudioSource m_asKakaoLogo;
	#endregion

	#region Intro
	public GameObject m_goIntro;
	public AudioSource m_asIntro;
	#endregion

	public UIPanel TopUIPanel;

	#region 팝업창 상태 체크용
	public FMINGAME_PACKET_ERROR m_curPopupState;
	#endregion

	#region 버프팝업 관련
	private bool m_bWaitUIActive = false;
	private GameObject m_BuffAlert = null;
	public bool BuffAlert
	{
		set
		{
			bool bShow = value;
			if( m_BuffAlert != null)
				m_BuffAlert.SetActive( bShow );
		}
	}
	private UILabel m_lbBuffAlertText = null;
	public string BuffAlertText {
		set {
			m_lbBuffAlertText.text = value;
		}
	}
	#endregion

	#region 폰기기 세로모드 get, set

	public int Orientation
	{
		get{ return m_nOrientation; }
		set{ m_nOrientation = value; }
	}

	private int m_nOrientation = (int) ScreenOrientation.LandscapeLeft;

	private bool m_bIPhoneX= false;
	public bool IsIPhoneX
	{
		get{ return m_bIPhoneX; }
		set{ m_bIPhoneX = value; }
	}
	private const string IPHONE_X = "iPhone10,3";
	private const string IPHONE_X_G = "iPhone10,6";
	#endregion //세로모드 get, set
	public bool CheckIphoneX() 
	{
		if( SystemInfo.deviceModel.Contains( IPHONE_X ) || SystemInfo.deviceModel.Contains( IPHONE_X_G ) )
			return true;
		// iPhone X - after model : iPhone11 model
		if( SystemInfo.deviceModel.Contains( "iPhone11,2" ) ||	// iPhone Xs
			SystemInfo.deviceModel.Contains( "iPhone11,4" ) ||	// iPhone Xs Max
			SystemInfo.deviceModel.Contains( "iPhone11,6" ) ||
			SystemInfo.deviceModel.Contains( "iPhone11,8" ) )	// iPhone XR
			return true;

		return false;
	}

	#region 백터치
	public bool IsBackTouchDisable()
	{
		return m_objBackTouch.activeSelf;
	}
	
	public void SetBackTouch( bool bVisible )
	{
		m_objBackTouch.SetActive( bVisible );
	}
	#endregion

	#region 게임기본 이벤트
	bool isPlayingApplicationFocus = false;	/// 어플리케이션 포커스 코루틴 실행했는지 여부

	/// <summary>
	/// 어플리케이션 종료 처리
	/// </summary>
	void OnApplicationQuit()
	{
		// 앱 종료 시 전역으로 사용할 변수 초기화
		s_isAppQuit = true;

		Debug.Log( ">>fla OnApplicationQuit()" );

		MBGlobal.Instance().SettingData.SaveUserSetting();
		MBGlobal.Instance().m_MainFrame.StartCoroutine (MBNetworkHTTP.Instance().RequestFuncClientOnlineCheck(0));
		
		MBNetworkTcpManager.Instance().Disconnect();
	}

	/// <summary>
	/// 앱의 백그라운드/포그라운드 전환 처리.
	/// 핸드폰 통화, 네트워크 에러 등으로 포커스가 없어진다
	/// </summary>
	/// <param name="pause">If set to <c>true</c> the app is paused.</param>
	public void OnApplicationPause(bool pause)
	{
		Debug.LogWarning("OnApplicationPause, MainFrame : " + pause);

		MBSoundManager.Instance().SoundOnOff(!pause);

		if (MBGamePlayManager.Instance().IsSuspendGameStart)
			MBNetworkTCP.SendSuspend (pause);

		if (!pause)
        {
			FMNetworkCoolManager.Instance().ClearCoolTime();

			Kakao3.OnAppResumed();
			StartCoroutine(PlayApplicationFocus());

			// 화면에 안보이게 되면, 인게임 초대 비활성화하도록 처리.
			if(!MBEventQueueIngameInvite.bDisableTouchInviting) {
				MBEventQueueIngameInvite.EnableTouchInInviting(true);
			}

			DateTime currentTime = MBUtil.ToDateTimeFromNow().ToLocalTime();
			bool isRestartGame = false;

			if (m_dtPauseTime.Day != currentTime.Day) {
				m_dtPauseTime = currentTime;
				MB_SCENE scene = MBSceneManager.Instance ().GetCurrentScene();
				if ( scene != MB_SCENE.NULL
					&& scene != MB_SCENE._002_TITLE
					&& scene != MB_SCENE._013_GAME ) {
					isRestartGame = true;
				}
			}
			else {
				double TotalMinute = ( currentTime - m_dtPauseTime ).TotalMinutes;
				MB_SCENE scene = MBSceneManager.Instance().GetCurrentScene();
				if( TotalMinute > 30 
				   && scene != MB_SCENE.NULL
				   && scene != MB_SCENE._002_TITLE
				   && scene != MB_SCENE._013_GAME ) {
					isRestartGame = true;
				}
			}

			if (isRestartGame) {
				MBUtil.RestartGame ();
			}
		}
		else
        {
			Kakao3.OnAppPaused();

			m_dtPauseTime = MBUtil.ToDateTimeFromNow().ToLocalTime();
		}

		MB_SCENE sceneT = MBSceneManager.Instance().GetCurrentScene();
		if( sceneT != MB_SCENE.NULL
			&& sceneT != MB_SCENE._002_TITLE
			&& sceneT != MB_SCENE._013_GAME )
		{
			int state = pause ? 0 : 1;
			NetResponse res = new NetResponse();
			res.onDone = (result) => 
			{ 
				if(result.isSuccess()) 
				{ 
					if( MBGlobal.Instance().m_nGameserver_fri_req != 0 )
					{
						MBGlobal.Instance().m_nGameserver_fri_req = 0;
						MBUtil.GetScene010MainMenu().LeftBtnGroup.RefreshFriendCount( MBUserInfo.Instance.iFriendMenuCount.Val <= 0 ? 1 : MBUserInfo.Instance.iFriendMenuCount.Val );
					}
					if( MBGlobal.Instance().m_nGameserver_fri_gift != 0 )
					{
						MBGlobal.Instance().m_nGameserver_fri_gift = 0;
						MBUtil.GetScene010MainMenu().LeftBtnGroup.RefreshMailCount( MBUserInfo.Instance.iMailCount.Val <= 0 ? 1 : MBUserInfo.Instance.iMailCount.Val );
					}
				}
			}; 
			MBGlobal.Instance().m_MainFrame.StartCoroutine (MBNetworkHTTP.Instance().RequestFuncClientOnlineCheck(state,res));
			Debug.LogWarning("RequestFuncClientOnlineCheck(), status:" + state);
			if( state == 0 )
			{
				if( m_curPopUp != null && m_curPopUp.isActiveAndEnabled )
					m_curPopUp.CloseStart();
				PopUpInviteFriends popupInviteFriends = MBUIStateManager.Instance.GetLoadedPopup( PopUpInviteFriends.StateName ) as PopUpInviteFriends;
				if( popupInviteFriends != null && popupInviteFriends.isActiveAndEnabled )
					popupInviteFriends.RemoveImmediate();
			}
		}		

		if (Kakao3.IS_SNS_CONNECT) {
			FMRecommandCouple.MyDataSettingAndSend (MBUserInfo.Instance, pause ? 0 : 1);
		}
    }

	/// <summary>
	/// FM10 - Mainframe에 Application Focus On일때의 처리 코드를 작성
	/// </summary>
	/// <param name="focusStatus"></param>
	void OnApplicationFocus(bool focusStatus)
	{
		Debug.LogWarning("OnApplicationFocus : " + focusStatus);

		if(focusStatus == false)
		{
			// Focus가 Off인 경우 게임 포즈 상태 돌입
			MBSoundManager.Instance().StopLoop();
			
			if(!(MBGlobal.Instance() == null) & !(MBGlobal.Instance().SettingData == null))
				MBGlobal.Instance().SettingData.SaveUserSetting();
		}
	}

	/// <summary>
	/// 포커스를 얻었을 때만 하나의 Thread에서 돌리기 위해서, Flag 처리
	/// </summary>
	/// <returns>focus를 얻었을때 처리 속도를 낮출 코드 한줄</returns>
	IEnumerator PlayApplicationFocus()
	{
		if(isPlayingApplicationFocus == true)
		{
			yield break;
		}
		
		isPlayingApplicationFocus = true;
		
		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
		{
			Scene010MainMenu sceneObject = MBUtil.GetScene010MainMenu();
			
			if(sceneObject != null)
			{
				sceneObject.OnApplicationPause(false);
			}
		}
		
		isPlayingApplicationFocus = false;
	}
	#endregion

	/// <summary>
	///	코루틴 별로 해야하는지 안해야하는지 판단.
	///	현재는 모두 전체 제거만 처리
	/// </summary>
	public void MainframeAllStopCorutin()
	{
		StopAllCoroutines();
		FMNetworkCoolManager.Instance().ClearCoolTime();
	}

	#region 로비 복귀 처리

	IEnumerator CoDestroy()
	{
		CameraOff();

		// AssetBundleManager의 모든 번들 해제
		yield return StartCoroutine(AssetBundleManager.Instance.DestroyBundleManager());
		
		MainframeAllStopCorutin();
		
		MBMainFrame.m_curPopUp = null;
		
		DestroyImmediate(this.gameObject);
		MBGlobal.Instance().m_MainFrame = null;
		
		
		// 씬 정리 및 재실행
		AsyncOperation operation;
		
		operation = SceneManager.LoadSceneAsync("Scene_Restart");
		
		while (operation.isDone == false)
		{
			yield return null;
		}
		
		yield return operation;
	}

	public void DestoryMainframe()
	{
		StartCoroutine(CoDestroy());
	}
	#endregion

	#region 화면 시작시 애니메이션
	private void CameraOff()
	{
		if(null != MBGlobal.Instance().m_MainFrame)
		{
			CameraOff(MBGlobal.Instance().m_MainFrame.gameObject);
		}
		
		MB_SCENE currentScene = MBSceneManager.Instance().GetCurrentScene ();
		
		if (currentScene == MB_SCENE._002_TITLE) {
			Scene002Title sceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene002Title;
			if (null != sceneState) {
				CameraOff (sceneState.gameObject);
			}
		} else if( currentScene == MB_SCENE._010_MAIN_MENU ) {
			Scene010MainMenu sceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
			if (null != sceneState) {
				CameraOff (sceneState.gameObject);
			}
		} else if( currentScene == MB_SCENE._100_CHARACTER_MANAGE ) {
			Scene100CharacterManageNew sceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene100CharacterManageNew;
			if (null != sceneState) {
				CameraOff (sceneState.gameObject);
			}
		} else if( currentScene == MB_SCENE._200_DICE_MANAGE ) {
			Scene200DiceManage sceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene200DiceManage;
			if (null != sceneState) {
				CameraOff (sceneState.gameObject);
			}
		} else if( currentScene == MB_SCENE._021_CARD_DECK ) {
			Scene021CardDeck sceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;
			if (null != sceneState) {
				CameraOff (sceneState.gameObject);
			}
		} else if( currentScene == MB_SCENE._012_WAIT_ROOM ) {
			Scene012WaitRoom sceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			if (null != sceneState) {
				CameraOff (sceneState.gameObject);
			}
		} else if( currentScene == MB_SCENE._013_GAME ) {
			Scene013Game sceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene013Game;
			if (null != sceneState) {
				CameraOff (sceneState.gameObject);
			}
		}
	}
	
	private void CameraOff( GameObject goRoot )
	{
		UICamera[] cameras = goRoot.GetComponentsInChildren<UICamera>();
		for( int i = 0 ; i < cameras.Length ; ++i )
			cameras[i].gameObject.SetActive(false);
	}
	#endregion

	#region UNITY 함수
	// Use this for initialization
	void Awake()
	{
		m_bTimeScaleUp = true;

		SetBackTouch(false);

		#region 중복생성시 즉시파괴
		if( MBGlobal.Instance().m_MainFrame != null )
		{
			if( MBGlobal.Instance().m_MainFrame == this )
			{
				DestroyImmediate( gameObject );
				return;
			}
			DestroyImmediate( MBGlobal.Instance().m_MainFrame.gameObject );
			MBGlobal.Instance().m_MainFrame = null;
		}

		DontDestroyOnLoad( gameObject );

		if( MBGlobal.Instance().m_MainFrame == null )
			MBGlobal.Instance().m_MainFrame = this;
		#endregion

		// My Resolution
		if (deviceData != null) {
			deviceData.width = Screen.currentResolution.width;
			deviceData.height = Screen.currentResolution.height;
			deviceData.rate = Screen.currentResolution.refreshRate;
			deviceData.isFullScreen = Screen.fullScreen;
		}

		bool isBadDevice = false;

		if(	SystemInfo.deviceModel.Contains("SM-G960N") 
		   || SystemInfo.deviceModel.Contains("SM-G965N"))
			isBadDevice = true;

		#region Android Device Check
		m_androidPerformanceLevel = AND_PERFORMANCE_LEVEL.NONE;

		m_nOrientation = (int) Screen.orientation;

		m_bIPhoneX = CheckIphoneX();
		if( m_bIPhoneX )
		{
			TopUIPanel.GetComponent<MBTopInfomation>().m_panelTopMenuLeft.GetComponent<FMCurvedPanel>().InitCurvedPanel();
			TopUIPanel.GetComponent<MBTopInfomation>().m_right.GetComponent<FMCurvedPanel>().InitCurvedPanel();
		}

		nResolution_x = 1920;
		if (Screen.width > 1920)
		{
			float width_temp = System.Convert.ToSingle(Screen.width);
			float height_temp = System.Convert.ToSingle(Screen.height);
			
			float ratio = height_temp / width_temp; 	// 비율을 구한다.
			
			nResolution_y = System.Convert.ToInt32(nResolution_x * ratio); // y 원하는 크기 구함.
			
			Screen.SetResolution(nResolution_x, nResolution_y, true);   // 원하는 해상도로 설정

			if (SystemInfo.graphicsMemorySize <= 256 || SystemInfo.systemMemorySize <= 1000)
			{
				m_androidPerformanceLevel = AND_PERFORMANCE_LEVEL.VERY_LOW;
			}
		}
		else
		{
			nResolution_x = Screen.width;
			nResolution_y = Screen.height;
			
			if (SystemInfo.graphicsMemorySize <= 512 && SystemInfo.systemMemorySize <= 2000 && nResolution_x > 960)
			{
				nResolution_x = 960;
				
				float width_temp = System.Convert.ToSingle(Screen.width);
				float height_temp = System.Convert.ToSingle(Screen.height);
				
				float ratio = height_temp / width_temp; // 비율을 구한다.
				
				nResolution_y = System.Convert.ToInt32(nResolution_x * ratio); // y 원할 크기 구함.
				
				Screen.SetResolution(nResolution_x, nResolution_y, true);   // 원하는 해상도로 설정
			}

			QualitySettings.SetQualityLevel(0, true);
		}

		Debug.Log(string.Format("### Width:{0} Height:{1} Rate:{2}",
		                        Screen.currentResolution.width,
		                        Screen.currentResolution.height,
		                        Screen.currentResolution.refreshRate));

		Debug.Log(string.Format("### Graphics Mem:{0}\nSystem Mem:{1}",
		                        SystemInfo.graphicsMemorySize,
		                        SystemInfo.systemMemorySize));
		Screen.fullScreen = true;

		if (deviceData != null) {
			deviceData._width = Screen.currentResolution.width;
			deviceData._height = Screen.currentResolution.height;
			deviceData._isFullScreen = Screen.fullScreen;
		}

		#endregion

		#region 변수 초기화
		Transform trGlobalUI	= transform.Find("GlobalUI");
		Transform trUIRoot		= transform.Find("UIRoot");
		
		m_cameraBg				= transform.Find("CameraMainFrame").gameObject;
		m_objScreenText			= trUIRoot.Find("Message").gameObject;
		m_objWaiting			= trGlobalUI.Find("Waiting").gameObject;
		m_popupLoading			= trUIRoot.Find("Popup_Loading").GetComponent<MBPopupLayer> ();
		m_objBg					= trUIRoot.Find("BG").GetComponent<TweenAlpha>();
		m_cameraUi				= transform.Find("CameraUI").GetComponent<Camera>();

		m_Config = transform.Find("Config").GetComponent<MBConfig>();

		if (!bTestScene) {
			m_objJoinCancel = trUIRoot.Find("BG/JoinCancelBtn").gameObject;
			m_loadingTip = trUIRoot.Find ("BG/LoadingTip").GetComponent<MBUILoadingTip> ();

			m_objEmptyPopup			= transform.Find("EmptyPopup").gameObject;

			// 버프팝업 관련
			m_BuffAlert				= trGlobalUI.Find("Popup_newcardsdill_new").gameObject;
			GameObject lbAlertText	= trGlobalUI.Find("Popup_newcardsdill_new/Content Text").gameObject;
			if( null != lbAlertText ) {
				m_lbBuffAlertText	= lbAlertText.GetComponent<UILabel>();
				if( null == m_lbBuffAlertText ) {
					Debug.LogError("MBMainFrame::Awake(), null == m_lbBuffAlertText");
				}
			}
			m_BuffAlert.SetActive(false);
			// GoAchievement
			m_goGoAchievement		= trGlobalUI.Find("Popup_Toast_Achieve").gameObject;
			if( null != m_goGoAchievement ) {
				m_goGoAchievement.SetActive(false);
				m_twGoAchievement	= m_goGoAchievement.transform.Find("root").GetComponent<TweenPosition>();
				if( m_memGoAchievement == null )
				{
					m_memGoAchievement = new ToastAchieveMember();
					m_memGoAchievement.lbTitle		= m_twGoAchievement.transform.Find ("Label1").GetComponent<UILabel>();
					m_memGoAchievement.lbText		= m_twGoAchievement.transform.Find ("Label2").GetComponent<UILabel>();
					m_memGoAchievement.sprApeach	= m_twGoAchievement.transform.Find ("img_apeach").GetComponent<UISprite>();
					m_memGoAchievement.panelMuzi	= m_twGoAchievement.transform.Find ("img_muzi").GetComponent<UIPanel>();
					m_memGoAchievement.goAchieve	= m_twGoAchievement.transform.Find ("btn_go").gameObject;
					m_memGoAchievement.goShop		= m_twGoAchievement.transform.Find ("btn_goShop").gameObject;
				}
			}
			
			ShowMainLoadingIcon(false);

			if( m_loadingTip != null )
				m_loadingTip.gameObject.SetActive(false);
		}

		m_objFps				= trUIRoot.Find("FPS").GetComponent<UILabel>();	// @@fla
		
		f_TimeScale				= f_PrevTimeScale = 1000.0f;
		MBSceneManager.Instance().m_blnSceneChangeCompleted = true;
		
		m_ColorPopupBG			= new Color(13.0f/255.0f, 13.0f/255.0f, 13.0f/255.0f 
		                                    , 217.0f/255.0f);
		n_GUIFontSize			= (int)(Screen.width * 0.0225);
		m_objFps.gameObject.SetActive(MBConst.IS_DRAW_FPS && (MBBuildSetting.NETWORK_TYPE != NETWORK_TYPE.AWS));		// @@fla
		if (MBBuildSetting.DEV_SETTING) {
			m_objFps.gameObject.SetActive(true);
			m_objFps.height = 300;
			m_objFps.width = 800;
		} else {
			this.m_objFps.gameObject.SetActive (false);
		}
		
		// 터치 방지 초기화
		EnableTouch(false);

		MBGlobal.Instance().SetScreenMessage(null);
		
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		
		if (!isBadDevice)
		{
			if (SystemInfo.graphicsMemorySize <= 512 && SystemInfo.systemMemorySize <= 2000)
			{
				m_androidPerformanceLevel = AND_PERFORMANCE_LEVEL.VERY_LOW;
				Application.targetFrameRate = 60;
			}
			else if (SystemInfo.graphicsMemorySize <= 512 && SystemInfo.systemMemorySize <= 3000)
			{
				m_androidPerformanceLevel = AND_PERFORMANCE_LEVEL.LOW;	// 갤럭시S3(그래픽 256 메모리 1024)
				Application.targetFrameRate = 60;
			}
			else if( SystemInfo.graphicsMemorySize <= 1024 && SystemInfo.systemMemorySize <= 2000)
			{
				m_androidPerformanceLevel = AND_PERFORMANCE_LEVEL.NORMAL;	// 갤럭시S4(그래픽 512 메모리 2048)
				Application.targetFrameRate = 60;
			}
			else
			{
				m_androidPerformanceLevel = AND_PERFORMANCE_LEVEL.NONE;
				Application.targetFrameRate = 60;
			}
		}
		#endregion

		szTimeRecordSavePath			= Application.persistentDataPath + "/";

		m_settingData					= new MBSettingData();
		// 노트로그
		MBGlobal.Instance().LoadNoticeLogFromFile();
		// AI 시간 기록 삭제
		MBUtil.RemoveAiTimeRecord();

		// 현재 팝업 처리용
		if( m_objEmptyPopup != null )
			m_objEmptyPopup.SetActive (false);

		if (m_objPopUpNetworkError != null) {
			m_objPopUpNetworkError.SetActive(false);
		}
	}

	IEnumerator Start()
	{
		Debug.Log( Application.runInBackground.ToString() );
		// 백그라운드 모드설정.   사용자에게 물어보고 사용여부 결정해서 사용할것. 2013-09-12 update
		Application.runInBackground = true;
		SingularSDK.InitializeSingularSDK();

		ScreenLogView(false);
		
		MBCommonData.loadInitialAsset (MBGlobal.Instance().SettingData.m_eLanguage);

		float aspect = (float)Screen.width / (float)Screen.height;

		m_asKakaoLogo.volume = MBSettingData.m_bLocalSoundOption && MBSettingData.m_bLocalBGSoundOption ? 1.0f : 0.0f;

		m_objBg.gameObject.SetActive(false);

		m_goKakaoLogo_1280_720.SetActive(false);
		m_goKakaoLogo_1600_720.SetActive(false);
		m_goKakaoLogo_iPad_1024_768.SetActive(false);
		m_goKakaoLogo_iPad_Retina_2048_1536.SetActive(false);
		m_goKakaoLogo_iPhone_3_5.SetActive(false);
		m_goKakaoLogo_iPhone_4_0.SetActive(false);
		m_goKakaoLogo_iPhone_4_7.SetActive(false);
		m_goKakaoLogo_iPhone_5_5.SetActive(false);
		m_goKakaoLogo_iPhone_X.SetActive(false);

		if (aspect > 2f) {
			m_goKakaoLogo_1600_720.SetActive (true);
			yield return new WaitForSeconds (2.0f);
			m_goKakaoLogo_1600_720.SetActive(false);
		} 
		else {
			m_goKakaoLogo_1280_720.SetActive (true);
			yield return new WaitForSeconds (2.0f);
			m_goKakaoLogo_1280_720.SetActive(false);
		}

		m_objBg.gameObject.SetActive(true);

		yield return null;
		DestroyImmediate(m_goKakaoLogo);
		yield return null;

		MBMissionTickerManager.Instance.gameObject.SetActive(false);
		
		NativePluginManager.Instance.SetAppIconBadge(0);
		NativePluginManager.Instance.m_onNotification = OnNotification;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Restart();
	}

	public void SetNewTickerPos( float y = 0.0f ) {
		m_BuffAlert.transform.localPosition = new Vector3( 0.0f, y );
	}

	public void Restart() {
		MBSceneManager.Instance().ChangeSceneWithoutWaiting(MBMainFrame.s_StartingScene);
	}

	public void RestartKakaoLogin() {

		if( !Kakao3.IS_SNS_CONNECT ) {
			MBGlobal.Instance().m_MainFrame.PushWaiting();
			Kakao3.SwitchAccountKakao( () => {
				
				Restart();
				
				MBMainFrame.s_bRestartKakaoLogin = true;
				Kakao3.s_bOnceRegisterOnlinePushListerner = false;
				
				MBGlobal.Instance().m_MainFrame.PopWaiting();
			});
		}
	}

	#region 화면 터치 번역

	// 터치 허용
	public void EnableTouch( bool blnSrc )
	{
		if( disabledGlobalTouch ) blnSrc = false;

		m_cameraBg.GetComponent<UICamera>().useTouch = blnSrc;
		m_cameraBg.GetComponent<UICamera>().useMouse = blnSrc;
	}
	
	public void EnableTouchUnderPopup( bool value )
	{
		if (m_objEmptyPopup != null) {
			m_objEmptyPopup.SetActive (!value);

			// 인게임은 배회에 배경존재하므로 이 검은 레이어 제거해준다.
			if( MBSceneManager.Instance() != null ){
				if (MBSceneManager.Instance ().GetCurrentScene () == MB_SCENE._013_GAME) {
					m_objEmptyPopup.SetActive (false);
				}
			}
		}
	}
	
	public bool IsEnableTouchUnderPopup()
	{
		return !m_objEmptyPopup.activeInHierarchy;
	}

	public bool IsEnableTouch()
	{
		return m_cameraBg.GetComponent<UICamera>().useTouch && m_cameraBg.GetComponent<UICamera>().useMouse;
	}

	#endregion


	#region 로딩 아이콘 (매칭 시간 실제시간 대기)

	public void ShowPopupLoading() {

		if (m_popupLoading == null) {
			return;
		}

		m_popupLoading.gameObject.SetActive (true);

		m_popupLoading.PopupStart ();

	}

	public void HidePopupLoading() {

		if (m_popupLoading == null) {
			return;
		}

		m_popupLoading.CloseStart ();
	}

	public void ShowPopupLoadingTip() {
		
		if (m_loadingTip != null) {
			m_loadingTip.gameObject.SetActive(true);
		}
	}

	public void MatchingPopup()
	{
		this.SetBgAlpha (1.0f);
		
		if (m_loadingTip != null) {
			m_loadingTip.gameObject.SetActive(true);
		}
		
		if (m_objJoinCancel != null) {
			m_objJoinCancel.gameObject.SetActive(true);
		}
	}
	
	public void CancelBtnOff()
	{
		if (m_objJoinCancel != null) {
			m_objJoinCancel.gameObject.SetActive(false);
		}
	}
	
	public void CancelMatching()
	{
		this.SetBgAlpha (0.0f);
		
		if (m_loadingTip != null) {
			m_loadingTip.gameObject.SetActive(false);
		}
		
		if (m_objJoinCancel != null) {
			m_objJoinCancel.gameObject.SetActive(false);
		}
	}
	
	public void HidePopupLoadingTip()
	{
		if (m_loadingTip != null) {
			m_loadingTip.gameObject.SetActive(false);
		}
	}
	
	public void ShowMainLoadingIcon( bool bShow = true )
	{
		m_objWaiting.gameObject.SetActive(bShow);

		if( bShow ) {
			EnableTouch(false);
			fWatingDurationTime = 0.01f;
		}
		else {
			EnableTouch(true);
			fWatingDurationTime = 0.0f;
		}
	}

	#endregion 로딩 아이콘
	

	#region 업데이트 함수

	// Update is called once per frame
	public bool m_bTimeScaleUp = true;

	public bool IsTimeScaleUp
	{
		get{ return m_bTimeScaleUp; }
		set{ m_bTimeScaleUp = value; }
	}

	public UnityEngine.NetworkReachability internetState = UnityEngine.NetworkReachability.NotReachable;   // 대기상태로 놔둔다
	
	private float fWatingDurationTime = 0.0f;
	private float fWatingViewTime = 10.0f;
	private float fEnableTouchTime;
	void Update()
	{
		if( internetState != Application.internetReachability ) {
			internetState = Application.internetReachability;
			Debug.Log("Internet : " + internetState.ToString());
		}

		#region 인터넷 상태 변경 시, 체크처리 삽입.
		if( internetState == NetworkReachability.NotReachable
		   && !MBEventQueueIngameInvite.bDisableTouchInviting
		   && !MBEventQueueIngameInvite.IsOpenInvitePopup() ) 
		{
			// 네트워크 상황이 좋지 않을때.
			// 게임 진행 화면에서.
			MBEventQueueIngameInvite.EnableTouchInInviting(true);
		}
		#endregion

		if(fWatingDurationTime > 0)
		{
			fWatingDurationTime += Time.deltaTime;

			if(fWatingDurationTime > MBConst.HTTP_PACKEY_DELAY)
			{
				fWatingDurationTime = 0.0f;
				ShowMainLoadingIcon(false);
			}
		}
		if (!MBGlobal.Instance().m_bCheat) {
			if (IsTimeScaleUp) {
				fSpeedCheck += Time.deltaTime;
				if (fSpeedCheck >= 1.0f) {
					float a = fSpeedCheck - 1.0f;
					f_TimeScale = 1000f + (a * 7000f);
					fSpeedCheck = 0;
				}
				if (f_TimeScale != f_PrevTimeScale) {
					f_PrevTimeScale = f_TimeScale;
					Time.timeScale = f_TimeScale * 0.001f;
				}
			} else {
				f_PrevTimeScale = 1000f;
				f_TimeScale = 1000f;
				Time.timeScale = f_TimeScale * 0.001f;
			}
		}
		else if( f_TimeScale != f_PrevTimeScale ) {
			f_PrevTimeScale = f_TimeScale;
			Time.timeScale = f_TimeScale*0.001f;
		}
		
		if( !MBSceneManager.Instance().m_blnSceneChangeCompleted )
		{
			return;
		}
		//////////////////////////////////////////////////////////////
		
		if(Input.GetKeyDown(KeyCode.Escape) && enableBackKey)
		{
			OnClickedBackKey();
		}

		if( m_bIPhoneX && m_nOrientation != (int)Screen.orientation )
		{
			m_nOrientation = (int)Screen.orientation;
			SetNotch();
		}
		
		if(Input.GetKeyDown(KeyCode.Home))
		{
			MBLogFileManager.Instance().SaveList(false);
		}

		if( MBBuildSetting.DEV_SETTING )
		{
			if( Input.touchCount == 3 )
			{
				if( MBBuildSetting.IS_DEBUG_LOG_MODE_SAVE )
				{
					MBLogFileManager.Instance().SaveList(false);
				}
			}
			else
			{
				f_TouchingFPSTime = 0.0f;
			}

			if( Input.touchCount == 4 )
			{
				f_TouchingLogTime += Time.deltaTime;
				if( f_TouchingLogTime >= 1.0f )
				{
					f_TouchingLogTime = 0;
				}
			}
			else
			{
				f_TouchingLogTime = 0.0f;
			}

			if( MBSceneManager.Instance() != null ) {
				if( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME ) {
					if( Input.touchCount != 5 )
					{
						f_TouchingExitTime = 0.0f;
					}
				}
			}
		}

		if (MBBuildSetting.DEV_SETTING)
		{
			if (m_objFps != null)
			{
				if( MBBuildSetting.s_isShowFPS )
				{
					m_nFPS++;
					float curTime = Time.time;

					if(m_fpsTimeBuffer + 1.0F < curTime)
					{
						m_fpsTimeBuffer = curTime ;

						m_objFps.text = string.Format( "GPU : {0}\n" +
				                              "FPS : {1}\n" +
						                      "TS : {2}\n" +
						                      "AM : {3}MBytes\n" +
						                      "RM : {4}MBytes\n" +
						                      "URM : {5}MBytes\n" + 
						                      "{6}x{7} ",
				                              SystemInfo.graphicsDeviceName, m_nFPS, f_PrevTimeScale,
						                      UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong()/1000000,
						                      UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong()/1000000,
						                      UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemoryLong()/1000000,
						                      nResolution_x, nResolution_y );
						
						if(m_nFPS < 10)
							MBWidgetUtil.SetColor(m_objFps.gameObject, Color.red);
						else if (m_nFPS < 30 )
							MBWidgetUtil.SetColor(m_objFps.gameObject, Color.yellow);
						else
							MBWidgetUtil.SetColor(m_objFps.gameObject, Color.green);
						
						m_nFPS = 0;
					}
				}
				else
				{
					m_objFps.text= string.Empty;
				}
			}	
		}

		#region 디버깅용 콘솔
		if(MBBuildSetting.IS_DEBUG_MODE)
		{
			m_Console.Update();
		}

		#endregion

		MBNetworkTCP.Update();
		MBNetworkTcpManager.Instance().Update();
		MBEventQueue.UpdateEventQueue();
	}
	
	void LateUpdate()
	{
		MBSceneManager.Instance().LateUpdate();
		
		MBGlobal g = MBGlobal.Instance();

		// objectManager에 담겨있는 작업을 수행함.
		g.ExcuteQueueImpements();

		if(MBSceneManager.Instance() != null)
		{
			if(MBGlobal.Instance().m_MainFrame == null)
				return;
			
			if(MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._013_GAME) {
				fEnableTouchTime += Time.deltaTime;
				if( fEnableTouchTime >= 5.0f ) {
					fEnableTouchTime = 0.0f;
					// 강제로 뭔가 처리가 안됐을 경우.. true
					if( MBUIStateManager.Instance.m_sSceneState.Count == 0 )
						MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
				}
			}
			else if(IsBackTouchDisable())
				SetBackTouch(false);
		}
	}
	#endregion
	
	#endregion

	#region 화면 처리
	public void OnClickedBackKey()
	{
		if(IsEnableTouch() == false)
			return;

		// 팝업처리 중이라면 빠져나감.
		bool bEnableReturn = false;
		for( int i = MBUIStateManager.Instance.m_sSceneState.Count - 1; i >= 0; --i ) {
			MBUIState uiState = MBUIStateManager.Instance.m_sSceneState.ElementAt( i );
			if( uiState != null ) {
				if( uiState.gameObject.layer == 30 ) {
					bEnableReturn = true;
					break;
				}
			}
		}
		if( bEnableReturn ) return;
	
		MB_SCENE nScene = MBSceneManager.Instance().GetCurrentScene();

		Scene002Title _sceneTitle = null;
		Scene010MainMenu _sceneMainMenu = null;
		Scene012WaitRoom _sceneWaitRoom = null;
		MBUIState msPopupClass;
		MBShopPopup _ShopPopup = null;
		MBOpenPackPopup _OpenPackPopup = null;
		
		if( MBEventQueueIngameInvite.invitePopup != null 
		   && MBEventQueueIngameInvite.invitePopup.gameObject.activeInHierarchy ) {
			MBEventQueueIngameInvite.invitePopup.OnBtn1();
			return;
		}

		// 프로필 팝업
		if( MBTopInfomation.Instance.m_userInfo != null && MBTopInfomation.Instance.m_userInfo.gameObject.activeInHierarchy )
		{
			MBTopInfomation.Instance.m_userInfo.CloseStart();
			return;
		}

		// 선물
		FMShopPresent _curPresentPop = MBUIStateManager.Instance.GetLoadedPopup( FMShopPresent.StateName ) as FMShopPresent;
		if( null != _curPresentPop && _curPresentPop.gameObject.activeInHierarchy )
		{
			_curPresentPop.OnClickedBackKey();
			return;
		}

		// 샵팝업
		_ShopPopup = MBUIStateManager.Instance.GetLoadedPopup( MBShopPopup.StateName ) as MBShopPopup;
		if( null != _ShopPopup && _ShopPopup.gameObject.activeInHierarchy ) {
			// 보상중 화면 나가기 제한.
			if( nScene == MB_SCENE._300_NATION_SKILL_MANAGE ) {
				if( MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.SkillScene || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.SkillSceneNoneFree )
					return;
			}
			// invite tutorial 제한
			if( FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop ) {
				_ShopPopup.OnClickedBackKey();
				return;
			}
		}

		// Store
		if( Scene400Store1.m_systemPopup != null && Scene400Store1.m_systemPopup.gameObject.activeInHierarchy )
		{
			Scene400Store1.m_systemPopup.CloseStart();
			return;
		}

		switch(nScene)
		{
		case MB_SCENE._012_WAIT_ROOM:
		{
			_sceneWaitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			if( null != _sceneWaitRoom && _sceneWaitRoom.isOpenUserInfoPopup() )
			{
				_sceneWaitRoom.CloseUserInfoPopup();
				return;
			}
			
			// 상점 팝업이 있을 경우 닫는다.
			_ShopPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
			
			if(null != _ShopPopup && _ShopPopup.gameObject.activeInHierarchy)
			{
				_ShopPopup.OnClickedBackKey();
				return;
			}
			
			// 채널복원 팝업이 있을 경우
			msPopupClass = MBUIStateManager.Instance.GetLoadedPopup(Popup_ChannelRestore.StateName);
			if(null != msPopupClass && msPopupClass.gameObject.activeInHierarchy)
			{
				msPopupClass.OnClickedBackKey();
				return;
			}
			
			// 안전하게 옮기기 팝업이 있을 경우
			msPopupClass = MBUIStateManager.Instance.GetLoadedPopup(Popup_ChannelSafeMoney.StateName);
			if(null != msPopupClass && msPopupClass.gameObject.activeInHierarchy)
			{
				if( m_curPopUp != null && m_curPopUp.isActiveAndEnabled )
				{
					m_curPopUp.CloseStart();
					return;
				}
				msPopupClass.OnClickedBackKey();
				return;
			}
			break;
		}
		
		case MB_SCENE._002_TITLE:
		{
			_sceneTitle = MBSceneManager.Instance().GetSceneState(MB_SCENE._002_TITLE) as Scene002Title;
			
			if( null != _sceneTitle )
			{
				bool mustShowPopup = false;
				if( !_sceneTitle.IsOpenNickNamePopup() ) {
					mustShowPopup = true;
				}

				_sceneTitle.OnClickedBackKey();
				
				if( mustShowPopup ) {
					if( popupExit == null && MBUIStateManager.Instance.m_sSceneState.Count == 0 )
					{
						popupExit = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo( MBText.popup_Exit_Title, MBText.popup_Exit, false );
						popupExit.transform.GetComponent<UIPanel>().depth		= 5000;
						popupExit.transform.GetComponent<UIPanel> ().sortingOrder = 12;
						popupExit.m_onBtn0 = () => {
							Application.Quit();
						};
						return;
					}
					else if( popupExit != null && popupExit.gameObject.activeInHierarchy ) {
						popupExit.CloseStart();
						return;
					}
				}
			}
			break;
		}	
		
		case MB_SCENE._100_CHARACTER_MANAGE:
		{
			_sceneMainMenu = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
			if( null != _sceneMainMenu 
			   && null != _sceneMainMenu.m_viewRank
			   && null != _sceneMainMenu.m_viewRank.m_userInfo
			   && _sceneMainMenu.m_viewRank.m_userInfo.gameObject.activeInHierarchy )
			{
				_sceneMainMenu.m_viewRank.m_userInfo.CloseStart();
				return;
			}
		}
		break;
		// 캐릭터 강화에서 뒤로하기시에 진행되도록 한다.
		case MB_SCENE._021_CARD_DECK:
		case MB_SCENE._200_DICE_MANAGE:
		{
			_sceneMainMenu = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
			if( null != _sceneMainMenu 
			   && null != _sceneMainMenu.m_viewRank
			   && null != _sceneMainMenu.m_viewRank.m_userInfo
			   && _sceneMainMenu.m_viewRank.m_userInfo.gameObject.activeInHierarchy )
			{
				_sceneMainMenu.m_viewRank.m_userInfo.CloseStart();
				return;
			}
		}
		break;
		case MB_SCENE._010_MAIN_MENU:
		{
			// 보드 팝업
			MBUIState commonbasicPopup = MBUIStateManager.Instance.GetLoadedPopup( MBBasicBtnPopupWithIcon.StateName );
			if (commonbasicPopup != null && commonbasicPopup.gameObject.activeInHierarchy) {
				commonbasicPopup.OnClickedBackKey();
				return;
			}
			// 채널복원 팝업
			msPopupClass = MBUIStateManager.Instance.GetLoadedPopup(Popup_ChannelRestore.StateName);
			if(null != msPopupClass && msPopupClass.gameObject.activeInHierarchy)
			{
				msPopupClass.OnClickedBackKey();
				return;
			}
			// 매일 모션 펩업
			MBBasicBtn2Popup popupMotionCoupon = MBUIStateManager.Instance.GetLoadedPopup (MBBasicBtn2Popup.StateName_01) as MBBasicBtn2Popup;
			if (popupMotionCoupon != null) {
				popupMotionCoupon.CloseStart ();
				return;
			}
			// 카드 레벨 업 팝업
			MBBasicBtn1Popup popupSkillUp = MBUIStateManager.Instance.GetLoadedPopup (MBBasicBtn1Popup.StateName_03) as MBBasicBtn1Popup;
			if (popupSkillUp != null) {
				popupSkillUp.CloseStart ();
				return;
			}
			// MBBasicBtnPopup 팝업 ( GamePlayManager에 있음 - 메인에서도 사용 )
			MBBasicBtn1Popup popupMain = MBUIStateManager.Instance.GetLoadedPopup (MBBasicBtn1Popup.StateName_04) as MBBasicBtn1Popup;
			if (popupMain != null) {
				popupMain.CloseStart ();
				return;
			}

			// 메시지 팝업 있을시 관련 처리
			bool isOpenMessagePopup = false;
			_sceneMainMenu = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
			if( null != _sceneMainMenu ) {
				// 메시지 팝업이 혹시 떠있는지.
				if( null != _sceneMainMenu.m_viewRank
					&& null != _sceneMainMenu.m_viewRank.m_userInfo
					&& _sceneMainMenu.m_viewRank.m_userInfo.gameObject.activeInHierarchy ) {
					if( MBUIStateManager.Instance.m_sSceneState.Peek() is MessageSendPopup ) {
						MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
						isOpenMessagePopup = true;
					}
					else if( MBUIStateManager.Instance.m_sSceneState.Peek() is MessageViewPopup ) {
						MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
						isOpenMessagePopup = true;
					}
					else if( MBUIStateManager.Instance.m_sSceneState.Peek() is MBBasicBtn1Popup ) {
						MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
						isOpenMessagePopup = true;
					}
					else {
						_sceneMainMenu.m_viewRank.m_userInfo.CloseStart();
						isOpenMessagePopup = true;
					}
				}
				else if( null != Popup_BuildingStore.Instance && Popup_BuildingStore.Instance.IsOpen ) {

					Popup_BuildingStore.Instance.SetVisibleBuildingShop( false );
					isOpenMessagePopup = true;
				}
				// 패키지 팝업이 혹시 떠있는지.
				else if( MBUIStateManager.Instance.IsLoadedPopup( MBOpenPackPopup.StateName ) || MBUIStateManager.Instance.IsLoadedPopup( MBOpenPackCharacterPopup.StateName ) ) {
					MBUIState _openPack = MBUIStateManager.Instance.GetLoadedPopup( MBOpenPackPopup.StateName );
					if( null != _openPack ) {
						_openPack.OnClickedBackKey();
						isOpenMessagePopup = true;
					}
					// 초보자 퀘스트(첫데일리보상 팩 구매)중일 경우는 
					MBUIState _openPackCharacter = MBUIStateManager.Instance.GetLoadedPopup( MBOpenPackCharacterPopup.StateName );
					if( _openPackCharacter != null ) {
						if( FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop ) {
							_openPackCharacter.OnClickedBackKey();
							isOpenMessagePopup = true;
						}
					}
				}

					// 현재 팝업 닫기
				else if( null != m_curPopUp && m_curPopUp.isActiveAndEnabled ) {
					if( MBUIStateManager.Instance.m_sSceneState.Peek() is MessageSendPopup ) {
						MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
						isOpenMessagePopup = true;
					}
					else if( MBUIStateManager.Instance.m_sSceneState.Peek() is MessageViewPopup ) {
						MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
						isOpenMessagePopup = true;
					}
					else if( MBUIStateManager.Instance.m_sSceneState.Peek() is MBBasicBtn1Popup ) {
						if( MBUIStateManager.Instance.m_sSceneState.Peek() is FMShopSkillResultPopup ) {
							MBUIState ms = MBUIStateManager.Instance.m_sSceneState.Peek();
							FMShopSkillResultPopup _popupResult = ms as FMShopSkillResultPopup;
							if( null != _popupResult ) {
								FMShopSkillResultPopup.PopupState state = _popupResult.GetState();
								if( state == FMShopSkillResultPopup.PopupState.Start )
									return;
								_popupResult.OnClickedClose();
							}
							return;
						}
						MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
						isOpenMessagePopup = true;
					}
					else {
						m_curPopUp.CloseStart();
						isOpenMessagePopup = true;
					}
				}

					// 종료 팝업 혹시 떠있는지.
				else if( popupExit == null && MBUIStateManager.Instance.m_sSceneState.Count == 0 )
				{
					popupExit = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo( MBText.popup_Exit_Title, MBText.popup_Exit, false );
					popupExit.transform.GetComponent<UIPanel>().depth		= 5000;
					popupExit.transform.GetComponent<UIPanel> ().sortingOrder = 12;
					popupExit.m_onBtn0 = () => {
						Application.Quit();
					};
					return;
				}
			}
			
			if( isOpenMessagePopup ) return;
		}
		break;
		}
		////////////////////////////////////////////////////////////////////

		if (MBUIStateManager.Instance.m_sSceneState.Count > 0) 
		{
			if( Scene400Store1.m_shopPop != null && FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Shop
			   ) {
				if( MBUIStateManager.Instance.m_sSceneState.Count > 1 )
					MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
				else {
					if( popupExit == null ) {
						popupExit = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo( MBText.popup_Exit_Title, MBText.popup_Exit, true );
						popupExit.transform.GetComponent<UIPanel>().depth		= 5000;
						popupExit.transform.GetComponent<UIPanel> ().sortingOrder = 12;
						popupExit.m_onBtn0 = () => {
							Application.Quit();
						};
					}
				}
				return;
			}

			// 타이틀은 Activity에서 처리해줘야대서 걍 뚤어놓는다
				if( nScene != MB_SCENE._002_TITLE ) {
				if( nScene == MB_SCENE._013_GAME ) {
					if( MBUIStateManager.Instance.m_sSceneState.Count == 1 ) {
						_OpenPackPopup = MBUIStateManager.Instance.GetLoadedPopup( MBOpenPackPopup.StateName ) as MBOpenPackPopup;
						if( _OpenPackPopup != null && _OpenPackPopup.IsOpenSubPopup() ) {
							_OpenPackPopup.CloseSubPopup();
						}
						else {
							MBSceneManager.Instance().GetCurrentSceneState().OnClickedBackKey();
						}
					}
					else if( MBUIStateManager.Instance.m_sSceneState.Count >= 2 ) {
						
						bool isFindPopup = false;
						
						// 채널 나가기/계속하기
						MBBasicBtn2Popup popup = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn2Popup.StateName_02) as MBBasicBtn2Popup;
						if( popup != null ) {
							popup.CloseStart();
							isFindPopup = true;
							return;
						}
						// 게임 중에는 BasicBtn2Popup도 예외
						Popup_RankingUp _popRankUp = MBUIStateManager.Instance.GetLoadedPopup(Popup_RankingUp.StateName) as Popup_RankingUp;
						if( _popRankUp != null ) {
							MBBasicBtn2Popup popupRankAlert = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn2Popup.StateName) as MBBasicBtn2Popup;
							// 계급 동일하나 경험치가 특정 수치 이하일때의 팝업 체크.
							if( popupRankAlert != null ) {
								popupRankAlert.CloseStart();
								isFindPopup = true;
							}
							else {
								_popRankUp.CloseStart();
								isFindPopup = true;
							}
						}
						
						// 결과 팝업 중일때 기본 컨펌 팝업
						MBBasicBtn2Popup popup1 = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn2Popup.StateName_01) as MBBasicBtn2Popup;
						if( popup1 != null ) {
							popup1.CloseStart();
							isFindPopup = true;
						}
						
						MBBasicBtn1Popup popup1nSkillUp = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_03) as MBBasicBtn1Popup;
						if( null != popup1nSkillUp ) {
							popup1nSkillUp.CloseStart();
							isFindPopup = true;
						}
						
						MBBasicBtn1Popup popup2nMain = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_04) as MBBasicBtn1Popup;
						if( null != popup2nMain ) {
							popup2nMain.CloseStart();
							isFindPopup = true;
						}
						
						// 레벨업 팝업 체크
						MBUIState popup3 = MBUIStateManager.Instance.IsLoadPopup(FM_COMMON_POPUPTYPE.IngameResultLevelUp);
						if( popup3 != null && popup3.gameObject.activeSelf )
						{
							popup3.OnClickedBackKey();
							isFindPopup = true;
						}
						// 상점 팝업
						_ShopPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
						if(null != _ShopPopup)
						{
							_ShopPopup.OnClickedBackKey();
							isFindPopup = true;
						}

						// 프로필 팝업
						if( MBTopInfomation.Instance.m_userInfo != null && MBTopInfomation.Instance.m_userInfo.gameObject.activeInHierarchy )
						{
							MBTopInfomation.Instance.m_userInfo.CloseStart();
							isFindPopup = true;
						}
							

						_OpenPackPopup = MBUIStateManager.Instance.GetLoadedPopup( MBOpenPackPopup.StateName ) as MBOpenPackPopup;
						if( _OpenPackPopup != null && _OpenPackPopup.IsOpenSubPopup() ) {
							_OpenPackPopup.CloseSubPopup();
							isFindPopup = true;
						}
						if( !isFindPopup ) {
							MBSceneManager.Instance().GetCurrentSceneState().OnClickedBackKey();
						}
					}
				}
				else
					MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
			}
		}
		else {
			switch (nScene)
			{
			case MB_SCENE._100_CHARACTER_MANAGE:
				if( null != Scene100CharacterManageNew.m_scene100Char ) Scene100CharacterManageNew.m_scene100Char = null;
				if( MBSceneManager.Instance().m_ePrevScene == MB_SCENE._021_CARD_DECK ) {
					if(      MBSceneManager.Instance().m_lScene.Count <= 1)
						MBSceneManager.Instance().ChangeScene( MB_SCENE._021_CARD_DECK, null);
					else
						MBSceneManager.Instance().TopChangeScene( MB_SCENE._021_CARD_DECK, null);
				}
				else {
					MBSceneManager.Instance().GetCurrentSceneState().OnClickedBackKey();
				}
					break;
			case MB_SCENE._012_WAIT_ROOM:
				if( FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready ) {
					if( popupExit == null ) {
						popupExit = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo( MBText.popup_Exit_Title, MBText.popup_Exit, false );
						popupExit.transform.GetComponent<UIPanel>().depth		= 5000;
						popupExit.transform.GetComponent<UIPanel> ().sortingOrder = 12;
						popupExit.m_onBtn0 = () => {
							Application.Quit();
						};
					}
				} else {
					_sceneWaitRoom = MBUtil.GetScene012WaitRoom ();
					if( !_sceneWaitRoom.IsOpenSelectChannel() )
						_sceneWaitRoom.ExitSceneCheck();
					else
						_sceneWaitRoom.m_objChannel.OnClickedBackKey();
				}

				break;
			case MB_SCENE._030_COMPETITION:
				Scene030Competition _scene030 = MBUtil.GetScene030Competition();
				if( null != _scene030 ) _scene030.OnClickedBackKey();
				break;
			case MB_SCENE._200_DICE_MANAGE:
			case MB_SCENE._021_CARD_DECK:
			case MB_SCENE._300_NATION_SKILL_MANAGE:
				// 메인 메뉴 씬이 점유되어있는지 확인한다.
				string strSceneMenuName = MBSceneManager.Instance().GetSceneName( MB_SCENE._010_MAIN_MENU );
				if (!SceneManager.GetSceneByName( strSceneMenuName ).isLoaded) // 에디터에서 새로 게임을 실행한 경우
				{
					
					MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
				}
				else
				{
					MBSceneManager.Instance().GetCurrentSceneState().OnClickedBackKey();
				}
					break;
			default:
				if( nScene != MB_SCENE._002_TITLE )
					MBSceneManager.Instance().GetCurrentSceneState().OnClickedBackKey();
				break;
			}
		}
	}
	#endregion
	
	#region 배경 애니메이션
	
	public void BgAniPlay()
	{			
	}
	
	public void BgAniPause()
	{			
	}

	public void AddScreenLog( MBLog objLog )
	{
	}

	#endregion

	#region  배경 알파값 조절
	public void SetBgAlpha(float fAlpha)
	{
		if(fAlpha > 0f)
			m_objBg.gameObject.SetActive(true);
		
		MBWidgetUtil.SetAlpha(m_objBg.gameObject, fAlpha);
	}
	#endregion
	#region 배경 페이드 인
	
	public void StartFadeIn( System.Action onFinish = null)
	{
		EnableTouchUnderPopup( false );
		
		if( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU )
		{
			Scene010MainMenu sceneUI = MBUtil.GetScene010MainMenu();
			sceneUI.SetBgCamera( false, false );
		}
		if( MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._LOADING_SCENE )
		{
			m_objBg.gameObject.SetActive( true );
			m_objBg.tweenFactor = 1.0f;
			EventDelegate.Callback callback = delegate(){
				
				HidePopupLoadingTip();
				FadeInFinishEvent(onFinish);
				
				EnableTouchUnderPopup( true );

			};
			m_objBg.SetOnFinished(callback);
			
			m_objBg.PlayReverse();
		}
	}

	public void SceneIn()
	{
		FadeInFinishEvent(null);
	}
	
	#endregion 배경 페이드 인
	
	#region 배경 페이드 아웃

	public void StartFadeOut( System.Action onFinish = null , bool applyLoadingTip = false )
	{
		EnableTouchUnderPopup( false );
		m_objBg.gameObject.SetActive( true );
		EnableTouch(false);

		if (applyLoadingTip) 
		{
			if(MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._LOADING_SCENE)
			{
				ShowPopupLoadingTip();
			}
		}
		else
		{
			HidePopupLoadingTip();
		}

		EventDelegate.Callback callback = delegate(){

			FadeOutFinishEvent(onFinish);
			
			EnableTouchUnderPopup( true );

		};
		m_objBg.SetOnFinished(callback);
		
		if(s_bFadeOutSkip)
		{
			s_bFadeOutSkip = false;
			m_objBg.tweenFactor = 1.0f;
			m_objBg.PlayForward();
		}
		else 
		{
			m_objBg.tweenFactor = 0.0f;
			m_objBg.PlayForward();
		}
	}
	#endregion 배경 페이드 아웃

	#region 화면 씬 전환시 실행되는 함수
	public void SceneOut()
	{
		FadeOutFinishEvent(null);
	}
	#endregion

	#region 화면 전환후 추가 처리
	/// <summary>
	/// 배경 페이드 인
	/// </summary>
	public void FadeInFinishEvent(System.Action onFinish = null)
	{
		if(m_objBg.from == 0) 	// From Black To Normal
			SetBgAlpha(0);

		if (skipedOnceTouchForFadeIn){
			skipedOnceTouchForFadeIn = false;
		}
		else{
			EnableTouch(true);
		}
		
		if(onFinish != null)
			onFinish();
	}
	
	/// <summary>
	/// 배경 페이드 아웃
	/// </summary>
	public void FadeOutFinishEvent(System.Action onFinish = null)
	{
		SetBgAlpha(1.0f);

		if(onFinish != null)
			onFinish();
	}
	#endregion
	#region 화면 메시지
	public void SetScreenMessage(string strMessage)
	{
		if(strMessage == null)
		{
			MBNGUIUtil.SetLabelText(m_objScreenText, null);
			
			if(m_objScreenText.activeSelf == true)
				m_objScreenText.SetActive(false);
		}
		
		else
		{
			if(m_objScreenText.activeSelf == false)
				m_objScreenText.SetActive(true);
			
			MBNGUIUtil.SetLabelText(m_objScreenText, strMessage);
		}
	}
	#endregion

	#region 네트워크 종료 팝업 처리

	public void UpdateAlpha(float fAlpha)
	{
		m_imgBg.alpha = fAlpha;
	}

	IEnumerator DelayCorutin(GameObject obj, float fDelayTime)
	{
		yield return new WaitForSeconds(fDelayTime);
		obj.SetActive(false);
	}

	public void DisConnectLoadingPopup(bool bShow, FMINGAME_PACKET_ERROR eErrorType = FMINGAME_PACKET_ERROR.NULL, ChangeEffect _changeEff = ChangeEffect.None, bool bBlackBg = false)
	{
		float fDealyTime = 0.150f;
		Debug.Log("### DisConnectLoadingPopup - bShow: " + bShow);

		m_labelTip1.text = "tip.";
		TweenRotation _rot = m_imgIcon.GetComponent<TweenRotation>();
		if( _rot != null ) _rot.enabled = false;
		
		switch(eErrorType)
		{
			case FMINGAME_PACKET_ERROR.NETWORKDELAY :
				m_labelErrorText.text = MBText.tcp_error_delay;

				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_01";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				m_objTipParent.gameObject.SetActive(true);
				m_labelTip2.text = MBText.wifi_connect_Instability;
				
			break;
			
			case FMINGAME_PACKET_ERROR.GAME_END :
				m_labelErrorText.text = MBText.game_over_loby_move;

				// 게임이 종료되어 로비로 이동합니다.
				m_imgIcon.spriteName = "icon_network_02";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				m_objTipParent.gameObject.SetActive(false);
			
			break;
			
			case FMINGAME_PACKET_ERROR.LADDERGAME_ING :
				m_labelErrorText.text = MBText.minigame_already_proceed; // 이미 게임이 진행중일경우
				
				// 006. 사다리 1초마다 Rotate
				m_imgIcon.spriteName = "icon_network_03";
				if( _rot != null ) _rot.enabled = true;
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				// Tip
				m_objTipParent.SetActive(true);
				m_labelTip2.text = MBText.minigame_wait_completed;
			break;
			
			case FMINGAME_PACKET_ERROR.JOINROOM :
				// 화면에 처리메시지 보이지 않도록.. 강제로 처리..
				m_labelErrorText.text = string.Empty;
				m_imgIcon.gameObject.SetActive(false);
				m_imgSubBg.gameObject.SetActive(false);
				m_objTipParent.gameObject.SetActive(false);
			break;

			case FMINGAME_PACKET_ERROR.EXITROOM :
			case FMINGAME_PACKET_ERROR.OUTCHANNEL :
				// 화면에 처리메시지 보이지 않도록.. 강제로 처리..
				m_labelErrorText.text = string.Empty;
				m_imgIcon.gameObject.SetActive( false );
				m_imgSubBg.gameObject.SetActive( false );
				m_objTipParent.gameObject.SetActive( false );
			break;
			
			case FMINGAME_PACKET_ERROR.PINGDELAY :
				m_labelErrorText.text = MBText.tcp_error_Instability;
				
				// 지연시간 화면 보이도록
				m_objTipParent.SetActive(true);
				m_labelTip2.text = MBText.wifi_connect_Instability;

				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_01";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				
			break;
			
			case FMINGAME_PACKET_ERROR.DISCONNECT :
				m_labelErrorText.text = MBText.tcp_error_Instability;

				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_01";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				
				m_objTipParent.SetActive(false);
			
			break;

			case FMINGAME_PACKET_ERROR.DISCONNECT_CONNECT :
				m_labelErrorText.text = MBText.tcp_error_Instability;
				
				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_01";
				m_imgIcon.gameObject.SetActive( true );
				m_imgSubBg.gameObject.SetActive( true );
				
				m_objTipParent.SetActive( false );
			break;
			
			case FMINGAME_PACKET_ERROR.DISCONNECT_SEND :
				m_labelErrorText.text = MBText.tcp_error_Instability;
				
				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_01";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				
				m_objTipParent.SetActive(false);
			break;
			
			case FMINGAME_PACKET_ERROR.DISCONNECT_RECEIVE :
				m_labelErrorText.text = MBText.tcp_error_Instability;
				
				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_01";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				
				m_objTipParent.SetActive(false);
			break;
			
			case FMINGAME_PACKET_ERROR.RECONNECT :
				m_labelErrorText.text = MBText.tcp_error_try;
				
				// 재접속 가능하도록 한다...
				m_imgIcon.spriteName = "icon_network_02";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				
				m_objTipParent.SetActive(false);
			break;
			
			case FMINGAME_PACKET_ERROR.RECONNECT_3 :
				m_labelErrorText.text = MBText.tcp_error_try;
				
				// 재접속 가능하도록 한다...
				m_imgIcon.spriteName = "icon_network_02";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				
				m_objTipParent.SetActive(true);
				m_labelTip2.text = MBText.wifi_connect_Instability;
			break;
			
			case FMINGAME_PACKET_ERROR.GAME_DATA_RESET:
				m_labelErrorText.text = MBText.popup_server_sync_text;
				
				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_02";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				// 메시지 출력
				m_objTipParent.SetActive(true);	//2014. 1. 9. 임시
				m_labelTip2.text = MBText.popup_server_sync_reconnect_text;
				
			break;
			
			case FMINGAME_PACKET_ERROR.SERVERERROR :
				m_labelErrorText.text = MBText.tcp_error_Instability;
				
				// 지연시간 화면 보이도록
				m_imgIcon.spriteName = "icon_network_01";
				m_imgIcon.gameObject.SetActive(true);
				m_imgSubBg.gameObject.SetActive(true);
				
				m_objTipParent.SetActive(true);
				m_labelTip2.text = MBText.tcp_error_try_again;
			break;

		}
		
		if(bShow == true)
		{
			if(!bBlackBg){
				if(_changeEff == ChangeEffect.None){
					m_imgBg.alpha = 81f/255f;
				} else {
					float fFrom = 0f, fTo  = 0f;
					switch(_changeEff){
					case ChangeEffect.Fade_Out:
						fFrom = 0.0f; fTo = 1f;
						break;
					case ChangeEffect.Fade_In:
						fFrom = 1f; fTo = 0.0f;
						break;
					}
					iTween.ValueTo(gameObject,iTween.Hash("from",fFrom,"to",fTo,"easetype", iTween.EaseType.linear,"onupdate","UpdateAlpha","time",fDealyTime));
				}
				
				if(_changeEff == ChangeEffect.Fade_In){
					DelayCorotin = StartCoroutine(DelayCorutin(m_objPopUpNetworkError, fDealyTime));
				}
				else {
					m_objPopUpNetworkError.SetActive(true);
				}
			}
			else{
				m_imgBg.alpha = 1.0f;
			}
		}

		else
		{
			if(DelayCorotin != null) 		StopCoroutine(DelayCorotin);
			m_objPopUpNetworkError.SetActive(false);
		}
		
		// 상태 기록
		if(bShow == true)
		{
			m_curPopupState = eErrorType;
		}
		
		else
		{
			m_curPopupState = FMINGAME_PACKET_ERROR.NULL;
		}
		
	}

	public void PushWaiting()
	{
		if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE.NULL)
			return;

		if (m_nWaitPopupCnt++ <= 0)
		{
			StartCoroutine("co_ActiveWaitingUI");
			EnableTouch(false);
		}
	}
	private IEnumerator co_ActiveWaitingUI()
	{
		m_bWaitUIActive = true;
		yield return new WaitForSeconds( 1.0f );
		if(!m_bWaitUIActive) yield break;
		ShowMainLoadingIcon( true );
	}

	public void PopWaiting()
	{
		--m_nWaitPopupCnt;

		if (m_nWaitPopupCnt <= 0)
		{
			m_nWaitPopupCnt = 0;
			ShowMainLoadingIcon(false);
			if (skipedOnceTouchForWaiting){
				skipedOnceTouchForWaiting = false;
			}
			else{
				EnableTouch(true);
			}
			if( m_bWaitUIActive ) {
				m_bWaitUIActive = false;
				StopCoroutine("co_ActiveWaitingUI");
			}
		}
	}

	public void HideWaiting()
	{
		m_nWaitPopupCnt = 0;
		ShowMainLoadingIcon(false);
		EnableTouch(true);
		
		if( m_bWaitUIActive )
		{
			m_bWaitUIActive = false;
			StopCoroutine( "co_ActiveWaitingUI" );
		}
	}
	#endregion

	#region OnNotification
	/// <summary>
	/// 백그라운드에서 푸시의 상태 처리
	/// </summary>
	/// <param name="info">Info.</param>
	public void OnNotification(NativePluginManager.NotificationInfo info)
	{

		// pushtype 명칭 바꾸면 오브젝트에 텍스트로 된거 바꿔줘 야됨
		if (!string.IsNullOrEmpty (MBUserInfo.Instance.strUID) && !MBUserInfo.Instance.strUID.Equals ("-1")) {
			// 친구 요청은 따로 처리하지 않는다
			if (info.pushType != NativePluginManager.PushMsgType.FRIEND) {
				if (info.pushType == NativePluginManager.PushMsgType.MAIL) {
					// 선물수신
					StartCoroutine (MBNetworkHTTP.Instance().RequestFuncTotalMailCount(null));
				} else {
					// 일반 푸쉬
					StartCoroutine (MBNetworkHTTP.Instance().RequestFuncTotalMailCount(null));
				}
			}
		}

		Debug.Log("OnNotification"  + info.title + ", "+ info.alertBody + ", pushType:" + info.pushType + ", soundName:" + info.soundName 
		          + "GetCurrentScene():" + MBSceneManager.Instance().GetCurrentScene());
	}
	#endregion

	#region GoAchievement 열기
	public void OnClickedGoAchievement()
	{
		MBMissionTickerManager.Instance.RemoveAll();
		
		MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene ();
		if (curScene == MB_SCENE._012_WAIT_ROOM) {
			// 초대 팝업이 있을 경우 닫는다.
			var scene012Ref = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			if ( null != scene012Ref )
			{
				scene012Ref.CloseInvitePopup();
				scene012Ref.CloseUserInfoPopup();
			}
			
			Popup_DiceMission diceMissionPopup = MBUIStateManager.Instance.GetLoadedPopup( Popup_DiceMission.StateName ) as Popup_DiceMission;
			if( diceMissionPopup != null )
				diceMissionPopup.OnClickClose();

			// 컨펌 팝업이 있을 경우, 닫는다.
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn2Popup.StateName_01) as MBBasicBtn2Popup;
			if ( null != popup ) {
				popup.CloseStart();
			}
			
			// 팝업 있을 경우, 닫는다.
			MBBasicBtn1Popup popup2nSkillUp = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_03) as MBBasicBtn1Popup;
			if ( null != popup2nSkillUp ) {
				popup2nSkillUp.CloseStart();
			}
			
			// 팝업 있을 경우, 닫는다.
			MBBasicBtn1Popup popup2Main = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_04) as MBBasicBtn1Popup;
			if ( null != popup2Main ) {
				popup2Main.CloseStart();
			}
			
			// 상점 팝업 있을 경우, 닫는다.
			MBShopPopup _ShopPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
			if(null != _ShopPopup)
			{
				_ShopPopup.OnClickedBackKey();
			}
			
			// 프로필 팝업 있을 경우
			if( MBTopInfomation.Instance.m_userInfo != null && MBTopInfomation.Instance.m_userInfo.gameObject.activeInHierarchy )
			{
				MBTopInfomation.Instance.m_userInfo.CloseStart();
			}
			
			// 보드 팝업 있을 경우
			string boardPopupPath = string.Format( "{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_building_collection_0629" );
			MBPopupLayer boardPopup = MBUIStateManager.Instance.GetLoadedPopup( boardPopupPath ) as MBPopupLayer;
			if( boardPopup != null )
				boardPopup.CloseStart();

			// 채널복원,안전하게 옮기기 팝업이 있을 경우, 실행취소
			MBUIState msPopupClass = MBUIStateManager.Instance.GetLoadedPopup(Popup_ChannelRestore.StateName);
			if(null != msPopupClass && msPopupClass.gameObject.activeInHierarchy)
			{
				return;
			}

			// 오늘의 할일 팝업
			m_curPopUp = MBUIStateManager.Instance.PushPopupTodayMission(false, 0, scene012Ref.GetComponentInChildren<UIRoot>().transform, () => {
			});
		}
		else if (curScene != MB_SCENE._013_GAME)
		{
			// 오늘의 할일 팝업
			if (MBUIStateManager.Instance.m_sSceneState.Count > 0)
			{
				MBUIState missionPopup = MBUIStateManager.Instance.GetLoadedPopup(PopUpMission.StateName);

				if ( null == missionPopup ) {
					MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
				}
			}

			// 채널복원,안전하게 옮기기 팝업이 있을 경우, 실행취소
			MBUIState msPopupClass = MBUIStateManager.Instance.GetLoadedPopup(Popup_ChannelRestore.StateName);
			if(null != msPopupClass && msPopupClass.gameObject.activeInHierarchy)
			{
				return;
			}


			MBSceneUIState sceneScript = MBSceneManager.Instance().GetCurrentSceneState();
			m_curPopUp = MBUIStateManager.Instance.PushPopupTodayMission(false, 0, sceneScript.GetComponentInChildren<UIRoot>().transform, () => {
			});
		}
	}
	#endregion

	public void OnClickedGoShop()
	{
		MBMissionTickerManager.Instance.RemoveAll();

		MBTopInfomation.Instance.OnClickedBtnDiamond( false );
	}
	#region 인트로 건너뛰기
	public void OnClickedSkipIntro()
	{
		s_bIntroSkip = true;
	}
	#endregion
	
	public void ResetNotch() {
	}

	public void SetNotch(bool _bLeft = true) {
		for( int i = 0; i < MBSceneManager.Instance().m_lScene.Count; ++i ) {
			MBSceneUIState _scene = MBSceneManager.Instance().m_lScene[i];
			FMCurvedPanel[] panels = _scene.transform.GetComponentsInChildren<FMCurvedPanel>();
			for (int j = 0; j < panels.Length; j++) {
				panels [j].SetNotch ();
			}
		}
	}
}
