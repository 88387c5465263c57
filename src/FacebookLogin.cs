/*
 * Runs a Facebook sign-in. Initialize sets up the SDK if it is not ready, then fetches the profile
 * of a user who is already logged in, or asks for a login with public_profile and email read
 * permissions. After a successful login, a Graph call to /me fills the player's unique id and
 * email, and EventHub.LoginPlatform reports true. A failed login or an unusable profile reports
 * false. Game time is frozen while the SDK reports the game as hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookLogin : Singleton<FacebookLogin>
{

    // 로그인 결과 텍스트들 
    public GameObject UIFBIsLoggedIn;
    public GameObject UIFBNotLoggedIn;

    private Dictionary<string, string> temp = new Dictionary<string, string>();

    public void Initialize()
    {
        if (!FB.IsInitialized)
        {
            // FB.Init calls SetInit once the SDK is ready and calls OnHideUnity whenever the
            // game's visibility changes.
            FB.Init(SetInit, OnHideUnity);
        }
        else
        {
            SetInit();
        }
    }

    private void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            FetchFBProfile();
        }
        else
        {
            FBlogin();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // A timeScale of 0 stops scaled-time updates while the game is hidden, and 1 restores
        // normal speed.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void FBlogin()
    {
        var perms = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    public void FBlogout()
    {
    }

    private void AuthCallback(ILoginResult result)
    {
        string res;

        // A null result returns here without calling EventHub.LoginPlatform, so neither success
        // nor failure is reported.
        if (result == null)
        {
            res = "Null Response\n";
            return;
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            res = "Error Response:\n" + result.Error;
        }
        else if (result.Cancelled)
        {
            res = "Cancelled Response:\n" + result.RawResult;
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            res = "Success Response:\n" + result.RawResult;
        }
        else
        {
            res = "Empty Response\n";
        }

        // Success depends only on FB.IsLoggedIn, not on which response branch above matched.
        if (FB.IsLoggedIn)
        {
            DEBUG.Log("로그인 성공");
            FetchFBProfile();

        }
        else
        {
            DEBUG.Log("로그인 실패");
            EventHub.LoginPlatform(false);
        }
    }

    void FetchFBProfile()
    {
        // FetchProfileCallback needs "id" in the response and treats a response without it as a
        // failed login.
        FB.API("/me?fields=first_name,last_name,email", HttpMethod.GET, FetchProfileCallback, temp);
    }

    /// <summary>
    /// Casts ResultDictionary to a dictionary; a failed or empty Graph response, or one without "id",
    /// raises a failed login. A missing email is recorded as the literal "Facebook".
    /// </summary>
    void FetchProfileCallback(IGraphResult result)
    {
        Dictionary<string, object> resultDic = result.ResultDictionary as Dictionary<string, object>;
        if (resultDic == null || !resultDic.ContainsKey("id"))
        {
            EventHub.LoginPlatform(false);
            return;
        }

        // The Facebook user id is stored as PlayerInfo's unique string.
        PlayerInfo.Inst.m_UniqueStr = resultDic["id"].ToString();

        if (resultDic.ContainsKey("email") == true)
        {
            PlayerInfo.Inst.m_Email = resultDic["email"].ToString();
        }
        else
        {
            PlayerInfo.Inst.m_Email = "Facebook";
        }
        EventHub.LoginPlatform(true);
    }
}
