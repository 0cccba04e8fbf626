/*
 * Provides the visual effects and in-game state helpers for one board land tile. These include
 * temporary prefabs spawned under m_objBoardOver, a travel buff badge, short camera move tweens, a
 * preview of the owner's buildings that match this land's nation, and the festival and opening
 * setup of the tile. Effects are loaded through MBUtil and removed with Destroy, either after a
 * delay through MBGlobal.DelayFunc or when a later call replaces the same field. iTween calls back
 * into UpdateCameMove, AlphaUpdate and CompleteDestoryObj by name, so those method names must
 * match the strings in the hashtables. CameraMove or ComeBackCamera must set vWarringStartPos and
 * vWarringDestination before UpdateCameMove runs. Static helpers map a board index to a line and a
 * direction.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public partial class MBLand : MonoBehaviour
{
	#region - [튜토리얼 말풍선]
	/// <summary>
	/// Does nothing while m_fOpenTime is 0. Otherwise it adds frame time to fTutoDeltaTime and
	/// ignores touches until that total reaches m_fTutoTouchDelay, so a touch during the first
	/// moments cannot dismiss the balloon. The total is not reset here.
	/// </summary>
	private void UpdateTutorialBalloon()
	{
		if( m_fOpenTime != 0 )
		{
			fTutoDeltaTime += Time.deltaTime;
			if( fTutoDeltaTime < m_fTutoTouchDelay ) {
				return;
			}

			if( MBGamePlayManager.Instance().m_objEventTutorial != null )
			{
				FMBalloonEventTutorial script = MBGamePlayManager.Instance().m_objEventTutorial.GetComponent<FMBalloonEventTutorial>();
				// Dismisses the balloon only when the first touch animation is active and at least
				// one touch is down. Index 0 requires m_listTouchAni to hold at least one entry.
				if( script != null && script.m_listTouchAni[0].gameObject.activeSelf && Input.touchCount > 0 )
				{
					// 튜토리얼 말풍선 없애기.
					ShowTutorialBalloon( false, FM_EVENT_TUTORIAL.Max, null );
				}
			}
		}
	}
	#endregion

	#region - [이벤트 랜드 액션 효과]
	/// <summary>
	/// Spawns Board_spot at 0.7 scale under the board-over container. It shows Nomal_tile for the
	/// NORMAL mission index and Event_tile for any other index, then destroys the spot after 2
	/// seconds.
	/// </summary>
	public void MissionLandEffect( int nMissionIdx )
	{
		// 이펙트..
		string strPathName = string.Format( "{0}Board_spot", MBResConst.IN_GAME_PREFAB_PATH );
		GameObject ojbSpot = MBUtil.LoadPrefabInitTransform( strPathName, m_objBoardOver );
		ojbSpot.transform.localPosition = Vector3.zero;
		ojbSpot.transform.localScale = Vector3.one * 0.7f;
		// Every child is switched off first, so only the chosen tile child stays visible. If that
		// child is missing, no child is shown.
		for( int i = 0; i < ojbSpot.transform.childCount; ++i ) {
			ojbSpot.transform.GetChild( i ).gameObject.SetActive( false );
		}
		if( nMissionIdx == (int)MB_LAND_MISSION.NORMAL )
		{
			// 일반.
			Transform tfPool = ojbSpot.transform.Find( "Nomal_tile" );
			if( tfPool != null ) {
				tfPool.gameObject.SetActive( true );
			}
		}
		else
		{
			Transform tfPool = ojbSpot.transform.Find( "Event_tile" );
			if( tfPool != null ) {
				tfPool.gameObject.SetActive( true );
			}
		}

		// The delegate captures this call's ojbSpot, so repeated calls within 2 seconds each
		// destroy their own instance.
		MBGlobal.Instance().DelayFunc( 2.0f, delegate() 
		{
			GameObject.Destroy( ojbSpot );
		} );
	}
	#endregion

	#region - [제 1회 재의회 ==> 제 2의 어쩌구...]

	/// <summary>
	/// State precedence is bWarning first, then bBuff, then the plain count. The count sprite is
	/// step_5_N with nCardCount capped at 3, so 5 cards give step_5_3. There is no lower clamp: 0
	/// gives step_5_0.
	/// </summary>
	public void AddTravelBuff( int nCardCount, bool bBuff = false, bool bWarning = false )
	{
		// Destroying the previous badge first keeps only one badge referenced by m_objTravelBuff.
		if( m_objTravelBuff != null ) {
			GameObject.Destroy( m_objTravelBuff );
		}

		string strPath = string.Format( "{0}100Buff", MBResConst.IN_GAME_PREFAB_PATH );
		m_objTravelBuff = MBUtil.LoadPrefabInitTransform( strPath, m_objBoardOver );

		// These lookups need the prefab to contain 100BuffIcon and 100BuffIcon/light. If Find
		// returns null, the GetComponent call throws a NullReferenceException.
		UISprite uiCountBuff = m_objTravelBuff.transform.Find( "100BuffIcon" ).GetComponent<UISprite>();
		Animator ani = m_objTravelBuff.transform.Find( "100BuffIcon" ).GetComponent<Animator>();
		UISprite uiLight = m_objTravelBuff.transform.Find( "100BuffIcon/light" ).GetComponent<UISprite>();

		if( bWarning )
		{
			// The warning state shows a fixed step_5_4 sprite with the animator and the light off.
			ani.enabled = false;
			uiCountBuff.spriteName = "step_5_4";
			uiLight.gameObject.SetActive( false );
		}
		else if( bBuff )
		{
			// The buff state is the only one that animates the icon and shows its light.
			ani.enabled = true;
			uiCountBuff.spriteName = "step_4_7";
			uiLight.gameObject.SetActive( true );
		}
		else
		{
			ani.enabled = false;
			if( nCardCount > 3 ) {
				nCardCount = 3;
			}
			uiCountBuff.spriteName = string.Format( "step_5_{0}", nCardCount );
			uiLight.gameObject.SetActive( false );
		}
		

		Vector3 vPos = Vector3.zero;
	
		if( emLandLine == MB_LAND_LINE.LINE_1 || emLandLine == MB_LAND_LINE.LINE_3 ) {
			vPos = new Vector3( -35.5f, 32f );
		}
		else {
			vPos = new Vector3( 30f, 30f );
		}

		m_objTravelBuff.transform.localPosition = vPos;
	}

	/// <summary>
	/// Destroys the badge without clearing the field. AddTravelBuff checks the same field before it
	/// destroys anything again.
	/// </summary>
	public void RemoveTravelBuff()
	{
		if( m_objTravelBuff != null ) {
			GameObject.Destroy( m_objTravelBuff );
		}
	}

	/// <summary>
	/// Passes the tween value straight to the game camera's olympic size.
	/// </summary>
	private void UpdateCameraZoom( float value )
	{
		MBGamePlayManager.Instance().GetObjCameraGame().UpdateOlympicSizeValue( value );
	}

	/// <summary>
	/// This is the iTween onupdate target for camera moves. It interpolates linearly from the start
	/// position by the stored offset. For example, a start of (0, 0), an offset of (10, 20) and a
	/// value of 0.5 give (5, 10).
	/// </summary>
	private void UpdateCameMove( float _value )
	{
		Vector3 vMovePos = vWarringStartPos + (vWarringDestination * _value);
		MBGamePlayManager.Instance().GetObjCameraGame().UpdateCameraMovePos( vMovePos );
	}

	/// <summary>
	/// Records the camera's current position as the start and the offset to _vPos as the
	/// destination. It then tweens 0 to 1 linearly over 0.2 seconds, and each step calls
	/// UpdateCameMove.
	/// </summary>
	private void CameraMove( Vector3 _vPos )
	{
		vWarringStartPos = MBGamePlayManager.Instance().GetObjCameraGame().GetCameraPos();
		vWarringDestination = _vPos - vWarringStartPos;
		
		Hashtable ht = new Hashtable();
		ht.Add( "from", 0 );
		ht.Add( "to", 1.0f );
		ht.Add( "easetype", iTween.EaseType.linear );
		ht.Add( "onupdate", "UpdateCameMove" );
		ht.Add( "time", 0.2f );
		
		// The tween runs on this gameObject, and the onupdate string is dispatched to that object,
		// which is where UpdateCameMove lives.
		iTween.ValueTo( this.gameObject, ht );
	}

	/// <summary>
	/// Moves back to the fixed point (0, 10) over 0.2 seconds using the same fields and callback as
	/// CameraMove. The tween starts from _vPos rather than from the camera's actual position. For
	/// example, _vPos of (4, 30) gives an offset of (-4, -20), and at value 0.5 the camera sits at
	/// (2, 20).
	/// </summary>
	private void ComeBackCamera( Vector3 _vPos )
	{
		Vector3 vComePos = new Vector3( 0, 10f );

		vWarringStartPos = _vPos;
		vWarringDestination = vComePos - _vPos;
		
		Hashtable ht = new Hashtable();
		ht.Add( "from", 0 );
		ht.Add( "to", 1.0f );
		ht.Add( "easetype", iTween.EaseType.linear );
		ht.Add( "onupdate", "UpdateCameMove" );
		ht.Add( "time", 0.2f );
		
		iTween.ValueTo( this.gameObject, ht );
	}

	/// <summary>
	/// For REI, loads Board_Get effect04 at once, because the delay is 0. For ME, loads Board_Get
	/// effect04_remain after 3 seconds. Other types fall through without spawning anything.
	/// </summary>
	public void WarringEffect( int nType )
	{
		if( nType == (int)MB_TALK_BUBBLE_ACTION_TYPE.ME || nType == (int)MB_TALK_BUBBLE_ACTION_TYPE.REI )
		{
			string strPathName = "";
			if( nType == (int)MB_TALK_BUBBLE_ACTION_TYPE.REI ) {
				strPathName = MBResConst.IN_GAME_PREFAB_PATH + "Board_Get effect04";
			}
			else
			{
				strPathName = MBResConst.IN_GAME_PREFAB_PATH + "Board_Get effect04_remain";
			}

			GameObject objFestival = null;
			float fDelayTime = 0f;
			if( nType == (int)MB_TALK_BUBBLE_ACTION_TYPE.ME ) {
				fDelayTime = 3f;
			}

			// The delegate places the effect when it runs. Left-direction lands rotate it 180
			// degrees around Y and use (12.98, 3.4); other lands use (-11.1, 6.9). No field keeps
			// the instance, so nothing in this class removes it.
			MBGlobal.Instance().DelayFunc( fDelayTime, delegate()
			{
				objFestival = MBUtil.LoadPrefabInitTransform( strPathName, m_objBoardOver );
				if( emLandDirection == MB_LAND_DIRECTION.LINE_LEFT ) {
					objFestival.transform.localRotation = Quaternion.Euler( 0f, 180f, 0f );
					objFestival.transform.localPosition = new Vector3( 12.98f, 3.4f );
				}
				else {
					objFestival.transform.localPosition = new Vector3( -11.1f, 6.9f );
				}
				
			} );

			if( nType == (int)MB_TALK_BUBBLE_ACTION_TYPE.ME && objFestival != null ) {
				objFestival.transform.localPosition = Vector3.zero;
			}
		}
		else if( nType == (int)MB_TALK_BUBBLE_ACTION_TYPE.REI )
		{
			// 현장감을 위한 이펙트
			string strPathName = MBResConst.IN_GAME_PREFAB_PATH + "Board_Get effect04_remain";
			GameObject objFestival = MBUtil.LoadPrefabInitTransform( strPathName, m_objBoardOver );
			if( emLandDirection == MB_LAND_DIRECTION.LINE_LEFT ) {
				objFestival.transform.localRotation = Quaternion.Euler( 0f, 180f, 0f );
				objFestival.transform.localPosition = new Vector3( 12.98f, 3.4f );
			}
			else {
				objFestival.transform.localPosition = new Vector3( -11.1f, 6.9f );
			}
		}
	}
	#endregion

	#region - [인게임 랜드 속성]
	/// <summary>
	/// Stores the index that GetCurrentLandMissionData reads. Range is not checked here.
	/// </summary>
	public void SetLandMissionIndex( int nIndex ) {
		m_nLandMissionIdx = nIndex;
	}

	/// <summary>
	/// Casts the raw int to the enum without checking it, so unknown values are kept as numbers.
	/// </summary>
	public void SetLandEventType( int eEventType ) {
		e_LandEventType = (MB_LAND_EVENT_TYPE) eEventType;
	}

	public MB_LAND_EVENT_TYPE GetLandEventType() {
		return e_LandEventType;
	}

	/// <summary>
	/// Read-only view of the line. AddTravelBuff uses it to place the badge.
	/// </summary>
	public MB_LAND_LINE emLandLine			{
		get {  return m_emLandLine; }
	}

	/// <summary>
	/// Read-only view of the direction. The mirroring and placement of the festival, warning and
	/// preview effects all branch on it.
	/// </summary>
	public MB_LAND_DIRECTION emLandDirection {
		get {  return m_emLandDirection; }
	}
	#endregion

	#region - [축제 이펙트 유무]
	/// <summary>
	/// Returns true while m_objFestival is set. SetLandOpenFestival and the FESTIVAL path of
	/// DirectOpenLand set it, and Release clears it.
	/// </summary>
	public bool IsFestivalLand() {
		return m_objFestival != null;
	}

	#endregion

	#region - [보드 오버 이미지를 담는 컨테이너를 가져온다]
	public GameObject ObjBoardOver {
		get {  return m_objBoardOver; }	
	}
	#endregion

	/// <summary>
	/// Static teardown, a no-op for a null land. It empties l_Building by repeatedly taking the
	/// entry at index 0, then clears the festival reference and destroys the land's gameObject.
	/// </summary>
	public static void Release( MBLand obj_Land )
	{
		if( obj_Land == null ) {
			return;
		}

		while( obj_Land.l_Building != null &&
		       obj_Land.l_Building.Count > 0 ) 
		{
			MBBuilding obj_Building = obj_Land.l_Building[0];		
			
			// Removing the building before destroying it is what moves the loop forward. Without
			// this step, index 0 would stay the same building and the loop would never end.
			obj_Land.l_Building.Remove( obj_Building );
			
			MBBuilding.Destroy( obj_Building );
			obj_Building = null;
		}
		
		obj_Land.m_objFestival = null;
		
		GameObject.Destroy( obj_Land.gameObject );
	}

	// 건물 방향 정보
	public static MB_LAND_DIRECTION GetLandDirection( int boardIdx )
	{
		// Indexes come in four runs of seven: 1–7 and 17–23 face right, while 9–15 and 25–31 face
		// left. Any other index, such as 0, 8, 16, 24 or 32, falls through to left. For example,
		// 12 gives left.
		if( boardIdx >= 1 && boardIdx <= 7 ) {
			return MB_LAND_DIRECTION.LINE_RIGHT;
		}
		else if( boardIdx >= 9 && boardIdx <= 15 ) {
			return MB_LAND_DIRECTION.LINE_LEFT;
		}
		else if( boardIdx >= 17 && boardIdx <= 23 ) {
			return MB_LAND_DIRECTION.LINE_RIGHT;
		}
		else if( boardIdx >= 25 && boardIdx <= 31 ) {
			return MB_LAND_DIRECTION.LINE_LEFT;
		}
		
		return MB_LAND_DIRECTION.LINE_LEFT;
	}

	// 맵 속성 정보
	public static MB_LAND_LINE GetLandLine( int boardIdx )
	{
		// Uses the same runs as GetLandDirection, in order LINE_1 to LINE_4. Unmatched indexes
		// default to LINE_1. For example, 20 gives LINE_3 and 8 gives LINE_1.
		if( boardIdx >= 1 && boardIdx <= 7 ) {
			return MB_LAND_LINE.LINE_1;
		}
		else if( boardIdx >= 9 && boardIdx <= 15 ) {
			return MB_LAND_LINE.LINE_2;
		}
		else if( boardIdx >= 17 && boardIdx <= 23 ) {
			return MB_LAND_LINE.LINE_3;
		}
		else if( boardIdx >= 25 && boardIdx <= 31 ) {
			return MB_LAND_LINE.LINE_4;
		}
		
		return MB_LAND_LINE.LINE_1;
	}

	#region - [은행 획득시 - 미리보기 이펙트. land mark]

	/// <summary>
	/// Only deactivates the preview, so ShowPreviewLandmark can reuse the instance instead of
	/// reloading it.
	/// </summary>
	public void HidePreviewLandmark() {
		if( m_objPreviewLandmark != null ) {
			m_objPreviewLandmark.SetActive( false );
		}
	}

	// preview 오브젝트 제거..
	public void DeletePreviewLandmark() {
		// Destroys the instance. ShowPreviewLandmark loads a fresh one when the field compares as
		// null.
		if( m_objPreviewLandmark != null ) {
			GameObject.Destroy( m_objPreviewLandmark );
		}
	}

	/// <summary>
	/// Lazily loads the left or right preview prefab by direction, and returns without showing
	/// anything for any other direction. It collects one sprite and size per building that the
	/// chessman owns in this land's nation, fills the child slots in that order and hides the
	/// remaining slots. With blankMode, it uses grey sprites tinted with the chessman's color at
	/// alpha 0.549.
	/// </summary>
	public void ShowPreviewLandmark( MBChessMan chessman, bool blankMode = false, bool bTweenPos = false)
	{
		if( m_objPreviewLandmark == null ) {
			string strPreviewLandmarkName = "";
			if( emLandDirection == MB_LAND_DIRECTION.LINE_LEFT ) {
				strPreviewLandmarkName = "PreviewLandmark_L";
			}
			else if( emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT ) {
				strPreviewLandmarkName = "PreviewLandmark_R";
			}
			else {
				return;
			}

			m_objPreviewLandmark = MBUtil.LoadPrefabOrigTransform(MBResConst.BUNDLE_INGAME_PATH + strPreviewLandmarkName, m_objBoardOver, true, 1);
		}

		// 표시해줄 (미리보기) 빌딩들 이미지명을 수집한다.
		List<PreviewLandmarkData> dataList = new List<PreviewLandmarkData>();
		// The image number becomes the suffix of the colored sprite names and is ignored in
		// blankMode.
		int nType = MBUtil.GetBuildingImageNumFromChessman( chessman );
		
		// 이건 인게임에 있는 캐릭터. userInfo에서 꺼내온다. userInfo listInGameUserCard 
		MBInGameOtherUserCardInfo userCardInfo = null;
		// The loop has no break, so if several entries share the chessman's order, the last one
		// wins.
		for( int i=0; i<MBUserInfo.Instance.listInGameUserCard.Count; ++i )
		{
			if( MBUserInfo.Instance.listInGameUserCard[i].nOrder == (int)chessman.e_Order ) {
				userCardInfo = MBUserInfo.Instance.listInGameUserCard[i];
			}
		}
	
		if( userCardInfo != null )
		{
			for( int i=0; i<userCardInfo.listBdInfo.Count; ++i )
			{
				int nCardID = userCardInfo.listBdInfo[i].nCardID;
				
				int nBuildingType = 0;
				MB_NATION _nation = MB_NATION.NULL;
				// Linear scan over the global card table, where the last match sets the type and
				// nation. If the card ID matches nothing, _nation stays NULL, and that building is
				// listed only when the land's nation is also NULL.
				for( int j=0; j<MBCard.s_listCard.Count; ++j ) {
					if( nCardID == MBCard.s_listCard[j].m_nId ) {
						nBuildingType = MBCard.s_listCard[j].m_nBuildingType;
						_nation = MBCard.s_listCard[j].m_objNation.m_eNation;
					}
				}

				// Keeps only buildings whose card nation equals this land's nation.
				if( obj_LandData.m_objNation.m_eNation == _nation )
				{
					// 같은 국가일 때...
					string strSpriteName = blankMode ? string.Format( "card_buiding_line_{0}_grey", MBBuilding.GetBuildingType(nBuildingType) ) : string.Format( "card_buiding_line_{0}_{1}", MBBuilding.GetBuildingType(nBuildingType), nType );
					dataList.Add( new PreviewLandmarkData( strSpriteName, MBBuilding.GetBuildingSize(nBuildingType) ) );
				}
			}
		}
		else
		{
			// 보드 CPU..의 경우 그렇지 않을 경우 그렇지 않아서 else
			List<MBInfoCard> cardList = MBUserInfo.Instance.listCard;
			// Without an in-game card entry for the chessman's order, falls back to the local
			// user's own card list, filtered by the same nation.
			MB_NATION nation = obj_LandData.m_objNation.m_eNation;
			for( int i = 0; i < cardList.Count; ++i ) {
				if( nation == cardList[i].nationCode )
				{
					string strSpriteName = blankMode ? string.Format( "card_buiding_line_{0}_grey", MBBuilding.GetBuildingType(cardList[i].GetCard().m_nBuildingType) ) : string.Format( "card_buiding_line_{0}_{1}", MBBuilding.GetBuildingType(cardList[i].GetCard().m_nBuildingType), nType );
					dataList.Add( new PreviewLandmarkData( strSpriteName, MBBuilding.GetBuildingSize(cardList[i].GetCard().m_nBuildingType) ) );
				}
			}
		}
		
		// If changeImg is null, slots are still enabled and tweened, but their sprites, sizes and
		// depths are left unchanged.
		FMChangeSprite changeImg = m_objPreviewLandmark.GetComponent<FMChangeSprite>();

		// 표시불필요한 건 끄고...필요한 것은 on
		for( int i = 0; i < m_objPreviewLandmark.transform.childCount; ++i )
		{
			Transform tChild = m_objPreviewLandmark.transform.GetChild( i );
			
			if( tChild == null )
				continue;
			
			// Children beyond the collected count are hidden, and entries beyond the child count
			// are dropped. For example, 5 children and 2 buildings show children 0 and 1 and hide
			// children 2 to 4.
			if( dataList.Count <= i ) {
				tChild.gameObject.SetActive( false );
			}
			else {
				tChild.gameObject.SetActive( true );
				
				UISprite uiSprite = tChild.GetComponent<UISprite>();
				if( uiSprite != null && changeImg != null )
				{
					// GrayMode 인 경우, chessman 과 같은 색으로 컬러링한다.
					uiSprite.color = ( blankMode ) ? MBUtil.GetLandmarkPreviewColor( chessman ) : new Color(1, 1, 1, 1);
					changeImg.SetSpriteName(uiSprite, dataList[i].spriteName);
					// With Free aspect, the snap sizes the widget to the sprite's native
					// dimensions, so the switch to BasedOnWidth records that native aspect. The
					// width is then fixed at 38.
					uiSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
					MBWidgetUtil.SetDimensionSizeSnap( tChild.gameObject );
					Vector2 vSize = MBWidgetUtil.GetDimensionSize( tChild.gameObject );

					uiSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
					MBWidgetUtil.SetDimensionSize( tChild.gameObject, 38, System.Convert.ToInt32(vSize.y) );
					uiSprite.alpha = (blankMode) ? 0.549f : 1f;
					// Depth is the building start depth plus (3 - i), so earlier entries draw
					// above later ones. Entry 0 gets +3 and entry 3 gets +0, and any entry past 3
					// goes below the start depth.
					uiSprite.depth = GetStartDepthToBuilding() + (3 - i);
				}

				TweenPosition tPos = tChild.GetComponent<TweenPosition>();
				if( null != tPos )
				{
					// Without bTweenPos, from is set to to, so PlayForward ends at the target with
					// no visible motion. With it, the tween restarts from its beginning.
					if( false == bTweenPos ) {
						tPos.from = tPos.to;
					}
					else {
						tPos.ResetToBeginning();
					}
					tPos.PlayForward();
				}
			}
		}
		// Resets the container to the origin on every call, even when the instance was reused.
		m_objPreviewLandmark.transform.localPosition = new Vector3(0, 0);

		m_objPreviewLandmark.SetActive( true );
	}

	/// <summary>
	/// Uses the same ownership source and nation filter as ShowPreviewLandmark. It counts the
	/// matching buildings and sums the default price from the global card table or the base price
	/// from the local card list. With no matches it returns a count of 0 and a total of 0. For
	/// example, matches priced 100 and 250 give a count of 2 and a total of 350.
	/// </summary>
	public void CheckLandmarkCountAndPrice( MBChessMan chessman, out int outCount, out double outTotalPrice )
	{
		int nCount = 0;
		double dbTotalPrice = 0;

		// 이건 인게임에 있는 캐릭터. userInfo에서 꺼내온다. userInfo listInGameUserCard 
		MBInGameOtherUserCardInfo userCardInfo = null;
		for( int i=0; i<MBUserInfo.Instance.listInGameUserCard.Count; ++i )
		{
			if( MBUserInfo.Instance.listInGameUserCard[i].nOrder == (int)chessman.e_Order ) {
				userCardInfo = MBUserInfo.Instance.listInGameUserCard[i];
			}
		}

		if( userCardInfo != null )
		{
			for( int i=0; i<userCardInfo.listBdInfo.Count; ++i )
			{
				int nCardID = userCardInfo.listBdInfo[i].nCardID;
				double dbPrice = 0;
				MB_NATION _nation = MB_NATION.NULL;
				// The last matching card sets both the nation and the price. An ID with no match
				// is counted only when the land's nation is NULL, and then it adds a price of 0.
				for( int j=0; j<MBCard.s_listCard.Count; ++j ) {
					if( nCardID == MBCard.s_listCard[j].m_nId ) {
						_nation = MBCard.s_listCard[j].m_objNation.m_eNation;
						dbPrice = MBCard.s_listCard[j].m_dDefaultPrice;
					}
				}
				
				if( obj_LandData.m_objNation.m_eNation == _nation )
				{
					nCount++;
					dbTotalPrice += dbPrice;
				}
			}
		}
		else
		{
			// 보드 CPU..의 경우 그렇지 않을 경우 그렇지 않아서 else
			List<MBInfoCard> cardList = MBUserInfo.Instance.listCard;
			MB_NATION nation = obj_LandData.m_objNation.m_eNation;
			for( int i = 0; i < cardList.Count; ++i ) 
			{
				if( nation == cardList[i].nationCode )
				{
					nCount++;
					dbTotalPrice += cardList[i].m_basePrice;
				}
			}
		}

		outCount = nCount;
		outTotalPrice = dbTotalPrice;
	}

	/// <summary>
	/// Ping-pongs one shared alpha between 0.4 and 0.7 at 0.5 per second and applies it to every
	/// sprite in m_listAlphaAnim. For example, alpha 0.69 with direction +0.5 and a frame time of
	/// 0.04 gives 0.71, which is clamped to 0.7, and the direction flips to -0.5.
	/// </summary>
	private void UpdatePreviewLandmark()
	{
		// 미리보기 on 된 이미지 애니처리..
		if( m_listAlphaAnim.Count <= 0 ) {
			return;
		}

		// update 된 만큼..
		m_fPreviewLandmarkAlpha += Time.deltaTime * m_nPreviewLandmarkPingpong;
		// Clamping and flipping together keep the alpha inside the range even after a long frame.
		if( m_fPreviewLandmarkAlpha > 0.7f ) {
			m_fPreviewLandmarkAlpha = 0.7f;
			m_nPreviewLandmarkPingpong = -0.5f;
		}
		if( m_fPreviewLandmarkAlpha < 0.4f ) {
			m_fPreviewLandmarkAlpha = 0.4f;
			m_nPreviewLandmarkPingpong = 0.5f;
		}

		for( int i = 0; i < m_listAlphaAnim.Count; ++i )
		{
			m_listAlphaAnim[ i ].alpha = m_fPreviewLandmarkAlpha;
		}
	}
	#endregion

	#region - [마이랜드 내 보상 획득시 - 구슬이 날아가는 이펙트 ]

	/// <summary>
	/// Chooses the competition or normal variant of the prefab from IsCompetition and parents it to
	/// this gameObject. The instance is not stored.
	/// </summary>
	public void MakeReserveincrease()
	{
		if(MBGlobal.Instance().IsCompetition == true)
			MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Reserve_increase_competition", this.gameObject, true, 1);
		else
			MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Reserve_increase", this.gameObject, true, 1);
	}
	#endregion

	/// <summary>
	/// The setters below store their values unchanged, with no range checks.
	/// </summary>
	public void SetAddSPMissionMultyValue( int nSPMissionMulty ) {
		m_nSPMissionMulty = nSPMissionMulty;
	}

	public void SetAllyNationInfo( int allyNationType, int allyNationExp ) {
		m_nCharAllyNationType = allyNationType;
		m_nCharAllyNationExp = allyNationExp;
	}
	
	public void SetAddSPMissionValue( int nSPMissionBuff ) {
		m_nSPMissionBuff = nSPMissionBuff;
	}
	
	// 멀티. 콤보, 올림픽, 버스트, 방문객 합계, 미션 캐릭터 버프 수치, BUFF형 미션 카드 갯수
	public void SetAddMultyValue( int nComboCnt, int nOlympic, int nBurstCnt, int nVisitCnt, int nMissionBuff )
	{
		m_nComboCnt = nComboCnt;
		m_nOlympicCnt = nOlympic;
		m_nBurstCnt = nBurstCnt;
		m_nVisitCnt = nVisitCnt;
		m_nMissionBuff = nMissionBuff;
	}

	#region - [축포/짤 애니메이션 on, off]
	/// <summary>
	/// For each chessman order recorded on this land, plays or stops its animation and resumes or
	/// pauses its last skill balloon to match. Orders with no chessman are skipped.
	/// </summary>
	public void SetBoardAnimationPlay( bool bPlay )
	{
		for( int i=0; i<m_listOnChessMan.Count; ++i ) {
			MBChessMan chessman = 	MBChessManManager.Instance().GetChessManByOrder( m_listOnChessMan[i] );
			if( chessman == null ) {
				continue;
			}
			
			chessman.SetPlayAnimation( bPlay );
			
			if( bPlay ) {
				chessman.obj_UserInfo.ResumeLastSkillBalloon();
			}
			else {
				chessman.obj_UserInfo.PauseLastSkillBalloon();
			}
		}
	}
	#endregion

	#region - [랜드 미션 속성 정보 리턴]
	public int GetCurrentLandMissionIndex()
	{
		return m_nLandMissionIdx;
	}

	public MBLandMissionData GetCurrentLandMissionData()
	{
		return GetLandMissionData( m_nLandMissionIdx );
	}

	/// <summary>
	/// Returns null when the index is at or beyond the land's mission count; for example, with two
	/// missions, index 2 gives null. A negative index makes the array access throw.
	/// </summary>
	public MBLandMissionData GetLandMissionData( int nMissionIndex )
	{
		if( m_objLandData.m_emLandMissions.Length <= nMissionIndex ) {
			return null;
		}
		
		return MBLandMissionData.GetLandMissionByID( (int)m_objLandData.m_emLandMissions[ nMissionIndex ] );
	}
	#endregion

	#region - [할인]
	/// <summary>
	/// This is the oncomplete callback of EventEffect. iTween passes the sale object through
	/// oncompleteparams, and clearing iTweenObj ends AlphaUpdate's target.
	/// </summary>
	public void CompleteDestoryObj( GameObject _Obj )
	{
		GameObject.Destroy( _Obj );
		iTweenObj = null;
	}

	/// <summary>
	/// This is the onupdate callback. It writes each tweened value to the UISprite alpha of
	/// iTweenObj.
	/// </summary>
	public void AlphaUpdate( float value )
	{
		iTweenObj.transform.GetComponent<UISprite>().alpha = value;
	}
	
	/// <summary>
	/// Does nothing when sale is null. Otherwise, after a 1 second delay, it fades sale from 0.9 to
	/// 0 with ease-in-sine over 0.8 seconds and then destroys it. The tween runs on sale, while
	/// both callbacks are sent to this gameObject.
	/// </summary>
	public void EventEffect()
	{
		if( sale == null ) {
			return;
		}

		Hashtable ht = new Hashtable();
		ht.Add( "from", 0.9 );
		ht.Add( "to", 0 );
		ht.Add( "easetype", iTween.EaseType.easeInSine );		
		ht.Add( "onupdatetarget", base.gameObject );
		ht.Add( "onupdate", "AlphaUpdate" );
		ht.Add( "oncompletetarget", base.gameObject );
		ht.Add( "oncompleteparams", sale );
		ht.Add( "oncomplete", "CompleteDestoryObj" );
		ht.Add( "time", 0.8f );
		ht.Add( "delay", 1.0f );
		
		iTween.ValueTo( sale, ht );
		// iTweenObj is set after the tween starts, and the 1 second delay keeps this assignment
		// ahead of the first AlphaUpdate.
		iTweenObj = sale;
	}
	#endregion

	#region - [축제타일 지역 셋팅]
	/// <summary>
	/// Sets the current tile sprite, using tile_event_2 for main or multi event places. It then
	/// spawns the festival effect, configures its icons for FESTIVAL event lands, hides the tile's
	/// first child, shows the festival text and marks the land open.
	/// </summary>
	public void SetLandOpenFestival()
	{
		string tileSpriteName = "tile_num_line_1_Festival_real";
		if( EventLandType == FM_EVENTLAND_TYPE.MainEventPlace ||
			EventLandType == FM_EVENTLAND_TYPE.MultyEventPlace )
			tileSpriteName = "tile_event_2";

		
		// 랜드 타일은 없어지는 놈인데.. 왜 여기서 셋팅.?
		obj_TileCurrent.GetComponent< UISprite >().spriteName = tileSpriteName;

		FestivalTileFlag = false;
		Debug.LogRed("@ Festival Tile Flag On. " + FestivalTileFlag.ToString());
		string strPathName = "";
		strPathName = "Board_Line_R_festival_effect3";
		
		m_objFestival = MBUtil.LoadPrefabOrigTransform( string.Format( "{0}{1}", MBResConst.IN_GAME_PREFAB_PATH, strPathName ), this.gameObject, true, 1 );
		m_objFestival.SetActive( true );
		
		// Left-direction lands mirror the effect through a negative X scale rather than a
		// rotation.
		if( emLandDirection == MB_LAND_DIRECTION.LINE_LEFT ) {
			m_objFestival.transform.localScale = new Vector3( -1f, 1f, 1f );
		}

		MainEventLandSetting();
		
		UINameColor( MBColor.LandName( this, false ) );
		if( e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL )
		{
			// Missing paths throw here. The layering from the base depth is: Con and Event at -1,
			// effect children at -2, icon3 at -3 and icon2 at -4, while the main icon stays hidden
			// at the base depth.
			Transform tfChild = m_objFestival.transform.Find( "Festival_outline/Festival_icon" );
			if( emLandDirection == MB_LAND_DIRECTION.LINE_LEFT ) {
				tfChild.GetComponent<UISprite>().spriteName = "tile_festival_4";
				tfChild.transform.localScale = new Vector3( -1f, 1f, 1f );
			}
			else {
				tfChild.GetComponent<UISprite>().spriteName = "tile_festival_3";
				tfChild.transform.localScale = Vector3.one;
			}
			
			tfChild.gameObject.SetActive( false );
			MBWidgetUtil.SetDepth( tfChild.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH );

			// 멀티에서 plus_festival2 + plus_festival 3 => outline 오브젝트 안에 있음. 
			// 구조상 2개 Child가 필요하다. localPosition은 틀안에서만 놀고 있어야 한다.
			
			// festival2
			Transform tfChild2 = m_objFestival.transform.Find( "Festival_outline/Festival_icon2" );
			tfChild2.gameObject.SetActive( true );
			MBWidgetUtil.SetDepth( tfChild2.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 4 );
			
			// festival3 (el+con || event)
			Transform tfChild3 = m_objFestival.transform.Find( "Festival_outline/Festival_icon3" );
			tfChild3.gameObject.SetActive( true );
			MBWidgetUtil.SetDepth( tfChild3.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 3 );
			
			Transform tfChild3el = tfChild3.Find( "Con" );
			MBWidgetUtil.SetDepth( tfChild3el.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 1 );

			// 이벤트..
			Transform tfChild3Event = tfChild3.Find( "Event" );
			if(tfChild3Event != null)
				MBWidgetUtil.SetDepth( tfChild3Event.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 1 );

			// festival4 ( 이펙트 )
			Transform tfChild4 = m_objFestival.transform.Find( "Effect" );
			// 최하/하급 디바이스에서는 이펙트를 OFF 시켜준다..
			if( MBGlobal.Instance().m_MainFrame != null )
			{
				// On very low or low Android performance levels the Effect group is disabled.
				// Otherwise its direct children go to base depth -2. When m_MainFrame is null,
				// neither happens.
				if( MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW ||
				   MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW )
				{
					// 비활성화.
					tfChild4.gameObject.SetActive( false );
				}
				else
				{
					//이펙트 depth 정렬...
					for( int i = 0; i < tfChild4.childCount; ++i ) {
						Transform tChild = tfChild4.GetChild( i );
						MBWidgetUtil.SetDepth( tChild.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 2 );
					}
				}
				
			}

			// The name position is changed only for FESTIVAL event lands.
			SetNamePos(false);
		}

		if( obj_TileCurrent != null ) {
			obj_TileCurrent.transform.GetChild( 0 ).gameObject.SetActive( false );
		}

		
		ShowFestivalText();
		
		// This flag is what marks the land as opened, and it is set last.
		bln_OpenLanded = true;   
	}

	/// <summary>
	/// Marks the land open without touching any visuals.
	/// </summary>
	public void DirectReOpenLand()
	{
		bln_OpenLanded = true;
	}

	/// <summary>
	/// Returns without changes unless the open type is FESTIVAL, GOLDKEY or START_OPEN. FESTIVAL
	/// uses tile ID_8 and the festival effect setup. Other allowed types take their tile from the
	/// land manager.
	/// </summary>
	public void DirectOpenLand()
	{
		if( e_OpenType != MB_LAND_OPEN_TYPE.FESTIVAL &&
		    e_OpenType != MB_LAND_OPEN_TYPE.GOLDKEY &&
		    e_OpenType != MB_LAND_OPEN_TYPE.START_OPEN ) {
			return;
		}
		
		f_objNameTimer = 0f;
		UINameEnable( true );

		UINameColor( MBColor.LandName( this, false ) );

		if( e_OpenType == MB_LAND_OPEN_TYPE.FESTIVAL )
		{
			ChangeTile( MB_LAND_TILE.ID_8 );			

			string strPathName = "";
			strPathName = "Board_Line_R_festival_effect3";

			m_objFestival = MBUtil.LoadPrefabOrigTransform( MBResConst.IN_GAME_PREFAB_PATH + strPathName, this.gameObject, true, 1 );
			m_objFestival.SetActive( true );
			
			if( emLandDirection == MB_LAND_DIRECTION.LINE_LEFT ) {
				m_objFestival.transform.localScale = new Vector3( -1f, 1f, 1f );
			}

			if( e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL )
			{
				Transform tfChild = m_objFestival.transform.Find( "Festival_outline/Festival_icon" );
				if( emLandDirection == MB_LAND_DIRECTION.LINE_LEFT ) {
					tfChild.GetComponent<UISprite>().spriteName = "tile_festival_4";
					tfChild.transform.localScale = new Vector3( -1f, 1f, 1f );
				}
				else {
					tfChild.GetComponent<UISprite>().spriteName = "tile_festival_3";
					tfChild.transform.localScale = Vector3.one;
				}
				
				tfChild.gameObject.SetActive( false );
				MBWidgetUtil.SetDepth( tfChild.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH );

				// 멀티에서 plus_festival2 + plus_festival 3 => outline 오브젝트 안에 있음. 
				// 구조상 2개 Child가 필요하다. localPosition은 틀안에서만 놀고 있어야 한다.
				
				// festival2
				Transform tfChild2 = m_objFestival.transform.Find( "Festival_outline/Festival_icon2" );
				tfChild2.gameObject.SetActive( true );
				MBWidgetUtil.SetDepth( tfChild2.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 4 );
				
				// festival3 (el+con || event)
				Transform tfChild3 = m_objFestival.transform.Find( "Festival_outline/Festival_icon3" );
				tfChild3.gameObject.SetActive( true );
				MBWidgetUtil.SetDepth( tfChild3.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 3 );
				
				Transform tfChild3el = tfChild3.Find( "Con" );
				MBWidgetUtil.SetDepth( tfChild3el.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 1 );
				
				// event
				Transform tfChild3Event = tfChild3.Find( "Event" );
				if(tfChild3Event != null)
					MBWidgetUtil.SetDepth( tfChild3Event.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 1 );

				// Main or multi event places swap the Con icon for the Event icon. Either child
				// may be absent.
				if( EventLandType == FM_EVENTLAND_TYPE.MainEventPlace ||
					EventLandType == FM_EVENTLAND_TYPE.MultyEventPlace )
				{
					if( tfChild3el != null )
						tfChild3el.gameObject.SetActive( false );
					if( tfChild3Event != null ) 
						tfChild3Event.gameObject.SetActive( true ); 
				}

				// festival4 ( 이펙트 )
				Transform tfChild4 = m_objFestival.transform.Find( "Effect" );
				// 최하/하급 디바이스에서는 이펙트를 OFF 시켜준다..
				if( MBGlobal.Instance().m_MainFrame != null )
				{
					// Uses the same performance gate as SetLandOpenFestival: the Effect group is
					// switched off on very low or low levels and layered at base -2 otherwise.
					if( MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW ||
					    MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW )
					{
						// 비활성화.
						tfChild4.gameObject.SetActive( false );
					}
					else
					{
						//이펙트 depth 정렬...
						for( int i = 0; i < tfChild4.childCount; ++i ) {
							Transform tChild = tfChild4.GetChild( i );
							MBWidgetUtil.SetDepth( tChild.gameObject, MBConst.LAND_FESTIVAL_IMG_DEPTH - 2 );
						}
					}
					
				}
			}
		}
		else
		{
			//타일 변경.(가장 많이 발견된 체스말색으로..)
			ChangeTile( MBLandManager.Instance().GetLandTile( this ) );
		}

		Color colorChange = MBColor.Land();
		ChangeLandTileColor( colorChange );

		UIPriceColor( MBColor.GetPriceColor( false ), MBColor.GetPriceOutLineColor( false ) );

		// Restores the tile to full alpha before the name alpha is reset.
		MBWidgetUtil.SetAlpha( obj_TileCurrent, 1.0f );
		if( obj_TileCurrent != null && obj_TileCurrent.transform.childCount != 0 )
		{
			MBWidgetUtil.SetAlpha( obj_TileCurrent.transform.GetChild( 0 ).gameObject, 1.0f );
			// The tile's first child is shown only when the land has no event type, and it is
			// hidden for any event.
			if( e_LandEventType == MB_LAND_EVENT_TYPE.NULL ) {
				obj_TileCurrent.transform.GetChild( 0 ).gameObject.SetActive( true );
			}
			else {
				obj_TileCurrent.transform.GetChild( 0 ).gameObject.SetActive( false );
			}
		}

		UINameAlphaDefault();
		bln_OpenLanded = true;  	
	}
	#endregion
}
