/*
 * Shows one reward in a season pass slot. The icon and name come from the global item type table
 * keyed by the reward type; when the type is missing, the icon is empty and only the count is
 * shown. InitRewardItem also greys the label when the enclosing pass item is covered, while
 * InitPassGuideItem splits name and count into two labels with no completion state.
 */
using UnityEngine;

public class FMSeasonPassRewardItem : MonoBehaviour
{
    public UILabel RewardValue = null; //이름 x/갯수
    public UILabel RewardName = null; //이름 x/갯수
    public UISprite RewardIcon = null; //이미지

    public void InitRewardItem(MB_SHOP_TYPE_ITEM _eRewardType, int _nRewardValue)
    {
        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)_eRewardType))
        {
            RewardIcon.spriteName = FMPackageIconData.GetIconSpriteNameById(MBGlobal.Instance().mDicItemTypeInfo[(int)_eRewardType].nIconID);
        }
        else
        {
            RewardIcon.spriteName = string.Empty;
        }

        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)_eRewardType))
        {
            FMItemTypeInfo _itemInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)_eRewardType];
            // Example: a type named N with value 500 gives two lines, N and x500.
            RewardValue.text = string.Format("{0}\nx{1}", _itemInfo.strName, _nRewardValue);
        }
        else
        {
            RewardValue.text = string.Format("x{0}", _nRewardValue);
        }

        // Only slots inside an FMSeasonPassItem are tinted; an enabled cover counts as complete
        // and greys the label to 111, 111, 111.
        if (gameObject.GetComponentInParent<FMSeasonPassItem>() != null)
        {
            bool isComplete = gameObject.GetComponentInParent<FMSeasonPassItem>().DisableCover.enabled;
            RewardValue.color = isComplete ? MBUtil.ColorBy256(111, 111, 111) : Color.white;
        }
    }

    //튜토리얼 리워드. 무엇을 받을 지는 알려주지만 완료 체크는 없음.
    public void InitPassGuideItem(MB_SHOP_TYPE_ITEM _eRewardType, int _nRewardValue)
    {
        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)_eRewardType))
        {
            RewardIcon.spriteName = FMPackageIconData.GetIconSpriteNameById(MBGlobal.Instance().mDicItemTypeInfo[(int)_eRewardType].nIconID);
        }
        else
        {
            RewardIcon.spriteName = string.Empty;
        }

        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)_eRewardType))
        {
            FMItemTypeInfo _itemInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)_eRewardType];
            RewardName.text = _itemInfo.strName;
        }
        else
        {
            RewardName.text = string.Empty;
        }
        // The count is shown whether or not the type is known.
        RewardValue.text = string.Format("x{0}", _nRewardValue);
    }
}
