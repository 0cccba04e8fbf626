using System.Collections.Generic;

/// <summary>
/// A queue of in-game actions. On the wire (room echo bodies) it is a count byte, then per action
/// its type byte, a 2-byte data length in network byte order and the data.
/// </summary>
public class MBActionList
{
    private List<MBAction> m_listAction = new List<MBAction>();

    public MBActionList()
    {
    }

    public MBActionList(MBAction action, bool bLog)
    {
        AddAction(action, bLog);
    }

    public void AddAction(MBAction action, bool bLog)
    {
        if (bLog)
        {
            Debug.Log("+++++++ AddAction : " + action.e_Type);
        }
        m_listAction.Add(action);
    }

    /// <summary>
    /// Takes the oldest action off the queue; null when the queue is empty.
    /// </summary>
    public MBAction PopAction()
    {
        if (m_listAction.Count == 0)
        {
            return null;
        }
        MBAction action = m_listAction[0];
        m_listAction.RemoveAt(0);
        return action;
    }

    public int GetActionCount()
    {
        return m_listAction.Count;
    }

    public void ClearAction()
    {
        m_listAction.Clear();
    }

    public byte[] GetData()
    {
        int nSize = 1;
        for (int i = 0; i < m_listAction.Count; i++)
        {
            nSize += 3 + m_listAction[i].byte_Data.Length;
        }

        byte[] data = new byte[nSize];
        int nOffset = 0;
        data[nOffset++] = (byte)m_listAction.Count;
        for (int i = 0; i < m_listAction.Count; i++)
        {
            MBAction action = m_listAction[i];
            data[nOffset++] = (byte)action.e_Type;
            data[nOffset++] = (byte)(action.byte_Data.Length >> 8);
            data[nOffset++] = (byte)action.byte_Data.Length;
            System.Array.Copy(action.byte_Data, 0, data, nOffset, action.byte_Data.Length);
            nOffset += action.byte_Data.Length;
        }
        return data;
    }

    /// <summary>
    /// Reads a list written by GetData; null when the data ends before the last action does.
    /// </summary>
    public static MBActionList FromData(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }

        MBActionList actionList = new MBActionList();
        int nCount = data[0];
        int nOffset = 1;
        for (int i = 0; i < nCount; i++)
        {
            if (nOffset + 3 > data.Length)
            {
                return null;
            }
            MB_GAME_ACTION eType = (MB_GAME_ACTION)data[nOffset];
            int nLength = (data[nOffset + 1] << 8) | data[nOffset + 2];
            nOffset += 3;
            if (nOffset + nLength > data.Length)
            {
                return null;
            }

            byte[] actionData = new byte[nLength];
            System.Array.Copy(data, nOffset, actionData, 0, nLength);
            nOffset += nLength;
            actionList.AddAction(new MBAction(eType, actionData), false);
        }
        return actionList;
    }
}
