// Stands in for NGUI's UITexture: a widget showing a whole texture (with an optional material or
// shader). It keeps them; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { if (mTexture != value) { mTexture = value; mChanged = true; } }
	}

	public override Material material
	{
		get { return mMat; }
		set { if (mMat != value) { mMat = value; mChanged = true; } }
	}

	public override Shader shader
	{
		get { return mShader; }
		set { if (mShader != value) { mShader = value; mChanged = true; } }
	}
}
