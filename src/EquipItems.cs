/*
 * On start, equips every listed item found in InvDatabase on this object's InvEquipment, adding
 * that component if it is missing. Each item gets a random quality and level. The script then
 * removes itself, so this runs once.
 */
using UnityEngine;

/// <summary>
/// Example script showing how can items be equipped automatically.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			var eq = GetComponent<InvEquipment>();

			if (eq == null)
			{
				eq = gameObject.AddComponent<InvEquipment>();
			}

			int qualityLevels = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(id, baseItem);
					// Random.Range with int bounds excludes the upper bound, so quality ranges
					// from 0 to 11.
					item.quality = (InvGameItem.Quality) Random.Range(0, qualityLevels);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
			}
		}

		// This also runs when itemIDs is null or empty, so the component never stays attached.
		Destroy(this);
	}
}
