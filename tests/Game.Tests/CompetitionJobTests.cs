using Xunit;

// The competition: from the main menu into the competition scene, a one-to-one match against the
// server stand-in's AI player, the card order select, the game and the competition's result.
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

    // The day's competition is open (00:00-23:59): the start button is the enabled one, a game takes
    // a ticket (the player holds 3 of 5) and the trophy shop lists its three items and says when
    // they change (every day: the server's refresh_ui, its next refresh a day away); with no trophies
    // the gold is refused, the top 100 panel is hidden. The three cards are dealt face up, shuffled
    // face down and picked: the player takes the middle card, the AI player another one (the first
    // to pick gets the red check, the other the blue one). The game (one turn each) ends with the
    // competition's result, won or lost, with the player's win points (10 a win; the player had
    // none), the experience (30 or 10, and as much again as bonus in the running exp event: 100%)
    // and the trophies: a win at a streak of 1 gives 10 and 10 bonus trophies, a defeat 5.
    // "Returning" had 150 experience: level 4 begins at 160 (userlevel.json), and the level-up popup
    // comes up over the result; after its OK a tap goes back to the competition scene, which shows
    // the tickets, the record and the trophies after the game; a ticket bought for 5 trophies gives
    // the ticket back.
    [Fact]
    public void CompetitionMatchPlaysFromTheCardPickToTheResult()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToCompetition + @"
list Scene_030_Competition
click Scene_030_Competition/m_objTrophyButtons/Item1
wait 1
list Popup_BasicBtn1/m_lDesc
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 1
click Scene_030_Competition/m_objNormalStart:OnClickedGameStart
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
wait 5 Popup_Levelup_new/UIRoot
list Popup_Levelup_new/UIRoot/Stretch/shop_building/pop/Edit_8
click Popup_Levelup_new:OnClickOK
wait 1
click Popup_Result_com(Clone):OnClickedBackGround
wait 20 Scene_030_Competition
wait 2
list Scene_030_Competition/m_lb
click Scene_030_Competition/m_objTrophyButtons/Item0
wait 1
list Popup_BasicBtn2/m_lDesc
click Popup_BasicBtn2/m_lBtn0:OnBtn0
wait 2
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 1
list Scene_030_Competition/m_lbT
", LobbyRoute.Prefs);
        string entry = output.Substring(output.IndexOf("> list Scene_030_Competition"), output.IndexOf("> click Scene_030_Competition/m_objNormalStart") - output.IndexOf("> list Scene_030_Competition"));
        string cards = output.Substring(output.IndexOf("> list m_userFrameCompetition/Card"));
        string result = output.Substring(output.IndexOf("> list Popup_Result_com"));
        string after = output.Substring(output.IndexOf("> list Scene_030_Competition/m_lb"));
        string bought = output.Substring(output.IndexOf("> list Scene_030_Competition/m_lbT"));

        Assert.Contains("Scene_030_Competition/m_objNormalStart\n", entry);
        Assert.DoesNotContain("Scene_030_Competition/m_objDisableStart\n", entry);
        Assert.DoesNotContain("Scene_030_Competition/m_goTop100", entry);
        Assert.Contains("Scene_030_Competition/m_lbUseTicketCnt  label \"티켓 1장\"", entry);
        Assert.Contains("Scene_030_Competition/m_lbTicket  label \"3/5\"", entry);
        Assert.Contains("Scene_030_Competition/m_lbTrophy  label \"0/1000\"", entry);
        Assert.Contains("m_objTrophyButtons/Item0/name  label \"도전 티켓\"", entry);
        Assert.Contains("m_objTrophyButtons/Item1/price  label \"10\"", entry);
        Assert.Contains("m_objTrophyButtons/Item2/name  label \"다이아 10\"", entry);
        Assert.DoesNotContain("m_objTrophyButtons/Item3", entry);
        Assert.Contains("Scene_030_Competition/m_lbNotice  label \"매일 상품이 바뀝니다.\"", entry);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"구매에 필요한 재화가 부족합니다.\"", entry);
        Assert.Matches("Card0/Face  sprite \"img_dice_0[1-6]\"", cards);
        Assert.Contains("Card1/Check  sprite \"img_check_", cards);
        Assert.Contains("  sprite \"img_check_red\"", cards);
        Assert.Contains("  sprite \"img_check_blue\"", cards);
        bool won = result.Contains("Popup_Result_com(Clone)/objWin\n");
        Assert.NotEqual(won, result.Contains("Popup_Result_com(Clone)/objLose\n"));
        Assert.Contains("Popup_Result_com(Clone)/labelTrophy  label \"" + (won ? 20 : 5) + "\"", result);
        Assert.Contains("Popup_Result_com(Clone)/labelBonusTrophy  label \"" + (won ? "+10" : "") + "\"", result);
        Assert.Contains("Popup_Result_com(Clone)/labelWinPoint  label \"총" + (won ? 10 : 0) + "점\"", result);
        Assert.Contains("Popup_Result_com(Clone)/labelExp  label \"" + (won ? 60 : 20) + "\"", result);
        Assert.Contains("Popup_Result_com(Clone)/labelPercentBonusExp  label \"100%\"", result);
        Assert.Contains("Popup_Levelup_new/UIRoot/Stretch/shop_building/pop/Edit_8  label \"4\"", result);
        Assert.Contains("> wait 20 Scene_030_Competition\non screen after", result);
        Assert.Contains("Scene_030_Competition/m_lbTicket  label \"2/5\"", after);
        Assert.Contains("Scene_030_Competition/m_lbTrophy  label \"" + (won ? 20 : 5) + "/1000\"", after);
        Assert.Contains("Scene_030_Competition/m_lbCompetitionWinLose  label \"" + (won ? "1승 0패" : "0승 1패") + "\"", after);
        Assert.Contains("Popup_BasicBtn2/m_lDesc  label \"도전 티켓을(를) 트로피 5개로 구매하시겠습니까?\"", after);
        Assert.Contains("Scene_030_Competition/m_lbTicket  label \"3/5\"", bought);
        Assert.Contains("Scene_030_Competition/m_lbTrophy  label \"" + (won ? 15 : 0) + "/1000\"", bought);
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
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"티켓을 이미 최대로 가지고 있습니다.\"", refused);
        Assert.Contains("TopUIPanel/m_lableGold  label \"8,000\"", refused);
    }
}
