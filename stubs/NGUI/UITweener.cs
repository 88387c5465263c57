// Stand-in for NGUI: the base tween, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
}
