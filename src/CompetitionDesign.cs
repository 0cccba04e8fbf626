using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 대결(토너먼트) 디자인 데이터 (FuncCompetitionDesign).
/// The server's "retdata" fields go to the members of the same name; open_time and
/// win_streak_reward are lists keyed by idx and win_streak.
/// </summary>
public class CompetitionDesign
{
	public enum OnOffType
	{
		OFF = 0,
		ON = 1,
	}

	// 대결 오픈 시간대
	public class OpenTime
	{
		public int idx;
		public bool is_active;			// 지금 열려있는 시간대
		public string str_starttime;
		public string str_endtime;
		public double stmp_starttime;	// 시작 시각 (unix time)
		public double stmp_endtime;		// 끝나는 시각 (unix time)
	}

	// 연승 보상
	public class WinStreakReward
	{
		public int ui_item_amount;
	}

	public int status = (int)OnOffType.OFF;
	public bool is_open = false;
	public int enter_level;

	// 티켓
	public int challenge_ticket;
	public int max_ticket;
	public int game_use_ticket;

	// 전적
	public int win;
	public int defeat;
	public int win_streak;
	public int win_point;
	public int high_win_point;

	// 트로피
	public int trophy;
	public int max_trophy;
	public int basic_defeat_trophy;
	public int add_ladder_win_trophy;

	// 남은 시간(초). m_receiveTime부터 센다.
	public double open_remain_timestamp;
	public double close_remain_timestamp;
	public DateTime m_receiveTime = DateTime.MinValue;

	public Dictionary<int, OpenTime> open_time = new Dictionary<int, OpenTime>();
	public Dictionary<int, WinStreakReward> win_streak_reward = new Dictionary<int, WinStreakReward>();

	/// <summary>
	/// Takes the design data of a FuncCompetitionDesign answer; the remaining times count from now.
	/// </summary>
	public void SetData(JSONNode node)
	{
		if (node == null)
			return;

		status = node["status"].AsInt;
		enter_level = node["enter_level"].AsInt;

		challenge_ticket = node["challenge_ticket"].AsInt;
		max_ticket = node["max_ticket"].AsInt;
		game_use_ticket = node["game_use_ticket"].AsInt;

		win = node["win"].AsInt;
		defeat = node["defeat"].AsInt;
		win_streak = node["win_streak"].AsInt;
		win_point = node["win_point"].AsInt;
		high_win_point = node["high_win_point"].AsInt;

		trophy = node["trophy"].AsInt;
		max_trophy = node["max_trophy"].AsInt;
		basic_defeat_trophy = node["basic_defeat_trophy"].AsInt;
		add_ladder_win_trophy = node["add_ladder_win_trophy"].AsInt;

		open_remain_timestamp = node["open_remain_timestamp"].AsDouble;
		close_remain_timestamp = node["close_remain_timestamp"].AsDouble;
		m_receiveTime = MBUtil.ToDateTimeFromNow();

		open_time.Clear();
		JSONArray arrOpenTime = node["open_time"].AsArray;
		if (arrOpenTime != null)
		{
			for (int i = 0; i < arrOpenTime.Count; i++)
			{
				OpenTime openTime = new OpenTime();
				openTime.idx = arrOpenTime[i]["idx"].AsInt;
				openTime.is_active = arrOpenTime[i]["is_active"].AsBool;
				openTime.str_starttime = arrOpenTime[i]["str_starttime"];
				openTime.str_endtime = arrOpenTime[i]["str_endtime"];
				openTime.stmp_starttime = arrOpenTime[i]["stmp_starttime"].AsDouble;
				openTime.stmp_endtime = arrOpenTime[i]["stmp_endtime"].AsDouble;

				open_time[openTime.idx] = openTime;
			}
		}

		win_streak_reward.Clear();
		JSONArray arrReward = node["win_streak_reward"].AsArray;
		if (arrReward != null)
		{
			for (int i = 0; i < arrReward.Count; i++)
			{
				WinStreakReward reward = new WinStreakReward();
				reward.ui_item_amount = arrReward[i]["ui_item_amount"].AsInt;

				win_streak_reward[arrReward[i]["win_streak"].AsInt] = reward;
			}
		}
	}
}
