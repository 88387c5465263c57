using UnityEngine;

public class CollectionItemSlot : MonoBehaviour
{
}
