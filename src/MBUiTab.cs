/*
 * Drives a tab bar built from m_listElement. Awake gives each element a UIButton that routes
 * clicks to OnClicked, marks every tab enabled and applies the start index. Set is the single path
 * for selection: it records the index, restyles every tab through SetUI and moves or snaps the
 * highlight image. OnClicked then fires onSelect, onOverlabClicked or onDisableClicked depending
 * on the result. MBUISelector children show state 0 for normal, 1 for selected and 2 for disabled.
 * An optional drop-down plays its tweeners forward on open and in reverse in StartClose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MBUiTab : MonoBehaviour
{
	public UIButton m_openButton;
	public GameObject m_dropDownObj;
	[HideInInspector]
	public UITweener[] dropDonwTweeners;

	public List<GameObject>	m_listElement;
	public List<bool> 		m_listElementEnable	=	new List<bool>();
	public GameObject m_objButtonImg;
	public MB_TAB_STYLE m_eTabStyle;
	public int m_iStartIndex = 0;

	public bool applyCustomEvent = false;

	public bool m_EnableClickAble = false;

	public float m_fTabMoveSpeed = 0.1f;

	public float m_fNormalScale = 1.0f;
	public float m_fPressScale = 1.15f;
	public float m_fOverScale = 1.35f;
	public float m_fScelectionScale = 1.25f;

	private int m_nCurrentClickedIndex = -1;

	private int m_nCurrentIdx = -1;

	public int SelectIndex {
		get { return m_nCurrentIdx; }
	}

	public int CurrentClickedIndex {
		get { return m_nCurrentClickedIndex; }
	}

	/// <summary>
	/// Duration is 0.02 divided by the speed, so the default 0.1 gives 0.2 seconds. A speed of 0
	/// gives 0, and SetUI then skips the selected tab's scale tween.
	/// </summary>
	private float GetAniDuration ()
	{
		if ( m_fTabMoveSpeed == 0.0f )
			return 0.0f;
		return 0.02f/m_fTabMoveSpeed;
	}

	/// <summary>
	/// The drop-down object is switched on only while its tweeners are collected, so
	/// GetComponentsInChildren can find them, and is then switched off again. Opening rewinds each
	/// tweener to factor 0 before playing forward.
	/// </summary>
	public void InitDropDownTweens()
	{
		if (m_openButton != null) {
			m_dropDownObj.gameObject.SetActive (true);

			dropDonwTweeners = m_dropDownObj.GetComponentsInChildren<UITweener> ();

			EventDelegate.Set( m_openButton.onClick, () => {
				m_dropDownObj.gameObject.SetActive(true);
				for( int i = 0; i < dropDonwTweeners.Length; ++i )
				{
					dropDonwTweeners[i].tweenFactor = 0.0f;
					dropDonwTweeners[i].PlayForward();
				}
			} );

			m_dropDownObj.gameObject.SetActive (false);
		}
	}

	private void Awake ()
	{
		InitDropDownTweens ();

		// The enable list is rebuilt to match m_listElement one for one, with all tabs enabled, so
		// GetEnableTab and SetEnableTab can index it by tab.
		m_listElementEnable.Clear ();
		for (int i = 0; i < m_listElement.Count; i++) {
			m_listElementEnable.Insert (i, true);

			UIButton button = m_listElement [i].GetComponent<UIButton> ();
			if (button == null)
				button = m_listElement [i].AddComponent<UIButton> ();

			// With applyCustomEvent set, the button's onClick is left as configured, and OnClicked
			// only runs if wired elsewhere.
			if( applyCustomEvent == false )
			{
				EventDelegate td = new EventDelegate (this,"OnClicked");
				td.parameters[0] = new EventDelegate.Parameter();
				td.parameters[0].expectedType = typeof(GameObject);
				td.parameters[0].obj = m_listElement[i];

				EventDelegate.Set (button.onClick, td);
			}

			// Any UIEventTrigger on a tab is removed at once, leaving the UIButton as its only
			// click handler.
			UIEventTrigger uiet = m_listElement [i].GetComponent<UIEventTrigger> ();
			if (uiet != null)
				DestroyImmediate (uiet);
		}
		Set (m_iStartIndex, false);
	}

	private void Update ()
	{
	}

	void OnDrawGizmos ()
	{	

	}

	/// <summary>
	/// If the start index differs from the current selection, each tab's MBUISelector start state
	/// is set to 1 for the start tab and 0 for the others, then that tab is selected without
	/// animation.
	/// </summary>
	void CheckInit()
	{
		if( m_iStartIndex != m_nCurrentIdx )
		{
			for (int i = 0; i < m_listElement.Count; i++) {
				MBUISelector selector = m_listElement [i].GetComponent<MBUISelector> ();
				if (selector != null) {
					if (i == m_iStartIndex) {
						selector.StartSelectIndex = 1;
					} else {
						selector.StartSelectIndex = 0;
					}
				}
			}
			Set (m_iStartIndex, false);
		}
	}

	public void SetDefualtSelect( int index )
	{
		m_iStartIndex = index;
		Set (index, false);
	}

	/// <summary>
	/// Setting the value a tab already has does nothing. Otherwise the selector switches to 0 when
	/// enabled and 2 when disabled, even if that tab is selected.
	/// </summary>
	public void SetEnableTab ( int index, bool bEnable )
	{
		if( m_listElementEnable[index] == bEnable )
			return;

		m_listElementEnable[index] = bEnable;
		
		MBUISelector selector = m_listElement[index].GetComponent<MBUISelector>();
		if (selector != null) {
			if( m_listElementEnable[index] == true )
				selector.SetActiveUI(0);
			else
				selector.SetActiveUI(2);
		}
	}

	public bool GetEnableTab ( int index )
	{
		return m_listElementEnable[index];
	}

	/// <summary>
	/// blnSrc marks the selected tab. It gets state 1 and, when animated, overshoots to
	/// m_fOverScale and then settles at m_fScelectionScale (1.35 then 1.25 by default). Other tabs
	/// ease back to m_fNormalScale and show 0 or 2 by their enable flag.
	/// </summary>
	void SetUI( int nIdx, bool blnSrc, bool bAnimation )
	{
		if( nIdx < 0 || nIdx >= m_listElement.Count )
			return ;

		MBUISelector selector = m_listElement[nIdx].GetComponent<MBUISelector>();
		if (blnSrc == true) {
			if( bAnimation && GetAniDuration() > 0.0f )
			{
				UITweener tween = TweenScale.Begin (m_listElement [nIdx], GetAniDuration(), Vector3.one * m_fOverScale);
				tween.method = UITweener.Method.EaseInOut;
				tween.SetOnFinished(() => {
					UITweener tween2 = TweenScale.Begin (m_listElement [nIdx], GetAniDuration(), Vector3.one * m_fScelectionScale);
					tween2.method = UITweener.Method.EaseIn;
					tween.onFinished.Clear();
				});

			}
			if (selector != null) {
				selector.SetActiveUI (1);
			}
		} else {
			if( bAnimation )
			{
				UITweener tween = TweenScale.Begin (m_listElement [nIdx], GetAniDuration(), Vector3.one * m_fNormalScale);
				tween.method = UITweener.Method.EaseOut;
				tween.onFinished.Clear();
			}
			if (selector != null) {
				if( m_listElementEnable[nIdx] == true )
					selector.SetActiveUI (0);
				else
					selector.SetActiveUI (2);
			}
		}
	}

	public int GetIndex (GameObject obj)
	{
		for (int i = 0; i < m_listElement.Count; i++) {
			if( m_listElement[i] == obj )
				return i;
		}
		return -1;
	}

	public bool Set (int nIdx, bool bAni = false)
	{
		// m_iStartIndex is written before any check, so it changes even when Set returns false.
		// Reselecting the current tab returns false unless m_EnableClickAble is set, and OnClicked
		// treats that false as an overlap click.
		m_iStartIndex = nIdx;
		if( m_EnableClickAble == false && m_nCurrentIdx == nIdx )
			return false;
		if( nIdx < 0 || nIdx >= m_listElement.Count )
			return false;

		m_nCurrentIdx = nIdx;

		for( int i = 0; i < m_listElement.Count; ++i )
			SetUI( i, (i==nIdx), bAni );

		if( bAni && m_eTabStyle == MB_TAB_STYLE.MOVE )
		{
			if( m_objButtonImg != null )
			{
				TweenPosition tween = TweenPosition.Begin( m_objButtonImg, GetAniDuration(), m_listElement[nIdx].transform.localPosition );
				tween.method = UITweener.Method.EaseOut;
			}
		}
		else
		{
			// Without animation, or with a style other than MOVE, the highlight image snaps to the
			// tab and every scale is set directly, with no tweening.
			if( m_objButtonImg != null )
			{
				m_objButtonImg.transform.localPosition = m_listElement[nIdx].transform.localPosition;
			}

			if(m_dropDownObj != null )
			{
				m_objButtonImg.GetComponent<TweenPosition>().to = m_objButtonImg.transform.localPosition;
			}

			for( int i = 0; i < m_listElement.Count; i++ )
			{
				if(i == m_iStartIndex)
				{
					m_listElement[i].transform.localScale = Vector3.one *m_fScelectionScale;
				}
				else
				{
					m_listElement[i].transform.localScale = Vector3.one * m_fNormalScale;
				}

			}
		}
		return true;
	}
	public void Reposition()
	{
		UIGrid grid = GetComponent<UIGrid> ();
		if (grid == null)
			return;
		
		// The handler removes itself and sets m_nCurrentIdx to -1 before reselecting, so Set's
		// same-index check cannot reject the current tab. The selection is then reapplied to the
		// grid's new positions.
		grid.onReposition = () =>{
			grid.onReposition = null;
			int index = m_nCurrentIdx;
			m_nCurrentIdx = -1;
			SetDefualtSelect(index);
		};
		grid.Reposition ();
	}
	public void OnClicked (GameObject objClicked)
	{

		for (int i = 0; i < m_listElement.Count; i++) {
			if( objClicked == m_listElement[i] )
			{
				if( GetEnableTab( i ) == true )
				{
					if( Set( i, true ) == true )
					{
						EventClickExecute();
					}
					else
						EventOverlabClickExecute();
				}
				else
					EventDisableClickExecute( i );
			}
		}


	}
	public List<EventDelegate> onSelect			= new List<EventDelegate>();
	public List<EventDelegate> onDisableClicked = new List<EventDelegate>();
	public List<EventDelegate> onOverlabClicked = new List<EventDelegate>();
	/// <summary>
	/// All drop-down tweeners play in reverse from the end. The object is hidden once the longest
	/// delay plus duration has passed, e.g. delays 0 and 0.1 with durations 0.3 give 0.4 seconds.
	/// </summary>
	public void StartClose()
	{
		if (m_dropDownObj != null)
		{
			m_objButtonImg.GetComponent<TweenPosition>().to = m_objButtonImg.transform.localPosition;
			float maxDelay = 0.0f;
			foreach(UITweener v in dropDonwTweeners )
			{
				v.tweenFactor = 1.0f;
				v.PlayReverse();
				maxDelay = Mathf.Max(maxDelay, v.delay + v.duration);
			}
			MBGlobal.Instance().DelayFunc( maxDelay, () => {
				m_dropDownObj.gameObject.SetActive(false);
			});
		}
	}
	
	/// <summary>
	/// Each handler's first parameter is set to this tab bar before running, so listeners can read
	/// SelectIndex from it.
	/// </summary>
	public void EventClickExecute()
	{
		foreach( EventDelegate del in onSelect ){
			del.parameters[0] = new EventDelegate.Parameter();
			del.parameters[0].expectedType = typeof(MBUiTab);
			del.parameters[0].obj = this;
		}
		EventDelegate.Execute( onSelect );
	}
	public void EventDisableClickExecute( int index )
	{
		// CurrentClickedIndex holds the disabled tab's index only while the onDisableClicked
		// handlers run, and is reset to -1 afterwards.
		m_nCurrentClickedIndex = index;
		foreach( EventDelegate del in onDisableClicked ){
			del.parameters[0] = new EventDelegate.Parameter();
			del.parameters[0].expectedType = typeof(MBUiTab);
			del.parameters[0].obj = this;
		}
		EventDelegate.Execute( onDisableClicked );
		m_nCurrentClickedIndex = -1;
	}
	public void EventOverlabClickExecute()
	{
		foreach( EventDelegate del in onOverlabClicked ){
			del.parameters[0] = new EventDelegate.Parameter();
			del.parameters[0].expectedType = typeof(MBUiTab);
			del.parameters[0].obj = this;
		}
		EventDelegate.Execute( onOverlabClicked );
	}

}
