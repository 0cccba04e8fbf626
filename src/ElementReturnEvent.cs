/*
 * Fills one reward row of a returning-user event with a title and two reward slots, each getting
 * an icon and a text. SetData looks up each slot's reward type in the global item table and asks
 * GetRewardName for that slot's text, which depends on the event day.
 */
using UnityEngine;

public class ElementReturnEvent : MonoBehaviour 
{
	public UILabel m_title;
	public UISprite m_rewardIcon1;
	public UILabel m_rewardCnt1;
	public UISprite m_rewardIcon2;
	public UILabel m_rewardCnt2;
	
	public void SetData(ReturnEvent item)
	{
		m_title.text = item.m_desc; 
		// A null entry skips the slot, so its earlier icon and text stay in place; slot 2 below
		// follows the same rule.
		FMItemTypeInfo itemInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)item.m_type1];		
		if(null != itemInfo)
		{
			m_rewardIcon1.spriteName = FMPackageIconData.GetIconSpriteNameById(itemInfo.nIconID);			
			m_rewardCnt1.text = GetRewardName(itemInfo.strName, item, 1);
		}
		
		itemInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)item.m_type2];
		if(null != itemInfo)
		{
			m_rewardIcon2.spriteName = FMPackageIconData.GetIconSpriteNameById(itemInfo.nIconID);			
			m_rewardCnt2.text = GetRewardName(itemInfo.strName, item, 2);
		}
	}
	
	string GetRewardName(string name, ReturnEvent item, int rewardIDX)
	{
		string strResultMsg = string.Empty;
		// Slot 1 shows the bare name on day 1 and a day template with m_cnt1 on days 2 to 5. Slot
		// 2 shows m_cnt2 as money text, except on day 5, which uses a template. Any other day
		// yields an empty string.
		switch(item.m_day)
		{
		case 1:
			if(1 == rewardIDX)
			{
				strResultMsg = name;
			}
			else
			{
				strResultMsg = MBUtil.GetMoneyStringTwoLayer(item.m_cnt2, false);
			}
			break;
		case 2:
			if(1 == rewardIDX)
			{
				strResultMsg = string.Format(MBText.event_new_return_user_mission_all_reward1_day2, name, item.m_cnt1);
			}
			else
			{
				strResultMsg = MBUtil.GetMoneyStringTwoLayer(item.m_cnt2, false);
			}
			break;
		case 3:
			if(1 == rewardIDX)
			{
				strResultMsg = string.Format(MBText.event_new_return_user_mission_all_reward1_day3, item.m_cnt1);
			}
			else
				strResultMsg = MBUtil.GetMoneyStringTwoLayer(item.m_cnt2, false);
			break;
		case 4:
			if(1 == rewardIDX)
			{
				strResultMsg = string.Format(MBText.event_new_return_user_mission_all_reward1_day4, item.m_cnt1);
			}
			else
			{
				strResultMsg = MBUtil.GetMoneyStringTwoLayer(item.m_cnt2, false);
			}
			break;
		case 5:
			if(1 == rewardIDX)
			{
				strResultMsg = string.Format(MBText.event_new_return_user_mission_all_reward1_day5, name, item.m_cnt1);
			}
			else
			{
				strResultMsg = string.Format(MBText.event_new_return_user_mission_all_reward2_day5, item.m_cnt2);
			}
			break;
		}
		return strResultMsg;
	}
}
