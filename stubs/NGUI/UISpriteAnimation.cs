// Stand-in for NGUI: a sprite frame animation, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
}
