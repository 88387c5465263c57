// Stand-in for NGUI: the inventory example's item slot, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
}
