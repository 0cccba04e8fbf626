/*
 * Displays a drawn building card on the board UI, fans out copies of it for multi-count cards, and
 * animates the card away before handing control back to the game play manager. SetCard must run
 * first: it stores the land, chessman and grade and, through SetCurrentCard, binds the card
 * object, its Back child and a freshly loaded front frame. ShowUICard then computes the clone
 * count; CloneCardMake and CloneAction rotate and layer the copies before ShowCurrentUICard and
 * ShowUIEnd build on the land. CardMoveEnd scales everything to zero, and CardDisappearEnd undoes
 * the depth and rotation changes and restores game state. ShowAnotherCard is a separate tutorial
 * path whose bonus or super card flip Update drives frame by frame.
 */
using UnityEngine;
using System;

public class MBCardUI : MonoBehaviour
{
	public Shader m_GrayShader;	// 명함 회색 이미지 처리용 쉐이더
	public Shader m_NormalShader;	// 명함 일반 이미지 처리용 쉐이더

	public GameObject m_ObjCard;	// 명함 UI 바인딩 오브젝트
	public GameObject[] m_CloneCard;	// 멀티 발동일때 사용되는 명함 UI 바인딩 오브젝트
    GameObject m_ObjCardCurrent;	// 명함 UI 바인딩 오브젝트(외부 참조용)
    MBInfoCard m_CardInfoCurrent;	// 명함 정보 바인딩 객체(외부 참조용)

	GameObject m_ObjElementBack;	// 명함 뒷면
	GameObject m_ObjElementFront;	// 명함 앞면

	MB_CHESSMAN m_eCurChessManOrder;	// 명함을 가져간 청년
	MB_CARD_GRADE e_BuildLv;			// 명함의 빌딩 레벨
	int n_LandId;				// 명함을 보고 건물을 올릴 때 사용되는 땅의 번호

    /// <summary>
    /// Number of copies beyond the shown card, set in ShowUICard from the multi count and cleared
    /// at the end of CardMoveEnd.
    /// </summary>
    int nCloneCardCount;   //클론 카운트
    /// <summary>
    /// When positive, Update adds frame time to fPuzzleDelayTimer until it reaches this value, then
    /// finishes the current action and zeroes both; CardMoveEnd arms it for building parts.
    /// </summary>
    float fShowPuzzleEffectTime;
    float fPuzzleDelayTimer;
    
    /// <summary>
    /// Base Z angle chosen in CloneCardMake from the clone count; the main card's pivot turns to it
    /// and each clone fans out from it in 4 degree steps.
    /// </summary>
    float fDefaultRotateZ;

    /// <summary>
    /// One empty pivot per clone, reallocated by CloneAction; each clone is parented to its pivot
    /// so rotating the pivot swings the clone, and CloneDestory removes the pivot together with its
    /// clone.
    /// </summary>
    GameObject[] card_center;


	public MBInfoCard		GetCurrentCardInfo()	{	return m_CardInfoCurrent;	}

	/// <summary>
	/// Registers this component with the game play manager and replaces any inspector-assigned
	/// clone array with 30 empty slots, so CloneAction can store up to 30 clones.
	/// </summary>
	void Awake()
	{
        m_ObjCardCurrent = null;
		MBGamePlayManager.Instance().m_objCardUi = this;
        m_CloneCard = new GameObject[30];
	}

	/// <summary>
	/// 특수 카드(보너스/슈퍼, 프렌드, 무료) 여부
	/// </summary>
	bool	IsSpecialCard()
	{
		return m_CardInfoCurrent != null && (MBUtil.IsBonusANDSuperCard(m_CardInfoCurrent) || m_CardInfoCurrent.m_blnFriendCard || MBUtil.IsFreeCard(m_CardInfoCurrent));
	}

	/// <summary>
	/// 현재 명함 설정
	/// </summary>
	void	SetCurrentCard(MBCard srcCard, MBInfoCard srcCardInfo)
	{
		m_CardInfoCurrent = srcCardInfo;
        m_ObjCardCurrent = m_ObjCard;

		// Looks for a child named exactly Back; if there is none, m_ObjElementBack keeps whatever
		// it held before.
		for(int i=0; i<m_ObjCardCurrent.transform.childCount; i++)
		{
			if(m_ObjCardCurrent.transform.GetChild(i).name.Equals("Back"))
			{
				m_ObjElementBack = m_ObjCardCurrent.transform.GetChild(i).gameObject;
			}
		}

		// Loads a new front frame under the card object each time a card is set, and zeroes its
		// local rotation.
		m_ObjElementFront = MBUtil.LoadCardPrefab<MBCardFrame2>(m_ObjCardCurrent, true, 20, 0);
		
		m_ObjElementFront.transform.localRotation = Quaternion.Euler(0, 0, 0);


        MBCardFrame2 frame2 = m_ObjElementFront.GetComponent<MBCardFrame2>();
        frame2.SetCard(srcCardInfo, 20, false, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, false);
        frame2.SetRouletteCardSet(srcCardInfo);
        frame2.RemoveLevel();


        // Free cards replace the grade-based frame image with the NULL grade image.
        if ((null != srcCardInfo) && MBUtil.IsFreeCard(srcCardInfo))
		{
			frame2.SetFrameImage(MB_CARD_GRADE.NULL);
		}

		frame2.SetMultyTag(srcCardInfo.m_nMultyCount, true);

		// Leaves the card object active, disables the back texture and shows the front, so a newly
		// set card shows its face.
		SetOtherEnableFalse();
		EnableBefore(false);
		EnableInfo(true);
	}

	/// <summary>
	/// 프렌드 이벤트 관련 정보 갱신
	/// </summary>
	/// <param name="go"></param>
	/// <param name="emGrade"></param>
	void	SetFriendInfo(GameObject go, MB_CARD_GRADE emGrade)
	{
		go.SetActive(true);

		// Uses the chessman order recorded by SetCard, so this must run after SetCard.
		MBChessMan srcChessMan = MBChessManManager.Instance().GetChessManByOrder(m_eCurChessManOrder);

		MBUtil.SetFriendCard(go, emGrade, srcChessMan.m_strFriendNickName, srcChessMan.m_strFriendURL);
	}

	/// <summary>
	/// 사용한 명함 이외엔 다 false
	/// </summary>
	public void SetOtherEnableFalse()
	{
        // m_ObjCard is active only while it is the current card; right after SetCurrentCard the
        // two are the same object, so this call activates it.
        Enable(m_ObjCard, m_ObjCard == m_ObjCardCurrent);
	}

    /// <summary>
    /// Hides the current card if it is active, and does nothing before any card is set;
    /// CardDisappearEnd calls it outside the tutorial.
    /// </summary>
    public void SetCurrentEnableFalse()
    {
        if (m_ObjCardCurrent != null)
        {
            if (m_ObjCardCurrent.activeSelf == true)
            {
                Enable(m_ObjCardCurrent, false);
            }
        }
    }

    /// <summary>
	/// srcObj 활성상태가 src와 다르다면 src로 설정
	/// null 체크 추가
	/// </summary>
    public void Enable(GameObject srcObj, bool bln_Src)
    {
        if (srcObj == null)
        {
            return;
        }
		if (srcObj.activeSelf != bln_Src)
        {
			srcObj.SetActive(bln_Src);
        }
    }

	/// <summary>
	/// Toggles only the back's UITexture component, not the back GameObject, and does nothing until
	/// a card has been set.
	/// </summary>
	public void EnableBefore(bool bln_Src)
	{
		if(m_ObjCardCurrent == null)
		{
			return;
		}

		if(m_ObjElementBack.GetComponent<UITexture>().enabled != bln_Src)
		{
			m_ObjElementBack.GetComponent<UITexture>().enabled = bln_Src;
		}
	}

	/// <summary>
	/// Toggles the front GameObject's active state; it does nothing until a card has been set.
	/// </summary>
	public void EnableInfo(bool bln_Src)
	{
		if(m_ObjCardCurrent == null)
		{
			return;
		}

		if(m_ObjElementFront.activeSelf != bln_Src)
		{
			m_ObjElementFront.SetActive(bln_Src);
		}
	}

	/// <summary>
	/// 카드 결과 상태로 변경
	/// </summary>
	void	SetGameStateCardResult()
	{
		// Reached by name from FlipComplete's tween and from Invoke in ShowAnotherCard, and called
		// directly when the chance flip ends.
		MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.CARD_RESULT, MB_GAME_ACTION.NONE);
	}

	/// <summary>
	/// Drives two independent timers: the building-parts delay armed in CardMoveEnd and the
	/// chance-card flip started by ShowAnotherCard.
	/// </summary>
	void	Update()
	{
		if(fShowPuzzleEffectTime > 0.0f)
		{
			fPuzzleDelayTimer += Time.deltaTime;

			if(fPuzzleDelayTimer >= fShowPuzzleEffectTime)
			{
				if(MBGamePlayManager.Instance().m_CurAction != null)
				{
					MBGamePlayManager.Instance().m_CurAction.ActionFinished(MBGamePlayManager.Instance().m_CurAction.e_Type, string.Empty);
				}

				fShowPuzzleEffectTime = 0.0f;
				fPuzzleDelayTimer = 0.0f;
			}
		}

		if(bChanceAction)
		{
			UpdateChanceCardEffect();
		}
	}

    void ShowEffect()
    {
        // The effect loads only when it is not the local player's turn, so the turn flag passed
        // along is false here.
        if (MBGamePlayManager.Instance().IsMyTurn() == false)
        {
            MBUtil.LoadCardEffect(m_CardInfoCurrent, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, MBGamePlayManager.Instance().IsMyTurn());
        }
    }

    /// <summary>
    /// Entry point after cloning: it plays the put sound and shows the effect, then ShowUIEnd
    /// builds on the land and schedules the card's exit.
    /// </summary>
    public void ShowCurrentUICard()
    {
		MBSoundManager.Instance().PlayOneShot("put_card", 1.0f);

        ShowEffect();
        ShowUIEnd();
    }

    void LevelupEventTutorialCheck()
    {
        if(null != MBGamePlayManager.Instance().m_objTutorialManager)
        {
            // Passes ShowUIEnd as the callback for the tutorial manager to run.
            MBGamePlayManager.Instance().m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.LEVELUP, ShowUIEnd, true);
        }
    }

	/// <summary>
	/// <para> 카드 출력 종료 처리. 잠시 후 카드 이동 종료 </para>
	/// </summary>
    void ShowUIEnd()
    {
        if (m_ObjCardCurrent == null)
        {
            return;
        }

        // Builds on the land recorded by SetCard, for the current chessman's order.
        MBLand srcLand = MBLandManager.Instance().GetLandById(n_LandId);
        srcLand.SimpleRouletteBuilding(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order);

		// The current action is finished here only outside the in-game tutorial.
		if (!MBTutorialManager.Instance().IsIngameTutorial&&
			MBGamePlayManager.Instance().m_CurAction != null)
        {
            MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.NONE, string.Empty);
        }

		if(MBUtil.IsBonusANDSuperCard(m_CardInfoCurrent))
		{
			MBSoundManager.Instance().PlayOneShot("get_chancecard4", 1.0f);
		}

        float delayToDisappear = 0.5f;

		// CardMoveEnd runs by name through MonoBehaviour.Invoke, so the card stays on screen for
		// 0.5 seconds before it shrinks.
		Invoke("CardMoveEnd", delayToDisappear);
    }

	/// <summary>
	/// 오브젝트와 하위 오브젝트의 위젯 depth 변경
	/// </summary>
	public void SetCardDepth(GameObject obj_Src, int n_SrcDepth)
	{
		if(obj_Src == null)
		{
			return;
		}

		// Adds the offset to every UIWidget in the subtree, recursively; adding +n and later -n
		// restores the original depths, as CloneCardMake and CardDisappearEnd do with 400.
		UIWidget widget = obj_Src.GetComponent<UIWidget>();
		if(widget != null)
		{
			widget.depth += n_SrcDepth;
		}

		for(int i = 0; i < obj_Src.transform.childCount; i++)
		{
			SetCardDepth(obj_Src.transform.GetChild(i).gameObject, n_SrcDepth);
		}
	}

	/// <summary>
	/// 카드 1장 출력
	/// </summary>
	/// <param name="srcCardInfo">출력할 명함</param>
	public void SetCard(int n_SrcLandId, MB_CHESSMAN e_ChessMan, MBInfoCard srcCardInfo, bool bCardLvUp = false, byte byAddExpvValue = 0, double preBasePrice = 0)
	{
		// Returns without changing any state if the info or its card is null, so the previous card
		// stays current.
		if (srcCardInfo == null)
		{
			return;
		}

        MBCard currentcard = srcCardInfo.GetCard();
        if (currentcard == null)
        {
            return;
        }

		e_BuildLv		= currentcard.m_eGrade;
		m_eCurChessManOrder	= e_ChessMan;
		n_LandId		= n_SrcLandId;

		SetCurrentCard(currentcard, srcCardInfo);
		
		// Starts the card 1200 units below its parent's origin; ShowUICard moves it to the origin
		// only on the local player's turn.
		m_ObjCardCurrent.transform.localPosition = new Vector3(0, -1200, 0);
	}

	/// <summary>
	/// 클론 카드 제거
	/// </summary>
	/// <param name="_obj">제거할 대상 객체</param>
    void SetCloneRemove(GameObject _obj)
    {
        // iTween completion callback that receives a Multy_Tag object and hides it once the fan
        // rotation ends.
        _obj.SetActive(false);
    }

	/// <summary>
	/// 클론카드 액션전용 메서드
	/// </summary>
    void CloneAction()
    {
		// card_center is reallocated only when there are clones; with zero clones the loop below
		// does nothing.
		if (nCloneCardCount > 0)
		{
			card_center = new GameObject[nCloneCardCount];
		}

		if(MBGamePlayManager.Instance().m_SelectRouletteCard != null)
		{
			MBGamePlayManager.Instance().m_SelectRouletteCard.HideCard();
		}
        
		// Panel depth ceiling: the main InfoFrame gets 60, and clone i gets 59 - i on its own
		// panel and 58 - i on its InfoFrame, so earlier clones draw above later ones; clone 1, for
		// example, uses 58 and 57.
		int _nMaxDepth = 60;

        for (int i = 0; i < m_ObjCardCurrent.transform.childCount; i++)
        {
            if (m_ObjCardCurrent.transform.GetChild(i).name.Contains("Building_Card_00_0614"))
			{
				m_ObjCardCurrent.transform.GetChild(i).Find("InfoFrame").GetComponent<UIPanel>().depth = _nMaxDepth;
            }
        }
		
        for (int i = 0; i < nCloneCardCount; i++)
        {
            // The pivot sits 700 below under this object's grandparent and the clone sits 700
            // above inside it, so at unit scale the clone starts at the grandparent's origin and
            // rotates about a point 700 below.
            card_center[i] = new GameObject(string.Format("cloneCard{0}", i));
			card_center[i].transform.parent = transform.parent.parent;
			card_center[i].transform.localScale = Vector3.one;
			card_center[i].transform.localPosition = new Vector3(0, -700, 0);

			// Instantiate copies the current card as it is now, including the +400 depth offset
			// that CloneCardMake already applied.
			m_CloneCard[i] = Instantiate(m_ObjCardCurrent);
            m_CloneCard[i].transform.parent = card_center[i].transform;
			m_CloneCard[i].transform.name = string.Format("cloneCard{0}", i);
			m_CloneCard[i].AddComponent<UIPanel>();
            m_CloneCard[i].GetComponent<UIPanel>().depth = _nMaxDepth - i - 1;
			m_CloneCard[i].transform.localPosition = new Vector3(0, 700, 0);
			m_CloneCard[i].transform.localScale = Vector3.one;
			m_CloneCard[i].transform.localRotation = Quaternion.Euler(0,0,0);

			for(int j = 0; j < m_CloneCard[i].transform.childCount; j++)
			{
				if(m_CloneCard[i].transform.GetChild(j).name.Contains("Building_Card_00_0614"))
				{
					m_CloneCard[i].transform.GetChild(j).gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
					m_CloneCard[i].transform.GetChild(j).Find("InfoFrame").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);

					m_CloneCard[i].transform.GetChild(j).Find("InfoFrame").GetComponent<UIPanel>().depth = _nMaxDepth - i - 2;
					m_CloneCard[i].transform.GetChild(j).Find("InfoFrame").Find("Multy_Tag").gameObject.SetActive(true);
				}
			}


            // Together with the copied +400, clone 0 ends at the original depths and clone 1 at
            // 400 below them, and so on, which keeps every clone under the main card.
            SetCardDepth(m_CloneCard[i], -400 * (i+1));
			Vector3 tempPos = m_CloneCard[i].transform.localPosition;

			// Turns clone i's pivot to -4*(i+1) plus the base angle; with three clones and base 8
			// they land at 4, 0 and -4 while the main card sits at 8.
			iTween.RotateTo(card_center[i], iTween.Hash(
				"rotation", new Vector3(0, 0, -4 * (i+1) + fDefaultRotateZ),
				"islocal", true,
				"easetype", iTween.EaseType.easeInCubic,
				"time", 0.1f,
				"oncomplete", "SetCloneRemove",
				"oncompletetarget", gameObject,
				"oncompleteparams", m_CloneCard[i].transform.Find("Building_Card_00_0614").Find("InfoFrame").Find("Multy_Tag").gameObject
			));
        }

        // In the tutorial only the tutorial index advances; otherwise the card moves on to
        // ShowCurrentUICard.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            MBGamePlayManager.Instance().SetNextTutorialIndex(0);
        }
        else
        {
            ShowCurrentUICard();
        }

    }

    void CloneCardMake()
    {
        // The base angle grows with the clone count: 0 for one, 4 for two, 8 for three to five, 12
        // otherwise; zero also falls to the default, but then no rotation uses it.
        switch(nCloneCardCount)
        {
            case 1: 
                fDefaultRotateZ = 0f;
                break;
            case 2:
                fDefaultRotateZ = 4f;
                break;
            case 3:
                fDefaultRotateZ = 8f;
                break;
            case 4:
                fDefaultRotateZ = 8f;
                break;
            case 5:
                fDefaultRotateZ = 8f;
                break;
            default:
                fDefaultRotateZ = 12f;
                break;
        }

        // Raises the main card's widgets by 400 before cloning, and CardDisappearEnd subtracts the
        // 400 again.
        SetCardDepth(m_ObjCardCurrent, 400);

        if(nCloneCardCount > 0)
        {
            // Rotates the card's grandparent to the base angle over 0.2 s after a 0.19 s delay,
            // then hides the main card's Multy_Tag.
            iTween.RotateTo(m_ObjCardCurrent.transform.parent.parent.gameObject, iTween.Hash(
				"delay", 0.19f,
				"rotation", new Vector3(0, 0, fDefaultRotateZ),
				"islocal", true,
				"easetype", iTween.EaseType.easeInCubic,
				"time", 0.2f,
				"oncomplete", "SetCloneRemove",
				"oncompletetarget", gameObject,
				"oncompleteparams", m_ObjCardCurrent.transform.Find("Building_Card_00_0614").Find("InfoFrame").Find("Multy_Tag").gameObject 
			));

            // After 0.4 s, just past the rotation's end at 0.39 s, stops any tween on the card
            // object and builds the clones.
            MBGlobal.Instance().DelayFunc(0.4f, () =>
            {
                iTween.Stop(m_ObjCardCurrent);
                CloneAction();
            });
            
        }
        else
        {
            // With no clones, CloneAction only hides the roulette card, sets the InfoFrame depth
            // and continues.
            CloneAction();
        }
    }



	/// <summary>
	/// Chance flip state, set by ShowAnotherCard for bonus or super cards and polled by Update each
	/// frame.
	/// </summary>
	bool bChanceAction = false;
    /// <summary>
    /// The flip lasts as long as the MoveTo in ShowAnotherCard, SELECT_ANOTHER_CARD_SHOW minus 0.2
    /// seconds.
    /// </summary>
    float fChanceDuration = MBConst.SELECT_ANOTHER_CARD_SHOW - 0.2f;
	float fChanceTime;
	
	void	UpdateChanceCardEffect()
	{
		// Rotates the card about Y linearly over duration D: at D/4 it is 45, at D/2 the second
		// branch gives 180*0.5 = 90, at 3D/4 it is 135; past D it holds 180, stops the flip,
		// enters the card result state and hides the back.
		fChanceTime += Time.deltaTime;

		float fEffectRot = 0;

		if(fChanceTime < fChanceDuration/2.0f)
		{
			fEffectRot = 90 * (fChanceTime / (fChanceDuration / 2.0f));
		}
		else if(fChanceTime < fChanceDuration)
		{
			fEffectRot = 180 * (fChanceTime / (fChanceDuration));
		}
		else
		{
			fEffectRot = 180;
			bChanceAction = false;
			SetGameStateCardResult();

			m_ObjElementBack.SetActive(false);
		}

		m_ObjCardCurrent.transform.localRotation = Quaternion.Euler(0, fEffectRot, 0);
	}

	void	FlipComplete()
	{
		// Turns the front back to 0 on Y in 0.1 s and enters the card result state when that ends;
		// the back is hidden and its rotation reset at once, not after the tween.
		m_ObjElementFront.SetActive(true);
		iTween.RotateTo(m_ObjElementFront, iTween.Hash(
			"y", 0,
			"islocal", true,
			"easetype", iTween.EaseType.linear,
			"time", 0.1f,
			"oncompletetarget", gameObject,
			"oncomplete", "SetGameStateCardResult"));

			m_ObjElementBack.SetActive(false);

		m_ObjElementBack.transform.localRotation = Quaternion.Euler(0, 0, 0);
	}

    public MBLand GetCardLand()
    {
        // Returns the land recorded by the last SetCard.
        MBLand mbLand = MBLandManager.Instance().GetLandById(n_LandId);
        return mbLand;   
    }

	/// <summary>
	/// 튜토리얼 상황 연출용 함수
	/// </summary>
	public void ShowAnotherCard()
	{
        if (m_ObjCardCurrent == null)
        {
            return;
        }

		// Bonus and super cards both take the chance flip path below.
		bool bSuperCard = false;
		if(MBUtil.IsBonusANDSuperCard(m_CardInfoCurrent))
		{
			bSuperCard = true;
		}
		
		m_ObjCardCurrent.transform.localScale = Vector3.one;

		Vector3 initPos			= MBGamePlayManager.Instance().GetCurrentChessMan().gameObject.transform.localPosition;
		m_ObjCardCurrent.transform.localPosition	= Vector3.zero;
		
		Vector3 tempPos			= m_ObjCardCurrent.transform.localPosition;

		float fMinus = -0.2f;		// 모션 안깨지게 살짝 타임감 줄임

		m_ObjCardCurrent.transform.localRotation	= Quaternion.identity;

		if(!bSuperCard)
		{
			// Both tweens target the zero position just assigned and differ only in easing; each
			// waits 0.3 s and then runs for SELECT_ANOTHER_CARD_SHOW - 0.2 seconds.
			iTween.MoveTo(m_ObjCardCurrent, iTween.Hash(
				"position", new Vector3(tempPos.x, tempPos.y, tempPos.z),
				"islocal", true,
				"delay", 0.3f,
				"easetype", iTween.EaseType.easeInCubic,
				"time", MBConst.SELECT_ANOTHER_CARD_SHOW + fMinus
			));
		}
		else
		{
			iTween.MoveTo(m_ObjCardCurrent, iTween.Hash(
				"position", new Vector3(tempPos.x, tempPos.y, tempPos.z),
				"islocal", true,
				"delay", 0.3f,
				"easetype", iTween.EaseType.linear,
				"time", MBConst.SELECT_ANOTHER_CARD_SHOW + fMinus
			));
		}
		
		// 찬스 연출
		if(bSuperCard)
		{
			// The back texture loads from card/super for super cards and card/gold otherwise; the
			// front starts turned 180 on Y while Update spins the whole card.
			UITexture texBack = m_ObjElementBack.GetComponent<UITexture>();
			m_ObjElementBack.GetComponent<UITexture>().enabled = true;

			string strFilePath = "";
            if (MBUtil.IsSuperCard(m_CardInfoCurrent))
            {
                strFilePath = "card/super";
            }
            else
            {
                strFilePath = "card/gold";
            }

			MBUtil.LoadCardImgTextureBundleOrPath(texBack, strFilePath, string.Empty);
			
			bChanceAction = true;
			fChanceTime = 0.0f;

            m_ObjElementBack.SetActive(true);
            m_ObjElementBack.transform.localRotation = Quaternion.Euler(0, 0, 0);
            m_ObjElementFront.SetActive(true);
            m_ObjElementFront.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
		else if(MBUtil.IsFreeCard(m_CardInfoCurrent))
		{
            // Free and other cards show both faces and reach the card result state by timer rather
            // than through the flip.
            m_ObjElementFront.SetActive(true);
            m_ObjElementBack.SetActive(true);
			Invoke("SetGameStateCardResult", (MBConst.SELECT_ANOTHER_CARD_SHOW + fMinus));
		}
		else
		{
            m_ObjElementFront.SetActive(true);
            m_ObjElementBack.SetActive(true);
			Invoke("SetGameStateCardResult", (MBConst.SELECT_ANOTHER_CARD_SHOW + fMinus));



		}

		// Relies on the MB_CARD_GRADE ordering: grades at or above LV_3 also get a camera
		// flash.
		if((int)m_CardInfoCurrent.grade >= (int)MB_CARD_GRADE.LV_3)
		{
			// The flash fires at 0.5 s, which is 0.7 minus 0.2.
			Invoke("ShowFlash", 0.7f + fMinus);
		}
	}

	/// <summary>
	/// 카드 출력
	/// </summary>
	public void ShowUICard()
	{
        // Does nothing until SetCard has bound a card.
        if (m_ObjCardCurrent == null)
        {
            return;
        }
        
		// On the local player's turn the card is reset to its parent's origin with unit scale and
		// no rotation; in either case the card tree goes to layer 10.
		if(MBGamePlayManager.Instance().IsMyTurn())
		{
			m_ObjCardCurrent.transform.position = Vector3.zero;
			m_ObjCardCurrent.transform.localPosition = new Vector3(0, 0, 0);
			m_ObjCardCurrent.transform.localScale = Vector3.one;
			m_ObjCardCurrent.transform.rotation = Quaternion.identity;
			m_ObjCardCurrent.transform.localRotation = Quaternion.identity;

			m_ObjElementFront.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
		else
		{
			// NPC
			MBUtil.SetLayerIncludeChild(m_ObjCardCurrent, 10);
		}
		
		MBUtil.SetLayerIncludeChild(m_ObjCardCurrent, 10);

        // One card is already shown, so a multi count of 3 gives 2 clones and a count of 1 gives
        // none.
        nCloneCardCount = m_CardInfoCurrent.m_nMultyCount - 1;

        // CloneCardMake runs through DelayFunc with zero delay instead of being called inline.
        MBGlobal.Instance().DelayFunc(0.0f, () =>
        {
            CloneCardMake();
        });
	}

    /// <summary>
    /// 카메라 플레시
    /// </summary>
    void ShowFlash()
    {
        MBGamePlayManager.Instance().GetObjCameraGame().ShowWhiteCamera();
    }

    void CloneDestory(GameObject CloneObj)
    {
        // Destroys the pivot that CloneAction made for this clone, which removes the clone with
        // it.
        Destroy(CloneObj.transform.parent.gameObject);
    }

	void CardMoveEnd()
	{
        MBLand srcLand = MBLandManager.Instance().GetLandById(n_LandId);
		float fSetting = 34.5f;
		float fSetting2 = 18f;
		Vector3 _objPos = srcLand.transform.position;
		MBCameraGame objCamera = MBGamePlayManager.Instance().GetObjCameraGame();
		// Projects the land's world position into board camera screen space, then shifts it 34.5
		// right for right-facing lines or 34.5 left otherwise, plus 18 up.
		_objPos = objCamera.m_BoardCamera.WorldToScreenPoint(_objPos);

        if (srcLand.emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
        {
            _objPos.x += fSetting;
            _objPos.y += fSetting2;
        }
        else
        {
            _objPos.x -= fSetting;
            _objPos.y += fSetting2;
        }

        // Building parts are handled only for a local chessman: the count rises after 2.3 s, the
        // parts object loads, the puzzle timer is armed so Update finishes the action after
        // PARTS_DELAY_TIME, and the flag is cleared so this runs once.
        if (MBGamePlayManager.Instance().m_bBuildingParts)
		{
			MBChessMan srcChess = MBGamePlayManager.Instance().GetCurrentChessMan();
			if(srcChess.e_UserType == MB_USER_TYPE.LOCAL)
			{
				MBGlobal.Instance().DelayFunc(2.3f, () =>
				{
					MBGamePlayManager.Instance().m_SceneGame.m_nBuildPartsCount ++;

				});
				MBGamePlayManager.Instance().LoadPartsGetObject();

				fShowPuzzleEffectTime = MBConst.PARTS_DELAY_TIME;
				MBGamePlayManager.Instance().m_bBuildingParts = false;
			}
		}

		srcLand = MBLandManager.Instance().GetLandById(n_LandId);

		MBChessMan srcChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

		float moveTime = 0.1f;

		// The main card shrinks to zero in 0.1 s, then CardDisappearEnd runs.
		iTween.ScaleTo(m_ObjCardCurrent, iTween.Hash(
			"scale", Vector3.zero,
			"easetype", iTween.EaseType.easeInOutSine,
			"time", moveTime,
			"oncompletetarget", gameObject,
			"oncomplete", "CardDisappearEnd"));

		// The chessmen play BAD for this id, GOOD for non-free, hotel or basic landmark cards, and
		// BAD for any other free card.
		if (m_CardInfoCurrent.m_nId == 71021)   // 병원 체크 카드
		{
			srcChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.BAD, true, true);
			MBChessManManager.Instance().SetOtherAniState(srcChessMan.e_Order, MB_CHESSMAN_ANI_STATE.BAD, null, true);
		}
		else if (!MBUtil.IsFreeCard(m_CardInfoCurrent) || MBUtil.IsHotelCard(m_CardInfoCurrent) || MBUtil.IsBasicLandMarkCard(m_CardInfoCurrent))
		{
			srcChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.GOOD, true, true);
			MBChessManManager.Instance().SetOtherAniState(srcChessMan.e_Order, MB_CHESSMAN_ANI_STATE.GOOD, null, true);
		}
		else
		{
			srcChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.BAD, true, true);
			MBChessManManager.Instance().SetOtherAniState(srcChessMan.e_Order, MB_CHESSMAN_ANI_STATE.BAD, null, true);
		}

		// Clones shrink after a 0.2 s delay and are destroyed with their pivots; the count is
		// cleared afterwards, so this loop must run first.
		for(int i = 0; i < nCloneCardCount; i++)
		{
			iTween.ScaleTo(m_CloneCard[i], iTween.Hash(
				"scale", Vector3.zero,
				"easetype", iTween.EaseType.easeInOutSine,
				"time", moveTime,
				"oncompleteparams", m_CloneCard[i],
				"oncompletetarget", gameObject,
				"oncomplete", "CloneDestory",
				"delay", 0.2
			));
		}

		nCloneCardCount = 0;

		MBSoundManager.Instance().PlayOneShot("getout_card", 1.0f);
	}

	void	CardDisappearEnd()
	{
		// Resets the pivot that CloneCardMake rotated and removes the 400 depth offset it added.
		m_ObjCardCurrent.transform.parent.parent.localRotation = Quaternion.Euler(0, 0, 0);
		SetCardDepth(m_ObjCardCurrent, -400);

		EnableBefore(false);
		EnableInfo(false);

		// The tutorial ends with CARD_RESULT_FINISHED; otherwise the roulette state is turned off
		// and the card is hidden.
		if(MBTutorialManager.Instance().IsIngameTutorial)
		{
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.CARD_RESULT_FINISHED, MB_GAME_ACTION.NONE);
		}
        else
        {
            MBGamePlayManager.Instance().SetRouletteState(false);

            MBGamePlayManager.Instance().m_objCardUi.SetCurrentEnableFalse();
        }
	}
}
