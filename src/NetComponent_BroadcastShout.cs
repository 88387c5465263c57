/// <summary>
/// Hears the shouts the server broadcasts (SC_BROADCAST_SHOUT) and hands each to OnChat (chat
/// windows) and OnAddShoutInfo (the shout popup).
/// </summary>
public class NetComponent_BroadcastShout : EventComponent_OneWay
{
	public delegate void _OnChat(string _name, string _chat, eHeadlineType _headline, eTextColorType _color);
	public delegate void _OnAddShoutInfo(ShoutInfo _info);

	public _OnChat OnChat;
	public _OnAddShoutInfo OnAddShoutInfo;

	public NetComponent_BroadcastShout()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_BROADCAST_SHOUT, RecvShout);
	}

	void RecvShout(Packet _pac)
	{
		string name = _pac.ReadAsString(60);
		eHeadlineType headline = (eHeadlineType)_pac.ReadAsUInt08();
		eTextColorType color = (eTextColorType)_pac.ReadAsUInt08();
		int length = _pac.ReadAsUInt16();
		string chat = _pac.ReadAsString(length * 2);

		// A blocked sender is not heard.
		if (MSNManager.Inst != null && MSNManager.Inst.CheckListBlock(name))
			return;

		if (OnChat != null)
			OnChat(name, chat, headline, color);

		if (OnAddShoutInfo != null)
		{
			ShoutInfo info = new ShoutInfo();
			info.Init(headline, color, name, chat);
			OnAddShoutInfo(info);
		}
	}
}
