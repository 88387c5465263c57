/// <summary>
/// Kind of a bubble note, written as an Int32 in the keynote files (KeyNoteInfoGroup.LoadFile).
/// </summary>
public enum eKeyNoteKind
{
    Single = 0,
    Long = 1,
    Chain = 2,
}
