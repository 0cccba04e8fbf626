/*
 * Handles a tap on one board tile and drives the tile's per-frame visuals. Clicked restores the
 * tile's scale and then branches on the game-play manager's current game state. In selection
 * states it checks this tile against the current chess man, then either reconfigures an open
 * selection popup or echoes a room packet carrying n_Id; in other states it opens the land info
 * popup. The UI helpers show, tint and fade the name and price widgets, and price changes play
 * through the scroll view and m_priceAniScript before PriceComplete restores the static label.
 * Update runs its body at most once per frame: first the e_PosState motion, then the card, name,
 * open and price updates for non-edge tiles, then the red-check shadow and arrow updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MBLand : MonoBehaviour {
  #region [Clicked 이벤트]
  /// <summary>
  /// Entry point for a tap on this tile. Every branch reads the shared game-play manager singleton,
  /// and several branches return early when the current chess man is auto-played, so taps are
  /// ignored while the automatic player is choosing.
  /// </summary>
  public void Clicked()
  {
    // The scale is restored before any state check, so the tile goes back to v_OrgScale even when
    // a branch below ignores the tap with an early return.
    transform.localScale = v_OrgScale;
    
    // If travel selection is flagged but the state is something else, the mismatch is logged with
    // the state name and saved, then the state is forced to TRAVEL_SELECT so the switch below
    // takes the travel branch.
    if ( MBGamePlayManager.Instance().IsTravelSelect && MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.TRAVEL_SELECT )
    {
        MBLogFileManager.Instance().SetAddFileList( "TravelError" , MBGamePlayManager.Instance().e_GameState.ToString() );
        MBLogFileManager.Instance().SaveList( false );
        MBGamePlayManager.Instance().e_GameState = MB_GAME_STATE.TRAVEL_SELECT;
    }

    // Each branch fills this itself; in GOLDKEY it holds the land manager's gold key chess man
    // rather than the current turn's chess man.
    MBChessMan t_obj_CurrentChessMan = null;

    switch ( MBGamePlayManager.Instance().e_GameState )
    {
      #region [파산/기부선택.]
      // Every tapped tile is handed to the current chess man's sell list, but the sell info popup
      // is refreshed only when this tile's owner is that chess man.
      case MB_GAME_STATE.SELL_OR_FINISH:
        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        t_obj_CurrentChessMan.LandSellList( this );

        if( t_obj_CurrentChessMan.e_Order == m_eOwner )
        {
          MBPopupManager.Instance().UpdatePopup_SellSelectInfo( t_obj_CurrentChessMan );
        }
        break;
      #endregion
      #region [건물 효과 선택.]
      // Building-skill targeting accepts only red-checked tiles, and only BUILDCHANGE and BLACKOUT
      // act on the tap; any other skill leaves the tap with no effect.
      case MB_GAME_STATE.BD_SKILL_USER_LAND_SELECTING:
        if (!IsCheckRedActive())
          return;

        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        GAME_SKILL_BUILDING_CARD t_Skill = MBGamePlayManager.Instance().GetCurrnetBuildSkill();
        switch ( t_Skill )
        {
          case GAME_SKILL_BUILDING_CARD.BDSKILL_BUILDCHANGE:
          case GAME_SKILL_BUILDING_CARD.BDSKILL_BLACKOUT:
            // The target must have an owner who is neither the player nor on the player's team. On
            // success the choice is echoed to the room, ChangeBlockToNormal is called and the
            // skill popup is removed with no delay.
            if (!MBUtil.IsSameTeam( m_eOwner, t_obj_CurrentChessMan.e_Order ) && e_Owner != t_obj_CurrentChessMan.e_Order && e_Owner != MB_CHESSMAN.NULL)
            {
              MBNetworkTCP.Send_RoomEcho_BuildSkillSelect( t_obj_CurrentChessMan.e_Order , t_Skill , n_Id );
              MBLandManager.Instance().ChangeBlockToNormal();
              MBPopupManager.Instance().RemoveGamePopupUi( MB_POPUP_TYPE.BUILD_SKILL_SELECT , 0.0f );
            }
            break;
        }
        break;
      #endregion

      case MB_GAME_STATE.OLYMPIC_SELECT:

        if( !IsCheckRedActive() )
            return;

        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        // The Olympic choice needs a red-checked tile owned by the player's team, and it is sent
        // only when the current chess man is local and is also the manager's active turn order.
        if( MBUtil.IsSameTeam( m_eOwner , t_obj_CurrentChessMan.e_Order ) && t_obj_CurrentChessMan.e_UserType == MB_USER_TYPE.LOCAL && MBGamePlayManager.Instance().e_ChessManCurrent == t_obj_CurrentChessMan.e_Order )
        {
            MBNetworkTCP.Send_RoomEcho_LandArrivalOlympicSelect( t_obj_CurrentChessMan.e_Order , (byte)1 , n_Id );
            MBLandManager.Instance().ChangeBlockToNormal();
            MBPopupManager.Instance().RemoveGamePopupUi( MB_POPUP_TYPE.OLYMPIC_SELECT , 0.0f );
        }
        break;

      #region [시작 선택 (건축물)]
      case MB_GAME_STATE.START_SELECT:
        // In start selection, bank tiles and auto-played turns are ignored.
        if (e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
          return;

        if ( MBGamePlayManager.Instance().GetCurrentChessMan().IsAutoPlay )
        return; 

        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        if (t_obj_CurrentChessMan.e_UserType == MB_USER_TYPE.LOCAL && MBGamePlayManager.Instance().e_ChessManCurrent == t_obj_CurrentChessMan.e_Order)
        {
          // Only ids listed in m_listPossibleIdx are accepted; the open START_SELECT popup is
          // reconfigured with this id and no packet is sent here.
          if ( t_obj_CurrentChessMan.m_listPossibleIdx.Contains( n_Id ) )
          {
              MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.START_SELECT );
              t_popupUi.PopupSetting( t_popupUi.m_eType , n_Id , true , true );
          }
        }
        break;
      #endregion
      #region [여행 선택]
      case MB_GAME_STATE.TRAVEL_SELECT:

        if ( MBGamePlayManager.Instance().GetCurrentChessMan().IsAutoPlay )
        return;

        if (MBGlobal.Instance().IsCompetition)
        {
          MBLand cur_Land = MBLandManager.Instance().GetLandById(n_Id);
          // 링크된 땅인 경우 선택불가
          if (cur_Land.LinkNum != -1)
            return;
        }

        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        // A travel target can't be a TRAVEL land or the tile the chess man stands on; if the
        // TRAVEL_SELECT popup is not open, the tap does nothing.
        if (m_objLandData.e_Type != MB_LAND_TYPE.TRAVEL && t_obj_CurrentChessMan.n_LandId != n_Id)
        {
          MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.TRAVEL_SELECT );
            if ( t_popupUi == null )
                return;
            t_popupUi.PopupSetting( t_popupUi.m_eType , n_Id , true , true );
        }
        break;
      #endregion
      #region [배달부 선택]
      case MB_GAME_STATE.SPEED_SELECT:
        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        if ( t_obj_CurrentChessMan.IsAutoPlay )
          return;

        // Unlike travel, the popup is set with its last flag false and the choice is echoed at
        // once, with the chess man order cast to a byte.
        if (MBLandManager.Instance().IsSpeedLand(this))
        {

          MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.SPEED_SELECT );
            if ( t_popupUi == null )
                return;
            t_popupUi.PopupSetting( t_popupUi.m_eType , n_Id , true , false );
          
          MBNetworkTCP.SendSpeedSelect(PACKET_ECHO_TYPE.SPEED_SELECT, (byte)t_obj_CurrentChessMan.e_Order, n_Id);
        }
        break;
      #endregion
    // Taps are ignored in LANDITEM_SELECT_V2.
    case MB_GAME_STATE.LANDITEM_SELECT_V2:
        break;
      #region [소지품 선택]
      case MB_GAME_STATE.LANDITEM_SELECT:
        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        if ( t_obj_CurrentChessMan.IsAutoPlay )
        return;

        // For item selection the popup enters Select state for this id and the auto-play step is
        // reset to 0. Every land then gets CheckRedEnable(false, true, false) and this tile gets
        // CheckRedEnable(true, false, false) afterwards, so this tile ends marked; the choice is
        // echoed as SKILL_SELECT.
        if (MBLandManager.Instance().IsSkillLand(this))
        {
            
          MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.NATION_SKILL_SELECT );
            if ( t_popupUi == null )
                return;
            MBAutoPlay.Instance().SetStep( 0 );

            FMPopupNationSelect t_script_PopupNationSelect = t_popupUi.transform.GetComponent< FMPopupNationSelect >();
            t_script_PopupNationSelect.SetPopupState( FMPopupNationSelect.FM_NationSelectState.Select , n_Id );

            List<MBLand> t_obj_list = MBLandManager.Instance().GetLandList();
            foreach( MBLand t_obj in t_obj_list )
                t_obj.CheckRedEnable( false , true ,false );

            MBLand t_scr_CurLand = MBLandManager.Instance().GetLandById( n_Id );
            t_scr_CurLand.CheckRedEnable( true , false , false );

            MBNetworkTCP.SendSpeedSelect(PACKET_ECHO_TYPE.SKILL_SELECT, (byte)t_obj_CurrentChessMan.e_Order, n_Id);
        }
        break;
      #endregion
      #region [특별미션 선택]
      case MB_GAME_STATE.SPECIAL_MISSION_SELECT:
          t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

          if ( t_obj_CurrentChessMan.IsAutoPlay )
            return;

          // Special missions follow the speed-select pattern: the popup is configured, then the
          // choice is echoed immediately as SPMISSION_SELECT.
          if ( MBLandManager.Instance().IsSpecialMission( this ) )
          {
              MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.SPMISSION_SELECT );
              if ( t_popupUi == null )
                  return;
              
              t_popupUi.PopupSetting( t_popupUi.m_eType , n_Id , true , false );
              
              MBNetworkTCP.SendSpeedSelect( PACKET_ECHO_TYPE.SPMISSION_SELECT , (byte)t_obj_CurrentChessMan.e_Order , n_Id );
          }
          break;
      #endregion
      #region [주사위 번호]
      case MB_GAME_STATE.DICE:
        // Outside number-select mode, a tap in the dice state only shows the land info popup.
        if (MBGamePlayManager.Instance().obj_GameDiceButton.emDiceButtonType != DICE_BUTTON_TYPE.NUMBER_SELECT)
        {
          ClickedLandInfoPopup();
          
          break;
        }

        t_obj_CurrentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        bool b_IsPossible = false;
        // The loop walks 12 steps forward from the chess man's tile and skips the first tile ahead
        // (n = 0). The accepted set is therefore the tiles two to twelve steps ahead: if
        // GetNextLandId returns id + 1, a chess man on tile 5 can't pick 6 but can pick 7 through
        // 17.
        int currentLandId = t_obj_CurrentChessMan.n_LandId;
        currentLandId = MBLandManager.Instance().GetNextLandId(currentLandId);
        for (int n = 0; n < 12; n++)
        {
          if (currentLandId == n_Id && n != 0)
            b_IsPossible = true;
          currentLandId = MBLandManager.Instance().GetNextLandId(currentLandId);
        }

        if (!b_IsPossible)
          return;
        // In competition mode, linked tiles are refused only while IsFirstSelectDice is set.
        if (MBGlobal.Instance().IsCompetition && MBGamePlayManager.Instance().IsFirstSelectDice)
        {
          MBLand cur_Land = MBLandManager.Instance().GetLandById(n_Id);
          if (cur_Land.LinkNum != -1)
            return;
        }
        if (t_obj_CurrentChessMan.n_LandId != n_Id)
        {
          // If the DICE_NUM_SELECT popup is missing it is created here, unlike the other selection
          // branches, which give up when their popup is absent.
          MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.DICE_NUM_SELECT );
          if( t_popupUi == null )
              t_popupUi = MBPopupManager.Instance().AddGamePopupUi( MB_POPUP_TYPE.DICE_NUM_SELECT , true , true , false );
          
          t_popupUi.PopupSetting( t_popupUi.m_eType , n_Id , true , true );
        }
        break;
      #endregion
      #region [황금열쇠 국가 선택]
      case MB_GAME_STATE.GOLDKEY_SELECTING_NATION:
        if ( MBGamePlayManager.Instance().GetCurrentChessMan().IsAutoPlay )
            return;

        if (MBLandManager.Instance().IsGoldkeySelectPossibleLand(n_Id))
        {
          MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.GOLDKEY_SELECT );
          if( t_popupUi == null)
              return;
          FMGoldKeySelect t_script_GoldKeySelect = t_popupUi.GetComponent<FMGoldKeySelect>();
          // The gold key id and owner order come from the open popup's FMGoldKeySelect. The lucky
          // branch below sends the same packet with its last argument 1 instead of 0 and reads its
          // id from FMLuckySelect.
          MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(t_script_GoldKeySelect.GoldKeyId, (MB_CHESSMAN)t_script_GoldKeySelect.Order, 1, n_Id, 0, 0);
        }
        break;
      #endregion
      #region [행운찬스 국가 선택]
      case MB_GAME_STATE.LUCKY_SELECTING_NATION:
        if ( MBGamePlayManager.Instance().GetCurrentChessMan().IsAutoPlay )
            return;

        if (MBLandManager.Instance().IsLuckySelectPossibleLand(n_Id))
        {
          MBInGamePopupUi t_popupUi = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.LUCKY_SELECT );
          if( t_popupUi == null )
              return;
          FMLuckySelect t_script_GoldKeySelect = t_popupUi.GetComponent<FMLuckySelect>();
          MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(t_script_GoldKeySelect.LuckyId, (MB_CHESSMAN)t_script_GoldKeySelect.Order, 1, n_Id, 0, 1);
        }
        break;
      #endregion
      #region [황금열쇠]
      case MB_GAME_STATE.GOLDKEY:
        // Only a local gold key chess man may pick, while the auto-play check below looks at the
        // current turn's chess man.
        t_obj_CurrentChessMan = MBLandManager.Instance().obj_ChessmanGoldKey;
        if ( t_obj_CurrentChessMan.e_UserType != MB_USER_TYPE.LOCAL)
          return;

        if (MBGamePlayManager.Instance().GetCurrentChessMan().IsAutoPlay)
        return; 

        #region [특정 위치로 이동]
        // The MOVE test stands apart from the else-if chain that follows, and each test calls
        // GetCurrentGoldKeyType again. The popup removed after a move choice is the TRAVEL_SELECT
        // one.
        if (t_obj_CurrentChessMan.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.MOVE)
        {
          if (!IsCheckRedActive())
            return;
          MBLandManager.Instance().ChangeBlockToNormal();
          MBNetworkTCP.Send_RoomEcho_GoldKeyMoveSelect(t_obj_CurrentChessMan.e_Order, 1, n_Id);
          MBPopupManager.Instance().RemoveGamePopupUi( MB_POPUP_TYPE.TRAVEL_SELECT , 0.0f );
        }
        #endregion
        #region [가장 가까운 축제부지로]
        if (t_obj_CurrentChessMan.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.MOVE_FESTIVAL)
        {
          if (MBLandManager.Instance().IsFestivalLand(this))
            MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect((byte)2, t_obj_CurrentChessMan.e_Order, 1, n_Id, 0, 0);
        }
        #endregion
        #region [미개척지 오픈]
        else if (t_obj_CurrentChessMan.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.LAND_OPEN)
        {
          if (!IsCheckRedActive())
            return;

          // Land opening applies only to red-checked tiles that are still unopened.
          if (!bln_Opened)
          {
            MBLandManager.Instance().ChangeBlockToNormal();

            MBNetworkTCP.Send_RoomEcho_GoldKeyOpenSelect(t_obj_CurrentChessMan.e_Order, 1, n_Id);
          }
        }
        #endregion
        #region [특정건물이랑 자리바꾸기]
        else if (t_obj_CurrentChessMan.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.EXCHANGE)
        {
          // Exchange takes two picks keyed by m_nGoldKeyStep. At step 0 the player picks an owned
          // non-edge, non-TAXREFUND tile of their own (fifth argument 0); at step 1 they pick a
          // tile owned by a non-teammate (fifth argument 1). While IsBankOwner is true, the BANK
          // tile is refused at either step.
          bool b_BankOwnerFlag = MBLandManager.Instance().IsBankOwner();
          if (m_eOwner != MB_CHESSMAN.NULL && !MBLandManager.Instance().IsEdgeLand(n_Id))
          {
            if (t_obj_CurrentChessMan.m_nGoldKeyStep == 0 && m_eOwner == t_obj_CurrentChessMan.e_Order && this.e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND)
            {
              if (b_BankOwnerFlag == false || this.e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
              {
                MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(7, t_obj_CurrentChessMan.e_Order, 1, n_Id, 0, 0);
              }
            }
            // 옮겨지게 될 땅에 이미 건물이 없으면 옮기지 못한다
            if ( t_obj_CurrentChessMan.m_nGoldKeyStep == 1 && m_eOwner != t_obj_CurrentChessMan.e_Order && !MBUtil.IsSameTeam( m_eOwner, t_obj_CurrentChessMan.e_Order ) && this.e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND)
            {
              if (b_BankOwnerFlag == false || e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
              {
                MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(7, t_obj_CurrentChessMan.e_Order, 1, n_Id, 1, 0);
              }
            }
          }
        }
        #endregion
        #region [특정타입의 건물 없애기]
        else if (t_obj_CurrentChessMan.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.KINGKONG)
        {
          bool b_BankOwnerFlag = MBLandManager.Instance().IsBankOwner();
          // The target must be owned, outside the player's team, not an edge tile and not
          // TAXREFUND, and it can't be the BANK while IsBankOwner is true.
          if (m_eOwner != MB_CHESSMAN.NULL && !MBUtil.IsSameTeam(m_eOwner, t_obj_CurrentChessMan.e_Order) && !MBLandManager.Instance().IsEdgeLand(n_Id))
          {
            // 자기 땅이면 처리불가
            if (t_obj_CurrentChessMan.e_Order != m_eOwner && e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND)
            {
              if (b_BankOwnerFlag == false || e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
              {
                MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect(23, t_obj_CurrentChessMan.e_Order, 1, n_Id, 0, 0);
              }
            }
          }
        }
        #endregion
        #region [다른유저가 가진 토지를 매수한다.]
        else if (t_obj_CurrentChessMan.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.OTHERS_LAND_BUY_SALE )
        {
            bool b_BankOwnerFlag = MBLandManager.Instance().IsBankOwner();
            MBLand t_scr_Land = MBLandManager.Instance().GetLandById( n_Id );
            double d_Price = t_scr_Land.GetLandTransferPrice( ) * 0.5;
            
            // IsPossibleBuySaleLand alone decides whether this tile can be bought from its owner.
            if( MBLandManager.Instance().IsPossibleBuySaleLand( n_Id ) )
                MBNetworkTCP.Send_RoomEcho_GoldKeyPreSelect( 9 , t_obj_CurrentChessMan.e_Order, 1 , n_Id , 0 , 0 );
        }
        #endregion
        
        break;
      #endregion
      #region [default] "건물 정보 보기"
      // FINISH and RESULT ignore taps; every other state shows the land info popup unless the
      // action state is RESULT.
      case MB_GAME_STATE.FINISH:
        break;
      case MB_GAME_STATE.RESULT:

        break;
      default:
        if( MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.RESULT )
        {
            ClickedLandInfoPopup();
        }
        break;
        #endregion
    }
  }
  #endregion
  //-----------------------------------------------------------------------------------------------------
  #region [UI 함수]
  public void UINameEnable(bool bln_Src)
  {
    if (m_objName != null)
    {
      // SetActive is called only on a change. GOLDKEY lands then have their Tile/Tile child and
      // their name hidden whatever bln_Src asks.
      if (m_objName.activeSelf != bln_Src)
        m_objName.SetActive(bln_Src);
      if( e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY )
      {   
          transform.Find ( "Tile/Tile" ).gameObject.SetActive( false );
          m_objName.SetActive(false);
      }
    }
  }
  /// <summary>
  /// The requested visibility is applied first, then overridden to hidden for unowned tiles and, in
  /// competition mode, for the BANK tile. Passing true therefore shows the price only on an owned
  /// tile that is not that bank.
  /// </summary>
  public void UIPriceEnable(bool bln_Src)
  {
    if (m_objPrice != null && m_objPrice.activeSelf != bln_Src)
    {
      m_objPrice.SetActive(bln_Src);
    }
    if( m_objPrice != null && e_Owner == MB_CHESSMAN.NULL )
    {
        m_objPrice.SetActive(false);         
    }
    if( MBGlobal.Instance().IsCompetition && e_LandEventType == MB_LAND_EVENT_TYPE.BANK )
    {
      m_objPrice.SetActive(false);
    }
  }
  public void UINameColor(Color color_Src)
  {
    if (m_objName != null)
    {
      UISprite obj_Sprite = m_objName.GetComponent<UISprite>();

      // Festival tiles whose FestivalTileFlag is false get every 'a' in the sprite name replaced
      // by 'f' and a white tint, ignoring color_Src. Other tiles get every 'f' replaced by 'a' and
      // color_Src. Replace changes each occurrence in the whole name, so "aa_f" becomes "ff_f".
      if ( e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL )
      {  
          if( !FestivalTileFlag && obj_Sprite != null )
          {
              string str_Name = obj_Sprite.spriteName.Replace('a', 'f');
              obj_Sprite.spriteName = str_Name;
              MBWidgetUtil.SetColor(m_objName, Color.white);
          }
      }
      else
      {
            if( obj_Sprite != null )
            {
                string str_Name = obj_Sprite.spriteName.Replace('f', 'a');
                obj_Sprite.spriteName = str_Name;
                MBWidgetUtil.SetColor(m_objName, color_Src);
            }
      }
    }
  }
  public void UIPriceColor(Color color_Src, Color outlineColor)
  {
    if (m_objPrice != null)
    {
      MBWidgetUtil.SetColor(m_objPrice, color_Src);
    }
    if (m_objScrollViewPrice != null)
    {
      // The price tint is also applied to each element bound on the scroll view's first child, so
      // the animated digits match the static label.
      MBUIBinder objBinder = m_objScrollViewPrice.transform.GetChild(0).GetComponent<MBUIBinder>();
      for (int i = 0; i < objBinder.m_UIElements.Length; i++)
      {
        MBWidgetUtil.SetColor(objBinder.m_UIElements[i].obj, color_Src);
      }
    }
  }
  public void UINameAlphaDefault()
  {
    switch (e_LandEventType)
    {
      case MB_LAND_EVENT_TYPE.FESTIVAL:
        UINameAlpha(1.0f);
        break;
      default:
        UINameAlpha(1.0f);
        break;
    }
  }
  public void UINameAlpha(float f_Src)
  {
    if (m_objName != null)
    {
      // Alpha changes only when the name object carries a UILabel; the RGB values are read back
      // and kept.
      UILabel obj_Label = m_objName.GetComponent<UILabel>();
      if (obj_Label != null)
      {
        Color tempColor = MBWidgetUtil.GetColor(m_objName);
        MBWidgetUtil.SetColor( m_objName, new Color(tempColor.r, tempColor.g, tempColor.b, f_Src) );
      }
    }
  }
  public void UIPriceAlpha(float f_Src)
  {
    if (m_objPrice != null)
    {
      Color tempColor = MBWidgetUtil.GetColor(m_objPrice);
      MBWidgetUtil.SetColor( m_objPrice, new Color(tempColor.r, tempColor.g, tempColor.b, f_Src) );
    }
  }
  public void UIPriceStringSet(string str_Name)
  {
    if (m_objPrice != null)
    {
        MBNGUIUtil.SetLabelText(m_objPrice.gameObject, str_Name );
    }
  }
  private void UIPriceStringUpdate()
  {
    // The per-frame price animation flag is cleared first. An opened tile animates from the stored
    // d_PriceCurrent to the newly computed passage price and then stores that price, so the next
    // call animates from it. An unopened tile resets price, start value and timer to 0 and hides
    // the price.
    m_priceAniPlay = false;
    // 가격 하나일 때
    if (e_OpenType != MB_LAND_OPEN_TYPE.NULL)
    {
      // 통행료 계산하기 (건물계산하기)
      double d_Current = GetLandUIPassagePrice();

      UIScrollPriceUpdate(d_PriceCurrent, d_Current);

      d_PriceCurrent = d_Current;
    }
    else
    {
      d_PriceCurrent = 0;
      d_PriceStart = 0;
      f_PriceTimer = 0;

      UIPriceEnable(false);
    }

    if ( MBGlobal.Instance().IsCompetition && e_LandEventType == MB_LAND_EVENT_TYPE.BANK )
    {
      UIPriceEnable( false );
    }
  }

  public void PriceComplete(double dNewPrice)
  {
    // Ends a scroll price display by hiding the scroll view and showing the static label with
    // dNewPrice formatted by GetMoneyStringTwoLayer.
    m_objScrollViewPrice.SetActive(false);
    UIPriceEnable(true);
    UIPriceStringSet(MBUtil.GetMoneyStringTwoLayer(dNewPrice, true));
  }

  public void UIScrollPriceUpdate(double dCurrentPrice, double dNewPrice)
  {
    // Unowned tiles only hide the price. Otherwise the static label is hidden while the scroll
    // view plays: equal values use PlayPassageSame, and a change uses PlayPassageUpDown with
    // b_PriceUp true only when the new price is larger, so 100 to 150 goes up and 150 to 100 goes
    // down.
    if (e_Owner == MB_CHESSMAN.NULL)
    {
      UIPriceEnable(false);
      return;
    }

    UIPriceEnable( false );

    bool b_Same = false;
    bool b_PriceUp = false;

    if( dCurrentPrice == dNewPrice )
    {
        b_Same = true;
    }
    else if( dCurrentPrice < dNewPrice )
        b_PriceUp = true;

    if ( m_objScrollViewPrice != null )
    {
        m_objScrollViewPrice.SetActive( true );

        if ( b_Same )
        {
           m_priceAniScript.PlayPassageSame( dNewPrice , this);
        }
        else
        {
          m_priceAniScript.PlayPassageUpDown( dCurrentPrice , dNewPrice , this, b_PriceUp );
        }
    }
  }

  public void UIScrollSamePriceUpdate(double dCurrentPrice)
  {
      if (e_Owner == MB_CHESSMAN.NULL)
      {
          UIPriceEnable(false);
          return;
      }

      if (m_objScrollViewPrice != null)
      {
          m_objScrollViewPrice.SetActive(true);
          // The coroutine drives the first child of the scroll view. When it signals completion, a
          // further 0.4 second delay passes before the scroll view is hidden and the static label
          // shows dCurrentPrice.
          StartCoroutine(MBUtil.StartBoardSamePrice(m_objPrice.GetComponent<UILabel>(), m_objScrollViewPrice.transform.GetChild(0).gameObject, dCurrentPrice, this, new System.Action(()=> {
              MBGlobal.Instance().DelayFunc(0.4f, ()=> {
                  m_objScrollViewPrice.SetActive(false);
                  UIPriceEnable(true);
                  UIPriceStringSet(MBUtil.GetMoneyStringTwoLayer(dCurrentPrice, true));
              });
          })));
      }
  }

  /// <summary>
  /// 땅 이름 갱신
  /// </summary>
  public void UINameStringUpdate()
  {
    // No name refresh happens in NULL or FINISH. An opened tile shows its name, colored by
    // MBColor.LandName with the negated bln_OpenLanded flag; an unopened tile hides its name.
    switch (MBGamePlayManager.Instance().e_GameState)
    {
      case MB_GAME_STATE.NULL:
      case MB_GAME_STATE.FINISH:
        return;
    }

    if (bln_Opened)
    {
      UINameEnable(true);
      UINameColor(MBColor.LandName(this, !bln_OpenLanded));
    }
    else
      UINameEnable(false);
  }
 
  #endregion

  /// <summary>
  /// 땅의 위치 상태 변경
  /// </summary>
  /// <param name="e_srcPosState"></param>
  public void AttemptLandPosState(MB_LAND_POS_STATE e_srcPosState)
  {
    // Repeating the current state is a no-op. Edge tiles are pinned to GO_NONE whatever is
    // requested, other tiles accept the four listed states, and an unlisted value leaves
    // e_PosState unchanged.
    if (e_PosState == e_srcPosState)
      return;

    if (!MBLandManager.Instance().IsEdgeLand(n_Id))
    {//끝 땅이 아닐 때
      switch (e_srcPosState)
      {
        case MB_LAND_POS_STATE.GO_UP:
        case MB_LAND_POS_STATE.GO_DOWN:
        case MB_LAND_POS_STATE.GO_DOWN_N_UP:
          e_PosState = e_srcPosState;
          break;
        case MB_LAND_POS_STATE.GO_NONE:
          e_PosState = e_srcPosState;
          break;
      }
    }
    else
    {
      e_PosState = MB_LAND_POS_STATE.GO_NONE;
    }
  }

  /// <summary>
  /// 건물 컬러 변경
  /// </summary>
  /// <param name="colorSrc"></param>
  public void ChangeBuildingColor(Color colorSrc)
  {
    for (int i = 0; i < l_Building.Count; i++)
      l_Building[i].SetColor(colorSrc);
  }

  /// <summary>
  /// 땅 타일 컬러 변경
  /// </summary>
  /// <param name="color"></param>
  public void ChangeLandTileColor(Color color)
  {
    if (obj_TileCurrent == null)
      return;

    // 컬러 변경
    SetTileObjColor(color);
    // The tile's first child, if present, gets the same tint as the tile.
    if (obj_TileCurrent.transform.childCount != 0)
      MBWidgetUtil.SetColor(obj_TileCurrent.transform.GetChild(0).gameObject, color);

    // 타일의 원본 컬러 갱신
    m_currentLandColor = MBWidgetUtil.GetColor(obj_TileCurrent);
    // 현재 토지에 따른 이름의 위치를 변경
    if (m_objName!=null) {
      // The tile color is read back into m_currentLandColor first, so SetLandTileChroma scales
      // from it. The name then goes to the SetNamePos(false) position when the tile is owned, is a
      // festival land or holds cards, and to SetNamePos(true) otherwise.
      if (e_Owner != MB_CHESSMAN.NULL || IsFestivalLand() || (l_CardList != null && l_CardList.Count > 0))
        SetNamePos(false);
      else
        SetNamePos(true);
    }
  }

  /// <summary>
  /// 땅타일 밝기 조절
  /// </summary>
  /// <param name="fValue"></param>
  public void SetLandTileChroma(float fValue)
  { 
    // Chroma multiplies the stored RGB and forces alpha to 1, so factor 0.5 on (1, 0.8, 0.6) gives
    // (0.5, 0.4, 0.3). The first child then copies the tile's resulting color.
    SetTileObjColor(new Color(m_currentLandColor.r * fValue, m_currentLandColor.g * fValue, m_currentLandColor.b * fValue, 1.0f));
    if (obj_TileCurrent != null && obj_TileCurrent.transform.childCount != 0)
      MBWidgetUtil.SetColor(obj_TileCurrent.transform.GetChild(0).gameObject, MBWidgetUtil.GetColor(obj_TileCurrent));
  }

  /// <summary>
  /// 보드판 컬러 변경
  /// </summary>
  /// <param name="color"></param>
  private void SetTileObjColor(Color color)
  {
    // 무인도 처리
    if (n_Id == 16)
    {
      // For the tile with id 16, the child named Tile is tinted as well as obj_TileCurrent.
      GameObject t_obj = gameObject.transform.Find("Tile").gameObject;
      MBWidgetUtil.SetColor(t_obj, color);
    }

    MBWidgetUtil.SetColor(obj_TileCurrent, color);

    // 링크 땅인지 체크
    if (LinkNum != -1 && m_scriptLink != null)
    {
      // Linked tiles that have a link script also recolor their link icon on m_objLinkBoard.
      m_scriptLink.SetIconColor(color, m_objLinkBoard);
    } 
    
  }
  
  #region [Land/Board Update]
  private void Update()
  {
    // The body is skipped if it already ran in the current frame.
    if (mUpdateFrame != Time.frameCount)
    {
      mUpdateFrame = Time.frameCount;

      // During a game restart, all updates pause while the state is RECONNECT_READY.
      if (MBGlobal.Instance().ReGameStart)
      {
        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RECONNECT_READY)
        {
          return;
        }
      }

      #region [angle_Src,band ]
      switch (e_PosState)
      {
        case MB_LAND_POS_STATE.GO_UP:
          // GO_UP raises the tile by 3 * deltaTime * TEMP_NGUI_POS each frame, clamped at
          // v_OrgPos.y, and returns to GO_NONE once it reaches that height. The board overlay
          // copies the tile's x, new y and z.
          float f_Pos = 3f * Time.deltaTime * MBConst.TEMP_NGUI_POS;
          float f_CurPos = transform.localPosition.y + f_Pos;
          float f_Speed = Mathf.Min(v_OrgPos.y, f_CurPos);
          transform.localPosition = new Vector3(transform.localPosition.x, f_Speed, transform.localPosition.z);
          m_objBoardOver.transform.localPosition = new Vector3(transform.localPosition.x, f_Speed, transform.localPosition.z);
          
          if (f_Speed >= v_OrgPos.y)
          {
            AttemptLandPosState(MB_LAND_POS_STATE.GO_NONE);
          }
          break;
        case MB_LAND_POS_STATE.GO_DOWN:
          // GO_DOWN snaps the tile MB_LAND_POS_MIN below its origin and holds it there until
          // another state is set.
          float f_DownDst = v_OrgPos.y - MB_LAND_POS_MIN;
          transform.localPosition = new Vector3(transform.localPosition.x, f_DownDst, transform.localPosition.z);
          m_objBoardOver.transform.localPosition = new Vector3(transform.localPosition.x, f_DownDst, transform.localPosition.z);
          break;
        case MB_LAND_POS_STATE.GO_DOWN_N_UP:
          float f_DownDst1 = v_OrgPos.y - MB_LAND_POS_MIN;
          transform.localPosition = new Vector3(transform.localPosition.x, f_DownDst1, transform.localPosition.z);
          m_objBoardOver.transform.localPosition = new Vector3(transform.localPosition.x, f_DownDst1, transform.localPosition.z);
          // GO_DOWN_N_UP stays down for one frame, then switches to GO_UP to rise back.
          AttemptLandPosState(MB_LAND_POS_STATE.GO_UP);
          break;
      }
      #endregion

      // READY stops after the position motion; edge tiles also skip the card, name, open and price
      // updates.
      if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.READY)
        return;

      #region [Land 업데이트]
      if (!MBLandManager.Instance().IsEdgeLand(n_Id))
      {
        UpdateCardBuilding();
        UpdateLandName();
        UpdateLandOpen();

        UpdateLandOpenBySell();

        // The price animation runs only while m_priceAniPlay is set, and UIPriceStringUpdate
        // clears it.
        if (m_priceAniPlay)
        {
            UpdateLandPrice();
        }
      }
      #endregion

      UpdateTutorialBalloon();

      // The tutorial balloon updates before these checks. The red-check shadow and arrow are
      // skipped in NULL, in DIRECT_SCENE_READY and while a tutorial manager is active.
      if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.NULL)
        return;
      if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DIRECT_SCENE_READY)
        return;
      if (null != MBGamePlayManager.Instance().m_objTutorialManager && MBGamePlayManager.Instance().m_objTutorialManager.IsActive())
        return;
      
      UpdateCheckRedShadow();
      UpdateShowChessManArrow();
    }
  }

  private void UpdateCheckRedShadow() {
    if (!IsCheckRedActive())
      return;
    // The shadow shrinks as the check bone rises, with a uniform scale of 0.005 - y * 0.01; a bone
    // at y = 0.1 gives 0.004.
    m_objCheckShadow.transform.localScale = new Vector3(0.005f - (m_objCheckBone.transform.localPosition.y * 0.01f), 0.005f - (m_objCheckBone.transform.localPosition.y * 0.01f), 0.005f - (m_objCheckBone.transform.localPosition.y * 0.01f));
  }

  /// <summary>
  /// Update 땅이 열리는 연출
  /// </summary>
  private void UpdateLandOpen()
  {
    // During SHOW_OPEN_LAND the tile is set at once to its final graphic (ID_8 for festival
    // openings) with full alpha on tile, child and name, and the price is hidden if the tile is
    // unowned.
    if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.SHOW_OPEN_LAND)
    {
      if (e_OpenType == MB_LAND_OPEN_TYPE.FESTIVAL)
        ChangeTile(MB_LAND_TILE.ID_8);
      else
        ChangeTile(MBLandManager.Instance().GetLandTile(this));
      UINameStringUpdate();
      MBWidgetUtil.SetAlpha( obj_TileCurrent, 1.0f );
      if( obj_TileCurrent != null && obj_TileCurrent.transform.childCount != 0)
        MBWidgetUtil.SetAlpha(obj_TileCurrent.transform.GetChild(0).gameObject, 1.0f);

      UINameAlpha(1.0f);
      if( e_Owner == MB_CHESSMAN.NULL )
        UIPriceEnable(false);
    }
    else
    {
      // 구름 이펙트가 발동되는 땅만 큐브 걸림
      if (e_OpenType != MB_LAND_OPEN_TYPE.FESTIVAL && e_OpenType != MB_LAND_OPEN_TYPE.GOLDKEY && e_OpenType != MB_LAND_OPEN_TYPE.START_OPEN)
        return;

      // 연출이 시작하지 않았으면 return
      if (f_objNameTimer <= 0)
        return;

      // 연출타이머 업데이트 ( 리셋 값은 0임 )
      f_objNameTimer += Time.deltaTime;
      // 위 타이머를 사용하기 위한 확인
      if (f_objNameTimer >= MBConst.SHOW_OPEN_LAND_TIME)
      {
        //-- 하이라이트가 번쩍이는 연출 
        // 연출 시간동안 사용되는 알파값
        float f_Alpha = 1f;
        // 원래 Land 색상
        Color cor_LandColor = MBColor.Land();

        // 예외처리 연출 타이머의 최대값
        f_objNameTimer = Mathf.Min(f_objNameTimer, MBConst.SHOW_OPEN_LAND_TIME * 2);

        // In the second phase the tile is switched to its final graphic every frame and the name
        // is refreshed.
        if (e_OpenType == MB_LAND_OPEN_TYPE.FESTIVAL)
          ChangeTile(MB_LAND_TILE.ID_8);
        else
          ChangeTile(MBLandManager.Instance().GetLandTile(this));

        UINameStringUpdate();

        // With MBConst.PI as π, f_Speed runs from 0 to 1 across the second phase and f_Bound rises
        // to 1 at its midpoint and falls back to 0. At 1.5 * SHOW_OPEN_LAND_TIME the tile sits 0.2
        // * TEMP_NGUI_POS above v_OrgPos.y with an opaque white tint, and the name is at half
        // alpha.
        float f_Speed = (f_objNameTimer - MBConst.SHOW_OPEN_LAND_TIME) / MBConst.SHOW_OPEN_LAND_TIME * 1f;
        float f_Bound = Mathf.Sin(MBConst.PI * f_Speed);
        transform.localPosition = new Vector3(v_OrgPos.x, v_OrgPos.y + 0.2f * f_Bound * MBConst.TEMP_NGUI_POS, transform.localPosition.z);
        ChangeLandTileColor(new Color(1f, 1f, 1f, f_Alpha * f_Bound));
        UINameAlpha(f_Speed);

        // ChangeLandTileColor also overwrites m_currentLandColor during the bounce, so the end
        // step restores MBColor.Land(), the name alpha and the original position. Resetting the
        // timer to 0 stops the animation until the timer is set positive again.
        if (f_objNameTimer >= MBConst.SHOW_OPEN_LAND_TIME * 2)
        {
          ChangeLandTileColor(cor_LandColor);
          UINameAlphaDefault();
          f_objNameTimer = 0;
          transform.localPosition = new Vector3(v_OrgPos.x, v_OrgPos.y, transform.localPosition.z);
            if( bTestOneTime )
            {
                bTestOneTime = false;
            }
        }
      }
      else      
      {
        //-- 일반화 
        MBWidgetUtil.SetAlpha(obj_TileCurrent, 1 - f_objNameTimer / MBConst.SHOW_OPEN_LAND_TIME );
        // The first phase fades the tile, its child and the name linearly from 1 toward 0, so at
        // half of SHOW_OPEN_LAND_TIME all three are at alpha 0.5.
        if( obj_TileCurrent != null && obj_TileCurrent.transform.childCount != 0)
          MBWidgetUtil.SetAlpha(obj_TileCurrent.transform.GetChild(0).gameObject, 1 - f_objNameTimer / MBConst.SHOW_OPEN_LAND_TIME);

        UINameAlpha(1 - f_objNameTimer / MBConst.SHOW_OPEN_LAND_TIME);
      }
    }
  }

  #endregion
}
