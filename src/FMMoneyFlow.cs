/*
 * Applies money changes to a chessman looked up by order, writing cash and total asset through
 * SetMoneyData and then playing gold and money animations. SetMoney compares incoming values with
 * the current ones and takes one of two branches depending on MBGlobal's IsCompetition flag. In
 * its first branch it can route the difference through ChangeAsset; SetSalayMoney assigns both
 * values directly.
 */
using UnityEngine;

public class FMMoneyFlow : Singleton<FMMoneyFlow> {
	
	public static FMMoneyFlow _instance = null;
	
	FMMoneyFlow(){
	}
	
	/// <summary>
	/// Lazily creates the instance through the private constructor on first call.
	/// </summary>
	public static FMMoneyFlow Instance()
	{
		if(_instance == null)
		{
			_instance = new FMMoneyFlow();
		}

		return _instance;
	}
	
	public void ChangeAsset(MB_CHESSMAN e_Order, double _dMoney, bool _bTotalAsset = false)
	{
		// A zero change returns early, so no animation plays.
		if(_dMoney == 0)
			return;

		MBChessMan CurrentMachine = MBChessManManager.Instance().GetChessManByOrder(e_Order);
		// The amount is added to the total, and also to cash unless only the total asset changes.
		CurrentMachine.SetMoneyData(_dMoney + CurrentMachine.GetMoneyTotal(), _bTotalAsset ? CurrentMachine.GetMoneyCash() : _dMoney + CurrentMachine.GetMoneyCash());
		CurrentMachine.CashMoneyAni(true, true);
	}
	
	public void SetSalayMoney(MB_CHESSMAN e_Order, double dMoney, double dAsset)	// 봉급 전용
	{
		MBChessMan CurrentMachine = MBChessManManager.Instance().GetChessManByOrder(e_Order);
		double _dMoneyTotal = CurrentMachine.GetMoneyTotal();

		if(CurrentMachine != null)
		{
			double _dLastAsset = 0;
			// The gold effect shows the asset change, e.g. dAsset 500 against total 300 shows 200.
			_dLastAsset = dAsset - _dMoneyTotal;
			CurrentMachine.obj_UserInfo.SetGoldEffect(_dLastAsset);	// 골드 시각화 연출
		}

		CurrentMachine.SetMoneyData(dAsset, dMoney);
		CurrentMachine.CashMoneyAni(true, true);		// 설정된 자금 보여주기 연출
	}
	
	public void SetMoney(MB_CHESSMAN e_Order, double dMoney, double dAsset, bool bView = false)
	{
		if(!MBGlobal.Instance().IsCompetition) {	// 재정 대전
			MBChessMan CurrentMachine = MBChessManManager.Instance().GetChessManByOrder(e_Order);
			
			bool bMoneyMethod = false;	// false = 현재자금, true = 총자산
			double dEffectMoney = 0;
			
			double dNowMoney = CurrentMachine.GetMoneyCash();
			double dNowAsset = CurrentMachine.GetMoneyTotal();
			
			// A cash change takes priority, e.g. cash 50 to 80 gives 30; only when cash is
			// unchanged is the asset difference used, with bMoneyMethod set so ChangeAsset leaves
			// cash alone.
			if(dMoney != dNowMoney) {
				dEffectMoney = dMoney - dNowMoney;
			} else {
				bMoneyMethod = true;
				if(dAsset != dNowAsset) {
					dEffectMoney = dAsset - dNowAsset;
				} else {
					return;
				}
			}
			
			// A nonzero bonus salary blocks the update except during TRAVEL_SELECT.
			if(dEffectMoney == 0 || CurrentMachine.m_dBonusSalary != 0) {
				if(MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.TRAVEL_SELECT) {	// 이벤트 지도 선택
					return;
				}
			}	

			// ChangeAsset adds the difference to the current values, so after a cash change the
			// total becomes the old total plus the cash difference rather than dAsset.
			if(bView) {
				ChangeAsset(CurrentMachine.e_Order, dEffectMoney, bMoneyMethod);
			} else {
				if(CurrentMachine != null) {
					double _dLastAsset = 0;
					_dLastAsset = dAsset - dNowAsset;
					CurrentMachine.obj_UserInfo.SetGoldEffect(_dLastAsset);	// 골드 시각화 연출
				}
				
				CurrentMachine.SetMoneyData(dAsset, dMoney);
				
				// Plays the cash animation if cash changed, otherwise the total-only animation.
				if(dMoney != dNowMoney) {
					CurrentMachine.CashMoneyAni(true, true);
				} else {
					CurrentMachine.TotalMoneyAni(true);
				}
			}
		} else {	// 재테크 대전
			MBChessMan CurrentMachine = MBChessManManager.Instance().GetChessManByOrder(e_Order);
			double dNowMoney = CurrentMachine.GetMoneyCash();
			double dNowAsset = CurrentMachine.GetMoneyTotal();
			
			if(dMoney == dNowMoney && dAsset == dNowAsset)	{	// 기존 금액이 같을 경우
				return;
			}
			
			// Here a bonus salary blocks the update only while bMissionSalay is off.
			if(CurrentMachine.m_dBonusSalary != 0 && !MBGamePlayManager.Instance().bMissionSalay) {
				if(MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.TRAVEL_SELECT) {	// 이벤트 지도 선택
					return;
				}
			}
			
			if(CurrentMachine != null) {
				// This branch shows the cash difference, not the asset difference.
				double _dLastAsset = dMoney - dNowMoney;
				CurrentMachine.obj_UserInfo.SetGoldEffect(_dLastAsset);	// 골드 시각화 연출
			}
			
			CurrentMachine.SetMoneyData(dAsset, dMoney);
			
			if(dMoney != dNowMoney || dAsset != dNowAsset) {
				CurrentMachine.CashMoneyAni(true, true);
			}
		}
	}
}
