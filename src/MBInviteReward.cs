/*
 * Read-only record of one invite reward: the constructor sets every field and the properties only
 * return them. IsReward keeps the raw int it was given rather than a bool.
 */
using System;

public class MBInviteReward
{
	private int m_id;

	private int m_type;

	private int m_friend_count;

	private int m_reward_type;

	private int m_reward_amount;

	private int m_is_reward;

	public int ID
	{
		get
		{
			return m_id;
		}
	}

	public int Type
	{
		get
		{
			return m_type;
		}
	}

	public int FriendCount
	{
		get
		{
			return m_friend_count;
		}
	}

	public int RewardType
	{
		get
		{
			return m_reward_type;
		}
	}

	public int RewardAmount
	{
		get
		{
			return m_reward_amount;
		}
	}

	public int IsReward
	{
		get
		{
			return m_is_reward;
		}
	}

	public MBInviteReward(int id, int type, int friend_count, int reward_type, int reward_amount, int is_reward)
	{
		m_id = id;
		m_type = type;
		m_friend_count = friend_count;
		m_reward_type = reward_type;
		m_reward_amount = reward_amount;
		m_is_reward = is_reward;
	}
}
