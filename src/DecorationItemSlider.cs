/// <summary>
/// The page dots under the decoration (profile item) slot: one dot for each item of the category shown,
/// as under the couple item slot.
/// </summary>
public class DecorationItemSlider : CoupleItemSlider
{
}
