using UnityEngine;

public class MailSystem : MonoBehaviour
{
}
