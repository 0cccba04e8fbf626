/*
 * Runs the dice roll that decides turn order before play starts, using either four corner frames
 * or, when MBGlobal.IsCompetition is set, two side frames. init must run first: it allocates the
 * dice arrays, caches the frames and back-blur objects and picks the layout. PlayOrderSelect then
 * skins the dice, reads each start value from room info, sets up self cameras and frames, and
 * starts either the timed reveal or the competition card view. Timed DelayFunc callbacks chain
 * each die's spin into StopSelectEffect, then ShowFirstOrder and HideMoveSelectDice, or
 * COMShowFirstOrder and COMHideMoveSelectDice after CompetitionEnd. Both hide paths call MoveEnd,
 * which advances the game state, restores cameras and UI through EndOrderSelect and destroys this
 * object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MBGameOrderSelect : MonoBehaviour {

	/// <summary>
	/// Seconds a die spins before its face shows. ShowFirstOrder also uses it as a multiplier in
	/// the back-blur x offset.
	/// </summary>
	private const float DELAY_DICE_ROTATION_TIME = 1.5f;
	/// <summary>
	/// Extra spin time added per reveal slot, so the dice stop one after another instead of all at
	/// once.
	/// </summary>
	private const float DELAY_P_TO_P_GAP_TIME		= 0.8f;
	/// <summary>
	/// Per-slot gap used in place of DELAY_P_TO_P_GAP_TIME for the last slot, only when
	/// MBUtil.AddNewFucntion is off.
	/// </summary>
	private const float DELAY_LAST_GAP_TIME		= 1.0f;

	/// <summary>
	/// Wait after the last die stops before ShowFirstOrder. It is used only when no single player
	/// holds the maximum start value.
	/// </summary>
	private const float DELAY_FIRST_EFFECT_TIME	= 0.8f;
	/// <summary>
	/// How long the first-order effect stays up before the hide routine runs, which also calls
	/// MoveEnd.
	/// </summary>
	private const float DELAY_HIDE_TIME			= 2.0f;
	/// <summary>
	/// Delay from CompetitionEnd to COMShowFirstOrder. The competition hide runs this plus
	/// DELAY_HIDE_TIME later, at 3.0 seconds.
	/// </summary>
	private const float DELAY_FIRST_EFFECT_LAST_PRODUCTION_TIME = 1.0f;

	/// <summary>
	/// init registers child i of m_userFrameNewParent under value i, so the child order must match
	/// these values. OrderToPosType maps player slots onto the same values.
	/// </summary>
	public enum ORDERSELECT_UI_POS
	{
		NULL = -1,
		RIGHT_BOTTOM,
		LEFT_BOTTOM,
		LEFT_TOP,
		RIGHT_TOP,

		MAX_COUNT,
	};

	/// <summary>
	/// init reads child 0 of m_userFrameCompetition as RIGHT and child 1 as LEFT. The MB_CHESSMAN
	/// overload of ComOrderTOPosType puts the local user on RIGHT.
	/// </summary>
	public enum FM_COM_ORDERSELECT
	{
		NULL = -1,
		RIGHT,
		LEFT,
	}
	/// <summary>
	/// One entry per player slot, indexed by e_UserInfoOrder. StopSelectEffect swaps the spinning
	/// children for the bone child, which it rotates to show the rolled face.
	/// </summary>
	[System.Serializable]	
	public struct DiceObjectData
	{
		public GameObject	m_objDiceNormal;		// 주사위 일반형
		public GameObject	m_objDiceRotation;		// 주사위 회전형
		public GameObject	m_objChildDiceRotate;	// 주사위 회전 ( 회전시 무조건 회전 모습 나타남)
		public GameObject	m_objChildDiceRotate_E;  // 주사위 회전 ( 회전 시 일반형 주사위 모습을 기준으로 회전 후 몇단 회전시에 다른 주사위 면)
		public GameObject	m_objChildDiceRotateNormal;// 주사위 회전 -> 일반형 변경전 모습
		public GameObject	m_objChildDiceBone;		// 주사위 일반형 자식
		public GameObject	m_objChildDiceNormal;	// 주사위 일반형 최종 모습
		public GameObject	m_objFirst;				// 주사위 결정 후 어느 캐릭어가 Frist Order인지 나타내는 오브젝트
		public GameObject	m_objDice;				// 주사위 최종 주사위 ( 일반형 주사위만 있음 )
	};

	[System.Serializable]	
	public struct DiceModelData
	{
		public Mesh		m_mesh;
		public Material	m_mat;
	};


	public	DiceModelData[]							listDiceModelData;
	/// <summary>
	/// Several loops index this array from 0 to MBConst.CHESSMAN_NUMBER, so it needs at least that
	/// many entries whatever the player count is.
	/// </summary>
	public	DiceObjectData[]						listDiceObjData;

	/// <summary>
	/// Set by Selected for the local player and again by MoveEnd. While it is true,
	/// ShowGameDiceButton returns without enabling the dice button.
	/// </summary>
	[HideInInspector]
	public bool	m_blnLocalUserSelected = false;
	/// <summary>
	/// Indexed by player slot (e_UserInfoOrder). Selected sets each entry at most once.
	/// </summary>
	private bool[]		m_blnDiceSelected;
	/// <summary>
	/// Background alpha read once in init. UpdateBGAlpha subtracts it from the tweened value.
	/// </summary>
	private float m_fBgInitAlpha;

	public GameObject	m_objBg;
	public GameObject	m_objTitle;

	/// <summary>
	/// Start dice values indexed by turn order (e_Order), not by player slot. DiceNumSetting fills
	/// them, and entries with no room info stay 0.
	/// </summary>
	private int[] m_nDiceNumber;
	private Dictionary<ORDERSELECT_UI_POS, MBOrderSelectUserFrame> m_dicUserFrame = new Dictionary<ORDERSELECT_UI_POS, MBOrderSelectUserFrame>();
	private Dictionary<FM_COM_ORDERSELECT, FMOrderSelectCompetition> m_dicComUserFrame = new Dictionary<FM_COM_ORDERSELECT, FMOrderSelectCompetition>();
	/// <summary>
	/// Player slots in the order their dice are revealed. DiceRollSelect only ever appends to this
	/// list.
	/// </summary>
	private List<int> m_listUserInfoOrder = new List<int>();
	/// <summary>
	/// Turn order of a player whose start value equals MBConst.MAX_DICE_NUM. If several players
	/// match, the last one in room info wins, and it stays NULL when none match.
	/// </summary>
	private MB_CHESSMAN m_emFirstOrder = MB_CHESSMAN.NULL;

	public Transform m_userFrameNewParent;	// 일반 싱글
	public Transform m_userFrameCompetition; // 대국실
	public GameObject m_objFirstObj;	// 일반 싱글 첫주사위 Effect
	public GameObject m_objComFirstObj; // 대국실 첫주사위 Effect
	/// <summary>
	/// Chosen by COMShowFirstOrder from m_objComFirstObj and switched on 0.3 seconds later.
	/// </summary>
	private GameObject m_objfirstEffect;
	/// <summary>
	/// Holds the "bg_char" child of each m_objFirst in listDiceObjData order, so list index equals
	/// player slot.
	/// </summary>
	private List<GameObject> m_listBackBlur = new List<GameObject>();


	/// <summary>
	/// Tint applied to the title sprite. MoveEnd zeroes its alpha and UpdateBGAlpha sets its alpha
	/// to the tween value.
	/// </summary>
	private Color	m_colorMat;
	/// <summary>
	/// Time.time of the last "decision_first" sound, used by PlayDecisionFirst to throttle the
	/// sound.
	/// </summary>
	private float m_SoundPlayTime = 0.0f;

	void OnEnable () 
	{
	}

	/// <summary>
	/// Prepares the object for one order-select run, and must be called before PlayOrderSelect.
	/// </summary>
	public void init () 
	{
		gameObject.SetActive( true );
		// Registers this instance with the game manager. MoveEnd sets m_blnLocalUserSelected
		// through this reference and later clears it.
		MBGamePlayManager.Instance().m_objGameOrderSelect = this;

		// Both arrays are sized by MBConst.CHESSMAN_NUMBER, not by the current player count.
		// m_nDiceNumber is indexed by turn order and m_blnDiceSelected by player slot.
		m_nDiceNumber		= new int[MBConst.CHESSMAN_NUMBER];
		m_blnDiceSelected 	= new bool[MBConst.CHESSMAN_NUMBER];
		m_colorMat = new Color (1,1,1,1); 

		m_blnLocalUserSelected = false;
		if( m_objBg != null )
			m_objBg.SetActive (true);

		// The starting alpha is cached here for UpdateBGAlpha.
		m_fBgInitAlpha = MBWidgetUtil.GetColor (m_objBg).a;
		// Every m_objFirst must have a child named "bg_char", which is collected into the
		// back-blur list.
		for (int i = 0; i < listDiceObjData.Length; i++) {
			GameObject obj = listDiceObjData[i].m_objFirst.transform.Find ("bg_char").gameObject;
			m_listBackBlur.Add (obj);
		}

		// Both layout parents are hidden first. Only the active mode's parent is shown again
		// below.
		if (m_userFrameCompetition != null) {
			m_userFrameCompetition.gameObject.SetActive (false);
		}
		if (m_userFrameNewParent != null) {
			m_userFrameNewParent.gameObject.SetActive (false);
		}

		if (!MBGlobal.Instance().IsCompetition) {
			if (m_userFrameNewParent != null) {
				m_userFrameNewParent.gameObject.SetActive (true);
			}
			// Children at or beyond MAX_COUNT, or without an MBOrderSelectUserFrame, are ignored.
			// ContainsKey keeps the first frame registered for each position, and each frame
			// starts hidden.
			for (int i = 0; i < m_userFrameNewParent.childCount; i++) {
				MBOrderSelectUserFrame selectFrame = m_userFrameNewParent.GetChild (i).GetComponent<MBOrderSelectUserFrame> ();
				if (selectFrame != null && i < (int)ORDERSELECT_UI_POS.MAX_COUNT && i >= 0 )
				{
					if( !m_dicUserFrame.ContainsKey((ORDERSELECT_UI_POS)i ) )
					{
						selectFrame.gameObject.SetActive( false );
						m_dicUserFrame.Add((ORDERSELECT_UI_POS)i, selectFrame);
					}
				}
			}
		} else {
			if (m_userFrameCompetition != null) {
				m_userFrameCompetition.gameObject.SetActive (true);
			}
			// This branch reads exactly children 0 and 1. Unlike the single-player branch it calls
			// Dictionary.Add without a ContainsKey check, so a second init on the same instance
			// would throw a duplicate-key exception.
			for (int i = 0; i < (int)MBGameOrderSelect.FM_COM_ORDERSELECT.LEFT + 1 ; i++) {
				FMOrderSelectCompetition selectFrame = m_userFrameCompetition.GetChild (i).GetComponent<FMOrderSelectCompetition> ();
				if (selectFrame != null) {
					selectFrame.gameObject.SetActive (false);
					m_dicComUserFrame.Add ((FM_COM_ORDERSELECT)i, selectFrame);
				}
			}
		}

		// 시점 변경 카메라 예외 처리
		MBCameraGame objCameraGame = MBGamePlayManager.Instance().GetObjCameraGame();
		if (objCameraGame != null)
		{
			// Forces the game camera to its maximum orthographic size while order select is on
			// screen.
			objCameraGame.UpdateCameraOrtho(MBCameraGame.MAX_ORTHO_CAMERA_SIZE, true );
		}
		if( MBGlobal.Instance().IsCompetition )
		{
			// In competition the "OrderCamera_1" child is switched off.
			Transform orderCamera = this.transform.Find( "OrderCamera_1" );
			if( orderCamera != null )
			{
				orderCamera.gameObject.SetActive( false );
			}
		}
	}

 	// 실질적으로 이부분에서 MBGAME State 에 Select가 바꾸면서 시작
	public void PlayOrderSelect()
	{
		// The competition first-effect container and all its children start hidden, so
		// COMShowFirstOrder can switch on exactly one of them.
		if (m_objComFirstObj != null) {
			m_objComFirstObj.SetActive (false);
			for (int i = 0; i < m_objComFirstObj.transform.childCount; i++) {
				if (m_objComFirstObj.transform.GetChild (i) != null)
					m_objComFirstObj.transform.GetChild (i).gameObject.SetActive (false);
			}
		}

		// In competition the single-player first-order effect is also hidden before the narration
		// voice plays.
		if (MBGlobal.Instance ().IsCompetition) {
			if (m_objFirstObj != null) {
				m_objFirstObj.SetActive (false);
			}
			MBSoundManager.Instance ().PlayOneVoice ("nar_wow");
		}

		// The dice skins are copied before any frame or die becomes visible.
		ChangeToTakeDice ();

		// Hides the in-game UI and the UI camera. EndOrderSelect turns both back on.
		GameObject obj_Incame = MBUtil.GetGameObjectUi ("UI_InGame");
		if( obj_Incame != null )
			obj_Incame.SetActive (false);
		Camera mbuiCamera = MBUtil.GetScene013Game().mbuiCamera;
		if( mbuiCamera != null )
			mbuiCamera.gameObject.SetActive( false );
		if (!MBGlobal.Instance ().IsCompetition) {
			SetupSelfCamera ();
		} else {
			SetComSelfCamera ();
		}
		for( int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; ++i )
		{
			MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByIndex( i );

			// 주사위 선점 순서가 표시된 타원
			if (objChessMan.m_objOrderColorMark != null)
				objChessMan.m_objOrderColorMark.SetActive(false);
			
			// Each player's value must be stored, and m_emFirstOrder settled, before
			// ShowSelectEffect computes the reveal timing.
			DiceNumSetting(objChessMan.e_Order);
		}
 


		// Builds one debug line such as "[0]DiceNum:6 [1]DiceNum:3 " covering every slot of
		// m_nDiceNumber, including unused ones.
		string strLog = string.Empty;
		for( int i = 0; i < m_nDiceNumber.Length; ++i )
		{
			strLog = string.Format( "{0}[{1}]DiceNum:{2} ", strLog, i, m_nDiceNumber[i] );
		}
 
		Debug.LogRed( strLog );

		// Marks every player's die as selected, the local player's included.
		for( int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; ++i )
		{
			MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByIndex(i);
			Selected( objChessMan.e_Order );
		}

		// 회전 순서 설정
		DiceRollSelect();

		// Single player resets the dice objects and schedules the dice button. Competition instead
		// places the two first-order effects at fixed positions.
		if( !MBGlobal.Instance().IsCompetition )
		{
			DiceObjectInit();
		}
		else
		{
			SetFirstObj ();
		}

		// 주사위 회전, 결과값 추출, 아이콘 바운스 연출
		if( !MBGlobal.Instance().IsCompetition )
		{
			ShowSelectEffect();
		}
		else
		{
			CompetitonShowSelect ();
		}

		MBGlobal.Instance().m_MainFrame.PopWaiting();

		if( null != MBGamePlayManager.Instance().m_objTutorialManager )
		{
			MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText( EVENT_TUTORIAL_TYPE.GETFIRST);
		}
	}

	public FMOrderSelectCard orderSelectCard;
	/// <summary>
	/// Copies each player's dice look onto that player's order-select dice, indexed by player slot.
	/// The mesh comes from mesh_OrderSelect when it is set, and otherwise from the in-game die
	/// obj_Dice_1. The material always comes from obj_Dice_1. Players with no die, or with a slot
	/// beyond listDiceObjData, are skipped.
	/// </summary>
	void ChangeToTakeDice()
	{
		for (int i = 0; i < MBGamePlayManager.Instance ().n_ChessManNumber; i++) {
			MBChessMan chessMan = MBChessManManager.Instance().GetChessManByIndex (i);
			int index = (int)chessMan.e_UserInfoOrder;
			MBDice dice = chessMan.m_dice;

			if (dice != null && listDiceObjData.Length > index) {
				SkinnedMeshRenderer cmp = null;
				SkinnedMeshRenderer diceNormal = dice.obj_Dice_1.GetComponent<SkinnedMeshRenderer>();

				if (dice.mesh_OrderSelect == null) {
					cmp = listDiceObjData [index].m_objChildDiceNormal.GetComponent<SkinnedMeshRenderer> ();
					if (cmp != null) 
					{
						cmp.sharedMesh = diceNormal.sharedMesh;
						cmp.material = diceNormal.material;
					}
					cmp = listDiceObjData [index].m_objChildDiceRotateNormal.GetComponent<SkinnedMeshRenderer> ();
					if (cmp != null) 
					{
						cmp.sharedMesh = diceNormal.sharedMesh;
						cmp.material = diceNormal.material;
					}
				} else {
					
					cmp = listDiceObjData [index].m_objChildDiceNormal.GetComponent<SkinnedMeshRenderer> ();
					if (cmp != null) {
						cmp.sharedMesh = dice.mesh_OrderSelect.sharedMesh;
						cmp.material = diceNormal.material;
					}

					cmp = listDiceObjData [index].m_objChildDiceRotateNormal.GetComponent<SkinnedMeshRenderer> ();
					if (cmp != null) {
						cmp.sharedMesh = dice.mesh_OrderSelect.sharedMesh;
						cmp.material = diceNormal.material;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs 0.5 seconds after DiceObjectInit. It enables the dice button unless this is a direct
	/// login or the local die is already selected. For a local player on auto-play it also presses
	/// the button at once.
	/// </summary>
	void ShowGameDiceButton()
	{
		if( this.gameObject == null )
			return;
		
		if( MBGlobal.Instance().IsDirectLogin )
			return;

		// 주사위 애니메이션까지 했는데 대사를 중도 포기 하고 넘어온 경우
		if( m_blnLocalUserSelected )
		{
			return;
		}
		if( MBGamePlayManager.Instance().obj_GameDiceButton != null )
		{
			MBGamePlayManager.Instance().obj_GameDiceButton.Enable( true, true );
			if( MBChessManManager.Instance().GetLocalUser().IsAutoPlay )
			{
				MBGamePlayManager.Instance().obj_GameDiceButton.DicePress( false, false );
			}
		}
	}
	// 회전.
	void ShowRotateEffect( int index, float playTime )
	{
		if( index < 0 && index > MBConst.CHESSMAN_NUMBER )
		{
			return;
		}

		listDiceObjData[index].m_objDiceRotation.SetActive( true );
		listDiceObjData[index].m_objDice.SetActive( true );
		listDiceObjData[index].m_objDiceNormal.SetActive( false );
		listDiceObjData[index].m_objChildDiceRotate_E.SetActive( true );

		MBGlobal.Instance ().DelayFunc (playTime, () => {
			StopSelectEffect (index);
		});
	}

	/// <summary>
	/// Running maximum of revealed dice values and the turn order that holds it, updated by
	/// StopSelectEffect. EndOrderSelect hands e_ChessManCurrent to the game manager.
	/// </summary>
	MB_CHESSMAN e_ChessManCurrent = MB_CHESSMAN.NULL;
	int nDiceValue = 0;

	/// <summary>
	/// i is a player slot. It is turned into a chessman to find its turn order, which is the index
	/// into m_nDiceNumber.
	/// </summary>
	private void StopSelectEffect( int i)
	{
		MBChessMan chessMan = MBChessManManager.Instance().GetChessManByUserInfoOrder ((MB_CHESSMAN_USERINFO)i);

		int nDice 		= m_nDiceNumber[(int)(chessMan.e_Order)];
		// The comparison is strict, so on a tie the die that stopped first keeps the lead. For
		// example, values 4, 6, 6 in stop order leave the second die as current.
		if( nDiceValue < nDice )
		{
			nDiceValue = nDice;
			e_ChessManCurrent = chessMan.e_Order;
		}
			
		// The maximum is recorded before this check, so a missing m_objDice still counts toward
		// e_ChessManCurrent.
		GameObject diceObj = listDiceObjData [(int)chessMan.e_UserInfoOrder].m_objDice;

		if (diceObj == null) {
			return;
		}

		diceObj.SetActive(true);
		listDiceObjData [(int)chessMan.e_UserInfoOrder].m_objDiceNormal.SetActive(true);

		// Only the y of the bone's local position is reset to 0. Its x and z are kept.
		listDiceObjData [(int)chessMan.e_UserInfoOrder].m_objChildDiceBone.transform.localPosition  = new Vector3( listDiceObjData[i].m_objChildDiceBone.transform.localPosition.x, 0.0f, listDiceObjData[i].m_objChildDiceBone.transform.localPosition.z );
		// Turns the bone so the face matching the rolled value shows, using the table chosen by
		// the die's data id.
		Vector3 diceAngle 	= GetThrowDiceAngle (m_nDiceNumber [(int)(chessMan.e_Order)], chessMan.diceData);
		listDiceObjData[(int)chessMan.e_UserInfoOrder].m_objChildDiceBone.transform.localRotation = Quaternion.Euler (diceAngle.x, diceAngle.y, diceAngle.z);
		listDiceObjData [(int)chessMan.e_UserInfoOrder].m_objChildDiceRotate.SetActive (false);

		// The die is shrunk to half scale and tweened back to its original scale over 0.15
		// seconds, which gives a pop.
		Vector3 vec = diceObj.transform.localScale;
		diceObj.transform.localScale = vec * 0.5f;

		iTween.ScaleTo(diceObj, iTween.Hash("scale",new Vector3( vec.x , vec.y , vec.z),"time",0.15f,"easytype",iTween.EaseType.linear));

		PlayDecisionFirst();
	}

	/// <summary>
	/// Returns Euler angles that show face diceNum. Data ids from 91021 to 91026 inclusive use the
	/// first table and every other id uses the second. Values outside 1 to 6 return zero rotation.
	/// For example, face 2 with an id outside the range gives right*90 + up*90 = (90, 90, 0).
	/// </summary>
	Vector3 GetThrowDiceAngle( int diceNum, MBDiceData data )
	{
		Vector3 _rotate = Vector3.zero;
		if( 91021 <= data.m_nId && data.m_nId <= 91026 )
		{
			switch( diceNum )
			{
			case 1:
				_rotate = Vector3.forward * 180f;
				break;
			case 2:
				_rotate = (Vector3.right * 90f) + (Vector3.up * 180f);
				break;
			case 3:
				_rotate = (Vector3.up * 90f) + (Vector3.forward* 180f);
				break;
			case 4:
				_rotate = (Vector3.down*90f) + (Vector3.forward*180f);
				break;
			case 5:
				_rotate = Vector3.right * 90;
				break;
			case 6:
				_rotate = (Vector3.up*180f) + (Vector3.back*180f);
				break;
			}
		}
		else
		{
			switch( diceNum )
			{
			case 1:
				_rotate = Vector3.back * 90f;
				break;
			case 2:
				_rotate = (Vector3.right * 90f) + (Vector3.up * 90f);
				break;
			case 3:
				_rotate = (Vector3.up * 90f) + (Vector3.back* 90f);
				break;
			case 4:
				_rotate = (Vector3.down*90) + (Vector3.back*90);
				break;
			case 5:
				_rotate = (Vector3.right*90) + (Vector3.down*90);
				break;
			case 6:
				_rotate = (Vector3.down*180f)+ (Vector3.back*90f);
				break;
			}
		}
		return _rotate;
	}


	/// <summary>
	/// Dice that stop within 0.1 seconds of each other produce only one "decision_first" sound.
	/// </summary>
	private void PlayDecisionFirst()
	{
		if( Time.time - m_SoundPlayTime < 0.1f )
		{
			return;
		}
		m_SoundPlayTime = Time.time;
		MBSoundManager.Instance().PlayOneShot("decision_first");
	}

	/// <summary>
	/// Scans room info for the entry with this turn order and copies its nStartDice. A value equal
	/// to MAX_DICE_NUM also records this player as m_emFirstOrder. If no entry matches, the slot
	/// keeps its previous value.
	/// </summary>
	public void DiceNumSetting( MB_CHESSMAN eOrder)
	{
	
		foreach( MBChessManRoomInfo info in MBChessManManager.Instance().l_ChessManRoomInfo )
		{
			if( info.eOrder == eOrder )
			{
				if( info.nStartDice == MBConst.MAX_DICE_NUM )
				{
					m_emFirstOrder = eOrder;
				}

				m_nDiceNumber[(int)eOrder]	= info.nStartDice;
			}
		}
	}
		
	/// <summary>
	/// Repeat calls for the same slot return early. Selecting the local player also sets
	/// m_blnLocalUserSelected and hides the tutorial focus target.
	/// </summary>
	public void Selected( MB_CHESSMAN eOrder )
	{
		MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder( eOrder );
		int UserOrder =	(int) chessMan.e_UserInfoOrder;
		//이미 선택됨. 주사위 앞면.
		if( m_blnDiceSelected[ UserOrder ] )
		{
			return;
		}
		 
		//로컬 유저면 바로 종료
		if( eOrder == MBChessManManager.Instance().e_LocalUserOrder )
		{
			m_blnLocalUserSelected = true;
			if( null != MBGamePlayManager.Instance().m_objTutorialManager )
			{
				MBGamePlayManager.Instance().m_objTutorialManager.m_obj_TargetFocus.SetActive( false );
			}

		}
		m_blnDiceSelected[ UserOrder ] = true;
	}

	/// <summary>
	/// Sets the reveal order of player slots by player count: 2 players give 0,1, 3 give 0,2,1, and
	/// 4 give 0,2,3,1. Any other count adds nothing, so no die would spin.
	/// </summary>
	private void DiceRollSelect()
	{
		// 4인, 3인, 2인별 플레이어의 UserInfo(Character) 순서는 고정 되기 때문에 에디팅 시도해 주세요.
		switch( MBGamePlayManager.Instance().n_ChessManNumber )
		{
		case 2:
			m_listUserInfoOrder.Add( 0 );
			m_listUserInfoOrder.Add( 1 );
			break;
		case 3:
			m_listUserInfoOrder.Add( 0 );
			m_listUserInfoOrder.Add( 2 );
			m_listUserInfoOrder.Add( 1 );
			break;
		case 4:
			m_listUserInfoOrder.Add( 0 );
			m_listUserInfoOrder.Add( 2 );
			m_listUserInfoOrder.Add( 3 );
			m_listUserInfoOrder.Add( 1 );
			break;
		}
	}

	/// <summary>
	/// Competition layout only. The effects named "first_2" and "first_1" get fixed positions for
	/// themselves and their "bg_char" child, and every first effect is then hidden.
	/// </summary>
	private void SetFirstObj()
	{
		for( int i = 0; i < MBConst.CHESSMAN_NUMBER; i++)
		{
			if ( listDiceObjData [i].m_objFirst.name == "first_2") {
				listDiceObjData[i].m_objFirst.transform.localPosition = new Vector3 (-844, 266, -530);
				listDiceObjData [i].m_objFirst.transform.Find ("bg_char").localPosition = new Vector3 (77.6f, -83, 0);

			} else if ( listDiceObjData [i].m_objFirst.name == "first_1") {
				listDiceObjData[i].m_objFirst.transform.localPosition = new Vector3 (844, 79.6f, -530);
				listDiceObjData [i].m_objFirst.transform.Find ("bg_char").localPosition = new Vector3 (-60, -30, 0);
			}

			listDiceObjData[i].m_objFirst.SetActive( false );
		}
	}
	/// <summary>
	/// Halves each spinning die's scale and hides both die forms. The x and y of the die and
	/// first-effect positions are multiplied by v_MainRootScale.x while z is kept. These changes
	/// act on the current values, so they compound if the method runs more than once.
	/// </summary>
	void DiceObjectInit()
	{
		// Init Value
		for( int i = 0; i < MBConst.CHESSMAN_NUMBER; i++)
		{
			Vector3 vec = listDiceObjData[i].m_objDiceRotation.transform.localScale;

			listDiceObjData[i].m_objDiceRotation.transform.localScale = vec * 0.5f;
			listDiceObjData[i].m_objDiceRotation.SetActive( false );
			listDiceObjData[i].m_objDiceNormal.SetActive( false );

			listDiceObjData [i].m_objFirst.SetActive (false);
			listDiceObjData[i].m_objDice.transform.localPosition = new Vector3 (listDiceObjData[i].m_objDice.transform.localPosition.x * MBGlobal.Instance ().v_MainRootScale.x, listDiceObjData[i].m_objDice.transform.localPosition.y * MBGlobal.Instance ().v_MainRootScale.x, listDiceObjData[i].m_objDice.transform.localPosition.z);
			listDiceObjData [i].m_objFirst.transform.localPosition = new Vector3 (listDiceObjData [i].m_objFirst.transform.localPosition.x * MBGlobal.Instance ().v_MainRootScale.x, listDiceObjData [i].m_objFirst.transform.localPosition.y * MBGlobal.Instance ().v_MainRootScale.x, listDiceObjData [i].m_objFirst.transform.localPosition.z);

		}

		// 게임 플레이 시작 준비.
		if( MBGlobal.Instance().m_MainFrame != null )
		{
			// 해상도 변경 정상출력 시키
			MBGlobal.Instance().DelayFunc( 0.5f,()=>{ShowGameDiceButton();} );
		}
	}

	/// <summary>
	/// Stops the gauge on the side belonging to this chessman. Through the MB_CHESSMAN overload,
	/// the local user maps to RIGHT and every other player to LEFT.
	/// </summary>
	public void SelectStop(MBChessMan chessman)
	{
		FM_COM_ORDERSELECT comOrder = ComOrderTOPosType (chessman.e_Order);
		foreach (KeyValuePair<FM_COM_ORDERSELECT, FMOrderSelectCompetition> i in m_dicComUserFrame) {
			if (i.Key == comOrder) {
				i.Value.SetGaugeStart (false);
			}
		}
	}

	/// <summary>
	/// Starts every registered side gauge. The RIGHT side, which is the local user's, starts with
	/// the blur flag set.
	/// </summary>
	public void SelectStart()
	{
		foreach( KeyValuePair<FM_COM_ORDERSELECT, FMOrderSelectCompetition> i in m_dicComUserFrame ){
			bool isBlur = false;
			if (i.Value != null) {
				if (i.Key == FM_COM_ORDERSELECT.RIGHT)
					isBlur = true;
				i.Value.SetGaugeStart (true, isBlur);
			}
		}
	}

	/// <summary>
	/// Schedules COMShowFirstOrder at 1.0 seconds and COMHideMoveSelectDice at 1.0 + 2.0 = 3.0
	/// seconds.
	/// </summary>
	public void CompetitionEnd()
	{
		MBGlobal.Instance().DelayFunc( DELAY_FIRST_EFFECT_LAST_PRODUCTION_TIME, ()=>
			{
				COMShowFirstOrder();
			} );

		MBGlobal.Instance().DelayFunc( DELAY_FIRST_EFFECT_LAST_PRODUCTION_TIME + DELAY_HIDE_TIME, ()=>
			{
				COMHideMoveSelectDice();
			} );
	}

	/// <summary>
	/// Takes the FMOrderSelectCard from the competition parent and initialises it.
	/// COMHideMoveSelectDice later turns it off through orderSelectCard.
	/// </summary>
	void CompetitonShowSelect()
	{
		if (m_userFrameCompetition != null) {
			orderSelectCard = m_userFrameCompetition.GetComponent<FMOrderSelectCard> ();
			orderSelectCard.Init ();
		}
	}

	/// <summary>
	/// Staggers the dice reveal so the first-order player's die stops alone, then schedules the
	/// first-order effect and the hide routine.
	/// </summary>
	void ShowSelectEffect()
	{
		MBSoundManager.Instance ().PlayOneShot ("make_first");
		MBSoundManager.Instance ().PlayOneVoice ("nar_select_start_order");

		int nMaxId = MBGamePlayManager.Instance().n_ChessManNumber - 1;

		int nWaitId = 0;

		float fLastDelayTime = DELAY_LAST_GAP_TIME;	// 마지막 주사위가 출력되고 나서 보여질 마지막 주사위 연출까지 대기 시간
		float fPToPDelayTime = DELAY_P_TO_P_GAP_TIME;

		float fFirstEffectDelayTime = DELAY_FIRST_EFFECT_TIME;

		// When no player rolled the maximum, the wait slot becomes the last one, so every die
		// stops in sequence.
		if( m_emFirstOrder == MB_CHESSMAN.NULL || MB_CHESSMAN.MAX == m_emFirstOrder)
		{
			// 모두 동점일때
			nWaitId = nMaxId;

		}else{

			// Finds the reveal slot of the first-order player. If that player is not in the list,
			// nWaitId stays 0.
			for( int i = 0; i < m_listUserInfoOrder.Count; ++i)
			{
				int obj_id = m_listUserInfoOrder[i];
				MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByUserInfoOrder( (MB_CHESSMAN_USERINFO)obj_id );

				if( m_emFirstOrder == objChessMan.e_Order )
				{
					nWaitId = i;
					break;
				}
			}

			// When the first player is known, the first-order effect follows the last die with no
			// extra wait.
			fFirstEffectDelayTime = 0;

		}

		float fMaxTime = 0.0f;

		// 주사위 결과 출력.
		for( int i = 0; i < m_listUserInfoOrder.Count; ++i )
		{
			float rotationTime = DELAY_DICE_ROTATION_TIME;

			// Slots after the wait slot all get 1.5 + (nWaitId+1)*0.8 and stop together. With
			// order 0,2,3,1 and the first player in slot 1, the slots stop at 1.5, 2.3, 3.1 and
			// 3.1 seconds, and ShowFirstOrder runs at 3.1.
			if( i > nWaitId )
			{
				// 처음순서 기다린는 놈들 먼저 보여지이게
				rotationTime = rotationTime + ( (nWaitId+1) * fPToPDelayTime );
			}
			else if( MBUtil.AddNewFucntion )
			{
				rotationTime = rotationTime + ( i * fPToPDelayTime );
			}
			else
			{
				// With AddNewFucntion off and no maximum, the last of four slots gets 1.5 + 3*1.0
				// = 4.5. ShowFirstOrder then runs at 4.5 + 0.8 = 5.3 and the hide at 7.3.
				if( nMaxId == i)
				{
					// 마지막 간격 따로 줌.
					rotationTime = rotationTime + ( i * fLastDelayTime );
				}
				else
				{
					rotationTime = rotationTime + ( i * fPToPDelayTime );
				}
			}

			float fTimeMax = rotationTime;
			if( fMaxTime < fTimeMax )
				fMaxTime = fTimeMax;

			ShowRotateEffect( m_listUserInfoOrder[i], rotationTime );
		}

		// 결과 출력 후 첫 화면 연출 출력 까지 딜레이 시간.
		MBGlobal.Instance().DelayFunc( fMaxTime + fFirstEffectDelayTime, ()=>
			{
				ShowFirstOrder();
			} );

		MBGlobal.Instance().DelayFunc( fMaxTime + fFirstEffectDelayTime + DELAY_HIDE_TIME, ()=>
			{
				HideMoveSelectDice();
			} );
	}

	/// <summary>
	/// Treats the chessman with turn order ORDER_0 as the winner, not m_emFirstOrder or
	/// e_ChessManCurrent. The winner's frame squashes to 0.8 and bounces to 1.1 after 0.18 seconds.
	/// Every other frame shrinks to 0.9 and starts a 0.5-second UpdateBGBright tween from 1 to
	/// 0.98.
	/// </summary>
	void ShowFirstOrder()
	{
		MBChessMan firstOrder = MBChessManManager.Instance().GetChessManByOrder (MB_CHESSMAN.ORDER_0);

		List<MBChessMan> chessMan = MBChessManManager.Instance().GetChessManList();
		for( int i = 0 ; i < chessMan.Count; i++ )
		{
			ORDERSELECT_UI_POS posType = OrderToPosType (chessMan[i].e_UserInfoOrder);
			if (chessMan [i].e_UserInfoOrder == firstOrder.e_UserInfoOrder) {
				chessMan[i].SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
				Vector3 vScale = m_dicUserFrame[posType].transform.localScale;
				iTween.ScaleTo(m_dicUserFrame[posType].gameObject,iTween.Hash("scale",new Vector3(vScale.x * 0.8f, vScale.y * 0.8f, 1f), "time", 0.15f)); 
				iTween.ScaleTo(m_dicUserFrame[posType].gameObject,iTween.Hash("scale",new Vector3(vScale.x * 1.1f, vScale.y * 1.1f, 1f), "time", 0.15f, "delay", 0.18f, "easytype", iTween.EaseType.easeInBounce));				
			} else {
				Vector3 vScale = m_dicUserFrame[posType].transform.localScale;
				iTween.ScaleTo(m_dicUserFrame[posType].gameObject,iTween.Hash("scale",new Vector3(vScale.x * 0.9f, vScale.y * 0.9f, 1f), "time", 0.5f)); 
				iTween.ValueTo( this.gameObject, iTween.Hash("from", 1f, "to", 0.98f,"onupdate", "UpdateBGBright", "time", 0.5f ));
			}
		}

		// The narration follows the local player's turn order 0 to 3. Any other value falls back
		// to the "1st" line.
		int index = (int)MBChessManManager.Instance().e_LocalUserOrder;
		string str = "";
		switch( index ) {
		case 0 :  
			str = "nar_select_start_order_1st";
			break;
		case 1 :  
			str = "nar_select_start_order_2nd";
			break;
		case 2 :  
			str = "nar_select_start_order_3rd";
			break;
		case 3 :  
			str = "nar_select_start_order_4th";
			break;
		default : 
			str = "nar_select_start_order_1st";
			break;
		}

		MBSoundManager.Instance ().PlayOneVoice (str);


		for (int i = 0; i < listDiceObjData.Length; i++) {
			listDiceObjData [i].m_objFirst.SetActive (false);
		}
		GameObject firstEffect = listDiceObjData [(int)firstOrder.e_UserInfoOrder].m_objFirst;
		// Only the winner's back-blur is used. It is recoloured to the winner's UI colour, moved
		// under the board-over object into the background layer and given its depth.
		for (int i = 0; i < m_listBackBlur.Count; i++) {
			if (i != (int)firstOrder.e_UserInfoOrder) {
				continue;
			}
			if (m_listBackBlur [i] != null) {
				MBNGUIUtil.SetColorRecursive(m_listBackBlur[i].transform, firstOrder.obj_UserInfo.GetUIColor());
				m_listBackBlur [i].transform.parent = MBUtil.GetScene013Game ().m_objBoardOver.transform;
				MBUtil.SetLayerIncludeChild (m_listBackBlur [i], (int)UI_LAYER.MBGAME_BACKGROUND);
				float posX = m_listBackBlur [i].transform.localPosition.x;
				// When the aspect ratio is above 0.5625 and Gap is non-zero, x is pulled in by Gap
				// * x * 1.5. For example, x = 100 and Gap = 0.2 give 100 - 30 = 70.
				if (MBCameraScale.AspectRatio > 0.5625f && Mathf.Abs(MBCameraScale.Gap) > 0.001f) {
					posX -= MBCameraScale.Gap * m_listBackBlur [i].transform.localPosition.x * DELAY_DICE_ROTATION_TIME;
				}
				m_listBackBlur [i].transform.localPosition = new Vector3 (posX, m_listBackBlur [i].transform.localPosition.y, 0);
				MBWidgetUtil.SetDepth (m_listBackBlur [i], (int)UI_DEPTH.MBORDERSELECT_BACKBLUR);
				m_listBackBlur [i].SetActive (true);
			}
		}

		// The winner's first-order effect appears 0.3 seconds after the frames start their tweens.
		MBGlobal.Instance ().DelayFunc (0.3f, () => {
			firstEffect.SetActive (true);
		});

		MBSoundManager.Instance ().PlayOneShot ("decision_first_text");
	}

	/// <summary>
	/// Competition form of ShowFirstOrder. Frames are found through the MB_CHESSMAN overload, and
	/// the winner is the player whose e_Order value is 0.
	/// </summary>
	void COMShowFirstOrder()
	{
		List<MBChessMan> chessMan = MBChessManManager.Instance().GetChessManList();
		for( int i = 0 ; i < chessMan.Count; i++ )
		{
			FM_COM_ORDERSELECT posType = ComOrderTOPosType (chessMan[i].e_Order);
			if ((int)chessMan [i].e_Order == 0) {
				chessMan[i].SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);
				Vector3 vScale = m_dicComUserFrame[posType].transform.localScale;
				iTween.ScaleTo(m_dicComUserFrame[posType].gameObject,iTween.Hash("scale",new Vector3(vScale.x * 0.8f, vScale.y * 0.8f, 1f), "time", 0.15f)); 
				iTween.ScaleTo(m_dicComUserFrame[posType].gameObject,iTween.Hash("scale",new Vector3(vScale.x * 1.1f, vScale.y * 1.1f, 1f), "time", 0.15f, "delay", 0.18f, "easytype", iTween.EaseType.easeInBounce));				
			} else {
				Vector3 vScale = m_dicComUserFrame[posType].transform.localScale;
				iTween.ScaleTo(m_dicComUserFrame[posType].gameObject,iTween.Hash("scale",new Vector3(vScale.x * 0.9f, vScale.y * 0.9f, 1f), "time", 0.5f)); 
				iTween.ValueTo( this.gameObject, iTween.Hash("from", 1f, "to", 0.98f,"onupdate", "COMUpdateBGBright", "time", 0.5f ));
			}
		}
			
		int index = (int)MBChessManManager.Instance().e_LocalUserOrder;
		string str = "";
		switch( index ) {
		case 0 :  
			str = "nar_select_start_order_1st";
			break;
		case 1 :  
			str = "nar_select_start_order_2nd";
			break;
		case 2 :  
			str = "nar_select_start_order_3rd";
			break;
		case 3 :  
			str = "nar_select_start_order_4th";
			break;
		default : 
			str = "nar_select_start_order_1st";
			break;
		}

		MBSoundManager.Instance ().PlayOneVoice (str);

		for (int i = 0; i < listDiceObjData.Length; i++) {
			listDiceObjData [i].m_objFirst.SetActive (false);
		}

		MBChessMan comOrder = MBChessManManager.Instance ().GetLocalUser ();

		// If the local user moves first, the "first_2" effect is chosen, and otherwise "first_1".
		// SetFirstObj placed both of them on opposite sides.
		if ((int)comOrder.e_Order == 0) {
			if( m_objComFirstObj != null )
				m_objfirstEffect = m_objComFirstObj.transform.Find ("first_2").gameObject;
		} else {
			if( m_objComFirstObj != null )
				m_objfirstEffect = m_objComFirstObj.transform.Find ("first_1").gameObject;
		}

		MBGlobal.Instance ().DelayFunc (0.3f, () => {
			m_objComFirstObj.SetActive(true);
			m_objfirstEffect.SetActive (true);
		});

		MBSoundManager.Instance ().PlayOneShot ("decision_first_text");
	}

	/// <summary>
	/// Shrinks both side frames to 0.8 while moving them to their movePath over 0.49 seconds, and
	/// turns off every self camera. MoveEnd is called without waiting for these tweens to finish.
	/// </summary>
	public void COMHideMoveSelectDice()
	{
		Vector3 temp_Pos = Vector3.zero;
		foreach( KeyValuePair<FM_COM_ORDERSELECT, FMOrderSelectCompetition> i in m_dicComUserFrame ){
			if( i.Value.gameObject != null )
			{
				iTween.ScaleTo(i.Value.gameObject,iTween.Hash("scale",new Vector3(0.8f, 0.8f, 1f),"easytype",iTween.EaseType.easeInSine,  "time", 0.49f)); 
				iTween.MoveTo(i.Value.gameObject,iTween.Hash("position", i.Value.movePath.position,"easytype",iTween.EaseType.easeInCirc,  "time", 0.49f ));
			}else {
				Debug.LogError ("i.currnet Null");
			}
		}

		List<MBChessMan> chessMan = MBChessManManager.Instance().GetChessManList();

		// 모든 체스맨 캠 off
		for( int i = 0 ; i < chessMan.Count; i++ )
		{
			if( chessMan[i] != null && chessMan [i].m_camSelfCamera != null) {
				chessMan [i].m_camSelfCamera.enabled = false;
			}
		}

		// 1번 체스맨을 제외한 주사위는 안보이도록
		MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByOrder( MB_CHESSMAN.ORDER_0 );
		if( objChessMan != null) {
			for (int i = 0; i < listDiceObjData.Length; i++) {
				if ((int)objChessMan.e_UserInfoOrder == i) {
					continue;
				}
				listDiceObjData [i].m_objFirst.SetActive (false);
			}
		}
		else {
			Debug.LogError ("objChessman Null");
		}
		MoveEnd ();

		if (orderSelectCard != null) {
			orderSelectCard.OffCard ();
		}
		if( m_objComFirstObj != null )
			m_objComFirstObj.SetActive (false);
	
		m_userFrameNewParent.gameObject.SetActive( false );

		for (int i = 0; i < listDiceObjData.Length; i++) {
			listDiceObjData [i].m_objFirst.SetActive (false);
		}

		if( m_objTitle != null )
			m_objTitle.SetActive(false);
	}

	/// <summary>
	/// Single-player hide. It runs like the competition hide, but on the corner frames.
	/// </summary>
	public void HideMoveSelectDice()
	{
		Vector3 temp_Pos = Vector3.zero;
		foreach( KeyValuePair<ORDERSELECT_UI_POS, MBOrderSelectUserFrame> i in m_dicUserFrame ){
			if( i.Value.gameObject != null )
			{
				iTween.ScaleTo(i.Value.gameObject,iTween.Hash("scale",new Vector3(0.8f, 0.8f, 1f),"easytype",iTween.EaseType.easeInSine,  "time", 0.49f)); 
				iTween.MoveTo(i.Value.gameObject,iTween.Hash("position", i.Value.movePath.position,"easytype",iTween.EaseType.easeInCirc,  "time", 0.49f ));
			}else {
				Debug.LogError ("i.currnet Null");
			}
		}

		List<MBChessMan> chessMan = MBChessManManager.Instance().GetChessManList();

		// 모든 체스맨 캠 off
		for( int i = 0 ; i < chessMan.Count; i++ )
		{
			if( chessMan[i] != null && chessMan [i].m_camSelfCamera != null) {
				chessMan [i].m_camSelfCamera.enabled = false;
			}
		}

		// 1번 체스맨을 제외한 주사위는 안보이도록
		MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByOrder( MB_CHESSMAN.ORDER_0 );
		if( objChessMan != null) {
			for (int i = 0; i < listDiceObjData.Length; i++) {
				if ((int)objChessMan.e_UserInfoOrder == i) {
					continue;
				}
				listDiceObjData [i].m_objFirst.SetActive (false);
			}

			GameObject firstEffect = listDiceObjData [(int)objChessMan.e_UserInfoOrder].m_objFirst;
			ORDERSELECT_UI_POS pos = OrderToPosType( objChessMan.e_UserInfoOrder );
			Vector3 firstPos = firstEffect.transform.localPosition;

			switch( pos )
			{
			case ORDERSELECT_UI_POS.LEFT_TOP:
			case ORDERSELECT_UI_POS.RIGHT_TOP:
				firstPos = new Vector3 (firstEffect.transform.localPosition.x * 2, firstEffect.transform.localPosition.y, firstEffect.transform.localPosition.z);
				break;
			case ORDERSELECT_UI_POS.RIGHT_BOTTOM:
			case ORDERSELECT_UI_POS.LEFT_BOTTOM:
				firstPos = new Vector3 (firstEffect.transform.localPosition.x * 2, firstEffect.transform.localPosition.y * 1.8f,  firstEffect.transform.localPosition.z);
				break;
			}

		}
		else {
			Debug.LogError ("objChessman Null");
		}
		MoveEnd ();

		m_userFrameNewParent.gameObject.SetActive( false );

		for (int i = 0; i < listDiceObjData.Length; i++) {
			listDiceObjData [i].m_objFirst.SetActive (false);
		}

		if( m_objTitle != null )
			m_objTitle.SetActive(false);


		// Drives UpdateEffectAlpha from 1 to 0 over 0.01 seconds.
		if (this.gameObject != null) {
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 1f, "to", 0f, "onupdate", "UpdateEffectAlpha", "time", 0.01f));
		}
	}
	/// <summary>
	/// Ends order select. It destroys the background, hides the final dice and resets play time.
	/// Then it either starts the first turn or, for a direct login, finishes the direct scene. In
	/// both cases EndOrderSelect runs and this object is destroyed.
	/// </summary>
	public void MoveEnd( )
	{
		MBGamePlayManager.Instance ().m_objGameOrderSelect.m_blnLocalUserSelected = true;

		MBUtil.DestroyImmediateObject (m_objBg);
		m_colorMat = new Color (m_colorMat.r, m_colorMat.g, m_colorMat.b, 0);

		for (int i = 0; i < MBConst.CHESSMAN_NUMBER; i++) {
			listDiceObjData [i].m_objChildDiceNormal.SetActive (false);
		}

		MBGamePlayManager.Instance().f_PlayTime = 0;
		// Captured before the direct-login branch calls SetDirectLogin(false), so EndOrderSelect
		// still sees the reconnect case.
		bool bReConnect = MBGlobal.Instance().IsDirectLogin;
		Debug.LogWarning ("bReConnect : " + bReConnect);
		if( !MBGlobal.Instance().IsDirectLogin )
		{
			List<MBChessMan> listChessMan = MBChessManManager.Instance().GetChessManList();
			if( MBUtil.AddNewFucntion )
			{
				// Sorts in place by ascending turn order. The loop below then starts players from
				// the highest order down to ORDER_0.
				listChessMan.Sort( delegate (MBChessMan obj_1,MBChessMan obj_2)
					{
						return obj_1.e_Order.CompareTo(obj_2.e_Order);
					});

				for( int i = listChessMan.Count-1; i >= 0; --i )
				{
					listChessMan[i].SetUpFirstTurnState();
					listChessMan[i].StartChessmanOnStartTile();
				}
			}
			else
			{
				for( int i = 0; i < listChessMan.Count; ++i )
				{
					listChessMan[i].SetUpFirstTurnState();
				}
			}
			float fDelayTime = 0.0f;
			// A zero delay still defers the change to SHOW_OPEN_LAND to DelayFunc instead of
			// running it inline.
			MBGlobal.Instance().DelayFunc( fDelayTime, ()=>
				{
					MBGamePlayManager.Instance().ChangeGameState( MB_GAME_STATE.SHOW_OPEN_LAND, MB_GAME_ACTION.NONE );
					MBGamePlayManager.Instance().bBuildEffectAni = false;
				} );
		}
		else
		{
			gameObject.SetActive( false );
			if( MBGamePlayManager.Instance().obj_GameDiceButton != null ) {
				MBUtil.DestroyImmediateObject( MBGamePlayManager.Instance().obj_GameDiceButton.m_ObjEffect );
			}

			MBGamePlayManager.Instance().IsGamePlayReady = true;
			MBGlobal.Instance().StartFadeIn();

			MBGlobal.Instance().SetDirectLogin( false );
			MBGamePlayManager.Instance().ChangeGameState( MB_GAME_STATE.DIRECT_SCENE_FINISHED, MB_GAME_ACTION.NONE );
			MBGlobal.Instance().m_MainFrame.HidePopupLoading();
		}

		// IsDirectLogin is read again here, after the reconnect branch has called
		// SetDirectLogin(false). The in-game tutorial adds a 1-second wait before teardown.
		if( !MBGlobal.Instance().IsDirectLogin )
		{
			float fDelay = 0.0f;
			if( MBTutorialManager.Instance().IsIngameTutorial )
			{
				fDelay = 1.0f;
			}
				
			MBGlobal.Instance().DelayFunc( fDelay, ()=>
				{
					EndOrderSelect( bReConnect );
					MBUtil.DestroyImmediateObject( this.gameObject );
					MBGamePlayManager.Instance().m_objGameOrderSelect = null;
					MBGlobal.Instance().m_MainFrame.HideWaiting();
				} );
		}
		else
		{
			EndOrderSelect( bReConnect );
			MBUtil.DestroyImmediateObject( this.gameObject );
			MBGamePlayManager.Instance().m_objGameOrderSelect = null;
			MBGlobal.Instance().m_MainFrame.HideWaiting();
		}
	}
	/// <summary>
	/// Restores the UI camera, removes the self cameras and hides the title and corner frames.
	/// Without a reconnect it hands the highest roller to the game manager, marks that player's
	/// info as current, deactivates the chessmen and shows order marks for players who are not
	/// bankrupt. A reconnect plays a 1.6-second comeback camera and only shows the marks.
	/// </summary>
	public void EndOrderSelect( bool bReConnect)
	{
		Camera mbuiCamera = MBUtil.GetScene013Game() != null ? MBUtil.GetScene013Game().mbuiCamera : null;
		if( mbuiCamera != null )
			mbuiCamera.gameObject.SetActive( true );
		RemoveSelfCamera();
		m_objTitle.SetActive(false);
		m_userFrameNewParent.gameObject.SetActive( false );
		if( !bReConnect )
		{
			// Direct 화면에서 카메라 포커스 용으로 지역 변수 세팅.
			MBGamePlayManager.Instance().e_ChessManCurrent = e_ChessManCurrent;
			for ( int i = 0; i < MBChessManManager.Instance().GetChessManCnt(); i++ )
			{
				MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);

				if ( objChessMan != null)
				{
					objChessMan.obj_UserInfo.SetDirectCurrent(objChessMan.e_Order == e_ChessManCurrent);
					MBChessManManager.Instance().SetChessManActive(objChessMan, false);
					if (objChessMan.m_objOrderColorMark != null && !objChessMan.IsBankrupt ) {
						objChessMan.m_objOrderColorMark.SetActive(true);
					}
				}
			}
		}
		else
		{
			// 1.6초 동안 컴백모션 보여주기.
			MBGamePlayManager.Instance().SetCombackCamera( 1.6f );
			for ( int i = 0; i < MBChessManManager.Instance().GetChessManCnt(); i++ )
			{
				MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
				if (objChessMan != null && objChessMan.m_objOrderColorMark != null && !objChessMan.IsBankrupt ) {
					objChessMan.m_objOrderColorMark.SetActive(true);
				}
			}
		}

		GameObject obj_Incame = MBUtil.GetGameObjectUi ("UI_InGame");
		if (obj_Incame != null) {
			if (obj_Incame.activeSelf == false)
				obj_Incame.SetActive (true);
		}
	}


	/// <summary>
	/// The local user, matched by nUserInfoIndex, is placed at y = 2000 with the right-side camera,
	/// and everyone else at y = 1000 with the left one. Frames are keyed here by player slot
	/// (ORDER_0 LEFT, ORDER_1 RIGHT), and any other slot gets NULL and no frame.
	/// </summary>
	void SetComSelfCamera()
	{
		MBChessMan objLocal = MBChessManManager.Instance ().GetLocalUser ();
		foreach (MBChessMan chessman in MBChessManManager.Instance().GetChessManList()) {
			Color col = chessman.obj_UserInfo.GetUIColor ();
			FM_COM_ORDERSELECT type = ComOrderTOPosType (chessman.e_UserInfoOrder);

			MB_CHESSMAN_CAM camType = MB_CHESSMAN_CAM.NULL;
			if (objLocal.nUserInfoIndex == chessman.nUserInfoIndex) {
				chessman.transform.localPosition = new Vector3 (0f, 2000f, 0f);
				camType = MB_CHESSMAN_CAM.ORDERSELECT_RIGHT;
			} else {
				chessman.transform.localPosition = new Vector3 (0f, 1000f, 0f);
				camType = MB_CHESSMAN_CAM.ORDERSELECT_LEFT;
			}
			chessman.SetUpSelfCamera (camType);

			if (m_dicComUserFrame.ContainsKey (type) && m_dicComUserFrame [type] != null) {
				m_dicComUserFrame [type].SetUpFrame (col, chessman.str_Name, chessman,0.8f);
				chessman.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Each player slot gets its own y offset, corner frame and camera type. The frame mapping
	/// matches OrderToPosType, so later lookups by slot find these frames. A slot outside ORDER_0
	/// to ORDER_3 leaves the type NULL and gets no frame.
	/// </summary>
	void SetupSelfCamera()
	{
		foreach (MBChessMan chessman in MBChessManManager.Instance().GetChessManList()) {
			Color col = chessman.obj_UserInfo.GetUIColor ();
			ORDERSELECT_UI_POS type = ORDERSELECT_UI_POS.NULL;
			MB_CHESSMAN_CAM camType = MB_CHESSMAN_CAM.NULL;

			switch (chessman.e_UserInfoOrder) {
			case MB_CHESSMAN_USERINFO.ORDER_0:
				chessman.transform.localPosition = new Vector3 (0f, 1000f, 0f);
				type = ORDERSELECT_UI_POS.LEFT_TOP;
				camType = MB_CHESSMAN_CAM.ORDERSELECT_LEFT_T;
				break;
			case MB_CHESSMAN_USERINFO.ORDER_1:
				chessman.transform.localPosition = new Vector3 (0f, 2000f, 0f);
				type = ORDERSELECT_UI_POS.RIGHT_BOTTOM;
				camType = MB_CHESSMAN_CAM.ORDERSELECT_RIGHT_BT;
				break;
			case MB_CHESSMAN_USERINFO.ORDER_2:
				chessman.transform.localPosition = new Vector3 (0f, -1000f, 0f);
				type = ORDERSELECT_UI_POS.RIGHT_TOP;
				camType = MB_CHESSMAN_CAM.ORDERSELECT_RIGHT_T;
				break;
			case MB_CHESSMAN_USERINFO.ORDER_3:
				chessman.transform.localPosition = new Vector3 (0f, -2000f, 0f);
				type = ORDERSELECT_UI_POS.LEFT_BOTTOM;
				camType = MB_CHESSMAN_CAM.ORDERSELECT_LEFT_BT;
				break;
			}

			chessman.SetUpSelfCamera (camType);

			if (m_dicUserFrame.ContainsKey (type) && m_dicUserFrame [type] != null) {
				m_dicUserFrame [type].Init ();
				m_dicUserFrame [type].SetUpFrame (col, chessman.str_Name, chessman,0.8f);
				chessman.gameObject.SetActive (true);
			}
		}
	}

	void RemoveSelfCamera()
	{
	List<MBChessMan> chessman = MBChessManManager.Instance().GetChessManList();

		for( int i = 0 ; i < chessman.Count; i++ ) {
			chessman[i].RemoveSelfCamera();
		}
	}

	/// <summary>
	/// Sets the title tint's alpha to fValue. The background and each back-blur get fValue minus
	/// the cached starting alpha, so with a start of 0.6, fValue 1 gives 0.4. Every call also hides
	/// the final dice.
	/// </summary>
	void UpdateBGAlpha( float fValue )
	{
		m_colorMat = new Color (m_colorMat.r, m_colorMat.g, m_colorMat.b, fValue);
		for( int i = 0; i < MBConst.CHESSMAN_NUMBER; i++ ) {
			listDiceObjData[i].m_objChildDiceNormal.SetActive(false);
		}

		m_objTitle.GetComponent<UISprite>().color = m_colorMat;

		Color bgColor = MBWidgetUtil.GetColor (m_objBg);
		MBWidgetUtil.SetColor (m_objBg, new Color (bgColor.r, bgColor.g, bgColor.b, fValue - m_fBgInitAlpha));
		for (int i = 0; i < listDiceObjData.Length; i++) {
			MBWidgetUtil.SetColor (m_listBackBlur [i], new Color (bgColor.r, bgColor.g, bgColor.b, fValue - m_fBgInitAlpha));
		}
	}

	/// <summary>
	/// Dims every competition frame except the ORDER_0 player's to fValue. It is driven by the
	/// ValueTo tweens started in COMShowFirstOrder.
	/// </summary>
	void COMUpdateBGBright(float fValue)
	{
		MBChessMan first = MBChessManManager.Instance().GetChessManByOrder ( MB_CHESSMAN.ORDER_0 );
		List<MBChessMan> chessman = MBChessManManager.Instance ().GetChessManList ();
		for (int i = 0; i < chessman.Count; i++) {
			FM_COM_ORDERSELECT type = ComOrderTOPosType (chessman [i].e_UserInfoOrder);
			if (chessman [i].e_Order == first.e_Order) {
				continue;
			}
			m_dicComUserFrame [type].SetUpColorBright( fValue );
		}
	}

	/// <summary>
	/// Dims every corner frame except the ORDER_0 player's to fValue. It is driven by the ValueTo
	/// tweens started in ShowFirstOrder.
	/// </summary>
	void UpdateBGBright(float fValue)
	{
		MBChessMan first = MBChessManManager.Instance().GetChessManByOrder ( MB_CHESSMAN.ORDER_0 );
		List<MBChessMan> chessman = MBChessManManager.Instance ().GetChessManList ();
		for (int i = 0; i < chessman.Count; i++) {
			ORDERSELECT_UI_POS type = OrderToPosType (chessman [i].e_UserInfoOrder);
			if (chessman [i].e_UserInfoOrder == first.e_UserInfoOrder) {
				continue;
			}
			m_dicUserFrame [type].SetUpColorBright( fValue );
		}
	}

	void UpdateEffectAlpha( float fValue)
	{
		for (int i = 0; i < MBConst.CHESSMAN_NUMBER; i++) {
		}
	}

	/// <summary>
	/// Maps a player slot to a side. Only ORDER_0 and ORDER_1 have a side, and every other slot
	/// returns NULL.
	/// </summary>
	FM_COM_ORDERSELECT ComOrderTOPosType( MB_CHESSMAN_USERINFO order )
	{
		switch( order ) {
		case MB_CHESSMAN_USERINFO.ORDER_0: return FM_COM_ORDERSELECT.LEFT;
		case MB_CHESSMAN_USERINFO.ORDER_1: return FM_COM_ORDERSELECT.RIGHT;
		default: return FM_COM_ORDERSELECT.NULL;
		}
	} 

	/// <summary>
	/// Maps a turn order to a side by comparing it with the local user's order: the local user is
	/// RIGHT and everyone else is LEFT.
	/// </summary>
	FM_COM_ORDERSELECT ComOrderTOPosType( MB_CHESSMAN order )
	{
		MB_CHESSMAN localUser = MBChessManManager.Instance().e_LocalUserOrder;

		if (order == localUser)
			return FM_COM_ORDERSELECT.RIGHT;
		else
			return FM_COM_ORDERSELECT.LEFT;
	} 

	/// <summary>
	/// The same slot-to-corner mapping as SetupSelfCamera. Any other slot returns NULL, which has
	/// no frame in m_dicUserFrame.
	/// </summary>
	ORDERSELECT_UI_POS OrderToPosType( MB_CHESSMAN_USERINFO order )
	{
		switch( order )
		{
		case MB_CHESSMAN_USERINFO.ORDER_0: return ORDERSELECT_UI_POS.LEFT_TOP;
		case MB_CHESSMAN_USERINFO.ORDER_1: return ORDERSELECT_UI_POS.RIGHT_BOTTOM;
		case MB_CHESSMAN_USERINFO.ORDER_2: return ORDERSELECT_UI_POS.RIGHT_TOP;
		case MB_CHESSMAN_USERINFO.ORDER_3: return ORDERSELECT_UI_POS.LEFT_BOTTOM;
		default: return ORDERSELECT_UI_POS.NULL;
		}
	}

}
