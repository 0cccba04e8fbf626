/*
 * Plays the adventure start scene or result scene: it spawns chessman characters into slots,
 * drives their animators and the ground animators, and fills the title, success rate, remaining
 * time or reward cells. In the start flow, InitStartPopup triggers "start", and StopCharStartAnim
 * then shows the ready title, sets run01 and enables the ground; the timer bar and confirm button
 * appear 1.8 s later. In the result flow, InitRewardPopup fills the rewards, and StopGroundAnim
 * freezes the ground, shows success or fail and loops the matching pose. Closing credits the shown
 * currencies locally and refreshes the adventure list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

public class FMAdventureRewardPopup : MBPopupLayer
{
	[Header("AdventureRewardPopup")]
	public UILabel Title;
	public UILabel SuccessRate;
	public UILabel RewardTitle;
	public UILabel SuccessConfirmBtnTitle;
	public UILabel FailConfirmBtnTitle;
	public UILabel RemainTime;
	public UIGrid RewardGrid;
	public UIGrid CharacterGrid;
	public UIButton ReadyConfirmButton;
	public UIProgressBar RemainTimeProg;

	public Animator CharacterAnim;

	/// <summary>
	/// Set only by InitRewardPopup from the adventure state. It chooses the success or fail sound,
	/// the title and the loop pose.
	/// </summary>
	private bool m_bSuccess = false;

	/// <summary>
	/// Slots indexed like the character list, so there must be at least as many entries as
	/// characters, and three for the three-character layout.
	/// </summary>
	public List<Transform> CharParentList = new List<Transform>();
	/// <summary>
	/// Entries are added in the chessman load callbacks, so they are appended in the order those
	/// callbacks run.
	/// </summary>
	private List<Animator> m_characterAnimList = new List<Animator>();
	/// <summary>
	/// Filled in slot order, and only by the non-debug branch of CreateChessMan. CoSetLoop uses the
	/// same index here to read the variety.
	/// </summary>
	private List<MBCharacterData> m_characterDataList = new List<MBCharacterData>();
	public List<Animator> GroundAnimList = new List<Animator>();

	/// <summary>
	/// True in the start scene. In result mode the load callbacks set run01 straight away, and
	/// OnClickClose decrements the rewardable count only when this is false.
	/// </summary>
	private bool m_bStart = false;
	/// <summary>
	/// Gates the back key. The parameterless inits set it at once; otherwise only
	/// CoDelayCloseRelease sets it, one second after StopGroundAnim in the result flow.
	/// </summary>
	private bool m_bClosable = false;

	public List<FMAdventureRewardItemInfo> RewardList = new List<FMAdventureRewardItemInfo>();
	public GameObject RateObj;
	public GameObject SuccessTitleObj;
	public GameObject FailTitleObj;
	public GameObject ReadyTitleObj;

	private void SetString()
	{
		SuccessConfirmBtnTitle.text = MBText.ingame_ok;
		FailConfirmBtnTitle.text = MBText.ingame_ok;
		RewardTitle.text = MBText.adventure_reward;
	}

	private AdventureInfo m_adventureInfo = new AdventureInfo();
	JSONNode m_rewardJson = null;
	/// <summary>
	/// Holds the adventure's ShowingRewardDic; OnClickClose adds these amounts to the user's
	/// balances.
	/// </summary>
	Dictionary<MB_SHOP_TYPE_ITEM, int> m_showReward = new Dictionary<MB_SHOP_TYPE_ITEM, int>();

	/// <summary>
	/// The parameterless forms spawn the user's first two inventory characters through the debug
	/// branch, load no adventure data and leave the labels unchanged.
	/// </summary>
	public void InitStartPopup()
	{
		m_bStart      = true;
		m_bClosable   = true;

		StartCoroutine(CreateChessMan(true));
		CharacterAnim.SetTrigger("start");
		for (int i = 0; i < m_characterAnimList.Count; i++)
		{
			m_characterAnimList[i].SetTrigger("start01");
		}
		// The ground is frozen so it stays still until CoStart enables it when the characters
		// start running.
		for (int i = 0; i < GroundAnimList.Count; i++)
		{
			GroundAnimList[i].enabled = false;
		}
	}
	public void InitRewardPopup()
	{
		m_bStart = false;
		m_bClosable = true;

		StartCoroutine(CreateChessMan(true));
		CharacterAnim.SetTrigger("result");
		MBSoundManager.Instance().PlayOneEffect("travel_wait", false, null, 1.0f);
	}
	/// <summary>
	/// Unlike the parameterless form, this leaves m_bClosable untouched, so the back key is ignored
	/// unless it is already true.
	/// </summary>
	public void InitStartPopup(int _nAdventureIndex)
	{
		m_bStart = true;

		m_adventureInfo = FMAdventureData.GetAdventureInfoByAdvIndex(_nAdventureIndex);

		StartCoroutine(CreateChessMan(false));
		CharacterAnim.SetTrigger("start");
		for (int i = 0; i < m_characterAnimList.Count; i++)
		{
			m_characterAnimList[i].SetTrigger("start01");
		}
		for (int i = 0; i < GroundAnimList.Count; i++)
		{
			GroundAnimList[i].enabled = false;
		}

		Title.text = string.Format("{0}", m_adventureInfo.Title);
		// Only the first user entry is read; its success percentage goes into the
		// adventure_success format.
		SuccessRate.text = string.Format(MBText.adventure_success, m_adventureInfo.UserInfoList[0].SuccessPct);

		TimeSpan timeSpan = m_adventureInfo.FinishedTime;
		// Days are folded into hours. For example, 1 day 2 h 30 min gives 26 h and 30 min and uses
		// the hour-minute format, while 0 h 0 min leaves the label empty. Seconds do not affect
		// the text.
		int nHour = timeSpan.Days * 24 + timeSpan.Hours;
		int nMin = timeSpan.Minutes;
		int nSec = timeSpan.Seconds;

		StringBuilder builder = new StringBuilder();

		if (nHour > 0 && nMin == 0) builder.AppendFormat(MBText.adventure_start_time_h, nHour);
		else if (nHour > 0 && nMin > 0) builder.AppendFormat(MBText.adventure_start_time_hm, nHour, nMin);
		else if (nMin > 0) builder.AppendFormat(MBText.adventure_start_time_m, nMin);

		RemainTime.text = builder.ToString();
	}
	public void InitRewardPopup(int _nAdventureIndex,JSONNode _rewardJson)
	{
		m_rewardJson = _rewardJson;

		m_bStart = false;

		// Rewards come from the adventure data and not from _rewardJson; the JSON is only used for
		// the achievement ticker on success.
		m_adventureInfo = FMAdventureData.GetAdventureInfoByAdvIndex(_nAdventureIndex);

		m_showReward = m_adventureInfo.ShowingRewardDic;

		StartCoroutine(CreateChessMan(false));
		CharacterAnim.SetTrigger("result");
		MBSoundManager.Instance().PlayOneEffect("travel_wait", false, null, 1.0f);

		Title.text = string.Format("{0}", m_adventureInfo.Title);

		m_bSuccess = m_adventureInfo.State == ADVENTURE_STATE.ENDED_REWARD_COMP_SUCCESS;

		int nIndex = 0;
		// Rewards beyond the number of cells in RewardList are skipped, and cells beyond the
		// number of rewards keep their current active state.
		foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> kvp in m_showReward)
		{
			if (nIndex < RewardList.Count)
			{
				RewardList[nIndex].gameObject.SetActive(true);
				RewardList[nIndex].InitAdventureRewardItem(kvp.Key, kvp.Value);
				nIndex++;
			}
		}

		RewardGrid.Reposition();
	}

	/// <summary>
	/// With _bDebug false, one chessman is spawned per character index of the first user entry,
	/// into the slot with the same index; with true, the first two inventory characters are used.
	/// Each load callback disables the MBChessMan component and collects its Animator.
	/// </summary>
	private IEnumerator CreateChessMan(bool _bDebug = false)
	{
		if (_bDebug == false)
		{
			int index = 0;
			while (index < m_adventureInfo.UserInfoList[0].CharacterIndexList.Count)
			{
				CharParentList[index].gameObject.SetActive(true);

				MBCharacterData data = MBUserInfo.Instance.GetCharacterData(m_adventureInfo.UserInfoList[0].CharacterIndexList[index]);

				StartCoroutine(MBUtil.LoadChessmanObject(data, CharParentList[index].gameObject,  delegate(MBChessMan chessMan)
				{
					chessMan.enabled = false;

					m_characterAnimList.Add(chessMan.gameObject.GetComponent<Animator>());
					if (!m_bStart)
					{
						// In result mode nothing else sets run01, so each character starts running
						// as soon as it loads; in start mode CoStart sets it later.
						m_characterAnimList[m_characterAnimList.Count - 1].SetTrigger("run01");
					}
				}, false));
				m_characterDataList.Add(data);
				index++;
			}
			// The grid lays the slots out first, and the tilt and lift below are applied after the
			// frame wait.
			CharacterGrid.Reposition();
			
			/** 캐릭터 생성후 배치할때 한프레임 소요가 됨. */
			yield return new WaitForEndOfFrame();
			
			// One character is lifted to y 16. Two are tilted +5 and -5 degrees on z. For three,
			// the outer slots are tilted +14 and -14 and the middle one is lifted to y 16. Other
			// counts keep the grid layout.
			if (m_adventureInfo.UserInfoList[0].CharacterIndexList.Count == 1)
			{
				CharParentList[0].transform.localPosition = new Vector3(0.0f, 16.0f);
			}
			else if (m_adventureInfo.UserInfoList[0].CharacterIndexList.Count == 2)
			{
				for (int i = 0; i < 2; i++)
				{
					Vector3 selfEuler = CharParentList[i].transform.localEulerAngles;
					if (i == 0)
					{
						CharParentList[i].transform.localEulerAngles = new Vector3(selfEuler.x, selfEuler.y, 5.0f);
					}
					else if (i == 1)
					{
						CharParentList[i].transform.localEulerAngles = new Vector3(selfEuler.x, selfEuler.y, -5.0f);
					}
				}

			}
			else if (m_adventureInfo.UserInfoList[0].CharacterIndexList.Count == 3)
			{
				for (int i = 0; i < 3; i++)
				{
					Vector3 selfEuler = CharParentList[i].transform.localEulerAngles;
					if (i == 0)
					{
						CharParentList[i].transform.localEulerAngles = new Vector3(selfEuler.x, selfEuler.y, 14.0f);
					}
					else if (i == 1)
					{
						CharParentList[i].transform.localPosition = new Vector3(0.0f, 16.0f);
					}
					else if (i == 2)
					{
						CharParentList[i].transform.localEulerAngles = new Vector3(selfEuler.x, selfEuler.y, -14.0f);
					}
				}
			}
		}
		else
		{
			int index = 0;
			while (index < 2)
			{
				CharParentList[index].gameObject.SetActive(true);

				MBCharacterData data = MBUserInfo.Instance.GetCharacterData(MBUserInfo.Instance.listCharacter[index].m_i64InvenId);

				StartCoroutine(MBUtil.LoadChessmanObject(data, CharParentList[index].gameObject, delegate(MBChessMan chessMan)
				{
					chessMan.enabled = false;
					m_characterAnimList.Add(chessMan.gameObject.GetComponent<Animator>());
					if (!m_bStart)
					{
						m_characterAnimList[m_characterAnimList.Count - 1].SetTrigger("run01");
					}
				}, false));
				index++;
			}
			CharacterGrid.Reposition();

			/** 캐릭터 생성후 배치할때 한프레임 소요가 됨. */
			yield return new WaitForEndOfFrame();

			{
				// The debug layout uses the three-character pattern on two slots: slot 0 is tilted
				// 14 degrees on z and slot 1 is lifted to y 16.
				for (int i = 0; i < 2; i++)
				{
					Vector3 selfEuler = CharParentList[i].transform.localEulerAngles;
					if (i == 0)
					{
						CharParentList[i].transform.localEulerAngles = new Vector3(selfEuler.x, selfEuler.y, 14.0f);
					}
					else if (i == 1)
					{
						CharParentList[i].transform.localPosition = new Vector3(0.0f, 16.0f);
					}
					else if (i == 2)
					{
						CharParentList[i].transform.localEulerAngles = new Vector3(selfEuler.x, selfEuler.y, -14.0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Freezes the shared start animation. CoStart then shows the ready title and starts the run
	/// 0.3 s later.
	/// </summary>
	public void StopCharStartAnim()
	{
		CharacterAnim.enabled = false;
		StartCoroutine(CoStart(0.3f));
	}
	public void StopGroundAnim()
	{
		// Does nothing in start mode. In result mode it stops the ground, shows the outcome,
		// starts the pose loop and allows closing after one second.
		if (!m_bStart)
		{
			for (int i = 0; i < GroundAnimList.Count; i++)
			{
				GroundAnimList[i].enabled = false;
			}

			MBSoundManager.Instance().PlayOneEffect(m_bSuccess ? "travel_success" : "travel_fail", false, null, 1.0f);
			SuccessTitleObj.SetActive(m_bSuccess);
			FailTitleObj.SetActive(!m_bSuccess);

			StartCoroutine(CoSetLoop(true));
			StartCoroutine(CoDelayCloseRelease());			

			if (m_bSuccess)
			{
				// The achievement ticker reads the JSON passed to InitRewardPopup, and only on
				// success.
				MBNetworkHTTP.Instance().ParseAchievementTicker(m_rewardJson);
			}
		}
	}

	public void OnClickClose()
	{
		string popupname = MBResConst.UI_POPUP_PATH + "Popup_Adventure";
		FMAdventurePopup targetPopup = MBUIStateManager.Instance.GetLoadedPopup(popupname) as FMAdventurePopup;
		// The result is used without a null check, so the adventure popup must still be loaded
		// when this one closes.
		targetPopup.ListControl.RefreshList();
		// Only diamond, gold and in-game money are credited to local balances; other keys are
		// skipped, and only the in-game money case refreshes the top bar.
		foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> kvp in m_showReward)
		{
			switch(kvp.Key)
			{
				case MB_SHOP_TYPE_ITEM.DIAMOND:
					MBUserInfo.Instance.nDiamond.Val += kvp.Value;
					break;

				case MB_SHOP_TYPE_ITEM.GOLD:
					MBUserInfo.Instance.nGold.Val += kvp.Value;
					break;

				case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
					MBUserInfo.Instance.dGame_Money += kvp.Value;
					MBTopInfomation.Instance.UpdateUI();
					break;
			}
		}

		Scene010MainMenu scene010 = MBUtil.GetScene010MainMenu();

		// Only a result popup decrements the main menu's rewardable count, and only when that
		// scene is found.
		if (scene010 != null && m_bStart == false)
		{
			scene010.BottomBtnGroup.DecreaseAdventureRewardableCount();
		}

		MBSoundManager.Instance().StopOneShot();
		CloseStart();
	}

	public override void OnClickedBackKey()
	{
		if (false == m_bClosable)
			return;

		OnClickClose();
	}

	private IEnumerator CoStart(float _fLength)
	{
		ReadyTitleObj.SetActive(true);
		yield return new WaitForSeconds(_fLength);

		MBSoundManager.Instance().PlayOneEffect("travel_start", false, null, 1.0f);
		MBSoundManager.Instance().PlayOneEffect("travel_start_run", false, null, 1.0f);

		for (int i = 0; i < m_characterAnimList.Count; i++)
		{
			m_characterAnimList[i].SetTrigger("run01");
		}
		for (int i = 0; i < GroundAnimList.Count; i++)
		{
			GroundAnimList[i].enabled = true;
		}

		// The characters run for 1.8 s before the timer bar and confirm button are activated.
		StartCoroutine(CoStartComplete(1.8f));
	}

	private IEnumerator CoStartComplete(float _fRunTime)
	{
		yield return new WaitForSeconds(_fRunTime);

		RemainTimeProg.gameObject.SetActive(true);
		ReadyConfirmButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// With _bInit true the pose trigger is set before the 0.5 s wait, and otherwise after it. It
	/// then polls each frame, counting animators at or past 0.9 normalized time on layer 0. Once
	/// the count reaches the number of animators, it restarts itself with false and ends, so the
	/// pose repeats.
	/// </summary>
	private IEnumerator CoSetLoop(bool _bInit)
	{
		if (_bInit)
		{
			string loopString = m_bSuccess ? "success01" : "fail01";

			for (int i = 0; i < m_characterAnimList.Count; i++)
			{
				MBInfoCharacterData invenCharData = MBUserInfo.Instance.GetCharInfoByInvenId(m_adventureInfo.UserInfoList[0].CharacterIndexList[i]);
				// Characters of the MISTERRED variety get success02 in place of success01, found
				// through the same index into m_characterDataList.
				if (loopString.Equals("success01") && m_characterDataList[i].m_nVariety == (int)MB_VARIETY.MISTERRED) loopString = "success02";
				m_characterAnimList[i].SetTrigger(loopString);
			}
		}

		yield return new WaitForSeconds(0.5f);

		if (!_bInit)
		{
			string loopString = m_bSuccess ? "success01" : "fail01";

			for (int i = 0; i < m_characterAnimList.Count; i++)
			{
				MBInfoCharacterData invenCharData = MBUserInfo.Instance.GetCharInfoByInvenId(m_adventureInfo.UserInfoList[0].CharacterIndexList[i]);
				if (loopString.Equals("success01") && m_characterDataList[i].m_nVariety == (int)MB_VARIETY.MISTERRED) loopString = "success02";
				m_characterAnimList[i].SetTrigger(loopString);
			}
		}

		int nCount = 0;
		while( true )
		{
			for (int i = 0; i < m_characterAnimList.Count; i++)
			{
				if (m_characterAnimList[i].GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f)
				{
					nCount++;
					if (nCount == m_characterAnimList.Count)
					{
						StartCoroutine(CoSetLoop(false));
						yield break;
					}
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Keeps the back key from closing the result popup for one second after the outcome appears.
	/// </summary>
	IEnumerator CoDelayCloseRelease()
	{
		yield return new WaitForSeconds(1.0f);
		m_bClosable = true;
	}
}
