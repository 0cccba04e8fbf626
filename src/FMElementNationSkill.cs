/*
 * Draws one nation skill tile in one of three exclusive states (the skill itself, a lock, or an
 * open empty slot) by showing one of three child objects. SetData fills the grade badge, art,
 * level text and deck flag and keeps the data for GetSkillData. The lock, empty and in-slot
 * variants also set a uniform scale.
 */
using UnityEngine;

public class FMElementNationSkill : MonoBehaviour
{
    public GameObject m_objSkill;
    public GameObject m_objLock;
    public GameObject m_objOpen;    
    
    [Header("[스킬정보]")]
    public UISprite m_sprGrade;
    public UISprite m_sprSkill;
    public UISprite m_sprBg;
    public UILabel m_lbLevel;
    public UISprite m_sprFlag;

    [Header("[잠김,열림]")]
    public UISprite m_sprLock;
    public UISprite m_sprOpen;
    /// <summary>
    /// Indexed directly by grade, so grades must be 0 to 6. Grades 0 and 1 share the same badge.
    /// </summary>
    public string[] m_SpriteNames = new string[] { "txt_up_B", "txt_up_B", "txt_up_A", "txt_up_A+", "txt_up_S", "txt_up_S+", "txt_up_SS" };

    public void SetDepth(int depth)
    {
        // The background sits at the base depth, the art and the lock and open overlays one above,
        // and grade, level and flag two above, so badges and text draw on top.
        m_sprGrade.depth = depth+2;
        m_sprSkill.depth = depth+1;
        m_sprBg.depth = depth;
        m_lbLevel.depth = depth+2;
        m_sprFlag.depth = depth+2;
        m_sprLock.depth = depth+1;
        m_sprOpen.depth = depth+1;
    }

    public void SetData_Lock(float size = 1.0f)
    {
        m_objSkill.SetActive(false);
        m_objLock.SetActive(true);
        m_objOpen.SetActive(false);


        transform.localScale = Vector3.one * size;
    }

    public void SetData_NoneSkill(float size = 1.0f)
    {
        m_objSkill.SetActive(false);
        m_objLock.SetActive(false);
        m_objOpen.SetActive(true);

        transform.localScale = Vector3.one * size;
    }

   

    public void SetData_InSlot(FMNationSkillServerData inputData , float size)
    {
        SetData(inputData);
        transform.localScale = Vector3.one * size;
    }

    public void SetData(FMNationSkillServerData inputData)
    {
        

        m_objSkill.SetActive(true);
        m_objLock.SetActive(false);
        m_objOpen.SetActive(false);

        m_nationSkillData = inputData;

        m_sprGrade.spriteName = m_SpriteNames[inputData.grade];
        // The skill art is its design data's image, as on the skill list's icons.
        FMNationSkillDesignData skillDesignData = MBDesignData.GetNationSkillData(inputData.id);
        if (skillDesignData != null)
        {
            m_sprSkill.spriteName = skillDesignData.img_num;
        }
        // Level 3 shows as "+3"; a level of 0 or less shows nothing.
        if (inputData.level > 0)
        {
            m_lbLevel.text = string.Format("+{0}", inputData.level);
        }
        else
        {
            m_lbLevel.text = string.Empty;
        }

        // The flag appears only for a positive deck nation code, which is cast to MB_NATION for
        // its sprite.
        if(inputData.deck_nation_code > 0)
        {
            m_sprFlag.gameObject.SetActive(true);
            m_sprFlag.spriteName = MBNationData.GetNationSpriteName((MB_NATION)inputData.deck_nation_code);
        }
        else
        {
            m_sprFlag.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Set only by SetData. The lock and empty setters leave the previous value in place.
    /// </summary>
    private FMNationSkillServerData m_nationSkillData;

    public FMNationSkillServerData GetSkillData()
    {
        return m_nationSkillData;
    }
}
