/// <summary>
/// Event window passed by EventHub's update-event-window delegate. No caller names a value.
/// </summary>
public enum EventWindowType
{
}
