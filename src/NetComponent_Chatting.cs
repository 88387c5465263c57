/// <summary>
/// Sends general chat lines to the server and turns incoming broadcast chat packets into chat
/// events. InputChat refuses to send when chatting is blocked, or when a guest is in the lobby or
/// in the shop reached from the lobby. Otherwise it cuts the text to 40 UTF-16 code units and
/// writes the key, the code-unit count and the text. RecvMessage drops messages while in-game chat
/// is off or the sender is on the block list, then reads a 60-byte name and count-prefixed text and
/// raises EventHub.Chat.
/// </summary>
public class NetComponent_Chatting : EventComponent_OneWay
{
    public NetComponent_Chatting()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_BROADCAST_CHATTING, new PacketListener.PacketProcedure(RecvMessage));
    }
    public void InputChat(string _str)
    {
        if (PlayerInfo.Inst.m_isBlockChatting)
        {
            UIManager.Inst.Popup_Message(TextEnum.BlockChatting);
            return;
        }
        if (PlayerInfo.Inst.LoginType == LOGIN_TYPE.GUEST)
        {
            if(SceneManager.NowScene == SCENE.LOBBY)
            {
                UIManager.Inst.Popup_Message(TextEnum.Chat_Error_Guest);
                return;
            }
            else if(SceneManager.NowScene == SCENE.SHOP && SceneManager.PreScene == SCENE.LOBBY)
            {
                UIManager.Inst.Popup_Message(TextEnum.Chat_Error_Guest);
                return;
            }
        }
        if (_str.Length > 40)
        {
            _str = _str.Remove(40);
        }

        Packet packet = new Packet();
        packet.Refresh();
        packet.Type = 333;
        packet.Write(NetworkManager.Network_Key);
        packet.Write((ushort)(System.Text.Encoding.Unicode.GetBytes(_str).Length / 2)); // 2byte - 문자열 길이
        packet.Write(_str);
        packet.Send();
    }
    void RecvMessage(Packet _pac)
    {
        if (PlayerInfo.Inst.IsIngameChatting == false) // 인게임 채팅 막기
            return;

        string tName = _pac.ReadAsString(60);
        if (MSNManager.Inst != null && MSNManager.Inst.CheckListBlock(tName))
            return;
        int l = _pac.ReadAsUInt16();
        string tChat = _pac.ReadAsString(l * 2);

        EventHub.Chat(tName, tChat, ChatType.General);
    }
}
