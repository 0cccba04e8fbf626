/*
 * Achievement-complete popup. SetData fills the reward type, amount and title from a mission,
 * keeps an optional callback, and raises this popup's panels to fixed depths. Close calls
 * MBGamePlayManager.CheckOut while AchievementOnPopup still has entries, and otherwise runs the
 * callback. OK empties that list and opens the today-mission popup, passing the callback on to it.
 */
using System;

using UnityEngine;

/// <summary>
/// 업적 완료 팝업
/// </summary>
public class Popup_Achievement : MBPopupLayer
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Achievement";
	public MBUISelector m_rewardType;
	public UILabel m_rewardAmount;
	public UILabel m_title;
	public UIButton m_ok;
	public UIButton m_close;

	private System.Action m_callback;

	/// <summary>
	/// Sending the popup to the background closes it through the same CloseStart path.
	/// </summary>
	public override void OnBackground()
	{
		base.OnBackground();

		CloseStart();
	}

	protected override void Start()
	{
		base.Start();
	}

	public void SetData(MBMissionData missionData, System.Action callback = null)
	{
		m_callback =  callback;
		m_rewardType.SetActiveUI(MBUtil.GetUINumByRewardType(missionData.m_rewardType));
		m_rewardAmount.text = "x" + missionData.m_rewardAmount;
		m_title.text = missionData.m_title;

		// Depth 531 for the outer panel and 532 for the UIRoot panel keep the root drawn above it.
		// The prefab needs a child named "UIRoot", or the GetComponent call fails on a null
		// transform.
		gameObject.GetComponent<UIPanel>().depth = 531;
		Transform uiRootTransform = transform.Find("UIRoot");
		UIPanel anchor = uiRootTransform.GetComponent<UIPanel>();
		anchor.depth = 532;
	}

	public void OnClickClose()
	{
		CloseStart();

		//하나 팝업이 떠있는 상태라면 다음 팝업을 띄우고 끊는다.
		if (MBUserInfo.Instance.AchievementOnPopup.Count > 0)
		{
			MBGamePlayManager.CheckOut();
		}
		//받아올 콜백이 있으면 호출하자.
		else if (m_callback != null)
		{
			m_callback.Invoke();
		}
	}

	//업적 팝업
	public void OnClickOK()
	{
		// The pending achievement list is dropped before closing, so these entries are not shown
		// one by one afterwards.
		MBUserInfo.Instance.AchievementOnPopup.Clear();

		CloseStart();

		MBUIStateManager.Instance.PushPopupTodayMission(true, 2, null, m_callback, false, false);
	}
}
