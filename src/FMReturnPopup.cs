/*
 * Shows the current day's return-event mission and claims its reward. SetData must store the
 * server response before Start runs. Start then reads the day, event index, reward flag and count,
 * builds five ReturnEvent entries from the evt_info keys "1" to "5", and shows the current day's
 * progress. Without a response the popup closes at once. ReceiveReward sends the day and index
 * that Start read, and the list is handed to the show-all popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMReturnPopup : MBPopupLayer
{
	public static string	StateName								= string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Event_03_Return");
	[Header("[FMReturnPopup]")]
	public UILabel m_dayCntLabel;
	public GameObject m_success;
	public GameObject		m_missionTitle;
	public UILabel		m_rewardCnt1;
	public UILabel		m_rewardCnt2;

	public List<GameObject>	m_rewardIconList = new List<GameObject>();

	int m_idx;
	NetResponse m_ret;
	private List<ReturnEvent> m_returnEventList = new List<ReturnEvent>();
	private int m_curDay = 1;
	
	protected override void Start()
	{
		if(m_ret != null)
		{
			m_returnEventList.Clear();
			string is_reward = string.Empty;
			SimpleJSON.JSONNode m = m_ret.retdata["evt_info"];
			m_curDay = m_ret.retdata["evt_type"].AsInt;
			m_idx = m_ret.retdata["evt_idx"].AsInt;
			is_reward = m_ret.retdata["is_reward"];
			// Only the exact string Y counts as already claimed.
			bool isClearMission = is_reward.Equals("Y") ? true : false;
			double curCount = m_ret.retdata["evt_count"].AsDouble;
			
			for (int i = 1; i < 6; i++)
			{
				m_returnEventList.Add(new ReturnEvent(i, m[i.ToString()], curCount));
			}
			
			SetMission(m_curDay, isClearMission);
		}
		else
		{
			CloseStart();
			return;
		}
	}

	public void SetData(NetResponse ret)
	{
		m_ret		= ret;
	}

	public override void CloseStart()
	{
		base.CloseStart();
	}
	
	public void OnClickedShowAll()
	{
		FMReturnAllPopup popup = MBUIStateManager.Instance.PushReturnAllEventPopup();
		// The popup gets a reference to this same list, not a copy.
		popup.m_returnEventList = m_returnEventList;
		
		if(popup != null)
		{
			MBUtil.SetLayerIncludeChild(popup.gameObject, 10);
		}
	}

	private void SetMission(int day, bool isClearMission)
	{
		// Guards the index below; with five entries only days 1 to 5 pass, so day 3 reads entry 2.
		if(m_returnEventList == null || day > m_returnEventList.Count || day < 1)
		{
			return;
		}
		
		ReturnEvent eventReturn = m_returnEventList[day - 1];
		
		m_dayCntLabel.text = string.Format(MBText.event_new_return_user_day, day);
		
		MBUtil.SetTextMultiLabel(m_missionTitle, eventReturn.m_progress); // 이벤트 팝업 내 글자 크기 고정을 위해 사용
		
		m_success.SetActive(false);
		
		for (int i = 0; i < m_rewardIconList.Count; ++i)
		{
			// Only the icon at index day - 1 stays active; for example, day 2 shows index 1.
			m_rewardIconList[i].gameObject.SetActive((day == (i + 1)));
		}
		
		m_success.SetActive(isClearMission);
	}	
	
	public void ReceiveReward()
	{
		// The callback acts only on a successful response; a failed one shows nothing. On success
		// the success flag chooses between the marker plus reward message and a failure message.
		NetResponse req = new NetResponse(ret => {
									if(ret.isSuccess())
									{
										// 성공시 처리
										bool success = ret.retdata["success"].AsBool;
	        							
										if(success)
										{
											m_success.SetActive(true);
											MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.event_new_return_user_mission_reward_popup, true);
										}
										else 
										{
											MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "보상 받기 실패", true);
										}
									}});
		
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncComebackReward(m_idx, m_curDay, req));
	}
}
