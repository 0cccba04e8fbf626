/// <summary>
/// MBUIBinder slots of the card that flies from the storage to a deck slot.
/// </summary>
public enum MBBuildingCardDeckAnimationUI
{
	Small = 0,
	Large = 1,
}
