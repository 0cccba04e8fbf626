/// <summary>
/// MBUIBinder slots of a ranking list element.
/// </summary>
public enum RANK_UI_NUM
{
    RANK_REWARD_BUTTON,
}
