// Stands in for NGUI's buttons: UIButtonColor (a target widget coloured by state: normal, hover,
// pressed, disabled), UIButton (adds the onClick handlers, the enabled switch and a sprite for each
// state), UIButtonScale and UIButtonOffset (scale or move the target while pressed, by a tween).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
	public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	Color mDefaultColor = Color.white;
	bool mInitDone = false;

	/// <summary>The target's colour in the normal state (taken from its widget at first use).</summary>
	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set
		{
			Init();
			mDefaultColor = value;
			if (mState == State.Normal) ApplyColor(mDefaultColor);
		}
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	void Awake() { Init(); }

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = NGUITools.GetOwn<UIWidget>(tweenTarget);
		if (w != null) mDefaultColor = w.color;
	}

	void ApplyColor(Color c)
	{
		if (tweenTarget == null) return;
		UIWidget w = NGUITools.GetOwn<UIWidget>(tweenTarget);
		if (w != null) w.color = c;
	}

	/// <summary>Puts the button into the state and colours its target for it.</summary>
	public virtual void SetState(State state, bool instant)
	{
		// NGUI fades the colour over the button's duration with a tween unless instant is set.
		// This stub sets the colour at once and ignores instant.
		Init();
		mState = state;
		switch (state)
		{
			case State.Hover: ApplyColor(hover); break;
			case State.Pressed: ApplyColor(pressed); break;
			case State.Disabled: ApplyColor(disabledColor); break;
			default: ApplyColor(mDefaultColor); break;
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>
	/// Unlike NGUI, this stub has no OnHover handler, so a hovering pointer never brings the Hover
	/// colour or sprite; only setting state does.
	/// </summary>
	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnDragOver()
	{
		if (isEnabled) SetState(State.Pressed, false);
	}

	protected virtual void OnDragOut()
	{
		if (isEnabled) SetState(State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public bool dragHighlight = false;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;

	/// <summary>The target sprite's name in the normal state.</summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sp = TargetSprite();
				if (sp != null) mNormalSprite = sp.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	UISprite TargetSprite()
	{
		return NGUITools.GetOwn<UISprite>(tweenTarget != null ? tweenTarget : gameObject);
	}

	void SetSprite(string sprite)
	{
		UISprite sp = TargetSprite();
		if (sp != null && !string.IsNullOrEmpty(sprite)) sp.spriteName = sprite;
	}

	/// <summary>Enabled and its collider (if any) on: it takes touches.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = NGUITools.GetOwn<Collider>(gameObject);
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider c = NGUITools.GetOwn<Collider>(gameObject);
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public override void SetState(State state, bool instant)
	{
		string normal = normalSprite;
		base.SetState(state, instant);
		switch (state)
		{
			case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? normal : hoverSprite); break;
			case State.Pressed: SetSprite(string.IsNullOrEmpty(pressedSprite) ? normal : pressedSprite); break;
			case State.Disabled: SetSprite(string.IsNullOrEmpty(disabledSprite) ? normal : disabledSprite); break;
			default: SetSprite(normal); break;
		}
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		// The hover scale is never used here, while NGUI's UIButtonScale also tweens to it while
		// the pointer hovers.
		Vector3 to = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
		TweenScale.Begin(tweenTarget.gameObject, duration, to).method = UITweener.Method.EaseInOut;
	}
}

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = Vector3.zero;
	public Vector3 pressed = new Vector3(2f, -2f, 0f);
	public float duration = 0.2f;

	Vector3 mPos;
	bool mStarted = false;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mPos = tweenTarget.localPosition;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		// The hover offset is never used here, while NGUI's UIButtonOffset also moves the target
		// by it on hover.
		Vector3 to = isPressed ? mPos + pressed : mPos;
		TweenPosition.Begin(tweenTarget.gameObject, duration, to).method = UITweener.Method.EaseInOut;
	}
}
