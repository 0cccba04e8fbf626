/*
 * Parses one skill-table row from JSON into its type, one-based skill index, grade and a list of
 * per-level values. Each parse also appends a sort entry to MBCharacterData's shared static
 * s_charStatSort list, converting the skill index to zero-based.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MBCharacterSkillType
{
    public int skill_type;
    public int skill_idx;
    public int grade;
    public List<int> skill_data = new List<int>();

    public MBCharacterSkillType()
    {
    }

    public void SetData(JSONNode jsonData)
    {
        skill_type  = jsonData["skill_type"].AsInt;
        skill_idx   = jsonData["skill_idx"].AsInt;
        grade       = jsonData["grade"].AsInt;

        JSONArray list = jsonData["skill_data"].AsArray;
        for (int i = 0; i < list.Count; i++)
            skill_data.Add(list[i].AsInt);

        MBCharacterData.FMCharStatSort _charStatSort3 = new MBCharacterData.FMCharStatSort();
        _charStatSort3.m_nGroupId = skill_type;
        _charStatSort3.m_nSKillId = skill_idx - 1;
        _charStatSort3.m_nGrade = grade;
        MBCharacterData.s_charStatSort.Add(_charStatSort3);
    }
}
