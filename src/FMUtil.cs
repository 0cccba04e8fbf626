/*
 * Tracks countdown timers, each holding an end time from UtilTimer.UnixTimeNow and a callback, and
 * polls them from one coroutine on MBGlobal's main frame. AddTimer stores a timer and starts the
 * coroutine if none is running. Every half second the coroutine passes each timer its remaining
 * time, drops expired or force-stopped ones, and stops once the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMUtil : Singleton<FMUtil> 
{
    public enum FM_TIMER_TYPE
    {
        Challenge,
        Etc,
        Max
    }

    public class FMCheckTimer
    {
        public FM_TIMER_TYPE Type;
        public double EndTime;
        public Action<double> CallBackAction;
        public bool bForceStop;
    }

    static FMUtil _instance = null;

    FMUtil()
	{
		if (UtilTimer == null)
		{
			UtilTimer = new FMUtilTimer();
		}

		if (UtilIAP == null)
		{
			UtilIAP = new FMUtilIAPItem();
		}

		if (m_listTimer == null)
		{
			m_listTimer = new List<FMCheckTimer>();
		}

		m_listTimer.Clear();
    }

	public List<FMCheckTimer> m_listTimer;
	public Coroutine m_coTimerCheck;
	public FMUtilTimer UtilTimer;
	public FMUtilIAPItem UtilIAP;

	public void ClearTimer()
	{
		if (m_coTimerCheck != null)
		{
			MBGlobal.Instance().m_MainFrame.StopCoroutine(m_coTimerCheck);
			m_coTimerCheck = null;
		}

		if (m_listTimer != null)
		{
			m_listTimer.Clear();
		}
	}

	public void ForceStopTimer(FM_TIMER_TYPE _eTimer)
	{
		if (m_listTimer == null)
		{
			return;
		}

		// Searching from the end flags only the most recently added timer of this type. The timer
		// is removed on the next poll, after its callback runs once more.
		for (int nIdx = m_listTimer.Count - 1; nIdx >= 0; --nIdx)
		{
			if (m_listTimer[nIdx].Type == _eTimer)
			{
				m_listTimer[nIdx].bForceStop = true;
				break;
			}
		}
	}

	public System.Collections.IEnumerator UpdateCheckRemainTime()
	{
		while (true)
		{
			// Walking backwards lets RemoveAt drop an entry without shifting the ones not yet
			// visited.
			for (int nIdx = m_listTimer.Count - 1; nIdx >= 0; --nIdx)
			{
				double dTargetTime = m_listTimer[nIdx].EndTime;
				double dNowTime = UtilTimer.UnixTimeNow();

				double dCalcRemain = dTargetTime - dNowTime;
				if (m_listTimer[nIdx].CallBackAction != null)
				{
					m_listTimer[nIdx].CallBackAction(dCalcRemain);
				}
				
				// The callback has already run, so a timer's last call receives a value of zero or
				// less, or the time left when it was force-stopped.
				if(dCalcRemain <= 0 || m_listTimer[nIdx].bForceStop == true)
				{
					m_listTimer.RemoveAt(nIdx);
				}
			}

			if(m_listTimer == null || m_listTimer.Count == 0)
			{
				if (m_coTimerCheck != null)
				{
					MBGlobal.Instance().m_MainFrame.StopCoroutine(m_coTimerCheck);
					m_coTimerCheck = null;
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	public void AddTimer(FM_TIMER_TYPE _eTimer, double _dRemainTime, Action<double> m_actionCall)
	{
		if (m_listTimer == null)
		{
			m_listTimer = new List<FMCheckTimer>();
		}

		// A zero or negative duration is logged and no timer is added.
		if (_dRemainTime <= 0)
		{
			Debug.LogError("RemainTime 0 Error");
			return;
		}

		FMCheckTimer item = new FMCheckTimer();
		item.Type = _eTimer;
		// For example, a now of 1000 and a remain time of 30 give an EndTime of 1030.
		double dEndTime = UtilTimer.UnixTimeNow() + TimeSpan.FromSeconds(_dRemainTime).TotalSeconds;
		item.EndTime = dEndTime;
		item.bForceStop = false;
		item.CallBackAction = m_actionCall;
		m_listTimer.Add(item);

		// A running poll loop picks up the new entry, so only one coroutine is started.
		if (m_coTimerCheck == null)
		{
			m_coTimerCheck = MBGlobal.Instance().m_MainFrame.StartCoroutine(UpdateCheckRemainTime());
		}
	}

	public static FMUtil Instance()
    {
        if( _instance == null )
        {
            _instance = new FMUtil();
        }
        return _instance;
    }
}
