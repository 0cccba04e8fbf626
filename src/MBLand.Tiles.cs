/*
 * Drives how one board land looks and reacts: the tile sprite, the band overlay and the name
 * label, per-land highlight effects, draw depth, movement along the board and the info shown when
 * the land is clicked. ChangeTile picks sprite names from the land's event type, owner, direction
 * and tile color. MakeMyEffect and MakeCheckArrow go through MBLandManager's land list, so only
 * one land carries each effect at a time. GetLandFromHere walks land ids around the board,
 * wrapping and skipping unused ids. ClickedLandInfoPopup either opens a local popup or sets
 * MBEventLand's current land and map type before calling MBNetworkTCP.SendEventLandInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MBLand : MonoBehaviour
{
	/// <summary>
	/// Builds the tile sprite name in strSpriteName. It starts from the "tile_num_line_3_" prefix
	/// and branches on event type. A NONE tile later overrides every earlier choice. The band child
	/// then gets its own name, reusing the same variable.
	/// </summary>
	public void ChangeTile(MB_LAND_TILE e_Tile)
	{
		bool blnFlag = false;
		
		// Edge lands are left untouched here; SetTileDepth also handles them on a separate path.
		if(MBLandManager.Instance().IsEdgeLand(n_Id))
			return;

		// The label font size stays 50 except on tax payment and refund lands, which use 45; it is
		// applied to the name label further down.
		int nFontSIze = 50;
		int nTaxTrailerSize = 45;
		int nUseFootSize = nFontSIze;

		// Ordinary tiles append MBUtil.GetTileColorName(e_Tile) to this prefix, giving the prefix
		// followed by that color suffix.
		string strSpriteName = "tile_num_line_3_";
		string strAtlasesName = "ingame_board";

		if(e_Tile == MB_LAND_TILE.ID_1 && IsFestivalLand())
		{
			e_Tile = MB_LAND_TILE.ID_1;
		}

		// ID_8 is treated as ID_1, so both get the same color suffix below.
		if(e_Tile == MB_LAND_TILE.ID_8)
		{
			e_Tile = MB_LAND_TILE.ID_1;
		}
		
		// 황금열쇠 land타입
		if(e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY)
		{
			// Gold key lands hide the name, the inner tile and the price, and mirror the tile with
			// an x scale of -1. The later else-if chain skips GOLDKEY, so this sprite survives
			// unless the tile is NONE.
			m_objName.SetActive(false);
			transform.Find("Tile/Tile").gameObject.SetActive(false);
			UIPriceEnable(false);
			
			strSpriteName = "tile_num_line_4_Festival";
			if(emLandDirection == MB_LAND_DIRECTION.LINE_LEFT){
				strSpriteName = "tile_num_line_3_Festival";
			}
			obj_TileCurrent.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		
 
		// 납부 환급 타입.
		if(e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT || e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
		{
			// 환급.
			if(e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
			{
				// A refund land with no TaxOrder uses the green sprite. Otherwise it uses the
				// colored prefix sprite. Either way the price is hidden and the smaller font is
				// used.
				UIPriceEnable(false);

				nUseFootSize = nTaxTrailerSize;
				
				Color colorTileEmpty = Color.white;
				if(TaxOrder == MB_CHESSMAN.NULL)
				{
					// The line digit swaps with direction: 3 by default, 4 on LINE_LEFT. The
					// payment branch below follows the same rule.
					strSpriteName = "tile_num_line_3_green";
					if(emLandDirection == MB_LAND_DIRECTION.LINE_LEFT){
						strSpriteName = "tile_num_line_4_green";
					}
				}
				else
				{
					strSpriteName += MBUtil.GetTileColorName(e_Tile);
					colorTileEmpty = new Color(0f, 44f / 255f, 1f);
				}
			}
			// 납부.
			else
			{
				UIPriceEnable(false);
				strSpriteName = "tile_num_line_3_green";
				if(emLandDirection == MB_LAND_DIRECTION.LINE_LEFT){
					strSpriteName = "tile_num_line_4_green";
				}

				nUseFootSize = nTaxTrailerSize;
			}
		}
		else if(e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL && m_eOwner == MB_CHESSMAN.NULL)
		{
			// For an unowned festival land in a running game (not a direct login, state not NULL)
			// with FestivalTileFlag set, the tile shows green and SetNamePos is not called.
			// Otherwise it uses the event-place or festival sprite and moves the name.
			if(!MBGlobal.Instance().IsDirectLogin
				&& MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.NULL
				&& FestivalTileFlag)
			{
				strSpriteName = "tile_num_line_3_green";
			}
			else
			{
				if(EventLandType == FM_EVENTLAND_TYPE.MainEventPlace || EventLandType == FM_EVENTLAND_TYPE.MultyEventPlace)
				{
					strSpriteName = "tile_event_2";
				}
				else
				{
					strSpriteName = "tile_num_line_1_Festival_real";
				}

				SetNamePos(false);
			}

			// A SELL open type overrides the green choice above, so a sold festival land always
			// shows the event-place or festival sprite.
			if(e_OpenType == MB_LAND_OPEN_TYPE.SELL)
			{
				if(EventLandType == FM_EVENTLAND_TYPE.MainEventPlace || EventLandType == FM_EVENTLAND_TYPE.MultyEventPlace)
				{
					strSpriteName = "tile_event_2";
				}
				else
				{
					strSpriteName = "tile_num_line_1_Festival_real";
				}

				SetNamePos(false);
			}
			// 타일의 방향을 원래 방향으로 되돌려준다.
			obj_TileCurrent.transform.localScale = Vector3.one;
		}
		else
		// 황금열쇠 이외.
		if(e_LandEventType != MB_LAND_EVENT_TYPE.GOLDKEY)
		{
			// Covers bank lands, plain lands and owned festival lands: the sprite is the prefix
			// plus the color suffix.
			Color colorTileEmpty = Color.white;
			strSpriteName += MBUtil.GetTileColorName(e_Tile);
			colorTileEmpty = new Color(0f, 44f / 255f, 1f);

			// Owned festival lands on LINE_2 or LINE_4 are mirrored through scale rather than
			// through the sprite's flip setting.
			if(e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL && e_Owner != MB_CHESSMAN.NULL){
				if(m_emLandLine == MB_LAND_LINE.LINE_2 || m_emLandLine == MB_LAND_LINE.LINE_4){
					obj_TileCurrent.transform.localScale = new Vector3(-1f, 1f, 1f);
				}
			}
		}
		
		// 이펙트
		UILabel objLabel = m_objName.GetComponent<UILabel>();
		if(objLabel != null)
		{
			// Festival names get a white outline at 0.8 alpha. Every other type has its label
			// effect cleared, so a reused label does not keep an old outline.
			if(e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
			{
				objLabel.effectStyle = UILabel.Effect.Outline;
				objLabel.effectColor = new Color(1f, 1f, 1f, 0.8f);
			}
			else
			{
				objLabel.effectStyle = UILabel.Effect.None;
			}
		}
		
		// On LINE_LEFT this picks line_2_normal, otherwise line_1_normal.
		if(e_Tile == MB_LAND_TILE.NONE)
		{
			if(emLandDirection == MB_LAND_DIRECTION.LINE_LEFT){
				strSpriteName = "tile_num_line_2_normal";
			}else{
				strSpriteName = "tile_num_line_1_normal";
			}
		}

		obj_TileCurrent.GetComponent<UISprite>().spriteName = strSpriteName;
		// Unowned festival lands on LINE_LEFT are flipped horizontally through UISprite.flip. All
		// others are reset to no flip, so a tile that changes type loses an earlier flip.
		if(e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL && m_eOwner == MB_CHESSMAN.NULL)
		{
			obj_TileCurrent.GetComponent<UISprite>().flip = (emLandDirection == MB_LAND_DIRECTION.LINE_LEFT) ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		}
		else
		{
			obj_TileCurrent.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
		}
		

		// The name is kept to a single line with no letter spacing and squeezed to 0.7 width.
		if(null != objLabel)
		{
			objLabel.fontSize = nUseFootSize;
			objLabel.maxLineCount = 1;
			objLabel.spacingX = 0;
			m_objName.transform.localScale = new Vector3(0.7f, 1f, 1f);
		}

		// The first child of the tile is the band overlay, and strSpriteName is reused to name its
		// sprite. In competition mode the band is hidden on bank lands, and it is hidden on tax
		// lands.
		if(obj_TileCurrent.transform.childCount != 0)
		{
			if(MBGlobal.Instance().IsCompetition && e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
			{
				obj_TileCurrent.transform.GetChild(0).gameObject.SetActive(false);
			}
			
			// 납부 환급.
			if(e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT || e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
			{
				obj_TileCurrent.transform.GetChild(0).gameObject.SetActive(false);
			}
			else if(e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
			{
				// In a running game a festival band on LINE_LEFT is marked for a 180° Y rotation,
				// and its x position is made positive: for example, x = -20 becomes 20.
				if(!MBGlobal.Instance().IsDirectLogin
				&& MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.NULL)
				{
					strSpriteName = "tile_band";
					if(emLandDirection == MB_LAND_DIRECTION.LINE_LEFT){
						blnFlag = true;

						var pos = obj_TileCurrent.transform.GetChild(0).gameObject.transform.localPosition;
						if(pos.x < 0)
						{
							pos.x *= -1;
							obj_TileCurrent.transform.GetChild(0).gameObject.transform.localPosition = pos;
						}
					}
				}
			}
			else
			{
				strSpriteName = "tile_band";
			}

			UISprite objSprite = obj_TileCurrent.transform.GetChild(0).GetComponent<UISprite>();

			// If the band's atlas is not named "ingame_board", that atlas prefab is loaded from
			// INGAME_ATLASES_PATH. When the load returns null, the old atlas stays.
			if(objSprite.atlas.name != strAtlasesName)
			{
				GameObject objTemp = MBUtil.LoadPrefabOrigTransform(MBResConst.INGAME_ATLASES_PATH + strAtlasesName, null, true, 2);
				if(objTemp != null)
				{
					objSprite.atlas = objTemp.GetComponent<UIAtlas>();
				}
			}
				
			objSprite.spriteName = strSpriteName;
			if(blnFlag)
			{
				objSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
			}
		}

		// The name color is set last, after the label has been restyled.
		UINameColor(MBColor.LandName(this, false));

	}
	
    // 랜드 정보를 받아오면 랜드 버튼의 정보를 갱신한다.
    public void ChangeLandCon(Color color)
    {
        // Tints the roof sprite with the given color and makes it visible.
        gameObject.transform.Find("Tile_roof").GetComponent<UISprite>().color = color;
        gameObject.transform.Find("Tile_roof").gameObject.SetActive(true);
    }

    //	랜드선택화살표(필드타일) Visible
    public bool IsCheckRedActive()
    {
        // Visibility is held in scale, not in active state: CheckRedEnable sets the scale to one
        // or zero, so zero means hidden.
        return m_objCheckRed.transform.localScale != Vector3.zero;
    }
	//	랜드선택화살표(선택 타일) Visible
    public void SetStartSelectVisible(bool bVisible)
    {
        // Showing the marker also calls SetCombackCamera(1.6f); hiding it leaves the camera alone.
        if (bVisible)
        {
            MBGamePlayManager.Instance().SetCombackCamera(1.6f);
        }
        m_objStartSelect.SetActive(bVisible);
    }
    //	우리땅 이펙트 부착
    public void MakeMyEffect(int nNoRemoveId = -1)
    {
        // Does nothing if this land already has the effect. Otherwise it destroys the effect on
        // every other land except nNoRemoveId (-1 excludes none), then loads a new one under
        // ObjBoardOver and plays a sound.
        if (m_objSelectMine != null)
            return;

        // 다른곳에 있는 이펙트 제거해 준다.
        List<MBLand> lstLand = MBLandManager.Instance().GetLandList();
        for (int i = 0; i < lstLand.Count; ++i)
        {
            MBLand landTemp = lstLand[i];
            if (nNoRemoveId != -1 && nNoRemoveId == landTemp.n_Id)
                continue;

            if (landTemp.m_objSelectMine != null)
                landTemp.DestoryMyEffect();
        }

        string strEffectName = "Exchange_FX_1";
        // Lands on LINE_2 or LINE_4 use the second effect prefab; all other lines use the first.
        if (emLandLine == MB_LAND_LINE.LINE_2 || emLandLine == MB_LAND_LINE.LINE_4)
        {
            strEffectName = "Exchange_FX_2";
        }
        else
        {
            strEffectName = "Exchange_FX_1";
        }

        m_objSelectMine = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + strEffectName, ObjBoardOver.gameObject, false, 1);
        MBSoundManager.Instance().PlayOneShot("goldcard_common_touch", 1f);
    }
    //	우리땅 이펙트 제거
    public void DestoryMyEffect()
    {
        if (m_objSelectMine != null)
        {
            Destroy(m_objSelectMine);
        }
    }
    //	붉은색 화살표 효과 부착(부루독 선택)
    public void MakeCheckArrow()
    {
        // 다른곳에 있는 이펙트 제거해 준다.
        List<MBLand> lstLand = MBLandManager.Instance().GetLandList();
        // Clears the arrow from every land, this one included, before placing a new one, so at
        // most one arrow made here exists at a time.
        for (int i = 0; i < lstLand.Count; ++i)
        {
            MBLand landTemp = lstLand[i];
            if (landTemp.m_objSelectArrow != null)
                landTemp.RemoveCheckArrow();
        }

        GameObject objOver = MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver.transform.Find("BoardCheckRed").gameObject;
        if (objOver == null)
            return;

        m_objSelectArrow = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "check red2", objOver, true, 1);
        m_objSelectArrow.transform.localScale = Vector3.one;
        m_objSelectBone = m_objSelectArrow.transform.Find("point red1").gameObject;
        // The new arrow takes m_objCheckRed's local position and shows "arrow_2". CheckRedEnable
        // sets "arrow_1" when it hides its own marker.
        m_objSelectArrow.transform.localPosition = m_objCheckRed.transform.localPosition;
        m_objSelectBone.GetComponent<UISprite>().spriteName = "arrow_2";
        MBUtil.SetTweenPlay(m_objSelectBone, true);

        TweenPosition twn = m_objSelectBone.GetComponent<TweenPosition>();
        // ResetToBeginning restarts the bobbing tween from its first frame.
        twn.ResetToBeginning();
    }
    //	붉은색 화살표 효과 제거(부루독 선택)
    public void RemoveCheckArrow()
    {
        if (m_objSelectArrow != null)
        {
            Destroy(m_objSelectArrow);
        }
    }

    //	랜드선택화살표(필드 타일) 스위치
    public void CheckRedEnable(bool blnSrc, bool bCameraSet = true, bool bAniStop = false)
    {
        // True shows the marker by setting its scale to one, restarts its tween and can move the
        // camera. False resets the sprite, hides the start-select object, sets the scale to zero
        // and stops the tween.
        if (blnSrc)
        {
            m_objCheckRed.transform.localScale = Vector3.one;
            MBUtil.SetTweenPlay(m_objCheckBone, true);
            TweenPosition twn = m_objCheckBone.GetComponent<TweenPosition>();
            twn.ResetToBeginning();
            if (bCameraSet)
            {
                MBGamePlayManager.Instance().SetCombackCamera(1.6f);
            }
        }
        else
        {
            m_objCheckBone.GetComponent<UISprite>().spriteName = "arrow_1";
            SetStartSelectVisible(false);
            m_objCheckRed.transform.localScale = Vector3.zero;
            MBUtil.SetTweenPlay(m_objCheckBone, false);
        }
        // bAniStop runs after either branch, so passing true with bAniStop shows the marker frozen
        // at its tween start.
        if (bAniStop)
        {
            MBUtil.SetTweenPlay(m_objCheckBone, false);
        }
    }

    //	Land의 Depth(겹쳐지는 순서) 변경
    public void SetTileDepth(int n_Depth)
    {
        // On edge lands only the "Tile" child gets the depth, after its scale is reset to 1. On
        // other lands the band child is set to depth + 2 so it draws above the tile: depth 10
        // gives the band 12.
        if (MBLandManager.Instance().IsEdgeLand(n_Id))
        {
            if (gameObject.transform.childCount > 0)
            {
                GameObject objChild = gameObject.transform.Find("Tile").gameObject;
                if (objChild != null)
                {
                    objChild.transform.localScale = new Vector3(1f, 1f, 1f);
                    MBWidgetUtil.SetDepth(objChild.gameObject, n_Depth);
                }
            }
        }
        else
        {
            MBWidgetUtil.SetDepth(obj_TileCurrent, n_Depth);
            if (obj_TileCurrent != null && obj_TileCurrent.transform.childCount != 0)
            {
                MBWidgetUtil.SetDepth(obj_TileCurrent.transform.GetChild(0).gameObject, n_Depth + 2);
            }
        }
    }

    //	주사위 개수만큼 떨어진 Land를 얻는다
    public MBLand GetLandFromHere(int n_Distance)
    {
        // Moves one id at a time in the direction of n_Distance's sign. It wraps from GetLastId to
        // 0, or from below 0 to GetLastId, and skips ids for which IsUseLand is false. With a last
        // id of 31, starting at id 30 with distance 3 and every id in use, the path is 31, 0, 1. A
        // distance of 0 returns this land.
        int n_RemainCount = n_Distance;
        int n_AddValue = 1;
        int n_FinalLand = n_Id;

        if (n_Distance < 0)
            n_AddValue = -1;

        MBLand landDest = MBLandManager.Instance().GetLandById(n_FinalLand);

        while (n_RemainCount != 0)
        {
            n_RemainCount -= n_AddValue;
            n_FinalLand += n_AddValue;
            if (n_FinalLand < 0)
            {
                n_FinalLand = MBLandManager.Instance().GetLastId();
            }
            else if (n_FinalLand > MBLandManager.Instance().GetLastId())
            {
                n_FinalLand = 0;
            }
            while (!MBLandManager.Instance().IsUseLand(n_FinalLand))
            {
                n_FinalLand += n_AddValue;
            }
        }
        landDest = MBLandManager.Instance().GetLandById(n_FinalLand);
        return landDest;
    }

    /// <summary>
    /// Opens the info for this land when clicked, and only when no skill popup is showing, the land
    /// is opened and no emoticon view is up. The game state must be NULL or at least DICE_ROLL,
    /// which relies on the enum order.
    /// </summary>
    private void ClickedLandInfoPopup() 
	{	
		// 스킬팝업에서는 금지
		if(MBPopupManager.Instance().IsSkillPopupView())
			return;

		if (MBGamePlayManager.Instance().e_GameState >= MB_GAME_STATE.DICE_ROLL || MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.NULL)
		{
			if (bln_Opened && !MBGamePlayManager.Instance().m_emoTiconView )
			{
				{
					// A land popup that is closing through its close button blocks new clicks.
					MBInGamePopupUi uiPopup = MBPopupManager.Instance().GetLandPopup();
					if(uiPopup != null && uiPopup.bOnClickCloseBtn)
					{
						return;
					}
				}

				// Edge lands and special lands use EVENT_LAND_INFO, while plain and festival lands
				// use LAND_INFO. Clicking a land whose popup is already open does nothing.
				if (MBLandManager.Instance().IsEdgeLand(n_Id))
				{
					MBInGamePopupUi uiPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.EVENT_LAND_INFO);
					if(uiPopup != null)
					{
						if(uiPopup.gameObject.activeSelf)
						{
							if(uiPopup.m_nLandId == n_Id)
								return;
						}
					}
				}
				else if (e_LandEventType == MB_LAND_EVENT_TYPE.NULL || e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
				{
					MBInGamePopupUi uiPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LAND_INFO);
					if(uiPopup != null)
					{
						if(uiPopup.gameObject.activeSelf)
						{
							if(uiPopup.m_nLandId == n_Id)
								return;
						}
					}
				}
				else
				{
					MBInGamePopupUi uiPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.EVENT_LAND_INFO);
					if(uiPopup != null)
					{
						if(uiPopup.gameObject.activeSelf)
						{
							if(uiPopup.m_nLandId == n_Id)
								return;
						}
					}
				}
					
				// Both popup types are removed with no delay before the new one is requested, so
				// only one info popup remains.
				MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.LAND_INFO, 0f);
				MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.EVENT_LAND_INFO, 0f);

				if (!MBLandManager.Instance().IsEdgeLand(n_Id))
				{
					if (e_LandEventType == MB_LAND_EVENT_TYPE.NULL  || e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL) //	나머지 땅이면 선공, 후공, 가격이 나온다
					{
						MBPopupManager.Instance().AddPopup_LandInfo(this);
					}
					else
					{
						switch (e_LandEventType)
						{
						// Bank and tax payment lands do not open a popup here. They store this
						// land and a map type in MBEventLand, then send SendEventLandInfo.
						case MB_LAND_EVENT_TYPE.BANK:
						{
							if (MBEventLand.Instance().m_CurrentLand != null)
							{
								MBEventLand.Instance().m_CurrentLand = null;
							}
							MBEventLand.Instance().m_CurrentLand = this;
							MBEventLand.Instance().MapType = eMAP_TYPE.TYPE_BANK;
							MBNetworkTCP.SendEventLandInfo();
							break;
						}
						// Gold key and refund lands open the event popup locally with their own
						// map type.
						case MB_LAND_EVENT_TYPE.GOLDKEY:
						{
							MBPopupManager.Instance().addPopup_EventLandInfo(this, eMAP_TYPE.TYPE_GOLDKEY);
							break;
						}
						case MB_LAND_EVENT_TYPE.TAXPAMENT:
						{
							if (MBEventLand.Instance().m_CurrentLand != null)
							{
								MBEventLand.Instance().m_CurrentLand = null;
							}
							MBEventLand.Instance().m_CurrentLand = this;
							MBEventLand.Instance().MapType = eMAP_TYPE.TYPE_GIVE;
							MBNetworkTCP.SendEventLandInfo();
							break;
						}
						case MB_LAND_EVENT_TYPE.TAXREFUND:
						{
							MBPopupManager.Instance().addPopup_EventLandInfo(this, eMAP_TYPE.TYPE_LUCKY);
							break;
						}
						}
					}
				}
				else
				{
					if (MBEventLand.Instance().m_CurrentLand != null)
					{
						MBEventLand.Instance().m_CurrentLand = null;
					}
					// For edge lands, ids 0, 8, 16 and 24 set the start, prison, olympic and
					// travel map types. Any other edge id keeps whatever MapType MBEventLand
					// already holds.
					MBEventLand.Instance().m_CurrentLand = this;
					if (n_Id == 0)
					{
						MBEventLand.Instance().MapType = eMAP_TYPE.TYPE_START;
					}
					else if (n_Id == 8)
					{
						MBEventLand.Instance().MapType = eMAP_TYPE.TYPE_PRISON;
					}
					else if (n_Id == 16)
					{
						MBEventLand.Instance().MapType = eMAP_TYPE.TYPE_OLYMPIC;
					}
					else if (n_Id == 24)
					{
						MBEventLand.Instance().MapType = eMAP_TYPE.TYPE_TRAVEL;
					}
					MBNetworkTCP.SendEventLandInfo();
				}
			}
		}
	}

	public bool IsSpeedLand()
	{
		// True unless the land is a gold key or tax land, or its id is 0, 8 or 24. Id 16 is not in
		// that list, so it counts when its event type allows.
		var isSpeedLand = true;
		if(e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY || e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT || e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND )
		{
			isSpeedLand = false;
		}

		if(n_Id == 0 || n_Id == 8 || n_Id == 24)
		{
			isSpeedLand = false;
		}
		
		return isSpeedLand;
	}
}
