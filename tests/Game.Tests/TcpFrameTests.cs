using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// The TCP client cuts the byte stream into frames (MBNetworkTcpManager.AddReceiveData) and queues
// them for MBNetworkTCP's dispatch; a failed receive or send, or a Disconnect, takes the link down.
[Collection(GameRun.Collection)]
public class TcpFrameTests
{
    [Fact]
    public void FramesSplitAcrossChunksAreQueuedWhole()
    {
        MBNetworkTCP.l_RecvedPacket.Clear();
        byte[] first = new MBTcpPacket(MB_TCP_MSG_TYPE.COMM_CONNECT, new byte[] { 1, 2, 3 }).ToByte();
        byte[] second = new MBTcpPacket(MB_TCP_MSG_TYPE.COMM_PING, new byte[] { 9 }).ToByte();
        byte[] stream = new byte[first.Length + second.Length];
        first.CopyTo(stream, 0);
        second.CopyTo(stream, first.Length);

        // The first chunk ends inside the second frame's header.
        int cut = first.Length + 2;
        MBNetworkTcpManager.Instance().AddReceiveData(stream[..cut], cut);
        Assert.Single(MBNetworkTCP.l_RecvedPacket);
        MBNetworkTcpManager.Instance().AddReceiveData(stream[cut..], stream.Length - cut);

        Assert.Equal(2, MBNetworkTCP.l_RecvedPacket.Count);
        Assert.Equal(MB_TCP_MSG_TYPE.COMM_CONNECT, MBNetworkTCP.l_RecvedPacket[0].e_Type);
        Assert.Equal(new byte[] { 1, 2, 3 }, MBNetworkTCP.l_RecvedPacket[0].byte_Body);
        Assert.Equal(MB_TCP_MSG_TYPE.COMM_PING, MBNetworkTCP.l_RecvedPacket[1].e_Type);
        Assert.Equal(new byte[] { 9 }, MBNetworkTCP.l_RecvedPacket[1].byte_Body);
        MBNetworkTCP.l_RecvedPacket.Clear();
    }

    // A room server of the test's own: the client connects to it as to the real one (Connection,
    // then the connect callback posts the receive and sends COMM_CONNECT, which the server takes).
    // connected: the server's answer came (ReceiveComConnect sets the flag); else the handshake is
    // still on.
    static Socket ConnectTo(TcpListener server, bool connected)
    {
        MBBuildSetting.NETWORK_TCP_IP = "127.0.0.1";
        MBBuildSetting.NETWORK_TCP_PORT = ((IPEndPoint)server.LocalEndpoint).Port;
        MBNetworkTcpManager.Instance().Connection(0);
        Socket peer = server.AcceptSocket();
        peer.ReceiveTimeout = 2000;
        peer.Receive(new byte[256]);
        MBNetworkTcpManager.Instance().ClearErrorDic();
        MBNetworkTcpManager.Instance().SetConnect(connected);
        return peer;
    }

    // The server resets the connection while the client waits for data: the next frames count the
    // link as dropped (the client disconnects), as they do when the server closes it.
    [Fact]
    public void AResetWhileReceivingDropsTheLink()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Socket peer = ConnectTo(server, true);

        peer.LingerState = new LingerOption(true, 0);
        peer.Close();
        for (int i = 0; i < 40 && MBNetworkTcpManager.Instance().IsTcpClientConnect(); ++i)
        {
            Thread.Sleep(50);
            MBNetworkTcpManager.Instance().Update();
        }
        server.Stop();

        Assert.False(MBNetworkTcpManager.Instance().IsTcpClientConnect());
    }

    // The server has closed the connection; a message to it is answered with a reset, so the ping
    // after it fails: the ping watchdog is not armed as by a ping that went out.
    [Fact]
    public void AFailedPingDoesNotArmTheWatchdog()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Socket peer = ConnectTo(server, true);

        peer.Close();
        Thread.Sleep(100);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.ROOM_WAITING);
        Thread.Sleep(100);
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.PING);
        Thread.Sleep(100);
        long pingSent = MBNetworkTcpManager.Instance().m_longPingSendedTime;
        MBNetworkTcpManager.Instance().Disconnect();
        server.Stop();

        Assert.True(pingSent < 0);
    }

    // Disconnect while the handshake is on (the server has not answered COMM_CONNECT yet) closes
    // the connection: the server sees it end (closed, or reset as the pending receive is cut).
    [Fact]
    public void DisconnectDuringTheHandshakeClosesTheConnection()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Socket peer = ConnectTo(server, false);

        MBNetworkTcpManager.Instance().Disconnect();
        bool closed;
        try
        {
            closed = peer.Poll(2000000, SelectMode.SelectRead) && peer.Receive(new byte[256]) == 0;
        }
        catch (SocketException)
        {
            closed = true;
        }
        peer.Close();
        server.Stop();

        Assert.True(closed);
    }
}
