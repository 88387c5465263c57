// Stand-in for NGUI: tweens local scale, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class TweenScale : UITweener
{
}
