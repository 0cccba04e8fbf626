/*
 * Keeps the rank-mode lobby choices in one process-wide instance: match mode, a play index, the
 * wait-room entry type, blocked channels and the selected money channels. The selected channels
 * are stored as positions in the RANK channel list. The constructor runs Init, which sets PlayIdx
 * to 1, sets ModeIdx to 0 and creates or empties both lists. Money choices are saved as one 1/0
 * PlayerPrefs entry per channel position. LoadFileMoneyLev reads them back, rebuilds the selection
 * and picks defaults when nothing usable is stored. IsOpenInfi and GetMoneyChannelIdList turn the
 * selected positions into channel ids through FMMatchingInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMGamePlayInfoRank : Singleton<FMGamePlayInfoRank>
{
    private FMGamePlayInfoRank()
    {
        Init();
    }

    //대기실 진입 타입
    private Scene040WaitRoom.FM_WAIT_ROOM_TYPE m_eWaitRoomType = Scene040WaitRoom.FM_WAIT_ROOM_TYPE.TYPE_NULL;
    public Scene040WaitRoom.FM_WAIT_ROOM_TYPE WaitRoomType
    {
        get { return m_eWaitRoomType; }
        set { m_eWaitRoomType = value; }
    }

    /// <summary>
    /// Instance 함수
    /// </summary>
    /// <returns></returns>
    public static FMGamePlayInfoRank Instance()
    {
        if (_instance == null)
        {
            _instance = new FMGamePlayInfoRank();
        }

        return _instance;
    }

    public int m_nChannelIdx;   //몇번째 채널에 들어갔는지
    private int m_nModeIdx;            //매치방법. 0: 자동매치, 1: 친추선택후 매치, 방에들어가서 매치

    private bool m_bNoLimitMoney;    //돈 한도 없음
    /// <summary>
    /// Positions in the RANK channel list that the user has selected. Only AddMoneyList adds to it,
    /// and ClearMoneyList empties it.
    /// </summary>
    private List<int> m_listMoneyCheckIdx;
    private List<int> m_listNoEnter;
    public int m_nInfinityMoneyJo = 10;   //돈 없음 경우 일때 세팅하는 금액
    /// <summary>
    /// Starts at 1, and Init sets it back to 1.
    /// </summary>
    private int m_playIdx = 1;

    public int PlayIdx
    {
        get { return m_playIdx; }
        set { m_playIdx = value; }
    }

    //자동매칭, 친추 선택후 매칭
    public int ModeIdx
    {
        get { return m_nModeIdx; }
        set { m_nModeIdx = value; }
    }

    /// <summary>
    /// Runs from the constructor and may run again. IsNolimitMoney and m_nInfinityMoneyJo are not
    /// reset.
    /// </summary>
    public void Init()
    {
        m_playIdx = 1;
        m_nModeIdx = 0;
        ClearMoneyList();
        ClearEnterChannel();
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
        // Returns true unless the channel is in the blocked list. The constructor's Init makes
        // sure the list exists.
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

    public void ClearMoneyList()
    {
        if (m_listMoneyCheckIdx == null)
        {
            m_listMoneyCheckIdx = new List<int>();
        }

        m_listMoneyCheckIdx.Clear();
    }

    public void AddMoneyList(int _idx)
    {
        // Has no null check and relies on the list that Init creates through ClearMoneyList.
        // Duplicate positions are kept.
        m_listMoneyCheckIdx.Add(_idx);
    }


    ////선택한 채널들 중에서 무한첨이 있는가?
    public bool IsOpenInfi()
    {
        bool bInfi = false;

        // Returns true as soon as any selected position maps to an INF-money channel, and a null
        // or empty selection gives false. For each position, the first RANK channel with the
        // matching id decides, and the outer loop stops once one INF channel is found.
        List<FMMatchingInfo.FMChannelDesignData> listMode = FMMatchingInfo.Instance().GetChannelListByMode((int)FMMatchingInfo.FM_MATCH_MODE.RANK);
        if (m_listMoneyCheckIdx != null && m_listMoneyCheckIdx.Count > 0)
        {
            for (int j = 0; j < m_listMoneyCheckIdx.Count; j++)
            {
                int idx = m_listMoneyCheckIdx[j];  //now
                int channelId = FMMatchingInfo.Instance().GetChannelIdbyIdx(idx);
                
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

                if (bInfi)
                {
                    break;
                }
            }

        }

        return bInfi;
    }

    public List<int> GetMoneyChannelIdList()
    {
        // Builds a new list on each call, holding each selected position's channel id in selection
        // order. Changing that list does not touch the stored selection.
        List<int> listMoney = new List<int>();
        if (m_listMoneyCheckIdx != null && m_listMoneyCheckIdx.Count > 0)
        {
            for (int j = 0; j < m_listMoneyCheckIdx.Count; j++)
            {
                int idx = m_listMoneyCheckIdx[j];  //now
                int channelId = FMMatchingInfo.Instance().GetChannelIdbyIdx(idx);
                listMoney.Add(channelId);
            }
        }

        return listMoney;
    }

    public List<int> GetMoneychannelIdxList()
    {
        // Returns the live selection list, not a copy, so changes made through it alter what
        // IsOpenInfi and GetMoneyChannelIdList see.
        return m_listMoneyCheckIdx;
    }

    //무한장 금액 저장
    public void SaveInfiMoney(int _moneyJo)
    {
        // Uses the same key format as FMGamePlayInfoFriendly, so the two classes share one stored
        // amount per user.
        string key = string.Format("{0}InifMoney", MBUserInfo.Instance.strUID);
        PlayerPrefs.SetInt(key, _moneyJo);
        m_nInfinityMoneyJo = _moneyJo;
    }

    public int LoadInfiMoney()
    {
        string key = string.Format("{0}InifMoney", MBUserInfo.Instance.strUID);
        int nJo = PlayerPrefs.GetInt(key, 0);

        if (nJo == 0)
        {
            nJo = 10;
        }

        double dTotalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;

        //10조보다 적으면
        if (dTotalMoney < 1e+13)
        {
            m_nInfinityMoneyJo = 10;
        }
        else
        {
            // A balance of 1.37e13 gives nJoMoney 13. With the default of 10, 13 > 10, so the
            // result is 10. With a stored 20, the else branch floors 13 to 10.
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

    //돈 한도 없음
    public bool IsNolimitMoney
    {
        get { return m_bNoLimitMoney; }
        set { m_bNoLimitMoney = value; }
    }

    //Save Player Count
    public void SaveFilePlayerCnt(int _idx)
    {
        string sFileName = Instance().GetSaveFileNamePlayerCnt();
        // Writes only to PlayerPrefs, because this class keeps no player-count field in memory.
        PlayerPrefs.SetInt(sFileName, _idx);
    }

    //Save Match Mode
    public void SaveFileMode(int _idx)
    {
        string sFileName = Instance().GetSaveFileNameMode();
        // Unlike LoadFileModeIdx, saving leaves ModeIdx unchanged.
        PlayerPrefs.SetInt(sFileName, _idx);
    }

    //Save Money Level
    public void SaveFileMoneyLev(bool[] _moneyArr)
    {
        // Writes one key per array position, 1 for selected and 0 otherwise. Positions past the
        // array's length keep whatever value was stored before.
        for (int i = 0; i < _moneyArr.Length; i++)
        {
            string sFileName = Instance().GetSaveFileNameMoney(i);
            bool bVal = _moneyArr[i];
            int nVal = (bVal == true) ? 1 : 0;
            PlayerPrefs.SetInt(sFileName, nVal);
        }
    }

    //Load Player Count
    public int LoadFilePlayerCntIdx()
    {
        string sFileName = Instance().GetSaveFileNamePlayerCnt();
        int nIdx = PlayerPrefs.GetInt(sFileName, 0);
        return nIdx;
    }

    //Load Match Mode
    public int LoadFileModeIdx()
    {
        string sFileName = Instance().GetSaveFileNameMode();
        int nIdx = PlayerPrefs.GetInt(sFileName, 0);
        Instance().ModeIdx = nIdx;
        return nIdx;
    }

    //Load Money Level
    public bool[] LoadFileMoneyLev()
    {
        List<FMMatchingInfo.FMChannelDesignData> listMode = FMMatchingInfo.Instance().GetChannelListByMode((int)FMMatchingInfo.FM_MATCH_MODE.RANK);

        // Holds one flag per RANK channel, so positions that were never saved read as unselected.
        bool[] bArr = new bool[listMode.Count];
        
        // Empties the selection first so the loop below rebuilds it from storage.
        Instance().ClearMoneyList();

        int nSize = listMode.Count;
        for (int i = 0; i < nSize; i++)
        {
            string sFileName = Instance().GetSaveFileNameMoney(i);
            bool nVal = PlayerPrefs.GetInt(sFileName, 0) == 1;
            // A channel whose m_nEnterChannel is 0 is never selected, even if it was saved as
            // selected.
            if (listMode[i].m_nEnterChannel == 0)
            {
                nVal = false;
            }

            bArr[i] = nVal;

            if (nVal)
            {
                AddMoneyList(i);
            }
        }


        //세팅 한게 아무것도 없으면
        if (m_listMoneyCheckIdx.Count == 0)
        {
            // Runs when nothing stored is usable. A balance under MBConst.GAME_PLAY_MIN_MONEY
            // selects only position 0, without checking m_nEnterChannel. Otherwise it selects
            // every channel with m_nEnterChannel 1 whose money type is not INF. These defaults are
            // not written back to PlayerPrefs.
            double dTotalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
            
            if (dTotalMoney < MBConst.GAME_PLAY_MIN_MONEY)
            {
                bArr[0] = true;
                AddMoneyList(0);
            }
            else
            {
                for (int i = 0; i < nSize; i++)
                {
                    if (listMode[i].m_nEnterChannel == 1 
                        && listMode[i].m_eMoneyType != FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
                    {
                        
                        bArr[i] = true;
                        AddMoneyList(i);
                        
                    }
                    else
                    {
                        bArr[i] = false;
                    }
                    
                }
            }
        }

        return bArr;
    }

    public string GetSaveFileNamePlayerCnt()
    {
        // Keys carry the current user's UID, so each user keeps a separate value.
        string sKeyName = string.Format("{0}_PlayerCntRank", MBUserInfo.Instance.strUID);
        return sKeyName;
    }

    public string GetSaveFileNameMode()
    {
        string sKeyName = string.Format("{0}_MatchModeRank", MBUserInfo.Instance.strUID);
        return sKeyName;
    }

    public string GetSaveFileNameMoney(int _idx)
    {
        // Position 2 for a user whose UID is U gives the key U_MoneyRank_2. Both SaveFileMoneyLev
        // and LoadFileMoneyLev build their keys here, so the two line up by position.
        string sKeyName = string.Format("{0}_MoneyRank_{1}", MBUserInfo.Instance.strUID, _idx);
        return sKeyName;
    }

    /// <summary>
    /// Backing field that only Instance() reads and sets.
    /// </summary>
    private static FMGamePlayInfoRank _instance = null;
}
