using System;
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
}
