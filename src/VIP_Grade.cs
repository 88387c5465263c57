/// <summary>
/// VIP grade of a player, lowest first.
/// </summary>
public enum VIP_Grade
{
    None = 0,
    Bronze,
    Silver,
    Gold,
    VIP,
    VVIP,
}
