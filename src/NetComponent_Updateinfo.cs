/// <summary>
/// Asks the login server what this client should be: the app bundle number wanted, the resource
/// version to download, and whether the servers are under maintenance with its notice.
/// </summary>
public class NetComponent_Updateinfo : EventComponent_OneWay
{
	public delegate void _OnUpdateInfo(UpdateInfo _info);

	_OnUpdateInfo m_Method;

	public NetComponent_Updateinfo()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_UPDATEINFO, RecvUpdateInfo);
	}

	public void SetMethod(_OnUpdateInfo _method)
	{
		m_Method = _method;
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_UPDATEINFO;
		pac.Write(NetworkManager.Network_Key);
		pac.Send();
	}

	void RecvUpdateInfo(Packet _pac)
	{
		UpdateInfo info = new UpdateInfo();
		info.BundleNumber = _pac.ReadAsUInt32();
		info.ResourcesVersion = _pac.ReadAsString(40);
		info.IsInspection = _pac.ReadAsBoolean();
		int length = _pac.ReadAsUInt16();
		info.Notice = _pac.ReadAsString(length * 2);

		if (m_Method != null)
			m_Method(info);
		Next();
	}
}
