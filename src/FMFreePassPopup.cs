/*
 * Free-pass choice popup: SetData records the chessman, shows the pass cost and decides which of
 * the gold-key and random options can be used. SetBtnActive disables all buttons or restores those
 * choices. Each click handler ends a pending auto-play action, closes the popup and sends the
 * choice code over TCP.
 */
using UnityEngine;

public class FMFreePassPopup : MBInGamePopupUi {

    [Header("[FMFreePassPopup]")]

	MBChessMan m_chessman;

	public UILabel labelTitle;
	public UILabel labelTransferMoney;

	public UIButton 		m_moneyBtnOn;

	public UIButton			m_goldkeyBtnOn;
	public GameObject		m_goldkeyOffImg;
	public GameObject		m_goldkeynoUseImg;

	public UIButton			m_randomBtnOn;
	public GameObject		m_randomOffImg;
	public GameObject		m_objRemainTurn;
	public UILabel			m_labelRemainTurn;
	public GameObject		m_objNotEnoughMoney;

	bool bGoldkeyBtnUse;
	bool bRandomItemBtnUse;

	public void SetData(MBChessMan curChessman)
	{
		m_chessman = curChessman;
		m_goldkeyBtnOn.enabled = false;
		m_randomBtnOn.enabled = false;
		bGoldkeyBtnUse = false;
		bRandomItemBtnUse = false;

		MBNGUIUtil.SetLabelText(labelTransferMoney, MBUtil.GetMoneyStringTwoLayer(m_chessman.PassSaleMoney, false));

		Debug.Log1("m_chessman.eGoldKeyFreePassState" + m_chessman.eGoldKeyFreePassState);
		Debug.Log1("m_chessman.eRandomFreePassState" + m_chessman.eRandomFreePassState);

		// The gold key is usable only when the player has one and the random pass is OverMoney or
		// NoHave. Having one while the random pass is Possible shows it off with the not-usable
		// image.
		if(m_chessman.eGoldKeyFreePassState == MBChessMan.GoldKeyFreePassState.NoHave)
		{
			m_goldkeyOffImg.SetActive(true);
			m_goldkeynoUseImg.SetActive(false);
		}
		else if(m_chessman.eRandomFreePassState == MBChessMan.RandomFreePassState.OverMoney
				|| m_chessman.eRandomFreePassState == MBChessMan.RandomFreePassState.NoHave)
		{
			m_goldkeyOffImg.SetActive(false);
			m_goldkeynoUseImg.SetActive(false);
			m_goldkeyBtnOn.enabled = true;
			bGoldkeyBtnUse = true;
		}
		else
		{
			m_goldkeyOffImg.SetActive(true);
			m_goldkeynoUseImg.SetActive(true);
		}

		string strFreePassRemainCnt = string.Empty;
		// A remaining count of exactly 1 uses the last-turn text; any other count is formatted
		// into the count text.
		if(m_chessman.FreePassRemainCnt == 1)
		{
			strFreePassRemainCnt = MBText.popup_freepass_info3_next_last;
		}
		else
		{
			strFreePassRemainCnt = string.Format(MBText.popup_freepass_info3_next_count, m_chessman.FreePassRemainCnt);
		}

		if(m_chessman.eRandomFreePassState == MBChessMan.RandomFreePassState.Possible)
		{
			m_randomBtnOn.enabled = true;
			bRandomItemBtnUse = true;
			m_randomOffImg.SetActive(false);

			m_objRemainTurn.SetActive(true);
			m_labelRemainTurn.text = strFreePassRemainCnt;

			m_objNotEnoughMoney.SetActive(false);
		}
		else if(m_chessman.eRandomFreePassState == MBChessMan.RandomFreePassState.OverMoney)
		{
			m_randomOffImg.SetActive(true);

			m_objRemainTurn.SetActive(true);
			m_labelRemainTurn.text = strFreePassRemainCnt;

			m_objNotEnoughMoney.SetActive(true);
		}
		else
		{
			m_randomOffImg.SetActive(true);

			m_objRemainTurn.SetActive(false);

			m_objNotEnoughMoney.SetActive(false);
		}
	}

	public void SetBtnActive(bool bActive)
	{
		if(bActive)
		{
			// Re-enabling restores the availability worked out in SetData; the money button always
			// follows bActive.
			m_goldkeyBtnOn.enabled = bGoldkeyBtnUse;
			m_randomBtnOn.enabled = bRandomItemBtnUse;
		}
		else
		{
			m_goldkeyBtnOn.enabled = bActive;
			m_randomBtnOn.enabled = bActive;
		}

		m_moneyBtnOn.enabled = bActive;
	}


	public void OnClickedMoney()
	{
		// If auto-play is not in an action, its pending action is ended before the choice is
		// handled.
		if(MBAutoPlay.Instance().IsAction() == false)
			MBAutoPlay.Instance().ActionEnd();

		if(m_chessman == null)
			return;

		CloseStart();
		
		if(m_chessman != null)
		{
			// Choice code 0 is money, 1 is the gold key and 2 is the random pass, sent by
			// OnClickedStartFree.
			MBNetworkTCP.Send_RoomEcho_GoldKeyPassSelect(m_chessman.e_Order, 0);
		}
	}

	public void OnClickedGoldKeyFree()
	{
		if(MBAutoPlay.Instance().IsAction() == false)
			MBAutoPlay.Instance().ActionEnd();

		if(m_chessman == null)
			return;

		CloseStart();
		
		if(m_chessman != null)
		{
			MBNetworkTCP.Send_RoomEcho_GoldKeyPassSelect(m_chessman.e_Order, 1);
		}
	}

	public void OnClickedStartFree()
	{
		if(MBAutoPlay.Instance().IsAction() == false)
			MBAutoPlay.Instance().ActionEnd();

		if(m_chessman == null)
			return;

		CloseStart();
		
		if(m_chessman != null)
		{
			MBNetworkTCP.Send_RoomEcho_GoldKeyPassSelect(m_chessman.e_Order, 2);
		}
	}

}
