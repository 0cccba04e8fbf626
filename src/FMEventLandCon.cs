/*
 * Manages an event land's owner marker and moves its tile and effect children between parents.
 * SetOwnerEffect finds and caches the owner children by path, and SetActiveOwner looks them up on
 * first use. It then tints them red, blue or orange for a chessman. SetCombin(false) moves the
 * children into helper holders placed under the scene's chessman-over object, and SetCombin(true)
 * moves them back under their own parents.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMEventLandCon : MonoBehaviour {


	public enum FM_CON_LINE_COLOR
	{
		Red = 0,
		Blue,
		Orange,
	}

	public List<GameObject> m_listTileChild;
	public List<GameObject> m_listEffChild;

	public GameObject objTileParent;
	public GameObject objEffectParent;

	GameObject m_tempTileParent;
	GameObject m_tempEffectParent;

	// 캐릭터 위 오너같은 상태를 표시해줌
	GameObject m_objOwnerParent = null;
	UITexture m_uitexLine1 = null;	// + 얼룩같은 반짝거림
	UITexture m_uitexLine2 = null;	// 빛줄기
	UITexture m_uitexLine3 = null;	// owner 위to아래 + tile texture
	UISprite m_spriteText = null;	// owner or winner or ingame

	/// <summary>
	/// Hiding works without a chessman; showing looks up the chessman for eOrder and colors each
	/// cached child that was found.
	/// </summary>
	public void SetActiveOwner(bool bActive, MB_CHESSMAN eOrder = MB_CHESSMAN.NULL)
	{
		if(m_objOwnerParent == null)
		{
			SetOwnerEffect();
		}
		
		if(bActive == true)
		{
			FM_CON_LINE_COLOR eColor = FM_CON_LINE_COLOR.Red;

			MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(eOrder);

			Debug.Log1("curChessman.nUserInfoIndex : " + chessman.nUserInfoIndex);

			// In single play the wait position 0, 1 or 2 gives red, blue or orange, and any other
			// position gives red. In team play TEAM_A_1 and TEAM_A_2 are red and every other team
			// is blue.
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
			{
				switch (MBUtil.GetWaitPosition (chessman.nUserInfoIndex)) 
				{
				case 0:
					eColor = FM_CON_LINE_COLOR.Red;
					break;
				case 1:
					eColor = FM_CON_LINE_COLOR.Blue;
					break;
				case 2:
					eColor = FM_CON_LINE_COLOR.Orange;
					break;
				default:
					eColor = FM_CON_LINE_COLOR.Red;
					break;
				}
			}
			else
			{
				if(chessman.e_Team == MB_TEAM.TEAM_A_1 || chessman.e_Team == MB_TEAM.TEAM_A_2)
					eColor = FM_CON_LINE_COLOR.Red;
				else
					eColor = FM_CON_LINE_COLOR.Blue;
			}

			Color imgColor = new Color(0, 0, 0);
			string stOwnerColor = "event_land_owner_";

			switch(eColor)
			{
			case FM_CON_LINE_COLOR.Red:
				imgColor = new Color(1.0f, (101/255f), (101/255f));
				stOwnerColor = "event_land_owner_red";
				break;
			case FM_CON_LINE_COLOR.Blue:
				imgColor = new Color((90/255f), (143/255f), (1.0f));
				stOwnerColor = "event_land_owner_blue";
				break;
			case FM_CON_LINE_COLOR.Orange:
				imgColor = new Color(1.0f, (188/255f), (71/255f));
				// Orange is paired with the sprite named with yellow.
				stOwnerColor = "event_land_owner_yellow";
				break;
			}

			Debug.Log1("eColor : " + eColor);

			if(m_uitexLine1 != null)
			{
				m_uitexLine1.color = imgColor;
			}
			
			if(m_uitexLine2 != null)
			{
				m_uitexLine2.color = imgColor;
			}
			
			if(m_uitexLine3 != null)
			{
				m_uitexLine3.color = imgColor;
			}

			if(m_spriteText != null)
			{
				m_spriteText.spriteName = stOwnerColor;
			}
		}

		if(m_objOwnerParent != null)
		{
			m_objOwnerParent.SetActive(bActive);
		}
	}

	/// <summary>
	/// Each child is optional, so a missing path leaves its field null and SetActiveOwner then
	/// skips it. The owner parent is hidden once found.
	/// </summary>
	public void SetOwnerEffect()
	{
		Transform tempTr;
		tempTr = transform.Find("Root/Owner_eff");
		if(tempTr != null)
		{
			m_objOwnerParent = transform.Find("Root/Owner_eff").gameObject;
		}

		tempTr = transform.Find("Root/Owner_eff/tile_shine_1");
		if(tempTr != null)
		{
			m_uitexLine1 = transform.Find("Root/Owner_eff/tile_shine_1").GetComponent<UITexture>();
		}
		
		tempTr = transform.Find("Root/Owner_eff/tile_shine");
		if(tempTr != null)
		{
			m_uitexLine2 = transform.Find("Root/Owner_eff/tile_shine").GetComponent<UITexture>();
		}

		tempTr = transform.Find("Root/Owner_eff/img_owner");
		if(tempTr != null)
		{
			m_spriteText = transform.Find("Root/Owner_eff/img_owner").GetComponent<UISprite>();
		}	

		tempTr = transform.Find("Root/Owner_eff/img_owner/tile_light");
		if(tempTr != null)
		{
			m_uitexLine3 = transform.Find("Root/Owner_eff/img_owner/tile_light").GetComponent<UITexture>();
		}

		if(m_objOwnerParent != null)
		{
			m_objOwnerParent.gameObject.SetActive(false);
		}
	}

	public void SetCombin(bool bCombin)
	{
		// 바로 SetActive가 발생하면 이슈가 생기기 때문에 Parent 1단계를 만들어서 넣어준다.
		if(bCombin == true)
		{
			for (int i = 0; i < m_listTileChild.Count; i++) 
			{
				MBUtil.ChangeParent(objTileParent, m_listTileChild[i], true);
			}

			for (int i = 0; i < m_listEffChild.Count; i++) 
			{
				MBUtil.ChangeParent(objEffectParent, m_listEffChild[i], true);
			}
		}
		else
		{
			// The holders are created once and reused on later calls.
			if(m_tempTileParent == null)
			{
				m_tempTileParent = new GameObject();
			}

			if(m_tempEffectParent == null)
			{
				m_tempEffectParent = new GameObject();
			}

			// Each holder is first reset under its original parent to scale one and position zero
			// before the children are moved into it.
			m_tempTileParent.transform.parent = objTileParent.transform;
			m_tempTileParent.transform.localScale = Vector3.one;
			m_tempTileParent.transform.localPosition = Vector3.zero;

			m_tempEffectParent.transform.parent = objEffectParent.transform;
			m_tempEffectParent.transform.localScale = Vector3.one;
			m_tempEffectParent.transform.localPosition = Vector3.zero;

			GameObject objOri;
			objOri = MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver;

			for (int i = 0; i < m_listTileChild.Count; i++) 
			{
				MBUtil.ChangeParent(m_tempTileParent, m_listTileChild[i], true);
			}

			for (int i = 0; i < m_listEffChild.Count; i++) 
			{
				MBUtil.ChangeParent(m_tempEffectParent, m_listEffChild[i], true);
			}

			// Finally both holders, with their children, are moved under the chessman-over object.
			MBUtil.ChangeParent(objOri, m_tempTileParent, true);
			MBUtil.ChangeParent(objOri, m_tempEffectParent, true);
		}
	}
}
