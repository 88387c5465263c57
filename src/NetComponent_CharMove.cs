/*
 * Sends the player's own waiting-room moves as CS_REQ_MOVE and passes each move the server relays
 * to OnCharMove. SetMove, SetStop and ReLoad all go through Send, which writes type, kind,
 * position, direction and tick in that order. RecvMove reads type, a four-byte uid, both vectors
 * and the tick.
 */
using UnityEngine;

/// <summary>
/// Moves of the characters in the waiting room: sends the player's own (walk, stop, placed) and
/// hands every move the server relays to OnCharMove.
/// </summary>
public class NetComponent_CharMove : EventComponent_OneWay
{
	public delegate void _OnCharMove(int _type, ulong _uid, Vector3 _nowpos, Vector3 _direction, long _timeTick);
	public event _OnCharMove OnCharMove;

	public NetComponent_CharMove()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_MOVE, RecvMove);
	}

	public void SetMove(int _kind, Vector3 _pos, Vector3 _direction)
	{
		// Only a walk carries a time tick; a stop or a reload sends 0.
		Send(NET_CHAR_CTRL.INPUT_Move, _kind, _pos, _direction, TimeManager.GetTick());
	}

	public void SetStop(int _kind, Vector3 _pos, Vector3 _rot)
	{
		Send(NET_CHAR_CTRL.INPUT_Stop, _kind, _pos, _rot, 0);
	}

	/// <summary>
	/// The player's character (re)appears at a position.
	/// </summary>
	public void ReLoad(Vector3 _pos, Vector3 _rot)
	{
		// Kind is always 1 here, while SetMove and SetStop pass the caller's.
		Send(NET_CHAR_CTRL.MOVE_POS, 1, _pos, _rot, 0);
	}

	void Send(NET_CHAR_CTRL _type, int _kind, Vector3 _pos, Vector3 _direction, long _tick)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_MOVE;
		pac.Write(NetworkManager.Network_Key);
		pac.Write((byte)_type);
		pac.Write((byte)_kind);
		// Each vector is written as three floats, x, y, z, the order ReadVector reads them back
		// in.
		WriteVector(pac, _pos);
		WriteVector(pac, _direction);
		pac.Write(_tick);
		pac.Send();
	}

	static void WriteVector(Packet _pac, Vector3 _v)
	{
		_pac.Write(_v.x);
		_pac.Write(_v.y);
		_pac.Write(_v.z);
	}

	static Vector3 ReadVector(Packet _pac)
	{
		float x = _pac.ReadAsFloat();
		float y = _pac.ReadAsFloat();
		float z = _pac.ReadAsFloat();
		return new Vector3(x, y, z);
	}

	void RecvMove(Packet _pac)
	{
		int type = _pac.ReadAsUInt08();
		uint uid = _pac.ReadAsUInt32();
		Vector3 pos = ReadVector(_pac);
		Vector3 dir = ReadVector(_pac);
		long tick = _pac.ReadAsInt64();

		if (OnCharMove != null)
			OnCharMove(type, uid, pos, dir, tick);
		// Runs whether or not anyone listens to OnCharMove.
		Next();
	}
}
