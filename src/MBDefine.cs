/// <summary>
/// Shared definitions.
/// </summary>
public static class MBDefine
{
    /// <summary>
    /// Reward types of the event slot, also the number of its icon_reward_0N sprite: 1 diamond
    /// and 2 gold (handled by number), then game money and friend points.
    /// </summary>
    public enum EventSlotRewardType
    {
        MONEY = 3,
        FP = 4,
    }
}
