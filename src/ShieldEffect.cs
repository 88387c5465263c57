using UnityEngine;

/// <summary>
/// The shield around a bomb-mode character: it follows the character's spine bone and, while
/// played, shows its particles; stopped, it hides them.
/// </summary>
public class ShieldEffect : MonoBehaviour
{
    Transform m_TR;
    Transform m_Target;
    ParticleSystem[] m_Particles = new ParticleSystem[0];
    bool m_isPlay = false;

    void Awake()
    {
        m_TR = transform;
    }

    public void SetInit(Transform _target)
    {
        m_Target = _target;
        m_Particles = GetComponentsInChildren<ParticleSystem>(true);
        Stop();
    }

    public void Play()
    {
        m_isPlay = true;
        gameObject.SetActive(true);
        Follow();
        for (int i = 0; i < m_Particles.Length; i++)
        {
            m_Particles[i].Play();
        }
    }

    public void Stop()
    {
        m_isPlay = false;
        for (int i = 0; i < m_Particles.Length; i++)
        {
            m_Particles[i].Stop();
        }
        gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        if (m_isPlay)
        {
            Follow();
        }
    }

    void Follow()
    {
        if (m_Target != null)
        {
            m_TR.position = m_Target.position;
        }
    }
}
