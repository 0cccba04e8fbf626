// Stands in for NGUI's UIToggle (an on/off switch that flips on click and runs onChange) and
// UIToggledObjects (shows some objects and hides others as its toggle goes on, and the other way
// when it goes off).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	/// <summary>Switches the toggle on or off.</summary>
	public void SetActive(bool state) { Set(state); }

	void OnClick()
	{
		if (enabled) value = !mIsActive;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		mIsActive = state;

		UIToggle old = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = old;
	}
}

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	bool mState = false;

	void Awake()
	{
		UIToggle toggle = NGUITools.GetOwn<UIToggle>(gameObject);
		if (toggle != null)
		{
			mState = toggle.value;
			EventDelegate.Add(toggle.onChange, Toggle);
		}
	}

	/// <summary>The state last shown.</summary>
	public bool IsToggle() { return mState; }

	// Follows the toggle that changed.
	void Toggle()
	{
		if (enabled && UIToggle.current != null) SetToggle(UIToggle.current.value);
	}

	/// <summary>On: 'activate' shown and 'deactivate' hidden; off: the other way round.</summary>
	public void SetToggle(bool state)
	{
		mState = state;
		foreach (GameObject go in activate) if (go != null) go.SetActive(state);
		foreach (GameObject go in deactivate) if (go != null) go.SetActive(!state);
	}
}
