using UnityEngine;

public class MBSlotReelData
{
	/// <summary>
	/// Grade is one of three levels: high, middle or low.
	/// </summary>
	public MB_SLOT_REEL_TYPE eType;				/// <summary>
												/// 릴구분
												/// </summary>
	public int nValue;						/// <summary>
											/// 릴값 이 값이 0이 아니면
											/// </summary>
	public int nGrade;                      /// <summary>
											/// 상,중,하(피쉬때문)
											/// </summary>
}
