/// <summary>
/// One comment on a free board post, as the comment list answer sends it. UniqueIndex is the
/// board's own running number for the comment's slot.
/// </summary>
public class FreeBBSCommentData
{
    public ulong TextUID;
    public ulong CommentUID;
    public uint WriterUID;
    public string WriterName;
    public FigureChar Costume;
    public string WrittenDay;
    public string Context;
    public uint CommentType;
    public int UniqueIndex;
}
