using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The login window. Init checks the version, downloads the bundles and tables (showing progress
/// on the label and bar), asks once for the terms, then offers the sign-in buttons; signing in
/// connects to the login server, checks the update information and goes to server selection.
/// </summary>
public class LoginUI : MonoBehaviour
{
    private const string CONTRACT_KEY = "ContractConfirm";
    private const string GUEST_KEY = "GuestUDID";
    private const float LOGIN_WAIT_TIME = 30f;

    public LoginText m_LoginText;
    public UILabel m_Label;
    public UILabel m_CountLabel;
    public UIProgressBar m_ProgressBar;
    public UIProgressBar m_TotalBar;
    public GameObject m_LoginButtons;
    public UIButton m_GuestButton;
    public UIButton m_FacebookButton;
    public ContractPopup m_Contract;

    private int m_TotalCount;
    private bool m_isContract;
    private bool m_isLogin;
    private bool m_isConnected;

    #region monobehaviour
    void Awake()
    {
        // The login texts sit on the window itself (the scene controller reads them there) and must
        // be read before the scene controller's first label.
        m_LoginText = GetComponent<LoginText>();
        if (m_LoginText == null)
            m_LoginText = gameObject.AddComponent<LoginText>();
        m_LoginText.Init();

        m_GuestButton.onClick.Add(new EventDelegate(GuestLogin));
        m_FacebookButton.onClick.Add(new EventDelegate(FacebookLogin));
        ShowLoginButtons(false);
        m_Contract.gameObject.SetActive(false);
        EventHub.Inst.OnLoginPlatform += LoginPlatform;
    }
    void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnLoginPlatform -= LoginPlatform;
    }
    #endregion

    #region function
    /// <summary> Runs once the master server answered: version, bundles and tables, then the sign-in buttons. </summary>
    public void Init()
    {
        StartCoroutine(Co_Init());
    }

    private IEnumerator Co_Init()
    {
        TouchCtrl.setTouchUI(false);

        bool versionChecked = false;
        VersionChecker.Inst.VersionCheck(() => versionChecked = true);
        while (!versionChecked)
            yield return null;

        yield return StartCoroutine(Singleton<BundleLoader>.Inst.InitBundleLoader());

        if (TableManager.Inst == null)
        {
            GameObject table = new GameObject("TableManager");
            DontDestroyOnLoad(table);
            table.AddComponent<TableManager>();
        }
        TableManager.Inst.SetTableManagerData();
        TableManager.Inst.ReadUpdateTable(false);
        while (TableManager.Inst.Updating)
            yield return null;

        // The sound manager keeps the song tables, so it is made once they are in (again after a restart of the first scene).
        if (SoundManager.Inst == null)
        {
            GameObject sound = new GameObject("SoundManager");
            sound.AddComponent<SoundManager>();
        }

        SetLabel(string.Empty, 1f);
        TouchCtrl.setTouchUI(true);

        m_isContract = PlayerPrefs.GetInt(CONTRACT_KEY, 0) == 1;
        if (!m_isContract)
        {
            m_Contract.m_Login = this;
            m_Contract.gameObject.SetActive(true);
            while (!m_isContract)
                yield return null;
        }

        ShowLoginButtons(true);
    }

    /// <summary> The sign-in buttons are offered only once the tables are in and no login is under way. </summary>
    private void ShowLoginButtons(bool _show)
    {
        m_LoginButtons.SetActive(_show);
        m_GuestButton.gameObject.SetActive(_show);
        m_FacebookButton.gameObject.SetActive(_show);
    }
    /// <summary> The progress message of the current step. </summary>
    public void SetLabel(string _text)
    {
        m_Label.text = _text;
    }
    /// <summary> The progress message and how far the current step is (0 to 1). </summary>
    public void SetLabel(string _text, float _progress)
    {
        m_Label.text = _text;
        m_ProgressBar.value = Mathf.Clamp01(_progress);
    }
    /// <summary> Number of bundles the download will fetch. </summary>
    public void SetTotalCount(int _count)
    {
        m_TotalCount = _count;
        m_CountLabel.text = string.Format("0 / {0}", m_TotalCount);
    }
    /// <summary> Share of the whole download done (0 to 1). </summary>
    public void Down(float _totalProgress)
    {
        float value = Mathf.Clamp01(_totalProgress);
        m_TotalBar.value = value;
        m_CountLabel.text = string.Format("{0} / {1}", Mathf.RoundToInt(value * m_TotalCount), m_TotalCount);
    }
    /// <summary> Both terms were accepted in the contract popup. </summary>
    public void ConfirmContract()
    {
        PlayerPrefs.SetInt(CONTRACT_KEY, 1);
        PlayerPrefs.Save();
        m_Contract.gameObject.SetActive(false);
        m_isContract = true;
    }
    /// <summary> The app is older than the server asks for: opens the store page. </summary>
    public void GotoMaket()
    {
        Application.OpenURL(m_LoginText.GetText(LoginTextEnum.MarKet_Genius));
    }

    /// <summary> Signs in as a guest, under an id kept on this device. </summary>
    public void GuestLogin()
    {
        if (m_isLogin)
            return;
        string udid = PlayerPrefs.GetString(GUEST_KEY, string.Empty);
        if (string.IsNullOrEmpty(udid))
        {
            udid = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(GUEST_KEY, udid);
            PlayerPrefs.Save();
        }
        PlayerInfo.Inst.m_UDID = udid;
        PlayerInfo.Inst.m_Email = string.Empty;
        PlayerInfo.Inst.m_UniqueStr = udid;
        PlayerInfo.Inst.m_LoginPlatform = "Guest";
        PlayerInfo.Inst.LoginType = LOGIN_TYPE.GUEST;
        PlayerPrefs.SetInt("LoginType", (int)LOGIN_TYPE.GUEST);
        if (string.IsNullOrEmpty(PlayerInfo.Inst.m_DeviceUDID))
            PlayerInfo.Inst.m_DeviceUDID = udid;
        StartCoroutine(Co_Login());
    }
    /// <summary> Signs in through Facebook; the login goes on only when Facebook reports signed in. </summary>
    public void FacebookLogin()
    {
        if (m_isLogin)
            return;
        Singleton<FacebookLogin>.Inst.FBlogin();
    }

    /// <summary> Facebook's answer: signed in goes on to the login server; otherwise the game's message. </summary>
    private void LoginPlatform(bool _isSuccess)
    {
        if (!_isSuccess)
        {
            PlayerInfo.Inst.LoginType = LOGIN_TYPE.FAIL;
            UIManager.Inst.Popup_Message(TextEnum.Login_Error01);
            return;
        }
        PlayerInfo.Inst.m_LoginPlatform = "Facebook";
        PlayerInfo.Inst.LoginType = LOGIN_TYPE.FACEBOOK;
        PlayerPrefs.SetInt("LoginType", (int)LOGIN_TYPE.FACEBOOK);
        StartCoroutine(Co_Login());
    }

    private IEnumerator Co_Login()
    {
        m_isLogin = true;
        m_isConnected = false;
        ShowLoginButtons(false);
        SetLabel(m_LoginText.GetText(LoginTextEnum.MasterServer_Process));

        GameObject obj = new GameObject(typeof(NetScenario_ConnectLoginServer).ToString());
        NetScenario_ConnectLoginServer login = obj.AddComponent<NetScenario_ConnectLoginServer>();
        login.SuccessCallback += LoginSuccess;
        login.FailureCallbackResult += LoginFailure;
        login.ServerConnect();

        float wait = LOGIN_WAIT_TIME;
        while (m_isLogin && !m_isConnected)
        {
            wait -= Time.deltaTime;
            if (wait < 0)
            {
                LoginFailure(0);
                break;
            }
            yield return null;
        }
        Destroy(obj);
    }

    private void LoginSuccess()
    {
        m_isConnected = true;
        UpdateInfoChecker.Inst.CheckInfo(CheckUpdateInfo, 1);
    }

    private void LoginFailure(int _result)
    {
        // The update check still runs for result 11 (server under inspection) to show its notice.
        if (_result == 11)
        {
            m_isConnected = true;
            UpdateInfoChecker.Inst.CheckInfo(CheckUpdateInfo, _result);
            return;
        }
        m_isLogin = false;
        ShowLoginButtons(true);
        SetLabel(m_LoginText.GetText(LoginTextEnum.Now_ServerCheck));
    }

    private void CheckUpdateInfo(bool _isSuccess)
    {
        if (_isSuccess)
        {
            SceneManager.Inst.LoadScene(SCENE.SERVER_SELECT, false);
        }
        else
        {
            m_isLogin = false;
            ShowLoginButtons(true);
        }
    }
    #endregion
}
