using Xunit;

// Job 25, the competition: from the main menu into the competition scene, a one-to-one match against
// the server stand-in's AI player, the card order select, the game and the competition's result.
[Collection(GameRun.Collection)]
public class CompetitionJobTests
{
    // From the main menu: the game mode popup's challenge opens the competition scene.
    public const string ToCompetition = @"
click Scene_010_MainMenu:OnClickedGameStart
wait 3
click Popup_GameMode_190619:OnclickedChallenge
wait 15 Scene_030_Competition
wait 1
";

    // The three cards are dealt face up, shuffled face down and picked: the player takes the middle
    // card, the AI player another one (the first to pick gets the red check, the other the blue one).
    // The game (one turn each) ends with the competition's result, won or lost, with the player's
    // win points (10 a win; the player had none) and the trophies won; a tap goes back to the
    // competition scene.
    [Fact]
    public void CompetitionMatchPlaysFromTheCardPickToTheResult()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToCompetition + @"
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

    // The ticket popup sells a ticket for gold (1,000; the player holds 10,000 gold and 3 of the
    // 5 tickets): two buys reach the maximum, the buy button turns off and a third buy is refused.
    [Fact]
    public void TicketsBoughtWithGoldReachTheMaximum()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToCompetition + @"
click Scene_030_Competition:OnClickedBuyTicket
wait 2
list Popup_CompetitionTicket/m_lbPrice
click Popup_CompetitionTicket:OnClickedBuyGold
wait 2
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 1
click Popup_CompetitionTicket:OnClickedBuyGold
wait 2
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 2
list Scene_030_Competition/m_goTicket
list TopUIPanel/m_lableGold
click Scene_030_Competition:OnClickedBuyTicket
wait 2
click Popup_CompetitionTicket:OnClickedBuyGold
wait 2
list Popup_BasicBtn1/m_lDesc
list TopUIPanel/m_lableGold
", LobbyRoute.Prefs);
        string bought = output.Substring(output.IndexOf("> list Scene_030_Competition/m_goTicket"));
        string refused = output.Substring(output.IndexOf("> list Popup_BasicBtn1/m_lDesc"));

        Assert.Contains("Popup_CompetitionTicket/m_lbPrice  label \"1,000\"", output);
        Assert.Contains("Scene_030_Competition/m_goTicketBtn_Off\n", bought);
        Assert.DoesNotContain("Scene_030_Competition/m_goTicketBtn\n", bought);
        Assert.Contains("TopUIPanel/m_lableGold  label \"8,000\"", bought);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"competition_buy_ticket_max\"", refused);
        Assert.Contains("TopUIPanel/m_lableGold  label \"8,000\"", refused);
    }
}
