/*
 * Handles player-to-player item trades. Request_Trade uses sub-code 1 to offer an inventory item,
 * identified by slot, to another user, and Request_TradeReply uses sub-code 3 to answer an offer.
 * Answers come back through Answer_ItemDeal, which sends results to Answer_TradeResult and sends
 * incoming offers and reply notices to handlers that act only after SetGlobalReciver(true).
 * Results end in Success or Failure of the base component, while notices raise EventHub events or
 * popups instead.
 */
using UnityEngine;
using System;

public class NetComponent_ItemDeal : EventComponent_SuccessOrFailure
{
    /// <summary>
    /// When false, notices with sub-codes 2 and 4 are ignored, so only an instance marked global
    /// reacts to trades started by others.
    /// </summary>
    bool m_isGlobal = false;

    public NetComponent_ItemDeal()
        : base()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_ITEMDEAL, Answer_ItemDeal);
    }

    public void SetGlobalReciver(bool _isGlobal)
    {
        m_isGlobal = _isGlobal;
    }

    public void Request_Trade(TradeInfo _info)
    {
        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMDEAL;

        send.Write(NetworkManager.Network_Key);
        send.Write((byte)1);
        send.Write(_info.UID);
        // Names go in a fixed 60-byte field, matching the ReadAsString(60) used on the receive
        // side.
        send.Write(_info.Name, 60);
        send.Write((byte)_info.ItemInfo.TableType);
        // The packet carries the slot number, not the item ID, so the item must first be looked up
        // in the local inventory.
        ItemTableClass itemInfo = ItemManager.Inventory.GetInvenItem(_info.ItemInfo.TableType, _info.ItemInfo.ID);
        if (itemInfo == null)
        {
            Debug.LogError(string.Format("NetComponent_ItemDeal.Request_Trade(TradeInfo _info) item is null, tableType:{0}, itemID:{1}", _info.ItemInfo.TableType, _info.ItemInfo.ID));
            // No packet is sent when the item is missing, so a running loading indicator is ended
            // here rather than by an answer.
            if(NetLoading.Inst.Count > 0)
            {
                NetLoading.Inst.EndLoadingImmediately();
            }
            return;
        }
        send.Write((uint)itemInfo.SlotNum);
        send.Write((uint)_info.ItemCount);
        send.Write((uint)_info.ItemPrice);

        send.Send();
    }

    public void Request_TradeReply(TradeInfo _info, int _isAccept)
    {
        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMDEAL;

        send.Write(NetworkManager.Network_Key);
        send.Write((byte)3);
        send.Write((byte)_isAccept);
        send.Write(_info.UID);
        send.Write(_info.Name, 60);
        send.Write((byte)_info.ItemInfo.TableType);
        // Unlike Request_Trade, this sends the item ID instead of a slot number, matching the
        // fields Answer_TradeNotice reads into a TradeInfo.
        send.Write((uint)_info.ItemInfo.ID);
        send.Write((uint)_info.ItemCount);
        send.Write((uint)_info.ItemPrice);

        send.Send();
    }

    void Answer_ItemDeal(Packet _pac)
    {
        // Sub-codes 1 and 3 are answers to this client's own offer and reply, and they share one
        // result handler; sub-codes 2 and 4 are notices.
        int subPacketType = _pac.ReadAsUInt08();
        switch (subPacketType)
        {
            case 1:
                Answer_TradeResult(_pac);
                break;
            case 2:
                Answer_TradeNotice(_pac);
                break;
            case 3:
                Answer_TradeResult(_pac);
                break;
            case 4:
                Answer_TradeReplyNotice(_pac);
                break;
        }
    }

    void Answer_TradeResult(Packet _pac)
    {
        int result = _pac.ReadAsUInt08();
        // Code 1 returns right after Success. Codes 2 to 11 and code 13 show a message and then
        // fall through to Failure. Code 12 returns with neither, and any other code calls Failure
        // without a message.
        switch (result)
        {
            case 1:
                {
                    Success();
                    return;
                }
            case 2: //알 수 없는 오류
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.UnKnown_Error));
                    break;
                }
            case 3: //아이템 타입 오류
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_ItemType));
                    break;
                }
            case 4: //아이템 개수 오류
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_ItemCount));
                    break;
                }
            case 5: //상대방 없음
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_NoneUser));
                    break;
                }
            case 6: //요구 비트가 부족하다
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_NotEnoughBeat));
                    break;
                }
            case 7: //나에게 아템 요구
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_CantTradeOwn));
                    break;
                }
            case 8: //거래 금액 오류
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_TradePrice));
                    break;
                }
            case 9: //거래 개수 오류
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_TradeCount));
                    break;
                }
            case 10: //최대 비트 금액 초과, 
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_MaxBeat));
                    break;
                }
            case 11: //상대방 인벤토리 부족
                {
                    UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Error_FullInventory));
                    break;
                }
            case 12:                
                return;
                
            case 13:
                UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Msg_SellLevelLimit2));
                break;
        }

        Failure();
    }

    void Answer_TradeNotice(Packet _pac)
    {
        if (m_isGlobal == false)
            return;

        // The fields are read in the same order Request_TradeReply writes them after its accept
        // byte, and the item info is resolved from the table type and ID.
        TradeInfo _info = new TradeInfo();

        _info.UID = _pac.ReadAsUInt32();
        _info.Name = _pac.ReadAsString(60);

        TABLE_TYPE table_type = (TABLE_TYPE)_pac.ReadAsUInt08();
        int itemID = (int)_pac.ReadAsUInt32();
        _info.ItemInfo = ItemManager.Item.GetItemInfo(table_type, itemID);
        _info.ItemCount = (int)_pac.ReadAsUInt32();
        _info.ItemPrice = (int)_pac.ReadAsUInt32();

        EventHub.ItemDeal(_info);
    }

    void Answer_TradeReplyNotice(Packet _pac)
    {
        if (m_isGlobal == false)
        {
            return;
        }

        int result = _pac.ReadAsUInt08();
        if (result == 1)    //성공
        {
            UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Success));
            // On success, cash and the material and blueprint inventories are reloaded, since a
            // trade changes both money and items.
            ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
            ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN, true);
            ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN, true);
        }
        else if (result == 2)   //실패
        {
            UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Failure));
        }
        else if (result == 3)
        {
            UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_AlreadyDealing));
        }
    }
}
