/*
 * Keeps the friendly-mode lobby choices in one process-wide instance: player-count, match-mode and
 * money indices, the wait-room entry type, blocked channels, invited user ids and a four-slot
 * room-open array. The constructor runs Init, so the lists and the array exist before any caller
 * uses them. Init can run again to reset the counts, mark every room slot open and empty the
 * blocked list. Each Save method writes an index to PlayerPrefs under a key built from the current
 * user's UID and copies it into the matching property. Each Load method reads that index back,
 * using 0 when nothing is stored, and sets the property the same way.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMGamePlayInfoFriendly : Singleton<FMGamePlayInfoFriendly>
{
    private FMGamePlayInfoFriendly()
    {
        Init();
    }


    //게임 플레이화면 이전
    //대기실 진입 타입
    private Scene040WaitRoom.FM_WAIT_ROOM_TYPE m_eWaitRoomType = Scene040WaitRoom.FM_WAIT_ROOM_TYPE.TYPE_NULL;
    public Scene040WaitRoom.FM_WAIT_ROOM_TYPE WaitRoomType
    {
        get { return m_eWaitRoomType; }
        set { m_eWaitRoomType = value; }
    }


    private bool m_bNoLimitMoney;    //돈 한도 없음
    /// <summary>
    /// Starts at 10, then SaveInfiMoney and each LoadInfiMoney call overwrite it. LoadInfiMoney
    /// recomputes it from the stored amount and the user's balance.
    /// </summary>
    public int m_nInfinityMoneyJo = 10;   //돈 없음 경우 일때 세팅하는 금액
    /// <summary>
    /// Channel numbers the user may not enter. AddNoEnterChannel fills it, IsEnterChannel checks it
    /// and Init empties it.
    /// </summary>
    private List<int> m_listNoEnter;

    private int m_nplayerIdx;          //인원수
    private int m_nModeIdx;            //매치방법. 0: 자동매치, 1: 친추선택후 매치, 방에들어가서 매치
    /// <summary>
    /// Stays -1 until a money level is saved or loaded. Init does not reset it.
    /// </summary>
    private int m_nMoneyIdx = -1;           //돈 설정 인덱스

    /// <summary>
    /// Invited user ids in the order they were added. Every reader below treats a null list as
    /// empty.
    /// </summary>
    public List<string> m_listInviteId = null;

    /// <summary>
    /// One entry per room slot. Init allocates four and sets each to 1, and SetRoomOpenInfo
    /// overwrites them from the front.
    /// </summary>
    public int[] m_nRoomOpenInfo;

    /// <summary>
    /// Instance 함수
    /// </summary>
    /// <returns></returns>
    public static FMGamePlayInfoFriendly Instance()
    {
        // Creates the instance on the first call. The private constructor then runs Init.
        if (_instance == null)
        {
            _instance = new FMGamePlayInfoFriendly();
        }

        return _instance;
    }

    public void Init()
    {
        // Init resets only the player count, the mode, the room slots and the blocked list.
        // MoneyIdx, the no-limit flag, the invite list and the infinite-money amount keep their
        // values.
        PlayerIdx = 0;
        ModeIdx = 0;

        // The array is allocated only once, so a repeated Init keeps the same array object that
        // GetRoomOpenInfo hands out and only resets its values.
        if (m_nRoomOpenInfo == null)
        {
            m_nRoomOpenInfo = new int[4];
        }

        for (int i = 0; i < m_nRoomOpenInfo.Length; i++)
        {
            m_nRoomOpenInfo[i] = 1;
        }


        ClearEnterChannel();
    }

    //무한장을 선택했는가?
    public bool IsOpenInfi()
    {
        bool bInfi = false;
        int idx = Instance().MoneyIdx;  //now
        // Maps the saved money index to a channel id and looks that id up in the RANK-mode channel
        // list. The first channel with that id decides the answer, and an id that is not in the
        // list gives false.
        int channelId = FMMatchingInfo.Instance().GetChannelIdbyIdx(idx);
        List<FMMatchingInfo.FMChannelDesignData> listMode = FMMatchingInfo.Instance().GetChannelListByMode((int)FMMatchingInfo.FM_MATCH_MODE.RANK);
        for (int i = 0; i < listMode.Count; i++)
        {
            if (listMode[i].m_nid == channelId)
            {
                if (listMode[i].m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
                {
                    bInfi = true;
                }

                break;
            }
        }

        return bInfi;
    }

    public void ClearEnterChannel()
    {
        if (m_listNoEnter == null)
        {
            m_listNoEnter = new List<int>();
        }

        m_listNoEnter.Clear();
    }

    public void AddNoEnterChannel(int _nChannel)
    {
        if (m_listNoEnter == null)
        {
            m_listNoEnter = new List<int>();
        }

        m_listNoEnter.Add(_nChannel);
    }

    public bool IsEnterChannel(int _nChannel)
    {
        bool bEnter = true;
        // Returns true unless the channel number is in the blocked list, so an empty list lets
        // every channel in. The list is not null here because the constructor's Init creates it.
        for (int i = 0; i < m_listNoEnter.Count; i++)
        {
            if (m_listNoEnter[i] == _nChannel)
            {
                bEnter = false;
                break;
            }
        }

        return bEnter;
    }

    //돈 한도 없음
    public bool IsNolimitMoney
    {
        get { return m_bNoLimitMoney; }
        set { m_bNoLimitMoney = value; }
    }

    //인원수 인덱스
    public int PlayerIdx
    {
        get { return m_nplayerIdx; }
        set { m_nplayerIdx = value; }
    }

    //돈 인덱스만 가져오기
    public int MoneyIdx
    {
        get { return m_nMoneyIdx; }
        set { m_nMoneyIdx = value; }
    }

    //자동매칭, 친추 선택후 매칭
    public int ModeIdx
    {
        get { return m_nModeIdx; }
        set { m_nModeIdx = value; }
    }

    public void ClearInviteList()
    {
        if (m_listInviteId == null)
        {
            m_listInviteId = new List<string>();
        }

        m_listInviteId.Clear();
    }

    public void AddInviteId(string _uid)
    {
        if (m_listInviteId == null)
        {
            m_listInviteId = new List<string>();
        }

        m_listInviteId.Add(_uid);
        Debug.Log1("_uid : " + _uid);
    }

    //친추 리스트에서 해당 uid가 몇번째인지 리턴
    public int GetInvteUserIdBywaitPos(string _uid)
    {
        // The loop does not stop early, so duplicates return the index of the last match. A null
        // list or an absent uid returns 0.
        int nRet = 0;
        if (m_listInviteId != null)
        {
            for (int i = 0; i < m_listInviteId.Count; i++)
            {
                if (m_listInviteId[i] == _uid)
                {
                    nRet = i;
                }
            }
        }

        return nRet;
    }

    //친구 리스트 갯수 가져오기
    public int GetInviteListCnt()
    {
        if (m_listInviteId == null)
        {
            return 0;
        }

        return m_listInviteId.Count;
    }

    //친구 초대 리스트에 있는가
    public bool IsInviteId(string uid)
    {
        bool bIs = false;
        if (m_listInviteId != null)
        {
            // Stops at the first match. A null list gives false.
            for (int i = 0; i < m_listInviteId.Count; i++)
            {
                if (m_listInviteId[i] == uid)
                {
                    bIs = true;
                    break;
                }
            }
        }

        return bIs;
    }

    public void SetRoomOpenInfo(int[] _roomInfo)
    {
        // Copies into the existing array element by element, so _roomInfo must hold no more
        // entries than m_nRoomOpenInfo, which has four after Init. A shorter input leaves the
        // trailing slots unchanged.
        for (int i = 0; i < _roomInfo.Length; i++)
        {
            m_nRoomOpenInfo[i] = _roomInfo[i];
        }
    }

    public int[] GetRoomOpenInfo()
    {
        // Returns the live array, not a copy, so a caller's changes show up here and Init's reset
        // shows up for the caller.
        return m_nRoomOpenInfo;
    }

    /************************************************************************/
    /* otherSave                                                            */
    /************************************************************************/
    //Save Player Count
    public void SaveFilePlayerCnt(int _idx)
    {
        string sFileName = Instance().GetSaveFileNamePlayerCnt();
        PlayerPrefs.SetInt(sFileName, _idx);
        // Mirrors the saved index into PlayerIdx so memory matches what a later
        // LoadFilePlayerCntIdx would read.
        Instance().PlayerIdx = _idx;
    }
    
    //친구하기
    public void SaveInfiMoney(int _moneyJo)
    {
        // The key has no mode suffix and uses the same format as FMGamePlayInfoRank, so both
        // classes read and write one stored amount per user.
        string key = string.Format("{0}InifMoney", MBUserInfo.Instance.strUID);
        PlayerPrefs.SetInt(key, _moneyJo);
        m_nInfinityMoneyJo = _moneyJo;
    }

    public int LoadInfiMoney()
    {
        string key = string.Format("{0}InifMoney", MBUserInfo.Instance.strUID);
        // A missing key reads as 0, which is then replaced by the default of 10.
        int nJo = PlayerPrefs.GetInt(key, 0);

        if (nJo == 0)
        {
            nJo = 10;
        }

        // The wallet balance and the safe balance are added together before comparing.
        double dTotalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;

        //10조보다 적으면
        if (dTotalMoney < 1e+13)
        {
            m_nInfinityMoneyJo = 10;
        }
        else
        {
            // A balance of 2.5e13 gives nJoMoney 25. With a stored 10, 25 > 10, so the result is
            // 10. With a stored 30, the else branch floors 25 to 20. Because the balance is at
            // least 1e13 here, the result is never below 10.
            int nJoMoney = (int)(dTotalMoney / 1e+12);
            if (nJoMoney > nJo)
            {
                m_nInfinityMoneyJo = nJo;
            }
            else
            {
                m_nInfinityMoneyJo = nJoMoney / 10;
                m_nInfinityMoneyJo = m_nInfinityMoneyJo * 10;
            }
        }

        return m_nInfinityMoneyJo;
    }

    //Save Match Mode
    public void SaveFileMode(int _idx)
    {
        string sFileName = Instance().GetSaveFileNameMode();
        PlayerPrefs.SetInt(sFileName, _idx);
        Instance().ModeIdx = _idx;
    }

    //Save Money Level
    public void SaveFileMoneyLev(int _idx)
    {
        string sFileName = Instance().GetSaveFileNameMoney();
        PlayerPrefs.SetInt(sFileName, _idx);
        // Mirrors the new level into MoneyIdx so IsOpenInfi sees it at once.
        Instance().MoneyIdx = _idx;
    }

    //Load Player Count
    public int LoadFilePlayerCntIdx()
    {
        string sFileName = Instance().GetSaveFileNamePlayerCnt();
        // A user with nothing saved gets index 0.
        int nIdx = PlayerPrefs.GetInt(sFileName, 0);
        Instance().PlayerIdx = nIdx;
        return nIdx;
    }

    //Load Match Mode
    public int LoadFileModeIdx()
    {
        string sFileName = Instance().GetSaveFileNameMode();
        int nIdx = PlayerPrefs.GetInt(sFileName, 0);
        Instance().ModeIdx = nIdx;
        Debug.Log1("FMGamePlayInfoFriendly.Instance().ModeIdx : " + Instance().ModeIdx);
        return nIdx;
    }

    //Load Money Level
    public int LoadFileMoneyLev()
    {
        string sFileName = Instance().GetSaveFileNameMoney();
        int nIdx = PlayerPrefs.GetInt(sFileName, 0);
        Instance().MoneyIdx = nIdx;
        Debug.Log1("FMGamePlayInfoFriendly.Instance().MoneyIdx : " + Instance().MoneyIdx);
        return nIdx;
    }


    public string GetSaveFileNamePlayerCnt()
    {
        // Each key is prefixed with the current user's UID, so MBUserInfo must hold that UID
        // before any save or load. A different user reads different keys.
        string sKeyName = string.Format("{0}_PlayerCntFriendly", MBUserInfo.Instance.strUID);
        return sKeyName;
    }

    public string GetSaveFileNameMode()
    {
        string sKeyName = string.Format("{0}_MatchModeFriendly", MBUserInfo.Instance.strUID);
        return sKeyName;
    }

    public string GetSaveFileNameMoney()
    {
        string sKeyName = string.Format("{0}_MoneyNormal", MBUserInfo.Instance.strUID);
        return sKeyName;
    }

    /// <summary>
    /// Backing field that only Instance() reads and sets.
    /// </summary>
    private static FMGamePlayInfoFriendly _instance = null;
}
