// Stand-in for NGUI's inventory example: a slot showing an item; a tap picks its item up or puts the carried one in; written from the callers in src/.

using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	/// <summary>The item carried between slots.</summary>
	static InvGameItem mDraggedItem;

	public UILabel label;

	/// <summary>The item the slot shows.</summary>
	protected abstract InvGameItem observedItem { get; }

	/// <summary>Puts the item in the slot and gives back the one it held (or the item itself when it does not fit).</summary>
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		if (mDraggedItem != null) mDraggedItem = Replace(mDraggedItem);
		else if (observedItem != null) mDraggedItem = Replace(null);
	}

	void Update()
	{
		if (label == null) return;
		InvGameItem item = observedItem;
		label.text = item != null ? item.name : "";
	}
}
