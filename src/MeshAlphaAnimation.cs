using UnityEngine;

/// <summary>
/// Fades a mesh of a rare animation: the material's alpha goes from m_From to m_To over m_Time
/// seconds after m_Delay, each time Play is called.
/// </summary>
public class MeshAlphaAnimation : MonoBehaviour
{
    public float m_From = 0f;
    public float m_To = 1f;
    public float m_Delay = 0f;
    public float m_Time = 1f;

    Material m_Material;
    float m_Elapsed = 0f;
    bool m_isPlaying = false;

    void Awake()
    {
        Renderer rnd = GetComponent<Renderer>();
        if (rnd != null)
        {
            m_Material = rnd.material;
        }
    }

    public void Play()
    {
        m_Elapsed = 0f;
        m_isPlaying = true;
        SetAlpha(m_From);
    }

    void Update()
    {
        if (!m_isPlaying)
        {
            return;
        }
        m_Elapsed += Time.deltaTime;
        float t = m_Time > 0f ? Mathf.Clamp01((m_Elapsed - m_Delay) / m_Time) : 1f;
        if (m_Elapsed < m_Delay)
        {
            t = 0f;
        }
        SetAlpha(Mathf.Lerp(m_From, m_To, t));
        if (t >= 1f)
        {
            m_isPlaying = false;
        }
    }

    void SetAlpha(float _alpha)
    {
        if (m_Material == null)
        {
            return;
        }
        Color color = m_Material.color;
        color.a = _alpha;
        m_Material.color = color;
    }
}
