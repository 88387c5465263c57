using UnityEngine;

public class FamManager : MonoBehaviour
{
}
