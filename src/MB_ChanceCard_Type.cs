/// <summary>
/// Card key values (MBInfoCard.m_blnChanceCard) of the special slot cards, numbered as
/// MB_SLOT_REEL_TYPE: the landmark card and the colour bonus (gold) card.
/// </summary>
public enum MB_ChanceCard_Type
{
    LANDMARK = (int)MB_SLOT_REEL_TYPE.LANDMARK_CARD,
    COLOR_BONUS = (int)MB_SLOT_REEL_TYPE.GOLD_CARD,
}
