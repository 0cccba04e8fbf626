// A game's money and what follows its end (Rooms.cs StartGame and EndGame call in here).
//   Start cash: a channel of fixed money (room_design s_gmoney_type FIX) seats everyone with its
//     s_gmoney; in the others a seat plays with the player's own game money.
//   Buy-in: when a game starts each seat puts the room channel's entry money (room_design "mieg";
//     an all-in channel: the player's whole game money) in the pot; the first at the end takes it.
//   Start item (READY / ROOM_WAITING_RES / ROOM_WAITING_REQ): paid when the game starts, at its price
//     in shop 19 (the client shows it with the next user info: its COMM_ROOM_BUY_ITEM reader charges
//     a wait room item by id % 10, so none is sent), and given: once the game is on screen,
//     COMM_ROOMITEM_BUFF [count, then per seat: order, item id % 10 (the client's buff), 0; then 0]
//     to everyone. The start cash item (19007, skill 1007) adds a tenth to the seat's cash.
//   Result (EndGame): a rank room sends GAME_RESULT_RANK [seat, win, rank, exp gained (4), 0 (4),
//     the exp event's multiplier (4), money won (8: the pot less the buy-in, below 0 for a loss), 0,
//     season points gained (4)] a seat; a friendly room GAME_RESULT [count, then per seat: seat, rank] and GAME_RESULT_FRIENDLY
//     [seat, win, 0, 0, 0 (taxes, 4 each), money won (8), 0, 0] a seat (no experience or season
//     points: its reader, FMResultFriendly, has none); both then GAME_RESULT_FINISH
//     [0] (the result popup).
//   Rematch: MEMBER_REGAME_SELECT [2] (the result popup is up) answers COMM_REGAME_SELECT_S2 [0, game
//     number, seconds to choose (REGAME_SECONDS)]; [1] (the player asks for it) tells everyone
//     COMM_REGAME_INFO_S2 [count, then per seat: order, 1 asked (an AI player asks at once) or 0;
//     seconds]; once every player asked, COMM_REGAME_STATUS_S2 [1] (pick a start item) and, when
//     every player sent MEMBER_REGAME_BUY_ITEM [item id (4)], [2]: the same seats play again in a
//     new room (Rooms.Rematch), which sends the room info and the game start.
//   Back to the wait room (a friendly room's result popup closed): RWAIT_ROOM answers COMM_RE_WAIT_ROOM
//     [1 (the wait room), 0 (the game ended)]; the same seats wait in a new room, the players not ready.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Room
    {
        const int REGAME_SECONDS = 10;
        int m_games = 1;

        void BeginGame()
        {
            JsonObject channel = Catalog.Instance.Design["room_design"]["list"].AsArray().Select(c => c.AsObject())
                .FirstOrDefault(c => (int)c["id"] == Channel) ?? Catalog.Instance.Design["room_design"]["list"][0].AsObject();
            lock (Game.Instance.Lock)
            {
                foreach (Seat s in m_seats)
                {
                    Player p = s.AI ? null : Game.Instance.FindPlayer(s.Uid);
                    if ((string)channel["s_gmoney_type"] == "FIX") s.Money = (double)channel["s_gmoney"];
                    if (!Competition)
                    {
                        s.Stake = Math.Min((string)channel["s_gmoney_type"] == "ALLIN" ? s.Money : (double)channel["mieg"], p?.GameMoney ?? s.Money);
                        if (p != null) p.GameMoney -= s.Stake;
                    }
                    JsonObject item = s.Item == 0 || p == null ? null : Game.ShopItem(19, s.Item);
                    if (item == null || !p.Pay((int)item["price_type"], (double)item["price"])) { s.Item = 0; continue; }
                    if (s.Item == 19007) s.Money += s.Money / 10;
                }
            }
        }

        void SendItemBuffs()
        {
            List<int> seats = Enumerable.Range(0, m_seats.Count).Where(i => m_seats[i].Item != 0).ToList();
            if (seats.Count == 0) return;
            Body b = new Body().U8(seats.Count);
            foreach (int i in seats) b.U8(i).U8(m_seats[i].Item % 10).U8(0);
            Broadcast(Msg.COMM_ROOMITEM_BUFF, b.U8(0).ToArray());
        }

        // order: the seats, first place first.
        void SendResults(List<int> order)
        {
            double pot = m_seats.Sum(x => x.Stake);
            for (int i = 0; i < m_seats.Count; i++)
            {
                Seat s = m_seats[i];
                bool won = order[0] == i;
                (int exp, int season) = s.AI ? (0, 0) : Game.Instance.GameEnded(s.Uid, won, s.Turns, s.Bought, won ? pot : 0, Kind == RoomKind.Rank, s.Stake);
                long money = (long)((won ? pot : 0) - s.Stake);
                if (Kind == RoomKind.Rank)
                    Echo((Act.GAME_RESULT_RANK, new Body().U8(i).U8(won ? 1 : 0).U8(order.IndexOf(i) + 1).I32(exp).I32(0).I32(exp > 0 ? Game.ExpEvent() : 1).I64(money).U8(0).I32(season).ToArray()));
                else
                    Echo((Act.GAME_RESULT_FRIENDLY, new Body().U8(i).U8(won ? 1 : 0).I32(0).I32(0).I32(0).I64(money).U8(0).U8(0).ToArray()));
            }
            Echo((Act.GAME_RESULT_FINISH, new byte[] { 0 }));
        }

        void Regame(int seat, Msg type, byte[] b)
        {
            if (m_playing || !m_started || b.Length == 0) return;
            Seat s = m_seats[seat];
            if (type == Msg.MEMBER_REGAME_SELECT && b[0] == 2)
                s.S.Send(Msg.COMM_REGAME_SELECT_S2, new byte[] { 0, (byte)(m_games + 1), REGAME_SECONDS });
            else if (type == Msg.MEMBER_REGAME_SELECT && b[0] == 1 && s.Regame == 0)
            {
                s.Regame = 1;
                foreach (Seat ai in m_seats.Where(x => x.AI)) ai.Regame = 1;
                Body info = new Body().U8(m_seats.Count);
                for (int i = 0; i < m_seats.Count; i++) info.U8(i).U8(m_seats[i].Regame);
                Broadcast(Msg.COMM_REGAME_INFO_S2, info.U8(REGAME_SECONDS).ToArray());
                if (m_seats.All(x => x.Regame == 1)) Broadcast(Msg.COMM_REGAME_STATUS_S2, new byte[] { 1 });
            }
            else if (type == Msg.MEMBER_REGAME_BUY_ITEM && s.Regame == 1 && b.Length >= 4)
            {
                s.Item = (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
                s.Regame = 2;
                if (m_seats.Any(x => !x.AI && x.Regame != 2)) return;
                Broadcast(Msg.COMM_REGAME_STATUS_S2, new byte[] { 2 });
                m_rooms.Rematch(this, m_seats, m_seats[OwnerSeat], m_games + 1, true);
            }
        }

        void Rewait(int seat)
        {
            if (m_playing || !m_started || Kind != RoomKind.Friendly) return;
            m_seats[seat].S.Send(Msg.COMM_RE_WAIT_ROOM, new byte[] { 1, 0 });
            m_rooms.Rematch(this, m_seats, m_seats[OwnerSeat], m_games, false);
        }

        // Rooms.Rematch: the seats of the room before, their game state new; play: the game starts.
        public void Replay(List<Seat> seats, Seat owner, int games, bool play)
        {
            lock (this)
            {
                m_games = games;
                foreach (Seat s in seats)
                {
                    Seat n = new Seat { S = s.S, Uid = s.Uid, Nick = s.Nick, ServerId = s.ServerId, CharId = s.CharId, DiceId = s.DiceId, DiceLevel = s.DiceLevel,
                        Nation = s.Nation, Money = Game.Instance.FindPlayer(s.Uid)?.GameMoney ?? 1000000, Item = s.Item, Team = s.Team, Ready = play || s.AI, AiDeck = s.AiDeck };
                    if (s == owner) m_owner = n;
                    m_seats.Add(n);
                    if (n.S != null) n.S.Room = this;
                }
                Matching = false;
                m_started = play;
                SendRoomInfo();
                if (play) StartGame();
            }
        }
    }
}
