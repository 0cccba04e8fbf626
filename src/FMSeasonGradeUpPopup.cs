/*
 * Shows either a season grade-up notice or the previous season's reward, chosen by calling
 * InitSeasonGradeUp or InitSeasonReward. Both fill the title, the icon and up to RewardList.Count
 * reward slots, and they show the beginner text when there are no rewards. OnClickClose reads the
 * mode flag: reward mode clears the stored last reward, and grade-up mode saves progress and may
 * chain the pass guide popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMSeasonGradeUpPopup : MBPopupLayer
{
	[Header("FMSeasonGradeUpPopup")]
	public UILabel Title;

	public UILabel BeginnerDesc;

	public UILabel Description;

	public UISprite GradeIcon;

	private bool m_bSeasonReward;

	public List<FMSeasonPassRewardItem> RewardList = new List<FMSeasonPassRewardItem>();

	public FMSeasonGradeUpPopup()
	{
	}

	public void InitSeasonGradeUp()
	{
		m_bSeasonReward = false;
		SeasonTierInfo seasonTierInfo = MBUserInfo.Instance.SeasonPass.GetCurrentTierGroup()[0];
		string str = string.Format(MBText.season_grade_text, seasonTierInfo.Title);
		MBUtil.SetTextMultiLabel(Title, str);
		// The beginner description appears only when this tier has no season rewards.
		BeginnerDesc.enabled = seasonTierInfo.SeasonRewardDic.Count == 0;
		GradeIcon.spriteName = seasonTierInfo.GetGradeIconName();
		if (seasonTierInfo.SeasonRewardDic.Count > 0)
		{
			int num = 0;
			foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> seasonRewardDic in seasonTierInfo.SeasonRewardDic)
			{
				// RewardList needs at least as many slots as there are rewards.
				RewardList[num].gameObject.SetActive(true);
				RewardList[num].InitRewardItem(seasonRewardDic.Key, seasonRewardDic.Value);
				num++;
			}
		}
	}

	public void InitSeasonReward()
	{
		m_bSeasonReward = true;
		Description.text = MBText.popup_levelup_gifttext;
		SeasonTierInfo lastSeasonReward = MBUserInfo.Instance.SeasonPass.LastSeasonReward;
		MBUtil.SetTextMultiLabel(Title, lastSeasonReward.Title);
		BeginnerDesc.enabled = lastSeasonReward.SeasonRewardDic.Count == 0;
		GradeIcon.spriteName = MBUserInfo.Instance.SeasonPass.LastSeasonReward.GetGradeIconName();
		if (lastSeasonReward.SeasonRewardDic.Count > 0)
		{
			int num = 0;
			foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> seasonRewardDic in lastSeasonReward.SeasonRewardDic)
			{
				RewardList[num].gameObject.SetActive(true);
				RewardList[num].InitRewardItem(seasonRewardDic.Key, seasonRewardDic.Value);
				num++;
			}
		}
	}

	public override void OnClickedBackKey()
	{
		OnClickClose();
	}

	public void OnClickClose()
	{
		if (m_bSeasonReward)
		{
			MBEventQueue.IsSeasonRewardClose = true;
			// Clearing LastSeasonReward stops the reward popup from being offered again.
			MBUserInfo.Instance.SeasonPass.LastSeasonReward = default(SeasonTierInfo);
		}
		else
		{
			MBUserInfo.Instance.SeasonPass.IsGradeUp = false;
			// Saves the current tier group index as the stored tutorial step.
			MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.CurrentTierIndex, MBUserInfo.Instance.SeasonPass.CurrentTierGroupIndex);
			Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
			if (scene040WaitRoom != null && scene040WaitRoom.SeasonGrareUpPopup != null)
			{
				MBUtil.GetScene040WaitRoom().SeasonGrareUpPopup = null;
				if (!MBUserInfo.Instance.SeasonPass.HasPassTicket)
				{
					Dictionary<int, List<SeasonTierInfo>> seasonTierGroupDic = MBUserInfo.Instance.SeasonPass.SeasonTierGroupDic;
					int userTotalPoint = MBUserInfo.Instance.SeasonPass.UserTotalPoint;
					List<SeasonTierInfo> seasonTierInfos = new List<SeasonTierInfo>();
					// Collects every pass reward tier reached. Groups whose first tier is above
					// the user's points are skipped. Example: at 500 points with tiers at 300 and
					// 600, only the 300 tier is added, and only if IsPassReward is set.
					foreach (KeyValuePair<int, List<SeasonTierInfo>> keyValuePair in seasonTierGroupDic)
					{
						if (userTotalPoint < keyValuePair.Value[0].Score)
						{
							continue;
						}
						for (int i = 0; i < keyValuePair.Value.Count; i++)
						{
							if (userTotalPoint >= keyValuePair.Value[i].Score && keyValuePair.Value[i].IsPassReward)
							{
								seasonTierInfos.Add(keyValuePair.Value[i]);
							}
						}
					}
					if (seasonTierInfos.Count > 0)
					{
						Transform rootTransform = scene040WaitRoom.GetComponentInChildren<UIRoot>().transform;
						MBUIStateManager.Instance.PushSeasonGradeUpPassGuidePopup(rootTransform, seasonTierInfos);
					}
				}
			}
		}
		CloseStart();
	}
}
