/*
 * Handles the game-start phase of the room TCP protocol. Receive handlers read a packet body field
 * by field with MBUtil getters that share one advancing offset. They write the results into
 * singleton managers (MBGamePlayManager, MBChessManManager, MBLandManager, MBEventLand) and then
 * change scenes or open popups. Send methods build short byte arrays and pass them to
 * MBNetworkTcpManager.Send. ReceiveGameStart fills the room slots, loads land data and leads
 * through OnLoadDataLoaded to the game scene. The shared e_LandDataState lets ReceiveGameLandInfo
 * apply land data once per start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//======================================//
// * 기계적인 TCP/IP 관련 데이터 모음    //
//											//
//  여긴 그냥 메세지 생겼다고 bodydata채우고 Send하고										//
//======================================//
public partial class MBNetworkTCP
{
	#region 메세지 응답

	/// <summary>
	/// 인게임 로딩 시작.
	/// CMD_GAME_START
	/// </summary>
	public static void ReceiveGameStart( MBTcpPacket obj_Packet )
	{
		// These flags are set before anything else, so the managers show a start in progress with
		// order selection not done. ReceiveIngameStart later sets IsOrderSelectFinished back to
		// true.
		MBGamePlayManager.Instance().IsSuspendGameStart = true;
		MBGamePlayManager.Instance().IsOrderSelectFinished = false;
		// The cast gives null outside the wait room scene, and then the emoticon clearing below is
		// skipped.
		Scene012WaitRoom curScene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;

		if( curScene != null && curScene.m_chat != null )
			curScene.m_chat.AllRemoveEmoticon();

		MBGlobal.Instance().m_MainFrame.CancelBtnOff();

		int nBodyOffset = 0;
		int nMyIdx = 0;

		// When the SNS connection flag is set, the local user's data is sent with argument 0
		// before the body is parsed.
		if (Kakao3.IS_SNS_CONNECT)
		{
			FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 0);
		}

		//랜드데이터 중복 방지
		e_LandDataState = MB_LAND_DATA_STATE.NULL;
		// These are first-seen flags for team play. The first slot read with team 0 gets TEAM_A_1
		// and any later one gets TEAM_A_2. Team 1 gets TEAM_B_1 and TEAM_B_2 the same way.
		bool bTeamA = true;
		bool bTeamB = true;
		int eTeam = 0;

		// The land state was reset to NULL just above so that the next CMD_GAME_LAND_INFO is
		// applied again. The body is one byte for the start turn, then one record per room slot,
		// then an int64 start money.
		int nStartTurn = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );
		MBGamePlayManager.Instance().m_nStartTurn = nStartTurn;

        // The record count comes from the existing l_ChessManRoomInfo count, not from the packet,
        // so the list must already have one entry per slot. Each record holds int32 server id, u8
        // order, start dice, AI flag and card count, int64 cash and total money, int32 character
        // and dice index, u8 dice level and team, two fixed-length strings, u8 first-play flag and
        // one more fixed-length string.
        for ( int i=0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++ )
		{
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].n_ServerId = MBUtil.GetInt32( obj_Packet.byte_Body, ref nBodyOffset );
			// If no slot matches the local server id, nMyIdx stays 0 and slot 0 is treated as the
			// local player from here on.
			if( MBChessManManager.Instance().l_ChessManRoomInfo[ i ].n_ServerId == GetUserServerID() )
			{
				nMyIdx = i;
			}
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].eOrder = (MB_CHESSMAN)MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].nStartDice = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );
			// Only the value 1 gives true; every other byte value counts as no AI.
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].bAI = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset ) == 1 ? true : false;
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].nBuilingCardCount = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );

			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].dCash = MBUtil.GetInt64( obj_Packet.byte_Body, ref nBodyOffset );
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].dTotalMoney = MBUtil.GetInt64( obj_Packet.byte_Body, ref nBodyOffset );
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].nCharacterIndex = MBUtil.GetInt32( obj_Packet.byte_Body, ref nBodyOffset );
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].nDiceIndex = MBUtil.GetInt32( obj_Packet.byte_Body, ref nBodyOffset );

			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].byDiceLevel = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );

			// Auto-play is cleared for every slot at each game start, whatever it was in the
			// previous game.
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].bAutoPlay = false;

			eTeam = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );
			// For example, team bytes 0,1,0,1 in team play give TEAM_A_1, TEAM_B_1, TEAM_A_2,
			// TEAM_B_2. A team byte other than 0 or 1 leaves e_TeamType as it was. Outside team
			// play the byte is cast straight to MB_TEAM.
			if( MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM )
			{
				if( eTeam == 0 ) // 4명 팀 플레이 중 내팀은 0으로 온다
				{
					if( bTeamA )
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[ i ].e_TeamType = MB_TEAM.TEAM_A_1;
						bTeamA = false;
					}
					else
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[ i ].e_TeamType = MB_TEAM.TEAM_A_2;
					}
				}
				else if( eTeam == 1 )
				{
					if( bTeamB )
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[ i ].e_TeamType = MB_TEAM.TEAM_B_1;
						bTeamB = false;
					}
					else
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[ i ].e_TeamType = MB_TEAM.TEAM_B_2;
					}
				}
			}
			else
			{
				MBChessManManager.Instance().l_ChessManRoomInfo[ i ].e_TeamType = (MB_TEAM)eTeam;
			}

			// 팀에 보낸 유저 닉네임/url
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].friendNickName = MBUtil.GetString( obj_Packet.byte_Body, ref nBodyOffset, MBConst.NETWORK_UERNAME_LENGTH );
			// The string lengths come from MBConst and must match the server's padded field
			// widths, or every later field in this record and in the following slots is read from
			// the wrong offset.
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].friendPicURL = MBUtil.GetString( obj_Packet.byte_Body, ref nBodyOffset, MBConst.NETWORK_PICURL_LENGTH );
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].bFisrtPlay = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset ) == 1;
			MBChessManManager.Instance().l_ChessManRoomInfo[ i ].cUserPicUrl = MBUtil.GetString( obj_Packet.byte_Body, ref nBodyOffset, MBConst.NETWORK_PICURL_LENGTH );
		}

		FMMatchingInfo.Instance().IngameStartMoney = MBUtil.GetInt64( obj_Packet.byte_Body, ref nBodyOffset );
		// IngameStartMoney ends up as the local slot's cash. The int64 read on the line above only
		// moves the offset forward past its eight bytes.
		FMMatchingInfo.Instance().IngameStartMoney = MBChessManManager.Instance().l_ChessManRoomInfo[ nMyIdx ].dCash;

		// The local order and the room-info index both come from the slot found by the server id
		// match.
		MBChessManManager.Instance().SetLocalUserOrder( MBChessManManager.Instance().l_ChessManRoomInfo[ nMyIdx ].eOrder );
		MBGamePlayManager.Instance().n_RoomInfoMyIdx = nMyIdx;

		MBChessManManager.Instance().InitTurnFinished();

		if (MBGlobal.Instance().IsCompetition)
		{
			MBSoundManager.Instance().PlayOneEffect("match_success", false, null, 1.0f);
		}
		else
		{
			MBSoundManager.Instance().PlayOneVoice("nar_start", false, null, 1.0f);
		}

		// The energy cost is 1 for practice and beginner, 2 for normal and 3 for expert. Any other
		// channel deducts nothing.
		switch( MBGamePlayManager.Instance().m_eTypeChannel )
		{
			case MB_TYPE_CHANNEL.PRACTICE:
			case MB_TYPE_CHANNEL.BEGINNER:
				MBUserInfo.Instance.EnergyAdd( -1 );
				break;
			case MB_TYPE_CHANNEL.NORMAL:
				MBUserInfo.Instance.EnergyAdd( -2 );
				break;
			case MB_TYPE_CHANNEL.EXPERT:
				MBUserInfo.Instance.EnergyAdd( -3 );
				break;
		}

		// Land data is loaded before the scene change, so it is in place when the game scene
		// starts.
		MBLandData.LoadLandData();

		// Only when the competition scene is current does its own ReceiveGameStart run first, and
		// the scene change then waits for its callback.
		Scene030Competition compScene = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

		// MBGlobal.Instance().StartFadeOut() 을 서버 메시지 받은 직후에 하기 때문에.
		// 카메라 리셋 후 폐이드 아웃 해야 됨.
		if (compScene != null)
		{
			compScene.ReceiveGameStart(() =>
			{
				OnLoadDataLoaded();
			});
		}
		else
		{
			OnLoadDataLoaded();
		}
	}

	/// <summary>
	/// Checks every 0.1 seconds until the current scene is the loading scene. It then changes to
	/// the game scene once and clears IsRematch. It has no timeout, so it keeps polling for as long
	/// as the loading scene never comes.
	/// </summary>
	public static IEnumerator CheckStart()
	{
		bool bCompleteLoading = false;
		while (bCompleteLoading == false)
		{
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._LOADING_SCENE)
			{
				MBSceneManager.Instance().ChangeScene(MB_SCENE._013_GAME);
				bCompleteLoading = true;
                MBGamePlayManager.Instance().IsRematch = false;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Does nothing when ReGameStart is set. Otherwise a normal start changes scene at once, and a
	/// rematch waits for the loading scene through CheckStart, run on the main frame's
	/// MonoBehaviour.
	/// </summary>
	private static void OnLoadDataLoaded()
	{
		if (MBGlobal.Instance().ReGameStart == false)
		{
			if (MBGamePlayManager.Instance().IsRematch == false)
				MBSceneManager.Instance().ChangeScene(MB_SCENE._013_GAME);
			else
				MBGlobal.Instance().m_MainFrame.StartCoroutine(CheckStart());
		}
	}

	/// <summary>
	/// The body is ignored, so this message has no effect on the client.
	/// </summary>
	public static void ReceiveLastCardInfo( MBTcpPacket obj_Packet )
	{
	}

	/// <summary>
	/// The body is ignored, so this message has no effect on the client.
	/// </summary>
	public static void ReceiveCardInfo( MBTcpPacket obj_Packet )
	{
	}

	/// <summary>
	/// 인게임 시작
	/// CMD_INGAME_START
	/// </summary>
	/// <param name="obj_Packet"></param>
	public static void ReceiveIngameStart( MBTcpPacket obj_Packet )
	{
		// The game has started (MBGameActionControler's game start clears it too): a drop from now
		// on reconnects into the game instead of restarting.
		MBGamePlayManager.Instance().IngameSceneLoading = false;
		// The guard makes a repeated CMD_INGAME_START harmless: a second one only clears
		// IngameSceneLoading and leaves both ready flags alone.
		if( MBGamePlayManager.Instance().IsGamePlayReady == true )
		{
			return;
		}
		MBGamePlayManager.Instance().IsOrderSelectFinished = true;
		MBGamePlayManager.Instance().IsGamePlayReady = true;
	}

	/// <summary>
	/// 대결중 방나감.
	/// CMD_ROOM_EXIT_OTHER
	/// </summary>
	/// <param name="obj_Packet"></param>
	public static void ReceiveRoomExitOther( MBTcpPacket obj_Packet )
	{
		// Only the first leaver during a running game is handled. Once m_strRoomOutPlayerName is
		// set, further exit messages are ignored until something else clears it. The game scene
		// and a state other than RESULT are also required.
		if ( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME
			&& MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.RESULT
			&& MBNetworkTcpManager.Instance().m_strRoomOutPlayerName == null )
		{
			int nIndex = 0;
			// The buffer is one byte longer than the body, so it always ends with a zero byte.
			// TrimEnd then strips that byte and any zero padding from the body before the name is
			// shown.
			byte[] nCharary = new byte[ obj_Packet.byte_Body.Length+1 ];
			for ( int iter = 0; iter < obj_Packet.byte_Body.Length; iter++ )
			{
				nCharary[ iter ] = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nIndex );
			}

			string s = System.Text.Encoding.UTF8.GetString( nCharary ).TrimEnd('\0');

			// This comparison depends on the declaration order of MB_GAME_STATE: states declared
			// before GAME_START fade in first.
			if ( MBGamePlayManager.Instance().e_GameState < MB_GAME_STATE.GAME_START )
			{
				MBGlobal.Instance().StartFadeIn();
			}

			MBNetworkTcpManager.Instance().m_strRoomOutPlayerName = s;
			MBPopupManager.Instance().AddPopup_NetworkErrorOtherExit( s );
		}

	}

	/// <summary>
	/// 게임순서 정할때
	/// CMD_SELECT_FIRST
	/// </summary>
	/// <param name="obj_Packet"></param>
	public static void ReceiveSelectFirst( MBTcpPacket obj_Packet )
	{
	}

	/// <summary>
	/// 이벤트 정보
	/// CMD_EVENT_LAND
	/// </summary>
	/// <param name="obj_Packet"></param>
	public static void ReceiveEventLand( MBTcpPacket obj_Packet )
	{
		// The body is a u8 count, then count pairs of (u8 land id, u8 event type), then a u8 multi
		// flag and a u8 speed flag. Each flag counts as set only when it is 1.
		if ( obj_Packet == null )
		{
			return;
		}

		int nOffset = 0;

		// 리스트로 온다 갯수 받고.
		int nCount = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );

		List<int> nLandIndex = new List<int>();
		List<int> nEventTypeList = new List<int>();

		for ( int iter = 0; iter < nCount; iter++ )
		{
			// 랜드 인덱스.
			int nId = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );
			nLandIndex.Add( nId );
			// 이벤트 타입
			int nEventType = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );
			nEventTypeList.Add( nEventType );
		}

		// Multi 인지 Sub인지.
		bool bMultiEvent = false;
		if ( 1 == MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset ) )
		{
			bMultiEvent = true;
		}

		bool bIsSpeed = false;
		if (1 == MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset))
		{
			bIsSpeed = true;
		}

		List<MBLand> nList = MBLandManager.Instance().GetLandList();

		// Every board land is compared with every received id. If an id appears twice, the later
		// pair wins because it is applied last.
		for ( int iter = 0; iter < nList.Count; iter++ )
		{
			for ( int jter = 0; jter < nLandIndex.Count; jter++ )
			{
				if ( nList[ iter ].n_Id == nLandIndex[ jter ] )
				{
					MBLand l = nList[ iter ];
					// 이벤트 땅 설정.
					l.EventLandType = (FM_EVENTLAND_TYPE)nEventTypeList[ jter ];

					// A multi place always gets the main setting. In normal mode it also gets the
					// sub setting. In speed mode it gets the sub setting only when the packet's
					// speed flag is 1, with the sub text shown first if the multi flag is set.
					// Types other than the three handled here only get EventLandType assigned.
					if ( l.EventLandType == FM_EVENTLAND_TYPE.MultyEventPlace )
					{
						l.MainEventLandSetting();
						if (!MBGlobal.Instance().IsSpeed)
						{
							l.SubEventLandSetting(bMultiEvent);
						}
						else
						{
							if (bIsSpeed == true)
							{
								if (bMultiEvent == true)
								{
									l.ShowSubEventText();
								}

								l.SubEventLandSetting(bMultiEvent);
							}
						}

					}
					else if ( l.EventLandType == FM_EVENTLAND_TYPE.MainEventPlace )
					{
						l.MainEventLandSetting();
					}
					else if ( l.EventLandType == FM_EVENTLAND_TYPE.SubEventPlace )
					{
						// Unlike the multi place, a sub place in speed mode gets its sub setting
						// whatever the packet's speed flag is.
						if (!MBGlobal.Instance().IsSpeed)
						{
							l.SubEventLandSetting(bMultiEvent);
						}
						else
						{
							if (bMultiEvent == true)
							{
								l.ShowSubEventText();
							}

							l.SubEventLandSetting(bMultiEvent);
						}
					}
				}
			}
		}
	}

	public static void ReceiveCompetitionOrderInfo(MBTcpPacket obj_Packet)
	{
		// The body is three bytes, one card index each. The list is reused and cleared, so it
		// always holds exactly these three after the call.
		if (obj_Packet == null)
		{
			return;
		}

		int nOffset = 0;

		int nIndex0 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);
		int nIndex1 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);
		int nIndex2 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);

		if(MBGamePlayManager.Instance().m_listSelectOrderCard == null)
		{
			MBGamePlayManager.Instance().m_listSelectOrderCard = new List<int>();
		}
		else
		{
			MBGamePlayManager.Instance().m_listSelectOrderCard.Clear();
		}

		MBGamePlayManager.Instance().m_listSelectOrderCard.Add(nIndex0);
		MBGamePlayManager.Instance().m_listSelectOrderCard.Add(nIndex1);
		MBGamePlayManager.Instance().m_listSelectOrderCard.Add(nIndex2);

		// IsReceiveOrderInfo is set last, after the list is complete, so code that checks the flag
		// sees all three entries.
		MBGamePlayManager.Instance().IsReceiveOrderInfo = true;
	}

	
	public static void ReceiveComepetitonRemainTime(MBTcpPacket obj_Packet)
	{
		if (obj_Packet == null)
		{
			return;
		}

		int nOffset = 0;

		// The body is one int32 of remaining time. It is applied only while the game scene's
		// LimitTime is above 0, and fLimitTime is then reset to 0. When LimitTime is 0 or less,
		// the message is ignored.
		int nRemainTime = MBUtil.GetInt32(obj_Packet.byte_Body, ref nOffset);

		if( MBGamePlayManager.Instance().m_SceneGame.LimitTime > 0)
		{
			MBGamePlayManager.Instance().m_SceneGame.LimitTime = nRemainTime;
			MBGamePlayManager.Instance().m_SceneGame.IsLimitTime = true;
			MBGamePlayManager.Instance().m_SceneGame.fLimitTime = 0f;
		}		
	}

	// 대결 짬뽕 결과
	public static void ReceiveCompetitionResult(MBTcpPacket obj_Packet)
	{
		// The body is u8 wait-position index and u8 result (1 fail, 0 success). On success it
		// continues with u8 resource index, u8 position and u8 finished flag. When that flag is 1
		// it adds u8 count and count triples of (wait position, order, turn). Any other result
		// value does nothing.
		if (obj_Packet == null)
		{
			return;
		}

		int nOffset = 0;

		int nIndex = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);
		int nResult = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);

		if (nResult == 1 )//실패
		{
			// On failure only the card's SelectFail runs, and the rest of the body is not read.
			if(MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard != null)
			{
				MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard.SelectFail();
			}			
		}

		else if (nResult == 0)//성공
		{
			int nResourceIndex = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);
			int nPos = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);
			int nCheckOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);																			                     

			if (MBGamePlayManager.Instance().m_objGameOrderSelect != null && MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard != null)
			{
				MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard.ChoiceCard(nResourceIndex, nIndex);
			}
			
														
			if (MBGamePlayManager.Instance().m_objGameOrderSelect != null && MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard != null)
			{
				// The chessman at the picked card's wait position is handed to SelectStop, after
				// the card choice is shown on the line above.
				MBChessMan follower = MBChessManManager.Instance().GetChessmanByWaitPos(nIndex);
				MBGamePlayManager.Instance().m_objGameOrderSelect.SelectStop(follower);
			}
			
			//순서정하기가 끝났을 경우
			if (nCheckOrder == 1)
			{
				int nOrderCount = (int)MBUtil.GetUInt8(obj_Packet.byte_Body,ref nOffset);
				
				List<MBChessMan> listChess = MBChessManManager.Instance().GetChessManList();
				MBChessMan localUser = MBChessManManager.Instance().GetLocalUser();

				for (int i = 0; i < nOrderCount; i++)
				{
					int nWatingPos = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);
					int nOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);
					int nOrderToturn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);


					// The local player's order is set through SetLocalUserOrder. Every chessman
					// whose wait position matches also gets e_Order set directly.
					if (localUser.nWaitPos == nWatingPos)
					{			
						MBChessManManager.Instance().SetLocalUserOrder((MB_CHESSMAN)nOrder);						
					}

					for (int j = 0; j < listChess.Count; j++)
					{
						if (nWatingPos == listChess[j].nWaitPos)
						{
							listChess[j].e_Order = (MB_CHESSMAN)nOrder;
						}
					}
				}
				
				if(MBGamePlayManager.Instance().m_objGameOrderSelect != null && MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard != null)
				{
					// EndEffect runs 1 second later. The null check is done now, not when the
					// delayed call runs.
					MBGlobal.Instance().DelayFunc(1.0f, delegate ()
					{
						MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard.EndEffect();
					});

				}				
			}
		}
	}

	/// <summary>
	/// 랜드 정보
	/// CMD_GAME_LAND_INFO
	/// </summary>
	/// <param name="obj_Packet"></param>
	public static void ReceiveGameLandInfo( MBTcpPacket obj_Packet )
	{
		// Once FINISHED, repeated land info is ignored until ReceiveGameStart resets the state to
		// NULL.
		if( e_LandDataState == MB_LAND_DATA_STATE.FINISHED )
		{
			return;
		}

		if ( obj_Packet == null )
		{
			return;
		}

		int nOffset = 0;
		// 리스트로 온다 갯수 받고.
		byte nCount = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );

		// 리스트 내용.
		byte nLevel;// 땅레벨
		byte nLandIndex;// 땅 인덱스
		byte nUpgradeState;// 건설상태
		byte pbOpened;// 픈된땅
		double dBuyPrice;// 구입 비용
		double dTransferPrice;// 수수료
		int nFactorialValue = 0; // 원금 큰사이즈
		byte byEventType = 0;  // 기본 0 번째 일반 땅

		MBLand objLand = null;

		// The opened list is cleared first, so afterwards it holds only lands flagged opened in
		// this packet. Each record is 25 bytes (four u8, two int64, one int32, one u8). For
		// example, 3 lands make a body of 2 + 75 = 77 bytes.
		MBGamePlayManager.Instance().InitLandOpendList();

		// This second header byte is read after the count and used only to size the super-key
		// list.
		int length = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);

		MBGamePlayManager.Instance().InitSuperKeyList(length);

		for ( int iter = 0; iter < nCount; iter++ )
		{
			nLevel = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );
			nLandIndex = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );
			nUpgradeState = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );
			pbOpened = MBUtil.GetUInt8( obj_Packet.byte_Body, ref nOffset );
			dBuyPrice = MBUtil.GetInt64( obj_Packet.byte_Body, ref nOffset );
			dTransferPrice = MBUtil.GetInt64( obj_Packet.byte_Body, ref nOffset );
			
			nFactorialValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nOffset);
			byEventType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nOffset);

			objLand = MBLandManager.Instance().GetLandById( nLandIndex );
			
			// For an unknown land id the record's bytes have already been read, so skipping it
			// keeps the offset lined up for the next record.
			if ( objLand == null )
			{
				objLand = MBLandManager.Instance().GetLandById( 1 );
				continue;
			}

			// Level, event type and multiple are applied before the opened check and the price
			// data, so they are set even when obj_LandData is missing below.
			objLand.SetLandData( nLevel );
			objLand.SetLandEventType( byEventType );
			objLand.m_nOriginalMultipleValue = nFactorialValue;

			if ( pbOpened == 1 )
			{
				MBGamePlayManager.Instance().AddLandOpenedList( objLand );
			}

			// 주변 Land 정보를 도착했을시 확인.
			if( objLand.obj_LandData == null )
			{
				// Without obj_LandData the buy and transfer prices of this record are dropped
				// after an error log. The loop then moves on.
				Debug.LogError( "objLand.obj_LandData Null" );
			}
			else
			{
				objLand.obj_LandData.d_PriceBuy = dBuyPrice;
				objLand.SetLandTransferPrice( dTransferPrice );
				objLand.SetPassageMoney( dTransferPrice );// 수수료만 복원, 이벤트 관련 수수료는 따로 넣지 말 것
			}			
		}

		// The state becomes FINISHED even when some records were skipped.
		e_LandDataState = MB_LAND_DATA_STATE.FINISHED;
	}

	#endregion

	#region 메세지 보냄
	/// <summary>
	/// CMD_CHANGE_OPENCARD_WAY
	/// </summary>
	public static void SendChangeOpenCardWay( bool bRandSelect )
	{
		byte[] b;
		b = new byte[ 1 ];
		// One byte, 1 for random selection and 0 otherwise.
		b[ 0 ] = ( bRandSelect == true ) ? (byte)1 : (byte)0;
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_CHANGE_OPENCARD_WAY, b );
	}

	///<summary>
	/// 파산시 방나감.
	/// CMD_BANKRUPT_GAME_EXIT
	/// </summary>
	public static void SendBankruptGameExit()
	{
		// Nothing is sent during the local player's own turn. Otherwise the exit button is hidden
		// before the message goes out, and m_bBankruptExit is set after Send.
		if( MBGamePlayManager.Instance().IsMyTurn() == true )
			return;
		MBGamePlayManager.Instance().m_SceneGame.SetExitBtn( false );

		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_BANKRUPT_GAME_EXIT );
		MBGamePlayManager.Instance().m_bBankruptExit = true;
	}

	/// <summary>
	/// 하나로 퉁침.
	/// </summary>
	public static void SendIngameEventTutorialState( EVENT_TUTORIAL_TYPE emType )
	{
		byte[] b = new byte[ 1 ];
		// The single body byte is the enum value, cut to its low byte.
		b[ 0 ] = (byte)emType;
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_INGAME_EVENT_TUTORIAL_STATE, b );
	}

	/// <summary>
	/// 파산시 방나감.
	/// CMD_BANKRUPT_GAME_EXIT
	/// </summary>
	public static void RecvBankruptGameExit( MBTcpPacket obj_Packet )
	{
		// C# evaluates arguments left to right, so the reads in SetEndData follow the parameter
		// order. Each end record is 42 bytes and each experience record 13 bytes. For example, 4
		// players give 1 + 168 + 52 = 221 bytes before the optional block. The last two arguments
		// are fixed zeros and are not read from the packet.
		if( obj_Packet == null )
		{
			return;
		}

		int n_Offset = 0;

		byte byChessmanCount;

		byChessmanCount = MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset );

		MBChessMan follower;

		for( int i=0; i < byChessmanCount; i++ )
		{
			follower = MBChessManManager.Instance().GetChessManByOrder( (MB_CHESSMAN)MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ) );
			follower.SetMyRank((MB_CHESSMAN)MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ) );
			follower.SetEndData( MBUtil.GetInt32( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetInt32( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetInt32( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetInt32( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetInt32( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetInt32( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ) == 1 ? true : false,
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ) == 1 ? true : false,
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ) == 1 ? true : false,
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetInt32( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ),
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ), // 결과주사위
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ), // 기본주사위
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ), // 주사위
								 MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset ), // 주사위업그레이드 횟수
								 0,     // 랜드포인트
								 0 );
		}

        // The experience records come after all end records, and each one names its chessman again
        // by order byte.
        for (int i = 0; i < byChessmanCount; i++)
        {
            // 경험치 정보
            int eOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
            int expGip = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);
            int expPos = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);
            int expDen = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);

            follower = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)eOrder);
			if(follower != null && follower.resultExpData == null)
			{
				follower.resultExpData = new MBChessMan.ResultExp ();
			}
            follower.resultExpData.SetData(expGip, expPos, expDen);
        }

		
		// The VIP block carries one chessman: u8 order, u8 character, int64 value, u8 level, then
		// a u8 room-server-close flag that is true only for 1. It is read only when the stored
		// room server version is at least the shown value.
		if ( MBUtil.RoomSerVersion >= 190125 )
		{
			int eOrder = (int)MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset );
			int nVIPCharacter = (int)MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset );
			double dVIPValue = MBUtil.GetInt64( obj_Packet.byte_Body, ref n_Offset );
			int nVIPLevel = (int)MBUtil.GetUInt8( obj_Packet.byte_Body, ref n_Offset );
			follower = MBChessManManager.Instance().GetChessManByOrder( (MB_CHESSMAN)eOrder );
			follower.SetVIPData( nVIPCharacter, dVIPValue, nVIPLevel );

			bool roomservertClose = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset) == 1 ? true : false;
			MBGamePlayManager.Instance().m_bRoomServerClose = roomservertClose;
		}

		MBGamePlayManager.Instance().m_bBankruptExit = true;
		// The state switches to RESULT before the popup opens. The rank popup then reads the end
		// data that SetEndData stored above.
		MBGamePlayManager.Instance().ChangeGameState( MB_GAME_STATE.RESULT, MB_GAME_ACTION.NONE );

		// The rank result popup, as GAME_RESULT_FINISH opens it, from the local player's rank and end
		// data read above. Called by exit (1): its end drops the room server connection and goes back
		// to the wait room (FMResultPopup.OutProcess).
		MBChessMan localUser = MBChessManManager.Instance().GetLocalUser();
		SMBChessManEndData endData = localUser.GetEndData();
		MBGamePlayManager.FMResultRank rankData = new MBGamePlayManager.FMResultRank();
		// The win value is 1 only when the local rank is ORDER_0. The shown rank is the rank enum
		// value plus one. The result type is marked as bankrupt.
		rankData.SetData( (int)localUser.e_Order, localUser.GetMyRank() == MB_CHESSMAN.ORDER_0 ? 1 : 0, (int)localUser.GetMyRank() + 1, endData.nEarnEXP, endData.nEarnWinGold, 0, 0, 0, endData.expEvent, 0, 0, 0,
			localUser.GetMoneyTotal(), 0, 0, 0, 0, 0, 1, new List<MBGamePlayManager.FMScoreData>(), (int)eGAME_RESULT_TYPE.GAME_RESULT_TYPE_BANKRUPT, endData.nEarnPoint, false, false );
		MBGamePlayManager.Instance().OpenRankResult( rankData );
	}

	/// <summary>
	/// 게임내 이벤트 정보 요청
	/// </summary>
	public static void SendEventLandInfo()
	{
		// Nothing is sent while auto play was clicked in the game scene. When not connected, the
		// request is dropped without notice.
		Scene013Game curScene = MBSceneManager.Instance().GetCurrentSceneState() as Scene013Game;

        if( curScene != null && curScene.m_bClickAuto )
			return;

		byte[] b = new byte[ 1 ];
		b[ 0 ] = (byte)MBEventLand.Instance().MapType;
        if (MBNetworkTcpManager.Instance().IsConnected())
        {
            MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.CMD_EVENT_LAND_INFO_NEW, b);
        }
	}

	/// <summary>
	/// 게임내 이벤트 정보 결과
	/// 
	/// Result
	/// </summary>
	public static void ReceiveEventLandInfoNew( MBTcpPacket obj_Packet )
	{
		// The body is u8 map type and int64 price. A bank adds three int64 level prices, u8 bank
		// level and u8 multiplier. The first price is stored both as the map price and as the bank
		// price.
		int nBodyOffset = 0;
		MBEventLand.Instance().MapType = (eMAP_TYPE)MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );
		double results = MBUtil.GetInt64(obj_Packet.byte_Body, ref nBodyOffset);

		MBEventLand.Instance().SetPrice( MBEventLand.Instance().MapType, results );

		// 은행인경우
		if( MBEventLand.Instance().MapType == eMAP_TYPE.TYPE_BANK )
		{
			MBEventLand.Instance().SetComBankPrice( results );
			MBEventLand.Instance().SetPrice( eMAP_TYPE.TYPE_BANK_1LV, MBUtil.GetInt64( obj_Packet.byte_Body, ref nBodyOffset ) );
			MBEventLand.Instance().SetPrice( eMAP_TYPE.TYPE_BANK_2LV, MBUtil.GetInt64( obj_Packet.byte_Body, ref nBodyOffset ) );
			MBEventLand.Instance().SetPrice( eMAP_TYPE.TYPE_BANK_3LV, MBUtil.GetInt64( obj_Packet.byte_Body, ref nBodyOffset ) );
			MBEventLand.Instance().SetBankLev( MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset ) );
			MBEventLand.Instance().SetBankMulty( MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset ) );
			// 돈 다시 계산해서 확인하기 위해 갱신.
			if( MBGamePlayManager.Instance().m_bBankPopupSkip == false )
			{
				// Each skip flag is used once: a skipped popup clears its flag, so the next result
				// opens the popup again.
				MBPopupManager.Instance().AddPopup_Bank();
			}
			else
			{
				MBEventLand.Instance().ChangeBankLev();
				MBGamePlayManager.Instance().m_bBankPopupSkip = false;
			}
		}
		else
		{
			if( MBGamePlayManager.Instance().m_bTravelPopupSkip == false )
			{
				MBPopupManager.Instance().addPopup_EventLandInfo( MBEventLand.Instance().m_CurrentLand, MBEventLand.Instance().MapType );
			}
			else
			{
				MBGamePlayManager.Instance().m_bTravelPopupSkip = false;
			}
		}
	}

	/// <summary>
	/// 게임내 이벤트 정보 결과
	/// 
	/// Result
	/// </summary>
	public static void ReceiveEventLandInfo( MBTcpPacket obj_Packet )
	{
		// This older layout sends int32 prices, and only the first one is scaled. For example, 25
		// becomes 250000. The bank level prices are stored unscaled, and there is no multiplier
		// byte.
		int nBodyOffset = 0;
		MBEventLand.Instance().MapType = (eMAP_TYPE)MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset );
		int results = MBUtil.GetInt32( obj_Packet.byte_Body, ref nBodyOffset );
		double Dresults = ( results * 10000d );
		MBEventLand.Instance().SetPrice( MBEventLand.Instance().MapType, Dresults );

		// 은행인경우
		if( MBEventLand.Instance().MapType == eMAP_TYPE.TYPE_BANK )
		{
			MBEventLand.Instance().SetPrice( eMAP_TYPE.TYPE_BANK_1LV, MBUtil.GetInt32( obj_Packet.byte_Body, ref nBodyOffset ) );
			MBEventLand.Instance().SetPrice( eMAP_TYPE.TYPE_BANK_2LV, MBUtil.GetInt32( obj_Packet.byte_Body, ref nBodyOffset ) );
			MBEventLand.Instance().SetPrice( eMAP_TYPE.TYPE_BANK_3LV, MBUtil.GetInt32( obj_Packet.byte_Body, ref nBodyOffset ) );
			MBEventLand.Instance().SetBankLev( MBUtil.GetUInt8( obj_Packet.byte_Body, ref nBodyOffset ) );
			// 돈 다시 계산해서 확인하기 위해 갱신.
			if( MBGamePlayManager.Instance().m_bBankPopupSkip == false )
			{
				MBPopupManager.Instance().AddPopup_Bank();
			}
			else
			{
				MBEventLand.Instance().ChangeBankLev();
				MBGamePlayManager.Instance().m_bBankPopupSkip = false;
			}
		}
		else
		{
			if( MBGamePlayManager.Instance().m_bTravelPopupSkip == false )
			{
				MBPopupManager.Instance().addPopup_EventLandInfo( MBEventLand.Instance().m_CurrentLand, MBEventLand.Instance().MapType );
			}
			else
			{
				MBGamePlayManager.Instance().m_bTravelPopupSkip = false;
			}
		}
	}

	///<summary>
	/// 예약상태 나가기
	/// CMD_RESRVATION_EXIT
	/// </summary>
	public static void SendResrvationExit( byte onOff )
	{
		byte[] b = new byte[ 1 ];
		// The byte is sent as given, with no check of its range.
		b[ 0 ] = onOff;
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_RESRVATION_EXIT, b );
	}

	public static void SendCheckStart()
	{
		// A zero-length body, so only the command itself is sent.
		byte[] b = new byte[ 0 ];
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_CHECK_START, b );
	}

	public static void SendAutoStart()
	{
		byte[] b = new byte[0];
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.CMD_REMOTE_AUTO_START, b);
	}

	public static void SendGameResultRewardPack(int cardType)
	{
		// 1 selects BUILDING, 2 selects BUILDING_PREMIUM and any other value falls back to
		// BUILDING. The pack type is set before the request goes out.
		if (cardType == 1)
			MBOpenPackPopup.receivePackType = PACK_TYPE.BUILDING;
		else if (cardType == 2)
			MBOpenPackPopup.receivePackType = PACK_TYPE.BUILDING_PREMIUM;
		else
			MBOpenPackPopup.receivePackType = PACK_TYPE.BUILDING;
		byte[] b = new byte[0];
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.CMD_GAME_RESULT_REWARD_PACK, b);
	}

	public static void SendGameUserDBList()
	{
		byte[] b = new byte[0];
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.CMD_USER_DB_LIST, b);
	}

	public static void SendGameSlotReelDBList()
	{
		byte[] b = new byte[0];
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.CMD_SLOT_REEL_DB_LIST, b);
	}

	/// <summary>
	/// 유저정보 보냄.
	/// </summary>
	public static void SendUserInfo(MB_CHESSMAN eOrder)
	{
		byte[] b;
		b = new byte[ 1 ];
		// In an unchecked context the byte cast keeps only the low eight bits. For example, 300
		// would be sent as 44.
		b[ 0 ] = ( byte )eOrder;
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_USER_INFO, b );
	}
	public static void SendSelectOrderSelect(int nIdx)
	{
		byte[] b;
		b = new byte[ 1 ];
		// The card index goes out as a single byte, cut the same way as above for values over 255.
		b[ 0 ] = ( byte )nIdx;
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_ORDER_SELECT_CARD_INFO, b );
	}

	/// <summary>
	/// 유저정보 보냄.
	/// CMD_USER_INFO_IN_ROOM
	/// </summary>
	public static void SendUserInfoInWaitRoom( int _nWaitPos )
	{
		byte[] b;
		b = new byte[ 1 ];
		b[ 0 ] = ( byte )_nWaitPos;
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_USER_INFO_IN_ROOM, b );
	}

	public static void SendRemainTime()
	{
		byte[] b = new byte[0];
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.CMD_COMPETITION_REMAIN_TIME, b);
	}

	public static void SendTimeGaugeTime( byte byTime )
	{
		byte[] b;
		b = new byte[ 1 ];
		b[ 0 ] = byTime;
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_TIMEGAUGE_TIME, b );
	}

	/// <summary>
	/// 방에서 나갔을때. - 채널값 변경
	/// CMD_EXIT_ROOM_TO_SERVER_CHANGE
	/// </summary>
	public static void SendExitRoomToServerChange( string uid )
	{
		// This is wrapped in CMD_SERVER_COMMON. Byte 0 is zero, byte 1 holds the uid length plus
		// one, byte 2 holds the inner command, and the uid is written from byte 3. The buffer
		// length is the uid length plus 3.
		int nIndex = MBConst.NETWORK_UID_LENGTH + 3;

		byte[] b = new byte[ nIndex ];

		b[ 0 ] = (byte)0;                                       // dummy
		b[ 1 ] = (byte)( MBConst.NETWORK_UID_LENGTH + 1 );      // size
		b[ 2 ] = (byte)MB_TCP_MSG_TYPE.CMD_EXIT_ROOM_TO_SERVER_CHANGE;  // command
		MBUtil.WriteData( ref b, 3, uid );
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_SERVER_COMMON, b );
	}

	/// <summary>
	/// 채팅 on off
	/// CMD_CHAT_ON_OFF
	/// </summary>
	/// <param name="uid">  내유니크넘버       </param>
	/// <param name="bOn">  on off true = On    </param>
	public static void SendChatOnOff( string uid, bool bOn, bool _bAI )
	{
		// For AI the buffer is sized from the user-name length, and otherwise from the uid length.
		// Byte 3 carries the on/off value and the uid starts at byte 4.
		int nIndex = ( _bAI == true ) ? MBConst.NETWORK_UERNAME_LENGTH + 4 : MBConst.NETWORK_UID_LENGTH + 4;

		byte[] b = new byte[ nIndex ];

		b[ 0 ] = (byte)0;                                       // dummy
		b[ 1 ] = (byte)( MBConst.NETWORK_UID_LENGTH + 2 );      // size
		b[ 2 ] = (byte)MB_TCP_MSG_TYPE.CMD_CHAT_ON_OFF;         // command
		byte byOn = ( bOn == true ) ? (byte)1 : (byte)0;
		b[ 3 ] = byOn;
		MBUtil.WriteData( ref b, 4, uid );
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_SERVER_COMMON, b );
	}

	/// <summary>
	/// 이모티콘
	/// CMD_CHAT_INGAME
	/// </summary>
	public static void SendEmoticon( int nCharIdx, int nEmoType, int nIdx, int eOrder, string strChat = "", FM_Chat_Option _eOption = FM_Chat_Option.None )
	{
		// The message is dropped without notice when not connected or when the local player's
		// chatting is off.
		if( MBNetworkTcpManager.Instance().IsConnected() == false )
			return;

		if (MBUserInfo.Instance.IsMyChattingOnOff == false)
			return;

		// An emoticon is 7 bytes and its size byte 5 counts the bytes after index 1 (7 - 2). A
		// chat is the chat length plus 4 bytes, with the text from byte 4 and a size byte of chat
		// length plus 2.
		int nIndex = 7;
		FM_Chat_Option option = _eOption;
		if( nEmoType == (int)FM_EMOTICON_TYPE.CHATING )
		{
			nIndex = ( MBConst.NETWORK_CHAT_lENGTH + 4 );
		}
		byte[] b = new byte[ nIndex ];

		if (nEmoType == (int)FM_EMOTICON_TYPE.CHATING)
		{
			b[0] = 0;                                       // dummy
			b[1] = (byte)(MBConst.NETWORK_CHAT_lENGTH + 2);   // size
			b[2] = (byte)eOrder;		                           // order
			b[3] = (byte)option;
			MBUtil.WriteData(ref b, 4, strChat);
		}
		else
		{
			b[0] = 0;                                       // dummy
			b[1] = 5;                                       // size
			b[2] = (byte)nCharIdx;                          // nCharIdx
			b[3] = (byte)nEmoType;                          // nEmoType
			b[4] = (byte)nIdx;                              // nIdx
			b[5] = (byte)eOrder;		                    // order
			b[6] = (byte)option;
		}
		Debug.Log1( "SendEmoticon 4" );
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.CMD_CHAT_INGAME, b );
	}

	#endregion
}
