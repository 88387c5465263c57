// Stand-in for NGUI: a camera viewport fitted to corners, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIViewport : MonoBehaviour
{
}
