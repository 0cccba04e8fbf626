using Xunit;

// Start-up and login: the title, the CDN data, the sign-in, the intro tutorial and the nickname.
[Collection(GameRun.Collection)]
public class StartJobTests
{
    // The intro's pick offers its three characters (the third is picked: its mark goes on, the
    // first's off); the nickname popup refuses an empty name and a banned word of the slang data,
    // each with its own text.
    [Fact]
    public void TitleLoginAndIntroReachTheNicknamePopup()
    {
        string pick = @"wait 10 Game_Tutorial_Intro(Clone)/m_objTotalCharSelect
click Game_Tutorial_Intro(Clone)/m_obj3DCharacters/2:CharacterClick
list Game_Tutorial_Intro(Clone)/m_objTotalCharSelect/
click Game_Tutorial_Intro(Clone)/m_objTotalCharSelect:ClickSelectChar";
        string output = GameRun.Play(GameRun.ToNickname.Replace("click Game_Tutorial_Intro(Clone)/m_objTotalCharSelect:ClickSelectChar", pick) + @"
list Popup_InputName
click Popup_InputName/m_lBtn0:OnBtn0
wait 3
list Popup_BasicBtn1/m_lDesc
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 20 Popup_InputName/m_inputText
type Popup_InputName/m_inputText:OnTextChange gmHero
click Popup_InputName/m_lBtn0:OnBtn0
wait 3
list Popup_BasicBtn1/m_lDesc
");

        Assert.Contains("Scene_002_Title/m_lableVersion  label", output);
        string marks = output.Substring(output.IndexOf("> list Game_Tutorial_Intro(Clone)/m_objTotalCharSelect/"));
        Assert.Contains("m_objTotalCharSelect/Slot0/Off", marks);
        Assert.Contains("m_objTotalCharSelect/Slot1/Off", marks);
        Assert.Contains("m_objTotalCharSelect/Slot2/On", marks);
        Assert.Contains("click Scene_002_Title/Game_Tutorial_Intro(Clone)/m_objTotalCharSelect", output);
        Assert.Contains("Popup_InputName/m_inputText", output);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"닉네임을 입력해 주세요.\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"사용할 수 없는 단어가 있습니다.\"", output);
    }

    // Kept as preselected, the first character is the one the intro's next step shows (M07, not the
    // third's M08 that the opening step left on that side).
    [Fact]
    public void IntroShowsThePreselectedFirstCharacter()
    {
        string output = GameRun.Play(GameRun.ToNickname.Replace("ClickSelectChar\nwait 2\n", "ClickSelectChar\nwait 2\nlist m_objRightCharImg/\n"));

        Assert.Contains("Game_Tutorial_Intro(Clone)/m_objRightCharImg/M07_B01(Clone)", output);
    }
}
