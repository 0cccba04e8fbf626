// Channel restore: a player whose connection drops in a game keeps the seat (Room.Leave) and comes
// back into it. While the game goes on, the login and the room server query answer tcp_type 1 (a
// game to go back to). The client then connects and sends MATCHING_RESPONSE: the new connection
// takes the seat, answered by COMM_GAME_LAST_PLAY [1 (a game), board size 9] and the room info;
// ROOM_RESTART gets COMM_GAME_LAST_PLAY_RESTART [1, turns left, then per seat: 1 for the player's
// own, server id, order, card count, cash (8), total money (8), dice level, team mate's name (40),
// picture (256), first play 0, picture (256); then per seat: the own flag, server id, order and its
// gold key cards (a count, 0)]. Once the game is on screen again the client asks for the lands
// (GAME_RE_ALL_LANDINFO): it gets the turn in progress (TURN_START [seat, 0]), and the game goes
// on; the lands' owners are not sent again.
using System.Collections.Concurrent;
using System.Linq;

namespace GameServer
{
    public partial class Room
    {
        // uid: the game its player dropped out of
        static readonly ConcurrentDictionary<string, Room> s_left = new ConcurrentDictionary<string, Room>();

        public static Room GameOf(string uid) { return uid != null && s_left.TryGetValue(uid, out Room r) ? r : null; }

        public void Rejoin(Session s)
        {
            lock (this)
            {
                Seat seat = m_seats.FirstOrDefault(x => x.Uid == s.Uid);
                if (!m_playing || seat == null || !s_left.TryRemove(s.Uid, out _)) { s.Send(Msg.COMM_USER_INFO_NOT_HAVE); return; }
                seat.S = s;
                s.Room = this;
                s.Send(Msg.COMM_GAME_LAST_PLAY, new byte[] { 1, BOARD_SIZE });
                s.Send(Msg.COMM_ROOM_INFOV2, RoomInfo(seat));
            }
        }

        void Restart(int seat)
        {
            if (!m_playing) { m_seats[seat].S.Send(Msg.COMM_GAME_LAST_PLAY_RESTART, new byte[] { 0 }); return; }
            Body b = new Body().U8(1).U8(m_settings.gameTurns - m_seats.Min(x => x.Turns));
            for (int i = 0; i < m_seats.Count; i++)
            {
                Seat s = m_seats[i];
                int cards = s.AI ? s.AiDeck.Count : Game.Instance.FindPlayer(s.Uid)?.Cards.Count(c => c.Deck == 1) ?? 0;
                b.U8(i == seat ? 1 : 0).I32(s.ServerId).U8(i).U8(cards).I64((long)s.Money).I64((long)s.Money).U8(s.DiceLevel)
                    .Text("", Wire.NAME).Text("", Wire.PICURL).U8(0).Text("", Wire.PICURL);
            }
            for (int i = 0; i < m_seats.Count; i++) b.U8(i == seat ? 1 : 0).I32(m_seats[i].ServerId).U8(i).U8(0);
            m_seats[seat].S.Send(Msg.COMM_GAME_LAST_PLAY_RESTART, b.ToArray());
        }

        void Resume(int seat)
        {
            if (m_playing && m_turnSeat >= 0)
                m_seats[seat].S.Send(Msg.COMM_ROOM_DATA_ECHO, Wire.Actions((Act.TURN_START, new[] { (byte)m_turnSeat, (byte)0 })));
        }
    }
}
