/*
 * Deletes an inventory item. DeleteItem stores the table type and slot and resets m_isSuccess,
 * then the inherited OnComponent sends them in CS_REQ_ITEMDELETE. RecvBuyDelete sets m_isSuccess
 * and calls Success on code 1, or shows a matching message and calls Failure on codes 2 to 5.
 */
using UnityEngine;
using System;

public class NetComponent_ItemDelete : EventComponent_SuccessOrFailure
{
    TABLE_TYPE m_Type;
    int m_ItemSlot;

    /// <summary>
    /// Each DeleteItem resets this to false, and only a success answer sets it true, so callers can
    /// read the outcome of the last request.
    /// </summary>
    public bool m_isSuccess;

    public NetComponent_ItemDelete()
        : base()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_ITEMDELETE, RecvBuyDelete);
        m_ExistPacket = true;
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMDELETE;

        send.Write(NetworkManager.Network_Key);
        send.Write((byte)m_Type);
        send.Write((uint)m_ItemSlot);

        send.Send();
    }

    public void DeleteItem(TABLE_TYPE _type, int _itemSlot)
    {
        m_isSuccess = false;
        m_Type = _type;
        m_ItemSlot = _itemSlot;
    }

    void RecvBuyDelete(Packet _pac)
    {
        int result = _pac.ReadAsUInt08();
        // Codes other than 1 to 5 call neither Success nor Failure.
        switch (result)
        {
            case 1:
                {
                    m_isSuccess = true;
                    Success();
                    break;
                }
            case 2: //알 수 없는 오류
                {
                    UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                    Failure();
                    break;
                }
            case 3: //아이템 타입 오류
                {
                    UIManager.Inst.Popup_Message(TextEnum.Shop_Delete_Error_Slot);
                    Failure();
                    break;
                }
            case 4: //장착 중인 아이템
                {
                    UIManager.Inst.Popup_Message(TextEnum.Shop_Delete_Error_Equipment);
                    Failure();
                    break;
                }
            case 5: //삭제할 수 없는 아이템
                {
                    UIManager.Inst.Popup_Message(TextEnum.Shop_Delete_Error_Prohibition);
                    Failure();
                    break;
                }
        }
    }
}
