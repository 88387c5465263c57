using UnityEngine;

/// <summary>
/// The waiting room's menu bar: team buttons, the hide-UI button that clears the screen for a
/// look at the room (the joystick and shortcuts move above it), and leaving the room.
/// </summary>
public class MenuBar_Waitingroom : MenuBar_Base
{
    public GameObject m_HideRoot;
    public UIButton m_HideButton;
    public UIButton m_TeamAButton;
    public UIButton m_TeamBButton;
    public UIButton m_TeamCButton;

    private bool m_isHide;
    private bool m_isLeaving;

    protected override void Awake()
    {
        base.Awake();
        m_HideButton.onClick.Add(new EventDelegate(HideUI));
        m_TeamAButton.onClick.Add(new EventDelegate(SelectTeamA));
        m_TeamBButton.onClick.Add(new EventDelegate(SelectTeamB));
        m_TeamCButton.onClick.Add(new EventDelegate(SelectTeamC));
    }

    /// <summary> True while the bar is hidden to show the room. </summary>
    public bool GetHideUI()
    {
        return m_isHide;
    }
    /// <summary> Hides the bar and windows; the joystick and shortcuts stay, above them. </summary>
    public void HideUI()
    {
        if (m_isHide)
            return;
        m_isHide = true;
        m_HideRoot.SetActive(false);
        if (UIRestore.inst != null)
            UIRestore.inst.RestoreUI(false);
    }
    /// <summary> Shows the bar again after HideUI. </summary>
    public void RestoreUI()
    {
        if (!m_isHide)
            return;
        m_isHide = false;
        m_HideRoot.SetActive(true);
        if (UIRestore.inst != null)
            UIRestore.inst.RestoreUI(true);
    }

    public void SelectTeamA()
    {
        Waitingroom_State.Inst.ChangeTeam(TEAM.TEAM_A);
    }
    public void SelectTeamB()
    {
        Waitingroom_State.Inst.ChangeTeam(TEAM.TEAM_B);
    }
    public void SelectTeamC()
    {
        Waitingroom_State.Inst.ChangeTeam(TEAM.TEAM_C);
    }

    /// <summary> Closes a full-size slide menu; with none open, leaves the room for the lobby. </summary>
    public override void ExitButton()
    {
        if (UIManager.Inst.FullSizeMenu)
        {
            UIManager.Inst.CloseSlideMenu();
            return;
        }
        if (m_isLeaving)
            return;
        m_isLeaving = true;
        UIManager.Inst.CloseSlideMenu();
        NetScenario_WaitingroomToLobby leave = gameObject.AddComponent<NetScenario_WaitingroomToLobby>();
        leave.FailureCallbackResult += LeaveFailure;
        leave.Leave();
    }

    private void LeaveFailure(int _result)
    {
        m_isLeaving = false;
        UIManager.Inst.Popup_Message(TextEnum.Popup_Room_Error_ExitRoom);
    }
}
