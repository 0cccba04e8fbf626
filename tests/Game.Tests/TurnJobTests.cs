using Xunit;

// The choices of a turn in a rank match from the main menu, with the server stand-in's dice fixed
// (settings "dice", in turn for both seats), and its gold key cards ("goldKeys") and start money
// where a run needs them.
[Collection(GameRun.Collection)]
public class TurnJobTests
{
    // The player buys land 3 (80,000); the AI player pays its toll (8,000) and takes it over for
    // its worth (80,000): the land turns blue and the player's cash is 1,008,000. Both land on the
    // desert island (8): the player pays its way out (100,000, the popup's price), rolls on to 10
    // and lets it go; the AI player rolls a double, leaves, draws the first gold key card (to the
    // start), flies there, picks its land 3 as the start's building land and builds on it (a deck
    // card of 100,000): the land's toll shows 18,000.
    [Fact]
    public void TakeOverIslandGoldKeyAndStartBuilding()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + MatchJobTests.ToGame + @"
wait 30 ""number4(Clone)/number12""
wait 2
" + MatchJobTests.RollDice + @"
wait 30 ""Popup_Buy_Land_skill(Clone)""
click Popup_Buy_Land_skill(Clone):OnClickedBtn_1
wait 30 ""number4(Clone)/number10""
wait 2
list Land_3/obj_TileCurrent
list UserInfo_right_bottom/User_Info/Money_Gold_me
" + MatchJobTests.RollDice + @"
wait 40 ""Popup_PrisonSelect(Clone)""
list Popup_PrisonSelect(Clone)/m_objRoot/Btn_2
click Popup_PrisonSelect(Clone):OnClickedBtn_2
wait 20 ""Popup_Buy_Land_skill(Clone)""
list UserInfo_right_bottom/User_Info/Money_Gold_me
# on an object of its own: the buy's handler stays wired on the popup
click Popup_Buy_Land_skill(Clone)/m_objRoot:OnClickedBtn_2
wait 60 ""Popup_Result(Clone)""
list Land_3/
list Land_10/obj_TileCurrent
", LobbyRoute.Prefs, @"{ ""gameTurns"": 3, ""dice"": [[1, 2], [1, 2], [2, 3], [2, 3], [1, 1], [2, 2]] }");
        string game = output.Substring(output.IndexOf("> list Land_3/obj_TileCurrent"));
        string paid = game.Substring(game.IndexOf("> click Popup_PrisonSelect"));
        string end = game.Substring(game.IndexOf("> list Land_3/\n"));

        Assert.Contains("Land_3/obj_TileCurrent  sprite \"tile_num_line_3_blue\"", game);
        Assert.Contains("Money_Gold_me  label \"100만8000\"", game);
        Assert.Contains("Popup_PrisonSelect(Clone)/m_objRoot/Btn_2/Edit_2  label \"10만\"", game);
        Assert.Contains("Money_Gold_me  label \"90만8000\"", paid);
        Assert.Contains("> wait 60 \"Popup_Result(Clone)\"\non screen after", paid);
        Assert.Contains("Land_3/Price  label \"1만 8000\"", end);
        Assert.Contains("Land_10/obj_TileCurrent  sprite \"tile_num_line_3_gray\"", end);
    }

    // The dice button of the player's turn, once the square numbers of its land show (the land id
    // is one only the new land reaches).
    static string Roll(int land)
    {
        return "wait 60 \"number4(Clone)/number" + land + "\"\nwait 1.5\n" + MatchJobTests.RollDice;
    }

    // With 85,000 each: the player buys land 3 and has 5,000 left; the AI player buys land 2
    // (70,000); a land the cash does not cover is not offered. Round the board on the AI player's
    // land 2, the player's toll (7,000) is short by 2,000: the sale popup picks land 3 (80,000,
    // its price over the land), a tap on the land takes it off and puts it back, and the loan (the
    // third button) opens the loan popup, whose loan pays the toll: the player's cash is 0. Short
    // again there a round later, the player gives up: bankrupt, its land goes back to nobody and
    // the game ends.
    [Fact]
    public void SaleLoanAndBankruptcy()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + MatchJobTests.ToGame + @"
wait 30 ""number4(Clone)/number12""
wait 2
" + MatchJobTests.RollDice + @"
wait 30 ""Popup_Buy_Land_skill(Clone)""
click Popup_Buy_Land_skill(Clone):OnClickedBtn_1
" + Roll(15) + Roll(27) + @"
wait 10
list Popup_Buy_Land_skill(Clone)/m_objRoot
list Land_2/obj_TileCurrent
" + Roll(7) + @"
wait 30 ""Popup_SellLand(Clone)""
list Popup_SellLand(Clone)/m_objRoot/Edit_1
list sellObj/Label
click Land_3:Clicked
list Popup_SellLand(Clone)/m_objRoot/Btn_2/Edit_1
click Land_3:Clicked
list Popup_SellLand(Clone)/m_objRoot/Btn_2/Edit_1
click Popup_SellLand(Clone)/m_objRoot/Btn_3
wait 1
list Popup_LoanSelect
click Popup_LoanSelect(Clone)/m_objRoot/Btn_2
wait 4
list UserInfo_right_bottom/User_Info/Money_Gold_me
" + Roll(14) + Roll(26) + Roll(6) + @"
wait 30 ""Popup_SellLand(Clone)""
click Popup_SellLand(Clone)/m_objRoot/Btn_1
wait 10 ""Popup_Bankruptcy(Clone)""
wait 30 ""Popup_Result(Clone)""
list Land_3/obj_TileCurrent
", LobbyRoute.Prefs, @"{ ""gameTurns"": 7, ""startMoney"": 85000, ""dice"": [[1, 2], [1, 1], [6, 6], [6, 6], [6, 6], [6, 6], [3, 4], [1, 2], [6, 6], [6, 6], [6, 6], [6, 6], [4, 4]] }");
        string sale = output.Substring(output.IndexOf("> list Popup_SellLand(Clone)/m_objRoot/Edit_1"));
        string end = sale.Substring(sale.IndexOf("> click Popup_SellLand(Clone)/m_objRoot/Btn_1"));

        Assert.Contains("> list Popup_Buy_Land_skill(Clone)/m_objRoot\n> list Land_2/obj_TileCurrent\n", output);
        Assert.Contains("Land_2/obj_TileCurrent  sprite \"tile_num_line_3_blue\"", output);
        Assert.Contains("Popup_SellLand(Clone)/m_objRoot/Edit_1  label \"7,000\"", sale);
        Assert.Contains("Land_3/sellObj/Label  label \"8만\"", sale);
        Assert.Contains("Btn_2/Edit_1  label \"0\"\n> click Land_3:Clicked", sale);
        Assert.Contains("Btn_2/Edit_1  label \"8만\"\n> click Popup_SellLand(Clone)/m_objRoot/Btn_3", sale);
        Assert.Contains("Popup_LoanSelect(Clone)/m_objRoot/Btn_2/Edit_1  label \"10\"", sale);
        Assert.Contains("Money_Gold_me  label \"0\"", sale);
        Assert.Contains("> wait 10 \"Popup_Bankruptcy(Clone)\"\non screen after", end);
        Assert.Contains("> wait 30 \"Popup_Result(Clone)\"\non screen after", end);
        Assert.Contains("Land_3/obj_TileCurrent  sprite \"tile_num_line_3_gray\"", end);
    }

    // Gold key cards that ask for a land: the player's "flight" takes it to land 6, which it
    // buys; its "swap" gives its land 6 for the AI player's land 3 (the popup names each land
    // tapped, Korean names); the AI player's "audit" sells the player's land 3 (its 80,000 to the player); the
    // player's own audit, picked on its popup, sells the AI player's land 6.
    [Fact]
    public void GoldKeyLandChoices()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + MatchJobTests.ToGame + @"
wait 30 ""number4(Clone)/number12""
wait 2
" + MatchJobTests.RollDice + @"
wait 40 ""m_objBoardParent/Land_6""
wait 0.5
click m_objBoardParent/Land_6:Clicked
wait 30 ""Popup_Buy_Land_skill(Clone)""
click Popup_Buy_Land_skill(Clone):OnClickedBtn_1
" + Roll(18) + @"
wait 40 ""m_objBoardParent/Land_6""
wait 0.5
click m_objBoardParent/Land_6:Clicked
wait 1
list Popup_GoldKeyInfo(Clone)/Root/NormalPopup/Edit
click Popup_GoldKeyInfo(Clone)/Root/NormalPopup/Btn_3
wait 40 ""m_objBoardParent/Land_3""
wait 0.5
click m_objBoardParent/Land_3:Clicked
wait 1
list Popup_GoldKeyInfo(Clone)/Root/NormalPopup/Edit_2
click Popup_GoldKeyInfo(Clone)/Root/NormalPopup/Btn_3
wait 3
list Land_6/obj_TileCurrent
list Land_3/obj_TileCurrent
wait 30 ""Popup_GoldKeySelect(Clone)/m_labelOtherText""
wait 6
list Land_3/obj_TileCurrent
list UserInfo_right_bottom/User_Info/Money_Gold_me
" + Roll(24) + @"
wait 40 ""m_objBoardParent/Land_6""
wait 0.5
click m_objBoardParent/Land_6:Clicked
wait 1
list Popup_GoldKeySelect(Clone)/m_labelSelContents
click Popup_GoldKeySelect(Clone)/m_btnSelect:OnClickedGoldKeySelect
wait 5
list Land_6/obj_TileCurrent
wait 60 ""Popup_Result(Clone)""
", LobbyRoute.Prefs, @"{ ""gameTurns"": 3, ""startMoney"": 1000000, ""goldKeys"": [1, 7, 33, 33, 11], ""dice"": [[2, 2], [1, 2], [2, 4], [4, 5], [4, 4], [4, 4]] }");
        string swap = output.Substring(output.IndexOf("> list Popup_GoldKeyInfo(Clone)/Root/NormalPopup/Edit"));
        string audit = swap.Substring(swap.IndexOf("> wait 30 \"Popup_GoldKeySelect(Clone)/m_labelOtherText\""));
        string mine = audit.Substring(audit.IndexOf("> list Popup_GoldKeySelect(Clone)/m_labelSelContents"));

        Assert.Contains("NormalPopup/Edit_1  label \"맞교환\"\nScene_013_Game/m_objGameUIPopup/Popup_GoldKeyInfo(Clone)/Root/NormalPopup/Edit_2  label \"상하이\"", swap);
        Assert.Contains("NormalPopup/Edit_2  label \"도쿄\"", swap);
        Assert.Contains("Land_6/obj_TileCurrent  sprite \"tile_num_line_3_blue\"", swap);
        Assert.Contains("Land_3/obj_TileCurrent  sprite \"tile_num_line_3_red\"", swap);
        Assert.Contains("Land_3/obj_TileCurrent  sprite \"tile_num_line_3_gray\"", audit);
        Assert.Contains("Money_Gold_me  label \"97만\"", audit);
        Assert.Contains("m_labelSelContents  label \"상하이\"", mine);
        Assert.Contains("Land_6/obj_TileCurrent  sprite \"tile_num_line_3_gray\"", mine);
        Assert.Contains("> wait 60 \"Popup_Result(Clone)\"\non screen after", mine);
    }
}
