/// <summary>
/// Text colour of a shout. The value is saved in PlayerPrefs and indexes the colour list's child
/// sprites, so it runs from 0 in the order the sprites are numbered (shout_filter_textcolor_tag01red
/// to tag06white).
/// </summary>
public enum eTextColorType
{
    RED = 0,
    YELLOW,
    GREEN,
    BLUE,
    PURPLE,
    WHITE,
}
