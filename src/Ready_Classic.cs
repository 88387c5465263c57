/*
 * Runs a beat-timed countdown coroutine. Ready_4 shows 4, 3, 2, 1 on the count label, then shows
 * the single or double marker for one more beat, then hides everything. The beat length follows
 * the latest BPM event and starts at half a second. Hide stops any running countdown and clears
 * all three displays.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The "ready" count shown before a classic mission's input windows: 4, 3, 2, 1 one beat apart,
/// then the single or double mark. The beat comes from EventHub.SetBPM.
/// </summary>
public class Ready_Classic : MonoBehaviour
{
    public UILabel m_Count;
    public GameObject m_Single;
    public GameObject m_Double;

    float m_BeatTerm = 0.5f;

    void Awake()
    {
        EventHub.Inst.OnSetBPM += SetBPM;
        Hide();
    }

    void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnSetBPM -= SetBPM;
        }
    }

    void SetBPM(float _bpm, float _bpmLevel)
    {
        if (_bpm > 0)
        {
            // Seconds per beat, so 120 BPM gives 0.5 s. A BPM of zero or below keeps the previous
            // term and never divides by zero.
            m_BeatTerm = 60f / _bpm;
        }
    }

    public IEnumerator Ready_4(bool _isDouble)
    {
        Show(m_Single, false);
        Show(m_Double, false);
        for (int i = 4; i > 0; i--)
        {
            if (m_Count != null)
            {
                NGUITools.SetActive(m_Count.gameObject, true);
                m_Count.text = i.ToString();
            }
            // The term is read again at each wait, so a BPM change in the middle of a countdown
            // alters the remaining beats.
            yield return new WaitForSeconds(m_BeatTerm);
        }
        if (m_Count != null)
        {
            NGUITools.SetActive(m_Count.gameObject, false);
        }
        Show(_isDouble ? m_Double : m_Single, true);
        yield return new WaitForSeconds(m_BeatTerm);
        Show(m_Single, false);
        Show(m_Double, false);
    }

    public void Hide()
    {
        StopAllCoroutines();
        if (m_Count != null)
        {
            NGUITools.SetActive(m_Count.gameObject, false);
        }
        Show(m_Single, false);
        Show(m_Double, false);
    }

    static void Show(GameObject _obj, bool _show)
    {
        if (_obj != null)
        {
            NGUITools.SetActive(_obj, _show);
        }
    }
}
