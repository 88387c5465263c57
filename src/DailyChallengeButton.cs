/*
 * Forwards a UI call to DailyChallengeManager to open the daily challenge.
 */
using UnityEngine;

public class DailyChallengeButton : MonoBehaviour
{
    public void OnDailyChallenge()
    {
        DailyChallengeManager.Inst.Open();
    }
}
