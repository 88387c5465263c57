// Stand-in for NGUI: a scroll view moving its panel, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
