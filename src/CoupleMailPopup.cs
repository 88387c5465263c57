using UnityEngine;

public class CoupleMailPopup : MonoBehaviour
{
}
