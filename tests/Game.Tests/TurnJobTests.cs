using Xunit;

// The choices of a turn in a rank match from the main menu, with the server stand-in's dice fixed
// (settings "dice", in turn for both seats) and three turns each.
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
click Popup_Buy_Land_skill(Clone):OnClickedBtn_2
wait 60 ""Popup_Result(Clone)""
list Land_3/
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
    }
}
