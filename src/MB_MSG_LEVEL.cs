/// <summary>
/// Message levels of a basic popup, passed where it takes its text alignment; M is centred (2).
/// </summary>
public static class MB_MSG_LEVEL
{
    public const int M = (int)NGUIText.Alignment.Center;
}
