/*
 * Fills the angel offer popup. nType picks one of three text sets, and the round count chooses
 * between a one-round title and a multi-round title that shows the price board. The total price is
 * shown as formatted money on both price labels. SetBtn is called separately to switch the accept
 * and refuse button components on or off.
 */
using UnityEngine;

public class FMAngelPopup : MBInGamePopupUi
{
	[Header("FMAngelPopup2")]
	public UILabel							m_labelTitleRound;				// 라운드 타이틀
	public UILabel							m_labelInfo;					// 정보
	public UILabel							m_labelInfo_2;					// 정보 2차
	public UILabel							m_labeBoardlMulty;				// 보드정보 배율
	public UILabel							m_labelBoardInfo;				// 보드정보
	public UILabel							m_labelAcceptBtn;				// 수락 버튼 라벨
	public UILabel							m_labelRefuseBtn;				// 거절 버튼 라벨
	public UIButton							m_buttonAccept;					// 수락버튼
	public UIButton							m_buttonRefuse;					// 거절버튼
	public UILabel							m_labelMainPrice;				// 가격
	public UILabel							m_labelMainPrice2;				// 가격
	public GameObject						m_objPriceBoardPar;

	public void SetPopupData( double dTotalPrice, int nRound, float nMulty, int nType )
	{
		string strMoney = MBUtil.GetMoneyStringTwoLayer( dTotalPrice, false );

		string strTitle = string.Empty;
		string strTitle1 = string.Empty;
		string strTitle2 = string.Empty;
		string strMulty = string.Empty;
		string strBot = string.Empty;

		// Any nType other than 0, 1 or 2 leaves all four texts empty. Formatting the empty
		// multi-round title later still yields an empty string.
		switch( nType )
		{
		case 0:
			strTitle = MBText.ingame_angel_toll;
			strTitle1 = MBText.ingame_angel_toll_alert;
			strTitle2 = MBText.ingame_angel_toll_alert_once;
			strBot = MBText.ingame_angel_sign_toll;
			break;
		case 1:
			strTitle = MBText.ingame_angel_tax;
			strTitle1 = MBText.ingame_angel_tax_alert;
			strTitle2 = MBText.ingame_angel_tax_alert_once;
			strBot = MBText.ingame_angel_sign_tax;
			break;
		case 2:
			strTitle = MBText.ingame_angel_mission;
			strTitle1 = MBText.ingame_angel_mission_alert;
			strTitle2 = MBText.ingame_angel_mission_alert_once;
			strBot = MBText.ingame_angel_sign_mission;
			break;
		}

		string strRoundTitle = string.Empty;
		// Round 1 uses the one-round title and hides the price board. Any other count, including
		// 0, is formatted into the multi-round title, and the board is shown.
		if( nRound == 1 )
		{
			strRoundTitle = strTitle2;
			m_objPriceBoardPar.SetActive( false );
		}
		else
		{
			strRoundTitle = string.Format( strTitle1, nRound );
			m_objPriceBoardPar.SetActive( true );
		}

		strMulty = string.Format( MBText.ingame_angel_sign_muti, nMulty );

	m_labelTitleRound.text = strRoundTitle;
	m_labelMainPrice.text = strMoney;
	m_labelMainPrice2.text = strMoney;
	
	m_labelInfo.text = strTitle;
	m_labelInfo_2.text = strTitle;
	m_labeBoardlMulty.text = strMulty;
	m_labelBoardInfo.text = strBot;

	m_labelAcceptBtn.text = MBText.ingame_angel_btn_yes;
	m_labelRefuseBtn.text = MBText.ingame_angel_btn_no;
}

	/// <summary>
	/// Turns both button components off while bAuto is true and back on when it is false.
	/// </summary>
	public void SetBtn( bool bAuto )
	{
		m_buttonAccept.enabled = ( !bAuto );
		m_buttonRefuse.enabled = ( !bAuto );
	}
}
