/*
 * Lists comeback friends who can be woken, counts selections against today's send limit, and sends
 * the wake-up request after a confirm. SendKakaoMessage handles a successful send: it messages
 * each sent friend that is still selected and removes every sent UID from
 * SocialExtension.ComebackFriendList. It then adds the sent count to the counters, clears the
 * selection and rebuilds the list. Selected users live in the parent popup's SelectedUserDic,
 * while the counters here change through SetTodayCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMLuckyBoxFriendList : MonoBehaviour
{
    public UILabel Explain1;
    public UILabel Explain2;
    public UILabel WakeUpBtnTitle;
    public UILabel TotalWakeUpCount;
    public UILabel TodayWakeUpCount;
    public UIButton WakeUpButton;
    public UIScrollView FriendScrollView;
    public GameObject TodayCountObj;
    public MBGridOptimized FriendGrid;

    /// <summary>
    /// m_nSelectedCount counts friends picked since the list was last reset. m_nTodayCount is
    /// today's sent count plus those picks, capped at the daily maximum.
    /// </summary>
    private int m_nSelectedCount;
    private int m_nTotalCount;
    private int m_nTodayCount;

    public int TotalCount { get { return m_nSelectedCount + m_nTodayCount; } }
    public int TodayCount { get { return m_nTodayCount; } }

    public void InitFriendList()
    {
        SetString();

        m_nTodayCount = SocialExtension.Instance.ComebackMsgTodaySendCount_Cur;
        // When today's sends already equal the maximum, the button shows the max text. Otherwise
        // it shows a count of zero. The button stays disabled until something is selected.
        var stringValue = m_nTodayCount == SocialExtension.Instance.ComebackMsgTodaySendCount_Max ? MBText.event_201803_event2_max_count : string.Format(MBText.event_201803_event2_count_btn, 0);
        // The grey (85,85,85) colour is the disabled look. SetTodayCount switches it to brown once
        // the selection is non-empty.
        MBUtil.SetTextMultiLabel(WakeUpBtnTitle, stringValue, Color.white, new Color32(85, 85, 85, 255));
        WakeUpButton.isEnabled = false;

        TotalWakeUpCount.text = string.Format(MBText.event_201803_event2_count, SocialExtension.Instance.GetReaminWakeCount(), SocialExtension.Instance.RewardBoxBaseCount);
        TodayWakeUpCount.text = string.Format(MBText.event_201803_event2_today_count, m_nTodayCount, SocialExtension.Instance.ComebackMsgTodaySendCount_Max);

        // The grid is rebuilt with one row per comeback friend, and row i carries friend index i.
        // OnElementDetailUpdate fills a row when it is displayed.
        FriendGrid.RemoveAll();
        FriendGrid.OnElementDetailUpdate = OnElementDetailUpdate;

        for (int i = 0; i < SocialExtension.Instance.ComebackFriendList.Count; i++)
        {
            FriendGrid.InsertObject(i, 0);
            FriendGrid.SetObject(i, 0, i);
        }
        FriendGrid.resetPosAll();
        FriendScrollView.ResetPosition();

        // Rebinds the shared close button so that closing returns to the info panel instead of
        // closing the popup.
        EventDelegate.Set(gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().CloseButton.onClick, OnClickClose);
    }

    /// <summary>
    /// Example with today 4 and max 5: +1 gives selected 1 and today 5, enables the button and
    /// labels it 1. Another +1 gives selected 2 and today 6, which is clamped to 5, and the button
    /// is left untouched.
    /// </summary>
    public void SetTodayCount(int nValue)
    {
        m_nSelectedCount += nValue;
        m_nTodayCount += nValue;
        if (m_nTodayCount > SocialExtension.Instance.ComebackMsgTodaySendCount_Max)
        {
            m_nTodayCount = SocialExtension.Instance.ComebackMsgTodaySendCount_Max;
        }
        else
        {
            WakeUpButton.isEnabled = m_nSelectedCount > 0;
            var stringValue = string.Empty;
            if (!WakeUpButton.isEnabled)
            {
                stringValue = string.Format(MBText.event_201803_event2_count_btn, 0);
                MBUtil.SetTextMultiLabel(WakeUpBtnTitle, stringValue, Color.white, new Color32(85, 85, 85, 255));
            }
            else
            {
                stringValue = string.Format(MBText.event_201803_event2_count_btn, m_nSelectedCount);
                MBUtil.SetTextMultiLabel(WakeUpBtnTitle, stringValue, Color.white, new Color32(118, 64, 16, 255));
            }
        }
    }

    /// <summary>
    /// Clears the selection and shows the info panel again. InitEventInfo there rebinds the close
    /// button to close the whole popup.
    /// </summary>
    public void OnClickClose()
    {
        m_nSelectedCount = 0;
        gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().SelectedUserDic.Clear();
        gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().EventInfo.gameObject.SetActive(true);
        gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().EventInfo.InitEventInfo();
        gameObject.SetActive(false);
    }

    public void OnClickWakeUp()
    {
        var stringValue = string.Format(MBText.event_201803_event2_send, m_nSelectedCount);
        var popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, stringValue);
        popup.m_onBtn0 = OnClickWakeUpConfirm;
    }

    /// <summary>
    /// Collects the UIDs of the selected friends and starts the request on m_MainFrame, so it
    /// survives this panel being hidden.
    /// </summary>
    public void OnClickWakeUpConfirm()
    {
        var selectedFriend = gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().SelectedUserDic;
        var selectedUID = new List<string>();
        foreach (var userData in selectedFriend)
        {
            selectedUID.Add(userData.Key);
        }

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncComebackMsg(selectedUID));
    }

    /// <summary>
    /// A UID in _uIDList is messaged only if it is still in the selection. Every listed UID is
    /// removed from the comeback list either way.
    /// </summary>
    public void SendKakaoMessage(List<string> _uIDList, int nBoxCount)
    {
        var selectedUserDic = gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().SelectedUserDic;
        for (int i = 0; i < _uIDList.Count; i++)
        {
            if (selectedUserDic.ContainsKey(_uIDList[i]))
            {
                var userData = selectedUserDic[_uIDList[i]];
                Kakao3.SendGameMessage(Kakao3.eGameMsg.GameMsg_ComeBack, userData, null);
            }
        }

        var newFriendList = new List<SocialUser>();
        for (int i = 0; i < SocialExtension.Instance.ComebackFriendList.Count; i++)
        {
            var userData = SocialExtension.Instance.ComebackFriendList[i];
            if (!_uIDList.Contains(userData.UID))
            {
                newFriendList.Add(userData);
            }
        }
        SocialExtension.Instance.ComebackFriendList = newFriendList;

        m_nSelectedCount = 0;
        selectedUserDic.Clear();
        // The full list count is added to both today's and the total send counters. The friend
        // list is then rebuilt from the updated values.
        SocialExtension.Instance.ComebackMsgTodaySendCount_Cur += _uIDList.Count;
        SocialExtension.Instance.ComebackMsgTotalSendCount_Cur += _uIDList.Count;
        m_nTodayCount = SocialExtension.Instance.ComebackMsgTodaySendCount_Cur;
        var stringValue = string.Format(MBText.event_201803_event2_send_success, _uIDList.Count, m_nTodayCount, SocialExtension.Instance.ComebackMsgTodaySendCount_Max);
        MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, stringValue);
        InitFriendList();
    }

    /// <summary>
    /// _nInfoIndex is the friend index stored by SetObject. The selection state is read from the
    /// parent dictionary, so reused elements show the correct selection.
    /// </summary>
    void OnElementDetailUpdate(int _nInfoIndex, int _nType, GameObject _obj, int _nObjIndex)
    {
        var component = _obj.GetComponent<SelectInviteFriendElement>();
        var bIsContains = gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().IsFriendContains(SocialExtension.Instance.ComebackFriendList[_nInfoIndex].UID);
        component.SetData(SocialExtension.Instance.ComebackFriendList[_nInfoIndex], bIsContains);
        EventDelegate.Set(component.FriendButton.onClick, component.OnClickWakUpSelect);
    }

    /// <summary>
    /// Both explanation labels are built from the reward rules: the number of friends to wake and
    /// the number of boxes granted.
    /// </summary>
    void SetString()
    {
        Explain1.text = string.Format("잠자는 친구 {0}명 깨울 때마다", SocialExtension.Instance.RewardBoxBaseCount);
        Explain2.text = string.Format("{0}개 지급", SocialExtension.Instance.RewardBoxProvideCount);
    }
}
