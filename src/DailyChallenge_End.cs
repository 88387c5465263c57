using UnityEngine;

public class DailyChallenge_End : MonoBehaviour
{
}
