/*
 * Asks to leave the current room and turns the answer into going to the lobby or, on failure,
 * returning to the logo. The answer handler is registered either by OnComponent, which also sends
 * the request, or by WaitForRecvLeaveRoom, which only listens. m_registRecvMethod keeps both paths
 * from registering twice and is cleared when the answer arrives.
 */
using System;
using UnityEngine;

public class NetComponent_LeaveRoom : EventComponent_SuccessOrFailure
{
    private bool m_registRecvMethod;

    public NetComponent_LeaveRoom()
    {
        this.m_ExistPacket = true;
    }

    protected override void OnComponent()
    {
        if (this.m_registRecvMethod)
        {
            return;
        }
        NetLoading.Inst.StartLoading();
        this.m_registRecvMethod = true;
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_LEAVEROOM, new PacketListener.PacketProcedure(this.RecvLeaveRoom));
        base.OnComponent();
        Packet packet = new Packet();
        packet.Refresh();
        packet.Type = 309;
        packet.Write(NetworkManager.Network_Key);
        packet.Send();
    }

    public void WaitForRecvLeaveRoom()
    {
        if (this.m_registRecvMethod)
        {
            return;
        }
        NetLoading.Inst.StartLoading();
        this.m_registRecvMethod = true;
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_LEAVEROOM, new PacketListener.PacketProcedure(this.RecvLeaveRoom));
    }

    public void ExcuteGotoLobby()
    {
        this.GotoLobby();
    }

    private void RecvLeaveRoom(Packet _pac)
    {
        // The handler is removed and the flag cleared before processing, so a later leave request
        // can register again.
        this.m_PacketListner.RemovePacketProc(PacketType.SC_ANS_LEAVEROOM, new PacketListener.PacketProcedure(this.RecvLeaveRoom));
        this.m_registRecvMethod = false;
        int num = (int)_pac.ReadAsByte();
        if (num == 1)
        {
            // While a scene is loading, a purchase is running or a mail sequence is active, going
            // to the lobby is handed to PlayerInfo instead of happening now.
            if (SceneManager.Inst.Loading || PlayerInfo.Inst.NowBuying || MailManager.Inst.GetRunningSequence())
            {
                PlayerInfo.Inst.CallExcuteGotoLobby();
            }
            else
            {
                this.GotoLobby();
            }
        }
        else
        {
            this.Failure();
            UIManager.Inst.Popup_OK(TextEnum.EnterRoom_Error_ToLobby, 0, 150);
            // GotoLogo unsubscribes itself, so the OK press sends the player to the logo only
            // once.
            EventHub.Inst.OnSquence_PopupOK += new EventHub._OnSquence_PopupOK(this.GotoLogo);
        }
    }

    private void GotoLobby()
    {
        if (NetLoading.Inst.Count > 0)
        {
            NetLoading.Inst.EndLoadingImmediately(false);
        }
        // The stored room number is reset before Success, so success callbacks already see that no
        // room is held.
        Server.Inst.m_RoomNum = -1;
        this.Success();
    }

    private void GotoLogo()
    {
        NetLoading.Inst.EndLoadingImmediately(false);
        EventHub.Inst.OnSquence_PopupOK -= new EventHub._OnSquence_PopupOK(this.GotoLogo);
        CustomFunction.GotoLogo();
    }
}
