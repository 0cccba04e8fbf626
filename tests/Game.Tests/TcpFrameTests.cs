/*
 * Feeds two serialized frames to the TCP manager in two chunks, the first ending two bytes into
 * the second frame's header. It checks that each frame reaches the static receive queue only once
 * it is complete. The queue is shared static state, so it is cleared before and after.
 */
using System;
using Xunit;

// The TCP client cuts the byte stream into frames (MBNetworkTcpManager.AddReceiveData) and queues
// them for MBNetworkTCP's dispatch.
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
        // Only the first frame is whole, so one entry is queued; the partial header must be held
        // for the next call.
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
}
