/*
 * Hosts the adventure screen. InitAdventure decides whether the slide-in tween starts at once or
 * waits in Update, builds the list through ListControl, starts the refresh coroutine and, after a
 * short delay, begins the tutorial if it is not complete. CoTimer refreshes FMAdventureData and
 * then the list each time its counter passes one, and OnApplicationPause restarts it on resume
 * when no handle is held. The tutorial is a three-step sequence driven by m_nTutorialIdx, and each
 * balloon's callback advances it. The back key and close both end in CloseStart, except during the
 * tutorial, when back asks to quit the application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMAdventurePopup : MBPopupLayer
{
    [Header("AdventurePopup")]
    public TweenPosition        EffectTweener;
	public Transform            Muzi;
	public FMAdventureListControl ListControl;
    public FMAdventureGuideTooltip GuideTooltip;
    /// <summary>
    /// Set when the safe area is narrower than 16:9. Update then waits for EffectTweener's
    /// transform to move before enabling the tween.
    /// </summary>
    private bool                m_bPosChange;
    private Vector3             m_cashedPosition = new Vector3();

    private Coroutine           m_timerCorutine;
    /// <summary>
    /// Ready popup pushed by a list row's OnClickAdventure and reached through EquipPopup.
    /// </summary>
    private FMAdventureReadyPopup   m_equipPopup;
    //------------------------------------------------
    [Header("Tutorial")]
    private int m_nTutorialIdx;
    private GameObject m_objTutorial;
    private FMTutorialGuide m_tutoguide;
    public GameObject m_objQuestion;
    //------------------------------------------------

    public FMAdventureReadyPopup EquipPopup
    {
        get { return m_equipPopup; }
        set { m_equipPopup = value; }
    }

    public void OnApplicationPause(bool pause)
    {
        // Restarts the timer on resume, but only when no coroutine handle is stored, so a second
        // timer does not run beside a live one.
        if (pause == false && m_timerCorutine == null)
        {
            m_timerCorutine = StartCoroutine(CoTimer());
        }
    }

    /// <summary>
    /// Closing the popup hands the main menu back: if that scene exists, its screenshot is
    /// destroyed and the lobby is re-enabled.
    /// </summary>
    void OnDisable()
    {
        var mainMenuScene = MBUtil.GetScene010MainMenu();
        if (mainMenuScene != null)
        {
            mainMenuScene.DestroyScreenShot();
            mainMenuScene.EnableLobby();
        }
    }

    public void NextTutorial()
    {   
        // Each call advances one step. InitAdventure resets the index to 0, so its first call
        // shows step 1.
        m_nTutorialIdx += 1;

        SetTutorial();
    }

    private void SetTutorial()
    {
        string strTutorial = ("Tutorial_balloon");

        // The balloon prefab is loaded once, put on layer 10 with its children, and reused by
        // later steps.
        if (m_objTutorial == null)
        {
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + strTutorial, gameObject);
            MBUtil.SetLayerIncludeChild(m_objTutorial, 10);

            if (m_objTutorial != null)
            {
                m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
            }
        }

        Vector3 _rvalue = new Vector3(100f, 100f, 100f);
        Vector3 _scaleValue = new Vector3(100f, 100f, 100f);
        // Every balloon's callback advances the tutorial, so closing step 1 shows step 2 and
        // closing step 2 runs the cleanup in step 3.
        Action _callback = () =>
        {
            NextTutorial();
        };

        List<GameObject> _BalloonKindList = new List<GameObject>();

        switch (m_nTutorialIdx)
        {
            case 1:
                _rvalue = new Vector3(166, -78f, 0f);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Right, ListControl.GetAdventureBtn());
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, _rvalue, false, _scaleValue, MBText.event_travel_step1_tch, _callback, true, false);
                m_tutoguide.SetBg(true);
                break;
            case 2:
                _rvalue = new Vector3(590f, -83f, 0f);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Left, m_objQuestion);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, _rvalue, false, _scaleValue, MBText.event_travel_step2_tch, _callback, true, false);
                break;
            case 3:
                // The final step removes the balloon, saves the Adventure tutorial step as -1 and
                // sets the current tutorial state to Max, so the back key stops offering to quit.
                if (m_objTutorial != null)
                {
                    Destroy(m_objTutorial);
                }
                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.Adventure, -1);
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                break;
        }
    }

    public void InitAdventure()
    {
        // Ratio of the safe-area aspect to 16:9, rounded to two decimals. Example: 2400×1080 gives
        // 2.22 / 1.78 ≈ 1.25, so the tween is enabled at once, while 1024×768 gives 0.75, so
        // enabling is deferred to Update.
        float _ar = Screen.safeArea.width / Screen.safeArea.height / (16f / 9f);

        //소수 두번째짜리 까지 짤라서 반올림해준뒤에.
        string _temp = string.Format("{0:f2}", _ar);

        //그 수를 float으로 변환
        _ar = float.Parse(_temp);
        if (_ar < 1f)
        {
            m_bPosChange = true;
            m_cashedPosition = EffectTweener.transform.localPosition;
        }
        else
        {
            EffectTweener.enabled = true;
        }

        ListControl.InitAdventureList();
        m_timerCorutine = StartCoroutine(CoTimer());

        //튜토리얼 검사.
        MBGlobal.Instance().DelayFunc(0.1f, () =>
        {
            // Runs 0.1 s after init. An incomplete Adventure tutorial becomes the current tutorial
            // state, which makes the back key ask to quit instead of closing.
            if (!MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.Adventure))
            {
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Adventure;
                m_nTutorialIdx = 0;
                NextTutorial();
            }
        });
    }

    public void OnClickGuideTooltip()
    {
        GuideTooltip.gameObject.SetActive(!GuideTooltip.gameObject.activeSelf);
        if (GuideTooltip.gameObject.activeSelf)
        {
            GuideTooltip.InitGuideTooltip();
        }
    }

    public override void OnClickedBackKey()
    {
        if(MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.Adventure)
        {
            MBBasicBtn2Popup _popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(
                 MBText.popup_Exit_Title,
                 MBText.popup_Exit,
                 false
                );
            // The raised panel depth (5000) and sorting order (12) put the quit confirmation in
            // front of panels with lower values.
            _popup.transform.GetComponent<UIPanel>().depth = 5000;
            _popup.transform.GetComponent<UIPanel>().sortingOrder = 12;
            _popup.m_onBtn0 = () =>
            {
                Application.Quit();
            };

            return;
        }

        Scene010MainMenu _pScene = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
        // If the main menu's ranking user-info view is open, back closes only that view and leaves
        // this popup open.
        if (null != _pScene && null != _pScene.m_viewRank && null != _pScene.m_viewRank.m_userInfo && _pScene.m_viewRank.m_userInfo.gameObject.activeInHierarchy)
        {
            _pScene.m_viewRank.CloseUserInfoView();
        }
        else
        {
            OnClickClose();
        }
    }

    public void OnClickClose()
    {
        CloseStart();
    }

    /// <summary>
    /// Adds 0.045 per fixed update instead of reading real time. The refresh fires once the sum
    /// passes 1, which is on the 23rd step (23 × 0.045 = 1.035), and the 0.035 remainder carries
    /// into the next count.
    /// </summary>
    IEnumerator CoTimer()
    {
        float fElapsedTime = 0f;

        while (true)
        {
            yield return new WaitForFixedUpdate();

            fElapsedTime += 0.045f;
            if (fElapsedTime > 1f)
            {
                fElapsedTime %= 1f;

                FMAdventureData.RefreshRemainTime();
                ListControl.RefreshRemainTime();
            }
        }
    }

    protected override void Update()
    {
        // Runs once. After the position differs from the cached one, the tween's from and to keep
        // their x but take the current y, the tween is enabled, and the flag is cleared.
        if(m_bPosChange && m_cashedPosition != EffectTweener.transform.localPosition)
        {
            m_cashedPosition = EffectTweener.transform.localPosition;
            EffectTweener.from = new Vector3(EffectTweener.from.x, EffectTweener.transform.localPosition.y);
            EffectTweener.to = new Vector3(EffectTweener.to.x, EffectTweener.transform.localPosition.y);

            EffectTweener.enabled = true;
            m_bPosChange = false;
        }
    }

    /// <summary>
    /// Pushes the reward popup with index 0 under this popup's transform.
    /// </summary>
    public void TestButton()
    {
        //test 버튼.
        MBUIStateManager.Instance.PushAdventureRewardPopup(0, false, transform);
    }
}
