// The choices of a turn (Rooms.cs plays the dice, the moves and the land offers): the desert island,
// the travel land, the start and festival (olympic) lands, building on an own land, taking over
// another's land after its toll, selling lands or a loan when the cash is short of a toll and the
// bankruptcy when nothing is left, and the gold key cards' effects and land choices. Plain rules:
// a land is worth its price and the price of its buildings, its toll is a tenth of that (twice on
// the festival land), a take-over costs its worth, a land sells for its worth, a loan gives what
// is short for 10 of the player's gold, the island holds a seat 3 turns (MBConst.PRISON_STAY_NUM_MAX)
// unless it rolls a double, pays 100,000 (a tenth of the start money) or uses a key; a building
// is the seat's deck card of the land's nation.
// An AI seat (or one on autoplay) takes the first choice; a player who does not answer in
// settings.turnTimeoutSeconds takes the last, once COMM_GAME_GAGE_TIMEOUT has closed its popup.
//
// Wire layouts (byte 0 the seat, numbers big-endian), the stand-in's own where no reader in src gives them:
//   PRISON_EXIT_SELECTING 23  [seat, exit price (8), keys held]      the seat on the island: how to leave?
//   PRISON_EXIT_SELECT 9      client [seat, 0 dice / 1 pay / 2 key]; sent back [seat, choice, turns left on the island (0: out),
//                             die 1, die 2 (0 unless rolled)]
//   TRAVEL_SELECTING 24       [seat]                                  the seat on the travel land: where to fly?
//   TRAVEL_SELECT 10          client [seat, 1 fly / 0 stay, land]; TRAVEL_SELECT_RESULT 92 [seat, land] the flight
//   LAND_ARRIVAL_START_SELECTING 25   [seat, count, lands]           on the start land: which own land to build on (of those the cash covers)?
//   LAND_ARRIVAL_START_SELECT 14      client [seat, 1 / 0, land]; sent back as it came
//   LAND_ARRIVAL_OLYMPIC_SELECTING 26 [seat]                         on the festival land: which own land holds it?
//   LAND_ARRIVAL_OLYMPIC_SELECT 15    client [seat, 1, land]; sent back [seat, 1, land, toll (8)]
//   LAND_ARRIVAL_MINE_BUILDING_SELECTING 27 [seat, land, building price (8)]   on an own land: build?
//   LAND_ARRIVAL_MINE_BUILDING_SELECT 17    client [seat, 1 build / 0, land]; sent back as it came
//   OPEN_CARD_INFO 56         [seat, land, card id (4), level, grade, building price (8), toll (8)]   a building goes up
//   LAND_ARRIVAL_OTHERS_TO_MINE_SELECTING 29 [seat, land, price (8)]  after the toll: take the land over?
//   LAND_ARRIVAL_OTHERS_TO_MINE_SELECT 21    client [seat, 1 take / 0, land]; sent back as it came
//   LAND_ARRIVAL_OTHERS_SELL_SELECTING 28    [seat, land, toll (8), loan 1 / 0, loan money (8), loan gold (4), count,
//                                            per own land: land, sale price (8)]   the cash is short of the toll
//   LAND_ARRIVAL_OTHERS_SELL_SELECT 19       client [seat, 0 give up / 1 sell / 2 loan, lands left, count, lands];
//                                            sent back [seat, choice, count, lands sold]
//   BANKRUPT 54               [seat]                                   the seat is out of the game
//   USER_CASH_UPDATE 89       [seat, cash (8), total (8)]             a seat's money after a choice or a card
//   GOLDKEY_MOVE_SELECTING 43 [seat, count, lands]                     a card lets the seat pick a land to go to
//   GOLDKEY_MOVE_SELECT 31    client [seat, 1 / 0, land]; GOLDKEY_MOVE_SELECT_RESULT 93 [seat, land] the seat goes there
//   Act.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECTING 46 [seat, count, lands]     which of another's lands to buy (at value0 per cent)?
//   Act.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT 34    client [seat, 1 / 0, land]; sent back [seat, 1, land, price (8)] or [seat, 0, 0]
//   Act.GOLDKEY_EXCHANGE_SELECTING 47 [seat]                               which own land to swap for which of another's?
//   Act.GOLDKEY_EXCHANGE_SELECT 35    client [seat, 1 / 0, own land, other land]; sent back as it came (or [seat, 0, 0, 0])
//   Act.GOLDKEY_KINGKONG_SELECTING 41 [seat]                               whose land loses its buildings?
//   Act.GOLDKEY_KINGKONG_SELECT 40    client [seat, land, building type]; sent back [seat, land, toll (8)]
//   Act.GOLDKEY_SELECTING_NATION 178  [seat, gold key id, count, lands]    which of another's lands does the card hit?
//   Act.GOLDKEY_SELECT_NATION 179     client [seat, gold key id, 1, land]; sent back as it came
//   GOLDKEY_PREV_SELECT 130       client [gold key id, seat, 1, land, step, 0] a land tapped before the choice: sent back as it came (Rooms.cs)
//   GOLDKEY_FREE_PASSAGE_SELECTING 104 [seat, land, toll (8)]        the seat holds a free pass: use it for this toll?
//   GOLDKEY_FREE_PASSAGE_SELECT 105    client [seat, 1 use / 0]; sent back as it came
//   TURN_FINISHED 52          [seat, remaining turns]  (Rooms.cs)
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Room
    {
        const long PRISON_PRICE = 100000;
        const int LOAN_GOLD = 10;
        const int PRISON_LAND = 8, PRISON_TURNS = 3, TRAVEL_LAND = 24, OLYMPIC_LAND = 16, START_LAND = 0;

        readonly Dictionary<int, int> m_prison = new Dictionary<int, int>();        // seat: turns still held on the island
        readonly HashSet<int> m_travel = new HashSet<int>();                         // seats standing on the travel land
        readonly Dictionary<int, int> m_keys = new Dictionary<int, int>();          // seat: prison exit keys held
        readonly Dictionary<int, int> m_passes = new Dictionary<int, int>();        // seat: free passes held
        readonly HashSet<int> m_broke = new HashSet<int>();                          // bankrupt seats
        readonly Dictionary<int, List<double>> m_buildings = new Dictionary<int, List<double>>();   // land: its buildings' prices
        int m_festival = -1;                                                         // the land holding the festival
        int m_rolls, m_draws;
        Action<int, byte[]> m_pending;   // the choice waited for: called with the reply's data
        byte m_pendingAct;

        // A land's worth and toll.
        double Worth(int land) { return (Land(land)?.Price ?? 0) + (m_buildings.TryGetValue(land, out List<double> b) ? b.Sum() : 0); }
        long Toll(int land) { return (long)(Worth(land) / 10 * (land == m_festival ? 2 : 1)); }

        int Count(Dictionary<int, int> d, int seat) { return d.TryGetValue(seat, out int n) ? n : 0; }

        // A seat's island turns as TURN_START and the land info give them: the turns left + 1, 0 when free.
        byte IslandTurns(int seat) { return (byte)(Count(m_prison, seat) > 0 ? Count(m_prison, seat) + 1 : 0); }

        int TurnsLeft() { return m_settings.gameTurns - m_seats.Min(x => x.Turns); }

        // The dice: settings.dice in turn when it is given, else random.
        (int, int) Dice()
        {
            int[][] dice = m_settings.dice;
            if (dice != null && dice.Length > 0) { int[] d = dice[m_rolls++ % dice.Length]; return (d[0], d[1]); }
            return (1 + m_rand.Next(6), 1 + m_rand.Next(6));
        }

        void Cash(int seat)
        {
            Seat s = m_seats[seat];
            double total = s.Money + m_owners.Where(o => o.Value == seat).Sum(o => Worth(o.Key));
            Echo((Act.USER_CASH_UPDATE, new Body().U8(seat).I64((long)s.Money).I64((long)total).ToArray()));
        }

        // Sends a question to the seat; the reply (or the AI's first choice, or on time-out the
        // last, once the time-out has closed the player's popup) goes to answer.
        void Ask(int seat, byte act, byte[] data, byte reply, byte[] aiChoice, byte[] timeout, Action<int, byte[]> answer)
        {
            Next();
            m_phase = "choice";
            m_pending = answer; m_pendingAct = reply;
            Echo((act, data));
            Seat s = m_seats[seat];
            if (s.AI || s.Auto) After(m_settings.aiStepSeconds, () => Answer(seat, reply, aiChoice));
            else After(m_settings.turnTimeoutSeconds, () => { Broadcast(Msg.COMM_GAME_GAGE_TIMEOUT, new byte[0]); Answer(seat, reply, timeout); });
        }

        static readonly byte[] REPLIES = { Act.PRISON_EXIT_SELECT, Act.TRAVEL_SELECT, Act.LAND_ARRIVAL_START_SELECT, Act.LAND_ARRIVAL_OLYMPIC_SELECT,
            Act.LAND_ARRIVAL_MINE_BUILDING_SELECT, Act.LAND_ARRIVAL_OTHERS_SELL_SELECT, Act.LAND_ARRIVAL_OTHERS_TO_MINE_SELECT, Act.GOLDKEY_MOVE_SELECT,
            Act.GOLDKEY_FREE_PASSAGE_SELECT, Act.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT, Act.GOLDKEY_EXCHANGE_SELECT, Act.GOLDKEY_KINGKONG_SELECT, Act.GOLDKEY_SELECT_NATION };

        // A reply to the question asked of the seat whose turn it is; true when it was a reply (one
        // that comes too late, after the AI's or the time-out's choice, is dropped).
        bool Answer(int seat, byte act, byte[] data)
        {
            if (m_pending == null || act != m_pendingAct || seat != m_turnSeat || data.Length < 2) return REPLIES.Contains(act);
            Action<int, byte[]> answer = m_pending;
            m_pending = null;
            Next();
            m_phase = "arrived";
            answer(seat, data);
            return true;
        }

        // At the start of a turn: true when the seat is asked how to leave the island or where to fly.
        bool TurnChoice(int seat)
        {
            Seat s = m_seats[seat];
            if (Count(m_prison, seat) > 0)
            {
                Ask(seat, Act.PRISON_EXIT_SELECTING, new Body().U8(seat).I64(PRISON_PRICE).U8(Count(m_keys, seat)).ToArray(),
                    Act.PRISON_EXIT_SELECT, new byte[] { (byte)seat, (byte)(Count(m_keys, seat) > 0 ? 2 : 0) }, new byte[] { (byte)seat, 0 }, PrisonExit);
                return true;
            }
            if (m_travel.Remove(seat))
            {
                int to = Enumerable.Range(1, LANDS - 1).Select(i => (s.Pos + i) % LANDS).First(l => Land(l)?.Type == "NORMAL" && !m_owners.ContainsKey(l));
                Ask(seat, Act.TRAVEL_SELECTING, new[] { (byte)seat }, Act.TRAVEL_SELECT, new byte[] { (byte)seat, 1, (byte)to }, new byte[] { (byte)seat, 0, 0 }, (i, d) =>
                {
                    if (d[1] != 1 || d.Length < 3 || d[2] >= LANDS || d[2] == TRAVEL_LAND) { Phase(i); return; }
                    MoveTo(i, d[2], Act.TRAVEL_SELECT_RESULT);
                });
                return true;
            }
            return false;
        }

        void PrisonExit(int seat, byte[] d)
        {
            Seat s = m_seats[seat];
            int choice = d[1];
            if (choice == 1 && s.Money < PRISON_PRICE) choice = 0;
            if (choice == 2 && Count(m_keys, seat) == 0) choice = 0;
            (int d1, int d2) = choice == 0 ? Dice() : (0, 0);
            if (choice == 0 && d1 != d2) m_prison[seat]--;
            else m_prison[seat] = 0;
            if (choice == 1) s.Money -= PRISON_PRICE;
            if (choice == 2) m_keys[seat]--;
            Echo((Act.PRISON_EXIT_SELECT, new byte[] { (byte)seat, (byte)choice, (byte)m_prison[seat], (byte)d1, (byte)d2 }));
            if (choice == 1) Cash(seat);
            if (m_prison[seat] > 0) { After(m_settings.aiStepSeconds, () => EndTurn(seat)); return; }
            if (choice == 0) { Move(seat, d1, d2); return; }
            After(1, () => Roll(seat));
        }

        // The seat moves to a land (a flight or a card) and arrives there.
        void MoveTo(int seat, int land, byte act)
        {
            Seat s = m_seats[seat];
            s.Moved += (land - s.Pos + LANDS) % LANDS;
            s.Pos = land;
            Echo((act, new[] { (byte)seat, (byte)land }));
            After(1, () => Arrived(seat));
        }

        // What a land does beyond the offer to buy it, the toll and the gold key (Rooms.cs
        // Arrived): true when the turn waits for a choice or goes on from here.
        bool ArrivedChoice(int seat)
        {
            Seat s = m_seats[seat];
            int land = s.Pos;
            switch (Land(land)?.Type)
            {
                case "PRISON": m_prison[seat] = PRISON_TURNS; return false;
                case "TRAVEL": m_travel.Add(seat); return false;
                case "START":
                    {
                        // The own lands whose building the cash covers, as on an own land.
                        List<int> own = m_owners.Where(o => o.Value == seat && DeckCard(seat, o.Key).Price <= s.Money).Select(o => o.Key).OrderBy(l => l).ToList();
                        if (own.Count == 0) return false;
                        Body b = new Body().U8(seat).U8(own.Count);
                        foreach (int l in own) b.U8(l);
                        Ask(seat, Act.LAND_ARRIVAL_START_SELECTING, b.ToArray(), Act.LAND_ARRIVAL_START_SELECT,
                            new byte[] { (byte)seat, 1, (byte)own[0] }, new byte[] { (byte)seat, 0, 0 }, (i, d) =>
                            {
                                Echo((Act.LAND_ARRIVAL_START_SELECT, d));
                                if (d[1] == 1 && d.Length > 2 && own.Contains(d[2])) Build(i, d[2]);
                                Phase(i);
                            });
                        return true;
                    }
                case "OLYMPIC":
                    {
                        List<int> own = m_owners.Where(o => o.Value == seat).Select(o => o.Key).OrderBy(l => l).ToList();
                        if (own.Count == 0) return false;
                        Ask(seat, Act.LAND_ARRIVAL_OLYMPIC_SELECTING, new[] { (byte)seat }, Act.LAND_ARRIVAL_OLYMPIC_SELECT,
                            new byte[] { (byte)seat, 1, (byte)own[0] }, new byte[] { (byte)seat, 1, (byte)own[0] }, (i, d) =>
                            {
                                int to = d.Length > 2 && own.Contains(d[2]) ? d[2] : own[0];
                                m_festival = to;
                                Echo((Act.LAND_ARRIVAL_OLYMPIC_SELECT, new Body().U8(i).U8(1).U8(to).I64(Toll(to)).ToArray()));
                                Phase(i);
                            });
                        return true;
                    }
                case "NORMAL":
                    if (!m_owners.TryGetValue(land, out int owner)) return false;
                    if (owner == seat)
                    {
                        double price = DeckCard(seat, land).Price;
                        if (s.Money < price) return false;
                        Ask(seat, Act.LAND_ARRIVAL_MINE_BUILDING_SELECTING, new Body().U8(seat).U8(land).I64((long)price).ToArray(),
                            Act.LAND_ARRIVAL_MINE_BUILDING_SELECT, new byte[] { (byte)seat, 1, (byte)land }, new byte[] { (byte)seat, 0, (byte)land }, (i, d) =>
                            {
                                Echo((Act.LAND_ARRIVAL_MINE_BUILDING_SELECT, d));
                                if (d[1] == 1) Build(i, land);
                                Phase(i);
                            });
                        return true;
                    }
                    Toll(seat, land, owner);
                    return true;
            }
            return false;
        }

        // The seat's deck card for a land (one of its nation first).
        Card DeckCard(int seat, int land)
        {
            Seat s = m_seats[seat];
            List<Card> deck = s.AI ? s.AiDeck : Game.Instance.FindPlayer(s.Uid)?.Cards.Where(c => c.Deck == 1).ToList() ?? new List<Card>();
            int nation = Land(land)?.Nation ?? 0;
            Card card = deck.OrderBy(c => Catalog.Instance.Card(c.Id)?.Nation == nation ? 0 : 1).FirstOrDefault();
            if (card != null) return card;
            CatalogCard cc = Catalog.Instance.Cards.OrderBy(c => c.Nation == nation ? 0 : 1).First();
            return new Card { Id = cc.Id, Grade = cc.Grade, Price = cc.Price };
        }

        void Build(int seat, int land)
        {
            Card card = DeckCard(seat, land);
            if (!m_buildings.ContainsKey(land)) m_buildings[land] = new List<double>();
            m_buildings[land].Add(card.Price);
            m_seats[seat].Money -= card.Price;
            Echo((Act.OPEN_CARD_INFO, new Body().U8(seat).U8(land).I32(card.Id).U8(card.Level).U8(card.Grade).I64((long)card.Price).I64(Toll(land)).ToArray()));
            Cash(seat);
        }

        // The toll of another's land: a free pass may be used; the cash short of it asks to sell or
        // borrow, or ends in bankruptcy; once paid, the land may be taken over.
        void Toll(int seat, int land, int owner)
        {
            long toll = Toll(land);
            if (Count(m_passes, seat) > 0)
            {
                Ask(seat, Act.GOLDKEY_FREE_PASSAGE_SELECTING, new Body().U8(seat).U8(land).I64(toll).ToArray(), Act.GOLDKEY_FREE_PASSAGE_SELECT,
                    new byte[] { (byte)seat, 1 }, new byte[] { (byte)seat, 0 }, (i, d) =>
                    {
                        Echo((Act.GOLDKEY_FREE_PASSAGE_SELECT, new[] { (byte)i, d[1] }));
                        if (d[1] == 1) { m_passes[i]--; Phase(i); }
                        else PayToll(i, land, owner, toll);
                    });
                return;
            }
            PayToll(seat, land, owner, toll);
        }

        void PayToll(int seat, int land, int owner, long toll)
        {
            Seat s = m_seats[seat];
            if (s.Money < toll)
            {
                List<int> own = m_owners.Where(o => o.Value == seat).Select(o => o.Key).ToList();
                if (own.Count == 0) { Bankrupt(seat, owner); return; }
                Player p = s.AI ? null : Game.Instance.FindPlayer(s.Uid);
                bool loan = p != null && p.Gold >= LOAN_GOLD;
                Body ask = new Body().U8(seat).U8(land).I64(toll).U8(loan ? 1 : 0).I64((long)(toll - s.Money)).I32(LOAN_GOLD).U8(own.Count);
                foreach (int l in own) ask.U8(l).I64((long)Worth(l));
                Ask(seat, Act.LAND_ARRIVAL_OTHERS_SELL_SELECTING, ask.ToArray(), Act.LAND_ARRIVAL_OTHERS_SELL_SELECT,
                    new byte[] { (byte)seat, 1, 0, 0 }, new byte[] { (byte)seat, 0, 0, 0 }, (i, d) =>
                    {
                        if (d[1] == 2 && !loan) d[1] = 0;
                        List<int> sold = new List<int>();
                        if (d[1] == 1)
                        {
                            // The lands the player picked, or (an AI player) the fewest cheapest that cover the toll.
                            sold = d.Length > 3 ? d.Skip(4).Take(d[3]).Select(x => (int)x).Where(own.Contains).ToList() : new List<int>();
                            foreach (int l in own.OrderBy(Worth)) { if (s.Money + sold.Sum(Worth) >= toll) break; if (!sold.Contains(l)) sold.Add(l); }
                            foreach (int l in sold) { s.Money += Worth(l); m_owners.Remove(l); m_buildings.Remove(l); if (m_festival == l) m_festival = -1; }
                        }
                        Body b = new Body().U8(i).U8(d[1]).U8(sold.Count);
                        foreach (int l in sold) b.U8(l);
                        Echo((Act.LAND_ARRIVAL_OTHERS_SELL_SELECT, b.ToArray()));
                        if (d[1] == 2) { s.Money = toll; p.Gold -= LOAN_GOLD; }
                        if (d[1] != 0) Cash(i);
                        if (s.Money < toll) { Bankrupt(i, owner); return; }
                        Pay(i, land, owner, toll);
                        Phase(i);
                    });
                return;
            }
            Pay(seat, land, owner, toll);
            // The land may be taken over for its worth.
            double price = Worth(land);
            if (s.Money < price || m_broke.Contains(owner)) { Phase(seat); return; }
            Ask(seat, Act.LAND_ARRIVAL_OTHERS_TO_MINE_SELECTING, new Body().U8(seat).U8(land).I64((long)price).ToArray(), Act.LAND_ARRIVAL_OTHERS_TO_MINE_SELECT,
                new byte[] { (byte)seat, 1, (byte)land }, new byte[] { (byte)seat, 0, (byte)land }, (i, d) =>
                {
                    Echo((Act.LAND_ARRIVAL_OTHERS_TO_MINE_SELECT, new[] { (byte)i, d[1], (byte)land }));
                    if (d[1] == 1)
                    {
                        s.Money -= price; m_seats[owner].Money += price;
                        m_owners[land] = i;
                        Cash(i); Cash(owner);
                    }
                    Phase(i);
                });
        }

        void Pay(int seat, int land, int owner, long toll)
        {
            m_seats[seat].Money -= toll; m_seats[owner].Money += toll;
            Echo((Act.LAND_ARRIVAL_OTHERS_PASSAGE_DIRECT, new Body().U8(seat).U8(land).U8(owner).I64(toll).ToArray()));
        }

        // The seat's lands go back to nobody and its cash to the owner it could not pay; the game
        // ends when one seat is left.
        void Bankrupt(int seat, int owner)
        {
            Seat s = m_seats[seat];
            m_seats[owner].Money += Math.Max(0, s.Money);
            s.Money = 0;
            foreach (int l in m_owners.Where(o => o.Value == seat).Select(o => o.Key).ToList()) { m_owners.Remove(l); m_buildings.Remove(l); }
            m_broke.Add(seat);
            s.Moved = -1;
            Echo((Act.BANKRUPT, new[] { (byte)seat }));
            Cash(owner);
            if (m_seats.Count - m_broke.Count <= 1) { Next(); After(2, EndGame); return; }
            Phase(seat);
        }

        // CMD_BANKRUPT_GAME_EXIT: a bankrupt player leaves the game the others play on (three or more
        // seats), its loss counted now: COMM_GAME_EXIT [count, then per seat: order, rank (0 first), exp,
        // points, gold and their bonuses (4 each), diamond, bankrupt, 5 flags, last score (4), 5 bytes
        // (the third the exp event's multiplier, as GAME_RESULT_RANK sends it); then per seat: order,
        // exp (4) three times; then order, VIP character, value (8), level, room server closed]
        // (MBNetworkTCP.RecvBankruptGameExit, which opens the result popup from it).
        void BankruptExit(int seat)
        {
            Seat s = m_seats[seat];
            List<int> order = Ranking();
            (int exp, int season) = Game.Instance.GameEnded(s.Uid, false, s.Turns, s.Bought, 0, Kind == RoomKind.Rank);
            Body b = new Body().U8(m_seats.Count);
            for (int i = 0; i < m_seats.Count; i++)
                b.U8(i).U8(order.IndexOf(i)).I32(i == seat ? exp : 0).I32(i == seat ? season : 0).I32(0).I32(0).I32(0).I32(0).U8(0).U8(m_broke.Contains(i) ? 1 : 0)
                    .Bytes(new byte[5]).I32(0).U8(0).U8(0).U8(i == seat && exp > 0 ? Game.ExpEvent() : 1).U8(0).U8(0);
            for (int i = 0; i < m_seats.Count; i++) b.U8(i).I32(0).I32(0).I32(0);
            s.S.Send(Msg.COMM_GAME_EXIT, b.U8(seat).U8(0).I64(0).U8(0).U8(0).ToArray());
            m_rooms.Leave(s.S, true);
        }

        // The gold key card drawn does what its type says (Goldkey@eng.json "type", "value0").
        bool GoldKey(int seat, byte id)
        {
            if (m_goldKeys == null)
                m_goldKeys = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(m_settings.cdnRoot,
                    "textassets", "Goldkey@eng.json")))["goldkey"].AsArray().ToDictionary(k => (byte)(int)k["id"], k => ((string)k["type"], (double)k["value0"]));
            (string type, double value) = m_goldKeys[id];
            Seat s = m_seats[seat];
            switch (type)
            {
                case "GET_MONEY": s.Money += value; Cash(seat); return false;
                case "USE_MONEY": s.Money = Math.Max(0, s.Money - value); Cash(seat); return false;
                case "PRISON_EXIT": m_keys[seat] = Count(m_keys, seat) + 1; return false;
                case "PASSAGE_FREE": m_passes[seat] = Count(m_passes, seat) + 1; return false;
                case "MOVE_TO": After(2, () => MoveTo(seat, (int)value, Act.GOLDKEY_MOVE_SELECT_RESULT)); return true;
                case "MOVE_PRISON": After(2, () => MoveTo(seat, PRISON_LAND, Act.GOLDKEY_MOVE_SELECT_RESULT)); return true;
                case "MOVE_TRAVEL": After(2, () => MoveTo(seat, TRAVEL_LAND, Act.GOLDKEY_MOVE_SELECT_RESULT)); return true;
                case "MOVE_OLYMPIC": After(2, () => MoveTo(seat, OLYMPIC_LAND, Act.GOLDKEY_MOVE_SELECT_RESULT)); return true;
                case "MOVE":
                    {
                        List<int> to = Enumerable.Range(0, LANDS).Where(l => l != s.Pos && l != TRAVEL_LAND).OrderBy(l => (l - s.Pos + LANDS) % LANDS).ToList();
                        After(2, () => Ask(seat, Act.GOLDKEY_MOVE_SELECTING, Lands(seat, to), Act.GOLDKEY_MOVE_SELECT,
                            new byte[] { (byte)seat, 1, (byte)to[0] }, new byte[] { (byte)seat, 0, 0 }, (i, d) =>
                            {
                                if (d[1] == 1 && d.Length > 2 && to.Contains(d[2])) MoveTo(i, d[2], Act.GOLDKEY_MOVE_SELECT_RESULT);
                                else Phase(i);
                            }));
                        return true;
                    }
                case "OTHERS_LAND_BUY_SALE":
                    {
                        // Another's land for value0 per cent of its worth.
                        List<int> lands = Others(seat).Where(l => s.Money >= Worth(l) * value / 100).ToList();
                        if (lands.Count == 0) return false;
                        After(2, () => Ask(seat, Act.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECTING, Lands(seat, lands), Act.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT,
                            new byte[] { (byte)seat, 1, (byte)lands[0] }, new byte[] { (byte)seat, 0, 0 }, (i, d) =>
                            {
                                if (d[1] == 1 && d.Length > 2 && lands.Contains(d[2]))
                                {
                                    int owner = m_owners[d[2]];
                                    double price = Worth(d[2]) * value / 100;
                                    Echo((Act.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT, new Body().U8(i).U8(1).U8(d[2]).I64((long)price).ToArray()));
                                    s.Money -= price; m_seats[owner].Money += price;
                                    m_owners[d[2]] = i;
                                    Cash(i); Cash(owner);
                                }
                                else Echo((Act.GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT, new byte[] { (byte)i, 0, 0 }));
                                Phase(i);
                            }));
                        return true;
                    }
                case "EXCHANGE":
                    {
                        // An own land for another's.
                        List<int> mine = Own(seat), others = Others(seat);
                        if (mine.Count == 0 || others.Count == 0) return false;
                        After(2, () => Ask(seat, Act.GOLDKEY_EXCHANGE_SELECTING, new[] { (byte)seat }, Act.GOLDKEY_EXCHANGE_SELECT,
                            new byte[] { (byte)seat, 1, (byte)mine[0], (byte)others[0] }, new byte[] { (byte)seat, 0, 0, 0 }, (i, d) =>
                            {
                                bool swap = d[1] == 1 && d.Length > 3 && mine.Contains(d[2]) && others.Contains(d[3]);
                                Echo((Act.GOLDKEY_EXCHANGE_SELECT, swap ? d.Take(4).ToArray() : new byte[] { (byte)i, 0, 0, 0 }));
                                if (swap)
                                {
                                    int owner = m_owners[d[3]];
                                    m_owners[d[3]] = i; m_owners[d[2]] = owner;
                                    Cash(i); Cash(owner);
                                }
                                Phase(i);
                            }));
                        return true;
                    }
                case "KINGKONG":
                    {
                        // The buildings on another's land are pulled down.
                        List<int> others = Others(seat).OrderBy(l => m_buildings.ContainsKey(l) ? 0 : 1).ToList();
                        if (others.Count == 0) return false;
                        byte[] first = { (byte)seat, (byte)others[0] };
                        After(2, () => Ask(seat, Act.GOLDKEY_KINGKONG_SELECTING, new[] { (byte)seat }, Act.GOLDKEY_KINGKONG_SELECT, first, first, (i, d) =>
                            {
                                int land = others.Contains(d[1]) ? d[1] : others[0];
                                m_buildings.Remove(land);
                                Echo((Act.GOLDKEY_KINGKONG_SELECT, new Body().U8(i).U8(land).I64(Toll(land)).ToArray()));
                                Cash(m_owners[land]);
                                Phase(i);
                            }));
                        return true;
                    }
                case "FINACE_WARING":
                    {
                        // A land of another's, picked by nation on the board, is sold: its owner gets its worth.
                        List<int> others = Others(seat);
                        if (others.Count == 0) return false;
                        Body ask = new Body().U8(seat).U8(id).U8(others.Count);
                        foreach (int l in others) ask.U8(l);
                        byte[] first = { (byte)seat, id, 1, (byte)others[0] };
                        After(2, () => Ask(seat, Act.GOLDKEY_SELECTING_NATION, ask.ToArray(), Act.GOLDKEY_SELECT_NATION, first, first, (i, d) =>
                            {
                                int land = d.Length > 3 && others.Contains(d[3]) ? d[3] : others[0];
                                int owner = m_owners[land];
                                Echo((Act.GOLDKEY_SELECT_NATION, new byte[] { (byte)i, id, 1, (byte)land }));
                                m_seats[owner].Money += Worth(land);
                                m_owners.Remove(land); m_buildings.Remove(land);
                                if (m_festival == land) m_festival = -1;
                                Cash(owner);
                                Phase(i);
                            }));
                        return true;
                    }
            }
            return false;
        }
        Dictionary<byte, (string, double)> m_goldKeys;

        // The seat's lands, and the lands of the seats still playing that the seat does not own.
        List<int> Own(int seat) { return m_owners.Where(o => o.Value == seat).Select(o => o.Key).OrderBy(l => l).ToList(); }
        List<int> Others(int seat) { return m_owners.Where(o => o.Value != seat && !m_broke.Contains(o.Value)).Select(o => o.Key).OrderBy(l => l).ToList(); }

        // [seat, count, lands]
        static byte[] Lands(int seat, List<int> lands)
        {
            Body b = new Body().U8(seat).U8(lands.Count);
            foreach (int l in lands) b.U8(l);
            return b.ToArray();
        }

        // The turn goes on once a choice is done: the seat's turn ends.
        void Phase(int seat)
        {
            m_phase = "arrived";
            Next();
            After(m_settings.aiStepSeconds, () => EndTurn(seat));
        }
    }
}
