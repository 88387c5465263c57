/// <summary>
/// Chat channel carried by SC_ANS_GUILDCHATTING. InputChat cuts text to 100 UTF-16 code units, with
/// no block or guest checks, and sends it with its code-unit count. RecvMessage applies the same
/// in-game and block-list filters as general chat and raises EventHub.Chat with ChatType.Fam.
/// </summary>
public class NetComponent_Chatting_Fam : EventComponent_OneWay
{
    public NetComponent_Chatting_Fam()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_GUILDCHATTING, new PacketListener.PacketProcedure(RecvMessage));
    }
    public void InputChat(string _str)
    {
        if (_str.Length > 100)
        {
            _str = _str.Remove(100);
        }

        Packet packet = new Packet();
        packet.Refresh();
        packet.Type = 391;
        packet.Write(NetworkManager.Network_Key);
        packet.Write((ushort)(System.Text.Encoding.Unicode.GetBytes(_str).Length / 2)); // 2byte - 문자열 길이
        packet.Write(_str);
        packet.Send();
    }
    void RecvMessage(Packet _pac)
    {
        if (PlayerInfo.Inst.IsIngameChatting == false) // 인게임 채팅 막기
            return;

        string tName = _pac.ReadAsString(60); // 보낸 사람
        if (MSNManager.Inst != null && MSNManager.Inst.CheckListBlock(tName))
            return;
        int l = _pac.ReadAsUInt16();
        string tChat = _pac.ReadAsString(l * 2);

        EventHub.Chat(tName, tChat, ChatType.Fam);
    }
}
