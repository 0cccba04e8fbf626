using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Game mode selection and matchmaking, the turns of a game and its result: a rank match started
// from the main menu is played against the server stand-in's AI players.
[Collection(GameRun.Collection)]
public class MatchJobTests
{
    // From the main menu: the game mode popup and a rank (season) match's wait room.
    public const string ToWaitRoom = @"
click Scene_010_MainMenu:OnClickedGameStart
wait 3
click Popup_GameMode_190619:OnclickedSeasonMatch
wait 15 Scene_040_WaitRoom
wait 3
";

    // The wait room's game setting popup: two players (the first player count button), saved.
    public const string TwoPlayers = @"
click Scene_040_WaitRoom/m_gameSetting:OnClickedLoadMatchUi
wait 1
click Popup_GameSetting_190619(Clone)/Player0/m_button
click Popup_GameSetting_190619(Clone):OnclickedSave
wait 1
";

    // From the main menu: the wait room, a two-player rank match, the start items, the match.
    public const string ToGame = ToWaitRoom + TwoPlayers + @"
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

    // The wait room's setting names the player count of the saved choice (the second of the design
    // data's member_btn_list: three players); the game setting popup has a button for each player
    // count, mode and money channel of the design data (a channel's multiple, its tran: x1), and
    // two players are chosen. The start items (shop 19) show their prices; the start cash item
    // (19007, the third) is picked.
    // The server stand-in's AI player joins, the board (the background and the corner land 16 of
    // the channel's image, 2: forest) and the two players come up and the first
    // turn is the player's: the dice button shows the squares the dice can reach; the start item
    // was paid and given: the player has a tenth more cash than the AI player, and its icon shows.
    // Then (dice fixed) the player goes to land 3 and buys it (80,000), and the connection drops
    // while the AI player goes to land 5 and buys it (100,000): the game reconnects in place and
    // the board comes back as the server has it: the owners' colours, the money (102만 and 90만),
    // and the player on land 3 (the dice button's squares count from there: land 4 is 1 away,
    // land 15 12). The game plays on to its result.
    [Fact]
    public void RankMatchFromTheMainMenuComesBackAfterADrop()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToWaitRoom + @"
list m_gameSetting/m_labelPlayerCnt
click Scene_040_WaitRoom/m_gameSetting:OnClickedLoadMatchUi
wait 1
list Popup_GameSetting_190619(Clone)/
click Popup_GameSetting_190619(Clone)/Player0/m_button
click Popup_GameSetting_190619(Clone):OnclickedSave
wait 1
list m_gameSetting/m_labelPlayerCnt
click Scene_040_WaitRoom:OnclickedStart
wait 3
list m_labelPriceOn
click Popup_ReadyItem/m_grid/m_objModelItem#2:OnClickedItem
list Popup_ReadyItem/m_labelItemInfo
click Popup_ReadyItem:OnclickedConfirm
wait 20 Scene_013_Game
wait 30 ""number4(Clone)/number12""
list Scene_013_Game
wait 2.5
" + RollDice + @"
wait 20 ""Popup_Buy_Land_skill(Clone)""
click Popup_Buy_Land_skill(Clone):OnClickedBtn_1
wait 1
drop
wait 10 m_objPopUpNetworkError
wait 30 ""number4(Clone)/number15""
wait 1
list Scene_013_Game
" + RollDice + @"
wait 20 ""Popup_Buy_Land_skill(Clone)""
click Popup_Buy_Land_skill(Clone):OnClickedBtn_1
wait 60 ""Popup_Result(Clone)""
", LobbyRoute.Prefs, @"{ ""dice"": [[1, 2], [2, 3], [2, 2], [2, 4]], ""gameTurns"": 2 }");
        string[] room = output.Substring(output.IndexOf("> list m_gameSetting/m_labelPlayerCnt")).Split("> list m_gameSetting/m_labelPlayerCnt");
        string game = output.Substring(output.IndexOf("> list Scene_013_Game"));
        string back = game.Substring(game.IndexOf("> drop"));

        Assert.Contains("m_gameSetting/m_labelPlayerCnt  label \"3인전\"", room[1]);
        foreach (string button in new[] { "Player0/m_labelDefault  label \"2인전\"", "Player1/m_labelDefault  label \"3인전\"",
            "Player2/m_labelDefault  label \"팀전\"", "Mode1/m_labelDefault  label \"오리지널\"",
            "RankMoney0/m_labelDefaultMoney  label \"100만\"", "RankMoney0/m_labelDefaultMulty  label \"x1\"", "RankMoney1/m_labelDefaultMoney",
            "RankMoney1/m_labelDefaultMulty  label \"x1\"" })
            Assert.Contains("Popup_GameSetting_190619(Clone)/" + button, room[1]);
        Assert.Contains("m_gameSetting/m_labelPlayerCnt  label \"2인전\"", room[2]);
        Assert.Contains("m_labelPriceOn  label \"500\"\nScene_040", room[2]);
        Assert.Contains("m_labelPriceOn  label \"1000\"", room[2]);
        Assert.Contains("Popup_ReadyItem/m_labelItemInfo  label \"시작 아이템: 시작할 때 돈을 더 받아요\"", room[2]);

        Assert.Contains("Scene_013_Game/m_objGame/BGPanel_forest(Clone)", game);
        Assert.Contains("Land_16/obj_TileCurrent  sprite \"event_back2_3\"", game);
        Assert.Contains("Scene_013_Game/m_objGameChessMan/M07(Clone)", game);
        Assert.Contains("Turn_lank(Clone)/Turn_name/Label  label \"Return..\"", game);
        Assert.Contains("Turn_lank(Clone)/Turn_name/Label  label \"Bot ", game);
        Assert.Contains("Turn_count(Clone)/Remain_Turn  label \"마지막\"", game);
        Assert.Contains("number4(Clone)/number2/Child0/number  label \"2\"", game);
        Assert.Contains("UserInfo_right_bottom/User_Info/Money_Gold_me  label \"110만\"", game);
        Assert.Contains("UserInfo_left_top/User_Info/Money_Gold_me  label \"100만\"", game);
        Assert.Contains("Skill_RandomItem(Clone)/m_spriteItem  sprite \"img_readyitem_01_1\"", game);

        Assert.Contains("> wait 10 m_objPopUpNetworkError\non screen after", back);
        Assert.Contains("> wait 30 \"number4(Clone)/number15\"\non screen after", back);
        Assert.Contains("Land_3/obj_TileCurrent  sprite \"tile_num_line_3_red\"", back);
        Assert.Contains("Land_5/obj_TileCurrent  sprite \"tile_num_line_3_blue\"", back);
        Assert.Contains("UserInfo_right_bottom/User_Info/Money_Gold_me  label \"102만\"", back);
        Assert.Contains("UserInfo_left_top/User_Info/Money_Gold_me  label \"90만\"", back);
        Assert.Contains("number4(Clone)/number4/Child0/number  label \"1\"", back);
        Assert.Contains("number4(Clone)/number15/Child0/number  label \"12\"", back);
        Assert.Contains("> wait 60 \"Popup_Result(Clone)\"\non screen after", back);
    }

    // The money channel chosen is the all-in one: each seat puts all its game money (a million) in
    // the pot. The player rolls (and lets a land offered to buy go: the turn times out), the AI
    // player rolls, the pieces move and the game ends: the popup telling why it ended comes up,
    // then the result popup with the player's win or loss and what the server gave for it: the pot
    // less the buy-in (a win: +100만, a loss: -100만), the experience gained (30 or 10, twice that in
    // the running exp event, catalog.json day_events, shown as X2) and the season points (50 or
    // 10). "Returning" had 150 experience: level 4 begins at 160 (userlevel.json), whose rewards
    // the level-up popup shows, and level 5 next. The rematch button comes up; the player asks for
    // the rematch (the AI player agrees at once), picks no start item and the same players play
    // again. After that game's result its button leaves the room for the rank wait room, where the
    // top bar is back (level 4; its gold and gems reward: 12,000 and 110; the game money won; the
    // experience of both games, of level 4's 160 to 400) and the season points count both games.
    // With no game money left the start button is off and the money refill popup opens.
    [Fact]
    public void GamePlaysToItsResult()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToWaitRoom + @"
click Scene_040_WaitRoom/m_gameSetting:OnClickedLoadMatchUi
wait 1
click Popup_GameSetting_190619(Clone)/Player0/m_button
click Popup_GameSetting_190619(Clone)/RankMoney0/m_button
click Popup_GameSetting_190619(Clone)/RankMoney0/m_button
click Popup_GameSetting_190619(Clone):OnclickedSave
wait 1
list m_gameSetting/m_labelMoney
click Scene_040_WaitRoom:OnclickedStart
wait 3
click Popup_ReadyItem:OnclickedConfirm
wait 20 Scene_013_Game
wait 30 ""number4(Clone)/number12""
" + RollDice + @"
wait 80 ""Popup_Notice_result_competition(Clone)""
wait 20 ""Popup_Result(Clone)""
wait 2
list Popup_Result
list Popup_Levelup_new/UIRoot
list UserInfo_right_bottom/m_labelReamtchText
click UserInfo_right_bottom/m_objReMatch:OnclickedRematch
wait 3 Popup_ReadyItem/m_objRematchInfo
click Popup_ReadyItem:OnclickedConfirm
wait 20 Scene_Loading
wait 30 ""number4(Clone)/number12""
" + RollDice + @"
wait 80 ""Popup_Result(Clone)""
wait 2
list Popup_Result
click Popup_Result(Clone):OnClickedEnd
wait 20 Scene_040_WaitRoom
wait 3
list TopUIPanel/m_lable
list m_labelSeasonPass
list m_objStartBtn
list popup_MoneyShop_190521
", LobbyRoute.Prefs);
        string game = output.Substring(output.IndexOf("> click Scene_013_Game/m_objGameUI/DiceButton:OnPress"));
        string[] result = game.Split("> list Popup_Result\n");
        string room = output.Substring(output.IndexOf("> wait 20 Scene_040_WaitRoom"));

        Assert.Contains("m_gameSetting/m_labelMoney  label \"0\"", output);
        Assert.Contains("> wait 80 \"Popup_Notice_result_competition(Clone)\"\non screen after", game);
        bool[] won = new bool[2];
        for (int i = 0; i < 2; i++)
        {
            won[i] = result[i + 1].Contains("Popup_Result(Clone)/m_objWinParent\n");
            Assert.NotEqual(won[i], result[i + 1].Contains("Popup_Result(Clone)/m_objLoseParent\n"));
            Assert.Contains("Popup_Result(Clone)/m_labelExp  label \"" + (won[i] ? 60 : 20) + "\"", result[i + 1]);
            Assert.Contains("m_labelExpEvent  label \"X2\"", result[i + 1]);
            Assert.Contains("Popup_Result(Clone)/m_labelRankPoint  label \"" + (won[i] ? 50 : 10) + "\"", result[i + 1]);
        }
        Assert.Contains(won[0] ? "m_labelWinPriceText  label \"+100만\"" : "m_labelLosePriceText  label \"-100만\"", result[1]);
        Assert.Contains("Popup_Levelup_new/UIRoot/Stretch/shop_building/pop/Edit_8  label \"4\"", result[1]);
        Assert.Contains("rewardGroup/reward_0/count  label \"X2000\"", result[1]);
        Assert.Contains("rewardGroup/reward_1/count  label \"X10\"", result[1]);
        Assert.Contains("pop_box2/Edit_5  label \"다음 레벨 5\"", result[1]);
        Assert.Contains("UserInfo_right_bottom/m_labelReamtchText  label \"한 판 더 하시겠습니까?\"", result[1]);
        Assert.Contains("> wait 20 Scene_Loading\non screen after", result[1]);

        // All-in: the first game leaves 2 or 0 millions; the rematch stakes all of it against the AI
        // player's million.
        long money = won[1] ? (won[0] ? 300 : 100) : 0;
        Assert.Contains("> wait 20 Scene_040_WaitRoom\non screen after", room);
        Assert.Contains("TopUIPanel/m_lableLevel  label \"4\"", room);
        // 150 and 20 or 60 a game: 190, 230 or 270.
        Assert.Contains("TopUIPanel/m_lableExp  label \"" + new[] { "12.5%", "29.2%", "45.8%" }[(won[0] ? 1 : 0) + (won[1] ? 1 : 0)] + "\"", room);
        Assert.Contains("TopUIPanel/m_lableGold  label \"12,000\"", room);
        Assert.Contains("TopUIPanel/m_lableDiamond  label \"110\"", room);
        Assert.Contains("TopUIPanel/m_lableMoney  label \"" + (money == 0 ? "0" : money + "만") + "\"", room);
        int season = (won[0] ? 50 : 10) + (won[1] ? 50 : 10);
        // The points within the tier group (catalog.json "season": Beginner from 0, Bronze from 60, Silver from 200).
        string pass = season < 60 ? season + "/60" : (season - 60) + "/140";
        Assert.Contains("m_labelSeasonPass  label \"" + pass + "\"", room);
        Assert.Contains(money == 0 ? "Scene_040_WaitRoom/m_objStartBtnOff" : "Scene_040_WaitRoom/m_objStartBtnOn", room);
        Assert.Equal(money == 0, room.Contains("\npopup_MoneyShop_190521\n"));
    }

    // The player's piece stops on a land nobody owns: the popup offering it shows its price, and
    // buying it gives the land the player's colour (red). The first roll (2 to 12 squares)
    // reaches a land to buy unless it is the prison (8) or a gold key land (4, 12): then
    // nothing is offered.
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
