/*
 * Drives a dice info screen with a left panel (name, level, 3D card, buy, level-up and sell
 * buttons, stat bars) and a right preview panel. Awake loads the stat prefab under m_parentStat
 * through SetLinks, collects its status bars, then moves widgets depending on whether the aspect
 * ratio fits both panels on one page. ApplyMainInfoData stores the dice in m_data and refreshes
 * the header, frames and buttons through SetButton. ApplyStatus rebuilds and fills the stat rows,
 * and AddGaugeMax redraws the same rows from m_data when the max toggle changes. PreviewOn
 * switches between the two panels and calls both appliers; on a one-page layout both panels stay
 * visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiceCardInfo : MonoBehaviour
{
	/// <summary>
	/// Selects the button anchor offsets in Awake: NORMAL uses the smaller x offset and SELECT the
	/// larger one, in both layouts.
	/// </summary>
	public enum FM_VIEWTYPE : int
	{
		NORMAL = 0,
		SELECT = 1,
	}

	/// <summary>
	/// Awake reads this only once, so it has to be set on the prefab or before the component wakes.
	/// </summary>
	public FM_VIEWTYPE viewType;
	/// <summary>
	/// Written only by ApplyMainInfoData (null input never reaches it). OpenPreview, ClosePreview,
	/// PreviewOn's close-button check and AddGaugeMax all read it.
	/// </summary>
	MBInfoDiceData m_data;

	#region encapsulation
	public MBInfoDiceData DiceCardData
	{
		get { return m_data; }
	}
	/// <summary>
	/// ApplyMainInfoData writes false here after each refresh, so a newly shown dice starts with
	/// the max toggle off.
	/// </summary>
	public bool MaxBT
	{
		set { m_maxBT.value = value; }
	}
	/// <summary>
	/// Consumed by ApplyStatus to decide whether the stat rows are rebuilt, and reset to false at
	/// its end.
	/// </summary>
	public bool IsReinforceProgress
	{
		set { m_bReinforceProgress = value; }
	}
	/// <summary>
	/// Like IsReinforceProgress, this is read and then cleared by ApplyStatus; while true it forces
	/// a rebuild of the stat rows.
	/// </summary>
	public bool IsEquipProcess
	{
		set { m_bEquipProcess = value; }
	}
	#endregion

	#region unity member
	public UIAnchor m_anchor;
	[Header("[왼쪽 정보창]")]
	public GameObject m_info;
    public List<MBDiceStatusBar> m_StatSlider;
	public GameObject m_unlockFrame;
	public GameObject m_lockFrame;
	// 3D 오브젝트 뷰
	public MBDiceCard3D m_dice3DView;
	public UILabel m_name;
	public UILabel m_level;
	public GameObject m_thumbnail;
	public UILabel m_buyPriceLabel;
	public UILabel m_LockLabel;
	[SerializeField]
	GameObject m_previewEnableBT;
	[SerializeField]
	GameObject m_previewDisableBT;
	public GameObject m_infoCloseBT;
	[SerializeField]
	UIToggle m_maxBT;
	/// <summary>
	/// SetButton picks one entry by index and hides the rest. Right list: 0 is buy, 1 is level-up,
	/// 2 is max level. Left list: 0 is a retained dice that is not in use, 1 is the dice in use, 2
	/// is a mission not yet complete, 3 is a mission complete.
	/// </summary>
	public List<GameObject> m_btn_BuyTypeSelector_R;
	public List<GameObject> m_btn_BuyTypeSelector_L;
	public GameObject m_btL;
	public GameObject m_btR;
	public GameObject m_btGotoStore;
	public GameObject m_btNotAvailable;
	public GameObject m_goLimitEdition;
	public GameObject m_goLimitBubble;

	[Header("[오른쪽 미리보기]")]
	public MBDicePreview m_preview;
	public GameObject m_previewBG;
	public GameObject m_title;
	[SerializeField]
	GameObject m_closeBT;
	[SerializeField]
	GameObject m_useTagOnPreview;
	[SerializeField]
	GameObject m_titleOnPreview;
	public Camera m_preview3DCam;
	public bool m_isPreview;

	public GameObject m_goDiceSellBtn;
	public GameObject m_goDiceSellBtn_off;

	[Header("[강화버튼 할인]")]
	public GameObject m_goLvupSale;
	public UILabel m_labelLvupSaleText;

	public GameObject m_goLvupSalePrice;
	public UILabel m_labelLvupSalePrice;

	[Header("[주사위 오류 표기]")]
	public UILabel m_labelDiceError;
	#endregion

	// 해상도 비율에 따른 레이아웃 처리
	bool m_isOnePage;

	#region struct member
	/// <summary>
	/// 프리팹에서 붙인 스크롤뷰
	/// </summary>
	public UIScrollView m_scrollView;
	/// <summary>
	/// 씬에서 결정된 stat 레이아웃의 부모 오브젝트
	/// </summary>
	public GameObject m_parentStat;
	/// <summary>
	/// 프리팹으로 만들어진 granD 오브젝트
	/// </summary>
	GameObject m_statObj;
	/// <summary>
	/// 강화버튼의 레이아웃을 다시 잡도록 하기 위함
	/// </summary>
	public UIAnchor m_btAnchor;
	/// <summary>
	/// 스탯을 프리팹에서 인스턴스하기 위함
	/// </summary>
	public GameObject m_objModelStat;
	/// <summary>
	/// 인스턴스된 자금 위치
	/// </summary>
	private GameObject objGrid;

	/// <summary>
	/// Both flags are written through the public setters and cleared together at the end of
	/// ApplyStatus.
	/// </summary>
	private bool m_bReinforceProgress = false;
	private bool m_bEquipProcess = false;
	#endregion

	#region unity members
	// 스탯 슬라이더 최대 표현
	public GameObject m_statScrollBar;
	/// <summary>
	/// SetLinks replaces this with the loaded prefab's "Scroll Bar" when that child exists.
	/// </summary>
	public UIScrollBar m_scrollBar;
	#endregion

	// 스킬 전체보기 버튼 이벤트에서 button에 링크되어 할당되는 상태변수
	private bool m_bTogglePass = true;

	// 스탯 배열 체크 타입
	MB_DICE_STAT[] diceSkill = {
		MB_DICE_STAT.DICE_CONTROL ,
		MB_DICE_STAT.EXP_BONUS,
		MB_DICE_STAT.JAIL_ESCAPE_TICKET,
		MB_DICE_STAT.CON_BONUS,
		MB_DICE_STAT.TRANSFER_SALE,
		MB_DICE_STAT.PASSAGE_SALE,
		MB_DICE_STAT.DONATION_SALE,
		MB_DICE_STAT.PURCHASE_COST_DISCOUNT,
		MB_DICE_STAT.SALARY_BONUS,
		MB_DICE_STAT.WORLD_TRAVEL_SALE,
		MB_DICE_STAT.JAIL_ESCAPE_SALE
	};

    /// <summary>
    /// 프리팹 레퍼런스 연결
    /// </summary>
    private void Awake()
	{
		// Must run first: everything below uses m_statObj, objGrid, m_scrollView and m_scrollBar,
		// which SetLinks points at the freshly loaded prefab.
		SetLinks();

		// 강화창에 따로 붙이던 버튼 레이아웃 수정 처리
		if (m_btAnchor != null && m_statObj != null)
		{
			// Anchors the button row to the loaded stat object rather than the grid it replaced.
			m_btAnchor.container = m_statObj;
		}

		// A ratio of 0.75 counts as one page, while 0.5625 does not. SetStatObj and the preview
		// methods repeat or reuse this test.
		m_isOnePage = MBCameraScale.AspectRatio >= 0.74f;
		if (m_isOnePage)
		{
			if(null != m_goDiceSellBtn)
			{
				m_goDiceSellBtn.transform.localPosition = new Vector3(32.1f, 81f, 0);
			}
			m_anchor.pixelOffset.y = 230f;
			
			m_previewBG.transform.localScale = Vector3.one * 0.93f;
			m_previewBG.transform.localPosition = new Vector3(20f, 140f);

			m_preview3DCam.rect = new Rect(m_preview3DCam.rect.x + 0.019f,
				0.57f,
				m_preview3DCam.rect.width - 0.035f,
				0.27f);

			m_name.transform.localPosition = new Vector3(-75, 490);
			m_name.color = Color.white;
			m_name.effectStyle = UILabel.Effect.Outline8;
			m_name.effectColor = Color.black;
			m_name.fontSize = 40;
			m_thumbnail.SetActive(false);

			// Needs objGrid, which SetLinks sets only when m_parentStat is assigned. The grid is
			// moved 235 left and 28 down, so (0,0) becomes (-235,-28).
			Vector3 savedStatDistance = Vector3.zero;
			var statgridTr = objGrid.transform;
			savedStatDistance = statgridTr.localPosition;
			savedStatDistance.x -= 235f;
			savedStatDistance.y -= 28f;
			statgridTr.localPosition = savedStatDistance;

			// Uses the same 1.8 scale that SetStatObj later applies to rebuilt rows on one-page
			// layouts.
			for (int i = 0; i < m_StatSlider.Count; i++)
			{
                m_StatSlider[i].SetScale(1.8f);
			}

			// On one page the preview is always shown beside the info, so the button that would
			// close it stays hidden.
			if (null != m_previewDisableBT)
			{
				m_previewDisableBT.SetActive(false);
			}

			// 세로 스크롤을 넘어갔을때, 적당한 영역에 버튼들을 다시 그림
			if (m_btAnchor != null)
			{
				if (viewType == FM_VIEWTYPE.NORMAL)
				{
					m_btAnchor.pixelOffset = new Vector2(188f, 31f);
				}
				else
				{
					m_btAnchor.pixelOffset = new Vector2(252.4f, 30.9f);
				}
			}

			if (m_scrollView != null)
			{
				var panel = m_scrollView.GetComponent<UIPanel>();
				// Shrinks the clipped area so that the rows fit the smaller one-page region.
				panel.baseClipRegion = new Vector4(0.0f, 0.0f, 847.9f, 254.5f);
				panel.clipOffset = new Vector2(311.7f, -76.4f);
			}

			if (m_statObj != null)
			{
				m_statObj.GetComponent<UIScrollView>().ResetPosition();
				m_statObj.transform.localPosition = new Vector3(-20, 0.0f, 0.0f);
			}

			if (m_scrollBar != null)
			{
				m_scrollBar.transform.localPosition = new Vector3(650f, -87f);
				m_scrollBar.backgroundWidget.height = 240;
				m_scrollBar.foregroundWidget.height = 240;
			}
		}
		else if (m_btAnchor != null)
		{
			if (viewType == FM_VIEWTYPE.NORMAL)
			{
				m_btAnchor.pixelOffset = new Vector2(82.31f, 21.72f);
			}
			else
			{
				m_btAnchor.pixelOffset = new Vector2(151f, 21.72f);
			}
		}

		if (m_btAnchor != null)
		{
			// The anchor lays itself out once with the offset chosen above instead of
			// recalculating every frame.
			m_btAnchor.runOnlyOnce = true;
		}

		// widescreen 인 경우
		// 화이트 스크린이 좌우로 조금 보이는것을 보완..
		// 강제로 카메라 렉트를 흔들어 카메라 가운데 정렬과 보이는 하단 부분을 auto fring을 통해 처리해 본다.)
		if (MBCameraScale.AspectRatio < 0.5625f)
		{
			// The camera viewport grows with MBCameraScale.Gap. With a gap of 0.1, x moves 0.03
			// left and the width grows by 0.08.
			m_preview3DCam.rect = new Rect(m_preview3DCam.rect.x - MBCameraScale.Gap * 0.3f, 
				m_preview3DCam.rect.y,
				m_preview3DCam.rect.width + MBCameraScale.Gap * 0.8f, 
				m_preview3DCam.rect.height);
		}
	}

	/// <summary>
	/// 프리팹으로부터 
	/// </summary>
	void SetLinks()
	{
        // Without m_parentStat the inspector links are kept as they are, and objGrid stays null.
        if (m_parentStat != null)
        {
			bool isWideScreen = MBCameraScale.Gap > 0.15f;

            // 자식 오브젝트에서 grid를 가져온다.
            m_statObj = (m_parentStat.transform.Find("grid")).gameObject;
            // The placeholder grid in the scene is destroyed and replaced by the prefab instance
            // loaded below.
            if (m_statObj != null)
            {
                GameObject.Destroy(m_statObj);
            }
            if (m_statScrollBar != null)
            {
                GameObject.Destroy(m_statScrollBar);
            }

            // 프리팹을 읽어 부모 아래에 넣어넣는다.
            var path = string.Format("{0}DiceStat_181231", MBResConst.UI_PREFAB_PATH);

            m_statObj = MBUtil.LoadPrefabOrigTransform(path, m_parentStat, true, 1);

            // 프리팹을 가져온 그리드를 m_objGrid에 연결한다.
            objGrid = (m_statObj.transform.Find("grid")).gameObject;
            // The scroll bar is optional. When it is missing, m_statScrollBar and m_scrollBar stay
            // as they were (the old bar is already destroyed).
            if (m_statObj.transform.Find("Scroll Bar") != null)
            {
                m_statScrollBar = (m_statObj.transform.Find("Scroll Bar")).gameObject;
            }
            if (m_statScrollBar != null)
            {
                // The bar is reparented beside the loaded object under m_parentStat, not kept
                // inside it.
                m_statScrollBar.transform.parent = m_parentStat.transform;
                m_scrollBar = m_statScrollBar.GetComponent<UIScrollBar>();
            }

            m_scrollView = m_statObj.transform.GetComponent<UIScrollView>();
            if (m_scrollBar != null)
            {
                // Links the bar to the view and always shows it. ApplyStatus later turns the bar
                // on or off by row count.
                m_scrollView.verticalScrollBar = m_scrollBar;
                m_scrollView.showScrollBars = UIScrollView.ShowCondition.Always;
            }

            // Any sliders assigned in the inspector are dropped, and the list is refilled with one
            // entry per grid child (null if that child has no MBDiceStatusBar).
            if (m_StatSlider != null) { m_StatSlider.Clear(); };

            if (objGrid != null)
            {
                for (int i = 0; i < objGrid.transform.childCount; i++)
                {
                    MBDiceStatusBar stat = objGrid.transform.GetChild(i).GetComponent<MBDiceStatusBar>();
                    m_StatSlider.Add(stat);
                }
            }

            // Lowers the loaded stat object by 10 units from where it was loaded.
            m_statObj.transform.localPosition = new Vector3(m_statObj.transform.localPosition.x, m_statObj.transform.localPosition.y - 10);
        }
	}

	/// <summary>
	/// Rebuilds the grid with nStatCnt copies of m_objModelStat and makes m_StatSlider list exactly
	/// those rows, in order.
	/// </summary>
	void SetStatObj(int nStatCnt)
	{
		if (objGrid == null)
			return;

		bool isOnePage = MBCameraScale.AspectRatio >= 0.74f;
		for (int i = 0; i < objGrid.transform.childCount; i++)
        {
			// Unity's Destroy is deferred to the end of the frame, so childCount and GetChild stay
			// stable while this loop runs.
			Destroy(objGrid.transform.GetChild(i).gameObject);
		}
		if (m_StatSlider != null) {
			m_StatSlider.Clear ();
		};


		for (int i = 0; i < nStatCnt; i++)
        {
			// If m_objModelStat is unassigned, no rows are created and m_StatSlider stays empty.
			if (m_objModelStat != null)
            {
				GameObject trans = GameObject.Instantiate (m_objModelStat);
				if (trans != null)
                {
					trans.transform.parent = objGrid.transform;
					trans.transform.localScale = Vector3.one;
					// Rows are spaced 45 units apart: row 0 sits at y -23, row 1 at -68, row 2 at
					// -113.
					trans.transform.localPosition = new Vector3 (0, -23 - (i * 45), 0);
					trans.SetActive (true);

					MBDiceStatusBar stat = trans.transform.GetComponent<MBDiceStatusBar> ();
					m_StatSlider.Add(stat);
				}
			}
		}

		for (int i = 0; i < m_StatSlider.Count; i++)
		{
			m_StatSlider[i].SetScale(isOnePage ? 1.8f : 1.0f);
		}
	}

	/// <summary>
	/// Counts the diceSkill stats with a positive value, but never returns fewer than 5. Three
	/// positive stats give 5 rows, seven give 7, and ApplyStatus disables the unused ones.
	/// </summary>
	int GetStatCnt(MBInfoDiceData DiceData)
	{
		int statMaxCnt = 0;

		for (int i = 0; i < diceSkill.Length; ++i)
		{
			MB_DICE_STAT diceStat = diceSkill[i];

			int stat = DiceData.GetStat(diceStat);
			int maxData = DiceData.GetMaxData(diceStat);

			if (stat > 0)
				statMaxCnt++;
		}

		if (statMaxCnt < 5)
			statMaxCnt = 5;

		return statMaxCnt;
	}

	#region ui event

    /// <summary>
    /// Preview 버튼으로 오픈된 상황에서 닫기 버튼의 설정
    /// </summary>
    /// <param name="visible"></param>
    public void SetPreviewBT(bool visible)
	{
		// On a one-page layout the preview never counts as open, and the disable button is left
		// untouched.
		m_isPreview = visible && !m_isOnePage;
		m_previewEnableBT.SetActive(m_isPreview);
		if (m_previewDisableBT != null && !m_isOnePage)
		{
			m_previewDisableBT.SetActive(!m_isPreview);
		}
	}

	/// <summary>
	/// 상세 정보 창을 켤 때요
	/// </summary>
	public void OpenPreview()
	{
		PreviewOn(true, m_data);
	}	

	/// <summary>
	/// 상세정보창을 끌 때요.
	/// </summary>
	public void ClosePreview()
	{
		PreviewOn(false, m_data, true);
	}

	/// <summary>
	/// The first call after m_bTogglePass is set is swallowed and clears the flag. Each later call
	/// redraws the bars through AddGaugeMax with the toggle's current value.
	/// </summary>
	public void OnClickedMax()
	{
		// 서버에서 내려주는 값 플러스
		if (!m_bTogglePass)
		{
			AddGaugeMax(m_maxBT.value);
		}
		else
		{
			m_bTogglePass = false;
		}
	}

	public void OffCloseBtn()
	{
		m_closeBT.SetActive(false);
	}
	#endregion

	// 미리보기창 열고 닫기
	public void PreviewOn(bool on, MBInfoDiceData dice, bool _bPreviewClose = false)
	{
		// With m_isOnePage every "on ||" and "!on ||" test is true, so the preview and the info
		// panel are both shown whatever on is.
		m_previewBG.SetActive(on || m_isOnePage);
		m_preview.gameObject.SetActive(on || m_isOnePage);
		// The close button appears only on a two-panel layout, and only when the dice being
		// previewed is the same inventory item as the last one applied to m_data.
		m_closeBT.SetActive(on && !m_isOnePage
			&& m_data != null && dice != null && m_data.m_i64InvenId == dice.m_i64InvenId);
		m_info.SetActive(!on || m_isOnePage);
		m_name.gameObject.SetActive(!on || m_isOnePage);
		m_dice3DView.gameObject.SetActive(!on || m_isOnePage);

		if(on || m_isOnePage)
		{
			// dice is read without a null check here and in the other branches.
			m_preview.SetDice(dice.GetDiceData(), dice.LevelMax);
		}
			
		// With _bPreviewClose set (as ClosePreview passes), only the header and buttons refresh,
		// and the stat rows keep their current values.
		if (!on || m_isOnePage)
		{
			ApplyMainInfoData(dice);
			if (!_bPreviewClose)
			{
				ApplyStatus(dice);
			}
		}

		if (null != m_infoCloseBT)
		{
			// Reads m_info after it was toggled above, so the button follows the info panel's new
			// state.
			m_infoCloseBT.SetActive(!m_isOnePage && m_info.activeInHierarchy);
		}

		// Depends on m_previewBG being set first in this method.
		m_title.SetActive(m_previewBG.activeInHierarchy && !m_isOnePage);
		m_titleOnPreview.SetActive(m_isOnePage);

		if (m_useTagOnPreview != null)
		{
			m_useTagOnPreview.SetActive(MBUserInfo.Instance.usingDice.m_i64InvenId == dice.m_i64InvenId);
		}

		if (m_scrollView != null)
		{
			// Scrolls the stat list back to its start after every panel switch.
			m_scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Shows only the button at idx and returns it. If idx is past the end, it returns null and
	/// changes nothing.
	/// </summary>
	GameObject SetActiveBT(List<GameObject> btObjs, int idx)
	{
		if (idx > btObjs.Count - 1)
			return null;

		for (int i = 0; i < btObjs.Count; i++)
		{
			if (i == idx)
				btObjs[i].SetActive(true);
			else
				btObjs[i].SetActive(false);
		}

		return btObjs[idx];
	}

	void OffAll(List<GameObject> btObjs)
	{
		for (int i = 0; i < btObjs.Count; i++)
		{
			btObjs[i].SetActive(false);
		}
	}

	/// <summary>
	/// Chooses which buy, level-up, store and sell buttons are visible for info, and sets prices on
	/// the chosen MBBuyButton components.
	/// </summary>
	public void SetButton(MBInfoDiceData info)
	{
		GameObject btObjBuyL = null;
		GameObject btObjBuyR = null;

		// 무료주사위가 아니고, 구매할 수 없는 경우 '준비중'버튼을 출력한다.
		if (null != m_btNotAvailable)
		{
			m_btNotAvailable.SetActive(false);
		}

		// '한정판' 버튼을 출력하지 않는다.
		if (null != m_goLimitEdition)
		{
			m_goLimitEdition.SetActive(false);
		}

		// '한정판' 제한정보(기간) 버블을 출력하지 않는다.
		if (null != m_goLimitBubble)
		{
			m_goLimitBubble.SetActive(false);
		}
		
		// The three early-exit cases apply only to a dice that is neither in use nor owned. Each
		// one hides both button groups and both sell buttons, then returns.
		if (info.m_dataId != MBUserInfo.Instance.usingDice.m_dataId)
		{
			if (!info.IsRetain)
			{
				// 무료 보상 주사위 
				if (info.m_objDice.m_ePriceType == MB_SHOP_TYPE_PRICE.FREE_DICE_REWARD)
				{
					m_btR.SetActive(false);
					m_btL.SetActive(false);

					if (null != m_btGotoStore)
						m_btGotoStore.SetActive(true);

					if(null != m_goDiceSellBtn)
					{
						m_goDiceSellBtn.SetActive(false);
					}

					if(null != m_goDiceSellBtn_off)
					{
						m_goDiceSellBtn_off.SetActive(false);
					}
					return;
				}
				// 한정 기간 단계 강화
				else if(info.m_objDice.m_ePriceType == MB_SHOP_TYPE_PRICE.LIMIED_PERIOD_PIECE)	
				{
					m_btR.SetActive(false);
					m_btL.SetActive(false);

					if (null != m_btGotoStore)
						m_btGotoStore.SetActive(true);

					if ( null != m_goLimitEdition )
						m_goLimitEdition.SetActive( true );
					
					if ( null != m_goLimitBubble )
						m_goLimitBubble.SetActive( true );

					if(null != m_goDiceSellBtn)
					{
						m_goDiceSellBtn.SetActive(false);
					}

					if(null != m_goDiceSellBtn_off)
					{
						m_goDiceSellBtn_off.SetActive(false);
					}
					return;
				}
				// 준비중인 상품  
				else if (info.m_objDice.m_ePriceType == MB_SHOP_TYPE_PRICE.NOT_FOR_SALE)
				{
					m_btR.SetActive(false);
					m_btL.SetActive(false);

					if (null != m_btGotoStore)
						m_btGotoStore.SetActive(false);

					if (null != m_btNotAvailable)
						m_btNotAvailable.SetActive(true);

					if(null != m_goDiceSellBtn)
					{
						m_goDiceSellBtn.SetActive(false);
					}

					if(null != m_goDiceSellBtn_off)
					{
						m_goDiceSellBtn_off.SetActive(false);
					}
					
					return;
				}
			}
		}

		// From here on, both button groups are shown and the store button is hidden.
		m_btR.SetActive(true);
		m_btL.SetActive(true);

		if (null != m_btGotoStore)
		{
			m_btGotoStore.SetActive(false);
		}

		if (info.IsRetain)
		{
			if (info.IsLevelMax)
			{
				SetActiveBT(m_btn_BuyTypeSelector_R, 2);
			}
			else
			{
				// 레벨업 버튼 처리
				// 레벨업 (보유한 주사위)
				btObjBuyR = SetActiveBT(m_btn_BuyTypeSelector_R, 1);

				MBBuyButton btScBuyR = null;
				// Price of the next level, from the current m_nLevel.
				int priceindtl = info.GetDiceData().GetLVData().GetPriceToNext(info.m_nLevel);
				bool isSale = false;
				
				// 강화 세일 체크
				if (info.GetDiceData().m_saleData != null
					&& MBUtil.IsEventTimeCheck(info.GetDiceData().m_saleData.start_date, info.GetDiceData().m_saleData.end_date))
				{
					isSale = true;

					if (m_labelLvupSaleText != null)
					{
						if (m_goLvupSale != null)
							m_goLvupSale.SetActive(true);

						MBUtil.SetTextLabel(m_labelLvupSaleText.gameObject, string.Format("{0}% 할인", info.GetDiceData().m_saleData.value));
					}

					if (m_labelLvupSalePrice != null)
					{
						if (m_goLvupSalePrice != null)
							m_goLvupSalePrice.SetActive(true);

						// The sale label shows the undiscounted price, while the button below
						// shows the discounted one.
						MBUtil.SetTextLabel(m_labelLvupSalePrice.gameObject, MBUtil.GetCommaNumber(priceindtl));
					}
				}
				else
				{
					if (m_goLvupSale != null)
						m_goLvupSale.SetActive(false);

					if (m_goLvupSalePrice != null)
						m_goLvupSalePrice.SetActive(false);
				}

				if (btObjBuyR != null)
				{
					btScBuyR = btObjBuyR.GetComponent<MBBuyButton>();
				}

				if (btScBuyR != null)
				{
					btScBuyR.SetPriceType(MB_SHOP_TYPE_PRICE.GOLD);
					if (isSale)
					{
						// The discount is floored before being subtracted: 1000 at 15% gives 1000
						// - 150 = 850, and 999 at 15% gives 999 - floor(149.85) = 850.
						float salePrice = priceindtl * 1f - Mathf.Floor(priceindtl * info.GetDiceData().m_saleData.value / 100f);
						btScBuyR.SetPriceMultiLabel((int)salePrice);
					}
					else
					{
						btScBuyR.SetPriceMultiLabel(priceindtl);
					}
				}
			}
	
			// Compared by data id, not inventory id, so any copy of the dice type in use gets the
			// in-use button.
			if (info.m_dataId == MBUserInfo.Instance.usingDice.m_dataId)
			{
				btObjBuyL = SetActiveBT(m_btn_BuyTypeSelector_L, 1);
			}
			else
			{
				btObjBuyL = SetActiveBT(m_btn_BuyTypeSelector_L, 0);
			}		
		}
		else
		{
			if (info.IsLevelMax)
			{
				SetActiveBT(m_btn_BuyTypeSelector_R, 2);
			}
			else
			{
				btObjBuyR = SetActiveBT(m_btn_BuyTypeSelector_R, 0);
			}

			MBDiceData m_BuyDiceData = info.GetDiceData();

			MBDiceMission missionStateInfo = null;
			// A dice that is not owned needs a mission entry keyed by its mission id to show a
			// left buy button.
			if(MBUserInfo.Instance.DiceMissionList.ContainsKey(m_BuyDiceData.m_mission_id))
			{
				missionStateInfo = MBUserInfo.Instance.DiceMissionList[m_BuyDiceData.m_mission_id];
			}

			if (missionStateInfo != null)
			{
				// 구매 버튼 처리
				if (missionStateInfo.IsDiceComplete)
				{
					// When the mission is complete, the plain buy button is shown.
					btObjBuyL = SetActiveBT(m_btn_BuyTypeSelector_L, 3);
					MBUtil.SetTextMultiLabel(m_buyPriceLabel, MBText.button_buy);
				}	
				else
				{
					// While the mission is incomplete, the fast-buy button is shown, and the lock
					// label is formatted with the mission's MaxCnt.
					btObjBuyL = SetActiveBT(m_btn_BuyTypeSelector_L, 2);
					MBUtil.SetTextMultiLabel(m_buyPriceLabel, MBText.shop_dice_fast_buy1);
				string lockTxt = string.Format (MBText.button_dice_buy_level_txt, missionStateInfo.MaxCnt);
					m_LockLabel.text = lockTxt;
				}		

				MBBuyButton btControllerBuyL = null;

				if (btObjBuyL != null)
				{
					btControllerBuyL = btObjBuyL.GetComponent<MBBuyButton>();
				}

				if (btControllerBuyL != null)
				{	
					// The left button always shows the gold price pair, whichever mission state
					// was chosen.
					btControllerBuyL.SetPriceType(info.GetDiceData().m_ePriceTypeByGold);				
					btControllerBuyL.SetPriceMultiLabel(info.GetDiceData().m_nPrice_ByGold);
				}
			}
            else
			{
				// Without mission data the whole left group is hidden and an error is logged; the
				// right button is still priced below.
				OffAll(m_btn_BuyTypeSelector_L);
				Debug.LogError(string.Format("mission is Null. {0}",m_BuyDiceData.m_mission_id));
			}
		
			MBBuyButton btControllerBuyR = null;
		
			if (btObjBuyR != null) 
			{
				btControllerBuyR = btObjBuyR.GetComponent<MBBuyButton>();
			}

			if (btControllerBuyR != null) 
			{
				// The right buy button uses the dice's main price type and price.
				btControllerBuyR.SetPriceType(info.GetDiceData().m_ePriceType);
				btControllerBuyR.SetPriceMultiLabel(info.GetDiceData().m_nPrice);
			}
		}

		// 주사위 판매 버튼
		if(null != m_goDiceSellBtn && null != m_goDiceSellBtn_off)
		{
			// Free-reward and limited-period dice never show the active sell button; an owned one
			// shows the "off" version instead.
			if(info.m_objDice.m_ePriceType == MB_SHOP_TYPE_PRICE.FREE_DICE_REWARD ||
				info.m_objDice.m_ePriceType == MB_SHOP_TYPE_PRICE.LIMIED_PERIOD_PIECE)
			{
				// 판매버튼 Off
				if(info.IsRetain)
				{
					if(m_isOnePage)
					{
						// On one page, the off button's position is set through a DelayFunc
						// callback with a 0.001 delay instead of right away.
						MBGlobal.Instance().DelayFunc(0.001f, () => 
						{
							if (null != m_goDiceSellBtn_off)
							{
								m_goDiceSellBtn_off.transform.localPosition = new Vector3(32.1f, 81f, 0);
							}
						});
					}
					
					m_goDiceSellBtn_off.SetActive(true);
				}
				else
				{
					m_goDiceSellBtn_off.SetActive(false);
				}
				m_goDiceSellBtn.SetActive(false);
			}
			else
			{
				m_goDiceSellBtn_off.SetActive(false);

				// Data id 91001 never gets the sell button, even when owned.
				if(info.IsRetain && info.m_dataId != 91001)
				{
					if(m_isOnePage)
					{
						if (null != m_goDiceSellBtn)
						{
							MBGlobal.Instance().DelayFunc(0.001f, () =>
							{
								m_goDiceSellBtn.transform.localPosition = new Vector3(32.1f, 81f, 0);
							});
						}
					}
					m_goDiceSellBtn.SetActive(true);
				}
				else
				{
					m_goDiceSellBtn.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 카드정보를 보여준다.
	/// </summary>
	public void ApplyMainInfoData(MBInfoDiceData srcInfoChar)
	{
		// Null input opens an error popup whose OK button restarts the game. It returns before
		// m_data or any widget changes.
		if (srcInfoChar == null)
		{
			var basicBtn1Popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "주사위 데이터 수신오류", 2, 34, false);
			basicBtn1Popup.m_onBtn0 = () =>
			{
				MBUtil.RestartGame();
			};
			return;
		}

		// The enable-preview button is shown only on a two-panel layout, and only when this dice
		// is not the inventory item in use or the preview is already open.
		bool isAppliedPrev = ((srcInfoChar.m_i64InvenId != MBUserInfo.Instance.usingDice.m_i64InvenId || m_isPreview) && !m_isOnePage);

		Debug.Log(string.Format("### [0828] ApplyMainInfoData: id:{0} name:{1} throw:{2}"
			, srcInfoChar.GetDiceData().m_nId, srcInfoChar.GetDiceData().m_strName, srcInfoChar.GetDiceData().m_strAniFileThrow[0]));
		m_data = srcInfoChar;
		// 입력값 하나만 받도록 해서 UV가 동일한 상태로, 3D 표현 가능하도록 해야함
		// 카드가 UV 맵핑을 가지지 못하기 때문에 발생하는 오류.
		bool isRes = m_dice3DView.SetCardInfo(srcInfoChar);

		if (isRes)
		{
			m_labelDiceError.gameObject.SetActive(false);
		}
		else
		{
			m_labelDiceError.gameObject.SetActive(true);
		}

		if (m_unlockFrame != null)
		{
			m_unlockFrame.SetActive(srcInfoChar.IsRetain);
		}

		if (m_lockFrame != null)
		{
			m_lockFrame.SetActive(!srcInfoChar.IsRetain);
		}

		m_name.text = srcInfoChar.GetDiceData().m_strName;
		if (srcInfoChar.IsLevelMax)
		{
			// Levels are stored from 0 and shown from 1: m_nLevel 4 shows "Lv.5(MAX)", or "Lv.5/"
			// followed by LevelMax.
			m_level.text = "Lv." + (srcInfoChar.m_nLevel + 1).ToString() + "(MAX)";
		}
		else
		{
			m_level.text = "Lv." + (srcInfoChar.m_nLevel + 1).ToString() + "/" + srcInfoChar.LevelMax;
		}
		
		m_previewEnableBT.SetActive(isAppliedPrev);
		if (m_previewDisableBT != null && !m_isOnePage)
		{
			m_previewDisableBT.SetActive(!isAppliedPrev);
		}
		// Buttons are rebuilt for the new dice, then the max toggle is reset.
		SetButton(srcInfoChar);
		MaxBT = false;
	}

	/// <summary>
	/// Fills the stat rows for BaseDice in diceSkill order. A row is used only for a stat above
	/// zero, and any rows left over are disabled.
	/// </summary>
	public void ApplyStatus(MBInfoDiceData BaseDice, bool ani = true, STATUS_BAR_COLOR before = STATUS_BAR_COLOR.GREEN)
	{
		// The && binds tighter than ||, so the rows are rebuilt when this is the used dice and the
		// toggle pass is set or no level-up is running, or when it is another dice and no level-up
		// is running, or whenever an equip is in progress.
		if ((m_bTogglePass || m_bReinforceProgress == false) && MBUserInfo.Instance.usingDice.m_i64InvenId == BaseDice.m_i64InvenId || (MBUserInfo.Instance.usingDice.m_i64InvenId != BaseDice.m_i64InvenId
			&& m_bReinforceProgress == false || m_bEquipProcess == true))
        {
			SetStatObj (GetStatCnt (BaseDice));
		}

		// Clears the equip flag early when another dice is shown, although the end of this method
		// clears it again anyway.
		if (MBUserInfo.Instance.usingDice.m_i64InvenId != BaseDice.m_i64InvenId && m_bEquipProcess == true)
        {
			m_bEquipProcess = false;
		}

		// The event buff is looked up for the character in use and this dice's data id. It is
		// applied only when the dice is the one in use.
		FMCharDiceEvent eventInfo = FMCharDiceEvent.GetEventInfo(MBUserInfo.Instance.usingCharacter.m_nId, BaseDice.m_dataId);

		bool isCurrentDice = BaseDice.m_dataId == MBUserInfo.Instance.usingDice.m_dataId;

		int showingCnt = 0;
		// showingCnt indexes the rows. If DICE_CONTROL is 3, EXP_BONUS is 0 and JAIL_ESCAPE_TICKET
		// is 2, rows 0 and 1 get DICE_CONTROL and JAIL_ESCAPE_TICKET.
		for (int i = 0; i < diceSkill.Length; ++i)
		{
			MB_DICE_STAT diceStat = diceSkill[i];

			int stat = BaseDice.GetStat(diceStat);
			int maxData = BaseDice.GetMaxData(diceStat);
			if (stat > 0)
			{
				// 오브젝트 활성화
				if(m_StatSlider[showingCnt] != null)
					m_StatSlider[showingCnt].gameObject.SetActive(true);

				MBDiceStatusBar s = null;
                s = m_StatSlider[showingCnt];
                s.InitValueMax(diceStat, stat, maxData, Scene200DiceManage.SLIDERMAX);

                s.SetSliderWithColor(STATUS_BAR_COLOR.GREEN, stat, ani, before);
				// Any earlier event display on a reused row is cleared before this dice's buff is
				// applied.
				s.OffEvent();
				if (isCurrentDice && eventInfo != null)
				{
					foreach (var pair in eventInfo.DiceBuff)
					{
						// Buff keys are offset by one from the stat enum, so the stat with value 0
						// matches key 1.
						if (pair.Key == (int)diceStat + 1)
						{
							// The buffed total (stat + buff) is what the row shows as text.
							s.SetEvent(pair.Value, stat + pair.Value);
							s.SetText(stat + pair.Value, maxData, false);
						}
					}

				}

				showingCnt++;
			}
		}

		// Both screen branches apply the same rule: scrolling and the bar are on only when more
		// than 5 rows are filled.
		if (m_scrollView != null)
		{
			m_scrollView.ResetPosition();

			bool isWideScreen = MBCameraScale.Gap > 0.15f;
			if (isWideScreen)
			{
				if (showingCnt > 5)
				{
					if (m_scrollView != null)
						m_scrollView.enabled = true;
					if (m_scrollBar != null)
						m_scrollBar.gameObject.SetActive(true);
				}
				else
				{
					if(m_scrollView != null)
						m_scrollView.enabled = false;
					if (m_scrollBar != null)
						m_scrollBar.gameObject.SetActive(false);
				}
			}
			else
			{
				if (showingCnt > 5)
				{
					if (m_scrollView != null)
						m_scrollView.enabled = true;
					if (m_scrollBar != null)
						m_scrollBar.gameObject.SetActive(true);
				}
				else
				{
					if (m_scrollView != null)
						m_scrollView.enabled = false;
					if (m_scrollBar != null)
						m_scrollBar.gameObject.SetActive(false);
				}
			}
		}

		//COffState를 위한 탭처리
		for (int j = showingCnt; j < m_StatSlider.Count; j++)
		{
			// Rows beyond the filled ones, including the padding added by GetStatCnt, are
			// disabled.
			m_StatSlider[j].Disable();
		}

		// Both progress flags end false after every call, so the next ApplyStatus rebuilds only by
		// the dice comparison above.
		m_bEquipProcess = false;
		m_bReinforceProgress = false;
	}

	/// <summary>
	/// Redraws the same rows as ApplyStatus, using the same filter and order but reading m_data.
	/// ApplyMainInfoData must therefore have run first.
	/// </summary>
	public void AddGaugeMax(bool isMax)
	{
		FMCharDiceEvent eventInfo = FMCharDiceEvent.GetEventInfo(MBUserInfo.Instance.usingCharacter.m_nId, m_data.m_dataId);
		bool isCurrentDice = m_data.m_dataId == MBUserInfo.Instance.usingDice.m_dataId;

		int showingCnt = 0;
		for (int i = 0; i < diceSkill.Length; ++i)
		{
			MB_DICE_STAT diceStat = diceSkill[i];

			int stat = m_data.GetStat(diceStat);
			int maxData = m_data.GetMaxData(diceStat);

			if (stat > 0)
			{
				m_StatSlider[showingCnt].InitValueMax(diceStat, stat, maxData, Scene200DiceManage.SLIDERMAX);

                if (isMax)
				{
                    // When the toggle is on, each bar shows in red up to the max plus the row's
                    // stored event buff, and the text shows that total.
                    m_StatSlider[showingCnt].SetSliderRed(stat, maxData + m_StatSlider[showingCnt].EventBuffValue);
					m_StatSlider[showingCnt].SetText(maxData + m_StatSlider[showingCnt].EventBuffValue, maxData, false);
				}
				else
				{
                    // When the toggle is off, the red bar returns to the stat, and the event buff
                    // is re-applied exactly as in ApplyStatus.
                    m_StatSlider[showingCnt].SetSliderRed(maxData, stat, true, true);
					m_StatSlider[showingCnt].SetText(stat, maxData, false);
					m_StatSlider[showingCnt].OffEvent();
					if (isCurrentDice && eventInfo != null)
					{
						foreach (var pair in eventInfo.DiceBuff)
						{
							if (pair.Key == (int)diceStat + 1)
							{
								m_StatSlider[showingCnt].SetEvent(pair.Value, stat + pair.Value);
								m_StatSlider[showingCnt].SetText(stat + pair.Value, maxData, false);
							}
						}

					}
				}
				showingCnt++;
			}
		}

		for (int j = showingCnt; j < m_StatSlider.Count; j++)
		{
			// Keeps the rows past the filled count disabled, as ApplyStatus does.
			m_StatSlider[j].Disable();
		}
	}
}
