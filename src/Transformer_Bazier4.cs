using UnityEngine;

/// <summary>
/// A track along cubic Bezier segments. It starts at the given point; the events then come in
/// threes: two control points (their time is not used) and the anchor that ends the segment at
/// its time. Each segment runs from the previous anchor's time (0 for the first) to its own.
/// </summary>
public class Transformer_Bazier4 : Transformer_Scalar3
{
    public Transformer_Bazier4(Vector3 _start) : base(_start)
    {
    }

    protected override Vector3 Evaluate(float _time)
    {
        Vector3 p0 = m_Start;
        float startTime = 0f;
        for (int i = 2; i < m_Events.Count; i += 3)
        {
            Vector3 c1 = m_Events[i - 2]._scalar3;
            Vector3 c2 = m_Events[i - 1]._scalar3;
            Vector3 p3 = m_Events[i]._scalar3;
            float endTime = m_Events[i]._Time;
            if (_time <= endTime)
            {
                float span = endTime - startTime;
                float t = span > 0f ? Mathf.Clamp01((_time - startTime) / span) : 1f;
                return Bezier(p0, c1, c2, p3, t);
            }
            p0 = p3;
            startTime = endTime;
        }
        return p0;
    }

    static Vector3 Bezier(Vector3 _p0, Vector3 _c1, Vector3 _c2, Vector3 _p3, float _t)
    {
        float u = 1f - _t;
        return _p0 * (u * u * u) + _c1 * (3f * u * u * _t) + _c2 * (3f * u * _t * _t) + _p3 * (_t * _t * _t);
    }
}
