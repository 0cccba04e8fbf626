using System;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
//
// class LeftMenu
//
//////////////////////////////////////////////////////////////////////////

/// <summary>
/// Left button group of the main menu: friends and mail, each with a badge showing how many
/// requests or mails wait.
/// </summary>
public class LeftMenu : MonoBehaviour
{
	// NEW 뱃지
	public GameObject FriendsNewObj;
	public UILabel FriendsNewCount;
	public GameObject MailNewObj;
	public UILabel MailNewCount;

	public void InitLeftMenu()
	{
		RefreshFriendCount(MBUserInfo.Instance.iFriendMenuCount.Val);
		RefreshMailCount(MBUserInfo.Instance.iMailCount.Val);
	}

	/// <summary>
	/// The badge hides at 0 or below and shows the count otherwise.
	/// </summary>
	public void RefreshFriendCount(int nCount)
	{
		SetBadge(FriendsNewObj, FriendsNewCount, nCount);
	}

	public void RefreshMailCount(int nCount)
	{
		SetBadge(MailNewObj, MailNewCount, nCount);
	}

	/// <summary>
	/// Opens the friends popup on the main menu at the given tab (-1 for the default tab).
	/// </summary>
	public void OnpenPopupInviteFriends(int page = -1, Action callback = null, bool bDeepLink = false)
	{
		Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
		Transform parent = (scene != null) ? scene.transform : transform;

		StartCoroutine(MBUIStateManager.Instance.PushPopupInviteFriends(parent, callback, page, bDeepLink));
	}

	/// <summary>
	/// The mail and mission buttons open their popup scenes over the main menu.
	/// </summary>
	public void OnClickMail()
	{
		MBSceneManager.Instance().AddScene(MB_SCENE._500_MAILBOX);
	}

	public void OnClickMission()
	{
		MBSceneManager.Instance().AddScene(MB_SCENE._520_MISSION_TODAY);
	}

	void SetBadge(GameObject objBadge, UILabel labelCount, int nCount)
	{
		if (objBadge == null)
			return;

		objBadge.SetActive(nCount > 0);
		if (labelCount != null && nCount > 0)
		{
			labelCount.text = nCount.ToString();
		}
	}
}
