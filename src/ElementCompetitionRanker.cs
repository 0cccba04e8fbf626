/*
 * Fills one leaderboard row with the rank, a medal icon for the top three, the nickname, the
 * points and a win rate computed from win and defeat counts that arrive as strings.
 */
using System;
using UnityEngine;

public class ElementCompetitionRanker : MonoBehaviour
{
	public UILabel no;

	public UISprite no_icon;

	public UILabel name;

	public UILabel score;

	public UILabel win_rate;

	public void SetData(long ranking, string nickname, string point, string win, string defeat)
	{
		MBUtil.SetTextLabel(this.no.gameObject, ranking.ToString());
		// Only ranks 1 to 3 get a medal. The {0:00} format pads the rank to two digits, so rank 2
		// uses sprite icon_medal_02.
		if (ranking > 0L && ranking <= 3L)
		{
			this.no_icon.gameObject.SetActive(true);
			this.no_icon.spriteName = string.Format("icon_medal_{0:00}", ranking);
		}
		else
		{
			this.no_icon.gameObject.SetActive(false);
		}
		MBUtil.SetTextLabel(this.name.gameObject, nickname);
		MBUtil.SetTextLabel(this.score.gameObject, string.Format(MBText.competition_winpoint, point));
		// The counts are parsed from text. When no games have been played the rate is shown as 0
		// rather than dividing by zero.
		float num = Convert.ToSingle(win) + Convert.ToSingle(defeat);
		if (num <= 0f)
		{
			MBUtil.SetTextLabel(this.win_rate.gameObject, string.Format(MBText.competition_ranking_info3, 0, win, defeat));
		}
		else
		{
			// For example, win 3 and defeat 1 give num 4 and a ratio of 0.75, which is displayed
			// as 75.
			float num2 = Convert.ToSingle(win) / num;
			// A ratio outside 0 to 1, such as one caused by negative counts, blanks the label.
			if (num2 < 0f || num2 > 1f)
			{
				this.win_rate.text = string.Empty;
			}
			else
			{
				MBUtil.SetTextLabel(this.win_rate.gameObject, string.Format(MBText.competition_ranking_info3, new object[]
				{
					num2 * 100f,
					win,
					defeat
				}));
			}
		}
	}
}
