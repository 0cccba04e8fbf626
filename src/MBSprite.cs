/*
 * Draws an atlas sprite whose nine-slice border comes from the component's own mBorder rather than
 * from the atlas entry. OnFill looks up the sprite and builds outer and inner texture rectangles
 * from its pixel rect and that border. It then passes them to the fill routine for the current
 * type.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("IXRAREL/MBSprite")]
public class MBSprite : UISprite
{
	/// <summary>
	/// Border in pixels, ordered left (x), bottom (y), right (z), top (w), matching SetBorder's
	/// parameter order.
	/// </summary>
	public Vector4 mBorder = Vector4.zero;

	public MBSprite() { }

    public override Vector4 border
    {
        get
        {
            return mBorder;
        }
    }

	
	public void SetBorder(int left, int bottom, int right, int top) {
		SetBorder(new Vector4(left, bottom, right, top));
	}

	/// <summary>
	/// Only a differing value sets mChanged, so the widget is flagged for a refill only on a real
	/// change.
	/// </summary>
	public void SetBorder(Vector4 value) {
        if (mBorder != value) 
        {
			mBorder = value;
			mChanged = true;
        }
    }

    // Virtual function called by the UIPanel that fills the buffers.
    #region virtual functions
    //! virtual functions
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
    {
        Texture tex = mainTexture;
        if (tex == null) return;

        // The sprite is looked up once and cached; if the atlas has no such name, nothing is
        // drawn.
        if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
        if (mSprite == null) return;

        // 텍스쳐 좌표 처리,
        mOuterUV.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
        // The inner rect shrinks by the border: a sprite at (0,0) sized 64x64 with border
        // (8,8,8,8) gives inner (8,8,48,48), offset by left and top.
        mInnerUV.Set(
            mSprite.x + mBorder.x, 
            mSprite.y + mBorder.w, 
            mSprite.width - mBorder.x - mBorder.z, 
            mSprite.height - mBorder.y - mBorder.w);

        mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
        mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);

        // A type with no case here adds no geometry.
        switch (type)
        {
            case Type.Simple:
                SimpleFill(verts, uvs, cols);
                break;

            case Type.Sliced:
                SlicedFill(verts, uvs, cols);
                break;

            case Type.Filled:
                FilledFill(verts, uvs, cols);
                break;

            case Type.Tiled:
                TiledFill(verts, uvs, cols);
                break;

            case Type.Advanced:
                AdvancedFill(verts, uvs, cols);
                break;
        }
    }
    #endregion //! virtual functions
}
