/// <summary>
/// Spotlight colour.
/// </summary>
public enum ColorEnum
{
    WHITE,
    GREEN,
}
