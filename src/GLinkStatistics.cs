/*
 * Reports new-user and payment events through IGLinkStatistics. GLinkStatistics holds the currency
 * and market strings that callers pass in, plus a lazily cached shared instance that is always the
 * Android implementation. The Android class forwards each call to static Java methods, while the
 * iOS class does nothing.
 */
using System;
using AOT;
using UnityEngine;

public class GLinkStatistics {
	public const string kCurrencyNone = "NONE";
	public const string kCurrencyWon = "WON";
	public const string kCurrencyDollar = "DOLLAR";
	public const string kMarketNone = "NONE";
	public const string kMarketOne = "ONE";
	public const string kMarketGoogle = "GOOGLE";
	public const string kMarketApple = "APPLE";

	static IGLinkStatistics glinkStatistics = null;

	public static IGLinkStatistics sharedInstance() {
		if(glinkStatistics == null) {
			glinkStatistics = new GLinkStatisticsAndroid();
		}
		return glinkStatistics;
	}
}

public class GLinkStatisticsiOS : IGLinkStatistics
{
    public void sendNewUser(String gameUserId, String market)
    {
    }

    public void sendPayUser(String gameUserId, double pay, String productCode, String currency, String market)
    {
    }
}

public class GLinkStatisticsAndroid : IGLinkStatistics
{
    public void sendNewUser(String gameUserId, String market)
    {
    	// A new Java class handle is created on every call. Arguments pass through unchanged, and
    	// pay crosses as a double.
    	AndroidJavaClass glink = new AndroidJavaClass( "com.naver.glink.android.sdk.Statistics" );
		glink.CallStatic( "sendNewUser", gameUserId, market);
    }

    public void sendPayUser(String gameUserId, double pay, String productCode, String currency, String market)
    {
    	AndroidJavaClass glink = new AndroidJavaClass( "com.naver.glink.android.sdk.Statistics" );
		glink.CallStatic( "sendPayUser", gameUserId, pay, productCode, currency, market);
    }
}
