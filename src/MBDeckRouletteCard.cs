/*
 * Drives one card used in the dice roulette, in the player's hand and in the post-game reward
 * pick, built from a front card object and a back object that are swapped partway through a flip.
 * The setup methods (LoadDeckObject, SetHandCard, SetRewardCard) create or attach the two faces.
 * SetBackCard adds a press collider that routes to BtnRunAction. Pressing is gated by
 * m_bSelectEnable, which LateUpdate turns on once the card has no running iTween and its back is
 * active. A press either passes the card to the popup manager in the result state or registers it
 * once as the game play manager's selected roulette card.
 */
using UnityEngine;

public class MBDeckRouletteCard : MonoBehaviour {

	/// <summary>
	/// Added by SetBackCard on each call; SetRewardCard resizes it to a fixed card size when
	/// present.
	/// </summary>
	BoxCollider 			m_SelectBoxCollider		=	null;
	public GameObject		m_ObjFrontCard			=	null;
	public GameObject		m_ObjBackCard			=	null;
	GameObject				m_ObjBackChance			=	null;
	GameObject                              m_ObjBackFriend                          =       null;
	/// <summary>
	/// Picks which of the two faces gets the extra 180 degree Z turn in UpdateCardFlipRotate.
	/// </summary>
	public bool				m_bFrontFlip			=	true;
	UIPanel					m_PanelFront			=	null;
	public bool				m_bUse					=	true;

	/// <summary>
	/// Replaced by SetRewardCard and sent as-is by SelectGameBonusReward.
	/// </summary>
	public GameResultReward	m_ResultReward			=	new GameResultReward();

	/// <summary>
	/// Created in SetRewardCard; shown and hidden together with selectability through
	/// IsSelectEnable and ShowCardMoveEnd.
	/// </summary>
	GameObject				m_ObjFinger				=	null;
	MBInfoCard				m_curInfoCard			=	null;
	public MBInfoCard InfoCard {
		get { return m_curInfoCard; }
	}

	/// <summary>
	/// Last angle about Z passed to UpdatePosRotate or UpdatePosXRotate.
	/// </summary>
	public float			m_fPosRotate				=	0f;

	public float PosRotate {
		get { return m_fPosRotate; }
	}

	float					m_fCardRotate				=	0f;
	public float CardRotate {
		get { return m_fCardRotate; }
	}

	/// <summary>
	/// Latch for the flip routines: set when the back is switched on past 90 degrees of yaw and
	/// cleared when it is switched off again, so each swap runs once per crossing rather than every
	/// frame.
	/// </summary>
	bool					m_bFlip						=	false;
	bool					m_bSelectEnable				=	false;
	bool					m_bSelectCard				=	false; 

	public bool IsSelectCard {
		get { return m_bSelectCard; }
	}

	public UIPanel FrontPanel {
		get { return m_PanelFront; }
	}

	public bool IsSelectEnable {
		get { return m_bSelectEnable; }
		// The setter also toggles the finger, unlike direct writes to m_bSelectEnable elsewhere in
		// the class.
		set {
			if( m_ObjFinger != null) {
				m_ObjFinger.SetActive( value);
			}
			m_bSelectEnable		=	value;
		}
	}

	public int m_nIndex = 0;

	/// <summary>
	/// Runs after Update so tweens on this object have already been counted for the frame.
	/// </summary>
	void LateUpdate () {
		//결과창일때는 스킵
		if( MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RESULT) {
			return;;
		}

		//초이스 못하는 카드면 풀어준다..
		if( m_bSelectEnable == false) {

			// No tween left on this object and a visible back means the card has stopped moving,
			// so it becomes pressable; cards still animating stay blocked.
			if(	iTween.Count( gameObject) == 0) {
				if( m_ObjBackCard != null) {
					if( m_ObjBackCard.activeSelf) {
						m_bSelectEnable =	true;
					}
				}
			}
		}

		// Runs every frame outside the result state, throttled by m_fGradeEffectTime.
		UpdateGradeEffect();
	}

	// 카드를 초이스 하면 카드를 보상을 준다.
	void SelectGameBonusReward() {

		// Sends the reward stored by SetRewardCard to the server through the TCP helper.
		MBNetworkTCP.SendSelectGameBonusReward( m_ResultReward);
	}

	
	/// <summary>
	/// onPress handler registered by SetBackCard; only the press-down event acts.
	/// </summary>
	public void BtnRunAction(GameObject go, bool isPress) {
		
		if( isPress == false)
			return;;
		
		if( gameObject.activeSelf == false)
			return;
		
		// 안전하게 한번더 체크
		if( m_bSelectEnable == false)
			return;;

		//결과
		if( MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RESULT) {

			//게임이 끝난 후보상 카드 처리
			MBInGamePopupUi popui = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.GAME_REWARD_RESULT);
			// Disabling every reward card in the popup list stops a second pick while the first is
			// processed, and hides their fingers through the setter.
			for( int i=0; i<popui.m_listElement.Count; i++) {

				MBDeckRouletteCard	deckCard	=	popui.m_listElement[i].m_GameObj.GetComponent<MBDeckRouletteCard>();
				if( deckCard == null)
					continue;

				deckCard.IsSelectEnable=false;
			}

			//셀렉트 처리
			MBPopupManager.Instance().SelectGameRewardCard( this);

			return;;
		}

		// 튜토리얼 중일 때는 룰렛 선택 할 수 없도록
		if( null != MBGamePlayManager.Instance().m_objTutorialManager && MBGamePlayManager.Instance().m_objTutorialManager.IsActive()) {
			return;
		}
		
		// Only the first card pressed wins; once the manager holds a selected roulette card, later
		// presses do nothing.
		if( MBGamePlayManager.Instance().m_SelectRouletteCard != null)
			return;;

		MBGamePlayManager.Instance().SetSelectCard( this);
		m_bSelectCard	=	true;
	}

	/// <summary>
	/// 룰렛에서 사용, 한개의 값으로 지정된 위치에 보내기
	/// </summary>
	/// <param name="fValue">회전 값.</param>
	public void UpdatePosRotate( float fValue) {

		// Rotates the up vector about Z and scales it to CARD_DISTANCE, so 0 degrees places the
		// card straight above the centre and 90 degrees places it on the negative X side at the
		// same distance.
		Quaternion rot = Quaternion.AngleAxis( fValue, Vector3.forward);
		Vector3 pos = rot * Vector3.up * MBConst.CARD_DISTANCE;
		transform.localPosition = pos;
		m_fPosRotate = fValue;
	}

	/// <summary>
	/// 게임에서 사용 X축만 이동하는 곳에서 초기화
	/// </summary>
	/// <param name="fValue">X축에 이동할 수치 값 .</param>
	public void UpdatePosXRotate( float fValue) {

		Quaternion rot = Quaternion.AngleAxis( fValue, Vector3.forward);
		// Uses a radius 310 shorter than CARD_DISTANCE and keeps y and z, so only the X offset of
		// the circle point is applied; 0 degrees gives x 0.
		Vector3 pos = rot * Vector3.up * (MBConst.CARD_DISTANCE - 310.0f);
		transform.localPosition = new Vector3( pos.x, transform.localPosition.y, transform.localPosition.z);
		m_fPosRotate = fValue;
	}

	/// <summary>
	/// 지정된 캐릭터들과 동일한 캐릭으로부터의 거리에 배치 시키기..
	/// </summary>
	/// <param name="vPos">V position.</param>
	void UpdateRotateToDist(Vector3 vPos) {
		
		transform.localPosition = vPos;
	}

	/// <summary>
	/// 카드 Rotation
	/// </summary>
	/// <param name="fValue">회전 값.</param>
	void UpdateCardRotate( float fValue) {

		// Spins the card itself about Z, separate from its orbit position, and stores the angle
		// for CardRotate.
		Quaternion rot = Quaternion.AngleAxis( fValue, Vector3.forward);
		transform.localRotation = rot;
		m_fCardRotate = fValue;
	}

	/// <summary>
	/// 카드의 Flippiing 시키는 루틴
	/// </summary>
	/// <param name="fValue">회전 값.</param>
	public void UpdateCardFlipRotate( float fValue) {

		if( m_ObjFrontCard == null || m_ObjBackCard == null)
			return;

		// The back starts at 180 degrees of yaw and the front at 0; as fValue goes from 0 to 180
		// the front turns away while the back turns toward the viewer.
		if( m_bFrontFlip) {

			m_ObjBackCard.transform.localRotation	=	Quaternion.Euler( 0, 180.0f - fValue, 0.0f);
			m_ObjFrontCard.transform.localRotation	=	Quaternion.Euler( 0, fValue, 180.0f);

		} else {

			m_ObjBackCard.transform.localRotation	=	Quaternion.Euler( 0, 180.0f - fValue, 180.0f);
			m_ObjFrontCard.transform.localRotation	=	Quaternion.Euler( 0, fValue, 0.0f);
		}

		if( m_bFlip == false) {
			// Past 90 degrees the back is switched on and the front is hidden by zero scale rather
			// than deactivated; dropping back to 90 or less undoes the swap.
			if( m_ObjFrontCard.transform.localRotation.eulerAngles.y >= 90) {

				m_ObjBackCard.SetActive( true);
				m_ObjFrontCard.transform.localScale	=	Vector3.zero;
				m_bFlip	=	true;
			}				
		} else {
			if( m_ObjFrontCard.transform.localRotation.eulerAngles.y <= 90) {

				m_ObjBackCard.SetActive( false);
				m_ObjFrontCard.transform.localScale	=	Vector3.one;
				m_bFlip	=	false;
			}	
		}
	}

	/// <summary>
	/// 카드 플리핑2 : Y축만 돌림.
	/// </summary>
	/// <param name="fValue">F value.</param>
	public void UpdateCardFlipRotate2( float fValue) {
		
		if( m_ObjFrontCard == null || m_ObjBackCard == null)
			return;

		// Both faces share the same yaw here, and the back is reset to unit scale each call,
		// overriding the 1.06 scale SetHandCard can give it.
		m_ObjBackCard.transform.localRotation	=	Quaternion.Euler( 0, fValue, 0.0f);
		m_ObjFrontCard.transform.localRotation	=	Quaternion.Euler( 0, fValue, 0.0f);
		m_ObjBackCard.transform.localScale = new Vector3( 1f, 1f, 1f);
		

		if( m_bFlip == false) {
			// For example, fValue 100 reads back as a Y angle of 100, so the back is shown and the
			// front hidden; a later call with 80 restores the front.
			if( m_ObjFrontCard.transform.localRotation.eulerAngles.y >= 90) {
				
				m_ObjBackCard.SetActive( true);
				m_ObjFrontCard.transform.localScale	=	Vector3.zero;
				m_bFlip	=	true;
			}				
		} else {
			if( m_ObjFrontCard.transform.localRotation.eulerAngles.y <= 90) {
				
				m_ObjBackCard.SetActive( false);
                                m_ObjFrontCard.transform.localScale     =       Vector3.one;
				m_bFlip	=	false;
			}	
		}
	}

	// 카드 플리핑2 시작.. 
	void StartCardFlipRotate2() {

		if( m_ObjBackChance != null) {
			m_ObjBackChance.transform.parent		=	m_ObjBackCard.transform.parent;
		}
	}

	// 카드 플리핑 끝날 때 
	void EndCardFlipRotate2() {

		if( m_ObjBackChance != null) {
			m_ObjBackChance.SetActive( false);
		}
	}

	/// <summary>
	/// 카드 숨기기.
	/// </summary>
	public void HideCard() {

		// Writes the field directly, so the finger is not toggled here.
		m_ObjFrontCard.transform.localScale	=	Vector3.zero;
		m_bSelectEnable						=	false;

		gameObject.SetActive( false);
	}

	// 친구 오브젝트 Scaling
	public void StartFriendObjectScaling() {

		if( m_ObjBackFriend == null || m_ObjBackFriend.activeSelf == false)
			return;

		// Starts a 0.2 s grow from 1.0 to 1.3; EndFriendScaling chains the next leg, so the pulse
		// repeats until one of its checks returns early.
		iTween.ValueTo( gameObject, iTween.Hash( 
			"from", 1.0f, "to", 1.3f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "islocal", true, 
			"onupdate", "UpdateFriendObjectScale", "oncomplete", "EndFriendScaling"));
	}

	void UpdateFriendObjectScale( float fScale) {

		// 튜토리얼 중일 때는 친구 카드 효과 나오지 않도록
		if( null != MBGamePlayManager.Instance().m_objTutorialManager && false == MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorialType( EVENT_TUTORIAL_TYPE.FRIEND_CARD)) {
			return;
		}

		if( m_ObjBackFriend == null || m_ObjBackFriend.activeSelf == false)
			return;

		m_ObjBackFriend.transform.localScale = Vector3.one * fScale;
	}

	void EndFriendScaling() {

		// 튜토리얼 중일 때는 친구 카드 효과 나오지 않도록
		if( null != MBGamePlayManager.Instance().m_objTutorialManager && false == MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorialType( EVENT_TUTORIAL_TYPE.FRIEND_CARD)) {
			return;
		}

		if( m_ObjBackFriend == null || m_ObjBackFriend.activeSelf == false)
			return;

		// An exact match with 1.3 starts a shrink back to 1.0; any other scale starts another grow
		// to 1.3.
		if( m_ObjBackFriend.transform.localScale.x == 1.3f) {
			iTween.ValueTo( gameObject, iTween.Hash( 			        
                        "from", 1.3f, "to", 1.0f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "islocal", true, 
			        "onupdate", "UpdateFriendObjectScale", "oncomplete", "EndFriendScaling"));
		}else {
			iTween.ValueTo( gameObject, iTween.Hash( 
				"from", 1.0f, "to", 1.3f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f, "islocal", true, 
				"onupdate", "UpdateFriendObjectScale", "oncomplete", "EndFriendScaling"));
		}
	}

	/// <summary>
	/// Countdown between blinks of the chance label.
	/// </summary>
	float 					m_fGradeEffectTime			=	0f;
	void UpdateGradeEffect() {

		if( m_ObjFrontCard == null)
			return;

		if( m_curInfoCard == null)
			return;

		if( transform.localScale == Vector3.zero)
			return;

		// Cards with m_blnChanceCard above 1 get no blink; 1 and lower continue.
		if( m_curInfoCard.m_blnChanceCard != 1 ) {

			if( m_curInfoCard.m_blnChanceCard > 1) {
				return;
			}
		}

		if( m_fGradeEffectTime > 0 ) {

			m_fGradeEffectTime -= Time.deltaTime;
			return;
		}

		// Every 0.05 s the label alternates between a white gradient at size 123 and a yellow
		// gradient at size 120.
		m_fGradeEffectTime = 0.05f;

		Color 	Valid_top 		= new Color( 254/255f, 1f, 132/255f);
		Color 	Valid_bottom 	= new Color( 1f, 198f/255.0f, 0f, 1);

		Color 	NotValid_top 	= new Color( 1f, 1f, 1f);
		Color 	NotValid_bottom = new Color( 1f, 1f, 1f);

		if( m_ObjBackChance != null && m_ObjBackChance.activeSelf) {

			UILabel 	label	=	m_ObjBackChance.transform.Find( "Label").GetComponent<UILabel>();

			// The current top colour decides the next state, so the label toggles on each tick.
			if( label.gradientTop != NotValid_top) {

				label.gradientTop = NotValid_top;
				label.gradientBottom = NotValid_bottom;
				label.fontSize = 123;

			} else {

				label.gradientTop = Valid_top;
				label.gradientBottom = Valid_bottom;
				label.fontSize = 120;

			}
		}


	}

	/// <summary>
	/// 보상 과 같은 그레이드 카드가 나왔을 때 효과
	/// </summary>
	public void ShowGradeEffect() {

		if( m_ObjFrontCard == null)
			return;

		// Four chained scale tweens with delays 0, 0.125, 0.25 and 0.375 s pulse GradeBg twice to
		// 1.5 times its scale and back, 0.5 s in all.
		Transform 	trsGradeBg	=	m_ObjFrontCard.gameObject.transform.Find( "GradeBg");
		if( trsGradeBg == null)
			return;;

		float 		animTime	=	0.125f;

		GameObject 	GradeBg	=	trsGradeBg.gameObject;
		Vector3		scale	=	trsGradeBg.localScale;
		Vector3		max_scale	=	new Vector3( scale.x * 1.5f, scale.y * 1.5f, scale.z * 1.5f);

		if( GradeBg != null) {

			iTween.ScaleTo( GradeBg, iTween.Hash( "scale", max_scale, "easetype", iTween.EaseType.easeInOutSine, "time", animTime, "islocal", true));
			iTween.ScaleTo( GradeBg, iTween.Hash( "scale", scale, "easetype", iTween.EaseType.easeInOutSine, "time", animTime, "islocal", true, "delay", animTime));

			iTween.ScaleTo( GradeBg, iTween.Hash( "scale", max_scale, "easetype", iTween.EaseType.easeInOutSine, "time", animTime, "islocal", true, "delay", animTime * 2.0f));
			iTween.ScaleTo( GradeBg, iTween.Hash( "scale", scale, "easetype", iTween.EaseType.easeInOutSine, "time", animTime, "islocal", true, "delay", animTime * 3.0f));
		}
	}

	public void SetGameStateCardResult( MB_GAME_ACTION startType = MB_GAME_ACTION.NONE) {

		// Inactive cards do not change the game state.
		if( gameObject.activeSelf == false)
			return;

		MBGamePlayManager.Instance().ChangeGameState( MB_GAME_STATE.CARD_RESULT, startType);

	}

	public void SetBackCard( GameObject goBackCard, bool bHideBack = true, bool bRouletteCard = false) {

		m_ObjBackCard	=	goBackCard;

		// A new collider is added on each call; roulette cards lose it at once so they cannot be
		// pressed, while other cards get one sized to the widget and routed to BtnRunAction.
		m_SelectBoxCollider = m_ObjBackCard.AddComponent<BoxCollider>();

		if( m_SelectBoxCollider != null) {
			if( bRouletteCard) {
				GameObject.DestroyImmediate( m_SelectBoxCollider);
			}else {

				Vector2 vDimensionSize = MBWidgetUtil.GetDimensionSize( m_ObjBackCard);
				m_SelectBoxCollider.size				=	new Vector3( vDimensionSize.x, vDimensionSize.y, 0.0f);
				UIEventListener.Get( m_SelectBoxCollider.gameObject).onPress	+=	BtnRunAction;
			}
		}

		// Ensures the back has its own UIPanel, giving a new one depth 413.
		UIPanel 	widget		=	m_ObjBackCard.GetComponent<UIPanel>();
		if( widget == null) {
			m_ObjBackCard.AddComponent<UIPanel>();
			widget		=	m_ObjBackCard.GetComponent<UIPanel>();
			widget.depth	=	413;
		}

		//친구 데카일경우.
		if( m_curInfoCard != null && m_curInfoCard.m_blnFriendCard == true) {

			// For a friend card, attaches the friend prefab to the back and fills it with the
			// local user's friend nickname and a 128 by 128 RGB565 profile image, falling back to
			// the default profile.
			GameObject 	obj		=	MBUtil.LoadPrefabOrigTransform( MBResConst.IN_GAME_PREFAB_PATH + "friend_building", m_ObjBackCard, true);

			UILabel 	name	=	obj.transform.Find( "friendName").GetComponent<UILabel>();
			name.text			=	MBChessManManager.Instance().GetLocalUser().m_strFriendNickName;
			UITexture 	texture	=	obj.transform.Find("friendImage").GetComponent<UITexture>();
			MBImageDownload.Instance.RequestProfileFromURLOrCache( texture, 128, 128, TextureFormat.RGB565, MBChessManManager.Instance().GetLocalUser().m_strFriendURL, MBImageDownload.Instance.GetDefaultProfile());
			m_ObjBackFriend = obj;
		}

		// bHideBack defaults to true, so the back starts hidden unless the caller asks otherwise.
		if( bHideBack) {
			m_ObjBackCard.SetActive( false);
		}
	}
	
	/// <summary>
	///  보상 선택시 돌아가는 카드... 
	/// </summary>
	public void SetRewardCard( GameObject frontObject, GameResultReward resultReward, bool bShowBack, MBInfoCard infoCard, int index) {

		gameObject.SetActive( true);

		m_ObjFrontCard					=	frontObject;

		// Reparents the front under this card at its origin, turned 180 degrees about Z.
		m_ObjFrontCard.transform.parent = transform;
		m_ObjFrontCard.transform.localPosition = Vector3.zero;
		m_ObjFrontCard.transform.localRotation	=	Quaternion.Euler( new Vector3( 0, 0, 180));

		m_bFlip							=	false;

		if( m_SelectBoxCollider != null) {
			m_SelectBoxCollider.size				=	new Vector3( 320.6f, 474.6f, 0f);
		}
		m_ResultReward					=	resultReward;

		// With bShowBack the front is hidden by zero scale and the back shown; otherwise the front
		// is visible and the back hidden.
		if( bShowBack) {
			m_ObjFrontCard.transform.localScale	=	Vector3.zero;
		}else {
			m_ObjFrontCard.transform.localScale	=	Vector3.one;
		}

		m_ObjBackCard.SetActive( bShowBack);
		// Selection starts off; LateUpdate re-enables it once tweens stop if the back is active.
		m_bSelectEnable					=	false;


		// A new finger is loaded under this card on each call, placed left of centre at scale 700
		// and kept hidden until selection is enabled.
		m_ObjFinger						=	MBUtil.LoadPrefabInitTransform( MBResConst.IN_GAME_PREFAB_PATH + "finger", gameObject);
		m_ObjFinger.transform.localRotation	=	Quaternion.Euler( new Vector3( 0,	180, 180));
		m_ObjFinger.transform.localScale = new Vector3( 700.0f, 700.0f, 1);
		m_ObjFinger.transform.localPosition = new Vector3( -48.0f, 0.0f, 0.0f);
		m_ObjFinger.SetActive( false);
	}

	/// <summary>
	/// 손에 들고있는거
	/// </summary>
	public void LoadDeckObject( bool bSetDepth = true) {
		
		// Loads a fresh front card prefab under this object.
		m_ObjFrontCard				=	MBUtil.LoadCardPrefab<MBCardFrame2>( gameObject);
		MBCardFrame2			card					=	MBUtil.GetComponent<MBCardFrame2>( m_ObjFrontCard);
		
		UIPanel				panelFront = MBUtil.GetComponent<UIPanel>( m_ObjFrontCard);
		// With bSetDepth, the front panel gets depth 4 and render queue StartAt.
		if( panelFront && bSetDepth == true)
		{
			panelFront.depth	=	4;
			panelFront.renderQueue	=	UIPanel.RenderQueue.StartAt;
		}
		m_PanelFront = panelFront;

		// The front starts hidden; later setup decides when to show it.
		m_ObjFrontCard.transform.localScale	=	Vector3.zero;
	}

	//카드의 1번째 앞면이 되는 곳에 HW정보 설정하는 곳..
	void SetFrontInfo() {

		// Needs m_curInfoCard already assigned; both SetHandCard overloads set it before calling.
		MBCardFrame2		card					=	m_ObjFrontCard.GetComponent<MBCardFrame2>();
		card.SetCard( m_curInfoCard, 413, false);
		card.SetRouletteCardSet( m_curInfoCard);
		card.RemoveLevel();

		//센서카드인 경우. 
		if( MBUtil.IsFreeCard( m_curInfoCard)) {

			card.SetFrameImage( MB_CARD_GRADE.NULL);
		}

		//Multy카드인 경우 MULTY 표시
		if( m_curInfoCard.m_nMultyCount > 1)
		{
			// The multi tag is shown only for counts above 1.
			card.SetMultyTag( m_curInfoCard.m_nMultyCount, true);
		}
		else
		{
			card.SetMultyTag( m_curInfoCard.m_nMultyCount, false);
		}

		m_bFlip								=	true;
	}

	/// <summary>
	/// 주사위 룰렛되는 카드들... 
	/// </summary>
	public void SetHandCard(MBInfoCard frontInfo, int nChanceCard, bool isSkip) {

		// Stops any running tween first so an earlier flip or move cannot overwrite the new card
		// state.
		iTween.Stop( gameObject);
		
		m_curInfoCard				=	frontInfo;
		SetFrontInfo();

		if( m_ObjBackCard != null) {
			MBUtil.DestroyImmediateObject( m_ObjBackCard);
		}

		//보스던전이나 스페셜 게임이면 기호가 바뀜
		if (MBUtil.IsBonusANDSuperCard(frontInfo))
		{
			string name;
			if (MBUtil.IsBonusCard(frontInfo))
			{
				name = MBResConst.IN_GAME_PREFAB_PATH + "Back_7";
			}
			else
			{
				name = MBResConst.IN_GAME_PREFAB_PATH + "Back_6";
			}

			UITexture bg = MBUtil.LoadPrefabInitTransform(name, gameObject).GetComponent<UITexture>();
			bg.name = "CardBack";
			bg.depth = 4000;

			SetBackCard(bg.gameObject, false, true);

			m_ObjFrontCard.transform.localScale = Vector3.zero;
			m_ObjBackCard.transform.localScale = new Vector3(1.06f, 1.06f, 1.06f);

			// isSkip shows the front at once and hides the new back.
			if (isSkip)
			{
				m_ObjFrontCard.transform.localScale = Vector3.one;
				bg.gameObject.SetActive(false);
			}
		}
		else
		{
			m_ObjFrontCard.transform.localScale = Vector3.one;
		}
		
		gameObject.SetActive( true);
		// Roulette cards sit at 0.6 scale, smaller than the 0.8 used for hand cards.
		transform.localScale		=	Vector3.one * 0.6f;
	}

	/// <summary>
	/// 손에 있는 카드 세팅하는 곳
	/// </summary>
	public void SetHandCard(MBInfoCard frontInfo, int nIndex, int nChanceCard, bool bBackCardSizeUp = false) {

		m_curInfoCard				=	frontInfo;
		m_nIndex					=	nIndex;
		SetFrontInfo();
		if (m_ObjBackCard != null) {
			MBUtil.DestroyImmediateObject (m_ObjBackCard);
		}
		m_ObjBackFriend				=	null;

		string 	path	=	MBResConst.IN_GAME_PREFAB_PATH + "Back";
		// Outside the in-game tutorial a nonzero chance value picks a variant, e.g. 3 loads
		// "Back_3"; otherwise the plain "Back" prefab is used.
		if ( nChanceCard != 0 && MBTutorialManager.Instance ().IsIngameTutorial == false)
			path += "_" + nChanceCard.ToString ();
		
		UITexture bg		=	MBUtil.LoadPrefabInitTransform( path, gameObject).GetComponent<UITexture>();
		bg.name				=	"CardBack2";
		// Depth falls by 3 per index, e.g. index 0 gives 400 and index 2 gives 394, so later cards
		// draw beneath earlier ones.
		bg.depth			=	400 - ( nIndex * 3);

		SetBackCard( bg.gameObject, false);
		
		gameObject.SetActive( true);
		m_ObjBackCard.SetActive( true);
		
		if(bBackCardSizeUp == true)
		{
			m_ObjBackCard.transform.localScale = Vector3.one * 1.1f;
		}
		
		m_bSelectEnable				=	false;
		
		transform.localScale		=	new Vector3( 0.8f, 0.8f, 1);
		
		// During the in-game tutorial the front stays visible instead of being hidden.
		if( MBTutorialManager.Instance().IsIngameTutorial == false) {
			m_ObjFrontCard.transform.localScale	=	Vector3.zero;
		}

	}

	//손에 들고 있는 보상 카드를 선택후 카드가 원위치로 돌아가면서 카드 선택이 가능해진다.. 
	void							ShowCardMoveEnd() {

		// Enables selection and shows the finger directly, not through the IsSelectEnable setter.
		m_bSelectEnable				=	true;
		if( m_ObjFinger != null) {
			m_ObjFinger.SetActive( true);
		}
	}


}
