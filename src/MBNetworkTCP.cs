

/*
 * Builds and sends the client's TCP request bodies and parses two incoming game messages, all as
 * static members of one partial class. Each sender packs fields into a byte array and hands it to
 * MBNetworkTcpManager with a message type. Fields go in either by direct index or through
 * MBUtil.WriteData calls, whose returned byte counts advance a running offset. Receivers read the
 * body in the same field order through MBUtil getters that advance a shared ref offset, so a wrong
 * field order or width shifts every later read. The join-room senders reset e_LandDataState to
 * NULL, and IsLandDataLoaded then requests land info once the land list is full;
 * m_dicAddLandChessman holds pieces and land ids that are reapplied on a regame snapshot.
 */
using System;

using System.Collections.Generic;



public partial class MBNetworkTCP
{
    /// <summary>
    /// Maps each chess piece to a land id; RecvReGameAllLandInfoDeTail places each piece on its
    /// land with SetDirectLand when the message type is 3. There is no initializer here, so it must
    /// be assigned before that message arrives, or GetEnumerator on null throws.
    /// </summary>
    public static Dictionary<MBChessMan, int> m_dicAddLandChessman;

    // =================================================
	// Public Method
	// =================================================
    public static int GetUserServerID()
    {
        return n_UserServerId;
    }

    public static void SetUserServerID(int n_Src)
    {
        n_UserServerId = n_Src;
    }

    // 땅 정보 받기
	public static bool IsLandDataLoaded()
	{
		// Direct login and the in-game tutorial skip the land request entirely and force FINISHED,
		// so the check passes at once.
		if(MBGlobal.Instance().IsDirectLogin || MBTutorialManager.Instance().IsIngameTutorial)
		{
			e_LandDataState = MB_LAND_DATA_STATE.FINISHED;
		}
		else
        {
            // The request is made only from NULL. Once SendReqLandInfo moves the state to SENDED,
            // later polls send nothing until a join-room sender resets it to NULL.
            if (e_LandDataState == MB_LAND_DATA_STATE.NULL)
            {
                // 게임전에 보내서 맞게 변경하자...
				if (MBLandManager.Instance().GetLandList().Count >= MBLandManager.Instance().GetLandBlockNumber()) {
					SendReqLandInfo ();
				}
            }
        }

        // Only FINISHED counts as loaded; NULL and SENDED both return false, so callers keep
        // polling.
        return e_LandDataState == MB_LAND_DATA_STATE.FINISHED;
    }

    /// <summary>
    /// Drains the received-packet queue from the front, dropping each reference; the trailing Clear
    /// leaves the list empty.
    /// </summary>
    public static void InitPacket()
    {
        while(l_RecvedPacket.Count > 0)
        {            
            MBTcpPacket temp = l_RecvedPacket[0];
            l_RecvedPacket.RemoveAt(0);

            if(temp != null)
            {
                temp = null;
            }
        }
        l_RecvedPacket.Clear();
    }

    /// <summary>
    /// Null packets are ignored, so only non-null entries are queued through this method.
    /// </summary>
    public static void AddRecvPacket(MBTcpPacket obj_Packet)
    {
        if(obj_Packet != null)
        {
            l_RecvedPacket.Add(obj_Packet);
        }
    }

    // ##
    // Send PreProcess
    // ##
    // 대회 신청정보 
    public static void SendCompetitonCancel()
    {
        // Header-only message with no body, like the other senders that pass no byte array.
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMPETITION_CANCEL);
    }

    /// <summary>
    /// The body is one byte: 1 when pausing, 0 when resuming.
    /// </summary>
    public static void SendSuspend(bool _bPause) 
    {
        byte[] byte_Data = new byte[1];

        if (_bPause)
        {            
            // 퍼즈
            byte_Data[0] = 1;
        }
        else
        {
            // 정상
            byte_Data[0] = 0;
        }

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMMON_SUSPEND, byte_Data);
    }

    
	public static void SendPing()
	{	
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.PING);
	}	
	
	/// <summary>
	/// A ping is sent before the flag is stored, so even a call that disables pinging sends one
	/// last ping.
	/// </summary>
	public static void EnablePing(bool bEnable)
	{	
		SendPing();	
		m_enablePing = bEnable;	
		
	}	
	
	/// <summary>
	/// Connect body with a fixed layout: nickname, UID and game version each in a fixed-width slot,
	/// then one competition byte. With slot widths A, B and C, the flag sits at offset A+B+C and
	/// the array is A+B+C+1 long.
	/// </summary>
	public static void SendCommConnect()
    {
		byte[] byte_Data = new byte[MBConst.NETWORK_UERNAME_LENGTH + MBConst.NETWORK_UID_LENGTH + MBConst.NETWORK_VISION_LENGTH + 1];
		
		int n_Offset = 0;
		MBUtil.WriteData(ref byte_Data, n_Offset, MBUserInfo.Instance.strNickname);
		// The offset advances by the slot width, not by the count WriteData returns, so the slot
		// boundaries stay fixed whatever the string lengths are.
		n_Offset += MBConst.NETWORK_UERNAME_LENGTH;
        MBUtil.WriteData(ref byte_Data, n_Offset, MBUserInfo.Instance.strUID);
        n_Offset += MBConst.NETWORK_UID_LENGTH;
       	MBUtil.WriteData(ref byte_Data, n_Offset, MBBuildSetting.GAME_VERSION);
       	n_Offset += MBConst.NETWORK_VISION_LENGTH;

        byte bCompet = 0;
        if(MBGlobal.Instance().IsCompetition)
            bCompet=1;
		MBUtil.WriteData(ref byte_Data, n_Offset, bCompet);
		// Goes through SendWithoutConnectCheck; every other sender in this class uses Send.
		MBNetworkTcpManager.Instance().SendWithoutConnectCheck(MB_TCP_MSG_TYPE.COMM_CONNECT, byte_Data);		
    }
    
   	public static void SendLastPlay()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MATCHING_RESPONSE);
    }
    
    public static void SendRoomSizeChangeV2(int _nPlayerCnt, int _nMode, int _roomLevel)
    {
		// Returns silently when not connected; no other sender here checks the connection first.
		if(!MBNetworkTcpManager.Instance().IsConnected())
			return;	
		
        // Three bytes in the order level, player count, mode. Each int is cast to a byte and keeps
        // only its low eight bits, so 300 goes out as 44.
        byte[] byte_Data = new byte[3];

        byte_Data[0] = (byte)_roomLevel;
        byte_Data[1] = (byte)_nPlayerCnt;
        byte_Data[2] = (byte)_nMode;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MEMBER_RULE_CHANGE, byte_Data);
    }
    
    /// <summary>
    /// Layout of 5 + n bytes: player count, a constant 2, n, n channel bytes, a constant 1, then
    /// the mode. With n = 3 the trailing 1 sits at index 6, the mode at index 7, and the array is 8
    /// bytes long.
    /// </summary>
    public static void SendMatchingInfoChange()
    {
        // 나라 숫자 전송
        int nNationCnt = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList().Count;

        byte[] byte_Data = new byte[5 + nNationCnt];

        int nPlayIdx = FMGamePlayInfoRank.Instance().PlayIdx;

        // memberIdx
        byte_Data[0] = (byte)FMMatchingInfo.Instance().GetPlayerCntbyIdx(nPlayIdx);
        // memberCnt        
        byte_Data[1] = 2;

        // 나라 숫자
        byte_Data[2] = (byte)nNationCnt;

        // 채널정보
        for(int j = 0; j < nNationCnt; j++)
        {
            // Channel values come from GetMoneyChannelIdList, while n came from
            // GetMoneychannelIdxList, so the id list must be at least n long or indexing throws.
            byte_Data[3+j] = (byte)FMGamePlayInfoRank.Instance().GetMoneyChannelIdList()[j];
        }

        byte_Data[3 + nNationCnt] = 1;
        byte_Data[4 + nNationCnt] = (byte)FMGamePlayInfoRank.Instance().ModeIdx;

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MATCH_CHANGE, byte_Data);
    }


    /// <summary>
    /// Three bytes: the player count looked up from the friendly player index, the channel id
    /// looked up from the money index, and the mode.
    /// </summary>
    public static void SendFriendlyRoom()
    {        
        byte[] byte_Data = new byte[3];

        // memberIdx
        int idx = FMGamePlayInfoFriendly.Instance().PlayerIdx;        
        int nMemberCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(idx);
        byte_Data[0] = (byte)nMemberCnt;

        // moneyIdx
        int idx2 = FMGamePlayInfoFriendly.Instance().MoneyIdx;
        int nChannel = FMMatchingInfo.Instance().GetChannelIdbyIdx(idx2);
        byte_Data[1] = (byte)nChannel;

        // playmode
        byte_Data[2] = (byte)FMGamePlayInfoFriendly.Instance().ModeIdx;

        
		
        // Resetting to NULL before joining lets IsLandDataLoaded request land info again for the
        // new room.
        e_LandDataState = MB_LAND_DATA_STATE.NULL;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_WAITING, byte_Data);
    }

    // 대회모드 
    public static void SendCompetitionRoom()
    {
        byte[] byte_Data = new byte[4];

		int n_Offset = 0;
        n_Offset += MBUtil.WriteData(ref byte_Data, n_Offset, FMStartItemManager.Instance().GetItemIdCom());

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_COM_WAITING, byte_Data);
    }

	/// <summary>
	/// Thirteen bytes: player count, team count (2 for four players, else 1), a constant 1, channel
	/// id, wait position and mode. Bytes 6 to 8 are zero, and the start item id is written from
	/// offset 9, filling bytes 9 to 12 if it takes four bytes.
	/// </summary>
	public static void SendJoinRoomS2(int _waitPos)
    {
		byte[] byte_Data = new byte[13];

		// memberIdx
        int idx = FMGamePlayInfoFriendly.Instance().PlayerIdx;
        int nMemberCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(idx);
        byte_Data[0] = (byte)nMemberCnt;

        // team
        if(nMemberCnt == 4)
            byte_Data[1] = (byte)2;
        else
            byte_Data[1] = (byte)1;
        byte_Data[2] = (byte)1;

        // moneyIdx
        int idx2 = FMGamePlayInfoFriendly.Instance().MoneyIdx;
        int nChannel = FMMatchingInfo.Instance().GetChannelIdbyIdx(idx2);
        byte_Data[3] = (byte)nChannel;

		byte_Data[4] = (byte)_waitPos;

        // card
        byte_Data[5] = (byte)FMGamePlayInfoFriendly.Instance().ModeIdx;

		
		byte_Data[6] =  0;
		byte_Data[7] =  0;
		byte_Data[8] =  0;
		
		
		int n_Offset = 9;
        n_Offset += MBUtil.WriteData(ref byte_Data, n_Offset, FMStartItemManager.Instance().GetItemId());

        // Same land-state reset as the other join paths, done before the send.
        e_LandDataState = MB_LAND_DATA_STATE.NULL;
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_JOIN_RECONNECT, byte_Data);
		
    }

	// VIP 11.08
    public static void SendJoinRoom(int n_Number, MB_TYPE_PLAY emTypePlay, bool bMakeRoom, MB_TYPE_CHANNEL emTypeChanel , int _PlayMode = 0)
    {
        // Nine bytes: slot, play type, owner flag, channel type, a constant 0, play mode,
        // team-ranking flag, competition flag and competition connect count. It uses the same
        // message type as SendJoinRoomS2, but with a different, shorter layout.
        byte[] byte_Data = new byte[9];

        // pos
        byte_Data[0] = (byte)n_Number;
        // 인원수
        byte_Data[1] = (byte)(int)emTypePlay;
        // 방주인여부
        if (bMakeRoom)
            byte_Data[2] = 1; else byte_Data[2] = 0;
        // 채널
        byte_Data[3] = (byte)(int)emTypeChanel;
        // TRUE 대결 0, 경쟁 1
		byte_Data[4] = 0;
        // 0 : 세계여행, 1 : 경쟁, 2: 44줌파
		byte_Data[5] = (byte)_PlayMode;
		//GP여부
		byte bIsGP = MBGlobal.Instance().isTeamRankingMatch? (byte)1:(byte)0; 
		byte_Data[6] = bIsGP;
    
		byte_Data[7] =  MBGlobal.Instance().IsCompetition? (byte)1:(byte)0;
		// The byte cast keeps only the low eight bits, so a connect count of 256 would be sent as
		// 0.
		byte_Data[8] =  (byte)(MBGlobal.Instance().CompetitonConnectCnt);

        // Land state is reset before the send, as in the other join senders.
        e_LandDataState = MB_LAND_DATA_STATE.NULL;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_JOIN_RECONNECT, byte_Data);
    }

    public static void SendExitRoom()
    {
        // The Exit_Room time check is registered before the send, so it is in place before any
        // reply can arrive.
        MBNetworkTcpManager.Instance().AddTimeCheck(SendTimeCheckType.Exit_Room);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_EXIT);
    }

    public static void SendReqStatusChange()
    {
        Debug.Log("웹 기반 게임머니 변동 알림.");
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MEMBER_GAMEMONEY);
    }

    public static void SendKickUser(int _nSlotNum)
    {
        byte[] byte_Data = new byte[1];
        // The slot number is cast to a single byte; SendHostChange below builds the same one-byte
        // body.
        byte_Data[0] = (byte)_nSlotNum;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_USER_KICK, byte_Data);
    }

    public static void SendHostChange(int _nSlotNum)
    {
        byte[] byte_Data = new byte[1];
        byte_Data[0] = (byte)_nSlotNum;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_CHANGE_HOST, byte_Data);
    }

    public static void SendReqInviteFriendList()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MEMBER_INVITAION_LIST_REQ);
    }

    public static void SendTurnFinishedDelay()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_TURN_FINISHED_TIME_DELAY);
    }

    public static void SendRoomGameStart()
    {
        // Only a client whose IsEchoServerRole is true sends ROOM_START; for any other client the
        // call does nothing.
        if (MBGamePlayManager.Instance().IsEchoServerRole())
            MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_START);
    }

    public static void SendGameRestart()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_RESTART);
    }

    public static void SendIngameStart()
    {
        // Once gameplay is marked ready, the ready message is no longer sent.
        // RecvReGameAllLandInfoDeTail sets that flag on a type-3 snapshot, which makes later calls
        // skip.
        if (MBGamePlayManager.Instance().IsGamePlayReady)
            return;

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_START_READY);

    }

    public static void SendChangeTeam(int _nFromWaitPos, int _nToWaitPos)
    {
        byte[] byte_Data = new byte[1];
        byte_Data[0] = (byte)_nFromWaitPos;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_TEAM_CHANGE, byte_Data);
    }

    public static void SendCancelInviteWaitingRoom(string strUID, byte slotIdx)
    {
        // A fixed-width UID slot, then the slot index byte at offset NETWORK_UID_LENGTH. A null
        // UID is swapped for an empty string, so WriteData never receives null.
        byte[] byte_Data = new byte[MBConst.NETWORK_UID_LENGTH + 1];

        if (string.IsNullOrEmpty(strUID))
            strUID = string.Empty;

        MBUtil.WriteData(ref byte_Data, 0, strUID);
        MBUtil.WriteData(ref byte_Data, MBConst.NETWORK_UID_LENGTH, slotIdx);

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.INVITATION_WAITING_ROOM_CANCEL, byte_Data);
    }

	// 프렌들리 대기 취소
    public static void SendMatchingCancel()
    {        
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_WAITING_CANCEL);
    }

	// 프렌들리가 아닌 방(GP 방)
    public static void SendMatchingRoom()
    {
        // The running offset grows by the byte counts WriteData returns, so the buffer size has to
        // match the sum of the fields written.
        int nIdx = 0;

        int nPlayIdx = FMGamePlayInfoRank.Instance().PlayIdx;
        // Defaults to 2 players when PlayIdx is past the end of the member design list, which
        // avoids an out-of-range index.
        int nMemberCnt = 2;
        if (nPlayIdx < FMMatchingInfo.Instance().m_listMemberDesignData.Count)
        {
            nMemberCnt = FMMatchingInfo.Instance().m_listMemberDesignData[nPlayIdx].m_nPlayerCnt;
        }

        List<int> moneylist = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList();
        // 2명이면 팀모드 1, 4명은 팀2
        int teamidx = (nMemberCnt == 4)? 2:1;

        int nNationCnt = moneylist.Count;

        // 나와대결 1
        int _cardPlay = 1;

        // 모드
        int _mode = FMGamePlayInfoRank.Instance().ModeIdx;

        // Sized as 5 + n + 4 + 4 + 1, so 17 bytes with 3 channels. The writes are 3 header bytes,
        // n channel bytes, card and mode bytes, the start item id, the infinity money value and
        // the tutorial byte; this fills the buffer exactly if the two numeric values take four
        // bytes each.
        byte[] byte_Data = new byte[5 + nNationCnt + 4 + 4 + 1];

        // memberIdx
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, (byte)nMemberCnt);
        // team
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, (byte)teamidx);

        //나라수
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, (byte)nNationCnt);

        // 채널정보
        for (int j = 0; j < moneylist.Count; j++)
        {
            // moneylist holds indices, which are turned into channel ids here;
            // SendMatchingInfoChange instead reads ids straight from another list.
            int nCannelId = FMMatchingInfo.Instance().GetChannelIdbyIdx(moneylist[j]);

            nIdx += MBUtil.WriteData(ref byte_Data, nIdx, (byte)nCannelId);
        }


		// 나와대결
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, (byte)_cardPlay);
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, (byte)_mode);
        
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMStartItemManager.Instance().GetItemId());

        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo);
        Debug.Log1("FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo : " + FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo);
        // The tutorial flag is 1 only when the menu tutorial is at its Ready step.
        int isTuto = (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready) ? 1 : 0;
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, (byte)isTuto);

        // The start item is cleared and saved after its id was already written into the body. This
        // request still carries the previous id, and only later sends see 0.
        if(isTuto == 1)
        {
            FMStartItemManager.Instance().SetItemId(0);
            FMStartItemManager.Instance().SaveStartItem();
        }

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_WAITING_REQ, byte_Data);
    }

    public static void SendChangeHost(int _nWaitPos)
    {
        byte[] byte_Data = new byte[1];

        byte_Data[0] = (byte)_nWaitPos;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.CHANGE_HOST_USER, byte_Data);
    }

	public static void SendTestStart()
    {
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.TEST_START);
    }

	public static void SendMatchReady()
    {
        // Eight bytes: the start item id, then the infinity money value taken from the rank play
        // info.
        byte[] byte_Data = new byte[8];

        int nIdx = 0;
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMStartItemManager.Instance().GetItemId());
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo);  // 업적 이벤트 20180920

		
		// 치트올렸으면 알려주자.
		if(MBGamePlayManager.Instance().IsCheatOn)
		{
			MBGamePlayManager.Instance().IsCheatOn = false;
			MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_CHEAT_REQUEST, MBGlobal.Instance().cheatbyte_data);
		}
		

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_WAITING_RES, byte_Data);
    }

	public static void SendRegameBuyItem(int _itemId)
    {
        byte[] byte_Data = new byte[4];

        int nIdx = 0;
        nIdx += MBUtil.WriteData(ref byte_Data, nIdx, _itemId);

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MEMBER_REGAME_BUY_ITEM, byte_Data);
    }

	/// <summary>
	/// The selection is cast to one byte, keeping only its low eight bits.
	/// </summary>
	public static void SendRegameSelect(int _nSelect)
    {
        byte[] byte_Data = new byte[1];

        MBUtil.WriteData(ref byte_Data, 0, (byte)_nSelect);  

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MEMBER_REGAME_SELECT, byte_Data);
    }

    /// <summary>
    /// A pending cheat report is sent and cleared before the ready message. Both branches below
    /// build the same eight-byte body from the friendly play info and send READY, so the packet
    /// contents do not depend on bReady.
    /// </summary>
    public static void SendReadyState(bool bReady)
    {
		// 치트올렸으면 알려주자.
		if(MBGamePlayManager.Instance().IsCheatOn)
		{
			MBGamePlayManager.Instance().IsCheatOn = false;
			MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_CHEAT_REQUEST, MBGlobal.Instance().cheatbyte_data);
		}
		
        if (bReady == false)
        {
            byte[] byte_Data = new byte[8];

            int nIdx = 0;
            nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMStartItemManager.Instance().GetItemId());
            nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo);

            MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.READY, byte_Data);
        }
        else
        {
            byte[] byte_Data = new byte[8];

            int nIdx = 0;
            nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMStartItemManager.Instance().GetItemId());
            nIdx += MBUtil.WriteData(ref byte_Data, nIdx, FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo);

            MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.READY, byte_Data);
        }
    }

	// VIP 11.08
    public static void SendReqLandInfo()
    {
        // The state is set to SENDED before the send, so IsLandDataLoaded stops re-requesting
        // while it stays SENDED.
        e_LandDataState = MB_LAND_DATA_STATE.SENDED;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_ALL_LANDINFO);
    }

    public static void SendOnlineAutoPlayStatus(bool bAutoPlay)
    {
        // Nothing is sent when there is no local user or while its IsFirstPlay is set.
        if (MBChessManManager.Instance().GetLocalUser() == null)
            return;

        if (MBChessManManager.Instance().GetLocalUser().IsFirstPlay)
            return;

        byte[] byte_Data = new byte[2];

        // The body is the local user's order byte, then 1 for auto play on or 0 for off.
        MBUtil.WriteData(ref byte_Data, 0, (byte)MBChessManManager.Instance().GetLocalUser().e_Order);

        // toggle 값 전송
        if (bAutoPlay)
            MBUtil.WriteData(ref byte_Data, 1, (byte)1);
        else
            MBUtil.WriteData(ref byte_Data, 1, (byte)0);

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_AUTOPLAY, byte_Data);
        // m_nAutoChangeCount is reset only after a send that got past both guards.
        MBGamePlayManager.Instance().m_nAutoChangeCount = 0;
    }

    public static void SendGameAllLandInfo() // VIP 11.08
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_RE_ALL_LANDINFO);
    }

    /// <summary>
    /// Puts the four bytes at offsets 0 to 3 in parameter order, with no transformation of its own.
    /// </summary>
    public static void SendGameDiceRoll(byte encryptDiceGage, byte encryptDiceSessionKey, byte oddSelect, byte realGauge)
    {
        byte[] byte_Data = new byte[4];

        MBUtil.WriteData(ref byte_Data, 0, encryptDiceGage);
        MBUtil.WriteData(ref byte_Data, 1, encryptDiceSessionKey);
        MBUtil.WriteData(ref byte_Data, 2, oddSelect);
        MBUtil.WriteData(ref byte_Data, 3, realGauge);

        Debug.Log (string.Format ("### 주사위 게이지 전송!! diceGauge:{0} diceSessionKey:{1} oddSelect:{2} realGauge:{3}",
            encryptDiceGage, encryptDiceSessionKey, oddSelect, realGauge));
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_DICE, byte_Data);
    }

    // ##
    // Recv Parsing
    // ##
    public static void RecvGameAutoPlayChange(MBTcpPacket obj_Packet) // VIP 11.08
    {
        // The body is an order byte, then an auto-play byte. Only the value 1 means on, so any
        // other value is treated as off.
        if (obj_Packet == null) return;

        int n_Offset = 0;

        byte n_Order = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);

        byte n_AutoPlay = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
        bool bAutoPlay = (n_AutoPlay == 1);

        Debug.Log(string.Format("### RecvGameAutoPlayChange, order:{0} autoplay:{1}", n_Order, bAutoPlay));

        if (bAutoPlay)
        {
            Debug.Log(string.Format("### RecvGameAutoPlayChange, e_GameState:{0}", MBGamePlayManager.Instance().e_GameState.ToString()));

            // Switching on is applied to the piece only in these states: RECONNECT_READY or later
            // by enum order, NULL, DIRECT_SCENE_LOAD or DIRECT_SCENE_FINISHED. In other states the
            // piece keeps its flag, though the room info below is still updated.
            if (MBGamePlayManager.Instance().e_GameState >= MB_GAME_STATE.RECONNECT_READY ||
                MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DIRECT_SCENE_FINISHED ||
                MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.NULL ||
                MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DIRECT_SCENE_LOAD)
            {
                MBChessMan obj_ChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)n_Order);

                if (obj_ChessMan != null)
                {
                    obj_ChessMan.SetAutoPlay(bAutoPlay);
                }
            }
            // When the local user switches on, an action log is sent with the channel, the play
            // type, and the round uid joined to its subkey.
            if (MBChessManManager.Instance().GetLocalUser() != null && (int)MBChessManManager.Instance().GetLocalUser().e_Order == n_Order)
            {
                LogDataForKakao actionLogData = new LogDataForKakao();
                actionLogData.label = MBGamePlayManager.Instance().m_eTypeChannel.ToString();
                actionLogData.valueStr = MBGamePlayManager.Instance().ePlayType.ToString();
                actionLogData.actionAttr3 = string.Format("{0}{1}", MBGamePlayManager.Instance().c_RoundUid, MBGamePlayManager.Instance().n_RoundSubkey);

                LogForKakao.SendActionLog(LogForKakao.eActionLog.round_autoTrun, actionLogData);
            }
        }
        else
        {
            // Switching off is applied to the piece in every game state.
            MBChessMan obj_ChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)n_Order);
            if (obj_ChessMan != null) 
            {
                obj_ChessMan.SetAutoPlay(bAutoPlay);
            }
        }

        // Every room-info entry with a matching order gets the flag, whatever the game state.
        for(int i=0;i< MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            if((int)MBChessManManager.Instance().l_ChessManRoomInfo[i].eOrder == n_Order)
            {
                MBChessManManager.Instance().l_ChessManRoomInfo[i].bAutoPlay = bAutoPlay;
            }
        }

        if (MBChessManManager.Instance().GetLocalUser() != null && (int)MBChessManManager.Instance().GetLocalUser().e_Order == n_Order)
        {
            // For the local user, PlayStep runs one second later through DelayFunc, using the
            // received flag captured by the lambda.
            MBGlobal.Instance().DelayFunc(1f, () => { MBAutoPlay.Instance().PlayStep(bAutoPlay); });
        }
    }

    /// <summary>
    /// Applies a full land snapshot. It reads a message-type byte and a tile count, then a fixed
    /// sequence of fields per tile in strict order. An ally section follows for newer room servers,
    /// and type 3 ends by replacing piece positions and switching to DIRECT_SCENE_LOAD.
    /// </summary>
    public static void RecvReGameAllLandInfoDeTail(MBTcpPacket obj_Packet) // VIP 11.08
    {
        if (obj_Packet == null) return;

        // 기본(1) 응답(2) 리게임(3)
        // num_tile		땅수
        // 땅별: 타입, 아이디, 주인
        // 				매입가
        // 				양도비
        // 				주행료
        // 				배수
        // 				원래 배수
        // 				건축비 합계
        // 				주인
        // 				카드 건물 목록
        // 				콤보 여부
        // 				올림픽 배수
        // 				추가 배수 / 미션 값

        int n_Offset = 0;
        // msgType is compared only with 3 at the end; any other value applies the land data alone.
        int msgType = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);

        int num_tile;

        num_tile = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);

        bool bCard = false;

        // 복귀유저에게 전수를 보낼떄
        for (int i = 0; i < num_tile; i++)
        {
            int tileType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
            int tileId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
            int owner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
            // The land is used without a null check, so every tile id in the packet must exist in
            // the land manager.
            MBLand obj_Land = MBLandManager.Instance().GetLandById(tileId);
            // An existing combo is removed first; the combo flag near the end of this record adds
            // it back if it is still set.
            if (obj_Land.m_nComboIdx > 0) // 콤보 땅이면 초기화 시면 안됨 
            {
                MBLandManager.Instance().RemoveCombo(obj_Land.n_Id);
            }

            // Money fields arrive as 64-bit integers and are stored as doubles.
            double d_PriceBuy = MBUtil.GetInt64(obj_Packet.byte_Body, ref n_Offset);
            obj_Land.obj_LandData.d_PriceBuy = d_PriceBuy;

            // 양도비 (새로 생긴 타입)
            obj_Land.SetLandTransferPrice(MBUtil.GetInt64(obj_Packet.byte_Body, ref n_Offset));

            double total_money = MBUtil.GetInt64(obj_Packet.byte_Body, ref n_Offset);
            obj_Land.SetPassageMoney(total_money, false);

            // The combined multiplier arrives scaled by 100, so 250 becomes 2.5.
            double total_multiple = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);
            total_multiple /= 100;
            obj_Land.SetTotalMultiplePrice(total_multiple, true); // 합쳐진 배율 값

            // Unlike the combined multiplier, the original multiplier is stored as received,
            // without dividing by 100.
            obj_Land.m_nOriginalMultipleValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset); // 원래 배율 값
            obj_Land.SetBuildingTotalMoney(MBUtil.GetInt64(obj_Packet.byte_Body, ref n_Offset));

            // 축제땅은 OpenType 을 변경 시키자. VIP 12.05
            if (obj_Land.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
            {
                // Festival lands get the FESTIVAL open type and are appended to the game manager's
                // l_LandOpened list.
                obj_Land.e_OpenType = MB_LAND_OPEN_TYPE.FESTIVAL;
                MBGamePlayManager.Instance().l_LandOpened.Add(obj_Land);
            }
            else if (obj_Land.e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
            {
                // Bank lands keep their current open type; every other non-festival land becomes
                // START_OPEN. Every land is then marked opened.
                obj_Land.e_OpenType = MB_LAND_OPEN_TYPE.START_OPEN;
            }
            obj_Land.bln_Opened = true;

            // An owner byte of NULL or 0xff means no owner.
            MB_CHESSMAN eOwner = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
            // 황금열쇠내용반영
            if (eOwner != MB_CHESSMAN.NULL && eOwner != (MB_CHESSMAN)0xff && eOwner != obj_Land.e_Owner)
            {
                // Ownership changes only when the packet names a real owner who differs from the
                // current one.
                obj_Land.ChangeOwner(eOwner, true, false);
            }
            if (obj_Land.e_Owner != MB_CHESSMAN.NULL && obj_Land.e_Owner != (MB_CHESSMAN)0xff)
            {
                if (eOwner == MB_CHESSMAN.NULL || eOwner == (MB_CHESSMAN)0xff)
                {
                    // If the land has an owner but the packet names none, the owner is cleared and
                    // the tile is redrawn with the land manager's tile.
                    obj_Land.e_Owner = MB_CHESSMAN.NULL;
                    obj_Land.ChangeTile(MBLandManager.Instance().GetLandTile(obj_Land));
                }
            }

            if (obj_Land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
            {
                // For a bank, 0xff becomes NULL. With no BankOrder set, a real packet owner takes
                // the bank through ChangeBank; otherwise the stored BankOrder is applied through
                // EventChangeOwner.
                if (eOwner == (MB_CHESSMAN)0xff)
                    eOwner = MB_CHESSMAN.NULL;

                if (MBLandManager.Instance().BankOrder == MB_CHESSMAN.NULL)
                {
                    if (eOwner != MB_CHESSMAN.NULL)
                        obj_Land.ChangeBank(eOwner);
                }
                else
                {
                    // 한도판을 켜자
                    obj_Land.EventChangeOwner(MBLandManager.Instance().BankOrder, 0, 0);
                }

            }
            else if (obj_Land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT)
            {

            }
            else if (obj_Land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
            {
                // MBLandPanel 에 연결 시키자. 
                double db = MBGamePlayManager.Instance().m_reconnectStruct.dLuckyMoney;
                // Tax refund lands take the lucky money from the reconnect data. The tax panel is
                // created if missing, or else shown and given the amount, and a set TaxOrder is
                // then applied as the owner.
                MBLandManager.Instance().LuckyMoney = db;
                if (MBLandManager.Instance().LandPanel == null)
                    MBLandManager.Instance().TaxPanelMake(obj_Land, db);
                else
                {
                    MBLandManager.Instance().TaxPanelView(true);

                    // 당첨금 세팅
                    MBLandManager.Instance().TaxSetText(db, 0);
                }


                // 세금환수 땅이면
                if (MBLandManager.Instance().TaxOrder != MB_CHESSMAN.NULL)
                {
                    obj_Land.EventChangeOwner(MBLandManager.Instance().TaxOrder, 0, 0);
                }
            }
            else if (obj_Land.n_Id == 24)
            {
                if (MBLandManager.Instance().AirPortOrder != MB_CHESSMAN.NULL)
                {
                    // Land id 24 takes its owner from AirPortOrder and nAirPortOwnerType when
                    // AirPortOrder is set.
                    obj_Land.EventChangeOwner(MBLandManager.Instance().AirPortOrder, MBLandManager.Instance().nAirPortOwnerType, 0);
                }
            }
            else
            {
                // Every other land has all its buildings destroyed here; the card buildings from
                // the packet are rebuilt below.
                obj_Land.DestroyAllBuilding();
            }

            if (obj_Land.e_Owner == MB_CHESSMAN.NULL)
            {
                // The price UI is shown only for owned lands, after PriceComplete with the passage
                // money read above.
                obj_Land.UIPriceEnable(false);
            }
            else
            {
                obj_Land.PriceComplete(total_money);

                obj_Land.UIPriceEnable(true);
            }

            // 카드 리스트 부분.
            byte num_card = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);

            // The card list is cleared before reading, so the packet's list replaces the old one.
            obj_Land.RemoveCardList();

            for (int j = 0; j < num_card; j++)
            {
                MBInfoCard info_card = new MBInfoCard();
                info_card.m_nId = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);
                MB_CHESSMAN card_owner = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
                info_card.m_nLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
                // The grade is sent one-based and shifted to zero-based, so 1 maps to enum value
                // 0.
                info_card.grade = (MB_CARD_GRADE)(MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset) - 1);
                // The base and total price both start at the sent value.
                info_card.m_basePrice = info_card.m_totalPrice = MBUtil.GetInt64(obj_Packet.byte_Body, ref n_Offset);

                obj_Land.BuildCardBuilding(info_card, card_owner, false);
                obj_Land.AddCardList(info_card);
            }


            // Sorting and name placement run only after every card building on the land is built.
            obj_Land.SortBuilding(false);
            obj_Land.DirectLoadSetNamePos();
            
            bCard = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset) == 1;
            if (bCard)
            {
                // A set combo flag adds the combo back, using this record's owner byte.
                MBLandManager.Instance().AddCombo(obj_Land.n_Id, eOwner, false, true);
            }

            double olymDobulePoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);
            olymDobulePoint /= 100;
            // The Olympic multiplier also arrives scaled by 100, so 150 becomes 1.5.
            obj_Land.m_nOlympicMultiplyValue = olymDobulePoint;

            // total += c.totalDoubles * landMoney * dice;
            int nTotalMultyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);

            // global += c.globalWarDoubles;
            int nGlobalWarMultyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);

            // olympic += c.olympicDoubles;
            int nOlympicMultyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);

            // marketCrisis += c.marketCrisisDoubles;
            int nMarketMultyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);

            // goldenKey += c.goldenKeyDoubles;
            int nGoldenMultyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);

            // The five multiplier parts are passed to SetAddMultyValue unscaled, unlike the
            // divided fields above.
            obj_Land.SetAddMultyValue(nTotalMultyValue, nGlobalWarMultyValue, nOlympicMultyValue, nMarketMultyValue, nGoldenMultyValue);

            int missionMoney = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);
            obj_Land.SetAddSPMissionValue(missionMoney);

            int missionMultiple = MBUtil.GetInt32(obj_Packet.byte_Body, ref n_Offset);
            obj_Land.SetAddSPMissionMultyValue(missionMultiple);

            // Set on every land covered by the snapshot.
            obj_Land.DirectLogin = true;
        }


        // 국가 인기도 결과까지 완료 후 ally_info를 2초 후에 쏴준다.
        if (MBUtil.RoomSerVersion >= 181228)
        {
            // 현재 지주 팩션/컬러팩션 갯수 확인
            int nAllyCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);

            // This section is read only when the room server version is at least the threshold
            // above; for older servers no bytes are read after the tiles.
            for (int i = 0; i < nAllyCount; i++)
            {
                int n_Id = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
                // As in the tile loop, the land is used without a null check, so each ally id must
                // exist.
                MBLand obj_Land = MBLandManager.Instance().GetLandById(n_Id);

                int nMoneyInfoId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);
                int nStrategyValue = MBUtil.GetUInt8(obj_Packet.byte_Body, ref n_Offset);

                obj_Land.SetAllyNationInfo(nMoneyInfoId, nStrategyValue);
            }
        }
        // Type 3 also resets piece positions and restarts the direct scene load.
        if (msgType == 3)
        {
            // On any turn other than 1, the last-turn flag of every non-null piece's user info is
            // cleared.
            if (MBGamePlayManager.Instance().GetCurTurn() != 1)
            {
                //도망간 유저 처리
                List<MBChessMan> list_chessman = MBChessManManager.Instance().GetChessManList();
                for (int i = 0; i < list_chessman.Count; i++)
                {
                    if (list_chessman[i] == null) continue;
                    list_chessman[i].obj_UserInfo.SetLastTurn(false);
                }
            }

            // Every land is emptied of pieces first; then each piece in m_dicAddLandChessman is
            // placed on its stored land id.
            List<MBLand> list_land = MBLandManager.Instance().GetLandList();
            for (int i = 0; i < list_land.Count; i++)
                list_land[i].AllRemoveChessman();

            System.Collections.Generic.Dictionary<MBChessMan, int>.Enumerator iter = m_dicAddLandChessman.GetEnumerator();
            while (iter.MoveNext())
            {
                MBChessMan chessman = iter.Current.Key;
                int land_id = iter.Current.Value;
                chessman.SetDirectLand(land_id);
            }
            // ReGameStart is cleared and IsGamePlayReady set before the state change; while
            // IsGamePlayReady is set, SendIngameStart skips its send.
            MBGlobal.Instance().ReGameStart = false;
            // 강제정보 셋팅후 다시 넘어가자
            MBGamePlayManager.Instance().IsGamePlayReady = true;
            MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DIRECT_SCENE_LOAD, MB_GAME_ACTION.NONE);
        }

    }
}
