/*
 * Runs a horizontal card roulette that spins a strip of cards, slows it to land exactly on a card
 * chosen beforehand, and then plays the reveal. SetRoulette loads the cards into
 * m_cardRouletteList and records the target index. ShowCardRoulette slides the panel in, picks a
 * start speed and start position, and after a delay calls StartRouletteMove. From then on,
 * FixedUpdate moves the strip one fixed step at a time through UpdateCardList. Once braking
 * begins, SetForceSelectRoulette replaces the wheel speed with one found by simulating the stop in
 * GetFinalDistance, so the real deceleration stops on drawingCardIndex. EndRouletteMove then
 * selects that card and schedules the effects, the panel fade and the building step.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBCardRoulette : MonoBehaviour {

	/// <summary>
	/// 				Members
	/// </summary> 
	private GameObject m_objFestivalBalloon = null;
	//카드의 실제 이동 수치를 계산
	private MBCardRouletteList m_cardRouletteList;
	[SerializeField]
	private GameObject m_objRouletteArrow;
	[SerializeField]
	private UISprite m_textureCardBack;	// 카드룰렛 나올때 BG
	public UITexture m_textureSnapBack;
	private GameObject m_objChanceEffect;
	/// <summary>
	/// Width of one card slot in distance units. Card indexes, brake pulls, snapping and the arrow
	/// all work in multiples of it.
	/// </summary>
	public static readonly float CARD_GAP = 320f;
	/// <summary>
	/// Width of the band just before a card boundary where the arrow pin catches and drops its
	/// tilt.
	/// </summary>
	public static readonly float CARD_CATCH_LENGTH = 41.6f;
	/// <summary>
	/// Index in the roulette list of the card the spin must stop on. SetRoulette sets it from the
	/// card ID, or from the tutorial's card number.
	/// </summary>
	private int m_nDrawingCardIndex = -1;
	private byte m_nDrawingCardID = 0;
	/// <summary>
	/// Stays -1 while no card has been picked. EndRouletteMove sets it, and the effect loaders
	/// check it to know whether selection has happened.
	/// </summary>
	private int m_nSelectedCardIndex = -1;
	private ROULETTE_SPEED m_eQuickPlay = ROULETTE_SPEED.NORMAL;
	private float m_fDeltaTime = 0.0f;
	/// <summary>
	/// Card index at distance zero. GetSpeedDefault adds whole slots travelled to it to predict
	/// which card a stop lands on.
	/// </summary>
	private int m_nStartCardIndex = -1;
	private float m_fWheelSpeedDefault; 	// 룰렛 속도가 default
	/// <summary>
	/// Current strip speed in distance per second. UpdateCardList adds m_fDeltaTime times this
	/// value to the distance each step.
	/// </summary>
	private float m_fWheelSpeed;
	private float m_fWheelSpeedForTest;
	private bool m_bWheelStart = false;
	/// <summary>
	/// Set once the braking speed falls below WHEEL_SPEED_MINIMUM. After that, the next crossing of
	/// a card boundary snaps the strip and ends the spin.
	/// </summary>
	private bool m_bFinishRevisionRoulettePos;
	private bool m_bOrderBrake = false;
	/// <summary>
	/// True once braking has begun for this spin. It turns on the deceleration terms in
	/// UpdateCardList and keeps SetForceSelectRoulette from running twice.
	/// </summary>
	private bool m_bForceSelect = false;
	/// <summary>
	/// Second one-shot guard for SetForceSelectRoulette. It also stops LoadRouletteEffect from
	/// rescheduling itself.
	/// </summary>
	private bool m_bArrowSelect = false;

	/// <summary>
	/// Change in distance over the last step. Its sign tells UpdateRouletteArrow which way the
	/// strip is moving.
	/// </summary>
	private Vector2 m_vDistanceDelta = Vector2.zero;
	/// <summary>
	/// x holds the spin time elapsed and y the distance travelled. The strip's local x position is
	/// kept at -y.
	/// </summary>
	private Vector2 m_vDistanceResult = Vector2.zero;

	/// <summary>
	/// Arrow tilting is off until the arrow-drop tween finishes and SetTickArrow turns it on.
	/// </summary>
	private bool m_bTickArrow = false;
	private bool m_bDirectToRight = true;
	/// <summary>
	/// Arrow tilt from the last step. Its sign carries over from step to step, which decides which
	/// way the arrow leans next.
	/// </summary>
	private float m_fArrowEulerAngle;
	/// <summary>
	/// Resting height of the arrow. ShowCardRoulette sets it to 5 for up to two chance cards and to
	/// 10 otherwise.
	/// </summary>
	private float m_fArrowStartHeight = 10.0f;
	private GameObject m_objRouletteEffect;

	/// <summary>
	/// Polled through IsCardShowProcessEnd. It becomes true only after the skip animation or the
	/// reveal sequence has finished.
	/// </summary>
	private bool m_bCardShowProcessEnd = false;

	public static bool IS_TEST= false;		// 룰렛 효과 테스트
	public GameObject m_objRouletteStartBtn;
	public GameObject m_objRouletteText;
	public GameObject m_objRouletteTogleBtn;
	public GameObject m_objStopBtn;
	private GameObject m_objBackRoot;
	public bool m_bLvUp = false;

	public MBInfoCard m_rouletteResultCard;

	public float STOPROULETTE_TIME = 2.0f;		// 이 시간 지나야 룰렛멈출수있음
	public float WHEEL_SPEED_MINIMUM = 40f;		// 체감상 50~90pixel/ms 되는것이 느낌이 좋다.
	/// <summary>
	/// Size of the pull toward the middle of a card slot each step, WHEEL_STOP_SPPED times the step
	/// time. With a 0.02 s step that is 16 units per second per step.
	/// </summary>
	private readonly float WHEEL_STOP_SPPED = 800f;	// 이 수치가 커질수록 룰렛더빠르게멈춘다.
	private readonly float WHEEL_ADD_SPPED = 1.2f; // 값이 떨어질때 속도 증가시키는 수치, 감속 시킴, 
	/// <summary>
	/// Factor applied to the current speed before GetSpeedDefault starts searching. SetStopSpeed
	/// overwrites it for each spin.
	/// </summary>
	public float WHEEL_DEFAULT_SPEED = 1f;
	private readonly float ARROW_MOVE_TIME = 0.2f;	// BTN 올라가고 내려오는 것 약간 느리게
	private readonly float SCALE_MAX_TIME = 0.21f;	// 룰렛 카드 커지는거 살짝
	public UISprite stopBtn;
	public UISprite stopLight1;
	public UISprite stopLight2;
	public bool bStopBtnClick = false;
	#region Properties 
	public bool IsCardShowProcessEnd()
	{
		return m_bCardShowProcessEnd;
	}

	public ROULETTE_SPEED quickPlay
	{
		get{ return m_eQuickPlay; }
		set{ m_eQuickPlay = value; }
	}

	public int drawingCardIndex
	{
		get{ return m_nDrawingCardIndex; }
		set{ m_nDrawingCardIndex = value; }
	}

	public byte drawingCardID
	{
		get{ return m_nDrawingCardID; }
		set{ m_nDrawingCardID = value; }
	}

	public bool enableBrake
	{
		get{ return m_bOrderBrake; }
		set{ m_bOrderBrake = value; }
	}
	#endregion

	/// <summary>
	///					 Methods
	/// </summary>
	public void SetCardRouletteList( MBCardRouletteList cardRouletteList )
	{
		m_cardRouletteList = cardRouletteList;
	}

	public bool bLvUp
	{
		get {
			return this.m_bLvUp;
		}
		set {
			this.m_bLvUp = value;
		}
	}

	/// <summary>
	/// Runs the one-time setup. The chance effect is loaded, the start button is hidden, the
	/// card-back panel's draw order is fixed, and the press handler is attached except in test
	/// mode.
	/// </summary>
	void Awake()
	{
		InitCardObject();
		base.gameObject.transform.Find( "CardRoulette_Btn" ).gameObject.SetActive( false );
		m_objBackRoot = base.gameObject.transform.Find ("CardBack").gameObject;
		// Depth 410 puts the card back under the selected card's front panel, which
		// EndRouletteMove raises to 413.
		m_objBackRoot.transform.GetComponent<UIPanel> ().depth = 410;
		m_objBackRoot.transform.GetComponent<UIPanel> ().sortingOrder = 0;
		if( IS_TEST == false )
		{
			UIEventListener.Get( base.gameObject ).onPress += SelectRoulette;
		}
	}

	/// <summary>
	/// Handles a stop-button press at most once until SetStopBtn clears bStopBtnClick. It disables
	/// the collider, swaps to the pressed sprite, hides both lights, and later slides the button
	/// off screen.
	/// </summary>
	private void ChangeBtnImg(){
		if (bStopBtnClick)
			return;
		bStopBtnClick = true;

		if (stopBtn == null) {
			stopBtn = m_objStopBtn.transform.Find ("btn").GetComponent<UISprite> ();
		}
		if( stopLight1 == null )
			stopLight1 = m_objStopBtn.transform.Find ("light1").GetComponent<UISprite>();
		if( stopLight2 == null )
			stopLight2 = m_objStopBtn.transform.Find ("light2").GetComponent<UISprite>();
		if (stopBtn.spriteName != "stop_btn_2") {
			m_objStopBtn.transform.GetComponent<BoxCollider> ().enabled = false;
			stopBtn.spriteName = "stop_btn_2";

			stopLight1.gameObject.SetActive (false);
			stopLight2.gameObject.SetActive (false);
		}
		// Waits half a second so the pressed sprite stays visible, then moves the button to local
		// y -920 over 0.4 s.
		MBGlobal.Instance ().DelayFunc(0.5f, new System.Action (()=>{
			iTween.MoveTo (m_objStopBtn, iTween.Hash ("y", -920, "time", 0.4f, "easetype", iTween.EaseType.linear, "islocal", true));
		}));	
	}

	/// <summary>
	/// Resets the stop button to its unpressed look, size and position at y -740 and makes it
	/// clickable again. In auto-play the button is hidden instead.
	/// </summary>
	private void SetStopBtn()
	{
		if( IsRouletteAutoPlay )
		{
			m_objStopBtn.SetActive( false );
			return;
		}

		if (stopBtn == null) {
			stopBtn = m_objStopBtn.transform.Find ("btn").GetComponent<UISprite> ();
		}
		if( stopLight1 == null )
			stopLight1 = m_objStopBtn.transform.Find ("light1").GetComponent<UISprite>();
		if( stopLight2 == null )
			stopLight2 = m_objStopBtn.transform.Find ("light2").GetComponent<UISprite>();

		stopLight1.gameObject.SetActive (true);
		stopLight2.gameObject.SetActive (true);
		stopBtn.spriteName = "stop_btn"; 
		stopBtn.width = 340;
		stopBtn.height = 178;
		m_objStopBtn.transform.localPosition = new Vector3 (0, -740, 0);
		m_objStopBtn.transform.GetComponent<BoxCollider> ().enabled = true;

		m_objStopBtn.SetActive( true );
		bStopBtnClick = false;
	}

	/// <summary>
	/// Drives the spin while m_bWheelStart is set. It counts spin time, starts braking
	/// automatically after STOPROULETTE_TIME, and then moves the strip one step.
	/// </summary>
	void FixedUpdate()
	{
		if( m_bWheelStart )
		{
			// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so m_fTime counts
			// physics time.
			m_fTime += Time.deltaTime;
			if( false == enableBrake )
			{
				if( m_fTime > STOPROULETTE_TIME )
				{
					// During the in-game tutorial the timer never brakes, so the spin keeps going
					// until OnClickedStopBtn sets the brake.
					if( false == MBTutorialManager.Instance().IsIngameTutorial )
					{
						enableBrake = true;
					}
				}
			}
			if( true == enableBrake )
			{
				// Called on every step while braking, but its guard flags let it act only on the
				// first call of each spin.
				SetForceSelectRoulette( true );
			}
			// Runs after any brake setup, so on the braking step UpdateCardList already sees
			// m_bForceSelect and the new wheel speed.
			UpdateCardList();
		}
		
		if (IS_TEST && Input.GetMouseButtonDown(0) && m_bWheelStart == true)
		{
			SelectRoulette(base.gameObject, true);
		}
	}

	/// <summary>
	/// Starts the card back and snap back fully transparent. It loads the chance-flash prefab under
	/// this object and keeps it hidden until ShowChanceEffect.
	/// </summary>
	void InitCardObject()
	{
		MBWidgetUtil.SetAlpha (m_textureCardBack.gameObject, 0.0f);
		MBWidgetUtil.SetAlpha (m_textureSnapBack.gameObject, 0.0f);

		m_objChanceEffect = MBUtil.LoadPrefabOrigTransform (MBResConst.effects_common + "/rullet_eff_chance_all_plus", base.gameObject, true, 2);
		m_objChanceEffect.SetActive (false);
	}

	/// <summary>
	/// Moves the strip left by the distance travelled (x = -y) and records the step delta before
	/// storing the new distance.
	/// </summary>
	void SetCardListXPosition( Vector2 vDistance )
	{
		Vector3 vPosition = m_cardRouletteList.vCardListLocalPos;
		vPosition.x = -vDistance.y;
		m_cardRouletteList.vCardListLocalPos = vPosition;
		m_vDistanceDelta = vDistance - m_vDistanceResult;
		m_vDistanceResult = vDistance;
	}

	/// <summary>
	/// Starts the stop sequence once per spin. It replaces the wheel speed with one that stops on
	/// the target card, plays the switch sounds, and runs the arrow drop tween.
	/// </summary>
	public void SetForceSelectRoulette( bool bAutoSelect )
	{
		// ShowCardRoulette clears both flags, so each spin gets exactly one brake setup.
		if( m_bArrowSelect == true )
		{
			return;
		}

		if( m_bForceSelect == true )
		{
			return;
		}
		
		BoxCollider boxCollider = base.gameObject.GetComponent< BoxCollider >();
		boxCollider.enabled = false;
		
		// The speed is searched from the current position. For example, with a speed of 4000 and
		// WHEEL_DEFAULT_SPEED 0.1, the search starts at 400 and climbs until the simulated stop
		// lands on drawingCardIndex.
		m_fWheelSpeed = GetSpeedDefault( m_nStartCardIndex, drawingCardIndex, m_fWheelSpeed * WHEEL_DEFAULT_SPEED , m_fDeltaTime );

		if( ( int )quickPlay == ( int )ROULETTE_SPEED.NORMAL )
		{
			MBSoundManager.Instance().PlayOneShotDelay("roulett_2_BGmix", 0.4f);
		}
		
		// Stops the spin loop 1.3 s into braking. This is independent of the stop itself, which
		// EndRouletteMove handles.
		MBGlobal.Instance().DelayFunc(1.3f, () => {
			MBSoundManager.Instance().StopLoop();
		});
		
		// Must be set before UpdateCardList runs in this same FixedUpdate, because the
		// deceleration terms depend on it.
		m_bForceSelect = true;
		
		MBUtil.DestroyImmediateObject( m_objRouletteEffect );
		
		// Drives UpdateArrowPosition from 0 to ARROW_MOVE_TIME over 0.2 s. On completion
		// SetTickArrow lets the arrow start tilting.
		iTween.ValueTo(base.gameObject, iTween.Hash("from",
		                                            0.0f,
		                                            "to", ARROW_MOVE_TIME,
		                                            "time", ARROW_MOVE_TIME,
		                                            "onupdate", "UpdateArrowPosition",
		                                            "oncomplete", "SetTickArrow" ));
		
		MBSoundManager.Instance().PlayOneShot( "roulett_switch", 1.0f );
		
		m_bArrowSelect = true;
		
		PushButton( m_bArrowSelect );
	}

	/// <summary>
	/// Searches for a start speed whose braked stop lands on nSelectCardIndex. Each try simulates
	/// the stop with GetFinalDistance from the current distance and maps the whole slots travelled
	/// to a card. A miss raises the speed by 900 times the step time, which is 18 per try with a
	/// 0.02 s step. After 500 misses it returns the last speed tried, up to 9000 above the starting
	/// guess.
	/// </summary>
	float GetSpeedDefault( int nStartCardIndex, int nSelectCardIndex, float fSpeedOrigin, float fTimeUnit )
	{
		float fSpeedDefault = fSpeedOrigin;
		int nCardGap = ( int )( CARD_GAP );
		float fPositionStart = m_vDistanceResult.y;


		for( int i = 0; i < 500; ++i )
		{
			float fPositionEnd = GetFinalDistance( fPositionStart, fSpeedDefault, fTimeUnit, true );
			// GetDistCardIndex receives the start index plus whole slots travelled. For example,
			// start 2 and end distance 1000 gives 2 + 3, because 1000 / 320 truncates to 3.
			int nCardIndex = m_cardRouletteList.GetDistCardIndex( nStartCardIndex + ( int )( fPositionEnd / nCardGap) );
			if (nCardIndex == nSelectCardIndex)
			{
				return fSpeedDefault;
			}
			fSpeedDefault = fSpeedDefault + 900f * fTimeUnit;
		}

		return fSpeedDefault;
	}

	/// <summary>
	/// Runs the braking physics of UpdateCardList offline and returns the distance where the strip
	/// would stop. The two must stay step-for-step identical, or the real spin stops on a different
	/// card than predicted. The loop ends only when a boundary is crossed after slow-down, which
	/// happens only when bBrake is true.
	/// </summary>
	float GetFinalDistance( float fPositionStart, float fSpeedDefault, float fDeltaTime, bool bBrake )
	{
		float fSpeed = fSpeedDefault;
		float fPosition = fPositionStart;
		bool bDown = false;
		bool bSelect = false;
		bool bCheckBrake = bBrake;
		float fJumpMove = 0.0f;
		// The tutorial and ticket starts shift card boundaries by half a slot (160), so stops land
		// in the middle of a slot.
		if (MBTutorialManager.Instance ().IsIngameTutorial) {
			fJumpMove = CARD_GAP * 0.5f;
		} else if (m_rouletteResultCard.m_nRouletteStartBtnType == (int)ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET) {
			fJumpMove = CARD_GAP * 0.5f;
		}
		
		while ( bSelect == false )
		{
			float fBefore = fPosition;
			fPosition = fPosition + fDeltaTime * fSpeed;
			float fSpeedSpeedMove = 0.0f;
			
			if ( bCheckBrake == true )
			{
				// Fraction of the way through the current slot, between 0 and 1. Below 0.5 the
				// fixed pull slows the strip, and above 0.5 it speeds it up.
				float fIndexCheck = Mathf.Abs( ( fPosition - fJumpMove ) % CARD_GAP ) / CARD_GAP;
				fSpeedSpeedMove = WHEEL_STOP_SPPED * fDeltaTime;
				
				// For example, at distance 1000 with no shift, 1000 % 320 = 40, and 40 / 320 =
				// 0.125. That is under half, so this step subtracts 16.
				if ( fIndexCheck < 0.5f )
				{
					fSpeedSpeedMove = fSpeedSpeedMove * -1;
				}

				if (bDown == false)
				{
					// Proportional damping: the speed loses 1.2 times its value per second. At
					// speed 4000 with a 0.02 s step that is 96 per step, on top of the ±16 pull.
					fSpeedSpeedMove += -fSpeed * WHEEL_ADD_SPPED * fDeltaTime;
					if (fSpeed <  WHEEL_SPEED_MINIMUM)
					{	
						bDown = true;
					}
				}
			}
			
			// Update SPEED
			fSpeed = fSpeed + fSpeedSpeedMove;
			
			if (bDown == true)
			{		 
				// The slot indexes use +fJumpMove while the pull fraction uses -fJumpMove. With a
				// shift of half a slot both put boundaries at the same places.
				int nIndexBefore = ( int )( ( fBefore + fJumpMove ) / CARD_GAP );
				int nIndexEnd = ( int )( ( fPosition + fJumpMove ) / CARD_GAP );
				if( nIndexBefore != nIndexEnd )
				{
					// Snaps to the slot start below fBefore, plus the shift. For example, with a
					// shift of 160, fBefore 1100 and position 1130 the indexes change from 3 to 4,
					// and the stop is 3 * 320 + 160 = 1120.
					fPosition = ( int )( fBefore / CARD_GAP ) * CARD_GAP + fJumpMove;
					fSpeed = 0.0f;
					bSelect = true;
					break;
				}
			}
		}

		return fPosition;
	}

	/// <summary>
	/// Advances the strip by one fixed step. The position moves with the old speed and then the
	/// speed is updated, exactly as GetFinalDistance simulates it. After slow-down, the first
	/// boundary crossing snaps the strip into place, updates the arrow and ends the spin.
	/// </summary>
	void UpdateCardList()
	{
		// Check Select Card?
		Vector2 vPrevDistanceResult = m_vDistanceResult;
		Vector2 vNextDistanceResult = vPrevDistanceResult;
		// The x part only counts elapsed time. Nothing here reads it back.
		vNextDistanceResult.x = vNextDistanceResult.x + m_fDeltaTime;
		vNextDistanceResult.y = vNextDistanceResult.y + m_fDeltaTime * m_fWheelSpeed;
		float fJumpMove = 0.0f;
		if (MBTutorialManager.Instance ().IsIngameTutorial) {
			fJumpMove = CARD_GAP * 0.5f;
		} else if (m_rouletteResultCard.m_nRouletteStartBtnType == (int)ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET) {
			fJumpMove = CARD_GAP * 0.5f;
		}
		float fSpeedSpeedMove = 0.0f;
		
		// Before braking only the position changes, so the strip turns at a constant speed.
		if ( m_bForceSelect == true )
		{
			float fIndexCheck = Mathf.Abs( ( vNextDistanceResult.y - fJumpMove ) % CARD_GAP ) / CARD_GAP;
			fSpeedSpeedMove = WHEEL_STOP_SPPED * m_fDeltaTime;
			
			if ( fIndexCheck < 0.5f )
			{
				fSpeedSpeedMove = fSpeedSpeedMove * -1;
			}
			
			// Damping stops once the speed falls under the minimum. From then on only the ±pull
			// acts while the strip creeps to the next boundary.
			if ( m_bFinishRevisionRoulettePos == false )
			{
				fSpeedSpeedMove += -m_fWheelSpeed * WHEEL_ADD_SPPED * m_fDeltaTime;
				if (m_fWheelSpeed <  WHEEL_SPEED_MINIMUM)
				{	
					RevisionRoulettePos();
				}
			}
		}
		// Update SPEED
		m_fWheelSpeed = m_fWheelSpeed + fSpeedSpeedMove;
		bool bSelect = false;

		// Uses the same snap rule as GetFinalDistance. For example, with no shift, previous 1270
		// and next 1285 change index from 3 to 4, so y becomes 3 * 320 = 960.
		if (m_bFinishRevisionRoulettePos == true)
		{		 
			int nIndexPrev = ( int )( ( vPrevDistanceResult.y + fJumpMove ) / CARD_GAP );
			int nIndexNext = ( int )( ( vNextDistanceResult.y + fJumpMove ) / CARD_GAP );
			if( nIndexPrev != nIndexNext )
			{
				// The snapped value goes into SetCardListXPosition, so the stored delta for this
				// step is the snap jump, not a normal step's worth of travel.
				vNextDistanceResult.y = ( int )( vPrevDistanceResult.y / CARD_GAP ) * CARD_GAP + fJumpMove;
				m_fWheelSpeed = 0.0f;
				bSelect = true;
			}
		}
		
		// Must come before UpdateRouletteArrow, which reads the fresh distance and delta.
		SetCardListXPosition( vNextDistanceResult );
		
		// Update UpdateRouletteArrow
		UpdateRouletteArrow();
		
		if (bSelect == true)
		{
			EndRouletteMove();
		}
	}

	/// <summary>
	/// Tilts the pin arrow as card edges pass. Near the edge ahead, while the arrow leans the same
	/// way as the strip's motion, the tilt decays toward zero. Otherwise the tilt is 45 degrees
	/// scaled by how close the nearest edge is, keeping the sign it had before.
	/// </summary>
	void UpdateRouletteArrow()
	{
		if( false == m_bTickArrow ) return;
		
		float fJumpMove = 0.0f;
		if (MBTutorialManager.Instance ().IsIngameTutorial) {
			fJumpMove = CARD_GAP * 0.5f;
		} else if (m_rouletteResultCard.m_nRouletteStartBtnType == (int)ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET) {
			fJumpMove = CARD_GAP * 0.5f;
		}
		float fCatchLength = CARD_CATCH_LENGTH;
		// Position inside the current slot, measured with the same half-slot shift used for
		// stopping.
		float fResultY = ( m_vDistanceResult.y - fJumpMove ) % CARD_GAP;
		// Negative while the strip moves forward, because the strip's x is the negated distance.
		float fDoubleSpeed = -m_vDistanceDelta.y;
		float fRotateEuler = m_fArrowEulerAngle;
		const float fMaxRotate = 45.0f;

		// A stopped strip still gets a direction sign, so the catch test below keeps working.
		if( fDoubleSpeed == 0.0f )
		{
			fDoubleSpeed = ( m_bDirectToRight == true ) ? -0.01f : 0.01f;
		}


		bool bRotate = true;
		// For example, at a slot position of 290 the gap to the edge is 30, which is inside 41.6.
		// If angle times speed is positive the pin is caught and the tilt decays.
		if( ( ( CARD_GAP - fResultY ) < fCatchLength ) && ( fRotateEuler * fDoubleSpeed > 0 ) )
		{
			bRotate = false;
		}
		
		if( bRotate == false )
		{
			float fRotateEnulerAbsolute = Mathf.Abs( fRotateEuler );
			// A pin click sounds only while the arrow sits at the full 45-degree tilt, and not
			// while the card_roulett_A_01 loop is playing.
			if( fRotateEnulerAbsolute == fMaxRotate && MBSoundManager.Instance().GetLoopPlayName() != "card_roulett_A_01")
			{
				int nRandom = Random.Range( 1, 3 );
				if( nRandom == 1 )
				{
					MBSoundManager.Instance().PlayOneShot( "roulett_2_pin01", 1.0f );
				}
				else if( nRandom == 2 )
				{
					MBSoundManager.Instance().PlayOneShot( "roulett_2_pin02", 1.0f );
				}
				else
				{
					MBSoundManager.Instance().PlayOneShot( "roulett_2_pin03", 1.0f );
				}
			}		
			
			float fDeltaTime = m_fDeltaTime;
			if (fDeltaTime < 0.01f)
			{
				fDeltaTime = 0.01f;
			}
			
			// Decay scaled to the step time, with the step floored at 0.01. With a 0.02 s step the
			// factor is 0.2475, so 45 becomes about 11.1 in one step.
			fRotateEuler = fRotateEuler * 0.00495f / fDeltaTime;
			if (fRotateEnulerAbsolute <= Mathf.Epsilon)
			{
				fRotateEuler = 0.0f;
			}
		}
		else
		{
			// Folds the position to its distance from the nearest edge. For example, 300 becomes
			// 20.
			if( fResultY > ( float )( CARD_GAP * 0.5f ) )
			{
				fResultY = CARD_GAP - fResultY;
			}
			
			float fSpeedScale = 1.0f;
			
			// Inside the catch band the tilt scales with the edge distance. For example, 20 / 41.6
			// gives about 0.48, which is about 21.6 degrees.
			if( fResultY < fCatchLength )
			{
				fSpeedScale = fResultY / fCatchLength;
			}
			
			fRotateEuler = ( ( fRotateEuler < 0) ? -1 : 1 ) * fMaxRotate * fSpeedScale;
		}
		
		m_objRouletteArrow.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, fRotateEuler ) );
		m_fArrowEulerAngle = fRotateEuler;
	}

	private void SelectRoulette(GameObject go, bool isPress)
	{
		if( !isPress )
		{
			return;
		}
	}

	/// <summary>
	/// Drop curve for the arrow when braking starts. At t = 0 the height is the start height, and
	/// at t = 0.2 it is 53 below. The sine ratio peaks near 1.41 two thirds of the way through, so
	/// the arrow overshoots before settling.
	/// </summary>
	void UpdateArrowPosition( float fCurrent_T )
	{
		float fArrowHeight = m_fArrowStartHeight - 53.0f * ( Mathf.Sin( ( ( Mathf.PI * 0.75f )  * ( fCurrent_T ) / ARROW_MOVE_TIME) )
		                                                             / Mathf.Sin( ( Mathf.PI * 0.75f ) ) );	    
		m_objRouletteArrow.transform.localPosition = new Vector3( 0.0f, fArrowHeight, 0.0f );
	}

	void UpdateArrowDownPosition( float fCurrent_T )
	{
		float fCT = ARROW_MOVE_TIME;
		float fArrowHeight = m_fArrowStartHeight - 53.0f * ( Mathf.Sin( ( ( Mathf.PI * 0.6f )  * ( fCT ) / ARROW_MOVE_TIME) )
		                                                             / Mathf.Sin( ( Mathf.PI * 0.6f ) ) );	    
		m_objRouletteArrow.transform.localPosition = new Vector3( 0.0f, fArrowHeight, 0.0f );
	}
		
	void PushButton ( bool bPush )
	{
	}

	/// <summary>
	/// Sets only the card back's alpha. ShowCardRoulette fades it in to 0.83, and the end sequences
	/// clear it.
	/// </summary>
	void UpdateBackAlpha( float fValue )
	{
		MBWidgetUtil.SetAlpha( m_textureCardBack.gameObject, fValue );
	}

	/// <summary>
	/// Fades the arrow and every direct child except the card back. The city balloon is turned off
	/// when alpha reaches zero. The list fade gets a flag set for user and bonus or super cards.
	/// </summary>
	void UpdatePanelAlpha( float fValue )
	{
		MBWidgetUtil.SetAlphaIncludeChild( m_objRouletteArrow, fValue );
		if (fValue <= 0) {
			base.gameObject.transform.Find ("Balloon 1").gameObject.SetActive (false);
		}

		for( int i = 0; i < base.gameObject.transform.childCount; ++i )
		{
			if( m_textureCardBack.gameObject == base.gameObject.transform.GetChild( i ).gameObject )
			{
				continue;
			}

			MBWidgetUtil.SetAlpha( base.gameObject.transform.GetChild( i ).gameObject, fValue );
		}
		
		bool bShowMoveUP = false;
		if( MBUtil.IsUserCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) || MBUtil.IsBonusANDSuperCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) )
		{
			bShowMoveUP = true;
		}
		m_cardRouletteList.UpdateCardListAlpha( fValue, bShowMoveUP );
	}

	/// <summary>
	/// Requests braking. The next FixedUpdate calls SetForceSelectRoulette, which works only once
	/// per spin.
	/// </summary>
	public void OnClickedStopBtn()
	{
		enableBrake = true;
	}

	/// <summary>
	/// 룰렛 리스트나 게임 데이터 초기화 및 설정
	/// </summary>
	public void SetRoulette( List<MBInfoCard> listInfoCard, byte _drawingCardID, int nCustomSpeed )
	{
		// Test entry point that spins at a fixed speed: quickPlay becomes CUSTOM and
		// ShowCardRoulette uses nCustomSpeed directly as the start speed.
		m_cardRouletteList.SetRouletteCard( listInfoCard, this, false, m_rouletteResultCard ,this.m_bLvUp);
		
		drawingCardID = _drawingCardID;
		m_fWheelSpeedForTest = nCustomSpeed;
		drawingCardIndex = m_cardRouletteList.FindCardIndexByID( drawingCardID );
		quickPlay = ROULETTE_SPEED.CUSTOM;
		
		ShowCardRoulette( listInfoCard );	
	}

	/// <summary>
	/// Loads the cards, resolves the target index and picks the spin mode, then either shows the
	/// full roulette or jumps straight to the result. Outside IS_TEST, quickPlay is always NORMAL,
	/// so the skip path runs only in test mode. Every other case, bSkipMode included, shows the
	/// full spin.
	/// </summary>
	public void SetRoulette( List<MBInfoCard> listInfoCard, byte _drawingCardID , bool bSkipMode, ROULETTE_SPEED eQuick = ROULETTE_SPEED.NORMAL )
	{
		m_cardRouletteList.SetRouletteCard( listInfoCard, this, bSkipMode, m_rouletteResultCard ,this.m_bLvUp);

		drawingCardID = _drawingCardID;
		drawingCardIndex = m_cardRouletteList.FindCardIndexByID( drawingCardID );
		// The tutorial overrides the card drawn by ID with the game manager's preset card number.
		if( MBTutorialManager.Instance().IsIngameTutorial )
		{
			drawingCardIndex = MBGamePlayManager.Instance().nCardSelectNum;
		}
		int nChanceCardCount = m_cardRouletteList.nChanceCardCount;
		ROULETTE_SPEED eSpeed = ROULETTE_SPEED.NORMAL;

		// With FAST requested and more than two chance cards, the mode is MIDDLE_FAST instead.
		if( IS_TEST )
		{
			if( eQuick == ROULETTE_SPEED.FAST && nChanceCardCount > 2)
			{
				eSpeed = ROULETTE_SPEED.MIDDLE_FAST;
			}
			else
			{
				eSpeed = eQuick;
			}
		}
		else
		{
			eSpeed = ROULETTE_SPEED.NORMAL;
		}

		quickPlay = eSpeed;
		if( bSkipMode )
		{
			if( ( int )quickPlay != ( int )ROULETTE_SPEED.NORMAL )
			{
				// 스킵
				SkipCardRoulette(listInfoCard);
				
				// 특정 땅 방문으로 인한 자동주사위굴리기 initialize
				MBGamePlayManager.Instance().GetCurrentChessMan().n_ClickLandId = 0;
			}
			else
			{
				m_cardRouletteList.SetRouletteCard( listInfoCard, this, bSkipMode, m_rouletteResultCard,this.m_bLvUp);
				ShowCardRoulette(listInfoCard);
			}
		}
		else
		{
			ShowCardRoulette(listInfoCard);
		}
	}

	/// <summary>
	/// Shows the drawn card with no spin. It hides every other card and card group, starts the card
	/// small and tilted near the current player's money UI, and tweens it to the centre over
	/// SELECT_ANOTHER_CARD_SHOW. It then loads the card effect and marks the show as finished.
	/// </summary>
	public void SkipCardRoulette(List<MBInfoCard> listInfoCard)
	{
	
		m_bCardShowProcessEnd = false;
		m_bFinishRevisionRoulettePos = false;
		m_bDirectToRight = true;
		m_bTickArrow = false;
		SetWheelStart( false );
		
		int nIndex = drawingCardIndex;

		MBDeckRouletteCard deckRouletteCard = m_cardRouletteList.GetDistCardInfo( nIndex );
		GameObject ObjCardCurrent = deckRouletteCard.gameObject;
		
		Transform transCardParent = ObjCardCurrent.transform.parent;
		
		// Expects the hierarchy card, group, container, root. The root is recentred unless it is
		// named Game_Card.
		if( transCardParent.parent.parent.name != "Game_Card" )
		{
			transCardParent.parent.parent.localPosition = Vector3.zero;
		}
		
		// Turns off every sibling group of the drawn card's group, then every sibling card inside
		// its group.
		for( int i=0; i < transCardParent.parent.childCount; i++ )
		{
			GameObject gameObject = transCardParent.parent.GetChild(i).gameObject;
			if( gameObject != ObjCardCurrent.transform.parent.gameObject )
			{
				gameObject.SetActive( false );
			}
		}
		
		transCardParent.localPosition = Vector3.zero;
		for( int i = 0; i < transCardParent.childCount; ++i )
		{
			GameObject gameObject = transCardParent.GetChild( i ).gameObject;
			if( gameObject != ObjCardCurrent )
			{
				gameObject.SetActive( false );
			}
		}
		
		// The card starts at 30 percent scale and grows to full size with the move tween below.
		ObjCardCurrent.transform.localScale = new Vector3( 0.3f, 0.3f, 1.0f );
		
		if( false == IS_TEST )
		{
			ObjCardCurrent.transform.localPosition = MBChessManManager.Instance().GetMoneyCashUIPos( MBGamePlayManager.Instance().GetCurrentChessMan().e_Order );
		}
		else
			ObjCardCurrent.transform.localPosition = new Vector3( 400, -300, 0 );
		
		
		// The start point is pushed 1.4 times further from the origin. For example, the test
		// position (400, -300) becomes (560, -420).
		ObjCardCurrent.transform.localPosition = new Vector3( ObjCardCurrent.transform.localPosition.x * 1.4f,
		                                                      ObjCardCurrent.transform.localPosition.y * 1.4f,
		                                                      ObjCardCurrent.transform.localPosition.z );
		
		ObjCardCurrent.transform.localRotation = Quaternion.AngleAxis(60,Vector3.forward);
		
		iTween.MoveTo( ObjCardCurrent, iTween.Hash ("position", Vector3.zero, "islocal", true,
		                                            "easetype", iTween.EaseType.easeInCubic,
		                                            "time", MBConst.SELECT_ANOTHER_CARD_SHOW  ) );
		
		iTween.RotateTo( ObjCardCurrent, iTween.Hash ("rotation", Vector3.zero, "islocal", true,
		                                              "easetype", iTween.EaseType.easeInCubic,
		                                              "time", MBConst.SELECT_ANOTHER_CARD_SHOW  ) );
		
		iTween.ScaleTo( ObjCardCurrent, iTween.Hash("scale", Vector3.one,
		                                            "easetype", iTween.EaseType.easeInExpo,
		                                            "time", MBConst.SELECT_ANOTHER_CARD_SHOW ));
		
		// The card effect and the show-end flag both wait for the fly-in tween time, so they fire
		// as the card arrives.
		MBGlobal.Instance().DelayFunc( MBConst.SELECT_ANOTHER_CARD_SHOW, () => {
			MBUtil.LoadCardEffect( deckRouletteCard.InfoCard, ObjCardCurrent, true );
		});
		
		if( false == IS_TEST )
		{
			MBGamePlayManager.Instance().SetSelectCard( deckRouletteCard );
		}

		MBGlobal.Instance().DelayFunc( MBConst.SELECT_ANOTHER_CARD_SHOW, () => {
			m_bCardShowProcessEnd = true;
			UpdateBackAlpha( 0.0f );
		});

		Debug.LogWarning(" 1: Select Card Info : " + listInfoCard[nIndex].m_objCard.StrInfo + " Time : " + Time.realtimeSinceStartup + " n_CardIndex : " + nIndex );
	}

	/// <summary>
	/// Fills the balloon with the nation name and flag sprite of the land being visited. In test
	/// mode it uses a fixed label and adds a festival balloon once.
	/// </summary>
	public void SetNation()
	{
		GameObject objBallon;
		UILabel lbCityName;
		if (IS_TEST) {

			objBallon = base.gameObject.transform.Find ("Balloon 1").gameObject;
			lbCityName = objBallon.transform.GetChild (0).Find ("TEXT").GetComponent<UILabel> ();
			lbCityName.text = "호주";
			if (m_objFestivalBalloon == null) {
				m_objFestivalBalloon = MBUtil.LoadPrefabInitTransform (MBResConst.IN_GAME_PREFAB_PATH+"FastivalBalloon", objBallon);
				m_objFestivalBalloon.transform.localPosition = new Vector3 (342, 63, 0);
			}
		} else {
			objBallon = base.gameObject.transform.Find ("Balloon 1").gameObject;
			objBallon.SetActive (true);
			lbCityName = objBallon.transform.GetChild (0).Find ("TEXT").GetComponent<UILabel> ();
			if (MBGamePlayManager.Instance ().m_nFestivalLand) {
				MBGamePlayManager.Instance ().m_nFestivalLand = false;
			}
			MBLand objLand;
			// A nonzero n_ClickLandId names the land and is cleared after use. Otherwise the
			// current player's own land is used.
			if( MBGamePlayManager.Instance().GetCurrentChessMan().n_ClickLandId != 0 )
			{
				int nLandID = MBGamePlayManager.Instance().GetCurrentChessMan().n_ClickLandId;
				objLand = MBLandManager.Instance().GetLandById( nLandID );
				
				// 자동주사위굴리기 방문시 초기화해준다.
				MBGamePlayManager.Instance().GetCurrentChessMan().n_ClickLandId = 0;
			}	
			else
				objLand = MBGamePlayManager.Instance().GetCurrentChessMan().GetCurrentLand();
			lbCityName.text = objLand.obj_LandData.m_objNation.m_strName;
			UISprite ip_flag = objBallon.transform.GetChild (0).Find ("flag").GetComponent<UISprite> ();
			ip_flag.spriteName = objLand.obj_LandData.m_objNation.m_strSpriteName;
		}



	}

	/// <summary>
	/// Turns off the board-over and chessman-over cameras while the roulette covers the screen.
	/// EndRouletteMove turns them back on with OnCameraDrawcall.
	/// </summary>
	void OffCameraDrawcall()
	{
		if( IS_TEST )
		{
			return;
		}
		
		MBGamePlayManager.Instance().GetObjCameraGame().m_BoardOverCameara.enabled = false;
		MBGamePlayManager.Instance().GetObjCameraGame().m_ChessManOverCameara.enabled = false;
	}
	
	void OnCameraDrawcall()
	{
		if( IS_TEST )
		{
			return;
		}
		
		MBGamePlayManager.Instance().GetObjCameraGame().m_BoardOverCameara.enabled = true;
		MBGamePlayManager.Instance().GetObjCameraGame().m_ChessManOverCameara.enabled = true;
	}

	/// <summary>
	/// 룰렛 기능 시작 데이터 및 초기 설정
	/// </summary>
	public void ShowCardRoulette( List<MBInfoCard> listInfoCard)
	{
		// Sets the step time for the whole spin. UpdateCardList, GetFinalDistance and the speed
		// search all use this value as dt.
		SetNation ();
		m_fDeltaTime = Time.fixedDeltaTime;
		
		// Lowers the background music to 0.3 unless it is muted. EndRouletteMove restores it to
		// 1.0.
		if( MBSoundManager.Instance().BGMVolume != 0.0f )
		{
			MBSoundManager.Instance().BGMVolume = 0.3f;
		}
		
		m_objChanceEffect.SetActive(false);
		
		BoxCollider boxCollider = base.gameObject.GetComponent< BoxCollider >();
		boxCollider.enabled = false;
		
		// Stops tweens left over from a previous spin before new ones start on this object.
		iTween.Stop( this.gameObject );

		if( !IS_TEST )
		{
			IsRouletteAutoPlay = MBChessManManager.Instance().GetLocalUser().IsAutoPlay;
		}

		m_bCardShowProcessEnd = false;
		m_bFinishRevisionRoulettePos = false;
		m_bDirectToRight = true;

		MBWidgetUtil.SetAlphaIncludeChild( base.gameObject, 1.0f );
		
		m_cardRouletteList.transform.parent = base.transform;
		m_cardRouletteList.transform.localPosition = Vector3.zero;
		// 카드가 잘림으로 조정
		m_cardRouletteList.vCardListLocalPos = new Vector3( 0.0f, -310f, 0f );
		base.transform.localPosition = new Vector3( 0.0f, -750.0f, 0.0f );

		
		UpdateBackAlpha( 0.0f );
		float fHeightMove = 275.0f;
		float fGoTime = 0.5f;

		// Slides the panel from y -750 up to 300 in 0.5 s, settles it at 275 in 0.3 s, and fades
		// the card back in.
		iTween.ValueTo( base.gameObject, iTween.Hash("from", 0.0f,
		                                            "to", 0.83f,
		                                            "easetype", iTween.EaseType.easeInQuint,
		                                            "time", 0.5f,
		                                            "onupdate", "UpdateBackAlpha" ));

		iTween.MoveTo( base.gameObject, iTween.Hash( "y", fHeightMove + 25.0f,
		                                            "time", fGoTime,
		                                            "easetype", iTween.EaseType.easeInQuad,
		                                            "islocal", true ));
		
		iTween.MoveTo( base.gameObject, iTween.Hash( "y", fHeightMove,
		                                            "time", 0.3f,
		                                            "delay", fGoTime + 0.01f,
		                                            "easetype", iTween.EaseType.easeOutQuad,
		                                            "islocal", true ));
		
		MBGlobal.Instance().DelayFunc( 0.5f, () => {
			
			OffCameraDrawcall();
		});
		
		int nChanceCardCount = m_cardRouletteList.nChanceCardCount;
		
		// Fewer than three chance cards use a lower arrow rest height (5 instead of 10).
		if( nChanceCardCount == 0 || nChanceCardCount == 1 || nChanceCardCount == 2 )
		{
			m_fArrowStartHeight = 5.0f;
		}
		else
		{
			m_fArrowStartHeight = 10.0f;
		}
		
		m_objRouletteArrow.transform.localPosition = new Vector3( 0, m_fArrowStartHeight, 0.0f );
		m_objRouletteArrow.transform.localRotation = Quaternion.identity;
		
		enableBrake = false;
		m_bArrowSelect = m_bForceSelect = false;
		m_fTime = 0.0f;
		PushButton( false );
		
		float fDefaultSpeed = 0.0f;

		// 강제로 돌아가는 속도
		switch( quickPlay )
		{
		// Integer Random.Range excludes its upper bound, so NORMAL starts between 3800 and 4199.
		// MIDDLE_FAST starts at 600 or 800.
		case ROULETTE_SPEED.NORMAL:		fDefaultSpeed = Random.Range( 3800, 4200 );		break;
		case ROULETTE_SPEED.NORMAL_MIDDLE: fDefaultSpeed = Random.Range( 0, 2 ) == 0 ? Random.Range( 3800, 4200 ) : 600; break;
		case ROULETTE_SPEED.MIDDLE: 
			if (listInfoCard [0].m_nRouletteStartBtnType == (int)ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET)
				fDefaultSpeed = 1000f;
			else
				fDefaultSpeed = 800;
			break;
		case ROULETTE_SPEED.MIDDLE_FAST:	fDefaultSpeed = 600 + Random.Range( 0, 2 ) * 200; break;
		case ROULETTE_SPEED.FAST: 		fDefaultSpeed = 600; break;
		case ROULETTE_SPEED.CUSTOM:		fDefaultSpeed = m_fWheelSpeedForTest; break;
		}
		
		// Move To Default Start Position
		int nCardMoveIndex = 0;
		bool bMove = false;
		// Only the NONE start type repositions the strip. Other modes start three cards before the
		// target, wrapping around: with 10 cards and target 1, (10 + 1 - 3) % 10 = 8.
		if( listInfoCard[ 0 ].m_nRouletteStartBtnType == ( int )ROULETTE_START_TYPE.ROULETTE_START_TYPE_NONE )
		{
			if( ( int )quickPlay == ( int )ROULETTE_SPEED.NORMAL || quickPlay == ROULETTE_SPEED.CUSTOM )
			{
				nCardMoveIndex = Random.Range( 0, 4 );
			}
			else
			{
				int nCountMoveCard = m_cardRouletteList.GetCardCount();
				nCardMoveIndex = ( nCountMoveCard + drawingCardIndex - 3 ) % nCountMoveCard;
			}
			
			bMove = true;
		}

		// The tutorial keeps the strip in place and turns the start into a ticket start, which
		// changes listInfoCard[0] for the rest of the spin.
		if (MBTutorialManager.Instance ().IsIngameTutorial) {
			bMove = false;
			listInfoCard[ 0 ].m_nRouletteStartBtnType = ( int )ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET;
		}
		
		
		m_cardRouletteList.SetPositionCard( nCardMoveIndex, bMove );
		
		// Game Data
		m_nStartCardIndex = m_cardRouletteList.GetCurrentRouletteCard();
		// A ticket start counts from the next card. This goes with the half-slot boundary shift
		// used for ticket spins.
		if( listInfoCard[ 0 ].m_nRouletteStartBtnType == ( int )ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET )
		{
			++m_nStartCardIndex;
		}
		
		m_fWheelSpeedDefault = fDefaultSpeed;
		m_objStopBtn.SetActive ( false );

		// Five chance cards in NORMAL mode flash the chance effect first (1.15 s in auto-play, 1.9
		// s otherwise) and start the spin when the flash ends.
		if( nChanceCardCount == 5 && ( int )quickPlay == ( int )ROULETTE_SPEED.NORMAL)
		{
			updatePanelValue( 0.0f );
			
			float fChanceTime = 0.0f;
			if( IsRouletteAutoPlay )
			{
				fChanceTime = 1.15f;
			}
			else
			{
				fChanceTime = 1.9f;
			}
			
			if( listInfoCard[ 0 ].m_nRouletteStartBtnType == ( int )ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET )
			{
				ShowChanceEffect( fChanceTime );
				MBSoundManager.Instance().PlayOneShot( "roulett_1_chance_bell", 1.0f );

				MBGlobal.Instance().DelayFunc( fChanceTime , () => {
					iTween.ValueTo( base.gameObject, iTween.Hash("from", 0.0f,
					                                             "to", 1.0f,
					                                             "easetype", iTween.EaseType.easeOutSine,
					                                             "time", 0.8f,
					                                             "onupdate", "updatePanelValue" ));
					
					StartRouletteMove();
					MBSoundManager.Instance().StopOneShot();
				});
			}
			else
			{
				ShowChanceEffect( fChanceTime );
				MBSoundManager.Instance().PlayOneShot( "roulett_1_chance_bell", 1.0f );
				MBGlobal.Instance().DelayFunc( fChanceTime , MBSoundManager.Instance().StopOneShot );

				MBGlobal.Instance().DelayFunc( fChanceTime , StartRouletteMove );
			}
		}
		else
		{
			// The tutorial opens the button panel and returns without starting the spin.
			if( MBTutorialManager.Instance().IsIngameTutorial && false == IS_TEST )
			{
				quickPlay = ROULETTE_SPEED.NORMAL;
				MBGamePlayManager.Instance().SetNextTutorialIndex( 0 );
				iTween.ValueTo( base.gameObject, iTween.Hash("from", 0.0f,
				                                             "to", 1.0f,
				                                             "easetype", iTween.EaseType.easeOutSine,
				                                             "time", 0.8f,
				                                             "onupdate", "updatePanelValue" ));
				return;
			}
			else
			{
				updatePanelValue( 0.0f );
				if( listInfoCard[ 0 ].m_nRouletteStartBtnType == ( int )ROULETTE_START_TYPE.ROULETTE_START_TYPE_TIKET )
				{
					MBGlobal.Instance().DelayFunc( 0.6f, () => {
						iTween.ValueTo( base.gameObject, iTween.Hash("from", 0.0f,
						                                             "to", 1.0f,
						                                             "easetype", iTween.EaseType.easeOutSine,
						                                             "time", 0.8f,
						                                             "onupdate", "updatePanelValue" ));
						StartRouletteMove();
					});
				}
				else
				{
					if( IS_TEST )
					{
						MBGlobal.Instance().DelayFunc( 0.6f , () => {
							StartRouletteMove();
						});
					}
					else
					{
						MBGlobal.Instance().DelayFunc( 0.6f , StartRouletteMove );
					}
				}
			}
			

		}
		m_nSelectedCardIndex = -1;
	}

	/// <summary>
	/// Fades the start-button panel and scales it with a sine ease that overshoots. For example,
	/// value 5/6 gives 1 / sin(0.6π), about 1.05, and value 1 gives exactly 1.
	/// </summary>
	private void updatePanelValue( float value )
	{
		Transform trans = m_objRouletteStartBtn.transform.parent;
		trans.GetComponent<UIPanel>().alpha = value;
		float fScaleValue = Mathf.Sin( value * 0.6f * Mathf.PI ) / Mathf.Sin( Mathf.PI * 0.6f );
		Vector3 vec = trans.localScale;
		vec.x = fScaleValue;
		vec.y = fScaleValue;
		trans.localScale = vec;
	}

	/// <summary>
	/// For four or five chance cards, spawns the spin effect and calls itself again every 0.7 s
	/// until braking starts or a card is chosen.
	/// </summary>
	void LoadRouletteEffect()
	{
		if( m_bArrowSelect == true )
		{
			return;
		}
		// 이미 선택됐으면 필요없당...
		if( m_nSelectedCardIndex != -1 )
		{
			return;
		}
		int nChanceCardCount = m_cardRouletteList.nChanceCardCount;
		if( nChanceCardCount != 4 && nChanceCardCount != 5 )
		{
			return;
		}
		
		m_objRouletteEffect = MBUtil.LoadPrefabOrigTransform( MBResConst.effects_common + "/rullet_eff_All", base.gameObject, true, 1 );
		
		// Each repeat overwrites m_objRouletteEffect, and SetForceSelectRoulette and
		// EndRouletteMove destroy the object it holds.
		MBGlobal.Instance().DelayFunc( 0.7f , LoadRouletteEffect );
	}
	
	/// <summary>
	/// After a bonus or super card is picked, spawns three bursts at 0, 0.7 and 1.4 s, runs a 2 s
	/// chance flash, and adds a plus effect under the parent.
	/// </summary>
	void LoadRouletteChanceEffect()
	{
		// 이미 선택됐으면 필요없당...
		if( m_nSelectedCardIndex == -1 )
		{
			return;
		}
		if( m_cardRouletteList.SelectRouletteCard == null )
		{
			return;
		}
		if( !MBUtil.IsBonusANDSuperCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) )
		{
			return;
		}
		
		int nChanceCardCount = m_cardRouletteList.nChanceCardCount;
		
		// One or two chance cards use the F01 burst, and any other count uses FF.
		if( nChanceCardCount == 1 || nChanceCardCount == 2 )
		{
			for( int i = 0; i < 3; ++i )
			{
				MBGlobal.Instance().DelayFunc(0.7f * i, () => {
					MBUtil.LoadPrefabOrigTransform( MBResConst.effects_common + "/rullet_eff_chance_F01", base.gameObject, true, 1 );
				});
			}
		}
		else
		{
			for( int i = 0; i < 3; ++i )
			{
				MBGlobal.Instance().DelayFunc( 0.7f * i, () => {
					MBUtil.LoadPrefabOrigTransform( MBResConst.effects_common + "/rullet_eff_chance_FF", base.gameObject, true, 1 );
				});
			}
		}
		
		ShowChanceEffect( 2.0f );
		
		MBUtil.LoadPrefabOrigTransform( MBResConst.effects_common + "/rullet_eff_chance_plus", base.transform.parent.gameObject, false, 1 );
	}
	
	/// <summary>
	/// Strobes the chance effect. Each 0.1 s cycle fades alpha up in 0.02 s, fades it down over
	/// 0.06 s starting at 0.04 s, and pops the scale from 0.5 to 1. The effect is hidden 0.1 s
	/// after fTime.
	/// </summary>
	void ShowChanceEffect( float fTime )
	{
		m_objChanceEffect.SetActive( true );
		
		// Truncated count. For example, 1.15 s gives 11 cycles.
		int nCountLoop = ( int )( fTime / 0.1f );
		for( int i = 0; i < nCountLoop; ++i )
		{
			iTween.ValueTo( base.gameObject, iTween.Hash("from", 0.0f,
			                                             "to", 1.0f,
			                                             "easetype", iTween.EaseType.easeInOutSine,
			                                             "time", 0.02f,
			                                             "onupdate", "UpdateEffectAlpha",
			                                             "delay", i * 0.1f ));
			
			iTween.ValueTo( base.gameObject, iTween.Hash("from", 1.0f,
			                                             "to", 0.0f,
			                                             "easetype", iTween.EaseType.easeOutSine,
			                                             "time", 0.06f,
			                                             "onupdate", "UpdateEffectAlpha",
			                                             "delay", i * 0.1f + 0.04f ));
			
			iTween.ValueTo( base.gameObject, iTween.Hash("from", 0.5f,
			                                             "to", 1.0f,
			                                             "easetype", iTween.EaseType.easeOutQuad,
			                                             "time", 0.04f,
			                                             "onupdate", "UpdateEffectScale",
			                                             "delay", i * 0.1f ));
		}
		
		MBGlobal.Instance().DelayFunc( fTime + 0.1f, () => {
			m_objChanceEffect.SetActive( false );
		});
	}
	
	void UpdateEffectScale( float fScale )
	{
		for( int i = 0; i < m_objChanceEffect.transform.childCount; ++i )
		{
			m_objChanceEffect.transform.GetChild( i ).localScale = Vector3.one * fScale;
		}
	}
	
	void UpdateEffectAlpha( float fAlpha )
	{
		for( int i = 0; i < m_objChanceEffect.transform.childCount; ++i )
		{
			MBWidgetUtil.SetAlpha( m_objChanceEffect.transform.GetChild( i ).gameObject, fAlpha );
		}
	}

	/// <summary>
	/// Picks how soon and how hard braking starts from the target card's type. This is written into
	/// public fields and lasts until the next call.
	/// </summary>
	void SetStopSpeed()
	{
		MBDeckRouletteCard deckRouletteCard = m_cardRouletteList.GetDistCardInfo( this.drawingCardIndex );
		if( MBUtil.IsUserCard( deckRouletteCard.InfoCard ) || MBUtil.IsBonusANDSuperCard( deckRouletteCard.InfoCard ) || MBUtil.IsBasicLandMarkCard( deckRouletteCard.InfoCard ) )
		{
			// 카드일 경우에는 조금 느리게 멈추기
			WHEEL_DEFAULT_SPEED = 0.5f;
			STOPROULETTE_TIME = 1.0f;
		}
		else
		{
			// 나머지 경우에는 좀 더 빨리 멈추기
			WHEEL_DEFAULT_SPEED = 0.1f;
			STOPROULETTE_TIME = 0.4f;
		}
	}
	
	/// <summary>
	/// Starts the spin loop sound and effects, resets the distance to zero, and sets the wheel to
	/// its default speed.
	/// </summary>
	public void StartRouletteMove()
	{
		MBSoundManager.Instance().PlayLoop( "card_roulett_A_01" );
		
		LoadRouletteEffect();
		
		m_vDistanceResult = Vector2.zero;
		
		BoxCollider boxCollider = base.gameObject.GetComponent< BoxCollider >();
		boxCollider.enabled = true;
		
		m_fWheelSpeed = m_fWheelSpeedDefault;
		SetWheelStart(true);
		// Must come before the first FixedUpdate of the spin, because FixedUpdate compares m_fTime
		// against STOPROULETTE_TIME, which is set here.
		SetStopSpeed();
	}
	
	/// <summary>
	/// Marks that slow-down is complete. It is cleared only by ShowCardRoulette or
	/// SkipCardRoulette.
	/// </summary>
	void RevisionRoulettePos()
	{
		if(m_bFinishRevisionRoulettePos == true)
		{
			return;
		}
		
		m_bFinishRevisionRoulettePos = true;
	}
	
	/// <summary>
	/// Finishes a spin. It stops the wheel, takes the card under the pointer, stops all spin
	/// sounds, restores the cameras and reports the card to the game manager. It then schedules the
	/// reveal, the panel fade, building placement and the end-of-show flag on one shared timeline.
	/// </summary>
	void EndRouletteMove()
	{
		m_bTickArrow = false;

		SetWheelStart( false );
		
		// Asks the list which card lies under the pointer. Every later step reads
		// SelectRouletteCard.
		m_nSelectedCardIndex = m_cardRouletteList.SetSelectRouletteCard();
		
		MBSoundManager.Instance().StopLoop();
		MBSoundManager.Instance().StopOneShot();
		MBSoundManager.Instance().StopMiddlePlayOneShot();
		MBUtil.DestroyImmediateObject( m_objRouletteEffect );
		

		OnCameraDrawcall();

		if( false == IS_TEST )
			MBGamePlayManager.Instance().SetSelectCard( m_cardRouletteList.SelectRouletteCard );
		
		MBSoundManager.Instance().PlayOneShot( "roulett_3_choice", 1.0f );
		
		if( MBUtil.IsBonusANDSuperCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) )
		{
			MBSoundManager.Instance().PlayOneShotDelay( "roulett_1_chance_bell", 0.1f );
			LoadRouletteChanceEffect();
		}
		
		// Raises the chosen card's front above the card-back panel, which is at depth 410.
		UIPanel uiPanel = m_cardRouletteList.SelectRouletteCard.m_ObjFrontCard.GetComponent<UIPanel>();
		if (uiPanel != null) {
			uiPanel.depth = 413; 			
		}
		float fDelayTime = 0.65f;
		
		iTween.ValueTo(base.gameObject, iTween.Hash("from",
		                                            0.0f,
		                                            "to", ARROW_MOVE_TIME,
		                                            "time", ARROW_MOVE_TIME,
		                                            "onupdate", "UpdateArrowDownPosition"
		                                            ));
		
		// Bonus and super cards get a flip at 1.4 s and the select effect at 1.58 s. This also
		// pushes the timeline from 0.65 s to 2.23 s.
		if( MBUtil.IsBonusANDSuperCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) )
		{
			float fDelayTime01 = 1.1f;
			iTween.ValueTo( m_cardRouletteList.SelectRouletteCard.gameObject, iTween.Hash("from",
			                                                                              180.0f,
			                                                                              "to", 0.0f,
			                                                                              "easetype", iTween.EaseType.easeInOutSine,
			                                                                              "time", 0.18f,
			                                                                              "onstart",
			                                                                              "StartCardFlipRotate2",
			                                                                              "onupdate",
			                                                                              "UpdateCardFlipRotate2",
			                                                                              "delay", fDelayTime01 + 0.3f,
			                                                                              "oncomplete",
			                                                                              "EndCardFlipRotate2" ));
			
			fDelayTime += fDelayTime01 + 0.48f;
			MBGlobal.Instance().DelayFunc( fDelayTime01 + 0.48f, () => {

				MBUtil.LoadPrefabOrigTransform( MBResConst.effects_common+"/CardSelectEffect", m_cardRouletteList.SelectRouletteCard.m_ObjFrontCard, true, 1 );
			});
		}
		else
		{
			MBGlobal.Instance().DelayFunc( ARROW_MOVE_TIME, () => {
				MBUtil.LoadPrefabOrigTransform( MBResConst.effects_common + "/CardSelectEffect", m_cardRouletteList.SelectRouletteCard.m_ObjFrontCard, true, 1 );
			});
		}
		
		// User and bonus cards scale up and shift to y 35.27 at 0.15 s past the reveal time.
		if( MBUtil.IsUserCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) || MBUtil.IsBonusANDSuperCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) )
		{
			iTween.ValueTo( base.gameObject, iTween.Hash("from",
			                                             0.0f,
			                                             "to", SCALE_MAX_TIME,
			                                             "time", 0,
			                                             "delay", fDelayTime + 0.15f,
			                                             "onupdate", "UpdateScaleValue"
			                                             ));
			
			iTween.MoveTo( m_cardRouletteList.SelectRouletteCard.gameObject, iTween.Hash( "y", 35.27f, "time",
			                                                                             0, "delay", fDelayTime + 0.15f, "islocal", true ));
		}

		if( MBGamePlayManager.Instance().m_SceneGame != null )
		{
			MBGlobal.Instance().DelayFunc( fDelayTime, () => {
				MBUtil.LoadCardEffect( m_cardRouletteList.SelectRouletteCard.InfoCard, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true );
			});
		}

		// Fades the panel from 0.7 to zero in 0.1 s at the reveal time, through UpdatePanelAlpha.
		iTween.ValueTo( base.gameObject, iTween.Hash("from", 0.7f,
		                                             "to", 0.0f,
		                                             "easetype", iTween.EaseType.easeInQuint,
		                                             "time", 0.1f,
		                                             "onupdate", "UpdatePanelAlpha",
		                                             "delay", fDelayTime ));
		
		// Places the card's building 0.15 s after the reveal. A skill popup follows 0.8 s later
		// when the player's first landmark entry is positive.
		if( MBUtil.IsUserCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) || MBUtil.IsBonusANDSuperCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) || MBUtil.IsBasicLandMarkCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) )
		{
			if( false == IS_TEST )
			{
				MBGlobal.Instance().DelayFunc( fDelayTime + 0.15f, () => {

					MBLand objLand = MBGamePlayManager.Instance().m_objCardUi.GetCardLand();

					objLand.BuildCardBuilding( m_cardRouletteList.SelectRouletteCard.InfoCard, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, true );
					MBChessMan curChessman = MBGamePlayManager.Instance().GetCurrentChessMan();
					if(curChessman.m_nLandMarkArr[0] > 0){
						MBGlobal.Instance().DelayFunc(0.8f, () => {
							curChessman.SkillUpPopup(2, curChessman);
						});
					}

				});
			}
		}
		
		// Runs last: 1.01 s after stopping for ordinary cards and 2.59 s for bonus cards. It hides
		// the cards and sets the end flag. When the experience effect is skipped, it advances the
		// game itself.
		MBGlobal.Instance().DelayFunc( fDelayTime + 0.15f + SCALE_MAX_TIME , () => {
			m_bCardShowProcessEnd = true;
			m_cardRouletteList.CardDisappear();
			UpdateBackAlpha( 0.0f );
			
			
			// Card types that were already built above go to SelectCard. Other types build here
			// and end the current action, except in the tutorial.
			if( MBGamePlayManager.Instance().bExpEffectSkip && false == IS_TEST )
			{
				if( MBUtil.IsUserCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) || MBUtil.IsBonusANDSuperCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) || MBUtil.IsBasicLandMarkCard( m_cardRouletteList.SelectRouletteCard.InfoCard ) )
				{
					MBGamePlayManager.Instance().SelectCard( MB_GAME_ACTION.NONE );
				}
				else
				{
					MBLand objLand = MBGamePlayManager.Instance().m_objCardUi.GetCardLand();
					objLand.BuildCardBuilding( m_cardRouletteList.SelectRouletteCard.InfoCard, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, true );

					if( false == MBTutorialManager.Instance().IsIngameTutorial )
					{
						if( null != MBGamePlayManager.Instance().m_CurAction )
						{
							MBGamePlayManager.Instance().m_CurAction.ActionFinished( MB_GAME_ACTION.NONE, string.Empty );
						}
					}
				}
			}

			// 튜토리얼이면 강제로 호출

			if( MBTutorialManager.Instance().IsIngameTutorial && false == IS_TEST )
			{
				MBGamePlayManager.Instance().AddGameTutorialAction(MB_GAME_ACTION.OPEN_CARD_INFO);
			}
		});
		
		
		// Restores the music to full at the reveal time unless it was muted.
		if( MBSoundManager.Instance().BGMVolume != 0.0f )
		{
			MBGlobal.Instance().DelayFunc( fDelayTime , () => {
				MBSoundManager.Instance().BGMVolume = 1.0f;
			});
		}

		
	}
	
	/// <summary>
	/// Grows the card from 0.6 to full scale over SCALE_MAX_TIME, with a sine curve that
	/// overshoots.
	/// </summary>
	void UpdateScaleValue( float fCurrent_T )
	{
		if( m_cardRouletteList.SelectRouletteCard == null )
		{
			return;
		}
		float fScaleValue = 0.6f + 0.4f * ( Mathf.Sin( ( Mathf.PI * 0.65f ) * ( fCurrent_T ) / SCALE_MAX_TIME ) ) / Mathf.Sin( Mathf.PI * 0.65f );
		m_cardRouletteList.SelectRouletteCard.transform.localScale = Vector3.one * fScaleValue;
	}

	/// <summary>
	/// Turns on arrow tilting with a tiny seed angle. Its sign sets the first lean, negative when
	/// m_bDirectToRight is true.
	/// </summary>
	void SetTickArrow()
	{
		m_bTickArrow = true;
		m_fArrowEulerAngle = ( m_bDirectToRight == true ) ? -0.001f : 0.001f;
	}
	
	/// <summary>
	/// Parks the roulette off screen at y -3000 instead of disabling it, and removes any spin
	/// effect.
	/// </summary>
	public void HideCardRoulette()
	{
		base.transform.localPosition = new Vector3( 0.0f, -3000.0f, 0.0f );
		
		MBUtil.DestroyImmediateObject( m_objRouletteEffect );
	}
	
	#region Accessor

	/// <summary>
	/// True from the moment braking has started, not only once the wheel has stopped.
	/// </summary>
	public bool IsBrake()
	{
		return m_bForceSelect;
	}
	
	public bool IsStart()
	{
		return m_bWheelStart;
	}

	public void SetWheelStart(bool bValue)
	{
		m_bWheelStart = bValue;
	}
	#endregion Accessor

	//-------------------------------------------------
	// Member variables

	public	static	bool	IsRouletteAutoPlay = false;

	private static System.Action sCallbackRouletteArrowDown = null;
	private static System.Action sCallbackRouletteArrowUp = null;

	/// <summary>
	/// Spin time counted by FixedUpdate and reset by ShowCardRoulette. It is compared against
	/// STOPROULETTE_TIME.
	/// </summary>
	private float	m_fTime = 0.0f;
}
