/*
 * Scales background art once in Awake from the camera's aspect ratio. It enlarges a texture, a
 * sprite's size and an object's scale when the ratio falls on the chosen side of a reference
 * value. Nothing changes when MBCameraScale.Gap is effectively zero.
 */
using UnityEngine;

public class FMFitScreen : MonoBehaviour {

	public enum etype
	{
		kWidth,
		kHeight,
		kBoth,
		k4_3,
	}

	// 타입 설정
	[Header("타입 확인")]
	public	etype	m_Type;				// 타입

	// 사라지는 객체
	public	UITexture	m_BGTexure;		// 배경 이미지
	public	UISprite	m_Sprite;		// 스프라이트 이미지
	public	GameObject	m_Go;			// 객체 텍스쳐

	public float m_addValueW = 0;
	public float m_addValueH = 0;

	void Awake () 
	{
		float width		= MBCameraScale.AspectRatio;		// 화면 너비
		// k4_3 applies only at a ratio of 0.6666666 or above; a ratio of 0.75 gives a scale of
		// 1.125 and grows the sprite's height.
		if (m_Type == etype.k4_3 && width >= 0.6666666f && Mathf.Abs(MBCameraScale.Gap) > 0.001f)
		{
			float scale = width / 0.6666666f;

			if (m_BGTexure != null) {
				Vector3 temp = m_BGTexure.transform.localScale;
				temp *= scale;
				m_BGTexure.transform.localScale = temp;
			}

			if (m_Sprite != null) { float tempf = m_Sprite.height; tempf *= scale * (1+m_addValueH); m_Sprite.height = (int)tempf; }
			if (m_Go != null) { m_Go.transform.localScale *= scale * (1+m_addValueH); }
		}
		else
		{
			if (m_Type == etype.kWidth || m_Type == etype.kBoth) {
				// Narrow screens grow the width: a ratio of 0.5 gives 0.5625 / 0.5 = 1.125, and
				// m_addValueW 0.1 makes the sprite and object factor 1.2375 but leaves the texture
				// at 1.125.
				if (width < 0.5625f && Mathf.Abs(MBCameraScale.Gap) > 0.001f) {
					float scale = 0.5625f / width;
				
					if( m_BGTexure != null ) 
					{
						Vector3 temp = m_BGTexure.transform.localScale;
						temp *= scale;
						m_BGTexure.transform.localScale = temp;
					
					}
					if( m_Sprite != null ) { float tempf = m_Sprite.width; tempf *= scale*(1+m_addValueW); m_Sprite.width = (int)tempf; }
					if( m_Go != null ) { m_Go.transform.localScale *= scale*(1+m_addValueW); }
				}
			}
			if (m_Type == etype.kHeight || m_Type == etype.kBoth) {
				// Wider screens grow the height: a ratio of 0.75 gives about 1.333. kBoth runs at
				// most one of the two branches because they test opposite sides of 0.5625.
				if (width > 0.5625f && Mathf.Abs(MBCameraScale.Gap) > 0.001f) 
				{
					float scale	= width / 0.5625f;

					if (m_BGTexure != null) 
					{
						Vector3 temp = m_BGTexure.transform.localScale;
						temp *= scale;
						m_BGTexure.transform.localScale = temp;
					}
					
					if( m_Sprite != null ) { float tempf = m_Sprite.height; tempf *= scale*(1+m_addValueH); m_Sprite.height = (int)tempf; }
					if( m_Go != null ) { m_Go.transform.localScale *= scale*(1+m_addValueH); }
				}
			}
		}
	}
}
