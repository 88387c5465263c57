/// <summary>
/// Named animation states, from idle and walking to the emotion variants.
/// </summary>
public enum AniState
{
    None,
    IdleStart,
    Walk,
    Shop,
    CouplePage,
    Rare,
    Emotion,
    Emotion_Twin,
    Emotion_Group,
    Emotion_Couple,
}
