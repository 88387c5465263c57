using UnityEngine;

public class DailyChallengeManager : MonoBehaviour
{
}
