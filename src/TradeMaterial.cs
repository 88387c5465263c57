/*
 * One recyclable slot in the sell window's scrolling item list. TradeSellWindow calls Init
 * whenever the slot is bound to an item. Init swaps the asset-bundle icon, sets the slot sprite,
 * count text and cooldown overlay by item table type, and hooks the button's press, release and
 * cancel events. Pressing reports the slot's real index to the window, which starts a repeating
 * count increase, and release or cancel stops it. The focus highlight follows the window's
 * selected real index, so it stays on the right item when slots are reused for other rows.
 */
using UnityEngine;

public class TradeMaterial : MonoBehaviour
{
    public UITexture m_Material;
    public UISprite m_Background;
    public UISprite m_ItemType;
    public UISprite m_Focus;
    public MoveLabel m_MoveLabel;
    public UILabel m_ItemCount;

    public UIDragScrollView m_Drag;
    public CustomButtonSingle m_Button;
    public UISprite m_CoolTimeSprite;

    /// <summary>
    /// Position of the item in the window's full list; m_wrapIndex is the slot's position among the
    /// reusable slot objects.
    /// </summary>
    private int m_realIndex;
    private int m_wrapIndex;
    private ItemInfo m_info;
    private TradeSellWindow m_sellWindow;

    private EventDelegate m_onpressEvent;
    private EventDelegate m_depressEvent;
    private EventDelegate m_cancelEvent;

    protected ABInfo m_IconABInfo = null;
    protected int m_LoadingIconID = -1;

    void Awake()
    {
        // One delegate instance of each kind is kept and handed to the button on every Init.
        if (m_onpressEvent == null)
        {
            m_onpressEvent = new EventDelegate(SelectMaterial);
            m_depressEvent = new EventDelegate(DeselectMaterial);
            m_cancelEvent = new EventDelegate(DeselectMaterial);
        }
    }

    void OnDestroy()
    {
        DeleteIcon();
    }

    public TradeMaterial Init(int _realIndex, int _wrapIndex, ItemTableClass _item, ItemInfo _info, TradeSellWindow _sellWindow)
    {
        m_realIndex = _realIndex;
        m_wrapIndex = _wrapIndex;
        m_info = _info;
        m_sellWindow = _sellWindow;


        // The previous icon is released here before m_IconABInfo is replaced.
        DeleteIcon();
        m_IconABInfo = m_info.IconABInfo;
        m_LoadingIconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);

        if (m_info.TableType == TABLE_TYPE.MATERIAL)
        {
            if (((MaterialInfo)m_info).RatingType == RATING_TYPE.MAGIC)
            {
                m_ItemType.spriteName = "item_slot_magic_material";
            }
            else
            {
                m_ItemType.spriteName = "item_slot_material";
            }
            if(m_info.InvenCount > 1)
            {
                m_ItemCount.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Pieces), m_info.InvenCount.ToString());
            }
            else
            {
                m_ItemCount.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Piece), m_info.InvenCount.ToString());
            }
            // Materials never show the cooldown overlay.
            m_CoolTimeSprite.alpha = 0f;
        }
        else if (m_info.TableType == TABLE_TYPE.BLUEPRINT)
        {
            m_ItemType.spriteName = CustomFunction.GetSlotBgName(((BlueprintInfo)m_info));
            m_ItemCount.text = TextManager.Inst.GetText(TextEnum.Expiration_Indefinite);
            // The overlay shows only when the item has a non-empty Expiration and
            // TimeManager.Compare returns true for its NextDiyTime.
            if (_item.Expiration == string.Empty || TimeManager.Compare(_item.NextDiyTime) == false)
                m_CoolTimeSprite.alpha = 0f;
            else
                m_CoolTimeSprite.alpha = 1f;
        }

        m_MoveLabel.SetText(m_info.ItemName);
        // Same creation as in Awake, for the case where Init runs before this component's Awake.
        if (m_onpressEvent == null)
        {
            m_onpressEvent = new EventDelegate(SelectMaterial);
            m_depressEvent = new EventDelegate(DeselectMaterial);
            m_cancelEvent = new EventDelegate(DeselectMaterial);
        }

        m_Button.AddPressEvent(m_onpressEvent);
        m_Button.AddDepressEvent(m_depressEvent);
        m_Button.AddCancelEvent(m_cancelEvent);

        // The highlight is decided from the window's current selection, not carried over from
        // whatever item the slot showed before.
        if (m_sellWindow.GetSelectedMaterialIndex() == m_realIndex)
        {
            Focusing();
        }
        else
        {
            Unfocusing();
        }

        return this;
    }

    private void DeleteIcon()
    {
        if (m_IconABInfo != null)
        {
            // A pending load is cancelled by its loader ID and path; a completed one is unloaded
            // through the ABInfo.
            if (m_LoadingIconID != -1)
            {
                AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
            }
            else
            {
                AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
            }
            m_IconABInfo = null;
        }
    }

    void LoadIcon(Texture _tex, string _str)
    {
        // Setting -1 marks the load complete for DeleteIcon.
        m_LoadingIconID = -1;
        m_Material.mainTexture = _tex;
        CustomFunction.SetDimension(m_info, m_Material, 148, 88);
    }

    public void UpdateMaterialInfo()
    {
        if (m_info.InvenCount > 1)
        {
            m_ItemCount.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Pieces), m_info.InvenCount.ToString());
        }
        else
        {
            m_ItemCount.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Piece), m_info.InvenCount.ToString());
        }
    }

    public void SelectMaterial()
    {
        // A new item is selected with initialization, which resets the window's count and price;
        // pressing the already selected item only resumes counting up from the current count.
        if (m_sellWindow.GetSelectedMaterialIndex() != m_realIndex)
        {
            m_sellWindow.SelectMaterial(m_realIndex, m_wrapIndex, true, CustomFunction.IsMultiSelectItem(m_info));
            // Focus is set after the window call, which has already unfocused the previously
            // selected slot.
            Focusing();
        }
        else
        {
            m_sellWindow.SelectMaterial(m_realIndex, m_wrapIndex, false, CustomFunction.IsMultiSelectItem(m_info));
        }
    }

    public void DeselectMaterial()
    {
        // Called on release and on cancel, ending the repeating add started by the press.
        m_sellWindow.DeselectMaterial();
    }

    public void Focusing()
    {
        m_Focus.alpha = 1.0f;
    }

    public void Unfocusing()
    {
        m_Focus.alpha = 0.0f;
    }
}
