// Stand-in for NGUI: wraps scroll view children endlessly, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
}
