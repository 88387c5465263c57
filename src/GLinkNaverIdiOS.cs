/*
 * Implements IGLinkNaverId with empty bodies, so every call does nothing and isLogin always
 * returns false. The two static callbacks are marked so native code can invoke them under AOT, and
 * they do nothing either.
 */
using System;
using AOT;
using UnityEngine;

public class GLinkNaverIdiOS : IGLinkNaverId
{
    delegate void NaverIdLoginDelelgate();

	[MonoPInvokeCallback(typeof(NaverIdLoginDelelgate))]
	public static void _NaverIdLoginCallback() {
	}
	
	delegate void NaverIdGetProfileDelegate(String result);
	
	[MonoPInvokeCallback(typeof(NaverIdGetProfileDelegate))]
	public static void _NaverIdGetProfileCallback(String result) {
	}

 	public void init(String clientId, String clientSecret) {
	}

    public void login()
    {
    }

	public void logout()
	{
	}

	public bool isLogin()
	{
		bool result = false;
		return result;
	}


    public void getProfile()
    {
    }
}
