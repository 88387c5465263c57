/// <summary>
/// One post of the free board as the post list answer sends it. UniqueIndex is the board's own
/// running number for the post's slot, not the server's text UID.
/// </summary>
public class FreeBBSTextData
{
    public ulong TextUID;
    public ulong VisualUID;
    public uint WriterUID;
    public string WriterName;
    public FigureChar Costume;
    public string WrittenDay;
    public string Title;
    public string Context;
    public uint CommentCount;
    public uint LikeCount;
    public int UniqueIndex;
}
