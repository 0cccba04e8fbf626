/*
 * Animates a token dropping out of the travel air balloon onto its destination land, and handles
 * the salary step while travelling. DropCharacterToLand fills the shared fields vLandPos and
 * vTarget, then lets an iTween value tween call UpdateJump each frame to move the token between
 * them. Timed DelayFunc callbacks then play the landing effect, switch the animation states, put
 * the token back on the board and call EndAni2. ChangeLayer(false) lifts the balloon, the token
 * and the listed children onto over-board layers, and EndAni2 undoes this with ChangeLayer(true)
 * before the arrival event. PassSalary slows the travel animator for 0.8 s while the salary popup,
 * sound and optional bonus effect play.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMTravelAni : MonoBehaviour
{
    public GameObject objBasket;
    public Animator m_aniTravel;
    public List<GameObject> m_lChangeChild;

    private Vector3 vTarget;
    private Vector3 vLandPos;

    public void StartChangeLayer()
    {
        ChangeLayer();
    }

    /// <summary>
    /// With bOrigin false, the listed children go to the travel land's ObjBoardOver, and the
    /// current token and the balloon go to the scene's m_objChessManOver. With true, the children
    /// go back under the balloon's "Root" child and the balloon under the land's ObjBoardOver.
    /// </summary>
    public void ChangeLayer(bool bOrigin = false)
    {
        if (MBGamePlayManager.Instance().GetCurrentChessMan() == null)    
            return;
        
        MBLand land = MBLandManager.Instance().GetLandByType(MB_LAND_TYPE.TRAVEL);
        
        if (bOrigin == true)
        {
            GameObject objDrone = MBLandManager.Instance().m_objAirBalloon.transform.Find("Root").gameObject;

            for (int i = 0; i < m_lChangeChild.Count; ++i)
            {
                MBUtil.ChangeParent(objDrone, m_lChangeChild[i]);
            }

            MBUtil.ChangeParent(land.ObjBoardOver, MBLandManager.Instance().m_objAirBalloon);
        }
        else
        {
            for (int i = 0; i < m_lChangeChild.Count; ++i)
            {
                MBUtil.ChangeParent(land.ObjBoardOver, m_lChangeChild[i]);
            }

            MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, MBGamePlayManager.Instance().GetCurrentChessMan().gameObject);
            MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, MBLandManager.Instance().m_objAirBalloon);
        }
    }

    /// <summary>
    /// fTime is the eased 0 to 1 tween value. x and y move linearly from vTarget to vLandPos, and a
    /// sine arc 100 units high is added to y. At 0.5 the token is 100 above the straight line; at 0
    /// and 1 it lies on it. z stays at vTarget.z.
    /// </summary>
    public void UpdateJump(float fTime)
    {
        MBChessMan curChessman = MBGamePlayManager.Instance().GetCurrentChessMan();
        if (null == curChessman)
        {
            return;
        }
        float time = fTime / 1.0f;

        float x = (vLandPos.x - vTarget.x) * time;
        float y = (vLandPos.y - vTarget.y) * time;

        float effectTime = 100;
        float z = Mathf.Sin(Mathf.PI * time) * effectTime;

        curChessman.transform.localPosition = new Vector3(vTarget.x + x, vTarget.y + y + z, vTarget.z);
    }

    /// <summary>
    /// The count includes the arriving token, so a land already holding one token is laid out for
    /// two. The result is also written into vLandPos.
    /// </summary>
    private Vector3 SetEdgeLandPos(MBLand _land)
    {
        int nCntChessman = 0;
        List<MBChessMan> charInLand = _land.GetLandChessman();

        if(charInLand != null )        
            nCntChessman = charInLand.Count;
        
        nCntChessman++;
        
        float fLandPosZ = MBLandManager.Instance().GetLandPosZ(_land.n_Id);
        float fAddZ = 0;

        if (_land.obj_LandData.e_Type == MB_LAND_TYPE.NORMAL)
        {
            Vector3 vStartPos = _land.v_OrigAssignPos;
            vStartPos.y -= 40.0f;
            Vector3 vPos = Vector3.zero;

            // For NORMAL lands the start is 40 below the assign position. With two tokens the
            // position becomes x−46 and y−44, with z at land z −13 −50 = −63. Counts above 4 keep
            // a zero vector, whose z still gets −50.
            switch (nCntChessman)
            {
                case 1:
                    vPos = new Vector3(vStartPos.x, vStartPos.y, fLandPosZ);
                    break;
                case 2:
                    vPos = new Vector3(vStartPos.x - 46.0f, vStartPos.y - 4.0f, fLandPosZ);
                    fAddZ = -13.0f;
                    break;
                case 3:
                    vPos = new Vector3(vStartPos.x - 3.0f, vStartPos.y - 9.0f, fLandPosZ);
                    fAddZ = -22.0f;
                    break;
                case 4:
                    vPos = new Vector3(vStartPos.x - 2.0f, vStartPos.y - 10.0f, fLandPosZ);
                    fAddZ = -34.0f;
                    break;
            }

            fAddZ -= 50.0f;
            vPos.z += fAddZ;

            vLandPos = vPos;
        }
        else
        {
            // Other land types delegate to the land, passing the new token's zero-based index as
            // count − 1.
            vLandPos = _land.SetEdgeCharacterPos(nCntChessman, _land.obj_LandData.e_Type, nCntChessman - 1, fLandPosZ);
        }

        return vLandPos;
    }

    public void DropCharacterToLand(int nLandIdx)
    {
        MBChessMan curChessman = MBGamePlayManager.Instance().GetCurrentChessMan();  
        // With no current token, the pending action is finished and the game state is reset so the
        // turn does not stall.
        if (curChessman == null)
        {
            MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.NONE);
            MBLandManager.Instance().ChangeBlockToNormal();
            MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
            return;
        }

        int nTravelLandIdx = curChessman.GetTravelLandId();

        // A click on any land other than the stored travel destination clears the travel flag and
        // does nothing else.
        if (nLandIdx != nTravelLandIdx)
        {
            MBGamePlayManager.Instance().m_nbTravel = false;
            return;
        }

        // 클릭 지연 해제
        MBGlobal.Instance().DelayFunc(0.3f, () =>
        {
            MBGamePlayManager.Instance().EnableLandDest(false);
        });

        curChessman.gameObject.SetActive(true);
        Vector3 vStartPos = objBasket.transform.localPosition;
        MBLand land = MBLandManager.Instance().GetLandById(nTravelLandIdx);

        if (MBLandManager.Instance().IsEdgeLand(nTravelLandIdx) == true)
        {
            vLandPos = SetEdgeLandPos(land);
        }
        else
        {
            vLandPos = land.GetCharacterBoardPos();
        }

        // The jump begins 720 right of and 20 below the basket, at the token's own z, so
        // UpdateJump never changes its depth.
        vTarget = new Vector3(vStartPos.x + 720.0f, vStartPos.y - 20, curChessman.transform.localPosition.z);
        float fAniTime = 0.5f;

        // Runs 0.05 s longer than fAniTime so the last UpdateJump lands before the reparenting
        // and EndAni2 at 0.6 s.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1.0f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "UpdateJump", "time", fAniTime + 0.05f));

        Vector3 ViewPos = curChessman.GetOriScale();
        iTween.ScaleTo(curChessman.gameObject, iTween.Hash("scale", ViewPos, "time", fAniTime + 0.05f));
        curChessman.SetAniState(MB_CHESSMAN_ANI_STATE.JUMP, true);

        // The timeline is: landing effect at 0.3 s, JUMP_FINISH at 0.5 s, and reparenting plus
        // EndAni2 at 0.6 s.
        MBGlobal.Instance().DelayFunc(fAniTime - 0.2f, () =>
        {
            GameObject objLandingEff = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Cha_landing_eff", land.ObjBoardOver.transform.parent.gameObject);
            objLandingEff.transform.localPosition = vLandPos;
        });

        MBGlobal.Instance().DelayFunc(fAniTime, () =>
        {
            curChessman.SetAniState(MB_CHESSMAN_ANI_STATE.JUMP_FINISH, true);
        });

        MBGlobal.Instance().DelayFunc(fAniTime + 0.1f, () =>
        {
            // The current token is fetched again for the reparenting, while the animation and
            // state calls use the captured curChessman.
            MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objGameChessMan, MBGamePlayManager.Instance().GetCurrentChessMan().gameObject);
            curChessman.SetAniState(MB_CHESSMAN_ANI_STATE.NULL, true);
            curChessman.ChangeState(MB_CHESSMAN_STATE.NULL, MB_GAME_ACTION.NONE);
            // The arrival runs only once the jump is over and the token is back on the board.
            EndAni2();
        });
    }

    public void PassSalary()
    {
        MBChessMan curChessman = MBGamePlayManager.Instance().GetCurrentChessMan();
        if (curChessman == null)
        {
            MBGamePlayManager.Instance().m_nbTravel = false;
            return;
        }

        int nTravelLandIdx = curChessman.GetTravelLandId();
        // A travel land id of 0 skips the salary step entirely and leaves m_nbTravel unchanged.
        if (nTravelLandIdx == 0)
            return;

        MBGamePlayManager.Instance().m_nbTravel = true;
        // Land 0 is highlighted and every other land is recoloured, until ChangeBlockToNormal runs
        // 0.8 s later.
        MBLandManager.Instance().AddBirghtLand(0);
        MBLandManager.Instance().ChangeLandColorExceptBirghtLand(false);
        curChessman.CashMoneyAni();
        MBPopupManager.Instance().AddPopup_Salary(curChessman);
        MBSoundManager.Instance().PlayOneShot("get_salary");

        Debug.Log1("curChessman.m_dBonusSalary" + curChessman.m_dBonusSalary);
        // 보너스 월급인 경우 반짝 이펙트 연출(1.3초 진행)
        if (curChessman.m_dBonusSalary > 0)
        {
            MBGamePlayManager.Instance().m_SceneGame.SetStartEffect(true);            
        }
        // The effect is switched off after 1.3 s whether or not the bonus turned it on.
        MBGlobal.Instance().DelayFunc(1.3f, () =>
        {
            MBGamePlayManager.Instance().m_SceneGame.SetStartEffect(false);
        });

        // The travel animator plays at a tenth of its speed during the 0.8 s salary pause, then
        // returns to normal.
        m_aniTravel.speed = 0.1f;
        MBGlobal.Instance().DelayFunc(0.8f, () =>
        {
            MBLandManager.Instance().ChangeBlockToNormal();
            m_aniTravel.speed = 1f;
        });  
    }

    /// <summary>
    /// The current token is used without a null check. The balloon is ended and the layers restored
    /// before LandEventArrival, so the arrival runs with everything back in its board position.
    /// </summary>
    public void EndAni2()
    {
        MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        curChessMan.SetTurnArrowVisible(false);
        curChessMan.SetNameVisible(true);
        MBGamePlayManager.Instance().AirBalloonEnd(curChessMan);
        MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.NULL);
        ChangeLayer(true);
        curChessMan.LandEventArrival(MB_GAME_ACTION.NONE);
    }
}
