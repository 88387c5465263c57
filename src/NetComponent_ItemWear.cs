/*
 * Sends the player's chosen figure and slot values for hair, face, tunic, pants, shoes, set and a
 * list of accessories to the server, then reports the server's answer. SetWear must run before the
 * event fires, because OnComponent reads m_Acc.Length and a null array would throw. In the reply,
 * code 1 calls Success and raises a positive wear change, code 2 calls Failure and raises a
 * negative one, and any other code does nothing.
 */
using System;

public class NetComponent_ItemWear : EventComponent_SuccessOrFailure
{
    private int m_Figure;

    private int m_Hair;

    private int m_Face;

    private int m_Tunic;

    private int m_Pants;

    private int m_Shoes;

    private int m_Set;

    private int[] m_Acc;

    public NetComponent_ItemWear()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_ITEMWEAR, new PacketListener.PacketProcedure(this.RecvItemWear));
    }

    protected override void OnComponent()
    {
        base.OnComponent();
        Packet packet = new Packet();
        packet.Refresh();
        packet.Type = 329;
        packet.Write(NetworkManager.Network_Key);
        packet.Write((uint)this.m_Figure);
        packet.Write((uint)this.m_Hair);
        packet.Write((uint)this.m_Face);
        packet.Write((uint)this.m_Tunic);
        packet.Write((uint)this.m_Pants);
        packet.Write((uint)this.m_Shoes);
        packet.Write((uint)this.m_Set);
        // The accessory count goes out as one byte ahead of the entries, so the reader knows how
        // many uint values follow.
        packet.Write((byte)this.m_Acc.Length);
        for (int i = 0; i < this.m_Acc.Length; i++)
        {
            packet.Write((uint)this.m_Acc[i]);
        }
        packet.Send();
    }

    private void RecvItemWear(Packet _pac)
    {
        int num = (int)_pac.ReadAsUInt08();
        int num2 = num;
        if (num2 != 1)
        {
            if (num2 == 2)
            {
                this.Failure();
                EventHub.WearChange(false);
            }
        }
        else
        {
            this.Success();
            EventHub.WearChange(true);
        }
    }

    public void SetWear(int _figure, int _hairSlot, int _faceSlot, int _tunicSlot, int _pantsSlot, int _shoesSlot, int _setSlot, int[] _accSlot)
    {
        this.m_Figure = _figure;
        this.m_Hair = _hairSlot;
        this.m_Face = _faceSlot;
        this.m_Tunic = _tunicSlot;
        this.m_Pants = _pantsSlot;
        this.m_Shoes = _shoesSlot;
        this.m_Set = _setSlot;
        // The values are copied into a new array, so later edits to the caller's array don't
        // change what is sent.
        this.m_Acc = new int[_accSlot.Length];
        _accSlot.CopyTo(this.m_Acc, 0);
    }
}
