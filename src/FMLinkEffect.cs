/*
 * Flies a link particle effect from a start point to a target along an arc over
 * MBConst.LINK_ACTIONTIME seconds, tinting the second particle system by link number. SetPos
 * resets the timer and starts the flight, Update advances it each frame, and UpdateEffect places
 * the object for a given elapsed time.
 */
using UnityEngine;

public class FMLinkEffect : MonoBehaviour
{
	public ParticleSystem partic1;
	public ParticleSystem partic2;

	public int idx;

	private Vector3 vOriPos;
	private Vector3 vTargetPos;

	private float fTime;
	private bool bAniPlay;

	public void SetPos(Vector3 vPos, Vector3 vPos2, int nLinkNum = 1)
	{
		fTime = 0.0f;
		bAniPlay = true;

		// Colouring happens only when both systems are assigned, yet only partic2 is tinted.
		if (partic1 != null && partic2 != null)
		{
			Color col = new Color(1.0f, 1.0f, 1.0f);		// 링크 인덱스 체크용.
			switch (nLinkNum)
			{
				case 1:	col = new Color(244.0f/255.0f, 60.0f/255.0f, 142.0f/255.0f); break;
				case 2:	col = new Color(75.0f/255.0f, 182.0f/255.0f, 0.0f/255.0f); break;
				case 3:	col = new Color(158.0f/255.0f, 57.0f/255.0f, 252.0f/255.0f); break;
				case 4:	col = new Color(255.0f/255.0f, 108.0f/255.0f, 0.0f/255.0f); break;
				case 5:	col = new Color(0.0f/255.0f, 208.0f/255.0f, 216.0f/255.0f); break;
				case 6:	col = new Color(255.0f/255.0f, 210.0f/255.0f, 0.0f/255.0f); break;
				case 7:	col = new Color(21.0f/255.0f, 36.0f/255.0f, 71.0f/255.0f); break;
			}

			// 컬러에 맞게 표현
			if(partic2 != null)
			{
				ParticleSystem.MainModule particleMain = partic2.main; 
				particleMain.startColor = col;
			}
		}
		
		vOriPos = vPos;
		vTargetPos = vPos2;
	}

	void Update()
	{
		if (bAniPlay == true)
		{
			fTime += Time.deltaTime;

			if (fTime < MBConst.LINK_ACTIONTIME)
			{
				UpdateEffect(fTime);
			}
			else
			{
				bAniPlay = false;
				// The last call clamps to the full duration, so the effect ends exactly at the
				// target and then stops updating.
				UpdateEffect(MBConst.LINK_ACTIONTIME);
			}
		}
	}

	private void UpdateEffect(float fProcessTime)
	{
		// The factor runs from 0 to 1. X and Y move linearly, and Y adds a 150-unit sine bump. At
		// 0.5 the height is the start y plus half the y distance plus 150, while z stays at the
		// start z.
		float fFactor = fProcessTime / MBConst.LINK_ACTIONTIME;

		float fHeight = 150.0f;

		float fX = fFactor * (vTargetPos.x - vOriPos.x);
		float fY = fFactor * (vTargetPos.y - vOriPos.y);
		float fX_Down = Mathf.Sin(Mathf.PI * fFactor) * fHeight + fY;

		this.transform.localPosition = new Vector3(vOriPos.x + fX, vOriPos.y + fX_Down, vOriPos.z);
	}
}
