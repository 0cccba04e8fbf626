/*
 * Builds and sends the client's in-room echo actions, and dispatches the echo actions that come
 * back from the server. Each sender packs one MBAction with a fixed action type and a small byte
 * payload. The payload is mostly the player order, a selection index and a land id, each narrowed
 * to a byte. The sender wraps the action in an MBActionList and hands it to MBNetworkTcpManager as
 * MSG_CLIENT_ECHO. ReceiveRoomEcho pops every action from an incoming packet, handles loading,
 * turn-order and land-setup actions at once, and queues each action type without its own case on
 * MBGamePlayManager. Static fields hold the server user index, land-data progress and ping state,
 * and small data classes at the end carry received byte buffers and an async state.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using SampleClassLibrary;

public partial class MBNetworkTCP
{
    public enum FM_ECHO_TYPE
    {
        CHEAT       = 1,
        EMOTICON    = 5,
    }

    /// <summary>
    /// Every non-zero member is a distinct single bit (1, 2, 4, 8), so several can be OR-ed into
    /// one mask. For example, Normal | Speed gives 3. The zero member has no bit set, so it cannot
    /// be tested as a bit.
    /// </summary>
    public enum FM_MATCHING_ROOM_TYPE
    {
        Random  = 0,
        Normal  = 1,
        Speed   = 2,
        Etc     = 4,
        Etc2    = 8,
    }

    /// <summary>
    /// Same bit layout as the room type: each non-zero member is one bit, and NoLimit is zero,
    /// meaning no bit is set.
    /// </summary>
    public enum FM_MATCHING_MONEY_TYPE
    {
        NoLimit  = 0,
        MoneyType1 = 1,
        MoneyType2 = 2,
        MoneyType3 = 4,
        MoneyType4 = 8,
    }

    private static int      m_nRoomInfoRetryCnt     = 0;
    public  static bool     m_bTcpChangeScene       = false;
    /// <summary>
    /// The tick count is taken once, when the class is first initialised, not when a ping is sent.
    /// Code that measures time from it sees the time since that first use until something stores a
    /// new value.
    /// </summary>
    public static long      m_longPingTimer         = System.DateTime.Now.Ticks;
    public static bool      m_enablePing            = false;

    // SERVER //
    // 유저 서버 인덱스.
    public static int               n_UserServerId              = -1;
    /// <summary>
    /// Moves to FINISHED when a LAND_DATA echo has been written onto the lands in ReceiveRoomEcho.
    /// </summary>
    public static MB_LAND_DATA_STATE e_LandDataState            = MB_LAND_DATA_STATE.NULL;
   
    // Recv Temp 패킷 리스트
    public static List<MBTcpPacket> l_RecvedPacket              = new List<MBTcpPacket>();


    /// <summary>
    /// Payload is 3 bytes: player order, building skill card and land id. Like every sender here,
    /// it narrows ints and enums with a plain (byte) cast, so a value above 255 wraps silently; for
    /// example, land id 300 goes out as 44.
    /// </summary>
    public static void Send_RoomEcho_BuildSkillSelect(MB_CHESSMAN eOrder, GAME_SKILL_BUILDING_CARD BuildingSkill, int nLandId)
    {
        MBAction objPacketAction    = new MBAction(3);
        objPacketAction.e_Type      = MB_GAME_ACTION.BD_SKILL_USER_LAND_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)BuildingSkill;
        objPacketAction.byte_Data[2] = (byte)nLandId;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    /// <summary>
    /// Payload is 4 bytes: order, land id, selection index and a 0/1 flag. The flag is 1 only when
    /// MBGamePlayManager.LinkBuyLand is true at the moment of sending; otherwise it stays 0.
    /// </summary>
    public static void Send_RoomEcho_LandBuySelect(MB_CHESSMAN eOrder, int nLandId, int nSelectIdx)
    {
        MBAction objPacketAction    = new MBAction(4);
        objPacketAction.e_Type      = MB_GAME_ACTION.LAND_ARRIVAL_NO_OWNER_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nLandId;
        objPacketAction.byte_Data[2] = (byte)nSelectIdx;
        int nUseTileImprove = 0;
        if(MBGamePlayManager.Instance().LinkBuyLand)
        {
            nUseTileImprove = MBGamePlayManager.Instance().LinkBuyLand ? 1 : 0;
        }
        objPacketAction.byte_Data[3] = (byte)nUseTileImprove;   // 땅 증축권 사용여부
        Debug.Log1("LAND_ARRIVAL_NO_OWNER_SELECT:::::::::::::::::::::::::::::::");
        Debug.Log1("objRetAction.byte_Data[3] : " + objPacketAction.byte_Data[3]);

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_LandArrivalOthersSellSelect(MB_CHESSMAN eOrder, int nSelectIdx)
    {
        // The land colour change is made before the payload is built. The sell list is read while
        // building it and is reset only after Send, so the list must not be cleared earlier.
        MBChessMan chess_man = MBChessManManager.Instance().GetChessManByOrder(eOrder);
        MBLandManager.Instance().ChangeLandColorExceptChessMans(chess_man.e_Order, true, false, true, false);
        // Land ids are appended only when the selection index is 1. For example, selecting 1 with
        // three lands marked for sale gives a 7-byte payload with the ids at bytes 4 to 6. Any
        // other index sends just the 4 header bytes with a count of 0.
        int nSellLandCnt = (nSelectIdx == 1) ? chess_man.GetSellLandList().Count : 0;

        MBAction objPacketAction    = new MBAction(4 + nSellLandCnt);
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nSelectIdx;
        objPacketAction.byte_Data[2] = chess_man.m_byLandRemain;
        objPacketAction.byte_Data[3] = (byte)nSellLandCnt;
        for (int i = 0; i < nSellLandCnt; ++i)
            objPacketAction.byte_Data[4 + i] = (byte)chess_man.GetSellLandList()[i].n_Id;
        objPacketAction.e_Type      = MB_GAME_ACTION.LAND_ARRIVAL_OTHERS_SELL_SELECT;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);

        chess_man.InitLandSellList();
    }

    /// <summary>
    /// Payload is 3 bytes: order, selection index and target land id.
    /// </summary>
    public static void Send_RoomEcho_GoldKeyMoveSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
    {
        MBAction objPacketAction = new MBAction(3);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_MOVE_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nSelectIdx;
        objPacketAction.byte_Data[2] = (byte)nLandId;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    // 명절카드 사용 액션 보내기
    public static void Send_RoomEcho_GoldKeyMoveFestivalSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
    {
        // Same 3-byte layout as GoldKeyMoveSelect, sent under the festival action type.
        MBAction objPacketAction = new MBAction(3);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_MOVE_FESTIVAL_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nSelectIdx;
        objPacketAction.byte_Data[2] = (byte)nLandId;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_GoldKeyOpenSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId)
    {
        // Same 3-byte order, selection and land layout as the other gold-key selections.
        MBAction objPacketAction = new MBAction(3);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_LAND_OPEN_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nSelectIdx;
        objPacketAction.byte_Data[2] = (byte)nLandId;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }    

    public static void Send_RoomEcho_GoldKeyOthersLandBuySaleSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nLandId, int nSaleValue = 100)
    {
        // Only order, selection index and land id are written; the payload stays at 3 bytes.
        MBAction objPacketAction = new MBAction(3);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nSelectIdx;
        objPacketAction.byte_Data[2] = (byte)nLandId;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }    

    /// <summary>
    /// Payload is 4 bytes taken straight from ints: order, lucky id, selection and land id. Each
    /// one wraps above 255.
    /// </summary>
    public static void Send_RoomEcho_LuckySelect(int _nOrder, int _nLuckyId, int _nSelect, int _nLandid)
    {
        MBAction objPacketAction = new MBAction(4);
        objPacketAction.e_Type = MB_GAME_ACTION.LUCKY_SELECT;
        objPacketAction.byte_Data[0] = (byte)_nOrder;
        objPacketAction.byte_Data[1] = (byte)_nLuckyId;
        objPacketAction.byte_Data[2] = (byte)_nSelect;
        objPacketAction.byte_Data[3] = (byte)_nLandid;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_GoldKeySelect(int _nOrder, int _nGoldkeyId, int _nSelect, int _nLandid)
    {
        // Same 4-byte layout as LuckySelect, with the gold-key id in byte 1.
        MBAction objPacketAction = new MBAction(4);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_SELECT_NATION;
        objPacketAction.byte_Data[0] = (byte)_nOrder;
        objPacketAction.byte_Data[1] = (byte)_nGoldkeyId;
        objPacketAction.byte_Data[2] = (byte)_nSelect;
        objPacketAction.byte_Data[3] = (byte)_nLandid;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }
    
    public static void Send_RoomEcho_GoldKeyPreSelect(int nGoldkeyIdx, MB_CHESSMAN eOrder, int preSelect, int nLandId, int nOption, int nLucky = 0)
    {
        // Unlike most senders here, byte 0 is the gold-key index and the player order comes
        // second. The receiver must read this 6-byte layout in that order. nLucky defaults to 0
        // when the caller leaves it out.
        MBAction objPacketAction = new MBAction(6);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_PREV_SELECT;
        objPacketAction.byte_Data[0] = (byte)nGoldkeyIdx;
        objPacketAction.byte_Data[1] = (byte)eOrder;
        objPacketAction.byte_Data[2] = (byte)preSelect;
        objPacketAction.byte_Data[3] = (byte)nLandId;
        objPacketAction.byte_Data[4] = (byte)nOption;     // Option
        objPacketAction.byte_Data[5] = (byte)nLucky;      // 럭키 선구매 

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    // GameRule 10.06.00. 커플랜드에서 사용할 TempData
    public static void SendTempData()
    {        
        // The action is sized to 5 bytes, but no byte is written here, so the payload is whatever
        // MBAction(5) holds after construction.
        MBAction objPacketAction = new MBAction(5);
        objPacketAction.e_Type = MB_GAME_ACTION.COUPLE_PAYFOR_SELECTING;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    // GameRule 10.06.00. 커플랜드에서 사용할 데이터 전송
    public static void Send_RoomEcho_CouplePayForSelect(int nSelect)
    {
        // The single byte carries only the selection; no player order is sent with it.
        MBAction objPacketAction = new MBAction(1);
        objPacketAction.e_Type = MB_GAME_ACTION.COUPLE_PAYFOR_SELECT;
        objPacketAction.byte_Data[0] = (byte)nSelect;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    
    }

    public static void Send_RoomEcho_SKillSelectV2(MB_CHESSMAN eOrder, int nSelectIdx, MB_CHESSMAN nTargetOwner, int nTargetLandId)
    {
        byte _nOrder;
        byte _nTargetOrder;
        
        // NULL and MAX are not real players, so both are sent as 255 instead of their enum values.
        // The same rule is applied to the target owner below.
        if (eOrder == MB_CHESSMAN.NULL || eOrder == MB_CHESSMAN.MAX)
            _nOrder = 255;
        else
            _nOrder = (byte)eOrder;

        if (nTargetOwner == MB_CHESSMAN.NULL || nTargetOwner == MB_CHESSMAN.MAX)
            _nTargetOrder = 255;
        else
            _nTargetOrder = (byte)nTargetOwner;        

        MBAction objPacketAction = new MBAction(4);
        objPacketAction.e_Type = MB_GAME_ACTION.LANDITEM_SELECT_V2;
        objPacketAction.byte_Data[0] = _nOrder;
        objPacketAction.byte_Data[1] = (byte)nSelectIdx;
        objPacketAction.byte_Data[2] = _nTargetOrder;
        objPacketAction.byte_Data[3] = (byte)nTargetLandId;
        // The main skill index is reset to 0 as part of sending, before the network call, whatever
        // the selection was.
        MBGamePlayManager.Instance().m_nMainSKillIdx = 0;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_LandItemSelect(MB_CHESSMAN eOrder, int nSelect, int nLandIdx, int nSkillIdx)
    {
        // BitConverter.GetBytes on an int always returns 4 bytes, so this action is 7 bytes long:
        // order, selection, land index, then the skill index.
        byte[] byteSkillIdx = BitConverter.GetBytes(nSkillIdx);

        MBAction objPacketAction = new MBAction(3 + byteSkillIdx.Length);
        objPacketAction.e_Type = MB_GAME_ACTION.LANDITEM_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nSelect;
        objPacketAction.byte_Data[2] = (byte)nLandIdx;        
        // On little-endian hosts the bytes are reversed, so the skill index always goes out
        // big-endian. For example, 258 comes from GetBytes as 02 01 00 00 and is sent as 00 00 01
        // 02 in bytes 3 to 6.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteSkillIdx);    //Network Data Change

        for (int i = 0; i < byteSkillIdx.Length; i++)
        {
            objPacketAction.byte_Data[3 + i] = byteSkillIdx[i];
        }

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_GoldKeyInviteSelect(MB_CHESSMAN eOrder, MB_CHESSMAN eTargetOrder)
    {
        // Payload is 2 bytes: the acting player's order and the target player's order.
        MBAction objPacketAction = new MBAction(2);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_GOLDKEY_MYLAND_INVITE_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)eTargetOrder;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_GoldKeyExchangeOthersSelect(MB_CHESSMAN eOrder, int nSelectIdx, int nMineLandId, int nOtherLandId)
    {
        // Payload is 4 bytes: order, selection index, the land given up and the other player's
        // land.
        MBAction objPacketAction = new MBAction(4);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_EXCHANGE_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nSelectIdx;
        objPacketAction.byte_Data[2] = (byte)nMineLandId;
        objPacketAction.byte_Data[3] = (byte)nOtherLandId;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_GoldKeyKingkongSelect(MB_CHESSMAN eOrder, int nLandId)
    {
        MBAction objPacketAction = new MBAction(3);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_KINGKONG_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)nLandId;
        // The third byte is not a parameter. It is read from MBTestServerDataManager.testBuildType
        // at the moment of sending.
        objPacketAction.byte_Data[2] = (byte)MBTestServerDataManager.Instance().testBuildType;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_BuildingRefillSelect(MB_CHESSMAN eOrder, bool bRefill)
    {
        MBAction objPacketAction = new MBAction(2);
        objPacketAction.e_Type = MB_GAME_ACTION.BUILDING_REFILL_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        // The bool goes out as 1 for true and 0 for false in byte 1.
        if (bRefill)
            objPacketAction.byte_Data[1] = 1;
        else
            objPacketAction.byte_Data[1] = 0;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_GoldKeyThrowBuilding(MB_CHESSMAN eOrder, MB_CHESSMAN eTargetOrder)
    {
        // Payload is 2 bytes: the acting player's order and the target player's order.
        MBAction objPacketAction = new MBAction(2);
        objPacketAction.e_Type = MB_GAME_ACTION.GOLDKEY_CARD_THROW_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = (byte)eTargetOrder;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_DicePointSelect(MB_CHESSMAN eOrder, byte byOrder)
    {
        // byOrder is already a byte and is copied through unchanged.
        MBAction objPacketAction = new MBAction(2);
        objPacketAction.e_Type = MB_GAME_ACTION.DICE_POINT_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        objPacketAction.byte_Data[1] = byOrder;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_DiceOddEvenSelect(MB_CHESSMAN eOrder, byte byOrder)
    {
        MBAction objPacketAction = new MBAction(2);
        objPacketAction.e_Type = MB_GAME_ACTION.DICE_ODDEVEN_SELECT;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        // Only the value 2 maps to 0, and every other input maps to 1. For example, 0, 1 and 3 are
        // all sent as 1.
        if (byOrder == 2)
            objPacketAction.byte_Data[1] = 0;
        else
            objPacketAction.byte_Data[1] = 1;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_SelectCard(byte nID)
    {
        MBAction objPacketAction = new MBAction(2);
        objPacketAction.e_Type = MB_GAME_ACTION.BUILDING_ROULETTE_SELECT;
        // The order always comes from the local user, not from a parameter.
        objPacketAction.byte_Data[0] = (byte)MBChessManManager.Instance().e_LocalUserOrder;
        objPacketAction.byte_Data[1] = nID;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    // 자동 플레이 버튼을 눌렀을 때 전송
    public static void Send_RoomEcho_ChangeAIState()
    {
        // The local user is fetched once, and both bytes read from that chess man at send time.
        MBChessMan objChessMan = MBChessManManager.Instance().GetLocalUser();

        MBAction objPacketAction    = new MBAction(2);
        objPacketAction.e_Type      = MB_GAME_ACTION.CHANGE_AI;
        objPacketAction.byte_Data[0] = (byte)objChessMan.e_Order;
        // The byte asks for the state the user is switching to. A LOCAL user sends 1, and any
        // other user type sends 0.
        if (MB_USER_TYPE.LOCAL == objChessMan.e_UserType)
            objPacketAction.byte_Data[1] = 1;
        else
            objPacketAction.byte_Data[1] = 0;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_OnlineAutoPlay()
    {
        MBAction objPacketAction    = new MBAction(1);
        objPacketAction.e_Type      = MB_GAME_ACTION.ONLINE_AUTO_PLAY;
        // The single byte is the local user's order.
        objPacketAction.byte_Data[0] = (byte)MBChessManManager.Instance().GetLocalUser().e_Order;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_RoomEcho_NextPlay(MB_CHESSMAN eOrder, byte byTurnCount)
    {
        MBAction objPacketAction    = new MBAction(2);
        objPacketAction.e_Type      = MB_GAME_ACTION.TURN_FINISHED_AND_NEXTPLAY;
        objPacketAction.byte_Data[0] = (byte)eOrder;
        // The turn count is passed through as a raw byte.
        objPacketAction.byte_Data[1] = byTurnCount;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);

        // The short-roulette flag is cleared only after the send call returns.
        MBInGameUserData.Instance().bShortRoulette = false;
    }

    public static void Send_LadderGame_Select(int joinType, int selectLineNumber)
    {
        // Unlike the plain casts above, Convert.ToByte throws an OverflowException for values
        // below 0 or above 255, so a bad join type or line number stops the send instead of
        // wrapping.
        MBAction objPacketAction    = new MBAction(3);
        objPacketAction.e_Type      = MB_GAME_ACTION.LADDER_GAME_SELECT;
        objPacketAction.byte_Data[0] = (byte)MBChessManManager.Instance().GetLocalUser().e_Order;
        objPacketAction.byte_Data[1] = Convert.ToByte(joinType);
        objPacketAction.byte_Data[2] = Convert.ToByte(selectLineNumber);

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_LadderGame_Retry(int joinType)
    {
        // Byte 1 uses Convert.ToByte, so a join type outside 0 to 255 throws instead of wrapping.
        MBAction objPacketAction    = new MBAction(2);
        objPacketAction.e_Type      = MB_GAME_ACTION.LADDER_RETRY_SELECT;
        objPacketAction.byte_Data[0] = (byte)MBChessManManager.Instance().GetLocalUser().e_Order;
        objPacketAction.byte_Data[1] = Convert.ToByte(joinType);

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    public static void Send_LastPang_Select(int answer)
    {
        MBAction objPacketAction    = new MBAction(2);
        objPacketAction.e_Type      = MB_GAME_ACTION.LAST_PANG_ANSWER;
        objPacketAction.byte_Data[0] = (byte)MBChessManManager.Instance().GetLocalUser().e_Order;
        // Convert.ToByte throws for answers outside 0 to 255.
        objPacketAction.byte_Data[1] = Convert.ToByte(answer);

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    // 게임 종료 시 피버 요청
    public static void Send_RoomEcho_FeverAction()
    {
        // The flag is set before the packet is built, so it is already true even if the send does
        // not complete.
        MBUserInfo.Instance.m_bSendFeveraction = true;

        MBAction objPacketAction    = new MBAction(1);
        objPacketAction.e_Type      = MB_GAME_ACTION.FEVER_ACTION_REQ;
        objPacketAction.byte_Data[0] = (byte)MBChessManManager.Instance().GetLocalUser().e_Order;

        MBActionList actionList = new MBActionList(objPacketAction, true);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.MSG_CLIENT_ECHO, actionList, true);
    }

    /// <summary>
    /// Returns at once for a null packet or a null action list. Otherwise it pops actions until the
    /// list is empty, so every action in one packet is handled in this call in pop order. Types
    /// with a case here act immediately, TURN_PING and LAND_OPEN are dropped, and all other types
    /// go to the game-play queue.
    /// </summary>
    static public void ReceiveRoomEcho(MBTcpPacket obj_Packet)
    {
        if (obj_Packet == null) { return; }
        MBActionList actionList = obj_Packet.GetActionList();

        if (null == actionList)
        {
            return;
        }
        
        while(actionList.GetActionCount() > 0)
        {
            MBAction objRetAction = actionList.PopAction();
            // While the reconnecting image is up, rank, user-info and mission updates leave it
            // showing. The first action of any other type clears the flag and closes the loading
            // popup before that action is handled.
            if (true == MBGlobal.Instance().m_bReconnectingImg)
            {
                if (objRetAction.e_Type != MB_GAME_ACTION.USER_RANK_UPDATE &&
                objRetAction.e_Type != MB_GAME_ACTION.USER_INFO_UPDATE &&
                objRetAction.e_Type != MB_GAME_ACTION.INGAME_MISSION_INFO)
                {
                    MBGlobal.Instance().m_bReconnectingImg = false;
                    MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(false, FMINGAME_PACKET_ERROR.NULL);
                }
            }
            // The read offset is reset for each popped action, since each one has its own
            // byte_Data.
            int nOffset = 0;
            MBLand objLand = null;
            Debug.LogWarning("-- Recv Room Echo : " + objRetAction.e_Type + " :: " + Time.realtimeSinceStartup);
            // The file log is written only when the debug log-save setting is on; the warning log
            // above is written for every action.
            if(MBBuildSetting.IS_DEBUG_LOG_MODE_SAVE)
            {
                string strActionLog = string.Format("-- Recv Room Echo :{0} :: {1} ", objRetAction.e_Type, Time.realtimeSinceStartup);
                MBLogFileManager.Instance().SetAddFileList("ActionList", strActionLog);
            }
            switch (objRetAction.e_Type)
            {
                case MB_GAME_ACTION.BLOCK_NUMBER:
                    {
                        // Reading starts at offset 1, so byte 0 of this payload is skipped and the
                        // board size is read from the next position. Setting the size and the
                        // loading flag happens before SendRoomGameStart is called.
                        nOffset = 1;
                        int nBlockSize = MBUtil.GetUInt8(objRetAction.byte_Data, ref nOffset);
                        MBConst.BOARD_SIZE = nBlockSize;
                        MBGamePlayManager.Instance().IngameSceneLoading = true;
                        SendRoomGameStart();
                    }
                    break;

                case MB_GAME_ACTION.LOAD_FINISHED:
                    {
                        nOffset = 0;
                        int nOrder = MBUtil.GetUInt8(objRetAction.byte_Data, ref nOffset);
                        Debug.LogWarning("--------------------- LOAD_FINISHED ------------------------- : " + nOrder);
                        // The first payload byte is used directly as an index into
                        // listLoadFinished, so it has to fall within that list's range.
                        MBChessManManager.Instance().listLoadFinished[nOrder] = true;
                    }
                    break;

                case MB_GAME_ACTION.SELECT_ORDER:
                    {
                        nOffset = 0;
                        MB_CHESSMAN eOrder = (MB_CHESSMAN)MBUtil.GetUInt8(objRetAction.byte_Data, ref nOffset);

                        MBGamePlayManager.Instance().m_objGameOrderSelect.Selected(eOrder);
                    }
                    break;

                // Every player has shuffled the cards: they may be picked.
                case MB_GAME_ACTION.ORDER_CHOICE_CARD_GO:
                    MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard.SetDelayText(false);
                    MBGamePlayManager.Instance().m_objGameOrderSelect.orderSelectCard.TouchStart();
                    break;

                case MB_GAME_ACTION.LAND_DATA:
                    {
                        int nLandId     = 0;

                        // One byte is consumed per loop pass, so the payload length decides how
                        // many lands get a data index. nOffset is passed by ref, so successive
                        // reads walk through the payload.
                        for (int i = 0; i < objRetAction.byte_Data.Length; ++i)
                        {
                            // Skips lands that are not in use and wraps to 0 once the id passes
                            // GetLastId. For example, with lands 0 and 2 in use and land 1 not,
                            // the first byte goes to land 0 and the second to land 2.
                            while (!MBLandManager.Instance().IsUseLand(nLandId))
                            {
                                nLandId++;
                                if (nLandId > MBLandManager.Instance().GetLastId())
                                {
                                    nLandId = 0;
                                }
                            }

                            objLand = MBLandManager.Instance().GetLandById(nLandId);
                            objLand.n_LandDataIdx = (MBUtil.GetUInt8(objRetAction.byte_Data, ref nOffset));

                            // Moves past the land just filled, so the next byte starts its search
                            // at the following id.
                            nLandId++;
                        }
                        e_LandDataState = MB_LAND_DATA_STATE.FINISHED;
                    }
                    break;
                case MB_GAME_ACTION.LAND_OPEN:
                    break;
                case MB_GAME_ACTION.LAND_OPEN_FINISHED:
                    {
                        int byOrder = MBUtil.GetUInt8(objRetAction.byte_Data, ref nOffset);
                        MBChessManManager.Instance().listOpenFinished[byOrder] = true;
                        bool bLandOpenFinished = true;
                        
                        // The finished count rises once per message, and it is compared against
                        // the players that are not AI. For example, four room entries with one AI
                        // need three messages; the third one starts the game. Because the test is
                        // equality, a message that pushes the count past that number takes the
                        // waiting branch.
                        MBChessManManager.Instance().m_nOpenFinishCnt++;
                        int cntchessmanRoomInfo = MBChessManManager.Instance().l_ChessManRoomInfo.Count;
                        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
                        {
                            MBChessManRoomInfo roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];

                            if(roomInfo.bAI)
                            {
                                cntchessmanRoomInfo--;
                            }
                        }
                        if (MBChessManManager.Instance().m_nOpenFinishCnt == cntchessmanRoomInfo)
                        {
                            bLandOpenFinished = true;
                        }
                        else
                        {
                            bLandOpenFinished = false;
                        }

                        if (true == bLandOpenFinished)
                        {
                            // Lifts the start suspension, sets the frame's time scale to 1000, and
                            // removes the waiting text if one exists.
                            MBGamePlayManager.Instance().IsSuspendGameStart = false;
                            MBGlobal.Instance().m_MainFrame.f_TimeScale = 1000;
                            MBGamePlayManager.Instance().m_SceneGame.bSetTimeScale = false;
                            if (null != MBGamePlayManager.Instance().m_SceneGame.m_objWatingText)
                                MBUtil.DestroyObject(MBGamePlayManager.Instance().m_SceneGame.m_objWatingText);
                            // The game-mode popup is shown only outside the in-game tutorial and
                            // outside competitions.
                            if (false == MBTutorialManager.Instance().IsIngameTutorial && false == MBGlobal.Instance().IsCompetition)
                            {
                                #region 게임 모드 등장
                                GameObject objGameInfo = MBUtil.LoadPrefabOrigTransform(
                                string.Format("{0}Popup_game_info", MBResConst.BUNDLE_INGAME_PATH), MBGamePlayManager.Instance().m_SceneGame.m_objGameUIPopup, true, (int)ENUM_UILAYER.Value);
                                if (null != objGameInfo)
                                {
                                    FMGameInfo fmGameInfo = objGameInfo.GetComponent<FMGameInfo>();
                                    fmGameInfo.SetText();
                                }

                                MBGamePlayManager.Instance().bGameModeDelay = true;
                                // After 1.3 seconds the game-mode flag opens and the blocks return
                                // to normal. The camera move is set to 1.6 seconds, and the popup
                                // captured here is destroyed after 2.5 seconds. If the prefab
                                // failed to load, that last step skips it through its null check.
                                MBGlobal.Instance().DelayFunc(1.3f, () =>
                                {
                                    MBGamePlayManager.Instance().bGameModeOpen = true;
                                    MBLandManager.Instance().ChangeBlockToNormal();
                                });
                                MBGamePlayManager.Instance().SetCombackCamera(1.6f);

                                MBGlobal.Instance().DelayFunc(2.5f, () =>
                                {
                                    if (null != objGameInfo)
                                        MBUtil.DestroyObject(objGameInfo);
                                });
                                #endregion
                            }
                        }
                        else
                        {
                            // The waiting text is created only if none exists yet, so repeated
                            // messages while still waiting do not stack copies.
                            if (null == MBGamePlayManager.Instance().m_SceneGame.m_objWatingText)
                            {
                                MBGamePlayManager.Instance().m_SceneGame.m_objWatingText = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "WatingText", MBGamePlayManager.Instance().m_SceneGame.m_objGameUI, true, (int)ENUM_UILAYER.Value);

                                GameObject objWatingText = MBGamePlayManager.Instance().m_SceneGame.m_objWatingText;
                                objWatingText.transform.localPosition = Vector3.one;
                                if (null != MBGamePlayManager.Instance().m_SceneGame.m_LabelWatingText)
                                {
                                    MBGamePlayManager.Instance().m_SceneGame.m_LabelWatingText = objWatingText.GetComponent<UILabel>();
                                    MBGamePlayManager.Instance().m_SceneGame.m_LabelWatingText.text = MBText.ingame_wait_other_user;
                                }
                            }
                        }

                        // Runs after either branch: once the direct scene has finished, the
                        // waiting text is removed even while other players are still loading.
                        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DIRECT_SCENE_FINISHED)
                            MBUtil.DestroyObject(MBGamePlayManager.Instance().m_SceneGame.m_objWatingText);
                       
                    }
                    break;

                // Ping actions need no handling beyond being popped from the list.
                case MB_GAME_ACTION.TURN_PING:
                    break;
                default:
                    // 플레이 턴에 따른 패킷이 왔을때 처리를 프레임에 상관없이 하기 위해 큐에 저장한다. 
                    MBGamePlayManager.Instance().AddGameNetworkPacket(objRetAction);
                    break;
            }
        }
    }
}

/// <summary>
/// Cocoa Network 패킷 정보
/// </summary>
public class MBTcpRecvData
{
    /// <summary>
    /// Holds a received byte buffer together with the number of bytes that count as server data.
    /// The array can be longer than that number.
    /// </summary>
    public byte[] m_byteData;
    public int    m_nServerDataLength;

    public MBTcpRecvData()
    {
        // The default instance gets an empty buffer of the network buffer size with a length of 0.
        m_byteData = new byte[MBConst.NETWORK_TCP_BUFFER_SIZE];
        m_nServerDataLength = 0;
    }

    public MBTcpRecvData(byte[] srcData, int nDataLength)
    {
        // The whole source array is copied, not just nDataLength bytes. Later changes to srcData
        // do not reach this copy, and readers must use m_nServerDataLength rather than the array
        // length.
        m_byteData = new byte[srcData.Length];

        System.Array.Copy(srcData, 0, m_byteData, 0, srcData.Length);

        m_nServerDataLength = nDataLength;
    }
}

public class MBIAsyncResult
{
    /// <summary>
    /// Holds a reference to the given byte array as a plain object; no copy is made, so callers
    /// cast it back to byte[] and see the same array.
    /// </summary>
    public System.Object AsyncState;

    public MBIAsyncResult( byte[] srcByte )
    {
        AsyncState = srcByte;
    }
}

/// <summary>
/// Plain data holder pairing a SendTimeCheckType with a float time value and an end flag. It has no
/// behaviour of its own, so the code that fills the fields decides what they mean.
/// </summary>
public class SendTimeCheckStruct
{
    public SendTimeCheckType eType;
    public float m_fPassTime;
    public bool m_bEnd;
}
