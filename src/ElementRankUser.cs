using System;
using UnityEngine;

/// <summary>
/// One row of the friend or world ranking: place (with a medal for 1 to 3), nickname, score and
/// profile picture. Friend rows carry a button to send the friend a gift.
/// </summary>
public class ElementRankUser : MonoBehaviour
{
	public enum eGiftState
	{
		kEnable,
		kDisable,
	}

	public UILabel		m_labelRank;
	public UISprite		m_spriteRankIcon;
	public UILabel		m_labelName;
	public UILabel		m_labelScore;
	public UITexture	m_texProfile;
	public UIButton		m_btnUser;
	public UIButton		m_btnSend;

	private MBFriendInfo	m_userInfo = null;
	private Action			m_onClickUser = null;

	public MBFriendInfo GetUserInfo()
	{
		return m_userInfo;
	}

	/// <summary>
	/// Friend ranking: the weekly friend place and score. The gift button is for the friends, not
	/// the player's own row, and takes a touch when the friend had no gift today.
	/// </summary>
	public void SetFriendRank(MBFriendInfo userInfo, Action onClickUser)
	{
		SetUser(userInfo, onClickUser, userInfo.nFriendRanking, userInfo.dScore);

		if (m_btnSend != null)
		{
			m_btnSend.gameObject.SetActive(userInfo.strUID != MBUserInfo.Instance.strUID);
		}
		bool bSentToday = userInfo.lSendEnergyTimeStamp != 0 && MBUtil.ToDateTimeFromEpoch(userInfo.lSendEnergyTimeStamp).ToLocalTime().Date == MBUtil.ToDateTimeFromNow().ToLocalTime().Date;
		SetSendBT(bSentToday ? eGiftState.kDisable : eGiftState.kEnable);
	}

	/// <summary>
	/// World ranking: the global place and score; no gift button.
	/// </summary>
	public void SetWorldRank(MBFriendInfo userInfo, Action onClickUser)
	{
		SetUser(userInfo, onClickUser, userInfo.nGlobalRanking, userInfo.dGlobalScore);

		if (m_btnSend != null)
		{
			m_btnSend.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A disabled gift button stays shown but greyed and takes no touches.
	/// </summary>
	public void SetSendBT(eGiftState eState)
	{
		if (m_btnSend == null)
			return;

		m_btnSend.isEnabled = (eState == eGiftState.kEnable);
	}

	/// <summary>
	/// Loads the profile picture of the row's user; the default picture while there is none.
	/// </summary>
	public void UpdateProfile()
	{
		if (m_userInfo == null || m_texProfile == null)
			return;

		ImageDownloader downLoader = GetComponent<ImageDownloader>();
		if (downLoader == null)
		{
			downLoader = gameObject.AddComponent<ImageDownloader>();
		}

		downLoader.RequestProfileFromURLOrCache(m_texProfile, 128, 128, TextureFormat.RGB565, m_userInfo.ProfileURL,
		                                        MBImageDownload.Instance.GetDefaultProfile(), true);
	}

	public void OnClickedUser()
	{
		if (m_onClickUser != null)
		{
			m_onClickUser();
		}
	}

	void SetUser(MBFriendInfo userInfo, Action onClickUser, long nRank, double dScore)
	{
		m_userInfo = userInfo;
		m_onClickUser = onClickUser;

		if (m_labelRank != null)
		{
			m_labelRank.text = nRank > 0 ? nRank.ToString() : "-";
		}

		if (m_spriteRankIcon != null)
		{
			bool bMedal = nRank > 0 && nRank <= 3;
			m_spriteRankIcon.gameObject.SetActive(bMedal);
			if (bMedal)
			{
				m_spriteRankIcon.spriteName = string.Format("icon_medal_{0:00}", nRank);
			}
		}

		if (m_labelName != null)
		{
			m_labelName.text = userInfo.strNickname;
		}

		if (m_labelScore != null)
		{
			m_labelScore.text = dScore >= 0 ? dScore.ToString("#,0") : "-";
		}

		if (m_btnUser != null)
		{
			EventDelegate.Set(m_btnUser.onClick, OnClickedUser);
		}
	}
}
