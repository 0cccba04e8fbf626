/*
 * Handles three server messages for game rooms by reading packed byte bodies with a shared cursor
 * and copying the fields into the game-play, chess-man, matching and global singletons.
 * ReceiveExitRoom reacts to being removed from a room by dropping the TCP link and sending the
 * player back to the main menu, or by returning from the game scene to the wait room.
 * ReceiveRoomInfoV2 and ReceiveRoomInfo both decode a full room snapshot (room index, play type,
 * channel, per-player records, then trailing room flags) but in different field orders, and then
 * refresh the wait-room scene that matches the protocol version. Each MBUtil.Get call advances the
 * cursor, so every field must be read in exact wire order even when its value is discarded. Both
 * room-info handlers end by marking the direct-connect state as joined and, if a restart is
 * pending, sending the restart request.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;


public partial class MBNetworkTCP
{
    /// <summary>
    /// Reads one flag byte; 1 means this client was removed from the room. In the 040 wait room the
    /// removal is handled at once; in any other scene the same disconnect-and-popup sequence runs
    /// 1.5 seconds later, and execution continues to the game-scene check below.
    /// </summary>
    public static void ReceiveExitRoom(MBTcpPacket obj_Packet)
    {
        int nIdx = 0;
        int num = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        if (num == 1)
        {
            // Inside the wait room the kick is shown immediately and the method returns, so the
            // game-scene redirect below is never reached from here.
            if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
            {
                if (MBNetworkTcpManager.Instance().IsConnected())
                {
                    // Init runs before Disconnect here and in the delayed branch, and only while a
                    // connection exists, so an already dropped link just gets the popup.
                    MBNetworkTcpManager.Instance().Init();
                    MBNetworkTcpManager.Instance().Disconnect();
                }
                MBBasicBtn1Popup _PopupUI = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_session_error_title, MBText.waitroom_kick_out_text, true);
                // The scene change to the main menu happens only after the player confirms the
                // popup, not when it is shown.
                _PopupUI.m_onBtn0 = delegate
                {
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU, null);
                };
                return;
            }
            // The delay is registered through MBGlobal, so the popup appears even if the scene
            // changes in the meantime; the code after this block still runs right away.
            MBGlobal.Instance().DelayFunc(1.5f, delegate
            {
                if (MBNetworkTcpManager.Instance().IsConnected())
                {
                    MBNetworkTcpManager.Instance().Init();
                    MBNetworkTcpManager.Instance().Disconnect();
                }
                MBBasicBtn1Popup _PopupUI = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_session_error_title, MBText.waitroom_kick_out_text, true);
                _PopupUI.m_onBtn0 = delegate
                {
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU, null);
                };
            });
        }
        // Runs for any flag value, including the kicked case outside the wait room, so a kick
        // during a game first moves to the 040 wait room and then shows the delayed popup there.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
        {
            MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM, null);
        }
    }

    /// <summary>
    /// Decodes the V2 room snapshot in this order: room index, play type, room-info number,
    /// channel, speed flag, player count, that many player records, invite list, owner/competition
    /// flags, per-player points, card-buff count, then room option flags. Player records are keyed
    /// by the slot index sent in each record and indexed into the existing l_ChessManRoomInfo list,
    /// which must already hold enough entries.
    /// </summary>
    public static void ReceiveRoomInfoV2(MBTcpPacket obj_Packet)
    {
        //private room check
        MBGamePlayManager.Instance().m_bPrivateRoom = true;

        // bVibrate is a one-shot request: it is cleared even when the vibrate setting is off, so a
        // later packet will not vibrate for the same request.
        if (MBGlobal.Instance().bVibrate)
        {
            if(MBGlobal.Instance().SettingData.m_bVibrate)
                Handheld.Vibrate();
            MBGlobal.Instance().bVibrate = false;
        }
        int nIdx = 0;
        int n_RoomIdx = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().n_NetworkRoomIdx = n_RoomIdx;
        int num = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().SetPlayType((MB_TYPE_PLAY)num);
        int num2 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBChessManManager.Instance().SetRoomInfoNumber(num2);
        int num3 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MB_TYPE_CHANNEL mb_TYPE_CHANNEL = (MB_TYPE_CHANNEL)num3;
        MBGamePlayManager.Instance().m_eTypeChannel = mb_TYPE_CHANNEL;
        // The raw channel byte indexes ChannelList directly, so a channel id outside the table
        // throws here; the buff is then raised to at least 1, e.g. a table value of 0 becomes 1.
        MBGamePlayManager.Instance().m_bdcard_buff = MBDesignData.m_ChannelInfoManager.ChannelList[(int)MBGamePlayManager.Instance().m_eTypeChannel].CardBuff;
        if (MBGamePlayManager.Instance().m_bdcard_buff < 1)
        {
            MBGamePlayManager.Instance().m_bdcard_buff = 1;
        }
        int num4 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBGlobal.Instance().IsSpeed = (num4 == 1);
        int num5 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().m_nNetworkPlayerNumber = num5;
        // These two flags give the first team-0 and first team-1 players the _1 slot and every
        // later member of the same team the _2 slot.
        bool _ffirst = true;
        bool _bsecond = true;
        // Remembers each record's slot index in arrival order so the points section later in the
        // packet can be matched back to the same players.
        List<int> list_TemIdx = new List<int>();
        for (int l = 0; l < num5; l++)
        {
            int tem_Idx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            list_TemIdx.Add(tem_Idx);
            int server_Id = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            int userType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            MB_ROOM_UER_TYPE mb_ROOM_UER_TYPE = (MB_ROOM_UER_TYPE)userType;
            // Server id, user type, picture URL, name and position are stored at the slot index
            // sent in the record, while the uid and the fields from the team type onward are
            // stored at the loop position l.
            MBChessManManager.Instance().l_ChessManRoomInfo[tem_Idx].n_ServerId = server_Id;
            MBChessManManager.Instance().l_ChessManRoomInfo[tem_Idx].e_RoomUserType = mb_ROOM_UER_TYPE;
            
            MBChessManManager.Instance().l_ChessManRoomInfo[l].str_uid = MBUtil.GetString(obj_Packet.byte_Body, ref nIdx, MBConst.NETWORK_UID_LENGTH);
            if (MBUserInfo.Instance.strUID == MBChessManManager.Instance().l_ChessManRoomInfo[l].str_uid)
            {
                // Only the record whose uid equals the local user's uid sets the wait-user type:
                // user type 1 makes this client the room owner, any other value a guest.
                FMMatchingInfo.Instance().m_eWaitUserType = ((userType == 1) ? Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner : Scene040WaitRoom.FM_WAIT_USER_TYPE.Guest);
            }
            MBChessManManager.Instance().l_ChessManRoomInfo[tem_Idx].cUserPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref nIdx, MBConst.NETWORK_PICURL_LENGTH);
            // The name is a fixed-width field of NETWORK_UERNAME_LENGTH bytes; the array has one
            // extra byte left as zero, and TrimEnd removes trailing NUL characters, so a field
            // holding "Kim" followed by zero padding decodes to "Kim".
            byte[] array = new byte[MBConst.NETWORK_UERNAME_LENGTH + 1];
            for (int m = 0; m < MBConst.NETWORK_UERNAME_LENGTH; m++)
            {
                array[m] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            }
            MBChessManManager.Instance().l_ChessManRoomInfo[tem_Idx].str_UserName = Encoding.UTF8.GetString(array).TrimEnd(new char[1]);
            int item_Team = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            MB_PLAYER_POSITION mb_PLAYER_POSITION = (MB_PLAYER_POSITION)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[tem_Idx].e_PlayerPos = mb_PLAYER_POSITION;
            // Example for team play with team bytes 0, 1, 0, 1 in arrival order: TEAM_A_1,
            // TEAM_B_1, TEAM_A_2, TEAM_B_2. A team byte other than 0 or 1 leaves the stored team
            // type unchanged; outside team play the byte is cast straight to MB_TEAM.
            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                if (item_Team == 0)
                {
                    if (_ffirst)
                    {
                        MBChessManManager.Instance().l_ChessManRoomInfo[l].e_TeamType = MB_TEAM.TEAM_A_1;
                        _ffirst = false;
                    }
                    else
                    {
                        MBChessManManager.Instance().l_ChessManRoomInfo[l].e_TeamType = MB_TEAM.TEAM_A_2;
                    }
                }
                else if (item_Team == 1)
                {
                    if (_bsecond)
                    {
                        MBChessManManager.Instance().l_ChessManRoomInfo[l].e_TeamType = MB_TEAM.TEAM_B_1;
                        _bsecond = false;
                    }
                    else
                    {
                        MBChessManManager.Instance().l_ChessManRoomInfo[l].e_TeamType = MB_TEAM.TEAM_B_2;
                    }
                }
            }
            else
            {
                MBChessManManager.Instance().l_ChessManRoomInfo[l].e_TeamType = (MB_TEAM)item_Team;
            }
            MBChessManManager.Instance().l_ChessManRoomInfo[l].nCharacterIndex = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[l].nDiceIndex = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[l].byWaitPosition = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            // This byte must be read to keep the cursor aligned, but its value is replaced just
            // below: the AI flag ends up true only when the uid is exactly "AI".
            MBChessManManager.Instance().l_ChessManRoomInfo[l].bAI = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx)== 1;
            if (MBChessManManager.Instance().l_ChessManRoomInfo[l].str_uid == "AI")
            {
                MBChessManManager.Instance().l_ChessManRoomInfo[l].bAI = true;
            }
            else
            {
                MBChessManManager.Instance().l_ChessManRoomInfo[l].bAI = false;
            }
            if (MBChessManManager.Instance().l_ChessManRoomInfo[l].bAI)
            {
                // AI entries get a uid built from their name, e.g. name "Bot1" gives "xai_Bot1",
                // so several AI players no longer share the same uid.
                MBChessManManager.Instance().l_ChessManRoomInfo[l].str_uid = "xai_" + MBChessManManager.Instance().l_ChessManRoomInfo[tem_Idx].str_UserName;
            }
            int num29 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            // The level is sent zero-based: a byte of 0 is stored as level 1.
            MBChessManManager.Instance().l_ChessManRoomInfo[l].nLevel = num29 + 1;
            byte grade = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            // The grade is sent one-based and stored zero-based; byte arithmetic wraps, so a wire
            // value of 0 becomes 255.
            grade--;
            MBChessManManager.Instance().l_ChessManRoomInfo[l].byGrade = grade;
            byte mb_MaxLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[l].byMaxLevel = mb_MaxLevel;
            byte nationID = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[l].byNation = nationID;
            int tNationCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            // The ally list is reused when present and cleared first, so entries from a previous
            // snapshot never remain; it is created only the first time.
            if (MBChessManManager.Instance().l_ChessManRoomInfo[l].listAllyNation == null)
            {
                MBChessManManager.Instance().l_ChessManRoomInfo[l].listAllyNation = new List<int>();
            }
            else
            {
                MBChessManManager.Instance().l_ChessManRoomInfo[l].listAllyNation.Clear();
            }
            for (int s = 0; s < tNationCnt; s++)
            {
                int tAllyId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                MBChessManManager.Instance().l_ChessManRoomInfo[l].listAllyNation.Add(tAllyId);
            }
            // The 64-bit money value is kept as a double in the room info.
            double num31 = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[l].dGame_Money = num31;

            int num32 = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[l].m_nRatingPoint = num32;
        }
        // The invite list is rebuilt from scratch on every snapshot; an invite count of zero
        // leaves it empty.
        FMGamePlayInfoFriendly.Instance().ClearInviteList();
        int tInviteCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        for (int q = 0; q < tInviteCnt; q++)
        {
            string str = MBUtil.GetString(obj_Packet.byte_Body, ref nIdx, MBConst.NETWORK_UID_LENGTH);
            FMGamePlayInfoFriendly.Instance().AddInviteId(str);
        }
        bool flag2 = false;
        // A room with exactly one player is remembered here and later combined with the invite
        // count and private flag to decide whether the connection is reset.
        if (num5 == 1)
        {
            flag2 = true;
        }
        bool pIsOwner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1;
        bool _isCompetitionOpen = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1;
        // The competition-open byte alone selects rank or normal matching, while the following
        // byte sets the separate IsCompetition flag.
        FMMatchingInfo.Instance().m_eMatchType = (_isCompetitionOpen ? Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank : Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal);
        MBGlobal.Instance().IsCompetition = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1);

        // Each points entry is mapped through list_TemIdx in the same order as the player records,
        // so a count larger than the number of records read above makes the list index throw.
        int tPlayerCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        for (int cnt = 0; cnt < tPlayerCnt; cnt++)
        {
            MBChessManManager.Instance().l_ChessManRoomInfo[list_TemIdx[cnt]].nWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[list_TemIdx[cnt]].nIfwinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            MBChessManManager.Instance().l_ChessManRoomInfo[list_TemIdx[cnt]].nIfdefeatpoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
        }
        int num47 = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
        MBGlobal.Instance().CompetitionCardBuffCnt = num47;
        // In the competition scene the connecting view is turned off as soon as a room snapshot
        // arrives, whatever the competition flag says.
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._030_COMPETITION)
        {
            Scene030Competition _ss = (MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition);
            if (_ss != null)
            {
                _ss.SetTcpConnectView(false);
            }
        }
        bool _isPrivateRoom = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1;
        int _AI_level = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        int _infiFriend_enable = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        FMMatchingInfo.Instance().InfiFriendEnable = _infiFriend_enable;
        bool _mcoop = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1;
        bool _mConti = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1;
        // Matching info is copied into the rank or friendly settings only for non-competition
        // rooms and only once member design data has been loaded; otherwise these settings keep
        // their earlier values.
        if (!MBGlobal.Instance().IsCompetition)
        {
            if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
            {
                if (FMMatchingInfo.Instance().m_listMemberDesignData != null)
                {
                    // Both branches convert the room-info number to a player index and the raw
                    // channel id to a channel index through FMMatchingInfo.
                    int _playeridx = FMMatchingInfo.Instance().GetPlayerIdxbyCnt(num2);
                    FMGamePlayInfoRank.Instance().PlayIdx = _playeridx;

                    int _channelLimitCoin = FMMatchingInfo.Instance().GetChannelIdxById(num3);
                    FMGamePlayInfoRank.Instance().m_nChannelIdx = _channelLimitCoin;

                    FMGamePlayInfoRank.Instance().WaitRoomType = (Scene040WaitRoom.FM_WAIT_ROOM_TYPE)num;
                }
            }
            else
            {
                if (FMMatchingInfo.Instance().m_listMemberDesignData != null)
                {
                    int _playeridx = FMMatchingInfo.Instance().GetPlayerIdxbyCnt(num2);
                    FMGamePlayInfoFriendly.Instance().PlayerIdx = _playeridx;

                    int _channelLimitCoin = FMMatchingInfo.Instance().GetChannelIdxById(num3);

                    // Mode index: co-op gives 0; otherwise speed mode gives 2 and normal mode
                    // gives 1.
                    int _modeIdx = 0;
                    if (_mcoop)
                    {
                        _modeIdx = 0;
                    }
                    else
                    {
                        _modeIdx = (MBGlobal.Instance().IsSpeed) ? 2 : 1;
                    }
                    FMGamePlayInfoFriendly.Instance().ModeIdx = _modeIdx;

                    int nolimitchannel = FMMatchingInfo.Instance().GetLimitedChannelId();
                    // IsChangeRoomInfo is only ever set to true here, when the money index differs
                    // from the one already stored; it is not cleared by this method.
                    if (FMGamePlayInfoFriendly.Instance().MoneyIdx != _channelLimitCoin)
                    {
                        FMMatchingInfo.Instance().IsChangeRoomInfo = true;
                    }
                    FMGamePlayInfoFriendly.Instance().MoneyIdx = _channelLimitCoin;

                    // The no-limit flag compares the raw channel byte with the id returned by
                    // GetLimitedChannelId, not with the converted money index.
                    if (num3 == nolimitchannel)
                    {
                        FMGamePlayInfoFriendly.Instance().IsNolimitMoney = true;
                    }
                    else
                    {
                        FMGamePlayInfoFriendly.Instance().IsNolimitMoney = false;
                    }
                    FMGamePlayInfoFriendly.Instance().WaitRoomType = (Scene040WaitRoom.FM_WAIT_ROOM_TYPE)num;
                }
            }
        }

        MBGlobal.Instance().SetDirectConnectState(DirectConnectState.COMPLETE_JOIN_ROOM);

        // A pending restart takes priority: the restart request is sent and the wait-room UI is
        // not refreshed by this packet.
        if (MBGlobal.Instance().ReGameStart)
        {
            SendGameRestart();
        }
        else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {

            // 방장이 내부에서 나가기 처리를 했음에도 불구하고 maxPlyaer==1 이면 tcp크래시로 판단하고 tcp연결을 재접속 시킨다.

            if (flag2 && tInviteCnt == 0 && !_isPrivateRoom && MBNetworkTcpManager.Instance().IsConnected())
            {
                // Before reconnecting, the local user is marked as owner; here Disconnect runs
                // before Init.
                FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
                MBNetworkTcpManager.Instance().Disconnect();
                MBNetworkTcpManager.Instance().Init();
            }

            Scene040WaitRoom sceneByUnitType = MBUtil.GetScene040WaitRoom();
            // The wait-room UI is refreshed for normal matches only; in rank matching the continue
            // flag is read but not applied to the scene.
            if (FMMatchingInfo.Instance().m_eMatchType != Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
            {
                sceneByUnitType.IsReadyStateChange = _mConti;
                sceneByUnitType.SettingUi(false);
            }
        }
    }
    /// <summary>
    /// Decodes the older room snapshot used by the 012 wait room: room index and player count come
    /// first, then play type, room-info number, channel, private flag, player records, picture
    /// URLs, four wait-position bytes, room flags, points, card buffs and ally lists. Before
    /// decoding it records the current players by wait position, and it checks that the local
    /// room-info list is usable, retrying the request when it is not.
    /// </summary>
    public static void ReceiveRoomInfo(MBTcpPacket obj_Packet)
	{
        // Takes a snapshot of wait position to uid for every named player before the new data
        // overwrites them; if two players share a wait position, only the first is kept and the
        // duplicate is logged.
        Scene012WaitRoom.m_charDataBefore.Clear();
        for (int ccnt = 0; MBChessManManager.Instance().l_ChessManRoomInfo != null && ccnt < MBChessManManager.Instance().l_ChessManRoomInfo.Count; ccnt++)
        {
            if (MBChessManManager.Instance().l_ChessManRoomInfo[ccnt] != null && !string.IsNullOrEmpty(MBChessManManager.Instance().l_ChessManRoomInfo[ccnt].str_UserName))
            {
                if (!Scene012WaitRoom.m_charDataBefore.ContainsKey((int)MBChessManManager.Instance().l_ChessManRoomInfo[ccnt].byWaitPosition))
                {
                    Scene012WaitRoom.m_charDataBefore.Add((int)MBChessManManager.Instance().l_ChessManRoomInfo[ccnt].byWaitPosition, MBChessManManager.Instance().l_ChessManRoomInfo[ccnt].str_uid);
                }
                else
                {
                    Debug.Log("### ReceiveRoomInfo - l_ChessManRoomInfo contains key = false.");
                }
            }
        }

        int num = 0;
		int num2 = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		int num3 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);

        bool isChangeRoom = false;
        // A different room index marks a room change; that flag is passed to the wait-room scene
        // and triggers the log output at the end.
        if (MBGamePlayManager.Instance().n_NetworkRoomIdx != num2)
        {
            isChangeRoom = true;
        }

		MBGamePlayManager.Instance().n_NetworkRoomIdx = num2;
		MBGamePlayManager.Instance().m_nNetworkPlayerNumber = num3;
		// A missing room-info list, or a null entry found below, aborts decoding and re-requests
		// the room info. The first and second failures resend the request; the third shows an exit
		// popup and sends no request; the shared counter returns to zero only when that popup is
		// confirmed.
		if (MBChessManManager.Instance().l_ChessManRoomInfo == null)
		{
			MBChessManManager.Instance().l_ChessManRoomInfo = new List<MBChessManRoomInfo>();
            m_nRoomInfoRetryCnt++;
            if(m_nRoomInfoRetryCnt == 3)
            {
                Scene012WaitRoom scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
                MBBasicBtn1Popup _PopupUI = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.popup_error_dataload_title, "대기방 정보를 확인하지 못 해 대기방을 나갑니다.", MBText.button_Confirm, 2, 34, false, false, false);
                _PopupUI.m_onBtn0 = delegate
                {
                    m_nRoomInfoRetryCnt = 0;
                    scene.SendExitRoom(false, false);
                };
            }
            else
                SendRoomInfo();
			return;
		}
		// Holds each player's position before this update so the loop below can detect a player
		// who has just become ready.
		List<MB_PLAYER_POSITION> list = new List<MB_PLAYER_POSITION>();
		for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
		{
			if (MBChessManManager.Instance().l_ChessManRoomInfo[i] == null)
			{
				MBChessManManager.Instance().l_ChessManRoomInfo.Clear();
                m_nRoomInfoRetryCnt++;
                if (m_nRoomInfoRetryCnt == 3)
                {
                    Scene012WaitRoom scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
                    MBBasicBtn1Popup _PopupUI = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.popup_error_dataload_title, "대기방 정보를 확인하지 못 해 대기방을 나갑니다.", MBText.button_Confirm, 2, 34, false, false, false);
                    _PopupUI.m_onBtn0 = delegate
                    {
                        m_nRoomInfoRetryCnt = 0;
                        scene.SendExitRoom(false, false);
                    };
                }
                else
                    SendRoomInfo();
				return;
			}
			else
			{
				list.Add(MBChessManManager.Instance().l_ChessManRoomInfo[i].e_PlayerPos);
			}
		}
		int num4 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
        MBGamePlayManager.Instance().SetPlayType((MB_TYPE_PLAY)num4);
		int num5 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		MBChessManManager.Instance().SetRoomInfoNumber(num5);
		bool flag = true;
		bool flag2 = true;
		int num6 = 0;

		bool _bChangeChannel = false;
		int num7 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		MB_TYPE_CHANNEL mb_TYPE_CHANNEL = (MB_TYPE_CHANNEL)num7;
		if (MBGamePlayManager.Instance().m_eTypeChannel != mb_TYPE_CHANNEL)
		{
            _bChangeChannel = true;
		}
		MBGamePlayManager.Instance().m_eTypeChannel = mb_TYPE_CHANNEL;
        MBGamePlayManager.Instance().m_bdcard_buff = MBDesignData.m_ChannelInfoManager.ChannelList[(int)MBGamePlayManager.Instance().m_eTypeChannel].CardBuff;
        if (MBGamePlayManager.Instance().m_bdcard_buff < 1)
        {
            MBGamePlayManager.Instance().m_bdcard_buff = 1;
        }

		// In this version the private-room flag comes from the packet, whereas V2 always sets it
		// to true.
		MBGamePlayManager.Instance().m_bPrivateRoom = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref num) == 1); // pRoom

		bool _bHost = false;
		List<int> list2 = new List<int>();
		for (int j = 0; j < num3; j++)
		{
			int num8 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			list2.Add(num8);
			int n_ServerId = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			int num9 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MB_ROOM_UER_TYPE mb_ROOM_UER_TYPE = (MB_ROOM_UER_TYPE)num9;
			// Name, server id, user type and position are stored at the slot index sent in the
			// record; the team type and the fields after it are stored at the loop position j.
			MBChessManManager.Instance().l_ChessManRoomInfo[num8].n_ServerId = n_ServerId;
			MBChessManManager.Instance().l_ChessManRoomInfo[num8].e_RoomUserType = mb_ROOM_UER_TYPE;
			byte[] array = new byte[MBConst.NETWORK_UERNAME_LENGTH + 1];
			for (int k = 0; k < MBConst.NETWORK_UERNAME_LENGTH; k++)
			{
				array[k] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			}
			MBChessManManager.Instance().l_ChessManRoomInfo[num8].str_UserName = System.Text.Encoding.UTF8.GetString(array).TrimEnd(new char[1]);
			num6 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MB_PLAYER_POSITION mb_PLAYER_POSITION = (MB_PLAYER_POSITION)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			// The ready voice plays only in the 012 wait room and only when a player whose
			// previous position is known changes from another position to POS_PLAYREADY, so
			// repeated snapshots of a ready player stay silent.
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM && 
				list.Count > num8 && list[num8] != MB_PLAYER_POSITION.POS_PLAYREADY && mb_PLAYER_POSITION == MB_PLAYER_POSITION.POS_PLAYREADY)
			{
				MBSoundManager.Instance().PlayOneVoice("nar_ready", false, null, 1f, true);
			}
			MBChessManManager.Instance().l_ChessManRoomInfo[num8].e_PlayerPos = mb_PLAYER_POSITION;
			if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				if (num6 == 0)
				{
					if (flag)
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[j].e_TeamType = MB_TEAM.TEAM_A_1;
						flag = false;
					}
					else
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[j].e_TeamType = MB_TEAM.TEAM_A_2;
					}
				}
				else if (num6 == 1)
				{
					if (flag2)
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[j].e_TeamType = MB_TEAM.TEAM_B_1;
						flag2 = false;
					}
					else
					{
						MBChessManManager.Instance().l_ChessManRoomInfo[j].e_TeamType = MB_TEAM.TEAM_B_2;
					}
				}
			}
			else
			{
				MBChessManManager.Instance().l_ChessManRoomInfo[j].e_TeamType = (MB_TEAM)num6;
			}
			MBChessManManager.Instance().l_ChessManRoomInfo[j].nCharacterIndex = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[j].nDiceIndex = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[j].byWaitPosition = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[j].bAI = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref num) == 1);

			// The uid is read byte by byte into a fixed-width buffer with one extra zero byte, and
			// trailing NUL padding is trimmed, as with the name field.
			byte[] array2 = new byte[MBConst.NETWORK_UID_LENGTH + 1];
			for (int l = 0; l < MBConst.NETWORK_UID_LENGTH; l++)
			{
				array2[l] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			}
			MBChessManManager.Instance().l_ChessManRoomInfo[j].str_uid =
				System.Text.Encoding.UTF8.GetString(array2).TrimEnd(new char[1]);
			// The AI byte read above is overwritten: only the uid "AI" marks a player as AI, and
			// such players then get a "xai_" prefix plus their name as uid.
			if(MBChessManManager.Instance().l_ChessManRoomInfo[j].str_uid == "AI")
			{
				MBChessManManager.Instance().l_ChessManRoomInfo[j].bAI = true;
			}
			else
			{
				MBChessManManager.Instance().l_ChessManRoomInfo[j].bAI = false;
			}
			if(MBChessManManager.Instance().l_ChessManRoomInfo[j].bAI)
			{
				MBChessManManager.Instance().l_ChessManRoomInfo[j].str_uid =
					"xai_" + MBChessManManager.Instance().l_ChessManRoomInfo[num8].str_UserName;
			}

			int n_LV = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			// Level arrives zero-based and grade one-based, the same conversion as in the V2
			// handler, so grade 0 wraps to 255.
			MBChessManManager.Instance().l_ChessManRoomInfo[j].nLevel = n_LV + 1;

			byte grade = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			grade--;
			MBChessManManager.Instance().l_ChessManRoomInfo[j].byGrade = grade;

			byte maxLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[j].byMaxLevel = maxLevel;
			byte n_NationID = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[j].byNation = n_NationID;
			byte n_NationIDStatus = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[j].byNationStat = n_NationIDStatus;
			double gameMoney = (double)MBUtil.GetInt64(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[j].dGame_Money = gameMoney;
		}
		int num10 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		for (int m = 0; m < num3; m++)
		{
			// Picture URLs follow all player records as a separate block, in the same order as the
			// records and mapped through list2.
			MBChessManManager.Instance().l_ChessManRoomInfo[list2[m]].cUserPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref num, MBConst.NETWORK_PICURL_LENGTH);
		}
		Dictionary<int, byte> dictionary = new Dictionary<int, byte>();

		// The four wait-position bytes are only kept when the 012 wait room is the current scene;
		// otherwise the cursor skips them so the later fields still line up.
		if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
		{
			dictionary.Add(0, MBUtil.GetUInt8(obj_Packet.byte_Body, ref num));
			dictionary.Add(1, MBUtil.GetUInt8(obj_Packet.byte_Body, ref num));
			dictionary.Add(2, MBUtil.GetUInt8(obj_Packet.byte_Body, ref num));
			dictionary.Add(3, MBUtil.GetUInt8(obj_Packet.byte_Body, ref num));
		}
		else
		{
			num += 4;
		}

		// These five flag bytes are read in fixed order: couple, a flag passed to
		// RefreshRoomPlayerInfo, speed, team ranking match and competition.
		byte n_isCouple = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		bool flag3 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num) == 1;
		bool b_Speed = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num) == 1;
		bool b_TeamMatch = MBUtil.GetUInt8(obj_Packet.byte_Body, ref num) == 1;
		MBGlobal.Instance().IsCompetition = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref num) == 1);
		int num11 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
		// Points entries are matched to players through list2, in the order their records arrived.
		for (int m = 0; m < num11; m++)
		{
			MBChessManManager.Instance().l_ChessManRoomInfo[list2[m]].nWinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[list2[m]].nIfwinPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			MBChessManManager.Instance().l_ChessManRoomInfo[list2[m]].nIfdefeatpoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		}
		int num12 = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
		MBGlobal.Instance().CompetitionCardBuffCnt = num12;
		// The ally lists are stored at loop position m, and each entry starts with a 32-bit value
		// that is read to advance the cursor before its ally count.
		for (int m = 0; m < num3; m++)
		{
			int num13 = MBUtil.GetInt32(obj_Packet.byte_Body, ref num);
			int num14 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
			if (MBChessManManager.Instance().l_ChessManRoomInfo[m].listAllyNation == null)
			{
				MBChessManManager.Instance().l_ChessManRoomInfo[m].listAllyNation = new List<int>();
			}
			else
			{
				MBChessManManager.Instance().l_ChessManRoomInfo[m].listAllyNation.Clear();
			}
			for (int n = 0; n < num14; n++)
			{
				int num15 = (int)MBUtil.GetUInt8(obj_Packet.byte_Body, ref num);
				MBChessManManager.Instance().l_ChessManRoomInfo[m].listAllyNation.Add(num15);
			}
		}
		// Unlike V2, the connecting view is turned off only when the packet also marks the room as
		// a competition.
		if (MBGlobal.Instance().IsCompetition && MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._030_COMPETITION)
		{
			Scene030Competition _ss = (MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition);
			if (_ss!=null)
			{
				_ss.SetTcpConnectView(false);
			}
		}
		MBGamePlayManager.Instance().IsCouple = (n_isCouple == 1);
		MBGlobal.Instance().IsSpeed = b_Speed;
		MBGlobal.Instance().isTeamRankingMatch = b_TeamMatch;
		if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom sceneByUnitType = MBUtil.GetScene012WaitRoom();
			if (sceneByUnitType != null)
			{
                // The new team seat layout is enabled only for a team game that is both a team
                // ranking match and a private room; every other case passes false.
                if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                {
                    if (MBGlobal.Instance().isTeamRankingMatch && MBGamePlayManager.Instance().m_bPrivateRoom)
                    {
                        sceneByUnitType.SetNewTeamSeatReady(true);
                    }
                    else
                    {
                        sceneByUnitType.SetNewTeamSeatReady(false);
                    }
                }
                else
                    sceneByUnitType.SetNewTeamSeatReady(false);

                sceneByUnitType.ChangeTeamTypeToWaitCharacterUI();

				// Receives the room-info number and the four wait-position bytes; outside the 012
				// scene this block is skipped, so the empty dictionary built above is never passed
				// on.
				sceneByUnitType.RecvWaitPositionStateInfo(num5, dictionary);
				
				// Both change flags and the packet flag are passed so the scene can tell whether
				// the channel changed since the previous snapshot.
				sceneByUnitType.RefreshRoomPlayerInfo(true, _bChangeChannel, flag3);

                sceneByUnitType.RecvCommRoomInfo_Finished(isChangeRoom);

                sceneByUnitType.SetMatchingInfo();

            }
		}
		// Debug output only: it logs a room change, and the host line appears only when _bHost is
		// true.
		if (isChangeRoom)
		{
			Debug.LogWarning("========= 상태변화 : ===============================");
			if (isChangeRoom)
			{
				Debug.LogWarning("방바뀜");
			}
			if (_bHost)
			{
				Debug.LogWarning("방장 바뀜!");
			}
		}
        // The join state is set as complete and a pending restart is sent after every fully
        // decoded snapshot; the early retry returns above skip both.
        MBGlobal.Instance().SetDirectConnectState(DirectConnectState.COMPLETE_JOIN_ROOM);

        if (MBGlobal.Instance().ReGameStart)
        {
            SendGameRestart();
        }
    }
}
