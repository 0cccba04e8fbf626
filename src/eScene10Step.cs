namespace KakaoGame.SDK.Kakao
{
    /// <summary>
    /// Main menu beginner guide steps, as indices into MBMenuTutorialManager.tutorialEndList
    /// (BeginnerGuideN is step N, index N - 1).
    /// </summary>
    public enum eScene10Step
    {
        BeginnerGuide = 0,
        BeginnerGuide2 = 1,
        BeginnerGuide3 = 2,
        BeginnerGuide9 = 8,
        BeginnerGuide10 = 9,
        BeginnerGuide11 = 10,
    }
}
