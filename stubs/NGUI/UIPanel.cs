// Stands in for NGUI's UIPanel (the draw order, alpha and clip region of the widgets under it),
// UIDrawCall (its clipping kinds) and UIRoot (the top of a UI tree). The panel keeps its state and
// works out its clip region and view size; nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt, Explicit }

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	/// <summary>The nearest panel at or above the transform.</summary>
	internal static UIPanel Find(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel p = NGUITools.GetOwn<UIPanel>(t.gameObject);
			if (p != null) return p;
		}
		return null;
	}

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>Alpha with the panels above applied.</summary>
	internal float finalAlpha
	{
		get
		{
			UIPanel parent = transform.parent != null ? Find(transform.parent) : null;
			return parent != null ? mAlpha * parent.finalAlpha : mAlpha;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>Clip rectangle before the offset: centre x, centre y, width, height.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	bool isClipped { get { return mClipping != UIDrawCall.Clipping.None; } }

	/// <summary>The region the panel shows, in its own space: centre x, centre y, width, height.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (isClipped)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			Vector2 size = GetViewSize();
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	/// <summary>Size of the region shown: the clip rectangle, or the screen.</summary>
	public Vector2 GetViewSize()
	{
		if (isClipped) return new Vector2(mClipRange.z, mClipRange.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	/// <summary>Corners of the shown region in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, x1 = cr.x + cr.z * 0.5f;
			float y0 = cr.y - cr.w * 0.5f, y1 = cr.y + cr.w * 0.5f;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	/// <summary>Sets the clip rectangle: centre x, centre y, width, height.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x, y, width, height);
	}

	/// <summary>
	/// How far content spanning min..max (in the panel's space) must move to lie inside the shown
	/// region (less the soft edges); content larger than the region is moved only to cover it.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			hx -= mClipSoftness.x;
			hy -= mClipSoftness.y;
		}
		Vector3 offset = Vector3.zero;
		offset.x = ConstrainAxis(min.x, max.x, cr.x - hx, cr.x + hx, false);
		offset.y = ConstrainAxis(min.y, max.y, cr.y - hy, cr.y + hy, true);
		return offset;
	}

	// Content smaller than the area keeps to its start (left, or top when fromTop); larger content
	// leaves no gap at either end.
	static float ConstrainAxis(float min, float max, float areaMin, float areaMax, bool fromTop)
	{
		if (max - min <= areaMax - areaMin)
		{
			if (fromTop) return areaMax - max;
			return areaMin - min;
		}
		if (min > areaMin) return areaMin - min;
		if (max < areaMax) return areaMax - max;
		return 0f;
	}

	/// <summary>The panel would rebuild its geometry; nothing is drawn here.</summary>
	public void Invalidate(bool includeChildren) { }

	public void Update() { }
}

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIRoot : MonoBehaviour
{
	/// <summary>Tallest the UI is laid out for, in virtual pixels.</summary>
	public int maximumHeight = 720;
}
