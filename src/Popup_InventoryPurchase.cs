/*
 * Popup layer that adds no members to MBPopupLayer.
 */
using UnityEngine;

public class Popup_InventoryPurchase : MBPopupLayer
{
}
