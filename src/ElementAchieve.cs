/*
 * Fills one row of the mission popup from either a mission or an achievement: title, progress text
 * and bar, reward icon and amount, stamp, and one button whose role depends on state. A completed,
 * unrewarded entry gets a receive button; an unfinished entry with a scene link gets a move button
 * that calls MoveMissionLink; anything else gets a disabled button. Missions leave reward granting
 * to the caller's onBtn and finish the UI only in the continuation they pass, while achievements
 * request the reward from the server themselves. The PopUpMission captured in Awake is closed,
 * refreshed and given the completion popup.
 */
using UnityEngine;

public class ElementAchieve : MonoBehaviour
{
    public UILabel mTitle;                  // 타이틀
    public UILabel mDesc;                   // 좌측 상단 설명
    public UILabel mTextSub;                // 서브설명
    public GameObject mObjDoing;              // 수행중
    public GameObject mObjDone;               // 완료
    public UIButton mBtnRecv;               // 받기 버튼
    public UISprite mRewardSprite;          // 보상에 따른 이미지
    public UILabel mRewardNum;              // 보상 갯수
    public GameObject mRewardDone;            // 완료 체크
    public UILabel mBtnText;                // 버튼 텍스트
    public Animation mRewardStamp;          // 스탬프 애니메이션
    public UISlider mSlider;                // 퍼센트바
    public UISprite mIcon;

    /// <summary>
    /// Set only if the current popup is a PopUpMission when this row wakes; otherwise null, and
    /// each use below checks for that.
    /// </summary>
    PopUpMission mParent = null;

    void Awake()
    {
        if( MBMainFrame.m_curPopUp is PopUpMission )
        {
            mParent = MBMainFrame.m_curPopUp as PopUpMission;
        }
    }

    /// <summary>
    /// onBtn receives an Action the caller runs once the reward is granted; that Action shows the
    /// rewarded state and the notice popup. link matters only for unfinished missions.
    /// </summary>
    public void SetMission( MBInfoMission mission, System.Action<System.Action> onBtn, MissionSceneLink link = MissionSceneLink.Null )
    {
        MBMissionData data = mission.GetMissionData();

        if( mIcon != null )
        {
            // The sprite name is built from data.m_img, so an m_img of 3 gives icon_misson_3.
            mIcon.spriteName = "icon_misson_" + data.m_img.ToString();
        }

        mTitle.text = data.m_title;
        mDesc.text = string.Format( "({0}/{1})", mission.m_count, mission.m_maxCount );
        // data.m_desc is a format string: {0} gets the target count, {1} the current count, {2}
        // data.m_option1.
        mTextSub.text = string.Format( data.m_desc, mission.m_maxCount, mission.m_count, data.m_option1 );
        // The bar is hidden at zero progress; otherwise it shows count over target, e.g. 3 of 10
        // gives 0.3.
        mSlider.gameObject.SetActive( mission.m_count > 0 );
        mSlider.value = (float)mission.m_count / (float)mission.m_maxCount;

        // 보상의 경우 아이콘을 DataTable.xml에서 가져오도록 처리 한다.
        if( MBGlobal.Instance().mDicItemTypeInfo.ContainsKey( (int) mission.m_rewardType ) == true )
        {
             // Reward types listed in mDicItemTypeInfo use that table's icon id; any other type
             // falls back to GetRewardIconSpriteName.
             mRewardSprite.spriteName = FMPackageIconData.GetIconSpriteNameById( MBGlobal.Instance().mDicItemTypeInfo[(int) mission.m_rewardType].nIconID );
        }
        else
        {
           mRewardSprite.spriteName = MBGlobal.GetRewardIconSpriteName( mission.m_rewardType );   
        }

        // Only positive amounts are shown; in-game money, experience points and all other rewards
        // each use a different MBUtil formatter.
        if( mission.m_rewardAmount > 0 )
        {
            if( mission.m_rewardType == MB_SHOP_TYPE_ITEM.INGAME_MONEY ) // 마을머니는 예외 처리
            {
                mRewardNum.text = MBUtil.GetMoneyStringTwoLayer( mission.m_rewardAmount, false );
            }
            else if( mission.m_rewardType == MB_SHOP_TYPE_ITEM.USER_EXP_POINT )
            {
                mRewardNum.text = MBUtil.NumberFormat( mission.m_rewardAmount );
            }
            else
            {
                mRewardNum.text = MBUtil.NumberXFormat( mission.m_rewardAmount );
            }
        }
        else
        {
            mRewardNum.text = string.Empty;
        }

        // The in-progress marker shows while unfinished, the done marker only after the reward was
        // taken, and the button only between completion and reward.
        mObjDoing.SetActive( !mission.IsComplete );
        mObjDone.SetActive( mission.IsComplete && mission.m_isRewarded );

        mBtnRecv.gameObject.SetActive( mission.IsComplete && mission.m_isRewarded == false );

        if( mBtnRecv != null )
        {
            // Clearing first ensures a refill of this row leaves no earlier entry's handler
            // attached.
            mBtnRecv.onClick.Clear();

            if( mission.IsComplete == true && mission.m_isRewarded == false )
            {
                // Receive case: the button gets the receive look, and collider, component and
                // Normal state are restored in case an earlier fill disabled them.
                _SetAchievementButton( ref mBtnRecv, false );

                mBtnRecv.GetComponent<BoxCollider>().enabled = true;
                mBtnRecv.enabled = true;
                mBtnRecv.SetState( UIButtonColor.State.Normal, true );

                // With a null onBtn a click does nothing; otherwise the continuation below runs
                // whenever the caller decides the reward succeeded.
                MBNGUIUtil.SetButtonCallback( mBtnRecv, delegate()
                {
                    if( onBtn != null )
                    {
                        onBtn( delegate()    // 보상수령완료 이후의 액션
                        {
                            // Shows the rewarded state at once and switches the stamp to its
                            // alliin 2 clip, in place of the off clip set at the end of
                            // SetMission.
                            mBtnRecv.enabled = false;
                            mObjDone.SetActive( true );
                            mBtnRecv.gameObject.SetActive( false );
                            mRewardStamp.clip = mRewardStamp.GetClip( "alliin 2" );
                            mRewardStamp.gameObject.SetActive( true );

                            // 완료안내 팝업 출력
                            MBBasicBtnPopupWithIcon popup = MBUIStateManager.Instance.PushMissionCompleteNoticePopup(
                                                                                    data, mParent != null ? mParent.transform : null, MBText.popup_mission_reward_title_1, data.m_title, mission );
                            // Only one completion popup is tracked on the parent: an open one is
                            // closed before the new one takes its place.
                            if( mParent != null )
                            {
                                if( mParent.completPopup != null )
                                {
                                    mParent.completPopup.CloseStart();
                                }
                                mParent.completPopup = popup;
                            }

                            // 0608 보상을 우편함으로 주던걸 바로 유저에게 주도록 변경
                            if( mission.m_rewardType != MB_SHOP_TYPE_ITEM.GOLD && mission.m_rewardType != MB_SHOP_TYPE_ITEM.DIAMOND &&
                                mission.m_rewardType != MB_SHOP_TYPE_ITEM.FRIENDPOINT && mission.m_rewardType != MB_SHOP_TYPE_ITEM.INGAME_MONEY )
                            {
                                // Reward types other than gold, diamond, friend point and in-game
                                // money bump the mail count; those four are the types _SetReward
                                // credits directly.
                                MBUserInfo.Instance.MailAdd();
                            }


                        } );
                    }
                } );
            }
            else if( mission.IsComplete == false && link != MissionSceneLink.Null )
            {
                // Move case: the button hidden above is shown again with the move look, and the
                // in-progress marker is hidden instead.
                mBtnRecv.gameObject.SetActive( true );

                mBtnRecv.GetComponent<BoxCollider>().enabled = true;
                mBtnRecv.enabled = true;
                mBtnRecv.SetState( UIButtonColor.State.Normal, true );

                _SetAchievementButton( ref mBtnRecv, true );

                MBNGUIUtil.SetButtonCallback( mBtnRecv, delegate()
                {
                    // 미션 수락버튼
                    mBtnRecv.enabled = false;
                    MoveMissionLink( link );
                } );

                mObjDoing.SetActive( false );
            }
            else
            {
                // The button stays visible but unclickable: collider off, component off, Disabled
                // state.
                mBtnRecv.GetComponent<BoxCollider>().enabled = false;
                mBtnRecv.enabled = false;
                mBtnRecv.SetState( UIButtonColor.State.Disabled, true );
            }
        }

        // The stamp is reset to its off clip and stopped on every fill, so only a successful
        // reward switches it to the on clip.
        mRewardStamp.gameObject.SetActive( mission.IsComplete && mission.m_isRewarded );
        mRewardStamp.clip = mRewardStamp.GetClip( "alliin 2_off" );
        mRewardStamp.Stop();

        mRewardDone.SetActive( mission.IsComplete && mission.m_isRewarded );
    }

    /// <summary>
    /// Same layout as SetMission, but the receive button requests the reward from the server
    /// itself; cb is called only when that request fails.
    /// </summary>
    public void SetAchievement( MBInfoAchievement achievement, MissionSceneLink link = MissionSceneLink.Null, System.Action cb = null )
    {
        MBAchievementData data = achievement.GetData();

        if( mIcon != null )
        {
            mIcon.spriteName = "icon_misson_" + data.m_img.ToString();
        }

        mTitle.text = data.m_title;
        mDesc.text = string.Format( "({0}/{1})", achievement.m_count, achievement.m_maxCount );
        mSlider.gameObject.SetActive( achievement.m_count > 0 );
        mSlider.value = (float)achievement.m_count / (float)achievement.m_maxCount;
        mTextSub.text = string.Format( data.m_desc, achievement.m_maxCount, achievement.m_count, data.m_option1 );

        mObjDoing.SetActive( !achievement.IsComplete );
        mObjDone.SetActive( achievement.IsComplete && achievement.m_isRewarded );

        mBtnRecv.gameObject.SetActive( achievement.IsComplete && achievement.m_isRewarded == false );

        // 보상의 경우 아이콘을 DataTable.xml에서 가져오도록 처리 한다.
        if( MBGlobal.Instance().mDicItemTypeInfo.ContainsKey( (int) achievement.m_rewardType ) == true )
        {
             mRewardSprite.spriteName = FMPackageIconData.GetIconSpriteNameById( MBGlobal.Instance().mDicItemTypeInfo[(int) achievement.m_rewardType].nIconID );
        }
        else
        {
            mRewardSprite.spriteName = MBGlobal.GetRewardIconSpriteName( achievement.m_rewardType );
        }

        // Unlike missions, only in-game money gets the two-layer money format here; every other
        // positive amount uses NumberXFormat.
        if( achievement.m_rewardAmount > 0 )
        {
            if( achievement.m_rewardType == MB_SHOP_TYPE_ITEM.INGAME_MONEY ) // 마을머니 예외 처리
            {
                mRewardNum.text = MBUtil.GetMoneyStringTwoLayer( achievement.m_rewardAmount, false );
            }
            else
            {
                mRewardNum.text = MBUtil.NumberXFormat( achievement.m_rewardAmount );
            }
        }
        else
        {
            mRewardNum.text = string.Empty;
        }

        mRewardStamp.gameObject.SetActive( achievement.IsComplete && achievement.m_isRewarded );
        mRewardStamp.clip = mRewardStamp.GetClip( "alliin 2_off" );
        mRewardStamp.Stop();

        mRewardDone.SetActive( achievement.IsComplete && achievement.m_isRewarded );

        if( mBtnRecv != null )
        {
            mBtnRecv.onClick.Clear();

            if( achievement.IsComplete == true && achievement.m_isRewarded == false )
            {
                _SetAchievementButton( ref mBtnRecv, false );

                mBtnRecv.GetComponent<BoxCollider>().enabled = true;
                mBtnRecv.enabled = true;
                mBtnRecv.SetState( UIButtonColor.State.Normal, true );

                MBNGUIUtil.SetButtonCallback( mBtnRecv, delegate()
                {
                    // 업적 수락버튼
                    mBtnRecv.enabled = false;

                    // The request runs as a coroutine on this row, so destroying the row before
                    // the response arrives stops it.
                    StartCoroutine( MBNetworkHTTP.Instance().RequestFuncAchieveReward( achievement, new NetResponse( delegate( NetResponse result )
                    {
                        // Success needs both the transport result and a result.success value of 1.
                        SimpleJSON.JSONNode dataJson = result.retdata["result"].AsObject;

                        // A send_reward_mail value of 1 later triggers MailAdd.
                        int send_reward_mail = result.retdata["send_reward_mail"].AsInt;

                        int isSuccess = dataJson["success"].AsInt;

                        if( result.isSuccess() == true && isSuccess == 1 )
                        {
                            // Records the achievement id, reward type and amount in an action log.
                            LogDataForKakao logData= new LogDataForKakao();
                            logData.label= "업적 보상";  //미션 유형(일일, 메인, 레벨..)
                            logData.valueStr= achievement.m_dataId.ToString();//   미션테이블 ID
                            logData.memo= achievement.m_rewardType.ToString(); //보상 재화종류
                            logData.valueNo= (long)achievement.m_rewardAmount; //보상 수량
                            LogForKakao.SendActionLog( LogForKakao.eActionLog.mission_complet, logData  );      

                            // The button is disabled whichever way the row is refreshed next.
                            mBtnRecv.enabled = false;
                            mBtnRecv.SetState( UIButtonColor.State.Disabled, false );

                            // 다음 단계의 업적이 있는 경우 다음 업적으로 갱신한다.
                            SimpleJSON.JSONNode nextAchive = result.retdata["next_mission"].AsObject;
                            // With a next_mission object, the next stage is built from its id,
                            // gp_id and current_count; only if GetMissionData finds data for it
                            // does it replace the finished achievement in the user's list and the
                            // parent rebuild its tab, and this row is not redrawn itself.
                            if( null != nextAchive )
                            {
                                MBInfoAchievement newAchive = new MBInfoAchievement( nextAchive["id"].AsInt, nextAchive["gp_id"].Value, nextAchive["current_count"].AsInt );
                                if( null != newAchive.GetMissionData() )
                                {
                                    MBUserInfo.Instance.listAchievement.Add( newAchive );
                                    MBUserInfo.Instance.listAchievement.Remove( achievement );
                                    MBUserInfo.Instance.isGetAchievement = false;

                                    // UI 갱신
                                    if( mParent != null )
                                    {
                                        mParent.SetAchieveTab();
                                    }
                                }
                            }
                            else
                            {
                                // Without a next stage, this row shows the final rewarded state in
                                // place.
                                mRewardDone.SetActive( achievement.IsComplete && achievement.m_isRewarded );

                                mObjDone.SetActive( true );
                                mBtnRecv.gameObject.SetActive( false );
                                mRewardStamp.clip = mRewardStamp.GetClip( "alliin 2" );
                                mRewardStamp.gameObject.SetActive( true );
                            }

                            // 0608 보상을 우편함으로 주던걸 바로 유저에게 주도록 변경
                            if( send_reward_mail == 1 )
                            {
                                MBUserInfo.Instance.MailAdd();
                            }

                            // 완료안내 팝업 출력
                            MBBasicBtnPopupWithIcon popup = MBUIStateManager.Instance.PushMissionCompleteNoticePopup(
                                                                                        data, mParent != null ? mParent.transform : null, MBText.popup_mission_reward_title_2, data.m_title, achievement );
                            // Same single-popup handover as for missions.
                            if( mParent != null )
                            {
                                if( mParent.completPopup != null )
                                {
                                    mParent.completPopup.CloseStart();
                                }
                                mParent.completPopup = popup;
                            }
                        }
                        else
                        {
                            // HTTP통신 오류
                            MBUIStateManager.Instance.PushPopupBasic1BtnOk( MBText.http_http_error_title, MBText.popup_reward_fail_achievement, true );

                            // Runs only on this failure path, after the error popup.
                            if (cb != null)
                            {
                                cb();
                            }
                        }

                    } ) ) );
                } );
            }
            else if( achievement.IsComplete == false && link != MissionSceneLink.Null )
            {
                // Same move-link handling as in SetMission.
                mBtnRecv.gameObject.SetActive( true );

                mBtnRecv.GetComponent<BoxCollider>().enabled = true;
                mBtnRecv.enabled = true;
                mBtnRecv.SetState( UIButtonColor.State.Normal, true );

                _SetAchievementButton( ref mBtnRecv, true );

                MBNGUIUtil.SetButtonCallback( mBtnRecv, delegate()
                {
                    // 업적 수락버튼
                    mBtnRecv.enabled = false;
                    MoveMissionLink( link );
                } );

                mObjDoing.SetActive( false );
            }
            else
            {
                mBtnRecv.GetComponent<BoxCollider>().enabled = false;
                mBtnRecv.enabled = false;
                mBtnRecv.SetState( UIButtonColor.State.Disabled, true );
            }
        }
    }

    /// <summary>
    /// Finds the two button labels and the sprite by fixed child paths; if any comes back null it
    /// logs an error and leaves the button unchanged. isMoveAction picks the move text with the
    /// btn_bluegreen sprite, otherwise the receive text with btn_green, applied to normal, hover
    /// and pressed states alike.
    /// </summary>
    void _SetAchievementButton( ref UIButton button, bool isMoveAction )
    {
        UILabel lbBtnName = button.transform.Find( "Animation/text1" ).GetComponent<UILabel>();
        UILabel lbBtnName2 = button.transform.Find( "Animation/text1/text1 (1)" ).GetComponent<UILabel>();
        UISprite sprBtnImage = button.transform.Find( "Animation/button" ).GetComponent<UISprite>();

        if( null == lbBtnName || null == lbBtnName2 || null == sprBtnImage )
        {
            Debug.LogError( "PopUpMisstion::_SetAchivementButton(), (null == lbBtnName || null == lbBtnName2 || null == sprBtnImage)" );
            return;
        }

        if( isMoveAction == true )
        {
            lbBtnName.text = lbBtnName2.text = MBText.text_move;
            lbBtnName.effectColor = MBUtil.ColorBy256( 6, 101, 91, 255 );
            button.pressedSprite = button.hoverSprite = button.normalSprite = "btn_bluegreen";
        }
        else
        {
            lbBtnName.text = lbBtnName2.text = MBText.text_receive;
            lbBtnName.effectColor = MBUtil.ColorBy256( 89, 122, 41, 255 );
            button.pressedSprite = button.hoverSprite = button.normalSprite = "btn_green";
        }
    }

    // 보상 수령 처리
    bool _SetReward( MBMissionData data )
    {
        // For gold, diamond, friend point and in-game money, adds the amount to the user's
        // balance, refreshes the top bar and returns true; any other type changes nothing and
        // returns false. The first three cast the amount to int, while in-game money adds it as
        // is.
        switch( data.m_rewardType )
        {
            case MB_SHOP_TYPE_ITEM.GOLD:
                MBUserInfo.Instance.nGold.Val += (int)data.m_rewardAmount;
                MBTopInfomation.Instance.UpdateUI();        // 재료탭 상단 재료바 갱신
                return true;

            case MB_SHOP_TYPE_ITEM.DIAMOND:
                MBUserInfo.Instance.nDiamond.Val += (int)data.m_rewardAmount;
                MBTopInfomation.Instance.UpdateUI();        // 재료탭 상단 재료바 갱신
                return true;

            case MB_SHOP_TYPE_ITEM.FRIENDPOINT:
                MBUserInfo.Instance.nFriendPoint.Val += (int)data.m_rewardAmount;
                MBTopInfomation.Instance.UpdateUI();        // 재료탭 상단 재료바 갱신
                return true;

            case MB_SHOP_TYPE_ITEM.INGAME_MONEY: // 마을 머니 처리
                MBUserInfo.Instance.dGame_Money += data.m_rewardAmount;
                MBTopInfomation.Instance.UpdateUI();        // 재료탭 상단 재료바 갱신
                return true;
        }

        return false;
    }

    /// <summary>
    /// Any link other than Null closes the parent popup first, so even Main, which does nothing
    /// else, closes it.
    /// </summary>
    void MoveMissionLink( MissionSceneLink eLink )
    {
        if( eLink != MissionSceneLink.Null )
        {
            if( mParent != null )
            {
                mParent.CloseStart();
            }
        }
        switch( eLink )
        {
           
            case MissionSceneLink.Main: 
            {   
                // 메인으로 (없음)
                break;
            }    
            case MissionSceneLink.MainGift:
            {
                // 메인 출석체크 및 퀘스트 팝업
                MBGlobal.Instance().DelayFunc( 0.1f, delegate()
                {
                    MBUIStateManager.Instance.PushGiftPopup( MBUtil.GetScene010UIRoot() );
                } );
                break;
            }          
            case MissionSceneLink.Refill:
            {
                // 앨리니 충전팝업
                MBTopInfomation.Instance.onClickedRefillMoney( false );
                break;
            }              
            case MissionSceneLink.Frineds: 
            {   
                // 프렌즈 씬
                MBGlobal.Instance().m_dicMissionLink.Add( eLink, true );
                MBSceneManager.Instance().AddScene( MB_SCENE._100_CHARACTER_MANAGE );
                break;
            }         
            case MissionSceneLink.FrinedsEnhancement:
            {
                // 프렌즈씬 강화하기 창
                MBGlobal.Instance().m_dicMissionLink.Add( eLink, true );
                MBSceneManager.Instance().AddScene( MB_SCENE._100_CHARACTER_MANAGE );
                break;
            }    
            case MissionSceneLink.FrinedsSynthesis:
            {
                // 프렌즈씬 합성창
                MBGlobal.Instance().m_dicMissionLink.Add( eLink, true );
                MBSceneManager.Instance().AddScene( MB_SCENE._100_CHARACTER_MANAGE );
                break;
            }       
            case MissionSceneLink.FriendGacha:
            {
                // 프렌즈 뽑기
                MBTopInfomation.Instance.OnClickedBtnCharacterPack( false );
                break;
            }       
            case MissionSceneLink.Dice:
            {
                // 주사위 씬
                MBSceneManager.Instance().AddScene( MB_SCENE._200_DICE_MANAGE );
                break;
            }       
            case MissionSceneLink.LandMark: 
            {   
                // 카드 뽑기 덱구성
                MBSceneManager.Instance().AddScene( MB_SCENE._021_CARD_DECK );
                break;
            }    
            case MissionSceneLink.LandMarkGacha:
            {
                // 카드 뽑기 탭 변경
                MBGlobal.Instance().m_dicMissionLink.Add( eLink, true );
                MBSceneManager.Instance().AddScene( MB_SCENE._021_CARD_DECK );
                break;
            }              
            case MissionSceneLink.ShopCon:
            {
                // 코인 구매창
                MBTopInfomation.Instance.OnClickedBtnGold( false );
                break;
            }               
            case MissionSceneLink.ShopRuby:
            {
                //루비 탭 구입창 (유료 재화 탭은 없음.)
                MBTopInfomation.Instance.OpenShopPopupSelectTab( Scene400Store1.MBStoreTab.Gem );
                break;
            }
	        // Starts a game only when the current scene is the main menu; elsewhere the popup just
	        // closes.
	        case MissionSceneLink.Channel:
	        {
		        // 해당 타입(채널) 스테이지에서 게임 시작.
		        if( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU )
		        {
			        Scene010MainMenu MainMenu = MBUtil.GetScene010MainMenu();
			        if (null != MainMenu)
				        MainMenu.OnClickedGameStartByAchieve();
		        }

		        break;
	        }
        }
    }
}
