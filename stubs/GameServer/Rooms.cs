// Rooms and games of the room server. A rank request waits settings.matchWaitSeconds for other
// players asking for the same room size, then fills the room with AI players; a friendly room is
// its owner and AI players in the other seats (FriendlyRoom.cs). A room starts with the board size
// echo (BLOCK_NUMBER) and COMM_ROOM_GAMESTART, and the game goes on from what the clients send.
//
// The dice are random numbers (or settings.dice), a player's choice is sent back to every client
// as done, and the turn passes on; the choices of a turn and their rules are in TurnPlay.cs. In-game actions
// go in room echo packets (COMM_ROOM_DATA_ECHO) as MBActionList data; byte 0 of each action is the
// chess man order (seat). The ones the stand-in writes:
//   BLOCK_NUMBER        [0, board size 9]
//   LOAD_FINISHED       [seat]                      for each AI seat, once the players have loaded
//   SELECT_ORDER        [seat, card]                for each AI seat, once a player has picked
//   TURN_START          [seat, turns left on the island + 1, or 0: not on the island]
//   DICE_ROLL           [seat, die 1, die 2]
//   LAND_ARRIVAL        [seat]                      the chess man moves the dice total
//   LAND_ARRIVAL_NO_OWNER_SELECTING [seat, land]    a player arrived on a land nobody owns: buy it?
//   LAND_ARRIVAL_NO_OWNER_SELECT    [seat, land, 1, 0]   an AI player bought it (a player's choice is sent back)
//   LAND_ARRIVAL_OTHERS_PASSAGE_DIRECT [seat, land, owner seat, toll (8)]   a player on another's land paid the toll
//   GOLDKEY_START       [seat, gold key id]         a player on a gold key land (CHANCE) draws the next card of the client's Goldkey table (or of settings.goldKeys)
//   TURN_FINISHED       [seat, remaining turns of the game]
//   COMM_GAME_GAGE_TIMEOUT []                       a player left a choice to time out: the client's popup closes (its
//                       ReceiveActionPass); the choice is then answered as the client's last button would (TurnPlay.cs Ask)
//   GAME_RESULT, GAME_RESULT_RANK, GAME_RESULT_FRIENDLY, GAME_RESULT_FINISH   the game's end (GameEnd.cs)
// Actions from the clients (LOAD_FINISHED, SELECT_ORDER, LAND_OPEN_FINISHED, the choices) are sent
// back to every client of the room. COMM_ROOM_INGAME_START and the first turn follow once every
// player has sent GAME_START_READY (the lands are shown). The in-game events (GameEvents.cs) come
// before a turn starts and before it ends, on the turns settings.json names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GameServer
{
    public class Seat
    {
        public Session S;          // null: an AI player
        public string Uid, Nick; public int ServerId, CharId, DiceId, DiceLevel = 1, Nation;
        public double Money;
        public bool Ready, Loaded, Picked, StartReady, Auto, Away;   // Away: dropped out of the game, not yet back (Restore.cs)
        public int Pos, Turns, Moved, Bought;   // Bought: the lands bought of nobody (Game.GameEnded counts them)
        public int Item, Team, Regame;   // the start item asked for, the team (4-player rooms), the rematch vote
        public double Stake;             // the buy-in put in the pot (GameEnd.cs)
        public List<Card> AiDeck = new List<Card>();   // an AI player's landmark deck
        public bool AI { get { return S == null; } }
    }

    public class Rooms
    {
        readonly Settings m_settings;
        readonly List<Room> m_rooms = new List<Room>();
        int m_nextRoom = 1;

        public Rooms(Settings settings) { m_settings = settings; }

        // A rank room of that size: joins a room still matching, or opens one.
        public void Rank(Session s, int size, List<int> channels, int mode, bool competition, int item = 0)
        {
            Leave(s, true);
            int channel = channels.Count > 0 ? channels[0] : 1;
            // A competition match is announced with COMM_COMPETITION_ROOM instead.
            if (!competition)
                s.Send(Msg.COMM_MATCHING_ROOM, new Body().U8(0).U8(size).U8(1).U8(channels.Count).Bytes(channels.Select(c => (byte)c).ToArray())
                    .U8(1).U8(mode).I32(m_settings.matchWaitSeconds).ToArray());
            lock (m_rooms)
            {
                Room r = m_rooms.FirstOrDefault(x => x.Kind == RoomKind.Rank && x.Matching && x.Size == size && x.Competition == competition && x.Humans < size);
                if (r == null)
                {
                    r = new Room(this, m_settings, m_nextRoom++, RoomKind.Rank, size, channel, mode) { Competition = competition };
                    m_rooms.Add(r);
                    r.Join(s, item);
                    r.After(m_settings.matchWaitSeconds, r.MatchFound);
                }
                else r.Join(s, item);
                if (r.Humans == size) r.After(0, r.MatchFound);
            }
        }

        // A friendly room of the member count asked for: the owner and AI players in the other
        // seats (FriendlyRoom.cs), started when every seat is ready.
        public void Friendly(Session s, int size, int channel, int mode)
        {
            Leave(s, true);
            s.Send(Msg.COMM_FRIENDLY_ROOM, new byte[] { 0 });
            Room r;
            lock (m_rooms)
            {
                r = new Room(this, m_settings, m_nextRoom++, RoomKind.Friendly, size, channel, mode);
                m_rooms.Add(r);
            }
            r.Join(s);
            r.FillWithAI();
            r.SendRoomInfo();
        }

        // The same seats play again, or wait again, in a new room (a rematch, GameEnd.cs).
        public void Rematch(Room old, List<Seat> seats, Seat owner, int games, bool play)
        {
            Room r = new Room(this, m_settings, m_nextRoom++, old.Kind, old.Size, old.Channel, old.Mode);
            lock (m_rooms) { m_rooms.Remove(old); m_rooms.Add(r); }
            r.Replay(seats, owner, games, play);
        }

        // keepConnection false: the connection dropped, and a player in a game keeps the seat.
        public void Leave(Session s, bool keepConnection)
        {
            Room r = s.Room;
            if (r == null) return;
            r.Leave(s, !keepConnection);
            if (r.Humans == 0) lock (m_rooms) m_rooms.Remove(r);
        }
    }

    public enum RoomKind { Rank, Friendly }

    public partial class Room
    {
        const int BOARD_SIZE = 9, LANDS = 32;
        static readonly string[] AI_NAMES = { "Bot Ari", "Bot Bomi", "Bot Chan" };
        const string AI_CHAT = "행운을 빌어요";

        readonly Rooms m_rooms;
        readonly Settings m_settings;
        readonly List<Seat> m_seats = new List<Seat>();
        readonly Random m_rand = new Random();
        public readonly int Id;
        public int Size, Channel, Mode;
        public readonly RoomKind Kind;
        public bool Competition;
        public bool Matching = true;
        bool m_started, m_playing, m_ended, m_ingameStart;
        int m_turnSeat = -1, m_step;
        readonly Dictionary<int, int> m_owners = new Dictionary<int, int>();   // land id: the seat owning it
        byte[] m_goldKeyIds;   // the ids of the client's Goldkey table, read at the first draw
        string m_phase = "";

        public Room(Rooms rooms, Settings settings, int id, RoomKind kind, int size, int channel, int mode)
        {
            m_rooms = rooms; m_settings = settings; Id = id; Kind = kind; Size = Math.Clamp(size, 2, 4); Channel = channel; Mode = mode;
        }

        public int Humans { get { lock (this) return m_seats.Count(x => !x.AI); } }

        // Runs a step later, unless the room has gone on to another step meanwhile.
        public void After(double seconds, Action step)
        {
            int token;
            lock (this) token = m_step;
            Task.Delay(TimeSpan.FromSeconds(Math.Max(0, seconds))).ContinueWith(_ =>
            {
                lock (this)
                {
                    if (token != m_step || m_ended) return;
                    try { step(); } catch (Exception e) { Console.WriteLine("room {0}: {1}", Id, e); }
                }
            });
        }

        void Next() { m_step++; }

        public void Join(Session s, int item = 0)
        {
            lock (this)
            {
                Player p = s.Player;
                Character c = p?.UsingCharacter;
                Dice d = p?.UsingDice;
                m_seats.Add(new Seat { S = s, Uid = s.Uid, Nick = p?.Nickname ?? s.Nick, ServerId = s.ServerId, CharId = c?.Id ?? 0,
                    DiceId = d?.Id ?? 0, DiceLevel = d?.Level ?? 1, Nation = c?.Nation ?? 0, Money = p?.GameMoney ?? 1000000, Item = item, Team = m_seats.Count % 2 });
                s.Room = this;
            }
        }

        public void FillWithAI()
        {
            lock (this)
            {
                int n = 0;
                while (m_seats.Count < Size)
                {
                    CatalogCharacter c = Catalog.Instance.Characters[m_rand.Next(Catalog.Instance.Characters.Count)];
                    m_seats.Add(new Seat { Uid = "AI", Nick = AI_NAMES[n++ % AI_NAMES.Length], ServerId = 1000000 + Id * 10 + m_seats.Count, Team = m_seats.Count % 2,
                        CharId = c.Id, Nation = c.Nation, DiceId = Catalog.Instance.DiceIds[0], Money = 1000000, Ready = true, AiDeck = BotDeck(c.Nation) });
                }
            }
        }

        // The landmark deck the server plays with: three cards, of the nation first.
        static List<Card> BotDeck(int nation)
        {
            return Catalog.Instance.Cards.OrderBy(x => x.Nation == nation ? 0 : 1).Take(3).Select(x => new Card { Id = x.Id, Grade = x.Grade, Price = x.Price, Deck = 1 }).ToList();
        }

        public void MatchFound()
        {
            if (!Matching) return;
            Matching = false;
            Next();
            FillWithAI();
            SendRoomInfo();
            foreach (Seat s in m_seats) s.Ready = true;
            After(1, BeginStart);
        }

        public void Leave(Session s, bool dropped = false)
        {
            lock (this)
            {
                int i = m_seats.FindIndex(x => x.S == s);
                s.Room = null;
                if (i < 0) return;
                Seat seat = m_seats[i];
                if (!m_started) { m_seats.RemoveAt(i); if (!Matching) SendRoomInfo(); return; }
                // A dropped player's seat waits for the player (Restore.cs): its turns time out
                // as a player's who does not answer.
                if (dropped && m_playing) { s_left[seat.Uid] = this; seat.Away = true; return; }
                // In a game the seat goes on as an AI player.
                seat.S = null;
                seat.Auto = true;
                Broadcast(Msg.COMM_ROOM_EXIT_OTHER, new Body().Text(seat.Nick, Wire.NAME).ToArray());
                if (m_playing && m_turnSeat == i) { Next(); After(m_settings.aiStepSeconds, () => Roll(i)); }
                if (m_seats.All(x => x.AI)) { m_ended = true; Next(); }
            }
        }

        void Broadcast(Msg type, byte[] body)
        {
            foreach (Seat s in m_seats) if (s.S != null && !s.Away) s.S.Send(type, body);
        }

        void Echo(params (byte, byte[])[] actions) { Broadcast(Msg.COMM_ROOM_DATA_ECHO, Wire.Actions(actions)); }

        int SeatOf(Session s) { return m_seats.FindIndex(x => x.S == s); }

        #region Wait room

        // COMM_ROOM_INFOV2 to each player of the room.
        public void SendRoomInfo()
        {
            foreach (Seat to in m_seats.Where(x => x.S != null)) to.S.Send(Msg.COMM_ROOM_INFOV2, RoomInfo(to));
        }

        byte[] RoomInfo(Seat to)
        {
            Body b = new Body().I32(Id).U8(Size == 4 ? 2 : 1).U8(Size).U8(Channel).U8(Mode == 2 ? 1 : 0).U8(m_seats.Count);
            for (int i = 0; i < m_seats.Count; i++)
            {
                // team (4-player rooms: 0 or 1), position (POS_PLAYREADY 5 for a player ready in a
                // friendly room, else POS_ROOM 4)
                Seat s = m_seats[i];
                b.U8(i).I32(s.ServerId).U8(i == OwnerSeat ? 1 : 2).Text(s.Uid, Wire.UID).Text("", Wire.PICURL).Text(s.Nick, Wire.NAME)
                    .U8(Size == 4 ? s.Team : i).U8(Kind == RoomKind.Friendly && s.Ready ? 5 : 4).I32(s.CharId).I32(s.DiceId).U8(i).U8(s.AI ? 1 : 0)
                    .U8(0).U8(Catalog.Instance.Character(s.CharId)?.Grade ?? 1).U8(10).U8(s.Nation).U8(0)
                    .I64((long)s.Money).I32(1000);
            }
            b.U8(0);                                   // invited players
            b.U8(to == m_seats[OwnerSeat] ? 1 : 0);    // is owner
            b.U8(Kind == RoomKind.Rank ? 1 : 0);       // rank match
            b.U8(Competition ? 1 : 0);
            b.U8(m_seats.Count);
            foreach (Seat s in m_seats) b.I32(0).I32(10).I32(5);
            b.I32(0);                                  // competition card buff
            b.U8(Kind == RoomKind.Friendly ? 1 : 0);   // private room
            b.U8(1).U8(0).U8(0).U8(0);                 // AI level, unlimited friends, co-op, continue
            return b.ToArray();
        }

        // The friendly room's owner (CHANGE_HOST_USER, FriendlyRoom.cs), or else the first player.
        Seat m_owner;
        int OwnerSeat { get { int i = m_seats.IndexOf(m_owner); if (i < 0) i = m_seats.FindIndex(x => !x.AI); return i < 0 ? 0 : i; } }

        public void Handle(Session s, Msg type, byte[] b)
        {
            lock (this)
            {
                int seat = SeatOf(s);
                if (seat < 0) return;
                switch (type)
                {
                    case Msg.READY:
                    case Msg.ROOM_WAITING_RES:
                        // [start item id (4), unlimited money (4)]
                        if (b.Length >= 4) m_seats[seat].Item = (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
                        m_seats[seat].Ready = !m_seats[seat].Ready || Kind == RoomKind.Rank;
                        if (Kind == RoomKind.Friendly) Ready(seat);
                        else if (!m_started && m_seats.All(x => x.Ready)) BeginStart();
                        break;
                    case Msg.MEMBER_RULE_CHANGE:
                        RuleChange(seat, b);
                        break;
                    case Msg.ROOM_USER_KICK:
                        Kick(seat, b);
                        break;
                    case Msg.OPCODE_ROOM_INVITE_FRIEND:
                        Invite(seat, b);
                        break;
                    case Msg.CHANGE_HOST_USER:
                        ChangeHost(seat, b);
                        break;
                    case Msg.ROOM_TEAM_CHANGE:
                        ChangeTeam(seat, b);
                        break;
                    case Msg.MEMBER_REGAME_SELECT:
                    case Msg.MEMBER_REGAME_BUY_ITEM:
                        Regame(seat, type, b);
                        break;
                    case Msg.ROOM_RESTART:
                        Restart(seat);
                        break;
                    case Msg.GAME_RE_ALL_LANDINFO:
                        Resume(seat);
                        break;
                    case Msg.RWAIT_ROOM:
                        Rewait(seat);
                        break;
                    case Msg.ROOM_INFO:
                        s.Send(Msg.COMM_ROOM_INFOV2, RoomInfo(m_seats[seat]));
                        break;
                    case Msg.ROOM_START:
                        if (!m_playing && m_started) StartGame();
                        break;
                    case Msg.CMD_USER_INFO_IN_ROOM:
                        if (b.Length > 0 && b[0] < m_seats.Count) s.Send(Msg.COMM_WAITROOM_USER_INFO_V2, UserInfo(b[0], true));
                        break;
                    case Msg.CMD_USER_INFO:
                        if (b.Length > 0 && b[0] < m_seats.Count) s.Send(Msg.COMM_GAME_USER_INFO_V2, UserInfo(b[0], false));
                        break;
                    case Msg.GAME_AUTOPLAY:
                        if (b.Length > 1 && b[0] < m_seats.Count)
                        {
                            m_seats[b[0]].Auto = b[1] == 1;
                            Broadcast(Msg.COMM_GAME_AUTOPLAY_CHANGE, new byte[] { b[0], b[1] });
                        }
                        break;
                    case Msg.GAME_ALL_LANDINFO:
                        s.Send(Msg.COMM_GAME_LAND_INFO, LandInfo());
                        break;
                    case Msg.GAME_START_READY:
                        m_seats[seat].StartReady = true;
                        if (m_playing && !m_ingameStart && m_seats.All(x => x.AI || x.StartReady))
                        {
                            m_ingameStart = true;
                            Broadcast(Msg.COMM_ROOM_INGAME_START, new byte[0]);
                            SendItemBuffs();
                            Next();
                            After(1, () => Turn(0));
                        }
                        break;
                    case Msg.GAME_DICE:
                        if (m_playing && seat == m_turnSeat && m_phase == "dice") { Next(); Roll(seat); }
                        break;
                    case Msg.CMD_BANKRUPT_GAME_EXIT:
                        if (m_playing && m_broke.Contains(seat) && seat != m_turnSeat) BankruptExit(seat);
                        break;
                    case Msg.CMD_EVENT_LAND_INFO_NEW:
                        EventLandInfo(s, b);
                        break;
                    case Msg.CMD_CHAT_INGAME:
                        // A chat line or an emoticon, to everyone in the room as it came; each AI
                        // player answers a chat line [0, size, order, option, text] with its own.
                        Broadcast(Msg.COMM_ECHO, b);
                        if (b.Length > 7)
                            foreach (int i in AiSeats().ToList())
                            {
                                byte[] line = new byte[b.Length];
                                Array.Copy(b, line, 4);
                                line[2] = (byte)i;
                                byte[] text = System.Text.Encoding.UTF8.GetBytes(AI_CHAT);
                                Array.Copy(text, 0, line, 4, Math.Min(text.Length, line.Length - 4));
                                Broadcast(Msg.COMM_ECHO, line);
                            }
                        break;
                    case Msg.CMD_SERVER_COMMON:
                        // [0, size, command, ...]: chat on/off [0, size, CMD_CHAT_ON_OFF, on, uid (20)]
                        // goes to everyone as COMM_ECHO [0, size, order, on, uid].
                        if (b.Length > 3 && b[2] == (byte)Msg.CMD_CHAT_ON_OFF)
                        {
                            byte[] echo = (byte[])b.Clone();
                            echo[2] = (byte)seat;
                            Broadcast(Msg.COMM_ECHO, echo);
                        }
                        break;
                    case Msg.COMM_ROOM_DATA_ECHO:
                    case Msg.MSG_CLIENT_ECHO:
                        foreach ((byte act, byte[] data) in Wire.ReadActions(b)) Action(seat, act, data);
                        break;
                }
            }
        }

        // COMM_WAITROOM_USER_INFO_V2 / COMM_GAME_USER_INFO_V2 of a seat: character, dice, record,
        // deck (the card deck by nation) and uid; 20 character stats (the client reads that many).
        byte[] UserInfo(int i, bool waitRoom)
        {
            Seat s = m_seats[i];
            Player p = s.AI ? null : Game.Instance.FindPlayer(s.Uid);
            Body b = new Body().U8(i).I32(s.CharId).U8(1).U8(0).U8(20);
            for (int k = 0; k < 20; k++) b.I32(0);
            b.I32(s.DiceId).U8(s.DiceLevel).U8(3).I32(0).I32(0).I32(0);
            b.Text("", Wire.PICURL).U8(waitRoom ? Catalog.Instance.Character(s.CharId)?.Grade ?? 1 : p?.Level ?? 1);
            b.I64(0).I64(0).I32(p?.Wins ?? 0).I32(p?.Defeats ?? 0);
            List<Card> deck = s.AI ? s.AiDeck : p?.Cards.Where(c => c.Deck == 1).ToList() ?? new List<Card>();
            b.U8(deck.Count == 0 ? 0 : (int)deck.Average(c => c.Grade)).I32(p?.Cards.Count ?? deck.Count).I32(deck.Count);
            List<IGrouping<int, Card>> nations = deck.GroupBy(c => Catalog.Instance.Card(c.Id)?.Nation ?? 0).ToList();
            b.U8(nations.Count);
            foreach (IGrouping<int, Card> g in nations)
            {
                b.U8(g.Key).U8(g.Count());
                foreach (Card c in g) b.I32(c.Id).U8(c.Grade).U8(c.Level).I64((long)c.Price);
            }
            b.I64((long)deck.Sum(c => c.Price)).Text(s.AI ? "AI" : s.Uid, Wire.UID);
            b.I32(p?.Wins ?? 0).I32(p?.Defeats ?? 0).I32(0).I32(0).I32(p?.WinStreak ?? 0);
            b.U8(s.Nation).U8(0);
            return b.ToArray();
        }

        // COMM_GAME_LAND_INFO (MBNetworkTCP.ReceiveGameLandInfo): the land count, the gold key count,
        // then per land its land data id, land id, building state, opened flag, buy price, toll,
        // multiplier (hundredths) and event type (2: a gold key land).
        byte[] LandInfo()
        {
            Body b = new Body().U8(LANDS).U8(0);
            for (int i = 0; i < LANDS; i++)
            {
                CatalogLand land = Land(i);
                long price = (long)(land?.Price ?? 0);
                b.U8(i).U8(i).U8(0).U8(0).I64(price).I64(price / 10).I32(100).U8(LandEvent(i, land));
            }
            return b.ToArray();
        }

        // The owner's client answers the board size with ROOM_START; the game starts then, or
        // after settings.startTimeoutSeconds.
        void BeginStart()
        {
            if (m_started) return;
            m_started = true;
            Matching = false;
            Next();
            Echo((Act.BLOCK_NUMBER, new byte[] { 0, BOARD_SIZE }));
            After(m_settings.startTimeoutSeconds, StartGame);
        }

        #endregion

        #region Game

        // COMM_ROOM_GAMESTART: the turns of the game, then per seat its server id, order, start dice, AI
        // flag, card count, cash and total money, character, dice, team, name, picture, first-play
        // flag; then the start money.
        void StartGame()
        {
            if (m_playing) return;
            m_playing = true;
            Next();
            BeginGame();
            foreach (Seat s in m_seats.Where(x => x.AI)) { s.Loaded = s.Picked = s.StartReady = true; }
            if (m_settings.startMoney > 0) foreach (Seat s in m_seats) s.Money = m_settings.startMoney;
            Body b = new Body().U8(m_settings.gameTurns);
            for (int i = 0; i < m_seats.Count; i++)
            {
                Seat s = m_seats[i];
                int cards = s.AI ? s.AiDeck.Count : Game.Instance.FindPlayer(s.Uid)?.Cards.Count(c => c.Deck == 1) ?? 0;
                b.I32(s.ServerId).U8(i).U8(1 + m_rand.Next(6)).U8(s.AI ? 1 : 0).U8(cards).I64((long)s.Money).I64((long)s.Money)
                    .I32(s.CharId).I32(s.DiceId).U8(s.DiceLevel).U8(Size == 4 ? s.Team : i).Text(s.Nick, Wire.NAME).Text("", Wire.PICURL).U8(0).Text("", Wire.PICURL);
            }
            b.I64((long)m_seats[0].Money);
            Broadcast(Msg.COMM_ROOM_GAMESTART, b.ToArray());
            Broadcast(Msg.COMM_USER_CARD_DECK, new byte[0]);
            // A client that sends nothing more is played for.
            After(m_settings.turnTimeoutSeconds, () => Turn(0));
        }

        void Action(int seat, byte act, byte[] data)
        {
            Seat s = m_seats[seat];
            if (Competition && CompetitionAction(seat, act)) return;
            if (EventAction(seat, act, data)) return;
            if (Answer(seat, act, data)) return;
            switch (act)
            {
                case Act.BLOCK_NUMBER:
                    if (!m_started) BeginStart();
                    return;
                case Act.TURN_PING:
                    return;
                case Act.TURN_START:
                    return;   // turns are given by the server
                case Act.LOAD_FINISHED:
                    s.Loaded = true;
                    Echo((act, data));
                    if (m_seats.All(x => x.Loaded))
                        foreach (int i in AiSeats()) Echo((Act.LOAD_FINISHED, new[] { (byte)i }));
                    return;
                case Act.SELECT_ORDER:
                    bool first = m_seats.All(x => x.AI || !x.Picked);
                    s.Picked = true;
                    Echo((act, data));
                    if (first) foreach (int i in AiSeats()) Echo((Act.SELECT_ORDER, new[] { (byte)i, (byte)(i + 1) }));
                    return;
                case Act.LAND_ARRIVAL_NO_OWNER_SELECT:
                    // [seat, land, 1: bought, extension ticket]
                    if (seat == m_turnSeat && m_phase == "arrived" && data.Length > 2 && data[2] == 1)
                    {
                        m_owners[data[1]] = seat;
                        s.Money -= Land(data[1])?.Price ?? 0;
                        s.Bought++;
                    }
                    goto default;
                case Act.TURN_FINISHED:
                case Act.TURN_FINISHED_AND_NEXTPLAY:
                    if (seat == m_turnSeat && m_phase == "arrived") { Next(); EndTurn(seat); }
                    return;
                default:
                    // A choice: sent back to everyone as done; the choice of the player whose
                    // turn it is ends the turn.
                    Echo((act, data));
                    if (m_playing && seat == m_turnSeat && m_phase == "arrived") { Next(); After(m_settings.aiStepSeconds, () => EndTurn(seat)); }
                    return;
            }
        }

        IEnumerable<int> AiSeats() { return Enumerable.Range(0, m_seats.Count).Where(i => m_seats[i].AI); }

        void Turn(int seat)
        {
            if (!m_playing || m_ended || TurnEvents(seat)) return;
            Next();
            if (m_broke.Contains(seat)) { m_seats[seat].Turns++; Turn((seat + 1) % m_seats.Count); return; }
            m_turnSeat = seat;
            m_phase = "dice";
            Echo((Act.TURN_START, new[] { (byte)seat, IslandTurns(seat) }));
            if (TurnChoice(seat)) return;
            Seat s = m_seats[seat];
            After(s.AI || s.Auto ? m_settings.aiStepSeconds : m_settings.turnTimeoutSeconds, () => Roll(seat));
        }

        // Two random dice; the seat moves that far round the board.
        void Roll(int seat)
        {
            Next();
            (int d1, int d2) = Dice();
            Move(seat, d1, d2);
        }

        void Move(int seat, int d1, int d2)
        {
            Seat s = m_seats[seat];
            s.Pos = (s.Pos + d1 + d2) % LANDS; s.Moved += d1 + d2;
            m_phase = "rolled";
            Echo((Act.DICE_ROLL, new[] { (byte)seat, (byte)d1, (byte)d2 }));
            After(1, () =>
            {
                m_phase = "arrived";
                Echo((Act.LAND_ARRIVAL, new[] { (byte)seat }));
                Arrived(seat);
            });
        }

        // On a land nobody owns the player is offered it when the cash covers its price (an AI
        // player buys it); the choice ends the turn. On another's land the toll (the one LandInfo
        // gave) is paid. Elsewhere no choice is asked: the turn ends. On a gold key land a card is drawn.
        void Arrived(int seat)
        {
            Seat s = m_seats[seat];
            CatalogLand land = Land(s.Pos);
            if (ArrivedChoice(seat)) return;
            if (land?.Type == "NORMAL" && !m_owners.ContainsKey(s.Pos) && s.Money >= land.Price)
            {
                if (!s.AI && !s.Auto)
                {
                    Echo((Act.LAND_ARRIVAL_NO_OWNER_SELECTING, new[] { (byte)seat, (byte)s.Pos }));
                    After(m_settings.turnTimeoutSeconds, () => { Broadcast(Msg.COMM_GAME_GAGE_TIMEOUT, new byte[0]); Action(seat, Act.LAND_ARRIVAL_NO_OWNER_SELECT, new byte[] { (byte)seat, (byte)s.Pos, 0, 0 }); });
                    return;
                }
                m_owners[s.Pos] = seat;
                s.Money -= land.Price;
                s.Bought++;
                Echo((Act.LAND_ARRIVAL_NO_OWNER_SELECT, new byte[] { (byte)seat, (byte)s.Pos, 1, 0 }));
            }
            else if (land?.Type == "CHANCE")
            {
                if (m_goldKeyIds == null)
                    m_goldKeyIds = m_settings.goldKeys?.Select(k => (byte)k).ToArray() ?? System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(
                        System.IO.Path.Combine(m_settings.cdnRoot, "textassets", "Goldkey@eng.json")))["goldkey"].AsArray().Select(k => (byte)(int)k["id"]).ToArray();
                byte id = m_goldKeyIds[m_draws++ % m_goldKeyIds.Length];
                Echo((Act.GOLDKEY_START, new[] { (byte)seat, id }));
                if (GoldKey(seat, id)) return;
            }
            After(m_settings.aiStepSeconds, () => EndTurn(seat));
        }

        static CatalogLand Land(int id) { return Catalog.Instance.Lands.FirstOrDefault(x => x.Id == id); }

        void EndTurn(int seat)
        {
            if (EndTurnEvents(seat)) return;
            Next();
            Seat s = m_seats[seat];
            s.Turns++;
            m_phase = "";
            Echo((Act.TURN_FINISHED, new[] { (byte)seat, (byte)TurnsLeft() }));
            if (m_seats.All(x => x.Turns >= m_settings.gameTurns)) { EndGame(); return; }
            After(0.5, () => Turn((seat + 1) % m_seats.Count));
        }

        // The seats by the lands moved, the first first (a bankrupt seat's -1 puts it last).
        List<int> Ranking() { return Enumerable.Range(0, m_seats.Count).OrderByDescending(i => m_seats[i].Moved).ThenBy(i => i).ToList(); }

        // The ranks go by the lands moved; the first takes the pot of buy-ins, the players' missions,
        // records, experience and levels are updated (GameEnd.cs, Game.GameEnded).
        void EndGame()
        {
            foreach (Seat s in m_seats) s.Away = false;
            List<int> order = Ranking();
            if (Competition)
            {
                foreach (Seat s in m_seats.Where(x => !x.AI))
                    Game.Instance.GameEnded(s.Uid, order[0] == m_seats.IndexOf(s), s.Turns, s.Bought, 0);
                CompetitionResult(order);
            }
            else
            {
                if (Kind == RoomKind.Friendly)
                {
                    Body b = new Body().U8(m_seats.Count);
                    for (int i = 0; i < m_seats.Count; i++) b.U8(i).U8(order.IndexOf(i) + 1);
                    Echo((Act.GAME_RESULT, b.ToArray()));
                }
                SendResults(order);
            }
            m_playing = false;
            foreach (Seat s in m_seats) s_left.TryRemove(s.Uid, out _);
            Next();
            After(1, () => { Broadcast(Msg.COMM_ROOM_GAME_END, new byte[0]); m_ended = true; });
        }

        #endregion
    }
}
