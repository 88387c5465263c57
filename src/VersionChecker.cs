/*
 * Downloads a text update file before login and shows a warning when the server is in checkup,
 * unless this device is listed as exempt. VersionCheck loads two messages from LoginText, stores
 * the completion action and starts ServerCheck. ServerCheck picks a URL from the bundle code or a
 * saved asset server setting, waits for the download, handles errors, parses the lines and then
 * calls the completion action.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;


public class VersionChecker : Singleton<VersionChecker>
{

    /// <summary>
    /// Set true after a finished parse and false after a failed connection.
    /// </summary>
    bool isServerCheck = false;

    Action actVersionCheckComplet;

    LoginText textTable;

    string NETWORK_SLOWNESS_MESSAGE = string.Empty;
    string NOW_SERVERCHECK_MESSAGE = string.Empty;

    public void VersionCheck(Action versionCehckComplet)
    {
        textTable = gameObject.AddComponent<LoginText>();
        textTable.Init();
        NETWORK_SLOWNESS_MESSAGE = textTable.GetText(LoginTextEnum.Network_Slowness);
        NOW_SERVERCHECK_MESSAGE = textTable.GetText(LoginTextEnum.Now_ServerCheck);

        actVersionCheckComplet = versionCehckComplet;
        StartCoroutine(ServerCheck());
    }

    IEnumerator ServerCheck()
    {
        string updateurl;
        if (Version.NowBundleCode == 10000)
        {
            updateurl = "http://203.0.113.10/updateinfo.txt";
        }
        else
        {
            updateurl = "https://updates.example/updateinfo.txt";
        }
        // A setting points the update information at the asset server of this machine.
        if (PlayerPrefs.HasKey(Server.AssetURLKey)) updateurl = Server.Inst.AssetURL + "/updateinfo.txt";
        WWW www = new WWW(updateurl);     // 서버에서 작성한 text 파일을 긁어온다.
        while (!www.isDone)     // 다운로드가 완료될 때 까지 기다려준다.
            yield return null;

        if (www.error != null)  //www오류가 났을 때 
        {
            // Timeout and connection errors show an OK popup whose confirmation quits the app.
            // Other errors show the server-check warning and stop without calling the completion
            // action.
            if (www.error.ToLower().Contains("timed out") || www.error.ToLower().Contains("connectexception"))
            {
                UIManager.Inst.Popup_OK(NETWORK_SLOWNESS_MESSAGE, 0, 150, null);
                EventHub.Inst.OnSquence_PopupOK += Inst_OnSquence_PopupOK;
                TouchCtrl.setTouchUI(true);
            }
            else
            {
                ConnectFailedPopup();
                isServerCheck = false;
                yield break;
            }
        }

        bool isNotice = false;
        bool isCheckup = false;
        bool isDevice = false;
        // Lines are split on '\r' and read as key=value. Server_Checkup=true turns on checkup, and
        // lines after a Super_Devices_Android key up to "=END;" are device ids. A Notice key
        // starts the notice, and every later line is appended with its '\n' widened to CRLF.
        string[] updateInfo = www.text.Split('\r');
        List<string> superDevicesAndroid = new List<string>();
        StringBuilder notice = new StringBuilder();
        foreach (string s in updateInfo)
        {
            string[] line = s.Split('=');
            if (line[0].Contains("Server_Checkup") && line[1].ToLower() == "true")
            {
                isCheckup = true;
            }
            if (line[0].Contains("Super_Devices_Android"))
            {
                isDevice = true;
            }
            else if (isDevice)
            {
                // Each piece after the first still begins with the '\n' that followed the '\r', so
                // that is stripped before comparing.
                if (s.Replace("\n", string.Empty) == "=END;")
                    isDevice = false;
                else
                    superDevicesAndroid.Add(s.Replace("\n", string.Empty));
            }
            if (line.Length > 1 && line[0].Contains("Notice"))
            {
                notice.Append(line[1]);
                isNotice = true;
            }
            else if (isNotice)
            {
                notice.Append(s.Replace("\n", "\r\n"));
            }
        }
        // Exempt devices are matched by exact UDID string.
        if (isCheckup && !superDevicesAndroid.Contains(PlayerInfo.Inst.m_DeviceUDID))
        {
            GameObject loginwarningwindow = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/LoginWarningWindow"));
            Transform loginwarningwindowTransform = loginwarningwindow.transform;
            loginwarningwindowTransform.parent = NGUITools.GetRoot(gameObject).transform;
            loginwarningwindowTransform.localScale = Vector3.one;
            loginwarningwindowTransform.localPosition = Vector3.zero;

            LoginWarningWindow logwarningwin = loginwarningwindow.GetComponent<LoginWarningWindow>();

            logwarningwin.SetText(notice.ToString());
        }
        www.Dispose();

        isServerCheck = true;
        // Runs even when the checkup warning was shown.
        actVersionCheckComplet();

        yield return null;
    }

    void ConnectFailedPopup()
    {
       
        GameObject loginwarningwindow = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/LoginWarningWindow"));
        Transform trans = loginwarningwindow.transform;
        trans.parent = GameObject.FindObjectOfType<UIRoot>().transform;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;

        LoginWarningWindow warnningWin = loginwarningwindow.GetComponent<LoginWarningWindow>();

        warnningWin.SetText(NOW_SERVERCHECK_MESSAGE);
        warnningWin.Init(0);

        TouchCtrl.setTouchUI(true);
    }

    void Inst_OnSquence_PopupOK()
    {
        // Unsubscribes before quitting so later OK popups don't trigger this handler.
        EventHub.Inst.OnSquence_PopupOK -= Inst_OnSquence_PopupOK;
        Application.Quit();
    }

}
