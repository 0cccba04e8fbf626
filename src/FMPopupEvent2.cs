/*
 * Popup that marks the comeback-message event as done, using a status stored locally for each
 * user, and sends the friend-invite button either to a friend list or to a login notice. Start
 * reads the status only when the SNS link is up and a Kakao player ID exists. It copies that
 * status into the shared user info before deciding whether the marker shows. Close defers to the
 * base popup's close sequence.
 */
using UnityEngine;

public class FMPopupEvent2 : MBPopupLayer
{
	public static string 	StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Event_05");
	public static string 	StateName_01 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Event_06");
	
	[Header("[FMPopupEvent2]")]
	public GameObject		m_doneEvent1;
	public GameObject		m_sendFriendOn;
	public GameObject		m_sendFriendOff;
	
	public static string	EventKeyV3		= "FuncReqKakaoEmotion_v3_2";		// WriteEventDoneModule.COMEBACKMSG 인증할 떄 썼던 값 칭구 초대
	public static string	EventKeyV4		= "FuncReqKakaoEmotion_v4_2";		// WriteEventDoneModule.COMEBACKMSG_V4 인증할 떄 썼던 값
	
	bool	m_bRequestCombackMsgList			= false;

	protected override void Start ()
	{
		// 휴면 칭구 초대
		m_doneEvent1.SetActive( false );
		if( Kakao3.IS_SNS_CONNECT							 &&
			!string.IsNullOrEmpty( MBUserInfo.Instance.KakaoPlayerID )	)
		{
			// The key joins the user's UID with EventKeyV4, so each account on the device keeps
			// its own status; a missing key yields NONE, which leaves the marker hidden.
			MBUserInfo.Instance.emoticon_reward_status	= PlayerPrefs.GetInt( MBUtil.GetLocalKey( MBUserInfo.Instance.strUID, EventKeyV4 ), (int)WriteEventDoneModule.NONE );
			bool	bDBStatus			= false;
			
			if( MBUserInfo.Instance.emoticon_reward_status == (int)WriteEventDoneModule.COMEBACKMSG   	||
				MBUserInfo.Instance.emoticon_reward_status == (int)WriteEventDoneModule.COMEBACKMSG_V4		)
				bDBStatus			= true;
			
			m_doneEvent1.SetActive( bDBStatus );
		}
		
		// 깃발 초대 비버튼 활성 비활성 도움이필요해
		m_sendFriendOn.SetActive( true );
		m_sendFriendOff.SetActive( false );
	}

	public	void	Close()
	{
		base.CloseStart();
	}
		
	public	void	OpenSendMessageFrinedPopup()
	{
		// Both refusal paths show the same message; only a connected account without the 7202 flag
		// reaches the friend list.
		if( Kakao3.IS_SNS_CONNECT == true )
		{
			// 북한 계정은 못함..
			if( MBUserInfo.Instance.m_is7202 )
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk( string.Empty, MBText.event_201803_login_text, true );
				return;
			}
			MBUIStateManager.Instance.PushPopupComeBackFriendsList();
		}
		else
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk( string.Empty, MBText.event_201803_login_text, true );
		}

	}
}
