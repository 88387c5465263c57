/*
 * Shows one attendance day's reward. Init finds the child widgets; SetInfo picks the reward
 * fields, styles the background and starts an asynchronous icon load, which LoadIcon finishes.
 * DeleteIcon releases any pending or finished load before the next one starts, and subclasses
 * override SetAttendance and Attendance for check marks.
 */
using UnityEngine;

public class AttendanceSlot : MonoBehaviour
{
	protected UITexture m_Icon;
	protected UISprite m_ItemBG;
	protected MoveLabel m_Label;
	protected ItemSelectCoupon m_Coupon;

	protected ItemInfo m_ItemInfo;

	protected ABInfo		m_IconABInfo;
	/// <summary>
	/// -1 means no load is pending; any other value is the loader ID that DeleteIcon uses to
	/// release an unfinished load.
	/// </summary>
	protected int			m_LoadingIconID = -1;


	void Awake()
	{
		Init();
	}
	protected virtual void Init()
	{
		Transform obj = transform;

		m_Icon = obj.FindChild("Icon").GetComponent<UITexture>();
		m_Label = obj.FindChild("ItemName").GetComponent<MoveLabel>();
		m_ItemBG = obj.FindChild("ItemBG").GetComponent<UISprite>();
		m_Coupon = obj.FindChild("Coupon").GetComponent<ItemSelectCoupon>();
	}

	public void SetInfo(AttendanceInfo _info)
	{
		DeleteIcon();

		eItemType _itemType = eItemType.Item_Acce;
		int _itemSeq = 0;
		GENDER _gend = GENDER.MALE;
		DAY _day = DAY.UNLIMITED;

		// With _gend set to MALE just above, the male reward fields are the ones read.
		if(_gend == GENDER.MALE)
		{
			_itemType = _info.Male_ItemType;
			_itemSeq = _info.Male_ItemSeq;
			m_Label.text = _info.Male_ItemStr;
			_day = _info.Male_Day;
		}
		else
		{
			_itemType = _info.Female_ItemType;
			_itemSeq = _info.Female_ItemSeq;
			m_Label.text = _info.Female_ItemStr;
			_day = _info.Female_Day;
		}
		
	

		//코스튬
		if(_itemType == eItemType.Item_Coupon || _itemType == eItemType.Item_Coupon_ALL)
		{
			CouponTableInfo _info2 = ItemManager.Item.GetCouponInfo(_itemSeq);

			// A coupon with Day 0 gets the coupon slot background; any other Day gets the change
			// slot background.
			if (_info2.Day == 0)
				m_ItemBG.spriteName = "item_popup_coupon_slot_base";
			else
				m_ItemBG.spriteName = "item_popup_change_slot_base";


			m_Coupon.GetComponent<UIWidget>().alpha = 1f;
			m_Coupon.Set(_info2);
			m_Coupon.SetExpiration(_day);

			m_IconABInfo = ItemManager.Item.GetIconABInfo(_itemType, _itemSeq);
			m_LoadingIconID = AssetBundleLoader.Inst.ID;
			AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
		}
		else
		{
			m_ItemInfo = ItemManager.Item.GetItemInfo(CustomFunction.ConvertTableType(_itemType), _itemSeq);
			m_IconABInfo = ItemManager.Item.GetIconABInfo(_itemType, _itemSeq);
			m_LoadingIconID = AssetBundleLoader.Inst.ID;
			AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
		}
	}

	protected void DeleteIcon()
	{
		m_ItemBG.spriteName = "item_slot_blank";

		if (m_IconABInfo != null)
		{
			// A load still in flight is released by its loader ID and path; a finished one is
			// unloaded by its asset info.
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

	protected void LoadIcon(Texture _tex, string _str)
	{
		m_LoadingIconID = -1;
		m_Icon.mainTexture = _tex;

		// Restyles the background from the last looked-up ItemInfo once the icon arrives; a null
		// ItemInfo leaves it unchanged.
		ChangePanel(m_ItemInfo);
	}

	protected void ChangePanel(ItemInfo _info)
	{
		if (_info == null)
			return;

		CustomFunction.SetItemTypeSprite(_info, m_ItemBG);
	}

	public virtual void SetAttendance(bool _isCheck){ }
	public virtual void Attendance(){ }

}
