/*
 * Drags a shutter with one touch. A press records the starting finger and position, and Update
 * moves the shutter by that finger's upward drag, clamped to 0..295. A release, or any later
 * press, animates it back up to 295. Close lowers it to 0 in steps and sets m_isClose; Init raises
 * it and disables the collider until SetIcon enables dragging.
 */
using UnityEngine;
using System.Collections;

public class RandomBoxShutter : MonoBehaviour
{
    private Transform m_TR;
    private BoxCollider m_Collider;

    [HideInInspector]
    public bool m_isClose;

    private int m_TouchIndex;
    private bool m_isTouch;
    private Vector2 m_TouchPos;
    private Vector3 cal = new Vector3(0,13.75f,0);

	private Vector3 ShutterInitVector = new Vector3(0, 295f, 0);
	private Vector3 temp = Vector3.zero;

    void Awake()
    {
        m_TR = transform;
        m_Collider = GetComponent<BoxCollider>();
    }

    void OnPress(bool _press)
    {
        if (_press == true && m_isTouch == false)
        {
            m_isTouch = _press;

			// Only a touch that began this frame is taken as the dragging finger.
			foreach (Touch tempTouch in Input.touches)
			{
				if (tempTouch.phase == TouchPhase.Began)
				{
					m_TouchIndex = tempTouch.fingerId;
					m_TouchPos = tempTouch.position;
					break;
				}
			}
        }
        else
        {
            StartCoroutine(Open());
        }
    }

    void Update()
    {
        if (m_isTouch == true)
        {
			foreach(Touch tempTouch in Input.touches)
			{
				if(tempTouch.fingerId == m_TouchIndex)
				{
					ChangePos(tempTouch.position);
				}
			}
        }
    }

    void ChangePos(Vector2 nowPos)
    {
        // Only y changes; x and z of temp stay 0, so the shutter moves straight up from the
        // origin.
        temp.y = nowPos.y - m_TouchPos.y;

        //음수
        if(temp.y < 0)
        {
			m_TR.localPosition = Vector3.zero;
        }
        //295 초과
        else if(temp.y > 295)
        {
			m_TR.localPosition = ShutterInitVector;
        }
        else
        {
            m_TR.localPosition = temp;
        }
    }

    public void Init()
    {
		m_TR.localPosition = ShutterInitVector;

        m_isClose = false;
        m_Collider.enabled = false;
    }

    public void ShutterClose()
    {
        StartCoroutine(Close());
    }

    public void SetIcon()
    {
        m_Collider.enabled = true;
    }

    IEnumerator Open()
    {
        m_isTouch = false;
        m_Collider.enabled = false;

		int count = 0;
		float tt = ShutterInitVector.y - m_TR.localPosition.y;

		// Example: from y 0, tt is 295 and count is (int)21.45 = 21 steps to y 288.75, then the
		// last line snaps to 295.
		count = (int)(tt/13.75f);

		for(int i=0; i<count; i++)
		{
			m_TR.localPosition += cal;
			yield return Yielders.GetSecond(0.0125f);
		}

		m_TR.localPosition = ShutterInitVector;

		m_isClose = false;
    }

	IEnumerator Close()
	{
		Vector3 temp = ShutterInitVector;

		// Twenty steps go from 295 down to 33.75, then the position snaps to 0.
		for(int i=0; i<20; i++)
		{
			m_TR.localPosition = temp;
			temp -= cal;

			yield return Yielders.GetSecond(0.0125f);
		}

		m_TR.localPosition = Vector3.zero;

		m_isClose = true;
	}
}
