/*
 * Holds one dice mission's progress from JSON: an id, a count, a target count, a name and a
 * purchase-complete flag. GetData looks up the shared definition by m_dataId and caches it.
 */
using SimpleJSON;

public class MBDiceMission : MBInfoMission
{
	public MBDiceMissionData m_objData;
	
	private int m_id;
	private int m_max_cnt;
	private int m_cnt;
	private bool m_is_complete;
	private string m_name;
	
	public MBDiceMission() {	}

	public int ID
	{
		get {	return m_id;	}
	}
	
	public int MaxCnt
	{
		get {	return m_max_cnt;	}
	}
	
	public int Cnt
	{
		get {	return m_cnt;	}
	}
	
	public bool IsBuyComplete
	{
		get {	return m_is_complete;	}
	}
	
	public string Name
	{
		get {	return m_name;	}
	}

	public override bool IsComplete
	{
		// Complete once the count reaches the target. For example, cnt 5 with max_cnt 5 is
		// complete.
		get { return m_cnt >= m_max_cnt; }
	}

	public bool IsDiceComplete
	{
		// Compares the user's current level, not m_cnt, against the target count.
		get { return MBUserInfo.Instance.nLevel.Val >= m_max_cnt; }
   }

	public MBDiceMissionData GetData()
    {
        if (m_objData == null)
        {
            m_objData = MBDiceMissionData.GetDataById(m_dataId);
        }

        return m_objData;
    }
    
    public override MBMissionData GetMissionData()    {
        return GetData();
    }
    
    public override void SetData(JSONNode jsonData)
	{
		if (jsonData == null)
			return;
			
		m_id = jsonData["id"].AsInt;
		m_cnt = jsonData["cnt"].AsInt;
		m_max_cnt = jsonData["max_cnt"].AsInt;
		m_name = jsonData["name"];
		// Only an is_complete value of 1 sets the flag; any other value, or a missing key, gives
		// false.
		m_is_complete = jsonData["is_complete"].AsInt == 1 ? true : false;
	}

}
