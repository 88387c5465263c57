/*
 * Pairs an AccessoryInfo with a GameObject that stays null until assigned.
 */
using UnityEngine;

class LoadingAccItem
{
	public AccessoryInfo m_Info = null;
	public GameObject m_GameObject = null;

	public LoadingAccItem(AccessoryInfo _info)
	{
		m_Info = _info;
	}
}
