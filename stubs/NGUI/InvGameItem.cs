// Stand-in for NGUI's inventory example: one item made from a template, with its quality and level; written from the callers in src/.

[System.Serializable]
public class InvGameItem
{
	/// <summary>Twelve grades, worst first (callers pick one with Random.Range(0, 12)).</summary>
	public enum Quality { Poor, Worn, Plain, Sturdy, Fine, Polished, Superior, Crafted, Masterwork, Enchanted, Epic, Legendary }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	readonly InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bi)
	{
		mBaseItem = bi;
	}

	public InvBaseItem baseItem { get { return mBaseItem; } }

	public string name { get { return mBaseItem != null ? quality + " " + mBaseItem.name : null; } }
}
