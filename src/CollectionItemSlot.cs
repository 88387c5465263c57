using UnityEngine;

/// <summary>
/// One item of a collection row: icon, name, and whether the player has collected it. A tap
/// tries it on the character shown.
/// </summary>
public class CollectionItemSlot : MonoBehaviour
{
    public UITexture m_Icon;
    public UILabel m_Name;
    public UISprite m_Check;

    private ItemInfo m_Item;
    private int m_IconID = -1;

    public void SetItem(CollectionData_User _data, int _slot)
    {
        m_Item = _data.GetItem(_slot);
        m_Check.enabled = _data.GetState(_slot);
        m_Name.text = m_Item != null ? m_Item.ItemName : string.Empty;
        if (m_IconID != -1)
            AssetBundleLoader.Inst.SetUnload(m_IconID);
        m_IconID = -1;
        m_Icon.mainTexture = null;
        if (m_Item == null || m_Item.IconABInfo == null)
            return;
        m_IconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_Item.IconABInfo, m_Item.ItemName, m_IconID, Loaded);
    }

    void OnClick()
    {
        Collection_UI ui = GetComponentInParent<Collection_UI>();
        if (ui != null)
            ui.TryOn(m_Item);
    }

    private void Loaded(Texture _tex, string _name, int _id)
    {
        if (_id != m_IconID)
            return;
        m_IconID = -1;
        m_Icon.mainTexture = _tex;
    }
}
