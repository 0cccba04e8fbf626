/*
 * Shows an image notice with an optional countdown, a link button and a "do not show again"
 * toggle. The caller sets noticeInfo and calls SetTime, SetButtonShowText and UpdateInfo. When the
 * player follows a scene link, SaveLog stores how long the notice should stay hidden.
 */
using UnityEngine;

public class MBImageNoticePopup : MBPopupLayer
{
    public enum Key : int
    {
        LINK_URL,
    }

    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_ImageNotice");

    public UITexture image;
    public UILabel m_lableTime;
    public GameObject m_objTime;
    public UILabel m_lableShowNext;
    public UIButton m_buttonShowNext;
    public GameObject m_objCkecked;

    public GameObject m_objButtonLinkUrl;
    public GameObject m_objButtonLinkScene;

    public bool m_bClickedNoNext = false;

	[HideInInspector]	public MBNoticeInfo noticeInfo;

    protected override void Start()
    {
        base.Start();

        m_objCkecked.SetActive(m_bClickedNoNext);
    }

    /// <summary>
    /// The time is an absolute Unix timestamp; the countdown is hidden when it is not set (zero or
    /// less) or has already passed.
    /// </summary>
    public void SetTime(long time)
    {
        long lTimeRemain = time-MBUtil.UnixTimeNow();
        if (time <= 0 || lTimeRemain < 0)
        {
            m_objTime.SetActive(false);
        }
        else
        {
            m_objTime.SetActive(true);
            m_lableTime.text = MBUtil.TimestampToLangStr(lTimeRemain, false, true, false);
        }
    }

    /// <summary>
    /// Only the three opt-out types produce text; NONE and ONCE give an empty message, which hides
    /// the opt-out button.
    /// </summary>
    public void SetButtonShowText(MB_NOTICE_SHOW_TYPE type)
    {
        string strMsg = string.Empty;

        switch (type)
        {
            case MB_NOTICE_SHOW_TYPE.NONE:      strMsg = string.Empty; break;
            case MB_NOTICE_SHOW_TYPE.ONCE:      strMsg = string.Empty; break;
            case MB_NOTICE_SHOW_TYPE.ONCE_OPTION:     strMsg = MBText.popup_once;     break;
            case MB_NOTICE_SHOW_TYPE.ONE_A_DAY:  strMsg = MBText.popup_one_a_day;    break;
            case MB_NOTICE_SHOW_TYPE.ONE_A_WEEK: strMsg = MBText.popup_one_a_week;     break;
        }

        if (strMsg.Length == 0)
        {
            m_buttonShowNext.gameObject.SetActive(false);
        }
        else
        {
            m_lableShowNext.text = strMsg;
            m_buttonShowNext.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// linkAction picks the visible button: 1 shows the URL button and 2 shows the scene-link
	/// button.
	/// </summary>
	public void UpdateInfo()
	{
		if(noticeInfo == null)
			return;

		if(m_objButtonLinkUrl != null)
			m_objButtonLinkUrl.SetActive(noticeInfo.linkAction == 1);

		if(m_objButtonLinkScene != null)	
			m_objButtonLinkScene.SetActive(noticeInfo.linkAction == 2);
	}

	public void OnClickedImage()
    {
		// 0 means the image has no link; the check runs before the other two branches, so a tap on
		// such an image does nothing.
		if(noticeInfo.linkAction == 0)
		{
			//아무것도 없는거
		}
		else if(noticeInfo.linkAction == 1) //웹 URL
		{
			Application.OpenURL(noticeInfo.url);
		}
		else if(noticeInfo.linkAction == 2) //링크씬
		{
			// The suppression log is saved before the scene changes.
			SaveLog();
            MBSceneManager.Instance().ChangeSceneBySceneServer(noticeInfo.sceneLink);
		}
	}

    public void OnCloseNoSee()
    {
        m_bClickedNoNext = !m_bClickedNoNext;
        m_objCkecked.SetActive(m_bClickedNoNext);
    }

    /// <summary>
    /// Records how long the notice stays hidden: an opt-out lasts forever for ONCE_OPTION, 86400
    /// seconds for a day and 604800 seconds for a week; with a current time of 1,000,000, a daily
    /// opt-out gives 1,086,400.
    /// </summary>
    public void SaveLog()
    {
        if (noticeInfo == null)
            return;

        if (m_bClickedNoNext == true)
        {
            long curTimestamp = MBUtil.UnixTimeNow();
            switch (noticeInfo.type)
            {
                case MB_NOTICE_SHOW_TYPE.ONCE_OPTION: MBGlobal.Instance().SetNoticeLog(noticeInfo.id, long.MaxValue); break;
                case MB_NOTICE_SHOW_TYPE.ONE_A_DAY: MBGlobal.Instance().SetNoticeLog(noticeInfo.id, curTimestamp + 86400L); break;
                case MB_NOTICE_SHOW_TYPE.ONE_A_WEEK: MBGlobal.Instance().SetNoticeLog(noticeInfo.id, curTimestamp + 604800L); break;
            }
        }

        // ONCE notices are hidden for good whether or not the player checked the opt-out box.
        if (noticeInfo.type == MB_NOTICE_SHOW_TYPE.ONCE)
        {
            MBGlobal.Instance().SetNoticeLog(noticeInfo.id, long.MaxValue);
        }

        // The ID is added to the read list at most once.
        if (!MBNoticeInfo.listNoticeRead.Contains(noticeInfo.id))
        {
            MBNoticeInfo.listNoticeRead.Add(noticeInfo.id);
        }
    }
}
