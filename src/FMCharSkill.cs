/*
 * Shows a character skill banner and, when asked, removes it once its animation has played
 * through.
 */
using UnityEngine;
using System.Collections;

public class FMCharSkill : MonoBehaviour
{
	public UISprite										m_spriteType;		// 타입 텍스트 (천재/1학년)

	public UISprite										m_spriteSkillName;	// 스킬명
	public UISprite										m_spriteIcon;		// 아이콘

	public Animator										m_animator;


	public void Destroy( FMSKillBalloonManager.BalloonSkillType eSkillType )
	{
		// The wait runs as a coroutine on the main frame's behaviour rather than on this
		// component.
		MBGlobal.Instance().m_MainFrame.StartCoroutine( DestroyCheck() );
	}

	IEnumerator DestroyCheck()
	{
		bool bCompleteAni = false;

		while( !bCompleteAni )
		{
			yield return new WaitForSeconds( 0.1f );

			// Polled every 0.1 s. Normalized time reaches 1 once the current state on layer 0 has
			// played through.
			if( m_animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1 )
			{
				bCompleteAni = true;

				MBGamePlayManager.Instance().m_SceneGame.SetBlackBgView( false );

				DestroyObject( gameObject );
			}
		}

		yield break;
	}
}
