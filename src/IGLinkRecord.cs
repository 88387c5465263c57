/// <summary>
/// The Naver community's screen recording; the game only keeps the shared instance.
/// </summary>
public interface IGLinkRecord
{
}
