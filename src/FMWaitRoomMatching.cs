/*
 * Shows how long matching has run and the expected wait. StartTimer sets m_bMatchingStart, starts
 * the TimeCheck coroutine and writes the estimate once. TimeCheck refreshes the elapsed label
 * every half second while the flag is set. StopTimer clears the flag and stops the coroutine.
 */
using UnityEngine;
using System.Collections;

public class FMWaitRoomMatching : MonoBehaviour {

    public UILabel m_labelTimer;
    public UILabel m_labelEstimatedtime;
    public bool m_bMatchingStart = false;

    Coroutine m_coTimecheck = null;

    int nStartTime = 0;

    public bool IsStartMatchignStart()
    {
        return m_bMatchingStart;
    }

    /// <summary>
    /// Formats seconds as two-digit minutes and seconds separated by " : ". For example, 125 gives
    /// nMin 2 and nSec 5, so "02 : 05". Minutes are not capped, so 6000 gives "100 : 00".
    /// </summary>
    public string GetTimeToString(int _sec)
    {
        string strTimer = "00:00";
        int nMin = _sec / 60;
        int nSec = _sec % 60;
        string strMin = string.Empty;
        strMin = (nMin > 9) ? nMin.ToString() : string.Format("0{0}", nMin.ToString());
        string strSec = string.Empty;
        strSec = (nSec > 9) ? nSec.ToString() : string.Format("0{0}", nSec.ToString());

        strTimer = string.Format("{0} : {1}", strMin, strSec);

        return strTimer;
    }


    /// <summary>
    /// Measures elapsed time against the wall clock rather than counting ticks. The whole seconds
    /// since the start are shown plus one, so 2.7 seconds gives 2 + 1 = 3, shown as "00 : 03". The
    /// first display is "00 : 01".
    /// </summary>
    IEnumerator TimeCheck()
    {
        double Orisec = MBUtil.ConvertToUnixTimestamp(System.DateTime.Now);
        double PassSec = Orisec;
        while (m_bMatchingStart)
        {
            PassSec = MBUtil.ConvertToUnixTimestamp(System.DateTime.Now);

            nStartTime = (int)(PassSec - Orisec);
            nStartTime += 1;

            if (null != m_labelTimer)
            {
                m_labelTimer.text = GetTimeToString(nStartTime);
            }

            // A half-second wait keeps the label at most about half a second behind.
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void StartTimer(int _matchAvgSec)
    {
        m_bMatchingStart = true;

        m_coTimecheck = StartCoroutine(TimeCheck());

        if (null != m_labelEstimatedtime)
        {
            m_labelEstimatedtime.text = string.Format(MBText.common_waitroom_match_time, GetTimeToString(_matchAvgSec));
        }
    }

    public void StopTimer()
    {
        m_bMatchingStart = false;

        if (null != m_coTimecheck)
        {
            StopCoroutine(m_coTimecheck);
            m_coTimecheck = null;
        }
    }
}
