/*
 * Runs the timed steps that follow a board event: a lucky select, a gold-key land sale, and the
 * two end-of-game popups. The lucky and gold-key handlers play the chessman animation and add
 * highlight delays only for device-AI users. Each handler then schedules cleanup, sound and
 * camera-reset callbacks through MBGlobal.DelayFunc. Every path that is not cut short ends by
 * calling ActionFinished on MBGamePlayManager's m_CurAction, when one is set, so the action
 * sequence can move on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FMGamePlayAction : Singleton<FMGamePlayAction>
{
    // Instance
    public static FMGamePlayAction _instance;

    // C'tor
    private FMGamePlayAction()
    {
    }

    /// <summary>
    /// Creates the shared instance on the first call and returns that same instance on every later
    /// call.
    /// </summary>
    public static FMGamePlayAction Instance()
    {
        if (_instance == null)
        {
            _instance = new FMGamePlayAction();
        }
        return _instance;
    }

	public void LuckySelect(MBChessMan _obj_Chessman, MBLand _obj_Land, int _nLuckyId)
	{
		_obj_Chessman.SetAniState(MB_CHESSMAN_ANI_STATE.GOOD, false);

		int nLuckyAniTime = 0;
		// Only AI users get the on-board highlight and its waiting time; for other users loadTime2
		// stays 0, so every callback below is scheduled with zero delay.
		bool bChessmanLucky = _obj_Chessman.e_UserType == MB_USER_TYPE.DEVICE_AI;
		float loadTime2 = 0f;
		if(bChessmanLucky)
		{
			// An AI user with lucky id 4 skips the highlight and waits 2.0s; any other id waits
			// 1.5s (for example, id 2 gives 1.5, id 4 gives 2.0, and a non-AI user gives 0).
			if(_nLuckyId != 4)
			{
				MBInGamePopupUi popupLucky = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.LUCKY_SELECT );
                // Returning here happens before any callback is scheduled, so this call reports no
                // ActionFinished.
                if (popupLucky == null)
                    return;

                {
                    var list = new List<int>();
                    list.Add(_obj_Land.n_Id);
                    MBLandManager.Instance().SetDarkBright(list);
                }
				_obj_Land.CheckRedEnable(true);
				_obj_Land.MakeMyEffect(-1);
				loadTime2 += 1.5f;	// LuckySelect 애니메이션 Time
			}
			else
			{
				loadTime2 += 2.0f;	// LuckySelect 애니메이션 Time
			}
		}


		// The effect cleanup and the red-highlight reset are scheduled at the same delay, so both
		// happen once the lucky animation time has passed.
		MBGlobal.Instance().DelayFunc(loadTime2, () => {
			_obj_Land.DestoryMyEffect();
			MBPopupManager.Instance().RemoveGamePopupUi( MB_POPUP_TYPE.LUCKY_SELECT, 0f );
			return;});

		MBGlobal.Instance().DelayFunc(loadTime2, () => {
			MBSoundManager.Instance().PlayOneEffect("goldkey_tubeattack_start");
			_obj_Land.CheckRedEnable(false, true);
			return;});

		// compulsioncamera reset
		MBGlobal.Instance().DelayFunc(loadTime2 + (nLuckyAniTime / 30.0f), () => {
			MBGamePlayManager.Instance().GetObjCameraGame().ResetCompulsionCamera(1.6f);

			// 블럭 되돌리기
			MBLandManager.Instance().ChangeBlockToNormal();

			// Completion is reported only while an action is running.
			if(MBGamePlayManager.Instance().m_CurAction != null)
			    MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.LUCKY_SELECT);
			return;});
	}

	// 황금열쇠 처리 국가매각
	public void GoldKeySelect(MBChessMan obj_Chessman, MBLand obj_Land, int nGoldKeyId)
	{
		obj_Chessman.SetAniState( MB_CHESSMAN_ANI_STATE.BAD, false );
		float opentime = 0f;
		bool ai_user = obj_Chessman.e_UserType == MB_USER_TYPE.DEVICE_AI;
		if(ai_user)
		{
			MBInGamePopupUi popupGoldKey = MBPopupManager.Instance().GetGamePopupUi( MB_POPUP_TYPE.GOLDKEY_SELECT );
            if (popupGoldKey == null)
                return;

			obj_Land.CheckRedEnable(true);
			obj_Land.MakeMyEffect(-1);

			var list = new List<int>();
			list.Add(obj_Land.n_Id);
			MBLandManager.Instance().SetDarkBright(list);

			opentime += 1f;
		}

		// The click id is cleared at once, before any of the timed steps run.
		obj_Chessman.m_nGoldKeyClickId = 0;
		MBGlobal.Instance().DelayFunc(opentime, () => {
			obj_Land.DestoryMyEffect();
			MBPopupManager.Instance().RemoveGamePopupUi( MB_POPUP_TYPE.GOLDKEY_SELECT, 0f );
			// Only gold-key id 33 sells the land and moves the game to LANDSELL; the later timers
			// below still run.
			if(nGoldKeyId == 33)
           {
                    // 매입모드 변경
                    obj_Land.SellLand(true);
					MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.LANDSELL);
					return;
           }
			return;});

		// The delays add up over time: an AI user gets 1.0, 1.6 and 3.1 seconds, and any other
		// user gets 0, 0.6 and 2.1 seconds.
		opentime += 0.6f;
		MBGlobal.Instance().DelayFunc(opentime, () => {
			MBSoundManager.Instance().PlayOneEffect("goldkey_tubeattack_start");
			obj_Land.CheckRedEnable(false, true);
			obj_Land.LoadChangeOwnerEffect(true);
			return;});

		opentime += 1.5f;
		MBGlobal.Instance().DelayFunc(opentime, () => {
			MBGamePlayManager.Instance().GetObjCameraGame().ResetCompulsionCamera(1.6f);

           // 블럭 되돌리기
           MBLandManager.Instance().ChangeBlockToNormal();
			if(MBGamePlayManager.Instance().m_CurAction != null)
			    MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.GOLDKEY_SELECT_NATION);
           
			// The current gold key is cleared after the action is reported, in the same callback.
			MBGamePlayManager.Instance().m_curGoldKey = MB_CURGOLDKEY_TYPE.NULL;
			return;});
	}

	public IEnumerator Result_Rank( MBGamePlayManager.FMResultRank _resultRankData)
	{
		MBInGamePopupUi popup = MBPopupManager.Instance().AddPopup_ReasonOfEnd();

		bool isOpen = true;
		// m_nWintype selects the reason shown, and m_nWin equal to 1 counts as a win.
		switch((eGAME_RESULT_TYPE)_resultRankData.m_nWintype)
		{
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_TURN_END:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eTurnOut, _resultRankData.m_nWin == 1);
			break;
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_TIMEOVER:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eTimeOut, _resultRankData.m_nWin == 1);
			break;
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_CHONGTONG:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eMission, _resultRankData.m_nWin == 1);
			break;
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_BANKRUPT:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eBankrupt, _resultRankData.m_nWin == 1);
			break;
		// For an unknown result type, the popup gets no data and is closed at once, with no 2s
		// wait.
		default:
			isOpen = false;
			break;
		}

		if(isOpen)
			yield return new WaitForSeconds(2.0f);

		if( popup != null )
			popup.CloseStart();

		// Completion is reported whether or not the popup was shown.
		if(MBGamePlayManager.Instance().m_CurAction != null)
			MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.GAME_RESULT_RANK);
	}

	/// <summary>
	/// Follows the same flow as Result_Rank, but takes the result type and win flag directly and
	/// reports GAME_RESULT_FRIENDLY.
	/// </summary>
	public IEnumerator Result_Normal(eGAME_RESULT_TYPE eType, bool _bWin)
	{
		MBInGamePopupUi popup = MBPopupManager.Instance().AddPopup_ReasonOfEnd();

		bool isOpen = true;
		switch(eType)
		{
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_TURN_END:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eTurnOut, _bWin);
			break;
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_TIMEOVER:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eTimeOut, _bWin);
			break;
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_CHONGTONG:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eMission, _bWin);
			break;
		case eGAME_RESULT_TYPE.GAME_RESULT_TYPE_BANKRUPT:
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eBankrupt, _bWin);
			break;
		default:
			isOpen = false;
			break;
		}

		if(isOpen)
			yield return new WaitForSeconds(2.0f);

		if( popup != null )
			popup.CloseStart();

		if(MBGamePlayManager.Instance().m_CurAction != null)
			MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.GAME_RESULT_FRIENDLY);
	}
}
