/*
 * Singleton (created on first Instance call) holding event-land state: map type, bank levels, a
 * bank multiplier, a bank price and per-map-type prices. Bank levels use two fields: SetBankLev
 * records a pending level, GetBankLevel returns the applied one, and ChangeBankLev promotes
 * pending to applied.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBEventLand
{
	private static MBEventLand _instance = null;

	public MBLand m_CurrentLand = null;
	int m_nOldBankLev = 0;
	int m_nNewBankLev = 0;
	int m_nMultyBank = 0;
	public eMAP_TYPE m_eCurrentState;
    private double dComBankPriceMoney = 0;

	Dictionary<eMAP_TYPE, double> m_dicPriceInfo = new Dictionary<eMAP_TYPE, double>();


	public MBEventLand()
	{

	}

	public static MBEventLand Instance()
	{
		if ( null == _instance )
		{
			_instance = new MBEventLand();
		}
		
		return _instance;
	}

	public eMAP_TYPE MapType
	{
		set
		{
			m_eCurrentState = value;
		}
		get
		{
			return m_eCurrentState;
		}
	}


	public void InitBankLev()
	{
		m_nOldBankLev = 0;
		m_nNewBankLev = 0;
	}

	public void ChangeBankLev()
	{
		m_nOldBankLev = m_nNewBankLev;
	}

	public int GetMultyBank()
	{
		return m_nMultyBank;
	}

	public void SetBankMulty(int nMulty)
	{
		m_nMultyBank = nMulty;
	}

	/// <summary>
	/// Example: with the applied level 0 and the bank land's passage price 50, SetBankLev(3) makes
	/// GetBankLevel return 3 at once; with an applied level of 2, it stays 2 until ChangeBankLev.
	/// </summary>
	public void SetBankLev( int nLev )
	{
		m_nNewBankLev = nLev;

		int nLandId = MBLandManager.Instance().GetLandEventTypeById( MB_LAND_EVENT_TYPE.BANK );
		MBLand pkLand = MBLandManager.Instance().GetLandById( nLandId );

		if( 0 == m_nOldBankLev && 0 < pkLand.GetLandUIPassagePrice() )
		{
			m_nOldBankLev = m_nNewBankLev;
		}
	}

	public void SetComBankPrice(double Value)
	{
		dComBankPriceMoney = Value;
	}

    
	public double GetComBankPrice()
	{
		return dComBankPriceMoney;
	}

	public int GetBankLevel()
	{
		return m_nOldBankLev;
	}

	/// <summary>
	/// Overwrites an existing entry for the type or adds a new one.
	/// </summary>
	public void SetPrice( eMAP_TYPE _type, double _value )
	{
		if( m_dicPriceInfo.ContainsKey(_type) )
		{
			m_dicPriceInfo[ _type ] = _value;
		}
		else
		{
			m_dicPriceInfo.Add( _type, _value );
		}
	}

	/// <summary>
	/// Types never set read as 0.
	/// </summary>
	public double GetPrice( eMAP_TYPE _type )
	{
		if( m_dicPriceInfo.ContainsKey(_type) )
		{
			return m_dicPriceInfo[_type];
		}
		
		return 0d;
	}
}
