/*
 * Moves a score effect from a start point to a destination along an arc, then plays a sound and an
 * exit animation and destroys the object. Call SetPos and SetDestination before the move starts.
 * DelayStart begins the move after 0.35 s, and an iTween value tween drives UpdateEffect from 0 to
 * 1.
 */
using System;
using UnityEngine;

public class FMScoreEffect : MonoBehaviour
{
	private Vector3 vOriPos;

	private Vector3 vTargetPos;

	private float fTime;

	private bool bAniPlay;

	private float m_fMaxPos;

	public Animator m_ani;

	public FMScoreEffect()
	{
	}

	public void SetDestination(Vector3 _vPos)
	{
		vTargetPos = _vPos;
	}

	public void SetPos(Vector3 vPos)
	{
		vOriPos = vPos;
		base.transform.localPosition = new Vector3(vOriPos.x, vOriPos.y, vOriPos.z);
	}

	/// <summary>
	/// Both parameters are ignored; the delay is always 0.35 s.
	/// </summary>
	public void DelayStart(int i, float _fMakeTime)
	{
		MBGlobal.Instance().DelayFunc(0.35f, new Action(() => this.StartMove()));
	}

	public void StartMove()
	{
		float fDuration = 0.6f;
		fTime = 0f;
		bAniPlay = true;
		// The integer overload gives an arc height from -100 to 99, so the arc may bend up or
		// down.
		m_fMaxPos = UnityEngine.Random.Range(-100, 100);
		// iTween calls "UpdateEffect" by name, so renaming that method breaks the move.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[] { "from", 0, "to", 1, "easetype", iTween.EaseType.easeInExpo, "onupdate", "UpdateEffect", "time", fDuration }));
	}

	private void UpdateEffect(float _fValue)
	{
		float fRate = _fValue;
		float fHeight = m_fMaxPos;
		float fMoveX = fRate * (vTargetPos.x - vOriPos.x);
		float fMoveY = fRate * (vTargetPos.y - vOriPos.y);
		// Adds a sine bump to the straight-line path. Example: from (0,0) to (200,100) with height
		// 50, t=0.5 gives (100,100), and t=1 ends at (200,100).
		float fCurveY = Mathf.Sin(3.14159274f * fRate) * fHeight + fMoveY;
		base.transform.localPosition = new Vector3(vOriPos.x + fMoveX, vOriPos.y + fCurveY, vOriPos.z);
		// The finish steps run only when the tween reports exactly 1.
		if (_fValue == 1f)
		{
			MBSoundManager.Instance().PlayOneEffect("score_move", false, null, 1f);
			if (m_ani != null)
			{
				m_ani.Play("ScoreEffect_Out_ani");
			}
			MBGlobal.Instance().DelayFunc(1f, new Action(() => {
				// The object may already be destroyed when the delayed call runs.
				if (this != null && base.gameObject != null)
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}));
		}
	}
}
