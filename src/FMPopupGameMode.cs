/*
 * Runs the game-mode popup, which offers season match, challenge and friendly match, and on a
 * choice switches to the scene for that match type. SetInfo is the entry point: it attaches the
 * popup, sets each mode's badge and banner image, reads the challenge windows from competition
 * design data, and starts a pending tutorial. A Challenge timer in FMUtil calls UpdateTimer on
 * each tick. Once the countdown reaches zero, UpdateTimer runs CheckChellengeOpenTime again.
 * Tutorial steps advance through NextTutorial, which is also the balloon's confirm callback, so
 * each confirm moves one step forward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMPopupGameMode : MBPopupLayer {

    [Header("시즌매치")]
    public UISprite m_sprSeasonEvent;
    /// <summary>
    /// Season-match banner image, downloaded from a drop-event URL or a Kakao gameplay event URL.
    /// </summary>
    public UITexture  m_textureSeasonOptionKey;

    [Header("챌린지")]
    public GameObject m_objChallengeEvent;
    /// <summary>
    /// CheckOpenText shows only one of the open and closed panels, chosen by bChellengeOpen.
    /// </summary>
    public GameObject m_objChallengeOpen;
    public GameObject m_objChallengeClose;
    /// <summary>
    /// Shows the open window as "start ~ end" using the design-data display strings.
    /// </summary>
    public UILabel m_labelChallengeOpenTime;
    /// <summary>
    /// While closed, shows the formatted upcoming index followed by the remaining-time string.
    /// </summary>
    public UILabel m_labelChallengeCloseTime;

    
    /// <summary>
    /// Challenge banner image. SetChellengeMode shows it only while a window is open.
    /// </summary>
    public UITexture  m_textureChallengeOptionKey;

    bool isTodayGameDone = false;

    

    /// <summary>
    /// idx of the design-data window that is open now, or -1 after a check that finds none.
    /// </summary>
    int m_nOpenIdx = 0;
    /// <summary>
    /// idx of the next window to open, or -1 when there is none. CheckOpenText formats it plus one,
    /// so idx 2 is shown as 3.
    /// </summary>
    int m_nSoonOpenIdx = 0;
    /// <summary>
    /// Display strings of the open window. They are cleared at the start of every check, so they
    /// are empty while closed.
    /// </summary>
    string strOpenTime = "";
    string strCloseTime = "";
   double m_dRemainOpenTime = 0;

    [Header("친구 대전 ")]
    public UITexture m_textureFriendlyDropEvent;
    /// <summary>
    /// The single object moved to the tutorial layer in step 1 of the beginner guide.
    /// </summary>
    public GameObject m_obtutorialTarget;

    /// <summary>
    /// Set after a successful design-data request. If a later check still finds no upcoming window,
    /// the game restarts instead of requesting again.
    /// </summary>
    bool bServerCall = false;


    /// <summary>
    /// Resource path of the popup prefab, built from the UI popup folder.
    /// </summary>
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_GameMode_190619";


    public override void OnClickedBackKey()
    {
        // During the beginner guide or the game-mode tutorial, back offers to quit the app instead
        // of closing the popup. Otherwise it acts like the close button.
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.GameMode)
        {
            MBBasicBtn2Popup msgbox = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
            // Gives the confirm box panel depth 5000 and sortingOrder 12, so it draws above panels
            // with lower values.
            msgbox.transform.GetComponent<UIPanel>().depth = 5000;
            msgbox.transform.GetComponent<UIPanel>().sortingOrder = 12;
            msgbox.m_onBtn0 = () => {
                Application.Quit();
            };
        }
        else
        {
            OnclickedXBtn();
        }

    }

    #region TUTORIAL
    /// <summary>
    /// Balloon prefab instance shared by both tutorial flows. It is loaded on the first step and
    /// destroyed on the last.
    /// </summary>
    GameObject m_objTutorial;
    /// <summary>
    /// Guide component of the balloon. It stays null until the balloon loads.
    /// </summary>
    FMTutorialGuide m_tutoguide = null;
    /// <summary>
    /// Step number, starting at 1. NextTutorial increments it before dispatching, so setting 0 and
    /// then calling NextTutorial shows step 1.
    /// </summary>
    int m_nTutorialIdx = 0;

    [Header("Tutorial Guide")]
    public GameObject m_objTutorialTarget;
    public GameObject m_objTutorialTarget2;
    public GameObject m_objTutorialTarget3;
    #endregion

    /// <summary>
    /// Channel-event marker, toggled by CheckChannelEvent from FMMatchingInfo.
    /// </summary>
    public GameObject m_objChannelEvent; 
    public UILabel m_labelChannelEvent;


    public void SetInfo(Transform _parent)
    {
        // Places the popup under the given parent with zero local offset and unit scale, and gives
        // it a 0.3 s pop duration.
        transform.parent = _parent;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        m_fPopDuration = 0.3f;

        SetSeasonMode();
        SetFriendlyMode();

        // This must run before SetChellengeMode, because the challenge image depends on the
        // bChellengeOpen value it sets.
        CheckChellengeOpenTime();
        SetChellengeMode();

        Debug.Log1("FMMenuTutorialData.Instance().GetTutorialStep()" + FMMenuTutorialData.Instance().GetTutorialStep());
        // The beginner guide takes priority over the game-mode tutorial. Only the beginner path
        // starts the countdown that enters season match on its own.
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            m_nTutorialIdx = 0;
            NextTutorial();
            m_coTutoUpdate = StartCoroutine(IEUpdateTimer());
            
        }

        else if(!MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.GameMode))
        {
            // Marking GameMode as the current tutorial also makes OnClickedBackKey offer quit.
            MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.GameMode;
            m_nTutorialIdx = 0;
            NextTutorial();
        }

    }

    /// <summary>
    /// True while the current time falls inside a design-data window. CheckOpenText and
    /// SetChellengeMode read it to decide what to show.
    /// </summary>
    bool bChellengeOpen = false;
    

    public void NextTutorial()
    {
        // Incremented before the dispatch, so each confirm callback shows the following step of
        // whichever flow is active.
        m_nTutorialIdx++;
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            BeginerGuide();
        }

        else
        {
            SetTutorial();
        }
    }

    public void UpdateClockCheck(double _dUpdateTime)
    {
        // Remaining seconds are truncated to int, so 0.7 becomes 0 and enters season match at
        // once. Any value above zero shows whole seconds on the guide's clock.
        int nAddTimeSum = (int)_dUpdateTime;
        if (nAddTimeSum <= 0)
        {
            OnclickedSeasonMatch();
        }

        
        else
        {
            if (m_tutoguide != null)
                m_tutoguide.SetClockText(nAddTimeSum.ToString());
        }
    }
    /// <summary>
    /// Handle of the delay coroutine, kept so OnclickedSeasonMatch can stop it before the countdown
    /// is registered.
    /// </summary>
    Coroutine m_coTutoUpdate = null;
    IEnumerator IEUpdateTimer()
    {
        // WaitForSecondsRealtime uses unscaled time, so the 3 s delay ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(3.0f);

        if (m_tutoguide != null)
            m_tutoguide.SetClockVisible(true);

        
        // Registers a countdown of EVENT_GUIDE_REMAINTIME on the Etc timer. Each tick goes to
        // UpdateClockCheck, which enters season match when it reaches zero.
        FMUtil.Instance().AddTimer(FMUtil.FM_TIMER_TYPE.Etc, MBConst.EVENT_GUIDE_REMAINTIME, _remainTime => UpdateClockCheck(_remainTime));
    }

    void BeginerGuide()
    {
        // The beginner guide has two steps. Step 1 highlights m_obtutorialTarget with a left
        // balloon and a background. Step 2 removes the balloon.
        string tuto_prefab_path = "Tutorial_balloon_190611";
        if (m_objTutorial == null)
        {
            // The balloon is loaded under this popup, and it and its children are moved to layer
            // 10.
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + tuto_prefab_path, base.gameObject, true);
            MBUtil.SetLayerIncludeChild(m_objTutorial, 10);
            if (m_objTutorial != null)
            {
                m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
            }
        }

        Vector3 vec = new Vector3(100.0f, 100.0f, 100.0f);
        Vector3 vec2 = new Vector3(100.0f, 100.0f, 100.0f);
        // The balloon's confirm button calls NextTutorial, which moves to the following step.
        Action callbackYes = () =>{ NextTutorial();  };
               
       switch (m_nTutorialIdx)
       {

           case 1: //홈버튼 클릭 안내  
               vec = new Vector3(235f, -35f, 0.0f);
               vec2 = new Vector3(-397f, 126f, 0.0f);
               List<GameObject> gameobjs = new List<GameObject>();
               gameobjs.Add(m_obtutorialTarget);
               m_tutoguide.SetChangeLayer(gameobjs);
               m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, vec, true, vec2, MBText.tutorial_force_main_mode_list_btn, callbackYes, false);
               
               m_tutoguide.SetBg(true);
               m_tutoguide.SetBackgroundColor(true);
               break;
           
           case 2://튜토리얼 끝
               // This step only removes the balloon. The Etc countdown and the delay coroutine are
               // stopped only in OnclickedSeasonMatch.
               if (m_objTutorial != null)
               {
                   GameObject.Destroy(m_objTutorial);
               }

               break;
       
       
       }
    }
        

    void SetTutorial()
    {
        // The game-mode tutorial has four steps. Steps 1 to 3 each highlight one mode button with
        // a balloon, and step 4 finishes the tutorial.
        string tuto_prefab_path = "Tutorial_balloon";
        if (m_objTutorial == null)
        {
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + tuto_prefab_path, base.gameObject, true);
            MBUtil.SetLayerIncludeChild(m_objTutorial, 10);
            if (m_objTutorial != null)
            {
                m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
            }
        }

        Vector3 vec = new Vector3(100.0f, 100.0f, 100.0f);
        // vec2 is never reassigned in this method, so every balloon here gets (100,100,100) as its
        // second position.
        Vector3 vec2 = new Vector3(100.0f, 100.0f, 100.0f);
        Action callbackYes = () =>{ NextTutorial();  };
        switch (m_nTutorialIdx)
        {
            case 1:
                vec = new Vector3(235f, -35f, 0);
                List<GameObject> gameobjs = new List<GameObject>();
                gameobjs.Add(m_objTutorialTarget);
                m_tutoguide.SetChangeLayer(gameobjs);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, vec, false, vec2, MBText.event_mode_step1_tch, callbackYes, true);
                m_tutoguide.SetBg(true);
                m_tutoguide.SetBackgroundColor(true);
                // Turning off the highlighted button's collider stops taps on it from starting
                // that mode while the balloon is shown.
                m_objTutorialTarget.GetComponent<BoxCollider>().enabled = false;
                break;
            case 2:
                vec = new Vector3(-318, -35f, 0);
                gameobjs = new List<GameObject>();
                gameobjs.Add(m_objTutorialTarget2);
                m_tutoguide.SetChangeLayer(gameobjs);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, vec, false, vec2, MBText.event_mode_step2_tch, callbackYes, true);
                m_tutoguide.SetBackgroundColor(true);
                m_objTutorialTarget2.GetComponent<BoxCollider>().enabled = false;
                break;
            case 3:
                vec = new Vector3(235f, -35f, 0f);
                gameobjs = new List<GameObject>();
                gameobjs.Add(m_objTutorialTarget3);
                m_tutoguide.SetChangeLayer(gameobjs);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, vec, false, vec2, MBText.event_mode_step3_tch, callbackYes, true, true);
                m_tutoguide.SetBackgroundColor(true);
                m_objTutorialTarget3.GetComponent<BoxCollider>().enabled = false;
                break;
            case 4:
                // Turns the three mode buttons back on before the tutorial is saved and the
                // balloon is removed.
                m_objTutorialTarget.GetComponent<BoxCollider>().enabled = true;
                m_objTutorialTarget2.GetComponent<BoxCollider>().enabled = true;
                m_objTutorialTarget3.GetComponent<BoxCollider>().enabled = true;
                // Saves step -1 for the GameMode tutorial and sets the current state to Max, so
                // OnClickedBackKey's tutorial check no longer matches unless the beginner step is
                // Ready.
                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.GameMode, -1);
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                if (m_objTutorial != null)
                {
                    GameObject.Destroy(m_objTutorial);

                }

                break;
        }
    }

    //업데이트로 돌아가는 타이머메서드
    public void UpdateTimer(double _dRemainTimer)
    {
        // Challenge timer callback. Both branches do the same thing. At zero or below, it runs the
        // window check again to find the new state. Otherwise it refreshes the text and image
        // using the remaining seconds.
        if (bChellengeOpen)
        {
            

            if (_dRemainTimer <= 0)
            {
                CheckChellengeOpenTime();
            }

            else
            {
                CheckOpenText(_dRemainTimer);
                SetChellengeMode();
            }
        }
        else
        {
            if (_dRemainTimer <= 0)
            {
                CheckChellengeOpenTime();
            }

            else
            {
                CheckOpenText(_dRemainTimer);
                SetChellengeMode();
            }
        }
    }

    //비활성화될때 실행 ->타이머종료
    private void OnDisable()
    {
        // Stops the challenge countdown whenever the popup is disabled. The Etc tutorial timer is
        // left untouched.
        FMUtil.Instance().ForceStopTimer(FMUtil.FM_TIMER_TYPE.Challenge);
    }

    public void CheckChellengeOpenTime()
    {
        // Looks for the first window in open_time where start <= now <= end, and counts down to
        // its end. If none is open, it counts down to the first window that starts after now. If
        // there is none, it asks the server once. Example: with now 1000 and window 900–1600, a
        // 600 s timer is set.
        strOpenTime = string.Empty;
        strCloseTime = string.Empty;

        // -1 marks that no open window has been found yet.
        m_nOpenIdx = -1;


        double nCurrUnixTime = FMUtil.Instance().UtilTimer.UnixTimeNow();//현재시간 타임스탬프기록
        double nOpenCurrUnixTime = 0;
        // Cancels the previous challenge countdown before a new one is registered below.
        FMUtil.Instance().ForceStopTimer(FMUtil.FM_TIMER_TYPE.Challenge);//예약된 타이머중지


        if (MBDesignData.m_CompetitionDesign.open_time != null && MBDesignData.m_CompetitionDesign.open_time.Count > 0)
        {
            bChellengeOpen = false;
            // Entries are checked in enumeration order, and the first one containing now is used.
            foreach (var item in MBDesignData.m_CompetitionDesign.open_time)
            { 
                if (item.Value.stmp_starttime <= nCurrUnixTime)//starttime이 현재시간보다 같거나 작음
                {
                    if (item.Value.stmp_endtime >= nCurrUnixTime)//endtime이 현재시간보다 크거나 같음
                    {
                        bChellengeOpen = true;
                        m_nOpenIdx = item.Value.idx;
                        strOpenTime = item.Value.str_starttime;
                        strCloseTime = item.Value.str_endtime;
                        nOpenCurrUnixTime = item.Value.stmp_endtime;
                        break;
                    }

                }
            }
        }

        if (bChellengeOpen)
        {
            
            // Seconds left until the window ends. For example, end 1600 and now 1000 give 600.
            double dotalTimeStamp = nOpenCurrUnixTime - nCurrUnixTime;      
            FMUtil.Instance().AddTimer(FMUtil.FM_TIMER_TYPE.Challenge, dotalTimeStamp, _remainTime => UpdateTimer(_remainTime));//남은시간을 종합하여 업데이트타이머에 보냄
            // Calling UpdateTimer here fills the panel right away instead of waiting for the first
            // tick.
            UpdateTimer(dotalTimeStamp);
        }

        else
        {
            if (m_nOpenIdx == -1)
            {
                m_nSoonOpenIdx = -1;
                double nOpenCurTime = 0;
                // Takes the first window in enumeration order whose start is after now. That is
                // the nearest one only if entries are ordered by start time.
                foreach (var item in MBDesignData.m_CompetitionDesign.open_time)
                {
                    if (item.Value.stmp_starttime > nCurrUnixTime)
                    {
                        m_nSoonOpenIdx = item.Value.idx;
                        nOpenCurTime = item.Value.stmp_starttime;
                        break;
                    }
                }

                if (m_nSoonOpenIdx == -1)
                {
                    // The first time no upcoming window is found, the design data is requested
                    // again. If the reply has open_remain_timestamp above zero, that many seconds
                    // are counted down with m_nSoonOpenIdx set to 0, which displays as 1.
                    if (bServerCall == false)
                    {
                       
                        // The request runs on the main frame's coroutine runner, so it keeps going
                        // even if this popup's object is deactivated.
                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCompetitionDesign(new NetResponse((result) => {
                            if (result.isSuccess())
                            {
                                bServerCall = true;
                                if (MBDesignData.m_CompetitionDesign.open_remain_timestamp > 0)
                                {
                                    FMUtil.Instance().AddTimer(FMUtil.FM_TIMER_TYPE.Challenge, MBDesignData.m_CompetitionDesign.open_remain_timestamp, _remainTime => UpdateTimer(_remainTime));
                                    m_nSoonOpenIdx = 0;
                                    UpdateTimer(MBDesignData.m_CompetitionDesign.open_remain_timestamp);
                                }
                            }
                        })));
                    
    
                    }

                    else
                    {
                        // The data was already fetched once and there is still no upcoming window,
                        // so the game restarts.
                        MBUtil.RestartGame();
                    }

                }
                else
                {
                    // Countdown to the next start. For example, start 2000 and now 1000 give 1000
                    // s. When it reaches zero, UpdateTimer runs this check again, which then finds
                    // the window open.
                    double dotalTimeStamp = nOpenCurTime - nCurrUnixTime;

                    FMUtil.Instance().AddTimer(FMUtil.FM_TIMER_TYPE.Challenge, dotalTimeStamp, _remainTime => UpdateTimer(_remainTime));
                    UpdateTimer(dotalTimeStamp);
                }
               
            }

            else
            {
                bChellengeOpen = true;
            }

        }
    }
    
    //전체시간 표시
    public void CheckOpenText(double _remainTime = 0)
    {
        // Hides both panels first, so only the one matching bChellengeOpen is shown afterwards.
        if (m_objChallengeOpen != null)
            m_objChallengeOpen.SetActive(false);
        if (m_objChallengeClose != null)
            m_objChallengeClose.SetActive(false);
        if (bChellengeOpen)
        {
            if (m_objChallengeOpen != null)
                m_objChallengeOpen.SetActive(true);

            if (m_labelChallengeOpenTime != null)
            {
                m_labelChallengeOpenTime.text = strOpenTime + " ~ " + strCloseTime;
            }
        }
        else
        {
            if (m_objChallengeClose != null)
                m_objChallengeClose.SetActive(true);
            // For example, m_nSoonOpenIdx 2 with 3661 s left formats the text with 3, then appends
            // GetRemainTimeString(3661).
            if (m_labelChallengeCloseTime != null)
                m_labelChallengeCloseTime.text = string.Format(MBText.competition_time_text1, (m_nSoonOpenIdx + 1)) + " " + FMUtil.Instance().UtilTimer.GetRemainTimeString(_remainTime);

        }

        if (m_objChallengeEvent != null)
            m_objChallengeEvent.SetActive(false);
        // The event marker shows when the competition needs no ticket or adds ladder win trophies.
        // Both conditions are read from design data on every refresh.
        if (MBDesignData.m_CompetitionDesign.game_use_ticket == 0 || MBDesignData.m_CompetitionDesign.add_ladder_win_trophy > 0)//게임유즈티켓이 0이거나 add_ladder_win가 0보다 클때
        {
            if (m_objChallengeEvent != null)
                m_objChallengeEvent.SetActive(true);
        }
    }

    //챌린지 이미지 변경
    public void SetChellengeMode()
    {
        // A banner is shown only while the window is open. The drop-event URL takes priority over
        // the Kakao event. Every UpdateTimer call with time left reaches here, so each one starts
        // another download when a URL is found.
        if (bChellengeOpen)
        {
            if (FMDropEvent.Instance().IsAvaible())
            {
                var url = FMDropEvent.Instance().GetchSelectUrl();
                // A null drop-event URL hides the banner instead of downloading.
                if (url == null)
                {
                    if (m_textureChallengeOptionKey != null)
                        m_textureChallengeOptionKey.gameObject.SetActive(false);
                }
                else
                {
                    if (m_textureChallengeOptionKey != null)
                        m_textureChallengeOptionKey.gameObject.SetActive(true);
                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_textureChallengeOptionKey, url));
                }
            }

            else
            {
                eKaKaoEventType eventKey = eKaKaoEventType.event_gameplay_icon_challenge;
                if (false == MBUtil.IsKaKaoEventTimeForEvent(eventKey))
                {
                    if (m_textureChallengeOptionKey != null)
                        m_textureChallengeOptionKey.gameObject.SetActive(false);
                }
                else
                {
                    if (m_textureChallengeOptionKey != null)
                        m_textureChallengeOptionKey.gameObject.SetActive(true);
                    List<KakaoOptionParamGameplay> itemKakaoGameplay = MBUtil.GetKakaoGamePlayEvent(eventKey);
                    if (null != itemKakaoGameplay)
                    {
                        for (int i = 0; i < itemKakaoGameplay.Count; ++i)
                        {
                            if (itemKakaoGameplay[i].m_strKey == "playmodeselect")
                            {
                                string url = itemKakaoGameplay[i].m_strUrl;
                                if (url != "http://")
                                {
                                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_textureChallengeOptionKey, url));
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (m_textureChallengeOptionKey != null)
                m_textureChallengeOptionKey.gameObject.SetActive(false);
        }
    }

    //친구 대전 이미지 변경
    public void SetFriendlyMode()
    {
        // Uses the same priority as the challenge banner, the drop event before the Kakao event,
        // but does not depend on the challenge being open.
        if (FMDropEvent.Instance().IsAvaible())
        {
            var url = FMDropEvent.Instance().GetchSelectUrl();
            if (url == null)
            {
                m_textureFriendlyDropEvent.gameObject.SetActive(false);
                return;
            }
            if (m_textureFriendlyDropEvent != null)
                m_textureFriendlyDropEvent.gameObject.SetActive(true);
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_textureFriendlyDropEvent, url));
        }

        else
        {
            eKaKaoEventType eventKey = eKaKaoEventType.event_gameplay_icon_friend;
            if (false == MBUtil.IsKaKaoEventTimeForEvent(eventKey))
            {
                if (m_textureFriendlyDropEvent != null)
                    m_textureFriendlyDropEvent.gameObject.SetActive(false);
            }
            else
            {
                if (m_textureFriendlyDropEvent != null)
                    m_textureFriendlyDropEvent.gameObject.SetActive(true);
                List<KakaoOptionParamGameplay> itemKakaoGameplay = MBUtil.GetKakaoGamePlayEvent(eventKey);
                if (null != itemKakaoGameplay)
                {
                    for (int i = 0; i < itemKakaoGameplay.Count; ++i)
                    {
                        if (itemKakaoGameplay[i].m_strKey == "playmodeselect")
                        {
                            string url = itemKakaoGameplay[i].m_strUrl;
                            if (url != "http://")
                            {
                                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_textureFriendlyDropEvent, url));
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    //채널 이벤트
    private void CheckChannelEvent()
    {
        // The marker follows FMMatchingInfo's channel-event flag each time SetSeasonMode runs.
        if (FMMatchingInfo.Instance().IsChannelEvent())
        {
            if (m_objChannelEvent != null)
                m_objChannelEvent.SetActive(true);
        }
        else
        {
            if (m_objChannelEvent != null)
                m_objChannelEvent.SetActive(false);
        }
    }

    //시즌매치 설정
    public void SetSeasonMode()
    {
        CheckChannelEvent();

        bool bAvail_Con = FMDayEvent.IsAvalibleConEvent();
        bool bAvail_Exp = FMDayEvent.IsAvalibleExpEvent();

        // Hidden first, so it stays hidden when neither event is available and the user is not
        // VIP.
        if (m_sprSeasonEvent != null)
            m_sprSeasonEvent.gameObject.SetActive(false);

        // Icon choice: with both events, exp_con. With con only, con. With exp only, exp_con for
        // VIP and exp otherwise. With neither, vip for VIP and none otherwise.
        if (bAvail_Con == true && bAvail_Exp == true)
        {
            if (m_sprSeasonEvent != null)
                m_sprSeasonEvent.gameObject.SetActive(true);

            if (m_sprSeasonEvent != null)
                m_sprSeasonEvent.spriteName = "icon_event_exp_con";// 시즌매치 아이콘 두개뜬
        }
        else if (bAvail_Con == false && bAvail_Exp == false)//양대회에서 이벤트 둘다없는데 vip이면
        {
            if (MBGlobal.Instance().IsVIP == true)
            {
                if (m_sprSeasonEvent != null)
                    m_sprSeasonEvent.gameObject.SetActive(true);
                if (m_sprSeasonEvent != null)
                    m_sprSeasonEvent.spriteName = "icon_event_vip";// vip아이콘
            }
        }
        else
        {
            if (bAvail_Con == true)
            {
                if (m_sprSeasonEvent != null)
                    m_sprSeasonEvent.gameObject.SetActive(true);
                if (m_sprSeasonEvent != null)
                    m_sprSeasonEvent.spriteName = "icon_event_con";// con아이콘
            }
            else if (MBGlobal.Instance().IsVIP == true)
            {
                if (m_sprSeasonEvent != null)
                    m_sprSeasonEvent.gameObject.SetActive(true);
                if (m_sprSeasonEvent != null)
                    m_sprSeasonEvent.spriteName = "icon_event_vip";// vip아이콘
            }

            if (bAvail_Exp == true)
            {
                if (MBGlobal.Instance().IsVIP == true)
                {
                    if (m_sprSeasonEvent != null)
                        m_sprSeasonEvent.gameObject.SetActive(true);
                    if (m_sprSeasonEvent != null)
                        m_sprSeasonEvent.spriteName = "icon_event_exp_con";// exp+con아이콘
                }
                else
                {
                    if (m_sprSeasonEvent != null)
                        m_sprSeasonEvent.gameObject.SetActive(true);
                    if (m_sprSeasonEvent != null)
                        m_sprSeasonEvent.spriteName = "icon_event_exp";// exp아이콘
                }
            }
        }
        // The banner starts hidden and is shown again only on a path that has a URL.
        m_textureSeasonOptionKey.gameObject.SetActive(false);
        if (FMDropEvent.Instance().IsAvaible())
        {
            var url = FMDropEvent.Instance().GetchSelectUrl();
            if (url == null)
            {
                m_textureSeasonOptionKey.gameObject.SetActive(false);
                return;
            }
            if (m_textureSeasonOptionKey != null)
                m_textureSeasonOptionKey.gameObject.SetActive(true);
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_textureSeasonOptionKey, url));
        }
        else
        {
            eKaKaoEventType eventKey = eKaKaoEventType.event_gameplay_icon_season_match;
            if (false == MBUtil.IsKaKaoEventTimeForEvent(eventKey))//카카오 이벤트가 끝났을때
            {
                if (m_textureSeasonOptionKey != null)
                    m_textureSeasonOptionKey.gameObject.SetActive(false);
            }
            else
            {
                if (m_textureSeasonOptionKey != null)
                    m_textureSeasonOptionKey.gameObject.SetActive(true);
                List<KakaoOptionParamGameplay> itemKakaoGameplay = MBUtil.GetKakaoGamePlayEvent(eventKey);
                if (null != itemKakaoGameplay)
                {
                    for (int i = 0; i < itemKakaoGameplay.Count; ++i)
                    {
                        if (itemKakaoGameplay[i].m_strKey == "playmodeselect")
                        {
                            string url = itemKakaoGameplay[i].m_strUrl;
                            if (url != "http://")
                            {
                                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_textureSeasonOptionKey, url));
                            }
                            else
                            {
                                Debug.Log1("Url Null");
                            }
                            break;
                        }
                    }
                }
            }
        }      

        
    }

    public void OnclickedXBtn()
    {   
        // Only in the main menu scene, that scene's background camera is turned off before the
        // close starts.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
        {
            Scene010MainMenu main_scene = MBUtil.GetScene010MainMenu();
            if( main_scene != null)
                main_scene.SetBgCamera(false);
        }

        CloseStart();
    }


    public void OnclickedSeasonMatch()
    {
        // This also serves as the timeout action of the beginner countdown, so it hides the clock
        // and stops the delay coroutine and the Etc timer before leaving.
        if (m_tutoguide != null)
            m_tutoguide.SetClockVisible(false);

        if (m_coTutoUpdate != null)
        {
            StopCoroutine(m_coTutoUpdate);
            m_coTutoUpdate = null;
        }

        FMUtil.Instance().ForceStopTimer(FMUtil.FM_TIMER_TYPE.Etc);

        // Season match enters the wait room as the owner of a Rank match, with the competition
        // flag cleared.
        MBGlobal.Instance().IsCompetition = false;
        FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank;
        FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
        MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
    }

    

    //챌린지 매치
    public void OnclickedChallenge()
    {
        // Goes straight to the competition scene without changing the match settings.
        MBSceneManager.Instance().ChangeScene(MB_SCENE._030_COMPETITION);
    }

    //친구 대전
    public void OnclickedFriendLyMatch()
    {
        // Friendly match enters the wait room as the owner of a Normal match, with the competition
        // flag cleared.
        MBGlobal.Instance().IsCompetition = false;
        FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
        FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal;
        MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
    }
}
