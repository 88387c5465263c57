using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The waiting room's small popup of a group emotion being gathered: how many of the members the
/// emotion needs have joined ("2/4"). It shows when the count is first set and stays until Close;
/// while it shows, no other group emotion can be proposed.
/// </summary>
public class WaitingRoomMiniPopup : MonoBehaviour
{
	public static WaitingRoomMiniPopup inst = null;

	public GameObject m_Root;
	public UILabel m_CountLabel;

	private bool m_isShow = false;
	public bool isShow { get { return m_isShow; } }

	void Awake()
	{
		inst = this;
		NGUITools.SetActive(m_Root, false);
	}

	void OnDestroy()
	{
		if (inst == this)
			inst = null;
	}

	/// <summary>
	/// The members gathered so far (the proposer first) against the number the emotion needs.
	/// </summary>
	public void CurrentWaitingState(int _needCount, List<uint> _members)
	{
		m_isShow = true;
		NGUITools.SetActive(m_Root, true);
		m_CountLabel.text = string.Format("{0}/{1}", _members.Count, _needCount);
	}

	public void Close()
	{
		m_isShow = false;
		NGUITools.SetActive(m_Root, false);
	}
}
