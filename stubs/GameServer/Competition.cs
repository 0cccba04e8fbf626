// The competition (a one-to-one match asked for with ROOM_COM_WAITING) in a room: the card order
// select and the result. Once every player has loaded, COMM_COMPETITION_ORDER_INFO deals three
// cards [number 1-6 each]; when every player has shuffled them (action ORDER_SHUFFLE_FINISHED, which
// stands for GAME_START_READY) the room echoes ORDER_CHOICE_CARD_GO [0] and the players pick
// (CMD_ORDER_SELECT_CARD_INFO [card 1-3, 0: any card left]); each pick goes to everyone as
// COMM_COMPETITION_ORDER_RESULT [wait position, 0 (1: the card is taken), card, card slot, last
// pick], the AI player picks after the players, and the last pick adds [count, then per wait
// position: wait position, order, order]: the higher card plays first, the seats are put in that
// order and the first turn follows. The game ends with GAME_RESULT_COMPETITION [count, then per
// order: order, rank (0 first), end type 0 (turns over), total win point, win point won, exp, bonus
// exp, trophies won, bonus trophies (int32 each)]: a win gives the trophies of the win streak
// reached (win_streak_reward, its last row past the end) and the bonus trophies
// (add_ladder_win_trophy), a defeat basic_defeat_trophy; the exp event's share is the bonus exp;
// the players' tickets, trophies (up to max_trophy) and records are updated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Room
    {
        // The client shows the order select's end this long before the first turn.
        const double COMPETITION_END_SECONDS = 5;

        int[] m_cards;
        readonly Dictionary<int, int> m_cardOf = new Dictionary<int, int>();   // seat -> card (1-3)

        // An action of the order select; true when it is handled here.
        bool CompetitionAction(int seat, byte act)
        {
            if (act == Act.LOAD_FINISHED && m_cards == null && m_seats.Where((x, i) => i != seat).All(x => x.Loaded))
            {
                m_cards = Enumerable.Range(1, 6).OrderBy(_ => m_rand.Next()).Take(3).ToArray();
                Broadcast(Msg.COMM_COMPETITION_ORDER_INFO, m_cards.Select(c => (byte)c).ToArray());
            }
            if (act != Act.ORDER_SHUFFLE_FINISHED) return false;
            m_seats[seat].StartReady = true;
            if (m_seats.All(x => x.StartReady)) Echo((Act.ORDER_CHOICE_CARD_GO, new byte[] { 0 }));
            return true;
        }

        public void PickCard(Session s, byte[] b)
        {
            lock (this)
            {
                int seat = SeatOf(s);
                if (seat < 0 || m_cards == null || m_cardOf.ContainsKey(seat)) return;
                int card = b.Length > 0 ? b[0] : 0;
                if (card == 0) card = Enumerable.Range(1, 3).First(c => !m_cardOf.ContainsValue(c));
                if (card > 3 || m_cardOf.ContainsValue(card)) { s.Send(Msg.COMM_COMPETITION_ORDER_RESULT, new byte[] { (byte)seat, 1 }); return; }
                Picked(seat, card);
                if (m_seats.Where((x, i) => !x.AI && !m_cardOf.ContainsKey(i)).Any()) return;
                foreach (int ai in AiSeats().ToList())
                    After(m_settings.aiStepSeconds, () => { if (!m_cardOf.ContainsKey(ai)) Picked(ai, Enumerable.Range(1, 3).First(c => !m_cardOf.ContainsValue(c))); });
            }
        }

        void Picked(int seat, int card)
        {
            m_cardOf[seat] = card;
            Body b = new Body().U8(seat).U8(0).U8(card).U8(card - 1).U8(m_cardOf.Count == m_seats.Count ? 1 : 0);
            if (m_cardOf.Count == m_seats.Count)
            {
                List<int> order = Enumerable.Range(0, m_seats.Count).OrderByDescending(i => m_cards[m_cardOf[i] - 1]).ToList();
                b.U8(m_seats.Count);
                for (int i = 0; i < m_seats.Count; i++) b.U8(i).U8(order.IndexOf(i)).U8(order.IndexOf(i));
                List<Seat> seats = order.Select(i => m_seats[i]).ToList();
                m_seats.Clear();
                m_seats.AddRange(seats);
                m_ingameStart = true;
                Next();
                After(COMPETITION_END_SECONDS, () => Turn(0));
            }
            Broadcast(Msg.COMM_COMPETITION_ORDER_RESULT, b.ToArray());
        }

        // order: the seats, first place first. The players' records have this game (GameEnded).
        void CompetitionResult(List<int> order)
        {
            JsonNode design = Catalog.Instance.Get("competition_design");
            Body b = new Body().U8(m_seats.Count);
            for (int i = 0; i < m_seats.Count; i++)
            {
                bool won = order[0] == i;
                Player p = m_seats[i].AI ? null : Game.Instance.FindPlayer(m_seats[i].Uid);
                JsonNode streak = design["win_streak_reward"].AsArray().LastOrDefault(n => (int)n["win_streak"] <= (p?.WinStreak ?? 0));
                int trophy = won ? (int)(streak?["ui_item_amount"] ?? 0) : (int)design["basic_defeat_trophy"];
                int bonus = won ? (int)design["add_ladder_win_trophy"] : 0;
                if (p != null)
                {
                    p.ChallengeTickets = Math.Max(0, p.ChallengeTickets - (int)design["game_use_ticket"]);
                    p.Trophy = Math.Min((int)design["max_trophy"], p.Trophy + trophy + bonus);
                }
                b.U8(i).U8(order.IndexOf(i)).U8(0).I32((p?.Wins ?? 0) * 10).I32(won ? 10 : 0).I32(won ? 30 : 10).I32((won ? 30 : 10) * (Game.ExpEvent() - 1)).I32(trophy).I32(bonus);
            }
            Echo((Act.GAME_RESULT_COMPETITION, b.ToArray()));
        }
    }
}
