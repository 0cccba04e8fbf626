/*
 * Keeps match-making state in one shared object: the users of the current waiting room and the
 * design tables for channels, player counts, modes and infinity options. The tables are refilled
 * by ClearDesignDataList followed by the Add calls. Channel lookups by index or id go through
 * GetChannelListByMode(1), which builds a new filtered list sorted by show sequence on every call.
 * Indexes therefore refer to that sorted order, not to the order the Add calls used. InitUserInfo
 * resets the user list and must run before AddUserInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FMMatchingInfo : Singleton<FMMatchingInfo>
{
    public enum FM_ROOM_MONEY_TYPE
    {
        ALLIN = 0,
        FIX,
        MIN,
        INF,        
    }

    public enum FM_ROOM_MONEY_OWNER_TYPE
    {
        USER = 0,
        SYS,
    }

    public enum FM_ROOM_MONEY_AMOUNT
    {
        NONE = 0,
        MORE = 1,
        BELOW = 2,
        EXCESS,
        UNDER,
    }

    // Channel modes (FMChannelDesignData.m_nMode); rank matches use the mode-1 channels.
    public enum FM_MATCH_MODE
    {
        RANK = 1,
    }
    public class FMMatchUserInfo
    {
        public string m_strUid;
        public int m_nUserType;
        public string m_strNickName;
        public string m_strPicUrl;
        public int m_nCharId;
        public int m_nDiceid;
        public int m_nDiceLevel;
        public int m_nCharGrade;
        public int m_nCharLevel;
        public int m_nCharNation;
        public List<int> m_listCharllayNation;
        public bool m_bReady;
        public double m_dMoney;
        public int m_nRating;
        public double m_dStartMoney;
    };

    public class FMChannelDesignData
    {
        public int m_nEnterChannel;
        public int m_nMode;
        public int m_nid;
        public int m_nShowSeq;
        public string m_strChannelName;
        public int m_nSeqflg;
        public FM_ROOM_MONEY_TYPE m_eMoneyType;
        public FM_ROOM_MONEY_OWNER_TYPE m_eMoneyOwenrType;
        public double m_dstartMoney;
        public double m_minMoney;
        public int m_dMultyTran;
        public double m_dMaxMoney;
        public FM_ROOM_MONEY_AMOUNT m_eMinMoneyType;
        public FM_ROOM_MONEY_AMOUNT m_eMaxMoneyType;
        public int[] m_nArrMulty;
    }

    public class FMMemberDesignData
    {
        public string m_strMemberName;
        public int m_nPlayerCnt;
        public int m_nEnable;
        public int m_nRecommend;
    }

    public class FMModeDesignData
    {
        public string m_strModeName;
        public int m_nMode;
        public int m_nEnable;
        public int m_nRecommend;
    }

    public class FMInfinityInfo
    {
        public string m_strTitle;
        public bool m_bOnOff;
        public int m_nUse;
    }

    private int m_nInfiFriendEnable;

    private double m_dGameStartMoney;
    public double IngameStartMoney
    {
        get { return m_dGameStartMoney; } set { m_dGameStartMoney = value; }
    }

    private bool m_bChangeRoomInfo;
    public bool IsChangeRoomInfo
    {
        get { return m_bChangeRoomInfo; } set { m_bChangeRoomInfo = value; }
    }

    public int InfiFriendEnable
    {
        get { return m_nInfiFriendEnable; } set { m_nInfiFriendEnable = value; }
    }
    public void Init()
    {

    }


    private static FMMatchingInfo _FMMatchingInfo = null;
    /// <summary>
    /// Creates the object on the first call and returns that same object afterwards, keeping it in
    /// its own static field. The private constructor stops other code from creating instances.
    /// </summary>
    public static FMMatchingInfo Instance()
    {
        if (_FMMatchingInfo == null)
        {
            _FMMatchingInfo = new FMMatchingInfo();
        }

        return _FMMatchingInfo;
    }

    private FMMatchingInfo()
    {


    }

    public Scene040WaitRoom.FM_WAIT_PLAY_TYPE m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank;
    public Scene040WaitRoom.FM_WAIT_USER_TYPE m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
    public Scene040WaitRoom.FM_WAIT_ROOM_TYPE m_eTeamType = Scene040WaitRoom.FM_WAIT_ROOM_TYPE.Single;

    public List<FMMatchUserInfo> listMatachUserinfo;

    public List<FMChannelDesignData> m_listMatchDesignData = new List<FMChannelDesignData>();
    public List<FMMemberDesignData> m_listMemberDesignData;
    public List<FMModeDesignData> m_listModeDesignData;
    public List<FMInfinityInfo> m_listInfinityDesignData;

    /// <summary>
    /// Reuses the existing list when there is one, so references handed out by GetListUserInfo see
    /// the list emptied. It also resets the chess-man ready room info.
    /// </summary>
    public void InitUserInfo()
    {
        if(listMatachUserinfo == null)
        {
            listMatachUserinfo = new List<FMMatchUserInfo>();
        }
        else
        {
            listMatachUserinfo.Clear();
        }

        MBChessManManager.Instance().InitReadyRoomInfo();

    }

    public void AddUserInfo(int _nUserType, string _struid, string _nickname, string _picUrl, int _charid, int _diceId, int _diceLev, int _charLevel, int _charGrade, int _charNation, List<int> _listCharAllyNation, bool _ready, double _dMoney, int _nRating)
    {
        FMMatchUserInfo userInfo = new FMMatchUserInfo();
        userInfo.m_nUserType    = _nUserType;
        userInfo.m_strUid       = _struid;
        userInfo.m_strNickName  = _nickname;
        userInfo.m_strPicUrl    = _picUrl;
        userInfo.m_nCharId      = _charid;
        userInfo.m_nDiceid      = _diceId;
        userInfo.m_nDiceLevel   = _diceLev;
        userInfo.m_nCharGrade = _charGrade;
        userInfo.m_nCharLevel   = _charLevel;
        userInfo.m_nCharNation = _charNation;
        userInfo.m_bReady       = _ready;
        userInfo.m_dMoney = _dMoney;
        userInfo.m_nRating = _nRating;

        // The ally nation list is copied into a new list. A null or empty argument leaves the
        // field null rather than empty.
        if (_listCharAllyNation != null && _listCharAllyNation.Count > 0)
        {
            userInfo.m_listCharllayNation   = new List<int>();
            for (int i = 0; i < _listCharAllyNation.Count; i++)
            {
                userInfo.m_listCharllayNation.Add(_listCharAllyNation[i]);
            }
        }

        // Throws if InitUserInfo has not created the list yet.
        listMatachUserinfo.Add(userInfo);
    }

    /// <summary>
    /// Updates only the first user with a matching uid. An unknown uid changes nothing.
    /// </summary>
    public void SetUserReadybyUid(string _uid, bool _bReady)
    {
        for (int i = 0; i < listMatachUserinfo.Count; i++)
        {
            if (listMatachUserinfo[i].m_strUid == _uid)
            {
                listMatachUserinfo[i].m_bReady = _bReady;
                break;
            }
        }
    }

    /// <summary>
    /// Never returns less than 1. Normal play counts the chess-man room info, and every other play
    /// type counts the matched users. For example, 0 or 1 entries give 1, and 4 entries give 4.
    /// </summary>
    public int GetUserCnt(Scene040WaitRoom.FM_WAIT_PLAY_TYPE _ePlayType)
    {
        int nCount = 1;

        if (_ePlayType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
        {
            if (MBChessManManager.Instance().l_ChessManRoomInfo != null)
            {
                if (MBChessManManager.Instance().l_ChessManRoomInfo.Count > 1)
                {
                    nCount = MBChessManManager.Instance().l_ChessManRoomInfo.Count;
                }
            }
        }
        else
        {
            if (listMatachUserinfo != null)
            {
                if (listMatachUserinfo.Count > 1)
                {
                    nCount = listMatachUserinfo.Count;
                }
            }
        }
        return nCount;
    }

    public List<FMMatchUserInfo> GetListUserInfo()
    {
        return listMatachUserinfo;
    }

    /// <summary>
    /// Returns false only when the local user's uid is found and that entry's user type is not 1. A
    /// null list, a uid that is not listed, or a user type of 1 all give true.
    /// </summary>
    public bool IsHost()
    {
        bool bIsHost = true;

        if (listMatachUserinfo == null)
            return true;

        for (int i = 0; i < listMatachUserinfo.Count; i++)
        {
            if (MBUserInfo.Instance.strUID == listMatachUserinfo[i].m_strUid)
            {
                if (listMatachUserinfo[i].m_nUserType != 1)
                {
                    bIsHost = false;
                }
                break;
            }
        }

        return bIsHost;
    }

    /// <summary>
    /// Returns the id of the first INF-money channel in show order, or 0 when there is none.
    /// </summary>
    public int GetLimitedChannelId()
    {
        int nId = 0;

        List<FMChannelDesignData> listData = GetChannelListByMode(1);

        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].m_eMoneyType == FM_ROOM_MONEY_TYPE.INF)
            {
                nId = listData[i].m_nid;
                break;
            }
        }

        return nId;
    }

    /// <summary>
    /// Converts an id to its position in the show-sequence order. An unknown id gives 0, the same
    /// result as the first channel.
    /// </summary>
    public int GetChannelIdxById(int _id)
    {
        int nId = 0;

        List<FMChannelDesignData> listData = GetChannelListByMode(1);

        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].m_nid == _id)
            {
                nId = i;
                break;
            }
        }

        return nId;
    }

    /// <summary>
    /// An index of -1 is treated as 0, and an index past the end falls back to the first channel.
    /// For example, with 3 channels, index 5 returns the channel at position 0.
    /// </summary>
    public FMChannelDesignData GetChannelInfobyIdx(int _idx)
    {
        List<FMChannelDesignData> listData = GetChannelListByMode(1);
        if (_idx == -1)
        {
            _idx = 0;
        }

        if (_idx >= listData.Count)
        {
            return listData[0];
        }

        return listData[_idx];
    }

    /// <summary>
    /// Uses the same index rules as GetChannelInfobyIdx but returns only the channel id.
    /// </summary>
    public int GetChannelIdbyIdx(int _idx)
    {
        int nId = 0;
        if (_idx == -1)
        {
            _idx = 0;
        }

        List<FMChannelDesignData> listData = GetChannelListByMode(1);

        if (_idx >= listData.Count)
        {
            nId = listData[0].m_nid;
        }
        else
        {
            nId = listData[_idx].m_nid;
        }

        return nId;
    }

    /// <summary>
    /// There is no early exit, so if several channels share an id, the one latest in show order
    /// supplies the flag. An unknown id gives 0.
    /// </summary>
    public int GetChannelflgById(int _nId)
    {
        int nFlg = 0;

        List<FMChannelDesignData> listData = GetChannelListByMode(1);

        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].m_nid == _nId)
            {
                nFlg = listData[i].m_nSeqflg;
            }
        }

        return nFlg;
    }

    /// <summary>
    /// Returns true as soon as any channel has any multiplier above zero. The inner break only ends
    /// the scan of the current channel, and the result stays true.
    /// </summary>
    public bool IsChannelEvent()
    {
        bool bEvent = false;

        for(int i = 0; i < m_listMatchDesignData.Count; i++)
        {
            FMChannelDesignData ChannelData = m_listMatchDesignData[i];
            for (int j = 0; j < ChannelData.m_nArrMulty.Length; j++)
            {
                if (ChannelData.m_nArrMulty[j] > 0)
                {
                    bEvent = true;
                    break;
                }
            }      
        }

        return bEvent;
    }

    public List<FMChannelDesignData> GetChannelListByMode(int _nMode)
    {
        // Returns null rather than an empty list when no channel data is loaded, but an empty list
        // when data exists and no channel has the requested mode.
        if (m_listMatchDesignData == null || m_listMatchDesignData.Count == 0)
        {
            return null;
        }

        List<FMChannelDesignData> listData = new List<FMChannelDesignData>();

        for (int i = 0; i < m_listMatchDesignData.Count; i++)
        {
            int nMode = m_listMatchDesignData[i].m_nMode;

            if (nMode == _nMode)
            {
                listData.Add(m_listMatchDesignData[i]);
            }
        }

        // List.Sort is not stable, so channels with equal show sequences may come back in any
        // order.
        listData.Sort((obj, obj2) => { return obj.m_nShowSeq.CompareTo(obj2.m_nShowSeq); });

        return listData;
    }

    /// <summary>
    /// Creates any list that is missing and empties all four. This runs before a fresh set of Add
    /// calls, so old design rows do not mix with new ones.
    /// </summary>
    public void ClearDesignDataList()
    {
        if (m_listMatchDesignData == null)
        {
            m_listMatchDesignData = new List<FMChannelDesignData>();
        }
        m_listMatchDesignData.Clear();

        if (m_listMemberDesignData == null)
        {
            m_listMemberDesignData = new List<FMMemberDesignData>();
        }
        m_listMemberDesignData.Clear();

        if (m_listModeDesignData == null)
        {
            m_listModeDesignData = new List<FMModeDesignData>();
        }
        m_listModeDesignData.Clear();

        if (m_listInfinityDesignData == null)
        {
            m_listInfinityDesignData = new List<FMInfinityInfo>();
        }
        m_listInfinityDesignData.Clear();
    }

    public void AddMatchDesignData(int _nEnterChannel, int _nMode, int _nid, int _nshowSeq, string _strChannelName, int _seqlflg, FM_ROOM_MONEY_TYPE _eMoneyType, FM_ROOM_MONEY_OWNER_TYPE _eMoneyOwenrType, double _dstartMoney, double _dMinMoney, int _dMultyTran, double _dMaxMoney, FM_ROOM_MONEY_AMOUNT _eMinMoney, FM_ROOM_MONEY_AMOUNT _eMaxMoney, int[] _nArrMulty)
    {
        if (m_listMatchDesignData == null)
        {
            m_listMatchDesignData = new List<FMChannelDesignData>();
        }

        FMChannelDesignData NewData = new FMChannelDesignData();
        NewData.m_nEnterChannel = _nEnterChannel;
        NewData.m_nMode = _nMode;
        NewData.m_nid = _nid;
        NewData.m_nShowSeq = _nshowSeq;
        NewData.m_strChannelName = _strChannelName;
        NewData.m_nSeqflg = _seqlflg;
        NewData.m_eMoneyType = _eMoneyType;
        NewData.m_eMoneyOwenrType = _eMoneyOwenrType;
        NewData.m_dstartMoney = _dstartMoney;
        NewData.m_minMoney = _dMinMoney;
        NewData.m_dMultyTran = _dMultyTran;        
        NewData.m_dMaxMoney = _dMaxMoney;
        NewData.m_eMinMoneyType = _eMinMoney;
        NewData.m_eMaxMoneyType = _eMaxMoney;
        // The array reference is stored as given, so later changes to the caller's array show up
        // in IsChannelEvent.
        NewData.m_nArrMulty = _nArrMulty;

        m_listMatchDesignData.Add(NewData);
    }

    public void AddMemberDesignData(string _strMemberName, int _nPlayerCnt, int _nEnable, int _nRecommend)
    {
        if (m_listMemberDesignData == null)
        {
            m_listMemberDesignData = new List<FMMemberDesignData>();
        }

        FMMemberDesignData NewData = new FMMemberDesignData();

        NewData.m_strMemberName = _strMemberName;
        NewData.m_nPlayerCnt = _nPlayerCnt;
        NewData.m_nEnable = _nEnable;
        NewData.m_nRecommend = _nRecommend;

        m_listMemberDesignData.Add(NewData);
    }

    /// <summary>
    /// Returns the position of the first entry with this player count. An unknown count gives 0,
    /// the same result as the first entry.
    /// </summary>
    public int GetPlayerIdxbyCnt(int _playerCnt)
    {
        int nIdx = 0;
        for(int i = 0; i < m_listMemberDesignData.Count; i++)
        {
            if (m_listMemberDesignData[i].m_nPlayerCnt == _playerCnt)
            {
                nIdx = i;
                break;                
            }
        }

        return nIdx;
    }

    /// <summary>
    /// An index at or past the end gives a default of 2 players. For example, with 3 entries, index
    /// 3 returns 2.
    /// </summary>
    public int GetPlayerCntbyIdx(int _playIdx)
    {
        if (_playIdx < m_listMemberDesignData.Count)
        {
            return m_listMemberDesignData[_playIdx].m_nPlayerCnt;
        }

        return 2;
    }

    public void AddModeDesignData(string _strModeName, int _nMode, int _nEnable, int _nRecommend)
    {
        if (m_listModeDesignData == null)
        {
            m_listModeDesignData = new List<FMModeDesignData>();
        }

        FMModeDesignData NewData = new FMModeDesignData();

        NewData.m_strModeName = _strModeName;
        NewData.m_nMode = _nMode;
        NewData.m_nEnable = _nEnable;
        NewData.m_nRecommend = _nRecommend;

        m_listModeDesignData.Add(NewData);
    }
    
    /// <summary>
    /// Appends without checking for duplicates. A missing list is created first, as in the other
    /// Add methods.
    /// </summary>
    public void AddInfinityDesignData(string _strTitle, bool _bOnOff, int _nUse)
    {
        if (m_listInfinityDesignData == null)
        {
            m_listInfinityDesignData = new List<FMInfinityInfo>();
        }

        FMInfinityInfo NewData = new FMInfinityInfo();

        NewData.m_strTitle = _strTitle;
        NewData.m_bOnOff = _bOnOff;
        NewData.m_nUse = _nUse;        

        m_listInfinityDesignData.Add(NewData);
    }
}
