/// <summary>
/// Whether an item selection reacts to touch: None is 0, Touch 1.
/// </summary>
public enum ItemSelectTouchType
{
    None,
    Touch,
}
