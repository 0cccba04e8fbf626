/*
 * Popup that shows the current win streak and the reward for each step of the streak, taken from
 * the competition design data. SetData writes the streak text and fills each grid child's amount
 * label. It then collects each child's On object, keyed by its one-based position, and activates
 * only the one for the current streak. Start calls SetData; OnEnable moves the whole hierarchy to
 * layer 10 and hides the top menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FMCompetitionWinStreake : MBBasicBtn1Popup
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CompetitionWinStreak");

	[Header("[FMCompetitionWinStreake]")]
	public UILabel m_lbWinStreak;
	public UILabel m_lbRwardInfo;

	public Transform m_gridList;

	private Dictionary<int, GameObject> m_dicRewardOn = new Dictionary<int, GameObject>();

	public void SetData()
	{
		int _nIndex = MBDesignData.m_CompetitionDesign.win_streak;
		if(MBDesignData.m_CompetitionDesign.win_streak_reward != null &&
			_nIndex >= MBDesignData.m_CompetitionDesign.win_streak_reward.Count)
		{
			_nIndex = MBDesignData.m_CompetitionDesign.win_streak_reward.Count - 1;
		}

		// A streak of 0 or 1 shows the no-streak text instead of a count.
		if(MBDesignData.m_CompetitionDesign.win_streak <= 1)
		{
			// <n>연승
			MBUtil.SetTextMultiLabel(m_lbWinStreak, MBText.competition_winning_streak_count_none);
		}
		else
		{
			// <n>연승
			MBUtil.SetTextMultiLabel(m_lbWinStreak, string.Format(MBText.competition_winning_streak_count, MBDesignData.m_CompetitionDesign.win_streak));
		}

		// 연승에 성공한경우 <빨간색>보상</빨간색>완료
		MBUtil.SetTextLabel(m_lbRwardInfo.gameObject, MBText.competition_winning_streak_count_text1);

		for(int i = 0; i < m_gridList.childCount; ++i)
		{
			Transform _item = m_gridList.GetChild(i);
			Transform _labelTrans = null;
			if(_item != null)
			{
				if(_item.name == "01" || _item.name == "02" || _item.name == "03" || _item.name == "04" || _item.name == "05")
				{
					_labelTrans = _item.Find("Label1");
					if(_labelTrans != null)
					{
						// The amount is looked up by child position plus one, not by the child's
						// name, so the third child shows the reward for a streak of 3 only if the
						// children are in name order.
						MBUtil.SetTextLabel(_labelTrans.gameObject, string.Format("{0}개", GetRewardAmount(i + 1)));
					}
				}
				else if(_item.name == "06")
				{
					_labelTrans = _item.Find("Label1");
					if(_labelTrans != null)
					{
						MBUtil.SetTextLabel(_labelTrans.gameObject, string.Format("{0}개", MBDesignData.m_CompetitionDesign.basic_defeat_trophy));
					}
				}
			}
		}

		for(int i = 0; i < m_gridList.childCount; ++i)
		{
			Transform _item = m_gridList.GetChild(i).Find("On");
			if(_item == null)
				continue;

			// Children without an On object are skipped, but they still use up their position key.
			int _key = (i+1);
			if(m_dicRewardOn.ContainsKey(_key) == true)
			{
				m_dicRewardOn[_key] = _item.gameObject;
			}
			else
			{
				m_dicRewardOn.Add(_key, _item.gameObject);
			}
		}

		// The clamp uses the count minus one: with six On objects, any streak of 5 or more lights
		// key 5, and a streak of 0 matches no key, so every marker stays off.
		_nIndex = MBDesignData.m_CompetitionDesign.win_streak;
		if(_nIndex >= m_dicRewardOn.Count - 1)
			_nIndex = m_dicRewardOn.Count - 1;

		foreach(KeyValuePair<int, GameObject> item in m_dicRewardOn)
		{
			item.Value.SetActive(false);
		}
		if(m_dicRewardOn.ContainsKey(_nIndex) == true)
		{
			m_dicRewardOn[_nIndex].SetActive(true);
		}
	}

	protected override void Start()
	{
		SetData();

		base.Start();
	}

	void OnEnable()
	{
		MBUtil.SetLayerIncludeChild(this.gameObject, 10);
		MBTopInfomation.Instance.TopMenuControl(false);
	}

	public void OnClickedClose()
	{
		CloseStart();
	}

	/// <summary>
	/// Searches the design reward table for an exact streak key and returns 0 when the table has no
	/// entry for it.
	/// </summary>
	private int GetRewardAmount(int winStreak)
	{
		foreach(KeyValuePair<int, CompetitionDesign.WinStreakReward> item in MBDesignData.m_CompetitionDesign.win_streak_reward)
		{
			if(winStreak == item.Key)
			{
				return item.Value.ui_item_amount;
			}
		}

		return 0;
	}
}
