// Stand-in for NGUI: a slider, a progress bar the player can drag (its value and onChange are the bar's); written from the callers in src/.

public class UISlider : UIProgressBar
{
}
