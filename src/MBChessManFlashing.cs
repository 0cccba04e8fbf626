/*
 * Every frame, calls ho.FlashingOn with the set colours and frequency while this object's
 * MBChessMan is the game play manager's current one, and ho.FlashingOff otherwise.
 */
using UnityEngine;

public class MBChessManFlashing : HighlightingController {

	MBChessMan	m_chessMan;
	public	Color	flashingStartColor	=	Color.blue;
	public	Color	flashingEndColor	=	Color.cyan;	
	public	float	flashingFrequency	=	2.0f;

	// Use this for initialization
	void Start () {
		m_chessMan	=	gameObject.GetComponent<MBChessMan>();
	}
	
	// Update is called once per frame
	void Update () {

		if( MBGamePlayManager.Instance().GetCurrentChessMan() == m_chessMan) {
			ho.FlashingOn( flashingStartColor, flashingEndColor, flashingFrequency);
		} else {
			ho.FlashingOff();
		}
	}
}
