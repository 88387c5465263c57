/// <summary>
/// All three sends use CS_GIVE_DATA. A sub-type byte after the network key selects the payload: 1
/// device data, 2 gender, 3 lucky coin.
/// </summary>
public class NetComponent_DataCollector : EventComponent_SuccessOrFailure
{
	/// <summary>
	/// Routes every SC_GIVE_DATA reply to RecvDataCollector.
	/// </summary>
	public NetComponent_DataCollector()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_GIVE_DATA, RecvDataCollector);
	}

    public void SendDeviceData(string _deviceData, int _latency)
    {
        Packet pac = new Packet();
        pac.Refresh();

        pac.Type = (int)PacketType.CS_GIVE_DATA;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)1);
        // The device string is written with a length argument of 200, followed by the latency as
        // an int.
        pac.Write(_deviceData, 200);
        pac.Write(_latency);

        pac.Send();
    }

    public void SendSelectedGender(bool isMale)
    {
        Packet pac = new Packet();
        pac.Refresh();

        pac.Type = (int)PacketType.CS_GIVE_DATA;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)2);
        // A false isMale is sent as FEMALE.
        pac.Write(!isMale ? (int)GENDER.FEMALE : (int)GENDER.MALE);

        pac.Send();
    }

    public void SendGetLuckyCoin()
    {
        Packet pac = new Packet();
        pac.Refresh();

        pac.Type = (int)PacketType.CS_GIVE_DATA;
        pac.Write(NetworkManager.Network_Key);
        // The lucky coin request carries nothing beyond the sub-type byte.
        pac.Write((byte)3);

        pac.Send();
    }

    private void RecvDataCollector(Packet _pac)
    {
        // The reply is a single result byte that is only logged; no success or failure event is
        // raised from it.
        byte resultCode = _pac.ReadAsUInt08();
        DEBUG.Log(resultCode.ToString());
    }
}
