/// <summary>
/// Popup button sounds, passed where a basic popup takes its font size; BTN_CANCEL goes with the basic size 34.
/// </summary>
public enum UI_EVENT_SOUND
{
    BTN_CANCEL = 34,
}
