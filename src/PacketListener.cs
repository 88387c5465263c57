using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Routes each incoming packet type to the delegates registered for it, and registers itself with
/// NetworkManager once per type.
/// </summary>
public class PacketListener : IDisposable {

	public delegate void PacketProcedure(Packet packet);

	private Dictionary<PacketType, PacketProcedure> _packetProc = new Dictionary<PacketType, PacketProcedure>();

	public PacketListener() {
		
	}

	public void ProcessPacket(Packet packet) {
		PacketType type = (PacketType)packet.Type;
		// Records the packet type before dispatch, so it is set even when no handler exists for
		// the type.
		GameDefine.PrePacket = type;

		if (_packetProc.ContainsKey(type)) {
			PacketProcedure proc = _packetProc[type];
			if (proc != null)
				proc(packet.GetPacket());
		}
	}

	public void AddPacketProc(PacketType type, PacketProcedure proc) {
		if (_packetProc.ContainsKey(type)) {
			// Handlers for an existing type are chained onto the same multicast delegate.
			_packetProc[type] += proc;
		} else {
			_packetProc.Add(type, proc);
		}
		// NetworkManager keeps a listener once per type, so a type added before it existed is
		// registered by the next add.
		if (NetworkManager.Inst != null)
			NetworkManager.Inst.AddListener(type, this);
	}

	public void RemovePacketProc(PacketType type, PacketProcedure proc) {
		if (_packetProc.ContainsKey(type)) {
			_packetProc[type] -= proc;

			// When the last handler is removed the delegate becomes null, so the type is dropped
			// and the network registration released.
			if (_packetProc[type] == null) {
				_packetProc.Remove(type);
				NetworkManager.Inst.RemoveListener(type, this);
			}
		}
	}

	public void Dispose() {
		_packetProc.Clear();
	}
}
