/// <summary>
/// Subject of a quiz question; the quiz sheet's quiz_category column holds the number.
/// </summary>
public enum EQuizCategory
{
    None = 0,
    CurrenEvent,
    Country,
    Culture,
    Sport,
    Entertainment,
    History,
    Nonsense,
    FourCharacterIdiom,
    Adage,
    Mathematics,
    Organism,
    ScienceAndIT,
}
