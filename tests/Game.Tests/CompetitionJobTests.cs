using Xunit;

// Job 25, the competition: from the main menu into the competition scene, a one-to-one match against
// the server stand-in's AI player, the card order select, the game and the competition's result.
[Collection(GameRun.Collection)]
public class CompetitionJobTests
{
    // The three cards are dealt face up, shuffled face down and picked: the player takes the middle
    // card, the AI player another one (the first to pick gets the red check, the other the blue one).
    // The game (one turn each) ends with the competition's result, won or lost, with the player's
    // win points (10 a win; the player had none) and the trophies won; a tap goes back to the
    // competition scene.
    [Fact]
    public void CompetitionMatchPlaysFromTheCardPickToTheResult()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu:OnClickedGameStart
wait 3
click Popup_GameMode_190619:OnclickedChallenge
wait 15 Scene_030_Competition
wait 1
click Scene_030_Competition:OnClickedGameStart
wait 40 Scene_013_Game
wait 3
wait 20 m_userFrameCompetition/m_objSelectCardInfo
click m_userFrameCompetition/Card1
wait 2
list m_userFrameCompetition/Card
wait 30 ""number4(Clone)/number12""
wait 2
" + MatchJobTests.RollDice + @"
wait 8 ""Popup_Buy_Land_com(Clone)""
click Popup_Buy_Land_com(Clone):OnClickedBtn_1
wait 60 ""Popup_Result_com(Clone)""
wait 3
list Popup_Result_com
click Popup_Result_com(Clone):OnClickedBackGround
wait 20 Scene_030_Competition
", LobbyRoute.Prefs);
        string cards = output.Substring(output.IndexOf("> list m_userFrameCompetition/Card"));
        string result = output.Substring(output.IndexOf("> list Popup_Result_com"));

        Assert.Matches("Card0/Face  sprite \"img_dice_0[1-6]\"", cards);
        Assert.Contains("Card1/Check  sprite \"img_check_", cards);
        Assert.Contains("  sprite \"img_check_red\"", cards);
        Assert.Contains("  sprite \"img_check_blue\"", cards);
        bool won = result.Contains("Popup_Result_com(Clone)/objWin\n");
        Assert.NotEqual(won, result.Contains("Popup_Result_com(Clone)/objLose\n"));
        Assert.Contains("Popup_Result_com(Clone)/labelTrophy  label \"" + (won ? 10 : 0) + "\"", result);
        Assert.Contains("Popup_Result_com(Clone)/labelWinPoint  label \"총" + (won ? 10 : 0) + "점\"", result);
        Assert.Contains("> wait 20 Scene_030_Competition\non screen after", result);
    }
}
