/*
 * Shows one character model in a popup and widens the view with camera viewport tweens. Start
 * takes the character from request slot 0 or falls back to the default one, then hands it to
 * SetCharacter, which swaps the chessman loaded under m_objRootCharacter. Start then retargets
 * every tween in mbCameraTweens to a centered rect and plays it.
 */
using System;
using UnityEngine;

public class MBCharPreviewPopup : MBPopupLayer
{
	public enum Key
	{
		Character
	}

	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_CharPreview"}";

	private MBCharacterData charData;

	private MBChessMan _chessmanCurrent;

	public GameObject m_objRootCharacter;

	public MBTweenCameraViewPort[] mbCameraTweens;

	public Rect cameraTweenTo;

	protected override void Start()
	{
		base.Start();
		charData = m_msgRequest.GetData<MBCharacterData>(0, null);
		if (charData == null)
		{
			charData = MBCharacterData.GetDefaultChar();
		}
		SetCharacter(charData);
		// The width is divided by the main root x scale and x then centres it: width 0.8 at scale
		// 2 becomes 0.4, giving x = (1 - 0.4) / 2 = 0.3.
		cameraTweenTo.width = cameraTweenTo.width / MBGlobal.Instance().v_MainRootScale.x;
		cameraTweenTo.x = (1f - cameraTweenTo.width) / 2f;
		MBTweenCameraViewPort[] array = mbCameraTweens;
		foreach (MBTweenCameraViewPort mBTweenCameraViewPort in array)
		{
			mBTweenCameraViewPort.to = cameraTweenTo;
			// Resetting tweenFactor to 0 before PlayForward makes each tween run from its start
			// rect on every open.
			mBTweenCameraViewPort.tweenFactor = 0f;
			mBTweenCameraViewPort.PlayForward();
		}
	}

	public override void OnBackground()
	{
		base.OnBackground();
		RemovePopup();
	}

	public void SetCharacter(MBCharacterData characterData)
	{
		if (characterData != null)
		{
			// The previous model is destroyed at once, before the new one is loaded asynchronously
			// by the coroutine; a null characterData leaves the current model in place.
			if (this._chessmanCurrent != null)
			{
				UnityEngine.Object.DestroyImmediate(this._chessmanCurrent.gameObject);
			}
			StartCoroutine(MBUtil.LoadChessmanObject(characterData, m_objRootCharacter, delegate(MBChessMan chessMan)
			{
				// When loading finishes, the callback disables the chessman component, zeroes its
				// local rotation and removes its "Shadow" child, so that child must exist on the
				// loaded object.
				this._chessmanCurrent = chessMan;
				this._chessmanCurrent.enabled = false;
				this._chessmanCurrent.transform.localRotation = Quaternion.Euler(Vector3.zero);
				MBUtil.DestroyImmediateObject(this._chessmanCurrent.transform.Find("Shadow").gameObject);
			}, false));
		}
	}
}
