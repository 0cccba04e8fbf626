/*
 * Abstract per-user mission progress, filled from a JSON node by SetData. Subclasses supply the
 * static mission definition through GetMissionData, and IsComplete measures this progress against
 * that definition.
 */
using UnityEngine;
using SimpleJSON;


public abstract class MBInfoMission
{
    public int m_dataId = -1;
    public int m_count;
    public int m_maxCount;
    public bool m_isRewarded;

    public int m_nContentsId = -1;
    public MB_SHOP_TYPE_ITEM m_rewardType;
    public int m_rewardAmount;

    public abstract MBMissionData GetMissionData ();
    /// <summary>
    /// Compares against the definition's m_maxCount from GetMissionData, not the m_maxCount read in
    /// SetData. For example, a count of 5 against a definition max of 5 is complete.
    /// </summary>
    public virtual bool IsComplete {
        get { return m_count >= GetMissionData().m_maxCount; }
    }

    public virtual void SetData(JSONNode jsonData)
    {
        // A null node leaves every field at its default, so m_dataId and m_nContentsId stay -1.
        if(jsonData == null) return;

        m_dataId = jsonData["id"].AsInt;
        m_count = jsonData["count"].AsInt;
        // Only the value 1 marks the reward as claimed; any other value reads as false.
        m_isRewarded = (jsonData["reward"].AsInt == 1) ? true : false;
        m_nContentsId = jsonData["contents_id"].AsInt;
        m_maxCount = jsonData["max"].AsInt;
        m_rewardType = (MB_SHOP_TYPE_ITEM)jsonData["reward_type"].AsInt;
        m_rewardAmount = jsonData["reward_amount"].AsInt;
    }
        
}
