/*
 * Holds one row of grade, level and point values, filled from a JSON node by SetData.
 */
using SimpleJSON;

public class MBCharacterSkillAddPoInt
{
    public int grade;
    public int level;
    public int point;

    public MBCharacterSkillAddPoInt()
    {
    }

    public void SetData(JSONNode jsonData)
    {
        grade   = jsonData["grade"  ].AsInt;
        level   = jsonData["level"  ].AsInt;
        point   = jsonData["point"  ].AsInt;
    }
}
