/*
 * Buys a shop item in two steps. BuyItem stores the item, the period, the price type and the
 * coupon, and the inherited OnComponent later writes them into a CS_REQ_ITEMBUY packet. The
 * SC_ANS_ITEMBUY answer is reported as success or failure through the base class, and on success a
 * coupon that was used is removed from the inventory.
 */
using UnityEngine;
using System;


public class NetComponent_ItemBuy : EventComponent_SuccessOrFailure
{
    #region Result Action


    public delegate void _onBuyResult(int _result);


    public event _onBuyResult onBuyResult;

    /// <summary>
    /// Raises onBuyResult only when at least one handler is attached.
    /// </summary>
    public void BuyResult(int _result)
    {
        if (onBuyResult != null)
            onBuyResult(_result);
    }

    #endregion


    private TABLE_TYPE m_ItemType;
    private int m_Item_ID;
    private DAY m_Expired;
    private PRICE_TYPE m_PriceType;
    private int m_Coupon;

    /// <summary>
    /// Counts live instances across the whole class. Each new instance takes the incremented count
    /// as its index, and Dispose decrements it.
    /// </summary>
    static int m_componentCount;
    int m_componentIndex;


    public NetComponent_ItemBuy()
        : base()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_ITEMBUY, RecvBuyItme);

        m_componentCount++;
        m_componentIndex = m_componentCount;
    }

    protected override void Dispose(bool disposing)
    {
        m_componentCount--;
        base.Dispose(disposing);
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMBUY;

        send.Write(NetworkManager.Network_Key);
        send.Write((byte)m_PriceType);
        send.Write((byte)m_ItemType);
        send.Write((uint)m_Item_ID);
        send.Write((byte)m_Expired);
        send.Write((uint)m_Coupon);

        DEBUG.Log(string.Format("아이템 타입: {0}\n아이템 ID : {1}\n결제 타입 : {2}\n기한 : {3}", 
            m_ItemType, m_Item_ID, m_PriceType, m_Expired));
        
        send.Send();
    }

    void RecvBuyItme(Packet _pac)
    {
        // Only the instance whose index equals the current count handles the answer. For example,
        // three instances created in turn get indices 1, 2 and 3, and only instance 3 reacts; if
        // instance 3 is disposed, the count drops to 2 and instance 2 handles answers.
        if (m_componentIndex != m_componentCount)
            return;

        int result = _pac.ReadAsUInt08();

        switch(result)
        {
            case 1:
                {
                    PRICE_TYPE _priceType   = (PRICE_TYPE)_pac.ReadAsUInt08();
                    TABLE_TYPE _tableType   = (TABLE_TYPE)_pac.ReadAsUInt08();
                    int _itemID             = (int)_pac.ReadAsUInt32();
                    DAY _day                = (DAY)_pac.ReadAsUInt08();
                    int _coupon             = (int)_pac.ReadAsUInt32();


                    DEBUG.Log(string.Format("PriceType:{0}, TableType:{1}, ItemID:{2}, ItemDay:{3}, Coupont:{4}",
                        _priceType, _tableType, _itemID, _day, _coupon));

                    // A coupon ID of zero means no coupon was used, so nothing is removed.
                    if (_coupon != 0)
                        ItemManager.Inventory.RemoveCoupon(_coupon);

                    Success();
                    break;
                }
            default:
                {
                    Failure(result);
                    break;
                }
        }
    }


    public void BuyItem(TABLE_TYPE _type, int _id, DAY _expired, PRICE_TYPE _priceType, int _discountCoupon = 0)
    {
        m_ItemType = _type;
        m_Item_ID = _id;
        m_Expired = _expired;
        m_PriceType = _priceType;
        m_Coupon = _discountCoupon;
    }
}
