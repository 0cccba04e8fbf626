using Kakaogame.SDK;
using Kakaogame.Base;

using System;
using System.Collections.Generic;

public class LogDataForKakao
{
	public double valueNo;
	public string label = string.Empty;
	public string valueStr = string.Empty;
	public string memo = string.Empty;

	public string actionAttr1 = string.Empty;
	public string actionAttr2 = string.Empty;
	public string actionAttr3 = string.Empty;
}

class LogForKakao
{
	public enum eActionLog
	{
		character_get,           // 캐릭터 획득
		character_sub,           // 캐릭터 뽑기
		character_levelUp,       // 캐릭터 레벨업
		landmark_get,            // 도시 획득
		landmark_sub,            // 도시 건설
		landmark_levelUp,        // 도시 레벨업
		landmark_upGrade,        // 도시 업그레이드
		landmark_mix,            //도시 미니랜드마크 조합
		social_invite,           // 초대 보내기
		social_ticketGift,       // 선물하기
		social_rankBoast,        // 자랑하기
		round_autoTrun,          // 자동굴림
		round_rental,            // 통행료 지불
		round_takeover,          // 도시 인수
		round_bankrupt,          // 파산
		mission_complet,         // 미션 완료
		angel_start,             // 천사 라운드 시작
		angel_ask,               // 천사 도움 요청
		angel_accept,            // 천사 요청 수락
		fever_dice_on,           // 피버 주사위 획득
		fever_dice_use,          // 피버 주사위 사용
		character_sell,          // 캐릭터 판매
		dice_sell,				// 주사위 판매
		message_send,            // 메시지 보내기
		skill_get,               // 스킬 획득
		skill_sub,               // 스킬 뽑기
		skill_levelUp,           // 스킬 레벨업
		skill_merge,             // 스킬 합성
		sns_share_click,         // SNS 공유 클릭
	};

	// * 기본 값 
	const string kAppId = "YOUR_APP_ID"; // * 게임마다 다르다

	public LogForKakao(){
	}

	
	/*
	 * addData 는 집계 프로젝트에서 찾을 수 있게 약속한 값이다.
	 */
	public static void SendActionLog(eActionLog actionLog, LogDataForKakao addData){
		// The enum name is split at '_', so every member needs at least one underscore; e.g.
		// round_rental gives category "round" and action "rental".
		string actionLogString = System.Enum.GetName(typeof(eActionLog), (int) actionLog);
		char[] separators = {'_'};
		string[] words = actionLogString.Split(separators);
		string category = words[0];
		// Only the second segment is kept, so three-part names like fever_dice_on would yield
		// action "dice" unless overridden below.
		string action = words[1];

		// Add a case here for any new member whose name has more than one underscore.
		switch(actionLog)
		{
			case eActionLog.fever_dice_on: 
				{ 
				category = "fever"; 
				action = "dice_on"; 
				}
				break;
			case eActionLog.fever_dice_use: 
				{ 
				category = "fever"; 
				action = "dice_use"; 
				}
				break;
			case eActionLog.sns_share_click: 
				{ 
				category = "sns_share"; 
				action = "click"; 
				}
				break;
			
		}

		// This matches the action after the overrides. For these round actions in couple mode, it
		// replaces the caller's valueStr with "COUPLE" on the caller's own object.
		switch(action)
		{
			case "autoTrun" :
			case "rental" :
			case "takeover" :
			case "bankrupt" :
				{
				if( MBGamePlayManager.Instance().IsCouple )
					addData.valueStr = "COUPLE";
				}
			break;
		}
		
		Dictionary<string, object> logParam = new Dictionary<string, object>(){
			{"category", category},
			{"action",action},
			{"label",addData.label},
			{"valueStr",addData.valueStr},
			{"valueNo",addData.valueNo},
			{"memo",addData.memo},
			{"actionAttr1",addData.actionAttr1},
			{"actionAttr2",addData.actionAttr2},
			{"actionAttr3",addData.actionAttr3},
		};
		
		// The callback runs when the SDK reports back. Both outcomes are only logged, and a failed
		// write is not retried.
		KGLog.WriteActionLog(logParam, (KGResult result) =>
         {
			if( result.isSuccess == false ){
				Debug.LogRed(string.Format("Action Log Filed. {0}", actionLog.ToString() ));
				return;
		    }
			Debug.LogRed(string.Format("Action Log Success. {0}", actionLog.ToString() ));
         }
		);
	}
	
	
		
	
}
