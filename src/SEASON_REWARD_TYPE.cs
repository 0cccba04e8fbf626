/// <summary>
/// Reward sent as the target of FuncSeasonReward, in the order of a tier's reward lists (season,
/// grade, special): the grade reward and the pass (special) reward.
/// </summary>
public static class SEASON_REWARD_TYPE
{
    public const int SEASON_REWARD_TYPE_GRADE = 1;
    public const int SEASON_REWARD_TYPE_PASS = 2;
}
