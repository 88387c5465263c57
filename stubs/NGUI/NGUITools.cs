// Stand-in for NGUI: helper functions, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
}
