/*
 * Shows a paged guide whose page count is the number of sprites in the Guide atlas, cycles through
 * those pages with wrap-around, and runs a caller-supplied callback once when the popup closes.
 */
using UnityEngine;

public class FMSeasonGuidePopup : MBPopupLayer
{
	[Header("FMSeasonGuidePopup")]
	public UILabel	PageCount;
	public UISprite	Guide;

	private System.Action m_endAction;
	private int m_nCurrentCount = 1;
	private int m_nLastPage = 0;

	public void InitSeasonGuide(System.Action _endAction)
	{
		m_nLastPage = Guide.atlas.spriteList.Count;
		PageCount.text = string.Format("{0}/{1}", m_nCurrentCount, m_nLastPage);
		Guide.spriteName = string.Format("img_guide_0{0}", m_nCurrentCount);

		m_endAction = _endAction;
	}

	public void OnClickPrePage()
	{
		m_nCurrentCount--;
		// Stepping back from page 1 wraps to the last page.
		if(m_nCurrentCount == 0)
		{
			m_nCurrentCount = m_nLastPage;
		}

		PageCount.text = string.Format("{0}/{1}", m_nCurrentCount, m_nLastPage);
		Guide.spriteName = string.Format("img_guide_0{0}", m_nCurrentCount);
	}

	public void OnClickNextPage()
	{
		m_nCurrentCount++;
		// Going past the last page wraps to page 1; with 5 sprites, page 5 becomes 6 and is reset
		// to 1.
		if(m_nCurrentCount == m_nLastPage + 1)
		{
			m_nCurrentCount = 1;
		}

		PageCount.text = string.Format("{0}/{1}", m_nCurrentCount, m_nLastPage);
		Guide.spriteName = string.Format("img_guide_0{0}", m_nCurrentCount);
	}
	
	public override void OnClickedBackKey()
	{
		// The action is cleared after it runs, so the OnClickClose call below does not invoke it a
		// second time.
		if(m_endAction != null)
		{
			m_endAction();
			m_endAction = null;
		}
		
		OnClickClose();
	}

	public void OnClickClose()
	{
		if(m_endAction != null)
		{
			m_endAction();
			m_endAction = null;
		}

		CloseStart();
	}
}
