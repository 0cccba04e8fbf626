using Xunit;

// Jobs 4, 7 and 26: the friendly wait room, the chat and emoticons, the couple.
[Collection(GameRun.Collection)]
public class RoomJobTests
{
    // From the main menu: the friendly match opens the wait room; inviting a friend (Buddy, a game
    // friend of the returning player) connects to the room server, which opens a friendly room of
    // the player and an AI player.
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

    // Job 4: the friendly room shows both players, the player as its owner (a tap on the other
    // player opens the owner's menu); ready (with the start items) starts the game.
    [Fact]
    public void FriendlyRoomFromTheMainMenuStartsTheGame()
    {
        string output = GameRun.Play(LobbyRoute.ToLobby + ToFriendlyRoom + @"
click WaitSlot1:OnclickedCharter
wait 1
list WaitSlot1/m_objParentFunctionIcon
click Scene_040_WaitRoom:OnclickedStart
wait 3
click Popup_ReadyItem:OnclickedConfirm
wait 20 Scene_013_Game
wait 15 ""number4(Clone)/number12""
list Turn_lank
", LobbyRoute.Prefs);
        string room = output.Substring(output.IndexOf("> click Scene_040_WaitRoom:OnclickedInviteFriend"));

        Assert.DoesNotContain("not on screen", room);
        Assert.Contains("FriendRow(Clone)/m_nameLabel  label \"Buddy\"", room);
        Assert.Contains("WaitSlot0/m_userinfoUi/m_labelName  label \"Returning\"", room);
        Assert.Contains("WaitSlot1/m_userinfoUi/m_labelName  label \"Bot Ari\"", room);
        Assert.Contains("WaitSlot1/m_objParentFunctionIcon", room);
        Assert.Contains("Turn_name/Label  label \"Bot Ar..\"", room);
    }

    // Job 4, the owner's menu: a tap on the AI player shows its icons (profile, owner change, kick);
    // the kick icon (the last) sends the kick and the room comes back without that player.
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
", LobbyRoute.Prefs);
        string[] kick = output.Substring(output.IndexOf("> click WaitSlot1:OnclickedCharter")).Split("> list m_userinfoUi/m_labelName");

        Assert.Contains("m_labelText  label \"waitroom_master_info_view\"", kick[0]);
        Assert.Contains("m_labelText  label \"waitroom_master_kick_out\"\n> click", kick[0]);
        Assert.Contains("WaitSlot0/m_userinfoUi/m_labelName  label \"Returning\"", kick[1]);
        Assert.DoesNotContain("Bot Ari", kick[1]);
    }

    // Job 7: in a game the player sends an emoticon and a line of chat (each comes back from the
    // room as the player's balloon), then reports the AI player for hacking (the reason button
    // tapped is the one the popup marks): the report goes out and the AI's chat icon turns to banned.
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
list emo_balloonRD(Clone)/m_label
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
", LobbyRoute.Prefs);
        string chat = output.Substring(output.IndexOf("> click Scene_013_Game/m_chat:OnClickOpen"));
        string[] block = chat.Split("> list UserInfo_left_top/chatOff_new2");

        Assert.DoesNotContain("not on screen", chat);
        Assert.Contains("emo_balloonRD(Clone)/m_emoticonSprite  sprite \"0_0_0\"", chat);
        Assert.Contains("emo_balloonRD(Clone)/m_label  label \"hello there\"", chat);
        Assert.Contains("chatOff_new2/NormalChat", block[1]);
        Assert.Contains("Popup_Block(Clone)/Btn2/On", block[1]);
        Assert.DoesNotContain("Btn1/On", block[1]);
        Assert.DoesNotContain("Popup_Block(Clone)\n", block[1].Substring(block[1].IndexOf("> list Popup_Block\n")));
        Assert.Contains("chatOff_new2/BanChat", block[2]);
        Assert.DoesNotContain("NormalChat", block[2]);
    }
}
