using Xunit;

// Job 1, start-up and login: the title, the CDN data, the sign-in, the intro tutorial and the
// nickname.
[Collection(GameRun.Collection)]
public class StartJobTests
{
    [Fact]
    public void TitleLoginAndIntroReachTheNicknamePopup()
    {
        string output = GameRun.Play(GameRun.ToNickname + "list Popup_InputName\n");

        Assert.Contains("Scene_002_Title/m_lableVersion  label", output);
        Assert.Contains("click Scene_002_Title/Game_Tutorial_Intro(Clone)/m_objTotalCharSelect", output);
        Assert.Contains("Popup_InputName/m_inputText", output);
    }
}
