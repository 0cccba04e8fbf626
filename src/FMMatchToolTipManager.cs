/*
 * Shows up to four short notices that slide in from the right and go away on their own after a few
 * seconds or when closed. MakeToolTip loads a notice, pushes the others up and starts one timer
 * coroutine, which once a second destroys a notice that is older than m_nDestroyTime seconds.
 * Notices are looked up by their Idx, not by list position, so OnclickedClose lowers and renumbers
 * the notices above a closed one. bDestoryCheck and m_coStartCorutin keep the timer running only
 * while notices remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMMatchToolTipManager : MonoBehaviour
{
    public enum FMToolTip
    {
        Invite,
        GameMoney,
    };

    /// <summary>
    /// Notices in the order they were made; removal matches on Idx, not on the position in this
    /// list.
    /// </summary>
    List<FMMatchToolTip> m_listToolTip;
    private bool bDestoryCheck = false;
    /// <summary>
    /// With 4 notices shown, a new one first evicts the notice whose Idx is 3.
    /// </summary>
    private int nMaxListCnt = 4;
    /// <summary>
    /// Lifetime in seconds; the timer compares it in 100 ns ticks, so 3 becomes 30,000,000.
    /// </summary>
    private int m_nDestroyTime = 3;
    Coroutine m_coStartCorutin;

    private FMMatchToolTipManager()
    {
        if (m_listToolTip == null)
        {
            m_listToolTip = new List<FMMatchToolTip>();
        }

        m_listToolTip.Clear();

        m_coStartCorutin = null;
    }

    void MoveListObj(bool _bUp)
    {
        for (int i = 0; i < m_listToolTip.Count; i++)
        {
            if (m_listToolTip[i] != null)
            {
                m_listToolTip[i].MoveUpDown(_bUp);
            }
        }
    }

    /// <summary>
    /// When this is the last notice, the timer is stopped and its flag cleared, so the next
    /// MakeToolTip starts a fresh timer.
    /// </summary>
    void DestoryObj(int _idx)
    {
        if (m_listToolTip.Count == 1)
        {
            Debug.Log1("stop Corutin");
            bDestoryCheck = false;
            StopCoroutine(m_coStartCorutin);
            m_coStartCorutin = null;
        }

        if (m_listToolTip.Count > 0)
        {
            Debug.Log1("DestoryObj : " + _idx);
            for (int i = 0; i < m_listToolTip.Count; i++)
            {
                // Only the first notice with a matching Idx is removed, and the break ends the
                // loop before RemoveAt shifts the later entries.
                if (m_listToolTip[i].Idx == _idx)
                {
                    MBUtil.DestroyObject(m_listToolTip[i].gameObject);
                    m_listToolTip[i] = null;
                    m_listToolTip.RemoveAt(i);
                    break;
                }
            }
        }
    }

    void CheckListMaxCnt()
    {
        // Example: nMaxListCnt 4 gives nCheckIdx 3.
        if (m_listToolTip.Count == nMaxListCnt)
        {
            int nCheckIdx = nMaxListCnt - 1;
            DestoryObj(nCheckIdx);
        }
    }

    private IEnumerator CoReMatchTimerUpdate()
    {
        while (bDestoryCheck)
        {
            long currentTime = System.DateTime.Now.Ticks;
            if (m_listToolTip.Count > 0)
            {
                for (int i = 0; i < m_listToolTip.Count; i++)
                {
                    // Example: a notice made 3.5 s ago has a tick gap of 35,000,000, which is
                    // above 30,000,000, so it is destroyed.
                    if (m_listToolTip[i] != null
                        && System.DateTime.Now.Ticks - m_listToolTip[i].MakeTime > m_nDestroyTime * 10000000)
                    {
                        if (m_listToolTip[i] != null)
                        {
                            DestoryObj(m_listToolTip[i].Idx);
                            // Only one notice is removed per pass because removal shifts the list,
                            // so several expired notices go a second apart.
                            break;
                        }
                    }
                }
            }
            if (m_listToolTip.Count == 0
                && m_coStartCorutin != null)
            {
                StopCoroutine(m_coStartCorutin);
                m_coStartCorutin = null;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void MakeToolTip(GameObject _objParent, FMToolTip _eToolTipType, string _strNickName)
    {
        bDestoryCheck = true;

        CheckListMaxCnt();

        MoveListObj(true);

        // The notice starts at local x 1291 and slides 600 units left to x 691 over 0.1 s.
        Vector3 pos = new Vector3(1291f, -81f, 0);

        string prefabPath = "ToolTip";

        GameObject _objTip = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_PREFAB_PATH + prefabPath, _objParent, true, 1);
        _objTip.transform.localScale = Vector3.one;
        _objTip.transform.localPosition = pos;

        iTween.MoveTo(_objTip, iTween.Hash("x", pos.x - 600, "islocal", true, "time", 0.1f, "easytype", iTween.EaseType.linear));

        long currentTime = System.DateTime.Now.Ticks;

        if (_objTip != null)
        {
            FMMatchToolTip tooltip = _objTip.GetComponent<FMMatchToolTip>();
            m_listToolTip.Add(tooltip);

            // The lambda reads tooltip.Idx when it is clicked, so it closes the notice under its
            // Idx at that moment, after any renumbering.
            System.Action pDel = () => OnclickedClose(tooltip.Idx);

            tooltip.Init(_strNickName, 0, _eToolTipType, currentTime, pDel);
        }

        // Only one timer runs at a time, and later notices share it.
        if (m_coStartCorutin == null)
        {
            Debug.Log1("m_coStartCorutin : " + m_coStartCorutin);
            m_coStartCorutin = StartCoroutine(CoReMatchTimerUpdate());
        }
    }

    public void OnclickedClose(int _idx)
    {
        // Example: closing Idx 1 among Idx 0 to 3 leaves notices 2 and 3, which move down and
        // become 1 and 2.
        DestoryObj(_idx);

        for (int i = 0; i < m_listToolTip.Count; i++)
        {
            if (_idx < m_listToolTip[i].Idx
                && m_listToolTip[i] != null)
            {
                // MoveUpDown changes Idx only on the way up, so a notice moved down takes the
                // lower Idx here.
                m_listToolTip[i].MoveUpDown(false);
                m_listToolTip[i].Idx--;
            }
        }
    }
}
