/*
 * Ties an item slot to one slot of an InvEquipment, showing what that slot holds and swapping
 * placed items into it. With no equipment assigned, it shows nothing and hands items back
 * unchanged.
 */
using UnityEngine;

/// <summary>
/// Equipment slot is specific in that the item can only be occupied by a specific equipment slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
