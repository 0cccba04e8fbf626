// Stands in for NGUI's value bars: UIProgressBar (a 0..1 value shown by a foreground widget and an
// optional thumb, onChange on each change), UISlider (the same, dragged by the player) and
// UIScrollBar (a slider tied to a scroll view). A filled foreground sprite takes the value as its
// fill amount and the thumb moves along the bar; nothing else is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	public delegate void OnDragFinished();

	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;

	[SerializeField] UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] float mValue = 1f;
	[SerializeField] FillDirection mFill = FillDirection.LeftToRight;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

	public bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }

	/// <summary>0 to 1, in numberOfSteps steps when that is more than 1.</summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { SetValue(value, true); }
	}

	internal void SetValue(float v, bool notify)
	{
		float before = value;
		mValue = Mathf.Clamp01(v);
		float after = value;
		if (before == after) return;
		ForceUpdate();
		if (notify && current == null && onChange.Count > 0)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	// Shows the value: the fill of a filled foreground sprite and the thumb's place along the bar.
	void ForceUpdate()
	{
		float v = value;
		UIBasicSprite sp = mFG as UIBasicSprite;
		if (sp != null && sp.type == UIBasicSprite.Type.Filled) sp.fillAmount = v;
		if (thumb != null && mFG != null)
		{
			Vector4 d = mFG.drawingDimensions;
			Vector3 local = isHorizontal
				? new Vector3(Mathf.Lerp(d.x, d.z, mFill == FillDirection.LeftToRight ? v : 1f - v), (d.y + d.w) * 0.5f, 0f)
				: new Vector3((d.x + d.z) * 0.5f, Mathf.Lerp(d.y, d.w, mFill == FillDirection.BottomToTop ? v : 1f - v), 0f);
			Vector3 world = mFG.transform.TransformPoint(local);
			Vector3 pos = thumb.parent != null ? thumb.parent.InverseTransformPoint(world) : world;
			pos.z = thumb.localPosition.z;
			thumb.localPosition = pos;
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
