// Stand-in for the Google Play Games achievement service (GooglePlayGameAchievement): unlocks are kept for this run, each reported once.
using System;
using System.Collections.Generic;

public class GooglePlayGameAchievement : UnityEngine.MonoBehaviour
{
    private readonly HashSet<string> m_unlocked = new HashSet<string>();

    public void SuccessTutorial_Bubble()
    {
        Unlock("Tutorial_Bubble");
    }

    public void SuccessTutorial_Classic()
    {
        Unlock("Tutorial_Classic");
    }

    // One achievement per game mode played; the mode is the game's own enum.
    public void PlayMode(Enum mode)
    {
        Unlock("PlayMode_" + mode);
    }

    private void Unlock(string achievement)
    {
        if (m_unlocked.Add(achievement))
            Console.WriteLine("Achievement unlocked: " + achievement);
    }
}
