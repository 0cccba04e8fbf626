/*
 * Shows the local player next to a friend just overtaken, each with a profile picture, rank and
 * score, and lets the player send a boast message. SetData must run first: it stores both friend
 * records, requests the profile images and fills the labels. Update then reapplies cached images
 * every frame. OnClickBoast opens a confirm popup whose OK starts an HTTP overtake request. On
 * success, a message goes to the lower friend, an action log is sent, an auto-closing notice
 * appears, and this popup closes.
 */
using UnityEngine;
using System;

public class Popup_RankingUp : MBPopupLayer 
{
	/// <summary>
	/// Resource path of the popup prefab, built from the UI popup folder and the class name.
	/// </summary>
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_RankingUp");

	public UITexture m_profileTexUp;
	public GameObject m_goRankUp;
	public UILabel m_lbNickNameUp;
	public UILabel m_lbTopMoneyUp;

	public UITexture m_profileTexDown;
	public GameObject m_goRankDown;
	public UILabel m_lbNickNameDown;
	public UILabel m_lbTopMoneyDown;

	private static Action brt;

	/// <summary>
	/// Set when a request starts and cleared by SetData; while it is true, further boast taps
	/// return at once.
	/// </summary>
	private bool m_bRequestBoast = false;

	/// <summary>
	/// Starts as empty records so Update can read ProfileURL before SetData runs.
	/// </summary>
	private MBFriendInfo m_infoUp = new MBFriendInfo();
	private MBFriendInfo m_infoDown = new MBFriendInfo();

	public override void OnBackground()
	{
	    base.OnBackground();
	}

	protected override void Start()
	{
	    base.Start();
	}

	public void OnClickClose()
	{
		CloseStart();
	}

	public void OnClickBoast()
	{
		if(m_bRequestBoast)
			return;

		// The confirm popup's m_onBtn0 starts the request; the response handler is built first so
		// that callback can pass it along.
		MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_sns_title_invite, MBText.RankingUp_Send_txt, true, false);
			popup.m_onBtn1 = () =>
			{
			};

			// Runs when the request completes; only the success branch acts.
			NetResponse response	=new NetResponse((NetResponse ret) => 
			{
				if(ret.isSuccess())	
				{
					Kakao3.SendGameMessage(Kakao3.eGameMsg.GameMsg_Boast, m_infoDown.socialInfo, null);

					// 로그에 추천 남기기
					LogDataForKakao logDataForKakao = new LogDataForKakao();
					logDataForKakao.label = m_infoDown.socialInfo.socialType.ToString();
					LogForKakao.SendActionLog(LogForKakao.eActionLog.social_rankBoast, logDataForKakao);

					MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, string.Format(MBText.RankingUp_msg, m_infoDown.socialInfo.NickName),true,4.5f);
					CloseStart();
				}
					
			});

			popup.m_onBtn0 = () =>
			{
				m_bRequestBoast = true;
		
				// The coroutine runs on the main frame object, not on either popup.
				MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncOverTake(m_infoUp, m_infoDown, response));
				popup.CloseStart();										
			};
	}

	void Update ()
	{
		string profileURL = m_infoUp.ProfileURL;

		// A length over 2 is the test for a usable URL; shorter or null values leave the texture
		// unchanged.
		if(profileURL != null && profileURL.Length > 2)
			MBImageDownload.Instance.SetProfileFromCache(m_profileTexUp, profileURL, MBImageDownload.Instance.GetDefaultProfile(), true);

		profileURL = m_infoDown.ProfileURL;
	
		if(profileURL != null && profileURL.Length > 2)
			MBImageDownload.Instance.SetProfileFromCache(m_profileTexDown, profileURL, MBImageDownload.Instance.GetDefaultProfile(), true);
	}

	public void SetData(MBFriendInfo infoUp, MBFriendInfo infoDown)
	{
		// Both records are required; on null the method logs and keeps the previous data and boast
		// flag.
		if(null == infoUp || null == infoDown) 
		{
			Debug.LogError("Popup_RankingUp::SetData(), (null == infoUp || null == infoDown)");
			return; 
		}
			

		m_infoUp = infoUp;
		m_infoDown = infoDown; 

		string profileURL = MBUserInfo.Instance.ProfileURL;
		
		if(profileURL != null && profileURL.Length > 2)
		{
			m_profileTexUp.enabled = true;
			MBImageDownload.Instance.RequestProfileFromURLOrCache(m_profileTexUp, 128, 128, TextureFormat.RGB565, profileURL, MBImageDownload.Instance.GetDefaultProfile());
		}
		else
		{
			m_profileTexUp.enabled = false;	
		}

		MBUtil.SetTextMultiLabel(m_goRankUp, string.Format(MBText.Ranking_num, infoUp.nFriendRanking)); 	
		// The upper side is the local user: the social nickname if social info exists, otherwise
		// the stored nickname.
		m_lbNickNameUp.text = MBUserInfo.Instance.socialInfo == null ? MBUserInfo.Instance.strNickname : MBUserInfo.Instance.socialInfo.NickName; 
		m_lbTopMoneyUp.text = MBUtil.GetMoneyStringTwoLayer(infoUp.dScore, false); 	

		profileURL = infoDown.ProfileURL;

		if(profileURL != null && profileURL.Length > 2)
		{
			m_profileTexDown.enabled = true;	
			MBImageDownload.Instance.RequestProfileFromURLOrCache(m_profileTexDown, 128, 128, TextureFormat.RGB565, profileURL, MBImageDownload.Instance.GetDefaultProfile());
		}
		else
		{
			m_profileTexDown.enabled = false;
		}

		MBUtil.SetTextMultiLabel(m_goRankDown, string.Format(MBText.Ranking_num, infoDown.nFriendRanking)); 

		MBFriendInfo kakaoInfo = LeaderBoardForKakao.GetKakaoFriend(infoDown);

		// Uses the friend-list social nickname when a match is found, otherwise the nickname in
		// infoDown.
		m_lbNickNameDown.text = kakaoInfo == null ? infoDown.strNickname : kakaoInfo.socialInfo.NickName;   	

		m_lbTopMoneyDown.text = MBUtil.GetMoneyStringTwoLayer(infoDown.dScore, false); 

		// Resets the flag so a boast can be sent for this data.
		m_bRequestBoast = false;
	}
}
