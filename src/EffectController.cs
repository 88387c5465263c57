using UnityEngine;

/// <summary>
/// Starts an effect object again from its beginning: every particle system and animation under
/// it plays from the start.
/// </summary>
public class EffectController : MonoBehaviour
{
    public void Play()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
            particles[i].Play();
        }
        Animation[] animations = GetComponentsInChildren<Animation>(true);
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].Stop();
            animations[i].Play();
        }
    }
}
