// Stand-in for NGUI: tweens alpha, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class TweenAlpha : UITweener
{
}
