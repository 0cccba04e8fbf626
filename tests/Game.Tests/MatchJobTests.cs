using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs 3 and 5, game mode selection and matchmaking, and the turns of a game: a rank match started
// from the main menu is played against the server stand-in's AI players.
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

    // The player rolls, the AI player rolls, the pieces move and the game ends: the popup telling
    // why it ended comes up.
    [Fact]
    public void GamePlaysToItsResult()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToGame + @"
wait 30 ""number4(Clone)/number12""
" + RollDice + @"
wait 40 ""Popup_Notice_result_competition(Clone)""
", LobbyRoute.Prefs);
        string game = output.Substring(output.IndexOf("> click Scene_013_Game/m_objGameUI/DiceButton:OnPress"));

        Assert.DoesNotContain("not on screen", game);
        Assert.Contains("> wait 40 \"Popup_Notice_result_competition(Clone)\"\non screen after", game);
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
