/// <summary>
/// FMM atch icon.
/// 게임방에서 선수명, 파워, 베팅 버튼/Data
/// </summary>

using UnityEngine;

public class FMMatchSubIcon : MonoBehaviour {

	public enum SubIconType
	{
		Null, GamePlayer, GameMode,
	}

	public GameObject m_objCheck;
	public UILabel m_labelCheck;

	public GameObject m_objDefault;
	public UILabel m_labelDefault;

	public UILabel m_labelApply;
	public UIButton m_button;

	//Disable
	public GameObject m_objDisable;
	public UILabel m_labelDisable;

	/// <summary>
	/// Stored by SetData and returned by GetBtnType.
	/// </summary>
	FMButtonType.BtnType eBtnType;

	bool m_bEnable = false;

	/// <summary>
	/// Mirrors whether the check object is shown; only CheckOnOff changes it.
	/// </summary>
	bool m_bCheck = false;

	bool m_bNoLimit = false;

	public UIButton GetUiButton()
	{
		return m_button;
	}

	public FMButtonType.BtnType GetBtnType()
	{
		return eBtnType;
	}

	/// <summary>
	/// Clears the check first, so only _bRecommend leaves the icon checked. It hides the disable
	/// object and sends the same text to the default, disable and apply labels. The button's
	/// enabled state follows _bEnable.
	/// </summary>
	public void SetData(SubIconType _eSubType, string _strText, FMButtonType.BtnType _eBtnType, bool _bEnable = true, bool _m_bNoLimit = false, bool _bRecommend = false)
	{
		eBtnType = _eBtnType;
		m_bEnable = _bEnable;
		CheckOnOff(false);

		if(m_objDisable != null)
		{
			m_objDisable.gameObject.SetActive(false);
		}

		m_bNoLimit = _m_bNoLimit;

		if(_bRecommend)
		{
			CheckOnOff(true);
		}

		if(m_labelDefault != null)
		{
			m_labelDefault.text = _strText;
		}
		if(m_labelDisable != null)
		{
			m_labelDisable.text = _strText;
		}
		if(m_labelApply != null)
		{
			m_labelApply.text = _strText;
		}

		if(!m_bEnable)
		{
			if(m_button != null)
			{
				m_button.enabled = false;
			}
		}
		else
		{
			if(m_button != null)
			{
				m_button.enabled = true;
			}
		}

	}

	/// <summary>
	/// Reads and writes m_bNoLimit, the flag SetData takes as _m_bNoLimit.
	/// </summary>
	public bool IsLimit
	{
		get
		{
			return m_bNoLimit;
		}

		set
		{
			m_bNoLimit = value;
		}
	}

	public bool IsCheck()
	{
		return m_bCheck;
	}

	/// <summary>
	/// Changes only the button component and leaves m_bEnable as SetData set it.
	/// </summary>
	public void CheckEnable(bool _enable)
	{
		if(!_enable)
		{
			if(m_button != null)
			{
				m_button.enabled = false;
			}
		}
		else
		{
			if(m_button != null)
			{
				m_button.enabled = true;
			}
		}
	}

	/// <summary>
	/// True shows the default object and hides the disable object; false does the reverse.
	/// </summary>
	public void SetActiveBtn(bool _bActive)
	{
		if(m_objDisable != null)
		{
			m_objDisable.SetActive(!_bActive);	
		}

		if(m_objDefault != null)
		{
			m_objDefault.SetActive(_bActive);	
		}
	}

	//체크온오프.
	public void CheckOnOff(bool _visible)
	{
		//체크박스
		if(m_objCheck != null)
		{
			m_objCheck.gameObject.SetActive(_visible);
		}

		m_bCheck = _visible;
	}

}
