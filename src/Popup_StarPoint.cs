/*
 * Drives a star-point event popup: it reads an event-info response, shows the event dates and
 * per-item point rules, puts the player's progress on a slider, and lays out one reward milestone
 * element per step. SetData is the entry point, and its order matters. The dates and max_count
 * come first, because m_maxCnt divides the total into m_totalPointOnce, which then scales the
 * slider, the milestone positions and the button states. Static fields hold the event window, item
 * points and event type, so the static IsStarPoint and GetUIType work without an instance.
 * ReceiveReward claims one step through the server and refreshes the popup from the reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Popup_StarPoint : MBPopupLayer
{
	/// <summary>
	/// Resource path of the popup, built by joining the UI popup folder constant with the popup
	/// name.
	/// </summary>
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_StarPoint");

	public static DateTime m_startTime = default(DateTime);

	public static DateTime m_endTime = default(DateTime);

	/// <summary>
	/// Maps item_type to points per item; SetData clears and refills it on each call.
	/// </summary>
	public static Dictionary<int, int> m_itemList = new Dictionary<int, int>();

	public static int m_maxCnt = 0;

	/// <summary>
	/// Raw event type string from the server; GetUIType maps it to eUIType, matching
	/// case-insensitively.
	/// </summary>
	public static string m_uiType = "bd_pt";

	public static int m_total_reward_point;
	
	[Header("[Popup_StarPoint]")]
	public UILabel m_date;

	public GameObject m_rootDate;

	public GameObject m_rootDateNew;

	public UILabel m_dateNew;

	public GameObject m_help;

	public GameObject m_helpNew;

	public UILabel m_helpText;

	public UILabel m_myInfo;

	public UISlider m_slider;

	public GameObject m_thumb;

	public UILabel m_curPos;

	public Element_StarPoint m_elementReward;

	/// <summary>
	/// One-based step numbers of rewards already claimed, compared against list index plus one in
	/// UpdateItemList.
	/// </summary>
	private List<int> m_getIdxs = new List<int>();

	private List<Element_StarPoint> m_rewardList = new List<Element_StarPoint>();

	private int m_myPoint;

	/// <summary>
	/// Player points counted only within the current round, i.e. total points minus the points of
	/// finished rounds.
	/// </summary>
	private int m_myPointOnce;

	private int m_totalPoint;

	/// <summary>
	/// Points needed to finish one round: the total reward points divided by m_maxCnt, using
	/// integer division.
	/// </summary>
	private int m_totalPointOnce;

	public GameObject m_on;

	public GameObject m_allDone;

	public UILabel m_multiOver;

	public UISprite m_sprStarGaugeIcon;

	public enum eUIType
	{
		eNull = 0,
		eLandmark = 1,
		eCharacter = 2,
		eSkill = 3
	}

	protected override void Start()
	{
		base.Start();
		// Both help panels start hidden; OnClickHelp toggles only the new one.
		m_help.SetActive(value: false);
		m_helpNew.SetActive(value: false);
	}

	public void OnClickClose()
	{
		CloseStart();
	}

	public static bool IsStarPoint()
	{
		DateTime dateTime = MBUtil.ConvertDateToKoreaTime(MBUtil.ToDateTimeFromNow());
		// True only strictly inside the window; both bounds and the current time go through the
		// same Korea-time conversion.
		if ((m_startTime - dateTime).TotalSeconds < 0.0 && (m_endTime - dateTime).TotalSeconds > 0.0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Refreshes the static start and end times from a response when the fields are present, then
	/// checks the window; a missing field keeps the previous value.
	/// </summary>
	public static bool IsStarPoint(NetResponse ret)
	{
		string empty = string.Empty;
		if (ret.retdata["start_date"] != null)
		{
			empty = (string)ret.retdata["start_date"];
			m_startTime = MBUtil.ConvertDateToKoreaTime(long.Parse(empty));
			Debug.Log(string.Format("Popup_StarPoint.m_startTime : {0}", m_startTime));
		}
		if (ret.retdata["end_date"] != null)
		{
			empty = (string)ret.retdata["end_date"];
			m_endTime = MBUtil.ConvertDateToKoreaTime(long.Parse(empty));
			Debug.Log(string.Format("Popup_StarPoint.m_endTime : {0}", m_endTime));
		}
		return IsStarPoint();
	}

	public void SetData(NetResponse ret)
	{
		string empty = string.Empty;
		if (ret.retdata["start_date"] != null)
		{
			empty = (string)ret.retdata["start_date"];
			m_startTime = MBUtil.ConvertDateToKoreaTime(long.Parse(empty));
			Debug.Log(string.Format("Popup_StarPoint.m_startTime : {0}", m_startTime));
		}
		if (ret.retdata["end_date"] != null)
		{
			empty = (string)ret.retdata["end_date"];
			m_endTime = MBUtil.ConvertDateToKoreaTime(long.Parse(empty));
			Debug.Log(string.Format("Popup_StarPoint.m_endTime : {0}", m_endTime));
		}
		if (ret.retdata["max_count"] != null)
		{
			m_maxCnt = ret.retdata["max_count"].AsInt;
			Debug.Log(string.Format("m_maxCnt : {0}", m_maxCnt));
		}
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		// Midnight times show only month/day; otherwise hour and two-digit minute are added, e.g.
		// 7/1 9:05.
		empty2 = ((m_startTime.Hour <= 0 && m_startTime.Minute <= 0) ? $"{m_startTime.Month}/{m_startTime.Day}" : $"{m_startTime.Month}/{m_startTime.Day} {m_startTime.Hour}:{m_startTime.Minute:00}");
		empty3 = ((m_endTime.Hour <= 0 && m_endTime.Minute <= 0) ? $"{m_endTime.Month}/{m_endTime.Day}" : $"{m_endTime.Month}/{m_endTime.Day} {m_endTime.Hour}:{m_endTime.Minute:00}");
		m_date.text = string.Format("{0}/{1}~{2}/{3}", m_startTime.Month, m_startTime.Day, m_endTime.Month, m_endTime.Day);
		m_dateNew.text = string.Format(MBText.event_starpoint_date_data, empty2, empty3);
		// The older date label is filled in but kept hidden, and the new root is shown instead.
		m_rootDate.SetActive(value: false);
		m_rootDateNew.SetActive(value: true);
		m_helpText.text = MBText.event_starpoint_method_text;
		m_itemList.Clear();
		if (ret.retdata["points_per_item"] != null)
		{
			SimpleJSON.JSONArray asArray = ret.retdata["points_per_item"].AsArray;
			if (asArray != null)
			{
				string empty4 = string.Empty;
				// Each format call receives the accumulated text as its first argument, so the
				// help text grows one numbered entry per item, starting at 1.
				for (int i = 0; i < asArray.Count; i++)
				{
					int asInt = asArray[i]["item_type"].AsInt;
					int asInt2 = asArray[i]["point"].AsInt;
					int asInt3 = asArray[i]["min"].AsInt;
					int asInt4 = asArray[i]["max"].AsInt;
					Debug.Log(string.Format("### points_per_item, itemType:{0} point:{1} min:{2} max:{3}", asInt, asInt2, asInt3, asInt4));
					string empty5 = string.Empty;
					FMItemTypeInfo fMItemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[asInt];
					if (fMItemTypeInfo != null)
					{
						empty5 = fMItemTypeInfo.strName;
						// A fixed amount (min equals max) shows the point value; otherwise the
						// min–max range is shown.
						if (asInt3 == asInt4)
						{
							empty4 = string.Format(MBText.event_starpoint_method_text_no_multi, empty4, i + 1, empty5, asInt2);
						}
						else
						{
							empty4 = string.Format(MBText.event_starpoint_method_text_min_max, empty4, i + 1, empty5, asInt3, asInt4);
						}
					}
					// Added even when no type info was found; Dictionary.Add throws if item_type
					// repeats in the array.
					m_itemList.Add(asInt, asInt2);
				}
				if (!string.IsNullOrEmpty(empty4))
				{
					m_helpText.text = string.Format(MBText.event_starpoint_method_text_all_text, empty3, empty4);
				}
			}
		}
		if (ret.retdata["total_reward_point"] != null)
		{
			m_totalPoint = ret.retdata["total_reward_point"].AsInt;
			// m_maxCnt must be nonzero here, since integer division by zero throws. Example: total
			// 300 with max_count 3 gives 100 per round.
			m_totalPointOnce = m_totalPoint / m_maxCnt;
		}
		m_on.SetActive(value: true);
		m_allDone.SetActive(value: false);
		// SetMyInfo and SetRewardItems read m_totalPointOnce, and UpdateItemList reads the state
		// they build, so these calls must stay after the division and in this order.
		SetMyInfo(ret.retdata);
		SetReceiveReward(ret.retdata["recive_info"]);
		SetRewardItems(ret.retdata["reward_info"]);
		UpdateItemList();
		if (ret.retdata["type"] != null)
		{
			// Read before the gauge icon is chosen; an absent field keeps the previous static
			// value.
			m_uiType = (string)ret.retdata["type"];
			Debug.Log($"### 스타포인트 유형: {m_uiType}");
		}
		if (m_sprStarGaugeIcon != null)
		{
			if (GetUIType() == eUIType.eLandmark)
			{
				m_sprStarGaugeIcon.spriteName = "icon_sp2";
			}
			else if (GetUIType() == eUIType.eCharacter)
			{
				m_sprStarGaugeIcon.spriteName = "icon_sp2_1";
			}
			else if (GetUIType() == eUIType.eSkill)
			{
				m_sprStarGaugeIcon.spriteName = "icon_sp2_2";
			}
		}
		if (IsEnd(ret.retdata))
		{
			SetEnd();
		}
	}

	/// <summary>
	/// Empty or unrecognised type strings fall back to eLandmark.
	/// </summary>
	public static eUIType GetUIType()
	{
		if (string.IsNullOrEmpty(m_uiType))
		{
			return eUIType.eLandmark;
		}
		if (m_uiType.ToLower() == "bd_pt")
		{
			return eUIType.eLandmark;
		}
		if (m_uiType.ToLower() == "char_pt")
		{
			return eUIType.eCharacter;
		}
		if (m_uiType.ToLower() == "skill_pt")
		{
			return eUIType.eSkill;
		}
		return eUIType.eLandmark;
	}

	private void SetReceiveReward(SimpleJSON.JSONNode reward_info)
	{
		m_getIdxs.Clear();
		if (reward_info != null)
		{
			SimpleJSON.JSONArray asArray = reward_info.AsArray;
			// Null entries are skipped; the rest are claimed step numbers.
			for (int i = 0; i < asArray.Count; i++)
			{
				if (!(asArray[i] == null))
				{
					m_getIdxs.Add(asArray[i].AsInt);
				}
			}
		}
	}

	private void SetRewardItems(SimpleJSON.JSONNode reward_info)
	{
		if (reward_info == null)
		{
			return;
		}
		SimpleJSON.JSONArray asArray = reward_info.AsArray;
		m_rewardList.Clear();
		for (int i = 0; i < asArray.Count; i++)
		{
			// Steps are numbered from 1 in array order, and this number is what ReceiveReward
			// sends to the server.
			StarPointReward starPointReward = new StarPointReward();
			starPointReward.m_step = i + 1;
			starPointReward.m_targetPoint = asArray[i]["target_point"].AsInt;
			starPointReward.m_desc = (string)asArray[i]["reward_desc"];
			starPointReward.m_rewardItem.Clear();
			SimpleJSON.JSONArray asArray2 = asArray[i]["reward_items"].AsArray;
			for (int j = 0; j < asArray2.Count; j++)
			{
				starPointReward.m_rewardItem.Add(asArray2[j]["item_type"].AsInt, asArray2[j]["COUNT"].AsDouble);
			}
			Element_StarPoint element_StarPoint = null;
			// The first step reuses the template element itself; later steps are clones placed
			// under the same parent.
			if (i == 0)
			{
				element_StarPoint = m_elementReward;
			}
			else
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(m_elementReward.gameObject);
				gameObject.transform.parent = m_elementReward.transform.parent;
				gameObject.transform.localScale = Vector3.one;
				element_StarPoint = gameObject.GetComponent<Element_StarPoint>();
			}
			if (!(element_StarPoint == null))
			{
				element_StarPoint.m_data = starPointReward;
				element_StarPoint.SetData(starPointReward);
				// The line is enabled for milestones whose target is below the round total.
				element_StarPoint.SetLine(element_StarPoint.m_data.m_targetPoint < m_totalPointOnce);
				Vector3 localPosition = element_StarPoint.transform.localPosition;
				float num = (float)starPointReward.m_targetPoint / (float)m_totalPointOnce;
				// Interpolates between x = 65 at target 0 and the slider width at a full round.
				// Example: width 600, target 50 of 100 gives 0.5, so 300 + 32.5 = 332.5.
				localPosition.x = m_slider.backgroundWidget.width * num + 65f * (1f - num);
				// Every milestone keeps the template's vertical position.
				localPosition.y = m_elementReward.transform.localPosition.y;
				element_StarPoint.transform.localPosition = localPosition;
				m_rewardList.Add(element_StarPoint);
			}
		}
	}

	public void OnClickRandomInfo()
	{
		if (!string.IsNullOrEmpty(Kakao3.m_urlRandomItemInfo_event))
		{
			Kakao3.ShowInAppWebView(Kakao3.m_urlRandomItemInfo_event);
		}
	}

	public void OnClickHelp()
	{
		m_help.SetActive(value: false);
		// Hides the old help panel and flips the new one on or off.
		m_helpNew.SetActive(!m_helpNew.activeInHierarchy);
	}

	public void ReceiveReward(GameObject reward)
	{
		Element_StarPoint starPoint = reward.GetComponent<Element_StarPoint>();
		if (!(starPoint == null))
		{
			// On success, each part of the popup is refreshed only when its field is present. The
			// popup is either switched to the finished view or its buttons are recomputed, and a
			// result popup shows the claimed step's items, amount and icon.
			NetResponse next = new NetResponse(delegate(NetResponse ret)
			{
				if (ret.isSuccess())
				{
					if (ret.retdata["my_star_point"] != null)
					{
						SetMyInfo(ret.retdata);
					}
					if (ret.retdata["recive_info"] != null)
					{
						SetReceiveReward(ret.retdata["recive_info"]);
					}
					if (IsEnd(ret.retdata))
					{
						SetEnd();
					}
					else
					{
						UpdateItemList();
					}
					Popup_StarPoint_result popup_StarPoint_result = MBUIStateManager.Instance.PushStarPointResultPopup();
					MBUtil.SetLayerIncludeChild(popup_StarPoint_result.gameObject, 10);
					popup_StarPoint_result.SetReward(starPoint.m_data.m_rewardItem, starPoint.m_amount.text, starPoint.m_icon.spriteName);
					StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount(null));
				}
				else if (ret.retcode == 1063)
				{
					SetEnd();
				}
				else if (ret.retcode == 1062)
				{
					// On OK the popup closes and event info is requested again; if that request
					// fails, the main menu's right-side menu is repositioned.
					MBBasicBtn1Popup basic2BtnPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.event_starpoint_date_over, 2, 34, false, false, false);
					basic2BtnPopup.m_onBtn0 = delegate
					{
						CloseStart();
						NetResponse nextInfo = new NetResponse(delegate(NetResponse ret2)
						{
							if (!ret2.isSuccess())
							{
								MBUtil.GetScene010MainMenu().OffAndRePositionRightMenu();
							}
						});
						MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncStarPointInfo(nextInfo));
					};
				}
				else if (ret.retcode == 1064)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.evnet_starpoint_already_get, 2, 34, false, false, false);
				}
			});
			MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncStarPointReward(starPoint.m_data.m_step, next));
		}
	}

	private void SetMyInfo(SimpleJSON.JSONNode retdata)
	{
		int num = 0;
		if (retdata["my_star_point"] != null)
		{
			m_myPoint = retdata["my_star_point"].AsInt;
		}
		// reward_cnt is the current round, counted from 1. Without it, the player is treated as in
		// round 1 with a remaining count of 0.
		int num2 = 1;
		if (retdata["reward_cnt"] != null)
		{
			num2 = retdata["reward_cnt"].AsInt;
			// Remaining rounds, including the current one. Example: max 3, round 3 gives 1.
			num = Math.Max(0, m_maxCnt - num2 + 1);
		}
		// Example: 250 points in round 3 with 100 per round gives 250 - 2*100 = 50.
		m_myPointOnce = m_myPoint - (num2 - 1) * m_totalPointOnce;
		if (m_maxCnt == 1)
		{
			m_myInfo.text = string.Format(MBText.event_starpoint_have_single, m_myPointOnce);
		}
		else
		{
			m_myInfo.text = string.Format(MBText.event_starpoint_have, m_myPointOnce, num);
		}
		// Clamped so the label and slider never pass one full round; 50 of 100 sets the slider to
		// 0.5.
		int num3 = Math.Min(m_myPointOnce, m_totalPointOnce);
		m_curPos.text = num3.ToString();
		m_slider.value = (float)num3 / (float)m_totalPointOnce;
		// The thumb is hidden until the player has points in this round.
		m_thumb.SetActive(m_myPointOnce > 0);
	}

	private void UpdateItemList()
	{
		for (int i = 0; i < m_rewardList.Count; i++)
		{
			// A step reached in this round is shown done if already claimed and claimable
			// otherwise; unreached steps are deactivated.
			if (m_myPointOnce >= m_rewardList[i].m_data.m_targetPoint)
			{
				if (m_getIdxs.Contains(i + 1))
				{
					m_rewardList[i].SetDoneBT();
				}
				else
				{
					m_rewardList[i].SetActiveBT();
				}
			}
			else
			{
				m_rewardList[i].SetDeactivBT();
			}
		}
	}

	private bool IsEnd(SimpleJSON.JSONNode retdata)
	{
		int asInt = retdata["reward_cnt"].AsInt;
		// The event counts as finished once the round number exceeds the maximum, e.g. round 4
		// with max 3. A missing reward_cnt reads as 0, which does not end the event.
		if (asInt > m_maxCnt)
		{
			return true;
		}
		return false;
	}

	public void PopupSetEnd()
	{
		// Writes the compact date range before switching to the finished view.
		m_date.text = $"{m_startTime.Month}/{m_startTime.Day}~{m_endTime.Month}/{m_endTime.Day}";
		SetEnd();
	}

	public void SetEnd()
	{
		m_on.SetActive(value: false);
		m_allDone.SetActive(value: true);
		// A single-round event uses its own message; otherwise the text includes the round count.
		if (m_maxCnt == 1)
		{
			m_multiOver.text = MBText.event_starpoint_single_over;
		}
		else
		{
			m_multiOver.text = string.Format(MBText.event_starpoint_multi_over, m_maxCnt);
		}
	}
}
