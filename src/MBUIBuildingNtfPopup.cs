using UnityEngine;

/// <summary>
/// 건물 관련 알림 팝업
/// </summary>
public class MBUIBuildingNtfPopup : MonoBehaviour
{
	/// <summary>
	/// 취소 버튼 눌렸을 때
	/// </summary>
	public void OnClickedCancel()
	{
		// Cancel only hides this popup; the popup is not destroyed.
		gameObject.SetActive( false );
	}

	/// <summary>
	/// 확인 버튼 눌렸을 때
	/// </summary>
	public void OnClickedConfirm()
	{
	}
}
