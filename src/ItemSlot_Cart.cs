using UnityEngine;

public class ItemSlot_Cart : ItemSlot
{
}
