/*
 * Runs the lobby's bottom menu bar: navigation buttons, NEW badges with counts, a one-time
 * landmark tooltip and event banners on the Friends, Dice, Skill and Shop buttons. Each OnEnable
 * shows or hides the tooltip, asks the web server for adventure and gold label data, starts a
 * one-second poll of card and character NEW flags, and works out which shop banner to show. The
 * adventure and gold label counters are shared by the web callbacks, the Decrease and Refresh
 * methods and the badge labels. LandmarkNewObj combines both sources: new cards (m_isBuildingNew)
 * and a positive gold label count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////
// class MBBottomMenu
//
//////////////////////////////////////////////////////////////////////////

public class MBBottomMenu : MonoBehaviour {
	public UIButton FriendsButton;
	public UIButton DiceButton;
	public UIButton LandmarkModeButton;
	public UIButton SkillButton;
	public UIButton AdventureButton;
	public UIButton ShopButton;
	public UIButton LandmarkButton;
	public UIButton GoldLabelCollectionButton;

	public Animator ShopToturialEffectAnim;		// UI를 항상 띄우지 않으므로 효과도 미리 준비, 켜지는건 스테이트 파악해서 진행

	public FMBottomBtnEventInfo FriendsEventInfo;
	public FMBottomBtnEventInfo DiceEventInfo;
	public FMBottomBtnEventInfo LandmarkEventInfo;
	public FMBottomBtnEventInfo SkillEventInfo;
	public FMBottomBtnEventInfo AdventureEventInfo;
	public FMBottomBtnEventInfo ShopEventInfo;

	public GameObject m_objToolTip;

	public GameObject  m_goLandmarkMode;

	/// <summary>
	/// Time.time of the last accepted store click; 0 means no click yet, so the first click is
	/// never throttled.
	/// </summary>
	float			clickTime;

	/// <summary>
	/// Set by the adventure web callback in UpdateWebNewTag and lowered by
	/// DecreaseAdventureRewardableCount; the adventure badge label shows this value.
	/// </summary>
	private int m_nAdventureRewardableCount;
	/// <summary>
	/// Set by the gold label web callback and by RefreshGoldLabelState, lowered by
	/// DecreaseGoldLabelRewardableCount; it also decides LandmarkNewObj.
	/// </summary>
	private int m_nGoldLabelRewardableCount;

	// NEW 예약 상태
	private bool m_isBuildingNew;
	private bool m_isCharNew;
	private bool m_bRequestFriendOnfo;

	// NEW태그 object
	public GameObject FriendsNewObj;
	public GameObject DiceNewObj;
	public GameObject LandmarkNewObj;
	public GameObject LandmarkManageNewObj;
	public GameObject GoldLabelNewObj;
	public GameObject SkillNewObj;
	public GameObject AdventureNewObj;
	public GameObject ShopNewObj;

	// NEW 태그 UISprite
	public UISprite FriendsNew;
	public UISprite DiceNew;
	public UISprite LandmarkSetNew;
	public UISprite LandmarkNew;
	public UISprite GoldLabelCollectionNew;
	public UISprite SkillNew;
	public UISprite AdventureNew;
	public UISprite ShopNew;

	/// <summary>
	/// The Skill banner is shown only inside the main_skill_btn_update event window, and InitUpdate
	/// runs only then; the landmark banner always starts hidden.
	/// </summary>
	public void     InitBottomMenu()
	{
		SkillEventInfo.gameObject.SetActive(MBUtil.IsKaKaoEventTime(eKaKaoEventType.main_skill_btn_update) ? true : false);
		if( SkillEventInfo.gameObject.activeSelf )
		{
			SkillEventInfo.InitUpdate();
		}

		LandmarkEventInfo.gameObject.SetActive(false);
	}

	void	OnEnable()
	{
		// Order matters: the tooltip and badges are set up before the shop banner is chosen, and
		// the banner chosen here wins over the fallback checks below.
		SetLandMarkToolTip();

		UpdateWebNewTag();
		StartCoroutine(UpdateNewTag());

		// If a day shop event applies, the banner is now active in the hierarchy, so the whole
		// fallback block below is skipped.
		FMDayEvent.FM_ShopEventType shopEventState = FMDayEvent.IsAvaibleShopEvent();
		if( shopEventState != FMDayEvent.FM_ShopEventType.None )
		{
			ShopEventInfo.gameObject.SetActive(true);
			ShopEventInfo.InitEvent();
		}

		// 신규 유저 상점에서 판매중인 상품이 하나도 구매가능 상태가 아니라면 체크
		if( !ShopEventInfo.gameObject.activeInHierarchy )
		{
			//신규 레벨 20 이후 첫 입장 유저 액션 체크
			Kakao3.RefreshShopEventLandmarkFriends();

			//상점 카카오 이벤트 X버튼 보이는지 체크
			DateTime Now = MBUtil.ToDateTimeFromNow().ToLocalTime();

			// Gives Kakao shop events priority, so the normal building and character shop check
			// below doesn't call InitEvent a second time.
			bool isKakaoShopEventShown = false;

			// Any one shop event window, the skill shop window or one of three start/end ranges is
			// enough; the range checks use strict bounds, so the exact start and end instants
			// don't count.
			if( MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Normal_EventUI) ||
				MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Primium_EventUI) ||
				MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Luxury_EventUI) ||
				MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Normal_EventUI) ||
				MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Primium_EventUI) ||
				MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Skill_Primium_EventUI) ||
				( Kakao3.IsKaKaoEventTimeForSkillShop(Now) ) ||
				( ( Now > Kakao3.shop_event_premium_landmark_start && Now < Kakao3.shop_event_premium_landmark_end ) ||
				( Now > Kakao3.shop_event_luxury_landmark_start && Now < Kakao3.shop_event_luxury_landmark_end ) ||
				( Now > Kakao3.shop_event_premium_friends_start && Now < Kakao3.shop_event_premium_friends_end) )  )
			{
				// While the main tutorial is at the Shop step the Kakao banner stays hidden and
				// the flag stays false, so the normal shop events below can still show the banner.
				if( FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
				{
					ShopEventInfo.gameObject.SetActive(true);
					ShopEventInfo.InitEvent();
					isKakaoShopEventShown = true;
				}
			}

			// 일반 이벤트 처리
			if( !isKakaoShopEventShown &&
				( FMDayEvent.isAvalibleNormalBuildingShop()	||
				FMDayEvent.isAvaliblePrimiumBuildingShop()	||
				FMDayEvent.isAvalibleLuxuryBuildingShop()	||
				FMDayEvent.isAvalibleNormalCharShop()		||
				FMDayEvent.isAvaliblePrimiumCharShop() )
				)
			{
				ShopEventInfo.gameObject.SetActive(true);
				ShopEventInfo.InitEvent();
			}
		}

		// The Friends and Dice banners are set on each enable, independent of the shop branch;
		// InitEvent runs only when the banner is visible.
		FriendsEventInfo.gameObject.SetActive( FMDayEvent.IsAvalibleFriendsLvUpEvent() );
		if( FriendsEventInfo.gameObject.activeSelf )
		{
			FriendsEventInfo.InitEvent();
		}

		DiceEventInfo.gameObject.SetActive( MBDiceData.IsEventLvupSaleDice() );
		if( DiceEventInfo.gameObject.activeSelf )
		{
			DiceEventInfo.InitEvent();
		}
	}

	void	Update()
	{
		// Advances the free pack timer every frame, but only while this menu is enabled.
		MBGlobal.Instance().UpdateFreePackTime();
	}

	/// <summary>
	/// Shows the main landmark tooltip at most once per user: the LandMarkUpgrade flag must be 1,
	/// the MainLandMark flag 0 and EVENT_TOOLTIP_ENABLE set. Both flags are PlayerPrefs keys scoped
	/// by the user's UID.
	/// </summary>
	public void     SetLandMarkToolTip()
	{
		int landmarkUpgradeToolTip = PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.LandMarkUpgrade), 0);
		if( (landmarkUpgradeToolTip == 1) &&  MBConst.EVENT_TOOLTIP_ENABLE )
		{
			int mainlandmarkToolTip = PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.MainLandMark), 0);
			if( (mainlandmarkToolTip == 0) &&  MBConst.EVENT_TOOLTIP_ENABLE  )
			{
				var animators = m_objToolTip.GetComponentsInChildren<TweenAlpha>();
				for( int i = 0; i < animators.Length; ++i )
				{
					// Rewinds each fade before playing it, so the tooltip fades in from the start
					// even if it faded before.
					animators[i].ResetToBeginning();
					animators[i].PlayForward();
				}

				// Marks the tooltip as seen right away, so any later enable takes the hide branch.
				PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.MainLandMark), 1);
				m_objToolTip.SetActive(true);
			}
			else
			{
				m_objToolTip.SetActive(false);
			}
		}
		else
		{
			m_objToolTip.SetActive(false);
		}
	}

	/// <summary>
	/// Scans cards and characters and stops at the first one with isNewTag. UpdateNewTag calls it
	/// every second while that poll runs.
	/// </summary>
	public void     SetNewTag()
	{
		bool isNew = false;
		bool isCharNew = false;

		for( int i = 0; i < MBUserInfo.Instance.listCard.Count; i++ )
		{
			MBInfoCard card = MBUserInfo.Instance.listCard[i];

			if( card.isNewTag )
			{
				isNew = true;
				break;
			}
		}

		m_isBuildingNew = isNew;
		// Keeps the landmark badge on while the gold label badge is active, even with no new card.
		LandmarkNewObj.SetActive( isNew || GoldLabelNewObj.activeSelf);
		LandmarkManageNewObj.SetActive(isNew);

		for( int i = 0; i < MBUserInfo.Instance.listCharacter.Count; i++ )
		{
			MBInfoCharacterData charac = MBUserInfo.Instance.listCharacter[i];

			if( charac.isNewTag )
			{
				isCharNew = true;
				break;
			}
		}

		m_isCharNew = isCharNew;
		FriendsNewObj.SetActive(isCharNew);
	}

	public void     OnClickFriends()
	{
		// Ignored while a scene move is in progress, so no second scene is added during a
		// transition.
		if( MBSceneManager.Instance().IsSceneMove == true )
			return;

		MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
	}

	public void     OnClickDice()
	{
		if( MBSceneManager.Instance().IsSceneMove == true )
			return;

		MBSceneManager.Instance().AddScene(MB_SCENE._200_DICE_MANAGE);
	}

	public void     OnClickAdventure()
	{
		StartCoroutine(CoAdventureScreenShot());
	}

	public void     OnClickLandmarkMode()
	{
		// Toggles the landmark sub-menu that holds the Landmark and Gold Label Collection buttons.
		m_goLandmarkMode.SetActive(!m_goLandmarkMode.activeSelf);
	}

	public void     OnClickLandmark()
	{
		m_goLandmarkMode.SetActive(false);
		MBSceneManager.Instance().AddScene(MB_SCENE._021_CARD_DECK);
	}

	public void     OnClickGoldLabelCollection()
	{
		m_goLandmarkMode.SetActive(false);
		StartCoroutine(CoGoldLabelCollection());
	}

	public void     OnClickSkill()
	{
		if(MBSceneManager.Instance().IsSceneMove == true)
			return;

		// Switches scenes through the scene server instead of adding a scene like the other
		// buttons.
		MBSceneManager.Instance().ChangeSceneBySceneServer( MB_SCENE_SERVER._300_NATION_SKILL_MANAGE );
	}

	public void     OnClickStore()
	{

		// Clicks within one second of the last accepted click are ignored and don't reset the
		// timer: accepted at 10.0, ignored at 10.6 (0.6 <= 1.0), accepted at 11.2.
		if( clickTime > 0 )
		{
			float reClickTime = Time.time - clickTime;
			if( reClickTime <= 1.0f )
				return;
		}

		clickTime = Time.time;

		// Nothing opens if MBTopInfomation doesn't exist, but the click still counts for the
		// one-second throttle.
		if( MBTopInfomation.Instance != null )
		{
			FM_Main_Tuto_Step step = FMMenuTutorialData.Instance().GetTutorialStep();

			// At the tutorial's Shop step the building pack opens instead of the package shop.
			if( step == FM_Main_Tuto_Step.Shop )
			{
				MBTopInfomation.Instance.OnClickedBtnBuildingPack(false);
			}
			else
			{
				MBTopInfomation.Instance.OnClickedBtnPackage(false);
			}
		}

	}


	public void     DecreaseAdventureRewardableCount()
	{
		// Going from 1 to 0 hides the badge; the label is rewritten only while the badge stays
		// visible.
		m_nAdventureRewardableCount--;
		AdventureNewObj.SetActive(m_nAdventureRewardableCount > 0);
		if( AdventureNewObj.activeSelf ) {
			AdventureNewObj.GetComponentInChildren<UILabel>().text = m_nAdventureRewardableCount.ToString();
		}
	}

	public void     DecreaseGoldLabelRewardableCount()
	{
		m_nGoldLabelRewardableCount--;
		GoldLabelNewObj.SetActive(m_nGoldLabelRewardableCount > 0);
		if( GoldLabelNewObj.activeSelf ) {
			GoldLabelNewObj.GetComponentInChildren<UILabel>().text = m_nGoldLabelRewardableCount.ToString();
			// LandmarkNewObj is refreshed here only while the count stays positive; when it
			// reaches zero, the next SetNewTag pass recomputes it from GoldLabelNewObj.
			LandmarkNewObj.SetActive(m_isBuildingNew || m_nGoldLabelRewardableCount > 0);
		}
	}

	/// <summary>
	/// Recounts the entries in BEFORE_REWARD state from the current gold label data, the same way
	/// the web callback does, and resets the stored counter.
	/// </summary>
	public void     RefreshGoldLabelState()
	{
		int rewardableCount = 0;

		for( int i = 0; i < FMGoldLabelCollectionData.GoldLabelColllectionInfoList.Count; i++ ) {
			if( FMGoldLabelCollectionData.GoldLabelColllectionInfoList[i].UserRewardState == GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD ) {
				rewardableCount += 1;
			}
		}

		m_nGoldLabelRewardableCount = rewardableCount;
		GoldLabelNewObj.SetActive(rewardableCount > 0);
		if( GoldLabelNewObj.activeSelf ) {
			GoldLabelNewObj.GetComponentInChildren<UILabel>().text = rewardableCount.ToString();
		}
	}

	public void     RefreshAdventureState()
	{
		// Uses only the stored count; unlike the web callback it ignores HasNewAdventure and never
		// shows "N".
		AdventureNewObj.SetActive(m_nAdventureRewardableCount > 0);
		if( AdventureNewObj.activeSelf ) {
			AdventureNewObj.GetComponentInChildren<UILabel>().text = m_nAdventureRewardableCount.ToString();
		}
	}

	#region Coroutine

	IEnumerator CoGoldLabelCollection()
	{
		// Waits for the end of the frame so the screenshot captures a fully rendered lobby before
		// it is disabled behind the new screen.
		yield return new WaitForEndOfFrame();
		Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
		if(scene != null)
		{
			MBUtil.ScreenShot(scene.ScreenShotBG);
			scene.DisableLobby();
		}

		LandmarkNewObj.SetActive(m_isBuildingNew || m_nGoldLabelRewardableCount > 0);
		GoldLabelNewObj.SetActive(m_nGoldLabelRewardableCount > 0);
		// Started on the main frame instead of this component, so the request keeps running if
		// this menu is deactivated.
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestGoldLabelCollectionData(true));
	}

	IEnumerator CoAdventureScreenShot()
	{
		yield return new WaitForEndOfFrame();
		Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
		if(scene != null)	{
			MBUtil.ScreenShot(scene.ScreenShotBG);
			scene.DisableLobby();
		}

		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestAdventureData(true));
	}

	// Web 업데이트 정보 갱신
	public void     UpdateWebNewTag()
	{
		// Both callbacks act only on success; on failure the badges keep their previous state.
		// Label rule: with 3 rewards and a new adventure it shows "N", with 3 and nothing new it
		// shows "3", and with 0 rewards and something new it shows "N".
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestAdventureData(false, new NetResponse(result => {
			if( result.isSuccess() ) {
				// NEW TAG 설정
				m_nAdventureRewardableCount = FMAdventureData.RewardableCount();
				bool isNew = FMAdventureData.HasNewAdventure();
				AdventureNewObj.SetActive(m_nAdventureRewardableCount > 0 || isNew);
				if( AdventureNewObj.activeSelf ) {
					if( m_nAdventureRewardableCount > 0 ) {
						AdventureNewObj.GetComponentInChildren<UILabel>().text = isNew ? "N" : m_nAdventureRewardableCount.ToString();
					}
					else {
						AdventureNewObj.GetComponentInChildren<UILabel>().text = "N";
					}
				}
			}
		})));

		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestGoldLabelCollectionData(false, new NetResponse(result => {
			if( result.isSuccess() ) {
				// NEW TAG 설정
				int rewardableCount = 0;

				for( int i = 0; i < FMGoldLabelCollectionData.GoldLabelColllectionInfoList.Count; i++ ) {
					if( FMGoldLabelCollectionData.GoldLabelColllectionInfoList[i].UserRewardState == GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD ) {
						rewardableCount += 1;
					}
				}

				m_nGoldLabelRewardableCount = rewardableCount;
				GoldLabelNewObj.SetActive(rewardableCount > 0);
				if( GoldLabelNewObj.activeSelf ) {
					GoldLabelNewObj.GetComponentInChildren<UILabel>().text = rewardableCount.ToString();
				}
			}
		})));
	}

	// 캐릭터, 랜드마크 신규 처리 업데이트
	IEnumerator UpdateNewTag()
	{
		// Each pass recomputes the tags, waits one second and then starts a fresh coroutine
		// instead of looping, so polling goes on as long as these coroutines keep running.
		SetNewTag();

		yield return new WaitForSeconds(1f);
		StartCoroutine(UpdateNewTag());
	}

	#endregion
}
