// The in-game events of a room's game: each comes on the turn of the game that settings.json
// "events" names for it (the game's turns counted over all seats, 1 its first; 0 never), at the start
// of that turn (before TURN_START: the missions, the last pang) or at its end (before TURN_FINISHED:
// the others). A choice asked of a player is waited for (an AI player is answered for after
// settings.aiStepSeconds, a player who does not answer after settings.turnTimeoutSeconds); then the
// turn goes on. The actions the stand-in writes (byte 0 the seat, as in Rooms.cs; the client reads
// them in MBGamePlayManager.PlayGameAction):
//   INGAME_MISSION_INFO [seat, mission type 1, mission id 1, group count 1, then the group: land and
//                        owner (255: none) three times (land 0: none), winner (255: none), reward type
//                        1 (tolls times the amount), amount 2 (8)]   turn "mission"; again after each
//                        turn in which one of its lands (the first nation's) changed hands
//   LAND_MISSION_ACTIVE [seat, land, mission kind 0]         a player's turn ended on a mission land
//   COMPETITION_MISSION_INFO / SPECIAL_MISSION_INFO [seat, state (0 start, 1 renewed, 2 done), mission
//                        id, success type (1 visit, 2 own, 4 combo), 1: the first, focus line 0, count,
//                        then per land: land, count, owner; count, reward lands]   turn
//                        "competitionMission" in a competition (mission "competitionMissionId" of the
//                        client's Challenge_Mission_Info, the first two nations' lands), turn
//                        "specialMission" in a speed room (the first Special_Mission_Info, the first
//                        two nations' lands); again after each turn in which one of its lands changed hands
//   COMPETITION_MISSION_INFO_COMBO [seat, count, then per seat: seat, pairs of neighbouring lands it
//                        owns]   after each turn of a competition with its mission
//   LAST_PANG_STATE     [seat, state (eLAST_PANG_GAMETYPE), count, then per seat: seat, rank (0: the
//                        leader)]   turn "lastPang": the leader (the first seat) is asked (1), then
//                        the second seat (2); both yes (LAST_PANG_ANSWER [seat, 1]) play it (5), a no
//                        ends it (4, then 6)
//   LADDER_GAME_INFO    [seat, round, stake (4), count, then per seat: seat, join type, line (1-5, 0:
//                        none), money won (4); count, then per line: line, 0, money (4), reward place
//                        (0-4); rows, columns, then per cell: column, row, link (1 right, 2 left)]
//                        turn "ladder": each seat in it picks a line (LADDER_GAME_SELECT [seat, 1,
//                        line]), sent to all as LADDER_GAME_SELECT_FAIL [seat, join type, 0 (taken),
//                        line, 1: an AI's]; when all have picked, LADDER_GAME_RESULT [seat, 1: the last
//                        round, then the players and lines as in the info]. Every place pays in the
//                        first round: a player may play a second round (LADDER_RETRY_SELECT [seat, 6])
//                        or keep the money (4), sent to all as LADDER_RETRY_SELECT [seat, join type, 1:
//                        an AI's; AI players keep it]; the money kept or won in the last round goes
//                        to the cash (USER_CASH_UPDATE, TurnPlay.cs)
//   BUILD_SKILL         [seat, building skill id 1]           turn "buildSkill"
//   USER_SKILL_ACTIVE   [seat, character skill 15 (my buildings up), experience (4)]   turn "charSkill"
//   BD_SKILL_USER_LAND_SELECTING [seat, skill 8 (building change)]   turn "buildSkillSelect": the player
//                        picks another's land (BD_SKILL_USER_LAND_SELECT [seat, skill, land])
//   LANDITEM_SELECTING  [seat, nation skill id (4), count, lands]   turn "landItem": the player picks a
//                        land (LANDITEM_SELECT [seat, 1, land, skill id (4)]; 0: none)
//   LANDITEM_SELECTING_V2 [seat, nation skill id (4)]         turn "skillSelect" (LANDITEM_SELECT_V2)
//   LUCKY_SELECTING     [seat, lucky id 4, select type 0, count, lands]   turn "lucky": the land tapped
//                        (GOLDKEY_PREV_SELECT [id, seat, 1, land, 0, 1: lucky]) is sent back; the choice
//                        (LUCKY_SELECT [seat, id, 1, land]) is sent back, then LUCKY_EFFECT [seat, id]
//   BUILDING_REFILL_SELECTING [seat]                         turn "refill" (BUILDING_REFILL_SELECT [seat, 1: yes])
//   SPEED_SELECTING     [seat, count, lands]                 turn "speed", speed rooms (SPEED_SELECT [seat, land])
//   SPECIAL_MISSION_SELECTING [seat, count, lands]           turn "specialMissionSelect", speed rooms: the
//                        special mission's lands (none running: the open lands); SPECIAL_MISSION_SELECT
//                        [seat, mission id, land] is sent back
//   COUPLE_PAYFOR_SELECTING [helper seat, reason 0 (a toll), round 1, multiplier (tenths), toll (8)]
//                        turn "angel", 4-player (team) rooms: the teammate of the turn's seat is asked
//                        whether it pays the toll of the seat's land (COUPLE_PAYFOR_SELECT [0 pays, 1
//                        not], with no seat: sent to all as [helper seat, answer]); a yes moves the
//                        toll from the teammate's cash to the seat's (USER_CASH_UPDATE of both)
//   FEVER_GAUGE         [seat, reason 1 (passage), added (4), extra (4), total (4)]   in a speed room a
//                        seat's gauge fills by "feverGauge" (1000 full) at the end of each of its turns;
//                        FEVER_ACTION_REQ [seat] is answered FEVER_ACTION_RES [seat, 0: used (1: not
//                        full), total (4)] and empties a full gauge
// COMM_GAME_SPECIAL_LAND_INFO_NEW answers CMD_EVENT_LAND_INFO_NEW [map type]: [map type, price (8)],
// for the bank (6) then its three level prices (8 each), level and multiplier; the bank is the land
// "bankLand" names (its event type 1 in COMM_GAME_LAND_INFO).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class EventSettings
    {
        public int mission { get; set; }
        public int lastPang { get; set; }
        public int ladder { get; set; }
        public int buildSkill { get; set; }
        public int buildSkillSelect { get; set; }
        public int charSkill { get; set; }
        public int landItem { get; set; }
        public int skillSelect { get; set; }
        public int lucky { get; set; }
        public int refill { get; set; }
        public int speed { get; set; }
        public int feverGauge { get; set; }
        public int competitionMission { get; set; }
        public int competitionMissionId { get; set; } = 1;
        public int specialMission { get; set; }
        public int specialMissionSelect { get; set; }
        public int angel { get; set; }
        public int bankLand { get; set; } = -1;
    }

    public partial class Room
    {
        const int LADDER_LINES = 5, LADDER_ROWS = 5, FEVER_FULL = 1000;
        const byte NONE = 255;
        // The money of each reward place, in 10,000s: every place pays in the first round, the second
        // (played again by the first round's winners) may lose all.
        static readonly int[][] LADDER_PRIZES = { new[] { 100, 50, 300, 30, 50 }, new[] { 200, 0, 600, 0, 100 } };

        int m_gameTurn;                 // turns begun in this game
        bool m_turnEvents, m_endEvents; // this turn's start / end events have been played
        readonly Queue<Action> m_events = new Queue<Action>();
        Action m_afterEvents;
        byte m_waitAct; int m_waitSeat = -1;
        Action<byte[]> m_onAnswer;
        readonly Dictionary<int, int> m_fever = new Dictionary<int, int>();
        int[] m_missionLands; string m_missionOwners;   // the in-game mission's lands and their owners sent last
        // The ladder: the lines' links ("column x row" -> 1 right, 2 left), each seat's line and join type.
        Dictionary<string, int> m_ladder; readonly Dictionary<int, int> m_ladderLine = new Dictionary<int, int>();
        readonly Dictionary<int, int> m_ladderJoin = new Dictionary<int, int>();
        int m_ladderRound;

        EventSettings Events { get { return m_settings.events; } }

        // Before TURN_START: true when events come first (they call Turn again).
        bool TurnEvents(int seat)
        {
            if (m_turnEvents) return false;
            m_turnEvents = true;
            m_gameTurn++;
            List<Action> due = new List<Action>();
            if (Events.mission == m_gameTurn) due.Add(() => { m_missionLands = NationLands(1); SendMission(seat); });
            if (Events.lastPang == m_gameTurn) due.Add(() => LastPang(seat));
            if (Events.competitionMission == m_gameTurn && Competition) due.Add(() => StartComMission(seat, Act.COMPETITION_MISSION_INFO, Events.competitionMissionId,
                NationLands(1).Concat(NationLands(2))));
            if (Events.specialMission == m_gameTurn && Mode == 2) due.Add(() => StartComMission(seat, Act.SPECIAL_MISSION_INFO, SpecialMission()["id"].GetValue<int>(),
                NationLands(1).Concat(NationLands(2))));
            return Play(due, () => Turn(seat));
        }

        // Before TURN_FINISHED: true when events come first (they call EndTurn again); the next turn's
        // start has its own events.
        bool EndTurnEvents(int seat)
        {
            if (!m_endEvents)
            {
                m_endEvents = true;
                if (EndEvents(seat)) return true;
            }
            m_turnEvents = m_endEvents = false;
            return false;
        }

        bool EndEvents(int seat)
        {
            Seat s = m_seats[seat];
            List<Action> due = new List<Action>();
            if (m_missionLands != null && m_missionLands.Contains(s.Pos)) due.Add(() => Passive(1, (Act.LAND_MISSION_ACTIVE, new byte[] { (byte)seat, (byte)s.Pos, 0 })));
            if (m_missionLands != null && Owners(m_missionLands) != m_missionOwners) due.Add(() => SendMission(seat));
            if (m_comMission != null && m_comMission.Owners != Owners(m_comMission.Lands)) due.Add(() => SendComMission(seat));
            if (m_comMission != null && m_comMission.Act == Act.COMPETITION_MISSION_INFO) due.Add(() => Passive(0.5, (Act.COMPETITION_MISSION_INFO_COMBO, Combos())));
            if (Events.buildSkill == m_gameTurn) due.Add(() => Passive(3, (Act.BUILD_SKILL, new byte[] { (byte)seat, 1 })));
            if (Events.charSkill == m_gameTurn) due.Add(() => Passive(3, (Act.USER_SKILL_ACTIVE, new Body().U8(seat).U8(15).I32(10).ToArray())));
            if (Events.buildSkillSelect == m_gameTurn) due.Add(() => Ask(seat, Act.BD_SKILL_USER_LAND_SELECT, new byte[] { (byte)seat, 8 },
                (Act.BD_SKILL_USER_LAND_SELECTING, new byte[] { (byte)seat, 8 })));
            if (Events.landItem == m_gameTurn) due.Add(() => Ask(seat, Act.LANDITEM_SELECT, new Body().U8(seat).U8(0).U8(0).I32(NationItem(s)).ToArray(),
                (Act.LANDITEM_SELECTING, new Body().U8(seat).I32(NationItem(s)).U8(OpenLands().Length).Bytes(OpenLands()).ToArray())));
            if (Events.skillSelect == m_gameTurn) due.Add(() => Ask(seat, Act.LANDITEM_SELECT_V2, new byte[] { (byte)seat, 0, NONE, 0 },
                (Act.LANDITEM_SELECTING_V2, new Body().U8(seat).I32(NationItem(s)).ToArray())));
            if (Events.lucky == m_gameTurn) due.Add(() => Lucky(seat));
            if (Events.refill == m_gameTurn) due.Add(() => Ask(seat, Act.BUILDING_REFILL_SELECT, new byte[] { (byte)seat, 0 },
                (Act.BUILDING_REFILL_SELECTING, new byte[] { (byte)seat })));
            if (Events.speed == m_gameTurn && Mode == 2) due.Add(() => Ask(seat, Act.SPEED_SELECT, new byte[] { (byte)seat, (byte)s.Pos },
                (Act.SPEED_SELECTING, new Body().U8(seat).U8(OpenLands().Length).Bytes(OpenLands()).ToArray())));
            if (Events.specialMissionSelect == m_gameTurn && Mode == 2) due.Add(() => SelectSpecialMission(seat));
            if (Events.angel == m_gameTurn && Size == 4) due.Add(() => Angel(seat));
            if (Events.ladder == m_gameTurn) due.Add(() => Ladder(seat, 1));
            if (Mode == 2 && Events.feverGauge > 0) due.Add(() => Fever(seat));
            return Play(due, () => EndTurn(seat));
        }

        // Plays the events one after another, then goes on; false when there are none.
        bool Play(List<Action> events, Action then)
        {
            if (events.Count == 0) return false;
            m_phase = "event";
            foreach (Action e in events) m_events.Enqueue(e);
            m_afterEvents = then;
            NextEvent();
            return true;
        }

        void NextEvent()
        {
            Next();
            m_waitAct = 0; m_onAnswer = null;
            if (m_events.Count > 0) { m_events.Dequeue()(); return; }
            Action then = m_afterEvents;
            m_afterEvents = null;
            then?.Invoke();
        }

        // Sends the actions; the next event follows after that many seconds.
        void Passive(double seconds, params (byte, byte[])[] actions)
        {
            Echo(actions);
            After(seconds, NextEvent);
        }

        // Sends the actions and waits for act from the seat (an AI's or a late answer: defaultAnswer).
        void Ask(int seat, byte act, byte[] defaultAnswer, params (byte, byte[])[] actions)
        {
            Echo(actions);
            Await(seat, act, defaultAnswer, data => { Echo((act, data)); NextEvent(); });
        }

        void Await(int seat, byte act, byte[] defaultAnswer, Action<byte[]> onAnswer)
        {
            m_waitSeat = seat; m_waitAct = act; m_onAnswer = onAnswer;
            Seat s = m_seats[seat];
            After(s.AI || s.Auto ? m_settings.aiStepSeconds : m_settings.turnTimeoutSeconds, () => Answer(defaultAnswer));
        }

        void Answer(byte[] data)
        {
            Action<byte[]> a = m_onAnswer;
            m_onAnswer = null; m_waitAct = 0;
            Next();
            a?.Invoke(data);
        }

        // A client's action of an event; true when it is handled here.
        bool EventAction(int seat, byte act, byte[] data)
        {
            if (act == Act.FEVER_ACTION_REQ && Mode == 2)
            {
                int total = m_fever.GetValueOrDefault(seat);
                if (total >= FEVER_FULL) m_fever[seat] = 0;
                Echo((Act.FEVER_ACTION_RES, new Body().U8(seat).U8(total >= FEVER_FULL ? 0 : 1).I32(m_fever.GetValueOrDefault(seat)).ToArray()));
                return true;
            }
            if (act == Act.GOLDKEY_PREV_SELECT && data.Length > 5 && data[5] == 1) { Echo((act, data)); return true; }
            if (m_waitAct == 0 || act != m_waitAct) return false;
            if (seat == m_waitSeat) Answer(data);
            return true;
        }

        // COMM_GAME_SPECIAL_LAND_INFO_NEW: the price of the event land asked about.
        public void EventLandInfo(Session s, byte[] b)
        {
            int type = b.Length > 0 ? b[0] : 0;
            Body a = new Body().U8(type).I64(type == 3 ? 200000 : type == 5 ? 100000 : type == 6 ? 300000 : 0);
            if (type == 6) a.I64(100000).I64(200000).I64(300000).U8(1).U8(2);
            s.Send(Msg.COMM_GAME_SPECIAL_LAND_INFO_NEW, a.ToArray());
        }

        // The land's event type in COMM_GAME_LAND_INFO: 1 the bank, 2 a gold key land.
        int LandEvent(int id, CatalogLand land) { return id == Events.bankLand ? 1 : land?.Type == "CHANCE" ? 2 : 0; }

        static int NationItem(Seat s)
        {
            Player p = s.AI ? null : Game.Instance.FindPlayer(s.Uid);
            return p?.NationItems.FirstOrDefault()?.Id ?? (int)Catalog.Instance.Design["nation_item_design"]["nation_item_design"][0]["id"];
        }

        byte[] OpenLands() { return Catalog.Instance.Lands.Where(l => l.Type == "NORMAL").Select(l => (byte)l.Id).ToArray(); }

        int[] NationLands(int nation) { return Catalog.Instance.Lands.Where(l => l.Type == "NORMAL" && l.Nation == nation).Select(l => l.Id).ToArray(); }

        int Owner(int land) { return m_owners.TryGetValue(land, out int o) ? o : NONE; }

        string Owners(int[] lands) { return string.Join(",", lands.Select(Owner)); }

        #region Mission

        void SendMission(int seat)
        {
            m_missionOwners = Owners(m_missionLands);
            int[] owners = m_missionLands.Select(Owner).ToArray();
            Body b = new Body().U8(seat).U8(1).U8(1).U8(1);
            for (int i = 0; i < 3; i++) b.U8(i < m_missionLands.Length ? m_missionLands[i] : 0).U8(i < owners.Length ? owners[i] : NONE);
            b.U8(owners.Distinct().Count() == 1 && owners[0] != NONE ? owners[0] : NONE).U8(1).I64(2);
            Passive(6, (Act.INGAME_MISSION_INFO, b.ToArray()));
        }

        #endregion

        #region Competition and special missions

        class ComMission { public byte Act; public int Id; public int[] Lands; public string Owners; }
        ComMission m_comMission;

        // The first special mission of the client's data.
        JsonNode SpecialMission()
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(m_settings.cdnRoot, "textassets", "Special_Mission_Info@eng.json")))["Special_Mission_Info"][0];
        }

        void StartComMission(int seat, byte act, int id, IEnumerable<int> lands)
        {
            m_comMission = new ComMission { Act = act, Id = id, Lands = lands.ToArray() };
            SendComMission(seat);
        }

        // The mission's lands and who owns them; the first one sets the mission up (state 0), the
        // others renew it (1) or tell who took all its lands (2).
        void SendComMission(int seat)
        {
            ComMission m = m_comMission;
            bool first = m.Owners == null;
            m.Owners = Owners(m.Lands);
            int state = first ? 0 : m.Lands.Select(Owner).Distinct().Count() == 1 && Owner(m.Lands[0]) != NONE ? 2 : 1;
            // Success type: a special mission visits its land, a competition mission owns them; 160
            // and 161 (the client's combo missions) count combos.
            int type = m.Act == Act.SPECIAL_MISSION_INFO ? 1 : m.Id >= 160 ? 4 : 2;
            Body b = new Body().U8(seat).U8(state).U8(m.Id).U8(type).U8(first ? 1 : 0).U8(0).U8(m.Lands.Length);
            foreach (int land in m.Lands) { b.U8(land); if (Owner(land) == NONE) b.U8(0); else b.U8(1).U8(Owner(land)); }
            b.U8(0);
            Passive(first || state == 2 ? 4 : 0.5, (m.Act, b.ToArray()));
        }

        // The lands of the special mission (or, with none running, the open lands) to pick one of.
        void SelectSpecialMission(int seat)
        {
            byte[] lands = m_comMission != null ? m_comMission.Lands.Select(l => (byte)l).ToArray() : OpenLands();
            Ask(seat, Act.SPECIAL_MISSION_SELECT, new byte[] { (byte)seat, 0, lands[0] },
                (Act.SPECIAL_MISSION_SELECTING, new Body().U8(seat).U8(lands.Length).Bytes(lands).ToArray()));
        }

        // COMPETITION_MISSION_INFO_COMBO: per seat the pairs of neighbouring lands it owns.
        byte[] Combos()
        {
            Body b = new Body().U8(0).U8(m_seats.Count);
            for (int i = 0; i < m_seats.Count; i++) b.U8(i).U8(Enumerable.Range(0, LANDS).Count(l => Owner(l) == i && Owner((l + 1) % LANDS) == i));
            return b.ToArray();
        }

        #endregion

        #region Last pang

        void LastPang(int seat)
        {
            SendLastPang(1);
            Await(0, Act.LAST_PANG_ANSWER, new byte[] { 0, 1 }, lead =>
            {
                Echo((Act.LAST_PANG_ANSWER, lead));
                if (lead[1] != 1) { EndLastPang(); return; }
                SendLastPang(2);
                int joiner = m_seats.Count > 1 ? 1 : 0;
                Await(joiner, Act.LAST_PANG_ANSWER, new byte[] { (byte)joiner, 1 }, join =>
                {
                    Echo((Act.LAST_PANG_ANSWER, join));
                    if (join[1] != 1) { EndLastPang(); return; }
                    SendLastPang(5);
                    After(3, NextEvent);
                });
            });
        }

        void SendLastPang(int state)
        {
            Body b = new Body().U8(0).U8(state).U8(m_seats.Count);
            for (int i = 0; i < m_seats.Count; i++) b.U8(i).U8(i);
            Echo((Act.LAST_PANG_STATE, b.ToArray()));
        }

        void EndLastPang()
        {
            SendLastPang(4);
            SendLastPang(6);
            After(3, NextEvent);
        }

        #endregion

        #region Ladder

        // A round of the ladder game: the seats still in it pick their lines.
        void Ladder(int seat, int round)
        {
            m_ladderRound = round;
            m_ladderLine.Clear();
            if (round == 1) { m_ladderJoin.Clear(); for (int i = 0; i < m_seats.Count; i++) m_ladderJoin[i] = 0; }
            m_ladder = new Dictionary<string, int>();
            for (int r = 0; r < LADDER_ROWS; r++)
                for (int c = 0; c < LADDER_LINES; c++)
                    m_ladder[c + "x" + r] = c > 0 && m_ladder[(c - 1) + "x" + r] == 1 ? 2
                        : r > 0 && r < LADDER_ROWS - 1 && c < LADDER_LINES - 1 && m_rand.Next(2) == 1 ? 1 : 0;
            Echo((Act.LADDER_GAME_INFO, LadderBody(seat, round, true)));
            LadderPick(seat);
        }

        bool InLadder(int i) { return m_ladderJoin[i] == 0 || m_ladderJoin[i] == 6; }

        void LadderPick(int seat)
        {
            foreach (int ai in AiSeats().Where(i => InLadder(i) && !m_ladderLine.ContainsKey(i)).ToList())
                LadderPicked(ai, Enumerable.Range(1, LADDER_LINES).First(l => !m_ladderLine.ContainsValue(l)), true);
            int human = Enumerable.Range(0, m_seats.Count).FirstOrDefault(i => InLadder(i) && !m_ladderLine.ContainsKey(i), -1);
            if (human < 0) { LadderResult(seat); return; }
            Await(human, Act.LADDER_GAME_SELECT, new byte[] { (byte)human, 1, 0 }, data =>
            {
                int line = data.Length > 2 ? data[2] : 0;
                if (line < 1 || line > LADDER_LINES || m_ladderLine.ContainsValue(line)) line = Enumerable.Range(1, LADDER_LINES).First(l => !m_ladderLine.ContainsValue(l));
                LadderPicked(human, line, false);
                LadderPick(seat);
            });
        }

        void LadderPicked(int seat, int line, bool ai)
        {
            m_ladderLine[seat] = line;
            m_ladderJoin[seat] = 1;
            Echo((Act.LADDER_GAME_SELECT_FAIL, new byte[] { (byte)seat, 1, 0, (byte)line, (byte)(ai ? 1 : 0) }));
        }

        int Prize(int place) { return LADDER_PRIZES[m_ladderRound - 1][place]; }

        // Where a line ends: its reward place.
        int LadderEnd(int line)
        {
            int c = line - 1;
            for (int r = 0; r < LADDER_ROWS; r++) c += m_ladder[c + "x" + r] == 1 ? 1 : m_ladder[c + "x" + r] == 2 ? -1 : 0;
            return c;
        }

        void LadderResult(int seat)
        {
            List<int> winners = m_ladderLine.Keys.Where(i => Prize(LadderEnd(m_ladderLine[i])) > 0).ToList();
            bool last = m_ladderRound == 2 || !winners.Any(i => !m_seats[i].AI);
            foreach (int i in m_ladderLine.Keys) m_ladderJoin[i] = winners.Contains(i) ? (last ? 4 : 7) : 5;
            Echo((Act.LADDER_GAME_RESULT, LadderBody(seat, last ? 1 : 0, false)));
            if (last) { foreach (int i in m_ladderLine.Keys) Won(i); After(15, NextEvent); return; }
            foreach (int ai in winners.Where(i => m_seats[i].AI)) Retry(ai, 4, true);
            LadderRetry(seat, winners.Where(i => !m_seats[i].AI).ToList());
        }

        void LadderRetry(int seat, List<int> humans)
        {
            if (humans.Count == 0)
            {
                if (m_ladderJoin.Values.Contains(6)) After(15, () => Ladder(seat, 2));
                else { Echo((Act.LADDER_GAME_RESULT, new Body().U8(seat).U8(1).U8(0).U8(0).ToArray())); After(15, NextEvent); }
                return;
            }
            Await(humans[0], Act.LADDER_RETRY_SELECT, new byte[] { (byte)humans[0], 4 }, data =>
            {
                Retry(humans[0], data.Length > 1 && data[1] == 6 ? 6 : 4, false);
                LadderRetry(seat, humans.Skip(1).ToList());
            });
        }

        void Retry(int seat, int join, bool ai)
        {
            m_ladderJoin[seat] = join;
            Echo((Act.LADDER_RETRY_SELECT, new byte[] { (byte)seat, (byte)join, (byte)(ai ? 1 : 0) }));
            if (join == 4) Won(seat);
        }

        // The money of the seat's reward place is added to its cash.
        void Won(int seat)
        {
            m_seats[seat].Money += Prize(LadderEnd(m_ladderLine[seat])) * 10000.0;
            Cash(seat);
        }

        // The players (join type, line, money won) and every line's reward place; with the ladder itself.
        byte[] LadderBody(int seat, int head, bool info)
        {
            Body b = new Body().U8(seat).U8(head);
            if (info) b.I32(10);
            b.U8(m_seats.Count);
            for (int i = 0; i < m_seats.Count; i++)
            {
                int line = m_ladderLine.GetValueOrDefault(i);
                b.U8(i).U8(m_ladderJoin[i]).U8(line).I32(line > 0 && !info ? Prize(LadderEnd(line)) : 0);
            }
            b.U8(LADDER_LINES);
            for (int l = 1; l <= LADDER_LINES; l++) b.U8(l).U8(0).I32(Prize(LadderEnd(l))).U8(LadderEnd(l));
            if (!info) return b.ToArray();
            b.U8(LADDER_ROWS).U8(LADDER_LINES);
            foreach (KeyValuePair<string, int> cell in m_ladder) b.U8(int.Parse(cell.Key.Split('x')[0])).U8(int.Parse(cell.Key.Split('x')[1])).U8(cell.Value);
            return b.ToArray();
        }

        #endregion

        void Lucky(int seat)
        {
            byte[] lands = OpenLands();
            Echo((Act.LUCKY_SELECTING, new Body().U8(seat).U8(4).U8(0).U8(lands.Length).Bytes(lands).ToArray()));
            Await(seat, Act.LUCKY_SELECT, new byte[] { (byte)seat, 4, 1, lands[0] }, data =>
            {
                Echo((Act.LUCKY_SELECT, data), (Act.LUCKY_EFFECT, new byte[] { (byte)seat, 4 }));
                After(5, NextEvent);
            });
        }

        // The seat owes the toll of its land: its teammate is asked whether it pays it (and gives
        // the seat back what it paid).
        void Angel(int seat)
        {
            int helper = Enumerable.Range(0, m_seats.Count).First(i => i != seat && m_seats[i].Team == m_seats[seat].Team);
            long toll = Toll(m_seats[seat].Pos);
            Echo((Act.COUPLE_PAYFOR_SELECTING, new Body().U8(helper).U8(0).U8(1).U8(10).I64(toll).ToArray()));
            Await(helper, Act.COUPLE_PAYFOR_SELECT, new byte[] { 1 }, data =>
            {
                Echo((Act.COUPLE_PAYFOR_SELECT, new byte[] { (byte)helper, data[0] }));
                if (data[0] == 0)
                {
                    m_seats[helper].Money -= toll; m_seats[seat].Money += toll;
                    Cash(helper); Cash(seat);
                }
                After(1, NextEvent);
            });
        }

        void Fever(int seat)
        {
            int total = Math.Min(FEVER_FULL, m_fever.GetValueOrDefault(seat) + Events.feverGauge);
            int added = total - m_fever.GetValueOrDefault(seat);
            m_fever[seat] = total;
            Passive(added > 0 ? 2 : 0, (Act.FEVER_GAUGE, new Body().U8(seat).U8(1).I32(added).I32(0).I32(total).ToArray()));
        }
    }
}
