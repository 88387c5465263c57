/// <summary>
/// Side of the classic-mode key input.
/// </summary>
public enum INGAMECTRL_CLASSIC
{
    LEFT,
    RIGHT,
}
