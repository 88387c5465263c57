/*
 * Forwards widget settings and start calls to the community SDK's static Java methods through
 * Unity's Android bridge, creating the Java class anew on each call. startWidget and executeHome
 * also pass the current Unity activity. AndroidJavaClass works only in an Android player.
 */
using UnityEngine;

/// <summary>
/// The Naver community widget on Android, through the SDK's Java class.
/// </summary>
public class GLinkAndroid : IGLink
{
	private const string GLINK_CLASS = "com.naver.glink.android.sdk.Glink";

	private static AndroidJavaObject CurrentActivity()
	{
		// The running activity is read from UnityPlayer's static currentActivity field on every
		// call.
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return player.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void setShowWidgetWhenUnloadSDK(bool _isShow)
	{
		AndroidJavaClass glink = new AndroidJavaClass(GLINK_CLASS);
		glink.CallStatic("showWidgetWhenUnloadSdk", _isShow);
	}

	public void setUseWidgetVideoRecord(bool _isUse)
	{
		AndroidJavaClass glink = new AndroidJavaClass(GLINK_CLASS);
		glink.CallStatic("setUseVideoRecord", _isUse);
	}

	public void setUseWidgetScreenShot(bool _isUse)
	{
		AndroidJavaClass glink = new AndroidJavaClass(GLINK_CLASS);
		glink.CallStatic("setUseScreenshot", _isUse);
	}

	public void startWidget()
	{
		AndroidJavaClass glink = new AndroidJavaClass(GLINK_CLASS);
		glink.CallStatic("startWidget", CurrentActivity());
	}

	public void executeHome()
	{
		AndroidJavaClass glink = new AndroidJavaClass(GLINK_CLASS);
		glink.CallStatic("startHome", CurrentActivity());
	}
}
