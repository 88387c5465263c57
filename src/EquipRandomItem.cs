/*
 * On click, builds an item from a random entry of the first database's item list, gives it a
 * random quality and level, and equips it. It does nothing if no equipment is assigned or the list
 * is empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example script showing how can random items be equipped.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	/// <summary>
	/// OnClick event handler assigns a random item to the equipment.
	/// </summary>

	void OnClick ()
	{
		if (equipment == null) return;
		List<InvBaseItem> list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		int qualityLevels = 12;
		int index = Random.Range(0, list.Count);
		InvBaseItem bi = list[index];
		// The list index, not a database ID, is passed as the first argument.
		InvGameItem gi = new InvGameItem(index, bi);
		gi.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
		gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(gi);
	}
}
