/*
 * Flies a land effect along an upward arc to a target position, colors its line particles and
 * poses its two tile effects by board line. SetPosition records the start point and drives
 * UpdateEffect through iTween for MBConst.CONLANDEFFECT seconds.
 */
using UnityEngine;

public class FMConLandEffect : MonoBehaviour {

	public ParticleSystem lineParticle;

	public GameObject m_objTileEffect;
	public GameObject m_objTileEffect2;

	Vector3 vOriPos;
	Vector3 vTargetPos;

	/// <summary>
	/// fTime runs 0 to 1. At 0.5, x and y are halfway and sin(0.5π)*300 adds the full 300-unit
	/// lift; at 0 and 1 the lift is 0. z stays at the start value.
	/// </summary>
	void UpdateEffect(float fTime)
	{
		float fRatio = fTime / 1.0f;
		float sub_x = fRatio * (vTargetPos.x - vOriPos.x);
		float sub_y = fRatio * (vTargetPos.y - vOriPos.y);

		float floatValue = 300.0f;
		float after_y = Mathf.Sin(fRatio * Mathf.PI) * floatValue;

		this.transform.localPosition = new Vector3(vOriPos.x + sub_x,  vOriPos.y+ sub_y + after_y, vOriPos.z);            
	}

	public void SetTileEffect(MBLand curLand)
	{
		// LINE_1 and LINE_3 share one pose and every other line uses the second pose.
		if(curLand.emLandLine == MB_LAND_LINE.LINE_1 || curLand.emLandLine == MB_LAND_LINE.LINE_3)
		{
			m_objTileEffect.transform.localPosition = (Vector3.one);
			m_objTileEffect.transform.localRotation = Quaternion.Euler(new Vector3(57, 8, -41));

			m_objTileEffect2.transform.localPosition = (Vector3.one);
			m_objTileEffect2.transform.localRotation = Quaternion.Euler(new Vector3(57, 8, -41));
		}
		else
		{
			m_objTileEffect.transform.localPosition = (new Vector3(-6.61f, -11.5f, 0));
			m_objTileEffect.transform.localRotation = Quaternion.Euler(new Vector3(57, -12, 39));

			m_objTileEffect2.transform.localPosition = (new Vector3(-6.61f, -11.5f, 0));
			m_objTileEffect2.transform.localRotation = Quaternion.Euler(new Vector3(57, -12, 39));
		}
	}


	public void SetLineColor()
	{
		// Uses the current turn's chessman, not the land owner.
		MBChessMan curChessman = MBGamePlayManager.Instance().GetCurrentChessMan();

        Color imgColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			imgColor = MBUtil.GetConLineTeamColor(curChessman.e_Team);
		else
			imgColor = MBUtil.GetConLineColor(curChessman.nUserInfoIndex);

		lineParticle.startColor = imgColor;
	}

	public void SetPosition(Vector3 vPos)
	{
		// Captures the current local position as the start, so the object must already be placed
		// before this call.
		vOriPos = this.transform.localPosition;
		vTargetPos = vPos;

		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1.0f,  
		"easetype", iTween.EaseType.linear,
		"onupdate", "UpdateEffect",
		"time", MBConst.CONLANDEFFECT));  
	}
}
