/*
 * Shows how a channel move changes the player's carried money and safe (deposited) money, as
 * before and after pairs. SetData picks one of two layouts by mode: IN, which also shows a title
 * and channel text derived from the channel ID, or OUT. Awake resolves each layout's labels by
 * child path into PopupMember holders, and SetData writes to them. Both OK and the back key close
 * through CloseStart, which runs the stored callback first. While enabled, the top info bar's
 * camera depth is raised to 9 and then restored.
 */
using UnityEngine;

using SimpleJSON;

public class Popup_ChannelSafeMoney : MBPopupLayer
{
    #region # Public Classes ###########################################################
    public enum ePopupMode
    {
        eIN = 0,
        eOUT,
    }

    /// <summary>
    /// Holds the labels of one layout. The OUT layout leaves the title and channel labels null
    /// because it has none.
    /// </summary>
    public class PopupMember
    {
        public UILabel lbTitle = null;
        public UILabel lbChannel = null;
        public UILabel lbOldMoney = null;
        public UILabel lbOldSafeMoney = null;
        public UILabel lbMoney = null;
        public UILabel lbSafeMoney = null;
    }
    #endregion ####################################################################

    #region # Public Fields ##########################################################
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}Popup_ChannelSave";

    [Header("SafeMoney")]
    public GameObject m_objIN;
    public GameObject m_objOUT;
    #endregion ####################################################################

    #region # Private Fields #########################################################
    /// <summary>
    /// Built in Awake, so SetData works only after Awake has run on this object.
    /// </summary>
    PopupMember m_memIN = null;
    PopupMember m_memOUT = null;

    private float m_topMenuCameraDepth = 0;
    private System.Action m_callback = null;

    private ePopupMode m_eMode = ePopupMode.eIN;
    #endregion ####################################################################


    /// <summary>
    /// Labels are found by fixed child paths under m_objIN and m_objOUT. If a child is renamed,
    /// Find returns null and the GetComponent call on it throws.
    /// </summary>
    private void Awake()
    {
        if (null == m_memIN)
        {
            m_memIN = new PopupMember();
            m_memIN.lbTitle = m_objIN.transform.Find("Title/Label").GetComponent<UILabel>();
            m_memIN.lbChannel = m_objIN.transform.Find("ChannelOpen/Label").GetComponent<UILabel>();
            m_memIN.lbOldMoney = m_objIN.transform.Find("Before/Label_01").GetComponent<UILabel>();
            m_memIN.lbOldSafeMoney = m_objIN.transform.Find("Before/Label_02").GetComponent<UILabel>();
            m_memIN.lbMoney = m_objIN.transform.Find("After/Label_01").GetComponent<UILabel>();
            m_memIN.lbSafeMoney = m_objIN.transform.Find("After/Label_02").GetComponent<UILabel>();
        }
        if (null == m_memOUT)
        {
            m_memOUT = new PopupMember();
            m_memOUT.lbTitle = null;
            m_memOUT.lbChannel = null;
            m_memOUT.lbOldMoney = m_objOUT.transform.Find("Before/Label_01").GetComponent<UILabel>();
            m_memOUT.lbOldSafeMoney = m_objOUT.transform.Find("Before/Label_02").GetComponent<UILabel>();
            m_memOUT.lbMoney = m_objOUT.transform.Find("After/Label_01").GetComponent<UILabel>();
            m_memOUT.lbSafeMoney = m_objOUT.transform.Find("After/Label_02").GetComponent<UILabel>();
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Every close path runs through here: OK, the back key and direct calls. Each one invokes the
    /// callback before the base close begins.
    /// </summary>
    public override void CloseStart()
    {
        if (null != m_callback)
            m_callback();

        base.CloseStart();
    }

    public override void OnClickedBackKey()
    {
        CloseStart();
    }

    private void OnEnable()
    {
        // Saving the depth before setting 9 lets OnDisable put the top info bar back where it was.
        m_topMenuCameraDepth = MBTopInfomation.Instance.CameraDepth;
        MBTopInfomation.Instance.CameraDepth = 9.0f;
    }

    private void OnDisable()
    {
        MBTopInfomation.Instance.CameraDepth = m_topMenuCameraDepth;
    }

    /// <summary>
    /// Stores the callback and mode, fills the chosen layout's four money labels, and activates
    /// only that layout. Before and after use the same carry and deposit format strings, with
    /// amounts in the two-layer money format.
    /// </summary>
    public void SetData(ePopupMode mode, int openChannel, double oldMoney, double money, double oldSafeMoney, double safeMoney, System.Action callback = null)
    {
        m_callback = callback;
        m_eMode = mode;

        switch (m_eMode)
        {
            case ePopupMode.eIN:
                // Only IN mode reads openChannel. OUT mode ignores it.
                m_memIN.lbTitle.text = IN_Title_FromChannelID(openChannel);
                m_memIN.lbChannel.text = IN_ChannelName_FromChannelID(openChannel);
                m_memIN.lbOldMoney.text = string.Format(MBText.popup_money_carry_title_text, MBUtil.GetMoneyStringTwoLayer(oldMoney));
                m_memIN.lbOldSafeMoney.text = string.Format(MBText.popup_money_deposit_title_text, MBUtil.GetMoneyStringTwoLayer(oldSafeMoney));
                m_memIN.lbMoney.text = string.Format(MBText.popup_money_carry_title_text, MBUtil.GetMoneyStringTwoLayer(money));
                m_memIN.lbSafeMoney.text = string.Format(MBText.popup_money_deposit_title_text, MBUtil.GetMoneyStringTwoLayer(safeMoney));
                m_objIN.SetActive(true);
                m_objOUT.SetActive(false);
                break;
            case ePopupMode.eOUT:
                m_memOUT.lbOldMoney.text = string.Format(MBText.popup_money_carry_title_text, MBUtil.GetMoneyStringTwoLayer(oldMoney));
                m_memOUT.lbOldSafeMoney.text = string.Format(MBText.popup_money_deposit_title_text, MBUtil.GetMoneyStringTwoLayer(oldSafeMoney));
                m_memOUT.lbMoney.text = string.Format(MBText.popup_money_carry_title_text, MBUtil.GetMoneyStringTwoLayer(money));
                m_memOUT.lbSafeMoney.text = string.Format(MBText.popup_money_deposit_title_text, MBUtil.GetMoneyStringTwoLayer(safeMoney));
                m_objIN.SetActive(false);
                m_objOUT.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Channels 1 to 4 each have their own title text. 99 and any other value fall to the 99 text,
    /// so 7 or 0 give the same title as 99.
    /// </summary>
    private string IN_Title_FromChannelID(int index)
    {
        string strTitle = string.Empty;

        switch (index)
        {
            case 1: {
                strTitle = MBText.popup_money_deposit_text_1;
            } break;
            case 2: {
                strTitle = MBText.popup_money_deposit_text_2;
            } break;
            case 3: {
                strTitle = MBText.popup_money_deposit_text_3;
            } break;
            case 4: {
                strTitle = MBText.popup_money_deposit_text_4;
            } break;
            case 99:
            default: {
                strTitle = MBText.popup_money_deposit_text_99;
            } break;
        }
        return strTitle;
    }

    /// <summary>
    /// Uses the same mapping as the title: 1 to 4 get their own channel text, and everything else
    /// gets the 99 text.
    /// </summary>
    private string IN_ChannelName_FromChannelID(int index)
    {
        string strChannelTitle = string.Empty;

        switch (index)
        {
            case 1: {
                strChannelTitle = MBText.popup_money_deposit_channel_text_1;
            } break;
            case 2: {
                strChannelTitle = MBText.popup_money_deposit_channel_text_2;
            } break;
            case 3: {
                strChannelTitle = MBText.popup_money_deposit_channel_text_3;
            } break;
            case 4: {
                strChannelTitle = MBText.popup_money_deposit_channel_text_4;
            } break;
            case 99:
            default: {
                strChannelTitle = MBText.popup_money_deposit_channel_text_99;
            } break;
        }

        return strChannelTitle;
    }

    public void OnClickOK()
    {
        CloseStart();
    }
}
