/*
 * Keeps one shared instance holding four seat-indexed MBInfoCard lists; InitUserCardInfo empties
 * them, and IsChessMansCardInfoRecvFinished checks each seat's list through
 * GetInfoCardListByOrder.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MBCardManager
{
	private static MBCardManager _instance = null;
	public List<MBInfoCard> m_listAllInfoCard_User_1 = new List<MBInfoCard>();
	public List<MBInfoCard> m_listAllInfoCard_User_2 = new List<MBInfoCard>();
	public List<MBInfoCard> m_listAllInfoCard_User_3 = new List<MBInfoCard>();
	public List<MBInfoCard> m_listAllInfoCard_User_4 = new List<MBInfoCard>();
	
	
	public MBCardManager()
	{
		
	}
	
	/// <summary>
	/// Creates the instance on the first call; later calls return that same object.
	/// </summary>
	public static MBCardManager Instance()
	{
		if(_instance == null)
		{
			_instance = new MBCardManager();
		}
		
		return _instance;
	}


	public void InitUserCardInfo()
	{
			m_listAllInfoCard_User_1.Clear();
			m_listAllInfoCard_User_2.Clear();
			m_listAllInfoCard_User_3.Clear();
			m_listAllInfoCard_User_4.Clear();
	}


	public bool IsChessMansCardInfoRecvFinished()
	{
		for(int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; ++i)
		{
				List<MBInfoCard> listInfoCard = GetInfoCardListByOrder(i);
				// A seat counts as received once its list holds any card, and the first empty list
				// ends the check with false.
				if(listInfoCard.Count <= 0)
				{
						return false;
				}
		}
			return true;
	}


	public List<MBInfoCard> GetInfoCardListByOrder(int nOrder)
	{
		// Orders 0 to 3 map to lists 1 to 4, while order 4 passes this check and falls to the
		// default case, returning the first seat's list.
		if(nOrder < 0 || nOrder > 4)
			{
					return null;
			}

		switch(nOrder)
		{
		case 0:
			return m_listAllInfoCard_User_1;
		case 1:
			return m_listAllInfoCard_User_2;
		case 2:
			return m_listAllInfoCard_User_3;
		case 3:
			return m_listAllInfoCard_User_4;
		default:
			return m_listAllInfoCard_User_1;
		}	
	}
}
