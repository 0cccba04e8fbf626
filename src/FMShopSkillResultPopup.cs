/*
 * Shows the skills received from a skill-box purchase and can offer a repurchase of the same shop
 * item. SetData must run first: it stores the result list and the optional shop item, and it hides
 * both button groups. Tapping the box calls OnClickedBox, which starts co_CreateSkillListItem;
 * that coroutine plays the opening animation, shows either the repurchase price or the normal
 * buttons, and builds one icon per result through _CreateSkillListItem. A repurchase goes
 * OnClickedRepurchase → ConfirmPopup → RequestBuySkillItem, and a successful purchase pushes a new
 * result popup with the refreshed list. The buy history shared in MBGlobal decides whether
 * repurchase is still allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMShopSkillResultPopup : MBBasicBtn1Popup
{
	/// <summary>
	/// Prefab path of this popup under the UI popup folder.
	/// </summary>
	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_Shop_Skill"}";

    /// <summary>
    /// Start while the box is opening, End once the per-result delay scheduled in
    /// co_CreateSkillListItem has passed; read through GetState.
    /// </summary>
    public enum PopupState
    {
        Start,
        End
    }

    [Header("[ShopSkillResultPopup]")]

    public UIGrid m_grid;
    public Animator m_animBoxEffect;
    public BoxCollider m_colBoxEffect;
    public UISprite m_sprBag;
    public GameObject m_goNormal;
    public GameObject m_goRepurchase;

    [HideInInspector]
    public List<FMShopSkillListItem> m_listSkillItem = new List<FMShopSkillListItem>();

    /// <summary>
    /// Results shown by the box; a successful repurchase refills this same list in place before
    /// handing it to the next popup.
    /// </summary>
    private List<FMNationSkillServerData> m_listNationSkillBuyResult;

    /// <summary>
    /// Set at the start of the box coroutine so later box taps are ignored.
    /// </summary>
    private bool bAnimation = false;
    /// <summary>
    /// True whenever SetData got a shop item, which selects the repurchase branch when the box
    /// opens.
    /// </summary>
    private bool bRepurchase = false;
    private MBShopItem m_itemRepurchase = null;
    /// <summary>
    /// Time of the last repurchase tap, used to drop taps closer together than 0.2 s.
    /// </summary>
    private float realtimeSinceStartupLast = 0.0f;
    private MBBasicBtn2Popup m_systemPopup = null;

    public UISprite m_sprPriceType;
    public UILabel m_labelPrice;

    private bool isFreePack = false;

    [Header("[TagEvent]")]
    public Transform m_rootTagEvent;

    private PopupState popupState = PopupState.Start;
    public PopupState GetState()
    {
        return popupState;
    }

    public void SetData(List<FMNationSkillServerData> listNationSkillBuyResult, string strEffectName, MBShopItem shopItem = null, bool isFreePack = false)
    {
        // Base-class pop duration of 0.01 s; MBBasicBtn0Popup.UpdateScrollView uses half of it, so
        // a scroll refresh here fires after 0.005 s.
        m_fPopDuration = 0.01f;

        // Only the list references are removed here; no icon objects are destroyed by this call.
        m_listSkillItem.Clear();

        m_bDonClosePopup = true;
        popupState = PopupState.Start;
        m_sprBag.spriteName = strEffectName;
        m_itemRepurchase = shopItem;
        // Any non-null shop item enables repurchase; isPossibleItemBuy later decides whether its
        // button is shown.
        bRepurchase = (shopItem == null) ? false : true;
        this.isFreePack = isFreePack;

        // Both button groups stay hidden until the box is opened, and the box effect is shown so
        // it can be tapped.
        m_goNormal.SetActive(false);
        m_goRepurchase.SetActive(false);
        m_animBoxEffect.gameObject.SetActive(true);

        m_listNationSkillBuyResult = listNationSkillBuyResult;

        MBSoundManager.Instance().PlayOneShot("shop_skill_buy", 1);
    }

    IEnumerator co_CreateSkillListItem(List<FMNationSkillServerData> listNationSkillBuyResult)
    {
        bAnimation = true;

        // Rebind resets the Animator so the opening clip starts from its first frame even after an
        // earlier play.
        m_animBoxEffect.Rebind();
        m_animBoxEffect.Play("SkillBox_Effect_open_ani");

        // Waits 1.3 s of scaled time for the box animation before showing results.
        yield return new WaitForSeconds(1.3f);

        bool isFreeSkill = false;
        // End is reached 0.5 s per result after this point, e.g. 3 results → 1.5 s; an empty list
        // gives a delay of 0.
        float fDelayTime = 0.5f * listNationSkillBuyResult.Count;
        MBGlobal.Instance().DelayFunc(fDelayTime, () =>
        {
            popupState = PopupState.End;
        });

        if (MBGlobal.Instance().SkillTutoAction != null)
        {
            isFreeSkill = true;
        }

        // A pending SkillTutoAction marks this as the tutorial's free skill; the guide appears
        // only while the SkillScene tutorial is incomplete, and it is moved under the normal group
        // so it shows and hides with those buttons.
        if (isFreeSkill && MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.SkillScene) == false)
        {
            MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.SkillScene;
            GameObject goEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "EventGuide_new", gameObject, "EventGuide", true);
            if (goEventGuide != null)
            {
                goEventGuide.GetComponent<UIPanel>().depth = 20000;
            }
        
            FMEventGuide eventCmp = goEventGuide.GetComponent<FMEventGuide>();
            {
                eventCmp.SetAutoNextStep_Skill(SkillPart.SkillBase, 4, EventTutoBalloonType.RightDown
                    , null, new Vector3(439, 209), MBText.event_skill_step3_tch
                    , true, 0, UIBasicSprite.Flip.Nothing, 0.5f, Vector3.zero, true);

                eventCmp.InitTouchAction();
                eventCmp.SetTouchNextStep_Skill(SkillPart.SkillBase, 5, EventTutoBalloonType.RightDown
                    , null, new Vector3(182, -178), MBText.event_skill_step4_tch
                    , true, 0, UIBasicSprite.Flip.Horizontally, 0.5f, null, new Vector3(17.7f, -55.3f), false, true);
            }
            
            MBUtil.ChangeParent(goEventGuide, m_goNormal);
        }

        // Repurchase controls appear only for a repurchase that is not a free pack and is still
        // under its buy limit; every other case shows the normal buttons.
        if (bRepurchase)
        {
            if (!isFreePack && isPossibleItemBuy(m_itemRepurchase))
            {
                m_goRepurchase.SetActive(true);

                string strIcon = "";
                if (m_itemRepurchase.eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND)
                {
                    strIcon = "icon_ruby";
                }
                else
                {
                    strIcon = "icon_con";
                }
                // nPrice here holds the player's balance in the item's currency, not a price;
                // currency types other than DIAMOND and GOLD leave it at 0.
                int nPrice = 0;
                switch (m_itemRepurchase.eTypePrice)
                {
                    case MB_SHOP_TYPE_PRICE.DIAMOND:
                        strIcon = "icon_ruby";
                        nPrice = MBUserInfo.Instance.nDiamond.Val;
                        break;
                    case MB_SHOP_TYPE_PRICE.GOLD:
                        strIcon = "icon_con";
                        nPrice = MBUserInfo.Instance.nGold.Val;
                        break;
                }
                // Affordability colour: a balance of 100 gold against a price of 150 gives -50, so
                // the label turns red; a balance equal to the price stays white.
                if ((nPrice - m_itemRepurchase.nPrice) >= 0)
                {
                    m_labelPrice.color = Color.white;
                }
                else
                {
                    m_labelPrice.color = Color.red;
                }

                m_sprPriceType.spriteName = strIcon;
                m_sprPriceType.MakePixelPerfect();
                m_sprPriceType.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                // The icon is kept 71 wide, with its height following the sprite's aspect ratio.
                m_sprPriceType.width = 71;

                // Only item types from 14000 up to 14998 can carry a day-event sale price.
                if ((int)m_itemRepurchase.eTypeItem >= 14000 && (int)m_itemRepurchase.eTypeItem < 14999)
                {
                    FMDayEvent evt = FMDayEvent.GetDayEventByShopId(m_itemRepurchase.nID);
                    if (evt != null)
                    {
                        // The sale applies only to shop ID 14002 while the normal skill shop event
                        // is available, or to 14003 while the premium one is; then the sale tag
                        // gets the regular price and the label shows the event's Value.
                        if ((m_itemRepurchase.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) ||
                            (m_itemRepurchase.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
                        {
                            MBUtil.SetEventSalePrice(m_rootTagEvent, m_itemRepurchase.nPrice);

                            if (m_labelPrice != null)
                            {
                                MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(evt.Value));
                            }
                                
                            
                        }
                        else
                        {
                            MBUtil.HideEventSalePrice_SaleText(m_rootTagEvent);

                            if (m_labelPrice != null)
                            {
                                MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(m_itemRepurchase.nPrice));
                            }
                                
                        }
                    }
                    else
                    {
                        MBUtil.HideEventSalePrice_SaleText(m_rootTagEvent);

                        if (m_labelPrice != null)
                        {
                            MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(m_itemRepurchase.nPrice));
                        }
                            
                    }
                }
                else
                {
                    MBUtil.HideEventSalePrice_SaleText(m_rootTagEvent);

                    if (m_labelPrice != null)
                    {
                        MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(m_itemRepurchase.nPrice));
                    }
                        
                }
            }
            else
            {
                isFreePack = false;
                m_goNormal.SetActive(true);
            }
        }
        else
        {
            isFreePack = false;
            m_goNormal.SetActive(true);
        }


        // Icons are created in result order; a failed creation is logged and skipped, so
        // m_listSkillItem can hold fewer entries than the results.
        for (int i = 0; i < listNationSkillBuyResult.Count; ++i)
        {
            FMNationSkillServerData data = listNationSkillBuyResult[i];
            FMShopSkillListItem item = _CreateSkillListItem(data, i);
            if (null != item)
            {
                m_listSkillItem.Add(item);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Loads one SkillIcon prefab under the grid, fills it with one result and wires its click to
    /// OnClickedSkillInfo; it logs and returns null when the grid, the prefab or its component is
    /// missing.
    /// </summary>
    FMShopSkillListItem _CreateSkillListItem(FMNationSkillServerData data, int nIndex)
    {
        if (null == m_grid)
        {
            Debug.LogError("FMShopSkillResultPopup::_CreateSkillListItem(), null == m_grid");
            return null;
        }

        m_grid.enabled = true;

        GameObject goSkillListItem = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_POPUP_PATH + "SkillIcon", m_grid.gameObject, true, 1);
        if (null == goSkillListItem)
        {
            Debug.LogError("FMShopSkillResultPopup::_CreateSkillListItem(), null == goSkillListItem");
            return null;
        }

        FMShopSkillListItem item = goSkillListItem.GetComponent<FMShopSkillListItem>();
        if (null == item)
        {
            Debug.LogError("FMShopSkillResultPopup::_CreateSkillListItem(), null == item");
            return null;
        }

        // The reveal delay grows by 0.1 s per index (index 3 → 0.3 s); index 0 would give 0 and is
        // raised to 0.05 s.
        float delay = nIndex * 0.1f;
        if (delay <= 0)
            delay = 0.05f;

        item.Index = nIndex;
        item.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, data, this, false, 1f, true, delay);
        // The click is bound by method name, so renaming OnClickedSkillInfo unbinds it; the icon
        // itself is passed as the argument.
        item.AddOnClickEvent(this, "OnClickedSkillInfo", item, typeof(FMShopSkillListItem));
        item.SetWidgetDepth(50);
        return item;
    }


    public void OnClickedBox()
    {
        // The collider is disabled, and the coroutine sets bAnimation before its first yield, so
        // the box opens only once.
        if (!bAnimation)
        {
            MBSoundManager.Instance().PlayOneShot("shop_skill_box_touch", 1);

            m_colBoxEffect.enabled = false;
            StartCoroutine(co_CreateSkillListItem(m_listNationSkillBuyResult));
        }
    }

    public void OnClickedRepurchase()
    {
        // Taps at 0.00, 0.15 and 0.30 s: the second is ignored and moves the timestamp to 0.15, so
        // the third, 0.15 s later, is ignored too; a tap gets through only after a 0.2 s gap.
        if (Time.realtimeSinceStartup - realtimeSinceStartupLast < 0.2f)
        {
            realtimeSinceStartupLast = Time.realtimeSinceStartup;
            return;
        }
        realtimeSinceStartupLast = Time.realtimeSinceStartup;

        if (m_itemRepurchase != null)
        {
            // Uses the same sale rule as the displayed label, so the price charged matches the
            // price shown.
            int nPrice = m_itemRepurchase.nPrice;
            if ((int)m_itemRepurchase.eTypeItem >= 14000 && (int)m_itemRepurchase.eTypeItem < 14999)
            {
                FMDayEvent evt = FMDayEvent.GetDayEventByShopId(m_itemRepurchase.nID);
                if (evt != null)
                {
                    if ((m_itemRepurchase.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) ||
                        (m_itemRepurchase.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
                    {
                        nPrice = evt.Value;
                    }
                }
            }

            // The first callback builds the confirmation text and opens ConfirmPopup; its title is
            // the item's strName with BBCode removed, formatted with the item count. The second
            // callback closes this popup.
            MBUtil.CheckForBuy(m_itemRepurchase.eTypePrice, nPrice, () =>
            {
                string msg = string.Format(MBText.shop_popup_buy_ask, MBUtil.GetPriceTypeString(m_itemRepurchase.eTypePrice), MBUtil.NumberFormat(nPrice), m_itemRepurchase.sName);
                string strTitle = m_itemRepurchase.strName;
                string str = string.Format(MBUtil.RemoveBBCode(strTitle), MBUtil.NumberFormat(m_itemRepurchase.nCount));



                ConfirmPopup(m_itemRepurchase, str, msg);
            }, () =>
            {
                CloseStart();
            }, null);
        }
    }

    public void OnClickedClose()
    {
        // A pending tutorial action closes the shop popup if it is open, runs once, and is then
        // cleared so a second close does not repeat it.
        if (MBGlobal.Instance().SkillTutoAction != null)
        {
            MBShopPopup shopPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
            if (null != shopPopup && shopPopup.gameObject.activeInHierarchy)
            {
                shopPopup.CloseStart();
            }

            MBGlobal.Instance().SkillTutoAction();
            MBGlobal.Instance().SkillTutoAction = null;
        }

        CloseStart();
    }

    public void OnClickedSkillInfo(FMShopSkillListItem sender)
    {
        // Opens the skill info popup for the tapped icon, marked as opened from the shop.
        MBUIStateManager.Instance.PushNationSkillInfo(sender.GetSkillData(), FMNationSkillInfoPopup.eOpenArea.OpenArea_Shop);
    }


    /// <summary>
    /// Checks skill storage room, then sends the purchase. On success for a nation item it merges
    /// the buy history, refills the result list and pushes a new result popup. onResult gets the
    /// response whatever the outcome.
    /// </summary>
    void RequestBuySkillItem(MBShopItem item, IAPReceipt info = null, System.Action<NetResponse> onResult = null, System.Action onDone = null)
    {
        // Blocks when owned skills plus the pack count exceed the deck size, e.g. 28 + 3 > 30,
        // while 27 + 3 is allowed; onResult is not called then, so the caller's close does not
        // run.
        if (MBUserInfo.Instance.GetNationSkillServerData().Count + item.nCount > MBUserInfo.Instance.m_nationskill_deck_size)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_skill_inven_full, true);
            return;
        }

        BuyItemResponse response = new BuyItemResponse();
        response.onDone = (result) =>
        {
            if (result.isSuccess() == true && item.isNationItem == true)
            {
                // Only history entries for the bought item ID are merged: global entries with that
                // ID get the new time and buy count, otherwise the entry is appended;
                // isPossibleItemBuy reads this count.
                for (int i = 0; i < result.retdata["user_history"].Count; i++)
                {
                    var node = result.retdata["user_history"][i];
                    FMStoneItemHistory data = new FMStoneItemHistory(node);

                    if (data.nID == item.nID)
                    {
                        bool command_add = false;
                        for (int j = 0; j < MBGlobal.Instance().mListStoneItemHistory.Count; j++)
                        {
                            if (MBGlobal.Instance().mListStoneItemHistory[j].nID == data.nID)
                            {
                                MBGlobal.Instance().mListStoneItemHistory[j].lAddTime = data.lAddTime;
                                MBGlobal.Instance().mListStoneItemHistory[j].nBuyCnt = data.nBuyCnt;
                                command_add = true;
                            }
                        }
                        if (command_add == false)
                        {
                            MBGlobal.Instance().mListStoneItemHistory.Add(data);
                        }
                    }
                }

                // The list is refilled in place with the newly received skills, each flagged as
                // new, and passed with the same shop item to the next result popup so it can offer
                // another repurchase; the box image follows the premium flag.
                m_listNationSkillBuyResult.Clear();

                for (int i = 0; i < result.retdata["new_nation_item_list"].Count; i++)
                {
                    var node = result.retdata["new_nation_item_list"][i];
                    FMNationSkillServerData u = new FMNationSkillServerData(node);

                    u.isNew = true; 

                    m_listNationSkillBuyResult.Add(u);
                }

                MBUserInfo.Instance.SetNationSkillServerData_Update(result.retdata["new_nation_item_list"].AsArray);
                MBUIStateManager.Instance.PushShopSkillResultPopup(m_listNationSkillBuyResult, item.isPremium ? "img_skill_02" : "img_skill_01", item);

            }
            if (onResult != null)
            {
                onResult(result);
            }
        };
        
        // Runs on the main frame's MonoBehaviour, so the request coroutine is not tied to this
        // popup object.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, response));
    }


    /// <summary>
    /// A buy type of 0 means no limit. Otherwise the count from the last matching history entry is
    /// compared with the limit: a limit of 3 with 3 bought returns false, and with no history the
    /// count is 0.
    /// </summary>
    private bool isPossibleItemBuy(MBShopItem item)
    {
        if (item == null)
        {
            return false;
        }

        if (item.nBuyType == 0)
        {
            return true;
        }

        int count = item.nBuyLimitCoutn;
        int nCount = 0;

        for (int i = 0; i < MBGlobal.Instance().mListStoneItemHistory.Count; i++)
        {
            if (MBGlobal.Instance().mListStoneItemHistory[i].nID == item.nID)
            {
                nCount = MBGlobal.Instance().mListStoneItemHistory[i].nBuyCnt;

            }
        }

        if (nCount >= count)
            return false;

        return true;
    }

    /// <summary>
    /// Button 0 of the confirmation buys m_itemRepurchase rather than the item argument and closes
    /// this popup once the server answers; MBBasicBtn1Popup.RemovePopup runs m_onBtn0 when that
    /// popup is removed after button 0. The popup is kept in m_systemPopup.
    /// </summary>
    protected void ConfirmPopup(MBShopItem item, string strTitle, string strDesc)
    {
        MBBasicBtn2Popup kSystemPopup
            = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(strTitle, strDesc);
        kSystemPopup.m_onBtn0 = () =>
        {
            RequestBuySkillItem(m_itemRepurchase, null, (ret) =>
            {
                CloseStart();
            });
        };
        m_systemPopup = kSystemPopup;
    }
}
