/// <summary>
/// Button layouts of a basic popup, passed where it takes its text alignment; Type_0 shows the text centred (2).
/// </summary>
public static class UI_BTN
{
    public const int Type_0 = (int)NGUIText.Alignment.Center;
}
