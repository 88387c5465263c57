using UnityEngine;

public class MailPopup : MonoBehaviour
{
}
