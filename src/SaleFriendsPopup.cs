/*
 * Popup for selling characters in bulk. It loads the sellable list from MBUserInfo into a recycled
 * grid, keeps a selected subset with per-grade counts and a running gold total, and sends that
 * subset to the server after confirmation. UpdateCharacterList counts characters per grade and
 * enables grade toggles. UpdateScrollElement binds each grid icon to a list index. AddSaleList and
 * RemoveSaleList change the selection, its counts and the toggles, then UpdateSelectCntAndPrice
 * recomputes the labels and the total. OnClickedSale shows confirmation popups, and
 * RequestSaleFriends reloads everything once the server succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaleFriendsPopup : MBPopupLayer {
	#region serialized
	[Header ("[SaleFriendsPopup]")]
	public UILabel			Title;
	public List<UILabel>	GradeCountList = new List<UILabel> ();
	public List<UILabel>	CountTitleList = new List<UILabel> ();
	public List<UILabel>	ToggleTitleList = new List<UILabel> ();
	public UILabel			m_priceLabel;
	public UILabel			SellBtnTitle;
	public UILabel			SortToggleTitle;
	/// <summary>
	/// Index 0..3 stands for grades LV_6, LV_5, LV_4 and LV_3 (which also covers lower grades).
	/// GradeCountList and ToggleTitleList use the same positional order.
	/// </summary>
	public List<UIToggle>	ToggleList = new List<UIToggle> ();
	public UISprite			SortDirection;
	
	public MBGridOptimized		m_grid;
	public UIScrollView			m_scrollView;
	#endregion

	#region get/set
	#endregion

	#region default variable
	/// <summary>
	/// Sort direction, saved so the same order can be applied again after a sale request returns.
	/// </summary>
	bool		m_bDescending = true;
	/// <summary>
	/// Set when a selected entry has MaterialType above zero. It changes the price text and adds a
	/// second confirmation in OnClickedSale.
	/// </summary>
	bool		m_bSelectMaterial = false;
	double		m_totalPrice = 0.0;

	/// <summary>
	/// Built in OnClickedSale before the request is sent, and shown only when the server reports
	/// success.
	/// </summary>
	string 		m_saleSuccessText = string.Empty;

	List<MBInfoCharacterData> m_listCharacter = new List<MBInfoCharacterData>();
	/// <summary>
	/// Holds references to entries of m_listCharacter, so a selection survives re-sorting of that
	/// list.
	/// </summary>
	List<MBInfoCharacterData> m_listSaleCharacter = new List<MBInfoCharacterData>();

	/// <summary>
	/// Keys are inserted as LV_6, LV_5, LV_4, LV_3, and foreach loops pair entries with list
	/// positions 0..3 in that order. Grades below LV_3 are counted under the LV_3 key.
	/// </summary>
	Dictionary<MB_CARD_GRADE, int> m_gradeCountDic = new Dictionary<MB_CARD_GRADE, int>();
	Dictionary<MB_CARD_GRADE, int> m_selectGradeCountDic = new Dictionary<MB_CARD_GRADE, int>();
	#endregion

	#region function (public, ...)
	public void InitSalePopup()
	{
		SetString();
		UpdateCharacterList();
		
		MBUtil.SetTextMultiLabel(m_priceLabel, MBUtil.GetCommaNumber(0));
		
		m_grid.OnElementUpdate = UpdateScrollElement;
		Start();

		// Fallback base prices per grade, used only when design data left the table empty.
		// UpdateSelectCntAndPrice indexes this table by grade, so every sellable grade needs a
		// key.
		if(MBDesignData.GradeDefaultDic.Count == 0)
		{
			MBDesignData.GradeDefaultDic.Clear();
			MBDesignData.GradeDefaultDic.Add(MB_CARD_GRADE.LV_1, 100);
			MBDesignData.GradeDefaultDic.Add(MB_CARD_GRADE.LV_2, 200);
			MBDesignData.GradeDefaultDic.Add(MB_CARD_GRADE.LV_3, 300);
			MBDesignData.GradeDefaultDic.Add(MB_CARD_GRADE.LV_4, 500);
			MBDesignData.GradeDefaultDic.Add(MB_CARD_GRADE.LV_5, 5000);
			MBDesignData.GradeDefaultDic.Add(MB_CARD_GRADE.LV_6, 10000);
		}
	}

	public override void CloseStart()
	{
		// Selling can remove characters, so the character management scene, if it is the current
		// one, is refreshed before the popup closes.
		MBSceneUIState currentScene = MBSceneManager.Instance().GetCurrentSceneState();
		
		if(currentScene is Scene100CharacterManageNew)
		{
			Scene100CharacterManageNew character = currentScene as Scene100CharacterManageNew;
			character.RefreshUserCharacterElement();
			character.ResetScrollPosition();

			character.OnclickedNone();
		}

		base.CloseStart();
	}

	void UpdateCharacterList()
	{
		m_gradeCountDic.Clear();
		m_selectGradeCountDic.Clear();
		m_listSaleCharacter.Clear();
		m_listCharacter.Clear();

		// Replaces the list reference, so any index held by a grid icon refers to the new list.
		m_listCharacter = MBUserInfo.Instance.GetSaleFriendsList();
		
		m_gradeCountDic.Add(MB_CARD_GRADE.LV_6, 0);
		m_gradeCountDic.Add(MB_CARD_GRADE.LV_5, 0);
		m_gradeCountDic.Add(MB_CARD_GRADE.LV_4, 0);
		m_gradeCountDic.Add(MB_CARD_GRADE.LV_3, 0);

		m_selectGradeCountDic.Add(MB_CARD_GRADE.LV_6, 0);
		m_selectGradeCountDic.Add(MB_CARD_GRADE.LV_5, 0);
		m_selectGradeCountDic.Add(MB_CARD_GRADE.LV_4, 0);
		m_selectGradeCountDic.Add(MB_CARD_GRADE.LV_3, 0);
		
		for(int i = 0;i < m_listCharacter.Count;i++)
		{
			var grade = m_listCharacter[i].m_objChar.m_eGrade;

			// Grades above LV_2 get their own bucket, and lower grades fall into LV_3. For
			// example, grades LV_1, LV_3 and LV_6 give LV_3 = 2 and LV_6 = 1. A grade above LV_2
			// that has no key would throw.
			if(grade > MB_CARD_GRADE.LV_2)
			{
				m_gradeCountDic[grade]++;
			}
			else if(grade < MB_CARD_GRADE.LV_3)
			{
				m_gradeCountDic[MB_CARD_GRADE.LV_3]++;
			}
		}
		
		int index = 0;
		
		foreach(var pair in m_gradeCountDic)
		{
			// Grades with no characters get a disabled toggle and a grey title. Enabled toggles
			// are not restyled here.
			ToggleList[index].GetComponent<UIButton>().isEnabled = pair.Value > 0;

			if(!ToggleList[index].GetComponent<UIButton>().isEnabled)
			{
				ToggleTitleList[index].color = MBUtil.ColorBy256(193F, 192F, 192F, 255F);
				ToggleTitleList[index].effectStyle = UILabel.Effect.None;
			}

			index++;
		}

		UpdateGrid();
	}

	void UpdateGrid()
	{
		// Live icons are returned to the SUB frame state before the grid is emptied, so reused
		// objects do not keep old visuals.
		for(int i = 0;i < m_grid.Elements.Count;i++)
		{
			if(m_grid.Elements[i].gameObject != null)
			{
				m_grid.Elements[i].gameObject.GetComponent<CharacterIcon>().SetState(CARDFRAME_STATE.SUB);
			}
		}
		
		m_grid.RemoveAll();
		
		// Creates one grid slot per character, reusing an existing slot where Elements still has
		// one and inserting the rest.
		for(int i = 0;i < m_listCharacter.Count;i++)
		{			
			if(i < m_grid.Elements.Count)
			{
				m_grid.SetObject(i, 0);
			}
			else
			{
				m_grid.InsertObject(i, 0);
			}
		}
		
		m_grid.resetPosAll();
		m_scrollView.ResetPosition();
	}

	/// <summary>
	/// Hides only the selection overlays. m_listSaleCharacter and the counts are left unchanged.
	/// </summary>
	void ResetSelect()
	{
		for(int i = 0;i < m_grid.Elements.Count;i++)
		{
			if(m_grid.Elements[i].gameObject != null)
			{
				m_grid.Elements[i].gameObject.GetComponent<CharacterIcon>().m_selectSub.SetActive(false);
			}
		}
	}

	void UpdateScrollElement(int index, int type, GameObject obj)
	{
		// Guards against recycled slots that have no object or that point past the end of the
		// list.
		if(obj == null || index >= m_listCharacter.Count)
			return;
		
		MBInfoCharacterData infoChar = null;
		
		infoChar = m_listCharacter[index];
		
		CharacterIcon icon = obj.GetComponent<CharacterIcon>();
		
		icon.SetPosCheck(new Vector3(86.0f, 80.0f, 0.0f));
		icon.SetCharacterInScroll(infoChar, 0.9f);
		// Stores the position in m_listCharacter, which is the index IsSaleContains, AddSaleList
		// and RemoveSaleList expect. Sorting changes what each position means, which is why
		// sorting refreshes the elements.
		icon.InfoIndex = index;
		icon.SetBoxColliderSize(new Vector3(235.0f, 260.0f, 0.0f));
		icon.Off_S_Effect();
		icon.SetNewTag(false); 
		
		// EventDelegate.Set replaces earlier onClick handlers, so a reused object does not pile up
		// handlers.
		EventDelegate.Set(obj.GetComponent<UIButton>().onClick, icon.OnClickCharSale);
	}

	void UpdateSelectCntAndPrice()
	{
		int index = 0;
		
		foreach(var pair in m_selectGradeCountDic)
		{
			// Writes the selected count per grade, by position, into labels LV_6..LV_3.
			GradeCountList[index].text = string.Format(MBText.skill_sell_sum, pair.Value.ToString());
			index++;
		}

		m_totalPrice = 0.0;

		for(int i = 0;i < m_listSaleCharacter.Count;i++)
		{
			// Only entries with MaterialType 0 add to the price. With the fallback table, an LV_3
			// character with m_nExp 50 and an ExpDefaultValue of 2 adds 300 + 100 = 400.
			if(m_listSaleCharacter[i].MaterialType == 0)
			{
				// Looks up the grade from GetCharacterData(), while the grade counts use
				// m_objChar.m_eGrade.
				m_totalPrice += MBDesignData.GradeDefaultDic[m_listSaleCharacter[i].GetCharacterData().m_eGrade];
				m_totalPrice += m_listSaleCharacter[i].m_nExp * MBDesignData.ExpDefaultValue;
			}
		}
		
		MBUtil.SetTextMultiLabel(m_priceLabel, MBUtil.GetCommaNumber(m_totalPrice));
	}
	
	public void OnClickedSortingTab(int _nType)
	{
		// 1 sorts ascending and 0 descending. Any other value redraws the grid without sorting.
		if(_nType == 1)
		{
			m_listCharacter.Sort(MBSort.SortByGradeAscending);
		}
		else if(_nType == 0)
		{
			m_listCharacter.Sort(MBSort.SortByGradeDescending);
		}

		m_grid.RefreshScrollElement();
	}
	
	public bool IsSaleContains(int _nIndex)
	{
		// Throws if _nIndex lies outside m_listCharacter.
		return m_listSaleCharacter.Contains(m_listCharacter[_nIndex]);
	}

	/// <summary>
	/// Does nothing if the entry is already selected, so calling it again for the same index is
	/// harmless.
	/// </summary>
	public void AddSaleList(int _nIndex)
	{
		if(!IsSaleContains(_nIndex))
		{
			MBInfoCharacterData saleData = m_listCharacter[_nIndex];
			saleData.IsSaleSelect = true;
			m_listSaleCharacter.Add(saleData); 

			if(saleData.MaterialType > 0)
			{
				m_bSelectMaterial = true;
			}

			if(saleData.m_objChar.m_eGrade > MB_CARD_GRADE.LV_2)
			{
				m_selectGradeCountDic[saleData.m_objChar.m_eGrade]++;
			}
			else if(saleData.m_objChar.m_eGrade < MB_CARD_GRADE.LV_3)
			{
				m_selectGradeCountDic[MB_CARD_GRADE.LV_3]++;
			}

			switch(saleData.m_objChar.m_eGrade)
			{
			case MB_CARD_GRADE.LV_6 :
				// A grade's toggle turns on once every character of that grade is selected. For
				// example, with three LV_5 characters, selecting the third gives 3 == 3 and sets
				// ToggleList[1] on.
				ToggleList[0].value = m_gradeCountDic[MB_CARD_GRADE.LV_6] == m_selectGradeCountDic[MB_CARD_GRADE.LV_6];
				break;
			case MB_CARD_GRADE.LV_5 :
				ToggleList[1].value = m_gradeCountDic[MB_CARD_GRADE.LV_5] == m_selectGradeCountDic[MB_CARD_GRADE.LV_5];
				break;
			case MB_CARD_GRADE.LV_4 :
				ToggleList[2].value = m_gradeCountDic[MB_CARD_GRADE.LV_4] == m_selectGradeCountDic[MB_CARD_GRADE.LV_4];
				break;
			default :
				// The default branch covers LV_3 and the lower grades pooled into it.
				if(saleData.m_objChar.m_eGrade <= MB_CARD_GRADE.LV_3)
				{
					ToggleList[3].value = m_gradeCountDic[MB_CARD_GRADE.LV_3] == m_selectGradeCountDic[MB_CARD_GRADE.LV_3];
				}
				break;
			}
			
			UpdateSelectCntAndPrice();
		}
	}

	public void RemoveSaleList(int _nIndex)
	{
		if(IsSaleContains(_nIndex))
		{
			MBInfoCharacterData saleData = m_listCharacter[_nIndex];
			saleData.IsSaleSelect = false;
			m_listSaleCharacter.Remove(saleData);

			// Cleared whenever any material entry is removed, regardless of other selected
			// materials.
			if(saleData.MaterialType > 0)
			{
				m_bSelectMaterial = false;
			}

			if(saleData.m_objChar.m_eGrade > MB_CARD_GRADE.LV_2)
			{
				m_selectGradeCountDic[saleData.m_objChar.m_eGrade]--;
			}
			else if(saleData.m_objChar.m_eGrade < MB_CARD_GRADE.LV_3)
			{
				m_selectGradeCountDic[MB_CARD_GRADE.LV_3]--;
			}

			// Removing any one character restyles that grade's toggle title as unselected and
			// calls SetActive(false) on the toggle.
			switch(saleData.m_objChar.m_eGrade)
			{
			case MB_CARD_GRADE.LV_6 :
				ChangeToggleState(false, (int)MB_CARD_GRADE.LV_6);
				ToggleList[0].SetActive(false);
				break;
			case MB_CARD_GRADE.LV_5 :
				ChangeToggleState(false, (int)MB_CARD_GRADE.LV_5);
				ToggleList[1].SetActive(false);
				break;
			case MB_CARD_GRADE.LV_4 :
				ChangeToggleState(false, (int)MB_CARD_GRADE.LV_4);
				ToggleList[2].SetActive(false);
				break;
			default :
				if(saleData.m_objChar.m_eGrade <= MB_CARD_GRADE.LV_3)
				{
					ChangeToggleState(false, (int)MB_CARD_GRADE.LV_3);
					ToggleList[3].SetActive(false);
				}
				break;
			}
			
			UpdateSelectCntAndPrice();
		}
	}

	public void OnValueChangeSort(bool _bValue)
	{
		m_bDescending = _bValue;

		// true means descending, which maps to sorting tab 0, and the direction sprite is flipped
		// vertically.
		OnClickedSortingTab(_bValue ? 0 : 1);

		SortDirection.flip = _bValue == true ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
	}

	public void OnValueChangeGradeSelect(bool _bValue, int _nGrade)
	{
		ChangeToggleState(_bValue, _nGrade);

		for(int i = 0;i < m_listCharacter.Count;i++)
		{
			// Values above 2 match one exact grade. Values of 2 or below take every character
			// whose grade value is at most _nGrade, so 2 covers values 0, 1 and 2.
			if(_nGrade > 2)
			{
				if((int)m_listCharacter[i].m_objChar.m_eGrade == _nGrade)
				{
					if(_bValue)
					{
						AddSaleList(i);
					}
					else
					{
						RemoveSaleList(i);
					}
				}	
			}
			else
			{
				if(_nGrade < 3)
				{
					if((int)m_listCharacter[i].m_objChar.m_eGrade <= _nGrade)
					{
						if(_bValue)
						{
							AddSaleList(i);
						}
						else
						{
							RemoveSaleList(i);
						}
					}	
				}
			}
		}

		// One refresh after the whole loop redraws the selection overlays for every changed entry.
		m_grid.RefreshScrollElement();
	}

	public void OnClickedSale()
	{
		if(m_listSaleCharacter.Count <= 0)
		{
			return;
		}

		string strFriendsName = string.Empty;

		// The name text shows the first selected character plus the number of others. With 4
		// selected, that is the first name plus 3.
		if(m_listSaleCharacter.Count == 1)
		{
			strFriendsName = string.Format(MBText.character_sell_text_alone, m_listSaleCharacter[0].GetCharacterData().gradeString, m_listSaleCharacter[0].GetCharacterData().m_strName);
		}
		else
		{
			strFriendsName = string.Format(MBText.character_sell_text_multi, m_listSaleCharacter[0].GetCharacterData().gradeString, m_listSaleCharacter[0].GetCharacterData().m_strName, m_listSaleCharacter.Count - 1);
		}

		string strSellPrice = string.Empty;

		// A single selected material shows the exp text with 0 in place of the gold total.
		if(m_bSelectMaterial && m_listSaleCharacter.Count == 1)
		{
			strSellPrice = string.Format(MBText.exp_con_sell, 0);
		}
		else
		{
			strSellPrice = string.Format(MBText.char_dice_sell_gold, MBUtil.GetCommaNumber(m_totalPrice));
		}
		
		string strSellWarning = MBText.character_sell_text_warning;

		if(m_listSaleCharacter.Count > 1)
		{
			m_saleSuccessText = string.Format(	MBText.character_sell_text_result_success_with, 
												m_listSaleCharacter[0].GetCharacterData().gradeString, 
												m_listSaleCharacter[0].GetCharacterData().m_strName, 
												m_listSaleCharacter.Count - 1, 
												MBUtil.GetCommaNumber(m_totalPrice));
		}
		else
		{
			m_saleSuccessText = string.Format(	MBText.character_sell_text_result_success, 
												m_listSaleCharacter[0].GetCharacterData().gradeString, 
												m_listSaleCharacter[0].GetCharacterData().m_strName, 
												MBUtil.GetCommaNumber(m_totalPrice));
		}

		MBBasicBtn2PopupSell popup = MBUIStateManager.Instance.PushPopupBasic2BtnSell(strFriendsName, strSellPrice, strSellWarning);
		
		popup.m_onBtn0 = () => {	
								// When several entries include a material, a second popup with the
								// exp text must be confirmed before the request is sent. The live
								// m_listSaleCharacter list is passed in.
								if(m_listSaleCharacter.Count > 1 && m_bSelectMaterial)
								{	
									strSellPrice = string.Format(MBText.exp_con_sell, 0);	
									popup = MBUIStateManager.Instance.PushPopupBasic2BtnSell(strFriendsName, strSellPrice, strSellWarning);
									popup.m_onBtn0 = () =>  {	
																RequestSaleFriends(m_listSaleCharacter);
																m_bSelectMaterial = false;	
															};
								}
								else
								{
									RequestSaleFriends(m_listSaleCharacter);
									m_bSelectMaterial = false;
								}};
	}
	#endregion

	#region function (private, ...)
	/// <summary>
	/// Restyles only enabled toggles: selected ones get white text with an outline, and unselected
	/// ones get dark text with no effect. Any grade outside LV_3..LV_6 changes nothing.
	/// </summary>
	void ChangeToggleState(bool _bValue, int _nGrade)
	{
		if(_nGrade == (int)MB_CARD_GRADE.LV_6 && ToggleList[0].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[0].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[0].color = _bValue ? Color.white : MBUtil.ColorBy256(34F, 81F, 132F, 255F);
		}
		else if(_nGrade == (int)MB_CARD_GRADE.LV_5 && ToggleList[1].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[1].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[1].color = _bValue ? Color.white : MBUtil.ColorBy256(34F, 81F, 132F, 255F);
		}
		else if(_nGrade == (int)MB_CARD_GRADE.LV_4 && ToggleList[2].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[2].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[2].color = _bValue ? Color.white : MBUtil.ColorBy256(34F, 81F, 132F, 255F);
		}
		else if(_nGrade == (int)MB_CARD_GRADE.LV_3 && ToggleList[3].GetComponent<UIButton>().isEnabled)
		{
			ToggleTitleList[3].effectStyle = _bValue ? UILabel.Effect.Outline8 : UILabel.Effect.None;
			ToggleTitleList[3].color = _bValue ? Color.white : MBUtil.ColorBy256(34F, 81F, 132F, 255F);
		}
	}
	
	void RequestSaleFriends(List<MBInfoCharacterData> listFriend)
	{
		// The callback runs when the coroutine started below finishes the request.
		NetResponse response = new NetResponse(delegate (NetResponse ret) {

			if(ret.isSuccess())
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, m_saleSuccessText, MB_MSG_LEVEL.M);

				for(int i = 0;i < ToggleList.Count;i++)
				{
					ToggleList[i].value = false;
				}

				// Reloading clears the selection and counts, and the following call resets the
				// labels and total to zero.
				UpdateCharacterList();
				UpdateSelectCntAndPrice();
			}
			else
			{
				// Error codes not listed here show no popup.
				int multiError = (int)ret.errorCode();
				
				if(multiError == (int)MB_NETWORK_ERROR_TYPE.USER_NOT_HAVE_CHARACTER)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.character_sell_text_result_fail_nothave, MB_MSG_LEVEL.M);
				}
				else if(multiError == (int)MB_NETWORK_ERROR_TYPE.CANNOT_SELL)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.character_sell_text_result_fail, MB_MSG_LEVEL.M);
				}
				else if(multiError == (int)MB_NETWORK_ERROR_TYPE.USING_CHARACTER)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.character_sell_text_result_fail_use, MB_MSG_LEVEL.M);
				}
				else if(multiError == (int)MB_NETWORK_ERROR_TYPE.LOCKED_CHARACTER)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.character_sell_text_result_fail_lock, MB_MSG_LEVEL.M);
				}
				else if(multiError == (int)MB_NETWORK_ERROR_TYPE.MAX_GOLD)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.character_sell_text_result_fail_takegold, MB_MSG_LEVEL.M);
				}
			}

			// Runs for both success and failure. It hides overlays and applies the saved sort
			// direction again.
			ResetSelect();
			OnValueChangeSort(m_bDescending);
		});
		
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCharacterSell(listFriend, response));
	}

	void SetString()
	{
		MBUtil.SetTextMultiLabel(Title.gameObject, MBText.character_sell_popup_title);
		MBUtil.SetTextMultiLabel(SellBtnTitle, MBText.character_sell_button);
		SortToggleTitle.text = MBText.skill_sell_sort;

		// ToggleTitleList and CountTitleList receive the same four grade texts in the same order.
		ToggleTitleList[0].text = MBText.friends_grade_1;
		ToggleTitleList[1].text = MBText.friends_grade_2;
		ToggleTitleList[2].text = MBText.friends_grade_3;
		ToggleTitleList[3].text = MBText.friends_grade_4;
		CountTitleList[0].text = MBText.friends_grade_1;
		CountTitleList[1].text = MBText.friends_grade_2;
		CountTitleList[2].text = MBText.friends_grade_3;
		CountTitleList[3].text = MBText.friends_grade_4;
		
		for(int i = 0; i < GradeCountList.Count; i++)
		{
			GradeCountList[i].text = string.Format (MBText.skill_sell_sum, 0);
		}
	}
	#endregion

	#region callback
	#endregion
}
