/*
 * Shows a hidden panel with an item's icon and five bonus values. Open records the icon's bundle
 * info and the loader's current ID, requests the texture with SetIcon as the callback, fills the
 * value labels and then activates the panel. SetIcon applies the texture and clears the stored ID.
 * On disable, that ID decides how the icon is released.
 */
using UnityEngine;

public class ItemTooltip : MonoBehaviour 
{
    const int DEFAULT_ID = -1;

    public UITexture ItemIcon;

    public UILabel BeatLabel;
    public UILabel ExpLabel;
    public UILabel FamPointLabel;
    public UILabel CouplePointLabel;
    public UILabel LuckyCoinLabel;
    public UILabel BeatValue;
    public UILabel ExpValue;
    public UILabel FamPointValue;
    public UILabel CouplePointValue;
    public UILabel LuckyCoinValue;

    ABInfo m_icon;
    /// <summary>
    /// Holds the load request ID from Open until SetIcon runs; DEFAULT_ID means no request is
    /// waiting.
    /// </summary>
    int m_iconID = DEFAULT_ID;

    void Start()
    {
        gameObject.SetActive(false);

        BeatLabel.text = TextManager.Inst.GetText(TextEnum.Beat);
        ExpLabel.text = TextManager.Inst.GetText(TextEnum.ExpText);
        FamPointLabel.text = TextManager.Inst.GetText(TextEnum.Collection_Bonus_4);
        CouplePointLabel.text = TextManager.Inst.GetText(TextEnum.Collection_Bonus_3);
        LuckyCoinLabel.text = TextManager.Inst.GetText(TextEnum.LuckyCoin);
    }

    void OnDisable()
    {
        // If SetIcon has not run yet, the request is released by ID; otherwise the loaded icon
        // asset is unloaded.
        if(m_iconID != DEFAULT_ID)
        {
            AssetBundleLoader.Inst.SetUnload(m_iconID);
        }
        else if(m_icon != null)
        {
            AssetBundleLoader.Inst.UnloadAsset(m_icon);
        }
    }

    public void Open(ItemInfo info, ItemTableClass item)
    {
        m_icon = info.IconABInfo;
        // Read before LoadTexture so that the same ID is passed to the load and kept for
        // OnDisable.
        m_iconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_icon, m_icon.Path, m_iconID, SetIcon);

        // A BeatBonusRate of 15 shows as "+15%"; the two point bonuses have no percent sign.
        BeatValue.text = string.Format("+{0}%", item.BeatBonusRate);
        ExpValue.text = string.Format("+{0}%", item.ExpBonusRate);
        FamPointValue.text = string.Format("+{0}", item.FamPointBonus);
        CouplePointValue.text = string.Format("+{0}", item.CouplePointBonus);
        LuckyCoinValue.text = string.Format("+{0}%", item.LuckyCoinBonusRate);

        gameObject.SetActive(true);
    }

    void SetIcon(Texture tex, string str)
    {
        ItemIcon.mainTexture = tex;
        m_iconID = DEFAULT_ID;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
    
}
