/*
 * Keeps one object of m_listUI selected by index, either by switching active states at once or by
 * alpha fades. Awake applies the start index, which StartSelectIndex can set beforehand and
 * SetActiveUI also records. The index is stored before the range check, so an out-of-range index
 * is remembered even though nothing changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBUISelector : MonoBehaviour
{
	int _iStartSelect = 0;
	/// <summary>
	/// -1 matches no index, so the first SetActiveUI always runs the full switch.
	/// </summary>
	int	_iSelect = -1;

	public List<GameObject> m_listUI;

	void Awake()
	{
		SetActiveUI( _iStartSelect );
	}

	public List<T> GetListUI<T>() where T : Component
	{
		List<T> listUI = new List<T>();
		listUI.Clear();

		for (int i = 0; i < m_listUI.Count; ++i)
		{
			// Entries without a T component become null, which keeps positions aligned with
			// m_listUI.
			var component = m_listUI[i].GetComponent(typeof(T));
			listUI.Add(component as T);
		}

		return listUI;
	}


	public GameObject CurrentObject()
	{
		if( _iSelect < 0 || _iSelect >= m_listUI.Count )
			return null;
		
		return m_listUI[_iSelect];
	}

	public int SelectIndex
	{
		get{ return _iSelect; }
	}

	public int StartSelectIndex
	{
		set{ _iStartSelect = value;}
	}

	// if return null, error occuared
	public GameObject SetActiveUI( int index )
	{
		_iStartSelect = index;

		// A repeated index returns the current object without touching the others.
		if( _iSelect == index )
		{
			if( m_listUI != null && m_listUI.Count > index )
				return m_listUI[index];
			else
				return null;
		}

		_iSelect = index;
		if( m_listUI == null || m_listUI.Count <= index )
			return null;

		for( int i = 0 ; i < m_listUI.Count ; ++i )
		{
			if( i == index ) continue;

			if( m_listUI[i] != null )
				m_listUI[i].SetActive( false );
		}

		if( m_listUI[index] != null )
		{
			m_listUI[index].SetActive( true );
			return m_listUI[index];
		}

		return null;
	}

	public void SetSmoothUI( int index, float duration)
	{
		if( _iSelect == index )
			return;

		_iSelect = index;



		if( m_listUI == null || m_listUI.Count <= index )
			return;
	
		for( int i = 0 ; i < m_listUI.Count ; ++i )
		{
			if( i == index ) continue;

			// Inactive objects are activated so their fade to 0 can run, and they stay active
			// afterwards.
			if(m_listUI[index] != null && m_listUI[i].activeSelf == false)
				m_listUI[i].SetActive(true);

			TweenAlpha.Begin(m_listUI[i], duration, 0.0f);
		}

		if( m_listUI[index] != null )
		{
			if(m_listUI[index].activeSelf == false)
				m_listUI[index].SetActive(true);
			TweenAlpha.Begin(m_listUI[index], duration, 1.0f);
		}
	}

	public void SetSmoothUIWithDeactiveMode( int index, float duration)
	{
		if( _iSelect == index )
			return;
		
		_iSelect = index;
	
		
		
		if( m_listUI == null || m_listUI.Count <= index )
			return;

		for( int i = 0 ; i < m_listUI.Count ; ++i )
		{
			if( i == index ) continue;

				if(m_listUI[index] != null && m_listUI[i].activeSelf == true)
			{
				var tween = TweenAlpha.Begin(m_listUI[i], duration, 0.0f);

				// When the fade ends, this deactivates the faded object and clears the callback
				// list.
				EventDelegate.Callback onFinishedCallback = delegate() {
					tween.onFinished.Clear();
					tween.gameObject.SetActive(false);
				};

				tween.SetOnFinished(onFinishedCallback);
				tween.tweenFactor = 0.0f;
				tween.PlayForward();
			}
		}

		if( m_listUI[index] != null )
		{
			if(m_listUI[index].activeSelf == false)
				m_listUI[index].SetActive(true);
			var tween = TweenAlpha.Begin(m_listUI[index], duration, 1.0f);
			// Clearing onFinished drops any callback left on this tween, such as a deactivation
			// added when this object was faded out before. Factor 0 then replays the fade from its
			// start.
			tween.onFinished.Clear();
			tween.tweenFactor = 0.0f;
			tween.PlayForward();
		}
	}
	
}
