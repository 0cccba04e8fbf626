/*
 * Builds a match-entry requirement popup. SetData picks one of four layouts by popup type and
 * fills its labels, and in three of them hides the four button objects and re-shows at most one by
 * button type. The rank and friendly channel layouts show money requirements; the infinity layouts
 * either list game options or set up a slider that picks a stake amount. The slider amount stays a
 * multiple of 10 between 10 and GetTotalMoney. It is written to the friendly or rank play-info
 * singleton by match type, the same store OnDragFinidhed and SetData read it back from. Select and
 * cancel clicks both run the callback given to SetData.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMMatchRequired : MonoBehaviour 
{
	/// <summary>
	/// The rank layout puts the channel's start money here; the friendly layout leaves this label
	/// as it was.
	/// </summary>
	public UILabel m_labelminRequired;
	/// <summary>
	/// Holds the one- or two-line selection condition in the rank layout, and the formatted start
	/// money in the friendly layout.
	/// </summary>
	public UILabel m_labelSelectRequired;

	/// <summary>
	/// SetData hides these four button objects and then re-shows at most one by _requiredBtnType,
	/// in every layout except InfinityChannelNotEnough.
	/// </summary>
	public GameObject m_objEnableSelect;
	public GameObject m_objDisableSelect;
	public GameObject m_objCancel;
	public GameObject m_objCanelOff;

	/// <summary>
	/// Set by SetData; OnclickedSelect and OnclickedCancel both invoke it, and while it is null
	/// clicks do nothing.
	/// </summary>
	System.Action m_clickAction;

	//구간팝업
	public List<GameObject> m_listInfinityObjOn;
	/// <summary>
	/// The on/off object lists and their label lists are indexed in parallel, so slot i of each
	/// shows the same option.
	/// </summary>
	public List<UILabel> m_listInfinityLabelOn;

	public List<GameObject> m_listInfinityObjOff;
	public List<UILabel> m_listInfinityLabelOff;

	/// <summary>
	/// The question mark's tooltip is toggled by OnclickedQuestion; SetData hides both first and
	/// re-shows the mark only for rank channel index 0, or in the InfinityChannelEnough layout
	/// outside a normal match.
	/// </summary>
	public GameObject m_objQuestionMark;
	public GameObject m_objToolTip;

	/// <summary>
	/// The slider's value is the chosen amount as a fraction of GetTotalMoney; the collider is
	/// disabled when only the fixed 10 can be chosen and re-enabled otherwise.
	/// </summary>
	[HeaderAttribute("[Infinity]")]
	public UISlider m_slider;
	public BoxCollider m_boxCollider;


	/// <summary>
	/// Shows the chosen amount, while m_labelTotalMoney shows the GetTotalMoney maximum.
	/// </summary>
	public UILabel m_labelMoneyAmount;
	public UILabel m_labelTotalMoney;

	/// <summary>
	/// Set by SetData and selects which layout it builds.
	/// </summary>
	FMMatchSelectManager.FM_Popup_Type m_ePopupType = FMMatchSelectManager.FM_Popup_Type.FriendlyDefault;

	/// <summary>
	/// Starting amount for the InfinityChannelEnough layout, overwritten there from the play-info
	/// store; the initial 10 holds only until that case runs.
	/// </summary>
	public int m_nCurMoneyJo = 10;

	public void OnclickedSelect()
	{
		if(m_clickAction != null)
		{
			m_clickAction();
		}
	}

	/// <summary>
	/// Invokes the same callback as OnclickedSelect.
	/// </summary>
	public void OnclickedCancel()
	{
		if(m_clickAction != null)
		{
			m_clickAction();
		}
	}

	/// <summary>
	/// Sums dGame_Money and dGame_Safe_Money, divides by 10^12, truncates to int and drops the ones
	/// digit, so the result is a multiple of 10: a sum of 12,345×10^12 gives 12345, then 12340.
	/// Callers use it as the slider's maximum and as the fraction denominator.
	/// </summary>
	public int GetTotalMoney()
	{
		//전체금액 (10만)
		double dTotalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
		int nTotalMoney = (int)(dTotalMoney / 1000000000000);

		//1자리 버림
		int nRemainOne = nTotalMoney % 10;
		nTotalMoney = nTotalMoney - nRemainOne;

		return nTotalMoney;

	}

	/// <summary>
	/// OnvalueChange registers this as the slider's onDragFinished. After a drag it moves the
	/// handle to where the rounded amount stored in play-info actually sits, so handle and label
	/// agree; a stored 90 with a total of 200 puts the handle at 0.45.
	/// </summary>
	public void OnDragFinidhed()
	{

		int nTotalMoney = 0;
		// Reads the same friendly or rank store that OnvalueChange writes to.
		if(FMMatchingInfo.Instance ().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
		{
			nTotalMoney = FMGamePlayInfoFriendly.Instance ().m_nInfinityMoneyJo;
		}
		else
		{
			nTotalMoney = FMGamePlayInfoRank.Instance ().m_nInfinityMoneyJo;
		}

		//전체금액 (10만)
		int nMaxMoney = GetTotalMoney();

		if(m_slider != null)
		{
			float fValue = (float)nTotalMoney /  (float)nMaxMoney;

			// Amounts of 10 or less are pinned to 0.01, the same floor OnvalueChange enforces,
			// instead of the raw ratio.
			if(nTotalMoney <= 10)
			{
				fValue = 0.01f;
			}

			//슬라이더 값 리셋 시키기.
			m_slider.value = fValue;
		}

	}

	/// <summary>
	/// Slider change handler: it turns the position into an amount, updates the label and writes
	/// the amount to the play-info store for the current match type. Branches are tested in order:
	/// a total of exactly 10, a position at or below 0.01, a total under 20, then the proportional
	/// case.
	/// </summary>
	public void OnvalueChange()
	{
		//전체금액 (10만)
		int nTotalMoney = GetTotalMoney();


		float fValue = 0f;
		if(m_slider != null)
		{
			fValue = m_slider.value;
		}

		// Assigning the delegate rather than adding to it keeps a single drag-finished handler
		// however often this runs.
		m_slider.onDragFinished = OnDragFinidhed;

		//10만조 이하면 무조건 10조
		if(nTotalMoney == 10)
		{
			// Only 10 can be chosen, so the amount is fixed at 10 and the handle sits at the full
			// end.
			FMGamePlayInfoFriendly.Instance ().m_nInfinityMoneyJo = 10;
			if(m_labelMoneyAmount != null)
			{
				m_labelMoneyAmount.text = "10조";
			}

			if(FMMatchingInfo.Instance ().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
			{
				FMGamePlayInfoFriendly.Instance ().m_nInfinityMoneyJo = 10;
			}
			else
			{
				FMGamePlayInfoRank.Instance ().m_nInfinityMoneyJo = 10;
			}

			m_slider.value = 1;
		}
        //1% 이하면 10조
        else if (fValue <= 0.01f)
        {
            // Clamps the handle to 0.01 so it never reaches 0, and stores the minimum amount of
            // 10.
            m_slider.value = 0.01f;
            fValue = 0.01f;

            if (m_labelMoneyAmount != null)
            {
                m_labelMoneyAmount.text = "10조";
            }

            if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
            {
                FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo = 10;
            }
            else
            {
                FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo = 10;
            }

        }
		else if(nTotalMoney < 20)
		{
			// GetTotalMoney returns multiples of 10 and 10 was taken above, so this branch covers
			// totals of 0 or less. The amount is still 10, the handle goes to the full end and the
			// collider is switched off.
			m_slider.value = 1f;
			if(m_boxCollider != null)
			{
				m_boxCollider.enabled = false;
			}

			if(m_labelMoneyAmount != null)
			{
				m_labelMoneyAmount.text = "10조";
			}

			if(FMMatchingInfo.Instance ().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
			{
				FMGamePlayInfoFriendly.Instance ().m_nInfinityMoneyJo = 10;
			}
			else
			{
				FMGamePlayInfoRank.Instance ().m_nInfinityMoneyJo = 10;
			}

		}
		else
		{
			//슬라이더가 가리키고 있을때, 비용 감소.
			if(m_boxCollider != null)
			{
				// Re-enables the collider that the small-total branch may have switched off.
				m_boxCollider.enabled = true;
			}

			//전체금액 (10만)
			int nMoneyJo = nTotalMoney;
			//10만에서 1을 뺀이유는, 10은 고정이기때문
			nMoneyJo = nMoneyJo - 10;
	
			//슬라이더 값에 해당하는 금액 (10조는 고정이다, 10만조)
			double dMoney =  nMoneyJo * fValue ;
			// The fixed 10 is removed before scaling, so the proportional part runs from 0 to
			// total−10: with a total of 200 at position 0.5, 190×0.5 = 95.
			int nCalMoney = (int)dMoney;

			//1자리 버림
			int nRemainOne = nCalMoney % 10;
			// Dropping the ones digit turns 95 into 90, and adding the 10 back gives 100, so
			// results stay multiples of 10 from 10 up to the total.
			nCalMoney = nCalMoney - nRemainOne;

			//10은 계산에서 빠졌으니 다시 넣어준다
			nCalMoney = nCalMoney + 10;



			if(m_labelMoneyAmount != null)
			{
                // Uses the same suffix as the total label in SetData.
                m_labelMoneyAmount.text = nCalMoney.ToString() + MBText.game_ThousandMillion;
			}

			// This is the value OnDragFinidhed and SetData read back.
			if(FMMatchingInfo.Instance ().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
			{
				FMGamePlayInfoFriendly.Instance ().m_nInfinityMoneyJo = nCalMoney;
			}
			else
			{
				FMGamePlayInfoRank.Instance ().m_nInfinityMoneyJo = nCalMoney;
			}
		}
	}

	/// <summary>
	/// Toggles by activeInHierarchy, so while a parent is inactive a click activates the tooltip
	/// rather than hiding it.
	/// </summary>
	public void OnclickedQuestion()
	{
		if(m_objToolTip != null)
		{
			if(m_objToolTip.activeInHierarchy)
			{
				m_objToolTip.SetActive(false);
			}
			else
			{
				m_objToolTip.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Rebuilds the popup for _popupType. _idx selects the channel in the two channel layouts,
	/// _requiredBtnType picks the button shown, and _clickAction replaces the click callback.
	/// _bNotEnoughMoney only changes the rank layout's condition color. Each call first hides the
	/// question mark and tooltip so no earlier state carries over.
	/// </summary>
	public void SetData(FMMatchSelectManager.FM_Popup_Type _popupType, int _idx, FMMatchSelectManager.FM_Required_BtnType _requiredBtnType, System.Action _clickAction, bool _bNotEnoughMoney = false)
	{
		m_ePopupType = _popupType;
		m_clickAction = _clickAction;

		if(m_objQuestionMark != null)
		{
			m_objQuestionMark.SetActive(false);
		}

		if(m_objToolTip != null)
		{
			m_objToolTip.SetActive(false);
		}

		switch(m_ePopupType)
		{
		case FMMatchSelectManager.FM_Popup_Type.RankChannelInfo:
			{
				// The channel's start money, min/max amounts and min/max comparison types drive
				// the texts built below.
				FMMatchingInfo.FMChannelDesignData channelInfo = FMMatchingInfo.Instance().GetChannelInfobyIdx(_idx);

				//Btn
				if(m_objEnableSelect != null)
				{
					// All buttons are hidden first, so only the one chosen by _requiredBtnType
					// below stays visible.
					m_objEnableSelect.SetActive(false);
				}
				if(m_objDisableSelect != null)
				{
					m_objDisableSelect.SetActive(false);	
				}
				if(m_objCancel != null)
				{
					m_objCancel.SetActive(false);	
				}
				if(m_objCanelOff != null)
				{
					m_objCanelOff.SetActive(false);	
				}

				string strMinMoney = string.Empty;
				string strSelectMoney = string.Empty;
				//최소금액
				if(_idx == 0)
				{
					//고수방 물음표 오픈
					if(m_objQuestionMark != null)
					{
						// Index 0 is the only rank channel that shows the question mark and wraps
						// its start money in the text_limit_start_money template; other indices
						// show the bare amount.
						m_objQuestionMark.SetActive(true);
					}

					strMinMoney = string.Format(MBText.text_limit_start_money, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dstartMoney, false));
				}
				else
				{
					strMinMoney = MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dstartMoney, false);
				}

				//선택기준금액

				if(channelInfo.m_eMaxMoneyType == FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE)
				{
					// Without a max type only one condition line is built from m_minMoney, and a
					// NONE min type uses the same "more" template as MORE.
					switch (channelInfo.m_eMinMoneyType) 
					{
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE:
						strSelectMoney = string.Format(MBText.text_limit_selection_condition_more, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.MORE:
						strSelectMoney = string.Format(MBText.text_limit_selection_condition_more, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.BELOW:
						strSelectMoney = string.Format(MBText.text_limit_selection_condition_below, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.EXCESS:
						strSelectMoney = string.Format(MBText.text_limit_selection_condition_excess, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.UNDER:
						strSelectMoney = string.Format(MBText.text_limit_selection_condition_under, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					}
				}
				else
				{
					// With a max type the text is two lines: the min condition, then the max
					// condition built from m_dMaxMoney.
					string strMin = string.Empty;
					switch (channelInfo.m_eMinMoneyType) 
					{
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE:
                        strMin = string.Format(MBText.text_limit_selection_condition_more, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.MORE:
						strMin = string.Format(MBText.text_limit_selection_condition_more, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.BELOW:
						strMin = string.Format(MBText.text_limit_selection_condition_below, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.EXCESS:
						strMin = string.Format(MBText.text_limit_selection_condition_excess, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.UNDER:
						strMin = string.Format(MBText.text_limit_selection_condition_under, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_minMoney, false));
						break;
					}


					string strMax = string.Empty;
					switch (channelInfo.m_eMaxMoneyType) 
					{
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE:
						// A NONE max type falls back to the "under" template, while a NONE min
						// type uses "more".
						strMax = string.Format(MBText.text_limit_selection_condition_under, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dMaxMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.MORE:
						strMax = string.Format(MBText.text_limit_selection_condition_more, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dMaxMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.BELOW:
						strMax = string.Format(MBText.text_limit_selection_condition_below, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dMaxMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.EXCESS:
						strMax = string.Format(MBText.text_limit_selection_condition_excess, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dMaxMoney, false));
						break;
					case FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.UNDER:
						strMax = string.Format(MBText.text_limit_selection_condition_under, MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dMaxMoney, false));
						break;
					}

					strSelectMoney = string.Format("{0}\n{1}", strMin, strMax);
				}


				// A button type not listed here leaves every button hidden.
				switch(_requiredBtnType)
				{
				case FMMatchSelectManager.FM_Required_BtnType.Enable:
					{
						if(m_objEnableSelect != null)
						{
							m_objEnableSelect.SetActive(true);
						}
					}
					break;
				case FMMatchSelectManager.FM_Required_BtnType.Disable:
					{
						if(m_objDisableSelect != null)
						{
							m_objDisableSelect.SetActive(true);	
						}
					}
					break;						
				case FMMatchSelectManager.FM_Required_BtnType.Cancel:
					{
						if(m_objCancel != null)
						{
							m_objCancel.SetActive(true);	
						}
					}
					break;
				case FMMatchSelectManager.FM_Required_BtnType.None:
					{
						if(m_objCanelOff != null)
						{
							m_objCanelOff.SetActive(true);	
						}
					}
					break;
				}

				//Text
				if(m_labelminRequired != null)
				{
					m_labelminRequired.text = strMinMoney;
				}

				if(m_labelSelectRequired != null)
				{
					//금액이 맞지 않을때 빨간색
					if(_bNotEnoughMoney)
					{
						// The first color is used when _bNotEnoughMoney is true, the second
						// otherwise.
						m_labelSelectRequired.color =  new Color32(202,42,42,255);
					}
					else
					{
						m_labelSelectRequired.color =  new Color32(34,81,132,255);
					}

					m_labelSelectRequired.text = strSelectMoney;
				}
			}
			break;
		case FMMatchSelectManager.FM_Popup_Type.FriendlyChannelInfo:
			{
				// Only the channel's start money is used, formatted into the channel-selection
				// template; m_labelminRequired keeps its old text.
				FMMatchingInfo.FMChannelDesignData channelInfo = FMMatchingInfo.Instance().GetChannelInfobyIdx(_idx);

				//Btn
				if(m_objEnableSelect != null)
				{
					m_objEnableSelect.SetActive(false);
				}
				if(m_objDisableSelect != null)
				{
					m_objDisableSelect.SetActive(false);	
				}
				if(m_objCancel != null)
				{
					m_objCancel.SetActive(false);	
				}
				if(m_objCanelOff != null)
				{
					m_objCanelOff.SetActive(false);	
				}

				string strMinMoney = string.Empty;
				//최소금액

				strMinMoney = MBUtil.GetMoneyStringTwoLayer(channelInfo.m_dstartMoney, false);

				switch(_requiredBtnType)
				{
				case FMMatchSelectManager.FM_Required_BtnType.Enable:
					{
						if(m_objEnableSelect != null)
						{
							m_objEnableSelect.SetActive(true);
						}
					}
					break;
				case FMMatchSelectManager.FM_Required_BtnType.Disable:
					{
						if(m_objDisableSelect != null)
						{
							m_objDisableSelect.SetActive(true);	
						}
					}
					break;						
				case FMMatchSelectManager.FM_Required_BtnType.Cancel:
					{
						if(m_objCancel != null)
						{
							m_objCancel.SetActive(true);	
						}
					}
					break;
				case FMMatchSelectManager.FM_Required_BtnType.None:
					{
						if(m_objCanelOff != null)
						{
							m_objCanelOff.SetActive(true);	
						}
					}
					break;
				}


				//Text
				if(m_labelSelectRequired != null)
				{
					m_labelSelectRequired.text = string.Format(MBText.title_game_channel_selection_start_text, strMinMoney);
				}

			}
			break;
		case FMMatchSelectManager.FM_Popup_Type.InfinityChannelNotEnough:
			{
				//온, 오프 오브젝트 전부 꺼준다
				for(int i=0; i<m_listInfinityObjOn.Count; i++)
				{
					// Clears every slot before filling. The loop runs to
					// m_listInfinityObjOn.Count, so m_listInfinityObjOff needs at least that many
					// entries.
					if(m_listInfinityObjOn != null && m_listInfinityObjOn[i] != null)
					{
						m_listInfinityObjOn[i].SetActive(false);
					}


					if(m_listInfinityObjOff != null && m_listInfinityObjOff[i] != null)
					{
						m_listInfinityObjOff[i].SetActive(false);
					}
				}

				//구간내에 게임옵션들.
				List<FMMatchingInfo.FMInfinityInfo> listOption = FMMatchingInfo.Instance().m_listInfinityDesignData;
				if(listOption != null)
				{
					//유효한 옵션이 하나인지 검증한다
					int nActiveCount = 0;
					// Counts options with m_nUse == 1 and keeps the index of the last one; m_nUse
					// values 0, 1, 0 give a count of 1 and index 1.
					int nActiveOptionIndex = 0;
					for(int i=0; i<listOption.Count; i++)
					{
						if(listOption[i].m_nUse == 1)
						{
							nActiveCount ++;
							nActiveOptionIndex = i;
						}
					}

					//선택된게 한개이면, 2번째 자리에 띄워준다.
					if(nActiveCount == 1)
					{
						//2번째 자리.
						int nViewIndex = m_listInfinityLabelOn.Count - 1;

						// A single active option is shown alone in the last slot of
						// m_listInfinityLabelOn (slot 1 when there are two), with its on or off
						// object chosen by m_bOnOff.
						if(m_listInfinityLabelOn != null && nViewIndex < m_listInfinityLabelOn.Count)
						{
							m_listInfinityLabelOn[nViewIndex].text = listOption[nActiveOptionIndex].m_strTitle;
						}

						if(m_listInfinityLabelOff != null && nViewIndex < m_listInfinityLabelOff.Count)
						{
							m_listInfinityLabelOff[nViewIndex].text = listOption[nActiveOptionIndex].m_strTitle;
						}

						//옵션별 온오프 처리
						if(listOption[nActiveOptionIndex].m_bOnOff)
						{
							if(m_listInfinityObjOn != null && nViewIndex < m_listInfinityObjOn.Count)
							{
								m_listInfinityObjOn[nViewIndex].SetActive(true);
							}
						}
						else
						{
							if(m_listInfinityObjOff != null && nViewIndex < m_listInfinityObjOff.Count)
							{
								m_listInfinityObjOff[nViewIndex].SetActive(true);
							}
						}
					}
					else
					{
						// Otherwise option i goes to slot i, slots past a list's end are skipped,
						// and m_bOnOff chooses the on or off object.
						for(int i=0; i<listOption.Count; i++)
						{
							if(m_listInfinityLabelOn != null && i < m_listInfinityLabelOn.Count)
							{
								m_listInfinityLabelOn[i].text = listOption[i].m_strTitle;
							}

							if(m_listInfinityLabelOff != null && i < m_listInfinityLabelOff.Count)
							{
								m_listInfinityLabelOff[i].text = listOption[i].m_strTitle;
							}






							//옵션별 온오프 처리
							if(listOption[i].m_bOnOff)
							{
								if(m_listInfinityObjOn != null && i < m_listInfinityObjOn.Count)
								{
									m_listInfinityObjOn[i].SetActive(true);
								}
							}
							else
							{
								if(m_listInfinityObjOff != null && i < m_listInfinityObjOff.Count)
								{
									m_listInfinityObjOff[i].SetActive(true);
								}
							}

							//사용하지 않으면 둘다 끈다.
							if(listOption[i].m_nUse == 0)
							{
								// Options with m_nUse of 0 keep their labels, but both objects are
								// hidden again; only 0 hides, so other values that are not 1 still
								// show.
								if(m_listInfinityObjOn != null && i < m_listInfinityObjOn.Count)
								{
									m_listInfinityObjOn[i].SetActive(false);
								}

								if(m_listInfinityObjOff != null && i < m_listInfinityObjOff.Count)
								{
									m_listInfinityObjOff[i].SetActive(false);
								}
							}



						}					
					}

				}
			}
			break;
		// Sets up the amount slider. Buttons are reset as in the channel layouts, the question
		// mark shows except in a normal match, and the handle is placed at the stored amount's
		// fraction of GetTotalMoney.
		case FMMatchSelectManager.FM_Popup_Type.InfinityChannelEnough:
			{
				//Btn
				if(m_objEnableSelect != null)
				{
					m_objEnableSelect.SetActive(false);
				}
				if(m_objDisableSelect != null)
				{
					m_objDisableSelect.SetActive(false);	
				}
				if(m_objCancel != null)
				{
					m_objCancel.SetActive(false);	
				}
				if(m_objCanelOff != null)
				{
					m_objCanelOff.SetActive(false);	
				}


				if(m_objQuestionMark != null)
				{
					m_objQuestionMark.SetActive(true);	
				}


				//전체금액 (10만)
				int nMaxMoney = GetTotalMoney();

				//방송채널 여부 파악해서 초기값 설정.
				if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
				{
					// Normal matches read the friendly store and any other match type reads the
					// rank store, the same split OnvalueChange uses.
					m_nCurMoneyJo = FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo;

					if(m_objQuestionMark != null)
					{
						m_objQuestionMark.SetActive(false);	
					}
				}
				else
				{
					m_nCurMoneyJo = FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo;
				}


				// A stored 50 with a total of 200 gives 0.25; stored amounts of 10 or less use the
				// 0.01 floor instead.
				float fCurValue = (float)m_nCurMoneyJo / (float)nMaxMoney;

				//10조 이하일때
				if(m_nCurMoneyJo <= 10)
				{
					fCurValue = 0.01f;
				}

				if(m_slider != null)
				{
					// Zero steps leaves the slider unstepped, so the handle can sit at any
					// fraction rather than snapping.
					m_slider.numberOfSteps = 0;
					m_slider.value = fCurValue;
				}

				switch(_requiredBtnType)
				{
				case FMMatchSelectManager.FM_Required_BtnType.Enable:
					{
						if(m_objEnableSelect != null)
						{
							m_objEnableSelect.SetActive(true);
						}
					}
					break;
				case FMMatchSelectManager.FM_Required_BtnType.Disable:
					{
						if(m_objDisableSelect != null)
						{
							m_objDisableSelect.SetActive(true);	
						}
					}
					break;						
				case FMMatchSelectManager.FM_Required_BtnType.Cancel:
					{
						if(m_objCancel != null)
						{
							m_objCancel.SetActive(true);	
						}
					}
					break;
				case FMMatchSelectManager.FM_Required_BtnType.None:
					{
						if(m_objCanelOff != null)
						{
							m_objCanelOff.SetActive(true);	
						}
					}
					break;
				}

				//Text
				if(m_labelTotalMoney != null)
				{
					// Both labels use the same suffix as OnvalueChange.
					m_labelTotalMoney.text = nMaxMoney.ToString() + MBText.game_ThousandMillion;
				}
				if(m_labelMoneyAmount != null)
				{
					m_labelMoneyAmount.text = m_nCurMoneyJo.ToString() + MBText.game_ThousandMillion;
				}

			}
			break;
		}
	}
}
