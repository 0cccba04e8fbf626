/*
 * Fills one trophy-shop entry. It shows the name, how many times the player has already bought it
 * against its purchase limit, the price coloured by affordability and an icon. It then wires the
 * entry's button to the competition scene's purchase handler with this item's id. Purchase counts
 * come from the global trophy purchase history, and the icon comes from the global item type
 * table.
 */
using UnityEngine;

public class ElementCompetitionTrophyItem : MonoBehaviour
{
	public UISprite icon;

	public UILabel name;

	public UILabel contents;

	public UILabel price;

	public GameObject price_on;

	public GameObject price_off;

	public void SetData(MBShopItem shopItem)
	{
		MBUtil.SetTextLabel(this.name.gameObject, shopItem.strName);
		int num = 0;
		// Finds the first history entry for this item. num stays 0 if the item has never been
		// bought.
		for (int i = 0; i < MBGlobal.Instance().mListShopTrophyHistory.Count; i++)
		{
			if (MBGlobal.Instance().mListShopTrophyHistory[i].nID == shopItem.nID)
			{
				num = MBGlobal.Instance().mListShopTrophyHistory[i].nBuyCnt;
				break;
			}
		}
		// A limit of 0 means there is no purchase limit, so the entry always stays buyable.
		if (shopItem.nBuyLimitCoutn == 0)
		{
			MBUtil.SetTextLabel(this.contents.gameObject, MBText.shop_package_sub_unlimited);
			this.price_off.SetActive(false);
			this.price_on.SetActive(true);
		}
		else if (num >= shopItem.nBuyLimitCoutn)
		{
			MBUtil.SetTextLabel(this.contents.gameObject, string.Format(MBText.competition_shop_buy_count, shopItem.nBuyLimitCoutn, num, shopItem.nBuyLimitCoutn));
			this.price_off.SetActive(true);
			this.price_on.SetActive(false);
		}
		else
		{
			MBUtil.SetTextLabel(this.contents.gameObject, string.Format(MBText.competition_shop_buy_count, shopItem.nBuyLimitCoutn, num, shopItem.nBuyLimitCoutn));
			this.price_off.SetActive(false);
			this.price_on.SetActive(true);
		}
		MBUtil.SetTextMultiLabel(this.price, shopItem.nPrice.ToString());
		// The price label turns GoldRedTextColor when CheckForBuyV3 reports that the player cannot
		// cover dPrice in the item's currency. Otherwise it is yellow.
		if (!MBUtil.CheckForBuyV3(shopItem.eTypePrice, shopItem.dPrice))
		{
			MBWidgetUtil.SetColor(this.price.gameObject, MBConstUI.GoldRedTextColor);
		}
		else
		{
			MBWidgetUtil.SetColor(this.price.gameObject, new Color(1f, 0.8862745f, 0.1254902f));
		}
		this.SetItemIconImage(shopItem);
		Scene030Competition scene030Competition = MBUtil.GetScene030Competition();
		if (scene030Competition != null)
		{
			UIButton component = base.GetComponent<UIButton>();
			if (component != null)
			{
				// Clearing first stops a reused entry from keeping handlers from earlier SetData
				// calls, which would fire several purchases per click.
				component.onClick.Clear();
				// The handler is bound by method name on the scene. Parameter 0 carries this
				// item's nID, so the scene learns which item was clicked.
				EventDelegate eventDelegate = new EventDelegate(scene030Competition, "OnClickedBuyTrophyItem");
				EventDelegate.Parameter item = new EventDelegate.Parameter(shopItem.nID);
				eventDelegate.parameters[0] = item;
				EventDelegate.Add(component.onClick, eventDelegate);
			}
		}
	}

	/// <summary>
	/// Uses the icon from the item type table when the type is listed there, otherwise falls back
	/// to the reward icon for that type. A null item leaves the icon unchanged.
	/// </summary>
	private void SetItemIconImage(MBShopItem shopItem)
	{
		if (shopItem != null)
		{
			if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)shopItem.eTypeItem))
			{
				FMItemTypeInfo fmitemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)shopItem.eTypeItem];
				this.icon.spriteName = FMPackageIconData.GetIconSpriteNameById(fmitemTypeInfo.nIconID);
			}
			else
			{
				this.icon.spriteName = MBGlobal.GetRewardIconSpriteName(shopItem.eTypeItem);
			}
		}
	}
}
