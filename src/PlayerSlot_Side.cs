using UnityEngine;

public class PlayerSlot_Side : MonoBehaviour
{
}
