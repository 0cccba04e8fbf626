using Xunit;

// Jobs 20-30 of the main menu's social side: mail box, friends, ranking, missions, attendance,
// couple, options, notifications, VIP/level/stats. Each runs from the lobby (LobbyRoute).
[Collection(GameRun.Collection)]
public class SocialJobTests
{
    // Job 20: the mail box lists the server's mail (the welcome gift) and taking it adds the gold.
    [Fact]
    public void MailBoxListsTheMailAndTakingItAddsTheGold()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup/MailNewObj:OnClickMail
wait 5
list PopUpMailBox
list m_lableGold
click PopUpMailBox/m_grid/ElementMail(Clone)/m_recvBT
wait 3
list m_lableGold
list PopUpMailBox/m_labelNorCnt
", LobbyRoute.Prefs);

        Assert.Contains("PopUpMailBox/m_grid/ElementMail(Clone)/m_title  label \"Welcome\"", output);
        Assert.Contains("PopUpMailBox/m_grid/ElementMail(Clone)/m_rewardCnt  label \"x5,000\"", output);
        int before = output.IndexOf("m_lableGold  label \"10,000\"");
        int after = output.IndexOf("m_lableGold  label \"15,000\"");
        Assert.True(before >= 0 && after > before, output);
        Assert.Contains("PopUpMailBox/m_labelNorCnt  label \"0\"", output);
    }

    // Job 23: the missions popup lists the server's daily missions with their progress, and its
    // tabs the weekly missions and the achievements.
    [Fact]
    public void MissionPopupListsTheDailyWeeklyMissionsAndAchievements()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup/MailNewObj:OnClickMission
wait 5
list ElementAchieve
click ""1 SwitchTab/Weekly""
wait 3
list ElementAchieve(Clone)/mTitle
click ""1 SwitchTab/Achievement""
wait 3
list ElementAchieve(Clone)/mTitle
", LobbyRoute.Prefs);

        Assert.Contains("ElementAchieve(Clone)/mTitle  label \"게임 1판 하기\"", output);
        Assert.Contains("ElementAchieve(Clone)/mDesc  label \"(0/10)\"", output);
        Assert.Contains("ElementAchieve(Clone)/mRewardNum  label \"x1,000\"", output);
        Assert.Contains("ElementAchieve(Clone)/mTitle  label \"게임 3번 이기기\"", output);
        Assert.Contains("ElementAchieve(Clone)/mTitle  label \"첫 승리\"", output);
    }

    // Job 24: the attendance tab shows the week's rewards, today (the first day) stamped; the
    // star point event shows the server's reward tiers.
    [Fact]
    public void AttendanceShowsTheWeekAndStarPointShowsItsTiers()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup/MailNewObj:OnClickMission
wait 5
click ""1 SwitchTab/Attendance""
wait 3
list DayCell
click Scene_010_MainMenu/m_objRoot:StarPointEvent2Popup
wait 4
list Popup_StarPoint/m_elementReward
", LobbyRoute.Prefs);

        Assert.Contains("Grid1/DayCell(Clone)/Reward  label \"Gold x1,000\"", output);
        Assert.Contains("Grid1/DayCell(Clone)/Reward  label \"Energy x3\"", output);
        Assert.Contains("Grid1/DayCell(Clone)/Stamp", output);
        Assert.Contains("Popup_StarPoint/m_elementReward/m_targetPoint  label \"10\"", output);
        Assert.Contains("Popup_StarPoint/m_elementReward(Clone)/m_targetPoint  label \"30\"", output);
    }

    // Job 27: the options popup saves "allow search" on the server and says so; the credits open.
    [Fact]
    public void OptionsSaveTheSearchSettingAndShowTheCredits()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click MBMainFrame/TopUIPanel:OnClickedOption
wait 4
list PopUpOption_190514/Root/bottomMenu
click ""PopUpOption_190514/Root/Lgrid/4/ButtonOn""
wait 0.5
list m_lDesc
click PopUpOption_190514/Root:PlayCreadit
wait 2
list Popup_Credit
", LobbyRoute.Prefs);

        Assert.Contains("PopUpOption_190514/Root/bottomMenu/idLabel  label \"returning\"", output);
        Assert.Contains("m_lDesc  label \"option_search_friends_off\"", output);
        Assert.Contains("Popup_Credit/creaditPlayer", output);
    }

    // Job 30: the player's profile (top bar) shows the nickname and level from the server and the
    // character's stats.
    [Fact]
    public void ProfileShowsTheNicknameLevelAndStats()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click MBMainFrame/TopUIPanel:onClickedMyInfo
wait 4
list Popup_UserInfo_0516(Clone)/m_user
list TextVal
", LobbyRoute.Prefs);

        Assert.Contains("Popup_UserInfo_0516(Clone)/m_userName  label \"Returning\"", output);
        Assert.Contains("Popup_UserInfo_0516(Clone)/m_userLv  label \"3\"", output);
        Assert.Contains("m_objModelStat(Clone)/TextVal  label \"1\"", output);
    }

    // Job 21: Neighbor's friend request waits in the friends popup beside the recommendations;
    // accepting it takes it off, and the server keeps it taken (the popup opened again shows none).
    [Fact]
    public void FriendRequestIsListedAndAcceptingItKeepsOnTheServer()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup/FriendsNewCount:OnpenPopupInviteFriends
wait 5
click ""PopUpInviteFriends/m_tabObj/Search""
wait 3
list FriendRow(Clone)/m_descMain
click ""PopUpInviteFriends/m_PendingFriendsGrid/FriendRow(Clone)/m_ok""
wait 2
list m_PendingFriendsGrid/FriendRow
click Scene_010_MainMenu/LeftBtnGroup/FriendsNewCount:OnpenPopupInviteFriends
wait 5
click ""PopUpInviteFriends/m_tabObj/Search""
wait 3
list m_PendingFriendsGrid/FriendRow
", LobbyRoute.Prefs);

        Assert.Contains("m_PendingFriendsGrid/FriendRow(Clone)/m_descMain  label \"Neighbor\"", output);
        Assert.Contains("m_RecommendFriendsGrid/FriendRow(Clone)/m_descMain  label \"Shopper\"", output);
        int accepted = output.IndexOf("> list m_PendingFriendsGrid/FriendRow");
        Assert.True(accepted > 0);
        Assert.DoesNotContain("m_PendingFriendsGrid/FriendRow(Clone)", output.Substring(accepted));
    }

    // Job 22: the main menu's friend ranking lists the friend (Buddy) above the player, and a tap
    // on the friend opens the friend's profile.
    [Fact]
    public void FriendRankingListsTheFriendAndOpensTheProfile()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
list m_gridRanking
click ""m_gridRanking/Friend/m_btnUser""
wait 3
list Popup_UserInfo_0516(Clone)/m_user
", LobbyRoute.Prefs);

        Assert.Contains("m_gridRanking/Friend/m_labelName  label \"Buddy\"", output);
        Assert.Contains("m_gridRanking/Friend/m_labelRank  label \"1\"", output);
        Assert.Contains("m_gridRanking/Me/m_labelName  label \"Returning\"", output);
        Assert.Contains("m_gridRanking/Me/m_labelRank  label \"2\"", output);
        Assert.Contains("Popup_UserInfo_0516(Clone)/m_userName  label \"Buddy\"", output);
    }

    // Job 22: the world tab lists the sign-in service's world leaderboard, which holds no other
    // players: the player's row alone, first, with no score this week.
    [Fact]
    public void WorldRankingListsThePlayersRow()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click ""m_viewRank/m_uiTabRank/World""
wait 2
list m_gridRanking
list m_myScore
", LobbyRoute.Prefs);
        string world = output.Substring(output.LastIndexOf("> list m_gridRanking"));

        Assert.Contains("m_gridRanking/Me/m_labelName  label \"Returning\"", world);
        Assert.Contains("m_gridRanking/Me/m_labelRank  label \"1\"", world);
        Assert.DoesNotContain("m_gridRanking/Friend", world);
        Assert.Contains("m_viewRank/m_myScore  label \"이번 주 기록 없음\"", world);
    }

    // Job 29: the push options go to the sign-in service: switching the mystery box pushes off
    // switches the night ones off too, and on again agrees.
    [Fact]
    public void PushOptionsSwitchThroughTheSignInService()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click MBMainFrame/TopUIPanel:OnClickedOption
wait 4
click ""PopUpOption_190514/Root/Lgrid2/7/ButtonOn""
wait 0.5
list m_lDesc
wait 2
click ""PopUpOption_190514/Root/Lgrid2/7/ButtonOn""
wait 0.5
list m_lDesc
", LobbyRoute.Prefs);

        int off = output.IndexOf("m_lDesc  label \"public_push_dual_block\"");
        int on = output.IndexOf("m_lDesc  label \"public_push_agree\"");
        Assert.True(off > 0 && on > off, output);
    }

    // Job 21, error path: a nickname no player has is answered "no such player" (not a failed
    // request).
    [Fact]
    public void FriendSearchForAnUnknownNicknameSaysNoSuchPlayer()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup/FriendsNewCount:OnpenPopupInviteFriends
wait 5
click ""PopUpInviteFriends/m_tabObj/Search""
wait 3
type PopUpInviteFriends/m_uiInputText Nobody
click PopUpInviteFriends/m_uiInputText:OnClickedSearchFriend
wait 2
list m_lDesc
", LobbyRoute.Prefs);

        Assert.Contains("m_lDesc  label \"popup_friendsearch_nouser_msg\"", output);
        Assert.DoesNotContain("알 수 없는 오류", output);   // the failed-request popup (MBText.unknown_error)
    }
}
