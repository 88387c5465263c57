// Stand-in for NGUI: a text input field, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
}
