/*
 * Drives the setup window for hosting a room-punching room: the host picks a reward item and spins
 * four digit wheels to form a room password. Awake preselects general-table item 8 and starts
 * loading its icon. The item window, opened by a coroutine, reports a new choice back through
 * SetSelectedItem. OpenEvent checks the host's balance against the item price and asks for
 * confirmation. OnEvent then turns the centred wheel entries into the password, writes it and the
 * item into Waitingroom_State's room options and switches the mode.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RoomPunchingHost : MonoBehaviour
{
    public UILabel TitleLabel;
    public MoveLabel ItemNameLabel;
    public UILabel ItemPriceLabel;
    public UISprite ItemSlotSprite;
    public UISprite ItemPriceTypeSprite;
    public UITexture ItemIconTexture;

    /// <summary>
    /// Digit wheels; when the room is confirmed, the name of each wheel's centred child is parsed
    /// as that digit.
    /// </summary>
    public UICenterOnChild Thousand;
    public UICenterOnChild Hundred;
    public UICenterOnChild Ten;
    public UICenterOnChild Unit;

    private ItemTableClass m_item;
    private ItemInfo m_itemInfo;

    private ABInfo m_iconABInfo;

    private ModeSetting m_modeSetting;

    /// <summary>
    /// Loader ID of an icon request still in flight, or -1 once LoadedIcon has run; OnDestroy uses
    /// it to choose between cancelling the request and unloading the loaded bundle.
    /// </summary>
    private int m_loadingIconID = -1;

    /// <summary>
    /// Last centred child name per wheel, keyed by the wheel's parent object name.
    /// </summary>
    private Dictionary<string, string> m_preCenterObjectName = new Dictionary<string, string>();

    public void OpenItemWindow()
    {
        StartCoroutine(Co_OpenItemWindow());
    }

    public void OpenEvent()
    {
        // Only cash and game-money prices are checked here; other price types go straight to the
        // confirmation popup.
        if (m_itemInfo.PriceType == PRICE_TYPE.CASH && PlayerInfo.Inst.Cash < m_itemInfo.PriceIndefinite)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
            return;
        }
        if (m_itemInfo.PriceType == PRICE_TYPE.GAMEMONEY && PlayerInfo.Inst.GameMoney < m_itemInfo.PriceIndefinite)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
            return;
        }

        UIManager.Inst.Popup_YesOrNo(TextEnum.RoomPunching_OpenWarning, m_itemInfo.PriceIndefinite.ToString(), OnEvent, YesNoPopup_ButtonType.Normal);
    }

    public void CancelEvent()
    {
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.ROOM_PUNCHING_HOST);
    }

    private void Awake()
    {
        UIScrollView[] ScrollViews = GetComponentsInChildren<UIScrollView>();
        for (int i = 0; i < ScrollViews.Length; ++i)
        {
            ScrollViews[i].SetDragPower(1);
            ScrollViews[i].momentumAmount = 1.0f;
        }

        Thousand.onCenter = OnCenterSoundEffect;
        Hundred.onCenter = OnCenterSoundEffect;
        Ten.onCenter = OnCenterSoundEffect;
        Unit.onCenter = OnCenterSoundEffect;

        ItemTableClass baseItem = new ItemTableClass(TABLE_TYPE.GENERAL, 8);
        TitleLabel.text = TextManager.Inst.GetText(TextEnum.RoomPunching_Setting);
        SetSelectedItem(baseItem);
        m_modeSetting = FindObjectOfType<ModeSetting>();
    }

    private void OnDestroy()
    {
        if (m_loadingIconID != -1)
        {
            AssetBundleLoader.Inst.SetUnload(m_loadingIconID);
        }
        else if (m_iconABInfo != null)
        {
            AssetBundleLoader.Inst.UnloadAsset(m_iconABInfo);
        }
    }

    private void OnCenterSoundEffect(GameObject obj)
    {
        string parentObjectName = obj.transform.parent.name;
        string objName = obj.name;
        // The first centring reported for a wheel only records the child, so the wheels settling
        // into place on open make no sound; later changes play the lock effect.
        if (m_preCenterObjectName.ContainsKey(parentObjectName))
        {
            if (m_preCenterObjectName[parentObjectName] != objName)
            {
                m_preCenterObjectName[parentObjectName] = objName;
                SoundManager.Inst.PlaySE(eSoundEffect.Roll_Lock);
            }
        }
        else
        {
            m_preCenterObjectName.Add(parentObjectName, objName);
        }
    }

    private void LoadedIcon(Texture tex, string str)
    {
        m_loadingIconID = -1;
        ItemIconTexture.mainTexture = tex;
        CustomFunction.SetDimension(m_itemInfo, ItemIconTexture, 148, 88);
    }

    private void SetSelectedItem(ItemTableClass item)
    {
        // Choosing the item already shown is ignored, so its icon is not requested a second time.
        if (m_item != null && m_item.TableType == item.TableType && m_item.ID == item.ID) return;

        m_item = item;
        m_itemInfo = ItemManager.Item.GetItemInfo(m_item.TableType, m_item.ID);

        ItemSlotSprite.spriteName = CustomFunction.GetItemSlotSpriteName(m_itemInfo);
        ItemNameLabel.SetText(m_itemInfo.ItemName);

        ItemPriceLabel.text = m_itemInfo.PriceIndefinite.ToString();
        ItemPriceTypeSprite.spriteName = CustomFunction.GetItemPriceSpriteName(m_itemInfo.PriceType);

        // The ID is stored before the request so that OnDestroy can cancel it if the window closes
        // before LoadedIcon runs.
        m_loadingIconID = AssetBundleLoader.Inst.ID;
        m_iconABInfo = m_itemInfo.IconABInfo;
        AssetBundleLoader.Inst.LoadTexture(m_iconABInfo, m_iconABInfo.Path, m_loadingIconID, LoadedIcon);
    }

    private void OnEvent(bool isYes)
    {
        if (isYes)
        {
            // This check happens after the Yes answer, and a failed check returns without removing
            // the UI, so the window stays open for another try.
            if (!Waitingroom_State.Inst.IsThereUseableSlot)
            {
                UIManager.Inst.Popup_Message(TextEnum.RoomPunching_SlotError);
                return;
            }

            int thousand = int.Parse(Thousand.centeredObject.name);
            int hundred = int.Parse(Hundred.centeredObject.name);
            int ten = int.Parse(Ten.centeredObject.name);
            int unit = int.Parse(Unit.centeredObject.name);

            // Each wheel adds the digits of its parsed value, so centred names 0, 7, 3 and 9 give
            // "0739"; a name that is not a whole number makes int.Parse throw before anything is
            // stored.
            string password = thousand.ToString() + hundred.ToString() + ten.ToString() + unit.ToString();
            PlayerPrefsManager.SetRoomPassword(password);

            Waitingroom_State.Inst.m_RoomOption.m_Password = password;
            Waitingroom_State.Inst.m_RoomOption.m_isSecret = true;
            Waitingroom_State.Inst.m_RoomOption.m_ItemType = (byte)m_item.TableType;
            Waitingroom_State.Inst.m_RoomOption.m_ItemNumber = (uint)m_item.ID;
            Waitingroom_State.Inst.m_RoomOption.m_ItemUseType = 4;

            m_modeSetting.ChangeRoomInfo(GAMEMODE.ROOM_PUNCHING);
            SceneManager.Inst.RemoveUI_AddScene(UITYPE.ROOM_PUNCHING_HOST);
        }
    }

    private IEnumerator Co_OpenItemWindow()
    {
        SceneManager.Inst.CreateUI_AddScene(UITYPE.ITEM_WINDOW);

        while (!UIManager.Inst.Loaded(UITYPE.ITEM_WINDOW))
        {
            yield return null;
        }

        GameObject obj = UIManager.Inst.UIObj(UITYPE.ITEM_WINDOW);
        if (obj == null) yield break;
        ItemWindow scr = obj.GetComponent<ItemWindow>();

        // Passing SetSelectedItem lets the item window report the chosen item straight back into
        // this window.
        scr.InitEventItemWindow(SetSelectedItem);
    }
}
