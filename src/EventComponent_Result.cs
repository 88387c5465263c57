/// <summary>
/// A component that hands its answer on as it came: the result byte and the rest of the packet.
/// </summary>
public class EventComponent_Result : EventComponent
{
	public delegate void CallbackResultPacket(byte _result, Packet _packet);

	public CallbackResultPacket ResultCallback;

	protected void Result(byte _result, Packet _packet)
	{
		Complete = true;
		if (ResultCallback != null)
			ResultCallback(_result, _packet);
	}
}
