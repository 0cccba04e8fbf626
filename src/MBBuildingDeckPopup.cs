/*
 * Popup layer type with no members beyond those of MBPopupLayer.
 */
using UnityEngine;

public class MBBuildingDeckPopup : MBPopupLayer {

}
