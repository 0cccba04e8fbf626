using Xunit;

// The route of a returning player to the main menu. The install signed in before (its sign-in id,
// "returning", is one the server stand-in knows from settings.json, uid 100001: nickname set,
// experience, menu tutorial done), finished the in-game tutorial and has seen the screens' first-visit
// guides, tooltips and event tutorials; so the title goes from the sign-in through the touch prompt
// straight to Scene_010_MainMenu. Use: GameRun.Play(LobbyRoute.ToLobby + "...", LobbyRoute.Prefs).
public static class LobbyRoute
{
    public const string Prefs = @"s KGLocalPlayerId returning
i InGameTutorialEnd 1
i 100001TUTORIAL_0 1
i 100001TUTORIAL_1 1
i 100001TUTORIAL_2 1
i 100001TUTORIAL_3 1
i 100001TUTORIAL_4 1
i 100001TUTORIAL_5 1
i 100001TUTORIAL_6 1
i 100001TUTORIAL_7 1
i 100001TUTORIAL_8 1
i 100001TUTORIAL_9 1
i 100001TUTORIAL_10 1
i 100001TUTORIAL_11 1
i 100001TUTORIAL_12 1
i 100001TUTORIAL_13 1
i 100001TUTORIAL_14 1
i 100001TUTORIAL_15 1
i 100001TUTORIAL_16 1
i 100001TUTORIAL_17 1
i 100001TUTORIAL_18 1
i 100001TUTORIAL_19 1
i 100001TUTORIAL_20 1
i 100001TUTORIAL_21 1
i 100001TUTORIAL_22 1
i 100001TUTORIAL_23 1
i 100001TUTORIAL_24 1
i 100001TUTORIAL_25 1
i 100001TUTORIAL_26 1
i 100001TUTORIAL_27 1
i 100001TUTORIAL_28 1
i 100001TUTORIAL_29 1
i 100001TUTORIAL_30 1
i 100001TUTORIAL_31 1
i 100001TUTORIAL_32 1
i 100001_FM_TOOL_TIP_0 1
i 100001_FM_TOOL_TIP_1 1
i 100001_FM_TOOL_TIP_2 1
i 100001_FM_TOOL_TIP_3 1
i 100001_FM_EVENT_TUTORIAL_0 1
i 100001_FM_EVENT_TUTORIAL_1 1
i 100001_FM_EVENT_TUTORIAL_2 1
i 100001_FM_EVENT_TUTORIAL_3 1
i 100001_FM_EVENT_TUTORIAL_4 1
i 100001_FM_EVENT_TUTORIAL_5 1
i 100001_FM_EVENT_TUTORIAL_6 1
i 100001_FM_EVENT_TUTORIAL_7 1
i 100001_FM_EVENT_TUTORIAL_8 1
i 100001_FM_EVENT_TUTORIAL_9 1
i 100001_FM_EVENT_TUTORIAL_10 1
i 100001_FM_EVENT_TUTORIAL_11 1
i 100001_FM_EVENT_TUTORIAL_12 1
i 100001_FM_EVENT_GUIDE_0 1
";

    // The touch prompt comes up once the login is done.
    public const string ToMainMenu = @"
wait 30 Scene_002_Title/m_layerSocial
wait 3
click Scene_002_Title/m_goKakaoBtn:OnClickedStartSocial
wait 60 Scene_002_Title/m_goTouchBtn
click Scene_002_Title/m_goTouchBtn:OnClickedTouchTheScreen
wait 30 Scene_010_MainMenu
";

    // The first visit of the main menu shows the server's image notice, then the day's attendance
    // (its day popup over the missions popup): closed here.
    public const string ToLobby = ToMainMenu + @"
wait 10 Popup_ImageNotice
click Popup_ImageNotice/m_objBGCloseButton:CloseStart
wait 10 Popup_DailyBonus2_180802
click Popup_DailyBonus2_180802/m_objBGCloseButton:CloseStart
click PopupMission_170706/m_objBGCloseButton:CloseStart
wait 3
";
}

// The main menu (lobby).
[Collection(GameRun.Collection)]
public class LobbyJobTests
{
    // Also the event icons of the events that run, in the app options' order; the mission ticker
    // of the achievement the first lucky box completes; the device's notifications of 3 and 7 days
    // away, scheduled at sign-in.
    [Fact]
    public void ReturningPlayerReachesTheMainMenu()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"list
click Scene_010_MainMenu:OnClickLuckyBox
wait 3
click Popup_Event_07/EventInfo:OnClickLuckyBox
wait 2
click Popup_Event_07/EventInfo/RewardConfirmButton:OnClickRewardConfirm
wait 0.5
list MBMissionTickerManager/labelTitle
", LobbyRoute.Prefs);

        Assert.DoesNotContain("Game_Tutorial_Intro", output);
        // The top bar: level, gold, gems and game money (1,000,000 in the Korean units); the
        // experience, 150, is where level 3 begins (userlevel.json: level 4 at 160), and level 3 is
        // below the table's top level (6), which alone shows the max marker.
        Assert.Contains("TopUIPanel/m_lableLevel  label \"3\"", output);
        Assert.Contains("TopUIPanel/m_lableExp  label \"0.0%\"", output);
        Assert.DoesNotContain("TopUIPanel/m_goMaxLevel", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"10,000\"", output);
        Assert.Contains("TopUIPanel/m_lableDiamond  label \"100\"", output);
        Assert.Contains("TopUIPanel/m_lableMoney  label \"100만\"", output);
        // The start mails, the player's character and dice, the countdown to the ranking week's end.
        Assert.Contains("Scene_010_MainMenu/LeftBtnGroup/MailNewObj/MailNewCount  label \"3\"", output);
        Assert.Contains("Scene_010_MainMenu/CharacterUI/m_objRootCharacter/M07(Clone)", output);
        Assert.Contains("Scene_010_MainMenu/CharacterUI/m_DiceRoot/ready(Clone)", output);
        Assert.Contains("Scene_010_MainMenu/m_viewRank/m_RankResetTime  label \"", output);
        Assert.DoesNotContain("m_RankResetTime  label \"0분\"", output);
        Assert.Contains("EventBtnParentList/Slot0/EventIcon6_starpoint(Clone)", output);
        Assert.Contains("EventBtnParentList/Slot1/EventIcon_luckybox(Clone)", output);
        Assert.Contains("EventBtnParentList/Slot2/EventIcon_emo(Clone)", output);
        Assert.DoesNotContain("EventBtnParentList/Slot3/", output);
        Assert.Matches("LocalNotification/1000  label \"주사위가 기다려요\"  label \"Returning님, 사흘째 [^\"]*\"  at ", output);
        Assert.Contains("LocalNotification/1001  label \"주사위가 기다려요\"  label \"Returning님, 일주일째", output);
        Assert.Contains("MBMissionTickerManager/labelTitle  label \"행운의 상자\"", output);
    }

    [Fact]
    public void BottomMenuOpensItsScreensAndBackReturnsToTheMainMenu()
    {
        string script = LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/BottomBtnGroup/FriendsButton:OnClickFriends
wait 10 Scene_100_CharacterManage
click Scene_100_CharacterManage:OnClickedBackKey
wait 10 Scene_010_MainMenu
click Scene_010_MainMenu/BottomBtnGroup/DiceButton:OnClickDice
wait 10 Scene_200_DiceManage
click Scene_200_DiceManage:OnClickedBackKey
wait 10 Scene_010_MainMenu
click Scene_010_MainMenu/BottomBtnGroup/LandmarkButton:OnClickLandmark
wait 10 Scene_021_CardDeck
click Scene_021_CardDeck:OnClickedBackKey
wait 10 Scene_010_MainMenu
click Scene_010_MainMenu/BottomBtnGroup/SkillButton:OnClickSkill
wait 10 Scene_300_SkillManage
click Scene_300_SkillManage:OnClickedBackKey
wait 10 Scene_010_MainMenu
click Scene_010_MainMenu/BottomBtnGroup/GoldLabelCollectionButton:OnClickGoldLabelCollection
wait 10 Popup_GoldLabelCollection
click Scene_010_MainMenu/BottomBtnGroup/ShopButton:OnClickStore
wait 10 MBMainFrame/GlobalUI/Popup_Shop(Clone)
";
        string output = GameRun.Play(script, LobbyRoute.Prefs);
        string menu = output.Substring(output.IndexOf("> click Scene_010_MainMenu/BottomBtnGroup/FriendsButton"));

        Assert.DoesNotContain("not on screen", menu);
        Assert.Equal(10, System.Text.RegularExpressions.Regex.Matches(menu, "on screen after").Count);
    }

    // The main menu's event queue: last week's world and friend ranking results, one popup after the
    // other, with the rewards the server gave (another known player, "ranked", uid 100002).
    [Fact]
    public void EventQueueShowsLastWeeksRankingResults()
    {
        string script = LobbyRoute.ToLobby + @"
list Popup_WeeklyRankingResult/m_label
click Popup_WeeklyRankingResult/m_objBGCloseButton:CloseStart
wait 3
list Popup_WeeklyRankingResult/m_label
click Popup_WeeklyRankingResult/m_objBGCloseButton:CloseStart
wait 3
list Popup_WeeklyRankingResult
list TopUIPanel/m_lable
";
        string output = GameRun.Play(script, LobbyRoute.Prefs.Replace("returning", "ranked").Replace("100001", "100002"));
        string[] parts = output.Split("> list Popup_WeeklyRankingResult");

        Assert.Contains("m_labelRanking  label \"3\"", parts[1]);
        Assert.Contains("m_labelRewardAmount  label \"x50\"", parts[1]);
        Assert.Contains("m_labelRanking  label \"1\"", parts[2]);
        Assert.Contains("m_labelRewardAmount  label \"x3000\"", parts[2]);
        Assert.DoesNotContain("Popup_WeeklyRankingResult/", parts[3]);
        Assert.Contains("TopUIPanel/m_lableGold  label \"13,000\"", parts[3]);
        Assert.Contains("TopUIPanel/m_lableDiamond  label \"150\"", parts[3]);
    }

    // The first visit of the main menu shows the server's image notice (shown once a day, for a
    // week), then the attendance.
    [Fact]
    public void MainMenuShowsTheServersImageNoticeThenTheAttendance()
    {
        string output = GameRun.Play(LobbyRoute.ToMainMenu + @"
wait 10 Popup_ImageNotice
list Popup_ImageNotice/m_lable
click Popup_ImageNotice/m_objBGCloseButton:CloseStart
wait 10 Popup_DailyBonus2_180802
list Popup_ImageNotice
", LobbyRoute.Prefs);
        string closed = output.Substring(output.LastIndexOf("> list Popup_ImageNotice"));

        Assert.Contains("Popup_ImageNotice/m_lableShowNext  label \"오늘 하루 보지 않기\"", output);
        Assert.Contains("Popup_ImageNotice/m_lableTime  label \"167시간", output);
        Assert.Contains("> wait 10 Popup_DailyBonus2_180802\non screen after", output);
        Assert.DoesNotContain("Popup_ImageNotice/", closed);
    }

    // A player who has not seen the friends screen's guide gets its balloons there, one after the
    // other on taps; the last tap ends the guide.
    [Fact]
    public void FriendsScreenGuideShowsItsBalloonsToTheEnd()
    {
        string tap = "wait 1\nclick EventGuide_new(Clone)/m_objTouchBg:OnClickedBg\n";
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu/BottomBtnGroup/FriendsButton:OnClickFriends
wait 10 EventGuide_new(Clone)/Title
list EventGuide_new(Clone)/Title/Text
wait 10 EventGuide_new(Clone)/RightDown
" + tap + tap + tap + tap + @"wait 1
list EventGuide_new(Clone)/RightDown/
" + tap + @"wait 1
list EventGuide_new
", LobbyRoute.Prefs.Replace("i 100001TUTORIAL_6 1\n", ""));
        string end = output.Substring(output.LastIndexOf("> list EventGuide_new"));

        Assert.Contains("EventGuide_new(Clone)/Title/Text  label \"프렌즈 관리\"", output);
        Assert.Contains("EventGuide_new(Clone)/RightDown/Text  label \"새 프렌즈는 상점에서 만나요.\"", output);
        Assert.Contains("EventGuide_new(Clone)/RightDown/TouchIcon/Text  label \"터치하면 닫기\"", output);
        Assert.DoesNotContain("EventGuide_new(Clone)", end);
    }

    // A VIP player back after 20 days away ("away", uid 100006, on the third attendance day when
    // last seen). The attendance is the next day in its VIP form (set 101), whose first day shows
    // the gold's icon and whose fourth gives 4,000 gold; the comeback event's first day (its
    // mission), whose reward needs a game played first, and its five days listed, each with its
    // goal (games, wins, friends invited with no number, lands, game money) and its two rewards
    // (the fifth's gold); the start banner of the running day event; a landmark pack gives its star
    // points; the options' coupon entry: no code and an unknown one are refused, WELCOME is taken.
    [Fact]
    public void ReturningVipGetsAttendanceComebackStarPointsAndCoupon()
    {
        string coupon = @"click PopUpOption_190514/m_objRoot:OpenCouponPopup
wait 2
type Popup_coupon/m_inputText:OnTextChange {0}
click Popup_coupon/m_lBtn0:OnBtn0
wait 2
list Popup_BasicBtn1/m_lDesc
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 1
";
        string output = GameRun.Play(LobbyRoute.ToMainMenu + @"
wait 10 Popup_ImageNotice
click Popup_ImageNotice/m_objBGCloseButton:CloseStart
wait 10 Popup_DailyBonus2_181224
list Popup_DailyBonus2_181224/m_objVIP/Day
list TopUIPanel/m_lableGold
click Popup_DailyBonus2_181224/m_objBGCloseButton:CloseStart
click PopupMission_170706/m_objBGCloseButton:CloseStart
wait 10 Popup_Event_03_Return
list Popup_Event_03_Return/m_
click Popup_Event_03_Return/m_objRoot:OnClickedShowAll
wait 2
list Popup_Event_03_List/Day
click Popup_Event_03_List/m_objBGCloseButton:CloseStart
wait 1
click Popup_Event_03_Return/m_objRoot:ReceiveReward
wait 2
list Popup_BasicBtn1/m_lDesc
click Popup_BasicBtn1/m_lBtn0:OnBtn0
click Popup_Event_03_Return/m_objBGCloseButton:CloseStart
wait 2
list m_startEvent
click MBMainFrame/TopUIPanel:OnClickedBtnBuildingPack
wait 3
click shop_landmark_new/m_shopGrid/ShopItem0/m_buyBT
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 8
list Popup_OpenPack/StarPoint/StarPoint
click Popup_OpenPack/ConfirmButton:OnClickConfirm
wait 2
click TopUIPanel/m_optionBT:OnClickedOption
wait 3
" + coupon.Replace(" {0}", "") + coupon.Replace("{0}", "welcome") + coupon.Replace("{0}", "NOSUCH"),
            LobbyRoute.Prefs.Replace("returning", "away").Replace("100001", "100006"));

        Assert.Contains("> wait 10 Popup_DailyBonus2_181224\non screen after", output);
        Assert.Contains("Popup_DailyBonus2_181224/m_objVIP/Day1/Icon  sprite \"package_icon_01\"", output);
        Assert.Contains("Popup_DailyBonus2_181224/m_objVIP/Day4/Reward  label \"골드\\nx4,000\"", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"14,000\"", output);
        Assert.Contains("Popup_Event_03_Return/m_dayCntLabel  label \"복귀 1일차\"", output);
        Assert.Contains("Popup_Event_03_Return/m_missionTitle/Label  label \"게임 1판 하기 (0/1)\"", output);
        Assert.Contains("Popup_Event_03_List/Day1/m_title  label \"게임을 1판 하세요.\"", output);
        Assert.Contains("Popup_Event_03_List/Day2/m_title  label \"게임에서 2번 이기세요.\"", output);
        Assert.Contains("Popup_Event_03_List/Day3/m_title  label \"친구를 게임에 초대하세요.\"", output);
        Assert.Contains("Popup_Event_03_List/Day4/m_title  label \"땅을 4개 사세요.\"", output);
        Assert.Contains("Popup_Event_03_List/Day5/m_title  label \"게임 머니 100만을(를) 모으세요.\"", output);
        Assert.Contains("Popup_Event_03_List/Day5/m_rewardIcon2  sprite \"package_icon_01\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"보상 받기 실패\"", output);
        Assert.Contains("Scene_010_MainMenu/m_startEvent", output);
        Assert.Contains("Popup_OpenPack/StarPoint/StarPoint  label \"10\"", output);
        string[] coupons = output.Split("> list Popup_BasicBtn1/m_lDesc");
        Assert.Contains("m_lDesc  label \"사용할 수 없는 쿠폰 번호입니다.\"", coupons[2]);
        Assert.Contains("m_lDesc  label \"쿠폰 보상이 우편함으로 지급되었습니다.\"", coupons[3]);
        Assert.Contains("m_lDesc  label \"사용할 수 없는 쿠폰 번호입니다.\"", coupons[4]);
    }
}
