/// <summary>
/// Listens for level-up notices and passes each one's user UID, 60-character nickname and level,
/// read in that order, to EventHub.LevelUp.
/// </summary>
public class NetComponent_LevelUp : EventComponent_OneWay
{
    public NetComponent_LevelUp()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_LEVELUP, new PacketListener.PacketProcedure(this.RecvLevelUp));
    }

    private void RecvLevelUp(Packet _pac)
    {
        uint userUID = _pac.ReadAsUInt32();
        string nickName = _pac.ReadAsString(60);
        int level = (int)_pac.ReadAsUInt32();
        EventHub.LevelUp(userUID, nickName, level);
    }
}
