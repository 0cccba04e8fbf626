/*
 * Drives one selectable money or channel icon that has a default look and an applied look, plus a
 * selection highlight and a channel event badge. SetData writes the same money and multiplier
 * texts into both looks and records the button type. A no-limit flag in SetData marks the icon as
 * an Infinity channel. Init resets the visuals and calls SetEventOff, which colors the default
 * multiplier label from the channel type. SetData therefore has to run before Init or SetEventOff
 * for a no-limit icon to get its Infinity color.
 */
using UnityEngine;

public class FMMatchMoneySubIcon : MonoBehaviour
{
    public GameObject m_objSelect;
    public GameObject m_objApply;
    public UILabel m_labelApplyMoney;
    public UILabel m_labelApplyMulty;
    public GameObject m_objDefault;
    public UILabel m_labelDefaultMoney;
    public UILabel m_labelDefaultMulty;
    public UIButton m_button;

    public GameObject m_objChannelEvent;
    public UILabel m_LabelChannelEvent;

    /// <summary>
    /// Holds the color that SetEventOff last applied to the default multiplier label. SetEventOff
    /// recomputes it from the channel type on every call.
    /// </summary>
    private Color m_defaultPriceColor = Color.white;
    private string m_strDefaultPrice = string.Empty;

    public enum FM_ChannelType
    {
        Normal = 0,
        Infinity,
    }

    /// <summary>
    /// ApplyOnOff sets this flag together with the apply object's visibility. The IsApply setter
    /// changes only the flag, and Init leaves it unchanged.
    /// </summary>
    private bool m_bApply;
    public bool IsApply
    {        
        get { return m_bApply; } set { m_bApply = value; } 
    }


    private FM_ChannelType eChannelType;
    public FM_ChannelType ChannelType
    {
        get { return eChannelType; }
        set { eChannelType = value; }
    }

    private FMButtonType.BtnType eBtnType;

    public enum FM_Touch_Type
    {
        Normal = 0,
        Select,
    }

    private FM_Touch_Type m_eTocuhType;
    public FM_Touch_Type TouchType
    {
        get { return m_eTocuhType; }
        set { m_eTocuhType = value; }
    }

    /// <summary>
    /// Shows the default look, hides the selection and apply objects, and turns the event badge
    /// off. The apply flag and the channel type are left as they were.
    /// </summary>
    public void Init()
    {
        if (m_objSelect != null)
        {
            m_objSelect.SetActive(false);
        }        

        if (m_objApply != null)
        {
            m_objApply.SetActive(false);
        }
    
        if (m_objDefault != null)
        {
            m_objDefault.SetActive(true);
        }

        SetEventOff();
    }

    public void SetEventOff()
    {
        if (m_objChannelEvent != null)
        {
            m_objChannelEvent.SetActive(false);
        }

        if (m_labelDefaultMulty != null)
        {
            // Normal gets a blue tone and Infinity an orange one.
            m_defaultPriceColor = (eChannelType == FM_ChannelType.Normal) ? new Color32(34, 81, 132, 255) : new Color32(231, 91, 52, 255);
            m_labelDefaultMulty.color = m_defaultPriceColor;
        }        
    }

    /// <summary>
    /// Overwrites the multiplier text that SetData wrote on both labels and turns the default label
    /// red. SetEventOff later restores the color but not the text.
    /// </summary>
    public void SetEventOn(int _nValue)
    {
        if (m_objChannelEvent != null)
        {
            m_objChannelEvent.SetActive(true);
        }

        string strText = string.Format(MBText.button_channel_sub_text, _nValue);

        if (m_labelApplyMulty != null)
        {
            m_labelApplyMulty.text = strText;            
        }
        if (m_labelDefaultMulty != null)
        {
            m_labelDefaultMulty.text = strText;
            m_labelDefaultMulty.color = Color.red;
        }
    }

    public UIButton GetUiButton()
    {
        return m_button;
    }

    public FMButtonType.BtnType GetBtnType()
    {
        return eBtnType;
    }

    public void SelectOnOff(bool _bVisible)
    {
        if (m_objSelect != null)
        {
            m_objSelect.SetActive(_bVisible);
        }
    }

    public void ApplyOnOff(bool _bVisible)
    {
        if (m_objApply != null)
        {
            m_objApply.SetActive(_bVisible);
        }
        m_bApply = _bVisible;
    }

    public void SetData(string _strMoneyName, string _strMultyTran, FMButtonType.BtnType _eBtnType, bool _bEnable = true, bool _bNoLimit = false, bool _bRecommend = false)
    {
        if (m_labelApplyMoney != null)
        {
            m_labelApplyMoney.text = _strMoneyName;            
        }
        if (m_labelApplyMulty != null)
        {
            m_labelApplyMulty.text = _strMultyTran ;
        }
        if (m_labelDefaultMoney != null)
        {
            m_labelDefaultMoney.text = _strMoneyName;            
        }
        if (m_labelDefaultMulty != null)
        {
            m_labelDefaultMulty.text = _strMultyTran;
        }

        eBtnType = _eBtnType;

        // This only ever switches to Infinity. A false flag keeps an earlier Infinity value, so a
        // reused icon stays Infinity until ChannelType is set.
        if (_bNoLimit == true)
        {
            eChannelType = FM_ChannelType.Infinity;
        }

        if (_bNoLimit == true)
        {
            Debug.Log1("eBtnType : " + eBtnType);
        }
    }
}
