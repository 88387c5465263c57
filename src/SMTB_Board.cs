/*
 * Shows a beat total as four scrolling digits. Values arrive from the hub's total-beat event or
 * through AddBeat, which adds onto the last stored value before redrawing. The board hides itself
 * on Start until SetActive shows it.
 */
using UnityEngine;

public class SMTB_Board : MonoBehaviour {

    public SMTB_ScrollNumber[] m_ScrollNumber;

    private int m_NowBeat;

    private void Start() {
        // The event subscription below still happens after hiding, so beats that arrive while
        // hidden still reach SetBeat.
        gameObject.SetActive(false);

        // set event
        EventHub.Inst.OnRecvTotalBeat_SMTB += SetBeat;
    }

    private void OnDestroy() {
        // set event
        EventHub.Inst.OnRecvTotalBeat_SMTB -= SetBeat;
    }

    public void SetBeat(int _beat) {
        m_NowBeat = _beat;
        // Each branch gives one digit to each slot, from thousands down to ones, with 0 in the
        // unused leading slots. For example, 347 scrolls 0, 3, 4, 7. The durations shrink from 1.4
        // on the left to 0.5 on the right.
        if (_beat >= 1000) {
            m_ScrollNumber[0].Scroll(1.4f, _beat / 1000);
            m_ScrollNumber[1].Scroll(1.1f, (_beat % 1000) / 100);
            m_ScrollNumber[2].Scroll(0.8f, (_beat % 100) / 10);
            m_ScrollNumber[3].Scroll(0.5f, _beat % 10);
        } else if (_beat >= 100) {
            m_ScrollNumber[0].Scroll(1.4f, 0);
            m_ScrollNumber[1].Scroll(1.1f, _beat / 100);
            m_ScrollNumber[2].Scroll(0.8f, (_beat % 100) / 10);
            m_ScrollNumber[3].Scroll(0.5f,  _beat % 10);
        } else if (_beat >= 10) {
            m_ScrollNumber[0].Scroll(1.4f, 0);
            m_ScrollNumber[1].Scroll(1.1f, 0);
            m_ScrollNumber[2].Scroll(0.8f, _beat / 10);
            m_ScrollNumber[3].Scroll(0.5f,  _beat % 10);
        } else {
            m_ScrollNumber[0].Scroll(1.4f, 0);
            m_ScrollNumber[1].Scroll(1.1f, 0);
            m_ScrollNumber[2].Scroll(0.8f, 0);
            m_ScrollNumber[3].Scroll(0.5f,  _beat % 10);
        }
    }

    public void Zero() {
        // The durations are reversed here compared with SetBeat, so the rightmost digit gets 1.4.
        m_ScrollNumber[0].Zero(0.5f, 0);
        m_ScrollNumber[1].Zero(0.8f, 0);
        m_ScrollNumber[2].Zero(1.1f, 0);
        m_ScrollNumber[3].Zero(1.4f, 0);
    }

    public void SetActive(bool enable) {
        gameObject.SetActive(enable);
    }

    public void AddBeat(int _addBeat) {
        // This adds onto the last stored value, whether that came from the event or from an
        // earlier AddBeat.
        m_NowBeat += _addBeat;
        SetBeat(m_NowBeat);
    }
}
