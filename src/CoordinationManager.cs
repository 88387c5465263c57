using UnityEngine;

public class CoordinationManager : MonoBehaviour
{
}
