/*
 * Runs a three-reel card roulette built from NGUI widgets. DataSet caches the reel lines and their
 * card components, resets every per-reel counter, and converts each chosen card index into the
 * number of slot passes that reel makes before it stops. After a short delay, TotalSlotStart marks
 * every reel as running. Each frame, Update moves the running reels down; ChangeCardCheck counts a
 * pass at each slot boundary and moves the lowest card back to the top, while LapCheck and
 * StopCheck turn passes into laps and stop a reel at its target. Once the last reel stops, the
 * result animation plays and RoulletteEnd hides the roulette and passes control to the game play
 * manager or the tutorial. The parallel per-reel arrays, indexed 0 to 2, are the shared state, so
 * DataSet must run before the reels start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MBSimpleRoulette : MonoBehaviour {    
	/// <summary>
	/// The effect category of a stopped reel's result, produced by GetSlotCardType; it decides
	/// which frame of the card gets the hit effect.
	/// </summary>
	private enum slotCardType{
		None,
		Card,
		Multy,
		Money,
	}
	private enum MB_SlotBuyType
	{
		NO_OWNER = 0,
		OTHER_BUY,
	}
	/// <summary>
	/// Every MBSimpleCard under the three reel lines, in line order and then child order. It is
	/// built once, on demand, by SelectCardEffectOff or DataSet, and GetSimpleCard depends on this
	/// order to find a card by its position within a line.
	/// </summary>
	private List<MBSimpleCard> m_listSimpleCard = new List<MBSimpleCard>();
	private GameObject[] m_objLine;
	private GameObject m_objScrollView;
	private GameObject m_objPanel;
	public MB_SlotType m_eRouletteType;
	/// <summary>
	/// The height of one slot step: 360 for NORMAL and 120 otherwise, set in DataSet. Each pass
	/// moves a reel's target down by this amount.
	/// </summary>
	private float fDistanceHeight;
	/// <summary>
	/// The speed factor: 180 for NORMAL and 60 otherwise. It keeps the same 3:1 ratio as
	/// fDistanceHeight, so both layouts take the same time per slot.
	/// </summary>
	private float fTIme = 0f;
	public bool m_bTotalStart = false;
	private int nMuziAniType = 0;

	/// <summary>
	/// The current local y of each reel line, refreshed by ChangeCardCheck.
	/// </summary>
	private float[] m_fCurYpos = new float[3]{ 0f, 0f, 0f};
	/// <summary>
	/// The y of the next slot boundary for each reel; a pass is counted when the line's y falls to
	/// or below it.
	/// </summary>
	private float[] m_fTargetYpos = new float[3]{ 0f, 0f, 0f};

	/// <summary>
	/// True while a reel is spinning; StopCheck clears it when that reel stops, and Update only
	/// moves reels that are still set.
	/// </summary>
	private bool[] m_bRouletteStart = new bool[3]{ false, false, false };
	/// <summary>
	/// The number of cards in use on each line; it is both the lap length and the number of
	/// children that stay active and get recycled.
	/// </summary>
	private int[] nCardCount = new int[3]{ 0,0,0};
	/// <summary>
	/// Slot passes made in the current lap; LapCheck resets it to 0 when it reaches nCardCount.
	/// </summary>
	private int[] nPassCount = new int[3]{ 0,0,0};
	/// <summary>
	/// Laps completed by each reel during the current spin.
	/// </summary>
	private int[] m_nLap = new int[3]{ 0,0,0};
	/// <summary>
	/// The result card type of each reel, passed to GetSlotCardType when the reel stops.
	/// </summary>
	private int[] nCardTypeArr = new int[3]{ 0,0,0};
	/// <summary>
	/// The lap in which each reel must stop, copied from the lap input in DataSet.
	/// </summary>
	private int[] m_nSelectLap = new int[3]{ 0,0,0};
	/// <summary>
	/// The lap in which a failing reel gets its half-slot offset; it normally matches the stop lap
	/// but can be one earlier.
	/// </summary>
	private int[] m_nCancelLap = new int[3]{ 0,0,0};
	/// <summary>
	/// The pass count within m_nSelectLap at which each reel stops, derived in DataSet from the
	/// selected card index.
	/// </summary>
	private int[] m_nSelectNum = new int[3]{ 0,0,0};
	private int[] m_nCancelNum = new int[3]{ 0,0,0};
	/// <summary>
	/// The number of reels; the loops in DataSet, TotalSlotStart, StopCheck and Update use it,
	/// while the arrays are fixed at three entries.
	/// </summary>
	private int m_nRouletteCount = 3;
	/// <summary>
	/// Set once a reel's half-slot offset has been applied, so ChangeCardCheck applies it at most
	/// once per spin.
	/// </summary>
	private bool[] m_bCancelArr = new bool[3]{ false, false, false };
	/// <summary>
	/// True for a reel whose success input was false. That reel gets the half-slot offset, the
	/// avoid sound and its background, instead of a highlight.
	/// </summary>
	private bool[] m_bNotSelect = new bool[3]{ false, false, false };
	/// <summary>
	/// Per-reel flip flags, read by BonusCardAni.
	/// </summary>
	private bool[] m_bFlipArr = new bool[3]{ false, false, false };

	public bool bPlayTween = false;
	/// <summary>
	/// The index of the result card on each line, used by StopCheck to fetch the card for the hit
	/// effect. It holds the fast index when a non-super fast slot runs.
	/// </summary>
	private int[] nCardNum = new int[3]{ 0,0,0 };

	public List<GameObject> m_objSelectList = new List<GameObject>();
	private List<UISprite> m_listFrameBg = new List<UISprite>();

	public Animator m_MuziAniReady;
	public Animator m_MuziAniNormal;
	public Animator m_MuziAniGood;
	public Animator m_MuziAniBad;
	public Animator m_ConAni;

	/// <summary>
	/// On very low or low Android performance levels, this hides every animator it holds. It then
	/// nulls m_ConAni, so every later null-checked use of that animator is skipped.
	/// </summary>
	void Start(){
		if (MBGlobal.Instance ().m_MainFrame != null) {
			if (MBGlobal.Instance ().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW || MBGlobal.Instance ().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW) {
				if (m_MuziAniReady != null)
					m_MuziAniReady.gameObject.SetActive (false);
				if (m_MuziAniNormal != null)
					m_MuziAniNormal.gameObject.SetActive (false);
				if (m_MuziAniGood != null)
					m_MuziAniGood.gameObject.SetActive (false);
				if (m_MuziAniBad != null)
					m_MuziAniBad.gameObject.SetActive (false);
				if (m_ConAni != null)
					m_ConAni.gameObject.SetActive (false);
				m_ConAni = null;
			}
		}

		// These enables run at every performance level, so any animator disabled in the scene
		// starts enabled.
		if (m_MuziAniReady != null)
			m_MuziAniReady.enabled = true;
		if (m_MuziAniNormal != null)
			m_MuziAniNormal.enabled = true;
		if (m_MuziAniGood != null)
			m_MuziAniGood.enabled = true;
		if (m_MuziAniBad != null)
			m_MuziAniBad.enabled = true;
	}

	private UIPanel objMainPanel;
	/// <summary>
	/// Called with the tweened value on each update of the iTween ValueTo started in SetView. Only
	/// NORMAL roulettes fade, and the UIPanel is looked up once and cached.
	/// </summary>
	public void UpdateMainPanel(float fValue){
		if (m_eRouletteType == MB_SlotType.NORMAL) {
			if (objMainPanel == null)
				objMainPanel = base.gameObject.GetComponent<UIPanel> ();
			if (objMainPanel != null)
				objMainPanel.alpha = fValue;
		}
	}

	/// <summary>
	/// bPlayTween is set when showing and reset when hiding, so the fade-in plays once per show.
	/// UpdateMainPanel sets the alpha to the tween value.
	/// </summary>
	public void SetView(bool bVisible){
		if (m_eRouletteType == MB_SlotType.NORMAL) {
			if (bVisible) {
				if (!bPlayTween) {
					bPlayTween = true;
					iTween.ValueTo (base.gameObject, iTween.Hash (
						"from", 0.0f,
						"to", 1,
						"easetype", iTween.EaseType.easeInQuint,
						"time", 0.1f,
						"onupdate", "UpdateMainPanel"
					));
				}
			} else {
				bPlayTween = false;
				iTween.ValueTo (base.gameObject, iTween.Hash (
					"from", 1,
					"to", 0,
					"easetype", iTween.EaseType.easeInQuint,
					"time", 0.1f,
					"onupdate", "UpdateMainPanel"
				));
			}
		}
	}

	/// <summary>
	/// For each false entry, shows the NoCard child at the same index, and hides it for each true
	/// entry. Children are addressed by position, so the array must not be longer than the number
	/// of NoCard children.
	/// </summary>
	public void LandMarkCheck(bool[] _bLandMark){
		if(objNoCard == null)
			objNoCard = base.gameObject.transform.Find ("FrameShadow/NoCard").gameObject;
		for (int i = 0; i < _bLandMark.Length; i++) {
			objNoCard.transform.GetChild (i).gameObject.SetActive (false);
			if (!_bLandMark [i])
				objNoCard.transform.GetChild (i).gameObject.SetActive (true);
		}
	}

	// Layout -> Roulette
	public GameObject goLine1;
	public GameObject goLine2;
	public GameObject goLine3;
	public UILabel lbFlagName;
	public UISprite sprFlagImage;
	private Transform m_frameShadowChoiceBox;
	private Transform m_frameShadowBg;
	
	/// <summary>
	/// For NORMAL, hides all four character animators and then shows only the ready one when
	/// bVisible is true. Only the ready animator is null-checked, so the other three must be
	/// assigned whenever it is.
	/// </summary>
	private void SetViewMuzi(bool bVisible, MB_SlotType slotType){
		if (m_MuziAniReady != null) {
			if (slotType == MB_SlotType.NORMAL) {
				m_MuziAniReady.gameObject.SetActive (false);
				m_MuziAniNormal.gameObject.SetActive (false);
				m_MuziAniGood.gameObject.SetActive (false);
				m_MuziAniBad.gameObject.SetActive (false);
				m_MuziAniReady.gameObject.SetActive (bVisible);
			}
		}
	}

	/// <summary>
	/// Replaces the ready animation with a result animation chosen by nMuziAniType: 0 plays Good, 1
	/// plays Normal and 2 plays Bad. Any other value leaves no animation showing. Rebind restarts
	/// the chosen animator from its first state.
	/// </summary>
	private void PlayMuziAni(){
		if (m_MuziAniReady != null) {
			if (m_eRouletteType == MB_SlotType.NORMAL) {
				m_MuziAniReady.gameObject.SetActive (false);
				switch (nMuziAniType) {
				case 0:		// 카드 성공
					m_MuziAniGood.gameObject.SetActive (true);
					m_MuziAniGood.enabled = true;
					m_MuziAniGood.Rebind ();
					break;
				case 1:		// 무지 성공
					m_MuziAniNormal.gameObject.SetActive (true);
					m_MuziAniNormal.enabled = true;
					m_MuziAniNormal.Rebind ();
					break;
				case 2:		// 실패
					m_MuziAniBad.gameObject.SetActive (true);
					m_MuziAniBad.enabled = true;
					m_MuziAniBad.Rebind ();
					break;
				}
			}
		}
	}

	private void SelectAllOffObj(){
		for (int i = 0; i < m_objSelectList.Count; i++) {
			m_objSelectList[i].SetActive(false);
		}		
	}

	/// <summary>
	/// Turns on the select marker for reel _idx together with its parent. Once the list is
	/// non-empty, it must hold an entry for every reel index.
	/// </summary>
	private void SelectObjOn(int _idx){	
		if (m_objSelectList.Count > 0) {
			m_objSelectList[_idx].transform.parent.gameObject.SetActive(true);
			m_objSelectList[_idx].SetActive(true);
		}
	}

	/// <summary>
	/// Finds and caches the scroll view and the three reel lines, builds the card list if it is
	/// empty (tagging each card with its line through SetData), then clears the select effect on
	/// every card. DataSet repeats the same lookups, so whichever runs first builds the list.
	/// </summary>
	public void SelectCardEffectOff(){
		if(m_objScrollView == null)
			m_objScrollView = base.gameObject.transform.Find("ScrollView").gameObject;
		if(m_objLine == null)
			m_objLine = new GameObject[3];
		if (m_objLine [0] == null)
			m_objLine [0] = m_objScrollView.transform.Find ("1LineParent/1Line").gameObject;
		if (m_objLine [1] == null)
			m_objLine [1] = m_objScrollView.transform.Find ("2LineParent/2Line").gameObject;
		if (m_objLine [2] == null)
			m_objLine [2] = m_objScrollView.transform.Find ("3LineParent/3Line").gameObject;
		
		if (m_listSimpleCard.Count <= 0) {
			for (int i = 0; i < m_objLine.Length; i++) {
				for (int j = 0; j < m_objLine[i].transform.childCount; j++) {
					MBSimpleCard simpleCard = m_objLine [i].transform.GetChild (j).GetComponent<MBSimpleCard> ();
					simpleCard.SetData (i);
					m_listSimpleCard.Add (simpleCard);
				}
			}
		}

		for (int i = 0; i < m_listSimpleCard.Count; i++) {
			m_listSimpleCard [i].SelectEffectOff ();
		}
	}

	/// <summary>
	/// Returns the roulette to its idle look: frames, backgrounds, select markers and the character
	/// are hidden, and card effects are turned off. In the in-game tutorial the con animator is
	/// disabled only at tutorial step index 10 and is otherwise left unchanged; outside the
	/// tutorial it is enabled.
	/// </summary>
	public void ResetEffect(MB_SlotType slotType){
		SetFrameVisibleOff ();
		BackGroundViewOff ();
		SelectAllOffObj ();
		SetViewMuzi (false, slotType);
		SelectCardEffectOff ();
		if (MBTutorialManager.Instance ().IsIngameTutorial) {
			MBInGameTutoData tutoData = MBInGameTutoData.GetData (MBGamePlayManager.Instance ().m_nTutoIdx);
			if (tutoData.m_nIdx == 10) {
				if (m_ConAni != null) {
					m_ConAni.enabled = false;
				}
			}
		} else {
			if (m_ConAni != null) {
				m_ConAni.enabled = true;
			}
		}
	}
	/// <summary>
	/// Redraws the three visible cards around each line's fast stop position using the data of the
	/// real selection. The card objects at the fast index and its two neighbours get the data at
	/// the selected index and its two neighbours. Both neighbours wrap around the line's data list:
	/// with 11 entries, index 0 gives prev 10 and next 1, and index 10 gives next 0. Fast indices
	/// also address children, so each line needs at least as many children as data entries.
	/// </summary>
	public void FastSlotSetting(GameObject[] _objLine, int[] _nSelectNum, int[] _nFastSelectNum){
		for (int i = 0; i < _objLine.Length; i++) {
			GameObject obj = _objLine [i];
			// The key into dicRouletteCard. Only indices 0, 1 and 2 map to a key, so _objLine must
			// hold at most three lines.
			string lineName = string.Empty;
			switch (i) {
			case 0:
				lineName = "1line";
				break;
			case 1:
				lineName = "2line";
				break;
			case 2:
				lineName = "3line";
				break;
			}
			for (int j = 0; j < 3; j++) {
				int prev = 0;
				if (_nSelectNum [i] == 0) {
					prev = MBGamePlayManager.Instance ().dicRouletteCard [lineName].Count - 1;
				} else {
					prev = _nSelectNum[i] - 1;
				}

				int next = 0;
				if (_nSelectNum [i] == MBGamePlayManager.Instance ().dicRouletteCard [lineName].Count - 1) {
					next = 0;
				} else {
					next = _nSelectNum [i] + 1;
				}

				MBSimpleRouletteData data = MBGamePlayManager.Instance ().dicRouletteCard [lineName] [prev];
				MBSimpleRouletteData data2 = MBGamePlayManager.Instance ().dicRouletteCard [lineName] [_nSelectNum[i]];
				MBSimpleRouletteData data3 = MBGamePlayManager.Instance ().dicRouletteCard [lineName] [next];

				MB_CARD_TYPE type = (MB_CARD_TYPE)data.m_nCardType;
				MB_CARD_TYPE type2 = (MB_CARD_TYPE)data2.m_nCardType;
				MB_CARD_TYPE type3 = (MB_CARD_TYPE)data3.m_nCardType;


				int nFastPrev = 0;
				int nFastNext = 0;
				if (_nFastSelectNum [i] == 0) {
					nFastPrev = MBGamePlayManager.Instance ().dicRouletteCard [lineName].Count - 1;
				} else {
					nFastPrev = _nFastSelectNum [i] - 1;
				}

				if (_nFastSelectNum [i] == MBGamePlayManager.Instance ().dicRouletteCard [lineName].Count - 1) {
					nFastNext = 0;
				} else {
					nFastNext = _nFastSelectNum [i] + 1;
				}
					

				MBSimpleCard PrevSimpleCard = obj.transform.GetChild (nFastPrev).GetComponent<MBSimpleCard> ();
				MBSimpleCard CurSimpleCard = obj.transform.GetChild (_nFastSelectNum [i]).GetComponent<MBSimpleCard> ();
				MBSimpleCard NextSimpleCard = obj.transform.GetChild (nFastNext).GetComponent<MBSimpleCard> ();
				PrevSimpleCard.ChildObjOffWithOutDot ();
				CurSimpleCard.ChildObjOffWithOutDot ();
				NextSimpleCard.ChildObjOffWithOutDot ();

				// Multy and Gold entries are drawn on the card root by SetSimpleRouletteByType.
				// Other types are drawn on the card frame with the buff flag, or as an empty frame
				// when the data has no card info. The same branching repeats for the current card
				// and the next card.
				if (type == MB_CARD_TYPE.Multy) {
					MBGamePlayManager.Instance ().SetSimpleRouletteByType (obj.transform.GetChild (nFastPrev).gameObject, data, m_eRouletteType);
				} else if (type == MB_CARD_TYPE.Gold) {
					MBGamePlayManager.Instance ().SetSimpleRouletteByType (obj.transform.GetChild (nFastPrev).gameObject, data, m_eRouletteType);
				} else {
					if (data.m_cardInfo != null) {
						MBCard card = data.m_cardInfo;
						card.CardType = type;
						if (null == PrevSimpleCard) {
							Debug.LogError ("null == simpleCard, card id: " + card.m_nId + ", card type: " + type);
							// This continue skips only the rest of the current pass of the j loop,
							// so the cards after this one in that pass are not drawn.
							continue;
						}
						MBGamePlayManager.Instance ().SetSimpleRouletteCard (PrevSimpleCard.goCardFrame, card, m_eRouletteType, data.m_bBuff);
					}else{
						MBGamePlayManager.Instance().EmptyCardSet(obj.transform.GetChild(nFastPrev).Find("CardFrame").gameObject, m_eRouletteType);
					}
				}

				if (type2 == MB_CARD_TYPE.Multy) {
					MBGamePlayManager.Instance ().SetSimpleRouletteByType (obj.transform.GetChild (_nFastSelectNum [i]).gameObject, data2, m_eRouletteType);
				} else if (type2 == MB_CARD_TYPE.Gold) {
					MBGamePlayManager.Instance ().SetSimpleRouletteByType (obj.transform.GetChild (_nFastSelectNum [i]).gameObject, data2, m_eRouletteType);
				} else {
					if (data2.m_cardInfo != null) {
						MBCard card = data2.m_cardInfo;
						card.CardType = type2;
						if (null == CurSimpleCard) {
							Debug.LogError ("null == simpleCard, card id: " + card.m_nId + ", card type: " + type2);
							continue;
						}
						MBGamePlayManager.Instance ().SetSimpleRouletteCard (CurSimpleCard.goCardFrame, card, m_eRouletteType, data2.m_bBuff);
					}else{
						MBGamePlayManager.Instance().EmptyCardSet(obj.transform.GetChild(_nFastSelectNum [i]).Find("CardFrame").gameObject, m_eRouletteType);
					}
				}

				if (type3 == MB_CARD_TYPE.Multy) {
					MBGamePlayManager.Instance ().SetSimpleRouletteByType (obj.transform.GetChild (nFastNext).gameObject, data3, m_eRouletteType);
				} else if (type3 == MB_CARD_TYPE.Gold) {
					MBGamePlayManager.Instance ().SetSimpleRouletteByType (obj.transform.GetChild (nFastNext).gameObject, data3, m_eRouletteType);
				} else {
					if (data3.m_cardInfo != null) {
						MBCard card = data3.m_cardInfo;
						card.CardType = type3;
						if (null == NextSimpleCard) {
							Debug.LogError ("null == simpleCard, card id: " + card.m_nId + ", card type: " + type3);
							continue;
						}
						MBGamePlayManager.Instance ().SetSimpleRouletteCard (NextSimpleCard.goCardFrame, card, m_eRouletteType, data3.m_bBuff);
					}else{
						MBGamePlayManager.Instance().EmptyCardSet(obj.transform.GetChild(nFastNext).Find("CardFrame").gameObject, m_eRouletteType);
					}
				}
			}
		}
	}

	/// <summary>
	/// Prepares one spin; every array argument is per reel and needs three entries. The steps run
	/// in order: tutorial overrides, layout sizes, cached lookups, a reset of all per-reel state,
	/// target positions, conversion of each selected index into a stop pass, and finally a delayed
	/// start.
	/// </summary>
	public void DataSet(int[] nSelectNum, int[] nLapNum, int[] _nCardCount, MB_SlotType eType, bool[] bSucessCard, bool[] bFlipArr, int[] _nCardType, int _nMuziAniType, bool _bFastSlot, int[] _nFastSelectNum)
	{
		if(m_objLine == null)
			m_objLine = new GameObject[3];

		bool bSuperSlot = MBUtil.IsSuperSlot ();
		// A super slot never takes the fast path during the in-game tutorial.
		if (bSuperSlot && MBTutorialManager.Instance().IsIngameTutorial) {
			_bFastSlot = false;
		}
		
		m_eRouletteType = eType;
		nMuziAniType = _nMuziAniType;

		// Specific tutorial step indices force the result animation, and the indices differ
		// between the normal and the forced-buy tutorial flows.
		if (MBTutorialManager.Instance ().IsIngameTutorial) {
			MBInGameTutoData tutoData = MBInGameTutoData.GetData (MBGamePlayManager.Instance ().m_nTutoIdx);
			if (!MBGlobal.Instance().IsForceBuyTuto) {	// 정상룰렛
				if (tutoData.m_nIdx == 12) {
					nMuziAniType = 0;
				} else if (tutoData.m_nIdx == 28) {	// 땅 세우기
					nMuziAniType = 1;
				} else if (tutoData.m_nIdx == 41) {	// 방어구
					nMuziAniType = 0;
				}
			} else {	// 강제룰렛
				if (tutoData.m_nIdx == 13) {
					nMuziAniType = 0;
				} else if (tutoData.m_nIdx == 29) {	// 땅 세우기
					nMuziAniType = 1;
				} else if (tutoData.m_nIdx == 40) {	// 방어구
					nMuziAniType = 0;
				}
			}
		}

		if (m_eRouletteType == MB_SlotType.NORMAL) {
			fDistanceHeight = 360f;
			fTIme = 180f;
		} else {
			fDistanceHeight = 120f;
			fTIme = 60f;
		}

		if (m_objScrollView == null) {
			m_objScrollView = base.gameObject.transform.Find ("ScrollView").gameObject;
		}

		if (m_objPanel == null) {
			Transform t_objPanel = base.gameObject.transform.Find ("FrameShadow");
			if (t_objPanel != null) {
				m_objPanel = t_objPanel.gameObject;
			}
		}

		// The frame sprites are collected only once; SetAlpha fades them together with the panels.
		if (m_listFrameBg.Count <= 0) {
			Transform t_objFrameBg = base.gameObject.transform.Find ("RouletteFrame");
			if (t_objFrameBg != null) {
				for (int i = 0; i < t_objFrameBg.childCount; i++) {
					Transform frameBg = t_objFrameBg.GetChild (i);
					UISprite frameBgSprite = frameBg.GetComponent<UISprite> ();
					if (frameBgSprite != null) {
						m_listFrameBg.Add (frameBgSprite);
					}
				}
			}
		}

		if (m_objLine [0] == null)
			m_objLine [0] = m_objScrollView.transform.Find ("1LineParent/1Line").gameObject;
		if (m_objLine [1] == null)
			m_objLine [1] = m_objScrollView.transform.Find ("2LineParent/2Line").gameObject;
		if (m_objLine [2] == null)
			m_objLine [2] = m_objScrollView.transform.Find ("3LineParent/3Line").gameObject;

		if (m_listSimpleCard.Count <= 0) {
			for (int i = 0; i < m_objLine.Length; i++) {
				for (int j = 0; j < m_objLine[i].transform.childCount; j++) {
					MBSimpleCard simpleCard = m_objLine [i].transform.GetChild (j).GetComponent<MBSimpleCard> ();
					simpleCard.SetData (i);
					m_listSimpleCard.Add (simpleCard);
				}
			}
		}

		for (int i = 0; i < m_listSimpleCard.Count; i++) {
			m_listSimpleCard [i].SelectEffectOff ();
		}

		// Stops Update from moving the reels until TotalSlotStart sets this flag again.
		m_bTotalStart = false;
		m_objLine [0].transform.localPosition = Vector3.zero;
		m_objLine [1].transform.localPosition = Vector3.zero;
		m_objLine [2].transform.localPosition = Vector3.zero;

		for (int i = 0; i < m_bRouletteStart.Length; i++) {
			m_bRouletteStart [i] = false;
		}

		for (int i = 0; i < nCardCount.Length; i++) {
			nCardCount [i] = _nCardCount[i];
		}

		for (int i = 0; i < nPassCount.Length; i++) {
			nPassCount [i] = 0;
		}

		for (int i = 0; i < m_nLap.Length; i++) {
			m_nLap[i] = 0;
		}

		for (int i = 0; i < nCardNum.Length; i++) {
			nCardNum[i] = 0;
		}

		for (int i = 0; i < nCardTypeArr.Length; i++) {
			nCardTypeArr[i] = _nCardType[i];
		}

		// nCardNum decides which card gets the hit effect. It uses the fast index only for a
		// non-super fast slot and the selected index otherwise, matching the positions that
		// FastSlotSetting redraws.
		if (_bFastSlot) {
			if (!bSuperSlot) {
				for (int i = 0; i < _nFastSelectNum.Length; i++) {
					nCardNum [i] = _nFastSelectNum [i];
				}
			} else {
				for (int i = 0; i < nSelectNum.Length; i++) {
					nCardNum [i] = nSelectNum [i];
				}
			}
		} else {
			for (int i = 0; i < nSelectNum.Length; i++) {
				nCardNum [i] = nSelectNum [i];
			}
		}

		// Activates only the first nCardCount cards of each line, using a separate counter per
		// line. For example, with a count of 8 and 11 children, cards 8 to 10 are hidden.
		int token1 = 0;
		int token2 = 0;
		int token3 = 0;
		for (int i = 0; i < m_listSimpleCard.Count; i++) {
			int line = m_listSimpleCard [i].GetLine ();
			if (line == 0) {
				m_listSimpleCard [i].gameObject.SetActive (nCardCount [line] > token1);
				token1++;
			} else if (line == 1) {
				m_listSimpleCard [i].gameObject.SetActive (nCardCount [line] > token2);
				token2++;
			} else {
				m_listSimpleCard [i].gameObject.SetActive (nCardCount [line] > token3);
				token3++;
			}
				
			m_listSimpleCard [i].SelectEffectOff ();
		}
			
		for (int i = 0; i < m_nSelectNum.Length; i++) {
			m_nSelectNum [i] = 0;
		}

		for (int i = 0; i < m_nCancelNum.Length; i++) {
			m_nCancelNum [i] = 0;
		}
	
		for (int i = 0; i < m_nSelectLap.Length; i++) {
			m_nSelectLap [i] = 0;
		}
	
		for (int i = 0; i < m_nCancelLap.Length; i++) {
			m_nCancelLap [i] = 0;
		}
	
		for(int i = 0; i < m_fCurYpos.Length; i++){
			m_fCurYpos[i] = 0.0f;
		}

		for(int i = 0; i < m_fTargetYpos.Length; i++){
			m_fTargetYpos[i] = 0.0f;
		}

		for (int i = 0; i < m_bCancelArr.Length; i++) {
			m_bCancelArr [i] = false;
		}

		for (int i = 0; i < m_bNotSelect.Length; i++) {
			m_bNotSelect [i] = false;
		}

		for (int i = 0; i < m_bFlipArr.Length; i++) {
			m_bFlipArr [i] = false;
		}

		// Failing reels are the ones whose success flag is false.
		for (int i = 0; i < m_bNotSelect.Length; i++) {
			m_bNotSelect[i] = !bSucessCard[i];
			m_bFlipArr[i] = bFlipArr[i];
		}

		// The stop lap and the offset lap both start from the requested lap; the offset lap may be
		// lowered below.
		for (int i = 0; i < nLapNum.Length; i++) {
			m_nSelectLap [i] = nLapNum [i];
			m_nCancelLap[i] = nLapNum [i];
		}

		float fSlotHeight = 0f;
		// All line positions were zeroed above, so each first target is -360 for NORMAL and -120
		// otherwise.
		for (int i = 0; i < m_nRouletteCount; i++) {
			fSlotHeight = m_objLine [i].transform.localPosition.y;
			m_fTargetYpos [i] = fSlotHeight - fDistanceHeight;
		}
	
		// Converts the card index into the pass count at which the reel stops. Indices 0, 1 and 2
		// map to 2, 1 and 0, and an index n of 3 or more maps to (nCardCount - 1) - (n - 3). With
		// 11 cards, index 5 gives 10 - 2 = 8 and index 10 gives 3. The fast and normal branches
		// differ only in which index array they read.
		int nTemp = 0;
		if (_bFastSlot && !bSuperSlot) {
			for (int i = 0; i < _nFastSelectNum.Length; i++) {
				if (_nFastSelectNum [i] == 0) {
					m_nSelectNum [i] = 2;
				} else if (_nFastSelectNum [i] == 1) {
					m_nSelectNum [i] = 1;
				} else if (_nFastSelectNum [i] == 2) {
					m_nSelectNum [i] = 0;
				} else {
					nTemp = (nCardCount [i] - 1);
					m_nSelectNum [i] = nTemp - (_nFastSelectNum [i] - 3);
				}

				// The offset pass is one before the stop pass. When the stop pass is 0 this gives
				// -1, which is replaced by 10; the offset lap then moves one lap earlier, or is
				// set to 0 if it was negative.
				m_nCancelNum [i] = m_nSelectNum [i] - 1;
				if (m_bNotSelect [i]) {
					if (m_nCancelNum [i] == -1) {
						m_nCancelNum [i] = 10;
						if (m_nCancelLap [i] < 0) {
							m_nCancelLap [i] = 0;
						} else {
							m_nCancelLap [i]--;
						}
					}
				}
			}
		} else {
			for (int i = 0; i < nSelectNum.Length; i++) {
				if (nSelectNum [i] == 0) {
					m_nSelectNum [i] = 2;
				} else if (nSelectNum [i] == 1) {
					m_nSelectNum [i] = 1;
				} else if (nSelectNum [i] == 2) {
					m_nSelectNum [i] = 0;
				} else {
					nTemp = (nCardCount [i] - 1);
					m_nSelectNum [i] = nTemp - (nSelectNum [i] - 3);
				}

				m_nCancelNum [i] = m_nSelectNum [i] - 1;
				if (m_bNotSelect [i]) {
					if (m_nCancelNum [i] == -1) {
						m_nCancelNum [i] = 10;
						if (m_nCancelLap [i] < 0) {
							m_nCancelLap [i] = 0;
						} else {
							m_nCancelLap [i]--;
						}
					}
				}
			}
		}
		// The ready character appears before the spin. During the in-game tutorial on the player's
		// own turn nothing is scheduled here, so the reels stay still until TotalSlotStart is
		// called.
		SetViewMuzi (true, m_eRouletteType);
		if (MBTutorialManager.Instance ().IsIngameTutorial && MBGamePlayManager.Instance().IsMyTurn()) {
			
		} else {
			// FastSlotSetting is scheduled at 0.15 s, after the spin starts at 0.1 s, so the
			// redraw happens while the reels are already moving.
			if (_bFastSlot) {
				MBGlobal.Instance ().DelayFunc (0.15f, ()=>{
					FastSlotSetting(m_objLine, nSelectNum, _nFastSelectNum);
				});
			}
			MBGlobal.Instance ().DelayFunc (0.1f, ()=>{
				TotalSlotStart ();
			});
		}
		
		// For NORMAL, the auto-buy banner is hidden at the start of every spin and is shown again
		// by SetBuyLand when the land buy was skipped.
		if (m_eRouletteType == MB_SlotType.NORMAL) {
			if (m_objAutoBuy == null) {
				Transform t_objAutoBuy = base.transform.Find ("FrameShadow/Auto_Buy");
				if (t_objAutoBuy != null) {
					m_objAutoBuy = base.transform.Find ("FrameShadow/Auto_Buy").gameObject;
				}
			}
			m_objAutoBuy.SetActive (false);
			if (MBGamePlayManager.Instance().SkipBuyLand) {
				SetBuyLand ();
			}
		}
	}

// 자동구매 연출	
	private GameObject m_objAutoBuy;
	private Animator m_aniAutoBuy;
	private UILabel m_labelAutoBuy;
	
	/// <summary>
	/// Shows the auto-buy banner with the negative buy amount only when the action state is
	/// NO_OWNER_LAND_BUY, and hides it otherwise. The banner, its label and its animator are each
	/// looked up once and cached, and Rebind restarts the banner animation.
	/// </summary>
	private void SetBuyLand(){
		// 나의 땅을 구매한거면 별도 연출 없이 진행
		if (m_objAutoBuy == null) {
			Transform t_objAutoBuy = base.transform.Find("FrameShadow/Auto_Buy");
			if (t_objAutoBuy != null) {
				m_objAutoBuy = base.transform.Find ("FrameShadow/Auto_Buy").gameObject;
			}
		}

		if (m_labelAutoBuy == null) {
			Transform t_objAutoBuy = base.transform.Find ("FrameShadow/Auto_Buy/text_1");
			if (t_objAutoBuy != null) {
				m_labelAutoBuy = base.transform.Find ("FrameShadow/Auto_Buy/text_1").GetComponent<UILabel> ();
			}
		}

		if (m_aniAutoBuy == null) {
			Transform t_objAutoBuy = base.transform.Find ("FrameShadow/Auto_Buy");
			if (t_objAutoBuy != null) {
				m_aniAutoBuy = base.transform.Find ("FrameShadow/Auto_Buy").GetComponent<Animator> ();
			}
		}

		if (MBGamePlayManager.Instance ().m_eActionState == MB_ACTION_STATE.NO_OWNER_LAND_BUY) {
			if (m_labelAutoBuy != null) {
				m_labelAutoBuy.text = string.Format ("-{0}", MBUtil.GetMoneyStringTwoLayer (MBGamePlayManager.Instance().SlotByLandBuyMoney, false));
			}
			if (m_aniAutoBuy != null) {
				m_aniAutoBuy.Rebind ();
			}
			if (m_objAutoBuy != null) {
				m_objAutoBuy.SetActive (true);
			}
		} else {
			if (m_objAutoBuy != null) {
				m_objAutoBuy.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// Returns the order-th card on line lineIdx, counting in m_listSimpleCard order, or null when
	/// that line has fewer cards. Order 0 is the line's first child.
	/// </summary>
	public MBSimpleCard GetSimpleCard(int lineIdx, int order){
		int token = 0;
		for (int i = 0; i < m_listSimpleCard.Count; i++) {
			if (lineIdx == m_listSimpleCard [i].GetLine ()) {
				if (token == order) {
					return m_listSimpleCard [i];
				}
				token++;
			}
		}
		return null;
	}

	/// <summary>
	/// Fades the scroll view, the frame shadow panel, the frame sprites and the select markers
	/// together. Only views that are already cached are changed, so a call before DataSet or
	/// SelectCardEffectOff mostly affects the select markers.
	/// </summary>
	public void SetAlpha(float alpha = 1f){
		if (m_objScrollView != null) {
			m_objScrollView.GetComponent<UIPanel> ().alpha = alpha;
		}
		if (m_objPanel != null) {
			m_objPanel.GetComponent<UIPanel> ().alpha = alpha;
		}
		if (m_listFrameBg != null) {
			for (int i = 0; i < m_listFrameBg.Count; i++) {	
				m_listFrameBg [i].alpha = alpha;
			}
		}
		if (m_objSelectList != null) {
			for (int i = 0; i < m_objSelectList.Count; i++) {
				m_objSelectList [i].GetComponent<UISprite> ().alpha = alpha;
			}
		}
	}

	/// <summary>
	/// Starts the roll sound loop and the start sound, then marks the roulette and every reel as
	/// running, so Update starts moving them on the next frame. StopCheck stops the loop when the
	/// last reel stops.
	/// </summary>
	public void TotalSlotStart()
	{
		MBSoundManager.Instance().PlayLoopEffect("roulette_roll");
		MBSoundManager.Instance().PlayOneEffect("roulette_start", false, null, 1f);
		m_bTotalStart = true;

		for (int i = 0; i < m_nRouletteCount; i++) {
			RouletteStart (i);
		}

		if (MBTutorialManager.Instance().IsIngameTutorial) {
			if (m_ConAni != null) {
				m_ConAni.enabled = true;
			}
		}
	}

	/// <summary>
	/// Darkens the game background unless this is a test scene, then hides the roulette 0.1 s
	/// later.
	/// </summary>
	public void SlotStopEnd(){
		if (!MBGlobal.Instance().m_MainFrame.bTestScene) {
			MBGamePlayManager.Instance ().m_SceneGame.SetBlackBgView (true);
		}
		MBGlobal.Instance().DelayFunc(0.1f, () => {
			base.gameObject.SetActive(false);
		});
	}

	private void RouletteStart(int _idx)
	{
		m_bRouletteStart[_idx] = true;
	}

	/// <summary>
	/// Runs once all reels have stopped. If the current tutorial step has m_nSlotEnd equal to 1,
	/// the tutorial advances at once and the roulette stays visible. Otherwise, after 1.1 s, the
	/// roulette is hidden (and for NORMAL the auto-buy banner is cleared), then the result card is
	/// shown, or the tutorial advances when it is running.
	/// </summary>
	private void RoulletteEnd(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE){
		m_bTotalStart = false;
		bool bNextTuto = false;
		
		if (MBTutorialManager.Instance().IsIngameTutorial) {
			MBInGameTutoData tutoData = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
			if(tutoData.m_nSlotEnd == 1){
				bNextTuto = true;
			}
				
		}

		if (!bNextTuto) {
			
			MBGlobal.Instance().DelayFunc (1.1f, ()=>{
				if (m_eRouletteType == MB_SlotType.NORMAL) {
					if (!MBGlobal.Instance().m_MainFrame.bTestScene) {
						MBGamePlayManager.Instance ().m_SceneGame.SetBlackBgView (true);
					}
					MBGlobal.Instance().DelayFunc(0.1f, () => {
						gameObject.SetActive(false);
					});

					if (m_objAutoBuy == null) {
						Transform t_objAutoBuy = transform.Find ("FrameShadow/Auto_Buy");
						if (t_objAutoBuy != null) {
							m_objAutoBuy = transform.Find ("FrameShadow/Auto_Buy").gameObject;
						}
					}

					if (m_objAutoBuy != null) {
						m_objAutoBuy.SetActive (false);
					}
				} else {
					this.gameObject.SetActive(false);
				}

				if (!MBTutorialManager.Instance ().IsIngameTutorial) {
					MBGamePlayManager.Instance ().ShowOtherResultCard (startType);
				}else if (MBTutorialManager.Instance ().IsIngameTutorial){
					MBGamePlayManager.Instance().SetNextTutorialIndex (0);
				}
			});
		} else {
			MBGamePlayManager.Instance().SetNextTutorialIndex (0);
		}
	}

	private void FlipStartCard(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE){
		RoulletteEnd (startType);
	}

	/// <summary>
	/// For each reel that is both flipped and successful, loads a roulette frame prefab under that
	/// reel's line, fills it with the first result card and rescales it. It then hides the back
	/// sprite and loads the gold card image into the texture. Every such reel shows the same first
	/// result card.
	/// </summary>
	private void BonusCardAni(){
		int count = 0;
		for (int i = 0; i < 3; i++) {
			if (m_bFlipArr [i]) {
				count++;
			}
		}
		if (count > 0) {
			for (int i = 0; i < 3; i++) {
				if (m_bFlipArr [i]) {
					if (!m_bNotSelect [i]) {
						GameObject goCard = MBUtil.LoadCardPrefab<MBRouletteFrame> (m_objLine [i].transform.gameObject, false, 0, 0);
						MBRouletteFrame rouletteFrame = goCard.GetComponent<MBRouletteFrame> ();
						rouletteFrame.SetCard (MBGamePlayManager.Instance ().listRouletteResultCard [0], 700, false, MB_CardFrame_Type.NULL);
						goCard.transform.localScale = new Vector3 (0.6f, 0.45f, 0);
						goCard.transform.Find ("InfoFrame").transform.localScale = new Vector3 (1f, 0.59f, 0);
						Transform ot = goCard.transform.Find ("InfoOver");
						ot.localPosition = new Vector3 (-8, 0, 0);
						Transform tt = ot.Find ("Card Back Texture");
						tt.GetComponent<UISprite> ().enabled = false;
						UITexture tex = tt.GetComponent<UITexture> ();
						MBUtil.LoadCardImgTextureBundleOrPath (tex, "card/gold", string.Empty);
					}
				}	
			}
		}
	}
	
	// 프레임
	public void SetFrameVisibleOff(){
		// Hides the Box_01 to Box_03 highlight frames and all of their children; for NORMAL, the
		// Choice_box container is hidden as well. The container is looked up once and cached.
		if (m_frameShadowChoiceBox == null) {
			m_frameShadowChoiceBox = base.transform.Find ("FrameShadow/Choice_box");
		}
		for (int i = 0; i < 3; i++) {
			int nToken = i;
			string objName = string.Format ("Box_0{0}", nToken + 1);
			GameObject objFlashFrame = null;
			if (m_eRouletteType == MB_SlotType.NORMAL) {
				m_frameShadowChoiceBox.gameObject.SetActive (false);
				objFlashFrame = m_frameShadowChoiceBox.Find (objName).gameObject;
			} else {
				objFlashFrame = m_frameShadowChoiceBox.Find (objName).gameObject;
			}
			objFlashFrame.SetActive (false);

			for (int j = 0; j < objFlashFrame.transform.childCount; j++) {
				objFlashFrame.transform.GetChild (j).gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// The single-reel reverse of SetFrameVisibleOff: _idx 0 to 2 maps to Box_01 to Box_03. For
	/// NORMAL the container is shown first, because its child would otherwise stay hidden beneath
	/// it.
	/// </summary>
	private void EndEffect(int _idx){
		string objName = string.Format ("Box_0{0}", _idx + 1);

		GameObject objFlashFrame = null;
		if (m_frameShadowChoiceBox == null) {
			m_frameShadowChoiceBox = base.transform.Find ("FrameShadow/Choice_box");
		}
		if(m_frameShadowChoiceBox == null)
			return;
		if (m_eRouletteType == MB_SlotType.NORMAL) {
			m_frameShadowChoiceBox.gameObject.SetActive (true);
			objFlashFrame = m_frameShadowChoiceBox.Find (objName).gameObject;
		} else {
			objFlashFrame = m_frameShadowChoiceBox.Find (objName).gameObject;
		}
		objFlashFrame.SetActive (true);

		for (int i = 0; i < objFlashFrame.transform.childCount; i++) {
			objFlashFrame.transform.GetChild (i).gameObject.SetActive (true);
		}
	}
	// 배경
	public void BackGroundViewOff(){
		// Hides the Bg1 to Bg3 backgrounds. Both type branches do the same thing, and unlike
		// BackGroundViewOn this leaves the Bg container's own state unchanged.
		if (m_frameShadowBg == null) {
			m_frameShadowBg = base.transform.Find ("FrameShadow/" + "Bg");
		}
		for (int i = 0; i < 3; i++) {
			string objName = string.Format ("Bg{0}", i + 1);
			GameObject objBgFrame = null;
			if (m_eRouletteType == MB_SlotType.NORMAL) {
				objBgFrame = m_frameShadowBg.Find (objName).gameObject;
				if (objBgFrame != null) {
					objBgFrame.SetActive (false);
				}
			} else {
				objBgFrame = m_frameShadowBg.Find (objName).gameObject;
				if (objBgFrame != null) {
					objBgFrame.SetActive (false);
				}
			}
		}		
	}

	/// <summary>
	/// Shows the background for reel _idx (Bg1 for index 0). For NORMAL it first activates the Bg
	/// container so that the child becomes visible.
	/// </summary>
	private void BackGroundViewOn(int _idx){
		string objName = string.Format ("Bg{0}", _idx + 1);
		GameObject objBgFrame = null;
		if (m_frameShadowBg == null) {
			m_frameShadowBg = base.transform.Find ("FrameShadow/" + "Bg");
		}

		if (m_eRouletteType == MB_SlotType.NORMAL) {
			m_frameShadowBg.gameObject.SetActive (true);
			objBgFrame = m_frameShadowBg.Find (objName).gameObject;
			if (objBgFrame != null) {
				objBgFrame.SetActive (true);
			}
		} else {
			objBgFrame = m_frameShadowBg.Find (objName).gameObject;
			if (objBgFrame != null) {
				objBgFrame.SetActive (true);
			}
		}
	}

	private GameObject objNoCard;
	/// <summary>
	/// Maps the numeric card type to an effect category: Multy becomes Multy, Gold becomes Money,
	/// and every other type becomes Card.
	/// </summary>
	private slotCardType GetSlotCardType(int _nCardType){
		MB_CARD_TYPE nSlotCardType = (MB_CARD_TYPE)_nCardType;
		slotCardType _slotCardType = slotCardType.None;
		if (nSlotCardType == MB_CARD_TYPE.Multy) {
			_slotCardType = slotCardType.Multy;
		} else if (nSlotCardType == MB_CARD_TYPE.Gold) {
			_slotCardType = slotCardType.Money;
		} else {
			_slotCardType = slotCardType.Card;
		}
		return _slotCardType;
	}

	/// <summary>
	/// Runs every frame for a moving reel, right after LapCheck. When both the lap and the pass
	/// reach their stop values, it plays the avoid or select sound, bounces the line down and back
	/// (40 units for NORMAL, 10 for MINI, 0.1 s each way), and marks the reel as stopped so Update
	/// skips it from then on.
	/// </summary>
	private void StopCheck(int _idx){
		if (m_nLap [_idx] == (m_nSelectLap [_idx]) && nPassCount [_idx] == m_nSelectNum [_idx]) {
			Vector3 temp;
			if (m_bNotSelect [_idx]) {
				MBSoundManager.Instance().PlayOneEffect("roulett_avoid", false, null, 1f);
			} else {
				MBSoundManager.Instance().PlayOneEffect("roulette_select", false, null, 1f);
			}
			GameObject targetObj = m_objLine[_idx].transform.gameObject;
			temp = targetObj.transform.localPosition;
			float aniTime = 0.1f;

			float moveValue = 0;
			if (m_eRouletteType == MB_SlotType.MINI) {
				moveValue = -10;
			} else {
				moveValue = -40;
			}
			iTween.MoveTo (targetObj, iTween.Hash (
				"y", temp.y + moveValue,
				"islocal", true,
				"time", aniTime,
				"easytype", iTween.EaseType.linear
			));

			// This tween is delayed by aniTime so that it starts when the first one ends and
			// returns the line to where it stopped.
			iTween.MoveTo (targetObj, iTween.Hash (
				"delay", aniTime,
				"y", temp.y,
				"islocal", true,
				"time", aniTime,
				"easytype", iTween.EaseType.linear
			));

			// The card is fetched now, before the delay, using the reel's result index.
			MBSimpleCard simpleCard = GetSimpleCard (_idx, nCardNum [_idx]);
			// After the bounce, a successful reel gets its highlight frame, select marker and a
			// sound, plus a scale pulse to 1.2 and back on the frame that matches its card type;
			// for NORMAL the card's own select effect also plays. A failing reel only gets its
			// background.
			MBGlobal.Instance().DelayFunc (aniTime * 2, ()=>{
				if (!m_bNotSelect[_idx]) {
					EndEffect (_idx);
					SelectObjOn(_idx);
					slotCardType _slotCardType = GetSlotCardType (nCardTypeArr [_idx]);
					if (_slotCardType != slotCardType.None) {
						GameObject hitObj = null;
						switch (_slotCardType) {
						case slotCardType.Card:
							hitObj = simpleCard.goCardFrame;
							MBSoundManager.Instance ().PlayOneEffect ("tower_make", false, null, 0.5f);
							break;
						case slotCardType.Multy:
							hitObj = simpleCard.goMultyFrame;
							MBSoundManager.Instance ().PlayOneEffect ("out_money_goldbar", false, null, 0.5f);
							break;
						case slotCardType.Money:
							hitObj = simpleCard.goGoldFrame;
							MBSoundManager.Instance ().PlayOneEffect ("out_money_paper", false, null, 0.5f);
							break;
						}
						if (m_eRouletteType == MB_SlotType.NORMAL) {
							if (_slotCardType == slotCardType.Card) {
								simpleCard.OnCardFrame_SelectEffect ();
							} else if (_slotCardType == slotCardType.Multy) {
								simpleCard.OnMultyFrame_SelectEffect ();
							} else {
								simpleCard.OnGoldFrame_SelectEffect ();
							}
						}
						iTween.ScaleTo (hitObj, iTween.Hash (
							"scale", Vector3.one * 1.2f,
							"easetype", iTween.EaseType.easeOutSine,
							"time", aniTime
						));
						iTween.ScaleTo (hitObj, iTween.Hash (
							"scale", Vector3.one,
							"easetype", iTween.EaseType.easeOutSine,
							"time", aniTime,
							"delay", aniTime
						));
					}

				} else {
					BackGroundViewOn (_idx);

				}
			});
			m_bRouletteStart [_idx] = false;

			// Counts the stopped reels. The end sequence runs only when all three have stopped,
			// and only once per spin, because stopped reels no longer reach this code.
			int nToken = 0;
			for (int i = 0; i < m_bRouletteStart.Length; i++) {
				if (!m_bRouletteStart [i]) {
					nToken++;
				}
			}

			// AI chat is sent only for the BonusCard and LandAndMulty states; otherwise the state
			// is cleared. Then the result animation plays, the roll loop stops, and after 0.2 s
			// the end sequence starts with the current action type, or NONE when there is no
			// current action.
			if (nToken == m_nRouletteCount) {
				if (MBGlobal.Instance ().m_aiChatData.Aistate == FM_INGAME_AICHAT_STATE.BonusCard
				    || MBGlobal.Instance ().m_aiChatData.Aistate == FM_INGAME_AICHAT_STATE.LandAndMulty) {
					MBNetworkTCP.SendAIChat ();
				} else {
					MBGlobal.Instance ().m_aiChatData.Aistate = FM_INGAME_AICHAT_STATE.Null;
				}
				PlayMuziAni ();

				MBSoundManager.Instance().StopLoop();
				MBGlobal.Instance ().DelayFunc (aniTime * 2, () => {
					if (MBGamePlayManager.Instance().m_CurAction != null) {
						FlipStartCard (MBGamePlayManager.Instance ().m_CurAction.e_Type);
					} else {
						FlipStartCard (MB_GAME_ACTION.NONE);
					}
				});
			}
		}

	}

	/// <summary>
	/// Completes a lap when the pass count equals the card count, so the pass count runs from 0 to
	/// nCardCount - 1 within a lap. For example, with 11 cards, a stop at lap 2 and pass 8 comes
	/// after 2 * 11 + 8 = 30 passes.
	/// </summary>
	private void LapCheck(int _idx)
	{
		if (nPassCount [_idx] == nCardCount [_idx]) {
			m_nLap[_idx]++;
			nPassCount [_idx] = 0;
		}

		StopCheck(_idx);
	}

	private float fTIme2;
	/// <summary>
	/// Moves the line down by fTIme * deltaTime * 45 each frame. At 60 fps, NORMAL moves about 180
	/// * 0.0167 * 45 ≈ 135 units of its 360 slot, and MINI moves about 45 units of its 120 slot, so
	/// both spin at the same slot rate.
	/// </summary>
	private void MoveRoulette(int _idx)
	{
		
		fTIme2 = fTIme * Time.deltaTime * 45;
		Vector3 vPos = m_objLine[_idx].transform.localPosition;
		m_objLine[_idx].transform.localPosition = new Vector3(vPos.x, vPos.y - fTIme2, vPos.z);

		ChangeCardCheck(_idx);
	}

	/// <summary>
	/// Counts a pass each time the line falls to its target boundary. The line is snapped onto the
	/// target, so one frame never advances more than one slot, and the next target is then set one
	/// slot lower.
	/// </summary>
	private void ChangeCardCheck(int _idx)
	{
		m_fCurYpos[_idx] = m_objLine[_idx].transform.localPosition.y;

		// For a failing reel at its offset lap and pass, this raises the target by half a slot,
		// once per spin. Every later boundary keeps the half-slot shift, so the reel stops half a
		// slot out of line with the cards.
		if ((m_nLap [_idx] == m_nCancelLap [_idx]) && nPassCount [_idx] == m_nCancelNum [_idx] && m_bNotSelect [_idx] && !m_bCancelArr [_idx]) {
			m_bCancelArr [_idx] = true;
			m_fTargetYpos [_idx] += fDistanceHeight / 2;
		}

		if(m_fCurYpos[_idx] <= m_fTargetYpos[_idx])
		{
			Vector3 v =	m_objLine[_idx].transform.localPosition;
			m_objLine[_idx].transform.localPosition = new Vector3(v.x, m_fTargetYpos[_idx], v.z);
			nPassCount[_idx]++;
			m_fTargetYpos[_idx] = m_fTargetYpos[_idx] - fDistanceHeight;
			int minIdx = -1;
			float minValue = 0.0f;
			float maxValue = 0.0f;
			float thisValue = 0.0f;
			// Moves the lowest active card to one slot above the highest, so the visible cards
			// form an endless loop. Only the first nCardCount children are scanned, matching the
			// cards DataSet leaves active. For example, with cards at 0, 360 and 720, the card at
			// 0 moves to 1080.
			for (int i = 0; i < nCardCount [_idx]; i++) {
				thisValue = m_objLine [_idx].transform.GetChild (i).transform.localPosition.y;
				if (i == 0) {
					minValue = thisValue;
					maxValue = thisValue;
					minIdx = i;
				} else {
					if (minValue > thisValue) {
						minValue = thisValue;
						minIdx = i;
					}
					if (maxValue < thisValue)
						maxValue = thisValue;
				}
			}

			if (minIdx != -1) {
				Vector3 v2 = m_objLine [_idx].transform.GetChild (minIdx).transform.localPosition;
				m_objLine [_idx].transform.GetChild (minIdx).transform.localPosition = new Vector3 (v2.x, maxValue + fDistanceHeight);
			}
		}
	}

	private int mFrameCount;
	/// <summary>
	/// Steps each running reel once per frame: move, count passes, then check laps and the stop.
	/// Nothing moves while the object is inactive or before TotalSlotStart runs.
	/// </summary>
	private void Update()
	{
		if (!this.gameObject.activeInHierarchy) {
			return;
		}
		if (!m_bTotalStart) {
			return;
		}
		// Prevents a second step within the same Time.frameCount if Update is invoked again during
		// that frame.
		if (mFrameCount != Time.frameCount) {
			mFrameCount = Time.frameCount;
			for (int i = 0; i < m_nRouletteCount; i++) {
				if (m_bRouletteStart [i]) {
					MoveRoulette (i);
					LapCheck (i);
				}
			}
		}
	}
}
