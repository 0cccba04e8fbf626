namespace KakaoGame.SDK.Kakao
{
    /// <summary>
    /// Unity layers of the main menu; guides and event popups go on the UI layer 10.
    /// </summary>
    public enum eLAYER
    {
        UI_POPUP = 10,
    }
}
