/// <summary>
/// One in-game action carried in a room echo: its type and its data bytes. Byte 0 of the data is
/// the order of the chess man the action belongs to.
/// </summary>
public class MBAction
{
    public MB_GAME_ACTION e_Type = MB_GAME_ACTION.NONE;
    public byte[] byte_Data;

    private bool m_bFinished = false;

    public MBAction(int nDataSize)
    {
        byte_Data = new byte[nDataSize];
    }

    public MBAction(MB_GAME_ACTION eType, byte[] data)
    {
        e_Type = eType;
        byte_Data = data;
    }

    public void InitActionFinished()
    {
        m_bFinished = false;
    }

    public bool IsFinished()
    {
        return m_bFinished;
    }

    /// <summary>
    /// Marks the action as played out; stopType names what finished it, for the log.
    /// </summary>
    public void ActionFinished(MB_GAME_ACTION stopType, string strMessage = "")
    {
        m_bFinished = true;
        Debug.Log(string.Format("-- ActionFinished : {0} (stop:{1}) {2}", e_Type, stopType, strMessage));
    }

    public MBChessMan GetCurrentChessMan()
    {
        if (byte_Data == null || byte_Data.Length == 0)
        {
            return null;
        }
        return MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)byte_Data[0]);
    }
}
