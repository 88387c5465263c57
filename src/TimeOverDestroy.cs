/*
 * Counts time from Start (when playOnStart is set) or from Play, then destroys or deactivates the
 * object once destoryTime is reached. It uses unscaled time when isRealTime is set.
 */
using UnityEngine;

public class TimeOverDestroy : MonoBehaviour {

    public enum State {
        Disable,
        Destroy,
    }

    public float destoryTime;
    public State state = State.Destroy;
    public bool playOnStart = true;
    public bool isRealTime;

    float m_Time;
    bool isStart;

    void Start() {
        if (playOnStart) {
            isStart = true;
        }
    }

    void Update() {
        if (!isStart) {
            return;
        }

        // The check runs before this frame's time is added, so a time of 0 acts on the first
        // Update. m_Time is never reset, so calling Play after the time has already passed acts on
        // the next Update.
        if (m_Time >= destoryTime) {
            if (state == State.Destroy) {
                Destroy(gameObject);
            }
            else {
                gameObject.SetActive(false);
            }
        }

        m_Time += isRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    public void Play(float time) {
        destoryTime = time;
        isStart = true;
    }
}
