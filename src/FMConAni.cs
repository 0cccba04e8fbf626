/*
 * Colors the capture animation's fire, fire-background, floor and clothes sprites in a chessman's
 * color and runs the dragon-ball sequence. Team games use the team color name and other play types
 * use the user's info index. MakeCon paints a first capture in one color. ChangeCon splits the
 * previous owner's color (base floor, clothes[0]) from the new owner's (change floor, clothes[1])
 * and stores TargetChessman, which SetFireColor later reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMConAni : MonoBehaviour {

	public List<UISpriteAnimation> l_Fire;
	public List<UITexture> l_FireBG;
	public UISprite ImgBaseFloor;
	public UISprite ImgChangeFloor;
	public Animator conAni;
	/// <summary>
	/// Needs at least two entries: index 0 shows the earlier color and index 1 the current one;
	/// MakeCon gives both the same color.
	/// </summary>
	public List<UISprite> m_lConClothes;

	public MBChessMan TargetChessman;

	public void SetFireColor()
	{
		// Nothing is recolored until ChangeCon has assigned a target.
		if(TargetChessman == null)
			return;

		string imgName;
		string eColor = "red";
		// The "red" default is always overwritten, because one of the two branches below runs.
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			eColor = MBUtil.GetConTeamColorName(TargetChessman.e_Team);
		}
		else
		{
			eColor = MBUtil.GetUserColorName(TargetChessman.nUserInfoIndex);
		}

		// Without a main frame the fire sprites are left as they are, but the fire backgrounds
		// below are still colored.
		if(MBGlobal.Instance().m_MainFrame != null)
		{
			// On VERY_LOW or LOW performance each fire is pinned to one frame (prefix plus 3) and
			// paused instead of animating.
			if(MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW 
				|| MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
			{
				for (int i = 0; i < l_Fire.Count; i++)
				{
					int num = 3;
					imgName = string.Format("event_land_1_3_6_{0}{1}", eColor, num);
					l_Fire[i].GetComponent<UISprite>().spriteName = imgName;
					l_Fire[i].Pause();
				}
			}
			else
			{
				for (int i = 0; i < l_Fire.Count; i++)
				{
					imgName = string.Format("event_land_1_3_6_{0}", eColor);
					// Other levels change only the prefix, so each UISpriteAnimation keeps cycling
					// frames of the new color.
					l_Fire[i].namePrefix = imgName;
				}
			}
		}

		Color imgColor;
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			imgColor = MBUtil.GetConFireBgTeamColor(TargetChessman.e_Team);
		else
			imgColor = MBUtil.GetConFireBgSingleColor(TargetChessman.nUserInfoIndex);

		for (int i = 0; i < l_FireBG.Count; i++)
		{
			l_FireBG[i].color = imgColor;
		}
	}

	/// <summary>
	/// Sends a flying effect and a light wall to every dragon-ball land, lifts the tiles out of
	/// their usual parent and zooms the camera. After MBConst.CONLANDEFFECT seconds it restores the
	/// chessmen and opens the Olympic selection popup.
	/// </summary>
	public void SetStartDragonBall()
	{
		// <= 동시 도착일 때는 바로 컨펌창이 나옴
		if(MBGamePlayManager.Instance().bDirectConAni || MBGlobal.Instance().ReGameStart)
		{
			MBGamePlayManager.Instance().bDirectConAni = false;
			return;
		}

		MBGlobal.Instance().DelayFunc(1.0f, () =>
		{
			MBSoundManager.Instance().PlayOneEffect("rise_suddenly");
		});

		MB_CHESSMAN eOwner = MBLandManager.Instance().GetLandOwner();
		MBChessMan OwnerChessMan = MBChessManManager.Instance().GetChessManByOrder(eOwner);
		MBGamePlayManager.Instance().BusterLandUpdate(true, OwnerChessMan.e_Order);

		List<MBLand> l_Land = MBLandManager.Instance().GetLandList();
		MBLand curLand = null;
		GameObject objLandEffect = null;
		FMConLandEffect scriptConLandEffect = null;
		GameObject objLandLight = null;

		for (int i = 0; i < l_Land.Count; i++)
		{
			curLand = l_Land[i];

			if(MBGamePlayManager.Instance().IsDragonballLand(curLand.n_Id))
			{

				// The effect spawns under the game chessman layer 380 units up, and SetPosition
				// then flies it in an arc to the land's character position.
				objLandEffect = MBGamePlayManager.Instance().m_SceneGame.m_objDragonBall.SetEffect(MBGamePlayManager.Instance().m_SceneGame.m_objGameChessMan, new Vector3(0, 380, 0));
				// A null effect skips the rest of this land, including its light wall.
				if(objLandEffect == null) continue;
				objLandEffect.transform.localScale = Vector3.one;
				Vector3 vPos = curLand.GetCharacterBoardPos();
				scriptConLandEffect = objLandEffect.transform.GetComponent<FMConLandEffect>();
				scriptConLandEffect.SetLineColor();
				scriptConLandEffect.SetTileEffect(curLand);
				scriptConLandEffect.SetPosition(vPos);


				objLandLight = MBGamePlayManager.Instance().m_SceneGame.m_objLightWall.SetEffect(curLand.gameObject, Vector3.zero);
				if(objLandLight == null) continue;
				objLandLight.transform.localScale = Vector3.one;
				objLandLight.transform.localPosition = Vector3.zero;
				objLandLight.transform.Find("Root").GetComponent<FMLightWall>().SetLineDepth(curLand);
			}
		}

		// 기존에 있던 타일들 Pool로 집어넣기
		MBGamePlayManager.Instance().m_ScriptConLand.SetCombin(false);

		// 카메라 확대
		MBGamePlayManager.Instance().GetObjCameraGame().ConAniZoomOut(1.0f, 10.0f, 1.0f);
		
		// 올림픽 체크
		MBGlobal.Instance().DelayFunc(MBConst.CONLANDEFFECT, () =>
		{
			// 크기 원래대로
			List<MBChessMan> l_ChessMan = MBChessManManager.Instance().GetChessManList();
			// Uses the same CONLANDEFFECT duration as the effects' flight tween, so this runs as
			// they land; tiles are recombined before ActionFinish reports the step done.
			for (int i = 0; i < l_ChessMan.Count; i++) 
			{
				l_ChessMan[i].PlayScaleAni(1.0f, 0.3f);
				l_ChessMan[i].SetNameVisible(true);
			}

			MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.OLYMPIC_SELECTING, 0.0);
			MBGamePlayManager.Instance().m_ScriptConLand.SetCombin(true);

			MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.LAND_ARRIVAL_OLYMPIC_SELECT);
		});
	}

	/// <summary>
	/// Unlike ChangeCon, this does not set TargetChessman, so a later SetFireColor still uses the
	/// earlier target.
	/// </summary>
	public void MakeCon(MBChessMan curChessman)
	{
		// 네이밍 숨기기
		curChessman.SetNameVisible(false);
	
		int nInfoIndex = curChessman.nUserInfoIndex;

		// 애니메이션
		conAni.Play("EventLand_Con");

		string eColor = "red";
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			eColor = MBUtil.GetConTeamColorName(curChessman.e_Team);
		}
		else
		{
			eColor = MBUtil.GetUserColorName(nInfoIndex);
		}

		if(MBGlobal.Instance().m_MainFrame != null)
		{
			string imgName;

			if(MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW 
				|| MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
			{
				for (int i = 0; i < l_Fire.Count; i++)
				{
					int num = 3;
					imgName = string.Format("event_land_1_3_6_{0}{1}", eColor, num);
					l_Fire[i].GetComponent<UISprite>().spriteName = imgName;
					l_Fire[i].Pause();
				}
			}
			else
			{
				for (int i = 0; i < l_Fire.Count; i++)
				{
					imgName = string.Format("event_land_1_3_6_{0}", eColor);
					l_Fire[i].namePrefix = imgName;
				}
			}
		}

		m_lConClothes[0].spriteName = string.Format("event_land_1_3_5_{0}", eColor);
		m_lConClothes[1].spriteName = string.Format("event_land_1_3_5_{0}", eColor);


		Color imgColor;
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			imgColor = MBUtil.GetConFireBgTeamColor(curChessman.e_Team);
		else
			imgColor = MBUtil.GetConFireBgSingleColor(nInfoIndex);

		for (int i = 0; i < l_FireBG.Count; i++)
		{
			l_FireBG[i].color = imgColor;
		}

		// The base floor goes back to the uncolored sprite while the change floor carries the
		// owner color.
		ImgChangeFloor.gameObject.SetActive(true);
		m_lConClothes[1].gameObject.SetActive(true);
		ImgBaseFloor.spriteName = string.Format("event_land_1_3_2");
		ImgChangeFloor.spriteName = string.Format("event_land_1_3_2_{0}", eColor);
	}

	public void ChangeCon(MB_CHESSMAN beforeOrder, MBChessMan curChessman)
	{
		// 네이밍 숨기기
		curChessman.SetNameVisible(false);

		TargetChessman = curChessman;

		// 애니메이션
		conAni.Play("EventLand_Con_1");

		int nInfoIndex = curChessman.nUserInfoIndex;

		// If no chessman has beforeOrder, the base floor and clothes[0] keep the sprites they
		// already had.
		List<MBChessMan> l_ChessMan = MBChessManManager.Instance().GetChessManList();
		MBChessMan chessman = null;
		for (int i = 0; i < l_ChessMan.Count; i++) 
		{
			if(l_ChessMan[i].e_Order == beforeOrder)
			{
				chessman = l_ChessMan[i];
				break;
			}
		}

		if(chessman != null)
		{
			string beforeColor = "red";
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				beforeColor = MBUtil.GetConTeamColorName(chessman.e_Team);
			}
			else
			{
				beforeColor = MBUtil.GetUserColorName(chessman.nUserInfoIndex);
			}

			ImgBaseFloor.spriteName = string.Format("event_land_1_3_2_{0}", beforeColor);
			m_lConClothes[0].spriteName = string.Format("event_land_1_3_5_{0}", beforeColor);
		}


		string curColor = "red";
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			curColor = MBUtil.GetConTeamColorName(curChessman.e_Team);
		}
		else
		{
			curColor = MBUtil.GetUserColorName(nInfoIndex);
		}

		ImgChangeFloor.spriteName = string.Format("event_land_1_3_2_{0}", curColor);
		m_lConClothes[1].spriteName = string.Format("event_land_1_3_5_{0}", curColor);
	}
}
