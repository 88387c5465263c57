using UnityEngine;

public class DecorationItemSlider : MonoBehaviour
{
}
