/*
 * Runs an in-game popup through the stages of a final selection round, redrawing the title,
 * subtitle and OK/Cancel buttons for the local player on each server state update. SetLastPangInfo
 * is the entry point. It ignores a repeated state, finds the local player's entry by order, and in
 * the leader-wait stage gives the rank-0 player a turn gauge and auto-play data. A player with
 * zero experience also gets a tutorial balloon that a background tap advances once. OK and Cancel
 * send 1 or 0 to the server, and the play and game-end stages close the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_LastPang : MBInGamePopupUi
{
	/// <summary>
	/// Last applied stage; an update carrying the same state returns 0 without touching the UI.
	/// </summary>
	private eLAST_PANG_GAMETYPE eState;
	
	private UISprite m_sprBg;
	private UISprite m_sprTitle;
	private UILabel m_lbSubTitle;

	private UIButton m_btnOK;
	private UIButton m_btnCancle;

	private MBChessMan m_meChessman;

	private GameObject m_playPopup;

	private GameObject m_objTutoBtnEffect;

	/// <summary>
	/// Passed to auto-play as its only info entry when the local player must choose first; set it
	/// with SetSelect before the leader-wait update arrives.
	/// </summary>
	private int m_nSelect;
	
	// 빽돈 실행, true == 실행
	private bool m_bTutoBtnClick;
	
	// 먼저 초/종성을 뽑은 유저 == true
	private bool m_bMeFirstGrade;
	
	// 튜토리얼 둘러보기 이후 조작 가능
	private bool m_bTouchPossible;

	/// <summary>
	/// One entry per player in a state update: order is matched against the local user's e_Order to
	/// pick this client's entry, and rank 0 marks the player who chooses first.
	/// </summary>
	public class LastPangData
	{
		public MB_CHESSMAN	order;
		public MB_CHESSMAN	rank;
		public eLAST_PANG_GAMETYPE			state;
	}

	public UISprite m_btnOkImg;
	public UISprite m_btnCancelImg;

	public GameObject m_objTaxInfo;
	public UILabel m_labelTaxRank;

	private void Awake()
	{
		// Children are found by fixed names under "UIRoot", so renaming a prefab child makes Find
		// return null and the chained call throw.
		Transform DefaultT = base.transform.Find("UIRoot");

		m_sprBg = DefaultT.Find("Sprite_0").GetComponent<UISprite>();
		m_sprTitle = DefaultT.Find("Sprite_1").GetComponent<UISprite>();
		m_lbSubTitle = DefaultT.Find("Edit_1").GetComponent<UILabel>();

		m_btnOK = DefaultT.Find("Button_2").GetComponent<UIButton>();
		m_btnCancle = DefaultT.Find("Button_1").GetComponent<UIButton>();

		m_playPopup = DefaultT.Find("popup").gameObject;

		// The tutorial effect is a child of the OK button, so it is only visible while that button
		// is active.
		m_objTutoBtnEffect = m_btnOK.transform.Find("Tutorial_Effect").gameObject;

		// The play panel stays hidden until the PLAY stage turns it on.
		m_playPopup.SetActive( false );
	}

	public void SetSelect( int _nSelect )
	{
		m_nSelect = _nSelect;
	}

	public void OnClickedTutoBackGround()
	{
		// Advances only once, only for the first-choosing player with zero experience, and only
		// after the 1.5 second delay set in the leader-wait stage.
		if( !m_bTutoBtnClick && m_bMeFirstGrade && m_bTouchPossible )
		{
			LastPangNextTuto();
		}
	}

	public void LastPangNextTuto()
	{
		// Re-enables the colliders that the leader-wait tutorial disabled, then marks the tutorial
		// as advanced and shows balloon step 1.
		SetBtnEnable();

		m_bTutoBtnClick = true;

		ShowTutorialBalloon( true, 1);
	}

	/// <summary>
	/// Turns off the colliders so taps are ignored while the buttons stay visible; SetBtn instead
	/// toggles the UIButton components.
	/// </summary>
	public void SetAllBtnDisable()
	{
		m_btnOK.transform.GetComponent<BoxCollider>().enabled = false;
		m_btnCancle.transform.GetComponent<BoxCollider>().enabled = false;
	}

	public void SetBtnEnable()
	{
		m_btnCancle.transform.GetComponent<BoxCollider>().enabled = true;
		m_btnOK.transform.GetComponent<BoxCollider>().enabled = true;
	}

	public void TutoBtnEffectOn()
	{
		m_objTutoBtnEffect.SetActive( true );
	}

	protected override void Start()
	{
		base.Start();

		// Hidden at start; TutoBtnEffectOn is the only place here that shows it.
		m_objTutoBtnEffect.SetActive( false );
	}

	public void SetBtn( bool _bActive )
	{
		m_btnOK.enabled = _bActive;
		m_btnCancle.enabled = _bActive;
	}

	public override void CloseStart()
	{
		RemovePopup();
	}

	public void SetTaxView(bool bVisible, int nRank)
	{
		if(m_objTaxInfo != null)
		{
			m_objTaxInfo.SetActive(bVisible);
		}

		// The text is a format string whose {0} receives nRank; the label is updated even when
		// bVisible is false.
		string labelStr = MBText.ingame_popup_milgi_warning;

		if(m_labelTaxRank != null)
		{
			m_labelTaxRank.text = string.Format(labelStr, nRank);
		}
	}

	/// <summary>
	/// Returns a delay in seconds the caller can wait on: 1.5 for leader-wait, 2.0 for play, 0 for
	/// other stages and repeats. Example: a PLAY update returns 2.0 and closes the popup after 2
	/// seconds.
	/// </summary>
	public float SetLastPangInfo( byte state, List<LastPangData> listData)
	{
		// 내 상태 세팅
		// 내 상황을 먼저 반영
		if( (int)eState == (int)state )
		{
			return 0.0f;
		}

		eState = (eLAST_PANG_GAMETYPE)state;
		LastPangData data = null;

		for( int i = 0; i < listData.Count; ++i )
		{
			if( MBChessManManager.Instance().GetLocalUser().e_Order == listData[ i ].order )
			{
				data = listData[ i ];
				break;
			}
		}

		float deleyTime = 0f;

		switch( eState )
		{
		// These stages only clear the subtitle and hide the buttons, leaving the title and
		// background as they were.
		case eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_READY:
		case eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_YES:
		case eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_NO:
			m_lbSubTitle.text = string.Empty;
			m_btnOK.gameObject.SetActive( false );
			m_btnCancle.gameObject.SetActive( false );
			break;
		case eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_LEADER_WAIT:
			m_sprTitle.gameObject.SetActive( true );
			m_sprBg.gameObject.SetActive( true );
			m_playPopup.SetActive( false );

			if( data.rank == 0 ) // 선 잡은 사람 첫번쨰
			{				
				// Zero experience is treated as a first game: the buttons are locked and balloon
				// step 0 is shown unless the tutorial has already advanced.
				if( MBUserInfo.Instance.nExp.Val == 0)
				{
					SetAllBtnDisable();
					
					// 1,5초 후 터치 가능하게
					m_bMeFirstGrade = true;
					MBGlobal.Instance().DelayFunc(1.5f, () =>
						{
							m_bTouchPossible = true;
						});

					if (m_bTutoBtnClick == false)
					{
						ShowTutorialBalloon( true, 0 );
					}
				}

				// 지부터 선택 하세요.
				m_lbSubTitle.text = MBText.ingame_popup_milgi_first_select;

				m_btnOK.gameObject.SetActive( true );
				m_btnCancle.gameObject.SetActive( true );

				// Starts the selection countdown of LASTPANG_SELECT_TIME and turns off normal turn
				// use while choosing.
				MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart( true, MBConst.LASTPANG_SELECT_TIME, FM_GAUGE_TYPE.Null );
				MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn( false );

				// Arms auto-play for this stage from step 0 with m_nSelect as its single input.
				MBAutoPlay.Instance().SetAutoData( MB_AUTOPLAYTYPE.LAST_PANG, MBChessManManager.Instance().GetLocalUser(), true );
				MBAutoPlay.Instance().SetStep( 0 );
				List<int> kList = new List<int>();
				kList.Add( m_nSelect );
				MBAutoPlay.Instance().SetInfoData( kList, null, null);
			}
			else
			{
				// 첫번째 유저가 선택 중입니다.
				m_lbSubTitle.text = MBText.ingame_popup_milgi_second_wait;

				m_btnOK.gameObject.SetActive( false );
				m_btnCancle.gameObject.SetActive( false );
			}

			deleyTime = 1.5f;

			break;
		case eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_JOINER_WAIT:
			m_sprTitle.gameObject.SetActive( true );
			m_sprBg.gameObject.SetActive( true );
			m_playPopup.SetActive( false );

			// The roles are reversed from leader-wait: the rank-0 player now waits and the other
			// player chooses.
			if( data.rank == 0 ) // 선 잡은 사람 첫번쨰
			{
				// 첫번쨰 유저가 선택 중입니다.
				m_lbSubTitle.text = MBText.ingame_popup_milgi_first_wait;

				m_btnOK.gameObject.SetActive( false );
				m_btnCancle.gameObject.SetActive( false );
			}
			else // 종 잡은 사람
			{
				m_lbSubTitle.text = MBText.ingame_popup_milgi_second_select;

				m_btnOK.gameObject.SetActive( true );
				m_btnCancle.gameObject.SetActive( true );
			}
			break;

		case eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_PLAY:
			// 난장판 재판
			m_lbSubTitle.text = string.Empty;
			m_btnOK.gameObject.SetActive( false );
			m_btnCancle.gameObject.SetActive( false );
			m_sprTitle.gameObject.SetActive( false );
			m_sprBg.gameObject.SetActive( false );
			// Hides the title and background, shows the play panel, plays the prison animation
			// when one exists, and starts the narration.
			MBGamePlayManager.Instance().SetTurnBG( true );
			if( MBLandManager.Instance().m_aniPrison != null )
			{
				MBLandManager.Instance().m_aniPrison.Play( "EventLand_Prison_limit_ani" );
			}

			m_playPopup.SetActive( true );

			MBSoundManager.Instance().PlayOneVoice( "nar_lastpang_start" );

			ShowTutorialBalloon(false, 0);

			// ActionEnd is called only when auto-play reports no action in progress.
			if(!MBAutoPlay.Instance().IsAction())
			{
				MBAutoPlay.Instance().ActionEnd();
			}		

			// Stops the gauge and gives normal turn use back to the local player.
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart( false, 20f, FM_GAUGE_TYPE.Null );
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn( true );
			// Closes after 2 seconds, matching the delay returned to the caller.
			MBGlobal.Instance().DelayFunc(2.0f, () =>
			{
				CloseStart();

			});
			deleyTime = 2.0f;
			break;
		case eLAST_PANG_GAMETYPE.LAST_PANG_GAMETYPE_GAME_END:
			// 게임끝
			m_lbSubTitle.text = string.Empty;
			m_btnOK.gameObject.SetActive( false );
			m_btnCancle.gameObject.SetActive( false );

			if( MBAutoPlay.Instance().IsAction() == false )
			{
				MBAutoPlay.Instance().ActionEnd();
			}

			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart( false, 20f, FM_GAUGE_TYPE.Null );
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn( true );

			// The end stage closes at once, with no delay.
			CloseStart();

			break;
		}
		return deleyTime;
	}

	public void OnClickedOK()
	{
		ShowTutorialBalloon(false, 0);

		m_btnOK.gameObject.SetActive( false );
		m_btnCancle.gameObject.SetActive( false );
		// The buttons are hidden before sending, so each stage takes one answer from this popup: 1
		// for OK, 0 for cancel.
		MBNetworkTCP.Send_LastPang_Select( 1 );
	}

	public void OnClickedCancle()
	{
		ShowTutorialBalloon(false, 0);

		m_btnOK.gameObject.SetActive( false );
		m_btnCancle.gameObject.SetActive( false );
		MBNetworkTCP.Send_LastPang_Select( 0 );
	}
}
