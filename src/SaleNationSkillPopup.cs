/*
 * Runs a popup for selling nation skills that are not assigned to a deck. The skills are listed in
 * a scrolling grid and can be picked one at a time or a whole grade at once, with a running count
 * per grade and a total gold price. InitSalePopup builds the list and counts from MBUserInfo and
 * wires the grid callback. Selections go through AddSaleList and RemoveSaleList, which keep
 * m_listSellNationSkill, m_selectGradeCountDic and the grade toggles in step. OnClickedSale asks
 * for confirmation, and RequestSellNationSkill sends the item ids and rebuilds everything when the
 * response arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaleNationSkillPopup : MBPopupLayer
{
	// All - Layer
	[Header("[FMNationSkillSellPopup]")] public UILabel             Title;
	public                                    UILabel             m_priceLabel;

	// Tab 인벤토리 - Layer
	public UILabel               SellBtnTitle;
	public UILabel               SortToggleTitle;
	public UISprite              SortDirection;
	/// <summary>
	/// GradeCountList, CountTitleList, ToggleTitleList and ToggleList are indexed by grade bucket:
	/// 0 is grade 5, 1 is grade 4, 2 is grade 3 and 3 is grade 2 or lower.
	/// </summary>
	public List<UILabel>         GradeCountList = new List<UILabel>();
	public List<UILabel>         CountTitleList = new List<UILabel>();
	public List<UILabel>         ToggleTitleList = new List<UILabel>();
	public List<UIToggle>        ToggleList      = new List<UIToggle>();
	public MBGridOptimized       m_grid;
	public UIScrollView          m_scrollView;

	/// <summary>
	/// Keeps the last chosen sort direction so the list can be sorted the same way again after a
	/// sale.
	/// </summary>
	private bool m_bDescending = true;

	private string m_saleSuccessText = string.Empty;

	/// <summary>
	/// The skills shown in the grid, in their current sort order; grid element indices point into
	/// this list.
	/// </summary>
	private List<FMNationSkillServerData> m_listNationSkill     = new List<FMNationSkillServerData>();
	/// <summary>
	/// The selected skills, held as items rather than indices, so a selection stays valid after the
	/// display list is re-sorted.
	/// </summary>
	private List<FMNationSkillServerData> m_listSellNationSkill = new List<FMNationSkillServerData>();
	/// <summary>
	/// Number of sellable skills per bucket; grades below 2 are counted under key 2.
	/// </summary>
	private Dictionary<int, int>		  m_gradeCountDic	    = new Dictionary<int, int>();
	/// <summary>
	/// Number of selected skills per bucket, using the same keys as m_gradeCountDic.
	/// </summary>
	private Dictionary<int, int>          m_selectGradeCountDic = new Dictionary<int, int>();
	/// <summary>
	/// Sum of the sell prices of the selected skills, recomputed in full on every change.
	/// </summary>
	private double m_totalPrice = 0;

	public void InitSalePopup()
	{
		SetString();
		UpdateNationSkillList();
		MBUtil.SetTextMultiLabel(m_priceLabel, MBUtil.GetCommaNumber(0));
		// The grid calls UpdateScrollElement to bind each visible element to m_listNationSkill by
		// index.
		m_grid.OnElementUpdate = UpdateScrollElement;
		Start();
	}

	public override void CloseStart()
	{
		base.CloseStart();

		// Requires the current scene to be Scene300SkillManage; if the as cast gives null, the
		// next line throws a NullReferenceException.
		var scene300 = MBSceneManager.Instance().GetCurrentSceneState() as Scene300SkillManage;
		scene300.m_gridInventory.RefreshScrollElement();
	}

	/// <summary>
	/// Rebuilds the display list from user data, clears every selection and recounts each grade
	/// bucket before the grid is rebuilt.
	/// </summary>
	private void UpdateNationSkillList()
	{
		m_gradeCountDic.Clear();
		m_selectGradeCountDic.Clear();
		
		m_listSellNationSkill.Clear();
		m_listNationSkill.Clear();
		m_listNationSkill = GetSellNationSkillList();

		// Only keys 5, 4, 3 and 2 exist. Grades 0 to 2 are pooled under key 2, and a grade above 5
		// would raise KeyNotFoundException.
		m_gradeCountDic.Add(5, 0);
		m_gradeCountDic.Add(4, 0);
		m_gradeCountDic.Add(3, 0);
		m_gradeCountDic.Add(2, 0);

		m_selectGradeCountDic.Add(5, 0);
		m_selectGradeCountDic.Add(4, 0);
		m_selectGradeCountDic.Add(3, 0);
		m_selectGradeCountDic.Add(2, 0);

		for (int i = 0; i < m_listNationSkill.Count; ++i)
		{
			var grade = m_listNationSkill[i].grade;
			if (grade > 2) m_gradeCountDic[grade]++;
			else if (grade < 3) m_gradeCountDic[2]++;
		}

		// Pairs the dictionary entries with ToggleList by position, in the order they were added:
		// 5, 4, 3, 2 map to indices 0 to 3.
		var index = 0;

		foreach (var kvp in m_gradeCountDic)
		{
			// A bucket with no sellable skills gets its toggle disabled and its title greyed out.
			// Enabled toggles are not restyled here.
			ToggleList[index].GetComponent<UIButton>().isEnabled = kvp.Value > 0 ? true : false;
			if (!ToggleList[index].GetComponent<UIButton>().isEnabled)
			{
				ToggleTitleList[index].color = MBUtil.ColorBy256	(193, 192, 192, 255);	
				ToggleTitleList[index].effectStyle = UILabel.Effect.None;
			} 
			index++;
		}

		UpdateGrid();
	}

	public static List<FMNationSkillServerData> GetSellNationSkillList()
	{
		List<FMNationSkillServerData> sellSkillList = new List<FMNationSkillServerData>();

		for (int i = 0; i < MBUserInfo.Instance.m_listNationSkillSeverData.Count; ++i)
		{
			var viewskill = MBUserInfo.Instance.m_listNationSkillSeverData[i];
			// The selection flag is cleared on every entry, including deck-assigned ones, before
			// those are filtered out.
			viewskill.IsSaleSelect = false;
			if (viewskill.deck_nation_code != 0) continue;
			sellSkillList.Add(viewskill);
		}

		return sellSkillList;
	}

	private void UpdateGrid()
	{
		m_grid.RemoveAll();

		for (var i = 0; i < m_listNationSkill.Count; ++i)
		{
				// Existing element slots are reused through SetObject, and new ones are inserted
				// only when the list is longer than the grid.
				if (i < m_grid.Elements.Count)
				{
					m_grid.SetObject(i, 0, -1);
				}
				else
				{
					m_grid.InsertObject(i);
				}
		}

		m_grid.resetPosAll();
		m_scrollView.ResetPosition();
	}

	private void ResetSelect()
	{
		for (int i = 0; i < m_grid.Elements.Count; i++)
		{
			if (m_grid.Elements[i].gameObject != null)
			{
				m_grid.Elements[i].gameObject.GetComponent<FMShopSkillListItem>().SetChecked(false);
			}
		}
	}

	private void UpdateScrollElement(int index, int type, GameObject obj)
	{
		// Skips elements whose index is past the end of the list, which can happen after the list
		// shrinks.
		if (obj == null || index >= m_listNationSkill.Count) return;

		var viewskill = m_listNationSkill[index];

		var item = obj.GetComponent<FMShopSkillListItem>();
		item.SetWidgetDepth(100);
		item.SetData(FMShopSkillListItem.eViewType.ViewType_Normal
			, viewskill, null, false, 1, false, 0);
		item.InfoIndex = index;
		item.SetNewTag(false);

		// Grade 5 items get ScrollDisable called on them.
		if (viewskill.grade == 5) item.ScrollDisable();

		EventDelegate.Set(obj.GetComponent<UIButton>().onClick, item.OnClickSkillSale);
	}

	/// <summary>
	/// Writes the per-bucket selected counts into the labels and sums the prices. For example, two
	/// grade 3 skills and one grade 4 skill give 2 × price(3) + price(4).
	/// </summary>
	private void UpdateSelectCntAndPrice()
	{
		var index = 0;

		foreach (var kvp in m_selectGradeCountDic)
		{
			GradeCountList[index].text = string.Format(MBText.skill_sell_sum, kvp.Value.ToString());

			index++;
		}

		var cnt = m_listSellNationSkill.Count;
		m_totalPrice = 0;
		for (int i = 0; i < cnt; i++)
		{
			m_totalPrice += MBDesignData.GetNationSkillSellPrice(m_listSellNationSkill[i].grade);
		}

		MBUtil.SetTextMultiLabel(m_priceLabel, MBUtil.GetCommaNumber(m_totalPrice));
	}

	/// <summary>
	/// _nIndex is a position in the current display order, so it must be below
	/// m_listNationSkill.Count.
	/// </summary>
	public bool IsSaleContains(int _nIndex)
	{
		return m_listSellNationSkill.Contains(m_listNationSkill[_nIndex]);
	}

	/// <summary>
	/// Does nothing if the skill is already selected, so selecting a whole grade cannot count a
	/// skill twice.
	/// </summary>
	public void AddSaleList(int _nIndex)
	{
		if (!IsSaleContains(_nIndex))
		{
			var viewskill = m_listNationSkill[_nIndex];
			viewskill.IsSaleSelect = true;
			m_listSellNationSkill.Add(viewskill);

			if (viewskill.grade > 2)
			{
			 	m_selectGradeCountDic[viewskill.grade]++;
			}
			else if (viewskill.grade < 3)
			{
				m_selectGradeCountDic[2]++;
			}

			// A grade toggle turns on only once every skill of that grade is selected. For
			// example, with 3 grade 4 skills, it switches on after the third is added, when 3 ==
			// 3.
			if (viewskill.grade == 5)
			{
				ToggleList[0].value = m_gradeCountDic[5] == m_selectGradeCountDic[5];
			}
			else if (viewskill.grade == 4)
			{
				ToggleList[1].value = m_gradeCountDic[4] == m_selectGradeCountDic[4];
			}
			else if (viewskill.grade == 3)
			{
				ToggleList[2].value = m_gradeCountDic[3] == m_selectGradeCountDic[3];
			}
			else if (viewskill.grade <= 2)
			{
				ToggleList[3].value = m_gradeCountDic[2] == m_selectGradeCountDic[2];
			}

			UpdateSelectCntAndPrice();
		}
	}

	public void RemoveSaleList(int _nIndex)
	{
		if (IsSaleContains(_nIndex))
		{
			var viewskill = m_listNationSkill[_nIndex];
			viewskill.IsSaleSelect = false;
			m_listSellNationSkill.Remove(viewskill);

			if (viewskill.grade > 2)
			{
				m_selectGradeCountDic[viewskill.grade]--;
			}
			else if (viewskill.grade < 3)
			{
				m_selectGradeCountDic[2]--;
			}

			// Removing any skill of a grade resets that grade's toggle title to the unselected
			// style.
			if (viewskill.grade == 5)
			{
				ChangeToggleState(false, 5);
				ToggleList[0].SetActive(false);
			}
			else if (viewskill.grade == 4)
			{
				ChangeToggleState(false, 4);
				ToggleList[1].SetActive(false);
			}
			else if (viewskill.grade == 3)
			{
				ChangeToggleState(false, 3);
				ToggleList[2].SetActive(false);
			}
			else if (viewskill.grade <= 2)
			{
				ChangeToggleState(false, 2);
				ToggleList[3].SetActive(false);
			}

			UpdateSelectCntAndPrice();
		}
	}

	public void OnValueChangeSort(bool _bValue)
	{
		m_bDescending = _bValue;
		OnClickedSortingTab(_bValue ? 0 : 1);
		// true sorts highest first (type 0) and flips the arrow sprite vertically, while false
		// sorts lowest first with no flip.
		SortDirection.flip = !_bValue ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
	}

	/// <summary>
	/// Selects or clears a whole grade. Grades 3 to 5 match exactly, and 2 also covers every lower
	/// grade. Add and Remove skip skills already in the requested state.
	/// </summary>
	public void OnValueChangeGradeSelect(bool _bValue, int _nGrade)
	{
		ChangeToggleState(_bValue, _nGrade);
		for (int i = 0; i < m_listNationSkill.Count; ++i)
		{
			var grade = m_listNationSkill[i].grade;
			if (_nGrade > 2)
			{
				if (m_listNationSkill[i].grade == _nGrade)
				{
					if (_bValue) AddSaleList(i);
					else RemoveSaleList(i);
				}
			}
			else if (_nGrade < 3)
			{
				if (m_listNationSkill[i].grade <= _nGrade)
				{
					if (_bValue) AddSaleList(i);
					else RemoveSaleList(i);
				}
			}
		}

		// Redraws the visible items so their checked state matches the new selection.
		m_grid.RefreshScrollElement();
	}

	/// <summary>
	/// Re-sorting changes which skill each grid index refers to, so the refresh rebinds every
	/// visible element.
	/// </summary>
	public void OnClickedSortingTab(int _nType)
	{
		// 0: 높은순 , 1: 낮은순
		switch (_nType)
		{
			case 0:
				m_listNationSkill.Sort(MBSort.SortByGradeDescending);
				break;
			case 1:
				m_listNationSkill.Sort(MBSort.SortByGradeAscending);
				break;
		}

		m_grid.RefreshScrollElement();
	}

	/// <summary>
	/// Does nothing with an empty selection.
	/// </summary>
	public void OnClickedSale()
	{
		if (m_listSellNationSkill.Count <= 0) return;

		var strList = String.Empty;
		// The message names only the first selected skill's grade and name plus how many others
		// there are; for example, 4 selected shows the first and 3.
		var nationSkillData = MBDesignData.GetNationSkillData(m_listSellNationSkill[0].id);

		if (m_listSellNationSkill.Count == 1)
			strList = string.Format(MBText.skill_sell_text_alone, MBUtil.GetSkillGradeName(m_listSellNationSkill[0].grade), nationSkillData.name);
		else
			strList = string.Format(MBText.skill_sell_text_multi, MBUtil.GetSkillGradeName(m_listSellNationSkill[0].grade), nationSkillData.name, m_listSellNationSkill.Count - 1);

		var title = string.Format(MBText.skill_sell_gold, MBUtil.GetCommaNumber(m_totalPrice));

		var str2 = MBText.skill_sell_text_warning;

		// The success text is built now, with the current total, because the response callback
		// shows it after the selection has been rebuilt.
		if ( m_listSellNationSkill.Count > 1)
			m_saleSuccessText = string.Format(MBText.skill_sell_text_result_success_with,
				MBUtil.GetSkillGradeName(m_listSellNationSkill[0].grade), nationSkillData.name, m_listSellNationSkill.Count - 1, MBUtil.GetCommaNumber(m_totalPrice));
		else
			m_saleSuccessText = string.Format(MBText.skill_sell_text_result_success, MBUtil.GetSkillGradeName(m_listSellNationSkill[0].grade), nationSkillData.name, 
				MBUtil.GetCommaNumber(m_totalPrice));

		var popup = MBUIStateManager.Instance.PushPopupBasic2BtnSell(strList, title, str2);
		// The sale request is sent only from the confirm button.
		popup.m_onBtn0 = () =>
		{
			RequestSellNationSkill(m_listSellNationSkill);
		};
	}

	/// <summary>
	/// Restyles a grade's title only when its toggle button is enabled, so disabled toggles keep
	/// the grey set in UpdateNationSkillList. Selected is white with an outline, and unselected is
	/// a fixed blue with no effect.
	/// </summary>
	private void ChangeToggleState(bool _bValue, int _nGrade)
	{
		if ( _nGrade == 5 && ToggleList[0].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[0].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[0].color = _bValue ? Color.white : MBUtil.ColorBy256(34,81,132, 255);			
		}
		else if (_nGrade == 4 && ToggleList[1].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[1].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[1].color = _bValue ? Color.white : MBUtil.ColorBy256(34,81,132, 255);
		}
		else if (_nGrade == 3 && ToggleList[2].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[2].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[2].color = _bValue ? Color.white : MBUtil.ColorBy256(34,81,132, 255);
		}
		else if (_nGrade == 2 && ToggleList[3].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[3].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[3].color = _bValue ? Color.white : MBUtil.ColorBy256(34,81,132, 255);
		}
	}

	private void RequestSellNationSkill(List<FMNationSkillServerData> listNationSkill)
	{
		NetResponse dele = new NetResponse(ret =>
		{
			if (ret.isSuccess())
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(String.Empty, m_saleSuccessText, 2, 34);

				// After a successful sale, every grade toggle is switched off and the list, counts
				// and price label are rebuilt from user data.
				for (int i = 0; i < ToggleList.Count; i++)
				{
					ToggleList[i].value = false;
				}
				
				UpdateNationSkillList();
				UpdateSelectCntAndPrice();

				// The skill management scene's inventory is refreshed in the view that matches its
				// active tab, with the all-items view used otherwise.
				MBSceneUIState curState = MBSceneManager.Instance().GetCurrentSceneState();

				if ((curState as Scene300SkillManage) != null)
				{
					Scene300SkillManage Scene = curState as Scene300SkillManage;

					if (Scene != null)
					{
						if (Scene.m_eTab == Scene300SkillManage.eTab.eMerge)
						{
							Scene.RefreshInventoryElement(Scene300SkillManage.eInvenState.eMergeView);
						}
						else if(Scene.m_eTab == Scene300SkillManage.eTab.eLevelUp)
						{
							Scene.RefreshInventoryElement(Scene300SkillManage.eInvenState.eLevelUpView);
						}
						else
						{
							Scene.RefreshInventoryElement(Scene300SkillManage.eInvenState.eAllView);
						}
					}
				}

			}
			else
			{
				// Only four error codes show a message; any other failure shows nothing.
				var errorCode = (int)ret.errorCode();

	            if (errorCode == (int)MB_NETWORK_ERROR_TYPE.USER_NOT_HAVE_CHARACTER)
	            {
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(String.Empty, MBText.skill_sell_text_result_fail_nothave, 2, 34);
				}
				else if (errorCode == (int)MB_NETWORK_ERROR_TYPE.CANNOT_SELL)
	            {
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(String.Empty, MBText.skill_sell_text_result_fail, 2, 34);
				}
				else if (errorCode == (int)MB_NETWORK_ERROR_TYPE.USING_CHARACTER)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(String.Empty, MBText.skill_sell_text_result_fail_use, 2, 34);
				}
				else if (errorCode == (int)MB_NETWORK_ERROR_TYPE.MAX_GOLD)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(String.Empty, MBText.skill_sell_text_result_fail_takegold, 2, 34);
				}
					
			}

			// Runs after both success and failure: it unchecks every grid item and re-sorts in the
			// saved direction.
			ResetSelect();
			OnValueChangeSort(m_bDescending);
		});

		// Duplicate item indices are sent only once.
		List<int> nationItemIdList = new List<int>();
		for (var i = 0; i < listNationSkill.Count; i++)
		{
			if(!nationItemIdList.Contains(listNationSkill[i].my_nation_item_idx))
				nationItemIdList.Add(listNationSkill[i].my_nation_item_idx);
		}
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemSell(nationItemIdList, dele));
	}

	private void SetString()
	{
		MBUtil.SetTextMultiLabel(Title, MBText.skill_sell_popup_title);
		MBUtil.SetTextMultiLabel(SellBtnTitle, MBText.skill_sell_button);

		SortToggleTitle.text = MBText.skill_sell_sort;
	
		// Title and count labels share the same four grade texts, indexed in bucket order.
		ToggleTitleList[0].text = MBText.skill_sell_grade_1;
		ToggleTitleList[1].text = MBText.skill_sell_grade_2;
		ToggleTitleList[2].text = MBText.skill_sell_grade_3;
		ToggleTitleList[3].text = MBText.skill_sell_grade_4;

		CountTitleList[0].text = MBText.skill_sell_grade_1;
		CountTitleList[1].text = MBText.skill_sell_grade_2;
		CountTitleList[2].text = MBText.skill_sell_grade_3;
		CountTitleList[3].text = MBText.skill_sell_grade_4;

		// Every per-bucket count starts at zero.
		for (int i = 0; i < GradeCountList.Count; ++i)
			GradeCountList[i].text = string.Format(MBText.skill_sell_sum, 0);
	}
}
