/*
 * Runs the friend-point gift box popup: it shows how many boxes the player holds, picks a bronze,
 * silver or gold box from the number of friends, and plays the box-opening sequence for a reward.
 * Start reads the player singleton, finds its child widgets by hierarchy path, and draws the grade
 * boxes and guide. OpenGiftBox plays the open animation and, after a one-second delay, sets
 * m_nStateBox to 2 and clears isAnimating. OnClickedNormal then resets the box to idle or empty.
 * While isAnimating is set, CloseStart refuses to close the popup, and the diamond change
 * subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBGiftPopup : MBPopupLayer
{
	/// <summary>
	/// Resource path used to load this popup: the popup folder constant joined with the prefab
	/// name.
	/// </summary>
	public static string StateName = string.Format( "{0}{1}" , MBResConst.UI_POPUP_PATH , "Popup_FriendPoint");
	[HeaderAttribute("[MBGiftPopup]")]
	public GameObject m_objNormalButton;
	public GameObject m_objPremiumButton;
	public GameObject m_objPremiumGemButton;
    [SerializeField]
	private MBUIBinder m_UiBinderFriendPoint;
	private UILabel m_BT_label;

	public List<GameObject> m_toolTipGroup = new List<GameObject>();
    public UISprite[] m_bigBox_top = new UISprite[2];
    public UISprite[] m_bigBox_bottom = new UISprite[2];
    public List<GameObject> m_smallBoxGroup = new List<GameObject>();
    public List<GameObject> m_tagGroup = new List<GameObject>();

    private Animator m_aniGiftBox;
    private Animator m_aniBGCharacter;
    private UISprite m_sprRewardItemIcon;
    private UILabel m_lbRewardItemCount;
    /// <summary>
    /// Box interaction state: 2 is set by the delayed callback in OpenGiftBox once the open
    /// animation has had time to finish, and OnClickedNormal resets it to 0; while it is 1,
    /// OnClickedNormal does nothing.
    /// </summary>
    private int m_nStateBox;
    private GameObject m_goGiftBoxEff;
    private UILabel m_lgRewardPosText;

    public GameObject m_objGuide;
    public UILabel m_guideLabel;
    public GameObject m_objGuideNew;
    public UILabel m_guideLabelNew;
    public UILabel m_friendCnt;

    public GameObject m_selectSmallBox;
    public GameObject m_emptyBigBox;
    public GameObject m_normalBigBox;

    private MBFriendPointRewardData.eGrade m_rewardGrade;
    private MBRewardInfo m_reward;
    /// <summary>
    /// True from the start of OpenGiftBox until its delayed callback runs; CloseStart checks it so
    /// the popup cannot close mid-animation.
    /// </summary>
    private bool isAnimating = false;
    protected override void Start()
    {
        base.Start();
        this.isAnimating = false;
        // Subscribes to diamond changes and immediately refreshes the button colours; this must be
        // undone in OnDestroy so the player singleton stops calling into a destroyed popup.
        SetUserData();

        // These lookups depend on exact child paths in the prefab; if a path is renamed, Find
        // returns null and GetComponent throws here.
        this.m_BT_label = gameObject.transform.Find("BtnContent/Contents/btnNormal/gift_text/text_number").GetComponent<UILabel>();
        this.m_BT_label.text = MBUserInfo.Instance.nGiftBox.ToString();
        this.m_sprRewardItemIcon = gameObject.transform.Find("BtnContent/Contents/btnNormal/box_big/reward").GetComponent<UISprite>();
        this.m_lbRewardItemCount = gameObject.transform.Find("BtnContent/Contents/btnNormal/box_big/reward/reward_text").GetComponent<UILabel>();
        this.m_aniGiftBox = gameObject.transform.Find("BtnContent/Contents/btnNormal").GetComponent<Animator>();
        this.m_goGiftBoxEff = gameObject.transform.Find("BtnContent/Contents/btnNormal/box_small/eff").gameObject;
        this.m_lgRewardPosText = gameObject.transform.Find("BtnContent/Contents/btnNormal/reward_post_text").GetComponent<UILabel>();
        // With at least one box, the idle loop and glow effect play; with none, the animator is
        // switched off so the box stays still.
        if (MBUserInfo.Instance.nGiftBox >0)
        {
            this.m_aniGiftBox.Play("FriendPoint_box_idle_ani");
            this.m_goGiftBoxEff.SetActive(true);
        }
        else
        {
            // OpenGiftBox turns the animator back on before playing the open animation.
            m_aniGiftBox.enabled = false;
            this.m_goGiftBoxEff.SetActive(false);
        }


        // The guide record is keyed by user ID and written at once, so the new-player guide
        // appears only on the first opening for that account.
        bool isFirst = !MBUserInfo.Instance.GiftGuideRecord.HasRecord(MBUserInfo.Instance.strUID);
        if (isFirst)
        {
            MBUserInfo.Instance.GiftGuideRecord.Record(MBUserInfo.Instance.strUID);

            this.m_objGuide.SetActive(false);
            this.m_objGuideNew.SetActive(true);
            this.m_guideLabelNew.text = MBText.text_giftbox_guide_new2;
        }
        else
        {
            this.m_objGuide.SetActive(false);
            this.m_objGuideNew.SetActive(false);
        }

        var cnt = GetFriendCount();
        this.m_rewardGrade = GetRewardGrade(cnt);
        // The label is the friend count with a localized suffix appended, for example 25 followed
        // by the counter text.
        this.m_friendCnt.text = cnt + MBText.text_friendCounter;
        SetSmallBoxes(m_rewardGrade);
        SetBigBox(m_rewardGrade);
        CloseToolTipAll();
    }

    /// <summary>
    /// Maps the friend count to a box grade: 40 or more gives gold, 20 to 39 gives silver, and
    /// anything lower (including 0) gives bronze; for example 25 friends yields silver.
    /// </summary>
    private MBFriendPointRewardData.eGrade GetRewardGrade(int friendCnt)
    {
        if (friendCnt >= 40)
        {
            return MBFriendPointRewardData.eGrade.kGold;
        }
        else if (friendCnt >= 20)
        {
            return MBFriendPointRewardData.eGrade.kSilver;
        }
        else
        {
            return MBFriendPointRewardData.eGrade.kBronz;
        }
    }


    private void SetBigBox(MBFriendPointRewardData.eGrade grade)
    {
        // With no boxes left, the empty box replaces the normal one and no sprites are changed.
        if (MBUserInfo.Instance.nGiftBox < 1)
        {
            SetEmptyBigBox();
            return;
        }
        else
        {
            m_normalBigBox.SetActive(true);
            m_emptyBigBox.SetActive(false);
        }

        // Both sprites of each pair get the same name, so the two copies of the box lid and base
        // always match; any grade other than silver or gold falls back to bronze art.
        switch (grade)
        {
            case MBFriendPointRewardData.eGrade.kSilver:
                m_bigBox_top[0].spriteName = m_bigBox_top[1].spriteName = "img_box_silver_top";
                m_bigBox_bottom[0].spriteName = m_bigBox_bottom[1].spriteName = "img_box_silver_bottom";
                break;
            case MBFriendPointRewardData.eGrade.kGold:
                m_bigBox_top[0].spriteName = m_bigBox_top[1].spriteName = "img_box_gold_top";
                m_bigBox_bottom[0].spriteName = m_bigBox_bottom[1].spriteName = "img_box_gold_bottom";
                break;
            default:
                m_bigBox_top[0].spriteName = m_bigBox_top[1].spriteName = "img_box_bronze_top";
                m_bigBox_bottom[0].spriteName = m_bigBox_bottom[1].spriteName = "img_box_bronze_bottom";
                break;
        }
    }

    private void SetEmptyBigBox()
    {
        m_normalBigBox.SetActive(false);
        m_emptyBigBox.SetActive(true);
    }


    /// <summary>
    /// Uses the grade's integer value as an index into the three small boxes, tags and tooltips, so
    /// all three lists need at least three entries in bronze, silver, gold order.
    /// </summary>
    private void SetSmallBoxes(MBFriendPointRewardData.eGrade grade)
    {
        for (int i = 0; i < 3; ++i)
        {
            // Every box is first reset to unit scale so that a repeated call does not enlarge the
            // selected box again.
            m_smallBoxGroup[i].transform.localScale = Vector3.one;
            if (i == (int)grade)
            {
                m_smallBoxGroup[i].transform.localScale *= 1.2f;
                // The selection marker is moved under the chosen box and zeroed so it sits exactly
                // on it and scales with it.
                m_selectSmallBox.transform.parent = m_smallBoxGroup[i].transform;
                m_selectSmallBox.transform.localScale = Vector3.one;
                m_selectSmallBox.transform.localPosition = Vector3.zero;
            }

            // Tags show only on grades above the current one; for a grade value of 1, only the tag
            // at index 2 is active.
            m_tagGroup[i].SetActive(i > (int)grade);
        }
    }
    public void OnDestroy()
    {
        this.UnsetUserData();
    }

    void SetUserData()
    {
        MBUserInfo.Instance.nDiamond.m_onChangeDelegate += RefreshGem;
        this.RefreshGem(MBUserInfo.Instance.nDiamond.Val);
    }

    void UnsetUserData()
    {
        MBUserInfo.Instance.nDiamond.m_onChangeDelegate -= RefreshGem;
    }

    /// <summary>
    /// Button tints follow what the player can afford: the normal button needs 1 box, the premium
    /// button 5 boxes, and the gem button 10 diamonds; otherwise its default colour is set to its
    /// disabled colour.
    /// </summary>
    void UpdateInfo()
    {
        if (m_objNormalButton != null && m_objNormalButton.GetComponent<UIButton>() != null)
        {
            if (MBUserInfo.Instance.nGiftBox >= 1)
            {
                m_objNormalButton.GetComponent<UIButton>().defaultColor = Color.white;
            }
            else
            {
                m_objNormalButton.GetComponent<UIButton>().defaultColor = m_objNormalButton.GetComponent<UIButton>().disabledColor;
            }
        }
        if (m_objPremiumButton != null && m_objPremiumButton.GetComponent<UIButton>() != null)
        {
            if (MBUserInfo.Instance.nGiftBox >= 5)
            {
                m_objPremiumButton.GetComponent<UIButton>().defaultColor = Color.white;
            }
            else
            {
                m_objPremiumButton.GetComponent<UIButton>().defaultColor = m_objPremiumButton.GetComponent<UIButton>().disabledColor;
            }
        }

        if (m_objPremiumGemButton != null && m_objPremiumGemButton.GetComponent<UIButton>() != null)
        {
            if (MBUserInfo.Instance.nDiamond.Val >= 10)
            {
                m_objPremiumGemButton.GetComponent<UIButton>().defaultColor = Color.white;
            }
            else
            {
                m_objPremiumGemButton.GetComponent<UIButton>().defaultColor = m_objPremiumGemButton.GetComponent<UIButton>().disabledColor;
            }
        }

    }
    /// <summary>
    /// The new diamond amount is ignored, because UpdateInfo reads every value it needs from the
    /// player singleton.
    /// </summary>
    void RefreshGem(int amount)
    {
        UpdateInfo();
    }

	void RefreshFriendPoint(int nPoint)
	{
		// A maximum of zero would make the modulo below divide by zero, so nothing is drawn in
		// that case.
		if(0 == MBDesignData.friendPointMax)
		{
			return;
		}
		
		// Only the progress toward the next box is shown; with a maximum of 100, 250 points become
		// 50, so the label reads 50/100 and the slider is at 0.5.
		nPoint %= MBDesignData.friendPointMax;

		m_UiBinderFriendPoint.GetUI(0).GetComponent<UILabel>().text = nPoint.ToString() + "/" + MBDesignData.friendPointMax.ToString();
		// Exactly full progress wraps to 0, which hides the slider instead of showing an empty
		// bar.
		if(0 == nPoint)
		{
			m_UiBinderFriendPoint.GetUI(1).SetActive(false);
		}
		else
		{
			m_UiBinderFriendPoint.GetUI(1).SetActive(true);
			m_UiBinderFriendPoint.GetUI(1).GetComponent<UISlider>().value = (float)nPoint / MBDesignData.friendPointMax;
			
		}
		m_UiBinderFriendPoint.GetUI(2).GetComponent<UILabel>().text = MBUserInfo.Instance.nGiftBox.ToString();
			
		this.UpdateInfo();
	}

    /// <summary>
    /// Shows the reward on the box, starts the open animation, and defers the remaining steps by
    /// one second through two delayed callbacks; it also asks the server for the mail count because
    /// some rewards arrive by mail.
    /// </summary>
    private void OpenGiftBox(MBRewardInfo reward)
    {
        this.m_sprRewardItemIcon.spriteName = MBGlobal.GetRewardIconSpriteName(reward.itemType);
        // In-game money uses its own two-part amount format, and every other item type is shown as
        // a plain integer count.
        if(reward.itemType == MB_SHOP_TYPE_ITEM.INGAME_MONEY)
        {
            this.m_lbRewardItemCount.text = MBUtil.GetMoneyStringTwoLayer(reward.amount, false);
        }else{
            this.m_lbRewardItemCount.text = MBUtil.NumberXFormat((int)reward.amount);
        }
        this.m_BT_label.text = MBUserInfo.Instance.nGiftBox.ToString();
        // The animator may have been disabled in Start or by co_SetGiftBoxAniEnable, so it is
        // re-enabled before the animation plays.
        m_aniGiftBox.enabled = true;
        this.m_aniGiftBox.Play("FriendPoint_box_open_ani");
        this.isAnimating = true;

        //1. After playing the opening animation of the gift box, the reward receipt guide is invoked.
        MBGlobal.Instance().DelayFunc(1f, ()=>
            {
                // A reward that is sent by mail shows the notice text telling the player to check
                // their mailbox.
                if (reward.send_reward_mail > 0)
                {
                    m_lgRewardPosText.gameObject.SetActive(true);
                }
            });

        MBGlobal.Instance().DelayFunc(1f, ()=>
            {
                // The popup may already be destroyed when the delay ends; Unity's null comparison
                // catches this, and the callback then stops before it touches the popup.
                if(null == this.m_lgRewardPosText)
                {
                    return;
                }
                this.m_nStateBox = 2;
                // Only rewards that are not mailed are added to the player's totals here; mailed
                // rewards are left for the mailbox to deliver.
                if (reward.send_reward_mail == 0)
                {
                    this.m_lgRewardPosText.gameObject.SetActive(false);
                    this._SetReward(reward);
                }
                else
                {
                    this.m_lgRewardPosText.gameObject.SetActive(true);
                }

                // Clearing this flag lets the popup close again.
                this.isAnimating = false;
            }
        );

        MBGlobal.Instance().m_MainFrame.StartCoroutine( MBNetworkHTTP.Instance().RequestFuncTotalMailCount(null));
    }
    public void PlayGetSound(int index)
    {
        MBUtil.PlayRewardSound(m_reward.itemType);
    }

    /// <summary>
    /// Waits until the end of the frame before switching the animator, so the current frame
    /// finishes with the animator state it already has.
    /// </summary>
    IEnumerator co_SetGiftBoxAniEnable(bool bEnable)
    {
        yield return new WaitForEndOfFrame();

        this.m_aniGiftBox.enabled = bEnable;
    }
    /// <summary>
    /// Handles a tap on the box; it only does something after an opening has reached state 2.
    /// </summary>
    public void OnClickedNormal()
    {
        if (m_nStateBox == 1)
        {
            return;
        }

        //2. You will have the option to receive the reward.
        if (m_nStateBox == 2)
        {
            this.m_nStateBox = 0;
            // The animator is rewound before the next state is chosen, so the box does not keep
            // showing its opened pose.
            m_aniGiftBox.playbackTime = 0f;
            m_aniGiftBox.StopPlayback();
            if (MBUserInfo.Instance.nGiftBox > 0)
            {
                this.m_aniGiftBox.Play("FriendPoint_box_idle_ani");
                m_goGiftBoxEff.SetActive(true);
            }else
            {
                // When the last box has been used, the empty box is shown and the animator is
                // switched off one frame later.
                SetEmptyBigBox();
                StartCoroutine( co_SetGiftBoxAniEnable(false));
                m_goGiftBoxEff.SetActive(false);
            }

            m_lgRewardPosText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Adds a locally granted reward to the matching player total and refreshes the top bar; item
    /// types other than these four change nothing.
    /// </summary>
    private void _SetReward(MBRewardInfo reward)
    {
        switch (reward.itemType)
        {
            case MB_SHOP_TYPE_ITEM.GOLD:
                // Amounts are truncated to int for the integer totals; only in-game money keeps
                // the full value.
                MBUserInfo.Instance.nGold.Val += (int)reward.amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            case MB_SHOP_TYPE_ITEM.DIAMOND:
                MBUserInfo.Instance.nDiamond.Val += (int)reward.amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            case MB_SHOP_TYPE_ITEM.FRIENDPOINT:
                MBUserInfo.Instance.nFriendPoint.Val += (int)reward.amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
                MBUserInfo.Instance.dGame_Money += reward.amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
        }
    }

    /// <summary>
    /// Counts the friend ranking entries loaded from the game server, leaving out the current
    /// player's own entry; it returns 0 if the table has not been loaded.
    /// </summary>
    int GetFriendCount()
    {
        var cnt = 0;
        if (LeaderBoardForKakao.FriendRanksGameServer == null)
        {
            return 0;
        }
        var iter = LeaderBoardForKakao.FriendRanksGameServer.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.strUID != MBUserInfo.Instance.strUID)
            {
                ++cnt;
            }
        }

        return cnt;
    }

    #region NEW CODE
    /// <summary>
    /// Toggles the bronze tooltip: opening it first closes every tooltip, so at most one is visible
    /// at a time.
    /// </summary>
    public void OnClickedBronz()
    {
        var obj = m_toolTipGroup[0];
        if (!obj.activeInHierarchy)
        {
            CloseToolTipAll();
        }
        // When the tooltip was already visible, this call hides it, and the others are left as
        // they are.
        obj.SetActive(!obj.activeInHierarchy);
    }

    public void OnClickedSliver()
    {
        var obj = m_toolTipGroup[1];
        if (!obj.activeInHierarchy)
        {
            CloseToolTipAll();
        }
        obj.SetActive(!obj.activeInHierarchy);
    }

    public void OnClickedGold()
    {
        var obj = m_toolTipGroup[2];
        if (!obj.activeInHierarchy)
        {
            CloseToolTipAll();
        }
        obj.SetActive(!obj.activeInHierarchy);
    }

    /// <summary>
    /// Assumes the tooltip list has at least three entries.
    /// </summary>
    private void CloseToolTipAll()
    {
        for (int i = 0; i < 3; ++i)
        {
            m_toolTipGroup[i].SetActive(false);
        }
    }

    #endregion


    #region CLOSE

    /// <summary>
    /// Closing is ignored while the box animation is running, so the delayed callbacks in
    /// OpenGiftBox never find the popup half closed.
    /// </summary>
    public override void CloseStart()
    {
        if (this.isAnimating)
        {
            return;
        }
        base.CloseStart();
    }
    #endregion
}
