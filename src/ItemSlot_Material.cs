/*
 * Shows one crafting material inside the Blueprint view: its icon, its count in yellow when the
 * requirement is met or red when it isn't, and a frame sprite chosen by rating. A click highlights
 * the slot, reports its index to EventHub, and opens the Blueprint's MaterialPopup next to the
 * slot. SetBlueprint must be called before a click, because ShowMaterialInfo reads the Blueprint.
 * Icons load asynchronously, and DeleteIcon releases the previous one before each new load and
 * when the slot is destroyed.
 */
using UnityEngine;

public class ItemSlot_Material : MonoBehaviour
{
    public CustomButtonSingle_Drag BackButton;
    public CustomButtonSingle_Drag SlotButton;
    public UITexture MainTexture;

    public UISprite SlotSprite;
    public UISprite FocuseSprite;

    public UILabel CountLabel;

    protected ABInfo m_IconABInfo;
    /// <summary>
    /// -1 means no icon request is pending; any other value is the ID of a load still in progress.
    /// </summary>
    protected int m_LoadingIconID = -1;

    Transform m_tr;
    int m_slotIndex;
    MaterialInfo m_info;
    Blueprint m_blueprint;

    void Awake()
    {
        m_tr = transform;
        SlotButton.AddEvent(new EventDelegate(ShowMaterialInfo));
    }

    void OnEnable()
    {
        FocuseSprite.alpha = 0;
    }

    void OnDestroy()
    {
        DeleteIcon();
    }

    void ShowMaterialInfo()
    {
        FocuseSprite.alpha = 1;
        EventHub.SelectMaterial(m_slotIndex);
        Vector3 slotPos = m_tr.position;
        // Offsets the popup by half the focus sprite's size, so a 100 by 80 sprite moves it 50
        // right and 40 up from the slot's position.
        Vector2 localAdjustPos = new Vector2(FocuseSprite.width / 2f, FocuseSprite.height / 2f);
        m_blueprint.MaterialPopup.SetBlueprint(m_blueprint);
        m_blueprint.MaterialPopup.Open(m_info, slotPos, localAdjustPos);
    }

    public void SetBlueprint(Blueprint bp)
    {
        m_blueprint = bp;
    }

    public void SetInfo(int _slotIndex, MaterialInfo _info, string _count, bool _isSatisfy)
    {
        // A null material hides the slot and leaves its previous state untouched.
        if (_info == null)
        {
            NGUITools.SetActive(this.gameObject, false);
            return;
        }
        NGUITools.SetActive(this.gameObject, true);

        m_slotIndex = _slotIndex;
        m_info = _info;

        CountLabel.text = _count;
        if (_isSatisfy == true)
            CountLabel.color = Color.yellow;
        else
            CountLabel.color = Color.red;

        if(_info.RatingType == RATING_TYPE.MAGIC)
            SlotSprite.spriteName = "item_slot_magic_material";
        else
            SlotSprite.spriteName = "item_slot_material";

        // Releases the old icon before asking for a new one on every call, even when the material
        // is unchanged.
        DeleteIcon();

        m_IconABInfo = _info.IconABInfo;
        m_LoadingIconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);

        NGUITools.SetActive(this.gameObject, true);
    }

    public void UpdateDragEvent(EventDelegate closeED)
    {
        // Dragging either button fires the given delegate; MaterialPopup passes its close delegate
        // here.
        SlotButton.AddDragEvent(closeED);
        BackButton.AddDragEvent(closeED);
    }

    public void UnSelected()
    {
        FocuseSprite.alpha = 0;
    }

    private void DeleteIcon()
    {
        if (m_IconABInfo != null)
        {
            // A pending load is cancelled by ID and path; a finished one is unloaded through its
            // ABInfo.
            if (m_LoadingIconID != -1)
                AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
            else
                AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
            m_IconABInfo = null;
        }
    }

    private void LoadIcon(Texture _tex, string _str)
    {
        m_LoadingIconID = -1;
        MainTexture.mainTexture = _tex;
    }
}
