using UnityEngine;

public class GuestBook_UI : MonoBehaviour
{
}
