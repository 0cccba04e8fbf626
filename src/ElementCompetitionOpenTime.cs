/*
 * Shows one row of a competition schedule: the round number and its start and end time, coloured
 * by where the row sits relative to the active round.
 */
using UnityEngine;

public class ElementCompetitionOpenTime : MonoBehaviour
{
	public GameObject m_objOn;

	public UILabel m_lbOrder;

	public UILabel m_lbTime;

	public void SetData(int On_idx, int index, string startTime, string endTime)
	{
		// index is zero-based, so row 0 is displayed as round 1.
		this.m_lbOrder.text = string.Format(MBText.competition_time_text1, index + 1);
		this.m_lbTime.text = string.Format(MBText.competition_time_text2, startTime, endTime);
		// Rows before the active round are grey, the active row is yellow with m_objOn shown, and
		// later rows are white. For example, with On_idx 2, rows 0 and 1 are grey, row 2 is
		// highlighted and row 3 is white.
		if (On_idx > index)
		{
			MBWidgetUtil.SetColor(this.m_lbOrder.gameObject, new Color(0.53333336f, 0.53333336f, 0.53333336f));
			MBWidgetUtil.SetColor(this.m_lbTime.gameObject, new Color(0.53333336f, 0.53333336f, 0.53333336f));
		}
		else if (On_idx == index)
		{
			MBWidgetUtil.SetColor(this.m_lbOrder.gameObject, new Color(1f, 0.8862745f, 0.1254902f));
			MBWidgetUtil.SetColor(this.m_lbTime.gameObject, new Color(1f, 0.8862745f, 0.1254902f));
		}
		else
		{
			MBWidgetUtil.SetColor(this.m_lbOrder.gameObject, new Color(1f, 1f, 1f));
			MBWidgetUtil.SetColor(this.m_lbTime.gameObject, new Color(1f, 1f, 1f));
		}
		this.m_objOn.SetActive(On_idx == index);
	}
}
