/*
 * Static mission definition filled in two passes. Set reads the id, title, description, image, use
 * and sort keys. SetData reads the goal count, option, reward type and reward amount. Both are
 * virtual, so subclasses can extend either pass.
 */
using UnityEngine;
using SimpleJSON;

public abstract class MBMissionData
{
	public int m_nId;
	public int m_img;
	public string m_title;
	public string m_desc;
	public int m_use;
	public int m_nSort;
    public int m_maxCount;
    public int m_option1;
    public MB_SHOP_TYPE_ITEM m_rewardType;
    public double m_rewardAmount;

    public int m_friendRewardAmount;


    public virtual void Set(JSONClass json)
    {
        m_nId = json["id"].AsInt;
        m_title = (string)json["title"];
        m_desc = (string)json["desc"];
        m_img = json["img"].AsInt;
        m_use = json["use"].AsInt;
        m_nSort = json["sort"].AsInt;
    }

    public virtual void SetData(JSONClass json)
    {
        m_maxCount = json["max_count"].AsInt;
        m_option1 = json["option_1"].AsInt;
        m_rewardType = (MB_SHOP_TYPE_ITEM)json["reward_type"].AsInt;
        m_rewardAmount = json["reward_amount"].AsDouble;
        // The friend reward is read only when the key check passes; otherwise the earlier value
        // stays, which is 0 on a new object.
        if (json["friend_reward_amount"] != null)
        {
            m_friendRewardAmount = json["friend_reward_amount"].AsInt;
        }
    }
}
