/*
 * Fills one reward cell with an icon and an amount label, both looked up by item type in the
 * global item type table. It then moves the icon and label to suit the size of the enclosing
 * adventure list item.
 */
using UnityEngine;

public class FMAdventureRewardItemInfo : MonoBehaviour
{
	public UILabel RewardValue;
	public UISprite RewardIcon;
	public GameObject RewardEffect;

	public void InitAdventureRewardItem(MB_SHOP_TYPE_ITEM _eRewardType, int _nRewardValue)
	{
		if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)_eRewardType) == true)
		{
			RewardIcon.spriteName = FMPackageIconData.GetIconSpriteNameById(MBGlobal.Instance().mDicItemTypeInfo[(int)_eRewardType].nIconID);
		}
		else
		{
			// For an unknown type the icon sprite is cleared and the label shows only the amount,
			// such as "x50". A known type puts its name on the line above the amount.
			RewardIcon.spriteName = string.Empty;
		}

		if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)_eRewardType) == true)
		{
			FMItemTypeInfo itemInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)_eRewardType];
			RewardValue.text = string.Format("{0}\nx{1}", itemInfo.strName, _nRewardValue);
		}
		else
		{
			RewardValue.text = string.Format("x{0}", _nRewardValue);
		}

		// Without an FMAdventureListItemInfo parent, or for any type other than Small or Big, the
		// icon and label keep their current positions.
		FMAdventureListItemInfo itemInfoClass = gameObject.GetComponentInParent<FMAdventureListItemInfo>();
		if( itemInfoClass != null )
		{
			if( itemInfoClass.Type == (int)FMAdventureListItemInfo.FM_AdventureType.Small )
			{
				RewardIcon.transform.localPosition = new Vector3( 0, 1 );
				RewardValue.transform.localPosition = new Vector3( 0, -56 );
			}
			else if( itemInfoClass.Type == (int)FMAdventureListItemInfo.FM_AdventureType.Big )
			{
				RewardIcon.transform.localPosition = new Vector3( 0, -13 );
				RewardValue.transform.localPosition = new Vector3( 0, -103 );
			}
		}
	}

}
