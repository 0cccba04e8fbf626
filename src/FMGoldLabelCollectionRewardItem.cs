/*
 * Shows one reward: the icon and name come from the item-type table when the type is listed there;
 * otherwise the icon is cleared and only the amount is shown.
 */
using UnityEngine;

public class FMGoldLabelCollectionRewardItem : MonoBehaviour
{
	public UILabel RewardValue;
	public UISprite RewardIcon;

	public void InitReward( MB_SHOP_TYPE_ITEM _eRewardType, int _nRewardValue )
	{
		if( MBGlobal.Instance().mDicItemTypeInfo.ContainsKey( (int)_eRewardType ) )
		{
			RewardIcon.spriteName = FMPackageIconData.GetIconSpriteNameById( MBGlobal.Instance().mDicItemTypeInfo[ (int)_eRewardType ].nIconID );
		}
		else
		{
			RewardIcon.spriteName = string.Empty;
		}

		if( MBGlobal.Instance().mDicItemTypeInfo.ContainsKey( (int)_eRewardType ) )
		{
			FMItemTypeInfo _info = MBGlobal.Instance().mDicItemTypeInfo[ (int)_eRewardType ];
			// An amount of 3 gives the name, a line break and "x3"; an unlisted type shows just
			// "x3".
			RewardValue.text = string.Format( "{0}\nx{1}", _info.strName, _nRewardValue );
		}
		else
		{
			RewardValue.text = string.Format( "x{0}", _nRewardValue );
		}
	}
}
