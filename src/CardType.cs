/// <summary>
/// Image type of a card: a building card uses its image name as is, the others add the chessman
/// number (see MBCard.GetCardImgType).
/// </summary>
public enum CardType
{
	BUILDING = 0,
}
