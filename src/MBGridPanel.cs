/*
 * Arranges child deck objects in a grid keyed by nation code, and each entry's slot number sets
 * its local position through GetElementPosition. Entries keep the slot they were added at in
 * m_orgIndex and a working slot in m_index. Filtering by nation group and pushing a column down
 * rewrite m_index, and DirectResetElements puts m_orgIndex back for every entry.
 * MBUIBuildingDeckUpdate fills an element's content and is called when an element is added and
 * again on UpdateData. m_state refuses a second push-down until the delayed callback sets it back
 * to NORMAL.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBGridPanel : MonoBehaviour
{
	public delegate void ElementUpdateDelegate(int index, GameObject obj);
	/// <summary>
	/// Receives the dictionary key and the element object. AddObject and UpdateData invoke it
	/// directly, so it must be assigned before either runs.
	/// </summary>
	public ElementUpdateDelegate MBUIBuildingDeckUpdate;

	public Vector2 m_sizeElement;
	public Vector2 m_sizePadding;
	public UIScrollView m_scrollView;
	public DIRECTION m_direction;
	public UIWidget m_wdgGrid;

	public int m_nColumns = 2;
	public Dictionary<int, ElementData> m_dicElement = new Dictionary<int, ElementData>();

	public enum DIRECTION
	{
		HORIZON,
		VERTICAL,
	}

	public enum GRID_PANEL_STATE
	{
		NORMAL,
		ANIMATION,
	}

	/// <summary>
	/// m_index is the current grid slot and m_orgIndex the slot given when the entry was added.
	/// m_prevIndex is the slot before the last push-down, or -1 after a reset or add.
	/// </summary>
	public class ElementData
	{
		public GameObject m_GameObject;
		public int m_index;
		public int m_orgIndex;
		public int m_prevIndex;
	}

	private GRID_PANEL_STATE	m_state;

	private Vector2 exOffsetMin = Vector2.zero;

	public bool IsAnimation() { return m_state == GRID_PANEL_STATE.ANIMATION; }

	public int GetElementCount() { return m_dicElement.Count; }

	/// <summary>
	/// Sums m_nCollectCnt over decks whose nation data belongs to the group. ALL adds every deck
	/// that has nation data, and entries without a deck component or nation data are skipped.
	/// </summary>
	public int GetCollectCount(MB_NATION_GROUP nationGroup)
	{
		int collectCnt = 0;
		var childs = m_dicElement.GetEnumerator();
		while(childs.MoveNext())
		{
			MBUIBuildingDeck2 deck = childs.Current.Value.m_GameObject.GetComponent<MBUIBuildingDeck2>();
			if(deck == null)
				continue;
			var naInfo = MBNationData.GetNationData(deck.NationCode);
			if(naInfo == null)
				continue;

			if(nationGroup == MB_NATION_GROUP.ALL)
			{
				collectCnt += deck.m_nCollectCnt;
			}
			else if(nationGroup == naInfo.m_eGroup )
			{
				collectCnt += deck.m_nCollectCnt;
			}
		}
		return collectCnt;
	}

	private IRange<int, int> iRangeViewElement = new IRange<int, int>(-1, -1);
	private List<int>	outElement	= new List<int>();
	private List<int>	inElement	= new List<int>();

	public bool IsElement(int nationCodeIdx)
	{
		return m_dicElement.ContainsKey(nationCodeIdx);
	}

	/// <summary>
	/// A key that is already present is ignored. The new slot equals the current count, so slots
	/// follow add order starting at 0. The update callback runs before the entry is stored.
	/// </summary>
	public void AddObject(int nationCodeIdx, GameObject element, Vector3 scale)
	{
		if(false == m_dicElement.ContainsKey(nationCodeIdx))
		{
			element.transform.parent 	= this.transform;
			element.transform.localScale= scale;

			ElementData data 	= new ElementData();
			data.m_GameObject	= element;
			data.m_index		= m_dicElement.Count;
			data.m_orgIndex		= data.m_index;
			data.m_prevIndex	= -1;

			MBUIBuildingDeckUpdate.Invoke(nationCodeIdx, data.m_GameObject);
			m_dicElement.Add(nationCodeIdx, data);
		}
	}

	/// <summary>
	/// Unlike GetCollectCount, ALL gets no special case here: only decks whose group equals the
	/// argument lose their tag.
	/// </summary>
	public void RemoveNewTag(MB_NATION_GROUP nationGroup)
	{
		var childs = m_dicElement.GetEnumerator();
		while(childs.MoveNext())
		{
			MBUIBuildingDeck2 deck = childs.Current.Value.m_GameObject.GetComponent<MBUIBuildingDeck2>();
			if(deck == null)
				continue;

			var naInfo = MBNationData.GetNationData(deck.NationCode);
			if(naInfo == null)
				continue;

			if( nationGroup == naInfo.m_eGroup )
			{
				deck.RemoveNewTag();
			}
		}
	}

	public void InitPosition()
	{
		var childs = m_dicElement.GetEnumerator();
		while(childs.MoveNext())
		{
			childs.Current.Value.m_GameObject.transform.localPosition = GetElementPosition(childs.Current.Value.m_index);
		}
	}

	public void UpdateData()
	{
		var datas = m_dicElement.GetEnumerator();
		while(datas.MoveNext())
		{
			MBUIBuildingDeckUpdate.Invoke(datas.Current.Key, datas.Current.Value.m_GameObject);
		}
	}

	/// <summary>
	/// Scans linearly by key and returns the add-order slot rather than the filtered slot, or -1
	/// when the key is absent.
	/// </summary>
	public int GetNationcodeToIndex(int nationCode)
	{
		var datas = m_dicElement.GetEnumerator();
		while(datas.MoveNext())
		{
			if(datas.Current.Key == nationCode)
				return datas.Current.Value.m_orgIndex;
		}
		return -1;
	}

	/// <summary>
	/// Every entry is first reactivated at its original slot. For a specific group, decks outside
	/// it are hidden, while entries lacking a deck or nation data stay visible.
	/// </summary>
	public void ShowOnlyNationGroup(MB_NATION_GROUP nationGroup)
	{
		this.DirectResetElements();
		if(nationGroup == MB_NATION_GROUP.ALL)
		{
			this.InitPosition();
			return;
		}

		var childs = m_dicElement.GetEnumerator();
		while(childs.MoveNext())
		{
			MBUIBuildingDeck2 deck = childs.Current.Value.m_GameObject.GetComponent<MBUIBuildingDeck2>();
			if(deck == null)
				continue;
			var naInfo = MBNationData.GetNationData(deck.NationCode);
			if(naInfo == null)
				continue;

			deck.gameObject.SetActive(nationGroup == naInfo.m_eGroup);
		}

		// Renumbers the visible entries 0, 1, 2… in dictionary enumeration order, so they fill the
		// grid without gaps.
		int displayCnt = 0;
		var objects = m_dicElement.GetEnumerator();
		while(objects.MoveNext())
		{
			if(objects.Current.Value.m_GameObject.activeSelf == true)
			{
				objects.Current.Value.m_index = displayCnt;
				displayCnt++;
			}
		}

		this.InitPosition();
	}

	/// <summary>
	/// startIndex is a dictionary key, not a slot. Example with 2 columns and count 1: if the
	/// selected entry is at slot 3 (column 1), visible entries at slots 5 and 7 move to 7 and 9,
	/// one row lower, and column 0 does not move.
	/// </summary>
	public void PushDownElements(int startIndex, int count, System.Action callback = null)
	{
		if(m_state == GRID_PANEL_STATE.ANIMATION)
		{
			Debug.LogError("push down dont work.");
			return;
		}
		m_state = GRID_PANEL_STATE.ANIMATION;

		if(false == m_dicElement.ContainsKey(startIndex))
		{
			Debug.LogError("Not Found Data.");
			return;
		}

		int selectedElementIndex = m_dicElement[startIndex].m_index;
		int columnIndex = selectedElementIndex % m_nColumns;
		var objects = m_dicElement.GetEnumerator();
		while(objects.MoveNext())
		{
			if(objects.Current.Value.m_GameObject.activeSelf == false)
				continue;
			if( (objects.Current.Value.m_index % m_nColumns) != columnIndex)
				continue;
			if(selectedElementIndex >= objects.Current.Value.m_index)
				continue;

			objects.Current.Value.m_prevIndex = objects.Current.Value.m_index;
			objects.Current.Value.m_index += count * m_nColumns;

			Vector3 elementPos = this.GetElementPosition(objects.Current.Value.m_index);

			iTween.MoveTo(objects.Current.Value.m_GameObject, iTween.Hash("position", elementPos, "time", 0.3f, "islocal", true, "easyType", iTween.EaseType.easeOutQuad));
		}

		// The state returns to NORMAL and the callback fires after 0.15 s, half of the 0.3 s
		// tween.
		MBGlobal.Instance().DelayFunc(0.15f, () => 
			{
				if(null != callback)
				{
					callback.Invoke();
				}
				m_state = GRID_PANEL_STATE.NORMAL;
			});
	}

	/// <summary>
	/// Also clears the ANIMATION state, so it snaps everything back at once even while a push-down
	/// is running.
	/// </summary>
	public void DirectResetElements()
	{
		m_state = GRID_PANEL_STATE.NORMAL;
		var objects = m_dicElement.GetEnumerator();
		while(objects.MoveNext())
		{
			objects.Current.Value.m_index = objects.Current.Value.m_orgIndex;
			objects.Current.Value.m_prevIndex = -1;
			objects.Current.Value.m_GameObject.SetActive(true);

			objects.Current.Value.m_GameObject.transform.localPosition = this.GetElementPosition(objects.Current.Value.m_index);
		}
	}

	/// <summary>
	/// Example with 2 columns, element size (100,120), padding (10,5) and index 5: x=1 and y=2,
	/// giving (100+10-50, -(240+10-60)) = (60, -190). Rows grow downward.
	/// </summary>
	private Vector3 GetElementPosition(int index)
	{
		int x = index % m_nColumns;
		int y = index / m_nColumns;

		return new Vector3( m_sizeElement.x * x + m_sizePadding.x*x - m_sizeElement.x/2 , -(m_sizeElement.y * y + m_sizePadding.y*y - m_sizeElement.y/2), 0);
	}

	private class IRange<T1, T2> 
	{
		public T1 val1;
		public T2 val2;

		public IRange(T1 v1, T2 v2)
		{
			val1 = v1;
			val2 = v2;
		}
	}
}
