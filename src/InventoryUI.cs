using UnityEngine;

public class InventoryUI : MonoBehaviour
{
}
