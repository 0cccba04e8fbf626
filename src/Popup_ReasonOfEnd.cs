/*
 * Shows one end-of-game reason: the enum value indexes the win or lose list, that entry is
 * activated and every other entry in both lists is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_ReasonOfEnd : MBInGamePopupUi
{
	[Header("[Popup_ReasonOfEnd]")]
	public List<GameObject> m_listWinReason;
	public List<GameObject> m_listLoseReason;

	public enum eReasonOfEnd {
		eTimeOut,
		eTurnOut,
		eBankrupt,
		eMission
	}

	/// <summary>
	/// Example: eBankrupt with win false activates lose entry 2 and hides the rest; a list shorter
	/// than the index shows nothing.
	/// </summary>
	public void SetData( eReasonOfEnd type, bool win = true )
	{
		int i_type = (int)type;

		if( win == true)
		{
			for( int i = 0; i < m_listLoseReason.Count; i++ )
			{
				m_listLoseReason[i].SetActive(false);
			}

			for( int i = 0; i < m_listWinReason.Count; i++ )
			{
				m_listWinReason[i].SetActive(i == i_type);
			}
		}
		else
		{
			for( int i = 0; i < m_listLoseReason.Count; i++ )
			{
				m_listLoseReason[i].SetActive(i == i_type);
			}

			for( int i = 0; i < m_listWinReason.Count; i++ )
			{
				m_listWinReason[i].SetActive(false);
			}
		}
	}
}
