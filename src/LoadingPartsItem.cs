/*
 * Pairs a PartsInfo with a key ID and a GameObject, both starting unset.
 */
using UnityEngine;

class LoadingPartsItem
{
	public int m_KeyID = 0;
	public PartsInfo m_Info = null;
	public GameObject m_GameObject = null;

	public LoadingPartsItem(PartsInfo _info)
	{
		m_Info = _info;
	}
}
