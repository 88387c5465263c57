// Stand-in for NGUI: lays out children in a table, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
}
