using UnityEngine;

/// <summary>
/// The cover shown over the character window while a character is being dressed: with the loading
/// picture, or only the spinning mark (NoImage). EndLoading lets it fade; EndLoadingImmediately
/// hides it at once.
/// </summary>
public class CharacterWindowLoading : MonoBehaviour
{
    public static CharacterWindowLoading Inst;

    /// <summary> Where the cover stands on the screen. </summary>
    public enum ShowPoint
    {
        Default = 0,
    }

    public UIPanel m_Panel;
    public GameObject m_Image;
    public GameObject m_Mark;
    public float m_FadeTime = 0.3f;
    public Vector3 m_DefaultPos = Vector3.zero;

    private bool m_isFading;

    void Awake()
    {
        Inst = this;
        m_Panel.alpha = 0f;
    }
    void OnDestroy()
    {
        if (Inst == this)
            Inst = null;
    }

    public void StartLoading(ShowPoint _point)
    {
        transform.localPosition = m_DefaultPos;
        Show(true);
    }
    public void StartLoading_NoImage()
    {
        Show(false);
    }
    /// <summary> The character is ready: the cover fades out. </summary>
    public void EndLoading()
    {
        if (m_Panel.alpha > 0f)
            m_isFading = true;
    }
    public void EndLoadingImmediately()
    {
        m_isFading = false;
        m_Panel.alpha = 0f;
        m_Mark.SetActive(false);
    }

    private void Show(bool _withImage)
    {
        m_isFading = false;
        m_Image.SetActive(_withImage);
        m_Mark.SetActive(true);
        m_Panel.alpha = 1f;
        CustomFunction.ChangeTopLayer(gameObject);
    }

    void Update()
    {
        if (!m_isFading)
            return;
        m_Panel.alpha = Mathf.Max(0f, m_Panel.alpha - Time.deltaTime / m_FadeTime);
        if (m_Panel.alpha <= 0f)
            EndLoadingImmediately();
    }
}
