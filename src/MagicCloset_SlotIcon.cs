/*
 * Shows one item icon in the magic closet, loading it from an asset bundle and releasing the
 * previous bundle when the icon changes or the slot empties. Clicking a filled slot asks the
 * parent closet UI to remove its item.
 */
using UnityEngine;

public class MagicCloset_SlotIcon : MonoBehaviour {
	protected ABInfo m_IconABInfo;
	protected UITexture m_Tex;
    private ItemTableClass m_Item;
    private MagicCloset_UI m_ClosetUI;

	/// <summary>
	/// -1 means no load is in flight, and any other value is the loader ID of a pending request.
	/// </summary>
	protected int m_LoadingIconID = -1;

	void Awake()
	{
		m_Tex = GetComponent<UITexture>();
	}
    private void Start()
    {
        // The closet UI is expected two levels up the hierarchy.
        m_ClosetUI = transform.parent.parent.GetComponent<MagicCloset_UI>();

    }

	protected void OnDestroy()
	{
		Empty();
	}

	public void AddItem(ItemTableClass _item)
	{
        m_Item = _item;
        ABInfo temp = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID).IconABInfo;

		// Keeps the current texture when the new item uses the same icon, while m_Item is still
		// updated above.
		if(m_IconABInfo == temp)
		{
			return;
		}

		DeleteIcon();

		m_IconABInfo = temp;

		// Touch input stays off until LoadIcon receives the texture.
		TouchCtrl.setTouchUI(false);
		m_LoadingIconID = AssetBundleLoader.Inst.ID;
		AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, string.Empty, m_LoadingIconID, LoadIcon);
	}

    private void OnClick()
    {
        if (m_Item != null)
        {
            m_ClosetUI.RemoveItem(m_Item);
        }
    }

	public void Empty()
	{
		DeleteIcon();
        m_Item = null;
    }

	void LoadIcon(Texture _tex, string _str)
	{
		m_LoadingIconID = -1;
		m_Tex.mainTexture = _tex;
		TouchCtrl.setTouchUI(true);
	}

	void DeleteIcon()
	{
		if(m_IconABInfo != null)
		{
			m_Tex.mainTexture = null;

			// A pending load is cancelled by its ID; a finished one is unloaded by its bundle
			// info.
			if(m_LoadingIconID != -1)
			{
				AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
			}
			else
			{
				AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
			}

			m_IconABInfo = null;
			m_LoadingIconID = -1;
		}
	}
}
