/*
 * Runs a step-by-step tutorial popup. It shows one speech balloon at a time (Title, Center,
 * RightDown or RightUp) over a touch background and moves highlight effects onto the UI objects
 * being explained. Awake binds the inspector lists to string-keyed dictionaries by index. The
 * StartBalloon overloads for the character, landmark, friend-mission and skill flows record the
 * current tutorial type, part and step, then place, fill and animate a balloon. Later steps either
 * go into mTouchAction, keyed by step number, and run when OnClickedBg or a button handler asks
 * for the next step, or run after a 3.5 second coroutine. bNoTouch and the per-balloon DelayTouch
 * records hold back touches between steps, and the last step of each flow saves progress and
 * deactivates the popup.
 */
using System; // Action
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------
// 진행중인 이벤트에 대한 가이드 도와주는 팝업..
// 맞다. 이거는 각 이벤트별 개별 처리한다. 공통화 시키는건 의미가없었다.
public class FMEventGuide : MonoBehaviour
{
	/// <summary>
	/// Resource path used to load the popup prefab, built from the shared common-UI folder
	/// constant.
	/// </summary>
	public static string prefabName = MBResConst.UI_COMMON_PATH + "" + "EventGuide_new";

	#region =============== <각 풍선을 실제로 표현하는 모듈들>
    /// <summary>
    /// Awake binds index 0 to RightDown, 1 to RightUp, 2 to Center and 3 to Title, and reads the
    /// parallel lists below at the same index. All of them must be ordered alike and be at least as
    /// long as this list, or Awake throws an index error.
    /// </summary>
    public List<GameObject> m_listBallonobj;   // 각 풍선들..
    /// <summary>
    /// One label per balloon, at the same index as m_listBallonobj; StartBalloon writes the step
    /// text into the label of the balloon being shown.
    /// </summary>
    public List<UILabel> m_listBallonText;     // 각 풍선 라벨
    /// <summary>
    /// Only indices 0 to 2 are read. The Title balloon gets no image entry, so every StartBalloon
    /// skips flip and sprite changes when the balloon is the Title.
    /// </summary>
    public List<UISprite> m_listBallonImg;     // 수평 반전시킨다던가 ㅋㅋ

    /// <summary>
    /// Awake sets every label to the generic touch text, and each StartBalloon then overwrites all
    /// of them with the "next" or the "end" text, depending on bLastTuto.
    /// </summary>
    public List<UILabel> m_listTouchText;   // 가이드 텍스트 Open / Next
    /// <summary>
    /// Touch prompt of each balloon, same index order. StartBalloon shows it at once, shows it only
    /// after fTouchDelay, or hides it, depending on bTouchText and the balloon type.
    /// </summary>
    public List<GameObject> m_listTouchIcon;   // Line 4 쓰는 녀석 Dice 실행 멘트

    /// <summary>
    /// Animators in the same index order; PlayAni plays a state on the one registered for the
    /// balloon being shown.
    /// </summary>
    public List<Animator> m_listBalloonAni;

    /// <summary>
    /// Background behind the balloons. BlockTouch shows it nearly transparent before a delayed
    /// title balloon, and StartBalloon turns it on or off to match bTouchText.
    /// </summary>
    public GameObject m_objTouchBg;

    /// <summary>
    /// Single highlight effect. PlayTargetEffect and the friend-mission StartBalloon move it onto
    /// the world position of the object a step points at.
    /// </summary>
    public GameObject m_objTargetEffect;  // Line 툴크와 툴크가 가리키는 대상....
    #endregion

    #region <각 역할별로 표현해야 하는 풍선들을 우리 방식대로 표현해야 하는 Key Map들>
    /// <summary>
    /// Keys are the names produced by EventTutoBalloonType.ToString(). A lookup for a type that
    /// Awake did not register throws KeyNotFoundException, and that includes image lookups for
    /// Title.
    /// </summary>
    private Dictionary<string, GameObject>  m_dicBalloonobj;
    private Dictionary<string, UILabel>     m_dicBalloonText;
    private Dictionary<string, UISprite>    m_dicBalloonImg;
    private Dictionary<string, Animator>    m_dicBalloonAni;
    private Dictionary<string, UILabel>     m_dicBalloonTouchText;
    private Dictionary<string, GameObject>  m_dicBalloonTouchIcon;
    #endregion
	
    /// <summary>
    /// Balloon type currently shown. OnClickedBg uses it to drop that type's DelayTouch entry, and
    /// SetBalloonVisible and the delayed touch-icon callbacks read it when they run.
    /// </summary>
    private EventTutoBalloonType m_eBalloonType;

    /// <summary>
    /// Part of the landmark flow in progress; OnClickedBg and PlayTargetEffect read it only while
    /// m_curTutoType is Landmark, but the friend-mission StartBalloon also reads it.
    /// </summary>
    private LandMarkPart       m_eLandMarkType;
    /// <summary>
    /// Part of the character flow; set by the character StartBalloon and read only in the Character
    /// branches.
    /// </summary>
    private CharacterPart      m_eCharacterType;
    /// <summary>
    /// Part of the skill flow; set by StartBalloon_Skill and read only in the Skill branches.
    /// </summary>
    private SkillPart          m_eSkillType;

    /// <summary>
    /// Chooses which branch of OnClickedBg and PlayTargetEffect handles the current step. Neither
    /// method has a FriendMIssion branch, so in that mode a background touch does nothing beyond
    /// the touch-delay and bNoTouch checks.
    /// </summary>
    private enum MenuTutoType
    {
        Landmark,
        Character,
        FriendMIssion,
        Skill
    }

    /// <summary>
    /// Set by each StartBalloon overload at its start, so it always names the flow of the most
    /// recently started balloon.
    /// </summary>
    private MenuTutoType m_curTutoType;

    /// <summary>
    /// Handle of the latest auto-advance coroutine. Each SetAutoNextStep overwrites it, so only the
    /// newest pending one can be stopped, which OnClickedBg does at LandMarkBase step 2.
    /// </summary>
    Coroutine m_stopCoruntine;
    /// <summary>
    /// Step of the balloon on screen. The touch handlers run mTouchAction[m_nCurStep + 1] to
    /// advance, or m_nCurStep + 3 to skip ahead; for example, at step 3 they run step 4 or step 6.
    /// </summary>
    int m_nCurStep;
    public bool bHaveNationCard;

    FM_LandMarkPlace m_place;

    #region =============== <<< 스킬구간 타이틀 풍선에서 상점 버튼 강조표시용 독립 팝업 처리 >>>
    /// <summary>
    /// Highlight shown over the skill shop button at SkillBase step 2. AllOffButtons hides it at
    /// the start of every PlayTargetEffect call.
    /// </summary>
    [Header("[스킬관리창]")]
    /// <summary>
    /// 확률업스킬 영역에있는 Shop버튼
    /// </summary>
    public GameObject       m_btnSkillShop;             //  /-- 표시된 팝업에 첨부시킨다.
    public GameObject m_btnFreeSkillPurchase;
         
    /// <summary>
    /// Filled at SkillBase step 3 with the click list of the free skill's buy button.
    /// OnClicked_SkillBase_Step03 runs it when it is set and skips ahead three steps when it is
    /// null.
    /// </summary>
    public List<EventDelegate> onBuyClick;
    public Transform        noneSprite;
    #endregion

    /// <summary>
    /// One-shot callback. AddAction replaces any earlier one, and OnClickedBg runs it at SkillBase
    /// step 5 and then clears it, so a second touch at that step does nothing.
    /// </summary>
    Action m_addAction;
    public void AddAction(Action _action)
    {
        this.m_addAction = _action;
    }

    /// <summary>
    /// Stores a landmark place for other code to read; nothing in this class reads it.
    /// </summary>
    public FM_LandMarkPlace Place
    {
        get { return this.m_place; }
        set { this.m_place = value; }
    }
    
    /// <summary>
    /// Next buttons. The character and landmark StartBalloon always show them, and
    /// StartBalloon_Skill shows or hides them according to bNextBtn.
    /// </summary>
    public List<UnityEngine.GameObject> m_listNextBtn;        // 비활성화 시킬 (다음) 버튼         
    /// <summary>
    /// Extra highlights for multi-target steps. Each StartBalloon and BlockTouch hide them all, and
    /// LandMarkMore reads them by the same index as touchGuideGroup, so this list must be at least
    /// as long as that group.
    /// </summary>
    public List<UnityEngine.GameObject> m_listobjTargetEffect;   // Effect 
    
    // 강제 잠금... 상황에따라 터치를 막아야하기 때문에..
    bool bNoTouch = false;


    /// <summary>
    /// Resets the touch lock when the component starts; each StartBalloon also clears it as its
    /// last step.
    /// </summary>
    void Start ()
    {
        bNoTouch = false;
    }


    /// <summary>
    /// The Title balloon plays the title clip with the big-title sound, and every other type plays
    /// the shared balloon clip with the small-talk sound. strType must be a registered balloon
    /// name, or the animator lookup throws.
    /// </summary>
    public void PlayAni(string strType)
    {
        // Animation Play를 사용하려면, .anim 파일을 첨부하여 간이 State Machine을 생성해서 사용하여야한다.
        // 이렇게 하면 각 파일별로 Animation Loop Time = false 상태가 되는데... 실험적으로는 그렇다.
        string strAniClip = "Event_Tutorial_Ballon_on_ani";
        if (strType == EventTutoBalloonType.Title.ToString())
        {
            MBSoundManager.Instance().PlayOneShot("tuto_big_title");
            strAniClip = "Event_Guide_Title_ani";
        }

        else
            MBSoundManager.Instance().PlayOneShot("tuto_small_talk");


        // Animator.Play takes a state name, so the animator controller on each balloon must
        // contain a state with the chosen clip name.
        m_dicBalloonAni[strType].Play(strAniClip);
    }

    /// <summary>
    /// One touch-delay record per balloon type. It is created lazily when a balloon starts with
    /// fTouchDelay greater than zero.
    /// </summary>
    Dictionary<EventTutoBalloonType, DelayTouch> m_dicTouchDelayInfo;
    /// <summary>
    /// Handles a touch on the background. It first checks the touch delays, then the bNoTouch lock,
    /// then picks an action from the tutorial type, the part and the current step.
    /// </summary>
    public void OnClickedBg()
    {
        // Any record whose delay has not yet passed blocks the touch. For example, a record made
        // at Time.time 10 with a delay of 2 gives 1.5 < 2 for a touch at 11.5, so the touch is
        // ignored; a touch at 12.1 gets past.
        if (m_dicTouchDelayInfo != null && m_dicTouchDelayInfo.Count > 0)
        {
            foreach(var pair in m_dicTouchDelayInfo)
            {
                float fCheckTime = Time.time - pair.Value.m_fCreatePopupTime;
                if (fCheckTime < pair.Value.m_fDelayTouchTime)
                    return;
            }

            // Only the current type's record is removed once every delay has passed. Without this,
            // the next balloon of the same type could not register its own delay, because
            // StartBalloon only logs "Same DelayTimer." when the key already exists.
            m_dicTouchDelayInfo.Remove(m_eBalloonType);
        }

        // Set while a transition runs, so repeated touches cannot start the same next step twice.
        if(bNoTouch)
            return;

        if(m_curTutoType == MenuTutoType.Landmark)
        {
            // At LandMarkBase step 2 the pending auto-advance is stopped, so it cannot start the
            // step again, and step 3 runs. At any other step the popup hides and the part is
            // saved.
            if (m_eLandMarkType == LandMarkPart.LandMarkBase)
            {
                // The lock is set before the next step runs, and StartBalloon clears it at its
                // end. If mTouchAction has no entry for the next step, the lock stays set and
                // later touches are ignored.
                bNoTouch = true;
                Vector3 vCurPos = Vector3.zero;
                if (m_nCurStep == 2)
                {
                    if (m_stopCoruntine != null)
                        StopCoroutine(m_stopCoruntine);

                    ExcuteTouchAction(m_nCurStep + 1);
                }
                else
                {
                    this.gameObject.SetActive(false);
                    FMMenuTutorialData.Instance().SaveLandMarkTutoPart(LandMarkPart.LandMarkBase);
                }
            }

            else if (m_eLandMarkType == LandMarkPart.LandMarkHave)
            {
                bNoTouch = true;
                // Step 1 advances to step 2. Any later step ends the flow: it hides the popup,
                // records the LandMarkHave step as -1 and sets the user's tutorial state to Max.
                if (m_nCurStep == 1)
                {
                    ExcuteTouchAction(m_nCurStep + 1);
                }
                else
                {
                    this.gameObject.SetActive(false);
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.LandMarkHave, -1);
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                }

            }

            else if (m_eLandMarkType == LandMarkPart.LandMarkMore)
            {
                bNoTouch = true;
                // Same pattern as LandMarkHave, but the end also saves the landmark part through
                // FMMenuTutorialData.
                if (m_nCurStep == 1)
                {
                    ExcuteTouchAction(m_nCurStep + 1);
                }
                else
                {
                    this.gameObject.SetActive(false);
                    FMMenuTutorialData.Instance().SaveLandMarkTutoPart(LandMarkPart.LandMarkMore);
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.LandMarkMore, -1);
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;

                }
            }
            else if (m_eLandMarkType == LandMarkPart.LandMarkNoHave)
            {
                bNoTouch = true;
                // This part reacts only at step 1, where it ends the flow. At any other step the
                // touch only sets the lock.
                if (m_nCurStep == 1)
                {
                    this.gameObject.SetActive(false);
                    FMMenuTutorialData.Instance().SaveLandMarkTutoPart(LandMarkPart.LandMarkNoHave);
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.LandMarkNoHave, -1);
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                }
            }
            else if (m_eLandMarkType == LandMarkPart.LandMarkShop)
            {
                bNoTouch = true;
                // Also a single-step part that ends the flow at step 1.
                if (m_nCurStep == 1)
                {
                    this.gameObject.SetActive(false);
                    FMMenuTutorialData.Instance().SaveLandMarkTutoPart(LandMarkPart.LandMarkShop);
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.LandMarkNoHave, -1);
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                }
            }
        }

        else if (m_curTutoType == MenuTutoType.Character)
        {
            if (m_eCharacterType == CharacterPart.CharacterScene)
            {
                // Steps 2 to 5 lock and advance, and step 6 saves the part and ends. At step 1 or
                // above 6 a touch neither locks nor advances.
                if (m_nCurStep > 1 && m_nCurStep < 6)
                {
                    bNoTouch = true;
                    ExcuteTouchAction( m_nCurStep + 1);
                }
                else if (m_nCurStep == 6)
                {
                    bNoTouch = true;
                    FMMenuTutorialData.Instance().SaveCharacterTutoPart(CharacterPart.CharacterScene);
                    this.gameObject.SetActive(false);

                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.FriendsScene, -1);
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                }
            }
        }
        else if (m_curTutoType == MenuTutoType.Skill)
        {
            if (m_eSkillType == SkillPart.SkillBase)
            {
                // For SkillBase, a touch does nothing at steps 2 and 3, which are advanced by
                // OnClicked_SkillBase_Step02 and _Step03. Step 4 advances without taking the lock,
                // step 5 runs m_addAction once, steps 6 to 9 lock and advance, and step 10 ends
                // the flow.
                if (m_nCurStep > 1 && m_nCurStep < 10)
                {
                    if (m_nCurStep == 2 || m_nCurStep == 3) { }
                    else if (m_nCurStep == 4)
                        ExcuteTouchAction(m_nCurStep + 1);

                    else if (m_nCurStep == 5)
                    {
                        if (this.m_addAction != null)
                        {
                            this.m_addAction();
                            m_addAction = null;
                        }
                    }

                    else
                    {
                        bNoTouch = true;
                        ExcuteTouchAction(m_nCurStep + 1);
                    }
                }
                else if (m_nCurStep == 10)
                {
                    bNoTouch = true;
                    // Both skill descriptions are recorded as -1 here and at the end of
                    // SkillNoneFree, so finishing either skill flow closes both.
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.SkillSceneNoneFree, -1);
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.SkillScene, -1);
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                    this.gameObject.SetActive(false);
                }
            }
            else if (m_eSkillType == SkillPart.SkillNoneFree)
            {
                // Same step range and ending as CharacterScene: steps 2 to 5 advance and step 6
                // ends.
                if (m_nCurStep > 1 && m_nCurStep < 6)
                {
                    bNoTouch = true;
                    ExcuteTouchAction(m_nCurStep + 1);
                }
                else if (m_nCurStep == 6)
                {
                    bNoTouch = true;
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.SkillSceneNoneFree, -1);
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.SkillScene, -1);
                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                    this.gameObject.SetActive(false);
                }
            }
        }
    } // OnClicked Script

    /// <summary>
    /// Runs the action registered for a step. A step with no entry is ignored without any error.
    /// </summary>
    void ExcuteTouchAction(int step)
    {
        if (mTouchAction.ContainsKey(step))
            mTouchAction[step]();
    }
    private void DestroyObj()
    {
        Destroy(this.gameObject);
    }

    private void AfterEnd()
    {
        Scene010MainMenu pState = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
        if (pState != null)
        {
            MBNetworkHTTP.Instance().RequestFuncDiceMission(null);
        }
    }

    /// <summary>
    /// Maps step number to the StartBalloon call for that step. Dictionary.Add throws on a
    /// duplicate key, so InitTouchAction must clear it before a flow registers its steps again.
    /// </summary>
    Dictionary<int, Action> mTouchAction = new Dictionary<int, Action>();

    /// <summary>
    /// Hides every balloon and the touch background. Each StartBalloon calls it before showing its
    /// balloon, so only one balloon is visible at a time.
    /// </summary>
    public void AllBalloonOff()
    {
        for (int i = 0; i < m_listBallonobj.Count; i++)
            this.m_listBallonobj[i].SetActive(false);

        m_objTouchBg.SetActive(false);
    }


    IEnumerator DestoryGuide()
    {
        yield return new WaitForSeconds(3.0f);
        Destroy(this.gameObject);
    }
    void OnDisable()
    {
        this.StopCoroutine("DestoryGuide");
    }
     
	public void TutoChangeParent( GameObject objParent, GameObject TargetObj )
	{
		MBUtil.ChangeParent (objParent.gameObject, TargetObj);
	}



    /// <summary>
    /// Waits 3.5 seconds of scaled game time, then runs the action; the SetAutoNextStep methods
    /// schedule their next balloon with it.
    /// </summary>
    IEnumerator DelayActionStart(Action _action)
    {
        yield return new WaitForSeconds(3.5f);
        _action();
    }

    #region //<-- 1. 캐릭터씬 부분 <<<--------------------------------------------------------

    /// <summary>
    /// 1. 타이틀 풍선 시작용 메소드
    /// </summary>
    public void StartTitleBalloon(CharacterPart eEventType, int nStep, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "")
    {
		// Shows the faint background right away, so the screen is covered during startDelay; the
		// title balloon appears when the coroutine finishes waiting.
		BlockTouch ();
        this.StartCoroutine(StartBalloonWithDelayStartBalloon(eEventType, nStep, startDelay, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, spriteName));
    }
    /// <summary>
    /// The public caller never passes bLastTuto, so title balloons started this way always show the
    /// "next" touch text.
    /// </summary>
    private IEnumerator StartBalloonWithDelayStartBalloon(CharacterPart eEventType, int nStep, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "", bool bLastTuto = false)
    {
        yield return new WaitForSeconds(startDelay);

        // Title Ballon
        this.StartBalloon(eEventType, nStep, EventTutoBalloonType.Title, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, spriteName, bLastTuto);
    }

    /// <summary>
    /// 2. 풍선 시작용 메소드
    /// </summary>
    public void StartBalloon(CharacterPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "", bool bLastTuto = false)
    {
        // Character-flow balloon. It resets the shared visuals, records part and step, registers
        // any touch delay, sets up the touch prompt, places the balloon, then plays the highlight
        // and the animation.
        m_curTutoType = MenuTutoType.Character;
        
        for (int i = 0; i < m_listobjTargetEffect.Count; i++)
            this.m_listobjTargetEffect[i].gameObject.SetActive(false);

        for (int i = 0; i < m_listNextBtn.Count; i++)
            this.m_listNextBtn[i].SetActive(true);

        // bLastTuto only changes which text all the touch labels show; the flow still ends in
        // OnClickedBg.
        if (bLastTuto)
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_end_new2;
        }
        else
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_next_new2;
        }

        AllBalloonOff();
        // The type and step are stored before the delay record is made, because the record and
        // every following lookup are keyed by m_eBalloonType.
        m_eBalloonType = eBalloonType;
        m_eCharacterType = eEventType;
        m_nCurStep = nStep;

        // A positive fTouchDelay creates a record stamped with the current Time.time. OnClickedBg
        // ignores touches until it has passed.
        if (fTouchDelay > 0f)
        {
            DelayTouch newDelayTouch = new DelayTouch();
            newDelayTouch.m_fCreatePopupTime = Time.time;
            newDelayTouch.m_fDelayTouchTime = fTouchDelay;

            if (m_dicTouchDelayInfo == null)
                m_dicTouchDelayInfo = new Dictionary<EventTutoBalloonType, DelayTouch>();

            // If a record for this type already exists, the old one is kept and the new delay is
            // dropped.
            if (m_dicTouchDelayInfo.ContainsKey(m_eBalloonType) == false)
                m_dicTouchDelayInfo.Add(m_eBalloonType, newDelayTouch);
            else
                Debug.LogRed("Same DelayTimer.");
        }

        if (bTouchText)
        {
            m_objTouchBg.SetActive(true);

            // The Title balloon never shows its touch icon. Other types show it at once, or after
            // fTouchDelay through MBGlobal.DelayFunc.
            if (eBalloonType == EventTutoBalloonType.Title)
                m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
            else
            {
                if (fTouchDelay == 0f)
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                else
                {
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);

                    // The callback reads m_eBalloonType when it fires, not when it is scheduled.
                    // If another balloon starts within fTouchDelay, that balloon's icon is the one
                    // shown.
                    MBGlobal.Instance().DelayFunc(fTouchDelay, () =>
                    {
                        m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                    });
                }
            }
        }
        else
        {
            m_objTouchBg.SetActive(false);
            m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
        }

        GameObject objGuide = m_dicBalloonobj[m_eBalloonType.ToString()];

        // Title has no image entry, so looking up its image here would throw.
        if (m_eBalloonType != EventTutoBalloonType.Title)
        {
            m_dicBalloonImg[m_eBalloonType.ToString()].flip = flip;

            if (!string.IsNullOrEmpty(spriteName))
                m_dicBalloonImg[m_eBalloonType.ToString()].spriteName = spriteName;

            // A vertically flipped Center image moves 30 units down. Every other case resets to
            // zero, so an offset from an earlier step does not carry over.
            if (m_eBalloonType == EventTutoBalloonType.Center && flip == UIBasicSprite.Flip.Vertically)
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0f, -30f, 0f);
            else
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = Vector3.zero;
        }

        m_dicBalloonobj[m_eBalloonType.ToString()].SetActive(true);  // Ballon On

        // The balloon first moves to the target's world position, and then AddPos is added in
        // local space. For example, if that lands at local (100, 50, 0) and AddPos is (0, 120, 0),
        // the balloon ends at (100, 170, 0). Without a target, AddPos is the local position
        // itself.
        if (target != null)
        {
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.position = target.transform.position;
            Vector3 pos = m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition;
            pos += AddPos;
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = pos;
        }
        else
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = AddPos;

        m_dicBalloonText[m_eBalloonType.ToString()].text = _text;


        // The highlight is updated only for steps that have a target; otherwise the effects keep
        // their previous state.
        if (target != null)
        {
            PlayTargetEffect(nStep, new List<GameObject> { target });
        }

        PlayAni(m_eBalloonType.ToString());

        if (bTouchText)
            SetTouchTextChange(m_eBalloonType);

        // Unlocks touches, and lets a pending SetAutoNextStep callback act when it fires.
        bNoTouch = false;
    }

    /// <summary>
    /// Schedules the next balloon 3.5 seconds later. The callback skips only if bNoTouch is true
    /// when it fires; once any StartBalloon has finished, the lock is clear again, so an earlier
    /// touch-driven step does not cancel it.
    /// </summary>
    public void SetAutoNextStep(CharacterPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, bool bLastTuto = false)
    {
        Action tempAction = () =>
        {
            if (!bNoTouch)
            {
                bNoTouch = true;
                this.StartBalloon(eEventType, nStep, eBalloonType, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, string.Empty, bLastTuto);
            }
        };

        if (tempAction != null)
            m_stopCoruntine = this.StartCoroutine(DelayActionStart(tempAction));
    }

    /// <summary>
    /// Registers a step for touch advance. The arguments are captured, so the target's position is
    /// read when the step runs, not when it is registered.
    /// </summary>
    public void SetTouchNextStep(CharacterPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "", bool bLastTuto = false)
    {
        mTouchAction.Add(nStep, () => { this.StartBalloon(eEventType, nStep, eBalloonType, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, spriteName, bLastTuto); });
    }


    /// <summary>
    /// Places the highlights for the current flow, part and step. touchGuideGroup[0] is read
    /// without a count check in several branches, but StartBalloon only calls this with a non-empty
    /// list.
    /// </summary>
    public void PlayTargetEffect(int _nStep, List<GameObject> touchGuideGroup)
    {
        // Clears the skill shop highlights first, so they stay visible only on the step that turns
        // them on.
        this.AllOffButtons();

        if (m_curTutoType == MenuTutoType.Landmark)
        {
            switch (m_eLandMarkType)
            {
                case LandMarkPart.LandMarkBase:
                    // LandMarkBase highlights from step 2 on. Step 2 moves the effect 0.1 world
                    // units to the right of the target, for example x 1.0 becomes 1.1; later steps
                    // use the target position exactly.
                    if (_nStep > 1)
                    {
                        m_objTargetEffect.SetActive(true);
                        if (touchGuideGroup.Count > 0)
                        {
                            if (_nStep == 2)
                            {
                                m_objTargetEffect.transform.position = new Vector3(touchGuideGroup[0].transform.position.x + 0.1f, touchGuideGroup[0].transform.position.y, touchGuideGroup[0].transform.position.z);
                            }
                            else
                            {
                                m_objTargetEffect.transform.position = touchGuideGroup[0].transform.position;
                            }
                        }
                    }
                    break;

                case LandMarkPart.LandMarkHave:
                case LandMarkPart.LandMarkNoHave:
                case LandMarkPart.LandMarkShop:
                    // These parts highlight only at step 1; at other steps the effect is left as
                    // it was.
                    if (_nStep == 1)
                    {
                        m_objTargetEffect.SetActive(true);
                        m_objTargetEffect.transform.position = touchGuideGroup[0].transform.position;
                    }
                    break;



                // !쓰레기 코드
                case LandMarkPart.LandMarkMore:
                    // Step 1 moves each extra highlight onto its matching group object while
                    // hidden, and step 2 shows them in the same places. m_listobjTargetEffect is
                    // read by the same index as the group.
                    if (_nStep == 1)
                    {
                        for (int i = 0; i < touchGuideGroup.Count; i++)
                        {
                            if (this.m_listobjTargetEffect[i] != null)
                            {
                                this.m_listobjTargetEffect[i].SetActive(false);
                                this.m_listobjTargetEffect[i].transform.position = touchGuideGroup[i].transform.position;
                            }
                        }
                    }
                    else if (_nStep == 2)
                    {
                        for (int i = 0; i < touchGuideGroup.Count; i++)
                        {
                            if (this.m_listobjTargetEffect[i] != null)
                            {
                                this.m_listobjTargetEffect[i].SetActive(true);
                                this.m_listobjTargetEffect[i].transform.position = touchGuideGroup[i].transform.position;
                            }
                        }
                    }
                    break;
            }
        }
        else if (m_curTutoType == MenuTutoType.Character)
        {
            switch (m_eCharacterType)
            {
                case CharacterPart.CharacterScene:
                    // The character flow highlights steps 2 through 6, one past the last step that
                    // OnClickedBg advances.
                    if (_nStep > 1 && _nStep < 7)
                    {
                        m_objTargetEffect.SetActive(true);
                        m_objTargetEffect.transform.position = touchGuideGroup[0].transform.position;
                    }
                    break;
            }
        }

        else if (m_curTutoType == MenuTutoType.Skill)
        {
            switch (m_eSkillType)
            {
                case SkillPart.SkillBase:
                    // Skill Tutorial.
					if (_nStep == 2) {

						// 스킬Shop버튼은 이미지전체 개체를 포함시키며 
						// 기존 이펙트 팝업은 그자리에 그대로둔다.
						// 단지... Shop버튼 클릭후 연출쇼이므로... 증상하지 않고...
						this.m_btnSkillShop.transform.position = touchGuideGroup[0].transform.position;
						// At SkillBase step 2, the shop button highlight moves onto the target and
						// is shown, and the single effect is placed 0.1 to the right of it and 0.1
						// forward.
						this.m_btnSkillShop.gameObject.SetActive(true);

						m_objTargetEffect.SetActive( true );
						m_objTargetEffect.transform.position = new Vector3(m_btnSkillShop.transform.position.x + 0.1f, m_btnSkillShop.transform.position.y, m_btnSkillShop.transform.position.z + 0.1f);
					} 
					else if (_nStep == (2 + 1))
					{
                        // MenuUpdater에서 상점 관련된 부분 Binder에서 shopexecute 에 있음
                        MBGlobal.Instance().DelayFunc(0.2f, () =>
                        {                            
                            // Step 3 looks up the shop 0.2 seconds later. If the popup is missing
                            // or inactive, or has no info for the item it asks for, the flow locks
                            // and jumps to m_nCurStep + 3, for example from step 3 to step 6.
                            MBShopPopup pPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;

                            if (pPopup == null || pPopup.gameObject.activeInHierarchy == false)
                            {
                                Debug.Log("### 상점이 안열려있거나 없다.");
                                bNoTouch = true;
                                ExcuteTouchAction(m_nCurStep + 3);
                                return ;
                            }

                            // 이거는.. Freet짜리 스킬 상점이다.
                            MBShopInfomation shopInfo = pPopup.GetSkillStore().GetShopInfomationToID(14003);
                            if (shopInfo == null)
                            {
                                Debug.Log("### 상점정보가 없다");
                                bNoTouch = true;
                                ExcuteTouchAction(m_nCurStep + 3);
                                return ;
                            }

                            Debug.Log("### 버튼노출");
                            // Keeps the buy button's click list for OnClicked_SkillBase_Step03,
                            // then adds a delegate naming SetBalloonVisible to that button's click
                            // list.
                            onBuyClick = shopInfo.m_buyBT.onClick;

                            EventDelegate tempOnBuyClick = new EventDelegate(this, "SetBalloonVisible");
                            shopInfo.m_buyBT.onClick.Add(tempOnBuyClick);

                            // The original parent is saved before the buy button moves under this
                            // popup. SkillTutoAction uses it to put the button back, show the
                            // balloon again and skip three steps ahead.
                            Transform tempParent = shopInfo.m_buyButton.transform.parent;
                            MBGlobal.Instance().SkillTutoAction = () =>
                            {
                                if (tempParent != null)
                                    MBUtil.ChangeParent(tempParent.gameObject, shopInfo.m_buyButton.gameObject);

                                this.SetBalloonVisible(true);
                                this.ExcuteTouchAction(m_nCurStep + 3);
                            };                            

                            // Parent change
                            MBUtil.ChangeParent(this.gameObject, shopInfo.m_buyButton.gameObject);
                        });
					}

                    // Runs for every SkillBase step, including after the step 2 branch, so
                    // m_objTargetEffect ends up hidden in this flow.
                    m_objTargetEffect.SetActive(false);
                    
                    break;
            }
        }
    }

    /// <summary>
    /// Hides both skill shop highlight objects; PlayTargetEffect calls it at the start of every
    /// step.
    /// </summary>
    public void AllOffButtons()
    {
        m_btnSkillShop.gameObject.SetActive(false);
        m_btnFreeSkillPurchase.gameObject.SetActive(false);
    }

    public void SetTouchTextChange(EventTutoBalloonType _balloonType)
    {
    }

    #endregion //--> 1. 캐릭터씬 부분 >>>--------------------------------------------------------
    #region //<-- 2. 랜드마크 부분 <<<--------------------------------------------------------

    /// <summary>
    /// Same as the character title start, but it forwards touchGuideGroup so the title step can
    /// highlight several objects.
    /// </summary>
    public void StartTitleBalloonForLandMarkScene(LandMarkPart eEventType, int nStep, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, List<GameObject> touchGuideGroup = null)
    {
		BlockTouch ();
        this.StartCoroutine(StartBalloonWithDelayStartBalloon(eEventType, nStep, startDelay, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, touchGuideGroup));
    }

	/// <summary>
	/// Makes the background nearly transparent (alpha 0.1) and active, and hides the extra
	/// highlights, while a delayed title balloon is pending. Nothing in this class restores the
	/// alpha.
	/// </summary>
	public void BlockTouch()
	{
		this.m_objTouchBg.GetComponent<UISprite> ().alpha = 0.1f;
		m_objTouchBg.SetActive(true);

        for (int i = 0; i < m_listobjTargetEffect.Count; i++)
            this.m_listobjTargetEffect[i].gameObject.SetActive(false);
	}

    /// <summary>
    /// Landmark version of the delayed title start; it always shows a Title balloon.
    /// </summary>
    private IEnumerator StartBalloonWithDelayStartBalloon(LandMarkPart eEventType, int nStep, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, List<GameObject> touchGuideGroup = null)
    {
        yield return new WaitForSeconds(startDelay);

        // Title Ballon
        this.StartBalloon(eEventType, nStep, EventTutoBalloonType.Title, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, touchGuideGroup);
    }

    /// <summary>
    /// Landmark-flow balloon. It differs from the character version in three ways: it takes no
    /// sprite name, it moves the balloon text for LandMarkMore, and it prefers touchGuideGroup over
    /// target for highlights.
    /// </summary>
    public void StartBalloon(LandMarkPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, List<GameObject> touchGuideGroup = null, bool bLastTuto = false)
    {
        this.m_curTutoType = MenuTutoType.Landmark;

        for (int i = 0; i < m_listobjTargetEffect.Count; i++)
            this.m_listobjTargetEffect[i].gameObject.SetActive(false);

        for (int i = 0; i < m_listNextBtn.Count; i++)
            this.m_listNextBtn[i].SetActive(true);

        if (bLastTuto)
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_end_new2;
        }
        else
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_next_new2;
        }

        AllBalloonOff();
        m_eBalloonType = eBalloonType;
        m_eLandMarkType = eEventType;
        m_nCurStep = nStep;

        if (fTouchDelay > 0f)
        {
            DelayTouch newDelayTouch = new DelayTouch();
            newDelayTouch.m_fCreatePopupTime = Time.time;
            newDelayTouch.m_fDelayTouchTime = fTouchDelay;

            if (m_dicTouchDelayInfo == null)
                m_dicTouchDelayInfo = new Dictionary<EventTutoBalloonType, DelayTouch>();

            if (m_dicTouchDelayInfo.ContainsKey(m_eBalloonType) == false)
                m_dicTouchDelayInfo.Add(m_eBalloonType, newDelayTouch);
            else
                Debug.LogRed("Same DelayTimer.");
        }

        if (bTouchText)
        {
            m_objTouchBg.SetActive(true);

            if (eBalloonType == EventTutoBalloonType.Title)
                m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
            else
            {
                if (fTouchDelay == 0f)
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                else
                {
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);

                    MBGlobal.Instance().DelayFunc(fTouchDelay, () =>
                    {
                        m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                    });
                }
            }
        }
        else
        {
            m_objTouchBg.SetActive(false);
            m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
        }

        GameObject objGuide = m_dicBalloonobj[m_eBalloonType.ToString()];

        // Both branches set the same position, so for LandMarkMore the text always sits at local
        // (0, 35, 0). Other parts leave the label where it was.
        if (this.m_eLandMarkType == LandMarkPart.LandMarkMore)
        {
            if (m_nCurStep == 1)
            {
                m_dicBalloonText[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0, 35, 0);
            }
            else
            {
                m_dicBalloonText[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0, 35, 0);
            }
        }

        if (m_eBalloonType != EventTutoBalloonType.Title)
        {
            m_dicBalloonImg[m_eBalloonType.ToString()].flip = flip;
            if (m_eBalloonType == EventTutoBalloonType.Center && flip == UIBasicSprite.Flip.Vertically)
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0f, -30f, 0f);
            else
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = Vector3.zero;
        }

        if (bTouchText)
            SetTouchTextChange(m_eBalloonType);

        m_dicBalloonobj[m_eBalloonType.ToString()].SetActive(true);  // Ballon On

        if (target != null)
        {
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.position = target.transform.position;
            Vector3 pos = m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition;
            pos += AddPos;
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = pos;
        }
        else
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = AddPos;

        m_dicBalloonText[m_eBalloonType.ToString()].text = _text;


        // 일단 1개의 Target 만 듯록되어있지만 여러개의 Target를 주욱~ 돌리도록!!.

        if (touchGuideGroup != null && touchGuideGroup.Count > 0)
        {
            PlayTargetEffect(nStep, touchGuideGroup);
        }
        else if (target != null)
        {
            PlayTargetEffect(nStep, new List<GameObject> { target });
        }
        PlayAni(m_eBalloonType.ToString());

        bNoTouch = false;
    }



    /// <summary>
    /// Landmark auto-advance. It forwards neither touchGuideGroup nor bLastTuto, so auto steps
    /// highlight only the target and show the "next" text.
    /// </summary>
    public void SetAutoNextStep(LandMarkPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f)
    {
        Action tempAction = () =>
        {
            if (!bNoTouch)
            {
                bNoTouch = true;
                this.StartBalloon(eEventType, nStep, eBalloonType, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay);
            }
        };

        if (tempAction != null)
            m_stopCoruntine = this.StartCoroutine(DelayActionStart(tempAction));

    }

    /// <summary>
    /// Landmark touch-advance registration. It captures touchGuideGroup, so multi-target highlights
    /// work for touch-driven steps.
    /// </summary>
    public void SetTouchNextStep(LandMarkPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, List<GameObject> touchGuideGroup = null, bool bLastTuto = false)
    {
        mTouchAction.Add(nStep, () => { this.StartBalloon(eEventType, nStep, eBalloonType, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, touchGuideGroup, bLastTuto); });
    }

    /// <summary>
    /// Call before registering a new flow's steps; otherwise a repeated step number makes
    /// SetTouchNextStep throw.
    /// </summary>
    public void InitTouchAction()
    {
        this.mTouchAction.Clear();
    }
    #endregion //--> 2. 랜드마크 부분 <<<--------------------------------------------------------
    #region //<-- 3. 친구미션 부분 <<<--------------------------------------------------------

    /// <summary>
    /// Builds the balloon dictionaries before any StartBalloon can look them up, then hides
    /// everything so the popup opens with no balloon visible.
    /// </summary>
    private void Awake()
    {
        // 편의상 텍스트는 고정된 텍스트를 사용하며 초기화에서 처리합니다. 언어변경후 새로 초기화해야합니다.
        for (int i = 0; i < m_listTouchText.Count; i++)
            this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch;

        m_dicBalloonobj = new Dictionary<string, GameObject>();
        m_dicBalloonText = new Dictionary<string, UILabel>();
        m_dicBalloonImg = new Dictionary<string, UISprite>();
        m_dicBalloonAni = new Dictionary<string, Animator>();
        m_dicBalloonTouchIcon = new Dictionary<string, GameObject>();


        // Entries beyond index 3 are skipped. Each registered index must exist in every parallel
        // list except m_listBallonImg, which is not read for Title.
        for (int i = 0; i < m_listBallonobj.Count; i++)
        {
            switch (i)
            {
                case 0:
                    m_dicBalloonobj.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonobj[i]);
                    m_dicBalloonText.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonText[i]);
                    m_dicBalloonImg.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonImg[i]);
                    m_dicBalloonAni.Add(EventTutoBalloonType.RightDown.ToString(), m_listBalloonAni[i]);
                    m_dicBalloonTouchIcon.Add(EventTutoBalloonType.RightDown.ToString(), m_listTouchIcon[i]);
                    break;

                case 1:
                    m_dicBalloonobj.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonobj[i]);
                    m_dicBalloonText.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonText[i]);
                    m_dicBalloonImg.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonImg[i]);
                    m_dicBalloonAni.Add(EventTutoBalloonType.RightUp.ToString(), m_listBalloonAni[i]);
                    m_dicBalloonTouchIcon.Add(EventTutoBalloonType.RightUp.ToString(), m_listTouchIcon[i]);
                    break;

                case 2:
                    m_dicBalloonobj.Add(EventTutoBalloonType.Center.ToString(), m_listBallonobj[i]);
                    m_dicBalloonText.Add(EventTutoBalloonType.Center.ToString(), m_listBallonText[i]);
                    m_dicBalloonImg.Add(EventTutoBalloonType.Center.ToString(), m_listBallonImg[i]);
                    m_dicBalloonAni.Add(EventTutoBalloonType.Center.ToString(), m_listBalloonAni[i]);
                    m_dicBalloonTouchIcon.Add(EventTutoBalloonType.Center.ToString(), m_listTouchIcon[i]);
                    break;

                // Title is registered without an image, which is why every image lookup in this
                // class is guarded by a non-Title check.
                case 3:
                    m_dicBalloonobj.Add(EventTutoBalloonType.Title.ToString(), m_listBallonobj[i]);
                    m_dicBalloonText.Add(EventTutoBalloonType.Title.ToString(), m_listBallonText[i]);
                    m_dicBalloonAni.Add(EventTutoBalloonType.Title.ToString(), m_listBalloonAni[i]);
                    m_dicBalloonTouchIcon.Add(EventTutoBalloonType.Title.ToString(), m_listTouchIcon[i]);
                    break;
            }
        }

        // The popup opens with no balloon and no background visible until a StartBalloon runs.
        AllBalloonOff();

    }


    /// <summary>
    /// 3. 풍선 시작용 메소드
    /// </summary>
    public void StartBalloon(EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, List<GameObject> touchGuideGroup = null, bool bLastTuto = false)
    {
        // Friend-mission balloon. It sets no part or step, leaves the next buttons as they are,
        // and ignores touchGuideGroup. OnClickedBg has no FriendMIssion branch, so touches do not
        // advance this mode.
        this.m_curTutoType = MenuTutoType.FriendMIssion;

        for (int i = 0; i < m_listobjTargetEffect.Count; i++)
            this.m_listobjTargetEffect[i].gameObject.SetActive(false);

        if (bLastTuto)
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_end_new2;
        }
        else
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_next_new2;
        }

        AllBalloonOff();
        m_eBalloonType = eBalloonType;

        if (fTouchDelay > 0f)
        {
            DelayTouch newDelayTouch = new DelayTouch();
            newDelayTouch.m_fCreatePopupTime = Time.time;
            newDelayTouch.m_fDelayTouchTime = fTouchDelay;

            if (m_dicTouchDelayInfo == null)
                m_dicTouchDelayInfo = new Dictionary<EventTutoBalloonType, DelayTouch>();

            if (m_dicTouchDelayInfo.ContainsKey(m_eBalloonType) == false)
                m_dicTouchDelayInfo.Add(m_eBalloonType, newDelayTouch);
            else
                Debug.LogRed("Same DelayTimer.");
        }

        if (bTouchText)
        {
            m_objTouchBg.SetActive(true);

            if (eBalloonType == EventTutoBalloonType.Title)
                m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
            else
            {
                if (fTouchDelay == 0f)
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                else
                {
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);

                    MBGlobal.Instance().DelayFunc(fTouchDelay, () =>
                    {
                        m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                    });
                }
            }
        }
        else
        {
            m_objTouchBg.SetActive(false);
            m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
        }

        GameObject objGuide = m_dicBalloonobj[m_eBalloonType.ToString()];

        // This reads m_eLandMarkType and m_nCurStep as the landmark flow last left them, because
        // this overload sets neither.
        if (this.m_eLandMarkType == LandMarkPart.LandMarkMore)
        {
            if (m_nCurStep == 1)
            {
                m_dicBalloonText[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0, 35, 0);
            }
            else
            {
                m_dicBalloonText[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0, 35, 0);
            }
        }

        if (m_eBalloonType != EventTutoBalloonType.Title)
        {
            m_dicBalloonImg[m_eBalloonType.ToString()].flip = flip;
            if (m_eBalloonType == EventTutoBalloonType.Center && flip == UIBasicSprite.Flip.Vertically)
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0f, -30f, 0f);
            else
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = Vector3.zero;
        }

        m_dicBalloonobj[m_eBalloonType.ToString()].SetActive(true);  // Ballon On

        if (target != null)
        {
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.position = target.transform.position;
            Vector3 pos = m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition;
            pos += AddPos;
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = pos;
        }
        else
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = AddPos;

        m_dicBalloonText[m_eBalloonType.ToString()].text = _text;


        // target is used here without a null check, so this overload needs a non-null target.
        m_objTargetEffect.SetActive(true);
        m_objTargetEffect.transform.position = target.transform.position;

        PlayAni(m_eBalloonType.ToString());

        bNoTouch = false;
    }



    #endregion //--> 3. 친구미션 부분 >>>--------------------------------------------------------

    #region //<-- 4. 스킬 부분 <<<--------------------------------------------------------

    /// <summary>
    /// Skill version of the delayed title start; it passes a sprite name through to
    /// StartBalloon_Skill.
    /// </summary>
    public void StartTitleBalloon_Skill(SkillPart eEventType, int nStep, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "")
    {
		BlockTouch ();
        this.StartCoroutine(StartBalloonWithDelayStartBalloon_Skill(eEventType, nStep, startDelay, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, spriteName));
    }

    private IEnumerator StartBalloonWithDelayStartBalloon_Skill(SkillPart eEventType, int nStep, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "")
    {
        yield return new WaitForSeconds(startDelay);

        // Title Ballon
        this.StartBalloon_Skill(eEventType, nStep, EventTutoBalloonType.Title, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, spriteName);
    }

    /// <summary>
    /// Skill auto-advance. Step 4 runs at once instead of after 3.5 seconds, and in that case
    /// m_stopCoruntine is not updated.
    /// </summary>
    public void SetAutoNextStep_Skill(SkillPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, Vector3 vTouchPos = default(Vector3), bool bNextBtn = true)
    {
        Action tempAction = () =>
        {
            if (!bNoTouch)
            {
                bNoTouch = true;
                this.StartBalloon_Skill(eEventType, nStep, eBalloonType, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, string.Empty, vTouchPos, bNextBtn);
            }
        };

        if (nStep == 4)
        {
            if (tempAction != null)
                tempAction();
        }
        else if (tempAction != null)
            m_stopCoruntine = this.StartCoroutine(DelayActionStart(tempAction));
    }

    /// <summary>
    /// Registers a skill step for touch advance, capturing the touch icon position and the
    /// next-button visibility along with the balloon arguments.
    /// </summary>
    public void SetTouchNextStep_Skill(SkillPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "", Vector3 vTouchPos = default(Vector3), bool bNextBtn = true, bool bLastTuto = false)
    {
        mTouchAction.Add(nStep, () => { this.StartBalloon_Skill(eEventType, nStep, eBalloonType, target, AddPos, _text, bTouchText, fDestoryDelay, flip, fTouchDelay, spriteName, vTouchPos, bNextBtn, bLastTuto); });
    }

    /// <summary>
    /// Skill-flow balloon. It differs from the character version in two ways: it sets next-button
    /// visibility from bNextBtn, and it can move the touch icon to a preset or an explicit
    /// position.
    /// </summary>
    public void StartBalloon_Skill(SkillPart eEventType, int nStep, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, float fDestoryDelay = 0f, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, string spriteName = "", Vector3 vTouchPos = default(Vector3), bool bNextBtn = true, bool bLastTuto = false)
    {
        this.m_curTutoType = MenuTutoType.Skill;

        for (int i = 0; i < m_listobjTargetEffect.Count; i++)
            this.m_listobjTargetEffect[i].gameObject.SetActive(false);

        if(bLastTuto)
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_end_new2;
        }
        else
        {
            for (int i = 0; i < m_listTouchText.Count; i++)
                this.m_listTouchText[i].text = MBText.tutorial_talkpopup_touch_next_new2;
        }

        AllBalloonOff();

        // Set after AllBalloonOff, so bNextBtn decides whether the next buttons are visible for
        // this step.
        for (int i = 0; i < m_listNextBtn.Count; i++)
            this.m_listNextBtn[i].SetActive(bNextBtn);

        m_eBalloonType = eBalloonType;
        m_eSkillType = eEventType;
        m_nCurStep = nStep;

        if (fTouchDelay > 0f)
        {
            DelayTouch newDelayTouch = new DelayTouch();
            newDelayTouch.m_fCreatePopupTime = Time.time;
            newDelayTouch.m_fDelayTouchTime = fTouchDelay;

            if (m_dicTouchDelayInfo == null)
                m_dicTouchDelayInfo = new Dictionary<EventTutoBalloonType, DelayTouch>();

            if (m_dicTouchDelayInfo.ContainsKey(m_eBalloonType) == false)
                m_dicTouchDelayInfo.Add(m_eBalloonType, newDelayTouch);
            else
                Debug.LogRed("Same DelayTimer.");
        }

        if (bTouchText)
        {
            m_objTouchBg.SetActive(true);

            if (eBalloonType == EventTutoBalloonType.Title)
                m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
            else
            {
                // Vector3.one is only a fallback. Every non-Title type has a preset below, and
                // Title never reaches this branch.
                Vector3 Pos = Vector3.one;

                // A zero vTouchPos, the parameter default, means "use the preset" for this balloon
                // type, so a caller cannot ask for the exact position (0, 0, 0).
                if (vTouchPos == default(Vector3))
                {
                    Debug.Log1("1");
                    switch (m_eBalloonType.ToString())
                    {
                        case "RightDown":
                            Pos = new Vector3(168, 16f);
                            break;

                        case "RightUp":
                            Pos = new Vector3(167, -254f);
                            break;

                        case "Center":
                            Pos = new Vector3(405, -108);
                            break;
                    }
                }
                else
                {
                    // For an explicit position, the anchor is cleared on every child sprite so the
                    // anchors no longer move the icon away from the localPosition set below.
                    Pos = vTouchPos;
                    UISprite[] uis = m_dicBalloonTouchIcon[m_eBalloonType.ToString()].transform.GetComponentsInChildren<UISprite>();
                    Debug.Log1("sprites.Length : " + uis.Length);
                    for (int i = 0; i < uis.Length; i++)
                    {
                        Debug.Log1("sprites[i]]" + uis[i].gameObject.name);
                        uis[i].SetAnchor((Transform)null);
                    }
                }
                m_dicBalloonTouchIcon[m_eBalloonType.ToString()].transform.localPosition = Pos;
                if (fTouchDelay == 0f)
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                else
                {
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);

                    MBGlobal.Instance().DelayFunc(fTouchDelay, () =>
                    {
                        m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                    });
                }
            }
        }
        else
        {
            m_objTouchBg.SetActive(false);
            m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
        }

        GameObject objGuide = m_dicBalloonobj[m_eBalloonType.ToString()];

        if (m_eBalloonType != EventTutoBalloonType.Title)
        {
            m_dicBalloonImg[m_eBalloonType.ToString()].flip = flip;

            if (!string.IsNullOrEmpty(spriteName))
                m_dicBalloonImg[m_eBalloonType.ToString()].spriteName = spriteName;

            if (m_eBalloonType == EventTutoBalloonType.Center && flip == UIBasicSprite.Flip.Vertically)
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = new Vector3(0f, -30f, 0f);
            else
                m_dicBalloonImg[m_eBalloonType.ToString()].transform.localPosition = Vector3.zero;
        }

        m_dicBalloonobj[m_eBalloonType.ToString()].SetActive(true);  // Ballon On

        if (target != null)
        {
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.position = target.transform.position;
            Vector3 pos = m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition;
            pos += AddPos;
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = pos;
        }
        else
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = AddPos;

        m_dicBalloonText[m_eBalloonType.ToString()].text = _text;


        if(target != null)
        {
            PlayTargetEffect( nStep, new List<GameObject> { target } );
        }
        PlayAni(m_eBalloonType.ToString());

        if (bTouchText)
            SetTouchTextChange(m_eBalloonType);

        bNoTouch = false;
    }
    #endregion //--> 4. 스킬 부분 >>>--------------------------------------------------------

    /// <summary>
    /// Opens the shop popup, locks touches and runs the next step. That step's PlayTargetEffect
    /// then waits 0.2 seconds before it looks for the opened shop.
    /// </summary>
    public void OnClicked_SkillBase_Step02()
    {
        MBShopPopup.PushStonePopup(true, false, false);
        bNoTouch = true;
        ExcuteTouchAction(m_nCurStep + 1);
    }
    /// <summary>
    /// Shows or hides the current balloon, and hides it when called with no argument. The
    /// dictionary indexer still throws if the current type was never registered.
    /// </summary>
    public void SetBalloonVisible(bool bVisible = false)
    {
        if(this.m_dicBalloonobj != null)
            if (this.m_dicBalloonobj[m_eBalloonType.ToString()].gameObject != null)
                this.m_dicBalloonobj[m_eBalloonType.ToString()].gameObject.SetActive(bVisible);
    }
    /// <summary>
    /// Advances without setting the touch lock, unlike the click handlers.
    /// </summary>
    public void NextStep()
    {
        ExcuteTouchAction(m_nCurStep + 1);
    }
    /// <summary>
    /// If step 3 found the buy button, its click delegates run as if it were pressed and the flow
    /// moves one step, for example from 3 to 4. Otherwise the flow skips three steps, from 3 to 6.
    /// </summary>
    public void OnClicked_SkillBase_Step03()
    {
        if (this.onBuyClick != null)
        {
            EventDelegate.Execute(onBuyClick);

            bNoTouch = true;
            ExcuteTouchAction(m_nCurStep + 1);
        }
        else
        {
            bNoTouch = true;
            ExcuteTouchAction(m_nCurStep + 3);
        }
    }

    /// <summary>
    /// Touch-delay record: the Time.time when the balloon started and how many seconds touches stay
    /// blocked after that.
    /// </summary>
    private class DelayTouch
    {
        public float m_fCreatePopupTime;
        public float m_fDelayTouchTime;

        public DelayTouch()
        {

        }
    }
};
