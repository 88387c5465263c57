/// <summary>
/// Idle set of a standing character; the value indexes CharAni's idle arrays.
/// </summary>
public enum EStandType
{
    Default = 0,
    Wonder = 1,
}
