/// <summary>
/// Server retcodes of a purchase. 9000 to 9004 reject the store receipt outright (FMIAPManager
/// confirms those purchases, as it does 1061).
/// </summary>
public enum eHTTP_RESULT_CODE
{
    NET_ERROR_INAPP_ALREADY_BUYED = 1061,

    NET_ERROR_BAD_REQUEST = 9000,
    NET_ERROR_NOT_ENOUGH_PARAM = 9001,
    NET_ERROR_FAILDE_SIGNATURE = 9002,
    NET_ERROR_INVALID_PACKAGE_ITEM = 9003,
    NET_ERROR_INVALID_ITEM_ID = 9004,
    NET_ERROR_NOT_ENOUGH_SIGN = 9005,
    NET_ERROR_MONEY_SHOP_ALREADY_BUY = 9006,
}
