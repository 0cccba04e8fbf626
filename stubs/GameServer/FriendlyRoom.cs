// The owner's menu of a friendly wait room: ROOM_USER_KICK [wait position] (the seat). The kicked
// seat leaves the room: a kicked player gets COMM_EXIT_ROOM [1] (the kick-out popup), the others the
// room info without that seat. A refused kick answers COMM_ROOM_KICK_USER [reason]: 1 not a wait
// room, 3 not the owner, 4 the owner himself.
namespace GameServer
{
    public partial class Room
    {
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
    }
}
