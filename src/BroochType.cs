/// <summary>
/// Brooch kinds, one for male and one for female meetings.
/// </summary>
public enum BroochType
{
    Male_Meeting,
    Female_Meeting,
}
