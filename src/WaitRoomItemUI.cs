/*
 * Holds one wait-room shop item's UI references and button state, plus a coroutine that hides
 * finished effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaitRoomItemUI
{
    public MBShopItem m_shopItemInfo;
    public UIButton m_btnPurchase;
    public UILabel lbPrice;
    public UILabel lbPriceName;
    public Color cPriceOutline;
    public GameObject m_objDiableButton;
    public NcCurveAnimation m_effItemCard;
    public GameObject m_objItemAnim;
    public Animator m_animItemCard;
    public UISprite m_sprItem;
    public UISprite m_sprItemBg;
    public TweenScale m_tweenScale;
    public WAIT_ROOM_ITEM_BTN_STATE m_eButtonState = WAIT_ROOM_ITEM_BTN_STATE.eOpen;

    /// <summary>
    /// Yields a frame until IsEndAnimation is true, then deactivates the effect's object; it only
    /// advances when run as a coroutine.
    /// </summary>
    public IEnumerator NcCallback(NcEffectAniBehaviour ncAnim)
    {
        while (!ncAnim.IsEndAnimation())
            yield return null;
        ncAnim.gameObject.SetActive(false);
    }

}
