/*
 * Fills one grid cell with a blueprint, or hides the cell when given null. Its icon loads
 * asynchronously under a request ID from AssetBundleLoader. On destroy, the slot cancels the load
 * if it is still pending and unloads the asset if it has finished. A click hands the stored item
 * back to the manager that filled the slot.
 */
using UnityEngine;

/// <summary>
/// Blueprint Slot
/// Blueprint Manager에서 사용하는 Slot
/// </summary>
public class BlueprintSlot : MonoBehaviour
{
    public UISprite Type;
    public UITexture Icon;
    public UISprite Cooltime;
    public UILabel Limit;
    public MoveLabel Name;

    BlueprintManager m_manager;
    ItemTableClass m_item;
    BlueprintInfo m_itemInfo;

    ABInfo m_abInfo;
    int m_loadingIconID;

    void OnDestroy()
    {
        if (m_loadingIconID != -1)
        {
            AssetBundleLoader.Inst.SetUnload(m_loadingIconID);
        }
        else if (m_abInfo != null)
        {
            AssetBundleLoader.Inst.UnloadAsset(m_abInfo);
        }
    }

    void OnClick()
    {
        m_manager.OnBlueprint(m_item);
    }

    public void SetBlueprint(ItemTableClass item, BlueprintManager manager)
    {
        if (item != null)
        {
            m_manager = manager;
            m_item = item;
            m_itemInfo = ItemManager.Item.GetBlueprintInfo(item.ID);
            Type.spriteName = CustomFunction.GetSlotBgName(m_itemInfo);

            // The cooldown overlay is hidden when there is no next time, when TimeManager.Compare
            // returns false, or when reloading is disabled; otherwise its alpha is left as it is.
            if (item.NextDiyTime == string.Empty ||
                TimeManager.Compare(item.NextDiyTime) == false ||
                m_itemInfo.IsReloadEnable == false)
                Cooltime.alpha = 0.0f;

            // This literal expiration marker is shown as the localized indefinite text; any other
            // value is formatted by TimeManager.
            if (item.Expiration == "무기한")
                Limit.text = TextManager.Inst.GetText(TextEnum.Expiration_Indefinite);
            else
                Limit.text = TimeManager.Expiration_Str(item.Expiration);

            Name.SetText(m_itemInfo.ItemName);

            m_abInfo = m_itemInfo.IconABInfo;
            // The request ID is kept so OnDestroy can cancel a load that has not finished.
            m_loadingIconID = AssetBundleLoader.Inst.ID;
            AssetBundleLoader.Inst.LoadTexture(m_abInfo, m_abInfo.Path, m_loadingIconID, LoadedIcon);
        }
        else
        {
            NGUITools.SetActive(this.gameObject, false);
        }
    }

    private void LoadedIcon(Texture tex, string str)
    {
        // Setting -1 marks the load as done, so OnDestroy unloads the asset instead of cancelling
        // a request.
        m_loadingIconID = -1;
        Icon.mainTexture = tex;

        CustomFunction.SetDimension(m_itemInfo, Icon, 148, 88);
    }
}
