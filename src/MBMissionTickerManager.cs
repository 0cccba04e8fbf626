/*
 * Queues mission-completion notices and shows them one at a time in a popup ticker. AddTicker is
 * the static entry point: it looks the mission up in the player's achievement, daily, weekly or
 * friend list, forces its count to the maximum and puts it on one of two static queues, the normal
 * one or the one held for the in-game end. Update takes at most one entry per frame from a queue
 * whose flag is on, and only while no ticker is showing. PopTicker sets isPopTicker, and a
 * coroutine clears it after the tween's duration, which paces the queue. The class also shows and
 * later hides a shared shortcut button in the main frame, for achievements or for an unclaimed
 * daily bonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBMissionTickerManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke most recently; Instance returns null until some
    /// instance has woken.
    /// </summary>
    private static MBMissionTickerManager _instance = null;

    /// <summary>
    /// Queue entry that pairs a mission with its category; only the mission is read when the entry
    /// is shown.
    /// </summary>
    private class MissionTicker
    {
        public MissionType type;
        public MBInfoMission mission;
        public MissionTicker(MissionType missionType, MBInfoMission missionData)
        {
            type = missionType;
            mission = missionData;
        }
    }

    public GameObject objTicker;
    public UILabel labelTitle;
    /// <summary>
    /// Tween on objTicker, fetched in Awake; its duration decides how long each ticker stays
    /// visible.
    /// </summary>
    private UITweener tween;

    // 업적일일 미션달성시 옆에 조각 이미지 추가
    public UISprite m_iconSprite;       
    public GameObject objOriginEffect;

    /// <summary>
    /// Both queues are static, so entries added before any instance exists stay queued until they
    /// are shown or cleared.
    /// </summary>
    static Queue<MissionTicker> queueTicker = new Queue<MissionTicker>();
    static Queue<MissionTicker> queueTicker_InGameEnd = new Queue<MissionTicker>();

    /// <summary>
    /// True from PopTicker until the hide coroutine or a RemoveAll call clears it; while it is
    /// true, Update shows nothing new, so tickers never overlap.
    /// </summary>
    private bool isPopTicker = false;
    /// <summary>
    /// Gates the normal queue in Update and is on by default.
    /// </summary>
    public bool isTickerOn = true;
    /// <summary>
    /// Gates the in-game-end queue; it is off by default, so those entries wait until something
    /// turns it on.
    /// </summary>
    public bool isTickerInGameEndOn = false;

    Coroutine m_coHideMissionTicker = null;
    /// <summary>
    /// Seconds the current ticker stays open; PopTicker resets it and then raises it to at least
    /// the tween duration.
    /// </summary>
    float m_fCurPopupOpenTime = 0f;

    /// <summary>
    /// ShowGoAchievement resets the first two flags to false; none of the three is read in this
    /// class.
    /// </summary>
    public static bool s_ShowGoAchievement_MainMenu = false;
    public static bool s_ShowGoAchievement_Waitroom = false;
    public static bool s_ShowGoAchievementPopup_MainMenu = false;

    public static MBMissionTickerManager Instance
    {
        get { return _instance; }
    }
    // Use this for initialization
    void Awake()
    {
        _instance = this;
        tween = objTicker.GetComponent<UITweener>();
        // Starts hidden, so the ticker appears only through PopTicker.
        objTicker.SetActive(false);
    }

    /// <summary>
    /// Entries waiting in both queues together; the entry on screen has already been dequeued and
    /// is not counted.
    /// </summary>
    public static int QueueTickerCount
    {
        get { return queueTicker.Count + queueTicker_InGameEnd.Count; }
    }

    /// <summary>
    /// Returns true when ticker missions are switched off, in which case nothing is queued, and
    /// also when the mission was found and queued. It returns false when the id is not in the list
    /// for its type, or when the type has no case below.
    /// </summary>
    public static bool AddTicker(MissionType type, int id, bool bInGameEnd = false)
    {
        if (MBMainFrame.s_bAddTickerMission == false)
            return true;

        MBInfoMission data = null;
        switch (type)
        {
            case MissionType.Achivement:
                data = MBUserInfo.Instance.listAchievement.Find(a => { return a.m_dataId == id; });
                break;
            case MissionType.dailyMission:
                data = MBUserInfo.Instance.listDailyMission.Find(a => { return a.m_dataId == id; });
                break;
            case MissionType.weeklyMission:
                data = MBUserInfo.Instance.listWeeklyMission.Find(a => { return a.m_dataId == id; });
                break;
            case MissionType.friendMission:
                data = MBUserInfo.Instance.listFriendMission.Find(a => { return a.m_dataId == id; });
                // Friend missions get their step set to 1 before being queued; missions of other
                // types keep their state apart from the count set below.
                if (data != null)
                    ((MBInfoFriendMission)data).step = 1;
                break;
        }

        if (data != null)
        {
            // 완료된 미션은 최고단계로 셋팅해준다
            data.m_count = data.GetMissionData().m_maxCount;

            // bInGameEnd sends the entry to the queue that Update drains only while
            // isTickerInGameEndOn is set.
            if (!bInGameEnd)
                queueTicker.Enqueue(new MissionTicker(type, data));
            else
                queueTicker_InGameEnd.Enqueue(new MissionTicker(type, data));
            Debug.LogRed(string.Format("++ AddTicker Queue: {0}", bInGameEnd ? "InGameEnd" : "Normal"));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows one mission: fills in the title and icon, restarts the tween from its beginning, plays
    /// the sound and schedules the hide. The open time is first zeroed and then raised to the tween
    /// duration, so it equals any positive duration; a 2.5 s tween keeps the ticker up for 2.5 s.
    /// </summary>
    public void PopTicker(MBInfoMission mission)
    {
        isPopTicker = true;
        objTicker.SetActive(true);
        labelTitle.text = mission.GetMissionData().m_title;        
        // The icon name is the fixed prefix plus the mission's image field, so an image value of 3
        // selects "icon_misson_3".
        m_iconSprite.spriteName = "icon_misson_" + mission.GetMissionData().m_img;
        m_fCurPopupOpenTime = 0f;
        tween.ResetToBeginning();
        tween.PlayForward();

        if (m_fCurPopupOpenTime < tween.duration)
            m_fCurPopupOpenTime = tween.duration;
        Debug.LogRed(string.Format("++ PopTicker Duration:{0} PopupOpenTime:{1}", tween.duration, m_fCurPopupOpenTime));
        MBSoundManager.Instance().PlayOneShot("mission_complete");
        // The handle is kept so that RemoveAll can stop a pending hide; each call replaces it.
        m_coHideMissionTicker = StartCoroutine(co_HideMissionTicker(m_fCurPopupOpenTime));
    }

    /// <summary>
    /// Hides the ticker after the delay and clears isPopTicker, which lets the next Update pop the
    /// following entry.
    /// </summary>
    IEnumerator co_HideMissionTicker(float fDelayTime)
    {
        yield return new WaitForSeconds(fDelayTime);
        objTicker.SetActive(false);
        isPopTicker = false;
    }

    /// <summary>
    /// Each frame pops at most one entry from each enabled queue, checking the normal queue first.
    /// Because PopTicker sets isPopTicker, the in-game-end check in the same frame sees the flag
    /// and waits.
    /// </summary>
    public void Update()
    {
        if (isTickerOn)
        {
            if (!isPopTicker)
            {
                if (queueTicker.Count > 0)
                {
                    var Ticker = queueTicker.Dequeue();
                    PopTicker(Ticker.mission);
                }
            }
        }

        if (isTickerInGameEndOn)
        {
            if (!isPopTicker)
            {
                if (queueTicker_InGameEnd.Count > 0)
                {
                    var Ticker = queueTicker_InGameEnd.Dequeue();
                    PopTicker(Ticker.mission);
                }
            }
        }
    }

    /// <summary>
    /// Hides the current ticker, drops all pending normal entries and stops a pending hide; the
    /// in-game-end queue is left as it is.
    /// </summary>
    public void RemoveAll()
    {
        objTicker.SetActive(false);
        isPopTicker = false;
        queueTicker.Clear();
        // isPopTicker was just cleared by hand, so a leftover hide coroutine would close a ticker
        // popped later before its time.
        if (m_coHideMissionTicker != null)
            StopCoroutine(m_coHideMissionTicker);

        // 업적바로가기버튼과 겹쳐나오는 현상 처리
        if (null != MBGlobal.Instance().m_MainFrame.m_goGoAchievement)
        {
            // A tweenFactor of 0 puts the shortcut tween back at its start, so the next
            // PlayForward begins from there.
            MBGlobal.Instance().m_MainFrame.m_twGoAchievement.tweenFactor = 0f;
            MBGlobal.Instance().m_MainFrame.m_goGoAchievement.SetActive(false);
        }
    }

    /// <summary>
    /// The same reset as RemoveAll but for the in-game-end queue; the normal queue keeps its
    /// entries.
    /// </summary>
    public void RemoveAll_InGameEnd()
    {
        objTicker.SetActive(false);
        isPopTicker = false;        
        queueTicker_InGameEnd.Clear();
        if (m_coHideMissionTicker != null)
            StopCoroutine(m_coHideMissionTicker);

        // 업적바로가기버튼과 겹쳐나오는 현상 처리
        if (null != MBGlobal.Instance().m_MainFrame.m_goGoAchievement)
        {
            MBGlobal.Instance().m_MainFrame.m_twGoAchievement.tweenFactor = 0f;
            MBGlobal.Instance().m_MainFrame.m_goGoAchievement.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the main frame's shortcut in achievement mode, plays its tween from zero and hides it
    /// after the tween's duration; while the tutorial step is not at Max, it returns without any
    /// change.
    /// </summary>
    public void ShowGoAchievement()
    {
        // 튜토리얼에서는 업적이 안보이게
        if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Max)
            return;


        if (null != MBGlobal.Instance().m_MainFrame.m_goGoAchievement)
        {
            if (MBGlobal.Instance().m_MainFrame.m_memGoAchievement != null)
                MBGlobal.Instance().m_MainFrame.m_memGoAchievement.SetAchievement();
            MBGlobal.Instance().m_MainFrame.m_goGoAchievement.SetActive(true);

            MBGlobal.Instance().m_MainFrame.m_twGoAchievement.tweenFactor = 0f;
            MBGlobal.Instance().m_MainFrame.m_twGoAchievement.PlayForward();
            // A coroutine cannot be started on an inactive object, so in that case the button is
            // hidden at once rather than left showing.
            if (gameObject.activeInHierarchy)
            {
                // Stopping by name and restarting resets the timer, so repeated calls hide the
                // button one full duration after the last call.
                StopCoroutine("co_HideGoAchievement");
                StartCoroutine("co_HideGoAchievement");
            }
            else
            {
                MBGlobal.Instance().m_MainFrame.m_twGoAchievement.tweenFactor = 0f;
                MBGlobal.Instance().m_MainFrame.m_goGoAchievement.SetActive(false);
            }
        }

        // The flags are cleared even when the main frame has no shortcut button.
        s_ShowGoAchievement_MainMenu = false;
        s_ShowGoAchievement_Waitroom = false;
    }

    /// <summary>
    /// Shows the same shortcut in daily-bonus mode, only when the first monthly purchase entry has
    /// not collected its bonus today. It does nothing when the button is missing or the list is
    /// empty, and it logs an error and returns when the list is null.
    /// </summary>
    public void ShowGoDailyBonus()
    {
        if (null != MBGlobal.Instance().m_MainFrame.m_goGoAchievement)
        {
            List<FMMonthlyItemHistory> infoMoth = MBGlobal.Instance().mListMonthlyItemHistory;
            if (infoMoth == null)
            {
                Debug.LogError("-- 루비보상 노출 실패. 월 정액 구매 리스트 없음.");
                return;
            }
            
            if (infoMoth.Count > 0)
            {
                var infoItem = infoMoth[0];
                bool bRewardDay = true;
                // Both times are converted to local time, so "today" follows the device's calendar
                // day.
                System.DateTime dtGetBonus = MBUtil.ToDateTimeFromEpoch(infoItem.lBonusGetTime).ToLocalTime();
                System.DateTime dtNow = MBUtil.ToDateTimeFromNow().ToLocalTime();

                // A bonus counts as taken only when its time is positive and falls on today's
                // local year, month and day. A bonus taken at 23:50 yesterday leaves bRewardDay
                // false, and the shortcut is shown.
                if (infoItem.lBonusGetTime <= 0 || dtGetBonus.Year != dtNow.Year || dtGetBonus.Month != dtNow.Month || dtGetBonus.Day != dtNow.Day)
                {
                    bRewardDay = false;
                }
                else
                {
                    bRewardDay = true;
                }

                // 리워드를 안받았으면
                if (bRewardDay == false)
                {
                    if (MBGlobal.Instance().m_MainFrame.m_memGoAchievement != null)
                        MBGlobal.Instance().m_MainFrame.m_memGoAchievement.SetDailyBonus();
                    MBGlobal.Instance().m_MainFrame.m_goGoAchievement.SetActive(true);

                    MBGlobal.Instance().m_MainFrame.m_twGoAchievement.tweenFactor = 0f;
                    MBGlobal.Instance().m_MainFrame.m_twGoAchievement.PlayForward();
                    if (gameObject.activeInHierarchy)
                    {
                        StopCoroutine("co_HideGoAchievement");
                        StartCoroutine("co_HideGoAchievement");
                    }
                    else
                    {
                        if (null != MBGlobal.Instance().m_MainFrame.m_goGoAchievement)
                        {
                            MBGlobal.Instance().m_MainFrame.m_twGoAchievement.tweenFactor = 0f;
                            MBGlobal.Instance().m_MainFrame.m_goGoAchievement.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits for the button tween's duration, read when the coroutine starts, then resets the tween
    /// and hides the button if it still exists.
    /// </summary>
    IEnumerator co_HideGoAchievement()
    {
        yield return new WaitForSeconds(MBGlobal.Instance().m_MainFrame.m_twGoAchievement.duration);
        if (null != MBGlobal.Instance().m_MainFrame.m_goGoAchievement)
        {
            MBGlobal.Instance().m_MainFrame.m_twGoAchievement.tweenFactor = 0f;
            MBGlobal.Instance().m_MainFrame.m_goGoAchievement.SetActive(false);
        }
    }
}
