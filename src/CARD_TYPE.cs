/// <summary>
/// Card image types (MBCard.GetCardType): 0 is a building card.
/// </summary>
public static class CARD_TYPE
{
    public const int BUILDING = 0;
}
