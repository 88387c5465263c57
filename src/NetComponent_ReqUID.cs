/*
 * Looks up a character's UID by name. ReqUID stores the name, and OnComponent sends it as a
 * 60-length string with kind 3. RecvUID sets UID and reports Success on result 1, or resets UID to
 * 0 and reports Failure on result 2.
 */
using UnityEngine;

public class NetComponent_ReqUID : EventComponent_SuccessOrFailure
{
    private string m_Name;

    public uint UID = 0;

    public NetComponent_ReqUID()
        : base ()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_CHARACTERINFORMATION, this.RecvUID);
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 352;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)3);
        pac.Write(m_Name, 60);
        pac.Send();
    }

    public void ReqUID(string _name)
    {
        this.m_Name = _name;
    }
    
    private void RecvUID(Packet _pac)
    {
        int packetType = _pac.ReadAsUInt08();

        // Replies of any other kind are ignored.
        if(packetType != 3)
        {
            return;
        }

        int result = _pac.ReadAsUInt08();

        if(result == 1)
        {
            this.UID = _pac.ReadAsUInt32();
            this.Success();
        }
        else if(result == 2)
        {
            this.UID = 0;
            this.Failure();
        }
        else
        {
            // Any other result is only logged; UID stays as it was and neither Success nor Failure
            // fires.
            DEBUG.Log("Wrong data RecvUID : " + result);
        }
    }
}
