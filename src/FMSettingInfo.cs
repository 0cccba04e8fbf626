/*
 * Drives a wait-room settings panel. Awake hides the labels and both setting objects. SetData then
 * picks the on or off setting object and fills the mode, player-count and money labels, reading
 * from the friendly or the rank play info depending on FMMatchingInfo's match type. SetBtn
 * switches the two setting objects directly, and SetChannelEventCheck shows a channel-event badge
 * only in rank matches. Every UI reference is null-checked, so an element left unassigned in the
 * inspector is simply skipped.
 */
using System.Collections.Generic;
using UnityEngine;


public class FMSettingInfo : MonoBehaviour
{
	public UILabel m_labelMode;
	public UILabel m_labelPlayerCnt;

	public UILabel m_labelMoney;

	/// <summary>
	/// SetBtn and SetData only ever show one of these two objects at a time, and Init hides both.
	/// </summary>
	public GameObject m_objSettingOn; 
	public GameObject m_objSettingOff;
	public GameObject m_objChannelEvent;
	public UILabel m_labelChannelEvent;
	void Awake()
	{
		Init();
	}
	/// <summary>
	/// Init does not touch m_objChannelEvent; only SetChannelEventCheck shows or hides it.
	/// </summary>
	public void Init()
	{
		if (m_labelMode != null)
			m_labelMode.gameObject.SetActive(false);
		if( m_labelPlayerCnt != null)
			m_labelPlayerCnt.gameObject.SetActive(false);
		if(m_labelMoney != null)
			m_labelMoney.gameObject.SetActive(false);

		if (m_objSettingOn != null) 
			m_objSettingOn.SetActive (false);
		if (m_objSettingOff != null) 
			m_objSettingOff.SetActive (false);
	}
	/// <summary>
	/// Passing true shows the on object and hides the off object; passing false does the reverse.
	/// </summary>
	public void SetBtn(bool _bActive)
	{
		if (_bActive) 
		{
			if (m_objSettingOff != null) 
				m_objSettingOff.SetActive (false);
			if (m_objSettingOn != null) 
				m_objSettingOn.SetActive (true);
		}
		else
		{
			if (m_objSettingOff != null) 
				m_objSettingOff.SetActive (true);
			if (m_objSettingOn != null) 
				m_objSettingOn.SetActive (false);
		}
	}

	public void SetChannelEventCheck()
	{
		// Any match type other than Rank hides the badge and skips the channel scan.
		if (FMMatchingInfo.Instance ().m_eMatchType != Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank) 
		{
			if (m_objChannelEvent != null)
				m_objChannelEvent.SetActive (false);
			return;
		}


		// Holds the largest multiplier ratio found across every channel of
		// GetChannelListByMode(1). It stays 0 when no m_nArrMulty entry is positive, and that
		// hides the badge below.
		float nPlEventTran = 0f;

		List<FMMatchingInfo.FMChannelDesignData> arrData = FMMatchingInfo.Instance().GetChannelListByMode(1);
		for(int i=0;i<arrData.Count;++i)
		{
			FMMatchingInfo.FMChannelDesignData data = arrData[i];
			for(int c=0;c<data.m_nArrMulty.Length;++c)
			{
				if(data.m_nArrMulty[c] > 0)
				{
					// Each positive multiplier is divided by its channel's m_dMultyTran and
					// compared with the best so far. For example, a multiplier of 30 with
					// m_dMultyTran 10 gives 3.0.
					float nMyTran = (data.m_nArrMulty[c] / (float)data.m_dMultyTran);
					if(nPlEventTran < nMyTran)
					{
						nPlEventTran = nMyTran;
					}
				}
			}
		}
		if (nPlEventTran > 0) 
		{
			if (m_objChannelEvent != null)
				m_objChannelEvent.SetActive (true);
			if (m_labelChannelEvent != null)
				m_labelChannelEvent.text = string.Format (MBText.event_text_landinfo_multiple, nPlEventTran);
		}
		else
		{
			if (m_objChannelEvent != null)
				m_objChannelEvent.SetActive (false);
		}
	}
	public void SetData( bool bOwner )
	{
		// Both objects are reset first, so each branch below only has to turn on the one it wants.
		if (m_objSettingOn != null) 
			m_objSettingOn.SetActive (false);
		if (m_objSettingOff != null) 
			m_objSettingOff.SetActive (false);

		if( bOwner )
		{
			if (m_objSettingOn != null) 
				m_objSettingOn.SetActive (true);
		}
		else
		{
			bool bOpenInfo = false;
			// The owner always sees the on object. Other players see it only when the current
			// mode's play info reports IsOpenInfi as true.
			if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
			{
				bOpenInfo = FMGamePlayInfoRank.Instance().IsOpenInfi();
			}
			else
			{
				bOpenInfo = FMGamePlayInfoFriendly.Instance().IsOpenInfi();
			}

			if (bOpenInfo) 
			{
				if (m_objSettingOff != null) 
					m_objSettingOff.SetActive (false);
				if (m_objSettingOn != null) 
					m_objSettingOn.SetActive (true);
			}
			else
			{
				if (m_objSettingOff != null) 
					m_objSettingOff.SetActive (true);
				if (m_objSettingOn != null) 
					m_objSettingOn.SetActive (false);
			}
		}



		if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
		{


			int nPlayerIdx = FMGamePlayInfoFriendly.Instance().PlayerIdx;
			int nModeIdx = FMGamePlayInfoFriendly.Instance().ModeIdx;
			int nMoneyIdx = FMGamePlayInfoFriendly.Instance().MoneyIdx;

			if (m_labelPlayerCnt != null)
				m_labelPlayerCnt.gameObject.SetActive(true);
			string strGamePlayText = string.Empty;
			// Stays at 1 (the two-player text) unless the chess-man room list has entries and the
			// TCP connection is up. In that case the network player number is used instead.
			int nGamePlayIndex = 1;
			List<MBChessManRoomInfo> arrInfo = MBChessManManager.Instance().l_ChessManRoomInfo;
			bool bRobby = false;
			if( arrInfo == null )
			{
				bRobby = true;
			}
			else if( arrInfo.Count == 0 )
			{
				bRobby = true;
			}


			if(bRobby == false)
			{
				if (MBNetworkTcpManager.Instance ().IsConnected() == true) 
				{
					nGamePlayIndex = MBGamePlayManager.Instance ().m_nNetworkPlayerNumber;
				}
			}
			// Values 1 and 2 both map to the two-player text, 3 to three players and 4 to team
			// play. Any other value leaves the label empty.
			switch( nGamePlayIndex )
			{
			case 1 :
			case 2 :
				strGamePlayText = MBText.common_waitroom_2people_play;
				break;
			case 3 :
				strGamePlayText = MBText.common_waitroom_3people_play;
				break;
			case 4 :
				strGamePlayText = MBText.common_waitroom_team_play;
				break;
			}
			if (m_labelPlayerCnt != null)
				MBUtil.SetTextMultiLabel (m_labelPlayerCnt, strGamePlayText);

			string strMode = string.Empty;
			// In friendly rooms, mode index 0 means random, while the rank branch shows quick for
			// 0.
			switch( nModeIdx )
			{
			case 0 : strMode = MBText.text_mode_random;break;
			case 1 : strMode = MBText.text_mode_origin;break;
			case 2 : strMode = MBText.text_mode_speed;break;
			}
			if (m_labelMode != null) 
			{
				m_labelMode.gameObject.SetActive (true);
				MBUtil.SetTextMultiLabel (m_labelMode,  strMode);
			}

			
			FMMatchingInfo.FMChannelDesignData channelData = FMMatchingInfo.Instance().GetChannelInfobyIdx(nMoneyIdx);
			string strMrnay = string.Empty;
			// An infinite-money channel shows m_nInfinityMoneyJo followed by the unit text. Other
			// channels show their formatted start money.
			if (channelData.m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF )
			{
				int cnt = FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo;
				strMrnay = string.Format( "{0}  :  {1}{2}", MBText.button_unlimited_channel, cnt, MBText.game_ThousandMillion );
			}
			else
			{
				strMrnay = MBUtil.GetMoneyStringTwoLayer( channelData.m_dstartMoney, false );
			}
			if(m_labelMoney != null)
			{
				m_labelMoney.gameObject.SetActive(true);
				MBUtil.SetTextMultiLabel( m_labelMoney, strMrnay );
			}
			
		}
		else
		{
			// In the rank branch the player index is zero-based (0 is two players), unlike the
			// friendly branch's player-number switch.
			int nPlayIdx = FMGamePlayInfoRank.Instance().PlayIdx;
			int nModeIdx = FMGamePlayInfoRank.Instance().ModeIdx;

			if (m_labelPlayerCnt != null)
				m_labelPlayerCnt.gameObject.SetActive(true);
			string strGamePlayText = string.Empty;
			switch( nPlayIdx )
			{
			case 0 : strGamePlayText = MBText.common_waitroom_2people_play; break;
			case 1 : strGamePlayText = MBText.common_waitroom_3people_play; break;
			case 2 : strGamePlayText = MBText.common_waitroom_team_play; break;
			}
			if (m_labelPlayerCnt != null)
				MBUtil.SetTextMultiLabel (m_labelPlayerCnt, strGamePlayText);

			string strModeToj = string.Empty;
			switch( nModeIdx )
			{
			case 0 : strModeToj = MBText.text_mode_quick;break;
			case 1 : strModeToj = MBText.text_mode_origin;break;
			case 2 : strModeToj = MBText.text_mode_speed;break;
			}
			if (m_labelMode != null) 
			{
				m_labelMode.gameObject.SetActive (true);
				MBUtil.SetTextMultiLabel (m_labelMode,  strModeToj);
			}

			List<int> indexList = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList();
			bool bIsChannel = false;
			List<double> moneyChannel = new List<double>();
			// Collects the start money of each listed channel in order. The first INF channel
			// stops the loop and switches to the infinite-money text, and any amounts gathered so
			// far are ignored.
			if( null != indexList && indexList.Count > 0 )
			{
				for(int i=0; i <indexList.Count; ++i )
				{
					if( indexList.Count > i )
					{
						FMMatchingInfo.FMChannelDesignData channelData = FMMatchingInfo.Instance().GetChannelInfobyIdx(indexList[i]);
						if (channelData.m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF )
						{
							bIsChannel = true;
							break;
						}
						else
						{
							moneyChannel.Add(channelData.m_dstartMoney);
						}
					}
				}
			}
			string strEn = string.Empty;
			if( bIsChannel )
			{
				int cnt = FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo;
				strEn = string.Format( "{0}  :  {1}{2}", MBText.button_unlimited_channel, cnt, MBText.game_ThousandMillion );
			}
			else
			{
				// Joins the amounts with " / ", so two channels A and B give "A  /  B". An empty
				// list leaves the label text empty.
				for(int i=0; i <moneyChannel.Count; ++i )
				{
					if( i == 0 )
					{
						strEn = MBUtil.GetMoneyStringTwoLayer( moneyChannel[i], false );
					}
					else
					{
						string sTemp = MBUtil.GetMoneyStringTwoLayer( moneyChannel[i], false );
						strEn = string.Format( "{0}  /  {1}", strEn, sTemp );
					}
				}
			}

			if(m_labelMoney != null)
			{
				m_labelMoney.gameObject.SetActive(true);
				MBUtil.SetTextMultiLabel( m_labelMoney, strEn );
			}
		}
	}
}
