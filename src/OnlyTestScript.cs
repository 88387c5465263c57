/*
 * Runs a coroutine from Start that yields Yielders.GetSecond(1f) on each pass and counts passes
 * until the count exceeds five.
 */
using System.Collections;
using UnityEngine;


public class OnlyTestScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(ITestDebug());
    }

    IEnumerator ITestDebug()
    {
        bool loopFlag = true;
        float time = 0f;
        while (loopFlag)
        {
            // The check comes before the yield and the increment, so the flag clears at time 6 and
            // one more pass runs: seven yields in all.
            if (time > 5f) {
                loopFlag = false;
            }

            yield return Yielders.GetSecond(1f);
            time++;
            
        }
    }

}
