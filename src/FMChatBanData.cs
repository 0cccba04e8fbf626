/*
 * Keeps the local user's blocked-player list and reported-player list and stores both in
 * PlayerPrefs under keys made from that user's UID and a slot index. BanPlayerInit reads slots
 * from 0 upward until it meets the "0" marker. Every change edits the lists in memory and then
 * UpdateBanList rewrites all slots from 0. A removal first writes "0" into the slot past the new
 * end so the next load stops there. Reports are kept as "uid,date" strings and are dropped once
 * IsReportPlayer finds them 24 hours old. Both lists are capped at
 * MBConst.CAHT_BAN_PLAYER_MAX_CNT, and the oldest entry is dropped first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One report record, written as "userId,saveDate" by GetStrToReportInfo and read back by
/// GetReportInfo.
/// </summary>
public class FMReportPlayer
{
    public string userId;       // 신고자 UID
    public string saveDate;     // 신고 저장 시간

    public FMReportPlayer()
    {

    }
}

public class FMChatBanData : Singleton<FMChatBanData>
{
    // 차단가능한 플레이어 UID를 저장하는 리스트
    private List<string> m_listBanPlayer;
    /// <summary>
    /// UID of the local user, taken from MBUserInfo by BanPlayerInit and used as the prefix of
    /// every stored key.
    /// </summary>
    public string m_userId;

    /// <summary>
    /// Report records in insertion order, oldest at index 0.
    /// </summary>
    private List<FMReportPlayer> m_listReportPlayer;

    //생성자
    private FMChatBanData()
    {
        // 초기화
        if (m_listBanPlayer == null)
        {
            m_listBanPlayer = new List<string>();
        }
        else
        {
            m_listBanPlayer.Clear();
        }

        if (m_listReportPlayer == null)
        {
            m_listReportPlayer = new List<FMReportPlayer>();
        }
        else
        {
            m_listReportPlayer.Clear();
        }

        // 차단유저 초기화
        BanPlayerInit();
    }

    /// <summary>
    /// Reloads both lists for the UID now in MBUserInfo, so calling it again after that UID changes
    /// loads the other user's lists.
    /// </summary>
    public void BanPlayerInit()
    {
        m_listBanPlayer.Clear();
        m_listReportPlayer.Clear();

        m_userId = MBUserInfo.Instance.strUID;
        Debug.Log("### BanPlayerInit, UserUID: " + m_userId);

        // 받아온 차단유저 리스트 데이터 가져오기
        for (int i = 0; i < MBConst.CAHT_BAN_PLAYER_MAX_CNT; i++)
        {
            string key = string.Format("{0}_BanPlayer_{1}", m_userId, i);
            // The default "0" marks an empty slot, and loading stops at the first one, e.g. with
            // slots 0 and 1 set and slot 2 unset it loads two entries.
            string strValue = PlayerPrefs.GetString(key, "0");
            if (strValue != "0")
            {
                m_listBanPlayer.Add(strValue);
            }
            else
            {
                break;
            }
        }
        // 받아온 신고유저 리스트 데이터 가져오기
        for (int i = 0; i < MBConst.CAHT_BAN_PLAYER_MAX_CNT; i++)
        {
            string key = string.Format("{0}_ReportPlayer_{1}", m_userId, i);
            string strValue = PlayerPrefs.GetString(key, "0");
            if (strValue != "0")
            {
                // A stored string that does not split into exactly two parts is skipped, and
                // loading goes on with the next slot.
                FMReportPlayer rpData = GetReportInfo(strValue);
                if (rpData != null)
                {
                    Debug.Log("### 신고유저 초기화: " + strValue);
                    m_listReportPlayer.Add(rpData);
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Writes slots 0 to Count-1 from memory, overwriting entries that shifted after a RemoveAt;
    /// slots past Count are not touched here.
    /// </summary>
    public void UpdateBanList()
    {
        // 데이터 갱신
        for (int i = 0; i < m_listBanPlayer.Count; i++)
        {
            string key = string.Format("{0}_BanPlayer_{1}", m_userId, i);
            Debug.Log("### 차단 유저 기록 키값: " + key);

            PlayerPrefs.SetString(key, m_listBanPlayer[i]);
        }

        for (int i = 0; i < m_listReportPlayer.Count; i++)
        {
            string key = string.Format("{0}_ReportPlayer_{1}", m_userId, i);
            string strValue = GetStrToReportInfo(m_listReportPlayer[i]);

            Debug.Log("### 신고유저 정보 갱신: " + strValue);

            PlayerPrefs.SetString(key, strValue);
        }
    }

    public void RemoveBanList(string _strUserId)
    {
        if (!IsBanPlayer(_strUserId))
        {
            return;
        }

        int idx = -1;
        for (int i = 0; i < m_listBanPlayer.Count; i++)
        {
            if (m_listBanPlayer[i] == _strUserId)
            {
                idx = i;
                break;
            }
        }

        if (idx != -1)
        {
            m_listBanPlayer.RemoveAt(idx);
            // After RemoveAt, Count equals the old last index, so "0" there ends the stored run,
            // e.g. 3 bans minus one writes "0" to slot 2 before UpdateBanList rewrites slots 0 and
            // 1.
            string key = string.Format("{0}_BanPlayer_{1}", m_userId, m_listBanPlayer.Count);
            PlayerPrefs.SetString(key, "0");
        }

        // Unblocking a user also drops that user's report record.
        idx = -1;
        for (int i = 0; i < m_listReportPlayer.Count; i++)
        {
            if (m_listReportPlayer[i].userId == _strUserId)
            {
                idx = i;
                break;
            }
        }

        if (idx != -1)
        {
            m_listReportPlayer.RemoveAt(idx);
            string key = string.Format("{0}_ReportPlayer_{1}", m_userId, m_listReportPlayer.Count);
            PlayerPrefs.SetString(key, "0");
        }

        UpdateBanList();
    }

    /// <summary>
    /// Same slot handling as RemoveBanList but for reports only, and the full rewrite runs even
    /// when the UID is not found.
    /// </summary>
    public void RemoveReportList(string _strUserId)
    {
        int idx = -1;
        for (int i = 0; i < m_listReportPlayer.Count; i++)
        {
            if (m_listReportPlayer[i].userId == _strUserId)
            {
                idx = i;
                break;
            }
        }

        if (idx != -1)
        {
            m_listReportPlayer.RemoveAt(idx);
            string key = string.Format("{0}_ReportPlayer_{1}", m_userId, m_listReportPlayer.Count);
            PlayerPrefs.SetString(key, "0");
        }

        UpdateBanList();
    }
    
    public void AddBanList(string _strUserId, bool bReport = false)
    {
        // A user who is already blocked returns here, so no report record is added even when
        // bReport is true.
        if (IsBanPlayer(_strUserId))
        {
            return;
        }

        // 최대 인원 이상 차단되면 가장 오래된 유저 차단 해제
        if (m_listBanPlayer.Count >= MBConst.CAHT_BAN_PLAYER_MAX_CNT)
        {
            m_listBanPlayer.RemoveAt(0);
        }
        m_listBanPlayer.Add(_strUserId);

        // 신고 갯수가 최대 이상이면 맨 위 항목 지워버리기
        if (bReport)
        {
            if (m_listReportPlayer.Count >= MBConst.CAHT_BAN_PLAYER_MAX_CNT)
            {
                m_listReportPlayer.RemoveAt(0);
            }

            // Builds the record through the same "uid,date" form that is stored, with the current
            // local time.
            FMReportPlayer rpData = GetReportInfo($"{_strUserId},{DateTime.Now.ToString()}");
            m_listReportPlayer.Add(rpData);
        }

        UpdateBanList();
    }

    public bool IsBanPlayer(string strUid)
    {
        bool isBan = false;

        for (int i = 0; i < m_listBanPlayer.Count; i++)
        {
            if(m_listBanPlayer[i] == strUid)
            {
                isBan = true;
                break;
            }
        }

        return isBan;
    }

    /// <summary>
    /// True only if a matching report is under 24 hours old; an older match is removed and saved
    /// through RemoveReportList, e.g. one saved 25 hours ago returns false.
    /// </summary>
    public bool IsReportPlayer(string strUid)
    {
        bool isReport = false;

        for (int i = 0; i < m_listReportPlayer.Count; i++)
        {
            if (m_listReportPlayer[i].userId == strUid)
            {
                DateTime saveDate = DateTime.Parse(m_listReportPlayer[i].saveDate);
                TimeSpan resultTime = (DateTime.Now - saveDate);

                Debug.Log("### 신고하고 지난 시간: " + resultTime.TotalHours.ToString());
                if (resultTime.TotalHours >= 24)
                {
                    RemoveReportList(strUid);
                }
                else
                {
                    isReport = true;
                    break;
                }
            }
        }

        return isReport;
    }

    /// <summary>
    /// Returns null unless the string splits on commas into exactly two parts.
    /// </summary>
    public FMReportPlayer GetReportInfo(string data)
    {
        string[] splitStr = data.Split(',');
        if (splitStr.Length == 2)
        {
            return new FMReportPlayer() { userId = splitStr[0], saveDate = splitStr[1] };
        }
        return null;
    }

    /// <summary>
    /// A null record becomes "0", the empty-slot marker.
    /// </summary>
    public string GetStrToReportInfo(FMReportPlayer data)
    {
        string strValue = "0";
        if (data != null)
        {
            strValue = string.Format("{0},{1}", data.userId, data.saveDate);
        }
        return strValue;
    }
}
