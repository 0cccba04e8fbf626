/*
 * Event popup that marks progress by the user's level and can offer a reward button. Start hides
 * every mark and the button, then shows marks by level. It shows the button only at level 5 or
 * higher, when PlayerPrefs has no reward recorded and an SNS connection exists.
 */
using UnityEngine;
using System.Collections.Generic;


public class FMPopupEvent : MBPopupLayer
{
    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Event_01");

    public List<GameObject> m_listComplete;
    public GameObject m_objRewardBtn;
    public bool m_bOnClickBtn = false;

    protected override void Start()
    {
        base.Start();

        m_bOnClickBtn = false;

        int nLevel = MBUserInfo.Instance.nLevel.Val;

        for (int i = 0; i < m_listComplete.Count; ++i)
        {
            m_listComplete[i].gameObject.SetActive(false);
        }
        m_objRewardBtn.SetActive(false);
        string strRecevie = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, "ReceiveEmoTicon");
        // This per-user key holds 1 once the reward is received; a missing key reads as 0.
        bool bReceive = PlayerPrefs.GetInt(strRecevie, 0) == 1 ? true : false;

        // Level 5 or higher shows marks 0 and 1, plus either mark 2 or the button; level 4 shows
        // marks 0 and 1; level 3 shows mark 0.
        if (5 <= nLevel)
        {
            m_listComplete[0].gameObject.SetActive(true);
            m_listComplete[1].gameObject.SetActive(true);

            if (bReceive)
            {
                m_objRewardBtn.SetActive(false);
                m_listComplete[2].gameObject.SetActive(true);
            }
            else
            {
                m_objRewardBtn.SetActive(true);
            }

        }
        else if (4 <= nLevel)
        {
            m_listComplete[0].gameObject.SetActive(true);
            m_listComplete[1].gameObject.SetActive(true);
        }
        else if(3 <= nLevel)
        {
            m_listComplete[0].gameObject.SetActive(true);
        }

        if (!Kakao3.IS_SNS_CONNECT)
        {
            m_objRewardBtn.SetActive(false);
        }
    }

	public void OnClickClose()
	{
		CloseStart();
	}

    public void OnClickedReward()
    {
    }
}
