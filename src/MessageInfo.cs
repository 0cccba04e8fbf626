/*
 * Plain container for one message: index, sender and player ids, sender name, text, ready flag and
 * send time.
 */
using UnityEngine;

public class MessageInfo
{
    public int m_idx;
    public string m_sendUid;
    public string m_playerID;
    public string m_senderName;

    public string m_message;
    public bool m_isReady = false;

    public System.DateTime m_sendTime;

    public MessageInfo()
    {

    }
}
