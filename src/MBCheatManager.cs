/*
 * Serializable data holders that pair a chessman owner with a land and building number, an amount
 * of money, a board position, or two dice values.
 */
using UnityEngine;
using System;

[Serializable]
public class MBCheatLand
{
	public int m_nLandOrder;
	public MB_CHESSMAN m_eOwner;
	public int m_nBuildingNumber;
}
[Serializable]
public class MBCheatMoney
{
	public MB_CHESSMAN m_eOwner;
	public double m_dMoney;
}
[Serializable]
public class MBCheatPosition
{
	public MB_CHESSMAN m_eOwner;
	public int m_nLandOrder;
}

[Serializable]
public class MBCheatDice
{
	public MB_CHESSMAN m_eOwner;
	public int m_nDice_1;
	public int m_nDice_2;
}
