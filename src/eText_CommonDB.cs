/// <summary>
/// Font sizes of common popup texts; the shop failure text uses the basic popup size 34.
/// </summary>
public static class eText_CommonDB
{
    public const int Shpoping_Failed = 34;
}
