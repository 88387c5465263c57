// Stand-in for NGUI: forwards drags to a scroll view, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
