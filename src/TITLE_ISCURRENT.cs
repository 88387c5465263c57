/// <summary>
/// The byte of the title inventory answer that marks the title worn now.
/// </summary>
public enum TITLE_ISCURRENT
{
	NOT_CURRENT = 0,
	CURRENT = 1,
}
