using UnityEngine;

public class DailyChallengeManager : MonoBehaviour
{
    public static DailyChallengeManager Inst;
}
