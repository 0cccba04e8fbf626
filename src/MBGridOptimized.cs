/*
 * Virtualizes a grid inside an NGUI UIScrollView so that only elements whose indices fall in the
 * visible range hold a pooled GameObject. Each LateUpdate, UpdateViewingRect turns the panel's
 * clip offset into an inclusive index range. UpdateViewingElements then releases objects that left
 * the range through OutElement and takes objects for indices that entered through InElement,
 * raising the update callbacks as it goes. The add, insert, remove and set methods edit
 * m_objElements while keeping the realized objects matched to the range stored in
 * iRangeViewElement. SetScroll and SetPosition move the scroll view to an element, either at once
 * by drag amount or by spring or tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class MBGridOptimized : MBGrid
{

	#region Delegates
	/// <summary>
	/// Callback shape for element events: list index, element type (the pool key) and the
	/// GameObject shown for it.
	/// </summary>
	public delegate void ElementUpdateDelegate(int index, int type, GameObject obj);

	/// <summary>
	/// Same as ElementUpdateDelegate plus the objIndex stored on the element.
	/// </summary>
	public delegate void ElementDetailUpdateDelegate(int index, int type, GameObject obj, int objIndex);
	#endregion

	#region Delegate Props
	/// <summary>
	/// Raised by OutElement while the object is still active, just before it goes back to the pool.
	/// </summary>
	public ElementUpdateDelegate OnElementOut;

	/// <summary>
	/// Raised after an object is taken from the pool, activated and placed at GetPos, and again by
	/// the refresh methods.
	/// </summary>
	public ElementUpdateDelegate OnElementUpdate;

	public ElementDetailUpdateDelegate OnElementDetailUpdate;

	/// <summary>
	/// Raised once per newly visible index after scrolling stays below _SteadlyThreshold for longer
	/// than _SteadlyDelayTime; see UpdateViewingElements.
	/// </summary>
	public ElementUpdateDelegate OnSteadyElementUpdate;
	#endregion

	#region Extra Props
	/// <summary>
	/// Scroll position along each axis as a fraction of the scrollable distance, as of the last
	/// UpdateViewingRect call. Example: scaled content 2000, clip 500 and a clamped offset ratio of
	/// 0.375 give 0.375 / (1 - 0.25) = 0.5.
	/// </summary>
	public Vector2 ScrollRatio
	{
		get
		{
			return exScrollRatio;
		}
	}
	#endregion

	#region Inspector
	/// <summary>
	/// Extra rows realized ahead of the visible start, so objects exist before they scroll into
	/// view; the end of the range is not extended.
	/// </summary>
	public int m_spare = 0;

	/// <summary>
	/// Looked up in the parents by FindScrollView when left unset in the inspector.
	/// </summary>
	public UIScrollView m_scrollView;
	#endregion

	#region Unity Life Cycle
	protected override void Awake()
	{
		base.Awake();
		// Marks nothing as realized, so the first update treats every visible index as entering.
		ResetViewElements();
	}

	void OnDestroy()
	{
		// Drops the subscriber references held by the delegates once the grid is destroyed.
		OnElementOut = null;
		OnElementUpdate = null;
		OnElementDetailUpdate = null;
		OnSteadyElementUpdate = null;
	}
	#endregion

	#region Public Method

	/// <summary>
	/// Forgets the realized range without releasing objects; the next UpdateViewingElements calls
	/// InElement for every visible index.
	/// </summary>
	public void ResetViewElements()
	{
		iRangeViewElement = new IRange<int, int>(-1, -1);
	}

	/// <summary>
	/// Inclusive range of indices that currently hold objects; (-1,-1) means none, and out-of-list
	/// indices are skipped wherever the range is walked.
	/// </summary>
	private IRange<int, int> iRangeViewElement = new IRange<int, int>(-1, -1);
	/// <summary>
	/// Range for which OnSteadyElementUpdate has already fired; only indices outside it fire again.
	/// </summary>
	private IRange<int, int> iRangeSteadlyViewElement = new IRange<int, int>(-1, -1);
	/// <summary>
	/// Last offsetMin from UpdateViewingRect, used to derive slideSpeed on the next call.
	/// </summary>
	private Vector2 exOffsetMin = Vector2.zero;
	private Vector2 exScrollRatio = Vector2.zero;
	/// <summary>
	/// Units per second along the scroll axis, signed by direction.
	/// </summary>
	private float slideSpeed = 0;
	[SerializeField]
	private float _SteadlyThreshold = 500f;
	[SerializeField]
	private float _SteadlyDelayTime = 0.1f;
	/// <summary>
	/// Time accumulated while slideSpeed stays under the threshold.
	/// </summary>
	private float steadlyDuration = 0f;

	void LateUpdate()
	{
		{
			UpdateViewingElements();
		}
	}

	/// <summary>
	/// Diffs the old and new ranges: indices only in the old range are released, indices only in
	/// the new one are realized, and an index in both keeps its object untouched. Example: old
	/// 4..13 and new 6..15 release 4 and 5 and realize 14 and 15.
	/// </summary>
	public void UpdateViewingElements()
	{
		IRange<int, int> newRangeViewElement = UpdateViewingRect();

		for (int n = iRangeViewElement.val1; n <= iRangeViewElement.val2; n++)
		{
			if (n < newRangeViewElement.val1 || n > newRangeViewElement.val2)
			{
				if (n < 0 || n >= Elements.Count) continue;
				OutElement(n);
			}
		}
		for (int n = newRangeViewElement.val1; n <= newRangeViewElement.val2; n++)
		{
			if (n < iRangeViewElement.val1 || n > iRangeViewElement.val2)
			{
				if (n < 0 || n >= Elements.Count) continue;
				InElement(n);
			}
		}
		// Stored only after both passes, since each pass compares against the other range.
		iRangeViewElement = newRangeViewElement;


        // Each frame under the speed threshold adds to steadlyDuration; once past the delay,
        // indices visible now but outside the last steady range get OnSteadyElementUpdate, and any
        // faster frame restarts the wait from zero.
        if (OnSteadyElementUpdate != null && Math.Abs(slideSpeed) < _SteadlyThreshold)
        {
            steadlyDuration += Time.deltaTime;
            if (steadlyDuration > _SteadlyDelayTime)
            {
                for (int n = newRangeViewElement.val1; n <= newRangeViewElement.val2; n++)
                {
                    if (n < iRangeSteadlyViewElement.val1 || n > iRangeSteadlyViewElement.val2)
                    {
                        if (n < 0 || n >= Elements.Count) continue;
                        // Indices in range that hold no object are skipped and do not fire.
                        if (m_objElements[n].gameObject != null)
                        {
                            OnSteadyElementUpdate(n, m_objElements[n].iType, m_objElements[n].gameObject);
                        }
                    }
                }
                iRangeSteadlyViewElement = newRangeViewElement;
            }
        }
        else
        {
            steadlyDuration = 0f;
        }
	}


	/// <summary>
	/// Does nothing for out-of-list indices or elements without an object, so it can be called on
	/// any range edge.
	/// </summary>
	void OutElement(int index)
	{
		if (index < 0 || index >= m_objElements.Count) return;
		if (m_objElements[index].gameObject == null) return;
		if (OnElementOut != null)
		{
			OnElementOut(index, m_objElements[index].iType, m_objElements[index].gameObject );
		}
		m_objElements[index].gameObject.SetActive(false);
		// The pool is picked by the element's current iType, and the reference is cleared so the
		// element reads as not realized.
		m_objPools[m_objElements[index].iType].Store(m_objElements[index].gameObject, true);
		m_objElements[index].gameObject = null;
	}

	public GameObject GetElement(int index)
	{
		return m_objElements[index].gameObject;
	}

	/// <summary>
	/// Takes an object from the pool of the element's type, activates it, places it at
	/// GetPos(index), then raises both update callbacks; returns null for out-of-list indices.
	/// </summary>
	public virtual GameObject InElement(int index)
	{
		if (index < 0 || index >= m_objElements.Count) return null;
		m_objElements[index].gameObject = m_objPools[m_objElements[index].iType].Get(transform, true);
		m_objElements[index].gameObject.SetActive( true );
		m_objElements[index].gameObject.transform.localPosition = GetPos(index);
		if (OnElementUpdate != null && m_objElements[index].gameObject != null)
		{
			OnElementUpdate(index, m_objElements[index].iType, m_objElements[index].gameObject );
		}
		if (OnElementDetailUpdate != null && m_objElements[index].gameObject != null)
		{
			OnElementDetailUpdate( index, m_objElements[index].iType, m_objElements[index].gameObject, m_objElements[index].objIndex );
		}
		return m_objElements[index].gameObject;
		
	}

	/// <summary>
	/// Mutable pair used as an inclusive index range, val1 first and val2 last.
	/// </summary>
	private class IRange<T1, T2>
	{
		public T1 val1;
		public T2 val2;

		public IRange(T1 v1, T2 v2)
		{
			this.val1 = v1;
			this.val2 = v2;
		}
	}

	[SerializeField]
	private List<Stack<GameObject>> _objectPool;
	/// <summary>
	/// Converts the panel clip into an inclusive index range: softness and scaled padding are
	/// removed from the clip position, and the result is divided by the scaled content size to get
	/// the visible window as fractions of the content.
	/// </summary>
	private IRange<int, int> UpdateViewingRect()
	{
		IRange<int, int> range = new IRange<int, int>(-1, -1);
		// With no panel the range is (-1,-1), which releases every realized object on the next
		// update, and slideSpeed and exOffsetMin stay unchanged.
		if (m_scrollView.panel == null) return range;
		var clipSize = new Vector2(m_scrollView.panel.width, m_scrollView.panel.height);
		var clipCenter = m_scrollView.panel.clipOffset * -1;
		if( m_direction == DIRECTION.HORIZONTAL )
			clipCenter *= -1;
		clipCenter -= m_scrollView.panel.clipSoftness;
		var scl = new Vector2( this.transform.localScale.x, this.transform.localScale.y );
		var refLt = m_fPadding;
		refLt.Scale( scl );
		
		var size = Size - m_fPadding * 2;
		size.Scale(scl);
		var offsetMin = clipCenter - refLt;
		// The upper clamp keeps the clip window inside the content.
		var scrollRatio = new Vector2( offsetMin.x / size.x, offsetMin.y / size.y );
		scrollRatio.x = Math.Max( scrollRatio.x, 0 );
		scrollRatio.y = Math.Max( scrollRatio.y, 0 );
		scrollRatio.x = Math.Min( scrollRatio.x, 1f - clipSize.x / size.x );
		scrollRatio.y = Math.Min( scrollRatio.y, 1f - clipSize.y / size.y );
		Rect rect = new Rect(scrollRatio.x, scrollRatio.y, clipSize.x / size.x, clipSize.y / size.y);
		// Rescales to 0..1 over the scrollable distance for ScrollRatio.
		exScrollRatio = new Vector2(scrollRatio.x / (1 - clipSize.x / size.x), scrollRatio.y / (1 - clipSize.y / size.y));

		// Rows are 1 + (Count - 1) / m_nColumns in integer division, the ceiling of Count /
		// m_nColumns for a non-empty list; each window edge maps to a row, then to that row's
		// first or last index.
		if( m_direction == DIRECTION.HORIZONTAL )
		{
			range.val1 = m_nColumns * (int)(rect.xMin * (1 + (m_objElements.Count - 1) / m_nColumns));
			range.val2 = m_nColumns - 1 + m_nColumns * (int)(rect.xMax * (1 + (m_objElements.Count - 1) / m_nColumns));
			slideSpeed = (offsetMin.x - exOffsetMin.x) / Time.deltaTime;
		}
		else
		{
			// Example: 25 elements and 2 columns give 13 rows; yMin 0.2 and yMax 0.5 give val1 = 2
			// * (int)2.6 = 4 and val2 = 1 + 2 * (int)6.5 = 13.
			range.val1 = m_nColumns * (int)(rect.yMin * (1 + (m_objElements.Count - 1) / m_nColumns));
			range.val2 = m_nColumns - 1 + m_nColumns * (int)(rect.yMax * (1 + (m_objElements.Count - 1) / m_nColumns));
			slideSpeed = (offsetMin.y - exOffsetMin.y) / Time.deltaTime;
		}

		exOffsetMin = offsetMin;
		// Only the start is widened and clamped at 0; with m_spare 1 the example start becomes 2.
		// val2 may pass the last index, and callers skip those.
		range.val1 = Math.Max(range.val1 - m_nColumns * m_spare, 0);
		return range;
	}

	private void FindScrollView() {
		// Searches the parents only when no scroll view was assigned.
		if( m_scrollView == null )
			m_scrollView = NGUITools.FindInParents<UIScrollView>(transform);
	}

	protected override void CheckInit()
	{
		FindScrollView();
		base.CheckInit();

		ResizeWidget();
	}

	/// <summary>
	/// Only when a UIWidget is attached, sets height or width along the scroll axis to one cell per
	/// row. Example: 25 elements, 2 columns, cell 100 give 100 * ceil(12.5) = 1300.
	/// </summary>
	protected void ResizeWidget() {
		UIWidget widget = GetComponent<UIWidget>();
		if( widget != null )
		{
			switch( m_direction )
			{
			case DIRECTION.VERTICAL:
			{
				height = (int)(m_fCellSize * System.Math.Ceiling((float)m_objElements.Count / (float)m_nColumns));
			}
				break;
			case DIRECTION.HORIZONTAL:
			{
				width = (int)(m_fCellSize * System.Math.Ceiling((float)m_objElements.Count / (float)m_nColumns));
			}
				break;
			}
		}
	}

	/// <summary>
	/// Appends at the end. When the end falls inside the realized range, the object at val2 is
	/// released first and the new element is realized and returned; otherwise only data is added
	/// and null is returned.
	/// </summary>
	public GameObject AddObject(int type, int objIndex = -1, bool bResetPos = true)
	{
		int nCount = m_objElements.Count;
		GameObject result = null;
		// Reached only when the range starts past the list end; the InElement result is not
		// returned.
		if (nCount < iRangeViewElement.val1)
		{
			OutElement(iRangeViewElement.val2);
			m_objElements.Insert(nCount, new ElementPair(type, null, objIndex));
			InElement(iRangeViewElement.val1);
		}
		else if (nCount <= iRangeViewElement.val2)
		{
			OutElement(iRangeViewElement.val2);
			m_objElements.Insert(nCount, new ElementPair(type, null, objIndex));
			result = InElement(nCount);
		}
		else
		{
			m_objElements.Insert(nCount, new ElementPair(type, null, objIndex));
		}

		// With bResetPos false, repositioning through resetPosAll is left to the caller, letting
		// several edits share one pass.
		if (bResetPos)
		{
			resetPosAll();
		}

		return result;
	}

	/// <summary>
	/// Inserting shifts later elements up by one, so the object at val2 is released first because
	/// its element moves outside the range. Before the range, the element that slides into val1 has
	/// no object and is realized; inside it, the new element is realized and returned. After the
	/// range only data changes.
	/// </summary>
	public override GameObject InsertObject(int index, int type, bool bResetPos = true, float gap=0)
	{
		GameObject result = null;
		if (index < iRangeViewElement.val1)
		{
			OutElement(iRangeViewElement.val2);
			m_objElements.Insert(index, new ElementPair(type, null, -1, gap));
			InElement(iRangeViewElement.val1);
		}
		else if (index <= iRangeViewElement.val2)
		{
			OutElement(iRangeViewElement.val2);
			m_objElements.Insert(index, new ElementPair(type, null, -1, gap));
			result = InElement(index);
		}
		else
		{
			m_objElements.Insert(index, new ElementPair(type, null, -1, gap));
		}

		if (bResetPos)
		{
			resetPosAll();
		}

		return result;
	}

    /// <summary>
    /// Same as the override above, but stores the given objIndex instead of -1.
    /// </summary>
    public GameObject InsertObject(int index, int type, int objIndex, bool bResetPos = true, float gap = 0)
    {
        GameObject result = null;
        if (index < iRangeViewElement.val1)
        {
            OutElement(iRangeViewElement.val2);
            m_objElements.Insert(index, new ElementPair(type, null, objIndex, gap));
            InElement(iRangeViewElement.val1);
        }
        else if (index <= iRangeViewElement.val2)
        {
            OutElement(iRangeViewElement.val2);
            m_objElements.Insert(index, new ElementPair(type, null, objIndex, gap));
            result = InElement(index);
        }
        else
        {
            m_objElements.Insert(index, new ElementPair(type, null, objIndex, gap));
        }

        if (bResetPos)
        {
            resetPosAll();
        }

        return result;
    }

    /// <summary>
    /// Removing shifts later elements down by one. Before the range, the element at val1 would
    /// slide out to val1 - 1, so it is released first; inside the range, the removed element's own
    /// object is released. Either way the element sliding into val2 is realized afterwards, which
    /// yields null when val2 is past the new end.
    /// </summary>
    public override void RemoveObject(int index, bool bResetPos = true)
	{
		if (index < iRangeViewElement.val1)
		{
			OutElement(iRangeViewElement.val1);
			base.RemoveObject(index, bResetPos);
			InElement(iRangeViewElement.val2);
		}
		else if (index <= iRangeViewElement.val2)
		{
			OutElement(index);
			base.RemoveObject(index, bResetPos);
			InElement(iRangeViewElement.val2);
		}
		else
		{
			base.RemoveObject(index, bResetPos);
		}
	}

	public override void RemoveAll()
	{
		// Releases and removes index 0 each pass without repositioning, then repositions once at
		// the end.
		while (m_objElements.Count > 0)
		{
			OutElement(0);
			base.RemoveObject(0, false);
		}
	
		resetPosAll();
	}

	/// <summary>
	/// objIndex is always written, but when type and gap are both unchanged it returns null at
	/// once, even if the element holds an object. A held object is stored in the pool of the old
	/// type and replaced from the pool of the new type, then placed and refreshed; otherwise only
	/// data changes and null is returned.
	/// </summary>
	public GameObject SetObject(int index, int type = 0, int objIndex = -1, float gap = 0f)
	{
		if (index < 0)
		{
			return null;
		}

		if (m_objElements.Count <= index)
		{
			return null;
		}

		m_objElements[index].index = index;
		m_objElements[index].objIndex = objIndex;

		if (type == m_objElements[index].iType && m_objElements[index].addGap == gap)
		{
			return null;
		}

		bool bCreated = false;

		if (m_objElements[index].gameObject != null)
		{
			bCreated = true;
			m_objElements[index].gameObject.SetActive( false );
			m_objPools[m_objElements[index].iType].Store(m_objElements[index].gameObject, true);
			m_objElements[index].gameObject = null;
			m_objElements[index].objIndex = objIndex;
		}

		m_objElements[index].iType = type;
		m_objElements[index].addGap = gap;

		if (bCreated)
		{
			m_objElements[index].gameObject = m_objPools[m_objElements[index].iType].Get(transform, true);
			m_objElements[index].gameObject.SetActive( true );
			m_objElements[index].gameObject.transform.localPosition = GetPos(index);
			if (OnElementUpdate != null && m_objElements[index].gameObject != null)
			{
				OnElementUpdate(index, m_objElements[index].iType, m_objElements[index].gameObject );
			}
			if (OnElementDetailUpdate != null && m_objElements[index].gameObject != null)
			{
				OnElementDetailUpdate( index, m_objElements[index].iType, m_objElements[index].gameObject, m_objElements[index].objIndex );
			}
		}

		return m_objElements[index].gameObject;
	}

	/// <summary>
	/// Writes objIndex, type and gap without swapping the object; a held object is only moved to
	/// the new GetPos(index) and refreshed by both callbacks.
	/// </summary>
	public GameObject ApplyCellSize(int index, int type, int objIndex = -1, float gap = 0f)
	{
		if (index < 0)
		{
			return null;
		}
		
		if (m_objElements.Count <= index)
		{
			return null;
		}
		
		m_objElements[index].objIndex = objIndex;
		
		m_objElements[index].iType = type;
		m_objElements[index].addGap = gap;
		
			if (m_objElements[index].gameObject != null) m_objElements[index].gameObject.transform.localPosition = GetPos(index);
			if (OnElementUpdate != null && m_objElements[index].gameObject != null)
			{
				OnElementUpdate(index, m_objElements[index].iType, m_objElements[index].gameObject );
			}
			if (OnElementDetailUpdate != null && m_objElements[index].gameObject != null)
			{
				OnElementDetailUpdate( index, m_objElements[index].iType, m_objElements[index].gameObject, m_objElements[index].objIndex );
			}
		
		return m_objElements[index].gameObject;
	}


	/// <summary>
	/// Raises both callbacks for one element if it holds an object; no object is created.
	/// </summary>
	public void RefreshScrollElement(int index)
	{
		if (m_objElements.Count > index && m_objElements[index].gameObject != null && OnElementUpdate != null)
		{
			OnElementUpdate(index, m_objElements[index].iType, m_objElements[index].gameObject );
		}
		if (m_objElements.Count > index && m_objElements[index].gameObject != null && OnElementDetailUpdate != null)
		{
			OnElementDetailUpdate(index, m_objElements[index].iType, m_objElements[index].gameObject, m_objElements[index].objIndex );
		}
	}

	/// <summary>
	/// Raises both callbacks for every realized element in range without creating or releasing
	/// objects. UpdateViewingRect also updates exOffsetMin here, so the next frame's slideSpeed is
	/// measured from this call.
	/// </summary>
	public void RefreshScrollElement()
	{
		IRange<int, int> newRangeViewElement = UpdateViewingRect();

		for (int n = newRangeViewElement.val1; n <= newRangeViewElement.val2; n++)
		{
			if (n < 0 || n >= Elements.Count) continue;
			if (OnElementUpdate != null && m_objElements[n].gameObject != null)
			{
				OnElementUpdate(n, m_objElements[n].iType, m_objElements[n].gameObject );
			}
			if (OnElementDetailUpdate != null && m_objElements[n].gameObject != null)
			{
				OnElementDetailUpdate(n, m_objElements[n].iType, m_objElements[n].gameObject, m_objElements[n].objIndex );
			}
		}
	}

	/// <summary>
	/// Turns an element position into a drag amount and applies it at once; bCenter aims the
	/// element at the panel center, otherwise the offset is half a cell. Any direction other than
	/// horizontal takes the vertical branch.
	/// </summary>
	private void SetScrollOnChild(int index, bool bCenter)
	{
		if (m_scrollView.panel == null) return;

		Vector3 refPos = GetPos(index);

		m_scrollView.UpdateScrollbars(true);

		switch( m_direction )
		{
		default:
		{
			float panelHeight = m_scrollView.panel.height - m_scrollView.panel.clipSoftness.y * 2;
			float offset = 0f;
			if (bCenter)
			{
				offset = panelHeight / 2f;
			}
			else
			{
				offset = m_fCellSize / 2f;
			}
		
			// Example at scale 1: height 2000, panel 500 and refPos.y -800 with bCenter give (800
			// - 250) / 1500 ≈ 0.367.
			float ratio = (-refPos.y - offset / transform.localScale.y) / (height - panelHeight / transform.localScale.y);
			
			// Content shorter than the panel, or index 0, pins the view to the start.
			if (panelHeight > height)
			{
				ratio = 0f;
			}
			ratio = Math.Max(ratio, 0.0f);
			ratio = Math.Min(ratio, 1.0f);
			
			if (index == 0)
			{
				ratio = 0;
			}
			
			// The same amount is applied first without, then with, scrollbar updates.
			m_scrollView.SetDragAmount(0f, ratio, false);
			m_scrollView.SetDragAmount(0f, ratio, true);
		}
			break;
		case DIRECTION.HORIZONTAL:
		{
			float panelWidth = m_scrollView.panel.width - m_scrollView.panel.clipSoftness.x * 2;
			float offset = 0f;
			if (bCenter)
			{
				offset = panelWidth / 2f;
			}
			else
			{
				offset = m_fCellSize / 2f;
			}

			// Mirrors the vertical formula using refPos.x without the sign flip.
			float ratio = (refPos.x - offset / transform.localScale.x) / (width - panelWidth / transform.localScale.x);


			if (panelWidth > width)
				ratio = 0f;
	
			ratio = Math.Max(ratio, 0.0f);
			ratio = Math.Min(ratio, 1.0f);
			
			if (index == 0)
			{
				ratio = 0;
			}
			
			m_scrollView.SetDragAmount(ratio, 0f, false);
			m_scrollView.SetDragAmount(ratio, 0f, true);
		}
			break;
		}
	}
	#endregion

	#region Public API

	/// <summary>
	/// Stops scrolling with Scroll(0), then hands the index to an MBScrollMagnatic on this object
	/// if one exists; with _bReturnable it stops there. Otherwise the content is pulled back inside
	/// the panel along movable axes and momentum is cleared.
	/// </summary>
	public void SetPosition(int index, bool _bReturnable = false)
	{
		m_scrollView.Scroll( 0.0f );

		if (GetComponent<MBScrollMagnatic>() != null)
		{
			GetComponent<MBScrollMagnatic>().SetPosition(index);
			if( _bReturnable )
				return;
		}

		Bounds b = m_scrollView.bounds;
		Vector3 offset = m_scrollView.panel.CalculateConstrainOffset(b.min, b.max);
		if (!m_scrollView.canMoveHorizontally) offset.x = 0f;
		if (!m_scrollView.canMoveVertically) offset.y = 0f;
		m_scrollView.MoveRelative( offset );
		m_scrollView.currentMomentum = Vector3.zero;
	}

	/// <summary>
	/// Returns -1 when no MBScrollMagnatic is attached.
	/// </summary>
	public int GetCurrentIndex()
	{
		if (GetComponent<MBScrollMagnatic>() != null)
		{
			return GetComponent<MBScrollMagnatic>().GetCurrentIndex();
		}

		return -1;
	}

	/// <summary>
	/// Whole cells that fit in the clip along the scroll axis, from finalClipRegion z (width) or w
	/// (height); 730 / 100 gives 7. Other directions return 0.
	/// </summary>
	public int GetRangeUnit()
	{
		int nUnit = 0;

		switch( m_direction )
		{
		case DIRECTION.VERTICAL:
		{
			nUnit = (int)(m_scrollView.panel.finalClipRegion.w / m_fCellSize);
		}
			break;
		case DIRECTION.HORIZONTAL:
		{
			nUnit = (int)(m_scrollView.panel.finalClipRegion.z / m_fCellSize);
		}
			break;
		}

		return nUnit;
	}

	/// <summary>
	/// Same ratio as SetScrollOnChild but unclamped and without the index 0 rule, so it may fall
	/// outside 0..1; it still refreshes the scrollbars.
	/// </summary>
	public float GetRatioByIndex(int index, bool bCenter)
	{
		Vector3 refPos = GetPos(index);

		m_scrollView.UpdateScrollbars(true);

		switch( m_direction )
		{
		default:
		{
			float panelHeight = m_scrollView.panel.height - m_scrollView.panel.clipSoftness.y * 2;
			float offset = 0f;
			if (bCenter)
			{
				offset = panelHeight / 2f;
			}
			else
			{
				offset = m_fCellSize / 2f;
			}
			
			float ratio = (-refPos.y - offset / transform.localScale.y) / (height - panelHeight / transform.localScale.y);
			
			
			if (panelHeight > height)
			{
				ratio = 0f;
			}
			return ratio;
		}
		case DIRECTION.HORIZONTAL:
		{
			float panelWidth = m_scrollView.panel.width - m_scrollView.panel.clipSoftness.x * 2;
			float offset = 0f;
			if (bCenter)
			{
				offset = panelWidth / 2f;
			}
			else
			{
				offset = m_fCellSize / 2f;
			}
			
			float ratio = (refPos.x - offset / transform.localScale.x) / (width - panelWidth / transform.localScale.x);
			
			
			if (panelWidth > width)
				ratio = 0f;
			
			return ratio;
		}
			
		}
	}
	#endregion

	#region Public Method
	/// <summary>
	/// Refreshes size and scrollbars first, then jumps with SetScrollOnChild or animates with
	/// SetScrollOnChildSmooth; onFinish is passed only to the smooth path.
	/// </summary>
	public void SetScroll(int index = 0, bool bCenter = false, bool bSmooth = false, float springStrength = 5.0f, System.Action onFinish = null)
	{
		SetSize(m_objElements.Count);
		
		m_scrollView.UpdateScrollbars(true);

		if (bSmooth)
		{
			SetScrollOnChildSmooth(index, bCenter, springStrength, onFinish);
			
		}
		else
		{
			SetScrollOnChild(index, bCenter);
			
		}
	}


	/// <summary>
	/// Computes a panel-local target for the element and animates the panel there. strength &gt; 0
	/// starts a SpringPanel of that strength; otherwise a TweenPosition runs for -strength seconds,
	/// so 0 gives a zero-length tween. onFinish runs when either ends.
	/// </summary>
	private void SetScrollOnChildSmooth(int index, bool bCenter, float strength, System.Action onFinish)
	{
		m_scrollView.UpdateScrollbars(true);
		
		Vector3[] corners = m_scrollView.panel.worldCorners;
		// Panel center in world space, from opposite corners 0 and 2.
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		
		Vector3 refPos = GetPos(index);

		Vector3 targetPoint;
		float offset = 0f;
		float ratio = 0f;

		switch( m_direction )
		{
		default:
		{
			float panelHeight = m_scrollView.panel.height - m_scrollView.panel.clipSoftness.y * 2;
			
			if (bCenter)
			{
				offset = panelHeight / 2f;
			}
			else
			{
				offset = m_fCellSize / 2f;
			}

			offset /= transform.localScale.y;

			ratio = (-refPos.y - offset) / (height - panelHeight);
			
			ratio = Math.Max(ratio, 0.0f);
			ratio = Math.Min(ratio, 1.0f);
			
			Transform t = m_scrollView.panel.cachedTransform;
			Vector3 localPanelCenter = t.InverseTransformPoint(center);
			targetPoint = new Vector3(0f, -ratio * (height - panelHeight));
			targetPoint.Scale(transform.localScale);
			// Keeps the target from scrolling past the last panel-height of scaled content.
			float limitToPanel = (height * -transform.localScale.y) + panelHeight;
			if (targetPoint.y < limitToPanel)
			{
				targetPoint.y = limitToPanel;
			}
			// Made relative to the current panel center, so the destination is t.localPosition
			// minus it.
			targetPoint -= localPanelCenter;
			
			
			// Content shorter than the panel yields no movement.
			if (panelHeight > height * transform.localScale.y)
				targetPoint = Vector3.zero;
			
			if (!m_scrollView.canMoveHorizontally) targetPoint.x = 0f;
			if (!m_scrollView.canMoveVertically) targetPoint.y = 0f;
			targetPoint.z = 0f;
			
			
			
			if (strength > 0f)
			{
				SpringPanel sp = SpringPanel.Begin(m_scrollView.panel.cachedGameObject, t.localPosition - targetPoint, strength);
				sp.onFinished = (() =>
				                 {
					if (onFinish != null)
					{
						onFinish();
					}
				});
			}
			else
			{
				TweenPosition tp = TweenPosition.Begin(m_scrollView.panel.cachedGameObject, -strength, t.localPosition - targetPoint);
				tp.SetOnFinished((() =>
				                  {
					if (onFinish != null)
					{
						onFinish();
					}
				}));
			}
		}
		break;
		case DIRECTION.HORIZONTAL:
		{
			float panelWidth = m_scrollView.panel.width - m_scrollView.panel.clipSoftness.x * 2;
			
			if (bCenter)
			{
				offset = panelWidth / 2f;
			}
			else
			{
				offset = m_fCellSize / 2f;
			}

			offset /= transform.localScale.x;

			ratio = (refPos.x - offset) / (width - panelWidth);
			
			ratio = Math.Max(ratio, 0.0f);
			ratio = Math.Min(ratio, 1.0f);
			
			Transform t = m_scrollView.panel.cachedTransform;
			Vector3 localPanelCenter = t.InverseTransformPoint(center);
			
			targetPoint = new Vector3(ratio * (width - panelWidth), 0f);
			targetPoint.Scale(transform.localScale);

			// Caps target x at the scaled width minus the panel width.
			float limitToPanel = width * transform.localScale.x - panelWidth;
			if (targetPoint.x > limitToPanel)
			{
				targetPoint.x = limitToPanel;
			}
			targetPoint -= localPanelCenter;
			
			if (panelWidth > width * transform.localScale.x)
				targetPoint = Vector3.zero;
			
			if (!m_scrollView.canMoveHorizontally) targetPoint.x = 0f;
			if (!m_scrollView.canMoveVertically) targetPoint.y = 0f;
			targetPoint.z = 0f;

			if (strength > 0f)
			{
				
				SpringPanel sp = SpringPanel.Begin(m_scrollView.panel.cachedGameObject, t.localPosition - targetPoint, strength);
				sp.onFinished = (() => 
				                 {
					if (onFinish != null)
					{
						onFinish();
					}
				});
			}
			else
			{
				TweenPosition tp = TweenPosition.Begin(m_scrollView.panel.cachedGameObject, -strength, t.localPosition - targetPoint);
				tp.SetOnFinished((() =>
				                  {
					if (onFinish != null)
					{
						onFinish();
					}
				}));
			}
		}
		break;
		}
	}
	#endregion
}
