/*
 * Counts time from each enable, scaled or unscaled per isRealTime, and once it reaches time either
 * deactivates or destroys the GameObject; OnEnable resets the count so a reactivated object waits
 * again.
 */
using System;
using UnityEngine;

public class TimeOverObject : MonoBehaviour
{
    public enum Type
    {
        Disable,
        Destroy
    }

    public float time;
    public bool isRealTime;
    public Type type;

    private float m_Time;

    void OnEnable()
    {
        m_Time = 0;
    }

    void Update()
    {
        if (m_Time >= time)
        {
            if (type == Type.Disable)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        m_Time += isRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
    }
}
