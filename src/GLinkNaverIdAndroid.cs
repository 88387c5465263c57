/*
 * Forwards each Naver ID call to the SDK's Java class: every method looks up that class anew and
 * calls its static method of the same name, adding the current Unity activity for init and login.
 */
using System;
using UnityEngine;

/// <summary>
/// Naver ID sign-in on Android, through the SDK's Java class. The Java side answers the login
/// and the profile through UnitySendMessage.
/// </summary>
public class GLinkNaverIdAndroid : IGLinkNaverId
{
	private const string NAVERID_CLASS = "com.naver.glink.android.sdk.NaverIdLogin";

	/// <summary>
	/// Read from UnityPlayer's static currentActivity field on each call, so it is never cached.
	/// </summary>
	private static AndroidJavaObject CurrentActivity()
	{
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return player.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void init(String clientId, String clientSecret)
	{
		AndroidJavaClass naverId = new AndroidJavaClass(NAVERID_CLASS);
		naverId.CallStatic("init", CurrentActivity(), clientId, clientSecret);
	}

	public void login()
	{
		AndroidJavaClass naverId = new AndroidJavaClass(NAVERID_CLASS);
		naverId.CallStatic("login", CurrentActivity());
	}

	public void logout()
	{
		AndroidJavaClass naverId = new AndroidJavaClass(NAVERID_CLASS);
		// Unlike init and login, this passes no activity, only the method name.
		naverId.CallStatic("logout");
	}

	public bool isLogin()
	{
		AndroidJavaClass naverId = new AndroidJavaClass(NAVERID_CLASS);
		return naverId.CallStatic<bool>("isLogin");
	}

	public void getProfile()
	{
		AndroidJavaClass naverId = new AndroidJavaClass(NAVERID_CLASS);
		naverId.CallStatic("getProfile");
	}
}
