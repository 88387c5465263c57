// Stand-in for NGUI: tweens local position, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class TweenPosition : UITweener
{
}
