/// <summary>
/// Three popup kinds, MESSAGE, OK and YESORNO, with values 0 to 2 in order.
/// </summary>
public enum POPUPTYPE
{
    MESSAGE,
    OK,
    YESORNO,
}
