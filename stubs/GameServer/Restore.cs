// Channel restore: a player whose connection drops in a game keeps the seat (Room.Leave) and comes
// back into it; the room's echoes are not sent to the seat meanwhile (Seat.Away). While the game
// goes on, the login and the room server query answer tcp_type 1 (a game to go back to). The
// client connects (after a restart from the title, or in place while the game scene is up) and
// sends MATCHING_RESPONSE: the new connection takes the seat, answered by COMM_GAME_LAST_PLAY
// [1 (a game), board size 9] and the room info; ROOM_RESTART gets COMM_GAME_LAST_PLAY_RESTART [1,
// turns left, then per seat: 1 for the player's own, server id, order, card count, cash (8), total
// money (8), dice level, team mate's name (40), picture (256), first play 0, picture (256); then
// per seat: the own flag, server id, order and its gold key cards (a count, 0)]. Once the game is
// on screen again the client asks for the lands (GAME_RE_ALL_LANDINFO): the board is sent when the
// seat's own turn waits for its dice (Resume), and the game goes on.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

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
            Body b = new Body().U8(1).U8(TurnsLeft());
            for (int i = 0; i < m_seats.Count; i++)
            {
                Seat s = m_seats[i];
                int cards = s.AI ? s.AiDeck.Count : Game.Instance.FindPlayer(s.Uid)?.Cards.Count(c => c.Deck == 1) ?? 0;
                b.U8(i == seat ? 1 : 0).I32(s.ServerId).U8(i).U8(cards).I64((long)s.Money).I64((long)Total(i)).U8(s.DiceLevel)
                    .Text("", Wire.NAME).Text("", Wire.PICURL).U8(0).Text("", Wire.PICURL);
            }
            for (int i = 0; i < m_seats.Count; i++) b.U8(i == seat ? 1 : 0).I32(m_seats[i].ServerId).U8(i).U8(0);
            m_seats[seat].S.Send(Msg.COMM_GAME_LAST_PLAY_RESTART, b.ToArray());
        }

        double Total(int seat) { return m_seats[seat].Money + m_owners.Where(o => o.Value == seat).Sum(o => Worth(o.Key)); }

        // GAME_RE_ALL_LANDINFO: the board as it is, once the seat's own turn waits for its dice (the
        // echoes of the turns before are not sent to it meanwhile): COMM_GAME_ALL_LAND_INFO
        // (MBNetworkTCP.RecvGameAllLandInfo / ReGameStart), COMM_GAME_ALL_LAND_INFO_DETAIL
        // (RecvGameAllLandInfoDeTail / RecvReGameAllLandInfoDeTail; flag 3: the chess men are put on
        // their lands), each seat's USER_CASH_UPDATE and, once the client has put them there, the
        // turn (TURN_START).
        void Resume(int seat)
        {
            Seat s = m_seats[seat];
            Session session = s.S;
            if (!m_playing || !s.Away) return;
            // A client back before the first turn is at the board as one that sent GAME_START_READY.
            if (!m_ingameStart) Handle(session, Msg.GAME_START_READY, new byte[0]);
            if (!(m_phase == "dice" && m_turnSeat == seat) && !m_broke.Contains(seat))
            {
                Task.Delay(500).ContinueWith(_ => { lock (this) if (s.S == session) Resume(seat); });
                return;
            }
            session.Send(Msg.COMM_GAME_ALL_LAND_INFO, AllLandInfo());
            session.Send(Msg.COMM_GAME_ALL_LAND_INFO_DETAIL, LandDetail());
            session.Send(Msg.COMM_ROOM_DATA_ECHO, Wire.Actions(Enumerable.Range(0, m_seats.Count).Select(i => (Act.USER_CASH_UPDATE,
                new Body().U8(i).I64((long)m_seats[i].Money).I64((long)Total(i)).ToArray())).ToArray()));
            s.Away = false;
            After(2, () =>
            {
                if (m_phase == "dice" && m_turnSeat == seat)
                    session.Send(Msg.COMM_ROOM_DATA_ECHO, Wire.Actions((Act.TURN_START, new[] { (byte)seat, IslandTurns(seat) })));
            });
        }

        // [1, gold key lands 0, seats on the island, seat count, per seat: order, land, bankrupt,
        // autoplay, rank (from 0: by the lands moved), island turns + 1 (0: free); turns left,
        // mission owner 255, lucky money (8), last pang 0, bank owner 255, salary bonus (8), the
        // seat whose turn it is, fever points (4), mission 0, bank owned 0, airport owner 255, its
        // type 0, tax owner 255, gold key multiplier 0]
        byte[] AllLandInfo()
        {
            List<int> ranks = Ranking();
            Body b = new Body().U8(1).U8(0).U8(m_prison.Count(p => p.Value > 0)).U8(m_seats.Count);
            for (int i = 0; i < m_seats.Count; i++)
                b.U8(i).U8(m_seats[i].Pos).U8(m_broke.Contains(i) ? 1 : 0).U8(m_seats[i].Auto ? 1 : 0).U8(ranks.IndexOf(i))
                    .U8(IslandTurns(i));
            b.U8(TurnsLeft()).U8(NONE).I64(0).U8(0).U8(NONE).I64(0).U8(m_turnSeat < 0 ? NONE : m_turnSeat)
                .I32(0).U8(0).U8(0).U8(NONE).U8(0).U8(NONE).U8(0);
            return b.ToArray();
        }

        // [3, land count, per land that can be owned: land data id, land id, event type, price (8),
        // take-over price (8: its worth), toll (8), multiplier (4, hundredths: 200 on the festival
        // land), 100 (4), buildings' price (8), owner (255: none), building count, per building: card
        // id (4), owner, level, grade, price (8); combo 0, festival multiplier (4), five added
        // multipliers (4 each, 0), mission money and multiplier (4 each, 0); then allies 0]
        byte[] LandDetail()
        {
            List<CatalogLand> lands = Catalog.Instance.Lands.Where(l => l.Type == "NORMAL").ToList();
            Body b = new Body().U8(3).U8(lands.Count);
            foreach (CatalogLand land in lands)
            {
                int owner = Owner(land.Id);
                List<double> buildings = owner != NONE && m_buildings.TryGetValue(land.Id, out List<double> l) ? l : new List<double>();
                b.U8(land.Id).U8(land.Id).U8(LandEvent(land.Id, land)).I64((long)land.Price).I64((long)Worth(land.Id)).I64(Toll(land.Id))
                    .I32(land.Id == m_festival ? 200 : 100).I32(100).I64((long)buildings.Sum()).U8(owner).U8(buildings.Count);
                foreach (double price in buildings)
                {
                    Card card = DeckCard(owner, land.Id);
                    b.I32(card.Id).U8(owner).U8(card.Level).U8(card.Grade).I64((long)price);
                }
                b.U8(0).I32(land.Id == m_festival ? 100 : 0);
                for (int i = 0; i < 7; i++) b.I32(0);
            }
            return b.U8(0).ToArray();
        }
    }
}
