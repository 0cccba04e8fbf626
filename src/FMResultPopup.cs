/*
 * Fills in and drives the result popup shown after a game or when a past game is opened from a
 * mail. After `Init` hides every optional badge, one of the two `SetData` overloads fills the
 * labels: the rank overload from live result data, the mail overload from a stored
 * `LastGameResultInfo`. The rank overload also starts `CheckPop`, which fetches fresh user data
 * before any level-up or review popups appear, and may start a step-by-step tutorial that
 * `SetTutorial` and `NextTutorial` advance. Closing runs through `OnClickedEnd`, then
 * `CheckAssetVersion`, then `OutProcess`, which picks the next scene from the tutorial state, the
 * kick flag and the match type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FMResultPopup : MonoBehaviour {
	[Header("[Win&Lose]")]
	public GameObject m_objWinParent;
	public UILabel m_labelWinPriceText;
	public GameObject m_objWinTaxFriend;
	public UILabel m_labelWinTax;
	public GameObject m_objLoseParent;
	public UILabel m_labelLosePriceText;
	public GameObject m_objLoseTaxFriendFriend;
	public UILabel m_labelLoseTax;
	[Header("[Reward]")]
	public UILabel m_labelRankPoint;
	public UILabel m_labelExp;
	public GameObject m_objExpEvent;
	public UILabel m_labelExpEvent;
	public GameObject m_objExpBouns;
	public UILabel m_labelExpBonus;
	public UILabel m_labelCon;
	public GameObject m_objConEvent;
	public UILabel m_labelConEvent;
	public GameObject m_objConBouns;
	public UILabel m_labelConBonus;
	public GameObject m_objConVip;
	public UILabel m_labelVipMulty;
	public UILabel LandmarkTitle;
	public UILabel	m_labelRemainCnt;
	public UILabel	m_labelRemainConCnt;
	public UILabel	EmptyDesc;
	public UILabel m_labelScore;
	public GameObject m_objCardModel;
	public UIGrid m_gridCard;

	MBUIBuildingInfoPopup m_infoPopup;
	public UILabel ConfirmBtnTitle;
	public GameObject m_objWinTaxParent;
	public GameObject m_objLoseTaxParent;
	public GameObject m_objTutorial;
	/// <summary>
	/// Set from the result data in the rank `SetData`; `OutProcess` reads it to drop the TCP
	/// connection and return to the main menu instead of the wait room.
	/// </summary>
	private bool m_bRoomServerKick = false;
	/// <summary>
	/// Written in `SetData` before `CheckPop` starts, and read by `CheckPop` only after its two
	/// awaited requests, so it is settled by then.
	/// </summary>
	private bool isLevelupPop = false;

	[Header("Event")]
	public GameObject	m_objRewardEvent;
	public GameObject	m_objDropEventParent;
	public UITexture	m_dropEventTexture;
	public GameObject	m_objOptionKeyEvent;
	public UISprite		m_sprEventBg;
	public UILabel		m_labelEventCnt;
	[Header("Mail")]
	public UILabel		ElapsedTime;
	public UILabel		Personnel;
	public UILabel		GameMode;
	public UILabel		MailDeleteBtnTitle;
	/// <summary>
	/// Kept only so that `OnClickMailDelete` can send the id of the mail this popup shows.
	/// </summary>
	MBMailInfo m_mailInfo;

	/// <summary>
	/// The rank `SetData` indexes this list directly, so it needs at least six labels, and eight
	/// when both score bonuses show.
	/// </summary>
	public List<UILabel> m_listScoreLabel;
	public GameObject m_objScoreParent;

	/// <summary>
	/// Set from the result's exit flag; in a rank match `OutProcess` uses it to reconnect fresh as
	/// room owner instead of sending an exit-room message.
	/// </summary>
	public bool bGameBankExit = false;

	public UISprite m_sprScoreBg;

	FMTutorialGuide m_tutoguide;
	GameObject		m_objTutoGuide;
	/// <summary>
	/// Current tutorial balloon, from 1 to 7; any other value matches no case in `SetTutorial`, so
	/// no balloon changes.
	/// </summary>
	int m_nTutorialIdx = 0;
	/// <summary>
	/// Set only in `Init` when the tutorial step is Ready, and cleared at balloon 7; while it is
	/// true, `OnClickedEnd` ignores clicks and reward cards get no collider.
	/// </summary>
	bool m_bTutorial = false;

	public GameObject m_objScoreTextParent;

	/// <summary>
	/// Runs on this popup, so destroying the popup stops any step not yet reached, while each
	/// request already started on the main frame keeps running. User info is refreshed first, so
	/// the level-up popup that follows reads the new level.
	/// </summary>
	IEnumerator CheckPop()
	{
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo());
		// The season points the game gave, which the wait room compares with nLastSeasonPoint.
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestSeasonPassData());
		// The popups wait one second so they appear after the result screen has settled; the
		// analytics event fires only on reaching exactly level 10.
		if(isLevelupPop == true)
		{
			yield return new WaitForSeconds(1f);
			MBSoundManager.Instance().PlayOneVoice("nar_level_up");
			MBUIStateManager.Instance.PushPopupUserLevelUp(true, null);
			if(MBUserInfo.Instance.nLevel.Val == 10)
			{
				SingularSDK.Event("Level", "NUMBER", "10");
			}

			//레벨업시 리뷰이벤트
			bool bEnableReviewPopup = true;
			if (bEnableReviewPopup)
			{
				// The flag is stored per user id, with a null id falling back to an empty string,
				// so each account on a device gets the review prompt at most once.
				string strReviewPopupKey = string.Format("ReviewPopup_{0}", (MBUserInfo.Instance.strUID ?? string.Empty));
				int isEnablePopup = PlayerPrefs.GetInt(strReviewPopupKey, 0);
				if (isEnablePopup == 0)
				{
					KakaoOptionParamReview reviewOption = MBUtil.GetKakaoParamsForReview(eKaKaoEventType.review_link);
					// The level must lie within the option's inclusive range, for example min 5
					// and max 15 accepts levels 5 through 15.
					if (reviewOption != null && reviewOption.bActive == true && MBUserInfo.Instance.nLevel.Val >= reviewOption.nLvMin && MBUserInfo.Instance.nLevel.Val <= reviewOption.nLvMax)
					{
						MBUIStateManager.Instance.PushReview (string.Empty, reviewOption.desc, 
							onBtn0: () => {
								Application.OpenURL(reviewOption.url);
							},
							onBtn1: () => {
							}
						);
						// The flag is set as soon as the prompt is pushed, whichever button is
						// pressed, so it never shows again for this id.
						PlayerPrefs.SetInt(strReviewPopupKey, 1);
					}
				}
			}
		}



		// Needs the SNS link flag, a non-empty player id, no in-game tutorial and an active event
		// window.
		if(Kakao3.IS_SNS_CONNECT == true && string.IsNullOrEmpty(MBUserInfo.Instance.KakaoPlayerID) == false && MBTutorialManager.Instance().IsIngameTutorial == false)
		{
			//이모티콘 이벤트 확인
			if(MBUtil.IsKaKaoEventTime(eKaKaoEventType.open_Limited2) == true)
			{
				MBUserInfo.Instance.emoticon_reward_status = PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, FMPopupEvent2.EventKeyV4), -1);
				// The stored status defaults to -1 when no value is saved; the reward request goes
				// out only for 0 or -1, so any other saved status skips the network call.
				if(MBUserInfo.Instance.emoticon_reward_status == 0 || MBUserInfo.Instance.emoticon_reward_status == -1)
				{
					yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncKaKaoEmotion_V3(MBUserInfo.Instance.KakaoPlayerID));
				}
			}
		}
	}

	/// <summary>
	/// Loads the balloon prefab on first use and then shows the balloon for `m_nTutorialIdx`. Every
	/// balloon's action calls `NextTutorial`, so each tap moves on by one step.
	/// </summary>
	public void SetTutorial()
	{
		if(m_objTutorial != null)
		{
			m_objTutorial.SetActive(false);
		}
		//튜토리얼 적용
		string		strPath_balloon	= MBResConst.UI_COMMON_PATH + "Tutorial_balloon";
		if(m_objTutoGuide == null)
		{
			m_objTutoGuide		= MBUtil.LoadPrefabOrigTransform(strPath_balloon, gameObject);
			if(m_objTutoGuide != null)
			{
				m_tutoguide		= m_objTutoGuide.GetComponent<FMTutorialGuide>();
				// `m_tutoguide` is assigned only when the prefab loads, and the switch below uses
				// it without a check.
				m_tutoguide.SetSortOrder(2);
			}
		}

		// Each case overwrites the first offset; only step 7 uses the second offset, passing true
		// so that it applies.
		Vector3 v3Offset = new Vector3(100,100,100);
		Vector3 v3Offset2 = new Vector3(100,100,100);
		Action action	= () => {NextTutorial();};
		switch(m_nTutorialIdx)
		{
			case 1:
				v3Offset = new Vector3(188f,159,0);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp,v3Offset, false, v3Offset2, MBText.tutorial_force_ingame_result_step1_tch, action,true);
				break;	
			case 2:
				v3Offset = new Vector3(-246f,-6,0);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftUp,v3Offset, false, v3Offset2, MBText.tutorial_force_ingame_result_step2_tch, action,true);
				break;	
			case 3:
				v3Offset = new Vector3(31f,-6,0);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftUp,v3Offset, false, v3Offset2, MBText.tutorial_force_ingame_result_step3_tch, action,true);
				break;	
			case 4:
				v3Offset = new Vector3(267f,-6,0);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftUp,v3Offset, false, v3Offset2, MBText.tutorial_force_ingame_result_step4_tch, action,true);
				break;	
			case 5:
				v3Offset = new Vector3(538f,-6,0);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftUp,v3Offset, false, v3Offset2, MBText.tutorial_force_ingame_result_step5_tch, action,true);
				break;	
			case 6:
				v3Offset = new Vector3(601,71,0);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown,v3Offset, false, v3Offset2, MBText.tutorial_force_ingame_result_step6_tch, action,true);
				break;	
			case 7:
				v3Offset = new Vector3(760,-435,0);
				v3Offset2 = new Vector3(223,-419,0);
				// The last balloon shows the tutorial object and clears `m_bTutorial`, which is
				// the only place the flag goes false, so `OnClickedEnd` starts working from here
				// on.
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left,v3Offset, true, v3Offset2, MBText.tutorial_force_ingame_result_step7_btn, action, false, false);
				if(m_objTutorial != null)
				{
					m_objTutorial.SetActive(true);
				}
				m_bTutorial = false;
				break;	
		}
	}

	/// <summary>
	/// Each call moves the tutorial on by exactly one step; past 7 the switch matches nothing and
	/// no balloon changes.
	/// </summary>
	public void NextTutorial()
	{
		m_nTutorialIdx++;
		SetTutorial();
	}


	/// <summary>
	/// Call this before either `SetData`. It hides every badge so that `SetData` only has to show
	/// the ones that apply, fills the fixed titles, and arms the tutorial when the stored step is
	/// Ready. It never clears `m_bTutorial`.
	/// </summary>
	public void Init()
	{
		if(m_objWinParent != null)
		{
			m_objWinParent.SetActive(false);
		}
		if(m_objLoseParent != null)
		{
			m_objLoseParent.SetActive(false);
		}
		if(m_objWinTaxFriend != null)
		{
			m_objWinTaxFriend.SetActive(false);
		}
		if(m_objLoseTaxFriendFriend != null)
		{
			m_objLoseTaxFriendFriend.SetActive(false);
		}
		if(m_objExpEvent != null)
		{
			m_objExpEvent.SetActive(false);
		}
		if(m_objExpBouns != null)
		{
			m_objExpBouns.SetActive(false);
		}
		if(m_objConEvent != null)
		{
			m_objConEvent.SetActive(false);
		}
		if(m_objConBouns != null)
		{
			m_objConBouns.SetActive(false);
		}
		if(m_objConVip != null)
		{
			m_objConVip.SetActive(false);
		}
		
		if(m_objDropEventParent != null)	m_objDropEventParent.SetActive(false);
		if(m_dropEventTexture != null)		m_dropEventTexture.gameObject.SetActive(false);
		if(m_objOptionKeyEvent != null)		m_objOptionKeyEvent.SetActive(false);
		if(m_sprEventBg != null)			m_sprEventBg.gameObject.SetActive(false);
		if(m_objRewardEvent != null)		m_objRewardEvent.SetActive(false);

		if(m_objOptionKeyEvent != null)		m_objOptionKeyEvent.SetActive(false);
		if( LandmarkTitle != null)			LandmarkTitle.text				= MBText.text_ingame_result_landmark;
		if( MailDeleteBtnTitle != null)		MailDeleteBtnTitle.text			= MBText.button_ingame_result_del;
		if(m_objTutorial != null)		m_objTutorial.SetActive(false);
		if(FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
		{
			m_bTutorial = true;
		}

		if(m_objScoreParent != null)			m_objScoreParent.SetActive(false);
	}

	/// <summary>
	/// Toggles from `activeInHierarchy`, so while an ancestor is hidden the value reads false and
	/// each click sets the panel active.
	/// </summary>
	public void OnclickedScore()
	{
		if(m_objScoreParent != null)
		{
			m_objScoreParent.SetActive(!m_objScoreParent.activeInHierarchy);
		}
	}

	/// <summary>
	/// `nCardCurrent` of 0 means the landmark count is full, and `nDailyConCnt` of 0 means the
	/// daily coin count is used up. The method ends by sending the regame choice and, if `Init`
	/// armed it, starting the tutorial at step 1.
	/// </summary>
	public void SetData(MBGamePlayManager.FMResultRank rankData, int nCardMax, int nCardCurrent, int nDailyConCnt)
	{
		if(ConfirmBtnTitle != null) ConfirmBtnTitle.text = MBText.button_RoomExit;
	
		
		// Only the value 1 counts as a kick; any other value leaves the normal exit path.
		m_bRoomServerKick = rankData.m_nRoomServerKick == 1 ? true : false;

		// The level is read before CheckPop refreshes the user info, so comparing it with the
		// level the exp gained in this game reaches finds the level-up.
		int nLevelOld = MBUserInfo.Instance.nLevel.Val;
		// For example, a stored level of 9 with result exp mapping to level 10 arms the level-up
		// popup.
		MBFriendInfo.MBUserLevInfo lvInfo = MBUserInfo.Instance.GetLvInfo(rankData.m_nTotalExp);
		if(nLevelOld < lvInfo.m_lv)
		{
			isLevelupPop = true;	
		}

		//시즌결과 보여주기 위해 
		MBUserInfo.Instance.nLastSeasonPoint = MBUserInfo.Instance.SeasonPass.UserTotalPoint;
		MBUserInfo.Instance.bChangeSeasonPoint = true;
		if(FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.IngameResult || FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready) {
			MBUserInfo.Instance.nLastSeasonPoint = 0;
			MBUserInfo.Instance.bChangeSeasonPoint = false;
		}

		StartCoroutine(CheckPop());

		if(rankData.m_nWin == 1)
		{
			MBSoundManager.Instance().PlayOneShot("BGM_result_win");
			if(m_objWinParent != null)
			{
				m_objWinParent.SetActive(true);
			}
			// Only positive totals get a "+" prefix; zero and below are shown as
			// `GetMoneyStringTwoLayer` returns them.
			if(rankData.m_dTotalMoney > 0D)
			{
				if (m_labelWinPriceText != null)
				{
					MBUtil.SetTextMultiLabel(m_labelWinPriceText, "+" + MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney));
				}
			}
			else
			{
				if (m_labelWinPriceText != null)
				{
					MBUtil.SetTextMultiLabel(m_labelWinPriceText, MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney));
				}
			}
			// The friend-tax badge shows whenever any sale tax applies, independently of the final
			// tax text below.
			if(rankData.m_nSaleTax > 0)
			{
				if(m_objWinTaxFriend != null)
				{
					m_objWinTaxFriend.SetActive(true);
				}
			}
			// The tax is stored in hundredths of a percent: 1250 becomes 1250 / 100 = 12.5,
			// printed as "12.50%" with N2, whose separators follow the current culture.
			int nTax = rankData.m_nFinalTax;
			string strTax = string.Format("{0:N2}{1}", ( nTax / 100d ),"%");
			// At zero tax the tax row is hidden when nothing was earned, and otherwise reads as an
			// exemption.
			if(nTax == 0)
			{
				if(rankData.m_dTotalMoney <= 0D)
				{
					if(m_objWinTaxParent != null)
					{
						m_objWinTaxParent.SetActive(false);
					}
				}
				else
				{
					strTax = MBText.result_tax_exemption ;//"세금면제";
				}
			}

			if(m_labelWinTax != null)	m_labelWinTax.text = strTax ;
		}
		else
		{
			// The lose branch mirrors the win branch, with the lose widgets.
			MBSoundManager.Instance().PlayOneShot("BGM_result_lose");
			if(m_objLoseParent != null)
			{
				m_objLoseParent.SetActive(true);
			}
			if(rankData.m_dTotalMoney > 0D)
			{
				if (m_labelLosePriceText != null)
				{
					MBUtil.SetTextMultiLabel(m_labelLosePriceText, "+" + MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney));
				}
			}
			else
			{
				if (m_labelLosePriceText != null)
				{
					MBUtil.SetTextMultiLabel(m_labelLosePriceText, MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney));
				}
			}

			if(rankData.m_nSaleTax > 0)
			{
				if(m_objLoseTaxFriendFriend != null)
				{
					m_objLoseTaxFriendFriend.SetActive(true);
				}
			}
			int nTax = rankData.m_nFinalTax;
			string strTax = string.Format("{0:N2}{1}", ( nTax / 100d ),"%");
			if(nTax == 0)
			{
				if(rankData.m_dTotalMoney <= 0D)
				{
					if(m_objLoseTaxParent != null)
					{
						m_objLoseTaxParent.SetActive(false);
					}
				}
				else
				{
					strTax = MBText.result_tax_exemption ;//"세금면제";
				}
			}

			if(m_labelLoseTax != null)	m_labelLoseTax.text = strTax ;
		}

		if(m_labelExp != null)
		{
			m_labelExp.text = rankData.m_nTotalExp.ToString();
		}
		// 경험치 이벤트
		if(rankData.m_nExpEvent > 1)
		{
			if(m_objExpEvent != null)
			{
				m_objExpEvent.SetActive(true);
			}
			if(m_labelExpEvent != null)
			{
				m_labelExpEvent.text = string.Format("X{0}", rankData.m_nExpEvent);
			}
		}
		//경험치 보너스 스킬
		if(rankData.m_nDiceSkillExpPer > 0)
		{
			if(m_objExpBouns != null)
			{
				m_objExpBouns.SetActive(true);
			}
			if(m_labelExpBonus != null)
			{
				m_labelExpBonus.text = string.Format("{0}%",rankData.m_nDiceSkillExpPer);
			}
		}

		{
			Vector3 v3Offset = Vector3.one;
			// When the event multiplier is at most 2 or there is no skill bonus, the event badge
			// (if shown), otherwise the skill badge, moves to x = -20 and keeps its y. For
			// example, event 3 with skill 10% moves neither badge.
			if (rankData.m_nExpEvent <= 2 || rankData.m_nDiceSkillExpPer <= 0)
			{
				if (rankData.m_nExpEvent > 1)
				{
					if (m_objExpEvent != null)
					{
						v3Offset = m_objExpEvent.transform.localPosition;
						m_objExpEvent.transform.localPosition = new Vector3(-20, v3Offset.y, 0);
					}
				}
				else if (rankData.m_nDiceSkillExpPer > 0)
				{
					if (m_objExpBouns != null)
					{
						v3Offset = m_objExpBouns.transform.localPosition;
						m_objExpBouns.transform.localPosition = new Vector3(-20, v3Offset.y, 0);
					}
				}
			}
		}

		if(m_labelCon != null)
		{
			m_labelCon.text = rankData.m_nTotalCon.ToString();
		}
		bool bEvent = false;
		bool bVip = false;
		bool bBonus = false;

		// 코인 이벤트		
		if(rankData.m_nGoldEvent > 1)
		{
			bEvent = true;
			if(m_objConEvent != null)
			{
				m_objConEvent.SetActive(true);
			}
			if(m_labelConEvent != null)
			{
				m_labelConEvent.text = string.Format("X{0}", rankData.m_nGoldEvent);
			}
		}
		//코인 보너스 스킬
		if(rankData.m_nDiceSkillConPer > 0)
		{
			bBonus = true;
			if(m_objConBouns != null)
			{
				m_objConBouns.SetActive(true);
			}
			if(m_labelConBonus != null)
			{
				m_labelConBonus.text = string.Format("{0}%",rankData.m_nDiceSkillConPer);
			}
		}
		//VIP
		if (rankData.m_nGoldEvent < 2 && rankData.m_nIsVip == 1)
		{
			bVip = true;
			if (m_objConVip != null)
			{
				m_objConVip.SetActive(true);
			}
			if (m_labelVipMulty != null)
			{
				m_labelVipMulty.text = string.Format("x{0}", rankData.m_dVIPGoldMulty);
			}
		}

		{
			Vector3 v3Offset = Vector3.one;
			// With no skill bonus, the event badge, otherwise the VIP badge, moves to x = -20.
			// With a skill bonus, that badge moves only when neither the event nor the VIP badge
			// shows.
			if (bEvent == false || bVip == false || bBonus == false)
			{
				if (bBonus == false)
				{
					if (bEvent)
					{
						if (m_objConEvent != null)
						{
							v3Offset = m_objConEvent.transform.localPosition;
							m_objConEvent.transform.localPosition = new Vector3(-20, v3Offset.y, 0);
						}
					}
					else if (bVip)
					{
						if (m_objConVip != null)
						{
							v3Offset = m_objConVip.transform.localPosition;
							m_objConVip.transform.localPosition = new Vector3(-20, v3Offset.y, 0);
						}
					}
				}
				else
				{
					if (bEvent == false && bVip == false)
					{
						if (m_objConBouns != null)
						{
							v3Offset = m_objConBouns.transform.localPosition;
							m_objConBouns.transform.localPosition = new Vector3(-20, v3Offset.y, 0);
						}
					}
				}
			}
		}

		// Zero remaining cards shows the full text and the card model; any other count is
		// formatted into the count text.
		if(nCardCurrent == 0)
		{
			if(m_labelRemainCnt != null)m_labelRemainCnt.text = string.Format (MBText.text_ingame_result_landmark_full);
			if(m_objCardModel != null)	m_objCardModel.SetActive(true);
		}
		else
		{
			if(m_labelRemainCnt != null)m_labelRemainCnt.text = string.Format(MBText.text_ingame_result_landmark_count,nCardCurrent);		
			if(m_objCardModel != null)	m_objCardModel.SetActive(false);
		}





		// A positive count is formatted into the text; zero or less shows the full text.
		if(nDailyConCnt > 0)
		{
			if(m_labelRemainConCnt != null) m_labelRemainConCnt.text = string.Format(MBText.text_ingame_result_con_count,nDailyConCnt);
		} 
		else 
		{
			if(m_labelRemainConCnt != null) m_labelRemainConCnt.text = string.Format(MBText.text_ingame_result_con_full);
		}

		// Only results that carry score data rebuild the breakdown rows; without it the rows keep
		// their state and the total stays 0.
		int nScore = 0;
		if(rankData.m_listScoreData != null)
		{
			if(m_listScoreLabel != null)
			{
				for(int i=0; i<m_listScoreLabel.Count;i++)
				{
					m_listScoreLabel[i].gameObject.SetActive(false);
				}
			}

			// There is one slot per score id, with id n stored at n - 1. For example, id 9 with
			// value 300 sets `scoreValues[8]` to 300.
			int [] scoreValues = new int[20];
			int [] multiValues = new int[20];
			for(int i=0; i<scoreValues.Length;i++)
			{
				scoreValues[i] = 0;
				multiValues[i] = 0;
			}
			for(int i=0; i<rankData.m_listScoreData.Count;i++)
			{
				MBGamePlayManager.FMScoreData scoreData = rankData.m_listScoreData[i];
				int scoreId 	= scoreData.m_nScoreId;
				int scoreValue 	= scoreData.m_nScoreValue;
				int multiValue 	= scoreData.m_nMultiValue;
				// Entries with a value of 0 or less, or an id above 20, are skipped. A repeated id
				// overwrites its slot but still adds to `nScore`.
				int idx = scoreId - 1;
				if(idx < scoreValues.Length &&  scoreValue > 0)
				{
					scoreValues[idx] 	= scoreValue;
					multiValues[idx]	= multiValue;
					nScore += scoreValue;
				}
			}

			string title= "승리";
			Color32 color;
			int nBattleScore = 0;
			// The first row sums slots 11 to 14, which are ids 12 to 15; only its title depends on
			// the win flag.
			for(int i = 11; i < 15; i++)
			{
				nBattleScore += scoreValues[i];
			}
			if(rankData.m_nWin == 1)
			{
				title = MBText.text_details_list1;
				color = new Color32(34,81,132, 255);
				m_listScoreLabel[0].text = string.Format ("{0} : {1}",title, nBattleScore);	

			}
			else
			{
				title = MBText.text_details_list2;
				color = new Color32(34,81,132, 255);
				m_listScoreLabel[0].text = string.Format ("{0} : {1}",title, nBattleScore);	
			}
			m_listScoreLabel[0].color = color;	
			m_listScoreLabel[0].gameObject.SetActive(true);	


			// Rows 1 and 2 show slots 8 and 9. A zero value shows only the title, in the paler
			// colour.
			title = MBText.text_details_list3;
			if(scoreValues[8] > 0)
			{
				color = new Color32(34,81,132, 255);
			}
			else
			{
				color = new Color32(181,204,231, 255);
			}
			if(scoreValues[8] > 0)
			{
				
				m_listScoreLabel[1].text = string.Format ("{0} : {1}",title, scoreValues[8]);	
			}
			else
			{
				m_listScoreLabel[1].text =  title;
			}
			m_listScoreLabel[1].color = color;		
			m_listScoreLabel[1].gameObject.SetActive(true);	


			title = MBText.text_details_list7;
			if(scoreValues[9] > 0)
			{
				color = new Color32(34,81,132, 255);
			}
			else
			{
				color = new Color32(181,204,231, 255);
			}
			if(scoreValues[9] > 0)
			{
				
				m_listScoreLabel[2].text = string.Format ("{0} : {1}",title, scoreValues[9]);	
			}
			else
			{
				m_listScoreLabel[2].text =  title;
			}
			m_listScoreLabel[2].color = color;		
			m_listScoreLabel[2].gameObject.SetActive(true);	





			// Rows 3 to 5 show slots 0 to 2, with the matching `multiValues` entry as a count
			// before the score.
			if(scoreValues[0] > 0)
			{
				color = new Color32(34,81,132, 255);
			}
			else
			{
				color = new Color32(181,204,231, 255);
			}
			title = MBText.text_details_list4;
			m_listScoreLabel[3].text = title;
			if(scoreValues[0] > 0)
			{
				m_listScoreLabel[3].text = string.Format ("{0} {1}개 : {2}",title, multiValues[0], scoreValues[0]);	
			}
			else
			{
				m_listScoreLabel[3].text =  title;
			}
			m_listScoreLabel[3].color = color;		
			m_listScoreLabel[3].gameObject.SetActive(true);	

			if(scoreValues[1] > 0)
			{
				color = new Color32(34,81,132, 255);
			}
			else
			{
				color = new Color32(181,204,231, 255);
			}
			title = MBText.text_details_list5;
			if(scoreValues[1] > 0)
			{
				m_listScoreLabel[4].text = string.Format ("{0} {1}개 : {2}",title, multiValues[1], scoreValues[1]);	
			}
			else
			{
				m_listScoreLabel[4].text =  title;
			}
			m_listScoreLabel[4].color = color;		
			m_listScoreLabel[4].gameObject.SetActive(true);	

			if(scoreValues[2] > 0)
			{
				color = new Color32(34,81,132, 255);
			}
			else
			{
				color = new Color32(181,204,231, 255);
			}
			title = MBText.text_details_list6;
			m_listScoreLabel[5].text = title;
			if(scoreValues[2] > 0)
			{
				m_listScoreLabel[5].text = string.Format ("{0} {1}개 : {2}",title, multiValues[2], scoreValues[2]);	
			}
			else
			{
				m_listScoreLabel[5].text =  title;
			}
			m_listScoreLabel[5].color = color;		
			m_listScoreLabel[5].gameObject.SetActive(true);	

			// With both bonuses, rows 6 and 7 show slots 15 and 16, the background grows to 288,
			// and the text block sits at y 0.
			if(rankData.m_bScoreChannelBonus == true && rankData.m_bScoreSeasonBonus == true)
			{
				if(scoreValues[15] > 0)
				{
					color = new Color32(237,95,9, 255);
				}
				else
				{
					color = new Color32(181,204,231, 255);
				}
				title = MBText.text_details_list8;
				m_listScoreLabel[6].text = title;
				if(scoreValues[15] > 0)
				{
					m_listScoreLabel[6].text = string.Format ("{0} : {1}",title, scoreValues[15]);	
				}
				else
				{
					m_listScoreLabel[6].text =  title;
				}
				m_listScoreLabel[6].color = color;		
				m_listScoreLabel[6].gameObject.SetActive(true);	

				if(scoreValues[16] > 0)
				{
					color = new Color32(237,95,9, 255);
				}
				else
				{
					color = new Color32(181,204,231, 255);
				}
				title = MBText.text_details_list9;
				m_listScoreLabel[7].text = title;
				if(scoreValues[16] > 0)
				{
					m_listScoreLabel[7].text = string.Format ("{0} : {1}",title, scoreValues[16]);	
				}
				else
				{
					m_listScoreLabel[7].text =  title;
				}
				m_listScoreLabel[7].color = color;		
				m_listScoreLabel[7].gameObject.SetActive(true);		

				if(m_sprScoreBg != null) m_sprScoreBg.height = 288;

				if(m_objScoreTextParent != null) m_objScoreTextParent.transform.localPosition = new Vector3(35, 0, 0);
			}
			else 
			{
				// With one bonus, only row 6 is used, for slot 15 or slot 16, with background
				// height 248 and the text moved to y -16. If both flags were set, this path is not
				// taken.
				if(rankData.m_bScoreChannelBonus == true)
				{
					if(scoreValues[15] > 0)
					{
						color = new Color32(237,95,9, 255);
					}
					else
					{
						color = new Color32(181,204,231, 255);
					}
					title = MBText.text_details_list8;
					m_listScoreLabel[6].text = title;
					if(scoreValues[15] > 0)
					{
						m_listScoreLabel[6].text = string.Format ("{0} : {1}",title, scoreValues[15]);	
					}
					else
					{
						m_listScoreLabel[6].text =  title;
					}
					m_listScoreLabel[6].color = color;		
					m_listScoreLabel[6].gameObject.SetActive(true);	

					if(m_sprScoreBg != null) m_sprScoreBg.height = 248;

					if(m_objScoreTextParent != null) m_objScoreTextParent.transform.localPosition = new Vector3(35, -16, 0);
				}
				if(rankData.m_bScoreSeasonBonus == true)
				{
					if(scoreValues[16] > 0)
					{
						color = new Color32(237,95,9, 255);
					}
					else
					{
						color = new Color32(181,204,231, 255);
					}

					title = MBText.text_details_list9;
					m_listScoreLabel[6].text = title;
					if(scoreValues[16] > 0)
					{
						m_listScoreLabel[6].text = string.Format ("{0} : {1}",title, scoreValues[16]);	
					}
					else
					{
						m_listScoreLabel[6].text =  title;
					}
					m_listScoreLabel[6].color = color;		
					m_listScoreLabel[6].gameObject.SetActive(true);	

					if(m_sprScoreBg != null) m_sprScoreBg.height = 248;

					if(m_objScoreTextParent != null) m_objScoreTextParent.transform.localPosition = new Vector3(35, -16, 0);
				}
			}

		}
		
		{
			// The background width scales from the widest label, with a floor of 110, as 180 *
			// width / 116. For example, a widest label of 232 gives 41760 / 116 = 360.
			int fOldWidth = 110;
			float fOldHeight = 116f;
			for(int i=0;i<m_listScoreLabel.Count;i++)
			{
				if(fOldWidth < m_listScoreLabel[i].width)
				{
					fOldWidth = m_listScoreLabel[i].width;
				}
			}

			float Height = (180*fOldWidth)/fOldHeight;

			if(m_sprScoreBg != null) m_sprScoreBg.width = (int)Height;
		}

		if(m_labelScore != null)
		{
			m_labelScore.text = nScore.ToString();
		}

		if(m_labelRankPoint != null)
		{
			m_labelRankPoint.text = rankData.m_nRankScore.ToString();
		}

		SetRewardCard();

		SetRewardEvent();

		// Only the value 1 marks an exit through the game bank.
		bGameBankExit = rankData.m_nCallByExit == 1 ? true : false;

		// The regame choice is not sent during the in-game tutorial.
		if(MBTutorialManager.Instance().IsIngameTutorial == false)
		{
			MBNetworkTCP.SendRegameSelect(2);
		}
		// `SetRewardCard` has already run by here, so its cards were built without colliders while
		// the tutorial is armed.
		if(m_bTutorial == true)
		{
			m_nTutorialIdx = 1;
			SetTutorial();
		}
	}

	/// <summary>
	/// Fills the popup from a stored game result. Unlike the rank overload it checks no reference
	/// for null, so every mail-related label, the win and lose parents and the card grid must be
	/// assigned.
	/// </summary>
	public void SetData(MBMailInfo _mailInfo)
	{
		ConfirmBtnTitle.text = MBText.button_ingame_result_close;
		m_mailInfo = _mailInfo;
		LastGameResultInfo info = _mailInfo.LastGameReault;
		string moneyText = string.Format("{0}", MBUtil.GetMoneyStringTwoLayer(info.GameMoney));

		m_objWinParent.SetActive(info.IsWin);
		if (m_objWinParent.activeSelf)
			m_labelWinPriceText.text = info.GameMoney > 0 ? string.Format("+{0}", moneyText) : moneyText;

		m_objLoseParent.SetActive(!info.IsWin);
		if (m_objLoseParent.activeSelf)
			m_labelLosePriceText.text = info.GameMoney > 0 ? string.Format("+{0}", moneyText) : moneyText;

		// Member counts other than 2, 3 or 4, and game modes other than 1 to 3, leave their labels
		// unchanged.
		if (info.MemberCount == 2)
			Personnel.text = MBText.text_2people_play;
		else if (info.MemberCount == 3)
			Personnel.text = MBText.text_3people_play;
		else if (info.MemberCount == 4)
			Personnel.text = MBText.text_team_play;

		if (info.GameMode == 1)
			GameMode.text = MBText.text_mode_origin;
		else if (info.GameMode == 2)
			GameMode.text = MBText.text_mode_speed;
		else if (info.GameMode == 3)
			GameMode.text = MBText.start_button_popup_competition;


		// Only the largest whole unit is shown, and anything under a minute shows as 1 minute. For
		// example, 1 h 30 min reads as 1 hour and 45 s as 1 minute.
		TimeSpan elpasedTime = DateTime.Now - info.EndedTime;
		if (elpasedTime.Days > 0)
			this.ElapsedTime.text = string.Format(MBText.text_days_ago, elpasedTime.Days);
		else if (elpasedTime.Hours > 0)
			this.ElapsedTime.text = string.Format(MBText.text_hours_ago, elpasedTime.Hours);
		else if (elpasedTime.Minutes > 0)
			this.ElapsedTime.text = string.Format(MBText.text_minutes_ago, elpasedTime.Minutes);
		else
			this.ElapsedTime.text = string.Format(MBText.text_minutes_ago, 1);

		// Reward numbers are filled only for non-friend games; for friend games they keep the
		// prefab values.
		if (info.IsFriend == false)
		{
			m_labelRankPoint.text = info.Rating.ToString();
			m_labelExp.text = info.Exp.ToString();
			m_labelCon.text = info.Con.ToString();
			m_labelScore.text = info.Score.ToString();
		}
		if (info.RewardCardList.Count == 0)
		{
			this.EmptyDesc.enabled = true;
			EmptyDesc.text = info.IsFriend ? MBText.text_riendly_ingame_result_reward : MBText.text_ingame_result_landmark_count_max_mail;
		}
		else if (info.RewardCardList.Count > 0)
		{
			this.EmptyDesc.enabled = false;

			// Cards are sorted by descending id, so higher ids come first in the grid.
			info.RewardCardList.Sort((MBInfoCard card1, MBInfoCard card2) =>
			{
				int val = card1.m_nId.CompareTo(card2.m_nId);
				return -val;
			});
			string strPath = string.Format("{0}Building_Card_01_reward", MBResConst.UI_PREFAB_PATH);
			for (int iPos = 0; iPos < info.RewardCardList.Count; ++iPos)
			{
				GameObject objCardFrame = MBUtil.LoadPrefabOrigTransform(strPath, m_gridCard.gameObject);
				FMResultCardFrame frameCard = objCardFrame.GetComponent<FMResultCardFrame>();
				frameCard.GetComponentInChildren<Animator>().enabled = false;
				frameCard.GetComponent<UIButton>().isEnabled = false;
				// Mail cards are small, static and unclickable: the animator, the button and the
				// buff effect are all off.
				frameCard.transform.localScale = new Vector3(0.42f, 0.42f);
				frameCard.IsShowBuff = false; // 확률업을 붙이지 않음 - 확률업 이펙트 적용 안됨.
				frameCard.SetCard(info.RewardCardList[iPos], 20, false, MBCardFrame2.eFrameType.Normal, false, 1, true, 0f, false);
			}
			m_gridCard.Reposition();
		}
	}

	public void OnClickConfirm()
	{
		// Only the popup is destroyed; no scene change or network step follows.
		DestroyObject(this.gameObject);
	}

	public void OnClickMailDelete()
	{
		// The delete request runs on the main frame, so destroying this popup does not stop it.
		DestroyObject(this.gameObject);
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMailDelete(m_mailInfo.mailID,FM_MailType.Normal));
	}




	/// <summary>
	/// Shows the season-match option image and the drop-event balls when either applies. It returns
	/// early when there are no event balls and the season-match event is inactive, and also when
	/// the drop url is null.
	/// </summary>
	private void SetRewardEvent()
	{
		eKaKaoEventType eType = eKaKaoEventType.event_gameplay_icon_season_match;

		// 옵션키 이벤트
		MBChessMan recvUser = MBChessManManager.Instance().GetLocalUser();
		// With no balls and no active event, the whole reward-event block stays hidden.
		if(recvUser.EventBallCnt == 0 &&
			MBUtil.IsKaKaoEventTimeForEvent(eType) == false)
		{
			if(m_objRewardEvent != null) m_objRewardEvent.SetActive(false);
			return;
		}
		else
		{
			if(m_sprEventBg != null) m_sprEventBg.gameObject.SetActive(true);
		}	

		// The option image is hidden first and shown again only when a "result" option with a
		// usable url is found; the loop stops at the first match.
		if( m_objOptionKeyEvent != null ) 
		{
			m_objOptionKeyEvent.SetActive(false);	
			if(MBUtil.IsKaKaoEventTimeForEvent(eType))
			{
				if(m_objRewardEvent != null) m_objRewardEvent.SetActive(true);
				List<KakaoOptionParamGameplay> objOptions = MBUtil.GetKakaoGamePlayEvent(eType);
				if(objOptions != null)
				{
					for(int nPos = 0; nPos < objOptions.Count; nPos++)
					{
						if( objOptions[nPos].m_strKey == "result")
						{
							string strUrl	= objOptions[nPos].m_strUrl;

							UITexture uitexture = m_objOptionKeyEvent.GetComponent<UITexture>();
							uitexture.width		= 146;
							uitexture.height	= 146;

							if (strUrl != "http://")
							{
								MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(uitexture, strUrl));
								m_objOptionKeyEvent.SetActive(true);
							}
							else
							{
								Debug.Log1("Url Null");
							}
							break;
						}
					}
				}
			}		
		}

		// 이벤트 드랍
		if(recvUser.EventBallCnt > 0)
		{
			// A null drop url hides the drop block and ends the method.
			string strUrl = FMDropEvent.Instance().GetdropUrl();
			if(strUrl == null) 
			{
				m_objDropEventParent.SetActive(false);
				return;
			}
			if(m_objRewardEvent != null) m_objRewardEvent.SetActive(true);

			if(m_objDropEventParent != null) m_objDropEventParent.SetActive(true);

			MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_dropEventTexture, strUrl));
			
			m_objDropEventParent.SetActive(true);
			if(m_dropEventTexture != null)
			{
				m_dropEventTexture.gameObject.SetActive(true);
				m_dropEventTexture.width	= 130;
				m_dropEventTexture.height	= 130;
				m_dropEventTexture.depth	= 10;
			}

			if(m_labelEventCnt != null)
			{
				m_labelEventCnt.gameObject.SetActive(true);
				m_labelEventCnt.text = string.Format( MBText.text_event_count, recvUser.EventBallCnt);
			}
		}
		else
		{
			if(m_objDropEventParent != null) m_objDropEventParent.gameObject.SetActive(false);
		}	
	}

	/// <summary>
	/// Builds a card frame per result card under `m_gridCard`, or shows the empty text when there
	/// are none. Outside the tutorial cards are full size and animated; in the tutorial they are
	/// static, marked new, and repeated `m_nExp` times when that count is above 1.
	/// </summary>
	private void SetRewardCard()
	{

		// A null or empty list shows the landmark-full text and builds no frames.
		if(MBGamePlayManager.Instance().listResultCard == null || MBGamePlayManager.Instance().listResultCard.Count <= 0)
		{
			this.EmptyDesc.enabled = true;
			EmptyDesc.text = MBText.text_ingame_result_landmark_count_max;
		}
		else
		{
			List<FMResultCardFrame> objCardList = new List<FMResultCardFrame>();
			string strPath = string.Format("{0}Building_Card_01_reward", MBResConst.UI_PREFAB_PATH);
			if(MBTutorialManager.Instance().IsIngameTutorial == false)
			{
				for (int iPos = 0; iPos < MBGamePlayManager.Instance().listResultCard.Count; ++iPos)
				{
					MBInfoCard infoCard = MBGamePlayManager.Instance().listResultCard[iPos];
					GameObject objCardFrame = MBUtil.LoadPrefabOrigTransform(strPath, m_gridCard.gameObject);
					FMResultCardFrame frameCard = objCardFrame.GetComponent<FMResultCardFrame>();
					frameCard.GetComponentInChildren<Animator>().enabled = true;

					if(m_bTutorial == true)
					{
						frameCard.GetComponent<BoxCollider>().enabled = false;
					}
					frameCard.transform.localScale = Vector3.one;
					frameCard.SetCard(infoCard, 20, false, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, false);
					objCardList.Add(frameCard);
					frameCard.ActiveProgress(true, true);
				}



				if(m_gridCard != null)
				{
					m_gridCard.Reposition();
				}
			}
			else
			{
				for (int iPos = 0; iPos < MBGamePlayManager.Instance().listResultCard.Count; ++iPos)
				{
					MBInfoCard infoCard = MBGamePlayManager.Instance().listResultCard[iPos];
					infoCard.isNewTag = true;

					// For example, a card with `m_nExp` of 3 adds three frames at 0.45 scale,
					// while a count of 1 or less adds one frame at scale 1.
					if(infoCard.m_nExp > 1)
					{
						for(int index = infoCard.m_nExp, idx=0; idx<index;idx++)
						{
							GameObject objCardFrame = MBUtil.LoadPrefabOrigTransform(strPath, m_gridCard.gameObject);
							FMResultCardFrame frameCard = objCardFrame.GetComponent<FMResultCardFrame>();
							frameCard.GetComponentInChildren<Animator>().enabled = false;
							
							if(m_bTutorial == true)
							{
								frameCard.GetComponent<BoxCollider>().enabled = false;
							}
							
							frameCard.transform.localScale = new Vector3(0.45f, 0.45f);

							frameCard.SetCard(infoCard, 20, false, MBCardFrame2.eFrameType.Normal, false, 1, true, 0f, false);
							objCardList.Add(frameCard);
							frameCard.ActiveProgress(true, true);
						}
					}
					else
					{
						GameObject objCardFrame = MBUtil.LoadPrefabOrigTransform(strPath, m_gridCard.gameObject);
						FMResultCardFrame frameCard = objCardFrame.GetComponent<FMResultCardFrame>();
						frameCard.GetComponentInChildren<Animator>().enabled = false;
						
						if(m_bTutorial == true)
						{
							frameCard.GetComponent<BoxCollider>().enabled = false;
						}
						
						frameCard.transform.localScale = new Vector3(1, 1);

						frameCard.SetCard(infoCard, 20, false, MBCardFrame2.eFrameType.Normal, false, 1, true, 0f, false);
						objCardList.Add(frameCard);
						frameCard.ActiveProgress(true, true);
					}
				}
			}			
			// Each frame is cleared, then given every frame that shares its card id, itself
			// included. For example, frames with ids 5, 5 and 7 give each id-5 frame two entries
			// and the id-7 frame one.
			for(int i=0;i<objCardList.Count;i++)
			{
				FMResultCardFrame frameCard = objCardList[i];
				frameCard.ClearCard();
				for(int j=0; j<objCardList.Count;j++)
				{
					if(frameCard.m_infoCard.m_nId == objCardList[j].m_infoCard.m_nId)
					{
						frameCard.AddSameCard(objCardList[j]);
					}
				}
			}
			if(m_gridCard != null)
			{
				m_gridCard.Reposition();
			}
		}
	}

	/// <summary>
	/// Asks the server for the current asset bundle version before leaving. A different version
	/// shows a popup whose button restarts the game, and an equal one continues to `OutProcess`.
	/// </summary>
	void CheckAssetVersion()
	{
		MBNetworkHTTP.VersionResponse response = new MBNetworkHTTP.VersionResponse();
		response.onDone = (result) =>
		{
			// On a failed request `onDone` does nothing, so the popup stays open and End can be
			// pressed again.
			if (response.isSuccess() == true)
			{

				//App버전이 변경 되어도 이부분에 걸림 
				if(Scene002Title.m_nAssetBundleVersion != response.m_nAssetBundleVersion)
				{
					MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1Btn( 
						MBText.http_http_error_title, 
						MBText.popup_bundleasset_update_text, "확인",
						2,
						34,
						false,
						false,
						false);
					popup.m_onBtn0 =  () =>
					{
						MBUtil.RestartGame();
					};
				}
				else
				{
					OutProcess();
				}

			}			
		};
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAppVersionCheck(response));
	}

	
	/// <summary>
	/// Resets the play manager, then picks the exit path. The in-game tutorial saves the Ready step
	/// and goes to the main menu. A room-server kick reconnects fresh and goes to the main menu.
	/// Otherwise the path depends on the TCP connection and the match type.
	/// </summary>
	void OutProcess()
	{
		MBGamePlayManager.Instance().InitGamePlayManger();

		if(MBTutorialManager.Instance().IsIngameTutorial)
		{
			FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Ready, false);

			MBTutorialManager.Instance().SetTutorialState(TutorialType.END);
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
			MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
		}
		else
		{
			// Disconnect is followed by `Init` so the next scene starts with a fresh TCP manager.
			if(m_bRoomServerKick == true)
			{
				MBNetworkTcpManager.Instance().Disconnect();
				MBNetworkTcpManager.Instance().Init();

				MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
				MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
			}
			else
			{
				if(m_objTutorial != null) m_objTutorial.SetActive(false);
				// While connected, only rank matches act here: a bank exit rejoins the wait room
				// as owner, and otherwise an exit-room message is sent. Other match types take no
				// action in this method.
				if(MBNetworkTcpManager.Instance().IsConnected())
				{
					if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
					{
						if(bGameBankExit == true)
						{
							// 방에서 강제 나옴
							MBNetworkTcpManager.Instance().Disconnect();
							MBNetworkTcpManager.Instance().Init();
							FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
							MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
						}
						else
						{
							MBNetworkTCP.SendExitRoom();
						}
					}
					
				}
				else
				{
					// Without a connection, the wait room is always opened as a rank-match owner.
					FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank;
					FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
					MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
				}
			}
		}

		if (MBTopInfomation.Instance != null)
		{
			// The top menu the game hid comes back 1 s later, once the scene change has started.
			MBGlobal.Instance().DelayFunc(1.0f, () =>
			{
				MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kDefault, false);
				MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;
			});
		}
	}
	/// <summary>
	/// Ignored while the tutorial balloons run. The IngameResult and Ready tutorial steps skip the
	/// version check and move the tutorial on to the Shop step.
	/// </summary>
	public void OnClickedEnd()
	{
		if(m_bTutorial == true) return;

		//랜드마크 설치시 강제로 확인
		if(FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.IngameResult || FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready) {
			// The connection is reset before the tutorial moves on to the main menu.
			MBNetworkTcpManager.Instance().Disconnect();
			MBNetworkTcpManager.Instance().Init();
			FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Shop, false);
			MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
		}
		else {
			CheckAssetVersion();
		}
	}
}
