/// <summary>
/// MBUIBinder slots of a building card frame placed in a deck slot.
/// </summary>
public enum MBUIBuildingCardDeckSlot
{
	CardRemove = 0,
}
