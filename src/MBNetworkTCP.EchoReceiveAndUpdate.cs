/*
 * Takes received TCP packets off a queue one per Update call and routes each to a handler by its
 * message type. It also decodes the general echo packet, whose layout is chosen by a size byte.
 * Update first sends a ping when the client is connected, no ping is outstanding and the
 * configured interval has passed since m_longPingTimer. It then copies the oldest queued packet,
 * removes it, and passes the copy through three switches in turn. ReceiveEcho reads every field
 * through one shared offset, so each branch must consume bytes in exactly the sender's order. The
 * Send_RoomEcho methods go the other way: each packs a small byte payload into a one-action list
 * and sends it as a room data echo.
 */
using System.Net.Sockets;
using UnityEngine;



//=================================================================================================================================
//=================================================================================================================================
public partial class MBNetworkTCP
{
	/// <summary>
	/// Picks the packet layout only from the size byte, checking sizes in a fixed order. If two
	/// size expressions ever give the same number, only the earlier branch runs; for example, if
	/// NETWORK_CHAT_lENGTH were 1, a size of 3 would be read as chat, not as a typed echo. Sizes
	/// that match no branch are ignored, and a null packet returns at once.
	/// </summary>
	public static void ReceiveEcho(MBTcpPacket obj_Packet)
	{
		if (obj_Packet == null)
		{
			return;
		}
		
		// Every read below shares this offset and takes it by ref, so fields must be read strictly
		// in wire order.
		int _iBodyOffsetBegin = 0;
		
		// Byte 0 of the body is skipped. The size byte that picks the layout is at index 1, so
		// every payload starts at index 2.
		_iBodyOffsetBegin += 1;
		int _sz_BodySize = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);

		if(_sz_BodySize == MBConst.NETWORK_CHAT_lENGTH + 2)
        {
			var _uid_Length = MBConst.NETWORK_CHAT_lENGTH;
			// Chat layout: byte 2 is the sender's chessman order, byte 3 the chat option, then
			// NETWORK_CHAT_lENGTH bytes of text. The size counts those two header bytes plus the
			// text.
			MB_CHESSMAN _e_OrderChat = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			int _szIcon = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);

			// Bytes are read one at a time so the shared offset ends just past the fixed-length
			// text field.
			var Bytes = new byte[_uid_Length];
			for (var i = 0; i < _uid_Length; ++i)
			{
				Bytes[i] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			}

			// Trailing NUL padding is removed after UTF-8 decoding. A message that fills the whole
			// field keeps every character.
			var _comment = System.Text.Encoding.UTF8.GetString(Bytes).TrimEnd('\0');

			// The decoded chat is shown only in the game scene or the 040 wait room; in any other
			// scene it is read and dropped.
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
			{
				var name = string.Empty;
				var chessman = MBChessManManager.Instance().GetChessManByOrder(_e_OrderChat);
				// History lines take the form "name : text". When no chessman matches the order
				// the name part is empty, so the text "hi" is stored as " : hi".
				name = string.Format("{0} : {1}", chessman != null ? chessman.str_Name : string.Empty,_comment);
				FMChatHistory.Instance().AddChat(name);

				// Text chats reuse the emoticon player with fixed icon, string and variation
				// arguments 0, 4, 0, passing the decoded text and the option byte cast to
				// FM_Chat_Option.
				MBGamePlayManager.Instance().m_SceneGame.PlayEmoTicon(0, 4, 0, _e_OrderChat, _comment, (FM_Chat_Option)((byte)_szIcon));
			}
			else if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
            {
				// The current scene state is cast to Scene040WaitRoom so its chat widget can play
				// the same bubble as the game scene.
				var wateroom = MBSceneManager.Instance().GetCurrentSceneState() as Scene040WaitRoom;
				wateroom.m_chatting.PlayEmoTicon(0, 4, 0, _e_OrderChat, _comment, (FM_Chat_Option)((byte)_szIcon));
            }
        }
		else if (_sz_BodySize == 3)
		{
			// Typed-echo layout (size 3): byte 2 is the echo type; for the select types, byte 3 is
			// a chessman order and byte 4 a selected index.
			PACKET_ECHO_TYPE _e_Type = (PACKET_ECHO_TYPE)MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);

			switch (_e_Type)
			{
				case PACKET_ECHO_TYPE.SPEED_SELECT:
					{
						// The order byte is read here only to move the offset onto the selected
						// index, which alone drives the land selection.
						MB_CHESSMAN _eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
						int         _nSelectedIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);

						MBSoundManager.Instance().PlayOneEffect("touch", false);

						MBLandManager.Instance().SpeedLandSelect(_nSelectedIdx);
						break;
					}
				case PACKET_ECHO_TYPE.SPMISSION_SELECT:
					{
						MB_CHESSMAN _eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
						int _nSelectedIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);

						MBSoundManager.Instance().PlayOneEffect("touch", false);

						MBLandManager.Instance().SPMissionLandSelect(_nSelectedIdx);
						break;
					}
				case PACKET_ECHO_TYPE.SKILL_SELECT:
					{
						MB_CHESSMAN _eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
						int         _nSelectedIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);

						MBSoundManager.Instance().PlayOneEffect("touch", false);

						MBLandManager.Instance().SkillLandSelect(_nSelectedIdx);
						break;
					}
				case PACKET_ECHO_TYPE.SKILL_SELECT_V2:
					{
						// Skill selection is applied only on the local player's turn; otherwise
						// the order byte is left unread and no state changes.
						if (MBGamePlayManager.Instance().IsMyTurn())
						{
							MB_CHESSMAN _eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);

							// Team membership below is judged against the current chessman's
							// order, not against the sender of the packet.
							var myTeam = MBGamePlayManager.Instance().GetCurrentChessMan().e_Order;
							var chessmanlist = MBChessManManager.Instance().GetChessManList();
							// Each chessman gets one outcome, tested in this order: same team as
							// the current chessman or bankrupt gives Null; the chosen order is
							// marked clicked; every other opponent is unmarked and gets Change
							// when GetNationUseSkillCnt is above 0, else None. For example, an
							// opponent with a count of 2 becomes Change and one with 0 becomes
							// None.
							for (var i = 0; i < chessmanlist.Count; ++i)
                            {
								if(MBUtil.IsSameTeam(chessmanlist[i].e_Order, myTeam))
                                {
									chessmanlist[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Null);
								}
								else if (chessmanlist[i].IsBankrupt)
								{
									chessmanlist[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Null);
								}
								else if (chessmanlist[i].e_Order == _eOrder)
								{
									chessmanlist[i].obj_UserInfo.IsClickedSkill = true;
								}
								else
                                {
									chessmanlist[i].obj_UserInfo.IsClickedSkill = false;
									var cnt = MBLandManager.Instance().GetNationUseSkillCnt(chessmanlist[i].e_Order);
									if (cnt > 0)
                                    {
										chessmanlist[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Change);
									}
									else
                                    {
										chessmanlist[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.None);
									}
                                }
							}
							// After the loop the chosen chessman is forced to Select and clicked.
							// This overrides the Null it got inside the loop if it shares the
							// current team or is bankrupt. The order must match an existing
							// chessman here, because the result is used directly.
							var chessman = MBChessManManager.Instance().GetChessManByOrder(_eOrder);
							chessman.obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Select);
							chessman.obj_UserInfo.IsClickedSkill = true;

							// The skill view is built from the chosen chessman's own nation skill
							// list.
							MBLandManager.Instance().SetNationSkillView(MBLandManager.Instance().GetNationSKillList(_eOrder), _eOrder);
						}

						break;
					}
			}
		}
		else if (_sz_BodySize == 1)
        {
			// Skip layout (size 1): byte 2 equal to exactly 1 turns effect skipping on; any other
			// value, including 2, turns it off.
			var isSkipped = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin) == 1;
			MBGamePlayManager.Instance().m_SceneGame.SkipEffect = isSkipped;
		}
		else if(_sz_BodySize == 5)
        {
			// Emoticon layout (size 5): bytes 2 to 6 are icon index, string index, variation,
			// chessman order and chat option, in that order. No text is carried, so an empty
			// string is passed on.
			int _nIconIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			int _nStringIdx = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			int _nVariation = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			MB_CHESSMAN _eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			int   _szIcon       = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
			{
				MBGamePlayManager.Instance().m_SceneGame.PlayEmoTicon(_nIconIdx, _nStringIdx, _nVariation, _eOrder, string.Empty, (FM_Chat_Option)((byte)_szIcon));
			}
			else if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
            {
				var wateroom = MBSceneManager.Instance().GetCurrentSceneState() as Scene040WaitRoom;
				wateroom.m_chatting.PlayEmoTicon(_nIconIdx, _nStringIdx, _nVariation, _eOrder, string.Empty, (FM_Chat_Option)((byte)_szIcon));
            }
		}
		else if(_sz_BodySize == MBConst.NETWORK_UID_LENGTH+1)
		{//코멘트 브로드 케스팅
			// Room comment layout: byte 2 is the user order, then NETWORK_UID_LENGTH bytes of
			// text. The text field uses the UID length, so a comment can be at most that many
			// bytes.
			var _uid_Length = MBConst.NETWORK_UID_LENGTH;
			int _userOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			
			var Bytes = new byte[_uid_Length];
			for(var i = 0; i < _uid_Length; ++i)
            {
				Bytes[i] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			}

			var _comment = System.Text.Encoding.UTF8.GetString(Bytes).TrimEnd('\0');
			// Comments are delivered only in the 012 wait room; elsewhere they are decoded and
			// dropped.
			if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
            {
				var wateroom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
				wateroom.RecieveRoomCommEcho(_comment, _userOrder);
			}
		}
		else if(_sz_BodySize == MBConst.NETWORK_UID_LENGTH + 2)
		{//채팅 온오프 
			// Chat on/off layout: byte 2 is the user order, byte 3 the flag, then
			// NETWORK_UID_LENGTH bytes of user id. It is one byte longer than the comment layout,
			// which is the only thing the size check uses to tell them apart.
			var _uid_Length = MBConst.NETWORK_UID_LENGTH;
			int _userOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			// Any nonzero flag byte counts as on, so 1 and 2 both enable chat.
			bool _isOn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin) > 0;

			var Bytes = new byte[_uid_Length];
			for (var i = 0; i < _uid_Length; ++i)
			{
				Bytes[i] = MBUtil.GetUInt8(obj_Packet.byte_Body, ref _iBodyOffsetBegin);
			}

			var _uid = System.Text.Encoding.UTF8.GetString(Bytes).TrimEnd('\0');
			// The flag is stored against the user id before any scene check, so it is kept even
			// when no UI gets refreshed.
			MBChessManManager.Instance().SetChattingOnInfo(_uid, _isOn);
			if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
            {
				// In the game scene the chat toggles are refreshed only outside the RESULT state,
				// and only when the chat widget exists.
				if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.RESULT)
				{
                    if (MBGamePlayManager.Instance().m_SceneGame.m_chat != null)
                    {
                        MBGamePlayManager.Instance().m_SceneGame.m_chat.SetGameUserInfoChatOnOff();
                    }
				}
			}
			else if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
            {
				var wateroom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
				wateroom.RecieveRoomCommEcho_ChatOnOff(_uid, _userOrder, _isOn);
			}
		}
	}
	
	/// <summary>
	/// Returns a new packet with the four header fields copied and its own body array holding the
	/// same bytes, so later writes to the source body do not show in the copy. A null body is left
	/// as the MBTcpPacket constructor sets it, and a null source throws NullReferenceException on
	/// the first field read.
	/// </summary>
	static public MBTcpPacket CopyPacket(MBTcpPacket _sourcePacket)
	{
		MBTcpPacket _newPacket = new MBTcpPacket();
		_newPacket.ui16_Length   = _sourcePacket.ui16_Length;
		_newPacket.ui8_Version   = _sourcePacket.ui8_Version;
		_newPacket.e_Type        = _sourcePacket.e_Type;
		_newPacket.ui8_Reserved  = _sourcePacket.ui8_Reserved;
		
		if (_sourcePacket.byte_Body != null)
		{
			int _iBodyLength      = _sourcePacket.byte_Body.Length;
			_newPacket.byte_Body  = new byte[_iBodyLength];
			for (int i = 0; i < _iBodyLength; i++)
			{
				_newPacket.byte_Body[i] = _sourcePacket.byte_Body[i];
			}
		}
		
		return _newPacket;
	}
	
	//=======================================================================
	//=======================================================================
	public static void Update()
	{
		// A ping is sent only when the client is connected, m_longPingSendedTime is negative and
		// m_enablePing is false. The elapsed-time check below must also pass.
		if (MBNetworkTcpManager.Instance().IsTcpClientConnect() == true)
		{
			if (MBNetworkTcpManager.Instance().m_longPingSendedTime < 0)
			{
				if (m_enablePing == false)
				{
					// DateTime ticks are 100 ns, so the duration in seconds is multiplied by
					// 10,000,000. For example, a duration of 5 needs a delta of at least
					// 50,000,000 ticks since m_longPingTimer.
					long _deltaTime = System.DateTime.Now.Ticks - MBNetworkTCP.m_longPingTimer;
					if (_deltaTime >= ((MBConst.NETWORK_TCP_PING_DURATION * 10000000L)))
					{
						SendPing();
					}
				}
			}
		}
		
		// At most one packet is handled per call. With an empty queue, the call ends after the
		// ping check.
		if (l_RecvedPacket.Count == 0)
		{
			return;
		}
		
		// The oldest packet is copied before it is removed, so handlers work on the copy and never
		// on the queued object.
		MBTcpPacket _obj_Packet = MBNetworkTCP.CopyPacket(l_RecvedPacket[0]);
		
		if (l_RecvedPacket.Count > 0)
		{
			l_RecvedPacket.RemoveAt(0);
		}
		
		// Every type except room data echoes is logged with the real time since startup.
		if (_obj_Packet.e_Type != MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO)
		{
			Debug.LogWarning("================= RecvPacket : " + _obj_Packet.e_Type + " :: " + Time.realtimeSinceStartup);
		}

        // The type is tested against three switches in turn. A type with no case in any of them is
        // discarded with no handler run.
        switch (_obj_Packet.e_Type)
		{
			case MB_TCP_MSG_TYPE.COMM_CONNECT:
					ReceiveComConnect(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_PING:
					MBNetworkTCP.ReceivePing(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_DISCONNECT:
					MBNetworkTCP.ReceiveDisconnect(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_ERROR:
					MBNetworkTCP.ReceiveError(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ZOMBIE:
					MBNetworkTCP.ReceiveZombie(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_JOIN_ROOM:
					MBNetworkTCP.ReceiveJoinRoom_V2(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_LAST_PLAY:
					MBNetworkTCP.ReceiveLastPlay(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_EXIT_ROOM:
					MBNetworkTCP.ReceiveExitRoom(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_GAMESTART:
					MBNetworkTCP.ReceiveGameStart(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_LAST_PLAY_RESTART:
					MBNetworkTCP.ReceiveGameLastPlayRestart(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_USER_CARD_DECK:
					MBNetworkTCP.ReceiveCardInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_LAST_CARD_DECK:
					MBNetworkTCP.ReceiveLastCardInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_INFO:
					MBNetworkTCP.ReceiveRoomInfo(_obj_Packet);
					break;

			
			case MB_TCP_MSG_TYPE.COMM_ROOM_INFOV2:
					MBNetworkTCP.ReceiveRoomInfoV2(_obj_Packet);
					break;
			
			

			case MB_TCP_MSG_TYPE.COMM_ROOM_INGAME_START:
					MBNetworkTCP.ReceiveIngameStart(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_ROOM_EXIT_OTHER:
					MBNetworkTCP.ReceiveRoomExitOther(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_ROOM_SELECT_FIRST:
					MBNetworkTCP.ReceiveSelectFirst(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_ROOM_GAME_END:
					// 누가 나갔거나 했을 때 알려 주지 않아도 됨.
					// 온전한 게임이 끝났을 때 게임 결과는 다른 패킷으로 온다
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO:
					MBNetworkTCP.ReceiveRoomEcho(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_ECHO:
					MBNetworkTCP.ReceiveEcho(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_GAME_LAND_INFO:
					MBNetworkTCP.ReceiveGameLandInfo(_obj_Packet);
					break;
			
			case MB_TCP_MSG_TYPE.COMM_GAME_LAND_EVENT:
					MBNetworkTCP.ReceiveEventLand(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_KICK_USER:
					MBNetworkTCP.ReceiveRoomKickUser(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_BONUS_REWARD:
					MBNetworkTCP.ReceiveGameEndReward(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_BONUS_REWARD_SELECT:
					MBNetworkTCP.ReceiveGameEndRewardSelect(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_BONUS_REWARD_ITEM:
					MBNetworkTCP.ReceiveBonusRewardItem(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_BONUS_REWARD_ADD_TICKET:
					RecvGameBonusRewardAddTicket(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_BUY_ITEM:
					RecvRoomBuyItem(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_ITEM_REPURCHASE:
					RecvRoomItemRepurchase(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_ITEM_FREE:
					RecvRoomItemFree(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_CHAT_INFO:
					RecvRoomChatInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_GET_ROUND_KEY:
					RecvGetRoundKey(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_AUTOPLAY_CHANGE:
					RecvGameAutoPlayChange(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_ALL_LAND_INFO:
					RecvGameAllLandInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_ALL_LAND_INFO_NATIONITEM:
					RecvGameAllLandNationSkill(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_COMPETITION_MATCH_CANCEL:
					RecvCompetitionCancel(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_ALL_LAND_INFO_DETAIL:
					RecvGameAllLandInfoDeTail(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_EXIT:
					RecvBankruptGameExit(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_FRIEND_LIST:
					RecvRoomInviteFriendList(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_OPEN_STATUS_CHANGE:
					RecvRoomOpenStatChange(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_REQ:
					RecvInviteRequest(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_RES:
					RecvInviteRespond(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_HOST_MOVE_SLOT_REQ:
				RecvHostMoveSlot(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_GAME_USER_INFO:
					ReceiveUserInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_SPECIAL_LAND_INFO:
					ReceiveEventLandInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_SPECIAL_LAND_INFO_NEW:
					ReceiveEventLandInfoNew(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_RE_WAIT_ROOM:
					ReceiveReWaitInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_DAY_EVENT:
					ReceiveEventInfo(_obj_Packet);
					break;
			case MB_TCP_MSG_TYPE.COMM_GAME_CHECK_START:
					ReceiveStartCheck(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_RESULT_REWORD_BD_PACK:
					ReceiveGameResultRewardCardPack(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_USER_BD_LIST:
					ReceiveGameUserDBList(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_USER_INFO_NOT_HAVE:
					ReceiveNotGameRoom(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_SLOT_DEFALT_LIST:
					ReceiveSlotReelList(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_CHANGE_TEAM:
					ReceiveChangeTeam(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_DUPLICATE_PLAYER:
					// A duplicate-player notice calls Init and then Disconnect if still connected,
					// sets m_bDuplecate, and shows a one-button popup whose button quits the
					// application.
					if (MBNetworkTcpManager.Instance().IsConnected())
					{
						MBNetworkTcpManager.Instance().Init();
						MBNetworkTcpManager.Instance().Disconnect();
					}
					MBGamePlayManager.Instance().m_bDuplecate = true;
					MBBasicBtn1Popup obj_Popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_session_error_title, MBText.http_session_error, true);
					obj_Popup.m_onBtn0 = () =>
					{
						Application.Quit();
					};
					break;

			case MB_TCP_MSG_TYPE.COMM_WAITROOM_USER_INFO:
					ReceiveUserInfoInWaitRoom(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_END_WAIT_BAN:
					ReceiveUserRoomBAn(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_RESTART_LADDER_INFO:
					ReceiveLadderInfo(_obj_Packet);
					break;

			// This type goes to ReceiveLadderInfo, the same handler as COMM_RESTART_LADDER_INFO.
			case MB_TCP_MSG_TYPE.COMM_GAME_USER_SET_GAGETIME:
					ReceiveLadderInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_CANCEL:
					RecvInviteCancel(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_GAGE_TIMEOUT:
					ReceiveActionPass(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_MATCHING_FORCEJOIN:
					ReceiveForceJoin(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_USER_IS_AI:
					ReceiveUserIsAi(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_EXIT_TIMEOUT:
					ReceiveTimeOut(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_ROOMITEM_BUFF:
					ReceiveRoomItemBuff(_obj_Packet);
					break;
		}
		switch (_obj_Packet.e_Type)
		{

			case MB_TCP_MSG_TYPE.COMM_COMPETITION_ORDER_INFO:
					ReceiveCompetitionOrderInfo(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_COMPETITION_ORDER_RESULT:
					ReceiveCompetitionResult(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_TIME_OVER_SEC:
					ReceiveComepetitonRemainTime(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_USER_INFO_V2:
					ReceiveUserInfoV2(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_WAITROOM_USER_INFO_V2:
					ReceiveUserInfoInWaitRoomV2(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_GAME_LAND_INFO_DETAIL:
					ReceiveCommGameLandInfoDetail(_obj_Packet);
					break;

			case MB_TCP_MSG_TYPE.COMM_HUD_SKILL_INFO:

					// HUD skill info is handled only when TEST_OPTION is set; otherwise the packet
					// is dropped.
					if (MBBuildSetting.TEST_OPTION)
					{
						ReceiveHudSkillInfo(_obj_Packet);
					}
					break;

			case MB_TCP_MSG_TYPE.COMM_ORDER_SYNC:
					ReceiveOrderSync(_obj_Packet);
					break;
			case MB_TCP_MSG_TYPE.COMM_MATCHING_ROOM:
				ReceiveS2MaTching(_obj_Packet);
				break;
			
		}
		switch (_obj_Packet.e_Type)
		{
			case MB_TCP_MSG_TYPE.COMM_MATCHING_CANCEL:
				ReceiveS2MaTchCancel(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_MATCHING_TEAM_INFO_S2:
				ReceiveMatchingTeamInfo(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_MATCHING_INVITE_RES_S2:
				ReceiveIviteResS2(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_SIZE_CHANGE:
				ReceiveSizeChange(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_MATCHING_INFO_CHANGE_S2:
				ReceiveMatchingChangeInfo(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_REGAME_SELECT_S2:
				ReceiveRegameSelect(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_REGAME_INFO_S2:
				ReceiveRegameInfo(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_REGAME_STATUS_S2:
				ReceiveStauts(_obj_Packet);
				break;

			case MB_TCP_MSG_TYPE.COMM_ROOM_CHANGE_HOST:
				ReceiveHostChange(_obj_Packet);
				break;
			
			case MB_TCP_MSG_TYPE.COMM_FRIENDLY_ROOM:
				ReceiveFriendlyRoom(_obj_Packet);
				break;
			
			case MB_TCP_MSG_TYPE.COMM_COMPETITION_ROOM:
				ReceiveCompetitonRoom(_obj_Packet);
				break;
		}
	}
	
	//=======================================================================
	//=======================================================================
	public static void Send_RoomEcho_SelectOrder(MB_CHESSMAN eOrder, int nSelectedIdx = 0)
	{
		// Order selection is sent only while the game state is GAME_START. Both payload bytes are
		// cut to their low 8 bits, so an index of 300 goes out as 44.
		if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.GAME_START)
		{
			return;
		}
		
		byte[] _bytes      = new byte[2];
		_bytes[0]          = (byte)(int)eOrder;
		_bytes[1]          = (byte)nSelectedIdx;
		
		// Every sender here wraps a single action in an MBActionList built with true, then sends
		// it as COMM_ROOM_DATA_ECHO.
		MBActionList _obj_ActionList = new MBActionList(new MBAction(MB_GAME_ACTION.SELECT_ORDER, _bytes), true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	/// <summary>
	/// Reports that loading is done by sending the local room index as a single byte.
	/// </summary>
	public static void Send_RoomEcho_LoadFinished()
	{
		byte[] _bytes      = new byte[1];
		_bytes[0]          = (byte)MBGamePlayManager.Instance().n_RoomInfoMyIdx;
		
		MBActionList _obj_ActionList = new MBActionList(new MBAction(MB_GAME_ACTION.LOAD_FINISHED, _bytes), true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	/// <summary>
	/// The payload is the local user's order followed by the number; each is truncated to one byte,
	/// so values above 255 wrap.
	/// </summary>
	public static void Send_RoomEcho_BlockNumber(int n_Number)
	{
		byte[] _bytes      = new byte[2];
		_bytes[0]          = (byte)MBChessManManager.Instance().e_LocalUserOrder;
		_bytes[1]          = (byte)n_Number;
		
		MBActionList _obj_ActionList = new MBActionList(new MBAction(MB_GAME_ACTION.BLOCK_NUMBER, _bytes), true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	//=======================================================================
	public static void Send_RoomEcho_TurnStart(MB_CHESSMAN eOrder)
	{
		// The turn-start payload is one byte holding the given order, and each send is logged with
		// that order.
		Debug.LogWarning("##### SendTurnStart ### : " + eOrder);
		MBAction _obj_Action         = new MBAction(1);
		_obj_Action.e_Type           = MB_GAME_ACTION.TURN_START;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	//=======================================================================
	public static void Send_RoomEcho_LandOpenFinished()
	{
		// Uses the same one-byte room-index payload as the load-finished echo, but tagged
		// LAND_OPEN_FINISHED.
		byte[] _bytes      = new byte[1];
		_bytes[0]          = (byte)MBGamePlayManager.Instance().n_RoomInfoMyIdx;
		
		MBActionList _obj_ActionList = new MBActionList(new MBAction(MB_GAME_ACTION.LAND_OPEN_FINISHED, _bytes), true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	public static void Send_RoomEcho_LandArrivalOthersToMineSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
	{
		// The land arrival choices share one three-byte layout: order, selected index, then land
		// id.
		MBAction _obj_Action         = new MBAction(3);
		_obj_Action.e_Type           = MB_GAME_ACTION.LAND_ARRIVAL_OTHERS_TO_MINE_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nSelectIdx;
		_obj_Action.byte_Data[2]     = (byte)nLandId;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	/// <summary>
	/// Allocates three payload bytes but fills only the order and the selected index.
	/// </summary>
	public static void Send_RoomEcho_GoldKeyPassSelect(MB_CHESSMAN eOrder, int nSelectIdx)
	{
		MBAction _obj_Action         = new MBAction(3);
		_obj_Action.e_Type           = MB_GAME_ACTION.GOLDKEY_FREE_PASSAGE_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nSelectIdx;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	public static void Send_RoomEcho_LandArrivalMyLandBuildSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
	{
		// Uses the shared three-byte land arrival layout, tagged for the building choice on the
		// player's own land.
		MBAction _obj_Action         = new MBAction(3);
		_obj_Action.e_Type           = MB_GAME_ACTION.LAND_ARRIVAL_MINE_BUILDING_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nSelectIdx;
		_obj_Action.byte_Data[2]     = (byte)nLandId;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	public static void Send_RoomEcho_LandArrivalOlympicSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
	{
		// Uses the shared three-byte land arrival layout, tagged LAND_ARRIVAL_OLYMPIC_SELECT.
		MBAction _obj_Action         = new MBAction(3);
		_obj_Action.e_Type           = MB_GAME_ACTION.LAND_ARRIVAL_OLYMPIC_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nSelectIdx;
		_obj_Action.byte_Data[2]     = (byte)nLandId;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	public static void Send_RoomEcho_LandArrivalStartSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
	{
		// Uses the shared three-byte land arrival layout, tagged LAND_ARRIVAL_START_SELECT.
		MBAction _obj_Action         = new MBAction(3);
		_obj_Action.e_Type           = MB_GAME_ACTION.LAND_ARRIVAL_START_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nSelectIdx;
		_obj_Action.byte_Data[2]     = (byte)nLandId;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	public static void Send_RoomEcho_TravelSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
	{
		// The payload is eleven bytes, with order, selected index and land id in the first three.
		MBAction _obj_Action         = new MBAction(11);
		_obj_Action.e_Type           = MB_GAME_ACTION.TRAVEL_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nSelectIdx;
		_obj_Action.byte_Data[2]     = (byte)nLandId;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}

	//=======================================================================
	public static void Send_RoomEcho_SpeedSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
	{
		// The state is set to NULL before sending. A second call during the same selection
		// therefore finds the state no longer SPEED_SELECT and returns without sending again. Byte
		// 1 carries nLandId.
		if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.SPEED_SELECT)
		{
			return;
		}
		
		MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
		MBAction _obj_Action         = new MBAction(10);
		_obj_Action.e_Type           = MB_GAME_ACTION.SPEED_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nLandId;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}

	/// <summary>
	/// Guarded like the speed select: the state must be SPECIAL_MISSION_SELECT and is reset to NULL
	/// before sending. The payload is order, mission id and land id.
	/// </summary>
	public static void Send_RoomEcho_SPMissionSelect(MB_CHESSMAN eOrder, int nMissionId, int nLandId)
	{
		if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.SPECIAL_MISSION_SELECT)
		{
			return;
		}

		MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
		MBAction _obj_Action = new MBAction(3);
		_obj_Action.e_Type = MB_GAME_ACTION.SPECIAL_MISSION_SELECT;
		_obj_Action.byte_Data[0] = (byte)(int)eOrder;
		_obj_Action.byte_Data[1] = (byte)nMissionId;
		_obj_Action.byte_Data[2] = (byte)nLandId;

		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
	
	//=======================================================================
	public static void Send_RoomEcho_OrderSelectReady(int nWaitPos)
	{
		// IsGamePlayReady is set before the send; the single payload byte is the wait position.
		MBGamePlayManager.Instance().IsGamePlayReady = true;
		MBAction _obj_Action          = new MBAction(1);
		_obj_Action.e_Type            = MB_GAME_ACTION.ORDER_SHUFFLE_FINISHED;
		_obj_Action.byte_Data[0]      = (byte)nWaitPos;
		
		MBActionList _obj_ActionList  = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}

	//=======================================================================
	public static void Send_RoomEcho_LandPrisonSelect(MB_CHESSMAN eOrder, int nSelectIdx)
	{
		// Two-byte payload of order and selected index, tagged PRISON_EXIT_SELECT.
		MBAction _obj_Action         = new MBAction(2);
		_obj_Action.e_Type           = MB_GAME_ACTION.PRISON_EXIT_SELECT;
		_obj_Action.byte_Data[0]     = (byte)(int)eOrder;
		_obj_Action.byte_Data[1]     = (byte)nSelectIdx;
		
		MBActionList _obj_ActionList = new MBActionList(_obj_Action, true);
		MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.COMM_ROOM_DATA_ECHO, _obj_ActionList);
	}
}
