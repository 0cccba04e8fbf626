/*
 * Matching popup that shows either a connecting panel or a searching panel. SetState stores the
 * state, and SetStateAction hides both panels before showing the one for that state. Entering
 * Search also starts UpdateTime, which updates the elapsed-wait label every half second while
 * bStartTime is true; StopCorutin stops the last coroutine started. SetEstimatedTime switches to
 * Search and shows the estimate. The back key does nothing, and the X button sends a competition
 * cancel over TCP.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

public class FMCompetitionMatch : MBBasicBtn1Popup
{
	public enum FM_NetWorkState
	{
		None = 0,
		Connect = 1,
		Search = 2,
	}

	public GameObject m_objConnect;
	public GameObject m_objSearch;

	public UILabel m_labelStartTime;
	public UILabel m_labelEstimatedTime;

	public FM_NetWorkState eState;

	public GameObject m_objBlack;

	Coroutine coSearch;

	bool bStartTime;

	int nStartTime;
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CompetitionMatch");

	public override void OnClickedBackKey()
	{

	}

	/// <summary>
	/// Splits seconds into minutes and seconds and zero-pads each to two digits: 125 gives 02 : 05.
	/// Minutes are not capped, so 6000 gives 100 : 00.
	/// </summary>
	public string GetTimeToString(int _sec)
	{
		string str = "00:00";

		int sec = _sec / 60;
		int hsec = _sec % 60;

		string str1 = string.Empty;

		if(sec > 9)
			str1 = sec.ToString();
		else
			str1 = string.Format("0{0}",sec.ToString());

		string str0 = string.Empty;

		if(hsec > 9)
			str0 = hsec.ToString();
		else
			str0 = string.Format("0{0}",hsec.ToString());

		str = string.Format ("{0} : {1}" , str1 , str0);

		return str;
	}

	public void Init()
	{

		if(m_objConnect != null)
			m_objConnect.SetActive(false);
		if(m_objSearch != null)
			m_objSearch.SetActive(false);
		if(m_labelStartTime != null)
			m_labelStartTime.gameObject.SetActive(false);
		if(m_labelEstimatedTime != null)
			m_labelEstimatedTime.gameObject.SetActive(false);
		if(m_objBlack != null)
			m_objBlack.SetActive(false);
	}

	public void StopCorutin()
	{
		if (coSearch != null)
			StopCoroutine (coSearch);
	}

	public void SetEstimatedTime(int _sec)
	{
		SetState (FM_NetWorkState.Search);

		if (m_labelEstimatedTime != null)
		{
			m_labelEstimatedTime.gameObject.SetActive(true);
			if (m_labelEstimatedTime != null)
			{
				m_labelEstimatedTime.text = string.Format(MBText.competition_matching_time_text2, GetTimeToString(_sec));
			}
		}
	}

	IEnumerator UpdateTime()
	{
		// Elapsed time is measured from wall-clock Unix timestamps and truncated to whole seconds,
		// so it does not depend on how often the coroutine wakes.
		double Orisec = MBUtil.ConvertToUnixTimestamp (DateTime.Now);
		double PassSec = Orisec;
		while (bStartTime) 
		{
			yield return new WaitForSeconds (0.5f);

			PassSec = MBUtil.ConvertToUnixTimestamp (DateTime.Now);
			nStartTime = (int)(PassSec - Orisec);

			if (m_labelStartTime != null) {
				m_labelStartTime.text = string.Format (MBText.competition_matching_time_text1, GetTimeToString (nStartTime));
			}
		}
	}

	public void OnclickedXBtn()
	{
		Debug.Log1 ("OnclickedXBtn");

		MBNetworkTCP.SendCompetitonCancel();
	}

	public void SetState(FM_NetWorkState _state)
	{
		eState = _state;

		SetStateAction ();
	}

	public void SetStateAction()
	{
		if(m_objConnect != null)
			m_objConnect.SetActive(false);
		if(m_objSearch != null)
			m_objSearch.SetActive(false);
		switch(eState)
		{
		case FM_NetWorkState.None:
			break;

		case FM_NetWorkState.Connect:
			if(m_objConnect != null)
				m_objConnect.SetActive(true);
			break;

		case FM_NetWorkState.Search:
			if(m_objSearch != null)
				m_objSearch.SetActive(true);

			bStartTime = true;

			if (m_labelStartTime != null)
			{
				m_labelStartTime.gameObject.SetActive(true);
			}

			// Starts the coroutine by name; coSearch holds only the coroutine from the most recent
			// entry into Search.
			coSearch = StartCoroutine ("UpdateTime");

			break;
		}
	}
}
