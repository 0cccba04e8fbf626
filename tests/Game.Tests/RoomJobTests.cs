using Xunit;

// The friendly wait room, the chat and emoticons, the couple.
[Collection(GameRun.Collection)]
public class RoomJobTests
{
    // From the main menu: the friendly match opens the wait room; inviting a friend (Buddy, a game
    // friend of the returning player) connects to the room server, which opens a friendly room of
    // the player and an AI player; the friend comes at once (the server stand-in plays for him) in
    // the AI player's seat.
    public const string ToFriendlyRoom = @"
click Scene_010_MainMenu:OnClickedGameStart
wait 3
click Popup_GameMode_190619:OnclickedFriendLyMatch
wait 15 Scene_040_WaitRoom
wait 3
click Scene_040_WaitRoom:OnclickedInviteFriend
wait 10 FriendRow(Clone)/m_nameLabel
list FriendRow(Clone)/m_nameLabel
click FriendRow(Clone):OnClickedInviteFriend
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 10 WaitSlot1/m_userinfoUi/m_labelName
list m_userinfoUi/m_labelName
";

    // The friendly room shows both players, the player as its owner; a tap on the friend opens the
    // owner's menu, whose owner change (the second icon) makes the friend the owner. The player's
    // ready (with the start items) shows, and the start button turns to cancel; the cancel takes it
    // back. Ready again, with the dice point start item (19005, 800 gold): the owner (played by the
    // server) starts the game. The player rolls, the game ends, and the friendly result popup shows
    // the money won or lost (the all-in channel: the pot of both players' millions less the
    // player's); its button takes the player back to the room with the friend, the top bar back
    // with the gold as it was (10,000: the client charges no start item); the money refill popup
    // reads the user info, and the top bar shows the server's 9,200.
    [Fact]
    public void FriendlyRoomFromTheMainMenuStartsTheGame()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToFriendlyRoom + @"
click WaitSlot1:OnclickedCharter
wait 1
click WaitSlot1/m_gridfuncBnt/m_modelIcon#1:OnClicked
wait 2
list m_userinfoUi/m_objOwner
click Scene_040_WaitRoom/m_objStartBtnOn:OnclickedStart
wait 3
click Popup_ReadyItem:OnclickedConfirm
wait 1
list m_objReady
list m_objStartBtn
click Scene_040_WaitRoom/m_objStartBtnCancel:OnclickedCancel
wait 1
list m_objReady
click Scene_040_WaitRoom/m_objStartBtnOn:OnclickedStart
wait 3
click Popup_ReadyItem/m_grid/m_objModelItem#1:OnClickedItem
click Popup_ReadyItem:OnclickedConfirm
wait 20 Scene_013_Game
wait 30 ""number4(Clone)/number12""
list Turn_lank
" + MatchJobTests.RollDice + @"
wait 80 ""Popup_Result_friendly(Clone)""
list Popup_Result_friendly
click Popup_Result_friendly(Clone):OnclickedEnd
wait 20 Scene_040_WaitRoom
wait 3
list m_userinfoUi/m_labelName
list TopUIPanel/m_lable
click MBMainFrame/TopUIPanel:onClickedRefillMoney
wait 3
list TopUIPanel/m_lableGold
", LobbyRoute.Prefs);
        string room = output.Substring(output.IndexOf("> click Scene_040_WaitRoom:OnclickedInviteFriend"));
        string[] ready = room.Split("> list m_objReady");
        string result = room.Substring(room.IndexOf("> list Popup_Result_friendly"));

        Assert.Contains("FriendRow(Clone)/m_nameLabel  label \"Buddy\"", room);
        Assert.Contains("WaitSlot0/m_userinfoUi/m_labelName  label \"Returning\"", room);
        Assert.Contains("WaitSlot1/m_userinfoUi/m_labelName  label \"Buddy\"", room);
        Assert.Contains("WaitSlot1/m_userinfoUi/m_objOwner", ready[0]);
        Assert.DoesNotContain("WaitSlot0/m_userinfoUi/m_objOwner", ready[0]);
        Assert.Contains("WaitSlot0/m_userinfoUi/m_objReady", ready[1]);
        Assert.Contains("Scene_040_WaitRoom/m_objStartBtnCancel", ready[1]);
        Assert.DoesNotContain("WaitSlot0/m_userinfoUi/m_objReady", ready[2]);
        Assert.Contains("Turn_name/Label  label \"Buddy\"", ready[2]);
        bool won = result.Contains("Popup_Result_friendly(Clone)/m_objWinParent\n");
        Assert.NotEqual(won, result.Contains("Popup_Result_friendly(Clone)/m_objLoseParent\n"));
        Assert.Contains(won ? "m_labelWinPriceText  label \"+100만\"" : "m_labelLosePriceText  label \"-100만\"", result);
        Assert.Contains("> wait 20 Scene_040_WaitRoom\non screen after", result);
        Assert.Contains("WaitSlot1/m_userinfoUi/m_labelName  label \"Buddy\"", result);
        Assert.Contains("TopUIPanel/m_lableLevel  label", result);
        string[] gold = result.Split("> click MBMainFrame/TopUIPanel:onClickedRefillMoney");
        Assert.Contains("TopUIPanel/m_lableGold  label \"10,000\"", gold[0]);
        Assert.Contains("TopUIPanel/m_lableGold  label \"9,200\"", gold[1]);
    }

    // The owner's menu: a tap on the friend shows its icons (profile, owner change, kick); the kick
    // icon (the last) sends the kick and the room comes back without that player. Alone, the
    // player's ready (the start button is off) does not start a game (a game needs two players); an
    // invite brings the friend back, ready: every seat is, and the game starts.
    [Fact]
    public void OwnerKicksTheOtherPlayerFromTheFriendlyRoom()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToFriendlyRoom + @"
click WaitSlot1:OnclickedCharter
wait 1
list WaitSlot1/m_gridfuncBnt/m_modelIcon/m_labelText
click WaitSlot1/m_gridfuncBnt/m_modelIcon:OnClicked
wait 2
list m_userinfoUi/m_labelName
list m_objStartBtn
click Scene_040_WaitRoom/m_objStartBtnOff:OnclickedStart
wait 3
click Popup_ReadyItem:OnclickedConfirm
wait 8
list Scene_0
click Scene_040_WaitRoom:OnclickedInviteFriend
wait 10 FriendRow(Clone)/m_nameLabel
click FriendRow(Clone):OnClickedInviteFriend
wait 1
click Popup_BasicBtn2/m_goBtn0:OnBtn0
wait 10 WaitSlot1/m_userinfoUi/m_labelName
list m_userinfoUi/m_labelName
wait 20 Scene_013_Game
", LobbyRoute.Prefs);
        string[] kick = output.Substring(output.IndexOf("> click WaitSlot1:OnclickedCharter")).Split("> list m_userinfoUi/m_labelName");

        Assert.Contains("m_labelText  label \"정보 보기\"", kick[0]);
        Assert.Contains("m_labelText  label \"내보내기\"\n> click", kick[0]);
        Assert.Contains("WaitSlot0/m_userinfoUi/m_labelName  label \"Returning\"", kick[1]);
        Assert.DoesNotContain("Buddy", kick[1].Substring(0, kick[1].IndexOf("> click")));
        Assert.Contains("Scene_040_WaitRoom/m_objStartBtnOff", kick[1]);
        Assert.Contains("WaitSlot0/m_userinfoUi/m_objReady", kick[1]);
        Assert.DoesNotContain("Scene_013_Game", kick[1]);
        Assert.Contains("WaitSlot1/m_userinfoUi/m_labelName  label \"Buddy\"", kick[2]);
        Assert.Contains("> wait 20 Scene_013_Game\non screen after", kick[2]);
    }

    // In a game the player sends an emoticon and a line of chat (each comes back from the room as
    // the player's balloon; the AI player answers the line with its own), then reports the AI
    // player for hacking (the reason button tapped is the one the popup marks): the report goes out
    // and the AI's chat icon turns to banned. The AI player's answer to the next line is not shown.
    [Fact]
    public void ChatEmoticonAndReportInAGame()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + MatchJobTests.ToGame + @"
wait 30 ""number4(Clone)/number12""
click Scene_013_Game/m_chat:OnClickOpen
wait 1
click m_chat/m_emoticonParent/0_0_0
wait 2
list emo_balloonRD(Clone)/m_emoticonSprite
wait 3
click Scene_013_Game/m_chat:OnClickOpen
type Chatting_new2(Clone)/m_inputText hello there
click Chatting_new2(Clone)/m_inputText:OnTextSubmit
wait 2
list (Clone)/m_label
list UserInfo_left_top/chatOff_new2
click UserInfo_left_top/chatOff_new2:OnclickedBlockBtn
wait 2
click Popup_Block(Clone)/Btn2:OnclickedReportType
list Popup_Block(Clone)/Btn
type Popup_Block(Clone)/m_inputText:OnTextChange cheats all the time
click Popup_Block(Clone):OnclickedReport
wait 1
list Popup_Block
list UserInfo_left_top/chatOff_new2
wait 3
click Scene_013_Game/m_chat:OnClickOpen
type Chatting_new2(Clone)/m_inputText once more
click Chatting_new2(Clone)/m_inputText:OnTextSubmit
wait 2
list (Clone)/m_label
", LobbyRoute.Prefs);
        string chat = output.Substring(output.IndexOf("> click Scene_013_Game/m_chat:OnClickOpen"));
        string[] block = chat.Split("> list UserInfo_left_top/chatOff_new2");

        Assert.DoesNotContain("not on screen", chat);
        Assert.Contains("emo_balloonRD(Clone)/m_emoticonSprite  sprite \"0_0_0\"", chat);
        Assert.Contains("emo_balloonRD(Clone)/m_label  label \"hello there\"", chat);
        Assert.Contains("emo_balloon(Clone)/m_label  label \"행운을 빌어요\"", block[0]);
        Assert.Contains("chatOff_new2/NormalChat", block[1]);
        Assert.Contains("Popup_Block(Clone)/Btn2/On", block[1]);
        Assert.DoesNotContain("Btn1/On", block[1]);
        Assert.DoesNotContain("Popup_Block(Clone)\n", block[1].Substring(block[1].IndexOf("> list Popup_Block\n")));
        Assert.Contains("chatOff_new2/BanChat", block[2]);
        Assert.DoesNotContain("NormalChat", block[2]);
        string after = block[2].Substring(block[2].IndexOf("> list (Clone)/m_label"));
        Assert.Contains("emo_balloonRD(Clone)/m_label  label \"once more\"", after);
        Assert.DoesNotContain("행운을 빌어요", after);
    }
}
