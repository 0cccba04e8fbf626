/*
 * Decodes server packets for the waiting room, matching, rematch and reconnect flows and applies
 * them to client state. Every handler reads obj_Packet.byte_Body from offset 0 through one cursor,
 * byteArrayPos, which each MBUtil.Get call advances, so reads must follow the server's field order
 * exactly. Decoded values go into shared singletons such as FMMatchingInfo, FMGamePlayInfoRank,
 * FMGamePlayInfoFriendly, MBGamePlayManager and MBChessManManager, and then the waiting room UI or
 * the scene is updated. Nonzero result codes become one-button popups. ReceiveGameLastPlayRestart
 * hands the same packet to ReceiveReGameLastPlayRestart when a rematch is in progress, and that
 * handler parses it again from the start.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using DataGame;

//*****************************************************************
// 킹핀 게임 TCP 데이터 수신 클래스
//*****************************************************************
public partial class MBNetworkTCP
{

    //*****************************************************************
    // 사이즈 변경
    //*****************************************************************
    public static void ReceiveSizeChange(MBTcpPacket obj_Packet)
    {
        // Cursor into the body. Every MBUtil.Get call below reads at this offset and moves it past
        // the field it read.
        int byteArrayPos = 0;
        // All four one-byte fields are read before the result is checked, so they are consumed
        // even when the request failed.
        int nRes = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        int nMoneyIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        int nPlayerCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        int nModeIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // A nonzero result means the room change was refused. Codes 1 to 5 each pick a message.
        // Any other nonzero code leaves kMsg empty, and the popup shows only its title.
        if (nRes != 0)
        {
            String kMsg = String.Empty;
            switch (nRes)
            {
                case 1:
                    kMsg = "대기실이 아닙니다.";
                    break;
                case 2:
                    kMsg = "방이 없습니다.";
                    break;
                case 3:
                    kMsg = "방장이 아닙니다.";
                    break;
                case 4:
                    kMsg = "방정보가 틀립니다.";
                    break;
                case 5:
                    kMsg = "유저수가 맞지 않습니다.";
                    break;
            }
            // Failure popup with white, small text. No button callback is set here, so closing it
            // only dismisses it.
            MBBasicBtn1Popup kPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("방정보 변경을 실패하였습니다.", kMsg, (int)MBMessageBoxTextColorType.E_MESSAGE_TEXT_COLOR_WHITE, (int)MBMessageBoxTextSizeType.E_MESSAGE_TEXT_SIZE_SMALL);

        }
        else
        {
            // Success stores the new settings in the friendly-game info. The raw player count is
            // converted with GetPlayerIdxbyCnt, and the money id is converted with
            // GetChannelIdxById, so the stored values are indexes rather than the wire values.
            int nPlayerIdx = FMMatchingInfo.Instance().GetPlayerIdxbyCnt(nPlayerCnt);
            FMGamePlayInfoFriendly.Instance().PlayerIdx = nPlayerIdx;
            int nMoneyChannelIdx = FMMatchingInfo.Instance().GetChannelIdxById(nMoneyIdx);
            FMGamePlayInfoFriendly.Instance().MoneyIdx = nMoneyChannelIdx;
            FMGamePlayInfoFriendly.Instance().ModeIdx = nModeIdx;
            // The room type comes from the player count. A count equal to GAME_PLAYER_TYPE.FOUR
            // gives a Team room, and every other count gives a Single room.
            if (nPlayerCnt == (int)GAME_PLAYER_TYPE.FOUR)
            {
                FMGamePlayInfoFriendly.Instance().WaitRoomType = Scene040WaitRoom.FM_WAIT_ROOM_TYPE.Team;
            }
            else
            {
                FMGamePlayInfoFriendly.Instance().WaitRoomType = Scene040WaitRoom.FM_WAIT_ROOM_TYPE.Single;
            }
        }
    }


    //*****************************************************************
    // 초대장 발송 응답2
    //*****************************************************************
    public static void ReceiveIviteResS2(MBTcpPacket obj_Packet)
    {
        // Only the one-byte result is read. No other field follows it on either path.
        int byteArrayPos = 0;
        int nRes = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // On success the local user joins as a Guest in a Rank match.
        if (nRes == 0)
        {
            FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank;
            FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Guest;
            // If the waiting room is already open, its UI is refreshed in place with
            // SettingUi(false). Otherwise the client switches to the waiting room scene.
            if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
            {
                Scene040WaitRoom kWaitRoom = MBUtil.GetScene040WaitRoom();
                kWaitRoom.SettingUi(false);
            }
            else
            {
                MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM, null);
            }

        }
        else
        {
            String kMsg = String.Empty;
            // Failure codes 1 to 4 each pick a message. Any other value gives an empty message
            // under the same popup title.
            switch (nRes)
            {
                case 1:
                    kMsg = "빈자리가 없습니다.";
                    break;
                case 2:
                    kMsg = "이미 게임을 시작했습니다.";
                    break;
                case 3:
                    kMsg = "만료된 초대장 ";
                    break;
                case 4:
                    kMsg = "입장 가능한 대기방이 아닙니다.";
                    break;
            }
            MBUIStateManager.Instance.PushPopupBasic1BtnOk("초대실패", kMsg, (int)MBMessageBoxTextColorType.E_MESSAGE_TEXT_COLOR_WHITE, (int)MBMessageBoxTextSizeType.E_MESSAGE_TEXT_SIZE_SMALL);
        }

    }

    //*****************************************************************
    // 방장위임 ( 대기실의 나갈수있는 유저는 방장 1명 )
    //*****************************************************************
    public static void ReceiveHostChange(MBTcpPacket obj_Packet)
    {
        // Only the result byte is read. This handler changes no state and no UI.
        int byteArrayPos = 0;

        int nRes = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
    }

    /// <summary>
    /// Handles one status byte. The STATUS_TYPE members are used as case labels against an int, so
    /// they must be integer constants.
    /// </summary>
    public static void ReceiveStauts(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;
        int nRes = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        MBChessMan obj_Chessman = null;
        switch (nRes)
        {
            // NONE is ignored on purpose, as its inline note says.
            case STATUS_TYPE.NONE://무시
                break;
            case STATUS_TYPE.REMATCH_REMAIN:
                // The result popup is destroyed only when it exists. After that the game UI popup
                // is hidden, and the start item popup is pushed under the game UI transform.
                if (MBGamePlayManager.Instance().m_objResultPopup != null )
                {
                    MBUtil.DestroyObject(MBGamePlayManager.Instance().m_objResultPopup);
                }

                MBGamePlayManager.Instance().m_SceneGame.m_objGameUIPopup.SetActive(false);
                MBUIStateManager.Instance.PushStartItemPopup(MBGamePlayManager.Instance().m_SceneGame.m_objGameUI.transform, true);
                break;
            case STATUS_TYPE.REMATCH_START:

                // The rematch flag is set before the manager is reinitialised and the loading
                // scene is entered.
                MBGamePlayManager.Instance().IsRematch = true;
                MBGamePlayManager.Instance().InitGamePlayManger();
                MBSceneManager.Instance().ChangeScene(MB_SCENE._LOADING_SCENE);

                //로딩 으로 가서 재경기 시작   

                break;
            case STATUS_TYPE.DROP_OTHER_PLAYER://재경기 플레이하는데 방폭시 남은사람

                // The start item selection is stopped first. The rest of the shutdown then waits
                // for the player to press OK.
                FMStartItemManager.Instance().StopStartItemSelect = true;


                MBBasicBtn1Popup kOtherRematchExitPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("상대가 퇴장", MBText.waiting_room_regame_cancel, (int)MBMessageBoxTextColorType.E_MESSAGE_TEXT_COLOR_WHITE, (int)MBMessageBoxTextSizeType.E_MESSAGE_TEXT_SIZE_SMALL);
                // On OK the socket is closed, the manager is reset, the game state goes to NULL
                // and the main menu is loaded. Until the button is pressed, the client stays
                // connected.
                kOtherRematchExitPopup.m_onBtn0 = () =>
                {
                    MBNetworkTcpManager.Instance().Disconnect();
                    MBNetworkTcpManager.Instance().Init();
                    MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
                };

                break;
            // The four rejection cases differ only in the status passed on. Each one turns off the
            // local user's rematch button and shows the refusal for that status. When there is no
            // local chessman, nothing happens.
            case STATUS_TYPE.REMATCH_RES_REJECT_CNL://재대국 거절
                obj_Chessman = MBChessManManager.Instance().GetLocalUser();
                if (obj_Chessman != null)
                {
                    obj_Chessman.obj_UserInfo.SetRematchBtn(false);
                    obj_Chessman.obj_UserInfo.SetRematchRefuse(STATUS_TYPE.REMATCH_RES_REJECT_CNL);
                }
                break;
            case STATUS_TYPE.REMATCH_RES_REJECT_FRIEND:
                obj_Chessman = MBChessManManager.Instance().GetLocalUser();
                if (obj_Chessman != null)
                {
                    obj_Chessman.obj_UserInfo.SetRematchBtn(false);
                    obj_Chessman.obj_UserInfo.SetRematchRefuse(STATUS_TYPE.REMATCH_RES_REJECT_FRIEND);
                }
                break;
            case STATUS_TYPE.REMATCH_RES_REJECT_TIMEOUT_NAMER:
                obj_Chessman = MBChessManManager.Instance().GetLocalUser();
                if (obj_Chessman != null)
                {
                    obj_Chessman.obj_UserInfo.SetRematchBtn(false);
                    obj_Chessman.obj_UserInfo.SetRematchRefuse(STATUS_TYPE.REMATCH_RES_REJECT_TIMEOUT_NAMER);
                }
                break;
            case STATUS_TYPE.REMATCH_RES_REJECT_TIMEOUT_OTHER:
                obj_Chessman = MBChessManManager.Instance().GetLocalUser();
                if (obj_Chessman != null)
                {
                    obj_Chessman.obj_UserInfo.SetRematchBtn(false);
                    obj_Chessman.obj_UserInfo.SetRematchRefuse(STATUS_TYPE.REMATCH_RES_REJECT_TIMEOUT_OTHER);
                }
                break;
        }


    }

    /// <summary>
    /// Layout: a one-byte entry count, then an order byte and a state byte for each entry, then a
    /// trailing seconds byte. For example, a count of 2 is followed by o1, s1, o2, s2 and then the
    /// seconds byte.
    /// </summary>
    public static void ReceiveRegameInfo(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;

        int nOrderCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // Without a local user the handler returns right after the count, and the entries are
        // never read.
        if (MBChessManManager.Instance().GetLocalUser() == null)
            return;
        for (int i = 0; i < nOrderCnt; i++)
        {
            int nORDER = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            int nState = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

            // Entries in REGAME_REASK_NONE are skipped. REGAME_REASK_SELCT shows the "try" text,
            // and every other state shows the "bye" text. The text is shown as an emoticon on the
            // chessman whose order came in the entry.
            if (nState != (int)REWRITE_TYPE.REGAME_REASK_NONE)
            {

                String kMsg = String.Empty;
                if (nState == (int)REWRITE_TYPE.REGAME_REASK_SELCT)
                {
                    kMsg = MBText.waiting_room_regame_try;
                }
                else
                {
                    kMsg = MBText.waiting_room_regame_bye;
                }
                MBGamePlayManager.Instance().m_SceneGame.PlayEmoTicon(0, 4, 0, (MB_CHESSMAN)nORDER, kMsg, FM_Chat_Option.None, true);


            }


        }
        // The seconds value is read last and then not used in this handler.
        int nSecond = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

    }

    public static void ReceiveRegameSelect(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;
        int nRes = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // The count and flag bytes are read only on SUCCESS. Any other result consumes just the
        // first byte and changes nothing.
        if (nRes == (int)RESULT_TYPE.SUCCESS)
        {

            int nReGameCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            // The rematch count is stored on the play manager. The second byte is passed to
            // SetRematchBtn with the button turned on.
            MBGamePlayManager.Instance().nReamtchCnt = nReGameCnt;
            int bRematch = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            // GetLocalUser is called here without a null check.
            MBChessMan obj_Chessman = MBChessManManager.Instance().GetLocalUser();
            obj_Chessman.obj_UserInfo.SetRematchBtn(true, bRematch);
        }

    }

    //*****************************************************************
    // 메칭 매칭셋팅 변환 시
    //*****************************************************************
    public static void ReceiveMatchingChangeInfo(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;
        // The game type is read only to move the cursor past its four bytes. It is not used in
        // this handler.
        int nGameType = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);
        int nPlayerCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

        // The wire player count is turned into an index before it is stored as PlayIdx.
        int nPlayerIdx = FMMatchingInfo.Instance().GetPlayerIdxbyCnt(nPlayerCnt);
        FMGamePlayInfoRank.Instance().PlayIdx = nPlayerIdx;
        //진행인원 Idx

        int nWaitRoomType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

        // The room type byte is cast straight to the enum, so the wire values must match
        // FM_WAIT_ROOM_TYPE.
        FMGamePlayInfoRank.Instance().WaitRoomType = (Scene040WaitRoom.FM_WAIT_ROOM_TYPE)nWaitRoomType;
        //머니 Idx
        int nMoneyChannelCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // The money list is cleared and then rebuilt from this packet. Each id is mapped to a
        // channel index.
        FMGamePlayInfoRank.Instance().ClearMoneyList();
        for (int i = 0; i < nMoneyChannelCnt; i++)
        {
            int nMoeyId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            int nMoneyChannelIdx = FMMatchingInfo.Instance().GetChannelIdxById(nMoeyId);
            FMGamePlayInfoRank.Instance().AddMoneyList(nMoneyChannelIdx);
        }

        //게임타입
        int MatchModeCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // Each mode overwrites ModeIdx, so only the last one is kept. For example, modes [2, 5, 1]
        // leave ModeIdx at 1, and a count of 0 leaves the previous value.
        for (int i = 0; i < MatchModeCnt; i++)
        {
            int MatchModeIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            FMGamePlayInfoRank.Instance().ModeIdx = MatchModeIdx;
        }

        int nNoEnterChannelCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // The blocked-channel list is cleared before the new indexes are added.
        FMGamePlayInfoRank.Instance().ClearEnterChannel();
        for (int i = 0; i < nNoEnterChannelCnt; i++)
        {
            int nNoEnterChannelIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            FMGamePlayInfoRank.Instance().AddNoEnterChannel(nNoEnterChannelIdx);
        }

        //준비된 사람
        int nReadyCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // Each ready entry is a fixed-length uid followed by a team byte. Only the value 1 counts
        // as true.
        for (int i = 0; i < nReadyCnt; i++)
        {
            string strUid = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_UID_LENGTH);
            bool bTeam = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos) == 1) ? true : false;
            FMMatchingInfo.Instance().SetUserReadybyUid(strUid, bTeam);
        }

        //초대장

        int nInviteCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // The invite list is rebuilt from this packet. isThereUser is true when at least one
        // invite id came in.
        FMGamePlayInfoFriendly.Instance().ClearInviteList();
        for (int i = 0; i < nInviteCnt; i++)
        {
            FMGamePlayInfoFriendly.Instance().AddInviteId(MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_UID_LENGTH));
        }
        bool isThereUser = (nInviteCnt > 0);

        int nFriendInvenFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        int nDiceFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);//DiceFlag

        // The friend flag is stored as its raw byte value.
        FMMatchingInfo.Instance().InfiFriendEnable = (nFriendInvenFlag);

        // A single ready user with no pending invites is treated as the room owner alone. The role
        // becomes Owner, and the connection is closed and reset.
        if (nReadyCnt == 1 && !isThereUser)
        {
            FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;

            MBNetworkTcpManager.Instance().Disconnect();
            MBNetworkTcpManager.Instance().Init();
        }

        // The waiting room UI is touched only when that scene is current. A dice flag of 1 marks
        // the ready state as changed before the UI is rebuilt.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {
            Scene040WaitRoom kWaitRoom = MBUtil.GetScene040WaitRoom();
            if (nDiceFlag == 1)
            {
                kWaitRoom.IsReadyStateChange = true;
            }
            kWaitRoom.SettingUi(isThereUser);
        }
    }

    //*****************************************************************
    // 초기 팀전 매칭정보( 모두 세팅  리스트 드로우 )
    //*****************************************************************
    public static void ReceiveMatchingTeamInfo(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;

        // A game type of -1 carries no further fields. The handler makes the local user Owner,
        // resets the connection and returns without reading anything else.
        int nGameType = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);
        //방 폭
        if (nGameType == -1)
        {
            FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;

            MBNetworkTcpManager.Instance().Disconnect();
            MBNetworkTcpManager.Instance().Init();

            return;
        }

        // The fields through the blocked-channel list come in the same order as in
        // ReceiveMatchingChangeInfo.
        int nPlayerCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        int nPlayerIdx = FMMatchingInfo.Instance().GetPlayerIdxbyCnt(nPlayerCnt);
        FMGamePlayInfoRank.Instance().PlayIdx = nPlayerIdx;
        //진행인원 Idx

        int nWaitRoomType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        FMGamePlayInfoRank.Instance().WaitRoomType = (Scene040WaitRoom.FM_WAIT_ROOM_TYPE)nWaitRoomType;

        //머니 Idx
        int nMoneyChannelCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

        List<int> curMonychanelIdxList = new List<int>();  //현재 머니채널리스트
        // The previous money channel list is taken before the list is cleared below, so the two
        // can be compared.
        List<int> preMoneychannelIdxList = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList();  //지난 머니채널리스트
        for (int i = 0; i < nMoneyChannelCnt; i++)
        {
            int nMoeyId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            int nMoneyCannelIdx = FMMatchingInfo.Instance().GetChannelIdxById(nMoeyId);
            curMonychanelIdxList.Add(nMoneyCannelIdx);
        }
        // Both lists are sorted so the comparison ignores order. For example, a previous [3, 1]
        // and a current [1, 3] are equal. Counts still matter, so [1, 1, 3] and [1, 3] differ.
        curMonychanelIdxList.Sort((x, y) => x.CompareTo(y));
        preMoneychannelIdxList.Sort((x, y) => x.CompareTo(y));
        // The comparison must happen before ClearMoneyList runs.
        bool isEqual = curMonychanelIdxList.SequenceEqual(preMoneychannelIdxList);

        // The stored money list is replaced with the current channels in sorted order.
        FMGamePlayInfoRank.Instance().ClearMoneyList();
        for (int i = 0; i < curMonychanelIdxList.Count; i++)
        {
            FMGamePlayInfoRank.Instance().AddMoneyList(curMonychanelIdxList[i]);
        }

        // IsChangeRoomInfo is true exactly when the set of money channels changed.
        FMMatchingInfo.Instance().IsChangeRoomInfo = (!isEqual) ? true : false;
        //게임타입
        int MatchModeCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // As in the change handler, only the last mode read is kept in ModeIdx.
        for (int i = 0; i < MatchModeCnt; i++)
        {
            int MatchModeIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            FMGamePlayInfoRank.Instance().ModeIdx = MatchModeIdx;
        }


        int nNoEnterChannelCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        FMGamePlayInfoRank.Instance().ClearEnterChannel();
        for (int i = 0; i < nNoEnterChannelCnt; i++)
        {
            int nNoEnterChannelIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            FMGamePlayInfoRank.Instance().AddNoEnterChannel(nNoEnterChannelIdx);
        }


        //플레이어
        int nPlayerListCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        // The user list is reset before the player records are added. It then holds only the
        // players in this packet.
        FMMatchingInfo.Instance().InitUserInfo();
        for (int i = 0; i < nPlayerListCnt; i++)
        {
            // Each player record is read in this order: uid, order byte, name, picture URL, wins
            // and losses (int32), level, start dice level, money channel, start item count, an
            // item list with its own count byte, money (int64), castle count (int32) and a ready
            // byte.
            string strUid = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_UID_LENGTH);

            int nOrderIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

            //방장 체크
            if (MBUserInfo.Instance.strUID == strUid)
            {
                // For the local user only, order index 1 means Guest and any other index means
                // Owner.
                FMMatchingInfo.Instance().m_eWaitUserType = ((nOrderIdx == 1) ? Scene040WaitRoom.FM_WAIT_USER_TYPE.Guest : Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner);
            }

            // The match type is set inside the loop, so it is set only when the packet lists at
            // least one player.
            FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank;

            string strName = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_UERNAME_LENGTH);
            string strPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_PICURL_LENGTH);
            int nWinNum = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);
            int nLoseNum = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);
            int nLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            int nStartDicelvl = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            int nMoneyChannelIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            int nStartItemCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            int nStartItemListCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            List<int> StartItemList = new List<int>();
            for (int j = 0; j < nStartItemListCnt; j++)
            {
                int nItemIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
                StartItemList.Add(nItemIdx);
            }
            // The 64-bit money value is stored in a double.
            double dPossesionMoney = MBUtil.GetInt64(obj_Packet.byte_Body, ref byteArrayPos);
            int nCastleCount = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);

            bool bReady = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos) == 1) ? true : false;

            // The dice level is read before the money channel, but it is passed after it in this
            // call.
            FMMatchingInfo.Instance().AddUserInfo(nOrderIdx, strUid, strName, strPicUrl, nWinNum, nLoseNum, nLevel, nMoneyChannelIdx, nStartDicelvl, nStartItemCnt, StartItemList, bReady, dPossesionMoney, nCastleCount);
        }

        // The invite list is rebuilt the same way as in ReceiveMatchingChangeInfo.
        int nInviteCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        FMGamePlayInfoFriendly.Instance().ClearInviteList();
        for (int i = 0; i < nInviteCnt; i++)
        {
            FMGamePlayInfoFriendly.Instance().AddInviteId(MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_UID_LENGTH));
        }
        bool isThereUser = (nInviteCnt > 0);

        int nFriendInvenFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        Debug.Log1("nInfinityEnableFlag" + nFriendInvenFlag);
        FMMatchingInfo.Instance().InfiFriendEnable = (nFriendInvenFlag);


        // With exactly one player listed and no invites, the local user becomes Owner and the
        // connection is closed and reset.
        if (nPlayerListCnt == 1 && !isThereUser)
        {
            FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;

            MBNetworkTcpManager.Instance().Disconnect();
            MBNetworkTcpManager.Instance().Init();
        }


        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {
            //다른애들이 VALUE를 바꾸고 강퇴하거나 나가는 것을 방지하기 위해서
            Scene040WaitRoom kWaitRoom = MBUtil.GetScene040WaitRoom();
            // The match settings UI is switched off before the room UI is rebuilt.
            kWaitRoom.OffMacthSettingUi();
            kWaitRoom.SettingUi(isThereUser);
        }


    }

    //*****************************************************************
    // 강퇴의 실패 
    //*****************************************************************
    public static void ReceiveRoomKickUser(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;
        // The kick result is a single byte. Zero means success, and success shows nothing.
        byte bRes = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        if (bRes != 0)
        {
            String kMsg = String.Empty;
            // Codes 1 to 4 each pick a message. Any other nonzero value shows the popup with an
            // empty message.
            switch (bRes)
            {
                case 1: kMsg = "대기실 아님";
                    break;
                case 2: kMsg = "방이 없습니다.";
                    break;
                case 3: kMsg = "방장 아님";
                    break;
                case 4: kMsg = "자기 자신은 강퇴 안됨";
                    break;
            }
            MBUIStateManager.Instance.PushPopupBasic1BtnOk("강퇴!!", kMsg, (int)MBMessageBoxTextColorType.E_MESSAGE_TEXT_COLOR_WHITE, (int)MBMessageBoxTextSizeType.E_MESSAGE_TEXT_SIZE_SMALL);
        }

    }

    /// <summary>
    /// The flow can be reached directly or from ReceiveGameLastPlayRestart with the same packet.
    /// The cursor restarts at 0, so the reconnect flag is read again.
    /// </summary>
    public static void ReceiveReGameLastPlayRestart(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;
        int nReconnectYn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        int nMyOrderIdx = 0;
        // A flag of 0 abandons the restore. The manager is reset, then the socket is closed,
        // direct login is cleared and the main menu is loaded. This runs in the opposite order to
        // the other handlers here.
        if (nReconnectYn == 0)
        {
            MBNetworkTcpManager.Instance().Init();
            MBNetworkTcpManager.Instance().Disconnect();
            MBGlobal.Instance().SetDirectLogin(false);

            MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
            return;
        }

        // The maximum turn count is a single byte.
        MBGamePlayManager.Instance().m_nMaxTurn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

        // The number of records comes from the client's existing l_ChessManRoomInfo, not from the
        // packet. The list must already have one entry per player in the server's order.
        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            int nMyOwnFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            // The record whose own-flag is 1 marks the local player. If no record is flagged,
            // nMyOrderIdx stays 0, and the first entry is taken as the local player.
            if (nMyOwnFlag == 1)
            {
                nMyOrderIdx = i;
            }
            MBChessManManager.Instance().l_ChessManRoomInfo[i].n_ServerId = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);

            MBChessManManager.Instance().l_ChessManRoomInfo[i].eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].nBuilingCardCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].dCash = MBUtil.GetInt64(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].dTotalMoney = MBUtil.GetInt64(obj_Packet.byte_Body, ref byteArrayPos);

            MBChessManManager.Instance().l_ChessManRoomInfo[i].byDiceLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].friendNickName = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_UERNAME_LENGTH);

            MBChessManManager.Instance().l_ChessManRoomInfo[i].friendPicURL = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_PICURL_LENGTH);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].bFisrtPlay = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos) == 1) ? true : false;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].cUserPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_PICURL_LENGTH);


        }
        // The local player's order is taken from the just-updated entry. This is why these lines
        // must come after the loop.
        MBChessManManager.Instance().SetLocalUserOrder(MBChessManManager.Instance().l_ChessManRoomInfo[nMyOrderIdx].eOrder);

        MBGamePlayManager.Instance().n_RoomInfoMyIdx = nMyOrderIdx;

        int nGoldCnt = 0;
        MB_CHESSMAN nOrderFlag = MB_CHESSMAN.NULL;
        MBChessManRoomInfo goldKeyChessMan = null;
        // The second pass reads one gold-key block per entry: an own-flag, a server id, an order
        // byte, and then a count and key indexes.
        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            int nMyOwnFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            if (nMyOwnFlag == 1)
            {
                // The own-flag is updated again here. nMyOrderIdx has already been applied above,
                // so this change has no effect on SetLocalUserOrder.
                nMyOrderIdx = i;
            }
            // The server id is read only to move the cursor past it.
            int nSvrId = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);

            nOrderFlag = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            // The target entry is the one whose eOrder equals the order byte. If several entries
            // match, the last one wins.
            for (int j = 0; j < MBChessManManager.Instance().l_ChessManRoomInfo.Count; j++)
            {
                if (MBChessManManager.Instance().l_ChessManRoomInfo[j].eOrder == nOrderFlag)
                {
                    goldKeyChessMan = MBChessManManager.Instance().l_ChessManRoomInfo[j];
                }
            }
            // The count and the key bytes are read only when an entry has been found. l_goldKeyIdx
            // is replaced, not appended to.
            if (goldKeyChessMan != null)
            {
                goldKeyChessMan.l_goldKeyIdx = new List<int>();
                nGoldCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
                for (int j = 0; j < nGoldCnt; j++)
                {
                    goldKeyChessMan.l_goldKeyIdx.Add(MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos));
                }
            }

        }
        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            MBChessMan tempChessman = MBChessManManager.Instance().GetChessManByIndex(i);
            goldKeyChessMan = MBChessManManager.Instance().l_ChessManRoomInfo[i];
            // All three gold-key skills and their reserve markers are cleared first for every
            // chessman that has a skill table. Codes 101, 103 and 102 go with PRISONEXIT,
            // TRANSFERFREE and DOUBLEDICE.
            if (tempChessman != null && tempChessman.m_dIcGoldKeySkill != null)
            {
                tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.PRISONEXIT] = false;
                tempChessman.obj_UserInfo.SetPrisonExitReserve(false, 101);
                tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.TRANSFERFREE] = false;
                tempChessman.bFreePassTransfer = false;
                tempChessman.obj_UserInfo.SetPrisonExitReserve(false, 103);
                tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE] = false;
                tempChessman.bDoubleDiceNum = false;
                tempChessman.obj_UserInfo.SetPrisonExitReserve(false, 102);
            }


            // Keys are applied only when the entry at this index has keys and its order matches
            // the chessman at the same index.
            if (goldKeyChessMan.l_goldKeyIdx != null && goldKeyChessMan.l_goldKeyIdx.Count > 0 &&
                tempChessman != null && goldKeyChessMan.eOrder == tempChessman.e_Order
                && tempChessman.m_dIcGoldKeySkill != null)
            {
                if (goldKeyChessMan != null && goldKeyChessMan.l_goldKeyIdx != null)
                {
                    tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.PRISONEXIT] = false;
                    tempChessman.obj_UserInfo.SetPrisonExitReserve(false, 101);
                    tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.TRANSFERFREE] = false;
                    tempChessman.bFreePassTransfer = false;
                    tempChessman.obj_UserInfo.SetPrisonExitReserve(false, 103);
                    tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE] = false;
                    tempChessman.bDoubleDiceNum = false;
                    tempChessman.obj_UserInfo.SetPrisonExitReserve(false, 102);
                    // Each listed key turns on its skill, its flag and its reserve marker. For
                    // example, [PRISONEXIT, DOUBLEDICE] sets reserves 101 and 102 and leaves
                    // TRANSFERFREE off. Other index values are ignored.
                    for (int j = 0; j < goldKeyChessMan.l_goldKeyIdx.Count; j++)
                    {
                        int nGoldKeyIdx = goldKeyChessMan.l_goldKeyIdx[j];
                        if (nGoldKeyIdx == (int)MB_SKILL_GOLDKEY.PRISONEXIT)
                        {
                            tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.PRISONEXIT] = true;
                            tempChessman.obj_UserInfo.SetPrisonExitReserve(true, 101);
                        }
                        else if (nGoldKeyIdx == (int)MB_SKILL_GOLDKEY.TRANSFERFREE)
                        {
                            tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.TRANSFERFREE] = true;
                            tempChessman.bFreePassTransfer = true;
                            tempChessman.obj_UserInfo.SetPrisonExitReserve(true, 103);
                        }
                        else if (nGoldKeyIdx == (int)MB_SKILL_GOLDKEY.DOUBLEDICE)
                        {

                            tempChessman.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE] = true;
                            tempChessman.bDoubleDiceNum = true;
                            tempChessman.obj_UserInfo.SetPrisonExitReserve(true, 102);
                        }

                    }
                }
            }


        }
        // The land data is loaded and the load callback runs only after all player state is in
        // place.
        MBLandData.LoadLandData();
        OnLoadDataLoaded();

        // Only the rematch path moves the game into RECONNECT_LOAD here.
        MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.RECONNECT_LOAD, MB_GAME_ACTION.NONE);
    }


    /// <summary>
    /// Restores an interrupted game after reconnecting. It uses the same wire layout as the rematch
    /// variant.
    /// </summary>
    public static void ReceiveGameLastPlayRestart(MBTcpPacket obj_Packet)
    {
        int byteArrayPos = 0;
        int nReconnectYn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
        int nMyOrderIdx = 0;
        // The reconnect flag is checked first. A 0 returns to the main menu even during a rematch.
        if (nReconnectYn == 0)
        {
            MBNetworkTcpManager.Instance().Init();
            MBNetworkTcpManager.Instance().Disconnect();
            MBGlobal.Instance().SetDirectLogin(false);

            MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
            return;
        }
        // During a rematch the packet is handed over whole. The other handler parses it from
        // offset 0 again, so the local cursor is ignored.
        if (MBGlobal.Instance().ReGameStart)
        {
            ReceiveReGameLastPlayRestart(obj_Packet);
            return;
        }


        // The per-player records and the local-player choice follow the same rules as in
        // ReceiveReGameLastPlayRestart.
        MBGamePlayManager.Instance().m_nMaxTurn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);

        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            int nMyOwnFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            if (nMyOwnFlag == 1)
            {
                nMyOrderIdx = i;
            }
            MBChessManManager.Instance().l_ChessManRoomInfo[i].n_ServerId = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);

            MBChessManManager.Instance().l_ChessManRoomInfo[i].eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].nBuilingCardCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].dCash = MBUtil.GetInt64(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].dTotalMoney = MBUtil.GetInt64(obj_Packet.byte_Body, ref byteArrayPos);

            MBChessManManager.Instance().l_ChessManRoomInfo[i].byDiceLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].friendNickName = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_UERNAME_LENGTH);

            MBChessManManager.Instance().l_ChessManRoomInfo[i].friendPicURL = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_PICURL_LENGTH);
            MBChessManManager.Instance().l_ChessManRoomInfo[i].bFisrtPlay = (MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos) == 1) ? true : false;
            MBChessManManager.Instance().l_ChessManRoomInfo[i].cUserPicUrl = MBUtil.GetString(obj_Packet.byte_Body, ref byteArrayPos, MBConst.NETWORK_PICURL_LENGTH);


        }
        MBChessManManager.Instance().SetLocalUserOrder(MBChessManManager.Instance().l_ChessManRoomInfo[nMyOrderIdx].eOrder);
        MBGamePlayManager.Instance().n_RoomInfoMyIdx = nMyOrderIdx;

        int nGoldCnt = 0;
        MB_CHESSMAN nOrderFlag = MB_CHESSMAN.NULL;
        MBChessManRoomInfo goldKeyChessMan = null;
        // This pass stores each player's gold-key list but does not apply the keys to the
        // chessmen's skills.
        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            int nMyOwnFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            if (nMyOwnFlag == 1)
            {
                nMyOrderIdx = i;
            }
            int nSvrId = MBUtil.GetInt32(obj_Packet.byte_Body, ref byteArrayPos);
            nOrderFlag = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
            for (int j = 0; j < MBChessManManager.Instance().l_ChessManRoomInfo.Count; j++)
            {
                if (MBChessManManager.Instance().l_ChessManRoomInfo[j].eOrder == nOrderFlag)
                {
                    goldKeyChessMan = MBChessManManager.Instance().l_ChessManRoomInfo[j];
                }
            }
            if (goldKeyChessMan != null)
            {
                goldKeyChessMan.l_goldKeyIdx = new List<int>();
                nGoldCnt = MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos);
                for (int j = 0; j < nGoldCnt; j++)
                {
                    goldKeyChessMan.l_goldKeyIdx.Add(MBUtil.GetUInt8(obj_Packet.byte_Body, ref byteArrayPos));
                }
            }

        }

        // Unlike the rematch path, this one does not change the game state after loading.
        MBLandData.LoadLandData();
        OnLoadDataLoaded();
    }

}
