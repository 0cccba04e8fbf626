using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 3, 5 and 8, game mode selection and matchmaking, the turns of a game and its result: a rank
// match started from the main menu is played against the server stand-in's AI players.
[Collection(GameRun.Collection)]
public class MatchJobTests
{
    // From the main menu: the game mode popup, a rank (season) match, the start items, the match.
    public const string ToGame = @"
click Scene_010_MainMenu:OnClickedGameStart
wait 3
click Popup_GameMode_190619:OnclickedSeasonMatch
wait 15 Scene_040_WaitRoom
wait 3
click Scene_040_WaitRoom:OnclickedStart
wait 3
click Popup_ReadyItem:OnclickedConfirm
wait 20 Scene_013_Game
";

    // Presses the dice button, as a player does when the dice are theirs (ignored otherwise).
    public const string RollDice = @"
click Scene_013_Game/m_objGameUI/DiceButton:OnPress
wait 0.3
click Scene_013_Game/m_objGameUI/DiceButton:OnRelease
";

    // The match: the server stand-in's AI player joins (a 2-player room), the board and the two
    // players come up, the game has its turns (settings.json: one) and the first turn is the
    // player's: the dice button shows the squares the dice can reach.
    [Fact]
    public void RankMatchFromTheMainMenuReachesTheFirstTurn()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToGame + @"
wait 30 ""number4(Clone)/number12""
list Scene_013_Game
", LobbyRoute.Prefs);
        string game = output.Substring(output.IndexOf("> list Scene_013_Game"));

        Assert.Contains("Scene_013_Game/m_objGameChessMan/M07(Clone)", game);
        Assert.Contains("Turn_lank(Clone)/Turn_name/Label  label \"Return..\"", game);
        Assert.Contains("Turn_lank(Clone)/Turn_name/Label  label \"Bot ", game);
        Assert.Contains("Turn_count(Clone)/Remain_Turn  label \"play_board_remain_lastturn\"", game);
        Assert.Contains("number4(Clone)/number2/Child0/number  label \"2\"", game);
    }

    // Job 8. The player rolls (and lets a land offered to buy go: the turn times out), the AI
    // player rolls, the pieces move and the game ends: the popup telling why it ended comes up,
    // then the result popup with the player's win or loss and what the server gave for it
    // (settings.json: "Returning" has 150 experience; a win gives 30 and 50 season points, a loss
    // 10 and 10); its button leaves the room for the rank wait room.
    [Fact]
    public void GamePlaysToItsResult()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToGame + @"
wait 30 ""number4(Clone)/number12""
" + RollDice + @"
wait 80 ""Popup_Notice_result_competition(Clone)""
wait 20 ""Popup_Result(Clone)""
list Popup_Result
click Popup_Result(Clone):OnClickedEnd
wait 20 Scene_040_WaitRoom
", LobbyRoute.Prefs);
        string game = output.Substring(output.IndexOf("> click Scene_013_Game/m_objGameUI/DiceButton:OnPress"));
        string result = game.Substring(game.IndexOf("> list Popup_Result"));

        Assert.Contains("> wait 80 \"Popup_Notice_result_competition(Clone)\"\non screen after", game);
        bool won = result.Contains("Popup_Result(Clone)/m_objWinParent\n");
        Assert.NotEqual(won, result.Contains("Popup_Result(Clone)/m_objLoseParent\n"));
        Assert.Contains("Popup_Result(Clone)/m_labelExp  label \"" + (won ? 180 : 160) + "\"", result);
        Assert.Contains("Popup_Result(Clone)/m_labelRankPoint  label \"" + (won ? 50 : 10) + "\"", result);
        Assert.Contains("> wait 20 Scene_040_WaitRoom\non screen after", result);
    }

    // Job 5. The player's piece stops on a land nobody owns: the popup offering it shows its price,
    // and buying it gives the land the player's colour (red). The first roll (2 to 12 squares)
    // reaches a land to buy unless it is the prison (8) or a gold key land (4, 12): then nothing is offered.
    [Fact]
    public void PlayerBuysTheLandArrivedOn()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToGame + @"
wait 30 ""number4(Clone)/number12""
" + RollDice + @"
wait 40 ""Popup_Buy_Land_skill(Clone)""
list Popup_Buy_Land_skill(Clone)/Root/BuyBT1
click Popup_Buy_Land_skill(Clone):OnClickedBtn_1
wait 3
list obj_TileCurrent
", LobbyRoute.Prefs);
        string game = output.Substring(output.IndexOf("> wait 40 \"Popup_Buy_Land_skill(Clone)\""));
        string board = game.Substring(game.IndexOf("> list obj_TileCurrent"));

        if (game.Contains("not on screen after"))
        {
            Assert.DoesNotContain("_red\"", board);
            return;
        }
        Assert.Matches("BuyBT1/Edit_2  label \"[0-9]+만\"", game);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(board, "obj_TileCurrent  sprite \"tile_num_line_3_red\""));
    }

    // A chess man is found by its turn order (orders run from ORDER_0 up to MAX; NULL is -1).
    [Fact]
    public void ChessManIsFoundByItsOrder()
    {
        List<MBChessMan> list = MBChessManManager.Instance().GetChessManList();
        list.Clear();
        for (int i = 0; i < 2; i++)
        {
            MBChessMan chessMan = new GameObject("ChessMan" + i).AddComponent<MBChessMan>();
            chessMan.e_Order = (MB_CHESSMAN)i;
            list.Add(chessMan);
        }
        try
        {
            Assert.Same(list[1], MBChessManManager.Instance().GetChessManByOrder(MB_CHESSMAN.ORDER_1));
            Assert.Same(list[0], MBChessManManager.Instance().GetChessManByOrder(MB_CHESSMAN.ORDER_0));
            Assert.Null(MBChessManManager.Instance().GetChessManByOrder(MB_CHESSMAN.NULL));
        }
        finally
        {
            list.Clear();
        }
    }
}
