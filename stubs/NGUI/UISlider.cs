// Stand-in for NGUI: a slider, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UISlider : UIProgressBar
{
}
