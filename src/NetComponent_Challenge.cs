/// <summary>
/// Daily challenge requests (CS_REQ_CHALLENGE): start a stage, reset the challenge, continue after
/// a loss. The answer (SC_ANS_CHALLENGE) carries the kind, the result and, for a start, the mode
/// and song the server picked.
/// </summary>
public class NetComponent_Challenge : EventComponent_SuccessOrFailure
{
    public enum CHALLENGE_REQ : byte
    {
        START = 1,      // stage
        RESET = 2,      // use item
        CONTINUE = 3,   // use item
    }

    /// <summary> Mode and song of the stage started (answer of START). </summary>
    public GAMEMODE Mode { get; private set; }
    public int MusicID { get; private set; }
    public int Result { get; private set; }

    public NetComponent_Challenge()
    {
        m_ExistPacket = true;
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_CHALLENGE, new PacketListener.PacketProcedure(Recv));
    }

    public void Start(int _stage) { Send(CHALLENGE_REQ.START, (byte)_stage); }
    public void Reset(bool _useItem) { Send(CHALLENGE_REQ.RESET, (byte)(_useItem ? 1 : 0)); }
    public void Continue(bool _useItem) { Send(CHALLENGE_REQ.CONTINUE, (byte)(_useItem ? 1 : 0)); }

    private void Send(CHALLENGE_REQ _kind, byte _value)
    {
        OnComponent();
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_CHALLENGE;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)_kind);
        pac.Write(_value);
        pac.Send();
    }

    private void Recv(Packet _pac)
    {
        CHALLENGE_REQ kind = (CHALLENGE_REQ)_pac.ReadAsUInt08();
        Result = _pac.ReadAsUInt08();
        if (Result != 1)
        {
            Failure(Result);
            return;
        }
        if (kind == CHALLENGE_REQ.START)
        {
            Mode = (GAMEMODE)_pac.ReadAsUInt32();
            MusicID = (int)_pac.ReadAsUInt32();
        }
        Success();
    }
}
