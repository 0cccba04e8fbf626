/*
 * Runs the lucky box event's main panel. It shows the key and box counts with matching animator
 * states, plus the event period and reward rules read from SocialExtension. A box click goes to
 * one of three places, depending on what the player holds: the friend list, an invite prompt, or a
 * network request to open a box. SetReward stores and displays a reward, and OnClickRewardConfirm
 * later applies it, so SetReward must run first. This panel shares the parent
 * FMLuckyBoxEventPopup's close button with the friend list, and each panel rebinds that button
 * when it is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

public class FMLuckyBoxEventInfo : MonoBehaviour
{
    public UILabel KeyCount;
    public UILabel BoxCount;
    public UILabel KeyExplain;
    public UILabel BoxExplain;
    public UILabel EventDate;
    public UILabel RewardCount;
    public UILabel MailExplain;
    public UISprite RewardIcon;
    public UIButton RewardConfirmButton;
    public Animator LuckyBoxAnim;
    public Animator KeyAnim;
    public Animator RewardBoxAnim;
    public GameObject RewardTooltipObj;
    public GameObject RewardBGObj;

    /// <summary>
    /// Starts empty, so a confirm before any SetReward adds no currency. SetReward replaces it with
    /// the caller's dictionary reference.
    /// </summary>
    private Dictionary<MB_SHOP_TYPE_ITEM, int> m_rewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>();

    private JSONNode m_rewardJson;

    public void InitEventInfo()
    {
        var socialExtension = SocialExtension.Instance;
        RefreshKeyBoxCount();
        var sb = new StringBuilder();
        // Minutes, and the end hour, are zero-padded to two digits (a minute of 7 prints as 07).
        // The [dab79e]…[-] markup colours the time part of each date.
        sb.AppendFormat("{0}/{1} [dab79e]{2}:{3:d2}[-] ~ {4}/{5} [dab79e]{6:d2}:{7:d2}[-]", socialExtension.LuckyBoxStartDate.Month
            , socialExtension.LuckyBoxStartDate.Day, socialExtension.LuckyBoxStartDate.Hour, socialExtension.LuckyBoxStartDate.Minute
            , socialExtension.LuckyBoxEndDate.Month, socialExtension.LuckyBoxEndDate.Day, socialExtension.LuckyBoxEndDate.Hour, socialExtension.LuckyBoxEndDate.Minute);
        EventDate.text = sb.ToString();
        // Setting Length to 0 empties the builder so the next text can reuse it.
        sb.Length = 0;
        sb.AppendFormat("친구 1명 초대 할 때마다,\n[ffea00]럭키박스 열쇠 {0}개 지급!", socialExtension.RewardKeyPerFriend);
        MBUtil.SetTextMultiLabel(KeyExplain, sb.ToString());
        sb.Length = 0;
        // RewardBoxBaseCount is the number of friends to wake, and RewardBoxProvideCount is the
        // number of boxes granted for doing so.
        sb.AppendFormat("잠자는 친구 {0}명 깨울 때 마다,\n[ffea00]럭키 박스 {1}개 지급!", socialExtension.RewardBoxBaseCount, socialExtension.RewardBoxProvideCount);
        MBUtil.SetTextMultiLabel(BoxExplain, sb.ToString());
        // Set replaces any handler the friend list bound to the shared close button, so closing
        // from this panel closes the whole popup.
        EventDelegate.Set(gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().CloseButton.onClick, gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().OnClickClose);
    }

    /// <summary>
    /// Key and box counters are handled separately. Zero shows the 'none' text and fires the 'none'
    /// trigger, a positive count shows the formatted quantity and fires 'idle', and a negative
    /// count leaves the label and animator unchanged.
    /// </summary>
    public void RefreshKeyBoxCount()
    {
        var socialExtension = SocialExtension.Instance;
        var sb = new StringBuilder();
        if (socialExtension.LuckyBoxKeyCount == 0)
        {
            KeyCount.text = MBText.event_201803_event1_none_text;
            KeyAnim.SetTrigger("none");
        }
        else if (socialExtension.LuckyBoxKeyCount > 0)
        {
            KeyCount.text = sb.AppendFormat(MBText.unit_quantity, socialExtension.LuckyBoxKeyCount).ToString();
            KeyAnim.SetTrigger("idle");
        }
        if (socialExtension.LuckyBoxCount == 0)
        {
            BoxCount.text = MBText.event_201803_event2_none_text;
            LuckyBoxAnim.SetTrigger("none");
        }
        else if (socialExtension.LuckyBoxCount > 0)
        {
            // The builder may still hold the key text, so it is cleared before the box count is
            // formatted.
            sb.Length = 0;
            BoxCount.text = sb.AppendFormat(MBText.unit_quantity, socialExtension.LuckyBoxCount).ToString();
            LuckyBoxAnim.SetTrigger("idle");
        }
    }

    /// <summary>
    /// Each loop pass overwrites the same icon and label. With several entries, only the last one
    /// enumerated stays visible.
    /// </summary>
    public void SetReward(Dictionary<MB_SHOP_TYPE_ITEM, int> _rewardDic, JSONNode _json)
    {
        m_rewardDic = _rewardDic;
        m_rewardJson = _json;
        // The mail notice is shown only when the response's is_send_mail equals 1.
        MailExplain.enabled = _json["is_send_mail"].AsInt == 1;
        foreach (var element in _rewardDic)
        {
            if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)element.Key))
            {
                RewardIcon.spriteName = FMPackageIconData.GetIconSpriteNameById(MBGlobal.Instance().mDicItemTypeInfo[(int)element.Key].nIconID);
                var stringValue = string.Empty;
                var itemInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)element.Key];
                // Currencies use text_reward_get1 with the amount before the name. Any other item
                // uses text_reward_get2 with the name first.
                if (element.Key == MB_SHOP_TYPE_ITEM.GOLD || element.Key == MB_SHOP_TYPE_ITEM.DIAMOND || element.Key == MB_SHOP_TYPE_ITEM.INGAME_MONEY)
                {
                    stringValue = string.Format(MBText.text_reward_get1, element.Value, itemInfo.strName);
                }
                else
                {
                    stringValue = string.Format(MBText.text_reward_get2, itemInfo.strName, element.Value);
                }
                MBUtil.SetTextMultiLabel(RewardCount, stringValue);
            }
            else
            {
                // If the item type has no entry in mDicItemTypeInfo, the icon and text are
                // blanked.
                RewardIcon.spriteName = string.Empty;
                MBUtil.SetTextMultiLabel(RewardCount, string.Empty);
            }
        }
        RewardBGObj.SetActive(true);
        RewardBoxAnim.SetTrigger("reward");
        MBSoundManager.Instance().PlayOneEffect("luckybox_use");
    }

    /// <summary>
    /// Checks run in order: no boxes opens the friend list, where friends can be woken to earn
    /// boxes. Boxes but no keys shows an invite prompt. Only when both counts are non-zero is the
    /// open request started.
    /// </summary>
    public void OnClickLuckyBox()
    {
        if (SocialExtension.Instance.LuckyBoxCount == 0)
        {
            OnClickFriendList();
        }
        else if (SocialExtension.Instance.LuckyBoxKeyCount == 0)
        {
            var popup = MBUIStateManager.Instance.PushPopupBasic2Btn(string.Empty, MBText.event_201803_invite_friend, MBText.event_201803_invite_btn, MBText.button_Cancel, true, false);
            // The prompt's first button hides this popup and opens the invite screen.
            popup.m_onBtn0 = OnClickInvite;
        }
        else
        {
            // The coroutine runs on m_MainFrame rather than this component, so it keeps running if
            // this panel is deactivated.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncOpenLuckyBox());
        }
    }

    /// <summary>
    /// Hides the whole event popup before opening the invite friends screen. OnClickInviteConfirm
    /// does the same.
    /// </summary>
    public void OnClickInvite()
    {
        gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().gameObject.SetActive(false);

        MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends(-1, null, false);
    }

    public void OnClickInviteConfirm()
    {
        gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().gameObject.SetActive(false);

        MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends(-1, null, false);
    }

    public void OnClickFriendList()
    {
        // With no comeback friends, only a notice is shown and the panel stays as it is.
        if (SocialExtension.Instance.ComebackFriendList.Count == 0)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.event_201803_null_friend);
            return;
        }
        gameObject.SetActive(false);
        gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().FriendList.gameObject.SetActive(true);
        gameObject.GetComponentInParent<FMLuckyBoxEventPopup>().FriendList.InitFriendList();
    }

    public void OnClickRewardTooltip()
    {
        RewardTooltipObj.SetActive(!RewardTooltipObj.activeSelf);
    }

    /// <summary>
    /// Only diamonds, gold and in-game money are added to the local user values. Other item types
    /// are not applied here.
    /// </summary>
    public void OnClickRewardConfirm()
    {
        foreach (var element in m_rewardDic)
        {
            if (element.Key == MB_SHOP_TYPE_ITEM.DIAMOND)
            {
                MBUserInfo.Instance.nDiamond.Val += element.Value;
            }
            else if (element.Key == MB_SHOP_TYPE_ITEM.GOLD)
            {
                MBUserInfo.Instance.nGold.Val += element.Value;
            }
            else if (element.Key == MB_SHOP_TYPE_ITEM.INGAME_MONEY)
            {
                MBUserInfo.Instance.dGame_Money += element.Value;
                MBTopInfomation.Instance.UpdateUI();
            }
        }
        // Uses the JSON saved by SetReward. After confirming, the reward visuals are hidden and
        // the counts are redrawn.
        MBNetworkHTTP.Instance().ParseAchievementTicker(m_rewardJson);
        RewardBoxAnim.SetTrigger("idle");
        RewardBGObj.SetActive(false);
        RewardConfirmButton.gameObject.SetActive(false);
        RefreshKeyBoxCount();
    }
}
