/*
 * Shows one dice card in a list: whether it is owned, its name, thumbnail, level, price or package
 * text, event icons and a selection highlight. SetDiceCard is the entry point. It records the ids
 * and fills the card through SetDiceInfo, showing an error label when the dice data is missing. It
 * then chooses which event icon to show and sets the selection state. SetState switches the two
 * selection layers. Whether the mini event popup is open is kept per dice id in
 * Scene200DiceManage: SetDiceCard reads it, and CloseEventMiniPopup and ClickEventIcon write it.
 */
using UnityEngine;

public class MBDiceCardFrame : MonoBehaviour
{
    /// <summary>
    /// Holds the caller's index for this frame, kept apart from the dice data id stored in
    /// m_diceID.
    /// </summary>
    public long id;
    private int m_diceID;

    [SerializeField] GameObject layerMainSelection;
    [SerializeField] GameObject layerSubSelection;

    [SerializeField] GameObject m_haved;
    [SerializeField] GameObject m_noHave;

    /// <summary>
    /// Taken from objCard in Awake; SetDiceCard passes it to SetDiceInfo, so Awake must run before
    /// the card is filled.
    /// </summary>
    private MBUIBinder card_binder;
    [SerializeField] GameObject objCard;

    [SerializeField] UILabel m_name;
    [SerializeField] UILabel m_lv;
    [SerializeField] UISprite m_img;

    [SerializeField] GameObject m_usingTag;

    [SerializeField] UILabel m_price;
    [SerializeField] MBUISelector m_priceSelector;

    [SerializeField] GameObject m_lockIcon;

    [SerializeField] GameObject m_eventMiniPop;     //이벤트 팝업 디시 아이콘.
    [SerializeField] GameObject m_eventIcon;        //이벤트 팝업 디시 아이콘.
    [SerializeField] UILabel m_eventTitle;
    [SerializeField] UILabel m_eventSubTitle;

    [Header("[강화할인표시]")]
    public GameObject m_eventLvupIcon;              //강화할인 아이콘.
    public GameObject m_eventAllIcon;               //강화할인과 특별이벤트(보상향상) 모두.

    [Header("[주사위 데이터 오류]")]
    public UILabel m_labelErrorDice;               //주사위 데이터 오류.

    public int DiceID
    {
        get { return m_diceID; }
    }
    public CARDFRAME_STATE state;
    public GameObject SetBuffEventIcon { get { return m_eventIcon; } }

    void Awake()
    {
        // Both layers are hidden here because SetState returns early when asked for the state it
        // already holds, so it would not hide them itself in that case.
        if (layerMainSelection != null)
            layerMainSelection.SetActive(false);
        if (layerSubSelection != null)
            layerSubSelection.SetActive(false);

        card_binder = objCard.GetComponent<MBUIBinder>();
    }

    public void SetDiceCard(long index, MBInfoDiceData infoDiceData, bool select)
    {
        id = index;
        m_diceID = infoDiceData.m_dataId;
        MBUtil.SetLayerIncludeChild(layerMainSelection, 16);
        MBUtil.SetLayerIncludeChild(layerSubSelection, 16);

        // SetDiceInfo returns false only when the dice data lookup gives null; in that case no
        // card visuals are updated and only the error label tells of it.
        bool isOk = SetDiceInfo(card_binder, infoDiceData);
        if (isOk == true)
        {
            m_labelErrorDice.gameObject.SetActive(false);
        }
        else
        {
            //ERR : 주사위 클라이언트 버그 상태(주의)
            m_labelErrorDice.gameObject.SetActive(true);
        }

        // Both event objects are hidden first, so a reused frame does not keep the previous dice's
        // popup or icon.
        m_eventMiniPop.SetActive(false);
        m_eventIcon.SetActive(false);
        // The two lookups have separate jobs: eventData1 drives the mini popup text and
        // visibility, and eventData2 drives the special event icon.
        FMCharDiceEvent eventData1 = FMCharDiceEvent.GetEventInfoByDiceIDPassTextIDZero(infoDiceData.m_dataId);
        FMCharDiceEvent eventData2 = FMCharDiceEvent.GetEventInfoByDiceID(infoDiceData.m_dataId);

        if (eventData1 != null)                     //주사위 이벤트 팝업
        {
            FMCharDiceEventAlert eventAlertData = FMCharDiceEventAlert.Get(eventData1.TextID);
            if(eventAlertData != null)
            {
                // The popup is filled whenever alert data exists, but it is shown only if the flag
                // stored for this dice id is true.
                bool ifFirstOpenEvent = Scene200DiceManage.GetOpenEvent(m_diceID);
                m_eventTitle.text = eventAlertData.Title;
                m_eventSubTitle.text = eventAlertData.SubTitle;
                m_eventMiniPop.SetActive(ifFirstOpenEvent);
                MBUtil.SetLayerIncludeChild(m_eventMiniPop.gameObject, 8);
            }
        }

        bool checkLvUpEvent = false;
        // The upgrade discount counts as running only when the dice object and its sale data both
        // exist and IsEventTimeCheck accepts the sale's start and end dates.
        if (infoDiceData.m_objDice != null && infoDiceData.m_objDice.m_saleData != null && MBUtil.IsEventTimeCheck(infoDiceData.m_objDice.m_saleData.start_date, infoDiceData.m_objDice.m_saleData.end_date))     //강화이벤트 여부 
        {
            checkLvUpEvent = true;
        }

        // Of the three icons, at most one is active: both events show the combined icon, the
        // special event alone shows m_eventIcon, the discount alone shows the level-up icon, and
        // with neither all three are hidden.
        if (eventData2 != null)                    //주사위 특별이벤트 아이콘
        {
            if (checkLvUpEvent == true)
            {
                m_eventIcon.SetActive(false);
                m_eventAllIcon.SetActive(true);
                m_eventLvupIcon.SetActive(false);
            }
            else
            {
                m_eventIcon.SetActive(true);
                m_eventAllIcon.SetActive(false);
                m_eventLvupIcon.SetActive(false);
            }
        }
        else
        {   
            if(checkLvUpEvent == true)                //주사위 강화비용 할인 이벤트 아이콘
            {
                m_eventIcon.SetActive(false);
                m_eventAllIcon.SetActive(false);
                m_eventLvupIcon.SetActive(true);
            }
            else
            {
                m_eventIcon.SetActive(false);
                m_eventAllIcon.SetActive(false);
                m_eventLvupIcon.SetActive(false);
            }
        }

        // A selected card is highlighted with the main layer; otherwise it is set to NONE, which
        // hides both layers.
        if (select == true)
        {
            SetState(CARDFRAME_STATE.MAIN);
        }
        else
        {
            SetState(CARDFRAME_STATE.NONE);
        }
    }

    /// <summary>
    /// The binder's slots are addressed by fixed indexes from 3 to 7, so the prefab's binder order
    /// must match these numbers.
    /// </summary>
    public bool SetDiceInfo(MBUIBinder uiBinder, MBInfoDiceData infoDiceData)
    {
        MBDiceData diceData = infoDiceData.GetDiceData();
        if (diceData == null)
            return false;
        
        // Exactly one of the owned and not-owned roots is active, following IsRetain.
        m_haved.SetActive(infoDiceData.IsRetain);
        m_noHave.SetActive(!infoDiceData.IsRetain);

        m_name.text = diceData.m_strName;
        m_img.spriteName = diceData.m_strThumbFile;

        if (infoDiceData.IsRetain)
        {
            if (infoDiceData.IsLevelMax)
            {
                m_lv.text = string.Format("Lv.{0}", "MAX");
                m_lv.applyGradient = true;
                m_lv.gradientBottom = MBConstUI.diceMaxLevelLabel_gradientBottom;
                m_lv.gradientTop = MBConstUI.diceMaxLevelLabel_gradientTop;
            }
            else
            {
                // As with the character icon, the stored level is shown plus one, so level 0 reads
                // "Lv.1".
                m_lv.text = string.Format("Lv.{0}", infoDiceData.m_nLevel + 1);
                m_lv.applyGradient = false;
            }

            uiBinder.GetUI(4).SetActive(false);
            uiBinder.GetUI(5).SetActive(false);
            uiBinder.GetUI(6).SetActive(true);

            // Slot 3 is shown only when this very info object is the user's using dice, compared
            // by reference.
            uiBinder.GetUI(3).SetActive(infoDiceData == MBUserInfo.Instance.usingDice);
        }
        else
        {
            // When the dice is not owned, the level text is cleared. The mission stays null if the
            // user has no mission under this dice's mission id.
            m_lv.text = null;
            MBDiceMission mission = null;
            if (MBUserInfo.Instance.DiceMissionList.ContainsKey(diceData.m_mission_id))
                mission = MBUserInfo.Instance.DiceMissionList[diceData.m_mission_id];
            UILabel lbPrice = uiBinder.GetUI(4).GetComponent<UILabel>();
            GameObject objPriceText = uiBinder.GetUI(7);
            lbPrice.gameObject.SetActive(true);
            objPriceText.SetActive(false);

            uiBinder.GetUI(5).SetActive(true);

            // Both monthly package types and the permanently closed type hide the number label,
            // show the text in slot 7, and hide slots 5 and 6. The two package types share the
            // same text.
            if (diceData.m_ePriceType == MB_SHOP_TYPE_PRICE.MONTH_PACKAGE_0)
            {
                lbPrice.gameObject.SetActive(false);
                objPriceText.SetActive(true);
                MBUtil.SetTextLabel(objPriceText, MBText.dice_text_package_buy);      //월정액 마스터 패키지 구매.

                uiBinder.GetUI(5).SetActive(false);
                uiBinder.GetUI(6).SetActive(false);
            }
            else if (diceData.m_ePriceType == MB_SHOP_TYPE_PRICE.MONTH_PACKAGE_1)
            {
                lbPrice.gameObject.SetActive(false);
                objPriceText.SetActive(true);
                MBUtil.SetTextLabel(objPriceText, MBText.dice_text_package_buy);      //월정액 구매.

                uiBinder.GetUI(5).SetActive(false);
                uiBinder.GetUI(6).SetActive(false);
            }
            else if (diceData.m_ePriceType == MB_SHOP_TYPE_PRICE.PERMANENT_CLOSED)
            {
                lbPrice.gameObject.SetActive(false);
                objPriceText.SetActive(true);
                MBUtil.SetTextLabel(objPriceText, MBText.dice_text_package_close);       //패키지 구매를 못해서 닫았을때.

                uiBinder.GetUI(5).SetActive(false);
                uiBinder.GetUI(6).SetActive(false);
            }
            else
            {
                // With a completed mission, the gold price is shown at font size 33 and the
                // selector uses m_ePriceTypeByGold. Otherwise the normal price is shown at size 38
                // with m_ePriceType. The selector index is the enum value cast to int.
                if (mission != null && mission.IsDiceComplete == true)      //강화 100% 되었을때 골드로 해금.
                {
                    lbPrice.fontSize = 33;
                    lbPrice.text = MBUtil.GetCommaNumber(diceData.m_nPrice_ByGold);
                    uiBinder.GetUI(5).GetComponent<MBUISelector>().SetActiveUI((int)diceData.m_ePriceTypeByGold);

                    uiBinder.GetUI(6).SetActive(false);
                }
                else
                {
                    lbPrice.fontSize = 38;
                    lbPrice.text = MBUtil.GetCommaNumber(diceData.m_nPrice);
                    uiBinder.GetUI(5).GetComponent<MBUISelector>().SetActiveUI((int)diceData.m_ePriceType);

                    uiBinder.GetUI(6).SetActive(false);
                }
            }
        }

        // True means the dice data was found, whichever branch above ran.
        return true;
    }

    public void SetState(CARDFRAME_STATE val)
    {
        // Because of this early return, asking again for the current state does not restore layers
        // that other code has changed.
        if (state == val)
            return;
        state = val;

        switch (state)
        {
            // NONE and UNTOUCH have the same effect: both selection layers are hidden.
            case CARDFRAME_STATE.NONE:
                {
                    if (layerMainSelection != null)
                        layerMainSelection.SetActive(false);
                    if (layerSubSelection != null)
                        layerSubSelection.SetActive(false);
                }
                break;

            case CARDFRAME_STATE.UNTOUCH:
                {
                    if (layerMainSelection != null)
                        layerMainSelection.SetActive(false);
                    if (layerSubSelection != null)
                        layerSubSelection.SetActive(false);
                }
                break;

            case CARDFRAME_STATE.MAIN:
                {
                    if (layerMainSelection != null)
                        layerMainSelection.SetActive(true);
                    if (layerSubSelection != null)
                        layerSubSelection.SetActive(false);
                }
                break;

            // The three sub states show the sub layer and set only its first two children: SUB
            // turns both off, SUB_SELECT turns on the first, and ELEMENT turns on the second. If
            // the layer has fewer than two children, its children are left as they were.
            case CARDFRAME_STATE.SUB:
                {
                    if (layerMainSelection != null)
                        layerMainSelection.SetActive(false);
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(true);

                        if (layerSubSelection.transform.childCount > 1)
                        {
                            layerSubSelection.transform.GetChild(0).gameObject.SetActive(false);
                            layerSubSelection.transform.GetChild(1).gameObject.SetActive(false);
                        }
                    }
                }
                break;

            case CARDFRAME_STATE.SUB_SELECT:
                {
                    if (layerMainSelection != null)
                        layerMainSelection.SetActive(false);
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(true);

                        if (layerSubSelection.transform.childCount > 1)
                        {
                            layerSubSelection.transform.GetChild(0).gameObject.SetActive(true);
                            layerSubSelection.transform.GetChild(1).gameObject.SetActive(false);
                        }
                    }
                }
                break;
            case CARDFRAME_STATE.ELEMENT:
                {
                    if (layerMainSelection != null)
                        layerMainSelection.SetActive(false);
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(true);

                        if (layerSubSelection.transform.childCount > 1)
                        {
                            layerSubSelection.transform.GetChild(0).gameObject.SetActive(false);
                            layerSubSelection.transform.GetChild(1).gameObject.SetActive(true);
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Stores false, so the next SetDiceCard for this dice keeps the popup hidden.
    /// </summary>
    public void CloseEventMiniPopup()
    {
        m_eventMiniPop.SetActive(false);
        Scene200DiceManage.SetOpenEvent(m_diceID , false);
    }

    public void ClickEventIcon()
    {
        // Reapplies layer 8 to match SetDiceCard and stores true, so the popup stays open when the
        // card is filled again.
        m_eventMiniPop.SetActive(true);
        MBUtil.SetLayerIncludeChild(m_eventMiniPop.gameObject, 8);
        Scene200DiceManage.SetOpenEvent(m_diceID, true);
    }
}
