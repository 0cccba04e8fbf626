/*
 * Runs a "lucky" targeting popup. SetNorText shows the acting player a prompt with arrows toward
 * opposing chessmen, or shows other players a single notice label. SetSelectText then shows the
 * chosen land's board name and stores its id, and OnClickedLuckySelect sends the stored order,
 * lucky id and land id over TCP. Init hides the panels, the cancel button and the arrow parent.
 * SetNorText and SetSelectText each hide both panels before showing one, so either can be called
 * again.
 */
using UnityEngine;

public class FMLuckySelect : MBInGamePopupUi
{
	#region Instance Field

	[Header("[FMLuckySelect]")]
	public GameObject m_objNormal;
	public GameObject m_objSelect;
	public UILabel m_labelOtherText;
	public UILabel m_labelNorTitle;
	public UILabel m_labelNorContents;
	public UIButton m_btnNorCancel;
	public UILabel m_labelSelectTitle;
	public UILabel m_labelSelContents;
	public UIButton m_btnSelect;
	public GameObject m_objArrowParent;
	public GameObject m_objArrowLU;
	public GameObject m_objArrowLD;
	public GameObject m_objArrowRU;

	/// <summary>
	/// Stays -1 until SetNorText assigns it; OnClickedLuckySelect sends whatever value is held.
	/// </summary>
	int m_nOrder = -1;
	public int Order {
		get { return m_nOrder; }
		set { m_nOrder = value; }
	}
	/// <summary>
	/// Changes only the component's enabled flag; the button's GameObject stays active.
	/// </summary>
	public void SetBtnEnable(bool _bEnable)
	{
		m_btnSelect.enabled = _bEnable;
	}



	int m_nSelectType;
	public int SelectType
	{
		get { return m_nSelectType; }
		set { m_nSelectType = value; }
	}

	int m_nLuckyId;
	public int LuckyId {
		get { return m_nLuckyId; }
		set { m_nLuckyId = value; }
	}

	int m_nSelectLandId;
	public int SelectLandId {
		get { return m_nSelectLandId; }
		set { m_nSelectLandId = value; }
	}
	#endregion


	#region Instance Method

	public void Init()
	{
		if (m_labelOtherText != null)
		{
			m_labelOtherText.gameObject.SetActive(false);
		}
		
		if (m_objNormal != null)
		{
			m_objNormal.SetActive(false);
		}

		if (m_objSelect != null)
		{
			m_objSelect.SetActive(false);
		}

		if (m_btnNorCancel != null)
		{
			m_btnNorCancel.gameObject.SetActive(false);
		}

		if (m_objArrowParent != null)
		{
			m_objArrowParent.SetActive(false);
		}
	}

	public void SetNorText(int _nLuckyIdx, bool _bMyTurn, int nOrder, int _nSelectType)
	{
		if (m_objNormal != null)
		{
			m_objNormal.SetActive(false);
		}
		if (m_objSelect != null)
		{
			m_objSelect.SetActive(false);
		}

		// Stored first so that OnClickedLuckySelect later sends the order, lucky id and type from
		// the most recent call.
		m_nOrder = nOrder;
		LuckyId = _nLuckyIdx;
		SelectType = _nSelectType;

		// Arrows appear only for select type 1 on the player's own turn; other cases leave the
		// arrow parent as Init or an earlier call set it.
		if (SelectType == 1 && _bMyTurn)
		{
			if (m_objArrowParent != null)
			{
				m_objArrowParent.SetActive(true);
			}
			var chessListTmp = MBChessManManager.Instance().GetChessManList();
			var chessList = new System.Collections.Generic.List<MBChessMan>();
			for (var i = 0; i < chessListTmp.Count; ++i)
			{
				// Keeps only chessmen that are not on the same team as nOrder, so teammates never
				// get an arrow or a skill state change.
				if (MBUtil.IsSameTeam(chessListTmp[i].e_Order, (MB_CHESSMAN)nOrder) == false)
				{
					chessList.Add(chessListTmp[i]);
				}
			}
			// All three arrows are reset first so that only slots holding an opponent show one.
			// For example, opponents in ORDER_0 and ORDER_2 light LU and RU and leave LD hidden.
			if (m_objArrowLU != null)
			{
				m_objArrowLU.SetActive(false);
			}
			if (m_objArrowLD != null)
			{
				m_objArrowLD.SetActive(false);
			}
			if (m_objArrowRU != null)
			{
				m_objArrowRU.SetActive(false);
			}
			for (int i = 0; i < chessList.Count; i++)
			{
				// Bankrupt opponents get skill state Null and all other opponents get Default.
				if (chessList[i].IsBankrupt)
					chessList[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Null);
				else
					chessList[i].obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Default);
				// Only ORDER_0, ORDER_2 and ORDER_3 map to an arrow; any other slot lights none.
				switch (chessList[i].e_UserInfoOrder)
				{
					case MB_CHESSMAN_USERINFO.ORDER_0:
						{
							if (m_objArrowLU != null)
							{
								m_objArrowLU.SetActive(true);
							}
						}
						break;
					case MB_CHESSMAN_USERINFO.ORDER_3:
						{
							if (m_objArrowLD != null)
							{
								m_objArrowLD.SetActive(true);
							}
						}
						break;
					case MB_CHESSMAN_USERINFO.ORDER_2:
						{
							if (m_objArrowRU != null)
							{
								m_objArrowRU.SetActive(true);
							}
						}
						break;
				}
			}
		} 

		if (_bMyTurn)
		{
			// If either label is missing, the method returns before m_objNormal is shown, so the
			// acting player sees no panel.
			if (m_labelNorTitle == null ||
			    m_labelNorContents == null)
			{
				return;
			}

			

			// These built-in defaults remain for lucky ids other than 4, 5 and 6.
			var title = "공격 대상";
			var text = "사람을 선택";
			
			switch (_nLuckyIdx)
			{
				case 4:
					title = MBText.land_lucky_active_text;
					text = MBText.land_lucky_skill_active_text_4;
					break;
				case 5:
					title = MBText.land_lucky_active_text;
					text = MBText.land_lucky_skill_active_text_5;
					break;
				case 6:
					title = MBText.land_lucky_active_text;
					text = MBText.land_lucky_skill_active_text_6;
					break;
			}
			
			// Title
			m_labelNorTitle.text = title;
			// Content
			m_labelNorContents.text = text;
			
			if (m_objNormal != null)
			{	
				m_objNormal.SetActive(true);
			}
		}
		else
		{
			if (m_labelOtherText != null)
			{
				m_labelOtherText.gameObject.SetActive(true);

				// For lucky ids outside 4 to 6 the label is shown with empty text.
				var text = string.Empty;
				switch (_nLuckyIdx)
				{
					case 4:
						text = MBText.land_lucky_skill_active_text_4;
						break;
					case 5:
						text = MBText.land_lucky_skill_active_text_5;
						break;
					case 6:
						text = MBText.land_lucky_skill_active_text_6;
						break;
				}

				m_labelOtherText.text = text;
			}
		}
	}

	/// <summary>
	/// _land and its obj_LandData are dereferenced without null checks.
	/// </summary>
	public void SetSelectText(MBLand _land)
	{
		if (m_objNormal != null)
		{
			m_objNormal.SetActive(false);
		}
		if (m_objSelect != null)
		{
			m_objSelect.SetActive(false);
		}

		// OnClickedLuckySelect reads this id; if SetSelectText was never called, the field still
		// holds its default of 0.
		SelectLandId = _land.n_Id;

		// Title
		var title = MBText.menu_skill_tap_skill_select;
		
		// Content
		var text = _land.obj_LandData.str_BoardName;
		
		// Title
		if (m_labelSelectTitle != null)
		{
			m_labelSelectTitle.text = title;
		}
		
		// Content
		if (m_labelSelContents != null)
		{
			m_labelSelContents.text = text;
		}
		
		if (m_objSelect != null)
		{	
			m_objSelect.SetActive(true);
		}
	}

	public void OnClickedLuckyCancel()
	{
	}

	public void OnClickedLuckySelect()
	{
		// The third argument is always the constant 1, and the other values come from the last
		// SetNorText and SetSelectText calls.
		MBNetworkTCP.Send_RoomEcho_LuckySelect(m_nOrder, LuckyId, 1, SelectLandId);
	}

	#endregion
}
