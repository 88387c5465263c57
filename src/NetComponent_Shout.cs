/*
 * Sends a shout message with its type, headline style and text color, showing a spinner until the
 * server answers. SetInfo stores the fields and triggers the event; OnComponent trims the text and
 * sends it. The reply's result byte decides Success or Failure.
 */
using UnityEngine;

/// <summary>
/// 머리에 띄우기 요청
/// </summary>
public class NetComponent_Shout : EventComponent_SuccessOrFailure
{
	#region Members...
	private int m_shoutType;
	private eHeadlineType m_headline;
	private eTextColorType m_textColor;
	private string m_chat;
	#endregion

#region System...
	public NetComponent_Shout()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_SHOUT, RecvInfo);
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		// Text longer than 100 characters is cut to its first 100, which caps the length field
		// written below.
		if (m_chat.Length > 100)
		{
			m_chat = m_chat.Remove(100);
		}

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (int)(PacketType.CS_REQ_SHOUT);
		pac.Write(NetworkManager.Network_Key);
		pac.Write((byte)m_shoutType);		// Ping, Notice 구분해서
		pac.Write((byte)m_headline);
		pac.Write((byte)m_textColor);
		// The length field counts UTF-16 code units: the byte count in UTF-16 divided by 2. For
		// example, "hi" gives 4 bytes and a length of 2.
		pac.Write((ushort)((System.Text.Encoding.Unicode.GetBytes(m_chat).Length) / 2));
		pac.Write(m_chat);
		pac.Send();
	}
	#endregion

	#region Function...
	public void SetInfo(int _shoutType, eHeadlineType _headline, eTextColorType _textColor, string _chat)
	{
		m_shoutType = _shoutType;
		m_headline = _headline;
		m_textColor = _textColor;
		m_chat = _chat;

		// The spinner starts before the event fires, and RecvInfo stops it.
		NetLoading.Inst.StartLoading();

		OnEvent();
	}

	#endregion

#region Recv Function...
	// 결과
	private void RecvInfo(Packet _pac)
	{
		int result = _pac.ReadAsUInt08();

		NetLoading.Inst.EndLoadingImmediately(false);

		if (result == (byte)eResult.SUCCESS)
		{
			Success();
		}
		else
		{
			// A non-success reply passes the raw result code to the failure handler.
			Failure(result);
		}
	}
	#endregion
}
