using UnityEngine;

public class FullChatWindow : MonoBehaviour
{
}
