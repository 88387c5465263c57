using UnityEngine;

public class CoordinateObject : MonoBehaviour
{
}
