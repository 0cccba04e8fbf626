/// <summary>
/// Player kinds as chess man user types; HUMAN is the player on this device.
/// </summary>
public class MB_PLAYER_TYPE
{
    public const MB_USER_TYPE HUMAN = MB_USER_TYPE.LOCAL;
}
