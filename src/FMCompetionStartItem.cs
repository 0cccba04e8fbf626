/*
 * Represents one selectable start item in the competition scene. SetItem copies the price and id
 * from a shop item and picks a card image and skill description by id, and SetPrice then draws the
 * currency icon and colours the price by what the player can afford. The currently chosen item id
 * lives in FMStartItemManager: clicking toggles it there and informs the competition scene.
 * SetCheckVisible keeps bCheckItem and the check mark in step.
 */
using UnityEngine;

public class FMCompetionStartItem : MonoBehaviour
{
	public MB_SHOP_TYPE_PRICE GetPriceType()
	{
		return this.m_priceType;
	}

	public double GetPrice()
	{
		return this.m_dPrice;
	}

	public int GetItemId()
	{
		return this.m_nItemId;
	}

	public bool GetCheckItem()
	{
		return this.bCheckItem;
	}

	public string GetItemInfo()
	{
		return this.m_strItemInfo;
	}

	/// <summary>
	/// Resets the visuals and clears the item id to 0 before the entry is reused.
	/// </summary>
	public void Init()
	{
		if (this.m_sprItemImg != null)
		{
			this.m_sprItemImg.gameObject.SetActive(true);
		}
		if (this.m_objCheck != null)
		{
			this.m_objCheck.SetActive(false);
		}
		if (this.m_objPrice != null)
		{
			this.m_objPrice.SetActive(true);
		}
		this.m_nItemId = 0;
	}

	public void SetPrice()
	{
		string empty = string.Empty;
		// Only DIAMOND and GOLD have icons. Any other price type leaves the sprite name empty.
		switch (this.m_priceType)
		{
		case MB_SHOP_TYPE_PRICE.DIAMOND:
			empty = "icon_ruby";
			break;
		case MB_SHOP_TYPE_PRICE.GOLD:
			empty = "icon_con";
			break;
		}
		if (this.m_sprPriceIcon != null)
		{
			this.m_sprPriceIcon.spriteName = empty;
		}
		if (this.m_labelPrice != null)
		{
			// White when the player's balance covers the price, red when it does not.
			if (this.CheckBuyItem())
			{
				this.m_labelPrice.color = new Color(1f, 1f, 1f);
			}
			else
			{
				this.m_labelPrice.color = new Color(1f, 0f, 0f);
			}
			this.m_labelPrice.text = this.m_dPrice.ToString();
		}
	}

	public void SetItem(MBShopItem _shopItemInfo)
	{
		if (_shopItemInfo == null)
		{
			return;
		}
		int nID = _shopItemInfo.nID;
		this.m_priceType = _shopItemInfo.eTypePrice;
		this.m_dPrice = _shopItemInfo.dPrice;
		this.m_nItemId = nID;
		// Unknown ids fall back to skill 1003 with no image. For example, nID 19005 selects skill
		// 1005 and img_card_control.
		int id = 1003;
		string spriteName = string.Empty;
		switch (nID)
		{
		case 19003:
			id = 1003;
			spriteName = "img_card_world";
			break;
		case 19005:
			id = 1005;
			spriteName = "img_card_control";
			break;
		case 19007:
			id = 1007;
			spriteName = "img_card_double";
			break;
		}
		MBSkillData buildingSkillByID = MBSkillData.GetBuildingSkillByID(id);
		this.m_strItemInfo = buildingSkillByID.strInfo;
		if (this.m_sprItemImg != null)
		{
			this.m_sprItemImg.spriteName = spriteName;
		}
		// Restores the check mark when this item is already the manager's selected item and is
		// still affordable.
		if (this.m_nItemId == FMStartItemManager.Instance().GetItemIdCom() && this.CheckBuyItem())
		{
			this.SetCheckVisible(true);
		}
	}

	/// <summary>
	/// Compares the balance in the item's own currency with the price. For any other price type the
	/// balance counts as 0, so only a price of 0 or less passes.
	/// </summary>
	public bool CheckBuyItem()
	{
		bool result = true;
		int num = 0;
		switch (this.m_priceType)
		{
		case MB_SHOP_TYPE_PRICE.GOLD:
			num = MBUserInfo.Instance.nGold.Val;
			break;
		case MB_SHOP_TYPE_PRICE.DIAMOND:
			num = MBUserInfo.Instance.nDiamond.Val;
			break;
		}
		if ((double)num < this.m_dPrice)
		{
			result = false;
		}
		return result;
	}

	public void OnClickedItem()
	{
		// Clicking a checked item clears the selection to 0. Otherwise the item must be
		// affordable; if it is not, a shortage popup for the matching currency appears and the
		// selection is left unchanged.
		if (this.bCheckItem)
		{
			FMStartItemManager.Instance().SetItemIdCom(0);
		}
		else
		{
			if (!this.CheckBuyItem())
			{
				string strText = MBText.popup_none_text_gold;
				if (this.m_priceType == MB_SHOP_TYPE_PRICE.DIAMOND)
				{
					strText = MBText.popup_none_text_dia;
				}
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, strText, 2, eText_CommonDB.Shpoping_Failed, false, false, false);
				return;
			}
			FMStartItemManager.Instance().SetItemIdCom(this.m_nItemId);
		}
		// The scene is told about the click only while the competition scene is current. It
		// receives this item's id even when the click deselects it.
		if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._030_COMPETITION)
		{
			Scene030Competition scene030Competition = MBUtil.GetScene030Competition();
			if (scene030Competition != null)
			{
				scene030Competition.OnclickedStartItem(this.m_nItemId);
			}
		}
	}

	public void SetCheckVisible(bool _bVisible)
	{
		this.bCheckItem = _bVisible;
		if (this.m_objCheck != null)
		{
			this.m_objCheck.SetActive(_bVisible);
		}
	}

	public UISprite m_sprItemImg;

	public GameObject m_objCheck;

	public GameObject m_objPrice;

	public UISprite m_sprPriceIcon;

	public UILabel m_labelPrice;

	private MB_SHOP_TYPE_PRICE m_priceType;

	private double m_dPrice;

	private int m_nItemId;

	private string m_strItemInfo;

	/// <summary>
	/// Set only through SetCheckVisible. It decides whether the next click deselects or selects the
	/// item.
	/// </summary>
	private bool bCheckItem;
}
