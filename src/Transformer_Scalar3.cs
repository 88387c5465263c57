using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed track of positions: events (TransformerEvent_Scalar3) give a value at a time, and
/// between two events the value moves in a straight line. Update advances the clock while
/// playing; the track is complete once the clock passes its last event.
/// </summary>
public class Transformer_Scalar3
{
    protected List<TransformerEvent_Scalar3> m_Events = new List<TransformerEvent_Scalar3>();
    protected Vector3 m_Start;
    protected Vector3 m_Cur;
    protected float m_Time = 0f;
    protected bool m_isPlay = false;

    public Transformer_Scalar3(Vector3 _start)
    {
        m_Start = _start;
        m_Cur = _start;
    }

    public void AddEvent(TransformerEvent_Scalar3 _event)
    {
        m_Events.Add(_event);
    }

    public void OnResetEvent()
    {
        m_Events.Clear();
    }

    public void OnPlay()
    {
        m_isPlay = true;
    }

    public void OnPause()
    {
        m_isPlay = false;
    }

    /// <summary>
    /// Stops and winds back to the start.
    /// </summary>
    public void OnStop()
    {
        m_isPlay = false;
        m_Time = 0f;
        m_Cur = Evaluate(0f);
    }

    public void Update(float _deltaTime)
    {
        if (!m_isPlay)
        {
            return;
        }
        m_Time += _deltaTime;
        m_Cur = Evaluate(m_Time);
    }

    public Vector3 GetCurScalar3()
    {
        return m_Cur;
    }

    public bool IsComplete()
    {
        return m_Events.Count == 0 || m_Time >= m_Events[m_Events.Count - 1]._Time;
    }

    protected virtual Vector3 Evaluate(float _time)
    {
        if (m_Events.Count == 0)
        {
            return m_Start;
        }
        if (_time <= m_Events[0]._Time)
        {
            return m_Events[0]._scalar3;
        }
        for (int i = 1; i < m_Events.Count; i++)
        {
            TransformerEvent_Scalar3 prev = m_Events[i - 1];
            TransformerEvent_Scalar3 next = m_Events[i];
            if (_time <= next._Time)
            {
                float span = next._Time - prev._Time;
                float t = span > 0f ? (_time - prev._Time) / span : 1f;
                return Vector3.Lerp(prev._scalar3, next._scalar3, t);
            }
        }
        return m_Events[m_Events.Count - 1]._scalar3;
    }
}
