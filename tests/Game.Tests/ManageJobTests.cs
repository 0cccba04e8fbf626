using Xunit;

// Jobs 10 to 15, the management screens the main menu opens: building cards, collections,
// characters, dice, nation skills and adventures. Each starts from the returning player's main
// menu (LobbyRoute); the server stand-in gives that player its start items (catalog.json "start":
// three building cards with some experience, two characters besides the one in use, a dice and
// two nation items).
[Collection(GameRun.Collection)]
public class ManageJobTests
{
    static string Play(string script)
    {
        return GameRun.Play(LobbyRoute.ToLobby + script, LobbyRoute.Prefs);
    }

    const string ToGoldLabelCollection = @"
click Scene_010_MainMenu/BottomBtnGroup/GoldLabelCollectionButton:OnClickGoldLabelCollection
wait 10 Popup_GoldLabelCollection/CollectionGrid/CollectionItem(Clone)
";

    // Job 10: a building card's info popup (opened from a card of a collection) levels the card
    // up for gold; the card and the popup show the next level.
    [Fact]
    public void CardLevelUpShowsTheNextLevel()
    {
        string output = Play(ToGoldLabelCollection + @"
click NationCardGrid/Building_Card_01_reward(Clone):OnClickCollectionCardInfo
wait 2
list Popup_Upgrade_181022(Clone)/m_lbLevel_Cur
click Popup_Upgrade_181022(Clone)/m_btnUpgrade:OnClickedBuildingLevelUp
wait 3
list Popup_Upgrade_181022(Clone)/Root/MBCardFrame2(Clone)/m_lbLevel
list Popup_Upgrade_181022(Clone)/m_lbLevel_Cur
");

        Assert.Contains("Popup_Upgrade_181022(Clone)/m_lbLevel_Cur  label \"Lv.1\"", output);
        Assert.Contains("MBCardFrame2(Clone)/m_lbLevel  label \"LV.2\"", output);
        Assert.Contains("Popup_Upgrade_181022(Clone)/m_lbLevel_Cur  label \"Lv.2\"", output);
    }

    // Job 11: the gold label collections list each collection with the cards it asks for, the
    // player's own cards at their level.
    [Fact]
    public void GoldLabelCollectionListsItsCards()
    {
        string output = Play(ToGoldLabelCollection + "list CollectionItem(Clone)\n");

        Assert.Contains("CollectionItem(Clone)/Title  label \"Asian landmarks\"", output);
        Assert.Contains("Building_Card_01_reward(Clone)/m_lbName  label \"남산타워\"", output);
        Assert.Contains("Building_Card_01_reward(Clone)/m_lbLevel  label \"LV.1\"", output);
    }

    // Job 12: a character levels up on the level-up tab with the materials picked for it; the
    // materials leave the inventory (the count of characters drops from 3 to 2).
    [Fact]
    public void CharacterLevelUpUsesUpTheMaterials()
    {
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/FriendsButton:OnClickFriends
wait 10 Scene_100_CharacterManage/UIRoot/Inven/ScrollView/Grid/CharacterIcon(Clone)
list ButtonAddInven/Text
click UIRoot/Tab/TabElement/Tab1
wait 1
click Grid/CharacterIcon(Clone)
wait 1
click Scene_100_CharacterManage/m_root:SelectAutoPick
wait 1
click Scene_100_CharacterManage/m_frame:OnClickedReinforce
wait 4
list ButtonAddInven/Text
");

        Assert.Contains("Inven/ButtonAddInven/Text  label \"[ffe400]3[-]/110\"", output);
        Assert.Contains("Inven/ButtonAddInven/Text  label \"[ffe400]2[-]/110\"", output);
    }

    // Job 13: the dice in use levels up for gold and shows its new level.
    [Fact]
    public void DiceLevelUpShowsTheNewLevel()
    {
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/DiceButton:OnClickDice
wait 10 Scene_200_DiceManage/m_usedDiceInfo/m_level
list m_usedDiceInfo/m_level
click Scene_200_DiceManage/m_usedDiceInfo/m_btL:OnClickedReinforceMine
wait 3
list m_usedDiceInfo
");

        Assert.Contains("m_usedDiceInfo/m_name  label \"Basic dice\"", output);
        Assert.Contains("m_usedDiceInfo/m_level  label \"Lv.1/5\"", output);
        Assert.Contains("m_usedDiceInfo/m_level  label \"Lv.2/5\"", output);
    }

    // A slot for nation items, bought with diamonds.
    const string BuySlot = @"
click Scene_300_SkillManage/m_btnSkillShop:OnClickedExtendSlot
wait 2
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 3
";

    // Job 14: a slot for nation items is bought with diamonds; the inventory counts one slot more.
    [Fact]
    public void NationSkillSlotIsBought()
    {
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/SkillButton:OnClickSkill
wait 10 Scene_300_SkillManage/m_lbInvenCount
list m_lbInvenCount
" + BuySlot + @"
list Popup_BasicBtn1/m_lDesc
list m_lbInvenCount
");

        Assert.Contains("Scene_300_SkillManage/m_lbInvenCount  label \"2/4\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"menu_skill_tap_skill_slot_buy_success\"", output);
        Assert.Contains("Scene_300_SkillManage/m_lbInvenCount  label \"2/5\"", output);
    }

    // After a purchase of nation items the server's balance is the player's diamonds (its answer
    // gives the balance, not the price): 100 diamonds buy two slots at 50, and the third is refused
    // on the device for lack of diamonds.
    [Fact]
    public void NationSkillSlotsCostTheServersDiamonds()
    {
        const string closeOk = "click Popup_BasicBtn1/m_lBtn0:OnBtn0\nwait 2\n";
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/SkillButton:OnClickSkill
wait 10 Scene_300_SkillManage/m_lbInvenCount
" + BuySlot + closeOk + BuySlot + closeOk + BuySlot + @"
list Popup_BasicBtn2/m_lTitle
list m_lbInvenCount
");

        Assert.Contains("Popup_BasicBtn2/m_lTitle  label \"popup_lack_dia_title\"", output);
        Assert.Contains("Scene_300_SkillManage/m_lbInvenCount  label \"2/6\"", output);
    }

    // Job 15: an adventure starts with a character of the player's; the list then shows it
    // running with its success rate, and the start popup names it.
    [Fact]
    public void AdventureStartsWithACharacter()
    {
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/AdventureButton:OnClickAdventure
wait 10 AdventureGrid/AdventureItem(Clone)/FuncButton
list AdventureItem(Clone)/Title
click AdventureItem(Clone)/FuncButton:OnClickAdventure
wait 3 CharacterGrid/CharacterIcon(Clone)
click CharacterGrid/CharacterIcon(Clone)
wait 1
click Popup_Adventure_Friends/StartButton:OnClickStart
wait 3
list AdventureItemRunning(Clone)
list popup_Adventure_result/Title
");

        Assert.Contains("AdventureItem(Clone)/Title  label \"Island trip\"", output);
        Assert.Contains("AdventureItemRunning(Clone)/DetailInfo/SuccessRate  label \"50%\"", output);
        Assert.Contains("popup_Adventure_result/Title  label \"Island trip\"", output);
    }
}
