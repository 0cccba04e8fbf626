/*
 * Wraps a popup button's GameObject and two lists of MBPopupElement so the button can be switched
 * on or off as a unit. Enabling toggles the BoxCollider that takes clicks, and the Color variants
 * also repaint every element, either restoring its stored colour or dimming it. m_blnFixed, set
 * through ButtonFixed, freezes the non-Force methods, while the Force variants ignore it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MBPopupButton
{
	// Button looks of a basic popup, passed where it takes its text alignment; CLOSE shows the
	// text centred (2).
	public static class POPUP_BT_TYPE
	{
		public const int CLOSE = 2;
	}

	public List<MBPopupElement> m_listEditElement;
	public List<MBPopupElement> m_listElement;
	public GameObject	m_GameObj;
	public int			m_nIdx;
	public bool			m_blnFixed;

	public MBPopupButton()										{	m_blnFixed	=	false;		}
	public MBPopupButton(GameObject objGame)					
	{
		m_GameObj	=	objGame;	
		m_blnFixed	=	false;

		if( null	==	m_listEditElement )
		{
			m_listEditElement	=	new List<MBPopupElement>();
		}

		if( null	==	m_listElement )
		{
			m_listElement	=	new List<MBPopupElement>();
		}
	}
	~MBPopupButton()						{}

	public void ButtonFixed( bool blnSrc )
	{
		m_blnFixed	=	blnSrc;
	}
	public void EnableButton( bool blnSrc )
	{
		// A fixed button keeps its current collider state whatever is requested.
		if( m_blnFixed )
		{
			return;
		}

		// The collider is read before writing so an unchanged state is not reassigned; the object
		// must carry a BoxCollider, or GetComponent returns null and this line throws.
		if( m_GameObj.GetComponent<BoxCollider>().enabled	!=	blnSrc )
		{
			m_GameObj.GetComponent<BoxCollider>().enabled	=	blnSrc;
		}
	}

	public void EnableButtonForce( bool blnSrc )
	{
		if( m_GameObj.GetComponent<BoxCollider>().enabled	!=	blnSrc )
		{
			m_GameObj.GetComponent<BoxCollider>().enabled	=	blnSrc;
		}
	}

	public void EnableButtonColor( bool blnSrc )
	{
		if( m_blnFixed )
		{
			return;
		}

		EnableButton( blnSrc );

		m_GameObj.GetComponent<BoxCollider>().enabled	=	blnSrc;
		if( blnSrc )
		{			
			// The enabled look repaints each element with the colour captured when that element
			// was built.
			for( int i=0;i<m_listEditElement.Count;i++ )
			{
				m_listEditElement[i].m_GameObj.SetColor( m_listEditElement[i].m_Color );
			}

			for( int i=0;i<m_listElement.Count;i++ )
			{
				m_listElement[i].m_GameObj.SetColor( m_listElement[i].m_Color );
			}
		}
		else
		{
			// The disabled look halves the stored RGB and keeps 30% of alpha, e.g. (1, 0.8, 0.6,
			// 1) becomes (0.5, 0.4, 0.3, 0.3); the stored m_Color is untouched, so re-enabling
			// restores it exactly.
			for( int i=0;i<m_listEditElement.Count;i++ )
			{
				m_listEditElement[i].m_GameObj.SetColor( new Color( m_listEditElement[i].m_Color.r * 0.5f, m_listEditElement[i].m_Color.g * 0.5f, m_listEditElement[i].m_Color.b * 0.5f, m_listEditElement[i].m_Color.a * 0.3f ) );
			}

			for( int i=0;i<m_listElement.Count;i++ )
			{
				m_listElement[i].m_GameObj.SetColor( 
					new Color( m_listElement[i].m_Color.r * 0.5f, 
								m_listElement[i].m_Color.g * 0.5f, 
								m_listElement[i].m_Color.b * 0.5f, 
								m_listElement[i].m_Color.a * 0.3f ) 
					);
			}
		}
	}

	/// <summary>
	/// Same repaint as EnableButtonColor, but applied even when m_blnFixed is set.
	/// </summary>
	public void EnableButtonColorForce( bool blnSrc )
	{
		EnableButtonForce( blnSrc );

		m_GameObj.GetComponent<BoxCollider>().enabled	=	blnSrc;
		if( blnSrc )
		{			
			for( int i=0;i<m_listEditElement.Count;i++ )
			{
				m_listEditElement[i].m_GameObj.SetColor( m_listEditElement[i].m_Color );
			}

			for( int i=0;i<m_listElement.Count;i++ )
			{
				m_listElement[i].m_GameObj.SetColor( m_listElement[i].m_Color );
			}
		}
		else
		{
			for( int i=0;i<m_listEditElement.Count;i++ )
			{
				m_listEditElement[i].m_GameObj.SetColor( new Color( m_listEditElement[i].m_Color.r * 0.5f, m_listEditElement[i].m_Color.g * 0.5f, m_listEditElement[i].m_Color.b * 0.5f, m_listEditElement[i].m_Color.a * 0.3f ) );
			}

			for( int i=0;i<m_listElement.Count;i++ )
			{
				m_listElement[i].m_GameObj.SetColor( 
					new Color( m_listElement[i].m_Color.r * 0.5f, 
						m_listElement[i].m_Color.g * 0.5f, 
						m_listElement[i].m_Color.b * 0.5f, 
						m_listElement[i].m_Color.a * 0.3f ) 
					);
			}
		}
	}
}
