using UnityEngine;

/// <summary>
/// The waiting room's line to the server for ready and start (the start button asks it). A start
/// that the server refuses says so.
/// </summary>
public class Net_WaitingRoom : MonoBehaviour
{
	NetComponent_Ready m_Ready;

	void Awake()
	{
		m_Ready = new NetComponent_Ready();
		m_Ready.NextCallbackResult += RecvGo;
	}

	void OnDestroy()
	{
		m_Ready.Dispose();
	}

	public void Ready(bool _isReady)
	{
		m_Ready.Ready(_isReady);
	}

	public void Go()
	{
		m_Ready.Go();
	}

	void RecvGo(int _result)
	{
		if (_result != 1)
			UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_AllReady);
	}
}
