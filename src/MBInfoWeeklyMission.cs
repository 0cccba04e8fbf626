using SimpleJSON;

/// <summary>
/// The player's progress on one weekly mission; the mission itself is MBWeeklyMissionData.
/// </summary>
public class MBInfoWeeklyMission : MBInfoMission
{
    public MBWeeklyMissionData m_objData;

    public MBInfoWeeklyMission(JSONNode jsonData)
    {
        SetData(jsonData);
    }

    public MBWeeklyMissionData GetData()
    {
        // Looked up lazily and cached, like the daily mission.
        if (m_objData == null)
        {
            m_objData = MBWeeklyMissionData.GetDataById(m_dataId);
        }

        return m_objData;
    }

    public override MBMissionData GetMissionData()
    {
        return GetData();
    }
}
