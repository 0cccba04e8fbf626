/*
 * Previews a dice in the additively loaded "DicePreview" scene. Start reads the dice and level
 * from the request and starts LoadPreview, which shows a waiting indicator until the scene loads
 * and the MBDicePreview found there receives them. RemovePopup destroys that object before the
 * base removal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MBDicePreviewPopup : MBPopupLayer
{
	public enum Key
	{
		Dice,
		Lv
	}

	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_DicePreview"}";

	private MBDiceData dice;

	public MBDicePreview dicePreview;

	private int lv = 10;

	protected override void Start()
	{
		base.Start();
		dice = m_msgRequest.GetData<MBDiceData>(0, null);
		// The level defaults to 10 when the request does not carry one.
		lv = m_msgRequest.GetData(1, 10);
		StartCoroutine(LoadPreview());
	}

	private System.Collections.IEnumerator LoadPreview()
	{
		MBGlobal.Instance().m_MainFrame.PushWaiting();
		// After the scene loads, an object named "DicePreview" must exist, because it is found by
		// name.
		yield return SceneManager.LoadSceneAsync("DicePreview", LoadSceneMode.Additive);
		dicePreview = GameObject.Find("DicePreview").GetComponent<MBDicePreview>();
		dicePreview.SetDice(dice, lv);
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}

	protected override void RemovePopup()
	{
		if (dicePreview != null)
		{
			UnityEngine.Object.DestroyImmediate(dicePreview.gameObject);
		}
		base.RemovePopup();
	}

	public void OnClickShow()
	{
		// A click before loading finishes does nothing, since dicePreview is still null.
		if (dicePreview != null)
		{
			dicePreview.ShowDice();
		}
	}

	public override void OnBackground()
	{
		base.OnBackground();
		CloseStart();
	}
}
