using UnityEngine;

public class DecorationItemSlot : MonoBehaviour
{
}
