using System;
using Xunit;

// The in-game events: the missions, the last pang, the skills, the lucky choice, the card refill,
// the bank land, the ladder game and the speed and team games' choices and fever, each on the turn
// the server stand-in's settings name (the test's own settings over settings.json).
[Collection(GameRun.Collection)]
public class GameEventJobTests
{
    static string Play(string settings, string script)
    {
        return GameRun.Play(LobbyRoute.ToLobby + script, LobbyRoute.Prefs, settings);
    }

    // A rank match from the main menu with the events on the player's turn (the first of the game).
    // Before it: the mission (the first nation's lands, tolls times two) and the last pang, which
    // the player, its leader, declines: it cannot be played. After the roll (a land offered to buy
    // is let go: the turn goes on after 10 s): the building skill, the character skill's banner and
    // balloon, the nation skill's land choice (then, while no choice is open, a tap of the bank land,
    // 28, shows the bank's popup), the skill choice (cancelled), the lucky choice with its effect, the card refill (yes) and the
    // ladder game: every place pays in its first round (the AI player keeps its money: its cash on
    // the board is its place's added to the 100만 it had), the player plays a second round on a line
    // of its own and the game closes.
    [Fact]
    public void EventsOfARankMatchFromTheMainMenu()
    {
        string output = Play("{\"turnTimeoutSeconds\": 10, \"events\": {\"mission\": 1, \"lastPang\": 1, \"buildSkill\": 1, \"charSkill\": 1, "
            + "\"landItem\": 1, \"skillSelect\": 1, \"lucky\": 1, \"refill\": 1, \"ladder\": 1, \"bankLand\": 28}}", MatchJobTests.ToGame + @"
wait 40 ""Popup_Mission(Clone)/Title""
wait 1
list Popup_Mission(Clone)/
wait 20 ""Popup_LastPang(Clone)/UIRoot/Button_1""
list Popup_LastPang(Clone)/UIRoot/Edit_1
click Popup_LastPang(Clone):OnClickedCancle
wait 2
list Popup_LastPang_End(Clone)/Root
wait 30 ""number4(Clone)/number12""
wait 1
" + MatchJobTests.RollDice + @"
wait 40 ""Popup_skill(Clone)/Skill0/Name""
list Popup_skill(Clone)/Skill0
wait 10 ""CharSkill_new(Clone)""
list CharSkill
wait 20 ""Popup_NationSkillSelect_new(Clone)/m_objNormal""
click Land_5/obj_TileCurrent:Clicked
wait 1
list Popup_NationSkillSelect_new(Clone)/labelNationName
click Popup_NationSkillSelect_new(Clone):OnclickedConfirm
click Land_28/obj_TileCurrent:Clicked
wait 1
list Popup_Event_Bank(Clone)/m_
wait 20 ""Popup_SkillSelect(Clone)/m_labelTitle""
list Popup_SkillSelect(Clone)/m_labelTitle
click Popup_SkillSelect(Clone):OnClickedCancel
wait 20 ""Popup_LuckySelect(Clone)/m_objNormal""
click Land_6/obj_TileCurrent:Clicked
wait 2
list Popup_LuckySelect(Clone)/m_labelSelContents
click Popup_LuckySelect(Clone):OnClickedLuckySelect
wait 20 ""LuckyEffect(Clone)""
list LuckyEffect
wait 20 ""Popup_MyLand_Build(Clone)/m_objRoot/Btn_1""
list Popup_MyLand_Build(Clone)/m_objRoot/Edit_
click Popup_MyLand_Build(Clone):OnClickedBtn_1
wait 30 ""Popup_LadderGame_new(Clone)/Root/start_down_btn/btn_2""
wait 2
list start_down_reward/reward_
click Popup_LadderGame_new(Clone)/Root/start_down_btn/btn_2:OnClickedSelectButton
wait 30 ""Popup_LadderGame_new(Clone)/objChessmanOver/popup_2""
list Popup_LadderGame_new(Clone)/lbTakeMoney
click Popup_LadderGame_new(Clone):OnClickedGo
wait 40 ""Popup_LadderGame_new(Clone)/objChessmanOver/popup_1""
wait 2
list Popup_LadderGame_new(Clone)/lbRoundText
click Popup_LadderGame_new(Clone)/Root/start_down_btn/btn_3:OnClickedSelectButton
wait 2
list start_up/place_
list Money_Gold_me
wait 60 ""Popup_Notice_result_competition(Clone)""
list Popup_LadderGame_new
");
        string game = output.Substring(output.IndexOf("> wait 40 \"Popup_Mission(Clone)/Title\""));

        Assert.Contains("Popup_Mission(Clone)/Title/text  label \"땅 미션\"", game);
        Assert.Contains("MissionImg/MissionText1  label \"서울\"", game);
        Assert.Contains("MissionText/MissionReward_1  label \"통행료 보너스\"", game);
        Assert.Contains("UIRoot/Edit_1  label \"마지막 승부를 하시겠습니까?\"", game);
        Assert.Contains("Popup_LastPang_End(Clone)/Root/Label  label \"거절한 플레이어가 있어 마지막 승부는 열리지 않습니다.\"", game);
        Assert.Contains("Popup_skill(Clone)/Skill0/Name  label \"무료 주사위\"", game);
        Assert.Contains("CharSkill_new(Clone)/m_spriteIcon  sprite \"M07_thumb\"", game);
        Assert.Contains("CharSkillBalloon_R(Clone)/m_labelTitle  label \"국가 통행료 증가\"", game);
        Assert.Contains("Popup_Event_Bank(Clone)/m_TitleText  label \"은행\"", game);
        Assert.Matches("Popup_Event_Bank\\(Clone\\)/m_moveCntText  label \"[0-9]+\"", game);
        Assert.Contains("labelNationName  label \"베이징\"", game);
        Assert.Contains("m_labelTitle  label \"스킬 사용\"", game);
        Assert.Contains("m_labelSelContents  label \"상하이\"", game);
        Assert.Contains("m_objChessManOver/LuckyEffect(Clone)", game);
        Assert.Contains("Root/Edit_1  label \"카드 없음\"", game);
        Assert.Contains("reward_1/price  label \"100만\"", game);
        Assert.Contains("reward_3/price  label \"300만\"", game);
        Assert.Matches("lbTakeMoney  label \"[0-9]+만 받기\"", game);
        Assert.Contains("lbRoundText  label \"2Round\"", game);
        // The second round's line is the player's own pick (not one made for it after the first
        // round's gauge ran out): its place takes the player's colour.
        Assert.Contains("start_up/place_3  sprite \"img_ladder_place_red\"", game.Substring(game.IndexOf("> list start_up/place_")));
        Assert.Matches("UserInfo_left_top/User_Info/Money_Gold_me  label \"(200|150|400|130)만\"", game.Substring(game.IndexOf("> list Money_Gold_me")));
        Assert.DoesNotContain("Popup_LadderGame_new(Clone)", game.Substring(game.LastIndexOf("> list Popup_LadderGame_new")));
    }

    // A four-player (team) speed match picked in the game setting popup from the main menu, its dice
    // fixed. Before the first turn, the special mission (the first nation's lands); the dice button
    // of the speed mode (under the fever root) is pressed once its entry effect is over, and the land
    // offer comes at once. After the turn: the speed delivery's land and the special mission's land
    // are picked, and the fever gauge fills up. On the third turn the player's teammate (the AI of
    // the third seat) pays the toll of land 5 (1만) to the second seat, which bought it, and takes
    // the land over: the player is asked to pay the toll (the angel) and does: the player's cash
    // goes from 100만 to 99만, the teammate's from 89만 to 90만. On the player's next turn the full
    // gauge's button turns the dice gauge into the fever gauge.
    [Fact]
    public void SpeedTeamMatchFromTheMainMenu()
    {
        string output = Play("{\"gameTurns\": 2, \"dice\": [[1, 2], [2, 3], [2, 3], [2, 4], [1, 3]], "
            + "\"events\": {\"specialMission\": 1, \"speed\": 1, \"specialMissionSelect\": 1, \"feverGauge\": 1000, \"angel\": 3}}", MatchJobTests.ToWaitRoom + @"
click Scene_040_WaitRoom/m_gameSetting:OnClickedLoadMatchUi
wait 1
click Popup_GameSetting_190619(Clone)/Player2/m_button
click Popup_GameSetting_190619(Clone)/Mode2/m_button
click Popup_GameSetting_190619(Clone):OnclickedSave
wait 1
list Scene_040_WaitRoom/m_gameSetting/m_label
click Scene_040_WaitRoom:OnclickedStart
wait 3
click Popup_ReadyItem:OnclickedConfirm
wait 20 Scene_013_Game
wait 40 ""Popup_Mission_new(Clone)/SPMission/m_labelTitle""
wait 1
list Popup_Mission_new(Clone)/SPMission
wait 30 m_objDiceFeverRoot/DiceButton/m_ObjEffect
wait 2.5
click Scene_013_Game/m_objDiceFeverRoot/DiceButton:OnPress
wait 0.3
click Scene_013_Game/m_objDiceFeverRoot/DiceButton:OnRelease
wait 20 ""Popup_Buy_Land_skill_speed(Clone)""
click Popup_Buy_Land_skill_speed(Clone):OnClickedBtn_2
wait 20 ""Popup_SpeedSelect(Clone)/Root/Btn_3""
click Land_5/obj_TileCurrent:Clicked
wait 1
list Popup_SpeedSelect(Clone)/Root/Edit_2
click Popup_SpeedSelect(Clone):OnClickedBtn_3
wait 20 ""Popup_SPMissionSelect(Clone)/Root/Btn_3""
click Land_3/obj_TileCurrent:Clicked
wait 1
list Popup_SPMissionSelect(Clone)/Root/Edit_2
click Popup_SPMissionSelect(Clone):OnClickedBtn_3
wait 40 ""Popup_Angel(Clone)/Root/Btn_1""
list DiceFever/m_lbTotalGauge
list Popup_Angel(Clone)/m_label
click Popup_Angel(Clone):OnClickedBtn_1
wait 1
list Popup_Angel
wait 2
list Money_Gold_me
wait 40 DiceFever/m_miniFever/m_AnimFeverButton
click DiceFever/m_miniFever/m_AnimFeverButton:OnClickedFeverAction
wait 2
list m_objDiceFeverRoot/DiceButton/m_
list DiceFever/m_lbTotalGauge
");
        string game = output.Substring(output.IndexOf("> list Scene_040_WaitRoom/m_gameSetting/m_label"));
        string fever = game.Substring(game.LastIndexOf("> list m_objDiceFeverRoot/DiceButton/m_"));

        Assert.Contains("m_gameSetting/m_labelMode  label \"스피드\"", game);
        Assert.Contains("m_gameSetting/m_labelPlayerCnt  label \"팀전\"", game);
        Assert.Contains("SPMission/m_labelGoal  label \"완료\\n[서울][도쿄]\"", game);
        Assert.Contains("> wait 20 \"Popup_Buy_Land_skill_speed(Clone)\"\non screen after", game);
        Assert.Contains("Popup_SpeedSelect(Clone)/Root/Edit_2  label \"베이징\"", game);
        Assert.Contains("Popup_SPMissionSelect(Clone)/Root/Edit_2  label \"도쿄\"", game);
        Assert.Contains("DiceFever/m_lbTotalGauge  label \"100%\"", game);
        Assert.Contains("Popup_Angel(Clone)/m_labelInfo  label \"천사가 되어 팀원의 통행료를 대신 내 주시겠습니까?\"", game);
        Assert.Contains("Popup_Angel(Clone)/m_labelMainPrice  label \"1만\"", game);
        Assert.DoesNotContain("Popup_Angel(Clone)", game.Substring(game.IndexOf("> list Popup_Angel\n")));
        Assert.Contains("UserInfo_right_bottom/User_Info/Money_Gold_me  label \"99만\"", game.Substring(game.IndexOf("> list Money_Gold_me")));
        Assert.Contains("UserInfo_left_top/User_Info/Money_Gold_me  label \"90만\"", game.Substring(game.IndexOf("> list Money_Gold_me")));
        Assert.Contains("DiceButton/m_diceGage_fever\n", fever);
        Assert.DoesNotContain("DiceButton/m_objNormalGauge", fever);
        Assert.Contains("DiceFever/m_lbTotalGauge  label \"0%\"", fever);
    }

    // A competition from the main menu with its mission (Challenge_Mission_Info 160, a combo
    // mission: the first two nations' lands) at the start of the game: the mission panel shows its
    // title, goal and reward with the combo stars of both sides; after each turn the combos of the
    // players come.
    [Fact]
    public void CompetitionMissionFromTheMainMenu()
    {
        string output = Play("{\"events\": {\"competitionMission\": 1, \"competitionMissionId\": 160}}", CompetitionJobTests.ToCompetition + @"
click Scene_030_Competition:OnClickedGameStart
wait 40 Scene_013_Game
wait 3
wait 20 m_userFrameCompetition/m_objSelectCardInfo
click m_userFrameCompetition/Card1
wait 20 ""Popup_CompetitionMission(Clone)/SPMission/m_labelTitle""
wait 1
list Popup_CompetitionMission(Clone)/SPMission
wait 60 ""Popup_Result_com(Clone)""
");
        string mission = output.Substring(output.IndexOf("> list Popup_CompetitionMission(Clone)/SPMission"));

        Assert.Contains("SPMission/m_labelTitle  label \"콤보 만들기\"", mission);
        Assert.Contains("SPMission/m_labelGoal  label \"완료\\n[서울][도쿄]\"", mission);
        Assert.Contains("SPMission/m_labelReward  label \"보너스\"", mission);
        Assert.Contains("SPMission/m_objMissionText\n", mission);
        Assert.Contains("SPMission/m_objLeftTwoParent\n", mission);
        Assert.Contains("SPMission/m_objRightTwoParent\n", mission);
        Assert.Contains("> wait 60 \"Popup_Result_com(Clone)\"\non screen after", mission);
    }
}
