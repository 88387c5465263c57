/// <summary>
/// One reward row of a random, select or package box: the item a man gets and the item a woman gets.
/// </summary>
[System.Serializable]
[Beebyte.Obfuscator.SkipRenameAttribute]
public class BoxItemInfo_Couple
{
	public BoxItemInfo maleinfo;
	public BoxItemInfo femaleinfo;
}
