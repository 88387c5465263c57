// Stand-in for NGUI: a drop-down list, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
}
