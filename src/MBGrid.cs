using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List grid: each element takes a copy of one of the models (m_objModels, by type) from that
/// type's pool and sits in a cell of m_fCellSize. Elements run along m_nColumns cells across the
/// scroll direction, then line by line along it; m_fPadding is the offset of the first cell and
/// an element's addGap pushes the lines after it further along.
/// </summary>
public class MBGrid : MonoBehaviour
{
	public enum DIRECTION
	{
		VERTICAL,
		HORIZONTAL,
	}

	public DIRECTION				m_direction		= DIRECTION.VERTICAL;
	public int						m_nColumns		= 1;
	public float					m_fCellSize		= 100f;
	public Vector2					m_fPadding		= Vector2.zero;
	public List<GameObject>			m_objModels		= new List<GameObject>();

	[HideInInspector]
	public List<MBGameObjectPool>	m_objPools		= new List<MBGameObjectPool>();
	[HideInInspector]
	public List<ElementPair>		m_objElements	= new List<ElementPair>();

	private int						m_nWidth;
	private int						m_nHeight;
	private UIScrollView			m_cachedScrollView;
	private UIPanel					m_cachedPanel;

	public List<ElementPair> Elements
	{
		get { return m_objElements; }
	}

	/// <summary>
	/// The grid's extent; kept on the UIWidget of this object when there is one.
	/// </summary>
	public int width
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			return (widget != null) ? widget.width : m_nWidth;
		}
		set
		{
			m_nWidth = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
				widget.width = value;
		}
	}

	public int height
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			return (widget != null) ? widget.height : m_nHeight;
		}
		set
		{
			m_nHeight = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
				widget.height = value;
		}
	}

	public Vector2 Size
	{
		get { return new Vector2(width, height); }
	}

	public UIScrollView ScrollView
	{
		get
		{
			if (m_cachedScrollView == null)
				m_cachedScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			return m_cachedScrollView;
		}
	}

	public UIPanel RootPanel
	{
		get
		{
			if (m_cachedPanel == null)
				m_cachedPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return m_cachedPanel;
		}
	}

	protected virtual void Awake()
	{
		CheckInit();
	}

	/// <summary>
	/// Keeps one pool per model. A model replaced since the last call gets a new pool, and the
	/// copies kept for the old one are destroyed.
	/// </summary>
	protected virtual void CheckInit()
	{
		if (m_objModels == null)
			m_objModels = new List<GameObject>();

		for (int i = 0; i < m_objModels.Count; i++)
		{
			if (i >= m_objPools.Count)
			{
				m_objPools.Add(new MBGameObjectPool(m_objModels[i]));
			}
			else if (m_objPools[i].Origin != m_objModels[i])
			{
				m_objPools[i].Init();
				m_objPools[i] = new MBGameObjectPool(m_objModels[i]);
			}
		}
	}

	/// <summary>
	/// Inserts an element of model type at index and shows it. isMove lays all elements out again.
	/// </summary>
	public virtual GameObject InsertObject(int index, int type, bool isMove = true, float gap = 0f)
	{
		CheckInit();

		GameObject obj = m_objPools[type].Get(transform, true);
		obj.SetActive(true);
		m_objElements.Insert(index, new ElementPair(type, obj, -1, gap));
		obj.transform.localPosition = GetPos(index);

		if (isMove)
			resetPosAll();

		return obj;
	}

	public GameObject InsertObject(int index, int type, bool setToLast)
	{
		return InsertObject(index, type, setToLast, 0f);
	}

	public GameObject InsertObject(int index)
	{
		return InsertObject(index, 0, true, 0f);
	}

	/// <summary>
	/// The element's object goes back to its type's pool; slots that show nothing are just dropped.
	/// </summary>
	public virtual void RemoveObject(int index, bool bResetPos = true)
	{
		if (index < 0 || index >= m_objElements.Count)
			return;

		CheckInit();

		ElementPair element = m_objElements[index];
		if (element.gameObject != null)
		{
			element.gameObject.SetActive(false);
			m_objPools[element.iType].Store(element.gameObject, true);
			element.gameObject = null;
		}
		m_objElements.RemoveAt(index);

		if (bResetPos)
			resetPosAll();
	}

	public virtual void RemoveAll()
	{
		while (m_objElements.Count > 0)
		{
			RemoveObject(m_objElements.Count - 1, false);
		}

		resetPosAll();
	}

	/// <summary>
	/// Renumbers the elements, moves the shown ones to their cells and fits the size to the list.
	/// </summary>
	public void resetPosAll()
	{
		CheckInit();

		for (int i = 0; i < m_objElements.Count; i++)
		{
			m_objElements[i].index = i;
			if (m_objElements[i].gameObject != null)
			{
				m_objElements[i].gameObject.transform.localPosition = GetPos(i);
			}
		}

		SetSize(m_objElements.Count);
	}

	/// <summary>
	/// Sets the extent along the scroll direction for nCount elements: whole lines of cells, the
	/// padding on both ends and the extra gaps.
	/// </summary>
	public void SetSize(int nCount)
	{
		int nColumns = Mathf.Max(m_nColumns, 1);
		int nLines = (nCount + nColumns - 1) / nColumns;
		float fGap = GetGapBefore(nLines * nColumns);

		if (m_direction == DIRECTION.HORIZONTAL)
		{
			width = (int)(nLines * m_fCellSize + m_fPadding.x * 2f + fGap);
		}
		else
		{
			height = (int)(nLines * m_fCellSize + m_fPadding.y * 2f + fGap);
		}
	}

	/// <summary>
	/// Local position of the centre of the cell at index.
	/// </summary>
	public Vector3 GetPos(int index)
	{
		int nColumns = Mathf.Max(m_nColumns, 1);
		int nLine = index / nColumns;
		int nCell = index % nColumns;
		float fGap = GetGapBefore(nLine * nColumns);

		if (m_direction == DIRECTION.HORIZONTAL)
		{
			return new Vector3(m_fPadding.x + nLine * m_fCellSize + m_fCellSize * 0.5f + fGap,
			                   -(m_fPadding.y + nCell * m_fCellSize + m_fCellSize * 0.5f), 0f);
		}

		return new Vector3(m_fPadding.x + nCell * m_fCellSize + m_fCellSize * 0.5f,
		                   -(m_fPadding.y + nLine * m_fCellSize + m_fCellSize * 0.5f + fGap), 0f);
	}

	// Extra space of the lines before the element at nIndex; a line takes the largest gap in it.
	float GetGapBefore(int nIndex)
	{
		int nColumns = Mathf.Max(m_nColumns, 1);
		float fTotal = 0f;
		float fLine = 0f;

		for (int i = 0; i < nIndex && i < m_objElements.Count; i++)
		{
			fLine = Mathf.Max(fLine, m_objElements[i].addGap);
			if (i % nColumns == nColumns - 1)
			{
				fTotal += fLine;
				fLine = 0f;
			}
		}

		return fTotal + fLine;
	}
}
