/// <summary>
/// Pages of the friend mission tab selector.
/// </summary>
public enum EsFriendMissionState
{
    LOCK,
    FORCE_LOCK,
    HAVE_NOT_FRIEND,
}
