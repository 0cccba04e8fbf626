using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// MBBuyButton
// 구입 버튼
// 
// 가격을 표시하고 기본 구입 버튼 기능을 포함한다.
//
//////////////////////////////////////////////////////////////////////////

public class MBBuyButton : MonoBehaviour {
    /// <summary>
    /// Looks up the UIButton on first use and caches it.
    /// </summary>
    UIButton _button;         public UIButton button { get { if ( _button == null ) _button = GetComponent<UIButton>(); return _button; } }

	public UILabel				m_textPrice;		// 가격 텍스트
	public MBUISelector			m_priceTypeSelector;// 재화 종류용 스위쳐
	public UISprite				m_sprPrice;			// 재화 종류용 스프라이트
    public UILabel              m_textName;             // 건물 이름용

	public BoxCollider			m_collider;			// 구입 버튼 콜라이더

	MB_SHOP_TYPE_PRICE			m_ePriceType;		// 가격 종류
	int							m_nPrice;			// 가격
	
	Color						m_orgOutlineColor;	// 원본 글자 외곽선 색상

	// 원본 글자 외곽선 색상 저장
	public void Start()
	{
		// The outline colour is stored so Update can restore it after the price turns red.
		if( null != m_textPrice )
			m_orgOutlineColor = m_textPrice.effectColor;
	}

	// 가격 종류 설정
	public void SetPriceType(MB_SHOP_TYPE_PRICE type)
	{
		m_ePriceType = type;

		if ( m_priceTypeSelector != null )
		{
			// The selector index is the enum's int value.
			m_priceTypeSelector.SetActiveUI((int)type);
		}
		else if ( m_sprPrice != null )
		{
			m_sprPrice.spriteName = MBGlobal.GetPriceIconSpriteName(type);
		}
    }

    // 상시 할인 적용을 위한 가격 타입 변경
    public void SetPriceTypeNew(MB_SHOP_TYPE_PRICE type)
    {
        m_ePriceType = type;

        if (m_priceTypeSelector != null)
        {
            m_priceTypeSelector.SetActiveUI((int)type);
        }
        else if (m_sprPrice != null)
        {
            m_sprPrice.spriteName = MBGlobal.GetPriceIconSpriteNameNew(type);
        }
    }

	public void SetPrice(int num)
	{
		m_nPrice = num;
		// Sets only the main label. Use SetPriceMultiLabel when there are cloned child labels.
		m_textPrice.text = MBUtil.GetCommaNumber(num);
	}

    // 동일 위치에 여러개의 클론을 만들어서 UILabel을 얻어오기 때문에 자식에 UILabel이 있으면 추가처리
    public void SetPriceMultiLabel(int num)
    {
        m_nPrice = num;
        UILabel [] listLabel = m_textPrice.GetComponentsInChildren<UILabel>();

        for( int i = 0; i < listLabel.Length; ++i )
        {
            listLabel[i].text = MBUtil.GetCommaNumber(num);
        }

        // 기본 라벨도 설정한다. 없이 표시 하는 쪽도 있어서 에러 막는 겸 추가.
        m_textPrice.text = MBUtil.GetCommaNumber(num);
    }

	public void SetEnabled(bool enabled)
	{
		// If no collider was assigned, it is looked up on first use.
		if ( m_collider == null )
			m_collider = gameObject.GetComponent<BoxCollider>();

		if ( m_collider != null )
        {
			m_collider.enabled = enabled;
        }
		button.enabled = enabled;
	}

	/// <summary>
	/// Checks affordability every frame and recolours the price red or back to normal. Colours are
	/// assigned only when they differ. A price of 0 or less is always shown in white.
	/// </summary>
	void Update()
	{
		// 가격이 표시 되어 있지 않으면 처리하지 않는다.
		if ( m_textPrice == null )
			return;

		// 가격이 0이 아니면 텍스트 색상 설정
		if ( m_nPrice > 0 )
		{
			if ( MBUtil.CheckForBuyV2(m_ePriceType, m_nPrice) )
			{
				if ( m_textPrice.color != Color.white )
					m_textPrice.color = Color.white;
				if ( m_textPrice.effectColor != m_orgOutlineColor )
					m_textPrice.effectColor = m_orgOutlineColor;
			}
			else
			{
				if ( m_textPrice.color != MBConstUI.GoldRedTextColor )
					m_textPrice.color = MBConstUI.GoldRedTextColor;
				if ( m_textPrice.effectColor != MBConstUI.GoldRedTextColor_Outline )
					m_textPrice.effectColor = MBConstUI.GoldRedTextColor_Outline;
			}
		}
		else
		{
			if ( m_textPrice.color != Color.white )
				m_textPrice.color = Color.white;
			if ( m_textPrice.effectColor != m_orgOutlineColor )
				m_textPrice.effectColor = m_orgOutlineColor;
		}
	}
}
