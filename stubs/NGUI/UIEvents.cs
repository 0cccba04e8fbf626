// Stands in for NGUI's small event scripts: UIEventListener (C# delegates for the touch messages of
// its object), UIEventTrigger (handler lists for press and release), UIPlaySound (a sound on a touch
// event; there is no sound here) and UIPlayAnimation (plays its animator's animation on click and
// then runs onFinished; animations take no time here, so that is at once).
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	/// <summary>The object's listener, added if it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (!enabled) return;
		EventDelegate.Execute(pressed ? onPress : onRelease);
	}
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, Custom, OnEnable, OnDisable }

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
}

public class UIPlayAnimation : MonoBehaviour
{
	public Animator animator;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onFinished);
	}
}
