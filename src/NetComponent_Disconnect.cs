/// <summary>
/// Logs out of the game server: sends the logout (network-key request, sub-type 3) and, once the
/// server has ended the session, closes the connection and moves on (NextCallback). With no
/// connection there is nothing to end and it moves on at once.
/// </summary>
public class NetComponent_Disconnect : EventComponent_OneWay
{
	const byte LOGOUT = 3;

	public NetComponent_Disconnect()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_NETWORKKEY, RecvLogout);
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		if (NetworkManager.Inst == null || !NetworkManager.Inst.IsConnected)
		{
			End();
			return;
		}

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_NETWORKKEY;
		pac.Write(LOGOUT);
		pac.Write(NetworkManager.Network_Key);
		pac.Send();
	}

	void RecvLogout(Packet _pac)
	{
		if (_pac.ReadAsUInt08() != LOGOUT)
			return;
		End();
	}

	void End()
	{
		if (NetworkManager.Inst != null)
			NetworkManager.Inst.Disconnect();
		Next();
	}
}
