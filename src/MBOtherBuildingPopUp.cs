/*
 * Runs a card roulette popup. ScrollBuildingSet picks the normal or festival layout, shows the
 * first cards, and then either tweens the popup into place or starts at once; CharaterCardMoveEnd
 * then calls RoulettePlay, after a one-second bell flash in festival mode. RoulettePlay replays
 * the whole scroll offline to find a start speed that stops on the target card, and FixedUpdate
 * then drives ScrollMove at that speed on each physics step. When the strip stops, FixedUpdate
 * flips the target card in chance mode, and EndEffect blinks the highlight before it reports back
 * to the game play manager.
 */
using UnityEngine;
using System;

public class MBOtherBuildingPopUp : MonoBehaviour {
	private float CARD_MOVE_UP_UPTIME = 0.3f;
	private bool		bScrollStart;
	
	private GameObject 	m_buildObj;
	private GameObject	m_ObjScrollBuild;
	private GameObject	m_objSelect;
	private GameObject	m_objEffect;
	
	public GameObject m_objFrame;
	public GameObject m_objFrameEffect;
	public GameObject m_objFrameArrow;
	
	public int 	 nActiveCount = 5;
	public float fGridWidth;
	public float fGoalXpos = -20000;
	private Vector3  vDefaultPos;
	
	private float 	m_fSpeedMiniRouletteBegin = 700;
	private float 	m_fSpeedMiniRoulette = 700;
	/// <summary>
	/// Centre card index seen by the last ChangePosition call; -1 means none has been recorded yet,
	/// so the next call only stores it.
	/// </summary>
	private float 	m_nIndexSelect = -1;
	
	private float	temp;
	private float	fCurrentXpos;
	private float 	fTotalDistance;
	/// <summary>
	/// Set once the speed falls below 10; only in this phase can a change of centre card stop the
	/// scroll.
	/// </summary>
	private bool	m_bRevision;
	/// <summary>
	/// Picked at random for each spin. When false, the slowdown turns into acceleration in the
	/// revision phase; when true, the speed keeps falling past zero and the strip reverses.
	/// </summary>
	private bool	m_bBackward;
	private bool	m_bEndEffect;
	private float	fEndEffectTime = 1;
	private float	fEffectTime;
    public  float   fViewOnoffTime = 0.05f;
	
	private float	fEffectCurEndTime;
	private bool	bChance;
	private int		nTargetCard;
	private GameObject m_objResult;
	
	/// <summary>
	/// RoulettePlay sets this to the fixed step, so the offline simulation and the FixedUpdate run
	/// move the strip by identical amounts.
	/// </summary>
	private float	m_fDeltaTime = 0.016666668f;
	private bool 	bSuperRoulette = true;
	
	private bool bFlip 			= false;
	
	private bool bEndFrameEffect = false;
	
	
	public void EndEffect()
	{
		// EndEffect is called from FixedUpdate, where Time.deltaTime gives the fixed step.
		fEffectCurEndTime += Time.deltaTime;
		fEffectTime += Time.deltaTime;
		
		if( fEffectCurEndTime <= fEndEffectTime )
		{
			// With the defaults of a 0.05 s toggle and a 1 s total, the effect flips about 20
			// times.
			if(fEffectTime >= fViewOnoffTime)
			{
				if( m_objEffect.activeSelf == true )
				{
					m_objEffect.SetActive(false);
				}
				else
				{
					m_objEffect.SetActive(true);
				}
				
				fEffectTime = 0;
			}
		}
		else
		{
			bEndFrameEffect = false;
			m_bEndEffect = false;
			bFlip 		 = false;
			// Leaves the effect visible whatever state the last toggle left it in.
			m_objEffect.SetActive(true);
			MBGamePlayManager.Instance().m_bOtherRoulette = true;
			if( MBTutorialManager.Instance().IsIngameTutorial == true )
			{
				if( MBTutorialManager.Instance().IsIngameTutorial)
					MBGamePlayManager.Instance().AddGameTutorialAction(MB_GAME_ACTION.OPEN_CARD_INFO);
			}
			
			if( MBGamePlayManager.Instance().m_eRouletteType == MB_ROULETTE_TYPE.SIMPLE )
			{
				DestoryObj();
			}
		}
	}
	
	
	//팝업 숨김
	public void DestoryObj()
	{
		gameObject.SetActive(false);
	}
	
	//스크롤 시작
	private void RoulettePlay()
	{
		m_fDeltaTime = Time.fixedDeltaTime;
		
		// SimulationScrollMove puts the strip back here after each try, so every try and the live
		// run start from the same place.
		vDefaultPos = m_ObjScrollBuild.transform.localPosition;
		
		//가는 방향
		m_bBackward = (UnityEngine.Random.Range( 0,2 ) == 0 ? false : true);
		
		//특정 인덱스 골라서 스크롤 속도 보정
		m_fSpeedMiniRouletteBegin = SimulationScrollMove(425, nTargetCard);
		
		m_fSpeedMiniRoulette = m_fSpeedMiniRouletteBegin;
		m_nIndexSelect = -1;
		
		m_bRevision = false;
		bScrollStart = true;
	}
	
	private void CharaterCardMoveEnd()
	{
		if(bSuperRoulette == true )
		{
			MBSoundManager.Instance().PlayOneShot("roulett_1_chance_bell", 1.0f );
			m_objFrameEffect.SetActive(true);
			
			// The callback both hides the frame effect and starts the scroll, so in festival mode
			// scrolling begins only after this one-second delay.
			MBGlobal.Instance().DelayFunc(1.0f, () => 
			{
				m_objFrameEffect.SetActive(false);
				RoulettePlay();
			});
		}
		else
		{
			RoulettePlay();
		}
	}
	
	//Active되는 카운트의 숫자, 멈출 타겟 카드, 멈출 시간(사용 안 함)
	public void ScrollBuildingSet( int _actveCount = 5, int _selectNum = 4, float _fStopTime = 1.5f, bool bFestival = false, bool _bChance = false)
	{
		// bFestival drives both the bonus styling and the choice of layout child.
		bSuperRoulette = bFestival;
		
		m_objFrameEffect.SetActive(false);
		
		fEffectTime = 0;
		fEffectCurEndTime = 0;
		m_fDeltaTime = 0.016666668f;
		
		
		if( bSuperRoulette == true )
		{
			m_objFrame.transform.GetComponent<UISprite>().spriteName = "balloon_bonus";
			m_objFrameArrow.transform.GetComponent<UISprite>().color = new Color( 211.0f/255, 145.0f/255, 55.0f/255, 1.0f );
		}
		else
		{
			m_objFrame.transform.GetComponent<UISprite>().spriteName = "balloon";
			m_objFrameArrow.transform.GetComponent<UISprite>().color = new Color( 137.0f/255, 138.0f/255, 138.0f/255, 1.0f );
		}
		
		nTargetCard 		= _selectNum;
		bChance = _bChance;
		GameObject objNormal = null;
		
		if(bFestival)
		{
			// Child 1 is the festival layout and child 0 the normal one; in either, children 0, 1
			// and 2 are the strip, the select marker and the blink effect.
			objNormal = gameObject.transform.GetChild(1).gameObject;
			gameObject.transform.GetChild(0).gameObject.SetActive(false);
		}
		else
		{
			objNormal = gameObject.transform.GetChild(0).gameObject;
			gameObject.transform.GetChild(1).gameObject.SetActive(false);
		}
		objNormal.SetActive(true);
		m_ObjScrollBuild = objNormal.transform.GetChild(0).gameObject;
		m_objSelect = objNormal.transform.GetChild(1).gameObject;
		m_objEffect = objNormal.transform.GetChild(2).gameObject;
		
		m_objEffect.SetActive(false);
		nActiveCount 		= _actveCount;
		// The UIGrid cell width drives all the index maths, while the cards are placed 112 apart.
		fGridWidth = m_ObjScrollBuild.GetComponent<UIGrid>().cellWidth;
		
		//카드 리스트를 돌면서 갯수 맞춰서 없앰.
		for( int j = 0 ; j < m_ObjScrollBuild.transform.childCount; ++j )
		{   
			GameObject listobj = null;
			
			listobj = m_ObjScrollBuild.transform.GetChild( j ).gameObject;
			
			if( j >= nActiveCount && listobj != null )
			{
				listobj.SetActive(false);
			}
			else if( listobj != null )
			{
				listobj.SetActive(true);
			}
			// For example, card 3 sits at x = 336.
			float fWidth = j * 112;
			
			if(listobj != null )
				listobj.transform.localPosition = new Vector3(fWidth, 0, 0);
		}
		
		float fYTrans = 340;
		if(MBGamePlayManager.Instance().m_eRouletteType == MB_ROULETTE_TYPE.SIMPLE)
		{
			// Clamps x to ±830 and raises y by 340 times the board scale, capped at 453.29; the
			// scale tween's oncomplete starts the roulette after 0.3 s.
			iTween.MoveTo(gameObject, iTween.Hash( "x", Mathf.Min(830,Mathf.Max(-830,transform.localPosition.x)), "y", Mathf.Min(453.29f,transform.localPosition.y+fYTrans*MBGamePlayManager.Instance().GetBoardResizedScale()), "time", CARD_MOVE_UP_UPTIME, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
			iTween.ScaleTo(gameObject, iTween.Hash( "scale", Vector3.one, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "CharaterCardMoveEnd", "time", CARD_MOVE_UP_UPTIME));
		}
		else
		{
			CharaterCardMoveEnd();
		}
	}
	
	bool ChangePosition( bool bSimulation )
	{
		Transform transScroll = m_ObjScrollBuild.transform;
		
		int indexSoldier_firstTrue = -1;
		int indexSoldier_lastTrue   = -1;
		for(int i = 0; i < transScroll.childCount; i++)
		{
			GameObject objSoldier = transScroll.GetChild(i).gameObject;
			if(objSoldier.activeSelf == true)
			{
				if(indexSoldier_firstTrue == -1)
					indexSoldier_firstTrue = i;
				indexSoldier_lastTrue = i;
			}
		}
		
		// The span from the first to the last active card, which also counts any inactive cards
		// between them.
		int nActiveCount_Soldier = (indexSoldier_lastTrue - indexSoldier_firstTrue) + 1;
		
		// With fewer than three cards, no change of centre card is ever reported.
		if(nActiveCount_Soldier < 3)
			return false;
		
		//중심에 있는 카드 미리 계산
		Vector3 pos = transScroll.localPosition;
		// Adding the count keeps the result non-negative for C#'s signed %: n = 5 and -x/w = -2.3
		// give -2 % 5 + 5 = 3.
		int nNumber_Center = (int)(-pos.x/fGridWidth) % nActiveCount_Soldier + nActiveCount_Soldier;
		int indexSoldier_Center = indexSoldier_firstTrue + (nNumber_Center % nActiveCount_Soldier);
		
		//위치 보존 코드
		if(bSimulation == false)
		{
			float fXpos_Center = transScroll.GetChild(indexSoldier_Center).localPosition.x;
			// Repositions the two neighbours on each side of the centre card so the strip looks
			// endless; slot 2 is the centre and stays put. With three cards the outer slots would
			// take the inner neighbours' cards, so only the inner ones are placed.
			for(int i = 0;  i < 5;  i++)
			{
				if(i == 2)	continue;
				if(Mathf.Abs(i-2) * 2 > nActiveCount_Soldier)	continue;
				
				int indexSoldier = indexSoldier_firstTrue + ((nNumber_Center - 2 + i) % nActiveCount_Soldier);
				
				Transform transSoldier = transScroll.GetChild(indexSoldier);
				Vector3 posTemp = transSoldier.localPosition;
				posTemp.x = fXpos_Center + (i-2) * fGridWidth;
				transSoldier.localPosition = posTemp;
			}
		}
		
		// The index is made relative to the first active card before it is compared.
		indexSoldier_Center = nNumber_Center % nActiveCount_Soldier;
		if(m_nIndexSelect == -1)
		{
			m_nIndexSelect = indexSoldier_Center;
			return false;
		}
		
		if(m_nIndexSelect != indexSoldier_Center)
		{
			m_nIndexSelect = indexSoldier_Center;
			return true;
		}
		
		return false;
	}
	
	bool ScrollMove( bool bSimulation = false )
	{
		Transform transScroll = m_ObjScrollBuild.transform;
		
		Vector3 pos = transScroll.localPosition;
		// This is w/2 when a card is exactly centred (-x a multiple of w) and 0 halfway between
		// cards.
		int nDist_Center = (int)(-pos.x + fGridWidth*0.5f) % (int)fGridWidth;
		
		
		float fSpeedFactor = Mathf.Sin(nDist_Center/fGridWidth*Mathf.PI);
		// sin² runs from 0 between cards to 1 at a centred card.
		fSpeedFactor *= fSpeedFactor;
		
		if(m_fSpeedMiniRoulette < 10 && m_bRevision == false)
		{
			m_bRevision = true;
		}
		
		//슪도 감소 기본값 세팅
		float fDynamicAccel = -180;
		float fFactorPower = 0.2f;
		
		//슪도 감소 보정
		if( m_bRevision == true && m_bBackward == false )
			fDynamicAccel *= -1;		//부호 변경
		if(m_bRevision == true)
			fFactorPower *= 0.6f;		//슪도 감소폭 대폭 감축
		
		// At 60 steps a second the speed drops by 3 per step, so from 425 it takes about 139 steps
		// to fall below 10.
		m_fSpeedMiniRoulette += fDynamicAccel * m_fDeltaTime;
		
		// The bracket runs from -0.3 to 0.7, so velocity swings between 0.94 and 1.14 of the speed
		// (0.964 to 1.084 in revision): the strip slows between cards and surges as one centres.
		float fParabola = m_fSpeedMiniRoulette * fFactorPower * (fSpeedFactor * fSpeedFactor - 0.3f) ;
		
		float fAxisVelocity = m_fSpeedMiniRoulette + fParabola;
		
		pos.x -= m_fDeltaTime * fAxisVelocity;
		transScroll.localPosition = pos;
		
		bool bRegressionTest = ChangePosition( bSimulation );
		// The strip stops at the first centre change after revision begins; a simulated run
		// instead returns true and leaves the scroll flags alone.
		if( m_bRevision == true && bRegressionTest )
		{
			if( bSimulation == true)
				return true;
			
			bScrollStart = false;
			m_bEndEffect = true;
		}
		return false;
	}
	
	private float SimulationScrollMove(float fSpeedDefault, int nIndexCard)
	{
		// Each failed try adds 17 to the speed; starting from 425, if all 500 tries miss, 425 +
		// 500 × 17 = 8925 is returned.
		float fSpeedCur = fSpeedDefault;
		
		//시뮬레이션 반복
		for(int k = 0; k < 500; k++)
		{
			m_nIndexSelect = -1;
			m_bRevision = false;
			m_fSpeedMiniRoulette = fSpeedCur;
			
			while(ScrollMove(true) == false);
			
			int indexCardCurrent = GetCurrentIndex();
			
			
			m_ObjScrollBuild.transform.localPosition = vDefaultPos;
			if(indexCardCurrent == nIndexCard)
				break;
			
			fSpeedCur += 17;
		}
		return fSpeedCur;
	}
	
	//현재 인덱스 반환
	private int GetCurrentIndex()
	{
		Transform transScroll = m_ObjScrollBuild.transform;

		Vector3 pos = transScroll.localPosition;

		// The half-cell offset rounds to the nearest card: with w = 112 and x = -300, (300 + 56) /
		// 112 truncates to 3, and 3 % 5 + 5 = 8 gives index 3.
		int nNumber_Center = (int)((-pos.x + fGridWidth*0.5f) / fGridWidth) % nActiveCount + nActiveCount;
		int indexSoldier_Center = nNumber_Center % nActiveCount;

		return indexSoldier_Center;
	}
	
	private void RemoveChanceCard()
	{
		m_objResult.transform.Find("Back").gameObject.SetActive(false);
		m_objResult.transform.Find("Back_Effect").gameObject.SetActive(false);
	}
	
	private void FixedUpdate()
	{
		if( bScrollStart )
		{
			ScrollMove( false );
		}
		
		if( m_bEndEffect == true)
		{
			if( bEndFrameEffect == false )
			{
				// bEndFrameEffect keeps the bell to one play per stop.
				if( bSuperRoulette == true || bChance == true )
				{
					MBSoundManager.Instance().PlayOneShot("roulett_1_chance_bell", 1.0f );
					bEndFrameEffect = true;
				}  
			}
			
			m_objSelect.SetActive(false);
			// bFlip starts the flip only once; the flipped card is the first active card plus
			// nTargetCard.
			if( bFlip == false && bChance )
			{
				Transform transScroll = m_ObjScrollBuild.transform;
				
				bFlip = true;
				int indexSoldier_firstTrue = -1;
				
				for(int i = 0; i < transScroll.childCount; i++)
				{
					GameObject objSoldier = transScroll.GetChild(i).gameObject;
					if(objSoldier.activeSelf == true)
					{
						indexSoldier_firstTrue = i;
						break;
					}
				}
				
				GameObject childObj = transScroll.GetChild(indexSoldier_firstTrue + nTargetCard).gameObject;
				m_objResult = transScroll.GetChild(indexSoldier_firstTrue + nTargetCard).gameObject;
				UITexture backImage = m_objResult.transform.Find("Back").GetComponent<UITexture>();
				UITexture backEffectImage = m_objResult.transform.Find("Back_Effect").GetComponent<UITexture>();
				// The backface-culling shader hides the card back once the card turns away.
				backImage.shader = Shader.Find("Unlit/Transparent Colored backfaceculling");
				backEffectImage.shader = Shader.Find("Unlit/Transparent Colored backfaceculling");
				// The turn takes fEndEffectTime/6, about 0.17 s, after which RemoveChanceCard
				// hides both back textures.
				iTween.RotateTo( childObj.transform.gameObject, iTween.Hash( "y", 180, "islocal", true, "easetype", iTween.EaseType.linear, "time", fEndEffectTime/6f, "oncompletetarget", this.gameObject, "oncomplete", "RemoveChanceCard" ) );
			}
			
			EndEffect();
		}
	}
}
