/// <summary>
/// Item types of the entries in a reward list ("type").
/// </summary>
public enum MB_ITEM_TYPE
{
    // Beads received for sending a friend energy; the bead item type of the shop.
    FRIEND_BEAD_SEND = MB_SHOP_TYPE_ITEM.MAGIC_BEAD,
}
