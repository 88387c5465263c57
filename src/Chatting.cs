using UnityEngine;

public class Chatting : MonoBehaviour
{
    protected virtual void Awake() { }
    protected virtual void OnDestroy() { }
    protected virtual void LoginFriend(string _name, bool _isLogin) { }
    protected virtual void Chat(string _name, string _chat, eHeadlineType _headline, eTextColorType _color) { }
    protected virtual void Chat(string _name, string _chat) { }
    protected virtual void Chat(string _name, string _chat, ChatType _type) { }
    protected virtual void Whisper(string _receiver, string _sender, string _chat, ChatType _type) { }
}
