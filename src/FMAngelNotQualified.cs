/*
 * Shows the message for a piece that falls short of money in an angel event. The wording depends
 * on whose piece it is and on whether the round count is one. Other round counts are formatted
 * into the text together with the multiplier.
 */
using UnityEngine;

public class FMAngelNotQualified : MBInGamePopupUi
{
	[Header("FMAngelNotQualified")]
	public UILabel						m_InfoText;						// 정보텍스트

	public void SetPopupData( MBChessMan curChessman, int nRound, float fMulty )
	{
		string strText = string.Empty;
		// The local player's piece gets the first text set and a teammate gets the second. A rival
		// piece, or a null piece, falls through to the third.
		if( null != curChessman && curChessman.e_UserType == MB_USER_TYPE.LOCAL )
		{
			if( nRound == 1 )
			{
				strText = MBText.ingame_angel_short_money_me_once;
			}
			else
			{
				strText = string.Format( MBText.ingame_angel_short_money_me_multi, nRound, fMulty );
			}
		}
		else if( null != curChessman && MBUtil.IsSameTeam( curChessman.e_Order, MBChessManManager.Instance().GetLocalUser().e_Order ) )
		{
			if( nRound == 1 )
			{
				strText = MBText.ingame_angel_short_money_myteam_once;
			}
			else
			{
				strText = string.Format( MBText.ingame_angel_short_money_myteam_multi, nRound, fMulty );
			}
		}
		else
		{
			if( nRound == 1 )
			{
				strText = MBText.ingame_angel_short_money_otherteam_once;
			}
			else
			{
				strText = string.Format( MBText.ingame_angel_short_money_otherteam_multi, nRound, fMulty );
			}
		}

		if( null != m_InfoText )
		{
			m_InfoText.text = strText;
		}
	}
}
