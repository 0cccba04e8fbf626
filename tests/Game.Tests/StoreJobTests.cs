using Xunit;

// Jobs 16 to 19: the store and in-app purchases, pack opening, the season pass, the roulette and
// the lucky box. They start in the main menu (LobbyRoute).
[Collection(GameRun.Collection)]
public class StoreJobTests
{
    // Job 16. The top bar's gold opens the store on its gold page; gold paid with gems is bought
    // (the top bar shows the new gold and gems). The gem page's gems cost real money: the store
    // answers unpaid, the purchase fails and the gems stay as they were.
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
list TopUIPanel/m_lable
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

        string bought = Between(output, "> click Popup_BasicBtn2/m_goBtn0:OnBtn0", "> click MBMainFrame/TopUIPanel:OnClickedBtnDiamond");
        Assert.Contains("m_lableGold  label \"20,000\"", bought);
        Assert.Contains("m_lableDiamond  label \"90\"", bought);

        string refused = Between(output, "> click Popup_BasicBtn2WithInApp/m_goBtn0:OnBtn0", "> quit");
        Assert.Contains("Popup_BasicBtn1/m_lTitle  label \"PurchaseFailed\"", refused);
        Assert.Contains("m_lableDiamond  label \"90\"", refused);
    }

    // Job 17. A landmark (building) pack bought with gems opens: the pack popup deals the new
    // building card, and the gems are 30 fewer.
    [Fact]
    public void ABuildingPackBoughtWithGemsOpensOnItsCard()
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
", LobbyRoute.Prefs);

        Assert.Contains("shop_landmark_new/m_shopGrid/ShopItem0/m_labelPrice  label \"30\"", output);
        Assert.Contains("Popup_OpenPack/CardControl/CardGrid/Building_Card_01_reward(Clone)/m_lbLevel  label \"LV.1\"", output);
        Assert.Contains("Popup_OpenPack/ConfirmButton", Between(output, "> list Popup_OpenPack/ConfirmButton", "> list TopUIPanel"));
        Assert.Contains("m_lableDiamond  label \"70\"", output);
    }

    // Job 18. The wait room's season pass shows the player's tier (no points yet: Beginner); the
    // pass is sold for real money, which the store refuses.
    [Fact]
    public void TheSeasonPassShowsTheTierAndItsPurchaseIsRefused()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + @"
click Scene_010_MainMenu:OnClickedOriginalMode
wait 30 Scene_040_WaitRoom
wait 3
click Scene_040_WaitRoom:OnClickSeasonPass
wait 3
list Popup_SeasonPass2/ListControl/UserTier
click Popup_SeasonPass2/SeasonPassBuyButton:OnClickBuySeasonPass
wait 2
list Popup_SeasonPass_Buy/Price
click Popup_SeasonPass_Buy:OnClickBuyConfirm
wait 2
list Popup_BasicBtn1/m_lTitle
", LobbyRoute.Prefs);

        Assert.Contains("Popup_SeasonPass2/ListControl/UserTierName  label \"Beginner\"", output);
        Assert.Contains("Popup_SeasonPass2/ListControl/UserTierIcon  sprite \"grade_01_beginner_s\"", output);
        Assert.Contains("Popup_SeasonPass_Buy/Price  label \"[fdd900ff]\\ [ffffffff]9,900\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lTitle  label \"PurchaseFailed\"", output);
    }

    // Job 19. The lobby's lucky box (its icon shows while the event runs; the test taps the icon's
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
        Assert.DoesNotContain("event_201803_event1_none_text", opened);
        Assert.Matches("RewardIcon  sprite \"package_icon_0[12]\"", Between(output, "> list Popup_Event_07/EventInfo/RewardIcon", "> click"));

        string confirmed = Between(output, "> click Popup_Event_07/EventInfo/RewardConfirmButton:OnClickRewardConfirm", "> quit");
        Assert.Contains("KeyCount  label \"event_201803_event1_none_text\"", confirmed);
        Assert.Contains("BoxCount  label \"event_201803_event2_none_text\"", confirmed);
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
