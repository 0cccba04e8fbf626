// Stands in for NGUI's sprite widgets and atlases: UIBasicSprite (type, flip, fill amount),
// UISprite (an atlas and a sprite name in it), UIAtlas and UISpriteData (the named rectangles of an
// atlas) and UISpriteAnimation (steps a sprite through the atlas sprites whose names share a prefix).
// The state is kept; the fills build no geometry.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] Type mType = Type.Simple;
	[SerializeField] Flip mFlip = Flip.Nothing;
	[SerializeField] float mFillAmount = 1f;

	// Texture coordinates of the sprite's outer rectangle and of its inner (border-less) one.
	protected Rect mInnerUV = new Rect();
	protected Rect mOuterUV = new Rect();

	public virtual Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; mChanged = true; } }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { if (mFlip != value) { mFlip = value; mChanged = true; } }
	}

	/// <summary>How much of a filled sprite shows, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mFillAmount != v) { mFillAmount = v; mChanged = true; }
		}
	}

	// Geometry for each sprite type; nothing is drawn, so they add none.
	protected void SimpleFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
	protected void SlicedFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
	protected void TiledFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
	protected void FilledFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
	protected void AdvancedFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	bool mGray;

	/// <summary>The atlas entry of spriteName, looked up when first needed.</summary>
	protected UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas == value) return;
			mAtlas = value;
			mSprite = null;
			mChanged = true;
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			mSprite = null;
			mChanged = true;
		}
	}

	public UISpriteData GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null && !string.IsNullOrEmpty(mSpriteName))
			mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	public override Texture mainTexture
	{
		get { return mAtlas != null ? mAtlas.texture : null; }
		set { }
	}

	/// <summary>Sizes the widget to its sprite's pixels.</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		if (type == Type.Simple || type == Type.Filled) SetDimensions(sp.width, sp.height);
	}

	/// <summary>Shows the sprite in grey (true) or in its colours (false).</summary>
	public void GrayScale(bool gray)
	{
		if (mGray == gray) return;
		mGray = gray;
		mChanged = true;
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	/// <summary>The atlas image.</summary>
	public Texture texture;

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name) || spriteList == null) return null;
		for (int i = 0; i < spriteList.Count; ++i)
			if (spriteList[i] != null && spriteList[i].name == name) return spriteList[i];
		return null;
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;

	UISprite mSprite;
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;
	List<string> mSpriteNames = new List<string>();

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix == value) return;
			mPrefix = value;
			RebuildSpriteList();
		}
	}

	public void Pause() { mActive = false; }

	void Start() { RebuildSpriteList(); }

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				if (!mLoop) { mActive = false; break; }
			}
			mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	// The atlas sprites whose names start with the prefix, in name order.
	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		mIndex = 0;
		mDelta = 0f;
		if (mSprite == null || mSprite.atlas == null || mSprite.atlas.spriteList == null) return;
		foreach (UISpriteData sd in mSprite.atlas.spriteList)
			if (sd != null && (string.IsNullOrEmpty(mPrefix) || sd.name.StartsWith(mPrefix))) mSpriteNames.Add(sd.name);
		mSpriteNames.Sort(System.StringComparer.Ordinal);
		if (mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}
