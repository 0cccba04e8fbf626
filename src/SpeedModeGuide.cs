/*
 * Paged speed-mode tutorial popup: SetPage shows one page of m_pageList, updates the "n/total"
 * label and hides the arrow at either end. Opening it stores a per-user PlayerPrefs flag, and
 * IsPossibleOpen reads that flag so the guide is offered only until it has been shown once. In
 * auto mode the close button starts hidden and appears 1.5 seconds after the last page is reached;
 * the back key closes only while it is active.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SpeedModeGuide : MBPopupLayer
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Tutorial_Speed";

	public const string SaveDataName = "speedModeGuideViewCnt";

	public GameObject m_closeBT;
	public GameObject m_neverShowBT;

	private int m_page = 0;

	public List<GameObject> m_pageList = new List<GameObject>();

	public UILabel m_pageLabel;

	public GameObject m_left_arrow;

	public GameObject m_right_arrow;

	public bool m_isAuto;

	protected override void Start()
	{
		this.m_closeBT.SetActive(!this.m_isAuto);
		this.m_neverShowBT.SetActive(false);

		this.SetPage(0);

		// Written on open, not on close, so IsPossibleOpen returns false from then on even if the
		// guide is left early.
		PlayerPrefs.SetInt(MBSettingData.GetStringWithUID(SaveDataName), 1);
	}

	public void OnClickedPrePage()
	{
		if (this.m_page <= 0)
		{
			return;
		}

		--this.m_page;
		this.SetPage(this.m_page);
	}

	public override void OnClickedBackKey()
	{
		if (this.m_closeBT.activeInHierarchy == true)
		{
			this.CloseStart();
		}
	}

	public void OnClickedNextPage()
	{
		if (this.m_page >= this.m_pageList.Count - 1)
		{
			return;
		}

		++this.m_page;
		this.SetPage(this.m_page);
	}
	
	private void SetPage(int page)
	{
		for (int i = 0; i < this.m_pageList.Count; ++i)
		{
			this.m_pageList[i].SetActive(false);
		}

		this.m_pageList[page].SetActive(true);

		// Example: with 3 pages, page 0 shows "1/3"; page 2 shows "3/3" and hides the right arrow.
		this.m_pageLabel.text = string.Format("{0}/{1}", page + 1, this.m_pageList.Count);
		
		if (page + 1 == this.m_pageList.Count && this.m_closeBT.activeInHierarchy == false
			&& this.m_isAuto == true)
		{
			this.StartCoroutine(this.ShowCloseAndNeverBT());
		}

		this.m_left_arrow.SetActive(page != 0);
		this.m_right_arrow.SetActive(page != this.m_pageList.Count - 1);
	}

	IEnumerator ShowCloseAndNeverBT()
	{
		yield return new WaitForSeconds(1.5f);

		this.m_closeBT.SetActive(true);
	}


	public static bool IsPossibleOpen()
	{
		int data = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID(SaveDataName), 0);

		if (data != 0)
		{
			return false;
		}

		return true;
	}
}
