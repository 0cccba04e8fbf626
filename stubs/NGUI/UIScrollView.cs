// Stands in for NGUI's scrolling: UIScrollView (moves its panel's content inside the panel's clip
// region: bounds of the widgets under it, drag amounts, constraining, scroll bars), UIDragScrollView
// (passes presses and drags on an item to its scroll view) and SpringPanel (eases a panel to a
// position on the player loop, then calls onFinished). Moving the content shifts the panel's
// transform and takes the same amount off its clip offset, so the clip region stays in place.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public float momentumAmount = 35f;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	bool mPressed = false;
	bool mDragStarted = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool isDragging { get { return mPressed && mDragStarted; } }

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	/// <summary>The content is wider than the region shown.</summary>
	public bool shouldMoveHorizontally
	{
		get
		{
			Vector2 size = ViewSize();
			return bounds.size.x > size.x;
		}
	}

	Vector2 ViewSize()
	{
		Vector4 clip = panel.finalClipRegion;
		Vector2 size = new Vector2(clip.z, clip.w);
		if (panel.clipping == UIDrawCall.Clipping.SoftClip) size -= panel.clipSoftness * 2f;
		return size;
	}

	/// <summary>The box around the active widgets under the scroll view, in the panel's space.</summary>
	public Bounds bounds
	{
		get
		{
			bool any = false;
			Vector3 lo = Vector3.zero, hi = Vector3.zero;
			Transform me = transform;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				if (!w.enabled || !w.gameObject.activeInHierarchy) continue;
				Vector4 d = w.drawingDimensions;
				Transform wt = w.transform;
				Vector3 a = me.InverseTransformPoint(wt.TransformPoint(new Vector3(d.x, d.y, 0f)));
				Vector3 b = me.InverseTransformPoint(wt.TransformPoint(new Vector3(d.z, d.w, 0f)));
				Vector3 mn = Vector3.Min(a, b), mx = Vector3.Max(a, b);
				if (!any) { lo = mn; hi = mx; any = true; }
				else { lo = Vector3.Min(lo, mn); hi = Vector3.Max(hi, mx); }
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	// Shifts the content; the clip region stays where it is.
	void Move(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}

	public void MoveRelative(Vector3 relative)
	{
		Move(relative);
		UpdateScrollbars(false);
	}

	// The clip centres for drag amount 0 and 1 on each axis: left/right and top/bottom. Content
	// smaller than the region keeps to its left and top.
	bool DragRange(out float left, out float right, out float top, out float bottom)
	{
		Bounds b = bounds;
		Vector2 half = ViewSize() * 0.5f;
		left = b.min.x + half.x;
		right = b.max.x - half.x;
		bottom = b.min.y + half.y;
		top = b.max.y - half.y;
		if (right < left) right = left;
		if (bottom > top) bottom = top;
		return b.min.x != b.max.x && b.min.y != b.max.y;
	}

	// How far to move the content so the view sits at drag amount x, y (0..1 each).
	bool DragOffset(float x, float y, out Vector3 offset)
	{
		offset = Vector3.zero;
		float left, right, top, bottom;
		if (!DragRange(out left, out right, out top, out bottom)) return false;
		Vector4 clip = panel.finalClipRegion;
		if (canMoveHorizontally) offset.x = clip.x - Mathf.Lerp(left, right, x);
		if (canMoveVertically) offset.y = clip.y - Mathf.Lerp(top, bottom, y);
		return true;
	}

	/// <summary>Moves the view to drag amount x (0 left, 1 right) and y (0 top, 1 bottom).</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector3 offset;
		if (!DragOffset(x, y, out offset)) return;
		Move(offset);
		currentMomentum = Vector3.zero;
		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>As SetDragAmount, but the view springs there.</summary>
	public void SetDragAmountWithSpirinPanel(float x, float y, bool updateScrollbars)
	{
		Vector3 offset;
		if (!DragOffset(x, y, out offset)) return;
		currentMomentum = Vector3.zero;
		SpringPanel.Begin(gameObject, transform.localPosition + offset, 8f);
	}

	/// <summary>Back to the start of the content, as contentPivot says.</summary>
	public void ResetPosition()
	{
		Vector2 pv = UIWidget.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	/// <summary>Moves the view to where the scroll bars say.</summary>
	public void UpdatePosition()
	{
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		if (horizontalScrollBar != null || verticalScrollBar != null) SetDragAmount(x, y, false);
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	/// <summary>Sets the scroll bars to where the view is.</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		float left, right, top, bottom;
		if (!DragRange(out left, out right, out top, out bottom)) return;
		Vector4 clip = panel.finalClipRegion;
		if (horizontalScrollBar != null)
			horizontalScrollBar.SetValue(right > left ? Mathf.InverseLerp(left, right, clip.x) : 0f, false);
		if (verticalScrollBar != null)
			verticalScrollBar.SetValue(top > bottom ? Mathf.InverseLerp(top, bottom, clip.y) : 0f, false);
	}

	/// <summary>Moves the content back inside the view if it left it; true if it had to.</summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Bounds b = bounds;
		Vector3 c = panel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) c.x = 0f;
		if (!vertical) c.y = 0f;
		if (c.sqrMagnitude <= 0.1f) return false;
		currentMomentum = Vector3.zero;
		if (instant) MoveRelative(c);
		else SpringPanel.Begin(gameObject, transform.localPosition + c, 13f);
		return true;
	}

	public void DisableSpring()
	{
		SpringPanel sp = NGUITools.GetOwn<SpringPanel>(gameObject);
		if (sp != null) sp.enabled = false;
	}

	/// <summary>A press on the content; releasing after a drag brings it back inside and calls onDragFinished.</summary>
	public void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = true;
			mDragStarted = false;
			currentMomentum = Vector3.zero;
			DisableSpring();
			return;
		}
		bool dragged = mPressed && mDragStarted;
		mPressed = false;
		mDragStarted = false;
		if (!dragged) return;
		RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
		if (onDragFinished != null) onDragFinished();
	}

	/// <summary>A drag of the pressed content by delta, along the axes it moves on.</summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed || !enabled) return;
		mDragStarted = true;
		MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
	}

	/// <summary>A turn of the scroll wheel: a quarter of the view per unit.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || delta == 0f) return;
		Vector2 size = ViewSize();
		Vector3 offset = Vector3.zero;
		if (canMoveVertically) offset.y = -delta * size.y * 0.25f;
		else if (canMoveHorizontally) offset.x = delta * size.x * 0.25f;
		MoveRelative(offset);
		RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView Target()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		return scrollView;
	}

	void OnPress(bool pressed)
	{
		UIScrollView sv = Target();
		if (enabled && sv != null && sv.enabled) sv.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		UIScrollView sv = Target();
		if (enabled && sv != null && sv.enabled) sv.Drag(delta);
	}
}

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		float k = 1f - (float)System.Math.Exp(-strength * Time.unscaledDeltaTime);
		Vector3 after = Vector3.Lerp(before, target, k);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;

		Vector3 offset = after - before;
		t.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			p.clipOffset = co;
		}
		UIScrollView sv = NGUITools.GetOwn<UIScrollView>(gameObject);
		if (sv != null) sv.UpdateScrollbars(false);

		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>Starts the object easing to pos (in its parent's space); a faster ease for a larger strength.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
