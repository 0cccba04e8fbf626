/*
 * Builds and runs the main lobby scene: Start wires the menus, camera field of view, right-side
 * event icons, start buttons and background music, then launches the OnStart notice and mission
 * flow and a VIP expiry timer. Event icons are chosen in two steps: CheckEvent collects the keys
 * of active events, and SetEventIcon places them into binder slots, first in the server priority
 * order and then in collection order. The start button either runs the beginner tutorial or opens
 * the game mode popup, and the mode handlers change scenes. Update turns the m_bTcpConnect flag
 * into a wait-room scene change and finishes the MainProccess tutorial step once no blocking popup
 * is open. The file also holds the menu tutorial state machine and the nickname change flow.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using KakaoGame.SDK.Kakao;

public class Scene010MainMenu : MBSceneUIState
{
    public GameObject m_objCamera;
    /// <summary>
    /// Public AES helper instance, created together with the scene component.
    /// </summary>
    public AESENC.AES m_aes = new AESENC.AES();
    public List<UIGrid> EventGridList = new List<UIGrid>();
    /// <summary>
    /// Filled only by AddConExpEvent, which skips day event types that FMDayEvent.GetDayEvent
    /// returns null for.
    /// </summary>
    List<FMDayEvent> m_listConExpEvent = new List<FMDayEvent>();
    List<FMDayEvent> m_listConExpEventSpeed = new List<FMDayEvent>();
    Dictionary<string, IntInt> m_eventDic = new Dictionary<string, IntInt>();

    /// <summary>
    /// Event keys in the order given by Kakao3.GetEventIconPriority; CheckEvent replaces the list
    /// on each call.
    /// </summary>
    List<string> m_eventPriorityList = new List<string>();
    /// <summary>
    /// Keys of currently active events. SetEventIcon removes each key it places during its priority
    /// pass, so after that pass the list holds only keys that the priority list did not cover.
    /// </summary>
    List<string> m_visibleEventList = new List<string>();
    /// <summary>
    /// Starts true, so SetBgCamera(true) returns at once until a call with false has run.
    /// </summary>
    bool m_bZoomin = true;
    const float ICON_GAP = 180f;
    const float ICON_START_POS = -180f;
    /// <summary>
    /// OnStart polls isMainNoticeFlow every frame and goes on only once it is true; at its end
    /// OnStart sets it back to false.
    /// </summary>
    [HeaderAttribute("[Scene010MainMenu]")]
    public bool isMainNoticeFlow = false;
    private float m_fCheckMainFlow = 0f;
    public float fMoveTime = 1.3f;

    public UITexture ScreenShotBG = null;

    public UIWidget m_rankWidget = null;
    public MBRankViewTab m_viewRank = null;

    public LeftMenu LeftBtnGroup = null;
    public MBBottomMenu BottomBtnGroup = null;
    public MBMainCharacterUi CharacterUI = null;
    public MBUIBinder EventBtnParentList = null;

    public GameObject Lobby3D = null;
    public GameObject RankingObj = null;

    public GameObject m_objTutorialEffect;

	public GameObject m_gameStartBT = null;
	public GameObject m_startVIP = null;
	public GameObject m_startEvent = null;
	public GameObject m_objRoot =null;

	/// <summary>
	/// Reset to 0 before each nickname popup is opened. The change request callback reads it: 1 is
	/// taken as success, and 1100 to 1103 each pick an error message.
	/// </summary>
	Container<int> nicknameRetCode = new Container<int>();
	private bool m_bNickChangeFree = false;
    /// <summary>
    /// Set by the start handlers and read by Update, which then calls ChangeMakeRoom and clears the
    /// flag, so the scene changes on the next frame.
    /// </summary>
    private bool m_bTcpConnect = false;
    private int m_nNickChangePriceType = 0;
    private int m_nNickChangePrice = 0;

	/// <summary>
	/// Real time of the last accepted GameStart call, used for a one second debounce.
	/// </summary>
	private float m_fGameStartButtonClickedTime = 0f;

    private MBInputNameChangePopup popup_nickChange = null;


    private FMEventGuide m_eventGuide = null;



    private FMBGEffect m_seasonEff = null;

    //튜토리얼
    GameObject objEventGuide = null;
    GameObject m_objTutoOriParent = null;



    //vip
    private Coroutine m_coVIPTimer = null;


    //notice
    List<GameObject> m_listObjBadge = null;

	private FMPopupGameMode m_gamemodePopUp = null;
    /// <summary>
    /// True from the moment a game start click is accepted until the game mode popup path has
    /// finished, so clicks in between are dropped.
    /// </summary>
    private bool bTouchPlayMode = false;

    /// <summary>
    /// Becomes true once the menu tutorial step is seen at Max, after which Update stops checking
    /// tutorial state.
    /// </summary>
    private bool bTutoCheckEnd = false;

    private string strMaxTurn = "ShopGold";
    private string strBuyinPercent = "100";

    /// <summary>
    /// Start and end pose for the iTween camera move; SetBgCamera fills all four values and
    /// UpdateCamera blends between them.
    /// </summary>
    private Vector3 m_vOriPos;
    private Vector3 m_vOriRot;
    private Vector3 m_vAfterPos;
    private Vector3 m_vAfterRot;
    /// <summary>
    /// Sets the camera pose by blending each axis linearly from the Ori values toward the After
    /// values. For zoom-in at _fValue 0.5, x moves from 0 toward 0.4 and lands at 0.2. Rotation
    /// blends the Euler angles per axis, not through a quaternion slerp.
    /// </summary>
    public void UpdateCamera( float _fValue )
    {
        if( null != m_objCamera)
        {
            m_objCamera.transform.localPosition = new Vector3(m_vOriPos.x + (m_vAfterPos.x-m_vOriPos.x)*_fValue,
                                                              m_vOriPos.y + (m_vAfterPos.y-m_vOriPos.y)*_fValue,
                                                              m_vOriPos.z + (m_vAfterPos.z-m_vOriPos.z)*_fValue );

            m_objCamera.transform.localRotation = Quaternion.Euler(m_vOriRot.x + (m_vAfterRot.x-m_vOriRot.x)*_fValue,
                                                                   m_vOriRot.y + (m_vAfterRot.y-m_vOriRot.y)*_fValue,
                                                                   m_vOriRot.z + (m_vAfterRot.z-m_vOriRot.z)*_fValue );
        }
    }
    /// <summary>
    /// Does nothing when the requested state equals m_bZoomin; otherwise it picks start and end
    /// poses and tweens UpdateCamera from 0 to 1 over 3 seconds with exponential ease-out.
    /// </summary>
    public void SetBgCamera( bool _bZoomin, bool _bForce = false )
    {
        if( m_bZoomin == _bZoomin)
        {
            return;
        }
        
        m_bZoomin = _bZoomin ;
        
        if( true == _bZoomin)
        {
            if( null != m_objCamera )
            {
                // The zoom-in poses are the zoom-out poses swapped, so the two directions run the
                // same path in reverse.
                m_vOriPos = new Vector3(0f, 0.85f, -2.4f);
                m_vOriRot = new Vector3(7.500002f, 13, 1.5f);
                m_vAfterPos = new Vector3(0.4f, 0.89f, -3.43f);
                m_vAfterRot = new Vector3(7.500067f, 6.729996f, 0.22f);
            }
        }
        else
        {
            if( null != m_objCamera ) 
            {
                m_vOriPos = new Vector3(0.4f, 0.89f, -3.43f);
                m_vOriRot = new Vector3(7.500067f, 6.729996f, 0.22f);
                m_vAfterPos = new Vector3(0f, 0.85f, -2.4f);
                m_vAfterRot = new Vector3(7.500002f, 13, 1.5f);
            }
        }
        // iTween calls the method named by "onupdate" with each value by name, so UpdateCamera
        // must keep its name and its single float parameter.
        iTween.ValueTo( this.gameObject, iTween.Hash( "from", 0, "to", 1, "easetype", iTween.EaseType.easeOutExpo, "onupdate", "UpdateCamera", "time", 3 ) );
    }

	void Awake()
    {
		// The tutorial data must be loaded before the end flags below are set.
		MBMenuTutorialManager.LoadTutorialData();

        // Marks these six beginner guide steps as finished, whatever the loaded data says.
        MBMenuTutorialManager.tutorialEndList[(int)eScene10Step.BeginnerGuide] = true;
        MBMenuTutorialManager.tutorialEndList[(int)eScene10Step.BeginnerGuide2] = true;
        MBMenuTutorialManager.tutorialEndList[(int)eScene10Step.BeginnerGuide3] = true;
        MBMenuTutorialManager.tutorialEndList[(int)eScene10Step.BeginnerGuide9] = true;
        MBMenuTutorialManager.tutorialEndList[(int)eScene10Step.BeginnerGuide10] = true;
        MBMenuTutorialManager.tutorialEndList[(int)eScene10Step.BeginnerGuide11] = true;
    }

    #region Event
    
    void InitRightEventIconList()
    {
    }

    public void EventBtnSet()
    {
    }
    /// <summary>
    /// Opens the drop event web URL in the in-app web view; an empty or null URL does nothing. The
    /// lobby icon image comes from a different URL, GetlobbyUrl.
    /// </summary>
    public void OnClickInvitation()
    {
        string sUrl = FMDropEvent.Instance().GetWebUrl();

        if(false == string.IsNullOrEmpty(sUrl))
        {
            Kakao3.ShowInAppWebView(sUrl);
        }
    }
    /// <summary>
    /// Opens the "LINK" entry from the main event Kakao option parameters; nothing happens when the
    /// parameters are missing or have no LINK key.
    /// </summary>
    public void OnClickWebviewEvent()
    {
        KakaoOptionParam otherInfo = MBUtil.GetKakaoParamsForEvent(eKaKaoEventType.main_Event_Btn);
        if(null != otherInfo && otherInfo.keyUrl.ContainsKey("LINK"))
        {
            Kakao3.ShowInAppWebView( otherInfo.keyUrl["LINK"]);
        }
    }
    public void OnClickSeasonGuide()
    {
        MBUIStateManager.Instance.PushSeasonGuidePoup( this.m_objRoot.transform, null );
    }
    public void OnClickLuckyBox()
    {
        // Runs on the main frame's coroutine runner rather than on this component.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncComebackMsg( null));
    }
    public void OnClickEmoticon()
    {
        // Fetches the friend invite info first, then shows the reward-success popup only when the
        // emoticon event is running and its reward flag is set; otherwise it opens the invite
        // friends popup.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriendInviteInfo(new NetResponse(result =>
        {
            if (SocialExtension.Instance.IsEmoticonEvent && SocialExtension.Instance.IsEmoticonReward)
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.event_201803_event1_success_popup, true);
            }
            else
            {
                MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends();
            }
            
        })));
    }

    #region Event Utility
    /// <summary>
    /// Gathers the active event keys and then places their icons. Keys are appended without
    /// clearing m_visibleEventList, and SetEventIcon removes only the keys it places in priority
    /// order.
    /// </summary>
    public void CheckEvent()
    {
        // Replaces the priority list with the server order that SetEventIcon walks first.
        m_eventPriorityList = Kakao3.GetEventIconPriority();

        if ( Popup_StarPoint.IsStarPoint() )
        {
            m_visibleEventList.Add("starpoint");
        }

        if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_emoticon))
        {
            m_visibleEventList.Add("emoticon");
        }

        if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_luckybox))
        {
            m_visibleEventList.Add("luckybox");
        }

        if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_season2_guide))
        {
            m_visibleEventList.Add("season2_guide");
        }

        if(MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.main_Event_Btn))
        {
            m_visibleEventList.Add("web_event");
        }

        if (FMDropEvent.Instance().IsAvaible())
        {
            m_visibleEventList.Add("ingame_drop");
        }

		if (MBUserInfo.Instance.IsComeBackUser)
		{
			m_visibleEventList.Add ("return_user_mission");
		}

        SetEventIcon();
    }
    #endregion

    public void DisableEventIcon()
    {
        for(int i = 0; i < EventBtnParentList.m_UIElements.Length; i++)
        {
            EventBtnParentList.m_UIElements[i].DisableChild();
        }    
    }

    /// <summary>
    /// Gives each placed icon the next binder slot index, counting from 0. Example: priority
    /// ["emoticon","luckybox"] with visible ["starpoint","luckybox","emoticon"] puts emoticon in
    /// slot 0, luckybox in slot 1, and then starpoint in slot 2 during the second loop.
    /// </summary>
    public void SetEventIcon()
    {
        int nCount = 0;

        for (int i = 0; i < m_eventPriorityList.Count; i++)
        {
            // An icon is placed only when its key is both in the priority list and currently
            // visible.
            if (m_eventPriorityList[i].Equals("luckybox") && m_visibleEventList.Contains("luckybox"))
            {
                SetLuckyBoxIcon(nCount);

                nCount++;
                m_visibleEventList.Remove("luckybox");
            }
            else if(m_eventPriorityList[i].Equals("ingame_drop") && m_visibleEventList.Contains("ingame_drop"))
            {
                // With no lobby image URL the drop event is skipped here and stays in
                // m_visibleEventList, so the second loop below still creates its icon.
                string url = FMDropEvent.Instance().GetlobbyUrl();
                if(string.IsNullOrEmpty(url))
                {
                    continue ;
                }

                SetInvitationIcon(nCount);

                nCount++;
                m_visibleEventList.Remove("ingame_drop");                

            }
            else if (m_eventPriorityList[i].Equals("emoticon") && m_visibleEventList.Contains("emoticon"))
            {
                SetEmoticonIcon(nCount);

                nCount++;
                m_visibleEventList.Remove("emoticon");
            }
            else if (m_eventPriorityList[i].Equals("season2_guide") && m_visibleEventList.Contains("season2_guide"))
            {
                SetSeasonGuideIcon(nCount);

                nCount++;
                m_visibleEventList.Remove("season2_guide");
            }
            else if (m_eventPriorityList[i].Equals("starpoint") && m_visibleEventList.Contains("starpoint"))
            {
                SetStartPointEvent(nCount);
                
                nCount++;
                m_visibleEventList.Remove("starpoint");
            }
			else if (m_eventPriorityList [i].Equals ("return_user_mission") && m_visibleEventList.Contains ("return_user_mission"))
			{
				SetReturnEvent (nCount);

				nCount++;
				m_visibleEventList.Remove ("return_user_mission");
			}
            else if(m_eventPriorityList[i].Equals("web_event") && m_visibleEventList.Contains("web_event"))
            {
                SetWebViewIcon(nCount);

                nCount++;
                m_visibleEventList.Remove("web_event");
            }
        }

        // Second pass: keys that were visible but absent from the priority list are placed after
        // the prioritized ones, in the order CheckEvent added them.
        for(int i = 0; i < m_visibleEventList.Count; i++)
        {
            if (m_visibleEventList[i].Equals("luckybox"))
            {
                SetLuckyBoxIcon(nCount);
                nCount++;
            }
            else if (m_visibleEventList[i].Equals("ingame_drop"))
            {
                SetInvitationIcon(nCount);
                nCount++;
            }
            else if (m_visibleEventList[i].Equals("emoticon"))
            {
                SetEmoticonIcon(nCount);
                nCount++;
            }
            else if (m_visibleEventList[i].Equals("season2_guide"))
            {
                SetSeasonGuideIcon(nCount);
                nCount++;
            }
            else if (m_visibleEventList[i].Equals("starpoint"))
            {
                SetStartPointEvent(nCount);

                nCount++;
            }
			else if (m_visibleEventList [i].Equals ("return_user_mission"))
			{
				SetReturnEvent (nCount);

				nCount++;
			}
            else if(m_visibleEventList[i].Equals("web_event"))
            {
                SetWebViewIcon(nCount);

                nCount++;
            }
        }

    }
    

    /// <summary>
    /// Each Set*Icon method loads an icon prefab under binder slot _nBinderIndex, finds its
    /// "Button" child and binds the click to a method of this class by name through NGUI's
    /// EventDelegate. Renaming that method breaks the binding without any compile error.
    /// </summary>
    public void SetLuckyBoxIcon(int _nBinderIndex)
    {
        string loadPath = string.Format("{0}EventIcon_luckybox", MBResConst.UI_COMMON_PATH);
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(loadPath, EventBtnParentList.GetUI(_nBinderIndex), true);
        UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
        EventDelegate onClick = new EventDelegate(this, "OnClickLuckyBox");
        EventDelegate.Add(btn.onClick, onClick);
    }
    public void SetEmoticonIcon(int _nBinderIndex)
    {
        string loadPath = string.Format("{0}EventIcon_emo", MBResConst.UI_COMMON_PATH);
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(loadPath, EventBtnParentList.GetUI(_nBinderIndex), true);
        UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
        EventDelegate onClick = new EventDelegate(this, "OnClickEmoticon");
        EventDelegate.Add(btn.onClick, onClick);
    }

    public void SetSeasonGuideIcon(int _nBinderIndex)
    {
        string loadPath = string.Format("{0}EventIcon_season2", MBResConst.UI_COMMON_PATH);
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(loadPath, EventBtnParentList.GetUI(_nBinderIndex), true);
        UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
        EventDelegate onClick = new EventDelegate(this, "OnClickSeasonGuide");
        EventDelegate.Add(btn.onClick, onClick);
    }

	public void SetReturnEvent( int _nBinderIndex )
	{
		string loadPath = string.Format( "{0}ReturnEventIcon", MBResConst.UI_COMMON_PATH );
		GameObject objEvent = MBUtil.LoadPrefabOrigTransform( loadPath, EventBtnParentList.GetUI( _nBinderIndex ), true );
		UIButton btn = objEvent.transform.Find( "Button" ).GetComponent<UIButton>();
		EventDelegate onClick = new EventDelegate(this, "ReturnEvent2Popup");
		EventDelegate.Add( btn.onClick, onClick );
	}

    public void SetStartPointEvent(int _nBinderIndex)
    {
        string loadPath = string.Format("{0}EventIcon6_starpoint", MBResConst.UI_COMMON_PATH);
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(loadPath, EventBtnParentList.GetUI(_nBinderIndex), true);

        // The sprite path is searched inside the loaded prefab; if that path or its UISprite is
        // missing, the prefab's own sprite stays.
        Transform objSprite = objEvent.transform.Find("Button/Animation/EventIcon6_starpoint/icon_starpoint");
        if( null != objSprite )
        {
            UISprite spriteIcon = objSprite.GetComponent<UISprite>();
            if( null != spriteIcon )
            {
                // The sprite name follows the star point UI type; landmark and any unlisted type
                // share the base sprite.
                if( Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eLandmark)
                {
                   spriteIcon.spriteName = "robby_icon_starpoint"; 
                }
                else if( Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eCharacter)
                {
                    spriteIcon.spriteName = "robby_icon_starpoint_1";
                }
                else if( Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eSkill)
                {
                    spriteIcon.spriteName = "robby_icon_starpoint_2";
                }
                else
                {
                    spriteIcon.spriteName = "robby_icon_starpoint";
                }
            }
        }

        UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
        EventDelegate onClick = new EventDelegate(this, "StarPointEvent2Popup");
        // Clears any click handlers the prefab already holds, so this icon opens only the star
        // point popup.
        btn.onClick.Clear();
        EventDelegate.Add(btn.onClick, onClick);
    }

    /// <summary>
    /// Shows a downloaded image from the main event option parameters and binds the click to
    /// OnClickWebviewEvent; if the texture or the parameters are missing, the icon stays without a
    /// click handler.
    /// </summary>
    public void SetWebViewIcon(int _nBinderIndex)
    {
        string loadPath = string.Format("{0}OptionKeyEventIcon", MBResConst.UI_COMMON_PATH);
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(loadPath, EventBtnParentList.GetUI(_nBinderIndex), true);
        UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
        UITexture tex = objEvent.transform.Find("Button/Animation/Texture").GetComponent<UITexture>();
        if(null != tex)
        {
            KakaoOptionParam otherInfo = MBUtil.GetKakaoParamsForEvent(eKaKaoEventType.main_Event_Btn);
            if(null != otherInfo)
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine( MBUtil.co_ImageDownLoad(tex,otherInfo.weburl));
                EventDelegate onClick = new EventDelegate(this, "OnClickWebviewEvent");
                EventDelegate.Add(btn.onClick, onClick);
            }
        }
    }

    /// <summary>
    /// Reuses the OptionKeyEventIcon prefab, sets its texture to 160 by 160, and loads the drop
    /// event lobby image. The click is bound only when that URL is non-empty.
    /// </summary>
    public void SetInvitationIcon(int _nBinderIndex)
    {
        string loadPath = string.Format("{0}OptionKeyEventIcon", MBResConst.UI_COMMON_PATH);
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(loadPath, EventBtnParentList.GetUI(_nBinderIndex), true);

        if(null != objEvent)
        {
            UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
            UITexture tex = objEvent.transform.Find("Button/Animation/Texture").GetComponent<UITexture>();
            if (null != tex)
            {
                tex.width = 160;
            }

            if (null != tex)
            {
                tex.height = 160;
            }

            string url = FMDropEvent.Instance().GetlobbyUrl();

            if(false == string.IsNullOrEmpty(url))
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(tex, url));
                EventDelegate onClick = new EventDelegate(this, "OnClickInvitation");
                EventDelegate.Add(btn.onClick, onClick);
            }
        }
    }

    /// <summary>
    /// Unlike the binder icons, this button and the one in SetSlotEventBtn are parented straight to
    /// this scene object.
    /// </summary>
    public void Event2BtnSet()
    {
        string loadPath = "EventIcon8_1year";
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + loadPath, this.gameObject, true);
        UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
        EventDelegate onClick = new EventDelegate(this, "PlayEvent2Popup");
        EventDelegate.Add(btn.onClick, onClick);
    }

    public void CreateSlot()
    {
        FMGiftSlot pEvent = MBUIStateManager.Instance.PushSlotEventPopup();
        MBUtil.SetLayerIncludeChild( pEvent.gameObject, (int)MB_CAMERA_LAYER.MB_UI);
    }

    public void SetSlotEventBtn()
    {
        string loadPath = "EventIcon5";
        GameObject objEvent = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + loadPath, this.gameObject, true);
        UIButton btn = objEvent.transform.Find("Button").GetComponent<UIButton>();
        EventDelegate onClick = new EventDelegate(this, "CreateSlot");
        EventDelegate.Add(btn.onClick, onClick);
    }

    /// <summary>
    /// Requests comeback event data and opens the return event popup on the UI layer with that
    /// response; a failed request shows nothing.
    /// </summary>
    public void ReturnEvent2Popup()
    {
        NetResponse func = new NetResponse(ret =>
	    {
	        if (ret.isSuccess())
	        {
	            FMReturnPopup pEvent = MBUIStateManager.Instance.PushReturnEventPopup();
	            MBUtil.SetLayerIncludeChild(pEvent.gameObject, (int)MB_CAMERA_LAYER.MB_UI);
	            pEvent.SetData(ret);
            }
	    });

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncComebackEvent(true, func));
    }

    /// <summary>
    /// Opens the star point popup when the request succeeds and the response still counts as star
    /// point. A failure with retcode 1063 opens the popup in its end state, 1062 shows the
    /// date-over notice and calls OffAndRePositionRightMenu on confirm, and 1064 shows the
    /// already-received notice. Any other result shows nothing.
    /// </summary>
    public void StarPointEvent2Popup()
    {
        NetResponse func = new NetResponse(ret =>
        {
            if (ret.isSuccess())
            {
                if( Popup_StarPoint.IsStarPoint(ret))
                {
                    Popup_StarPoint pEvent = MBUIStateManager.Instance.PushStarPointEventPopup();
                    MBUtil.SetLayerIncludeChild(pEvent.gameObject, (int)MB_CAMERA_LAYER.MB_UI);
                    pEvent.SetData(ret);
                }
                else
                {
                }
            }
            else 
            {
                if( 1063 == ret.retcode )
                {
                    Popup_StarPoint pEvent = MBUIStateManager.Instance.PushStarPointEventPopup();
                    MBUtil.SetLayerIncludeChild(pEvent.gameObject, (int)MB_CAMERA_LAYER.MB_UI);
                    pEvent.PopupSetEnd();
                }
                else if( 1062 == ret.retcode )
                {
                    MBBasicBtn1Popup pPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.event_starpoint_date_over,2 );
                    pPopup.m_onBtn0 = delegate()
                    {
                        MBUtil.GetScene010MainMenu().OffAndRePositionRightMenu();
                    };
                }
                else if( 1064 == ret.retcode )
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk( string.Empty, MBText.evnet_starpoint_already_get, 2 );
                }
            }
        });

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncStarPointInfo(func));
    }
    #endregion

    public void OffAndRePositionRightMenu()
    {
    }

    #region Badge
    /// <summary>
    /// Call before AddBadgeObj, because AddBadgeObj adds to m_listObjBadge without creating it.
    /// </summary>
    public void ClearBadObj()
    {
        if( null == m_listObjBadge )
        {
            m_listObjBadge = new List<GameObject>();
        }
        else
        {
            m_listObjBadge.Clear();
        }      
    }
    /// <summary>
    /// Null objects are skipped so that ShowBadges can toggle every stored entry.
    /// </summary>
    public void AddBadgeObj(GameObject _obj )
    {
        if( null != _obj)
        {
        	m_listObjBadge.Add( _obj );
        }
    }
    public void ShowBadges( bool bVisible )
    {
        if( null != m_listObjBadge )
        {
            for (int i = 0; i < m_listObjBadge.Count; ++i)
            {
            	m_listObjBadge[i].SetActive( bVisible);
            }
        }
    }
    #endregion Badge

    /// <summary>
    /// True when any of the three gameplay event icons, season match, challenge or friend, is
    /// inside its Kakao event time.
    /// </summary>
    public bool IsIngamePlayEvent()
    {
        bool bResult = false;

        if (MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.event_gameplay_icon_season_match) ||
            MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.event_gameplay_icon_challenge) ||
            MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.event_gameplay_icon_friend))
        {
            bResult = true;
        }

        return bResult;
    }

    protected override void Start()
    {
		// The left, bottom and character UIs are set up before the event icons, because CheckEvent
		// and later code use these groups.
		LeftBtnGroup.InitLeftMenu ();
		BottomBtnGroup.InitBottomMenu ();
		CharacterUI.InitCharacterUI ();

        // On screens taller than 16:9 (width/height above 0.5625) with a nonzero camera gap,
        // binder slot 4 moves into the first event grid, and both grids are repositioned to fit.
        if (MBCameraScale.AspectRatio > 0.5625f && Mathf.Abs(MBCameraScale.Gap) > 0.001f)
        {
            Transform tGrid = EventBtnParentList.GetUI(4).transform;
            tGrid.parent = EventGridList[0].transform;
            EventGridList[0].Reposition();
            EventGridList[1].Reposition();
        }

        float f = (float)Screen.width / (float)Screen.height / 1.7777778f; // 16:9
        string fv = string.Format( "{0:f2}", f);
        f = float.Parse(fv);

        // Narrow screens scale the first camera's field of view by width over height. For
        // 1080x1920 the ratio is 0.5625, so a 60 degree view becomes 33.75.
        if (MBCameraScale.AspectPerBase < .9f)
        {
            m_cameras[0].fieldOfView *= ((float)Screen.width / (float)Screen.height);
        }
            
        CheckEvent();

        // Prepares the badge list before base.Start, doing the same as ClearBadObj.
        if( null == m_listObjBadge )
        {
            m_listObjBadge = new List<GameObject>();
        }
        else
        {
            m_listObjBadge.Clear();
        }

        base.Start();
        // The lobby shows the top bar (level, gold, gems), which its Start hid.
        MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kDefault);
        // Clears the scene-change flag of MBNetworkTCP on each lobby entry.
        MBNetworkTCP.m_bTcpChangeScene = false;

        m_objTutorialEffect.SetActive(false);

        m_bTcpConnect = false;

        MBEventQueueIngameInvite.invitePlayerUID = string.Empty;

        // The menu music starts only when another track is playing, so coming back to the lobby
        // does not restart it.
        if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_main_menu")
        {
            MBSoundManager.Instance().PlayBGMInitailSound("BGM_main_menu");
        }

        InApp.Init(null);

        // Both large start variants are hidden first; the event button then wins over the VIP
        // button, and the VIP button shows only when VIP is open and the user is VIP.
        m_startEvent.SetActive(false);
        if (m_startVIP != null)
        {
            m_startVIP.SetActive(false);
        }

        // OnStart waits on isMainNoticeFlow, so this call returns after its first step and Start
        // goes on.
        StartCoroutine(OnStart());

        if (IsActiveEventBigBT())
        {
            m_startEvent.SetActive(true);
            if (m_startVIP != null)
            {
                m_startVIP.SetActive(false);
            }
        }
        else
        {
            if (m_startVIP != null)
            {
                m_startVIP.SetActive(MBGlobal.Instance().IsOpenVIP && MBGlobal.Instance().IsVIP);
            }
        }

        m_seasonEff = this.gameObject.GetComponent<FMBGEffect>();
        if( null != m_seasonEff)
        {
            m_seasonEff.AddinMainMenu();
        }


        Kakao3.RegisterOnlinePushListener();


        if(null != MBGlobal.Instance().m_MainFrame)
        {
            MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
        }

        // Starts the VIP expiry poll. It ends at once when no VIP time remains.
        m_coVIPTimer = StartCoroutine(OnVIPTimer());

        // In June of the Korean date, the value 6 is stored under the per-user season pass guide
        // key.
        if(FMUtil.Instance().UtilTimer.GetKoreanDate().Month == 6)
        {
            PlayerPrefs.SetInt(MBSettingData.GetStringWithUID("LastSeasonPassGuideViewMonth"), 6);
        }
        
    }

    /// <summary>
    /// Maps a numeric deep link id to a shop button, popup or scene. Ids 7 to 10 open today mission
    /// tabs 0 to 3, and ids without a case, such as 13, do nothing.
    /// </summary>
    public void TempDeepLink(int nId)
    {
        switch (nId)
        {
            case 1:
                MBTopInfomation.Instance.OnClickedBtnBuildingPack();
                break;
            case 2:
                MBTopInfomation.Instance.OnClickedBtnCharacterPack();
                break;
            case 3:
                MBTopInfomation.Instance.OnClickedBtnGold();
                break;
            case 4:
                MBTopInfomation.Instance.OnClickedBtnDiamond();
                break;
            case 5:
                MBTopInfomation.Instance.OnClickedBtnPackage();
                break;
            case 6:
                MBUIStateManager.Instance.PushGiftPopup(MBUtil.GetScene010MainMenu().transform);
                break;
            case 7:
                MBUIStateManager.Instance.PushPopupTodayMission(false, 0, this.transform);
                break;
            case 8:
                MBUIStateManager.Instance.PushPopupTodayMission(false, 1, this.transform);
                break;
            case 9:
                MBUIStateManager.Instance.PushPopupTodayMission(false, 2, this.transform);
                break;
            case 10:
                MBUIStateManager.Instance.PushPopupTodayMission(false, 3, this.transform);
                break;
            case 11:
                // Starts the game through the current scene state cast to the main menu.
                MBSceneUIState pScene = MBSceneManager.Instance().GetCurrentSceneState();
                if (null != pScene)
                {
                    Scene010MainMenu sceneMain = pScene as Scene010MainMenu;
                    sceneMain.OnClickedGameStart();
                }
            
                break;
            case 12:
                // Dictionary.Add throws when this mission link key is already present, so the
                // earlier entry has to be removed first, as OnEnable does for Channel.
                MBGlobal.Instance().m_dicMissionLink.Add(MissionSceneLink.Frineds,true);
                MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
                break;
            case 14:
                MBGlobal.Instance().m_dicMissionLink.Add(MissionSceneLink.FrinedsEnhancement, true);
                MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
                break;
            case 15:
                MBGlobal.Instance().m_dicMissionLink.Add(MissionSceneLink.FrinedsSynthesis, true);
                MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
                break;
            case 16:
                MBSceneManager.Instance().AddScene(MB_SCENE._200_DICE_MANAGE);
                break;
            case 17:
                MBSceneManager.Instance().AddScene(MB_SCENE._021_CARD_DECK);
                break;
            case 18:
                MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends(0, null, true);
                break;
            case 19:
                MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends(1,null,true);
                break;
            case 20:
                // With at most one scene on the stack the scene is swapped with ChangeScene;
                // otherwise TopChangeScene is used.
                if (MBSceneManager.Instance().m_lScene.Count <= 1)
                {
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._300_NATION_SKILL_MANAGE);
                }
                else
                {
                    MBSceneManager.Instance().TopChangeScene(MB_SCENE._300_NATION_SKILL_MANAGE);
                }
                break;
        }
    }

    #region ExpEvent

    /// <summary>
    /// Day event types with no current event are ignored.
    /// </summary>
    void AddConExpEvent( FMDayEvent.DAY_EVENT_TYPE type )
    {
        FMDayEvent eEvent = FMDayEvent.GetDayEvent( type );
        if( null != eEvent )
        {
            m_listConExpEvent.Add( eEvent );
        }
    }
    
    void AddConExpEventSpeed( FMDayEvent.DAY_EVENT_TYPE type )
    {
        FMDayEvent eEvent = FMDayEvent.GetDayEvent(type);
        if (null != eEvent)
        {
            m_listConExpEventSpeed.Add( eEvent );
        }
    }

    public void GoVIPTimer()
    {
        if (null == m_coVIPTimer)
        {
            m_coVIPTimer = StartCoroutine(OnVIPTimer());
        }
    }

    /// <summary>
    /// Polls the remaining VIP time, every 5 seconds once an hour or less is left and every 60
    /// seconds before that; for example, 7200 seconds left waits 60 seconds. Once the time runs out
    /// it refreshes user info and then updates the ranking list, the VIP start button and an open
    /// gem store.
    /// </summary>
    IEnumerator OnVIPTimer()
    {
        if (GetVIPCooltime() == 0)
        {
            yield break;
        }
        
        while (GetVIPCooltime() > 0)
        {
            Debug.Log(string.Format("# VIP CoolTime: {0}", GetVIPCooltime()));

            if (GetVIPCooltime() <= 3600)
            {
                // Realtime waits keep the poll running when Time.timeScale is changed.
                yield return new WaitForSecondsRealtime(5);
            }
            else
            {
                yield return new WaitForSecondsRealtime(60); 
            }
        }

        if (GetVIPCooltime() <= 0)
        {
            // Waits one more second after expiry before asking the server for fresh user info.
            yield return new WaitForSeconds(1.0f);

            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo(null));
            if (m_viewRank != null)
            {
                m_viewRank.m_gridRanking.RefreshScrollElement();
            }

            // Only a VIP button that is showing is updated, so an event big button shown in its
            // place stays as it is.
            if (m_startVIP != null && m_startVIP.activeSelf)
            {
                m_startVIP.SetActive(MBGlobal.Instance().IsOpenVIP && MBGlobal.Instance().IsVIP);
            }

            MBShopPopup shopPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
            if (shopPopup != null && shopPopup.gameObject.activeInHierarchy)
            {
                MBUIStoreGem gemStore = shopPopup.GetGemStore();
                if (gemStore != null)
                {
                    gemStore.RefreshVIPInfo();
                }
            }
        }

        m_coVIPTimer = null;
    }

    /// <summary>
    /// Returns the whole seconds until the VIP expire time, never below 0; no VIP info or an expire
    /// time of 0 or less gives 0. An expiry 1000.7 seconds away returns 1000.
    /// </summary>
    int GetVIPCooltime()
    {
        if (MBUserInfo.Instance.m_VIPinfo == null)
        {
            return 0;
        }

        if (MBUserInfo.Instance.m_VIPinfo.expire_time <= 0)
        {
            return 0;
        }
        DateTime time1 = MBUtil.ToDateTimeFromEpoch((long)MBUserInfo.Instance.m_VIPinfo.expire_time);
        TimeSpan times = time1 - MBUtil.ToDateTimeFromNow();
        return (int)Mathf.Max(0, (float)times.TotalSeconds);
    }

    #endregion

    /// <summary>
    /// Runs the lobby entry sequence as a coroutine: promotion popups, then a wait for the notice
    /// flow, mission sync, achievement prompts and the friend and mail requests.
    /// </summary>
    IEnumerator OnStart()
    {
        MBGlobal.Instance().m_MainFrame.PopWaiting();

        // Starting promotions show only when the menu tutorial is finished or at FreeCardResult,
        // and only once, because the static flag is cleared first.
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max ||
           FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult  )
        {
            if (MBMainFrame.s_bShowStartingPromotionPopup)
            {
                MBMainFrame.s_bShowStartingPromotionPopup = false;
                Kakao3.ShowStartingPromotionPopups();
            }
        }        

        // isMainNoticeFlow is not set to true in this class; the coroutine stays here until
        // something sets it.
        while (!isMainNoticeFlow)
        {
            yield return null;
        }

        // Falls back to the basic charge quantity when the total charge is 0; the value is only
        // logged.
        double nBasicCharge = MBDesignData.refillMoneyResetData.game_money_charge_total;
        Debug.Log1( "nBasicCharge" + nBasicCharge );
        if( 0 == nBasicCharge)
        {
            nBasicCharge = MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity;
            Debug.Log1( "nBasicCharge" + nBasicCharge );
        }

        // Ticker missions stay off while SyncMissions runs; the coroutine polls a local flag that
        // the onDone callback clears, then turns them back on.
        if (MBMainFrame.s_bSyncMissions)
        {
            MBMainFrame.s_bSyncMissions = false;
            MBMainFrame.s_bAddTickerMission = false;

            bool bSyncMissions = true;
            System.Action onDone = delegate ()
            {
                bSyncMissions = false;
            };

            MBUtil.SyncMissions(onDone);
            while (bSyncMissions)
            {
                yield return null;
            }

            MBMainFrame.s_bAddTickerMission = true;
        }

        if (MBMissionTickerManager.s_ShowGoAchievementPopup_MainMenu)
        {
            MBMissionTickerManager.s_ShowGoAchievementPopup_MainMenu = false;
            // The static flag is cleared first so that the today mission popup opens once; the
            // popup is kept as MBMainFrame.m_curPopUp, which Update checks.
            MBMainFrame.m_curPopUp = MBUIStateManager.Instance.PushPopupTodayMission(false, 0, this.transform, () => 
            {
            }, false, false);
        }

        if (MBMissionTickerManager.s_ShowGoAchievement_MainMenu)
        {
            MBMissionTickerManager.Instance.ShowGoAchievement();
        }


        MBNetworkHTTP.Instance().RequestFuncDiceMission( null );
                
        // The mail count is fetched only after the friend request has finished, and the callback
        // pushes it to the left menu.
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends));

        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount(new NetResponse(result =>
        {
            MBUtil.GetScene010MainMenu().LeftBtnGroup.RefreshMailCount(MBUserInfo.Instance.iMailCount.Val);
        })));

        isMainNoticeFlow = false;
    }

    /// <summary>
    /// On resume only, the competition button status is re-applied from the option key and the VIP
    /// timer restarts if no timer handle is held.
    /// </summary>
    public void OnApplicationPause(bool bPause)
    {
        if (!bPause)
        {
            if (MBUtil.IsKaKaoEventOnOff(eKaKaoEventType.delete_main_competition_btn))
            {
                MBDesignData.m_CompetitionDesign.status = (int)CompetitionDesign.OnOffType.OFF;
            }
            else
            {
                MBDesignData.m_CompetitionDesign.status = (int)CompetitionDesign.OnOffType.ON;
            }

            if (null == m_coVIPTimer)
            {
                m_coVIPTimer = StartCoroutine(OnVIPTimer());
            }
        }
    }

    /// <summary>
    /// Re-applies the competition on/off option every 5 minutes by starting itself again after each
    /// pass.
    /// </summary>
    IEnumerator CheckOptionKeys()
    {
        yield return new WaitForSeconds(5 * 60);

        if (MBUtil.IsKaKaoEventOnOff(eKaKaoEventType.delete_main_competition_btn))
        {
            MBDesignData.m_CompetitionDesign.status = (int)CompetitionDesign.OnOffType.OFF;
        }
        else
        {
            MBDesignData.m_CompetitionDesign.status = (int)CompetitionDesign.OnOffType.ON;
        }

        StartCoroutine(CheckOptionKeys());
    }

    /// <summary>
    /// True when at least one channel reports AVAILABLE for game money; the loop still visits every
    /// channel.
    /// </summary>
    bool CheckPossibleChannel()
    {
        bool bResult = false;
        foreach (ChannelInfo tdata in MBDesignData.m_ChannelInfoManager.ChannelList)
        {
            if (MBGamePlayManager.Instance().GetOpenGameMoneyChannel((int)tdata.ID) == (int)eGameMoneyChannel.AVAILABLE)
            {
                bResult = true;
            }
        }
        return bResult;
    }

    /// <summary>
    /// Advances the menu tutorial step and then starts the guide for the step reached. Steps are
    /// saved one after another and read again, so one call can move several steps. For example, a
    /// level 1 user at None with no available channel goes None, Ready, Shop, and then Shop or Max
    /// depending on the free pack check.
    /// </summary>
    public IEnumerator MenuTutorialCheck(bool bShop = false)
    {
        if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Max)
        {
            if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.None)
            {
                FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Ready);
            }

            // The less-than test relies on the order of the FM_Main_Tuto_Step values.
            if (FMMenuTutorialData.Instance().GetTutorialStep() < FM_Main_Tuto_Step.IngameResult)
            {
                if (MBUserInfo.Instance.nLevel.Val == 1)
                {
                    if (CheckPossibleChannel() == false)
                    {
                        FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Shop);
                    }
                }
            }

            if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.IngameResult || FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Shop)
            {
                bool bOpen = false;
                // The shop tutorial stays only while a free building card pack priced in diamonds
                // has a userCount above 0; otherwise the tutorial ends at Max.
                for (int i = 0; i < MBGlobal.Instance().mListFreePackInfo.Count; i++)
                {
                    MBFreePackInfo tData = MBGlobal.Instance().mListFreePackInfo[i];
                    if (tData.shopType == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK)
                    {
                        if (tData.eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND)
                        {
                            if (tData.userCount > 0)
                            {
                                bOpen = true;
                            }
                        }
                    }
                }

                if (bOpen)
                {
                    FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Shop);
                }
                else
                {
                    FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Max);
                }
            }

            if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
            {
                // The start button's current parent is stored before the guide is attached, so
                // ChangeLayerTuto can use it later.
                m_objTutoOriParent = m_gameStartBT.transform.parent.gameObject;

                BeginnerGuide();
            }
            else if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Shop)
            {
                m_objTutoOriParent = BottomBtnGroup.ShopButton.transform.parent.gameObject;

                // Runs after a 0.1 second delay instead of at once.
                MBGlobal.Instance().DelayFunc(0.1f, delegate()
                {
                    ShopTutorial();
                });
            }
            else if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult)
            {
                FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Max);
            }
            else if(FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FriendMission)
            {
                if(null == m_eventGuide)
                {
                    m_eventGuide = MBUIBuildingTabLand.LoadGuide(this.gameObject);
                }
            }
            else if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.MainProccess)
            {
                // In MainProccess the tutorial ends here unless the check came from the shop; with
                // bShop set, Update finishes it later.
                if(bShop == false)
                {
                    FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Max);
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Moves the tutorial to Shop and shows the first shop balloon at the shop button with offset
    /// (260, 188).
    /// </summary>
    public void IngameResultTutorial()
    {
        FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Shop);

        objEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "FMMenuTutoGuide_new", m_objRoot, true);
        MBUtil.SetLayerIncludeChild(objEventGuide, (int)MB_CAMERA_LAYER.MB_UI);

        FMMenuTutorial pTuto = objEventGuide.GetComponent<FMMenuTutorial>();
        pTuto.StartBalloon(FM_MENU_TUTOBALLOON.shop_0, EventTutoBalloonType.RightDown, MBUtil.GetScene010MainMenu().BottomBtnGroup.ShopButton.gameObject, new Vector3(260, 450 - 262), MBText.tutorial_menu_main_store_btn_new2, true, false);
    }

    /// <summary>
    /// Shows the same shop balloon without changing the step, with a 3 second auto timing and its
    /// own offsets, because MenuTutorialCheck has already saved Shop.
    /// </summary>
    public void ShopTutorial()
    {
        objEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "FMMenuTutoGuide_new", m_objRoot, true);
        MBUtil.SetLayerIncludeChild(objEventGuide, (int)MB_CAMERA_LAYER.MB_UI);

        FMMenuTutorial pTuto = objEventGuide.GetComponent<FMMenuTutorial>();
        pTuto.StartBalloon(FM_MENU_TUTOBALLOON.shop_0, EventTutoBalloonType.RightDown, MBUtil.GetScene010MainMenu().BottomBtnGroup.ShopButton.gameObject, new Vector3(239, 678 - 450), MBText.tutorial_force_main_land_btn, true, true, 3.0f, UIBasicSprite.Flip.Nothing, 0.5f, new Vector3(-70, -205, 0));
    }

    /// <summary>
    /// Waits for the user info refresh, then redraws the money display if the top bar exists.
    /// </summary>
    IEnumerator BannedRefreshUserInfo()
    {
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo(null));

        if (null != MBTopInfomation.Instance)
        { 
            MBTopInfomation.Instance.RefreshMoney();

        }
    }
    #region EventQueue
    /// <summary>
    /// Makes sure the mission ticker is active, then starts the main menu event queue on the main
    /// frame. After an in-game tutorial card it passes false and clears the card; otherwise it
    /// passes MBEventQueue.applyMailIssue.
    /// </summary>
    public void EventQueue()
    {
        if (null != MBMissionTickerManager.Instance && false == MBMissionTickerManager.Instance.gameObject.activeSelf)
        {
            MBMissionTickerManager.Instance.gameObject.SetActive(true);
        }

        MBEventQueue.isPlayMenuEventQueue = false;

        if (MBGlobal.Instance().ingameTutorialCard != null)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBEventQueue.EventQueueSceneMainMenu(MBGlobal.Instance().m_MainFrame, false));
            MBGlobal.Instance().ingameTutorialCard = null;
        }
        else
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBEventQueue.EventQueueSceneMainMenu(MBGlobal.Instance().m_MainFrame, MBEventQueue.applyMailIssue));
        }
    }
    #endregion
    
    /// <summary>
    /// Closes the rank user info view and always lets the scene finish.
    /// </summary>
    public override bool CanFinishScene()
    {
        m_viewRank.CloseUserInfoView();

        return true;
    }

    /// <summary>
    /// Despite its name, this method acts: a channel tutorial starts the game, a menu tutorial runs
    /// its current step, and otherwise the event queue starts. The base result is returned
    /// unchanged.
    /// </summary>
    public override bool IsSkipFadeInOnSceneEnable()
    {
        if (MBTutorialManager.Instance().IsChannelTutorial)
        {
            OnClickedGameStart();
        }
        else if (MBTutorialManager.Instance().IsMenuTutorial)
        {
            MBTutorialManager.Instance().ProcessCurrentTutorial();
        }
        else
        {
            EventQueue();
        }

        return base.IsSkipFadeInOnSceneEnable();
    }

    // Update is called once per frame
    protected override void Update()
    {
        // Nothing runs, base update included, until the main frame exists.
        if (null == MBGlobal.Instance().m_MainFrame)
        {
            return;
        }

        base.Update();

        // The wait-room change happens one frame after a start handler sets the flag.
        if (m_bTcpConnect)
        {
            ChangeMakeRoom();
            m_bTcpConnect = false;
        }

        if (!bTutoCheckEnd)
        {
            if (FMMenuTutorialData.Instance() != null)
            {
                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max)
                {
                    bTutoCheckEnd = true;
                }
            }

            if (FMMenuTutorialData.Instance() != null)
            {
                // MainProccess ends only when no pack-opening popup, no current main popup and no
                // top info tab popup is showing. Saving Max here makes the next frame set
                // bTutoCheckEnd.
                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.MainProccess)
                {
                    if (MBUIStateManager.Instance.IsLoadedPopup(MBOpenPackPopup.StateName) == false)
                    {
                        if (MBUIStateManager.Instance.IsLoadedPopup(MBOpenPackCharacterPopup.StateName) == false)
                        {
                            MBGlobal.Instance().m_MainFrame.SetBackTouch(false);

                            if (MBMainFrame.m_curPopUp == null || MBMainFrame.m_curPopUp.isActiveAndEnabled == false)
                            {
                                if (MBTopInfomation.Instance != null && !MBTopInfomation.Instance.isOpenTapInfoPopup())
                                {
                                    MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
                                    FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Max);
                                    EventQueue();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on every enable. It handles a pending Channel mission link by starting the game,
    /// removes that link so it fires once, re-applies the competition option and starts another
    /// CheckOptionKeys loop.
    /// </summary>
    public void OnEnable()
    {
        if (null == MBGlobal.Instance().m_MainFrame)
        {
            return;
        }

        CharacterUI.OnDiceLight();

        MBGlobal.Instance().m_MainFrame.PopWaiting();

        foreach (KeyValuePair<MissionSceneLink,bool> kv in MBGlobal.Instance().m_dicMissionLink)
        {
            if (kv.Key == MissionSceneLink.Channel)
            {
                if (kv.Value == true)
                {
                    OnClickedGameStart();
                }
            }
        }
        MBGlobal.Instance().m_dicMissionLink.Remove(MissionSceneLink.Channel);


        if (MBUtil.IsKaKaoEventOnOff(eKaKaoEventType.delete_main_competition_btn))
        {
            MBDesignData.m_CompetitionDesign.status = (int)CompetitionDesign.OnOffType.OFF;
        }
        else
        {
            MBDesignData.m_CompetitionDesign.status = (int)CompetitionDesign.OnOffType.ON;
        }

        StartCoroutine(CheckOptionKeys());
    }

    public void OnDisable()
    {
        
    }
    
    public void OnClickedShowCardNotice()
    {
        m_viewRank.gameObject.SetActive(false);
    }

    public void OnClickedShowRanking()
    {
        m_viewRank.gameObject.SetActive(true);
    }

    public void OpenRankList()
    {

    }


    /// <summary>
    /// Sets the wait room to open in channel mode before the scene change, so the new scene reads
    /// that mode.
    /// </summary>
    public void ChangeMakeRoom()
    {
        Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eChannel;
        MBSceneManager.Instance().ChangeScene(MB_SCENE._012_WAIT_ROOM);
    }

    public void ChangeCompetition()
    {
        MBSceneManager.Instance().ChangeScene(MB_SCENE._030_COMPETITION);
    }
    
    /// <summary>
    /// Sets m_bTcpConnect for Update and, when no TCP connection exists, stores a byte-limited
    /// nickname and connects on channel 0.
    /// </summary>
    public void OnClickedLastGameStart()
    {
        m_bTcpConnect = true;

        if (!MBNetworkTcpManager.Instance().IsConnected())
        {
            MBGamePlayManager.Instance().str_UserName = MBUserInfo.Instance.strNickname;

            // The nickname is cut to NETWORK_UERNAME_LENGTH UTF-8 bytes inside a zeroed buffer one
            // byte longer. With a limit of 4, "abcdef" becomes "abcd" followed by a NUL character.
            // A multibyte character cut at the limit decodes as U+FFFD.
            int i;
            byte[] bytes = Encoding.UTF8.GetBytes(MBGamePlayManager.Instance().str_UserName);
            byte[] newBytes = new byte[MBConst.NETWORK_UERNAME_LENGTH + 1];

            for (i = 0; i < MBConst.NETWORK_UERNAME_LENGTH; ++i)
            {
                newBytes[i] = 0;
            }

            int length = Math.Min(bytes.Length, MBConst.NETWORK_UERNAME_LENGTH);

            for (i = 0; i < length; ++i)
            {
                newBytes[i] = bytes[i];
            }

            MBGamePlayManager.Instance().str_UserName = Encoding.UTF8.GetString(newBytes);

            MBNetworkTcpManager.Instance().Connection(0);
        }
    }

    public void OnClickedGameStartByAchieve()
    {   
        OnClickedGameStart();
	}
    /// <summary>
    /// Guide component from BeginnerGuide; it carries the countdown clock.
    /// </summary>
    private FMMenuTutorial m_beginTuto = null;

    /// <summary>
    /// UpdateTimer enumerator kept so the beginner flow can stop it before the 7 second delay ends.
    /// </summary>
    private IEnumerator m_coTutoUpdate = null;
    /// <summary>
    /// Ends the beginner guide: it hides the clock, stops the pending timer coroutine and the Etc
    /// timer, and then, if the guide object exists, destroys it, stores the per-user guide-seen
    /// flag and opens the game mode popup.
    /// </summary>
    public void OnclickedGamestartTutorial()
    {
        if (null != m_beginTuto)
        {
            m_beginTuto.SetClockVisible(false);
        }

        if (null != m_coTutoUpdate)
        {
            StopCoroutine(m_coTutoUpdate);
            m_coTutoUpdate = null;
        }
        FMUtil.Instance().ForceStopTimer(FMUtil.FM_TIMER_TYPE.Etc);

        if (null != objEventGuide)
        {
            // Unity destroys objects at the end of the frame, so objEventGuide is still non-null
            // inside the ChangeLayerTuto call just after.
            GameObject.Destroy(objEventGuide);
            ChangeLayerTuto(false);

            PlayerPrefs.SetInt(MBSettingData.GetStringWithUID("NewbieSeasonPassGuideView"), 1);
            m_gamemodePopUp = MBUIStateManager.Instance.PushPopupGameMode(m_objRoot.transform);

        }
        else
            return;
    }

    public void OnClickedGameStart()
    {
        // During the Ready step a start click finishes the beginner guide instead of starting a
        // game.
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            OnclickedGamestartTutorial();
            return;
        }

        if (m_gamemodePopUp != null && m_gamemodePopUp.gameObject.activeInHierarchy)
        {
            return;
        }

        // The no-touch collider is created after the bTouchPlayMode check, so a second click
        // while one is pending adds no collider.
        if( bTouchPlayMode )
        {
             return;    
        }

        // A no-touch collider is loaded under m_objRoot for the 0.3 second delay below and
        // destroyed when it ends.
        GameObject objNoTouch = MBUtil.LoadPrefabOrigTransform(MBResConst.BUNDLE_PREFAB_PATH + "NoTouchCollider", this.m_objRoot, true);
            
        bTouchPlayMode = true;
        SetBgCamera(true);

        // The game mode popup opens after 0.3 seconds. When competition design has no open times
        // yet, it is fetched first, and on failure bTouchPlayMode is cleared so a later start can
        // try again.
        MBGlobal.Instance().DelayFunc(0.3f, delegate()
        {
            if (null != objNoTouch)
            {
                GameObject.Destroy(objNoTouch);
            }

            if (MBDesignData.m_CompetitionDesign.open_time.Count == 0)
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCompetitionDesign(new NetResponse(result =>
                {
                    if (result.isSuccess())
                    {
                        bTouchPlayMode = false;
                        m_gamemodePopUp = MBUIStateManager.Instance.PushPopupGameMode(m_objRoot.transform);
                    }
                    else
                    {
                        bTouchPlayMode = false;
                    }
                })));
            }
            else
            {
                bTouchPlayMode = false;
                m_gamemodePopUp = MBUIStateManager.Instance.PushPopupGameMode(m_objRoot.transform);    
            }
            
        });
    }

    /// <summary>
    /// True when either day event is available, when any gameplay event icon is inside its event
    /// time, or when the drop event is available; Start then shows the event start button.
    /// </summary>
    bool IsActiveEventBigBT()
    {
        bool bExp = FMDayEvent.IsAvalibleConEvent();
        bool bCon = FMDayEvent.IsAvalibleExpEvent();

        if (bExp || bCon)
        {
            return true;
        }
        
        if (MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.event_gameplay_icon_season_match) ||
            MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.event_gameplay_icon_challenge) ||
            MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.event_gameplay_icon_friend))
        {
            return true;
        }

        if(FMDropEvent.Instance().IsAvaible())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only during the speed gameplay event and at level 5 or higher.
    /// </summary>
    bool IsSpeedModeEvent()
    {
        if (MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.gamePlay_Event_Icon_speed) && MBUserInfo.Instance.nLevel.Val >= 5)
        {
            return true;
        }

        return false;        
    }

    /// <summary>
    /// True only during the competition event and at or above the competition entry level.
    /// </summary>
    bool IsCompetitionModeEvent()
    {
        if (MBUtil.IsKaKaoEventTimeForEvent(eKaKaoEventType.gameplay_event_icon_competition) && MBUserInfo.Instance.nLevel.Val >= MBDesignData.m_CompetitionDesign.enter_level)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ignores calls within 1 real second of the last accepted one: after an accepted call at 10.0,
    /// a call at 10.6 is dropped and one at 11.1 goes through. With tcpConnect, Update later opens
    /// the wait room; without it, the competition scene opens at once.
    /// </summary>
    private void GameStart(bool tcpConnect = true)
    {
        if (m_fGameStartButtonClickedTime + 1.0f > Time.realtimeSinceStartup)
        {
            return;
        }

        m_fGameStartButtonClickedTime = Time.realtimeSinceStartup;

        if (tcpConnect)
        {
            m_bTcpConnect = true;
        }
        else
        {
            ChangeCompetition();
        }

        // Stores the nickname cut to the same byte limit as OnClickedLastGameStart but starts no
        // connection here.
        if (!MBNetworkTcpManager.Instance().IsConnected())
        {
            MBGamePlayManager.Instance().str_UserName = MBUserInfo.Instance.strNickname;

            int i;
            byte[] bytes = Encoding.UTF8.GetBytes(MBGamePlayManager.Instance().str_UserName);
            byte[] newBytes = new byte[MBConst.NETWORK_UERNAME_LENGTH + 1];

            for (i = 0; i < MBConst.NETWORK_UERNAME_LENGTH; ++i)
            {
                newBytes[i] = 0;
            }

            int length = Math.Min(bytes.Length, MBConst.NETWORK_UERNAME_LENGTH);

            for (i = 0; i < length; ++i)
            {
                newBytes[i] = bytes[i];
            }

            MBGamePlayManager.Instance().str_UserName = Encoding.UTF8.GetString(newBytes);
        }

        if( null != objEventGuide )
        {
            ChangeLayerTuto(false);
        }
    }

    public void OnToggleRanking()
    {
        
    }

    public void OnClickedButton_RankingListDown()
    {
        Action act = delegate()
        {
        };

        MBGlobal.Instance().DelayFunc(0.3f, act );
    }

    public void OnClickedButton_RankingList()
    {
        
    }

    /// <summary>
    /// Opens the ranking guide page in the in-app web view; the target argument is not read.
    /// </summary>
    public void OnClickedToolTip(GameObject target)
    {
        Kakao3.ShowInAppWebView(Kakao3.RankGuideUrl);
    }

    #region tutorialCalllback

    /// <summary>
    /// Acts only while a tutorial guide object exists; true passes the guide and the start button
    /// to MBUtil.ChangeParent.
    /// </summary>
    public void ChangeLayerTuto(bool bChange )
    {
        if (null != objEventGuide)
        {
            if (bChange == true)
            {
                MBUtil.ChangeParent(objEventGuide, m_gameStartBT);
            }
            else
            {
                if (null != m_objTutoOriParent)
                {
                    MBUtil.ChangeParent(m_objTutoOriParent, m_gameStartBT);
                }
            }
        }
    }

    /// <summary>
    /// Saving FreeCardResult lets OnStart show the starting promotions and lets MenuTutorialCheck
    /// move the step to Max.
    /// </summary>
    public void DestroyTutoObj()
    {
        if (null != objEventGuide)
        {
            GameObject.Destroy(objEventGuide);
        }

        FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.FreeCardResult);
    }

    /// <summary>
    /// Turns off the shop button tutorial effect and shows the second shop balloon at the given
    /// target. It needs objEventGuide from ShopTutorial or IngameResultTutorial.
    /// </summary>
    public void ShopNextTuto(GameObject Target)
    {
        ChangeLayerShopTuto(false);

        FMMenuTutorial pTuto = objEventGuide.GetComponent<FMMenuTutorial>();
        pTuto.StartBalloon(FM_MENU_TUTOBALLOON.shop_1, EventTutoBalloonType.RightDown, Target, new Vector3(-140f, 140f), MBText.tutorial_force_shop_land_btn, true, true, 3.0f, UIBasicSprite.Flip.Nothing, 0.5f, new Vector3(-84, -131, 0));
    }

    /// <summary>
    /// Acts only while a guide object exists; true pairs the guide with the shop button and shows
    /// the shop tutorial effect, and false hides that effect.
    /// </summary>
    public void ChangeLayerShopTuto(bool bChange)
    {
        if (null != objEventGuide)
        {
            if (bChange == true)
            {
                MBUtil.ChangeParent(objEventGuide, BottomBtnGroup.ShopButton.gameObject);
                BottomBtnGroup.ShopToturialEffectAnim.gameObject.SetActive(true);
            }
            else
            {
                if (null != m_objTutoOriParent)
                {
                    MBUtil.ChangeParent(m_objTutoOriParent, BottomBtnGroup.ShopButton.gameObject);
                }
                BottomBtnGroup.ShopToturialEffectAnim.gameObject.SetActive(false);
            }
        }
    }
    #endregion tutorialCalllback
    #region TEST

    public void PlayEventPopup()
    {
    }

    /// <summary>
    /// Opens the Event2 popup and moves it and its children to the UI camera layer.
    /// </summary>
    public void PlayEvent2Popup()
    {
        FMPopupEvent2 pEvent = MBUIStateManager.Instance.PushEvent2Popup();
        MBUtil.SetLayerIncludeChild(pEvent.gameObject, (int)MB_CAMERA_LAYER.MB_UI);
    }
    #endregion TEST 

    #region BeginnerTimer

    /// <summary>
    /// Truncates the remaining time to whole seconds for the clock; at 0 or below the beginner
    /// guide ends as if the start button were pressed. For example, 2.7 shows "2", and 0.4 becomes
    /// 0 and ends the guide.
    /// </summary>
    public void UpdateClockCheck( double _dUpdateTime )
    {
        int nCheck = (int)_dUpdateTime;
        if (nCheck <= 0)
        {
             OnclickedGamestartTutorial();
        }
        else
        {
            if (null != m_beginTuto)
            {
                m_beginTuto.SetClockText(nCheck.ToString());
            }
        }
    }

    /// <summary>
    /// After 7 real seconds shows the clock, stores the guide-seen flag and starts an Etc timer of
    /// EVENT_GUIDE_REMAINTIME whose callback drives UpdateClockCheck.
    /// </summary>
    IEnumerator UpdateTimer()
    {
        yield return new WaitForSecondsRealtime(7.0f);

        if (null != m_beginTuto)
            m_beginTuto.SetClockVisible(true);

        PlayerPrefs.SetInt(MBSettingData.GetStringWithUID("NewbieSeasonPassGuideView"), 1);
        FMUtil.Instance().AddTimer(FMUtil.FM_TIMER_TYPE.Etc, MBConst.EVENT_GUIDE_REMAINTIME, delegate (double _remainTime)
        {
            UpdateClockCheck(_remainTime);

        });
    }

    #endregion BeginnerTimer

    /// <summary>
    /// Loads the beginner guide under m_objRoot and makes sure the start button collider is on so
    /// it can be clicked. It shows a title balloon that steps on to a balloon at the start button,
    /// then starts the countdown coroutine.
    /// </summary>
    public void BeginnerGuide()
    {
        objEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "FMMenuTutoGuide_190611", m_objRoot, true);

        if (null != m_gameStartBT)
        {
            BoxCollider boxCollider = m_gameStartBT.transform.GetComponent<BoxCollider>();
            if (null != boxCollider)
            {
                boxCollider.enabled = true;
            }
        }

        MBUtil.SetLayerIncludeChild(objEventGuide, (int)MB_CAMERA_LAYER.MB_UI);

        m_beginTuto = objEventGuide.GetComponent<FMMenuTutorial>();

        m_beginTuto.StartTitleBalloon(FM_MENU_TUTOBALLOON.Scene010_0, 1.0f, null, new Vector3(0, 0), MBText.tutorial_menu_main_center_new2, true, false);
        m_beginTuto.SetAutoNextStep(FM_MENU_TUTOBALLOON.Scene010_1, EventTutoBalloonType.RightDown, m_gameStartBT, new Vector3(86f, 322f - 161), MBText.tutorial_menu_main_start_btn_new2, true, true, 1.0f,UIBasicSprite.Flip.Horizontally,0.5f, true, null, new Vector3(221f, -123f, 0f), new Vector3(-352f, 16f, 0f));
        // The enumerator is kept so OnclickedGamestartTutorial can stop it.
        m_coTutoUpdate = UpdateTimer();
        StartCoroutine(m_coTutoUpdate);    
    }

    #region GameMode
    /// <summary>
    /// Original mode waits as room owner with the Rank match type; speed mode below differs only in
    /// using Normal. Both clear the competition flag before moving to the wait room.
    /// </summary>
    public void OnClickedOriginalMode()
    {
		MBGlobal.Instance ().IsCompetition = false;
		FMMatchingInfo.Instance ().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank;
        FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
        MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);    
    }

    public void OnClickedSpeedMode()
    {   
        MBGlobal.Instance().IsCompetition = false;
        FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
        FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal;
        MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
	}
    #endregion GameMode

    #region Competition

    /// <summary>
    /// Below the entry level a 3 second auto-close popup shows a message built with that level;
    /// otherwise GameStart(false) opens the competition scene.
    /// </summary>
    public void OnClickedCompetitionMode()
    {
        if( MBUserInfo.Instance.nLevel.Val < MBDesignData.m_CompetitionDesign.enter_level )
        {
            MBUIStateManager.Instance.PushPopupBasic0BtnAutoClose( string.Empty, string.Format("(c)계정레벨 {0} 부터 이용가능합니다.",MBDesignData.m_CompetitionDesign.enter_level),3,true);
        }
        else
        {
            GameStart( false );
        }    
    }


    public void OnClickedCompetitionModeTimeOff()
    {
        MBUIStateManager.Instance.PushPopupBasic0BtnAutoClose( string.Empty, "[텍스트없음]이용 시간이 아닙니다.", 3f, true);
    }

    #endregion Competition

    public void OnClickedSpeedModeOffBtn()
    {
        MBUIStateManager.Instance.PushPopupBasic0BtnAutoClose(string.Empty, MBText.start_button_popup_speed_under_level, 3.0f, true);	
    }

    #region NickChange

    /// <summary>
    /// Ignores the click while price info is loading or while the nickname popup is showing.
    /// </summary>
    public void OnClickedNickChange()
    {
        if (isCheckingNickChange)
            return;

        if (popup_nickChange != null && popup_nickChange.gameObject.activeSelf == true)
            return;

        StartCoroutine(CheckNickChangeInfo());
    }
    
    private bool isCheckingNickChange = false;

    /// <summary>
    /// Waits for the price info request, then opens the popup. On failure the last stored values
    /// are used, which start as not free with type 0 and price 0.
    /// </summary>
    IEnumerator CheckNickChangeInfo()
    {
        isCheckingNickChange = true;
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncChangeNicknameByItem(new NetResponse(result =>
        {
            if (result.isSuccess())
            {
                int isFree = result.retdata["is_free"].AsInt;
                m_bNickChangeFree = (isFree == 1);
                m_nNickChangePriceType = result.retdata["price_type"].AsInt;
                m_nNickChangePrice = result.retdata["price"].AsInt;
            }
        })));

        nicknameRetCode.contents = 0;

        
        // Only a GOLD item type gives a gold price; every other type, the default 0 included, is
        // charged in diamonds.
        MB_SHOP_TYPE_ITEM itemType = (MB_SHOP_TYPE_ITEM)m_nNickChangePriceType;

        MB_SHOP_TYPE_PRICE priceType = MB_SHOP_TYPE_PRICE.DIAMOND;
        if (itemType == MB_SHOP_TYPE_ITEM.GOLD)
        {
            priceType = MB_SHOP_TYPE_PRICE.GOLD;

        }
        else if(itemType == MB_SHOP_TYPE_ITEM.DIAMOND)
        {
            priceType = MB_SHOP_TYPE_PRICE.DIAMOND;         
        }

        OpenNickChange(m_bNickChangeFree, priceType, m_nNickChangePriceType, m_nNickChangePrice);

        // The guard is cleared only after the popup is open, so a second click in between is
        // ignored.
        isCheckingNickChange = false;
    }

    /// <summary>
    /// Opens the nickname popup. Its confirm button first runs the purchase check, at price 0 when
    /// free, then validates the entered name on the client and finally sends the change request.
    /// </summary>
    public void OpenNickChange(bool is_free, MB_SHOP_TYPE_PRICE priceType, int price_type, int price)
    {
        string nickName = string.Empty;
        popup_nickChange = MBUtil.PushNickNameChangePopup( price );
        popup_nickChange.m_onBtn0 = delegate()
        {
            MBUtil.CheckForBuy_OnlyNtf(priceType, is_free ? 0 : price, delegate()
            {
                // Reads the entered name from response field 6 of the popup, with an empty string
                // as default.
                nickName = popup_nickChange.m_msgResponse.GetData(6, string.Empty);
                
                
                // Client checks run in order, length, allowed characters, then slang, and the
                // first failure shows its popup without any request.
                if( false == MBUtil.CheckNameLength(nickName))
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_input_text_error_title, MBText.popup_input_text_error_message_novalue, 2, 34, false, true, false);
                }
                else if( false == MBUtil.CheckAvailablecharacters(nickName))
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_input_text_error_title, MBText.popup_input_text_error_message_banned, 2, 34, false, true, false);
                }
                else if( false == MBUtil.CheckSlang(nickName))
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_input_text_error_title, MBText.popup_input_text_error_message_banned, 2, 34, false, true, false);
                }
                else
                {
                    StartCoroutine(MBNetworkHTTP.Instance().RequestFuncChangeNicknameByItem(nickName, nicknameRetCode, new NetResponse(result =>
                    {
                        // Any return code other than 1 shows an error popup; codes outside 1100 to
                        // 1103 show it with an empty message.
                        if (nicknameRetCode.contents != 1)
                        {
                            string title = MBText.popup_input_text_error_title;
                            string message = string.Empty;

                            switch (nicknameRetCode.contents)
                            {
                                case 1100:
                                    message = MBText.popup_input_text_error_message_length;
                                    break;
                                case 1101:
                                    message = MBText.popup_input_text_error_message_specialSymbol;
                                    break;
                                case 1102:
                                    message = string.Format(MBText.popup_input_text_error_message_exist, nickName);
                                    break;
                                case 1103:
                                    message = MBText.popup_input_text_error_message_banned;
                                    break;
                            }

                            MBUIStateManager.Instance.PushPopupBasic1BtnOk(title, message, 2, 34, false, true, false);
                        }
                        else if (result.isSuccess())
                        {
                            // The server returns the new balance of the currency spent, which
                            // replaces the local gold or diamond count and the top bar value.
                            int nPriceType = result.retdata["price_type"].AsInt;
                            int nItemCnt = result.retdata["current_item_cnt"].AsInt;

                            MB_SHOP_TYPE_ITEM eType = (MB_SHOP_TYPE_ITEM)nPriceType;
                            if (eType == MB_SHOP_TYPE_ITEM.GOLD)
                            {
                                MBUserInfo.Instance.nGold.Val = nItemCnt;
                                MBTopInfomation.Instance.RefreshGold(nItemCnt);
                            }
                            else if (eType == MB_SHOP_TYPE_ITEM.DIAMOND)
                            {
                                MBUserInfo.Instance.nDiamond.Val = nItemCnt;
                                MBTopInfomation.Instance.RefreshDiamond(nItemCnt);
                            }


                            MBUserInfo.Instance.strNickname = nickName;
                            MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format(MBText.popup_input_change_name_success, MBUserInfo.Instance.strNickname), true);

                            if (m_viewRank != null)
                            {
                                m_viewRank.RefreshRankView();
                            }
                        }

                        // The popup closes after every server reply, error replies included.
                        if (popup_nickChange != null && popup_nickChange.gameObject.activeInHierarchy)
                        {
                            popup_nickChange.CloseStart();
                        }
                    })));
                }
            });
        };
        popup_nickChange.SetHttpData(is_free, price_type, price);
    }

    #endregion NickChange

    /// <summary>
    /// Destroys the screenshot texture object, clears the reference and hides the widget;
    /// ScreenShotBG must be assigned.
    /// </summary>
    public void DestroyScreenShot()
    {
        GameObject.Destroy(ScreenShotBG.mainTexture);
        ScreenShotBG.mainTexture = null;
        ScreenShotBG.enabled = false;
    }

    /// <summary>
    /// Shows the ranking and 3D lobby objects and puts the character back to idle; DisableLobby
    /// hides the same two objects without touching the character.
    /// </summary>
    public void EnableLobby()
    {
        RankingObj.SetActive(true);
        Lobby3D.SetActive(true);
        CharacterUI.Idle();
    }
    public void DisableLobby()
    {
        RankingObj.SetActive(false);
        Lobby3D.SetActive(false);
    }

    /// <summary>
    /// Sets the IMGUI content color to black on each GUI pass.
    /// </summary>
    void OnGUI()
    {
        Rect r = new Rect(0, MBConst.GAME_HEIGHT - 100, 200, 100);
        r.y += 200f;
        GUI.contentColor = Color.black;
    }
}
