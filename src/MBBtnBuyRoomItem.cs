/*
 * Sells a random buff card for gold and animates the card turning over to show the buff that was
 * drawn. SetItemInfo shows the price and, given a nonzero item, the card face. OnClickBuyItem
 * checks the player's gold and asks the wait-room scene to send the purchase. ChangeRandomItem
 * then stores the new item, plays the flip and disables both buttons. Update drives the timing
 * from there: the card face changes after 0.25 s, an effect appears after 0.4 s, and the buttons
 * come back after 0.6 s.
 */
using UnityEngine;

public class MBBtnBuyRoomItem : MBPopupLayer
{
    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_BuyRoomItem");

    public UILabel m_label_ItemPrice;

    public GameObject m_objBuffCard;

    MBShopItem m_shopInfo;

    /// <summary>
    /// Holds the buff still waiting to be shown; zero means nothing is pending.
    /// </summary>
    int m_nRandomItem = 0;
    bool m_bIsFlipping = false;
    bool m_bEffect = false;
    /// <summary>
    /// Seconds since the flip started, counted only while m_bIsFlipping is set.
    /// </summary>
    float m_fTurnover = 0.0f;

    public UIButton m_closeButton;
    public UIButton m_buyButton;

    public void SetItemInfo(MBShopItem _info, int nRandomItem)
    {
        m_label_ItemPrice.text = MBUtil.GetCommaNumber(_info.nPrice);
        m_nRandomItem = nRandomItem;
        if (m_nRandomItem != 0)
        {
            SetRandomBuff();
        }
        // Stopping the animation and clearing both flags leaves the card still when the popup is
        // reused.
        m_objBuffCard.GetComponent<Animation>().Stop();
        m_bIsFlipping = false;
        m_bEffect = false;

        m_shopInfo = _info;
    }

    void SetRandomBuff()
    {
        if (m_nRandomItem == 0)
        {
            return;
        }

        UITexture texBack = m_objBuffCard.transform.Find("back").GetComponent<UITexture>();
        UISprite spriteImg = m_objBuffCard.transform.Find("Img").GetComponent<UISprite>();
        UILabel labelName = m_objBuffCard.transform.Find("Name").GetComponent<UILabel>();

        if (texBack == null || spriteImg == null || labelName == null)
        {
            return;
        }
        
        texBack.enabled = false;
        spriteImg.enabled = true;

        // Building skill IDs are offset by 1000. For example, random item 5 looks up skill 1005.
        MBSkillData info = MBSkillData.GetBuildingSkillByID(1000 + m_nRandomItem);
        if(info != null)
        {
            spriteImg.spriteName = info.strImg;
            labelName.text = MBSkillData.GetBuildingSkillByID(1000 + m_nRandomItem).strName;

            // The description text goes into the first child of the root, and the retry-purchase
            // text into the second.
            GameObject objTextDesc_01 = m_objRoot.transform.GetChild(0).Find("Edit_2").gameObject;
            if (objTextDesc_01 != null)
            {
                MBNGUIUtil.SetLabelText(objTextDesc_01, info.strInfo);
            }


            GameObject objTextDesc_02 = m_objRoot.transform.GetChild(1).Find("textPrice2").gameObject;
            if (objTextDesc_02 != null)
            {
                MBNGUIUtil.SetLabelText(objTextDesc_02, MBText.retry_buy_item);
            }
        }


        MBSoundManager.Instance().PlayOneShot("get_card", 1.0f);

        // Turning the card to 180 degrees on Y shows its face side.
        m_objBuffCard.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

        // Clearing the pending item means the per-frame check in Update calls this only once for
        // each flip.
        m_nRandomItem = 0;
    }

    public void OnClickBuyItem()
    {
        // Purchases are ignored while the flip animation is running.
        if (m_bIsFlipping)
        {
            return;
        }

        // The purchase request to the wait-room scene is sent only from the success callback of
        // the gold check.
        MBUtil.CheckForBuy(MB_SHOP_TYPE_PRICE.GOLD, m_shopInfo.nPrice, delegate()
        {
            Scene012WaitRoom root = MBUtil.GetScene012WaitRoom();
            root.SendBuyRandomItem();
        }, null, null);
    }

    void SetButtonEnable(bool bEnable)
    {
        // The close button's enabled state decides the current state. Returning early stops the
        // colour scaling below from being applied twice.
        if (m_closeButton.enabled == bEnable)
        {
            return;
        }

        if (bEnable)
        {
            m_closeButton.SetState(UIButtonColor.State.Normal, true);
            m_buyButton.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            m_closeButton.SetState(UIButtonColor.State.Disabled, true);
            m_buyButton.SetState(UIButtonColor.State.Disabled, true);
        }
        
        for (int i = 0; i < m_buyButton.transform.childCount; ++i)
        {
            // Each child of the buy button is halved in brightness when disabled and doubled when
            // enabled. For example, a red value of 0.8 becomes 0.4 and then returns to 0.8. Alpha
            // is kept.
            Color colorOri = MBWidgetUtil.GetColor(m_buyButton.transform.GetChild(i).gameObject);
            
            if(bEnable)
            {
                colorOri = new Color(colorOri.r * 2.0f, colorOri.g * 2.0f, colorOri.b * 2.0f, colorOri.a);
            }
            else
            {
                colorOri = new Color(colorOri.r / 2.0f, colorOri.g / 2.0f, colorOri.b / 2.0f, colorOri.a);
            }

            MBWidgetUtil.SetColor(m_buyButton.transform.GetChild(i).gameObject, colorOri);
        }

        m_closeButton.GetComponent<BoxCollider>().enabled = bEnable;
        m_buyButton.GetComponent<BoxCollider>().enabled = bEnable;

        m_closeButton.enabled = bEnable;
        m_buyButton.enabled = bEnable;
    }

    public void ChangeRandomItem(int nRandomItem)
    {
        m_nRandomItem = nRandomItem;

        Animation ani = m_objBuffCard.GetComponent<Animation>();
        // The card clip is set to play once, so the flip does not loop.
        ani["card"].wrapMode = WrapMode.Once;
        ani.Play("card");

        MBUtil.LoadPrefabOrigTransform(MBResConst.effects_common + "/Card_Ani_03", m_objBuffCard, true, 1);

        // Setting the flag starts the timer in Update, which later calls SetButtonEnable(true).
        m_bIsFlipping = true;

        SetButtonEnable(false);

    }

    

    protected override void Update()
    {
        base.Update();

        if (m_bIsFlipping)
        {
            m_fTurnover += Time.deltaTime;
            // m_bEffect makes the effect spawn only once for each flip.
            if (m_fTurnover > 0.4f && m_bEffect == false)
            {
                m_bEffect = true;
                GameObject objEffect = MBUtil.LoadPrefabOrigTransform(string.Format("{0}/buildingcard123", MBResConst.effects_common), m_objBuffCard, true, 1);
                objEffect.transform.rotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            }
            // Once past 0.25 s, this branch takes the frame while a buff is pending. The 0.6 s
            // finish is checked only after SetRandomBuff has cleared the pending item.
            if (m_fTurnover > 0.25f && m_nRandomItem > 0)
            {
                SetRandomBuff();
            }
            else if (m_fTurnover > 0.6f)
            {
                // Resetting the timer and both flags gets the popup ready for the next flip.
                m_fTurnover = 0.0f;
                m_bIsFlipping = false;
                m_bEffect = false;

                SetButtonEnable(true);
            }
        }
    }

    public void ClosePopup()
    {
        CloseStart();
    }
}
