using UnityEngine;

/// <summary>
/// The lobby's and the waiting room's chat bar: the latest lines heard (chat, whispers, shouts, friends
/// coming and going, the game's system messages such as an emotion's line, item notices such as a brooch
/// boasted) and a tap that opens the full chat, where lines are typed.
/// </summary>
public class ChatWindow : Chatting
{
    public UITextList m_TextList;

    protected override void Awake()
    {
        base.Awake();
        EventHub.Inst.OnSystemMessage += SystemMessage;
        EventHub.Inst.OnItemNotice += ItemNotice;
    }

    protected override void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnSystemMessage -= SystemMessage;
            EventHub.Inst.OnItemNotice -= ItemNotice;
        }
        base.OnDestroy();
    }

    /// <summary> Opens the full chat on the tab last used. </summary>
    public void OpenFullChat()
    {
        if (UIManager.Inst.Loaded(UITYPE.FULLCHAT_WINDOW))
            UIManager.Inst.UIObj(UITYPE.FULLCHAT_WINDOW).GetComponent<FullChatWindow>().OpenFullChatWindow();
    }

    private void SystemMessage(string _chat)
    {
        m_TextList.Add(string.Format("[ffff00]{0}[-]", _chat));
    }
    private void ItemNotice(string _chat)
    {
        m_TextList.Add(_chat);
    }
    protected override void LoginFriend(string _name, bool _isLogin)
    {
        m_TextList.Add(TextManager.Inst.GetText(_isLogin ? TextEnum.Chat_Login : TextEnum.Chat_Logout, _name));
    }
    protected override void Chat(string _name, string _chat, eHeadlineType _headline, eTextColorType _color)
    {
        m_TextList.Add(string.Format("[{0}]<{1}> {2}: {3}[-]", ResourcesFileDefine.Chatting.GetTextColor(_color),
            ResourcesFileDefine.Chatting.GetHeadlineString(_headline), _name, _chat));
    }
    protected override void Chat(string _name, string _chat)
    {
        m_TextList.Add(string.Format("{0}: {1}", _name, _chat));
    }
    protected override void Chat(string _name, string _chat, ChatType _type)
    {
        m_TextList.Add(string.Format("[{0}]{1}: {2}[-]", ResourcesFileDefine.Chatting.GetTextColor(_type), _name, _chat));
    }
    protected override void Whisper(string _receiver, string _sender, string _chat, ChatType _type)
    {
        m_TextList.Add(_sender == PlayerInfo.Inst.NickName
            ? string.Format("{0} {1}", _receiver, TextManager.Inst.GetText(TextEnum.WhisperTo, _chat))
            : string.Format("{0} {1}", _sender, TextManager.Inst.GetText(TextEnum.WhisperFrom, _chat)));
    }
}
