


/*
 * Decodes server packets for the connect and room-join phase and for the rewards that follow a
 * game. Each handler reads the packet body with one cursor, nIndex, which every MBUtil.GetXxx call
 * advances, so fields must be read in the exact order and width the server writes them. The
 * decoded values go into shared singletons (MBGlobal, MBUserInfo, MBGamePlayManager,
 * MBNetworkTcpManager, MBPopupManager, MBTutorialManager) and into the current scene. The connect
 * reply either finishes a fresh connection or, when MBGlobal.ReGameStart is set, resets reconnect
 * state and calls SendLastPlay, whose reply ReceiveLastPlay handles. The room-join replies clear
 * the Join_Room time check, then route to direct login, the tutorials, the competition retry logic
 * or the wait room.
 */
using System;


using System.Text;


using GameData;





public partial class MBNetworkTCP

{

	#region function External

	/// <summary>
	/// Reads a single check byte. Zero opens the expand-failed popup. Any other value sends again
	/// the reward choice held in MBPopupManager.m_curGameResultReward, through
	/// SendSelectGameBonusReward.
	/// </summary>
	public static void ReceiveBonusRewardItem(MBTcpPacket obj_Packet)

	{

		if (obj_Packet == null)

		{

			return;

		}



		// nIndex is the read cursor into byte_Body, and each GetXxx call moves it past the field
		// it read.
		int nIndex = 0;

		byte cby_Check_ExItem = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);



		if(cby_Check_ExItem == 0)

		{

			MBPopupManager.Instance().AddPopup_ExpandFailed();

		}

		else

		{

		    SendSelectGameBonusReward(MBPopupManager.Instance().m_curGameResultReward);

		}

	}



	// 게임 종료 후 오는 보상 처리 패킷

	public static void ReceiveGameEndReward(MBTcpPacket obj_Packet)

	{

		if(obj_Packet == null)

		{

			return;

		}



		int nIndex = 0;



		// The doubled-reward flag is true only when the byte is exactly 1; 0, 2 or any other value
		// reads as false.
		bool bDouble = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex) == 1;



		// byNum is the number of reward records. Zero means there is nothing to show, so the
		// player checks out of the game and no reward popup opens.
		byte byNum = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);



		if (byNum == 0) {

            Debug.Log5("### CheckOut - ReceiveGameEndReward");

            MBGamePlayManager.CheckOut();

			return;

		}

		GameResultReward[] arrResultRewards = new GameResultReward[byNum];



		// Every record starts with a type byte, an order byte and a 4-byte data id, and the rest
		// of its layout depends on the type. For example, a gold record (type 0) is 1+1+4 bytes
		// plus a 4-byte amount, 10 bytes in all.
		for(int i = 0; i < byNum; ++i)

		{

			arrResultRewards[i] = new GameResultReward();



			arrResultRewards[i].byCardType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			arrResultRewards[i].nOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			arrResultRewards[i].nDataID = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);



			// Maps the wire type to MB_REWARD_TYPE. Types 5 and 6 both become NORMAL_CARD but are
			// read differently below. A type above 6 matches no case and leaves emType as the
			// constructor set it.
			switch(arrResultRewards[i].byCardType)

			{

			case 0:

				arrResultRewards[i].emType = MB_REWARD_TYPE.GOLD;				

				break;



			case 1:

				arrResultRewards[i].emType = MB_REWARD_TYPE.ENERGY;

				break;



			case 2:

				arrResultRewards[i].emType = MB_REWARD_TYPE.DIAMOND;

				break;



			case 3:

				arrResultRewards[i].emType = MB_REWARD_TYPE.LUXURY_CARD;

				break;



			case 4:

				arrResultRewards[i].emType = MB_REWARD_TYPE.CHANCE_BUILDING;

				break;



			case 5:

			case 6:

				arrResultRewards[i].emType = MB_REWARD_TYPE.NORMAL_CARD;

				break;

			}



			// Gold, energy and diamond rewards carry only a 4-byte amount; every other type
			// carries a card record.
			if(arrResultRewards[i].emType == MB_REWARD_TYPE.GOLD

				|| arrResultRewards[i].emType == MB_REWARD_TYPE.ENERGY

				|| arrResultRewards[i].emType == MB_REWARD_TYPE.DIAMOND)

			{

				arrResultRewards[i].nAmount = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);

			}

			else

			{

				arrResultRewards[i].infoCard = new MBInfoCard();

				arrResultRewards[i].infoCard.m_nId = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);

				// The grade on the wire is one-based and the enum is zero-based: wire 1 becomes
				// enum value 0, and wire 3 becomes 2.
				arrResultRewards[i].infoCard.grade = (MB_CARD_GRADE)(MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex) - 1);

				// One 8-byte price is written to both the total price and the base price, so the
				// two start equal.
				arrResultRewards[i].infoCard.m_totalPrice = arrResultRewards[i].infoCard.m_basePrice = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIndex);



				// A type 6 card ends after its price, which makes the record 1+1+4+4+4+8 = 22
				// bytes. Other card types go on with a slot-count byte and the skill pairs.
				if(arrResultRewards[i].byCardType != 6)

				{

					arrResultRewards[i].infoCard.m_nSlotNum = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);



					// Reads one skill byte and one level byte for each entry of m_cardSkill, so
					// the bytes read here equal twice that array's length. A different count would
					// shift every later field.
					for(int j = 0; j < arrResultRewards[i].infoCard.m_cardSkill.Length; ++j)

					{

						// InitCard resets the skill entry before its id and level are filled in.
						arrResultRewards[i].infoCard.m_cardSkill[j].InitCard();

						arrResultRewards[i].infoCard.m_cardSkill[j].m_nSkill = Convert.ToInt32(MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex));

						arrResultRewards[i].infoCard.m_cardSkill[j].m_nLv = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

					}

				}

			}

		}



		// The popup opens only after every record has been decoded.
		MBPopupManager.Instance().AddPopup_GameReward(bDouble, arrResultRewards);

	}



	// 3종 보상 선택 후 이 패킷이 온다

	public static void ReceiveGameEndRewardSelect(MBTcpPacket obj_Packet)

	{

		// The waiting indicator is popped before the null check, so it is cleared even when no
		// packet arrives.
		MBGlobal.Instance().m_MainFrame.PopWaiting();



		if(obj_Packet == null)

		{

			return;

		}



		int nIndex = 0;

        // Both bytes are always read, although the second one matters only when the first is not
        // 1.
        byte ItemReward = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
        byte m_byCheck = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

        // A first byte of 1 calls AddPopup_LackDeckSpace(true, false) and ignores the check byte.
        // Otherwise the second argument is whether the check byte equals 1.
        if (ItemReward == 1)
        {
            MBPopupManager.Instance().AddPopup_LackDeckSpace(true, false);
        }
        else
        {
            MBPopupManager.Instance().AddPopup_LackDeckSpace(false, m_byCheck == 1);
        }
    }



#endregion





#region function:TCP 수신 함수



    /// <summary>
    /// Handles the connect reply. Both branches parse the same leading layout: user number,
    /// fixed-length UID, normal channel list, version, speed channel list, move speed and skip
    /// flag. The fresh branch also reads three more bytes and completes the connection. The
    /// ReGameStart branch resets reconnect state and asks for the last play.
    /// </summary>
    public static void ReceiveComConnect(MBTcpPacket obj_Packet)

	{

		// TcpState is set before any packet check, so even a null packet marks the user as
		// connected.
		MBUserInfo.Instance.TcpState = FM_TCP_USER_STATE.Connect;

		if(MBGlobal.Instance().ReGameStart == false)

		{

            // Only outside competition is the wait-room scene told about the connection. The
            // competition case instead calls SendCompetitionRoom near the end of this branch.
            if (MBGlobal.Instance().IsCompetition == false)

            {
                Scene012WaitRoom sceneWait = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
                if (sceneWait != null)
                {
                    sceneWait.SetTcpConnect(true);
                }
            }
            MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NETWORK_WAIT, MB_GAME_ACTION.NONE);



            // A null packet returns after the switch to NETWORK_WAIT. It skips all parsing and
            // also the cheat send at the end of the method.
            if(obj_Packet == null)

                return;



			int nIndex = 0;

			int nUserNum = 0;



			nUserNum = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);

			string strUID = MBUtil.GetString(obj_Packet.byte_Body, ref nIndex, MBConst.NETWORK_UID_LENGTH);



			// The list is reset before reading, so it holds only the channels in this packet, and
			// i is each channel's position in the list.
			MBGamePlayManager.Instance().ResetOpenChannel();

			byte byOpenSize = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			for (int i = 0; i < byOpenSize; ++i)

            {

                byte byOpenChannel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

                MBGamePlayManager.Instance().AddOpenGameMoneyChannel(i, byOpenChannel);

            }



            // The version is stored and compared with two thresholds. For example, nVer 180400
            // turns AddNewFucntion on and leaves ISNewRule off.
            int nVer = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);

            MBUtil.RoomSerVersion = nVer;

            MBUtil.AddNewFucntion = nVer >= 180309 ? true : false;

            MBGlobal.Instance().ISNewRule = nVer >= 180626 ? true : false;

			MBGamePlayManager.Instance().ResetOpenChannel_Speed();

			byOpenSize = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			for (int i = 0; i < byOpenSize; ++i)

            {

                byte byOpenChannel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

                MBGamePlayManager.Instance().AddOpenGameMoneyChannel_Speed(i, byOpenChannel);

			}

			// Move speed arrives in hundredths: 150 becomes 1.5f and 0 becomes 0f.
			int nMoveSpeed = MBUtil.GetInt32 (obj_Packet.byte_Body, ref nIndex);
			bool nSkipDelayPopup = (MBUtil.GetUInt8 (obj_Packet.byte_Body, ref nIndex) == 1);
			if (nMoveSpeed == 0) {
			MBGlobal.Instance ().fCharMoveSpeed = 0.00f;

			} else {
			MBGlobal.Instance ().fCharMoveSpeed = nMoveSpeed / 100.00f;
			}
			MBGlobal.Instance ().bSkipDelayPopup = nSkipDelayPopup;

			// OpenChannelLevel is filled only when it is not yet positive. IsSpeed decides whether
			// the top channel comes from the speed list or the normal list; a level of 0 in speed
			// mode becomes GetTopOpenChannel_Speed().
			if (MBGlobal.Instance().IsSpeed)

            {

                if (MBGamePlayManager.Instance().OpenChannelLevel <= 0)

                {

                    MBGamePlayManager.Instance().OpenChannelLevel = MBGamePlayManager.Instance().GetTopOpenChannel_Speed();

                }

            }

            else

            {

                if (MBGamePlayManager.Instance().OpenChannelLevel <= 0)

                    MBGamePlayManager.Instance().OpenChannelLevel = MBGamePlayManager.Instance().GetTopOpenChannel();

            }



			// These three bytes come in the order revisit, olympic, random item. The random-item
			// value is applied only in the _040 wait room, but it is always read so the cursor
			// stays aligned.
			int RVB = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			int OVB = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			int RANDOM_ITEM = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);


			if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
                MBDesignData.m_nRandomItem_InGame = RANDOM_ITEM;
			}

			MBGlobal.Instance().MaxMultyOlympic = OVB;

			MBGlobal.Instance().MaxMultyRevisit = RVB;



			// A UID mismatch is only logged, and the connect goes on.
			if(!strUID.Equals(MBUserInfo.Instance.strUID))

				MBUtil.LogError("Invalid UID : " + strUID + " :: " + MBUserInfo.Instance.strUID);



			SetUserServerID(nUserNum);



            MBGamePlayManager.Instance().InitGamePlayManger();



            // On this path both the direct-connect state and the server-change state reach
            // COMPLETE_CONNECT. The ReGameStart path sets the direct-connect state to
            // WAITING_JOIN_ROOM instead.
            MBGlobal.Instance().SetDirectConnectState(DirectConnectState.COMPLETE_CONNECT);

			MBNetworkTcpManager.Instance().SetServerChangeState(ServerChangeState.COMPLETE_CONNECT);



            if(MBTutorialManager.Instance().IsPraticeTutorial)

            {

                MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.CONNECT);

            }



            MBNetworkTcpManager.Instance().SetConnect(true);



            // In competition the room request is sent right away, with no user step in between.
            if (MBGlobal.Instance().IsCompetition)
            {

                SendCompetitionRoom();
            }

           
        }

		else

		{

			// Reconnect path. The connection flag, the reconnecting flag, the retry count and the
			// reconnect timer are all reset before the null check, so they are reset even when no
			// body arrives.
			MBGlobal.Instance().AddScreenlog("else ReceiveComConnect");



			MBNetworkTcpManager.Instance().SetConnect(true);

			// 서버 연결 시간 초과로 접속 종료 하였으니 재접속 해 주세요 방지

			MBGlobal.Instance().m_bReConnecting = false;



			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NETWORK_WAIT, MB_GAME_ACTION.NONE);



			MBGamePlayManager.Instance().m_SceneGame.nConnectTyCnt = 0;

			// 무조건 접속 하면 시간이 초기화 되도록 변경

			MBGamePlayManager.Instance().m_SceneGame.InitReconnectTIme();



			if(obj_Packet == null)

				return;





			int nIndex = 0;

			int nUserNum = 0;



			nUserNum = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);

			string strUID = MBUtil.GetString(obj_Packet.byte_Body, ref nIndex, MBConst.NETWORK_UID_LENGTH);



			MBGamePlayManager.Instance().ResetOpenChannel();

			byte byOpenSize = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			for (int i = 0; i < byOpenSize; ++i)

			{

				byte byOpenChannel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

				MBGamePlayManager.Instance().AddOpenGameMoneyChannel(i, byOpenChannel);

			}



            // Unlike the fresh branch, RoomSerVersion is left unchanged here, and nothing is read
            // after the skip flag.
            int nVer = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);

            MBUtil.AddNewFucntion = nVer >= 180309 ? true : false;

            MBGlobal.Instance().ISNewRule = nVer >= 180626 ? true : false;

			MBGamePlayManager.Instance().ResetOpenChannel_Speed();

			byOpenSize = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			for (int i = 0; i < byOpenSize; ++i)

			{

				byte byOpenChannel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

				MBGamePlayManager.Instance().AddOpenGameMoneyChannel_Speed(i, byOpenChannel);

			}

			int nMoveSpeed = MBUtil.GetInt32 (obj_Packet.byte_Body, ref nIndex);
			bool nSkipDelayPopup = (MBUtil.GetUInt8 (obj_Packet.byte_Body, ref nIndex) == 1);
			if (nMoveSpeed == 0) {
				MBGlobal.Instance ().fCharMoveSpeed = 0.00f;

			} else {
				MBGlobal.Instance ().fCharMoveSpeed = nMoveSpeed / 100.00f;
			}
			MBGlobal.Instance ().bSkipDelayPopup = nSkipDelayPopup;

			if (MBGlobal.Instance().IsSpeed)

			{

				if (MBGamePlayManager.Instance().OpenChannelLevel <= 0)

				{

					MBGamePlayManager.Instance().OpenChannelLevel = MBGamePlayManager.Instance().GetTopOpenChannel_Speed();

				}

			}

			else

			{

				if (MBGamePlayManager.Instance().OpenChannelLevel <= 0)

					MBGamePlayManager.Instance().OpenChannelLevel = MBGamePlayManager.Instance().GetTopOpenChannel();

			}



			if(!strUID.Equals(MBUserInfo.Instance.strUID))

				MBUtil.LogError("Invalid UID : " + strUID + " :: " + MBUserInfo.Instance.strUID);



			SetUserServerID(nUserNum);



			// Sets the direct-connect state to WAITING_JOIN_ROOM and asks the server for the last
			// play through SendLastPlay.
			MBGlobal.Instance().SetDirectConnectState(DirectConnectState.WAITING_JOIN_ROOM);

			SendLastPlay();

		}



        // Pending cheat data is sent once and its flag is cleared so it is not sent again. Both
        // branches reach this point unless a null packet returned earlier.
        if (MBGamePlayManager.Instance().IsCheatOn)

        {

            MBGamePlayManager.Instance().IsCheatOn = false;

            MBNetworkTcpManager.Instance().Send((MB_TCP_MSG_TYPE)(byte)MB_TCP_CLIENT_RECV.TCP_MSG_FREESLOTCHEAT_REQ, MBGlobal.Instance().cheatbyte_data);

        }

    }



	// 핑 처리

	public static void ReceivePing(MBTcpPacket obj_Packet)

	{

		// Any ping reply clears the disconnected flag, resets the last ping send time to -100 and
		// sets the receive error count to zero.
		MBNetworkTcpManager.Instance().m_blnPingDisconnected = false;

		MBNetworkTcpManager.Instance().m_longPingSendedTime = -100L;

		MBNetworkTcpManager.Instance().m_ReceiveErrorCnt = 0;

	}



	// 서버 disconnect 처리

	public static void ReceiveDisconnect(MBTcpPacket obj_Packet)

	{

	}



	// 오류

	public static void ReceiveError(MBTcpPacket obj_Packet)

	{

		int nIndex = 0;

		// The first body byte is the error code, and every branch below is chosen by it.
		byte byCode = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);



		Debug.Log("### COMM_ERROR: byCode:" + byCode);



        // A timeout is handled even when already disconnected: the manager is reset and
        // disconnected, the competition scene is told if it is active, and an error popup opens.
        if (byCode == COMM_ERROR_CODE.ERR_TIME_OUT)

		{

            MBNetworkTcpManager.Instance().Init();

			MBNetworkTcpManager.Instance().Disconnect();



			if(MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._030_COMPETITION)

			{

				Scene030Competition sceneValue = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

				if(sceneValue != null)

				{

					sceneValue.RecvTCP_Error();

				}

			}
            MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.popup_error_tcp_No_progress_time, MBText.button_Confirm, 2 , 34, false, true, false);

            return;

        }



		// Once the connection is gone, every code other than timeout is ignored.
		if(!MBNetworkTcpManager.Instance().IsConnected())

		{

			return;

		}



		// Full server: in the _012 wait room the three pending time checks are removed and
		// SetBackTouch(false) is called. Then the connection is reset and closed, and NULL_USER is
		// reported through RecvInviteFailedNotify before returning.
		if(byCode == COMM_ERROR_CODE.ERR_FULL_SERVER)

		{

			if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)

			{

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Comm_Connect);

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Join_Room);

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Exit_Room);

				

				MBGlobal.Instance().m_MainFrame.SetBackTouch(false);

			}

			MBNetworkTcpManager.Instance().Init();



			MBNetworkTcpManager.Instance().Disconnect();

			RecvInviteFailedNotify((int)INVITE_FAILED.NULL_USER);

			return;

		}

		else if(byCode == COMM_ERROR_CODE.ERR_INVITED)

		{

			// Invited error: shows a popup only in the _012 wait room. Its confirm button checks
			// the channel-select state and the connection again when tapped, and exits the room
			// only if the channel select is not open and the connection is still up.
			if(MBNetworkTcpManager.Instance().IsConnected())

			{

				if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)

				{

					Scene012WaitRoom sceneWait = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;

					if(sceneWait != null)

					{

						string strMsg = MBText.error_popup_cant_join_money;

                        MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, strMsg, 2, 34,false,false ) ;

						popup.m_onBtn0 = ()=>

						{

							if(!sceneWait.IsOpenSelectChannel())

							{

								if(MBNetworkTcpManager.Instance().IsConnected())

								{

									SendExitRoom();

								}

							}

						};

                    }

				}

			}

			return;

		}

		else if(byCode == COMM_ERROR_CODE.ERR_NOT_FIND_USER_MATCHING ||

			byCode == COMM_ERROR_CODE.ERR_COMPETITION_OVERMATCHED ||

			byCode == COMM_ERROR_CODE.ERR_SERVER_RESTARTED)

		{

			// These three codes are only logged, and the method returns without changing any
			// state.
			Debug.LogWarning(string.Format("================= error : ({0})", byCode));

			return;

		}

        else

        {

            Debug.LogWarning(string.Format("================= error : ({0})", byCode));

        }
        // Every remaining code sets the server-change state to ERROR before the scene-specific
        // handling below.
        MBNetworkTcpManager.Instance().SetServerChangeState(ServerChangeState.ERROR);



        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)

		{

			// By default the message is the generic text followed by the code, so code 7 shows as
			// unknown_error text with "(7)". ERR_NO_ROOM uses its own message instead.
			string strMsg = string.Format("{0}({1})", MBText.unknown_error, byCode);

			if(byCode == COMM_ERROR_CODE.ERR_NO_ROOM)

			{

				strMsg = MBText.popup_error_no_room;

			}else if(byCode == COMM_ERROR_CODE.ERR_FULL_SERVER)

			{

				RecvInviteFailedNotify((int)INVITE_FAILED.NULL_USER);



				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Comm_Connect);

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Join_Room);

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Exit_Room);



				MBGlobal.Instance().m_MainFrame.SetBackTouch(false);

				return;

			}

            MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, strMsg, 2, 34, false,false );

			// The teardown runs only when the popup closes: reset, disconnect, change to the main
			// menu, remove the time checks and call SetBackTouch(false). The player sees the
			// message before leaving.
			popup.onClose = ()=>

			{

				MBNetworkTcpManager.Instance().Init();



				MBNetworkTcpManager.Instance().Disconnect();

				MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);

				

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Comm_Connect);

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Join_Room);

				MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Exit_Room);

				

				MBGlobal.Instance().m_MainFrame.SetBackTouch(false);

			};

        }

        else if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)

        {

            if (byCode == COMM_ERROR_CODE.ERR_FULL_SERVER)

            {

                RecvInviteFailedNotify((int)INVITE_FAILED.NULL_USER);

            }

        }

    }



	public static void ReceiveZombie(MBTcpPacket obj_Packet)

	{

	}



	/// <summary>
	/// Only byIndex 0 is acted on; any other value changes nothing. Because of the order of the
	/// branches, direct login takes priority over both tutorials, and the practice tutorial takes
	/// priority over the menu tutorial.
	/// </summary>
	public static void ReceiveFriendlyRoom(MBTcpPacket obj_Packet)// 방 정보

	{

		int nIndex = 0;

		byte byIndex = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);



		if(byIndex == 0)

		{

			MBGlobal.Instance().IsCompetition = false;



			if(MBGlobal.Instance().IsDirectLogin)

			{

				MBCardManager.Instance().InitUserCardInfo();

			}

			else if(MBTutorialManager.Instance().IsPraticeTutorial)

			{

				MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.MAKE_ROOM);

			}

			else if(MBTutorialManager.Instance().IsMenuTutorial)

			{

				MBCardManager.Instance().InitUserCardInfo();



				MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.DIRECT_GAME_START);

				MBTutorialManager.Instance().StartMenuTutorial();

			}

			else

			{

				MBCardManager.Instance().InitUserCardInfo();



				if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)

				{

					Scene040WaitRoom sceneValue = MBUtil.GetScene040WaitRoom();

					if(sceneValue != null)

					{

						// A pending invite action runs once, then it is cleared along with the
						// inviting flag so a later room packet cannot repeat it.
						if(sceneValue.IsInviting == true)

						{

							sceneValue.m_inviteAction();

							sceneValue.m_inviteAction = null;

							sceneValue.IsInviting = false;

						}

					}

				}

			}

		}

	}



	#region 대결

	// 대결방 ....

	public static void ReceiveCompetitonRoom(MBTcpPacket obj_Packet)

	{

		// A null packet or a missing body skips the whole method, so no flag changes.
		if(obj_Packet != null && obj_Packet.byte_Body != null)

		{

			int nIndex = 0;

			int nSecond = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);



			// The estimated wait in seconds reaches the competition scene only if competition mode
			// was already on and scene _030 is active. The mode flag itself is set further down.
			if(MBGlobal.Instance().IsCompetition && MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._030_COMPETITION)

			{

				Scene030Competition sceneValue = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

				if(sceneValue != null)

				{

					sceneValue.SetEstimatedTime(nSecond);

				}

			}



			if(MBGamePlayManager.Instance().IsCheatOn)

            {

			    MBGamePlayManager.Instance().IsCheatOn = false;

                MBNetworkTcpManager.Instance().Send((MB_TCP_MSG_TYPE)(byte)MB_TCP_CLIENT_RECV.TCP_MSG_FREESLOTCHEAT_REQ, MBGlobal.Instance().cheatbyte_data);

			}



			// After this packet, competition mode, vibration and the joined flag are all on, and
			// the Join_Room time check is cleared.
			MBGlobal.Instance().IsCompetition = true;

			MBGlobal.Instance().bVibrate = true;

			MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Join_Room);



			MBGlobal.Instance().IsCompetitionJoinRoom = true;



			if(MBGlobal.Instance().IsDirectLogin)

			{

				MBCardManager.Instance().InitUserCardInfo();

			}

			else if(MBTutorialManager.Instance().IsPraticeTutorial)

			{

				MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.MAKE_ROOM);

			}

			else if(MBTutorialManager.Instance().IsMenuTutorial)

			{

				MBCardManager.Instance().InitUserCardInfo();



				MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.DIRECT_GAME_START);

				MBTutorialManager.Instance().StartMenuTutorial();

			}

			else

			{

				MBCardManager.Instance().InitUserCardInfo();

			}
		}	

	}



    /// <summary>
    /// The layout is a host byte, a guest byte, the send type and a 4-byte estimated time. In this
    /// handler the host and guest bytes are read only to move the cursor.
    /// </summary>
    public static void ReceiveJoinRoom_V2(MBTcpPacket obj_Packet)

    {

        // When the body is missing, roomSendType stays 0, and that value decides the branch below.
        byte roomSendType = 0;

        if (obj_Packet != null && obj_Packet.byte_Body != null)

        {

            int nIndex = 0;

            byte byInfo_Host = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

            byte byInfo_Guest = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

            roomSendType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

            int nSpecialRoomEstimatedTime = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);



            // The competition flag is updated only when matching did not fail, so a failed reply
            // keeps the previous mode.
            if (roomSendType != MBConst.ROOM_SEND_TYPE.MATCHING_FAILED)

            {

                MBGlobal.Instance().IsCompetition = (roomSendType == MBConst.ROOM_SEND_TYPE.COMPETITON);

            }

            // A send type of 1 forwards the estimated time to the competition scene and flushes
            // pending cheat data.
            if (roomSendType == 1)

            {

                if (MBGlobal.Instance().IsCompetition && MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._030_COMPETITION)

                {

                    Scene030Competition sceneValue = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

                    if (sceneValue != null)

                    {

                        sceneValue.SetEstimatedTime(nSpecialRoomEstimatedTime);

                    }

                }



                if (MBGamePlayManager.Instance().IsCheatOn)

                {

                    MBGamePlayManager.Instance().IsCheatOn = false;

                    MBNetworkTcpManager.Instance().Send((MB_TCP_MSG_TYPE)(byte)MB_TCP_CLIENT_RECV.TCP_MSG_FREESLOTCHEAT_REQ, MBGlobal.Instance().cheatbyte_data);

                }

            }

        }

        // The Join_Room time check is removed whatever the outcome, even when there is no body.
        MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Join_Room);



        if (roomSendType == MBConst.ROOM_SEND_TYPE.MATCHING_FAILED)

        {

            // Retry budget: at 5 or more the count resets to 1, the connection closes and a
            // timeout popup opens; below 5 the count goes up and the scene reconnects. Starting at
            // 1, four failures raise it to 5, and the fifth failure gives up.
            if (MBGlobal.Instance().CompetitonConnectCnt >= 5)

            {

                MBGlobal.Instance().CompetitonConnectCnt = 1;

                MBNetworkTcpManager.Instance().Init();

                MBNetworkTcpManager.Instance().Disconnect();



                MBUIStateManager.Instance.PushPopupBasic1BtnOk( "타이틀",MBText.competition_matching_timeover, true );

                Scene030Competition scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

                if (scene != null)

                {

                    scene.SetTcpConnectView(false);

                }

            }

            else

            {

                MBGlobal.Instance().CompetitonConnectCnt++;

                Scene030Competition scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

                if (scene != null)

                {

                    scene.SetReconnect();

                }

            }

        }

        else

        {

            if (MBGlobal.Instance().IsCompetition)

            {

                MBGlobal.Instance().IsCompetitionJoinRoom = true;

            }

            

            if(MBGlobal.Instance().IsDirectLogin)

            {

			    MBCardManager.Instance().InitUserCardInfo();

            }

            else if(MBTutorialManager.Instance().IsPraticeTutorial)

            {

                MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.MAKE_ROOM);

            }  

            else if(MBTutorialManager.Instance().IsMenuTutorial)

            {

                MBCardManager.Instance().InitUserCardInfo();



                MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.DIRECT_GAME_START);

                MBTutorialManager.Instance().StartMenuTutorial();

            }

            else

            {

                MBCardManager.Instance().InitUserCardInfo();



                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)

                {

                    Scene040WaitRoom sceneValue = MBUtil.GetScene040WaitRoom();

                    if (sceneValue != null)

                    {

                        if (sceneValue.IsInviting == true)

                        {

                            sceneValue.m_inviteAction();

                            sceneValue.m_inviteAction = null;

                            sceneValue.IsInviting = false;

                        }

                    }

                }

            }

        }

    }

    #endregion



    // 대화방

    public static void ReceiveJoinRoom(MBTcpPacket obj_Packet)

	{

        // 방 수신

        byte roomSendType = 0;



        // Same header as the V2 reply, but here the host and guest bytes also set the wait-room
        // ready times.
        if (obj_Packet != null && obj_Packet.byte_Body != null)

		{

			int nIndex = 0;

			byte byInfo_Host = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			byte byInfo_Guest = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

            roomSendType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

			int nSpecialRoomEstimatedTime = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);



			if(roomSendType != MBConst.ROOM_SEND_TYPE.MATCHING_FAILED)

			{

				MBGlobal.Instance().IsCompetition = (roomSendType == MBConst.ROOM_SEND_TYPE.COMPETITON);

			}



            Debug.Log(string.Format("### JoinRoom 특별정보 받아옴, 방장대기타임:{0} 게스트대기타임:{1}", byInfo_Host, byInfo_Guest));



			if(roomSendType == 1)

			{

				if (MBGlobal.Instance().IsCompetition && MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._030_COMPETITION)

				{

					Scene030Competition sceneValue = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

					if(sceneValue != null)

					{

						sceneValue.SetEstimatedTime(nSpecialRoomEstimatedTime);

					}

				}

			}



			// The ready times are used only when both bytes are positive: host 20 and guest 15
			// give 20f and 15f. If either byte is 0, both fall back to 30f.
			if(byInfo_Host > 0 && byInfo_Guest > 0)

            {

				Scene012WaitRoom.WAITFORREADYTIME_OWNER = Convert.ToSingle( byInfo_Host );

				Scene012WaitRoom.WAITFORREADYTIME = Convert.ToSingle( byInfo_Guest );

			}

			else

            {

				Scene012WaitRoom.WAITFORREADYTIME_OWNER = 30.00f;

				Scene012WaitRoom.WAITFORREADYTIME = 30.00f;

			}



		}

		else

        {

			// A missing packet or body also falls back to 30f for both times.
			Scene012WaitRoom.WAITFORREADYTIME_OWNER = 30.00f;

			Scene012WaitRoom.WAITFORREADYTIME = 30.00f;

		}



        // 데이터를 받고 나서

        // 받아온 정보의 값에 따라서 이동과 유저 클로즈 처리를 진행해준다



        MBNetworkTcpManager.Instance().RemoveTimeCheck(SendTimeCheckType.Join_Room);



		if(roomSendType == MBConst.ROOM_SEND_TYPE.MATCHING_FAILED)

		{

			// Gives up once CompetitonConnectCnt is 6 or more and resets it to 1. Below that, this
			// handler leaves the count as it is and only asks the competition scene to reconnect.
			if(MBGlobal.Instance().CompetitonConnectCnt >= 6)

			{

				MBGlobal.Instance().CompetitonConnectCnt = 1;

				MBNetworkTcpManager.Instance().Init();

				MBNetworkTcpManager.Instance().Disconnect();



                MBUIStateManager.Instance.PushPopupBasic1BtnOk("타이틀", MBText.competition_matching_timeover, true);

                Scene030Competition scene = MBSceneManager.Instance().GetCurrentSceneState () as Scene030Competition;

				if(scene != null)

				{

					scene.SetTcpConnectView(false);

				}

            }

			else

            {

				Scene030Competition scene = MBSceneManager.Instance ().GetCurrentSceneState () as Scene030Competition;

				if (scene != null)

				{

					scene.SetReconnect ();

				}

			}

		}

		else

		{

			if(MBGlobal.Instance().IsCompetition)

			{

				MBGlobal.Instance().IsCompetitionJoinRoom = true;

			}



			if(MBGlobal.Instance().IsDirectLogin)

			{

                MBCardManager.Instance().InitUserCardInfo();

			}

			else if(MBTutorialManager.Instance().IsPraticeTutorial)

			{

				MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.MAKE_ROOM);

            }

			else if(MBTutorialManager.Instance().IsMenuTutorial)

			{

			MBCardManager.Instance().InitUserCardInfo();



                MBTutorialManager.Instance().SetPracticeConnectState(PRATICE_CONNECT.DIRECT_GAME_START);

                MBTutorialManager.Instance().StartMenuTutorial();

			}

			else

			{

			MBCardManager.Instance().InitUserCardInfo();



				// Default path outside competition. If the current scene is not the _012 wait
				// room, it switches there in eWaitRoom mode. If the wait room is already open in
				// eChannel or eWaitRoom mode, the room is refreshed in place: the loading popup
				// closes, the room is cleared, room info is requested, and the wait-room UI and
				// chat data are reset. Any other m_eState does nothing.
				if(!MBGlobal.Instance().IsCompetition)

				{

					
                    Scene012WaitRoom sceneValue = MBSceneManager.Instance ().GetCurrentSceneState () as Scene012WaitRoom;

					// 첫 대화방

					if (sceneValue == null)

					{

						Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eWaitRoom;

						MBSceneManager.Instance().ChangeScene(MB_SCENE._012_WAIT_ROOM);

					}

					// 대화방 재입장

					else if (sceneValue.m_eState == WAIT_ROOM_MODE.eChannel)

					{

						MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.JOINROOM, ChangeEffect.Fade_Out);

                        sceneValue.ClearRoomInfo();

                        SendRoomInfo();

                        sceneValue.OnWaitRoomMode(true);

                        sceneValue.TcpConnectInit();

                        MBGlobal.Instance().m_aiChatData.Init();

                    }

					else if (sceneValue.m_eState == WAIT_ROOM_MODE.eWaitRoom)

					{

						MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.JOINROOM, ChangeEffect.Fade_Out);

						sceneValue.ClearRoomInfo();

						SendRoomInfo();

						sceneValue.OnWaitRoomMode(true);

						sceneValue.TcpConnectInit();

						MBGlobal.Instance().m_aiChatData.Init();

					}

				}

			}

		}

	}



    public static void ReceiveLastPlay(MBTcpPacket obj_Packet)

    {

        int nIndex = 0;

		bool blnLastPlay = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex) == 1;

		// The map-size byte is read so the cursor moves past it, then replaced with 9. So
		// blnLastPlay alone decides the branch below, and BOARD_SIZE becomes 9 whenever a last
		// play exists.
		byte byMapSize = MBUtil.GetUInt8 (obj_Packet.byte_Body, ref nIndex);

		byMapSize = 9;



		if (!blnLastPlay || byMapSize == 0) {

			// With no last play during a regame start, the connection closes, the regame flag
			// clears and a game-end loading popup shows. After a 2-second delay the game state is
			// reset, the main menu opens, a ranking sync is requested and the popup is hidden.
			// Without a regame start, the connection just closes.
			if (MBGlobal.Instance().ReGameStart) {

				MBNetworkTcpManager.Instance ().Init ();

				MBNetworkTcpManager.Instance ().Disconnect ();

				MBGlobal.Instance().ReGameStart = false;

				MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.GAME_END);

				MBGlobal.Instance().DelayFunc(2f, ()=>

				{
					MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
				    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
				    MBUserInfo.Instance.NeedToSynRankingFriend = 1;
                    MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(false, FMINGAME_PACKET_ERROR.NULL);
                });

			} else {

				MBNetworkTcpManager.Instance ().Init ();

				MBNetworkTcpManager.Instance ().Disconnect ();

			}

		} else {

            MBConst.BOARD_SIZE = byMapSize;

        }

		// User card info is re-initialised on every path, including after a disconnect.
		MBCardManager.Instance ().InitUserCardInfo();

	}

#endregion

}
