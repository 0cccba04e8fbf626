/*
 * Fills one ranking-board row from a friend record: the nickname, a score label chosen by how long
 * ago the friend last logged in, and a profile picture fetched through the ImageDownloader on the
 * same GameObject.
 */
using UnityEngine;

public class FMRankUserInfo : MonoBehaviour 
{
	public UILabel 	NickName;
	public UILabel 	Score;
	public UITexture 	Profile;


	public FMRankUserInfo()
	{
		
	}

	public void InitRankUser(MBFriendInfo _friendInfo)
	{
		NickName.text = _friendInfo.socialInfo.NickName;

		//랭킹점수
		if(string.IsNullOrEmpty(_friendInfo.strLastLoginTime))
		{
			Score.text = MBText.rankingboard_rank_No_score_text_4week;
		}
		else
		{
			// strLastLoginTime must be a base-10 integer in the units of ConvertDateToUnixTime_hh,
			// since Convert.ToInt64 throws on other text.
			long l_preTime = System.Convert.ToInt64(_friendInfo.strLastLoginTime);
			long l_curTime = MBUtil.ConvertDateToUnixTime_hh(System.DateTime.UtcNow);

			// 4 weeks
			if(l_curTime - l_preTime > 168 * 4)
			{
				Score.text = MBText.rankingboard_rank_No_score_text_4week;
			}
			// 3 weeks
			else if(l_curTime - l_preTime > 168 * 3)
			{
				Score.text = MBText.rankingboard_rank_No_score_text_3week;
			}
			// 2 weeks
			else if(l_curTime - l_preTime > 168 * 2)
			{
				Score.text = MBText.rankingboard_rank_No_score_text_2week;
			}
			else if(l_curTime - l_preTime > 168)
			{
				Score.text = MBText.rankingboard_rank_No_score_text;
			}
		}

		// profile
		string	l_profileUrl = _friendInfo.ProfileURL;
		if(!string.IsNullOrEmpty(l_profileUrl))
		{
			gameObject.GetComponent<ImageDownloader>().RequestProfileFromURLOrCache(Profile, 128, 128, TextureFormat.RGB565, l_profileUrl, null, true);
		}
	}

}
