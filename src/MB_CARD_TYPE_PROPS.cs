/// <summary>
/// Card image types (MBCard.GetCardType): 0 is a building card, drawn from the shared building atlas.
/// </summary>
public static class MB_CARD_TYPE_PROPS
{
    public const int _BUILD = 0;
}
