
/// <summary>
/// 공용 규칙 값.
/// </summary>
public class FMCommonRule
{
	// 오늘의 미션 팝업(PopUpMission)의 탭 번호
	public enum TodayMissionPopupType
	{
		EVERY = 0,			// 일일미션
		EVERY_WEEK = 1,		// 주간미션
		ACHIVEMENT = 2,		// 업적
		DAYLIMISSION = 3,	// 출석보상
	}
}
