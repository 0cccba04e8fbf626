/*
 * Drives one reward node of a season pass track: InitPassItem takes a tier's data and sets the
 * node's colours, marks, cover and shown reward, and caches the tier, base point and title for
 * later clicks. OnClickItem reads that cached state and either starts a grade or pass reward
 * request, opens a list of reached pass rewards, or offers to buy the pass. Each request callback
 * opens a reward popup and stores it in m_rewardPopup, whose OK button calls a confirm handler
 * that closes that same popup and lowers the wait room's reward count by one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FMSeasonPassItem : MonoBehaviour
{
    public UILabel Score;

    public UISprite Background;
    public UISprite Border1;
    public UISprite Border2;
    public UISprite Flare;
    public UISprite DisableCover;
    public UISprite CompleteMark;
    public UISprite ScoreLine;
    public UISprite SeasonPassMark;

    public UIButton RewardButton;
    public Animator IconAnim;
    public GameObject RewardableMark;
    public GameObject LockMark;

    public FMSeasonPassRewardItem RewardItem;

    #region Private Variable
    /// <summary>
    /// Group title passed in by the list control, shown in the reward popup's subtitle after a
    /// successful claim.
    /// </summary>
    string m_strTierTitle = string.Empty;
    SeasonTierInfo m_tierInfo;

    /// <summary>
    /// Both flags are set only by InitPassItem and read by OnClickItem, so clicks before
    /// initialisation see false for both.
    /// </summary>
    bool m_bRewardComplete = false;
    bool m_bRewardable = false;
    /// <summary>
    /// Set only inside a reward request callback; the confirm handlers use it, so they must not run
    /// before a claim popup has opened.
    /// </summary>
    MBBasicBtnPopupWithIcon m_rewardPopup = null;
    #endregion

    /// <summary>
    /// Score where this tier's group begins; subtracted from the tier score so labels show points
    /// within the group.
    /// </summary>
    private int m_nBasePoint;

    public int BasePoint
    {
        get { return m_nBasePoint; }
    }

    public string TierTitle
    {
        get { return m_strTierTitle; }
    }

    public SeasonTierInfo TierInfo
    {
        get { return m_tierInfo; }
    }

    public void InitPassItem(int _nInfoIndex, int _nBaseScore, string _strTierTitle, SeasonTierInfo _stTierInfo)
    {
        m_tierInfo = _stTierInfo;
        m_nBasePoint = _nBaseScore;
        m_strTierTitle = _strTierTitle;

        // Shows the score relative to the group start, e.g. tier score 1500 with base 1000
        // displays "500".
        Score.text = (_stTierInfo.Score - _nBaseScore).ToString();

        // Pass rewards and grade rewards get separate colour and sprite sets so the two tracks can
        // be told apart.
        Background.color = _stTierInfo.IsPassReward ? MBUtil.ColorBy256(28f, 94f, 79f, 255f) : MBUtil.ColorBy256(43f, 81f, 134f, 255f);
        Border1.spriteName = _stTierInfo.IsPassReward ? "img_bubble_04" : "img_bubble_03";
        Border2.color = _stTierInfo.IsPassReward ? MBUtil.ColorBy256(137f, 241f, 222f, 255f) : MBUtil.ColorBy256(181f, 215f, 247f, 255f);
        Flare.color = _stTierInfo.IsPassReward ? MBUtil.ColorBy256(104f, 226f, 185f, 255f) : MBUtil.ColorBy256(137f, 206f, 246f, 255f);

        // Either completed flag counts as claimed, since one node is either a grade or a pass
        // reward.
        m_bRewardComplete = _stTierInfo.IsGradeRewardComplete || _stTierInfo.IsPassRewardComplete;
        // Reachable once the user's season total meets the tier score, e.g. 1500 is reachable at
        // exactly 1500 points.
        m_bRewardable = _stTierInfo.Score <= MBUserInfo.Instance.SeasonPass.UserTotalPoint;

        CompleteMark.enabled = m_bRewardComplete;

        RewardableMark.SetActive(!m_bRewardComplete && m_bRewardable == true);

        // A pass reward that is reachable still shows the claimable mark only while the user holds
        // a pass ticket.
        if (RewardableMark.activeSelf == true)
        {
            if (_stTierInfo.IsPassReward == true)
                RewardableMark.SetActive(MBUserInfo.Instance.SeasonPass.HasPassTicket);
        }

        // The grey cover is shown only when the node is neither claimable nor already claimed.
        DisableCover.enabled = !RewardableMark.activeSelf && !CompleteMark.enabled;
        IconAnim.enabled = RewardableMark.activeSelf;

        if (LockMark != null)
            LockMark.SetActive(_stTierInfo.IsPassReward && !MBUserInfo.Instance.SeasonPass.HasPassTicket);

        SeasonPassMark.enabled = !LockMark.activeSelf && _stTierInfo.IsPassReward == true && MBUserInfo.Instance.SeasonPass.HasPassTicket == true;

        // Only the first entry of ShowRewardDic is shown, because the loop breaks after one pass;
        // an empty dictionary leaves RewardItem as it was.
        foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> togo in _stTierInfo.ShowRewardDic)
        {
            RewardItem.InitRewardItem(togo.Key, togo.Value);
            break;
        }
    }

    public void OnClickItem()
    {
        // Clicks do nothing until the season pass tutorial has been completed.
        if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.SeasonPass) == false)
            return;

        // 그레이드 보상은 획득한 점수보다 낮지 않으면 선택 불가
        if (m_tierInfo.IsPassReward == false)
        {
            if (m_bRewardable == false && MBUserInfo.Instance.SeasonPass.UserTotalPoint < m_tierInfo.Score)
                return;
        }

        string rPath = string.Format("{0}Popup_SeasonPass2", MBResConst.UI_POPUP_PATH);

        // The open season pass popup gives the parent for reward popups and the buy handler below.
        FMSeasonPassPopup refreshPopup = MBUIStateManager.Instance.GetLoadedPopup(rPath) as FMSeasonPassPopup;

        // Already claimed nodes ignore the click.
        if (m_bRewardComplete == false)
        {
            // 그레이드 보상으로 바로 보상 요청
            if (m_tierInfo.IsPassReward == false && m_bRewardable == true)
            {
                SendGradeReward(refreshPopup.transform);
            }
            // 패스 보상으로 바로 보상 요청
            else if (m_tierInfo.IsPassReward == true && m_bRewardable == true && MBUserInfo.Instance.SeasonPass.HasPassTicket == true)
            {
                SendPassReward(refreshPopup.transform);
            }
            // 패스 보상 선택 불가능 (패스 티켓 미보유)
            else if (m_tierInfo.IsPassReward == true && MBUserInfo.Instance.SeasonPass.HasPassTicket == false)
            {
                // Without a ticket, collect every pass reward in any group whose score the user
                // has already reached, to show what the pass would unlock.
                Dictionary<int, List<SeasonTierInfo>> dic = MBUserInfo.Instance.SeasonPass.SeasonTierGroupDic;

                int nScore = MBUserInfo.Instance.SeasonPass.UserTotalPoint;

                List<SeasonTierInfo> infoList = new List<SeasonTierInfo>();

                foreach (KeyValuePair<int, List<SeasonTierInfo>> togo in dic)
                {
                    // A group is skipped when the user has not reached its first tier, e.g. 1200
                    // points skips a group starting at 2000 but checks a group with tiers 1000 and
                    // 1500, adding only 1000.
                    if (nScore >= togo.Value[0].Score)
                    {
                        for (int i = 0; i < togo.Value.Count; ++i)
                        {
                            if (nScore >= togo.Value[i].Score)
                            {
                                if (togo.Value[i].IsPassReward == true)
                                    infoList.Add(togo.Value[i]);
                            }
                        }
                    }
                }

                // If some pass rewards are already reached they are listed under the wait room's
                // UIRoot; otherwise a yes/no popup offers the pass, and yes calls the season pass
                // popup's buy handler.
                if (infoList.Count > 0)
                {
                    Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();

                    if (scene != null)
                    {
                        Transform parent = scene.GetComponentInChildren<UIRoot>().transform;

                        MBUIStateManager.Instance.PushSeasonPassItemPopup(parent, infoList);
                    }
                }
                else
                {
                    MBBasicBtn2Popup btn2Popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, MBText.seasonpass_buy_text, true);

                    btn2Popup.m_onBtn0 = refreshPopup.OnClickBuySeasonPass;
                }
            }
        }
    }

    /// <summary>
    /// Runs from the OK button of the grade reward popup.
    /// </summary>
    public void OnClickGradeRewardConfirm()
    {
        // 보상 완료 후 UI처리
        m_rewardPopup.OnClickedClose();

        MBUtil.GetScene040WaitRoom().RefreshPassRewardCount(-1);
    }

    public void OnClickPassRewardConfirm()
    {
        // 보상 완료 후 UI처리
        m_rewardPopup.OnClickedClose();

        MBUtil.GetScene040WaitRoom().RefreshPassRewardCount(-1);
    }

    void SendGradeReward(Transform _parent)
    {
        // Sends the current month, tier id and grade type; the callback builds a subtitle from the
        // relative score and group title, opens the reward popup, and replaces its OK handlers
        // with the grade confirm handler.
        StartCoroutine(MBNetworkHTTP.Instance().RequestSeasonPassReward(DateTime.Now.Month, m_tierInfo.TierID, SEASON_REWARD_TYPE.SEASON_REWARD_TYPE_GRADE,
               new NetResponse(delegate (NetResponse result)
               {
                   string strSubTitle = string.Format(MBText.season_reward_text, (m_tierInfo.Score - m_nBasePoint), m_strTierTitle);

                   m_rewardPopup = MBUIStateManager.Instance.PushRewardSeasonPass(_parent, MBText.season_reward_title, strSubTitle, m_tierInfo.ShowRewardDic);

                   EventDelegate.Set(m_rewardPopup.m_OKButton.onClick, OnClickGradeRewardConfirm);
               })));
    }

    void SendPassReward(Transform _parent)
    {
        // Same flow as SendGradeReward but with the pass reward type, pass texts and the pass
        // confirm handler.
        StartCoroutine(MBNetworkHTTP.Instance().RequestSeasonPassReward(DateTime.Now.Month, m_tierInfo.TierID, SEASON_REWARD_TYPE.SEASON_REWARD_TYPE_PASS,
               new NetResponse(delegate (NetResponse result)
               {
                   string strSubTitle = string.Format(MBText.seasonpass_reward_text, (m_tierInfo.Score - m_nBasePoint), m_strTierTitle);

                   m_rewardPopup = MBUIStateManager.Instance.PushRewardSeasonPass(_parent, MBText.seasonpass_reward_title, strSubTitle, m_tierInfo.ShowRewardDic);

                   EventDelegate.Set(m_rewardPopup.m_OKButton.onClick, OnClickPassRewardConfirm);
               })));
    }
}
