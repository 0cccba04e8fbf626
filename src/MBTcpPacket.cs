using System;

/// <summary>
/// One TCP frame: ui16_Length (the whole frame, header included, in network byte order), version,
/// message type, a reserved byte, then the body.
/// </summary>
public class MBTcpPacket
{
    public ushort ui16_Length;
    public byte ui8_Version;
    public MB_TCP_MSG_TYPE e_Type = MB_TCP_MSG_TYPE.COMM_NULL;
    public byte ui8_Reserved;
    public byte[] byte_Body;

    public MBTcpPacket()
    {
    }

    public MBTcpPacket(MB_TCP_MSG_TYPE eType) : this(eType, null)
    {
    }

    public MBTcpPacket(MB_TCP_MSG_TYPE eType, byte[] body)
    {
        e_Type = eType;
        byte_Body = (body != null) ? body : new byte[0];
        ui16_Length = (ushort)(MBConst.NETWORK_TCP_HEADER_SIZE + byte_Body.Length);
    }

    /// <summary>
    /// Reads the frame that starts at offset 0 of the buffer; bytes after it belong to later
    /// frames.
    /// </summary>
    public MBTcpPacket(byte[] frameBuffer)
    {
        ui16_Length = (ushort)((frameBuffer[0] << 8) | frameBuffer[1]);
        ui8_Version = frameBuffer[2];
        e_Type = (MB_TCP_MSG_TYPE)frameBuffer[3];
        ui8_Reserved = frameBuffer[4];

        byte_Body = new byte[ui16_Length - MBConst.NETWORK_TCP_HEADER_SIZE];
        Array.Copy(frameBuffer, MBConst.NETWORK_TCP_HEADER_SIZE, byte_Body, 0, byte_Body.Length);
    }

    public byte[] ToByte()
    {
        byte[] frame = new byte[ui16_Length];
        frame[0] = (byte)(ui16_Length >> 8);
        frame[1] = (byte)ui16_Length;
        frame[2] = ui8_Version;
        frame[3] = (byte)e_Type;
        frame[4] = ui8_Reserved;
        Array.Copy(byte_Body, 0, frame, MBConst.NETWORK_TCP_HEADER_SIZE, byte_Body.Length);
        return frame;
    }

    public void Print(string strTag)
    {
        Debug.Log(string.Format("[TCP {0}] {1} length:{2} body:{3}", strTag, e_Type, ui16_Length, BitConverter.ToString(byte_Body)));
    }

    /// <summary>
    /// The body of an echo packet is an action list (see MBActionList.GetData). Returns null when
    /// the body does not hold a whole list.
    /// </summary>
    public MBActionList GetActionList()
    {
        return MBActionList.FromData(byte_Body);
    }
}
