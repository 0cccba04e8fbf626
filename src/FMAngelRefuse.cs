/*
 * Sets the refusal message for an angel offer according to whose piece refused. Only the local
 * player's text varies by round, with the multiplier formatted in when the count is not one.
 * Teammates, rivals and a null piece get fixed texts.
 */
using UnityEngine;

public class FMAngelRefuse : MBInGamePopupUi
{
	[Header("FMAngelRefuse")]
	public UILabel						m_InfoText;				// 정보텍스트

	public void SetPopupData( MBChessMan curChessman, int nRound, float fMulty )
	{
		string strText = string.Empty;
		if( null != curChessman && curChessman.e_UserType == MB_USER_TYPE.LOCAL )
		{
			if( nRound == 1 )
			{
				strText = MBText.ingame_angel_reject_me_once;
			}
			else
			{
				strText = string.Format( MBText.ingame_angel_reject_me_multi, fMulty );
			}
		}
		else if( null != curChessman && MBUtil.IsSameTeam( curChessman.e_Order, MBChessManManager.Instance().GetLocalUser().e_Order ) )
		{
			strText = MBText.ingame_angel_reject_myteam_once;
		}
		else
		{
			strText = MBText.ingame_angel_reject_otherteam_once;
		}

		if( null != m_InfoText )
		{
			m_InfoText.text = strText;
		}
	}
}
