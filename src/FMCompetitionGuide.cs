/*
 * Tutorial popup that pages through m_pageList one object at a time. Start marks the guide as seen
 * for the current user in PlayerPrefs, so IsPossibleOpen returns false from then on. In auto mode
 * the close button starts hidden and appears 1.5 seconds after the last page is reached; the back
 * key closes the popup only while that button is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FMCompetitionGuide : MBPopupLayer 
{
	public const string SaveDataName = "competitionGuideViewCnt"; 
	public static string StateName = MBResConst.UI_POPUP_PATH +  "Tutorial_Competition";

	int m_page;

	public GameObject m_closeBT;

	public GameObject m_neverShowBT;

	public UILabel m_pageLabel;

	public GameObject m_left_arrow;

	public GameObject m_right_arrow;

	public bool m_isAuto;

	public List<GameObject> m_pageList = new List<GameObject>();

	protected override void Start()
	{
		m_closeBT.SetActive(!m_isAuto);

		m_neverShowBT.SetActive(false);

		SetPage(0);

		// The seen flag is written as soon as the popup starts, not when it closes, so a player
		// who leaves early still counts as having seen it.
		PlayerPrefs.SetInt(MBSettingData.GetStringWithUID(SaveDataName),1);
		Debug.Log (string.Format ("###(1) UID:{0} Get:{1}" , MBSettingData.GetStringWithUID(SaveDataName) , PlayerPrefs.GetInt (MBSettingData.GetStringWithUID(SaveDataName) , 0)));
	}

	//이전페이지 버튼 누른 기능
	public void OnClickedPrePage()
	{
		if (m_page <= 0)
			return;

		m_page--;

		SetPage (m_page);
	}

	public override void OnClickedBackKey()
	{
		if (m_closeBT.activeInHierarchy == true)
		{
			CloseStart();
		}
	}

	public void OnClickedNextPage()
	{
		if (m_page >= m_pageList.Count - 1)
			return;

		m_page++;

		SetPage (m_page);
	}

	/// <summary>
	/// page must be a valid index into m_pageList. The label is one-based, so index 2 of five pages
	/// reads 3/5, and each arrow is hidden at its end of the list.
	/// </summary>
	void SetPage(int page)
	{
		for (int i = 0 ; i < m_pageList.Count; i++) 
		{
			m_pageList [i].SetActive (false);
		}

		m_pageList [page].SetActive (true);

		m_pageLabel.text = string.Format ("{0}/{1}", page + 1, m_pageList.Count);

		// Only auto mode with the close button still hidden starts the delayed reveal.
		if (page + 1 == m_pageList.Count && m_closeBT.activeInHierarchy == false && m_isAuto)
		{
			StartCoroutine (ShowCloseAndNeverBT());
		}

		m_left_arrow.SetActive (!(page == 0));

		m_right_arrow.SetActive(!(page == m_pageList.Count - 1));
	}

	IEnumerator ShowCloseAndNeverBT()
	{
		yield return new WaitForSeconds (1.5f);

		m_closeBT.SetActive (true);
	}


	public static bool IsPossibleOpen()
	{
		Debug.Log ( string.Format ("### UID:{0} Get:{1}" , MBSettingData.GetStringWithUID(SaveDataName) , PlayerPrefs.GetInt (MBSettingData.GetStringWithUID(SaveDataName) , 0)));

		if (PlayerPrefs.GetInt (MBSettingData.GetStringWithUID(SaveDataName) , 0) != 0)
			return false;

		return true;
	}
}
