/*
 * Builds and sends the room, invite and round-key TCP requests, and decodes the matching server
 * replies into calls on wait-room scenes, chess-piece data and popups. Outgoing methods fill a
 * byte array field by field with MBUtil.WriteData, advance a running index, and hand the array to
 * MBNetworkTcpManager with an opcode. Incoming handlers read the packet body with MBUtil getters,
 * mostly from an offset past the protocol-type prefix, in the field order the server writes. Most
 * handlers check the current scene first and do nothing when a different scene is active. Item
 * buffs are applied through a coroutine that polls until the target piece exists, and room chat
 * info drives scripted AI chat lines in the wait room and the game scene, all through shared
 * singletons such as FMMatchingInfo, MBChessManManager and MBGlobal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MBNetworkTCP
{

    #region 클라이언트 요청
    /// <summary>
    /// Sends an AI chat request with no body, but only when the AI_CHATTING_ONOFF constant is set;
    /// otherwise the call does nothing.
    /// </summary>
    public static void SendAIChat()
    {
        if (!MBConst.AI_CHATTING_ONOFF)
            return;

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_AI_CHATTING);
    }

    /// <summary>
    /// Requests a round key with no body; the reply is handled by RecvGetRoundKey, which stores the
    /// key and its uid on MBGamePlayManager.
    /// </summary>
    public static void SendGetRoundKey()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROUND_KEY);
    }
    /// <summary>
    /// Sends a one-byte body holding 0 under the room-open opcode; the outcome comes back through
    /// RecvRoomOpenStatChange.
    /// </summary>
    public static void SendChangeRoomOpenState()
    {
        byte[] data = new byte[1];
        data[0] = (byte)0;
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_OPEN, data);
    }

	/// <summary>
	/// Writes an invite whose layout depends on the match type in FMMatchingInfo. Every type gets a
	/// fixed-width UID, a slot byte and a matching flag, and Rank appends the channel list, the
	/// recommend and mode bytes, and m_nInfinityMoneyJo.
	/// </summary>
	public static void SendInviteFriendS2(string strUID, int slotNum)
    {
		// The channel count sizes the buffer, so the money-channel list must keep its length
		// between this read and the write loop below, or the writes and the allocation disagree.
		int channelCount = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList().Count;
		byte[] data;
		if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			// For Rank with 3 money channels the buffer is UID length + 2 + 3 + 7. The seven cover
			// the count byte, the recommend and mode bytes, and m_nInfinityMoneyJo.
			data = new byte[MBConst.NETWORK_UID_LENGTH + 2 + channelCount + 7];
		}
		else
		{
			data = new byte[MBConst.NETWORK_UID_LENGTH + 2];
		}

		int nIndex = 0;
		// A null UID becomes an empty string before writing, so the UID field is still written at
		// its full fixed width.
		if(string.IsNullOrEmpty(strUID))
			strUID = string.Empty;
		// The index advances by the fixed UID width, not by the write's return value, so the slot
		// byte always lands right after the UID field whatever the string length.
		MBUtil.WriteData(ref data, nIndex, strUID); nIndex += MBConst.NETWORK_UID_LENGTH;
		// slotNum is cast to a single byte, so only its low eight bits are sent; 257 would go out
		// as 1.
		nIndex += MBUtil.WriteData(ref data, nIndex, (byte)slotNum);

        // Normal sends 0, and any other match type, Rank included, sends 1.
        int nIsMatching = (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal) ? 0 : 1;
        nIndex += MBUtil.WriteData(ref data, nIndex, (byte)nIsMatching);

		if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			const int bRecommend = 1;
			int modeIdx = FMGamePlayInfoRank.Instance().ModeIdx;
			nIndex += MBUtil.WriteData(ref data, nIndex, (byte)channelCount);
			// Each entry in the money-channel index list is mapped to a channel id through
			// FMMatchingInfo and written as one byte, after the count byte written above.
			for(int i=0; i<FMGamePlayInfoRank.Instance().GetMoneychannelIdxList().Count; ++i)
			{
				int channelId = FMMatchingInfo.Instance().GetChannelIdbyIdx(FMGamePlayInfoRank.Instance().GetMoneychannelIdxList()[i]);
				nIndex += MBUtil.WriteData(ref data, nIndex, (byte)channelId);
			}
			// Recommend is always 1 on the Rank path; SendInviteFriend is the variant that takes
			// it as an argument.
			nIndex += MBUtil.WriteData(ref data, nIndex, (byte)bRecommend);
			nIndex += MBUtil.WriteData(ref data, nIndex, (byte)modeIdx);
			nIndex += MBUtil.WriteData(ref data, nIndex, FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo);

			// The invited UID is kept on the 040 wait-room scene only while that scene is current;
			// on any other scene nothing is stored.
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
				Scene040WaitRoom scene040 = MBUtil.GetScene040WaitRoom();
				scene040.m_strInviteUid = strUID;
			}
		}

		// Nothing is written after m_nInfinityMoneyJo, so the body ends there for Rank and after
		// the matching flag for other types.
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_INVITE_FRIEND, data);
    }

	/// <summary>
	/// Fixed layout of UID, slot byte and caller-supplied recommend byte, with no match-type or
	/// channel data, sent under the same opcode as SendInviteFriendS2.
	/// </summary>
	public static void SendInviteFriend(string strUID, int slotNum, int recommend)
	{
		byte[] data = new byte[MBConst.NETWORK_UID_LENGTH + 2];

		int nIndex = 0;
		if (string.IsNullOrEmpty(strUID))
			strUID = string.Empty;
		MBUtil.WriteData(ref data, nIndex, strUID); nIndex += MBConst.NETWORK_UID_LENGTH;
		nIndex += MBUtil.WriteData(ref data, nIndex, (byte)slotNum);
		nIndex += MBUtil.WriteData(ref data, nIndex, (byte)recommend);


		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_INVITE_FRIEND, data);
	}
    #endregion

    #region 서버 응답 수신
    /// <summary>
    /// Reads a 32-bit value and then a color-change flag. Only when the flag is 1 does the 012 wait
    /// room, if current, receive the local player's team type from MBChessManManager.
    /// </summary>
    public static void ReceiveForceJoin(MBTcpPacket obj_Packet)
    {
        // Reading starts past the protocol-type prefix, like the other handlers that use
        // TCP_PROTOCOL_TYPE_LENGTH.
        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        int nValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);
        bool bChangeColor = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex) == 1;
        if (bChangeColor)
        {
            MBChessManRoomInfo obj_ChessRoomInfo = MBChessManManager.Instance().GetMyRoomInfo();

            Scene012WaitRoom scene012 = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
            if (scene012 != null)
            {
                scene012.MatchingColorChange(obj_ChessRoomInfo.e_TeamType);
            }
        }
    }

    /// <summary>
    /// Forwards the server's remaining time to the 012 wait room. A value below 0, such as -1, is
    /// ignored, as is any packet that arrives on another scene.
    /// </summary>
    public static void ReceiveTimeOut(MBTcpPacket obj_Packet)
    {
        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        int nTime = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);

        // The as-cast yields null on any other scene, which skips the update.
        Scene012WaitRoom scene012 = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
        if (scene012 != null && nTime > -1)
        {
            scene012.SetRemainTime(nTime);
        }
    }

    /// <summary>
    /// Waits for the chess piece in slot eOrder and its user info to exist before applying a buff,
    /// polling every 0.1 seconds. Each loop gives up after at most 51 checks, about five seconds,
    /// and then applies nothing.
    /// </summary>
    public static IEnumerator CheckCompleteChessman(MB_CHESSMAN eOrder, int buffItem, bool bReconnect)
    {
        if (bReconnect) // 채팅창 튀어나옴. (재접속)
        {
            // Buff 9 on reconnect goes through the prison-exit reservation path once the piece and
            // its user info exist.
            if (buffItem != 9) // 복권이 아닌 경우
            {
                bool bCompleteChessman = false;
                int nCount = 0;
                while (!bCompleteChessman)
                {
                    // When nCount reaches 51 it only sets the exit flag. The body still waits and
                    // checks once more, so that last check can still apply the buff before the
                    // loop ends.
                    nCount++;
                    if (nCount > 50)
                        bCompleteChessman = true;

                    yield return new WaitForSeconds(0.1f);
                    MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(eOrder);
                    if (chessman != null && chessman.obj_UserInfo != null)
                    {
                        bCompleteChessman = true;
                        chessman.obj_UserInfo.SetRandomItem(buffItem);
                    }
                }
            }
            else // 복권인 경우
            {
                // Unlike the other loops, this branch checks once before waiting, so a piece that
                // already exists gets its reservation with no delay.
                MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(eOrder);
                int nCount = 0;
                // The post-increment lets nCount pass the test with values 0 through 50, giving at
                // most 51 waits of 0.1 seconds before the loop gives up.
                while ((chessman == null || chessman.obj_UserInfo == null) && nCount++ <= 50)
                {
                    yield return new WaitForSeconds(0.1f);
                    chessman = MBChessManManager.Instance().GetChessManByOrder(eOrder);
                }

                // Checked again after the loop because the loop can also end on the count limit
                // with the piece still missing.
                if (chessman != null && chessman.obj_UserInfo != null)
                    chessman.obj_UserInfo.SetPrisonExitReserve(true, buffItem, false);
            }
        }
        else // 채팅창 없이 튀어나옴 (첫입장)
        {
            // On first entry, every buff, 9 included, goes through the same poll-and-apply loop as
            // ordinary buffs on reconnect.
            bool bCompleteChessman = false;
        	int nCount = 0;
        	while (!bCompleteChessman)
        	{
        		nCount++;
        		if (nCount > 50)
        			bCompleteChessman = true;
        
        		yield return new WaitForSeconds(0.1f);
        		MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(eOrder);
        		if (chessman != null && chessman.obj_UserInfo != null)
        		{
        			bCompleteChessman = true;
                    chessman.obj_UserInfo.SetRandomItem(buffItem);
        		}
        	}
        }
        // After polling ends, the coroutine yields once more for a frame before it finishes.
        yield return null;
    }

    /// <summary>
    /// Decodes a count byte, then that many three-byte entries (piece order, buff id, position),
    /// then one reconnect byte. It starts one CheckCompleteChessman coroutine per entry with a
    /// nonzero buff.
    /// </summary>
    public static void ReceiveRoomItemBuff(MBTcpPacket obj_Packet)
    {
        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        int UserNum = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

        List<MB_CHESSMAN> EffectUsers = new List<MB_CHESSMAN>();
        List<int> Effectbuffs = new List<int>();
        for (int i=0;i< UserNum;i++)
        {
            MB_CHESSMAN chessOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
            int effectbuff = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
            // The position byte is read only to move the index past it.
            int nPostion = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

            EffectUsers.Add(chessOrder);
            Effectbuffs.Add(effectbuff);
        }
        // The reconnect byte follows all entries, so it can only be read once the loop has
        // consumed them; every coroutine started below gets this same value.
        bool bReconnect = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex) == 1;




        // Example: entries (order 1, buff 9) and (order 2, buff 0) with reconnect 1 start one
        // coroutine, for order 1, which takes the prison-exit reservation path; the buff-0 entry
        // is skipped.
        for (int i=0;i<EffectUsers.Count;i++)
        {
            MB_CHESSMAN eOrder = EffectUsers[i];
            int buffItem = Effectbuffs[i];
            
            // The coroutines run on m_MainFrame because this static method has no component
            // instance of its own to start them on.
            if (buffItem != 0)
                MBGlobal.Instance().m_MainFrame.StartCoroutine(CheckCompleteChessman(eOrder, buffItem, bReconnect));
        }
        


    }

    /// <summary>
    /// Sets the AI flag, from the second byte, on every room entry whose order matches the first
    /// byte. Nothing happens while the room info list is null.
    /// </summary>
    public static void ReceiveUserIsAi(MBTcpPacket obj_Packet)
    {
        if (MBChessManManager.Instance().l_ChessManRoomInfo != null)
        {
            // This handler reads its two bytes starting at offset 0 of the body.
            int nIndex = 0;

            byte byOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
            byte byIsAi = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
            bool isAi = (byIsAi == 1);

            for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
            {
                // The loop does not stop at the first match, so each entry with that order is
                // updated and, when the flag is 0, each gets its own echo.
                if ((int)MBChessManManager.Instance().l_ChessManRoomInfo[i].eOrder == byOrder)
                {
                    MBChessManManager.Instance().l_ChessManRoomInfo[i].bAI = isAi;

                    // A value of 0 means the player is no longer AI-controlled. The local chat
                    // on/off state is then echoed to that player's uid, and the last argument
                    // passes whether that uid contains xai_.
                    if (byIsAi == 0)
                    {
                        // 어떤 놈이 다시 들어왔을때 나는 ChattingOnOff가 넘어가. 그렇다면 나도 내 채팅 상태를 알려줘야지.
                        // A가 재접속했다고 치자. 나는 방장이다. A에게 1회당 나는 A의 ChattingOnOff 상태를 알려줬으나 A는 끝 났기 때문에 알 수가 없다.
                        Debug.Log("### 누군가 재접속함. 그래서 채팅ON,OFF 정보 에코로 전송.");
                        SendChatOnOff(MBChessManManager.Instance().l_ChessManRoomInfo[i].str_uid, MBUserInfo.Instance.IsMyChattingOnOff, MBChessManManager.Instance().l_ChessManRoomInfo[i].str_uid.Contains("xai_")); // 이건 방장(나)이 보내는 처리이다. 여기 필수다. 또한 REQ에서 호출해선 안된다.
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Sends an invite response with the accept byte fixed at 1 and the given room index, under the
    /// same opcode as SendInviteRespond but without its design-data check.
    /// </summary>
    public static void SendForceTeamMatching(int nRoomIndex)
    {
        // The buffer reserves TCP_PROTOCOL_TYPE_LENGTH leading bytes that this method never
        // writes, followed by one byte and a 32-bit room index.
        byte[] data = new byte[MBConst.TCP_PROTOCOL_TYPE_LENGTH + 
            MBConst.TCP_UINT8_LENGTH + MBConst.TCP_UINT32_LENGTH];

        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        nIndex += MBUtil.WriteData(ref data, nIndex, (byte)1);
        nIndex += MBUtil.WriteData(ref data, nIndex, nRoomIndex);

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_INVITE_RESPOND, data);
    }

    // 상대에게 초대에 대해서 응답을 보냄.
    public static void SendInviteRespondS2(bool bOK, int nRoomIndex)
    {
        // Same layout as SendForceTeamMatching, with unwritten prefix bytes, an accept byte of 1
        // or 0 from bOK, then the room index, but sent under the S2 opcode.
        byte[] data = new byte[MBConst.TCP_PROTOCOL_TYPE_LENGTH + 
            MBConst.TCP_UINT8_LENGTH + MBConst.TCP_UINT32_LENGTH];

        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        if (bOK)
        {
            nIndex += MBUtil.WriteData(ref data, nIndex, (byte)1);
        }
        else
        {
            nIndex += MBUtil.WriteData(ref data, nIndex, (byte)0);
        }

        nIndex += MBUtil.WriteData(ref data, nIndex, nRoomIndex);

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_INVITE_RESPOND_S2, data);
    }

    // 상대에게 초대에 대해서 응답을 보냄.
    public static void SendInviteRespond(bool bOK, int nRoomIndex)
    {
        // Same layout as SendInviteRespondS2. It is built before the send so the HTTP callback
        // below can capture it.
        byte[] sendData = new byte[MBConst.TCP_PROTOCOL_TYPE_LENGTH +
       MBConst.TCP_UINT8_LENGTH + MBConst.TCP_UINT32_LENGTH];

        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        if (bOK)
        {
            nIndex += MBUtil.WriteData(ref sendData, nIndex, (byte)1);
        }
        else
        {
            nIndex += MBUtil.WriteData(ref sendData, nIndex, (byte)0);
        }

        nIndex += MBUtil.WriteData(ref sendData, nIndex, nRoomIndex);

        // When member design data has not been loaded yet, it is fetched over HTTP first and the
        // response is sent only from the success callback. On failure nothing is sent, and the
        // popup's button returns to the main menu.
        if (FMMatchingInfo.Instance().m_listMemberDesignData == null)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncServerDesignDataV2(new NetResponse(delegate (NetResponse result)
            {
                if (result.isSuccess())
                {
                    MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_INVITE_RESPOND, sendData);
                }
                else
                {
                    MBBasicBtn1Popup pop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "정보를 받을수 없습니다 다시 시도해주세요!!", ZLayerOrder.UI_POPUP_SECOND_LOW);
                    pop.m_onBtn0 = () =>
                    {
                        MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
                    };
                }
            })));
        }
        else
        {
            // The design data is already present, so the response goes out at once.
            MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.OPCODE_ROOM_INVITE_RESPOND, sendData);
        }
    }


    /// <summary>
    /// 초대
    /// </summary>
    /// <param name="obj_Packet"></param>
    public static void RecvInviteRequest(MBTcpPacket obj_Packet)
    {
        // The outer check uses GetCurrentSceneState().m_eScene and the inner one uses
        // GetCurrentScene(); both must report the 040 wait room for the tooltip to show.
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._040_WAIT_ROOM)
        {
            byte msgType = 0;

            if (obj_Packet != null)
            {
                int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

                // The body is a message-type byte followed by a fixed-width UID, and only type 1
                // produces a tooltip.
                msgType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
                string strUid = MBUtil.GetString(obj_Packet.byte_Body, ref nIndex, MBConst.NETWORK_UID_LENGTH);

                if (msgType == 1 && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
                {
                    string strNickname = string.Empty;

                    // The sender's nickname is looked up in the game friend list by exact UID
                    // match, with trailing NUL characters trimmed. If no friend matches, the
                    // tooltip gets an empty nickname.
                    foreach (MBFriendInfo li_friendInfo in MBUserInfo.Instance.listGameFriends)
                    {
                        if (li_friendInfo.strUID.Equals(strUid))
                        {
                            strNickname = li_friendInfo.strNickname.TrimEnd('\0');
                            break;
                        }
                    }

                    Scene040WaitRoom scene040 = MBUtil.GetScene040WaitRoom();
                    // Only the room owner sees the invite tooltip; for other user types the packet
                    // has no visible effect.
                    if (scene040.m_myWaitUi.WaitUserType == Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner)
                        scene040.PlayToolTip(FMMatchToolTipManager.FMToolTip.Invite, strNickname);
                }
            }
        }
    }

    /// <summary>
    /// Ignores the packet body and refreshes the 040 wait room UI with SettingUi(false) when that
    /// scene is current.
    /// </summary>
    public static void RecvInviteCancel(MBTcpPacket obj_Packet)
    {
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {
            Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
            scene040WaitRoom.SettingUi(false);
        }
    }

    /// <summary>
    /// A result byte of 0 makes the local player a Normal-match guest and either refreshes the 040
    /// wait room or switches to it. Any other value shows a failure popup, and codes 1 to 4 give it
    /// a matching message.
    /// </summary>
    public static void RecvInviteRespond(MBTcpPacket obj_Packet)
    {
        if (obj_Packet == null) return;
        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        byte msgType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
        if (msgType == 0) // Success
        {
            // Set before either UI path runs, so both the refreshed wait room and a newly loaded
            // one find the guest state already in FMMatchingInfo.
            FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal;
            FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Guest;

            if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
            {
                Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
                scene040WaitRoom.SettingUi(false);
            }
            else
            {
                MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
            }
        }
        else // Fail
        {
            string strErrorMsg = string.Empty;
            switch (msgType)
            {
                case 1: // 빈자리 없음
                    strErrorMsg = "빈자리가 없습니다.";
                    break;
                case 2: // 이미 시작
                    strErrorMsg = "이미 게임을 시작했습니다.";
                    break;
                case 3: // 만료된 초대장
                    strErrorMsg = "만료된 초대장 ";
                    break;
                case 4: // 참여 불가능한 방
                    strErrorMsg = "입장 가능한 대기방이 아닙니다.";
                    break;
                // Codes outside 1 to 4 leave the message empty, but the popup still appears with
                // only its title.
                default:
                    break;
            }
            MBBasicBtn1Popup basicbtn1popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("초대실패", strErrorMsg, ZLayerOrder.UI_POPUP_SECOND_LOW);
            // The close callback is empty, so closing the popup triggers nothing further.
            basicbtn1popup.CloseCallback = () =>
            {

            };
        }
    }

    /// <summary>
    /// Only failures are handled. A result of 0 does nothing here, codes 1 to 5 map to messages,
    /// and other nonzero codes show the popup with an empty message.
    /// </summary>
    public static void RecvHostMoveSlot(MBTcpPacket obj_Packet)
    {
        int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

        byte msgType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

        // fail
        if (msgType != 0)
        {
            string errorMsg = string.Empty;
            switch (msgType)
            {
                case 1: errorMsg = "대기실 아님"; break;
                case 2: errorMsg = "방이 없습니다."; break;
                case 3: errorMsg = "방장 아님"; break;
                case 4: errorMsg = "잠긴자리"; break;
                case 5: errorMsg = "같은 자리 입니다."; break;
            }
            MBUIStateManager.Instance.PushPopupBasic1BtnOk("방장 이동", errorMsg, ZLayerOrder.UI_POPUP_SECOND_LOW);
        }
    }

	/// <summary>
	/// Reads the single reason byte and hands it on. RecvInviteFailedNotify takes the reason
	/// directly, so it can also be called without a packet.
	/// </summary>
	public static void RecvInviteFailed(MBTcpPacket obj_Packet)
	{
		int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

		byte failReason = MBUtil.GetUInt8(obj_Packet.byte_Body,ref nIndex);

		RecvInviteFailedNotify(failReason);
	}

	public static void RecvInviteFailedNotify(byte failReason)
	{
		// The pending invite target is cleared and touch is re-enabled before the popup, whatever
		// the reason code.
		MBEventQueueIngameInvite.invitePlayerUID = string.Empty;
		MBEventQueueIngameInvite.EnableTouchInInviting(true);

		string content = null;

		// Reasons 0 through 4 each pick a text from MBText; any other value leaves content null.
		switch(failReason)
		{
		case 0:
			content = MBText.invite_room_join_fail_text1;
			break;
		case 1:
			content = MBText.invite_room_join_fail_text2;
			break;
		case 2:
			content = MBText.invite_room_join_fail_text3;
			break;
		case 3:
			content = MBText.invite_room_join_fail_text4;
			break;
		case 4:
			content = MBText.invite_room_join_fail_text5;
			break;
		}

		MBBasicBtn1Popup basicbtn1popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.make_room_invite,
			content,
			MBText.button_Confirm,
			ZLayerOrder.UI_POPUP_SECOND_LOW,
			34,
			false,
			true);

		// The returned popup is checked for null before its panel ordering is set explicitly and
		// its close callback is replaced with an empty one.
		if(basicbtn1popup != null)
		{
			basicbtn1popup.GetComponent<UIPanel>().sortingOrder = 11;
			basicbtn1popup.GetComponent<UIPanel>().depth = 4400;
			
			basicbtn1popup.CloseCallback = () =>
                {
                };
		}
	}

	/// <summary>
	/// Reads a result byte and an open-state byte. Only a result of 0 while the 012 wait room is
	/// current reaches ServerMatchingError, with the open-state value passed through.
	/// </summary>
	public static void RecvRoomOpenStatChange(MBTcpPacket obj_Packet)
	{
		if (obj_Packet == null) return;
		int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

		int isSuccess = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
		int bIsOpen = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

		if (isSuccess == 0 && MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom scene012WaitRoom = MBUtil.GetScene012WaitRoom();
			if (scene012WaitRoom != null)
				scene012WaitRoom.ServerMatchingError(bIsOpen);
		}
	}

	/// <summary>
	/// The body is empty, so packets with this opcode are accepted and dropped.
	/// </summary>
	public static void RecvRoomInviteFriendList(MBTcpPacket obj_Packet)
	{
	}

	/// <summary>
	/// Reads the item id, a success flag and a result byte. On success, the price and price type of
	/// the matching in-game shop item are charged through PayCost.
	/// </summary>
	public static void RecvRoomBuyItem(MBTcpPacket obj_Packet)
	{
		int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;
		int iItemId = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);
		bool isSuccess = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex) == 1;
		int nResultValue = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

		if (isSuccess == true)
		{
			// The last decimal digit of the item id, minus one, is taken as the shop-list index;
			// e.g. id 23 gives index 2. A last digit of 0 gives -1, which is skipped.
			int myItemId = iItemId % 10 - 1;
			List<MBShopItem> itemList = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.INGAME_ITEM);
			// A last digit beyond the list length also charges nothing; with a four-item list, ids
			// ending in 5 through 9 are ignored.
			if (myItemId >= 0 && myItemId < itemList.Count)
			{
				int nCost = itemList[myItemId].nPrice;
				MB_SHOP_TYPE_PRICE type_Price = itemList[myItemId].eTypePrice;
				MBUserInfo.Instance.PayCost(type_Price, nCost);
			}
		}
	}

	/// <summary>
	/// Acts only while the 012 wait room is current and non-null. It stores the cash-item flag on
	/// the scene first, then forwards the result byte to the scene's own RecvRoomItemRepurchase.
	/// </summary>
	public static void RecvRoomItemRepurchase(MBTcpPacket obj_Packet)
	{
		if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom scene012WaitRoom = MBUtil.GetScene012WaitRoom();
			if (scene012WaitRoom != null && obj_Packet != null)
			{
				int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;
				int isSuccess = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
				bool bIsCashItem = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex) == 1;

				scene012WaitRoom.IsRepeatBuyItem = bIsCashItem;
				scene012WaitRoom.RecvRoomItemRepurchase((byte)isSuccess);
			}
		}
	}

	/// <summary>
	/// Handles room chat info in both the 012 wait room and the 013 game. The body is a count byte
	/// followed by four-byte entries; ready entries become chat candidates, and the order of the
	/// first non-ready entry is remembered.
	/// </summary>
	public static void RecvRoomChatInfo(MBTcpPacket obj_Packet)
	{
		if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM ||
			MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._013_GAME)
		{
			if (obj_Packet != null)
			{
				int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;

				int nChessCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
                // Stays NULL when every entry is ready.
                MB_CHESSMAN eChessOrderEmpty = MB_CHESSMAN.NULL;
                List<MB_CHESSMAN> testChessOrder = new List<MB_CHESSMAN>();
                List<int> testPosition = new List<int>();
				for (int i=0; i<nChessCnt;++i)
				{
					byte byChessOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
                    byte waitPosition = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

                    bool bIsReady = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex) == 1;

                    // The chat on/off byte is read to keep the index aligned but plays no part in
                    // choosing who chats.
                    byte byChatOnOff = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);

                    if (bIsReady)
                    {
                        testChessOrder.Add((MB_CHESSMAN)byChessOrder);
                        testPosition.Add(waitPosition);
                    }
                    else if(eChessOrderEmpty == MB_CHESSMAN.NULL)
                    {
                        eChessOrderEmpty = (MB_CHESSMAN)byChessOrder;
                    }
				}
                // Nothing happens when no entry is ready, because the else branch returns.
                if(testPosition.Count > 0)
                {
                    if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
                    {
                        // UnityEngine.Random.Range with int arguments excludes the upper bound, so
                        // the result is already below Count; the clamp only guards that bound.
                        int randomChatting = UnityEngine.Random.Range(0, testPosition.Count);
                        if(randomChatting >= testPosition.Count)
                        {
                            randomChatting = testPosition.Count - 1;
                        }

                        MBChessManRoomInfo userInfo = null;
                        // The whole list is scanned, so if two entries share the chosen wait
                        // position, the later one is used.
                        for(int i=0; i< MBChessManManager.Instance().l_ChessManRoomInfo.Count;i++)
                        {
                            if(MBChessManManager.Instance().l_ChessManRoomInfo[i].byWaitPosition == testPosition[randomChatting])
                            {
                                userInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];
                            }
                        }
                        if(userInfo != null)
                        {
                            // The character's m_nParent minus one is passed as the chat index, so
                            // a parent of 1 gives index 0.
                            MBCharacterData data = MBCharacterData.GetCharById(userInfo.nCharacterIndex);

                            int index = data.m_nParent - 1;
                            MBGlobal.Instance().m_aiChatData.PlayAiChatting(userInfo.byWaitPosition, FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._012_WAIT_ROOM, string.Empty, 0, true);
                        }
                    }
                    else
                    {
                        // In the game scene, chat plays only when the first non-ready entry is the
                        // local player; otherwise the method returns before any AI chat.
                        if (eChessOrderEmpty != MBChessManManager.Instance().e_LocalUserOrder)
                            return;
                        // The speaking AI, its chat state and its target kind come from the shared
                        // m_aiChatData, not from this packet.
                        MB_CHESSMAN my = (MB_CHESSMAN)MBGlobal.Instance().m_aiChatData.AiOrder;
                        FM_INGAME_AICHAT_STATE state = MBGlobal.Instance().m_aiChatData.Aistate;
                        FM_INGAME_CHAT_TARGET target = MBGlobal.Instance().m_aiChatData.AiTarget;
                        string strMyChat = string.Empty;
                        int emotion = 0;

                        List<MB_CHESSMAN> testTargetOrder = new List<MB_CHESSMAN>();
                        bool bTargetChatting = false;
                        bool bMyChatting = false;

                        // bMyChatting is true only when the AI order is among the ready entries; a
                        // not-ready AI gets no line of its own.
                        for (int i=0;i< testChessOrder.Count;i++)
                        {
                            if(testChessOrder[i] == my)
                            {
                                bMyChatting = true;
                            }
                        }
                        // Only MeAndOther and Other collect reply targets: every ready order other
                        // than the AI. Any other target kind leaves the list empty and
                        // bTargetChatting false. Example: ready orders [A, B, C] with AI B give
                        // targets [A, C].
                        switch (target)
                        {
                            case FM_INGAME_CHAT_TARGET.MeAndOther:
                            case FM_INGAME_CHAT_TARGET.Other:
                                {
                                    for (int i=0;i< testChessOrder.Count;i++)
                                    {
                                        if(my != testChessOrder[i])
                                        {
                                            testTargetOrder.Add(testChessOrder[i]);
                                        }
                                    }
                                    if(testTargetOrder.Count > 0)
                                    {
                                        bTargetChatting = true;
                                    }
                                }
                                break;
                        }


                        List<string> testChatData = new List<string>();
                        bool bLastChatting = false;
                        MBChessMan temp = null;
                        // Each state plays up to one line from the AI, then one reply per target.
                        // The AI's call passes !bTargetChatting as the last-line flag, and among
                        // the replies only the final index passes true; with targets [A, C], B
                        // sends false, A false and C true.
                        switch (state)
                        {
                            case FM_INGAME_AICHAT_STATE.NoOwnerBuy:
                                temp = MBChessManManager.Instance().GetChessManByOrder(my);
                                if (temp != null && bMyChatting == true)
                                {
                                    // The chat index comes from this character's m_nParent minus
                                    // one. When m_objChar is null the AI line is skipped, but the
                                    // replies still run.
                                    MBCharacterData data = temp.obj_UserInfo.m_usingCharacter.m_objChar;

                                    testChatData.Add("빈땅 도착!!");
                                    int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                    strMyChat = testChatData[chatIndex];
                                    emotion = 0;

                                    if (data != null)
                                    {
                                        int index = data.m_nParent - 1;
                                        MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)my, FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, !bTargetChatting);
                                    }
                                }

                                if (bTargetChatting)
                                {
                                    for (int i = 0; i < testTargetOrder.Count; i++)
                                    {
                                        MBChessMan user = MBChessManManager.Instance().GetChessManByOrder(testTargetOrder[i]);
                                        if (user != null)
                                        {
                                            if (i == testTargetOrder.Count - 1)
                                            {
                                                bLastChatting = true;
                                            }
                                            else
                                            {
                                                bLastChatting = false;
                                            }
                                            testChatData.Clear();
                                            // Teammates of the AI draw from one line set and
                                            // opponents from the other. Here the team check is
                                            // against the AI order, while OtherLandArrival checks
                                            // against LandOrder.
                                            if (MBUtil.IsSameTeam(my, user.e_Order))
                                            {
                                                testChatData.Add("나이스");
                                                testChatData.Add("화이팅");
                                                testChatData.Add("랜드마크 걸려!");
                                            }
                                            else
                                            {
                                                testChatData.Add("망해라");
                                                testChatData.Add("꽝 나와라!!");
                                                testChatData.Add("안돼! 돈걸려라!");
                                            }

                                            int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                            strMyChat = testChatData[chatIndex];
                                            // Random.Range(0, 2) yields 0 or 1. Teammates always
                                            // get emotion 0, and opponents get 2 or 3 from this
                                            // value.
                                            int randomEmotion = UnityEngine.Random.Range(0, 2);
                                            if (MBUtil.IsSameTeam(my, user.e_Order))
                                            {
                                                emotion = randomEmotion == 0 ? 0 : 0;
                                            }
                                            else
                                            {
                                                emotion = randomEmotion == 0 ? 2 : 3;
                                            }

                                            // The reply's chat index comes from the target's own
                                            // character, not from the AI's.
                                            MBCharacterData data = user.obj_UserInfo.m_usingCharacter.m_objChar;
                                            if (data != null)
                                            {
                                                int index = data.m_nParent - 1;
                                                MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)testTargetOrder[i], FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, bLastChatting);
                                            }
                                        }
                                    }
                                }
                                break;
                            // Same two-step pattern, with emotion 1 for the AI line. Replies are
                            // split by team relative to the land owner in LandOrder rather than
                            // the AI, and every reply uses emotion 0.
                            case FM_INGAME_AICHAT_STATE.OtherLandArrival:
                                temp = MBChessManManager.Instance().GetChessManByOrder(my);
                                if (temp != null && bMyChatting == true)
                                {
                                    MBCharacterData data = temp.obj_UserInfo.m_usingCharacter.m_objChar;

                                    testChatData.Add("젠장!!");
                                    testChatData.Add("내돈..ㅠㅠ");

                                    int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                    strMyChat = testChatData[chatIndex];
                                    emotion = 1;

                                    if (data != null)
                                    {
                                        int index = data.m_nParent - 1;
                                        MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)my, FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, !bTargetChatting);
                                    }
                                }
                                if (bTargetChatting)
                                {
                                    // LandOrder is read once, before the replies, so all targets
                                    // are compared against the same owner.
                                    MB_CHESSMAN land = (MB_CHESSMAN)MBGlobal.Instance().m_aiChatData.LandOrder;
                                    for (int i = 0; i < testTargetOrder.Count; i++)
                                    {
                                        MBChessMan user = MBChessManManager.Instance().GetChessManByOrder(testTargetOrder[i]);
                                        if (user != null)
                                        {
                                            if (i == testTargetOrder.Count - 1)
                                            {
                                                bLastChatting = true;
                                            }
                                            else
                                            {
                                                bLastChatting = false;
                                            }
                                            testChatData.Clear();
                                            if (MBUtil.IsSameTeam(land, user.e_Order))
                                            {
                                                testChatData.Add("감사합니다.");
                                                testChatData.Add("ㄳㄳ");
                                                testChatData.Add("호구 왔는가!");
                                                testChatData.Add("잘쓸게!!");
                                            }
                                            else
                                            {
                                                testChatData.Add("안타깝네");
                                                testChatData.Add("밀어주지마!!");
                                            }

                                            int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                            strMyChat = testChatData[chatIndex];
                                            if (MBUtil.IsSameTeam(land, user.e_Order))
                                            {
                                                emotion = 0;
                                            }
                                            else
                                            {
                                                emotion = 0;
                                            }

                                            MBCharacterData data = user.obj_UserInfo.m_usingCharacter.m_objChar;
                                            if (data != null)
                                            {
                                                int index = data.m_nParent - 1;
                                                MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)testTargetOrder[i], FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, bLastChatting);
                                            }
                                        }
                                    }
                                }
                                break;
                            // BonusCard follows the NoOwnerBuy pattern, with one AI line at
                            // emotion 1, replies chosen by team relative to the AI, and emotion 0
                            // for every reply.
                            case FM_INGAME_AICHAT_STATE.BonusCard:
                                temp = MBChessManManager.Instance().GetChessManByOrder(my);
                                if (temp != null && bMyChatting == true)
                                {
                                    MBCharacterData data = temp.obj_UserInfo.m_usingCharacter.m_objChar;

                                    testChatData.Add("보너스 카드!!");

                                    int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                    strMyChat = testChatData[chatIndex];
                                    emotion = 1;

                                    if (data != null)
                                    {
                                        int index = data.m_nParent - 1;
                                        MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)my, FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, !bTargetChatting);
                                    }
                                }
                                if (bTargetChatting)
                                {
                                    for (int i = 0; i < testTargetOrder.Count; i++)
                                    {
                                        MBChessMan user = MBChessManManager.Instance().GetChessManByOrder(testTargetOrder[i]);
                                        if (user != null)
                                        {
                                            if (i == testTargetOrder.Count - 1)
                                            {
                                                bLastChatting = true;
                                            }
                                            else
                                            {
                                                bLastChatting = false;
                                            }
                                            testChatData.Clear();
                                            if (MBUtil.IsSameTeam(my, user.e_Order))
                                            {
                                                testChatData.Add("ㅊㅋㅊㅋ");
                                                testChatData.Add("축하합니다.");
                                            }
                                            else
                                            {
                                                testChatData.Add("부럽네요!!");
                                            }

                                            int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                            strMyChat = testChatData[chatIndex];
                                            if (MBUtil.IsSameTeam(my, user.e_Order))
                                            {
                                                emotion = 0;
                                            }
                                            else
                                            {
                                                emotion = 0;
                                            }

                                            MBCharacterData data = user.obj_UserInfo.m_usingCharacter.m_objChar;
                                            if (data != null)
                                            {
                                                int index = data.m_nParent - 1;
                                                MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)testTargetOrder[i], FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, bLastChatting);
                                            }
                                        }
                                    }
                                }
                                break;
                            // Same structure and reply sets as BonusCard, differing only in the
                            // AI's own line.
                            case FM_INGAME_AICHAT_STATE.LandAndMulty:
                                temp = MBChessManManager.Instance().GetChessManByOrder(my);
                                if (temp != null && bMyChatting == true)
                                {
                                    MBCharacterData data = temp.obj_UserInfo.m_usingCharacter.m_objChar;

                                    testChatData.Add("랜드마크 & 배수!");

                                    int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                    strMyChat = testChatData[chatIndex];
                                    emotion = 1;

                                    if (data != null)
                                    {
                                        int index = data.m_nParent - 1;
                                        MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)my, FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, !bTargetChatting);
                                    }
                                }
                                if (bTargetChatting)
                                {
                                    for (int i = 0; i < testTargetOrder.Count; i++)
                                    {
                                        MBChessMan user = MBChessManManager.Instance().GetChessManByOrder(testTargetOrder[i]);
                                        if (user != null)
                                        {
                                            if (i == testTargetOrder.Count - 1)
                                            {
                                                bLastChatting = true;
                                            }
                                            else
                                            {
                                                bLastChatting = false;
                                            }
                                            testChatData.Clear();
                                            if (MBUtil.IsSameTeam(my, user.e_Order))
                                            {
                                                testChatData.Add("ㅊㅋㅊㅋ");
                                                testChatData.Add("축하합니다.");
                                            }
                                            else
                                            {
                                                testChatData.Add("부럽네요!!");
                                            }

                                            int chatIndex = UnityEngine.Random.Range(0, testChatData.Count);
                                            strMyChat = testChatData[chatIndex];
                                            if (MBUtil.IsSameTeam(my, user.e_Order))
                                            {
                                                emotion = 0;
                                            }
                                            else
                                            {
                                                emotion = 0;
                                            }

                                            MBCharacterData data = user.obj_UserInfo.m_usingCharacter.m_objChar;
                                            if (data != null)
                                            {
                                                int index = data.m_nParent - 1;
                                                MBGlobal.Instance().m_aiChatData.PlayAiChatting((int)testTargetOrder[i], FM_AI_CHATTINGTYPE.Normal, index, MB_SCENE._013_GAME, strMyChat, emotion, bLastChatting);
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
				}
				else
				{
					return;
				}
			}
		}
	}


	/// <summary>
	/// Stores the 32-bit round key and the fixed-width round uid on MBGamePlayManager, replacing
	/// any earlier values; a null packet leaves them unchanged.
	/// </summary>
	public static void RecvGetRoundKey(MBTcpPacket obj_Packet)
	{
		if (obj_Packet != null)
		{
			int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;
			int nRoundKey = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIndex);
			string roundUid = MBUtil.GetString(obj_Packet.byte_Body, ref nIndex, MBConst.NETWORK_UID_LENGTH);

			MBGamePlayManager.Instance().n_RoundSubkey = nRoundKey;
			MBGamePlayManager.Instance().c_RoundUid = roundUid;
		}
	}

	/// <summary>
	/// Passes the result byte to the 012 wait room as a bool, with any nonzero value meaning true,
	/// but only when that scene is current and the packet is non-null.
	/// </summary>
	public static void RecvRoomItemFree(MBTcpPacket obj_Packet)
	{
		if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom scene012WaitRoom = MBUtil.GetScene012WaitRoom();
			if (scene012WaitRoom != null && obj_Packet != null)
			{
				int nIndex = MBConst.TCP_PROTOCOL_TYPE_LENGTH;
				byte resultCode = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIndex);
				scene012WaitRoom.RecvRoomItemFree(resultCode == 0 ? false : true);
			}
		}
	}
}
