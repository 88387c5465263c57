// Stand-in for NGUI: lays out children in a grid, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}
