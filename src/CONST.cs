/// <summary>
/// Shared constants.
/// </summary>
public static class CONST
{
    /// <summary>
    /// Nation skill grade as the server sends it, 1 to 6. The grade badges pair them up: BASIC
    /// and I alone, II and III, IV and V (the higher one with the plus mark).
    /// </summary>
    public enum REWARDGRADE
    {
        REWARDGRADE_BASIC = 1,
        REWARDGRADE_I,
        REWARDGRADE_II,
        REWARDGRADE_III,
        REWARDGRADE_IV,
        REWARDGRADE_V,
    }
}
