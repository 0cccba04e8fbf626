/*
 * Drives how one board land shows changes of ownership. It runs the timed fade that swaps in the
 * owner's tile after a sale, sets owner markers for the airport land (id 24) and the bank and
 * tax-refund lands, and builds the two- and three-land combo decorations. ChangeOwner is the
 * general entry point. In competition mode, unless forced or direct-loading, it hands those
 * special lands to EventChangeOwner. EventChangeOwner calls back into ChangeBank or into
 * ChangeOwner with bForce set, so the hand-off does not loop. Combo creation records the owner in
 * m_comboCreateOrder, which the color setters read. Prefabs are loaded once and afterwards only
 * toggled active.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class MBLand : MonoBehaviour
{
	/// <summary>
	/// Chessman order that currently holds the airport effect; EventChangeOwner compares against it
	/// to skip updates that change nothing.
	/// </summary>
	public MB_CHESSMAN							AirPortOrder
	{
		get { return m_airPortOrder; }
		set { m_airPortOrder = value; }
	}
	
	/// <summary>
	/// Chessman order that owns the bank marker; EventChangeOwner writes it before ChangeBank or
	/// SellLand runs.
	/// </summary>
	public MB_CHESSMAN							BankOrder
	{
		get { return m_bankOrder; }
		set { m_bankOrder = value; }
	}
	
	/// <summary>
	/// Chessman order that owns the tax-refund marker; EventChangeOwner returns early when asked to
	/// set the same value again.
	/// </summary>
	public MB_CHESSMAN							TaxOrder
	{
		get { return m_taxOrder; }
		set { m_taxOrder = value; }
	}

	/* 땅 차지(Open)에 대한 처리 */
	void UpdateLandOpenBySell()
	{
		// Runs only for the SELL open type, and only while f_objNameTimer is positive; a timer of
		// zero means no open animation is in progress.
		if (e_OpenType == MB_LAND_OPEN_TYPE.SELL)
		{
			if (f_objNameTimer > 0.0f)
			{
				// The timer covers two spans of SHOW_OPEN_LAND_TIME (T). Below T the current tile
				// fades out; from T to 2T the new tile fades in and then back out.
				f_objNameTimer += Time.deltaTime;
				if (f_objNameTimer >= MBConst.SHOW_OPEN_LAND_TIME)
				{
					float f = 1.0f;
					Color emObjColor = MBColor.Land();									/* 땅 색상 정보 사전 저장 처리. */
					// Clamping to 2T caps f2 at 1, so sin(PI * 1) takes the tile alpha back to 0
					// on the final frame before the color is restored.
					f_objNameTimer = Mathf.Min(f_objNameTimer, MBConst.SHOW_OPEN_LAND_TIME * 2);

					/* 땅 이름 중앙 계산은 ChangeTile 호출 전 처리 필요. */
					if (f_objNameTimer - Time.deltaTime < MBConst.SHOW_OPEN_LAND_TIME)
					{
						ChangeTile(MBLandManager.Instance().GetLandTile(this));
						UINameStringUpdate();
					}
				
					// f2 goes from 0 to 1 across the second span, so the tile alpha follows a sine
					// arch. With T = 1 and a timer of 1.5, f2 = 0.5 and the alpha is sin(PI/2) =
					// 1, the brightest point.
					float f2 = (f_objNameTimer - MBConst.SHOW_OPEN_LAND_TIME) / MBConst.SHOW_OPEN_LAND_TIME;
					float f3 = Mathf.Sin(MBConst.PI * f2);
					ChangeLandTileColor(new Color(1.0f, 1.0f, 1.0f, f * f3));
				
					// The name alpha rises linearly with f2 instead of following the arch, so the
					// name stays visible as the tile fades.
					UINameAlpha(f2);
					// End of the animation: the pre-saved land color comes back and the timer
					// returns to 0, which stops further updates. The x/y position is reset from
					// v_OrgPos, and the current z is kept.
					if (f_objNameTimer >= MBConst.SHOW_OPEN_LAND_TIME * 2)
					{
						/* 땅 상단에 표시되는 땅 이름 표시 색상 지정 처리. */
						ChangeLandTileColor(emObjColor);								/* 땅 색상 변경 */
						f_objNameTimer = 0.0f;
						transform.localPosition = new Vector3(v_OrgPos.x, v_OrgPos.y, transform.localPosition.z);
						UINameColor(MBColor.LandName(this, !bln_OpenLanded));			/* 땅 이름 색상 변경 */
					}
				}
				else																	/* 밝기 감소 처리(간헐적 끌림) */
				{
					// First span: the tile alpha falls linearly, e.g. T = 1 and a timer of 0.25
					// give 0.75, while the name stays fully opaque.
					MBWidgetUtil.SetAlpha(obj_TileCurrent, 1.0f - (f_objNameTimer / MBConst.SHOW_OPEN_LAND_TIME));
					UINameAlpha(1.0f);
				}
			}
		}
	}


	/////////////////////////////////// 은행/공항/세금  ///////////////////////////////////
	public void EventChangeOwner(MB_CHESSMAN e_order, int _airPortType=0, int nReamainTurn = 0)
	{
		Debug.Log1("EventChangeOwner");
		// Airport land. The same order with the same remaining turns returns at once. The same
		// order with different turns sets bSameOrder, which keeps the current color children and
		// only refreshes the turn label.
		if(n_Id == 24)		// 공항스킬을 사용하면 공항비행선 히스토리가 초기화 됨
		{
			bool bSameOrder = false;
			if(e_order == AirPortOrder)
			{
				if(m_nSkillRemainTurn == nReamainTurn)				
					return;
				else
					bSameOrder = true;				
			}
			Debug.Log1("sameOrder : " + bSameOrder);
			AirPortOrder = e_order;
			m_nSkillRemainTurn = nReamainTurn;

			// 이펙트를 아직 생성하지 않았다면 생성시켜줌
			if(MBLandManager.Instance().m_objAirBalloon == null)
			{
				MBLandManager.Instance().m_objAirBalloon = MBUtil.LoadPrefabOrigTransform (MBResConst.IN_GAME_PREFAB_PATH + "EventLand_travel", m_objBoardOver);
			}
				
			// 이펙트가 이전에 있던 객체에 대한 정보는 초기화시켜줌
			if(bSameOrder == false)
			{
				GameObject objParent = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root/Owner_eff").gameObject;
				if(objParent != null)
					objParent.SetActive(false);
				objParent = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root/Mine_eff").gameObject;
				if(objParent != null)
					objParent.SetActive(false);
				if(MBLandManager.Instance().m_objBasket != null)
				{
					MBLandManager.Instance().m_objBasket.GetComponent<UISprite>().spriteName = "event_land_1_4_2";
				}
			}

			// 오더가 NULL로 들어왔다... 이펙트를 꺼줘야함
			if(e_order == MB_CHESSMAN.NULL)
				return;

			MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(e_order);
			int nAirPortType = _airPortType;
			// In competition with a mission set and no explicit type, mission 123 selects type 1
			// (Owner_eff group); any other mission selects type 2, which takes the general
			// Mine_eff branch.
			if(MBGlobal.Instance().IsCompetition && MBGamePlayManager.Instance ().m_competitionMissionClass != null && MBLandManager.Instance().m_objAirBalloon != null && nAirPortType == 0)
			{
				if(MBGamePlayManager.Instance ().m_competitionMissionClass.m_nMissionId == 123)
				{
					nAirPortType = 1;
				}
				else
				{
					nAirPortType = 2;
				}
			}
			if(nAirPortType == 1)		// 대사 경쟁전
			{
				// objAirParentOwner is cached on first use, so later calls skip the Find and reuse
				// the cached group.
				if(objAirParentOwner == null)
				{
					GameObject objEffect = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root/Owner_eff").gameObject;
					if(objEffect == null)
						return;
					else		// 색깔을 바꿀 수 있도록 미리 가져옴
						objAirParentOwner = objEffect;
				}
				
				objAirParentOwner.SetActive(true);
				
				GameObject objRed = objAirParentOwner.transform.Find("red").gameObject;
				GameObject objBlue = objAirParentOwner.transform.Find("blue").gameObject;
				objRed.SetActive(false);
				objBlue.SetActive(false);
				// Wait position 0 shows red and any other shows blue; the basket sprite is
				// switched to match.
				if(chessmanObj.nWaitPos == 0)
				{
					objRed.SetActive(true);
					if(MBLandManager.Instance().m_objBasket != null)
					{
						MBLandManager.Instance().m_objBasket.GetComponent<UISprite>().spriteName = "event_land_1_4_2_red";
					}
				}
				else
				{
					objBlue.SetActive(true);
					if(MBLandManager.Instance().m_objBasket != null)
					{
						MBLandManager.Instance().m_objBasket.GetComponent<UISprite>().spriteName = "event_land_1_4_2_blue";
					}
				}
			}
			else		// 일반적인 상황
			{
				if(objAirParentOwner == null)
				{
					GameObject objEffect = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root/Mine_eff").gameObject;
					if(objEffect == null)
						return;
					else		// 색깔을 바꿀 수 있도록 미리 가져옴
						objAirParentOwner = objEffect;
				}
				
				objAirParentOwner.SetActive(true);
				
				GameObject objRed = objAirParentOwner.transform.Find("red").gameObject;
				GameObject objBlue = objAirParentOwner.transform.Find("blue").gameObject;
				GameObject objYellow = objAirParentOwner.transform.Find("yellow").gameObject;
				// When the order is unchanged, the previously active color child is left on, so
				// only the turn label below can change.
				if(bSameOrder == false)
				{
					objRed.SetActive(false);
					objBlue.SetActive(false);
					objYellow.SetActive(false);
				}
				
				if(MBGlobal.Instance().IsCompetition)			// 경쟁전일때
				{
					if(chessmanObj.nWaitPos == 0)
						objRed.SetActive(true);
					else
						objBlue.SetActive(true);
				}
				else
				{
					// The turn counter is always hidden first and shown again only for a positive
					// remaining-turn count, so a count of 0 clears it.
					Transform trans = objAirParentOwner.transform.Find("turn_count");
					if(trans != null)
					{
						trans.gameObject.SetActive(false);
					}
					if(nReamainTurn > 0 && trans != null)
					{
						trans.gameObject.SetActive(true);
						UILabel label = trans.Find("count").GetComponent<UILabel>();
						if(label != null)
						{
							label.text = nReamainTurn.ToString();
						}
					}
					// Team play colors by team (A_1 and A_2 red, the rest blue). Otherwise wait
					// position 0 is red, 1 is blue and any other value is yellow.
					if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
					{
						if(chessmanObj.e_Team == MB_TEAM.TEAM_A_1 || chessmanObj.e_Team == MB_TEAM.TEAM_A_2)
							objRed.SetActive(true);
						else
							objBlue.SetActive(true);
					}
					else
					{
						if(chessmanObj.nWaitPos == 0)
							objRed.SetActive(true);
						else if(chessmanObj.nWaitPos == 1)
							objBlue.SetActive(true);
						else
							objYellow.SetActive(true);
					}
				}
			}
		}
		
		// A NULL order removes the bank marker and sells the land. Any other order goes through
		// ChangeBank and then shows a red or blue marker by wait position; the marker prefab is
		// loaded only once.
		if(e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
		{
			BankOrder = e_order;
			if(e_order == MB_CHESSMAN.NULL)			// 파산비를 사용하여 사라짐
			{
				if(objOwnerBank != null)
				{
					Destroy(objOwnerBank);
				}
				
				SellLand (false, false, true);
			}
			else
			{
				/* 타일 가운데 위치에 점/색상 표시 */
				ChangeBank(e_order);

				MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(e_order);
				
				if(objOwnerBank == null)
				{
					objOwnerBank = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH+"Tile_Owner_bank", ObjBoardOver, false);
				}
				GameObject objRed = objOwnerBank.transform.Find(string.Format("Bank_{0}", "red")).gameObject;
				GameObject objBlue = objOwnerBank.transform.Find(string.Format("Bank_{0}", "blue")).gameObject;
				objRed.SetActive(false);
				objBlue.SetActive(false);
				if(chessmanObj.nWaitPos == 0)
				{
					objRed.SetActive(true);
				}
				else
				{
					objBlue.SetActive(true);
				}
			}
		}
		else if(e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
		{
			// Unlike the bank branch, the tax branch does nothing when the order is unchanged.
			if(e_order == TaxOrder)
				return;
			
			TaxOrder = e_order;
			if(e_order == MB_CHESSMAN.NULL)			// 세금 두배 스킬을 사용하여 사라짐
			{
				// bForce = true keeps ChangeOwner from sending this land back to EventChangeOwner
				// in competition mode. ChangeOwner leaves e_Owner untouched for tax-refund lands.
				ChangeOwner(e_order, false, true);
				if(objOwnerLucky != null)
				{
					Destroy(objOwnerLucky);
				}
			}
			else
			{
				/* 타일 가운데 위치에 점/색상 표시 */
				ChangeOwner(e_order, false, true);

				MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(e_order);
				
				if(objOwnerLucky == null)
				{
					objOwnerLucky = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH+"Tile_Owner_lucky", ObjBoardOver, false);
				}
				GameObject objRed = objOwnerLucky.transform.Find(string.Format("Lucky_{0}", "red")).gameObject;
				GameObject objBlue = objOwnerLucky.transform.Find(string.Format("Lucky_{0}", "blue")).gameObject;
				objRed.SetActive(false);
				objBlue.SetActive(false);
				if(chessmanObj.nWaitPos == 0)
				{
					objRed.SetActive(true);
				}
				else
				{
					objBlue.SetActive(true);
				}
			}
		}
	}
	/////////////////////////////////// 은행/공항/세금  ///////////////////////////////////


	/* 소유권 변경 */
	public void ChangeOwner(MB_CHESSMAN e_Src, bool bDirectLoad = false, bool bForce = false)
	{
		// The hand-off happens only when competition mode is on and neither bForce nor bDirectLoad
		// is set. Calls from EventChangeOwner pass bForce, which prevents recursion.
		if(bForce == false && MBGlobal.Instance().IsCompetition && bDirectLoad == false)
		{
			if(n_Id == 24 || e_LandEventType == MB_LAND_EVENT_TYPE.BANK || e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
			{
				EventChangeOwner(e_Src);			// 공항, 은행, 세금임
				return;
			}
		}
		
		// Any positive value starts the open-animation timer on the next update; 0 would leave it
		// idle.
		f_objNameTimer = 0.0001f;								/* 땅 구매 후 타일 중앙 위치에 표시하기 위해 즉시 시작 처리 */
		// Tax-refund lands keep their e_Owner; their holder is tracked in TaxOrder instead.
		if (e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND)
		{
			e_Owner = e_Src;									/* 땅 소유자 지정 */
		}
		bln_Opened = true;										/* 구매된 땅 이므로 땅 정보 표시 */
		e_OpenType = MB_LAND_OPEN_TYPE.BUY;						/* 땅에 대한 입찰/구매 처리 */	
		// Each building receives the land's nation id before its owner, so the owner change sees
		// the current nation.
		for (int i = 0; i < l_Building.Count; ++i)
		{
			l_Building[i].m_nBuildingNationID = (int)obj_LandData.m_objNation.m_eNation;
			l_Building[i].ChangeOwner(e_Src);							/* 땅의 건물 소유권 지정 */
		}
		// With no owner, skill objects are cleared and the price reverts to the not-owned colors.
		// Otherwise only the LandChangeOwner flag is raised.
		if (m_eOwner == MB_CHESSMAN.NULL)
		{
			DeactiveAllSkillObject();

			UIPriceColor(MBColor.GetPriceColor(false), MBColor.GetPriceOutLineColor(false));
		}
		else
		{
			LandChangeOwner = true;
		}
		// Direct loading skips the capture effect, so restored state appears without animation.
		if(bDirectLoad == false)
		{
			LoadChangeOwnerEffect();
		}
	}	

	/* 소유권 변경 - 은행 */
	public void ChangeBank(MB_CHESSMAN e_Src)
	{
	    // A NULL owner reverts the open type to START_OPEN without starting the timer and leaves
	    // the buildings unchanged. The sub-type is set to BANK either way.
	    e_Owner = e_Src;                       			/* 땅 소유자 지정 */
		bln_Opened = true;                             	/* 구매된 땅 이므로 땅 정보 표시 */
		if (e_Src != MB_CHESSMAN.NULL)
		{
			e_OpenType = MB_LAND_OPEN_TYPE.BUY;            /* 땅에 대한 입찰/구매 처리 */
			f_objNameTimer = 0.0001f;                     	/* 땅 구매 후 타일 중앙 위치에 표시하기 위해 즉시 시작 처리 */
		}
		else
		{
			e_OpenType = MB_LAND_OPEN_TYPE.START_OPEN;	   	/* 원상태 복귀 */
		}
		e_SubOpenType = MB_LAND_SUB_OPEN_TYPE.BANK;       	/* 은행에 대한 건물로 변경 */	
		if (e_Src != MB_CHESSMAN.NULL)
		{
			for (int i = 0; i < l_Building.Count; ++i)
			{
				l_Building[i].m_nBuildingNationID = (int)obj_LandData.m_objNation.m_eNation;
				l_Building[i].ChangeOwner(e_Src);                /* 땅의 건물 소유권 지정 */
			}
		}
		// The effect call passes bCompulsion = false, so LoadChangeOwnerEffect returns at once
		// when the stored owner is NULL.
		if (m_eOwner != e_Src)
		{
			DeactiveAllSkillObject();

			UIPriceColor(MBColor.GetPriceColor(false), MBColor.GetPriceOutLineColor(false));

			LoadChangeOwnerEffect(false);
		}
	}

	/* 소유권이 변경 되었을때의 이펙트를 보여주는 함수 */
	public void LoadChangeOwnerEffect(bool bCompulsion=false)
	{
		// Skipped when there is no owner unless bCompulsion forces it.
		if(m_eOwner == MB_CHESSMAN.NULL && bCompulsion == false)
		{
			return;
		}
		string szEffect2 = MBResConst.IN_GAME_PREFAB_PATH + "Board_Get effect01";
		GameObject directObj1 = MBUtil.LoadPrefabOrigTransform(szEffect2, m_objBoardOver);
		// LINE_RIGHT keeps the prefab's rotation; every other direction turns it 180° about Y to
		// mirror the effect.
		if(emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
		{
			directObj1.transform.rotation = Quaternion.Euler(0,0,0);
		}
		else
		{
			directObj1.transform.rotation = Quaternion.Euler(0,180,0);
		}
	}

	/// <summary>
	/// Maps each chessman order standing on this land to its chessman. It returns null, not an
	/// empty list, when no orders are listed, so callers must check for null.
	/// </summary>
	public List<MBChessMan> GetLandChessman()
	{
		List<MBChessMan> chessManlist = new List<MBChessMan>();
		for(int i = 0; i < m_listOnChessMan.Count; ++i)
		{
			MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(m_listOnChessMan[i]);
			
			chessManlist.Add(chessmanObj);
		}
		if(chessManlist.Count == 0)
			return null;
		
		return chessManlist;
	}



	/* 콤보 생성시 연기 이펙트 출력 */
	public void CreateComboMakeEffect()
	{
		// LINE_RIGHT mirrors the smoke through a negative x scale. Only LINE_3 and LINE_4 get an
		// explicit position; other lines keep the prefab's own position.
		string sz_Prefab = MBResConst.IN_GAME_PREFAB_PATH + "Triple_ComBo_FX";
		
		GameObject directObj = MBUtil.LoadPrefabOrigTransform(sz_Prefab, m_objBoardOver);
		
		Vector3 objScale = directObj.transform.localScale;
		if (emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
		{
			directObj.transform.localScale = new Vector3(objScale.x * -1, objScale.y, objScale.z);
		}
		else
		{
			directObj.transform.localScale = new Vector3(objScale.x, objScale.y, objScale.z);
		}
		
		if(emLandLine == MB_LAND_LINE.LINE_3)
		{
			directObj.transform.localPosition = new Vector3(151.0f, -95.0f);
		}
		else if(emLandLine == MB_LAND_LINE.LINE_4)
		{
			directObj.transform.localPosition = new Vector3(-151.0f, -95.0f);
		}
	}
	
	/// <summary>
	/// Only deactivates the object; CreateComboObject reactivates and reuses it.
	/// </summary>
	public void DestroyCombo()																/* 두 개 연결 콤보 삭제 */
	{
		if (m_objCombo != null)
		{
			m_objCombo.SetActive(false);
		}
	}
	/// <summary>
	/// Only deactivates; CreateThreepleCombo reactivates the same object without rebuilding it.
	/// </summary>
	public void DestroyThreeCombo()														/* 세 개 연결 콤보 삭제 */
	{
		if (m_objThreeCombo != null)
		{
			m_objThreeCombo.SetActive(false);
		}
	}
	public void CreateThreepleCombo(bool bDirectLogin = false)
	{
		if (m_objThreeCombo != null)
		{
			m_objThreeCombo.SetActive(true);
		}
		else
		{
			string sz_Prefab = string.Format("{0}Tile_Combo3", MBResConst.IN_GAME_PREFAB_PATH);
			m_objThreeCombo = MBUtil.LoadPrefabOrigTransform(sz_Prefab, ObjBoardOver);
			m_objThreeCombo.name = "ComboOBJ";
			
			GameObject labelL = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelL").gameObject;
			labelL.SetActive(false);
			
			GameObject labelR = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelR").gameObject;
			labelR.SetActive(false);
			
			
			float f_Test = 0.715f;
			if (emLandLine == MB_LAND_LINE.LINE_1)
			{
				m_objThreeCombo.transform.localScale = new Vector3(f_Test, f_Test, f_Test);
				m_objThreeCombo.transform.localPosition = new Vector3(-68.0f, 40f, 0.0f);
				
				labelR.SetActive(true);
			}
			else if (emLandLine == MB_LAND_LINE.LINE_2)
			{
				m_objThreeCombo.transform.localScale = new Vector3(f_Test * -1, f_Test, f_Test);
				m_objThreeCombo.transform.localPosition = new Vector3(68.0f, 40f, 0.0f);
				
				labelL.SetActive(true);
			}
			else if (emLandLine == MB_LAND_LINE.LINE_3)
			{
				m_objThreeCombo.transform.localScale = new Vector3(f_Test, f_Test, f_Test);
				m_objThreeCombo.transform.localPosition = new Vector3(78.0f, -41.0f, 0.0f);
				
				labelR.SetActive(true);
			}
			else
			{
				m_objThreeCombo.transform.localScale = new Vector3(f_Test * -1, f_Test, f_Test);
				m_objThreeCombo.transform.localPosition = new Vector3(-78.0f, -41.0f, 0.0f);
				
				labelL.SetActive(true);
			}
			
			if(bDirectLogin == false)
			{
				/* 트리플 콤보 스킬 발생 사운드 출력 */
				MBSoundManager.Instance().PlayOneVoice("nar_triple");
			}
		}
		// The owner is recorded on every call, including reactivation, so SetThreepleComboColor
		// colors by the current owner.
		m_comboCreateOrder = e_Owner;			// 주인을 기록해둠
		SetThreepleComboColor();
	}
	public void SetThreepleComboColor(bool isGray = false)
	{
		// m_objThreeCombo must already exist, since it is used before any other check; call this
		// only after CreateThreepleCombo. An unknown owner leaves the colors unchanged.
		GameObject barObj = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/Bar").gameObject;
		GameObject labelObj = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel").gameObject;
		
		MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(m_comboCreateOrder);
		if(chessmanObj == null)
		{
			return;
		}
		
		Color colortemp = Color.white;
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			colortemp = MBUtil.GetComboTeamColor(chessmanObj.e_Team);
		}
		else
		{
			colortemp = MBUtil.GetComboColor(chessmanObj.nUserInfoIndex);
		}
		// Graying scales every channel to about 31% and then restores full alpha, e.g. (1, 0.5, 0,
		// 1) becomes (0.31, 0.16, 0, 1).
		if(isGray)
		{
			colortemp = colortemp * 0.3137255f;
			colortemp.a = 1.0f;
		}
		
		UISprite uisprite = barObj.transform.Find("barRdeco").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			// Depth offsets layer the parts: bg +0, the main bars +1, and the deco pieces +2.
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 2);
		}

		uisprite = barObj.transform.Find("barLdeco").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 2);
		}
		
		uisprite = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/bg").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 0);
		}
		
		// 2번칼라
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			colortemp = MBUtil.GetComboTeamColor2(chessmanObj.e_Team);
		}
		else
		{
			colortemp = MBUtil.GetComboColor2(chessmanObj.nUserInfoIndex);
		}
		if(isGray)
		{
			colortemp = colortemp * 0.3137255f;
			colortemp.a = 1.0f;
		}
		
		uisprite = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/Bar/deco").GetComponent<UISprite>();			// bar (2)
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 2);
		}

		uisprite = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/Bar/BarR").GetComponent<UISprite>();			// bar
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 1);
		}

		uisprite = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/Bar/BarL").GetComponent<UISprite>();			// bar
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 1);
		}
		// 3번칼라
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			colortemp = MBUtil.GetComboTeamColor3(chessmanObj.e_Team);
		}
		else
		{
			colortemp = MBUtil.GetComboColor3(chessmanObj.nUserInfoIndex);
		}
		if(isGray)
		{
			colortemp = colortemp * 0.3137255f;
			colortemp.a = 1.0f;
		}
		
		// Both labels use this fixed text color whatever the owner or gray state.
		Color FontColorTemp = new Color(253f/255f, 206f/255f, 120f/255f, 1.0f);
		
		UILabel uilabel = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelL").GetComponent<UILabel>();			// bar
		if(null != uilabel)
		{
			uilabel.text = MBText.ingame_landinfo_buff_triple;
			uilabel.color = FontColorTemp;
			MBWidgetUtil.SetDepthAdd(uilabel.gameObject, 1);
		}
		
		uilabel = m_objThreeCombo.transform.Find("Tile_Combo_Ani/Combo_1/ComboLabel/LabelR").GetComponent<UILabel>();			// bar
		if(null != uilabel)
		{
			uilabel.text = MBText.ingame_landinfo_buff_triple;
			uilabel.color = FontColorTemp;
			MBWidgetUtil.SetDepthAdd(uilabel.gameObject, 1);
		}
	}


	
	/// <summary>
	/// The prefab is loaded on first use and only reactivated afterwards. Scale is reset to 0.715
	/// each call, and the method always returns true.
	/// </summary>
	public bool CreateComboObject(bool bDirectLogin = false)														/* 두 개 연결 콤보 생성 */
	{
		string sz_Prefab = string.Format("{0}Tile_Combo2", MBResConst.IN_GAME_PREFAB_PATH);
		if(m_objCombo == null)
		{
			m_objCombo = MBUtil.LoadPrefabOrigTransform(sz_Prefab, ObjBoardOver);
		}
		else if(m_objCombo.activeInHierarchy == false)
		{
			m_objCombo.SetActive(true);
		}
		m_objCombo.name = "ComboOBJ";
		
		Animator m_animator = m_objCombo.transform.Find("Tile_Combo_Ani").GetComponent<Animator>();
		
		float f_Test = 0.715f;
		m_objCombo.transform.localScale = new Vector3(f_Test, f_Test, f_Test);
		if (emLandLine == MB_LAND_LINE.LINE_1)
		{
			if(m_animator.GetCurrentAnimatorStateInfo(0).IsName("Tile_Combo2_1") == false)
			{
				m_animator.Rebind();
				m_animator.Play("Tile_Combo2_1");
			}
			m_objCombo.transform.localPosition = new Vector3(-97.9f * f_Test, 48.95f * f_Test, 0.0f);
		}
		else if (emLandLine == MB_LAND_LINE.LINE_3)
		{
			if(m_animator.GetCurrentAnimatorStateInfo(0).IsName("Tile_Combo2_1") == false)
			{
				m_animator.Rebind();
				m_animator.Play("Tile_Combo2_1");
			}
			m_objCombo.transform.localPosition = new Vector3(6.99f * f_Test, -8.39f * f_Test, 0.0f);
		}
		else if (emLandLine == MB_LAND_LINE.LINE_2)
		{
			if(m_animator.GetCurrentAnimatorStateInfo(0).IsName("Tile_Combo2_2") == false)
			{
				m_animator.Rebind();
				m_animator.Play("Tile_Combo2_2");
			}
			m_objCombo.transform.localPosition = new Vector3(223.77f * f_Test, 51.74f * f_Test, 0.0f);
		}
		else
		{
			if(m_animator.GetCurrentAnimatorStateInfo(0).IsName("Tile_Combo2_2") == false)
			{
				m_animator.Rebind();
				m_animator.Play("Tile_Combo2_2");
			}
			m_objCombo.transform.localPosition = new Vector3(114.68f * f_Test, -8.39f * f_Test, 0.0f);
		}
		
		if(bDirectLogin == false)
		{
			/* 콤보 스킬 발생 사운드 출력 */
			MBSoundManager.Instance().PlayOneVoice("nar_combo");
		}


		m_comboCreateOrder = e_Owner;			// 주인을 기록해둠
		SetComboColor();

		return true;
	}

	public void SetComboColor(bool isGray = false)
	{
		// Same three-color scheme as SetThreepleComboColor, applied to the two-combo object's
		// parts; m_objCombo must exist before this is called.
		MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(m_comboCreateOrder);
		if(chessmanObj == null)
		{
			return;
		}
		
		Color colortemp = Color.white;
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			colortemp = MBUtil.GetComboTeamColor(chessmanObj.e_Team);
		}
		else
		{
			colortemp = MBUtil.GetComboColor(chessmanObj.nUserInfoIndex);
		}
		if(isGray)
		{
			colortemp = colortemp * 0.3137255f;
			colortemp.a = 1.0f;
		}
		
		UISprite uisprite = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/bar (1)").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 2);
		}

		uisprite = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/bar (2)").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 2);
		}
		
		uisprite = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/bg").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 0);
		}
		
		// 2번칼라
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			colortemp = MBUtil.GetComboTeamColor2(chessmanObj.e_Team);
		}
		else
		{
			colortemp = MBUtil.GetComboColor2(chessmanObj.nUserInfoIndex);
		}
		if(isGray)
		{
			colortemp = colortemp * 0.3137255f;
			colortemp.a = 1.0f;
		}
		
		uisprite = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/deco").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 2);
		}

		uisprite = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/bar").GetComponent<UISprite>();
		if(null != uisprite)
		{
			uisprite.color = colortemp;
			MBWidgetUtil.SetDepthAdd(uisprite.gameObject, 1);
		}
		// 3번칼라
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			colortemp = MBUtil.GetComboTeamColor3(chessmanObj.e_Team);
		}
		else
		{
			colortemp = MBUtil.GetComboColor3(chessmanObj.nUserInfoIndex);
		}
		if(isGray)
		{
			colortemp = colortemp * 0.3137255f;
			colortemp.a = 1.0f;
		}
		
		Color FontColorTemp = new Color(253f/255f, 206f/255f, 120f/255f, 1.0f);
		
		UILabel uilabel = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/Label1").GetComponent<UILabel>();
		if(null != uilabel)
		{
			uilabel.text = MBText.ingame_landinfo_buff_combo;
			uilabel.color = FontColorTemp;
			MBWidgetUtil.SetDepthAdd(uilabel.gameObject, 1);
		}
		
		uilabel = m_objCombo.transform.Find("Tile_Combo_Ani/Combo_1/Label2").GetComponent<UILabel>();
		if(null != uilabel)
		{
			uilabel.text = MBText.ingame_landinfo_buff_combo;
			uilabel.color = FontColorTemp;
			MBWidgetUtil.SetDepthAdd(uilabel.gameObject, 1);
		}
	}

	/* 콤보 타일 생성 (소유자 색상 타일) */
	public void LoadComboTile()
	{
		// The color name comes from the owner's user index in SINGLE play and from the owner's
		// team otherwise. The owner's chessman must resolve, because its fields are read directly.
		string szColor = "red";
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
		{
			MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(e_Owner);
			szColor = MBUtil.GetUserColorName(chessmanObj.nUserInfoIndex);
		}
		else
		{
			MBChessMan chessmanObj = MBChessManManager.Instance().GetChessManByOrder(e_Owner);
			szColor = MBUtil.GetUserTeamColorName(chessmanObj.e_Team);
		}
		
		// Builds the prefab name, e.g. a board size of 8, color "red" and LINE_RIGHT give
		// "Tile3_red 1". Board sizes other than 8 or 9 get no digit.
		string sz_Prefab = MBResConst.IN_GAME_PREFAB_PATH + "Tile";
		if(MBConst.BOARD_SIZE == 8)
		{
			sz_Prefab += "3";
		}
		if(MBConst.BOARD_SIZE == 9)
		{
			sz_Prefab += "4";
		}
		sz_Prefab += "_";
		sz_Prefab += szColor;
		if(m_emLandDirection == MB_LAND_DIRECTION.LINE_RIGHT)
		{
			sz_Prefab += " 1";
		}
		
		// The built name is used only when the tile is first created. Later calls just reactivate
		// the existing tile, even if the owner's color has since changed.
		if(m_objCombo_Tile == null)
		{
			m_objCombo_Tile = MBUtil.LoadPrefabOrigTransform(sz_Prefab, gameObject);
		}
		else
		{
			m_objCombo_Tile.SetActive(true);
		}
		m_objCombo_Tile.GetComponent<UISprite>().depth = 400;
	}

	/* 콤보 효과 및 콤보 타일 숨김 */
	public void RemoveComboObject()
	{
		// Hides the two-combo decoration and the owner tile; the three-combo object is left as it
		// is.
		if(m_objCombo != null)
		{
			m_objCombo.SetActive(false);
		}
		if(m_objCombo_Tile != null)
		{
			m_objCombo_Tile.SetActive(false);
		}
	}
}
