using UnityEngine;

public class TutorialSlot : MonoBehaviour
{
}
