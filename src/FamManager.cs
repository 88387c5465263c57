using UnityEngine;
using System.Collections;

/// <summary>
/// The player's fam (guild): its information and event, the fam window, the fam board and the
/// fam's inventory and profile, through NetComponent_Fam and NetComponent_FamBoard.
/// </summary>
public class FamManager : MonoBehaviour
{
    public static FamManager Inst;

    /// <summary> The fam shown or joined; filled by NetComponent_Fam's answers. </summary>
    public FamInfo m_FamInfo = new FamInfo();
    /// <summary> The fam's current event (EventHub.FamEventInfo). </summary>
    public FamEventInfoData m_FamEventInfo;
    /// <summary> True while an UpdatePlayerFam request waits for its answer. </summary>
    [HideInInspector]
    public bool m_isNowUpdating;
    /// <summary> Oldest board message read so far; older ones are read from there. </summary>
    [HideInInspector]
    public ulong LastMessageUID;

    private NetComponent_Fam m_Net;
    private NetComponent_FamBoard m_Board;
    private int m_DefuseRemain;
    private string m_VisitedFam;

    void Awake()
    {
        Inst = this;
        m_Net = new NetComponent_Fam();
        m_Board = new NetComponent_FamBoard();
    }
    void Start()
    {
        EventHub.Inst.OnFamEventInfo += SetEventInfo;
    }
    void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnFamEventInfo -= SetEventInfo;
        m_Net.Dispose();
        m_Board.Dispose();
        if (Inst == this)
            Inst = null;
    }

    private void SetEventInfo(FamEventInfoData _info)
    {
        m_FamEventInfo = _info;
    }

    #region fam information
    /// <summary> Asks which fam the player belongs to (PlayerInfo.IsFam, FamUID, FamName). </summary>
    public void UpdatePlayerFam()
    {
        Request(m_Net.ReqUserFamInfo);
    }
    /// <summary> Asks for the full information of the player's fam into m_FamInfo. </summary>
    public void UpdatePlayerFam_Detail()
    {
        string name = PlayerInfo.Inst.FamName;
        Request(() => m_Net.ReqFamInfo(name));
    }
    private void Request(System.Action _send)
    {
        m_isNowUpdating = true;
        EventComponent_SuccessOrFailure.Callback done = null;
        done = () =>
        {
            m_Net.SuccessCallback -= done;
            m_Net.FailureCallback -= done;
            m_isNowUpdating = false;
        };
        m_Net.SuccessCallback += done;
        m_Net.FailureCallback += done;
        _send();
    }
    /// <summary> Reloads the fam's profile items into the inventory. </summary>
    public IEnumerator RefreshFamInventory()
    {
        m_Net.ReqFamInventory();
        // An answer with items ends without a success call, so the wait also ends after a while.
        float wait = 5f;
        while (m_Net.m_isWaiting && wait > 0f)
        {
            wait -= Time.deltaTime;
            yield return null;
        }
    }
    /// <summary> Sets the fam's profile skin and background. </summary>
    public IEnumerator RefreshFamProfile(int _skin, int _background)
    {
        m_Net.ReqChangeFamProfile(_skin, _background);
        while (m_Net.m_isWaiting)
            yield return null;
        m_FamInfo.SkinID = _skin;
        m_FamInfo.BackgroundID = _background;
    }

    /// <summary> Opens the fam window on the fam named _famName (the one of _info, a player's card). </summary>
    public void OpenFamWindow(string _famName, CharacterInfomation _info)
    {
        if (string.IsNullOrEmpty(_famName))
            return;
        // The window a profile opened reloads its player's own fam as it starts: it stays on the fam visited.
        if (_info == null && m_VisitedFam != null)
            _famName = m_VisitedFam;
        m_VisitedFam = null;
        StartCoroutine(Co_OpenFamWindow(_famName, _info != null));
    }
    private IEnumerator Co_OpenFamWindow(string _famName, bool _fromCard)
    {
        Request(() => m_Net.ReqFamInfo(_famName));
        while (m_isNowUpdating)
            yield return null;
        if (m_FamInfo.FamName != _famName)
            yield break;

        if (UIManager.Inst.m_State != MenuState.NONE)
            UIManager.Inst.CloseSlideMenu();
        UIManager.Inst.m_State = MenuState.FAM;
        EventHub.FullSlideMenu(true);
        // From a player's profile no fam window is open: it is opened as the lobby's fam button does (not for the fam
        // window's own reload, whose window may have been closed meanwhile).
        if (_fromCard && FindObjectOfType<FamWindow>() == null)
        {
            m_VisitedFam = PlayerInfo.Inst.IsFam ? _famName : null;
            UIManager.Inst.PopupUI(UITYPE.FAM_WINDOW);
        }

        // The board is emptied (its notice hidden) before it shows this fam's notice and reads its messages again.
        FirstReadBoard();
        FamInfoTap info = FindObjectOfType<FamInfoTap>();
        if (info != null)
            info.SetFamInfo(m_FamInfo);
        FamBoard_UI board = FindObjectOfType<FamBoard_UI>();
        if (board != null)
            board.SetInfo(m_FamInfo);
    }

    /// <summary> The master changes the fam's introduction (its information tab) or notice (on top of its board). </summary>
    public void ChangeIntroduction(string _text)
    {
        m_Net.ChangeIntroduction(_text);
    }
    public void ChangeNotice(string _text)
    {
        m_Net.ChangeNotice(_text);
    }

    /// <summary> Breaking up the fam: every waiting user is refused first, then the fam is broken up. </summary>
    /// <summary> Founds a fam of the name; the player's fam is asked for again once it stands. </summary>
    public void CreateFam(string _famName)
    {
        if (string.IsNullOrEmpty(_famName) || PlayerInfo.Inst.IsFam)
            return;
        NetComponent_FamCreate create = new NetComponent_FamCreate();
        create.SetFamName(_famName);
        create.SuccessCallback = () => { create.Dispose(); EventHub.FamButtonUpdate(); };
        create.FailureCallback = () => { create.Dispose(); UIManager.Inst.Popup_Message(TextEnum.Fam_Error_CreatePopup_Unknown); };
        create.OnEvent();
    }
    /// <summary> Asks to join the fam of the name (its master answers). </summary>
    public void AskToJoin(string _famName)
    {
        if (string.IsNullOrEmpty(_famName) || PlayerInfo.Inst.IsFam)
            return;
        StartCoroutine(Co_AskToJoin(_famName));
    }
    private IEnumerator Co_AskToJoin(string _famName)
    {
        // An answer ends every request waiting, so the fam's information is asked once the window's own is in.
        while (m_isNowUpdating)
            yield return null;
        Request(() => m_Net.ReqFamInfo(_famName));
        while (m_isNowUpdating)
            yield return null;
        if (m_FamInfo.FamName == _famName)
            m_Net.JoinFam(m_FamInfo.FamUID);
    }
    /// <summary> The master takes in the player of the name who asked to join. </summary>
    public void AcceptJoin(string _nickName)
    {
        WaitingUserInfo user = m_FamInfo.WaitingUser.Find(w => w.NickName == _nickName);
        if (user != null)
            m_Net.AcceptJoin(user.UID);
    }
    public void LeaveFam()
    {
        if (PlayerInfo.Inst.IsFam)
            m_Net.Leave(PlayerInfo.Inst.m_UID);
    }

    public void BreakUp()
    {
        m_DefuseRemain = m_FamInfo.WaitingUser.Count;
        if (m_DefuseRemain == 0)
        {
            m_Net.ReqBreakUp();
            return;
        }
        for (int i = 0; i < m_FamInfo.WaitingUser.Count; i++)
            m_Net.DefuseJoin_BreakFam(m_FamInfo.WaitingUser[i].UID);
    }
    /// <summary> One refusal of the break-up answered; after the last the fam is broken up. </summary>
    public void DefuseCount()
    {
        m_DefuseRemain--;
        if (m_DefuseRemain == 0)
        {
            m_FamInfo.WaitingUser.Clear();
            m_Net.ReqBreakUp();
        }
    }
    #endregion

    #region board
    /// <summary> Reads the board again from the newest message. </summary>
    public void FirstReadBoard()
    {
        FamBoard_UI board = FindObjectOfType<FamBoard_UI>();
        if (board != null)
            board.RemoveAll();
        LastMessageUID = 0;
        m_Board.Read(m_FamInfo.FamUID);
    }
    /// <summary> Reads the messages older than the last one shown. </summary>
    public void ReadOldTalk()
    {
        m_Board.Read(m_FamInfo.FamUID, LastMessageUID);
    }
    public void WriteBoard(string _text)
    {
        m_Board.Wirte(_text, m_FamInfo.FamUID);
    }
    public void BoardDelete(ulong _messageUID)
    {
        m_Board.Delete(_messageUID);
    }
    #endregion

    #region event
    public void EventOpen(FAM_EVENT_TYPE _type, string _title, uint _days, FamEvent_RewardInfo _reward)
    {
        m_Net.SendEventOpen(_type, _title, _days, _reward);
    }
    public void EventInfo()
    {
        m_Net.SendEventInfo();
    }
    public void SendFamEventCalculate()
    {
        m_Net.SendFamEventCalculate();
    }
    /// <summary> Shows the character of a member of the event ranking. </summary>
    public void Preview(uint _uid)
    {
        CharacterInfo_UI.Inst.Open(_uid);
        StartCoroutine(Co_Preview());
    }
    private IEnumerator Co_Preview()
    {
        // The character window takes the menu's state as it opens; the fam window stays open beside it, and the fam's
        // answers (an event opened or settled, a donation) are read in the fam's state.
        float wait = 5f;
        while (UIManager.Inst.m_State != MenuState.CHACRATER_INFO && wait > 0f)
        {
            wait -= Time.deltaTime;
            yield return null;
        }
        if (FindObjectOfType<FamWindow>() != null)
            UIManager.Inst.m_State = MenuState.FAM;
    }
    #endregion
}
