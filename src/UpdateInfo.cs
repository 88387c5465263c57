/*
 * Holds server update data and a lazily created checker that fetches it and decides whether the
 * client may continue. CheckInfo stores a callback and a connection result, then has
 * NetComponent_Updateinfo fetch. The data comes back in UpdateInfo, which runs Co_CheckUpdateInfo.
 * The callback gets false for an inspection at login or an older bundle, and true once the
 * resource version is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UpdateInfo {
    public UInt32 BundleNumber;
    public string ResourcesVersion;
    public string Notice;
    public bool IsInspection;
}

public class UpdateInfoChecker : MonoBehaviour {

    static UpdateInfoChecker m_instance;

    /// <summary>
    /// First access creates a GameObject carrying this component and builds its net component.
    /// </summary>
    public static UpdateInfoChecker Inst
    {
        get
        {
            if (m_instance == null)
            {
                GameObject obj = new GameObject("Updateinfo");

                m_instance = obj.AddComponent<UpdateInfoChecker>();
                m_instance.Init();
            }

            return m_instance;
        }
    }

    NetComponent_Updateinfo m_NetComponent;

    void OnDestroy()
    {
        if (m_NetComponent != null)
        {
            m_NetComponent.Dispose();
        }
    }

    void Init()
    {
        m_NetComponent = new NetComponent_Updateinfo();
    }

    public bool m_isChecking = false;
    
    Action<bool> Method;
    /// <summary>
    /// Compared with ConnectionError.ServerInspection; each CheckInfo call replaces the default.
    /// </summary>
    int ConnectResult = 1;
    public void CheckInfo(Action<bool> method, int _result)
    {
        m_isChecking = true;
        Method = method;
        ConnectResult = _result;
        m_NetComponent.SetMethod(UpdateInfo);
        m_NetComponent.OnEvent();
    }

    void UpdateInfo(UpdateInfo _info)
    {
        StartCoroutine(Co_CheckUpdateInfo(_info));
    }


    public IEnumerator Co_CheckUpdateInfo(UpdateInfo _updateInfo)
    {
        // Inspection applies only when both the connection result and the server data report it.
        // At login a warning shows the notice; elsewhere the game returns to the logo.
        if (ConnectResult == (int)ConnectionError.ServerInspection && _updateInfo.IsInspection)
        {
            if (SceneManager.NowScene == SCENE.LOGIN)
            {
                GameObject loginwarningwindow = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/LoginWarningWindow"));
                Transform loginwarningwindowTransform = loginwarningwindow.transform;
                GameObject uiroot = GameObject.Find("UI Root");
                loginwarningwindowTransform.parent = uiroot.transform;
                loginwarningwindowTransform.localScale = Vector3.one;
                loginwarningwindowTransform.localPosition = Vector3.zero;

                LoginWarningWindow logwarningwin = loginwarningwindow.GetComponent<LoginWarningWindow>();

                logwarningwin.SetText(_updateInfo.Notice);
                logwarningwin.Init(0);
                Method(false);
                Method = null;
                yield break;
            }
            else
            {
                CustomFunction.GotoLogo();
            }
        }

        // Example: installed code 100 against server 101 calls GotoMaket at login, or returns to
        // the logo elsewhere.
        if (Version.NowBundleCode < _updateInfo.BundleNumber)
        {
            if (SceneManager.NowScene == SCENE.LOGIN)
            {
                LoginUI loginUI = GameObject.FindObjectOfType<LoginUI>();
                loginUI.GotoMaket();
            }
            else
            {
                CustomFunction.GotoLogo();
            }
            Method(false);
            Method = null;
            yield break;
        }


        PlayerPrefs.SetString("DownloadVersion", _updateInfo.ResourcesVersion);

        // The callback is cleared after each use, so it runs once per check.
        Method(true);
        Method = null;
    }
}
