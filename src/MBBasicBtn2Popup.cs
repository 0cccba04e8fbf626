/*
 * Adds a second button that records 1 as ClickedBtn; its m_onBtn1 runs after the base removal. It
 * also offers a shortcut to the money shop. bRefilPopup marks popups whose closing calls
 * TopMenuControl, which is skipped once the money shop was opened from here. SetType switches
 * between a two-button layout and an X close button.
 */
using UnityEngine;

public class MBBasicBtn2Popup : MBBasicBtn1Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn2"}";
    public static string StateName_01 = $"{MBResConst.LOCAL_ASSET_BUNDLE_PATH}{"Prefab/UIPopup/Popup_Refill_Select_new"}";    // fm : 해독제 입장 팝업
    public static string StateName_02 = $"{MBResConst.LOCAL_ASSET_BUNDLE_PATH}{"Prefab/UIPopup/Popup_Review"}";

    /// <summary>
    /// Slots 0 to 5 match MBBasicBtn1Popup.Key; Btn1Text and Desc1 take 6 and 7.
    /// </summary>
    public enum Key
    {
        Title,
        Desc,
        ClickedBtn,
        Btn0Text,
        Desc0,
        Spr,
        Btn1Text,
        Desc1,
        Desc2,
        Desc3
    };

    public UILabel m_lBtn1;
    public UILabel m_lDesc1;
    public UILabel m_lDesc2;
    public UILabel m_lDesc3;

    public System.Action m_onBtn1;

    public GameObject m_goBtn0;
    public GameObject m_goBtn1;
    public GameObject m_goBtn1_X;

    public bool bRefilPopup = false;
    /// <summary>
    /// Set once the money shop is opened, so closing this popup leaves the top menu alone.
    /// </summary>
    bool bShowMoneyShop = false;

    protected override void Start()
    {
        base.Start();

        if (m_lDesc1 != null)
        {
            m_lDesc1.text = m_msgRequest.GetData((int)Key.Desc1, string.Empty);
        }
        if (m_lDesc2 != null)
        {
            m_lDesc2.text = m_msgRequest.GetData((int)Key.Desc2, string.Empty);
        }
        if (m_lDesc3 != null)
        {
            m_lDesc3.text = m_msgRequest.GetData((int)Key.Desc3, string.Empty);
        }

        if (m_lBtn1 != null)
        {
            m_lBtn1.text = m_msgRequest.GetData((int)Key.Btn1Text, string.Empty);
        }
        bShowMoneyShop = false;
    }

    /// <summary>
    /// The back key counts as pressing button 1.
    /// </summary>
    public override void OnClickedBackKey()
    {
        if (bShowMoneyShop == false && bRefilPopup == true)
        {
            MBTopInfomation.Instance.TopMenuControl(false, false, 0);
        }
        OnBtn1();
    }

    public void OnBtn1()
    {
        m_msgResponse.SetData((int)Key.ClickedBtn, 1);
        CloseStart();
    }

    public void OnclickedMoneyShop()
    {
        // Requests shop info when the cached money shop list is empty or the MoneyShop cool-down
        // check fails, and registers a new cool-down; otherwise it opens the shop from the cache.
        // Either way both button callbacks are cleared, so neither runs when this popup is
        // removed.
        if (MBGlobal.Instance().m_listMoneyShopItem.Count == 0 ||
            FMNetworkCoolManager.Instance().IsSameItem(FM_COOLTIME_TYPE.MoneyShop) == false)
        {
            FMNetworkCoolManager.Instance().AddCoolTime(FM_COOLTIME_TYPE.MoneyShop);

            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.MONEYSHOP, new NetResponse((result) =>
            {
                if (result.isSuccess())
                {
                    bShowMoneyShop = true;
                    m_onBtn1 = null;
                    m_onBtn0 = null;
                    CloseStart();
                    MBUIStateManager.Instance.PushPopupMoneyShop();
                }
            })));
        }
        else
        {
            bShowMoneyShop = true;

            m_onBtn1 = null;
            m_onBtn0 = null;
            CloseStart();

            MBUIStateManager.Instance.PushPopupMoneyShop();

        }
    }


    /// <summary>
    /// Order on removal: the top-menu call, then the base removal (which runs m_onBtn0 for button
    /// 0), then m_onBtn1 for button 1.
    /// </summary>
    protected override void RemovePopup()
    {
        if (bShowMoneyShop == false && bRefilPopup == true)
        {
            MBTopInfomation.Instance.TopMenuControl(false, false, 0);
        }

        base.RemovePopup();
        if (m_msgResponse.GetData((int)Key.ClickedBtn, -1) == 1)
        {
            if (m_onBtn1 != null)
            {
                m_onBtn1();
            }
        }
    }

    /// <summary>
    /// With the X type, button 0 is centred at x 0; otherwise it mirrors button 1, e.g. button 1 at
    /// x 150 puts button 0 at -150. Y and z keep their values.
    /// </summary>
    public void SetType(bool isXButtonType)
    {
        if (isXButtonType == true)
        {
            m_goBtn0.SetActive(true);
            m_goBtn1.SetActive(false);
            m_goBtn1_X.SetActive(true);

            Vector3 Btn0Position = m_goBtn0.transform.localPosition;
            m_goBtn0.transform.localPosition = new Vector3(0f, Btn0Position.y, Btn0Position.z);
        }
        else
        {
            m_goBtn0.SetActive(true);
            m_goBtn1.SetActive(true);
            m_goBtn1_X.SetActive(false);

            Vector3 Btn0Position = m_goBtn0.transform.localPosition;
            Vector3 Btn1Position = m_goBtn1.transform.localPosition;
            m_goBtn0.transform.localPosition = new Vector3(-Btn1Position.x, Btn0Position.y, Btn0Position.z);
        }
    }
}
