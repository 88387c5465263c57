/// <summary>
/// Whispers: one line to a player by nickname. The server hands it to both ends
/// (SC_ANS_WHISPER) and each shows it through EventHub.Whisper; a whisper that found nobody says
/// so.
/// </summary>
public class NetComponent_Whisper : EventComponent_OneWay
{
	const int MaxLength = 40;

	public NetComponent_Whisper()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_WHISPER, RecvWhisper);
	}

	public void SendWhisper(string _chat, string _target)
	{
		if (string.IsNullOrEmpty(_chat) || string.IsNullOrEmpty(_target))
			return;
		if (_target == PlayerInfo.Inst.NickName)
		{
			UIManager.Inst.Popup_Message(TextEnum.WhisperCantOwn);
			return;
		}
		if (_chat.Length > MaxLength)
			_chat = _chat.Remove(MaxLength);

		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_WHISPER;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(_target, 60);
		pac.Write((ushort)_chat.Length);
		pac.Write(_chat);
		pac.Send();
	}

	void RecvWhisper(Packet _pac)
	{
		int result = _pac.ReadAsUInt08();
		string receiver = _pac.ReadAsString(60);
		string sender = _pac.ReadAsString(60);
		int length = _pac.ReadAsUInt16();
		string chat = _pac.ReadAsString(length * 2);

		if (result != 1)
		{
			UIManager.Inst.Popup_Message(TextEnum.User_Error_NotFind);
			Next(result);
			return;
		}

		// A blocked sender is not heard.
		if (sender != PlayerInfo.Inst.NickName && MSNManager.Inst != null && MSNManager.Inst.CheckListBlock(sender))
			return;

		EventHub.Whisper(receiver, sender, chat, ChatType.Whisper);
		Next(result);
	}
}
