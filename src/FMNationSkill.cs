/*
 * Shows a nation skill sprite, adding the competition suffix when the name matches, and removes
 * itself once its animation has played through.
 */
using UnityEngine;
using System.Collections;

public class FMNationSkill : MonoBehaviour 
{
    public UISprite m_spriteIcon;
    public Animator m_animator;

    public void SetIcon(string strSpriteName)
    {
        if (m_spriteIcon != null)
        {
            m_spriteIcon.spriteName = strSpriteName;

			if(MBGlobal.Instance().IsCompetition)
			{
				if (m_spriteIcon.spriteName.Contains("icon_bonus_") || m_spriteIcon.spriteName.Contains("icon_over_toll_"))
				{
                    m_spriteIcon.spriteName = string.Format("{0}_cpoint", m_spriteIcon.spriteName);
				}
			}
        }
    }

    public void Destroy(int skillIdx)
    {
        // The polling coroutine runs on the main frame's MonoBehaviour rather than on this object,
        // and it destroys this object when done.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(DestroyCheck());
    }

    IEnumerator DestroyCheck()
    {
        bool bCompleteAni = false;

        while(!bCompleteAni)
        {
            yield return new WaitForSeconds(0.1f);

            // Layer 0's normalized time is checked every 0.1 seconds. Reaching 1 means the current
            // state has played fully once, so the black background is hidden and the object is
            // destroyed.
            if(m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                bCompleteAni = true;

                MBGamePlayManager.Instance().m_SceneGame.SetBlackBgView(false);

                // 아이콘 애니메이션이 끝나면
                GameObject.DestroyObject(this.gameObject);
            }
        }
    }
}
