/*
 * Keeps recent chat lines in a list capped at m_nMaxChatCnt, discarding the oldest first, and
 * joins them into one string on request. FMChatHistory is normally reached through Instance(),
 * which creates the shared object on first use. FMLanditemActiveInfo is a separate record of three
 * ints.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMLanditemActiveInfo
{
    public int m_nLandid;
    public int m_nItemid;
    public int m_nActiveCnt;
};

public class FMChatHistory
{
    private static FMChatHistory _Instance = null;
    public List<string> m_listHistory = null;
    public int m_nMaxChatCnt = 20;

    public FMChatHistory()
    {
        m_listHistory = new List<string>();
    }

    /// <summary>
    /// The first call creates the object, and every later call returns that same one.
    /// </summary>
    public static FMChatHistory Instance()
    {
        if (_Instance == null)
        {
            _Instance = new FMChatHistory();
        }
        return _Instance;
    }

    public void AddChat(string strChat)
    {
        if (m_listHistory == null)
        {
            m_listHistory = new List<string>();
        }
        // Once the cap is reached, the entry at index 0 is dropped before appending. With the
        // default of 20, the 21st chat evicts the first.
        if (m_listHistory.Count >= m_nMaxChatCnt)
        {
            m_listHistory.RemoveAt(0);
            m_listHistory.Add(strChat);
        }
        else
        {
            m_listHistory.Add(strChat);
        }
    }

    /// <summary>
    /// Leaves an empty list, never null, so later AddChat and GetChatHistory calls see no history.
    /// </summary>
    public void Clear()
    {
        if (m_listHistory != null)
        {
            m_listHistory.Clear();
        }
        else
        {
            m_listHistory = new List<string>();

        }
    }
    public string GetChatHistory()
    {
        // Stays null when there is no history, so callers get null rather than an empty string.
        string strResult = null;
        if (m_listHistory != null && m_listHistory.Count > 0)
        {
            strResult = string.Empty;
            for (int i = 0; i < m_listHistory.Count; i++)
            {
                if (i == 0)
                {
                    strResult = m_listHistory[i];
                }
                else
                {
                    // For entries "a", "b" and "c", the result builds up as "a", then "a , b",
                    // then "a , b , c".
                    strResult = string.Format("{0} , {1}", strResult, m_listHistory[i]);
                }
            }
        }
        return strResult;
    }
}
