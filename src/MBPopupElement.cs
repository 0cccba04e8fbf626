/*
 * Pairs a popup GameObject with the colour read from it at construction, so buttons can dim it and
 * later restore it.
 */
using UnityEngine;

[System.Serializable]
public class MBPopupElement
{
	public MB_POPUP_ELEMENT_TYPE	m_eType;
	public GameObject			m_GameObj;
	public Color				m_Color;
	public int					m_nIdx;


	public MBPopupElement()									{	}
	public MBPopupElement( GameObject objGame )				{	m_GameObj	=	objGame;
																m_Color		=	m_GameObj.GetColor();
															}
	~MBPopupElement()						{}

}
