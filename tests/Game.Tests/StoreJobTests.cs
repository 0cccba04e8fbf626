using Xunit;

// The store and in-app purchases, pack opening, the season pass, the roulette and the lucky box.
// They start in the main menu (LobbyRoute).
[Collection(GameRun.Collection)]
public class StoreJobTests
{
    // The top bar's gold opens the store on its gold page; gold paid with gems is bought, with the
    // success popup (the top bar shows the new gold and gems), and a second purchase on the page
    // goes through. Gold for more gems than the player holds is stopped by the client (the gems
    // popup, nothing paid). The shop closes; the gem page's gems cost real money: the store answers
    // unpaid, the purchase fails and the gems stay as they were.
    [Fact]
    public void GoldIsBoughtWithGemsAndGemsForMoneyAreRefused()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
list TopUIPanel/m_lable
click MBMainFrame/TopUIPanel:OnClickedBtnGold
wait 3
list shop_gold/m_shopGrid/ShopItem0/m_labelPrice
click shop_gold/m_shopGrid/ShopItem0/m_buyBT
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 2
list Popup_BasicBtn1/m_lDesc
list TopUIPanel/m_lable
click Popup_BasicBtn1:OnBtn0
wait 1
click shop_gold/m_shopGrid/ShopItem0/m_buyBT
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 2
list TopUIPanel/m_lable
click Popup_BasicBtn1:OnBtn0
wait 1
click shop_gold/m_shopGrid/ShopItem1/m_buyBT
wait 1
list Popup_BasicBtn2/m_lTitle
list TopUIPanel/m_lable
click Popup_BasicBtn2/m_goBtn1:OnBtn1
wait 1
click Popup_Shop(Clone)/m_objBGCloseButton:CloseStart
wait 2
list Popup_Shop(Clone)/m_objRoot
click MBMainFrame/TopUIPanel:OnClickedBtnDiamond
wait 3
click shop_gem/m_shopGrid/ShopItem0/m_buyBT
wait 1
click Popup_BasicBtn2WithInApp/m_goBtn0:OnBtn0
wait 2
list Popup_BasicBtn1/m_lTitle
list TopUIPanel/m_lable
", LobbyRoute.Prefs);

        string before = Between(output, "> list TopUIPanel/m_lable", "> click MBMainFrame/TopUIPanel:OnClickedBtnGold");
        Assert.Contains("m_lableGold  label \"10,000\"", before);
        Assert.Contains("m_lableDiamond  label \"100\"", before);
        Assert.Contains("shop_gold/m_shopGrid/ShopItem0/m_labelPrice  label \"10\"", output);

        string bought = Between(output, "> list Popup_BasicBtn1/m_lDesc", "> click Popup_BasicBtn1:OnBtn0");
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"구매를 완료했습니다.\"", bought);
        Assert.Contains("m_lableGold  label \"20,000\"", bought);
        Assert.Contains("m_lableDiamond  label \"90\"", bought);

        string again = Between(output, "> click Popup_BasicBtn1:OnBtn0", "> click shop_gold/m_shopGrid/ShopItem1/m_buyBT");
        Assert.Contains("m_lableGold  label \"30,000\"", again);
        Assert.Contains("m_lableDiamond  label \"80\"", again);

        string tooFew = Between(output, "> click shop_gold/m_shopGrid/ShopItem1/m_buyBT", "> click Popup_BasicBtn2/m_goBtn1:OnBtn1");
        Assert.Contains("Popup_BasicBtn2/m_lTitle  label \"다이아 부족\"", tooFew);
        Assert.Contains("m_lableDiamond  label \"80\"", tooFew);

        string closed = Between(output, "> list Popup_Shop(Clone)/m_objRoot", "> click MBMainFrame/TopUIPanel:OnClickedBtnDiamond");
        Assert.DoesNotContain("Popup_Shop(Clone)/m_objRoot", closed.Substring(closed.IndexOf('\n')));

        string refused = Between(output, "> click Popup_BasicBtn2WithInApp/m_goBtn0:OnBtn0", "> quit");
        Assert.Contains("Popup_BasicBtn1/m_lTitle  label \"PurchaseFailed\"", refused);
        Assert.Contains("m_lableDiamond  label \"80\"", refused);
    }

    // A landmark (building) pack bought with gems opens: the pack popup deals the new building
    // card, and the gems are 30 fewer; "buy again" in the popup, tapped twice quickly, asks once
    // and buys another pack (30 more gems) and deals its card.
    [Fact]
    public void ABuildingPackBoughtWithGemsOpensOnItsCardAndIsBoughtAgain()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click MBMainFrame/TopUIPanel:OnClickedBtnBuildingPack
wait 3
list shop_landmark_new/m_shopGrid/ShopItem0/m_labelPrice
click shop_landmark_new/m_shopGrid/ShopItem0/m_buyBT
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 8
list Popup_OpenPack/CardControl/CardGrid/Building_Card_01_reward(Clone)/m_lb
list Popup_OpenPack/ConfirmButton
list TopUIPanel/m_lableDiamond
click Popup_OpenPack:OnClickRetry
click Popup_OpenPack:OnClickRetry
wait 2
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 8
list TopUIPanel/m_lableDiamond
list Popup_OpenPack/CardControl/CardGrid/Building_Card_01_reward(Clone)/m_lbLevel
list Popup_BasicBtn2
", LobbyRoute.Prefs);

        Assert.Contains("shop_landmark_new/m_shopGrid/ShopItem0/m_labelPrice  label \"30\"", output);
        Assert.Contains("Popup_OpenPack/CardControl/CardGrid/Building_Card_01_reward(Clone)/m_lbLevel  label \"LV.1\"", output);
        Assert.Contains("Popup_OpenPack/ConfirmButton", Between(output, "> list Popup_OpenPack/ConfirmButton", "> list TopUIPanel"));
        Assert.Contains("m_lableDiamond  label \"70\"", output);
        string again = Between(output, "> click Popup_OpenPack:OnClickRetry", "> quit");
        Assert.Contains("m_lableDiamond  label \"40\"", again);
        Assert.Contains("Building_Card_01_reward(Clone)/m_lbLevel  label \"LV.1\"", again);
        Assert.DoesNotContain("Popup_BasicBtn2/", Between(output, "> list Popup_BasicBtn2", "> quit"));
    }

    // The season pass and the dice mission after a rank game. Back in the wait room, the season
    // pass shows the points the game gave (a win 50, a loss 10: still Beginner), and the reached
    // tier (10 points: 500 gold) is claimed; the next page shows Bronze and its season reward. The
    // pass is sold for real money, which the store refuses. In the main menu the top bar has the
    // 500 gold beside the level-up's 2,000 (the game's experience reaches level 4, userlevel.json),
    // and the dice mission the game completed (one game played) shows its dice; after a loss, which
    // leaves no money, the main menu's event queue offers the free refill first and waits on it
    // (MBEventQueue.CoMoneyRefill), beside the money shop's packs.
    [Fact]
    public void TheSeasonPassTakesAGamesPointsAndGivesTheTiersReward()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + MatchJobTests.ToGame + @"
wait 30 ""number4(Clone)/number12""
" + MatchJobTests.RollDice + @"
wait 80 ""Popup_Notice_result_competition(Clone)""
wait 20 ""Popup_Result(Clone)""
list Popup_Result(Clone)/m_labelRankPoint
click Popup_Result(Clone):OnClickedEnd
wait 20 Scene_040_WaitRoom
wait 3
click Scene_040_WaitRoom:OnClickSeasonPass
wait 5 UI_SeasonPassParentItem(Clone)/RewardableMark
list Popup_SeasonPass2/ListControl/
click UI_SeasonPassParentItem(Clone):OnClickItem
wait 5 Popup_BasicBtnWithIcon/m_lTitle
list Popup_BasicBtnWithIcon/m_lTitle
click Popup_BasicBtnWithIcon/m_OKButton
wait 2
list UI_SeasonPassParentItem(Clone)/RewardableMark
click Popup_SeasonPass2/RewardInfo:OnClickNextTier
wait 1
list Popup_SeasonPass2/RewardInfo/Reward0/RewardValue
list Popup_SeasonPass2/ListControl/UserTierName
click Popup_SeasonPass2/SeasonPassBuyButton:OnClickBuySeasonPass
wait 2
list Popup_SeasonPass_Buy/Price
click Popup_SeasonPass_Buy:OnClickBuyConfirm
wait 2
list Popup_BasicBtn1/m_lTitle
click Popup_BasicBtn1:OnBtn0
wait 1
click Popup_SeasonPass2:OnClickClose
wait 2
click Scene_040_WaitRoom:OnClickedBackKey
wait 15 Scene_010_MainMenu
wait 15 Popup_DiceMission/m_diceRes
list TopUIPanel/m_lableGold
list Popup_DiceMission/m_diceRes
list popup_MoneyShop_190521/RefillMoney/RefillMoneyCount
list popup_MoneyShop_190521/ShopItem0/m_
", LobbyRoute.Prefs);

        string result = Between(output, "> list Popup_Result(Clone)/m_labelRankPoint", "> click");
        string points = result.Contains("label \"50\"") ? "50" : "10";
        Assert.Contains("m_labelRankPoint  label \"" + points + "\"", result);
        string pass = Between(output, "> list Popup_SeasonPass2/ListControl/", "> click UI_SeasonPassParentItem(Clone):OnClickItem");
        Assert.Contains("Popup_SeasonPass2/ListControl/Score  label \"" + points + "\"", pass);
        Assert.Contains("Popup_SeasonPass2/ListControl/UserTierName  label \"입문\"", pass);
        Assert.Contains("UI_SeasonPassParentItem(Clone)/RewardItem/RewardValue  label \"골드\\nx500\"", pass);
        Assert.Contains("UI_SeasonPassParentItem(Clone)/RewardableMark", pass);

        Assert.Contains("Popup_BasicBtnWithIcon/m_lTitle  label \"등급 보상\"", output);
        string claimed = Between(output, "> list UI_SeasonPassParentItem(Clone)/RewardableMark", "> click");
        Assert.DoesNotContain("RewardableMark", claimed.Substring(claimed.IndexOf('\n')));
        Assert.Contains("RewardInfo/Reward0/RewardValue  label \"골드\\nx1000\"", output);
        Assert.Contains("ListControl/UserTierName  label \"브론즈\"", output);
        Assert.Contains("Popup_SeasonPass_Buy/Price  label \"[fdd900ff]\\ [ffffffff]9,900\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lTitle  label \"PurchaseFailed\"", output);

        string menu = output.Substring(output.IndexOf("> wait 15 Scene_010_MainMenu"));
        Assert.Contains("m_lableGold  label \"12,500\"", menu);
        if (points == "50")
            Assert.Contains("Popup_DiceMission/m_diceRes  sprite \"dice_03\"", menu);
        else
        {
            Assert.Contains("popup_MoneyShop_190521/RefillMoney/RefillMoneyCount  label \"500만\"", menu);
            Assert.Contains("popup_MoneyShop_190521/ShopItem0/m_labelPrice  label \"1000\"", menu);
        }
    }

    // The lobby's lucky box (its icon shows while the event runs; the test taps the icon's
    // handler) opens the event popup with its dates and the welcome box and key; a box opens with
    // the key, shows its reward, and the reward's confirm leaves no box and no key and the reward
    // in the top bar.
    [Fact]
    public void ALuckyBoxOpensWithItsKeyAndGivesItsReward()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
list TopUIPanel/m_lable
click Scene_010_MainMenu:OnClickLuckyBox
wait 3
list Popup_Event_07/EventInfo/
click Popup_Event_07/EventInfo:OnClickLuckyBox
wait 2
list Popup_Event_07/EventInfo/RewardIcon
click Popup_Event_07/EventInfo/RewardConfirmButton:OnClickRewardConfirm
wait 1
list Popup_Event_07/EventInfo/
list TopUIPanel/m_lable
", LobbyRoute.Prefs);

        string opened = Between(output, "> list Popup_Event_07/EventInfo/", "> click Popup_Event_07/EventInfo:OnClickLuckyBox");
        Assert.Contains("럭키박스 열쇠 1개 지급", opened);
        Assert.Matches("EventDate  label \"[0-9]+/[0-9]+ .* ~ [0-9]+/[0-9]+ ", opened);
        Assert.DoesNotContain("열쇠 없음", opened);
        Assert.Matches("RewardIcon  sprite \"package_icon_0[12]\"", Between(output, "> list Popup_Event_07/EventInfo/RewardIcon", "> click"));

        string confirmed = Between(output, "> click Popup_Event_07/EventInfo/RewardConfirmButton:OnClickRewardConfirm", "> quit");
        Assert.Contains("KeyCount  label \"열쇠 없음\"", confirmed);
        Assert.Contains("BoxCount  label \"상자 없음\"", confirmed);
        string before = Between(output, "> list TopUIPanel/m_lable", "> click Scene_010_MainMenu:OnClickLuckyBox");
        string after = confirmed.Substring(confirmed.IndexOf("> list TopUIPanel/m_lable"));
        Assert.NotEqual(Labels(before), Labels(after));
    }

    // The top bar's gold and gems.
    static string Labels(string list)
    {
        return Between(list, "m_lableGold", "m_lableMoney");
    }

    static string Between(string text, string from, string to)
    {
        int start = text.IndexOf(from);
        Assert.True(start >= 0, "missing: " + from);
        int end = text.IndexOf(to, start + from.Length);
        return end < 0 ? text.Substring(start) : text.Substring(start, end - start);
    }
}
