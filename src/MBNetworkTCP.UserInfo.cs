/*
 * Turns game actions into outgoing TCP message bodies and decodes incoming ones into chessmen,
 * popups and scene state. Each receive handler reads its packet body in one pass. A single int
 * offset is passed by ref to the MBUtil getters, and each call moves it past the field it read.
 * Fields must therefore be read exactly in wire order, and a skipped or reordered read shifts
 * every later value. The ladder-game path chains OpenLadderGame, ReadLadderUsers and
 * ReadLadderResults over one shared offset. The matching handlers drive the wait-room matching
 * view and close or keep the TCP connection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MBNetworkTCP
{
	/// <summary>
	/// Sends a DATA message whose body is sized by packet type. Only CHEAT gets a non-empty body,
	/// made of two fixed header bytes followed by the on/off flag.
	/// </summary>
	public static void SendEtc(PACKET_TYPE packType, byte bCheatOn)
	{
		// Stays zero for every type other than CHEAT, so those types send a zero-length body.
		int num = 0;
		if (packType == PACKET_TYPE.CHEAT)
		{
			num = MBConst.NETWORK_CHEAT_LENGTH;
		}
		byte[] array = new byte[num];
		// The header bytes are written only for CHEAT, which is the only type whose array has room
		// for them.
		if (packType == PACKET_TYPE.CHEAT)
		{
			array[0] = 0;
			array[1] = 1;
			array[2] = bCheatOn;
		}
		// The body is sent even when it is empty.
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.DATA, array);
	}

	/// <summary>
	/// Builds a five-byte echo body of two header bytes, the echo type, the order and the land id.
	/// All four listed echo types fill it in the same way.
	/// </summary>
	public static void SendSpeedSelect(PACKET_ECHO_TYPE packType, byte byOrder, int byLandId)
	{
		// Any echo type not listed in the switch leaves all five bytes zero and still sends them.
		byte[] array = new byte[5];
		switch (packType)
		{
		case PACKET_ECHO_TYPE.SPEED_SELECT:
			array[0] = 0;
			array[1] = 3;
			array[2] = (byte)packType;
			array[3] = byOrder;
			// The cast keeps only the low eight bits of the int. For example, a land id of 300 is
			// sent as 44.
			array[4] = (byte)byLandId;
			break;
		case PACKET_ECHO_TYPE.SPMISSION_SELECT:
			array[0] = 0;
			array[1] = 3;
			array[2] = (byte)packType;
			array[3] = byOrder;
			array[4] = (byte)byLandId;
			break;
		case PACKET_ECHO_TYPE.SKILL_SELECT:
			array[0] = 0;
			array[1] = 3;
			array[2] = (byte)packType;
			array[3] = byOrder;
			array[4] = (byte)byLandId;
			break;
		case PACKET_ECHO_TYPE.SKILL_SELECT_V2:
			array[0] = 0;
			array[1] = 3;
			array[2] = (byte)packType;
			array[3] = byOrder;
			array[4] = (byte)byLandId;
			break;
		}
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.DATA, array);
	}

	/// <summary>
	/// Sends the same five-byte layout as SendSpeedSelect, but fills it only for SPMISSION_SELECT.
	/// Any other type sends five zero bytes.
	/// </summary>
	public static void SendSPMissionSelect(PACKET_ECHO_TYPE packType, byte byOrder, int byLandId)
	{
		byte[] array = new byte[5];
		if (packType == PACKET_ECHO_TYPE.SPMISSION_SELECT)
		{
			array[0] = 0;
			array[1] = 3;
			array[2] = (byte)packType;
			array[3] = byOrder;
			array[4] = (byte)byLandId;
		}
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.DATA, array);
	}

	/// <summary>
	/// Fills in one chessman's in-game profile from the variable-length layout. Stat, nation, card
	/// and ally lists each come after a one-byte count. The chessman is looked up by the order byte
	/// at the front, and every later field is written onto it or onto its popup data.
	/// </summary>
	public static void ReceiveUserInfoV2(MBTcpPacket obj_Packet)
	{
		int num = 0;
		// The first byte picks the chessman, so it must be read before anything else.
		MB_CHESSMAN eChessman = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		MBChessMan chessManByOrder = MBChessManManager.Instance().GetChessManByOrder(eChessman);
		// The int32 given to the constructor is the character id. Level and nation stat follow as
		// single bytes.
		MBInfoCharacterData mBInfoCharacterData = new MBInfoCharacterData(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
		mBInfoCharacterData.m_nLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		mBInfoCharacterData.m_nNationStat = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		// Each stat is a four-byte int32. With a count byte of 3, the next 12 bytes become three
		// list entries.
		int charStatCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		List<int> list = new List<int>();
		for (int i = 0; i < charStatCount; i++)
		{
			list.Add(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
		}
		mBInfoCharacterData.m_listStat = list;
		chessManByOrder.obj_UserInfo.m_usingCharacter = mBInfoCharacterData;
		MBInfoDiceData mBInfoDiceData = new MBInfoDiceData(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
		mBInfoDiceData.m_nLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		int diceStatCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		List<int> list2 = new List<int>();
		for (int j = 0; j < diceStatCount; j++)
		{
			list2.Add(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
		}
		mBInfoDiceData.m_listStat = list2;
		chessManByOrder.obj_UserInfo.m_usingDiceData = mBInfoDiceData;
		// A fixed-width string field, so the offset always advances by NETWORK_PICURL_LENGTH
		// whatever the URL's real length.
		string strPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref num, MBConst.NETWORK_PICURL_LENGTH);
		chessManByOrder.m_strUserPicURL = strPicUrl;
		// Asks for the profile picture at 128 by 128 in RGB565, passing the default profile image
		// as the last argument.
		MBImageDownload.Instance._RequestProfileFromURLOrCache(new Texture(), 128, 128, TextureFormat.RGB565, chessManByOrder.m_strUserPicURL, MBImageDownload.Instance.GetDefaultProfile());
		int userLv = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_nUserLv = userLv;
		// Revenues arrive as int64 and are stored as double. Values above 2^53 lose low digits in
		// that conversion.
		double weekBestRevenue = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_dWeekBestRevenue = weekBestRevenue;
		double bestRevenue = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_dBestRevenue = bestRevenue;
		int winCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_nWin = winCount;
		int loseCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_nLose = loseCount;
		int landMarkAverage = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_nLandMarkAverage = landMarkAverage;
		int landMarkTotalCnt = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_nLandMarkTotalCnt = landMarkTotalCnt;
		int landMarkUseCnt = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.m_nLandMarkUseCnt = landMarkUseCnt;
		// The nation count sizes both the code array and the popup's nation slots, and InitNation
		// runs before any AddNationData.
		int nationCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		int[] array = new int[nationCount];
		chessManByOrder.m_popupData.InitNation(nationCount);
		for (int k = 0; k < nationCount; k++)
		{
			int nationCode = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			array[k] = nationCode;
			int cardCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			for (int l = 0; l < cardCount; l++)
			{
				int cardId = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
				int cardGrade = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				int cardLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				double cardPrice = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
				// Each card's nation slot is its loop index k, not its nation code. The grade is
				// passed minus one, so a wire grade of 1 is stored as 0.
				chessManByOrder.m_popupData.AddNationData(k, cardId, cardGrade - 1, cardLevel, cardPrice);
			}
		}
		chessManByOrder.dTotalSumPriceBdDeck = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
		// One byte longer than the field. The extra byte stays zero, so the decoded text always
		// ends in a NUL that TrimEnd removes, along with any NUL padding.
		byte[] uidBytes = new byte[MBConst.NETWORK_UID_LENGTH + 1];
		for (int m = 0; m < MBConst.NETWORK_UID_LENGTH; m++)
		{
			uidBytes[m] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		}
		string strUid = System.Text.Encoding.UTF8.GetString(uidBytes).TrimEnd('\0');
		// An all-NUL uid field or the text "AI" marks the chessman as AI. Its uid is then built
		// from its current name, so "Bob" becomes "xai_Bob".
		if (strUid == string.Empty)
		{
			chessManByOrder.isAi = true;
			chessManByOrder.str_uid = "xai_" + chessManByOrder.str_Name;
		}
		else if (strUid == "AI")
		{
			chessManByOrder.isAi = true;
			chessManByOrder.str_uid = "xai_" + chessManByOrder.str_Name;
		}
		else
		{
			chessManByOrder.str_uid = strUid;
		}
		// Reads m_listStat for indexes 0 up to TotalCharSkillCnt minus 1. The stat count in the
		// packet has to be at least that large, or the list indexer throws
		// ArgumentOutOfRangeException.
		for (int n = 0; n < MBGlobal.Instance().TotalCharSkillCnt; n++)
		{
			// Only a positive stat at index 4 has any effect here. The flag is only ever set to
			// true, so a zero stat leaves whatever value the chessman already had.
			if (mBInfoCharacterData.m_listStat[n] > 0)
			{
				if (n == 4)
				{
					chessManByOrder.bPrisonSKill = true;
				}
			}
		}
		chessManByOrder.m_popupData.SetNationArr(array);
		// The five competition counters are read after the uid and skill check. These local steps
		// do not move the offset, so the wire order is still kept.
		chessManByOrder.nCmptWinCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.nCmptDefeatCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.nCmptWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.nCmptHighWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		chessManByOrder.nCmptWinStreak = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		int nation = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		int allyCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		// The ally list is reused when it exists and cleared first, so allies from an earlier
		// packet do not pile up.
		if (mBInfoCharacterData.m_listAlly == null)
		{
			mBInfoCharacterData.m_listAlly = new List<int>();
		}
		else
		{
			mBInfoCharacterData.m_listAlly.Clear();
		}
		// One byte per ally. With an ally count of 2, the next two bytes are added in order.
		for (int allyIdx = 0; allyIdx < allyCount; allyIdx++)
		{
			int ally = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			mBInfoCharacterData.m_listAlly.Add(ally);
		}
	}

	/// <summary>
	/// The earlier fixed-width layout. It is decoded only when RoomSerVersion is below 181228, and
	/// otherwise the packet is ignored. Stats are single bytes here, and there are no nation or
	/// ally fields after the competition counters.
	/// </summary>
	public static void ReceiveUserInfo(MBTcpPacket obj_Packet)
	{
		if (MBUtil.RoomSerVersion < 181228)
		{
			int num = 0;
			MB_CHESSMAN eChessman = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MBChessMan chessManByOrder = MBChessManManager.Instance().GetChessManByOrder(eChessman);
			MBInfoCharacterData mBInfoCharacterData = new MBInfoCharacterData(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
			mBInfoCharacterData.m_nLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			mBInfoCharacterData.m_nNationStat = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			List<int> list = new List<int>();
			// Exactly 15 one-byte stats are read. Five zeros are then appended, so the list always
			// has 20 entries, the same shape the skill loop below indexes into.
			for (int i = 0; i < 15; i++)
			{
				list.Add((int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num));
			}
			for (int j = 0; j < 5; j++)
			{
				list.Add(0);
			}
			mBInfoCharacterData.m_listStat = list;
			chessManByOrder.obj_UserInfo.m_usingCharacter = mBInfoCharacterData;
			MBInfoDiceData mBInfoDiceData = new MBInfoDiceData(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
			mBInfoDiceData.m_nLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			List<int> list2 = new List<int>();
			// The dice stats follow the same rule: 15 bytes read, then padded with five zeros to
			// 20 entries.
			for (int k = 0; k < 15; k++)
			{
				list2.Add((int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num));
			}
			for (int l = 0; l < 5; l++)
			{
				list2.Add(0);
			}
			mBInfoDiceData.m_listStat = list2;
			chessManByOrder.obj_UserInfo.m_usingDiceData = mBInfoDiceData;
			string strPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref num, MBConst.NETWORK_PICURL_LENGTH);
			chessManByOrder.m_strUserPicURL = strPicUrl;
			MBImageDownload.Instance._RequestProfileFromURLOrCache(new Texture(), 128, 128, TextureFormat.RGB565, chessManByOrder.m_strUserPicURL, MBImageDownload.Instance.GetDefaultProfile());
			int userLv = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_nUserLv = userLv;
			double weekBestRevenue = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_dWeekBestRevenue = weekBestRevenue;
			double bestRevenue = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_dBestRevenue = bestRevenue;
			int winCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_nWin = winCount;
			int loseCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_nLose = loseCount;
			int landMarkAverage = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_nLandMarkAverage = landMarkAverage;
			int landMarkTotalCnt = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_nLandMarkTotalCnt = landMarkTotalCnt;
			int landMarkUseCnt = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.m_nLandMarkUseCnt = landMarkUseCnt;
			int nationCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			int[] array = new int[nationCount];
			chessManByOrder.m_popupData.InitNation(nationCount);
			for (int m = 0; m < nationCount; m++)
			{
				int nationCode = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				array[m] = nationCode;
				int cardCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				for (int n = 0; n < cardCount; n++)
				{
					int cardId = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
					int cardGrade = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
					int cardLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
					double cardPrice = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
					// As in the V2 layout, the nation slot is the loop index and the grade is
					// shifted down by one.
					chessManByOrder.m_popupData.AddNationData(m, cardId, cardGrade - 1, cardLevel, cardPrice);
				}
			}
			chessManByOrder.dTotalSumPriceBdDeck = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
			byte[] uidBytes = new byte[MBConst.NETWORK_UID_LENGTH + 1];
			for (int uidIdx = 0; uidIdx < MBConst.NETWORK_UID_LENGTH; uidIdx++)
			{
				uidBytes[uidIdx] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			}
			// The zero byte past the field's end makes sure TrimEnd has a trailing NUL to strip.
			// Empty and "AI" uids then turn into "xai_" plus the chessman's name.
			string strUid = System.Text.Encoding.UTF8.GetString(uidBytes).TrimEnd('\0');
			if (strUid == string.Empty)
			{
				chessManByOrder.isAi = true;
				chessManByOrder.str_uid = "xai_" + chessManByOrder.str_Name;
			}
			else if (strUid == "AI")
			{
				chessManByOrder.isAi = true;
				chessManByOrder.str_uid = "xai_" + chessManByOrder.str_Name;
			}
			else
			{
				chessManByOrder.str_uid = strUid;
			}
			// Every stat past index 14 is a padded zero, so only the wire bytes can turn on
			// bPrisonSKill.
			for (int skillIdx = 0; skillIdx < MBGlobal.Instance().TotalCharSkillCnt; skillIdx++)
			{
				if (mBInfoCharacterData.m_listStat[skillIdx] > 0)
				{
					if (skillIdx == 4)
					{
						chessManByOrder.bPrisonSKill = true;
					}
				}
			}
			chessManByOrder.m_popupData.SetNationArr(array);
			chessManByOrder.nCmptWinCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.nCmptDefeatCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.nCmptWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.nCmptHighWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			chessManByOrder.nCmptWinStreak = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		}
	}

	/// <summary>
	/// The packet body is not read. Receiving this message is itself the ban signal.
	/// </summary>
	public static void ReceiveUserRoomBAn(MBTcpPacket obj_Packet)
	{
		// The connection is reset and then closed only when it is open. The ban flag below is set
		// either way.
		if (MBNetworkTcpManager.Instance().IsConnected())
		{
			MBNetworkTcpManager.Instance().Init();
			MBNetworkTcpManager.Instance().Disconnect();
		}
		MBGamePlayManager.Instance().m_bRoomBan = true;
	}

	/// <summary>
	/// Ends the current game action. It does nothing in test mode or outside the game scene, where
	/// there is no board to update.
	/// </summary>
	public static void ReceiveActionPass(MBTcpPacket obj_Packet)
	{
		if (MBGamePlayManager.Instance().bTest)
		{
			return;
		}
		if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene != MB_SCENE._013_GAME)
		{
			return;
		}
		// Block highlights and remaining build info are cleared only when m_curGoldKey is zero, so
		// a gold-key action in progress keeps them.
		if (MBGamePlayManager.Instance().m_curGoldKey == 0)
		{
			MBLandManager.Instance().ChangeBlockToNormal();
			MBPopupManager.Instance().RemainBuildInfo();
		}
		// Autoplay is told the action ended before ActionFinish runs, and also before a new dice
		// flow is started.
		MBAutoPlay.Instance().ActionEnd();
		// A pass that arrives during TURN_START starts the dice flow right away. ActionFinish with
		// NONE then runs in every case that gets this far.
		if (MBGamePlayManager.Instance().m_CurAction != null && MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.TURN_START)
		{
			MBGamePlayManager.Instance().GetCurrentChessMan();
			MBGamePlayManager.Instance().StartDiceFlow();
		}
		MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.NONE);
	}

	/// <summary>
	/// Shows the ladder game that the server sends while one is running. Every other game popup is
	/// removed first, so only the ladder window is left open.
	/// </summary>
	public static void ReceiveLadderInfo(MBTcpPacket obj_Packet)
	{
		MBPopupManager.Instance().AllRemoveGamePoupUIWithOut(MB_POPUP_TYPE.LADDER_GAME);
		int num = 0;
		// Decodes from the start of the body and passes no completion callback.
		OpenLadderGame(obj_Packet.byte_Body, ref num, null);
		// The loading popup with LADDERGAME_ING is shown only when no packet-error popup is
		// already up, so an existing error popup is not replaced.
		if (MBGlobal.Instance().m_MainFrame.m_curPopupState == FMINGAME_PACKET_ERROR.NULL)
		{
			MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.LADDERGAME_ING, ChangeEffect.None, false);
		}
	}

	/// <summary>
	/// Opens the ladder game on the state read from data at num, as COMM_RESTART_LADDER_INFO and
	/// LADDER_GAME_INFO carry it: the round and the stake, the players (ReadLadderUsers) and the
	/// lines (ReadLadderResults), then the row and column counts and every cell of the ladder.
	/// complet runs once the ladder is drawn.
	/// </summary>
	public static void OpenLadderGame(byte[] data, ref int num, Action complet)
	{
		int ladderMode = MBUtil.GetUInt8(data, ref num);
		int ladderValue = MBUtil.GetInt32(data, ref num);
		List<Popup_LadderGameWnd.LadderUserData> list = ReadLadderUsers(data, ref num);
		// If the list holds more than one LOCAL player, the last one wins. With no local player,
		// the order becomes NULL and the join type passed on is 0.
		Popup_LadderGameWnd.LadderUserData myData = list.FindLast(user => user.chessMan.e_UserType == MB_USER_TYPE.LOCAL);
		MB_CHESSMAN myOrder = (myData == null) ? MB_CHESSMAN.NULL : myData.chessMan.e_Order;
		Dictionary<int, int> dictionary2 = new Dictionary<int, int>();
		// dictionary2 starts empty and is filled inside ReadLadderResults, so it has to be created
		// before that call and handed to the window only afterwards.
		Dictionary<int, Popup_LadderGameWnd.LadderResultData> dictionary = ReadLadderResults(data, ref num, dictionary2);
		int rowCount = MBUtil.GetUInt8(data, ref num);
		int columnCount = MBUtil.GetUInt8(data, ref num);
		Dictionary<string, int> dictionary3 = new Dictionary<string, int>();
		// The grid arrives as rowCount * columnCount triples of column, row and value. For
		// example, 3 rows by 4 columns gives 12 triples, which is 36 bytes.
		for (int k = 0; k < columnCount * rowCount; k++)
		{
			int column = MBUtil.GetUInt8(data, ref num);
			int row = MBUtil.GetUInt8(data, ref num);
			int cellValue = MBUtil.GetUInt8(data, ref num);
			// Cells are keyed as "column x row" text, as the ladder window's GetKey makes them.
			// Column 2, row 3 gives the key "2x3", and a repeated cell throws.
			dictionary3.Add(string.Format("{0}x{1}", column, row), cellValue);
		}
		// The window gets the game data first and the grid second, and the completion callback
		// travels with the grid.
		Popup_LadderGameWnd ladder = MBPopupManager.Instance().AddPopup_LadderGame().GetComponent<Popup_LadderGameWnd>();
		// The player count passed to the window is the number of entries read, not a separate
		// field.
		ladder.OnRcvLadderGameInfo(new Popup_LadderGameWnd.LadderGameData(list.Count, ladderValue, 1, list, dictionary2, (myData == null) ? 0 : myData.joinType, dictionary, myOrder, ladderMode));
		ladder.OnRcvLadderGameCreate(columnCount, rowCount, dictionary3, complet);
	}

	/// <summary>
	/// The players of a ladder game from data at num: the count, then per player its order, join
	/// type, line (1-based) and money won.
	/// </summary>
	public static List<Popup_LadderGameWnd.LadderUserData> ReadLadderUsers(byte[] data, ref int num)
	{
		// The count byte allows at most 255 players. A count of 0 returns an empty list.
		int userCount = MBUtil.GetUInt8(data, ref num);
		List<Popup_LadderGameWnd.LadderUserData> list = new List<Popup_LadderGameWnd.LadderUserData>();
		for (int i = 0; i < userCount; i++)
		{
			int order = MBUtil.GetUInt8(data, ref num);
			int startLine = MBUtil.GetUInt8(data, ref num);
			int endLine = MBUtil.GetUInt8(data, ref num);
			int userValue = MBUtil.GetInt32(data, ref num);
			// An order byte with no matching chessman still goes through the manager's lookup, and
			// the result is stored as it is.
			MBChessMan chessManByOrder = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)order);
			list.Add(new Popup_LadderGameWnd.LadderUserData(chessManByOrder, startLine, endLine, userValue));
		}
		return list;
	}

	/// <summary>
	/// The lines of a ladder game from data at num: the count, then per line its number, an extra
	/// byte, the money at its end and its reward place; the money of each reward place goes to
	/// dictionary2.
	/// </summary>
	public static Dictionary<int, Popup_LadderGameWnd.LadderResultData> ReadLadderResults(byte[] data, ref int num, Dictionary<int, int> dictionary2)
	{
		// Keyed by line number, so a repeated line number in the packet makes Add throw.
		Dictionary<int, Popup_LadderGameWnd.LadderResultData> dictionary = new Dictionary<int, Popup_LadderGameWnd.LadderResultData>();
		int resultCount = MBUtil.GetUInt8(data, ref num);
		for (int j = 0; j < resultCount; j++)
		{
			int resultKey = MBUtil.GetUInt8(data, ref num);
			// Read only to move past it. The value is not stored.
			int resultExtra = MBUtil.GetUInt8(data, ref num);
			int resultValue = MBUtil.GetInt32(data, ref num);
			int resultIndex = MBUtil.GetUInt8(data, ref num);
			dictionary.Add(resultKey, new Popup_LadderGameWnd.LadderResultData(resultIndex, resultValue));
			// Reward places must also be unique. Two lines with place 1 make this second Add
			// throw, even if their line numbers differ.
			dictionary2.Add(resultIndex, resultValue);
		}
		return dictionary;
	}

	/// <summary>
	/// Handles a match-cancel reply. Only a result byte of 0 acts, and the second byte decides
	/// whether the TCP connection is kept.
	/// </summary>
	public static void ReceiveS2MaTchCancel(MBTcpPacket obj_Packet)
	{
		int num = 0;
		int result = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		// Read before the result check, but used only when the result is 0.
		int keepConnection = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		if (result == 0)
		{
			MBGlobal.Instance().bVibrate = false;
			// The matching view is hidden only when the wait room is the current scene and can be
			// found.
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
				Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
				if (scene040WaitRoom != null)
				{
					scene040WaitRoom.MatchingViewOnOff(false, 0);
				}
			}
			// A zero here closes the connection and then resets the manager. Any other value keeps
			// it open for another match.
			if (keepConnection == 0)
			{
				MBNetworkTcpManager.Instance().Disconnect();
				MBNetworkTcpManager.Instance().Init();
			}
		}
	}

	/// <summary>
	/// Handles matching progress. A result of 0 means matching is under way and reads the rest of
	/// the body; results 1 and 17 carry no further fields.
	/// </summary>
	public static void ReceiveS2MaTching(MBTcpPacket obj_Packet)
	{
		int num = 0;
		int result = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		if (result == 0)
		{
			MBGlobal.Instance().bVibrate = true;
			// The raw player count is turned into an index through FMMatchingInfo before it is
			// stored.
			int playerCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			int playerIdxbyCnt = FMMatchingInfo.Instance().GetPlayerIdxbyCnt(playerCnt);
			FMGamePlayInfoRank.Instance().PlayIdx = playerIdxbyCnt;
			int waitRoomType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			FMGamePlayInfoRank.Instance().WaitRoomType = (Scene040WaitRoom.FM_WAIT_ROOM_TYPE)waitRoomType;
			// The money list is cleared before the channel loop so it holds only this packet's
			// channels, each turned from id to index.
			FMGamePlayInfoRank.Instance().ClearMoneyList();
			int channelCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			for (int i = 0; i < channelCount; i++)
			{
				int channelId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				int channelIdxById = FMMatchingInfo.Instance().GetChannelIdxById(channelId);
				FMGamePlayInfoRank.Instance().AddMoneyList(channelIdxById);
			}
			int modeCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			// Every mode byte overwrites ModeIdx, so only the last one stays. With a count of 0,
			// the earlier value is kept.
			for (int j = 0; j < modeCount; j++)
			{
				int modeIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				FMGamePlayInfoRank.Instance().ModeIdx = modeIdx;
			}
			// Read even outside the wait room so the offset stays consistent, but it is used only
			// to open the matching view.
			int matchingTime = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
				Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
				if (scene040WaitRoom != null)
				{
					scene040WaitRoom.MatchingViewOnOff(true, matchingTime);
				}
			}
		}
		else if (result == 1)
		{
			// Vibrates only if the user setting allows it. The rest of this branch acts only
			// inside the wait room.
			if (MBGlobal.Instance().SettingData.m_bVibrate)
			{
				Handheld.Vibrate();
			}
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
				Scene040WaitRoom scene040WaitRoom2 = MBUtil.GetScene040WaitRoom();
				if (scene040WaitRoom2 != null)
				{
					// The popup, hiding the view, disconnect and reset all depend on the wait-room
					// scene being found. Outside it, only the vibration happens.
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_session_error_title, MBText.competition_matching_timeover, true);
					scene040WaitRoom2.MatchingViewOnOff(false, 0);
					MBNetworkTcpManager.Instance().Disconnect();
					MBNetworkTcpManager.Instance().Init();
				}
			}
		}
		else if (result == 17)
		{
			// Result 17 opens the money refill, and nothing else in the body is read.
			MBTopInfomation.Instance.onClickedRefillMoney(true);
		}
	}

	/// <summary>
	/// Applies turn order from pairs of wait position and order. After the loop, each chessman
	/// named in the packet has the new order, and the first-turn mark shows only on the one given
	/// order 0.
	/// </summary>
	public static void ReceiveOrderSync(MBTcpPacket obj_Packet)
	{
		int num = 0;
		int count = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		for (int i = 0; i < count; i++)
		{
			int waitPos = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			int order = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MBChessMan chessmanByWaitPos = MBChessManManager.Instance().GetChessmanByWaitPos(waitPos);
			// The mark is turned off before the new order is set, so a chessman that loses order 0
			// does not keep it.
			chessmanByWaitPos.obj_UserInfo.OffFirstTurnMark();
			chessmanByWaitPos.e_Order = (MB_CHESSMAN)order;
			// For example, the pair (2, 0) gives the chessman at wait position 2 order 0 and shows
			// its mark.
			if (order == 0)
			{
				chessmanByWaitPos.obj_UserInfo.ShowFirstTurnMark();
			}
		}
	}

	/// <summary>
	/// Decodes the same V2 fields as ReceiveUserInfoV2 into a fresh Popup_UserInfo.UserInfo instead
	/// of a chessman, and hands it to the wait room.
	/// </summary>
	public static void ReceiveUserInfoInWaitRoomV2(MBTcpPacket obj_Packet)
	{
		int num = 0;
		Popup_UserInfo.UserInfo userInfo = new Popup_UserInfo.UserInfo();
		userInfo.eOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		userInfo.nCharacterId = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.byCharacterLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		userInfo.byNationState = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		// The lists are cleared before filling, in case the constructor has already put entries in
		// them.
		userInfo.listByCharacterSkill.Clear();
		int charSkillCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		for (int i = 0; i < charSkillCount; i++)
		{
			userInfo.listByCharacterSkill.Add(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
		}
		userInfo.nDiceId = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.byDiceLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		userInfo.listByDiceSkill.Clear();
		int diceSkillCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		for (int j = 0; j < diceSkillCount; j++)
		{
			userInfo.listByDiceSkill.Add(MBUtil.GetInt32(obj_Packet.byte_Body, ref num));
		}
		userInfo.cUserPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref num, MBConst.NETWORK_PICURL_LENGTH);
		userInfo.byGrade = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		userInfo.dWeeklyBest = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
		userInfo.dTotalBest = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
		userInfo.nWinCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.nLoseCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.byLandmarkStarAverage = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		userInfo.nLandmarkTotalCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.nLandmarkUseCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		byte nationCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		userInfo.listBestNationInfo.Clear();
		// The counters are bytes, matching the count byte, so at most 255 nations and 255 cards
		// per nation are read.
		for (byte nationIdx = 0; nationIdx < nationCount; nationIdx++)
		{
			Popup_UserInfo.BestNationInfo bestNationInfo = new Popup_UserInfo.BestNationInfo();
			bestNationInfo.byNationCode = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			byte cardCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			bestNationInfo.listCardInfo.Clear();
			for (byte cardIdx = 0; cardIdx < cardCount; cardIdx += 1)
			{
				Popup_UserInfo.BestNationCardInfo bestNationCardInfo = new Popup_UserInfo.BestNationCardInfo();
				bestNationCardInfo.nId = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
				// The grade is stored as it arrives here, while the in-game handler stores it
				// minus one.
				bestNationCardInfo.byGrade = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				bestNationCardInfo.byLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				bestNationCardInfo.dPrice = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
				bestNationInfo.listCardInfo.Add(bestNationCardInfo);
			}
			userInfo.listBestNationInfo.Add(bestNationInfo);
		}
		userInfo.dTotalSumPriceBdDeck = MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
		// Trim removes leading and trailing whitespace. Unlike the in-game handler, this path does
		// no AI check and does not rename the player.
		string strUid = MBUtil.GetString(obj_Packet.byte_Body, ref num, MBConst.NETWORK_UID_LENGTH);
		userInfo.strUID = strUid.Trim();
		userInfo.nCmptWinCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.nCmptDefeatCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.nCmptWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.nCmptHighWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		userInfo.nCmptWinStreak = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		int nation = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		userInfo.m_nNation = nation;
		int allyCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		if (userInfo.m_listAlly == null)
		{
			userInfo.m_listAlly = new List<int>();
		}
		else
		{
			userInfo.m_listAlly.Clear();
		}
		for (int k = 0; k < allyCount; k++)
		{
			int ally = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			userInfo.m_listAlly.Add(ally);
		}
		// The decoded info is delivered only when the wait room is the current scene. Otherwise it
		// is parsed and then dropped.
		if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
		{
			Scene040WaitRoom scene040WaitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene040WaitRoom;
			if (scene040WaitRoom != null)
			{
				scene040WaitRoom.RecvUserInfoWaitRoom(userInfo);
			}
		}
	}
}
