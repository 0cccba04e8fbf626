/*
 * Represents one selectable ready-item slot. SetItem copies the price type, price and id from a
 * shop item and maps the id to a sprite and a skill description. SetPrice uses CheckBuyItem to
 * compare the price with the user's gold or diamonds and shows either the affordable (on) or
 * unaffordable (off) price box. OnClickedItem selects or clears the item through
 * FMStartItemManager. The bCheckItem flag, set by SetCheckVisible, decides whether a click selects
 * or deselects.
 */
using UnityEngine;
using System;

public class FMStartItem : MonoBehaviour {

	public UISprite m_sprItemImg;
	public GameObject m_objCheck;
	public GameObject m_objPriceOn;
	public GameObject m_objPriceOff;
	public UISprite m_priceIconOn;
	public UISprite m_priceIconOff;
	public UILabel m_labelPriceOn;
	public UILabel m_labelPriceOff;
	public GameObject m_objtutorialEffect;

	/// <summary>
	/// Invoked once by a valid tutorial click and then cleared, so later clicks do not fire it
	/// again.
	/// </summary>
	public Action m_clickAction;

	MB_SHOP_TYPE_PRICE m_priceType = new MB_SHOP_TYPE_PRICE ();
	double m_dPrice;
	int m_nItemId;
	/// <summary>
	/// Set only by SetCheckVisible. When true, the next normal click clears the selection instead
	/// of buying or selecting.
	/// </summary>
	bool bCheckItem;
	string strItemInfo;

	public Animator m_aniSelect;
	public MB_SHOP_TYPE_PRICE GetPriceType()
	{
		return this.m_priceType;
	}
	public double GetPrice()
	{
		return this.m_dPrice;
	}
	public int GetItemId()
	{
		return this.m_nItemId;
	}
	public string GetItemInfo()
	{
		return this.strItemInfo;
	}

	public void SetTutoEffect(bool _bVisible, Action _clickAction = null)
	{
		if (_bVisible) {
			m_clickAction = _clickAction;
			// Adds a UIPanel at depth 250 to lift the slot during the tutorial. Calling with false
			// destroys it again.
			UIPanel panel = gameObject.AddComponent<UIPanel> ();
			panel.depth = 250;
			if (m_priceIconOn != null) 
				m_priceIconOn.gameObject.SetActive (false);
			if (m_priceIconOff != null) 
				m_priceIconOff.gameObject.SetActive (false);
			
			if (m_objPriceOn != null)
				m_objPriceOn.SetActive (true);
			if (m_objPriceOff != null)
				m_objPriceOff.SetActive (false);
			if( m_labelPriceOn != null)
			{
				// Both price boxes get their icon hidden and their label shifted and replaced with
				// a fixed text, while only the on box is shown.
				m_labelPriceOn.transform.localPosition = new Vector3( -21, 1, 0 );
				m_labelPriceOn.text = "무료";
			}
			if (m_labelPriceOff != null)
			{
				m_labelPriceOff.transform.localPosition = new Vector3( -21, 1, 0 );
				m_labelPriceOff.text = "무료";
			}
		} 
		else 
		{
			GameObject.Destroy (this.gameObject.GetComponent<UIPanel> ());
		}
		// The tutorial effect object is hidden in both branches.
		if (m_objtutorialEffect != null)
			m_objtutorialEffect.SetActive (false);
	}

	public void Init()
	{
		if (m_sprItemImg != null) 
			m_sprItemImg.gameObject.SetActive (true);
		if (m_objCheck != null)
			m_objCheck.SetActive (false);

		if (m_objPriceOn != null)
			m_objPriceOn.SetActive (false);
		if (m_objPriceOff != null)
			m_objPriceOff.SetActive (false);
		if (m_objtutorialEffect != null)
			m_objtutorialEffect.SetActive (false);
		// An id of 0 is the same value OnClickedItem sends to the manager to clear the selection.
		this.m_nItemId = 0;
	}

	public void SetPrice()
	{
		if (m_objPriceOn != null)
			m_objPriceOn.SetActive (false);
		if (m_objPriceOff != null)
			m_objPriceOff.SetActive (false);
		
		string strSpr = string.Empty;
		// Price types other than GOLD and DIAMOND leave the sprite name empty.
		switch( m_priceType )
		{
		case MB_SHOP_TYPE_PRICE.GOLD:
			strSpr = "icon_con";
			break;
		case MB_SHOP_TYPE_PRICE.DIAMOND:
			strSpr = "icon_ruby";
			break;
		}

		if( CheckBuyItem() )
		{
			if (m_objPriceOn != null)
				m_objPriceOn.SetActive (true);
			if (m_priceIconOn != null)
				m_priceIconOn.spriteName = strSpr;
			if (m_labelPriceOn != null)
				m_labelPriceOn.text = m_dPrice.ToString();
		}
		else
		{
			if (m_objPriceOff != null)
				m_objPriceOff.SetActive (true);
			if (m_priceIconOff != null)
				m_priceIconOff.spriteName = strSpr;
			if (m_labelPriceOff != null)
				m_labelPriceOff.text = m_dPrice.ToString();
		}		
	}

	public void SetItem( MBShopItem _shopItemInfo )
	{
		if (_shopItemInfo == null) 
		{
			return;
		}
		int nItemIndex = _shopItemInfo.nID;

		this.m_priceType = _shopItemInfo.eTypePrice;
		this.m_dPrice = _shopItemInfo.dPrice;
		this.m_nItemId = nItemIndex;

		// Ids other than 19003, 19005 and 19007 fall back to skill 1003 with an empty sprite name.
		int nSkillId = 1003;
		string strImg = string.Empty;
		switch( nItemIndex )
		{
		case 19003 : 
			nSkillId = 1003;
			strImg = "img_readyitem_03";
			break;
		case 19005 : 
			nSkillId = 1005;
			strImg = "img_readyitem_02";
			break;
		case 19007 : 
			nSkillId = 1007;
			strImg = "img_readyitem_01";
			break;
		}

		MBSkillData sDataInfo = MBSkillData.GetBuildingSkillByID (nSkillId);
		strItemInfo = sDataInfo.strInfo;

		if( m_sprItemImg != null )
			m_sprItemImg.spriteName = strImg;
	}

	public bool CheckBuyItem()
	{
		bool bCheck = true;

		int nTempPrice = 0;
		// The price is compared with the matching balance. For example, a price of 500 with 300
		// gold returns false. Other price types compare against 0, so any positive price counts as
		// unaffordable.
		switch( m_priceType )
		{
		case MB_SHOP_TYPE_PRICE.DIAMOND :
			nTempPrice = MBUserInfo.Instance.nDiamond.Val;
			break;
		case MB_SHOP_TYPE_PRICE.GOLD :
			nTempPrice = MBUserInfo.Instance.nGold.Val;
			break;
		}

		if( nTempPrice < m_dPrice )
		{
			bCheck = false;
		}

		return bCheck;

	}

	public void OnClickedItem()
	{
		// During the manager's tutorial, only item 19003 at tutorial index 2 reacts. Every other
		// click is ignored.
		if (FMStartItemManager.Instance ().IsTutorial) 
		{
			if (m_nItemId == 19003 && FMStartItemManager.Instance ().TutoIdx == 2) 
			{
				FMStartItemManager.Instance ().SetItemId (m_nItemId);
				FMStartItemManager.Instance ().SetSelectStartitem ();
				if (m_clickAction != null)
				{
					m_clickAction ();
					m_clickAction = null;
				}
			}
		}
		else
		{
			// Clicks are ignored while the main menu tutorial is at its Ready step.
			if( FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
				return;
			// An unselected item is bought and selected if the balance covers it. If it cannot be
			// afforded, a gold or diamond shortage popup is shown and nothing is selected.
			if( bCheckItem == false )
			{
				if( CheckBuyItem() == false )
				{
					string strText = MBText.popup_none_text_gold;
					if( m_priceType == MB_SHOP_TYPE_PRICE.DIAMOND )
					{
						strText = MBText.popup_none_text_dia;
					}
					MBUIStateManager.Instance.PushPopupBasic1BtnOk( string.Empty, strText, 2, 34,false,false,false);
					return;
				}

				FMStartItemManager.Instance().SetItemId( m_nItemId );
				FMStartItemManager.Instance().SetSelectStartitem();

				if (m_aniSelect != null)
					m_aniSelect.Play("ReadyItem_select_big_ani");
			}
			else
			{
				// Clicking an already checked item clears the manager's selection by sending id 0.
				FMStartItemManager.Instance().SetItemId( 0 );
				FMStartItemManager.Instance().SetSelectStartitem();
			}
		}
	}

	public void SetCheckVisible(bool _bVisible)
	{
		this.bCheckItem = _bVisible;
		if( m_objCheck != null )
			m_objCheck.SetActive (_bVisible);
	}
}
