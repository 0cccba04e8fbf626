/*
 * A board link marker. It picks the icon sprite and one colour per link index for icon, glow and
 * lines, and plays the enter or exit animation for Make and Destroy. SetIconColor can recolour the
 * icon and a separate board object directly.
 */
using UnityEngine;

public class FMLink : MonoBehaviour
{
	public enum FM_LINK_State
	{
		Null,
		Make,		// 링크생성.
		Destroy,	// 링크해제.
		ReMake,		// 재생성.
	}

	public UISprite m_spriteIcon;
	public Animator m_animator;
	public UITexture	m_textureGlow;
	public UITexture	m_textureLine;

	public GameObject m_objEffect;
	public GameObject m_objIcon;

	public UITexture m_objtextureline2;

	/// <summary>
	/// Only SetState writes this.
	/// </summary>
	private FM_LINK_State	eState;

	public void PlayAni(string strAni)
	{
		m_animator.Play(strAni);
	}

	public void SetState(FM_LINK_State _state)
	{
		eState	= _state;
		string strAniState = string.Empty;
		switch (eState)
		{
			case FM_LINK_State.Make:
				strAniState = "Com_LinkIcon_ani";
				break;
			case FM_LINK_State.Destroy:
				strAniState = "Com_LinkIcon_Out_ani";
				break;
		}
		
		// Null and ReMake only store the state; no animation plays.
		if(eState == FM_LINK_State.Make || eState == FM_LINK_State.Destroy)
		PlayAni(strAniState);
	}

	// 아이콘 컬러 셋팅.
	public void SetIconColor(Color _color, GameObject objBoard)
	{
		if (m_spriteIcon != null) m_spriteIcon.color = _color;
		if (objBoard != null)
		{
			// Assumes a child named "board" carrying a UISprite.
			UISprite sprBoard = objBoard.transform.Find("board").GetComponent<UISprite>();
			sprBoard.color = _color;
		}
	}

	// 아이콘 셋팅.
	public void SetIcon(int idx, int nLandId)
	{
		// Index 0 is treated as link 1.
		if (idx == 0) idx = 1;

		if (m_spriteIcon != null)
		{
			// Index 3 gives "tile_link_03_2"; a two-digit index would give "tile_link_010_2".
			string strIconFilename = string.Format("tile_link_0{0}_2", idx);
			m_spriteIcon.spriteName = strIconFilename;
		}

		// 일러스트 와 일치 시킴.-_-;;;;
		Color col = new Color(1.0f, 1.0f, 1.0f);		// 링크 인덱스 체크용.
		// Only indices 1 to 7 have colours; any other keeps white.
		switch (idx)
		{
			case 1:	col = new Color(244.0f/255.0f, 60.0f/255.0f, 142.0f/255.0f); break;
			case 2:	col = new Color(75.0f/255.0f, 182.0f/255.0f, 0.0f/255.0f); break;
			case 3:	col = new Color(158.0f/255.0f, 57.0f/255.0f, 252.0f/255.0f); break;
			case 4:	col = new Color(255.0f/255.0f, 108.0f/255.0f, 0.0f/255.0f); break;
			case 5:	col = new Color(0.0f/255.0f, 208.0f/255.0f, 216.0f/255.0f); break;
			case 6:	col = new Color(255.0f/255.0f, 210.0f/255.0f, 0.0f/255.0f); break;
			case 7:	col = new Color(21.0f/255.0f, 36.0f/255.0f, 71.0f/255.0f); break;
		}

		if (m_textureGlow != null)
			m_textureGlow.color = col;

		if (m_textureLine != null)
			m_textureLine.color = col;

		if (m_objtextureline2 != null)
			m_objtextureline2.color = col;
	}
}
