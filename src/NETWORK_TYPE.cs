/// <summary>
/// Server kinds of MBBuildSetting.NETWORK_TYPE (TCP is 1, WEB 2); AWS is the live servers.
/// </summary>
public static class NETWORK_TYPE
{
    public const int AWS = 3;
}
