/// <summary>
/// Character index sent with an in-game emoticon; typed text goes with 0.
/// </summary>
public static class NET_EMO_TYPE_DEF
{
    public const int NET_EMO_TYPE_CONTEXT = 0;
}
