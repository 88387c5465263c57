/*
 * Pairs a SetInfo with a key ID and a GameObject, both starting unset.
 */
using UnityEngine;

class LoadingSetItem
{
	public int m_KeyID = 0;
	public SetInfo m_Info = null;
	public GameObject m_GameObject = null;

	public LoadingSetItem(SetInfo _info)
	{
		m_Info = _info;
	}
}
