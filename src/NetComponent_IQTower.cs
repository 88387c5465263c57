/*
 * Sends IQ tower requests as packet type 434 with a sub-type byte: 1 asks for a challenge and 2
 * submits a string answer. Recv routes the SC_ANS_IQTOWER reply by its first byte. A 1 carries a
 * type and quiz ID for the challenge callback, and a 2 carries a result for the select callback.
 * Each callback is cleared after one use, and a reply that finds no pending callback reads nothing
 * more.
 */
using System;

public class NetComponent_IQTower : EventComponent_SuccessOrFailure
{
	public delegate void Delegate_IQTower_Challenge(int type, int quizID);

	public delegate void Delegate_IQTower_Result(EIQTowerResult result);

	private NetComponent_IQTower.Delegate_IQTower_Challenge dgIQTowerChallenge;

	private NetComponent_IQTower.Delegate_IQTower_Result dgIQTowerResult;

	private int Result;

	public NetComponent_IQTower()
	{
		this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_IQTOWER, new PacketListener.PacketProcedure(this.Recv));
	}

	public override void Dispose()
	{
		// Unregisters the handler added in the constructor, before the base disposal.
		this.m_PacketListner.RemovePacketProc(PacketType.SC_ANS_IQTOWER, new PacketListener.PacketProcedure(this.Recv));
		base.Dispose();
	}

	private void Recv(Packet _pac)
	{
		this.Result = _pac.ReadAsUInt08();
		if (this.Result != 1)
		{
			if (this.Result == 2)
			{
				if (this.dgIQTowerResult != null)
				{
					this.dgIQTowerResult((EIQTowerResult)_pac.ReadAsUInt08());
					this.dgIQTowerResult = null;
				}
			}
		}
		else if (this.dgIQTowerChallenge != null)
		{
			int type = (int)_pac.ReadAsUInt08();
			int quizID = (int)_pac.ReadAsUInt32();
			this.dgIQTowerChallenge(type, quizID);
			this.dgIQTowerChallenge = null;
		}
	}

	public void ReqChallenge(NetComponent_IQTower.Delegate_IQTower_Challenge callback)
	{
		this.dgIQTowerChallenge = callback;
		base.OnComponent();
		// Result is reset before sending; Recv overwrites it with the reply's first byte.
		this.Result = 0;
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = 434;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((byte)1);
		packet.Send();
	}

	public void ReqSelect(string str, NetComponent_IQTower.Delegate_IQTower_Result callback)
	{
		this.dgIQTowerResult = callback;
		base.OnComponent();
		this.Result = 0;
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = 434;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((byte)2);
		packet.Write(str);
		packet.Send();
	}
}
