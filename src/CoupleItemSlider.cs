using UnityEngine;

public class CoupleItemSlider : MonoBehaviour
{
}
