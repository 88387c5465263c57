using UnityEngine;

public class ItemSlot_WithTag : ItemSlot
{
}
