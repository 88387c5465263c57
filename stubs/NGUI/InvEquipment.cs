// Stand-in for NGUI: the inventory example's equipment, written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
}
