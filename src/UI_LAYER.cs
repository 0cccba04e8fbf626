/// <summary>
/// Unity layers of the game scene UI; MBGAME_BACKGROUND is the board-over layer the order select
/// back blur is moved to with its parent (MB_CAMERA_LAYER.BOARD_OVER).
/// </summary>
public enum UI_LAYER
{
    MBGAME_BACKGROUND = (int)MB_CAMERA_LAYER.BOARD_OVER,
}
