/*
 * Fills three labels with the current match's player count, game mode and betting-money text. The
 * source is FMMatchingInfo plus either the friendly or the rank play info, chosen by match type.
 * In each branch, the channel's money type (INF or finite) and a 10^12 money threshold pick the
 * format string. Mode and player indices are then mapped to text through switches whose defaults
 * cover any other value.
 */
using UnityEngine;

public class FMGameInfo : MonoBehaviour
{
	public UILabel				m_labelPlayerCnt;
	public UILabel				m_labelGameMode;
	public UILabel				m_labelGameMondey;

	public void SetText()
	{
		// These defaults apply until a branch overwrites them; the money always comes from
		// IngameStartMoney.
		double d_money = 0;
		int n_gameMode = 1;
		int n_playerIdx = 2;

		string str_win = string.Empty;
		d_money = FMMatchingInfo.Instance().IngameStartMoney;

		if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
		{
			// 일반게임

			// 인원.
			int nPlayerIdx = FMGamePlayInfoFriendly.Instance().PlayerIdx;
			// The stored player index is turned into a head count before the text switch below.
			n_playerIdx = FMMatchingInfo.Instance().GetPlayerCntbyIdx(nPlayerIdx);
			// 게임모드 설정
			n_gameMode = FMGamePlayInfoFriendly.Instance().ModeIdx;

			// 배팅머니.
			int nMoneyIdx = FMGamePlayInfoFriendly.Instance().MoneyIdx;
			// The money index selects a channel, and only its money type matters here; the amount
			// shown is still d_money.
			FMMatchingInfo.FMChannelDesignData money_d = FMMatchingInfo.Instance().GetChannelInfobyIdx(nMoneyIdx);
			if (money_d.m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
			{
				// 무한
				str_win = string.Format(MBText.popup_ingame_information1_text2, MBUtil.GetMoneyStringTwoLayer(d_money, false));
			}
			else
			{
				// 유한
				if (d_money < 1000000000000)
				{
					// Finite channels switch format strings at 10^12: below it uses the plain
					// text, and at or above it uses the text1 variant.
					str_win = string.Format(MBText.popup_ingame_information1_text, MBUtil.GetMoneyStringTwoLayer(d_money, false));
				}
				else
				{
					str_win = string.Format(MBText.popup_ingame_information1_text1, MBUtil.GetMoneyStringTwoLayer(d_money, false));
				}
			}
		}
		else
		{
			// 랭크 게임
			int nPlayIdx = FMGamePlayInfoRank.Instance().PlayIdx;
			// The rank branch mirrors the friendly branch but reads PlayIdx and m_nChannelIdx and
			// uses the non-"1" text keys.
			n_playerIdx = FMMatchingInfo.Instance().GetPlayerCntbyIdx(nPlayIdx);

			n_gameMode = FMGamePlayInfoRank.Instance().ModeIdx;

			// 배팅 타입.
			int nMoneyIdx = FMGamePlayInfoRank.Instance().m_nChannelIdx;
			FMMatchingInfo.FMChannelDesignData channelInfo = FMMatchingInfo.Instance().GetChannelInfobyIdx(nMoneyIdx);
			if (channelInfo.m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
			{
				// 무한
				str_win = string.Format(MBText.popup_ingame_information_text1, MBUtil.GetMoneyStringTwoLayer(d_money, false));
			}
			else
			{
				// 유한
				if (d_money < 1000000000000)
				{
					str_win = string.Format(MBText.popup_ingame_information_text, MBUtil.GetMoneyStringTwoLayer(d_money, false));
				}
				else
				{
					str_win = string.Format(MBText.popup_ingame_information_text1, MBUtil.GetMoneyStringTwoLayer(d_money, false));
				}
			}
		}

		// 모드 텍스트.
		string str_mode = MBText.text_mode_quick;
		// Mode 0 resolves by the speed flag. The switch below only overrides 1 (origin) and 2
		// (speed), so mode 0's choice survives, and any other mode stays quick.
		if (n_gameMode == 0)
		{
			if (MBGlobal.Instance().IsSpeed == true)
			{
				str_mode = MBText.text_mode_speed;
			}
			else
			{
				str_mode = MBText.text_mode_origin;
			}
		}

		switch (n_gameMode)
		{
			case 1: str_mode = MBText.text_mode_origin; break;
			case 2: str_mode = MBText.text_mode_speed; break;
		}

		// 인원 텍스트.
		string str_plyaer = MBText.text_2people_play;
		// 3 means three players, 4 means team play, and any other count, including 2, shows the
		// two-player text.
		switch (n_playerIdx)
		{
			case 3: str_plyaer = MBText.text_3people_play; break;
			case 4: str_plyaer = MBText.text_team_play; break;
		}

		// Player and mode go through the multi-label helper, while money is assigned directly.
		if (m_labelPlayerCnt != null) MBUtil.SetTextMultiLabel(m_labelPlayerCnt, str_plyaer);			// 인원.
		if (m_labelGameMode != null) MBUtil.SetTextMultiLabel(m_labelGameMode, str_mode);				// 모드.
		if (m_labelGameMondey != null) m_labelGameMondey.text = str_win;								// 배팅머니.
	}
}
