/// <summary>
/// The nation deck a building card is placed in; NONE means it is in no deck.
/// </summary>
public class MBCardNation
{
	public enum Group
	{
		NONE = 0,
	}
}
