/*
 * Holds one player achievement's progress count, reward flag and Google id, and resolves its
 * MBAchievementData definition on demand.
 */
using UnityEngine;
using SimpleJSON;

public class MBInfoAchievement : MBInfoMission
{
    public string m_strGoogldID;                    //구글 ID

    public MBAchievementData m_objData = null;

    /// <summary>
    /// 클라이언트 가져오는거 (해당 점수)
    /// </summary>
    public MBInfoAchievement(JSONNode jsonData)
    {
        SetData(jsonData);
    }

    /// <summary>
    /// 클라이언트 업적 저장할때 
    /// </summary>
    public MBInfoAchievement(int nID, string gp_ID, int nCurCount)
    {
        m_dataId = nID;
        m_count = nCurCount;
        m_isRewarded = false;
        m_strGoogldID = gp_ID;
    }

    /// <summary>
    /// 데이터 가져오기
    /// </summary>
    /// <returns></returns>
    public MBAchievementData GetData()
    {
        // The lookup is cached after the first successful find. A null result is not cached, so
        // the next call looks it up again.
        if (m_objData == null)
            m_objData = MBAchievementData.GetDataById(m_dataId);

        return m_objData;
    }

    public override MBMissionData GetMissionData()
    {
        return GetData();
    }

    public override void SetData(JSONNode jsonData)
    {
        if (jsonData == null) return;

        m_dataId        = jsonData["id"].AsInt;
        m_count         = jsonData["count"].AsInt;
        // Only a reward value of exactly 1 marks the achievement as rewarded. A null jsonData
        // leaves every field unchanged.
        m_isRewarded    = (jsonData["reward"].AsInt == 1) ? true : false;
        m_strGoogldID   = jsonData["gp_id"];

        m_nContentsId = jsonData["contents_id"].AsInt;
        m_maxCount = jsonData["max"].AsInt;
        m_rewardType = (MB_SHOP_TYPE_ITEM) jsonData["reward_type"].AsInt;
        m_rewardAmount = jsonData["reward_amount"].AsInt;
    }
}
