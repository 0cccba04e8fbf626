namespace SampleClassLibrary
{
    /// <summary>
    /// Unity layers of the wait room and game scene objects (the numbers of MB_CAMERA_LAYER):
    /// popups and guides on the UI layer 10, the score effect on the effect-on-UI layer, the in-game
    /// skill effect over the chess men.
    /// </summary>
    public enum MB_LAYER
    {
        UI_POPUP = (int)MB_CAMERA_LAYER.MB_UI,
        UI_WAITROOM_SCOREEFFECT = (int)MB_CAMERA_LAYER.EFFECT_ON_UI,
        UI_CHARACTER_INGAME_CHAT = (int)MB_CAMERA_LAYER.CHESSMAN_OVER,
    }
}
