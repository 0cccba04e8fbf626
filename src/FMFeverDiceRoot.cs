/*
 * Hides the dice button and scales it down to 0.7 through a named iTween.
 */
using UnityEngine;

public class FMFeverDiceRoot : MonoBehaviour {

	public void HideDice()
	{
		if(MBGamePlayManager.Instance().obj_GameDiceButton != null)
		{
			MBGamePlayManager.Instance().obj_GameDiceButton.HideDice();
			MBWidgetUtil.SetAlpha(gameObject, 1.0f);
		}
	}

	public void ScaleDiceStart()
	{
		// The tween is named "out_scale" so that ScaleDiceEnd can stop it.
		if(MBGamePlayManager.Instance().obj_GameDiceButton != null)
			iTween.ScaleTo(MBGamePlayManager.Instance().obj_GameDiceButton.gameObject, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 1.0f), "time", 0.17f, 
				                                "islocal", true, "name", "out_scale"));
	}

	public void ScaleDiceEnd()
	{
		if(MBGamePlayManager.Instance().obj_GameDiceButton != null)
		{
			// Stopping the tween and setting 0.7 directly leaves the same final scale even if the
			// tween had not finished.
			iTween.StopByName("out_scale");
			MBGamePlayManager.Instance().obj_GameDiceButton.transform.localScale = Vector3.one * 0.7f;
		}
	}
}
