/*
 * Confirmation dialog for quitting the app. Start takes the prompt from TextManager outside the
 * login scene, or from LoginUI's texts on it, and gives this popup touch priority until it is
 * destroyed. ClickYes fires a disconnect request and schedules Logout one second later, which
 * disposes the request and quits the application.
 */
using UnityEngine;

public class ExitPopup : Popup_Base
{
    private NetComponent_Disconnect m_Dis;
    private UILabel m_label;

    #region monobehaviour
    void Awake()
    {
        m_label = GetComponentInChildren<UILabel>();
        // A sorting order of 4 draws this panel above panels with a lower order.
        GetComponent<UIPanel>().sortingOrder = 4;
    }
    void Start()
    {
        if (SceneManager.Inst != null && SceneManager.NowScene != SCENE.LOGIN)
        {
            m_label.text = TextManager.Inst.GetText(TextEnum.Popup_ExitGame);
        }
        else
        {
            LoginUI loginui = FindObjectOfType<LoginUI >();
            if (loginui != null)
            {
                m_label.text = loginui.m_LoginText.GetText(LoginTextEnum.Exit);
            }
        }
        EventHub.Inst.OnClosePopup += ClickNo;
        TouchCtrl.setPriorityTouchUI(true);
    }
    void Update()
    {
        // This runs every frame so the dialog moves back to the top layer if other UI takes it
        // later.
        CustomFunction.ChangeTopLayer(gameObject);
    }
    void OnDestroy()
    {
        TouchCtrl.setPriorityTouchUI(false);
        EventHub.Inst.OnClosePopup -= ClickNo;
    }
    public void ClickYes()
    {
        m_Dis = new NetComponent_Disconnect();
        // Logout is invoked by name after one second whatever the disconnect does, so m_Dis is
        // assigned first.
        Invoke("Logout", 1f);
        m_Dis.OnEvent();
    }
    #endregion
    #region function
    public void ClickNo()
    {
        UIManager.Inst.Close_Exit();
    }
    private void TimeCheck()
    {
        Logout();
    }

    private void Logout()
    {
        m_Dis.Dispose();
        Application.Quit();
    }
    #endregion
}
