// Stand-in for NGUI: a checkbox/radio toggle, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
}
