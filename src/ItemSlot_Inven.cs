/*
 * Drives one inventory slot that shows an owned item's name, remaining time or count, equipped
 * mark, delete button and brooch controls. SetInfo picks the item's table entry by table type and
 * sets the delete button, label and focus for whichever mode the owning InventoryUI is in: magic
 * closet, brooch lab or normal preview. Delete runs a confirm popup and subscribes Del to
 * EventHub's yes/no event; Del then subscribes RefreshGameMoney before asking the inventory to
 * delete the item. m_Time is shared between SetExpiration and the once-a-second UpdateExpiration
 * tick, and only a timed expiry keeps it non-null.
 */
using UnityEngine;

public class ItemSlot_Inven : ItemSlot
{
    public GameObject m_DeleteButton;   // 삭제 버튼
    public GameObject m_Focus_MagicCloset;  // 강조 이미지
    public UILabel m_ExpirationLabel;   // 기간 입력
    public UISprite m_Equipped;   // 착용 표시
    public GameObject m_ReadingGlasses;
    public UISprite m_SelectCount;
    public InventoryUI m_Inven;

    /// <summary>
    /// Raw expiry value for a timed item; stays null for indefinite, default and counted items so
    /// the repeating tick leaves their label alone.
    /// </summary>
    private string m_Time = null;   // 아이템 기간
    private bool m_isEquiped;    // 착용 여부
    private int m_SlotNum;

    /// <summary>
    /// Set by Delete and read later by RefreshGameMoney. True when the delete popup offered a
    /// return of currency, so user cash info is refreshed afterward.
    /// </summary>
    private bool m_ripperable;
    /// <summary>
    /// Passed to InventoryUI.DeleteItem; true only for indefinite cash parts of the tunic, shoes,
    /// pants or hair types.
    /// </summary>
    private bool m_refreshMaterial;

    protected override void Start()
    {
        base.Start();
        // Hides the brooch lab selection count badge until SetInfo finds a count from 1 to 3.
        m_SelectCount.alpha = 0.0f;
        // Refreshes the remaining-time label every second, starting one second after Start, so
        // countdowns move without a new SetInfo.
        InvokeRepeating("UpdateExpiration", 1f, 1f);
    }

    private void UpdateExpiration()
    {
        // SetCount and the fixed-expiry cases of SetExpiration set m_Time to null, which turns
        // this tick into a no-op for those slots.
        if (m_Time != null)
            m_ExpirationLabel.text = Expiration();
    }

    public void Delete()
    {
        // Deletion is blocked entirely while the inventory is in magic closet mode.
        if (m_Inven.IsMagicCloset)
            return;

        // Cleared first so a value left by an earlier delete request cannot reach DeleteItem for
        // this one.
        m_refreshMaterial = false;
        // 착용 중이면
        if (m_isEquiped)
        {
            //"사용 중인 아이템은 삭제하실 수 없습니다."
            UIManager.Inst.Popup_Message(TextEnum.Shop_Delete_Error_Equipment);
        }
        else if (Singleton<WaitingRoomState>.Inst.WaitingRoom && (long)Singleton<WaitingRoomState>.Inst.WaitingRoomBGItemID == m_ItemID)
        {
            //"사용 중인 아이템은 삭제하실 수 없습니다."
            UIManager.Inst.Popup_Message(TextEnum.Shop_Delete_Error_Equipment);
        }
        else
        {
            // The popup text needs the item's name and price, so the full table entry is fetched
            // by table type and ID.
            ItemInfo tr = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
            // Only items with the "무기한" expiry quote a return amount; any other expiry gets the
            // plain delete prompt.
            if (m_Item.Expiration == "무기한")
            {
                // Return amount from the indefinite price: cash items give 8 times it, game money
                // items a quarter truncated to int. Example: price 100 gives 800 for cash or 25
                // for game money; price 10 as game money gives 2.5, truncated to 2. Unknown price
                // types leave it at 0.
                int redust = 0;
                if (tr.PriceType == PRICE_TYPE.CASH)
                    redust = tr.PriceIndefinite * 8;
                else if (tr.PriceType == PRICE_TYPE.GAMEMONEY)
                    redust = (int)(tr.PriceIndefinite * 0.25f);
                else
                    DEBUG.Log("알 수 없는 재화 유형");

                // Assume a currency return; the brooch branch below turns this back off.
                m_ripperable = true;
                // Cash parts pick a popup text by part type, and each of the four named types also
                // asks DeleteItem to refresh materials.
                if (tr.TableType == TABLE_TYPE.PARTS && tr.PriceType == PRICE_TYPE.CASH)
                {
                    PartsInfo pr = (PartsInfo)tr;
                    m_refreshMaterial = true;
                    switch (pr.Type)
                    {
                        case PARTS_TYPE.PART_TUNIC:
                            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_DeleteReturnpinkdust), tr.ItemName, redust));
                            break;
                        case PARTS_TYPE.PART_SHOES:
                            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_DeleteReturnbluedust), tr.ItemName, redust));
                            break;
                        case PARTS_TYPE.PART_PANTS:
                            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_DeleteReturnreddust), tr.ItemName, redust));
                            break;
                        case PARTS_TYPE.PART_HAIR:
                            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_DeleteReturnpurpledust), tr.ItemName, redust));
                            break;
                        default:
                            // Other part types still quote the amount but use the general return
                            // text and request no material refresh.
                            m_refreshMaterial = false;
                            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_DeleteReturnBeat), tr.ItemName, redust));
                            break;
                    }
                }
                else if (tr.TableType == TABLE_TYPE.ACCESSORY)
                {
                    AccessoryInfo ai = (AccessoryInfo)tr;
                    // Brooches get the plain delete prompt with no amount, so no cash refresh
                    // follows their deletion.
                    if (ai.Type == ACCESSORY_TYPE.BROOCH)
                    {
                        m_ripperable = false;
                        UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_Delete), tr.ItemName));
                    }
                    else
                    {
                        UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_DeleteReturnBeat), tr.ItemName, redust));
                    }
                }
                else
                {
                    UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_DeleteReturnBeat), tr.ItemName, redust));
                }
            }
            else
            {
                // Timed items return nothing, so the prompt shows only the name and
                // RefreshGameMoney will skip the cash update.
                m_ripperable = false;
                UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Popup_Shop_Delete), tr.ItemName));
            }

            // Subscribed after the popup is opened; Del unsubscribes itself on the first answer.
            EventHub.Inst.OnYesOrNoSquence += Del;
        }
    }

    private void Del(bool _isYes)
    {
        // Unsubscribed before acting so a later yes/no popup from anywhere else does not reach
        // this slot.
        EventHub.Inst.OnYesOrNoSquence -= Del;
        if (_isYes)
        {
            // Loading stays on while the delete request runs; RefreshGameMoney is subscribed
            // before DeleteItem so it is in place for the next-function event.
            NetLoading.Inst.StartLoading();
            EventHub.Inst.OnNextFunction += RefreshGameMoney;
            m_Inven.DeleteItem(m_Item, m_refreshMaterial);
        }
    }

    private void RefreshGameMoney()
    {
        // One-shot handler: it removes itself so it runs once per deletion.
        EventHub.Inst.OnNextFunction -= RefreshGameMoney;
        if (m_ripperable)
            ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);
    }

    // 착용 셋팅
    private void SetEquiped(bool isEquiped)
    {
        // Read by Delete to refuse deleting an equipped item.
        m_isEquiped = isEquiped;
        if (isEquiped)
        {
            m_Equipped.spriteName = "item_slot_Equipped";
            NGUITools.SetActive(m_Equipped.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(m_Equipped.gameObject, false);
        }
    }

    public override void Focus()
    {
        // In magic closet or brooch lab mode a click toggles selection through the inventory,
        // passing the inverse of the current focus, and skips the base focus and figure check.
        if (m_Inven.IsMagicCloset || m_Inven.OnBroochLab)
        {
            if (m_Inven != null)
                m_Inven.SelectItem(this, !m_isFocus, m_SlotNum);
        }
        else
        {
            // Items tied to a figure are refused when the player does not own that figure; items
            // whose figure is NONE always pass.
            if (!ItemManager.Inventory.isHavingFigure(m_Item.Figure) && m_Item.Figure != FIGURE.NONE)
            {
                // "이 아이템의 체형에 맞는 체형을 구매하지 않았습니다."
                UIManager.Inst.Popup_Message(TextEnum.Shop_Error_NotExistFigure);
                return;
            }
            // Runs only after the figure check passes, so a refused item never gets the base focus
            // behaviour.
            base.Focus();

            if (m_Item.TableType == TABLE_TYPE.GENERAL)
            {
                GeneralInfo gen = ItemManager.Item.GetGeneralItem(m_Item.ID);
                // Premium general items get a preview: every waiting room table row whose ItemID
                // matches starts a texture load, and each loaded texture opens the info popup.
                if (gen.GeneralItemType == "Premium")
                {
                    foreach (var iter in TableManager.Inst.m_WaittingRoomTable)
                    {
                        if (iter.Value.ItemID == gen.ID)
                            AssetBundleLoader.Inst.LoadTexture(iter.Value.Icon_ABInfo, PopupImage_VIPRoom);
                    }
                }
            }
        }
    }

    void PopupImage_VIPRoom(Texture tex)
    {
        // Callback for the asynchronous texture load; anchors the popup to this slot's transform.
        UIManager.Inst.Popup_WaitingRoomInfoTexture(tex, transform, m_Item.ID);
    }
    
    public override void FocusMessege()
    {
        // Reports the current focus state to the inventory without changing it, unlike Focus,
        // which passes its inverse.
        if (m_Inven != null)
            m_Inven.SelectItem(this, m_isFocus, m_SlotNum);
    }

    public void MagicClosetFocus(bool _isFocus)
    {
        m_isFocus = _isFocus;
        // Sets the focus flag and the highlight object together so they stay in step.
        NGUITools.SetActive(m_Focus_MagicCloset, _isFocus);
    }


    public override void SetInfo(ItemTableClass _item)
    {
        base.SetInfo(_item);
        // Focus is cleared before the per-type branches, which only turn it back on when the
        // current mode says this slot is selected or in preview use.
        FocusInven_MagicCloset(false);
        FocusOff();

        bool isNewInfo;
        // Same table type and ID as the item already held means the name label and info fields are
        // kept; a null or different item rewrites them.
        if (m_Item != null && m_Item.TableType == _item.TableType && m_Item.ID == _item.ID)
            isNewInfo = false;
        else
            isNewInfo = true;

        m_Item = _item;
        // Slot number identifies this particular copy in the focus, preview and equipped checks
        // below.
        m_SlotNum = _item.SlotNum;
        bool broochFlag = false;

        // Brooch lab count for this ID: 1, 2 or 3 show the matching badge sprite; 0 or any other
        // value hides it.
        switch (m_Inven.GetBroochLabItemList(_item.ID))
        {
            case 1:
                m_SelectCount.spriteName = "inven_slot_count_1";
                m_SelectCount.alpha = 1.0f;
                break;
            case 2:
                m_SelectCount.spriteName = "inven_slot_count_2";
                m_SelectCount.alpha = 1.0f;
                break;
            case 3:
                m_SelectCount.spriteName = "inven_slot_count_3";
                m_SelectCount.alpha = 1.0f;
                break;
            default:
                m_SelectCount.alpha = 0.0f;
                break;
        }

        if (_item.TableType == TABLE_TYPE.PARTS)
        {
            PartsInfo parts = ItemManager.Item.GetPartsItem(_item.ID);
            if (isNewInfo)
            {
                m_ItemID = parts.ID;
                m_ItemName.text = parts.ItemName;
                m_ItemInfo = parts;
                m_TableType = _item.TableType;
            }

            // Items with BASIC condition cannot be deleted, so the delete button is hidden for
            // them.
            if (parts.Condition == ITEM_CONDITION.BASIC)
                NGUITools.SetActive(m_DeleteButton, false);
            else
                NGUITools.SetActive(m_DeleteButton, true);

            SetExpiration(_item.Expiration);

            // Mode order matters: magic closet first, then brooch lab, and only in normal mode
            // does preview use turn on the plain focus.
            if (m_Inven.IsMagicCloset)
            {
                FocusInven_MagicCloset(m_Inven.CheckFocusMagicCloset(_item.TableType, m_SlotNum));
            }
            else if (m_Inven.OnBroochLab)
            {
                FocusInven_MagicCloset(m_Inven.CheckFocusBroochLab(_item.TableType, m_SlotNum));
            }
            else if (m_Preview.IsUsed(parts, m_SlotNum))
            {
                FocusOn();
            }

            // The equipped mark is set in every mode, independent of which focus branch ran.
            SetEquiped(PlayerInfo.Inst.CheckEquipped(parts, m_SlotNum));
        }
        else if (_item.TableType == TABLE_TYPE.ACCESSORY)
        {
            AccessoryInfo acc = ItemManager.Item.GetAccItem(_item.ID);
            if (isNewInfo)
            {
                m_ItemID = acc.ID;
                m_ItemName.text = acc.ItemName;
                m_ItemInfo = acc;
                m_TableType = _item.TableType;
            }

            if (acc.Condition == ITEM_CONDITION.BASIC)
                NGUITools.SetActive(m_DeleteButton, false);
            else
                NGUITools.SetActive(m_DeleteButton, true);

            SetExpiration(_item.Expiration);

            if (m_Inven.IsMagicCloset)
            {
                FocusInven_MagicCloset(m_Inven.CheckFocusMagicCloset(_item.TableType, m_SlotNum));
            }
            else if (m_Inven.OnBroochLab)
            {
                FocusInven_MagicCloset(m_Inven.CheckFocusBroochLab(_item.TableType, m_SlotNum));
            }
            else if (m_Preview.IsUsed(acc, m_SlotNum))
            {
                FocusOn();
            }

            SetEquiped(PlayerInfo.Inst.CheckEquipped(acc, m_SlotNum));

            // Brooches show the reading glasses button; its sprite is the open view only when
            // FusionCount is nonzero, matching OpenItemToolTip, which does nothing for a zero
            // count.
            if (acc.Type == ACCESSORY_TYPE.BROOCH)
            {
                if (_item.FusionCount != 0)
                    m_ReadingGlasses.GetComponent<UIButton>().normalSprite = "inven_slot_btn_view";
                else
                    m_ReadingGlasses.GetComponent<UIButton>().normalSprite = "inven_slot_btn_view_closed";

                broochFlag = true;
            }
        }
        else if (_item.TableType == TABLE_TYPE.SET)
        {
            SetInfo set = ItemManager.Item.GetSetItem(_item.ID);

            if (isNewInfo)
            {
                m_ItemID = set.ID;
                m_ItemName.text = set.ItemName;
                m_ItemInfo = set;
                m_TableType = _item.TableType;
            }

            if (set.Condition == ITEM_CONDITION.BASIC)
                NGUITools.SetActive(m_DeleteButton, false);
            else
                NGUITools.SetActive(m_DeleteButton, true);

            SetExpiration(_item.Expiration);

            if (m_Inven.IsMagicCloset)
            {
                FocusInven_MagicCloset(m_Inven.CheckFocusMagicCloset(_item.TableType, m_SlotNum));
            }
            else if (m_Inven.OnBroochLab)
            {
                FocusInven_MagicCloset(m_Inven.CheckFocusBroochLab(_item.TableType, m_SlotNum));
            }
            else if (m_Preview.IsUsed(set, m_SlotNum))
            {
                FocusOn();
            }

            SetEquiped(PlayerInfo.Inst.CheckEquipped(set, m_SlotNum));
        }
        else if(_item.TableType == TABLE_TYPE.GENERAL)
        {
            GeneralInfo gen = ItemManager.Item.GetGeneralItem(_item.ID);

            if(isNewInfo)
            {
                m_ItemID = gen.ID;
                m_ItemName.text = gen.ItemName;
                m_ItemInfo = gen;
                m_TableType = _item.TableType;
            }

            // General, blueprint and material items also hide the delete button when their expiry
            // is "디폴트".
            if (gen.Condition == ITEM_CONDITION.BASIC || _item.Expiration == "디폴트")
                NGUITools.SetActive(m_DeleteButton, false);
            else
                NGUITools.SetActive(m_DeleteButton, true);
            // General items tied to a figure behave like wearables: expiry label, mode focus and
            // equipped check without a slot number.
            if (gen.Figure != FIGURE.NONE)
            {
                SetExpiration(_item.Expiration);

                if (m_Inven.IsMagicCloset)
                {
                    FocusInven_MagicCloset(m_Inven.CheckFocusMagicCloset(_item.TableType, m_SlotNum));
                }
                else if (m_Inven.OnBroochLab)
                {
                    FocusInven_MagicCloset(m_Inven.CheckFocusBroochLab(_item.TableType, m_SlotNum));
                }
                else if (m_Preview.IsUsed(gen))
                {
                    FocusOn();
                }
                SetEquiped(PlayerInfo.Inst.CheckEquipped(gen));
            }
            else
            {
                // Figure-less premium general items count as equipped when their ID is the current
                // waiting room background.
                if (gen.GeneralItemType == "Premium")
                {
                    SetExpiration(_item.Expiration);
                    if (Singleton<WaitingRoomState>.Inst.WaitingRoomBGItemID == _item.ID)
                    {
                        FocusOn();
                        SetEquiped(true);
                    }
                    else
                    {
                        SetEquiped(false);
                    }
                }
                else
                {
                    // Other figure-less general items store a quantity in the expiry field, so it
                    // is shown as a count and never as equipped.
                    SetCount(_item.Expiration);
                    SetEquiped(false);
                }
            }
        }
        else if(_item.TableType == TABLE_TYPE.BLUEPRINT)
        {
            BlueprintInfo blu = ItemManager.Item.GetBlueprintInfo(_item.ID);

            if (isNewInfo)
            {
                m_ItemID = blu.ID;
                m_ItemName.text = blu.ItemName;
                m_ItemInfo = blu;
                m_TableType = _item.TableType;
            }

            if (blu.Condition == ITEM_CONDITION.BASIC || _item.Expiration == "디폴트")
                NGUITools.SetActive(m_DeleteButton, false);
            else
                NGUITools.SetActive(m_DeleteButton, true);

            // Blueprints always show an expiry label and are never marked as equipped.
            SetExpiration(_item.Expiration);
            SetEquiped(false);
        }
        else if(_item.TableType == TABLE_TYPE.MATERIAL)
        {
            MaterialInfo mat = ItemManager.Item.GetMaterialInfo(_item.ID);

            if (isNewInfo)
            {
                m_ItemID = mat.ID;
                m_ItemName.text = mat.ItemName;
                m_ItemInfo = mat;
                m_TableType = _item.TableType;
            }

            if (mat.Condition == ITEM_CONDITION.BASIC || _item.Expiration == "디폴트")
                NGUITools.SetActive(m_DeleteButton, false);
            else
                NGUITools.SetActive(m_DeleteButton, true);
            // Materials can only gain focus in brooch lab mode; in the other modes they stay
            // unfocused after the reset at the top.
            if (m_Inven.OnBroochLab) FocusInven_MagicCloset(m_Inven.CheckFocusBroochLab(_item.TableType, m_SlotNum));
            SetCount(_item.Expiration);
            SetEquiped(false);
        }

        // The reading glasses button appears only for a brooch outside brooch lab mode; every
        // other case hides it.
        if (broochFlag && !m_Inven.OnBroochLab)
            m_ReadingGlasses.SetActive(true);
        else
            m_ReadingGlasses.SetActive(false);
    }

    private void FocusInven_MagicCloset(bool _isFocus)
    {
        // Writes the shared focus flag and shows or hides the closet highlight to match.
        m_isFocus = _isFocus;
        NGUITools.SetActive(m_Focus_MagicCloset, m_isFocus);
    }

    private void FocusInven_MagicCloset(int _slot, bool _isFocus)
    {
        m_isFocus = _isFocus;
        // Changes the highlight only when the slot number matches this item's slot, although the
        // flag is set either way.
        if (m_Item.SlotNum == _slot)
            FocusInven_MagicCloset(m_isFocus);
    }

    public void OpenItemToolTip()
    {
        if(m_Item.TableType == TABLE_TYPE.ACCESSORY)
        {
            // Accessories with no fusion count open no tooltip.
            if (m_Item.FusionCount == 0)
                return;

            AccessoryInfo ai = ItemManager.Item.GetAccItem(m_Item.ID);

            // Only brooches open the inventory's tooltip, which receives both the table entry and
            // this owned item.
            if(ai.Type == ACCESSORY_TYPE.BROOCH)
            {
                m_Inven.m_ItemTooltipScript.Open(ai, m_Item);
            }
        }
    }

    private void SetCount(string _count)
    {
        Vector3 LabelPos = m_ExpirationLabel.transform.localPosition;
        // Exactly "1" takes the singular pieces text; every other string, such as "5" or "0",
        // takes the plural text with the string inserted.
        if(_count == "1")
            _count = string.Format(TextManager.Inst.GetText(TextEnum.Item_Piece), _count);
        else
            _count = string.Format(TextManager.Inst.GetText(TextEnum.Item_Pieces), _count);
        m_ExpirationLabel.text = _count;
        // Counted items use the narrow label layout: width 90 at x -18.
        m_ExpirationLabel.fontSize = 20;
        m_ExpirationLabel.width = 90;
        LabelPos.x = -18.0f;
        // Clearing m_Time stops the one-second tick from overwriting the count with a time.
        m_Time = null;
        m_ExpirationLabel.transform.localPosition = LabelPos;
    }

    private void SetExpiration(string _expiration)
    {
        // Only the x component of the position is changed; y and z keep their current values.
        Vector3 LabelPos = m_ExpirationLabel.transform.localPosition;
        switch (_expiration)
        {
            // "디폴트" shows the indefinite text in a wider label, 136 wide at x -66, and stops the
            // countdown.
            case "디폴트":
                m_ExpirationLabel.text = TextManager.Inst.GetText(TextEnum.Expiration_Indefinite);
                m_ExpirationLabel.fontSize = 20;
                m_ExpirationLabel.width = 136;
                LabelPos.x = -66.0f;
                m_Time = null;
                break;
            // "무기한" shows the same indefinite text in the narrow layout and also stops the
            // countdown.
            case "무기한":
                m_ExpirationLabel.text = TextManager.Inst.GetText(TextEnum.Expiration_Indefinite);
                m_ExpirationLabel.fontSize = 20;
                m_ExpirationLabel.width = 90;
                LabelPos.x = -18.0f;
                m_Time = null;
                break;
            default:
                // Any other value is treated as an expiry time; Expiration(string) stores it in
                // m_Time, which starts the per-second refresh.
                m_ExpirationLabel.text = Expiration(_expiration);
                m_ExpirationLabel.fontSize = 20;
                m_ExpirationLabel.width = 90;
                LabelPos.x = -18.0f;
                break;
        }
        m_ExpirationLabel.transform.localPosition = LabelPos;
    }

    // 기간 설정
    private string Expiration(string _time)
    {
        // Stored before the conversion so UpdateExpiration can recompute the label every tick.
        m_Time = _time;
        // The largest positive unit wins. Example: 1 day 5 hours shows the singular day text with
        // 1; 0 days 2 hours 30 minutes shows the plural hours text with 2.
        System.TimeSpan elapsed = TimeManager.Expiration(_time);

        if (elapsed.Days > 0)
        {
            string tmp = (elapsed.Days != 1) ? TextManager.Inst.GetText(TextEnum.Expiration_Days) : TextManager.Inst.GetText(TextEnum.Expiration_Day);
            return string.Format(tmp, elapsed.Days);
        }
        else
        {
            if (elapsed.Hours > 0)
            {
                string tmp = (elapsed.Hours != 1) ? TextManager.Inst.GetText(TextEnum.Expiration_Hours) : TextManager.Inst.GetText(TextEnum.Expiration_Hour);
                return string.Format(tmp, elapsed.Hours);
            }
            else
            {
                if (elapsed.Minutes > 0)
                {
                    string tmp = (elapsed.Minutes != 1) ? TextManager.Inst.GetText(TextEnum.Expiration_Minutes) : TextManager.Inst.GetText(TextEnum.Expiration_Minute);
                    return string.Format(tmp, elapsed.Minutes);
                }
                else
                {
                    // Under a minute but above zero shows the under-a-minute text; a zero or
                    // negative span, whose TimeSpan components are never positive, shows the
                    // expired text.
                    if (elapsed.Seconds > 0)
                        return TextManager.Inst.GetText(TextEnum.Expiration_UnderMinute);
                    else
                        return TextManager.Inst.GetText(TextEnum.Expiration_Over);
                }
            }
        }
    }

    private string Expiration()
    {
        // Same unit selection as Expiration(string) but reads the stored m_Time, so it is valid
        // only after a timed expiry was set.
        System.TimeSpan elapsed = TimeManager.Expiration(m_Time);

        if (elapsed.Days > 0)
        {
            string tmp = (elapsed.Days != 1) ? TextManager.Inst.GetText(TextEnum.Expiration_Days) : TextManager.Inst.GetText(TextEnum.Expiration_Day);
            return string.Format(tmp, elapsed.Days);
        }
        else
        {
            if (elapsed.Hours > 0)
            {
                string tmp = (elapsed.Hours != 1) ? TextManager.Inst.GetText(TextEnum.Expiration_Hours) : TextManager.Inst.GetText(TextEnum.Expiration_Hour);
                return string.Format(tmp, elapsed.Hours);
            }
            else
            {
                if (elapsed.Minutes > 0)
                {
                    string tmp = (elapsed.Minutes != 1) ? TextManager.Inst.GetText(TextEnum.Expiration_Minutes) : TextManager.Inst.GetText(TextEnum.Expiration_Minute);
                    return string.Format(tmp, elapsed.Minutes);
                }
                else
                {
                    if (elapsed.Seconds > 0)
                        return TextManager.Inst.GetText(TextEnum.Expiration_UnderMinute);
                    else
                        return TextManager.Inst.GetText(TextEnum.Expiration_Over);
                }
            }
        }
    }
}
