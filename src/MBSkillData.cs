/*
 * Building skill definitions stored in the static s_dicBDSkill dictionary, keyed by id and filled
 * by LoadData from the "skill_info" array. Fields are exposed through read-only properties, and
 * GetBuildingSkillByID returns null for an id that was never loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MBSkillData
{
    public static Dictionary<int, MBSkillData> s_dicBDSkill = new Dictionary<int, MBSkillData>();

	private int m_nDataId;
	public  int  nDataId { get{ return m_nDataId; } }
	private string m_strName;
	public  string  strName { get{ return m_strName; } }
	private string m_strImg;
	public  string  strImg { get{ return m_strImg; } }
	private string m_strInfo;
	public  string  strInfo { get{ return m_strInfo; } }
	private bool m_bIconEffect;
	public  bool  IsIconEffect { get{ return m_bIconEffect; } }
	private GAME_SKILL_BUILDING_CARD m_eType;
	public  GAME_SKILL_BUILDING_CARD  eType { get{ return m_eType; } }

    public static MBSkillData GetBuildingSkillByID(int nID)
    {
        if (!s_dicBDSkill.ContainsKey(nID))
        {
            return null;
        }
        return s_dicBDSkill[nID];
    }

	public void Set(JSONClass jsonChar)
	{
		m_nDataId = jsonChar["id"].AsInt;
        // The id doubles as the GAME_SKILL_BUILDING_CARD value, so id 3 becomes enum value 3.
        m_eType = (GAME_SKILL_BUILDING_CARD)m_nDataId;
        m_strName = (string)jsonChar["name"];
        m_strImg = (string)jsonChar["Img"];
        m_strInfo = (string)jsonChar["text_info"];
        // The icon effect is on only when "IconEffect" is exactly 1.
        m_bIconEffect = jsonChar["IconEffect"].AsInt == 1;
	}

    public static void LoadData(JSONNode json)
    {
        JSONArray arrSkill = json["skill_info"].AsArray;
        // The dictionary is emptied before the loop. If an id repeats within the array, the later
        // entry overwrites the earlier object's fields through Set.
        if (s_dicBDSkill != null)
            s_dicBDSkill.Clear();

        for (int i = 0; i < arrSkill.Count; i++)
        {
            JSONClass jsonChar = arrSkill [i].AsObject;
            int nBuildingID = jsonChar["id"].AsInt;
            if (!s_dicBDSkill.ContainsKey(nBuildingID))
            {
                MBSkillData skillData = new MBSkillData();
                skillData.Set(jsonChar);
                s_dicBDSkill.Add(nBuildingID, skillData);
            }
            else
            {
                s_dicBDSkill [nBuildingID].Set (jsonChar);
            }
        }
    }
}
