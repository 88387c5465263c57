/// <summary>
/// Slide panel SlidePanelManager opens. No caller names a value.
/// </summary>
public enum OpenPanelType
{
}
