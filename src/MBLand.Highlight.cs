/*
 * Controls how one board tile looks when a skill expires and when focus moves between tiles.
 * DeactiveSkillObject swaps a resting skill object for its action effect, and activates the skill
 * again after a delay if another copy of the same ID is still stacked in m_listSetSkillID.
 * ChangeHighlight is the main entry. It reparents the tile and the turn counter, then dims or
 * restores the buildings, tile, price, combo labels and overlays. It hands the overlay work to
 * SetDarkEffectOn or SetDarkEffectOff and the combo labels to SetDarkCombo, and stores its flags
 * in m_bFocusLand and m_bScrollDark. SetNamePos places the tile name by event type and board line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MBLand : MonoBehaviour
{
	public enum COMBO_CREATE_STATE
	{
		NONE,
		THIS_LAND,
		SIDE_LAND,
	}

	private struct LandSkillIcon
	{
		public int nSkillID;
	}

	/// <summary>
	/// Replaces the resting object of one building skill on this tile with its action effect,
	/// loaded under m_objBoardOver at this tile's Z position. Each case acts only when its resting
	/// object exists, so a call for a skill not shown on this tile only updates the ID list.
	/// </summary>
	void DeactiveSkillObject(int skillID, MB_CHESSMAN emChessMan = MB_CHESSMAN.NULL)
	{
		// The x of the root scale is used for both x and z, with y fixed at 1, so the effect is
		// scaled evenly across the board plane.
		Vector3 v3skillscale = new Vector3(MBGlobal.Instance().v_MainRootScale.x, 1f, MBGlobal.Instance().v_MainRootScale.x);
		float fLandPos = MBLandManager.Instance().GetLandPosZ(this.n_Id);

		string skillPath = MBResConst.SKILL_OBJ_PATH;

		// Board sizes 7, 8 and 9 pick the Board_2/, Board_3/ and Board_4/ subfolders, and any
		// other size loads straight from SKILL_OBJ_PATH. For example, on a board of size 8, a trap
		// on a tile whose (int)emLandLine is 1 loads SKILL_OBJ_PATH + "Board_3/TRAP_1_Action".
		if(MBConst.BOARD_SIZE == 7)
		{
			skillPath += "Board_2/";
		}
		else if(MBConst.BOARD_SIZE == 8)
		{
			skillPath += "Board_3/";
		}
		else if(MBConst.BOARD_SIZE == 9)
		{
			skillPath += "Board_4/";
		}

		switch((GAME_SKILL_BUILDING_CARD)skillID)
		{
		case GAME_SKILL_BUILDING_CARD.BDSKILL_SHIELD:
			{
				if(m_objShieldSkill != null)
				{
					MBUtil.DestroyImmediateObject(m_objShieldSkill);
					MBUtil.LoadBuildingSkillObject(skillPath + "Bang_" + (int)emLandLine + "_Action", m_objBoardOver, fLandPos, v3skillscale);
				}
			}
			break;
		
		case GAME_SKILL_BUILDING_CARD.BDSKILL_TRAP:
			{
				if(m_objTrapSkill != null)
				{
					MBUtil.DestroyImmediateObject(m_objTrapSkill);
					MBUtil.LoadBuildingSkillObject(skillPath + "TRAP_" + (int)emLandLine + "_Action", m_objBoardOver, fLandPos, v3skillscale);
				}
			}
			break;
		
		case GAME_SKILL_BUILDING_CARD.BDSKILL_MOVE:
			{
				if(m_objMoveSkill != null)
				{
					MBUtil.DestroyImmediateObject(m_objMoveSkill);
					
					// The move effect is loaded only when a chess man is passed. With the default
					// NULL, the resting object is destroyed and nothing replaces it.
					if(emChessMan != MB_CHESSMAN.NULL)
					{
						int nMoveValue = 0;

						// Pops the next network action and stores it as the current action
						// whatever its type, so this call consumes one queued action. If that
						// action is not BUILD_SKILL_MOVE, nMoveValue stays 0.
						MBGamePlayManager.Instance().m_CurAction = MBGamePlayManager.Instance().m_ActionListNetwork.PopAction();
						
						if(MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.BUILD_SKILL_MOVE)
						{
							int nPos = 1; // 첫번째는 타입 1 바이트

							// The move amount is read as a 32-bit int from byte_Data, starting at
							// offset 1.
							nMoveValue = MBUtil.GetInt32(MBGamePlayManager.Instance().m_CurAction.byte_Data, ref nPos);
						}

						// The sign of the move picks the effect: a value of -3 loads
						// "Bus_<line>_Action", while 0 or 4 load the same name with a trailing
						// underscore.
						if(nMoveValue < 0)
						{
							MBUtil.LoadBuildingSkillObject(skillPath + "Bus_" + (int)emLandLine + "_Action", m_objBoardOver, fLandPos, v3skillscale);
						}
						else
						{
							MBUtil.LoadBuildingSkillObject(skillPath + "Bus_" + (int)emLandLine + "_Action_", m_objBoardOver, fLandPos, v3skillscale);
						}
					}
				}
			}
			break;
		
		case GAME_SKILL_BUILDING_CARD.BDSKILL_MAGNET:
			{
				if(m_objMagnetSkill != null)
				{
					MBUtil.DestroyImmediateObject(m_objMagnetSkill);
					MBUtil.LoadBuildingSkillObject(skillPath + "Magnet_" + (int)emLandLine + "_Action", m_objBoardOver, fLandPos, v3skillscale);
				}
			}
			break;
		
		case GAME_SKILL_BUILDING_CARD.BDSKILL_WALL:
			{
				if(m_objStopSkill != null)
				{
					MBUtil.DestroyImmediateObject(m_objStopSkill);
					MBUtil.LoadBuildingSkillObject(skillPath + "STOP_" + (int)emLandLine + "_Action", m_objBoardOver, fLandPos, v3skillscale);
				}
			}
			break;
		}

		// List.Remove drops only the first matching ID. When the same skill was stacked twice, one
		// copy stays and the Contains check below is true.
		m_listSetSkillID.Remove(skillID);

		//스킬이 여러개 쌓여있을 때, Deactiving 후 Activing 되야 하는데, Activing 이 되지 않아서 delay를 주었다.
		if(m_listSetSkillID.Contains(skillID) == true)
		{
			// After 1.5 seconds the skill object is activated again for the copy that remains in
			// the list.
			MBGlobal.Instance().DelayFunc(1.5f, ()=>{
				this.ActiveSkillObject(skillID);
			});
		}
	}

	// 땅이 포커싱 될 때 혹은 포커싱이 풀릴 때, 색을 조정한다.
	// bFocus가 참일 시, 현재 땅을 포커싱
	// bOrigColor가 false일 시, 어두운 색상으로 전부 변경, 아닐 시, 원래 색상으로 전부 변경
	public void ChangeHighlight(bool bFocus, bool bOrigColor)
	{
		// Focusing moves this tile and the turn counter under m_objBoardParent. Unfocusing returns
		// this tile and the turn counter to m_objBoard4. With bOrigColor false, the buildings, tile,
		// price, mission keys, festival and name are all dimmed to 80/255 grey. With true, they
		// are restored to white.
		MBChessMan pMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		// When focused, the tile and the turn counter are moved under m_objBoardParent before any
		// colour is set.
		if(bFocus == true)
		{
			MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objBoardParent, base.gameObject, true);
			MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objBoardParent, MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt, true);
			
			if(bOrigColor == false)
			{
				if(MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt != null)
				{
					// 0.3137255 is 80/255, the same grey that ColorBy256(80, 80, 80, 255) gives
					// the buildings and tile below.
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Remain_Turn").GetComponent<UILabel>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_count").GetComponent<UISprite>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);

					// Time_text and Turn_text are recoloured only in competition mode.
					if(MBGlobal.Instance().IsCompetition == true)
					{
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Time_text").GetComponent<UILabel>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_text").GetComponent<UILabel>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
					}
				}

				//건물 색상 변경
				this.ChangeBuildingColor(MBUtil.ColorBy256(80f, 80f, 80f, 255f));

				//타일 색 변경
				this.SetTileObjColor(MBUtil.ColorBy256(80, 80, 80, 255));
				
				if(m_objCombo != null)
				{
					// SetComboColor gets true in both focused branches and in the unfocused dim
					// branch. Only the unfocused restore passes false.
					this.SetComboColor(true);
				}

				//meteallic punch 스킬땜에 추가
				if(m_objThreeCombo != null)
				{
					this.SetThreepleComboColor(true);
				}

				SetDarkEffectOn();

				//메텔릭카 스킬땜에 추가
				m_bScrollDark = true;

				// The price text goes to the same 80/255 grey and keeps the shared price outline
				// colour.
				UIPriceColor(MBUtil.ColorBy256(80, 80, 80, 255), MBColor.GetPriceOutLineColor());
			}
			else
			{
				if(MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt != null)
				{
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Remain_Turn").GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_count").GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);

					if(MBGlobal.Instance().IsCompetition == true)
					{
						// On restore, Time_text goes back to green (35, 167, 60 out of 255), not
						// to white like the other labels.
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Time_text").GetComponent<UILabel>().color = new Color(35f/255f, 167f/255f, 60f/255f, 1f);
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_text").GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);
					}

				}


				//건물 색상 변경
				this.ChangeBuildingColor(MBUtil.ColorBy256(255, 255, 255, 255));

				//타일 색 변경
				this.SetTileObjColor(MBUtil.ColorBy256(255, 255, 255, 255));
				
				if(m_objCombo != null)
				{
					this.SetComboColor(true);
				}

				//meteallic punch 스킬땜에 추가
				if(m_objThreeCombo != null)
				{
					this.SetThreepleComboColor(true);
				}

				SetDarkEffectOff();

				// Cleared here, so the flag stays set only while a focused tile is dimmed.
				m_bScrollDark = false;

				UIPriceColor(MBUtil.ColorBy256(255, 255, 255, 255), MBColor.GetPriceOutLineColor());
			}
			
			// A focused tile always shows its festival object, whether it is dimmed or not.
			if(m_objFestival != null)
			{
				m_objFestival.SetActive(true);
			}

			// Combo labels are darkened whenever the tile is focused, whatever bOrigColor is.
			// SetDarkCombo(false) in the unfocused branch restores them.
			SetDarkCombo(true);
		}
		else
		{
			// When unfocused, the tile and the turn counter go back under m_objBoard4.
			MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objBoard4, base.gameObject, true);
			MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objBoard4, MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt, true);

			if(bOrigColor == false)
			{
				//건물 색상 변경
				this.ChangeBuildingColor(MBUtil.ColorBy256(80, 80, 80, 255));


				//타일 색 변경
				this.SetTileObjColor(MBUtil.ColorBy256(80, 80, 80, 255));

				
				if(MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt != null)
				{
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Remain_Turn").GetComponent<UILabel>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_count").GetComponent<UISprite>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);

					if(MBGlobal.Instance().IsCompetition == true)
					{
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Time_text").GetComponent<UILabel>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_text").GetComponent<UILabel>().color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
					}
				}

				if(m_objCombo != null)
				{
					this.SetComboColor(true);
				}

				//meteallic punch 스킬땜에 추가
				if(m_objThreeCombo != null)
				{
					this.SetThreepleComboColor(true);
				}

				SetDarkEffectOn();
			}
			else
			{
				//건물 색상 변경
				this.ChangeBuildingColor(MBUtil.ColorBy256(255, 255, 255, 255));


				//타일 색 변경
				this.SetTileObjColor(MBUtil.ColorBy256(255, 255, 255, 255));

				if(MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt != null)
				{
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Remain_Turn").GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);
					MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_count").GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);

					if(MBGlobal.Instance().IsCompetition == true)
					{
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Time_text").GetComponent<UILabel>().color = new Color(35f/255f, 167f/255f, 60f/255f, 1f);
						MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt.transform.Find("Turn_text").GetComponent<UILabel>().color = new Color(1f, 1f, 1f, 1f);
					}
				}

				if(m_objCombo != null)
				{
					//언포커싱에서는 시점에 따라 강제로 원래 색을 칠함.
					this.SetComboColor(false);
				}

				//meteallic punch 스킬땜에 추가
				if(m_objThreeCombo != null)
				{
					this.SetThreepleComboColor(false);
				}

				UIPriceColor(MBUtil.ColorBy256(255, 255, 255, 255), MBColor.GetPriceOutLineColor());
				


				SetDarkEffectOff();
			}
			if(m_objFestival != null)
			{
				// When unfocused, the festival object is shown only if colours are restored, so a
				// dimmed unfocused tile hides it.
				m_objFestival.SetActive(bOrigColor);
			}

			SetDarkCombo(false);
			
			// Unfocusing always clears m_bScrollDark, whichever colour was chosen.
			m_bScrollDark = false;
		}

		// Runs after the tile has been reparented. While the current chess man is travelling, the
		// air balloon is moved under m_objChessManOver.
		if(pMan != null && pMan.e_ChessManState == MB_CHESSMAN_STATE.TRAVEL)
		{
			MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, MBLandManager.Instance().m_objAirBalloon, true);
		}

		// Stored last, after every parent and colour change is done.
		m_bFocusLand = bFocus;
	}

	/// <summary>
	/// Recolours the two labels of the combo object and the two labels of the three-combo object,
	/// skipping whichever object is null.
	/// </summary>
	void SetDarkCombo(bool bDark)
	{
		if(bDark == true)
		{
			if(m_objCombo != null)
			{
				UILabel m_37Label1 = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/Label1").GetComponent<UILabel>();
				UILabel m_37Label2 = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/Label2").GetComponent<UILabel>();
				
				// The dark colour is grey 100/255 with alpha 100/255 (about 0.39), so the labels
				// become both darker and partly transparent.
				m_37Label1.color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 100f / 255f);
				m_37Label2.color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 100f / 255f);
			}

			//meteallic punch 스킬땜에 추가
			if(m_objThreeCombo != null)
			{
				// The three-combo labels sit under ComboLabel/LabelL and ComboLabel/LabelR, a
				// different path from the Label1 and Label2 of the plain combo.
				UILabel m_37Label1 = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelL").GetComponent<UILabel>();
				UILabel m_37Label2 = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelR").GetComponent<UILabel>();
				
				m_37Label1.color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 100f / 255f);
				m_37Label2.color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 100f / 255f);
			}
		}
		else
		{
			// The bright colour is (253, 206, 120)/255 and fully opaque, and it is written to all
			// four labels.
			Color color = new Color(253f / 255f, 206f / 255f, 120f / 255f, 1f);

			if(m_objCombo != null)
			{
				UILabel m_37Label1 = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/Label1").GetComponent<UILabel>();
				m_37Label1.color = color;
				UILabel m_37Label2 = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/Label2").GetComponent<UILabel>();
				m_37Label2.color = color;
			}
			
			//meteallic punch 스킬땜에 추가
			if(m_objThreeCombo != null)
			{
				UILabel m_37Label1 = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelL").GetComponent<UILabel>();
				UILabel m_37Label2 = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelR").GetComponent<UILabel>();
				
				m_37Label1.color = color;

				m_37Label2.color = color;
			}
		}
	}

	/// <summary>
	/// Dims the overlays on this tile: the mission key and super key children of m_objBoardOver,
	/// the festival icon and the land name. Particle and idle effects are hidden instead of tinted.
	/// </summary>
	void SetDarkEffectOn()
	{
		Color color = new Color(80f / 255f, 80f / 255f, 80f / 255f, 1f);
		// Only direct children are checked, by exact name, so every child named MissionKey or
		// SuperKey is handled, not just the first one.
		for(int i = 0; i < m_objBoardOver.transform.childCount; i++)
		{
			if(m_objBoardOver.transform.GetChild(i).name == "MissionKey")
			{
				GameObject objMissionkeyPart = m_objBoardOver.transform.GetChild(i).gameObject;
				
				UISprite 	spriteMissionIcon	= objMissionkeyPart.transform.Find("Mission_icon/mission_icon").GetComponent<UISprite>();
				UISprite 	spriteMissionArrow	= objMissionkeyPart.transform.Find("Mission_icon/mission_icon_arrow").GetComponent<UISprite>();
				GameObject 	imgMarker 			= objMissionkeyPart.transform.Find("Mission_icon/particle_1").gameObject;
				
				if(spriteMissionIcon != null)
				{
					spriteMissionIcon.color = color;
				}
			
				if( spriteMissionArrow != null )
				{
					spriteMissionArrow.color = color;
				}

				if(imgMarker != null)
				{
					// The mission marker particle is hidden while the tile is dimmed and switched
					// back on by SetDarkEffectOff.
					imgMarker.SetActive(false);
				}
			}
			
			if(m_objBoardOver.transform.GetChild(i).name == "SuperKey")
			{
				GameObject objMissionkeyPart 	= m_objBoardOver.transform.GetChild(i).gameObject;
				
				GameObject 	imgEffect 	= objMissionkeyPart.transform.Find("Card_GoldKey_idle/Idle_eff").gameObject;				
				GameObject 	objOver		= objMissionkeyPart.transform.Find("except_idle").gameObject;
				UITexture 	texNormal	= objMissionkeyPart.transform.Find("Card_GoldKey_idle/Card_GoldKey001").GetComponent<UITexture>();
				UITexture 	texNotLine	= objMissionkeyPart.transform.Find("Card_GoldKey_idle/Card_GoldKey002").GetComponent<UITexture>();

				if(imgEffect != null)
				{
					// The super key's idle effect and except_idle object are switched off, and
					// both key textures are tinted to the same 80/255 grey.
					imgEffect.SetActive(false);
				}
				
				if(objOver != null)
				{
					objOver.SetActive(false);
				}

				
				if(texNormal != null)
				{
					texNormal.color = color;
				}
				

				if( texNotLine != null)
				{
					texNotLine.color = color;
				}
			}
		}

		// 페스티벌 오브젝트 어둡게.
		if(m_objFestival != null)
		{
			Transform m_objFestivalIcon = m_objFestival.transform.Find("Festival_outline/FestivalIcon3");

			if(m_objFestivalIcon != null)
			{
				Transform m_objFestivalIconSprite = m_objFestivalIcon.Find("Con");

				if(m_objFestivalIconSprite != null)
				{
					MBUtil.SetColor(m_objFestivalIconSprite.gameObject, color);
				}
			}
			
			Transform m_objFestivalParticle = m_objFestival.transform.Find("Effect");
			
			if(m_objFestivalParticle != null)
			{
				// Festival particles are turned off while the tile is dimmed.
				m_objFestivalParticle.gameObject.SetActive(false);
			}

		}

		//땅 이름 어둡게
		if(m_objName != null)
		{
			// The dark name colour comes from MBColor.DarkLandName for this tile.
			MBWidgetUtil.SetColor(m_objName, MBColor.DarkLandName(this));
		}
	}

	/// <summary>
	/// Reverses SetDarkEffectOn. The key sprites and textures are tinted white, their effects are
	/// switched back on, the festival icon is brightened and the land name takes its colour from
	/// MBColor.LandName.
	/// </summary>
	void SetDarkEffectOff()
	{
		Color color = new Color(1f, 1f, 1f, 1f);
		for(int i = 0; i < m_objBoardOver.transform.childCount; i++)
		{
			if(m_objBoardOver.transform.GetChild(i).name == "MissionKey")
			{
				GameObject objMissionkeyPart = m_objBoardOver.transform.GetChild(i).gameObject;
				
				UISprite 	spriteMissionIcon	= objMissionkeyPart.transform.Find("Mission_icon/mission_icon").GetComponent<UISprite>();
				UISprite 	spriteMissionArrow	= objMissionkeyPart.transform.Find("Mission_icon/mission_icon_arrow").GetComponent<UISprite>();
				GameObject 	imgMarker 			= objMissionkeyPart.transform.Find("Mission_icon/particle_1").gameObject;
				
				if(spriteMissionIcon != null)
				{
					spriteMissionIcon.color = color;
				}
				
				if( spriteMissionArrow != null )
				{
					spriteMissionArrow.color = color;
				}
				
				if(imgMarker != null)
				{
					imgMarker.SetActive(true);
				}
			}
			
			if(m_objBoardOver.transform.GetChild(i).name == "SuperKey")
			{
				GameObject objMissionkeyPart 	= m_objBoardOver.transform.GetChild(i).gameObject;
				
				GameObject 	imgEffect 	= objMissionkeyPart.transform.Find("Card_GoldKey_idle/Idle_eff").gameObject;				
				GameObject 	objOver		= objMissionkeyPart.transform.Find("except_idle").gameObject;
				UITexture 	texNormal	= objMissionkeyPart.transform.Find("Card_GoldKey_idle/Card_GoldKey001").GetComponent<UITexture>();
				UITexture 	texNotLine	= objMissionkeyPart.transform.Find("Card_GoldKey_idle/Card_GoldKey002").GetComponent<UITexture>();
				
				if(imgEffect != null)
				{
					imgEffect.SetActive(true);
				}
				
				if(objOver != null)
				{
					objOver.SetActive(true);
				}
				
				
				if(texNormal != null)
				{
					texNormal.color = color;
				}
				
				
				if( texNotLine != null)
				{
					texNotLine.color = color;
				}
			}
		}

		// 페스티벌 오브젝트 밝게.
		if(m_objFestival != null)
		{
			Transform m_objFestivalIcon = m_objFestival.transform.Find("Festival_outline/Festival_icon3");
			
			if(m_objFestivalIcon != null)
			{
				Transform m_objFestivalIconSprite = m_objFestivalIcon.Find("Con");
				
				if(m_objFestivalIconSprite != null)
				{
					MBUtil.SetColor(m_objFestivalIconSprite.gameObject, color);
				}
			}
			
			Transform m_objFestivalParticle = m_objFestival.transform.Find("Effect");
			
			// The festival particle is changed only when a main frame exists. Without one, the
			// particle keeps whatever state it had before.
			if(m_objFestivalParticle != null && MBGlobal.Instance().m_MainFrame != null)
			{
				// At the VERY_LOW and LOW performance levels the festival particle stays off even
				// when the tile is brightened. Every other level turns it on.
				if(MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW
				   || MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
				{
					//저사양 기기에서는 페스티벌 이펙트를 켜지 않는다.
					m_objFestivalParticle.gameObject.SetActive(false);
				}
				else
				{
					m_objFestivalParticle.gameObject.SetActive(true);
				}
			}
		}

		//땅 이름 밝게
		if(m_objName != null)
		{
			MBWidgetUtil.SetColor(m_objName, MBColor.LandName(this, false));
		}
	}

	/// <summary>
	/// Pairs a sprite name with a building size type. The constructor copies both values into the
	/// public fields.
	/// </summary>
	public struct PreviewLandmarkData
	{
		public PreviewLandmarkData(string spriteName, MB_BUILDING_STANDARD sizeType)
		{
			this.spriteName = spriteName;
			this.sizeType = sizeType;
		}

		public string spriteName;
		public MB_BUILDING_STANDARD sizeType;
	}

	/// <summary>
	/// Asks the land manager to raise this tile's mission key, identifying the tile by n_Id.
	/// </summary>
	public void MissionStarUp()
	{
		MBLandManager.Instance().SetMissionKeyUpAndDown(this.n_Id, true);
	}

	//땅이벤트에 따른 이름 위치 설정
	public void SetNamePos(bool bDefault)
	{
		// With no name object there is nothing to place, so the method returns at once.
		if(m_objName == null)
		{
			return;
		}

		// Tax payment and tax refund tiles always use the offset position, even when bDefault is
		// true.
		if( e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT || e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND ) 
		{
			bDefault = false;
		}


		if(bDefault == true)
		{
			// The default name position is (5, -3) in local space.
			m_objName.transform.localPosition = new Vector3(5f, -3f, 0);
		}
		else
		{
			// LINE_1 and LINE_3 move the name left to (-30, -20), and other lines move it right to
			// (30, -20). For example, a tax refund tile on LINE_2 ends at (30, -20).
			if(this.emLandLine == MB_LAND_LINE.LINE_1 || this.emLandLine == MB_LAND_LINE.LINE_3)
			{
				m_objName.transform.localPosition = new Vector3(-30f, -20f, 0);
			}
			else
			{
				m_objName.transform.localPosition = new Vector3(30f, -20f, 0f);
			}
		}
	}
}
