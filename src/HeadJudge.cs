using UnityEngine;
using System.Collections;

/// <summary>
/// The mission judgement shown over a character's head: the judgement's image (a child named
/// after the judgement, e.g. "WOW") pops up, floats for a moment and disappears. A new judgement
/// replaces the one still shown.
/// </summary>
public class HeadJudge : MonoBehaviour
{
    const float SHOW_TIME = 1.2f;
    const float RISE = 0.3f;

    GameObject m_Current;
    Vector3 m_BasePos;
    Coroutine m_Coroutine;

    void Awake()
    {
        m_BasePos = transform.localPosition;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void Judge(MISSION_JUDGE _judge)
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }
        if (m_Current != null)
        {
            m_Current.SetActive(false);
        }
        Transform image = transform.Find(_judge.ToString());
        m_Current = image != null ? image.gameObject : null;
        if (m_Current == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        m_Coroutine = StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        m_Current.SetActive(true);
        float time = 0f;
        while (time < SHOW_TIME)
        {
            time += Time.deltaTime;
            transform.localPosition = m_BasePos + new Vector3(0f, RISE * Mathf.Clamp01(time / SHOW_TIME), 0f);
            yield return null;
        }
        m_Current.SetActive(false);
        transform.localPosition = m_BasePos;
    }
}
