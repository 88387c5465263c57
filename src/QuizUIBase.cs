/*
 * Base for quiz UI screens that plays named sound effects. Awake indexes the inspector clips by
 * asset name, and PlaySound looks a clip up and passes it to SoundManager on the main or sub
 * channel.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public abstract class QuizUIBase : MonoBehaviour
{
    public AudioClip[] audioClips;
    Dictionary<string, AudioClip> dicAudioClips = new Dictionary<string, AudioClip>();
    protected virtual void Awake()
    {
        for (int i = 0; i < audioClips.Length; i++)
        {
            // Two clips with the same name make Add throw.
            dicAudioClips.Add(audioClips[i].name, audioClips[i]);
        }
    }

    public void PlaySound(string audioName, bool isLoop = false, bool isSub = false, bool isStopSound = true)
    {
        if(SoundManager.Inst != null)
        {
            // The channel is stopped before the lookup, so an unknown name still silences it.
            if (isStopSound)
                StopSound(isSub);
            if (!dicAudioClips.ContainsKey(audioName))
            {
                Debug.LogError("IngameQuiz Not audio!! : " + audioName);
                return;
            }
            SoundManager.Inst.QuizPlaySE(dicAudioClips[audioName], isLoop, isSub);
        }
    }

    public void StopSound(bool isSub = false)
    {
        SoundManager.Inst.QuizStopSE(isSub);
    }
}
