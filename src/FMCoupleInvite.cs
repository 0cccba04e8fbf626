/*
 * Couple invitation popup with two modes on one layout. SetData_Request fills it from a
 * recommended partner and shows the request panel with the gold cost of sending. SetData_Response
 * fills it from a received invite and shows the reward count, an optional buy-in percentage line
 * and the one-minute ignore toggle. Both call SetData_Common for the gender image, level, age
 * badge, money and profile picture. The OK handlers run m_onBtnOK and close through
 * base.CloseStart, which skips m_onBtnClose. Close, the back key and the auto-close timeout go
 * through the override and do call m_onBtnClose.
 */
using System;
using UnityEngine;

public class FMCoupleInvite : MBPopupLayer
{
	[Header("[CoupleInvite]")]
	public GameObject	m_goImgMale;
	public GameObject	m_goImgFemale;
	public UILabel		m_lbLevel;
	public UITexture	m_texUserPic;
	public UILabel		m_lbAgeType;
	public UISprite		m_sprAgeTypeBg;
	public UILabel		m_lbMoney;

	public UILabel			m_lbMainMsg;
	public ImageDownloader	m_downLoader;

	public System.Action	m_onBtnOK;
	public System.Action	m_onBtnClose;
	/// <summary>
	/// Set only by SetAutoClose(true) and ResetExpireTime. Update measures the auto-close delay
	/// from this value.
	/// </summary>
	float m_fOpenTime;
	public bool m_bAutoCloseTimer;

	[Header("[Request]")]
	public GameObject	m_goRequest;
	public UIInput		m_input;
	public UILabel		m_lbRequestGold;

	[Header("[Response]")]
	public GameObject	m_goResponse;
	public UILabel		m_lbResponseGold;
	public UILabel		m_lbInviteMsg;
	public GameObject	m_goOneMinCheck;
	public UIToggle		m_tgOneMinCheck;
	public UILabel		m_lbBuyIn;
	public MBBuyButton	m_buyBT;
	public MBIngameInviteData m_inviteData;
	/// <summary>
	/// SetAutoClose(true) overwrites this with its argument, which defaults to 0. A call without a
	/// delay therefore closes on the next Update.
	/// </summary>
	public float m_fCloseTimeDelay = 10f;

	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_CoupleInvite";

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		// # autoCloseTimer
		if( m_bAutoCloseTimer && Time.realtimeSinceStartup > m_fOpenTime + m_fCloseTimeDelay )
		{
			CloseStart();
			// Cleared after closing so the timeout fires only once.
			m_bAutoCloseTimer = false;
		}
	}

	public override void CloseStart()
	{
		// The base close runs first, then the close callback.
		base.CloseStart();
		if( m_onBtnClose != null ) m_onBtnClose();
	}

	public void OnclickedClose()
	{
		CloseStart();
	}

	public override void OnClickedBackKey()
	{
		OnclickedClose();
	}

	public void SetData_Request( FMRecommandCoupleInfo info )
	{
		if( info == null )
		{
			Debug.LogError( "FMCoupleInvite::SetData_Request(), null == info" );
			return;
		}

		// The picture URL is passed only when pic_onoff is 1; otherwise an empty string goes to
		// the downloader.
		SetData_Common( info.gender, info.user_lv, ( 1 == info.pic_onoff ) ? info.pic_url : string.Empty, info.age_type, info.open_age, info.game_money );

		// nickname
		if( info.gender == 1 )
			m_lbMainMsg.text = string.Format( MBText.waitroom_invite_couple_popup_gtom, info.nickname );
		else
			m_lbMainMsg.text = string.Format( MBText.waitroom_invite_couple_popup_mtog, info.nickname );

		// mode
		m_goRequest.SetActive( true );
		m_goResponse.SetActive( false );
		m_goOneMinCheck.SetActive( false );
		// The same amount is shown on the label and set as the buy button's gold price.
		m_lbRequestGold.text = MBDesignData.randCoupleMsgSendItemAmount.ToString();

		// buyBT
		m_buyBT.SetPrice(MBDesignData.randCoupleMsgSendItemAmount);
		m_buyBT.SetPriceType(MB_SHOP_TYPE_PRICE.GOLD);
	}


	public void SetData_Response( MBIngameInviteData data, bool bBuyIn = false, int nPercent = 100 )
	{
		if( data == null )
		{
			Debug.LogError( "FMCoupleInvite::SetData_Response(), null == data" );
			return;
		}

		m_inviteData = data;

		// The percentage line is filled only for buy-in invites. Otherwise it is blanked, so a
		// reused popup keeps no old text.
		if( bBuyIn )
		{
			if ( m_lbBuyIn != null )
				m_lbBuyIn.text = string.Format( "수락시 입장소지량을 {0}%로 자동설정 됩니다.", nPercent );
		}
		else
		{
			if (m_lbBuyIn != null)
				m_lbBuyIn.text = string.Empty;
		}

		// common
		SetData_Common( data.sender_gender, data.sender_user_lv, data.sender_pic_url, data.sender_age_type, data.sender_open_age, data.sender_game_money );

		// nickname
		if( data.sender_gender == 1 )
			m_lbMainMsg.text = string.Format( MBText.waitroom_invite_couple_popup_fromm, data.nick );
		else
			m_lbMainMsg.text = string.Format( MBText.waitroom_invite_couple_popup_fromg, data.nick );

		// mode
		m_goRequest.SetActive( false );
		m_goResponse.SetActive( true );
		m_goOneMinCheck.SetActive( true );

		if( string.IsNullOrEmpty( data.sender_text_message ) )
			m_lbInviteMsg.text = MBText.waitroom_invite_default_pr;
		else
			m_lbInviteMsg.text = data.sender_text_message;

		m_lbResponseGold.text = string.Format( "x{0}", MBDesignData.randCoupleMsgRecvItemAmount.ToString() );
	}

	/// <summary>
	/// Gender 1 shows the male image and 2 the female one. Any other value hides both. With
	/// open_age 1, ages 1 to 4 set the badge text and colour; any other age leaves the badge as it
	/// was. A closed age shows the closed-state text on grey (147, 147, 147). The profile is
	/// requested at 262 by 262 in RGB565, with the default profile supplied.
	/// </summary>
	void SetData_Common( int nGender, int nLevel, string url, int age, int open_age, double money )
	{
		// gender
		m_goImgMale.SetActive( 1 == nGender );
		m_goImgFemale.SetActive( 2 == nGender );

		// level
		m_lbLevel.text = nLevel.ToString();

		// agetype
		if (open_age == 1)
		{
			switch (age)
			{
			case 1: 
				m_lbAgeType.text = MBText.waitroom_invite_couple_popup_10;
				m_sprAgeTypeBg.color = new Color(44.0f/255.0f, 146.0f/255.0f, 251.0f/255.0f);
				break;
			case 2:
				m_lbAgeType.text = MBText.waitroom_invite_couple_popup_20;
				m_sprAgeTypeBg.color = new Color(1.0f, 216.0f/255.0f, 0.0f);
				break;
			case 3:
				m_lbAgeType.text = MBText.waitroom_invite_couple_popup_30;
				m_sprAgeTypeBg.color = new Color(71.0f/255.0f, 235.0f/255.0f, 113.0f/255.0f);
				break;
			case 4:
				m_lbAgeType.text = MBText.waitroom_invite_couple_popup_40;
				m_sprAgeTypeBg.color = new Color(168.0f/255.0f, 85.0f/255.0f, 232.0f/255.0f);
				break;
			}
		}
		else
		{
			m_lbAgeType.text = MBText.change_room_close_state;
			m_sprAgeTypeBg.color = new Color(147.0f/255.0f, 147.0f/255.0f, 147.0f/255.0f);
		}

		// money
		m_lbMoney.text = MBUtil.GetAngelMoney( money, false );

		// url
		m_downLoader.RequestProfileFromURLOrCache(m_texUserPic, 262, 262, TextureFormat.RGB565, url, MBImageDownload.Instance.GetDefaultProfile(), true);
	}

	/// <summary>
	/// Restarts the auto-close countdown without changing whether it is on or its delay.
	/// </summary>
	public void ResetExpireTime()
	{
		m_fOpenTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Passing false only stops the timer. The old open time and delay are kept.
	/// </summary>
	public void SetAutoClose( bool bAutoClose, float fCloseTimeDelaySec = 0f )
	{
		m_bAutoCloseTimer = bAutoClose;
		if( bAutoClose )
		{
			m_fOpenTime = Time.realtimeSinceStartup;
			m_fCloseTimeDelay = fCloseTimeDelaySec;
		}
	}

	/// <summary>
	/// The OK action and the close run only inside the callback handed to CheckForBuy, using the
	/// same gold amount shown in request mode.
	/// </summary>
	public void OnClickedRequest()
	{
		MBUtil.CheckForBuy( MB_SHOP_TYPE_PRICE.GOLD, MBDesignData.randCoupleMsgSendItemAmount,
			() =>
			{
                if (m_onBtnOK != null) m_onBtnOK();
                base.CloseStart();
			});
	}

	public void OnClickedResponse()
	{
        if (m_onBtnOK != null) m_onBtnOK();
        base.CloseStart();
    }

    /// <summary>
    /// Uses activeInHierarchy, so it also reports false whenever the popup itself is inactive.
    /// </summary>
    public bool isRequestMode()
	{
		return m_goRequest.activeInHierarchy;
	}

	public bool isIgnoreOneMin()
	{
		return m_tgOneMinCheck.value;
	}
}
