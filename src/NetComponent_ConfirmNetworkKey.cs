/// <summary>
/// 네트워크 키가 유효한지 검사
/// </summary>
public class NetComponent_ConfirmNetworkKey : EventComponent_SuccessOrFailure
{
	public NetComponent_ConfirmNetworkKey()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_NETWORKKEY, new PacketListener.PacketProcedure(RecvNetworkKey));
	}

	/// <summary>
	/// When alive packets are disabled, the base step and the key check are both skipped.
	/// </summary>
	protected override void OnComponent()
	{
		if (!PlayerInfo.Inst.IsSendAlivePacket) return; // 내 연결상태를 보내지 않는 경우

		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = 301;
		pac.Write((byte)2);
		pac.Write(NetworkManager.Network_Key);
		pac.Send();
	}

    void RecvNetworkKey(Packet _pac)
    {
		int _type = _pac.ReadAsUInt08();
		// SC_ANS_NETWORKKEY is shared with other components, so replies of a different sub-type
		// are ignored.
		if (_type != 2) return;

		int _Success = _pac.ReadAsUInt08();
		if (_Success == 1)
		{
			Success();
		}
		else if (_Success == 2)
		{
			// A rejected key fails only while connected to a game server; otherwise no result is
			// reported.
			if(NetworkManager.Inst != null && NetworkManager.Inst.m_isConnectGameServer)
			{
				UIManager.Inst.Popup_OK(TextEnum.NetworkKey_Error);
				EventHub.NetConnect(false);
				Failure();
			}
		}

		// The key is read and stored whatever the status byte was.
		ulong _key = _pac.ReadAsUInt64();
		NetworkManager.Inst.SetKey(_key);
	}
}
