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

    // A building whose card the card table lacks (CreateMultiBuilding's type -4, the id as the
    // land info sends it) and the event building of a land neither bank nor tax (CreateEventBuilding
    // leaves it type 0, with no card) are set up and drawn: the first has no nation.
    [Fact]
    public void BuildingsWithoutCardDataAreDrawn()
    {
        MBBuilding card = new MBBuilding { m_buildingRoot = new BuildingResource(), m_nbuildType = -4 };
        MBBuilding eventLand = new MBBuilding { m_buildingRoot = new BuildingResource(), m_nbuildType = 0 };

        card.SetInfoCard(new MBInfoCard { m_nId = -1 });
        card.ChangeBuildingImg();
        eventLand.ChangeBuildingImg();

        Assert.Equal(0, card.m_nBuildingNationID);
    }
}
