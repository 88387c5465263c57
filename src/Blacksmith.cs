using UnityEngine;

public class Blacksmith : MonoBehaviour
{
}
