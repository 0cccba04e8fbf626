namespace DataGame
{
    /// <summary>
    /// Number of players in a room; four is the team room.
    /// </summary>
    public enum GAME_PLAYER_TYPE
    {
        FOUR = 4,
    }
}
