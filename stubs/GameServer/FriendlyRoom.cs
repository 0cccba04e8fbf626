// The friendly wait room (Rooms.Friendly): the owner and AI players in the other seats; seat i is on
// team i % 2 in a 4-player room. What the clients send while it waits:
//   READY [start item id (4), unlimited money (4)]: the seat's ready state toggles (the room info
//     shows it, POS_PLAYREADY). Once every seat of a full room of two or more is ready the game
//     starts: at once when the owner is a player, after settings.startTimeoutSeconds when the owner
//     is played by the server (a ready cancelled meanwhile stops it).
//   ROOM_USER_KICK [wait position] (the seat): the kicked seat leaves the room: a kicked player gets
//     COMM_EXIT_ROOM [1] (the kick-out popup), the others the room info without that seat. A refused
//     kick answers COMM_ROOM_KICK_USER [reason]: 1 not a wait room, 3 not the owner, 4 the owner himself.
//   OPCODE_ROOM_INVITE_FRIEND [uid (20), wait position, ...]: the friend comes at once, played by the
//     server (no second client is here), ready: into a free seat (one a kick left, on the team short
//     of a seat), else an AI player's seat (the one at that wait position, else the first). A room
//     whose seats are all ready then starts, as after READY.
//   CHANGE_HOST_USER [wait position]: that seat becomes the owner: COMM_ROOM_CHANGE_HOST [0] to
//     everyone, [1] to a sender who is not the owner.
//   ROOM_TEAM_CHANGE [wait position]: the owner moves that seat to the other team; the first seat of
//     that team (not the owner's) comes over in its place.
//   MEMBER_RULE_CHANGE [channel id, member count, mode]: the owner's game setting; the AI seats are
//     dropped or added to the new count.
// Each change answers with the room info (COMM_ROOM_INFOV2) to every player.
using System;
using System.Linq;

namespace GameServer
{
    public partial class Room
    {
        void Ready(int seat)
        {
            SendRoomInfo();
            Next();
            if (m_started || m_seats.Count < 2 || m_seats.Count < Size || !m_seats.All(x => x.Ready)) return;
            if (m_seats[OwnerSeat].AI) After(m_settings.startTimeoutSeconds, BeginStart);
            else BeginStart();
        }

        void Kick(int seat, byte[] b)
        {
            int target = b.Length > 0 ? b[0] : -1;
            int refused = m_started || Kind != RoomKind.Friendly ? 1 : seat != OwnerSeat ? 3 : target == seat ? 4 : 0;
            if (refused != 0) { m_seats[seat].S.Send(Msg.COMM_ROOM_KICK_USER, new byte[] { (byte)refused }); return; }
            if (target < 0 || target >= m_seats.Count) return;
            Seat kicked = m_seats[target];
            m_seats.RemoveAt(target);
            if (kicked.S != null) { kicked.S.Room = null; kicked.S.Send(Msg.COMM_EXIT_ROOM, new byte[] { 1 }); }
            SendRoomInfo();
        }

        void Invite(int seat, byte[] b)
        {
            Player f = Game.Instance.FindPlayer(Wire.Text(b, 0, Wire.UID));
            if (m_started || Kind != RoomKind.Friendly || f == null || m_seats.Any(x => x.Uid == f.Uid)) return;
            int pos = m_seats.Count < Size ? -1 : b.Length > Wire.UID && b[Wire.UID] < m_seats.Count && m_seats[b[Wire.UID]].Uid == "AI" ? b[Wire.UID] : m_seats.FindIndex(x => x.Uid == "AI");
            if (pos < 0 && m_seats.Count >= Size) return;
            Character c = f.UsingCharacter;
            Dice d = f.UsingDice;
            Seat friend = new Seat { Uid = f.Uid, Nick = f.Nickname, ServerId = 1000000 + Id * 10 + m_seats.Count, CharId = c?.Id ?? 0, Nation = c?.Nation ?? 0,
                DiceId = d?.Id ?? 0, DiceLevel = d?.Level ?? 1, Money = f.GameMoney, Ready = true, AiDeck = f.Cards.Where(x => x.Deck == 1).ToList() };
            if (friend.AiDeck.Count == 0) friend.AiDeck = BotDeck(friend.Nation);
            if (pos < 0) { friend.Team = m_seats.Count(x => x.Team == 0) > m_seats.Count(x => x.Team == 1) ? 1 : 0; m_seats.Add(friend); }
            else { friend.Team = m_seats[pos].Team; m_seats[pos] = friend; }
            Ready(seat);
        }

        void ChangeHost(int seat, byte[] b)
        {
            int target = b.Length > 0 ? b[0] : -1;
            if (seat != OwnerSeat || target < 0 || target >= m_seats.Count) { m_seats[seat].S.Send(Msg.COMM_ROOM_CHANGE_HOST, new byte[] { 1 }); return; }
            m_owner = m_seats[target];
            m_seats[seat].Ready = false;
            Broadcast(Msg.COMM_ROOM_CHANGE_HOST, new byte[] { 0 });
            SendRoomInfo();
        }

        void ChangeTeam(int seat, byte[] b)
        {
            int target = b.Length > 0 ? b[0] : -1;
            if (seat != OwnerSeat || Size != 4 || target < 0 || target >= m_seats.Count) return;
            int team = 1 - m_seats[target].Team;
            Seat other = m_seats.FirstOrDefault(x => x.Team == team && x != m_seats[OwnerSeat]);
            if (other != null) other.Team = m_seats[target].Team;
            m_seats[target].Team = team;
            SendRoomInfo();
        }

        void RuleChange(int seat, byte[] b)
        {
            if (seat != OwnerSeat || m_started || b.Length < 3) return;
            Channel = b[0]; Size = Math.Clamp((int)b[1], 2, 4); Mode = b[2];
            while (m_seats.Count > Size && m_seats.FindLastIndex(x => x.AI) is int ai && ai >= 0) m_seats.RemoveAt(ai);
            FillWithAI();
            for (int i = 0; i < m_seats.Count; i++) m_seats[i].Team = i % 2;
            SendRoomInfo();
        }
    }
}
