/*
 * Handlers for the client's TCP messages about the wait room, the game result and the board. Each
 * Receive method walks obj_Packet.byte_Body with one local offset passed by ref to the MBUtil
 * readers, so fields must be read in exactly the server's order. The decoded values go into shared
 * singletons (MBSceneManager, MBGamePlayManager, MBUserInfo, MBLandManager, MBGlobal) or into the
 * current Scene012WaitRoom when that scene is active. The two Send methods post a bare message
 * type through MBNetworkTcpManager.
 */
using System;
using System.Collections.Generic;
using System.Text;

public partial class MBNetworkTCP
{
	/// <summary>
	/// Decodes one user profile and hands it to the wait-room scene. When RoomSerVersion is 181228
	/// or higher the packet is ignored and its body is never read.
	/// </summary>
	public static void ReceiveUserInfoInWaitRoom( MBTcpPacket obj_Packet )
	{
		if ( MBUtil.RoomSerVersion >= 181228 ) return;

		// Every MBUtil reader advances this offset past the field it reads, so reordering, adding
		// or dropping a read shifts every later field.
		int offset = 0;

		Popup_UserInfo.UserInfo kInfo = new Popup_UserInfo.UserInfo();
		kInfo.eOrder			 = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		kInfo.nCharacterId		 = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.byCharacterLevel   = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		kInfo.byNationState		 = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		kInfo.listByCharacterSkill.Clear();
		// Fifteen skill bytes come from the body, then five zeros are appended, so the list always
		// holds twenty entries and the last five are 0.
		for ( int i = 0; i < 15; ++i )
		{
			kInfo.listByCharacterSkill.Add( (int)MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset ) );
		}
		for( int i = 0; i < 5; ++i )
		{
			kInfo.listByCharacterSkill.Add( 0 );
		}
		kInfo.nDiceId			 = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.byDiceLevel		 = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		kInfo.listByDiceSkill.Clear();
		for ( int i = 0; i < 15; ++i )
		{
			kInfo.listByDiceSkill.Add( (int)MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset ) );
		}
		for( int i = 0; i < 5; ++i )
		{
			kInfo.listByDiceSkill.Add( 0 );
		}
		kInfo.cUserPicUrl		 = MBUtil.GetString( obj_Packet.byte_Body, ref offset, MBConst.NETWORK_PICURL_LENGTH );
		kInfo.byGrade		     = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		kInfo.dWeeklyBest	     = MBUtil.GetInt64( obj_Packet.byte_Body, ref offset );
		kInfo.dTotalBest	     = MBUtil.GetInt64( obj_Packet.byte_Body, ref offset );
		kInfo.nWinCount			 = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.nLoseCount		 = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.byLandmarkStarAverage			= MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		kInfo.nLandmarkTotalCount			= MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.nLandmarkUseCount				= MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		// The nation list has variable length. A byte count is followed, for each nation, by its
		// code and its own byte count of card records. For example, counts 2, then 3 and 0, read
		// two nation headers and three card records. A byte count caps each list at 255.
		byte byBestNationListCount			= MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		kInfo.listBestNationInfo.Clear();
		for ( byte i = 0; i < byBestNationListCount; ++i )
		{
		    Popup_UserInfo.BestNationInfo kBestNationInfo = new Popup_UserInfo.BestNationInfo();

			kBestNationInfo.byNationCode					= MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
			byte byCardInfoListCount						= MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
			kBestNationInfo.listCardInfo.Clear();
			for ( byte j = 0; j < byCardInfoListCount; ++j )
			{
			    Popup_UserInfo.BestNationCardInfo kCardInfo = new Popup_UserInfo.BestNationCardInfo();
				kCardInfo.nId			= MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
				kCardInfo.byGrade		= MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
				kCardInfo.byLevel		= MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
				kCardInfo.dPrice		= MBUtil.GetInt64( obj_Packet.byte_Body, ref offset );
				kBestNationInfo.listCardInfo.Add( kCardInfo );
			}

			kInfo.listBestNationInfo.Add( kBestNationInfo );
		}
		
		kInfo.dTotalSumPriceBdDeck		= MBUtil.GetInt64( obj_Packet.byte_Body, ref offset );

		var uid = MBUtil.GetString( obj_Packet.byte_Body, ref offset, MBConst.NETWORK_UID_LENGTH );
		// Trim strips leading and trailing whitespace from the decoded UID before it is stored.
		kInfo.strUID = uid.Trim();

		// The as-cast yields null when another scene is current; the decoded info is then not
		// delivered anywhere.
		Scene012WaitRoom scene012WaitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
		if( scene012WaitRoom != null )
		{
			scene012WaitRoom.RecvUserInfoWaitRoom( kInfo );
		}


		// These five competition counters are read after the scene call, into the same kInfo
		// instance.
		kInfo.nCmptWinCount				= MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.nCmptDefeatCount          = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.nCmptWinPoint				= MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.nCmptHighWinPoint			= MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
		kInfo.nCmptWinStreak			= MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
	}

	/// <summary>
	/// Sends only the message type; no body is built.
	/// </summary>
	public static void SendReWaitRoom()
	{
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.RWAIT_ROOM );
	}
	
	public static void SendRoomInfo()	// 008
	{			
		MBNetworkTcpManager.Instance().Send( MB_TCP_MSG_TYPE.ROOM_INFO );
	}
	
	/// <summary>
	/// If the game scene is active, the client switches to the _040 scene and returns without
	/// reading the body or calling PopWaiting.
	/// </summary>
	public static void ReceiveReWaitInfo( MBTcpPacket obj_Packet )	// 045
	{
		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
		{
			MBSceneManager.Instance().ChangeScene( MB_SCENE._040_WAIT_ROOM );
			return;
		}
		
		int offset = 0;
		
		// Only a byte value of 1 means the player is in a room. Any other value, not just 0, takes
		// the else branch.
		bool bRoomLoction = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset ) == 1 ? true : false;
		int nReWaitReason = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		
		Debug.Log("### ReWait: 대기방?:"+bRoomLoction+" 이유:"+nReWaitReason);
		
		// Every reason in this branch ends in the wait room in eWaitRoom mode with m_bRewait set.
		// Reasons 2 and 3 also set m_bChannelChange, and only 3 sets m_bGradeUp. Values outside 0
		// to 3 match no case and take just the common steps.
		if(bRoomLoction)
		{
			MBSceneManager.Instance().m_bChannelChange = false;
			switch(nReWaitReason)
			{
			case 0:	// 정상적으로 방 종료, 클라이언트에서 방 입장했지만 인터럽트가 걸렸을경우,(ex.게임감독 입실(Send 033-Receive 040))
				
				break;
			case 1:	// 일경우 게임감독 방(리딩방) AKA 루비원
									
				break;
			case 2:
			case 3:	// 타임아웃으로 퇴장
								
				MBSceneManager.Instance().m_bChannelChange = true;
				MBGamePlayManager.Instance().m_bGradeUp = nReWaitReason == 3;
				
				break;
			}
			// Game-play state is reset before the scene change, so the wait room opens without
			// leftover match data.
			MBGamePlayManager.Instance().InitGamePlayManger();
			Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eWaitRoom;
			Scene012WaitRoom.m_bRewait = true;
			MBSceneManager.Instance().ChangeScene( MB_SCENE._012_WAIT_ROOM );
		}
		else
		{
			// Reasons 0, 2 and 3 drop the TCP connection, store the reason in m_nBanReason and
			// open the wait room in channel mode. Reason 1 or any unlisted value changes nothing.
			// For example, reason 2 sets m_bChannelChange in the switch, so the block below runs.
			MBSceneManager.Instance().m_bChannelChange = false;
			switch(nReWaitReason)
			{
			case 0:	// 정상적으로 방 종료, 클라이언트에서 방 입장했지만 인터럽트가 걸렸을경우,(ex.게임감독 입실(Send 033-Receive 040))
				MBNetworkTcpManager.Instance().Init();
				MBNetworkTcpManager.Instance().Disconnect();
				MBSceneManager.Instance().m_nBanReason = nReWaitReason;
				Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eChannel;
				MBSceneManager.Instance().ChangeScene( MB_SCENE._012_WAIT_ROOM );
				break;
			case 1:	// 일경우 게임감독 방(리딩방) AKA 루비원
				break;
			case 2:
			case 3:	// 타임아웃으로 퇴장
				MBSceneManager.Instance().m_bChannelChange = true;
				MBGamePlayManager.Instance().m_bGradeUp = nReWaitReason == 3;
				break;
			}
			if(MBSceneManager.Instance().m_bChannelChange)
			{
				MBNetworkTcpManager.Instance().Init();
				MBNetworkTcpManager.Instance().Disconnect();
				MBSceneManager.Instance().m_nBanReason = nReWaitReason;
				Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eChannel;
				MBSceneManager.Instance().ChangeScene( MB_SCENE._012_WAIT_ROOM );
			}
		}
		// Runs for both branches, after any scene change has been requested.
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}
	
	/// <summary>
	/// Rebuilds the reward card list for the game result. Then it marks VIP cards named by id in a
	/// trailing section of the same body.
	/// </summary>
	public static void ReceiveGameResultRewardCardPack( MBTcpPacket obj_Packet )	// 066
	{
		int offset = 0;

		int cnt = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );			

		// The list is created on first use and emptied afterwards, so each packet replaces the
		// previous rewards.
		if(MBGamePlayManager.Instance().listResultCard == null)
			MBGamePlayManager.Instance().listResultCard = new System.Collections.Generic.List<MBInfoCard>();
		else
			MBGamePlayManager.Instance().listResultCard.Clear();

		for( int i = 0; i < cnt; ++i )
		{
			MBInfoCard info = new MBInfoCard();
			info.m_i64InvenId = MBUtil.GetInt64( obj_Packet.byte_Body, ref offset );
			info.m_nId = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
			info.m_nLevel = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
			info.m_nExp = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );

			// The number of skill pairs read is taken from m_cardSkill.Length. That array's length
			// therefore fixes the record size on the wire.
			for(int j=0; j<info.m_cardSkill.Length; j++)
			{
				info.m_cardSkill[j].InitCard();
				info.m_cardSkill[j].m_nSkill = Convert.ToInt32(MBUtil.GetInt32( obj_Packet.byte_Body, ref offset ));
				info.m_cardSkill[j].m_nLv = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );
			}

			// A wire grade of 1 becomes enum value 0, and 3 becomes 2.
			info.grade = (MB_CARD_GRADE)(MBUtil.GetInt32( obj_Packet.byte_Body, ref offset ) - 1); // 여기만 1이 다르다.

			info.m_basePrice = MBUtil.GetInt64( obj_Packet.byte_Body, ref offset );
			info.m_nAddExpValue = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset );	// 경험치

			// 신규 보상 구분자
			info.isNewTag =	MBUtil.GetUInt8( obj_Packet.byte_Body,ref offset ) == 1 ? true : false ;
			info.m_deck = MBUtil.GetUInt8( obj_Packet.byte_Body,ref offset );
			info.m_deckNation = MBUtil.GetUInt8( obj_Packet.byte_Body,ref offset );

			info.m_eMaxRewardType	= (MB_SHOP_TYPE_ITEM)MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset ) ;
			info.m_nMaxRewardAmount	= (int)MBUtil.GetInt64( obj_Packet.byte_Body, ref offset ) ;            //이 카드 고유번호에 해당하는 최르보상조각

			MBGamePlayManager.Instance().listResultCard.Add( info );

			// Only cards whose new flag byte is 1 are added to the user's card collection.
			if(info.isNewTag)
				MBUserInfo.Instance.AddBDCard(info);

			// An action log entry is sent for every reward card, whether or not it is new.
			LogDataForKakao logData = new LogDataForKakao();
			logData.label = "게임결과보상";
			logData.valueStr = info.m_objCard.StrName;
			logData.memo = info.nationCode.ToString();
			logData.actionAttr1 = info.GradeInt.ToString();
			logData.actionAttr2 = info.m_nLevel.ToString();
			LogForKakao.SendActionLog (LogForKakao.eActionLog.landmark_get, logData);

	    }


		// The flag is raised once the whole card list is built, before the VIP section is read.
		MBGamePlayManager.Instance().bRewardCardReceive = true;

		// VIP 덱 부여
		int vipCount = MBUtil.GetUInt8( obj_Packet.byte_Body,ref offset );
		for (int i = 0; i < vipCount;++i)
		{
			int cardId = MBUtil.GetInt32(obj_Packet.byte_Body, ref offset);
			Debug.Log(string.Format("### VIP CARD: {0}",cardId));
			var card = MBGamePlayManager.Instance().listResultCard.Find(a=>a.m_nId == cardId);
			card.isVIPcard = true;
		}
	}

	/// <summary>
	/// Replaces the per-player list of board cards and then has the land manager re-run its buff
	/// check against the new data.
	/// </summary>
	public static void ReceiveGameUserDBList(MBTcpPacket obj_Packet)		// 073
	{
		MBUserInfo.Instance.listInGameUserCard.Clear();
		int offset = 0;
		int usercount = MBUtil.GetUInt8(obj_Packet.byte_Body,ref offset);
		for (int i = 0; i < usercount; i++)
		{
			MBInGameOtherUserCardInfo userinfo = new MBInGameOtherUserCardInfo();
			userinfo.nOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset); // 0부터 3까지

			int listcount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
			for (int j = 0; j < listcount; j++)
			{
				MBInGameOtherUserCardInfo.MBInGameOtherUserBdInfo bdinfo = new MBInGameOtherUserCardInfo.MBInGameOtherUserBdInfo();

				bdinfo.nCardID = MBUtil.GetInt32(obj_Packet.byte_Body, ref offset);
				bdinfo.nDeckNum = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
				// Only a byte value of 1 counts as buffed.
				bdinfo.bBuff = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset) == 1;
				bdinfo.nCardGrade = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
				userinfo.listBdInfo.Add(bdinfo);
			}

			MBUserInfo.Instance.listInGameUserCard.Add(userinfo);
		}

		// Runs once, after all users are decoded, so the check sees the complete list.
		MBLandManager.Instance().LandBuffCheck();
	}

	/// <summary>
	/// Rebuilds the slot reel table under the keys "normal" and "bonus". Each block is a byte count
	/// followed by pairs of a type byte and an Int32 value.
	/// </summary>
	public static void ReceiveSlotReelList(MBTcpPacket obj_Packet)
	{
		// Clearing first matters because Dictionary.Add throws on a key that already exists. The
		// two Add calls below would fail on the second packet otherwise.
		if (MBGamePlayManager.Instance().m_dicSlotData == null)
			MBGamePlayManager.Instance().m_dicSlotData = new Dictionary<string, List<MBSlotReelData>>();
		else
			MBGamePlayManager.Instance().m_dicSlotData.Clear();

		MBGamePlayManager.Instance().m_dicSlotData.Add("normal", new List<MBSlotReelData>());

		int offset = 0;
		int normalcnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
		for (int i = 0; i < normalcnt; i++)
		{
			MB_SLOT_REEL_TYPE eType = (MB_SLOT_REEL_TYPE)MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
			int nValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref offset);

			MBSlotReelData reelData = new MBSlotReelData();
			reelData.eType = eType;
			reelData.nValue = nValue;

			MBGamePlayManager.Instance().m_dicSlotData["normal"].Add(reelData);
		}

		// The bonus block starts right where the normal block ended, so its count is read with the
		// same running offset.
		MBGamePlayManager.Instance().m_dicSlotData.Add("bonus", new List<MBSlotReelData>());
		int bonuscnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
		for (int i = 0; i < bonuscnt; i++)
		{
			MB_SLOT_REEL_TYPE eType = (MB_SLOT_REEL_TYPE)MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
			int nValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref offset);

			MBSlotReelData reelData = new MBSlotReelData();
			reelData.eType = eType;
			reelData.nValue = nValue;

			MBGamePlayManager.Instance().m_dicSlotData["bonus"].Add(reelData);
		}
	}

   // 30초간 인게임 중지 혹은 인게임 루비원 대기방
	public static void ReceiveNotGameRoom( MBTcpPacket obj_Packet )		// 040
	{
		// The static m_bTcpChangeScene guard makes only the first such packet act. Nothing in this
		// file sets it back to false.
		if( m_bTcpChangeScene == false )
		{
			m_bTcpChangeScene = true;
			// The disconnect is deferred by 0.1 seconds, while the teardown below and the switch
			// to the main menu run at once.
			MBGlobal.Instance().DelayFunc(0.1f, () => 
			{
				MBNetworkTcpManager.Instance().Disconnect();
			});

			MBGlobal.Instance().m_MainFrame.MainframeAllStopCorutin();
			MBGlobal.Instance().SetReconnect( false );
			MBGlobal.Instance().m_MainFrame.HidePopupLoading();
			MBGlobal.Instance().m_MainFrame.HideWaiting();	
			Debug.Log("# ChangeGame State - NULL (1)");
			MBGamePlayManager.Instance().ChangeGameState( MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE );
			MBSceneManager.Instance().ChangeScene( MB_SCENE._010_MAIN_MENU );
		}
	}
	/// <summary>
	/// event_date 
	/// </summary> 
	/// <param name="obj_Packet"></param>
	public static void ReceiveEventInfo( MBTcpPacket obj_Packet )
	{
		// Starts the HTTP day-event request only when the flag byte is 1 and FMDropEvent holds no
		// entries yet. Once events are loaded, later packets do not fetch them again.
		int offset = 0;

		bool exist = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset ) == 1 ;
		if (exist && FMDropEvent.Instance().GetListCnt() == 0) 
		{
			MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDayEvent(null));			
		}
	}
		
	// 스타트 가능 패킷
	public static void ReceiveStartCheck( MBTcpPacket obj_Packet )
	{
		int offset = 0;

		// Any value other than 1 is treated as not allowed to start.
		bool enable = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset ) == 1 ? true : false;	// 1이면 가능 , 0이면 시작할수없음

		if( MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM )
		{
			Scene012WaitRoom scene012WaitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			if( scene012WaitRoom != null )
			{
				// m_bChatStartState is set before the result is passed on, whether start is
				// allowed or not.
				scene012WaitRoom.m_bChatStartState = true;
				scene012WaitRoom.RecieveGameStartCheck( enable );
			}
		}
	}

	// 클라가 멈췄다는 패킷을 받는다
	public static void ReceiveRoulleteStop( MBTcpPacket obj_Packet )
	{
		int offset = 0;

		MB_CHESSMAN RouletteStop = (MB_CHESSMAN)MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
	}

	/// <summary>
	/// Reads the team size and channel type and forwards them only while the wait room is the
	/// current scene.
	/// </summary>
	public static void ReceiveChangeTeam( MBTcpPacket obj_Packet )
	{
		int offset = 0;

		byte teamsize = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);
		byte channelType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);

		if( MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM )
		{
			Scene012WaitRoom scene012WaitRoom = MBUtil.GetScene012WaitRoom();
			if( scene012WaitRoom != null )
			{
				scene012WaitRoom.ReceiveChangeTeam(teamsize, channelType);
			}
		}

	}

	// 건물 정보 0x47
	public static void ReceiveCommGameLandInfoDetail( MBTcpPacket obj_Packet )
	{

		// Applies one land's full state from the server to the matching MBLand: prices,
		// multipliers, building cards, combo, bonuses and ally-nation info.
		if (obj_Packet == null)
			return;
		

		int offset = 0;
		int landEvent = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );         //점령이벤트상태
		MB_CHESSMAN nOwner;  
		byte byBuildingCount = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );  //땅 건물갯수
		byte dwLandID = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );		 //땅 id
		int eventtype = MBUtil.GetUInt8(obj_Packet.byte_Body, ref offset);  // 이벤트 인덱스 


		MBLand obj_Land = null;
		// The land is found by the id from the body; every setter below works on this instance.
		obj_Land = MBLandManager.Instance().GetLandById( dwLandID );		// 서버 아이디로
		obj_Land.SetLandData( byBuildingCount );
		obj_Land.SetLandEventType(eventtype);


		double PriceBuy = MBUtil.GetInt64( obj_Packet.byte_Body, ref offset );  // 점령권매입비용
		obj_Land.obj_LandData.d_PriceBuy = PriceBuy;

		obj_Land.SetLandTransferPrice( MBUtil.GetInt64( obj_Packet.byte_Body, ref offset ) );  //도착금액
		double PassageMoney = MBUtil.GetInt64( obj_Packet.byte_Body, ref offset ); // 건물 통행금액
		obj_Land.SetPassageMoney( PassageMoney, false );

		// The multiplier arrives as an integer in hundredths. For example, 250 becomes 2.5 before
		// SetTotalMultiplePrice.
		double multipleValue = MBUtil.GetInt32( obj_Packet.byte_Body, ref offset ); 
		multipleValue /= 100d; 
		obj_Land.SetTotalMultiplePrice( multipleValue, true );
		
		obj_Land.m_nOriginalMultipleValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref offset);//꼭변경될수잇으므로 카드에서적용수잇는배율값

		obj_Land.SetBuildingTotalMoney( MBUtil.GetInt64( obj_Packet.byte_Body, ref offset ) );	// 건물보유 누적비용		

		nOwner = (MB_CHESSMAN)MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );		//점령했을당시 캐릭터 인덱스

		// 카드보유 건물수
		byte byCardInfoCount = MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		MB_CHESSMAN nCardOwner;
		List<MBInfoCard> tempList = new List<MBInfoCard> ();

		// Cards with the same id, level and grade are merged into one entry whose m_nMultyCount
		// counts the repeats. For example, records (A,1,g), (A,1,g), (B,2,g) give two entries: A
		// with count 2 and B with count 1.
		for( int i = 0; i < byCardInfoCount; i++ )
		{
			MBInfoCard obj_Card = new MBInfoCard();
			obj_Card.m_nId 					= MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );				//카드아이디
			nCardOwner							= (MB_CHESSMAN)MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );			//카드점령했을당시 캐릭터인덱스		
			obj_Card.m_nLevel 				= MBUtil.GetUInt8 ( obj_Packet.byte_Body, ref offset );				//카드레벨
			obj_Card.UseDefaultGrade               = true;
			obj_Card.grade					= (MB_CARD_GRADE)( MBUtil.GetUInt8 ( obj_Packet.byte_Body, ref offset ) - 1 ); // 여기만 1이 다르다.
			obj_Card.m_basePrice				= obj_Card.m_totalPrice	= MBUtil.GetInt64 ( obj_Packet.byte_Body, ref offset );			//카드가격	

			// 마지막으로 적용된 건물만 표시
			bool find = false;
			int index = 0;			
			if (tempList.Count > 0) 
			{
				for (int j = 0; j < tempList.Count; j++) 
				{
					if ( (tempList [j].m_nId == obj_Card.m_nId) && (tempList [j].m_nLevel == obj_Card.m_nLevel) && (tempList [j].grade == obj_Card.grade) ) 
					{
						find = true;
						index = j;
						break;
					}
				}
			}
			if (find)
				tempList [index].m_nMultyCount++;
			else 
			{
				obj_Card.m_nMultyCount = 1;
				tempList.Add (obj_Card);
			}
		}

		// The merged list is applied first, then the buildings are sorted, and only then are names
		// positioned.
		obj_Land.CompareCardList (tempList);
		obj_Land.SortBuilding (false);
		obj_Land.DirectLoadSetNamePos ();
		

		// 이적용된건물콤보수치
	  if( MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset )  ==  1 )
		MBLandManager.Instance().AddCombo(obj_Land.n_Id, nOwner, false, true);
			

		// Same hundredths scale as above. For example, 150 becomes 1.5.
		double OlympicMultiSize = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );	// 올림픽 배율
		OlympicMultiSize /= 100d;
		obj_Land.m_nOlympicMultiplyValue = OlympicMultiSize;
		int ComboMulti1 = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );
		int ComboMulti2 = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );
		int ComboMulti3 = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );
		int ComboMultiN = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );
		int ComboMultiExtra = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );

		// 아일랜드 연합 배율 보너스
		obj_Land.SetAddMultyValue ( ComboMulti1, ComboMulti2, ComboMulti3, ComboMultiN, ComboMultiExtra);
		 

		// The two mission values are in the body only when ISNewRule is true. If the flag
		// disagrees with the server, the nation code below is read from the wrong bytes.
		if (MBGlobal.Instance ().ISNewRule == true)  // 승리처치속 건물 추가 요율 20  , new rule ::190508 
		{		
			int SPMissionValue = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );
			obj_Land.SetAddSPMissionValue(SPMissionValue);

			int SPMissionMultyValue = MBUtil.GetInt32 ( obj_Packet.byte_Body, ref offset );
			obj_Land.SetAddSPMissionMultyValue(SPMissionMultyValue);

		}


		//True This is Special Ability Land Information  
		int nationCode = (int)MBUtil.GetUInt8( obj_Packet.byte_Body, ref offset );
		// A city-type byte follows only for nation codes 15 and 22. For other codes nothing more
		// is read, and the type stays 0.
		int byCityType = 0;
		if (nationCode == 15 || nationCode == 22)
			byCityType = (int)MBUtil.GetUInt8 (obj_Packet.byte_Body,ref offset); // 0,대도시 : 라옹 1,중도시 : 보라 2 ,도시 : 파랑 /// 대한민국 : 0, 알파링토 : 1
		else byCityType = 0;

		obj_Land.SetAllyNationInfo(nationCode, byCityType);
		// Set last, after all land data has been applied.
		obj_Land.DirectLogin = true;
		
	}
		
	/// <summary>
	/// Reads, for each board position, its character and dice skill debug values. Each list is
	/// prefixed by its own byte length, and each entry holds four Int32s.
	/// </summary>
	public static void ReceiveHudSkillInfo( MBTcpPacket obj_Packet )
	{
		if (obj_Packet == null)
			return;

		int offset = 0;
		byte cnt = MBUtil.GetUInt8 (obj_Packet.byte_Body, ref offset);

		for (int i = 0; i < cnt; ++i) {
			byte pos = MBUtil.GetUInt8 (obj_Packet.byte_Body, ref offset);

			byte charlen = MBUtil.GetUInt8 (obj_Packet.byte_Body, ref offset);
			DebugSkillValue[] charval = new DebugSkillValue[charlen];
			for (int j = 0; j < charlen; j++)
			{
				DebugSkillValue skillval = new DebugSkillValue();
				int id = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				// Character and dice entries share one layout, but their ids go through different
				// conversions: CharStatID here and DiceStatID below.
				skillval.nSkillID = (int) MBUtil.ConvertTcpServerToClient_CharStatID(id);
				skillval.nGagueValue = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				skillval.nConstValue = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				skillval.nApplyValue = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				charval [j] = skillval;
			}

			byte dicelen = MBUtil.GetUInt8 (obj_Packet.byte_Body, ref offset);
			DebugSkillValue[] diceval = new DebugSkillValue[dicelen];
			for (int k = 0; k < dicelen; k++)
			{
				DebugSkillValue skillval = new DebugSkillValue();
				int id = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				skillval.nSkillID = (int) MBUtil.ConvertTcpServerToClient_DiceStatID(id);
				skillval.nGagueValue = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				skillval.nConstValue = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				skillval.nApplyValue = MBUtil.GetInt32 (obj_Packet.byte_Body, ref offset);
				diceval [k] = skillval;
			}

			MBChessManManager.Instance().SetDebugSkillValue(pos, charval, diceval);
		}
		// Set after the loop, so the debug button is enabled even when the count is 0.
		MBGamePlayManager.Instance().m_SceneGame.IsShowDebugSkillValueButton = true;
    }
}
