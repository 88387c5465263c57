/*
 * Bundles an item, a change flag and the figure it applies to into one value.
 */
using UnityEngine;

public class RegistCollectionData {
	
	public ItemInfo Info;
	public bool IsChange;
	public FigureChar Figure;

	public RegistCollectionData (ItemInfo _info, bool _isChange, FigureChar _figure) {
		Info = _info;
		IsChange = _isChange;
		Figure = _figure;
	}
}
