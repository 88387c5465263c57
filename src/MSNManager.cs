using UnityEngine;

public class MSNManager : MonoBehaviour
{
}
