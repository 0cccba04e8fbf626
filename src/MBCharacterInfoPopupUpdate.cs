/*
 * Shows a paged popup of card experience results collected in a static list: static methods record
 * each card's level and exp before and after a change, or mark newly gained cards. SetPage(0)
 * computes the last page index and starts a coroutine that animates up to five card frames per
 * page into a centered row. OK advances one page at a time, and on the last page it closes the
 * popup. While cards animate, the OK button is hidden and clicks are ignored. Close waits three
 * seconds, then for the animation to finish, before pressing OK itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBCharacterInfoPopupUpdate : MBPopupLayer
{
	/// <summary>
	/// One card's result: level and exp before (ExLv, ExExp) and after (Lv, Exp), plus whether the
	/// card is newly gained.
	/// </summary>
	public class ExData
	{
		private long m_invenID;
		private int m_exLv;
		private int m_exExp;
		private int m_Lv;
		private int m_Exp;
		private bool m_isNew;

		public ExData()
		{
			m_invenID = 0;
			m_exLv = 0;
			m_exExp = 0;
			m_Lv = 0;
			m_Exp = 0;
			m_isNew = false;
		}

		public ExData(long invenID, int exLv, int exExp, int lv, int exp, bool isNew = false)
		{
			m_invenID = invenID;
			m_exLv = exLv;
			m_exExp = exExp;
			m_Lv = lv;
			m_Exp = exp;
			m_isNew = isNew;
		}

		public long InvenID
		{
			get { return m_invenID; }
		}

		public int ExLv
		{
			get { return m_exLv; }
		}

		public int ExExp
		{
			get { return m_exExp; }
		}

		public int Lv
		{
			get { return m_Lv; }
		}

		public int Exp
		{
			get { return m_Exp; }
		}

		public bool IsNew
		{
			get { return m_isNew; }
		}

		/// <summary>
		/// Replaces only the after values and clears IsNew, keeping the before values from the
		/// first record.
		/// </summary>
		public void SetData(int lv, int exp)
		{
			m_Lv = lv;
			m_Exp = exp;
			m_isNew = false;
		}
	}

	const int CARDCOUNTINPAGE = 5;
	const float DELAYTIME = 3f; //페이지 전환할때의 딜레이

	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CharInfo_Update");
	public GameObject objLevelUpEffect;
	public UILabel labelName;
	public Camera uiCamera;

	public Camera mainmenuTopCamera;

	public GameObject objInfoFrame;

	List<MBCardFrameOnUI> m_FrameList = new List<MBCardFrameOnUI>();

	public GameObject m_OKBT;
	public UILabel m_OKBTLabel;
	public UILabel m_OKBTPageLabel;
	private int m_Page;
	private int m_PageCnt;
	private bool m_IsCardAni;
	private bool m_IsCharacterAni;

	/// <summary>
	/// Static, so entries build up across popup instances until ClearData empties them.
	/// </summary>
	static List<ExData> mExInfo = new List<ExData>();

	/// <summary>
	/// Reset to -1 by SetPage on every page change.
	/// </summary>
	public static int curXPSoundCnt = 0;
	public static int curLvUpSoundCnt = 0;

	public override void CloseStart()
	{
		base.CloseStart();
	}

	public override void HidePopup()
	{
		base.HidePopup();
	}

	public void OnClickedClose()
	{
		CloseStart();
	}

	/// <summary>
	/// The callback runs only when the popup is not on its last page; OnClickedOK then advances or
	/// closes.
	/// </summary>
	public IEnumerator Close(System.Action callback)
	{
		yield return new WaitForSeconds(3);
		while (IsAni())
		{
			yield return null;
		}
        if (!(m_PageCnt == m_Page))
        {
            callback();
        }
		OnClickedOK();
        
	}

    private bool IsAni()
    {
        return m_IsCharacterAni || m_IsCardAni;
    }

	public void OnClickedOK()
	{
		if (IsAni())
			return;

		// m_PageCnt holds the last zero-based page index, not a page count.
		if (m_PageCnt == m_Page)
		{
			CloseStart();
			if (MBTutorialManager.Instance().IsIngameTutorial == true)
				MBGamePlayManager.Instance().SetNextTutorialIndex(0);
		}
		else
		{
			for (int i = 0; i < m_FrameList.Count; ++i)
				m_FrameList[i].gameObject.transform.localScale = Vector3.zero;
			SetPage(m_Page + 1);
		}
	}

	public void SetPage(int page)
	{
		if (page == 0)
		{
            m_objRoot.transform.localPosition = new Vector3(0, -60, 0);
			if (mExInfo.Count == 0)
			{
				m_PageCnt = 0;
			}
			else
			{
				// Example: 5 entries give 5/5 = 1, minus 1 for the exact multiple = 0; 6 entries
				// give 1; 10 give 1; 11 give 2.
				m_PageCnt = mExInfo.Count / CARDCOUNTINPAGE;
                if (mExInfo.Count % CARDCOUNTINPAGE == 0)
                    m_PageCnt--;
			}
		}

		if (m_PageCnt == page)
		{//마지막 페이지일때 확인버튼을 닫기버튼으로 출력한다.
			m_OKBTLabel.text = MBText.ingame_ok;
			m_OKBTPageLabel.text = string.Empty;
			m_OKBTLabel.transform.localPosition = new Vector3(80f, m_OKBTLabel.transform.localPosition.y);
			m_OKBTLabel.alignment = NGUIText.Alignment.Center;
		}
		else
		{
			m_OKBTLabel.text = "다음";
			m_OKBTPageLabel.text = "(" + (page + 1) + "/" + (m_PageCnt + 1) + ")";
			m_OKBTLabel.transform.localPosition = new Vector3(30f, m_OKBTLabel.transform.localPosition.y);
			m_OKBTLabel.alignment = NGUIText.Alignment.Right;
		}
		m_Page = page;
		curXPSoundCnt = -1;
		curLvUpSoundCnt = -1;

		StartCoroutine(SetCard(page));

		// With no entries the button shows at once. Otherwise it stays hidden, and m_IsCardAni
		// stays true, until SetCard finishes.
		SetClickOKBT((mExInfo.Count == 0));
	}

	void SetClickOKBT(bool value)
	{
		m_OKBT.SetActive(value);
		// The button is visible exactly when the card animation flag is off.
		m_IsCardAni = value ? false : true;
	}

	IEnumerator SetCard(int page)
	{
		yield return new WaitForSeconds(0.6f);
		
		int nDisplayCardIndex = 0;

		m_IsCardAni = true;
		List<MBCardFrame2> cardFrames = new List<MBCardFrame2>();
		// Entries whose card is missing from the inventory are skipped without using a slot, so a
		// page can draw from later entries. The page start index does not account for these skips.
		for (
			int i = GetStartCardCnt(page);
			i < mExInfo.Count && nDisplayCardIndex < CARDCOUNTINPAGE;
			++i)
		{
			MBInfoCard cardInfo = MBUserInfo.Instance.GetCardInfoByInvenId(mExInfo[i].InvenID);
			if (cardInfo == null) continue;

			yield return new WaitForSeconds(0.1f);

			MBCardFrameOnUI frame;
			// Frames are created only when the page needs more than exist, and are reused
			// afterwards. OnClickedOK scales them to zero before the next page.
			if (nDisplayCardIndex >= m_FrameList.Count)
			{
				GameObject obj = MBUtil.LoadCardPrefab<MBCardFrameOnUI> ( objInfoFrame, false ,0,0);
				frame = obj.GetComponent<MBCardFrameOnUI> ();
				m_FrameList.Add(frame);
			}
			else frame = m_FrameList[nDisplayCardIndex];

			if (frame != null)
			{
				cardInfo.isNewTag = mExInfo[i].IsNew;
				frame.SetCard(cardInfo, 510, true, MBCardFrame2.eFrameType.Normal, false, 1);
			}

			frame.transform.localPosition = new Vector3(3420,-2499);
			frame.transform.localScale = Vector3.zero;
			frame.SetExpBar(mExInfo[i].ExExp);

			// Centers the row: with 3 cards the slots land at 1332-1140+760*slot, i.e. x = 192,
			// 952 and 1712.
			var nCurrentCardCount = Mathf.Min(mExInfo.Count - GetStartCardCnt(page), CARDCOUNTINPAGE);

			Vector3 startPos = new Vector3(1332-nCurrentCardCount*380 + 760*(nDisplayCardIndex % CARDCOUNTINPAGE), -164);

			iTween.ScaleTo(frame.gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1f), "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f));
			iTween.MoveTo(frame.gameObject, iTween.Hash("position", startPos, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", 0.2f));

			cardFrames.Add(frame);

			nDisplayCardIndex++;
		}

		yield return new WaitForSeconds(0.3f);

		yield return new WaitForSeconds(2.7f);
		SetClickOKBT(true);
	}

	int GetStartCardCnt(int page)
	{
		// Equals page * CARDCOUNTINPAGE, e.g. page 2 starts at entry 10.
		return page == 0 ? 0 : page * CARDCOUNTINPAGE;
	}

	/// <summary>
	/// Lowers alpha by 0.02 per frame, clamped at zero, so a fully opaque label fades in about 50
	/// frames.
	/// </summary>
	IEnumerator SetAlphaZero(UILabel label)
	{
		while (true)
		{
			yield return null;
			Color labelColor = label.color;
			labelColor.a -= 0.02f;
			if (labelColor.a < 0)
				labelColor.a = 0;
			label.color = labelColor;
			if (labelColor.a <= 0)
				break;
		}
	}

	public static void ClearData()
	{
		mExInfo.Clear();
	}

	public static int GetCountExInfo()
	{
		return mExInfo.Count;
	}

	public static void SetAddUpdateData(MBInfoCard exCardInfo, MBInfoCard cardInfo, int addPoint)
	{
		// Nothing is recorded when either card is null or no points were added. An existing entry
		// for the same inventory id only gets new after values.
		if (exCardInfo == null || cardInfo == null) return;

		if (addPoint == 0) return;

		for(int i = 0; i < mExInfo.Count; ++i)
		{
			if( mExInfo[i].InvenID == cardInfo.m_i64InvenId) {
				mExInfo[i].SetData(cardInfo.m_nLevel, cardInfo.m_nExp);
				return;
			}
		}
		mExInfo.Add(new ExData(cardInfo.m_i64InvenId, exCardInfo.m_nLevel, exCardInfo.m_nExp, cardInfo.m_nLevel, cardInfo.m_nExp, false));
	}

	public static void ExInfoAdd(MBInfoCard cardInfo)
	{
		// Appends with zero before values and IsNew set, without checking for an existing entry
		// with the same inventory id.
		mExInfo.Add(new ExData(cardInfo.m_i64InvenId, 0, 0, cardInfo.m_nLevel, cardInfo.m_nExp, true));
	}
}
