// Stand-in for NGUI: centres a scroll view on a child, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
