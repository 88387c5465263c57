/// <summary>
/// The channel a game mode is offered in (the mode table's Channel column): the common channels,
/// the anytime channel, or the genius channel.
/// </summary>
public enum ChannelType
{
	Common = 0,
	Anytime,
	Genius,
}
