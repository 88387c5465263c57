/*
 * Holds an object array for later retrieval and can keep its GameObject alive across scene loads.
 */
using UnityEngine;

public class DataObject : MonoBehaviour 
{
	private object[] m_data;

	public void DontDestroy()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void SetData( object[] obj )
	{
		m_data = obj;
	}

	public object[] GetData()
	{
		return m_data;
	}
}
