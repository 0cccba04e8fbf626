/// <summary>
/// MBUIBinder slots of the ranking reward board.
/// </summary>
public enum RANK_BINDER
{
	LABEL_REWARD = 0,
}
