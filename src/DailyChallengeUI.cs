using UnityEngine;

public class DailyChallengeUI : MonoBehaviour
{
}
