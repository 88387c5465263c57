/*
 * Swaps the slot focus highlight between its full-size and mini versions whenever the reduce-slot
 * event fires; the mini version starts hidden, so the full one shows until the first event.
 */
using UnityEngine;

public class SlotFocus : MonoBehaviour
{
    GameObject m_Focus;
    GameObject m_Focus_mini;

    private void Awake()
    {
        m_Focus = transform.FindChild("Focus").gameObject;
        m_Focus_mini = transform.FindChild("Focus_Mini").gameObject;

        NGUITools.SetActive(m_Focus_mini, false);
    }

    private void Start()
    {
        EventHub.Inst.OnReduceSlot += ReduceSlot;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnReduceSlot -= ReduceSlot;
    }

    private void ReduceSlot( bool _isReduce )
    {
        if (_isReduce)
        {
            NGUITools.SetActive(m_Focus, false);
            NGUITools.SetActive(m_Focus_mini, true);
        }
        else
        {
            NGUITools.SetActive(m_Focus, true);
            NGUITools.SetActive(m_Focus_mini, false);
        }
    }
}
