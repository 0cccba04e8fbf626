namespace SampleClassLibrary
{
    /// <summary>
    /// Unity layers of the wait room and game scene objects (the numbers of MB_CAMERA_LAYER):
    /// popups and guides on the UI layer 10, the score effect on the effect-on-UI layer, the in-game
    /// skill effect over the chess men.
    /// </summary>
    public enum MB_LAYER
    {
        UI_POPUP = 10,
        UI_WAITROOM_SCOREEFFECT = 29,
        UI_CHARACTER_INGAME_CHAT = 14,
    }
}
