/*
 * A balloon that, once started, shows one object of m_listball at a time and moves on to the next
 * every 0.3 s. BallonStart snaps it up by 170 times the board scale, with x clamped to -830 to 830
 * and y capped at 480. BalloonMoveUp makes the same move as a 0.2 s tween while growing it from
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MbDefaultBalloon : MonoBehaviour {

	public GameObject					m_objBalloonText;
	public List<GameObject>				m_listball;
	
	private float						m_fEndTime		= 0.2f;
	private float						fTime			=	0.0f;
	private float						fChangeTime		=	0.3f;
	public  float						fDurationTime	= 0.0f;
	public  int							nChangeIdx		= 0;
	private bool						m_start			= false;

	void DestroyObj() {
		m_start = false;
		MBUtil.DestroyObject( gameObject);
	}
	
	public void SetString(string _text) {

		m_objBalloonText.transform.GetComponent<UILabel>().text = _text;
	}

	public void BalloonDisApear() {
		DestroyObj();
	}

	public void BalloonMoveUp() {
		
		gameObject.transform.localScale = Vector3.zero;
		// For example, y 400 at board scale 1 would reach 570, so it is capped to 480.
		Vector3 vResultDownPos = new Vector3( Mathf.Min(830, Mathf.Max( -830, transform.localPosition.x)), Mathf.Min(480, transform.localPosition.y+170*MBGamePlayManager.Instance().GetBoardResizedScale()), 0);
		iTween.MoveTo( gameObject, iTween.Hash( "x", vResultDownPos.x, "y", vResultDownPos.y, "time", m_fEndTime, "islocal", true, "easetype", iTween.EaseType.easeOutSine ) );
		iTween.ScaleTo( gameObject, iTween.Hash( "scale", Vector3.one, "easetype", iTween.EaseType.easeOutSine, "time", m_fEndTime ) );
	}
	
	public void BallonStart() {

		m_start = true;
		transform.localPosition = new Vector3( Mathf.Min(830, Mathf.Max( -830, transform.localPosition.x)), Mathf.Min(480, transform.localPosition.y+170f*MBGamePlayManager.Instance().GetBoardResizedScale()), 0);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	void ChangeBall( int _nChangeIdx) {

		for( int i=0; i<m_listball.Count; i++) {
			m_listball[i].SetActive(false);
		}

		m_listball[_nChangeIdx].SetActive(true);
	}

	void Start() {
	}

	void Update () {
		// Time builds up even before start, so the first swap can come on the first frame after
		// BallonStart.
		fTime += Time.deltaTime;
		if( m_start && fTime > fChangeTime ) {
			fTime = 0.0f;
			ChangeBall(nChangeIdx);
			nChangeIdx++;
			// Wraps the index, so three objects cycle 0, 1, 2, 0.
			nChangeIdx %= m_listball.Count;
		}
	}
}
