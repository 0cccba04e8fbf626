/*
 * Plain data record describing one participant in a room: identity, turn order, play flags, money,
 * appearance, rank and team fields, plus one check for whether it is the local user.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBChessManRoomInfo
{
public int				n_ServerId;
/// <summary>
/// True only when this record's server id equals the id MBNetworkTCP reports for the local user.
/// </summary>
public bool IsMe(){	return n_ServerId == MBNetworkTCP.GetUserServerID();	}
public MB_ROOM_UER_TYPE	e_RoomUserType;
public string			str_UserName;
public string			str_uid;
public MB_CHESSMAN			eOrder;
public int				nStartDice;
public bool				bAI;
public bool				bAutoPlay;
public int				nBuilingCardCount;
public double				dCash;          
public double				dTotalMoney;
public int				nCharacterIndex;
public int				nDiceIndex;
public byte				byDiceLevel;
public MB_TEAM		e_TeamType;
public MB_PLAYER_POSITION e_PlayerPos;
public byte				byWaitPosition;	
public string           friendNickName;
public string           friendPicURL;
public bool bFisrtPlay;

public int nLevel;
public byte byMaxLevel;
public byte byGrade;                
public byte byNation;
public byte byNationStat;

public string           cUserPicUrl;
public double dGame_Money;
public int nWinPoint;
public int nIfwinPoint;
public int nIfdefeatpoint;
public int m_nRatingPoint;

/// <summary>
/// Neither list is created here, so both stay null until a caller assigns them.
/// </summary>
public List<int>		listAllyNation;
public List<int> l_goldKeyIdx;


}//
