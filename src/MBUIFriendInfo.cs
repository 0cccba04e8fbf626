/*
 * Fills the rank-screen widgets for one player: the best-building title and grade icon, the
 * ranking row, the reward notice, and the weekly and total match record panel. Each static setter
 * takes an MBUIBinder and reads its child widgets by slot index, so a binder's layout must match
 * the slots each setter reads. The component form picks one setter by its Type and feeds it the
 * local user's MBUserInfo; other screens can call the setters directly with any MBFriendInfo.
 * CloseRankInfo plays the panel's scale tween backwards and deactivates the panel when the tween
 * finishes.
 */
using System;
using UnityEngine;

public class MBUIFriendInfo : MonoBehaviour
{
	/// <summary>
	/// Chooses which static setter UpdateInfo runs for this component; it is set in the inspector.
	/// </summary>
	public enum Type
	{
		BestBuildingIcon = 0,
		RankInfoMe = 1,
		RewardNotice = 2,
	}

	public Type type;
	public MB_RANK_TYPE rankType;

	public MBUIBinder binder;

	void Awake()
	{
		if (null == this.binder)
			this.binder = GetComponent<MBUIBinder>();
	}

	/// <summary>
	/// Refreshes on every enable rather than once, so a reopened panel shows the current user data.
	/// </summary>
	void OnEnable()
	{
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		if (this.type == Type.BestBuildingIcon)
		{
			SetBestBuildingIcon(binder, MBUserInfo.Instance);
		}
		else if (this.type == Type.RankInfoMe)
		{
			SetRankInfo(binder, MBUserInfo.Instance, this.rankType);
		}
		else if (this.type == Type.RewardNotice)
		{
			SetRewardNotice(binder, MBUserInfo.Instance, this.rankType);
		}
	}

	/// <summary>
	/// Writes one line describing the reward for the player's world grade into binder slot 0.
	/// </summary>
	public static void SetRewardNotice(MBUIBinder binder, MBFriendInfo friendInfo, MB_RANK_TYPE rankType)
	{
		if (null == binder)
			return;

		if (null == friendInfo)
			return;

		UILabel labelRewardNotice = binder.GetUI<UILabel>(0);
		if (null == labelRewardNotice)
			return;

		MBRankReward rankReward = null;
		// The Friend branch leaves rankReward null, so the method returns below and the label
		// keeps its previous text; only World rankings get a notice.
		if (rankType == MB_RANK_TYPE.Friend)
		{
		}
		else if (rankType == MB_RANK_TYPE.World)
		{
			rankReward = MBRankRewardData.getWorldRankReward(friendInfo.nGlobalGrade);
		}

		if (null == rankReward)
			return;

		string strText = string.Empty;

		// The top-ranked player gets the goal text instead of a reward line; otherwise money
		// rewards and pack rewards use separate format strings.
		if(1 == friendInfo.nGlobalRanking)
		{
			strText = MBText.world_ranking_goal_info;
		}
		else if(MBUtil.IsMoneyItem(rankReward.reward.itemType))
		{
			strText = string.Format(MBText.rank_text_reward, rankReward.conditionNum, rankReward.reward.amount, MBUtil.GetRewardTypeString(rankReward.reward.itemType));
		}
		else
		{
			strText = string.Format(MBText.rank_text_reward_pack, rankReward.conditionNum, rankReward.reward.amount, MBUtil.GetRewardTypeString(rankReward.reward.itemType));
		}
	

		labelRewardNotice.text = strText;
	}


	/// <summary>
	/// Sets the title label in slot 0 and the grade icon selector in slot 1.
	/// </summary>
	public static void SetBestBuildingIcon(MBUIBinder binder, MBFriendInfo friendInfo)
	{
		if (null == binder)
			return;

		if (null == friendInfo)
			return;

		UILabel labelTitle = binder.GetUI<UILabel>(0);
		if (null != labelTitle)
		{
            MBRankReward rankReward = null;
            for (int i = 0; i < MBRankRewardData.s_listWorldRankRewards.Count; i++)
            {
                // Matches an entry whose grade equals nGlobalGrade + 2. For example, nGlobalGrade
                // 3 matches the entry with grade 5, and the title comes from that grade; with no
                // match the title is cleared.
                if (MBRankRewardData.s_listWorldRankRewards[i].grade - 1 == friendInfo.nGlobalGrade + 1)
                {
                    rankReward = MBRankRewardData.s_listWorldRankRewards[i];
                    break;
                }
            }

            if(null != rankReward)
            {
                labelTitle.text = MBUserTitle.GetTitle(rankReward.grade);
            }
            else
            {
                labelTitle.text = string.Empty;
            }
		}

		MBUISelector uiSelectorGradeIcon = binder.GetUI<MBUISelector>(1);
		if (null != uiSelectorGradeIcon)
		{
			// The selector shows the child whose index is the raw grade number.
			uiSelectorGradeIcon.SetActiveUI(friendInfo.nGlobalGrade);
		}
	}

	/// <summary>
	/// Fills slot 0 with the nickname, slot 1 with the rank, slot 2 with the score, and slot 3 with
	/// the profile texture. A rank type other than Friend or World leaves the rank and score labels
	/// unchanged.
	/// </summary>
	public static void SetRankInfo(MBUIBinder binder, MBFriendInfo friendInfo, MB_RANK_TYPE rankType)
	{
		if (null == binder)
			return;
		
		if (null != binder.GetUI(0).GetComponent<UILabel>())
		{
			binder.GetUI(0).GetComponent<UILabel>().text = friendInfo.strNickname;
		}

		double dScore = 0;

		if (rankType == MB_RANK_TYPE.Friend)
		{
			binder.GetUI(1).GetComponent<UILabel>().text = friendInfo.nFriendRanking.ToString();
			dScore = friendInfo.dScore;
			// Scores below 10000 are shown as a plain formatted integer (9999 stays as it is).
			// Scores of 10000 or more use the two-layer money string, so 12345 is abbreviated.
			binder.GetUI(2).GetComponent<UILabel>().text = (dScore < 10000)
				? MBUtil.NumberFormat(System.Convert.ToInt32(dScore))
				: MBUtil.GetMoneyStringTwoLayer(dScore, false);
		}
		else if (rankType == MB_RANK_TYPE.World)
		{
			binder.GetUI(1).GetComponent<UILabel>().text = friendInfo.nGlobalRankingCurrent.ToString();
			dScore = friendInfo.dGlobalScore;
			binder.GetUI(2).GetComponent<UILabel>().text = (dScore < 10000)
				? MBUtil.NumberFormat(System.Convert.ToInt32(dScore))
				: MBUtil.GetMoneyStringTwoLayer(dScore, false);
		}
		
		UITexture profileIcon = binder.GetUI(3).GetComponent<UITexture>();
		// Loads the profile image from the cache, with the default profile image as the fallback.
		MBImageDownload.Instance.SetProfileFromCache(profileIcon, friendInfo.ProfileURL, MBImageDownload.Instance.GetDefaultProfile(), true);
	}

	/// <summary>
	/// Plays the panel's scale tween backwards and deactivates the panel when the tween finishes.
	/// Closing a panel that is already inactive does nothing.
	/// </summary>
	public static void CloseRankInfo(MBUIBinder binder)
	{
		if (binder.gameObject.activeSelf == true)
		{
			TweenScale scale = binder.gameObject.GetComponent<TweenScale>();

			scale.SetOnFinished(
				()=>
				{
					binder.gameObject.SetActive(false);
				});
			// Forces the tween to its end state first, so the reverse always plays the full
			// shrink, even if the panel was still opening.
			scale.tweenFactor = 1.0f;
			scale.PlayReverse(); 
		}
	}

	/// <summary>
	/// Fills the detailed record panel from friendInfo.m_detailInfo and does nothing when the
	/// detail has not been loaded. Slots 8 and 9 are not read here.
	/// </summary>
	public static void SetRankInfoMe(MBUIBinder binder, MBFriendInfo friendInfo)
	{
		if (null == binder) 
			return;

		MBFriendInfo.DetailInfo detailInfo = friendInfo.m_detailInfo;
		if (null == detailInfo)
			return;

		UILabel labelRankingInfoWinCount = binder.GetUI(0).GetComponent<UILabel>();
		UILabel labelRankingInfoWinCounttop = binder.GetUI(1).GetComponent<UILabel>();
		UILabel labelRankingInfoWinGameALL = binder.GetUI(2).GetComponent<UILabel>();
		UILabel labelRankingInfoWinGame1 = binder.GetUI(4).GetComponent<UILabel>();
		UILabel labelRankingInfoWinGame2 = binder.GetUI(6).GetComponent<UILabel>();
		UILabel labelRankingInfoWinPerPer = binder.GetUI(3).GetComponent<UILabel>();
		UILabel labelRankingInfoWinPer1 = binder.GetUI(5).GetComponent<UILabel>();
		UILabel labelRankingInfoWinPer2 = binder.GetUI(7).GetComponent<UILabel>();
		UILabel labelRankingInfoWinCountST = binder.GetUI(10).GetComponent<UILabel>();
		UILabel labelRankingInfoWinCounttopST = binder.GetUI(11).GetComponent<UILabel>();
		UILabel labelRankingInfoWinSpLineST = binder.GetUI(12).GetComponent<UILabel>();
		UILabel labelRankingInfoWinGameTotalST = binder.GetUI(13).GetComponent<UILabel>();
		UILabel labelRankingInfoWinPerPerST = binder.GetUI(14).GetComponent<UILabel>();
		UILabel labelRankingInfoOnePartyArena = binder.GetUI(15).GetComponent<UILabel>();
		UILabel labelRankingInfoTwoPartyArena = binder.GetUI(16).GetComponent<UILabel>();
		UILabel labelRankingInfoThridPartyArena = binder.GetUI(17).GetComponent<UILabel>();

		labelRankingInfoWinCount.text = string.Empty + detailInfo.week_sum_win_point;
		labelRankingInfoWinCounttop.text = string.Empty + detailInfo.week_top_win_point;

		int nTeamPlayRecords = detailInfo.week_team_win + detailInfo.week_team_defeat;
		int nPersonalPlayRecords = detailInfo.week_person_win + detailInfo.week_person_defeat;
		int nWinTotalRecords = detailInfo.week_team_win + detailInfo.week_person_win;
		int nDefeatTotalRecords = detailInfo.week_team_defeat + detailInfo.week_person_defeat;
		int nTotalRecords = nPersonalPlayRecords + nTeamPlayRecords;
		int nTotalRecordsST = detailInfo.total_win + detailInfo.total_defeat;

		// Each record line shows wins, defeats and the played count. These use the real counts, so
		// an empty record still shows zero games.
		labelRankingInfoWinGame1.text = string.Format(MBText.format_record, detailInfo.week_team_win, detailInfo.week_team_defeat, nTeamPlayRecords);
		labelRankingInfoWinGame2.text = string.Format(MBText.format_record, detailInfo.week_person_win, detailInfo.week_person_defeat, nPersonalPlayRecords);
		labelRankingInfoWinGameALL.text = string.Format(MBText.format_record, nWinTotalRecords, nDefeatTotalRecords, nTotalRecords);

		// The divisor is set to 1 only after the record lines are written, so percentages show 0%
		// instead of dividing by zero. Integer division truncates: 2 wins out of 3 games gives 200
		// / 3 = 66%.
		nTeamPlayRecords = (0 >= nTeamPlayRecords) ? 1 : nTeamPlayRecords;
		labelRankingInfoWinPer1.text = (100 * detailInfo.week_team_win / nTeamPlayRecords) + "%";

		nPersonalPlayRecords = (0 >= nPersonalPlayRecords) ? 1 : nPersonalPlayRecords;
		labelRankingInfoWinPer2.text = (100 * detailInfo.week_person_win / nPersonalPlayRecords) + "%";

		nTotalRecords = (0 >= nTotalRecords) ? 1 : nTotalRecords;
		labelRankingInfoWinPerPer.text = (100 * nWinTotalRecords / nTotalRecords) + "%";



		labelRankingInfoWinCountST.text = string.Empty + detailInfo.total_sum_win_point;
		labelRankingInfoWinCounttopST.text = string.Empty + detailInfo.total_top_win_point;
		labelRankingInfoWinSpLineST.text = string.Empty + detailInfo.total_win_streak;
		labelRankingInfoWinGameTotalST.text = string.Format(MBText.format_record, detailInfo.total_win, detailInfo.total_defeat, nTotalRecordsST);

		nTotalRecordsST = (0 >= nTotalRecordsST) ? 1 : nTotalRecordsST;
		labelRankingInfoWinPerPerST.text = (100 * detailInfo.total_win / nTotalRecordsST) + "%";

		// The three arena labels show the first, second and third values of the detail record as
		// they are.
		labelRankingInfoOnePartyArena.text = string.Empty + detailInfo.first;
		labelRankingInfoTwoPartyArena.text = string.Empty + detailInfo.second;
		labelRankingInfoThridPartyArena.text = string.Empty + detailInfo.third;
	}
}
