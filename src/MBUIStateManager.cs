/*
 * Keeps one shared stack of popup UI states (MBUIState components) and offers push, pop, reorder
 * and lookup operations on it, plus many helpers that build a request message, push a popup prefab
 * and configure the result. Both loading PushState overloads load a prefab by path, rename its
 * GameObject to the last path segment and hand it to the three-argument PushState, which sets the
 * panel depth, notifies the previous top, pushes, refreshes appear effects and disables touch
 * under popups. The two PopState methods notify the new top, deliver the popped state's
 * m_msgResponse to the new top or to the current scene state, destroy the popped object and call
 * UpdateState, which re-enables touch once the stack is empty. Name lookups such as IsLoadedPopup,
 * GetLoadedPopup and IsDuplicatePopup compare GameObject names against Path.GetFileName of a path,
 * so they depend on the rename done at push time. Some helpers also move a popup onto camera layer
 * 31 with its own child camera, or onto layer 10.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// <br>Panel State Manager</br>
/// </summary>

// Generic Use
internal class MBUIStateManager
{
	// [Inst] ===========================================================

	private static MBUIStateManager _instance = null;

	// [Methods] ===========================================================

	private MBUIStateManager()
	{
	}

	/// <summary>
	/// Built on first read. The private constructor means no other instance can exist, so every
	/// helper and every caller works on the same m_sSceneState stack.
	/// </summary>
	public static MBUIStateManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new MBUIStateManager();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Shared popup stack. Peek is treated as the front-most popup, and MoveTopState gives
	/// ElementAt(0) the largest panel depth. PushState, PopState, MoveTopState and ClearState are
	/// the only members here that change it.
	/// </summary>
	public MBStack<MBUIState> m_sSceneState = new MBStack<MBUIState>();

	/// <summary>
	/// Tears down every stacked popup without running OnPrePushState, OnPostPopState or
	/// OnStateResponse, unlike PopState. Null entries are popped and skipped, and the others are
	/// destroyed.
	/// </summary>
	public void ClearState()
	{
		while(m_sSceneState.Count > 0)
		{
			MBUIState state = m_sSceneState.Pop();

			if(state != null)
			{
				UnityEngine.Object.Destroy(state.gameObject);
			}
		}

		m_sSceneState.Clear();

		// The stack is empty at this point, so UpdateState takes its scene branch: it refreshes
		// the scene state's appear effect and re-enables touch under popups.
		UpdateState();
	}

	// Scene 자식의 Panel 관리.(각 Script에서는 Panel depth 조정 불필요)
	private void UpdateState()
	{
		// Refreshes the appear effect of whatever is now front-most, which is the top popup when
		// one exists or else the current scene state. It then re-enables touch under popups when
		// nothing is stacked. PopState and ClearState call it after changing the stack.
		if(m_sSceneState == null)
			return;

		if(m_sSceneState.Count > 0)
		{
			MBUIState state = m_sSceneState.Peek();
			
			if(state != null)
			{
				MBUIStateEffectAppear comp = state.GetComponent<MBUIStateEffectAppear>();
				
				if(comp != null)
				{
					comp.UpdateAppear();
				}
			}
		}
		
		// This branch and the one at 65 exclude each other. Only one appear effect is refreshed
		// per call: the top popup's, or the scene's when no popup is stacked.
		if(m_sSceneState.Count == 0)
		{
			MBSceneUIState state = MBSceneManager.Instance().GetCurrentSceneState();
			
			if(state != null)
			{
				MBUIStateEffectAppear comp = state.GetComponent<MBUIStateEffectAppear>();
				
				if(comp != null)
				{
					comp.UpdateAppear();
				}
			}
		}

        if (m_sSceneState.Count == 0)
        {
            // Counterpart of EnableTouchUnderPopup(false) in the three-argument PushState. Touch
            // under popups comes back only when the last popup leaves the stack.
            MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
        }
	}

	// Top으로 state 이동.
	public void MoveTopState(MBUIState state)
	{
        // A state that is already on top is left alone, so no callbacks fire and no depths change.
        if(MBUIStateManager.Instance.m_sSceneState.Peek() == state)
			return;
		
		// Removing the state first and pushing it again afterwards is what moves it to the top
		// without making a duplicate entry.
		m_sSceneState.Remove(state);

        if (m_sSceneState.Count > 0)
        {
            // After the Remove, Peek is the popup that was just below the moved state. It is told
            // that the moved state is about to cover it.
            m_sSceneState.Peek().OnPrePushState(state);
        }

		Instance.m_sSceneState.Push(state);

        if (m_sSceneState.Count > 0)
        {
            // After the Push, Peek is the moved state itself, so OnPostPopState receives the same
            // state as its argument.
            m_sSceneState.Peek().OnPostPopState(state);
        }

		// Renumbers the panel depths of all stacked states, not just the moved one, so the new
		// order shows on screen.
		for(int i = 0; i < m_sSceneState.Count; i++)
		{
			UIPanel uiPanel = m_sSceneState.ElementAt(i).GetComponent<UIPanel>();
			
			if(uiPanel != null)
			{
				// Depth steps of 100, counted down from index 0. With three states, index 0 gets
				// 300, index 1 gets 200 and index 2 gets 100. This differs from the 200-per-level
				// scheme that PushState uses.
				int newDepth = 100 * (m_sSceneState.Count - i);
				
				// UpdatePanelDepth runs only when the depth actually differs. A state whose root
				// has no UIPanel keeps its depth.
				if(uiPanel.depth !=  newDepth)
				{
					m_sSceneState.ElementAt(i).UpdatePanelDepth(newDepth);
				}
			}
		}

		// Every stacked state's appear effect is refreshed after the reorder, because any of them
		// may have changed position.
		for(int i = 0; i < m_sSceneState.Count; i++)
		{
			MBUIStateEffectAppear comp = m_sSceneState.ElementAt(i).GetComponent<MBUIStateEffectAppear>();
			
			if(comp != null)
			{
				comp.UpdateAppear();
			}
		}
	}	// End of public void MoveTopState (MBUIState state)

	// 지정한 State로 Scene 이동.
	public MBUIState PushState(string stateName)
	{
		// A null or empty path returns null without loading or logging anything.
		if (stateName == null || stateName.Length < 1)
			return null;

		// The loaded GameObject becomes the state object that is pushed and later destroyed by
		// PopState or ClearState.
		GameObject prefab0 = MBUtil.LoadPrefabOrigTransform(stateName);

		if(prefab0 == null)
		{
			Debug.LogError("PushState: not found prefab.. " + stateName);
			return null;
		}

		// The prefab root must carry an MBUIState component. Without one, an error is logged and
		// nothing is pushed.
		MBUIState state = prefab0.GetComponent<MBUIState>();

		if(state == null)
		{
			Debug.LogError("PushState: not found MBUIState Component.");
			return null;
		}

		// Renames the object to the last '/' segment of the path. For "UI/Popup/Sample" the object
		// becomes "Sample", which is the same string Path.GetFileName gives the name lookups, so
		// they can find it later.
		string [] nameTemp = stateName.Split('/');

        state.gameObject.name = nameTemp[nameTemp.Length-1];

		// Passing null lets the three-argument overload build a default MBUIStateMessage from
		// stateName.
		return PushState(state, stateName, null);
	}	// End of public MBUIState PushState(string stateName)

	// 지정한 State로 Scene 이동.
	public MBUIState PushState(MBUIStateMessage requestData, FM_COMMON_POPUPTYPE popupType = FM_COMMON_POPUPTYPE.Null)
	{
		// The message carries the prefab path in m_stateName, so without it there is nothing to
		// load.
		if (requestData == null)
		{
			Debug.LogError("PushState: requestData is NULL.");
			return null;
		}

		// The prefab path comes from the message and not from a separate argument, so the same
		// message both selects the prefab and travels with the popup as m_msgRequest.
		GameObject prefab0 = MBUtil.LoadPrefabOrigTransform(requestData.m_stateName);

		if(prefab0 == null)
		{
			Debug.LogError("PushState: not found prefab. " + requestData.m_stateName);
			return null;
		}

		MBUIState state = prefab0.GetComponent<MBUIState>();
		
		if(state == null)
		{
			Debug.LogError("PushState: not found MBUIState Component.");
			return null;
		}

		// The popup type is written into the caller's message before the push, and IsLoadPopup
		// later finds the state by this value. If loading fails earlier, the message is left as it
		// was.
		requestData.m_popupType = popupType;

		// Same rename rule as the string overload: the last '/' segment becomes the GameObject
		// name used by the name lookups.
		string [] nameTemp = requestData.m_stateName.Split('/');
		
		state.gameObject.name = nameTemp[nameTemp.Length-1];

		return PushState(state, requestData.m_stateName, requestData);
	}	// End of public MBUIState PushState(MBUIStateMessage requestData, FM_COMMON_POPUPTYPE popupType)


	// 지정한 State로 Scene 이동.
	public MBUIState PushState(MBUIState stateObject, string stateName, MBUIStateMessage requestData = null)
	{
		// Every push leaves a non-null m_msgRequest on the state. IsLoadPopup relies on this when
		// it reads m_msgRequest.m_popupType.
		if(requestData == null)
		{
			requestData = new MBUIStateMessage(stateName);
		}

		MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();
		
		if(sceneState != null)
		{
			// Copies the current scene root's local position onto the popup so the two line up. If
			// there is no scene state, the popup keeps the position it was loaded with.
			stateObject.transform.localPosition = sceneState.transform.localPosition;
		}

		stateObject.m_msgRequest = requestData;
		// The response already carries the state name, so whichever object receives it in
		// OnStateResponse can tell which popup produced it.
		stateObject.m_msgResponse.m_stateName = stateName;
		
		UIPanel uiPanel = stateObject.GetComponent<UIPanel>();
		
		if(uiPanel != null)
		{
			// Computed before the push, so the new popup gets 200 times its future stack size. On
			// an empty stack it gets 200, and with two popups below it gets 600. MoveTopState
			// later renumbers the stack with steps of 100.
			int newDepth = 200 * (m_sSceneState.Count + 1);
			
			stateObject.UpdatePanelDepth(newDepth);
		}
		
		MBUIState prevState = null;

		if(m_sSceneState != null)
		{
			if(m_sSceneState.Count > 0)
			{
				// The old top is captured before the push so its appear effect can be refreshed
				// once it is covered.
				prevState = m_sSceneState.Peek();
			}

            if (m_sSceneState.Count > 0)
            {
                // The old top is notified before the new state is pushed, so during the callback
                // the stack still shows it on top.
                m_sSceneState.Peek().OnPrePushState(stateObject);
            }

			m_sSceneState.Push(stateObject);

            // Refreshes only the covered popup's appear effect. The new popup's own effect is not
            // updated here.
            if (prevState != null)
			{
				MBUIStateEffectAppear comp = prevState.GetComponent<MBUIStateEffectAppear>();
				
				if(comp != null)
				{
					comp.UpdateAppear();
				}
			}

			if(m_sSceneState.Count > 0)
			{
				MBSceneUIState curSceneState = MBSceneManager.Instance().GetCurrentSceneState();

				// The scene's appear effect is refreshed for every scene state except
				// Scene200DiceManage, which is excluded by its type.
				if(curSceneState != null && (curSceneState as Scene200DiceManage) == null)
				{
					MBUIStateEffectAppear comp = curSceneState.GetComponent<MBUIStateEffectAppear>();
					
					if(comp != null)
					{
						comp.UpdateAppear();
					}
				}
			}

			if(m_sSceneState.Count > 0)
			{
				// Touch under popups is blocked in every scene except _010_MAIN_MENU and
				// _030_COMPETITION. UpdateState turns it back on when the stack becomes empty
				// again.
				if(MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._010_MAIN_MENU && 
				   MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._030_COMPETITION)
				{
					if( MBGlobal.Instance().m_MainFrame != null )
					{
						MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(false);
					}	// end if
				}
			}
		}

		// Returns the same object it was given, so the loading overloads pass on the pushed state
		// and callers can cast it to their popup type.
		return stateObject;
	} // End of public MBUIState PushState(MBUIState stateObject, string stateName, MBUIStateMessage requestData = null)
	
	/// <summary>
	/// Compares by reference, walking the stack with ElementAt. An empty stack returns false.
	/// </summary>
	public bool ContainsState(MBUIState stateObject)
	{
		for(int i = 0; i < m_sSceneState.Count; i++)
		{
			if(m_sSceneState.ElementAt(i) == stateObject)
			{
				return true;
			}
		}
		
		return false;
	}
	
	// objName로 들어온 녀석이 있는지 없는 지.
	public List<MBUIState> GetState(string objName)
	{
		// Compares the full objName against state.name without applying Path.GetFileName, so
		// callers pass the bare object name and not a prefab path.
		List<MBUIState> repeatedState = new List<MBUIState>();

		// An empty stack returns null instead of an empty list. When the stack has entries but
		// none match, an empty list comes back, so callers must handle both cases.
		if(m_sSceneState.Count <= 0)
		{
			Debug.Log("State Count Is 0");
			return null;
		}	// End if
		
		for(int i = 0; i < m_sSceneState.Count; i++)
		{
			MBUIState state = m_sSceneState.ElementAt(i);

			// CompareTo uses culture-sensitive comparison, and 0 means equal. Every matching state
			// is collected, so a name pushed twice appears twice in the list.
			if(objName.CompareTo(state.name) == 0)
			{
				repeatedState.Add(state);
			}
		}

		return repeatedState;
	}

	// state를 Remove 시키면서 바로 이전 state  복귀.
	public void PopState(MBUIState stateObject)
	{
		// With nothing stacked, the call only logs and returns.
		if(m_sSceneState.Count <= 0)
		{
			Debug.Log("State Count Is 0");
			return;
		}	// End if

		// When the target is the top, the pop goes through PopState() so that its OnPrePushState
		// pass over the lower states also runs.
		if( stateObject == m_sSceneState.Peek() )
		{
			PopState();
		    return;
		}

		// A state that is not on the stack is ignored and is not destroyed here.
		if( false == ContainsState(stateObject) )
		{
		    return;
		}

		// Removes the state from below the top, so the top itself does not change.
		m_sSceneState.Remove(stateObject);
		
		if(m_sSceneState.Count > 0)
		{
		    // The top is notified through OnPostPopState even though it was already the top. The
		    // removed state is passed as the argument.
		    m_sSceneState.Peek().OnPostPopState(stateObject);
		}	// end if

		if(m_sSceneState.Count > 0)
		{
            // The removed popup's response goes to the current top popup, or to the scene state
            // when the stack is now empty, so the result reaches whatever remains front-most.
            m_sSceneState.Peek().OnStateResponse(stateObject.m_msgResponse);
        }
        else
        {
            MBSceneManager.Instance().GetCurrentSceneState().OnStateResponse(stateObject.m_msgResponse);
        }

		// Destroyed only after the response has been delivered, so handlers can still read the
		// popup's fields. Unity carries out Object.Destroy at the end of the frame.
		UnityEngine.Object.Destroy(stateObject.gameObject);

        UpdateState();
	}

	// state를 Remove 시키면서 바로 이전 state  복귀.
	public void PopState()
	{
		// Popping an empty stack only logs.
		if(m_sSceneState.Count <= 0)
		{
			Debug.Log("State Count Is 0");
			return;
		}

		// Stack 순서를 보장해주지 않음으로 강제로 순서를 알려줌.
		for(int i = 0; i < m_sSceneState.Count; i++)
		{
			// With A on top and B and C below, both B and C receive OnPrePushState(A) before A is
			// popped. The top is skipped by the reference comparison.
			if(m_sSceneState.ElementAt(i) != m_sSceneState.Peek())
			{
				m_sSceneState.ElementAt(i).OnPrePushState(m_sSceneState.Peek());
			}
		}

		// Peek before this line and Pop here refer to the same state, which is the one passed to
		// the lower states in the loop above.
		MBUIState state = m_sSceneState.Pop();

		if(m_sSceneState.Count > 0)
		{
		    // The state now on top learns which popup was removed from above it.
		    m_sSceneState.Peek().OnPostPopState(state);
		}	// end if
		
		if(m_sSceneState.Count > 0)
		{
            m_sSceneState.Peek().OnStateResponse(state.m_msgResponse);
        }
        else
        {
            // When the popped state was the last one, its response goes to the current scene state
            // instead.
            MBSceneManager.Instance().GetCurrentSceneState().OnStateResponse(state.m_msgResponse);
        }

		// Destroyed after the callbacks and the response, then UpdateState refreshes appear
		// effects and touch for the new front-most layer.
		UnityEngine.Object.Destroy(state.gameObject);

        UpdateState();
	}

	private void SetSystemPopupForBasicN(MBBasicBtn0Popup popup)
	{
		// Several helpers pass the result of a cast PushState here, so a null popup is simply
		// skipped.
		if(popup == null)
			return;
						
		// Same layer value as in SetSystemPopup. The camera created there renders only this layer.
		int layer = 31;

		if(popup.m_ScrollView != null)
		{
			// Moves only the scroll view's own GameObject to layer 31 before the shared setup runs
			// on the whole popup.
			popup.m_ScrollView.gameObject.layer = layer;
		}
		
		SetSystemPopup(popup);
	}

    private void SetSystemPopup(MBPopupLayer popup)
    {
        // Null popups are ignored, just as in SetSystemPopupForBasicN.
        if (popup == null)
            return;

		int layer = 31;

		// Puts the popup root on layer 31 before its camera is built, so the root matches that
		// camera's culling mask.
		popup.gameObject.layer = layer;

        // Each call adds one more child camera object. It is parented to the popup, so it is
        // destroyed along with it.
        GameObject cameraObj = new GameObject();
		cameraObj.name = "Camera - PopupSystem";
        cameraObj.transform.parent = popup.gameObject.transform;
		cameraObj.transform.localPosition = new Vector3(0.0F, 0.0F, -2000.0F);
		cameraObj.transform.localScale = Vector3.zero;

		// Sets layer 31 across the popup's hierarchy. The camera object is already a child at this
		// point.
		MBUtil.SetLayerIncludeChild(popup.gameObject, layer);

        Camera uicamera = cameraObj.AddComponent<Camera>();
		// Clearing only depth keeps whatever lower-depth cameras drew, so this camera draws the
		// popup on top of it. Depth 150 decides that order.
		uicamera.clearFlags = CameraClearFlags.Depth;
		// With layer 31, 1 << layer is the sign bit, which is int.MinValue (-2147483648) as an
		// int. The mask selects that one layer.
		uicamera.cullingMask = (1 << layer);
		uicamera.orthographic = true;
		uicamera.depth = 150.0F;
		uicamera.orthographicSize = 1.0F;

		UICamera comp0 = cameraObj.AddComponent<UICamera>();
		// NGUI's UICamera receives input only from objects on layer 31, so the popup's widgets are
		// clicked through this camera.
		comp0.eventReceiverMask = 1 << layer;

        cameraObj.AddComponent<MBCameraScale>();


	}

	public bool IsDuplicatePopup(string name)
	{
		// A null or empty name is never treated as a duplicate.
		if(string.IsNullOrEmpty(name))
			return false;
		
		// An empty stack has nothing to duplicate.
		if(m_sSceneState == null || m_sSceneState.Count == 0)
			return false;

        // Reduces a prefab path to its last segment, the same string PushState gives the
        // GameObject. For "UI/Popup/Sample" that is "Sample". A path ending in a separator gives
        // an empty name, and the method returns false.
        name = Path.GetFileName(name);

		if (string.IsNullOrEmpty(name))
			return false;

		// Only the top state is checked. A popup with the same name further down does not count as
		// a duplicate, which is what the caller guards against.
		MBUIState state = m_sSceneState.Peek();

        if (state != null && state.gameObject.name.Equals(name))
		{
			return true;
		}	// end if	
		
		return false;
	}

    /// <summary>
    /// Returns the first state whose request carries the given popup type, or null when none does.
    /// Despite its name it returns the state, not a bool. The walk follows the list order of
    /// GetList.
    /// </summary>
    public MBUIState IsLoadPopup(FM_COMMON_POPUPTYPE _type)
    {
        MBUIState value = null;

        List<MBUIState> list = m_sSceneState.GetList();
        
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].m_msgRequest.m_popupType == _type)
            {
                value = list[i];
                break;
            }
        }

        return value;
    }

	/// <summary>
	/// A null name or an empty stack returns false. Otherwise the whole stack is searched, not just
	/// the top, which is where it differs from IsDuplicatePopup.
	/// </summary>
	public bool IsLoadedPopup(string name)
	{
        if (name == null)
			return false;
		
		if (m_sSceneState.Count == 0)
			return false;

        name = Path.GetFileName(name);
        // Logs every name that is checked.
        Debug.LogRed("++ "+ name);
		
		for (int i = 0; i < m_sSceneState.Count ; i++)
		{
            // Null stack entries are skipped, so one destroyed or missing popup does not stop the
            // search.
            if (m_sSceneState.ElementAt(i) == null)
				continue;
			
			if (m_sSceneState.ElementAt(i).name.Equals(name))
			{
				return true;
			}	// end if
		}	// end for
		
		return false;
	}

	/// <summary>
	/// Same search as IsLoadedPopup but returns the first matching state. Most helpers use it to
	/// reuse or refuse a popup that is already open somewhere in the stack.
	/// </summary>
	public MBUIState GetLoadedPopup(string name)
    {
        if (name == null)
            return null;

        if (m_sSceneState.Count == 0)
            return null;

        name = Path.GetFileName(name);

        for (int i = 0; i < m_sSceneState.Count; i++)
        {
            // A null entry is only logged and then skipped. The search goes on to later entries.
            if (m_sSceneState == null || m_sSceneState.ElementAt(i) == null)
                Debug.Log1("m_sSceneState.ElementAt(i) : " + m_sSceneState.ElementAt(i));
            else if (m_sSceneState.ElementAt(i).name.Equals(name))
            {
                return m_sSceneState.ElementAt(i);
            }  // end if
        }  // end for

        return null;
    }

    /// <summary>
    /// Returns ElementAt(0), the same index MoveTopState gives the largest depth. An empty stack
    /// skips the loop and returns null.
    /// </summary>
    public MBUIState GetFirstPopup()
    {
        for (int i = 0; i < m_sSceneState.Count; i++)
        {
            if (m_sSceneState == null || m_sSceneState.ElementAt(i) == null)
				Debug.Log1("m_sSceneState.ElementAt(i) : " + m_sSceneState.ElementAt(i));
            else
            {
                return m_sSceneState.ElementAt(0);
            }  // end if
        }  // end for

        return null;
    }

	public void CreateCamera(MB_CAMERA_LAYER type, Transform parent)
	{
		// The enum value itself is the layer index used by the culling mask and the event mask
		// below.
		int layer = (int) type;
		GameObject cameraObj = new GameObject();
		
		cameraObj.name = "Camera_" + type.ToString();
		cameraObj.transform.parent = parent;
		cameraObj.transform.localPosition = new Vector3(0.0F, 0.0F, -2000.0F);
		// Unlike SetSystemPopup, this camera keeps scale one.
		cameraObj.transform.localScale = Vector3.one;
		
		Camera uicamera = cameraObj.AddComponent<Camera>();
		uicamera.clearFlags = CameraClearFlags.Depth;
		uicamera.cullingMask = (1 << layer);
		uicamera.orthographic = true;
		uicamera.orthographicSize = 1.0F;
		// The camera's depth grows with the stack. With two popups stacked it is 22, so a camera
		// made for a later popup draws above earlier ones.
		uicamera.depth = 20 + m_sSceneState.Count;
		
		UICamera comp0 = cameraObj.AddComponent<UICamera>();
		comp0.eventReceiverMask = 1 << layer;
		
		// Moves the parent far along X, in steps of 1000 per stacked popup. With two popups the
		// parent goes to x = 22000. The camera is a child at local z -2000, so it moves along with
		// it.
		float totalSize = 20000 + 1000 * m_sSceneState.Count;

		parent.localPosition = new Vector3(totalSize, 0.0F, 0.0F);
	}

	public MBBasicBtn0Popup PushPopupBasic0Btn(string title, string desc, bool isSystemPopup = false)
	{
		// Request slots used by the basic popups: 0 holds the title and 1 holds the description.
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn0Popup.StateName);
		requestData.SetData(0, title);
		requestData.SetData(1, desc);

		// The direct cast means a failed push gives null here, and that null reaches
		// SetSystemPopupForBasicN, which skips it.
		MBBasicBtn0Popup result = (MBBasicBtn0Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		if(isSystemPopup)
		{
			// A system popup is moved to layer 31 and gets its own camera through SetSystemPopup.
			SetSystemPopupForBasicN(result);
		}

		return result;
	}

	public MBBasicBtn0Popup PushPopupBasic0BtnAutoClose(string title, string desc, float fTimer = 1.0f, bool bBackgroundClose = false, Action onClose = null)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn0Popup.StateName);
		requestData.SetData(0, title);
		requestData.SetData(1, desc);

		MBBasicBtn0Popup result = (MBBasicBtn0Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		// The popup's auto-close fields are set right after the push, so they are in place before
		// its own update logic runs.
		result.onClose = onClose;
		result.m_blnAutoClose = true;
		result.m_fCloseTime = fTimer;
		if (bBackgroundClose)
		{
			// With bBackgroundClose, a click on the background starts the same close sequence as
			// the timer.
			result.m_onClickBackground = result.CloseStart;
		}

		return result;
	}

	public MBBasicBtn1Popup PushPopupBasic1Btn(string title, string desc, string strBtn0, int alignment = (int)NGUIText.Alignment.Center, 
	                                           int fontSize = 34, bool enableVerticalScroll = false, bool isSystemPopup = false, bool isLargePopup = false)
	{
		MBUIStateMessage requestData = null;
		// isLargePopup picks the StateName_01 prefab instead of StateName. Both are handled
		// through MBBasicBtn1Popup.
		if (isLargePopup) {
			requestData = new MBUIStateMessage (MBBasicBtn1Popup.StateName_01);
		} else {
			requestData = new MBUIStateMessage (MBBasicBtn1Popup.StateName);
		}
		requestData.SetData(0, title);
		requestData.SetData(1, desc);
		// Slot 3 carries the label of the single button.
		requestData.SetData(3, strBtn0);

		MBBasicBtn1Popup result = (MBBasicBtn1Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// Hides the vertical scroll bar unless scrolling was requested. Each reference is checked
		// first, so prefabs without a scroll view still work.
		if(result != null && result.m_ScrollView != null && result.m_ScrollView.verticalScrollBar != null && !enableVerticalScroll)
		{
			result.m_ScrollView.verticalScrollBar.gameObject.SetActive(false);
		}

		if(result != null && result.m_lDesc != null)
		{
			// Turns dragging on the description on or off to match enableVerticalScroll.
			if(result.m_lDesc.GetComponent<UIDragScrollView>())
			{
                result.m_lDesc.GetComponent<UIDragScrollView>().enabled = enableVerticalScroll;
			}			

			UIPanel commonPanel = result.GetComponent<UIPanel>();
			if(commonPanel != null)
			{
				UIPanel descPanel = result.m_ScrollView.GetComponent<UIPanel>();
				// Lifts the description panel above the popup's own panel when it is not already
				// higher. With a common depth of 400 and a description depth of 0, the description
				// becomes 410.
				if(descPanel != null && descPanel.depth <= commonPanel.depth)
				{
					descPanel.depth = commonPanel.depth + 10;
				}
			}

			if(enableVerticalScroll)
			{
				// When scrolling, the label grows to its full text height and UpdateScrollView
				// refits the view. Otherwise ShrinkContent scales the text down to fit the fixed
				// area.
				result.m_lDesc.overflowMethod = UILabel.Overflow.ResizeHeight;
				result.UpdateScrollView();
			}
			else
			{
				result.m_lDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
			}

		}

		if(isSystemPopup)
		{
			// The system setup runs after the depth changes, so it sees the finished popup.
			SetSystemPopupForBasicN(result);
		}

		return result;
	}

	public MBBasicBtn1Popup PushPopupBasic1BtnOk(string title, string desc, int alignment = (int)NGUIText.Alignment.Center,
	                                             int fontSize = 34, bool enableVerticalScroll = false, bool isSystemPopup = false, bool isLargePopup = false, bool withClose = false)
    {
		// Wraps PushPopupBasic1Btn with the confirm label as the only button.
		return PushPopupBasic1Btn(title, desc, MBText.button_Confirm, alignment, fontSize, enableVerticalScroll, isSystemPopup, isLargePopup);
    }

	public MBBasicBtn1Popup PushPopupBasic1BtnOk(string title, string desc, bool isSystemPopup)
    {
        // The named argument keeps every other option at its default.
        return PushPopupBasic1Btn(title, desc, MBText.button_Confirm, isSystemPopup : isSystemPopup);
    }

	public MBBasicBtn1Popup PushPopupNetworkError(string desc)
	{
		// Shown as a normal popup on the ordinary stack.
		MBBasicBtn1Popup popup = Instance.PushPopupBasic1BtnOk(MBText.popup_error_network_title, desc, isSystemPopup : false);
		// The popup stays a normal popup but moves with its children to the MB_UI layer, so that
		// layer's camera draws it. PushPopupSystemNetworkError uses the layer 31 system setup
		// instead.
		MBUtil.SetLayerIncludeChild(popup.gameObject, (int)MB_CAMERA_LAYER.MB_UI);

		return popup;
	}

	public MBBasicBtn1Popup PushPopupSystemNetworkError(string desc)
	{
		// Same popup and text as PushPopupNetworkError, but it gets the layer 31 camera setup.
		MBBasicBtn1Popup popup = Instance.PushPopupBasic1BtnOk(MBText.popup_error_network_title, desc, isSystemPopup : true);

		return popup;
	}

    public MBBasicBtnPopupWithIcon PushMissionCompleteNoticePopup(MBMissionData data, Transform parent,
		string title, string missionTitle, MBInfoMission missionInfo)
    {
        var request = new MBUIStateMessage(MBBasicBtnPopupWithIcon.StateName);
        // Uses the overload without a popup type, so the message keeps whatever type its
        // constructor gives it.
        var result = (MBBasicBtnPopupWithIcon)PushState(request);

        // The popup is moved under the caller's transform and reset to a zero local position and
        // unit scale there.
        result.transform.parent = parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

		string missionDescription = string.Format(MBText.popup_mission_reward_descrition, missionTitle);
										
		string rewardSpriteName = string.Empty;
		// The icon comes from the item type table when the reward type has an entry there.
		// Otherwise MBGlobal.GetRewardIconSpriteName supplies it.
		if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)missionInfo.m_rewardType))
		{
			rewardSpriteName = FMPackageIconData.GetIconSpriteNameById(MBGlobal.Instance().mDicItemTypeInfo[(int)missionInfo.m_rewardType].nIconID);
		}
		else
		{
			rewardSpriteName = MBGlobal.GetRewardIconSpriteName(missionInfo.m_rewardType);
		}
									
		// Each list holds one entry. The icon sprite, the amount and the type stay at the same
		// index.
		result.SetData(title, missionDescription, "icon", new List<string>() { rewardSpriteName }, new List<double>() { missionInfo.m_rewardAmount }, new List<MB_SHOP_TYPE_ITEM>() { missionInfo.m_rewardType }, string.Empty);

        return result;
    }

	public MBBasicBtnPopupWithIcon PushRewardNoticePopup(MBRewardInfo data, string senderUID, Transform parent)
	{
		var request = new MBUIStateMessage(MBBasicBtnPopupWithIcon.StateName);
		var result = (MBBasicBtnPopupWithIcon)PushState(request);
		
		result.transform.parent = parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;

		FMItemTypeInfo itemTypeInfo = null;
		
		string rewardSpriteName = string.Empty;

		// Unlike the mission popup there is no fallback: the sprite name stays empty when the type
		// is missing from the table or its entry is null.
		if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data.itemType))
		{
			itemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)data.itemType];
			if (itemTypeInfo != null) {
				rewardSpriteName = FMPackageIconData.GetIconSpriteNameById(itemTypeInfo.nIconID);
			}
		}
									
		// senderUID is passed as the last argument, where the other reward popups pass an empty
		// string.
		result.SetData(MBText.popup_mail_title, MBText.popup_mail_descrition, "icon", new List<string>() { rewardSpriteName }, new List<double>() { data.amount }, new List<MB_SHOP_TYPE_ITEM>() { data.itemType }, senderUID);

		return result;
	}	

    public MBBasicBtnPopupWithIcon PushRewardGoldLabelCollection(Transform parent, string _strDesc, Dictionary<MB_SHOP_TYPE_ITEM, int> _rewardDic)
    {
        var request = new MBUIStateMessage(MBBasicBtnPopupWithIcon.StateName);
        var result = (MBBasicBtnPopupWithIcon)PushState(request);

        result.transform.parent = parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

        List<string>                list_RewardIconSp   = new List<string>();
        List<double>                list_RewardCnt      = new List<double>();
        List<MB_SHOP_TYPE_ITEM>     list_RewardType     = new List<MB_SHOP_TYPE_ITEM>();

        // Walks the reward dictionary in its enumeration order, which the Dictionary type does not
        // define.
        Dictionary<MB_SHOP_TYPE_ITEM, int>.Enumerator itr = _rewardDic.GetEnumerator();

        while (itr.MoveNext())
        {
			// A reward whose type is missing from the item table, or whose entry is null, is left
			// out entirely. This keeps the three lists the same length and aligned by index.
			if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)itr.Current.Key))
			{
				FMItemTypeInfo itemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)itr.Current.Key];

				if (itemTypeInfo != null) {
					list_RewardIconSp.Add(FMPackageIconData.GetIconSpriteNameById(itemTypeInfo.nIconID));
					list_RewardCnt.Add(itr.Current.Value);
					list_RewardType.Add(itr.Current.Key);
				}
			}
        }

        result.SetData(MBText.goldlabel_success, _strDesc, "icon", list_RewardIconSp, 
            list_RewardCnt, list_RewardType, string.Empty);
        // Turns on the extra guide label and sets its text after SetData, so SetData does not
        // overwrite it.
        result.RewardGuide.enabled = true;
        result.RewardGuide.text = MBText.goldlabel_mailbox;

        return result;
    }

	public MBBasicBtn2Popup PushPopupBasic2Btn(string title, string desc, string strBtn0, string strBtn1, bool isSystemPopup = false, bool isXButtonType = false)
    {
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2Popup.StateName);

        requestData.SetData(0, title);
        requestData.SetData(1, desc);
        requestData.SetData(3, strBtn0);
		// Slot 3 holds the first button label and slot 6 the second.
		requestData.SetData(6, strBtn1);

		MBBasicBtn2Popup result = (MBBasicBtn2Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		if(result != null)
		{
			// SetType is called only when the push succeeded. isXButtonType is passed straight
			// through.
			result.SetType(isXButtonType);
		}

		if(isSystemPopup)
		{
			SetSystemPopupForBasicN(result);
		}


		return result;
    }

	public MBBasicBtn2PopupWithInApp PushPopupBasic2BtnWithInApp(string title, string desc)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2PopupWithInApp.StateName);
		
		requestData.SetData(0, title);
		requestData.SetData(1, desc);
		requestData.SetData(3, MBText.button_Confirm);
		requestData.SetData(6, MBText.button_Cancel);

		MBBasicBtn2PopupWithInApp result = (MBBasicBtn2PopupWithInApp)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// This popup is always set up as a system popup on layer 31.
		result.SetType(false);
		
		SetSystemPopupForBasicN(result);
		
		return result;
	}

	public MBBasicBtn2PopupWithoutTitle PushPopupBasic2BtnWithoutTitle(string desc, bool isSystemPopup = false)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2PopupWithoutTitle.StateName);
		
		// The title slot gets a single space instead of a title.
		requestData.SetData(0, " ");
		requestData.SetData(1, desc);
		requestData.SetData(3, MBText.button_Yes);
		requestData.SetData(6, MBText.button_No);


		MBBasicBtn2PopupWithoutTitle result = (MBBasicBtn2PopupWithoutTitle)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		if(isSystemPopup)
		{
			SetSystemPopupForBasicN(result);
		}

		return result;
	}

	public MBBasicBtn2Popup PushPopupBasic2BtnAndBuff(string title, string desc, string strBtn0, string strBtn1, string strDescription, List<int> listBuff, bool isSystemPopup = false)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2AndBuffPopup.StateName);
		
		requestData.SetData(0, title);
		requestData.SetData(1, desc);
		requestData.SetData(3, strBtn0);
		requestData.SetData(6, strBtn1);
		// Slot 8 holds the buff id list and slot 9 the extra description. The popup is returned as
		// its base type MBBasicBtn2Popup.
		requestData.SetData<List<int>>(8, listBuff);
		requestData.SetData(9, strDescription);
		

		MBBasicBtn2AndBuffPopup result = (MBBasicBtn2AndBuffPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		if(isSystemPopup)
		{
			SetSystemPopupForBasicN(result);
		}

		return result;
	}

	public MBBasicBtn2AndInvitePopup PushPopupBasic2BtnAndInvite(string title, string desc, string strBtnInvite)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2AndInvitePopup.StateName);
		
		requestData.SetData(0, title);
		requestData.SetData(1, desc);
		requestData.SetData(3, MBText.button_Yes);
		requestData.SetData(6, MBText.button_No);
		// Slot 8 holds the label of the invite button.
		requestData.SetData(8, strBtnInvite);
		
		
		MBBasicBtn2AndInvitePopup result = (MBBasicBtn2AndInvitePopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		return result;
	}

	public MBBasicBtn2Popup PushPopupBasic2BtnOkOrCancel(string title, string desc, bool isSystemPopup = false, bool showCloseBtn = false)
    {
        // Confirm and Cancel labels. showCloseBtn is what selects the X-button type in
        // PushPopupBasic2Btn.
        return PushPopupBasic2Btn(title, desc, MBText.button_Confirm, MBText.button_Cancel, isSystemPopup, showCloseBtn);
    }

	public MBBasicBtn2Popup PushPopupBasic2BtnYesOrNo(string title, string desc, bool isSystemPopup = false)
    {
		// Yes and No labels, without the X-button type.
		return PushPopupBasic2Btn(title, desc, MBText.button_Yes, MBText.button_No, isSystemPopup, false);
    }

	public MBBasicBtn6Popup PushPopupBasic6BtnAutoClose(string title, string desc, bool breakOut = true, float fTimer = 1.0f)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn6Popup.StateName);

        requestData.SetData(0, title);
        requestData.SetData(1, desc);

		MBBasicBtn6Popup result = (MBBasicBtn6Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
        // breakOut decides whether the timer closes the popup. A click on the background closes it
        // either way.
        result.m_blnAutoClose = breakOut;
        result.m_fCloseTime = fTimer;
        result.m_onClickBackground = result.CloseStart;
        return result;
    }

	public MBBasicBtn6Popup PushPopupBasic6BtnAutoClose_Ingame(string title, string desc, bool autoClose = true, float fTimer = 1.0f)
	{
		// Refuses with null when a popup with this prefab's last path segment is anywhere in the
		// stack, not just on top.
		if (MBUIStateManager.Instance.IsLoadedPopup(MBBasicBtn6Popup.StateName_01))
			return null;

		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn6Popup.StateName_01);

		requestData.SetData(0, title);
		requestData.SetData(1, desc);

		MBBasicBtn6Popup result = (MBBasicBtn6Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		result.m_blnAutoClose = autoClose;
		result.m_fCloseTime = fTimer;
		result.m_onClickBackground = result.CloseStart;
		return result;
	}

	public MBBasicBtn6Popup PushPopupBasic6BtnAutoClose_NoSkillSelect(string title, string desc, bool autoClose, float fTimer = 1.0f)
	{
		// Same guard as the in-game variant, but for the StateName_02 prefab.
		if (MBUIStateManager.Instance.IsLoadedPopup(MBBasicBtn6Popup.StateName_02))
			return null;
		
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn6Popup.StateName_02);
		
		requestData.SetData(0, title);
		requestData.SetData(1, desc);
		
		MBBasicBtn6Popup result = (MBBasicBtn6Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		result.m_blnAutoClose = autoClose;
		result.m_fCloseTime = fTimer;
		result.m_onClickBackground = result.CloseStart;
		return result;
	}

	public MBDownloadCDNPopup PushPopupDownloadCDN(Transform _parent)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBDownloadCDNPopup.StateName);
		
		MBDownloadCDNPopup result = (MBDownloadCDNPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		
		// The popup is reparented under the caller's transform before its scale and position are
		// reset.
		result.transform.parent = _parent;
		result.transform.localScale = Vector3.one;
		result.transform.localPosition = Vector3.zero;
		
		return result;
	}

    public FMCoupleRegist PushPopupCopleRegist(Action callback = null)
    {
        // When a popup with this name is already stacked, nothing new is pushed and null is
        // returned, so callers cannot tell "already open" apart from a failed push.
        MBUIState openPopup = Instance.GetLoadedPopup(FMCoupleRegist.StateName);
        FMCoupleRegist result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(FMCoupleRegist.StateName);
            // The as cast gives null when the pushed state is not an FMCoupleRegist.
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as FMCoupleRegist;
        }

        return result;
    }

    public FMCoupleConfirm PushPopupCoupleConfirm(Action callback = null)
    {
        // Same reuse guard as PushPopupCopleRegist.
        MBUIState openPopup = Instance.GetLoadedPopup(FMCoupleConfirm.StateName);
        FMCoupleConfirm result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(FMCoupleConfirm.StateName);
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as FMCoupleConfirm;
        }

        return result;
    }

    public FMCoupleGuide PushPopupCoupleGuide(Action callback = null)
    {
        // Refuses a second guide while one is stacked.
        MBUIState openPopup = Instance.GetLoadedPopup(FMCoupleGuide.StateName);
        FMCoupleGuide result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(FMCoupleGuide.StateName);
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as FMCoupleGuide;
        }

        return result;
    }

    public FMCoupleMyprofile PushPopupCoupleMyprofile(Action callback = null)
    {
        // Refuses a second profile popup while one is stacked.
        MBUIState openPopup = Instance.GetLoadedPopup(FMCoupleMyprofile.StateName);
        FMCoupleMyprofile result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(FMCoupleMyprofile.StateName);
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as FMCoupleMyprofile;
        }

        return result;
    }

    public FMCoupleInvite PushPopupCoupleInvite(Action callback = null)
    {
        // Unlike the other couple popups, this one has no guard against being open already and is
        // pushed every time.
        MBUIStateMessage requestData = new MBUIStateMessage(FMCoupleInvite.StateName);
        FMCoupleInvite result = (FMCoupleInvite)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        return result;
    }

    public FMCoupleInvite isOpenPopupCoupleInviteRequestMode()
    {
		MBUIState openPopup = Instance.GetLoadedPopup(FMCoupleInvite.StateName);

		// Returns the open invite popup only when it is in request mode. Otherwise it returns
		// null.
		if (null != openPopup) {
			FMCoupleInvite popup = openPopup as FMCoupleInvite;
			if (popup.isRequestMode()) {
				return popup;
			}
		}
		return null;
    }

	public bool isOpenGiftSlot()
	{
		MBUIState openPopup = Instance.GetLoadedPopup(FMGiftSlot.StateName);

		if (null != openPopup) {
			FMGiftSlot popup = openPopup as FMGiftSlot;
			// Being stacked is not enough: the popup must also be active and enabled to count as
			// open.
			if (null != popup && popup.isActiveAndEnabled) {
				return true;
			}
		}
		return false;
	}

	public SpeedModeGuide PushPopupSpeedModeGuide(bool isAuto)
    {
        MBUIState openPopup = Instance.GetLoadedPopup(SpeedModeGuide.StateName);
        SpeedModeGuide result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(SpeedModeGuide.StateName);
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as SpeedModeGuide;
            // m_isAuto is set only on a new popup. When one is already open, nothing changes and
            // null comes back.
            result.m_isAuto = isAuto;
        }

        return result;
    }

    public FMCompetitionGuide PushPopupCompetitionGuide(bool isAuto)
    {
        MBUIState openPopup = Instance.GetLoadedPopup(FMCompetitionGuide.StateName);
        FMCompetitionGuide result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(FMCompetitionGuide.StateName);
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as FMCompetitionGuide;
            // Same pattern as the speed mode guide: one instance at a time, configured right after
            // the push.
            result.m_isAuto = isAuto;
        }

        return result;
    }

    public SaleFriendsPopup PushPopupSaleFriendsPopup(Transform _parent)
    {
        // The lookup path and the pushed path are the same string, so the name guard matches this
        // prefab.
        MBUIState openPopup = Instance.GetLoadedPopup(MBResConst.UI_POPUP_PATH + "Popup_sale_friend");
        SaleFriendsPopup result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(MBResConst.UI_POPUP_PATH + "Popup_sale_friend");
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as SaleFriendsPopup;
            result.transform.parent = _parent;
            result.transform.localPosition = Vector3.zero;
            result.transform.localScale = Vector3.one;

            // Initialised only after being reparented and reset under _parent.
            result.InitSalePopup();
        }

        return result;
    }

    public SaleNationSkillPopup PushPopupSaleNationSkillPopup(Transform _parent)
    {
        MBUIState openPopup = Instance.GetLoadedPopup(MBResConst.UI_POPUP_PATH + "Popup_sale_skill");
        SaleNationSkillPopup result = null;

        if (openPopup == null)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(MBResConst.UI_POPUP_PATH + "Popup_sale_skill");
            result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as SaleNationSkillPopup;
            result.transform.parent = _parent;
            result.transform.localPosition = Vector3.zero;
            result.transform.localScale = Vector3.one;

            // Same sequence as the friends sale popup: guard, push, reparent, then InitSalePopup.
            result.InitSalePopup();
        }

        return result;
    }

    public bool isOpenPopupInviteFriends()
    {
        PopUpInviteFriends popupInviteFri = Instance.GetLoadedPopup(PopUpInviteFriends.StateName) as PopUpInviteFriends;

        // Counts as open only when the popup is stacked and also active and enabled.
        if (popupInviteFri != null && popupInviteFri.isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    
    public PopUpMission PushPopupTodayMission(bool isStampAni, int page, Transform parent, Action callback = null, bool isMoveTab = false, bool bDeepLink = false)
    {
        MBUIState openPopup = Instance.GetLoadedPopup(PopUpMission.StateName);
        PopUpMission result = null;

        // A new popup is pushed and configured. An open one is reused, and only its page changes.
        if (openPopup == null)
        {
            var request = new MBUIStateMessage(PopUpMission.StateName);
            result = PushState(request) as PopUpMission;

            result.transform.parent = parent;
            result.transform.localPosition = Vector3.zero;
            result.transform.localScale = Vector3.one;

            result.SetData(isStampAni, page, callback, isMoveTab, bDeepLink);

			if (bDeepLink)
			{
				int cnt = result.DeepLinkCnt;
				// Deep-link popups stack above a base depth in steps of 100 per DeepLinkCnt. A
				// count of 2 adds 200 to MBConst.DEFAULT_DEEP_LINK_PANEL_DEPTH.
				int depth = MBConst.DEFAULT_DEEP_LINK_PANEL_DEPTH + cnt * 100;				
				result.UpdatePanelDepth(depth, MBConst.DEFAULT_DEEP_LINK_SORTINGORDER);
			}
			else
			{
            	// Without a deep link the panel depth is fixed at 100, which replaces the depth
            	// PushState assigned.
            	result.UpdatePanelDepth(100);
			}
        }
        else
        {
            result = openPopup as PopUpMission;
            // Only the page is updated. SetData and the depth are not applied again to the open
            // popup.
            result.SetPage(page);
        }

        return result;
    }

    public PopUpOption PushPopupOption(Transform _parent, Action callback = null)
    {
        var request = new MBUIStateMessage(PopUpOption.StateName);
        PopUpOption option = PushState(request) as PopUpOption;

        option.transform.parent = _parent;
        option.transform.localScale = Vector3.one;
        option.SetData(callback);
        // The fixed depth 100 replaces the 200-per-level depth that PushState set.
        option.UpdatePanelDepth(100);

        return option;
    }

	public PopUpCreadit PushPopupCreadit()
	{
		var request = new MBUIStateMessage(PopUpCreadit.StateName);
		PopUpCreadit Creadits = PushState(request) as PopUpCreadit;
		
		return Creadits;
	}

    public FMPopupGameMode PushPopupGameMode(Transform _parent)
    {
        var request = new MBUIStateMessage(FMPopupGameMode.StateName);
        FMPopupGameMode gameMode = PushState(request) as FMPopupGameMode;
        // The parent is handed to the popup's own SetInfo instead of being assigned here.
        gameMode.SetInfo(_parent);

        return gameMode;
    }

	public FMPopupMoneyShop PushPopupMoneyShop(bool bRefillPopup = false)
	{
		var request = new MBUIStateMessage(FMPopupMoneyShop.StateName);
		FMPopupMoneyShop popupMoneyShop = PushState(request) as FMPopupMoneyShop;
		// Depth 600 replaces the push depth before SetData runs.
		popupMoneyShop.UpdatePanelDepth(600);
        popupMoneyShop.SetData(bRefillPopup);
		// Calls TopMenuControl(true, true) as part of opening the money shop.
		MBTopInfomation.Instance.TopMenuControl(true, true);
				
		return popupMoneyShop;
	}

    public FMPopupRating PushPopupRating(Transform _parent)
    {
        var request = new MBUIStateMessage(FMPopupRating.StateName);
        FMPopupRating popupRating = PushState(request) as FMPopupRating;
        // The parent goes to Setdata, which handles any reparenting.
        popupRating.Setdata(_parent);

        return popupRating;
    }

    public Popup_Achievement PushPopupAchievement(MBMissionData missionData, Action callback)
    {
        var request = new MBUIStateMessage(Popup_Achievement.StateName);
        Popup_Achievement result = PushState(request) as Popup_Achievement;
        // The callback is passed to the popup's SetData.
        result.SetData(missionData, callback);

        return result;
    }

	public PopUpMailBox PushPopupMailBox(Transform parent, Action callback)
	{
		// Built from the bundle in-game path rather than UI_POPUP_PATH.
		string path = string.Format("{0}PopUpMailBox", MBResConst.BUNDLE_INGAME_CONST_PATH);
		var request = new MBUIStateMessage(path);
		PopUpMailBox result = PushState(request) as PopUpMailBox;
		
		result.transform.parent = parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		result.SetData(callback);
		// Fixed depth 100 after SetData.
		result.UpdatePanelDepth(100);
		
		return result;
	}

	public IEnumerator PushPopupInviteFriends(Transform _parent, Action callback, int page = -1, bool bDeepLink = false)
	{
		// An open invite popup is removed at once, and a fresh one always replaces it.
		MBUIState openPopup = Instance.GetLoadedPopup(PopUpInviteFriends.StateName);
		if (openPopup != null)
		{
			(openPopup as PopUpInviteFriends).RemoveImmediate();
		}

		// An iterator method runs none of this until the caller starts it as a coroutine or calls
		// MoveNext. All of the setup then happens on the first step, before the single yield.
		var request = new MBUIStateMessage(PopUpInviteFriends.StateName);
		var popup = PushState(request) as PopUpInviteFriends;
		popup.transform.parent = _parent;
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		popup.SetData(page, callback);
        // Turns touch under popups back on right after PushState turned it off.
        MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
		// Records this popup as the main frame's current popup.
		MBMainFrame.m_curPopUp = popup;

		// Same deep-link depth rule as PushPopupTodayMission. Otherwise the depth is fixed at 100.
		if (bDeepLink)
		{
			int cnt = popup.DeepLinkCnt;
			int depth = MBConst.DEFAULT_DEEP_LINK_PANEL_DEPTH + cnt * 100;				
			popup.UpdatePanelDepth(depth, MBConst.DEFAULT_DEEP_LINK_SORTINGORDER);
		}
		else
		{
			popup.UpdatePanelDepth(100);
		}

		yield return null;
	}
    
    public Popup_UserLevelUp PushPopupUserLevelUp(bool isLevelUp, Action callback, int uiRootSorting = 0)
    {
        // When there is no level-up, the callback runs at once and no popup is made.
        if (!isLevelUp)
        {
            if (callback != null)
                callback();

            return null;
        }

        // An empty dictionary with room for one entry goes into the message.
        var data = new Dictionary<int, object>(1);

        var request = new MBUIStateMessage(Popup_UserLevelUp.StateName, data);
        // Tagged IngameResultLevelUp, so IsLoadPopup can find this popup by type.
        Popup_UserLevelUp result = PushState(request, FM_COMMON_POPUPTYPE.IngameResultLevelUp) as Popup_UserLevelUp;
        result.SetData(callback, uiRootSorting);

        return result;

    }

    public Popup_ChannelChange PushPopupChannelChange(bool isChannelChange, int oldChannel, Action callback)
    {
        // Same shortcut as the level-up popup: no channel change means the callback runs
        // immediately and the result is null.
        if (!isChannelChange)
        {
            if (callback != null)
                callback();

            return null;
        }

		// Picks the prefab from MBGamePlayManager's m_bGradeUp flag. Both prefabs are driven
		// through Popup_ChannelChange.
		string stateName = (MBGamePlayManager.Instance().m_bGradeUp ? Popup_ChannelChange.StateName : Popup_ChannelChange.StateName_01);
		
        var request = new MBUIStateMessage(stateName);
        Popup_ChannelChange result = PushState(request) as Popup_ChannelChange;
        result.SetData(oldChannel, callback);

        return result;
    }

    public Popup_ChannelSafeMoney PushPopupChannelSafeMoney(bool InSafeMoney, int openChannel, double oldMoney, double money, double oldSafeMoney, double safeMoney, Action callback)
    {
        string stateName = Popup_ChannelSafeMoney.StateName;

        var request = new MBUIStateMessage(stateName);
        Popup_ChannelSafeMoney result = PushState(request) as Popup_ChannelSafeMoney;
        // The bool picks the eIN or eOUT mode. The money values are passed through unchanged.
        result.SetData(InSafeMoney ? Popup_ChannelSafeMoney.ePopupMode.eIN : Popup_ChannelSafeMoney.ePopupMode.eOUT,
            openChannel, oldMoney, money, oldSafeMoney, safeMoney, callback);

        return result;
    }

    public Popup_ChannelRestore PushPopupChannelRestore(MBShopItem itemInfo, int repairChannel, Action<bool> callback)
    {
		string stateName = Popup_ChannelRestore.StateName;
        
        var request = new MBUIStateMessage(stateName);
        Popup_ChannelRestore result = PushState(request) as Popup_ChannelRestore;
        // Same class as PushPopupChannelPass, but with the StateName prefab and eAllInCare mode.
        result.SetData(Popup_ChannelRestore.ePopupMode.eAllInCare, repairChannel, itemInfo, callback);

        return result;
    }

	public Popup_ChannelRestore_2 PushPopupChannelRestore_2(List<MBShopItem> itemInfos, int repairChannel, Action<bool> callback)
	{
		string stateName = Popup_ChannelRestore_2.StateName;

		var request = new MBUIStateMessage(stateName);
		Popup_ChannelRestore_2 result = PushState(request) as Popup_ChannelRestore_2;
		// Takes a list of shop items, unlike the single-item Popup_ChannelRestore.
		result.SetData(repairChannel, itemInfos, callback);
		
		return result;
	}

	public Popup_ChannelRestore PushPopupChannelPass(MBShopItem itemInfo, int repairChannel, Action<bool> callback)
	{
		string stateName = Popup_ChannelRestore.StateName_2;
		
		var request = new MBUIStateMessage(stateName);
		Popup_ChannelRestore result = PushState(request) as Popup_ChannelRestore;
		// Reuses the Popup_ChannelRestore class with the StateName_2 prefab and ePassPort mode.
		result.SetData(Popup_ChannelRestore.ePopupMode.ePassPort, repairChannel, itemInfo, callback);
		
		return result;
	}

	public Popup_BuyIn PushPopupBuyIn(Action callback = null)
	{
		string stateName = Popup_BuyIn.StateName;
		
		var request = new MBUIStateMessage(stateName);
		Popup_BuyIn result = PushState(request) as Popup_BuyIn;
		// The overload without a percentage calls the one-argument SetData.
		result.SetData(callback);
		
		return result;
	}

	public Popup_BuyIn PushPopupBuyIn(int ablePercent, Action callback = null)
	{
		string stateName = Popup_BuyIn.StateName;
		
		var request = new MBUIStateMessage(stateName);
		Popup_BuyIn result = PushState(request) as Popup_BuyIn;
		// Same prefab as the other overload. ablePercent goes through the two-argument SetData.
		result.SetData(ablePercent, callback);
		
		return result;
	}

    public Popup_BuildingCollection PushPopupChannelInfo(Transform parent, int channelLevel, List<ChannelInfo> channelList)
    {
        // The full prefab path is built from UI_POPUP_PATH and a fixed file name.
        string path = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_building_collection_0629");
        var request = new MBUIStateMessage(path);
        Popup_BuildingCollection result = PushState(request) as Popup_BuildingCollection;

        result.transform.parent = parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        // Sets the info-window mode only after the popup has been placed under parent.
        result.SetInfoWndMode(channelLevel, channelList);

        return result;
    }

    public FMLandMarkCollectionPopup PushPopupBuildingCollection(Transform parent)
    {
        // Same path building as PushPopupChannelInfo, with a different prefab and class.
        string path = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_building_collection_190318");
        var request = new MBUIStateMessage(path);
        FMLandMarkCollectionPopup result = PushState(request) as FMLandMarkCollectionPopup;

        result.transform.parent = parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        result.InitLandMarkCollection();

        return result;
    }

    public FMGoldLabelCollectionPopup PushPopupGoldLabelCollection(string _strPath, Transform _parent)
    {
        // The caller supplies the full prefab path.
        var request = new MBUIStateMessage(_strPath);
        FMGoldLabelCollectionPopup result = PushState(request) as FMGoldLabelCollectionPopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        result.InitGoldLabelCollection();

        return result;
    }

    public Popup_FriendsCollection PushPopupFriendsInfo(string _strPath, Transform _parent)
    {
        // Same as the gold-label collection: the caller's path, then reparent and init.
        var request = new MBUIStateMessage(_strPath);
        Popup_FriendsCollection result = PushState(request) as Popup_FriendsCollection;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        result.InitFriendCollection();

        return result;
    }

    public Popup_UserInfo PushPopupUserInfo(MBChessMan chessMan)
    {
		var request = new MBUIStateMessage(Popup_UserInfo.StateName);
		Popup_UserInfo result = PushState(request) as Popup_UserInfo;
        
		// Without a chess man the popup is pushed but SetData is not called.
		if (chessMan != null)
		{
			result.SetData(chessMan);
		}

		return result;
    }

    public MBDailyBonusPopup PushPopupDailyBonusPopup(int set, int day, bool isStampAni)
    {
        var request = new MBUIStateMessage(MBDailyBonusPopup.StateName);
        
        request.SetData(0, set);
        request.SetData(1, day);
        // Slot 2 is VIP only when VIP is open and the user is VIP. Every other case gets Default.
        if(MBGlobal.Instance().IsOpenVIP)
            request.SetData(2, MBGlobal.Instance().IsVIP ? MBAttendData.DataType.VIP : MBAttendData.DataType.Default);
        else
            request.SetData(2, MBAttendData.DataType.Default);
        var result = (MBDailyBonusPopup)PushState(request);
        // Positioning depends on whether the stamp animation will play.
        result.SetPos(isStampAni);
        return result;
    }

	public MBBuyDicePopup PushPopupBuyDicePopup(bool isGold, MBDiceData diceData, NetResponse closeCB)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBuyDicePopup.StateName);
		
		MBBuyDicePopup result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as MBBuyDicePopup;
		// closeCB is passed to the popup's SetData.
		result.SetData(isGold, diceData, closeCB);
		return result;
	}

    public Popup_DiceMission PushPopupDiceMissionPopup(MBDiceData diceData, Action callback)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(Popup_DiceMission.StateName);
        Popup_DiceMission result = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as Popup_DiceMission;
        // Dice data and the callback go to SetData right after the push.
        result.SetData(diceData, callback);

        return result;
    }

	public FMShopPresent PushPopupShopPresent(MBShopItem _item, MBUIStoreGem storeGem)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(FMShopPresent.StateName);
		FMShopPresent popupPresent = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as FMShopPresent;
		popupPresent.SetItem(_item, storeGem);
		
		// Moved under the main frame's child named "GlobalUI", found by name at call time.
		popupPresent.transform.parent = MBGlobal.Instance().m_MainFrame.transform.Find("GlobalUI");
		popupPresent.transform.localScale = Vector3.one;
		// Depth 4500 with sorting order 6 replaces the push depth.
		popupPresent.UpdatePanelDepth(4500, 6);
		
		return popupPresent;
	}

	public Popup_Event_02_List PushPopupComeBackFriendsList()
    {
		MBUIStateMessage requestData = new MBUIStateMessage(Popup_Event_02_List.StateName_01);
		Popup_Event_02_List popupPresent = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as Popup_Event_02_List;
		
		// Same GlobalUI parent as the shop present popup, but the depth stays as pushed.
		popupPresent.transform.parent = MBGlobal.Instance().m_MainFrame.transform.Find("GlobalUI");
		popupPresent.transform.localScale = Vector3.one;
		
		return popupPresent;
    }

    public Popup_RankingUp PushPopupRankingUp()
    {
        MBUIStateMessage requestData = new MBUIStateMessage(Popup_RankingUp.StateName);
        // Pushed with no extra setup.
        Popup_RankingUp popup = PushState(requestData, FM_COMMON_POPUPTYPE.Null) as Popup_RankingUp;
        return popup;
    }

	public MBImageNoticePopup PushPopupImageNotice(MBNoticeInfo noticeInfo)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBImageNoticePopup.StateName);
		MBImageNoticePopup popup = (MBImageNoticePopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// The notice data is assigned after the push.
		popup.noticeInfo = noticeInfo;

		return popup;
	}

    public MBCardInfoPopupAdded PushCardInfoPopupAdded(MBInfoCard objCard, MBUIBuildingCardInventory inventory = null, bool skipDuplicate = false)
    {
        // Unless skipDuplicate is set, nothing is pushed when the top popup already has this name.
        if(!skipDuplicate && IsDuplicatePopup(MBCardInfoPopupAdded.StateName))
            return null;

        MBUIStateMessage requestData = new MBUIStateMessage(MBCardInfoPopupAdded.StateName);
		
		var popup = (MBCardInfoPopupAdded)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// The skill buy button shows only in the _021_CARD_DECK scene.
		popup.visibleSkillBuyButton = MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._021_CARD_DECK;
		
		if(objCard != null)
		{
			popup.StartPopup(objCard);
			popup.SetLevelUpTag(objCard.isLVUPTag, true);
			popup.SetNewTag(objCard.isNewTag);
			
			// The level-up and new tags are cleared on the card after they have been shown, so
			// they appear only once.
			objCard.isLVUPTag = false;
			objCard.isNewTag = false;
		}
		
		popup.inventory 		= inventory;

        return popup;
    }

	public MBCardInfoPopupAdded PushCardInfoPopupAddedSkill(MBInfoCard objCard, MBUIBuildingCardInventory inventory = null, Action onSkillUp = null)
    {
		// Refuses when the top popup is already this skill variant. There is no skip option here.
		if(IsDuplicatePopup(MBCardInfoPopupAdded.StateName_01))
            return null;

		MBUIStateMessage requestData = new MBUIStateMessage(MBCardInfoPopupAdded.StateName_01);
		
		var popup = (MBCardInfoPopupAdded)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		popup.visibleSkillBuyButton = MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._021_CARD_DECK;
		
		popup.StartPopup(objCard);
		popup.SetLevelUpTag(objCard.isLVUPTag, true);
		popup.SetNewTag(objCard.isNewTag);
		popup.onSkillUp = onSkillUp;
		// Unlike the plain variant, this one also shows the money bar and takes an onSkillUp
		// callback.
		popup.visibleMoneyBar = true;
		
		objCard.isLVUPTag = false;
		objCard.isNewTag = false;
		popup.inventory 		= inventory;
		
		return popup;
    }

	public MBCharacterInfoPopupAdded PushCharacterInfoPopupAdded(MBInfoCharacterData infoCharacterData, MBInfoCharacterData infoCharacterDataBefore, bool applyAnimation = true)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBCharacterInfoPopupAdded.StateName);

		var popup = (MBCharacterInfoPopupAdded)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		// With animation, PlayLevelUp compares the before and after data. Without it, the popup
		// shows the final data and hides the level-up effect.
		if(applyAnimation)
		{
			popup.PlayLevelUp(infoCharacterData, infoCharacterDataBefore);
		}
		else
		{
			popup.UpdateInfo(infoCharacterData);
			
			if(popup.objLevelUpEffect != null)
			{
				popup.objLevelUpEffect.SetActive(false);
			}
		}

		return popup;
	}

	public MBCharacterInfoPopupUpdate PushCharacterInfoPopupUpdate(MBInfoCharacterData infoCharacterData, MBInfoCharacterData infoCharacterDataBefore, bool applyAnimation = true)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBCharacterInfoPopupUpdate.StateName);
		
		var popup = (MBCharacterInfoPopupUpdate)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// Always opens on page 0. The character data arguments are not applied here.
		popup.SetPage(0);

		if(!applyAnimation)
		{
			if(popup.objLevelUpEffect != null)
			{
				popup.objLevelUpEffect.SetActive(false);
			}
		}

        return popup;
    }

	public MBBuildingArrangementResultPopup PushBuildingArrangementResultPopup(MBUtilBuilding.ArrangeResult[] results)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingArrangementResultPopup.StateName);
		
		var result = (MBBuildingArrangementResultPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// The arrangement results go straight into UpdateInfo.
		result.UpdateInfo(results);
		
		return result;
	}

    public MBFriendRequestPopup PushFriendRequest()
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBFriendRequestPopup.StateName);
        var result = (MBFriendRequestPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
        // Same prefab as PushFriendInvite, switched to REQUEST mode.
        result.SetSNSMessageType(MB_SNS_MESSAGE_TYPE.REQUEST);

        return result;
    }

	public MBFriendRequestPopup PushFriendInvite()
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBFriendRequestPopup.StateName);
		var result = (MBFriendRequestPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// Same prefab as PushFriendRequest, switched to INVITE mode.
		result.SetSNSMessageType(MB_SNS_MESSAGE_TYPE.INVITE);
		
		return result;
	}

	public MBInputNamePopup PushInputNamePopup(string title, string desc, string text)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBInputNamePopup.StateName);
		
		requestData.SetData(0, title);
		requestData.SetData(1, desc);
		requestData.SetData(3, MBText.button_Confirm);
		// Slot 6 carries the text for the input field.
		requestData.SetData(6, text);

		var popup = (MBInputNamePopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		return popup;
	}

	public MBInputNameChangePopup PushInputNameChangePopup(string title, string desc, string text, int price)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBInputNameChangePopup.StateName);
		
		requestData.SetData(0, title);
		requestData.SetData(1, desc);
		// Slot 3 carries the price as a string, where other popups use a button label. The popup
		// is then set up as a system popup.
		requestData.SetData(3, price.ToString());
		requestData.SetData(6, text);
		
		var popup = (MBInputNameChangePopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		SetSystemPopupForBasicN(popup);
		return popup;
	}

    public MBCharPreviewPopup PushCharPreviewPopup(MBCharacterData charData)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBCharPreviewPopup.StateName);
        // The character data object itself goes into slot 0.
        requestData.SetData(0, charData);

        var popup = (MBCharPreviewPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
        return popup;
    }

    public MBDicePreviewPopup PushDicePreviewPopup(MBDiceData dice, int lv)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBDicePreviewPopup.StateName);
        requestData.SetData(0, dice);
        // Slot 0 holds the dice data and slot 1 holds the level.
        requestData.SetData(1, lv);

        var popup = (MBDicePreviewPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
        return popup;
    }

    public void PushNotice(MB_NOTICE_TYPE type, string title, string message, Action onAction, Action onNonAction)
    {
        switch(type)
        {
        case MB_NOTICE_TYPE.NOTICE:
            // A NOTICE uses left-aligned text at size 30, with scrolling, system and large options
            // on. Its single button runs onNonAction.
            MBBasicBtn1Popup popup0 = PushPopupBasic1BtnOk(title, message, (int) NGUIText.Alignment.Left, 30, true, true, true);
            popup0.m_onBtn0 = onNonAction;
            break;
            
        case MB_NOTICE_TYPE.FORCED:
            // A FORCED notice uses centered text at size 34 without scrolling. Its single button
            // runs onAction.
            MBBasicBtn1Popup popup1 = PushPopupBasic1BtnOk(title, message, (int) NGUIText.Alignment.Center, 34, false);
            popup1.m_onBtn0 = onAction;
            break;
            
        case MB_NOTICE_TYPE.INDUCE:
            // An INDUCE notice gives two buttons: the first runs onAction and the second runs
            // onNonAction.
            MBBasicBtn2Popup popup2 = PushPopupBasic2BtnOkOrCancel(title, message);
            popup2.m_onBtn0 = onAction;
            popup2.m_onBtn1 = onNonAction;
            break;
            
        case MB_NOTICE_TYPE.NONE:
            // NONE shows nothing and only runs onNonAction when it is given. Values not listed
            // here do nothing at all.
            if (onNonAction != null)
                onNonAction.Invoke();
            break;
        }
    }

	public MBOpenPackPopup PushOpenPackBuildingPopup(PACK_TYPE packType, List<MBInfoCard> cards)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBOpenPackPopup.StateName);

		requestData.SetData(0, packType);
		// Slot 0 holds the pack type and slot 2 the card list. Slot 1 is not used.
		requestData.SetData(2, cards);
		
		var result = (MBOpenPackPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		
		return result;
	}

    public FMOpenLandMarkPackPopup PushOpenLandMarkPackPopup(PACK_TYPE packType, List<MBInfoCard> cards, Transform _parent, bool _bShop = false)
    {
        string path = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
        var request = new MBUIStateMessage(path);
        FMOpenLandMarkPackPopup result = PushState(request) as FMOpenLandMarkPackPopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        // The pack type, the cards and the shop flag go to InitLandMarkPack after placement.
        result.InitLandMarkPack(packType, cards, _bShop);

        return result;
    }

	public MBOpenPackCharacterPopup PushOpenPackCharPopupV2(PACK_TYPE packType, MBOpenPackCharacterPopup.CharacterPopupType characterPopupType, MBInfoCharacterData infoCharacterData, 
		bool visibleBuyButton = false, int rebuyPrice = 0)
	{
		// Wraps the single character in a one-item list for the list overload.
		List<MBInfoCharacterData> chars = new List<MBInfoCharacterData>();
		chars.Add (infoCharacterData);

		// The parent is the current scene's transform, which must be a Scene100CharacterManageNew.
		var scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene100CharacterManageNew;
		return PushOpenPackCharPopupV2(scene.transform, packType, characterPopupType, chars, visibleBuyButton, rebuyPrice);
	}

	public MBOpenPackCharacterPopup PushOpenPackCharPopupV2(Transform parent, PACK_TYPE packType, MBOpenPackCharacterPopup.CharacterPopupType characterPopupType, 
		List<MBInfoCharacterData> chars, bool visibleBuyButton = false, int rebuyPrice = 0, 
		int next_price = 0, int next_pt = 0, int next_repeat_cnt = 0, int max_order_number = 0, int max_sale_pt = 0, double starttime = 0.0d, double endtime = 0.0d)
	{
        Debug.LogRed("# 캐릭터 뽑기 창 호출");
		MBUIStateMessage requestData = new MBUIStateMessage(MBOpenPackCharacterPopup.StateName);

		var result = (MBOpenPackCharacterPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		result.transform.parent = parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		
		result.PackType = packType;
		// chars[0] is read, so the list must contain at least one character.
		result.InfoCharacterData = chars[0];
		result.ListInfoCharacterData = chars;

		// The buy and price details go only to a popup that has a shopInfomation object.
		if(result.shopInfomation != null)
		{
			result.shopInfomation.rebuyPrice = rebuyPrice;
			result.shopInfomation.visibleBuyButton = visibleBuyButton;

			result.shopInfomation.next_price = next_price;
			result.shopInfomation.next_pt = next_pt;
			result.shopInfomation.next_repeat_cnt = next_repeat_cnt;
			result.shopInfomation.max_order_number = max_order_number;
			result.shopInfomation.max_sale_pt = max_sale_pt;
			result.shopInfomation.starttime = starttime;
			result.shopInfomation.endtime = endtime;
		}
		result.characterPopupType = characterPopupType;
		
		return result;
	}

	public MBTutorialPopup PushTutorialPopup()
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBTutorialPopup.StateName);

		var result = (MBTutorialPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		return result;
	}

	public FMGiftBoxEventPopup PushGiftPopup(Transform _parent, bool bDeepLink = false)
	{
		string path = string.Format("{0}Popup_FriendPoint_new", MBResConst.UI_POPUP_PATH);
		var request = new MBUIStateMessage(path);
		FMGiftBoxEventPopup result = (FMGiftBoxEventPopup)PushState(request);
		
		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;

		if (bDeepLink)
		{
			int cnt = result.DeepLinkCnt;
			int depth = MBConst.DEFAULT_DEEP_LINK_PANEL_DEPTH + cnt * 100;				
			result.UpdatePanelDepth(depth, MBConst.DEFAULT_DEEP_LINK_SORTINGORDER);
		}
		else
		{
			// Without a deep link the depth is 101. A deep link uses the shared deep-link formula
			// instead.
			result.UpdatePanelDepth(101);
		}

		// InitGiftBox runs after the depth is set.
		result.InitGiftBox();
		
		return result;
	}

    public FMGiftBoxInvitePopup PushGiftInvitePopup(Transform _parent, List<MBFriendInfo> _dormantList)
    {
        string path = string.Format("{0}Popup_FriendPoint_invite", MBResConst.UI_POPUP_PATH);
        var request = new MBUIStateMessage(path);
        FMGiftBoxInvitePopup result = PushState(request) as FMGiftBoxInvitePopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        // The dormant friend list is handed to the popup after placement.
        result.InitGiftBoxInvite(_dormantList);

        return result;
    }

	public MBRoulettePopup PushRoulettePopupFPReward(MB_GIFTBOX_TYPE type, MBRewardInfo resultInfo, List<MBRewardInfo> randoms, Action<GameObject, MBRewardInfo> onSet,
		Action onEndAni, Action onFinish)
	{
		MBUIStateMessage requestData;
		
		switch(type)
		{
		// BOX_HIGHER and DIA_HIGHER share the StateName_01 prefab. Every other type uses
		// StateName.
		case MB_GIFTBOX_TYPE.BOX_HIGHER:
		case MB_GIFTBOX_TYPE.DIA_HIGHER:
			requestData = new MBUIStateMessage(MBRoulettePopup.StateName_01);
			break;
		default:
			requestData = new MBUIStateMessage(MBRoulettePopup.StateName);
			break;
		}
		
		var result = (MBRoulettePopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// The callbacks are wired before StartRoulette, so they are in place when the roulette
		// starts.
		result.roulette.m_onFinish = onFinish;
		result.roulette.m_onEndAni = onEndAni;
		
		result.m_onElementSet = onSet;
		
		result.StartRoulette(resultInfo, randoms);
		
		return result;
	}

	public MBRouletteCardPopup PushRouletteCardPopup(MBInfoCard objDestInfoCard, MBInfoCard objMaterial1, List<MBInfoCard> objMaterials, 
	                                                 Action onEndAni, Action onFinish, int bonusPoint = 0, bool nationOnly = false)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBRouletteCardPopup.StateName);
				
		var result = (MBRouletteCardPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		
		// The popup is placed at x = 14000, apart from other UI, before the roulette starts.
		result.transform.localPosition = new Vector3(14000.0F, 0.0F, 0.0F);
		result.roulette.m_onFinish = onFinish;
		result.roulette.m_onEndAni = onEndAni;
		
		result.StartRoulette(objDestInfoCard, objMaterial1, objMaterials, bonusPoint, nationOnly);
		
		return result;
	}

	public MBRouletteCharPopup PushRouletteCharPopup(MBInfoCharacterData objDestInfoCharacter, MB_CARD_GRADE minGrade, Action onEndAni, Action onFinish)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBRouletteCharPopup.StateName);
		
		var result = (MBRouletteCharPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// Same callback order as the other roulettes: wire the callbacks, then start.
		result.roulette.m_onFinish = onFinish;
		result.roulette.m_onEndAni = onEndAni;
		
		result.StartRoulette(objDestInfoCharacter, minGrade);
		
		return result;
	}

    public MBSelectFriendCardPopup PushSelectFriendCardPopup(List<WaitRoomFriendInfo> listWaitRoomFriendInfo)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBSelectFriendCardPopup.StateName);

        var result = (MBSelectFriendCardPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // The friend list is applied right after the push.
        result.SetFriendListinfo(listWaitRoomFriendInfo);

        return result;
    }

    public MBSelectMissionFriendPopup PushSelectMissionFriendPopup()
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBSelectMissionFriendPopup.StateName); 

        // Pushed with no extra setup.
        var result = (MBSelectMissionFriendPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        return result;
    }

    public MBSelectInviteFriendPopup PushInviteFriendFromWaitRoomPopup_New(int slotNum, GameObject objParent, Scene040WaitRoom.FM_WAIT_PLAY_TYPE eWaitType)
    {
        // Opens only in the _040_WAIT_ROOM scene. Everywhere else it returns null and pushes
        // nothing.
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._040_WAIT_ROOM)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(MBSelectInviteFriendPopup.StateName_new);

            var result = (MBSelectInviteFriendPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
            result.transform.parent = objParent.transform;
            result.transform.localScale = Vector3.one;

            result.InitSetting(eWaitType);

            // The slot number is set after InitSetting.
            result.m_slotNum = slotNum;

            return result;
        }

        return null;
    }

	public MBSelectInviteFriendPopup PushInviteFriendFromWaitRoomPopup(int slotNum, int genderType, bool recommend = false)
	{
		// This variant opens only in the _012_WAIT_ROOM scene.
		if(MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
		{
			// A genderType of 0 picks StateName. Any other value picks StateName_Recommend.
			var request = new MBUIStateMessage(genderType == 0 ? MBSelectInviteFriendPopup.StateName : MBSelectInviteFriendPopup.StateName_Recommend);
			var result = PushState(request) as MBSelectInviteFriendPopup;
            result.InitSetting(Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Null);

			result.m_slotNum = slotNum;
						
			return result;
		}

		return null;
	}

    public MBHelpScreenPopup PushHelp(string name)
    {
        // The caller's name is used as the prefab path.
        MBUIStateMessage requestData = new MBUIStateMessage(name);

        var result = (MBHelpScreenPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // Called after the push, so CreateCamera's stack count includes this help popup and its
        // position offset counts it too.
        CreateCamera(MB_CAMERA_LAYER.MB_UI, result.transform);

        return result;
    }

	public MBBasicBtn1Popup PushRefillMoney(bool success, string title, string content, Action onBackGroundClick = null, 
		Action onClose = null, string content0 = "", string spriteName = "")
	{
		MBUIStateMessage requestData;
		// A successful refill uses the StateName_04 prefab and a failed one StateName_03. Both are
		// read as MBBasicBtn1Popup.
		if(success)
		{
			requestData = new MBUIStateMessage(MBBasicBtn1Popup.StateName_04);
		}
		else
		{
			requestData = new MBUIStateMessage(MBBasicBtn1Popup.StateName_03);
		}
		
		requestData.SetData(0, title);
		requestData.SetData(1, content);
		requestData.SetData(4, content0);
		requestData.SetData(5, spriteName);
		requestData.SetData(3, MBText.button_Confirm);
		
		var result = (MBBasicBtn1Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// z = -1 places the popup slightly toward the camera.
		result.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
		result.onClose = onClose;
		result.m_onClickBackground = onBackGroundClick;
		return result;
	} 

	public MBBasicBtn1Popup PushRefillMoneySelect(string title, string content, Action onBackGroundClick = null, Action onClose = null,
	                                              Action onBtn0 = null, Action onBtn1 = null, string content0 = "", string content1 = "", string spriteName = "")
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2Popup.StateName_01);
		
		requestData.SetData(0, title);
		requestData.SetData(1, content);
		requestData.SetData(4, content0);
		// Slot 7 holds the second content text. Slot 3 holds the refill title as the first button
		// label and slot 6 holds No.
		requestData.SetData(7, content1);
		requestData.SetData(5, spriteName);
		requestData.SetData(3, MBText.refill_popup_title);
		requestData.SetData(6, MBText.button_No);
		
		var result = (MBBasicBtn2Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		result.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
		result.m_onBtn0 = onBtn0;
		result.m_onBtn1 = onBtn1;
		result.onClose = onClose;
		result.m_onClickBackground = onBackGroundClick;
		
		// Calls TopMenuControl(true, false) when this popup opens.
		MBTopInfomation.Instance.TopMenuControl(true,false);
		return result;
	}

	public MBBasicBtn1Popup PushRefillMoneySelectNew(string title, string content, Action onBackGroundClick = null, Action onClose = null,
		Action onBtn0 = null, Action onBtn1 = null, string content0 = "", string content1 = "", string content2 = "", string content3 = "", string spriteName = "")
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2Popup.StateName_01);

		requestData.SetData(0, title);
		requestData.SetData(1, content);
		requestData.SetData(4, content0);
		requestData.SetData(7, content1);

		// Slots 8 and 9 hold the two extra content texts of this newer layout.
		requestData.SetData(8, content2);
		requestData.SetData(9, content3);

		requestData.SetData(5, spriteName);
		requestData.SetData(3, MBText.refill_popup_title);
		requestData.SetData(6, MBText.button_No);

		// Pushed as MBBasicBtn2Popup but returned as MBBasicBtn1Popup, which compiles only because
		// the first type derives from the second.
		var result = (MBBasicBtn2Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		result.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
		result.m_onBtn0 = onBtn0;
		result.m_onBtn1 = onBtn1;
		// bRefilPopup marks this popup as the refill variant.
		result.bRefilPopup = true;
		result.onClose = onClose;
		result.m_onClickBackground = onBackGroundClick;
		
		MBTopInfomation.Instance.TopMenuControl (true, false);
		return result;
	}

    public MBBasicBtn2Popup PushReview(string title, string content, Action onBackGroundClick = null,
        Action onClose = null, Action onBtn0 = null, Action onBtn1 = null)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2Popup.StateName_02);
        requestData.SetData(0, title);
        requestData.SetData(1, content);
        requestData.SetData(3, MBText.popup_app_review_yes);
        requestData.SetData(6, MBText.popup_app_review_no);


        var result = (MBBasicBtn2Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
        result.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
        result.m_onBtn0 = onBtn0;
        result.m_onBtn1 = onBtn1;
        result.onClose = onClose;
        result.m_onClickBackground = onBackGroundClick;

        // Depth 1300 replaces the push depth.
        result.UpdatePanelDepth(1300);
        return result;
    }

    public FMPopupBlockWR PushBlock(MBChessMan _targetChessman, string reportName)
    {
        // Opens only in the _012_WAIT_ROOM scene. Otherwise it returns null.
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
        {
            var request = new MBUIStateMessage(FMPopupBlockWR.StateName);
            FMPopupBlockWR result = PushState(request) as FMPopupBlockWR;
            result.SetInfo(_targetChessman, reportName);

            return result;
        }

        return null;
    }

    public FMNationSkillInfoPopup PushNationSkillInfo(FMNationSkillServerData data, FMNationSkillInfoPopup.eOpenArea openType)
    {
        // Missing server data shows an error popup on layer 31 and returns null.
        if (data == null)
        {
            // 데이터 에러
            Instance.PushPopupBasic1Btn(string.Empty, MBText.error_skill_info_popup, MBText.button_Confirm, isSystemPopup: true);
            return null;
        }

        FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(data.id);
        // Missing design data for the id gets the same error popup.
        if (designData == null)
        {
            // 데이터 에러
            Instance.PushPopupBasic1Btn(string.Empty, MBText.error_skill_info_popup, MBText.button_Confirm, isSystemPopup: true);
            return null;
        }

        MBUIStateMessage requestData = new MBUIStateMessage(FMNationSkillInfoPopup.StateName);
        FMNationSkillInfoPopup result = (FMNationSkillInfoPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
        result.SetData(data, openType);

        // 국가 필터에서는 그냥 넘어감
        if (openType == FMNationSkillInfoPopup.eOpenArea.Filter)
            return result;

        // Every open area except Filter gets the layer 31 system setup, applied after SetData.
        SetSystemPopup(result);

        return result;
    }

    public FMNationSkillLevelUpPopup PushNationSkillLevelUp(FMNationSkillServerData data, bool bSuccess)
    {
        // Opens only in the _300_NATION_SKILL_MANAGE scene.
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._300_NATION_SKILL_MANAGE)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(FMNationSkillLevelUpPopup.StateName);
            FMNationSkillLevelUpPopup result = (FMNationSkillLevelUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
            result.SetData(data, bSuccess);

            return result;
        }

        return null;
    }

    public FMNationSkillMergePopup PushNationSkillMerge(FMNationSkillServerData data)
    {
        // Same scene restriction as the level-up popup.
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._300_NATION_SKILL_MANAGE)
        {
            MBUIStateMessage requestData = new MBUIStateMessage(FMNationSkillMergePopup.StateName);
            FMNationSkillMergePopup result = (FMNationSkillMergePopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
            result.SetData(data);

            return result;
        }

        return null;
    }

    public FMNationSkillCollectionPopup PushNationSkillCollection()
    {
        MBUIStateMessage requestData = new MBUIStateMessage(FMNationSkillCollectionPopup.StateName);
        FMNationSkillCollectionPopup collectio = (FMNationSkillCollectionPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // The current scene must be a Scene300SkillManage with a UIRoot in its children, because
        // the popup is moved under that root.
        Scene300SkillManage skillManage = MBSceneManager.Instance().GetCurrentSceneState() as Scene300SkillManage;

        collectio.transform.parent = skillManage.GetComponentInChildren<UIRoot>().transform;
        collectio.transform.localPosition = Vector3.zero;
        collectio.transform.localScale = Vector3.one;
        collectio.SetData();

        return collectio;
    }

    public MBBasicBtn1Popup PushCredits()
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn1Popup.StateName_02);
		// Slot 0 holds the title, slot 1 the credits text and slot 3 the confirm label.
		requestData.SetData(0, MBText.option_credit);
		requestData.SetData(1, MBText.credits);
		requestData.SetData(3, MBText.button_Confirm);
		
		
		var result = (MBBasicBtn1Popup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		return result;
	}

	public MBPackagePopup PushPackageShop()
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBPackagePopup.StateName);
		
		// Pushed with no extra setup.
		var result = (MBPackagePopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		return result;
	}

	public MBBuildingCardSellPopup PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType inventoryType, bool enableModeSell = false, 
		bool enableButtonSellCancel = true, int preSelectionCount = 0, bool canUpgrade = false)
    {
		// Nothing is pushed when the top popup already is this sell popup.
		if(this.IsDuplicatePopup(MBBuildingCardSellPopup.StateName))
            return null;

		MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardSellPopup.StateName);

        // The same values go into message slots 0 to 4 and are also set directly on the popup and
        // its inventory below.
        requestData.SetData(0, canUpgrade);
		requestData.SetData(1, (int)inventoryType);
		requestData.SetData(2, enableModeSell);
		requestData.SetData(3, enableButtonSellCancel);
		requestData.SetData(4, preSelectionCount);

		var popup = (MBBuildingCardSellPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        popup.canUpgrade = canUpgrade;
		popup.visibleMoneyBar = true;

        popup.inventory.inventoryType = inventoryType;
		popup.inventory.enableModeSell = enableModeSell;
		popup.inventory.enableButtonSellCancel = enableButtonSellCancel;
		popup.inventory.preSelectionCountGradeLow = preSelectionCount;
		popup.inventory.visibleMaterialCard = true;
		popup.inventory.enableGroup = true;

		// Called after every inventory flag is set.
		popup.inventory.inventoryGrid.SetScroll(0, false, false, 5.0F);

        return popup;
    }

    public MBBuildingCardPowerUpPopup PushBuildingCardPowerUp(MB_NATION nationCode, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE tabType = MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP, Action onClose = null)
    {
		// Refuses when the top popup already is the power-up popup.
		if(this.IsDuplicatePopup(MBBuildingCardPowerUpPopup.StateName))
			return null;
		
		MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardPowerUpPopup.StateName);
		
		var popup = (MBBuildingCardPowerUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		popup.onClose = onClose;

		popup.SetTargetDeckNation(nationCode);
		popup.SetMainCardSelection(null);
		popup.LockMainSlot(false);
		popup.ChangeCardDectType(tabType);
		// The tab root is set to the same tab index as the card deck type.
		popup.m_tabRoot.Set((int)tabType);
		popup.visibleMoneyBar = true;

		// Placed at x = 12000, in the same way as the card roulette at x = 14000.
		popup.transform.localPosition = new Vector3(12000.0f, 0.0f, 0.0f);

		// A stack of exactly 2, meaning one popup below this one, gets its background widget at
		// 0.9 alpha.
		if(Instance.m_sSceneState.Count == 2 && popup.m_objBG != null && popup.m_objBG.GetComponent<UIWidget>() != null)
		{
			popup.m_objBG.GetComponent<UIWidget>().alpha = 0.9f;
		}

		return popup;
    }

	public MBBuildingCardPowerUpPopup PushBuildingCardPowerUp(MBInfoCard mainBuildingCardInfo = null, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE tabType = MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP, Action onClose = null)
	{
		// Same top-only duplicate guard as the nation overload.
		if(this.IsDuplicatePopup(MBBuildingCardPowerUpPopup.StateName))
			return null;
		
		MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardPowerUpPopup.StateName);
		
		var popup = (MBBuildingCardPowerUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		popup.onClose = onClose;

		popup.ChangeCardDectType(tabType);
		popup.visibleMoneyBar = true;

		popup.SetMainCardSelection(mainBuildingCardInfo);

		popup.transform.localPosition = new Vector3(12000.0f, 0.0f, 0.0f);

		// The main slot is locked only when a main card was passed in.
		popup.LockMainSlot(mainBuildingCardInfo != null);

		// Same background rule as the other overload: 0.9 alpha when exactly two states are
		// stacked.
		if(Instance.m_sSceneState.Count == 2 && popup.m_objBG != null && popup.m_objBG.GetComponent<UIWidget>() != null)
		{
			popup.m_objBG.GetComponent<UIWidget>().alpha = 0.9f;
		}
		
		return popup;
	}

	public MBBuildingCardLevelUpPopup PushBuildingCardLevelUp(MB_NATION nationCode)
    {
		MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardLevelUpPopup.StateName);
		
		var popup = (MBBuildingCardLevelUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // This overload selects by nation. The next one selects by card.
        popup.SetMainCardSelection(nationCode);

        return popup;
    }

    public MBBuildingCardLevelUpPopup PushBuildingCardLevelUp(MBInfoCard mainBuildingCardInfo = null, Action onClose = null)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardLevelUpPopup.StateName);

        var popup = (MBBuildingCardLevelUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // This overload also takes an onClose callback.
        popup.onClose = onClose;

        popup.SetMainCardSelection(mainBuildingCardInfo);

        return popup;
    }

    public MBBuildingCardGradeUpPopup PushBuildingCardGradeUp(MB_NATION nationCode)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardGradeUpPopup.StateName);
        var popup = (MBBuildingCardGradeUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // Selects the main card by nation.
        popup.SetMainCardSelection(nationCode);

        return popup;
    }

    public MBBuildingCardGradeUpPopup PushBuildingCardGradeUp(MBInfoCard mainBuildingCardInfo = null, Action onClose = null)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardGradeUpPopup.StateName);

        var popup = (MBBuildingCardGradeUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // The close callback is wired before the main card is selected.
        popup.onClose = onClose;

        popup.SetMainCardSelection(mainBuildingCardInfo);

        return popup;
    }

    public MBBuildingCardSkillUpPopup PushBuildingCardSkillUp(MB_NATION nationCode)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardSkillUpPopup.StateName);
        var popup = (MBBuildingCardSkillUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // Selects by nation, like the level-up and grade-up overloads.
        popup.SetMainCardSelection(nationCode);

        return popup;
    }

    public MBBuildingCardSkillUpPopup PushBuildingCardSkillUp(MBInfoCard mainBuildingCardInfo = null, Action onClose = null)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(MBBuildingCardSkillUpPopup.StateName);

        var popup = (MBBuildingCardSkillUpPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // The close callback is wired before the main card is selected.
        popup.onClose = onClose;

        popup.SetMainCardSelection(mainBuildingCardInfo);

        return popup;
    }

    public MBInviteFriendPopup PushInviteFriendPopup()
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBInviteFriendPopup.StateName);

		// Pushed with no extra setup.
		var result = (MBInviteFriendPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		return result;
	}


	public Popup_Stat PushStatPopup(string title, List<int> listStat)
    {
        MBUIStateMessage requestData = new MBUIStateMessage(Popup_Stat.StateName);

        var result = (Popup_Stat)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

        // The title and the stat list are applied after the push.
        result.SetData(title, listStat);

        return result;
    }

	public FMShopMonthPopup PushShopMonthPopup()
	{
		var request = new MBUIStateMessage(FMShopMonthPopup.StateName);
		FMShopMonthPopup popup = (FMShopMonthPopup)PushState(request);
		
		// SetData runs before the popup is moved under GlobalUI.
		popup.SetData();
		
		popup.transform.parent = MBGlobal.Instance().m_MainFrame.transform.Find("GlobalUI");
		popup.transform.localScale = Vector3.one;
		
		return popup;
	}

	public FMShopPackagePopup PushShopPackagePopup(MBShopItem item, MBShopItem nextGroupItem)
	{
		var request = new MBUIStateMessage(FMShopPackagePopup.StateName);
		FMShopPackagePopup popup = (FMShopPackagePopup)PushState(request);
		
		popup.SetData(item, nextGroupItem);
		
		popup.transform.parent = MBGlobal.Instance().m_MainFrame.transform.Find("GlobalUI");
		popup.transform.localScale = Vector3.one;
		// The layer is switched to 10 by a coroutine on the main frame that resumes at the end of
		// the frame, so the change comes after this frame's setup and rendering.
		MBGlobal.Instance().m_MainFrame.StartCoroutine(co_SetLayerIncludeChild(popup.gameObject, 10));
		
		return popup;
	}

	IEnumerator co_SetLayerIncludeChild(GameObject go, int nLayer)
	{
		// WaitForEndOfFrame resumes after every camera has rendered the current frame.
		yield return new WaitForEndOfFrame();
		MBUtil.SetLayerIncludeChild(go, nLayer);
	}

	public FMShopPackagePopupView PushShopPackagePopupView(MBShopItem item)
	{
		var request = new MBUIStateMessage(FMShopPackagePopupView.StateName);
		FMShopPackagePopupView popup = (FMShopPackagePopupView)PushState(request);
		
		// Same shape as PushShopMonthPopup: SetData, then the GlobalUI parent.
		popup.SetData(item);
		
		popup.transform.parent = MBGlobal.Instance().m_MainFrame.transform.Find("GlobalUI");
		popup.transform.localScale = Vector3.one;
		
		return popup;
	}

	public FMShopSkillResultPopup PushShopSkillResultPopup(List<FMNationSkillServerData> listNationSkillBuyResult, string strEffectName, MBShopItem shopItem = null, bool isFreePack = false)
	{
		var request = new MBUIStateMessage(FMShopSkillResultPopup.StateName);
		FMShopSkillResultPopup popup = (FMShopSkillResultPopup)PushState(request);
		
		// The result list, the effect name, the shop item and the free-pack flag all go to
		// SetData.
		popup.SetData(listNationSkillBuyResult, strEffectName, shopItem, isFreePack);
		
		popup.transform.parent = MBGlobal.Instance().m_MainFrame.transform.Find("GlobalUI");
		popup.transform.localScale = Vector3.one;
		
		return popup;
	}

	/// <summary>
	/// Reuses an open shop before creating one: first the last entry of MBShopPopup.listPopup, then
	/// the store scene's shop made visible, and only then a newly pushed state. A reused popup goes
	/// on the stack only when it is on none (the shop loaded at the title), so its close pops it.
	/// </summary>
	public MBShopPopup PushShopPopup(MBShopPopup.StorePopupType type, bool isSelfClosePopup =  true, bool pushStack = false, bool bDeepLink = false)
	{
		MBShopPopup popup = null;

		// The most recent entry in MBShopPopup.listPopup wins.
		if (MBShopPopup.listPopup.Count > 0)
		{
			popup = MBShopPopup.listPopup.Last();
		}
		
		if(popup == null)
		{
			if(Scene400Store1.m_shopPop != null)
			{
				Scene400Store1.SetVisibleShop(true, type, isSelfClosePopup);
				popup = Scene400Store1.m_shopPop;
			}
			else
			{
				var request = new MBUIStateMessage(MBShopPopup.StateName);
				popup = (MBShopPopup)PushState(request);
			}
		}

		if (!ContainsState(popup))
		{
			PushState(popup, MBShopPopup.StateName);
		}

		popup.visibleMoneyBar = true;

		// pushStack goes through PushStore, and otherwise the view is switched with ChangeStore.
		if(pushStack)
		{
			popup.PushStore(type, isSelfClosePopup);
		}
		else
		{
			popup.ChangeStore(type, isSelfClosePopup);
		}
		
		if (popup != null)
		{
			popup.transform.parent = MBGlobal.Instance().m_MainFrame.transform.Find("GlobalUI");
			popup.transform.localScale = Vector3.one;
			// The shop and its children move to layer 10.
			MBUtil.SetLayerIncludeChild(popup.gameObject, 10);
            if (!bDeepLink)
            {
                // Without a deep link the depth is 1200. A deep link uses the shared formula, base
                // plus 100 per DeepLinkCnt.
                popup.UpdatePanelDepth(1200);
            }
            else
            {
                int cnt = popup.DeepLinkCnt;
                int depth = MBConst.DEFAULT_DEEP_LINK_PANEL_DEPTH + cnt * 100;
                popup.UpdatePanelDepth(depth, MBConst.DEFAULT_DEEP_LINK_SORTINGORDER);
            }
		}
		
		return popup;
	}

    public MBReceiveAllResultPopup PushReceiveAllResultPopup(List<MBRewardInfo> list, string textTitle)
    {
        if (IsDuplicatePopup(MBReceiveAllResultPopup.StateName))
            return null;

        // How many reward result types the list holds decides the layout.
        int resultType = MBUtil.GetMailRewardResultTypeCount(list);

        string pushStateName = MBReceiveAllResultPopup.StateName;
        // More than 4 types picks StateName_02, 3 or 4 picks StateName_01, and 2 or fewer keeps
        // StateName. For example, 5 gives _02 and 3 gives _01.
        if (resultType > 4)
            pushStateName = MBReceiveAllResultPopup.StateName_02;
        else if (resultType > 2)
            pushStateName = MBReceiveAllResultPopup.StateName_01;

        MBUIStateMessage requestData = new MBUIStateMessage(pushStateName);


        var result = (MBReceiveAllResultPopup)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
        result.SetRewardInfo(list, textTitle);
        // Depth 4300 after the reward info is set.
        result.UpdatePanelDepth(4300);
        return result;
    }

	public FMBadgePopup PushBadgeEventPopup(GameObject m_objIcon)
    {
        // The guard checks the top against FMPopupEvent's name, not the badge popup's.
        if (IsDuplicatePopup(FMPopupEvent.StateName))
            return null;

        var request = new MBUIStateMessage(FMBadgePopup.StateName);
        FMBadgePopup result = (FMBadgePopup)PushState(request);

        // The icon object is handed to the popup after the push.
        result.SetIcon(m_objIcon);

        return result;
    }

    public FMPopupEvent PushEventPopup()
    {
        // Refuses when the event popup is already on top.
        if (IsDuplicatePopup(FMPopupEvent.StateName))
            return null;

        var request = new MBUIStateMessage(FMPopupEvent.StateName);
        FMPopupEvent result = (FMPopupEvent)PushState(request);

        return result;
    }

    public FMPopupEvent2 PushEvent2Popup()
    {
        // The guard and the push both use StateName_01.
        if (IsDuplicatePopup(FMPopupEvent2.StateName_01))
            return null;

        var request = new MBUIStateMessage(FMPopupEvent2.StateName_01);
        FMPopupEvent2 result = (FMPopupEvent2)PushState(request);

        return result;
    }

	public FMGiftSlot PushSlotEventPopup()
	{
		// Each event popup below is refused only when the same popup is on top.
		if (IsDuplicatePopup(FMGiftSlot.StateName))
			return null;
		
		var request = new MBUIStateMessage(FMGiftSlot.StateName);
		FMGiftSlot result = (FMGiftSlot)PushState(request);
		
		return result;
	}

	public FMSlotEventResult PushSlotEventResultPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(FMSlotEventResult.StateName))
			return null;
		
		var request = new MBUIStateMessage(FMSlotEventResult.StateName);
		FMSlotEventResult result = (FMSlotEventResult)PushState(request);
		
		return result;
	}

	public Popup_StarPoint_result PushStarPointResultPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(Popup_StarPoint_result.StateName))
			return null;
		
		var request = new MBUIStateMessage(Popup_StarPoint_result.StateName);
		Popup_StarPoint_result result = (Popup_StarPoint_result)PushState(request);
		
		return result;
	}

	public FMReturnPopup PushReturnEventPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(FMReturnPopup.StateName))
			return null;
		
		var request = new MBUIStateMessage(FMReturnPopup.StateName);
		FMReturnPopup result = (FMReturnPopup)PushState(request);
		
		return result;
	}

	public FMReturnAllPopup PushReturnAllEventPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(FMReturnAllPopup.StateName))
			return null;
		
		var request = new MBUIStateMessage(FMReturnAllPopup.StateName);
		FMReturnAllPopup result = (FMReturnAllPopup)PushState(request);
		
		return result;
	}

	public FMStartItemPopup PushStartItemPopup(Transform _parent, bool bRematch = false, Action _buyAction = null)
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(FMStartItemPopup.StateName))
			return null;
		
		var request = new MBUIStateMessage(FMStartItemPopup.StateName);
		FMStartItemPopup result = (FMStartItemPopup)PushState(request);

        result.SetData(bRematch, _buyAction);
		result.SetParent(_parent);
		result.SetPanel();

		// Moved to layer 10 at once, unlike PushShopPackagePopup, which waits for the end of the
		// frame.
		MBUtil.SetLayerIncludeChild(result.gameObject, 10);

		return result;
	}

	public Popup_StarPoint PushStarPointEventPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(Popup_StarPoint.StateName))
			return null;
		
		var request = new MBUIStateMessage(Popup_StarPoint.StateName);
		Popup_StarPoint result = (Popup_StarPoint)PushState(request);
		
		return result;
	}

	public MBRankingRewardBoardPopup PushRankingRewardBoardPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(MBRankingRewardBoardPopup.StateName))
			return null;
		
		var request = new MBUIStateMessage(MBRankingRewardBoardPopup.StateName);
		MBRankingRewardBoardPopup result = (MBRankingRewardBoardPopup)PushState(request);
		
		return result;
	}

	public MBWeeklyRankingResultPopup PushWeeklyRankingResultPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(MBWeeklyRankingResultPopup.StateName))
			return null;
		
		var request = new MBUIStateMessage(MBWeeklyRankingResultPopup.StateName);
		MBWeeklyRankingResultPopup result = (MBWeeklyRankingResultPopup)PushState(request);
		
		return result;
	}

	public MBEventQueueInfoPopup PushEventQueueInfoPopup()
	{
		// Top-only duplicate guard.
		if (IsDuplicatePopup(MBEventQueueInfoPopup.StateName))
			return null;
		
		var request = new MBUIStateMessage(MBEventQueueInfoPopup.StateName);
		MBEventQueueInfoPopup result = (MBEventQueueInfoPopup)PushState(request);
		
		return result;
	}

	public MBInputCouponPopup PushInputCouponPopup()
	{
		var request = new MBUIStateMessage(MBInputCouponPopup.StateName);
		MBInputCouponPopup result = (MBInputCouponPopup)PushState(request);
		
		return result;
	}

	public MBSkillBookPopup PushSkillBookPopup()
	{
		var request = new MBUIStateMessage(MBSkillBookPopup.StateName);
		MBSkillBookPopup result = (MBSkillBookPopup)PushState(request);

        // Same extra camera as PushHelp, made after the push so the stack count includes this
        // popup.
        CreateCamera(MB_CAMERA_LAYER.MB_UI, result.transform);

		return result;
	}

	public MBSearchFriendPopup PushSearchFriendPopup()
	{
		var request = new MBUIStateMessage(MBSearchFriendPopup.StateName);
		MBSearchFriendPopup result = (MBSearchFriendPopup)PushState(request);
		
		return result;
	}

    // Event 전용
    public PopUpEventSet PushPopUpEventSet(string name, GameObject parent)
    {
        // This event popup bypasses PushState. It is loaded straight under parent and never enters
        // the stack, so PopState and the name lookups do not see it.
        string fullPath = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, name);
        PopUpEventSet popUpEventSet = null;
        GameObject go = MBUtil.LoadPrefabOrigTransform(fullPath, parent);
        // SaveOpenPopup runs even when the load fails. A failed load returns null.
        FMCharDiceEvent.SaveOpenPopup();

        if (null != go)
            popUpEventSet = go.GetComponent<PopUpEventSet>();
        
        return popUpEventSet;
    }

	public MBBasicBtn2PopupSell PushPopupBasic2BtnSell(string sellTitle, string sellPrice, string sellWarning)
	{
		MBUIStateMessage requestData = new MBUIStateMessage(MBBasicBtn2PopupSell.StateName);
		
		// Only the button slots are filled here. The title, price and warning go to SetData after
		// the system setup.
		requestData.SetData(3, MBText.button_Confirm);
		requestData.SetData(6, MBText.button_Cancel);
		
		MBBasicBtn2PopupSell result = (MBBasicBtn2PopupSell)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		result.SetType(false);
		
		SetSystemPopupForBasicN(result);

		result.SetData(sellTitle, sellPrice, sellWarning);
		
		return result;
	}

    public FMCompetitionMatch PushCompetitionMatchPopup()
    {
		// Refuses when the match popup is already on top. A new one is set up as a system popup.
		if (IsDuplicatePopup(FMCompetitionMatch.StateName))
			return null;
		
		MBUIStateMessage requestData = new MBUIStateMessage(FMCompetitionMatch.StateName);
		
		FMCompetitionMatch result = (FMCompetitionMatch)PushState(requestData, FM_COMMON_POPUPTYPE.Null);

		SetSystemPopupForBasicN(result);
		
		return result;
    }

	public FMCompetitionBuyTicket PushCompetitionBuyTicketPopup(bool bIntentionToGamePlay = false)
	{
		if (IsDuplicatePopup(FMCompetitionBuyTicket.StateName))
			return null;
		
		MBUIStateMessage requestData = new MBUIStateMessage(FMCompetitionBuyTicket.StateName);
		
		FMCompetitionBuyTicket result = (FMCompetitionBuyTicket)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		// The flag is set on the popup right after the push.
		result.IsIntentionToGamePlay = bIntentionToGamePlay;
		
		return result;
	}

	public FMCompetitionWinStreake PushCompetitionWinStreakPopup()
	{
		if (IsDuplicatePopup(FMCompetitionWinStreake.StateName))
			return null;
		
		MBUIStateMessage requestData = new MBUIStateMessage(FMCompetitionWinStreake.StateName);
		
		// Pushed with no extra setup after the top-only guard.
		FMCompetitionWinStreake result = (FMCompetitionWinStreake)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		
		return result;
	}

    public Popup_VIP PushVIPPopup(bool bFirst = false, int nSortOrder = 11)
    {
        // Returns null without pushing while VIP is not open.
        if (!MBGlobal.Instance().IsOpenVIP)
            return null;

        MBPopupLayer popup = GetLoadedPopup(Popup_VIP.StateName) as MBPopupLayer;
        if (popup != null)
        {
            // An open VIP popup starts closing, and a new one is pushed right away, so both can
            // sit in the stack until the old close finishes.
            popup.CloseStart();
        }
		
		MBUIStateMessage requestData = new MBUIStateMessage(Popup_VIP.StateName);

		Popup_VIP result = (Popup_VIP)PushState(requestData, FM_COMMON_POPUPTYPE.Null);
		result.SetVIPinfo(bFirst);
		
		result.GetComponent<UIPanel>().sortingOrder = nSortOrder;
		// Sorting order comes from the caller and the depth is fixed at 4201. Both replace the
		// push depth.
		result.GetComponent<UIPanel>().depth = 4201;
		
		return result;
    }

	public FMAdventurePopup PushAdventurePopup(Transform _parent)
	{
		string path = string.Format("{0}Popup_Adventure", MBResConst.UI_POPUP_PATH);
		var request = new MBUIStateMessage(path);
		FMAdventurePopup result = PushState(request) as FMAdventurePopup;
		
		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		// Initialised after placement under _parent.
		result.InitAdventure();
		
		return result;
	}

	public FMAdventureReadyPopup PushAdventureReadyPopup(AdventureInfo _stInfo, Transform _parent)
	{
		string path = string.Format("{0}Popup_Adventure_Friends", MBResConst.UI_POPUP_PATH);
		var request = new MBUIStateMessage(path);
		FMAdventureReadyPopup result = PushState(request) as FMAdventureReadyPopup;
		
		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		// The adventure info goes to InitAdventureReady.
		result.InitAdventureReady(_stInfo);
		
		return result;
	}

	public FMAdventureRewardPopup PushAdventureRewardPopup(int _nAdventureIndex, bool _bStart, Transform _parent, JSONNode _rewardJson = null)
	{
		string path = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "popup_Adventure_result");
		var request = new MBUIStateMessage(path);
		FMAdventureRewardPopup result = PushState(request) as FMAdventureRewardPopup;
		
		result.transform.parent = _parent;
		result.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);	// tick 애니메이션이 Depth가 다른 Panel 상위에 표시 되어서 임의로 position조정함.
		result.transform.localScale = Vector3.one;
		
		if(_bStart)
		{
			// A positive index starts that adventure's popup and 0 uses the default. A negative
			// index is pushed without any init call.
			if(_nAdventureIndex > 0)
				result.InitStartPopup(_nAdventureIndex);
			else if(_nAdventureIndex == 0)
				result.InitStartPopup();
		}
		else
		{
            // Same index rule for the reward branch. The JSON is passed only with a positive
            // index.
            if(_nAdventureIndex > 0)
				result.InitRewardPopup(_nAdventureIndex, _rewardJson);
			else if(_nAdventureIndex == 0)
				result.InitRewardPopup();
		}
		
		return result;
	}

	public FMSeasonPassPopup PushPopupSeasonPass(Transform _parent, bool _bOpenTicketPopup)
	{
		string path = string.Format("{0}Popup_SeasonPass2", MBResConst.UI_POPUP_PATH);
		var request = new MBUIStateMessage(path);
		FMSeasonPassPopup result = PushState(request) as FMSeasonPassPopup;

		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		
		// The ticket-popup flag goes to InitSeasonPass.
		result.InitSeasonPass(_bOpenTicketPopup);
		
		return result;
	}

    public MBBasicBtnPopupWithIcon PushRewardSeasonPass(Transform parent, string _strTitle, string _strDesc, Dictionary<MB_SHOP_TYPE_ITEM, int> _rewardDic)
    {
        var request = new MBUIStateMessage(MBBasicBtnPopupWithIcon.StateName);
        var result = (MBBasicBtnPopupWithIcon)PushState(request);

        result.transform.parent = parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

        List<string>                list_RewardIconSp   = new List<string>();
        List<double>                list_RewardCnt      = new List<double>();
        List<MB_SHOP_TYPE_ITEM>     list_RewardType     = new List<MB_SHOP_TYPE_ITEM>();

        Dictionary<MB_SHOP_TYPE_ITEM, int>.Enumerator itr = _rewardDic.GetEnumerator();

        while (itr.MoveNext())
        {
			// Same filtering as PushRewardGoldLabelCollection: rewards without item type info are
			// dropped so the lists stay aligned.
			if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)itr.Current.Key))
			{
				FMItemTypeInfo itemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)itr.Current.Key];

				if (itemTypeInfo != null) {
					list_RewardIconSp.Add(FMPackageIconData.GetIconSpriteNameById(itemTypeInfo.nIconID));
					list_RewardCnt.Add(itr.Current.Value);
					list_RewardType.Add(itr.Current.Key);
				}
			}
        }

        // Uses the "icon_reward" style and the caller's title.
        result.SetData(_strTitle, _strDesc, "icon_reward", list_RewardIconSp,
            list_RewardCnt, list_RewardType, string.Empty);

        return result;
    }

	public FMSeasonPassBuyPopup PushSeasonPassBuyPopup(Transform _parent)
	{
		string path = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_SeasonPass_Buy");
		var request = new MBUIStateMessage(path);
		FMSeasonPassBuyPopup result = PushState(request) as FMSeasonPassBuyPopup;

		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		
		// Placed one depth above the parent's panel, so _parent must have a UIPanel.
		result.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 1;
		
		result.InitSeasonPassBuy();
		
		return result;
	}

	public FMSeasonGradeUpPopup PushSeasonGradeUpPopup(Transform _parent)
	{
		string path = string.Format("{0}popup_SeasonPass_LevelUp", MBResConst.UI_POPUP_PATH);
		var request = new MBUIStateMessage(path);
		// Same prefab and class as PushSeasonRewardPopup, started with InitSeasonGradeUp.
		FMSeasonGradeUpPopup result = PushState(request) as FMSeasonGradeUpPopup;
		
		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		
		result.InitSeasonGradeUp();
		
		return result;
	}

	public FMSeasonGradeUpPopup PushSeasonRewardPopup(Transform _parent)
	{
		string path = string.Format("{0}popup_SeasonPass_LevelUp", MBResConst.UI_POPUP_PATH);
		var request = new MBUIStateMessage(path);
		FMSeasonGradeUpPopup result = PushState(request) as FMSeasonGradeUpPopup;
		
		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		
		// Same prefab as the grade-up popup, but initialised as a reward popup.
		result.InitSeasonReward();
		
		return result;
	}

    public FMSeasonPassGuidePopup PushSeasonPassGuidePopup(Transform _parent)
	{
		string path = string.Format("{0}Popup_SeasonPassGuide", MBResConst.UI_POPUP_PATH);
		var request = new MBUIStateMessage(path);
		FMSeasonPassGuidePopup result = PushState(request) as FMSeasonPassGuidePopup;
		
		result.transform.parent = _parent;
		result.transform.localPosition = Vector3.zero;
		result.transform.localScale = Vector3.one;
		
		// Initialised after placement.
		result.InitSeasonPassGuide();
		
		return result;
	}
    
    public FMSeasonGradeUpPassGuidePopup PushSeasonGradeUpPassGuidePopup(Transform _parent, List<SeasonTierInfo> _seasonPassItemList)
    {
        string path = string.Format("{0}Popup_SeasonGradeUpPassGuide", MBResConst.UI_POPUP_PATH);
        var request = new MBUIStateMessage(path);
        FMSeasonGradeUpPassGuidePopup result = PushState(request) as FMSeasonGradeUpPassGuidePopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

        // Same class as PushSeasonPassItemPopup, but with the Popup_SeasonGradeUpPassGuide prefab.
        result.InitGradeUpPassGuide(_seasonPassItemList);

        return result;
    }

    public FMSeasonGradeUpPassGuidePopup PushSeasonPassItemPopup(Transform _parent, List<SeasonTierInfo> _seasonPassItemList)
    {
        string path = string.Format("{0}Popup_SeasonPassRewardGuide", MBResConst.UI_POPUP_PATH);
        var request = new MBUIStateMessage(path);
        FMSeasonGradeUpPassGuidePopup result = PushState(request) as FMSeasonGradeUpPassGuidePopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

        // Reuses FMSeasonGradeUpPassGuidePopup with a different prefab and the same init call.
        result.InitGradeUpPassGuide(_seasonPassItemList);

        return result;
    }

    public FMLuckyBoxEventPopup PushLuckyBoxPopup(Transform _parent)
    {
        string path = string.Format("{0}Popup_Event_07", MBResConst.UI_POPUP_PATH);
        var request = new MBUIStateMessage(path);
        FMLuckyBoxEventPopup result = PushState(request) as FMLuckyBoxEventPopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

        // Initialised after placement.
        result.InitLuckyBox();

        return result;
    }

    public FMSeasonGuidePopup PushSeasonGuidePoup(Transform _parent, System.Action _endAction = null)
    {
        string path = string.Format("{0}Popup_Guide_Season2", MBResConst.UI_POPUP_PATH);
        var request = new MBUIStateMessage(path);
        FMSeasonGuidePopup result = PushState(request) as FMSeasonGuidePopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

        // The end action goes to InitSeasonGuide.
        result.InitSeasonGuide(_endAction);

        return result;
    }

    public FMMatchGuidePopup PushMatchGuidePopup(Transform _parent, bool _bOrigin)
    {        
        string path = string.Format("{0}Popup_Guide_Ranking", MBResConst.UI_POPUP_PATH);
        var request = new MBUIStateMessage(path);
        FMMatchGuidePopup result = PushState(request) as FMMatchGuidePopup;

        result.transform.parent = _parent;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;

        // The _bOrigin flag goes to InitMatchGuide.
        result.InitMatchGuide(_bOrigin);

        return result;
    }
}	// End of public class MBUIStateManager
