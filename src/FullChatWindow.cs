using UnityEngine;

/// <summary>
/// The full-screen chat: channel tabs (general, fam, couple, whisper) with their histories kept by
/// ChattingManager, the input line, and the whisper target. Lines typed go through
/// ChattingManager to the channel of the tab shown.
/// </summary>
public class FullChatWindow : MonoBehaviour
{
    public UIPanel m_Panel;
    public UITextList m_TextList;
    public UIInput m_Input;
    public UIInput m_TargetInput;
    public UIButton m_SendButton;

    [HideInInspector]
    public bool m_isOpen;

    private ChatType m_Type = ChatType.General;

    void Awake()
    {
        m_Panel.alpha = 0f;
        m_SendButton.onClick.Add(new EventDelegate(Send));
        m_Input.onSubmit.Add(new EventDelegate(Send));
        EventHub.Inst.OnChat += Chat;
        EventHub.Inst.OnWhisper += Whisper;
    }
    void Start()
    {
        if (ChattingManager.Inst != null)
            ChattingManager.Inst.SetFullChatWindow(this);
    }
    void OnDestroy()
    {
        if (EventHub.Inst == null)
            return;
        EventHub.Inst.OnChat -= Chat;
        EventHub.Inst.OnWhisper -= Whisper;
    }

    public ChatType GetCurrentChatType()
    {
        return m_Type;
    }
    /// <summary> The player whispers go to. </summary>
    public string GetTargetUserName()
    {
        return m_TargetInput.value;
    }

    /// <summary> Opens the chat; with a name, on the whisper tab to that player. </summary>
    public void OpenFullChatWindow(string _whisperTarget = null)
    {
        if (UIManager.Inst.m_State != MenuState.NONE && UIManager.Inst.m_State != MenuState.FULLSCREEN_CHAT)
            UIManager.Inst.CloseSlideMenu();
        m_isOpen = true;
        m_Panel.alpha = 1f;
        UIManager.Inst.m_State = MenuState.FULLSCREEN_CHAT;
        EventHub.FullSlideMenu(true);
        if (!string.IsNullOrEmpty(_whisperTarget))
        {
            m_TargetInput.value = _whisperTarget;
            ChangeChatTab(ChatType.Whisper);
        }
        else
        {
            ChangeChatTab(m_Type);
        }
    }
    public void CloseFullChatWindow()
    {
        if (!m_isOpen)
            return;
        OnHideKeyboard(true);
        m_isOpen = false;
        m_Panel.alpha = 0f;
        if (UIManager.Inst.m_State == MenuState.FULLSCREEN_CHAT)
            UIManager.Inst.m_State = MenuState.NONE;
        EventHub.FullSlideMenu(false);
    }
    /// <summary> Closed by UIManager with the other slide menus. </summary>
    public void Close()
    {
        CloseFullChatWindow();
    }

    /// <summary> Shows the channel and its history. </summary>
    public void ChangeChatTab(ChatType _type)
    {
        m_Type = _type;
        m_TextList.Clear();
        if (ChattingManager.Inst == null)
            return;
        System.Collections.Generic.List<string> history = ChattingManager.Inst.GetHistory(_type);
        for (int i = 0; history != null && i < history.Count; i++)
            m_TextList.Add(history[i]);
    }
    /// <summary> Puts the typing on the whisper tab (a whisper button of a chat line). </summary>
    public void OpenKeyboardInWhisper(WhisperType _type)
    {
        ChangeChatTab(ChatType.Whisper);
        m_Input.isSelected = true;
    }
    /// <summary> Ends typing; the keyboard goes away. </summary>
    public void OnHideKeyboard(bool _immediately)
    {
        m_Input.isSelected = false;
        EventHub.KeyboardClose();
    }

    private void Send()
    {
        string text = m_Input.value;
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            return;
        if (ChattingManager.Inst != null)
            ChattingManager.Inst.InputChatting(text);
        m_Input.value = string.Empty;
    }

    private void Chat(string _name, string _chat, ChatType _type)
    {
        Add(string.Format("[{0}] {1}", _name, TextManager.Inst.CheckFiltering_ToChange(_chat)), _type);
    }
    private void Whisper(string _receiver, string _sender, string _chat, ChatType _type)
    {
        _chat = TextManager.Inst.CheckFiltering_ToChange(_chat);
        string line = _sender == PlayerInfo.Inst.NickName
            ? string.Format("[{0}] {1}", _receiver, TextManager.Inst.GetText(TextEnum.WhisperTo, _chat))
            : string.Format("[{0}] {1}", _sender, TextManager.Inst.GetText(TextEnum.WhisperFrom, _chat));
        Add(line, ChatType.Whisper);
    }
    private void Add(string _line, ChatType _type)
    {
        if (ChattingManager.Inst != null)
            ChattingManager.Inst.SaveStr(_line, _type);
        if (_type == m_Type)
            m_TextList.Add(_line);
    }
}
