/// <summary>
/// Invite kind sent as the recommend byte of a room invite.
/// </summary>
public enum MB_ROOM_INVITE_TYPE
{
    FRIEND = 0,
    RECOMMEND = 1,
}
