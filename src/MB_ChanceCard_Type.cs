/// <summary>
/// Card key values (MBInfoCard.m_blnChanceCard) of the special slot cards, numbered as
/// MB_SLOT_REEL_TYPE: the landmark card and the colour bonus (gold) card.
/// </summary>
public enum MB_ChanceCard_Type
{
    LANDMARK = 9,
    COLOR_BONUS = 12,
}
