using UnityEngine;
using System.Text;

/// <summary>
/// The fam window: the player's fam with its members, the players asking to join (for its master)
/// and its board. A name typed founds a fam, asks to join one, or (the master) takes in one who
/// asked; the player may leave, and writes on the board.
/// </summary>
public class FamWindow : Popup_Base
{
    public UILabel m_FamNameLabel;
    public UILabel m_MemberLabel;
    public UILabel m_WaitingLabel;
    public UITextList m_BoardList;
    public UIInput m_NameInput;
    public UIInput m_BoardInput;
    public UIButton m_CreateButton;
    public UIButton m_JoinButton;
    public UIButton m_AcceptButton;
    public UIButton m_LeaveButton;
    public UIButton m_WriteButton;
    public UIButton m_CloseButton;

    void Awake()
    {
        m_CreateButton.onClick.Add(new EventDelegate(() => FamManager.Inst.CreateFam(m_NameInput.value)));
        m_JoinButton.onClick.Add(new EventDelegate(() => FamManager.Inst.AskToJoin(m_NameInput.value)));
        m_AcceptButton.onClick.Add(new EventDelegate(() => FamManager.Inst.AcceptJoin(m_NameInput.value)));
        m_LeaveButton.onClick.Add(new EventDelegate(FamManager.Inst.LeaveFam));
        m_WriteButton.onClick.Add(new EventDelegate(Write));
        m_CloseButton.onClick.Add(new EventDelegate(Close));
        EventHub.Inst.OnFamButtonUpdate += Reload;
        EventHub.Inst.OnSystemMessage += SystemMessage;
        EventHub.Inst.OnAddFamMessage += AddMessage;
        EventHub.Inst.OnFamEventInfo += ShowEvent;
        EventHub.Inst.OnFamEventOpen += OpenEventTap;
        EventHub.Inst.OnFamEventCalculate += OpenEventTap;
    }
    void Start()
    {
        // The information tab shows the fam last asked for until the player's own is in (a window opened without a fam
        // has none yet, and the tab's buttons follow every fam change).
        GetComponentInChildren<FamInfoTap>(true).SetFamInfo(FamManager.Inst.m_FamInfo);
        Reload();
    }
    void OnDestroy()
    {
        if (EventHub.Inst == null)
            return;
        EventHub.Inst.OnFamButtonUpdate -= Reload;
        EventHub.Inst.OnSystemMessage -= SystemMessage;
        EventHub.Inst.OnAddFamMessage -= AddMessage;
        EventHub.Inst.OnFamEventInfo -= ShowEvent;
        EventHub.Inst.OnFamEventOpen -= OpenEventTap;
        EventHub.Inst.OnFamEventCalculate -= OpenEventTap;
        // A fam visited by a player without one (nor asked to join) is no longer shown once its window closes.
        if (!PlayerInfo.Inst.IsFam && FamManager.Inst.m_FamInfo.FamName != PlayerInfo.Inst.FamName)
            FamManager.Inst.m_FamInfo = new FamInfo();
    }

    /// <summary> Asks for the player's fam, then its information, members and board. </summary>
    private void Reload()
    {
        StartCoroutine(Co_Reload());
    }
    private System.Collections.IEnumerator Co_Reload()
    {
        FamManager.Inst.UpdatePlayerFam();
        while (FamManager.Inst.m_isNowUpdating)
            yield return null;
        m_BoardList.Clear();
        if (PlayerInfo.Inst.IsFam)
        {
            FamManager.Inst.OpenFamWindow(PlayerInfo.Inst.FamName, null);
            yield return null;
            while (FamManager.Inst.m_isNowUpdating)
                yield return null;
        }
        Show();
    }

    private void Show()
    {
        FamInfo info = FamManager.Inst.m_FamInfo;
        bool own = PlayerInfo.Inst.IsFam && info.FamName == PlayerInfo.Inst.FamName;
        // The fam shown heads the window (a visited one too); one asking to join sees its name, with no members, until taken in.
        m_FamNameLabel.text = info.FamName;
        StringBuilder members = new StringBuilder();
        StringBuilder waiting = new StringBuilder();
        if (own)
        {
            foreach (FamMemberInfo member in info.MemberList)
                members.AppendLine(member.Grade == FamGrade.MASTER ? string.Format("{0} ({1})", member.NickName, FamGrade.MASTER) : member.NickName);
            foreach (WaitingUserInfo user in info.WaitingUser)
                waiting.AppendLine(user.NickName);
        }
        m_MemberLabel.text = members.ToString().TrimEnd();
        m_WaitingLabel.text = waiting.ToString().TrimEnd();
    }

    private void SystemMessage(string _msg)
    {
        m_BoardList.Add(_msg);
        Reload();
    }
    private void AddMessage(FamMessage _message)
    {
        m_BoardList.Add(string.Format("{0}: {1}", _message.Writer_Name, _message.Message));
    }

    private void Write()
    {
        string text = m_BoardInput.value;
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            return;
        if (TextManager.Inst.CheckFiltering(text))
        {
            UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
            return;
        }
        FamManager.Inst.WriteBoard(text);
        m_BoardInput.value = string.Empty;
    }

    /// <summary> The master's introduction and notice, as typed in the information tab and on the board. </summary>
    public void ChangeIntroduction(string _text)
    {
        FamManager.Inst.ChangeIntroduction(_text);
    }
    public void ChangeNotice(string _text)
    {
        FamManager.Inst.ChangeNotice(_text);
    }

    /// <summary> The event tab: the fam's event is asked for (again when one is opened or settled), and shown (FamEventTap) when it is in. </summary>
    public void OpenEventTap()
    {
        if (!PlayerInfo.Inst.IsFam)
            return;
        FamManager.Inst.EventInfo();
    }
    private void ShowEvent(FamEventInfoData _info)
    {
        FamEventTap tap = GetComponentInChildren<FamEventTap>(true);
        NGUITools.SetActive(tap.gameObject, true);
        tap.Setting();
        tap.Show();
    }

    public void Close()
    {
        UIManager.Inst.PopupClose(UITYPE.FAM_WINDOW);
    }
}
