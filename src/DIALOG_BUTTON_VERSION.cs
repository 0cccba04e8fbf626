/// <summary>
/// One-button dialog looks, passed where the basic popup takes its text alignment; the yellow
/// one-button dialog shows its text centred (2, as the other basic popups pass).
/// </summary>
public static class DIALOG_BUTTON_VERSION
{
    public const int YELLOW_1_BUTTON = (int)NGUIText.Alignment.Center;
}
