/*
 * Drives the menu tutorial's speech balloons. Awake maps four inspector-assigned balloons
 * (RightDown, RightUp, Center, Title) into dictionaries keyed by the balloon type's name.
 * StartBalloon shows one of them at a target, with text, tail, touch icon and a dimmed background.
 * Steps advance in two ways: SetTouchNextStep registers an action per FM_MENU_TUTOBALLOON step,
 * which OnClickedBg runs when the background is tapped during the step before it, and
 * SetAutoNextStep shows the next balloon on a timer. m_eEventType and m_eBalloonType hold the step
 * and balloon being shown, and they steer both the tap transitions and the scene layer changes.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;





public class FMMenuTutorial : MonoBehaviour
{

	#region Tutorial
	/// <summary>
	/// Parallel lists filled in the inspector. Index 0 is the RightDown balloon, 1 RightUp, 2
	/// Center and 3 Title. Awake reads the other lists at the same index as this one, so they must
	/// line up with it.
	/// </summary>
	public List<GameObject> m_listBallonobj;
	public List<UILabel> m_listBallonText;
	public List<UISprite> m_listBallonImg;
	public List<UILabel> m_listTouchText;
	public List<GameObject> m_listTouchIcon;
	public List<Animator> m_listBalloonAni;
	public List<GameObject> m_balloonTail;
	public GameObject m_objTouchBg;

	/// <summary>
	/// Lookups built in Awake, keyed by EventTutoBalloonType.ToString(). Title has no entry in the
	/// image, tail or tail position maps.
	/// </summary>
	Dictionary<string, GameObject> m_dicBalloonobj;
	Dictionary<string, UILabel> m_dicBalloonText;
	Dictionary<string, UISprite> m_dicBalloonImg;
	Dictionary<string, Animator> m_dicBalloonAni;
    Dictionary<string, UILabel> m_dicBalloonTouchText;
	Dictionary<string, GameObject> m_dicBalloonTail;
	/// <summary>
	/// Default local tail position per balloon type, used when StartBalloon gets a zero tailPos.
	/// </summary>
	Dictionary<string, Vector3> m_dicBalloonTailPos;

    Dictionary<string, GameObject> m_dicBalloonTouchIcon;

	/// <summary>
	/// The balloon and step most recently passed to StartBalloon. OnClickedBg, IsSetSceneLayer and
	/// SceneLayerChange all branch on these.
	/// </summary>
	EventTutoBalloonType m_eBalloonType;
	FM_MENU_TUTOBALLOON m_eEventType;

	/// <summary>
	/// Coroutine of the extra 3.5 s wait started by SetAutoNextStep, exposed through the
	/// StopCoroutine property.
	/// </summary>
	Coroutine m_stopCoruntine;
	/// <summary>
	/// Actions registered by SetTouchNextStep, keyed by the step they start. OnClickedBg picks the
	/// key from the current step.
	/// </summary>
	Dictionary<FM_MENU_TUTOBALLOON, Action> mTouchAction = new Dictionary<FM_MENU_TUTOBALLOON, Action>();

	public FM_MENU_TUTOBALLOON EventType {get{return m_eEventType;}}
	public Coroutine StopCoroutine { get { return m_stopCoruntine; } }

	/// <summary>
	/// When true, OnClickedBg ignores taps and a pending SetAutoNextStep step is skipped.
	/// StartBalloon clears it at its end.
	/// </summary>
	bool bNoTouch = false;

	/// <summary>
	/// Tap lockout for one balloon: the Time.time it was shown, and how many seconds taps are
	/// refused after that.
	/// </summary>
	class DelayTouch
	{
		public float m_fCreatePopupTime;
		public float m_fDelayTouchTime;
	}

	/// <summary>
	/// Created on first use by StartBalloon, and holds at most one record per balloon type.
	/// </summary>
	Dictionary<EventTutoBalloonType, DelayTouch> m_dicTouchDelayInfo = null;



	/// <summary>
	/// Runs after Awake has built the balloon maps and hidden every balloon; here it only reopens
	/// taps and hides the clock.
	/// </summary>
	void Start()
	{
		bNoTouch = false;
        SetClockVisible(false);
	}

    public GameObject m_objClock;
    public UILabel m_labelClock;

    public void SetClockVisible(bool _bVisible)
    {
        if(m_objClock != null)
        {
            m_objClock.SetActive(_bVisible);
        }
    }

    public void SetClockText(string strText)
    {
        if(m_labelClock != null)
        {
            m_labelClock.text = strText;
        }
    }

	/// <summary>
	/// Title gets the big title sound and the title clip; every other type gets the small talk
	/// sound and the generic clip. Rebind resets the Animator, so the clip restarts even if the
	/// balloon was already animating.
	/// </summary>
	public void PlayAni(string strType)
	{
		string strAniName = "Event_Tutorial_Ballon_on_ani";
		if(strType == EventTutoBalloonType.Title.ToString())
		{
			MBSoundManager.Instance().PlayOneShot("tuto_big_title", 1f);
			strAniName = "Event_Guide_Title_ani";
		}
		else
		{
			MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1f);
		}
			

		m_dicBalloonAni[strType].Rebind();
		m_dicBalloonAni[strType].Play(strAniName);
	}

	/// <summary>
	/// Background tap handler. A tap on Scene010_1 goes straight to the main menu's game start
	/// tutorial and skips every check below. Otherwise the tap is refused while any recorded touch
	/// delay is still running. For example, a balloon shown at Time.time 10.0 with a 2.0 s delay
	/// ignores a tap at 11.5 (playTime 1.5) and accepts one at 12.1.
	/// </summary>
	public void OnClickedBg(bool bForcePass = false)
	{
		if(FM_MENU_TUTOBALLOON.Scene010_1 == m_eEventType)
		{
			Scene010MainMenu sceneUI = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
			if(sceneUI != null)
				sceneUI.OnclickedGamestartTutorial();
			return;
		}

		if(m_dicTouchDelayInfo != null && m_dicTouchDelayInfo.Count > 0)
		{
			var it = m_dicTouchDelayInfo.GetEnumerator();
			while(it.MoveNext())
			{
				float fNowTime = Time.time;
				float fPlayTime = fNowTime - it.Current.Value.m_fCreatePopupTime;

				Debug.Log1("playTime" + fPlayTime);
				Debug.Log1("it.Current.Value.m_fDelayTouchTime : " + it.Current.Value.m_fDelayTouchTime);

				if(fPlayTime < it.Current.Value.m_fDelayTouchTime)
				{
					// 터치 불가능
					return;
				}
			}

			// Only the current balloon type's record is removed. Any records left for other types
			// have just passed the check, and time only grows, so they no longer block.
			m_dicTouchDelayInfo.Remove(m_eBalloonType);
		}

		// Each branch runs the action registered for the step after the current one. An action
		// from SetTouchNextStep calls StartBalloon, which changes m_eEventType, so the separate if
		// blocks further down test the new step, not the one that was tapped.
		if(!bNoTouch)
		{
			if(FM_MENU_TUTOBALLOON.Scene040_0 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene040_1);
			}
			if(FM_MENU_TUTOBALLOON.Scene011_1 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene011_2);
			}
			else if(FM_MENU_TUTOBALLOON.Scene011_2 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene011_3);
			}
			else if(FM_MENU_TUTOBALLOON.Scene011_3 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene011_4);
			}
			else if(FM_MENU_TUTOBALLOON.Scene011_4 == m_eEventType)
			{
				// Scene011_4 advances only when the caller forces it; a plain tap leaves the
				// tutorial on this step.
				if(bForcePass)
                	ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene011_5);
			}
			else if(FM_MENU_TUTOBALLOON.Scene011_5 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene011_6);
			}
			else if(FM_MENU_TUTOBALLOON.Scene011_6 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene011_7);
			}
			else if(FM_MENU_TUTOBALLOON.Scene011_7 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene011_8);
			}

			// Scene012_1 branches on the wait room's purchase state. No purchase, or no wait room
			// found, goes to Scene012_2. After a purchase it goes to Scene012_3, but only if that
			// step was registered.
			if(FM_MENU_TUTOBALLOON.Scene012_1 == m_eEventType)
			{
				Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetSceneState(MB_SCENE._012_WAIT_ROOM) as Scene012WaitRoom;
				
				bool bShopBuy = false;
				if(null != waitRoom)
					bShopBuy = waitRoom.IsItemBuy();

				if(false == bShopBuy)
                    ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene012_2);
				else if(mTouchAction.ContainsKey(FM_MENU_TUTOBALLOON.Scene012_3))
                    ExcuteTouchAction(FM_MENU_TUTOBALLOON.Scene012_3);
			}
			else if(FM_MENU_TUTOBALLOON.InGameResultCard_0 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.InGameResultCard_1);
			}
			else if(FM_MENU_TUTOBALLOON.FreeCardResult_0 == m_eEventType)
			{
                ExcuteTouchAction(FM_MENU_TUTOBALLOON.FreeCardResult_1);
			}
			else if(FM_MENU_TUTOBALLOON.FreeCardResult_1 == m_eEventType)
			{
                // FreeCardResult_1 ends the tutorial here: further taps are blocked and the
                // tutorial object is destroyed.
                bNoTouch = true;
                DestroyObj();
			}
		}
        
	}

    /// <summary>
    /// Runs the action registered for the given step; a step with no registered action does
    /// nothing.
    /// </summary>
    void ExcuteTouchAction(FM_MENU_TUTOBALLOON step)
    {
        if(mTouchAction != null)
        {
			if (mTouchAction.ContainsKey(step))
	        {
		        mTouchAction[step]();
	        }
        }
    }

    
    /// <summary>
    /// Waits 3.5 seconds, then runs the action. SetAutoNextStep uses it when addDelayTime is set.
    /// </summary>
    IEnumerator DelayActionStart(Action _action)
    {
        yield return new WaitForSeconds(3.5f);

        _action();
    }

	// 연출에서 실시간으로 파괴해야할때 사용.
	public void DirectDestoryObj()
	{
		Destroy(gameObject);
	}

	void DestroyObj()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// StartBalloon calls this first, so only one balloon is visible at a time. The touch
	/// background stays active only when isBlockTouch is true.
	/// </summary>
	public void AllBalloonOff(bool isBlockTouch = false)
	{
		for(int i = 0; i < m_listBallonobj.Count; i++)
		{	
			m_listBallonobj[i].SetActive(false);
		}

        m_objTouchBg.SetActive(isBlockTouch);
	}

	/// <summary>
	/// Destroys this tutorial object 3 seconds after the coroutine is started.
	/// </summary>
	IEnumerator DestoryGuide()
	{
		yield return new WaitForSeconds(3.0f);

		Destroy(gameObject);
	}

	void OnDisable()
	{

	}

    public void SetTouchBgVisible(bool _visible)
    {
        m_objTouchBg.SetActive(_visible);
    }

    /// <summary>
    /// Turns on a faint (alpha 0.1) touch background at once, then shows the Title balloon after
    /// startDelay seconds. StartBalloon then sets the background alpha again from bShowBg.
    /// </summary>
    public void StartTitleBalloon(FM_MENU_TUTOBALLOON eEventType, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, bool bShowBg,
                              float fDestoryDelay = 0, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, Vector3 touchPos = new Vector3(), Vector3 tailPos = new Vector3())
    {
        m_objTouchBg.GetComponent<UISprite>().alpha = 0.1f;
        m_objTouchBg.SetActive(true);

        StartCoroutine(StartBalloonWithDelay(eEventType, startDelay, target, AddPos, _text, bTouchText, bShowBg, fDestoryDelay, flip, fTouchDelay, 
                                         touchPos, tailPos));
    }

    /// <summary>
    /// Coroutine behind StartTitleBalloon. The balloon type is fixed to Title and the tail flag to
    /// false.
    /// </summary>
    IEnumerator StartBalloonWithDelay(FM_MENU_TUTOBALLOON eEventType, float startDelay, GameObject target, Vector3 AddPos, string _text, bool bTouchText, bool bShowBg,
                                      float fDestoryDelay = 0, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, Vector3 touchPos = new Vector3(), Vector3 tailPos = new Vector3())
    {
        yield return new WaitForSeconds(startDelay);

        StartBalloon(eEventType, EventTutoBalloonType.Title, target, AddPos, _text, bTouchText, bShowBg, fDestoryDelay, flip, fTouchDelay, touchPos, tailPos, false);
    }

    /// <summary>
    /// Shows one balloon for a step. A zero tailPos or touchPos means keep the default or current
    /// position, so neither can be placed exactly at the origin. Title has no image or tail
    /// entries, so its tail is never touched and flip must stay Nothing for it.
    /// </summary>
    public void StartBalloon(FM_MENU_TUTOBALLOON eEventType, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, bool bShowBg, 
        float fDestoryDelay = 0, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, Vector3 touchPos = new Vector3(), Vector3 tailPos = new Vector3(), bool bTailRemove = false)
	{
		AllBalloonOff();

		m_eBalloonType = eBalloonType;
		m_eEventType = eEventType;

        m_objTouchBg.SetActive(true);

        // The background is active either way: dimmed to 0.7 alpha when bShowBg is set, otherwise
        // nearly clear at 0.1.
        float fTransparent = 0.1f;

        if (bShowBg)
        {
            fTransparent = 0.7f;
        }

        m_objTouchBg.GetComponent<UISprite>().alpha = fTransparent;

        Debug.Log1("fTouchDelay : " + fTouchDelay);

        // A positive fTouchDelay records when this balloon appeared, so that OnClickedBg can
        // refuse taps until the delay passes. If a record for this balloon type already exists,
        // the older record is kept and the new delay is dropped.
        if(fTouchDelay > 0f)
        {
            
            DelayTouch stDelayTouch = new DelayTouch();
            stDelayTouch.m_fCreatePopupTime = Time.time;
            stDelayTouch.m_fDelayTouchTime = fTouchDelay;
            
            if(m_dicTouchDelayInfo == null)
            {
                m_dicTouchDelayInfo = new Dictionary<EventTutoBalloonType, DelayTouch>();
            }
            
            if(!m_dicTouchDelayInfo.ContainsKey(m_eBalloonType))
            {
                m_dicTouchDelayInfo.Add(m_eBalloonType, stDelayTouch);
            }
            else
            {
                Debug.LogRed("Same DelayTimer.");
            }

        }

        // The touch icon is hidden for Title. For other types it is shown at once when there is no
        // delay; with a delay it is hidden now and shown after fTouchDelay seconds.
        if(bTouchText)
        {
			if(eBalloonType == EventTutoBalloonType.Title)
			{
				m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
			}
            else
            {
                if(fTouchDelay == 0f)
                {
                    m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                }
                else
                {
                    if(m_dicBalloonTouchIcon[m_eBalloonType.ToString()] != null)
                    {
                        m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
                    }
                        
                    // The callback reads m_eBalloonType when it fires, so it shows the icon of
                    // whatever balloon type is current at that moment.
                    MBGlobal.Instance ().DelayFunc (fTouchDelay, () => 
                    {
                        if(m_dicBalloonTouchIcon[m_eBalloonType.ToString()] != null)
                        {
                            m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(true);
                        }
                    });
                }
            }
        }
        else
        {
            m_dicBalloonTouchIcon[m_eBalloonType.ToString()].SetActive(false);
        }

		// Flip.Nothing leaves the sprite's existing flip in place, so a flip set by an earlier
		// step stays.
		if(flip != UIBasicSprite.Flip.Nothing)
		{
			m_dicBalloonImg[m_eBalloonType.ToString()].flip = flip;
		}
		

		m_dicBalloonobj[m_eBalloonType.ToString()].SetActive(true);
        // With a target, the balloon is moved onto the target's world position and AddPos is then
        // added as a local offset. Without a target, AddPos is the local position itself.
        if(target != null)
        {
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.position = target.transform.position;
            Vector3 v = m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition;
            v += AddPos;
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = v;
        }
        else
        {
            m_dicBalloonobj[m_eBalloonType.ToString()].transform.localPosition = AddPos;
        }

		if(m_eBalloonType != EventTutoBalloonType.Title)
		{
			// A zero tailPos selects the default from Awake, e.g. (-431, 16, 0) for RightDown.
			if(tailPos == new Vector3())
			{
				m_dicBalloonTail[m_eBalloonType.ToString()].transform.localPosition = m_dicBalloonTailPos[m_eBalloonType.ToString()];
			}
			else
			{
				m_dicBalloonTail[m_eBalloonType.ToString()].transform.localPosition = tailPos;
			}
			

			if(bTailRemove)
			{
				m_dicBalloonTail[m_eBalloonType.ToString()].gameObject.SetActive(false);
			}
			else
			{
				m_dicBalloonTail[m_eBalloonType.ToString()].gameObject.SetActive(true);
			}
		}
		
		
		m_dicBalloonText[m_eBalloonType.ToString()].text = _text;

		PlayAni(m_eBalloonType.ToString());

		// Reopens taps for the new step, including when SetAutoNextStep set the flag just before
		// calling here.
		bNoTouch = false;

		
		// 상점튜토 텍스트를 가리게 해서 배경을 하나더 만든것이라 텍스트가 보이도록 뎁스 조정.
		if(FM_MENU_TUTOBALLOON.shop_1 == eEventType)
		{
			m_objTouchBg.transform.GetComponent<UISprite>().depth  = -1;
		}


		// 별자리.
		if(FM_MENU_TUTOBALLOON.Scene010_1 == eEventType)
		{
			// Scene010_1 also switches on the main menu's tutorial effect object, if the main menu
			// scene is found.
			var sceneUI = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
			if(sceneUI != null)
			{
				sceneUI.m_objTutorialEffect.SetActive(true);
			}
		}


		if(0 < fDestoryDelay && eBalloonType != EventTutoBalloonType.Title)
		{
			fDestoryDelay = 1.5f;
		}

        // Both checks read m_eEventType, which was set at the top of this method.
        if(IsSetSceneLayer())
        {
            SceneLayerChange();
        }

        // Touch 버튼이 움직인다면...
		if(touchPos != new Vector3())
        {
			// A zero touchPos keeps the icon where it was, including a position set by an earlier
			// step.
			m_dicBalloonTouchIcon[m_eBalloonType.ToString()].transform.localPosition = touchPos;
        }
	}

	/// <summary>
	/// Schedules the next balloon to appear on its own after fDestoryDelay seconds, plus 3.5 s more
	/// when addDelayTime is set. For example, 2 s with addDelayTime shows it about 5.5 s after this
	/// call. bNoTouch is checked when the first delay ends, not after the extra wait, and if it is
	/// set the step is skipped. act runs right after the balloon is shown.
	/// </summary>
	public void SetAutoNextStep(FM_MENU_TUTOBALLOON eEventType, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, bool bShowBg,
	                            float fDestoryDelay = 0, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, bool addDelayTime = false, Action act = null,
								Vector3 touchPos = new Vector3(), Vector3 tailPos = new Vector3())
	{
		Action next = () =>
		{
			if(!bNoTouch)
			{
                if(addDelayTime)
                {
                    Action addDelayAct = () =>
                        {
                            Debug.Log1("StartBalloon");
                            bNoTouch = true;
                            StartBalloon(eEventType, eBalloonType, target, AddPos, _text, bTouchText, bShowBg, fDestoryDelay, flip, fTouchDelay, touchPos, tailPos);
                            if (act != null)
                            {
                                act();
                            }
                        };

                    // Stored so the pending wait can be reached through the StopCoroutine
                    // property.
                    m_stopCoruntine = StartCoroutine (DelayActionStart (addDelayAct));
                }
                else
                {
                    // Set before StartBalloon, which clears it again at its end, so the flag is
                    // false once the balloon is up.
                    bNoTouch = true;

                    StartBalloon(eEventType, eBalloonType, target, AddPos, _text, bTouchText, bShowBg, fDestoryDelay, flip, fTouchDelay, touchPos, tailPos);

                    if (act != null)
                    {
                        act();
                    }
                }

			}
		};

		MBGlobal.Instance ().DelayFunc (fDestoryDelay, next);
	}	

	/// <summary>
	/// Registers a balloon to be shown when OnClickedBg advances to eEventType; nothing is shown
	/// now. Dictionary.Add throws on a duplicate key, so each step can be registered only once per
	/// instance.
	/// </summary>
	public void SetTouchNextStep(FM_MENU_TUTOBALLOON eEventType, EventTutoBalloonType eBalloonType, GameObject target, Vector3 AddPos, string _text, bool bTouchText, bool bShowBg,
	                             float fDestoryDelay = 0, UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing, float fTouchDelay = 0f, Action act = null,
								 Vector3 touchPos = new Vector3(), Vector3 tailPos = new Vector3(), bool bTailRemove = false)
	{
		Action next = () => 
		{
			StartBalloon(eEventType, eBalloonType, target, AddPos, _text, bTouchText, bShowBg, fDestoryDelay, flip, fTouchDelay, touchPos, tailPos, bTailRemove); 

            if (act != null)
            {
                act();
            }
		};

        mTouchAction.Add(eEventType, next);
	}

    /// <summary>
    /// Returns true for exactly the steps that SceneLayerChange has a branch for, so the two lists
    /// must be kept in step.
    /// </summary>
    public bool IsSetSceneLayer()
    {
        bool rtn = false;

        if (FM_MENU_TUTOBALLOON.Scene010_1 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_1 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_2 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_3 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_4 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_5 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_6 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_7 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene011_8 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene012_2 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene012_3 == m_eEventType ||
            FM_MENU_TUTOBALLOON.InGameResultCard_1 == m_eEventType ||
            FM_MENU_TUTOBALLOON.shop_0 == m_eEventType ||
            FM_MENU_TUTOBALLOON.shop_1 == m_eEventType ||
            FM_MENU_TUTOBALLOON.Scene040_1 == m_eEventType)
        {
            rtn = true;
        }
        
        return rtn;
    }

    /// <summary>
    /// Finds the scene that owns the current step and switches it into tutorial layering. Each
    /// lookup is skipped when that scene is not found.
    /// </summary>
    public void SceneLayerChange()
    {
        if(FM_MENU_TUTOBALLOON.Scene040_1 == m_eEventType)
        {
            Scene040WaitRoom waitRoom = MBSceneManager.Instance().GetSceneState(MB_SCENE._040_WAIT_ROOM) as Scene040WaitRoom;
            
            if(null != waitRoom)
                waitRoom.ChangeLayerTuto(true);
        }
        // 게임 시작 튜토리얼
        else if(FM_MENU_TUTOBALLOON.Scene010_1 == m_eEventType)
        {
            Scene010MainMenu mainMenu = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
            
            if(null != mainMenu)
                mainMenu.ChangeLayerTuto(true);
        }
        
        else if (FM_MENU_TUTOBALLOON.Scene011_1 == m_eEventType ||
                 FM_MENU_TUTOBALLOON.Scene011_2 == m_eEventType ||
                 FM_MENU_TUTOBALLOON.Scene011_3 == m_eEventType ||
                 FM_MENU_TUTOBALLOON.Scene011_4 == m_eEventType ||
                 FM_MENU_TUTOBALLOON.Scene011_5 == m_eEventType ||
                 FM_MENU_TUTOBALLOON.Scene011_6 == m_eEventType ||
                 FM_MENU_TUTOBALLOON.Scene011_7 == m_eEventType ||
                 FM_MENU_TUTOBALLOON.Scene011_8 == m_eEventType)
        {
            // 채널 선택 튜토리얼
            Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetSceneState(MB_SCENE._012_WAIT_ROOM) as Scene012WaitRoom;
            
            if(null != waitRoom)
            {
                Debug.Log1("m_eEventType : " + m_eEventType);
                // The channel object also receives the current step and the balloon object being
                // shown.
                waitRoom.m_objChannel.ChangeLayerTuto (true, m_eEventType, m_dicBalloonobj[m_eBalloonType.ToString()]);
            }
        }

        else if (FM_MENU_TUTOBALLOON.Scene012_2 == m_eEventType)
        {
            // 클립 선택 튜토리얼
            Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetSceneState(MB_SCENE._012_WAIT_ROOM) as Scene012WaitRoom;
            
            if(null != waitRoom)
                waitRoom.ChangeLayerTuto (true);
        }

        else if (FM_MENU_TUTOBALLOON.Scene012_3 == m_eEventType)
        {
            // 게임 시작 튜토리얼
            Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetSceneState(MB_SCENE._012_WAIT_ROOM) as Scene012WaitRoom;
            
            if(null != waitRoom)
            {
                // Turns the general wait room tutorial layer off before the start tutorial layer
                // is switched on.
                waitRoom.ChangeLayerTuto (false);
                waitRoom.ChangeLayerStartTuto (true);
            }
        }

        else if (FM_MENU_TUTOBALLOON.InGameResultCard_1 == m_eEventType)
        {
            // 카드 터치 튜토리얼
            MBSceneUIState curScene = MBSceneManager.Instance().GetCurrentSceneState();

            if (curScene is Scene013Game)
            {
            }
        }
	        // 상점 튜토리얼
	        else if (FM_MENU_TUTOBALLOON.shop_0 == m_eEventType)
	        {
	            Scene010MainMenu sceneUI = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
	            
	            if(null != sceneUI)
	                sceneUI.ChangeLayerShopTuto (true);
	        }
	        else if (FM_MENU_TUTOBALLOON.shop_1 == m_eEventType)
	        {
	            // For shop_1, this tutorial object is moved under the shop popup's object, but
	            // only when the popup exists.
	            if(Scene400Store1.m_shopPop != null)
	            {
					MBUtil.ChangeParent(gameObject, Scene400Store1.m_shopPop.m_objShopRubyNew, true);
	            }
	        }
    }

	/// <summary>
	/// Runs before Start and before any balloon can be shown. It sets every touch label's text,
	/// builds the balloon maps by list index (0 RightDown, 1 RightUp, 2 Center, 3 Title), ignores
	/// indexes past 3, and finally hides every balloon and the touch background.
	/// </summary>
	void Awake()
	{
		for(int i = 0; i < m_listTouchText.Count; ++i)
		{
			m_listTouchText[i].text = MBText.tutorial_talkpopup_touch;                        
		}

		m_dicBalloonobj = new Dictionary<string, GameObject>();
		m_dicBalloonText = new Dictionary<string, UILabel>();
		m_dicBalloonImg = new Dictionary<string, UISprite>();
		m_dicBalloonAni = new Dictionary<string, Animator>();
        m_dicBalloonTouchIcon = new Dictionary<string, GameObject>();
		m_dicBalloonTail = new Dictionary<string, GameObject>();
		m_dicBalloonTailPos = new Dictionary<string, Vector3>();

		for(int i = 0; i < m_listBallonobj.Count; i++)
		{
			switch(i)
			{
			case 0:
				m_dicBalloonobj.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonobj[i]);
				m_dicBalloonText.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonText[i]);
				m_dicBalloonImg.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonImg[i]);
				m_dicBalloonAni.Add(EventTutoBalloonType.RightDown.ToString(), m_listBalloonAni[i]);
				m_dicBalloonTouchIcon.Add(EventTutoBalloonType.RightDown.ToString(), m_listTouchIcon[i]);
				m_dicBalloonTail.Add(EventTutoBalloonType.RightDown.ToString(), m_balloonTail[i]);
				// StartBalloon falls back to this fixed tail position when it gets a zero tailPos.
				m_dicBalloonTailPos.Add(EventTutoBalloonType.RightDown.ToString(), new Vector3(-431f, 16f, 0f));


				break;
			case 1:
				m_dicBalloonobj.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonobj[i]);
				m_dicBalloonText.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonText[i]);
				m_dicBalloonImg.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonImg[i]);
				m_dicBalloonAni.Add(EventTutoBalloonType.RightUp.ToString(), m_listBalloonAni[i]);
				m_dicBalloonTouchIcon.Add(EventTutoBalloonType.RightUp.ToString(), m_listTouchIcon[i]);
				m_dicBalloonTail.Add(EventTutoBalloonType.RightUp.ToString(), m_balloonTail[i]);
				m_dicBalloonTailPos.Add(EventTutoBalloonType.RightUp.ToString(), new Vector3(-180f, -10f, 0f));

                
				break;
			case 2:
				m_dicBalloonobj.Add(EventTutoBalloonType.Center.ToString(), m_listBallonobj[i]);
				m_dicBalloonText.Add(EventTutoBalloonType.Center.ToString(), m_listBallonText[i]);
				m_dicBalloonImg.Add(EventTutoBalloonType.Center.ToString(), m_listBallonImg[i]);
				m_dicBalloonAni.Add(EventTutoBalloonType.Center.ToString(), m_listBalloonAni[i]);
				m_dicBalloonTouchIcon.Add(EventTutoBalloonType.Center.ToString(), m_listTouchIcon[i]);
				m_dicBalloonTail.Add(EventTutoBalloonType.Center.ToString(), m_balloonTail[i]);
				m_dicBalloonTailPos.Add(EventTutoBalloonType.Center.ToString(), new Vector3(0f, -10f, 0f));

				break;

			case 3:
				// Title gets no image, tail or tail position entries.
				m_dicBalloonobj.Add(EventTutoBalloonType.Title.ToString(), m_listBallonobj[i]);
				m_dicBalloonText.Add(EventTutoBalloonType.Title.ToString(), m_listBallonText[i]);
				m_dicBalloonAni.Add(EventTutoBalloonType.Title.ToString(), m_listBalloonAni[i]);
				m_dicBalloonTouchIcon.Add(EventTutoBalloonType.Title.ToString(), m_listTouchIcon[i]);

				break;
			}
		}

		AllBalloonOff();
	}
	#endregion // Tutorial

}
