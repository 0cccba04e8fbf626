/*
 * Tracks per-type cooldowns counted in seconds. AddCoolTime records a type with its duration and,
 * if no ticker is running, starts one coroutine on MBGlobal's main frame. Once a second that
 * coroutine counts every entry down and removes the ones that reach zero. IsSameItem reports
 * whether a type is still cooling down. The coroutine handle is shared state: null means no ticker
 * is running, and ClearCoolTime stops the ticker and empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMNetworkCoolManager : Singleton<FMNetworkCoolManager>
{
    /// <summary>
    /// Instance() creates this on first call and returns the same object afterwards.
    /// </summary>
    private static FMNetworkCoolManager _instance;
    private List<FMCoolTimePacket> m_listCoolTime;
    private Coroutine m_coCoolTime;
    private int m_nCoolMaxTime = 600;

    /// <summary>
    /// 다수의 쿨타임 컨트롤
    /// </summary>
    private FMNetworkCoolManager()
    {
        m_listCoolTime = new List<FMCoolTimePacket>();
    }

    public static FMNetworkCoolManager Instance()
    {
        if (_instance == null)
            _instance = new FMNetworkCoolManager();

        return _instance;
    }

    public void ClearCoolTime()
    {
        if (m_coCoolTime != null)
        {
            MBGlobal.Instance().m_MainFrame.StopCoroutine(m_coCoolTime);
            m_coCoolTime = null;
        }

        if (m_listCoolTime != null)
        {
            m_listCoolTime.Clear();
        }
    }

    /// <summary>
    /// True while any entry of the type is still in the list, i.e. until its count reaches zero.
    /// </summary>
    public bool IsSameItem(FM_COOLTIME_TYPE _eType)
    {
        bool bSame = false;

        if (m_listCoolTime.Count == 0)
            return false;

        for (int i = 0; i < m_listCoolTime.Count; i++)
        {
            if (m_listCoolTime[i].eType == _eType)
            {
                bSame = true;
            }
        }


        return bSame;
    }

    public class FMCoolTimePacket
    {
        public FM_COOLTIME_TYPE eType;
        public int m_nCoolTime;
    }

    /// <summary>
    /// 아이템별로 쿨타임 추가
    /// </summary>
    /// <param name="_eType"></param>
    public void AddCoolTime(FM_COOLTIME_TYPE _eType)
    {
        if (m_listCoolTime == null)
        {
            m_listCoolTime = new List<FMCoolTimePacket>();
        }

        // Default of 120 seconds; MoneyShop and INGAME_STARTITEM_SHOP get 300 and COMPETITION gets
        // 10.
        int nCoolTime = 120;
        switch (_eType)
        {
            case FM_COOLTIME_TYPE.MoneyShop:
                nCoolTime = 300;
                break;

            case FM_COOLTIME_TYPE.INGAME_STARTITEM_SHOP:
                nCoolTime = 300;
                break;

            case FM_COOLTIME_TYPE.COMPETITION:
                nCoolTime = 10;
                break;
        }
        // Durations are never below 10 seconds.
        if (nCoolTime < 10)
            nCoolTime = 10;

        // Adding a type that is already cooling down neither restarts nor extends its timer.
        if (IsSameItem(_eType) == false)
        {
            FMCoolTimePacket addCool = new FMCoolTimePacket();
            addCool.eType = _eType;
            addCool.m_nCoolTime = nCoolTime;
            m_listCoolTime.Add(addCool);
        }

        // Only one ticker runs at a time, and the handle is kept so ClearCoolTime can stop it.
        if (m_coCoolTime == null && m_listCoolTime.Count > 0)
        {
            m_coCoolTime = MBGlobal.Instance().m_MainFrame.StartCoroutine(co_CoolCheck());
        }
    }

    /// <summary>
    /// 아이템별 쿨타임 시간을 체크한다
    /// </summary>
    /// <returns></returns>
    IEnumerator co_CoolCheck()
    {
        while (true)
        {
            // Runs backward so RemoveAt does not skip the next entry. The first tick comes before
            // any wait, so a 10-second entry that starts the ticker is removed after about nine
            // seconds.
            for (int i = m_listCoolTime.Count - 1; i >= 0; i--)
            {
                m_listCoolTime[i].m_nCoolTime -= 1;
                if (m_listCoolTime[i].m_nCoolTime <= 0)
                {
                    m_listCoolTime.RemoveAt(i);
                }
            }

            // With the list empty the ticker stops itself and clears the handle, so the next
            // AddCoolTime starts a fresh one.
            if (m_listCoolTime.Count == 0)
            {
                MBGlobal.Instance().m_MainFrame.StopCoroutine(m_coCoolTime);
                m_coCoolTime = null;
            }
            yield return new WaitForSeconds(1);
        }
    }
}
