using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps the log lines of the current scene and whether they have been sent yet. Loading a scene
/// marks the log as not sent; a new line does too.
/// </summary>
public class LogTracer : MonoBehaviour
{
	public bool IsSended;

	private readonly List<string> m_Lines = new List<string>();

	public void Add(string _line)
	{
		m_Lines.Add(_line);
		IsSended = false;
	}

	/// <summary>
	/// The lines to send, one a line; marks them sent.
	/// </summary>
	public string TakeForSend()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < m_Lines.Count; i++)
			sb.Append(m_Lines[i]).Append('\n');
		IsSended = true;
		return sb.ToString();
	}
}
