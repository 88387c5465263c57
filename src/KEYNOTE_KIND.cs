/// <summary>
/// Kind of a bubble note as the lucky coin placement counts it: a NORMAL note is a single note
/// (eKeyNoteKind.Single), the only kind a lucky coin is laid on.
/// </summary>
public enum KEYNOTE_KIND
{
	NORMAL = (int)eKeyNoteKind.Single,
}
