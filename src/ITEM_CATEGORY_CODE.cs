/// <summary>
/// Item type codes of reward items (MB_SHOP_TYPE_ITEM numbers).
/// </summary>
public enum ITEM_CATEGORY_CODE
{
    ITEM_CODE_GOLD = (int)MB_SHOP_TYPE_ITEM.GOLD,
}
