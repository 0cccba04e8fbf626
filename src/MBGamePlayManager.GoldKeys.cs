/*
 * Handles turn flow, travel moves, bonus and mission key placement, auto-play counting,
 * end-of-game results, scene exits and tutorial setup for the game play manager. LoadSuperCard
 * starts the SetSuperCard coroutine on the main frame. That coroutine marks the land, builds the
 * key object through LoadGoldKeyObject, waits out the notice popup and ends the action with
 * ActionFinish, either at once or from a tutorial balloon callback. ComGameResult reads the packed
 * result bytes into each chess man, switches the game to RESULT, waits for InGameResult and then
 * opens the result popup. Shared state includes m_nAutoChangeCount, m_fOldValue, m_slotDataArr and
 * the mission and super key struct arrays, which LoadGoldKeyObject fills by land number.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class MBGamePlayManager
{
    /// <summary>
    /// 배치위치? (현재 사용안함)
    /// </summary>
    /// <param name="n_SrcRank"></param>
    /// <returns></returns>
    private Vector3 GetRankPosition(int n_SrcRank)
    {
        // Picks a fixed slot from the chess man count and the rank. With CHESSMAN_NUMBER players,
        // ranks 0 to 3 sit 2.6 apart in y, from 4.5 down to -3.3. With 3 players, ranks 0 to 2 run
        // from 3.3 down to -1.9. Any other count uses ranks 0 and 1. For example, rank 2 with 3
        // players gives (-2, -1.9, -2).
        if (this.n_ChessManNumber == MBConst.CHESSMAN_NUMBER)
        {
            switch (n_SrcRank)
            {
                case 0:
                    return (new Vector3(-2.0f, 4.5f, -2.0f));
                case 1:
                    return (new Vector3(-2.0f, 1.9f, -2.0f));
                case 2:
                    return (new Vector3(-2.0f, -0.7f, -2.0f));
                case 3:
                    return (new Vector3(-2.0f, -3.3f, -2.0f));
                default:
                    break;
            }
        }
        else if (this.n_ChessManNumber == 3)
        {
            switch (n_SrcRank)
            {
                case 0:
                    return (new Vector3(-2.0f, 3.3f, -2.0f));
                case 1:
                    return (new Vector3(-2.0f, 0.7f, -2.0f));
                case 2:
                    return (new Vector3(-2.0f, -1.9f, -2.0f));
                default:
                    break;
            }
        }
        else
        {
            switch (n_SrcRank)
            {
                case 0:
                    return (new Vector3(-2.0f, 2.6f, -2.0f));
                case 1:
                    return (new Vector3(-2.0f, -0.6f, -2.0f));
                default:
                    break;
            }
        }


        // Any rank not listed for the current count falls through to here; rank 3 in a two-player
        // game, for example, lands at y 0.
        return (new Vector3(-2.0f, 0.0f, -2.0f));
    }

    /// <summary>
    /// 다음턴으로 갈수있는지 확인
    /// </summary>
    /// <returns></returns>
    public bool IsGoToNextTurn()
    {
        // The checks run in priority order: no current chess man means no forced pass, then
        // bankruptcy, then a pending travel destination, and only after that the forced-pass rule.
        MBChessMan curChessMan = this.GetCurrentChessMan();
        bool bPass;
        if (curChessMan == null)
        {
            bPass = false;
        }
        // 파산시에는 무조건 넘어간다
        else if (curChessMan.IsBankrupt == true)
        {
            bPass = true;
        }
        // 비행기 여행시에도 무조건 넘어간다.
        else if (curChessMan.GetTravelLandId() >= 0)
        {
            bPass = true;
        }
        // 무인도 방문 턴
        else
        {
            bPass = this.IsForcePassTurn();
        }

        // The travel id is cleared after it has been read, so a travel forces a pass on only one
        // call. A later call sees -1 and falls back to IsForcePassTurn.
        if (curChessMan != null)
        {
            curChessMan.SetTravelLandId(-1);
        }

        // 주사위가 더블이 아니라면
        if (this.IsDouble() == false || bPass == true)
        {
            // The turn moves on when the dice were not a double, or when a pass was forced above.
            // A null chess man still advances if the roll was not a double.
            return (true);
        }

        // A double with no forced pass keeps the turn with the same chess man.
        return (false);
    }

    /// <summary>
    /// Reports whether everything the game scene needs is ready. Checks run in order and the first
    /// failure wins. Each failure logs its own "Stop_Action" code so the log shows which step
    /// blocked. The server connection is checked only outside the in-game tutorial.
    /// </summary>
    public bool IsGameSceneAllLoaded()
    {
        // 튜토리얼이 아닌 네트워크 게임일 경우에만
        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            // 서버와 연결이 되어있지 않은경우
            if (MBNetworkTcpManager.Instance().IsConnected() == false)
            {
                MBLogFileManager.Instance().SetAddFileList("Stop_Action", "0");
                return (false);
            }
        }

        // 땅이 다 만들어지지 않았다.
        if (MBLandManager.Instance().GetLandList().Count < MBLandManager.Instance().GetLandBlockNumber())
        {
            // Fewer lands have been built so far than the board's block number requires.
            MBLogFileManager.Instance().SetAddFileList("Stop_Action", "1");
            return (false);
        }

        // 플레이어가 다 만들어지지 않은 경우
        if (MBChessManManager.Instance().GetChessManCnt() != this.n_ChessManNumber)
        {
            // The created chess man count must match exactly; a surplus blocks the scene just as a
            // shortage does.
            MBLogFileManager.Instance().SetAddFileList("Stop_Action", "2");
            return (false);
        }

        // 게임 상태가 생성된 후가 아닌 경우
        if (this.e_GameState == MB_GAME_STATE.NULL || this.e_GameState == MB_GAME_STATE.STOP)
        {
            MBLogFileManager.Instance().SetAddFileList("Stop_Action", "3");
            return (false);
        }

        if (this.obj_Dice == null)
        {
            MBLogFileManager.Instance().SetAddFileList("Stop_Action", "4");
            return (false);
        }

        if (this.obj_GameDiceButton == null)
        {
            MBLogFileManager.Instance().SetAddFileList("Stop_Action", "5");
            return (false);
        }

        // 땅 정보가 다 로딩되지 않은 경우
        if (MBNetworkTCP.IsLandDataLoaded() == false)
        {
            MBLogFileManager.Instance().SetAddFileList("Stop_Action", "6");
            return (false);
        }

        // Land data objects are checked only when this is not a direct login. A null land entry
        // fails, and edge lands are skipped because they are not required to have obj_LandData.
        if (MBGlobal.Instance().IsDirectLogin == false)
        {
            //땅에 아직 정보가 다 세팅 안된 경우 다 세팅이 될때까지
            foreach (MBLand land in MBLandManager.Instance().l_Land)
            {
                if (land == null)
                {
                    MBLogFileManager.Instance().SetAddFileList("Stop_Action", "9");
                    return (false);
                }

                if (MBLandManager.Instance().IsEdgeLand(land.n_Id))
                {
                    continue;
                }

                if (land.obj_LandData == null)
                {
                    MBLogFileManager.Instance().SetAddFileList("Stop_Action", "10");
                    return (false);
                }
            }
        }
        return (true);
    }

    public bool IsEchoServerRole()
    {
        // True only when local room info exists and marks this user as the room owner; with no
        // room info the answer is false.
        MBChessManRoomInfo roomInfo = MBChessManManager.Instance().GetMyRoomInfo();

        if (roomInfo == null)
        {
            return (false);
        }

        return (roomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER);
    }

    // 비행기 이동 시작
    public void SetTravelLand(MBChessMan curChessMan, int landID)
    {
        // 말풍선 제거
        MBPopupManager.Instance().HideOrderBallloon(curChessMan.e_Order);

        // This only records the destination. The move itself starts in FlyStart or PlaneFlyStart,
        // and IsGoToNextTurn treats any id of 0 or more as a forced pass.
        curChessMan.SetTravelLandId(landID);
    }

    public void FlyStart(MBChessMan curChessMan, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        // An early return when the chess man is already in TRAVEL, so a repeated call does not
        // restart the state change.
        if (curChessMan.e_ChessManState == MB_CHESSMAN_STATE.TRAVEL)
        {
            return;
        }

        curChessMan.ChangeState(MB_CHESSMAN_STATE.TRAVEL, startType);
        curChessMan.bJumpAniDelay = true;
    }

    public void PlaneFlyStart(MBChessMan curChessMan, int landID, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        if (curChessMan.e_ChessManState == MB_CHESSMAN_STATE.TRAVEL)
        {
            return;
        }

        // Unlike FlyStart, this also records the destination and hides the order balloon, the same
        // two steps that SetTravelLand performs.
        curChessMan.SetTravelLandId(landID);
        curChessMan.ChangeState(MB_CHESSMAN_STATE.TRAVEL, startType);
        // 말풍선 제거
        MBPopupManager.Instance().HideOrderBallloon(curChessMan.e_Order);
    }

    public void AirBalloonEnd(MBChessMan curChessMan)
    {
        // Takes the chess man off the land with id 24 before re-enabling it and moving it to its
        // travel destination.
        MBLand land = MBLandManager.Instance().GetLandById(24);
        land.RemoveOnChessMan(curChessMan.e_Order);

        Instance().EnableLandDest(false);

        curChessMan.Enable(true);
        // 잠금  영역 초기화
        curChessMan.IsLockVisibleIcon = false;
        curChessMan.SetLandItemIconVisible(true, false);

        // The travel id becomes the current land. The travel id itself is left set here;
        // IsGoToNextTurn is what resets it to -1.
        curChessMan.n_LandId = curChessMan.GetTravelLandId();
        land = MBLandManager.Instance().GetLandById(curChessMan.n_LandId);
        // Shows the turn arrow and hides the name 0.05 seconds later rather than at once.
        MBGlobal.Instance().DelayFunc(0.05f, () =>
        {

            curChessMan.SetTurnArrowVisible(true);

            curChessMan.SetNameVisible(false);

        });
    }

    // 비행기 이동
    public void PlaneFly(MBChessMan curChessMan, bool bStartEffect)
    {
        // Takes the chess man off the land with id 24 right away; placing it on the destination
        // waits for the delayed block below.
        MBLand land = MBLandManager.Instance().GetLandById(24);
        land.RemoveOnChessMan(curChessMan.e_Order);

        // The flight lasts 1.7 seconds, or 1.9 seconds when the start effect plays. Only after
        // that is the chess man placed at the destination's board position with its scale, tilt
        // and start animation.
        float fAniTime = 1.7f;
        if (bStartEffect)
        {
            fAniTime = 1.9f;
        }
        MBGlobal.Instance().DelayFunc(fAniTime, () =>
        {
            Instance().EnableLandDest(false);

            curChessMan.Enable(true);

            curChessMan.n_LandId = curChessMan.GetTravelLandId();
            land = MBLandManager.Instance().GetLandById(curChessMan.n_LandId);

            curChessMan.transform.localPosition = land.GetCharacterBoardPos();
            curChessMan.ApplyScale(true);
            curChessMan.transform.localRotation = Quaternion.Euler(17.0f, 180.0f, -5.3f);
            curChessMan.SetAniState(MB_CHESSMAN_ANI_STATE.GAMESTART, true, true);

            // A second 0.05-second delay, nested inside the first, shows the turn arrow and hides
            // the name after placement.
            MBGlobal.Instance().DelayFunc(0.05f, () =>
           {

               curChessMan.SetTurnArrowVisible(true);

               curChessMan.SetNameVisible(false);

           });
        });

    }

    //파츠 아이돌 오브젝트 LOAD
    public void LoadPartsIdleObject()
    {
    }

    //파츠획득 오브젝트 LOAD
    public void LoadPartsGetObject()
    {

        // Loads the parts-gain effect under the game UI and plays its sound 0.4 seconds later.
        GameObject getObj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "puzle_fade away_1", m_SceneGame.m_objGameUI, false, 1);
        MBSoundManager.Instance().PlayOneShotDelay("get_cardparts", 0.4f);

        //파츠획득, 변신카드 튜토리얼 체크
        if (null != m_objTutorialManager)
        {
            // When the parts tutorial fires, the effect's curve runs for 3 seconds plus five
            // tutorial wait times. At 1.2 seconds the tween pauses, and it resumes from the
            // callback once the tutorial text is closed.
            if (m_objTutorialManager.CheckEventTutorial(EVENT_TUTORIAL_TYPE.PARTS))
            {
                NcCurveAnimation curve = getObj.GetComponent<NcCurveAnimation>();
                curve.m_fDurationTime = 3f + (MBConst.EVENT_TUTORIAL_WAIT_TIME * 5.0f);
                MBGlobal.Instance().DelayFunc(1.2f, () =>
                   {
                       MBUtil.SetTweenPlay(getObj, false);
                       m_objTutorialManager.ShowEventTutorialText(EVENT_TUTORIAL_TYPE.PARTS, () => 
                       {
                           //카드 파츠 이동 재시작
                           MBUtil.SetTweenPlay(getObj, true);
                       }, true);
                   });
            }
        }
    }

    /// <summary>
    /// 슈퍼 카드 로드(?)
    /// </summary>
    /// <param name="land"></param>
    /// <param name="bGoldKey"></param>
    /// <param name="LandNum"></param>
    /// <param name="stopType"></param>
    public void LoadSuperCard(MBLand land, bool bGoldKey, int LandNum = 0, MB_GAME_ACTION stopType = MB_GAME_ACTION.NONE)
    {
        // The coroutine runs on the main frame's MonoBehaviour, so its lifetime follows that
        // object rather than this manager.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(SetSuperCard(land, bGoldKey, LandNum, stopType));
    }

    /// <summary>
    /// 슈퍼 카드 이벤트로 사용할 황금 열쇠를 보여줌
    /// </summary>
    private IEnumerator SetSuperCard(MBLand land, bool bGoldKey, int LandNum = 0, MB_GAME_ACTION stopType = MB_GAME_ACTION.NONE)
    {
        // Waits 1 second, shows the notice popup and marks the land as a gold key land with a gold
        // slot before the key object is built.
        yield return new WaitForSeconds(1f);
        MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.NOTICE_GOLDCARD);
        land.m_bGoldKeyLand = true;
        // 슬롯 중 일반 상태로 보여줌
        land.m_bGoldSlot = true;

        // Builds a bonus card key rather than a mission key; LandNum picks which super key struct
        // receives the object.
        LoadGoldKeyObject(land, false, LandNum);
		
        MBSoundManager.Instance().PlayOneVoice("nar_bonus_gen", false);
        // 땅 하이라이트
        MBLandManager.Instance().ChangeHighlightLand(new List<MBLand> { land }, false, true);
        // 팝업 노출 시간만큼 대기
        yield return new WaitForSeconds(MBConst.POPUP_INFO_SHOW_TIME);
        //땅 블럭
        MBLandManager.Instance().ChangeBlockToNormal();
        //해당턴 튜토리얼 중임.
        int isTutorial = PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.BonusCard), 0);
        // The tutorial path needs tutorials enabled, a BonusCard tutorial not yet complete in user
        // info, and a land still flagged as a gold key land.
        isTutorial = MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.BonusCard) ? 1 : 0;
        if (MBConst.EVENT_TUTORIAL_ENABLE && isTutorial == 0 && land.m_bGoldKeyLand)
        {
            // Records the tutorial as seen, both in PlayerPrefs and as a saved step, before the
            // balloon is shown. ActionFinish is then deferred to the balloon's callback.
            PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.BonusCard), 1);
            MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.BonusCard, -1);
            Action action = () =>
            {
                ActionFinish(stopType);
            };
            land.ShowTutorialBalloon(true, FM_EVENT_TUTORIAL.BonusCard, action);

            // After the tutorial wait plus 2 seconds, hides the balloon if that land's tutorial is
            // still running.
            MBGlobal.Instance().DelayFunc(MBConst.EVENT_TUTORIAL_WAIT_TIME + 2f, () =>
            {
                if (land.EventTutoStart)
                {
                    land.ShowTutorialBalloon(false, FM_EVENT_TUTORIAL.Max);
                }
            });
        }
        else
        {
            // Without the tutorial, the action finishes right after the popup wait.
            ActionFinish(stopType);
        }
    }

    //황금 열쇠 오브젝트 LOAD
    public GameObject LoadGoldKeyObject(MBLand land, bool bMissionKey, int LandNum = 0)
    {
        // The mission flag selects both the prefab loaded here and every placement rule below.
        string strObjName;
        if (bMissionKey)
        {
            strObjName = string.Format("{0}Mission_icon_Idle", MBResConst.IN_GAME_PREFAB_PATH);
        }
        else
        {
            strObjName = string.Format("{0}BonusCard", MBResConst.IN_GAME_PREFAB_PATH);
        }

        float fPosZ = MBLandManager.Instance().GetLandPosZ(land.n_Id);
        fPosZ -= 50f;
        GameObject obj = land.ObjBoardOver;
        GameObject goldKeyObj = MBUtil.LoadBuildingSkillObject(strObjName, obj, fPosZ, Vector3.one);
        if (bMissionKey)
        {
            // The name carries the land id, so land 7 gives "MissionKey7". Both mission sprites
            // are raised in depth by GetMissionDepth(LandNum), cast to int, so that keys on
            // different lands layer separately.
            goldKeyObj.name = "MissionKey" + land.n_Id;
            Transform tr = goldKeyObj.transform.Find("Mission_icon");
            if (tr != null)
            {
                tr = goldKeyObj.transform.Find("Mission_icon/mission_icon");
                if (tr != null)
                {
                    UISprite sprite = tr.GetComponent<UISprite>();
                    sprite.depth += (int)MBLandManager.Instance().GetMissionDepth(LandNum);
                }
                tr = goldKeyObj.transform.Find("Mission_icon/mission_icon_arrow");
                if (tr != null)
                {
                    UISprite sprite = tr.GetComponent<UISprite>();
                    sprite.depth += (int)MBLandManager.Instance().GetMissionDepth(LandNum);
                }
            }
        }
        else
        {
            goldKeyObj.name = "SuperKey";
        }

        // Holds the mission line animation object; it stays null for bonus keys and on direct
        // login.
        GameObject partsObj = null; //미션부분 라인 오브젝트
        if (bMissionKey)
        {
            //다이렉트 로그인이 아닐때만 연출
            if (!Instance().bMissionDirectLogin)
            {
                // Outside direct login, the key is hidden while the line animation plays and is
                // shown again 1 second later. On direct login it is shown at once.
                string missionIconAniPath = string.Format("{0}Mission_icon_ani", MBResConst.IN_GAME_PREFAB_PATH);
                goldKeyObj.SetActive(false);
                partsObj = MBUtil.LoadBuildingSkillObject(missionIconAniPath, obj, 0, Vector3.one);
                //좌측 엔드라인의 경우에는 위치를 좌측에. 우측라인도 마찬가지로.
                if ((land.emLandLine == MB_LAND_LINE.LINE_1) || (land.emLandLine == MB_LAND_LINE.LINE_3))
                {
                    // LINE_1 and LINE_3 lands put the animation at x 12 with unflipped tile lines.
                    // Other lines use x -121 and different line offsets.
                    partsObj.transform.localPosition = new Vector3(12, 80, 0);

                    UITexture tx1 = partsObj.transform.Find("effect/tile_line").GetComponent<UITexture>();
                    tx1.transform.localPosition = new Vector3(-22.4f, -80, 0f);
                    tx1.flip = UIBasicSprite.Flip.Nothing;

                    UITexture tx2 = partsObj.transform.Find("effect/tile_line_1").GetComponent<UITexture>();
                    tx2.transform.localPosition = new Vector3(-8.7f, -80, 0f);
                    tx2.flip = UIBasicSprite.Flip.Nothing;
                }
                else
                {
                    partsObj.transform.localPosition = new Vector3(-121, 80, 0);
                    UITexture tx1 = partsObj.transform.Find("effect/tile_line").GetComponent<UITexture>();
                    tx1.transform.localPosition = new Vector3(33.8f, -77.9f, 0);
                    UITexture tx2 = partsObj.transform.Find("effect/tile_line_1").GetComponent<UITexture>();
                    tx2.transform.localPosition = new Vector3(17.5f, -82.5f, 0);
                }
                MBGlobal.Instance().DelayFunc(1f, () =>
                 {
                     goldKeyObj.SetActive(true);
                 });
            }
            else
            {
                goldKeyObj.SetActive(true);
            }
        }
        else
        {
            if (MBGlobal.Instance().m_MainFrame != null)
            {
                // On VERY_LOW and LOW Android performance levels, the idle effect and twinkle
                // particles are switched off when those children exist.
                if (MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW
                    || MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
                {
                    Transform pTransform = goldKeyObj.transform.Find("Card_GoldKey_idle/Idle_eff");
                    if (pTransform != null)
                    {
                        pTransform.gameObject.SetActive(false);
                    }

                    Transform pTransform2 = goldKeyObj.transform.Find("except_idle/particle_twinkle");
                    if (pTransform2 != null)
                    {
                        pTransform2.gameObject.SetActive(false);
                    }
                }
            }

            goldKeyObj.SetActive(true);
        }
        //N스타일 UI스케일기능으로 인해, 스케일 조정.
        goldKeyObj.transform.localScale = new Vector3(
            (goldKeyObj.transform.localScale.x * (1f / obj.transform.localScale.x)) * (1.0f / MBGlobal.Instance().v_MainRootScale.x),
            (goldKeyObj.transform.localScale.y * (1f / obj.transform.localScale.y)) * (1.0f / MBGlobal.Instance().v_MainRootScale.y),
            goldKeyObj.transform.localScale.z);
        // The scale set above divides by the parent's scale and the main root scale. A parent
        // scale of 0.5 with a root scale of 1 turns a key of 1 into 2, so the key's on-screen size
        // stays fixed. Board sizes 7 and 8 then use fixed positions, with y scaled by the root's x
        // scale.
        if (MBConst.BOARD_SIZE == 7)
        {
            goldKeyObj.transform.localPosition = new Vector3(0f, (15f * MBGlobal.Instance().v_MainRootScale.x), -100f);
        }
        else if (MBConst.BOARD_SIZE == 8)
        {
            goldKeyObj.transform.localPosition = new Vector3(7f, (14f * MBGlobal.Instance().v_MainRootScale.x), -100f);
        }
        else
        {
            var posX = 0;
            if (!bMissionKey)
            {
                // 미션황금열쇠가 아닐때 좌표변경
                posX = ((land.emLandLine == MB_LAND_LINE.LINE_1) || (land.emLandLine == MB_LAND_LINE.LINE_3)) ? 31 : -31;
                goldKeyObj.transform.localPosition = new Vector3(posX, 13, 0);
            }
            else
            {
                //미션황금열쇠, 미션 위치 변경

                //좌측 엔드라인의 경우에는 위치를 좌측에. 우측라인도 마찬가지로.
                posX = ((land.emLandLine == MB_LAND_LINE.LINE_1) || (land.emLandLine == MB_LAND_LINE.LINE_3)) ? 12 : -12;
                var posY = ((land.emLandLine == MB_LAND_LINE.LINE_1) || (land.emLandLine == MB_LAND_LINE.LINE_3)) ? 80 : 80;
                var pos = goldKeyObj.transform.localPosition;
                goldKeyObj.transform.localPosition = new Vector3(posX, posY, pos.z);
                if (partsObj != null)
                {
                    pos = partsObj.transform.localPosition;
                    partsObj.transform.localPosition = new Vector3(posX, pos.y, 0);
                }
            }
        }
        // Whatever branch ran, the final local z is 0.
        goldKeyObj.transform.localPosition = new Vector3(goldKeyObj.transform.localPosition.x, goldKeyObj.transform.localPosition.y, 0f);

        if (bMissionKey)
        {
            // Every mission struct whose land number matches gets this object. Duplicates in the
            // array would all point to the same object.
            for (int i = 0; i < Instance().m_missionkeyStructArr.Length; i++)
            {
                if (Instance().m_missionkeyStructArr[i].GetLandNum() == LandNum)
                {
                    Instance().m_missionkeyStructArr[i].SetGameObject(goldKeyObj);
                }
            }
        }
        else
        {
            for (int i = 0; i < Instance().m_superkeyStructArr.Length; i++)
            {
                if (Instance().m_superkeyStructArr[i].GetLandNum() == LandNum)
                {
                    // The old super key object is destroyed before the new one is stored, so
                    // reloading the same land does not leave two keys behind.
                    Instance().m_superkeyStructArr[i].DestoryObj();
                    Instance().m_superkeyStructArr[i].SetGameObject(goldKeyObj);
                }
            }
        }

        return (goldKeyObj);
    }


    #region 자동으로 주사위 돌리기
    public void ResetAutoCount()
    {
        // The counter is reset only for a local player who is past first play, not in auto play
        // and not in the practice tutorial; the same guards apply in IncreaseAutoCount.
        if (MBChessManManager.Instance().GetLocalUser().IsFirstPlay == true)
        {
            return;
        }

        if (MBChessManManager.Instance().GetLocalUser().IsAutoPlay == true)
        {
            return;
        }

        if (MBTutorialManager.Instance().IsPraticeTutorial == true)
        {
            return;
        }

        this.m_nAutoChangeCount = 0;
    }

    public void IncreaseAutoCount()
    {
        if (MBChessManManager.Instance().GetLocalUser().IsFirstPlay == true)
        {
            return;
        }

        if (MBChessManManager.Instance().GetLocalUser().IsAutoPlay == true)
        {
            return;
        }

        if (MBTutorialManager.Instance().IsPraticeTutorial == true)
        {
            return;
        }

        // The comparison is >=, so once the count reaches AUTO_CHANGE_COUNT every further call
        // sends the auto-play status again, until ResetAutoCount runs or a guard stops the
        // counting.
        this.m_nAutoChangeCount++;
        if (this.m_nAutoChangeCount >= MBConst.AUTO_CHANGE_COUNT)
        {
            MBNetworkTCP.SendOnlineAutoPlayStatus(true);
        }
    }
    #endregion //자동으로 주사위 돌리기

    #region 게임 종료 결과

    /// <summary>
    /// 미션/디폴트턴 에서 결과창 공통 코루틴을 돌리는중이므로, 오버로딩 하지 마세요
    /// </summary>
    /// <returns></returns>
    private IEnumerator InGameResult()
    {
        // Only competition games show the reason-of-end popup. Rank 0 in the result data marks the
        // local user as first, which the popup receives as a flag.
        if (MBGlobal.Instance().IsCompetition)
        {
            MBChessMan chessman = MBChessManManager.Instance().GetLocalUser();
            MBChessMan.ComResultData resultData = chessman.GetComResultData();

            MBInGamePopupUi popup = MBPopupManager.Instance().AddPopup_ReasonOfEnd();
            bool isOpen = true;
            // 누가 어떤 결과로 이겼는지를 표현해줌
            switch (resultData.eResultType)
            {
                // 종료턴이 됐을때 /최종순위확정??->1등의 경우 팝업문구바꿈.
                case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_TURN_END:
                    popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eTurnOut, (resultData.nRank == 0));
                    break;
                // 남은 시간이 0초가 됐을때
                case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_TIMEOVER:
                    popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eTimeOut, (resultData.nRank == 0));
                    break;
                // 봉쇄
                case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_CHONGTONG:
                    popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eMission, (resultData.nRank == 0));
                    break;
                // 파산
                case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_BANKRUPT:
                    popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eBankrupt, (resultData.nRank == 0));
                    break;

                default:
                    // An unknown result type leaves the popup without data and skips the 2-second
                    // wait, but the popup is still closed below.
                    isOpen = false;
                    break;
            }

            if (isOpen == true)
            {
                yield return new WaitForSeconds(2f);
            }

            if (popup != null)
            {
                popup.CloseStart();
            }
        }
        // Vibrates only when the vibrate setting is on, for competition and non-competition games
        // alike.
        if (MBGlobal.Instance().SettingData.m_bVibrate)
        {
            Handheld.Vibrate();
        }

        yield return (null);
    }

    /// <summary>
    /// GAME_RESULT_COMPETITION: per chess man its order, rank (0 first), end type, total win point,
    /// win point won, exp, bonus exp, trophies and bonus trophies; then the reason of the end and
    /// the competition's result popup.
    /// </summary>
    private IEnumerator ComGameResult(MBAction action)
    {
        int nOffset = 0;
        // The data begins with a count byte. Each record then holds an order byte, a rank byte and
        // a type byte, followed by six Int32 values. nOffset advances with every read.
        int nCount = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
        for (int i = 0; i < nCount; i++)
        {
            MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)MBUtil.GetUInt8(action.byte_Data, ref nOffset));
            int nRank = MBUtil.GetUInt8(action.byte_Data, ref nOffset);
            eGAME_RESULT_TYPE eType = (eGAME_RESULT_TYPE)MBUtil.GetUInt8(action.byte_Data, ref nOffset);
            // C# evaluates arguments left to right, so the six GetInt32 calls read the record's
            // values in their stored order.
            chessman.SetComResultData(nRank, MBUtil.GetInt32(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset),
                MBUtil.GetInt32(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset),
                MBUtil.GetInt32(action.byte_Data, ref nOffset), MBUtil.GetInt32(action.byte_Data, ref nOffset), eType);
            chessman.SetMyRank((MB_CHESSMAN)nRank);
            // The rank in the data starts at 0, while SetRank takes a rank starting at 1; nRank 0
            // becomes 1.
            chessman.SetRank(nRank + 1);
            chessman.obj_UserInfo.SetRank(nRank + 1);
        }
        // Disables exit, enters the RESULT state and waits for InGameResult to finish before
        // showing the result popup.
        m_SceneGame.SetExitBtn(false);
        ChangeGameState(MB_GAME_STATE.RESULT, MB_GAME_ACTION.GAME_RESULT_COMPETITION);
        yield return MBGlobal.Instance().DelayFunc(InGameResult());

        m_SceneGame.m_resultPop.SetActive(true);
        m_SceneGame.m_scriptComResult.Init();
        m_SceneGame.m_scriptComResult.StartInitData();
        // The action is reported finished only after the result popup has been initialised.
        action.ActionFinished(MB_GAME_ACTION.GAME_RESULT_COMPETITION);
    }
    #endregion


    /// <summary>
    /// 황금 열쇠를 사용
    /// </summary>
    /// <param name="eGoldKeyIdx"></param>
    public void ActiveGoldKeyUse(MB_GOLDKEY_TYPE eGoldKeyIdx)
    {
        int recvGoldIndex = (int)eGoldKeyIdx;
        // List.Find gives null when no gold key has this id, and that null is passed to
        // SetGoldKey.
        MBGoldKey gold = MBGoldKey.l_GoldKey.Find(obj => obj.n_Id == recvGoldIndex);
        MBChessMan curUser = GetCurrentChessMan();
        curUser.SetGoldKey(gold);

        MBCardGoldkeyUI.Instance().m_nGoldKeyIdx = recvGoldIndex;
        MBCardGoldkeyUI.Instance().bUseEffect = true;

        // The chess man changes to the GOLDKEY state only when it has a gold key object. The game
        // state below switches either way.
        if (curUser.obj_GoldKey != null)
        {
            MBLandManager.Instance().obj_ChessmanGoldKey = curUser;
            curUser.ChangeState(MB_CHESSMAN_STATE.GOLDKEY, MB_GAME_ACTION.GOLDKEY_START);
        }

        if (m_objGoldKeyIdle != null)
        {
            MBUtil.DestroyImmediateObject(m_objGoldKeyIdle);
        }

        ChangeGameState(MB_GAME_STATE.GOLDKEY, MB_GAME_ACTION.GOLDKEY_START);
        // 황금 열쇠 재생 보이스
        MBSoundManager.Instance().PlayVoiceCommon("get_goldkey");
        MBSoundManager.Instance().PlayOneShot("magickey_up");
        // The down sound follows the up sound by 0.8 seconds.
        MBSoundManager.Instance().PlayOneShotDelay("magickey_down", 0.8f);
    }

    public void RestartGame(bool bReconnect = true)
    {
        // All main frame coroutines stop first, so none runs on after the state reset and
        // disconnect that follow.
        MBGlobal.Instance().m_MainFrame.MainframeAllStopCorutin();
        MBGlobal.Instance().SetReconnect(bReconnect);
        MBGlobal.Instance().m_MainFrame.HidePopupLoading();

        this.ChangeGameState(MB_GAME_STATE.NULL);
        MBNetworkTcpManager.Instance().Disconnect();
        // 메인 로비로 이동
        MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
    }

    /// <summary>
    /// 스킬 아이디가 역진 스킬인지 검사
    /// </summary>
    /// <param name="nSKillId"></param>
    /// <returns></returns>
    public bool IsReverseMoveSkill(int nSKillId)
    {
        // Returns true for exactly one skill id and false for every other id.
        bool bIs = false;
        if (nSKillId == 50012) //역행
            bIs = true;
        return (bIs);
    }

    public static void GameResultEventQueue()
    {
        // m_bGetReward is set before the popup check. That means the result event queue is
        // attempted at most once while the flag stays set, even when an open popup makes this
        // return early.
        if (!Instance().m_SceneGame.m_bGetReward)
        {
            Instance().m_SceneGame.m_bGetReward = true;
            if (null != MBEventQueueInfoPopup.currentPopup)
                return;

            MBPopupManager.Instance().AllRemoveGamePopupUI();
            MBPopupLayer.CloseAllPopup();
            // Clears every game popup, then plays the result event queue; when the queue is done,
            // the bonus reward request is sent.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBEventQueueInfoPopup.PlayGameResultEventQueue(MBGlobal.Instance().m_MainFrame, () =>
            {
                MBNetworkTCP.SendGameBonusReward();
            }, false));
        }
    }

    /// <summary>
    /// 팝업을 닫고 게임씬 나가기.
    /// </summary>
    public static void ExitGameSceneUnload(MBPopupLayer layer)
    {
        // Closes the given layer, then runs the same exit steps as ExitGameScene.
        layer.CloseStart();

        // Marks the exit, makes the background opaque, pushes a waiting state and skips the fade
        // out before resetting the game state to NULL and asking the server to return to the
        // waiting room.
        m_bExitGameScene = true;
        MBGlobal.Instance().m_MainFrame.SetBgAlpha(1f);
        MBGlobal.Instance().m_MainFrame.PushWaiting();     // PopFadeWaiting에서 처리.
        MBMainFrame.s_bFadeOutSkip = true;

        if (MB_TYPE_CHANNEL.PRACTICE == Instance().m_eTypeChannel || Instance().m_bBankruptExit)
        {
            Instance().ChangeGameState(MB_GAME_STATE.NULL);
            MBNetworkTCP.SendReWaitRoom();
        }
        else
        {
            Instance().ChangeGameState(MB_GAME_STATE.NULL);
            MBNetworkTCP.SendReWaitRoom();
        }
    }
    
    /// <summary>
    /// 게임씬 나가기.
    /// </summary>
    public static void ExitGameScene()
    {
        Debug.Log("### m_bExitGameScene: true");
        
        // Uses the same exit steps as ExitGameSceneUnload but does not close any popup layer.
        m_bExitGameScene = true;
        MBGlobal.Instance().m_MainFrame.SetBgAlpha(1f);
        MBGlobal.Instance().m_MainFrame.PushWaiting();     // PopFadeWaiting에서 처리.
        MBMainFrame.s_bFadeOutSkip = true;


        if (MB_TYPE_CHANNEL.PRACTICE == Instance().m_eTypeChannel || Instance().m_bBankruptExit)
        {
            Instance().ChangeGameState(MB_GAME_STATE.NULL);
            MBNetworkTCP.SendReWaitRoom();
        }
        else
        {
            Instance().ChangeGameState(MB_GAME_STATE.NULL);
            MBNetworkTCP.SendReWaitRoom();
        }
    }

    /// <summary>
    /// 게임방을 나가고 지정한 씬으로 이동
    /// </summary>
    public static void ExitGameSceneAndChangeScene(MB_SCENE scene)
    {
        Instance().ChangeGameState(MB_GAME_STATE.NULL);
        // The target scene is stored before the exit room request, which sends exit room rather
        // than the re-wait used by the other exits.
        MBSceneManager.Instance().m_eSceneMoveResultToOther = scene;
        MBNetworkTCP.SendExitRoom();
    }
    
    public static void CheckOut()
    {
        // Turns the mission ticker back on only if it exists and is inactive, then syncs missions
        // with no callback.
        if (MBMissionTickerManager.Instance != null && !MBMissionTickerManager.Instance.gameObject.activeSelf)
        {
            MBMissionTickerManager.Instance.gameObject.SetActive(true);
        }


        MBUtil.SyncMissions(null);
    }

    #region 튜토리얼

    /// <summary>
    /// 튜토리얼 게임 데이터 셋팅
    /// </summary>
    public void InitTutorialData(bool _bPracticeTutorial = false)
    {
        // The room info and the manager are reset before the tutorial room and card info are set,
        // so those settings are not wiped by the reset.
        MBChessManManager.Instance().InitRoomInfo();

        Instance().InitGamePlayManger();
        bPracticeTutorial = _bPracticeTutorial;
        SetTutorialRoomInfo(2);
        SetTutorialCardInfo();

        // Tutorial indices start at -1 while the tutorial step starts at 0. The roulette cost and
        // the tutorial end flag are cleared too.
        m_tutoInfo.nTutorialIndex = 0;
        m_nTutoIdx = -1;
        currentTutoIdx = -1;

        m_dTutoRoulleteCost = 0;

        if (m_objTutorialManager != null)
        {
            m_objTutorialManager.bGameEnd = false;
        }

        // Land data is loaded before the scene change to the game scene is requested.
        MBLandData.LoadLandData();

        MBSceneManager.Instance().ChangeScene(MB_SCENE._013_GAME);
    }

    /// <summary>
    /// 튜토리얼로 한칸씩 이동 체크
    /// 주사위가 내리는지 체크
    /// </summary>
    /// <param name="fValue"></param>
    public bool CheckTutorialDiceInvoke(float fValue)
    {
        // Watches for a falling value. While the value stays level or rises, it is stored and
        // false is returned.
        if (m_fOldValue <= fValue)
        {
            m_fOldValue = fValue;
            return false;
        }

        // On a drop, tutorial step 6 triggers at 0.18 or below and step 19 at 0.34 or below. When
        // true is returned, m_fOldValue is left as it was: with an old value of 0.25, a new value
        // of 0.17 at step 6 gives true and the old value stays 0.25.
        if (m_tutoInfo.nTutorialIndex == 6)
        {
            if (fValue <= 0.18f)
            {
                return true;
            }
        }

        if (m_tutoInfo.nTutorialIndex == 19)
        {
            if (fValue <= 0.34f)
            {
                return true;
            }
        }

        m_fOldValue = fValue;
        return false;
    }

    public int GetTutoIdx()
    {
        return m_tutoInfo.nTutorialIndex;
    }
    #endregion


    #region 슬롯 테스트(튜토리얼 에서 사용됨)

    /// <summary>
    /// 슬롯 데이터 셋팅
    /// </summary>
    public void SetSlotDataSetting()
    {
        // The five lists are created once and cleared on later calls, so repeated setup replaces
        // their contents instead of appending.
        if (this.m_slotDataArr == null)
        {
            this.m_slotDataArr = new SlotData();
            this.m_slotDataArr.m_cardIdArr = new List<int>();
            this.m_slotDataArr.m_cardGradeArr = new List<int>();
            this.m_slotDataArr.m_slotSelectArr = new List<int>();
            this.m_slotDataArr.m_slotResultCardIdArr = new List<int>();
            this.m_slotDataArr.m_slotResultCardGradeArr = new List<int>();
        }
        else
        {
            this.m_slotDataArr.m_cardIdArr.Clear();
            this.m_slotDataArr.m_cardGradeArr.Clear();
            this.m_slotDataArr.m_slotSelectArr.Clear();
            this.m_slotDataArr.m_slotResultCardIdArr.Clear();
            this.m_slotDataArr.m_slotResultCardGradeArr.Clear();
        }

        // Each TutoData array is copied in order into its own list. The arrays are not checked
        // against each other, so their lengths may differ.
        int[] cardIdArr = this.TutoData.m_nCardIdArr;
        int[] cardGradeArr = this.TutoData.m_nCardGradeArr;
        int[] slotSelectArr = this.TutoData.m_nSlotSelectArr;
        int[] slotResultCardIdArr = this.TutoData.m_nSlotResultCardIdArr;
        int[] slotResultCardGradeArr = this.TutoData.m_nSlotResultCardGradeArr;

        // 카드 ID 데이터
        for (int i = 0; i < cardIdArr.Length; i++)
        {
            this.m_slotDataArr.m_cardIdArr.Add(cardIdArr[i]);
        }

        // 카드 등급 데이터
        for (int i = 0; i < cardGradeArr.Length; i++)
        {
            this.m_slotDataArr.m_cardGradeArr.Add(cardGradeArr[i]);
        }

        // 슬롯 선택
        for (int i = 0; i < slotSelectArr.Length; i++)
        {
            this.m_slotDataArr.m_slotSelectArr.Add(slotSelectArr[i]);
        }

        // 슬롯 결과 카드 ID
        for (int i = 0; i < slotResultCardIdArr.Length; i++)
        {
            this.m_slotDataArr.m_slotResultCardIdArr.Add(slotResultCardIdArr[i]);
        }

        // 슬롯 결과 카드 등급
        for (int i = 0; i < slotResultCardGradeArr.Length; i++)
        {
            this.m_slotDataArr.m_slotResultCardGradeArr.Add(slotResultCardGradeArr[i]);
        }

    }
    #endregion
}
