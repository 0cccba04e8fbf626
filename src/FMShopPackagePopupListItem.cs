/*
 * Fills one reward slot of a package popup with the item type's icon, name and amount, plus an
 * event badge. If the item type is not yet in the global type table, it requests design data and
 * fills the slot again once the request ends.
 */
using System.Collections;
using UnityEngine;

public class FMShopPackagePopupListItem : MonoBehaviour
{
	public UILabel m_lbRewardTitle;

	public UILabel m_lbRewardCount;

	public UISprite m_sprRewardIcon;

	public GameObject m_eventIcon;

	public void SetData(FMPackageItemData data)
	{
		string text = string.Empty;
		string text2 = string.Empty;
		// For an unknown type the icon and name stay empty for now, and the coroutine calls
		// SetData again after the design data request.
		if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey(data.nItemType))
		{
			FMItemTypeInfo fMItemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[data.nItemType];
			if (fMItemTypeInfo != null)
			{
				text = FMPackageIconData.GetIconSpriteNameById(fMItemTypeInfo.nIconID);
				text2 = fMItemTypeInfo.strName;
			}
		}
		else
		{
			base.StartCoroutine(this.RequestFuncDesignDataAndSetData(data));
		}
		this.m_sprRewardIcon.spriteName = text;
		this.m_lbRewardTitle.text = text2;
		// Amounts for type 12 go through GetMoneyStringTwoLayer; all other types show as x
		// followed by the amount.
		if (data.nItemType == 12)
		{
			this.m_lbRewardCount.text = MBUtil.GetMoneyStringTwoLayer(data.dItemAmount, false);
		}
		else
		{
			this.m_lbRewardCount.text = "x" + data.dItemAmount;
		}
		if (this.m_eventIcon != null)
		{
			// The badge shows when the type is in Popup_StarPoint's item list, and its first
			// child's sprite follows the current StarPoint UI type.
			this.m_eventIcon.SetActive(Popup_StarPoint.m_itemList.ContainsKey(data.nItemType));
			if (this.m_eventIcon.transform.childCount > 0)
			{
				Transform child = this.m_eventIcon.transform.GetChild(0);
				if (child != null)
				{
					UISprite component = child.GetComponent<UISprite>();
					if (component != null)
					{
						if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eLandmark)
						{
							component.spriteName = "icon_sp";
						}
						else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eCharacter)
						{
							component.spriteName = "icon_sp_1";
						}
						else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eSkill)
						{
							component.spriteName = "icon_sp_2";
						}
					}
				}
			}
		}
	}

	private IEnumerator RequestFuncDesignDataAndSetData(FMPackageItemData data)
	{
		yield return base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDesignData(null));
		// Unity's overloaded null check skips the refill if the slot was destroyed during the
		// request.
		if (null != this)
		{
			this.SetData(data);
		}
		yield break;
	}
}
