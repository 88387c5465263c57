// Stand-in for NGUI: springs a panel to a target position, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
}
