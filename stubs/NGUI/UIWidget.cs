// Stands in for NGUI's UIWidget: a rectangle on a panel with colour, alpha, size, depth and pivot.
// It keeps that state; drawing (OnFill, the materials) does nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] int mDepth = 0;

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	/// <summary>Set when the geometry must be built again.</summary>
	protected bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; mChanged = true; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	/// <summary>Alpha with the panels above it applied.</summary>
	public float finalAlpha
	{
		get
		{
			UIPanel p = panel;
			return p != null ? mColor.a * p.finalAlpha : mColor.a;
		}
	}

	/// <summary>The panel this widget belongs to: the nearest one at or above it.</summary>
	internal UIPanel panel
	{
		get { return UIPanel.Find(transform); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; mChanged = true; } }
	}

	/// <summary>The pivot, set without anything else changing.</summary>
	public Pivot rawPivot
	{
		get { return mPivot; }
		set { mPivot = value; mChanged = true; }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; mChanged = true; } }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public virtual void SetDimensions(int w, int h)
	{
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		mChanged = true;
		OnSizeChanged();
	}

	internal virtual void OnSizeChanged() { }

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Where the pivot sits on the widget, from (0,0) bottom-left to (1,1) top-right.</summary>
	internal Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

	internal static Vector2 GetPivotOffset(Pivot pv)
	{
		float x = (pv == Pivot.TopLeft || pv == Pivot.Left || pv == Pivot.BottomLeft) ? 0f
			: (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) ? 1f : 0.5f;
		float y = (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight) ? 1f
			: (pv == Pivot.BottomLeft || pv == Pivot.Bottom || pv == Pivot.BottomRight) ? 0f : 0.5f;
		return new Vector2(x, y);
	}

	/// <summary>The widget's rectangle around its own origin: left, bottom, right, top.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public virtual Vector4 border
	{
		get { return Vector4.zero; }
		set { }
	}

	public virtual Material material
	{
		get { return null; }
		set { }
	}

	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	public virtual Shader shader
	{
		get { return null; }
		set { }
	}

	public virtual void MakePixelPerfect() { }

	/// <summary>Geometry the panel would draw; nothing is drawn here.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}
