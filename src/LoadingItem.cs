/*
 * Pairs an ABInfo with a key ID and a GameObject, both starting unset.
 */
using UnityEngine;

class LoadingItem
{
	public int m_KeyID = 0;
	public ABInfo m_ABInfo = null;
	public GameObject m_GameObject = null;

	public LoadingItem(ABInfo _info)
	{
		m_ABInfo = _info;
	}
}
