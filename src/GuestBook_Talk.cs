using UnityEngine;

public class GuestBook_Talk : MonoBehaviour
{
}
