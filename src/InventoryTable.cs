using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's inventory: the owned items of each table type by inventory slot, the stack count
/// of counted items, the discount coupons, and the figures the shop has already offered for sale.
/// The user-info answers rebuild one table type at a time (RemoveInven, then AddInven per item).
/// A figure (body type) is owned as its general item, ItemTable.GetFigureID.
/// </summary>
public class InventoryTable : MonoBehaviour
{
	private Dictionary<TABLE_TYPE, Dictionary<int, ItemTableClass>> m_Inven = new Dictionary<TABLE_TYPE, Dictionary<int, ItemTableClass>>();
	private Dictionary<TABLE_TYPE, Dictionary<int, int>> m_Count = new Dictionary<TABLE_TYPE, Dictionary<int, int>>();
	private List<CouponInfo> m_Coupons = new List<CouponInfo>();
	private CouponInfo m_NoCoupon;
	private HashSet<FIGURE> m_RequestedFigure = new HashSet<FIGURE>();

	#region items
	/// <summary>
	/// Puts the item in its slot of its table type; an item already in that slot is replaced.
	/// </summary>
	public void AddInven(ItemTableClass _item, int _slot)
	{
		_item.SlotNum = _slot;
		Table(_item.TableType)[_slot] = _item;
	}

	/// <summary>
	/// Empties one table type, items and counts, before the server sends it again.
	/// </summary>
	public void RemoveInven(TABLE_TYPE _type)
	{
		Table(_type).Clear();
		foreach (int id in new List<int>(Counts(_type).Keys))
			SetItemCount(_type, id, 0);
		Counts(_type).Clear();
	}

	/// <summary>
	/// The owned item of that ID (the worn one first when several are owned), or null.
	/// </summary>
	public ItemTableClass GetInvenItem(TABLE_TYPE _type, int _id)
	{
		ItemTableClass found = null;
		foreach (ItemTableClass item in Table(_type).Values)
		{
			if (item.ID != _id)
				continue;
			if (item.IsUsed)
				return item;
			if (found == null || item.SlotNum < found.SlotNum)
				found = item;
		}
		return found;
	}

	public ItemTableClass GetInvenItem_Slot(TABLE_TYPE _type, int _slot)
	{
		ItemTableClass item;
		Table(_type).TryGetValue(_slot, out item);
		return item;
	}

	/// <summary>
	/// The inventory slot of the owned item of that ID, -1 when it is not owned.
	/// </summary>
	public int GetSlotNum(TABLE_TYPE _type, int _id)
	{
		ItemTableClass item = GetInvenItem(_type, _id);
		return item != null ? item.SlotNum : -1;
	}

	/// <summary>
	/// The inventory slot of the figure's general item, -1 when the figure is not owned.
	/// </summary>
	public int GetSlotNum(FIGURE _figure)
	{
		return GetSlotNum(TABLE_TYPE.GENERAL, ItemManager.Item.GetFigureID(_figure));
	}

	public bool CheckPurchase(TABLE_TYPE _type, int _id)
	{
		return GetInvenItem(_type, _id) != null;
	}

	/// <summary> Whether the player owns the figure; an item made for every figure (COMMON, the accessories) fits any. </summary>
	public bool isHavingFigure(FIGURE _figure)
	{
		return _figure == FIGURE.COMMON || GetSlotNum(_figure) != -1;
	}

	public int GetItemCount(TABLE_TYPE _type, int _id)
	{
		int count;
		return Counts(_type).TryGetValue(_id, out count) ? count : 0;
	}

	/// <summary> The stack count of a counted item, also kept on its table row (ItemInfo.InvenCount). </summary>
	public void SetItemCount(TABLE_TYPE _type, int _id, int _count)
	{
		Counts(_type)[_id] = _count;
		ItemInfo info = ItemManager.Item.GetItemInfo(_type, _id);
		if (info != null)
			info.InvenCount = _count;
	}

	public List<ItemTableClass> GetBlueprintItem()
	{
		return new List<ItemTableClass>(Table(TABLE_TYPE.BLUEPRINT).Values);
	}

	/// <summary>
	/// The materials and blueprints the table marks as tradable.
	/// </summary>
	public List<ItemTableClass> GetTradeEnableItem()
	{
		List<ItemTableClass> list = new List<ItemTableClass>();
		foreach (ItemTableClass item in Table(TABLE_TYPE.MATERIAL).Values)
		{
			MaterialInfo info = ItemManager.Item.GetMaterialInfo(item.ID);
			if (info != null && info.IsTradeEnable)
				list.Add(item);
		}
		foreach (ItemTableClass item in Table(TABLE_TYPE.BLUEPRINT).Values)
		{
			BlueprintInfo info = ItemManager.Item.GetBlueprintInfo(item.ID);
			if (info != null && info.IsTradeEnable)
				list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// A facial face is an expression laid over a plain face, so it can only be bought by someone
	/// who owns a plain (non-facial) face of that figure.
	/// </summary>
	public bool HaveEmptyFace(FIGURE _figure)
	{
		foreach (ItemTableClass item in Table(TABLE_TYPE.PARTS).Values)
		{
			PartsInfo info = ItemManager.Item.GetPartsItem(item.ID);
			if (info == null || info.Type != PARTS_TYPE.PART_FACE || info.Figure != _figure)
				continue;
			if (info.Category != PARTS_CATEGORY.F_FACE_FACIAL && info.Category != PARTS_CATEGORY.M_FACE_FACIAL)
				return true;
		}
		return false;
	}
	#endregion

	#region worn slots
	/// <summary>
	/// The slots of what is worn now, from the items marked used: the figure, each part, the set
	/// and the accessories by type. A new record each call, free for the caller to change.
	/// </summary>
	public FigureChar_Slot GetUsedItemSlot()
	{
		FigureChar_Slot slot = new FigureChar_Slot();
		slot.m_Figure = PlayerInfo.Inst.Figure;

		foreach (ItemTableClass item in Table(TABLE_TYPE.PARTS).Values)
		{
			if (!item.IsUsed)
				continue;
			PartsInfo info = ItemManager.Item.GetPartsItem(item.ID);
			if (info == null)
				continue;
			switch (info.Type)
			{
				case PARTS_TYPE.PART_HAIR: slot.m_HairSlot = item.SlotNum; break;
				case PARTS_TYPE.PART_FACE: slot.m_FaceSlot = item.SlotNum; break;
				case PARTS_TYPE.PART_TUNIC: slot.m_TunicSlot = item.SlotNum; break;
				case PARTS_TYPE.PART_PANTS: slot.m_PantsSlot = item.SlotNum; break;
				case PARTS_TYPE.PART_SHOES: slot.m_ShoesSlot = item.SlotNum; break;
			}
		}

		foreach (ItemTableClass item in Table(TABLE_TYPE.SET).Values)
		{
			if (!item.IsUsed)
				continue;
			SetInfo info = ItemManager.Item.GetSetItem(item.ID);
			slot.m_SetSlot = item.SlotNum;
			if (info != null)
				slot.m_SetType = info.Type;
		}

		foreach (ItemTableClass item in Table(TABLE_TYPE.ACCESSORY).Values)
		{
			if (!item.IsUsed)
				continue;
			AccessoryInfo info = ItemManager.Item.GetAccItem(item.ID);
			if (info != null)
				slot.m_Acc[info.Type] = item.SlotNum;
		}

		return slot;
	}

	/// <summary>
	/// Records a new outfit as worn: the parts, set and accessories in the record's slots (and the
	/// record's figure) become the used items, every other one of those types is taken off.
	/// </summary>
	public void SetUsedItemSlot(FigureChar_Slot _slot)
	{
		HashSet<int> parts = new HashSet<int> { _slot.m_HairSlot, _slot.m_FaceSlot, _slot.m_TunicSlot, _slot.m_PantsSlot, _slot.m_ShoesSlot };
		foreach (ItemTableClass item in Table(TABLE_TYPE.PARTS).Values)
			item.IsUsed = parts.Contains(item.SlotNum);

		foreach (ItemTableClass item in Table(TABLE_TYPE.SET).Values)
			item.IsUsed = item.SlotNum == _slot.m_SetSlot;

		HashSet<int> accs = new HashSet<int>(_slot.m_Acc.Values);
		foreach (ItemTableClass item in Table(TABLE_TYPE.ACCESSORY).Values)
			item.IsUsed = accs.Contains(item.SlotNum);

		if (_slot.m_Figure != FIGURE.NONE)
		{
			int figureSlot = GetSlotNum(_slot.m_Figure);
			foreach (ItemTableClass item in Table(TABLE_TYPE.GENERAL).Values)
			{
				if (IsFigureItem(item.ID))
					item.IsUsed = item.SlotNum == figureSlot;
			}
		}
	}

	/// <summary>
	/// The slot of the worn brooch of that ID, -1 when it is not owned.
	/// </summary>
	public int GetUsedBroochSlotNumber(int _id)
	{
		return GetSlotNum(TABLE_TYPE.ACCESSORY, _id);
	}

	/// <summary>
	/// The slots of each figure's default outfit (figures 1 to 8), as the inventory holds them.
	/// </summary>
	public Dictionary<FIGURE, FigureChar_Slot> GetDefaultParts()
	{
		Dictionary<FIGURE, FigureChar_Slot> dic = new Dictionary<FIGURE, FigureChar_Slot>();
		for (int i = 1; i < 9; i++)
			dic[(FIGURE)i] = GetDefaultPartsSlot((FIGURE)i);
		return dic;
	}

	public FigureChar_Slot GetDefaultPartsSlot(FIGURE _figure)
	{
		FigureChar def = ItemManager.Item.GetDefaultFigureInfo(_figure);
		FigureChar_Slot slot = new FigureChar_Slot();
		slot.m_Figure = _figure;
		if (def == null)
			return slot;

		slot.m_HairSlot = GetSlotNum(TABLE_TYPE.PARTS, def.m_Hair);
		slot.m_FaceSlot = GetSlotNum(TABLE_TYPE.PARTS, def.m_Face);
		slot.m_TunicSlot = GetSlotNum(TABLE_TYPE.PARTS, def.m_Tunic);
		slot.m_PantsSlot = GetSlotNum(TABLE_TYPE.PARTS, def.m_Pants);
		slot.m_ShoesSlot = GetSlotNum(TABLE_TYPE.PARTS, def.m_Shoes);
		foreach (KeyValuePair<ACCESSORY_TYPE, AccessoryInfo> acc in def.m_Acc)
		{
			int accSlot = GetSlotNum(TABLE_TYPE.ACCESSORY, acc.Value.ID);
			if (accSlot != -1)
				slot.m_Acc[acc.Key] = accSlot;
		}
		return slot;
	}
	#endregion

	#region figures offered in the shop
	public void InitRequestFigure()
	{
		m_RequestedFigure.Clear();
	}

	public void RequestFigure(FIGURE _figure)
	{
		m_RequestedFigure.Add(_figure);
	}

	public bool IsRequestedFigure(FIGURE _figure)
	{
		return m_RequestedFigure.Contains(_figure);
	}
	#endregion

	#region coupons
	public void AddDiscountCoupon(CouponInfo _info)
	{
		RemoveCoupon(_info.Slot);
		m_Coupons.Add(_info);
	}

	/// <summary>
	/// The coupons that can still be used.
	/// </summary>
	public List<CouponInfo> GetDiscountCoupon()
	{
		List<CouponInfo> list = new List<CouponInfo>();
		for (int i = 0; i < m_Coupons.Count; i++)
		{
			if (!m_Coupons[i].Used)
				list.Add(m_Coupons[i]);
		}
		return list;
	}

	/// <summary>
	/// The coupon in that slot. Slot 0 is "no coupon": a coupon of no discount that every price
	/// can carry.
	/// </summary>
	public CouponInfo GetDiscountCoupon(int _slot)
	{
		if (_slot == 0)
		{
			if (m_NoCoupon == null)
			{
				m_NoCoupon = new CouponInfo();
				m_NoCoupon.TableInfo = new CouponTableInfo();
				m_NoCoupon.TableInfo.ItemName = string.Empty;
				m_NoCoupon.Expiration = string.Empty;
			}
			return m_NoCoupon;
		}

		for (int i = 0; i < m_Coupons.Count; i++)
		{
			if (m_Coupons[i].Slot == _slot)
				return m_Coupons[i];
		}
		return null;
	}

	/// <summary>
	/// Drops the coupon of that slot once it is spent.
	/// </summary>
	public void RemoveCoupon(int _slot)
	{
		m_Coupons.RemoveAll(c => c.Slot == _slot);
	}
	#endregion

	private bool IsFigureItem(int _id)
	{
		GeneralInfo info = ItemManager.Item.GetGeneralItem(_id);
		return info != null && info.FileName != null && info.FileName.Contains("Bone");
	}

	private Dictionary<int, ItemTableClass> Table(TABLE_TYPE _type)
	{
		Dictionary<int, ItemTableClass> table;
		if (!m_Inven.TryGetValue(_type, out table))
		{
			table = new Dictionary<int, ItemTableClass>();
			m_Inven.Add(_type, table);
		}
		return table;
	}

	private Dictionary<int, int> Counts(TABLE_TYPE _type)
	{
		Dictionary<int, int> counts;
		if (!m_Count.TryGetValue(_type, out counts))
		{
			counts = new Dictionary<int, int>();
			m_Count.Add(_type, counts);
		}
		return counts;
	}
}
