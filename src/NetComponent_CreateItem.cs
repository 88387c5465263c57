/// <summary>
/// Blueprint crafting (CS_REQ_DIYITEM): makes the item of a blueprint for the player, as a gift
/// for another player, or pays to end the blueprint's cool-down. Failure carries the server's
/// result code (2 to 9, see Blueprint).
/// </summary>
public class NetComponent_CreateItem : EventComponent_SuccessOrFailure
{
	public const byte CREATE = 1;
	public const byte SEND = 2;
	public const byte RESET_COOLTIME = 3;

	byte m_Kind = CREATE;
	string m_TargetName = string.Empty;
	int m_SlotNum;
	FIGURE m_Figure;
	uint m_Price;

	public NetComponent_CreateItem()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_DIYITEM, RecvCreateItem);
	}

	/// <summary>
	/// Crafting from the blueprint in _slotNum, for the player (no name) or as a gift to _targetName.
	/// </summary>
	public void SetInfo(string _targetName, int _slotNum, FIGURE _figure)
	{
		m_Kind = string.IsNullOrEmpty(_targetName) ? CREATE : SEND;
		m_TargetName = _targetName ?? string.Empty;
		m_SlotNum = _slotNum;
		m_Figure = _figure;
		m_Price = 0;
	}

	/// <summary>
	/// Paying _price to end the cool-down of the blueprint in _slotNum.
	/// </summary>
	public void SetInfo(int _slotNum, uint _price)
	{
		m_Kind = RESET_COOLTIME;
		m_TargetName = string.Empty;
		m_SlotNum = _slotNum;
		m_Price = _price;
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_DIYITEM;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(m_Kind);
		pac.Write((uint)m_SlotNum);
		pac.Write((byte)m_Figure);
		pac.Write(m_TargetName, 60);
		pac.Write(m_Price);
		pac.Send();
	}

	void RecvCreateItem(Packet _pac)
	{
		byte kind = _pac.ReadAsUInt08();
		if (kind != m_Kind || Complete)
			return;

		int result = _pac.ReadAsUInt08();
		if (result == 1)
			Success();
		else
			Failure(result);
	}
}
