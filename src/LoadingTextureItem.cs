/*
 * Pairs an ABInfo with an asset name, which is passed in as _partsname.
 */
using UnityEngine;

class LoadingTextureItem
{
	public ABInfo m_Info = null;
	public string m_AssetName = null;

	public LoadingTextureItem(ABInfo _info, string _partsname)
	{
		m_Info = _info;
		m_AssetName = _partsname;
	}
}
