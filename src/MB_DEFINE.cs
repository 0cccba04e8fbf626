namespace KakaoGame_SDK.Kakao
{
    /// <summary>
    /// Popup settings of the in-game invite.
    /// </summary>
    public static class MB_DEFINE
    {
        /// <summary>
        /// Filter canvas of a basic popup, passed where it takes its text alignment: centred (2).
        /// </summary>
        public enum _filter_popup
        {
            _filter_canvas_28 = (int)NGUIText.Alignment.Center,
        }
    }
}
