/*
 * Sends several kinds of item-use request as CS_REQ_ITEMUSE and interprets the SC_ANS_ITEMUSE
 * answers as well as nickname-change notices. Each request method sets isSender and m_Type and
 * calls base.OnComponent, then writes the network key, an item or type ID and any type-specific
 * fields, and starts the loading indicator before sending. RecvItemUse splits answers three ways:
 * sub-code 3 broadcasts; answers to this client's own request, which end loading and report
 * through popups, Success or Failure and EventHub according to m_Type; and uses by other clients,
 * of which only brooch boasts are announced.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NetComponent_ItemUse : EventComponent_SuccessOrFailure
{
    /// <summary>
    /// The kind of the last request. RecvItemUse chooses how to parse the answer from it, so it
    /// must be set before the packet goes out.
    /// </summary>
    ItemUseType m_Type;
    /// <summary>
    /// True between sending a request and receiving its answer. It marks an answer as this client's
    /// own rather than another player's use, and RecvItemUse clears it on every answer that is not
    /// a broadcast.
    /// </summary>
    bool isSender;

    public NetComponent_ItemUse()
        : base()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_ITEMUSE, RecvItemUse);
        m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_NICKNAME, RecvNotifyChangeNick);  //닉네임 변경
    }

    //닉네임 변경

    public void ChangeNickName(string _newNick)
    {
        isSender = true;
        base.OnComponent();
        m_Type = ItemUseType.NickNameChange;

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMUSE;

        send.Write(NetworkManager.Network_Key);       //네트워크 키

        // A nickname change is sent as a use of the fixed NICK_CHANGE type ID, followed by the new
        // name in a 60-byte field.
        send.Write((uint)(int)RealConst.DM_ETC_TYPE.NICK_CHANGE);
        send.Write(_newNick, 60);

        // Loading starts here, and RecvItemUse ends it with EndLoadingImmediately when the answer
        // arrives.
        NetLoading.Inst.StartLoading();

        send.Send();
    }


    public void ItemUse(int _id)
    {
        isSender = true;
        base.OnComponent();
        m_Type = ItemUseType.ETC;

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMUSE;

        send.Write(NetworkManager.Network_Key);       //네트워크 키
        send.Write((uint)_id);

        NetLoading.Inst.StartLoading();

        send.Send();
    }

    /// <summary>
    /// Sends the same packet as ItemUse(int) with the slot appended as a uint.
    /// </summary>
    public void ItemUse(int _id, int _slot)
    {
        isSender = true;
        base.OnComponent();
        m_Type = ItemUseType.ETC;

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMUSE;

        send.Write(NetworkManager.Network_Key);       //네트워크 키
        send.Write((uint)_id);
        send.Write((uint)_slot);

        NetLoading.Inst.StartLoading();

        send.Send();
    }

    /// <summary>
    /// Lets the caller choose m_Type, so the answer is handled as, for example, Doggebi or Macro
    /// rather than ETC.
    /// </summary>
    public void ItemUse(int _id, ItemUseType _itemType)
    {
        isSender = true;
        base.OnComponent();
        m_Type = _itemType;

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMUSE;

        send.Write(NetworkManager.Network_Key);       //네트워크 키
        send.Write((uint)_id);

        NetLoading.Inst.StartLoading();

        send.Send();
    }

    public void ItemUse_RandomBox(int _id, uint _num, bool _isRecv)
    {
        isSender = true;
        base.OnComponent();
        m_Type = ItemUseType.RandomBox;

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMUSE;

        send.Write(NetworkManager.Network_Key);       //네트워크 키
        send.Write((uint)_id);
        // _num follows the item ID unchanged, and the receive flag byte after it is 1 or 0.
        send.Write(_num);

        //수령 여부 체크
        if (_isRecv == true)
            send.Write((byte)1);
        else
            send.Write((byte)0);

        NetLoading.Inst.StartLoading();

        send.Send();
    }

    public void ItemUse_SelectBox(int _id, int _slot)
    {
        isSender = true;
        base.OnComponent();
        m_Type = ItemUseType.SelectBox;

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMUSE;

        send.Write(NetworkManager.Network_Key);       //네트워크 키
        send.Write((uint)_id);
        // The chosen slot is sent as a single byte, so only values from 0 to 255 fit.
        send.Write((byte)_slot);

        NetLoading.Inst.StartLoading();

        send.Send();
    }

    public void ItemDeggebi(int _id)
    {
        // A Doggebi use is a plain ID request with m_Type set to Doggebi, so its answer is parsed
        // as a Doggebi result.
        ItemUse(_id, ItemUseType.Doggebi);
    }

    public void ItemMagicCloset(Dictionary<TABLE_TYPE, Dictionary<int, ItemTableClass>> _itemSlotDic, uint _luckyPoint)
    {
        isSender = true;
        base.OnComponent();
        m_Type = ItemUseType.MagicCloset;

        Packet send = new Packet();
        send.Refresh();
        send.Type = (int)PacketType.CS_REQ_ITEMUSE;

        send.Write(NetworkManager.Network_Key);       //네트워크 키
        // The magic closet is sent as a use of the ITEM_ADVANTURE type, followed by the lucky
        // point, a count byte, and one table-type byte plus one slot uint per item.
        send.Write((uint)(int)RealConst.DM_ACCESSORY_TYPE.ITEM_ADVANTURE);
        send.Write(_luckyPoint);

        int itemCount = 0;

        // The dictionary must hold all four table types, or the indexer throws
        // KeyNotFoundException. itemCount is the number of items the caller selected.
        itemCount += _itemSlotDic[TABLE_TYPE.GENERAL].Count +
                      _itemSlotDic[TABLE_TYPE.PARTS].Count +
                      _itemSlotDic[TABLE_TYPE.ACCESSORY].Count +
                      _itemSlotDic[TABLE_TYPE.SET].Count;
        List<TABLE_TYPE> tableTypeList = new List<TABLE_TYPE>();
        List<int> tableSlotList = new List<int>();
        // Only items still present in the inventory at their slot are collected, in the fixed
        // order general, parts, accessory, set.
        foreach(ItemTableClass info in _itemSlotDic[TABLE_TYPE.GENERAL].Values)
        {
            if(ItemManager.Inventory.GetInvenItem_Slot(info.TableType, info.SlotNum) != null)
            {
                tableTypeList.Add(info.TableType);
                tableSlotList.Add(info.SlotNum);
            }
        }
        foreach (ItemTableClass info in _itemSlotDic[TABLE_TYPE.PARTS].Values)
        {
            if (ItemManager.Inventory.GetInvenItem_Slot(info.TableType, info.SlotNum) != null)
            {
                tableTypeList.Add(info.TableType);
                tableSlotList.Add(info.SlotNum);
            }
        }
        foreach (ItemTableClass info in _itemSlotDic[TABLE_TYPE.ACCESSORY].Values)
        {
            if (ItemManager.Inventory.GetInvenItem_Slot(info.TableType, info.SlotNum) != null)
            {
                tableTypeList.Add(info.TableType);
                tableSlotList.Add(info.SlotNum);
            }
        }
        foreach (ItemTableClass info in _itemSlotDic[TABLE_TYPE.SET].Values)
        {
            if (ItemManager.Inventory.GetInvenItem_Slot(info.TableType, info.SlotNum) != null)
            {
                tableTypeList.Add(info.TableType);
                tableSlotList.Add(info.SlotNum);
            }
        }

        // 조합형인 매직옷장이 그새 뭔가 없어져서 이런일이 가끔 발생할 수 있다.
        if (itemCount == tableTypeList.Count && itemCount == tableSlotList.Count)
        {
            // This branch runs only when every selected item was found. For example, 3 selected
            // and 3 found sends a count of 3 and three pairs, while 3 selected and 2 found goes to
            // the else branch.
            send.Write((byte)itemCount);

            for (int i = 0; i < tableTypeList.Count; ++i)
            {
                send.Write((byte)tableTypeList[i]);
                send.Write((uint)tableSlotList[i]);
            }

            NetLoading.Inst.StartLoading();
            send.Send();
        }
        else
        {
            // Nothing is sent here. isSender is cleared so that a later answer is not taken as
            // this request's, and Failure is reported at once.
            UIManager.Inst.Popup_Message(TextEnum.MagicCloset_Fail);
            isSender = false;
            Failure();
            return;
        }
    }

    /// <summary>
    /// The sub-code's meaning depends on whether this client sent the request and on m_Type, so the
    /// order of the checks below matters.
    /// </summary>
    void RecvItemUse(Packet _pac)
    {
        int itemNum = 0;
        int subPacketType = _pac.ReadAsUInt08();

        // Sub-code 3 is a broadcast relayed through the agent server and is handled before the
        // sender check, so it never clears isSender. The answer to this client's own nickname
        // change is the exception: there 3 is an error code.
        if(subPacketType == 3 && !(isSender && m_Type == ItemUseType.NickNameChange))      //사용은 성공했고 결과는 에이전트 서버에서 옴
        {
            // The broadcast body starts with the item type ID, which selects how the rest of the
            // body is read.
            itemNum = (int)_pac.ReadAsUInt32();
            switch((RealConst.DM_EMOTICON_TYPE)itemNum)
            {
                case RealConst.DM_EMOTICON_TYPE.DG_RED:  //Doggebi win red
                case RealConst.DM_EMOTICON_TYPE.DG_BLUE: //Doggebi win blue
                    {
                        // C# evaluates arguments left to right, so the packet fields are read in
                        // order: a name, two numbers, then a 20-byte string.
                        EventHub.EmotionDoggebi(itemNum, _pac.ReadAsString(60), _pac.ReadAsUInt32(), _pac.ReadAsUInt32(), _pac.ReadAsString(20));
                        break;
                    }
                case RealConst.DM_EMOTICON_TYPE.ITEM_BROOCH:
                    {
                        MSNManager.Inst.RemoveConnection(_pac.ReadAsUInt32());      //이후에 에이전트 서버에서 받은 업적 처리

                        break;
                    }
                case RealConst.DM_EMOTICON_TYPE.ITEM_ADVANTURE:  // 특정 확률 이하의 설치류 획득시 에이전트 서버에서 방송
                    {
                        uint _uid = _pac.ReadAsUInt32();
                        string _nick = _pac.ReadAsString(60);
                        // The table-type byte is read before the item ID because arguments are
                        // evaluated left to right, and the looked-up item supplies its name for
                        // the notice.
                        ItemInfo _item = ItemManager.Item.GetItemInfo((TABLE_TYPE)_pac.ReadAsUInt08(), (int)_pac.ReadAsUInt32());
                        string _notice = TextManager.Inst.GetText(TextEnum.MagicCloset_Notice, _nick, _item.ItemName);

                        UIManager.Inst.Notice(_notice, NoticeType.Rare);
                        EventHub.ItemNotice(_notice);
                    }
                    break;
                default:
                    Debug.LogError("ItemUse Result 3 Unkown ItemUsed : " + itemNum);
                    break;
            }

            return;
        }

        // The flag is copied and then cleared before parsing, so every early return below still
        // leaves the component ready for the next request.
        bool needCalc = isSender;

        isSender = false;
        if (needCalc)
        {
            // Ends the loading indicator started by the send method.
            NetLoading.Inst.EndLoadingImmediately();

            bool isSuccess = false;

            //닉네임 변경 예외
            if (m_Type == ItemUseType.NickNameChange)
            {
                // Nickname answers use their own codes: 1 is success, 2 to 7 map to messages, and
                // anything else is an unknown error. Only code 1 sets isSuccess, and Success
                // itself is called later by RecvNickNameChange.
                switch (subPacketType)
                {
                    case 1:
                        {
                            // The ID is read here so that the later read of the new nickname
                            // starts at the right field.
                            itemNum = (int)_pac.ReadAsUInt32();

                            ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);

                            isSuccess = true;
                            break;
                        }
                    case 2:
                        {
                            UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                            Failure();
                            break;
                        }
                    case 3:
                        {
                            UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_Error_CreatedCharacter);
                            Failure();
                            break;
                        }
                    case 4:
                        {
                            UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_Error_Duplication);
                            Failure();
                            break;
                        }
                    case 5:
                        {
                            UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_Error_UnfitForUseName);
                            Failure();
                            break;
                        }
					case 6: // 밴 유저.
						{
							UIManager.Inst.Popup_Message(TextEnum.ID_Banishment);
							Failure();
							break;
						}
                    case 7:
                        {
                            UIManager.Inst.Popup_Message(TextEnum.Item_Shortage);
                            Failure();
                            break;
                        }
                    default:
                        {
                            UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                            Failure();
                            break;
                        }
                }
            }
            else
            {
                switch (subPacketType)
                {
                    case 1:
                        {
                            // On a successful use, the type ID decides any extra work. The brooch
                            // types return early through Boast, which skips the m_Type switch
                            // below.
                            itemNum = (int)_pac.ReadAsUInt32();

                            switch (itemNum)
                            {
                                case (int)RealConst.DM_DECORATION_TYPE.DECO_BACKGROUND:
                                    {
                                        // A UID follows the ID and is read in every case, but only
                                        // this player's own UID refreshes the base info.
                                        if (PlayerInfo.Inst.m_UID == _pac.ReadAsUInt32())
                                        {
                                            ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO, true);
                                        }
                                        break;
                                    }
                                case (int)RealConst.DM_DECORATION_TYPE.DECO_CHAT:
                                    {
                                        UnityEngine.Object.FindObjectOfType<CoordinationUI>().RefreshUI();
                                        ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO, true);
                                        break;
                                    }

                                case (int)RealConst.DM_ACCESSORY_TYPE.ITEM_BROOCH:
                                    {
                                        ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN);
                                        // Accessories are refreshed and the boast body is parsed,
                                        // then the method returns, so neither the GENERAL_INVEN
                                        // refresh nor a result event follows.
                                        Boast(itemNum, _pac);
                                        return;
                                    }

                                case (int)RealConst.DM_ACCESSORY_TYPE.ITEM_BROCH_ACHIEVE:
                                case (int)RealConst.DM_ACCESSORY_TYPE.ITEM_BROCH_ACHIEVE_FIX:
                                    {
                                        Boast(itemNum, _pac);
                                        return;
                                    }

                                case (int)RealConst.DM_ETC_TYPE.RESURRECTION_TOOL:
                                    {
                                        MSNManager.Inst.ClearConnection();
                                        break;
                                    }
                            }

                            // Random boxes skip this refresh, and every other successful use
                            // reloads the general inventory.
                            if(m_Type != ItemUseType.RandomBox)
                                ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);

                            isSuccess = true;
                            break;
                        }
                    // Code 2 is a failure. Doggebi, Macro and MagicCloset show their own message
                    // and return, so they get no event from the m_Type switch below, while other
                    // types fall through with isSuccess false.
                    case 2:
                        {
                            if (m_Type == ItemUseType.Doggebi)
                            {
                                // A Doggebi failure carries the emoticon ID, which chooses the red
                                // or the blue message.
                                itemNum = (int)_pac.ReadAsUInt32();

                                switch ((RealConst.DM_EMOTICON_TYPE)itemNum)
                                {
                                    case RealConst.DM_EMOTICON_TYPE.DG_RED:
                                        {
                                            UIManager.Inst.Popup_Message(TextEnum.Emotion_DoGGebiFailed_Red);
                                            break;
                                        }
                                    case RealConst.DM_EMOTICON_TYPE.DG_BLUE:
                                        {
                                            UIManager.Inst.Popup_Message(TextEnum.Emotion_DoGGebiFailed_Blue);
                                            break;
                                        }
                                    default:
                                        {
                                            UIManager.Inst.Popup_Message(TextEnum.Item_UseError);
                                            break;
                                        }
                                }

                                Failure();
                                return;
                            }
                            else if(m_Type == ItemUseType.Macro)
                            {
                                UIManager.Inst.Popup_Message(TextEnum.Item_UseError);
                                Failure();
                                return;
                            }
                            else if (m_Type == ItemUseType.MagicCloset)
                            {
                                UIManager.Inst.Popup_Message(TextEnum.MagicCloset_Fail);
                                Failure();
                                return;
                            }


                            UIManager.Inst.Popup_Message(TextEnum.Item_UseError);
                            Failure();
                            break;
                        }
                }
            }

            // Reports the outcome by request type. This runs after code 1 and after failures of
            // types that did not return above; sub-codes other than 1 and 2 arrive here with
            // isSuccess false and no Failure call.
            switch (m_Type)
            {
                //랜덤박스는 실패나도 던짐
                case ItemUseType.RandomBox:
                    {
                        if (isSuccess == true)
                        {
                            // A successful box answer appends a key, an event flag byte, the item
                            // kind, the item ID and the period, read in that order.
                            uint Key = _pac.ReadAsUInt32();

                            //이벤트 응모권 확인
                            bool isEvent = false;
                            if (_pac.ReadAsUInt08() == 1)
                                isEvent = true;

                            eItemType _type = (eItemType)_pac.ReadAsUInt08();
                            int itemID = (int)_pac.ReadAsUInt32();
                            DAY _day = (DAY)_pac.ReadAsUInt08();

                            EventHub.RandomBoxSuccess(isSuccess, Key, isEvent, _type, itemID, _day);
                        }
                        else
                        {
                            // Failures still raise the event, with a zero key and ID and DAY.NONE.
                            EventHub.RandomBoxSuccess(isSuccess, 0, false, eItemType.Item_Acce, 0, DAY.NONE);
                        }
                        break;
                    }
                    case ItemUseType.PackageBox:
                        {
                            EventHub.PackageBoxSuccess(isSuccess);
                        }
                        break;
                case ItemUseType.Emotion:
                    {
                        EventHub.EmotionItemUse(itemNum, isSuccess);
                        break;
                    }
                case ItemUseType.NickNameChange:
                    {
                        if (isSuccess == true)
                        {
                            // Only on success is the new nickname read and Success called;
                            // failures already called Failure above.
                            RecvNickNameChange(_pac);
                        }
                        break;
                    }
                case ItemUseType.ETC:
                    {
                        EventHub.ItemUseResult(itemNum, isSuccess);
                        break;
                    }
                case ItemUseType.Doggebi:
                    {
                        // Doggebi failures with code 2 return earlier. The event here passes
                        // itemNum with empty strings and zeros, and no further packet fields are
                        // read.
                        EventHub.EmotionDoggebi(itemNum, string.Empty, 0, 0, string.Empty);
                        break;
                    }
                case ItemUseType.Macro:
                    {
                        EventHub.RefreshMacroPopup();
                        break;
                    }
                case ItemUseType.SelectBox:
                    {
                        EventHub.SelectBoxSuccess(itemNum, isSuccess);
                        break;
                    }
                case ItemUseType.MagicCloset:
                    {
                        // MagicCloset failures with code 2 return earlier. Here the accessory,
                        // parts, set and general inventories and cash are reloaded before the
                        // event is raised.
                        ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN);
                        ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN);
                        ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN);
                        ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);
                        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);

                        EventHub.MagicClosetUseSuccess(isSuccess);
                        break;
                    }
            }
        }
        else
        { //사용에는 실패했지만, 누군가 아이템을 사용한 것. 방송을 타야하는 아이템만 걸러내서 방송한다.
            // Only code 1 is examined, and only the three brooch type IDs lead to a Boast; any
            // other ID leaves the rest of the packet unread.
            if (subPacketType == 1)
            {
                itemNum = (int)_pac.ReadAsUInt32();

                switch((RealConst.DM_ACCESSORY_TYPE)itemNum)
                {
                    case RealConst.DM_ACCESSORY_TYPE.ITEM_BROOCH:
                    case RealConst.DM_ACCESSORY_TYPE.ITEM_BROCH_ACHIEVE:
                    case RealConst.DM_ACCESSORY_TYPE.ITEM_BROCH_ACHIEVE_FIX:
                        {
                            Boast(itemNum, _pac);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Each brooch type has its own body layout. The fixed-achieve type has no item key, so its
    /// later fields sit one uint earlier.
    /// </summary>
    void Boast(int itemID, Packet _pac)
    {
        switch((RealConst.DM_ACCESSORY_TYPE)itemID)
        {
            case RealConst.DM_ACCESSORY_TYPE.ITEM_BROOCH:
                {
                    string NickName = _pac.ReadAsString(60);
                    uint itemKey = _pac.ReadAsUInt32();
                    uint AchieveID = _pac.ReadAsUInt32();
                    uint AchieveLevel = _pac.ReadAsUInt32();
                    uint AchieveValue = _pac.ReadAsUInt32();
                    uint Rate = _pac.ReadAsUInt32();
                    uint Point = _pac.ReadAsUInt32();
                    // The item key is looked up in the accessory table to get the brooch's name
                    // for the notice text.
                    ItemInfo brochInfo = ItemManager.Item.GetItemInfo(TABLE_TYPE.ACCESSORY, (int)itemKey);

                    string TEXT = TextManager.Inst.GetText(TextEnum.BoastBroochBroadCast,
                        NickName, brochInfo.ItemName, AchieveLevel.ToString(), AchieveID.ToString(), Rate.ToString(), AchieveValue.ToString(), Point.ToString());
                    EventHub.ItemNotice(TEXT);
                    // In game mode only the notice event is raised; the broadcast event and the
                    // owner's inventory refresh are skipped.
                    if(SceneManager.InGameMode == true)
                        return;

                    EventHub.BoastBroochBroadCast(NickName, itemKey, AchieveID, AchieveLevel, AchieveValue, Rate, Point);

                    // The owner is recognised by a nickname match, and only then is the general
                    // inventory reloaded.
                    if(PlayerInfo.Inst.NickName == NickName)
                    {
                        ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);
                    }
                    break;
                }
            case RealConst.DM_ACCESSORY_TYPE.ITEM_BROCH_ACHIEVE:
                {
                    string NickName = _pac.ReadAsString(60);
                    uint itemKey = _pac.ReadAsUInt32();
                    uint AchieveID = _pac.ReadAsUInt32();
                    uint AchieveLevel = _pac.ReadAsUInt32();
                    uint AchieveValue = _pac.ReadAsUInt32();
                    uint Rate = _pac.ReadAsUInt32();
                    uint Point = _pac.ReadAsUInt32();
                    ItemInfo brochInfo = ItemManager.Item.GetItemInfo(TABLE_TYPE.ACCESSORY, (int)itemKey);

                    string TEXT = TextManager.Inst.GetText(TextEnum.BoastBrooch,
                        NickName, brochInfo.ItemName, AchieveLevel.ToString(), AchieveID.ToString(), Rate.ToString(), AchieveValue.ToString(), Point.ToString());
                    EventHub.ItemNotice(TEXT);
                    EventHub.PublicEmotion(50, NickName);
                    break;
                }
            case RealConst.DM_ACCESSORY_TYPE.ITEM_BROCH_ACHIEVE_FIX:
                {
                    string NickName = _pac.ReadAsString(60);
                    uint AchieveID = _pac.ReadAsUInt32();
                    uint AchieveLevel = _pac.ReadAsUInt32();
                    uint AchieveValue = _pac.ReadAsUInt32();
                    uint Rate = _pac.ReadAsUInt32();
                    uint Point = _pac.ReadAsUInt32();

                    string TEXT = TextManager.Inst.GetText(TextEnum.BoastCollection,
                        NickName, AchieveLevel.ToString(), AchieveID.ToString(), Rate.ToString(), AchieveValue.ToString(), Point.ToString());
                    EventHub.ItemNotice(TEXT);
                    EventHub.PublicEmotion(51, NickName);
                    break;
                }
        }
    }

    /// <summary>
    /// Handles the separate SC_NOTIFY_NICKNAME packet: it reads a UID and a 60-byte name and raises
    /// ChangeNickName without any sender check.
    /// </summary>
    void RecvNotifyChangeNick(Packet _pac)
    {
        uint uid = _pac.ReadAsUInt32();
        string newNick = _pac.ReadAsString(60);

        EventHub.ChangeNickName(uid, newNick);
    }

    void RecvNickNameChange(Packet _pac)
    {
        // Stores the name confirmed in the answer rather than the name that was requested.
        string nick = _pac.ReadAsString(60);
        UIManager.Inst.Popup_Message(TextEnum.Success_ChangeNickName);
        PlayerInfo.Inst.NickName = nick;
        Success();
    }

    void RecvUse(Packet _pac)
    {
        Success();
    }

    void RecvPackageBox(Packet _pac)
    {
        Success();
    }

    void RecvRandomBox(Packet _pac)
    {
        // Reads and discards one byte, one uint and one byte before reporting success.
        _pac.ReadAsUInt08();
        _pac.ReadAsUInt32();
        _pac.ReadAsUInt08();

        Success();
    }

}
