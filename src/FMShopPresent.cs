/*
 * Lets the player pick one game friend from a scrollable list and send them a shop item as a
 * present. Start gathers friends from the server friend-rank dictionary, sorts them and builds the
 * recycled grid, whose rows are filled by UpdateFriend. Tapping a row toggles the single selection
 * through SetCheckBox, which switches the profile and send panels between their on and off forms.
 * OnClickedSendPresent asks for confirmation, then hands the item and the friend's UID to the gem
 * store in free-shop builds or to the IAP manager otherwise. SetItem must run first to supply the
 * item and the store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMShopPresent : MBPopupLayer
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_ShopPresent";

	public UIScrollView m_friendScrollView;

	public MBGridOptimized m_InvitabelFriendsGrid;

	public UILabel m_lbSelectCount;

	/// <summary>
	/// Friends shown in the grid, in the order returned by GetPresentSortName; grid row indexes
	/// point into this list.
	/// </summary>
	private List<MBFriendInfo> m_appFriends;

	/// <summary>
	/// The chosen recipient, or null when none is chosen.
	/// </summary>
	private MBFriendInfo m_selectFriend;

	/// <summary>
	/// Check-mark object of the chosen row, so it can be unchecked when another friend is picked.
	/// </summary>
	private GameObject m_objSelect;

	private bool isResponseFuncSNSFriend;

	private MBBasicBtn2Popup m_alretPopup;

	private MBShopItem m_shopItem;

	public UILabel m_labelRubyCntOn;

	public UILabel m_labelRubyCntOff;

	public GameObject m_objSelectFriendOn;

	public UILabel m_labelNick;

	public UITexture m_textureImg;

	public GameObject m_objSelectFriendOff;

	public UILabel m_labelBonus;

	public GameObject m_goSendPresentOn;

	public GameObject m_goSendPresentOff;

	public UILabel m_labelPriceOn;

	public UILabel m_labelPriceOff;

	public ImageDownloader imgDownLoader;

	public MBUIStoreGem m_storeGem;

	/// <summary>
	/// Confirmation popup opened by OnClickedSendPresent, kept so the back key can close it.
	/// </summary>
	public MBBasicBtn2PopupWithInApp systemPop;

	/// <summary>
	/// Index in m_appFriends of the chosen row, -1 at start; UpdateFriend shows the check only on
	/// this row.
	/// </summary>
	private int nSelectIdx = -1;

	private List<SocialUser> m_selectFriends = new List<SocialUser>();

	public void SetItem(MBShopItem _item, MBUIStoreGem storeGem)
	{
		this.m_shopItem = _item;
		this.m_storeGem = storeGem;
		// With no item nothing is set, and the labels keep their earlier values.
		if (this.m_shopItem == null)
		{
			return;
		}
		this.m_labelBonus.gameObject.SetActive(this.m_shopItem.nCountBonus > 0);
		int num = 0;
		FMDayEvent byShopId = FMDayEvent.GetDayEventByShopId(_item.nID);
		// An active day event for this item adds its value to the bonus; for example, nCountBonus
		// 10 with an event value of 5 shows a bonus of 15.
		if (byShopId != null && byShopId.IsAvaible())
		{
			num = byShopId.Value;
		}
		int num2 = this.m_shopItem.nCountBonus + num;
		this.m_labelBonus.text = string.Format(MBText.ShopPresent_Bonus_txt, this.m_shopItem.nCount, num2);
		this.m_labelRubyCntOn.text = string.Format("x{0}", this.m_shopItem.nCount);
		this.m_labelRubyCntOff.text = string.Format("x{0}", this.m_shopItem.nCount);
		NativePluginManager.ProductInfo productInfo = InApp.GetProductInfo(this.m_shopItem.nID);
		// The store's localized price replaces the formatted nPrice when the store knows the
		// product.
		string text = MBUtil.NumberFormat(this.m_shopItem.nPrice);
		if (productInfo != null)
		{
			text = productInfo.strPrice;
		}
		MBUtil.SetTextMultiLabel(this.m_labelPriceOn, text);
		MBUtil.SetTextMultiLabel(this.m_labelPriceOff, text);
	}

	public override void OnBackground()
	{
		base.OnBackground();
	}

	protected override void Start()
	{
		MBTopInfomation.Instance.TopMenuControl(false, false, 0, false, true);
		// The selection is reset on each start, so no recipient carries over.
		this.m_selectFriend = null;
		this.nSelectIdx = -1;
		if (this.m_appFriends == null)
		{
			this.m_appFriends = new List<MBFriendInfo>();
		}
		else
		{
			this.m_appFriends.Clear();
		}
		// The friend list is rebuilt from the friend-rank dictionary each time the popup starts.
		Dictionary<string, MBFriendInfo>.Enumerator enumerator = LeaderBoardForKakao.FriendRanksGameServer.GetEnumerator();
		while (enumerator.MoveNext())
		{
			MBFriendInfo value = enumerator.Current.Value;
			this.m_appFriends.Add(value);
		}
		this.m_appFriends = MBUtil.GetPresentSortName(this.m_appFriends);
		base.Start();
		// The row callback is set before SetFriends builds the rows.
		this.m_InvitabelFriendsGrid.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(this.UpdateFriend);
		this.m_objSelectFriendOn.gameObject.SetActive(false);
		this.m_objSelectFriendOff.gameObject.SetActive(true);
		this.SetFriends();
	}

	private IEnumerator co_RequestFuncSNSFriend()
	{
		// The flag is false while the SNS friend request runs and true once it has finished.
		this.isResponseFuncSNSFriend = false;
		yield return base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends, null));
		this.isResponseFuncSNSFriend = true;
		yield break;
	}

	public override void OnClickedBackKey()
	{
		// The back key closes the top-most dialog first: the IAP manager's system popup, then the
		// gem store's, then this popup's confirmation, and only then this popup.
		if (FMIAPManager.Instance().SystemPopup != null && FMIAPManager.Instance().SystemPopup.gameObject.activeInHierarchy)
		{
			FMIAPManager.Instance().SystemPopup.CloseStart();
		}
		else if (this.m_storeGem.m_systemPopup != null)
		{
			this.m_storeGem.m_systemPopup.CloseStart();
		}
		else if (this.systemPop != null && this.systemPop.gameObject.activeInHierarchy)
		{
			this.systemPop.CloseStart();
		}
		else
		{
			this.CloseStart();
		}
	}

	public void OnClickClose()
	{
		this.CloseStart();
		MBTopInfomation.Instance.TopMenuControl(true, true, 0, false, false);
	}

	private void OnEnable()
	{
		if (this.m_friendScrollView != null)
		{
			this.m_friendScrollView.ResetPosition();
		}
	}

	private void SetFriends()
	{
		this.m_selectFriends.Clear();
		this.m_InvitabelFriendsGrid.RemoveAll();
		// One grid row is inserted per friend; row content comes from UpdateFriend.
		for (int i = 0; i < this.m_appFriends.Count; i++)
		{
			this.m_InvitabelFriendsGrid.InsertObject(i, 0, true, 0f);
		}
		this.m_InvitabelFriendsGrid.SetScroll(0, false, false, 5f, null);
		this.m_friendScrollView.ResetPosition();
		this.m_InvitabelFriendsGrid.resetPosAll();
	}

	private void UpdateFriend(int index, int type, GameObject obj)
	{
		// Rows beyond the end of the friend list are left untouched.
		if (this.m_appFriends.Count <= index)
		{
			return;
		}
		MBFriendInfo friendInfo = this.m_appFriends[index];
		SelectInviteFriendElement element = obj.GetComponent<SelectInviteFriendElement>();
		string userNickName = this.GetUserNickName(friendInfo, false);
		string profileURL = friendInfo.ProfileURL;
		element.m_downLoader.RequestProfileFromURLOrCache(element.m_profileTex, 128, 128, TextureFormat.RGB565, profileURL, null, true);
		element.m_favoriteFrame.SetActive(false);
		// Rows are reused while scrolling, so the check mark is set from nSelectIdx instead of
		// staying on the row.
		element.m_check.enabled = (index == this.nSelectIdx);
		element.m_nameLabel.text = userNickName;
		element.m_goRecommendTag.SetActive(false);
		element.m_goMessageBlockTag.enabled = false;
		// EventDelegate.Set replaces any earlier handler, so a reused row selects the friend it
		// now shows once its animation ends.
		EventDelegate.Set(element.m_inviteAni.onFinished, delegate
		{
			this.SetCheckBox(element.m_check, friendInfo, index);
		});
	}

	private void SetProfile(bool bVisible)
	{
		// Without a chosen friend the off panels show, even if bVisible was true.
		if (this.m_selectFriend == null)
		{
			bVisible = false;
		}
		// All four panels are hidden first, then exactly one on or off pair is shown.
		this.m_objSelectFriendOn.SetActive(false);
		this.m_objSelectFriendOff.SetActive(false);
		this.m_goSendPresentOn.SetActive(false);
		this.m_goSendPresentOff.SetActive(false);
		if (bVisible)
		{
			string profileURL = this.m_selectFriend.ProfileURL;
			this.imgDownLoader.RequestProfileFromURLOrCache(this.m_textureImg, 128, 128, TextureFormat.RGB565, profileURL, null, true);
			string userNickName = this.GetUserNickName(this.m_selectFriend, true);
			this.m_labelNick.text = userNickName;
			this.m_objSelectFriendOn.SetActive(true);
			this.m_goSendPresentOn.SetActive(true);
		}
		else
		{
			this.m_objSelectFriendOff.SetActive(true);
			this.m_goSendPresentOff.SetActive(true);
		}
	}

	private void SetCheckBox(UISprite checkMark, MBFriendInfo user, int nIdx)
	{
		// Three cases: with nothing chosen, this friend is selected; tapping the chosen friend
		// (same strUID) clears the choice; tapping another friend unchecks the old row and selects
		// the new one. Example: with A chosen, tapping B hides A's check, checks B and shows B's
		// profile.
		bool bVisible = false;
		if (this.m_selectFriend == null)
		{
			checkMark.enabled = true;
			this.m_selectFriend = user;
			this.nSelectIdx = nIdx;
			this.m_objSelect = checkMark.gameObject;
			bVisible = true;
		}
		else if (this.m_selectFriend.strUID == user.strUID)
		{
			this.m_selectFriend = null;
			checkMark.enabled = false;
			this.m_objSelect = null;
			bVisible = false;
		}
		else
		{
			UISprite prevCheckMark = (this.m_objSelect != null) ? this.m_objSelect.GetComponent<UISprite>() : null;
			if (prevCheckMark != null)
			{
				prevCheckMark.enabled = false;
			}
			this.m_selectFriend = user;
			checkMark.enabled = true;
			this.nSelectIdx = nIdx;
			this.m_objSelect = checkMark.gameObject;
			bVisible = true;
		}
		this.SetProfile(bVisible);
	}

	public string GetUserNickName(MBFriendInfo frinfo, bool bProfile = false)
	{
		string result = string.Empty;
		// Social users show their social nickname in the list and "original(social)" in the
		// profile; other users show the original nickname in both.
		if (MBUtil.IsSocialUser(frinfo))
		{
			if (!bProfile)
			{
				result = frinfo.socialInfo.NickName;
			}
			else
			{
				result = string.Format("{0}({1})", frinfo.strOriNickname, frinfo.socialInfo.NickName);
			}
		}
		else
		{
			result = frinfo.strOriNickname;
		}
		return result;
	}

	private void requestPresentItem()
	{
		IAPReceipt info = null;
		BuyItemResponse response = new BuyItemResponse();
		response.onDone = delegate(NetResponse result)
		{
		};
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncPresentItemWithIAP(this.m_shopItem, info, response, false, this.m_selectFriend.strUID));
	}

	public void OnClickedSendPresent()
	{
		// Without a chosen friend the button does nothing.
		if (this.m_selectFriend != null)
		{
			string userNickName = this.GetUserNickName(this.m_selectFriend, false);
			string strDesc = string.Format(MBText.ShopPresent_buy_txt, userNickName, MBUtil.GetRewardTypeString(this.m_shopItem.eTypeItem), this.m_shopItem.nCount);
			this.systemPop = MBUIStateManager.Instance.PushPopupBasic2BtnWithInApp(string.Empty, strDesc);
			// On confirm, free-shop builds ask the gem store to send the present directly;
			// otherwise the IAP manager runs the store purchase for the friend's UID.
			this.systemPop.m_onBtn0 = delegate
			{
				if (MBBuildSetting.IS_FREE_SHOP)
				{
					this.m_storeGem.RequestPresentItem(this.m_shopItem, null, null, this.m_selectFriend.strUID);
				}
				else
				{
					FMIAPManager.Instance().PresentRuby(this.m_shopItem, this.m_storeGem, null, this.m_selectFriend.strUID);
				}
			};
		}
	}

	public string GetUIDFromSocialUser(SocialUser socialUser)
	{
		// Returns the UID of the game friend whose social user ID matches, skipping friends with
		// no social info; returns "-1" when none matches.
		for (int i = 0; i < MBUserInfo.Instance.listGameFriends.Count; i++)
		{
			if (MBUserInfo.Instance.listGameFriends[i].socialInfo != null && MBUserInfo.Instance.listGameFriends[i].socialInfo.UserID.Equals(socialUser.UserID))
			{
				return MBUserInfo.Instance.listGameFriends[i].strUID;
			}
		}
		return "-1";
	}
}
