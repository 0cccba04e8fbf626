/*
 * Hides the login button while a social login is active, and starts the main-menu social login
 * when it is clicked. The login callback refreshes the button, then raises the static onLogin
 * event for any listeners.
 */
using System;
using UnityEngine;

public class MBUIFacebook : MonoBehaviour
{
	#region events
	public static event System.Action onLogin;
	#endregion

	public UIButton buttonFacebookLogin;


	void Start()
	{
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		if(null != buttonFacebookLogin)
		{
			bool bFacebookLogin = MBUserInfo.Instance.IsCurrentSocialLogin();
			buttonFacebookLogin.gameObject.SetActive(bFacebookLogin == false);
		}
	}


	public void OnClickButtonLogin()
	{
		Login();
	}


	public void Login()
	{
		StartCoroutine(MBNetworkHTTP.Instance().ProcessSNSLoginOnMainMenu(SocialExtension.BASE_SOCIAL_TYPE, OnLogin));	// 메인에서 로그인 성공 했을때...
	}

	/// <summary>
	/// Passed as the login callback, so it runs only after the login coroutine reports success.
	/// </summary>
	void OnLogin()
	{
		UpdateInfo();
		if (null != onLogin)
			onLogin();
	}
}
