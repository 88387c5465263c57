/// <summary>
/// Serializable box-content entry whose ID is ItemSeq, except that it is 0 for a zero item type or
/// for cash.
/// </summary>
[System.Serializable]
[Beebyte.Obfuscator.SkipRenameAttribute]
public class BoxItemInfo : System.Object
{
    public eItemType ItemType;

    public int ItemSeq;
    public int ItemCount;

    public int ID
    {
        get 
        {
            if (ItemType == 0 || ItemType == eItemType.Item_Cash)
                return 0;
            else
                return ItemSeq;
        }
    }
    
    public int Itemtype;
    public DAY Day;
}
