/*
 * MBUIStateMessage is a keyed bag of boxed values that UI states pass as requests and responses.
 * MBUIState is the MonoBehaviour base class, with virtual hooks for the back key, requests,
 * responses, push and pop. It also has helpers that check or change its place on
 * MBUIStateManager's scene-state collection. Its panel and camera helpers walk the whole hierarchy
 * under the object, collect UIPanel and Camera components into lists, and then shift their depths
 * so the state can be layered above others.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MBUIStateMessage
{
	public string m_stateName;
	public FM_COMMON_POPUPTYPE m_popupType;

	/// <summary>
	/// Never null after construction, because the constructor creates an empty dictionary when none
	/// is passed, so every SetData and GetData uses it without a check.
	/// </summary>
	Dictionary<int, object> _data;

	public Dictionary<int, object> Data { get { return _data; } }

	public MBUIStateMessage(string name, Dictionary<int, object> data = null)
	{
		this.m_stateName = name;
		if (data == null)
		{
			_data = new Dictionary<int, object>();
		}
		else
		{
			_data = data;
		}
	}

	/// <summary>
	/// Overwrites an existing key or adds a new one, so setting a key twice keeps only the last
	/// value; each typed overload below works the same way.
	/// </summary>
	public void SetData<T>(int key, T val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}

	public void SetData(int key, bool val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}
	
	public void SetData(int key, char val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}

	public void SetData(int key, int val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}

	public void SetData(int key, long val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}

	public void SetData(int key, float val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}

	public void SetData(int key, string val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}

	public void SetData(int key, object val)
	{
		if (_data.ContainsKey(key))
		{
			_data[key] = val;
		}
		else
		{
			_data.Add(key, val);
		}
	}

	/// <summary>
	/// Returns def only when the key is absent. A present key holding another type makes the cast
	/// throw InvalidCastException; for example, an int stored and then read as long throws.
	/// </summary>
	public T GetData<T>(int key, T def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return (T)_data[key];
		}
		return def;
	}

	public bool GetData(int key, bool def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return (bool)_data[key];
		}
		return def;
	}

	public char GetData(int key, char def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return (char)_data[key];
		}
		return def;
	}

	public int GetData(int key, int def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return (int)_data[key];
		}
		return def;
	}

	public long GetData(int key, long def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return (long)_data[key];
		}
		return def;
	}

	public float GetData(int key, float def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return (float)_data[key];
		}
		return def;
	}

	public string GetData(int key, string def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return (string)_data[key];
		}
		return def;
	}

	public object GetData(int key, object def)
	{
		if (_data.ContainsKey(key) == true)
		{
			return _data[key];
		}
		return def;
	}

	public static Dictionary<int, object> CreateData()
	{
		return new Dictionary<int, object>();
	}
}

public class MBUIState : MonoBehaviour
{
	public MBUIStateMessage _stateRequest;
	/// <summary>
	/// Lazily creates an empty-named message on first read so callers never get null; assigning
	/// null makes the next read create a fresh one.
	/// </summary>
	public MBUIStateMessage m_msgRequest
	{
		get{
			if (_stateRequest == null)
			{
				_stateRequest = new MBUIStateMessage(string.Empty);
			}
			return _stateRequest;
		}
		set{
			_stateRequest = value;
		}
	}
	public MBUIStateMessage m_msgResponse = new MBUIStateMessage(string.Empty, new Dictionary<int, object>());

	// Panel Depth 조절을 위한 리스트
	List<UIPanel> listPanel = new List<UIPanel>();
	List<UnityEngine.Camera> listCamera = new List<UnityEngine.Camera>();

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}


	protected virtual void OnDestroy()
	{
		// Logs only when a request message was ever created or assigned.
		if(_stateRequest != null)
		{
			Debug.Log("#### Destory!! - " +name);
			_stateRequest = null;
		}
	}

	// 화면에 들어올때 FadeIn을 강제로 스킵하는 코드.
	public virtual bool IsSkipFadeInOnSceneEnable()
	{
		// 스테이트로구현해되되는 씬은 이코드를 그냥 탄다. 그리고 이벤트큐는 씬 로드돤 후에 실행되는 이벤트를 갖고 있다. 
		// 씬이 불려진후 one block 이벤트는 한프레임동안 발동하기 때문에 이코드로 유지해야 한다.
		StartCoroutine( MBEventQueue.EventQueueScene(this));

		// adbrix 세팅을위해서 씬로드전에 서버체크를 하고있다. 이 문제때문에 지금 이값을 받도록 되어있어서 기본으로 false를 리턴한다.
		return false;
	}


	public virtual void OnClickedBackKey()
	{
	}
	

	
	public virtual void OnStateResponse(MBUIStateMessage responseMsg)
	{
	}
	
	public virtual void OnStateRequest(MBUIStateMessage requestMsg)
	{
	}

	public virtual void OnPrePushState(MBUIState uiState)
	{

	}
	public virtual void OnPostPopState(MBUIState uiState)
	{
	}

	/// <summary>
	/// 자신이 최상단에 있는지 유무.
	/// </summary>
	/// <returns><c>true</c>, if top state was ised, <c>false</c> otherwise.</returns>
	public bool IsTopState()
	{
		// True only when this instance is what the manager's scene-state collection returns from
		// Peek.
		if (this == MBUIStateManager.Instance.m_sSceneState.Peek())
		{
			return true;
		}
		return false;
	}

	/// 자신을 최상단으로 올린다.
	/// 이상태에는 리스,팝 처리된다.
	public void MoveTopState()
	{
		MBUIStateManager.Instance.MoveTopState(this);
	}


	// 이제부터는 UIPanel과 관련된 부분.

	[ContextMenu("Search Panel")]
	void SearchComponents()
	{
		// Both lists are cleared first because the recursive overload only appends; repeated calls
		// would otherwise collect duplicate entries.
		listPanel.Clear();
		listCamera.Clear();

		SearchComponents(gameObject.transform);
	}
	
	/// <summary>
	/// Depth-first walk that collects the components on parent itself and then recurses into each
	/// child, so the lists cover this object and all its descendants.
	/// </summary>
	void SearchComponents(Transform parent )
	{
		if(parent == null)
			return;
		
		// Component 추가
		UIPanel[] panels = parent.GetComponents<UIPanel>();
		foreach (UIPanel panel in panels)
		{
			listPanel.Add(panel);
		}

		UnityEngine.Camera[] cameras = parent.GetComponents<UnityEngine.Camera>();
		foreach (UnityEngine.Camera cam in cameras)
		{
			listCamera.Add(cam);
		}

		// Child Objects..
		for (int i=0; i<parent.childCount; i++)
			SearchComponents(parent.GetChild(i));
	}

	public void UpdatePanelDepth(int beginDepth, int nSortingOrder = -1)
	{
		// Re-scans on every call so the result includes panels added since the last search.
		SearchComponents();

		int minDepth = int.MaxValue;
		foreach (UIPanel panel in listPanel)
		{
			minDepth = System.Math.Min(minDepth, panel.depth);
		}

		foreach (UIPanel panel in listPanel)
		{
			// Shifts every panel so the lowest lands on beginDepth and keeps the gaps between
			// them; for example, depths 5, 7 and 12 with beginDepth 100 become 100, 102 and 107.
			panel.depth = beginDepth + (panel.depth - minDepth);

			// -1 leaves each panel's sortingOrder unchanged.
			if (nSortingOrder != -1)
			{
				panel.sortingOrder = nSortingOrder;
			}
		}
	}

	public int GetPanelTopDepth()
	{
		// Does not re-scan, so it reads the lists from the last search; an empty list, or
		// all-negative depths, return 0.
		int topDepth = 0;

		foreach (UIPanel panel in listPanel)
		{
			if (topDepth < panel.depth)
			{
				topDepth = panel.depth;
			}
		}

		return topDepth;
	}
	
	public void UpdateCameraDepth(int beginDepth)
	{
		SearchComponents();
		
		foreach (UnityEngine.Camera cam in listCamera)
		{
			// Keeps only the fractional part of the old depth, so 3.25 with beginDepth 10 becomes
			// 10.25. Because % keeps the sign, -1.5 becomes 9.5.
			cam.depth = (beginDepth + (cam.depth % 1));
			
			if (cam.GetComponent<UICamera>() != null)
			{
				// Turning the UICamera off and on again runs its disable and enable callbacks
				// after the depth change.
				cam.GetComponent<UICamera>().enabled = false;
				cam.GetComponent<UICamera>().enabled = true;
			}
		}
	}
	
	public float GetCameraMinDepth()
	{
		SearchComponents();
		// With no cameras this returns float.MaxValue.
		float minDepth = float.MaxValue;
		foreach (UnityEngine.Camera cam in listCamera)
		{
			minDepth = Mathf.Min(minDepth, cam.depth);
		}
		return minDepth;
	}
	
	public float GetCameraMaxDepth()
	{
		SearchComponents();
		// Starts at 0, so no cameras, or only negative depths, give 0.
		float maxDepth = 0;
		foreach (UnityEngine.Camera cam in listCamera)
		{
			maxDepth = Mathf.Max(maxDepth, cam.depth);
		}
		return maxDepth;
	}

	public static MBUIState FindStateObject(Transform trans)
	{
		// Walks up from trans through its parents and returns the first MBUIState found, or null
		// past the root; a state on trans itself wins over one on an ancestor.
		MBUIState uiState = trans.GetComponent<MBUIState>();
		if (uiState == null && trans.parent != null)
		{
			uiState = FindStateObject(trans.parent);
		}

		return uiState;
	}
}
