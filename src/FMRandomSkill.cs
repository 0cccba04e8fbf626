/*
 * Shows a random skill icon over a chessman and later removes it. SetItemImg maps the input 3, 5,
 * 7 or 9 to skill 1003, 1005, 1007 or 1009, with 1003 used for any other value. It sets the sprite
 * to the skill image name followed by "_1". DestroyObj plays the out animation and destroys the
 * object 1.1 s later. For skill 1009 it first reserves a prison exit on the stored chessman, so
 * SetItemImg must run before DestroyObj.
 */
using UnityEngine;

public class FMRandomSkill : MonoBehaviour
{

    public UISprite m_spriteItem;
    private int m_nSkillIdx;

    private MBChessMan m_chessman;

    public void DestroyObj()
    {
		if( m_nSkillIdx == 1009 )
        {
            if(m_aniRandomItem != null)
            {
                m_aniRandomItem.Play("Skill_RandomItem_out_ani");
            }
            // The value 9 passed here matches the input index that SetItemImg maps to 1009.
            m_chessman.obj_UserInfo.SetPrisonExitReserve(true, 9);
            MBGlobal.Instance().DelayFunc(1.1f, () => 
            {
                GameObject.Destroy(gameObject);
            });
        }
        else
        {
            if(m_aniRandomItem != null)
            {
                m_aniRandomItem.Play("Skill_RandomItem_out_ani");
            }
            MBGlobal.Instance().DelayFunc (1.1f, () =>
			{
				GameObject.Destroy (gameObject);
			});
        }
    }
    /// <summary>
    /// Optional; when it is not assigned, DestroyObj skips the animation and still destroys the
    /// object after the delay.
    /// </summary>
    public Animator m_aniRandomItem;

    public void SetItemImg(int skillIdx, MBChessMan _chessman)
    {
        int nSkillIdx = 1003;

        switch (skillIdx)
        {
        case 3:
            {
                nSkillIdx = 1003;
                break;
            }

        case 5:
            {
                nSkillIdx = 1005;
                break;
            }

        case 7:
            {
                nSkillIdx = 1007;
                break;
            }

        case 9:
            {
                nSkillIdx = 1009;
                break;
            }

        }
        m_nSkillIdx = nSkillIdx;
        m_chessman = _chessman;

        string sName = "";

        MBSkillData curSkillData = MBSkillData.GetBuildingSkillByID(nSkillIdx);
        sName = string.Format("{0}_1", curSkillData.strImg);
        
        m_spriteItem.spriteName = sName;
    }
}
