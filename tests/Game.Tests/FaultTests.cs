using System;
using UnityEngine;
using Xunit;

// The rules behind faults the program logged on the lobby and match routes.
public class FaultTests
{
    // The game mode popup asks for channel events before the room design (FuncRoomServerChk) is
    // loaded: that comes only with the first wait room. No channel yet, no event.
    [Fact]
    public void NoChannelEventBeforeTheRoomDesignIsLoaded()
    {
        FMMatchingInfo info = (FMMatchingInfo)Activator.CreateInstance(typeof(FMMatchingInfo), true);

        Assert.False(info.IsChannelEvent());
    }

    // The wait room's notices (FMMatchToolTipManager) keep four slots: one closed by hand below an
    // older one moves that one down a slot, so a later full list still frees the top slot.
    [Fact]
    public void WaitRoomNoticesKeepFourSlotsAfterOneIsClosed()
    {
        GameObject root = new GameObject("ToolTip");
        FMMatchToolTipManager tips = root.AddComponent<FMMatchToolTipManager>();
        for (int i = 0; i < 3; i++)
            tips.MakeToolTip(root, FMMatchToolTipManager.FMToolTip.GameMoney, string.Empty);
        root.GetComponentsInChildren<FMMatchToolTip>()[1].OnClickedClose();
        UnityHost.RunFrame();
        for (int i = 0; i < 3; i++)
            tips.MakeToolTip(root, FMMatchToolTipManager.FMToolTip.GameMoney, string.Empty);
        UnityHost.RunFrame();

        Assert.Equal(4, root.GetComponentsInChildren<FMMatchToolTip>().Length);
        UnityEngine.Object.Destroy(root);
        UnityHost.RunFrame();
    }
}
