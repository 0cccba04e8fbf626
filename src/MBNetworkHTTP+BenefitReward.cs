/*
 * Builds JSON requests to the game server for adventures, gold label collections and the season
 * pass, each as a coroutine with the same shape. It writes the header through WriteRequestHeder,
 * then a parameter object, and lists in ignoreRetcodes exactly the codes it answers with its own
 * branch. Then it yields NetCall, applies a success to the static data stores and the open popups,
 * shows a one-button popup for each listed error, and calls result.OnDone on every path. The rest
 * declares NetResponse subclasses, a friend-action code type, an error-type enum and a small
 * logger that writes timestamped lines to a TextWriter.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class MBNetworkHTTP : MonoBehaviour
{
	#region FMAdventurePopup
	
	// 모험 시작 요청
	public IEnumerator RequestAdventureSet(int _nAdventureIndex, List<long> _charIndexList, NetResponse result = null)
	{
		// Two object levels are opened: the outer request and, after the header, the parameter
		// object. The two WriteObjectEnd calls below close them in reverse order, and a missing
		// one would leave the JSON unbalanced.
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();

		WriteRequestHeder(writer, "FuncCharacterAdvtSet");

		writer.WriteObjectStart();
		writer.WritePropertyName("list");
		writer.WriteArrayStart();
		// Only positive indices are written, so empty or unset slots can stay in the caller's
		// list; for example {12, 0, 7} is sent as [12, 7], and an all-zero list sends an empty
		// array.
		for ( int i = 0; i < _charIndexList.Count; ++i )
		{
			if ( 0 < _charIndexList[i] )
			{
				writer.Write(_charIndexList[i]);
			}
		}
		writer.WriteArrayEnd();
		// advt_index goes into the same parameter object as the list, after the array has been
		// closed.
		writer.WritePair("advt_index", _nAdventureIndex);
		writer.WriteObjectEnd();

		writer.WriteObjectEnd();

		if (result == null)
			result = new NetResponse();

		// This replaces any ignoreRetcodes array the caller had already set on the result; each
		// code listed here has its own branch below.
		result.ignoreRetcodes = new int[]
		{
			(int)(eNetRetCode.ADVENTURE_LIST_ERROR),
			(int)(eNetRetCode.ADVENTURE_KEY_NOTLIST),
			(int)(eNetRetCode.ADVENTURE_FRIENDS_ERROR),
			(int)(eNetRetCode.ADVENTURE_FRIENDS_REP),
			(int)(eNetRetCode.ADVENTURE_OVERLAP),
			(int)(eNetRetCode.ADVENTURE_FRIENDS_OVERLAP),
			(int)(eNetRetCode.ADVENTURE_TIMEOUT),
			(int)(eNetRetCode.ADVENTURE_FRIENDS_MIN),
			(int)(eNetRetCode.ADVENTURE_START_ERROR),
			(int)(eNetRetCode.ADVENTURE_FRIENDS_CON),
		};
		// Yielding the nested coroutine suspends this method until NetCall finishes, so every line
		// below sees the filled-in result.
		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

		if ( result.isSuccess() )
		{
			// The stored start info comes back as an AdventureInfo, which both the list refresh
			// and the notification delay below use.
			AdventureInfo info = FMAdventureData.SetAdvntureStartInfo(result.retdata, false);

			// - 반영 결과(요청 결과)
			// -- 검증 성공 : 반영 성공
			string strPopupName = string.Format("{0}Popup_Adventure", MBResConst.UI_POPUP_PATH);
			// The popup is looked up by its resource path and then used directly, so a successful
			// start expects the adventure popup to be loaded.
			FMAdventurePopup advPopup = (MBUIStateManager.Instance.GetLoadedPopup(strPopupName)) as FMAdventurePopup;
			// The equip sub-popup is closed first; then the whole list is refreshed, and after
			// that the started entry is refreshed with the new info.
			advPopup.EquipPopup.OnClickClose();

			advPopup.ListControl.RefreshList();
			advPopup.ListControl.RefreshAdventureItem(info);

			// The reward popup is pushed with true here, while the reward request pushes it with
			// false and the server data.
			MBUIStateManager.Instance.PushAdventureRewardPopup(_nAdventureIndex, true, MBUtil.GetScene010UIRoot());

			#region Local Push
			// A reminder is scheduled only when the adventure notification is active and the
			// user's notification setting is on; if either is off, nothing is scheduled.
			if (LocalNotificationManager.AdventureNoti.m_active
				&& MBGlobal.Instance().SettingData.m_bNotification)
			{
				// The id is kAdventureNoti plus the adventure index, so each adventure gets its
				// own reminder, and the reward and cancel requests cancel it with the same sum.
				// The delay is one minute past the finish: a FinishedTime of 59.5 total minutes
				// passes 60.5.
				LocalNotificationManager.AddLocalNotification(LocalNotificationManager.eType.kAdventureNoti + _nAdventureIndex
															  , LocalNotificationManager.eTimeType.kMinutes
															  , info.FinishedTime.TotalMinutes + 1);
			}
			#endregion
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_LIST_ERROR) )
		{
			// Each failure branch only shows a message popup for its code; no local adventure data
			// or UI list is touched.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_list_error, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_KEY_NOTLIST) )// 열쇠 착용하지 않음.
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_key_notlist, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_FRIENDS_ERROR) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_friends_error, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_FRIENDS_REP)) // 중복된 키
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_friends_rep, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_OVERLAP) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_overlap, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_FRIENDS_OVERLAP)) // 키가 현재 모험에서 사용중
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_friends_overlap, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_TIMEOUT) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_timeout, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_FRIENDS_MIN)) // 최소 2개 이상의 키가 필요
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_friends_min, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_START_ERROR) ) // (서버)모험 미션이 시작 불가능한 상황
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_start_error, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_FRIENDS_CON) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_friends_con, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}

		// Runs after whichever branch was taken, so the caller is signalled on success and failure
		// alike.
		result.OnDone();
	}
	// 모험 완료 요청
	public IEnumerator RequestAdventureReward(int _nAdventureIndex, int _nCompleteType = 0, NetResponse result = null )
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();

		WriteRequestHeder(writer, "FuncCharacterAdvtReward");

		writer.WriteObjectStart();
		writer.WritePair("advt_index", _nAdventureIndex);
		// _nCompleteType defaults to 0; only the value 1 makes the success path below deduct
		// diamonds.
		writer.WritePair("quick_complete", _nCompleteType);
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();

		if (result == null)
			result = new NetResponse();

		result.ignoreRetcodes = new int[]
		{
			(int)(eNetRetCode.ADVENTURE_KEY_NOTLIST),
			(int)(eNetRetCode.ADVENTURE_NOTLIST),
			(int)(eNetRetCode.ADVENTURE_RWD_OVERLAP),
			(int)(eNetRetCode.ADVENTURE_NOTEND),
			(int)(eNetRetCode.ADVENTURE_RWD_ERROR),
			(int)(eNetRetCode.ADVENTURE_CANCLE_ERROR),
		};
		// Unlike the other requests here, this call passes four extra arguments to NetCall.
		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result, false, false, false, true));

		if ( result.isSuccess() )
		{
			// The result is stored before the reward popup is pushed, and the same retdata is
			// handed to that popup.
			FMAdventureData.SetAdventureResult(_nAdventureIndex, result.retdata);

			// - 반영 결과(요청 결과)
			// -- 검증 성공 : 반영 성공
			MBUIStateManager.Instance.PushAdventureRewardPopup(_nAdventureIndex, false, MBUtil.GetScene010UIRoot(), result.retdata);
			
			// A quick completion deducts the server-reported used_ruby_amount from the local
			// diamond count; for example 100 diamonds with used_ruby_amount 30 leaves 70. Other
			// completion types leave the balance unchanged.
			if ( _nCompleteType == 1 )
				MBUserInfo.Instance.nDiamond.Val -= result.retdata["used_ruby_amount"].AsInt;

			#region Local Push
			// The reminder is cancelled under the id that RequestAdventureSet scheduled
			// (kAdventureNoti plus the index), so a finished adventure leaves no pending reminder.
			LocalNotificationManager.CancelLocalNotification(LocalNotificationManager.eType.kAdventureNoti + _nAdventureIndex);
			#endregion
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_KEY_NOTLIST)) // 열쇠 착용하지 않음.
		{
			// For the same code, this request shows adventure_key_error, while the start request
			// shows adventure_key_notlist.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_key_error, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_NOTLIST)) // 모험 미션 없음
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_notlist, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_RWD_OVERLAP)) // 이미 보상을 받은 상태
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_rwd_overlap, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_NOTEND)) // 아직 모험 시간이 경과되지 않음
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_notend, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_RWD_ERROR)) // 모험 보상 지급 도중 오류가 발생함.
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_rwd_error, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.ADVENTURE_CANCLE_ERROR)) // 3일 이상 지난 기간제 모험은 취소 불가
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_cancle_error, 2, MBUIPopupBasic.StateText_DownPos_Size_34
														 , false, false, false);
		}

		result.OnDone();
	}
	// 모험 중도 취소 요청
	public IEnumerator RequestAdventureCancel(int _nAdventureIndex, NetResponse result = null )
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();

		WriteRequestHeder(writer, "FuncCharacterAdvtCancle");

		writer.WriteObjectStart();
		writer.WritePair("advt_index", _nAdventureIndex);
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();

		if (result == null)
			result = new NetResponse();

		result.ignoreRetcodes = new int[]
		{
			(int)(eNetRetCode.ADVENTURE_CANCLE_FAIL),
			(int)(eNetRetCode.ADVENTURE_LIST_FIRST),
			(int)(eNetRetCode.ADVENTURE_RWD_CMPLT),
			(int)(eNetRetCode.ADVENTURE_RWD_CMPLT_1),
			(int)(eNetRetCode.ADVENTURE_RWD_CPLT),
		};
		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

		if ( result.isSuccess() )
		{
			// The popup refresh happens only while the main menu scene is current; the reminder
			// below is cancelled in every scene.
			if (	MBSceneManager.Instance().GetCurrentSceneState().m_eScene
				 == MB_SCENE._010_MAIN_MENU )
			{
				AdventureInfo info = FMAdventureData.GetAdventureInfoByAdvIndex(_nAdventureIndex);

				// - 반영 결과(요청 결과)
				// -- 검증 성공 : 반영 성공
				string strPopupName = string.Format("{0}Popup_Adventure", MBResConst.UI_POPUP_PATH);
				FMAdventurePopup advPopup = (MBUIStateManager.Instance.GetLoadedPopup(strPopupName)) as FMAdventurePopup;
				// SetAdventureCancel applies the server data and returns the updated info, which
				// is the value the list refresh uses.
				info = FMAdventureData.SetAdventureCancel(_nAdventureIndex, result.retdata);
				advPopup.ListControl.RefreshList();
				advPopup.ListControl.RefreshAdventureItem(info);
				// The selection is cleared after the list and the cancelled entry have been
				// refreshed.
				advPopup.ListControl.DeselectedItem();
			}

			#region Local Push
			LocalNotificationManager.CancelLocalNotification(LocalNotificationManager.eType.kAdventureNoti + _nAdventureIndex);
			#endregion
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_CANCLE_FAIL) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_cancle_fail, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_LIST_FIRST) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_list_first, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_RWD_CMPLT) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_rwd_cmplt, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_RWD_CMPLT_1) )
		{
			// This code shows the same message text as ADVENTURE_RWD_CMPLT.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_rwd_cmplt, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if ( result.retcode == (int)(eNetRetCode.ADVENTURE_RWD_CPLT) )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_rwd_cplt, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}

		result.OnDone();
	}
	#endregion // ~FMAdventurePopup


	#region FMCollectionGoldLabelPopup

	/// <summary>
	/// Fetches the full collection list; the parameter object below is empty because the request
	/// takes no arguments.
	/// </summary>
	public IEnumerator RequestGoldLabelCollectionData(bool _bOpenPopup, NetResponse result = null)
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();

		WriteRequestHeder(writer, "FuncBDCollectionList");

		writer.WriteObjectStart();
		writer.WriteObjectEnd();

		writer.WriteObjectEnd();

		if (result == null)
			result = new NetResponse();

		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

		if( result.isSuccess() )
		{
			// The collection data is always reinitialised on success, and _bOpenPopup only decides
			// whether the popup is also shown, so callers can refresh the data without opening any
			// UI.
			FMGoldLabelCollectionData.InitGoldLabelCollectionInfo(result.retdata);

			if (	_bOpenPopup == true)
			{
				string strPopupName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_GoldLabelCollection");
				MBUIStateManager.Instance.PushPopupGoldLabelCollection(strPopupName, MBUtil.GetScene010UIRoot());
			}
		}

		result.OnDone();
	}


	/// <summary>
	/// Claims the reward for one collection index and, on success, updates the stored entry, the
	/// open collection popup and the main menu counter.
	/// </summary>
	public IEnumerator RequestGoldLabelCollectionReward(int _nCollectionIndex, NetResponse result = null)
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();

		WriteRequestHeder(writer, "FuncBDCollectionReward");

		writer.WriteObjectStart();
        writer.WritePair("collect_idx", _nCollectionIndex);
		writer.WriteObjectEnd();

		writer.WriteObjectEnd();

		if (result == null)
			result = new NetResponse();

		result.ignoreRetcodes = new int[]
		{
			(int)(eNetRetCode.GOLDLABEL_RWD_IDX),
			(int)(eNetRetCode.GOLDLABEL_RWD_OVER),
			(int)(eNetRetCode.GOLDLABEL_RWD_COND),
			(int)(eNetRetCode.GOLDLABEL_RWD_FAIL),
			(int)(eNetRetCode.GOLDLABEL_FAIL),
		};
		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

		if ( result.isSuccess() )
		{
			// The returned info supplies both the title text and the reward dictionary for the
			// popup below.
			GoldLabelCollectionInfo info = FMGoldLabelCollectionData.SetGoldLabelCollectionReward(_nCollectionIndex, result.retdata);

			string strPopupName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_GoldLabelCollection");
			// The collection popup is used without a null test, so this success path expects it to
			// be loaded.
			FMGoldLabelCollectionPopup popup = (MBUIStateManager.Instance.GetLoadedPopup(strPopupName)) as FMGoldLabelCollectionPopup;
			popup.RefreshScrollView();

			string title = string.Format(MBText.goldlabel_complete, info.CollectionTitle);

			MBUIStateManager.Instance.PushRewardGoldLabelCollection(MBUtil.GetScene010UIRoot(), title, info.RewardDic);

			Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
			// The rewardable counter is decremented only when the main menu scene object can be
			// found.
			if ( scene != null )
			{
				scene.BottomBtnGroup.DecreaseGoldLabelRewardableCount();
			}
		}
		else if (result.retcode == (int)(eNetRetCode.GOLDLABEL_RWD_IDX))
		{
			// 인덱스 에러
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.goldlabel_rwd_idx, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.GOLDLABEL_RWD_OVER))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.goldlabel_rwd_over, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.GOLDLABEL_RWD_COND))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.goldlabel_rwd_cond, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.GOLDLABEL_RWD_FAIL))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.goldlabel_rwd_fail, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.GOLDLABEL_FAIL))
		{
			// GOLDLABEL_FAIL uses the same message text as GOLDLABEL_RWD_FAIL.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.goldlabel_rwd_fail, 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}

		result.OnDone();
	}
	#endregion

	#region FixedMissionRewardPopup
	public IEnumerator RequestSeasonPassData(NetResponse result = null)
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();

		// Only the month number (1 to 12) of the date from GetKoreanDate is sent, with no year.
		System.DateTime currentDate = FMUtil.Instance().UtilTimer.GetKoreanDate();
		int nCurrentMonth = currentDate.Month;
		

		WriteRequestHeder(writer, "FuncSeasonInfo");

		writer.WriteObjectStart();
		writer.WritePair("month", nCurrentMonth);
		writer.WriteObjectEnd();

		writer.WriteObjectEnd();

		if (result == null)
			result = new NetResponse();

		// This one code has a branch below; other failures fall through to OnDone without a popup
		// from this method.
		result.ignoreRetcodes = new int[] { (int)(eNetRetCode.SEASON_PASS_MONTH_ERROR) };
		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

		if ( result.isSuccess() )
		{
			// The season pass info is replaced as a whole from the server data before purchasing
			// is initialised.
			MBUserInfo.Instance.SeasonPass = SeasonPassInfo.ConvertFromJson(result.retdata);
			// In-app purchasing is initialised only when the build is not a free-shop build.
			if(false == MBBuildSetting.IS_FREE_SHOP)
			{
				FMIAPManager.Instance().InitializePurchasing();
			}
		}
		else if ( result.retcode == (int)(eNetRetCode.SEASON_PASS_MONTH_ERROR) )
		{
			// The message is a literal string here, not an MBText entry as in the adventure and
			// collection requests.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "서버와 클라이언트의 시즌 정보가 일치하지 않습니다.", 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		result.OnDone();
	}

	/// <summary>
	/// The caller passes the month in, while RequestSeasonPassData works out its own month.
	/// </summary>
	public IEnumerator RequestSeasonPassReward(int _nCurrentMonth, int _nTierID, int _nTarget, NetResponse result = null)
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();

		WriteRequestHeder(writer, "FuncSeasonReward");

		writer.WriteObjectStart();
		writer.WritePair("month", _nCurrentMonth);
		writer.WritePair("tier_id", _nTierID);
		writer.WritePair("target", _nTarget);
		writer.WriteObjectEnd();

		writer.WriteObjectEnd();

		if (result == null)
			result = new NetResponse();

		result.ignoreRetcodes = new int[] { (int)(eNetRetCode.SEASON_PASS_MONTH_ERROR)
			, (int)(eNetRetCode.SEASON_PASS_TIER_ERROR)
			, (int)(eNetRetCode.SEASON_PASS_SCORE_ERROR)
			, (int)(eNetRetCode.SEASON_PASS_QUALIFY_ERROR)
		    , (int)(eNetRetCode.SEASON_PASS_DOUBLE_FINISH_ERROR)
			, (int)(eNetRetCode.SEASON_PASS_NO_MATCHING)
		};
		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

		if ( result.isSuccess() )
		{
			// Success alone shows nothing: only when is_reward is 1 and the season pass popup is
			// loaded does it receive the data with the tier and target that were sent.
			if ( result.retdata["is_reward"].AsInt == 1 )
			{
				string strPopupName = string.Format("{0}Popup_SeasonPass2", MBResConst.UI_POPUP_PATH);
				FMSeasonPassPopup popup = (MBUIStateManager.Instance.GetLoadedPopup(strPopupName)) as FMSeasonPassPopup;
				if(popup != null)
					popup.PostReward(result.retdata, _nTierID, _nTarget);
			}
		}
		else if (result.retcode == (int)(eNetRetCode.SEASON_PASS_MONTH_ERROR))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "서버와 클라이언트의 시즌 정보가 일치하지 않습니다.", 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.SEASON_PASS_TIER_ERROR))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "보상 요청한 등급 정보를 찾을 수 없습니다.", 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.SEASON_PASS_SCORE_ERROR))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "유저의 점수가 요청한 보상의 점수를 넘지 못했습니다.", 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.SEASON_PASS_QUALIFY_ERROR))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "시즌 패스 구매후 받을 수 있는 보상입니다.", 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.SEASON_PASS_DOUBLE_FINISH_ERROR))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "이미 받은 보상입니다.", 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}
		else if (result.retcode == (int)(eNetRetCode.SEASON_PASS_NO_MATCHING))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "보상 정보를 찾을 수 없습니다.", 2, MBUIPopupBasic.StateText_DownPos_Size_34
															, false, false, false);
		}

		result.OnDone();
	}


	#endregion

	private static MBNetworkHTTP _instance = null;

	/// <summary>
	/// The NetResponse subclasses below add result fields to the base response; their list fields
	/// start as empty lists, not null.
	/// </summary>
	public class SNSLoginResponse : NetResponse
	{
		public bool isChangeUID;
	}

	public class NetResponsePartsSell : NetResponse
	{
		public int refundGold;
		public List<int> listBuildingPartsId = new List<int>();
	}

	public class MailResponse : NetResponse
	{
		public int m_iSuccessCount;
		public int m_iFailCount;
		public bool needRefreshMailList;
		public bool IsStarPoint;
		public int m_not_user_mail_cnt;
		public bool m_max_gamemoney_mail;
		public List<bool> m_listRewarded = new List<bool>();
		public List<MBMailInfo> m_listMailInfo = new List<MBMailInfo>();
		public List<MBInfoCard> m_listBuilding = new List<MBInfoCard>();
	}

	public class VersionResponse : NetResponse
	{
		public MB_NOTICE_TYPE m_eNoticeType;
		public int m_nAssetBundleVersion;
		public string m_downloadLink = string.Empty;
		public string m_latest_version = string.Empty;
		public List<MBEmergencyInfo> m_emergencies = new List<MBEmergencyInfo>();
		public List<MBNoticeInfo> m_notices = new List<MBNoticeInfo>();
		public string m_strAssetBundleURL = string.Empty;
	}

	public class ReviewResponse : NetResponse
	{
		public bool isReward;
	}

	public class CouponResponse : NetResponse
	{
		public bool isReward;
		public string counponCode = string.Empty;
		public List<MBRewardInfo> listRewardInfo = new List<MBRewardInfo>();
	}

	public class CardLevelAndGradeResponse : NetResponse
	{
		public MBInfoCard resultBuldingInfo;
		public float levelBonus;
		public int grade_bonus;
	}

	/// <summary>
	/// Stands for a friend action by its string code; the constructor is private, so the eight
	/// static instances below are the only ones.
	/// </summary>
	public class FRIEND_ACTION_TYPE
	{
		/// <summary>
		/// The default "R" is overwritten by the constructor, so each instance holds the code it
		/// was built with.
		/// </summary>
		public string strcode = "R";

		private FRIEND_ACTION_TYPE(string code)
		{
			strcode = code;
		}

		/// <summary>
		/// Maps a code to its shared instance, so results can be compared by reference with
		/// REQUEST, ACCEPT and the others; for example "XF" returns EXCEED_F. An unknown code or
		/// null matches no case and returns null.
		/// </summary>
		public static FRIEND_ACTION_TYPE GetType(string code)
		{
			switch (code)
			{
				case "R":
					return REQUEST;
				case "A":
					return ACCEPT;
				case "B":
					return REJECT;
				case "D":
					return DELETE;
				case "X":
					return EXCEED;
				case "XF":
					return EXCEED_F;
				case "XF_FRI":
					return EXCEED_FRI;
				case "XW":
					return EXCEED_W;
			}
			return null;
		}

		public static readonly FRIEND_ACTION_TYPE REQUEST = new FRIEND_ACTION_TYPE("R");
		public static readonly FRIEND_ACTION_TYPE ACCEPT = new FRIEND_ACTION_TYPE("A");
		public static readonly FRIEND_ACTION_TYPE REJECT = new FRIEND_ACTION_TYPE("B");
		public static readonly FRIEND_ACTION_TYPE DELETE = new FRIEND_ACTION_TYPE("D");
		public static readonly FRIEND_ACTION_TYPE EXCEED = new FRIEND_ACTION_TYPE("X");
		public static readonly FRIEND_ACTION_TYPE EXCEED_F = new FRIEND_ACTION_TYPE("XF");
		public static readonly FRIEND_ACTION_TYPE EXCEED_FRI = new FRIEND_ACTION_TYPE("XF_FRI");
		public static readonly FRIEND_ACTION_TYPE EXCEED_W = new FRIEND_ACTION_TYPE("XW");
	}

	/// <summary>
	/// NULL is 0, so a field of this type that was never set reads as NULL.
	/// </summary>
	public enum FM_WWW_ERRORTYPE : int
	{
		NULL = 0,
		CONTENTSERROR = 1,
		WWWERROR = 2,
		NOHEADERERROR = 3,
	}
}


public class MBNetworkLog
{
    public MBNetworkLog() { }

    /// <summary>
    /// Creating a logger with a message hands the message straight to LogWrite.
    /// </summary>
    public MBNetworkLog(string logMessage)
    {
        LogWrite(logMessage);
    }

    public static string m_exePath = string.Empty;

    public static void LogWrite(string logMessage)
    {
        // The folder of the running assembly is looked up again and stored in the static field on
        // every call.
        m_exePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        try
        {
        }
        catch (System.Exception e)
        {
            MBUtil.Log("LogWriteException" + e.Message);
        }
    }

    /// <summary>
    /// Writes one line of the form "[long date][long time] : message" to the given writer. Any
    /// exception is caught and passed to MBUtil.Log with a "LogException" prefix, so a failed write
    /// does not reach the caller.
    /// </summary>
    public static void Log(string logMessage, System.IO.TextWriter txtWriter)
    {
        try
        {
            txtWriter.WriteLine("[{0}][{1}] : {2}", System.DateTime.Now.ToLongDateString(),
                System.DateTime.Now.ToLongTimeString(), logMessage);
        }
        catch (System.Exception e)
        {
            MBUtil.Log("LogException" + e.Message);
        }
    }
}
