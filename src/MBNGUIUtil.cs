/*
 * Static shortcuts for NGUI label text and colors, sprite names, widget color and depth, button
 * click callbacks, and a popup opening tween. Each helper works either on the given object alone
 * through GetComponent, or on it and all its children, active or not, through
 * GetComponentsInChildren(true). The button setters either replace the click list with one
 * callback (EventDelegate.Set) or append to it (EventDelegate.Add).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Small helpers over NGUI widgets. Each setter does nothing when the object, or the component it
/// needs, is missing.
/// </summary>
public class MBNGUIUtil
{
	// [Label] ===========================================================
	public static void SetLabelText(GameObject obj, string text)
	{
		if (obj == null)
			return;

		// GetComponent looks only at obj itself, so a label on a child is not found and nothing
		// changes.
		UILabel label = obj.GetComponent<UILabel>();
		if (label != null)
			label.text = text;
	}

	public static void SetLabelText(UILabel label, string text)
	{
		if (label != null)
			label.text = text;
	}

	public static void SetTextColor(GameObject obj, Color color)
	{
		if (obj == null)
			return;

		UILabel label = obj.GetComponent<UILabel>();
		if (label != null)
			label.color = color;
	}

	public static void SetOutlineColor(GameObject obj, Color color)
	{
		if (obj == null)
			return;

		UILabel label = obj.GetComponent<UILabel>();
		if (label != null)
			label.effectColor = color;
	}

	public static void SetOutlineColor(UILabel label, Color color)
	{
		if (label != null)
			label.effectColor = color;
	}

	/// <summary>
	/// Each half checks obj and its label on its own; with no UILabel, both calls do nothing.
	/// </summary>
	public static void SetTextAndOutLineColor(GameObject obj, Color color, Color outlineColor)
	{
		SetTextColor(obj, color);
		SetOutlineColor(obj, outlineColor);
	}

	// 자식 라벨 전부
	public static void SetMultyTextColor(GameObject obj, Color color)
	{
		if (obj == null)
			return;

		// The true argument includes inactive children, so hidden labels also take the color and
		// show it once they are enabled.
		foreach (UILabel label in obj.GetComponentsInChildren<UILabel>(true))
			label.color = color;
	}

	public static void SetMultiOutlineColor(GameObject obj, Color color)
	{
		if (obj == null)
			return;

		foreach (UILabel label in obj.GetComponentsInChildren<UILabel>(true))
			label.effectColor = color;
	}

	// [Widget] ===========================================================
	public static void SetSpriteName(GameObject obj, string spriteName)
	{
		if (obj == null)
			return;

		UISprite sprite = obj.GetComponent<UISprite>();
		if (sprite != null)
			sprite.spriteName = spriteName;
	}

	// 자신과 자식 위젯의 색
	public static void SetColorRecursive(Transform trans, Color color)
	{
		if (trans == null)
			return;

		// UIWidget covers labels and sprites alike, so this tints every drawn widget under trans.
		foreach (UIWidget widget in trans.GetComponentsInChildren<UIWidget>(true))
			widget.color = color;
	}

	// 자신과 자식 위젯의 depth를 offset만큼 옮긴다
	public static void SetWidgetDepthOffset(Transform trans, int offset)
	{
		if (trans == null)
			return;

		// The change is relative: a widget at depth 5 with an offset of 100 ends at 105, calling
		// twice adds 200, and a negative offset moves widgets back.
		foreach (UIWidget widget in trans.GetComponentsInChildren<UIWidget>(true))
			widget.depth += offset;
	}

	// [Button] ===========================================================
	// 기존 콜백을 지우고 하나만 둔다
	public static void SetButtonCallback(GameObject obj, EventDelegate.Callback callback)
	{
		if (obj == null)
			return;

		SetButtonCallback(obj.GetComponent<UIButton>(), callback);
	}

	public static void SetButtonCallback(UIButton button, EventDelegate.Callback callback)
	{
		// Set clears any earlier onClick entries, so only this callback runs.
		if (button != null)
			EventDelegate.Set(button.onClick, callback);
	}

	/// <summary>
	/// The button calls target's method of that name with param as its argument.
	/// </summary>
	public static void SetButtonCallback(GameObject obj, MonoBehaviour target, string methodName, Object param)
	{
		if (obj == null)
			return;

		SetButtonCallback(obj.GetComponent<UIButton>(), target, methodName, param);
	}

	public static void SetButtonCallback(UIButton button, MonoBehaviour target, string methodName, Object param)
	{
		if (button == null)
			return;

		EventDelegate del = new EventDelegate(target, methodName);
		// Only the first parameter is filled. A method with no parameters is called with none, and
		// any further parameters are left unset.
		if (del.parameters.Length > 0)
			del.parameters[0].obj = param;

		EventDelegate.Set(button.onClick, del);
	}

	public static void AddButtonCallback(GameObject obj, EventDelegate.Callback callback)
	{
		if (obj == null)
			return;

		AddButtonCallback(obj.GetComponent<UIButton>(), callback);
	}

	/// <summary>
	/// Add keeps the callbacks already in the list and appends this one after them.
	/// </summary>
	public static void AddButtonCallback(UIButton button, EventDelegate.Callback callback)
	{
		if (button != null)
			EventDelegate.Add(button.onClick, callback);
	}

	/// <summary>
	/// As SetButtonCallback, but a UIButton is added first when the object has none.
	/// </summary>
	public static void SetButtonCallbackSafe(GameObject obj, EventDelegate.Callback callback)
	{
		if (obj == null)
			return;

		UIButton button = obj.GetComponent<UIButton>();
		// Adding the button first gives the callback below a click list to go into.
		if (button == null)
			button = obj.AddComponent<UIButton>();

		EventDelegate.Set(button.onClick, callback);
	}

	public static void SetButtonCallbackSafe(UIButton button, EventDelegate.Callback callback)
	{
		if (button != null)
			EventDelegate.Set(button.onClick, callback);
	}

	public static int GetButtonCallbackCount(GameObject obj)
	{
		if (obj == null)
			return 0;

		UIButton button = obj.GetComponent<UIButton>();
		// Returns 0 both when there is no button and when there is no click list.
		if (button == null || button.onClick == null)
			return 0;

		return button.onClick.Count;
	}

	// [Animation] ===========================================================
	/// <summary>
	/// Popup opening: the root grows from 0 to scale over duration, after delay.
	/// </summary>
	public static void CommonPopupAni(GameObject root, float delay, float duration, Vector3 scale, bool ignoreTimeScale, bool fadeIn)
	{
		if (root == null)
			return;

		// Zero scale first hides the popup during the delay, before the tween starts.
		root.transform.localScale = Vector3.zero;

		// from and to are set again below, so the tween runs from zero to scale whatever scale
		// Begin read.
		TweenScale tweenScale = TweenScale.Begin(root, duration, scale);
		tweenScale.from = Vector3.zero;
		tweenScale.to = scale;
		tweenScale.delay = delay;
		tweenScale.method = UITweener.Method.EaseOut;
		tweenScale.ignoreTimeScale = ignoreTimeScale;

		if (fadeIn)
		{
			UIWidget widget = root.GetComponent<UIWidget>();
			// Alpha starts at 0 only when root has a UIWidget; the TweenAlpha below runs to 1
			// either way.
			if (widget != null)
				widget.alpha = 0.0f;

			TweenAlpha tweenAlpha = TweenAlpha.Begin(root, duration, 1.0f);
			tweenAlpha.delay = delay;
			tweenAlpha.ignoreTimeScale = ignoreTimeScale;
		}
	}
}
