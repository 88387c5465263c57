/*
 * Shows the item won on the result screen with a pop and fade animation, and signals when it is
 * done through the public m_Wait flag that Result_Bar polls. SetInfo picks magic or common slot
 * sprites, sets the item background and starts the icon texture load. The animation starts only
 * when LoadIcon receives the texture, and it then waits until the GameResult_LevelUP script clears
 * its own m_Wait. With no item, m_Wait is cleared at once so nothing waiting on it is held.
 */
using UnityEngine;
using System.Collections;

public class Result_GetItem : MonoBehaviour
{
    protected ABInfo m_IconABInfo;
    protected int m_LoadingIconID = -1;


	private UITexture m_ItemIcon;
	private UISprite m_ItemBG;
	private UISprite m_Slot;
	private UISprite m_SlotBG;
	private TweenRotation m_TweenRot;

	private UIWidget m_Widget;
	private Transform m_TR;
	/// <summary>
	/// Stays true until the animation ends or SetInfo finds that no item was received.
	/// </summary>
	public bool m_Wait = true;
	private GameResult_LevelUP m_Delay;

	void Awake () {
		m_TR = transform;
		m_ItemIcon = m_TR.FindChild("ItemIcon").GetComponent<UITexture>();
		m_ItemBG = m_TR.FindChild("ItemBG").GetComponent<UISprite>();
		m_Slot = m_TR.FindChild("Slot").GetComponent<UISprite>();
		m_SlotBG = m_TR.FindChild("SlotBG").GetComponent<UISprite>();
		m_TweenRot = m_TR.FindChild("SlotBG").GetComponent<TweenRotation>();
		m_Widget = m_TR.GetComponent<UIWidget>();
	}
	
    void OnDestroy()
    {
        DeleteIcon();
    }
	
	IEnumerator Animation()
	{
		while (m_Delay.m_Wait == true)
		{
			yield return null;
		}

		float time = 0f;
		m_TweenRot.PlayForward();
		// For about ten ticks the scale grows by 0.07 per tick, the remaining ticks shrink it by
		// 0.08, and the scale is then reset to one.
		while (time < 0.125f)
		{
			if (m_Widget.alpha < 1f)
				m_Widget.alpha += 0.1f;
			if (time < 0.1f)
			{
				m_TR.localScale += new Vector3(0.07f, 0.07f, 0.07f);
			}
			else
			{
				m_TR.localScale -= new Vector3(0.08f, 0.08f, 0.08f);
			}
			time += 0.01f;
			yield return new WaitForSeconds(0.01f);
		}
		SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemGet);
		m_TR.localScale = Vector3.one;
		// The icon holds for 2.5 s, then over about 50 ticks it fades by 0.03 and rises one unit
		// per tick.
		yield return new WaitForSeconds(2.5f);
		time = 0;

		while (time < 0.5f)
		{
			m_Widget.alpha -= 0.03f;
			m_TR.localPosition += new Vector3(0, 1f, 0);
			yield return new WaitForSeconds(0.01f);
			time += 0.01f;
		}
		m_TweenRot.enabled = false;
		// Clearing this flag releases the Animation coroutine in Result_Bar.
		m_Wait = false;
	}

	public void SetInfo(ResultSlot _info, GameResult_LevelUP _levelScript)
	{
		m_Delay = _levelScript;
		if (_info.isGetItem == false)
		{
			m_Wait = false;
			return;
		}

		if (_info.Flag[(int)Result_SlotFlag.IsMagicItem])
		{
			m_Slot.spriteName = "result_receive_magic_slot";
			m_SlotBG.spriteName = "result_receive_magic_bg";
		}
		else
		{
			m_Slot.spriteName = "result_receive_common_slot";
			m_SlotBG.spriteName = "result_receive_common_bg";
		}

		TABLE_TYPE type = (TABLE_TYPE)_info.ItemType;
		ItemInfo info = ItemManager.Item.GetItemInfo(type, _info.ItemID);
		CustomFunction.SetItemTypeSprite(info, m_ItemBG);
        m_IconABInfo = ItemManager.Item.GetIconABInfo((eItemType)_info.ItemType, _info.ItemID);
        {
            m_LoadingIconID = AssetBundleLoader.Inst.ID;
            AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
        }		
	}

    private void DeleteIcon()
    {
        if (m_IconABInfo != null)
        {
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

    /// <summary>
    /// Resetting the ID marks the load as done for DeleteIcon; the animation begins only once the
    /// texture exists.
    /// </summary>
    private void LoadIcon(Texture _tex, string _str)
    {
        m_LoadingIconID = -1;
        m_ItemIcon.mainTexture = _tex;
        StartCoroutine(Animation());
    }
}
