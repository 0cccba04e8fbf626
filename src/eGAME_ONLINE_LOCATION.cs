/// <summary>
/// Where a friend is online (MBFriendInfo.online_location); 0 is offline.
/// </summary>
public static class eGAME_ONLINE_LOCATION
{
    public const int SERVICE_OFFLINE = 0;
}
