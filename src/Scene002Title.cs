/*
 * Runs the title scene's startup as a state machine. It checks the network, initializes Kakao3,
 * then fetches version info and shows any emergency or update notices. Next it downloads, caches
 * and loads asset bundles, sets up the social layer, logs in, and finally routes to the main menu
 * or the in-game tutorial. ChangeState starts each step. Completion comes back either through
 * callbacks and coroutines that call ChangeState again, or through Update polling the downloader
 * and asset manager while m_currentState is DOWNLOAD_CDN, LOAD_CACHE_DATA or LOAD_ASSET_DATA. The
 * static bLoaded flag sends later entries straight to SNS_CHECK, and a reconnect skips the flow
 * entirely to rejoin a game over TCP.
 */
using GPresto.Protector.Common;
using KakaoGame;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#region bd

/// <summary>
/// Title scene state; as an MBSceneUIState it overrides Start, Update, back-key handling and state
/// responses, while the rest of the flow lives in private coroutines started from ChangeState.
/// </summary>
public class Scene002Title : MBSceneUIState
{
    //랜드마크 인트로
    private GameObject m_objIntroTuto;
    /// <summary>
    /// Filled from Kakao3.CDN_URL once the version check succeeds and handed to the downloader in
    /// DOWNLOAD_CDN; being static, it keeps its value when the scene is loaded again.
    /// </summary>
    public static string m_strAssetBundleURL = string.Empty;
    /// <summary>
    /// Set from the version response and shared with MBGlobal.Instance().mListNoticeInfo in the
    /// same assignment.
    /// </summary>
    private List<MBNoticeInfo> m_notices;

    public GameObject m_layerSocial;
    public UILabel m_lableVersion;


    /// <summary>
    /// Status line that _SetActiveWaitInfo shows with a message or hides.
    /// </summary>
    public UILabel m_lableKakao;
    public GameObject m_goKakaoBtn;
    public GameObject m_goGuestBtn;

    //for guide
    public GameObject m_goTitleGuide;
    public UITexture m_texGuideBase;
    public Texture[] m_texGuide;
    int m_nCurShowTitleGuideIndex = 0;
    Coroutine m_coTitleGuideAutoNext = null;

    /// <summary>
    /// Static, so it survives scene reloads: the first Start runs from NetworkCheck, and every
    /// later Start in the same process jumps straight to SNS_CHECK, skipping the version check,
    /// notices and bundle download.
    /// </summary>
    public static bool bLoaded = false;
    /// <summary>
    /// Cleared whenever SNS_SELECT is entered.
    /// </summary>
    public static bool m_bReSetStart = false;

    /// <summary>
    /// Set when EMERGENCY_NOTICE issues the version request, so StateSNSCheck does not send a
    /// second one; on an instance that starts at SNS_CHECK it is still false, and StateSNSCheck
    /// then makes the request itself.
    /// </summary>
    private bool bCheckAppVersion = false;

    /// <summary>
    /// Static bundle version from the server; SetViersion appends it in parentheses only when it is
    /// greater than zero.
    /// </summary>
    static public int m_nAssetBundleVersion = 0;
    /// <summary>
    /// Guards BaseSocialInit so SocialExtension.Init runs once per instance; Awake resets it.
    /// </summary>
    private bool bSNSINIT = false;
    /// <summary>
    /// Declaration order is not the run order: the flow goes DOWNLOAD_CDN, then LOAD_CACHE_DATA,
    /// then LOAD_ASSET_DATA.
    /// </summary>
    enum TitleState { READY, NetworkCheck, DORTELIX_INIT, EMERGENCY_NOTICE, DOWNLOAD_CDN, LOAD_ASSET_DATA, LOAD_CACHE_DATA, SNS_CHECK, SNS_SELECT, GAME_LOGIN, SHOW_NOTICE, PRELOADING, DONE_TOUCH, DONE}
    /// <summary>
    /// Read by Update for polling and by OnClickedTouchTheScreen; ChangeState sets it before
    /// running a case.
    /// </summary>
    private TitleState m_currentState = TitleState.READY;

    /// <summary>
    /// Created only in DOWNLOAD_CDN, so it stays null when the flow starts at SNS_CHECK; later
    /// steps null-check it and fall back to PushWaiting/PopWaiting, while Update uses it unchecked
    /// only in DOWNLOAD_CDN and LOAD_CACHE_DATA, which are entered only after it is assigned.
    /// </summary>
    private MBDownloadCDNPopup m_DownloadCDNPopup = null;

    /// <summary>
    /// Kept so the back key can close the guest-login confirmation while it is shown.
    /// </summary>
    MBBasicBtn1Popup guestLoginAlretPopup = null;
    private static GameObject s_EventSystem;
    /// <summary>
    /// Static handle to the latest nickname error popup; the back key closes it while it is active
    /// in the hierarchy.
    /// </summary>
    public static MBPopupLayer m_nickNameErrorPopup;

    /// <summary>
    /// Set by the nickname popup's close button; LoginCoroutine then waits for a character to be
    /// chosen again before re-showing the popup.
    /// </summary>
    private bool bReset;

    public AESENC.AES m_aes = new AESENC.AES();

    /// <summary>
    /// Passed into the SNS login coroutine, which cannot take a ref argument, so the request can
    /// write a value back; GoMainMenu treats a value of 1 as a direct login.
    /// </summary>
    private Container<int> tcp_type = new Container<int>();
    private string directInputUID = string.Empty;

    /// <summary>
    /// Resets the social-init guard and reads the background-sound option, which is on unless the
    /// stored value differs from 1.
    /// </summary>
    void Awake()
    {
        bSNSINIT = false;
        if (EncryptedPlayerPrefs.HasKey("LOCAL_BG_SOUNDOPTION"))
        { 
            EncryptedPlayerPrefs.GetInt("LOCAL_BG_SOUNDOPTION", 1);
        }
        // A missing "LocalBGSoundOption" key yields the default 1, so sound starts enabled on a
        // first run.
        MBSettingData.m_bLocalBGSoundOption = (PlayerPrefs.GetInt("LocalBGSoundOption", 1) == 1 ? true : false);
    }

    /// <summary>
    /// Hides the main frame's waiting indicator if the frame exists, and refreshes the version
    /// label each time the object is enabled.
    /// </summary>
    void OnEnable()
    {

        if (MBGlobal.Instance().m_MainFrame != null)
            MBGlobal.Instance().m_MainFrame.HideWaiting();
        SetViersion(MBBuildSetting.GAME_VERSION, m_nAssetBundleVersion);
        

    }
    

    /// <summary>
    /// Builds the version label from MBText.version_text formatted with
    /// MBBuildSetting.GAME_VERSION, adds a "QA" prefix on the "qa" server type, and adds the bundle
    /// version in parentheses when it is positive.
    /// </summary>
    private void SetViersion(string strVersion, int nAssetbundleVersion)
    {
        bool isQA = false;
        if (MBBuildSetting.KAKAO_SERVERTYPE.Equals("qa"))
            isQA = true;
        string strVersionFinal = string.Format(MBText.version_text, MBBuildSetting.GAME_VERSION);
        string strCombine = string.Empty;
        if (isQA)
        {
            string QA = "QA";
            strCombine = string.Format("{0}{1}", QA, strVersionFinal);
        }
        else
        {
            strCombine = strVersionFinal;
        }
 
        // Example: if the formatted text is "v1.2", the server type is "qa" and the bundle version
        // is 37, the label reads "QAv1.2(37)"; with a bundle version of 0 it reads "QAv1.2".
        if (nAssetbundleVersion > 0)
        {
            m_lableVersion.text = string.Format("{0}({1})", strCombine, nAssetbundleVersion);
        }
        else
        {
            m_lableVersion.text = strCombine;
        }

    }

    #region func
    /// <summary>
    /// The phone background is shown by default; the pad background replaces it when the
    /// aspect-ratio test in Start passes.
    /// </summary>
    [Header("[TitleBG]")]
    public GameObject m_phoneBg;
    public GameObject m_padBg;
    /// <summary>
    /// Shown in DONE_TOUCH to wait for a tap; if it is not assigned, DONE_TOUCH moves straight on
    /// to DONE.
    /// </summary>
    [Header("[Touch The Screen]")]
    public GameObject m_goTouchBtn;
    /// <summary>
    /// FMBGEffect on this same object; Start initializes it and SetSeasonEff configures it once
    /// Kakao3 is ready.
    /// </summary>
    private FMBGEffect m_seasonEff = null;
    /// <summary>
    /// Chooses the background, then either takes the reconnect shortcut or resets shared state and
    /// schedules the first title state half a second later.
    /// </summary>
    protected override void Start()
    {
        if (null != m_goTitleGuide)
            m_goTitleGuide.SetActive(false);

        bool isPad = false;
        if(m_padBg != null)
        {
            m_padBg.SetActive(false);
        }
        if(m_phoneBg != null)
        {
            m_phoneBg.SetActive(true);
        }

        // MBCameraScale.AspectRatio of 0.66 or more counts as a pad layout; both background
        // objects are null-checked, so either may be left unassigned.
        if (MBCameraScale.AspectRatio >= 0.66f)
        {
            isPad = true;
            if (m_padBg != null)
            {
                m_padBg.SetActive(true);
            }
            if (m_phoneBg != null)
            {
                m_phoneBg.SetActive(false);
            }
        }

        m_seasonEff = GetComponent<FMBGEffect>();
        if (m_seasonEff != null)
        {
            m_seasonEff.Init();
        }

        MBGlobal.Instance().m_IngameResetProcess = false;
        _SetActiveWaitInfo();
        // Reconnect path: hides the login layer and, after 0.5 s, marks the intro as played,
        // enables direct login and starts DirectInGameCoroutine at REQUEST_CONNECT. The return
        // that follows skips base.Start, the BGM, the singleton resets and the normal state flow.
        if (MBGlobal.Instance().IsReconnect)
        {
            m_layerSocial.SetActive(false);

            MBGlobal.Instance().DelayFunc(0.5f, () =>
            {
                MBMainFrame.s_bIntroPlayed = true;
                MBGlobal.Instance().SetDirectLogin(true);
                MBGlobal.Instance().SetDirectConnectState(DirectConnectState.REQUEST_CONNECT);
                StartCoroutine(DirectInGameCoroutine());
            });

            return;
        }

        base.Start();

        SetViersion(MBBuildSetting.GAME_VERSION, m_nAssetBundleVersion);
        m_layerSocial.SetActive(false);

        // The first ChangeState is deferred 0.5 s through MBGlobal's DelayFunc, so the rest of
        // Start (singleton resets, button layout, flag resets) runs before any state does.
        MBGlobal.Instance().DelayFunc(0.5f, () => {
            if (bLoaded == false)
            {
                bLoaded = true;
                ChangeState(TitleState.NetworkCheck);
            }
            else
            {

                ChangeState(TitleState.SNS_CHECK);
            }
        });

        if (MBSettingData.m_bLocalBGSoundOption)
            MBSoundManager.Instance().PlayBGMInitailSound("BGM_intro", 0.4f);


        // Recreates the user-info and global singletons so a restarted title does not carry over
        // the previous session's data.
        MBUserInfo.ResetInstance();
        MBGlobal.ResetInstance();

        MBMainFrame.s_fRequestFuncFriendsListWorldTime = 0.0f;
        MBMissionTickerManager.Instance.RemoveAll();

        // Outside DEV_SETTING the guest button is hidden and m_goKakaoBtn is moved to (0, -200,
        // 0), taking over the space the two buttons shared.
        if (MBBuildSetting.DEV_SETTING == false)
        {
            m_goGuestBtn.SetActive(false);

            m_goKakaoBtn.transform.localPosition = new Vector3(0, -200, 0);
        }

        // Clears the re-entry guard so LoginCoroutine can run on this instance.
        m_bLoginCoroutine = false;

        FMRecommandCouple.ClearAll();

        MBMainFrame.s_bShowStartingPromotionPopup = true;
        MBMainFrame.s_nTodaySendTicketCount = -1;
        // The scale of whichever background is active goes to the season effect, falling back to
        // Vector3.one when that background is missing.
        Vector3 bgScale = Vector3.one;
        if (isPad)
        {
            if(m_padBg != null)
            {
                bgScale = m_padBg.transform.localScale;
            }
        }
        else
        {
            if(m_phoneBg != null)
            {
                bgScale = m_phoneBg.transform.localScale;
            }
        }

        StartCoroutine(SetSeasonEff(isPad, bgScale));
    }

    /// <summary>
    /// Polls once per frame until Kakao3.IsReady, then hands Kakao3.SetSeasonEff a callback that
    /// applies the pad flag and background scale captured in Start to m_seasonEff.
    /// </summary>
    private IEnumerator SetSeasonEff(bool isPad, Vector3 bgScale)
    {
        while(Kakao3.IsReady == false)
        {
            yield return null;
        }

        Action cb = new Action(() =>
        {
            if (m_seasonEff != null)
            {
                m_seasonEff.SetInTitle(isPad, bgScale);
            }
        });

        Kakao3.SetSeasonEff(cb);
    }

    /// <summary>
    /// The retry button re-enters NetworkCheck, which tests reachability again and shows this same
    /// popup if the device is still offline.
    /// </summary>
    public void popupNetCheck() {

        MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title, MBText.http_http_error, MBText.button_retry);
        popup.m_onBtn0 = () => {
            ChangeState(TitleState.NetworkCheck);
        };
    }
    /// <summary>
    /// Shows each emergency notice in turn, then an optional update notice, and finally moves on to
    /// DOWNLOAD_CDN unless the user chose to leave the app.
    /// </summary>
    IEnumerator PopupUpdate(MB_NOTICE_TYPE type, string url, string version, List<MBEmergencyInfo> emergencies)
    {
        if(emergencies!=null)
        {
            foreach (MBEmergencyInfo notice in emergencies)
            {
                // A fresh flag per notice is captured by both callbacks; the loop below yields
                // each frame until either one clears it, so notices appear one at a time. The
                // first callback opens link_url (when set) and quits.
                bool bPopup = true;
                MBUIStateManager.Instance.PushNotice(notice.type, notice.title, notice.message, () =>
                {
                    bPopup = false;
                    if(!string.IsNullOrEmpty(notice.link_url))
                    {
                        Application.OpenURL(notice.link_url);
                    }
                    Application.Quit();
                }, () =>
                {
                    bPopup = false;
                });
                while (bPopup)
                    yield return null;
            }
        }


        // A null or empty latest version means no update notice is needed, and the bundle download
        // starts right away.
        if (version == null || version.Length == 0)
        {
            ChangeState(TitleState.DOWNLOAD_CDN);
            yield break;
        }

        string updateMsg = string.Empty;

        // Notice types outside these three cases leave updateMsg empty, but the notice is still
        // pushed.
        switch (type)
        {
            case MB_NOTICE_TYPE.FORCED:
                updateMsg = string.Format(MBText.http_forced_update, version);
                break;
            case MB_NOTICE_TYPE.INDUCE:
                updateMsg = string.Format(MBText.http_induce_update, version);
                break;
            case MB_NOTICE_TYPE.NOTICE:
                updateMsg = string.Format(MBText.http_notice_update, version);
                break;
        }

        // Confirming opens the download link and quits; the other button continues to the bundle
        // download.
        MBUIStateManager.Instance.PushNotice(type, MBText.http_update_title, updateMsg, () =>
        {
            Application.OpenURL(url);
            Application.Quit();
        }, () =>
        {
            ChangeState(TitleState.DOWNLOAD_CDN);
        });

    }

    /// <summary>
    /// Runs SocialExtension.Init once per instance; its callback stores the returned social user
    /// and enters SNS_SELECT, which branches on MBUserInfo.Instance.socialInfo.
    /// </summary>
    private void BaseSocialInit(SocialUser bResult)
    {
        if (bSNSINIT == false)
        {
            bSNSINIT = true;
            SocialExtension.Instance.Init(SocialExtension.BASE_SOCIAL_TYPE, resultFriend =>
            {
                MBUserInfo.Instance.SetSocialUser(resultFriend);
                ChangeState(TitleState.SNS_SELECT);
            });
        }
    }

    /// <summary>
    /// Drives the title flow; each case starts one step and later steps are entered from callbacks,
    /// coroutines or Update. NetworkCheck and DORTELIX_INIT recurse into the next state
    /// synchronously, so m_currentState always holds the last state set.
    /// </summary>
    private void ChangeState(TitleState state)
    {
        m_currentState = state;
        switch (state)
        {
            case TitleState.NetworkCheck:
                // Offline devices get the retry popup; its button calls back into this case.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    popupNetCheck();
                }
                else
                {
                    ChangeState(TitleState.DORTELIX_INIT);
                }
                break;
            case TitleState.DORTELIX_INIT :
                StartCoroutine(CheckDortelix());
                break;
            case TitleState.EMERGENCY_NOTICE:
                // onDone is attached before the request starts. On success it hides the status
                // line, records the CDN URL, the bundle version and the notices, then runs
                // PopupUpdate; on failure the app quits without a message.
                MBNetworkHTTP.VersionResponse versionInfo = new MBNetworkHTTP.VersionResponse();
                versionInfo.onDone = result =>
                {
                    if (versionInfo.isSuccess())
                    {
                        _SetActiveWaitInfo();
                        m_strAssetBundleURL = Kakao3.CDN_URL;
                        m_nAssetBundleVersion = versionInfo.m_nAssetBundleVersion;
                        m_notices = MBGlobal.Instance().mListNoticeInfo = versionInfo.m_notices;
                        StartCoroutine(PopupUpdate(versionInfo.m_eNoticeType, versionInfo.m_downloadLink, versionInfo.m_latest_version, versionInfo.m_emergencies));
                    }
                    else { Application.Quit(); }
                };
                _SetActiveWaitInfo(true, MBText.file_version_check);
                StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAppVersionCheck(versionInfo));

                // Marks the version check as issued so StateSNSCheck skips its own request later
                // in this instance.
                bCheckAppVersion = true;
                break;
            case TitleState.DOWNLOAD_CDN:
                // The progress popup is parented to this scene object. CheckVersionComplete runs
                // when the version comparison ends, and Update also advances to LOAD_CACHE_DATA
                // once the downloader reports IsCompleteDownload.
                m_DownloadCDNPopup = MBUIStateManager.Instance.PushPopupDownloadCDN(gameObject.transform);

                AssetBundleDownLoader.Instance.StartDownloadAssetbundle(m_strAssetBundleURL, m_nAssetBundleVersion, CheckVersionComplete);
                break;
            case TitleState.LOAD_CACHE_DATA:
                // Update moves on to LOAD_ASSET_DATA when the downloader reports completion for
                // this pass.
                AssetBundleDownLoader.Instance.StartCacheCoroutine();
                break;
            case TitleState.LOAD_ASSET_DATA:
                // Refreshes the label now that m_nAssetBundleVersion is known, adding the "(n)"
                // suffix.
                SetViersion(m_lableVersion.text, m_nAssetBundleVersion);

                AssetBundleManager.Instance.StartUpdateAssetbundle();
                break;

            case TitleState.SNS_CHECK:
                StartCoroutine(StateSNSCheck());

                break;
            case TitleState.SNS_SELECT:
                // A remembered social user skips the buttons and logs in at once; otherwise the
                // progress popup is finished at 100% and closed, and the social layer with its
                // login buttons is shown.
                MBGlobal.Instance().m_MainFrame.PopWaiting();

                if (MBUserInfo.Instance.socialInfo != null)
                {
                    ChangeState(TitleState.GAME_LOGIN);
                }
                else
                {
                    if (null != m_DownloadCDNPopup)
                    {
                        m_DownloadCDNPopup.SetDescrition(MBText.popup_loading_gamedata);
                        m_DownloadCDNPopup.SetProgress(1.0f);
                        m_DownloadCDNPopup.CloseStart();
                        // m_goTitleGuide is hidden only inside this branch, that is, when a
                        // progress popup exists.
                        m_goTitleGuide.SetActive(false);
                    }

                    m_layerSocial.SetActive(true);

                    LeaderBoardForKakao.InitFreindRankList();
                    SocialExtension.SetLoginBT(m_layerSocial);
                }
                m_bReSetStart = false;
                break;
            case TitleState.GAME_LOGIN:
                // Hides the login buttons so they cannot start a second login; LoginCoroutine also
                // returns early while one is running.
                m_layerSocial.SetActive(false);
                StartCoroutine(LoginCoroutine());
                break;

            case TitleState.SHOW_NOTICE:
                StartCoroutine(NoticeCoroutine());
                break;

            case TitleState.PRELOADING:
                StartCoroutine(PreloadingCoroutine());
                break;

            case TitleState.DONE_TOUCH:
                // While the start tutorial is enabled and "InGameTutorialEnd" is still 0, DONE is
                // entered at once and no tap is awaited; otherwise the touch button is shown, or
                // DONE follows directly when there is none.
                bool bTutorial = false;
                if (MBConst.START_TUTORIAL_ENABLE)
                {
                    if (PlayerPrefs.GetInt("InGameTutorialEnd", 0) == 0)
                    {
                        bTutorial = true;
                        ChangeState(TitleState.DONE);
                    }
                }
                if (!bTutorial)
                {
                    if (m_goTouchBtn != null)
                    {
                        MBGlobal.Instance().m_MainFrame.PopWaiting();
                        m_goTouchBtn.SetActive(true);
                    }
                    else
                    {
                        ChangeState(TitleState.DONE);
                    }
                }
                break;

            case TitleState.DONE:
                // Schedules the day and ranking local pushes, then routes onward through
                // GoMainMenu.
                if (m_goTouchBtn != null)
                    m_goTouchBtn.SetActive(false);
                LocalNotificationManager.SetDayPush();
                LocalNotificationManager.SetRankingPush();
                GoMainMenu();
                break;
        }
    }
    /// <summary>
    /// Shows the waiting indicator and a status message, starts Kakao3.Init and yields each frame
    /// until Kakao3.STATE leaves kNone. Any other state ends the wait, after which the indicator is
    /// removed and EMERGENCY_NOTICE begins.
    /// </summary>
    private IEnumerator CheckDortelix()
    {
        MBGlobal.Instance().m_MainFrame.PushWaiting();
        _SetActiveWaitInfo(true, MBText.check_dortelix_data);

        Kakao3.Init();

        while(true)
        {
            if(Kakao3.STATE == Kakao3.eDortelixState.kNone)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }
        _SetActiveWaitInfo();

        MBGlobal.Instance().m_MainFrame.PopWaiting();
        ChangeState(TitleState.EMERGENCY_NOTICE);
        yield break;
    }
    /// <summary>
    /// The default arguments hide the status line. The text is written only when showing it, so
    /// hiding keeps the last message.
    /// </summary>
    private void _SetActiveWaitInfo(bool bActive=false, string msg="")
    {
        m_lableKakao.gameObject.SetActive(bActive);
        if(bActive == true)
        {
            m_lableKakao.text = msg;
        }
    }
    /// <summary>
    /// With nothing to download the downloader goes straight to the cache pass. Otherwise it starts
    /// downloading, given m_goTitleGuide, and both reachability branches make the same call.
    /// </summary>
    private void CheckVersionComplete()
    {
        if (AssetBundleDownLoader.Instance.TotalDownAssetCount == 0)
        {
            ChangeState(TitleState.LOAD_CACHE_DATA);
        }
        else
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                AssetBundleDownLoader.Instance.StartDownloadCoroutine(m_goTitleGuide);
            }
            else
            {
                AssetBundleDownLoader.Instance.StartDownloadCoroutine(m_goTitleGuide);
            }
        }
    }
    /// <summary>
    /// Polls the three loading states once per frame and advances when each finishes. After
    /// ChangeState the next frame's poll runs in the new branch, so each pass gets at least one
    /// frame of progress display.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (m_currentState == TitleState.DOWNLOAD_CDN)
        {
            // The download pass shows index over TotalDownAssetCount with the flag true; the cache
            // pass below uses TotalCacheAssetCount with the flag false.
            m_DownloadCDNPopup.SetDescrition(AssetBundleDownLoader.Instance.CurDownAssetIndex, AssetBundleDownLoader.Instance.TotalDownAssetCount, true);
            m_DownloadCDNPopup.SetProgress(AssetBundleDownLoader.Instance.ProcessValue);
            if (AssetBundleDownLoader.Instance.IsCompleteDownload)
            {
                ChangeState(TitleState.LOAD_CACHE_DATA);
            }

        }
        else if (m_currentState == TitleState.LOAD_CACHE_DATA)
        {
            m_DownloadCDNPopup.SetDescrition(AssetBundleDownLoader.Instance.CurDownAssetIndex, AssetBundleDownLoader.Instance.TotalCacheAssetCount, false);
            m_DownloadCDNPopup.SetProgress(AssetBundleDownLoader.Instance.ProcessValue);

            if (AssetBundleDownLoader.Instance.IsCompleteDownload)
            {
                ChangeState(TitleState.LOAD_ASSET_DATA);
            }
        }
        else if (m_currentState == TitleState.LOAD_ASSET_DATA)
        {
            // LOAD_ASSET_DATA null-checks the popup, unlike the two download branches.
            if (null != m_DownloadCDNPopup)
            {
                m_DownloadCDNPopup.SetDescrition(MBText.state_text_data_loading);
                m_DownloadCDNPopup.SetProgress(AssetBundleManager.Instance.m_fProgress);
            }
            if (AssetBundleManager.Instance.IsLoadComplete)
            {
                ChangeState(TitleState.SNS_CHECK);
            }
        }
        //for guide
        CheckAndNextTitleGuide();
    }

    /// <summary>
    /// Optionally restarts Kakao3, makes the app version check if this instance has not yet, binds
    /// localized text, then starts social init, which leads to SNS_SELECT.
    /// </summary>
    private IEnumerator StateSNSCheck()
    {
        if(MBMainFrame.s_bRestartKakaoLogin)
        {
            MBMainFrame.s_bRestartKakaoLogin = false;
            // STATE is reset to kNone before Init so the wait loop below cannot see the previous
            // state and exit at once.
            Kakao3.STATE = Kakao3.eDortelixState.kNone;
            Kakao3.Init();
            while (true)
            {
                if (Kakao3.STATE == Kakao3.eDortelixState.kNone)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
        }

        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_check_version);
            m_DownloadCDNPopup.SetProgress(0.86f);
            // Yields one frame so the new description and progress are drawn before the version
            // request starts.
            yield return null;
        }
        if (bCheckAppVersion == false)
        {
            bCheckAppVersion = true;
            // Called without a response object, so the result is not examined here, unlike the
            // EMERGENCY_NOTICE request.
            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAppVersionCheck());
           
        }

        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.popup_loading_gamedata);
            m_DownloadCDNPopup.SetProgress(0.87f);
        }

        // Binds all localized text and label spacing before the login UI can appear.
        MBTextBinder.BindAllText();

        MBLabelSpacing.BindAllText();

        BaseSocialInit(null);

        yield break;

    }

    /// <summary>
    /// Re-entry guard for LoginCoroutine; failure paths clear it before exiting, and it stays true
    /// after a successful run.
    /// </summary>
    private bool m_bLoginCoroutine;

    /// <summary>
    /// Polls MBGlobal's direct-connect state every frame. It acts only on REQUEST_CONNECT,
    /// COMPLETE_CONNECT, COMPLETE_JOIN_ROOM and FAIL_JOIN_ROOM. The two waiting states change only
    /// when code outside this coroutine sets a new state, and the last two end the coroutine.
    /// </summary>
    IEnumerator DirectInGameCoroutine()
    {
        while(true)
        {
            switch (MBGlobal.Instance().emDirectConnectState)
            {
                case DirectConnectState.REQUEST_CONNECT:
                    {
                        MBGamePlayManager.Instance().str_UserName = MBUserInfo.Instance.strNickname;

                        // The nickname is cut to NETWORK_UERNAME_LENGTH UTF-8 bytes in a buffer
                        // one byte longer and decoded back with the zero padding. Example: with a
                        // length of 16, "abc" becomes 3 bytes plus 14 zero bytes, so the result is
                        // "abc" followed by 14 '\0' characters. A multi-byte character cut at the
                        // limit decodes as U+FFFD.
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(MBGamePlayManager.Instance().str_UserName);

                        int nTempMax = MBConst.NETWORK_UERNAME_LENGTH + 1;
                        byte[] szTemp = new byte[nTempMax];

                        for (int i = 0; i < MBConst.NETWORK_UERNAME_LENGTH; ++i)
                        {
                            szTemp[i] = 0;
                        }

                        int nCopyLegnth = System.Math.Min(bytes.Length, MBConst.NETWORK_UERNAME_LENGTH);

                        for (int i = 0; i < nCopyLegnth; ++i)
                        {
                            szTemp[i] = bytes[i];
                        }

                        MBGamePlayManager.Instance().str_UserName = System.Text.Encoding.UTF8.GetString(szTemp);

                        // Opens a QUICK-type TCP connection, then moves to WAITING_CONNECT so the
                        // connect request is sent once.
                        MBNetworkTcpManager.Instance().Connection(MBGamePlayData.EnterType.QUICK);
                        MBGlobal.Instance().SetDirectConnectState(DirectConnectState.WAITING_CONNECT);
                    }
                    break;
                case DirectConnectState.WAITING_CONNECT:
                    break;
                case DirectConnectState.COMPLETE_CONNECT:
                    // Switches state before sending the last-play request so the reply can move it
                    // on to a join-room result.
                    MBGlobal.Instance().SetDirectConnectState(DirectConnectState.WAITING_JOIN_ROOM);
                    MBNetworkTCP.SendLastPlay();
                    break;
                case DirectConnectState.WAITING_JOIN_ROOM:
                    break;
                case DirectConnectState.COMPLETE_JOIN_ROOM:
                    MBNetworkTCP.SendGameRestart();
                    yield break;
                // A failed room join ends the tutorial state and goes to the main menu instead of
                // the game.
                case DirectConnectState.FAIL_JOIN_ROOM:
                    MBTutorialManager.Instance().SetTutorialState(TutorialType.END);
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU, null);
                    yield break;
            }
            yield return null;
        }
    }

    
    /// <summary>
    /// Fetches an image URL with WWW; on success it loads the bytes into a new RGBA32 texture
    /// without mipmaps, and on error it logs the message and passes null to onDone.
    /// </summary>
    IEnumerator imageDownload(string imageurl, Action<Texture2D> onDone)
    {
        WWW wwwDownload = new WWW(imageurl);

        yield return wwwDownload;

        Texture2D tex = null;
        if (wwwDownload.error == null)
        {
            tex = new Texture2D(512, 512, TextureFormat.RGBA32, false);
            wwwDownload.LoadImageIntoTexture(tex);
        }
        else
        {
            Debug.Log(wwwDownload.error);
        }

        if (onDone != null)
            onDone(tex);
    }

    /// <summary>
    /// Runs the scene's event queue to completion, then moves on to PRELOADING.
    /// </summary>
    IEnumerator NoticeCoroutine()
    {
        yield return StartCoroutine(MBEventQueue.EventQueueScene(this));
        ChangeState(TitleState.PRELOADING);
        yield break;
    }
    /// <summary>
    /// Waits one fixed update, then fetches the daily missions, weekly missions and achievements in
    /// sequence before entering DONE_TOUCH. The results are not checked.
    /// </summary>
    IEnumerator PreloadingCoroutine()
    {
        yield return new WaitForFixedUpdate();

        MBEventQueueIngameInvite.m_check_mission_achive = true;
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDailyMissionList(true));
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncWeekMissionList(true));
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAchieveList(true));

        ChangeState(TitleState.DONE_TOUCH);
        yield break;
    }
    /// <summary>
    /// The back key applies in priority order: close an open nickname popup, else close an active
    /// nickname error popup, else act on the top scene state. A one-button popup there is closed
    /// and its button action run, for example the network retry or the quit after a login error.
    /// </summary>
    public override void OnClickedBackKey()
    {
        MBUIState loadedNickNamePopup = MBUIStateManager.Instance.GetLoadedPopup(MBInputNamePopup.StateName);

		if (loadedNickNamePopup != null) {

			MBInputNamePopup inputNamePopup = loadedNickNamePopup as MBInputNamePopup;
			inputNamePopup.OnclickXBtn ();

		} else if (m_nickNameErrorPopup != null && m_nickNameErrorPopup.gameObject.activeInHierarchy) {
			m_nickNameErrorPopup.CloseStart();
		}
		else
		{

                MBUIState state = MBUIStateManager.Instance.m_sSceneState.Peek();

                if(state is MBBasicBtn1Popup)
                {
                    MBBasicBtn1Popup popup = state as MBBasicBtn1Popup;
                    popup.CloseStart();
                    popup.m_onBtn0();
                }

                // The guest alert is closed independently of the one-button check above, in the
                // same press.
                if (guestLoginAlretPopup != null && guestLoginAlretPopup.gameObject.activeInHierarchy)
                {
                    guestLoginAlretPopup.CloseStart();
                }
            }
    }

	/// <summary>
	/// True only when the nickname popup is loaded and active in the hierarchy.
	/// </summary>
	public bool IsOpenNickNamePopup()
	{
		MBUIState loadedNickNamePopup = MBUIStateManager.Instance.GetLoadedPopup(MBInputNamePopup.StateName);

		if (loadedNickNamePopup!=null && loadedNickNamePopup.gameObject.activeInHierarchy)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Shows a login-error popup whose only button quits the app.
    /// </summary>
    private void LoginError()
    {
        // 유저의 UID 검출
        string UID = string.Empty;

        // The "(UID:x)" suffix is added only when strUID converts to a positive number; a null
        // strUID converts to 0 and gets no suffix.
        if (0 < Convert.ToInt64(MBUserInfo.Instance.strUID))
        {
            UID = "(UID:" + MBUserInfo.Instance.strUID + ")";
        }

        MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_error_network_login_title, MBText.popup_error_network_login_text + UID);
        popup.m_onBtn0 = () => Application.Quit();
    }
    /// <summary>
    /// Logs in and loads everything the main menu needs as an ordered chain of requests. A new
    /// account also goes through character selection and nickname choice. The chain ends by
    /// entering SHOW_NOTICE. Each checked failure shows LoginError, clears m_bLoginCoroutine and
    /// stops.
    /// </summary>
    IEnumerator LoginCoroutine()
    {
        if (m_bLoginCoroutine)
            yield break;
        m_bLoginCoroutine = true;
        // Progress goes to the download popup when one exists; otherwise the frame's waiting
        // indicator is pushed, to be popped when the nickname flow starts or at the end.
        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_start_login);
            m_DownloadCDNPopup.SetProgress(0.88f);
            yield return null;
        }
        else
            MBGlobal.Instance().m_MainFrame.PushWaiting();

        string UUI=	GPUtils.GPUUID();
		Debug.Log(string.Format("G-Presto UUID = {0}",UUI));

        // 데이터 동기화
        MBUserInfo.Instance.m_needToSync = true;
        MBUserInfo.Instance.m_needToSyncUserInfo = false;
        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_start_login);
            m_DownloadCDNPopup.SetProgress(0.90f);
            yield return null;
        }
        // Debug builds may replace the UID with MBBuildSetting.TEST_UID before the login request.
        if (!string.IsNullOrEmpty(MBBuildSetting.TEST_UID) && MBBuildSetting.IS_DEBUG_MODE)
        {
            MBUserInfo.Instance.strUID = MBBuildSetting.TEST_UID;
        }

        MBNetworkHTTP.SNSLoginResponse resultLogin = new MBNetworkHTTP.SNSLoginResponse();
        // Reset to 0 before login so a value left from an earlier attempt cannot turn on direct
        // login in GoMainMenu.
        tcp_type.contents = 0;
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSLogin(tcp_type, resultLogin));
        if (!resultLogin.isSuccess())
        {
            // A banned player gets no LoginError popup here; only the guard is cleared.
            if(resultLogin.errorCode() != MB_NETWORK_HTTP_ERROR.BAN_PLAYER)
            {
                LoginError();
            }

            m_bLoginCoroutine = false;
            yield break;
        }

		FMMenuTutorialData.Instance ().InitTutoStep ();

        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo()); //다음패킷들을 보내기전에 UserInfo 를 로딩으로 받아온다.
        // The day-event result is not examined before the chain continues.
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDayEvent());
        // The star point event's dates, which the main menu's event icons read (CheckEvent).
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncStarPointInfo(new NetResponse(ret =>
        {
            if (ret.isSuccess()) Popup_StarPoint.IsStarPoint(ret);
        })));
        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_start_login);
            m_DownloadCDNPopup.SetProgress(0.92f);
            yield return null;
        }

        MBUserInfo.Instance.loginTime = MBUtil.UnixTimeNow();

        // The UID's hash is compared with the saved one, and user settings are written only when a
        // different account logs in.
        int curUserHash = MBUserInfo.Instance.strUID.GetHashCode();

        if (curUserHash != MBGlobal.Instance().SettingData.m_userHash)
        {
            MBGlobal.Instance().SettingData.m_userHash = curUserHash;
            MBGlobal.Instance().SettingData.SaveUserSetting();
        }

        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDesignData());

        // The start-item shop is refetched when its list is empty or the cooldown check reports a
        // change; the cooldown is restarted before the request.
        if (MBGlobal.Instance().m_listStartItem.Count == 0 || !FMNetworkCoolManager.Instance().IsSameItem(FM_COOLTIME_TYPE.INGAME_STARTITEM_SHOP))
        {
            // 쿨타임 설정
            FMNetworkCoolManager.Instance().AddCoolTime(FM_COOLTIME_TYPE.INGAME_STARTITEM_SHOP);
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.INGAME_STARTITEM_SHOP));
        }

        yield return StartCoroutine(MBUserInfo.Instance.CoInitTutorial());

        // 포인트 보상 시즌패키지 정보받기
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestSeasonPassData());

        // 돌판 아이템 데이터
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemDesignData());

        // 돌판 정보
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemList());

        // 돌판 슬롯 정보
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemSlotInfo());

        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_call_friendslist);
            m_DownloadCDNPopup.SetProgress(0.93f);
            yield return null;
        }
        // With a social user, the coroutine waits frame by frame until the friends request calls
        // back.
        if (MBUserInfo.Instance.socialInfo != null)
        {
            bool bGetSocialUser = false;

            SocialExtension.Instance.RequestFriends(() =>
             {
                 bGetSocialUser = true;
             });

            while (!bGetSocialUser)
            {
                yield return null;
            }
        }

        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_new_info);
            m_DownloadCDNPopup.SetProgress(0.94f);
            yield return null;
        }

        {
            // Braced blocks keep each NetResponse named result local so later blocks can reuse the
            // name.
            NetResponse result = new NetResponse();

            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncLobbyUiCount(result));
            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }
        }
        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_social_info);
            m_DownloadCDNPopup.SetProgress(0.95f);
            yield return null;
        }

        // An empty nickname marks a new account: loading UI is closed, tutorials reset, the intro
        // tutorial prefab loaded under this object, and the flow waits for character selection
        // before asking for a name.
        if (MBUserInfo.Instance.strNickname == null || MBUserInfo.Instance.strNickname.Length <= 0)
        {
            if (null != m_DownloadCDNPopup)
            {
                m_DownloadCDNPopup.SetDescrition(MBText.popup_loading_gamedata);
                m_DownloadCDNPopup.SetProgress(1.0f);
                m_DownloadCDNPopup.CloseStart();
            }
            else
            {
                MBGlobal.Instance().m_MainFrame.PopWaiting();
            }
            MBIngameTutorialManager.ResetInegameEventTutorial();
            MBMenuTutorialManager.ResetTutorial();

            Container<int> nicknameRetCode = new Container<int>();
            nicknameRetCode.contents = 0;
            bool bNickNameError = false;

            bool bPopup0 = false;
            m_objIntroTuto = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH+"Game_Tutorial_Intro", this.gameObject, true, 1);
            if (null == m_objIntroTuto)
                Debug.LogError("Scene002Title::LoginCoroutine(), null == m_objIntroTuto");

            // IsCharSelect is polled every 0.1 s; the intro object is made active only after it
            // reports a selection.
            while (!bPopup0)
            {
                bPopup0 = m_objIntroTuto.transform.GetComponent<MBIntroTutorial>().IsCharSelect();
                yield return new WaitForSeconds(0.1f);
            }
            m_objIntroTuto.SetActive(true);


            bool bPopup1 = true;
            string nickName = string.Empty;
            do
            {
                // Each retry waits until the previous error popup closes; its onCloseStart clears
                // bNickNameError.
                while(bNickNameError)
                {
                    yield return new WaitForSeconds(0.1f);
                }

          
                bReset = false;
                bool bCharacterSelect = false;

                System.Action<string> onInputName = (inputText) =>
                {
                    nickName = inputText;
                    bPopup1 = false;
                };

                // The close button sends the intro back to character selection; the loop below
                // re-pushes the nickname popup once a character is selected again.
                System.Action xBtnAction = () =>
                {
                    m_objIntroTuto.transform.GetComponent<MBIntroTutorial>().BackTutorial();
                    bReset = true;
                };


                Action RepeatAction = () =>
                {
                    MBUtil.PushNickNamePopup(onInputName, xBtnAction);
                };
                MBUtil.PushNickNamePopup(onInputName, xBtnAction);
                while (bPopup1)
                {
                    if (bReset)
                    {
                        bCharacterSelect = m_objIntroTuto.transform.GetComponent<MBIntroTutorial>().IsCharSelect();
                        if (bCharacterSelect)
                        {
                            bReset = false;
                            RepeatAction();
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                }

                // The selected character id goes to the server together with the nickname.
                int nSelectCharId = m_objIntroTuto.transform.GetComponent<MBIntroTutorial>().GetSelectCharId();
                yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncChangeNickname(nickName, nicknameRetCode, null, nSelectCharId));

               
                // A rejected name maps its code to a message; for KOR_ENG_SMALL_32 a name that is
                // blank after Trim gets the no-value text, and any unlisted code leaves the
                // message empty. bPopup1 is set so the next pass waits for new input.
                if (nicknameRetCode.contents != (int)ChangeNameError.ALL_COMPLETE)
                {
                    bPopup1 = true;
                    bNickNameError = true;
                    string strTitle = MBText.popup_input_text_error_title;

                    string strText = string.Empty;
                    switch (nicknameRetCode.contents)
                    {
                        case (int)ChangeNameError.KOR_ENG_SMALL_32:
                            strText = nickName.Trim().Length == 0 ? MBText.popup_input_text_error_message_novalue : MBText.popup_input_text_error_message_length;
                            break;
                        case (int)ChangeNameError.SPECIAL_KEY_ENG:
                            strText = MBText.popup_input_text_error_message_specialSymbol;
                            break;
                        case (int)ChangeNameError.ALREADY_EXISTS:
                            strText = string.Format(MBText.popup_input_text_error_message_exist, nickName);
                            break;
                        case (int)ChangeNameError.BAN:
                            strText = MBText.popup_input_text_error_message_banned;
                            break;
                    }
                    
                    MBBasicBtn1Popup poup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(strTitle, strText);

                    poup.onCloseStart = () =>
                     {
                         bNickNameError = false;
                     };
                    // Stored statically so OnClickedBackKey can close this popup.
                    m_nickNameErrorPopup = poup;
                }
            } while (nicknameRetCode.contents != (int)ChangeNameError.ALL_COMPLETE);

            // After an accepted name the intro continues, and login resumes only once ISIntroEnd
            // reports true (polled every 0.1 s).
            m_objIntroTuto.transform.GetComponent<MBIntroTutorial>().NextTutorial();

            bool bPopup2 = false;
            while(!bPopup2)
            {
                bPopup2 = m_objIntroTuto.transform.GetComponent<MBIntroTutorial>().ISIntroEnd();
                yield return new WaitForSeconds(0.1f);
            }
        }

        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_shop_info);
            m_DownloadCDNPopup.SetProgress(0.96f);
            yield return null;
        }
        else
            MBGlobal.Instance().m_MainFrame.PushWaiting();

        // Each shop position below is requested only while its MBGlobal flag is false. In this
        // first block one result object is reused for four positions, each checked right after its
        // request.
        if (MBGlobal.Instance().m_isShopDataOnMainMenu == false)
        {
            NetResponse result = new NetResponse();

            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.MAIN_MENU, result));
            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }

            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.CHARACTER_SHOP, result));
            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }

            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.BUILDING_SHOP, result));
            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }

            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.SEASON_PASS, result));
            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }
        }


        if (MBGlobal.Instance().m_isShopDataOnMonthlyItem == false)
        {
            {
                NetResponse result = new NetResponse();

                yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP, result));
                if (!result.isSuccess())
                {
                    LoginError();

                    m_bLoginCoroutine = false;
                    yield break;
                }
            }

            // After the monthly shop loads, local notifications are cleared and SetRubyForAMonth
            // is scheduled; neither runs when that shop data was already present.
            LocalNotificationManager.ClearLocalNotification();
            LocalNotificationManager.SetRubyForAMonth();

        }

        if (MBGlobal.Instance().m_isShopDataOnNewPackageItem == false)
        {
            {
                NetResponse result = new NetResponse();

                yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP, result));
                
                if (!result.isSuccess())
                {
                    LoginError();

                    m_bLoginCoroutine = false;
                    yield break;
                }
            }
        }

        if (MBGlobal.Instance().m_isShopDataOnStone == false)
        {
            {
                NetResponse result = new NetResponse();
                yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.NATION_ITEM_SHOP, result));

                if (!result.isSuccess())
                {
                    LoginError();

                    m_bLoginCoroutine = false;
                    yield break;
                }
            }
        }

        if (MBGlobal.Instance().m_isShopDataOnChallengeTicket == false)
        {
            NetResponse result = new NetResponse();
            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.CHALLENGE_TICKET_SHOP, result));

            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }
        }

        if (MBGlobal.Instance().m_isShopDataOnTrophyShop == false)
        {
            NetResponse result = new NetResponse();
            yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.TROPHY_SHOP, result));

            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }
        }

        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_call_landmark_info);
            m_DownloadCDNPopup.SetProgress(0.97f);
            yield return null;
        }

        {
            NetResponse result = new NetResponse();

            // Building and character inventories run on m_MainFrame's coroutine host rather than
            // this scene object.
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven(result));
            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }
        }
        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_call_character_info);
            m_DownloadCDNPopup.SetProgress(0.98f);
            yield return null;
        }

        {
            NetResponse result = new NetResponse();

            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCharacterInven(result, (int)MBCharacterData.CharListType.MINE));
            if (!result.isSuccess())
            {
                LoginError();

                m_bLoginCoroutine = false;
                yield break;
            }
            // The dice inventory reuses the same result object, which is not checked afterwards.
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDiceInven(false, null, result));
        }
        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_call_event);
            m_DownloadCDNPopup.SetProgress(0.99f);
            yield return null;
        }

		yield return MBGlobal.Instance ().m_MainFrame.StartCoroutine (MBNetworkHTTP.Instance ().RequestDiceMission ());
        // SHOW_NOTICE starts NoticeCoroutine right away, while this coroutine still closes the
        // progress popup or pops the waiting indicator.
        ChangeState(TitleState.SHOW_NOTICE);
        if (null != m_DownloadCDNPopup)
        {
            m_DownloadCDNPopup.SetDescrition(MBText.state_call_event);
            m_DownloadCDNPopup.SetProgress(1.0f);
            m_DownloadCDNPopup.CloseStart();
            yield return null;
        }
        else
            MBGlobal.Instance().m_MainFrame.PopWaiting();

        // When the SNS connection is active, this user's data is sent via FMRecommandCouple with
        // the argument 1.
        if (Kakao3.IS_SNS_CONNECT)
        {
            FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 1);
        }
        yield break;
    }

    /// <summary>
    /// Any response from the daily bonus popup, matched case-insensitively by state name, routes to
    /// GoMainMenu.
    /// </summary>
    public override void OnStateResponse(MBUIStateMessage responseMsg)
    {
        base.OnStateResponse(responseMsg);

        if (responseMsg.m_stateName.ToUpper().CompareTo(MBDailyBonusPopup.StateName.ToUpper()) == 0)
        {
            GoMainMenu();
        }
    }
    /// <summary>
    /// Direct login (forced when tcp_type holds 1) loads the FAST world friends list and, on
    /// success, rejoins a game over TCP, with a retry popup that calls this method again on
    /// failure. Otherwise it chooses between the main menu and the in-game tutorial by tutorial
    /// settings and progress.
    /// </summary>
    public void GoMainMenu()
    {

		if (tcp_type.contents == 1) {
			MBGlobal.Instance ().SetDirectLogin (true);
		}
			
        Debug.Log("MBGlobal.Instance().IsDirectLogin : " + MBGlobal.Instance().IsDirectLogin);
        if (MBGlobal.Instance().IsDirectLogin)
        {
            MBMainFrame.s_bIntroPlayed = true;
            NetResponse response = new NetResponse();
            MBRankingWorld.Clear();

            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendsListWorld(MBRankingWorld.eDataType.FAST, response));
            // onDone is assigned after the request coroutine has started, and reads success from
            // the response passed in.
            response.onDone = resp =>
            {
                if(resp.isSuccess())
                {
                    MBGlobal.Instance().SetDirectConnectState(DirectConnectState.REQUEST_CONNECT);
                    StartCoroutine(DirectInGameCoroutine());
                    Debug.Log("####### RequestFuncFriendsListWorld - success");
                }
                else
                {
                    Debug.Log("####### RequestFuncFriendsListWorld - failed");
                    MBGlobal.Instance().m_MainFrame.PopWaiting();
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title, MBText.http_http_error, MBText.button_retry);
                    popup.m_onBtn0 = () =>
                    {
                        GoMainMenu();
                    };
                }
            };

        }
        else 
        {
            // SKIP_TUTORIAL wins over START_TUTORIAL_ENABLE; when neither is set the main menu
            // loads with the tutorial marked ended.
            if (MBConst.SKIP_TUTORIAL)
            {
                MBTutorialManager.Instance().SetTutorialState(TutorialType.END);

                MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
            }
			else if (MBConst.START_TUTORIAL_ENABLE){
				// Any sign of progress, such as a menu tutorial step other than None, the in-game
				// tutorial flag being 1, or experience above 0, skips the in-game tutorial.
				if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.None || PlayerPrefs.GetInt("InGameTutorialEnd", 0) == 1 || MBUserInfo.Instance.GetLvInfo().m_exp > 0)
				{
					MBTutorialManager.Instance().SetTutorialState(TutorialType.END);

					MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
				}
				else
				{
					MBMainFrame.s_bIntroPlayed = true;
					MBTutorialManager.Instance().SetTutorialState(TutorialType.INGAME);
					MBTutorialManager.Instance().ProcessCurrentTutorial();
				}
			}
				else
				{
					MBTutorialManager.Instance().SetTutorialState(TutorialType.END);

					MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
				}

        }
        //로딩창만 보여주자
        MBGlobal.Instance().m_MainFrame.PushWaiting();
        _SetActiveWaitInfo(true, MBText.user_info_load);
        GameObject goBuyCharacterPopup = MBUtil.LoadPrefabOrigTransform(MBShopPopup.StateName);
        if (null != goBuyCharacterPopup)
        {
            goBuyCharacterPopup.transform.localScale = Vector3.zero;
        }
    }

	public void OnBackgroundTouch()
	{
	}

    /// <summary>
    /// Taps count only in DONE_TOUCH, so taps made earlier or after DONE has begun do nothing.
    /// </summary>
    public void OnClickedTouchTheScreen()
    {
        if (m_currentState == TitleState.DONE_TOUCH)
            ChangeState(TitleState.DONE);
    }

    public void OnClickedStartSocial()
    {
        ValrinorLogin(true);
    }

    /// <summary>
    /// The guest path asks for confirmation first; OK resets the world-friends request time and
    /// logs in with isConnectKakao false.
    /// </summary>
    public void OnClickedStart()
    {
        guestLoginAlretPopup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.popup_guest_login_alert, true);
        
        guestLoginAlretPopup.m_onBtn0 = (() =>
        {
            MBMainFrame.s_fRequestFuncFriendsListWorldTime = 0.0f;
            ValrinorLogin(false);
        });
    }

    /// <summary>
    /// Fails fast with an error popup when SocialExtension is not initialized. Otherwise it shows
    /// the waiting indicator and logs in, and a non-null social user starts GAME_LOGIN. A null user
    /// leaves the login buttons on screen.
    /// </summary>
    public void ValrinorLogin(bool isConnectKakao)
    {
        if (!SocialExtension.s_isInit)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_facebook_error_title, MBText.popup_facebook_error_msg);
            return;
        }

            MBGlobal.Instance().m_MainFrame.PushWaiting();

        Action<SocialUser> OnDone = (result =>
            {
                // PopWaiting runs through DelayFunc with zero delay, so it comes from MBGlobal's
                // scheduler rather than inside the login callback; SetSocialUser is called even
                // when the result is null.
                MBGlobal.Instance().DelayFunc(0.0f, ()=> 
                {
                    MBGlobal.Instance().m_MainFrame.PopWaiting();
                });
                MBUserInfo.Instance.SetSocialUser(result);
                if (result != null)
                {
                    ChangeState(TitleState.GAME_LOGIN);
                }
            }); 

        SocialExtension.Instance.Login(isConnectKakao, SocialExtension.BASE_SOCIAL_TYPE, result =>
        {
            OnDone(result);
        });
    }

    #endregion
    #region FirstApp Guide
    public void OnTitleGuideNextButton()
    {
    }
    public void OnTilteGuidePrevButton()
    {
    }

    private void CheckAndNextTitleGuide()
    {
    }

    private IEnumerator co_CheckAndNextTitleGuide()
    {
        yield return new WaitForSeconds( 5.0f );  //5초뒤에 자동으로 넘김.
        OnTitleGuideNextButton();
    }

    #endregion
}
#endregion
