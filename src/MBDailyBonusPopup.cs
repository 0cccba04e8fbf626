/*
 * Builds the daily attendance board from the request slots Set, Day and DataType and stamps the
 * days already reached. When IsOpenVIP is set, Start fills a fixed list of binders for either the
 * VIP or the general layout and shows each regular reward beside its VIP counterpart. Otherwise it
 * spawns one element per day into two MBGrid containers. In both paths the day value decides which
 * days carry a stamp, and today's stamp is animated after a delay only when SetPos(true) ran
 * before Start. Afterwards the main menu ranking grid is refreshed if that scene is current.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBDailyBonusPopup : MBPopupLayer
{
	public enum Key
	{
		Set,
		Day,
		DataType
	}

	/// <summary>
	/// Caps how many days are shown, with 0 or less meaning no cap: with 28 days and a cap of 7,
	/// only days 1 to 7 appear.
	/// </summary>
	public int itemMaxCount;

	[Header("MBDailyBonusPopup")]
	public GameObject m_objGeneral;

	public GameObject m_objVIP;

	/// <summary>
	/// Binder slots for the general layout, indexed by day minus one; the VIP layout reads
	/// m_listAttendRewardVIP instead.
	/// </summary>
	public List<MBUIBinder> m_listAttendReward;

	public List<MBUIBinder> m_listAttendRewardVIP;

	public List<UILabel> m_listLabelName;

	public UILabel m_labelSubTitle;

	private const int CORRECTION = 200;

	/// <summary>
	/// Set only through SetPos and read only in Start, where it decides whether today's stamp is
	/// animated or shown at once.
	/// </summary>
	private bool m_isFirstInToday;

	public int countPerLine = 7;

	/// <summary>
	/// Holds Grid1 and Grid2, which are located by path in the non-VIP branch of Start.
	/// </summary>
	private MBGrid[] m_grids = new MBGrid[2];

	public static string StateName_01 = $"{MBResConst.UI_POPUP_PATH}{"Popup_DailyBonus3"}";

	/// <summary>
	/// The prefab path follows the same IsOpenVIP flag that chooses the branch in Start, so the
	/// loaded prefab has the objects that branch expects.
	/// </summary>
	public static string StateName => (!MBGlobal.Instance().IsOpenVIP) ? $"{MBResConst.BUNDLE_INGAME_CONST_PATH}{"Popup_DailyBonus2_180802"}" : $"{MBResConst.BUNDLE_INGAME_CONST_PATH}{"Popup_DailyBonus2_181224"}";

	public override void OnBackground()
	{
		base.OnBackground();
		CloseStart();
	}

	protected override void Start()
	{
		enableRootTweenScale = false;
		base.Start();
		// Slot 0 is the set passed to MBAttendData and slot 1 the day compared with each entry,
		// matching Key.Set and Key.Day; both default to 0.
		int data = m_msgRequest.GetData(0, 0);
		int data2 = m_msgRequest.GetData(1, 0);
		// Only the binders of the active layout, VIP or general, are filled; the other root is
		// hidden.
		if (MBGlobal.Instance().IsOpenVIP)
		{
			List<MBUIBinder> list = null;
			if (MBGlobal.Instance().IsVIP)
			{
				if (m_objGeneral != null)
				{
					m_objGeneral.SetActive(value: false);
				}
				if (m_objVIP != null)
				{
					m_objVIP.SetActive(value: true);
				}
				list = m_listAttendRewardVIP;
			}
			else
			{
				if (m_objGeneral != null)
				{
					m_objGeneral.SetActive(value: true);
				}
				if (m_objVIP != null)
				{
					m_objVIP.SetActive(value: false);
				}
				list = m_listAttendReward;
			}
			if (m_listLabelName != null)
			{
				for (int i = 0; i < m_listLabelName.Count; i++)
				{
					// Every name label gets the user's nickname through the same format string.
					m_listLabelName[i].text = string.Format(MBText.attendlist_username_text, MBUserInfo.Instance.strNickname);
					m_listLabelName[i].gameObject.SetActive(value: true);
				}
			}
			if (MBUserInfo.Instance.m_VIPinfo != null && MBUserInfo.Instance.m_VIPinfo.type > 0)
			{
				System.DateTime value = MBUtil.ConvertDateToKoreaTime(MBUserInfo.Instance.m_VIPinfo.expire_time);
				System.DateTime value2 = MBUtil.ToDateTimeFromNow().ToLocalTime();
				System.TimeSpan timeSpan = value - value2;
				// TimeSpan.Days counts whole days, so an expiry 2 days 20 hours away shows 2. The
				// subtitle appears only for 0 to 3 days; otherwise it is hidden together with name
				// label 2.
				if (timeSpan.Days >= 0 && timeSpan.Days <= 3)
				{
					if (m_labelSubTitle != null)
					{
						m_labelSubTitle.gameObject.SetActive(value: true);
					}
					if (m_labelSubTitle != null)
					{
						m_labelSubTitle.text = string.Format(MBText.attendlist_vip_lastday_txt, timeSpan.Days);
					}
				}
				else
				{
					if (m_listLabelName != null && m_listLabelName.Count > 2)
					{
						m_listLabelName[2].gameObject.SetActive(value: false);
					}
					if (m_labelSubTitle != null)
					{
						m_labelSubTitle.gameObject.SetActive(value: false);
					}
				}
			}
			else
			{
				if (m_listLabelName != null && m_listLabelName.Count > 2)
				{
					m_listLabelName[2].gameObject.SetActive(value: false);
				}
				if (m_labelSubTitle != null)
				{
					m_labelSubTitle.gameObject.SetActive(value: false);
				}
			}
			// Days count from 1, and the total comes from the Default data type even though the
			// VIP entry is also read for each day.
			int countOfSet = MBAttendData.GetCountOfSet(data, MBAttendData.DataType.Default);
			for (int j = 1; j <= countOfSet; j++)
			{
				if (itemMaxCount > 0 && j > itemMaxCount)
				{
					break;
				}
				int index = j - 1;
				// Stops at the first day without a binder slot, so the binder list length also
				// caps the days shown.
				if (list == null || list.Count <= index)
				{
					break;
				}
				MBUIBinder mBUIBinder = list[index];
				GameObject uI = mBUIBinder.GetUI(0);
				UISprite component = mBUIBinder.GetUI(1).GetComponent<UISprite>();
				UILabel component2 = mBUIBinder.GetUI(2).GetComponent<UILabel>();
				GameObject objStamp = mBUIBinder.GetUI(3);
				GameObject objStampEffect = mBUIBinder.GetUI(4);
				UILabel component3 = mBUIBinder.GetUI(5).GetComponent<UILabel>();
				UILabel component4 = mBUIBinder.GetUI(6).GetComponent<UILabel>();
				Animation aniStamp = null;
				// Each day pairs its Default entry with the VIP entry for the same day; a missing
				// Default entry hides that slot and moves on.
				MBAttendData data3 = MBAttendData.GetData(data, j, MBAttendData.DataType.Default);
				MBAttendData data4 = MBAttendData.GetData(data, j, MBAttendData.DataType.VIP);
				if (data3 == null)
				{
					mBUIBinder.gameObject.SetActive(value: false);
					continue;
				}
				uI.SetActive(value: false);
				string text = string.Empty;
				// The icon comes from the item type table, and an unknown reward type leaves the
				// sprite name empty.
				if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data3.m_rewardType))
				{
					FMItemTypeInfo fMItemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)data3.m_rewardType];
					if (fMItemTypeInfo != null)
					{
						text = FMPackageIconData.GetIconSpriteNameById(fMItemTypeInfo.nIconID);
					}
				}
				component.spriteName = text;
				// Money items and amounts above 1 show the name and the formatted amount on two
				// lines; an amount of 1, 0 or below shows only the name. A VIP user sees the VIP
				// entry in the main label. Other users see the Default entry there and the VIP
				// value in the second label. When the VIP type is not in the table, only the
				// Default text is set.
				if (data3.m_rewardAmount > 0)
				{
					if (MBUtil.IsMoneyItem(data3.m_rewardType))
					{
						if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data3.m_rewardType))
						{
							FMItemTypeInfo fMItemTypeInfo2 = MBGlobal.Instance().mDicItemTypeInfo[(int)data3.m_rewardType];
							FMItemTypeInfo fMItemTypeInfo3 = null;
							if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data4.m_rewardType))
							{
								fMItemTypeInfo3 = MBGlobal.Instance().mDicItemTypeInfo[(int)data4.m_rewardType];
							}
							if (fMItemTypeInfo2 != null && fMItemTypeInfo3 != null)
							{
								if (MBGlobal.Instance().IsVIP)
								{
									component2.text = $"{fMItemTypeInfo3.strName}\n{MBUtil.NumberXFormat(data4.m_rewardAmount)}";
								}
								else
								{
									component2.text = $"{fMItemTypeInfo2.strName}\n{MBUtil.NumberXFormat(data3.m_rewardAmount)}";
									component3.text = $"{MBUtil.NumberXFormat(data4.m_rewardAmount)}";
								}
							}
							else if (fMItemTypeInfo2 != null && fMItemTypeInfo3 == null)
							{
								component2.text = $"{fMItemTypeInfo2.strName}\n{MBUtil.NumberXFormat(data3.m_rewardAmount)}";
							}
						}
					}
					else if (data3.m_rewardAmount == 1)
					{
						if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data3.m_rewardType))
						{
							FMItemTypeInfo fMItemTypeInfo4 = MBGlobal.Instance().mDicItemTypeInfo[(int)data3.m_rewardType];
							FMItemTypeInfo fMItemTypeInfo5 = null;
							if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data4.m_rewardType))
							{
								fMItemTypeInfo5 = MBGlobal.Instance().mDicItemTypeInfo[(int)data4.m_rewardType];
							}
							if (fMItemTypeInfo4 != null && fMItemTypeInfo5 != null)
							{
								if (MBGlobal.Instance().IsVIP)
								{
									component2.text = fMItemTypeInfo5.strName;
								}
								else
								{
									component2.text = fMItemTypeInfo4.strName;
									component3.text = fMItemTypeInfo5.strName;
								}
							}
							else if (fMItemTypeInfo4 != null && fMItemTypeInfo5 == null)
							{
								component2.text = fMItemTypeInfo4.strName;
							}
						}
					}
					else if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data3.m_rewardType))
					{
						FMItemTypeInfo fMItemTypeInfo6 = MBGlobal.Instance().mDicItemTypeInfo[(int)data3.m_rewardType];
						FMItemTypeInfo fMItemTypeInfo7 = null;
						if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data4.m_rewardType))
						{
							fMItemTypeInfo7 = MBGlobal.Instance().mDicItemTypeInfo[(int)data4.m_rewardType];
						}
						if (fMItemTypeInfo6 != null && fMItemTypeInfo7 != null)
						{
							if (MBGlobal.Instance().IsVIP)
							{
								component2.text = $"{fMItemTypeInfo7.strName}\n{MBUtil.NumberXFormat(data4.m_rewardAmount)}";
							}
							else
							{
								component2.text = $"{fMItemTypeInfo6.strName}\n{MBUtil.NumberXFormat(data3.m_rewardAmount)}";
								component3.text = $"{MBUtil.NumberXFormat(data4.m_rewardAmount)}";
							}
						}
						else if (fMItemTypeInfo6 != null && fMItemTypeInfo7 == null)
						{
							component2.text = $"{fMItemTypeInfo6.strName}\n{MBUtil.NumberXFormat(data3.m_rewardAmount)}";
						}
					}
				}
				else if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data3.m_rewardType))
				{
					FMItemTypeInfo fMItemTypeInfo8 = MBGlobal.Instance().mDicItemTypeInfo[(int)data3.m_rewardType];
					FMItemTypeInfo fMItemTypeInfo9 = null;
					if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data4.m_rewardType))
					{
						fMItemTypeInfo9 = MBGlobal.Instance().mDicItemTypeInfo[(int)data4.m_rewardType];
					}
					if (fMItemTypeInfo8 != null && fMItemTypeInfo9 != null)
					{
						if (MBGlobal.Instance().IsVIP)
						{
							component2.text = fMItemTypeInfo9.strName;
						}
						else
						{
							component2.text = fMItemTypeInfo8.strName;
							component3.text = fMItemTypeInfo9.strName;
						}
					}
					else if (fMItemTypeInfo8 != null && fMItemTypeInfo9 == null)
					{
						component2.text = fMItemTypeInfo8.strName;
					}
				}
				// The day label is formatted with the 1-based day number.
				component4.text = string.Format(MBText.attendlist_day, j);
				// With day 5 and m_isFirstInToday true, days 1 to 4 are stamped, day 5 gets its
				// stamp after 0.5 s with sound and effect, and day 6 onward stays blank. With the
				// flag false, days 1 to 5 are stamped at once.
				if (data2 > j || (!m_isFirstInToday && data2 == j))
				{
					objStamp.SetActive(value: true);
					if (aniStamp != null)
					{
						aniStamp.enabled = false;
					}
					if (objStampEffect != null)
					{
						objStampEffect.SetActive(value: false);
					}
				}
				else if (data2 == j)
				{
					objStamp.SetActive(value: false);
					if (aniStamp != null)
					{
						aniStamp.enabled = false;
					}
					if (objStampEffect != null)
					{
						objStampEffect.SetActive(value: false);
					}
					// The callback checks objStamp again, since Unity reports a destroyed object
					// as null if it goes away during the 0.5 s wait.
					MBGlobal.Instance().DelayFunc(0.5f, delegate
					{
						if (objStamp != null)
						{
							MBSoundManager.Instance().PlayOneShotDelay("buy_item", 0.1f);
							objStamp.SetActive(value: true);
							if (aniStamp != null)
							{
								aniStamp.enabled = true;
							}
							if (objStampEffect != null)
							{
								objStampEffect.SetActive(value: true);
							}
						}
					});
				}
				else
				{
					objStamp.SetActive(value: false);
					if (aniStamp != null)
					{
						aniStamp.enabled = false;
					}
					if (objStampEffect != null)
					{
						objStampEffect.SetActive(value: false);
					}
				}
			}
		}
		else
		{
			// Slot 2 picks which attendance data type is read, defaulting to 0.
			MBAttendData.DataType dataType = (MBAttendData.DataType)m_msgRequest.GetData(2, 0);
			// Both grids are found by fixed paths, so these children must exist in the prefab.
			m_grids[0] = base.transform.Find("UIRoot/Root/Grid1").GetComponent<MBGrid>();
			m_grids[1] = base.transform.Find("UIRoot/Root/Grid2").GetComponent<MBGrid>();
			int countOfSet2 = MBAttendData.GetCountOfSet(data, dataType);
			for (int k = 1; k <= countOfSet2; k++)
			{
				if (itemMaxCount > 0 && k > itemMaxCount)
				{
					break;
				}
				GameObject gameObject = null;
				// Every seventh day (7, 14, 21, ...) is appended to Grid2 and every other day to
				// Grid1, each after that grid's existing elements.
				gameObject = ((k % 7 != 0) ? m_grids[0].InsertObject(m_grids[0].Elements.Count, 0, isMove: true, 0f) : m_grids[1].InsertObject(m_grids[1].Elements.Count, 0, isMove: true, 0f));
				MBUIBinder component5 = gameObject.GetComponent<MBUIBinder>();
				UILabel component6 = component5.GetUI(0).GetComponent<UILabel>();
				UISprite component7 = component5.GetUI(1).GetComponent<UISprite>();
				UILabel component8 = component5.GetUI(2).GetComponent<UILabel>();
				Animation aniStamp2 = component5.GetUI(3).GetComponent<Animation>();
				GameObject objStampEffect2 = component5.GetUI(4);
				MBAttendData data5 = MBAttendData.GetData(data, k, dataType);
				// The element is already inserted into its grid at this point, so missing data
				// hides it rather than skipping the insert.
				if (data5 == null)
				{
					component5.gameObject.SetActive(value: false);
					continue;
				}
				string text2 = string.Empty;
				if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data5.m_rewardType))
				{
					FMItemTypeInfo fMItemTypeInfo10 = MBGlobal.Instance().mDicItemTypeInfo[(int)data5.m_rewardType];
					if (fMItemTypeInfo10 != null)
					{
						text2 = FMPackageIconData.GetIconSpriteNameById(fMItemTypeInfo10.nIconID);
					}
				}
				component7.spriteName = text2;
				// Same text rules as the VIP layout, but on one line: money items and amounts
				// above 1 give the name, a space and the formatted amount; otherwise only the
				// name.
				if (data5.m_rewardAmount > 0)
				{
					if (MBUtil.IsMoneyItem(data5.m_rewardType))
					{
						if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data5.m_rewardType))
						{
							FMItemTypeInfo fMItemTypeInfo11 = MBGlobal.Instance().mDicItemTypeInfo[(int)data5.m_rewardType];
							if (fMItemTypeInfo11 != null)
							{
								component8.text = fMItemTypeInfo11.strName + " " + MBUtil.NumberXFormat(data5.m_rewardAmount);
							}
						}
					}
					else if (data5.m_rewardAmount == 1)
					{
						if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data5.m_rewardType))
						{
							FMItemTypeInfo fMItemTypeInfo12 = MBGlobal.Instance().mDicItemTypeInfo[(int)data5.m_rewardType];
							if (fMItemTypeInfo12 != null)
							{
								component8.text = fMItemTypeInfo12.strName;
							}
						}
					}
					else if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data5.m_rewardType))
					{
						FMItemTypeInfo fMItemTypeInfo13 = MBGlobal.Instance().mDicItemTypeInfo[(int)data5.m_rewardType];
						if (fMItemTypeInfo13 != null)
						{
							component8.text = fMItemTypeInfo13.strName + " " + MBUtil.NumberXFormat(data5.m_rewardAmount);
						}
					}
				}
				else if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)data5.m_rewardType))
				{
					FMItemTypeInfo fMItemTypeInfo14 = MBGlobal.Instance().mDicItemTypeInfo[(int)data5.m_rewardType];
					if (fMItemTypeInfo14 != null)
					{
						component8.text = fMItemTypeInfo14.strName;
					}
				}
				component6.text = string.Format(MBText.popup_dailyBonus_day_txt, k);
				// Same stamp rules as the VIP layout, applied directly to the Animation's object
				// and the effect.
				if (data2 > k || (!m_isFirstInToday && data2 == k))
				{
					aniStamp2.gameObject.SetActive(value: true);
					aniStamp2.enabled = false;
					objStampEffect2.SetActive(value: false);
				}
				else if (data2 == k)
				{
					aniStamp2.gameObject.SetActive(value: false);
					aniStamp2.enabled = false;
					objStampEffect2.SetActive(value: false);
					MBGlobal.Instance().DelayFunc(0.5f, delegate
					{
						if (aniStamp2 != null)
						{
							MBSoundManager.Instance().PlayOneShotDelay("buy_item", 0.1f);
							aniStamp2.gameObject.SetActive(value: true);
							aniStamp2.enabled = true;
							objStampEffect2.SetActive(value: true);
						}
					});
				}
				else
				{
					aniStamp2.gameObject.SetActive(value: false);
					aniStamp2.enabled = false;
					objStampEffect2.SetActive(value: false);
				}
			}
		}
		// The ranking grid refreshes only when the current scene is Scene010MainMenu and it has a
		// rank view.
		Scene010MainMenu scene010MainMenu = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
		if (scene010MainMenu != null && scene010MainMenu.m_viewRank != null)
		{
			scene010MainMenu.m_viewRank.m_gridRanking.UpdateViewingElements();
		}
	}

	public void SetPos(bool isCenter)
	{
		// Keeps y, sets x to 0, and the two-argument Vector3 constructor also sets z to 0; the
		// stored flag only has an effect if this runs before Start.
		base.gameObject.transform.localPosition = new Vector3(0f, base.gameObject.transform.localPosition.y);
		m_isFirstInToday = isCenter;
	}
}
