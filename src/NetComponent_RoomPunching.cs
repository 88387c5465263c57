/*
 * Sends a room-punching request for a given room, either to ask for event information or to enter
 * with a password. A Request method builds the packet and keeps it in m_packet. Triggering the
 * component then sends that stored packet. The reply's result byte and the rest of the packet go
 * to Result.
 */
using UnityEngine;

/// <summary>
/// 이달의 이벤트 정보
/// </summary>
public class NetComponent_RoomPunching : EventComponent_Result
{
	#region Members...
	/// <summary>
	/// Holds the one pending request and is replaced by each Request call, so only the most recent
	/// one is sent.
	/// </summary>
	Packet m_packet = null;
	#endregion

	#region System...
	public NetComponent_RoomPunching()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_ROOMPUNCHING, RecvResult);
	}

	/// <summary>
	/// 이달의 이벤트 정보을 요청합니다.(진행중인지 체크)
	/// </summary>
	public void RequestEventInformation(uint roomNumber)
	{
		if (m_packet != null)
		{
			// The previous packet is disposed before a new one replaces it.
			m_packet.Dispose();
		}

		m_packet = new Packet();
		m_packet.Type = (int)PacketType.CS_REQ_ROOMPUNCHING;
		m_packet.Write(NetworkManager.Network_Key);
		m_packet.Write((byte)eRoomPunching_State.INFORMATION_EVENT);
		m_packet.Write(roomNumber);
	}

	/// <summary>
	/// 이달의 이벤트를 요청합니다.
	/// </summary>
	public void RequestEventChallenge(uint roomNumber, string password)
	{
		if (m_packet != null)
		{
			m_packet.Dispose();
		}

		m_packet = new Packet();
		m_packet.Type = (int)PacketType.CS_REQ_ROOMPUNCHING;
		m_packet.Write(NetworkManager.Network_Key);
		m_packet.Write((byte)eRoomPunching_State.ENTER_EVENT);
		m_packet.Write(roomNumber);
		// The password is written with a width of 20, after the room number.
		m_packet.Write(password, 20);
	}
	#endregion

	#region Callback Function...
	protected override void OnComponent()
	{
		base.OnComponent();
		// A Request method must have run first, because this sends whatever m_packet holds.
		m_packet.Send();
	}
	#endregion

	#region Recv Function...
	private void RecvResult(Packet packet)
	{
		byte result = packet.ReadAsUInt08();
		// Only the leading result byte is read here; the packet is passed on unread for the result
		// handler.
		Result(result, packet);
	}
	#endregion
}
