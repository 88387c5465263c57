/*
 * Holds one ABInfo with a key, a GameObject, a completion flag, an m_AddBIP string defaulting to
 * empty, and an encryption flag defaulting to true.
 */
using UnityEngine;

class LoadingEmotionObjItem
{
	public int m_KeyID = 0;
	public ABInfo m_Info = null;
	public GameObject m_GameObject = null;
	public bool m_isLoadingComplete = false;
    public string m_AddBIP = string.Empty;
    public bool isObjectEncryption = true;

    public LoadingEmotionObjItem(ABInfo _info)
	{
		m_Info = _info;
	}
}
