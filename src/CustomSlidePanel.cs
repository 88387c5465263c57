/*
 * Base for slide-in panels: Awake attaches a disabled TweenPosition that moves from x = -900 to
 * the origin in 0.3 seconds, and subclasses override Open and Close.
 */
using UnityEngine;

public class CustomSlidePanel : MonoBehaviour 
{
	private TweenPosition m_TweenPos;

	#region MonoBehaviour Callback
	protected virtual void Awake()
	{
		gameObject.AddComponent<TweenPosition>();
		m_TweenPos = GetComponent<TweenPosition>();
		
		m_TweenPos.duration = 0.3f;
		m_TweenPos.from = new Vector3(-900, 0, 0);
		m_TweenPos.to = new Vector3(0, 0, 0);
		
		m_TweenPos.enabled = false;
	}
	#endregion

	#region Membner method
	public virtual void Open()
	{
	}

	public virtual void Close()
	{
	}
	#endregion
}
