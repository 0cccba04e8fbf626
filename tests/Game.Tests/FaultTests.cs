using System;
using System.IO;
using UnityEngine;
using Xunit;

// The rules behind faults on the lobby, match, board and card routes, shown on plain input.
[Collection(GameRun.Collection)]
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

    // A land card wakes with nation code 0 (its deck sets the nation later) while the player owns
    // cards: without nation data it places none of them, and waking throws nothing.
    [Fact]
    public void LandCardWakesWithoutANation()
    {
        StringWriter log = new StringWriter();
        TextWriter logWriter = UnityHost.LogWriter;
        UnityHost.LogWriter = log;
        MBInfoCard owned = new MBInfoCard();
        MBUserInfo.Instance.listCard.Add(owned);
        GameObject deck = new GameObject("LandDeck");
        GameObject go = new GameObject("LandCard");
        go.transform.parent = deck.transform;
        go.SetActive(false);
        MBUILandCard card = go.AddComponent<MBUILandCard>();
        card.buildingCards = new MBUILandBuildingCard[0];
        card.matchedGameObjects = new GameObject[0];
        card.unmatchedGameObjects = new GameObject[0];
        try
        {
            go.SetActive(true);
        }
        finally
        {
            MBUserInfo.Instance.listCard.Remove(owned);
            UnityHost.LogWriter = logWriter;
        }

        Assert.DoesNotContain("[Exception]", log.ToString());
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
