/*
 * Fetches the player's family membership into PlayerInfo. The request carries kind 3, and a reply
 * of that kind with a result other than 2 supplies the membership flag, the family UID and a
 * 60-length name before Success fires.
 */
using UnityEngine;

public class NetComponent_ReqUserFamInfo : EventComponent_SuccessOrFailure
{
    /// <summary>
    /// Result byte of the last reply with kind 3; a value of 2 means failure.
    /// </summary>
    public int Result = 0;

    public NetComponent_ReqUserFamInfo()
        : base ()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_GUILD2, this.RecvResult);
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 389;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)3);
        pac.Send();
    }  

    private void RecvResult(Packet _pac)
    {
        int packetType = _pac.ReadAsUInt08();
        if(packetType != 3)
        {
            return;
        }

        this.Result = _pac.ReadAsUInt08();
        if(this.Result == 2)
        {
            this.Failure();
            return;
        }

        PlayerInfo.Inst.IsFam = _pac.ReadAsBoolean();   //가문가입
        PlayerInfo.Inst.FamUID = _pac.ReadAsUInt32();   //가문 UID
        PlayerInfo.Inst.FamName = _pac.ReadAsString(60);//받는 가문 이름

        this.Success();
    }
}
