using System.Linq;
using Xunit;

// The management screens the main menu opens: building cards, collections, characters, dice, nation
// skills and adventures. Each starts from the returning player's main menu (LobbyRoute); the server
// stand-in gives that player its start items (catalog.json "start": three building cards with some
// experience, a deck of three Korean cards and a levelled card; characters besides the one in use,
// one at its top level and some twice; a dice; five stones, two of them at their top level).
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

    // The building deck lists a deck a nation with the player's cards in its slots; a deck's
    // inventory lists its cards, and a card's info popup levels a card up for gold, the card and the
    // popup showing the next level, and closes on the first tap of its X; a card at its top level
    // goes up a grade; a card is mixed into a deck card as material, and another takes a deck
    // card's place.
    [Fact]
    public void CardLevelUpShowsTheNextLevel()
    {
        const string inven = "Popup_BuildingInven_0801(Clone)/m_uiGrid/BuildingInven_ListItem";
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/LandmarkButton:OnClickLandmark
wait 10 m_grid/m_model(Clone)/m_invenBT_mini
wait 2
list m_landTab/m_buffLabel
list m_grid/m_model(Clone)/nationName
list m_grid/m_model(Clone)/slotsParent/CardFrame_
click m_grid/m_model(Clone)/m_invenBT_mini#0
wait 2
list " + inven + @"5/MBCardFrame2(Clone)/m_lbName
click " + inven + @"5/MBCardFrame2(Clone)
wait 2
list Popup_Upgrade_181022(Clone)/m_lbLevel_Cur
click Popup_Upgrade_181022(Clone)/m_btnUpgrade:OnClickedBuildingLevelUp
wait 3
list Popup_Upgrade_181022(Clone)/Root/MBCardFrame2(Clone)/m_lbLevel
list Popup_Upgrade_181022(Clone)/m_lbLevel_Cur
click Popup_Upgrade_181022(Clone):OnClickX
wait 2
list Popup_Upgrade_181022(Clone)/m_lbLevel_Cur
click " + inven + @"1/MBCardFrame2(Clone)
wait 2
click Popup_Upgrade_181022(Clone)/m_btnUpgrade:OnClickedBuildingLevelUp
wait 3
list Popup_Upgrade_181022(Clone)/m_lbGrade_Cur
click Popup_Upgrade_181022(Clone):OnClickX
wait 2
click " + inven + @"5/MBCardFrame2(Clone)
wait 2
click Popup_Upgrade_181022(Clone)/m_btnCardMix:OnClickedBuildingCardMix
wait 1
click Popup_Upgrade_181022(Clone):OnClickedSeleCard_2
click Popup_Upgrade_181022(Clone):OnCardMix
wait 1
list Popup_BasicBtn2_sell/m_lbSellPrice
click Popup_BasicBtn2_sell/m_goBtn0:OnBtn0
wait 4
list m_uiGridEquip/BuildingInven_ListItem2/MBCardFrame2(Clone)/m_lbGauge
click " + inven + @"4/MBCardFrame2(Clone)
wait 2
click Popup_Upgrade_181022(Clone)/m_btnChange:OnClickedChangeLandmark
wait 1
click Popup_Upgrade_181022(Clone):OnClickedSeleCard_3
click Popup_Upgrade_181022(Clone):OnChangeLandmark
wait 3
list m_grid/m_model(Clone)/slotsParent/CardFrame_
click Scene_021_CardDeck/m_landTab:OnClickCollection
wait 3
list NationGrid/NationItem(Clone)/
");
        string closed = output.Substring(output.LastIndexOf("> list Popup_Upgrade_181022(Clone)/m_lbLevel_Cur"));
        string[] changed = output.Substring(output.LastIndexOf("> list m_grid")).Split('\n');

        // The player's nation first, then the others by their deck's order; the first deck's three
        // cards, and the toll bonus of the character's nation.
        Assert.InRange(output.IndexOf("nationName  label \"대한민국\""), 0, output.IndexOf("nationName  label \"베트남\""));
        Assert.Contains("slotsParent/CardFrame_2/m_lbName  label \"창덕궁\"", output);
        Assert.Contains("m_landTab/m_buffLabel  label \"대한민국 통행료 +0%\"", output);
        Assert.Contains("BuildingInven_ListItem5/MBCardFrame2(Clone)/m_lbName  label \"남산타워\"", output);
        Assert.Contains("Popup_Upgrade_181022(Clone)/m_lbLevel_Cur  label \"Lv.1\"", output);
        Assert.Contains("MBCardFrame2(Clone)/m_lbLevel  label \"LV.2\"", output);
        Assert.Contains("Popup_Upgrade_181022(Clone)/m_lbLevel_Cur  label \"Lv.2\"", output);
        Assert.DoesNotContain("label", closed.Substring(0, closed.IndexOf("> click")));
        Assert.Contains("Popup_Upgrade_181022(Clone)/m_lbGrade_Cur  label \"2등급\"", output);
        // The material gives the second deck card the experience the mix popup says: none from an
        // E grade card; the third deck card makes way for the card changed in.
        Assert.Contains("Popup_BasicBtn2_sell/m_lbSellPrice  label \"불국사의 경험치가 0 오릅니다.\"", output);
        Assert.Contains("m_uiGridEquip/BuildingInven_ListItem2/MBCardFrame2(Clone)/m_lbGauge  label \"0/10\"", output);
        Assert.Contains(changed, l => l.EndsWith("CardFrame_1/m_lbName  label \"남산타워\""));
        Assert.DoesNotContain(changed.TakeWhile(l => !l.StartsWith("> click")), l => l.Contains("창덕궁"));
        // The landmark collection: a nation a row, each card marked in use, owned or missing.
        string collection = output.Substring(output.LastIndexOf("> list NationGrid"));
        Assert.Contains("NationItem(Clone)/Name  label \"일본\"", collection);
        Assert.Contains("Building_Card_00_0614(Clone)/m_lbName  label \"도쿄타워\"", collection);
        Assert.Contains("Building_Card_00_0614(Clone)/UseState  label \"사용 중\"", collection);
        Assert.Contains("Building_Card_00_0614(Clone)/UseState  label \"미보유\"", collection);
    }

    // The gold label collections list each collection with the cards it asks for, the player's own
    // cards at their level; a collection's reward is refused while they fall short.
    [Fact]
    public void GoldLabelCollectionListsItsCards()
    {
        string output = Play(ToGoldLabelCollection + @"
list CollectionItem(Clone)
click CollectionItem(Clone):OnClickReward
wait 2
list Popup_BasicBtn1/m_lDesc
");

        Assert.Contains("CollectionItem(Clone)/Title  label \"아시아의 랜드마크\"", output);
        Assert.Contains("Building_Card_01_reward(Clone)/m_lbName  label \"남산타워\"", output);
        Assert.Contains("Building_Card_01_reward(Clone)/m_lbLevel  label \"LV.1\"", output);
        // Its reward is refused below the grade it asks for, with the server's reason.
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"컬렉션을 아직 완성하지 않았습니다.\"", output);
    }

    // The owned tab lists the player's characters on entry; a character at its top level goes up a
    // grade with three of its grade as material, for gold; a surplus character is sold; a character
    // levels up on the level-up tab with the materials picked for it (the count of characters drops
    // from 3 to 2); another character is equipped in place of the one in use.
    [Fact]
    public void CharacterLevelUpUsesUpTheMaterials()
    {
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/FriendsButton:OnClickFriends
wait 10 Scene_100_CharacterManage/UIRoot/Inven/ScrollView/Grid/CharacterIcon(Clone)
list ButtonAddInven/Text
click Scene_100_CharacterManage:OnClickedFriendsCollection
wait 2
list Popup_friends_collection/ListControl/CharacterGrid/CharacterIcon(Clone)/
click Popup_friends_collection:CloseStart
wait 1
click UIRoot/Tab/TabElement/Tab2
wait 1
click Grid/CharacterIcon(Clone)#3
wait 1
click Grid/CharacterIcon(Clone)#2
click Grid/CharacterIcon(Clone)#3
click Grid/CharacterIcon(Clone)#4
wait 1
click Tab2_NewGradeup/m_buyButton:OnClickedGradeUp
wait 5
list Tab2_NewGradeup/m_result/m_img
list TopUIPanel/m_lableGold
click UIRoot/Tab/TabElement/Tab0
wait 1
click Scene_100_CharacterManage:OnClickedOpenSalePopup
wait 2
click Popup_sale_friend/m_grid/CharacterIcon(Clone)
wait 1
click Popup_sale_friend:OnClickedSale
wait 1
click Popup_BasicBtn2_sell/m_goBtn0:OnBtn0
wait 3
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 1
list TopUIPanel/m_lableGold
click UIRoot/Tab/TabElement/Tab1
wait 1
click Grid/CharacterIcon(Clone)
wait 1
click Scene_100_CharacterManage/m_root:SelectAutoPick
wait 1
click Scene_100_CharacterManage/m_frame:OnClickedReinforce
wait 4
list ButtonAddInven/Text
list TopUIPanel/m_lableGold
click UIRoot/Tab/TabElement/Tab0
wait 1
click Grid/CharacterIcon(Clone)#1
wait 1
click Scene_100_CharacterManage/UIRoot/Tab0_NewCharacterInfo:OnClickedEquip
wait 3
list Grid/CharacterIcon(Clone)/m_img
");
        string[] equipped = output.Substring(output.LastIndexOf("> list Grid/CharacterIcon(Clone)/m_img")).Split('\n');

        Assert.Contains("Inven/ButtonAddInven/Text  label \"[ffe400]7[-]/110\"", output);
        // The friends collection lists the characters, those the player holds marked.
        Assert.Contains("CharacterGrid/CharacterIcon(Clone)/m_img  sprite \"M02_thumb\"", output);
        Assert.Contains("CharacterGrid/CharacterIcon(Clone)/CollectionDesc  label \"보유\"", output);
        // The grade-up gives the first character of the next grade (M01) for 1,000 gold; the
        // surplus one of two sells for 200, the price its sale popup shows.
        Assert.Contains("Tab2_NewGradeup/m_result/m_img  sprite \"M01_thumb\"", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"9,000\"", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"9,200\"", output);
        Assert.Contains("Inven/ButtonAddInven/Text  label \"[ffe400]2[-]/110\"", output);
        // The level-up costs the experience it gives: 81 gold for a material of grade value 2.
        Assert.Contains("TopUIPanel/m_lableGold  label \"9,119\"", output);
        // The character equipped comes first in place of the one in use before (M07).
        Assert.Contains("CharacterIcon(Clone)/m_img  sprite \"M0", equipped[1]);
        Assert.DoesNotContain("M07_thumb", equipped[1]);
        Assert.Contains("M07_thumb", equipped[2]);
    }

    // The dice in use (its stat shown by name) levels up for gold and shows its new level, up to
    // its top level.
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
" + string.Concat(System.Linq.Enumerable.Repeat("click Scene_200_DiceManage/m_usedDiceInfo/m_btL:OnClickedReinforceMine\nwait 2\n", 4)) + @"
list m_usedDiceInfo/m_level
list Popup_BasicBtn1
");

        Assert.Contains("m_usedDiceInfo/m_name  label \"기본 주사위\"", output);
        Assert.Contains("m_objModelStat(Clone)/m_labelName  label \"주사위 컨트롤\"", output);
        Assert.Contains("m_usedDiceInfo/m_level  label \"Lv.1/5\"", output);
        Assert.Contains("m_usedDiceInfo/m_level  label \"Lv.2/5\"", output);
        // Past the top level the server refuses, and the screen tells why in its own popup.
        Assert.Contains("m_usedDiceInfo/m_level  label \"Lv.5(MAX)\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lTitle  label \"강화 실패\"", output);
        Assert.DoesNotContain("unknown_error", output);
    }

    // The dice list shows the player's dice and the others; one is bought with gold, equipped in
    // place of the one in use, whose preview shows, and the old one is sold for gold.
    [Fact]
    public void DiceIsBoughtEquippedAndSold()
    {
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/DiceButton:OnClickDice
wait 10 m_gridCards/DiceCard(Clone)
list DiceCard(Clone)/m_name
click DiceCard(Clone)#1
wait 1
click Scene_200_DiceManage/m_selectDiceInfo/m_btL:OnClickedOpenByCon
wait 2
click Popup_DiceBuy/m_GoldBT
wait 3
click Scene_200_DiceManage/m_equipPop:OnClickedEquip
wait 3
list m_usedDiceInfo/m_name
click DiceCard(Clone)#1
wait 1
click Scene_200_DiceManage/m_selectDiceInfo:OpenPreview
wait 1
list m_selectDiceInfo/m_preview
click Scene_200_DiceManage/m_selectDiceInfo/m_goDiceSellBtn:OnClickedDiceSell
wait 2
list Popup_BasicBtn2_sell/m_lbSellPrice
click Popup_BasicBtn2_sell/m_goBtn0:OnBtn0
wait 3
list Popup_BasicBtn1/m_l
list TopUIPanel/m_lableGold
list DiceCard(Clone)/m_lv
");

        Assert.Contains("DiceCard(Clone)/m_name  label \"기본 주사위\"", output);
        Assert.Contains("DiceCard(Clone)/m_name  label \"무지개 주사위\"", output);
        Assert.Contains("m_usedDiceInfo/m_name  label \"황금 주사위\"", output);
        Assert.Contains("m_selectDiceInfo/m_preview", output);
        Assert.Contains("Popup_BasicBtn1/m_lTitle  label \"주사위 판매\"", output);
        // 10,000 gold paid for the dice; the level 1 dice sold is quoted and pays half its gold price
        // (0) and 0.3 of its level 1 price (500), the dice config's shares: 150. One dice left owned.
        Assert.Contains("Popup_BasicBtn2_sell/m_lbSellPrice  label \"150 골드\"", output);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"기본 주사위을(를) 팔아 150 골드를 받았습니다.\"", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"150\"", output);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(output.Substring(output.LastIndexOf("> list DiceCard")), "m_lv  label \"Lv.1\""));
    }

    // A slot for nation items, bought with diamonds.
    const string BuySlot = @"
click Scene_300_SkillManage/m_btnSkillShop:OnClickedExtendSlot
wait 2
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 3
";

    // The nation list and the inventory list the player's nation and stones; a stone is equipped in
    // the nation, levelled up with a stone as material and two at their top level are merged into
    // one of the next grade, each for the gold the screen shows; one is sold; the collection lists
    // each stone at each grade; a slot for stones is bought with diamonds.
    [Fact]
    public void NationSkillStonesAreEquippedLevelledMergedAndSold()
    {
        string output = Play(@"
click Scene_010_MainMenu/BottomBtnGroup/SkillButton:OnClickSkill
wait 10 Scene_300_SkillManage/m_lbInvenCount
wait 1
list m_lbInvenCount
list m_gridNation/NationRow(Clone)/m_lbNation
click m_gridNation/NationRow(Clone):OnClickedNationElement
wait 1
click m_gridInventory/SkillIcon(Clone)#1
wait 1
click Scene_300_SkillManage/m_objEquipBtn
wait 3
list m_gridNationDetail/NationDetailRow(Clone)/m_lbName
click m_tab/Tab1
wait 1
list m_gridInventory/SkillIcon(Clone)/m_sprSkillIcon
click m_gridInventory/SkillIcon(Clone)#2
wait 1
click m_gridInventory/SkillIcon(Clone)#2
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 1
click Scene_300_SkillManage/m_btnLevelUp:OnClickedLevelUp
wait 3
list Popup_SkillLevelUp/m_rootSkillIcon_02
list TopUIPanel/m_lableGold
click Popup_SkillLevelUp:OnClickedOK
wait 1
click m_tab/Tab2
wait 1
click m_gridInventory/SkillIcon(Clone)#0
wait 1
click m_gridInventory/SkillIcon(Clone)#1
wait 1
click Scene_300_SkillManage/m_btnMerge:OnClickedMerge
wait 3
list Popup_SkillMerge/m_rootSkillIcon
list TopUIPanel/m_lableGold
click Popup_SkillMerge:OnClickedOK
wait 1
click m_tab/Tab0
wait 1
click Scene_300_SkillManage/m_btnSaleSkill:OnClickedOpenSalePopup
wait 2
list Popup_sale_skill/m_grid/SkillIcon(Clone)/m_lbLevel
click Popup_sale_skill/m_grid/SkillIcon(Clone)
wait 1
click Popup_sale_skill:OnClickedSale
wait 1
click Popup_BasicBtn2_sell/m_goBtn0:OnBtn0
wait 3
click Popup_BasicBtn1/m_lBtn0:OnBtn0
wait 1
list TopUIPanel/m_lableGold
list m_lbInvenCount
click Scene_300_SkillManage:OnClickedCollection
wait 2
list Popup_skill_collection/ListControl/SkillGrid/SkillIcon(Clone)/m_sprSkillIcon
click Popup_skill_collection:CloseStart
wait 1
" + BuySlot + @"
list Popup_BasicBtn1/m_lDesc
list m_lbInvenCount
");

        Assert.Contains("Scene_300_SkillManage/m_lbInvenCount  label \"5/5\"", output);
        Assert.Contains("NationRow(Clone)/m_lbNation  label \"대한민국\"", output);
        // Equipped in Korea, the nation of the player's deck; levelled from +1 to +2 for 100 gold;
        // two merged for 200 into a stone of the next grade at +1; a spare one sold for 20.
        Assert.Contains("NationDetailRow(Clone)/m_lbName  label \"건설 스톤\"", output);
        Assert.Contains("Popup_SkillLevelUp/m_rootSkillIcon_02/m_prefabSkillIcon(Clone)/m_lbLevel  label \"+2\"", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"9,900\"", output);
        Assert.Contains("Popup_SkillMerge/m_rootSkillIcon/m_prefabSkillIcon(Clone)/m_lbLevel  label \"+1\"", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"9,700\"", output);
        Assert.Contains("TopUIPanel/m_lableGold  label \"9,720\"", output);
        Assert.Contains("Scene_300_SkillManage/m_lbInvenCount  label \"2/5\"", output);
        Assert.Equal(8, System.Text.RegularExpressions.Regex.Matches(output, "SkillGrid/SkillIcon\\(Clone\\)/m_sprSkillIcon  sprite").Count);
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"스킬 슬롯이 6칸이 되었습니다.\"", output);
        Assert.Contains("Scene_300_SkillManage/m_lbInvenCount  label \"2/6\"", output);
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

        Assert.Contains("Popup_BasicBtn2/m_lTitle  label \"다이아 부족\"", output);
        Assert.Contains("Scene_300_SkillManage/m_lbInvenCount  label \"5/7\"", output);
    }

    // An adventure starts with a character of the player's; the list then shows it running with the
    // success rate its ready popup showed for the party, the start popup names it and shows the
    // party's model, and its reward asked before the end is refused.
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
list EquipControl/SuccessRate
click Popup_Adventure_Friends/StartButton:OnClickStart
wait 3
list AdventureItemRunning(Clone)
list popup_Adventure_result/
click AdventureItemRunning(Clone):OnClickReward
wait 2
list Popup_BasicBtn1/m_lDesc
");

        Assert.Contains("AdventureItem(Clone)/Title  label \"섬 여행\"", output);
        // A grade 1 character at level 0 (Lv.1): 10 + 1 points of the adventure's 100.
        Assert.Contains("Popup_Adventure_Friends/EquipControl/SuccessRate  label \"성공 확률 11%\"", output);
        Assert.Contains("AdventureItemRunning(Clone)/DetailInfo/SuccessRate  label \"11%\"", output);
        Assert.Contains("popup_Adventure_result/Title  label \"섬 여행\"", output);
        Assert.Contains("popup_Adventure_result/CharModel0/", output);
        // Its reward, asked before the end, is refused with the reason.
        Assert.Contains("Popup_BasicBtn1/m_lDesc  label \"아직 모험이 끝나지 않았습니다.\"", output);
    }
}
