/*
 * Shows one floating notice at a time: the label child rises 150 units over 1.5 s while the panel
 * fades from 1 to 0 over 1.8 s, then MoveEnd hides the object. Calls made during a running
 * animation are dropped.
 */
using UnityEngine;

/// <summary>
/// 알림 텍스트
/// </summary>
public class MBUIBuildingNtfText : MonoBehaviour
{
	/// <summary>
	/// Cleared only in MoveEnd, at the end of the fade.
	/// </summary>
	bool isAnimation = false;

	public UILabel m_lbText;

	/// <summary>
	/// 카드 부족 이벤트
	/// </summary>
	public void OnLessCardNotify( Vector3 startPos, int lessCard = 100)
	{
		
		if ( isAnimation == true ) return;
		
		isAnimation = true;
		transform.position = startPos;
		// The first child is what rises; the root stays at startPos.
		Transform tf = transform.GetChild( 0 );
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = 1.0f;
		}
		
		// Resets the child to the root origin, undoing the previous rise.
		tf.transform.localPosition = Vector3.zero;
		m_lbText.text = string.Format( MBText.button_deck_levelup_fail, lessCard );

		iTween.MoveTo( tf.gameObject, iTween.Hash(    "position", Vector3.up * 150, 
													"islocal", true, 
													"time", 1.5f,
													"easetype", iTween.EaseType.linear ) );

		// The fade outlasts the rise by 0.3 s, so MoveEnd fires only after the text has finished
		// moving.
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1.0f,  "to", 0.0f,  "easetype", iTween.EaseType.easeInSine,  "onupdate", "UpdateAlpha",  "time", 1.8f,  "oncomplete", "MoveEnd" ) );
		
	}

	/// <summary>
	/// 메시지 생성
	/// </summary>
	public void OnMessage( Vector3 startPos, string message )
	{
		if ( isAnimation == true ) return;

		isAnimation = true;
		transform.position = startPos;
		Transform tf = transform.GetChild( 0 );
		UIPanel panel = GetComponent<UIPanel>();
		if(panel != null)
		{
			panel.alpha = 1.0f;
		}

		tf.transform.localPosition = Vector3.zero;
		m_lbText.text = message;

		iTween.MoveTo( tf.gameObject, iTween.Hash(	"position", Vector3.up * 150, 
													"islocal", true, 
													"time", 1.5f,
													"easetype", iTween.EaseType.linear ) );

		iTween.ValueTo( gameObject, iTween.Hash( "from", 1.0f,  "to", 0.0f,  "easetype", iTween.EaseType.easeInSine,  "onupdate", "UpdateAlpha",  "time", 1.8f,  "oncomplete", "MoveEnd" ) );
	}

	/// <summary>
	/// 알파값 갱신
	/// </summary>
	void UpdateAlpha( float fValue )
	{
		// Without a UIPanel nothing fades visibly, but MoveEnd still runs.
		UIPanel panel = GetComponent<UIPanel>();

		if (panel != null)
		{
			panel.alpha = fValue;
		}
	}

	/// <summary>
	/// 움직임 종료 됐을 때
	/// </summary>
	void MoveEnd()
	{
		isAnimation = false;

		this.gameObject.SetActive( false );
	}
}
