/// <summary>
/// Framing of the target camera.
/// </summary>
public enum ZOOMTYPE
{
    NORMAL,
    VIPSLOT,
}
