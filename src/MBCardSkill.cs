/// <summary>
/// A skill slot holding a level and a skill id, where id -1 marks an empty slot; InitCard restores
/// that state and GetSkillCount counts ids above -1, returning 0 for a null array.
/// </summary>
public class MBCardSkill {
    public int m_nLv;
    public int m_nSkill;

    public MBCardSkill()
    {
        m_nLv = 0;
        m_nSkill = -1;
    }

    public void InitCard()
    {
        m_nLv = 0;
        m_nSkill = -1;
    }

    public static int GetSkillCount(MBCardSkill[] skills)
    {
        if(skills == null)
        {
            return 0;
        }

        int nCount = 0;
        for(int i = 0; i < skills.Length; i++)
        {
            if(skills[i].m_nSkill > -1)
            {
                ++nCount;
            }
        }

        return nCount;
    }
}
