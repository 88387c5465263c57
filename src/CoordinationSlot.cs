using UnityEngine;

public class CoordinationSlot : MonoBehaviour
{
}
