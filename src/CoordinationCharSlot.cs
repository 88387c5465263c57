using UnityEngine;

public class CoordinationCharSlot : MonoBehaviour
{
}
