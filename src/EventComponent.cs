using System;
using System.Collections;

/// <summary>
/// Base of every request/answer component: owns a PacketListener for its answers, starts with
/// OnEvent (OnComponent in subclasses) and is finished once an answer has completed it.
/// </summary>
public class EventComponent : IDisposable
{
	protected PacketListener m_PacketListner = new PacketListener();

	/// <summary>
	/// Set by components whose request is answered by a packet; WaitComplete then waits for that
	/// answer instead of returning once the request is out.
	/// </summary>
	protected bool m_ExistPacket = false;

	/// <summary>
	/// False from the start of a request until its answer has been handled.
	/// </summary>
	public bool Complete = true;

	public EventComponent() { }

	public void OnEvent()
	{
		OnComponent();
	}

	protected virtual void OnComponent()
	{
		Complete = false;
	}

	/// <summary>
	/// Starts the component and, for one that expects an answer, waits until it has one.
	/// </summary>
	public IEnumerator WaitComplete()
	{
		OnEvent();
		if (!m_ExistPacket)
			yield break;
		while (!Complete)
			yield return null;
	}

	/// <summary>
	/// Drops every answer handler, here and in NetworkManager, so no packet reaches this component.
	/// </summary>
	public virtual void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!disposing)
			return;
		if (NetworkManager.Inst != null)
			NetworkManager.Inst.RemoveListener(m_PacketListner);
		m_PacketListner.Dispose();
		Complete = true;
	}
}
