/*
 * A base class for stacked UI pop-ups that runs their open and close animations and their close
 * callbacks. Start either opens the pop-up at once or parks it off-screen and opens it ten
 * LateUpdate frames later. PopupStart fades or scales it in, then starts OpenFinish, which marks
 * it open and fires onOpenFinish. CloseStart sets a lock so it runs once, fades or scales the
 * pop-up out, and ties RemovePopup to the end of a tween. RemovePopup pops the state from
 * MBUIStateManager and fires onClose and onCloseSelf, and the static coroutines rely on
 * onCloseSelf to wait for each pop-up on the stack to close, from the top down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class MBPopupLayer : MBUIState
{
	public enum BackgroundAlphaType {
		Default,
		MessageBox,
		Custom
	}
	/// <summary>
	/// Static, so each handler hears every pop-up: the first fires in CloseStart once the close
	/// goes ahead, the second at the start of DisableStart and HideStart.
	/// </summary>
	public static event Action<MBPopupLayer> onCloseStartEvent;
	public static event Action<MBPopupLayer> onHideStartEvent;

	[Header("[MBPopupLayer]")]
	public BackgroundAlphaType backgroundAlphaType					= BackgroundAlphaType.Custom;
	public bool								m_bStretch				= false;
	public float							m_fPopDelay				= 0;
	public float							m_fPopDuration			= MBConst.POPUP_APPEAR_TIME;
	public float							m_fShowTime				= 0;	//0 이상이면, 정해진 시간 후 CloseStart를 실행[어디까지나 나타나는 시간이 포함됨]
	protected bool							m_bCloseStart			= false;	//CloseStart input Locking
	/// <summary>
	/// Checked only by OnClickedBackKey, so a direct CloseStart call still closes the pop-up.
	/// </summary>
	protected bool							m_bDonClosePopup;

	public GameObject						m_objRoot;					//position, scale을 위하여
	public GameObject						m_objBG;
	public GameObject						m_objBGCloseButton;
	

	[HideInInspector]
	public bool								visibleMoneyBar			= false;
	[HideInInspector]
	public bool								popupStartAfterLoading	= false;		//로딩 후에 팝업 시작될 때 활성화 시킨다.
	[HideInInspector]
	public bool								enablePopupStart		= true;
	[HideInInspector]
	public bool								skipStartDuration		= false;
	[HideInInspector]
	public bool								enableCloseButton		= true;
	[HideInInspector]
	public bool								enableRootTweenPosition	= false;
	[HideInInspector]
	public bool								enableRootTweenScale	= true;
	[HideInInspector]
	public float							backgroundAlpha			= 0.55f;
	public Camera							cameraEffect			= null;

	private	static float					backupMoneyBarCameraDepth;
	private TweenScale						_tweenScale;
	private TweenAlpha						_tweenAlpha;
	/// <summary>
	/// Set in OnOpenFinished and cleared at the start of CloseStart, so it is true only between the
	/// end of the open and the start of a close.
	/// </summary>
	private bool							isOpenFinished			= false;

	[HideInInspector]
	public Action							onOpenFinish;				//화면에 표시가 끝난 이후 타이밍에 실행하고 싶은 코드가 있다면 이 콜백에 넣는다.
	[HideInInspector]
	public Action							onClose;				
	[HideInInspector]
	public Action							onCloseStart;
	[HideInInspector]
	public Action							onClosePreStart;			//CloseStart 가장 처음에 호출

	public Action							m_onClickBackground;

	/// <summary>
	/// Filled in Start with "UIEffectRoot"-tagged objects whose root transform is this pop-up, and
	/// switched on and off as a group by SetActiveEffectObjects.
	/// </summary>
	private List<GameObject> 				listEffectObject		= new List<GameObject>();

	/// <summary>
	/// A frame countdown: PopupStartAfterLoading sets it to 10, LateUpdate takes one off each frame
	/// and calls PopupStart when it reaches 0, and at 0 it does nothing.
	/// </summary>
	int										testPopupStartAfterDelay1 = 0;
	private int 							nDeepLinkCnt			= 0;
	public int DeepLinkCnt
	{
		set{ nDeepLinkCnt = value; }
		get{ return nDeepLinkCnt; }
	}

	/// <summary>
	/// Called last by RemovePopup, and assigned by ClosePopup to learn when the removal is done.
	/// </summary>
	private Action onCloseSelf;
	/// <summary>
	/// Called at the end of CloseStart, once the close tweens have started, not when the pop-up is
	/// removed.
	/// </summary>
	protected Action closeCallback;
	public Action CloseCallback
	{
		set { closeCallback = value; }
	}
	public bool IsOpenFinish
	{
		get	{ return isOpenFinished; }
	}
	
	#region BasicFunction
	
	public bool IsCloseStart()
	{
		return m_bCloseStart;
	}

	/// <summary>
	/// The effect roots must be collected before PopupStart, because OpenFinish and CloseStart
	/// switch that list on and off.
	/// </summary>
	protected override void Start()
	{
		// 팝업 ER
		GameObject[] list = GameObject.FindGameObjectsWithTag("UIEffectRoot");
		foreach( GameObject goRoot in list )
		{
			// Only matches when this pop-up's own transform is the hierarchy root, so effect roots
			// of a nested pop-up are not collected.
			if( goRoot.transform.root == this.gameObject.transform )
				listEffectObject.Add(goRoot);
		}
		
		isOpenFinished	= false;
		_tweenAlpha		= GetComponent<TweenAlpha>();
		if(_tweenAlpha == null){
			_tweenAlpha = 	gameObject.AddComponent<TweenAlpha>();
		}
		if(_tweenAlpha != null){
			// Starts the panel fade at 0 with the tween disabled, so PopupStart decides when and
			// how it becomes visible.
			_tweenAlpha.value = 0;
			_tweenAlpha.enabled = false;
		}
		
		// With popupStartAfterLoading set, PopupStart and the m_fShowTime auto-close both wait for
		// the LateUpdate countdown.
		if(popupStartAfterLoading)
			PopupStartAfterLoading();
		else
		{
			PopupStart();
			if(m_fShowTime > 0f)
			    CloseStartWithDelay(m_fShowTime);
		}
	}

	/// <summary>
	/// Like the setup in Start, but leaves the tween value at 1, so the pop-up shows at full alpha
	/// until a tween runs.
	/// </summary>
	public void InitAlphaTween()
	{
		_tweenAlpha		= GetComponent<TweenAlpha>();
		if(_tweenAlpha == null){
			_tweenAlpha = 	gameObject.AddComponent<TweenAlpha>();
		}
		if(_tweenAlpha != null){
			_tweenAlpha.value = 1;
			_tweenAlpha.enabled = false;
		}
	}
	
	/// <summary>
	/// Empty, so the base Update never runs for pop-ups.
	/// </summary>
	protected override void Update()
	{
		// 여기서 처리하지 않음
	}

	void LateUpdate()
	{
		if(testPopupStartAfterDelay1 > 0)
		{
			testPopupStartAfterDelay1--;
			if(testPopupStartAfterDelay1 == 0)
			{
				PopupStart();
				if(m_fShowTime > 0f)
					CloseStartWithDelay(m_fShowTime);			
			}
		}

		
	}

	
	#endregion
	#region EventHandler
	/// <summary>
	/// When another pop-up state is pushed, this pop-up's effect objects are switched off; other
	/// kinds of state leave them as they are.
	/// </summary>
	public override void OnPrePushState(MBUIState uiState)
	{
		MBPopupLayer popupLayer = uiState as MBPopupLayer;
		
		// Effect Root 비/활성화 여부 결정
		if(popupLayer != null)
		{
			SetActiveEffectObjects(false);
		}
	}

	/// <summary>
	/// Switches the effect objects back on when the state passed in is a pop-up.
	/// </summary>
	public override void OnPostPopState(MBUIState uiState)
	{
		MBPopupLayer popupLayer = uiState as MBPopupLayer;
		
		// Effect Root 비/활성화 여부 결정
		if(popupLayer != null)
		{
			SetActiveEffectObjects(true);
		}
	}

	/// <summary>
	/// Either object may be unset; each one that is set gets the same value.
	/// </summary>
	public void SetActiveBackground(bool value)
	{
		if (m_objBG != null) 
		{
			m_objBG.SetActive(value);
		}

		if (m_objBGCloseButton != null)
		{
			m_objBGCloseButton.SetActive(value);
		}
	}
	#endregion
	#region EventFunction
	
	/// <summary>
	/// Back key closes the pop-up unless m_bDonClosePopup is set; the CloseStart lock still
	/// prevents a second close.
	/// </summary>
	public override void OnClickedBackKey()
	{
		if (!m_bDonClosePopup)
		{
			CloseStart();
		}	
	}
	#endregion

	public void PopupStartAfterLoading()
	{
		if (m_objRoot) 
		{
			// Parks the root far off-screen at x = 20000 until PopupStart moves it back to 0,
			// which it does only when popupStartAfterLoading is true.
			m_objRoot.transform.localPosition = new Vector3(20000, 0, 0);
		}

		UIPanel		temp = gameObject.GetComponent<UIPanel>();

		if(temp != null)
		{
			_tweenAlpha		= GetComponent<TweenAlpha>();
			if(_tweenAlpha != null)
				_tweenAlpha.value = 0;
		}

		// With the counter at 10, PopupStart runs on the tenth LateUpdate after this call.
		testPopupStartAfterDelay1 = 10;
	}

	public virtual void PopupStart()
	{
		// Cleared before the enablePopupStart check, so a pop-up that is opened again can be
		// closed again even when the open itself is skipped.
		m_bCloseStart = false;
		if(!enablePopupStart)
			return;

		if(visibleMoneyBar)
		{
			int count = GetVisibleMoneyBarCount();
			if(count == 1)	// 이 팝업이 가장 위인 팝업임
			{
			}
		}

		if (gameObject.GetComponent<MBUIStateEffectAppear>())
		{
			gameObject.GetComponent<MBUIStateEffectAppear>().StartUIState();

		}

		if(m_objRoot != null && popupStartAfterLoading)
			m_objRoot.transform.localPosition = new Vector3(0, 0, 0);
			
		
		// OpenFinish waits m_fPopDuration, or 0 when skipStartDuration is set, so onOpenFinish
		// fires after the appear animation.
		if(skipStartDuration)
			MBGlobal.Instance().DelayFunc(OpenFinish(0));
		else
			MBGlobal.Instance().DelayFunc(OpenFinish(m_fPopDuration));

		// This path shows the panel at full alpha at once and returns, so the background fade and
		// the m_fPopDuration reset below do not run.
		if(skipStartDuration || m_fPopDuration <= 0)
		{
			UIPanel		temp = gameObject.GetComponent<UIPanel>();

			if(temp != null)
				temp.alpha = 1;

			return;
		}

		// With a root, the panel is made fully visible at once and only the root scales in;
		// without one, the panel alpha fades from 0 to 1.
		if (m_objRoot != null) 
		{
			if(_tweenAlpha != null)
				_tweenAlpha.value = 1;

			if(enableRootTweenScale)
			{
				// With m_bStretch the target scale takes its x from MBGlobal's v_MainRootScale,
				// for example (1.2, 1, 1) when that x is 1.2; one pop-up name gets 0.9 on both
				// axes, and all others get 1.
				if(m_bStretch)
					MBNGUIUtil.CommonPopupAni(m_objRoot, m_fPopDelay, m_fPopDuration, new Vector3(MBGlobal.Instance().v_MainRootScale.x, 1, 1), false, false);
				else
				{
					if(gameObject.name == "Popup_CharInfo_Update")
						MBNGUIUtil.CommonPopupAni(m_objRoot, m_fPopDelay, m_fPopDuration, new Vector3(0.9f, 0.9f, 1), false, false);
					else
						MBNGUIUtil.CommonPopupAni(m_objRoot, m_fPopDelay, m_fPopDuration, new Vector3(1, 1, 1), false, false);
				}
			}
		}
		else 
		{
			UIPanel		temp = gameObject.GetComponent<UIPanel>();
			
			if(temp != null)
			{
				_tweenAlpha		= GetComponent<TweenAlpha>();
				if(_tweenAlpha == null)
					_tweenAlpha		= TweenAlpha.Begin(gameObject, m_fPopDuration, 1.0f);
				
				_tweenAlpha.enabled = true;
				_tweenAlpha.duration	= m_fPopDuration;
				_tweenAlpha.from		= 0.0f;
				_tweenAlpha.to			= 1.0f;
				_tweenAlpha.delay		= 0;
				_tweenAlpha.tweenFactor	= 0;
				_tweenAlpha.method		= UITweener.Method.EaseIn;
				_tweenAlpha.ignoreTimeScale = false;
				_tweenAlpha.PlayForward();
			}
		}

		// The background fades to 0.666 alpha over the same duration as the pop-up.
		if (m_objBG != null) 
		{
			const float OPEN_ALPHA = 0.666f;
			TweenAlpha tweenAlpha = TweenAlpha.Begin(m_objBG, m_fPopDuration, OPEN_ALPHA);
			tweenAlpha.method = UITweener.Method.EaseIn;
		}

		// A custom m_fPopDuration is used for one open only; later closes and hides use the
		// default unless it is set again.
		m_fPopDuration = MBConst.POPUP_APPEAR_TIME;
	}

	/// <summary>
	/// When a close has started during the wait, it returns without setting the open flag or
	/// switching the effect objects back on.
	/// </summary>
	IEnumerator OpenFinish(float duration)
	{
		yield return new WaitForSeconds(duration);
		if(m_bCloseStart)
		{
			yield break;
		}
		SetActiveEffectObjects(true);
		OnOpenFinished();
	}

	/// <summary>
	/// Subclasses that override this should call the base, since it sets isOpenFinished and fires
	/// onOpenFinish.
	/// </summary>
	protected virtual void OnOpenFinished()
	{
		isOpenFinished = true;

		if (null != onOpenFinish) onOpenFinish();
	}

	void SetActiveEffectObjects(bool value)
	{
		foreach (GameObject go in listEffectObject)
		{
			go.SetActive(value);
		}
	}
	
	/// <summary>
	/// This pop-up runs the coroutine that closes every pop-up above it and then closes it.
	/// </summary>
	public void CloseStartIncludeChildren()
	{
		StartCoroutine(CloseRecursivePopup(this, this));
	}
	
	/// <summary>
	/// The effect hiding and onClosePreStart run before the enableCloseButton check, so a
	/// pop-up with the close button off still looks closing but is never removed; its lock is
	/// released, so a close after the button is enabled again goes through.
	/// </summary>
	public virtual void CloseStart()
	{
		if (m_bCloseStart)
			return;

		isOpenFinished  = false;
		m_bCloseStart = true;
		SetActiveEffectObjects(false);
 
		if(onClosePreStart != null)
			onClosePreStart();

        if (!enableCloseButton)
        {
            m_bCloseStart = false;
            return;
        }

        if(cameraEffect != null)
            cameraEffect.gameObject.SetActive(false);
		
		if (gameObject == null)
			return;

		if(gameObject.GetComponent<MBUIStateEffectAppear>() != null)
		{
			gameObject.GetComponent<MBUIStateEffectAppear>().CloseUIState();
		}

		if (onCloseStart != null) onCloseStart();
		if (MBPopupLayer.onCloseStartEvent != null ) MBPopupLayer.onCloseStartEvent( this );

		// With a duration of 0 or less there is nothing to animate, so the pop-up is removed at
		// once and closeCallback is not called.
		if(m_fPopDuration <= 0f)
		{
			RemovePopup();
			return;
		}

		// With a UIPanel, the fade's finish removes the pop-up; without one, only the root
		// scale-down tween does, so that path needs enableRootTweenScale and m_objRoot.
		UIPanel		temp = gameObject.GetComponent<UIPanel>();
		if(temp != null)
		{
			_tweenAlpha		= GetComponent<TweenAlpha>();
			if(_tweenAlpha == null)
				_tweenAlpha		= TweenAlpha.Begin(gameObject, m_fPopDuration * 0.75f, 0.0f);

			if(_tweenAlpha != null)
			{
				_tweenAlpha.enabled = true;
				_tweenAlpha.duration	= m_fPopDuration;
				// Fades from the panel's current alpha, so a half-faded pop-up does not jump to
				// full alpha first.
				_tweenAlpha	.from		= temp.alpha;
				_tweenAlpha.to			= 0.0f;
				_tweenAlpha.delay		= 0;
				_tweenAlpha.method		= UITweener.Method.EaseIn;
				_tweenAlpha.ignoreTimeScale = false;
				_tweenAlpha.SetOnFinished(RemovePopup);
				_tweenAlpha.tweenFactor	= 0;
				_tweenAlpha.PlayForward();
			}

			// scale 처리
			if (enableRootTweenScale)
			{
				if (m_objRoot != null)
				{
					// The root swells to 1.1 over half the fade, for example 0.15 s for a 0.3 s
					// duration, while the panel fades out.
					_tweenScale = TweenScale.Begin( m_objRoot, m_fPopDuration * 0.5f, new Vector3(1.1f, 1.1f, 1.1f) );

					if(_tweenScale != null)
					{
						_tweenScale.delay		= 0;
						_tweenScale.method		= UITweener.Method.EaseIn;	
					}			
				}
			}
		}
		else
		{
			// scale 처리
			if (enableRootTweenScale)
			{
				if (m_objRoot != null)
				{
					// The scale-down to zero takes the full duration and removes the pop-up when
					// it finishes.
					_tweenScale = TweenScale.Begin( m_objRoot, m_fPopDuration, new Vector3(0, 0, 0) );

					if(_tweenScale != null)
					{
						_tweenScale.delay		= 0;
						_tweenScale.method		= UITweener.Method.EaseIn;	
						_tweenScale.SetOnFinished(RemovePopup);
					}			
				}
			}
		}

		if (enableRootTweenPosition)
		{
			if (m_objRoot != null)
			{
				// The slide down to y = -360 over 1.25 times the duration runs only if the root
				// already has a TweenPosition component.
				TweenPosition tween = m_objRoot.GetComponent<TweenPosition>();
				if(tween != null)
				{
					tween.enabled	= true;
					tween.from		= Vector3.zero;
					tween.to		= new Vector3(0, -360, 0);
					tween.duration	= m_fPopDuration * 1.25f;
					tween.ignoreTimeScale = false;
					tween.tweenFactor	= 0;
					tween.PlayForward();
				}
			}
		}

		if (closeCallback != null)
		{
			closeCallback();
		}
	}

	/// <summary>
	/// CloseStart's lock makes a delayed call harmless if a close has already started.
	/// </summary>
	public void CloseStartWithDelay(float delay)
	{
		StartCoroutine(CloseStartWithDelayCoroutine(delay));
	}

	private IEnumerator CloseStartWithDelayCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		CloseStart();
	}
	
	/// <summary>
	/// The state is popped before the callbacks run, so code in onClose or onCloseSelf sees a stack
	/// without this pop-up.
	/// </summary>
	protected virtual void RemovePopup()
	{
		MBUIStateManager.Instance.PopState(this);

		if (onClose != null) onClose();
        if (null != onCloseSelf) onCloseSelf();
	}

	protected IEnumerator RemovePopupWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		RemovePopup();
	}
	
	public virtual void OnBackground()
	{
		if( null != m_onClickBackground )
		{
			m_onClickBackground();
		}
	}
	
	/// <summary>
	/// It deactivates only through the TweenAlpha's finish, so without a TweenAlpha on the pop-up
	/// it stays active.
	/// </summary>
	public void DisableStart()	// deactive 함수랑 다른점은 active 상태이면 애니 보여주고 그 후에 deactive 함
	{
		if(!gameObject.activeSelf)
			return;

		if (onHideStartEvent != null ) onHideStartEvent( this );
	
		TweenAlpha tween = GetComponent<TweenAlpha>();
		
		if(tween != null)
		{
			tween.enabled = true;
			tween.duration = m_fPopDuration;
			tween.from = 1.0f;
			tween.to = 0.0f;
			tween.delay = 0;
			tween.method = UITweener.Method.EaseIn;
			tween.ignoreTimeScale = false;
			tween.SetOnFinished(DisablePopup);
			tween.tweenFactor = 0;
			tween.PlayForward();
		}

		if(m_objRoot != null)
		{
			TweenPosition		tweenPosition = m_objRoot.GetComponent<TweenPosition>();
			if(tweenPosition != null)
			{
				tweenPosition.enabled	= true;
				tweenPosition.from		= Vector3.zero;
				tweenPosition.to		= new Vector3(0, -360, 0);
				tweenPosition.duration	= m_fPopDuration * 1.25f;
				tweenPosition.ignoreTimeScale = false;
				tweenPosition.tweenFactor	= 0;
				tweenPosition.PlayForward();
			}
		}
	}
	
	/// <summary>
	/// Alpha goes back to 1 so the pop-up is visible the next time it is activated.
	/// </summary>
	public void DisablePopup()
	{
		gameObject.SetActive(false);
		
		if(GetComponent<UIPanel>() != null)
			GetComponent<UIPanel>().alpha = 1.0f;
	}

	/// <summary>
	/// Sets only the panel alpha to 0; the object stays active and stays on the state stack.
	/// </summary>
	public virtual void HidePopup()
	{
		if(GetComponent<UIPanel>() != null)
			GetComponent<UIPanel>().alpha = 0;
	}

	/// <summary>
	/// Like DisableStart, it needs a TweenAlpha on the pop-up for HidePopup to run.
	/// </summary>
	public void HideStart()	// Disable 함수와 다른 점은 애니메이션 후 alpha는 0으로만 만든다는 점
	{
		if(!gameObject.activeSelf)
			return;

		if (onHideStartEvent != null ) onHideStartEvent( this );

		TweenAlpha tween = GetComponent<TweenAlpha>();
		
		if(tween != null)
		{
			tween.enabled = true;
			tween.duration = m_fPopDuration;
			tween.from = 1.0f;
			tween.to = 0.0f;
			tween.delay = 0;
			tween.method = UITweener.Method.EaseIn;
			tween.ignoreTimeScale = false;
			tween.SetOnFinished(HidePopup);
			tween.tweenFactor = 0;
			tween.PlayForward();
		}

		if(m_objRoot != null)
		{
			TweenPosition		tweenPosition = m_objRoot.GetComponent<TweenPosition>();
			if(tweenPosition != null)
			{
				tweenPosition.enabled	= true;
				tweenPosition.from		= Vector3.zero;
				tweenPosition.to		= new Vector3(0, -360, 0);
				tweenPosition.duration	= m_fPopDuration * 1.25f;
				tweenPosition.ignoreTimeScale = false;
				tweenPosition.tweenFactor	= 0;
				tweenPosition.PlayForward();
			}
		}
	}


	/// <summary>
	/// Runs the wait on this pop-up, with no lock, so repeated calls each run HideStart.
	/// </summary>
	public void HideStartWithDelay(float delay)
	{
		StartCoroutine( HideStartWithDelayCoroutine(delay) );
	}
	public IEnumerator HideStartWithDelayCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		HideStart();
	}
	
	/// <summary>
	/// Replaces any onClose handler already set, then yields one frame at a time until RemovePopup
	/// calls it.
	/// </summary>
	public static IEnumerator WaitForClose(MBPopupLayer popup)
	{
		bool openPopup = true;
		Action onClosePopup = () => {
			openPopup = false;
		};
		
		popup.onClose = onClosePopup;
		
		while(openPopup)
		{
			yield return null;
		}
	}
	
	// 팝업만 닫는 코루틴
	public static IEnumerator ClosePopup(MBPopupLayer popupLayer)
	{
		// A null pop-up ends the coroutine at once.
		if (popupLayer == null)
			yield break;

		bool openedPopup = true;
		// Replaces any onCloseSelf already set; the loop below ends only when RemovePopup runs for
		// this pop-up.
		popupLayer.onCloseSelf = () =>
		{
			openedPopup = false;
		};
		popupLayer.CloseStart();
		while (openedPopup)
		{
			yield return null;
		}
	}
	
	// 팝업 및 팝업 위에 쌓여있는 애들 닫는 코루틴
	public static IEnumerator CloseRecursivePopup(MonoBehaviour behaviour, MBPopupLayer popup, System.Action onDone = null)
	{
		// Pop-ups stacked above are closed first, one after another, so the given pop-up is on top
		// when it is closed.
		yield return behaviour.StartCoroutine(CloseChildrenPopup(behaviour, popup));
		yield return behaviour.StartCoroutine(ClosePopup(popup));
		
		if(onDone != null)
			onDone();
	}
	
	// 팝업 위에 쌓여있는 팝업 닫는 코루틴
	public static IEnumerator CloseChildrenPopup(MonoBehaviour behaviour, MBPopupLayer popup)
	{
		// Closes the top state and checks again until the given pop-up is on top, waiting for each
		// removal before the next.
		while(MBUIStateManager.Instance.m_sSceneState.Peek() != popup)
		{
			yield return behaviour.StartCoroutine(
				ClosePopup(MBUIStateManager.Instance.m_sSceneState.Peek() as MBPopupLayer));
		}
	}
	
	// stack에 쌓인 팝업 모두 닫는 코루틴
	public static IEnumerator CloseAllPopup(MonoBehaviour behaviour)
	{
		// A state on the stack that is not an MBPopupLayer turns into null here, and ClosePopup
		// then returns without closing it, so this loop keeps meeting it.
		while(MBUIStateManager.Instance.m_sSceneState.Count > 0)
		{
			yield return behaviour.StartCoroutine(
				ClosePopup(MBUIStateManager.Instance.m_sSceneState.Peek() as MBPopupLayer));
		} 
	}
	
	// stack에 쌓인 팝업 모두 닫는 함수
	public static void CloseAllPopup()
	{
		// Runs on MBGlobal's m_MainFrame, so the loop does not hang on any pop-up that is being
		// closed.
		MBGlobal.Instance().m_MainFrame.StartCoroutine( CloseAllPopup(MBGlobal.Instance().m_MainFrame) );
	}
	
	public static bool ContainsPopup(MBPopupLayer popup)
	{
		return MBUIStateManager.Instance.ContainsState(popup);
	}

	/// <summary>
	/// Null both for an empty stack and for a top state that is not a pop-up.
	/// </summary>
	public static MBPopupLayer GetTopPopup()
	{
		if(MBUIStateManager.Instance.m_sSceneState.Count > 0)
		{
			return MBUIStateManager.Instance.m_sSceneState.Peek() as MBPopupLayer;
		}

		return null;
	}

	/// <summary>
	/// Counts across the whole stack, skipping states that are not pop-ups; a count of 1 means this
	/// is the only one showing the money bar.
	/// </summary>
	public static int GetVisibleMoneyBarCount()
	{
		int cnt = 0;

		for(int i = 0 ; i < MBUIStateManager.Instance.m_sSceneState.Count ; ++i)
		{
			MBPopupLayer		popup = MBUIStateManager.Instance.m_sSceneState.ElementAt(i) as MBPopupLayer;

			if(popup != null && popup.visibleMoneyBar)
				cnt++;
		}

		return cnt;
	}

	private static bool backupTopBack2 = false;
}
