/*
 * Lays out, animates and clears the cards won on a land, then builds on that land. SetCardData
 * stores the cards, land and piece, and SetCardFrame places one pooled card per entry under the
 * clone parents and records it in m_slotCardData. A color bonus card starts the chain
 * SetFlipChanceCardStart, SetFlipChanceCardEnd, CardDisappearEnd; otherwise the chain starts only
 * when CardDisappearEnd is called. CardDisappearEnd leads to CardEnd, which shrinks the parents.
 * Then CardDestory returns the cards to the pool, and MakeBuilding builds and ends the game
 * action.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMCardView : MonoBehaviour
{
	/// <summary>
	/// Holds one entry per placed card. SetCardFrame fills it; the flip, disappear and destroy
	/// steps read it; init clears it.
	/// </summary>
	public List<MBResultSlotData>	m_slotCardData;				// 슬라이더에 있는 카드 관련 정보

	public List<MBInfoCard>			m_listCardInfo;				// 획득한 카드 정보
	public GameObject				m_objBg;					// Card Bg Obj
	public GameObject[]				m_cloneParentArr;			// Card 들이 Parenting 되는 Obj
	/// <summary>
	/// Set by SetCardFrame when a color bonus card is present. CardDisappearEnd then plays the
	/// bonus sound.
	/// </summary>
	public bool						m_bSelectBonus;				// 보너스 선택 유무
	public bool						m_cardBuff;
	/// <summary>
	/// Set by SetCardFrame when any card is a landmark or color bonus. It makes MakeBuilding show
	/// the landmark text and play the narration.
	/// </summary>
	public bool						m_bLandMark;
	private MBLand 					targetLand;
	private MBChessMan				m_targetChessman;			// Card 대상 chessman
	/// <summary>
	/// Highest grade among the landmark cards. A value of 5 or more picks the other landmark
	/// narration.
	/// </summary>
	public int m_nMaxLandGrade;
	/// <summary>
	/// This is a MonoBehaviour constructor. The parents are built in Awake through SetParentObj,
	/// which uses MBGamePlayManager, so the game scene must already exist when Awake runs.
	/// </summary>
	public FMCardView()
	{
		if( null != m_listCardInfo )
		{
			m_listCardInfo.Clear();
		}
		else
		{
			m_listCardInfo = new List<MBInfoCard>();
		}

		if( null != m_slotCardData )
		{
			m_slotCardData.Clear();
		}
		else
		{
			m_slotCardData = new List<MBResultSlotData>();
		}
	}

	void Awake()
	{
		if( null == m_cloneParentArr || 0 == m_cloneParentArr.Length || null == m_cloneParentArr[ 0 ] )
		{
			SetParentObj();
		}
	}

	/// <summary>
	/// 초기화
	/// </summary>
	public void init()
	{
		// m_listCardInfo is the same list object passed to SetCardData, so this also empties the
		// caller's list.
		m_listCardInfo.Clear();
		m_slotCardData.Clear();
		// CardEnd scales every parent to zero and SetCardFrame shifts them sideways, so position
		// and scale are restored here before reuse.
		if( null != m_cloneParentArr && 0 < m_cloneParentArr.Length && null != m_cloneParentArr[ 0 ] )
		{
			for( int i = 0; i < m_cloneParentArr.Length; i++ )
			{
				m_cloneParentArr[ i ].transform.localPosition = Vector3.zero;
				m_cloneParentArr[ i ].transform.localScale = Vector3.one;
			}
		}else{
			SetParentObj();
		}
	}

	public void SetParentObj(){
		// Three parents cover the largest layout SetCardFrame handles. Each starts at the origin
		// of the scene's card object, on layer 10.
		m_cloneParentArr = new GameObject[3];
		for( int i=0; i<3; i++ ){
			m_cloneParentArr[ i ] = new GameObject();
			m_cloneParentArr[ i ].name = string.Format( "cloneParent {0}", i );
			m_cloneParentArr[ i ].transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objGameCard.transform;
			m_cloneParentArr[ i ].transform.localPosition = Vector3.zero;
			m_cloneParentArr[ i ].transform.localScale = Vector3.one;
			MBUtil.SetLayerIncludeChild( m_cloneParentArr[ i ], 10 );
		}
	}

	/// <summary>
	/// 카드 정보 셋팅
	/// </summary>
	public void SetCardData( List<MBInfoCard> l_cardInfo, MBLand _targetLand, MBChessMan chessman )
	{
		m_listCardInfo = l_cardInfo;
		targetLand = _targetLand;
		m_targetChessman = chessman;
	}

	/// <summary>
	/// 보여지는 카드 여부
	/// </summary>
	public bool ViewObjCard( MBInfoCard _infoCard )
	{
		bool blnViewCard = true;

		if( _infoCard.m_blnChanceCard == (int)MB_ChanceCard_Type.LANDMARK || _infoCard.m_blnChanceCard == (int)MB_ChanceCard_Type.COLOR_BONUS )
		{
			blnViewCard = true;
		}

		return blnViewCard;
	}

	/// <summary>
	/// Card Anim End
	/// </summary>
	public void CardEnd( float _fCardDisappearTime = 1.5f, float _fCardDisappearAniTime = 1f, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE )
	{
		float fDelayTime = _fCardDisappearTime;
		float fCardDisappearAniTime = _fCardDisappearAniTime;

		// Each parent shrinks to zero over 0.1 s after _fCardDisappearAniTime. With the defaults
		// the shrink ends at 1.1 s and the cards are removed at 1.5 s.
		for( int i = 0; i < m_cloneParentArr.Length; i++ )
		{
			iTween.ScaleTo( m_cloneParentArr[ i ], iTween.Hash(
				"scale", Vector3.zero
				, "easetype", iTween.EaseType.easeOutSine
				, "time", 0.1f
				, "delay", fCardDisappearAniTime
				) );
		}

		MBGlobal.Instance().DelayFunc( fDelayTime, () =>
									  {
											MBSoundManager.Instance().PlayOneShot( "getout_card", 1 );

											// 카드 지우기
											CardDestory();

											// 건물 만들기
											MakeBuilding( startType );
						});
	}

	/// <summary>
	/// 카드 사라지기
	/// </summary>
	public void CardDisappearEnd( MB_GAME_ACTION startType = MB_GAME_ACTION.NONE )
	{
		// Each shown card's frame panel is raised to sorting order 1; CardDestory puts it back to
		// 0.
		for( int i = 0; i < m_slotCardData.Count; i++ )
		{
			if( ViewObjCard( m_slotCardData[ i ].m_cardInfo ) )
			{
				UIPanel panel = m_slotCardData[ i ].m_objInfoFrame.GetComponent<UIPanel>();
				panel.sortingOrder = 1;
				if( MBGlobal.Instance().m_MainFrame != null )
				{
					// With no main frame, or at low or very low Android performance, only the card
					// effect is skipped. The sorting change above still applies.
					if(MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW
						|| MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
					{
						continue;
					}
					MBUtil.LoadCardEffect( m_slotCardData[ i ].m_cardInfo, m_slotCardData[ i ].m_objCard, MBGamePlayManager.Instance().IsMyTurn() );
				}
			}
		}

		float fDelayTime = 1.2f;
		float disappearDelayTime = 0;

		if( m_slotCardData.Count == 1 )
		{
			fDelayTime = 1f;
		}		
		else if( m_slotCardData.Count == 2 )
		{
			fDelayTime = 1.1f;
		}

		fDelayTime = 1f;

		// With fDelayTime at 1, the parents start shrinking at 1 s and the cards are removed at
		// 1.11 s, just after the 0.1 s shrink ends.
		disappearDelayTime = fDelayTime + 0.11f;

		if( m_bSelectBonus )
		{
			MBSoundManager.Instance().PlayOneShot( "get_chancecard4", 1 );
		}

		// In the in-game tutorial the cards stay. The tutorial index is advanced instead, and the
		// build step is not reached from this path.
		if(!MBTutorialManager.Instance().IsIngameTutorial)
		{
		// Card Disappear
			CardEnd( disappearDelayTime, fDelayTime, startType );
		}
		else
		{
			MBGamePlayManager.Instance().SetNextTutorialIndex(0);
		}
	}

	/// <summary>
	/// 건물 위치 설정
	/// </summary>
	public void MakeBuilding( MB_GAME_ACTION startType = MB_GAME_ACTION.NONE )
	{
		// Uses the land, piece and first card stored by SetCardData, so m_listCardInfo must hold
		// at least one card.
		m_targetChessman.SetAniState( MB_CHESSMAN_ANI_STATE.GOOD, true, true );

		float fDelayTime = 1.5f;

		if(m_bLandMark)
		{
			// Runs through DelayFunc with zero delay. The landmark text is placed 297 units above
			// the land, under the piece overlay object.
			MBGlobal.Instance().DelayFunc(0, () =>
			{
				Vector3 pos = targetLand.transform.localPosition;
				string prefabPath = string.Format("{0}Text_Landmark_1", MBResConst.IN_GAME_PREFAB_PATH);

				GameObject labelObj = MBUtil.LoadPrefabOrigTransform(prefabPath, 
				                                                     MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, 
				                                                     true, 
				                                                     1);
				labelObj.transform.localPosition = new Vector3(pos.x, pos.y + 297, pos.z);
				fDelayTime += 0.8f;
				if(m_nMaxLandGrade >= 5)
				{
					MBSoundManager.Instance().PlayOneVoice( "nar_landmark_make6" );
				}else
				{
					MBSoundManager.Instance().PlayOneVoice( "nar_landmark_make" );
				}
			});
		}

		// After 0.3 s the building is made from the first card for the piece's order, and the
		// board blocks return to normal.
		MBGlobal.Instance().DelayFunc( 0.3f, () =>
									  {
											targetLand.BuildCardBuilding( m_listCardInfo[ 0 ], m_targetChessman.e_Order );

											MBLandManager.Instance().ChangeBlockToNormal();

		                                    // The action is finished only outside the tutorial,
		                                    // when an action is current and the state is not the
		                                    // money balloon slot state.
		                                    if( !MBTutorialManager.Instance().IsIngameTutorial && MBGamePlayManager.Instance().m_CurAction != null && MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.SLOT_MONEY_BALLOON )
		                                    {
												MBGamePlayManager.Instance().ActionFinish( startType );
			                                }
		});
	}

	public void CardDestory()
	{
		// Cards go back to the roulette pool only in pool mode. Each is hidden, its info frame
		// rotation is reset after a flip, and its sorting order returns to 0 before it is stored.
		if( null != m_slotCardData && MBGamePlayManager.Instance().IsRouletteCardPool() )
		{
			for( int i = 0; i < m_slotCardData.Count; ++i )
			{
				if( null != m_slotCardData[ i ].m_objCard )
				{
					m_slotCardData[ i ].m_objCard.SetActive( false );

					if( null != m_slotCardData[ i ].m_objInfoFrame )
					{
						m_slotCardData[i].m_objInfoFrame.transform.localRotation = Quaternion.identity;
						UIPanel panel = m_slotCardData[ i ].m_objInfoFrame.GetComponent<UIPanel>();
						if( panel != null )
						{
							panel.sortingOrder = 0;
						}
					}
					
					// prefab 을 가비지로 관리하지 않고 roulettepool 로 관리하자
					MBGameObjectPool pool = MBGamePlayManager.Instance().GetRouletteCardPool();
					if( pool != null )
					{
						pool.Store( m_slotCardData[ i ].m_objCard );
					}
				}
			}
		}


		// Destroys what remains under each parent, mainly the DefaultObj holders. Outside pool
		// mode the cards are children of those holders and go with them.
		if(m_cloneParentArr != null)
		{
			for( int i = 0; i < m_cloneParentArr.Length; ++i )
			{
				if( null != m_cloneParentArr[ i ] )
				{
					for( int j=0; j<m_cloneParentArr[ i ].transform.childCount; j++ )
					{
						Transform tr = m_cloneParentArr[ i ].transform.GetChild( j );
						
						if( tr != null )
						{
							MBUtil.DestroyObject( tr.gameObject );
						}
					}
				}
			}	
		}

		if( MBGamePlayManager.Instance().m_SceneGame != null )
		{
			MBGamePlayManager.Instance().m_SceneGame.SetBlackBgView( false );
		}
	}

	/// <summary>
	/// 찬스 카드일 때 카드 Flip
	/// </summary>
	public void SetFlipChanceCardEnd( MB_GAME_ACTION startType = MB_GAME_ACTION.NONE )
	{
		float fFlipTime = 0.2f;
		bool multy = false;
		for( int i = 0; i < m_slotCardData.Count; i++ )
		{
			// This is the second half of the flip: InfoOver is hidden and the card turns from 90
			// to 180 degrees. InfoFrame was preset to 180 in the first half, so it faces front
			// once the card reaches 180.
			if( m_slotCardData[ i ].m_cardInfo.m_blnChanceCard == 1 )
			{
				m_slotCardData[i].m_objCard.transform.Find( "InfoOver" ).gameObject.SetActive(false);
				iTween.RotateTo( m_slotCardData[ i ].m_objCard, iTween.Hash(
					"y", 180
					, "islocal", true
					, "easetype", iTween.EaseType.linear
					, "time", fFlipTime
					) );
			}

			if( 1 < m_slotCardData[ i ].m_cardInfo.m_nMultyCount )
			{
				multy = true;
			}
		}
		
		// After the 0.2 s turn there is a 0.1 s wait, then a 0.5 s pause (1 s with m_cardBuff)
		// before the cards go. Counted from the start of the flip, that is 1 s, or 1.5 s with the
		// buff.
		MBGlobal.Instance().DelayFunc( fFlipTime + 0.1f, () =>
									  {
			float fDelayTime = 0.5f;
			if( m_cardBuff )
			{
				fDelayTime = 1.0f;
			}

			MBGlobal.Instance().DelayFunc( fDelayTime, () =>
				{
					CardDisappearEnd( startType );
			});
		});
	}

	/// <summary>
	/// 찬스 카드일 때 카드 Flip
	/// </summary>
	public void SetFlipChanceCardStart( MB_GAME_ACTION startType = MB_GAME_ACTION.NONE )
	{
		float fFlipTime = 0.2f;
		
		for( int i = 0; i < m_slotCardData.Count; i++ )
		{
			// Only cards whose chance flag is 1 flip. Each turns edge-on to 90 degrees over 0.2 s,
			// with its InfoFrame pre-rotated to 180.
			if( m_slotCardData[ i ].m_cardInfo.m_blnChanceCard == 1 )
			{
				m_slotCardData[i].m_objInfoFrame.transform.localRotation = Quaternion.Euler(0, 180, 0);

				iTween.RotateTo( m_slotCardData[ i ].m_objCard, iTween.Hash(
					"y", 90
					, "islocal", true
					, "easetype", iTween.EaseType.linear
					, "time", fFlipTime
					) );
			}
		}
		
		MBGlobal.Instance().DelayFunc( fFlipTime, () =>
									  {
											SetFlipChanceCardEnd( startType );
									});
	}

	public void BuffEffect( GameObject objcard, MBRouletteFrame cardFrame )
	{
		// After 1 s a fade effect is placed under the card's InfoFrame and the frame's buff
		// display is turned off; the effect is destroyed at 1.5 s. buffObj is shared by both
		// closures, so the second one sees the object the first created.
		GameObject buffObj = null;
		float fTime = 1f;
		MBGlobal.Instance().DelayFunc( fTime, () =>
			                                     {
			buffObj = MBUtil.LoadPrefabInitTransform( string.Format( "{0}100_Fade_FX", MBResConst.BUNDLE_INGAME_PATH ),
																	  objcard.transform.Find( "InfoFrame" ).gameObject );
			buffObj.transform.localPosition = new Vector3( -136.58f, 0f );
			cardFrame.GetComponent<MBCardFrame2>().SetCardBuff( false );
		} );

		fTime += 0.5f;
		MBGlobal.Instance().DelayFunc( fTime, () =>
			                                     {
					if( null != buffObj )
					{
						MBUtil.DestroyObject( buffObj );
					}
		} );
	}

	/// <summary>
	/// 프레임 셋팅
	/// </summary>
	public void SetCardFrame( MB_GAME_ACTION startType = MB_GAME_ACTION.NONE )
	{
		int cardCount = 0;
		// Counts shown cards for the layout. On the local player's turn it also adds every card id
		// to the in-game buff list.
		for( int i = 0; i < m_listCardInfo.Count; i++ )
		{
			if( ViewObjCard(m_listCardInfo[i]) )
			{
				cardCount++;
			}
			if( MBGamePlayManager.Instance().IsMyTurn() )
			{
				MBUserInfo.Instance.m_BuffList_INGAME.Add(m_listCardInfo[i].m_nId);
			}
		}
		
		float[] xPosition = new float[cardCount];
		float scaleForCardLength = 1f;
		// One card sits at x 0, scaled 0.9. Two sit at ±200, or ±250 when the first card's multi
		// count is above 1, scaled 0.75. Three sit at -360, 0 and 360, scaled 0.7.
		switch(cardCount)
		{
		case 1:
			xPosition[0] = 0;
			scaleForCardLength = 0.9f;
			break;
		case 2:
			if( m_listCardInfo[ 0 ].m_nMultyCount > 1 )
			{
				xPosition[0] = -250;
				xPosition[1] = 250;
			}
			else
			{
				xPosition[0] = -200;
				xPosition[1] = 200;
			}
			scaleForCardLength = 0.75f;
			break;
		case 3:
			xPosition[0] = -360;
			xPosition[1] = 0;
			xPosition[2] = 360;
			scaleForCardLength = 0.7f;
			break;
		}

		bool blnCardFlipPossible = false;
		int slotIndex = 0;
		m_bLandMark = false;
		m_nMaxLandGrade = 0;
		MBLand curLand = MBLandManager.Instance().GetCurrentLand();
		// slotIndex advances for every card and indexes both xPosition and the three parents. So
		// the list may hold no more than three cards and no more than cardCount.
		for( int i = 0; i < m_listCardInfo.Count; i++ )
		{
			// The holder sits 700 below its parent and the card 700 above the holder, so the card
			// lands at the parent's origin, for example x 200 in a two-card layout.
			GameObject defaultCardObject = new GameObject("DefaultObj");
			defaultCardObject.transform.parent = m_cloneParentArr[ slotIndex ].transform;
			defaultCardObject.transform.localScale = Vector3.one;
			defaultCardObject.transform.localPosition = new Vector3( 0, -700, 0 );			

			m_cloneParentArr[ slotIndex ].transform.localPosition = new Vector3( xPosition[ slotIndex ], 0, 0 );

			MBUtil.SetLayerIncludeChild( defaultCardObject, 10 );

			MBGameObjectPool pool = MBGamePlayManager.Instance().GetRouletteCardPool();

			GameObject slotObject = pool.Get( defaultCardObject.transform );
			slotObject.SetActive(true);

			MBRouletteFrame slotCard = MBUtil.GetComponent<MBRouletteFrame>( slotObject );
			slotCard.SetCard( m_listCardInfo[ i ], 20, false, MB_CardFrame_Type.NULL, 0f, MB_CHESSMAN.NULL, false, false);
			slotCard.GetComponent<MBCardFrame2>().SetMultyTag( m_listCardInfo[ i ].m_nMultyCount, true );

			slotObject.transform.parent = defaultCardObject.transform;
			slotObject.transform.localPosition = new Vector3( 0f, 700, 0 );
			slotObject.transform.localScale = Vector3.one * scaleForCardLength;
			
			// A basic landmark, landmark or color bonus card sets m_bLandMark and raises
			// m_nMaxLandGrade. For example, grades 3 and 5 leave it at 5.
			if( MBUtil.IsBasicLandMarkCard( m_listCardInfo[ i ] ) || 
			   m_listCardInfo[ i ].m_blnChanceCard == (int)MB_ChanceCard_Type.LANDMARK || 
			   m_listCardInfo[ i ].m_blnChanceCard == (int)MB_ChanceCard_Type.COLOR_BONUS )
			{
				m_bLandMark = true;
				if(m_nMaxLandGrade < (int)m_listCardInfo[ i ].grade)
				{
					m_nMaxLandGrade = (int)m_listCardInfo[ i ].grade;
				}
			}
			
			if( m_listCardInfo[ i ].m_blnChanceCard == (int)MB_ChanceCard_Type.COLOR_BONUS )
			{
				slotCard.SetBackImg( true );

				blnCardFlipPossible = true;
			}
			// 각자 카드에 맞게 세팅
			
			slotCard.GetComponent<MBCardFrame2>().SetRouletteCardSet( m_listCardInfo[ i ] );
			
			slotCard.GetComponent<MBCardFrame2>().RemoveLevel();
			
			slotObject.name = string.Format( "resultCard{0}", slotIndex );
			slotIndex++;

			// slider 에 나올 card 정보
			MBResultSlotData newObj = new MBResultSlotData();

			newObj.m_objCard = slotObject;
			newObj.m_cardInfo = m_listCardInfo[ i ];
			newObj.m_objInfoFrame = slotObject.transform.Find( "InfoFrame" ).gameObject;

			m_slotCardData.Add( newObj );
		}

		

		if( MBGamePlayManager.Instance().IsMyTurn() )
		{
			curLand.BuffInit();
		}

		MBSoundManager.Instance().PlayOneShot( "put_card", 1 );
		m_bSelectBonus = blnCardFlipPossible;
		if( blnCardFlipPossible )
		{
			SetFlipChanceCardStart( startType );
		}
	}
}
