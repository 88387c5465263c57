// Stand-in for NGUI: a progress bar, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
}
