using UnityEngine;

public class CoupleManager : MonoBehaviour
{
}
