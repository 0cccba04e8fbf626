/*
 * Name change popup that shows a free button or a paid button with its price and currency icon,
 * and returns the typed name in the response. The caller calls SetHttpData with the server's price
 * data. m_onBtn0 handles both the free and the paid confirmation.
 */
using UnityEngine;

public class MBInputNameChangePopup : MBBasicBtn1Popup
{
	public enum Key : int
    {
        Title,
        Desc,
        ClickedBtn,
        Btn0Text,
        Desc0,
        Spr,
        InputText,
    }

    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_InputNameChange");
    [HeaderAttribute("[MBInputNameChangePopup]")]
	public UIInput m_inputText;

    public GameObject m_btnFree;
    public GameObject m_btnBtn0;
    public UISprite[] m_ItemTypeIcon;
    public UILabel[] m_lbPrice;
    public UILabel m_lbTitleShadow;

    /// <summary>
    /// The back key behaves like the X button and removes the popup.
    /// </summary>
    public override void OnClickedBackKey()
    {
        OnclickXBtn();
    }

    /// <summary>
    /// The currency balance is looked up only for diamonds and gold; any other type leaves the
    /// balance at 0, so any positive price counts as unaffordable.
    /// </summary>
    public void SetHttpData(bool isFree, int itemType, int price)
    {
        m_btnBtn0.SetActive(!isFree);
        m_btnFree.SetActive(isFree);
        var itemtype = (MB_SHOP_TYPE_ITEM)itemType;
        var curHaveCurrency = 0;
        switch (itemtype)
        {
            case MB_SHOP_TYPE_ITEM.DIAMOND:
                curHaveCurrency = MBUserInfo.Instance.nDiamond.Val;
                break;
            case MB_SHOP_TYPE_ITEM.GOLD:
                curHaveCurrency = MBUserInfo.Instance.nGold.Val;
                break;
        }

        Debug.Log(string.Format("### currency:{0} price:{1}", curHaveCurrency, price));
        // Affordability compares the balance with the price; for example, a balance of 30 against
        // a price of 50 gives -20, so the else branch runs.
        if (curHaveCurrency - price >= 0)
        {
            for (int i = 0; i < m_lbPrice.Length; ++i)
            {
                m_lbPrice[i].text = price.ToString();
                m_lbPrice[i].transform.GetChild(0).GetComponent<UILabel>().text = price.ToString();
            }
        }
        else
        {
            for (int i = 0; i < m_lbPrice.Length; ++i)
            {
                m_lbPrice[i].text = price.ToString();
                // Label 0 is never turned red, while every other price label is coloured red when
                // the player cannot pay.
                if (i != 0)
                {
                    m_lbPrice[i].color = Color.red;
                }
                // The first child of each price label is a second label and is given the same
                // text.
                m_lbPrice[i].transform.GetChild(0).GetComponent<UILabel>().text = price.ToString();

            }
        }

        for (int i = 0; i < m_ItemTypeIcon.Length; ++i)
        {
            switch ((MB_SHOP_TYPE_ITEM)itemType)
            {
                case MB_SHOP_TYPE_ITEM.GOLD:
                    m_ItemTypeIcon[i].spriteName = "icon_con";
                    break;
                case MB_SHOP_TYPE_ITEM.DIAMOND:
                    m_ItemTypeIcon[i].spriteName = "icon_ruby";
                    break;
                default:
                    break;
            }
        }

        // The shadow title repeats the title text passed in the request.
        m_lbTitleShadow.text = this.m_msgRequest.GetData((int)Key.Title, string.Empty);

    }

    public void OnClickedFree()
    {
        if (this.m_onBtn0 != null)
        {
            this.m_onBtn0();
        }
    }

    public void OnClickedPurchase()
    {
        if (this.m_onBtn0 != null)
        {
            this.m_onBtn0();
        }
    }

    protected override void Start()
    {
        base.Start();

        string str = m_msgRequest.GetData((int)Key.InputText, string.Empty);
        if (str != null && str.Length > 0)
        {
            m_inputText.defaultText = str;
        }
    }

    public void OnclickXBtn()
    {
        base.RemovePopup();
    }

    /// <summary>
    /// Moves the whole popup up by 180 units while the input field has focus, and back to 0 when it
    /// loses focus.
    /// </summary>
    protected override void Update()
    {
        m_objRoot.transform.localPosition = new Vector3(0, m_inputText.isSelected ? 180 : 0, 0);
    }

    public void OnTextSubmit()
    {
        m_msgResponse.SetData((int)Key.InputText, m_inputText.value);
    }

    public void OnTextChange()
    {
        // The response is updated on every edit, so it always holds the latest typed name even
        // without a submit.
        m_msgResponse.SetData((int)Key.InputText, m_inputText.value);
    }

    protected override void RemovePopup()
    {
        base.RemovePopup();
    }
}
