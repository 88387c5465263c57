/*
 * Shows the latest chat line, notice or whisper in a small panel that hides after 3 seconds or on
 * a click. Awake routes shout chats and notices into the handlers, and OnDestroy removes the
 * notice subscription. Every handler returns early while the full-screen chat is open. Otherwise
 * it builds NGUI markup text, bolding the player's own messages, shows the panel and restarts the
 * timer.
 */
using UnityEngine;

public class ShortChat : Chatting
{
    private UIPanel m_MainPanel;
    private UILabel m_MainLabel;
    private float m_ElapseTime;
    private bool m_IsChatting;

    protected override void Awake()
    {
        base.Awake();
        m_MainPanel = GetComponent<UIPanel>();
        m_MainLabel = GetComponentInChildren<UILabel>();
        // The panel starts hidden until the first message arrives.
        m_MainPanel.alpha = 0;
        m_ElapseTime = 0;
        m_IsChatting = false;
        m_NetShout.OnChat = Chat;
        // This subscription is removed in OnDestroy.
        EventHub.Inst.OnNoticeMessage += NoticeMessage;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventHub.Inst.OnNoticeMessage -= NoticeMessage;
    }

    private void NoticeMessage(string _msg)
    {
        if (UIManager.Inst.m_State == MenuState.FULLSCREEN_CHAT)
        {
            return;
        }
        // The notice text is wrapped by the localized Notice_Str template.
        m_MainLabel.text = TextManager.Inst.GetText(TextEnum.Notice_Str, _msg);
        m_MainPanel.alpha = 1;
        m_ElapseTime = 0;
        m_IsChatting = true;        
    }

    protected override void LoginFriend(string _name, bool _isLogin)
    {
    }

    protected override void Chat(string _name, string _chat, eHeadlineType _headline, eTextColorType _color)
    {
        if (UIManager.Inst.m_State == MenuState.FULLSCREEN_CHAT)
        {
            return;
        }
        string _colorStr = ResourcesFileDefine.Chatting.GetTextColor(_color);
        string _headlineString = ResourcesFileDefine.Chatting.GetHeadlineString(_headline);

        // The player's own messages are wrapped in bold.
        if (_name == PlayerInfo.Inst.NickName)
        {
            m_MainLabel.text = string.Format("[b][{0}]<{1}>[ {2} ] : {3}[-][/b]", _colorStr, _headlineString, _name, _chat);
        }
        else
        {
            m_MainLabel.text = string.Format("[{0}]<{1}>[ {2} ] : {3}[-]", _colorStr, _headlineString, _name, _chat);
        }
        m_MainPanel.alpha = 1;
        m_ElapseTime = 0;
        m_IsChatting = true;        
    }

    protected override void Chat(string _name, string _chat)
    {
        if (UIManager.Inst.m_State == MenuState.FULLSCREEN_CHAT)
        {
            return;
        }
        if (_name == PlayerInfo.Inst.NickName)
        {
            m_MainLabel.text = string.Format("[b][{0}][ {1} ][-] : {2}[/b]", "177de7", _name, _chat);
        }
        else
        {
            m_MainLabel.text = string.Format("[{0}][ {1} ][-] : {2}", "177de7", _name, _chat);
        }
        m_MainPanel.alpha = 1;
        m_ElapseTime = 0;
        m_IsChatting = true;
    }

    protected override void Chat(string _name, string _chat, ChatType _type)
    {
        if (UIManager.Inst.m_State == MenuState.FULLSCREEN_CHAT)
        {
            return;
        }

        // In ALL chat, names are swapped for anonymous nicknames whenever the player is in
        // anonymous mode, both for their own messages and for others'.
        if (_type == ChatType.ALL)
        {
            string _colorStr = ResourcesFileDefine.Chatting.GetTextColor(_type);

            if (_name == PlayerInfo.Inst.NickName)
            {
                if (PlayerInfo.Inst.IsAnonymousMode == true)
                {
                    _name = CustomFunction.GetAnonymousNickName(_name);
                }
                m_MainLabel.text = string.Format("[b][{0}][{1}］[-]: {2}[/b]", _colorStr, _name, _chat);
            }
            else
            {
                if (PlayerInfo.Inst.IsAnonymousMode == true)
                {
                    _name = CustomFunction.GetAnonymousNickName(_name);
                }
                m_MainLabel.text = string.Format("[{0}][{1}］[-]: {2}", _colorStr, _name, _chat);
            }
        }
        else
        {
            // DJ messages are never shown here.
            if (_type == ChatType.DJ)
            {
                return;
            }

            string _colorStr = ResourcesFileDefine.Chatting.GetTextColor(_type);

            if (_name == PlayerInfo.Inst.NickName)
            {
                m_MainLabel.text = string.Format("[b][{0}][{1}］: {2}[-][/b]", _colorStr, _name, _chat);
            }
            else
            {
                m_MainLabel.text = string.Format("[{0}][{1}］: {2}[-]", _colorStr, _name, _chat);
            }
        }
        m_MainPanel.alpha = 1;
        m_ElapseTime = 0;
        m_IsChatting = true;
    }

    protected override void Whisper(string _receiver, string _sender, string _chat, ChatType _type)
    {
        if (UIManager.Inst.m_State == MenuState.FULLSCREEN_CHAT)
        {
            return;
        }

        // A whisper the player sent shows the receiver's name, and one they received shows the
        // sender's, each with its own localized template.
        if (PlayerInfo.Inst.NickName == _sender)
        {
            string _s = string.Format(TextManager.Inst.GetText(TextEnum.WhisperTo), _chat);
            m_MainLabel.text = string.Format("[b][{0}][{1}］{2}[/b]", "95ff00", _receiver, _s);
        }
        else
        {
            string _s = string.Format(TextManager.Inst.GetText(TextEnum.WhisperFrom), _chat);
            m_MainLabel.text = string.Format("[{0}][{1}］{2}", "95ff00", _sender, _s);
        }
        m_MainPanel.alpha = 1;
        m_ElapseTime = 0;
        m_IsChatting = true;
    }

    private void SystemMessage(string _chat)
    {
        
    }

	private void Update()
	{
        if (m_IsChatting)
        {
            m_ElapseTime += Time.deltaTime;
            // The panel hides 3 seconds after the most recent message, because each new message
            // resets the timer to 0.
            if(m_ElapseTime >= 3)
            {
                m_ElapseTime = 0;
                m_MainPanel.alpha = 0;
                m_IsChatting = false;
            }
        }
	}

    private void OnClick()
    {
        // A click hides the panel at once; the next message resets the timer.
        m_MainPanel.alpha = 0;
        m_IsChatting = false;
    }
}
