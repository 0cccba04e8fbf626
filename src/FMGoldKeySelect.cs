/*
 * Popup for a gold key card. SetNorText shows the turn player the card name and a selection
 * prompt, and shows everyone else a waiting label. SetSelectText then shows the chosen land's
 * board name with a select button. Order, GoldKeyId and SelectLandId are filled by those calls and
 * sent as-is by OnClickedGoldKeySelect, so Init, SetNorText and SetSelectText are expected before
 * the click.
 */
using UnityEngine;

public class FMGoldKeySelect : MBInGamePopupUi
{
	[Header("[FMGoldKeySelect]")]
	public GameObject			m_objNormal;
	public GameObject			m_objSelect;

	public UILabel				m_labelOtherText;
	public UILabel				m_labelNorTitle;
	public UILabel				m_labelNorContents;
	public UIButton				m_btnNorCancel;

	public UILabel				m_labelSelectTitle;
	public UILabel				m_labelSelContents;
	public UIButton				m_btnSelect;

	private int m_nGoldKeyId;
	private int m_nSelectLandId;

	/// <summary>
	/// Stays -1 until SetNorText stores the order.
	/// </summary>
	private int m_nOrder			= -1;
	
	public int Order
	{
		set { m_nOrder = value; }
		get { return m_nOrder; }
	}

	public void SetBtnEnable(bool _bEnable)
	{
		// Disables only the UIButton component; the button stays visible.
		m_btnSelect.enabled = _bEnable;
	}

	public int GoldKeyId
	{
		set { m_nGoldKeyId = value; }
		get { return m_nGoldKeyId; }
	}
	public int SelectLandId
	{
		set { m_nSelectLandId = value; }
		get { return m_nSelectLandId; }
	}

	public void Init()
	{
		if (m_labelOtherText != null) m_labelOtherText.gameObject.SetActive(false);
		if (m_objNormal != null) m_objNormal.SetActive(false);
		if (m_objSelect != null) m_objSelect.SetActive(false);
		if (m_btnNorCancel != null) m_btnNorCancel.gameObject.SetActive(false);
	}

	// 타입에 따른 텍스트 셋팅
	public void SetNorText(int _nGoldkeyIdx, bool _bMyTurn, int nOrder)
	{
		if (m_objNormal != null) m_objNormal.SetActive(false);
		if (m_objSelect != null) m_objSelect.SetActive(false);

		Order = nOrder;
		GoldKeyId = _nGoldkeyIdx;

		// Looks the card up by id in the static gold key list.
		MBGoldKey goldkey_d = MBGoldKey.l_GoldKey.Find(obj => obj.n_Id == _nGoldkeyIdx);

		if (_bMyTurn == true)
		{
			// Returning here skips showing the normal panel, but the order and key id are already
			// stored.
			if (m_labelNorTitle == null || m_labelNorContents == null) return;

			m_labelNorTitle.text = goldkey_d.str_Name;
			m_labelNorContents.text = MBText.menu_skill_tap_skill_select;

			if (m_objNormal != null) m_objNormal.SetActive(true);
		}
		else
		{
			// Other players get only the waiting label; both panels remain hidden.
			if (m_labelOtherText != null)
			{
				m_labelOtherText.gameObject.SetActive(true);
				m_labelOtherText.text = MBText.popup_goldkey_other_selecting;
			}
		}
	}

	// 셀렉팅
	public void SetSelectText(MBLand _land)
	{
		if (m_objNormal != null) m_objNormal.SetActive(false);
		if (m_objSelect != null) m_objSelect.SetActive(false);

		// Kept for the select send; until this runs, SelectLandId holds its default or an earlier
		// land.
		SelectLandId = _land.n_Id;

		string strTitle = MBText.menu_skill_tap_skill_select;
		string strName = _land.obj_LandData.str_BoardName;

		if (m_labelSelectTitle != null) m_labelSelectTitle.text = strTitle;
		if (m_labelSelContents != null) m_labelSelContents.text = strName;

		if (m_objSelect != null) m_objSelect.SetActive(true);
	}

	public void OnClickedGoldKeyCancel()
	{
		
	}
	public void OnClickedGoldKeySelect()
	{
        // Sends the stored order, key id, a fixed 1 and the selected land id.
        MBNetworkTCP.Send_RoomEcho_GoldKeySelect(m_nOrder, GoldKeyId, 1, SelectLandId);
	}
}
