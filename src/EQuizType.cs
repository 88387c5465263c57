/// <summary>
/// Form of a quiz question; the quiz sheet's quiz_type column holds the number.
/// </summary>
public enum EQuizType
{
    NONE = 0,
    OX,
    OBJECTIVE,
    SUBJECTIVE,
    IQTOWER_Random,
}
