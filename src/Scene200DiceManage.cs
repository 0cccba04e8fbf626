/*
 * Runs the dice deck screen, where the player previews, equips, levels up, buys and sells dice.
 * Start sorts MBUserInfo.Instance.listDice so the equipped dice comes first and sizes the card
 * grid to match. The grid's element callback then fills each card from the list entry at the same
 * index. The two info panels show the equipped dice (m_usedDiceInfo) and the selected one
 * (m_selectDiceInfo), and m_diceSelection is the state the click, equip, level-up and sell
 * handlers share. A coroutine polls every five seconds for sale events that have ended and clears
 * their discount from the data and the visible cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene200DiceManage : MBSceneUIState
{
	[Header("[Scene200DiceManage]")]
	public DiceCardInfo m_usedDiceInfo;
	public DiceCardInfo m_selectDiceInfo;
	public MBGridOptimized m_gridCards;
	public UIScrollView m_scrollView;
	public GameObject m_originLVUPComplete;

	public GameObject m_originBonusUPComplete;
	/// <summary>
	/// The dice the player is acting on; null after SetReleaseSelectDice, so handlers that read it
	/// check for null first, except BuyDice and UpdateNow.
	/// </summary>
	private MBInfoDiceData m_diceSelection;

	[SerializeField]
	private GameObject m_toolTip;
	/// <summary>
	/// Stat ids shown in the tooltip, in display order and without duplicates; UpdateTooltipElement
	/// reads it by grid index.
	/// </summary>
	private List<int> optionTooltip = new List<int>();
	/// <summary>
	/// Stat id mapped to how many lines its description splits into, kept only for descriptions of
	/// two or more lines, to size taller tooltip rows.
	/// </summary>
	private Dictionary<int, int> longLineTooltip = new Dictionary<int, int>();

	private UIScrollView m_scrollViewTooltip;
	private MBGridOptimized m_gridTooltip;

	[SerializeField]
	private GameObject m_equipPop;
	[SerializeField]
	private UILabel m_diceNameInEquipPop;

	/// <summary>
	/// True when the aspect ratio is at least 0.74; in that layout a second dice is always kept
	/// selected next to the equipped one.
	/// </summary>
	private bool m_isOnePage;

	/// <summary>
	/// Card frame last bound to each dice data id; UpdateScroll overwrites the entry when the grid
	/// recycles a frame.
	/// </summary>
	private Dictionary<int, MBDiceCardFrame> m_diceCardFrameDic = new Dictionary<int, MBDiceCardFrame>();

	public UISprite m_dot;

	public Light m_lightDice;

	public Animator m_levelUpEff_L;

	public Animator m_levelUpEff_R;

	public GameObject m_root;

	/// <summary>
	/// Handle of the sale timer coroutine; OnApplicationPause starts a new timer only while this is
	/// null.
	/// </summary>
	private Coroutine m_coEventChecker;

	/// <summary>
	/// Data ids of dice whose sale was running at Start, scanned in this order by the timer.
	/// </summary>
	private List<int> m_saleEventIDList = new List<int>();

	/// <summary>
	/// Sale data per data id; the timer removes an entry once its sale has ended and stops when the
	/// dictionary is empty.
	/// </summary>
	private Dictionary<int, MBDiceData.DiceSale> m_saleEventTimeDic = new Dictionary<int, MBDiceData.DiceSale>();

	/// <summary>
	/// Static, so it outlives this screen; Start overwrites it with MBDesignData.m_maxDiceStat.
	/// </summary>
	public static float SLIDERMAX = 1;

	/// <summary>
	/// Static, shared by every instance and kept after the screen closes.
	/// </summary>
	public static Dictionary<int, bool> m_eventOpen = new Dictionary<int, bool>();

	/// <summary>
	/// Looks up the tooltip's child objects by name, and each step tolerates a missing child. The
	/// "grid_1.5.1" child is hidden and the "grid" child gets UpdateTooltipElement as its row
	/// filler.
	/// </summary>
	private void Awake()
	{
		if (m_toolTip.transform.Find("Scroll") != null)
		{
			m_scrollViewTooltip = m_toolTip.transform.Find("Scroll").GetComponent<UIScrollView>();
		}
		if (m_scrollViewTooltip != null && m_scrollViewTooltip.transform.Find("grid_1.5.1") != null)
		{
			m_scrollViewTooltip.transform.Find("grid_1.5.1").gameObject.SetActive(false);
		}
		if (m_scrollViewTooltip != null && m_scrollViewTooltip.transform.Find("grid") != null)
		{
			m_gridTooltip = m_scrollViewTooltip.transform.Find("grid").GetComponent<MBGridOptimized>();
		}
		if (m_gridTooltip != null)
		{
			m_gridTooltip.gameObject.SetActive(true);
			m_gridTooltip.enabled = true;
			m_gridTooltip.OnElementUpdate = UpdateTooltipElement;
		}
		m_toolTip.SetActive(false);
	}

	/// <summary>
	/// The dice list must be sorted before grid elements are inserted, because UpdateScroll maps
	/// element index straight to list index.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if ((bool)scene010MainMenu)
		{
			scene010MainMenu.DisableLobby();
		}
		MBTopInfomation.Instance.MoveContentsScene(true);
		m_isOnePage = MBCameraScale.AspectRatio >= 0.74f;
		m_gridCards.OnElementUpdate = UpdateScroll;
		int num = 0;
		// SortByEquip puts the equipped dice at index 0 and orders the rest by m_index.
		MBUserInfo.Instance.listDice.Sort(SortByEquip);
		for (int i = 0; i < MBUserInfo.Instance.listDice.Count; i++)
		{
			// One grid element per owned dice; the elements are filled later through UpdateScroll.
			m_gridCards.InsertObject(0, 0, false, 0f);
			MBInfoDiceData mBInfoDiceData = MBUserInfo.Instance.listDice[i];
			// Only sales running right now are tracked, so a sale that starts after Start is never
			// watched by the timer.
			if (MBUtil.IsEventTimeCheck(mBInfoDiceData.m_objDice.m_saleData.start_date, mBInfoDiceData.m_objDice.m_saleData.end_date))
			{
				DateTime dateTime = MBUtil.ToDateTimeFromEpoch((long)mBInfoDiceData.m_objDice.m_saleData.end_date);
				dateTime.Subtract(MBUtil.ToDateTimeFromNow());
				m_saleEventIDList.Add(mBInfoDiceData.m_dataId);
				m_saleEventTimeDic.Add(mBInfoDiceData.m_dataId, mBInfoDiceData.m_objDice.m_saleData);
			}
		}
		// Started even when no sale is tracked; in that case the loop ends at once.
		m_coEventChecker = StartCoroutine(CoDiceSaleEventTimer());
		SLIDERMAX = MBDesignData.m_maxDiceStat;
		m_gridCards.resetPosAll();
		m_gridCards.SetScroll(num, true, false, 5f, null);
		UpdateUsedDice();
		// One-page layout selects the first dice that is not equipped, which after sorting is
		// usually index 1. Otherwise the select panel previews the equipped dice.
		if (m_isOnePage)
		{
			for (int j = 0; j < MBUserInfo.Instance.listDice.Count; j++)
			{
				if (MBUserInfo.Instance.listDice[j].m_i64InvenId != MBUserInfo.Instance.usingDice.m_i64InvenId)
				{
					SelectDice(MBUserInfo.Instance.listDice[j]);
					break;
				}
			}
		}
		else
		{
			m_selectDiceInfo.PreviewOn(true, MBUserInfo.Instance.usingDice, false);
		}
		m_toolTip.SetActive(false);
		m_equipPop.SetActive(false);
		// Scales the dot width by aspect ratio over 0.5625. Example: width 100 at ratio 0.75 gives
		// 133, plus 195 in one-page layout for 328.
		if (MBCameraScale.GetSize(1f) > 1f)
		{
			int num2 = (int)((float)m_dot.width * (MBCameraScale.AspectRatio / 0.5625f));
			m_dot.width = num2;
			if (m_isOnePage)
			{
				m_dot.width += 195;
			}
		}
		// Deferred, so the scroll position is reset only after the grid has laid out its new
		// elements.
		StartCoroutine(RefreshScroll());
	}

	/// <summary>
	/// Turns off the dice light of the character UI and turns on this screen's own dice light.
	/// </summary>
	public void OnEnable()
	{
		if (MBUtil.GetScene010MainMenu().CharacterUI != null)
		{
			MBUtil.GetScene010MainMenu().CharacterUI.OffDiceLight();
		}
		if (m_lightDice != null)
		{
			m_lightDice.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Finds the owned entry by the selected dice's data id, because after a purchase the inventory
	/// entry may be a new object. It then selects and equips it.
	/// </summary>
	public void EquipImmediate()
	{
		MBDiceData dData = m_diceSelection.GetDiceData();
		int m_nId = dData.m_nId;
		SelectDice(MBUserInfo.Instance.FindDiceInfoByDataId(m_nId));
		OnClickedEquip();
		MBSoundManager.Instance().PlayOneShot("buy_dime", 1f);
		m_equipPop.SetActive(false);
	}

	public void CloseEquipPop()
	{
		m_equipPop.SetActive(false);
	}

	/// <summary>
	/// Undoes Start: shows the ranking object, re-enables the lobby and moves the top bar back.
	/// </summary>
	public void OnDisable()
	{
		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if ((bool)scene010MainMenu)
		{
			scene010MainMenu.RankingObj.SetActive(true);
			scene010MainMenu.EnableLobby();
		}
		MBTopInfomation.Instance.MoveContentsScene(false);
	}

	/// <summary>
	/// Toggles the tooltip. When it opens, the stat list is rebuilt and the grid rows are resized.
	/// </summary>
	public void OnClickedToolTip(GameObject target)
	{
		// Placed at the clicked target, then shifted 60 units right and pulled to z -300 so it
		// draws in front.
		if (!m_toolTip.activeInHierarchy && target != null)
		{
			m_toolTip.transform.position = target.transform.position;
			Vector3 localPosition = m_toolTip.transform.localPosition;
			m_toolTip.transform.localPosition = new Vector3(localPosition.x + 60f, localPosition.y, -300f);
		}
		m_toolTip.SetActive(!m_toolTip.activeInHierarchy);
		if (!m_toolTip.activeInHierarchy)
		{
			return;
		}
		// Cleared on every open so stats from the previous opening do not remain.
		optionTooltip.Clear();
		longLineTooltip.Clear();
		KakaoOptionParam kakaoParams = MBUtil.GetKakaoParams(eKaKaoEventType.skill_tooltip);
		// Without parameters, a fixed default set of four stats is shown. With parameters that
		// lack a "dice" key, the list stays empty and no rows are shown.
		if (kakaoParams == null)
		{
			optionTooltip.Add(0);
			optionTooltip.Add(8);
			optionTooltip.Add(11);
			optionTooltip.Add(9);
		}
		else if (kakaoParams.mapData.ContainsKey("dice"))
		{
			string text = kakaoParams.mapData["dice"];
			char[] separator = new char[1]
			{
				','
			};
			// The "dice" value is a comma-separated list of stat ids; Convert.ToInt32 throws on
			// any entry that is not an integer.
			string[] array = text.Split(separator);
			for (int i = 0; i < array.Length; i++)
			{
				int num = Convert.ToInt32(array[i]);
				if (!optionTooltip.Contains(num))
				{
					optionTooltip.Add(num);
					string diceStatContentText = MBUtil.GetDiceStatContentText((MB_DICE_STAT)num);
					string[] separator2 = new string[1]
					{
						"\\n"
					};
					// "\\n" is the two-character backslash-n sequence inside the text, not a real
					// newline, so this counts the escaped line breaks.
					string[] array2 = diceStatContentText.Split(separator2, StringSplitOptions.None);
					if (array2.Length >= 2)
					{
						if (longLineTooltip.ContainsKey(num))
						{
							longLineTooltip[num] = array2.Length;
						}
						else
						{
							longLineTooltip.Add(num, array2.Length);
						}
					}
				}
			}
		}
		// Reuses existing rows with SetObject and inserts only the missing ones, so reopening does
		// not rebuild every row.
		if (m_gridTooltip != null)
		{
			m_gridTooltip.RemoveAll();
			for (int j = 0; j < optionTooltip.Count; j++)
			{
				float height = 0f;
				if (longLineTooltip.ContainsKey(optionTooltip[j]))
				{
					// Each line beyond the first adds 38 units of height. Example: a three-line
					// description gives (3-1)*38 = 76.
					height = (float)(longLineTooltip[optionTooltip[j]] - 1) * 38f;
					if (height < 0f)
					{
						height = 0f;
					}
				}
				if (j < m_gridTooltip.Elements.Count)
				{
					m_gridTooltip.SetObject(j, 0, -1, height);
				}
				else
				{
					m_gridTooltip.InsertObject(j, 0, true, height);
				}
			}
			m_gridTooltip.RefreshScrollElement();
		}
	}

	/// <summary>
	/// Fills one tooltip row: the child named txt2 gets the stat name and txt1 gets its
	/// description, with names compared case-insensitively. Rows past the end of optionTooltip are
	/// left untouched.
	/// </summary>
	public void UpdateTooltipElement(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		if (optionTooltip == null || optionTooltip.Count <= index)
		{
			return;
		}
		for (int num = 0; num < obj.transform.childCount; num++)
		{
			Transform transform = obj.transform.GetChild(num);
			if (transform == null)
			{
				continue;
			}
			if (transform.name.ToLower() == "txt2")
			{
				string text4 = MBUtil.GetDiceStatText((MB_DICE_STAT)optionTooltip[index]);
				MBUtil.SetTextLabel(transform.gameObject, text4);
			}
			if (transform.name.ToLower() == "txt1")
			{
				string text5 = MBUtil.GetDiceStatContentText((MB_DICE_STAT)optionTooltip[index]);
				MBUtil.SetTextLabel(transform.gameObject, text5);
			}
		}
	}

	/// <summary>
	/// Back key closes the equip popup first and leaves the scene only when no popup is open.
	/// </summary>
	public override void OnClickedBackKey()
	{
		if (IsOpenPopup())
		{
			CloseAllPopup();
		}
		else
		{
			base.OnClickedBackKey();
		}
	}

	public bool IsOpenPopup()
	{
		if ((bool)m_equipPop && m_equipPop.activeInHierarchy)
		{
			return true;
		}
		return false;
	}

	public void CloseAllPopup()
	{
		if ((bool)m_equipPop)
		{
			m_equipPop.SetActive(false);
		}
	}

	/// <summary>
	/// Waits one frame end before resetting the scroll position and another before zeroing the
	/// panel clip offset, so both act on the finished layout.
	/// </summary>
	private IEnumerator RefreshScroll()
	{
		yield return new WaitForEndOfFrame();
		m_scrollView.ResetPosition();
		yield return new WaitForEndOfFrame();
		if ((bool)m_scrollView.panel)
		{
			m_scrollView.panel.clipOffset = Vector2.zero;
		}
	}

	/// <summary>
	/// Grid callback: element index equals list index, so it depends on listDice keeping the order
	/// it had when the grid was built.
	/// </summary>
	public void UpdateScroll(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		if (index >= MBUserInfo.Instance.listDice.Count)
		{
			return;
		}
		MBInfoDiceData mBInfoDiceData = MBUserInfo.Instance.listDice[index];
		MBDiceCardFrame component = obj.GetComponent<MBDiceCardFrame>();
		// The last argument highlights the card when it is the selected dice, compared by
		// reference.
		component.SetDiceCard(index, mBInfoDiceData, mBInfoDiceData == m_diceSelection);
		if (!m_diceCardFrameDic.ContainsKey(mBInfoDiceData.m_dataId))
		{
			m_diceCardFrameDic.Add(mBInfoDiceData.m_dataId, component);
		}
		else
		{
			m_diceCardFrameDic[mBInfoDiceData.m_dataId] = component;
		}
	}

	/// <summary>
	/// Stores the new selection and refreshes both panels and every visible card; null input is
	/// ignored. It also starts the level-up bonus sequence for the selection.
	/// </summary>
	public void SelectDice(MBInfoDiceData objInfo, bool bAniImmediate = false)
	{
		if (objInfo == null)
		{
			return;
		}
		m_diceSelection = objInfo;
		m_selectDiceInfo.PreviewOn(false, m_diceSelection, false);
		m_usedDiceInfo.PreviewOn(false, MBUserInfo.Instance.usingDice, false);
		m_selectDiceInfo.MaxBT = false;
		m_usedDiceInfo.MaxBT = false;
		m_gridCards.RefreshScrollElement();
		if (m_diceSelection != null)
		{
			StartCoroutine(MBMenuTutorialManager.PlayDiceLevelUpBonus(this, m_diceSelection, 0f, null, false));
		}
	}

	/// <summary>
	/// Redraws the equipped panel from MBUserInfo.Instance.usingDice and refreshes the cards.
	/// </summary>
	public void UpdateUsedDice()
	{
		m_usedDiceInfo.ApplyMainInfoData(MBUserInfo.Instance.usingDice);
		m_usedDiceInfo.PreviewOn(false, MBUserInfo.Instance.usingDice, false);
		m_gridCards.RefreshScrollElement();
	}

	/// <summary>
	/// Runs SetPreview one frame later; SetPreview has an empty body.
	/// </summary>
	private IEnumerator UpdatePreviewfalse()
	{
		yield return null;
		SetPreview();
	}

	public void SetPreview()
	{
	}

	/// <summary>
	/// One frame later, switches both panels to preview mode; the selected panel only when a
	/// selection exists.
	/// </summary>
	private IEnumerator UpdateMaxBT()
	{
		yield return null;
		if (m_diceSelection != null)
		{
			m_selectDiceInfo.PreviewOn(true, m_diceSelection, false);
		}
		m_usedDiceInfo.PreviewOn(true, MBUserInfo.Instance.usingDice, false);
	}

	/// <summary>
	/// The card frame's id is its list index. Tapping the selected or equipped dice clears the
	/// selection in the two-page layout and is ignored in one-page layout. Any other dice becomes
	/// the selection.
	/// </summary>
	public void OnClickedUserDice(GameObject objSrc)
	{
		MBUserInfo instance = MBUserInfo.Instance;
		MBDiceCardFrame component = objSrc.GetComponent<MBDiceCardFrame>();
		int num = (int)component.id;
		MBInfoDiceData mBInfoDiceData = instance.listDice[num];
		m_levelUpEff_R.SetTrigger("idle");
		StartCoroutine(UpdatePreviewfalse());
		if (m_diceSelection == mBInfoDiceData || MBUserInfo.Instance.usingDice == mBInfoDiceData)
		{
			if (m_isOnePage)
			{
				return;
			}
			SetReleaseSelectDice();
			m_usedDiceInfo.SetPreviewBT(false);
		}
		else
		{
			SelectDice(mBInfoDiceData);
			m_usedDiceInfo.SetPreviewBT(true);
		}
	}

	/// <summary>
	/// Clears the selection, shows the equipped dice in the select panel as a preview, and turns
	/// off its preview and close buttons.
	/// </summary>
	public void SetReleaseSelectDice()
	{
		m_diceSelection = null;
		m_usedDiceInfo.PreviewOn(false, MBUserInfo.Instance.usingDice, false);
		m_selectDiceInfo.PreviewOn(true, MBUserInfo.Instance.usingDice, false);
		m_gridCards.RefreshScrollElement();
		m_usedDiceInfo.SetPreviewBT(false);
		m_selectDiceInfo.OffCloseBtn();
	}

	/// <summary>
	/// Needs a selection that is retained and is not already equipped. It sends the new and the
	/// current inventory ids to the server.
	/// </summary>
	public void OnClickedEquip()
	{
		if (!(m_diceSelection != null) || !m_diceSelection.IsRetain || m_diceSelection == MBUserInfo.Instance.usingDice)
		{
			return;
		}
		MBSoundManager.Instance().PlayOneShot("dice_equip", 1f);
		Action<long> result = delegate(long invenID)
		{
			// Runs on server success: re-sorts so the newly equipped dice moves to index 0, then
			// redraws. One-page layout keeps a selection, taken from the returned inventory id.
			MBUserInfo.Instance.listDice.Sort(SortByEquip);
			m_levelUpEff_L.SetTrigger("idle");
			m_usedDiceInfo.IsEquipProcess = true;
			UpdateUsedDice();
			if (m_isOnePage)
			{
				SelectDice(MBUserInfo.Instance.FindDiceInfoByInvenId(invenID));
			}
			else
			{
				SetReleaseSelectDice();
			}
			FMCharDiceEvent eventInfo = FMCharDiceEvent.GetEventInfo(MBUserInfo.Instance.usingCharacter.m_nId, MBUserInfo.Instance.usingDice.m_dataId);
			bool num = FMCharDiceEvent.IsOpenPopup(MBUserInfo.Instance.usingCharacter.m_nId, MBUserInfo.Instance.usingDice.m_dataId);
			// A character-and-dice event popup is pushed only when the event names a popup, m_root
			// exists, and IsOpenPopup reports false.
			if (eventInfo != null && !string.IsNullOrEmpty(eventInfo.PopUpName) && m_root != null && !num)
			{
				MBUIStateManager.Instance.PushPopUpEventSet(eventInfo.PopUpName, m_root);
			}
			m_scrollView.ResetPosition();
		};
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSaveDiceDeck(m_diceSelection.m_i64InvenId, MBUserInfo.Instance.usingDice.m_i64InvenId, result, null));
	}

	/// <summary>
	/// Levels up the selected dice for gold. The price is the next-level cost, reduced while a sale
	/// is active.
	/// </summary>
	public void OnClickedReinforce(GameObject btObj)
	{
		if (!(m_diceSelection != null) || !m_diceSelection.IsRetain)
		{
			return;
		}
		MB_SHOP_TYPE_PRICE ePriceType = MB_SHOP_TYPE_PRICE.GOLD;
		int num = m_diceSelection.GetDiceData().GetLVData().GetPriceToNext(m_diceSelection.m_nLevel);
		if (m_diceSelection.GetDiceData().m_saleData != null && MBUtil.IsEventTimeCheck(m_diceSelection.GetDiceData().m_saleData.start_date, m_diceSelection.GetDiceData().m_saleData.end_date))
		{
			// The discount is floored before it is subtracted. Example: price 999 at 15 gives
			// floor(149.85) = 149, so the price becomes 850.
			float num2 = (float)num * 1f - Mathf.Floor((float)num * m_diceSelection.GetDiceData().m_saleData.value / 100f);
			num = (int)num2;
		}
		// CheckForBuy runs the delegate only when the player can pay. The server result then
		// either plays the effect and reselects the dice to redraw it, or shows a failure popup.
		MBUtil.CheckForBuy(ePriceType, num, delegate
		{
			Action<NetResponse> onDone = delegate(NetResponse reqResult)
			{
				if (reqResult.isSuccess())
				{
					MBSoundManager.Instance().PlayOneShot("levelup_card", 1f);
					m_levelUpEff_R.SetTrigger("start");
					m_selectDiceInfo.IsReinforceProgress = true;
					SelectDice(m_diceSelection);
				}
				else
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.dice_deck_levelup_failed_title, MBText.dice_deck_levelup_failed_text, 2, 34, false, false, false);
				}
			};
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDiceLevelUp(m_diceSelection, ePriceType, num, null, new NetResponse(onDone)));
		}, null, null);
	}

	/// <summary>
	/// Re-fetches the selection by data id so the panel uses the current entry; it needs
	/// m_diceSelection to be non-null.
	/// </summary>
	public void UpdateNow()
	{
		m_diceSelection = MBUserInfo.Instance.FindDiceInfoByDataId(m_diceSelection.m_dataId);
		SelectDice(m_diceSelection);
	}

	/// <summary>
	/// Same flow as OnClickedReinforce, but for the equipped dice. It drives the left effect and
	/// redraws through UpdateUsedDice.
	/// </summary>
	public void OnClickedReinforceMine(GameObject btObj)
	{
		if (!(MBUserInfo.Instance.usingDice != null) || !MBUserInfo.Instance.usingDice.IsRetain)
		{
			return;
		}
		MB_SHOP_TYPE_PRICE ePriceType = MB_SHOP_TYPE_PRICE.GOLD;
		int num = MBUserInfo.Instance.usingDice.GetDiceData().GetLVData().GetPriceToNext(MBUserInfo.Instance.usingDice.m_nLevel);
		if (MBUserInfo.Instance.usingDice.GetDiceData().m_saleData != null && MBUtil.IsEventTimeCheck(MBUserInfo.Instance.usingDice.GetDiceData().m_saleData.start_date, MBUserInfo.Instance.usingDice.GetDiceData().m_saleData.end_date))
		{
			float num2 = (float)num * 1f - Mathf.Floor((float)num * MBUserInfo.Instance.usingDice.GetDiceData().m_saleData.value / 100f);
			num = (int)num2;
		}
		MBUtil.CheckForBuy(ePriceType, num, delegate
		{
			Action<NetResponse> onDone = delegate(NetResponse reqResult)
			{
				if (reqResult.isSuccess())
				{
					MBSoundManager.Instance().PlayOneShot("levelup_card", 1f);
					m_levelUpEff_L.SetTrigger("start");
					m_usedDiceInfo.IsReinforceProgress = true;
					UpdateUsedDice();
				}
				else
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.dice_deck_levelup_failed_title, MBText.dice_deck_levelup_failed_text, 2, 34, false, false, false);
				}
			};
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDiceLevelUp(MBUserInfo.Instance.usingDice, ePriceType, num, null, new NetResponse(onDone)));
		}, null, null);
	}

	public void OnClickedGotoSotre()
	{
		MBSoundManager.Instance().PlayOneShot("touch", 1f);
		MBTopInfomation.Instance.OnClickedBtnPackage(false);
	}

	public void OnClickedOpenByCon()
	{
		BuyDice(true);
	}

	public void OnClickedOpen()
	{
		BuyDice(false);
	}

	/// <summary>
	/// Buying with gold (true) or diamonds. On success the list is re-sorted, the bought dice is
	/// found again by data id and selected, and the equip popup offers to equip it.
	/// </summary>
	public void BuyDice(bool isGold)
	{
		// Captured before the request, so the callback can still find the dice after the selection
		// or list order changes.
		MBDiceData dData = m_diceSelection.GetDiceData();
		NetResponse netResponse = new NetResponse();
		netResponse.onDone = delegate(NetResponse reqResult)
		{
			int dataId = dData.m_nId;
			if (reqResult.isSuccess())
			{
				MBUserInfo.Instance.listDice.Sort(SortByEquip);
				MBInfoDiceData mBInfoDiceData = MBUserInfo.Instance.FindDiceInfoByDataId(dataId);
				SelectDice(mBInfoDiceData);
				m_selectDiceInfo.SetButton(mBInfoDiceData);
				m_equipPop.SetActive(true);
				m_diceNameInEquipPop.text = mBInfoDiceData.m_objDice.m_strName;
			}
		};
		// Runs only when the currency check passes; it opens the purchase confirmation popup,
		// which owns the request.
		Action onSuccess = delegate
		{
			MBDiceData mBDiceData = m_diceSelection.GetDiceData();
			MBUIStateManager.Instance.PushPopupBuyDicePopup(isGold, mBDiceData, netResponse);
		};
		CheckForBuy(isGold, dData, onSuccess);
	}

	/// <summary>
	/// Diamond buys are blocked when diamonds are below m_nPrice. Gold buys are blocked only when
	/// the dice mission exists, is complete and gold is below m_nPrice_ByGold. Each block offers a
	/// shop jump for the missing amount, and any other case calls onSuccess.
	/// </summary>
	private void CheckForBuy(bool isGold, MBDiceData data, Action onSuccess)
	{
		MBUserInfo instance = MBUserInfo.Instance;
		MBDiceMission mBDiceMission = (!MBUserInfo.Instance.DiceMissionList.ContainsKey(data.m_mission_id)) ? null : MBUserInfo.Instance.DiceMissionList[data.m_mission_id];
		MBSoundManager.Instance().PlayOneShot("lack_source", 1f);
		if (!isGold && instance.nDiamond.Val < data.m_nPrice)
		{
			MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_lack_dia_title, MBText.popup_lack_dia_text, true, false).m_onBtn0 = delegate
			{
				Scene400Store1.GoGemShop(true, true, data.m_nPrice, false);
			};
		}
		else if (isGold && mBDiceMission != null && mBDiceMission.IsComplete && instance.nGold.Val < data.m_nPrice_ByGold)
		{
			MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_lack_gold_title, MBText.popup_lack_gold_text, true, false).m_onBtn0 = delegate
			{
				Scene400Store1.GoGoldShop(true, true, data.m_nPrice_ByGold, false);
			};
		}
		else if (onSuccess != null)
		{
			onSuccess();
		}
	}

	/// <summary>
	/// Records whether the event with this index is open, replacing any earlier value.
	/// </summary>
	public static void SetOpenEvent(int idx, bool value)
	{
		if (m_eventOpen.ContainsKey(idx))
		{
			m_eventOpen[idx] = value;
		}
		else
		{
			m_eventOpen.Add(idx, value);
		}
	}

	/// <summary>
	/// Unknown indices count as open.
	/// </summary>
	public static bool GetOpenEvent(int idx)
	{
		if (m_eventOpen.ContainsKey(idx))
		{
			return m_eventOpen[idx];
		}
		return true;
	}

	/// <summary>
	/// Sell price = s_fDiceSellPercent times the gold price, plus s_fDiceSellUpgradePercent times
	/// the sum of level prices from the current level down to 0. Example: percent 0.5 and gold
	/// price 1000 give 500, and a level 2 dice adds GetPrice(2)+GetPrice(1)+GetPrice(0) scaled.
	/// </summary>
	public void OnClickedDiceSell()
	{
		if (m_diceSelection != null && m_diceSelection.IsRetain)
		{
			float num = MBMainFrame.s_fDiceSellPercent * (float)m_diceSelection.GetDiceData().m_nPrice_ByGold;
			int num2 = (int)num;
			double num3 = MBMainFrame.s_fDiceSellUpgradePercent;
			double num4 = 0.0;
			for (int num5 = m_diceSelection.m_nLevel; num5 >= 0; num5--)
			{
				num4 += (double)m_diceSelection.GetDiceData().GetLVData().GetPrice(num5);
			}
			int num6 = (int)(num4 * num3);
			int nResPrice = num2 + num6;
			string mText = string.Format(MBText.dice_sell_text_alone, m_diceSelection.GetDiceData().m_strName);
			string mText2 = string.Format(MBText.char_dice_sell_gold, MBUtil.GetCommaNumber(nResPrice));
			string mText3 = MBText.dice_sell_text_warning;
			MBBasicBtn2PopupSell mBPopupLayer = MBUIStateManager.Instance.PushPopupBasic2BtnSell(mText, mText2, mText3);
			mBPopupLayer.m_onBtn0 = delegate
			{
				StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDiceSell(m_diceSelection.m_i64InvenId, new NetResponse(delegate(NetResponse reqResult)
				{
					// Looked up by inventory id before the reset below, while the entry still has
					// its id.
					MBInfoDiceData mBInfoDiceData = MBUserInfo.Instance.FindDiceInfoByInvenId(m_diceSelection.m_i64InvenId);
					if (reqResult.isSuccess())
					{
						if (mBInfoDiceData != null)
						{
							string mText4 = string.Format(MBText.dice_sell_text_result, m_diceSelection.GetDiceData().m_strName, MBUtil.GetCommaNumber(nResPrice));
							MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.dice_sell_button, mText4, 2, 34, false, false, false);
							// Resets the sold entry locally to level 0 and inventory id -1, then
							// reselects it so both panels redraw from that state.
							mBInfoDiceData.m_nLevel = 0;
							mBInfoDiceData.SetStatByLevelTable(mBInfoDiceData.m_nLevel);
							mBInfoDiceData.m_i64InvenId = -1L;
							SelectDice(mBInfoDiceData);
							m_usedDiceInfo.SetPreviewBT(false);
							LogDataForKakao logData = new LogDataForKakao
							{
								label = "주사위 판매",
								valueStr = mBInfoDiceData.GetDiceData().m_strName,
								memo = mBInfoDiceData.GetDiceData().m_eGrade.ToString(),
								actionAttr1 = mBInfoDiceData.m_nLevel.ToString()
							};
							LogForKakao.SendActionLog(LogForKakao.eActionLog.dice_sell, logData);
						}
					}
					else
					{
						// Only error 1029 also clears the inventory id and releases the selection;
						// every error shows the same failure text.
						int num7 = (int)reqResult.errorCode();
						if (num7 == 1029)
						{
							MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.dice_sell_button, MBText.dice_sell_fail1, 2, 34, false, false, false);
							mBInfoDiceData.m_i64InvenId = -1L;
							SetReleaseSelectDice();
							m_usedDiceInfo.SetPreviewBT(false);
						}
						else if (num7 == 1055)
						{
							MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.dice_sell_button, MBText.dice_sell_fail1, 2, 34, false, false, false);
						}
						else if (num7 == 1056)
						{
							MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.dice_sell_button, MBText.dice_sell_fail1, 2, 34, false, false, false);
						}
						else
						{
							MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.dice_sell_button, MBText.dice_sell_fail1, 2, 34, false, false, false);
						}
					}
				})));
			};
		}
	}

	/// <summary>
	/// Shown instead of selling, as a popup that closes itself after 2 seconds.
	/// </summary>
	public void OnClickedDiceSellOff()
	{
		MBUIStateManager.Instance.PushPopupBasic0BtnAutoClose(string.Empty, MBText.dice_sell_cant_package, 2f, true, null);
	}

	/// <summary>
	/// Comparison for List.Sort: non-null entries first, then the entry whose inventory id matches
	/// the equipped dice, then ascending m_index.
	/// </summary>
	private int SortByEquip(MBInfoDiceData obj_1, MBInfoDiceData obj_2)
	{
		if (obj_1 == null && obj_2 == null)
		{
			return 0;
		}
		if (obj_1 != null && obj_2 == null)
		{
			return -1;
		}
		if (obj_1 == null && obj_2 != null)
		{
			return 1;
		}
		if (MBUserInfo.Instance.usingDice.m_i64InvenId == obj_1.m_i64InvenId && MBUserInfo.Instance.usingDice.m_i64InvenId == obj_2.m_i64InvenId)
		{
			return 0;
		}
		if (MBUserInfo.Instance.usingDice.m_i64InvenId == obj_1.m_i64InvenId && MBUserInfo.Instance.usingDice.m_i64InvenId != obj_2.m_i64InvenId)
		{
			return -1;
		}
		if (MBUserInfo.Instance.usingDice.m_i64InvenId == obj_2.m_i64InvenId && MBUserInfo.Instance.usingDice.m_i64InvenId != obj_1.m_i64InvenId)
		{
			return 1;
		}
		return obj_1.m_index.CompareTo(obj_2.m_index);
	}

	/// <summary>
	/// When the app resumes, restarts the sale timer only if no handle is stored.
	/// </summary>
	public void OnApplicationPause(bool bPause)
	{
		if (!bPause && m_coEventChecker == null)
		{
			m_coEventChecker = StartCoroutine(CoDiceSaleEventTimer());
		}
	}

	/// <summary>
	/// Every 5 seconds, checks each tracked sale. For each one that has ended, it replaces the
	/// dice's sale data with an empty DiceSale, hides the sale icons on its visible card, and stops
	/// tracking it. Panels showing that dice lose their sale markers and get the undiscounted
	/// next-level price.
	/// </summary>
	private IEnumerator CoDiceSaleEventTimer()
	{
		while (m_saleEventTimeDic.Count > 0)
		{
			yield return new WaitForSeconds(5f);
			for (int i = 0; i < m_saleEventIDList.Count; i++)
			{
				if (m_saleEventTimeDic.ContainsKey(m_saleEventIDList[i]))
				{
					if (!MBUtil.IsEventTimeCheck(m_saleEventTimeDic[m_saleEventIDList[i]].start_date, m_saleEventTimeDic[m_saleEventIDList[i]].end_date))
					{
						for (int j = 0; j < MBUserInfo.Instance.listDice.Count; j++)
						{
							if (MBUserInfo.Instance.listDice[j].m_dataId == m_saleEventIDList[i])
							{
								MBUserInfo.Instance.listDice[j].m_objDice.m_saleData = new MBDiceData.DiceSale();
								break;
							}
						}
						for (int k = 0; k < m_gridCards.Elements.Count; k++)
						{
							if (m_gridCards.Elements[k].gameObject != null)
							{
								MBDiceCardFrame component = m_gridCards.Elements[k].gameObject.GetComponent<MBDiceCardFrame>();
								if (component.DiceID == m_saleEventIDList[i])
								{
									component.m_eventLvupIcon.SetActive(false);
									component.m_eventAllIcon.SetActive(false);
									FMCharDiceEvent eventInfoByDiceID = FMCharDiceEvent.GetEventInfoByDiceID(m_saleEventIDList[i]);
									// The buff event icon stays visible when a character-and-dice
									// event exists for this dice.
									component.SetBuffEventIcon.SetActive(eventInfoByDiceID != null);
									break;
								}
							}
						}
						// The ID list is never shortened; the ContainsKey check above skips sales
						// that have already been handled.
						m_saleEventTimeDic.Remove(m_saleEventIDList[i]);
						if (m_usedDiceInfo.DiceCardData.m_dataId == m_saleEventIDList[i])
						{
							if (m_usedDiceInfo.m_goLvupSale != null)
							{
								m_usedDiceInfo.m_goLvupSale.SetActive(false);
							}
							if (m_usedDiceInfo.m_goLvupSalePrice != null)
							{
								m_usedDiceInfo.m_goLvupSalePrice.SetActive(false);
							}
							int priceToNext = m_usedDiceInfo.DiceCardData.GetDiceData().GetLVData().GetPriceToNext(m_usedDiceInfo.DiceCardData.m_nLevel);
							if (m_usedDiceInfo.m_btn_BuyTypeSelector_R != null)
							{
								// Element 1 of the buy-type selector holds the level-up price
								// label.
								m_usedDiceInfo.m_btn_BuyTypeSelector_R[1].GetComponent<MBBuyButton>().SetPriceMultiLabel(priceToNext);
							}
						}
						if (m_selectDiceInfo.DiceCardData != null && m_selectDiceInfo.DiceCardData.m_dataId == m_saleEventIDList[i])
						{
							if (m_selectDiceInfo.m_goLvupSale != null)
							{
								m_selectDiceInfo.m_goLvupSale.SetActive(false);
							}
							if (m_selectDiceInfo.m_goLvupSalePrice != null)
							{
								m_selectDiceInfo.m_goLvupSalePrice.SetActive(false);
							}
							int priceToNext2 = m_selectDiceInfo.DiceCardData.GetDiceData().GetLVData().GetPriceToNext(m_selectDiceInfo.DiceCardData.m_nLevel);
							if (m_selectDiceInfo.m_btn_BuyTypeSelector_R != null)
							{
								m_selectDiceInfo.m_btn_BuyTypeSelector_R[1].GetComponent<MBBuyButton>().SetPriceMultiLabel(priceToNext2);
							}
						}
					}
				}
			}
		}
		yield break;
	}
}
