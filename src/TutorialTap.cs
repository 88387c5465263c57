using UnityEngine;

public class TutorialTap : MonoBehaviour
{
}
