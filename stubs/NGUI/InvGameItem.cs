// Stand-in for NGUI: the inventory example's item instance, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class InvGameItem
{
}
