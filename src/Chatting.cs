using UnityEngine;

/// <summary>
/// Base of the chat displays: receives chat, whispers, shouts (from the broadcast component),
/// macro chat and friends' logins, and hands each to the display's own handler.
/// </summary>
public abstract class Chatting : MonoBehaviour
{
    protected NetComponent_BroadcastShout m_NetShout;

    protected virtual void Awake()
    {
        m_NetShout = new NetComponent_BroadcastShout();
        m_NetShout.OnAddShoutInfo = null;
        m_NetShout.OnChat = new NetComponent_BroadcastShout._OnChat(Chat);
        EventHub.Inst.OnChat += Heard;
        EventHub.Inst.OnWhisper += HeardWhisper;
        EventHub.Inst.OnLoginFriend += LoginFriend;
        EventHub.Inst.OnMacroChat += MacroChat;
    }

    protected virtual void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnChat -= Heard;
            EventHub.Inst.OnWhisper -= HeardWhisper;
            EventHub.Inst.OnLoginFriend -= LoginFriend;
            EventHub.Inst.OnMacroChat -= MacroChat;
        }
        m_NetShout.Dispose();
    }

    /// <summary> Lines heard show with the words of the abuse list masked. </summary>
    private void Heard(string _name, string _chat, ChatType _type)
    {
        Chat(_name, TextManager.Inst.CheckFiltering_ToChange(_chat), _type);
    }
    private void HeardWhisper(string _receiver, string _sender, string _chat, ChatType _type)
    {
        Whisper(_receiver, _sender, TextManager.Inst.CheckFiltering_ToChange(_chat), _type);
    }

    /// <summary> A macro line the player sent shows under the player's name. </summary>
    private void MacroChat(string _chat)
    {
        Chat(PlayerInfo.Inst.NickName, _chat);
    }

    /// <summary> A friend logged in or out. </summary>
    protected abstract void LoginFriend(string _name, bool _isLogin);
    /// <summary> A shout, with its headline and colour. </summary>
    protected abstract void Chat(string _name, string _chat, eHeadlineType _headline, eTextColorType _color);
    /// <summary> A line without a channel (the player's macro). </summary>
    protected abstract void Chat(string _name, string _chat);
    /// <summary> A chat line of a channel (general, fam, couple ...). </summary>
    protected abstract void Chat(string _name, string _chat, ChatType _type);
    protected abstract void Whisper(string _receiver, string _sender, string _chat, ChatType _type);
}
