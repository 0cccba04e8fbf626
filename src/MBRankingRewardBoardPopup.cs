/*
 * A ranking reward pop-up that, once its base Start has opened it, fills a friend grid and a world
 * grid from the static reward lists and writes when the rankings next reset.
 */
using UnityEngine;
using System;

public class MBRankingRewardBoardPopup : MBPopupLayer
{
	public UILabel labelRewardDesc;
	public MBGrid friendRankingRewardGrid;
	public MBGrid worldRankingRewardGrid;

	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_RankingRewardBoard");

	// 초기화
	protected override void Start()
	{
		base.Start();

		UpdateInfo();
	}

	/// <summary>
	/// A missing grid logs an error and skips only that grid; the other grid and the label still
	/// update.
	/// </summary>
	private void UpdateFriendRewardInfo()
	{
		if (friendRankingRewardGrid == null)
		{
			Debug.LogError("friendRankingRewardGrid를 찾을 수 없습니다.");
			return;
		}
        
		friendRankingRewardGrid.RemoveAll();

		for(int i = 0 ; i < MBRankRewardData.s_listFriendRankRewards.Count ; ++i)
		{
			// The second argument alternates by row, 0 for even rows and 1 for odd rows.
			int index		= i % 2 == 0 ? 0 : 1;
			
			GameObject item = friendRankingRewardGrid.InsertObject(i, index, true);
			
			if(item != null && item.GetComponent<MBUIFriendRankingRewardInfo>() != null)
			{
				item.GetComponent<MBUIFriendRankingRewardInfo>().UpdateInfo(i);
			}
		}
		
		friendRankingRewardGrid.resetPosAll();
	}

	private void UpdateWorldRewardInfo()
	{
		if (worldRankingRewardGrid == null)
		{
			Debug.LogError("worldRankingRewardGrid를 찾을 수 없습니다.");
			return;
		}
        
		worldRankingRewardGrid.RemoveAll();

		for(int i = 0 ; i < MBRankRewardData.s_listWorldRankRewards.Count ; ++i)
		{
			int index		= i % 2 == 0 ? 0 : 1;
			
			GameObject item = worldRankingRewardGrid.InsertObject(i, index, true);
			
			if(item != null && item.GetComponent<MBUIWorldRankingRewardInfo>() != null)
			{
				// Fills in reverse order: with 5 world rewards, row 0 shows entry 4 and row 4
				// shows entry 0.
				item.GetComponent<MBUIWorldRankingRewardInfo>().UpdateInfo(MBRankRewardData.s_listWorldRankRewards.Count - i - 1);
			}
		}
		
		worldRankingRewardGrid.resetPosAll();
	}

	private void UpdateInfo()
	{
		UpdateFriendRewardInfo();
		UpdateWorldRewardInfo();

		// 남은 시간 갱신
		if (labelRewardDesc != null)
		{
			DateTime dateTime;
			dateTime = new DateTime();
			// Adds the seconds left until rankResetTime, measured against the current Unix time,
			// to the local clock, giving the local day and hour of the reset.
			dateTime = DateTime.Now.AddSeconds(MBGlobal.Instance().rankResetTime - MBUtil.UnixTimeNow());

			string dayStr = MBUtil.GetDayOfWeekStr(dateTime.DayOfWeek);
			string hourStr = string.Format(MBText.time_hour_a, dateTime.Hour);
			string timeStr = string.Format("{0} {1}", dayStr, hourStr);	// "월요일 오후 12시"

			labelRewardDesc.text = string.Format(MBText.popup_ranking_reward_board_text, timeStr);
		}
	}
}
