using UnityEngine;

public class CoupleItemSlot : MonoBehaviour
{
}
