/*
 * Drives one card frame used in pack-opening and result screens and in a landmark collection list.
 * SetCard and InitCollectionCard are the two entry points; each stores the card in the inherited
 * m_infoCard, which later calls such as UpdateGauge, PlayMaxEffect, OnClickedCard and SetSimple
 * read. In the result path, SetCard dismantles any old deck, then after a delay sets the buff mark
 * and the experience gauge; gold max rewards go through PlayMaxEffect into the open-pack popup's
 * total. CopyCardInfo fans this frame's own root plus pooled simple cards into a deck,
 * SetReadyCopy takes it apart again, and OnNewEffect attaches the NEW effect to the first card of
 * that deck. In the collection path, InitCollectionCard stores index and ownership that
 * RefreshCollectionCard and the tap handler reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMResultCardFrame : MBCardFrame2
{
	[Header ("FMResultCardFrame")]
	public UILabel				NeedGradeUp;
	public UILabel				NeedLevelUp;
	public GameObject			m_changeEff;	// 레벨업시 이펙트
	public GameObject			m_newIcon;		// NEW 표기.
	public GameObject			m_VIP;
	public GameObject			m_objMaxCon;
	public UILabel				m_labelMaxCon;
	public GameObject			NeedGradeUpObj;
	public GameObject			NeedLevelUpObj;

	/// <summary>
	/// Simple cards are taken from this pool in CopyCardInfo and given back in SetReadyCopy.
	/// </summary>
	private MBGameObjectPool	m_poolSimpleCard;			// 팩 오픈시 같은 카드 생성을 위한 오브젝트풀
	/// <summary>
	/// Each entry is a "posRoot" holder for one card of the fanned deck; entry 0 holds this frame's
	/// own m_root.
	/// </summary>
	private List<GameObject>	m_listCopyInfo = new List<GameObject>();

	private GameObject			obj_bdCardFrameBack;    	// 후면 표기.
	private GameObject			obj_bdCardFrameFinger;	    // 후면 손가락.
	private GameObject			m_copyDeck;
	private GameObject			m_newEff;
	private MBUIBuildingInfoPopup	m_infoPopup;				// 탭하면 정보 표시할 안내 팝업
	private List<FMResultCardFrame>	m_listResultCardFrame;
	/// <summary>
	/// When false, SetCard hides m_objBuff and skips the delayed buff and gauge update;
	/// InitCollectionCard forces it to false.
	/// </summary>
	private bool				m_bShowBuff = true;			// 팩 까서 등장시 경험치 표시 및 버프 파란색/빨간색 표시 안함
	private MBInfoCard			m_info;
	private int					m_nCollectionIndex;
	private bool				m_bHas;						// landmark를 보유하고 있나

	/// <summary>
	/// Used only by SetUpGradePopup as the popup parent, with the game UI popup root as fallback.
	/// </summary>
	private Transform			m_parent;

	public MBUIBuildingInfoPopup	GetUpgradePopup()					{ return m_infoPopup; }
	public int					CollectionIndex						{ get { return m_nCollectionIndex; } }
	public bool					HasLandmark							{ get { return m_bHas; } }

	public Transform			Parent								{ set { m_parent = value; } }
	public bool					IsShowBuff							{ set { m_bShowBuff = value; } }

	protected override void Init()
	{
		base.Init();

		SetFxEffect(false);
	}

	public void					ClearCard()
	{
		if (m_listResultCardFrame == null)
			m_listResultCardFrame = new List<FMResultCardFrame>();
		m_listResultCardFrame.Clear();
	}

	public void					AddSameCard(FMResultCardFrame _resultCard)
	{
		if (m_listResultCardFrame == null)
			m_listResultCardFrame = new List<FMResultCardFrame>();
		m_listResultCardFrame.Add(_resultCard);
	}

	/// <summary>
	/// Stores the collection index and ownership flag so RefreshCollectionCard and
	/// OnClickCollectionCardInfo can reuse them. Owned names get alpha 180, unowned 80. Level is
	/// shown one-based, so m_nLevel 0 prints "LV.1".
	/// </summary>
	public void					InitCollectionCard(MBInfoCard _info, int _nCollectionIndex, bool _bHas)		// 랜드마크 도감 리스트에 표시될때 초기화
	{
		m_infoCard = _info;
		m_nCollectionIndex = _nCollectionIndex;
		m_bHas = _bHas;

		m_bShowBuff = false;

		m_lbName.text = _info.GetCard().StrName;
		m_lbName.color = _bHas ? new Color32(0, 0, 0, 180) : new Color32(0, 0, 0, 80);
		m_lbLevel.text = string.Format("LV.{0}", _info.m_nLevel + 1);

		m_sprNation.spriteName = _info.GetCard().m_objNation.GetSpriteName();

		if (_info.GetCard().GetCardType() == MB_CARD_TYPE_PROPS._BUILD)
		{
			// Building cards load from the building sprite path; other cards use the player path
			// for image number 0.
			MBUtil.LoadCardImgTextureBundleOrPath(m_texBuilding, _info.GetCard().GetCardImgType(0), MBResConst.sprites_building);
		}
		else
		{
			MBUtil.LoadCardImgTextureBundleOrPath(m_texBuilding, _info.GetCard().GetCardImgType(0), string.Format(MBResConst.sprites_player, 0));
		}

		SetFrameImageNew(_info.grade, FM_IMG_TYPE.colorNotUse);
		SetFrameImage(_info, false);

		SetGrayScale(!_bHas, false);

		// The grade marker shows only for owned cards whose grade is not available; the level
		// marker is updated only when the grade marker ends up off.
		NeedGradeUpObj.SetActive(_bHas && !FMGoldLabelCollectionData.IsGradeAvbailable(_nCollectionIndex, _info.m_nId));
		if (!NeedGradeUpObj.activeSelf)
		{
			NeedLevelUpObj.SetActive(_bHas && !FMGoldLabelCollectionData.IsLevelAvailable(_nCollectionIndex, _info.m_nId));
		}
		else		// 랜드마크 레벨 표시 추가
		{
			GoldLabelCollectionInfo info = FMGoldLabelCollectionData.GetGoldLabelCollectionInfo(_nCollectionIndex);
			
			GoldLabelBuildingData data = new GoldLabelBuildingData();
			// TryGetValue replaces data; if the id is missing the grade text is left as it was.
			if (info.BuildingDataDic.TryGetValue(_info.m_nId, out data) == true)
			{
				// Grade index 2 (shown as grade 3) at level m_nLvMax - 1 or higher gives the max
				// text, e.g. m_nLvMax 10 and level 9. Grade index 1 gives the grade-2 text, grade
				// index 2 below that level the grade-3 text, any other grade no change.
				if (data.Level >= _info.GetCard().m_nLvMax - 1 && (int)data.Grade + 1 == 3)
				{
					NeedGradeUp.text = MBText.goldlabel_max;
				}
				else if ((int)data.Grade + 1 == 2)
				{
					NeedGradeUp.text = MBText.goldlabel_grade2;
				}
				else if ((int)data.Grade + 1 == 3)
				{
					NeedGradeUp.text = MBText.goldlabel_grade3;
				}
			}
		}
		
		
		

		m_sprGrade.enabled = false;

		// Owned cards show the special mark, unowned cards the "_off" variants, whose label gets
		// the grade text.
		m_objSpecialMark.SetActive(_bHas);
		m_objGradeSpecial.SetActive(_bHas);
		m_objSpecialMark_off.SetActive(!_bHas);
		m_objGradeSpecial_off.SetActive(!_bHas);

		if (m_objGradeSpecial_off.activeSelf)
			MBUtil.SetTextMultiLabel(m_labelGradeSpecial_off, MBUtilBuilding.GradeToString(m_infoCard.grade));

		m_expGaugeRoot.gameObject.SetActive(false);

		m_VIP.SetActive(false);

		// EventDelegate.Set replaces any existing onClick handlers, so a tap in the collection
		// opens only the info popup.
		EventDelegate.Set(gameObject.GetComponent<UIButton>().onClick, OnClickCollectionCardInfo);
		m_objBuff.SetActive(false);
	}

	/// <summary>
	/// Depends on m_bHas and m_nCollectionIndex from an earlier InitCollectionCard. Unlike that
	/// method it does not reload the image or nation sprite and does not set the grade-up text.
	/// </summary>
	public void					RefreshCollectionCard(MBInfoCard _info)		// 리프래쉬에서만 호출
	{
		m_infoCard = _info;

		m_lbName.text = _info.GetCard().StrName;
		m_lbName.color = m_bHas ? new Color32(0, 0, 0, 180) : new Color32(0, 0, 0, 80);
		m_lbLevel.text = string.Format("LV.{0}", _info.m_nLevel + 1);
		
		SetFrameImageNew(_info.grade, FM_IMG_TYPE.colorNotUse);
		SetFrameImage(_info, false);

		SetGrayScale(!m_bHas, false);
		NeedGradeUpObj.SetActive(m_bHas && !FMGoldLabelCollectionData.IsGradeAvbailable(m_nCollectionIndex, _info.m_nId));
		if (!NeedGradeUpObj.activeSelf)
		{
			NeedLevelUpObj.SetActive(m_bHas && !FMGoldLabelCollectionData.IsLevelAvailable(m_nCollectionIndex, _info.m_nId));
		}

		m_objSpecialMark.SetActive(m_bHas);
		m_objGradeSpecial.SetActive(m_bHas);
		m_objSpecialMark_off.SetActive(!m_bHas);
		m_objGradeSpecial_off.SetActive(!m_bHas);

		if (m_objGradeSpecial_off.activeSelf)
			MBUtil.SetTextMultiLabel(m_labelGradeSpecial_off, MBUtilBuilding.GradeToString(m_infoCard.grade));

		// 연속 출석으로 버프가 하나라도 없으면 (계산하기 귀찮아서 다 끄고 다시 켬 )
		string popupPath = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_GoldLabelCollection");
		FMGoldLabelCollectionPopup popup = MBUIStateManager.Instance.GetLoadedPopup(popupPath) as FMGoldLabelCollectionPopup;

		// Has the loaded collection popup re-evaluate this collection index after the card
		// changed.
		popup.RecheckCondition(m_nCollectionIndex);
		m_objBuff.SetActive(false);
	}

	public void					OnClickCollectionCardInfo()
	{
		// The info popup is parented under the enclosing collection popup and its panels raised by
		// 200 depth so it draws above it. Ownership is passed as !m_bHas, and the popup is
		// registered back on the collection popup.
		GameObject				ptr = MBUtil.LoadPrefabOrigTransform(MBUIBuildingInfoPopup.PathName);

		ptr.transform.parent = gameObject.GetComponentInParent<FMGoldLabelCollectionPopup>().transform;
		ptr.transform.localPosition = Vector3.zero;
		ptr.transform.localScale = Vector3.one;
		UIPanel[] uiPanel = ptr.GetComponentsInChildren<UIPanel>();
		for (int i = 0; i < uiPanel.Length; ++i)
		{
			uiPanel[i].depth += 200;
		}

		ptr.GetComponent<MBUIBuildingInfoPopup>().OpenOnGoldLabelCollection(this, null, !m_bHas);
		gameObject.GetComponentInParent<FMGoldLabelCollectionPopup>().LandmarkInfoPopup = ptr.GetComponent<MBUIBuildingInfoPopup>();
	}

	public override void		SetCard(MBInfoCard infoCard, int depth = 20, bool showExp = false, eFrameType type = eFrameType.Normal, bool bGrayScale = false, int channelMultyple =1, bool startGrade = false, float unfoldCardDelay = 0, bool bMix = false)
	{
		// m_infoCard is set before the base call so overridden methods called from it see the new
		// card.
		m_infoCard = infoCard;

		base.SetCard(infoCard, depth, showExp, type, bGrayScale, channelMultyple, startGrade); 
		if (m_animator != null)
		{
			m_animator.enabled = true;
		}
		ShowVIP(infoCard.isVIPcard);
		SetMultyTag(infoCard.m_nAddExpValue);
		OffNewEffect();

		// Removes any deck left from an earlier display so the frame starts as a single card.
		SetReadyCopy();

		// Runs after unfoldCardDelay: the buff mark shows if the user's buff list has this card id
		// or the server marked it new. Unless startGrade is set, the NEW tag is removed for cards
		// that are not new and the gauge is set without animation.
		System.Action action = delegate ()
		{
			// 연속출석 버프 체크 한다.
			if (infoCard.m_nAddExpValue > 0)
			{
				SetNewBuffEff(MBUserInfo.Instance.CheckBuffList(infoCard.m_nId) || infoCard.isNewTagForServer);
			}
			else
			{
				SetNewBuffEff(MBUserInfo.Instance.CheckBuffList(infoCard.m_nId) || infoCard.isNewTagForServer);
			}

			if (!startGrade)
			{
				if (!infoCard.isNewTag)
				{
					RemoveNewTag();
				}
				UpdateGauge(infoCard);
			}
			
		};
			
		if (m_newIcon != null)
		{
			// The NEW icon follows isNewTag right away, after OffNewEffect just hid it.
			m_newIcon.gameObject.SetActive(infoCard.isNewTag);
		}

		if (m_bShowBuff == true)
			MBGlobal.Instance().DelayFunc(unfoldCardDelay, action);
		else
			m_objBuff.SetActive(false);

		m_texBuilding.material = null;

		// 새로 추가
		MaxConImgVisible(false);
		SetFxEffect(false);

		// Gold First 일 경우에만
		bool maxGauge = false;
		// maxGauge is true only when the card is at max level and its grade equals the card's max
		// grade.
		if (infoCard.IsLevelMax() == true && infoCard.GetCard().m_eMaxGrade == infoCard.grade)
		{
			maxGauge = true;
		}


		// 일단, Gold First의 경우에
		if (infoCard.m_nMaxRewardAmount > 0 && infoCard.m_eMaxRewardType == MB_SHOP_TYPE_ITEM.GOLD)
		{
			// 효과를 나타내 준다.
			PlayMaxEffect(0, maxGauge);
		}
	}

	/// <summary>
	/// Does nothing without m_objMaxCon. After fTime it shows the max image with "x{amount}" and
	/// adds amount times m_nAddExpValue to the open-pack popup's MaxLevelReward, e.g. 500 and 3 add
	/// 1500. m_infoCard is read when the delay ends, not at call time. The sound plays even if the
	/// label is missing.
	/// </summary>
	public void					PlayMaxEffect(float fTime, bool bMaxGauge = false)
	{
		if (m_objMaxCon != null)
		{
			MBGlobal.Instance().DelayFunc(fTime, delegate()
			{
				if (m_labelMaxCon != null)
				{
					MaxConImgVisible(true);
					MBUtil.SetTextMultiLabel(m_labelMaxCon, string.Format("x{0}", m_infoCard.m_nMaxRewardAmount));

					// 팝업을 찾아서 열어 놓은 게, 닫혔을(레벨업+골드보상) 경우를 체크한다.
					string popupPath = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
					FMOpenLandMarkPackPopup popup = MBUIStateManager.Instance.GetLoadedPopup(popupPath) as FMOpenLandMarkPackPopup;
					if (popup != null)
					{
						popup.MaxLevelReward += m_infoCard.m_nMaxRewardAmount * m_infoCard.m_nAddExpValue;
					}
				}
				
				MBSoundManager.Instance().PlayOneShot("get_present_gold");
				

			});
		}
	}

	public void					OnClickedCard()
	{
		GameObject				ptr = MBUtil.LoadPrefabOrigTransform(MBUIBuildingInfoPopup.PathName);

		if (ptr != null)
		{
			// The popup goes under the first open popup if there is one, otherwise under the
			// scene's game UI popup root; its "Root" child is then placed 50 units lower.
			Transform			parent = MBUIStateManager.Instance.GetFirstPopup() != null ? MBUIStateManager.Instance.GetFirstPopup().transform : MBGamePlayManager.Instance().m_SceneGame.m_objGameUIPopup.transform;
			m_infoPopup = ptr.GetComponent<MBUIBuildingInfoPopup>();
			m_infoPopup.transform.parent = parent;
			m_infoPopup.transform.localPosition = Vector3.zero;
			ptr.transform.localScale = Vector3.one;

            m_infoPopup.transform.Find("Root").localScale = Vector3.one;
            m_infoPopup.transform.Find("Root").localPosition = new Vector3(0f, -50f, 0f);

			m_infoPopup.CloseCallback = delegate() {
				return;
			};

			// UI Info Popup Opened
			List<FMResultCardFrame> list = new List<FMResultCardFrame>();
			Transform panel = gameObject.transform.parent;

			// Collects every sibling frame with the same card id, this one included, so the popup
			// can cover all copies of the card.
			for (int i = 0; i < panel.childCount; ++i)
			{
				FMResultCardFrame result = panel.GetChild(i).GetComponent<FMResultCardFrame>();
				if (result != null && result.m_infoCard.m_nId == m_infoCard.m_nId)
				{
					list.Add(result);
				}
			}

			m_infoPopup.OpenOnResultScene(this, list);
			m_infoPopup.SetUpgradeEffectView(false);

			// 렙팩 효과를 주기 위해, 건물 정보 팝업의 참조를 갖게 한다.
			string popupPath = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
			FMOpenLandMarkPackPopup popup = MBUIStateManager.Instance.GetLoadedPopup(popupPath) as FMOpenLandMarkPackPopup;
			// Giving the open-pack popup this info popup reference lets it apply level-pack
			// effects to it.
			if (popup != null)
			{
				popup.InfoPopup = m_infoPopup;
			}

			MBGlobal.Instance().m_MainFrame.BuffAlert = false;
		}
	}

	/// <summary>
	/// Panels are raised by 400 depth. Assigning transform.parent keeps world position, so the
	/// popup stays where it was centered under the first parent when it is moved under this frame,
	/// and it starts hidden.
	/// </summary>
	private void				SetUpGradePopup()
	{
		GameObject				ptr = MBUtil.LoadPrefabOrigTransform(MBUIBuildingInfoPopup.PathName);

		if (ptr != null)
		{
			// 도감에서 warning 안나도록 보완
			UIPanel[] uiPanel = ptr.GetComponentsInChildren<UIPanel>();
			for (int i = 0; i < uiPanel.Length; ++i)
			{
				uiPanel[i].depth += 400;
			}

			Transform			parent = m_parent != null ? m_parent : MBGamePlayManager.Instance().m_SceneGame.m_objGameUIPopup.transform;
			m_infoPopup = ptr.GetComponent<MBUIBuildingInfoPopup>();
			m_infoPopup.transform.parent = parent;
			m_infoPopup.transform.localPosition = Vector3.zero;
			m_infoPopup.transform.parent = transform;

			// 도감에서 나오도록 커스터마이징
			m_infoPopup.transform.Find("Root").localScale = Vector3.one;
			m_infoPopup.gameObject.SetActive(false);

			m_infoPopup.CloseCallback = delegate() {
			};

			ptr.transform.localScale = Vector3.one;
		}
	}

	public void					ShowVIP(bool bVIP)
	{
		if (m_VIP != null)
		{
			// The VIP mark shows only when VIP is globally open and the card is a VIP card.
			m_VIP.SetActive(true == MBGlobal.Instance().IsOpenVIP && bVIP);
		}
	}

	public void					SetFxEffect(bool bVisible)
	{
		if (m_changeEff != null)
		{
			m_changeEff.SetActive(bVisible);
		}
	}

	public void					MaxConImgVisible(bool _bVisible)
	{
		if (null != m_objMaxCon)
		{
			m_objMaxCon.SetActive(_bVisible);
		}
	}

	/// <summary>
	/// Without animation the bar is set straight to m_nExp. With animation: a max reward sets start
	/// equal to end, so DoExpProgressBar returns at once; a new card whose exp equals the added
	/// value starts at 0; otherwise it starts at exp minus the added value, e.g. exp 120 and added
	/// 30 animate 90 to 120.
	/// </summary>
	public void					UpdateGauge(MBInfoCard infoCard, bool animation = false)
	{
		// 새로운 카드일 경우
		float startExp = 0;
		float endExp = 0;

		if (infoCard.isNewTag == true)
		{
			if (animation == true)
			{


				if(infoCard.m_nMaxRewardAmount > 0)
				{
					startExp = endExp = System.Convert.ToSingle(infoCard.m_nExp);
				}
				else if(infoCard.m_nExp == infoCard.m_nAddExpValue) 
				{
					startExp = 0;
					endExp = System.Convert.ToSingle(infoCard.m_nExp);
				}
				else
				{
					startExp = System.Convert.ToSingle(infoCard.m_nExp - infoCard.m_nAddExpValue);
					endExp = System.Convert.ToSingle(infoCard.m_nExp);
				}

				Debug.LogRed(string.Format("###[New] 카드:{0}, 시작값:{1} 끝값:{2} 돈받았나?:{3}", infoCard.GetCard().StrName, startExp, endExp, infoCard.m_nMaxRewardAmount));
				MBGlobal.Instance().DelayFunc(DoExpProgressBar(startExp, endExp));
			}
			else
			{
				SetExpBar(System.Convert.ToSingle(infoCard.m_nExp));
			}
		}
		else
		{
			if (animation == true)
			{

				if(infoCard.m_nMaxRewardAmount > 0)
				{
					startExp = endExp = System.Convert.ToSingle(infoCard.m_nExp);
				}
				else 
				{
					startExp = System.Convert.ToSingle(infoCard.m_nExp - infoCard.m_nAddExpValue);
					endExp = System.Convert.ToSingle(infoCard.m_nExp);
				}

				Debug.LogRed(string.Format("### 카드:{0}, 시작값:{1} 끝값:{2} 돈받았나?:{3}", infoCard.GetCard().StrName, startExp, endExp, infoCard.m_nMaxRewardAmount));
				MBGlobal.Instance().DelayFunc(DoExpProgressBar(startExp, endExp));
			}
			else
			{
				SetExpBar(infoCard.m_nExp);
			}
		}
	}

	public override void		ActiveProgress(bool active, bool animation = false)
	{
		// The base is always called without animation; the gauge animation is handled by
		// UpdateGauge.
		base.ActiveProgress(active, false);
		UpdateGauge(m_infoCard, animation);
	}

	public override void		UpdateInfoByUpgrade(MBInfoCard infoCard, int depth = 20, bool showExp = false, eFrameType type = eFrameType.Normal)
	{
		m_infoCard = infoCard;

		SetFrameImage(infoCard.grade);
		UpdateGauge(infoCard);
		SetNewBuffEff(true);
	}

	/// <summary>
	/// The gauge and buff mark are updated before the base level-up handling runs.
	/// </summary>
	public override void		UpdateInfoByLevelUp(MBInfoCard infoCard, int depth = 20, bool showExp = false, eFrameType type = eFrameType.Normal)
	{
		m_infoCard = infoCard;

		UpdateGauge(infoCard);
		SetNewBuffEff(true);
		base.UpdateInfoByLevelUp(infoCard, depth, showExp, eFrameType.Normal);
	}

	private void				SetNewBuffEff(bool value)
	{
		if (m_objBuff != null)
		{
			m_objBuff.SetActive(value);
		}
	}

	/// <summary>
	/// Raises the bar in steps of the first entry of the card's exp table, forced to 1 if 0 or
	/// less. Each step waits the length of the "ExpGauge_ani" clip, 0 when it or the animator is
	/// missing. Example: 90 to 120 with step 25 gives 115, then 120 by clamping.
	/// </summary>
	IEnumerator					DoExpProgressBar(float startExp, float endExp)
	{
		// 시작값과, 끝값 차이가 0이면 실행하지 않는다.
		if(startExp >= endExp)
		{
			yield break;
		}
		
		float currentExp = startExp;
		MBDataExp expData = MBCard.GetExpData(m_infoCard.GetCard().m_nExpType, m_infoCard.GetCard().m_eStartGrade);
		float gapExp = expData.GetExp(0);

        // 경험치가 0일 때는...? 예를 들면 랜드마크가.
        if (gapExp <= 0)
        {
            gapExp = 1;
        }

		float animTime = 0f;
		if (m_expAddAnim != null)
		{
			m_expAddAnim.enabled = false;
			AnimationClip[] clips = m_expAddAnim.runtimeAnimatorController.animationClips;
			for (int nLoop = 0; nLoop < clips.Length; ++nLoop)
			{
				if (clips[nLoop].name.CompareTo("ExpGauge_ani") == 0)
				{
					animTime = clips[nLoop].length;
					break;
				}
			}
		}

		// 경험치를 늘려준다.
		while (currentExp < endExp)
		{
			currentExp += gapExp;

			if(currentExp > endExp)
			{
				currentExp = endExp;
			}
			
			SetExpBar(currentExp);

			// The arrow and gauge animations play only while m_bUpdateAble is set.
			if (m_bUpdateAble && m_animArrowIcon != null && !m_animArrowIcon.isPlaying)
				m_animArrowIcon.Play();

			if (m_expAddAnim != null && m_bUpdateAble)
			{
				m_expAddAnim.enabled = true;
				m_expAddAnim.Play("ExpGauge_ani");
			}


			yield return new WaitForSeconds(animTime);
		}
	}

	public void					SetReadyCopy()
	{
		if (m_newEff != null)
		{
			// m_newEff is moved back onto this frame first, since OnNewEffect parents it inside
			// the first deck card.
			m_newEff.transform.parent = transform;
		}
		if (m_listCopyInfo == null || m_listCopyInfo.Count == 0)
		{
			// 복사되기 전에 자신의 카드 프레임 루트를 활성화 시켜준다.
			m_root.gameObject.SetActive(true);
		}

		if (m_listCopyInfo.Count > 0)
		{
			int i = m_listCopyInfo.Count;
			// Walks the deck from last to first. Later entries have their pooled cards deactivated
			// and returned; entry 0 holds this frame's root, whose contents go back under this
			// transform at 0.8 scale with reset rotation and position. Tweens are stopped before
			// each holder is destroyed.
			while (i-- > 0)
			{
				iTween.Stop(m_listCopyInfo[i]);
				if (i == 0)
				{
					for (int nLoop = 0; nLoop < m_listCopyInfo[i].transform.childCount; ++nLoop)
					{
						Transform child = m_listCopyInfo[i].transform.GetChild(nLoop);
						child.parent = transform;
						child.localScale = Vector3.one * 0.8f;
						child.localRotation = Quaternion.identity;
						child.localPosition = Vector3.zero;
					}
				}
				else
				{
					for (int nLoop = 0; nLoop < m_listCopyInfo[i].transform.childCount; ++nLoop)
					{
						m_listCopyInfo[i].transform.GetChild(nLoop).gameObject.SetActive(false);
						m_poolSimpleCard.Store(m_listCopyInfo[i].transform.GetChild(nLoop).gameObject);
					}
				}
				if (m_listCopyInfo[i] != null)
				{
					DestroyObject(m_listCopyInfo[i]);
				}
			}
		}

		if (m_listCopyInfo != null)
		{
			m_listCopyInfo.Clear();
		}
		else
		{
			m_listCopyInfo = new List<GameObject>();
		}
		// 복사되기 전에 자신의 카드 프레임 루트를 활성화 시켜준다.
		m_root.gameObject.SetActive(true);
	}
	private void				CopyCardInfo(int count, bool isNew = false, float animTime = 0.3f)
	{

		// 이전 카드 뭉치 초기화 하기
		SetReadyCopy();

		if (m_copyDeck == null)
		{
			m_copyDeck = new GameObject("copyDeck");
			m_copyDeck.transform.parent = transform;
		}
		m_copyDeck.transform.localScale = Vector3.one;
		m_copyDeck.transform.localPosition = Vector3.zero;
		// Card count is count + 1 capped at 10: count 3 gives 4, count 12 gives 10. Card 0 is this
		// frame's own root.
		int length = (count >= 10 ? 10 : count + 1);


		for (int nLoop = 0; nLoop < length; ++nLoop)
		{
			GameObject posRoot = new GameObject("posRoot");
			GameObject copy = null;
			if (nLoop == 0)
			{
				copy = m_root.gameObject;
			}
			else
			{
				copy = m_poolSimpleCard.Get(m_copyDeck.transform);
				copy.SetLayerIncludeChild(10);
				SetSimple(copy);
			}
			copy.SetActive(true);
			copy.name = "InfoFrame";
			copy.transform.parent = posRoot.transform;
			copy.transform.localScale = Vector3.one;

			posRoot.transform.parent = m_copyDeck.transform;
			posRoot.transform.localScale = Vector3.one * 0.8f;
			posRoot.transform.localPosition = Vector3.zero;

			// Fan layout: angle = 15/length, so the total tilt is 15 degrees and rotAngle is 7.5.
			// With length 4 and frame height 200: angle 3.75, offset 7.5, x positions -15, -7.5,
			// 0, 7.5, rotations 7.5, 3.75, 0, -3.75. A single card is not moved or rotated.
			float angle = 15f / length;
			float rotAngle = (length * angle) / 2;
			float offset = (angle * m_sprFrame.height) / 100;
			float startPos = -((length * offset) / 2);
			if (length > 1)
			{
				iTween.MoveTo(posRoot, iTween.Hash("position", new Vector3(offset * nLoop + startPos, 0f, 0f), "time", animTime, "islocal", true));
				copy.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -(angle * nLoop) + rotAngle));
			}
			// Only the own card shows its level text and has its New and Buff sprites hidden.
			if (nLoop == 0)
			{
				copy.transform.Find("Card_Common/Level/Level Text").gameObject.SetActive((nLoop == 0));
				GameObject newIconObj = copy.transform.Find("Card_Common/Sprite New").gameObject;
				newIconObj.SetActive(false);

				GameObject buffObj = copy.transform.Find("Card_Common/Sprite Buff").gameObject;
				buffObj.SetActive(false);
			}
			var panel = copy.transform.GetComponent<UIPanel>();
			if (null != panel)
			{
				// Depth falls by index so card 0 draws on top of the pooled copies.
				panel.depth = m_root.GetComponent<UIPanel>().depth - nLoop;
			}
			m_listCopyInfo.Add(posRoot);
		}

		m_copyDeck.SetLayerIncludeChild(10);
	}
	/// <summary>
	/// Copies the image and frame look of this card onto a pooled simple card. The image number
	/// comes from the current chessman when one exists, otherwise 0; all four frame corners copy
	/// sprite and color.
	/// </summary>
	private void				SetSimple(GameObject cardObj)
	{
		var simpleCard = cardObj.GetComponent<MBPackOpenSimpleCard>();
		if (null == simpleCard)
		{
			return;
		}

		// 건물 이미지 종류를 확인.
		int imgNum = 0;
		if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
		{
			imgNum = MBUtil.GetBuildingImageNumFromChessman(MBChessManManager.Instance().GetChessManByOrder(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order));
		}

		if (m_infoCard.GetCard().GetCardType() == MB_CARD_TYPE_PROPS._BUILD)
		{
			MBUtil.LoadCardImgTextureBundleOrPath(simpleCard.texBuilding, m_infoCard.GetCard().GetCardImgType(imgNum), MBResConst.sprites_building);
		}
		else
		{
			MBUtil.LoadCardImgTextureBundleOrPath(simpleCard.texBuilding, m_infoCard.GetCard().GetCardImgType(imgNum), string.Format(MBResConst.sprites_player, imgNum));
		}

		simpleCard.sprFrame.spriteName = m_sprFrame.spriteName;
		for (int nLoop = 0; nLoop < 4; ++nLoop)
		{
			simpleCard.sprFrameCorner[nLoop].spriteName = m_sprFrameCorner[nLoop].spriteName;
			simpleCard.sprFrameCorner[nLoop].color = m_sprFrameCorner[nLoop].color;
		}
	}
	public void					OffNewEffect()
	{
		if (m_newIcon != null)
		{
			m_newIcon.gameObject.SetActive(false);
		}

		if (m_newEff != null)
		{
			m_newEff.transform.parent = transform;
			m_newEff.SetActive(false);
		}
	}
	/// <summary>
	/// Works only while a deck exists. Lights the first card's New sprite, lazily finds the
	/// "NewIcon" child and attaches it there at 1.25 scale, gives that card's panel sorting order 1
	/// and a render queue starting at 3200, and shows the effect after 0.3 seconds.
	/// </summary>
	public void					OnNewEffect()
	{

		if (m_listCopyInfo.Count > 0)
		{
			GameObject go_newFx = m_listCopyInfo[0].transform.Find("InfoFrame/Card_Common/Sprite New").gameObject;
			go_newFx.SetActive(true);

			if (m_newEff == null)
			{
				m_newEff = transform.Find("NewIcon").gameObject;
			}
			m_newEff.transform.parent = go_newFx.transform;
			m_newEff.transform.localPosition = Vector3.zero;
			m_newEff.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
			m_newEff.transform.localRotation = go_newFx.transform.localRotation;

			UIPanel tempPanel = m_listCopyInfo[0].transform.Find("InfoFrame").GetComponent<UIPanel>();

			tempPanel.sortingOrder = 1;

			m_newEff.SetActive(false);

			tempPanel.renderQueue = UIPanel.RenderQueue.StartAt;
			tempPanel.startingRenderQueue = 3200;

			MBGlobal.Instance().DelayFunc(0.3f, delegate ()
			{
				m_newEff.SetActive(true);
			});
		}
	}
}
