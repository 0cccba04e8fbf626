using Xunit;

// The in-game tutorial, and the end of the start-up and login: a first-time player goes from the
// title through the sign-in, the intro and the nickname into the scripted tutorial game (roll the
// dice, the friend's turn, the friend goes bankrupt) and on to the main menu, where the menu
// tutorial starts: its guide's title balloon, then the game modes with their tutorial balloon.
[Collection(GameRun.Collection)]
public class TutorialJobTests
{
    const string TutorialGame = @"
type Popup_InputName/m_inputText:OnTextChange Hero
list Popup_InputName
click Popup_InputName/m_lBtn0:OnBtn0
wait 60 Scene_013_Game/m_objGameUI
wait 9
list Game_Tutorial_InGame_new(Clone)/m_label_TutoText2
click Game_Tutorial_InGame_new(Clone)/m_obj_ExplainObject:OnBalloonClick
wait 30 m_objGameUI/DiceButton
wait 2
click m_objGameUI/DiceButton:OnPress
wait 1
click m_objGameUI/DiceButton:OnRelease
wait 12
list Scene_013_Game/m_objGameChessMan
list Game_Tutorial_InGame_new(Clone)/m_label_TutoText2
click Game_Tutorial_InGame_new(Clone)/m_obj_ExplainObject:OnBalloonClick
wait 40 Scene_010_MainMenu
wait 10 FMMenuTutoGuide_190611(Clone)/Title/Text
list FMMenuTutoGuide_190611(Clone)/Title/Text
wait 10 Popup_GameMode_190619/Tutorial_balloon_190611(Clone)
list Scene_010_MainMenu
list TopUIPanel/m_lableGold
";

    [Fact]
    public void FirstGameTutorialEndsInTheMainMenu()
    {
        // The intro's third character is picked.
        string output = GameRun.Play(GameRun.ToNickname.Replace("click Game_Tutorial_Intro(Clone)/m_objTotalCharSelect:ClickSelectChar",
            "wait 10 Game_Tutorial_Intro(Clone)/m_objTotalCharSelect\nclick Game_Tutorial_Intro(Clone)/m_obj3DCharacters/2:CharacterClick\n"
            + "click Game_Tutorial_Intro(Clone)/m_objTotalCharSelect:ClickSelectChar") + TutorialGame);

        // The title and the nickname on the way.
        Assert.Contains("Scene_002_Title/m_lableVersion  label", output);
        Assert.Contains("Popup_InputName/m_inputText holds \"Hero\"", output);
        // The tutorial game: its balloons, the rolled dice and the two players.
        Assert.Contains("m_label_TutoText2  label \"주사위 버튼을 눌러 굴려 보세요.\"", output);
        Assert.Contains("m_label_TutoText2  label \"이제 친구의 차례예요.\"", output);
        Assert.Contains("Turn_name/Label  label \"Hero\"", output);
        // The main menu: the player by the nickname and the picked character, with the tutorial's reward of 1,000 gold and
        // the first day's attendance reward of 1,000 gold; the menu tutorial's balloons.
        Assert.Contains("Scene_010_MainMenu/m_viewRank/m_gridRanking/Me/m_labelName  label \"Hero\"", output);
        Assert.Contains("Scene_010_MainMenu/CharacterUI/m_objRootCharacter/M08(Clone)", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"12,000\"", output);
        Assert.Contains("FMMenuTutoGuide_190611(Clone)/Title/Text  label \"로비에 온 걸 환영해요! 여기서 게임을 시작해요.\"", output);
        Assert.Contains("> wait 10 Popup_GameMode_190619/Tutorial_balloon_190611(Clone)\non screen after", output);
    }
}
