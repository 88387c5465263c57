// Stand-in for NGUI: a scrolling text list, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
}
