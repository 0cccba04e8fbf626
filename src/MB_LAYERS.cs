/// <summary>
/// Unity layers; UI_MOST_FRONT_CAMERA is the layer of the camera drawn over every other UI
/// (MB_CAMERA_LAYER.POPUP_SYSTEM).
/// </summary>
public enum MB_LAYERS
{
    UI_MOST_FRONT_CAMERA = (int)MB_CAMERA_LAYER.POPUP_SYSTEM,
}
