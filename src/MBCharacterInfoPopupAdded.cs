/*
 * Presents a character card after it is added, can play a level-up animation, and shifts camera
 * depths so the card's 3D view draws above or below other layers. The card frame's "3D" child is
 * looked up on demand, both by the two properties and inline. UpdateInfo and PlayLevelUp lift the
 * cameras into the 30 range, while SetUnderPopupLayer drops them into the 9 range and moves the
 * object to another layer. HidePopup also hides that 3D root.
 */
using UnityEngine;

public class MBCharacterInfoPopupAdded : MBPopupLayer
{
	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_CharInfo_Added"}";

	public GameObject objLevelUpEffect;

	public UILabel labelName;

	public CharecterCardInfo characterCardInfo;

	public MBAniCharacterLevelUp aniCharacterLevelUp;

	public Camera uiCamera;

	public Camera mainmenuTopCamera;

	/// <summary>
	/// Looks up the camera again on every read: the first camera under the card frame's "3D" child,
	/// or null when the card info, frame or child is missing.
	/// </summary>
	public Camera mainmenuOthersCamera
	{
		get
		{
			if (characterCardInfo != null && characterCardInfo.m_CardFrame.obj_bdCardFrame != null)
			{
				Transform transform = characterCardInfo.m_CardFrame.obj_bdCardFrame.transform.Find("3D");
				if (transform != null)
				{
					Camera componentInChildren = transform.GetComponentInChildren<Camera>();
					return componentInChildren;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Uses the same lookup as mainmenuOthersCamera but returns the "3D" object itself.
	/// </summary>
	public GameObject characterRootObject
	{
		get
		{
			if (characterCardInfo != null && characterCardInfo.m_CardFrame.obj_bdCardFrame != null)
			{
				Transform transform = characterCardInfo.m_CardFrame.obj_bdCardFrame.transform.Find("3D");
				if (transform != null)
				{
					return transform.gameObject;
				}
			}
			return null;
		}
	}

	public override void CloseStart()
	{
		base.CloseStart();
	}

	public override void HidePopup()
	{
		base.HidePopup();
		// The 3D root sits under the card frame rather than being owned by the popup, so it is
		// deactivated explicitly on hide.
		if (characterRootObject != null)
		{
			characterRootObject.SetActive(false);
		}
	}

	public void OnClickedSkip()
	{
		CloseStart();
	}

	public void OnClickedClose()
	{
		CloseStart();
	}

	/// <summary>
	/// Background taps have no effect here; only skip and close start closing.
	/// </summary>
	public void OnClickedBg()
	{
	}

	public void UpdateInfo(MBInfoCharacterData infoCharacterData)
	{
		if (characterCardInfo != null)
		{
			characterCardInfo.ApplyStatusV2(infoCharacterData, MB_CHARACTER_STAT.NULL);
			characterCardInfo.ApplyMainInfoData(infoCharacterData, 0);
			characterCardInfo.SetInfoText(infoCharacterData);
		}
		if (labelName != null)
		{
			// A null character clears the name label instead of dereferencing it.
			labelName.text = ((infoCharacterData == null) ? string.Empty : infoCharacterData.GetCharacterData().m_strName);
		}
		if (characterCardInfo != null && characterCardInfo.m_CardFrame.obj_bdCardFrame != null)
		{
			// This inline lookup finds the same camera that mainmenuOthersCamera returns, so it
			// ends at 30.1 either way. mainmenuTopCamera at 30.5 sits just above it, and Unity
			// renders higher-depth cameras later, so the top camera draws over it.
			Transform transform = characterCardInfo.m_CardFrame.obj_bdCardFrame.transform.Find("3D");
			if (transform != null)
			{
				Camera componentInChildren = transform.GetComponentInChildren<Camera>();
				if (componentInChildren != null)
				{
					componentInChildren.depth = 30.1f;
				}
			}
		}
		if (mainmenuTopCamera != null)
		{
			mainmenuTopCamera.depth = 30.5f;
		}
		if (mainmenuOthersCamera != null)
		{
			mainmenuOthersCamera.depth = 30.1f;
		}
	}

	public void SetUnderPopupLayer()
	{
		// Moves this popup and its children between layers through MBUtil, then lowers the UI
		// camera to depth 9 and enables it. The menu cameras keep the same 0.4 gap, at 9.5 and
		// 9.1.
		MBUtil.SetLayerIncludeChild(base.gameObject, 10, 5);
		if (uiCamera != null)
		{
			uiCamera.depth = 9f;
			uiCamera.gameObject.SetActive(value: true);
		}
		if (mainmenuTopCamera != null)
		{
			mainmenuTopCamera.depth = 9.5f;
		}
		if (mainmenuOthersCamera != null)
		{
			mainmenuOthersCamera.depth = 9.1f;
		}
	}

	public void PlayLevelUp(MBInfoCharacterData infoCharacterData, MBInfoCharacterData infoCharacterDataBefore)
	{
		if (labelName != null)
		{
			labelName.text = ((infoCharacterData == null) ? string.Empty : infoCharacterData.GetCharacterData().m_strName);
		}
		if (aniCharacterLevelUp != null)
		{
			// The sound plays only when the animation component is assigned, together with the
			// coroutine that animates from the before data to the new data.
			MBSoundManager.Instance().PlayOneShot("levelup_card", 1f);
			StartCoroutine(aniCharacterLevelUp.Play(infoCharacterData, infoCharacterDataBefore, 0.3f));
		}
		if (characterCardInfo != null && characterCardInfo.m_CardFrame.obj_bdCardFrame != null)
		{
			Transform transform = characterCardInfo.m_CardFrame.obj_bdCardFrame.transform.Find("3D");
			if (transform != null)
			{
				Camera componentInChildren = transform.GetComponentInChildren<Camera>();
				if (componentInChildren != null)
				{
					componentInChildren.depth = 30.1f;
				}
			}
		}
		if (mainmenuTopCamera != null)
		{
			mainmenuTopCamera.depth = 30.5f;
		}
		if (mainmenuOthersCamera != null)
		{
			mainmenuOthersCamera.depth = 30.1f;
		}
	}

	public void StopLevelUp()
	{
	}
}
