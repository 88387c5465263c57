/// <summary>
/// Key of a classic-mode note. The key pattern sheets write 1 up, 2 down, 3 left, 4 right
/// (XmlIO.StringToKeynoteType).
/// </summary>
public enum KEYNOTETYPE_CLASSIC
{
    NONE = 0,
    UP = 1,
    DOWN = 2,
    LEFT = 3,
    RIGHT = 4,
    SPACE = 5,
}
