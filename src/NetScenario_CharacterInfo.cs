using UnityEngine;
using System;

/// <summary>
/// The character info window's line to the server: the profile (m_NetCharInfo) and the
/// guestbook of the profile shown.
/// </summary>
public class NetScenario_CharacterInfo : NetScenario
{
	public NetComponent_CharacterInfo m_NetCharInfo = new NetComponent_CharacterInfo();
	NetComponent_GuestBook m_GuestBook = new NetComponent_GuestBook();

	uint m_UID;

	void OnDestroy()
	{
		m_NetCharInfo.Dispose();
		m_GuestBook.Dispose();
	}

	public void ReqInfo(uint _uid)
	{
		m_UID = _uid;
		m_NetCharInfo.ReqInfo(_uid);
	}

	public void ChangeIntroduce(string _introduce)
	{
		m_NetCharInfo.ChangeIntroduce(_introduce);
	}

	/// <summary>
	/// Writes in the guestbook of the profile shown.
	/// </summary>
	public void Write(string _text)
	{
		m_GuestBook.Wirte(_text, m_UID);
	}

	public void Read(uint _uid)
	{
		m_GuestBook.Read(_uid);
	}

	/// <summary>
	/// The posts older than _lastTalkUID.
	/// </summary>
	public void Read(uint _uid, ulong _lastTalkUID)
	{
		m_GuestBook.Read(_uid, _lastTalkUID);
	}

	public void Del(ulong _talkUID)
	{
		m_GuestBook.Delete(_talkUID);
	}

	public void DeleteAll(Action<bool> _func)
	{
		m_GuestBook.DeleteAll(_func);
	}
}
