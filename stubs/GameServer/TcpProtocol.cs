// The TCP protocol of the game's room server, as the client writes and reads it: frames of a
// 2-byte total length (network byte order), a version byte, a message type byte, a reserved byte
// and the body; numbers in the bodies are big-endian, texts fixed-width UTF-8 padded with NUL.
// The message types mirror the client's MB_TCP_MSG_TYPE (src/Enums.cs) and the in-game actions
// its MB_GAME_ACTION (src/_Define.cs): keep them equal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    public enum Msg : byte
    {
        COMM_NULL = 255, COMM_CONNECT = 0, COMM_PING = 1, COMM_DISCONNECT = 2,
        COMM_ERROR = 3, COMM_ZOMBIE = 4, COMM_JOIN_ROOM = 5, COMM_EXIT_ROOM = 6,
        COMM_ROOM_GAMESTART = 7, COMM_ROOM_INFO = 8, COMM_ROOM_DATA_ECHO = 9, COMM_ROOM_GAME_END = 10,
        COMM_ROOM_INGAME_START = 11, COMM_ROOM_SELECT_FIRST = 12, COMM_ROOM_EXIT_OTHER = 13, COMM_USER_CARD_DECK = 14,
        COMM_GAME_LAND_INFO = 15, COMM_GAME_DICE_ROLL = 16, COMM_GAME_READY = 17, COMM_GAME_READY_CANCEL = 18,
        COMM_GAME_CHANGE_TEAM = 19, COMM_ROOM_SIZE_CHANGE = 20, COMM_ROOM_KICK_USER = 21, COMM_TURNFINISH_BAN_WAIT = 22,
        COMM_GAME_BONUS_REWARD = 23, COMM_GAME_BONUS_REWARD_SELECT = 24, COMM_GAME_BONUS_REWARD_ITEM = 25, COMM_GAME_BONUS_REWARD_ADD_TICKET = 26,
        COMM_ROOM_BUY_ITEM = 27, COMM_ROOM_STATUS_CHANGE = 28, COMM_GAME_AUTOPLAY_CHANGE = 29, COMM_GAME_OPENCARD_CHANGE = 30,
        COMM_GAME_ALL_LAND_INFO = 31, COMM_GAME_LAST_PLAY = 32, COMM_GAME_LAST_PLAY_RESTART = 33, COMM_ROOM_INVITE_FRIEND_LIST = 34,
        COMM_ROOM_INVITE_REQ = 35, COMM_ROOM_INVITE_RES = 36, COMM_ROOM_HOST_MOVE_SLOT_REQ = 37, COMM_GAME_LAST_CARD_DECK = 38,
        COMM_ROOM_OPEN_STATUS_CHANGE = 39, COMM_GAME_EXIT = 40, COMM_ROOM_DEBUG = 41, COMM_GAME_TUTORIAL = 42,
        COMM_GAME_USER_INFO = 43, COMM_RE_WAIT_ROOM = 44, COMM_DUPLICATE_PLAYER = 45, COMM_GAME_SPECIAL_LAND_INFO = 46,
        COMM_GAME_DAY_EVENT = 47, COMM_GAME_RESERVATION_EXIT = 48, COMM_GAME_CHECK_START = 49, COMM_MATCHING_START = 50,
        COMM_GAME_RESULT_REWORD_BD_PACK = 52, COMM_GAME_USER_BD_LIST = 53, COMM_USER_INFO_NOT_HAVE = 54, COMM_GAME_SLOT_DEFALT_LIST = 55,
        COMM_WAITROOM_USER_INFO = 56, COMM_GAME_END_WAIT_BAN = 57, COMM_RESTART_LADDER_INFO = 58, COMM_GAME_USER_SET_GAGETIME = 59,
        COMM_GAME_GAGE_TIMEOUT = 60, COMM_ROOM_INVITE_CANCEL = 61, COMM_GAME_ALL_LAND_INFO_DETAIL = 62, COMM_ROOM_ITEM_REPURCHASE = 63,
        COMM_ROOM_ITEM_FREE = 64, COMM_GAME_CHAT_INFO = 65, COMM_GAME_GET_ROUND_KEY = 66, COMM_ROOM_MATCHING_FORCEJOIN = 67,
        COMM_GAME_USER_IS_AI = 68, COMM_GAME_LAND_EVENT = 69, COMM_ROOM_EXIT_TIMEOUT = 70, COMM_ROOMITEM_BUFF = 71,
        COMM_GAME_ALL_LAND_INFO_NATIONITEM = 72, COMM_COMPETITION_MATCH_CANCEL = 73, COMM_COMPETITION_ORDER_INFO = 74, COMM_COMPETITION_ORDER_SELECT = 75,
        COMM_COMPETITION_ORDER_RESULT = 76, COMM_GAME_LAND_INFO_DETAIL = 77, COMM_GAME_TIME_OVER_SEC = 78, COMM_GAME_SPECIAL_LAND_INFO_NEW = 79,
        COMM_GAME_USER_INFO_V2 = 80, COMM_WAITROOM_USER_INFO_V2 = 81, COMM_HUD_SKILL_INFO = 82, COMM_ORDER_SYNC = 83,
        COMM_FRIENDLY_ROOM = 87, COMM_COMPETITION_ROOM = 88, COMM_ROOM_INFOV2 = 89, COMM_MATCHING_ROOM = 90,
        COMM_MATCHING_CANCEL = 91, COMM_MATCHING_INVITE_RES_S2 = 92, COMM_MATCHING_TEAM_INFO_S2 = 93, COMM_MATCHING_INFO_CHANGE_S2 = 94,
        COMM_MATCHING_READY = 95, COMM_REGAME_SELECT_S2 = 96, COMM_REGAME_INFO_S2 = 97, COMM_REGAME_STATUS_S2 = 98,
        COMM_REGAME_BUYITEM_DONE = 99, COMM_TEMP_START = 100, COMM_ROOM_CHANGE_HOST = 101, COMM_CLIENT_SUSPEND = 196,
        COMM_DESTROY_ROOM = 198, COMM_ECHO = 200, COMPETITION_CANCEL = 102, COMMON_SUSPEND = 103,
        PING = 104, MATCHING_RESPONSE = 105, MEMBER_RULE_CHANGE = 106, MATCH_CHANGE = 107,
        ROOM_WAITING = 108, ROOM_COM_WAITING = 109, ROOM_JOIN_RECONNECT = 110, ROOM_EXIT = 111,
        MEMBER_GAMEMONEY = 112, ROOM_USER_KICK = 113, ROOM_CHANGE_HOST = 114, MEMBER_INVITAION_LIST_REQ = 115,
        GAME_TURN_FINISHED_TIME_DELAY = 116, ROOM_START = 117, ROOM_RESTART = 118, GAME_START_READY = 119,
        ROOM_TEAM_CHANGE = 120, INVITATION_WAITING_ROOM_CANCEL = 121, ROOM_WAITING_CANCEL = 122, ROOM_WAITING_REQ = 123,
        CHANGE_HOST_USER = 124, TEST_START = 125, GAME_CHEAT_REQUEST = 126, ROOM_WAITING_RES = 127,
        MEMBER_REGAME_BUY_ITEM = 128, MEMBER_REGAME_SELECT = 129, READY = 130, GAME_ALL_LANDINFO = 131,
        GAME_AUTOPLAY = 132, GAME_RE_ALL_LANDINFO = 133, GAME_DICE = 134, GAME_BONUSREWARD = 135,
        GAME_S2BONUSREWARD = 136, GAME_S2BONUSREWARD_EXPAND = 137, GAME_S2BONUSREWARD_ADDTICKET = 138, S2ROOM_BUY_ITEM = 139,
        S2ROOM_ITEM_REPURCHASE = 140, S2GDESTROY = 141, OPCODE_ROOM_AI_CHATTING = 142, OPCODE_ROUND_KEY = 143,
        OPCODE_ROOM_OPEN = 144, OPCODE_ROOM_INVITE_FRIEND = 145, OPCODE_ROOM_INVITE_RESPOND = 146, OPCODE_ROOM_INVITE_RESPOND_S2 = 147,
        CMD_CHANGE_OPENCARD_WAY = 148, CMD_BANKRUPT_GAME_EXIT = 149, CMD_INGAME_EVENT_TUTORIAL_STATE = 150, CMD_EVENT_LAND_INFO_NEW = 151,
        CMD_RESRVATION_EXIT = 152, CMD_CHECK_START = 153, CMD_REMOTE_AUTO_START = 154, CMD_GAME_RESULT_REWARD_PACK = 155,
        CMD_USER_DB_LIST = 156, CMD_SLOT_REEL_DB_LIST = 157, CMD_USER_INFO = 158, CMD_ORDER_SELECT_CARD_INFO = 159,
        CMD_USER_INFO_IN_ROOM = 160, CMD_COMPETITION_REMAIN_TIME = 161, CMD_TIMEGAUGE_TIME = 162, CMD_EXIT_ROOM_TO_SERVER_CHANGE = 163,
        CMD_SERVER_COMMON = 164, CMD_CHAT_ON_OFF = 165, CMD_CHAT_INGAME = 166, DATA = 167,
        RWAIT_ROOM = 168, ROOM_INFO = 169, MSG_CLIENT_ECHO = 170, FM_ROOM_ECHO_CHEAT = 171,
    }

    // The MB_GAME_ACTION values the stand-in reads or writes.
    public static class Act
    {
        public const byte BLOCK_NUMBER = 0, LOAD_FINISHED = 1, SELECT_ORDER = 4, LAND_OPEN = 5, LAND_DATA = 6,
            LAND_OPEN_FINISHED = 7, TURN_START = 8, DICE_ROLL = 11, LAND_ARRIVAL = 12, GAME_RESULT = 50,
            TURN_FINISHED = 52, TURN_PING = 53, TURN_FINISHED_AND_NEXTPLAY = 86, ORDER_SHUFFLE_FINISHED = 163,
            GAME_RESULT_RANK = 176, GAME_RESULT_FRIENDLY = 177, GAME_RESULT_FINISH = 185, LAND_ARRIVAL_NO_OWNER_SELECTING = 107, LAND_ARRIVAL_NO_OWNER_SELECT = 108,
            LAND_ARRIVAL_OTHERS_PASSAGE_DIRECT = 20, GOLDKEY_START = 30, GAME_RESULT_COMPETITION = 161,
            ORDER_CHOICE_CARD_GO = 164,
            PRISON_EXIT_SELECT = 9, TRAVEL_SELECT = 10, LAND_ARRIVAL_START_SELECT = 14, LAND_ARRIVAL_OLYMPIC_SELECT = 15,
            LAND_ARRIVAL_MINE_BUILDING_SELECT = 17, LAND_ARRIVAL_OTHERS_SELL_SELECT = 19, LAND_ARRIVAL_OTHERS_TO_MINE_SELECT = 21,
            PRISON_EXIT_SELECTING = 23, TRAVEL_SELECTING = 24, LAND_ARRIVAL_START_SELECTING = 25, LAND_ARRIVAL_OLYMPIC_SELECTING = 26,
            LAND_ARRIVAL_MINE_BUILDING_SELECTING = 27, LAND_ARRIVAL_OTHERS_SELL_SELECTING = 28, LAND_ARRIVAL_OTHERS_TO_MINE_SELECTING = 29,
            GOLDKEY_MOVE_SELECT = 31, GOLDKEY_MOVE_SELECTING = 43, BANKRUPT = 54, OPEN_CARD_INFO = 56, USER_CASH_UPDATE = 89,
            TRAVEL_SELECT_RESULT = 92, GOLDKEY_MOVE_SELECT_RESULT = 93, GOLDKEY_FREE_PASSAGE_SELECTING = 104, GOLDKEY_FREE_PASSAGE_SELECT = 105,
            GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT = 34, GOLDKEY_EXCHANGE_SELECT = 35, GOLDKEY_KINGKONG_SELECT = 40, GOLDKEY_KINGKONG_SELECTING = 41,
            GOLDKEY_OTHERS_LAND_BUY_SALE_SELECTING = 46, GOLDKEY_EXCHANGE_SELECTING = 47, GOLDKEY_SELECTING_NATION = 178, GOLDKEY_SELECT_NATION = 179,
            // The in-game events (GameEvents.cs).
            BUILD_SKILL = 61, BUILDING_REFILL_SELECT = 67,
            BUILDING_REFILL_SELECTING = 68, USER_SKILL_ACTIVE = 82, LAND_MISSION_ACTIVE = 84, BD_SKILL_USER_LAND_SELECTING = 109,
            BD_SKILL_USER_LAND_SELECT = 110, LADDER_GAME_INFO = 112, LADDER_GAME_SELECT = 113, LADDER_GAME_SELECT_FAIL = 114,
            LADDER_GAME_RESULT = 115, INGAME_MISSION_INFO = 124, LAST_PANG_STATE = 125, LAST_PANG_ANSWER = 126,
            LADDER_RETRY_SELECT = 128, GOLDKEY_PREV_SELECT = 130, SPECIAL_MISSION_INFO = 141, COMPETITION_MISSION_INFO = 159,
            COMPETITION_MISSION_INFO_COMBO = 162, COUPLE_PAYFOR_SELECTING = 132, COUPLE_PAYFOR_SELECT = 133, SPEED_SELECTING = 136,
            SPEED_SELECT = 137, SPECIAL_MISSION_SELECTING = 147, SPECIAL_MISSION_SELECT = 148, FEVER_GAUGE = 138,
            FEVER_ACTION_REQ = 139, FEVER_ACTION_RES = 140, LANDITEM_SELECTING = 151, LANDITEM_SELECT = 152,
            LANDITEM_SELECTING_V2 = 169, LANDITEM_SELECT_V2 = 170, LUCKY_SELECTING = 180, LUCKY_SELECT = 181, LUCKY_EFFECT = 183;
    }

    public static class Wire
    {
        public const int HEADER = 5, UID = 20, NAME = 40, VERSION = 10, PICURL = 256;

        public static byte[] Frame(Msg type, byte[] body)
        {
            int len = HEADER + body.Length;
            byte[] f = new byte[len];
            f[0] = (byte)(len >> 8); f[1] = (byte)len; f[2] = 0; f[3] = (byte)type; f[4] = 0;
            Array.Copy(body, 0, f, HEADER, body.Length);
            return f;
        }

        // An action list (room echo body): a count byte, then per action its type, a 2-byte length and the data.
        public static byte[] Actions(params (byte, byte[])[] actions)
        {
            Body b = new Body().U8(actions.Length);
            foreach ((byte type, byte[] data) in actions) b.U8(type).U16(data.Length).Bytes(data);
            return b.ToArray();
        }

        public static List<(byte, byte[])> ReadActions(byte[] body)
        {
            List<(byte, byte[])> list = new List<(byte, byte[])>();
            if (body.Length == 0) return list;
            int n = body[0], o = 1;
            for (int i = 0; i < n && o + 3 <= body.Length; i++)
            {
                byte type = body[o];
                int len = (body[o + 1] << 8) | body[o + 2];
                o += 3;
                if (o + len > body.Length) break;
                byte[] data = new byte[len];
                Array.Copy(body, o, data, 0, len);
                o += len;
                list.Add((type, data));
            }
            return list;
        }

        public static string Text(byte[] b, int offset, int width)
        {
            int n = 0;
            while (n < width && offset + n < b.Length && b[offset + n] != 0) n++;
            return Encoding.UTF8.GetString(b, offset, n);
        }
    }

    // Writes a body the way the client's MBUtil.GetUInt8/GetInt32/GetInt64/GetString read it.
    public class Body
    {
        readonly MemoryStream m_ms = new MemoryStream();
        public Body U8(int v) { m_ms.WriteByte((byte)v); return this; }
        public Body U16(int v) { U8(v >> 8); return U8(v); }
        public Body I32(int v) { U8(v >> 24); U8(v >> 16); U8(v >> 8); return U8(v); }
        public Body I64(long v) { for (int i = 56; i >= 0; i -= 8) U8((int)(v >> i)); return this; }
        public Body Bytes(byte[] b) { m_ms.Write(b, 0, b.Length); return this; }
        public Body Text(string s, int width)
        {
            byte[] t = Encoding.UTF8.GetBytes(s ?? "");
            byte[] f = new byte[width];
            Array.Copy(t, f, Math.Min(t.Length, width));
            return Bytes(f);
        }
        public byte[] ToArray() { return m_ms.ToArray(); }
    }
}
