/// <summary>
/// One row of the cash table: the price text shown for a cash pack and its store product ID.
/// A struct: the loaders fill a local field by field without new.
/// </summary>
[System.Serializable]
[Beebyte.Obfuscator.SkipRename]
public struct CashData
{
	public string Cash;
	public string ProductID;
}
