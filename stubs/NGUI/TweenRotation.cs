// Stand-in for NGUI: tweens local rotation, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class TweenRotation : UITweener
{
}
