/// <summary>
/// Popup layers. UI_POPUP_SECOND_LOW, the ordinary popup layer, is passed where a basic popup
/// takes its text alignment, and centres the text (2) like the other basic popups.
/// </summary>
public class ZLayerOrder
{
    public const int UI_POPUP_SECOND_LOW = (int)NGUIText.Alignment.Center;
}
