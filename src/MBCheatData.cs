//-------------------------------------------------------------------
// 파일명	: MBCheatData.cs
// 설 명	: 치트 관련해서 쓰는 데이타
//-------------------------------------------------------------------

using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Holds debug cheat values read from the XML text asset "Data/mb_cheat": land ownership and
/// building counts, per-player money, board positions, queued dice rolls and a turn count. One
/// shared MBCheatData is obtained through Instance(). LoadData() first empties every list and
/// resets the turn count, then refills them only when MBConst.USE_CHEAT_DATA is set. Callers read
/// the lists directly, while GetCheatDice hands out each dice entry once and removes it, so
/// repeated calls for one player walk through that player's entries in file order.
/// </summary>
[System.Serializable]
public class MBCheatLand
{	
	public int				m_nLandOrder		{ get; set;}	// 랜드번호
	public MB_CHESSMAN		m_eOwner			{ get; set;}	// 어떤 플레이어가 땅 소유자
	public int				m_nBuildingNumber	{ get; set;}	// 몇채를 지어놨는지	
}

[System.Serializable]
public class MBCheatMoney
{	
	public MB_CHESSMAN		m_eOwner{ get; set;}	// 어떤 플레이어의
	public double			m_dMoney{ get; set;}	// 머니
}

[System.Serializable]
public class MBCheatPosition
{	
	public MB_CHESSMAN		m_eOwner{ get; set;}	// 어떤 플레이어의
	public int				m_nLandOrder{ get; set;}	// 지금 위치
}

[System.Serializable]
public class MBCheatDice
{	
	public MB_CHESSMAN		m_eOwner{ get; set;}	// 어떤 플레이어의
	public int				m_nDice_1{ get; set;}	// 주사위 1
	public int				m_nDice_2{ get; set;}	// 주사위 2
}

[System.Serializable]
public class MBCheatData
{	
	/// <summary>
	/// Taken from the last &lt;current_turn&gt; found under cheat_data/turn_data, so with several
	/// turn_data nodes the last one wins; it stays 0 when there are none or cheats are off.
	/// </summary>
	public int					m_nRemainTurn;
	public List<MBCheatLand>	m_listLand;
	public List<MBCheatMoney>	m_listMoney;
	public List<MBCheatPosition>m_listPosition;
	public List<MBCheatDice>	m_listDice;
	

	// 생성자.
    public MBCheatData()
	{	
		// Fields have no initializers, so on a new instance every check here sees null; this keeps
		// all four lists non-null for LoadData and GetCheatDice.
		if ( m_listLand == null )
		{
			m_listLand		= new List<MBCheatLand>();
		}

		if ( m_listMoney == null )
		{
			m_listMoney		= new List<MBCheatMoney>();
		}

		if ( m_listPosition == null )
		{
			m_listPosition	= new List<MBCheatPosition>();
		}

		if ( m_listDice == null )
		{
			m_listDice		= new List<MBCheatDice>();
		}

    }

	// 객체를 반환한다.
    public static MBCheatData Instance()
    {
        // Created lazily on the first call, with no locking.
        if(_instance == null)
        {
            _instance = new MBCheatData();
        }
        return _instance;
    }

	 ~MBCheatData() { }


	 public void LoadData()
	 {
		// Clearing happens before the flag check, so even with cheats disabled a reload leaves
		// empty lists and a zero turn count rather than stale entries.
		while( m_listLand.Count > 0 )
		{
			m_listLand.RemoveAt( 0 );
		}

		while( m_listMoney.Count > 0 )
		{
			m_listMoney.RemoveAt( 0 );
		}

		while( m_listPosition.Count > 0 )
		{
			m_listPosition.RemoveAt( 0 );
		}

		while( m_listDice.Count > 0 )
		{
			m_listDice.RemoveAt( 0 );
		}

		m_nRemainTurn = 0;


		if( !MBConst.USE_CHEAT_DATA )
			return;

		// Expects a TextAsset at Resources/Data/mb_cheat; the cast and ToString need a loaded
		// asset.
		Object	objXmlText	= Resources.Load("Data/mb_cheat");
		string	strXml		= ((TextAsset)objXmlText).ToString();

		if( strXml != null )
		{
			XmlDocument xmlCheat = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the XML are not fetched.
			xmlCheat.XmlResolver = null;
			
			xmlCheat.LoadXml( strXml );
			XmlNodeList nodeList = xmlCheat.SelectNodes( "cheat_data/land_data/land_owner" );
			
			if( nodeList != null )
			{
				foreach( XmlNode node in nodeList )
				{
					if( node != null )
					{
						MBCheatLand	land = new MBCheatLand();
						XmlNode	subNode = null;
						
						// A missing child element leaves its property at the default (0 or the
						// enum's zero value); non-numeric text makes Convert throw, which stops
						// the load with the lists only partly filled.
						subNode = node.SelectSingleNode( "id" );
						if( subNode != null )
						{
							land.m_nLandOrder = System.Convert.ToInt32( subNode.InnerText );
						}
						
						subNode = node.SelectSingleNode( "user" );
						if( subNode != null )
						{
							// Casting an int to an enum does not check the value, so a number
							// outside MB_CHESSMAN's members is stored as is.
							land.m_eOwner = (MB_CHESSMAN)System.Convert.ToInt32( subNode.InnerText );
						}

						subNode = node.SelectSingleNode( "building_num" );
						if( subNode != null )
						{
							land.m_nBuildingNumber = System.Convert.ToInt32( subNode.InnerText );
						}

						m_listLand.Add( land );
					}
				}
			}
			
			nodeList = xmlCheat.SelectNodes( "cheat_data/turn_data" );
			if( nodeList != null )
			{
				foreach( XmlNode node in nodeList )
				{
					if( node != null )
					{
						XmlNode	subNode = null;
						
						subNode = node.SelectSingleNode( "current_turn" );
						if( subNode != null )
						{
							m_nRemainTurn = System.Convert.ToInt32( subNode.InnerText );
						}
					}
				}
			}
			
			
			nodeList = xmlCheat.SelectNodes( "cheat_data/money_data/money_info" );
			
			if( nodeList != null )
			{
				foreach( XmlNode node in nodeList )
				{
					if( node != null )
					{
						MBCheatMoney	money	= new MBCheatMoney();
						XmlNode			subNode = null;
						
						subNode = node.SelectSingleNode( "user" );
						if( subNode != null )
						{
							money.m_eOwner = (MB_CHESSMAN)System.Convert.ToInt32( subNode.InnerText );
						}
						
						subNode = node.SelectSingleNode( "money" );
						if( subNode != null )
						{
							money.m_dMoney = System.Convert.ToDouble( subNode.InnerText );
						}
						
						m_listMoney.Add( money );
					}
				}
			}
			
			
			nodeList = xmlCheat.SelectNodes( "cheat_data/position_data/position_info" );
			
			if( nodeList != null )
			{
				foreach( XmlNode node in nodeList )
				{
					if( node != null )
					{
						MBCheatPosition	pos = new MBCheatPosition();
						XmlNode			subNode = null;
						
						subNode = node.SelectSingleNode( "user" );
						if( subNode != null )
						{
							pos.m_eOwner = (MB_CHESSMAN)System.Convert.ToInt32( subNode.InnerText );
						}
						
						subNode = node.SelectSingleNode( "position" );
						if( subNode != null )
						{
							pos.m_nLandOrder = System.Convert.ToInt32( subNode.InnerText );
						}
						
						m_listPosition.Add( pos );
					}
				}
			}
			
			
			nodeList = xmlCheat.SelectNodes( "cheat_data/dice_data/dice_info" );
			
			if( nodeList != null )
			{
				foreach( XmlNode node in nodeList )
				{
					if( node != null )
					{
						MBCheatDice	dice	= new MBCheatDice();
						XmlNode			subNode = null;
						
						subNode = node.SelectSingleNode( "user" );
						if( subNode != null )
						{
							dice.m_eOwner = (MB_CHESSMAN)System.Convert.ToInt32( subNode.InnerText );
						}
						
						subNode = node.SelectSingleNode( "dice_1" );
						if( subNode != null )
						{
							dice.m_nDice_1 = System.Convert.ToInt32( subNode.InnerText );
						}
						
						subNode = node.SelectSingleNode( "dice_2" );
						if( subNode != null )
						{
							dice.m_nDice_2 = System.Convert.ToInt32( subNode.InnerText );
						}
						
						m_listDice.Add( dice );
					}
				}
			}
			nodeList	= null;
			xmlCheat	= null;
		}
		
		// The parsed lists keep their own copies of the values, so the text asset can be released.
		Resources.UnloadAsset( objXmlText );
	 }

	/// <summary>
	/// Scans in list order for the first entry owned by eOrder, removes that same object and
	/// returns it, or returns null when none is left. Example: with [A(3,4), B(1,1), A(6,6)], calls
	/// for A give (3,4), then (6,6), then null. Returning right after the removal keeps the loop
	/// from indexing the shifted list.
	/// </summary>
	public MBCheatDice GetCheatDice( MB_CHESSMAN eOrder )
	{
		for( int i = 0 ; i < m_listDice.Count ; ++i )
		{
			MBCheatDice	dice = m_listDice[i];

			// 해당 플래이어인가?
			if( dice.m_eOwner == eOrder )
			{
				// 리스트에서 삭제
				m_listDice.Remove( dice );
				
				// 치트 데이타 반환
				return dice;
			}
		}

		return null;
	}



    /// <summary>
    /// Backing field for Instance(); being static, it keeps the loaded cheat data for as long as
    /// the class stays loaded.
    /// </summary>
    static MBCheatData _instance = null;
}
