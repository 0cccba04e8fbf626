using Xunit;

// The main menu's social side: mail box, friends, ranking, missions, attendance, couple, options,
// notifications, VIP/level/stats. Each runs from the lobby (LobbyRoute).
[Collection(GameRun.Collection)]
public class SocialJobTests
{
    // The mail box lists the server's mails (the start gifts: gold, gems, energy); one is taken,
    // and the main menu's badge counts the two left; "take all" shows their rewards in its result
    // popup, which gives them on its close, and the badge goes with its count.
    [Fact]
    public void MailBoxListsTheMailsAndTakesOneThenAll()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup/MailNewObj:OnClickMail
wait 5
list PopUpMailBox/m_grid
click PopUpMailBox/m_grid/ElementMail(Clone)/m_recvBT
wait 3
list PopUpMailBox/m_labelNorCnt
click PopUpMailBox:CloseStart
wait 2
list LeftBtnGroup/MailNew
click Scene_010_MainMenu/LeftBtnGroup/MailNewObj:OnClickMail
wait 5
click PopUpMailBox/m_btnRecieveAll:RecieveAll
wait 4
list Popup_BasicBtn5_NEW_170707
click Popup_BasicBtn5_NEW_170707/m_OKButton:OnClickedClose
wait 2
list Popup_BasicBtn5_NEW_170707
list TopUIPanel/m_lable
list PopUpMailBox/m_labelNorCnt
click PopUpMailBox:CloseStart
wait 2
list LeftBtnGroup/MailNew
", LobbyRoute.Prefs);

        string box = Between(output, "> list PopUpMailBox/m_grid", "> click");
        Assert.Contains("ElementMail(Clone)/m_title  label \"환영합니다\"", box);
        Assert.Contains("ElementMail(Clone)/m_rewardCnt  label \"x5,000\"", box);
        Assert.Contains("ElementMail(Clone)/m_rewardCnt  label \"x20\"", box);
        Assert.Contains("ElementMail(Clone)/m_rewardCnt  label \"x3\"", box);
        Assert.Contains("PopUpMailBox/m_labelNorCnt  label \"2\"", output);
        string badge = Between(output, "> list LeftBtnGroup/MailNew", "> click");
        Assert.Contains("LeftBtnGroup/MailNewObj", badge);
        Assert.Contains("LeftBtnGroup/MailNewObj/MailNewCount  label \"2\"", badge);

        string all = Between(output, "> list Popup_BasicBtn5_NEW_170707", "> click");
        Assert.Contains("goldRewardBinder/reward_amount  label \"x5,000\"", all);
        Assert.Contains("gemRewardBinder/reward_amount  label \"x20\"", all);
        string taken = Between(output, "> click Popup_BasicBtn5_NEW_170707/m_OKButton:OnClickedClose", "> click PopUpMailBox:CloseStart");
        Assert.DoesNotContain("\nPopup_BasicBtn5_NEW_170707", taken);
        Assert.Contains("m_lableGold  label \"15,000\"", taken);
        Assert.Contains("m_lableDiamond  label \"120\"", taken);
        Assert.Contains("PopUpMailBox/m_labelNorCnt  label \"0\"", taken);
        Assert.DoesNotContain("MailNewObj", output.Substring(output.LastIndexOf("> list LeftBtnGroup/MailNew")));
        Assert.DoesNotContain("MailNewCount", output.Substring(output.LastIndexOf("> list LeftBtnGroup/MailNew")));
    }

    // The missions popup lists the server's daily missions with their progress, and its tabs the
    // weekly missions and the achievements.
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

    // The attendance tab shows the week's days and rewards, today (the first day) stamped; the star
    // point event shows the points held (none: the gauge at 0, in the first round) and the server's
    // reward tiers.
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
list Popup_StarPoint
", LobbyRoute.Prefs);

        Assert.Contains("Grid1/DayCell(Clone)/Day  label \"1일째 출석\"", output);
        Assert.Contains("Grid1/DayCell(Clone)/Reward  label \"골드 x1,000\"", output);
        Assert.Contains("Grid1/DayCell(Clone)/Reward  label \"에너지 x3\"", output);
        Assert.Contains("Grid1/DayCell(Clone)/Stamp", output);
        Assert.Contains("Popup_StarPoint/m_myInfo  label \"보유 스타 포인트 0 (남은 회차 5)\"", output);
        Assert.Contains("Popup_StarPoint/m_curPos  label \"0\"", output);
        Assert.Contains("Popup_StarPoint/m_elementReward/m_targetPoint  label \"10\"", output);
        Assert.Contains("Popup_StarPoint/m_elementReward(Clone)/m_targetPoint  label \"30\"", output);
    }

    // The options popup saves "allow search" on the server and says so; the credits open.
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
        Assert.Contains("m_lDesc  label \"이제 다른 사람이 나를 검색할 수 없습니다.\"", output);
        Assert.Contains("Popup_Credit/creaditPlayer", output);
    }

    // The player's profile (top bar) shows the nickname and level from the server and the
    // character's stats.
    [Fact]
    public void ProfileShowsTheNicknameLevelAndStats()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click MBMainFrame/TopUIPanel:onClickedMyInfo
wait 4
list Popup_UserInfo_0516(Clone)/m_user
list TextVal
list TextName
", LobbyRoute.Prefs);

        Assert.Contains("Popup_UserInfo_0516(Clone)/m_userName  label \"Returning\"", output);
        Assert.Contains("Popup_UserInfo_0516(Clone)/m_userLv  label \"3\"", output);
        Assert.Contains("m_objModelStat(Clone)/TextVal  label \"1\"", output);
        Assert.Contains("m_objModelStat(Clone)/TextName  label \"스킬 0\"", output);
    }

    // The invite tab lists the sign-in service's KakaoTalk friends who do not play; one is invited
    // (the invitation counts as sent). Neighbor's friend request waits beside the recommendations;
    // accepting it takes it off (the server keeps it taken: the popup opened again shows none) and
    // brings Neighbor into the main menu's friend ranking, whose gift button gives Neighbor a gift.
    [Fact]
    public void FriendIsInvitedAndAnAcceptedRequestJoinsTheRankingAndGetsAGift()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup:OnpenPopupInviteFriends
wait 5
click ""PopUpInviteFriends/m_tabObj/Invite""
wait 3
list InvitableRow(Clone)/m_nameLabel
click ""PopUpInviteFriends/m_InvitabelFriendsGrid/InvitableRow(Clone)/FriendButton""
wait 1
click PopUpInviteFriends:OnClickedInvite
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 3
list Popup_BasicBtn1/m_lDesc
click Popup_BasicBtn1:OnBtn0
wait 2
list PopUpInviteFriends/m_labelInvitedSendCnt
click ""PopUpInviteFriends/m_tabObj/Search""
wait 3
list FriendRow(Clone)/m_descMain
click ""PopUpInviteFriends/m_PendingFriendsGrid/FriendRow(Clone)/m_ok""
wait 2
list m_PendingFriendsGrid/FriendRow
click PopUpInviteFriends:CloseStart
wait 3
list m_gridRanking/Friend/m_labelName
click ""m_gridRanking/Friend/m_btnSend""
wait 2
list Popup_BasicBtn1/m_lDesc
click Popup_BasicBtn1:OnBtn0
wait 1
click Scene_010_MainMenu/LeftBtnGroup:OnpenPopupInviteFriends
wait 5
click ""PopUpInviteFriends/m_tabObj/Search""
wait 3
list m_PendingFriendsGrid/FriendRow
", LobbyRoute.Prefs);

        Assert.Contains("InvitableRow(Clone)/m_nameLabel  label \"Dana\"", output);
        Assert.Contains("InvitableRow(Clone)/m_nameLabel  label \"Eli\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"Eli님을 초대했습니다.\"", output);
        Assert.Contains("PopUpInviteFriends/m_labelInvitedSendCnt  label \"1\"", output);
        Assert.Contains("m_PendingFriendsGrid/FriendRow(Clone)/m_descMain  label \"Neighbor\"", output);
        Assert.Contains("m_RecommendFriendsGrid/FriendRow(Clone)/m_descMain  label \"Shopper\"", output);
        string ranking = Between(output, "> list m_gridRanking/Friend/m_labelName", "> click");
        Assert.Contains("m_gridRanking/Friend/m_labelName  label \"Buddy\"", ranking);
        Assert.Contains("m_gridRanking/Friend/m_labelName  label \"Neighbor\"", ranking);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"Neighbor님에게 우정 포인트를 보냈습니다. (오늘 19회 남음)\"", Between(output, "> click \"m_gridRanking/Friend/m_btnSend\"", "> click"));
        int accepted = output.IndexOf("> list m_PendingFriendsGrid/FriendRow");
        Assert.True(accepted > 0);
        Assert.DoesNotContain("m_PendingFriendsGrid/FriendRow(Clone)", output.Substring(accepted));
    }

    // The main menu's friend ranking lists the friend (Buddy) above the player, and a tap on the
    // friend opens the friend's profile. The friend point gift box opens from the ranking's friend
    // points, with the player's friends counted for its grade.
    [Fact]
    public void FriendRankingListsTheFriendAndOpensTheProfile()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
list m_gridRanking
click ""m_gridRanking/Friend/m_btnUser""
wait 3
list Popup_UserInfo_0516(Clone)/m_user
click Scene_010_MainMenu/m_viewRank:OnClickedFriendPoint
wait 3
list Popup_FriendPoint_new/m_friendCnt
", LobbyRoute.Prefs);

        Assert.Contains("m_gridRanking/Friend/m_labelName  label \"Buddy\"", output);
        Assert.Contains("m_gridRanking/Friend/m_labelRank  label \"1\"", output);
        Assert.Contains("m_gridRanking/Me/m_labelName  label \"Returning\"", output);
        Assert.Contains("m_gridRanking/Me/m_labelRank  label \"2\"", output);
        Assert.Contains("Popup_UserInfo_0516(Clone)/m_userName  label \"Buddy\"", output);
        Assert.Contains("Popup_FriendPoint_new/m_friendCnt  label \"1명\"", output);
    }

    // The world tab lists the sign-in service's world leaderboard, which holds no other players:
    // the player's row alone, first, with no score this week.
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

    // The push options go to the sign-in service: switching the mystery box pushes off switches the
    // night ones off too, and on again agrees.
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

        string day = System.DateTime.Now.ToString("yyyy.MM.dd");
        int off = output.IndexOf("m_lDesc  label \"" + day + " 알림 수신을 거부했습니다.\"");
        int on = output.IndexOf("m_lDesc  label \"" + day + " 알림 수신에 동의했습니다.\"");
        Assert.True(off > 0 && on > off, output);
    }

    // The friend search's error path: a nickname no player has is answered "no such player" (not a
    // failed request).
    [Fact]
    public void FriendSearchForAnUnknownNicknameSaysNoSuchPlayer()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/LeftBtnGroup:OnpenPopupInviteFriends
wait 5
click ""PopUpInviteFriends/m_tabObj/Search""
wait 3
type PopUpInviteFriends/m_uiInputText Nobody
click PopUpInviteFriends/m_uiInputText:OnClickedSearchFriend
wait 2
list m_lDesc
", LobbyRoute.Prefs);

        Assert.Contains("m_lDesc  label \"'Nobody' 사용자를 찾을 수 없습니다.\"", output);
        Assert.DoesNotContain("알 수 없는 오류", output);   // the failed-request popup (MBText.unknown_error)
    }

    // A couple registration (the gender and birth year the server saved) fills the player's own
    // couple entry, which the make-room screen reads to know the player registered. (The couple
    // screens open from the friendly room's channel view only.)
    [Fact]
    public void CoupleRegistrationFillsThePlayersOwnEntry()
    {
        MBUserInfo me = MBUserInfo.Instance;
        me.nGenderType = 2;
        me.nBornedYear = 1990;
        me.strNickname = "Returning";
        me.nLevel.Val = 3;
        FMRecommandCouple.MyDataSettingAndSend(me, 1);

        Assert.Equal(2, FMRecommandCouple.s_MyData.gender);
        Assert.Equal(1990, FMRecommandCouple.s_MyData.age_type);
        Assert.Equal("Returning", FMRecommandCouple.s_MyData.nickname);
        Assert.Equal(3, FMRecommandCouple.s_MyData.user_lv);
        Assert.Equal(1, FMRecommandCouple.s_MyData.online_type);
    }

    static string Between(string text, string from, string to)
    {
        int start = text.IndexOf(from);
        Assert.True(start >= 0, "missing: " + from);
        int end = text.IndexOf(to, start + from.Length);
        return end < 0 ? text.Substring(start) : text.Substring(start, end - start);
    }
}
