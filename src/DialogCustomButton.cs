/*
 * Runs the stored EventDelegate when this object receives OnClick; in once mode, the delegate is
 * cleared and dropped after its first run.
 */
using UnityEngine;

public class DialogCustomButton : MonoBehaviour {

	private EventDelegate		m_ed;
	private bool				m_isOnce;

	private void OnClick()
	{
		if (m_ed != null)
		{
			m_ed.Execute();

			if(m_isOnce)
			{
				m_ed.Clear();
				m_ed	= null;
			}
		}
	}

	public void SetEvent(EventDelegate ed)
	{
		m_ed		= ed;
	}

	public void SetEvent(EventDelegate ed, bool _isOnce)
	{
		m_ed		= ed;
		m_isOnce	= _isOnce;
	}
	public void DeleteEvent()
	{
		m_ed.Clear();
	}

}
