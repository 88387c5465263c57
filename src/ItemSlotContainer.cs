using UnityEngine;

public class ItemSlotContainer : MonoBehaviour
{
}
